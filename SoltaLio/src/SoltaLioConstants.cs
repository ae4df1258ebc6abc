/*
 * Holds the string constants that the bridge's handlers and the request entry point share:
 * true/false literals, COM class and member names, handler names, method names and the XPath
 * expressions that pick fields out of an AirAxBridgeRequest document. The handler names are
 * matched by HandlerFactory against the request's Destination to pick a handler. The method names
 * are matched against the Method element to pick a branch. Most parameter expressions come in
 * pairs: one selects a Value and a matching one selects that Value's encoding attribute, so a
 * reader can tell whether the text must be decoded before use.
 */
using System;
using System.Windows.Forms;
using log4net.Config;
using log4net;
using System.Resources;

namespace SoltaLio
{
    /// <summary>
    /// Only static string fields, with no methods. Handlers compare request text against these
    /// fields, and several fields are used both as a method name and as a settings key.
    /// </summary>
    public class SoltaLioConstants
    {
        /// <summary>
        /// Reply values for the IPS ForcePIA4 and IsForcePIA4 methods. IPSHandler compares incoming
        /// values against them with a case-insensitive match, so "true" and "TRUE" are both
        /// accepted.
        /// </summary>
        public static string TRUE = "TRUE";
        public static string FALSE = "FALSE";

        /// <summary>
        /// COM class name of the integration assistant, followed by the names of its members. All
        /// of them are held as plain strings.
        /// </summary>
        public static string PIA_COM_CLASS = "PQIntegrationAssistant3.PQPIA";
        public static string PIA_SETUP_SESSION_FUNCTION = "PIA_SetupSession";
        public static string PIA_SETUP_SESSION_FUNCTION_EX = "PIA_SetupSessionEX";
        public static string PIA_GET_FORMATS_DATA = "PIA_GetFormatsData";
        public static string PIA_GET_SESSION_DATA = "PIA_GetSessionData";
        public static string PIA_INITIALIZE_SESSION_EX = "PIA_InitializeSessionEX";
        public static string SET_PIA_LANGUAGE = "Set_PIA_Language";
        public static string PIA_ADDPART = "PIA_AddPart";
        public static string PIA_PROCESS_PARTS = "PIA_ProcessParts";
        public static string PIA_GET_SESSION_NAMES_FUNCTION = "PIA_GetSessionNames";
        /// <summary>
        /// COM class name and member names for the launch registry, which cover registering,
        /// unregistering and checking an OEM, and setting or getting a parameter and the version.
        /// </summary>
        public static string LAUNCH_EPC_COM_CLASS = "VelnoTix.CoVelnoTix";
        public static string LAUNCH_EPC_REGISTER_OEM_FUNCTION = "RegisterOem";
        public static string LAUNCH_EPC_UNREGISTER_OEM_FUNCTION = "UnRegisterOem";
        public static string LAUNCH_EPC_IS_OEM_REGISTERED_FUNCTION ="IsOemRegistered";
        public static string LAUNCH_EPC_SET_PARAMETER_FUNCTION = "SetParameter";
        public static string LAUNCH_EPC_GET_PARAMETER_FUNCTION = "GetParameter";
        public static string LAUNCH_EPC_GET_VERSION_FUNCTION = "GetVersion";

