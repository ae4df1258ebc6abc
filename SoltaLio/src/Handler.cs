/*
 * Base class that every destination handler extends. Subclasses implement processRequestData and
 * createFault. They use getDocumentFromRequest to parse the text, readCommonRequestParameters to
 * fill the envelope fields of their request bean, and createCommonResponseParameters to echo those
 * fields back at the start of a reply or fault body.
 */
using System;
using System.Security;
using System.Text;
using System.Xml;
using SoltaLio.Domain;

namespace SoltaLio
{
    /// <summary>
    /// Subclasses receive the raw request text together with the destination name that routed it.
    /// </summary>
    public abstract class Handler
    {
        public abstract string processRequestData (string requestData, string handler);

        public abstract string createFault(RequestBean request, string reponseString, string faultCode);

        /// <summary>
        /// Copies the nine envelope values into the bean through ISUtility.getXpathValues. Any
        /// field the request lacks is left to whatever that call returns.
        /// </summary>
        public void readCommonRequestParameters(XmlDocument request, RequestBean refRequestBean)
        {
            if (request == null || refRequestBean == null)
            {
                throw new Exception("request and refRequestBean must not be null");
            }

            refRequestBean.setSender(ISUtility.getXpathValues(request, SoltaLioConstants.SENDER));
            refRequestBean.setReferenceID(ISUtility.getXpathValues(request, SoltaLioConstants.REFERENCE_ID));
            refRequestBean.setTabId(ISUtility.getXpathValues(request, SoltaLioConstants.TAB_ID));
            refRequestBean.setCreationDateTime(ISUtility.getXpathValues(request, SoltaLioConstants.CREATION_DATE_TIME));
            refRequestBean.setDebugMode(ISUtility.getXpathValues(request, SoltaLioConstants.DEBUG_MODE));
            refRequestBean.setMethod(ISUtility.getXpathValues(request, SoltaLioConstants.METHOD_NAME_EXPR));
            refRequestBean.setLanguageCode(ISUtility.getXpathValues(request, SoltaLioConstants.LANGUAGE_CODE_EXPR));
            refRequestBean.setLocalConnection(ISUtility.getXpathValues(request,SoltaLioConstants.REQUESTERLOCALCONNECTION));
            refRequestBean.setVersion(ISUtility.getXpathValues(request,SoltaLioConstants.VERSION_EXPR));
        }
        /// <summary>
        /// Writes Sender, ReferenceID, an optional TabID, CreationDateTime and
        /// RequesterLocalConnection as XML elements. Values are escaped as XML text.
        /// </summary>
        public void createCommonResponseParameters(StringBuilder stringBuilder, RequestBean requestBean)
        {
            if (stringBuilder == null || requestBean == null)
            {
                throw new Exception("StringBuilder and requestBean must not be null");
            }
            stringBuilder.Append("<Sender>" + SecurityElement.Escape(requestBean.getSender()) + "</Sender>\n");
            stringBuilder.Append("<ReferenceID>" + SecurityElement.Escape(requestBean.getReferenceID()) + "</ReferenceID>\n");

            // TabID is left out entirely when it is null or only whitespace. The other elements
            // are always written.
            if (requestBean.getTabId() != null && !requestBean.getTabId().Trim().Equals(""))
            {
                stringBuilder.Append("<TabID>" + SecurityElement.Escape(requestBean.getTabId()) + "</TabID>\n");
            }

            stringBuilder.Append("<CreationDateTime>" + SecurityElement.Escape(requestBean.getCreationDateTime()) + "</CreationDateTime>\n");

            // A null or empty local connection is written as the literal text "null", so the
            // element is never empty.
            if (String.IsNullOrEmpty(requestBean.getLocalConnection()))
            {
                stringBuilder.Append("<RequesterLocalConnection>null</RequesterLocalConnection>\n");
            }
            else
            {
                stringBuilder.Append("<RequesterLocalConnection>" + SecurityElement.Escape(requestBean.getLocalConnection()) + "</RequesterLocalConnection>\n");
            }
        }
        /// <summary>
        /// LoadXml throws XmlException on malformed text. Callers such as IPSHandler catch it and
        /// turn it into a fault.
        /// </summary>
        public XmlDocument getDocumentFromRequest(string requestData)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(requestData);
            return doc;
        }
    }
}
