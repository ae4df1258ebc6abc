/*
 * Holds the shared string names, XPath expressions, numeric offsets and one name lookup table that
 * the rest of the program reads. Every member is static, so callers read them without an instance
 * and all readers see the same values. Most members are public static fields that are not
 * readonly, so an assignment anywhere changes them for every reader in the process. The four
 * orientation values are const and are copied into any calling assembly at compile time. The XPath
 * strings repeat the element names held by the token constants, so changing one group without the
 * other makes them disagree. The closing table maps four format names to pia-prefixed keys with
 * the default case-sensitive comparer, and its indexer throws KeyNotFoundException for any other
 * name.
 */
using System;
using System.Collections.Generic;

namespace SoltaLio
{
    /// <summary>
    /// Static field initializers, including the dictionary, run once and in textual order, no later
    /// than the first access to a static field.
    /// </summary>
    public class PIA4Constants
    {
        /// <summary>
        /// The constructor does nothing, because all members are static and an instance carries no
        /// state of its own.
        /// </summary>
        public PIA4Constants()
        {
        }

        /// <summary>
        /// Each value is the literal lookup string, so editing a value, rather than its field name,
        /// changes what gets looked up.
        /// </summary>
        public static String DATAKEY = "Field0";
        public static String DATAVALUE = "Field1";
        public static String PARTLIST = "PartsList";
        public static String PARTFORMAT4 = "PartsFormat";
        public static String WINDOWHEIGHT = "WindowHeight";
        public static String WINDOWWIDTH = "WindowWidth";
        public static String WINDOWTOP = "WindowTop";
        public static String WINDOWLEFT = "WindowLeft";
        public static String WINDOWSTATE = "WindowState";
        public static String COL_CHECK_WIDTH = "ColCheckWidth";
        /// <summary>
        /// Width defaults are strings rather than numbers so that the description default "*" can
        /// share a type with numeric defaults like "100"; code reading them cannot assume an
        /// integer parse will succeed, since int.Parse("*") throws.
        /// </summary>
        public static String COL_CHECK_WIDTH_DEFAULT = "10";
        /// <summary>
        /// Each column has a width key and an index key, and only the width keys have a default
        /// here.
        /// </summary>
        public static String COL_CHECK_INDEX = "ColChecIndex";
        public static String COL_PARTNUMBER_WIDTH = "ColPartNumberWidth";
        public static String COL_PARTNUMBER_WIDTH_DEFAULT = "100";
        public static String COL_PARTNUMBER_INDEX = "ColPartNumberIndex";
        public static String COL_DESC_WIDTH = "ColDescWidth";
        public static String COL_DESC_WIDTH_DEFAULT = "*";
        public static String COL_DESC_INDEX = "ColDescIndex";
        public static String COL_QTY_WIDTH = "ColQtyWidth";
        public static String COL_QTY_WIDTH_DEFAULT = "100";
        public static String COL_QTY_INDEX = "ColQtyIndex";
        public static String NAME_SEPARATOR = "_";
        public static String HEADER = "Header";
        public static String RECORD = "Record";
        public static String SEPARATOR = "Separator";
        public static String TRAILER = "Trailer";
        public static String MAX_RECORDS = "MaxRecords";
        public static String TOKENS = "Tokens";
        public static String FILE_NAME_TOKEN = "FileName";
        public static String FULL_PATH_TOKEN = "FullPath";
        public static String PROGRAM_LAUNCH_DELAY = "ProgramLanuchDelay";
        public static String WRITE_FILE_ONLY = "WriteFileOnly";
        public static String APP_DOCK_SIDE = "AppDockSide";
        public static String REVERSE_LIST = "ReverseList";

