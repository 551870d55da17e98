namespace Selrevan.Client.Plat.Properties
{
    /// <summary>
    /// Access to Resources.resx (zh-CN) and Resources.en-US.resx, written by hand in the designer file's
    /// shape; public, as MainWindow.xaml reads the texts through x:Static.
    /// </summary>
    public class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("Selrevan.Client.Plat.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Culture used for the lookups of this table, instead of the thread's UI culture when set.
        /// </summary>
        public static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        /// <summary>
        /// Looks up a localized string similar to 活动告警.
        /// </summary>
        public static string ActiveAlarms
        {
            get
            {
                return ResourceManager.GetString("ActiveAlarms", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to 地址.
        /// </summary>
        public static string Address
        {
            get
            {
                return ResourceManager.GetString("Address", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to 清除.
        /// </summary>
        public static string Clear
        {
            get
            {
                return ResourceManager.GetString("Clear", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to 全部清除.
        /// </summary>
        public static string ClearAll
        {
            get
            {
                return ResourceManager.GetString("ClearAll", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to 内容.
        /// </summary>
        public static string Content
        {
            get
            {
                return ResourceManager.GetString("Content", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to 复制.
        /// </summary>
        public static string Copy
        {
            get
            {
                return ResourceManager.GetString("Copy", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to 设备过滤.
        /// </summary>
        public static string DeviceFilter
        {
            get
            {
                return ResourceManager.GetString("DeviceFilter", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to 事件.
        /// </summary>
        public static string Events
        {
            get
            {
                return ResourceManager.GetString("Events", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to 退出.
        /// </summary>
        public static string Exit
        {
            get
            {
                return ResourceManager.GetString("Exit", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to 隐藏.
        /// </summary>
        public static string Hide
        {
            get
            {
                return ResourceManager.GetString("Hide", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to 隐藏导航栏.
        /// </summary>
        public static string HideNavigationBar
        {
            get
            {
                return ResourceManager.GetString("HideNavigationBar", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to 信息区.
        /// </summary>
        public static string InformationArea
        {
            get
            {
                return ResourceManager.GetString("InformationArea", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to 中文.
        /// </summary>
        public static string LanguageChinese
        {
            get
            {
                return ResourceManager.GetString("LanguageChinese", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to 语言.
        /// </summary>
        public static string LanguageMenu
        {
            get
            {
                return ResourceManager.GetString("LanguageMenu", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to 级别.
        /// </summary>
        public static string Level
        {
            get
            {
                return ResourceManager.GetString("Level", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to 导航.
        /// </summary>
        public static string Navigation
        {
            get
            {
                return ResourceManager.GetString("Navigation", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to 操作日志.
        /// </summary>
        public static string OperationLog
        {
            get
            {
                return ResourceManager.GetString("OperationLog", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to 暂停刷新.
        /// </summary>
        public static string PauseRefresh
        {
            get
            {
                return ResourceManager.GetString("PauseRefresh", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to 重启.
        /// </summary>
        public static string Restart
        {
            get
            {
                return ResourceManager.GetString("Restart", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to 查询.
        /// </summary>
        public static string Search
        {
            get
            {
                return ResourceManager.GetString("Search", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to 皮肤.
        /// </summary>
        public static string SkinMenu
        {
            get
            {
                return ResourceManager.GetString("SkinMenu", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to 站点.
        /// </summary>
        public static string Station
        {
            get
            {
                return ResourceManager.GetString("Station", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to 状态.
        /// </summary>
        public static string Status
        {
            get
            {
                return ResourceManager.GetString("Status", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to 类型.
        /// </summary>
        public static string Type
        {
            get
            {
                return ResourceManager.GetString("Type", resourceCulture);
            }
        }
    }
}
