/*
 * Web requestor contract: synchronous sends with optional timeouts returning response text, extra
 * HTTP headers, the last XML response, and asynchronous sends returning an int.
 */
namespace SoltaLio.WebServiceRequestor
{
    public interface IWebServiceRequestor
    {
        string sendRequest(string method, string url, string xmlRequest);
        string sendRequest(string method, string url, string xmlRequest, int readTimeOut, int connectTimeOut);
        void addHttpHeader(string name, string value);
        string getXmlResponse();
        int sendAsyncRequest(string method, string url, string xmlRequest, string httpHeaders);
        int sendAsyncRequest(string method, string url, string xmlRequest, string httpHeaders, int readTimeOut, int connectTimeOut);
    }
}
