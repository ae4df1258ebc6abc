/*
 * Tests of the WSR destination through SoltaLio.handleRequest, against an HTTP listener that
 * echoes each request, and a proxy that answers 407 until it is sent user:secret, both on
 * 127.0.0.1 in this process.
 */
using Newtonsoft.Json.Linq;
using SoltaLio.Proxy;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace SoltaLio.Tests
{
    /// <summary>
    /// Each test goes through the bridge's WSR destination and parses the JSON in the reply's
    /// ReturnValue; the echo server and any proxy run on background threads inside the test
    /// process.
    /// </summary>
    public class WsrTests
    {
        /// <summary>
        /// The echo server starts once, when the class is first used, and every test shares its
        /// base URL; the trailing slash lets url + "page" form a path.
        /// </summary>
        private static readonly string url = startServer();

        /// <summary>
        /// Answers 200 with "method header body", the header being X-Test.
        /// </summary>
        private static string startServer()
        {
            // The port comes from a loopback listener that freePort has already stopped, and
            // HttpListener then claims it through the prefix.
            int port = freePort();
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            // The loop serves one request at a time, forever; as a background thread it does not
            // keep the process alive after the run.
            new Thread(() =>
            {
                while (true)
                {
                    HttpListenerContext context = listener.GetContext();
                    // For a POST with X-Test "abc" and body "hello wsr", this gives "POST abc
                    // hello wsr". A GET with no header and an empty body gives "GET" followed by
                    // two spaces, as SendRequest_Get expects.
                    byte[] reply = Encoding.UTF8.GetBytes(context.Request.HttpMethod + " " + context.Request.Headers["X-Test"] + " "
                        + new StreamReader(context.Request.InputStream).ReadToEnd());
                    context.Response.OutputStream.Write(reply, 0, reply.Length);
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();
            // Same address as the listener prefix, trailing slash included.
            return "http://127.0.0.1:" + port + "/";
        }

        /// <summary>
        /// A proxy that answers a request itself: 200 "through proxy" with the right
        /// Proxy-Authorization, otherwise 407.
        /// </summary>
        private static IWebProxy startProxy()
        {
            // Port 0 lets the system choose a free loopback port, which is read back from
            // LocalEndpoint when the WebProxy is built.
            TcpListener proxy = new TcpListener(IPAddress.Loopback, 0);
            proxy.Start();
            new Thread(() =>
            {
                while (true)
                {
                    // Each connection gets exactly one reply and is then disposed, so Connection:
                    // close in the reply matches what the socket does.
                    using (TcpClient client = proxy.AcceptTcpClient())
                    {
                        StreamReader reader = new StreamReader(client.GetStream());
                        string line, head = "";
                        // Reads the head up to the blank line that ends the headers; any request
                        // body is ignored.
                        while (!string.IsNullOrEmpty(line = reader.ReadLine()))
                        {
                            head += line + "\n";
                        }
                        // A plain substring match on the raw head against the Basic value for
                        // user:secret, so only those credentials get 200.
                        bool ok = head.Contains("Proxy-Authorization: Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes("user:secret")));
                        // Content-Length 13 is the length of "through proxy". The 407 carries a
                        // Basic challenge and an empty body.
                        byte[] reply = Encoding.ASCII.GetBytes((ok ? "HTTP/1.1 200 OK\r\nContent-Length: 13\r\n"
                            : "HTTP/1.1 407 Proxy Authentication Required\r\nProxy-Authenticate: Basic realm=\"wsr\"\r\nVia: 1.1 testproxy\r\nContent-Length: 0\r\n")
                            + "Connection: close\r\n\r\n" + (ok ? "through proxy" : ""));
                        client.GetStream().Write(reply, 0, reply.Length);
                    }
                }
            }) { IsBackground = true }.Start();
            // The proxy's URL uses the port the system picked for the TcpListener.
            return new WebProxy("http://127.0.0.1:" + ((IPEndPoint)proxy.LocalEndpoint).Port);
        }

        /// <summary>
        /// Binds port 0 to learn a free port number and releases it at once, so nothing is
        /// listening there afterwards.
        /// </summary>
        private static int freePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// The JSON reply of a WSR request; url and body go base64-encoded, the X-Test header
        /// too when given.
        /// </summary>
        private static JObject wsr(string method, string toUrl, string verb, string body = "", string header = null)
        {
            // Only this parameter carries type="header". When header is null no X-Test is sent,
            // and the echo shows an empty field between two spaces.
            string headerParam = header == null ? ""
                : "<Parameter type=\"header\"><Name>X-Test</Name><Value encoding=\"base64\">" + Convert.ToBase64String(Encoding.UTF8.GetBytes(header)) + "</Value></Parameter>";
            // url and xmlRequest go base64-encoded, methodType and readTimeOut as plain text, and
            // connectTimeOut as an empty value. The ReturnValue text must be JSON, or
            // JObject.Parse throws.
            return JObject.Parse(TestSupport.ReturnValue(TestSupport.Send("WSR", method, TestSupport.Param("url", toUrl, true) + TestSupport.Param("methodType", verb)
                + TestSupport.Param("xmlRequest", body, true) + TestSupport.Param("readTimeOut", "5000") + TestSupport.Param("connectTimeOut", "") + headerParam)));
        }

        [Fact]
        public void SendRequest_PostsBodyAndHeader()
        {
            JObject reply = wsr("sendRequest", url, "POST", "hello wsr", "abc");
            Assert.Equal(200, (int)reply["responseCode"]);
            Assert.Equal("POST abc hello wsr", (string)reply["responseText"]);
        }

        [Fact]
        public void SendRequest_Get()
        {
            // The verb is passed in lower case, and requestMethod must come back as "GET".
            JObject reply = wsr("sendRequest", url + "page", "get");
            Assert.Equal("GET", (string)reply["requestMethod"]);
            Assert.Equal("GET  ", (string)reply["responseText"]);
        }

        [Fact]
        public void SendAsyncRequest_PostsBodyAndHeader()
        {
            Assert.Equal("POST abc async", (string)wsr("sendAsyncRequest", url, "POST", "async", "abc")["responseText"]);
        }

        [Fact]
        public void ClosedPort_Gives113()
        {
            // Nothing listens on the freshly freed port, so the connection fails, and the bridge
            // must report that as responseCode 113 inside a normal reply.
            Assert.Equal(113, (int)wsr("sendRequest", "http://127.0.0.1:" + freePort() + "/", "GET")["responseCode"]);
        }

        [Fact]
        public void UnknownMethod_IsFault500()
        {
            // A method name the WSR destination does not handle gives an AirAxBridgeFault with
            // code 500 instead of a JSON reply.
            Assert.Equal("500", TestSupport.FaultCode(TestSupport.Send("WSR", "sendNothing")));
        }

        /// <summary>
        /// Sends a GET through the proxy (the host is not loopback, so the proxy is not bypassed),
        /// with these credentials stored first; when signIn is given, the dialog that opens is
        /// filled in with user:secret and closed with Sign in (true) or Cancel (false).
        /// </summary>
        private static JObject throughProxy(NetworkCredential stored, bool? signIn)
        {
            // Credentials are saved before the request is sent; the dialog tests pass an empty
            // NetworkCredential.
            ProxyStorage.SaveCredentials(stored);
            IWebProxy before = WebRequest.DefaultWebProxy;
            // DefaultWebProxy is process-wide, which is why it is restored in finally and why
            // tests must not run in parallel.
            WebRequest.DefaultWebProxy = startProxy();
            new Thread(() =>
            {
                if (signIn == null)
                {
                    return;
                }
                AuthenticationDialog dialog = null;
                // Polls every 200 ms until an AuthenticationDialog is open and has a window
                // handle, because Invoke needs that handle. If no dialog ever opens, this
                // background thread keeps polling.
                while (dialog == null || !dialog.IsHandleCreated)
                {
                    Thread.Sleep(200);
                    dialog = Application.OpenForms.OfType<AuthenticationDialog>().FirstOrDefault();
                }
                // Invoke runs the edits on the dialog's UI thread; clicking AcceptButton or
                // CancelButton closes the dialog as a user would.
                dialog.Invoke((MethodInvoker)(() =>
                {
                    // Takes the first two TextBox controls, in Controls order, to be the user name
                    // and the password boxes.
                    TextBox[] boxes = dialog.Controls.OfType<TextBox>().ToArray();
                    boxes[0].Text = "user";
                    boxes[1].Text = "secret";
                    ((Button)(signIn.Value ? dialog.AcceptButton : dialog.CancelButton)).PerformClick();
                }));
            }) { IsBackground = true }.Start();
            try
            {
                // Because wsr.test is not loopback, the request goes through the proxy, which
                // answers it itself without resolving that host.
                return wsr("sendRequest", "http://wsr.test/page", "GET");
            }
            finally
            {
                // Restored even when the request throws, so later tests reach the echo server
                // directly.
                WebRequest.DefaultWebProxy = before;
            }
        }

        [Fact]
        public void Proxy407_StoredCredentialsGoThrough()
        {
            Assert.Equal("through proxy", (string)throughProxy(new NetworkCredential("user", "secret"), null)["responseText"]);
        }

        [Fact]
        public void Proxy407_DialogSignInGoesThroughAndStoresCredentials()
        {
            Assert.Equal("through proxy", (string)throughProxy(new NetworkCredential(), true)["responseText"]);
            // After a dialog sign-in, ReadCredentials returns the password typed there, which
            // shows the bridge saved it.
            Assert.Equal("secret", ProxyStorage.ReadCredentials().Password);
        }

        [Fact]
        public void Proxy407_DialogCancelGives407()
        {
            // After Cancel, the proxy's 407 comes back as the responseCode of the JSON reply.
            Assert.Equal(407, (int)throughProxy(new NetworkCredential(), false)["responseCode"]);
        }

        [Fact]
        public void SendRequest_ReplyWithMarkupComesBackAsText()
        {
            Assert.Equal("POST  <a>1 &amp; 2</a>", (string)wsr("sendRequest", url, "POST", "<a>1 &amp; 2</a>")["responseText"]);
        }

        /// <summary>
        /// Registry key whose Credentials value holds the saved proxy credentials as Base64.
        /// </summary>
        private const string credentialsKey = @"HKEY_CURRENT_USER\Software\Dortatro Business Solutions\ProxySettings";

        [Fact]
        public void Proxy407_DialogSignInStoresThePasswordProtected()
        {
            Assert.Equal("through proxy", (string)throughProxy(new NetworkCredential(), true)["responseText"]);
            // The value is Base64, but its decoded text must not contain the password in plain
            // form, even though ReadCredentials still returns it.
            string stored = Encoding.UTF8.GetString(Convert.FromBase64String((string)Microsoft.Win32.Registry.GetValue(credentialsKey, "Credentials", null)));
            Assert.DoesNotContain("secret", stored);
            Assert.Equal("secret", ProxyStorage.ReadCredentials().Password);

            // A value saved before, Base64 of the plain text, is still read.
            Microsoft.Win32.Registry.SetValue(credentialsKey, "Credentials", Convert.ToBase64String(Encoding.UTF8.GetBytes("user:old:pw")));
            // The value is split at the first colon only, so "user:old:pw" gives the user "user"
            // and the password "old:pw".
            Assert.Equal("old:pw", ProxyStorage.ReadCredentials().Password);
        }

        [Fact]
        public void LegacyPasswordWithColon_IsMigratedWhole()
        {
            // Deleting Credentials forces ReadCredentials to fall back to the older ISActiveX
            // ProxySettings value. That value is a pipe-separated list whose auth field is Base64
            // of user:password.
            using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\Dortatro Business Solutions\ProxySettings"))
            {
                key.DeleteValue("Credentials", false);
                key.CreateSubKey("ISActiveX").SetValue("ProxySettings", "host=proxy|auth=" + Convert.ToBase64String(Encoding.UTF8.GetBytes("user:pa:ss")));
            }
            // The auth value, Base64 of "user:pa:ss", must yield the whole password "pa:ss" rather
            // than "pa".
            Assert.Equal("pa:ss", ProxyStorage.ReadCredentials().Password);
            // The second read finds what the migration saved.
            Assert.Equal("pa:ss", ProxyStorage.ReadCredentials().Password);
        }
    }
}
