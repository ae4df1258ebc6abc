/*
 * Serves as the outward entry point for part-capture sessions, handing each call to a runtime
 * controller or a configuration controller and wrapping their results. Two static values survive
 * between calls and are shared by all instances: the last session the user finished configuring,
 * and the part formats most recently registered by the write-file window. setupSessionEX fills the
 * session, while getSessionData and getFormatsData read both back as XML and return defaults when
 * nothing is stored. Every public method logs entry, rethrows COMException as it is, and turns any
 * other exception into a PIAActivexException carrying only the original message.
 */
using log4net;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Interop;
using Domain = SoltaLio.Domain;

namespace SoltaLio.Pia
{
    /// <summary>
    /// Controller for configuring and running PIA sessions.
    /// </summary>
    [ComVisible(false)]
    public class PIA4Controller : IPIAController
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Prefix for null-argument messages. The parameter name is appended, giving for example
        /// "Parameter must not be null, clientID".
        /// </summary>
        private static String PARAMETER_MUST_NOT_BE_NULL = "Parameter must not be null";

        /// <summary>
        /// Each controller instance owns its own runtime and configuration controllers, unlike the
        /// static session and format state below.
        /// </summary>
        private PIA4RuntimeController pia4RuntimeController = new PIA4RuntimeController();
        private PIA4ConfigurationController pia4ConfigurationController = new PIA4ConfigurationController();

        /// <summary>
        /// Stays null until setupSessionEX finishes a configuration that was not cancelled.
        /// </summary>
        private static Domain.PIA4SessionConfig lastConfiguredSession;
        /// <summary>
        /// Keyed by format name, so at most one format is kept per name. The write-file window
        /// empties and refills it.
        /// </summary>
        private static Dictionary<string, Domain.PIA4PartFormat> lastConfiguredFormats = new Dictionary<string, Domain.PIA4PartFormat>();

        /// <summary>
        /// Clears the older part formats.
        /// </summary>
        /// <returns>void</returns>
        public static void ClearLastConfiguredFormats()
        {
            // Recreates the dictionary if it is null so that later calls can rely on it existing.
            if (lastConfiguredFormats == null)
            {
                lastConfiguredFormats = new Dictionary<string, Domain.PIA4PartFormat>();
            }
            else
            {
                lastConfiguredFormats.Clear();
            }
        }

        /// <summary>
        /// Puts the given part format in a dictionary which is used to show the part formats in the Configuration UI.
        /// </summary>
        /// <param name="formatName">The name of the part format</param>
        /// <param name="format">The PIA4PartFormat containing the format details of the column.</param>
        /// <returns>void</returns>

        public static void AddToLastConfiguredFormats(String formatName, Domain.PIA4PartFormat format)
        {
            if (lastConfiguredFormats == null)
            {
                lastConfiguredFormats = new Dictionary<string, Domain.PIA4PartFormat>();
            }

            // An existing entry is removed and re-added, so the newest format for a name always
            // replaces the old one. Adding "A" twice leaves one "A" holding the second format.
            if (!lastConfiguredFormats.ContainsKey(formatName))
            {
                lastConfiguredFormats.Add(formatName, format);
            }
            else
            {
                lastConfiguredFormats.Remove(formatName);
                lastConfiguredFormats.Add(formatName, format);
            }
        }

        /// <summary>
        /// Gets the data of previously configured PIA session.
        /// For the first time it returns the default empty data(No data contained in the fields).
        /// </summary>
        /// <returns>The serialized PIA4SessionConfig object in xml format.</returns>
        public string getSessionData()
        {
            log.Debug("PIA4Controller :: getSessionData() :: Started getting session data");
            string sessionDataXML = "";
            try
            {
                // With no finished configuration, a new default PIA4SessionConfig is serialized,
                // so callers receive its XML rather than the empty initial string.
                if (lastConfiguredSession != null)
                {
                    sessionDataXML = ISUtility.SerializeObjectToStringXml(lastConfiguredSession);
                }
                else
                {
                    sessionDataXML = ISUtility.SerializeObjectToStringXml(new Domain.PIA4SessionConfig());
                }
            }
            catch (COMException e)
            {
                log.Error("PIA4Controller :: getSessionData() :: COMException occured " + e);
                // COM errors go back to the caller as COMException, so their error codes are kept.
                throw e;
            }
            catch (Exception e)
            {
                log.Error("PIA4Controller :: getSessionData() :: Exception occured " + e);
                // Only the message survives the wrap; the original exception type is recorded only
                // in the log.
                throw new PIAActivexException(e.Message);
            }
            return sessionDataXML;
        }

