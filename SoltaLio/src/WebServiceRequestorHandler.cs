/*
 * Handles bridge requests for the WSR destination: sendRequest sends one HTTP request through a
 * WebServiceRequestor and answers with its JSON result; sendAsyncRequest queues the request on an
 * AsyncRequestManager, sends it on a thread of its own and, once that thread is done, answers with
 * the result this handler received as the manager's listener. Parameters are url, xmlRequest,
 * methodType, readTimeOut and connectTimeOut, plus any Parameter of type "header"; each value is
 * decoded when its encoding attribute is base64. Any other method, or any exception, is a fault.
 */
using SoltaLio.Domain;
using SoltaLio.WebServiceRequestor;
using log4net;
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using System.Threading;
using System.Xml;

namespace SoltaLio
{
    public class WebServiceRequestorHandler : Handler, IResponseListener
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Results of async requests, filled by requestCompleted.
        /// </summary>
        private IResultsManager resultsManager = new AsyncResultsManager();

        /// <summary>
        /// Object to delegate async calls to; created lazily with this object as its listener.
        /// </summary>
        private IRequestManager asyncRequestManager = null;

        /// <summary>
        /// Object to delegate blocking calls to; created lazily.
        /// </summary>
        private IWebServiceRequestor webServiceRequestor = null;

        /// <summary>
        /// Lazy method to create the WebServiceRequestor.
        /// </summary>
        private IWebServiceRequestor getWebServiceRequestor()
        {
            if (webServiceRequestor == null)
            {
                webServiceRequestor = new WebServiceRequestor.WebServiceRequestor();
            }
            return webServiceRequestor;
        }

        /// <summary>
        /// Lazy method to create the AsyncRequestManager, with this object as its listener.
        /// </summary>
        private IRequestManager getAsyncRequestManager()
        {
            if (asyncRequestManager == null)
            {
                asyncRequestManager = new AsyncRequestManager();
                asyncRequestManager.addListener(this);
            }
            return asyncRequestManager;
        }

        /// <summary>
        /// The fault reply; a null request (unreadable XML) gets an empty bean.
        /// </summary>
        public override string createFault(RequestBean request, string reponseString, string faultCode)
        {
            if (request == null)
            {
                request = new WebServiceRequestorBean();
            }
            StringBuilder sb = new StringBuilder();
            sb.Append("<AirAxBridgeFault>\n");
            createCommonResponseParameters(sb, request);
            sb.Append("<Fault>\n");
            sb.Append("\t<Method>" + SecurityElement.Escape(request.getMethod()) + "</Method>\n");
            sb.Append("\t<FaultCode>" + faultCode + "</FaultCode>\n");
            sb.Append("\t<FaultString>" + SecurityElement.Escape(reponseString) + "</FaultString>\n");
            sb.Append("</Fault>\n");
            sb.Append("</AirAxBridgeFault>\n");
            return sb.ToString();
        }

        /// <summary>
        /// Reads the request, dispatches on the method name ignoring case and returns the reply.
        /// </summary>
        public override string processRequestData(string requestData, string handler)
        {
            log.Debug("WebServiceRequestorHandler.processRequest() enter");
            ISUtility.LogToConsole(requestData);
            string response = "";
            WebServiceRequestorBean requestBean = null;
            try
            {
                requestBean = readRequestData(ISUtility.unescapeXmlEntities(requestData), handler);
                string methodName = requestBean.getMethod();
                if (methodName.Equals(SoltaLioConstants.WSR_SYNC, StringComparison.InvariantCultureIgnoreCase))
                {
                    requestBean.setWebServiceRequestorResponse(sendRequest(requestBean));
                    response = createResponse(requestBean);
                }
                else if (methodName.Equals(SoltaLioConstants.WSR_ASYNC, StringComparison.InvariantCultureIgnoreCase))
                {
                    requestBean.setWebServiceRequestorResponse(sendAsyncRequest(requestBean));
                    response = createResponse(requestBean);
                }
                else
                {
                    response = createFault(requestBean, "WebServiceRequestorHandler processRequest unable to handle method named '" + methodName + "'", SoltaLioConstants.ERROR_CODE_500);
                }
            }
            catch (COMException e)
            {
                log.Error("WebServiceRequestorHandler.processRequest() COMException " + e.Message);
                if (e.Message.Contains(SoltaLioConstants.COM_COMPONENT_NOT_FOUND_EXCEPTION))
                {
                    response = createFault(requestBean, "Component is not installed", SoltaLioConstants.ERROR_CODE_2002);
                }
                else
                {
                    response = createFault(requestBean, "API is unavailable in component", SoltaLioConstants.ERROR_CODE_2001);
                }
            }
            catch (Exception e)
            {
                log.Error("Error in WebServiceRequestorHandler " + e);
                response = createFault(requestBean, e.Message, SoltaLioConstants.ERROR_CODE_500);
            }
            ISUtility.LogToConsole(response);
            log.Debug("WebServiceRequestorHandler.processRequest() exit");
            return response;
        }

