using System;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Web;

namespace MobileScanner.Host.App
{
    /// <summary>
    /// This is a single process-wide wrapper around the web host. The case and Enter flags are
    /// stored as statics on ScanReceiver, so they apply to every request.
    /// </summary>
    public class ScanReceiverServiceHost
    {
        private static ScanReceiverServiceHost instance;

        private WebServiceHost host = null;

        public int Port { get; set; }

        public bool LowerCase
        {
            get { return ScanReceiver.LowerCase; }
            set { ScanReceiver.LowerCase = value; }
        }

        public bool UpperCase
        {
            get { return ScanReceiver.UpperCase; }
            set { ScanReceiver.UpperCase = value; }
        }

        public bool AppendEnter
        {
            get { return ScanReceiver.AppendEnter; }
            set { ScanReceiver.AppendEnter = value; }
        }

        public static ScanReceiverServiceHost Instance
        {
            get
            {
                // The instance is created on first access, with no locking.
                if (instance == null)
                {
                    instance = new ScanReceiverServiceHost();
                }
                return instance;
            }
        }

        private ScanReceiverServiceHost()
        {

        }

        /// <summary>
        /// Only Opened counts as running, so Faulted, Closing or Closed all report false.
        /// </summary>
        public bool IsRunning { get { return host != null && host.State == CommunicationState.Opened; } }

        public void LoadConfig()
        {
            // These are fixed defaults and nothing is read from storage.
            Port = 8880;
            LowerCase = false;
            UpperCase = true;
            AppendEnter = true;
        }

        public void Start()
        {
            if (host != null && (host.State == CommunicationState.Opened))
                host.Close();

            var baseAddress = new Uri(string.Format("http://localhost:{0}/scan_receiver", Port));

            host = new WebServiceHost(typeof(ScanReceiver), baseAddress);

            var serviceEndpoint = host.AddServiceEndpoint(typeof(IScanReceiver), new WebHttpBinding(), "");

            serviceEndpoint.Behaviors.Add(new WebHttpBehavior());

            if (host != null)
            {
                // A freshly constructed host is in Created, so this branch is always taken.
                if (host.State == CommunicationState.Closed ||
                    host.State == CommunicationState.Created)
                {
                    try
                    {
                        host.Open();
                    }
                    catch (Exception ex)
                    {
                        // Abort discards the failed host, so IsRunning reports false. The success
                        // log line below is skipped.
                        host.Abort();
                        Logger.Instance.Log(string.Format("Start Host failed: {0} {1}", baseAddress.ToString(), ex.Message));
                        return;
                    }
                }
            }

            Logger.Instance.Log(string.Format("Start Host: {0}", baseAddress.ToString()));
        }

        public void Stop()
        {
            if (host != null && host.State == CommunicationState.Opened)
                host.Close();

            Logger.Instance.Log("Stop Host");
        }

    }
    /// <summary>
    /// Appends one line per message to log.txt next to the executable. The file is created on the
    /// first write.
    /// </summary>
    class Logger
    {
        private static Logger logger;

        public static Logger Instance
        {
            get
            {
                if (logger == null)
                {
                    logger = new Logger();
                }
                return logger;
            }
        }
        private string LogFile = "";

        private Logger()
        {
            LogFile = System.IO.Path.Combine(
                       System.IO.Path.GetDirectoryName(new Uri(System.Reflection.Assembly.GetExecutingAssembly().CodeBase).LocalPath)
                       , "log.txt");
        }

        public void Log(string Message)
        {
            System.IO.File.AppendAllText(LogFile, Message + Environment.NewLine);
        }
    }
}