        /// <summary>
        /// Gets the last configured part formats.
        /// If none were configured it returns one default part format configuration.
        /// </summary>
        /// <returns>String[] arrayPartFormats: 
        /// It returns an Array of part format configurations. Each element is a serialized PIA4PartFormat object in xml format.</returns>
        public string[] getFormatsData()
        {
            string[] arrayPartFormats = null;
            log.Debug("PIA4Controller :: getFormatsData() :: Started getting format data");
            try
            {
                int i = 0;
                // Each stored format becomes one XML string, in the dictionary's enumeration
                // order. Two stored formats give a two-element array.
                if (lastConfiguredFormats != null && lastConfiguredFormats.Count > 0)
                {
                    arrayPartFormats = new string[lastConfiguredFormats.Count];
                    foreach (Domain.PIA4PartFormat format in lastConfiguredFormats.Values)
                    {
                        arrayPartFormats[i] = ISUtility.SerializeObjectToStringXml(format);
                        i++;
                    }
                }
                else
                {
                    // With no stored formats, the result is a one-element array holding a default
                    // format, never an empty array.
                    arrayPartFormats = new string[1];
                    arrayPartFormats[0] = ISUtility.SerializeObjectToStringXml(new Domain.PIA4PartFormat());
                }
            }
            catch (COMException e)
            {
                log.Error("PIA4Controller :: getFormatsData() :: COMException occured " + e);
                throw e;
            }
            catch (Exception e)
            {
                log.Error("PIA4Controller :: getFormatsData() :: Exception occured " + e);
                throw new PIAActivexException(e.Message);
            }
            return arrayPartFormats;
        }

        /// <summary>
        /// Gets the language currently used by the runtime controller.
        /// </summary>
        /// <returns>cultureCode : CultureInfo Name of the language</returns>
        public string getLanguage()
        {
            log.Debug("PIA4Controller :: getLanguage() :: Started getting existing language");
            String cultureCode = "";
            try
            {
                // Reads the language from the runtime controller rather than from the thread
                // culture.
                cultureCode = pia4RuntimeController.PIA4GetLanguage();
                log.Debug("PIA4Controller :: getLanguage() response::" + cultureCode);
            }
            catch (COMException e)
            {
                log.Error("PIA4Controller :: getLanguage() :: COMException occured " + e);
                throw e;
            }
            catch (Exception e)
            {
                log.Error("PIA4Controller :: getLanguage() :: Exception occured " + e);
                throw new PIAActivexException(e.Message);
            }
            return cultureCode;
        }



        /// <summary>
        /// Changes the UI language of the runtime and configuration controllers and returns True or false depending on whether the language change is successful.
        /// </summary>
        /// <param name="cultureCode">CultureInfo Name of the language to support</param>
        /// <returns><b>true</b> if the language has been changed in both controllers; Otherwise false.</returns>
        public bool changeLanguage(string cultureCode)
        {
            log.Debug("PIA4Controller :: changeLanguage() :: Started Changing Language");
            bool status = false;
            try
            {
                // Codes shorter than two characters, such as null, "" or "d", skip every change
                // and return false. Codes like "de" or "en-US" proceed.
                if (cultureCode != null && cultureCode.Length > 1)
                {
                    // An unknown code makes the CultureInfo constructor throw, which ends up as a
                    // PIAActivexException before either controller is called.
                    Thread.CurrentThread.CurrentUICulture = new CultureInfo(cultureCode);
                    // Also sets the default for threads created later, so resource lookups on
                    // those threads use the new language too.
                    CultureInfo.DefaultThreadCurrentUICulture = Thread.CurrentThread.CurrentUICulture;
                    status = pia4RuntimeController.changeRuntimeLanguage(cultureCode);
                    // The compound & evaluates the second call even if the first returned false,
                    // so both controllers are always asked. True from one and false from the other
                    // gives false.
                    status &= pia4ConfigurationController.changeRuntimeLanguage(cultureCode);
                }
            }
            catch (COMException e)
            {
                log.Error("PIA4Controller :: changeLanguage() :: COMException occured " + e);
                throw e;
            }
            catch (Exception e)
            {
                log.Error("PIA4Controller :: changeLanguage() :: Exception occured " + e);
                status = false;
                throw new PIAActivexException(e.Message);
            }
            return status;
        }

