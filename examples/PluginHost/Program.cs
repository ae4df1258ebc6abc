/*
 * PluginHost: an example that does a browser page's part for the plug-in. It creates IEPlugin's
 * IPSLauncher, prints each reply that responseEvent brings (decoded from base64), calls Connect
 * (which starts the IPS.exe named in the registry under HKCU\Software\Microsoft\Internet Explorer\
 * Extensions\com.dortatro.sbs.ips), sends the base64 request of each file given, waits for their
 * replies and ends with Disconnect, as a page does when the browser closes, which lets IPS.exe end
 * once it has answered; after its reply it releases the plug-in (Dispose), as a page's host does
 * when it drops the control.
 * With --console first, it opens the plug-in's debug console and prints what it logged.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using IEPlugin;

namespace PluginHost
{
    public class Program
    {
        /// <summary>
        /// How many replies responseEvent has brought.
        /// </summary>
        private static int replies = 0;

        /// <summary>
        /// Usage: PluginHost.exe [--console] request-file...
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            bool console = args.Length > 0 && args[0] == "--console";
            string[] files = args.Skip(console ? 1 : 0).ToArray();

            IPSLauncher launcher = new IPSLauncher();
            launcher.responseEvent += reply =>
            {
                Console.WriteLine("reply: " + IPSLauncher.Base64Decode(reply));
                Interlocked.Increment(ref replies);
            };
            if (console)
            {
                launcher.ShowDebugConsole();
            }
            Console.WriteLine("Connect: " + launcher.Connect());
            foreach (string file in files)
            {
                launcher.SendRequestToIPS(File.ReadAllText(file).Trim());
            }
            waitForReplies(files.Length);
            if (console)
            {
                // The replies are logged on the console's thread: let it take the last ones.
                Application.DoEvents();
                Console.WriteLine("debug console: " + Application.OpenForms.OfType<DebugForm>().First().GetInOutText());
            }

            launcher.Disconnect();
            waitForReplies(files.Length + 1);
            launcher.Dispose();
        }

        /// <summary>
        /// Lets the debug console paint until the count of replies is reached, for at most a minute.
        /// </summary>
        private static void waitForReplies(int count)
        {
            for (int i = 0; i < 600 && replies < count; i++)
            {
                Application.DoEvents();
                Thread.Sleep(100);
            }
        }
    }
}
