/*
 * The IPS, BCE and LicAx destinations through SoltaLio.handleRequest, as IPS.exe calls it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace SoltaLio.Tests
{
    public class IpsTests
    {
        [Fact]
        public void GetIPSVersion_ReturnsTheFileVersionOfSoltaLio()
        {
            string reply = TestSupport.Send("IPS", "getIPSVersion");

            // getIPSVersion takes no parameters and returns the FileVersion of the SoltaLio
            // assembly.
            Assert.Equal(FileVersionInfo.GetVersionInfo(typeof(SoltaLio).Assembly.Location).FileVersion, TestSupport.ReturnValue(reply));
        }

        [Fact]
        public void UnknownDestination_GivesNull()
        {
            // An unknown destination gives null from Send rather than a fault.
            Assert.Null(TestSupport.Send("NOPE", "getIPSVersion"));
        }

        [Fact]
        public void UnknownMethodAndBrowserClosed_GiveFaults()
        {
            // An unknown IPS method gives fault 500, and BCE browserClosed is itself answered with
            // fault 100.
            Assert.Equal("500", TestSupport.FaultCode(TestSupport.Send("IPS", "noSuchMethod")));
            Assert.Equal("100", TestSupport.FaultCode(TestSupport.Send("BCE", "browserClosed")));
        }

        [Fact]
        public void ForcePIA4_IsSavedAndRoutesPia3RequestsToPia4()
        {
            // The value is sent base64-encoded and lowercase here, plain and uppercase further
            // down; both are accepted and each answers TRUE.
            Assert.Equal("TRUE", TestSupport.ReturnValue(TestSupport.Send("IPS", "ForcePIA4", TestSupport.Param("force", "true", true))));
            Assert.Equal("TRUE", TestSupport.ReturnValue(TestSupport.Send("IPS", "IsForcePIA4")));
            // A fresh ConfigurationSettings loaded from storage shows the setting was saved,
            // stored as lowercase true.
            ConfigurationSettings saved = new ConfigurationSettings();
            saved.Load();
            Assert.Equal("true", saved["ForcePIA4"]);
            // PIA4Handler cannot be built under Mono (its controller's window is WPF), so the
            // routing shows in where the creation fails.
            Exception pia4 = Record.Exception(() => HandlerFactory.createHandlerObj("PIA3"));
            Assert.Contains(new StackTrace(pia4).GetFrames(), frame => frame.GetMethod().DeclaringType == typeof(PIA4Handler));

            // Resetting the setting has to stay at the end, so that PIA3 requests in other tests
            // get PIA3Handler again, as the last assertion checks.
            Assert.Equal("TRUE", TestSupport.ReturnValue(TestSupport.Send("IPS", "ForcePIA4", TestSupport.Param("force", "FALSE"))));
            Assert.Equal("FALSE", TestSupport.ReturnValue(TestSupport.Send("IPS", "IsForcePIA4")));
            Assert.IsType<PIA3Handler>(HandlerFactory.createHandlerObj("PIA3"));
        }

        [Fact]
        public void ForcePIA4_WithAValueOtherThanTrueOrFalse_GivesFault500()
        {
            // A force value other than true or false gives fault 500.
            Assert.Equal("500", TestSupport.FaultCode(TestSupport.Send("IPS", "ForcePIA4", TestSupport.Param("force", "yes"))));
        }

        [Fact]
        public void ShowIPS_OpensTheConsoleThatLogsRequests_AndHideIPSClosesIt()
        {
            string shown = null;
            // showIPS does not answer while the console is open, so it runs on its own thread and
            // its reply is checked after Join.
            Thread show = new Thread(() => shown = TestSupport.Send("IPS", "showIPS"));
            show.Start();
            Form console = null;
            // Up to 100 polls of 100 ms each, about ten seconds, for a visible DebugForm.
            for (int i = 0; i < 100 && console == null; i++)
            {
                Thread.Sleep(100);
                console = Application.OpenForms.OfType<DebugForm>().FirstOrDefault(f => f.Visible);
            }
            Assert.NotNull(console);

            TestSupport.Send("IPS", "getIPSVersion");
            Thread.Sleep(500);
            // The console's first RichTextBox is read through Invoke, on the form's own thread,
            // since WinForms controls are to be used from the thread that created them; the text
            // must hold both the logged request and its response.
            string logged = (string)console.Invoke(new Func<string>(() => console.Controls.OfType<RichTextBox>().First().Text));
            Assert.Contains("getIPSVersion</Method>", logged);
            Assert.Contains("<AirAxBridgeResponse", logged);

            // hideIPS answers with an empty string and closes the console, which lets the showIPS
            // thread return its own empty reply within ten seconds.
            Assert.Equal("", TestSupport.Send("IPS", "hideIPS"));
            Assert.True(show.Join(10000));
            Assert.Equal("", shown);
        }

        [Fact]
        public void GetMachineId_ReturnsWhatLicensingMachineIdPrints()
        {
            Process machineId = Process.Start(new ProcessStartInfo(Path.Combine(Path.GetDirectoryName(typeof(SoltaLio).Assembly.Location), "LicensingMachineID.exe"))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            string printed = machineId.StandardOutput.ReadToEnd();

            // Both outputs are trimmed before comparing; the NotEqual below keeps two empty
            // outputs from passing.
            Assert.Equal(printed.Trim(), TestSupport.ReturnValue(TestSupport.Send("LicAx", "getMachineId")).Trim());
            Assert.NotEqual("", printed.Trim());
        }

        [Fact]
        public void GetMachineDescription_IsTheHostNameWithItsAddress()
        {
            string description = TestSupport.ReturnValue(TestSupport.Send("LicAx", "getMachineDescription"));

            // Expected form: the host name followed directly by a dotted four-part address in
            // parentheses, with no space between.
            Assert.Matches("^" + Regex.Escape(Dns.GetHostName()) + @"\(\d+\.\d+\.\d+\.\d+\)$", description);
        }

        [Fact]
        public void LicAxUnknownMethod_GivesFault500()
        {
            // getMachineInfo is not a LicAx method, so it gives fault 500.
            Assert.Equal("500", TestSupport.FaultCode(TestSupport.Send("LicAx", "getMachineInfo")));
        }
    }
}
