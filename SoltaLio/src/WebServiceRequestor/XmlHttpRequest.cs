/*
 * Sends one GET or POST over HttpClient through the system default proxy and records the outcome
 * in an XmlHttpResponse. send loops over internal_send, which builds the client, sends through the
 * async sendRequest helper and fills the response with status, body, headers and any SOAP fault.
 * When the proxy answers 407, send prompts for credentials on an STA thread, saves them and
 * retries. Errors become numeric codes plus the caught exception on the response. Headers, content
 * type, timeouts and the current response are instance state, so calls on one instance run one
 * after another.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using Newtonsoft.Json;
using log4net;


namespace SoltaLio.WebServiceRequestor
{
    [ComVisible(false)]
    internal class XmlHttpRequest : IXmlHttpRequest
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// SOAPAction value that, together with port 7717, turns a failed send into an empty
        /// success in sendRequest.
        /// </summary>
        private const string PPL4 = "http://calrador.com/4/ProcessPartsPickList_4";
        /// <summary>
        /// Media type for POST bodies. A Content-Type entry in httpHeaders overwrites it during
        /// internal_send, and the new value stays for later calls.
        /// </summary>
        private string contentType = DEFAULT_CONTENT_TYPE;
        private const string CONTENT_TYPE = "Content-Type";
        private static string DEFAULT_CONTENT_TYPE = "text/xml";
        private string encoding = DEFAULT_ENCODING;
        private static string DEFAULT_ENCODING = "utf-8";
        private static string DEFAULT_METHOD = "POST";
        /// <summary>
        /// Extra request headers. addHttpHeader keeps the first value for each name, and a
        /// Content-Type entry is used as the body's media type instead of being added to the
        /// request.
        /// </summary>
        private Dictionary<string, string> httpHeaders = new Dictionary<string, string>();
        /// <summary>
        /// Response of the current attempt. internal_send replaces it on each attempt and
        /// sendRequest writes error codes into it, so the two methods share it.
        /// </summary>
        private XmlHttpResponse response;
        private bool debug;
        private const string RESOURCE_STRING_PATH = "SoltaLio.Resources.Strings.resources";
        /// <summary>
        /// String resources handed to the credentials dialog.
        /// </summary>
        private static System.Resources.ResourceManager StringsResources = new System.Resources.ResourceManager(RESOURCE_STRING_PATH, Assembly.GetExecutingAssembly());
        /// <summary>
        /// Milliseconds; 0 keeps HttpClient's own default timeout.
        /// </summary>
        private int readTimeOut;
        private int connectTimeOut;

        public int getReadTimeOut()
        {
            return this.readTimeOut;
        }

        public void setReadTimeOut(int readTimeOut)
        {
            this.readTimeOut = readTimeOut;
        }

        public int getConnectTimeOut()
        {
            return this.connectTimeOut;
        }

        public void setConnectTimeOut(int connectTimeOut)
        {
            this.connectTimeOut = connectTimeOut;
        }

        public void addHttpHeader(string name, string value)
        {
            log.Debug("<< addHttpHeader >> enter");
            if (name == null || name.Length == 0)
            {
                log.Debug("<< addHttpHeader >> name is null. InvalidArgumentException will be thrown");
                // A null or empty name is rejected; a null value is accepted and stored.
                throw new InvalidArgumentException("name");
            }
            // A repeated name is ignored, so the first value wins until removeHttpHeader or
            // removeAllHttpHeaders drops it.
            if (!httpHeaders.ContainsKey(name))
            {
                log.Debug("<< addHttpHeader >> name is " + name);
                httpHeaders.Add(name, value);
            }
            log.Debug("<< addHttpHeader >> exit");
        }

        public string getContentType()
        {
            return contentType;
        }

        public void setContentType(string contentType)
        {
            if (contentType == null || contentType.Length == 0)
            {
                throw new InvalidArgumentException("contentType");
            }
            this.contentType = contentType;
        }

        public string getEncoding()
        {
            return encoding;
        }

        public void setEncoding(string encoding)
        {
            if (encoding == null || encoding.Length == 0)
            {
                throw new InvalidArgumentException("encoding");
            }
            this.encoding = encoding;
        }

        public IXmlHttpResponse getResponse()
        {
            return response;
        }

        public bool isDebug()
        {
            return debug;
        }

        public void setDebug(bool debug)
        {
            this.debug = debug;
        }

        public void removeAllHttpHeaders()
        {
            httpHeaders.Clear();
        }

        public void removeHttpHeader(string name)
        {
            httpHeaders.Remove(name);
        }

        public XmlHttpResponse send(string method, string url, string xmlRequest, int readTimeOut, int connectTimeOut)
        {
            log.Debug("<< send with readTimeOut and connectTimeOut >> enter");
            try
            {
                // The timeouts stay on the instance, so later calls through the three-argument
                // send use them as well.
                setReadTimeOut(readTimeOut);
                setConnectTimeOut(connectTimeOut);
            }
            catch (Exception e)
            {
                log.Error("<< send >> Exception occured " + e?.ToString());
            }
            log.Debug("<< send with readTimeOut and connectTimeOut >> exit");
            return send(method, url, xmlRequest);
        }

        /// <summary>
        /// Shows the credentials dialog on a new single-threaded-apartment thread, which the dialog
        /// requires. Join blocks the caller until the dialog closes, so the result is set by the
        /// time it is returned. The thread is a background thread, so it does not keep the process
        /// alive.
        /// </summary>
        private AuthenticationDialog.AuthenticationDialogResult PromptForCredentials(string proxyName, string username, string password)
        {
            // from MSDN sample - need to run in STA
            AuthenticationDialog.AuthenticationDialogResult authDialogResult = null;
            Thread dialogThread = new Thread(() => {
                AuthenticationDialog authDialog = new AuthenticationDialog(proxyName, XmlHttpRequest.StringsResources, username, password);
                authDialog.ShowDialog();
                authDialogResult = authDialog.getResults();
                authDialog.Dispose();
            });
            dialogThread.SetApartmentState(ApartmentState.STA);
            dialogThread.IsBackground = true;
            dialogThread.Start();
            dialogThread.Join();
            return authDialogResult;
        }

        public XmlHttpResponse send(string method, string url, string xmlRequest)
        {
            log.Debug("<< send >> enter");

            XmlHttpResponse response = null;
            bool shouldRetry = true;
            ICredentials credentials = null;

            // Each pass sets the proxy credentials and sends once. The loop repeats only when the
            // proxy demanded authentication and the user supplied new credentials.
            while (shouldRetry)
            {
                // read saved credentials
                credentials = global::SoltaLio.Proxy.ProxyStorage.ReadCredentials();
                // Saved credentials with a non-blank user name are used first; otherwise the
                // logged-on user's default credentials go to the proxy. DefaultWebProxy is
                // process-wide, so this affects every later request that uses it.
                if (credentials != null && !String.IsNullOrWhiteSpace(((System.Net.NetworkCredential)credentials).UserName))
                {
                    log.Debug("<< send >> using saved credentials : " + ((System.Net.NetworkCredential)credentials).UserName);
                    System.Net.WebRequest.DefaultWebProxy.Credentials = credentials;
                }
                else
                {
                    log.Debug("<< send >> using default credentials");
                    System.Net.WebRequest.DefaultWebProxy.Credentials = System.Net.CredentialCache.DefaultCredentials;
                }

                // try the send
                response = internal_send(method, url, xmlRequest);

                // check for ProxyAuthenticationRequired exception
                if (response.getException() is global::SoltaLio.Proxy.ProxyAuthenticationRequiredException)
                {
                    // display a username/password dialog until credentials are succesfully entered or
                    // the user chooses to cancel
                    log.Debug("<< send >> response has ProxyAuthenticationRequiredException");
                    // internal_send turns a 407 reply into this exception on the response, with
                    // code 407; the proxy name it carries labels the dialog.
                    global::SoltaLio.Proxy.ProxyAuthenticationRequiredException proxyException = (global::SoltaLio.Proxy.ProxyAuthenticationRequiredException)response.getException();
                    string username = "";
                    string password = "";
                    // The dialog is prefilled with the credentials that were just rejected, or
                    // with blanks if none were set.
                    if (credentials is System.Net.NetworkCredential)
                    {
                        username = ((System.Net.NetworkCredential)credentials).UserName;
                        password = ((System.Net.NetworkCredential)credentials).Password;
                    }
                    AuthenticationDialog.AuthenticationDialogResult dialogResult = PromptForCredentials(proxyException.getProxyName(), username, password);
                    // Cancelling ends the loop and returns the 407 response to the caller.
                    if (!dialogResult.Continue)
                    {
                        // user canceled
                        // toss the proxy exception and let the code fall through so the app is given the response code
                        log.Debug("<< send >> user canceled the dialog box, stopping the call");
                        shouldRetry = false;
                    }
                    else
                    {
                        // try again with new credentials
                        log.Debug("<< send >> user provided credentials, going to re-try");
                        credentials = new System.Net.NetworkCredential(dialogResult.Username, dialogResult.Password);
                        // Credentials are saved before the retry so the next pass reads them back
                        // through ReadCredentials. Wrong credentials lead to another 407 and
                        // another prompt.
                        global::SoltaLio.Proxy.ProxyStorage.SaveCredentials((System.Net.NetworkCredential)credentials);
                    }
                }
                // got non null response or non ProxyAuthenticationRequiredException
                // let caller handle it
                else
                {
                    log.Debug("<< send >> got non ProxyAuthenticationRequiredException, so let caller handle it.");
                    // Any other outcome, success or failure, ends the loop.
                    shouldRetry = false;
                }
            }
            return response;
        }

        /// <summary>
        /// Builds a fresh HttpClient for one attempt and fills a new response. Codes: the HTTP
        /// status when a reply arrives, 407 for proxy authentication, 115 for a null argument, 119
        /// for a malformed URL, -1 for other errors, plus any codes sendRequest sets. The client is
        /// disposed in finally on every path.
        /// </summary>
        private XmlHttpResponse internal_send(string method, string url, string xmlRequest)
        {
            log.Debug("<< internal_send >> enter");
            HttpClient httpClient = null;
            // Assigning the field rather than a local lets sendRequest record its error codes on
            // this same object.
            response = new XmlHttpResponse();

            try
            {
                // A null or empty URL goes to the general catch and gives code -1.
                if (url == null || url.Length == 0)
                {
                    throw new InvalidArgumentException("URL");
                }

                // A malformed URL throws UriFormatException here, which is caught below as code
                // 119.
                Uri address = new Uri(url);
                if (method == null || method.Length == 0)
                {
                    method = DEFAULT_METHOD;
                }
                else
                {
                    // Any casing is accepted, so "post" becomes "POST". Anything other than POST
                    // or GET, such as "PUT", is rejected and ends as code -1.
                    method = method.ToUpper();
                }

                if (!"POST".Equals(method) && !"GET".Equals(method))
                {
                    throw new InvalidArgumentException("method='" + method + "'");
                }



                // Lets the operating system choose the TLS version; this setting is process-wide.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.SystemDefault;

                // for .NET 4.0 default WebProxy is different depending on architecture
                // see https://social.msdn.microsoft.com/Forums/vstudio/en-US/3ac3cc7c-53a4-4710-8a10-5713ab191c68/different-default-settings-for-systemnethttpclient-for-x64-vs-x86-builds?forum=csharpgeneral
                HttpClientHandler httpClientHandler = new HttpClientHandler()
                {
                    Proxy = WebRequest.DefaultWebProxy
                };
                // BaseAddress holds the full URL. The request message below has no URI of its own,
                // so HttpClient sends to this address.
                httpClient = new HttpClient(httpClientHandler)
                {
                    BaseAddress = address
                };

                // a read timeout of 0 keeps the client's default timeout
                if (!getReadTimeOut().Equals(0))
                {
                    // For example, readTimeOut 30000 gives a 30-second limit; exceeding it cancels
                    // the send, which sendRequest reports as code 114.
                    httpClient.Timeout = TimeSpan.FromMilliseconds(getReadTimeOut());
                }

                // load up the request headers
                foreach (KeyValuePair<string, string> pair in httpHeaders)
                {
                    // The name match ignores case, as HTTP header names do.
                    if (pair.Key.Equals(CONTENT_TYPE, StringComparison.OrdinalIgnoreCase))
                    {
                        contentType = pair.Value;
                        continue;
                    }

                    // Add validates the name and value, so a malformed header throws here and ends
                    // as code -1.
                    httpClient.DefaultRequestHeaders.Add(pair.Key, pair.Value);
                }
                // turn off Expect: 100-continue - IIS 7 fails on this sometimes - view HTTPERR log in windows
                httpClient.DefaultRequestHeaders.ExpectContinue = false;
                HttpRequestMessage httpRequest = new HttpRequestMessage();
                // Runs before every send; see SetAllowUnsafeHeaderParsing.
                SetAllowUnsafeHeaderParsing();
                if ("POST".Equals(method))
                {
                    httpRequest.Method = HttpMethod.Post;
                    // The body is always encoded as UTF-8 with contentType as its media type. A
                    // null xmlRequest makes StringContent throw ArgumentNullException, reported as
                    // code 115.
                    httpRequest.Content = new StringContent(xmlRequest, Encoding.UTF8, contentType);
                }
                else
                {
                    // GET sends no body, so xmlRequest is ignored.
                    httpRequest.Method = HttpMethod.Get;
                }



                // sendRequest returns null after recording its own error code on response.
                Task<HttpResponseMessage> responseMessage = sendRequest(httpClient, httpRequest);


                // Reading Result blocks until the send completes. An exception thrown inside
                // sendRequest surfaces here wrapped in an AggregateException, which the last catch
                // handles.
                if (responseMessage.Result != null)
                {
                    HttpResponseMessage hrm = responseMessage.Result;
                    response.setResponseCode((int)hrm.StatusCode);
                    response.setResponseMessage(hrm.ReasonPhrase);
                    response.setRequestMethod(method);
                    response.setRequestURL(hrm.RequestMessage.RequestUri.ToString());
                    response.setUsingProxy(false);
                    // The body is read for every status, so error pages and SOAP faults also reach
                    // the caller.
                    response.setResponseText(hrm.Content.ReadAsStringAsync().Result);

                    if (!hrm.IsSuccessStatusCode)
                    {
                        if (hrm.StatusCode == HttpStatusCode.ProxyAuthenticationRequired)
                        {
                            log.Debug("<< internal_send >> << encountered authenticating proxy");
                            // The Via header names the proxy, for example "1.1 gateway".
                            string proxyName = hrm.Headers.Via.ToString();
                            // parse out version number
                            Regex pattern = new Regex(@"^(.*/)?[\d\.]+ (.*)");
                            Match m = pattern.Match(proxyName);
                            string proxyNameNoVersion = proxyName;
                            if (m.Success)
                            {
                                proxyNameNoVersion = m.Groups[2].Value;
                                log.Debug("<< internal_send >> << the proxy asking for authentication is " + proxyNameNoVersion);
                            }

                            // Thrown so that the matching catch below marks the response 407 and
                            // attaches the exception, which send checks for.
                            throw new global::SoltaLio.Proxy.ProxyAuthenticationRequiredException(proxyNameNoVersion);
                        }

                        // Only non-success replies are checked for a SOAP fault; a successful
                        // reply that carries one is returned as a plain body.
                        response.setSoapFault(parseSoapFault(hrm.Content.ReadAsStringAsync().Result));
                    }

                    // do headers
                    JArray hdrObj = new JArray();
                    // Content headers come first, then response headers, all in one array of
                    // {"name", "value":[...]} objects. A header with several values keeps all of
                    // them in its array.
                    HttpHeaders headers = hrm.Content.Headers;
                    if (headers != null)
                    {
                        if (hrm.Content.Headers.ContentType != null)
                        {
                            // For example, "text/xml; charset=utf-8" gives content type "text/xml"
                            // and encoding "utf-8"; without a charset the encoding is null.
                            response.setContentType(hrm.Content.Headers.ContentType.MediaType);
                            response.setContentEncoding(hrm.Content.Headers.ContentType.CharSet);
                        }

                        foreach (KeyValuePair<string, IEnumerable<string>> pair in headers)
                        {
                            JObject headerField = new JObject();
                            headerField.Add("name", pair.Key);
                            headerField.Add("value", new JArray(pair.Value.ToArray()));
                            hdrObj.Add(headerField);
                        }
                    }

                    // now the headers
                    headers = hrm.Headers;
                    if (headers != null)
                    {
                        foreach (KeyValuePair<string, IEnumerable<string>> pair in headers)
                        {
                            JObject headerField = new JObject();
                            headerField.Add("name", pair.Key);
                            headerField.Add("value", new JArray(pair.Value.ToArray()));
                            hdrObj.Add(headerField);
                        }
                    }
                    response.setHeaderFields(hdrObj);
                }
            }
            // for ProxyAuthenticationRequired
            catch (global::SoltaLio.Proxy.ProxyAuthenticationRequiredException ex)
            {
                log.Error("<< internal_send >> << ProxyAuthenticationRequiredException >> " + ex);
                response.setResponseCode(407);
                response.setException(ex);
            }
            catch (ArgumentNullException ex)
            {
                log.Error("<< internal_send >> << ArgumentNullException >> " + ex);
                response.setResponseCode(115);
                response.setException(ex);
            }
            catch (UriFormatException ex)
            {
                log.Error("<< sinternal_sendend >> << UriFormatException >> " + ex);
                response.setResponseCode(119);
                response.setException(ex);
            }
            catch (Exception ex)
            {
                // A ProxyAuthenticationRequiredException thrown inside the async sendRequest
                // arrives here as the inner exception of the AggregateException from Result. It is
                // mapped to 407, the same as the direct case.
                if (ex.InnerException != null && ex.InnerException is global::SoltaLio.Proxy.ProxyAuthenticationRequiredException)
                {
                    log.Error("<< internal_send >> << ProxyAuthenticationRequiredException (inner) >> " + ex.InnerException);
                    response.setResponseCode(407);
                    response.setException(ex.InnerException);
                }
                else
                {
                    log.Error("<< internal_send >> << Exception >> " + ex);
                    response.setResponseCode(-1);
                    response.setException(ex);
                }
            }
            finally
            {
                if (httpClient != null)
                {
                    // Disposing the client also disposes the handler it owns.
                    httpClient.Dispose();

                }
            }
            return response;
        }

        /// <summary>
        /// Uses reflection to set the non-public useUnsafeHeaderParsing field of the framework's
        /// internal network settings section to true. This lets responses whose headers do not
        /// follow the strict format still be parsed. Returns true only when every lookup succeeds
        /// and the field is set; if a type, instance or field is not found, nothing changes and it
        /// returns false. The setting is process-wide.
        /// </summary>
        public static bool SetAllowUnsafeHeaderParsing()
        {
            Assembly aNetAssembly = Assembly.GetAssembly(typeof(System.Net.Configuration.SettingsSection));
            if (aNetAssembly != null)
            {
                Type aSettingsType = aNetAssembly.GetType("System.Net.Configuration.SettingsSectionInternal");
                if (aSettingsType != null)
                {
                    object anInstance = aSettingsType.InvokeMember("Section",
                       BindingFlags.Static | BindingFlags.GetProperty | BindingFlags.NonPublic, null, null, new object[] { });
                    if (anInstance != null)
                    {
                        FieldInfo aUseUnsafeHeaderParsing = aSettingsType.GetField("useUnsafeHeaderParsing", BindingFlags.NonPublic | BindingFlags.Instance);
                        if (aUseUnsafeHeaderParsing != null)
                        {
                            aUseUnsafeHeaderParsing.SetValue(anInstance, true);
                            return true;
                        }

                    }
                }
            }
            return false;
        }




        /// <summary>
        /// Awaits the send and returns the reply. On failure it writes a code and the exception
        /// onto the shared response field and returns null: 115 for a null argument, 120 for an
        /// invalid operation, 113 for a transport failure, 114 for a timeout and -1 for anything
        /// else.
        /// </summary>
        private async Task<HttpResponseMessage> sendRequest(HttpClient httpClient, HttpRequestMessage httpRequestMessage)
        {
            log.Debug("<< sendRequest >> enter");
            // Created in advance so the port 7717 branch below can fill it in when the send itself
            // failed.
            HttpResponseMessage responseMessage = new HttpResponseMessage();
            try
            {
                responseMessage = await httpClient.SendAsync(httpRequestMessage);
            }
            catch (ArgumentNullException ex)
            {
                log.Error("<< sendRequest >> << ArgumentNullException >> " + ex);
                response.setResponseCode(115);
                response.setException(ex);
                return null;
            }
            catch (InvalidOperationException ex)
            {
                log.Error("<< sendRequest >> << InvalidOperationException >> " + ex);
                response.setResponseCode(120);
                response.setException(ex);
                return null;
            }
            catch (HttpRequestException ex)
            {
                log.Error("<< sendRequest >> << HttpRequestException >> " + ex);
                bool shouldThrowException = true;
                // On port 7717, a failed send whose SOAPAction header matches PPL4, compared
                // ignoring case, is turned into an empty 200 text/xml reply instead of an error.
                IEnumerable<string> soapActions;
                if (httpRequestMessage.RequestUri.Port == 7717 && httpRequestMessage.Headers.TryGetValues("SOAPAction", out soapActions))
                {
                    foreach (string s in soapActions)
                    {

                        if (PPL4.Equals(s, StringComparison.InvariantCultureIgnoreCase))
                        {
                            shouldThrowException = false;
                            responseMessage.StatusCode = HttpStatusCode.OK;
                            responseMessage.Content = new StringContent("", Encoding.UTF8, "text/xml");
                            responseMessage.RequestMessage = httpRequestMessage;
                            break;
                        }
                    }
                }

                if (shouldThrowException)
                {
                    // Dig in and figure out if this was an authenticatng proxy exception that we were dealt with internally
                    if (ex.InnerException != null && ex.InnerException is System.Net.WebException)
                    {
                        System.Net.WebException we = (System.Net.WebException)ex.InnerException;
                        if (we.Response != null && we.Response.GetType() == typeof(HttpWebResponse))
                        {
                            HttpWebResponse webResponse = (HttpWebResponse)we.Response;
                            if (webResponse.StatusCode == HttpStatusCode.ProxyAuthenticationRequired)
                            {
                                throw new global::SoltaLio.Proxy.ProxyAuthenticationRequiredException(webResponse.ResponseUri.ToString());
                            }
                        }
                    }


                    // Any other transport failure becomes code 113.
                    response.setResponseCode(113);
                    response.setException(ex);
                    return null;
                }

            }
            catch (TaskCanceledException ex)
            {
                log.Error("<< sendRequest >> << TaskCanceledException >> " + ex);
                response.setResponseCode(114);
                // HttpClient reports its timeout as a cancelled task, so the error is wrapped in a
                // TimeoutException for the caller.
                response.setException(new TimeoutException("Request has timed out", ex.InnerException));
                return null;
            }
            catch (Exception ex)
            {
                log.Error("<< sendRequest >> << Exception >> " + ex);
                response.setResponseCode(-1);
                response.setException(ex);
                return null;
            }
            log.Debug("<< sendRequest >> exit");
            return responseMessage;
        }

        /// <summary>
        /// Extracts faultcode, faultstring and detail from the first SOAP 1.1 Fault element into a
        /// JSON object. Text that is not well-formed XML, such as an empty body or an HTML error
        /// page, makes LoadXml throw XmlException. That exception is swallowed, so the result is an
        /// empty object.
        /// </summary>
        private JObject parseSoapFault(string xmlResponse)
        {
            JObject jsonResponse = new JObject();
            try
            {
                System.Xml.XmlDocument doc = new XmlDocument();
                // With no resolver, external references in the document are not fetched while
                // loading.
                doc.XmlResolver = null;

                doc.LoadXml(xmlResponse);
                System.Xml.XmlNodeList soapFaultNodeList = doc.GetElementsByTagName("Fault", "http://schemas.xmlsoap.org/soap/envelope/");
                if (soapFaultNodeList != null)
                {
                    if (soapFaultNodeList.Count > 0)
                    {
                        // Only the fault's direct children are examined, matched by qualified
                        // Name, so a prefixed child such as "soap:faultcode" does not match.
                        for (System.Xml.XmlNode faultNode = soapFaultNodeList.Item(0).FirstChild; faultNode != null; faultNode = faultNode.NextSibling)
                        {
                            if (faultNode.Name == "faultcode")
                            {
                                if (faultNode.FirstChild != null)
                                {
                                    // FirstChild.InnerText takes the text of the first child node
                                    // only.
                                    jsonResponse.Add("faultcode", faultNode.FirstChild.InnerText);
                                }
                            }
                            else if (faultNode.Name == "faultstring")
                            {
                                if (faultNode.FirstChild != null)
                                {
                                    jsonResponse.Add("faultstring", faultNode.FirstChild.InnerText);
                                }
                            }
                            else if (faultNode.Name == "detail")
                            {
                                // detail keeps its inner markup as a string, not just its text.
                                jsonResponse.Add("detail", faultNode.InnerXml);
                            }
                        }
                    }
                }
            }
            catch (NullReferenceException)
            {
                // ignore - engine may not have SOAPFault
            }
            catch (XmlException)
            {
            }
            catch (IOException)
            {
                //ignore IO exception - walk away
            }
            // When no fault is found or an error was swallowed, the object is empty.
            return jsonResponse;
        }
    }
}
