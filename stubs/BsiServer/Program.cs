/*
 * Stand-in for a dealer's BSI parts server, which the BSI destination reaches over TCP
 * (Bsi/client/bsiSocketClient.cs). It listens on 127.0.0.1 at the port given on its command line
 * and speaks the line protocol as BsiRequestBuilder writes it and bsiResponseParser reads it: it
 * reads request lines up to the first QUIT; a part inquiry ("s" and the part number) is looked up
 * in BsiParts.txt beside the program and answered with $V, the lines of each branch and QUIT (an
 * unknown part with just $V and QUIT); a picklist (HI ... DONE) is printed and acknowledged with QUIT.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace BsiServer
{
    public class Program
    {
        /// <summary>
        /// Serves on the port of the command line until the process is ended.
        /// </summary>
        public static void Main(string[] args)
        {
            Console.WriteLine("BSI stand-in listening on 127.0.0.1:" + start(int.Parse(args[0])));
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Starts listening on 127.0.0.1 at the port (0 picks a free one) and serves each connection
        /// on a thread of its own; returns the port.
        /// </summary>
        public static int start(int port)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(() => { while (true) ThreadPool.QueueUserWorkItem(c => serve((TcpClient)c), listener.AcceptTcpClient()); }) { IsBackground = true }.Start();
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        /// <summary>
        /// Reads the request lines up to the first QUIT, writes the answer, then reads on until the
        /// client closes, so that its second QUIT is not left unread.
        /// </summary>
        private static void serve(TcpClient client)
        {
            using (client)
            {
                NetworkStream stream = client.GetStream();
                StreamReader reader = new StreamReader(stream, Encoding.UTF8, false);
                List<string> lines = new List<string>();
                string line;
                // Under Mono the client's Encoding.Default writes a byte-order mark before its first line.
                while ((line = reader.ReadLine()) != null && !line.Equals("QUIT", StringComparison.OrdinalIgnoreCase))
                {
                    lines.Add(line.TrimStart('\uFEFF'));
                }
                byte[] reply = Encoding.UTF8.GetBytes(string.Join("\n", answer(lines)) + "\n");
                stream.Write(reply, 0, reply.Length);
                client.Client.Shutdown(SocketShutdown.Send);
                while (reader.ReadLine() != null) { }
            }
        }

        /// <summary>
        /// The reply lines to a picklist or a part inquiry.
        /// </summary>
        private static List<string> answer(List<string> lines)
        {
            List<string> reply = new List<string>();
            if (lines.Exists(l => l.StartsWith("HI ")))
            {
                Console.WriteLine("Picklist received:\n  " + string.Join("\n  ", lines));
                reply.Add("QUIT");
                return reply;
            }
            // The query line is "s" and the part number; "sI " carries the identifier.
            string query = lines.Find(l => l.StartsWith("s") && !l.StartsWith("sI "));
            reply.Add(lines.Find(l => l.StartsWith("$V ")));
            foreach (string part in File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BsiParts.txt")))
            {
                string[] f = part.Split('|');
                if (("s" + f[0]).Equals(query))
                {
                    // The parser opens a branch at each "$B" line; the tags after it are read in
                    // any letter case.
                    reply.AddRange(new string[] { "$B " + f[1], "SE " + f[2], "sI " + f[3], "sB " + f[4], "sC " + f[5],
                        "sS " + f[6], "sP " + f[7], "sO " + f[8], "sZ " + f[9], "sD " + f[10], "sA " + f[11], "PU " + f[12] });
                }
            }
            reply.Add("QUIT");
            return reply;
        }
    }
}