        /// <summary>
        /// Wraps the requestor's JSON result in a ReturnValue.
        /// </summary>
        public string createResponse(WebServiceRequestorBean requestBean)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<AirAxBridgeResponse Version = \"" + SecurityElement.Escape(requestBean.getVersion()) + "\">\n");
            createCommonResponseParameters(sb, requestBean);
            sb.Append("<ResponseDataArea>\n");
            sb.Append(" \t<ReturnValue>" + SecurityElement.Escape(requestBean.getWebServiceRequestorResponse()) + "</ReturnValue>\n");
            sb.Append("</ResponseDataArea>\n");
            sb.Append("</AirAxBridgeResponse>\n");
            return sb.ToString();
        }

        /// <summary>
        /// Fills a bean from the request. An empty timeout keeps the bean's default. Headers are
        /// the Name and Value of each Parameter whose type is "header".
        /// </summary>
        public WebServiceRequestorBean readRequestData(string requestData, string handler)
        {
            log.Debug("WebServiceRequestorHandler.readRequestData() enter");
            XmlDocument doc = getDocumentFromRequest(requestData);
            WebServiceRequestorBean requestBean = new WebServiceRequestorBean();
            requestBean.setDestination(handler);
            readCommonRequestParameters(doc, requestBean);
            requestBean.setUrl(getValue(doc, SoltaLioConstants.WSR_URL_EXPR, SoltaLioConstants.WSR_URL_EXPR_ENCODING));
            requestBean.setXmlRequest(getValue(doc, SoltaLioConstants.WSR_XMLREQUEST_EXPR, SoltaLioConstants.WSR_XMLREQUEST_EXPR_ENCODING));
            requestBean.setMethodType(getValue(doc, SoltaLioConstants.WSR_METHODTYPE_EXPR, SoltaLioConstants.WSR_METHODTYPE_EXPR_ENCODING));
            string readTimeOut = getValue(doc, SoltaLioConstants.WSR_READTIMEOUT_EXPR, SoltaLioConstants.WSR_READTIMEOUT_EXPR_ENCODING);
            if (readTimeOut.Length > 0)
            {
                requestBean.setReadTimeOut(int.Parse(readTimeOut));
            }
            string connectTimeOut = getValue(doc, SoltaLioConstants.WSR_CONNECTTIMEOUT_EXPR, SoltaLioConstants.WSR_CONNECTTIMEOUT_EXPR_ENCODING);
            if (connectTimeOut.Length > 0)
            {
                requestBean.setConnectTimeOut(int.Parse(connectTimeOut));
            }

            requestBean.setHeaderType(ISUtility.getXpathValuesArray(doc, SoltaLioConstants.WSR_HTTPHEADER_EXPR));
            string[] names = ISUtility.getXpathValuesArray(doc, SoltaLioConstants.WSR_HTTPHEADER_ATTR_EXPR + "'header']/Name");
            string[] values = new string[names.Length];
            for (int index = 0; index < names.Length; index++)
            {
                string expr = SoltaLioConstants.PARAMETER_BY_NAME_EXPR + "'" + names[index] + "']/Value";
                values[index] = getValue(doc, expr, expr + "/@encoding");
            }
            requestBean.setName(names);
            requestBean.setValue(values);
            log.Debug("WebServiceRequestorHandler.readRequestData() exit");
            return requestBean;
        }

        /// <summary>
        /// The value that expression selects, decoded when encodingExpression selects base64.
        /// </summary>
        private string getValue(XmlDocument doc, string expression, string encodingExpression)
        {
            string value = ISUtility.getXpathValues(doc, expression);
            if (SoltaLioConstants.ENCODING_TYPE.Equals(ISUtility.getXpathValues(doc, encodingExpression)))
            {
                value = ISUtility.decode(value);
            }
            return value;
        }

        /// <summary>
        /// Adds the headers and sends the request, blocking until the JSON result is back.
        /// </summary>
        public string sendRequest(WebServiceRequestorBean requestBean)
        {
            log.Debug("WebServiceRequestorHandler.sendRequest enter");
            IWebServiceRequestor requestor = getWebServiceRequestor();
            for (int index = 0; index < requestBean.getName().Length; index++)
            {
                requestor.addHttpHeader(requestBean.getName()[index], requestBean.getValue()[index]);
            }
            string jsonResponse = requestor.sendRequest(requestBean.getMethodType(), requestBean.getUrl(), requestBean.getXmlRequest(),
                requestBean.getReadTimeOut(), requestBean.getConnectTimeOut());
            log.Debug("WebServiceRequestorHandler.sendRequest exit");
            return jsonResponse;
        }

        /// <summary>
        /// Queues the request with its headers as "name=value,..." text, sends it on a thread of
        /// its own and returns the result once that thread is done (null when none arrived).
        /// </summary>
        public string sendAsyncRequest(WebServiceRequestorBean requestBean)
        {
            log.Debug("WebServiceRequestorHandler.sendAsyncRequest enter");
            string[] values = requestBean.getValue();
            string httpHeaders = string.Join(",", requestBean.getName().Select((name, index) => name + "=" + values[index]));
            int requestId = getAsyncRequestManager().createRequest(requestBean.getMethodType(), requestBean.getUrl(), requestBean.getXmlRequest(),
                httpHeaders, requestBean.getReadTimeOut(), requestBean.getConnectTimeOut());
            Thread requestThread = new Thread(delegate ()
            {
                try
                {
                    getAsyncRequestManager().sendRequest(new WebServiceRequestor.WebServiceRequestor(), requestId);
                }
                catch (Exception e)
                {
                    log.Error("WebServiceRequestorHandler.sendAsyncRequest exception caught : " + e.Message);
                }
            });
            requestThread.Start();
            requestThread.Join();
            log.Debug("WebServiceRequestorHandler.sendAsyncRequest exit");
            return resultsManager.getResults(requestId);
        }

        /// <summary>
        /// Listener callback of the request manager: keeps the result for its request number.
        /// </summary>
        public void requestCompleted(int requestId, string xmlResponse)
        {
            resultsManager.setResults(requestId, xmlResponse);
        }
    }
}
