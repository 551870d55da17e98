/*
 * Shows the group cache as a WPF tree and passes on selection changes as a parameterless event.
 * BindGroupTreeView rebuilds the whole tree from the global data service in two passes: first it
 * makes one item per group and indexes it by Id, then it links each item under its parent. The
 * tree's selection handler raises SelectedItemChanged for any change.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Selrevan.Client.IFramework;
using Selrevan.Client.Plugins.UserManage.Entity;

namespace Selrevan.Client.Common.Controls
{
    /// <summary>
    /// Tree of the group cache (stations and device groups); each node's Tag is its GroupEntity.
    /// </summary>
    public class StationTree : UserControl
    {
        /// <summary>
        /// Handlers get no arguments; they read SelectedItem to learn the new node.
        /// </summary>
        public delegate void SelectedItemChangedEvent();

        public event SelectedItemChangedEvent SelectedItemChanged;

        private readonly TreeView treeView = new TreeView();

        public StationTree()
        {
            Content = treeView;
            // Subscribed once here, so the event keeps firing across every rebind without
            // subscribing again.
            treeView.SelectedItemChanged += TreeView_SelectedItemChanged;
        }

        public TreeViewItem SelectedItem
        {
            // Null when nothing is selected.
            get { return treeView.SelectedItem as TreeViewItem; }
        }

        /// <summary>
        /// Fills the tree from GlobalDataEnum.GroupManageLists: a group whose ParentID is empty or names
        /// no group in the list is a root, every other group goes under its parent.
        /// </summary>
        public void BindGroupTreeView(ISelrevanContainer container, EnumGroupType type)
        {
            // Clearing first makes a rebind replace the tree rather than add to it; a missing
            // service or cache then leaves the tree empty.
            treeView.Items.Clear();
            IGlobalDataService globalDataService = container.GetService(typeof(IGlobalDataService)) as IGlobalDataService;
            List<GroupEntity> groups = globalDataService == null ? null : globalDataService.GetGlobalData(GlobalDataEnum.GroupManageLists) as List<GroupEntity>;
            if (groups == null)
            {
                return;
            }
            Dictionary<string, TreeViewItem> itemsById = new Dictionary<string, TreeViewItem>();
            List<TreeViewItem> items = new List<TreeViewItem>();
            foreach (GroupEntity group in groups)
            {
                TreeViewItem item = new TreeViewItem { Header = group.Name, Tag = group, IsExpanded = true };
                items.Add(item);
                // Only the first group with a given Id is indexed, so with duplicate Ids only that
                // first item receives children; groups with no Id can only be roots.
                if (!string.IsNullOrEmpty(group.Id) && !itemsById.ContainsKey(group.Id))
                {
                    itemsById.Add(group.Id, item);
                }
            }
            // Linking in a second pass lets a child come before its parent in the list: for
            // example, [B with parent A, A] still puts B under A.
            foreach (TreeViewItem item in items)
            {
                string parentId = ((GroupEntity)item.Tag).ParentID;
                TreeViewItem parent;
                // A group that names itself as its parent would nest inside itself, so it becomes
                // a root instead.
                if (!string.IsNullOrEmpty(parentId) && itemsById.TryGetValue(parentId, out parent) && parent != item)
                {
                    parent.Items.Add(item);
                }
                else
                {
                    treeView.Items.Add(item);
                }
            }
        }

        private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (SelectedItemChanged != null)
            {
                SelectedItemChanged();
            }
        }
    }
}