        /// <summary>
        /// DELAY_TOKEN is the mixed-case "Delay", while the signatures below use uppercase "DELAY",
        /// so a case-sensitive search for DELAY_TOKEN never matches inside a signature.
        /// </summary>
        public static String DELAY_TOKEN = "Delay";
        /// <summary>
        /// DELAY_SIG and DELAY_SIG_PERCENT differ only in their first character, '&lt;' versus '%',
        /// and both are seven characters long.
        /// </summary>
        public static string DELAY_SIG = "<DELAY:";
        public static string DELAY_SIG_PERCENT = "%DELAY:";


        /// <summary>
        /// The escape start and end markers use the same two characters in mirror order, "^~" and
        /// "~^".
        /// </summary>
        public static string DELAY_ESC_START = "^~";
        public static string DELAY_ESC_END = "~^";
        /// <summary>
        /// DELAY_OFFSET equals the length of either signature: if "&lt;DELAY:" is found at index 3,
        /// then 3 + 7 = 10 is the index of the first character after the colon.
        /// </summary>
        public static int DELAY_OFFSET = 7;
        public static int DELAY_LEN = 4;

        /// <summary>
        /// APPEND and OVERWRITE are two distinct choices; ordinary string equality against them is
        /// case-sensitive, so "Overwrite" does not equal OVERWRITE.
        /// </summary>
        public static String APPEND = "Append";
        public static String OVERWRITE = "OverWrite";

        //Format Tokens and Values

        public static String partNumberFieldLengthExpr = "//Tokens/PartNumber/Format/FieldLength";
        /// <summary>
        /// These are XPath expressions in which the leading // matches the first step at any depth,
        /// so this one selects every PadCharacter, Alignment or FieldLength under Format under
        /// PartNumber under any Tokens element; a single-node select returns the first match in
        /// document order.
        /// </summary>
        public static String partNumberAlignmentExpr = "//Tokens/PartNumber/Format/Alignment";
        public static String partNumberPadExpr = "//Tokens/PartNumber/Format/PadCharacter";
        /// <summary>
        /// MAX_RECORDS_EXPR matches a MaxRecords element anywhere in the document, not only at the
        /// root, and its element name is the same text as MAX_RECORDS.
        /// </summary>
        public static String MAX_RECORDS_EXPR = "//MaxRecords";
        public static String qtyFieldLengthExpr = "//Tokens/Qty/Format/FieldLength";
        public static String qtyAlignmentExpr = "//Tokens/Qty/Format/Alignment";
        public static String qtyPadExpr = "//Tokens/Qty/Format/PadCharacter";
        public static String descFieldLengthExpr = "//Tokens/Description/Format/FieldLength";
        public static String descAlignmentExpr = "//Tokens/Description/Format/Alignment";
        public static String descPadExpr = "//Tokens/Description/Format/PadCharacter";

        /// <summary>
        /// The four section expressions select Token children of Header, Record, Separator and
        /// Trailer, the same names held by HEADER, RECORD, SEPARATOR and TRAILER; as node-set
        /// selectors, each can return zero, one or many elements.
        /// </summary>
        public static String headerExpr = "//Header/Token";
        public static String recordExpr = "//Record/Token";
        public static String separatorExpr = "//Separator/Token";
        public static String trailerExpr = "//Trailer/Token";

        /// <summary>
        /// These three names are the final steps of the per-field format expressions above, so
        /// renaming one here without its matching expression leaves the two disagreeing.
        /// </summary>
        public static String FIELDLENGTH_TOKEN = "FieldLength";
        public static String ALIGNMENT_TOKEN = "Alignment";
        public static String PADCHARACTER_TOKEN = "PadCharacter";

        //Search types
        public static String WINDOW_SEARCH_STARTSWITH = "startsWith";
        /// <summary>
        /// The three values are plain camel-case words, and exact string equality against them is
        /// case-sensitive.
        /// </summary>
        public static String WINDOW_SEARCH_CONTAINS = "contains";
        public static String WINDOW_SEARCH_EQUALS = "equals";