        /// <summary>
        /// COM class name and member names for the licensing control, which return machine identity
        /// and the client string.
        /// </summary>
        public static string LICENSING_COM_CLASS = "DALTETEC.Licensing.LicensingControl.2";
        public static string LICENSING_MACHINEID = "getMachineId";
        public static string LICENSING_DESCRIPTION = "getMachineDescription";
        public static string LICENSING_CLIENTSTRING = "getLicensingClientString";
        public static string LICENSING_MACHINEINFO = "getMachineInfo";
        /// <summary>
        /// Values of the request's Destination element. HandlerFactory compares them
        /// case-sensitively, so "pia3" matches none and makes the factory throw. A PIA3 request is
        /// sent to the PIA4 handler while the ForcePIA4 setting is true.
        /// </summary>
        public static string PIA3_HANDLER = "PIA3";
        public static string PIA4_HANDLER = "PIA4";
        public static string LICAX_HANDLER = "LicAx";
        public static string IPS_HANDLER = "IPS";
        public static string WSR_HANDLER = "WSR";
        public static string LAUNCH_EPC_HANDLER = "LAUNCHEPC";
        public static string BSI_HANDLER = "BSI";
        /// <summary>
        /// Method names, matched against the request's Method element by the handler chosen for it.
        /// </summary>
        public static string PIA_SETUPSESSIONEX = "setupSessionEX";
        public static string PIA_PROCESSPARTS = "processPartsEX";
        public static string PARTSWRITER_HANDLER = "PW";
        public static string PW_WRITE_THE_FILE_FUNCTION = "writeTheFile";
        public static string PW_SETUP_FILE_FORMAT_FUNCTION = "setupFileFormat";
        public static string PIA_GET_LANGUAGE = "getLanguage";
        public static string PIA_CHANGE_LANGUAGE = "changeLanguage";
        public static string PIA_GET_SESSIONDATA = "getSessionData";
        public static string PIA_SEND_PRECONFIG_PARTFORMATS = "sendPreConfigPartFormats";
        public static string LAUNCH_EPC_MONITOR_HANDLER = "LAUNCHEPCMONITOR";
        /// <summary>
        /// Serves both as the IPS method name that sets the flag and as the key under which
        /// SoltaLio.Settings stores it. HandlerFactory reads the same key when it routes PIA3
        /// requests.
        /// </summary>
        public static string FORCE_PIA4 = "ForcePIA4";
        /// <summary>
        /// Parameter name recorded on the request bean for ForcePIA4. It matches the Name='force'
        /// predicate in IPS_PARAMETER_NAME_EXPR.
        /// </summary>
        public static string FORCE_PIA4_PARAM = "force";
        public static string IS_FORCE_PIA4 = "IsForcePIA4";

        /// <summary>
        /// Absolute XPaths to the envelope fields. Handler.readCommonRequestParameters copies these
        /// into every request bean.
        /// </summary>
        public static string SENDER= "/AirAxBridgeRequest/Sender";
        public static string DESTINATION = "/AirAxBridgeRequest/Destination";
        public static string REFERENCE_ID = "/AirAxBridgeRequest/ReferenceID";
        public static string TAB_ID = "/AirAxBridgeRequest/TabID";
        public static string CREATION_DATE_TIME = "/AirAxBridgeRequest/CreationDateTime";
        public static string DEBUG_MODE = "/AirAxBridgeRequest/DebugMode";
        public static string METHOD_NAME_EXPR = "/AirAxBridgeRequest/RequestDataArea/Method";
        /// <summary>
        /// Each expression selects the Value of the Parameter whose Name child equals the quoted
        /// text. For example,
        /// &lt;Parameter&gt;&lt;Name&gt;ClientId&lt;/Name&gt;&lt;Value&gt;abc&lt;/Value&gt;&lt;/Parameter&gt;
        /// yields "abc".
        /// </summary>
        public static string CLIENT_ID_EXPR = "/AirAxBridgeRequest/RequestDataArea/Parameters/Parameter[Name='ClientId']/Value";
        public static string SESSION_NAME_EXPR = "/AirAxBridgeRequest/RequestDataArea/Parameters/Parameter[Name='SessionName']/Value";
        public static string SESSION_DATA_EXPR = "/AirAxBridgeRequest/RequestDataArea/Parameters/Parameter[Name='SessionData']/Value";
        public static string PARTS_FORMAT_EXPR = "/AirAxBridgeRequest/RequestDataArea/Parameters/Parameter[Name='PartFormats']/Value";
        /// <summary>
        /// The // step matches a LanguageCode attribute on any element below the root, not only on
        /// the root. SoltaLio.handleRequest reads it before it picks a handler.
        /// </summary>
        public static string LANGUAGE_CODE_EXPR = "/AirAxBridgeRequest//@LanguageCode";
        public static string LAST_PARAM_EXPR = "/AirAxBridgeRequest/RequestDataArea/Parameters/Parameter[Name='lastParam']/Value";
        /// <summary>
        /// These expressions match across every Part in the picklist. PARTLIST selects the Part
        /// nodes themselves, so each part's fields can be read one by one.
        /// </summary>
        public static string PART_NUMBER = "/AirAxBridgeRequest/RequestDataArea/Picklist/Part/PartNumber";
        public static string PART_QUANTITY = "/AirAxBridgeRequest/RequestDataArea/Picklist/Part/Quantity";
        public static string PART_DESCRIPTION = "/AirAxBridgeRequest/RequestDataArea/Picklist/Part/Description";
        public static string PARTLIST = "/AirAxBridgeRequest/RequestDataArea/Picklist/Part";
        public static string REQUESTERLOCALCONNECTION = "/AirAxBridgeRequest/RequesterLocalConnection";
        /// <summary>
        /// Methods answered by IPSHandler. showIPS and hideIPS return the bare method name instead
        /// of XML, and SoltaLio.handleRequest turns that reply into an empty string. browserClosed is
        /// answered with a fault carrying code 100.
        /// </summary>
        public static string IPS_VERSION = "getIPSVersion";
        public static string IPS_SHOW = "showIPS";
        public static string IPS_HIDE = "hideIPS";
        public static string BROWSER_CLOSE = "browserClosed";
        /// <summary>
        /// Used as a Destination value. HandlerFactory sends it to IPSHandler, the same handler as
        /// IPS.
        /// </summary>
        public static string BCE = "BCE";
        public static string MONITOR_EPC = "monitorLaunchEPC";
        public static string STOP_MONITOR_EPC = "stopMonitorLaunchEPC";

