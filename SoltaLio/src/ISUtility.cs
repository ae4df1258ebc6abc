using SoltaLio.Domain;
using log4net;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
namespace SoltaLio
{
    /// <summary>
    /// This class is a utility class for getting
    /// the xpath values , encoding and decoding 
    /// object & String.
    /// </summary>
    public class ISUtility
    {
        /// <summary>
        /// A logger for ISUtility.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Debug log window
        /// </summary>
        private static DebugForm debugForm = null;
        /// <summary>
        /// This is a utility method for the getting
        /// the xpath values of the nodes from a given XML String
        /// </summary>
        /// <param name="xmlContent">XML string </param>
        /// <param name="expression">XPath expression</param>
        /// <returns>
        /// Value of the xpath expression
        /// </returns>
        public static string getXpathValues(string xmlContent, string expression)
        {
            string xpathValue = "";

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(xmlContent);
                XmlNode root = doc.DocumentElement;
                XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);
                XmlNodeList xmlNodeList = root.SelectNodes(expression, nsmgr);
                if (xmlNodeList != null)
                {
                    xpathValue = xmlNodeList.Item(0).InnerText;
                }
                else
                {
                    xpathValue = "null";
                }
            }
            catch (Exception e)
            {
                log.Error("getXpathValues>>" + e.Message);
            }
            return xpathValue;
        }

        /// <summary>
        /// This is a utility method for the getting
        /// the xpath values of first the node from a given XML String
        /// </summary>
        /// <param name="xmlContent">XML string </param>
        /// <param name="expression">XPath expression</param>
        /// <returns>
        /// Value of the xpath expression
        /// </returns>
        public static string getXpathValuesFromXmlContent(string xmlContent, string expression)
        {
            string xpathValue = "";

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(xmlContent);
                XmlNode root = doc.DocumentElement;
                XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);
                XmlNodeList xmlNodeList = root.SelectNodes(expression, nsmgr);
                if (xmlNodeList != null)
                {
                    xpathValue = xmlNodeList.Item(0).InnerText;
                }
            }
            catch (Exception ex)
            {
                log.Debug(ex.Message);
            }
            return xpathValue;
        }

        /// <summary>
        /// This is a utility method for the getting
        /// the xpath values of the nodes from a
        /// given XmlDocument.
        /// </summary>
        /// <param name="document">XML document</param>
        /// <param name="expression">XPath expression</param>
        /// <returns>
        /// Value of the xpath expression
        /// </returns>
        public static string getXpathValues(XmlDocument document, string expression)
        {
            string xpathValue = "";
            XmlNodeList xmlNodeList = null;
            try
            {
                XmlNode root = document.DocumentElement;
                XmlNamespaceManager nsmgr = new XmlNamespaceManager(document.NameTable);

                if (root != null)
                {
                    xmlNodeList = root.SelectNodes(expression, nsmgr);
                }
                if (xmlNodeList != null && xmlNodeList.Item(0) != null)
                {

                    xpathValue = xmlNodeList.Item(0).InnerText;
                }
            }
            catch (Exception e)
            {
                log.Error("ISUtility::getXpathValues exception caught for expression::" + expression + "::" + e.Message);
            }
            return xpathValue;
        }



 

        /// <summary>
        /// This is a utility method for the getting NodeList by name
        /// from a given XML String
        /// </summary>
        /// <param name="xmlContent">XML string </param>
        /// <param name="expression">Tag name</param>
        /// <returns>
        /// XmlDocument NodeList
        /// </returns>
        public static XmlNodeList getXmlDocNodeList(string xmlContent, string expression)
        {
            XmlNodeList xmlNodeList = null;
            try
            {


                XmlDocument doc = new XmlDocument();
                doc.LoadXml(xmlContent);
                foreach (XmlNode root in doc.DocumentElement)
                {
                    xmlNodeList = doc.GetElementsByTagName(expression);

                }
            }
            catch (Exception e)
            {
                log.Error("ISUtility::getXmlDocNodeList exception caught for expression::" + expression + "::" + e.Message);
            }
            return xmlNodeList;
        }
 

        /// <summary>
        /// This is a utility method for the serializing a
        /// object to String XML format.
        /// </summary>       
        /// <param name="toSerialize">Object to serialize</param>
        /// <returns>
        /// Serialized xml in string format
        /// </returns>
        public static String SerializeObjectToStringXml(Object toSerialize)
        {
            String serializedXml = "";
            log.Debug("Serializing object in xml format");

            try
            {
                XmlSerializer xmlSerializer = new XmlSerializer(toSerialize.GetType());

                using (StringWriter textWriter = new StringWriter())
                {
                    xmlSerializer.Serialize(textWriter, toSerialize);
                    serializedXml = textWriter.ToString();
                    serializedXml = System.Xml.Linq.XDocument.Parse(serializedXml).ToString();
                }
            }
            catch (Exception e)
            {
                log.Error("ISUtility::SerializeObjectToStringXml exception caught::" + e.Message);
                throw;
            }
            return serializedXml;
        }

        /// <summary>
        /// This is a utility method for the Deserializing String xml 
        /// to object.
        /// </summary>       
        /// <param name="xmlString">XML string</param>
        /// <returns>
        /// Object returned by deserializing XML string.
        /// </returns>
        public static T DeserializeStringXmlToObject<T>(string xmlString)
        {
            log.Debug("De Serializing xml string in object>>" + xmlString);
            return (T)DeserializeStringXmlToObject(xmlString, typeof(T));
        }

        /// <summary>
        /// This is a utility method for the Deserializing String xml 
        /// to object.
        /// </summary>       
        /// <param name="xmlString">XML string</param>
        /// <returns>
        /// Object returned by deserializing XML string.
        /// </returns>
        public static object DeserializeStringXmlToObject(string xmlString, Type type)
        {

            XmlSerializer ser = new XmlSerializer(type);
            object result;

            using (TextReader reader = new StringReader(xmlString))
            {
                result = ser.Deserialize(reader);
            }
            return result;
        }



        public static string encode(string toEncode)
        {
            string encodedString = "";
            try
            {
                if (toEncode != null)
                {
                    encodedString = System.Convert.ToBase64String(Encoding.UTF8.GetBytes(toEncode));
                }
            }
            catch (Exception e)
            {
                log.Error("ISUtility::encode::" + e);
            }
            return encodedString;
        }

        public static string decode(string encodedData)
        {
            string decodedString = "";
            try
            {
                log.Info("encoded data : " + encodedData);
                if (encodedData != null)
                {
                    byte[] decodedBytes = System.Convert.FromBase64String(encodedData.Replace('"', ' '));
                    decodedString = Encoding.UTF8.GetString(decodedBytes);
                }
            }
            catch (Exception e)
            {
                log.Error("ISUtility::decode::" + e);

            }
            return decodedString;
        }

        public static string[] getXpathValuesArray(string xmlContent, string expression)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xmlContent);
            XmlNode root = doc.DocumentElement;
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);
            XmlNodeList xmlNodeList = root.SelectNodes(expression, nsmgr);
            string[] xpathValuesArray = new string[xmlNodeList.Count];
            for (int index = 0; index < xmlNodeList.Count; index++)
            {
                xpathValuesArray[index] = xmlNodeList.Item(index).InnerText;
            }
            return xpathValuesArray;
        }

        public static string[] getXpathValuesArray(XmlDocument document, string expression)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(document.InnerXml);
            XmlNode root = doc.DocumentElement;
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);
            XmlNodeList xmlNodeList = root.SelectNodes(expression, nsmgr);
            string[] xpathValuesArray = new string[xmlNodeList.Count];
            for (int index = 0; index < xmlNodeList.Count; index++)
            {
                xpathValuesArray[index] = xmlNodeList.Item(index).InnerText;
            }
            return xpathValuesArray;
        }

        public static XmlDocument getDocumentFromRequest(string requestData)
        {
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.LoadXml(requestData);
            return xmlDocument;
        }

        public static void ShowDebugConsole()
        {
            log.Info("Entered into ShowDebugConsole method");
            try
            {
                if (debugForm == null || debugForm.IsDisposed)
                {
                    debugForm = new DebugForm();
                    debugForm.BringToFront();
                    debugForm.AppendText("Logging started");
                    debugForm.ShowDialog();
                }
                else
                {
                    debugForm.BringToFront();
                    debugForm.ShowDialog();
                }
            }
            catch (InvalidOperationException e)
            {
                log.Error("<< ISUtility >> InvalidOperationException occurred " + e.Message);
                debugForm.Dispose();
            }
            catch (Exception e)
            {
                log.Error("<< ISUtility >> Exception occurred " + e.Message);
                debugForm.Dispose();
            }
            log.Info("Exited from ShowDebugConsole method");
        }

        public static void HideDebugWindow()
        {
            if (debugForm != null && !debugForm.IsDisposed)
            {
                debugForm.Close();
            }
        }
        public static void LogToConsole(string message)
        {
            if (debugForm != null && !debugForm.IsDisposed)
            {
                string timestamp = DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss");
                // A closed console has no window handle; then nothing is appended.
                if (debugForm.IsHandleCreated)
                {
                    debugForm.AppendText("\n" + timestamp + " [] " + message);
                }
            }
        }
        public static void DisposeLogViewer()
        {
            if (debugForm != null)
            {
                log.Info("Closing debug log window");
                debugForm.Close();
            }
        }
        /// <summary>
        /// This method is used to un-escape the xml entities i.e. convert '&amp' type sequences 
        /// to '&'
        /// </summary>
        /// <param name="formattedStr"></param>
        /// <returns></returns>
        public static string unescapeXmlEntities(string formattedStr)
        {
            StringBuilder retVal = new StringBuilder(formattedStr.Length);
            int start = 0, end = formattedStr.Length;
            while (start < end)
            {
                char c = formattedStr[start];
                if (c == '&')
                {
                    if (formattedStr.Substring(start).StartsWith("&amp;"))
                    {
                        retVal.Append('&');
                        start += "&amp;".Length;
                    }
                    else if (formattedStr.Substring(start).StartsWith("&apos;"))
                    {
                        retVal.Append('\'');
                        start += "&apos;".Length;
                    }
                    else if (formattedStr.Substring(start).StartsWith("&quot;"))
                    {
                        retVal.Append("\"");
                        start += "&quot;".Length;
                    }
                    else if (formattedStr.Substring(start).StartsWith("&lt;"))
                    {
                        retVal.Append("<");
                        start += "&lt;".Length;
                    }
                    else if (formattedStr.Substring(start).StartsWith("&gt;"))
                    {
                        retVal.Append(">");
                        start += "&gt;".Length;
                    }
                    else
                    {
                        retVal.Append(c);
                        start++;
                    }

                }
                else
                {
                    retVal.Append(c);
                    start++;
                }
            }
            return retVal.ToString();
        }
    }
}
