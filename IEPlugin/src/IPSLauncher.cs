/*
 * Relays Base64 text messages between page script, through a COM-visible browser control, and a
 * separate IPS executable. Connect reads the executable path from the current user's registry,
 * starts the process with redirected standard input and output, and starts a background listener
 * thread. SendRequestToIPS writes each request as one line, and ResponseListenerThread turns each
 * output line into a responseEvent. A static flag tracks whether a monitorLaunchEPC long poll is
 * outstanding, so duplicate polls are answered locally and timed-out polls are reissued by the
 * listener. All log text goes to an optional debug form.
 */
using System;
using System.Text;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using System.Threading;
using System.Diagnostics;
using System.Xml;
using System.Runtime.InteropServices;

namespace IEPlugin
{
    #region IPSLauncher class

    /// <summary>
    /// With ClassInterfaceType.None no class interface is generated, so COM clients reach the
    /// object through its implemented interfaces, and ComSourceInterfaces binds the responseEvent
    /// event to IComEvents by name.
    /// </summary>
    [Guid("9281E5A0-2F40-40D9-AAE5-16B301D827D3")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("IEPlugin.IPSLauncher")]
    [ComSourceInterfaces(typeof(IComEvents))]
    [ComVisible(true)]
    public class IPSLauncher : IIPSLauncher, IObjectSafety, IDisposable
    {
        [ComVisible(false)]
        public delegate void ExtensionEventHandler(string args);

        #region Events

        /// <summary>
        /// The event must keep the name responseEvent to match the IComEvents method; handlers run
        /// on whichever thread calls OnResponseEvent, which for IPS output is the listener thread.
        /// </summary>
        [method: ComVisible(false)]
        public event ExtensionEventHandler responseEvent;

        /// <summary>
        /// Raises responseEvent only when a handler is attached; with none the message is dropped.
        /// </summary>
        [ComVisible(false)]
        private void OnResponseEvent(string args)
        {
            if (responseEvent != null)
            {
                responseEvent(args);
            }
        }

        #endregion

        #region private variables

        /// <summary>
        /// Set by Connect and replaced on each reconnect; SendRequestToIPS, Disconnect and the
        /// listener all dereference it, so Connect must run first.
        /// </summary>
        private Process runningProcess;
        /// <summary>
        /// Null until ShowDebugConsole runs; LogToConsole writes nothing while it is null or
        /// disposed.
        /// </summary>
        private DebugForm debugForm;
        private Thread responseThread;
        /// <summary>
        /// Both counters are static, so request and response numbering is shared by every
        /// IPSLauncher in the process; they appear only in log headings.
        /// </summary>
        private static int requestCounter = 0;
        private static int responseCounter = 0;
        /// <summary>
        /// Static flag, true from the moment a monitorLaunchEPC request is written to IPS until the
        /// listener sees a non-timeout answer or Connect starts a new process; while true, further
        /// poll requests are answered locally.
        /// </summary>
        private static bool isLaunchMonitorStarted = false;
        /// <summary>
        /// Fixed browserClosed request used by Disconnect; it is plain XML here and is
        /// Base64-encoded before sending.
        /// </summary>
        private static string ipsClosingRequest = "<AirAxBridgeRequest xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xsi:noNamespaceSchemaLocation=\"../xsd/AirAxBridge.xsd\" LanguageCode=\"en-US\">" +
                "<Sender>IXREVAN</Sender>" +
                "<Destination>BCE</Destination>" +
                "<ReferenceID></ReferenceID>" +
                "<TabID></TabID>" +
                "<CreationDateTime>Thu Jun 27 2019 14:45:31 GMT+0530 (India Standard Time)</CreationDateTime>" +
                "<DebugMode>0</DebugMode>" +
                "<RequestDataArea>" +
                "<Method>browserClosed</Method>" +
                "</RequestDataArea>" +
                "</AirAxBridgeRequest>";
        #endregion

        #region private constants

