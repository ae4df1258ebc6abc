/*
 * Answers licensing requests from an ActiveX bridge. processRequestData unescapes the incoming XML
 * and readRequestData turns it into a LicAxRequestBean. The method name then decides whether the
 * licensing helper's machine ID or machine description goes into an AirAxBridgeResponse document,
 * and any other method yields an AirAxBridgeFault. readRequestData stores the application ID's
 * encoding flag in a field that logLicAxRequest reads later, so the two must run in that order on
 * the same instance.
 */
using log4net;
using SoltaLio.Domain;
using System;
using System.Linq;
using System.Security;
using System.Text;
using System.Xml;
using System.Reflection;

namespace SoltaLio
{
    public class LicAxHandler : Handler
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// The default helper is created per handler and stays in use until
        /// setDaltetecLicensingHelper replaces it.
        /// </summary>
        private ActiveXLicensing.IActiveXLicensingHelper daltetecLicensingHelper = new ActiveXLicensing.ActiveXLicensingHelper();
        /// <summary>
        /// Holds the encoding attribute text of the latest request. readRequestData writes it,
        /// logLicAxRequest reads it, and every request handled by this instance overwrites it.
        /// </summary>
        private string isApplicationIdEncoded;

        public void setDaltetecLicensingHelper(ActiveXLicensing.IActiveXLicensingHelper daltetecLicensingHelper)
        {
            this.daltetecLicensingHelper = daltetecLicensingHelper;
        }

        /// <summary>
        /// A null request is replaced by an empty bean, so the common parameters and the method
        /// element can still be written. The method and the fault text are escaped as XML text.
        /// </summary>
        public override String createFault(RequestBean request, String reponseString, String faultCode)
       {
            if (request == null)
                request = new LicAxRequestBean();

            StringBuilder buf = new StringBuilder();
            buf.Append("<AirAxBridgeFault>\n");

            createCommonResponseParameters(buf, request);
            buf.Append("<Fault>\n");
            buf.Append("\t<Method>" + SecurityElement.Escape(request.getMethod()) + "</Method>\n");
            buf.Append("\t<FaultCode>" + faultCode + "</FaultCode>\n");
            buf.Append("\t<FaultString>" + SecurityElement.Escape(reponseString) + "</FaultString>\n");
            buf.Append("</Fault>\n");

            buf.Append("</AirAxBridgeFault>\n");
            return buf.ToString();
        }

        public override String processRequestData(String requestData, String handler)
        {
            log.Info("LicAxHandler.processRequest() enter");
            String returnString = "";
            LicAxRequestBean request = null;
            ISUtility.LogToConsole(requestData);
            try
            {
                // Entities are unescaped before parsing, so a request sent with &lt; style escapes
                // still parses as XML.
                request = readRequestData(ISUtility.unescapeXmlEntities(requestData), handler);

                String strVal = "";
                strVal = request.getMethod();

                // Method names are compared case-sensitively with the constants.
                if (strVal.Equals(SoltaLioConstants.LICENSING_MACHINEID))
                {
                    request.setLicAxResponse(daltetecLicensingHelper.getMachineID());
                    returnString = createResponse(request);
                }
                else if (strVal.Equals(SoltaLioConstants.LICENSING_DESCRIPTION))
                {
                    request.setLicAxResponse(daltetecLicensingHelper.getMachineDescription());
                    returnString = createResponse(request);
                }
                else
                {
                    // An unknown method gets a fault document with code 500 rather than an
                    // exception.
                    returnString = createFault(request, "LicAxHandler processRequest unable to handle method named '" + strVal + "'", "500");
                }
            }
            catch (Exception e)
            {
                // On any exception the caller receives only the exception message, not an XML
                // document, and that message is logged at Info level.
                returnString = e.Message;
                log.Info("LicAxHandler.error occured::" + returnString);
            }

            log.Info("LicAxHandler.processRequest() exit");
            ISUtility.LogToConsole(returnString);
            return returnString;
        }


