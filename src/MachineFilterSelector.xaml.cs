/*
 * A dialog for editing a list of machines to filter on. On load it fills a device-group tree;
 * picking a node sends an asynchronous getmachine_req through the network service, and the reply
 * is turned into MachineEntity rows in dgMachine. The add and remove buttons move the selected
 * rows between that grid and the filter list shown in dgBindMachines. Select sets DialogResult to
 * true and raises DataChange with the filter list. The constructor copies the passed list into a
 * new list, but the entity objects are shared with the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Selrevan.Client.Common.Forms;
using Selrevan.Client.IFramework;
using Selrevan.Client.Common.Controls;
using Selrevan.Client.InfrastructureEntity.Protocol;
using Selrevan.Client.Common;
using Selrevan.Client.Plugins.UserManage.Entity;
using Selrevan.Client.Plat.Entity;



namespace Selrevan.Client.Plat
{
    /// <summary>
    /// MachineFilterSelector.xaml 的交互逻辑
    /// </summary>
    public partial class MacFilterSeletor : SelrevanBaseForm
    {
        /// <summary>
        /// Supplies the network, message processor and JSON services; only the two-argument
        /// constructor sets it, and the load, request and response paths all read it.
        /// </summary>
        ISelrevanContainer container;
        /// <summary>
        /// Working filter list edited by the add and remove buttons and handed out through
        /// DataChange.
        /// </summary>
        private List<MachineEntity> machineFilterList = new List<MachineEntity>();
        /// <summary>
        /// Sent as the request's mactypenofilter condition.
        /// </summary>
        private string MachineTypeNoList = string.Empty;
        /// <summary>
        /// 设备选择器
        /// </summary>
        public MacFilterSeletor()
        {
            InitializeComponent();
        }
        public MacFilterSeletor(ISelrevanContainer container ,List<MachineEntity> machines)
            : this()
        {
            this.container = container;
            // A null list leaves the filter list empty.
            if (machines != null)
            {
                foreach (MachineEntity mE in machines)
                {
                    machineFilterList.Add(mE);
                }
            }
            // Setting ItemsSource to null first makes the grid re-read the list; List<T> raises no
            // change notifications, so reassigning the same instance alone would not refresh the
            // rows.
            this.dgBindMachines.ItemsSource = null;
            this.dgBindMachines.ItemsSource = machineFilterList;
            this.Loaded += new RoutedEventHandler(MacFilterSeletor_Loaded);
        }
        /// <summary>
        /// Binding the tree and subscribing to its selection happen here, after the window's
        /// controls are loaded.
        /// </summary>
        void MacFilterSeletor_Loaded(object sender, RoutedEventArgs e)
        {
            //加载Station树
            stationcontrol.BindGroupTreeView(container, EnumGroupType.eDeviceGroup);
            //绑定站点变更处理
            stationcontrol.SelectedItemChanged += new StationTree.SelectedItemChangedEvent(stationcontrol_SelectedItemChanged);
            this.dgBindMachines.ItemsSource = null;
            this.dgBindMachines.ItemsSource = machineFilterList;
        }
        private void stationcontrol_SelectedItemChanged()
        {
            TreeViewItem selectedItem = stationcontrol.SelectedItem;
            // Only nodes whose Tag holds a GroupEntity trigger a machine query.
            if (selectedItem != null && (GroupEntity)selectedItem.Tag != null)
            {
                BindMachine();
            }
        }
        /// <summary>
        /// 加载设备
        /// </summary>
        private void BindMachine()
        {
            TreeViewItem selectedItem = stationcontrol.SelectedItem;
            if (selectedItem == null)
            {
                return;
            }

            GroupEntity station = (GroupEntity)selectedItem.Tag;

            INetworkService networkservice = container.GetService(typeof(INetworkService)) as INetworkService;
            if (networkservice.IsOpen)
            {
                GetMachineReqInfo request = new GetMachineReqInfo();
                request.head.type = ProtocolBase.Protocol_Type.Null;
                request.head.fc = "getmachine_req";
                // Each request gets a fresh GUID in "D" format, the hyphenated 36-character form,
                // as its sequence id.
                request.head.seq = Guid.NewGuid().ToString("D");
                request.head.stat = (int)StatEnum.Success;
                request.head.desc = string.Format(Utils.Localize("ui.accessdoor.getmachine"));
                // Type 2 nodes are queried by group id and every other type by station id; the
                // other condition fields are sent empty.
                if (station.Type == 2)
                {
                    request.body.cond.groupid = station.Id;
                }
                else
                {
                    request.body.cond.staid = station.Id;
                }
                request.body.cond.id = string.Empty;
                request.body.cond.name = string.Empty;
                request.body.cond.addr = string.Empty;
                request.body.cond.sn = string.Empty;
                request.body.cond.machinetypeid = "";
                request.body.cond.mactypenofilter = this.MachineTypeNoList;//不显示指定的类型

                ISelrevanMessageProcessorFactory processorFactory = container.GetService(typeof(ISelrevanMessageProcessorFactory)) as ISelrevanMessageProcessorFactory;
                ISelrevanMessageProcessor processor = processorFactory.CreateInstance();
                processor.Request = request;
                // The handler is attached to a new processor on each query, and the reply arrives
                // later through this callback.
                processor.ResponseProcessorMessageEvent += new CommunicationReceivedMSGEventHandler(this.ReceivedGetMachineInfoEvent);
                // BeginSend returns before the response arrives; the grid is filled in
                // ReceivedGetMachineInfoEvent.
                networkservice.BeginSend(processor);
            }
            else
            {
                SelrevanMessageBox.Show(this, Utils.Localize("message.system.disconnect"), "", MessageBoxButton.OK);
            }
        }
        /// <summary>
        /// 回调函数
        /// </summary>
        /// <param name="processor"></param>
        private void ReceivedGetMachineInfoEvent(ISelrevanMessageProcessor processor)
        {
            string msg = processor.Response;
            try
            {
                IJsonSerializerService serializer = container.GetService(typeof(IJsonSerializerService)) as IJsonSerializerService;
                ProtocolBase respHeader = serializer.Deserializ<ProtocolBase>(msg);
                // The header is parsed first to check the function code and status; any other
                // reply, or a failed one, is ignored and the grid keeps its old rows.
                if (respHeader.head.fc == "getmachine_resp" && respHeader.head.stat == (int)StatEnum.Success)
                {
                    var ret = serializer.Deserializ<GetMachineRespInfo>(msg);
                    List<GetMachineRespInfo.GetMachine> infoList = ret.body.machines;
                    // A null machine list leaves the grid unchanged, while an empty list clears
                    // it.
                    if (infoList != null)
                    {
                        List<MachineEntity> machineList = new List<MachineEntity>();
                        foreach (GetMachineRespInfo.GetMachine entity in infoList)
                        {
                            var machine = new MachineEntity();
                            machine.Id=entity.id;
                            machine.StationId=entity.staid;
                            machine.StationName=entity.satname;
                            machine.TypeId=entity.mactypeid;
                            machine.TypeName=entity.mactypename;
                            machine.Address=entity.addr;
                            machine.SN=entity.sn;
                            machine.ParentId=entity.pid;
                            machine.ParentName=entity.pname;
                            machine.GroupId=entity.gid;
                            machine.GroupName=entity.gname;
                            machine.Priv=entity.priv;
                            machine.Name = entity.name;
                            machineList.Add(machine);
                        }

                        // The callback may run off the UI thread, so the grid update is marshalled
                        // with Invoke, which blocks the callback until the rows are set.
                        Dispatcher.Invoke(new Action(() =>
                        {
                            this.dgMachine.ItemsSource = null;
                            this.dgMachine.ItemsSource =machineList;
                            Utils.ForceUpdateUI(this);
                        }));
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #region 主界面按钮事件
        /// <summary>
        /// 删除门
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void btnRemoveMachines_Click(object sender, RoutedEventArgs e)
        {
            foreach (object obj in this.dgBindMachines.SelectedItems)
            {
                MachineEntity macInfo = obj as MachineEntity;
                // Removal matches entries by the list's equality for MachineEntity, while adding
                // matches by Id.
                if (machineFilterList.Contains(macInfo))
                {
                    machineFilterList.Remove(macInfo);
                }
            }
            this.dgBindMachines.ItemsSource = null;
            this.dgBindMachines.ItemsSource =machineFilterList;
        }
        /// <summary>
        /// 加载门
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void btnAddMachines_Click(object sender, RoutedEventArgs e)
        {
            foreach (object obj in this.dgMachine.SelectedItems)
            {
                MachineEntity macInfo = obj as MachineEntity;
                // Adds only when no entry with the same Id exists, so a machine fetched again as a
                // new object is not duplicated: with Id 5 already listed, selecting 5 and 7 adds
                // only 7.
                if (machineFilterList.Where(x => x.Id == macInfo.Id).Count() < 1)
                {
                    this.machineFilterList.Add(macInfo);
                }
            }
            this.dgBindMachines.ItemsSource =null;
            this.dgBindMachines.ItemsSource =machineFilterList;
        }


        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window shown with ShowDialog; DataChange is raised
            // right after with the live filter list.
            DialogResult = true;
            if (DialogResult.Value)
            {
                OnDataChange(this, new DataChangeEventArgs(machineFilterList));
            }
        }

        #endregion

        public event DataChangeHandler DataChange;
        public delegate void DataChangeHandler(object sender, DataChangeEventArgs args);
        /// <summary>
        /// Always passes this dialog as the sender, whatever sender argument is given.
        /// </summary>
        public void OnDataChange(object sender, DataChangeEventArgs args)
        {
            if (DataChange != null)
            {
                DataChange(this, args);
            }
        }
    }


    public class DataChangeEventArgs : EventArgs
    {
        /// <summary>
        /// The same list instance the dialog edited, not a copy.
        /// </summary>
        public List<MachineEntity>  machinelist;       

        public DataChangeEventArgs( List<MachineEntity>  maclist)
        {
            machinelist = maclist;
        }

    }
}