        private const string userRoot = "HKEY_CURRENT_USER";
        /// <summary>
        /// Values under this key in HKEY_CURRENT_USER hold the IPS executable path read by
        /// GetIPSExecutablePath.
        /// </summary>
        private const string subkey = "Software\\Microsoft\\Internet Explorer\\Extensions\\com.dortatro.sbs.ips";
        /// <summary>
        /// XPath relative to the document: ResponseDataArea children of the root
        /// AirAxBridgeResponse element.
        /// </summary>
        private const string LONGPOLLRESPONSEDATA = "AirAxBridgeResponse/ResponseDataArea";
        private const string ROOTRESPONSE = "AirAxBridgeResponse";
        private const string METHOD = "Method";
        private const string RETURNVALUE = "ReturnValue";
        private const string OEM = "Oem";
        /// <summary>
        /// Detected by plain substring search in decoded requests and responses, not by parsing the
        /// Method element.
        /// </summary>
        private const string LONGPOLLMETHOD = "monitorLaunchEPC";
        private const string REFERENCEID = "ReferenceID";
        private const string SENDER = "Sender";
        /// <summary>
        /// Compared with Equals, so only an exact, case-sensitive ReturnValue match triggers a
        /// reissued poll.
        /// </summary>
        private const string TIMEOUTRESPONSE = "Request Timeout! No launch parameters received";

        #endregion

        // interface security options: those the control supports, and those the host has enabled
        private const ObjectSafetyOptions supportedOptions = ObjectSafetyOptions.INTERFACESAFE_FOR_UNTRUSTED_CALLER | ObjectSafetyOptions.INTERFACESAFE_FOR_UNTRUSTED_DATA;
        /// <summary>
        /// Starts with no bits enabled; only SetInterfaceSafetyOptions changes it.
        /// </summary>
        private ObjectSafetyOptions m_options = 0;

        #region Current Class Implementation

        /// <summary>
        /// Marks the object as safe.
        /// </summary>
        /// <param name="iid">A reference to the interface identifier (IID) of the interface that the caller is about to use.</param>
        /// <param name="pdwSupportedOptions">A pointer to the variable that receives a value indicating the calling options that the object supports for the interface given by iid.</param>
        /// <param name="pdwEnabledOptions">A pointer to the variable that receives a value indicating the calling options that are currently set for the interface given by iid.</param>
        /// <returns>
        ///Returns the HRESULT value.
        ///Returns 0 to indicate that the safety options were successfully retrieved.
        ///Retrieving the safety options failed.
        ///... </returns>
        public long GetInterfaceSafetyOptions(ref Guid iid, out int pdwSupportedOptions, out int pdwEnabledOptions)
        {
            // The same answer is given for every iid: supported bits 0x3 plus whatever the host
            // last enabled.
            pdwSupportedOptions = (int)supportedOptions;
            pdwEnabledOptions = (int)m_options;
            return 0;
        }

        /// <summary>
        /// Marks the object as safe.
        /// </summary>
        /// <param name="iid">A reference to the interface identifier (IID) of the interface that the caller is about to use.</param>
        /// <param name="dwOptionSetMask">A value indicating the calling options that are to be changed.</param>
        /// <param name="dwEnabledOptions">A value indicating the calling options that are to be set. To enable an option, set the bit. To disable an option, clear the bit. Only those values specified by dwOptionSetMask are used.</param>
        /// <returns>
        ///Returns the HRESULT value.
        ///Returns 0 to indicate that the safety options were successfully set.
        ///Returns E_FAIL when an option that the control does not support is to be set.
        ///... </returns>
        public long SetInterfaceSafetyOptions(ref Guid iid, int dwOptionSetMask, int dwEnabledOptions)
        {
            // Any requested bit outside the supported pair fails. A mask of 0x4 gives 0x4 & ~0x3 =
            // 4, so E_FAIL is returned and m_options is left unchanged.
            if ((dwOptionSetMask & ~(int)supportedOptions) != 0)
            {
                return unchecked((int)0x80004005);
            }
            // Only masked bits change: with m_options 0x3, mask 0x2 and enabled 0x0, (0x3 & ~0x2)
            // | (0x0 & 0x2) leaves 0x1.
            m_options = (ObjectSafetyOptions)(((int)m_options & ~dwOptionSetMask) | (dwEnabledOptions & dwOptionSetMask));
            return 0;
        }

