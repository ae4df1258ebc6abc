using SoltaLio.Bsi.client;
using SoltaLio.Bsi.core;
using SoltaLio.Domain;
using log4net;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml;

namespace SoltaLio
{
    public class BsiHandler : Handler, IBsiServiceRequestor, IBsiResponseListener
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private IBsiResultsManager resultsManager = new BsiAsyncResultsManager(); // used for sendAsync Requests.

        private string isBsiHostEncoded;
        private string isBsiPortEncoded;
        private string isJasonObjectEncoded;
        private string isTimeoutEncoded;

        /// <summary>
        /// Object to delegate blocking calls to.
        /// </summary>
        private IBsiServiceRequestor bsiServiceRequestor = null;

        /// <summary>
        /// Object to delegate async calls to.
        /// </summary>
        private IBsiRequestManager bsiAsyncRequestManager = null;

        /// <summary>
        /// Failure of the thread of the last blocking call, thrown on to the caller after the join.
        /// </summary>
        private Exception bsiSyncRequestException = null;

        /// <summary>
        /// Lazy method to create a ServiceRequestor.
        /// </summary>
        /// <returns>ServiceRequestor </returns>
        private IBsiServiceRequestor getBsiServiceRequestor()
        {
            if (bsiServiceRequestor == null)
            {
                bsiServiceRequestor = new BsiServiceRequestor();
            }

            return bsiServiceRequestor;
        }

        /// <summary>
        /// Lazy method to create a RequestManager. This method will also attach a listener (ie this object) to wait
        /// on bsi async requestor calls.
        /// </summary>
        /// <returns>RequestManager </returns>
        private IBsiRequestManager getBsiAsyncRequestManager()
        {
            if (bsiAsyncRequestManager == null)
            {
                bsiAsyncRequestManager = new BsiAsyncRequestManager();
                bsiAsyncRequestManager.addListener(this);
            }

            return bsiAsyncRequestManager;
        }

        public override string createFault(RequestBean request, string reponseString, string faultCode)
        {

            if (request == null)
            {
                request = new BsiRequestBean();
            }
            StringBuilder sb = new StringBuilder();
            sb.Append("<AirAxBridgeFault>\n");
            createCommonResponseParameters(sb, request);
            sb.Append("<Fault>\n");
            sb.Append("\t<Method>" + System.Security.SecurityElement.Escape(request.getMethod()) + "</Method>\n");
            sb.Append("\t<FaultCode>" + faultCode + "</FaultCode>\n");
            sb.Append("\t<FaultString>" + System.Security.SecurityElement.Escape(reponseString) + "</FaultString>\n");
            sb.Append("</Fault>\n");
            sb.Append("</AirAxBridgeFault>\n");
            return sb.ToString();
        }

        /// <summary>
        /// Implementation of the interface method for processing Bsi requests.
        /// </summary>
        /// <param name="requestData">the request message</param>
        /// <param name="handler">the end destination of the request</param>
        /// <returns>String response message </returns>
        public override string processRequestData(String requestData, String handler)
        {

            String response = "";
            BsiRequestBean requestBean = null;
            ISUtility.LogToConsole(requestData);
            try
            {
                requestBean = readRequestData(ISUtility.unescapeXmlEntities(requestData), handler);

                String methodName = "";
                methodName = requestBean.getMethod();

                // Send BsiRequest.
                if (methodName.Equals(SoltaLioConstants.BSI_REQUEST, StringComparison.InvariantCultureIgnoreCase))
                {
                    string jsonResponse = sendBsiRequest(requestBean.getJsonRequest(), requestBean.getHost(), requestBean.getPort(), requestBean.getTimeOut(), requestBean.getMethod());
                    requestBean.setBsiResponse(jsonResponse);
                    response = createResponse(requestBean, requestData);
                } // Send AsyncBsiRequest.  
                else if (methodName.Equals(SoltaLioConstants.BSI_ASYNC_REQUEST, StringComparison.InvariantCultureIgnoreCase))
                {
                    int requestId = sendAsyncBsiRequest(requestBean.getJsonRequest(), requestBean.getHost(), requestBean.getPort(), requestBean.getTimeOut(), requestBean.getMethod());
                    try
                    {
                        Thread.Sleep(1000);
                    }
                    catch (Exception e)
                    {
                        Thread.CurrentThread.Interrupt();
                    }
                    string jsonResponse = getResults(requestId);
                    requestBean.setBsiResponse(jsonResponse);
                    response = createResponse(requestBean, requestData);
                }
                else
                {
                    response = createFault(requestBean, "BsiHandler processRequest unable to handle method named '" + methodName + "'", SoltaLioConstants.ERROR_CODE_500);
                }

                log.Debug("BsiHandler.processRequest() exit");
            }
            catch (Exception e)
            {
                log.Error("Error in BsiHandler " + e.Message);
                response = createFault(requestBean, e.Message, SoltaLioConstants.ERROR_CODE_500);
            }
            ISUtility.LogToConsole(response);
            return response;

        }