        /// <summary>
        /// Starts the configuration UI.
        /// </summary>
        /// <param name="clientID">PIA clientID is a unique ID given by user on every job.</param>
        /// <param name="sessionName">A name given for the PIA session</param>
        /// <param name="sessionDataXML">Session configuration details as XML string</param>
        /// <param name="arrayPartFormats">Array of different format configurations. For Default: Includes one default part format configuration</param>
        /// <returns>Name of the session configured. Empty if user clicks on cancel in the configuration UI</returns>
        public string setupSessionEX(String clientID, String sessionName, String sessionDataXML, string[] arrayPartFormats)
        {
            log.Debug("PIA4Controller :: setupSessionEX() :: Started setting up PIA4 session");
            try
            {
                // The exception thrown here is caught by the general catch below and rethrown as a
                // new PIAActivexException with the same message.
                if (clientID == null)
                {
                    log.Debug("PIA4Controller :: setupSessionEX() :: clientID is null");
                    throw new PIAActivexException(PARAMETER_MUST_NOT_BE_NULL + ", clientID");
                }
                // The configuration controller runs the configuration UI and returns the resulting
                // session, or null.
                Domain.PIA4SessionConfig pia4SessionConfig = pia4ConfigurationController.LaunchConfigurationWindow(clientID, sessionName, sessionDataXML, arrayPartFormats);
                // Only a finished, non-cancelled configuration is stored and reported, and its own
                // SessionName replaces the name passed in.
                if (pia4SessionConfig != null && !pia4SessionConfig.ConfigurationCancelled)
                {
                    lastConfiguredSession = pia4SessionConfig;
                    sessionName = pia4SessionConfig.SessionName;
                }
                else
                {
                    // An empty string tells the caller the configuration was cancelled or produced
                    // nothing, and lastConfiguredSession keeps its previous value.
                    sessionName = "";
                }
            }
            catch (COMException e)
            {
                log.Error("PIA4Controller :: setupSessionEX() :: COMException occured " + e);
                throw e;
            }
            catch (Exception e)
            {
                log.Error("PIA4Controller :: setupSessionEX() :: Exception occured " + e);
                throw new PIAActivexException(e.Message);
            }
            return sessionName;
        }

        /// <summary>
        /// Sends pre-configured part formats to the runtime controller.
        /// </summary>
        /// <param name="arrayPartFormats">An array containing serialized PIA4PartFormat objects in XML format</param>
        /// <returns>void</returns>
        public void sendPreConfigPartFormats(String[] arrayPartFormats)
        {
            log.Debug("PIA4Controller :: sendPreConfigPartFormats() :: Started setting up Pre Configured Part Formats");
            try
            {
                // Passes the array through unchanged, with no null or content checks here.
                pia4RuntimeController.PIA4SendPreconfigPartFormats(arrayPartFormats);
            }
            catch (COMException e)
            {
                log.Error("PIA4Controller :: sendPreConfigPartFormats() :: COMException occured " + e);
                throw e;
            }
            catch (Exception e)
            {
                log.Error("PIA4Controller :: sendPreConfigPartFormats() :: Exception occured " + e);
                throw new PIAActivexException(e.Message);
            }
        }

