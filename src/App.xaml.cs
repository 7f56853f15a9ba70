/*
 * Hosts the application object: it builds the root phone frame, wires the lifecycle and error
 * handlers, and owns one shared MainViewModel for all pages. The view model is created lazily on
 * the first read of ViewModel. That read prefers the copy kept in the phone service's transient
 * state, then the one in persisted settings, and otherwise makes a new instance. On deactivation
 * or closing, the same instance is written to both stores under the key "vM", so the next read
 * after tombstoning or relaunch finds it. The frame becomes the root visual only after its first
 * navigation.
 */
using System;
using System.Diagnostics;
using System.Resources;
using System.Windows;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.IO.IsolatedStorage;
using SoldaFen;
using Microsoft.Phone.Info;

namespace WOL
{
    public partial class App : Application
    {
        #region MVVM
        /// <summary>
        /// The single shared instance; it stays null until ViewModel is first read, and
        /// SaveViewModel writes whatever it holds.
        /// </summary>
        static MainViewModel viewModel = null;

        /// <summary>
        /// 静态 ViewModel 属性
        /// </summary>
        public static MainViewModel ViewModel
        {
            get
            {
                // 延迟创建视图模型，直到需要时创建 
                if (viewModel == null)
                {
                    // Transient state survives tombstoning but not a fresh launch, so it is
                    // checked before the persisted settings.
                    if (PhoneApplicationService.Current.State.ContainsKey("vM"))
                    {
                        // If this entry is missing its value or holds another type, "as" yields
                        // null and settings are not consulted; the null check below then creates a
                        // new model.
                        viewModel = PhoneApplicationService.Current.State["vM"] as MainViewModel;//直接使用内存的
                    }
                    else if (Settings.Contains("vM"))
                    {
                        viewModel = Settings.GetOne<MainViewModel>("vM");
                    }
                    if (viewModel == null)
                    {
                        viewModel = new MainViewModel();
                    }
                }
                // Runs on every read, so a restored or new model always exposes a non-null Items
                // list before pages bind to it.
                if (viewModel.Items == null)
                {
                    viewModel.Items = new System.Collections.ObjectModel.ObservableCollection<ItemViewModel>();
                }
                return viewModel;
            }
        }
        /// <summary>
        /// Both writes use the key "vM", which must match the keys ViewModel reads.
        /// </summary>
        private void SaveViewModel()
        {
            //mode tombstone
            PhoneApplicationService.Current.State["vM"] = viewModel;
            //Mode Background Save
            Settings.StoreOne("vM", viewModel, true);
        }
        #endregion

        /// <summary>
        /// Guards InitializePhoneApplication so the frame and its handlers are created only once.
        /// </summary>
        private bool phoneApplicationInitialized = false;

        // 用于管理应用程序的视觉外观的帧
        public PhoneApplicationFrame RootFrame { get; private set; }

        // 构造函数
        public App()
        {
            // 未处理的异常的全局处理程序
            UnhandledException += Application_UnhandledException;
            // 标准 Silverlight 初始化
            InitializeComponent();

            // Phone-specific initialization
            InitializePhoneApplication();

            // 调试时显示图形分析信息。
            if (Debugger.IsAttached)
            {
                // 显示当前的帧速率计数器
                Application.Current.Host.Settings.EnableFrameRateCounter = true;

                // 禁止将由 PhoneApplicationService 中处理的应用程序空闲检测
                // 也就是说，应允许应用程序上的用户空闲。
                /// 标记以禁用应用程序空闲检测
                PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Disabled;
            }
        }

        // 应用程序启动时(例如，从“开始”菜单启动)执行的代码
        // 此代码在重新激活应用程序时不执行
        private void Application_Launching(object sender, LaunchingEventArgs e)
        {
        }

        // 应用程序激活(被带至前台)时执行的代码
        // 此代码在首次启动应用程序时不执行
        private void Application_Activated(object sender, ActivatedEventArgs e)
        {
        }

        // 应用程序停用(发送到后台)时执行的代码
        // 此代码在应用程序关闭时不执行
        private void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {
            SaveViewModel();
        }

        // 应用程序关闭(例如，用户点击“后退”)时执行的代码
        // 此代码在应用程序停用时不执行
        private void Application_Closing(object sender, ClosingEventArgs e)
        {
            SaveViewModel();
        }

        // 导航到失败页时执行的代码
        private void RootFrame_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            if (Debugger.IsAttached)
            {
                // 导航已失败；强制进入调试器
                Debugger.Break();
            }
        }

        // 出现未处理的异常时执行的代码
        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            // Only ArgumentException is marked handled, letting the app continue; any other
            // exception stays unhandled.
            if (e.ExceptionObject != null && e.ExceptionObject is ArgumentException)
            {
                e.Handled = true;
            }
            if (Debugger.IsAttached)
            {
                // 出现未处理的异常；强制进入调试器
                Debugger.Break();
            }
        }

        #region 初始化电话应用程序

        // 请勿向此方法添加任何其他代码
        private void InitializePhoneApplication()
        {
            if (phoneApplicationInitialized)
                return;

            // 框架与页面之间的导航在此处初始化
            RootFrame = new MyFrame();
            // This handler runs on the first navigation, sets the root visual, then detaches
            // itself.
            RootFrame.Navigated += CompleteInitializePhoneApplication;

            // 处理导航故障
            RootFrame.NavigationFailed += RootFrame_NavigationFailed;

            // 确保我们不会再次初始化
            phoneApplicationInitialized = true;
        }

        // 请勿向此方法添加任何其他代码
        private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e)
        {
            // 设置根视像
            if (RootVisual != RootFrame)
                RootVisual = RootFrame;

            // 取消导航事件的注册，
            // 因为应用程序已完成初始化
            RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }
        #endregion

    }
}