        /// <summary>
        /// Create a response message
        /// </summary>
        /// <param name="requestBean"></param>
        /// <param name="requestData"></param>
        /// <returns>String of request.</returns>
        public string createResponse(BsiRequestBean requestBean, string requestData)
        {
            StringBuilder sb = new StringBuilder();
            if (string.IsNullOrEmpty(requestBean.getVersion()))
            {
                sb.Append("<AirAxBridgeResponse Version = \"null\">\n");
            }
            else
            {
                sb.Append("<AirAxBridgeResponse Version = \"" + requestBean.getVersion() + "\">\n");
            }
            createCommonResponseParameters(sb, requestBean);
            sb.Append("<ResponseDataArea>\n");
            sb.Append(" \t<ReturnValue>" + System.Security.SecurityElement.Escape(requestBean.getBsiResponse()) + "</ReturnValue>\n");
            sb.Append("</ResponseDataArea>\n");
            sb.Append("</AirAxBridgeResponse>\n");

            return sb.ToString();
        }

        /// <summary>
        /// Read the request message and fill a request bean from it.
        /// </summary>
        /// <param name="requestData">the request string</param>
        /// <param name="handler">the end destination of the request</param>
        /// <returns>BsiRequestBean of the request </returns>
        public BsiRequestBean readRequestData(string requestData, string handler)
        {

            log.Debug("BsiHandler.readRequestFile() enter");
            BsiRequestBean requestBean = null;
            XmlDocument doc = getDocumentFromRequest(requestData);
            requestBean = new BsiRequestBean();
            requestBean.setDestination(handler);
            readCommonRequestParameters(doc, requestBean);
            isBsiHostEncoded = ISUtility.getXpathValues(doc, SoltaLioConstants.BSI_HOST_EXPR_ENCODING);
            isBsiPortEncoded = ISUtility.getXpathValues(doc, SoltaLioConstants.BSI_PORT_EXPR_ENCODING );
            isJasonObjectEncoded = ISUtility.getXpathValues(doc, SoltaLioConstants.BSI_JSONREQUEST_EXPR_ENCODING);
            isTimeoutEncoded = ISUtility.getXpathValues(doc, SoltaLioConstants.BSI_TIMEOUT_EXPR_ENCODING );

            requestBean.setDestination(handler);

             if (isBsiHostEncoded != null && isBsiHostEncoded.Equals(SoltaLioConstants.ENCODING_TYPE))
               {
                   requestBean.setHost(ISUtility.decode(ISUtility.getXpathValues(doc, SoltaLioConstants.BSI_HOST_EXPR)));
               }
               else
                 {
                   requestBean.setHost(ISUtility.getXpathValues(doc, SoltaLioConstants.BSI_HOST_EXPR));
                 }

              if (isBsiPortEncoded != null && isBsiPortEncoded.Equals(SoltaLioConstants.ENCODING_TYPE))
               {
                   requestBean.setPort(ISUtility.decode(ISUtility.getXpathValues(doc, SoltaLioConstants.BSI_PORT_EXPR)));
               }
               else
                 {
                   requestBean.setPort(ISUtility.getXpathValues(doc, SoltaLioConstants.BSI_PORT_EXPR));
                 }

            if (isJasonObjectEncoded != null && isJasonObjectEncoded.Equals(SoltaLioConstants.ENCODING_TYPE))
            {
                requestBean.setJsonRequest(ISUtility.decode(ISUtility.getXpathValues(doc, SoltaLioConstants.BSI_JSONREQUEST_EXPR)));
            }
            else
            {
                requestBean.setJsonRequest(ISUtility.getXpathValues(doc, SoltaLioConstants.BSI_JSONREQUEST_EXPR));
            }

            if (isTimeoutEncoded != null && isTimeoutEncoded.Equals(SoltaLioConstants.ENCODING_TYPE))
            {
                requestBean.setTimeOut(int.Parse(ISUtility.decode(ISUtility.getXpathValues(doc, SoltaLioConstants.BSI_TIMEOUT_EXPR))));
            }
            else
            {
                requestBean.setTimeOut(int.Parse(ISUtility.getXpathValues(doc, SoltaLioConstants.BSI_TIMEOUT_EXPR)));
            }

            log.Debug(logBsiRequest(requestBean, requestData));
            log.Debug("BsiHandler.readRequestFile() exit");

            return requestBean;
        }

