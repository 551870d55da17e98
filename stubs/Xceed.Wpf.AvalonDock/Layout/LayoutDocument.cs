// Stands in for the docking library (Xceed.Wpf.AvalonDock), which no registry reachable here serves;
// written from its callers.
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Xceed.Wpf.AvalonDock.Layout
{
    /// <summary>A document of a DockingManager: shown as a tab, or in its own window once floated.</summary>
    public class LayoutDocument : INotifyPropertyChanged
    {
        private string title;
        private object content;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
                OnPropertyChanged("Title");
            }
        }

        public object Content
        {
            get
            {
                return content;
            }
            set
            {
                content = value;
                OnPropertyChanged("Content");
            }
        }

        public string ContentId { get; set; }

        /// <summary>Size of the window that Float opens; 0 sizes the window to its content.</summary>
        public double FloatingWidth { get; set; }

        public double FloatingHeight { get; set; }

        /// <summary>The window the document floats in, or null while it is a tab or not added.</summary>
        public Window FloatingWindow { get; internal set; }

        /// <summary>
        /// True when its tab is selected or its floating window is active. Setting true selects the
        /// tab or activates the floating window; setting false does nothing.
        /// </summary>
        public bool IsActive
        {
            get
            {
                if (FloatingWindow != null)
                {
                    return FloatingWindow.IsActive;
                }
                return Tab != null && Tab.IsSelected;
            }
            set
            {
                if (value && Manager != null)
                {
                    Manager.Activate(this);
                }
            }
        }

        internal DockingManager Manager { get; set; }

        internal TabItem Tab { get; set; }

        /// <summary>Moves the document from its tab into its own window; nothing when not added.</summary>
        public void Float()
        {
            if (Manager != null)
            {
                Manager.Float(this);
            }
        }

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
