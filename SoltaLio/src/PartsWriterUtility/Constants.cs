/*
 * Holds the shared names and values that the formatters match against template element names,
 * token names and control-code syntax, so that every formatter uses the same spellings. All
 * members are public static fields read at run time; some are built from others and depend on the
 * order in which they are declared.
 */
using System;
using System.Resources;
using System.Runtime.InteropServices;

namespace SoltaLio.PartsWriterUtility
{
    [ComVisible(false)]
    public class Constants
    {
        public Constants()
        {
        }

        /// <summary>
        /// Maximum Read Buffer Size
        /// </summary>
        public static int MAX_BUF = 8196;

        /// <summary>
        /// Maximum Record Size
        /// </summary>
        public static int REC_BUF = 1024;

        /// <summary>
        /// File status results are plain strings, so any comparison must match these exact
        /// spellings.
        /// </summary>
        public static String FILE_OK = "FILE_OK";
        public static String FILE_ERROR = "FILE_ERROR";

        public static String FILE_EMPTY = "FILE_EMPTY";

        public static String DIR_ERROR = "DIR_ERROR";

        /// <summary>
        /// Numeric format identifiers, numbered 1 to 5.
        /// </summary>
        public static int START_XML_16 = 1;
        public static int START_DTS_17 = 2;
        public static int START_XML_21 = 3;
        public static int DCS_GENERIC = 4;
        public static int Star_Xml_Generic = 5;

        //The format names below are hard coded to keep the Formatter plugin loosely coupled.
        //So these strings should not be changed!!!.

        public static String CSPS_FORMAT_NAME = "CSPS";

        /// <summary>
        /// GARTAVIK_SPECIAL_TOKEN holds the same text, PartFormatName, so either field matches the
        /// same token.
        /// </summary>
        public static String PART_FORMAT_NAME_TOKEN = "PartFormatName";

        public static String START_XML_16_FORMAT = "starxml1_6";

        public static String START_XML_21_FORMAT = "starxml2_1";

        public static String START_DTS_17_FORMAT = "stardts1_7";

        public static String PMPRO_DCS_GENERIC = "dcs_generic";

        public static String HEADER = "Header";

        /// <summary>
        ///   Key for the Date1 field which (MM-DD-HH-MM) in filename
        /// </summary>
        public static String DATE1_TOKEN = "Date1";

        /// <summary>
        ///   Key for the Date2 field
        /// </summary>
        public static String DATE2_TOKEN = "Date2";

        /// <summary>
        ///   Field new line Tab
        /// </summary>
        public static String NEW_LINE = "\n";

        /// <summary>
        ///   Key for the VIN
        /// </summary>
        public static String VIN_TOKEN = "VIN";

        /// <summary>
        ///   Key for order number
        /// </summary>
        public static String ORDER_NUMBER_TOKEN = "OrderNumber";

        /// <summary>
        ///   Key for the order type(New, Cancel, Update)
        /// </summary>
        public static String ORDER_TYPE_TOKEN = "OrderType";

        /// <summary>
        ///   Key for the delimiter to seperate part numbers
        /// </summary>
        public static String DELIMITER_TOKEN = "Delimiter";

        /// <summary>
        ///   Key for left alignment
        /// </summary>
        public static String LEFT_ALIGNMENT = "Left";

        /// <summary>
        ///   Key for space
        /// </summary>
        public static String SPACE = " ";

        /// <summary>
        ///   Key for tab
        /// </summary>
        public static String TAB_SPACE = "\t";

        /// <summary>
        ///   Key for the dealer code
        /// </summary>
        public static String DEALER_CODE_TOKEN = "DealerCode";

        /// <summary>
        ///   Key for the record element
        /// </summary>
        public static String RECORD_TOKEN = "Record";

        /// <summary>
        ///   Key for the Special Tokens element
        /// </summary>
        public static String SPECIAL_TOKENS = "SpecialTokens";

        /// <summary>
        ///   Key for the part number element
        /// </summary>
        public static String PART_NUMBER_TOKEN = "PartNumber";

        /// <summary>
        ///   Key for the Trailer element
        /// </summary>
        public static String TRAILER_TOKEN = "Trailer";

        public static String SEPARATOR = "Separator";
        /// <summary>
        ///   Key for the Token element
        /// </summary>
        public static String TOKEN = "Token";

        /// <summary>
        ///   Key for the Quantity element
        /// </summary>
        public static String QTY_TOKEN = "Qty";

        /// <summary>
        /// Quantity, Qty and QTY are three different keys, because string comparisons here are
        /// case-sensitive and whole-word.
        /// </summary>
        public static String PIA_QTY_TOKEN = "Quantity";

        /// <summary>
        ///   Key for the description element
        /// </summary>
        public static String DESCRIPTION_TOKEN = "Description";

        /// <summary>
        ///   Key for maximum number of records allowed token
        /// </summary>
        public static String MAX_RECORD_TOKEN = "MaxRecords";

