/*
 * Sends one request over TCP and collects the reply lines. send parses the port, then calls
 * getSocketConnection, writeRequestInputLines and getBsiResponse in that order on the same socket
 * field. Those steps connect with timeouts, write each line followed by a newline, then read lines
 * until "QUIT" or end of stream and close the socket, which is then replaced by a new one. Every
 * failure becomes a BsiTransportException whose numeric code selects a message from the shared table.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;

namespace SoltaLio.Bsi.client
{
    public class BsiSocketClient : core.IBsiClientTransport
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Request type names, spelled the same as the BsiRequestType members.
        /// </summary>
        public static string PARTINQUIRY = "PARTINQUIRY";
        public static string PICKLIST = "PICKLIST";

        /// <summary>
        /// Created with the object, closed by getBsiResponse after each reply and replaced by a new
        /// one for the next request; setSocket lets a caller supply a different socket.
        /// </summary>
        private Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        private core.BsiResponse bsiResponse;

        protected Dictionary<string, string> bsiExcMessages = core.IBsiRequestBuilder.bsiMessages;

        private Socket getSocket() {
		    return socket;
	    }

	    public void setSocket(Socket socket) {
		    this.socket = socket;
	    }

	    
	    public List<string> send(List<string> message, string host, string port, int timeout)
	    {
            log.Debug("BsiSocketClient.send() enter");

            List<string> bsiResult = new List<string>();
            int portNumber;

            try
            {
                // A null port, a non-numeric port such as "80a", or a value beyond int range is
                // reported as code 121 before any connection is attempted.
                portNumber = int.Parse(port);
            }
            catch (Exception)
            {
                throw new BsiTransportException(121, bsiExcMessages["121"]);
            }

            try
            {
                getSocketConnection(host, portNumber, timeout);
                writeRequestInputLines(message);
                bsiResult = getBsiResponse();
            }
            catch (BsiTransportException e)
            {
                log.Error(e.Message);
                bsiResult.Add(e.Message);
                throw new BsiTransportException(e.getStatusCode(), e.Message);
            }
            catch (Exception e)
            {
                log.Error(e.Message);
                bsiResult.Add(e.Message);
                throw new BsiTransportException(e.Message);
            }

            log.Debug("BsiSocketClient.send() exit");
            return bsiResult;
	    }

	    private void getSocketConnection(string host, int port, int timeout)
	    {
            log.Debug("<< getSocketConnection >> host :: " + host);
            log.Debug("<< getSocketConnection >> port :: " + port);
            log.Debug("<< getSocketConnection >> timeout :: " + timeout);

            try
            {
                // IPAddress.Parse accepts only a literal address, so a name such as "localhost"
                // fails with a FormatException and maps to code 120. A null host raises
                // ArgumentNullException and maps to 112.
                IPEndPoint remoteEP = new IPEndPoint(IPAddress.Parse(host), port);
                
                // Both values are in milliseconds and govern later sends and receives, not the
                // Connect call itself.
                socket.SendTimeout = timeout;
                socket.ReceiveTimeout = timeout;
                socket.Connect(remoteEP);
		    }
            catch (ArgumentNullException)
            {
                log.Error("Unknown host: " + host);
                throw new BsiTransportException(112, bsiExcMessages["112"]);
            }
            catch (SocketException e)
            {
                log.Error("No I/O, exception is :" + e.Message);
                throw new BsiTransportException(113, bsiExcMessages["113"]);
            }
            catch (Exception e)
            {
                log.Error(e.Message);
                throw new BsiTransportException(120, bsiExcMessages["120"]);
            }
        }

        private void writeRequestInputLines(List<string> inputLines)
        {
		    try
            {
                // Encoding.Default is the system ANSI code page on .NET Framework, so characters
                // outside it are not sent as given. Lines end with a bare "\n" and reach the
                // network only when Flush runs.
                StreamWriter printWriter = new StreamWriter(new NetworkStream(socket, true), Encoding.Default);

                foreach (string line in inputLines)
                {
                    log.Debug("<< writeRequestInputLines >> " + line);
                    printWriter.Write(line);
                    printWriter.Write("\n");
                }
                printWriter.Flush();
            }
            catch (Exception e)
            {
                log.Error(e.Message);
                throw new BsiTransportException(115, bsiExcMessages["115"]);
            }

        }
        
        private List<string> getBsiResponse()
        {
            List<string> results = new List<string>();
            try
            {
                // Reading ends on a line equal to "QUIT" in any letter case, which is kept as the
                // last entry, or when the server closes the stream. A receive timeout surfaces as
                // IOException and maps to code 114.
                StreamReader bsiResults = new StreamReader(new BufferedStream(new NetworkStream(socket, true)));
                String bsiResultInputLine;
                do
                {
                    bsiResultInputLine = bsiResults.ReadLine();
                    if (bsiResultInputLine != null)
                    {
                        results.Add(bsiResultInputLine);
                    }
                }
                while ((bsiResultInputLine != null) && !bsiResultInputLine.Equals("QUIT", System.StringComparison.CurrentCultureIgnoreCase));
            }
            catch (IOException e)
            {
                log.Error(e.Message);
                throw new BsiTransportException(114, bsiExcMessages["114"]);
            }
            catch (Exception e)
            {
                log.Error(e.Message);
                throw new BsiTransportException(116, bsiExcMessages["116"]);
            }
            finally
            {
                // The socket is closed whether reading succeeded or not; a failure while closing
                // becomes code 117.
                try
                {
                    socket.Close();
                    socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                }
                catch (Exception e)
                {
                    log.Error(e.Message);
                    throw new BsiTransportException(117, bsiExcMessages["117"]);
                }
            }
            return results;
        }

        public core.BsiResponse getResponse()
        {
            return bsiResponse;
        }

    }
}
