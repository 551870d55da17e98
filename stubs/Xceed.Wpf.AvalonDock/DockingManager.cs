// Stands in for the docking library (Xceed.Wpf.AvalonDock), which no registry reachable here serves;
// written from its callers: a plain host that shows its documents as tabs.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Xceed.Wpf.AvalonDock.Layout;
using Xceed.Wpf.AvalonDock.Themes;

namespace Xceed.Wpf.AvalonDock
{
    /// <summary>
    /// Shows its documents as tabs, each with its title and a close button; a floated document
    /// lives in its own window. Its Content is the tab control: do not set it.
    /// </summary>
    public class DockingManager : ContentControl
    {
        private readonly TabControl tabControl = new TabControl();
        private readonly List<LayoutDocument> documents = new List<LayoutDocument>();
        private readonly ReadOnlyCollection<LayoutDocument> readOnlyDocuments;
        private Theme theme;
        private ResourceDictionary themeDictionary;

        public DockingManager()
        {
            readOnlyDocuments = documents.AsReadOnly();
            tabControl.SetResourceReference(Control.BackgroundProperty, "DockingManagerBackground");
            Content = tabControl;
        }

        public event EventHandler<DocumentClosingEventArgs> DocumentClosing;

        public event EventHandler<DocumentClosedEventArgs> DocumentClosed;

        /// <summary>Setting it replaces the previous theme's dictionary in Resources with the new theme's.</summary>
        public Theme Theme
        {
            get
            {
                return theme;
            }
            set
            {
                if (themeDictionary != null)
                {
                    Resources.MergedDictionaries.Remove(themeDictionary);
                    themeDictionary = null;
                }
                theme = value;
                if (theme != null)
                {
                    themeDictionary = new ResourceDictionary() { Source = theme.GetResourceUri() };
                    Resources.MergedDictionaries.Add(themeDictionary);
                }
            }
        }

        /// <summary>Every open document, docked or floating, in the order added.</summary>
        public ReadOnlyCollection<LayoutDocument> Documents
        {
            get
            {
                return readOnlyDocuments;
            }
        }

        /// <summary>Adds the document as a tab (it does not select it); a document already added is left as it is.</summary>
        public void AddDocument(LayoutDocument document)
        {
            if (document.Manager != null)
            {
                return;
            }
            document.Manager = this;
            documents.Add(document);
            document.Tab = CreateTab(document);
            tabControl.Items.Add(document.Tab);
        }

        internal void Activate(LayoutDocument document)
        {
            if (document.FloatingWindow != null)
            {
                document.FloatingWindow.Activate();
            }
            else if (document.Tab != null)
            {
                document.Tab.IsSelected = true;
            }
        }

        internal void Float(LayoutDocument document)
        {
            if (document.FloatingWindow != null)
            {
                document.FloatingWindow.Activate();
                return;
            }
            RemoveTab(document);
            // A floated document gets a plain WPF Window here, whereas the library hosts a floated
            // document in its own floating window control.
            Window window = new Window();
            window.SetBinding(Window.TitleProperty, new Binding("Title") { Source = document });
            window.SetBinding(ContentControl.ContentProperty, new Binding("Content") { Source = document });
            if (document.FloatingWidth > 0 && document.FloatingHeight > 0)
            {
                window.Width = document.FloatingWidth;
                window.Height = document.FloatingHeight;
            }
            else
            {
                window.SizeToContent = SizeToContent.WidthAndHeight;
            }
            Window owner = Window.GetWindow(this);
            if (owner != null)
            {
                window.Owner = owner;
                window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            window.Closing += delegate (object sender, CancelEventArgs e)
            {
                // A window that Close already let go of is no longer the document's.
                if (document.FloatingWindow != window)
                {
                    return;
                }
                if (!RaiseDocumentClosing(document))
                {
                    e.Cancel = true;
                    return;
                }
                Remove(document);
                RaiseDocumentClosed(document);
            };
            document.FloatingWindow = window;
            window.Show();
        }

        /// <summary>Raises DocumentClosing; unless cancelled, removes the document and raises DocumentClosed.</summary>
        internal void Close(LayoutDocument document)
        {
            if (!RaiseDocumentClosing(document))
            {
                return;
            }
            Window window = document.FloatingWindow;
            Remove(document);
            if (window != null)
            {
                window.Close();
            }
            RaiseDocumentClosed(document);
        }

        private TabItem CreateTab(LayoutDocument document)
        {
            TextBlock title = new TextBlock() { VerticalAlignment = VerticalAlignment.Center };
            title.SetBinding(TextBlock.TextProperty, new Binding("Title") { Source = document });
            Button closeButton = new Button() { Content = "\u00D7", Margin = new Thickness(6, 0, 0, 0), Padding = new Thickness(3, 0, 3, 0) };
            closeButton.SetResourceReference(FrameworkElement.StyleProperty, "DocumentCloseButtonStyle");
            closeButton.Click += delegate { Close(document); };
            StackPanel header = new StackPanel() { Orientation = Orientation.Horizontal };
            header.Children.Add(title);
            header.Children.Add(closeButton);
            TabItem tab = new TabItem() { Header = header };
            tab.SetBinding(ContentControl.ContentProperty, new Binding("Content") { Source = document });
            return tab;
        }

        private void RemoveTab(LayoutDocument document)
        {
            if (document.Tab != null)
            {
                // The content is let go of first, so that a floating window can take it.
                BindingOperations.ClearBinding(document.Tab, ContentControl.ContentProperty);
                tabControl.Items.Remove(document.Tab);
                document.Tab = null;
            }
        }

        private void Remove(LayoutDocument document)
        {
            RemoveTab(document);
            if (document.FloatingWindow != null)
            {
                BindingOperations.ClearBinding(document.FloatingWindow, ContentControl.ContentProperty);
                document.FloatingWindow = null;
            }
            documents.Remove(document);
            document.Manager = null;
        }

        private bool RaiseDocumentClosing(LayoutDocument document)
        {
            DocumentClosingEventArgs args = new DocumentClosingEventArgs(document);
            if (DocumentClosing != null)
            {
                DocumentClosing(this, args);
            }
            return !args.Cancel;
        }

        private void RaiseDocumentClosed(LayoutDocument document)
        {
            if (DocumentClosed != null)
            {
                DocumentClosed(this, new DocumentClosedEventArgs(document));
            }
        }
    }
}
