/*
 * Public entry point that sends XML requests and returns the outcome as a JSON string. Every send
 * method reuses one lazily created XmlHttpRequest, converts the response it returns into JSON,
 * stores that JSON in xmlResponse and, except for the async variants, returns it. The async
 * variants first parse a comma-separated header string into name/value pairs and add them to the
 * shared request object. That object lives as long as this instance, so headers and timeouts set
 * by one call stay in place for later calls.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using log4net;
using System.Reflection;

namespace SoltaLio.WebServiceRequestor
{
    [ComVisible(false)]
    public class WebServiceRequestor : IWebServiceRequestor
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Created on first use by getXmlHttpRequest and then reused for every call on this
        /// instance.
        /// </summary>
        private IXmlHttpRequest xmlHttpRequest;
        /// <summary>
        /// Last JSON result. getXmlResponse reads it, which is how the request manager collects the
        /// outcome after sendAsyncRequest.
        /// </summary>
        private String xmlResponse;

        private IXmlHttpRequest getXmlHttpRequest()
        {
            log.Debug("<< getXmlHttpRequest >> enter");
            if (xmlHttpRequest == null)
            {
                xmlHttpRequest = new XmlHttpRequest();
            }
            log.Debug("<< getXmlHttpRequest >> exit");
            return xmlHttpRequest;
        }

        public void addHttpHeader(String name, String value)
        {
           // Headers accumulate on the shared request object; a name that is already present keeps
           // its earlier value.
           getXmlHttpRequest().addHttpHeader(name, value);
        }

        public void setXmlResponse(String xmlResponse)
        {
            log.Debug("<< setXmlResponse >> enter");
            this.xmlResponse = xmlResponse;
            log.Debug("<< setXmlResponse >> exit");
        }

        public String getXmlResponse()
        {
            return this.xmlResponse;
        }

        public int sendAsyncRequest(String method, String url, String xmlRequest, String httpHeaders)
        {
            log.Debug("WebServiceRequestor sendAsyncRequest enter");
            IXmlHttpRequest request = getXmlHttpRequest();
            try
            {

                // A null or empty header string skips parsing. Any parse error from
                // createHttpHeadersMap falls into the catch below.
                if (httpHeaders != null && !httpHeaders.Equals(""))
                {

                    foreach (KeyValuePair<string, string> pair in createHttpHeadersMap(httpHeaders))
                    {
                        request.addHttpHeader(pair.Key, pair.Value);
                    }
                }
                log.Debug("WebServiceRequestor::sendAsyncRequest xmlHttpRequest>>" + xmlRequest);

                // send blocks until the HTTP exchange finishes, so this method returns only after
                // the response is stored, despite its name.
                IXmlHttpResponse response = request.send(method, url, xmlRequest);
                if (response != null)
                {
                    xmlResponse = response.toJSONString();
                    log.Debug("WebServiceRequestor::sendAsyncRequest xmlResponse>>" + xmlResponse);
                    setXmlResponse(xmlResponse);
                }
            }
            catch (Exception e)
            {
                log.Error("WebServiceRequestor::sendAsyncRequest exception caught >>>>" + e.Message);
                // The request object keeps the response built by the failed attempt, so its JSON,
                // with whatever error code was recorded, becomes the stored result.
                setXmlResponse(request.getResponse().toJSONString());
            }
            // Always returns 1; callers read the outcome through getXmlResponse.
            return 1;
        }

        public int sendAsyncRequest(String method, String url, String xmlRequest, String httpHeaders, int readTimeOut, int connectTimeOut)
        {
            log.Debug("WebServiceRequestor::sendAsyncRequest enter");
            IXmlHttpRequest request = getXmlHttpRequest();
            try
            {
                if (httpHeaders != null && !httpHeaders.Equals(""))
                {
                    foreach (KeyValuePair<string, string> pair in createHttpHeadersMap(httpHeaders))
                    {
                        request.addHttpHeader(pair.Key, pair.Value);

                    }
                }
                log.Debug("WebServiceRequestor::sendAsyncRequest xmlHttpRequest >> " + xmlRequest);

                // The timeouts are stored on the shared request object before sending, so they
                // also apply to later calls that pass none.
                IXmlHttpResponse response = request.send(method, url, xmlRequest, readTimeOut, connectTimeOut);
                if (response != null)
                {
                    xmlResponse = response.toJSONString();
                    log.Debug("WebServiceRequestor::sendAsyncRequest xmlResponse >> " + xmlResponse);
                    setXmlResponse(xmlResponse);
                }
            }
            catch (Exception e)
            {
                log.Error("WebServiceRequestor::sendAsyncRequest exception caught >> " + e.Message);
                setXmlResponse(request.getResponse().toJSONString());
            }
            return 1;
        }



        public string sendRequest(string method, string url, string xmlRequest)
        {
            log.Debug("<< sendRequest >> enter");
            IXmlHttpRequest request = getXmlHttpRequest();
            try
            {

                IXmlHttpResponse response = request.send(method, url, xmlRequest);
                if (response != null)
                {
                    xmlResponse = response.toJSONString();
                    setXmlResponse(xmlResponse);
                }
            }
            catch (Exception)
            {
                setXmlResponse(request.getResponse().toJSONString());
            }
            log.Debug("<< sendRequest >> exit");
            // xmlResponse is the field just updated by setXmlResponse, in either the success path
            // or the catch path.
            return xmlResponse;
        }



        public String sendRequest(string method, string url, string xmlRequest, int readTimeOut, int connectTimeOut)
        {
            log.Debug("<< sendRequest with readTimeOut and connectTimeOut >> enter");

            IXmlHttpRequest request = getXmlHttpRequest();
            try
            {
                IXmlHttpResponse response = request.send(method, url, xmlRequest, readTimeOut, connectTimeOut);
                if (response != null)
                {
                    log.Debug("<< sendRequest >> xmlHttpResponse is not null >> enter");
                    xmlResponse = response.toJSONString();
                    setXmlResponse(xmlResponse);
                    log.Debug("<< sendRequest >> xmlHttpResponse is not null >> exit");
                }
            }
            catch (Exception ex)
            {
                log.Error("<< sendRequest with readTimeOut and connectTimeOut >> exception occurred " + ex);
                setXmlResponse(request.getResponse().toJSONString());
            }
            log.Debug("<< sendRequest with readTimeOut and connectTimeOut >> exit");
            return xmlResponse;
        }


        /// <summary>
        /// Parses comma-separated "name=value" pairs into a dictionary, splitting each pair at its
        /// first '='. For example, "SOAPAction=a,X-Id=k=v" yields SOAPAction→"a" and X-Id→"k=v". A
        /// pair without '=' makes the [1] index throw IndexOutOfRangeException, and a repeated name
        /// makes Add throw ArgumentException. Values cannot contain commas.
        /// </summary>
        public static Dictionary<string, string> createHttpHeadersMap(string httpHeaders)
        {
            Dictionary<string, string> httpHeadersMap = new Dictionary<string, string>();

            if (httpHeaders != null && httpHeaders.Length > 0)
            {
                string[] keyValuePairs = httpHeaders.Split(",".ToCharArray());
                string[] key = new string[keyValuePairs.Length];
                string[] values = new string[keyValuePairs.Length];
                for (int index = 0; index < keyValuePairs.Length; index++)
                {
                    // Splitting without a limit and taking [0] yields the text before the first
                    // '='.
                    key[index] = keyValuePairs[index].Split("=".ToCharArray())[0];
                    // The limit of 2 keeps any further '=' characters inside the value.
                    values[index] = keyValuePairs[index].Split("=".ToCharArray(), 2)[1];
                    httpHeadersMap.Add(key[index], values[index]);
                }
                log.Error("WebServiceRequestor::createHttpHeadersMap >> " + httpHeadersMap.ToString());
            }
            return httpHeadersMap;
        }
    }
}
