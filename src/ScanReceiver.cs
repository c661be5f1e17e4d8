using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace MobileScanner.Host.App
{
    public class ScanReceiver : IScanReceiver
    {
        public static bool LowerCase { get; set; }

        public static bool UpperCase { get; set; }

        public static bool AppendEnter { get; set; }

        public string Scan(string code)
        {
            if (string.IsNullOrEmpty(code))
                return "";

            if (LowerCase) code = code.ToLower();
            if (UpperCase) code = code.ToUpper();

            //escape the SendKeys special characters so the code is typed as it reads
            var keys = Regex.Replace(code, @"[+^%~(){}\[\]]", "{$0}");

            SendKeys.SendWait(AppendEnter ? keys + "{ENTER}" : keys);

            return code;
        }
    }
}
