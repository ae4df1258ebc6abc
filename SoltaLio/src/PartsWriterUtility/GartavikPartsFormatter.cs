/*
 * Formats a parts list into output text using a format template. The output has a header, then one
 * record per part with part number, formatted quantity, description and part type filled in.
 * Separators go between records, and a trailer ends the text. The class specializes
 * AbstractPartsFormatter, overrides the section getters, and leaves record validation as a
 * pass-through. When the caller supplies no VIN value, it adds a default VIN entry for the header.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoltaLio.Domain;
namespace SoltaLio.PartsWriterUtility
{
    class GartavikPartsFormatter : AbstractPartsFormatter
    {
        [System.Runtime.InteropServices.ComVisible(false)]
        public override object formatParts(string partsDataString, string formatTemplateString, string[] specialTokens)
        {

            // All three sections are joined first, so the global token replacement below covers
            // header, records and trailer in one pass.
            string outputString = getHeader(formatTemplateString, specialTokens) + getRecord(partsDataString, formatTemplateString, specialTokens) + getTrailer(formatTemplateString, specialTokens);
            string[] specialTokensArray = getFixedSpecialTokensArray(formatTemplateString);
            if (specialTokensArray.Length != 0)
            {
                // Runs only when the template declares fixed special tokens; an empty array leaves
                // the text as built.
                outputString = replaceTokens(formatTemplateString, outputString, specialTokensArray, isEscapeXml(formatTemplateString));
                outputString = replaceTokens(formatTemplateString, outputString, specialTokensArray, isEscapeXml(formatTemplateString)); // This is required to replace <PageHeader/> or <PageFooter/> tokens
            }
            return outputString;
        }

        public override string getHeader(string formatTemplateString, string[] specialTokensArray)
        {
            // Only the header gets the default VIN entry; records, separator and trailer use the
            // caller's array as given.
            return getTemplateData(formatTemplateString, addDefaultVIN(specialTokensArray), Constants.HEADER);
        }

        public override string getRecord(string partsDataString, string formatTemplateString, string[] specialTokensArray)
        {
            // Read once per call; the same map is passed to the quantity formatter for every part.
            Dictionary<string, string> formattedQtyAttrMap = getGartavikSpecialTokensAttribute(formatTemplateString, Constants.FORMATTED_QTY_TOKEN); ;
            string returnValue = "";
            List<PartInfo> partInfoList = populatePartInfoBean(partsDataString);
            System.Text.StringBuilder fileGartavikPartsDataString = new System.Text.StringBuilder("");
            // The record template is fetched once and copied per part, so the placeholders are
            // replaced in a fresh string each time.
            string record = getTemplateData(formatTemplateString, specialTokensArray, Constants.RECORD_TOKEN);
            for (int i=0; i < partInfoList.Count; i++)
            {

                PartInfo pi = partInfoList.ElementAt(i);
                string tempRecord = "";
                // Each value is formatted against its own token section. A null result becomes an
                // empty string, which removes the placeholder.
                tempRecord += record.Replace("%PartNumber%", FileWritingUtility.getFormat(formatTemplateString, pi.getPartNumber(), Constants.PART_NUMBER_TOKEN) ?? "");

                tempRecord = tempRecord.Replace("%FormattedQty%", FileWritingUtility.getFormattedQtyForGartavik(formatTemplateString, pi.getQty(), formattedQtyAttrMap) ?? "");
                tempRecord = tempRecord.Replace("%Description%", FileWritingUtility.getFormat(formatTemplateString, pi.getDescription(), Constants.DESCRIPTION_TOKEN) ?? "");
                tempRecord = tempRecord.Replace("%PartType%", pi.getPartType() ?? "");
                fileGartavikPartsDataString.Append(tempRecord);
                // Each filled record is formatted once more against the record section before
                // being appended.
                returnValue += FileWritingUtility.getFormat(formatTemplateString, tempRecord, Constants.RECORD_TOKEN);
                // Separators go only between records: three parts give two separators, none after
                // the last.
                if (i+1 < partInfoList.Count)
                {
                    // Percent signs are stripped from the separator text, e.g. "%TAB%" becomes
                    // "TAB", before the name is handed to getCharacterValue.
                    string sepStr = getSeparator(formatTemplateString, specialTokensArray).Replace(Constants.PERCENT, "").Replace(Constants.PERCENT, "");
                    returnValue += FileWritingUtility.getCharacterValue(sepStr);
                }
            }
            return replaceTokens(formatTemplateString, returnValue, specialTokensArray, isEscapeXml(formatTemplateString));
        }

        public override string getSeparator(string formatTemplateString, string[] specialTokensArray)
        {
            return getTemplateData(formatTemplateString, specialTokensArray, Constants.SEPARATOR);
        }

        public override string getTrailer(string formatTemplateString, string[] specialTokensArray)
        {
            return getTemplateData(formatTemplateString, specialTokensArray, Constants.TRAILER_TOKEN);
        }

        #region Private Methods
        /// <summary>
        /// Returns an array with a default VIN entry appended unless some entry containing
        /// VIN_TOKEN followed by COLON_TOKEN has a value. Only the last such entry decides, because
        /// isVin is overwritten on each match. The copy is one slot longer than the input, and the
        /// original array is returned when a VIN value is present.
        /// </summary>
        private string[] addDefaultVIN(string[] specialTokensArray)
        {
            bool isVin = false;
            string[] newSpecialTokensArray = new string[specialTokensArray.Length + 1];
            for (int i = 0; i < specialTokensArray.Length; i++)
            {
                if (specialTokensArray[i].IndexOf(Constants.VIN_TOKEN + Constants.COLON_TOKEN) >= 0)
                {
                    isVin = checkSpecialTokenArrayValueIsAvailable(specialTokensArray[i]);

                }
                newSpecialTokensArray[i] = specialTokensArray[i];
            }
            if (isVin == false)
            {
                // The default entry is VIN_TOKEN, COLON_TOKEN and Constants.SPACE joined, placed
                // in the extra last slot.
                newSpecialTokensArray[specialTokensArray.Length] = Constants.VIN_TOKEN + Constants.COLON_TOKEN + Constants.SPACE;
                return newSpecialTokensArray;
            }
            return specialTokensArray;
        }
        #endregion

        /// <summary>
        /// Performs no check and returns the field value unchanged.
        /// </summary>
        public override string validateRecordWithHeader(string formatTemplateString, string[] specialTokensArray, string recordFldName, string recordFldValue)
        {
            return recordFldValue;
        }
    }
}