        /// <summary>
        /// Sends a new part to the runtime controller.
        /// </summary>
        /// <param name="clientId">PIA clientID is a unique ID given by user on every job</param>
        /// <param name="partNumber">A part number which you want to assign for the given part</param>
        /// <param name="partQuantity">A part quantity which you want to assign for the given part</param>
        /// <param name="partDescription">A part description which you want to assign for the given part</param>
        /// <returns>void</returns>
        public void addPart(String clientId, String partNumber, String partQuantity, String partDescription)
        {
            log.Debug("PIA4Controller :: addPart() :: Started adding part to PIA");
            try
            {
                // The parameters are checked in order, so the message names only the first null
                // one. For example, a null quantity and a null description report only
                // partQuantity.
                if (clientId == null)
                {
                    log.Debug("PIA4Controller :: addPart() :: clientId is null");
                    throw new PIAActivexException(PARAMETER_MUST_NOT_BE_NULL + ", clientId");
                }
                if (partNumber == null)
                {
                    log.Debug("PIA4Controller :: addPart() :: partNumber is null");
                    throw new PIAActivexException(PARAMETER_MUST_NOT_BE_NULL + ", partNumber");
                }
                if (partQuantity == null)
                {
                    log.Debug("PIA4Controller :: addPart() :: partQuantity is null");
                    throw new PIAActivexException(PARAMETER_MUST_NOT_BE_NULL + ", partQuantity");
                }
                if (partDescription == null)
                {
                    log.Debug("PIA4Controller :: addPart() :: partDescription is null");
                    throw new PIAActivexException(PARAMETER_MUST_NOT_BE_NULL + ", partDescription");
                }
                // All four values go to the runtime controller as strings, without parsing.
                pia4RuntimeController.PIA4AddPart(clientId, partNumber, partQuantity, partDescription);
            }
            catch (COMException e)
            {
                log.Error("PIA4Controller :: addPart() :: Exception occured " + e);
                throw e;
            }
            catch (Exception e)
            {
                log.Error("PIA4Controller :: addPart() :: Exception occured " + e);
                throw new PIAActivexException(e.Message);
            }
        }

        /// <summary>
        /// Starts processing the parts of the given session in the runtime controller.
        /// </summary>
        /// <param name="clientId">PIA clientID is a unique ID assigned by user for every PIA session.</param>
        /// <param name="sessionName">A name given for the PIA session</param>
        /// <returns>void</returns>
        public void processParts(String clientId, String sessionName)
        {
            log.Debug("PIA4Controller :: piaRuntimeWindow() :: Started processing parts");
            try
            {
                // The runtime title joins both values, so "C42" and "Job" become "C42 - Job". A
                // null value is joined as empty text, giving " - Job" for a null clientId.
                String sessionTitle = clientId + " - " + sessionName;
                // The client ID is passed separately from the title, which carries it only as
                // text.
                pia4RuntimeController.PIA4ProcessParts(clientId, sessionTitle);
            }
            catch (COMException e)
            {
                log.Error("PIA4Controller :: piaRuntimeWindow() :: COMException occured " + e);
                throw e;
            }
            catch (Exception e)
            {
                log.Error("PIA4Controller :: piaRuntimeWindow() :: Exception occured " + e);
                throw new PIAActivexException(e.Message);
            }
        }

        /// <summary>
        /// Starts the runtime UI
        /// </summary>
        /// <param name="clientID">PIA clientID is a unique ID given by user on every job</param>
        /// <param name="sessionName">A name given for the PIA session</param>
        /// <param name="sessionDataXML">Session configuration details as XML string</param>
        /// <param name="arrayPartFormats">Array of different format configurations. For Default: Includes one default part format configuration</param>
        /// <returns><b>true</b> if the session has been initialized; Otherwise false.</returns>
        public bool initializeSessionEX(String clientID, String sessionName, String sessionDataXML, string[] arrayPartFormats)
        {
            log.Debug("PIA4Controller :: initializeSessionEX() :: Started initializing PIA session");
            bool status = false;
            try
            {
                // Built the same way as in processParts, so both calls give the same title for one
                // session.
                string sessionTitle = clientID + " - " + sessionName;
                // The returned flag comes straight from the runtime controller. Exceptions never
                // produce a false result; they are always rethrown.
                status = pia4RuntimeController.PIA4InitializeSession(clientID, sessionTitle, sessionDataXML, arrayPartFormats);
            }
            catch (COMException e)
            {
                log.Error("PIA4Controller :: initializeSessionEX() :: COMException occured " + e);
                throw e;
            }
            catch (Exception e)
            {
                status = false;
                log.Error("PIA4Controller :: initializeSessionEX() :: Exception occured " + e);
                throw new PIAActivexException(e.Message);
            }
            return status;
        }
    }
}
