using System.ComponentModel;
using System.Net;
using System.Windows;
using H.NotifyIcon;

namespace MobileScanner.Host.App.UI
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();

            // The Port is read here, so the host configuration must be loaded before this window
            // is constructed.
            this.Title = "Mobile Scanner Host V" + typeof(IScanReceiver).Assembly.GetName().Version.ToString();

            UpdateButton.Click += UpdateButton_Click;

            QRImage.Port = ScanReceiverServiceHost.Instance.Port;              

            UpdateUI();
        }

        private void UpdateUI()
        {
            PortText.Text = ScanReceiverServiceHost.Instance.Port.ToString();
            ToLowerCaseCheckBox.IsChecked = ScanReceiverServiceHost.Instance.LowerCase;
            ToUpperCaseCheckBox.IsChecked = ScanReceiverServiceHost.Instance.UpperCase;
            AppendEnterCheckBox.IsChecked = ScanReceiverServiceHost.Instance.AppendEnter;
        }

        private void UpdateButton_Click(object sender, RoutedEventArgs e)
        {
            // Lower case and upper case are mutually exclusive. When both are checked, nothing is
            // applied.
            if (ToLowerCaseCheckBox.IsChecked == true && ToUpperCaseCheckBox.IsChecked == true)
            {
                MessageBox.Show("To Lower Case and To Upper Case cannot set at same time!");

                return;
            }

            int port;
            // Everything is validated before any setting is written, so a rejected port leaves all
            // settings unchanged. The valid range is 1 to IPEndPoint.MaxPort (65535).
            if (!int.TryParse(PortText.Text, out port) || port <= 0 || port > IPEndPoint.MaxPort)
            {
                MessageBox.Show("Port must be a number from 1 to 65535!");

                return;
            }

            ScanReceiverServiceHost.Instance.Port = port;
            ScanReceiverServiceHost.Instance.LowerCase = ToLowerCaseCheckBox.IsChecked.Value;
            ScanReceiverServiceHost.Instance.UpperCase = ToUpperCaseCheckBox.IsChecked.Value;
            ScanReceiverServiceHost.Instance.AppendEnter = AppendEnterCheckBox.IsChecked.Value;

            // Both QR images (window and tray tooltip) are regenerated so they advertise the new
            // port.
            QRImage.Port = port;
            ((TrayToolTipControl)((TaskbarIcon)Application.Current.FindResource("TaskNotifyIcon")).TrayToolTip).Port = port;

            // The host restarts only if it was running, so a stopped host stays stopped. A restart
            // binds the new port.
            if (ScanReceiverServiceHost.Instance.IsRunning)
            {
                ScanReceiverServiceHost.Instance.Stop();
                ScanReceiverServiceHost.Instance.Start();
            }
        }

        /// <summary>
        /// Closing only hides the window. The process exits through the tray Exit item.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            //close to tray
            e.Cancel = true;
            this.Hide();
        }
    }
}
