/*
 * Wraps one COM instance of the parts-catalogue integration component and forwards each public
 * call to it. Every method first creates that instance by its ProgId if it does not exist
 * yet, so any method can be called first and all later calls on this controller reuse the same
 * object. Methods check their inputs for null, pass them on, and return the component's result.
 * initializeSessionEX and processParts build their session key the same way, so both reach the
 * same session. COM failures are logged and rethrown unchanged; every other failure is logged and
 * replaced by a PIAActivexException that carries the same message.
 */
using System;
using System.Reflection;
using log4net;
using Microsoft.VisualBasic;
using PQIntegrationAssistant3;
using System.Runtime.InteropServices;


namespace SoltaLio.Pia
{
    /// <summary>
    /// PIA3Controller
    /// </summary>
    [ComVisible(false)]
    public class PIA3Controller : IPIAController
    {
        /// <summary>
        /// One logger is shared by every instance and named after this class, so all entries, both
        /// Debug traces and Error reports, appear under the controller's type name.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Every null-input message starts with this prefix and ends with the parameter name, for
        /// example "Parameter must not be null, clientId".
        /// </summary>
        private static string PARAMETER_MUST_NOT_BE_NULL = "Parameter must not be null";

        /// <summary>
        /// This field is null until the first call on this controller and keeps its value from then
        /// on. Each method assigns it when it finds it null, and all later calls go through the
        /// same COM object.
        /// </summary>
        private PQPIA pia;

        /// <summary>
        /// Adding part to PIA
        /// </summary>
        /// <param name="clientId">Client ID</param>
        /// <param name="partNumber">Part Number</param>
        /// <param name="partQuantity">Part Quantity</param>
        /// <param name="partDescription">Part Description</param>
        public void addPart(string clientId, string partNumber, string partQuantity, string partDescription)
        {
            log.Debug("PIA3Controller :: addPart() :: Started adding part to PIA");

            try
            {
                // The component is created before the arguments are checked, so a call that fails
                // on null input still leaves a live instance behind for later calls.
                if (pia == null)
                {
                    //Creating PIA by its ProgId.
                    // For an unregistered ProgId CreateObject throws an Exception, which the
                    // second catch turns into a PIAActivexException.
                    pia = (PQPIA)Interaction.CreateObject(SoltaLioConstants.PIA_COM_CLASS);
                }

                // The checks run in parameter order, so only the first null argument is reported.
                // With both clientId and partNumber null, the message names clientId.
                if (clientId == null)
                {
                    log.Debug("PIA3Controller :: addPart() :: clientId is null");
                    throw new PIAActivexException(PARAMETER_MUST_NOT_BE_NULL + ", clientId");
                }

                if (partNumber == null)
                {
                    log.Debug("PIA3Controller :: addPart() :: partNumber is null");
                    throw new PIAActivexException(PARAMETER_MUST_NOT_BE_NULL + ", partNumber");
                }

                if (partQuantity == null)
                {
                    log.Debug("PIA3Controller :: addPart() :: partQuantity is null");
                    throw new PIAActivexException(PARAMETER_MUST_NOT_BE_NULL + ", partQuantity");
                }

                if (partDescription == null)
                {
                    log.Debug("PIA3Controller :: addPart() :: partDescription is null");
                    throw new PIAActivexException(PARAMETER_MUST_NOT_BE_NULL + ", partDescription");
                }

                // This point is reached only when all four strings are non-null. Empty strings are
                // not rejected here and go to the component as given.
                pia.PIA_AddPart(clientId, partNumber, partQuantity,
                    partDescription);
            }
            catch (COMException e)
            {
                // COM errors from creation or from the component call keep their type, so callers
                // can catch COMException separately from input errors.
                log.Error("PIA3Controller :: addPart() :: Exception occured " + e);
                throw e;
            }
            catch (Exception e)
            {
                // This also catches the PIAActivexException thrown by the null checks above. That
                // exception is logged at Error level and replaced by a new PIAActivexException
                // with the same message text.
                log.Error("PIA3Controller :: addPart() :: Exception occured " + e);
                throw new PIAActivexException(e.Message);
            }

        }

