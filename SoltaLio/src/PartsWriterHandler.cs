/*
 * Handles parts-writer requests: the XML request text is unescaped, parsed by readRequestData into
 * a PartsWriterRequestBean, and dispatched on its method either to GenericPartsWriter.writeTheFile
 * or to FileFormatUtilityController.setupFileFormat. Each branch stores its result on the bean,
 * and createResponse or createFileFormatResponse turns that bean into an AirAxBridgeResponse
 * string. An unknown method, or any exception along the way, produces an AirAxBridgeFault string
 * through createFault instead. The six is*Encoded fields are instance state: readRequestData sets
 * them and logRequest reads them, so logRequest reflects whichever request this instance parsed
 * most recently.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.XPath;
using log4net;
using SoltaLio;
using SoltaLio.Domain;
using SoltaLio.PartsWriterUtility;

namespace SoltaLio
{
    public class PartsWriterHandler : Handler
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// These six fields hold the raw encoding attribute read for each parameter. A null value
        /// is handled the same as a value that does not match ENCODING_TYPE, meaning the parameter
        /// is taken as plain text.
        /// </summary>
        private string isFullPathEncoded;

        private string isFormatTemplateEncoded;

        private string isPartDataEncoded;

        private string isSplTokenEncoded;

        private string isFileNameEncoded;

        private string isFormatNameEncoded;

        /// <param name="request"> request </param>
        /// <param name="reponseString"> reponseString </param>
        /// <param name="faultCode"> faultCode </param>
        /// <returns> String </returns>
        public override string createFault(RequestBean request, string reponseString, string faultCode)
        {

            // The request is still null when parsing threw before readRequestData returned. A
            // blank bean then supplies the method and the common parameters, so a fault can always
            // be built.
            if (request == null)
            {
                request = new PartsWriterRequestBean();
            }

            StringBuilder response = new StringBuilder();

            response.Append("<AirAxBridgeFault>\n");

            createCommonResponseParameters(response, request);

            response.Append("<Fault>\n");
            response.Append("\t<Method>" + System.Security.SecurityElement.Escape(request.getMethod()) + "</Method>\n");
            // Method and FaultString are escaped, but the fault code is appended as given by the
            // caller.
            response.Append("\t<FaultCode>" + faultCode + "</FaultCode>\n");
            response.Append("\t<FaultString>" + System.Security.SecurityElement.Escape(reponseString) + "</FaultString>\n");
            response.Append("</Fault>\n");

            response.Append("</AirAxBridgeFault>\n");

            return response.ToString();
        }

        /// <param name="requestData"> requestData </param>
        /// <param name="handler"> handler </param>
        /// <returns> String </returns>
        /// <exception cref="System.Exception"> exception  </exception>
        public override string processRequestData(string requestData, string handler)
        {
            log.Info("PartsWriterHandler.processRequest() enter");
            // The raw, still-escaped request is echoed to the console before any parsing.
            ISUtility.LogToConsole(requestData);
            string responseString = "";
            PartsWriterRequestBean request = null;

            try
            {
                request = readRequestData(ISUtility.unescapeXmlEntities(requestData), handler);
                string method = request.getMethod();
                string filename = request.getFileName();
                string fullPath = request.getFullPath();
                string formatName = request.getFormatName();
                string formatTemplateString = request.getFormatTemplateString();
                string partsDataString = request.getPartsDataString();
                // The special tokens are split on commas for every method, before dispatch. For
                // example "A,B" gives ["A","B"], and a value without commas gives one element. If
                // the getter returns null, Split throws and the catch below returns a fault.
                String[] splTokenArray = request.getSpecialTokensArray().Split(',');

                //check if file needs to be written
                if (method.Equals(SoltaLioConstants.PW_WRITE_THE_FILE_FUNCTION))
                {
                    // The boolean result is kept on the bean and rendered by createResponse as
                    // "File Creation True" or "File Creation False".
                    bool status = GenericPartsWriter.writeTheFile(fullPath, filename, formatTemplateString, partsDataString, splTokenArray);
                    request.setPartsWriterResponse(status);
                    responseString = createResponse(request, requestData);
                }
                //check if format file needs to be enabled
                else if (method.Equals(SoltaLioConstants.PW_SETUP_FILE_FORMAT_FUNCTION, StringComparison.InvariantCultureIgnoreCase))
                {

                    FileFormatUtilityController formatController = new FileFormatUtilityController();
                    // The string returned by setupFileFormat replaces the request's template on
                    // the bean, because createFileFormatResponse emits the bean's template as its
                    // ReturnValue.
                    string responseFormatString = formatController.setupFileFormat(fullPath, filename, formatName, formatTemplateString);
                    request.setFormatTemplateString(responseFormatString);
                    responseString = createFileFormatResponse(request);
                }
                else
                {
                    // An unrecognised method does not throw. It is answered with a fault carrying
                    // ERROR_CODE_500 and the method name.
                    responseString = createFault(request, "PartsWriterHandler processRequest unable to handle method named '" + method + "'", SoltaLioConstants.ERROR_CODE_500);
                }

                log.Info("PartsWriterHandler.processRequest() exit");

            }

            catch (Exception e)
            {
                // Only the exception message reaches the fault. The request may still be null
                // here, and createFault substitutes a blank bean in that case.
                log.Error("Exception in PartsWriterHandler " + e.Message);
                responseString = createFault(request, e.Message, SoltaLioConstants.ERROR_CODE_500);
            }
            // The response is logged on every path, whether it is a success or a fault.
            ISUtility.LogToConsole(responseString);
            return responseString;
        }

        /// <param name="requestData"> requestData </param>
        /// <param name="handler"> handler </param>
        /// <returns> PartsWriterRequestBean </returns>
        public PartsWriterRequestBean readRequestData(string requestData, String handler)
        {
            PartsWriterRequestBean partsWriterRequestBean = null;

            XmlDocument xmlReq = getDocumentFromRequest(requestData);


            partsWriterRequestBean = new PartsWriterRequestBean();

            partsWriterRequestBean.setDestination(handler);

            readCommonRequestParameters(xmlReq, partsWriterRequestBean);

            // All six encoding attributes are read before any value, so each value below can be
            // decoded according to its own attribute.
            isFullPathEncoded = ISUtility.getXpathValues(xmlReq, SoltaLioConstants.FULL_PATH_EXPR_ENCODING);

            isFormatTemplateEncoded = ISUtility.getXpathValues(xmlReq, SoltaLioConstants.FORMAT_TEMPLATE_EXPR_ENCODING);

            isPartDataEncoded = ISUtility.getXpathValues(xmlReq, SoltaLioConstants.PART_DATA_EXPR_ENCODING);

            isSplTokenEncoded = ISUtility.getXpathValues(xmlReq, SoltaLioConstants.SPECIAL_TOKEN_EXPR_ENCODING);

            isFileNameEncoded = ISUtility.getXpathValues(xmlReq, SoltaLioConstants.FILE_NAME_EXPR_ENCODING);

            isFormatNameEncoded = ISUtility.getXpathValues(xmlReq, SoltaLioConstants.FORMAT_NAME_EXPR_ENCODING);

            // The same rule holds for every parameter. The value is passed through
            // ISUtility.decode only when its attribute equals ENCODING_TYPE ignoring
            // culture-invariant case; otherwise the XPath value is stored as read.
            if (isFullPathEncoded != null && isFullPathEncoded.Equals(SoltaLioConstants.ENCODING_TYPE, StringComparison.InvariantCultureIgnoreCase))
            {
                partsWriterRequestBean.setFullPath(ISUtility.decode(ISUtility.getXpathValues(xmlReq, SoltaLioConstants.FULL_PATH_EXPR)));
            }
            else
            {
                partsWriterRequestBean.setFullPath(ISUtility.getXpathValues(xmlReq, SoltaLioConstants.FULL_PATH_EXPR));
            }

            if (isFormatTemplateEncoded != null && isFormatTemplateEncoded.Equals(SoltaLioConstants.ENCODING_TYPE, StringComparison.InvariantCultureIgnoreCase))
            {
                partsWriterRequestBean.setFormatTemplateString(ISUtility.decode(ISUtility.getXpathValues(xmlReq, SoltaLioConstants.FORMAT_TEMPLATE_EXPR)));
            }
            else
            {
                partsWriterRequestBean.setFormatTemplateString(ISUtility.getXpathValues(xmlReq, SoltaLioConstants.FORMAT_TEMPLATE_EXPR));
            }


            if (isPartDataEncoded != null && isPartDataEncoded.Equals(SoltaLioConstants.ENCODING_TYPE, StringComparison.InvariantCultureIgnoreCase))
            {
                partsWriterRequestBean.setPartsDataString(ISUtility.decode(ISUtility.getXpathValues(xmlReq, SoltaLioConstants.PART_DATA_EXPR)));
            }
            else
            {
                partsWriterRequestBean.setPartsDataString(ISUtility.getXpathValues(xmlReq, SoltaLioConstants.PART_DATA_EXPR));
            }


            if (isSplTokenEncoded != null && isSplTokenEncoded.Equals(SoltaLioConstants.ENCODING_TYPE, StringComparison.InvariantCultureIgnoreCase))
            {
                partsWriterRequestBean.setSpecialTokensArray(ISUtility.decode(ISUtility.getXpathValues(xmlReq, SoltaLioConstants.SPECIAL_TOKEN_EXPR)));
            }
            else
            {
                partsWriterRequestBean.setSpecialTokensArray(ISUtility.getXpathValues(xmlReq, SoltaLioConstants.SPECIAL_TOKEN_EXPR));
            }

            if (isFileNameEncoded != null && isFileNameEncoded.Equals(SoltaLioConstants.ENCODING_TYPE, StringComparison.InvariantCultureIgnoreCase))
            {
                partsWriterRequestBean.setFileName(ISUtility.decode(ISUtility.getXpathValues(xmlReq, SoltaLioConstants.FILE_NAME_EXPR)));
            }
            else
            {
                partsWriterRequestBean.setFileName(ISUtility.getXpathValues(xmlReq, SoltaLioConstants.FILE_NAME_EXPR));
            }

            if (isFormatNameEncoded != null && isFormatNameEncoded.Equals(SoltaLioConstants.ENCODING_TYPE, StringComparison.InvariantCultureIgnoreCase))
            {
                partsWriterRequestBean.setFormatName(ISUtility.decode(ISUtility.getXpathValues(xmlReq, SoltaLioConstants.FORMAT_NAME_EXPR)));
            }
            else
            {
                partsWriterRequestBean.setFormatName(ISUtility.getXpathValues(xmlReq, SoltaLioConstants.FORMAT_NAME_EXPR));
            }

            // logRequest runs only after all six encoding fields are set, because it chooses
            // between the encoded and decoded form of each value from them.
            log.Debug(logRequest(partsWriterRequestBean, requestData));

            return partsWriterRequestBean;
        }

        /// <param name="request"> request </param>
        /// <param name="requestData"> requestData </param>
        /// <returns> String </returns>
        public string createResponse(PartsWriterRequestBean request, String requestData)
        {
            XmlDocument xml = getDocumentFromRequest(requestData);

            StringBuilder response = new StringBuilder();

            response.Append("<AirAxBridgeResponse Version = \"" + request.getVersion() + "\">\n");

            createCommonResponseParameters(response, request);

            response.Append("<ResponseDataArea>\n");
            // The path shown is fullPath, then the platform separator, then fileName, escaped
            // together. For example, a full path of C:\out and a file name of a.txt on Windows
            // give "File Creation True at C:\out\a.txt".
            response.Append(" \t<ReturnValue>File Creation " + request.getPartsWriterResponse().ToString() + " at " + System.Security.SecurityElement.Escape(request.getFullPath() + System.IO.Path.DirectorySeparatorChar + request.getFileName()) + "</ReturnValue>\n");
            response.Append("</ResponseDataArea>\n");

            response.Append("</AirAxBridgeResponse>\n");

            return response.ToString();
        }

        /// <param name="request"> request </param>
        /// <returns> String </returns>
        public string createFileFormatResponse(PartsWriterRequestBean request)
        {
            StringBuilder response = new StringBuilder();

            response.Append("<AirAxBridgeResponse Version = \"" + request.getVersion() + "\">\n");

            createCommonResponseParameters(response, request);

            response.Append("<ResponseDataArea>\n");
            response.Append(" \t<Method>" + request.getMethod() + "</Method>\n");
            // The template string is appended verbatim, with no escaping or CDATA wrapper.
            response.Append("<ReturnValue>" + request.getFormatTemplateString() + "</ReturnValue>\n");
            response.Append("</ResponseDataArea>\n");

            response.Append("</AirAxBridgeResponse>\n");

            return response.ToString();
        }

        /// <param name="request"> request </param>
        /// <param name="requestData"> requestData </param>
        /// <returns> String </returns>
        public string logRequest(PartsWriterRequestBean request, String requestData)
        {
            // The document is parsed again so that the still-encoded value of each parameter can
            // be copied into the log.
            XmlDocument xml = getDocumentFromRequest(requestData);
            StringBuilder request_xml = new StringBuilder();



            // The header carries fixed schema and language attributes, and the common parameters
            // are then written by the same helper that builds responses.
            request_xml.Append("<AirAxBridgeRequest xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xsi:noNamespaceSchemaLocation=\"../xsd/AirAxBridge.xsd\"  LanguageCode=\"en-US\" Version = \"" + request.getVersion() + "\">\n");

            createCommonResponseParameters(request_xml, request);


            request_xml.Append("<RequestDataArea>\n");
            request_xml.Append(" \t<Method>" + request.getMethod() + "</Method>\n");
            request_xml.Append("<Parameters>\n");
            request_xml.Append("<Parameter>\n");
            request_xml.Append("<Name>fullPath</Name>\n");

            // This check uses case-sensitive Equals, while readRequestData ignores case. An
            // attribute that matches only when case is ignored is decoded there, but its value is
            // logged through the plain branch here.
            if (isFullPathEncoded != null && isFullPathEncoded.Equals(SoltaLioConstants.ENCODING_TYPE))
            {
                request_xml.Append("<Value encoding =\"" + SoltaLioConstants.ENCODING_TYPE + "\">" + ISUtility.getXpathValues(xml, SoltaLioConstants.FULL_PATH_EXPR) + "</Value>\n");
            }
            else
            {
                request_xml.Append("<Value>" + request.getFullPath() + "</Value>\n");
            }

            request_xml.Append("</Parameter>\n");
            request_xml.Append("<Parameter>\n");
            request_xml.Append("<Name>formatTemplateString</Name>\n");

            if (isFormatTemplateEncoded != null && isFormatTemplateEncoded.Equals(SoltaLioConstants.ENCODING_TYPE))
            {
                request_xml.Append("<Value encoding =\"" + SoltaLioConstants.ENCODING_TYPE + "\">" + ISUtility.getXpathValues(xml, SoltaLioConstants.FORMAT_TEMPLATE_EXPR) + "</Value>\n");
            }
            else
            {
                // In the plain branch the template is wrapped in CDATA, so markup inside it does
                // not break the logged XML.
                request_xml.Append("<Value><![CDATA[" + request.getFormatTemplateString() + "]]></Value>\n");
            }


            request_xml.Append("</Parameter>\n");
            request_xml.Append("<Parameter>\n");
            request_xml.Append("<Name>partsDataString</Name>\n");

            if (isPartDataEncoded != null && isPartDataEncoded.Equals(SoltaLioConstants.ENCODING_TYPE))
            {
                request_xml.Append("<Value encoding =\"" + SoltaLioConstants.ENCODING_TYPE + "\">" + ISUtility.getXpathValues(xml, SoltaLioConstants.PART_DATA_EXPR) + "</Value>\n");
            }
            else
            {
                request_xml.Append("<Value>" + request.getPartsDataString() + "</Value>\n");
            }

            request_xml.Append("</Parameter>\n");
            request_xml.Append("<Parameter>\n");
            request_xml.Append("<Name>specialTokensArray</Name>\n");

            if (isSplTokenEncoded != null && isSplTokenEncoded.Equals(SoltaLioConstants.ENCODING_TYPE))
            {
                request_xml.Append("<Value encoding =\"" + SoltaLioConstants.ENCODING_TYPE + "\">" + ISUtility.getXpathValues(xml, SoltaLioConstants.SPECIAL_TOKEN_EXPR) + "</Value>\n");
            }
            else
            {
                request_xml.Append("<Value>" + request.getSpecialTokensArray() + "</Value>\n");
            }

            request_xml.Append("</Parameter>\n");
            request_xml.Append("<Parameter>\n");
            request_xml.Append("<Name>fileName</Name>\n");

            if (isFileNameEncoded != null && isFileNameEncoded.Equals(SoltaLioConstants.ENCODING_TYPE))
            {
                request_xml.Append("<Value encoding =\"" + SoltaLioConstants.ENCODING_TYPE + "\">" + ISUtility.getXpathValues(xml, SoltaLioConstants.FILE_NAME_EXPR) + "</Value>\n");
            }
            else
            {
                request_xml.Append("<Value>" + request.getFileName() + "</Value>\n");
            }

            // formatName is read by readRequestData but is not written into this log.
            request_xml.Append("</Parameter>\n");
            request_xml.Append("</Parameters>\n");
            request_xml.Append("</RequestDataArea>\n");

            request_xml.Append("</AirAxBridgeRequest>\n");

            return request_xml.ToString();
        }
    }
}