        public static string WSR_SYNC = "sendRequest";
        public static string WSR_ASYNC = "sendAsyncRequest";
        public static string BSI_REQUEST = "sendBsiRequest";
        public static string BSI_ASYNC_REQUEST = "sendAsyncBsiRequest";

        /// <summary>
        /// The value read for ForcePIA4, and its encoding attribute. When the attribute equals
        /// ENCODING_TYPE, the value is decoded first.
        /// </summary>
        public static string IPS_PARAMETER_NAME_EXPR_ENCODING = "/AirAxBridgeRequest/RequestDataArea/Parameters/Parameter[Name='force']/Value/@encoding";
        public static string IPS_PARAMETER_NAME_EXPR = "/AirAxBridgeRequest/RequestDataArea/Parameters/Parameter[Name='force']/Value";

        public static string WSR_URL_EXPR = "/AirAxBridgeRequest/RequestDataArea/Parameters/Parameter[Name='url']/Value";
        public static string WSR_XMLREQUEST_EXPR = "/AirAxBridgeRequest/RequestDataArea/Parameters/Parameter[Name='xmlRequest']/Value";
        public static string WSR_METHODTYPE_EXPR = "/AirAxBridgeRequest/RequestDataArea/Parameters/Parameter[Name='methodType']/Value";
        public static string WSR_READTIMEOUT_EXPR = "/AirAxBridgeRequest/RequestDataArea/Parameters/Parameter[Name='readTimeOut']/Value";
        public static string WSR_CONNECTTIMEOUT_EXPR = "/AirAxBridgeRequest/RequestDataArea/Parameters/Parameter[Name='connectTimeOut']/Value";
        /// <summary>
        /// Selects the type attribute of every Parameter. This finds header parameters whatever
        /// their Name is.
        /// </summary>
        public static string WSR_HTTPHEADER_EXPR = "/AirAxBridgeRequest/RequestDataArea/Parameters/Parameter/@type";
        /// <summary>
        /// This string is not a complete XPath: the predicate is left open. A caller must append a
        /// quoted literal and "]", for example + "'header']".
        /// </summary>
        public static string WSR_HTTPHEADER_ATTR_EXPR = "/AirAxBridgeRequest/RequestDataArea/Parameters/Parameter[@type=";

        public static string FULL_PATH_EXPR = "/AirAxBridgeRequest/RequestDataArea/Parameters/Parameter[Name='fullPath']/Value";
        public static string FORMAT_TEMPLATE_EXPR = "/AirAxBridgeRequest/RequestDataArea/Parameters/Parameter[Name='formatTemplateString']/Value";
        public static string PART_DATA_EXPR = "/AirAxBridgeRequest/RequestDataArea/Parameters/Parameter[Name='partsDataString']/Value";
        public static string SPECIAL_TOKEN_EXPR = "/AirAxBridgeRequest/RequestDataArea/Parameters/Parameter[Name='specialTokensArray']/Value";
        public static string FILE_NAME_EXPR = "/AirAxBridgeRequest/RequestDataArea/Parameters/Parameter[Name='fileName']/Value";
        public static string LAUNCH_EPC_OEM_EXPR = "/AirAxBridgeRequest/RequestDataArea/Parameters/Parameter[Name='oem']/Value";
        public static string LAUNCH_EPC_HANDLER_EXPR = "/AirAxBridgeRequest/RequestDataArea/Parameters/Parameter[Name='handler']/Value";
        public static string LAUNCH_EPC_PARAMETER_NAME_EXPR = "/AirAxBridgeRequest/RequestDataArea/Parameters/Parameter[Name='paramName']/Value";
        public static string LAUNCH_EPC_PARAMETER_VALUE_EXPR = "/AirAxBridgeRequest/RequestDataArea/Parameters/Parameter[Name='paramValue']/Value";
        public static string BSI_HOST_EXPR = "/AirAxBridgeRequest/RequestDataArea/Parameters/Parameter[Name='host']/Value";
        public static string BSI_PORT_EXPR = "/AirAxBridgeRequest/RequestDataArea/Parameters/Parameter[Name='port']/Value";
        public static string BSI_JSONREQUEST_EXPR = "/AirAxBridgeRequest/RequestDataArea/Parameters/Parameter[Name='jsonRequest']/Value";
        public static string BSI_TIMEOUT_EXPR = "/AirAxBridgeRequest/RequestDataArea/Parameters/Parameter[Name='timeOut']/Value";
        public static string LICX_APPID_EXPR = "/AirAxBridgeRequest/RequestDataArea/Parameters/Parameter[Name='applicationId']/Value";

