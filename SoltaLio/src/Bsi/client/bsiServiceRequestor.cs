/*
 * Bridges a JSON-string interface to the typed requestor. sendBsiRequest maps the host, strips one
 * pair of square brackets from the JSON and deserializes it into a BsiRequest. It sends that
 * through a lazily created BsiRequestor and serializes the reply back to JSON with null fields
 * left out. The result is kept in jsonResponse so that getBsiResponse can return it later, and
 * setBsiResponse overwrites it.
 */
using log4net;
using Newtonsoft.Json;
using System;
using System.Reflection;

namespace SoltaLio.Bsi.client
{
    public class BsiServiceRequestor : core.IBsiServiceRequestor
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private core.IBsiRequestor bsiRequestor;
        private core.BsiResponse bsiResponse;
        private String jsonResponse;

        /// <summary>
        /// Created on first use and reused by every later call on this instance.
        /// </summary>
        private core.IBsiRequestor getBsiRequestor() {
              if (bsiRequestor == null) {
                  bsiRequestor = new BsiRequestor();
              }
              return bsiRequestor;
        }

        public String sendBsiRequest(string jsonRequest, string host, string port, int timeOut) {
		    if (host.Equals("localhost", StringComparison.InvariantCultureIgnoreCase)) {
                    host = "127.0.0.1";
            }
		
            // Removes the first "[" and the last "]", so the one-element array becomes its object
            // and inner arrays such as a picklist's parts stay whole. The second index is taken
            // from the original string, and the -1 accounts for the "[" already removed ahead of it.
            jsonRequest = jsonRequest.Remove(jsonRequest.IndexOf("["), 1).Remove(jsonRequest.LastIndexOf("]") - 1, 1);

            log.Debug("BsiServiceRequestor.sendBsiRequest() enter ");
            log.Debug("BsiServiceRequestor.sendBsiRequest() raw request = \n" + jsonRequest);
            try
            {
                core.BsiRequest bsiRequest = JsonConvert.DeserializeObject<core.BsiRequest>(jsonRequest);

                bsiResponse = this.getBsiRequestor().sendBsiRequest(bsiRequest, host, port, timeOut);
                jsonResponse = JsonConvert.SerializeObject(bsiResponse, Formatting.None,
                     new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });

		    } catch (Exception e) {
			    jsonResponse = e.Message;
                log.Error(jsonResponse);
		    }
		
		    log.Debug("BsiServiceRequestor.sendBsiRequest() raw response = \n" + jsonResponse);
            log.Debug("BsiServiceRequestor.sendBsiRequest() exit ");
		    return jsonResponse;
	    }

	    public string getBsiResponse() {
		    return jsonResponse;
	    }

        public int sendAsyncBsiRequest(string jsonRequest, string host, string port, int timeOut, string lookupMethod)
        {
		    return 0;
	    }

        public void setBsiResponse(string bsiResponse)
        {
		    jsonResponse = bsiResponse;
	    }
    }
}
