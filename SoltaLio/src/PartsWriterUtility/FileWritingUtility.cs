/*
 * Static helpers the formatters use to read template settings, format field values and write
 * results to disk. Template settings are nested elements found by plain string search:
 * getSubString returns the text between <Name> and </Name>, and the setting getters nest that
 * lookup. getFormat combines those settings to truncate, pad and align one value, using the pad
 * methods and getCharacterValue. writeFile and writeFileAppendMode share one lock, create the
 * folder, choose an encoding and write the text. The remaining helpers escape XML entities, swap
 * PERCENT for character code 16 and convert lists.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using System.Web;


namespace SoltaLio.PartsWriterUtility
{
    /// <summary>
    /// Every member is static. The only shared mutable state is the lock used by the two write
    /// methods and the public PAD_LIMIT.
    /// </summary>
    [ComVisible(false)]
    public class FileWritingUtility
    {
        #region Methods

        /// <summary>
        /// These bracket pieces are used by getBeginToken and getEndToken to build the opening and
        /// closing tags that getSubString searches for.
        /// </summary>
        private static String LESS_THAN = "<";
        private static String FORWARD_SLASH = "/";
        private static String GREATER_THAN = ">";

        /// <summary>
        /// Names of the setting elements looked up inside a token's block in the template, such as
        /// &lt;Name&gt;&lt;FieldLength&gt;5&lt;/FieldLength&gt;&lt;/Name&gt;.
        /// </summary>
        private static String FIELD_LENGTH = "FieldLength";
        private static String ALIGNMENT = "Alignment";
        private static String PAD_CHARACTER = "PadCharacter";
        private static String ACCEPT_LENGTH = "AcceptLength";

        private static String FORMAT = "Format";
        private static String TYPE = "Type";

        /// <summary>
        /// Padding longer than this skips the single-character fast path and is built by the cyclic
        /// fill in the String overloads.
        /// </summary>
        public static int PAD_LIMIT = 8192;

        /// <summary>
        /// GetEncoding matches these names case-insensitively, and any other name is passed to
        /// Encoding.GetEncoding.
        /// </summary>
        private const String UTF8 = "UTF-8";
        private const String UTF8BOM = "UTF-8 BOM";
        private const String UTF16 = "UTF-16";

        /// <summary>
        /// Static lock shared by both write methods, so that within one process no two writes
        /// interleave, including an append's read followed by its rewrite. It does not coordinate
        /// with other processes.
        /// </summary>
        private static object writeLock = new object();
        /**
         * This method is used to write the given formatted String to the file at given
         * filename and full path of the file.
         * 
         * @param fullPath  full path of the file 
         * @param fileName  name of the file 
         * @param formattedString  formatted string which has to be written to the file 
         * @param encodingType  encoding type of the string ( UTF-8 | UTF-8 BOM | UTF-16)
         * @param escapeXml  flag which decides whether xml has to be escaped or not.
         * @return status of the file writing operation
         * @throws PartsWriterException
         */

        public static bool writeFile(String fullPath, String fileName, String formattedString, String encodingType,
                bool escapeXml)
        {
            // Overwrites the file if it exists. Any failure, including directory creation or an
            // unknown encoding name, is rethrown as PartsWriterException with only its message
            // kept, so callers must catch exceptions rather than test the returned flag.
            bool status = true;
            lock (writeLock)
            {
                try
                {
                    createDirectories(fullPath);

                    // When escapeXml is false, entities produced earlier by escapeXmlEntities are
                    // turned back into literal characters before writing. When it is true, the
                    // escaped text is written as it is.
                    if (!escapeXml)
                    {
                        formattedString = unescapeXmlEntities(formattedString);
                    }
                    
                    Encoding encoding = GetEncoding(encodingType);

                    // fileName is appended directly to the path, after correctDirectoryPath has
                    // ensured a trailing backslash.
                    System.IO.File.WriteAllText(correctDirectoryPath(fullPath) + fileName, formattedString, encoding);
                }
                catch (Exception e)
                {
                    status = false;
                    throw new PartsWriterException(e.Message);
                }
            }

            return status;
        }

        /**
         * This method is used to write the given formatted String to the file at given
         * filename and full path of the file.
         * 
         * @param fullPath  full path of the file 
         * @param fileName  name of the file 
         * @param formattedString  formatted string which has to be written to the file 
         * @param encodingType  encoding type of the string ( UTF-8 | UTF-8 BOM | UTF-16)
         * @param escapeXml  flag which decides whether xml has to be escaped or not.
         * @return status of the file writing operation
         * @throws PartsWriterException
         */
        public static bool writeFileAppendMode(String fullPath, String fileName, String formattedString, String encodingType,
                bool escapeXml)
        {
            // Appends by reading the whole existing file and rewriting it with the new text added.
            // All of this happens under the shared lock, so no other write from this process can
            // fall between the read and the write.
            bool status = true;
            lock (writeLock)
            {
                try
                {

                    createDirectories(fullPath);
                    Encoding encoding = GetEncoding(encodingType);
                    if (System.IO.File.Exists(correctDirectoryPath(fullPath) + fileName))
                    {
                        // Existing content is decoded with the same encoding as the new text, so
                        // the file must have been written in that encoding.
                        String data = System.IO.File.ReadAllText(correctDirectoryPath(fullPath) + fileName, encoding);
                        // Everything up to and including the first ?> is dropped so the new
                        // message's XML declaration is not repeated mid-file. Text without ?> is
                        // appended whole.
                        formattedString = getRemoveUTFPart(formattedString);
                        // The added text is unescaped as a new file's text is.
                        if (!escapeXml)
                        {
                            formattedString = unescapeXmlEntities(formattedString);
                        }
                        System.IO.File.WriteAllText(correctDirectoryPath(fullPath) + fileName, data + formattedString,
                                encoding);
                    }
                    else
                    {
                        // A new file is written exactly as writeFile would write it, declaration
                        // included.
                        if (!escapeXml)
                        {
                            formattedString = unescapeXmlEntities(formattedString);
                        }
                        System.IO.File.WriteAllText(correctDirectoryPath(fullPath) + fileName, formattedString,
                                encoding);
                    }
                }
                catch (Exception e)
                {
                    status = false;
                    throw new PartsWriterException(e.Message);
                }

            }

            return status;
        }

        public static Encoding GetEncoding(String encodingType)
        {
            Encoding encoding;

            // UTF-8 gives UTF-8 without a byte order mark and UTF-8 BOM gives UTF-8 with one.
            // UTF-16 gives little-endian UTF-16, which writes its byte order mark. Any other name
            // goes to Encoding.GetEncoding, which throws for an unknown name or for null.
            if (UTF8.Equals(encodingType, StringComparison.InvariantCultureIgnoreCase))
            {
                encoding = new UTF8Encoding(false);
            }
            else if (UTF8BOM.Equals(encodingType, StringComparison.InvariantCultureIgnoreCase))
            {
                encoding = new UTF8Encoding(true);
            }
            else if (UTF16.Equals(encodingType, StringComparison.InvariantCultureIgnoreCase))
            {
                encoding = Encoding.Unicode;
            }
            else
            {
                encoding = Encoding.GetEncoding(encodingType);
            }
            return encoding;
        }

        /**
        * This method is used to create directories.
        * 
        * @param directoryName  Name of the directory to be created.
        */
        public static void createDirectories(String directoryName)
        {

            // Directory.CreateDirectory also creates any missing parent folders. The Exists check
            // only avoids an unneeded call.
            if (!Directory.Exists(directoryName))
            {
                Directory.CreateDirectory(directoryName);
            }
        }
        /**
        * This method will unescape entities in xml
        * @param formattedStr  Data which contains xml escaped entities.
        */
        public static String unescapeXmlEntities(String formattedStr)
        {
            // Decodes &amp; &apos; &quot; &lt; and &gt; in a single left-to-right pass. Any other
            // ampersand is copied and scanning resumes at the next character. Decoded output is
            // never rescanned, so &amp;lt; becomes &lt; rather than <, which makes this the exact
            // inverse of escapeXmlEntities. Numeric references are left as they are, and input
            // must not be null.
            StringBuilder sb = new StringBuilder(formattedStr.Length);
            int pos = 0;
            int length = formattedStr.Length;
            while (pos < length)
            {
                char ch = formattedStr[pos];
                if (ch == '&')
                {
                    if (formattedStr.Substring(pos).StartsWith("&amp;"))
                    {
                        sb.Append('&');
                        pos = pos + 5;
                    }
                    else if (formattedStr.Substring(pos).StartsWith("&apos;"))
                    {
                        sb.Append('\'');
                        pos = pos + 6;
                    }
                    else if (formattedStr.Substring(pos).StartsWith("&quot;"))
                    {
                        sb.Append('"');
                        pos = pos + 6;
                    }
                    else if (formattedStr.Substring(pos).StartsWith("&lt;"))
                    {
                        sb.Append('<');
                        pos = pos + 4;
                    }
                    else if (formattedStr.Substring(pos).StartsWith("&gt;"))
                    {
                        sb.Append('>');
                        pos = pos + 4;
                    }
                    else
                    {
                        sb.Append('&');
                        pos++;
                    }
                }
                else
                {
                    sb.Append(ch);
                    pos++;
                }
            }

            return sb.ToString();
        }
        /**
         * This method will escape the xml entities in the given data.
         * @param String  Data which contains characters to be escaped.
         */
        public static String escapeXmlEntities(String s)
        {
            // Null input gives null. Only & " ' < and > are replaced by their named entities;
            // every other character, including control and non-ASCII characters, is copied
            // unchanged. Example: a<b & 'c' becomes a&lt;b &amp; &apos;c&apos;.
            if (s == null)
            {
                return null;
            }
            StringBuilder sb = new StringBuilder();
            {
                int length = s.Length;
                char c;
                for (int i = 0; i < length; i++)
                {
                    c = s[i];

                    switch (c)
                    {
                        case '&':
                            sb.Append("&amp;");
                            break;
                        case '\"':
                            sb.Append("&quot;");
                            break;
                        case '\'':
                            sb.Append("&apos;");
                            break;
                        case '<':
                            sb.Append("&lt;");
                            break;
                        case '>':
                            sb.Append("&gt;");
                            break;
                        case '\n':
                            sb.Append("\n");
                            break;
                        case '\r':
                            sb.Append("\r");
                            break;
                        case '\t':
                            sb.Append("\t");
                            break;
                        default:
                            if (c < ' ')
                            {
                                sb.Append(c);
                            }
                            else if (c > (char)127)
                            {
                                sb.Append(c);
                            }
                            else
                            {
                                sb.Append(c);
                            }
                            break;

                    }
                }
            }
            return sb.ToString();
        }
        /**
        * This method will escape the xml entities as character codes.
        * @param String
        *          Data which contains characters to be escaped.
        */
        public static String escapeXmlEntitiesAsCharacterCodes(String s)
        {
            // Escapes the same five characters as escapeXmlEntities, but writes each as the
            // matching *_CHAR_CODE constant. Everything else is copied, and null gives null.
            if (s == null)
            {
                return null;
            }
            StringBuilder sb = new StringBuilder();
            {
                int length = s.Length;
                char c;
                for (int i = 0; i < length; i++)
                {
                    c = s[i];

                    switch (c)
                    {
                        case '&':
                            sb.Append(Constants.AMP_CHAR_CODE);
                            break;
                        case '\"':
                            sb.Append(Constants.DOUBLE_QUOTE_CHAR_CODE);
                            break;
                        case '\'':
                            sb.Append(Constants.SINGLE_QUOTE_CHAR_CODE);
                            break;
                        case '<':
                            sb.Append(Constants.LT_CHAR_CODE);
                            break;
                        case '>':
                            sb.Append(Constants.GT_CHAR_CODE);
                            break;
                        default:
                            sb.Append(c);
                            break;

                    }
                }
            }
            return sb.ToString();

        }

        /**
        * This method will have the directory paths correctly.
        * @param pathName
        *          The path name which gets a trailing backslash if missing.
        */
        public static String correctDirectoryPath(String pathName)
        {
            // Ensures the path ends in a backslash. C:\out becomes C:\out\, out becomes out\, and
            // a path that already ends in a backslash is returned unchanged. Forward slashes are
            // not recognised, so C:/out becomes C:/out\, and null input throws.
            String fileNameWithPath = pathName;
            if (pathName.IndexOf("\\") < 0)
            {
                fileNameWithPath = pathName + "\\";
            }

            if (fileNameWithPath[fileNameWithPath.Length - 1] != '\\')
            {
                fileNameWithPath = pathName + "\\";
            }
            return fileNameWithPath;
        }

        /**
        * This method will get the contents of the the file.
        * @param aFile
        *          The getting the contents of the file.
        * @return the contents of the file.
        */
        public static String getContents(String aFile)
        {
            // Returns the file's lines, each followed by Environment.NewLine, skipping lines that
            // are exactly empty (lines holding only whitespace are kept).
            StringBuilder builder = new StringBuilder();
            try
            {
                foreach (string line in System.IO.File.ReadLines(aFile))
                {
                    if (!"".Equals(line))
                    {

                        builder.Append(line);
                        builder.Append(System.Environment.NewLine);
                    }
                }
            }
            catch (System.IO.IOException e)
            {
                // IOException, which covers a missing file or folder, is written to the console
                // and whatever was read so far is returned. A missing file therefore gives an
                // empty string.
                Console.Write(e.Message);
            }

            return builder.ToString();
        }
        /**
        * This method will get the value of a given token for a given format string.
        * @param formatString
        *          The format string.
        * @param tokenName
        *          The name of the token
        * @param return
        *          The value of the token, which is enclosed within the given token.
        */
        public static String getTokenValue(String formatString, String tokenName)
        {
            // Returns the text between the first <tokenName> and the first </tokenName>, or an
            // empty string when the opening tag is absent.
            return getSubString(formatString, tokenName);
        }

        /**
         * This method will get the field length of a given token for a given format
         * string.
         * 
         * @param formatString
         *          The format string.
         * @param tokenName
         *          The name of the token
         * @return The field length, which is enclosed within the given token.
         */
        public static String getFieldLength(String formatString, String tokenName)
        {
            // Two-level lookup: first the token's block, then its FieldLength child. The result is
            // an empty string when either level is missing, because the inner search then runs on
            // an empty string.
            return getSubString(getSubString(formatString, tokenName), FIELD_LENGTH);
        }

        /**
         * This method will get the Alignment of a given token for a given format
         * string.
         * 
         * @param formatString
         *          The format string.
         * @param tokenName
         *          The name of the token
         * @return The Alignment, which is enclosed within the given token.
         */
        public static String getAlignment(String formatString, String tokenName)
        {
            // Same two-level lookup for the Alignment child. getFormat compares the result with
            // LEFT_ALIGNMENT only.
            return getSubString(getSubString(formatString, tokenName), ALIGNMENT);
        }
        /**
         * This method will get the pad character of a given token for a given format
         * string.
         * 
         * @param formatString
         *          The format string.
         * @param tokenName
         *          The name of the token
         * @return The pad character, which is enclosed within the given token.
         */
        public static String getPadCharacter(String formatString, String tokenName)
        {
            // The pad setting may be wrapped in PERCENT signs; stripping them lets
            // getCharacterValue match it against its token names.
            return getRemoveEscapeCharacter(getSubString(getSubString(formatString, tokenName), PAD_CHARACTER));
        }

        /**
         * This method will take care of removing the '%' sign from the input string.
         * 
         * @param inString
         *          input string.
         * @return the processed string.
         */
        public static String getRemoveEscapeCharacter(String inString)
        {
            String returnString = "";

            // Strips one leading and one trailing PERCENT only when both are present. A string
            // with the sign at one end only is returned unchanged.
            if (inString.StartsWith(Constants.PERCENT) && inString.EndsWith(Constants.PERCENT))
            {
                returnString = inString.Substring(1, inString.Length - 2);
            }
            else
            {
                returnString = inString;
            }
            return returnString;

        }

        /**
         * This method will return a integer id which is a unique value mapped to the
         * part formatter which has to be used for formatting the parts data.
         * 
         * @param formatTemplateString
         * 
         * @return int unique id assoicated with a part formatter.
         */
        public static int getPartFormatterId(String formatTemplateString)
        {
            // Chooses a formatter number. It is 1 when the XML header token occurs after the first
            // character; a header token at position 0 does not count, because the test is greater
            // than 0. Otherwise the part format name decides, case-insensitively: 2 for either
            // GARTAVIK constant, 4 for CSPS_FORMAT_NAME, 5 for either EPARTS name, and 3 for
            // anything else, including a template with no name.
            int id = 0;
            if (formatTemplateString.LastIndexOf(Constants.XML_HEADER_TOKEN) > 0)
            {
                id = 1;
            }
            else
            {
                string partFormatName = FileWritingUtility.getTokenValue(formatTemplateString,
                        Constants.PART_FORMAT_NAME_TOKEN);

                if (partFormatName.Equals(Constants.GARTAVIK_TOKEN, StringComparison.InvariantCultureIgnoreCase)
                        || partFormatName.Equals(Constants.GARTAVIK_AUTO_TRAILING_ZEROS_TOKEN, StringComparison.InvariantCultureIgnoreCase))
                {
                    id = 2;
                }
                else if (partFormatName.Equals(Constants.CSPS_FORMAT_NAME, StringComparison.InvariantCultureIgnoreCase))
                {
                    id = 4;
                }
                else if (partFormatName.Equals(Constants.EPARTS_RETURN_FORMAT_NAME, StringComparison.InvariantCultureIgnoreCase)
                        || partFormatName.Equals(Constants.EPARTS_ORDER_FORMAT_NAME, StringComparison.InvariantCultureIgnoreCase))
                {
                    id = 5;
                }
                else
                {
                    id = 3;
                }
            }
            return id;

        }

        /**
         * This method will get the value of a given token for a given format string.
         * 
         * @param formatString
         *          The format string.
         * @param tokenName
         *          The name of the token
         * @return The value enclosed within the given token.
         */
        public static String getEnCodeValue(String formatString, String tokenName)
        {
            // Same single-level lookup as getTokenValue.
            return getSubString(formatString, tokenName);
        }

        public static String getRemoveUTFPart(String formatString)
        {
            // Drops everything up to and including the first ?>, so <?xml version="1.0"?><a/>
            // becomes <a/>. Input without ?> is returned unchanged.
            int indexOfUTF = formatString.IndexOf("?>");
            String formatStr = formatString;
            if (indexOfUTF >= 0)
            {
                formatStr = formatString.Substring(indexOfUTF + 2, (formatString.Length - (indexOfUTF + 2)));
            }
            return formatStr;
        }

        public static String getFormattedQtyForGartavik(String formatString, String fixedTokenValue,
            Dictionary<String, String> gartavikSpecialTokensAttribute)
        {
            String fixedTokenName = "";
            String compValue = "";
            // Formats a quantity in two stages and returns a string of exactly FieldLength
            // characters. The dictionary must contain the Alignment, FieldLength and PadCharacter
            // keys; otherwise the indexer throws KeyNotFoundException.
            String alignment = gartavikSpecialTokensAttribute[ALIGNMENT];
            String fldLength = gartavikSpecialTokensAttribute[FIELD_LENGTH];
            String padChar = gartavikSpecialTokensAttribute[PAD_CHARACTER];

            // The template's pad character is used raw here, without the PERCENT stripping that
            // getPadCharacter performs.
            string orgPadChar = getSubString(getSubString(formatString, Constants.QTY_TOKEN), PAD_CHARACTER);
            string orgFldSize = getFieldLength(formatString, Constants.QTY_TOKEN);
            string orgAlignment = getAlignment(formatString, Constants.QTY_TOKEN);

            // Only a one-character value is first formatted with the QTY_TOKEN settings from the
            // template. Example: value 5 with template FieldLength 3, non-left alignment and pad 0
            // gives 005. A dictionary FieldLength of 5 with left alignment and a space pad then
            // gives "005  ".
            if (fixedTokenValue.Length == 1)
            {
                compValue = getFormat(formatString, fixedTokenValue, orgPadChar, orgFldSize, orgAlignment);
            }
            else
            {
                compValue += fixedTokenValue;
            }

            // An empty or missing FieldLength leaves fieldLength at 0. No padding is applied in
            // that case, and the final Substring returns an empty string.
            int fieldLength = 0;
            if (fldLength != null && fldLength.Trim().Length > 0)
            {
                fieldLength = int.Parse(fldLength);
            }

            compValue = getFormat(formatString, compValue, getRemoveEscapeCharacter(padChar), fieldLength.ToString(),
                    alignment);

            return (fixedTokenName + compValue).Substring(0, fieldLength);
        }

        public static String getAcceptLength(String formatString, String tokenName)
        {
            // AcceptLength is the maximum number of input characters kept before padding;
            // getFormat applies it.
            return getSubString(getSubString(formatString, tokenName), ACCEPT_LENGTH);
        }
        /**
         * This method will get the formatted token value for the given format string.
         * 
         * @param formatString
         *          The format string.
         * @param fixedTokenValue
         *          The fixed token value.
         * @param fixedTokenName
         *          The name of the fixed token
         * @return The formatted value of the fixed token value.
         */
        public static string getFormat(string formatString, string fixedTokenValue, string fixedTokenName)
        {
            // Formats one value from its template settings: it truncates to AcceptLength, then
            // pads to FieldLength and cuts to exactly that length. LEFT_ALIGNMENT pads on the
            // right, and any other or empty alignment pads on the left. A token with no settings
            // returns the value unchanged.
            string compString = "";
            int fieldLength = 0;
            string padCharacter = getPadCharacter(formatString, fixedTokenName);
            string acceptLength = getAcceptLength(formatString, fixedTokenName);
            string orgFieldLength = getFieldLength(formatString, fixedTokenName);
            string orgAlignment = getAlignment(formatString, fixedTokenName);

            compString += fixedTokenValue;

            // Example: 123456 with AcceptLength 4 becomes 1234; with FieldLength 6, non-left
            // alignment and pad 0 it becomes 001234. A non-numeric AcceptLength throws
            // FormatException here, outside the try block, so it is not wrapped.
            if (acceptLength != "")
            {
                if (compString.Length > int.Parse(acceptLength))
                {
                    compString = compString.Substring(0, int.Parse(acceptLength));
                }
            }

            try
            {
                if (orgFieldLength.Length > 0)
                {
                    fieldLength = int.Parse(orgFieldLength);
                }

                if (orgAlignment.Length > 0 && orgAlignment.Equals(Constants.LEFT_ALIGNMENT, StringComparison.InvariantCultureIgnoreCase))
                {
                    if (fieldLength > 0)
                    {
                        // Padding never shortens a value, so this Substring is what trims an
                        // over-long one. ABCDEFG with FieldLength 5 keeps ABCDE under either
                        // alignment.
                        compString = shiftRightPad(compString, fieldLength, getCharacterValue(padCharacter));
                        compString = compString.Substring(0, int.Parse(orgFieldLength));
                    }
                }
                else
                {
                    if (fieldLength > 0)
                    {
                        compString = shiftLeftPad(compString, fieldLength, getCharacterValue(padCharacter));
                        compString = compString.Substring(0, int.Parse(orgFieldLength));
                    }
                }
            }
            catch (Exception e)
            {
                // Parse and substring failures, such as a non-numeric FieldLength, surface here as
                // PartsWriterException.
                throw new PartsWriterException(e.Message);
            }

            return compString;
        }

        /**
         * This method will get the formatted token value for the given format string.
         * 
         * @param formatString
         *          The format string.
         * @param fixedTokenValue
         *          The fixed token value.
         * @param padCharacter
         *          The pad character.
         * @param fieldLength
         *          field length of the token.
         * @param alignment
         *          alignment of the token.
         * @return The formatted value of the fixed token value.
         */
        public static string getFormat(string formatString, string fixedTokenValue, string padCharacter,
            string fieldLength, string alignment)
        {
            // Applies the same padding and truncation as the three-argument overload, but takes
            // the settings as arguments and has no AcceptLength step. An empty or zero fieldLength
            // returns the value untouched.
            String compString = "";
            int totallength = 0;

            compString += fixedTokenValue;

            try
            {
                if (fieldLength.Length > 0)
                {
                    totallength = int.Parse(fieldLength);
                }

                // Only LEFT_ALIGNMENT, compared case-insensitively, keeps the text on the left; an
                // empty alignment falls to the else branch and right-justifies.
                if (alignment.Length > 0 && alignment.Equals(Constants.LEFT_ALIGNMENT, StringComparison.InvariantCultureIgnoreCase))
                {
                    if (totallength > 0)
                    {
                        compString = shiftRightPad(compString, totallength, getCharacterValue(padCharacter));
                        compString = compString.Substring(0, int.Parse(fieldLength));
                    }
                }
                else
                {
                    if (totallength > 0)
                    {
                        compString = shiftLeftPad(compString, totallength, getCharacterValue(padCharacter));
                        compString = compString.Substring(0, int.Parse(fieldLength));
                    }
                }
            }
            catch (Exception e)
            {
                throw new PartsWriterException(e.Message);
            }

            return compString;
        }


        /// <summary>
        /// Left pad a String with a specified character.
        /// 
        /// Pad to a size of n.
        /// 
        /// StringUtils.shiftLeftPad(null, *, *)      = null
        ///  StringUtils.shiftLeftPad("bat", 5, 'z')   = "zzbat"
        ///  StringUtils.shiftLeftPad("bat", 1, 'z')   = "bat"
        ///  StringUtils.shiftLeftPad("bat", -1, 'z')  = "bat"
        /// </summary>
        /// <param name="str"></param>
        /// <param name="size"></param>
        /// <param name="padChar"></param>
        /// <returns></returns>
        private static string shiftLeftPad(String str, int size, char padChar)
        {
            if (str == null)
            {
                return null;
            }
            // Counts above PAD_LIMIT are handed to the String overload. For such counts that
            // overload fills with its own loop instead of calling back here, so the two overloads
            // cannot recurse into each other.
            int pads = size - str.Length;
            if (pads <= 0)
            {
                return str; // returns original String when possible
            }
            if (pads > PAD_LIMIT)
            {
                return shiftLeftPad(str, size, padChar.ToString());
            }
            return shiftPadding(pads, padChar) + str;
        }

        /// <summary>
        /// Left pad a String with a specified String.
        /// Pad to a size of n.
        /// 
        ///  StringUtils.shiftLeftPad(null, *, *)      = null
        ///  StringUtils.shiftLeftPad("", 3, "z")      = "zzz"
        ///  StringUtils.shiftLeftPad("bat", 3, "yz")  = "bat"
        ///   StringUtils.shiftLeftPad("bat", 5, "yz")  = "yzbat"
        ///    StringUtils.shiftLeftPad("bat", 8, "yz")  = "yzyzybat"
        ///     StringUtils.shiftLeftPad("bat", 1, "yz")  = "bat"
        ///      StringUtils.shiftLeftPad("bat", -1, "yz") = "bat"
        ///       StringUtils.shiftLeftPad("bat", 5, null)  = "  bat"
        ///        StringUtils.shiftLeftPad("bat", 5, "")    = "  bat"
        /// </summary>
        /// <param name="str"></param>
        /// <param name="size"></param>
        /// <param name="padStr"></param>
        /// <returns></returns>
        public static String shiftLeftPad(String str, int size, String padStr)
        {
            if (str == null)
            {
                return null;
            }
            // A null or empty pad string means a single space.
            if (isEmpty(padStr))
            {
                padStr = " ";
            }
            int padLen = padStr.Length;
            int strLen = str.Length;
            int pads = size - strLen;
            if (pads <= 0)
            {
                return str; // returns original String when possible
            }
            // The single-character fast path is used only up to PAD_LIMIT, which matches the limit
            // in the char overload, so neither overload calls the other back.
            if (padLen == 1 && pads <= PAD_LIMIT)
            {
                return shiftLeftPad(str, size, padStr[0]);
            }

            if (pads == padLen)
            {
                return padStr + str;
            }
            else if (pads < padLen)
            {
                return padStr.Substring(0, pads) + str;
            }
            else
            {
                // The pad string is repeated from its start and cut where the gap ends. Padding
                // bat to size 8 with yz needs 5 pad characters, giving yzyzy in front of bat.
                char[] padding = new char[pads];
                char[] padChars = padStr.ToCharArray();
                for (int i = 0; i < pads; i++)
                {
                    padding[i] = padChars[i % padLen];
                }
                return new String(padding) + str;
            }
        }

        public static string getCharacterValue(String inputString)
        {
            // Maps a named token to the character or string it stands for. The trimmed input is
            // compared case-insensitively against each constant in turn, and the first match wins.
            // TAB_TOKEN and TAB_SPACE both give TAB_SPACE, and SPACE_TOKEN gives SPACE. Null input
            // throws.
            if (inputString.Trim().Equals(Constants.TAB_TOKEN, StringComparison.InvariantCultureIgnoreCase))
            {
                return Constants.TAB_SPACE;
            }
            else if (inputString.Trim().Equals(Constants.COMMA_TOKEN, StringComparison.InvariantCultureIgnoreCase))
            {
                return Constants.COMMA_TOKEN;
            }
            else if (inputString.Trim().Equals(Constants.SEMICOLON_TOKEN, StringComparison.InvariantCultureIgnoreCase))
            {
                return Constants.SEMICOLON_TOKEN;
            }
            else if (inputString.Trim().Equals(Constants.COLON_TOKEN, StringComparison.InvariantCultureIgnoreCase))
            {
                return Constants.COLON_TOKEN;
            }
            else if (inputString.Trim().Equals(Constants.PERCENT, StringComparison.InvariantCultureIgnoreCase))
            {
                return Constants.PERCENT;
            }
            else if (inputString.Trim().Equals(Constants.SPACE, StringComparison.InvariantCultureIgnoreCase))
            {
                return Constants.SPACE;
            }
            else if (inputString.Trim().Equals(Constants.TAB_SPACE, StringComparison.InvariantCultureIgnoreCase))
            {
                return Constants.TAB_SPACE;
            }
            else if (inputString.Trim().Equals(Constants.CR, StringComparison.InvariantCultureIgnoreCase))
            {
                return Constants.CR;
            }
            else if (inputString.Trim().Equals(Constants.LF, StringComparison.InvariantCultureIgnoreCase))
            {
                return Constants.LF;
            }
            else if (inputString.Trim().Equals(Constants.SPACE_TOKEN, StringComparison.InvariantCultureIgnoreCase))
            {
                return Constants.SPACE;
            }
            else if (inputString.Trim().Equals(Constants.NULL_TOKEN, StringComparison.InvariantCultureIgnoreCase))
            {
                // NULL_TOKEN yields a one-character string holding the NUL character, built by
                // padding an empty string to length 1.
                return shiftRightPad("", 1, '\0');
            }

            else if (inputString.Trim().Equals(Constants.AMP_CHAR_CODE_NO_PERCENT,
                    StringComparison.InvariantCultureIgnoreCase))
            {
                return Constants.AMP;
            }
            else if (inputString.Trim().Equals(Constants.DOUBLE_QUOTE_CHAR_CODE_NO_PERCENT,
                    StringComparison.InvariantCultureIgnoreCase))
            {
                return Constants.DOUBLE_QUOTE;
            }
            else if (inputString.Trim().Equals(Constants.SINGLE_QUOTE_CHAR_CODE_NO_PERCENT,
                    StringComparison.InvariantCultureIgnoreCase))
            {
                return Constants.SINGLE_QUOTE;
            }
            else if (inputString.Trim().Equals(Constants.LT_CHAR_CODE_NO_PERCENT,
                    StringComparison.InvariantCultureIgnoreCase))
            {
                return Constants.LT;
            }
            else if (inputString.Trim().Equals(Constants.GT_CHAR_CODE_NO_PERCENT,
                    StringComparison.InvariantCultureIgnoreCase))
            {
                return Constants.GT;
            }

            // Unmatched input is returned as given, untrimmed, so a literal pad character such as
            // 0 passes straight through.
            return inputString;
        }

        /**
         * Right pad a String with a specified String.
         * 
         * @param str
         * @param size
         * @param padStr
         *          String.
         * @return String with repeated String.
         */
        public static String shiftRightPad(String str, int size, String padStr)
        {
            if (str == null)
            {
                return null;
            }
            // Mirrors the String shiftLeftPad but appends the padding: bat padded to size 8 with
            // yz gives batyzyzy. A null or empty pad means a space, and a size no larger than the
            // current length returns the input.
            if (isEmpty(padStr))
            {
                padStr = " ";
            }
            int padLen = padStr.Length;
            int strLen = str.Length;
            int pads = size - strLen;
            if (pads <= 0)
            {
                return str; // returns original String when possible
            }
            if (padLen == 1 && pads <= PAD_LIMIT)
            {
                return shiftRightPad(str, size, padStr[0]);
            }

            if (pads == padLen)
            {
                return str + padStr;
            }
            else if (pads < padLen)
            {
                return str + padStr.Substring(0, pads);
            }
            else
            {
                char[] padding = new char[pads];
                char[] padChars = padStr.ToCharArray();
                for (int i = 0; i < pads; i++)
                {
                    padding[i] = padChars[i % padLen];
                }
                return str + new String(padding);
            }
        }

        /// <summary>
        /// Right pad a String with a specified character.
        /// 
        /// Pad to a size of n.
        /// 
        ///    StringUtils.shiftRightPad(null, *, *)      = null
        ///    StringUtils.shiftRightPad("bat", 5, 'z')   = "batzz"
        ///    StringUtils.shiftRightPad("bat", 1, 'z')   = "bat"
        ///    StringUtils.shiftRightPad("bat", -1, 'z')  = "bat"
        /// </summary>
        /// <param name="str"></param>
        /// <param name="size"></param>
        /// <param name="padChar"></param>
        /// <returns></returns>
        private static String shiftRightPad(String str, int size, char padChar)
        {
            if (str == null)
            {
                return null;
            }
            // Uses the same limits as the char shiftLeftPad: no padding when size does not exceed
            // the length, and counts above PAD_LIMIT go to the String overload.
            int pads = size - str.Length;
            if (pads <= 0)
            {
                return str; // returns original String when possible
            }
            if (pads > PAD_LIMIT)
            {
                return shiftRightPad(str, size, padChar.ToString());
            }
            return str + shiftPadding(pads, padChar);
        }

        private static String shiftPadding(int repeat, char padChar)
        {
            // Both char pad methods return early when the count is zero or less, so they only call
            // this with positive counts.
            if (repeat < 0)
            {
                throw new System.IndexOutOfRangeException("Cannot pad a negative amount: " + repeat);
            }
            char[] buf = new char[repeat];
            for (int i = 0; i < buf.Length; i++)
            {
                buf[i] = padChar;
            }
            return new String(buf);
        }

        /// <summary>
        /// Checks if a String is empty ("") or null.
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool isEmpty(String str)
        {
            if (str == null || str.Length == 0)
            {
                return true;
            }
            return false;
        }

        /**
         * This method will get the time type for the given input format string.
         * 
         * @param formatString
         *          The input format string.
         * @param tokenName
         *          The name of the token
         * @return The time type, format of the time.
         */

        public static String getTimeTypeFormat(String formatString, String tokenName)
        {
            // Three-level lookup for the Type element inside Format inside the token's block. The
            // result is empty if any level is missing.
            return getSubString(getSubString(getSubString(formatString, tokenName), FORMAT), TYPE);
        }

        /**
         * This method will return a substring for the given format string.
         * 
         * @param formatString
         *          The format string.
         * @param token
         *          The name of the token
         * @return The sub string that is enclosed within the given token.
         */
        public static String getSubString(String formatString, String token)
        {
            // Takes the first opening tag and the first closing tag, with no awareness of nesting.
            // In <A><B>5</B></A>, token B gives 5 and token A gives <B>5</B>. A missing opening
            // tag gives an empty string. If no closing tag follows the opening tag, the length
            // goes negative and Substring throws ArgumentOutOfRangeException.
            String subString = "";
            String beginToken = getBeginToken(token);
            int orgBeginTokenPosition = formatString.IndexOf(beginToken);
            int orgEndTokenPosition = formatString.IndexOf(getEndToken(token));
            if (orgBeginTokenPosition >= 0)
            {
                int tempEndTokenPosition = orgBeginTokenPosition + beginToken.Length;
                subString = formatString.Substring(tempEndTokenPosition, orgEndTokenPosition - tempEndTokenPosition);
            }
            return subString;
        }

        /**
         * This method will return begin token for a given token name.
         * 
         * @param token
         *          The name of the token
         * @return The begin token.
         */
        public static String getBeginToken(String token)
        {
            return LESS_THAN + token + GREATER_THAN;
        }

        /**
         * This method will return end token for a given token name.
         * 
         * @param token
         *          The name of the token
         * @return The end token.
         */
        public static String getEndToken(String token)
        {
            return LESS_THAN + FORWARD_SLASH + token + GREATER_THAN;
        }

        /**
         * This method will remove the unsused tokens from the formatted data.
         * 
         * @param formattedData
         *          The formatted data.
         * @return Data without unused tokens.
         */

        public static String removeUnusedToken(String formattedData)
        {
            // Repeatedly takes the first PERCENT and the next one after it, then deletes every
            // occurrence of that delimited token until no pair remains. Each pass removes at least
            // the pair it found, so the loop ends. Writing PERCENT as %, A%X%B%Y%C becomes AB%Y%C
            // and then ABC, and a lone unmatched sign is left in place.
            int startTokenIndex = -1, endTokenindex = -1;

            do
            {
                startTokenIndex = formattedData.IndexOf(Constants.PERCENT);
                if (startTokenIndex >= 0)
                {

                    endTokenindex = formattedData.Substring(startTokenIndex + 1,
                            (formattedData.Length - (startTokenIndex + 1))).IndexOf(Constants.PERCENT);

                    if (endTokenindex >= 0)
                    {
                        String token = formattedData.Substring(startTokenIndex + 1,
                                (formattedData.Length - (startTokenIndex + 1))).Substring(0, endTokenindex);

                        formattedData = formattedData.Replace(Constants.PERCENT + token + Constants.PERCENT, "");
                    }
                }
            } while (startTokenIndex >= 0 && endTokenindex >= 0);
            return formattedData;
        }

        /**
         * @return the ASCII string for 0x10
         */
        public static String toAsciiString()
        {
            // Returns a one-character string with character code 16. replaceWithSpCharacter and
            // getFilteredSpecialTokensArray put it in place of PERCENT so the text is not read as
            // a token delimiter.
            char ch16 = (char)Convert.ToInt16(16);
            return ch16.ToString() ?? "";
        }

        /**
         * Re-structure the tokens existing in the input string array with the Record
         * token separator as the internal token %\t% or %\sp% to the new sybmol which
         * is implemented internally in the partswriter utility.
         * 
         * @param specialTokensArray
         *          the input string array which need to be converted to a new symbol
         *          internally.
         * 
         * @return the filtered special tokens array.
         */
        public static String[] getFilteredSpecialTokensArray(String[] specialTokensArray)
        {
            // Every PERCENT in each entry becomes character code 16, then the sequences around
            // TAB_TOKEN and SPACE_TOKEN are turned back, leaving those two as the only
            // PERCENT-delimited tokens. The output keeps the input's length and order, and a null
            // entry throws.
            String[] filteredSpecialTokensArray = new String[specialTokensArray.Length];

            for (int index = 0; index < specialTokensArray.Length; index++)
            {

                String filteredSplTokenValue = specialTokensArray[index]
                    .Replace(Constants.PERCENT, FileWritingUtility.toAsciiString());

                filteredSplTokenValue = filteredSplTokenValue
                        .Replace(FileWritingUtility.toAsciiString() + Constants.TAB_TOKEN + FileWritingUtility.toAsciiString(),
                        Constants.PERCENT + Constants.TAB_TOKEN + Constants.PERCENT);

                filteredSplTokenValue = filteredSplTokenValue
                        .Replace(FileWritingUtility.toAsciiString() + Constants.SPACE_TOKEN + FileWritingUtility.toAsciiString(),
                        Constants.PERCENT + Constants.SPACE_TOKEN + Constants.PERCENT);

                filteredSpecialTokensArray[index] = filteredSplTokenValue;
            }

            return filteredSpecialTokensArray;
        }

        public static String getDeCodeData(String partData)
        {
            String strUriDecode = "";
            try
            {
                // URL-decodes using UTF-8: plus signs become spaces and %XX sequences become bytes
                // that are read as UTF-8. Any exception is rethrown as PartsWriterException.
                strUriDecode = HttpUtility.UrlDecode(partData, System.Text.Encoding.UTF8);
            }
            catch (Exception e)
            {
                throw new PartsWriterException(e.Message);
            }
            return strUriDecode;
        }

        /**
         * This function returns a string in which any occurence of the reserved
         * characters from the users input is replaced by a valid character.
         * 
         * @param message
         *          The message string which contains occurences of the user reserved
         *          string.
         * @return the modified message string by replacing the user reserved
         *          characters.
         */

        public static String replaceWithSpCharacter(String message)
        {
            // Null gives an empty string rather than null. Every PERCENT becomes character code
            // 16, so a field value cannot open or close a PERCENT-delimited token in the record
            // template.
            String modifiedMessage = "";

            if (message != null)
            {
                modifiedMessage = message.Replace(Constants.PERCENT, toAsciiString());
            }

            return modifiedMessage;
        }

        /**
         * Method to convert ArrayList to an Array of String type.
         * 
         * @param arrayList
         *          ArrayList that needs to be converted
         * @return an array of String objects
         */
        public static String[] convertArrayListToStringArray(List<String> arrayList)
        {
            // Copies through an object array and ToString, keeping the order. A null element
            // throws NullReferenceException.
            object[] objectArray = arrayList.ToArray();


            String[] stringArray = new String[objectArray.Length];

            for (int index = 0; index < objectArray.Length; index++)
            {
                stringArray[index] = objectArray[index].ToString();
            }

            return stringArray;
        }

        public static List<String> convertStringArrayToArrayList(String[] stringArray)
        {
            // Copies the elements in order, nulls included. A null array throws.
            List<String> arrayList = new List<String>();

            for (int i = 0; i < stringArray.Length; i++)
            {
                arrayList.Add(stringArray[i]);
            }

            return arrayList;
        }

        public static String getSplTokenValue(String[] specialTokensArray, String specialTokenName)
        {
            // Each entry is read as name:value, split at its first colon, and the name is compared
            // case-insensitively. The loop does not stop on a match, so the last matching entry
            // wins: ["a:1","A:x:y"] looked up with A gives x:y. An entry without a colon makes
            // Substring throw, and no match gives an empty string.
            String splTokenValue = "";

            for (int i = 0; i < specialTokensArray.Length; i++)
            {
                String splTokenName = specialTokensArray[i].Substring(0, specialTokensArray[i].IndexOf(":"));
                if (specialTokenName.Equals(splTokenName, StringComparison.InvariantCultureIgnoreCase))
                {
                    splTokenValue = specialTokensArray[i].Substring(specialTokensArray[i].IndexOf(":") + 1,
                            specialTokensArray[i].Length - (specialTokensArray[i].IndexOf(":") + 1));
                }
            }
            return splTokenValue;
        }

        #endregion
    }
}
