/*
 * Handles LaunchEPC bridge requests. processRequestData unescapes the request XML, and
 * readRequestData parses it into a LaunchEpcRequestBean. The method name then selects a call on
 * the ILaunchEPCHelper, whose result is stored in the bean and rendered as response XML by
 * createResponse. Failures become fault XML from createFault, with COM errors mapped to their own
 * codes. The four encoding fields are written by readRequestData and read by logRequest, so they
 * hold the values of the most recently read request and logRequest must run after readRequestData.
 * namedPipeConfiguration is a separate path to the same helper that returns plain status strings
 * instead of XML.
 */
using SoltaLio.Domain;
using SoltaLio.LaunchEpc;
using log4net;
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using System.Xml;

namespace SoltaLio
{
    public class LaunchEpcHandler : Handler
    {
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Starts as the concrete helper; setLaunchEPCHelper can replace it with any
        /// ILaunchEPCHelper. Every LaunchEPC call in this class goes through this field, so a
        /// replacement changes all of them.
        /// </summary>
        private ILaunchEPCHelper launchEPCHelper = new LaunchEPCHelper();


        /// <summary>
        /// Each holds the encoding attribute read for one parameter of the last request. An absent
        /// attribute comes back from ISUtility.getXpathValues as an empty string, which does not
        /// equal ENCODING_TYPE, so that parameter is taken as plain text.
        /// </summary>
        private string oemEncoding;
        private string handlerEncoding;
        private string paramNameEncoding;
        private string paramValueEncoding;

        /// <summary>
        /// Sets the LaunchEpcHelper instance. This will be used by unit tests to test the methods isolation
        /// </summary>
        /// <param name="launchEPCHelper">Instance of LaunchEpcHelper class</param>
        public void setLaunchEPCHelper(ILaunchEPCHelper launchEPCHelper)
        {
            this.launchEPCHelper = launchEPCHelper;
        }


        /// <summary>
        /// This method returns the fault xml after populating data in from request bean and with fault code.
        /// </summary>
        /// <param name="request">This contains the basic request details.</param>
        /// <param name="reponseString">Error message to be returned in the Xml response.</param>
        /// <param name="faultCode">the error code of the fault to be sent.</param>
        /// <returns>the fault XML as string</returns>
        public override string createFault(RequestBean request, string reponseString, string faultCode)
        {
            // A null request is replaced with an empty bean so that createCommonResponseParameters
            // and getMethod below have an object to read; the fault then carries whatever that
            // empty bean reports.
            if (request == null)
            {
                request = new LaunchEpcRequestBean();
            }
            StringBuilder faultDocument = new StringBuilder();
            faultDocument.Append("<AirAxBridgeFault>\n");
            createCommonResponseParameters(faultDocument, request);
            faultDocument.Append("<Fault>\n");
            // Method and fault text pass through SecurityElement.Escape, so characters such as <
            // or & stay inside their elements; faultCode is written exactly as given.
            faultDocument.Append("\t<Method>" + SecurityElement.Escape(request.getMethod()) + "</Method>\n");
            faultDocument.Append("\t<FaultCode>" + faultCode + "</FaultCode>\n");
            faultDocument.Append("\t<FaultString>" + SecurityElement.Escape(reponseString) + "</FaultString>\n");
            faultDocument.Append("</Fault>\n");
            faultDocument.Append("</AirAxBridgeFault>\n");
            return faultDocument.ToString();
        }


