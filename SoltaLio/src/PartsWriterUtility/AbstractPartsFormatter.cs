/*
 * Base class for parts formatters that build output text by substituting values into a format
 * template. A template section is pulled out by element name. Its control tokens such as %CR% and
 * %TAB%, its %0x..% hex codes and its &#x..; entities become characters. Each %name% is then
 * replaced by the value from a name:value special-token entry, and finally each DateTime
 * definition's key is replaced by the current local time. The XML helpers parse with DTDs
 * prohibited and rethrow any failure as PartsWriterException. Subclasses supply the header,
 * record, trailer, separator and whole-output methods.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Runtime.InteropServices;
using Microsoft.VisualBasic;
using System.Resources;
using System.Text.RegularExpressions;

namespace SoltaLio.PartsWriterUtility
{
    [ComVisible(false)]
    public abstract class AbstractPartsFormatter : IPartsFormatter
    {
        /// <summary>
        /// Subclasses build each output piece from the template; every special-token array in this
        /// class holds strings of the form name:value.
        /// </summary>
        public abstract string getHeader(string formatTemplateString, string[] specialTokensArray);

        public abstract string getRecord(string partsDataString, string formatTemplateString, string[] specialTokensArray);

        public abstract string getTrailer(string formatTemplateString, string[] specialTokensArray);

        public abstract string getSeparator(string formatTemplateString, string[] specialTokensArray);

        public abstract object formatParts(string partsDataString, string formatTemplateString, string[] specialTokens);

        /// <summary>
        /// Given one record field's name and value, returns the text to write for it; the CSPS
        /// override returns an empty string when the value repeats the header's code.
        /// </summary>
        public abstract string validateRecordWithHeader(string formatTemplateString, string[] specialTokensArray, string recordFldName, string recordFldValue);

        /// <summary>
        /// This method replaces the Special Tokens in the template depecting tokens,  with values provided for them in the
        /// Special tokens array
        /// This method receives the template string, Special Tokens String, partnumbers string and the
        /// </summary>
        /// <param name="formatTemplateString"></param>
        /// <param name="template"></param>
        /// <param name="specialTokensArray"></param>
        /// <param name="escapeXml"></param>
        /// <returns></returns>
        public string replaceTokens_old(string formatTemplateString, string template, string[] specialTokensArray, bool escapeXml)
        {

            // Unlike replaceTokens, this splits each entry on every colon and handles neither
            // %ESCAPE% nor &#x..; entities; hex codes are decoded before any value is inserted, so
            // codes inside values are left as text by replaceHexCodes.
            string tokenValue = "";
            string toReplace = "";
            string templateString = template;

            //append the special Char Tokens as-is.
            templateString = templateString.Replace(CR_TOKEN, "\r");
            templateString = templateString.Replace(LF_TOKEN, "\n");
            templateString = templateString.Replace(TAB_TOKEN, "\t");
            templateString = templateString.Replace(SPACE_TOKEN, "\u0020");
            templateString = templateString.Replace(NULL_TOKEN, "\0");

            templateString = replaceHexCodes(templateString);

            for (int nodeCtr = 0; nodeCtr < specialTokensArray.Length; nodeCtr++)
            {
                tokenValue = "";

                // VIN:123 gives two parts and takes the first branch, while Time:10:30 gives three
                // parts and takes the joining branch.
                string[] tokens = specialTokensArray[nodeCtr].Split(':');

                if (tokens != null && tokens.Length == 2)
                {
                    toReplace = Constants.PERCENT + tokens[0] + Constants.PERCENT;
                    tokenValue = tokens[1];
                    if (toReplace != null && tokenValue != null)
                    {
                        if (escapeXml)
                        {
                            tokenValue = FileWritingUtility.escapeXmlEntities(tokenValue);
                        }
                        tokenValue = FileWritingUtility.getCharacterValue(tokenValue);
                        templateString = templateString.Replace(toReplace, FileWritingUtility.getFormat(formatTemplateString, tokenValue, tokens[0]));
                    }
                }
                else if (tokens != null && tokens.Length > 2)
                {
                    toReplace = Constants.PERCENT + tokens[0] + Constants.PERCENT;
                    // The value is the later parts, each trimmed, joined with their colons
                    // dropped, so Time:10: 30 becomes 1030; this branch does not call
                    // getCharacterValue.
                    for (int partCtr = 1; partCtr < tokens.Length; partCtr++)
                    {
                        tokenValue += tokens[partCtr].Trim();
                    }
                    if (toReplace != null && tokenValue != null)
                    {
                        if (escapeXml)
                        {
                            tokenValue = FileWritingUtility.escapeXmlEntities(tokenValue);
                        }
                        templateString = templateString.Replace(toReplace, FileWritingUtility.getFormat(formatTemplateString, tokenValue, tokens[0]));
                    }
                }
                else if (tokenValue.Length == 0 && tokens != null && tokens.Length == 1)
                {
                    toReplace = Constants.PERCENT + specialTokensArray[nodeCtr].Substring(0, specialTokensArray[nodeCtr].Length - 2) + Constants.PERCENT;
                    tokenValue = specialTokensArray[nodeCtr].Substring(specialTokensArray[nodeCtr].Length - 1, specialTokensArray[nodeCtr].Length);
                    if (toReplace != null && tokenValue != null)
                    {
                        if (escapeXml)
                        {
                            tokenValue = FileWritingUtility.escapeXmlEntities(tokenValue);
                        }
                        templateString = templateString.Replace(toReplace, FileWritingUtility.getFormat(formatTemplateString, tokenValue, tokens[0]));
                    }
                }
            }
            return templateString;
        }

        /// <summary>
        /// Fills one template section. Control tokens are replaced first, then %0x..% hex codes,
        /// then &amp;#x..; entities, and only then the special-token values, so text that comes
        /// from a value never goes through those three passes; a value of %TAB% stays five literal
        /// characters here.
        /// </summary>
        public string replaceTokens(string formatTemplateString, string template, string[] specialTokensArray, bool escapeXml)
        {

            string tokenValue = "";
            string tokenName = "";
            string templateString = template;

            //append the special Char Tokens as-is.
            templateString = templateString.Replace(CR_TOKEN, "\r");
            templateString = templateString.Replace(LF_TOKEN, "\n");
            templateString = templateString.Replace(TAB_TOKEN, "\t");
            templateString = templateString.Replace(SPACE_TOKEN, "\u0020");
            templateString = templateString.Replace(NULL_TOKEN, "\0");
            // %ESCAPE% becomes the ESC control character, code 0x1B.
            templateString = templateString.Replace(ESCAPE_TOKEN, "\u001B");

            templateString = replaceHexCodes(templateString);
            templateString = replaceHtmlHexEntities(templateString);

            for (int nodeCtr = 0; nodeCtr < specialTokensArray.Length; nodeCtr++)
            {
                tokenValue = "";
                // The name is everything before the first colon and the value everything after, so
                // Note:a:b gives name Note and value a:b, and VIN: gives an empty value; an entry
                // with no colon makes IndexOf return -1 and Substring throw
                // ArgumentOutOfRangeException.
                tokenName = specialTokensArray[nodeCtr].Substring(0, specialTokensArray[nodeCtr].IndexOf(Constants.COLON_TOKEN));
                tokenValue = specialTokensArray[nodeCtr].Substring(specialTokensArray[nodeCtr].IndexOf(Constants.COLON_TOKEN) + 1,
                    specialTokensArray[nodeCtr].Length - (specialTokensArray[nodeCtr].IndexOf(Constants.COLON_TOKEN) + 1));

                if (tokenName != null && tokenValue != null)
                {
                    // Escaping runs before getCharacterValue and getFormat, so both receive the
                    // escaped text.
                    if (escapeXml)
                    {
                        tokenValue = FileWritingUtility.escapeXmlEntities(tokenValue);
                    }

                    tokenValue = FileWritingUtility.getCharacterValue(tokenValue);
                    // Every occurrence of %name% is replaced, and names with no entry stay in the
                    // output as literal %name%; when two entries share a name, normally only the
                    // first takes effect because the token is gone after the first replacement.
                    templateString = templateString.Replace(Constants.PERCENT + tokenName + Constants.PERCENT, FileWritingUtility.getFormat(formatTemplateString, tokenValue, tokenName));
                }
            }
            return templateString;
        }

        /// <summary>
        /// Converts Hex code in any type of strings passed To Ver(Corresponding ASCII char )
        /// </summary>
        /// <param name="template"></param>
        /// <returns></returns>
        public static string replaceHexCodes(string template)
        {

            // Null or empty input is returned as is. For a match such as %0x41%, the %0x prefix
            // and the % signs are stripped, 41 is read as base 16 and every occurrence of %0x41%
            // becomes A. HEX_REGEX has no capture groups, so the inner loop sees only the whole
            // match. The cast keeps the low 16 bits, so %0x10041% also gives A, and more than
            // eight hex digits make Convert.ToInt32 throw OverflowException.
            string replaceString = template;
            if ((template != null) && (template.Length > 0))
            {
                Regex hexRegex = new Regex(Constants.HEX_REGEX, RegexOptions.Compiled | RegexOptions.IgnoreCase);
                MatchCollection Matches = hexRegex.Matches(template);
                string matchValue = "";
                for (int matchCtr = 0; matchCtr < Matches.Count; matchCtr++)
                {

                    GroupCollection groups = Matches[matchCtr].Groups;

                    for (int group = 0; group < groups.Count; group++)
                    {

                        matchValue = groups[group].Value;
                        matchValue = matchValue.Replace(Constants.HEXSTART, "");
                        matchValue = matchValue.Replace(Constants.PERCENT, "");
                        char hexChar = (char)Convert.ToInt32(matchValue, 16);
                        replaceString = replaceString.Replace(Constants.HEXSTART + matchValue + Constants.PERCENT, hexChar.ToString());
                    }
                }
            }
            return replaceString;


        }
        /// <summary>
        /// Replaces each &amp;#x..; entity with the character it encodes: for &amp;#x41; the
        /// Substring skips the three-character &amp;#x prefix and drops the trailing semicolon,
        /// leaving 41, which gives A. Because the regex ignores case and the Substring works by
        /// position, &amp;#X41; is handled the same way.
        /// </summary>
        public static string replaceHtmlHexEntities(string template)
        {

            string replaceString = template;
            if ((template != null) && (template.Length > 0))
            {
                string matchValue = "";
                Regex htmlEntityRegex = new Regex(Constants.HTML_HEX_REGEX, RegexOptions.Compiled | RegexOptions.IgnoreCase);
                MatchCollection Matches = htmlEntityRegex.Matches(template);
                for (int matchCtr = 0; matchCtr < Matches.Count; matchCtr++)
                {
                    GroupCollection groups = Matches[matchCtr].Groups;
                    for (int group = 0; group < groups.Count; group++)
                    {
                        string entity = groups[group].Value;
                        matchValue = entity.Substring(Constants.HTML_HEX.Length, entity.Length - Constants.HTML_HEX.Length - 1);
                        char hexChar = (char)Convert.ToInt32(matchValue, 16);
                        replaceString = replaceString.Replace(entity, hexChar.ToString());
                    }
                }
            }
            return replaceString;
        }
        
        /// <summary>
        /// To replace the tokens in the Datetime format
        /// </summary>
        /// <param name="template"></param>
        /// <param name="formatTemplateString"></param>
        /// <returns></returns>
        public string replaceDateTimeTokens(string template, string formatTemplateString)
        {
            string replaceString = template;
            string newXmlTemplateStr = formatTemplateString;
            string dateTimeSplStr = "";
            // Each pass takes the first DateTime block and removes that exact
            // <DateTime>…</DateTime> text from the working copy, so the next pass finds the
            // following block; the loop ends when none is left.
            do
            {
                dateTimeSplStr = FileWritingUtility.getSubString(newXmlTemplateStr, "DateTime");
                if (dateTimeSplStr.Length > 0)
                {
                    newXmlTemplateStr = newXmlTemplateStr.Replace("<DateTime>" + dateTimeSplStr + "</DateTime>", "");
                    string key = FileWritingUtility.getSubString(dateTimeSplStr, "Key");
                    string type = FileWritingUtility.getSubString(dateTimeSplStr, "Type");
                    string format = FileWritingUtility.getSubString(dateTimeSplStr, Constants.FORMAT_TOKEN);
                    string formatType = FileWritingUtility.getSubString(format, "Type");
                    string timezone = FileWritingUtility.getSubString(format, "TimeZone");
                    // Only blocks whose Type is exactly DateTime produce output; any other block
                    // is dropped without replacing its key.
                    if ("DateTime".Equals(type))
                    {
                        // The pattern is made into a .NET format: every a becomes tt, the AM/PM
                        // designator, and yyyymmdd becomes yyyyMMdd because mm means minutes in
                        // .NET. So hh:mm a gives text such as 03:45 PM. The a swap applies to
                        // every a in the pattern, including letters in literal text.
                        formatType = formatType.Replace("a", "tt");
                        formatType = formatType.Replace("yyyymmdd", "yyyyMMdd");
                        DateTime now;
                        // Local machine time is read afresh for each block, so two keys can show
                        // different times if the clock moves between passes.
                        now = System.DateTime.Now;
                        string dateTime = now.ToString(formatType);
                        replaceString = replaceString.Replace(Constants.PERCENT + key + Constants.PERCENT, dateTime.ToString());
                        //Only local or null time zone is supported now.
                    }
                }
            } while (dateTimeSplStr.Length > 0);
            return replaceString;
        }

        /// <summary>
        /// Always call this method instead of new XmlDocument().load('somestring') - to prevent XXE exploit
        /// </summary>
        /// <param name="xmlStr"></param>
        /// <param name="doc"></param>
        protected static void loadXmlSafe(string xmlStr, XmlDocument doc)
        {
            // DtdProcessing.Prohibit makes any DOCTYPE throw XmlException, and a null XmlResolver
            // stops external resources from being fetched; getFixedSpecialTokensArray and
            // getNodeList both parse through here.
            var settings = new XmlReaderSettings
            {
                XmlResolver = null,            // no external entity resolver
                DtdProcessing = DtdProcessing.Prohibit
            };

            using (var sr = new StringReader(xmlStr))
            using (var reader = XmlReader.Create(sr, settings))
            {
                doc.Load(reader);
            }
        }

        /// <summary>
        /// With tokenName Header, this takes the text of the Token element inside the Header
        /// element of the trimmed template and fills its codes and special tokens, escaping values
        /// as the template's EscapeXml setting says. It then fills date-time keys from the DateTime
        /// blocks of the whole template.
        /// </summary>
        public string getTemplateData(string formatTemplateString, string[] specialTokensArray, string tokenName)
        {
            string result = "";
            result = replaceTokens(formatTemplateString.Trim(), FileWritingUtility.getSubString(FileWritingUtility.getSubString(formatTemplateString.Trim(), tokenName), Constants.TOKEN), specialTokensArray, isEscapeXml(formatTemplateString.Trim()));
            result = replaceDateTimeTokens(result, formatTemplateString);
            return result;
        }

        /// <summary>
        ///  This method sees if we have a parameter in out tempate string that needs to escape xml
        /// </summary>
        /// <param name="formatTemplateString"></param>
        /// <returns></returns>
        protected bool isEscapeXml(string formatTemplateString)
        {
            // The text true in any letter case, such as the True that FileFormatter writes, turns
            // escaping on; any other text leaves it off.
            string escapeXml = FileWritingUtility.getSubString(formatTemplateString, Constants.ESCAPEXML);

            return "true".Equals(escapeXml, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// This method checks if the second element of every array element in the special token array (name:value) is  empty. If so, if returns false, else returns true.
        /// </summary>
        /// <param name="specialTokenArrayElement"></param>
        /// <returns></returns>
        public bool checkSpecialTokenArrayValueIsAvailable(string specialTokenArrayElement)
        {
            bool valueAvailable = true;
            // For VIN: the text after the colon is empty, so the result is false, while VIN:1
            // gives true. Without a colon IndexOf returns -1, so the whole element is tested and
            // only an empty element gives false.
            if (specialTokenArrayElement.Substring(specialTokenArrayElement.IndexOf(Constants.COLON_TOKEN) + 1,
                specialTokenArrayElement.Length - (specialTokenArrayElement.IndexOf(Constants.COLON_TOKEN) + 1)).Equals(Constants.NO_SPACE))
            {
                valueAvailable = false;
            }
            return valueAvailable;
        }

        /// <summary>
        ///  fixed SpecialTokens Array Constructor 
        /// </summary>
        /// <param name="formatTemplateString"></param>
        /// <returns></returns>
        public string[] getFixedSpecialTokensArray(string formatTemplateString)
        {

            List<string> returnStr = new List<string>();
            try
            {
                string specialStr = FileWritingUtility.getSubString(formatTemplateString, Constants.SPECIAL_TOKENS);
                if (specialStr.Length > 0)
                {
                    // The extracted text is wrapped in a SpecialTokens root again before parsing;
                    // without a single root element, several SpecialToken siblings could not be
                    // loaded as one document.
                    specialStr = ((Constants.LT + Constants.SPECIAL_TOKENS) + Constants.GT + specialStr + Constants.LT + "/" + Constants.SPECIAL_TOKENS + Constants.GT);
                    XmlDocument doc = new XmlDocument();
                    loadXmlSafe(specialStr, doc);
                    XmlNode propRootNode = doc.DocumentElement;
                    /*XPATH Navigation with namespace */
                    XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);
                    // Selects the name attribute of every SpecialToken whose ConfigurationType is
                    // Fixed or None; tokens configured any other way are left out.
                    XmlNodeList propNodes = propRootNode.SelectNodes("//SpecialToken[ConfigurationType='Fixed' or ConfigurationType='None']/@name", nsmgr);
                    for (int i = 0; i < propNodes.Count; i++)
                    {
                        XmlNodeList chldNodeList = propNodes.Item(i).ChildNodes;
                        string prop = propNodes.Item(i).Value;
                        // The value is looked up again by name from the root, so when several
                        // tokens share a name each gets the first one's Value; tokens with no
                        // Value text are skipped.
                        XmlNodeList valueNodeList = propRootNode.SelectNodes("/SpecialTokens/SpecialToken[@name='" + prop + "']/Value/text()", nsmgr);
                        if (valueNodeList.Count > 0)
                        {
                            string valueString = valueNodeList.Item(0).Value;
                            valueString = FileWritingUtility.getRemoveEscapeCharacter(valueString);
                            returnStr.Add(prop + Constants.COLON_TOKEN + valueString);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure, including an XML parse error, is rethrown as PartsWriterException
                // carrying only the message.
                throw new PartsWriterException(e.Message);
            }
            return FileWritingUtility.convertArrayListToStringArray(returnStr);
        }

        /// <summary>
        /// Parses the parts XML with XMLHelper, passing UTF-8 as the encoding, and returns its list
        /// of parts; a parse failure becomes PartsWriterException with the class and method name in
        /// front of the message.
        /// </summary>
        public static List<PartInfo> populatePartInfoBean(string partsDataString)
        {
            string dummyString = "abc";
            XMLHelper xmlHelper = new XMLHelper();
            xmlHelper.setXmlFormatNameInput(dummyString);
            try
            {
                xmlHelper.parseString(partsDataString, dummyString, Constants.UTF_8);
            }
            catch (Exception e)
            {
                throw new PartsWriterException("AbstractPartsFormatter :::: populatePartInfoBean()::::::" + e.Message);
            }
            return xmlHelper.getPartsInfoVector();
        }

        /// <summary>
        /// Maps every element under the Format element of the SpecialToken with the given name to
        /// its inner text, using getAttributes.
        /// </summary>
        public static Dictionary<string, string> getGartavikSpecialTokensAttribute(string formatTemplateString, string specialTokenName)
        {
            Dictionary<string, string> formatAttrHashMap = new Dictionary<string, string>();
            try
            {
                string specialStr = FileWritingUtility.getSubString(formatTemplateString, Constants.SPECIAL_TOKENS);
                if (specialStr.Length > 0)
                {
                    specialStr = ((Constants.LT + Constants.SPECIAL_TOKENS) + Constants.GT + specialStr + Constants.LT + "/" + Constants.SPECIAL_TOKENS + Constants.GT);
                    // For the name Qty the expression is
                    // /SpecialTokens/SpecialToken[@name='Qty']/Format.
                    string expression = "/" + Constants.SPECIAL_TOKENS + "/SpecialToken[@" + Constants.NAME + "='" + specialTokenName + "']/" + Constants.FORMAT_TOKEN;
                    XmlNodeList specialNodeList = getNodeList(specialStr, expression);
                    getAttributes(specialNodeList, formatAttrHashMap);
                }
            }
            catch (Exception e)
            {
                throw new PartsWriterException(e.Message);
            }
            return formatAttrHashMap;
        }

        /// <summary>
        /// Recurses through every node that has children and adds its name and inner text. For
        /// &lt;Format&gt;&lt;Length&gt;5&lt;/Length&gt;&lt;/Format&gt; it adds Format mapped to 5,
        /// then Length mapped to 5, then stops at the text node. An element name met twice makes
        /// Dictionary.Add throw ArgumentException, which the caller rethrows as
        /// PartsWriterException.
        /// </summary>
        private static Dictionary<string, string> getAttributes(XmlNodeList rootNode, Dictionary<string, string> formatAttrHashMap)
        {
            for (int i = 0; i < rootNode.Count; i++)
            {
                XmlNode subNode = rootNode.Item(i);
                if (subNode.HasChildNodes)
                {
                    if (subNode.ChildNodes.Count > 0)
                    {
                        formatAttrHashMap.Add(subNode.Name, subNode.InnerText);
                    }
                    getAttributes(subNode.ChildNodes, formatAttrHashMap);
                }
            }
            return formatAttrHashMap;
        }

        /// <summary>
        /// templateData must be one XML document with a single root; an empty string cannot be
        /// loaded and ends as PartsWriterException. The XPath runs from the document element, and
        /// absolute paths such as /Parts/Part still start at the document root.
        /// </summary>
        public static XmlNodeList getNodeList(string templateData, string expression)
        {
            XmlNodeList nodeList = null;
            try
            {
                XmlDocument doc = new XmlDocument();
                loadXmlSafe(templateData, doc);
                XmlNode propRootNode = doc.DocumentElement;
                XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);
                nodeList = propRootNode.SelectNodes(expression, nsmgr);
            }
            catch (Exception e)
            {
                throw new PartsWriterException(e.Message);
            }
            return nodeList;
        }

        /// <summary>
        /// Control tokens with their percent signs. Inside this class these unqualified names refer
        /// to these fields, not to Constants.SPACE_TOKEN and the others, which hold the bare names.
        /// </summary>
        private static string NULL_TOKEN = "%NULL%";
        private static string ESCAPE_TOKEN = "%ESCAPE%";
        private static string SPACE_TOKEN = "%SPACE%";

        private static string TAB_TOKEN = "%TAB%";

        private static string LF_TOKEN = "%LF%";

        private static string CR_TOKEN = "%CR%";
    }
}