        /// <summary>
        /// Change PIA language
        /// </summary>
        /// <param name="cultureCode">Culture Code</param>
        /// <returns>Retrun true if language change is valid</returns>
        public bool changeLanguage(string cultureCode)
        {
            log.Debug("PIA3Controller :: changeLanguage() :: Started Changing Language");
            // This value is set only from the component's answer. Any exception ends the method by
            // throwing, so false is never returned because of a failure.
            bool isLanuageChanged = false;

            try
            {
                if (pia == null)
                {
                    //Creating PIA by its ProgId.
                    pia = (PQPIA)Interaction.CreateObject(SoltaLioConstants.PIA_COM_CLASS);
                }

                if (cultureCode == null)
                {
                    log.Debug("PIA3Controller :: changeLanguage() :: cultureCode is null");
                    throw new PIAActivexException(PARAMETER_MUST_NOT_BE_NULL + ", cultureCode");
                }

                // The result is exactly what the component reports for this culture code; the
                // controller does not check the code itself.
                isLanuageChanged = pia.Set_PIA_Language(cultureCode);
            }
            catch (COMException e)
            {
                log.Error("PIA3Controller :: changeLanguage() :: COMException occured " + e);
                throw e;
            }
            catch (Exception e)
            {
                log.Error("PIA3Controller :: changeLanguage() :: Exception occured " + e);
                isLanuageChanged = false;
                throw new PIAActivexException(e.Message);

            }

            return isLanuageChanged;

        }

        /// <summary>
        /// Get format data
        /// </summary>
        /// <returns>Return string array of format data</returns>
        public string[] getFormatsData()
        {
            log.Debug("PIA3Controller :: getFormatsData() :: Started getting format data");

            try
            {
                if (pia == null)
                {
                    //Creating PIA by its ProgId.
                    pia = (PQPIA)Interaction.CreateObject(SoltaLioConstants.PIA_COM_CLASS);

                }

                // The component's return value is cast to string[]. If it holds any other kind of
                // array, the InvalidCastException is caught below and turned into a
                // PIAActivexException.
                return (string[])pia.PIA_GetFormatsData();
            }
            catch (COMException e)
            {
                log.Error("PIA3Controller :: getFormatsData() :: COMException occured " + e);
                throw e;
            }
            catch (Exception e)
            {
                log.Error("PIA3Controller :: getFormatsData() :: Exception occured " + e);
                throw new PIAActivexException(e.Message);
            }
        }

        /// <summary>
        /// Get Existing Language
        /// </summary>
        /// <returns>Return string existing language</returns>
        public string getLanguage()
        {
            log.Debug("PIA3Controller :: getLanguage() :: Started getting existing language");

            // The empty default is always replaced: the method either stores the component's value
            // or throws, so it never returns this empty string.
            string existingLanguage = "";

            try
            {
                if (pia == null)
                {
                    //Creating PIA by its ProgId.
                    pia = (PQPIA)Interaction.CreateObject(SoltaLioConstants.PIA_COM_CLASS);
                }
                // No input is needed here. The value read is whatever the single shared instance
                // reports, including a change made earlier through changeLanguage on this
                // controller.
                existingLanguage = pia.Get_PIA_Language();
            }
            catch (COMException e)
            {
                log.Error("PIA3Controller :: getLanguage() :: COMException occured " + e);
                throw e;
            }
            catch (Exception e)
            {
                log.Error("PIA3Controller :: getLanguage() :: Exception occured " + e);
                throw new PIAActivexException(e.Message);
            }

            return existingLanguage;
        }

