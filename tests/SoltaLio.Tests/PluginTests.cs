/*
 * The browser plug-in, IEPlugin.IPSLauncher, as a page uses it: each test names the IPS.exe of the
 * test output in the run's own registry, as the IPS installation does, connects a new plug-in and
 * reads the replies that responseEvent brings.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using IEPlugin;
using Microsoft.Win32;
using Xunit;

namespace SoltaLio.Tests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so replies holds only the current test's replies.
    /// </summary>
    public class PluginTests
    {
        /// <summary>
        /// The replies that responseEvent brought, decoded from base64.
        /// </summary>
        private readonly BlockingCollection<string> replies = new BlockingCollection<string>();

        /// <summary>
        /// Writes the registry value that Connect reads and connects a new plug-in.
        /// </summary>
        private IPSLauncher connect()
        {
            // The value named IPS under the current user's key holds the path of the IPS.exe that
            // sits beside the SoltaLio assembly.
            Registry.SetValue(@"HKEY_CURRENT_USER\Software\Microsoft\Internet Explorer\Extensions\com.dortatro.sbs.ips", "IPS",
                Path.Combine(Path.GetDirectoryName(typeof(SoltaLio).Assembly.Location), "IPS.exe"));
            IPSLauncher launcher = new IPSLauncher();
            // The handler is attached before Connect, so no reply can arrive unobserved.
            launcher.responseEvent += reply => replies.Add(IPSLauncher.Base64Decode(reply));
            Assert.True(launcher.Connect());
            return launcher;
        }

        /// <summary>
        /// Sends a request base64-encoded, as the page does.
        /// </summary>
        private static void send(IPSLauncher launcher, string destination, string method, string parameters = "")
        {
            launcher.SendRequestToIPS(IPSLauncher.Base64Encode(TestSupport.Request(destination, method, parameters)));
        }

        /// <summary>
        /// The next reply, waited for at most 30 seconds.
        /// </summary>
        private string nextReply()
        {
            string reply;
            // A reply that does not arrive within 30000 ms fails the test instead of blocking it
            // forever.
            Assert.True(replies.TryTake(out reply, 30000));
            return reply;
        }

        [Fact]
        public void Connect_StartsIPS_AndGetIPSVersionComesBackThroughResponseEvent()
        {
            using (IPSLauncher launcher = connect())
            {
                send(launcher, "IPS", "getIPSVersion");

                // The expected version is the file version of the SoltaLio assembly.
                Assert.Equal(FileVersionInfo.GetVersionInfo(typeof(SoltaLio).Assembly.Location).FileVersion, TestSupport.ReturnValue(nextReply()));
            }
        }

        [Fact]
        public void GetMachineDescription_ComesBackThroughResponseEvent()
        {
            using (IPSLauncher launcher = connect())
            {
                send(launcher, "LicAx", "getMachineDescription");

                // The same request sent directly gives the value that the plug-in's reply must
                // match.
                Assert.Equal(TestSupport.ReturnValue(TestSupport.Send("LicAx", "getMachineDescription")), TestSupport.ReturnValue(nextReply()));
            }
        }

        [Fact]
        public void SecondMonitorLaunchEPC_WhileTheFirstIsOutstanding_IsAnsweredByThePlugin()
        {
            using (IPSLauncher launcher = connect())
            {
                send(launcher, "LAUNCHEPCMONITOR", "monitorLaunchEPC", TestSupport.Param("oem", "PluginTests"));
                // This is a second request for the same oem while the first is still polling.
                send(launcher, "LAUNCHEPCMONITOR", "monitorLaunchEPC", TestSupport.Param("oem", "PluginTests"));

                // The second request's pollingAvoided reply comes first, before the first
                // request's own reply.
                string avoided = nextReply();
                Assert.Equal("pollingAvoided", TestSupport.Xpath(avoided, "/AirAxBridgeResponse/ResponseDataArea/Method"));
                Assert.Equal("Polling is already executing", TestSupport.ReturnValue(avoided));
                // The first request then ends with OEM Not Registered for this oem.
                Assert.Equal("OEM Not Registered", TestSupport.ReturnValue(nextReply()));
            }
        }

        [Fact]
        public void MonitorLaunchEPC_AfterIPSEndedDuringPolling_GoesToTheNewIPS()
        {
            using (IPSLauncher launcher = connect())
            {
                send(launcher, "LAUNCHEPCMONITOR", "monitorLaunchEPC", TestSupport.Param("oem", "PluginTests"));
                // runningProcess is private, so reflection reads the IPS process that the plug-in
                // started. Killing that process ends IPS while the first request is still polling.
                Process ips = (Process)typeof(IPSLauncher).GetField("runningProcess", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(launcher);
                ips.Kill();
                ips.WaitForExit();

                send(launcher, "LAUNCHEPCMONITOR", "monitorLaunchEPC", TestSupport.Param("oem", "PluginTests"));

                // The next reply is OEM Not Registered and not pollingAvoided, so the poll left by
                // the ended IPS does not block the new request.
                Assert.Equal("OEM Not Registered", TestSupport.ReturnValue(nextReply()));
            }
        }

        [Fact]
        public void RequestsSentTogether_ToThreeDestinations_EachGetTheReplyOfTheirOwnMethod()
        {
            string version = FileVersionInfo.GetVersionInfo(typeof(SoltaLio).Assembly.Location).FileVersion;
            string description = TestSupport.ReturnValue(TestSupport.Send("LicAx", "getMachineDescription"));
            using (IPSLauncher launcher = connect())
            {
                // This sends 300 requests to three destinations, interleaved and without waiting
                // for replies.
                for (int i = 0; i < 100; i++)
                {
                    send(launcher, "IPS", "getIPSVersion");
                    send(launcher, "LicAx", "getMachineDescription");
                    send(launcher, "BCE", "browserClosed");
                }

                int versions = 0, descriptions = 0, closed = 0;
                for (int i = 0; i < 300; i++)
                {
                    string reply = nextReply();
                    // browserClosed is answered as fault 100 naming that method; the other two
                    // methods are told apart by their return values.
                    if (TestSupport.FaultCode(reply) == "100" && TestSupport.Xpath(reply, "/AirAxBridgeFault/Fault/Method") == "browserClosed")
                    {
                        closed++;
                    }
                    else if (TestSupport.ReturnValue(reply) == version)
                    {
                        versions++;
                    }
                    else if (TestSupport.ReturnValue(reply) == description)
                    {
                        descriptions++;
                    }
                }
                // A count of 100 for each method means no reply was lost or answered with another
                // method's value.
                Assert.Equal(new[] { 100, 100, 100 }, new[] { versions, descriptions, closed });
            }
        }

        [Fact]
        public void ShowDebugConsole_LogsEachLaterRequestAndResponse_SentTogether()
        {
            using (IPSLauncher launcher = connect())
            {
                launcher.ShowDebugConsole();
                // The console just shown is the last DebugForm among the open forms.
                IEPlugin.DebugForm console = Application.OpenForms.OfType<IEPlugin.DebugForm>().Last();
                Assert.True(console.Visible);

                for (int i = 0; i < 40; i++)
                {
                    send(launcher, "IPS", "getIPSVersion");
                }
                for (int i = 0; i < 40; i++)
                {
                    nextReply();
                }

                // The replies are logged on the console's thread: let it take them.
                string logged = console.GetInOutText();
                // This polls up to 100 times, 50 ms apart, pumping messages so the console's
                // thread can append the logged responses.
                for (int i = 0; i < 100 && Regex.Matches(logged, "<AirAxBridgeResponse").Count < 40; i++)
                {
                    Application.DoEvents();
                    Thread.Sleep(50);
                    logged = console.GetInOutText();
                }
                // Each request and each response gets its own numbered banner besides its XML. The
                // response pattern has no space before its equals signs.
                Assert.Equal(40, Regex.Matches(logged, "======== Request \\d+ ========").Count);
                Assert.Equal(40, Regex.Matches(logged, "<AirAxBridgeRequest").Count);
                Assert.Equal(40, Regex.Matches(logged, "======== Response \\d+========").Count);
                Assert.Equal(40, Regex.Matches(logged, "<AirAxBridgeResponse").Count);
            }
        }

        [Fact]
        public void Disconnect_SendsBrowserClosedToIPS()
        {
            using (IPSLauncher launcher = connect())
            {
                // Disconnect makes the plug-in send browserClosed, which IPS answers as fault 100.
                launcher.Disconnect();

                string reply = nextReply();
                Assert.Equal("browserClosed", TestSupport.Xpath(reply, "/AirAxBridgeFault/Fault/Method"));
                Assert.Equal("100", TestSupport.FaultCode(reply));
            }
        }

        [Fact]
        public void SafetyOptions_AreThoseTheHostEnabled_AndUnsupportedOnesAreRefused()
        {
            // IPSLauncher is used through IObjectSafety, as a host would use it.
            IObjectSafety launcher = new IPSLauncher();
            Guid iid = Guid.Empty;
            int supported, enabled;

            // INTERFACE_USES_SECURITY_MANAGER is not among the supported options, so the call
            // returns a nonzero result.
            Assert.NotEqual(0L, launcher.SetInterfaceSafetyOptions(ref iid, (int)ObjectSafetyOptions.INTERFACE_USES_SECURITY_MANAGER, (int)ObjectSafetyOptions.INTERFACE_USES_SECURITY_MANAGER));
            // Both untrusted flags are in the mask but only the caller flag is enabled, and the
            // call succeeds with 0.
            Assert.Equal(0L, launcher.SetInterfaceSafetyOptions(ref iid, (int)(ObjectSafetyOptions.INTERFACESAFE_FOR_UNTRUSTED_CALLER | ObjectSafetyOptions.INTERFACESAFE_FOR_UNTRUSTED_DATA), (int)ObjectSafetyOptions.INTERFACESAFE_FOR_UNTRUSTED_CALLER));
            launcher.GetInterfaceSafetyOptions(ref iid, out supported, out enabled);
            // supported reports both untrusted flags, while enabled holds only the caller flag set
            // just above.
            Assert.Equal((int)(ObjectSafetyOptions.INTERFACESAFE_FOR_UNTRUSTED_CALLER | ObjectSafetyOptions.INTERFACESAFE_FOR_UNTRUSTED_DATA), supported);
            Assert.Equal((int)ObjectSafetyOptions.INTERFACESAFE_FOR_UNTRUSTED_CALLER, enabled);
        }

        [Fact]
        public void GetPluginVersion_IsTheFileVersionOfIEPlugin()
        {
            // GetPluginVersion returns the file version of the IEPlugin assembly.
            Assert.Equal(FileVersionInfo.GetVersionInfo(typeof(IPSLauncher).Assembly.Location).FileVersion, new IPSLauncher().GetPluginVersion());
        }
    }
}