        /// <summary>
        /// These two are also open-ended prefixes. For example, PARAMETER_BY_NAME_EXPR + "'url']" gives the
        /// expression for Parameter[Name='url'].
        /// </summary>
        public static string BASE64ENCODING_ATTR_EXPR = "/AirAxBridgeRequest/RequestDataArea/Parameters/Parameter[@encoding=";
        public static string PARAMETER_BY_NAME_EXPR = "/AirAxBridgeRequest/RequestDataArea/Parameters/Parameter[Name=";

        /// <summary>
        /// Each expression here selects the encoding attribute of the Value read by the matching
        /// expression without the _ENCODING suffix. IPSHandler decodes a value only when this
        /// attribute equals ENCODING_TYPE exactly.
        /// </summary>
        public static string WSR_URL_EXPR_ENCODING = "/AirAxBridgeRequest/RequestDataArea/Parameters/Parameter[Name='url']/Value/@encoding";
        public static string WSR_XMLREQUEST_EXPR_ENCODING = "/AirAxBridgeRequest/RequestDataArea/Parameters/Parameter[Name='xmlRequest']/Value/@encoding";
        public static string WSR_METHODTYPE_EXPR_ENCODING = "/AirAxBridgeRequest/RequestDataArea/Parameters/Parameter[Name='methodType']/Value/@encoding";
        public static string WSR_READTIMEOUT_EXPR_ENCODING = "/AirAxBridgeRequest/RequestDataArea/Parameters/Parameter[Name='readTimeOut']/Value/@encoding";
        public static string WSR_CONNECTTIMEOUT_EXPR_ENCODING = "/AirAxBridgeRequest/RequestDataArea/Parameters/Parameter[Name='connectTimeOut']/Value/@encoding";
        public static string FULL_PATH_EXPR_ENCODING = "/AirAxBridgeRequest/RequestDataArea/Parameters/Parameter[Name='fullPath']/Value/@encoding";
        public static string FORMAT_TEMPLATE_EXPR_ENCODING = "/AirAxBridgeRequest/RequestDataArea/Parameters/Parameter[Name='formatTemplateString']/Value/@encoding";
        public static string PART_DATA_EXPR_ENCODING = "/AirAxBridgeRequest/RequestDataArea/Parameters/Parameter[Name='partsDataString']/Value/@encoding";
        public static string SPECIAL_TOKEN_EXPR_ENCODING = "/AirAxBridgeRequest/RequestDataArea/Parameters/Parameter[Name='specialTokensArray']/Value/@encoding";
        public static string FILE_NAME_EXPR_ENCODING = "/AirAxBridgeRequest/RequestDataArea/Parameters/Parameter[Name='fileName']/Value/@encoding";
        public static string FORMAT_NAME_EXPR_ENCODING = "/AirAxBridgeRequest/RequestDataArea/Parameters/Parameter[Name='formatName']/Value/@encoding";
        public static string LAUNCH_EPC_OEM_EXPR_ENCODING = "/AirAxBridgeRequest/RequestDataArea/Parameters/Parameter[Name='oem']/Value/@encoding";
        public static string LAUNCH_EPC_HANDLER_EXPR_ENCODING = "/AirAxBridgeRequest/RequestDataArea/Parameters/Parameter[Name='handler']/Value/@encoding";
        public static string LAUNCH_EPC_PARAMETER_NAME_EXPR_ENCODING = "/AirAxBridgeRequest/RequestDataArea/Parameters/Parameter[Name='paramName']/Value/@encoding";
        public static string LAUNCH_EPC_PARAMETER_VALUE_EXPR_ENCODING = "/AirAxBridgeRequest/RequestDataArea/Parameters/Parameter[Name='paramValue']/Value/@encoding";
        public static string BSI_HOST_EXPR_ENCODING = "/AirAxBridgeRequest/RequestDataArea/Parameters/Parameter[Name='host']/Value/@encoding";
        public static string BSI_PORT_EXPR_ENCODING = "/AirAxBridgeRequest/RequestDataArea/Parameters/Parameter[Name='port']/Value/@encoding";
        public static string BSI_JSONREQUEST_EXPR_ENCODING = "/AirAxBridgeRequest/RequestDataArea/Parameters/Parameter[Name='jsonRequest']/Value/@encoding";
        public static string BSI_TIMEOUT_EXPR_ENCODING = "/AirAxBridgeRequest/RequestDataArea/Parameters/Parameter[Name='timeOut']/Value/@encoding";
        public static string LICX_APPID_EXPR_ENCODING = "/AirAxBridgeRequest/RequestDataArea/Parameters/Parameter[Name='applicationId']/Value/@encoding";
        public static string SESSION_DATA_EXPR_ENCODING = "/AirAxBridgeRequest/RequestDataArea/Parameters/Parameter[Name='SessionData']/Value/@encoding";
        public static string PARTS_FORMAT_EXPR_ENCODING = "/AirAxBridgeRequest/RequestDataArea/Parameters/Parameter[Name='PartFormats']/Value/@encoding";
        public static string CLIENT_ID_EXPR_ENCODING = "/AirAxBridgeRequest/RequestDataArea/Parameters/Parameter[Name='ClientId']/Value/@encoding";
        public static string SESSION_NAME_EXPR_ENCODING = "/AirAxBridgeRequest/RequestDataArea/Parameters/Parameter[Name='SessionName']/Value/@encoding";
        /// <summary>
        /// These expressions are the picklist counterparts of the part expressions above, so each
        /// part field can carry its own encoding.
        /// </summary>
        public static string PART_NUMBER_ENCODING = "/AirAxBridgeRequest/RequestDataArea/Picklist/Part/PartNumber/@encoding";
        public static string PART_QUANTITY_ENCODING = "/AirAxBridgeRequest/RequestDataArea/Picklist/Part/Quantity/@encoding";
        public static string PART_DESCRIPTION_ENCODING = "/AirAxBridgeRequest/RequestDataArea/Picklist/Part/Description/@encoding";

