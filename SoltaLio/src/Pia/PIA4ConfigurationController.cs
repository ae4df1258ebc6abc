/*
 * Opens the session configuration windows and returns the resulting session settings to the
 * caller. LaunchConfigurationWindow reads the incoming session data and part formats in one of two
 * XML layouts. It then either shows a new window on its own STA thread and blocks until that
 * window closes, or brings an already open window to the front. The open window instances live in
 * the two fields, which the windows' Closed handlers reset to null. changeRuntimeLanguage uses the
 * same field to retranslate an open main configuration window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;


using SoltaLio.Domain;
using System.Threading;
using System.Windows.Threading;
using Pia;
using log4net;
using System.Globalization;

namespace SoltaLio.Pia
{
    public class PIA4ConfigurationController
    {

        private static readonly ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);


        /// <summary>
        /// Set on the window thread while the main configuration window is open and cleared by its
        /// Closed handler; LaunchConfigurationWindow and changeRuntimeLanguage treat a non-null
        /// value as an open window.
        /// </summary>
        private PIA4MainConfigWindow pIA4ConfigurationUI;

        private PIA4ConfigurationWriteFile pIA4ConfigurationWriteFile;


        /// <summary>
        /// With no loaded window, any code of two or more characters returns true, because the
        /// culture is only built inside the dispatcher call. With a window open, the culture is set
        /// inside Dispatcher.Invoke because CurrentUICulture belongs to a thread and the window
        /// runs on its own thread. An unknown code then makes CultureInfo throw an
        /// ArgumentException subtype, which the second catch turns into false.
        /// </summary>
        public bool changeRuntimeLanguage(String cultureCode)
        {
            bool changed = false;
            log.Debug("changeRuntimeLanguage enter");
            try // Protect against: Culture is not supported.
            {
                if (cultureCode != null && cultureCode.Length > 1)
                {
                    PIA4MainConfigWindow window = pIA4ConfigurationUI;
                    if (window != null && window.IsWindowLoaded)
                    {
                        window.Dispatcher.Invoke(() =>
                        {
                            Thread.CurrentThread.CurrentUICulture = new CultureInfo(cultureCode);
                            window.UpdateTranslations();
                        });
                    }
                    changed = true;
                }
            }
            catch (ArgumentNullException err)
            {
                changed = false;
                log.Debug("Language requested >" + cultureCode + "< is invalid" + err.Message);
            }
            catch (ArgumentException err)
            {
                changed = false;
                log.Debug("Language requested >" + cultureCode + "< is invalid" + err.Message);
            }
            return changed;
        }


        public PIA4SessionConfig LaunchConfigurationWindow(String strClientID, String strSessionName, String sessionData, String[] arrayPartFormats)
        {

            log.Debug("PIA4ConfigurationController enter");
            PIA4SessionConfig sessionConfig = new PIA4SessionConfig();

            List<PIA4PartFormat> format = new List<PIA4PartFormat>();

            try
            {
                // Empty session data skips parsing, so the window opens with a default
                // PIA4SessionConfig and no formats.
                if (!string.IsNullOrEmpty(sessionData))
                {
                    XmlDocument sessionDataDoc = ISUtility.getDocumentFromRequest(sessionData);

                    PIA4PartFormat partFormat;
                    XmlNodeList partList = ISUtility.getXmlDocNodeList(sessionData, PIA4Constants.PARTLIST);
                    string sessionName = ISUtility.getXpathValues(sessionDataDoc, "//SessionName");

                    // PARTLIST nodes mark the older layout; otherwise a non-empty SessionName
                    // element marks the newer one. Data that matches neither leaves the config and
                    // the format list at their defaults.
                    if (partList != null && partList.Count > 0)
                    {
                        // treat current sessionData as PIA3 format
                        foreach (string eachFormat in arrayPartFormats)
                        {
                            XmlNodeList partKeys = ISUtility.getXmlDocNodeList(eachFormat, PIA4Constants.DATAKEY);
                            XmlNodeList partValues = ISUtility.getXmlDocNodeList(eachFormat, PIA4Constants.DATAVALUE);
                            XmlNodeList partLists = ISUtility.getXmlDocNodeList(eachFormat, PIA4Constants.PARTLIST);

                            // Formats that have no DATAKEY nodes are skipped.
                            if (partKeys != null)
                            {
                                partFormat = PIAConfigUtilities.GetPIA3PartFormatFromXml(partKeys, partValues, partLists);
                                format.Add(partFormat);
                            }
                        }
                        sessionConfig = PIAConfigUtilities.GetSessionConfigFromSessionData(strClientID, strSessionName, sessionData);
                    }
                    else if (sessionName != null && sessionName.Length != 0)
                    {
                        log.Debug("PIA4 format received");
                        foreach (string eachFormat in arrayPartFormats)
                        {
                            partFormat = PIAConfigUtilities.GetPIA4PartFormatFromXml(ISUtility.getDocumentFromRequest(eachFormat));
                            format.Add(partFormat);
                        }
                        sessionConfig = PIAConfigUtilities.GetPIA4SessionConfigFromXml(ISUtility.getDocumentFromRequest(sessionData));
                    }

                }
                else
                {
                    log.Debug("SetupSessionEx PIA4 method was invoked with empty session data and part formats");
                    log.Debug("Let the PIA4 configuration window get launch with empty part format so that new formats can be created");
                }

                // A new window makes this call block until the window closes. With a window
                // already open, the call only activates it on the window's own thread and at once
                // returns the config parsed above.
                PIA4MainConfigWindow openWindow = pIA4ConfigurationUI;
                if (openWindow == null)
                {
                    ShowConfigDialogAndWait(sessionConfig, format);
                }
                else
                {
                    openWindow.Dispatcher.Invoke(() => openWindow.Activate());
                }

            }
            catch (Exception ex)
            {
                // Any failure is logged, including a null arrayPartFormats when session data is
                // present, and the config as built so far is returned.
                log.Error("Exception occurred :: LaunchConfigurationWindow :: " + ex.Message);
                PIA4MainConfigWindow openWindow = pIA4ConfigurationUI;
                if (openWindow != null)
                {
                    openWindow.Dispatcher.Invoke(() => openWindow.Close());
                }
            }

            // A cancelled configuration comes back as a new object that carries only the cancel
            // flag, so none of the parsed session values reach the caller.
            if (sessionConfig.ConfigurationCancelled)
            {
                sessionConfig = new PIA4SessionConfig();
                sessionConfig.ConfigurationCancelled = true;
            }
            return sessionConfig;
        }


        // This method will block until the PIA4ConfigurationWindow closes.
        protected void ShowConfigDialogAndWait(PIA4SessionConfig sessionConfig, List<PIA4PartFormat> format)
        {


            if (pIA4ConfigurationUI == null)
            {
                // WPF windows need an STA thread with a running dispatcher, so each window gets
                // its own thread. Dispatcher.Run keeps that thread alive until the Closed handler
                // calls InvokeShutdown, and Join makes the caller wait for that.
                Thread thread = new Thread(() =>
                {
                    // The write-file window opens only when WriteFileOnly is set and file name,
                    // folder and format name are all non-empty; otherwise the main configuration
                    // window opens.
                    if (sessionConfig.WriteFileOnly && !string.IsNullOrEmpty(sessionConfig.FileName) && !string.IsNullOrEmpty(sessionConfig.FileFolder)
                        && !string.IsNullOrEmpty(sessionConfig.FormatName))
                    {
                        // This window is tracked in its own field, so an open write-file window
                        // never sends LaunchConfigurationWindow into its Activate branch.
                        pIA4ConfigurationWriteFile = new PIA4ConfigurationWriteFile(sessionConfig, format);
                        pIA4ConfigurationWriteFile.Closed += (s, e) =>
                        {
                            pIA4ConfigurationWriteFile.Dispatcher.InvokeShutdown();
                            pIA4ConfigurationWriteFile = null;
                        };
                        pIA4ConfigurationWriteFile.Show();
                    }
                    else
                    {
                        pIA4ConfigurationUI = new PIA4MainConfigWindow(sessionConfig, format);
                        pIA4ConfigurationUI.Closed += (s, e) =>
                        {
                            pIA4ConfigurationUI.Dispatcher.InvokeShutdown();
                            pIA4ConfigurationUI = null;
                        };
                        pIA4ConfigurationUI.Show();
                    }
                    System.Windows.Threading.Dispatcher.Run();
                });
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                // sessionConfig is the same object the caller holds, so anything the window writes
                // into it is visible once Join returns.
                thread.Join();
            }
            log.Debug("createNewWindowIfNecessary finished");
        }
    }
}