        /// <summary>
        /// Log a BsiRequest message
        /// </summary>
        /// <param name="requestBean"></param>
        /// <param name="requestData"></param>
        /// <returns>String of request.</returns>
        public string logBsiRequest(BsiRequestBean requestBean, string requestData)
        {
            XmlDocument doc = getDocumentFromRequest(requestData);
            StringBuilder sb = new StringBuilder();
            sb.Append("<AirAxBridgeRequest Version = \"" + requestBean.getVersion() + "\">\n");
            createCommonResponseParameters(sb, requestBean);
            sb.Append("<RequestDataArea>\n");
            sb.Append(" \t<Method>" + requestBean.getMethod() + "</Method>\n"); sb.Append("<Parameters>\n");
            sb.Append("<Parameter>\n");
            sb.Append("\t<Name>host</Name>\n");
            if (isBsiHostEncoded != null && isBsiHostEncoded.Equals(SoltaLioConstants.ENCODING_TYPE))
            {
                sb.Append("<Value encoding =\"" + SoltaLioConstants.ENCODING_TYPE + "\">" + ISUtility.getXpathValues(doc, SoltaLioConstants.BSI_HOST_EXPR) + "</Value>\n");
            }
            else
            {
                sb.Append("\t<Value>" + requestBean.getHost() + "</Value>\n");
            }
            sb.Append("</Parameter>\n");
            sb.Append("<Parameter>\n");
            sb.Append("\t<Name>port</Name>\n");
            if (isBsiPortEncoded != null && isBsiPortEncoded.Equals(SoltaLioConstants.ENCODING_TYPE))
            {
                sb.Append("<Value encoding =\"" + SoltaLioConstants.ENCODING_TYPE + "\">" + ISUtility.getXpathValues(doc, SoltaLioConstants.BSI_PORT_EXPR) + "</Value>\n");
            }
            else
            {
                sb.Append("\t<Value>" + requestBean.getPort() + "</Value>\n");
            }
            sb.Append("</Parameter>\n");
            sb.Append("<Parameter>\n");
            sb.Append("\t<Name>jsonRequest</Name>\n");
            if (isJasonObjectEncoded != null && isJasonObjectEncoded.Equals(SoltaLioConstants.ENCODING_TYPE, StringComparison.InvariantCultureIgnoreCase))
            {
                sb.Append("<Value encoding =\"" + SoltaLioConstants.ENCODING_TYPE + "\">" + ISUtility.getXpathValues(doc, SoltaLioConstants.BSI_JSONREQUEST_EXPR) + "</Value>\n");
            }
            else
            {
                sb.Append("\t<Value>" + requestBean.getJsonRequest() + "</Value>\n");
            }
            sb.Append("</Parameter>\n");
            sb.Append("<Parameter>\n");
            sb.Append("\t<Name>timeOut</Name>\n");
            if (isTimeoutEncoded != null && isTimeoutEncoded.Equals(SoltaLioConstants.ENCODING_TYPE, StringComparison.InvariantCultureIgnoreCase))
            {
                sb.Append("<Value encoding =\"" + SoltaLioConstants.ENCODING_TYPE + "\">" + ISUtility.getXpathValues(doc, SoltaLioConstants.BSI_TIMEOUT_EXPR) + "</Value>\n");
            }
            else
            {
                sb.Append("\t<Value>" + requestBean.getTimeOut().ToString() + "</Value>\n");
            }
            sb.Append("</Parameter>\n");
            sb.Append("</Parameters>\n");
            sb.Append("</RequestDataArea>\n");
            sb.Append("</AirAxBridgeRequest>\n");
            return sb.ToString();

        }

