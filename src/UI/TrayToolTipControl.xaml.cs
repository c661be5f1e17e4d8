using System.Windows;
using System.Windows.Controls;


namespace MobileScanner.Host.App.UI
{
    /// Interaction logic for TrayToolTipControl.xaml

    public partial class TrayToolTipControl : UserControl
    {
        public int Port { get; set; }

        public TrayToolTipControl()
        {
            InitializeComponent();
            this.Loaded += TrayToolTipControl_Loaded;
        }

        private void TrayToolTipControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (QRImage.Source == null && Port != 0)
            {
                var QRSize = UIHelper.GetPixelSize(QRImage);

                QRImage.Source = Utility.GetConnectionQR(Port, QRSize.Width, QRSize.Height);
            }
        }
    }
}