        /// <summary>
        /// Compared with a case-sensitive Equals in IPSHandler.readRequestFile, so "Base64" is
        /// treated as not encoded.
        /// </summary>
        public static string ENCODING_TYPE = "base64";
        /// <summary>
        /// A Version attribute anywhere under the root. IPSHandler copies it into the Version
        /// attribute of AirAxBridgeResponse.
        /// </summary>
        public static string VERSION_EXPR = "/AirAxBridgeRequest//@Version";
        public static string LANGUAGE_EXPR_ENCODING = "/AirAxBridgeRequest/RequestDataArea/Parameters/Parameter[Name='Language']/Value/@encoding";
        public static string LANGUAGE_EXPR = "/AirAxBridgeRequest/RequestDataArea/Parameters/Parameter[Name='Language']/Value";

        /// <summary>
        /// Key name for a configuration entry.
        /// </summary>
        public static string NAMEDPIPE_CONFIGURATON = "NamedPipeURL";
        /// <summary>
        /// Status strings and fault codes. ERROR_CODE_500 matches the code that IPSHandler writes
        /// for unknown methods and caught exceptions.
        /// </summary>
        public static string SUCCESSFUL = "Successful";
        public static string NOTSUCCESSFUL = "NotSuccessful";
        /// <summary>
        /// Symbolic name of the Windows error returned when a COM class is not registered.
        /// </summary>
        public static string COM_COMPONENT_NOT_FOUND_EXCEPTION = "REGDB_E_CLASSNOTREG";
        public static string ERROR_CODE_2001 = "2001";
        public static string ERROR_CODE_2002 = "2002";
        public static string ERROR_CODE_500 = "500";
        public static string FORMAT_NAME_EXPR = "/AirAxBridgeRequest/RequestDataArea/Parameters/Parameter[Name='formatName']/Value";
        /// <summary>
        /// Base name that SoltaLio passes to ResourceManager for the strings given to the
        /// authentication dialog.
        /// </summary>
        public static string RESOURCE_STRING_PATH = "SoltaLio.Resources.Strings.resources";
    }
}