        /// <summary>
        /// Cannect with IPS 3.0 to send/receive messages
        /// </summary>
        /// <returns>true on succes/false</returns>
        public bool Connect()
        {
            // Stays false if any step below throws, since every exception is caught and only
            // logged.
            bool connected = false;

            try
            {
                string executableName = GetIPSExecutablePath();

                // GetIPSExecutablePath returns an empty path when the key or its values are
                // missing; that case ends here, and Connect returns false.
                if (executableName.Length <= 0)
                {
                    throw new ArgumentException("IPSLauncher: Unable to start process - executableName was not supplied.");
                }

                string workingDirectory = Path.GetDirectoryName(executableName);

                // A bare file name has no directory part, so this check is skipped and
                // WorkingDirectory is set to the empty string.
                if (!string.IsNullOrEmpty(workingDirectory) && !Directory.Exists(workingDirectory))
                {
                    // Directory does not exist
                    throw new DirectoryNotFoundException("IPSLauncher: Supplied working directory does not exist");
                }

                runningProcess = new Process();

                ProcessStartInfo processStartInformation = new ProcessStartInfo(executableName);

                processStartInformation.CreateNoWindow = true;
                // Redirecting standard streams requires UseShellExecute false; the two redirected
                // pipes carry the whole message exchange.
                processStartInformation.UseShellExecute = false;
                processStartInformation.WorkingDirectory = workingDirectory;
                processStartInformation.RedirectStandardOutput = true;
                processStartInformation.RedirectStandardInput = true;

                runningProcess.StartInfo = processStartInformation;

                // Start returns true when a new process was launched, and that value is what
                // Connect reports.
                connected = runningProcess.Start();
                // A long poll that the previous IPS process was serving ended with it.
                isLaunchMonitorStarted = false;

                try
                {
                    try
                    {
                        // A listener left from an earlier Connect is aborted before the new one
                        // starts, since it was reading the previous process's output stream.
                        if (responseThread != null)
                        {
                            responseThread.Abort();
                        }
                    }
                    catch (ThreadAbortException)
                    {
                        // its ok we know thats what we just did
                    }

                    // The listener reads runningProcess.StandardOutput, so it starts only after
                    // the new process exists; marking it background keeps it from holding the host
                    // process open.
                    responseThread = new Thread(new ThreadStart(() => { this.ResponseListenerThread(); }));
                    responseThread.TrySetApartmentState(System.Threading.ApartmentState.STA);
                    responseThread.IsBackground = true;
                    responseThread.Start();
                }
                catch (Exception e)
                {
                    LogToConsole("Error sending request to IPS = " + e.Message);
                }
            }
            catch (Exception ex)
            {
                LogToConsole("Error starting process = " + ex.Message);
            }

            return connected;
        }

        public void Disconnect()
        {
            LogToConsole("<< Disconnect >> start");

            try
            {
                // Going through SendRequestToIPS means the closing request is logged, and if IPS
                // had already exited, a reconnect happens before it is written.
                SendRequestToIPS(Base64Encode(ipsClosingRequest));

                // IPS.exe ends once it has answered; the response listener ends with it.
                runningProcess.StandardInput.Close();
            }
            catch (Exception ex)
            {
                LogToConsole("<< Disconnect method >> exception occured " + ex.Message);
            }

            LogToConsole("<< Disconnect >> exit");
        }

        /// <summary>
        /// Displays debug console window
        /// </summary>
        public void ShowDebugConsole()
        {
            // A form the user has closed is disposed, so a fresh one is created; a form that still
            // exists but is hidden is shown again.
            if (debugForm == null || debugForm.IsDisposed)
            {
                debugForm = new DebugForm();
                debugForm.Visible = true;
                debugForm.AppendText("Logging is started now");
            }
            else
            {
                debugForm.Show();
            }
        }

        /// <summary>
        /// Logs to debug console window
        /// </summary>
        /// <param name="log">Message to be logged</param>
        public void LogToConsole(string log)
        {
            // Messages logged while no form is open are discarded, not buffered.
            if (debugForm != null && !debugForm.IsDisposed)
            {
                debugForm.AppendText(log);
            }
        }

