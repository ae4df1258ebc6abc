/*
 * Builds XML output for a template. formatParts concatenates three sections: an XML header with
 * date and time tokens filled in, one record per part with part number, description, quantity and
 * part type substituted, and an end section. It then applies the caller's special tokens and the
 * template's fixed tokens to the whole text. All three sections are read from the template through
 * XMLHelper, using the template's encoding value. The parts data is parsed twice, once for the
 * records and once for the end section, through the inherited populatePartInfoBean. Separator and
 * trailer play no part, so records are joined with nothing between them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
namespace SoltaLio.PartsWriterUtility {
    /// <summary>
    /// GenericXMLPartsFormatter
    /// </summary>
    [ComVisible(false)]
    class GenericXMLPartsFormatter : AbstractPartsFormatter {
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
            // The sections are built in header, record, end order and joined before any
            // special-token replacement, so a special token in any section is replaced in the same
            // pass.
            string headerStr = getHeader(formatTemplateString, specialTokensArray);
            string recordStr = getRecord(partsDataString, formatTemplateString, specialTokensArray);
            string endStr = getEnd(partsDataString, formatTemplateString);
            string replacedString = getFormatToken(formatTemplateString, headerStr + recordStr + endStr,
                                                specialTokensArray);
            // The fixed tokens are named by the template; when it lists none, the text after the
            // special-token pass is returned.
            string[] fixedSpecialTokensArray = getFixedSpecialTokensArray(formatTemplateString);
            if (fixedSpecialTokensArray.Length != 0) {
                replacedString = replaceTokens(formatTemplateString, replacedString,
                                    fixedSpecialTokensArray, isEscapeXml(formatTemplateString));
                replacedString = replaceTokens(formatTemplateString, replacedString,
                                            fixedSpecialTokensArray, isEscapeXml(formatTemplateString));
            }//if
            return replacedString;
        }//formatParts

        /// <summary> Returns a String containing the header of the template.
        ///
        /// </summary>
        /// <param name="formatTemplateString">the xml string containing the template</param>
        /// <param name="specialTokensArray">the array containing the special tokens</param>
        /// <returns>returns the xml header</returns>		
        public override string getHeader(string formatTemplateString, string[] specialTokensArray) {

            // The invariant culture's calendar is Gregorian, so the year, month and day are those
            // of the Gregorian date whatever the machine's culture is.
            Calendar cal = System.Globalization.CultureInfo.InvariantCulture.Calendar;
            string headerStr = XMLHelper.parseStringXmlFormat(formatTemplateString,
                    Constants.XML_HEADER_TOKEN, getUTFCodeValue(formatTemplateString));

            // The clock is read once, so all six tokens describe the same instant. Values are
            // local time and not zero-padded: at 9:05:07 the hour, minute and second tokens get
            // "9", "5" and "7".
            DateTime now = DateTime.SpecifyKind(
                                DateTime.Now,
                                DateTimeKind.Local
                            );

            headerStr = headerStr.Replace(Constants.PERCENT + Constants.YEAR + Constants.PERCENT, cal.GetYear(now).ToString());
            headerStr = headerStr.Replace(Constants.PERCENT + Constants.MONTH + Constants.PERCENT, cal.GetMonth(now).ToString());
            headerStr = headerStr.Replace(Constants.PERCENT + Constants.DAY + Constants.PERCENT, cal.GetDayOfMonth(now).ToString());
            headerStr = headerStr.Replace(Constants.PERCENT + Constants.HOUR + Constants.PERCENT, cal.GetHour(now).ToString());
            headerStr = headerStr.Replace(Constants.PERCENT + Constants.MINUTE + Constants.PERCENT, cal.GetMinute(now).ToString());
            headerStr = headerStr.Replace(Constants.PERCENT + Constants.SECOND + Constants.PERCENT, cal.GetSecond(now).ToString());

            //parse the date time format if present in the template
            headerStr = replaceDateTimeTokens(headerStr, formatTemplateString);
            // Any %s left after the date and time formats are applied is removed from the header.
            headerStr = headerStr.Replace("%s", "");
            return headerStr;
        }//getHeader


        /// <summary> Returns a String containing the formatted records based on the template.
        /// The records are appended.
        /// </summary>
        /// <param name="partsDataString">the data to be used to create formatted data</param>
        /// <param name="formatTemplateString">the xml string containing the tempalte</param>
        /// <param name="specialTokensArray">the array contining the special Tokens</param>
        /// <returns>Returns the record</returns>
        public override string getRecord(string partsDataString, string formatTemplateString,
                string[] specialTokensArray) {

            // Parts come from the inherited populatePartInfoBean. Weight and return code are never
            // substituted into records.
            List<PartInfo> partsList = populatePartInfoBean(partsDataString);
            StringBuilder recordStrBuilder = new StringBuilder("");
            Boolean escapeXml = isEscapeXml(formatTemplateString);
            // The record section is read once; each part gets its own copy through Replace, which
            // returns a new string and leaves recordStr unchanged.
            string recordStr = XMLHelper.parseStringXmlFormat(formatTemplateString, Constants.XML_RECORD_TOKEN,
                        getUTFCodeValue(formatTemplateString));
            for (int i = 0; i < partsList.Count; i++) {
                PartInfo partInfo = partsList.ElementAt(i);
                string replacedRecord = "";
                // With escaping on, each value is escaped before it is placed. In both branches a
                // null value becomes an empty string, so the token is removed. Tokens other than
                // these four stay for the later special-token passes.
                if (escapeXml) {

                    replacedRecord = recordStr.Replace(Constants.PERCENT + Constants.PART_NUMBER_TOKEN + Constants.PERCENT,
                            FileWritingUtility.escapeXmlEntities(partInfo.getPartNumber()) ?? "");
                    replacedRecord = replacedRecord.Replace(Constants.PERCENT + Constants.DESCRIPTION_TOKEN + Constants.PERCENT,
                            FileWritingUtility.escapeXmlEntities(partInfo.getDescription()) ?? "");
                    replacedRecord = replacedRecord.Replace(Constants.PERCENT + Constants.QTY_TOKEN + Constants.PERCENT,
                            FileWritingUtility.escapeXmlEntities(partInfo.getQty()) ?? "");
                    replacedRecord = replacedRecord.Replace(Constants.PERCENT + Constants.PART_TYPE_TOKEN + Constants.PERCENT,
                            FileWritingUtility.escapeXmlEntities(partInfo.getPartType()) ?? "");
                    recordStrBuilder.Append(replacedRecord);
                } else {
                    replacedRecord = recordStr.Replace(Constants.PERCENT + Constants.PART_NUMBER_TOKEN + Constants.PERCENT,
                            partInfo.getPartNumber() ?? "");
                    replacedRecord = replacedRecord.Replace(Constants.PERCENT + Constants.DESCRIPTION_TOKEN + Constants.PERCENT,
                            partInfo.getDescription() ?? "");
                    replacedRecord = replacedRecord.Replace(Constants.PERCENT + Constants.QTY_TOKEN + Constants.PERCENT,
                            partInfo.getQty() ?? "");
                    replacedRecord = replacedRecord.Replace(Constants.PERCENT + Constants.PART_TYPE_TOKEN + Constants.PERCENT,
                            partInfo.getPartType() ?? "");
                    recordStrBuilder.Append(replacedRecord);
                }

            }//for
            // The result is an empty string when there are no parts.
            return recordStrBuilder.ToString();
        }//getRecord

        /// <summary> Not implemented
        /// </summary>        
        public override string getSeparator(string formatTemplateString, string[] specialTokensArray) {
            // formatParts in this class never calls getSeparator or getTrailer; callers that do
            // get null.
            return null;
        }//getSeparator

        /// <summary> Not implemented
        /// </summary>
        public override string getTrailer(string formatTemplateString, string[] specialTokensArray) {
            return null;
        }//getTrailer

        /// <summary> Returns a String containing the End part of the format template.
        /// </summary>
        /// <param name="partsDataString">the data to be used to create formatted data</param>
        /// <param name="formatTemplateString">the xml string containing the template</param>
        /// <returns>Returns the end part of the formatted string</returns>		
        public string getEnd(string partsDataString, string formatTemplateString) {
            // The end section uses the same encoding value as the other sections. Its part tokens
            // are written as literal strings rather than the Constants used in getRecord. With no
            // parts, the loop never runs and these tokens stay for the later passes.
            string endStr = XMLHelper.parseStringXmlFormat(formatTemplateString, Constants.XML_END_TEMPLATE_TOKEN,
                                getUTFCodeValue(formatTemplateString));

            List<PartInfo> partsList = populatePartInfoBean(partsDataString);
            for (int i = 0; i < partsList.Count; i++) {
                PartInfo partInfo = partsList.ElementAt(0);
                endStr = endStr.Replace("%PartNumber%", partInfo.getPartNumber());
                endStr = endStr.Replace("%Qty%", partInfo.getQty());
                endStr = endStr.Replace("%Description%", partInfo.getDescription());
            }//for
            return endStr;
        }//getEnd

        /// <summary> Returns UTF code value from XML File. If not found default "UTF-8" is 
        ///					returned
        ///</summary>
        /// <param name="formatTemplateString">the xml string containing the template</param>
        ///<returns>Returns string containing UTF code</returns>
        public string getUTFCodeValue(string formatTemplateString) {
            // The encoding value that XMLHelper uses for every section is taken from the
            // template's encode token.
            return FileWritingUtility.getEnCodeValue(formatTemplateString, Constants.ENCODE_TOKEN);
        }//getUTFCodeValue

        /// <summary> the method replaces the special tokens in the given string</summary>
        /// <param name="replaceString">the string in which the tokens will be replaced</param>
        /// <param name="formatTemplateString">the xml string containing the template </param>
        /// <returns>Returns the replaced string containing the part data</returns>
        public string getFormatToken(string formatTemplateString, string replaceString, string[] specialTokensArray) {
            // The caller's special tokens are applied with the template's own escape flag.
            return replaceTokens(formatTemplateString, replaceString, specialTokensArray,
                        isEscapeXml(formatTemplateString));
        }//getFormatToken

        /// <summary> Validate the data with the allowed tokens</summary>
        /// <param name="formatTemplateString">the Template data</param>
        /// <param name="recordFldName">the record name </param>
        /// <param name="recordFldValue">the record value</param>
        /// <returns>Returns string containing validate record</returns>
        public override string validateRecordWithHeader(string formatTemplateString, string[] specialTokensArray, 
                        string recordFldName, string recordFldValue) {
            // The XML format checks nothing against the header and returns the value as given.
            return recordFldValue;
        }//validateRecordWithHeader
    }
}