        /// <summary>
        /// Sets the destination to the handler name and reads the common fields with the shared
        /// parser. The application ID is decoded only when the encoding attribute matches
        /// ENCODING_TYPE, ignoring case; a missing attribute keeps the raw value.
        /// </summary>
        public LicAxRequestBean readRequestData(String requestData, String handler)
        {
            log.Info("LicAxHandler.readRequestFile()");
            LicAxRequestBean request = null;
            XmlDocument xmldoc = getDocumentFromRequest(requestData);
            request = new LicAxRequestBean();
            request.setDestination(handler);
            readCommonRequestParameters(xmldoc, request);
            isApplicationIdEncoded = ISUtility.getXpathValues(xmldoc,SoltaLioConstants.LICX_APPID_EXPR_ENCODING);

            if(isApplicationIdEncoded != null && (isApplicationIdEncoded.Equals(SoltaLioConstants.ENCODING_TYPE, StringComparison.InvariantCultureIgnoreCase)))
            {
                request.setApplicationId(ISUtility.decode(ISUtility.getXpathValues(xmldoc, SoltaLioConstants.LICX_APPID_EXPR)));
            }
            else
            {
                request.setApplicationId(ISUtility.getXpathValues(xmldoc, SoltaLioConstants.LICX_APPID_EXPR));
            }
            // Passes the unescaped request text so logLicAxRequest can parse it again and show the
            // original application ID.
            log.Debug(logLicAxRequest(request, requestData));
            log.Info("LicAxHandler.readRequestFile() exit");
            return request;
        }

        /// <summary>
        /// Wraps the helper's return value in a response that carries the request's version and
        /// common parameters.
        /// </summary>
        public String createResponse(LicAxRequestBean request)
        {
            StringBuilder buf = new StringBuilder();
            buf.Append("<AirAxBridgeResponse Version = \"" + SecurityElement.Escape(request.getVersion()) + "\">\n");

            createCommonResponseParameters(buf, request);
            buf.Append("<ResponseDataArea>\n");
            buf.Append(" \t<ReturnValue>" + request.getLicAxResponse() + "</ReturnValue>\n");
            buf.Append("</ResponseDataArea>\n");

            buf.Append("</AirAxBridgeResponse>\n");
            return buf.ToString();
        }

        /// <summary>
        /// Builds a readable copy of the request for debug logging. filename holds the request XML
        /// text, which is parsed again here.
        /// </summary>
        public String logLicAxRequest(LicAxRequestBean request, String filename)
        {
            XmlDocument xmldoc = getDocumentFromRequest(filename);
            StringBuilder buf = new StringBuilder();
            buf.Append("<AirAxBridgeRequest Version = \"" + request.getVersion() + "\">\n");

            createCommonResponseParameters(buf, request);
            buf.Append("<RequestDataArea>\n");
            buf.Append(" \t<Method>" + request.getMethod() + "</Method>\n");
            buf.Append("\t<Parameters>\n");
            buf.Append("\t<Parameter>\n");
            buf.Append("\t\t<Name>applicationId</Name>\n");
            // When the stored flag marks the ID as encoded, a decoded Value element with the
            // encoding attribute is written in addition to the plain Value below.
            if (isApplicationIdEncoded != null && (isApplicationIdEncoded.Equals(SoltaLioConstants.ENCODING_TYPE, StringComparison.InvariantCultureIgnoreCase)))
            {
                buf.Append("<Value encoding =\"" + SoltaLioConstants.ENCODING_TYPE + "\">" + ISUtility.decode(ISUtility.getXpathValues(xmldoc, SoltaLioConstants.LICX_APPID_EXPR)) + "</Value>\n");
            }
            buf.Append("\t\t<Value>" + request.getApplicationId() + "</Value>\n");
            buf.Append("\t</Parameter>\n");
            buf.Append("\t</Parameters>\n");
            buf.Append("</RequestDataArea>\n");
            buf.Append("</AirAxBridgeRequest>\n");
            return buf.ToString();
        }

    }
}
