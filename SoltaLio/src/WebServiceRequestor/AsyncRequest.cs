/*
 * One queued web-service call, as AsyncRequestManager stores it under its request number until
 * sendRequest reads the call parameters back and sends it.
 */
using System;
using System.Runtime.InteropServices;

namespace SoltaLio.WebServiceRequestor
{
    [ComVisible(false)]
    internal class AsyncRequest
    {
        public String method;
        public String url;
        public String xmlRequest;
        /// <summary>
        /// Comma-separated "name=value" pairs, as WebServiceRequestor.createHttpHeadersMap reads them.
        /// </summary>
        public String httpHeaders;
        public int id;
        /// <summary>
        /// Milliseconds; 0 when the short constructor is used, which keeps HttpClient's default.
        /// </summary>
        public int readTimeOut;
        public int connectTimeOut;

        public AsyncRequest(String method, String url, String xmlRequest, String httpHeaders, int id)
        {
            this.method = method;
            this.url = url;
            this.xmlRequest = xmlRequest;
            this.httpHeaders = httpHeaders;
            this.id = id;
        }

        public AsyncRequest(String method, String url, String xmlRequest, String httpHeaders, int id, int readTimeOut, int connectTimeOut)
            : this(method, url, xmlRequest, httpHeaders, id)
        {
            this.readTimeOut = readTimeOut;
            this.connectTimeOut = connectTimeOut;
        }
    }
}
