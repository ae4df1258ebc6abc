/*
 * Handles bridge requests for the PIA3 destination through PIA3Controller, and is the base of
 * PIA4Handler, which drives PIA4Controller the same way. readRequestData reads ClientId,
 * SessionName, SessionData, PartFormats (one Value per format), Language and the Picklist parts,
 * each decoded when its encoding attribute is base64; a missing parameter stays null. The method
 * name picks the controller call, ignoring case. Any exception becomes a fault: 2002 when the
 * component is not registered, 2001 for other COM errors, 500 for the rest.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using System.Xml;
using log4net;
using SoltaLio.Domain;
using SoltaLio.Pia;

namespace SoltaLio
{
    /// <summary>
    /// Dispatches each request to the controller given at construction: processRequestData parses
    /// the XML with readRequestData, calls the controller method named in the request, and turns
    /// the result into text with createResponse. Any failure becomes text from createFault instead.
    /// PIA4Handler reuses all of this and only supplies another controller.
    /// </summary>
    public class PIA3Handler : Handler
    {
        /// <summary>
        /// The logger is named after PIA3Handler even in PIA4Handler, because DeclaringType is
        /// fixed here; the messages use GetType().Name, so their text still names the actual
        /// handler.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Set once by the constructor and then used by every request this instance handles.
        /// </summary>
        private IPIAController piaController;

        /// <summary>
        /// The public constructor binds the PIA3 controller; subclasses pass their own controller
        /// through the protected one.
        /// </summary>
        public PIA3Handler() : this(new PIA3Controller())
        {
        }

        /// <summary>
        /// For handlers that drive another controller the same way.
        /// </summary>
        protected PIA3Handler(IPIAController piaController)
        {
            this.piaController = piaController;
        }

        /// <summary>
        /// getSessionData replies with the session data and the formats, both base64-encoded; every
        /// other method with one plain ReturnValue.
        /// </summary>
        public override string processRequestData(string requestData, string handler)
        {
            log.Debug(GetType().Name + ".processRequest() enter");
            ISUtility.LogToConsole(requestData);
            string responseData = "";
            // Stays null if parsing throws, and the catch blocks pass that null to createFault,
            // which substitutes an empty bean.
            PiaRequestBean requestBean = null;
            try
            {
                // XML entities are unescaped before the text is parsed, so the document is built
                // from the unescaped form.
                requestBean = readRequestData(ISUtility.unescapeXmlEntities(requestData), handler);
                // If getMethod returns null, the Equals calls below throw, and the general handler
                // answers with a 500 fault.
                string method = requestBean.getMethod();

                // The branches are tried in order, and each one compares the method name ignoring
                // case in the invariant culture, so "SetupSessionEx" and "setupsessionex" pick the
                // same branch.
                if (method.Equals(SoltaLioConstants.PIA_SETUPSESSIONEX, StringComparison.InvariantCultureIgnoreCase))
                {
                    string sessionName = piaController.setupSessionEX(requestBean.getClientId(), requestBean.getSessionName(), requestBean.getSessionData(), requestBean.getPartFormats());
                    responseData = createResponse(requestBean, sessionName, null);
                }
                else if (method.Equals(SoltaLioConstants.PIA_PROCESSPARTS, StringComparison.InvariantCultureIgnoreCase))
                {
                    // Parts are added and processed only in a session the controller accepted.
                    bool valid = piaController.initializeSessionEX(requestBean.getClientId(), requestBean.getSessionName(), requestBean.getSessionData(), requestBean.getPartFormats());
                    // When the session is rejected, no part is added, processParts is not called,
                    // and the reply is FALSE.
                    if (valid)
                    {
                        // The three part arrays come from the same Picklist nodes in
                        // readRequestData, so they have equal length and index i refers to the
                        // same Part. With no Part the loop is skipped, but processParts still
                        // runs.
                        for (int i = 0; i < requestBean.getPartNumber().Length; i++)
                        {
                            piaController.addPart(requestBean.getClientId(), requestBean.getPartNumber()[i], requestBean.getPartQuantity()[i], requestBean.getPartDescription()[i]);
                        }
                        piaController.processParts(requestBean.getClientId(), requestBean.getSessionName());
                    }
                    responseData = createResponse(requestBean, valid ? SoltaLioConstants.TRUE : SoltaLioConstants.FALSE, null);
                }
                else if (method.Equals(SoltaLioConstants.PIA_GET_SESSIONDATA, StringComparison.InvariantCultureIgnoreCase))
                {
                    string sessionData = piaController.getSessionData();
                    // The session data is encoded here. createResponse encodes each format itself,
                    // so both travel as base64 and are marked that way.
                    responseData = createResponse(requestBean, ISUtility.encode(sessionData), piaController.getFormatsData());
                }
                else if (method.Equals(SoltaLioConstants.PIA_GET_LANGUAGE, StringComparison.InvariantCultureIgnoreCase))
                {
                    responseData = createResponse(requestBean, piaController.getLanguage(), null);
                }
                else if (method.Equals(SoltaLioConstants.PIA_CHANGE_LANGUAGE, StringComparison.InvariantCultureIgnoreCase))
                {
                    // The bean's language is replaced by whatever changeLanguage returns, and the
                    // reply is built from isLanguageChanged on the updated bean.
                    requestBean.setLanguage(piaController.changeLanguage(requestBean.getLanguage()));
                    responseData = createResponse(requestBean, requestBean.isLanguageChanged() ? SoltaLioConstants.TRUE : SoltaLioConstants.FALSE, null);
                }
                else if (method.Equals(SoltaLioConstants.PIA_SEND_PRECONFIG_PARTFORMATS, StringComparison.InvariantCultureIgnoreCase))
                {
                    piaController.sendPreConfigPartFormats(requestBean.getPartFormats());
                    responseData = createResponse(requestBean, SoltaLioConstants.TRUE, null);
                }
                else
                {
                    // An unknown method name is not an exception; it produces a 500 fault whose
                    // text names the method.
                    responseData = createFault(requestBean, GetType().Name + " processRequest unable to handle method named '" + method + "'", SoltaLioConstants.ERROR_CODE_500);
                }
            }
            catch (COMException e)
            {
                log.Error(GetType().Name + ".processRequest() :: COMException " + e.Message);
                // COMException is caught ahead of the general handler. Only the message text
                // separates a missing component (2002) from any other COM failure (2001).
                if (e.Message.Contains(SoltaLioConstants.COM_COMPONENT_NOT_FOUND_EXCEPTION))
                {
                    responseData = createFault(requestBean, "PIA component is not installed", SoltaLioConstants.ERROR_CODE_2002);
                }
                else
                {
                    responseData = createFault(requestBean, "API is unavailable in PIA component", SoltaLioConstants.ERROR_CODE_2001);
                }
            }
            catch (Exception e)
            {
                // The log gets the whole exception with its stack trace, but the fault carries
                // only the message.
                log.Error(GetType().Name + ".processRequest() :: Exception " + e);
                responseData = createFault(requestBean, e.Message, SoltaLioConstants.ERROR_CODE_500);
            }
            ISUtility.LogToConsole(responseData);
            log.Debug(GetType().Name + ".processRequest() exit");
            return responseData;
        }

        /// <summary>
        /// Fills a PiaRequestBean from the request. The part arrays have one entry per Picklist
        /// Part, in order.
        /// </summary>
        public PiaRequestBean readRequestData(string requestData, string handler)
        {
            XmlDocument requestDocument = getDocumentFromRequest(requestData);
            PiaRequestBean request = new PiaRequestBean();
            request.setDestination(handler);
            // Fills the parameters that are read the same way for every handler. The PIA-specific
            // ones follow.
            readCommonRequestParameters(requestDocument, request);

            request.setClientId(readValue(requestDocument.SelectSingleNode(SoltaLioConstants.CLIENT_ID_EXPR)));
            request.setSessionName(readValue(requestDocument.SelectSingleNode(SoltaLioConstants.SESSION_NAME_EXPR)));
            request.setSessionData(readValue(requestDocument.SelectSingleNode(SoltaLioConstants.SESSION_DATA_EXPR)));
            request.setLanguage(readValue(requestDocument.SelectSingleNode(SoltaLioConstants.LANGUAGE_EXPR)));

            // With no matching nodes the array is empty, not null. Each entry is decoded on its
            // own according to its encoding attribute.
            XmlNodeList formats = requestDocument.SelectNodes(SoltaLioConstants.PARTS_FORMAT_EXPR);
            string[] partFormats = new string[formats.Count];
            for (int i = 0; i < formats.Count; i++)
            {
                partFormats[i] = readValue(formats[i]);
            }
            request.setPartFormats(partFormats);

            // A Part that lacks a child leaves null at that index, so the arrays stay aligned. For
            // example, two Parts where the second has no Description give partDescription = [text,
            // null].
            XmlNodeList parts = requestDocument.SelectNodes(SoltaLioConstants.PARTLIST);
            string[] partNumber = new string[parts.Count];
            string[] partQuantity = new string[parts.Count];
            string[] partDescription = new string[parts.Count];
            for (int i = 0; i < parts.Count; i++)
            {
                partNumber[i] = readValue(parts[i].SelectSingleNode("PartNumber"));
                partQuantity[i] = readValue(parts[i].SelectSingleNode("Quantity"));
                partDescription[i] = readValue(parts[i].SelectSingleNode("Description"));
            }
            request.setPartNumber(partNumber);
            request.setPartQuantity(partQuantity);
            request.setPartDescription(partDescription);
            return request;
        }

        /// <summary>
        /// The node's text, decoded when its encoding attribute is base64; null for no node.
        /// </summary>
        private static string readValue(XmlNode node)
        {
            if (node == null)
            {
                return null;
            }
            XmlAttribute encoding = node.Attributes["encoding"];
            // The attribute must equal ENCODING_TYPE exactly, case included. Any other value, or
            // no attribute, returns the raw text undecoded.
            if (encoding != null && encoding.Value.Equals(SoltaLioConstants.ENCODING_TYPE))
            {
                return ISUtility.decode(node.InnerText);
            }
            return node.InnerText;
        }

        /// <summary>
        /// With partFormats the ReturnValue is marked base64 and the formats follow it, each
        /// base64-encoded in its own Value.
        /// </summary>
        public string createResponse(PiaRequestBean request, string responseMsg, string[] partFormats)
        {
            StringBuilder builder = new StringBuilder();
            // Request values are escaped with SecurityElement.Escape before they go into the XML,
            // so markup characters in them cannot break the reply.
            builder.Append("<AirAxBridgeResponse Version = \"" + SecurityElement.Escape(request.getVersion()) + "\">\n");
            createCommonResponseParameters(builder, request);
            builder.Append("<ResponseDataArea>\n");
            builder.Append(" \t<Method>" + SecurityElement.Escape(request.getMethod()) + "</Method>\n");
            // Without formats the return value is escaped plain text. With formats, responseMsg is
            // appended unescaped, so the caller must pass text that is already base64, as the
            // getSessionData branch does. Base64 holds no XML markup characters.
            if (partFormats == null)
            {
                builder.Append(" \t<ReturnValue>" + SecurityElement.Escape(responseMsg) + "</ReturnValue>\n");
            }
            else
            {
                builder.Append(" \t<ReturnValue encoding=\"" + SoltaLioConstants.ENCODING_TYPE + "\">" + responseMsg + "</ReturnValue>\n");
                builder.Append(" \t<PartFormats>\n");
                foreach (string partFormat in partFormats)
                {
                    // Every format is encoded here, one Value element each, in array order; an
                    // empty array yields an empty PartFormats element.
                    builder.Append(" \t\t<Value encoding=\"" + SoltaLioConstants.ENCODING_TYPE + "\">" + ISUtility.encode(partFormat) + "</Value>\n");
                }
                builder.Append(" \t</PartFormats>\n");
            }
            builder.Append("</ResponseDataArea>\n");
            builder.Append("</AirAxBridgeResponse>\n");
            return builder.ToString();
        }

        /// <summary>
        /// A null request is replaced by an empty bean, so a fault can be built when parsing failed.
        /// </summary>
        public override string createFault(RequestBean request, string reponseString, string faultCode)
        {
            if (request == null)
            {
                // The empty bean lets the common parameters and Method still be written when the
                // request could not be parsed.
                request = new PiaRequestBean();
            }
            StringBuilder builder = new StringBuilder();
            builder.Append("<AirAxBridgeFault>\n");
            createCommonResponseParameters(builder, request);
            builder.Append("<Fault>\n");
            builder.Append("\t<Method>" + SecurityElement.Escape(request.getMethod()) + "</Method>\n");
            // The fault code is written unescaped; every caller in this class passes one of the
            // SoltaLioConstants codes.
            builder.Append("\t<FaultCode>" + faultCode + "</FaultCode>\n");
            builder.Append("\t<FaultString>" + SecurityElement.Escape(reponseString) + "</FaultString>\n");
            builder.Append("</Fault>\n");
            builder.Append("</AirAxBridgeFault>\n");
            return builder.ToString();
        }
    }
}
