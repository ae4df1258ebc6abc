/*
 * Runs PIA4 sessions. PIA4InitializeSession reads a session's data and part formats (either
 * layout) and makes it the active session; PIA4AddPart collects a client's parts and
 * PIA4ProcessParts shows them in MainWindow, or writes them to the session's file for a
 * WriteFileOnly session. MainWindow lives on one long-lived STA thread with its own dispatcher and
 * is reused by later sessions until the user closes it. Parts picked in it go through SendToTarget
 * to the target program's window, formatted by PIA4KESController. Sessions, formats and the
 * window are static, so every controller instance shares them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Xml;
using log4net;
using SoltaLio.Domain;
using SoltaLio.PartsWriterUtility;

namespace SoltaLio.Pia
{
    public class PIA4RuntimeController
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The window, null until the first session and again after the user closes it.
        /// </summary>
        private static MainWindow mainWindow;

        /// <summary>
        /// Every initialized session and its part formats, by session title ("client - session").
        /// </summary>
        private static Dictionary<string, PIA4SessionConfig> sessions = new Dictionary<string, PIA4SessionConfig>();
        private static Dictionary<string, List<PIA4PartFormat>> sessionFormats = new Dictionary<string, List<PIA4PartFormat>>();

        /// <summary>
        /// Parts added and not yet processed, by client ID.
        /// </summary>
        private Dictionary<string, List<MainWindow.PartInfo>> parts = new Dictionary<string, List<MainWindow.PartInfo>>();

        private static double windowLeft;
        private static double windowTop;

        /// <summary>
        /// The session that formats and docking use: the last one initialized or docked to.
        /// </summary>
        public static PIA4SessionConfig ActiveSessionConfig { get; set; }

        /// <summary>
        /// Formats sent by sendPreConfigPartFormats; null until then.
        /// </summary>
        public static IEnumerable<PIA4PartFormat> PRECANNEDPARTFORMATS { get; set; }

        /// <summary>
        /// Setting the position, as docking does, moves the window.
        /// </summary>
        public static double WindowLeft
        {
            get { return windowLeft; }
            set { windowLeft = value; MainWindow window = mainWindow; window?.Dispatcher.Invoke(() => window.Left = value); }
        }

        public static double WindowTop
        {
            get { return windowTop; }
            set { windowTop = value; MainWindow window = mainWindow; window?.Dispatcher.Invoke(() => window.Top = value); }
        }

        /// <summary>
        /// The window's size, taken when a session restores it.
        /// </summary>
        public static double WindowWidth { get; set; }
        public static double WindowHeight { get; set; }

        /// <summary>
        /// The UI culture, which PIA4Controller.changeLanguage sets for this and later threads.
        /// </summary>
        public string PIA4GetLanguage()
        {
            return CultureInfo.CurrentUICulture.Name;
        }

        /// <summary>
        /// As PIA4ConfigurationController.changeRuntimeLanguage, for MainWindow: an open window is
        /// retranslated on its own thread, and an unknown culture gives false.
        /// </summary>
        public bool changeRuntimeLanguage(string cultureCode)
        {
            bool changed = false;
            log.Debug("changeRuntimeLanguage enter");
            try
            {
                if (cultureCode != null && cultureCode.Length > 1)
                {
                    MainWindow window = mainWindow;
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
            catch (ArgumentException err)
            {
                changed = false;
                log.Debug("Language requested >" + cultureCode + "< is invalid" + err.Message);
            }
            log.Debug("changeRuntimeLanguage exit");
            return changed;
        }

        /// <summary>
        /// Each format is a serialized PIA4PartFormat; they replace PRECANNEDPARTFORMATS.
        /// </summary>
        public void PIA4SendPreconfigPartFormats(string[] formats)
        {
            log.Debug("PIA4SendPreconfigPartFormats enter");
            List<PIA4PartFormat> partFormats = new List<PIA4PartFormat>();
            foreach (string format in formats)
            {
                partFormats.Add(PIAConfigUtilities.GetFilewriterRequestBeanFromFormatData(format));
            }
            PRECANNEDPARTFORMATS = partFormats;
            log.Debug("PIA4SendPreconfigPartFormats exit");
        }

        /// <summary>
        /// Returns false, and changes nothing, when the session data is not well-formed XML.
        /// Otherwise the session becomes the active one and the window, created on first use, is
        /// set up for it: settings, format and session names, and its saved size and layout.
        /// </summary>
        public bool PIA4InitializeSession(string clientId, string sessionTitle, string sessionDataXml, string[] formats)
        {
            log.Debug("PIA4InitializeSession enter >" + sessionTitle + "<");
            if (!PIAConfigUtilities.IsValidSessionData(sessionDataXml))
            {
                return false;
            }
            List<PIA4PartFormat> partFormats = new List<PIA4PartFormat>();
            foreach (string format in formats)
            {
                // A PartsList element marks the PIA3 key/value layout, as in the session data.
                XmlNodeList partLists = ISUtility.getXmlDocNodeList(format, PIA4Constants.PARTLIST);
                if (partLists != null && partLists.Count > 0)
                {
                    partFormats.Add(PIAConfigUtilities.GetPIA3PartFormatFromXml(ISUtility.getXmlDocNodeList(format, PIA4Constants.DATAKEY),
                        ISUtility.getXmlDocNodeList(format, PIA4Constants.DATAVALUE), partLists));
                }
                else
                {
                    partFormats.Add(PIAConfigUtilities.GetFilewriterRequestBeanFromFormatData(format));
                }
            }
            ActiveSessionConfig = PIAConfigUtilities.GetSessionConfigFromSessionData(clientId, sessionTitle, sessionDataXml);
            sessions[sessionTitle] = ActiveSessionConfig;
            sessionFormats[sessionTitle] = partFormats;

            if (mainWindow == null)
            {
                // The thread runs the window's dispatcher until the window closes.
                ManualResetEvent created = new ManualResetEvent(false);
                Thread windowThread = new Thread(() =>
                {
                    MainWindow window = new MainWindow(this);
                    window.Closed += (sender, e) =>
                    {
                        mainWindow = null;
                        window.Dispatcher.InvokeShutdown();
                    };
                    mainWindow = window;
                    created.Set();
                    System.Windows.Threading.Dispatcher.Run();
                });
                windowThread.SetApartmentState(ApartmentState.STA);
                windowThread.IsBackground = true;
                windowThread.Start();
                created.WaitOne();
            }
            MainWindow shown = mainWindow;
            shown.Dispatcher.Invoke(() =>
            {
                shown.setConfigurationSettings(SoltaLio.Settings);
                shown.setFormatNames(getFormatNames(sessionTitle));
                shown.setSessionNames(new List<string>(sessions.Keys));
                shown.setSessionName(sessionTitle);
                shown.SessionName = sessionTitle;
                shown.RestoreSessionWindowState(sessionTitle);
                WindowWidth = shown.Width;
                WindowHeight = shown.Height;
            });
            log.Debug("PIA4InitializeSession exit");
            return true;
        }

        /// <summary>
        /// With ReverseList set on the active session each part goes to the top of the list.
        /// </summary>
        public void PIA4AddPart(string clientId, string partNumber, string qty, string description)
        {
            log.Debug("PIA4AddPart enter >" + partNumber + "<");
            if (!parts.ContainsKey(clientId))
            {
                parts[clientId] = new List<MainWindow.PartInfo>();
            }
            MainWindow.PartInfo part = new MainWindow.PartInfo(partNumber, description, qty, false);
            if (ActiveSessionConfig != null && ActiveSessionConfig.ReverseList)
            {
                parts[clientId].Insert(0, part);
            }
            else
            {
                parts[clientId].Add(part);
            }
            log.Debug("PIA4AddPart exit");
        }

        /// <summary>
        /// Hands the client's parts on and forgets them: a WriteFileOnly session writes them to its
        /// file in its format, any other shows them in the window.
        /// </summary>
        public void PIA4ProcessParts(string clientId, string sessionTitle)
        {
            log.Debug("PIA4ProcessParts enter >" + sessionTitle + "<");
            List<MainWindow.PartInfo> partList;
            if (!parts.TryGetValue(clientId, out partList))
            {
                partList = new List<MainWindow.PartInfo>();
            }
            parts.Remove(clientId);
            ActiveSessionConfig = sessions[sessionTitle];

            if (ActiveSessionConfig.WriteFileOnly)
            {
                PIA4PartFormat format = getFormat(ActiveSessionConfig.FormatName);
                string formattedParts = PIA4KESController.FormatPartListToStringByFormatTemplate(partList, getConfiguredFormat(ActiveSessionConfig.FormatName));
                if (PIA4Constants.APPEND.Equals(ActiveSessionConfig.FileAction))
                {
                    FileWritingUtility.writeFileAppendMode(ActiveSessionConfig.FileFolder, ActiveSessionConfig.FileName, formattedParts, format.Encoding, format.EscapeXml);
                }
                else
                {
                    FileWritingUtility.writeFile(ActiveSessionConfig.FileFolder, ActiveSessionConfig.FileName, formattedParts, format.Encoding, format.EscapeXml);
                }
            }
            else
            {
                MainWindow window = mainWindow;
                window.Dispatcher.Invoke(() =>
                {
                    window.setPartsData(partList);
                    window.Show();
                    WinUtilities.ActivateWindow(window);
                });
            }
            log.Debug("PIA4ProcessParts exit");
        }

        /// <summary>
        /// Types the parts, in the named format, into the active session's target window. Runs on
        /// the window's thread, so failures are logged rather than thrown.
        /// </summary>
        public void SendToTarget(List<MainWindow.PartInfo> partList, string formatName)
        {
            log.Debug("SendToTarget enter >" + formatName + "<");
            try
            {
                string formattedParts = PIA4KESController.FormatPartListToStringByFormatName(partList, formatName);
                PIA4KESController.PrepareTargetWindow(ActiveSessionConfig, SoltaLio.Settings);
                PIA4KESController.SendKeysToTargetWindow(formattedParts);
            }
            catch (Exception e)
            {
                log.Error("SendToTarget: " + e.Message);
            }
            log.Debug("SendToTarget exit");
        }

        /// <summary>
        /// Makes the named session the active one, shows its formats and docks to its window.
        /// Runs on the window's thread, so failures are logged rather than thrown.
        /// </summary>
        public void PIA4DockToWindow(string sessionName)
        {
            log.Debug("PIA4DockToWindow enter >" + sessionName + "<");
            try
            {
                ActiveSessionConfig = sessions[sessionName];
                mainWindow.setFormatNames(getFormatNames(sessionName));
                PIA4KESController.PrepareTargetWindow(ActiveSessionConfig, SoltaLio.Settings);
            }
            catch (Exception e)
            {
                log.Error("PIA4DockToWindow: " + e.Message);
            }
            log.Debug("PIA4DockToWindow exit");
        }

        /// <summary>
        /// The format template of the named format for the active session.
        /// </summary>
        public static string getConfiguredFormat(string formatName)
        {
            return new FileFormatter().ConvertRequestBeanToFormatTemplate(getFormat(formatName), ActiveSessionConfig);
        }

        /// <summary>
        /// The active session's format of that name, else the precanned one, else null.
        /// </summary>
        private static PIA4PartFormat getFormat(string formatName)
        {
            List<PIA4PartFormat> candidates = new List<PIA4PartFormat>(sessionFormats[ActiveSessionConfig.SessionName]);
            if (PRECANNEDPARTFORMATS != null)
            {
                candidates.AddRange(PRECANNEDPARTFORMATS);
            }
            return candidates.Find(format => format.PartFormatName == formatName);
        }

        /// <summary>
        /// The session's format names, then the precanned ones.
        /// </summary>
        private static List<string> getFormatNames(string sessionTitle)
        {
            List<string> names = sessionFormats[sessionTitle].ConvertAll(format => format.PartFormatName);
            if (PRECANNEDPARTFORMATS != null)
            {
                foreach (PIA4PartFormat format in PRECANNEDPARTFORMATS)
                {
                    names.Add(format.PartFormatName);
                }
            }
            return names;
        }
    }
}
