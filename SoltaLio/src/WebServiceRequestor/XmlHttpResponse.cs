/*
 * Holds the outcome of one web request so it can be handed back as a single JSON string or read
 * field by field. The caller fills it through the setters in any order, and toJSONString or the
 * getters read the same fields afterwards. The response code, proxy flag and response text always
 * appear in the JSON, while the other fields appear only once they hold a value. Header fields and
 * a SOAP fault are kept as JSON tokens, so they are nested as structures instead of quoted text.
 */
using Newtonsoft.Json.Linq;
using System;

namespace SoltaLio.WebServiceRequestor
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class XmlHttpResponse : IXmlHttpResponse
    {
        /// <summary>
        /// Never checked for a default, so if it is not set the JSON reports 0.
        /// </summary>
        int responseCode;
        string responseMessage;
        string contentType;
        string contentEncoding;
        string detectedEncoding;
        string requestMethod;
        string requestURL;
        /// <summary>
        /// Defaults to false and is always emitted, so the JSON cannot tell an unset flag from a
        /// direct connection.
        /// </summary>
        bool usingProxy;
        /// <summary>
        /// Kept as a token so toJSONString nests it as an array, while getHeaderFields turns it
        /// into text.
        /// </summary>
        JArray headerFields;
        string responseText;
        JObject soapFault;
        /// <summary>
        /// Only the exception's class name and a message reach the JSON; the object itself stays
        /// available through getException.
        /// </summary>
        Exception exception;

        public string toJSONString()
        {
            // Keys are added in this order, and that order is the order they appear in the output
            // text.
            JObject jsonResult = new JObject();

            jsonResult.Add("responseCode", responseCode);
            if (responseMessage != null)
            {
                jsonResult.Add("responseMessage", responseMessage);
            }
            if (contentType != null)
            {
                jsonResult.Add("contentType", contentType);
            }
            if (contentEncoding != null)
            {
                jsonResult.Add("contentEncoding", contentEncoding);
            }
            if (detectedEncoding != null)
            {
                jsonResult.Add("detectedEncoding", detectedEncoding);
            }
            if (requestMethod != null)
            {
                jsonResult.Add("requestMethod", requestMethod);
            }
            if (requestURL != null)
            {
                jsonResult.Add("requestURL", requestURL);
            }
            jsonResult.Add("usingProxy", usingProxy);

            if (headerFields != null)
            {
                jsonResult.Add("headerFields", headerFields);
            }

            // Added without a null check, so the key is present even if the text was never set.
            jsonResult.Add("responseText", responseText);

            // An inner exception's message replaces the outer one, but only one level down, so
            // with outer A, inner B and innermost C the JSON reports A's type with B's message.
            if (exception != null)
            {
                JObject exceptionJson = new JObject();
                exceptionJson.Add("type", exception.GetType().Name);
                if (exception.InnerException == null)
                {
                    exceptionJson.Add("message", exception.Message);
                }
                else
                {
                    exceptionJson.Add("message", exception.InnerException.Message);
                }
                jsonResult.Add("exception", exceptionJson);
            }

            if (soapFault != null)
            {
                jsonResult.Add("soapFault", soapFault);
            }

            // JToken.ToString writes indented JSON text.
            return jsonResult.ToString();
        }

        public string getContentEncoding()
        {
            return contentEncoding;
        }
        public string getDetectedEncoding()
        {
            return detectedEncoding;
        }
        public string getContentType()
        {
            return contentType;
        }
        /// <summary>
        /// Returns null when unset, otherwise the array as JSON text rather than the token.
        /// </summary>
        public string getHeaderFields()
        {
            if (headerFields == null)
            {
                return null;
            }
            return headerFields.ToString();
        }
        public string getRequestMethod()
        {
            return requestMethod;
        }
        public string getRequestURL()
        {
            return requestURL;
        }
        public string getResponseMessage()
        {
            return responseMessage;
        }
        public string getResponseText()
        {
            return responseText;
        }
        /// <summary>
        /// Returns null when unset, otherwise the fault object as JSON text.
        /// </summary>
        public string getSoapFault()
        {
            if (soapFault == null)
            {
                return null;
            }
            return soapFault.ToString();
        }
        public Exception getException()
        {
            return exception;
        }
        public int getResponseCode()
        {
            return responseCode;
        }
        public bool isUsingProxy()
        {
            return usingProxy;
        }

        /// <summary>
        /// Each setter stores the given value or reference as-is, and changes made to a passed
        /// JArray or JObject before toJSONString runs show up in the output.
        /// </summary>
        public void setContentEncoding(string contentEncoding)
        {
            this.contentEncoding = contentEncoding;
        }
        public void setDetectedEncoding(string detectedEncoding)
        {
            this.detectedEncoding = detectedEncoding;
        }
        public void setContentType(string contentType)
        {
            this.contentType = contentType;
        }
        public void setHeaderFields(JArray headerFields)
        {
            this.headerFields = headerFields;
        }
        public void setRequestMethod(string requestMethod)
        {
            this.requestMethod = requestMethod;
        }
        public void setRequestURL(string requestURL)
        {
            this.requestURL = requestURL;
        }
        public void setResponseMessage(string responseMessage)
        {
            this.responseMessage = responseMessage;
        }
        public void setResponseText(string responseText)
        {
            this.responseText = responseText;
        }
        public void setSoapFault(JObject soapFault)
        {
            this.soapFault = soapFault;
        }
        public void setException(Exception exception)
        {
            this.exception = exception;
        }
        public void setResponseCode(int responseCode)
        {
            this.responseCode = responseCode;
        }
        public void setUsingProxy(bool usingProxy)
        {
            this.usingProxy = usingProxy;
        }
    }
}
