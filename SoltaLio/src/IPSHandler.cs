/*
 * Handles bridge requests for the IPS and BCE destinations. It reports the assembly version, shows
 * or hides the debug console, and sets or queries the persisted ForcePIA4 flag. processRequestData
 * has readRequestFile parse and validate the request, dispatches on the method name ignoring case,
 * and builds either a response or a fault. Any exception becomes a fault with code 500, so a
 * string is always returned. The ForcePIA4 branch writes to SoltaLio.Settings and saves it, and
 * HandlerFactory reads that setting to route later PIA3 requests.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Security;
using System.Text;
using System.Xml;
using log4net;
using SoltaLio.Domain;

namespace SoltaLio
{
    public class IPSHandler : Handler
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Logs the request and the reply to the debug console, one before dispatch and one after.
        /// The request local stays null if parsing fails, and createFault copes with that.
        /// </summary>
        public override string processRequestData(string requestData, string handler)
        {
            string returnData = "";
            IPSRequestBean request = null;
            try
            {
                ISUtility.LogToConsole(requestData);
                // The request text goes through ISUtility.unescapeXmlEntities before it is parsed,
                // and the unescaped text is what readRequestFile loads.
                request = readRequestFile(ISUtility.unescapeXmlEntities(requestData), handler);
                string method = request.getMethod();
                if (method.Equals(SoltaLioConstants.BROWSER_CLOSE, StringComparison.InvariantCultureIgnoreCase))
                {
                    // Closing the window is reported as a fault with code 100, not as a normal
                    // response.
                    returnData = createFault(request, "IPS disconnected due to window close event", "100");
                }
                else if (method.Equals(SoltaLioConstants.IPS_VERSION, StringComparison.InvariantCultureIgnoreCase))
                {
                    request.setIPSVersionResponse(getVersion());
                    returnData = createResponse(request, request.getIPSVersionResponse());
                }
                else if (method.Equals(SoltaLioConstants.IPS_SHOW, StringComparison.InvariantCultureIgnoreCase))
                {
                    log.Info("Entered into Show IPS block");
                    ISUtility.ShowDebugConsole();
                    // Returns the bare method name instead of XML. SoltaLio.handleRequest replaces
                    // this marker with an empty string.
                    returnData = SoltaLioConstants.IPS_SHOW;
                }
                else if (method.Equals(SoltaLioConstants.IPS_HIDE, StringComparison.InvariantCultureIgnoreCase))
                {
                    log.Info("Entered into Hide IPS block");
                    ISUtility.HideDebugWindow();
                    returnData = SoltaLioConstants.IPS_HIDE;
                }
                else if (method.Equals(SoltaLioConstants.FORCE_PIA4, StringComparison.InvariantCultureIgnoreCase))
                {
                    // The value has already been limited to true or false, in any letter case, by
                    // readRequestFile. It is stored as received, for example "True".
                    log.Warn("ForcePIA4 >" + request.getParameterValue() + "<");
                    SoltaLio.Settings[SoltaLioConstants.FORCE_PIA4] = request.getParameterValue();
                    // Saved at once, so the flag survives a restart and HandlerFactory routes PIA3
                    // to PIA4 from the next request on.
                    SoltaLio.Settings.Save();
                    returnData = createResponse(request, SoltaLioConstants.TRUE);
                }
                else if (method.Equals(SoltaLioConstants.IS_FORCE_PIA4, StringComparison.InvariantCultureIgnoreCase))
                {
                    log.Info("Checking if Forcing PIA requests to PIA4");
                    // A missing key or any value other than a case-insensitive "TRUE" is reported
                    // as FALSE.
                    if (SoltaLio.Settings.ContainsKey(SoltaLioConstants.FORCE_PIA4))
                    {
                        string forcePia4Value = SoltaLio.Settings[SoltaLioConstants.FORCE_PIA4];
                        if (forcePia4Value != null && forcePia4Value.Equals(SoltaLioConstants.TRUE, StringComparison.InvariantCultureIgnoreCase))
                        {
                            returnData = createResponse(request, SoltaLioConstants.TRUE);
                        }
                        else
                        {
                            returnData = createResponse(request, SoltaLioConstants.FALSE);
                        }
                    }
                    else
                    {
                        returnData = createResponse(request, SoltaLioConstants.FALSE);
                    }
                }
                else
                {
                    returnData = createFault(request, "IPSHandler processRequest unable to handle method named '" + method + "'", SoltaLioConstants.ERROR_CODE_500);
                }
            }
            catch (Exception ex)
            {
                log.Error("Error in IPSHandler " + ex);
                returnData = createFault(request, ex.Message, SoltaLioConstants.ERROR_CODE_500);
            }
            ISUtility.LogToConsole(returnData);
            return returnData;
        }

        /// <summary>
        /// Returns the file version of the assembly file that contains this class, not its assembly
        /// version.
        /// </summary>
        public string getVersion()
        {
            return FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
        }

        /// <summary>
        /// The envelope fields are filled for every method. Only ForcePIA4 reads a further
        /// parameter, the "force" value, which is decoded from base64 when its encoding attribute
        /// says so.
        /// </summary>
        public IPSRequestBean readRequestFile(string requestData, string handler)
        {
            IPSRequestBean ipsRequestBean = null;
            XmlDocument requestDocument = getDocumentFromRequest(requestData);
            ipsRequestBean = new IPSRequestBean();
            ipsRequestBean.setDestination(handler);

            readCommonRequestParameters(requestDocument, ipsRequestBean);

            ipsRequestBean.setDestination(handler);

            if (ipsRequestBean.getMethod().Equals(SoltaLioConstants.FORCE_PIA4, StringComparison.InvariantCultureIgnoreCase))
            {
                string encoding = ISUtility.getXpathValues(requestDocument, SoltaLioConstants.IPS_PARAMETER_NAME_EXPR_ENCODING);
                ipsRequestBean.setParameterName(SoltaLioConstants.FORCE_PIA4_PARAM);
                if (encoding != null && encoding.Equals(SoltaLioConstants.ENCODING_TYPE))
                {
                    ipsRequestBean.setParameterValue(ISUtility.decode(ISUtility.getXpathValues(requestDocument, SoltaLioConstants.IPS_PARAMETER_NAME_EXPR)));
                }
                else
                {
                    ipsRequestBean.setParameterValue(ISUtility.getXpathValues(requestDocument, SoltaLioConstants.IPS_PARAMETER_NAME_EXPR));
                }
                // Any value other than true or false in any letter case is rejected. For example,
                // "yes" throws here, and processRequestData returns the error as a 500 fault.
                if (!ipsRequestBean.getParameterValue().Equals(SoltaLioConstants.TRUE, StringComparison.InvariantCultureIgnoreCase) &&
                    !ipsRequestBean.getParameterValue().Equals(SoltaLioConstants.FALSE, StringComparison.InvariantCultureIgnoreCase))
                {
                    throw new Exception("Invalid input parameter for method " + ipsRequestBean.getMethod());
                }
            }

            return ipsRequestBean;
        }

        /// <summary>
        /// Wraps the common fields and a single ReturnValue in AirAxBridgeResponse. The Version
        /// attribute echoes the request's Version attribute.
        /// </summary>
        public string createResponse(IPSRequestBean request, string responseMsg)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("<AirAxBridgeResponse Version = \"" + SecurityElement.Escape(request.getVersion()) + "\">\n");
            createCommonResponseParameters(builder, request);
            builder.Append("<ResponseDataArea>\n");
            builder.Append(" \t<Method>" + SecurityElement.Escape(request.getMethod()) + "</Method>\n");
            builder.Append(" \t<ReturnValue>" + responseMsg + "</ReturnValue>\n");
            builder.Append("</ResponseDataArea>\n");
            builder.Append("</AirAxBridgeResponse>\n");
            return builder.ToString();
        }

        /// <summary>
        /// A null request is replaced by an empty bean, so a fault can still be built when parsing
        /// failed before any bean existed.
        /// </summary>
        public override string createFault(RequestBean request, string reponseString, string faultCode)
        {
            if (request == null)
            {
                request = new IPSRequestBean();
            }
            StringBuilder builder = new StringBuilder();
            builder.Append("<AirAxBridgeFault>\n");
            createCommonResponseParameters(builder, request);
            builder.Append("<Fault>\n");
            builder.Append("\t<Method>" + SecurityElement.Escape(request.getMethod()) + "</Method>\n");
            builder.Append("\t<FaultCode>" + faultCode + "</FaultCode>\n");
            builder.Append("\t<FaultString>" + SecurityElement.Escape(reponseString) + "</FaultString>\n");
            builder.Append("</Fault>\n");
            builder.Append("</AirAxBridgeFault>\n");
            return builder.ToString();
        }
    }
}
