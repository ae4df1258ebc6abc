/*
 * Produces plain-text output for the generic template. formatParts joins the header, one record
 * for each /Parts/Part element, and the trailer, then fills in the template's fixed special
 * tokens. Header, separator and trailer each come from getTemplateData with a section name.
 * getRecord parses the parts XML, maps each child element name to its trimmed text, and fills
 * %Name% tokens in the record section through replaceTokenNameAndValue. The template string is
 * passed to every call and read again each time. The class keeps no fields, so one cached instance
 * can serve every call.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using System.Xml;

namespace SoltaLio.PartsWriterUtility {
    /// <summary>
    /// GenericPartsFormatter
    /// </summary>

    [ComVisible(false)]
    public class GenericPartsFormatter : AbstractPartsFormatter {
        /// <summary>
        /// 
        /// Overridden getHeader method to return header of formatted formatted
        /// 
        /// </summary>
        /// <param name="formatTemplateString">the XMl string for the Template</param>
        /// <param name="specialTokensArray">the Special Tokens</param>
        /// <returns>Returns header part of formatted output</returns>
        override public string getHeader(string formatTemplateString, string[] specialTokensArray) {
            // The header section comes from the template alone, with the special tokens passed to
            // getTemplateData; no part data takes part in it.
            return getTemplateData(formatTemplateString, specialTokensArray,
                Constants.HEADER);
        }//getHeader

        /// <summary>
        /// 
        /// 
        /// Overridden getRecord method to record part of formatted formatted
        /// 
        /// </summary>
        /// <param name="partsDataString">the data to be used to create formatted formatted</param>
        /// <param name="formatTemplateString">the XMl string for the Template</param>
        /// <param name="specialTokensArray">the Special Tokens</param>
        /// <returns>Returns record part of formatted output</returns>
        override public string getRecord(string partsDataString, string formatTemplateString,
                string[] specialTokensArray) {
            // The record section of the template is read once here and then reused for every part.
            StringBuilder recordBuilder = new StringBuilder("");
            String recordTemplateString = getTemplateData(formatTemplateString, specialTokensArray,
                    Constants.RECORD_TOKEN);
            // The escape flag is read once and applies to every value in every record.
            bool escapeXml = isEscapeXml(formatTemplateString);
            try {
                // A parse or XPath failure, or two children with the same element name in one Part
                // (Dictionary.Add throws on a duplicate key), ends in the catch below. It is
                // rethrown as PartsWriterException carrying only the message.
                XmlNodeList partList = getNodeList(partsDataString, "/Parts/Part");
                XmlNodeList childPartList = null;
                for (int index = 0; index < partList.Count; index++) {
                    childPartList = partList.Item(index).ChildNodes;
                    // Each part gets a new map, so values never carry over from the previous part.
                    // A token in the record section with no matching child element in this part is
                    // not replaced here.
                    Dictionary<string, string> tokenHashMap = new Dictionary<string, string>();
                    for (int childPartIndex = 0; childPartIndex < childPartList.Count; childPartIndex++) {
                        // The element name is the token name. For example, a child <Qty> 5 </Qty>
                        // fills %Qty% with "5", because both the name and the text are trimmed.
                        string recordFldName = childPartList.Item(childPartIndex).Name.Trim();
                        string recordFldValue = childPartList.Item(childPartIndex).InnerText.Trim();

                        // This is a per-formatter hook run on every field before decoding. In this
                        // class it returns the value unchanged.
                        recordFldValue = validateRecordWithHeader(formatTemplateString, specialTokensArray,
                                            recordFldName, recordFldValue);

                        //Replacing Special Characters.
                        recordFldValue = FileWritingUtility.replaceWithSpCharacter(
                                FileWritingUtility.getDeCodeData(recordFldValue));
                        // The value is decoded and special characters are replaced before it is
                        // stored, so getFormat later sees the processed text.
                        tokenHashMap.Add(recordFldName, recordFldValue);
                    }
                    // One filled record is appended per part, in document order.
                    recordBuilder.Append((replaceTokenNameAndValue(tokenHashMap, recordTemplateString,
                                           formatTemplateString, escapeXml)));

                    //Append Separator
                    if ((index + 1) < partList.Count) {
                        // The separator section is fetched from the template on every pass and
                        // passed through getCharacterValue before it is appended.
                        String separator = getSeparator(formatTemplateString, specialTokensArray);
                        recordBuilder.Append(FileWritingUtility.getCharacterValue(separator));
                    }//if
                }//for
            } catch (System.Exception e) {
                throw new PartsWriterException(e.Message);
            }//end of try-catch 
            // The special tokens are applied once more over the whole joined body, using the
            // template's escape flag.
            return replaceTokens(formatTemplateString, recordBuilder.ToString(), specialTokensArray, isEscapeXml(formatTemplateString));
        }//getRecord

        /// <summary>
        /// 
        /// Overridden getSeparator method to return separator
        /// 
        /// </summary>
        /// <param name="formatTemplateString">the XMl string for the Template</param>
        /// <param name="specialTokensArray">the Special Tokens</param>		
        /// <returns>Returns separator part of formatted output</returns>
        override public string getSeparator(string formatTemplateString, string[] specialTokensArray) {
            return getTemplateData(formatTemplateString, specialTokensArray,
                Constants.SEPARATOR);
        }//getSeparator

        /// <summary>
        /// 
        /// Overridden getTrailer method to return trailer part of formatted output
        /// 
        /// </summary>
        /// <param name="formatTemplateString">the XMl string for the Template</param>
        /// <param name="specialTokensArray">the Special Tokens</param>	
        /// <returns>Returns trailer part of formatted output</returns>
        override public string getTrailer(string formatTemplateString, string[] specialTokensArray) {
            return getTemplateData(formatTemplateString, specialTokensArray,
                Constants.TRAILER_TOKEN);
        }//getTrailer

        /// <summary>
        /// 
        /// implements IPartsFormatter interface
        /// 
        /// </summary>
        /// <param name="partsDataString">the data to be used to create formatted formatted</param>
        /// <param name="formatTemplateString">the XMl string for the Template</param>
        /// <param name="specialTokensArray">the Special Tokens</param>	
        /// <returns>Returns formatted formatted string</returns>
        override public Object formatParts(string partsDataString, string formatTemplateString,
                string[] specialTokensArray) {
            // The sections are joined in the fixed order header, records, trailer before any
            // whole-output replacement.
            String strFormattedPartString = (getHeader(formatTemplateString, specialTokensArray)
                    + getRecord(partsDataString, formatTemplateString, specialTokensArray)
                    + getTrailer(formatTemplateString, specialTokensArray));
            // The fixed tokens are named by the template itself. When it lists none, the joined
            // string is returned without a further pass.
            string[] fixedSpecialTokensArray = getFixedSpecialTokensArray(formatTemplateString);
            if (fixedSpecialTokensArray.Length != 0) {
                strFormattedPartString = replaceTokens(formatTemplateString, strFormattedPartString,
                                            fixedSpecialTokensArray, isEscapeXml(formatTemplateString));
                strFormattedPartString = replaceTokens(formatTemplateString, strFormattedPartString,
                                            fixedSpecialTokensArray, isEscapeXml(formatTemplateString));
            }
            return strFormattedPartString;
        }//formatParts

        /// <summary>
        /// 
        /// Returns node list from the templateData
        /// 
        /// </summary>
        /// <param name="templateData">Template string</param>
        /// <param name="expression">expression to evaluate</param>	
        /// <returns>Returns XmlNodeList</returns>
        public static XmlNodeList getNodeList(string templateData, string expression) {
            // The whole string is parsed on every call. The expression is evaluated from the
            // document element, and the namespace manager has no added prefixes, so the expression
            // can only use unprefixed names.
            XmlNodeList partList = null;
            try {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(templateData);
                XmlNode root = xmlDoc.DocumentElement;
                XmlNamespaceManager nsmgr = new XmlNamespaceManager(xmlDoc.NameTable);
                partList = root.SelectNodes(expression, nsmgr);
            } catch (System.Exception e) {
                // Any load or selection failure is rethrown as PartsWriterException with the
                // original message only.
                throw new PartsWriterException(e.Message);
            }
            return partList;
        }//getNodeList

        /// <summary>
        /// 
        /// Validates record with header
        /// 
        /// </summary>
        /// <param name="formatTemplateString">the XMl string for the Template</param>
        /// <param name="specialTokensArray">the Special Tokens</param>
        /// <param name="recordFldName">record field name</param>
        /// <param name="recordFldValue">record field value</param>
        /// <returns>Returns validates record string</returns>
        public override string validateRecordWithHeader(string formatTemplateString, string[] specialTokensArray,
                        string recordFldName, string recordFldValue) {
            // The generic format checks nothing against the header and returns the value as given.
            return recordFldValue;
        }//validateRecordWithHeader

        /// <summary>
        /// 
        /// Replaces token name and value in record template
        /// 
        /// </summary>
        /// <param name="tokenHashMap">the tokenHashMap to hold record template token and its corresponding value</param>
        /// <param name="recordTemplate">the XMl string for the Template</param>
        /// <param name="formatTemplateString">the XMl string for the Template</param>
        /// <param name="escapeXml">the flag to make replaced string xml compliant</param>
        /// <returns>Returns replaced token and value string</returns>
        static string replaceTokenNameAndValue(Dictionary<string, string> tokenHashMap, string recordTemplate,
                string formatTemplateString, bool escapeXml) {
            // Each map entry replaces every %Key% occurrence in the record section; a key with no
            // such token changes nothing. When escaping is on, the value is escaped before
            // getFormat sees it. A null result from getFormat becomes an empty string, so the
            // token is removed rather than left in place.
            String recordValue = recordTemplate;
            foreach (KeyValuePair<string, string> entry in tokenHashMap) {
                //now lets check formatting
                try {
                    if (escapeXml) {
                        recordValue = recordValue.Replace(Constants.PERCENT + entry.Key.ToString() + Constants.PERCENT,
                            FileWritingUtility.getFormat(formatTemplateString,
                                FileWritingUtility.escapeXmlEntities(
                                        entry.Value.ToString()),
                                        entry.Key.ToString()) ?? "");
                    } else {
                        recordValue = recordValue.Replace(Constants.PERCENT + entry.Key.ToString() + Constants.PERCENT,
                            FileWritingUtility.getFormat(formatTemplateString,
                                        entry.Value.ToString(),
                                        entry.Key.ToString()) ?? "");
                    }//if-else
                } catch (PartsWriterException pe) {
                    // A formatting failure for any one field stops the whole record and is
                    // rethrown with its message.
                    throw new PartsWriterException(pe.Message);
                }//end of try-catch 
            }//for
            return recordValue;
        }//replaceTokenNameAndValue
    }
}
