/*
 * Shows system version entries in the dgSysVer grid. The collection can be passed to the
 * constructor or assigned later through the write-only Vers property, and both rebind the grid the
 * same way.
 */
using System.Windows;
using System.Windows.Controls;
using static Selrevan.Client.InfrastructureEntity.Protocol.System.GetSysVersionRespInfo;
using System.Collections.ObjectModel;

namespace Selrevan.Client.Plat.Forms
{
    /// <summary>
    /// SystemVersion.xaml 的交互逻辑
    /// </summary>
    public partial class SystemVersion : UserControl
    {
        ObservableCollection<GetSysVersion> vers;
        public SystemVersion()
        {
            InitializeComponent();
        }

        public ObservableCollection<GetSysVersion> Vers
        {
            set
            {
                vers = value;
                // Clearing first makes the grid rebind even when the same collection instance is
                // assigned again.
                this.dgSysVer.ItemsSource = null;
                this.dgSysVer.ItemsSource = vers;
                this.dgSysVer.Items.Refresh();
            }
        }

        /// <summary>
        /// Chaining to this() runs InitializeComponent, so dgSysVer exists before it is used.
        /// </summary>
        public SystemVersion(ObservableCollection<GetSysVersion> vers)
            : this()
        {
            this.vers = vers;
            this.dgSysVer.ItemsSource = null;
            this.dgSysVer.ItemsSource = this.vers;
            this.dgSysVer.Items.Refresh();

        }
    }
}
