/*
 * Helpers of the tests: building bridge requests and reading replies. The settings and the
 * registry of the test run live in a temporary home folder, not the user's.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using Xunit;

// The tests share the bridge's settings, registry and debug console, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SoltaLio.Tests
{
    public static class TestSupport
    {
        /// <summary>
        /// Empties the run's own home (test.runsettings sets HOME), once per run, before any test
        /// reads settings or the registry from it.
        /// </summary>
        static TestSupport()
        {
            string home = Environment.GetEnvironmentVariable("HOME");
            if (home == "/tmp/soltalio-tests-home" && Directory.Exists(home))
            {
                Directory.Delete(home, true);
            }
        }

        /// <summary>
        /// A new SoltaLio, as IPS.exe creates it.
        /// </summary>
        public static SoltaLio Bridge()
        {
            return new SoltaLio();
        }

        /// <summary>
        /// One parameter; base64 encodes its value and marks it so.
        /// </summary>
        public static string Param(string name, string value, bool base64 = false)
        {
            return base64
                ? "<Parameter><Name>" + name + "</Name><Value encoding=\"base64\">" + Convert.ToBase64String(Encoding.UTF8.GetBytes(value)) + "</Value></Parameter>"
                : "<Parameter><Name>" + name + "</Name><Value>" + value + "</Value></Parameter>";
        }

        /// <summary>
        /// An AirAxBridgeRequest to a destination and method with the given parameters and any
        /// further elements of the request data area.
        /// </summary>
        public static string Request(string destination, string method, string parameters = "", string extra = "")
        {
            return "<AirAxBridgeRequest Version=\"1.0\"><Sender>tests</Sender><Destination>" + destination
                + "</Destination><ReferenceID>1</ReferenceID><CreationDateTime>now</CreationDateTime>"
                + "<RequestDataArea LanguageCode=\"en-US\"><Method>" + method + "</Method><Parameters>" + parameters
                + "</Parameters>" + extra + "</RequestDataArea></AirAxBridgeRequest>";
        }

        /// <summary>
        /// Sends the request through the bridge as IPS.exe does and returns the reply.
        /// </summary>
        public static string Send(string destination, string method, string parameters = "", string extra = "")
        {
            return Bridge().handleRequest(Request(destination, method, parameters, extra));
        }

        /// <summary>
        /// The text of the first node that the XPath expression selects in a reply, or null.
        /// </summary>
        public static string Xpath(string reply, string expression)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(reply);
            XmlNode node = document.SelectSingleNode(expression);
            return node == null ? null : node.InnerText;
        }

        public static string ReturnValue(string reply)
        {
            return Xpath(reply, "/AirAxBridgeResponse/ResponseDataArea/ReturnValue");
        }

        public static string FaultCode(string reply)
        {
            return Xpath(reply, "/AirAxBridgeFault/Fault/FaultCode");
        }
    }
}
