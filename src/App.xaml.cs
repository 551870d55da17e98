/*
 * Runs the WPF application shell: it sets the thread and resource culture from a stored setting,
 * falling back to zh-CN, and sends unhandled exceptions from the dispatcher, unobserved tasks and
 * the app domain to WinLog. The constructor subscribes Startup, Exit and a dispatcher exception
 * handler before InitializeComponent. Application_Startup then applies the culture, hooks every
 * DatePicker so its watermark shows localized text, and adds the remaining exception handlers.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Selrevan.Client.Common;
using Selrevan.Client.Common.Log;
using Selrevan.Client.Plat.Properties;

namespace Selrevan.Client.Plat
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Culture name chosen by SetCulture; it stays unset until the Startup event runs.
        /// </summary>
        public static string Culture { get; set; }
        public App()
        {
            // Handlers are attached before InitializeComponent so the Startup event raised later
            // by the framework reaches Application_Startup.
            Startup += new StartupEventHandler(Application_Startup);
            Exit += new ExitEventHandler(Application_Exit);
            // A second dispatcher handler is added in Application_Startup, so both run for the
            // same exception, in the order they were subscribed.
            DispatcherUnhandledException += new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(Application_UnhandledException);

            InitializeComponent();
        }
        //允许添加控制台窗口
        [System.Runtime.InteropServices.DllImport("kernel32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern bool AllocConsole();
        [STAThread]
        private void StartConsole()
        {
            // Creates a console window for the process through kernel32; the returned success flag
            // is ignored.
            AllocConsole();
        }
        /// <summary>
        /// 设置程序默认语言
        /// </summary>
        private void SetCulture()
        {
            // Reset to empty first so that if reading the setting throws, the zh-CN fallback below
            // still applies.
            App.Culture = string.Empty;
            try
            {
                // A missing or null setting throws here and is swallowed, leaving Culture empty; a
                // whitespace-only value trims to empty and also falls back, while " en-US "
                // becomes "en-US".
                App.Culture = Settings.Default.Culture.Trim();
            }
            catch (Exception)
            {
            }

            //设置程序默认语言
            App.Culture = string.IsNullOrEmpty(App.Culture) ? "zh-CN" : App.Culture;
            // Resource lookups use the name as given, and CurrentCulture goes through
            // CreateSpecificCulture so a neutral name such as "zh" still gets a specific culture
            // for formatting; an unknown name throws CultureNotFoundException inside the Startup
            // handler.
            Selrevan.Client.Plat.Properties.Resources.Culture = new System.Globalization.CultureInfo(Culture);
            System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(Culture);
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(Culture);
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            SetCulture();
            // A class handler makes every DatePicker in the application run DatePicker_Loaded when
            // it loads, with no per-control wiring.
            EventManager.RegisterClassHandler(typeof(DatePicker), DatePicker.LoadedEvent, new RoutedEventHandler(DatePicker_Loaded));

            this.DispatcherUnhandledException += new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(App_DispatcherUnhandledException);
            // Raised when a faulted task whose exception was never read is finalized.
            System.Threading.Tasks.TaskScheduler.UnobservedTaskException += new EventHandler<UnobservedTaskExceptionEventArgs>(TaskScheduler_UnobservedTaskException);
            // Receives exceptions from any thread, including those the dispatcher handlers never
            // see.
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
        }
        private void Application_Exit(object sender, EventArgs e)
        {
        }

        private void Application_UnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // With a debugger attached the exception is left unhandled so the debugger can break
            // on it; otherwise it is marked handled so the application keeps running.
            if (!Debugger.IsAttached)
            {
                e.Handled = true;
                // BeginInvoke queues the logging as a later dispatcher work item instead of
                // running it inside the exception callback.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    ReportErrorToLog(e);
                }));
            }
        }
        private void ReportErrorToLog(System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            try
            {
                WinLog.WriteError(string.Format("应用程序抛出未处理的异常：\n异常消息：{0}\n异常堆栈：{1}", e.Exception.Message, e.Exception.StackTrace));
            }
            catch (Exception )
            {
                // If the first write throws, the same details are written once more under a
                // different header; a failure here propagates out of the queued action.
                WinLog.WriteError(string.Format("应用程序统一写异常日志错误：\n异常消息：{0}\n异常堆栈：{1}", e.Exception.Message, e.Exception.StackTrace));
            }
        }

        /// <summary>
        /// Depth-first search: each child is tested for T before its own children are searched, so
        /// the first match in child order wins. Returns null for a null root or when nothing
        /// matches; the root itself is never tested.
        /// </summary>
        public static T GetChildOfType<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj == null) return null;

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
            {
                var child = VisualTreeHelper.GetChild(depObj, i);

                var result = (child as T) ?? GetChildOfType<T>(child);
                if (result != null) return result;
            }
            return null;
        }

        private void DatePicker_Loaded(object sender, RoutedEventArgs e)
        {
            DatePicker datePicker = sender as DatePicker;
            if (datePicker == null)
                return;
            // The inner text box exists only once the template has been applied, which is why this
            // runs on Loaded.
            System.Windows.Controls.Primitives.DatePickerTextBox datePickerTextBox = GetChildOfType<System.Windows.Controls.Primitives.DatePickerTextBox>(datePicker);
            if (datePickerTextBox == null)
                return;
            // PART_Watermark is the named content host in the text box template; replacing its
            // Content swaps the default watermark for the localized text.
            ContentControl contentControl = datePickerTextBox.Template.FindName("PART_Watermark", datePickerTextBox) as ContentControl;
            if (contentControl == null)
                return;
            contentControl.Content = Utils.Localize("ui.common.selectadate");                        
        }
        private void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            try
            {
                // Marking the exception handled stops the dispatcher from shutting the application
                // down.
                e.Handled = true;
                WinLog.WriteError(string.Format("捕获未处理异常：\n异常消息：{0}\n异常堆栈：{1}", e.Exception.Message, e.Exception.StackTrace));
            }
            catch (Exception)
            {
                WinLog.WriteError(string.Format("捕获未处理异常：\n异常消息：{0}\n异常堆栈：{1}", e.Exception.Message, e.Exception.StackTrace));
            }
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            var errMsg = new System.Text.StringBuilder();
            // When IsTerminating is true the process ends anyway; this handler can only log.
            if (e.IsTerminating)
            {
                errMsg.Append("程序发生致命错误，将终止，请联系运营商！\n");
            }
            errMsg.Append("捕获未处理异常：");
            // ExceptionObject is typed as object, so a thrown value that is not an Exception is
            // appended as it is.
            if (e.ExceptionObject is Exception)
            {
                errMsg.Append(((Exception)e.ExceptionObject).Message);
            }
            else
            {
                errMsg.Append(e.ExceptionObject);
            }
            // ToString of an Exception includes its type, message and stack trace.
            WinLog.WriteError("捕获未处理异常：" + e.ExceptionObject.ToString());
        }

        private void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            WinLog.WriteError(string.Format("捕获线程内未处理异常：\n异常消息：{0}\n异常堆栈：{1}", e.Exception.Message, e.Exception.StackTrace));
            // SetObserved marks the exception as seen, so the runtime does not escalate it when
            // unobserved task exceptions are configured to end the process.
            e.SetObserved();
        }
    }
}