        /// <summary>
        /// This method process the request xml data and do the operation specified in the request.
        /// </summary>
        /// <param name="requestData">RequestData contains the request xml sent by the IPS.</param>
        /// <param name="handler">destination specified by the bridge during request.</param>
        /// <returns>This method return the result of the Request Operation as a xml string.</returns>
        public override string processRequestData(string requestData, string handler)
        {
            
            log.Debug("LaunchEpcHandler.processRequest() enter");
            ISUtility.LogToConsole(requestData);
            string responseData = "";
            LaunchEpcRequestBean requestBean = null;

            // The whole body is unescaped before parsing, so markup that arrived as entities, for
            // example &lt;Method&gt;, is parsed as a real element. This call sits before the try,
            // so anything it throws reaches the caller instead of becoming a fault.
            requestBean = readRequestData(ISUtility.unescapeXmlEntities(requestData), handler);
            // Starts empty so that the generic catch below has a string to put into its fault
            // message even if getMethod is never reached.
            String method = "";

            try
            {
                method = requestBean.getMethod();



                // Names are matched ignoring case under the invariant culture. The first matching
                // branch wins, and a name matching none of them produces a 500 fault naming the
                // method.
                if (method.Equals(SoltaLioConstants.LAUNCH_EPC_IS_OEM_REGISTERED_FUNCTION, StringComparison.InvariantCultureIgnoreCase))
                {
                    bool isOemRegistered = launchEPCHelper.isOEMRegistered(requestBean.getOemId());
                    // bool.ToString yields True or False, and that text becomes the ReturnValue of
                    // the response.
                    requestBean.setLaunchEpcResponse(isOemRegistered.ToString());
                    responseData = createResponse(requestBean, requestData);
                }
                else if (method.Equals(SoltaLioConstants.LAUNCH_EPC_REGISTER_OEM_FUNCTION, StringComparison.InvariantCultureIgnoreCase))
                {
                    bool isOemRegistered = launchEPCHelper.registerOEM(requestBean.getOemId(), requestBean.getLaunchHandler());
                    requestBean.setLaunchEpcResponse(isOemRegistered.ToString());
                    responseData = createResponse(requestBean, requestData);
                }
                else if (method.Equals(SoltaLioConstants.LAUNCH_EPC_UNREGISTER_OEM_FUNCTION, StringComparison.InvariantCultureIgnoreCase))
                {
                    bool isOemUnregistered = launchEPCHelper.unRegisterOEM(requestBean.getOemId());
                    requestBean.setLaunchEpcResponse(isOemUnregistered.ToString());
                    responseData = createResponse(requestBean, requestData);
                }
                else if (method.Equals(SoltaLioConstants.LAUNCH_EPC_SET_PARAMETER_FUNCTION, StringComparison.InvariantCultureIgnoreCase))
                {
                    // setParameter returns nothing and no response is stored in the bean here, so
                    // createResponse writes whatever the bean already holds; if that is null the
                    // ReturnValue element comes out empty.
                    launchEPCHelper.setParameter(requestBean.getOemId(), requestBean.getParameterName(), requestBean.getParameterValue());
                    responseData = createResponse(requestBean, requestData);
                }
                else if (method.Equals(SoltaLioConstants.LAUNCH_EPC_GET_PARAMETER_FUNCTION, StringComparison.InvariantCultureIgnoreCase))
                {
                    string parameterValue = launchEPCHelper.getParameter(requestBean.getOemId(), requestBean.getParameterName());
                    requestBean.setLaunchEpcResponse(parameterValue);
                    responseData = createResponse(requestBean, requestData);
                }
                else if (method.Equals(SoltaLioConstants.LAUNCH_EPC_GET_VERSION_FUNCTION, StringComparison.InvariantCultureIgnoreCase))
                {
                    string launchEpcVersion = launchEPCHelper.getVersion();
                    log.Debug("LaunchEpcHandler.launchEpcVersion()::" + launchEpcVersion);
                    requestBean.setLaunchEpcResponse(launchEpcVersion);
                    responseData = createResponse(requestBean, requestData);
                }
                else
                {
                    responseData = createFault(requestBean, "LaunchEpcHandler processRequest unable to handle method named '" + method + "'", SoltaLioConstants.ERROR_CODE_500);
                }
                log.Debug("LaunchEpcHandler.processRequest() exit");
                ISUtility.LogToConsole(responseData);
            }
            catch (COMException e)
            {
                log.Error("processRequest() :: COMException  " + e.Message);
                if (e.Message.Contains(SoltaLioConstants.COM_COMPONENT_NOT_FOUND_EXCEPTION))
                {
                    responseData = createFault(requestBean, "LaunchEPC component is not installed", SoltaLioConstants.ERROR_CODE_2002);
                    ISUtility.LogToConsole(responseData);
                }
                else
                {
                    responseData = createFault(requestBean, "API is unavailable in LaunchEPC component", SoltaLioConstants.ERROR_CODE_2001);
                    ISUtility.LogToConsole(responseData);
                }
            }
            catch (Exception e)
            {
                log.Error("<< LaunchEpcHandler.processRequest() >> Unexpected error occured >> error message:: " + e);
                responseData = createFault(requestBean, "Unexpected error occured '" + method + "'", SoltaLioConstants.ERROR_CODE_500);
                ISUtility.LogToConsole(responseData);
            }

            return responseData;
        }