        /// <summary>
        /// Bare names SPACE and TAB; the control-code replacement in AbstractPartsFormatter uses
        /// its own %SPACE% and %TAB% fields instead.
        /// </summary>
        public static String SPACE_TOKEN = "SPACE";
        public static String TAB_TOKEN = "TAB";
        public static String COMMA_TOKEN = ",";
        /// <summary>
        /// Special-token entries are split into name and value at the first colon, so values may
        /// contain colons but names may not.
        /// </summary>
        public static String COLON_TOKEN = ":";
        public static String SEMICOLON_TOKEN = ";";
        public static String PMPRO_STAR_XML_GENERIC = "Star_Xml_Generic";
        public static String XML_RECORD_TOKEN = "XMLRecordTemplate";
        public static String XML_HEADER_TOKEN = "XMLHeaderTemplate";
        public static String XML_END_TEMPLATE_TOKEN = "XMLEndTemplate";
        public static String CR_LF_TOKEN = "CR LF";
        public static String WRITE_MODE_TOKEN = "WriteMode";
        public static String APPEND = "Append";

        /// <summary>
        ///   Key for encoding
        /// </summary>
        public static String ENCODE_TOKEN = "Encoding";

        /// <summary>
        ///   Key for Date token
        /// </summary>
        public static String DATE_TOKEN = "Date";

        /// <summary>
        ///   Key for Time Token
        /// </summary>
        public static String TIME_TOKEN = "Time";

        public static String TIME1_TOKEN = "Time1";
        /// <summary>
        /// Token names are written between two of these in templates, so the name VIN appears as
        /// %VIN%.
        /// </summary>
        public static String PERCENT = "%";

        /// <summary>
        ///   Key for Date format supported
        /// </summary>
        public static String MONTH = "MONTH";

        public static String DAY = "DAY";
        public static String YEAR = "YEAR";
        public static String HOUR = "HOUR";
        public static String MINUTE = "MINUTE";
        public static String SECOND = "SECOND";

        /// <summary>
        ///   Key for quantity token
        /// </summary>
        public static String FORMATTED_QTY_TOKEN = "FormattedQty";

        /// <summary>
        ///   CR
        /// </summary>
        public static String CR = "\r";

        /// <summary>
        ///   LF
        /// </summary>
        public static String LF = "\n";

        public static String DATE_TIME = "DATETIME";

        /// <summary>
        ///   Gartavik Token
        /// </summary>
        public static String GARTAVIK_TOKEN = "GARTAVIK";

        public static String GARTAVIK_AUTO_TRAILING_ZEROS_TOKEN = "GARTAVIK_AUTO_TRAILING_ZEROS";
        public static String GARTAVIK_SPECIAL_TOKEN = "PartFormatName";

        /// <summary>
        ///   Format
        /// </summary>
        public static String FORMAT_TOKEN = "Format";

        public static String NULL_TOKEN = "NULL";
        public static String PARTS_DATA_STRING_LINE_SEPARATOR = "~";
        /* Parts List Writer begins */
        public static String CONFIGURATION_TYPE = "ConfigurationType";
        public static String VALUE = "Value";
        public static String UTF_8 = "UTF-8";

        /// <summary>
        /// .NET pattern of day, month and four-digit year followed by 24-hour time; MM is the month
        /// and mm the minutes.
        /// </summary>
        public static String SIMPLE_DATE_FORMAT = "dd/MM/yyyy HH:mm:ss";

        //CAPPS Params
        public static String DEALER_CODE_IN_CAPPS = "DEALERCODE";
        public static String PART_NUMBER_IN_CAPPS = "PARTNUMBER";
        public static String CAPITAL_QTY = "QTY";
        public static String PART_TYPE_IN_CAPPS = "PARTTYPE";
        public static String DESC_IN_CAPPS = "DESC";

        /// <summary>
        /// Attribute tested in the special-token XPath that getGartavikSpecialTokensAttribute builds.
        /// </summary>
        public static String NAME = "name";
        /// <summary>
        /// The empty string that checkSpecialTokenArrayValueIsAvailable compares a value against.
        /// </summary>
        public static String NO_SPACE = "";
        /// <summary>
        /// Names the section from which CSPSPartsFormatter reads AcceptLength values.
        /// </summary>
        public static String TOKENS = "Tokens";
        public static String EXTRA_TOKENS = "extraTokens";
        public static String REFID_TOKEN = "REFID";
        /// <summary>
        /// Built from fields declared above it; static initializers run in textual order, so moving
        /// any of them below this line would put null into the array.
        /// </summary>
        public static String[] tokensArray = new String[]{VIN_TOKEN, DEALER_CODE_IN_CAPPS, PART_NUMBER_IN_CAPPS, CAPITAL_QTY, PART_TYPE_IN_CAPPS, DESC_IN_CAPPS, DATE1_TOKEN, TIME1_TOKEN, DATE_TIME, MONTH, DAY, YEAR, HOUR, MINUTE, SECOND};

