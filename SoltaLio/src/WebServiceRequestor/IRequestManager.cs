/*
 * Contract for creating web requests identified by an int, optionally with read and connect
 * timeouts, then sending them through a requestor and notifying listeners.
 */
namespace SoltaLio.WebServiceRequestor
{
    public interface IRequestManager
    {
        int createRequest(string method, string url, string xmlRequest, string httpHeaders);
        void sendRequest(IWebServiceRequestor webServiceRequestor, int requestId);
        void addListener(IResponseListener responseListener);
        int createRequest(string method, string url, string xmlRequest, string httpHeaders, int readTimeOut, int connectTimeOut);
    }
}