        public void SendRequestToIPS(string request)
        {

            // A process that has exited is restarted before writing; runningProcess must already
            // be set by an earlier Connect.
            if (runningProcess.HasExited) 
            {
                Connect();
            }

            GetIPSExecutablePath();
            requestCounter++;
            LogToConsole("\n======== Request " + requestCounter + " ========");
            LogToConsole(Environment.NewLine);
            LogToConsole(Base64Decode(request));
            LogToConsole(Environment.NewLine);

            // request is Base64 text. It is decoded only for inspection, while the Base64 form is
            // what gets written to IPS.
            String requestReceieved = Base64Decode(request);

            XmlDocument doc = new XmlDocument();
            // LoadXml throws on text that is not well-formed even after stray ampersands are
            // escaped; such a request leaves this method with an XmlException and is never
            // written.
            doc.LoadXml(EscapeStrayAmpersands(requestReceieved));

            // There are three cases. A poll while one is outstanding is answered locally, a first
            // poll sets the flag and is forwarded, and any other request is forwarded unchanged.
            if (requestReceieved.Contains(LONGPOLLMETHOD) && isLaunchMonitorStarted)
            {
                LogToConsole("\n======== Polling allready started, sending response back to EPC ========");

                String pollingAlreadyExecutingResponse = createPollingAlreadyExecutingResponse();

                LogToConsole(Base64Decode(pollingAlreadyExecutingResponse));

                // The local reply reaches subscribers synchronously on the caller's thread, in the
                // same Base64 form as IPS output.
                OnResponseEvent(pollingAlreadyExecutingResponse);
            }
            else if (requestReceieved.Contains(LONGPOLLMETHOD) && !isLaunchMonitorStarted)
            {
                LogToConsole(Base64Decode(request));
                isLaunchMonitorStarted = true;
                // Each request goes out as one line, and Flush sends it through the pipe
                // immediately rather than leaving it buffered.
                runningProcess.StandardInput.WriteLine(request, Encoding.UTF8);
                runningProcess.StandardInput.Flush();
            }
            else
            {
                LogToConsole("\n========Sending request other than long polling to IPS========");
                runningProcess.StandardInput.WriteLine(request, Encoding.UTF8);
                runningProcess.StandardInput.Flush();
            }
        }

