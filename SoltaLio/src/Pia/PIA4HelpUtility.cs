/*
 * Opens the help page by reading a URL from the string resources under the key in PIA_HELP_URL and
 * handing it to Process.Start, which opens it with the system's default handler.
 */
using System.Resources;
using System.Text;
using System.Reflection;
using System.Diagnostics;

namespace SoltaLio.Pia
    {
    class PIA4HelpUtility
        {
        static ResourceManager StringsResources = new ResourceManager(SoltaLioConstants.RESOURCE_STRING_PATH, Assembly.GetExecutingAssembly());
                
        public static string PIA_HELP_URL = "piaHelpUrl";

        public static void showHelp()
            {
            System.Diagnostics.Process.Start(StringsResources.GetString(PIA_HELP_URL));
            }
        }
    }
