/*
 * The LAUNCHEPC and LAUNCHEPCMONITOR destinations through SoltaLio.handleRequest, as IPS.exe calls
 * it, with the VelnoTix stand-in that Interaction.CreateObject finds beside the tests.
 */
using System;
using System.Linq;
using System.Threading;
using Xunit;

namespace SoltaLio.Tests
{
    public class LaunchEpcTests
    {
        /// <summary>
        /// An OEM ID of its own for each test, so the tests share no registration.
        /// </summary>
        private static string oem()
        {
            // Format N gives 32 hex digits without hyphens; registrations stay in the registry
            // after a run, so fresh IDs keep earlier runs and parallel tests from affecting each
            // other.
            return "OEM" + Guid.NewGuid().ToString("N");
        }

        private static string send(string method, string oemId, string more = "")
        {
            // The OEM ID goes base64-encoded (the true flag); any further parameters are appended
            // through more.
            return TestSupport.Send("LAUNCHEPC", method, TestSupport.Param("oem", oemId, true) + more);
        }

        [Fact]
        public void RegisterOem_ThenIsOemRegisteredIsTrue()
        {
            string id = oem();
            // Replies to boolean methods come back as True and False, capitalised.
            Assert.Equal("True", TestSupport.ReturnValue(send("RegisterOem", id, TestSupport.Param("handler", "launch.exe"))));
            Assert.Equal("True", TestSupport.ReturnValue(send("IsOemRegistered", id)));
        }

        [Fact]
        public void SetParameter_ThenGetParameterGivesTheValueBack()
        {
            string id = oem();
            send("RegisterOem", id, TestSupport.Param("handler", "launch.exe"));
            // The value is sent base64-encoded and must come back decoded, exactly as set.
            send("SetParameter", id, TestSupport.Param("paramName", "NamedPipeURL") + TestSupport.Param("paramValue", "net.pipe://localhost/x", true));
            Assert.Equal("net.pipe://localhost/x", TestSupport.ReturnValue(send("GetParameter", id, TestSupport.Param("paramName", "NamedPipeURL"))));
        }

        [Fact]
        public void UnRegisterOem_ThenIsOemRegisteredIsFalse_AndItsParametersAreGone()
        {
            string id = oem();
            send("RegisterOem", id, TestSupport.Param("handler", "launch.exe"));
            send("SetParameter", id, TestSupport.Param("paramName", "p") + TestSupport.Param("paramValue", "v"));
            // UnRegisterOem answers True, and afterwards a parameter of the removed OEM reads as
            // an empty return value.
            Assert.Equal("True", TestSupport.ReturnValue(send("UnRegisterOem", id)));
            Assert.Equal("False", TestSupport.ReturnValue(send("IsOemRegistered", id)));
            Assert.Equal("", TestSupport.ReturnValue(send("GetParameter", id, TestSupport.Param("paramName", "p"))));
        }

        [Fact]
        public void GetVersion_IsTheVersionOfTheStandIn()
        {
            Assert.Equal(typeof(VelnoTix.CoVelnoTix).Assembly.GetName().Version.ToString(), TestSupport.ReturnValue(TestSupport.Send("LAUNCHEPC", "GetVersion")));
        }

        [Fact]
        public void RequestWithoutOem_GivesFault500()
        {
            // No oem parameter at all gives fault 500.
            Assert.Equal("500", TestSupport.FaultCode(TestSupport.Send("LAUNCHEPC", "IsOemRegistered")));
        }

        [Fact]
        public void SetParameterOfAnUnregisteredOem_GivesFault500()
        {
            Assert.Equal("500", TestSupport.FaultCode(send("SetParameter", oem(), TestSupport.Param("paramName", "p") + TestSupport.Param("paramValue", "v"))));
        }

        [Fact]
        public void MonitorLaunchEpc_OfAnUnregisteredOem_IsOemNotRegistered()
        {
            // An unregistered OEM is answered with this text as the return value, not with a
            // fault.
            string reply = TestSupport.Send("LAUNCHEPCMONITOR", "monitorLaunchEPC", TestSupport.Param("oem", oem()));
            Assert.Equal("OEM Not Registered", TestSupport.ReturnValue(reply));
        }

        [Fact]
        public void StopMonitorLaunchEpc_WithoutMonitoring_IsPollingNotStartedYet()
        {
            // Stopping without a monitor running is answered with a text, not with a fault.
            string reply = TestSupport.Send("LAUNCHEPCMONITOR", "stopMonitorLaunchEPC", TestSupport.Param("oem", oem()));
            Assert.Equal("Polling is not started yet", TestSupport.ReturnValue(reply));
        }

        [Fact]
        public void StopMonitorLaunchEpc_EchoesTheOemAsText()
        {
            // An ID with a space and an ampersand is sent base64-encoded and must come back whole
            // as the text of the Oem element.
            string id = "R&D " + oem();
            string reply = TestSupport.Send("LAUNCHEPCMONITOR", "stopMonitorLaunchEPC", TestSupport.Param("oem", id, true));
            Assert.Equal(id, TestSupport.Xpath(reply, "/AirAxBridgeResponse/ResponseDataArea/Oem"));
        }

        /// <summary>
        /// Monitor requests sent together, as IPS.exe runs them on threads of their own, for a
        /// registered OEM and unregistered ones: each is answered for its own OEM.
        /// </summary>
        [Fact]
        public void MonitorLaunchEpc_SentTogether_AnswersEachOemForItself()
        {
            // Even indexes ask about the one registered OEM, odd indexes about a new unregistered
            // ID each; all 100 threads start before any is joined, so the requests overlap.
            string registered = oem();
            send("RegisterOem", registered, TestSupport.Param("handler", "launch.exe"));
            string[] replies = new string[100];
            Thread[] threads = Enumerable.Range(0, replies.Length).Select(i => new Thread(() => replies[i] = TestSupport.Send("LAUNCHEPCMONITOR", "monitorLaunchEPC",
                TestSupport.Param("oem", i % 2 == 0 ? registered : oem())))).ToArray();
            Array.ForEach(threads, thread => thread.Start());
            Array.ForEach(threads, thread => thread.Join());
            for (int i = 0; i < replies.Length; i++)
            {
                // Odd replies must say OEM Not Registered and even replies must not, so an answer
                // given for another thread's OEM fails the test.
                Assert.Equal(i % 2 != 0, TestSupport.ReturnValue(replies[i]) == "OEM Not Registered");
            }
        }
    }
}