        public void ResponseListenerThread()
        {
            // Holds one output line per iteration and is cleared after that message is handled.
            StringBuilder UtfOut = new StringBuilder();
            StreamReader OutReader = runningProcess.StandardOutput;
            // Loops until IPS exits; ReadLine blocks, so the thread waits on the pipe between
            // messages.
            while (!runningProcess.HasExited)
            {
                try
                {
                    String line = OutReader.ReadLine();
                    if (line == null)
                    {
                        // IPS.exe has closed its output: it has ended.
                        break;
                    }
                    UtfOut.Append(line);
                    responseCounter++;
                    // Every output line is one complete Base64 message; a line that is not valid
                    // Base64 throws FormatException, which the outer handler logs.
                    String response = Base64Decode(UtfOut.ToString());

                    LogToConsole("\n======== Response " + responseCounter + "========");
                    LogToConsole(Environment.NewLine);
                    LogToConsole(response);
                    LogToConsole(Environment.NewLine);

                    try
                    {
                        // Only responses mentioning monitorLaunchEPC are parsed; all others are
                        // forwarded as received.
                        if (response.Contains(LONGPOLLMETHOD))
                        {
                            String method = "";
                            String returnValue = "";
                            String oem = "";
                            String referenceId = "";
                            String sender = "";

                            XmlDocument doc = new XmlDocument();
                            doc.LoadXml(EscapeStrayAmpersands(response));
                            XmlNodeList longPollingResponseData = doc.SelectNodes(LONGPOLLRESPONSEDATA);
                            XmlNodeList responseMessage = doc.SelectNodes(ROOTRESPONSE);

                            // If several nodes match, the last one's values win. A missing Method,
                            // ReturnValue or Oem child makes the indexer return null, and the
                            // resulting exception is logged below without any event being raised.
                            foreach (XmlNode node in longPollingResponseData)
                            {
                                method = node[METHOD].InnerText;
                                returnValue = node[RETURNVALUE].InnerText;
                                oem = node[OEM].InnerText;
                            }

                            foreach (XmlNode node in responseMessage)
                            {
                                referenceId = node[REFERENCEID].InnerText;
                                sender = node[SENDER].InnerText;
                            }

                            // On a timeout the poll is rebuilt from the same reference, sender,
                            // method and oem values. It is written straight to standard input, so
                            // isLaunchMonitorStarted stays true and no event reaches the page.
                            if (returnValue.Equals(TIMEOUTRESPONSE))
                            {
                                LogToConsole("Long polling failure response received, re-sending long polling request to IPS3\n");

                                String reRequest = CreateLongPollingRequest(referenceId, sender, method, oem);

                                runningProcess.StandardInput.WriteLine(Base64Encode(reRequest), Encoding.UTF8);
                                runningProcess.StandardInput.Flush();
                            }
                            else
                            {
                                LogToConsole("Launch parameters received, sending it to EPC\n");
                                // Clearing the flag lets the next monitorLaunchEPC request from
                                // the page be forwarded to IPS.
                                isLaunchMonitorStarted = false;
                                // Subscribers get the original Base64 line, not the decoded XML.
                                OnResponseEvent(UtfOut.ToString());
                            }
                        }
                        else
                        {
                            LogToConsole("IPS3 response received, sending it to EPC\n");
                            OnResponseEvent(UtfOut.ToString());
                        }
                    }
                    catch (Exception e)
                    {
                        LogToConsole("Error receiving response from IPS = " + e.Message);
                    }

                    // Clear the stringBuilder before we start next loop
                    UtfOut.Clear();
                }
                catch (Exception ex)
                {
                    LogToConsole("Error receiving response from IPS = " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Reads the bytes as UTF-8, so "QQ==" decodes to "A"; invalid Base64 throws
        /// FormatException.
        /// </summary>
        public static string Base64Decode(string base64EncodedData)
        {
            return System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(base64EncodedData));
        }

        /// <summary>
        /// Inverse of Base64Decode over UTF-8 bytes: "A" becomes "QQ==".
        /// </summary>
        public static string Base64Encode(string decodedString)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(decodedString));
        }

        /// <summary>
        /// Runs during COM registration with the class key path. The HKEY_CLASSES_ROOT\ prefix is
        /// stripped because the key is reopened relative to Registry.ClassesRoot, then an empty
        /// Control subkey is added and this assembly's CodeBase is recorded under InprocServer32.
        /// </summary>
        [ComRegisterFunction]
        internal static void RegisterClass(string key)
        {
            StringBuilder sb = new StringBuilder(key);
            sb.Replace(@"HKEY_CLASSES_ROOT\", "");

            RegistryKey k = Registry.ClassesRoot.OpenSubKey(sb.ToString(), true);
            k.CreateSubKey("Control").Close();

            RegistryKey ctrl = k.OpenSubKey("InprocServer32", true);
            ctrl.SetValue("CodeBase", Assembly.GetExecutingAssembly().CodeBase);
            ctrl.Close();

            k.Close();
        }

        /// <summary>
        /// Reverses RegisterClass; passing false means a missing Control key or CodeBase value does
        /// not throw.
        /// </summary>
        [ComUnregisterFunction]
        internal static void UnregisterClass(string key)
        {
            StringBuilder sb = new StringBuilder(key);
            sb.Replace(@"HKEY_CLASSES_ROOT\", "");
            RegistryKey k = Registry.ClassesRoot.OpenSubKey(sb.ToString(), true);
            k.DeleteSubKey("Control", false);

            RegistryKey ctrl = k.OpenSubKey("InprocServer32", true);
            ctrl.DeleteValue("CodeBase", false);
            ctrl.Close();

            k.Close();
        }

        /// <summary>
        /// Reads every value under the current user's extension key and keeps the last one read, so
        /// with several values the order from GetValueNames decides. A missing key leads to an
        /// exception that is logged, and the empty string is returned.
        /// </summary>
        private string GetIPSExecutablePath()
        {
            String installedLocationPath = "";
            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(subkey))
                {
                    foreach (string valueKey in key.GetValueNames())
                    {
                        installedLocationPath = (string)key.GetValue(valueKey);
                    }
                    key.Close();
                }
            }
            catch(Exception ex)
            {
                LogToConsole("Error starting process = " + ex.Message);
            }

            LogToConsole("<< IPS Installed Location >> = " + installedLocationPath);

            return installedLocationPath;
        }

        #region Private Implementation

        /// <summary>
        /// Ensures the cleanup in Dispose(bool) runs only once.
        /// </summary>
        private bool disposedValue = false; // To detect redundant calls

        /// <summary>
        /// When disposing, aborts the listener, releases the Process component if IPS is still
        /// running, and disposes the debug form; any exception from these steps is caught and
        /// ignored.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    try
                    {
                        if (responseThread != null)
                        {
                            responseThread.Abort();
                        }

                        if (runningProcess != null && !runningProcess.HasExited)
                        {
                            // Close frees the component's handle and streams but does not
                            // terminate IPS.
                            runningProcess.Close();
                        }

                        if (debugForm != null && !debugForm.IsDisposed)
                        {
                            debugForm.Dispose();
                        }
                    }
                    catch (ThreadAbortException)
                    {
                        // Catch thread abort exception when reponse thread has stopped working with user application process is still active
                        // its ok we know thats what we just did
                    }
                    catch (Exception)
                    {

                    }
                }

