/*
 * Turns an XML parts list into one or more formatted messages. getRecords loads the /Parts/Part
 * elements, fills the record template once per part and returns one string per part, with the
 * separator appended to every part but the last. formatParts slices that list into chunks of
 * MAX_RECORD_SIZE records and wraps each chunk in header, body and trailer. It then runs token
 * replacement and stamps a first, middle or last sequence value on each chunk. getRecord is an
 * all-in-one variant that returns every part in a single string after the body. Field values pass
 * through replaceWithSpCharacter, escapeXmlEntities and getFormat before they enter the template.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Runtime.InteropServices;

namespace SoltaLio.PartsWriterUtility
{
    /// <summary>
    /// Keeps no fields of its own, so every method works only from its arguments plus the base
    /// class helpers getTemplateData, replaceTokens and isEscapeXml.
    /// </summary>
    [ComVisible(false)]
    class EPartsFormatter : AbstractPartsFormatter, IEPartsFormatter
    {
        #region Methods
        /// <summary>
        /// Returns one array element per output message. With no Part elements recordCount is 0,
        /// fileCount stays 0 and an empty array comes back.
        /// </summary>
        public override object formatParts(string partsDataString, string formatTemplateString, string[] specialTokens)
        {
            // Fixed special tokens are read from the template itself, unlike specialTokens, which
            // the caller supplies. They are used only in the later replacement passes.
            String[] filteredSpecialTokens = getFixedSpecialTokensArray(formatTemplateString);

            LinkedList<String> recordList = getRecords(partsDataString, formatTemplateString, specialTokens);
            
            int recordCount = recordList.Count;

            // MAX_RECORD_SIZE must parse to a positive integer, since zero makes the division
            // below throw. This parse, the division and getRecords all run before the try block,
            // so their exceptions reach the caller unwrapped.
            int recPerFile = int.Parse(FileWritingUtility.getTokenValue(formatTemplateString, Constants.MAX_RECORD_SIZE));

            // This is ceiling division. For 7 records at 3 per file, 7 / 3 gives 2, and the
            // remainder of 1 raises it to 3 files.
            int fileCount = recordCount / recPerFile;

            if (recordCount % recPerFile != 0)
            {
                fileCount++;
            }

            String[] formattedParts = new String[fileCount];

            try
            {
                for (int i = 0; i < fileCount; i++)
                {
                    int startIndex = i * recPerFile;
                    int endIndex = startIndex + recPerFile;

                    // For 7 records at 3 per file, the slices are [0,3), [3,6) and [6,7). endIndex
                    // is clamped, so only the last slice can be short.
                    if (endIndex > recordCount)
                    {
                        endIndex = recordCount;
                    }

                    String records = "";
                    for (int j = startIndex; j < endIndex; j++)
                    {
                        // Each record already ends with its separator (except the last part
                        // overall), so the slice is joined with nothing added.
                        records = records + recordList.ElementAt(j);
                    }

                    // repFactor is the number of records in this slice (3, 3 and then 1 in the
                    // example). It reaches only the body through the rebuilt token array, while
                    // header and trailer still receive the caller's specialTokens.
                    int repFactor = endIndex - startIndex;

                    String[] specTokens = getRepFactorSpecialToken(specialTokens, repFactor);

                    // The message is assembled as header, body, this slice's records and trailer,
                    // so the replacement passes below see the whole message at once.
                    String formattedData = getHeader(formatTemplateString, specialTokens)
                            + getBody(formatTemplateString, specTokens)
                            + records
                            + getTrailer(formatTemplateString, specialTokens);

                    formattedData = replaceTokens(formatTemplateString, formattedData, specialTokens,
                            isEscapeXml(formatTemplateString));

                    // This step is skipped when the template yields no fixed tokens. Otherwise the
                    // same replacement runs twice with identical arguments.
                    if (filteredSpecialTokens.Length > 0)
                    {
                        formattedData = replaceTokens(formatTemplateString, formattedData, filteredSpecialTokens,
                                isEscapeXml(formatTemplateString));

                        formattedData = replaceTokens(formatTemplateString, formattedData, filteredSpecialTokens,
                                isEscapeXml(formatTemplateString));
                    }


                    // The first message gets the MLT value, messages strictly between first and
                    // last get CNT, and the final one gets LST. A single message (fileCount 1)
                    // takes only the first branch and is marked MLT. With two messages the marks
                    // are MLT then LST.
                    if (i == 0)
                    {
                        formattedData = formattedData.Replace(Constants.MESSAGE_SEQUENCE_NUMBER,
                                FileWritingUtility.getFormat(formatTemplateString, Constants.MLT,
                                        Constants.MESSAGE_SEQUENCE_TOKEN));
                    }
                    else if (i > 0 && i <= fileCount - 2)
                    {
                        formattedData = formattedData.Replace(Constants.MESSAGE_SEQUENCE_NUMBER,
                                FileWritingUtility.getFormat(formatTemplateString, Constants.CNT,
                                        Constants.MESSAGE_SEQUENCE_TOKEN));
                    }
                    else if (i > 0 && i == fileCount - 1)
                    {
                        formattedData = formattedData.Replace(Constants.MESSAGE_SEQUENCE_NUMBER,
                                FileWritingUtility.getFormat(formatTemplateString, Constants.LST,
                                        Constants.MESSAGE_SEQUENCE_TOKEN));
                    }
                    formattedParts[i] = formattedData;
                }
            }
            catch (Exception e)
            {
                // Any failure inside the loop is rethrown as PartsWriterException carrying only
                // the original message text.
                throw new PartsWriterException(e.Message);
            }

            return formattedParts;
        }

        public string getBody(string formatTemplateString, string[] specialTokensArray)
        {
            return getTemplateData(formatTemplateString, specialTokensArray, Constants.BODY_TOKEN);
        }

        public override string getHeader(string formatTemplateString, string[] specialTokensArray)
        {
            return getTemplateData(formatTemplateString, specialTokensArray, Constants.HEADER);

        }

        /// <summary>
        /// Unlike getRecords, this method collects all parts into one buffer and puts the body
        /// template in front of it. It then runs replaceTokens on the whole result, so the caller
        /// gets one finished block instead of a list.
        /// </summary>
        public override string getRecord(string partsDataString, string formatTemplateString, string[] specialTokensArray)
        {
            StringBuilder recordBuilder = new StringBuilder("");

            //get the record tokens data
            string recordTemplate = getTemplateData(formatTemplateString, specialTokensArray, Constants.RECORD_TOKEN);

            try
            {
                string partPath = "/Parts/Part";

                XmlDocument xmlDoc = new XmlDocument();
                // With the resolver cleared, loading fetches no external DTD or entity. Malformed
                // XML throws XmlException, which the catch below turns into PartsWriterException.
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(partsDataString);
                XmlNode rootNode = xmlDoc.DocumentElement;

                XmlNamespaceManager xmlnsManager = new XmlNamespaceManager(xmlDoc.NameTable);
                // The path is absolute, so only Part elements directly under a root named Parts
                // are used. Any other root gives an empty list and no records.
                XmlNodeList partsNodeList = rootNode.SelectNodes(partPath, xmlnsManager);
                XmlNodeList childNodeList = null;

                for (int x = 0; x < partsNodeList.Count; x++)
                {
                    childNodeList = partsNodeList.Item(x).ChildNodes;

                    // Each child element of a Part becomes a pair keyed by its tag name. Two
                    // children with the same name make Add throw, which ends the whole call.
                    Dictionary<string, string> tokenHashMap = new Dictionary<string, string>();
                    for (int y = 0; y < childNodeList.Count; y++)
                    {
                        string fldName = childNodeList.Item(y).Name.Trim();
                        string fldValue = childNodeList.Item(y).InnerText.Trim();

                        // PERCENT signs inside the data become character code 16, so a value
                        // cannot form a PERCENT-delimited token that a later replacement would act
                        // on.
                        fldValue = FileWritingUtility.replaceWithSpCharacter(fldValue);
                        tokenHashMap.Add(fldName, fldValue);
                    }

                    recordBuilder.Append(replaceTokenNameAndValue(tokenHashMap, recordTemplate, formatTemplateString));

                    // The separator is added after every part except the last, so N parts get N−1
                    // separators.
                    if (x + 1 < partsNodeList.Count)
                    {
                        // Removing the PERCENT delimiters leaves the bare name, which
                        // getCharacterValue can match against its token names to return the actual
                        // character.
                        string separator = getSeparator(formatTemplateString, specialTokensArray)
                                .Replace(Constants.PERCENT, "").Replace(Constants.PERCENT, "");

                        recordBuilder.Append(FileWritingUtility.getCharacterValue(separator));

                    }
                }
            }
            catch (Exception e)
            {
                throw new PartsWriterException(e.Message);
            }

            // The body template goes in front of the collected records, then special tokens are
            // replaced across both.
            string formattedRecords = getTemplateData(formatTemplateString, specialTokensArray, Constants.BODY_TOKEN);

            formattedRecords = formattedRecords + recordBuilder.ToString();

            formattedRecords = replaceTokens(formatTemplateString, formattedRecords, specialTokensArray,
                    isEscapeXml(formatTemplateString));

            return formattedRecords;
        }

        /// <summary>
        /// Returns one entry per Part in document order, each already carrying its trailing
        /// separator. This method has no try block, so XML errors and duplicate-field errors reach
        /// the caller as their original exception types.
        /// </summary>
        public LinkedList<string> getRecords(string partsDataString, string formatTemplateString, string[] specialTokensArray)
        {
            string formattedRecord = "";
            LinkedList<String> recordsList = new LinkedList<String>();

            //get the record tokens data
            string recordTemplate = getTemplateData(formatTemplateString, specialTokensArray, Constants.RECORD_TOKEN);

            string partPath = "/Parts/Part";

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(partsDataString);
            XmlNode rootNode = xmlDoc.DocumentElement;

            XmlNamespaceManager xmlnsManager = new XmlNamespaceManager(xmlDoc.NameTable);
            XmlNodeList partsNodeList = rootNode.SelectNodes(partPath, xmlnsManager);
            XmlNodeList childNodeList = null;

            for (int x = 0; x < partsNodeList.Count; x++)
            {
                childNodeList = partsNodeList.Item(x).ChildNodes;

                Dictionary<string, string> tokenHashMap = new Dictionary<string, string>();
                for (int y = 0; y < childNodeList.Count; y++)
                {
                    string fldName = childNodeList.Item(y).Name.Trim();
                    string fldValue = childNodeList.Item(y).InnerText.Trim();

                    fldValue = FileWritingUtility.replaceWithSpCharacter(fldValue);
                    tokenHashMap.Add(fldName, fldValue);
                }

                // Each part is formatted on its own from the same record template, so token values
                // never leak from one part to the next.
                formattedRecord = replaceTokenNameAndValue(tokenHashMap, recordTemplate, formatTemplateString);

                if (x + 1 < partsNodeList.Count)
                {
                    string separator = getSeparator(formatTemplateString, specialTokensArray)
                            .Replace(Constants.PERCENT, "").Replace(Constants.PERCENT, "");

                    formattedRecord += FileWritingUtility.getCharacterValue(separator);

                }
                recordsList.AddLast(formattedRecord);
            }

            return recordsList;
        }

        public override string getSeparator(string formatTemplateString, string[] specialTokensArray)
        {
            return getTemplateData(formatTemplateString, specialTokensArray, Constants.SEPARATOR);
        }

        public override string getTrailer(string formatTemplateString, string[] specialTokensArray)
        {
            return getTemplateData(formatTemplateString, specialTokensArray, Constants.TRAILER_TOKEN);
        }

        /// <summary>
        /// Substitutes each field into the record template. The token PERCENT+name+PERCENT is
        /// replaced by the field value, first XML-escaped and then truncated, padded and aligned by
        /// getFormat using that field's settings in the template. Template tokens with no matching
        /// field stay in place, and fields with no token in the template are ignored.
        /// </summary>
        private static String replaceTokenNameAndValue(Dictionary<String, String> tokenHashMap, String recordTemplate,
                string formatTemplateString)
        {

            String replaceUtil = recordTemplate;
            foreach (KeyValuePair<string, string> hashItem in tokenHashMap)
            {

                try
                {
                    replaceUtil = replaceUtil.Replace(Constants.PERCENT + hashItem.Key.ToString() + Constants.PERCENT,
                            FileWritingUtility.getFormat(formatTemplateString,
                                    FileWritingUtility.escapeXmlEntities(hashItem.Value.ToString()),
                                    hashItem.Key.ToString()) ?? "");

                }
                catch (PartsWriterException ex)
                {
                    // A PartsWriterException for one field stops the whole record and is rethrown
                    // with its message.
                    throw new PartsWriterException(ex.Message);

                }

            }

            return replaceUtil;
        }

        /// <summary>
        /// Rebuilds the caller's key:value list with BODY_REPETITION_FACTOR set to repFactor unless
        /// that key is already in the map. Entries that do not split into exactly two parts (for
        /// example a value containing its own colon) are dropped, and for a duplicate key the first
        /// occurrence wins.
        /// </summary>
        private String[] getRepFactorSpecialToken(string[] specialTokens, int repFactor)
        {
            Dictionary<String, String> specialTokenMap = new Dictionary<String, String>();
            string key = "";
            string value = "";


            for (int index = 0; index < specialTokens.Length; index++)
            {
                String[] splTokenArray = specialTokens[index].Split(new char[] { ':' });
                if (splTokenArray != null && splTokenArray.Length == 2)
                {
                    key = splTokenArray[0];
                    value = splTokenArray[1];
                    if (!specialTokenMap.ContainsKey(key))
                    {
                        specialTokenMap.Add(key, value);
                    }
                }
            }
            // The factor is added after every caller entry has been read, so a caller-supplied
            // factor wins wherever it stands, and an empty input array still gets one. Example:
            // ["A:1","B:2"] with repFactor 3 gives entries A, B and BODY_REPETITION_FACTOR.
            if (!specialTokenMap.ContainsKey(Constants.BODY_REPETITION_FACTOR))
            {
                specialTokenMap.Add(Constants.BODY_REPETITION_FACTOR,
                        repFactor.ToString());
            }

            int i = 0;
            String[] specTokens = new String[specialTokenMap.Count];
            foreach (KeyValuePair<string, string> hashItem in specialTokenMap)
            {
                // Each entry is rejoined with COLON_TOKEN in the dictionary's enumeration order.
                specTokens[i] = hashItem.Key + Constants.COLON_TOKEN + hashItem.Value;
                i++;
            }

            return specTokens;
        }

        /// <summary>
        /// Accepts every record field as it is: the value comes back unchanged and the other
        /// arguments are not consulted.
        /// </summary>
        public override string validateRecordWithHeader(string formatTemplateString, string[] specialTokensArray,
            string recordFldName, string recordFldValue)
        {
            return recordFldValue;
        }

        #endregion
    }
}