        /// <summary>
        /// This method reads LaunchEpc request xml data and populates in LaunchEpc request bean.
        /// </summary>
        /// <param name="requestData">RequestData contains the request xml data.</param>
        /// <param name="handler">destination specified by the bridge during request.</param>
        /// <returns></returns>
        public LaunchEpcRequestBean readRequestData(string requestData, string handler)
        {
            LaunchEpcRequestBean request = null;
            // The base class reads the common header fields. The four parameters follow, each read
            // as raw text or Base64-decoded according to its own encoding attribute.
            XmlDocument requestDocument = getDocumentFromRequest(requestData);
            request = new LaunchEpcRequestBean();
            request.setDestination(handler);
            readCommonRequestParameters(requestDocument, request);
            // Stored on the instance rather than in locals because logRequest reads them again to
            // decide how each parameter is shown.
            oemEncoding = ISUtility.getXpathValues(requestDocument, SoltaLioConstants.LAUNCH_EPC_OEM_EXPR_ENCODING);
            handlerEncoding = ISUtility.getXpathValues(requestDocument, SoltaLioConstants.LAUNCH_EPC_HANDLER_EXPR_ENCODING);
            paramNameEncoding = ISUtility.getXpathValues(requestDocument, SoltaLioConstants.LAUNCH_EPC_PARAMETER_NAME_EXPR_ENCODING);
            paramValueEncoding = ISUtility.getXpathValues(requestDocument, SoltaLioConstants.LAUNCH_EPC_PARAMETER_VALUE_EXPR_ENCODING);

            // Only an exact, case-sensitive match with ENCODING_TYPE triggers decoding.
            // ISUtility.decode reads the text as Base64 and turns the bytes into a UTF-8 string,
            // returning an empty string if decoding throws.
            if (oemEncoding != null && oemEncoding.Equals(SoltaLioConstants.ENCODING_TYPE))
            {
                request.setOemId(ISUtility.decode(ISUtility.getXpathValues(requestDocument, SoltaLioConstants.LAUNCH_EPC_OEM_EXPR)));
            }
            else
            {
                request.setOemId(ISUtility.getXpathValues(requestDocument, SoltaLioConstants.LAUNCH_EPC_OEM_EXPR));
            }

            if (handlerEncoding != null && handlerEncoding.Equals(SoltaLioConstants.ENCODING_TYPE))
            {
                request.setLaunchHandler(ISUtility.decode(ISUtility.getXpathValues(requestDocument, SoltaLioConstants.LAUNCH_EPC_HANDLER_EXPR)));
            }
            else
            {
                request.setLaunchHandler(ISUtility.getXpathValues(requestDocument, SoltaLioConstants.LAUNCH_EPC_HANDLER_EXPR));
            }

            if (paramNameEncoding != null && paramNameEncoding.Equals(SoltaLioConstants.ENCODING_TYPE))
            {
                request.setParameterName(ISUtility.decode(ISUtility.getXpathValues(requestDocument, SoltaLioConstants.LAUNCH_EPC_PARAMETER_NAME_EXPR)));
            }
            else
            {
                request.setParameterName(ISUtility.getXpathValues(requestDocument, SoltaLioConstants.LAUNCH_EPC_PARAMETER_NAME_EXPR));
            }

            if (paramValueEncoding != null && paramValueEncoding.Equals(SoltaLioConstants.ENCODING_TYPE))
            {
                request.setParameterValue(ISUtility.decode(ISUtility.getXpathValues(requestDocument, SoltaLioConstants.LAUNCH_EPC_PARAMETER_VALUE_EXPR)));
            }
            else
            {
                request.setParameterValue(ISUtility.getXpathValues(requestDocument, SoltaLioConstants.LAUNCH_EPC_PARAMETER_VALUE_EXPR));
            }
            // logRequest relies on the encoding fields set just above, so this call must stay
            // after them.
            log.Debug(logRequest(request, requestData));

            return request;
        }