        /// <summary>
        /// Get session data
        /// </summary>
        /// <returns>Return string session data</returns>
        public string getSessionData()
        {
            log.Debug("PIA3Controller :: getSessionData() :: Started getting session data");
            string sessionData = "";

            try
            {

                if (pia == null)
                {
                    //Creating PIA by its ProgId.
                    pia = (PQPIA)Interaction.CreateObject(SoltaLioConstants.PIA_COM_CLASS);
                }

                // The session data is passed through unchanged. The same shared instance serves
                // every session call made on this controller.
                sessionData = pia.PIA_GetSessionData();
            }
            catch (COMException e)
            {
                log.Error("PIA3Controller :: getSessionData() :: COMException occured " + e);
                throw e;
            }
            catch (Exception e)
            {
                log.Error("PIA3Controller :: getSessionData() :: Exception occured " + e);
                throw new PIAActivexException(e.Message);
            }

            return sessionData;
        }

        /// <summary>
        /// Initialize PIA session
        /// </summary>
        /// <param name="clientID">Client ID</param>
        /// <param name="sessionName">Session Name</param>
        /// <param name="sessionDataXML">Session Data XML</param>
        /// <param name="arrayPartFormats">Array Part Formats</param>
        /// <returns>Return true if Initialize PIA session is valid</returns>
        public bool initializeSessionEX(string clientID, string sessionName,
                string sessionDataXML, string[] arrayPartFormats)
        {
            log.Debug("PIA3Controller :: initializeSessionEX() :: Started initializing PIA session");
            // This value comes only from PIA_InitializeSessionEX. Any failure, including null
            // input, exits by throwing rather than returning false.
            bool valid = false;
            try
            {
                if (pia == null)
                {
                    //Creating PIA by its ProgId.
                    pia = (PQPIA)Interaction.CreateObject(SoltaLioConstants.PIA_COM_CLASS);
                }

                if (clientID == null)
                {
                    log.Debug("PIA3Controller :: initializeSessionEX() :: clientID is null");
                    throw new PIAActivexException(PARAMETER_MUST_NOT_BE_NULL + ", clientID");
                }

                if (sessionName == null)
                {
                    log.Debug("PIA3Controller :: initializeSessionEX() :: sessionName is null");
                    throw new PIAActivexException(PARAMETER_MUST_NOT_BE_NULL + ", sessionName");
                }

                if (sessionDataXML == null)
                {
                    log.Debug("PIA3Controller :: initializeSessionEX() :: sessionDataXML is null");
                    throw new PIAActivexException(PARAMETER_MUST_NOT_BE_NULL + ", sessionDataXML");
                }

                if (arrayPartFormats == null)
                {
                    log.Debug("PIA3Controller :: initializeSessionEX() :: arrayPartFormats is null");
                    throw new PIAActivexException(PARAMETER_MUST_NOT_BE_NULL + ", arrayPartFormats");
                }

                // Build session key
                string sessionKey = clientID + " - " + sessionName;

                // The interop call takes the formats as a ref Array, so the string array is
                // assigned to a local of type Array first. Whatever the call leaves in partFormats
                // is not read afterwards.
                Array partFormats = arrayPartFormats;
                // The component receives the composed key, not the bare session name. With
                // clientID "C1" and sessionName "Orders", the key is "C1 - Orders". processParts
                // builds the same key, so changing the format in one method means changing it in
                // the other.
                valid = pia.PIA_InitializeSessionEX(clientID, sessionKey,
                        sessionDataXML, ref partFormats);
            }
            catch (COMException e)
            {
                log.Error("PIA3Controller :: initializeSessionEX() :: COMException occured " + e);
                throw e;
            }
            catch (Exception e)
            {
                valid = false;
                log.Error("PIA3Controller :: initializeSessionEX() :: Exception occured " + e);
                throw new PIAActivexException(e.Message);
            }

            return valid;
        }

