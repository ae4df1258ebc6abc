/*
 * Converts a parts export format between two forms: an XML format template string, and a
 * PIA4PartFormat settings object that a configuration window can edit. getFileFormatRequest reads
 * the template field by field through getFormatAttribute. getFormatAttribute wraps each section in
 * a bare element and queries it with getNodeList. Along the way, percent tokens such as %SPACE%
 * become displayable tokens such as <SPACE>. ConvertRequestBeanToFormatTemplate goes the other
 * way: it turns displayable tokens back with ReplaceTokens, escapes the values, and takes file
 * name, folder and write mode from a session config. Apart from its static logger, the class keeps
 * no state between calls.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;

using SoltaLio.Domain;
using SoltaLio.Pia;
using log4net;
using Microsoft.VisualBasic;


namespace SoltaLio.PartsWriterUtility
{
    public class FileFormatter
    {
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        #region Private Methods
       /// <summary>
       /// Builds the editable settings object from a template string. The name fields are always
       /// copied from the parameters, and everything else is read from the template. Pad, header,
       /// record, separator and trailer text are converted to displayable tokens. Returns null if
       /// the template is null, and a partly filled object if parsing stops midway.
       /// </summary>
       public PIA4PartFormat getFileFormatRequest(string filePath, string fileName, string formatName, string formatTemplateString)
        {

            PIA4PartFormat request = null;
            log.Info("FileFormatter.getFileFormat() enter>>" + formatTemplateString);

            try
            {

                // An empty template yields an object carrying only the format name, file name and
                // path, with every other setting at its default. A null template throws here, is
                // caught below, and the method returns null.
                if (formatTemplateString.Length == 0)
                {
                    log.Debug("FileFormatter empty template string in request");
                    request = new PIA4PartFormat();
                    request.PartFormatName = formatName;
                    request.FileName = fileName;
                    request.FilePath = filePath;
                }
                else
                {
                    log.Debug("FileFormatter request with parameters");
                    XmlDocument root = ISUtility.getDocumentFromRequest(formatTemplateString);
                    request = new PIA4PartFormat();
                    request.PartFormatName = formatName;
                    request.FileName = fileName;
                    request.FilePath = filePath;

                    request.WriteMode = FileWritingUtility.getSubString(formatTemplateString, Constants.WRITE_MODE_TOKEN);
                    request.Encoding = FileWritingUtility.getSubString(formatTemplateString, Constants.ENCODE_TOKEN);
                    // EscapeXml is set for "true" or "false" in any letter case, such as the "True"
                    // that ConvertRequestBeanToFormatTemplate writes; any other value leaves the
                    // default.
                    if (FileWritingUtility.getSubString(formatTemplateString, Constants.ESCAPEXML).Equals("true", StringComparison.InvariantCultureIgnoreCase) || FileWritingUtility.getSubString(formatTemplateString, Constants.ESCAPEXML).Equals("false", StringComparison.InvariantCultureIgnoreCase))
                    {
                        request.EscapeXml = bool.Parse(FileWritingUtility.getSubString(formatTemplateString, Constants.ESCAPEXML));
                    }
                    //Tokens
                    if (getFormatAttribute(formatTemplateString, PIA4Constants.partNumberFieldLengthExpr, PIA4Constants.TOKENS).Length > 0)
                    {
                        // A nonempty field length is what turns part number formatting on. A
                        // length that is not an integer makes Int32.Parse throw, which ends
                        // parsing and keeps only the fields already set.
                        request.IsFormatPartNumber = true;
                        request.PartFieldLength = Int32.Parse(this.getFormatAttribute(formatTemplateString, PIA4Constants.partNumberFieldLengthExpr, PIA4Constants.TOKENS));
                        request.PartAlignment = getFormatAttribute(formatTemplateString, PIA4Constants.partNumberAlignmentExpr, PIA4Constants.TOKENS);
                        // Pad values are shown in the window as displayable tokens, e.g. a stored
                        // "%SPACE%" becomes "<SPACE>".
                        request.PartPad = ReplacePercentTokensWithDisplayableTokens(getFormatAttribute(formatTemplateString, PIA4Constants.partNumberPadExpr, PIA4Constants.TOKENS));
                    }
                    if (this.getFormatAttribute(formatTemplateString, PIA4Constants.descFieldLengthExpr, PIA4Constants.TOKENS).Length > 0)
                    {
                        request.IsFormatDesc = true;
                        request.DescFieldLength = Int32.Parse(getFormatAttribute(formatTemplateString, PIA4Constants.descFieldLengthExpr, PIA4Constants.TOKENS));
                        request.DescAlignment = getFormatAttribute(formatTemplateString, PIA4Constants.descAlignmentExpr, PIA4Constants.TOKENS);
                        request.DescPad = ReplacePercentTokensWithDisplayableTokens(getFormatAttribute(formatTemplateString, PIA4Constants.descPadExpr, PIA4Constants.TOKENS));
                    }
                    if (getFormatAttribute(formatTemplateString, PIA4Constants.qtyFieldLengthExpr, PIA4Constants.TOKENS).Length > 0)
                    {
                        request.IsFormatQty = true;
                        request.QtyFieldLength = Int32.Parse(getFormatAttribute(formatTemplateString, PIA4Constants.qtyFieldLengthExpr, PIA4Constants.TOKENS));
                        request.QtyAlignment = getFormatAttribute(formatTemplateString, PIA4Constants.qtyAlignmentExpr, PIA4Constants.TOKENS);
                        request.QtyPad = ReplacePercentTokensWithDisplayableTokens(getFormatAttribute(formatTemplateString, PIA4Constants.qtyPadExpr, PIA4Constants.TOKENS));
                    }
                    // The VIN block that ConvertRequestBeanToFormatTemplate writes is read the same way.
                    if (getFormatAttribute(formatTemplateString, "//Tokens/" + Constants.VIN_TOKEN + "/Format/FieldLength", PIA4Constants.TOKENS).Length > 0)
                    {
                        request.IsFormatVIN = true;
                        request.VinFieldLength = Int32.Parse(getFormatAttribute(formatTemplateString, "//Tokens/" + Constants.VIN_TOKEN + "/Format/FieldLength", PIA4Constants.TOKENS));
                        request.VinAlignment = getFormatAttribute(formatTemplateString, "//Tokens/" + Constants.VIN_TOKEN + "/Format/Alignment", PIA4Constants.TOKENS);
                        request.VinPad = ReplacePercentTokensWithDisplayableTokens(getFormatAttribute(formatTemplateString, "//Tokens/" + Constants.VIN_TOKEN + "/Format/PadCharacter", PIA4Constants.TOKENS));
                    }
                    // getFormatAttribute returns an empty string, never null, so header, record,
                    // separator and trailer are always assigned. They become empty strings when
                    // the template lacks them.
                    if ( getFormatAttribute(formatTemplateString, PIA4Constants.headerExpr, PIA4Constants.HEADER) != null)
                    {
                        request.Header = ReplacePercentTokensWithDisplayableTokens(getFormatAttribute(formatTemplateString, PIA4Constants.headerExpr, PIA4Constants.HEADER));
                    }
                    if (getFormatAttribute(formatTemplateString, PIA4Constants.recordExpr, PIA4Constants.RECORD) != null)
                    {
                        request.Record = ReplacePercentTokensWithDisplayableTokens(getFormatAttribute(formatTemplateString, PIA4Constants.recordExpr, PIA4Constants.RECORD));
                    }
                    if (getFormatAttribute(formatTemplateString, PIA4Constants.separatorExpr, PIA4Constants.SEPARATOR) != null)
                    {
                        request.Separator = ReplacePercentTokensWithDisplayableTokens(getFormatAttribute(formatTemplateString, PIA4Constants.separatorExpr, PIA4Constants.SEPARATOR));
                    }
                    if (getFormatAttribute(formatTemplateString, PIA4Constants.trailerExpr, PIA4Constants.TRAILER) != null)
                    {
                        request.Trailer = ReplacePercentTokensWithDisplayableTokens(getFormatAttribute(formatTemplateString, PIA4Constants.trailerExpr, PIA4Constants.TRAILER));
                    }
                    // MaxRecords stays at its default when the template has no value for it.
                    if (getFormatAttribute(formatTemplateString, PIA4Constants.MAX_RECORDS_EXPR, PIA4Constants.MAX_RECORDS).Length > 0)
                    {
                        request.MaxRecords = Int32.Parse(getFormatAttribute(formatTemplateString, PIA4Constants.MAX_RECORDS_EXPR, PIA4Constants.MAX_RECORDS));
                    }
                }
            }
            catch (Exception e)
            {
                // Failures are logged, not rethrown, so the caller receives whatever was built
                // before the exception.
                log.Error("Exception in FileFormatter " + e.Message) ;
            }
            log.Debug("<< fileWriterRequest >>" + (request != null ? request.ToString() : "null"));
            return request;
        }
       /// <summary>
       /// Serializes the settings object into fixed-shape template text wrapped in the literal
       /// CDATA markers shown. Unlike ConvertRequestBeanToFormatTemplate, it writes all four token
       /// blocks whatever the IsFormat flags say. It also inserts values without escaping or token
       /// translation, and takes file name, path and write mode from the request itself.
       /// </summary>
       public string getFileFormatTemplate(PIA4PartFormat request)
{
System.Text.StringBuilder strFormatTemplate = new System.Text.StringBuilder();
strFormatTemplate.Append("![CDATA[<PartsFormat xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xsi:schemaLocation=\"http://partsformat.example/FormatTemplate.xsd\" xmlns=\"http://partsformat.example/FormatTemplate.xsd\">\n");
strFormatTemplate.Append("<PartFormatName>" + request.PartFormatName + "</PartFormatName>");
strFormatTemplate.Append("<Filename>" + request.FileName + "</Filename>");
strFormatTemplate.Append("<FullPath>" + request.FilePath + "</FullPath>");
strFormatTemplate.Append("<WriteMode>" + request.WriteMode + "</WriteMode>");
// Encoding is always written as UTF-8; request.Encoding is not used here.
strFormatTemplate.Append("<Encoding>UTF-8</Encoding>");
strFormatTemplate.Append("<EscapeXml>" + request.EscapeXml.ToString() + "</EscapeXml>");

strFormatTemplate.Append("<Tokens>");
strFormatTemplate.Append("<PartNumber><Format>");
strFormatTemplate.Append("<FieldLength>"+ request.PartFieldLength.ToString() + "</FieldLength>");
strFormatTemplate.Append("<Alignment>" + request.PartAlignment + "</Alignment>");
strFormatTemplate.Append("<PadCharacter>" + request.PartPad + "</PadCharacter>");
strFormatTemplate.Append("</Format></PartNumber>");
strFormatTemplate.Append("<Qty><Format>");
strFormatTemplate.Append("<FieldLength>" + request.QtyFieldLength.ToString() + "</FieldLength>");
strFormatTemplate.Append("<Alignment>" + request.QtyAlignment + "</Alignment>");
strFormatTemplate.Append("<PadCharacter>" + request.QtyPad + "</PadCharacter>");
strFormatTemplate.Append("</Format></Qty>");
strFormatTemplate.Append("<Description><Format>");
strFormatTemplate.Append("<FieldLength>" + request.DescFieldLength.ToString() + "</FieldLength>");
strFormatTemplate.Append("<Alignment>" + request.DescAlignment + "</Alignment>");
strFormatTemplate.Append("<PadCharacter>" + request.DescPad + "</PadCharacter>");
strFormatTemplate.Append("</Format></Description>");
strFormatTemplate.Append("<VIN><Format>");
strFormatTemplate.Append("<FieldLength>" + request.VinFieldLength.ToString() + "</FieldLength>");
strFormatTemplate.Append("<Alignment>" + request.VinAlignment + "</Alignment>");
strFormatTemplate.Append("<PadCharacter>" + request.VinPad + "</PadCharacter>");
strFormatTemplate.Append("</Format></VIN>");
strFormatTemplate.Append("</Tokens>");

strFormatTemplate.Append("<Header><Token>" + request.Header + "</Token></Header>");
strFormatTemplate.Append("<Record><Token>" + request.Record + "</Token></Record>");
strFormatTemplate.Append("<Separator><Token>" + request.Separator + "</Token></Separator>");

strFormatTemplate.Append("<Trailer><Token>" + request.Trailer + "</Token></Trailer>");
strFormatTemplate.Append("</PartsFormat>]]");
return strFormatTemplate.ToString();
}
        /// <summary>
        /// Defaults the quantity element name to Constants.PIA_QTY_TOKEN;
        /// FileFormatUtilityController instead passes Constants.QTY_TOKEN.
        /// </summary>
        public string ConvertRequestBeanToFormatTemplate(PIA4PartFormat request, PIA4SessionConfig sessionConfig)
        {
            return ConvertRequestBeanToFormatTemplate(request, sessionConfig, Constants.PIA_QTY_TOKEN);
        }
        /// <summary>
        /// Serializes the settings object into a format template XML string. Text values pass
        /// through escapeXmlEntitiesAsCharacterCodes, and token fields are first translated from
        /// displayable form by ReplaceTokens, e.g. "&lt;SPACE&gt;" back to "%SPACE%". A part
        /// number, quantity, description or VIN block is written only when its IsFormat flag is
        /// set. Header, record, separator, trailer and max records are always written.
        /// quantityElementName sets the element name of the quantity block.
        /// </summary>
        public string ConvertRequestBeanToFormatTemplate(PIA4PartFormat request, PIA4SessionConfig sessionConfig, String quantityElementName)
        {
            log.Debug("FileFormatter::CovertRequestBeanToFormatTemplate enter, using quantityElementName >" + quantityElementName + "<");

            System.Text.StringBuilder outputTemplate = new System.Text.StringBuilder();
            outputTemplate.Append("<PartsFormat xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xsi:schemaLocation=\"http://partsformat.example/FormatTemplate.xsd\" xmlns=\"http://partsformat.example/FormatTemplate.xsd\">");
            // The format name comes from the request, but file name, folder and write mode come
            // from sessionConfig. Those session fields must be filled for the values to appear in
            // the template.
            outputTemplate.Append(FileWritingUtility.getBeginToken(Constants.PART_FORMAT_NAME_TOKEN) + FileWritingUtility.escapeXmlEntitiesAsCharacterCodes(request.PartFormatName) + FileWritingUtility.getEndToken(Constants.PART_FORMAT_NAME_TOKEN));
            outputTemplate.Append(FileWritingUtility.getBeginToken(PIA4Constants.FILE_NAME_TOKEN) + FileWritingUtility.escapeXmlEntitiesAsCharacterCodes(sessionConfig.FileName) + FileWritingUtility.getEndToken(PIA4Constants.FILE_NAME_TOKEN));
            outputTemplate.Append(FileWritingUtility.getBeginToken(PIA4Constants.FULL_PATH_TOKEN) + FileWritingUtility.escapeXmlEntitiesAsCharacterCodes(sessionConfig.FileFolder) + FileWritingUtility.getEndToken(PIA4Constants.FULL_PATH_TOKEN));
            outputTemplate.Append(FileWritingUtility.getBeginToken(Constants.WRITE_MODE_TOKEN) + FileWritingUtility.escapeXmlEntitiesAsCharacterCodes(sessionConfig.FileAction) + FileWritingUtility.getEndToken(Constants.WRITE_MODE_TOKEN));
            // Encoding, EscapeXml, the session flags and Delay are appended without escaping.
            outputTemplate.Append(FileWritingUtility.getBeginToken(Constants.ENCODE_TOKEN) + request.Encoding + FileWritingUtility.getEndToken(Constants.ENCODE_TOKEN));
            outputTemplate.Append(FileWritingUtility.getBeginToken(Constants.ESCAPEXML) + request.EscapeXml.ToString()  + FileWritingUtility.getEndToken(Constants.ESCAPEXML));
            outputTemplate.Append(FileWritingUtility.getBeginToken(PIA4Constants.PROGRAM_LAUNCH_DELAY) + sessionConfig.WinProgramLaunchDelay.ToString() + FileWritingUtility.getEndToken(PIA4Constants.PROGRAM_LAUNCH_DELAY));
            outputTemplate.Append(FileWritingUtility.getBeginToken(PIA4Constants.WRITE_FILE_ONLY) + sessionConfig.WriteFileOnly.ToString() + FileWritingUtility.getEndToken(PIA4Constants.WRITE_FILE_ONLY));
            outputTemplate.Append(FileWritingUtility.getBeginToken(PIA4Constants.APP_DOCK_SIDE) + sessionConfig.WindowOrientation + FileWritingUtility.getEndToken(PIA4Constants.APP_DOCK_SIDE));
            outputTemplate.Append(FileWritingUtility.getBeginToken(PIA4Constants.REVERSE_LIST) + sessionConfig.ReverseList.ToString() + FileWritingUtility.getEndToken(PIA4Constants.REVERSE_LIST));
            outputTemplate.Append(FileWritingUtility.getBeginToken(PIA4Constants.DELAY_TOKEN) + request.Delay + FileWritingUtility.getEndToken(PIA4Constants.DELAY_TOKEN));
             outputTemplate.Append(FileWritingUtility.getBeginToken(PIA4Constants.TOKENS));
            // Each field block nests begin/end pairs in the order field, Format, then FieldLength,
            // Alignment and PadCharacter, closing in reverse.
            if (request.IsFormatPartNumber)
            {
                outputTemplate.Append(FileWritingUtility.getBeginToken(Constants.PART_NUMBER_TOKEN));
                outputTemplate.Append(FileWritingUtility.getBeginToken(Constants.FORMAT_TOKEN));
                outputTemplate.Append(FileWritingUtility.getBeginToken(PIA4Constants.FIELDLENGTH_TOKEN) + request.PartFieldLength.ToString() + FileWritingUtility.getEndToken(PIA4Constants.FIELDLENGTH_TOKEN));
                outputTemplate.Append(FileWritingUtility.getBeginToken(PIA4Constants.ALIGNMENT_TOKEN) + request.PartAlignment + FileWritingUtility.getEndToken(PIA4Constants.ALIGNMENT_TOKEN));
                // Order matters here. replaceWithSpCharacter runs first, then ReplaceTokens turns
                // displayable tokens into percent tokens or characters, and escaping comes last.
                // That way any character produced by the translation, such as one from a numeric
                // code, is escaped too.
                outputTemplate.Append(FileWritingUtility.getBeginToken(PIA4Constants.PADCHARACTER_TOKEN) + FileWritingUtility.escapeXmlEntitiesAsCharacterCodes(ReplaceTokens(FileWritingUtility.replaceWithSpCharacter(request.PartPad))) + FileWritingUtility.getEndToken(PIA4Constants.PADCHARACTER_TOKEN));
                outputTemplate.Append(FileWritingUtility.getEndToken(Constants.FORMAT_TOKEN));
                outputTemplate.Append(FileWritingUtility.getEndToken(Constants.PART_NUMBER_TOKEN));
            }

            if (request.IsFormatQty)
            {
                // The quantity block opens and closes with quantityElementName, so both tags
                // follow the caller's choice.
                outputTemplate.Append(FileWritingUtility.getBeginToken(quantityElementName));
                outputTemplate.Append(FileWritingUtility.getBeginToken(Constants.FORMAT_TOKEN));
                outputTemplate.Append(FileWritingUtility.getBeginToken(PIA4Constants.FIELDLENGTH_TOKEN) + request.QtyFieldLength.ToString() + FileWritingUtility.getEndToken(PIA4Constants.FIELDLENGTH_TOKEN));
                outputTemplate.Append(FileWritingUtility.getBeginToken(PIA4Constants.ALIGNMENT_TOKEN) + request.QtyAlignment + FileWritingUtility.getEndToken(PIA4Constants.ALIGNMENT_TOKEN));
                outputTemplate.Append(FileWritingUtility.getBeginToken(PIA4Constants.PADCHARACTER_TOKEN) + FileWritingUtility.escapeXmlEntitiesAsCharacterCodes(ReplaceTokens(FileWritingUtility.replaceWithSpCharacter(request.QtyPad))) + FileWritingUtility.getEndToken(PIA4Constants.PADCHARACTER_TOKEN));
                outputTemplate.Append(FileWritingUtility.getEndToken(Constants.FORMAT_TOKEN));
                outputTemplate.Append(FileWritingUtility.getEndToken(quantityElementName));
            }
            if (request.IsFormatDesc)
            {
                outputTemplate.Append(FileWritingUtility.getBeginToken(Constants.DESCRIPTION_TOKEN));
                outputTemplate.Append(FileWritingUtility.getBeginToken(Constants.FORMAT_TOKEN));
                outputTemplate.Append(FileWritingUtility.getBeginToken(PIA4Constants.FIELDLENGTH_TOKEN) + request.DescFieldLength.ToString() + FileWritingUtility.getEndToken(PIA4Constants.FIELDLENGTH_TOKEN));
                outputTemplate.Append(FileWritingUtility.getBeginToken(PIA4Constants.ALIGNMENT_TOKEN) + request.DescAlignment + FileWritingUtility.getEndToken(PIA4Constants.ALIGNMENT_TOKEN));
                outputTemplate.Append(FileWritingUtility.getBeginToken(PIA4Constants.PADCHARACTER_TOKEN) + FileWritingUtility.escapeXmlEntitiesAsCharacterCodes(ReplaceTokens(FileWritingUtility.replaceWithSpCharacter(request.DescPad))) + FileWritingUtility.getEndToken(PIA4Constants.PADCHARACTER_TOKEN));
                outputTemplate.Append(FileWritingUtility.getEndToken(Constants.FORMAT_TOKEN));
                outputTemplate.Append(FileWritingUtility.getEndToken(Constants.DESCRIPTION_TOKEN));
            }

            if (request.IsFormatVIN)
            {
                outputTemplate.Append(FileWritingUtility.getBeginToken(Constants.VIN_TOKEN));
                outputTemplate.Append(FileWritingUtility.getBeginToken(Constants.FORMAT_TOKEN));
                outputTemplate.Append(FileWritingUtility.getBeginToken(PIA4Constants.FIELDLENGTH_TOKEN) + request.VinFieldLength.ToString() + FileWritingUtility.getEndToken(PIA4Constants.FIELDLENGTH_TOKEN));
                outputTemplate.Append(FileWritingUtility.getBeginToken(PIA4Constants.ALIGNMENT_TOKEN) + request.VinAlignment + FileWritingUtility.getEndToken(PIA4Constants.ALIGNMENT_TOKEN));
                outputTemplate.Append(FileWritingUtility.getBeginToken(PIA4Constants.PADCHARACTER_TOKEN) + FileWritingUtility.escapeXmlEntitiesAsCharacterCodes(ReplaceTokens(FileWritingUtility.replaceWithSpCharacter(request.VinPad))) + FileWritingUtility.getEndToken(PIA4Constants.PADCHARACTER_TOKEN));
                outputTemplate.Append(FileWritingUtility.getEndToken(Constants.FORMAT_TOKEN));
                outputTemplate.Append(FileWritingUtility.getEndToken(Constants.VIN_TOKEN));
            }

            outputTemplate.Append(FileWritingUtility.getEndToken(PIA4Constants.TOKENS));

            outputTemplate.Append(FileWritingUtility.getBeginToken(Constants.HEADER));
            // Header, record, separator and trailer are written even when empty: ReplaceTokens
            // maps null or empty text to an empty string, giving an empty Token element.
            outputTemplate.Append(FileWritingUtility.getBeginToken(Constants.TOKEN) + FileWritingUtility.escapeXmlEntitiesAsCharacterCodes(ReplaceTokens(FileWritingUtility.replaceWithSpCharacter(request.Header))) + FileWritingUtility.getEndToken(Constants.TOKEN));
            outputTemplate.Append(FileWritingUtility.getEndToken(Constants.HEADER));

            outputTemplate.Append(FileWritingUtility.getBeginToken(Constants.RECORD_TOKEN));
            outputTemplate.Append(FileWritingUtility.getBeginToken(Constants.TOKEN) + FileWritingUtility.escapeXmlEntitiesAsCharacterCodes(ReplaceTokens(FileWritingUtility.replaceWithSpCharacter(request.Record))) + FileWritingUtility.getEndToken(Constants.TOKEN));
            outputTemplate.Append(FileWritingUtility.getEndToken(Constants.RECORD_TOKEN));

            outputTemplate.Append(FileWritingUtility.getBeginToken(Constants.SEPARATOR));
            outputTemplate.Append(FileWritingUtility.getBeginToken(Constants.TOKEN) + FileWritingUtility.escapeXmlEntitiesAsCharacterCodes(ReplaceTokens(FileWritingUtility.replaceWithSpCharacter(request.Separator))) + FileWritingUtility.getEndToken(Constants.TOKEN));
            outputTemplate.Append(FileWritingUtility.getEndToken(Constants.SEPARATOR));

            outputTemplate.Append(FileWritingUtility.getBeginToken(Constants.TRAILER_TOKEN));
            outputTemplate.Append(FileWritingUtility.getBeginToken(Constants.TOKEN) + FileWritingUtility.escapeXmlEntitiesAsCharacterCodes(ReplaceTokens(FileWritingUtility.replaceWithSpCharacter(request.Trailer))) + FileWritingUtility.getEndToken(Constants.TOKEN));
            outputTemplate.Append(FileWritingUtility.getEndToken(Constants.TRAILER_TOKEN));

            // MaxRecords is written unconditionally, with no IsFormat-style flag guarding it.
            outputTemplate.Append(FileWritingUtility.getBeginToken(Constants.MAX_RECORD_TOKEN) + request.MaxRecords.ToString() + FileWritingUtility.getEndToken(Constants.MAX_RECORD_TOKEN));

            // Closes the root element opened by the literal at the start.
            // PIA4Constants.PARTFORMAT4 has to name that same element for the result to be
            // well-formed XML.
            outputTemplate.Append(FileWritingUtility.getEndToken(PIA4Constants.PARTFORMAT4));

            return outputTemplate.ToString();
        }
        #endregion

        #region Omni Hub functions
        /// <summary>
        /// Pretty print an XML string so that it is more readable
        /// </summary>
        /// <param name="xml">the xml that will be "prettified"</param>
        /// <returns>a readable version of the original xml</returns>
        private static string PrettyXmlPrint(string xml)
        {
            StringBuilder stringBuilder = new StringBuilder();

            // XElement.Parse throws XmlException on malformed input, and nothing in this method
            // catches it.
            XElement element = XElement.Parse(xml);

            System.Xml.XmlWriterSettings settings = new System.Xml.XmlWriterSettings();
            // Output has no XML declaration, is indented, and puts each attribute on its own line.
            settings.OmitXmlDeclaration = true;
            settings.Indent = true;
            settings.NewLineOnAttributes = true;

            using (System.Xml.XmlWriter xmlWriter = System.Xml.XmlWriter.Create(stringBuilder, settings))
            {
                element.Save(xmlWriter);
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Parses the whole string as an XML document; malformed or empty text makes LoadXml throw
        /// XmlException.
        /// </summary>
        public XmlDocument getDocumentFromRequest(string requestData)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(requestData);
            return document;
        }

        /// <summary>
        /// Parses templateData and evaluates the XPath expression against its root element. The
        /// namespace manager has no prefixes registered, so expressions must use unprefixed names,
        /// which match only elements in no namespace.
        /// </summary>
        public static XmlNodeList getNodeList(string templateData, string expression)
        {
            XmlNodeList nodes = null;
            try
            {
                XmlDocument document = new XmlDocument();
                document.LoadXml(templateData);
                System.Xml.XmlNode root = document.DocumentElement;
                System.Xml.XmlNamespaceManager ns = new System.Xml.XmlNamespaceManager(document.NameTable);
                nodes = root.SelectNodes(expression, ns) ;
            }
            catch (Exception e)
            {
                // Any parse or XPath failure surfaces as PartsWriterException carrying only the
                // original message.
                throw new PartsWriterException(e.Message);
            }
            return nodes;

        }
        #endregion
        #region Helper Functions
        /// <summary>
        /// Returns the inner text of the last node that expression matches within one section of
        /// the template. Returns an empty string when the section or node is missing or anything
        /// fails. The section text comes from getSubString for the token name and is parsed on its
        /// own, not as part of the whole template.
        /// </summary>
        private string getFormatAttribute(string formatTemplateString, string expression, string token)
        {
            string attribute = "";
            try
            {
                string cdata = FileWritingUtility.getSubString(formatTemplateString, token);
                if (cdata.Length > 0)
                {
                    // Wrapping the fragment in an element named after the token gives it a single
                    // root that declares no namespace, which unprefixed XPath names need. Empty
                    // content is left unwrapped; parsing an empty string fails and lands in the
                    // catch.
                    cdata = "<" + token + ">" + cdata + "</" + token + ">";
                }
                XmlNodeList nlist = FileFormatter.getNodeList(cdata, expression);

                // When several nodes match, the last one's text wins.
                for (int i = 0; i < nlist.Count; i++)
                {
                    attribute = nlist.Item(i).InnerText;
                }
            }
            catch (Exception e)
            {
                // Errors are logged at debug level only and yield an empty string.
                log.Debug(e.Message);
            }

            return attribute;
        }
        #endregion

    #region Special Tokens For Formatting
        /// <summary>
        /// Translates displayable tokens typed in the window into the template's percent form.
        /// Named tokens map directly, e.g. "&lt;TAB&gt;" to "%TAB%". A bracketed number becomes the
        /// character with that code, and any other bracketed word becomes a percent token. Null or
        /// empty input returns an empty string.
        /// </summary>
        public static string ReplaceTokens(string text)
        {
            if (text == null || text.Length == 0)
            {
                return "";
            }
            int pos = 0;
            int endPos = 0;
            string strNewValue = text;
            strNewValue = strNewValue.Replace("<Part #>", "%PartNumber%")
                .Replace("<Quantity>", "%Quantity%")
                .Replace("<Description>", "%Description%")
                .Replace("<SPACE>", "%SPACE%")
                .Replace("<ESCAPE>", "%ESCAPE%")
                .Replace("<TAB>", "%TAB%")
                .Replace("<CR>", "%CR%")
                .Replace("<LF>", "%LF%")
                .Replace("<PageHeader>", "%PageHeader%")
                .Replace("<Header>", "%Header%")
                .Replace("<Footer>", "%Footer%")
                .Replace("<PageFooter>", "%PageFooter%");

            // Strings.InStr and Strings.Mid count from 1. Example: in "A<44>B", pos is 2 and endPos
            // is 5. The text between, "44", is numeric, so every "<44>" is replaced by ',' (code
            // 44), giving "A,B". With no closing bracket endPos is 0, and "<>" gives a difference of
            // 1, so neither case changes the text.
            pos = Strings.InStr(1, strNewValue, "<", CompareMethod.Binary);
            while (pos > 0)
            {
                endPos = Strings.InStr(pos, strNewValue, ">", CompareMethod.Binary);
                if ((endPos - pos) > 1)
                {
                    if (Information.IsNumeric(Strings.Mid(strNewValue, pos + 1, endPos - 1 - pos)))
                    {
                        string oldValue = Strings.Mid(strNewValue, pos, endPos - pos + 1);
                        string returnedValue = Strings.Mid(strNewValue, pos + 1, endPos - 1 - pos);
                        returnedValue = AsciiToValue(returnedValue).ToString();
                        strNewValue = Strings.Replace(strNewValue, oldValue, returnedValue, 1, -1, CompareMethod.Binary);
                    }
                    else
                    {
                        // On the first non-numeric bracket pair, every '<' and '>' left in the
                        // text becomes '%', e.g. "<Foo>" becomes "%Foo%". This also ends the loop,
                        // since no '<' remains.
                        strNewValue = strNewValue.Replace("<", "%").Replace(">", "%");
                    }
                }
                // The search moves on from pos + 1, so a '<' produced at pos by a numeric code
                // such as <60> is not examined again.
                pos = Strings.InStr(pos + 1, strNewValue, "<", CompareMethod.Binary);
            }
            return strNewValue;
        }

        /// <summary>
        /// Works in the reverse direction, for display: percent tokens in stored templates become
        /// the bracketed forms the window shows. Both %Qty% and %FormattedQty% display as
        /// &lt;Quantity&gt;, which ReplaceTokens turns back into %Quantity%. %Delimiter%,
        /// %OrderNumber%, %DATETIME%, %DealerCode% and %OrderType% are removed. Null or empty input
        /// returns an empty string.
        /// </summary>
        public static string ReplacePercentTokensWithDisplayableTokens(string text)
        {
            if (text == null || text.Length == 0)
            {
                return "";
            }
            return text.Replace("%PartNumber%", "<Part #>")
                .Replace("%Qty%", "<Quantity>")
                .Replace("%FormattedQty%", "<Quantity>")
                .Replace("%Description%", "<Description>")
                .Replace("%SPACE%", "<SPACE>")
                .Replace("%ESCAPE%", "<ESCAPE>")
                .Replace("%TAB%", "<TAB>")
                .Replace("%CR%", "<CR>")
                .Replace("%LF%", "<LF>")
                .Replace("%PageHeader%", "<PageHeader>")
                .Replace("%Header%", "<Header>")
                .Replace("%Footer%", "<Footer>")
                .Replace("%PageFooter%", "<PageFooter>")
                .Replace("%NULL%", "<NULL>")
                .Replace("%VIN%", "<VIN>")
                .Replace("%Delimiter%", "")
                .Replace("%OrderNumber%", "")
                .Replace("%DATETIME%", "")
                .Replace("%DealerCode%", "")
                .Replace("%OrderType%", "");
        }

        /* Return the character for an ASCII value given as a string */
        private static char AsciiToValue(string str)
        {
            int ASCIIValue = 0;
            char value = '\0';

            /* strip out any additional 0s */
            str = str.TrimStart(new char[] { '0' });
            // Leading zeros are trimmed first, e.g. "065" becomes "65" and yields 'A'. A string of
            // zeros alone becomes empty, and it, like a decimal such as "1.5", leaves the value 0.
            Int32.TryParse(str, out ASCIIValue);
            // Only codes 9 through 122 are converted. Anything else returns the NUL character,
            // which ReplaceTokens still inserts as a one-character string.
            if (ASCIIValue >= 9 && ASCIIValue <= 122)
            {
                value = (char)ASCIIValue;
                log.Debug("<<Converted ASCII value>>" + value);
            }
            return value;
        }
        #endregion
    }
}
