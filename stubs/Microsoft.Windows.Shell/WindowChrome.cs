// Stands in for the shell integration library (Microsoft.Windows.Shell), which no registry reachable
// here serves; written from its callers: the framework's WindowChrome plus ShowSystemMenu.
using System;
using System.Windows;
using System.Windows.Interop;

namespace Microsoft.Windows.Shell
{
    /// <summary>
    /// The framework's System.Windows.Shell.WindowChrome with ShowSystemMenu: false keeps the window's
    /// system menu (Alt+Space, a right click on the caption) from opening.
    /// </summary>
    public class WindowChrome : System.Windows.Shell.WindowChrome
    {
        public static readonly DependencyProperty ShowSystemMenuProperty =
            DependencyProperty.Register("ShowSystemMenu", typeof(bool), typeof(WindowChrome), new PropertyMetadata(true));

        private static readonly DependencyProperty IsSystemMenuHookedProperty =
            DependencyProperty.RegisterAttached("IsSystemMenuHooked", typeof(bool), typeof(WindowChrome), new PropertyMetadata(false));

        // Kept in a field: the window's HwndSource must not be the only holder of the hook.
        private static readonly HwndSourceHook systemMenuHook = SystemMenuHook;

        private const int WM_SYSCOMMAND = 0x0112;
        private const int WM_NCRBUTTONUP = 0x00A5;
        private const int SC_MOUSEMENU = 0xF090;
        private const int SC_KEYMENU = 0xF100;
        private const int HTCAPTION = 2;

        public bool ShowSystemMenu
        {
            get
            {
                return (bool)GetValue(ShowSystemMenuProperty);
            }
            set
            {
                SetValue(ShowSystemMenuProperty, value);
            }
        }

        /// <summary>Sets the chrome on the window and, once per window, hooks its messages for ShowSystemMenu.</summary>
        public static void SetWindowChrome(Window window, WindowChrome chrome)
        {
            System.Windows.Shell.WindowChrome.SetWindowChrome(window, chrome);
            if ((bool)window.GetValue(IsSystemMenuHookedProperty))
            {
                return;
            }
            window.SetValue(IsSystemMenuHookedProperty, true);
            // Added after the framework's own hook (which shows the menu on a caption right click),
            // so that this one is asked first.
            if (new WindowInteropHelper(window).Handle != IntPtr.Zero)
            {
                AddHook(window);
            }
            else
            {
                window.SourceInitialized += delegate { AddHook(window); };
            }
        }

        protected override Freezable CreateInstanceCore()
        {
            return new WindowChrome();
        }

        private static void AddHook(Window window)
        {
            HwndSource.FromHwnd(new WindowInteropHelper(window).Handle).AddHook(systemMenuHook);
        }

        private static IntPtr SystemMenuHook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            long command = wParam.ToInt64();
            bool opensMenu = (msg == WM_SYSCOMMAND && ((command & 0xFFF0) == SC_KEYMENU || (command & 0xFFF0) == SC_MOUSEMENU))
                || (msg == WM_NCRBUTTONUP && command == HTCAPTION);
            if (!opensMenu)
            {
                return IntPtr.Zero;
            }
            HwndSource source = HwndSource.FromHwnd(hwnd);
            Window window = source == null ? null : source.RootVisual as Window;
            WindowChrome chrome = window == null ? null : GetWindowChrome(window) as WindowChrome;
            if (chrome != null && !chrome.ShowSystemMenu)
            {
                handled = true;
            }
            return IntPtr.Zero;
        }
    }
}
