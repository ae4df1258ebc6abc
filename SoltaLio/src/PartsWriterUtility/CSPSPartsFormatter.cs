/*
 * Formats CSPS output on top of GenericPartsFormatter with two changes. The trailer receives a
 * NoOfRecords value that counts the header, the parts and the trailer. Ship-to and carrier codes
 * in a record are written blank when, cut to their AcceptLength, they equal the header's code.
 * formatParts stores the parts XML in a field that getTrailer later reads to count Part nodes, so
 * formatParts must run first on the same instance.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Runtime.InteropServices;
using Microsoft.VisualBasic;

namespace SoltaLio.PartsWriterUtility
{
    [ComVisible(false)]
    class CSPSPartsFormatter : GenericPartsFormatter
    {
        public string getPartsDataString()
        {
            return partsDataString;
        }

        public void setPartsDataString(string partsDataString)
        {
            this.partsDataString = partsDataString;
        }

        /// <summary>
        /// XPaths to each field's AcceptLength inside the Tokens section, one for the record field
        /// and one for the matching header field.
        /// </summary>
        private string shipCodeRecordExpr = "//Tokens/" + Constants.PART_SHIP_TO_CODE_TOKEN + "/Format/AcceptLength";
        private string shipCodeHeaderExpr = "//Tokens/" + Constants.SHIP_TO_CODE_TOKEN + "/Format/AcceptLength";
        private string carrierCodeRecordExpr = "//Tokens/" + Constants.CARRIER_CODE_TOKEN + "/Format/AcceptLength";
        private string carrierCodeHeaderExpr = "//Tokens/" + Constants.CARRIER_TOKEN + "/Format/AcceptLength";

        /// <summary>
        /// Replaced on each formatParts call and read by getTrailer.
        /// </summary>
        private string partsDataString;
        /// <summary>
        /// One call at a time, as the factory shares this instance among requests that run
        /// together, so getTrailer reads this call's parts.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public override object formatParts(string partsDataString, string formatTemplateString, string[] specialTokensArray)
        {
            this.setPartsDataString(partsDataString);
            return base.formatParts(partsDataString, formatTemplateString, specialTokensArray);
        }

        public override string getTrailer(string formatTemplateString, string[] specialTokensArray)
        {
            // Three Part nodes under Parts give 3 + 1 + 1 = 5. If no parts string has been stored
            // yet, getNodeList fails and throws PartsWriterException.
            int totalRecordsCount = GenericPartsFormatter.getNodeList(this.getPartsDataString(), "/Parts/Part").Count + 1/*For the header record*/ + 1; //1 Header, n part records, 1 trailer record
            List<string> specialTokensArrayList = FileWritingUtility.convertStringArrayToArrayList(specialTokensArray);
            // Adds NoOfRecords:5 as one more name:value entry, so the trailer's %NoOfRecords%
            // token can be filled.
            specialTokensArrayList.Add("NoOfRecords:" + totalRecordsCount.ToString());
            return base.getTrailer(formatTemplateString, FileWritingUtility.convertArrayListToStringArray(specialTokensArrayList));
        }

        /**
        * This method overwrites the parent
        * method because we require a truncated
        * ShipCodeValue. Albeit using models and
        * polymorphism would be a better solution,
        * this became the choice because such impl
        * was way too difficult
        */
        public override string validateRecordWithHeader(string formatTemplateString, string[] specialTokensArray, string recordFldName, string recordFldValue)
        {
            // Header ShipToCode ABCDEF with a header AcceptLength of 4 becomes ABCD; a record
            // value ABCDXY with a record AcceptLength of 4 also becomes ABCD, so the field is
            // written blank, while ABZZ would be written as ABZZ. A missing AcceptLength reads as
            // 0, which cuts both values to empty, so the field is always blanked. Other field
            // names return their value unchanged.
            string recordStr = recordFldValue;
            if (recordFldName.Equals(Constants.PART_SHIP_TO_CODE_TOKEN))
            {
                string ShipCodeHeaderValue = FileWritingUtility.getSplTokenValue(specialTokensArray, Constants.SHIP_TO_CODE_TOKEN);
                int icHeaderLength = getFormatAttributeLength(formatTemplateString, shipCodeHeaderExpr);
                int icRecordLength = getFormatAttributeLength(formatTemplateString, shipCodeRecordExpr);
                if (ShipCodeHeaderValue.Length > icHeaderLength)
                {
                    ShipCodeHeaderValue = ShipCodeHeaderValue.Substring(0, icHeaderLength);
                }

                if (recordFldValue.Length > icRecordLength)
                {
                    recordFldValue = recordFldValue.Substring(0, icRecordLength);
                }

                // When the codes differ, the truncated record value is what gets written.
                if (!ShipCodeHeaderValue.Equals(recordFldValue))
                {
                    recordStr = recordFldValue;
                }
                else
                {
                    recordStr = "";
                }
            }

            // The same rule compares a record's CarrierCode with the header's Carrier.
            if (recordFldName.Equals(Constants.CARRIER_CODE_TOKEN))
            {
                string CarrierCodeHeaderValue = FileWritingUtility.getSplTokenValue(specialTokensArray, Constants.CARRIER_TOKEN);
                int icHeaderLength = getFormatAttributeLength(formatTemplateString, carrierCodeHeaderExpr);
                int icRecordLength = getFormatAttributeLength(formatTemplateString, carrierCodeRecordExpr);
                if (CarrierCodeHeaderValue.Length > icHeaderLength)
                {
                    CarrierCodeHeaderValue = CarrierCodeHeaderValue.Substring(0, icHeaderLength);
                }

                if (recordFldValue.Length > icRecordLength)
                {
                    recordFldValue = recordFldValue.Substring(0, icRecordLength);
                }

                if (!CarrierCodeHeaderValue.Equals(recordFldValue))
                {
                    recordStr = recordFldValue;
                }
                else
                {
                    recordStr = "";
                }
            }

            return recordStr;
        }

        /**
        * gets the AcceptLength specified by CSPS Format xml
        * for the sake of header record column widths
        */
        private int getFormatAttributeLength(string formatTemplateString, string expression)
        {
            // If several nodes match, the last one's length wins. A parse error, a missing Tokens
            // section or non-numeric text is written to the console and yields 0, or a value
            // already parsed from an earlier node.
            int icLength = 0;
            try
            {
                string TokensStr = FileWritingUtility.getSubString(formatTemplateString, Constants.TOKENS);
                if (TokensStr.Length > 0)
                {
                    TokensStr = "<Tokens>" + TokensStr + "</Tokens>";
                }
                XmlNodeList tokensNode = GenericPartsFormatter.getNodeList(TokensStr, expression);
                for (int i = 0; i < tokensNode.Count; i++)
                {
                    icLength = int.Parse(tokensNode.Item(i).InnerText);
                }
            }
            catch (Exception e)
            {
                Console.Write(e.Message);
            }
            return icLength;
        }
    }
}
