using System.Linq;
using System.Windows;
using System.Windows.Controls;
using H.NotifyIcon;
using MobileScanner.Host.App.UI;

namespace MobileScanner.Host.App
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private TaskbarIcon taskIcon = null;
        private MainWindow mainWindow = null;

        MenuItem menuHostUIVisable = null;
        MenuItem menuHostStart = null;
        MenuItem menuHostStop = null;
        MenuItem menuHostExit = null;

        #region App Main // Handle the application related UI

        /// <summary>
        /// The config is loaded before Start so the host binds the configured port. It also runs
        /// before MainWindow is constructed, because that constructor reads Port.
        /// </summary>
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            ScanReceiverServiceHost.Instance.LoadConfig();

            ScanReceiverServiceHost.Instance.Start();

            //init menu
            taskIcon = (TaskbarIcon)FindResource("TaskNotifyIcon");

            if (taskIcon != null)
            {
                // The icon comes from resources and is never placed in a window, so it is created
                // explicitly here.
                taskIcon.ForceCreate(false);

                ((TrayToolTipControl)taskIcon.TrayToolTip).Port = ScanReceiverServiceHost.Instance.Port;

                //link to event
                taskIcon.TrayMouseDoubleClick += MenuShowUI_Click;
                taskIcon.TrayContextMenuOpen += taskIcon_TrayContextMenuOpen;

                // These keys must equal the Header values declared on the context menu items, and
                // a key that matches nothing yields null. The real captions are written on each
                // menu open.
                menuHostUIVisable = taskIcon.ContextMenu.FindItemByHeader("HOST_UI_VISABLE");
                menuHostStart = taskIcon.ContextMenu.FindItemByHeader("HOST_START");
                menuHostStop = taskIcon.ContextMenu.FindItemByHeader("HOST_STOP");
                menuHostExit = taskIcon.ContextMenu.FindItemByHeader("HOST_EXIT");

                menuHostUIVisable.Click += MenuShowUI_Click;
                menuHostStart.Click += MenuStart_Click;
                menuHostStop.Click += MenuStop_Click;
                menuHostExit.Click += MenuExit_Click;
            }

            // The window is built even with "nogui", so the tray handlers always have a window to
            // toggle.
            mainWindow = new MainWindow();

            // This is an exact, case-sensitive match on the argument. With "nogui" the app starts
            // in the tray only.
            if (!e.Args.Contains("nogui"))
                ShowUI();
        }

        /// <summary>
        /// The enabled states are recomputed on every open, since the host can be started or
        /// stopped from the window as well as from the tray.
        /// </summary>
        private void taskIcon_TrayContextMenuOpen(object sender, RoutedEventArgs e)
        {
            menuHostUIVisable.Header = mainWindow.IsVisible ? "Hide Window" : "Show Window";

            menuHostStart.Header = "Start Host";
            menuHostStart.IsEnabled = !ScanReceiverServiceHost.Instance.IsRunning;

            menuHostStop.Header = "Stop Host";
            menuHostStop.IsEnabled = ScanReceiverServiceHost.Instance.IsRunning;

            menuHostExit.Header = "Exit";
        }

        #endregion

        #region Menu event handler

        private void MenuShowUI_Click(object sender, RoutedEventArgs e)
        {
            if (mainWindow.IsVisible)
            {
                mainWindow.Hide();
            }
            else
            {
                mainWindow.Show();

                if (mainWindow.WindowState == WindowState.Minimized) mainWindow.WindowState = WindowState.Normal;

                mainWindow.Activate();
                // Setting Topmost and then clearing it brings the window in front of other
                // applications without leaving it pinned on top.
                mainWindow.Topmost = true;
                mainWindow.Topmost = false;
                mainWindow.Focus();
            }
        }

        void MenuStart_Click(object sender, RoutedEventArgs e)
        {
            ScanReceiverServiceHost.Instance.Start();
        }

        void MenuStop_Click(object sender, RoutedEventArgs e)
        {
            ScanReceiverServiceHost.Instance.Stop();
        }

        private void MenuExit_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }

        #endregion

        #region window event handler

        private void Application_Exit(object sender, ExitEventArgs e)
        {
            // Stop logs unconditionally, so this guard avoids a "Stop Host" entry when nothing was
            // running.
            if (ScanReceiverServiceHost.Instance.IsRunning)
                ScanReceiverServiceHost.Instance.Stop();
        }

        #endregion

        #region private method

        private void ShowUI()
        {
            mainWindow.Show();
        }

        #endregion
    }
}