        /// <summary>
        /// This method creates the response to be returned for different operation
        /// it creates the response xml by populating data from bean
        /// </summary>
        /// <param name="request">This contains the basic request details.</param>
        /// <param name="requestData">This is the request xml data.</param>
        /// <returns>string representing the Xml response</returns>
        public string createResponse(LaunchEpcRequestBean request, string requestData)
        {
            XmlDocument requestDocument = getDocumentFromRequest(requestData);
            StringBuilder launchEpcResponse = new StringBuilder();
            // Version is escaped because it is written inside an attribute value, where a quote
            // character would end the attribute early.
            launchEpcResponse.Append("<AirAxBridgeResponse Version = \"" + SecurityElement.Escape(request.getVersion()) + "\">\n");
            createCommonResponseParameters(launchEpcResponse, request);
            launchEpcResponse.Append("<ResponseDataArea>\n");
            // A non-null result is trimmed and then escaped, so " True " is written as True. A
            // null result falls to the else branch, where string concatenation turns null into an
            // empty string and gives <ReturnValue></ReturnValue>.
            if (request.getLaunchEpcResponse() != null)
            {
                launchEpcResponse.Append(" \t<ReturnValue>" + SecurityElement.Escape(request.getLaunchEpcResponse().Trim()) + "</ReturnValue>\n");
            }
            else
            {
                launchEpcResponse.Append(" \t<ReturnValue>" + request.getLaunchEpcResponse() + "</ReturnValue>\n");
            }

            launchEpcResponse.Append("</ResponseDataArea>\n");
            launchEpcResponse.Append("</AirAxBridgeResponse>\n");
            return launchEpcResponse.ToString();

        }


        /// <summary>
        /// This method logs the Launch EPC request xml
        /// </summary>
        /// <param name="request">This contains the basic request details.</param>
        /// <param name="requestData"></param>
        /// <returns></returns>
        public string logRequest(LaunchEpcRequestBean request, string requestData)
        {
            XmlDocument requestDocument = getDocumentFromRequest(requestData);
            StringBuilder launchEpcLog = new StringBuilder();
            // Builds a request-shaped XML string only for the debug log. Values are inserted
            // without escaping, and the header reuses the same common parameters as the responses.
            launchEpcLog.Append("<AirAxBridgeRequest Version = \"" + request.getVersion() + "\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xsi:noNamespaceSchemaLocation=\"../xsd/AirAxBridge.xsd\"  LanguageCode=\"en-US\">\n");
            createCommonResponseParameters(launchEpcLog, request);
            launchEpcLog.Append("<RequestDataArea>\n");
            launchEpcLog.Append(" \t\t<Method>" + request.getMethod() + "</Method>\n");
            launchEpcLog.Append("\t<Parameters>\n");
            launchEpcLog.Append("\t<Parameter>\n");
            launchEpcLog.Append("\t\t<Name>oem</Name>\n");

            // For an encoded parameter, the log shows the original Base64 text read again from the
            // document, tagged with the encoding attribute, and not the decoded value held in the
            // bean. A plain parameter shows the value stored in the bean.
            if (oemEncoding != null && oemEncoding.Equals(SoltaLioConstants.ENCODING_TYPE))
            {
                launchEpcLog.Append("<Value encoding =\"" + SoltaLioConstants.ENCODING_TYPE + "\">" + ISUtility.getXpathValues(requestDocument, SoltaLioConstants.LAUNCH_EPC_OEM_EXPR) + "</Value>\n");
            }

            else
            {
                launchEpcLog.Append("<Value>" + request.getOemId() + "</Value>\n");
            }

            launchEpcLog.Append("\t</Parameter>\n");
            launchEpcLog.Append("\t<Parameter>\n");
            launchEpcLog.Append("\t\t<Name>handler</Name>\n");
            if (handlerEncoding != null && handlerEncoding.Equals(SoltaLioConstants.ENCODING_TYPE))
            {
                launchEpcLog.Append("<Value encoding =\"" + SoltaLioConstants.ENCODING_TYPE + "\">" + ISUtility.getXpathValues(requestDocument, SoltaLioConstants.LAUNCH_EPC_HANDLER_EXPR) + "</Value>\n");
            }

            else
            {
                launchEpcLog.Append("<Value>" + request.getLaunchHandler() + "</Value>\n");
            }

            launchEpcLog.Append("\t</Parameter>\n");
            launchEpcLog.Append("\t<Parameter>\n");
            launchEpcLog.Append("\t\t<Name>paramName</Name>\n");
            if (paramNameEncoding != null && paramNameEncoding.Equals(SoltaLioConstants.ENCODING_TYPE))
            {
                launchEpcLog.Append("<Value encoding =\"" + SoltaLioConstants.ENCODING_TYPE + "\">" + ISUtility.getXpathValues(requestDocument, SoltaLioConstants.LAUNCH_EPC_PARAMETER_NAME_EXPR) + "</Value>\n");
            }

            else
            {
                launchEpcLog.Append("<Value>" + request.getParameterName() + "</Value>\n");
            }

            launchEpcLog.Append("\t</Parameter>\n");
            launchEpcLog.Append("\t<Parameter>\n");
            launchEpcLog.Append("\t\t<Name>paramValue</Name>\n");
            if (paramValueEncoding != null && paramValueEncoding.Equals(SoltaLioConstants.ENCODING_TYPE))
            {
                launchEpcLog.Append("<Value encoding =\"" + SoltaLioConstants.ENCODING_TYPE + "\">" + ISUtility.getXpathValues(requestDocument, SoltaLioConstants.LAUNCH_EPC_PARAMETER_VALUE_EXPR) + "</Value>\n");
            }

            else
            {
                launchEpcLog.Append("<Value>" + request.getParameterValue() + "</Value>\n");
            }

            launchEpcLog.Append("\t</Parameter>\n");
            launchEpcLog.Append("</Parameters>\n");
            launchEpcLog.Append("</RequestDataArea>\n");
            launchEpcLog.Append("</AirAxBridgeRequest>\n");
            return launchEpcLog.ToString();
        }

