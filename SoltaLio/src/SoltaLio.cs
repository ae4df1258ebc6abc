/*
 * Entry point that receives a request as a string. It reads the language and the Destination, lets
 * HandlerFactory build the matching handler, and returns that handler's reply. Show and hide
 * markers are turned into empty strings. The class also owns process-wide state: the log4net setup
 * done on construction, the lazily loaded ConfigurationSettings, one shared debug console window,
 * and a resource manager for dialog strings. GetAuthCredentials shows a modal credentials dialog
 * on its own STA thread and blocks until the dialog closes.
 */
using System;
using System.IO;
using System.Windows.Forms;
using log4net.Config;
using log4net;
using System.Resources;

namespace SoltaLio
{
    public class SoltaLio
    {
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// One console window is shared by every instance. It is recreated when the user has closed
        /// and disposed it.
        /// </summary>
        private static DebugForm debugForm = null;
        protected string filename;
        protected string handler;
        protected static string language;
        protected static ConfigurationSettings configSettings;
        private static ResourceManager StringsResources = new ResourceManager(SoltaLioConstants.RESOURCE_STRING_PATH, System.Reflection.Assembly.GetExecutingAssembly());

        /// <summary>
        /// log4net is configured only once per process, from SoltaLio.dll.config in the application
        /// base directory. If the file is missing, the constructor throws FileLoadException.
        /// </summary>
        public SoltaLio()
        {
            if (!LogManager.GetRepository().Configured)
            {
                System.IO.FileInfo configFile = new System.IO.FileInfo(new System.IO.DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).FullName + "\\SoltaLio.dll.config");
                if (!configFile.Exists)
                {
                    throw new FileLoadException(string.Format("The configuration file {0} does not exist", configFile));
                }
                else
                {
                    XmlConfigurator.Configure(configFile);
                }
            }
        }

		/// <summary>
		/// Loads the settings on the first get, and later gets return that same object. The setter
		/// replaces it without loading.
		/// </summary>
		public static ConfigurationSettings Settings
		{
			get
			{
				if (configSettings == null)
				{
					configSettings = new ConfigurationSettings();
					configSettings.Load();
				}

				return configSettings;
			}
			set
			{
				configSettings = value;
			}
		}

        /// <summary>
        /// Returns null when anything throws, for example an unknown destination or unparsable XML.
        /// A handler fault is returned as a normal string.
        /// </summary>
        public string handleRequest(string request)
        {
            log.Debug("<<< handleRequest Method >>> enter");
            string responseData = null;
            try
            {
                // The language is kept in a static field, so concurrent requests overwrite one
                // another's value.
                language = ISUtility.getXpathValues(request, SoltaLioConstants.LANGUAGE_CODE_EXPR);
                log.Debug("<<< handleRequest Method >>> Language = " + language);
                handler = parseHandler(request);

                log.Debug("<<< handleRequest Method >>> Handler Name = " + handler);
                responseData = HandlerFactory.createHandlerObj(handler).processRequestData(request, handler);
                if (responseData.Equals(SoltaLioConstants.IPS_SHOW))
                {
                    responseData = "";
                }
                else if (responseData.Equals(SoltaLioConstants.IPS_HIDE))
                {
                    responseData = "";
                }
            }
            catch (Exception e)
            {
                log.Error("<<< handleRequest Method >>> Exception occured" + e);
            }
            log.Debug("<<< handleRequest Method >>> exit ");
            return responseData;
        }
        /// <summary>
        /// Wraps any XPath failure in a new exception that quotes the whole request text.
        /// </summary>
        public string parseHandler(string requestData)
        {
            log.Debug("<<< parseHandler Method >>> enter");
            String destination = "";
            try
            {
                destination = ISUtility.getXpathValues(requestData, SoltaLioConstants.DESTINATION);
            }
            catch (Exception e)
            {
                throw new Exception("Unable to parse destination from request '" + requestData + "', inner exception is " + e.Message);
            }
            log.Debug("<<< parseHandler Method >>> exit");
            return destination;
        }

        public void ShowDebugConsole()
        {
            if (debugForm == null || debugForm.IsDisposed)
            {
                debugForm = new DebugForm();
                debugForm.Visible = true;
                debugForm.AppendText("Logging started");
            }
            else
            {
                debugForm.Show();
            }
        }

        /// <summary>
        /// Does nothing until ShowDebugConsole has created a window, or after that window has been
        /// disposed.
        /// </summary>
        public static void LogToConsole(string message)
        {
            if (debugForm != null && !debugForm.IsDisposed)
            {
                string timestamp = DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss");
                debugForm.AppendText("\n" + timestamp + " [] " + message);
            }
        }

        /// <summary>
        /// Windows Forms dialogs need a single-threaded apartment, so the dialog runs on a new STA
        /// thread. Join blocks the caller until the dialog closes, and the result is captured by
        /// the closure. If getResults returns nothing, the method returns null.
        /// </summary>
        public AuthenticationDialog.AuthenticationDialogResult GetAuthCredentials(string proxyString)
        {
            AuthenticationDialog.AuthenticationDialogResult authenticationResult = null;

            System.Threading.Thread dialogThread = new System.Threading.Thread(() =>
            {
                AuthenticationDialog dialog = new AuthenticationDialog(proxyString, StringsResources);
                dialog.ShowDialog();
                authenticationResult = dialog.getResults();
                dialog.Dispose();
            }
            );
            dialogThread.SetApartmentState(System.Threading.ApartmentState.STA);
            dialogThread.IsBackground = true;
            dialogThread.Start();
            dialogThread.Join();
            return authenticationResult;
        }
    }
}
