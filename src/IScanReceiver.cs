using System.ServiceModel;
using System.ServiceModel.Web;

namespace MobileScanner.Host.App
{
    [ServiceContract]
    public interface IScanReceiver
    {
        [OperationContract]
        [WebGet(UriTemplate = "scan?code={code}")]
        string Scan(string code);
    }
}