        /// <summary>
        /// This method works as a named pipe connection meethod invoke set, get and method to check
        /// launchEPC installed and listening to calls
        /// </summary>
        /// <param name="methodName">identifying what operation need to perform</param>
        /// <param name="OemId">partner OEM Id</param>
        /// <param name="namedPipe">Named pipe value</param>
        /// <param name="namedPipeValue">pipename vlaue or port number</param>
        /// <returns></returns>
        public string namedPipeConfiguration(string methodName, string OemId, string namedPipe, string namedPipeValue)
        {
            string LaunchEpcResponse = null;

            // Names here are compared with case-sensitive Equals, unlike processRequestData. A
            // name matching none of the three branches leaves the result null.
            if (methodName.Equals(SoltaLioConstants.LAUNCH_EPC_SET_PARAMETER_FUNCTION))
            {
                launchEPCHelper.setParameter(OemId, namedPipe, namedPipeValue);
                // SUCCESSFUL is set without checking anything from setParameter. Nothing in this
                // method catches exceptions, so a helper failure propagates to the caller.
                LaunchEpcResponse = SoltaLioConstants.SUCCESSFUL;
            }
            else if (methodName.Equals(SoltaLioConstants.LAUNCH_EPC_IS_OEM_REGISTERED_FUNCTION))
            {
                if (launchEPCHelper.isOEMRegistered(OemId))
                {
                    LaunchEpcResponse = SoltaLioConstants.SUCCESSFUL;
                }
                else
                {
                    LaunchEpcResponse = SoltaLioConstants.NOTSUCCESSFUL;
                }
            }
            else if (methodName.Equals(SoltaLioConstants.LAUNCH_EPC_GET_PARAMETER_FUNCTION))
            {
                string LaunchEpcParameterVal = launchEPCHelper.getParameter(OemId, namedPipe);
                // A null parameter value is reported as NOTSUCCESSFUL; any non-null value,
                // including an empty string, is returned unchanged.
                if (LaunchEpcParameterVal != null)
                {
                    LaunchEpcResponse = LaunchEpcParameterVal;
                }
                else
                {
                    LaunchEpcResponse = SoltaLioConstants.NOTSUCCESSFUL;
                }
            }
            return LaunchEpcResponse;
        }
    }
}
