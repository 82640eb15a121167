/*
 * Starts the application: OnStartup loads product information, may quit early, then creates the
 * hot-key manager, the main window and a tray icon whose menu and double-click call back into that
 * window. OnExit releases the tray icon and the hot-key manager that startup created, each only if
 * it exists. AppID is a settable static that AppTitle returns and that other code uses to build
 * the registry path. LaunchSetupWizard starts a helper executable from the program folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;

namespace Meltazo
{
    public partial class App : Application
    {
        /// <summary>
        /// Resolved against the application base directory in LaunchSetupWizard, so the current
        /// working directory does not matter.
        /// </summary>
        private const string SetupWizardFile = "CTSetupWiz.exe";

        private HotKeyMgr HotKeyManager = null;
        private System.Windows.Forms.NotifyIcon AppNotifyIcon = null;

        public static string AppID { get; set; }

        public static string AppTitle
        {
            get { return AppID; }
        }

        public static void LaunchSetupWizard(bool AWaitForExit)
        {
            try
            {
                Process Wizard = Process.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SetupWizardFile));
                // With AWaitForExit true the caller blocks until the wizard exits; any failure to
                // start is only logged.
                if (AWaitForExit)
                    Wizard.WaitForExit();
            }
            catch (Exception e)
            {
                Util.PrintDebug("Fail to launch setup wizard: " + e.Message);
            }
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // Product information must load first, since later steps such as choosing the tray
            // icon's resource name read it.
            if (!ProductInfo.LoadProductInfo())
            {
                MessageBox.Show(MalcolmUtil.GetResourceString("resStrErrMissingComp"));
                Shutdown();
                return;
            }

            // Launched by Windows at startup
            if (Array.IndexOf(e.Args, "/r") >= 0 && Meltazo.MainWindow.CheckDoNotRunAtStartupFromRegistry() == "1")
            {
                // Quits only when the /r argument is present and the registry value reads exactly
                // "1"; a launch without /r always continues.
                Shutdown();
                return;
            }

            HotKeyManager = new HotKeyMgr();

            Meltazo.MainWindow AppWindow = new Meltazo.MainWindow();
            // Assigned before the tray icon is built, so Application.MainWindow is already set
            // when other code looks it up.
            MainWindow = AppWindow;
            CreateNotifyIcon(AppWindow);
            AppWindow.Show();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            // Disposing the tray icon removes it from the notification area instead of leaving it
            // behind after exit.
            if (AppNotifyIcon != null)
                AppNotifyIcon.Dispose();
            if (HotKeyManager != null)
                HotKeyManager.Uninitialize();
            base.OnExit(e);
        }

        private void CreateNotifyIcon(Meltazo.MainWindow AAppWindow)
        {
            AppNotifyIcon = new System.Windows.Forms.NotifyIcon();
            string IconName = ProductInfo.GetNotifyIconFilename();
            if (IconName != "")
                AppNotifyIcon.Icon = new System.Drawing.Icon(Assembly.GetExecutingAssembly().GetManifestResourceStream(IconName));
            else
                AppNotifyIcon.Icon = System.Drawing.Icon.ExtractAssociatedIcon(Environment.ProcessPath);
            AppNotifyIcon.Text = AppTitle;
            AppNotifyIcon.ContextMenuStrip = new System.Windows.Forms.ContextMenuStrip();
            AppNotifyIcon.ContextMenuStrip.Items.Add(MalcolmUtil.GetResourceString("resStrOpenApp"), null, (sender, args) => AAppWindow.ShowApp());
            AppNotifyIcon.ContextMenuStrip.Items.Add(MalcolmUtil.GetResourceString("resStrExitApp"), null, (sender, args) => AAppWindow.AppExit());
            AppNotifyIcon.DoubleClick += (sender, args) => AAppWindow.ShowApp();
            AppNotifyIcon.Visible = true;
        }
    }
}