        /// <summary>
        /// Compared in pairs by CSPSPartsFormatter: PartShipToCode in a record against ShipToCode
        /// in the header, and CarrierCode in a record against Carrier in the header.
        /// </summary>
        public static String PART_SHIP_TO_CODE_TOKEN = "PartShipToCode";
        public static String SHIP_TO_CODE_TOKEN = "ShipToCode";

        public static String CARRIER_CODE_TOKEN = "CarrierCode";
        public static String CARRIER_TOKEN = "Carrier";

        public static String EPARTS_RETURN_FORMAT_NAME = "eParts_Return";
        public static String EPARTS_ORDER_FORMAT_NAME = "eParts_Order";

        /// <summary>
        /// The C# text is a backslash and a dot, which a Regex reads as a literal dot; used as a
        /// plain string it is two characters.
        /// </summary>
        public static String FILE_NAME_DELIMITER = "\\.";

        /// <summary>
        /// Element name read by isEscapeXml.
        /// </summary>
        public static String ESCAPEXML = "EscapeXml";

        public static String MAX_RECORD_SIZE = "MaxRecordSize";
        public static String BODY_REPETITION_FACTOR = "Repetition_Factor_Body";
        public static String BODY_TOKEN = "Body";
        public static String MLT = "MLT";
        public static String CNT = "CNT";
        public static String LST = "LST";

        public static String LINESEPARATOR_TOKEN = "LineSeparator";
        public static String LINEFEED_TOKEN = "LF";
        public static String LINE_SEPARATOR = "line.separator";
        public static String CRLF = "\r\n";

        /// <summary>
        /// MESSAGE_SEQUENCE_TOKEN wrapped in PERCENT signs, so the two must be changed together.
        /// </summary>
        public static String MESSAGE_SEQUENCE_NUMBER = "%Message_Sequence%";
        public static String MESSAGE_SEQUENCE_TOKEN = "Message_Sequence";
        public static String PART_TYPE_TOKEN = "PartType";


        /// <summary>
        /// The prefix replaceHexCodes strips. HEX_REGEX matches %0x, then one or more hex digits,
        /// then %, for example %0x1B%; the regex ignores case, but the Replace that strips this
        /// prefix does not.
        /// </summary>
        public static string HEXSTART = "%0x";
        /// <summary>
        /// The C# text is three characters: percent, backslash and u.
        /// </summary>
        public static string UNICODE_START = "%\\u";
        public static string HEX_REGEX = "%0x[\\dA-Fa-f]+%";
        /// <summary>
        /// Matches entities such as &amp;#x41;, and the three-character length of HTML_HEX is the
        /// prefix that replaceHtmlHexEntities skips.
        /// </summary>
        public static string HTML_HEX_REGEX = "&#x[\\dA-Fa-f]+;";
        public static string HTML_HEX = "&#x";
        public static string AMP = "&";
        public static string SINGLE_QUOTE = "'";
        public static string DOUBLE_QUOTE = "\"";
        /// <summary>
        /// Used to rebuild the SpecialTokens wrapper element before parsing.
        /// </summary>
        public static string LT = "<";
        public static string GT = ">";

        //CharCode
        public static string AMP_CHAR_CODE_NO_PERCENT = "0x026";
        /// <summary>
        /// Static initializers run in declaration order, so each _NO_PERCENT field must stay above
        /// the field built from it. AMP_CHAR_CODE becomes %0x026%, which HEX_REGEX matches and
        /// replaceHexCodes turns into the character with code 0x26.
        /// </summary>
        public static string AMP_CHAR_CODE = "%" + AMP_CHAR_CODE_NO_PERCENT + "%";

        public static string DOUBLE_QUOTE_CHAR_CODE_NO_PERCENT = "0x022";
        public static string DOUBLE_QUOTE_CHAR_CODE = "%" + DOUBLE_QUOTE_CHAR_CODE_NO_PERCENT + "%";

        public static string SINGLE_QUOTE_CHAR_CODE_NO_PERCENT = "0x027";
        public static string SINGLE_QUOTE_CHAR_CODE = "%" + SINGLE_QUOTE_CHAR_CODE_NO_PERCENT + "%";

        public static string LT_CHAR_CODE_NO_PERCENT = "0x03c";
        public static string LT_CHAR_CODE = "%" + LT_CHAR_CODE_NO_PERCENT + "%";

        /// <summary>
        /// Uses an uppercase E, which works because the regex ignores case and Convert.ToInt32 in
        /// base 16 accepts either case.
        /// </summary>
        public static string GT_CHAR_CODE_NO_PERCENT = "0x03E";
        public static string GT_CHAR_CODE = "%" + GT_CHAR_CODE_NO_PERCENT + "%";

    }
}