        //Java PIA Prop Constants
        public static String PIA_NONE = "piaNone";
        /// <summary>
        /// Each pia-prefixed string is the key itself, so two fields holding the same value would
        /// fetch the same entry.
        /// </summary>
        public static String PIA_ADD_SESSION = "piaAddSession";
        public static String PIA_ADD_NEW_SESSION = "piaAddNewSession";
        public static String PIA_BASED_ON_SESSION = "piaBasedOnSession";
        public static String PIA_WINDOW_CLASS = "piaWindowClass";
        public static String PIA_WINDOW_TITLE = "piaWindowTitle";

        public static String PIA_BROWSE = "piaBrowse";
        public static String PIA_CANCEL = "piaCancel";
        public static String PIA_DELETE = "piaDelete";
        public static String PIA_NEW = "piaNew";
        public static String PIA_OK = "piaOK";
        public static String PIA_RENAME = "piaRename";
        public static String PIA_EXIT = "piaExit";
        public static String PIA_BACK = "piaBack";
        public static String PIA_FINISH = "piaFinish";
        public static String PIA_EDIT = "piaEdit";
        public static String PIA_NEXT = "piaNext";
        public static String PIA_CUSTOM = "piaCustom";
        public static String PIA_WHERE_DISPLAY = "piaWhereDisplay";
        public static String PIA_RESTORE_PREV_LOC = "piaRetorePrevLoc";
        public static String PIA_IDENTIFY_WIN = "piaIdentifyWindow";
        public static String PIA_ATTACH_RUN_APP = "piaAttachRunApp";
        public static String PIA_LAUNCH_APP_ATTACH = "piaLaunchAppAttach";
        public static String PIA_WRITE_FILE = "piaWriteFile";
        public static String PIA_APPEND_FILE = "piaAppendFile";
        public static String PIA_OVERWRITE_FILE = "piaOverwriteFile";
        public static String PIA_SHOW_STATUS = "piaShowStatus";
        public static String PIA_PARTS = "piaParts";
        public static String PIA_FMT_PART = "piaFmtPart";
        public static String PIA_FMT_DESC = "piaFmtDesc";
        public static String PIA_MAX_REC = "piaMaxRec";
        public static String PIA_DUPLICATE = "piaDuplicate";
        public static String PIA_FMT_QTY = "piaFmtQty";

        public static String PIA_CONTAINS = "piaContains";
        public static String PIA_MATCHES = "piaMatches";
        public static String PIA_STARTS_WITH = "piaStartsWith";
        public static String PIA_PROGRAM_LAUNCH = "piaProgramLaunch";
        public static String PIA_SELECT_PART_FMT = "piaSelPartFmt";
        public static String PIA_DISPLAY_NAME = "piaDisplayName";
        public static String PIA_COMMAND_LINE_OPT = "piaCmdLineOpt";
        public static String PIA_PROGRAM_PATH = "piaProgramPath";
        public static String PIA_PART_FMT_NAME = "piaPartFmtName";
        public static String PIA_BOTTOM = "piaBottom";
        public static String PIA_LEFT = "piaLeft";
        public static String PIA_RIGHT = "piaRight";
        public static String PIA_TOP = "piaTop";
        public static String PIA_PART_NUM_FMT = "piaPartNumFmt";
        public static String PIA_3RD_PARTY_TITLE = "pia3rdPartyTitle";
        public static String PIA_PARTS_FMT = "piaPartsFmt";
        public static String PIA_ALIGNMENT = "piaAlignment";
        public static String PIA_FIELD_LEN = "piaFieldLen";
        public static String PIA_HEADER = "piaHeader";
        public static String PIA_PAD_CHAR = "piaPadChar";
        public static String PIA_RECORD = "piaRecord";
        public static String PIA_SEPARATOR = "piaSeparator";
        public static String PIA_TRAILER = "piaTrailer";
        public static String PIA_FORMAT = "piaFormat";
        public static String PIA_GUI_TITLE = "piaGuiTitle";
        public static String PIA_FILE_NAME = "piaFileName";
        public static String PIA_FILE_FOLDER = "piaFileFolder";
        public static String PIA_DESCRIPTION = "piaDesc";
        public static String PIA_PART_NUMBER = "piaPartNumber";
        public static String PIA_QUANTITY = "piaQty";