                this.disposedValue = true;
            }
        }

        #endregion

        #region IDisposable Support

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        /// <summary>
        /// Create Long polling request
        /// </summary>
        /// <param name="referenceId">Reference Id</param>
        /// <param name="sender">sender</param>
        /// <param name="methodName">method name</param>
        /// <param name="oem">oem</param>
        /// <returns>Long polling request</returns>
        public String CreateLongPollingRequest(String referenceId, String sender, String methodName, String oem)
        {
            // Builds plain XML for the caller to Base64-encode; each value passes through
            // SecurityElement.Escape, so an oem of "A&B" is written as "A&amp;B".
            StringBuilder sb = new StringBuilder();
            sb.Append("<AirAxBridgeRequest xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xsi:noNamespaceSchemaLocation=\"../xsd/AirAxBridge.xsd\" LanguageCode=\"en-US\">");
            sb.Append("<Sender>" + System.Security.SecurityElement.Escape(sender) + "</Sender>\n");
            sb.Append("<ReferenceID>" + System.Security.SecurityElement.Escape(referenceId) + "</ReferenceID>\n");
            // The Destination is fixed, and the timestamp uses the local machine's default date
            // format.
            sb.Append("<Destination>LAUNCHEPCMONITOR</Destination>\n");
            sb.Append("<CreationDateTime>" + DateTime.Now.ToString() + "</CreationDateTime>\n");
            sb.Append("<RequestDataArea>\n");
            sb.Append(" \t<Method>" + System.Security.SecurityElement.Escape(methodName) + "</Method>\n");
            sb.Append("\t<Parameters><Parameter><Name>oem</Name><Value>" + System.Security.SecurityElement.Escape(oem) + "</Value></Parameter></Parameters>");
            sb.Append("</RequestDataArea>\n");
            sb.Append("</AirAxBridgeRequest>\n");

            LogToConsole("LongPollingRequest::" + sb.ToString());

            return sb.ToString();
        }

        private String createPollingAlreadyExecutingResponse()
        {
            // Reply given to the page when a poll is already outstanding; it carries Method
            // pollingAvoided and an empty reference ID.
            String pollingAlreadyExecutingXmlResponse = "<AirAxBridgeResponse Version = \"\">\n" +
                "<Sender>IXREVAN</Sender>\n" +
                "<ReferenceID></ReferenceID>\n" +
                "<CreationDateTime>" + DateTime.Now.ToString() + "</CreationDateTime>\n" +
                "<RequesterLocalConnection></RequesterLocalConnection>\n" +
                "<ResponseDataArea>\n" +
                "<Method>pollingAvoided</Method>\n" +
                "<ReturnValue>Polling is already executing</ReturnValue>\n" +
                "</ResponseDataArea>\n" +
                "</AirAxBridgeResponse>";

            // Base64-encoded so handlers receive it in the same form as lines read from IPS.
            return Base64Encode(pollingAlreadyExecutingXmlResponse.Replace("/ &lt;/ g", "<").Replace("/ &gt;/ g", ">"));
        }

        /// <summary>
        /// Turns "a &amp; b &amp;amp; c" into "a &amp;amp; b &amp;amp; c". Numeric references such
        /// as &amp;#38; stay, but named ones outside the five XML entities, like &amp;nbsp;, become
        /// &amp;amp;nbsp;. Null input throws ArgumentNullException.
        /// </summary>
        public static string EscapeStrayAmpersands(string xmlString)
        {
            if (xmlString == null)
            {
                throw new ArgumentNullException("xmlString");
            }

            // An ampersand that starts no entity reference is escaped; entity references stay.
            return System.Text.RegularExpressions.Regex.Replace(xmlString, "&(?!(amp|lt|gt|quot|apos|#[0-9]+|#x[0-9a-fA-F]+);)", "&amp;");
        }
        #endregion

        /// <summary>
        /// Reports the file version stamped on this assembly, read from its location on disk.
        /// </summary>
        public string GetPluginVersion()
        {
            return FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
        }
    }
    #endregion
}
