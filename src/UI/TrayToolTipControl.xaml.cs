using System.Windows;
using System.Windows.Controls;


namespace MobileScanner.Host.App.UI
{
    /// Interaction logic for TrayToolTipControl.xaml

    public partial class TrayToolTipControl : UserControl
    {
        private int port;

        public int Port
        {
            get { return port; }
            set
            {
                // Clearing the image forces a rebuild. If the control is not loaded yet, the
                // Loaded handler builds it later.
                port = value;
                QRImage.Source = null;
                if (IsLoaded) TrayToolTipControl_Loaded(this, null);
            }
        }

        public TrayToolTipControl()
        {
            InitializeComponent();
            this.Loaded += TrayToolTipControl_Loaded;
        }

        private void TrayToolTipControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Port 0 means no port has been set, so no QR is drawn. The size is taken in device
            // pixels to match the current DPI.
            if (QRImage.Source == null && Port != 0)
            {
                var QRSize = UIHelper.GetPixelSize(QRImage);

                QRImage.Source = Utility.GetConnectionQR(Port, QRSize.Width, QRSize.Height);
            }
        }
    }
}
