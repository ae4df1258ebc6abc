/*
 * HTTP request contract with settable content type, encoding and debug flag, header add and remove
 * operations, and send overloads with optional read and connect timeouts.
 */
namespace SoltaLio.WebServiceRequestor
{
    public interface IXmlHttpRequest
    {
        string getContentType();
        void setContentType(string contentType);
        string getEncoding();
        void setEncoding(string encoding);
        IXmlHttpResponse getResponse();
        void addHttpHeader(string name, string value);
        void removeHttpHeader(string name);
        void removeAllHttpHeaders();
        bool isDebug();
        void setDebug(bool debug);
        XmlHttpResponse send(string method, string url, string xmlRequest);
        XmlHttpResponse send(string method, string url, string xmlRequest, int readTimeOut, int connectTimeOut);
    }
}