        public static String PIA_PART_GROUP = "piaPartGroup";
        public static String PIA_QTY_GROUP = "piaQtyGroup";
        public static String PIA_DESC_GROUP = "piaDescGroup";
        public static String PIA_CREATE_DUPLICATE_FORMAT_MSG = "piaDuplicateFormatMsg";
        public static String PIA_DUPLICATE_FORMAT_PREFIX = "piaDuplicateFormatPrefix";
        public static String PIA_RENAME_FORMAT_MSG = "piaRenameFormatMsg";
        public static String PIA_DELETE_FORMAT_MSG = "piaDeleteFormatMsg";
        public static String PIA_EDIT_FORMAT_MSG = "piaEditFormatMsg";
        public static String PIA_FINISH_CONFIG_MSG = "piaFinishConfigMsg";
        public static String PIA_PART_FIELD_VALIDATION_MSG = "piaPartFieldValidationMsg";
        public static String PIA_QTY_FIELD_VALIDATION_MSG = "piaQtyFieldValidationMsg";
        public static String PIA_DESC_FIELD_VALIDATION_MSG = "piaDescFieldValidationMsg";
        public static  String PIA_MAX_RECORD_VALIDATION_MSG = "piaMaxRecordValidationMsg";
        /// <summary>
        /// PIA_MAX_RECORD_VALIDATION_MSG and the field ending in 1 hold different strings, so each
        /// needs its own entry.
        /// </summary>
        public static String PIA_MAX_RECORD_VALIDATION_MSG1 = "piaMaxRecordValidationMsg1";
        public static String PIA_PART_PAD_VALIDATION_MSG = "piaPartPadValidationMsg";
        public static String PIA_QTY_PAD_VALIDATION_MSG = "piaQtyPadValidationMsg";
        public static String PIA_DESC_PAD_VALIDATION_MSG = "piaDescPadValidationMsg";
        public static String PIA_FORMAT_NAME_VALIDATION_MSG = "piaFormatNameValidationMsg";
        public static String PIA_FORMAT_NAME_UNIQUE_VALIDATION_MSG = "piaFormatNameUniqueValidationMsg";
        public static String PIA_RENAME_FORMAT = "piaRenameFormat";
        public static String PIA_EXAMPLE_OUTPUT = "piaExampleOutput";
        public static  String PIA_COULD_NOT_FIND_TARGET_WINDOW = "piaCouldNotFindTargetWindow";
        public static String PIA_TOO_MANY_PARTS_SELECTED = "piaTooManyPartsSelected";
        public static String PIA_MAX_RECORDS_EXCEEDED = "piaMaxRecordsExceeded";
        public static String PIA_PLEASE_CHECK_WINDOW_TITLE = "piaPleaseCheckWindowTitle";

        //Tooltips
        public static String PIA_HELP_TOOLTIP = "piaHelpTooltip";
        public static String PIA_TOKENS_TOOLTIP = "piaTokensTooltip";
        public static String PIA_PARTNUMBER_FORMATTING_TOOLTIP = "piaPartNumberFormattingTooltip";
        public static String PIA_QTYFORMATTING_TOOLTIP = "piaQtyFormattingTooltip";
        public static String PIA_DESCFORMATTING_TOOLTIP = "piaDescFormattingTooltip";
        public static String PIA_MAXRECORDGROUP_TOOLTIP = "maxRecordGroupTooltip";
        public static String PIA_PARTS_FORMAT_TOOLTIP = "piaPartsFormatGroup";
        public static String PIA_SAMPLE_FORMAT_TOOLTIP = "piaSampleFormat";
        public static String PIA_OUTPUT_BUTTON = "piaExampleOutputButton";

