using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Media.Imaging;
using ZXing;
using ZXing.QrCode;

using MobileScanner.Host.App.Properties;


namespace MobileScanner.Host.App
{
    public class Utility
    {
        #region QrCode

        public static BitmapImage GetConnectionQR(int Port, double QRWidth, double QRHeight)
        {
            // The size is truncated to int (150.7 becomes 150). Margin 0 lets the code fill the
            // whole image.
            var barcodeWriter = new BarcodeWriter
            {
                Format = BarcodeFormat.QR_CODE,
                Options = new QrCodeEncodingOptions
                {
                    Width = (int)QRWidth,
                    Height = (int)QRHeight,
                    Margin = 0,
                }
            };

            var QRImage = barcodeWriter.Write(GetConnectString(Port));

            DrawOverlayImage(QRImage);

            return BitmapToImageSource(QRImage);
        }

        private static string GetConnectString(int Port)
        {
            var s = string.Format("MS:CON:{0}:{1}", Port, GetLocalAddress(true));

            return Convert.ToBase64String(Encoding.UTF8.GetBytes(s));
        }

        private static void DrawOverlayImage(Bitmap Image)
        {
            var logo = new Bitmap(Resources.Scanner);

            if (logo != null)
            {
                Graphics g = Graphics.FromImage(Image);

                // The logo is centred by offsetting half of the leftover space. For example, a
                // 150-pixel image with a 32-pixel logo gives an offset of 59.
                int yPos = Image.Height - logo.Height;
                int xPos = Image.Width - logo.Width;

                g.DrawImage(logo, new System.Drawing.Point(xPos / 2, yPos / 2));
                g.Dispose();
            }
        }

        private static BitmapImage BitmapToImageSource(Bitmap bitmap)
        {
            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Bmp);

                // The stream is rewound so that BitmapImage reads from the start of the saved
                // bitmap.
                stream.Position = 0;

                var result = new BitmapImage();

                result.BeginInit();
                    // According to MSDN, "The default OnDemand cache option retains access to the stream until the image is needed.
                    // Use OnLoad if you need to be able to dispose of the stream once the image is loaded.
                    // This will enable you to modify or delete the source file of the image."
                    result.CacheOption = BitmapCacheOption.OnLoad;
                    result.StreamSource = stream;
                result.EndInit();

                return result;
            }
        }
        #endregion

        #region Get Host Computer name and IP address

        /// <summary>
        /// Returns the host name followed by comma-separated addresses, in DNS order. With
        /// IPv4Only, IPv6 link-local, multicast, site-local and Teredo addresses are excluded, and
        /// any other address is kept.
        /// </summary>
        private static string GetLocalAddress(bool IPv4Only)
        {
            var sb = new StringBuilder();

            string strHostName = Dns.GetHostName();
            sb.Append(strHostName);
            IPAddress[] addresslist = Dns.GetHostAddresses(strHostName);

            foreach (IPAddress ipAddress in addresslist)
            {
                if (IPv4Only)
                {
                    if (!ipAddress.IsIPv6LinkLocal && !ipAddress.IsIPv6Multicast &&
                        !ipAddress.IsIPv6SiteLocal && !ipAddress.IsIPv6Teredo)
                        sb.Append("," + ipAddress.ToString());
                }
                else
                {
                    sb.Append("," + ipAddress.ToString());
                }
            }

            return sb.ToString();
        }


        #endregion
    }
}
