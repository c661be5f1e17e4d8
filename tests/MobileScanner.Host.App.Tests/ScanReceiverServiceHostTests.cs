using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace MobileScanner.Host.App.Tests
{
    // One class, so the tests of the one host instance never run in parallel.
    public class ScanReceiverServiceHostTests
    {
        private static string Send(int port, string code)
        {
            var request = (HttpWebRequest)WebRequest.Create(string.Format("http://localhost:{0}/scan_receiver/scan?code={1}", port, Uri.EscapeDataString(code)));
            request.KeepAlive = false;
            using (var response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                return reader.ReadToEnd();
            }
        }

        [Fact]
        public void TypesScansIntoTheFocusedWindowWithTheCaseAndEnterSettings()
        {
            var host = ScanReceiverServiceHost.Instance;
            host.LoadConfig();
            host.Start();

            try
            {
                using (var window = new FocusedTextBox())
                {
                    Send(host.Port, "abc-123");
                    Send(host.Port, "4006381333931");
                    var typed = "ABC-123" + Environment.NewLine + "4006381333931" + Environment.NewLine;
                    Assert.Equal(typed, window.WaitForText(typed));

                    // as MainWindow's Update applies the settings
                    host.LowerCase = true;
                    host.UpperCase = false;
                    host.AppendEnter = false;
                    host.Stop();
                    host.Start();

                    Assert.Contains(">xyz-9<", Send(host.Port, "XyZ-9"));
                    Send(host.Port, "");
                    Send(host.Port, "end");
                    Assert.Equal(typed + "xyz-9end", window.WaitForText(typed + "xyz-9end"));
                }
            }
            finally
            {
                host.Stop();
            }
        }

        [Fact]
        public void StopClosesTheUrlAndStartOpensItOnTheNewPort()
        {
            var host = ScanReceiverServiceHost.Instance;
            host.LoadConfig();
            host.Start();

            try
            {
                Assert.True(host.IsRunning);
                Send(8880, "");
                host.Stop();
                Assert.False(host.IsRunning);
                Assert.Throws<WebException>(() => Send(8880, ""));

                host.Port = 8881;
                host.Start();
                Assert.True(host.IsRunning);
                Send(8881, "");
                Assert.Throws<WebException>(() => Send(8880, ""));

                // a port that another listener holds: the host does not start, and starts once it is free
                host.Stop();
                host.Port = 8882;
                using (var other = new HttpListener())
                {
                    other.Prefixes.Add("http://localhost:8882/scan_receiver/");
                    other.Start();
                    host.Start();
                    Assert.False(host.IsRunning);
                }
                host.Start();
                Assert.True(host.IsRunning);
                Send(8882, "");
            }
            finally
            {
                host.Stop();
            }
        }

        // A focused multi-line text box in a window of its own, on its own STA thread.
        private sealed class FocusedTextBox : IDisposable
        {
            private readonly Form form = new Form { Text = "scan target" };
            private readonly TextBox box = new TextBox { Multiline = true, AcceptsReturn = true, Dock = DockStyle.Fill };

            public FocusedTextBox()
            {
                var focused = new ManualResetEventSlim();
                form.Controls.Add(box);
                form.Shown += (s, e) => { form.Activate(); box.Focus(); focused.Set(); };

                var thread = new Thread(() => Application.Run(form));
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();

                Assert.True(focused.Wait(TimeSpan.FromSeconds(10)));
                Thread.Sleep(500);
            }

            public string WaitForText(string expected)
            {
                var watch = Stopwatch.StartNew();
                string text;
                while ((text = (string)form.Invoke(new Func<string>(() => box.Text))) != expected && watch.Elapsed < TimeSpan.FromSeconds(10))
                    Thread.Sleep(100);
                return text;
            }

            public void Dispose()
            {
                form.Invoke(new Action(form.Close));
            }
        }
    }
}