        /// <summary>
        /// Does the actual submission and waits for the results.
        /// </summary>
        /// <param name="jsonRequest">The request in json format</param>
        /// <param name="host">the BSI cluster to send the request to.</param>
        /// <param name="port">the BSI port to send the request to.</param>
        /// <param name="timeOut">the number of milliseconds to wait before requesting results on the RequestManager.</param>
        /// <param name="lookupMethod">the method to look up.</param>
        /// <returns>String nul or the return json.</returns>
        public string sendBsiRequest(string jsonRequest, string host, string port, int timeOut, string lookupMethod)
        {
            try
            {
                log.Debug("BsiHandler.sendRequest enter ");
                log.Debug("BsiHandler.sendRequest request " + jsonRequest);

                // Thread to start BsiRequestor.
                Thread myThread = new Thread(
                delegate ()
                {
                    sendBsiSyncRequestThread(jsonRequest, host, port, timeOut, lookupMethod);
                }); // end of Thread.

                bsiSyncRequestException = null;
                myThread.Start();
                myThread.Join();

                log.Debug("BsiHandler.sendRequest exit ");
            }
            catch (Exception e)
            {
                log.Error("BsiHandler.sendRequest exception caught : " + e.Message);
            }

            if (bsiSyncRequestException != null)
            {
                throw bsiSyncRequestException;
            }
            return getBsiResponse();
        }

        /// <summary>
        /// Thread so we can sleep while sending sync requests.
        /// </summary>
        /// <param name="jsonRequest">The request in json format</param>
        /// <param name="host">the BSI cluster to send the request to.</param>
        /// <param name="port">the BSI port to send the request to.</param>
        /// <param name="timeOut">the number of milliseconds to wait before requesting results on the RequestManager.</param>
        /// <param name="lookupMethod">the method to look up.</param>
        private void sendBsiSyncRequestThread(string jsonRequest, string host, string port, int timeOut, string lookupMethod)
        {
            try
            {
                getBsiServiceRequestor().sendBsiRequest(jsonRequest, host, port, timeOut);
            }
            catch (Exception e)
            {
                log.Error("BsiHandler.sendBsiSyncRequestThread exception caught : " + e.Message);
                bsiSyncRequestException = e;
            }
        }

        /// <summary>
        /// basically a getter for this object.
        /// </summary>
        /// <returns>String, the response.</returns>
        public string getBsiResponse()
        {
            return getBsiServiceRequestor().getBsiResponse();
        }
        /// <summary>
        /// Creates and sets up a request to be sent, then passes the async request to
        /// a requestor. 
        /// </summary>
        /// <param name="jsonRequest">The request in json format</param>
        /// <param name="host">the BSI cluster to send the request to.</param>
        /// <param name="port">the BSI port to send the request to.</param>
        /// <param name="timeOut">the number of milliseconds to wait before requesting results on the RequestManager.</param>
        /// <param name="lookupMethod">the method to look up.</param>
        public int sendAsyncBsiRequest(string jsonRequest, string host, string port, int timeOut, string lookupMethod)
        {
            int requestId = getBsiAsyncRequestManager().getRequestId();
            try
            {
                log.Debug("BsiHandler.sendAsyncBsiRequest enter ");
                log.Debug("BsiHandler.sendAsyncBsiRequest request " + jsonRequest);

                // Sending the request could take time, don't block the app.
                // Send to BSI in a thread, get a request is, the add the request to the async manager.
                Thread aThread = new Thread(delegate ()
                {
                    getBsiAsyncRequestManager().createRequest(jsonRequest, host, port, timeOut, lookupMethod, requestId);
                    getBsiAsyncRequestManager().sendBsiRequest(new BsiRequestor(), requestId);
                }); // End of thread.
                aThread.Start();

                log.Debug("BsiHandler.sendAsyncBsiRequest exit ");
            }
            catch (Exception e)
            {
                log.Error("BsiHandler.sendAsyncBsiRequest exception caught : " + e.Message);
            }
            return requestId;
        }

        /// <summary>
        /// Callback method from bsi, Should we have to use the guid-related ids for bsis, just clear
        /// this.bsiResults in this method and move it to getBsiResults.
        /// </summary>
        /// <param name="requestId">the id for the request (matches with the one in sendAsyncBsiRequest).</param>
        /// <param name="jsonResponse">The generic json response.</param>
        /// <param name="lookupMethodName">Name of the method called.</param>
        public void bsiRequestCompleted(int requestId, string jsonResponse, string lookupMethodName)
        {
            resultsManager.setBsiResults(requestId, jsonResponse);
        }

        public string getResults(int requestId)
        {
            return resultsManager.getBsiResults(requestId);
        }

        public string sendBsiRequest(string jsonRequest, string host, string port, int timeOut)
        {
            return null;
        }
    }

}
