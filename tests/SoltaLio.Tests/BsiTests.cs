/*
 * Tests of the BSI destination through SoltaLio.handleRequest against the BSI server stand-in
 * (stubs/BsiServer), started in this process on a free port of 127.0.0.1; a few replies come from a
 * one-time server of the test, one case runs IPS.exe and one the LocalBsiClient.
 */
using Newtonsoft.Json.Linq;
using SoltaLio.Bsi.client;
using SoltaLio.Bsi.core;
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace SoltaLio.Tests
{
    public class BsiTests
    {
        private static readonly string port = BsiServer.Program.start(0).ToString();

        private const string Inquiry = "[{\"requestType\":\"PARTINQUIRY\",\"hostname\":\"h1\",\"version\":\"3\",\"query\":\"7700-123\"}]";

        /// <summary>
        /// A BSI request with the JSON request base64-encoded; timeOut is left out when null.
        /// </summary>
        private static string send(string method, string json, string timeOut = "5000", string toPort = null)
        {
            // Parameters go in this order; toPort null falls back to the shared server's port, so
            // only tests that pass their own port reach a replyOnce server or a closed port.
            return TestSupport.Send("BSI", method, TestSupport.Param("host", "127.0.0.1") + TestSupport.Param("port", toPort ?? port)
                + TestSupport.Param("jsonRequest", json, true) + (timeOut == null ? "" : TestSupport.Param("timeOut", timeOut)));
        }

        /// <summary>
        /// The JSON reply of a BSI request.
        /// </summary>
        private static JObject json(string method, string request, string toPort = null)
        {
            // Every call through here carries a timeOut of 5000, so the tests about a missing
            // timeOut or jsonRequest build their requests with send or TestSupport.Send instead.
            return JObject.Parse(TestSupport.ReturnValue(send(method, request, "5000", toPort)));
        }

        /// <summary>
        /// A server on a free port of 127.0.0.1 that answers one request, read up to its QUIT, with
        /// the given lines; returns the port.
        /// </summary>
        private static string replyOnce(params string[] reply)
        {
            // Port 0 lets the operating system pick a free port, which is read back from
            // LocalEndpoint at the end once Start has bound it.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // Background thread, so a test that never connects does not keep the test process
            // alive.
            new Thread(() =>
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    StreamReader reader = new StreamReader(client.GetStream());
                    string line;
                    // Request lines are read and dropped until QUIT or end of stream, so the reply
                    // goes out only after the whole request has arrived.
                    while ((line = reader.ReadLine()) != null && line != "QUIT") { }
                    // Each reply line ends in a newline, the last one included.
                    byte[] bytes = Encoding.UTF8.GetBytes(string.Join("\n", reply) + "\n");
                    client.GetStream().Write(bytes, 0, bytes.Length);
                    // Closing only the sending side gives the client end of stream after the
                    // reply; the loop below then drains whatever the client still sends, until it
                    // closes, before the using block closes the socket.
                    client.Client.Shutdown(SocketShutdown.Send);
                    while (reader.ReadLine() != null) { }
                }
                // The listener stops after its first client, so each replyOnce port answers one
                // request only.
                listener.Stop();
            }) { IsBackground = true }.Start();
            return ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
        }

        [Fact]
        public void PartInquiryGivesBothBranches()
        {
            JObject reply = json("sendBsiRequest", Inquiry);
            Assert.Equal("200", (string)reply["code"]);
            Assert.Equal(2, ((JArray)reply["bsiPartInquiryBranches"]).Count);
            Assert.Equal("02", (string)reply["bsiPartInquiryBranches"][1]["branch"]);
            Assert.Equal("C-01-1", (string)reply["bsiPartInquiryBranches"][1]["binLocation"]);
        }

        [Fact]
        public void UnknownPartGives201()
        {
            Assert.Equal("201", (string)json("sendBsiRequest", Inquiry.Replace("7700-123", "0000-000"))["code"]);
        }

        [Fact]
        public void PicklistWithTwoPartsIsAcknowledged()
        {
            // Two detail lines, items 1 and 2, under picklist 01 P100 of branch 01; the reply
            // carries the acknowledge line QUIT.
            JObject reply = json("sendBsiRequest", "[{\"requestType\":\"PICKLIST\",\"hostname\":\"h1\",\"version\":\"3\",\"branch\":\"01\",\"picklistIdentifier\":\"01 P100\",\"parts\":["
                + "{\"picklistDetailIdentifier\":\"01 P100\",\"itemNumber\":\"1\",\"qty\":\"2\",\"partNumber\":\"7700-123\"},"
                + "{\"picklistDetailIdentifier\":\"02 P100\",\"itemNumber\":\"2\",\"qty\":\"4\",\"partNumber\":\"5521-880\"}]}]");
            Assert.Equal("200", (string)reply["code"]);
            Assert.Equal("QUIT", (string)reply["acknowledge"]);
        }

        [Fact]
        public void AsyncPartInquiryGivesBothBranches()
        {
            // The async method answers with the same reply shape as the synchronous one.
            JObject reply = json("sendAsyncBsiRequest", Inquiry);
            Assert.Equal("200", (string)reply["code"]);
            Assert.Equal(2, ((JArray)reply["bsiPartInquiryBranches"]).Count);
        }

        [Fact]
        public void RequestWithoutTimeOutIsFault500()
        {
            // timeOut null leaves the parameter out, which gives fault 500 rather than a reply
            // with a code.
            Assert.Equal("500", TestSupport.FaultCode(send("sendBsiRequest", Inquiry, null)));
        }

        [Fact]
        public void PicklistWithoutBranchGives104()
        {
            // A picklist without branch is answered with reply code 104, not a fault.
            Assert.Equal("104", (string)json("sendBsiRequest", "[{\"requestType\":\"PICKLIST\",\"hostname\":\"h1\",\"version\":\"3\",\"picklistIdentifier\":\"P100\"}]")["code"]);
        }

        [Fact]
        public void NoServerAtPortGives113()
        {
            // A listener is started and stopped at once to learn a port that was just free;
            // nothing listens there when the request is sent, so the connection fails and the
            // reply code is 113.
            TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            string freePort = ((IPEndPoint)closed.LocalEndpoint).Port.ToString();
            closed.Stop();
            Assert.Equal("113", (string)json("sendBsiRequest", Inquiry, freePort)["code"]);
        }

        [Fact]
        public void BranchWithCapitalStockLinesIsReadWhole()
        {
            // One branch, 01, whose stock lines begin with capital S; the SB and SS lines are
            // expected to come back as binLocation and retailPrice.
            JObject reply = json("sendBsiRequest", Inquiry, replyOnce("$V 3", "$B 01", "SE ACME", "SI 7700123", "SB A-12-3", "SC 12.40", "SS 19.95", "QUIT"));
            Assert.Equal("200", (string)reply["code"]);
            Assert.Equal(1, ((JArray)reply["bsiPartInquiryBranches"]).Count);
            Assert.Equal("A-12-3", (string)reply["bsiPartInquiryBranches"][0]["binLocation"]);
            Assert.Equal("19.95", (string)reply["bsiPartInquiryBranches"][0]["retailPrice"]);
        }

        [Fact]
        public void DescriptionWithAmpersandComesBackWhole()
        {
            // A description line starting sD that contains an ampersand must come back as the full
            // text PADS & SHOES.
            JObject reply = json("sendBsiRequest", Inquiry, replyOnce("$V 3", "$B 01", "SE ACME", "sD PADS & SHOES", "QUIT"));
            Assert.Equal("PADS & SHOES", (string)reply["bsiPartInquiryBranches"][0]["partDescription"]);
        }

        [Fact]
        public void PicklistLineTenOfHeaderOneIsAcknowledged()
        {
            // Detail identifier 10 P100 with item 10 under header 1 P100: a two-digit line under a
            // one-digit header is still acknowledged.
            JObject reply = json("sendBsiRequest", "[{\"requestType\":\"PICKLIST\",\"hostname\":\"h1\",\"version\":\"3\",\"branch\":\"01\",\"picklistIdentifier\":\"1 P100\",\"parts\":["
                + "{\"picklistDetailIdentifier\":\"10 P100\",\"itemNumber\":\"10\",\"qty\":\"2\",\"partNumber\":\"7700-123\"}]}]");
            Assert.Equal("200", (string)reply["code"]);
            Assert.Equal("QUIT", (string)reply["acknowledge"]);
        }

        [Fact]
        public void LocalClientAnswersASecondInquiry()
        {
            // LocalBsiClient is called directly, without handleRequest.
            BsiRequest request = new BsiRequest();
            request.setRequestType(BsiRequestType.PARTINQUIRY);
            request.setHostname("h1");
            request.setVersion("3");
            request.setQuery("7700-123");
            LocalBsiClient client = new LocalBsiClient();
            // The same client instance sends twice and both answers must be 200, so the client has
            // to be usable again after its first request.
            Assert.Equal("200", client.sendPartInquiryRequest(request, "127.0.0.1", port, 5000).getCode());
            Assert.Equal("200", client.sendPartInquiryRequest(request, "127.0.0.1", port, 5000).getCode());
        }

        [Fact]
        public void RequestWithoutJsonRequestIsFault500()
        {
            // jsonRequest is left out entirely; the request gives fault 500.
            Assert.Equal("500", TestSupport.FaultCode(TestSupport.Send("BSI", "sendBsiRequest", TestSupport.Param("host", "127.0.0.1")
                + TestSupport.Param("port", port) + TestSupport.Param("timeOut", "5000"))));
        }

        [Fact]
        public void AsyncRequestWithoutJsonRequestLeavesIpsServing()
        {
            // IPS.exe is started from the folder of the SoltaLio assembly; it reads one
            // base64-encoded request per input line.
            Process ips = Process.Start(new ProcessStartInfo(Path.Combine(Path.GetDirectoryName(typeof(SoltaLio).Assembly.Location), "IPS.exe"))
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            });
            string noJson = TestSupport.Param("host", "127.0.0.1") + TestSupport.Param("port", port) + TestSupport.Param("timeOut", "5000");
            // The first request is async and has no jsonRequest; the second is a complete
            // synchronous inquiry.
            ips.StandardInput.WriteLine(Convert.ToBase64String(Encoding.UTF8.GetBytes(TestSupport.Request("BSI", "sendAsyncBsiRequest", noJson))));
            ips.StandardInput.WriteLine(Convert.ToBase64String(Encoding.UTF8.GetBytes(TestSupport.Request("BSI", "sendBsiRequest",
                noJson + TestSupport.Param("jsonRequest", Inquiry, true)))));
            // Closing its input ends IPS's requests; output lines are then counted until the end
            // of stream, and two lines, one per request, show that the faulty async request did
            // not stop IPS from answering the next one.
            ips.StandardInput.Close();
            int replies = 0;
            while (ips.StandardOutput.ReadLine() != null)
            {
                replies++;
            }
            Assert.Equal(2, replies);
        }
    }
}
