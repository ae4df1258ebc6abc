/*
 * Runs one interactive edit of a format template. It parses the template into a settings object
 * and shows the configuration window for it on its own STA thread with a WPF dispatcher. After the
 * window closes, it serializes that same object back into a template string, so any changes the
 * window makes to it are carried into the result.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Windows;

using SoltaLio.Domain;
using SoltaLio.Pia;
using log4net;

namespace SoltaLio.PartsWriterUtility
{
    public class FileFormatUtilityController
    {
        static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public string setupFileFormat(string filePath, string fileName, string formatName, string formatTemplateString)
        {
            FileFormatter fileFormatter = new FileFormatter();
            PIA4PartFormat fileWriterRequest = fileFormatter.getFileFormatRequest(filePath, fileName, formatName, formatTemplateString);

            // The thread runs its own dispatcher loop, and the Closed handler shuts that loop
            // down. That lets Dispatcher.Run return and the thread end, so Join returns only after
            // the window closes.
            Thread oThread = new Thread(new ThreadStart(delegate ()
            {
                PIA4FormatConfigurationWindow fileFormatterUI = new PIA4FormatConfigurationWindow(fileWriterRequest, new string[] { });
                fileFormatterUI.Closed += (sender, e) =>
                    {
                        fileFormatterUI.Dispatcher.InvokeShutdown();
                        fileFormatterUI = null;
                    };

                fileFormatterUI.Show();

                System.Windows.Threading.Dispatcher.Run();
            }));

            oThread.SetApartmentState(ApartmentState.STA);
            oThread.Start();
            oThread.Join();

            //Set Session Data:
            PIA4SessionConfig sessionConfig = new PIA4SessionConfig();
             PIA4RuntimeController prog = new PIA4RuntimeController();
            sessionConfig.WinProgramLaunchDelay = 10;
            sessionConfig.IsAppRunning = false;
            sessionConfig.CommandLineArgs = "CommandLineArgs";
            sessionConfig.AutoResize = true;
            sessionConfig.ReverseList = false;

            return fileFormatter.ConvertRequestBeanToFormatTemplate(fileWriterRequest, sessionConfig, Constants.QTY_TOKEN).Replace(Constants.PERCENT + Constants.PIA_QTY_TOKEN + Constants.PERCENT, Constants.PERCENT + Constants.QTY_TOKEN + Constants.PERCENT);
        }
    }
}