        /// <summary>
        /// Process parts
        /// </summary>
        /// <param name="clientId">Client ID</param>
        /// <param name="sessionName">Session Name</param>
        public void processParts(string clientId, string sessionName)
        {
            // The log entries in this method use the label piaRuntimeWindow() while the method is
            // named processParts, so search the logs by that label.
            log.Debug("PIA3Controller :: piaRuntimeWindow() :: Started processing parts");

            try
            {
                if (pia == null)
                {
                    //Creating PIA by its ProgId.
                    pia = (PQPIA)Interaction.CreateObject(SoltaLioConstants.PIA_COM_CLASS);
                }

                if (clientId == null)
                {
                    log.Debug("PIA3Controller :: piaRuntimeWindow() :: clientID is null");
                    throw new PIAActivexException(PARAMETER_MUST_NOT_BE_NULL + ", clientId");
                }

                if (sessionName == null)
                {
                    log.Debug("PIA3Controller :: piaRuntimeWindow() :: sessionName is null");
                    throw new PIAActivexException(PARAMETER_MUST_NOT_BE_NULL + ", sessionName");
                }

                // Build session key
                string sessionKey = clientId + " - " + sessionName;

                // The key must match the one built in initializeSessionEX, for example "C1 -
                // Orders". A different separator or order would point the component at a different
                // session.
                pia.PIA_ProcessParts(clientId, sessionKey);

            }
            catch (COMException e)
            {
                log.Error("PIA3Controller :: piaRuntimeWindow() :: COMException occured " + e);
                throw e;
            }
            catch (Exception e)
            {
                log.Error("PIA3Controller :: piaRuntimeWindow() :: Exception occured " + e);
                throw new PIAActivexException(e.Message);
            }

        }

        /// <summary>
        /// Setup PIA session
        /// </summary>
        /// <param name="clientID">Client ID</param>
        /// <param name="sessionName">Session Name</param>
        /// <param name="sessionDataXML">Session Data XML</param>
        /// <param name="arrayPartFormats">Array Part Formats</param>
        /// <returns>Return session name</returns>
        public string setupSessionEX(string clientID, string sessionName,
                string sessionDataXML, string[] arrayPartFormats)
        {
            log.Debug("PIA3Controller :: setupSessionEX() :: Started setting up PIA session");

            try
            {
                if (pia == null)
                {
                    //Creating PIA by its ProgId.
                    pia = (PQPIA)Interaction.CreateObject(SoltaLioConstants.PIA_COM_CLASS);
                }

                // Only clientID is checked in this method; sessionName, sessionDataXML and
                // arrayPartFormats go to the component as given, and any of them may be null.
                if (clientID == null)
                {
                    log.Debug("PIA3Controller :: setupSessionEX() :: clientID is null");
                    throw new PIAActivexException(PARAMETER_MUST_NOT_BE_NULL + ", clientID");
                }

                // As in initializeSessionEX, the ref Array parameter needs a local of type Array.
                // Any value the call writes back into partFormats is discarded.
                Array partFormats = arrayPartFormats;
                // Unlike initializeSessionEX, the bare session name is passed here, not the
                // "clientID - sessionName" key. It goes by ref, so the component can write a new
                // value into the local sessionName.
                pia.PIA_SetupSessionEX(clientID, ref sessionName, sessionDataXML,
                        ref partFormats);

            }
            catch (COMException e)
            {
                log.Error("PIA3Controller :: setupSessionEX() :: COMException occured " + e);
                throw e;
            }
            catch (Exception e)
            {
                log.Error("PIA3Controller :: setupSessionEX() :: Exception occured " + e);
                throw new PIAActivexException(e.Message);
            }

            // The value returned is the one left in sessionName after the ref call: the caller's
            // name if the component did not change it, otherwise the component's value.
            return sessionName;
        }

        /// <summary>
        /// Send pre-configured part formats. The PIA3 component has no such function, so this
        /// always throws a PIAActivexException.
        /// </summary>
        /// <param name="arrayPartFormats">Array Part Formats</param>
        public void sendPreConfigPartFormats(string[] arrayPartFormats)
        {
            log.Debug("PIA3Controller :: sendPreConfigPartFormats() :: Started sending pre-configured part formats");
            log.Error("PIA3Controller :: sendPreConfigPartFormats() :: Exception occured, not supported by PIA3");
            throw new PIAActivexException("sendPreConfigPartFormats is not supported by PIA3");
        }

    }

}
