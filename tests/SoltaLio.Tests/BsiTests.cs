/*
 * Tests of the BSI destination through SoltaLio.handleRequest against the BSI server stand-in
 * (stubs/BsiServer), started in this process on a free port of 127.0.0.1.
 */
using Newtonsoft.Json.Linq;
using System.Net;
using System.Net.Sockets;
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
            return TestSupport.Send("BSI", method, TestSupport.Param("host", "127.0.0.1") + TestSupport.Param("port", toPort ?? port)
                + TestSupport.Param("jsonRequest", json, true) + (timeOut == null ? "" : TestSupport.Param("timeOut", timeOut)));
        }

        /// <summary>
        /// The JSON reply of a BSI request.
        /// </summary>
        private static JObject json(string method, string request, string toPort = null)
        {
            return JObject.Parse(TestSupport.ReturnValue(send(method, request, "5000", toPort)));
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
            JObject reply = json("sendBsiRequest", "[{\"requestType\":\"PICKLIST\",\"hostname\":\"h1\",\"version\":\"3\",\"branch\":\"01\",\"picklistIdentifier\":\"01 P100\",\"parts\":["
                + "{\"picklistDetailIdentifier\":\"01 P100\",\"itemNumber\":\"1\",\"qty\":\"2\",\"partNumber\":\"7700-123\"},"
                + "{\"picklistDetailIdentifier\":\"02 P100\",\"itemNumber\":\"2\",\"qty\":\"4\",\"partNumber\":\"5521-880\"}]}]");
            Assert.Equal("200", (string)reply["code"]);
            Assert.Equal("QUIT", (string)reply["acknowledge"]);
        }

        [Fact]
        public void AsyncPartInquiryGivesBothBranches()
        {
            JObject reply = json("sendAsyncBsiRequest", Inquiry);
            Assert.Equal("200", (string)reply["code"]);
            Assert.Equal(2, ((JArray)reply["bsiPartInquiryBranches"]).Count);
        }

        [Fact]
        public void RequestWithoutTimeOutIsFault500()
        {
            Assert.Equal("500", TestSupport.FaultCode(send("sendBsiRequest", Inquiry, null)));
        }

        [Fact]
        public void PicklistWithoutBranchGives104()
        {
            Assert.Equal("104", (string)json("sendBsiRequest", "[{\"requestType\":\"PICKLIST\",\"hostname\":\"h1\",\"version\":\"3\",\"picklistIdentifier\":\"P100\"}]")["code"]);
        }

        [Fact]
        public void NoServerAtPortGives113()
        {
            TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            string freePort = ((IPEndPoint)closed.LocalEndpoint).Port.ToString();
            closed.Stop();
            Assert.Equal("113", (string)json("sendBsiRequest", Inquiry, freePort)["code"]);
        }
    }
}
