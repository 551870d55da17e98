using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Selrevan.Client.IFramework;
using Xceed.Wpf.AvalonDock;
using Xceed.Wpf.AvalonDock.Layout;

namespace Selrevan.Client.Framework
{
    /// <summary>
    /// The document area: documents of the DockingManager, known by id (their ContentId). In
    /// big-screen mode the main window hides the docking area and shows the monitor control in its
    /// place: the document of the registry's big-screen monitor plug-in (issidwin) is shown in that
    /// control, the other documents open floating.
    /// </summary>
    public class MainContentAreaLayoutDocumentPane : IMainContentAreaService
    {
        private readonly DockingManager dockManager;
        private readonly ContentControl monitorControl;
        private LayoutDocument monitorDocument;

        public MainContentAreaLayoutDocumentPane(DockingManager dockManager)
        {
            this.dockManager = dockManager;
        }

        /// <summary>Big-screen mode: the monitor control takes the docking area's place.</summary>
        public MainContentAreaLayoutDocumentPane(DockingManager dockManager, ContentControl monitorControl)
            : this(dockManager)
        {
            this.monitorControl = monitorControl;
        }

        public void Add(string id, string title, object content)
        {
            LayoutDocument document = new LayoutDocument { ContentId = id, Title = title, Content = content };
            if (monitorControl != null && PluginRegisterDiscover.GetMonitorVersionPlugins().Exists(m => m.IsSIDWIN && m.PluginName == id))
            {
                monitorDocument = document;
                monitorControl.Content = content;
                return;
            }
            dockManager.AddDocument(document);
            if (monitorControl != null)
            {
                document.Float();
            }
        }

        /// <summary>The content of the document, or null.</summary>
        public object Get(string id)
        {
            LayoutDocument document = Find(id);
            return document == null ? null : document.Content;
        }

        public void Active(string id)
        {
            LayoutDocument document = Find(id);
            if (document != null)
            {
                document.IsActive = true;
            }
        }

        /// <summary>The document's floating window, else the window of the docking area.</summary>
        public Window GetOwner(string id)
        {
            LayoutDocument document = Find(id);
            if (document != null && document.FloatingWindow != null)
            {
                return document.FloatingWindow;
            }
            return Window.GetWindow(dockManager);
        }

        public void Float(string id)
        {
            LayoutDocument document = Find(id);
            if (document != null)
            {
                document.Float();
            }
        }

        public void Float(string id, int width, int height)
        {
            LayoutDocument document = Find(id);
            if (document != null)
            {
                document.FloatingWidth = width;
                document.FloatingHeight = height;
                document.Float();
            }
        }

        private LayoutDocument Find(string id)
        {
            return dockManager.Documents.FirstOrDefault(d => d.ContentId == id)
                ?? (monitorDocument != null && monitorDocument.ContentId == id ? monitorDocument : null);
        }
    }
}