        //Side Panel Constants
        public static String PIA_AVAILABLE_FORMATS = "piaAvailablePartFormats";
        public static String PIA_SELECTED_FORMATS = "piaSelectedPartFormats";
        public static String PIA_AVAIL_PART_FORMAT_MSG = "piaAvailPartFormatErrMsg";
        public static String PIA_SESSION_NAME_MSG = "piaSessionNameMsg";
        public static String PIA_SESSION_WINDOW_TITLE_MSG = "piaSessionWindowTitleMsg";
        public static String PIA_SESSION_WINDOW_IDENTIFIER_MSG = "piaSessionWindowIdentifierMsg";
        public static String PIA_SESSION_FORMAT_MSG = "piaSessionFormatMsg";
        public static String PIA_SESSION_FOLDER_SELECT_MSG = "piaSessionFolderSelectMsg";
        public static String PIA_SESSION_FILE_SELECT_MSG = "piaSessionFileSelectMsg";
        public static String PIA_SESSION_FILE_ACTION_MSG = "piaSessionFileActionMsg";
        public static String PIA_SUPPORT_ERROR_MSG = "piaSupportErrorMsg";

        //Alignment Constants
        public static String PIA_ALIGNMENT_LEFT = "left";
        /// <summary>
        /// Alignment values are the lowercase words "left" and "right", the same text as
        /// ORIENTATION_LEFT and ORIENTATION_RIGHT below, but they are separate fields, static
        /// rather than const.
        /// </summary>
        public static String PIA_ALIGNMENT_RIGHT = "right";


        //Unchanged Constants
        public static String PIA_SESSION = "piaSessionLabel";
        public static String PIA_FORMATS_TOOLTIP = "piaFormatsToolTip";
        public static String PIA_SESSION_TOOLTIP = "piaSessionToolTip";
        public static String PIA_PICK_ONE = "piaPickOneToolTip";
        public static String PIA_PICK_MANY = "piaPickManyToolTip";
        public static String PIA_DOCK_TO_WINDOW = "piaDockToWindowToolTip";
        public static String PIA_HELP = "piaHelp";

        //Java additional constants
        public static String PIA_FILE_WRITER_SUCCESS = "piaWriteFileSuccessMsg";
        public static String PIA_FILE_WRITER_FAILURE = "piaWriteFileFailureMsg";
        public static String PIA_CHECK_WINDOW_TITLE = "piaCheckWindowTitle";
        



        /// <summary>
        /// Unlike the static fields around them, these four are const: their values are compiled
        /// into every caller, so a change here reaches another assembly only when that assembly is
        /// rebuilt, and they can serve as switch case labels.
        /// </summary>
        public const String ORIENTATION_TOP = "top";
        public const String ORIENTATION_BOTTOM = "bottom";
        public const String ORIENTATION_LEFT = "left";
        public const String ORIENTATION_RIGHT = "right";

       
        //Window Constants

        public static int OFFSCREEN = -32767;
        /// <summary>
        /// MARGIN_X and MARGIN_Y are the exact negatives of MARGIN_RECT_CORRECTION_X and
        /// MARGIN_RECT_CORRECTION_Y, so adding a margin and then its correction returns the
        /// original coordinate, for example 100 + (-7) + 7 = 100; keep each pair equal and
        /// opposite, or that round trip stops cancelling.
        /// </summary>
        public static int MARGIN_X = -7;
        public static int MARGIN_Y = -4;

        public static int MARGIN_RECT_CORRECTION_X = 7;
        public static int MARGIN_RECT_CORRECTION_Y = 4;

        //Java PIA format names
        public static Dictionary<string, string> PIA_STARXML_FW_FORMATS = new Dictionary<string, string>()
        {
            {"STARDTS17", "piaSTARDTS17"},
            {"STARXML16", "piaSTARXML16"},
            {"STARXML21H", "piaSTARXML21H"},
            {"STARXML21P", "piaSTARXML21P"}
        };
    }
}
