/*
 * Read-only view of an HTTP exchange: request method and URL, status code and message, headers,
 * encodings, body, SOAP fault, proxy use, any exception, and a JSON rendering.
 */
using System;

namespace SoltaLio.WebServiceRequestor
{
    public interface IXmlHttpResponse
    {
        string toJSONString();
        string getContentEncoding();
        string getDetectedEncoding();
        string getContentType();
        string getHeaderFields();
        string getRequestMethod();
        string getRequestURL();
        string getResponseMessage();
        string getResponseText();
        string getSoapFault();
        Exception getException();
        int getResponseCode();
        bool isUsingProxy();
        void setException(Exception exception);
    }
}
