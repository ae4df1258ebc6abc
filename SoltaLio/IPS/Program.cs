/*
 * IPS.exe, the start program of the bridge. The browser plug-in starts it and talks to it over
 * standard input and output: each input line is one base64 (UTF-8) request, and each non-null
 * reply is written base64-encoded as one line. Every request runs on a thread of its own, so a
 * long poll does not hold back the others, with a SoltaLio of its own, as SoltaLio keeps the
 * destination it parsed in an instance field; one writer at a time writes a reply.
 */
using System;
using System.Text;
using System.Threading;

namespace IPS
{
    public class Program
    {
        private static readonly object writeLock = new object();

        public static void Main(string[] args)
        {
            // Configures log4net, and ends the program at once when SoltaLio.dll.config is missing.
            new SoltaLio.SoltaLio();
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                if (line.Trim().Length == 0)
                {
                    continue;
                }
                string request = Encoding.UTF8.GetString(Convert.FromBase64String(line.Trim()));
                new Thread(() => reply(new SoltaLio.SoltaLio().handleRequest(request))).Start();
            }
        }

        /// <summary>
        /// Writes a non-null reply base64-encoded as one line and flushes it.
        /// </summary>
        private static void reply(string response)
        {
            if (response == null)
            {
                return;
            }
            lock (writeLock)
            {
                Console.Out.WriteLine(Convert.ToBase64String(Encoding.UTF8.GetBytes(response)));
                Console.Out.Flush();
            }
        }
    }
}
