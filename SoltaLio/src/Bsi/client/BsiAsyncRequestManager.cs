/*
 * Queues deserialized requests under numeric ids and later runs them through a requestor, passing
 * each result as JSON to every registered listener. Callers take an id from getRequestId, store
 * the request with createRequest under that id, then call sendBsiRequest with the same id.
 * Requests stay in the dictionary after they are sent.
 */
namespace SoltaLio.Bsi.client
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;

    using global::SoltaLio.Bsi.core;

    using log4net;
    using Newtonsoft.Json;

    public class BsiAsyncRequestManager : IBsiRequestManager
    {
        public BsiAsyncRequestManager()
        {
        }

        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Next id to hand out; starts at 0.
        /// </summary>
        private int ID = 0;
       
        private  List<IBsiResponseListener> listeners = new List<IBsiResponseListener>();
        private static object Lock = new Object();

        /// <summary>
        /// Keyed by request id; storing the same id twice makes Dictionary.Add throw
        /// ArgumentException.
        /// </summary>
        private Dictionary<int,BsiAsyncRequest> requestList = new Dictionary<int, BsiAsyncRequest>();

        public void sendBsiRequest(IBsiRequestor bsiRequestor, int requestId)
        {
            try
            {
                log.Debug("BsiAsyncRequestManager.sendBsiRequest() enter");
               
                // An id that was never stored throws KeyNotFoundException, which the catch below
                // only logs, so no listener is notified.
                BsiAsyncRequest request = requestList[requestId];
                if (request != null) {
                    bsiRequestor.sendAsyncBsiRequest(request);
                    // The async send leaves its result inside the requestor, so it is read back
                    // right after the call.
                    BsiResponse response = bsiRequestor.getBsiResponse();
                    fireBsiResultsComplete(requestId, response, request.getLookupMethodName());
                }

                log.Debug("BsiAsyncRequestManager.sendBsiRequest() exit");
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
            }
        }

        public void addListener(IBsiResponseListener responseListener)
        {
            listeners.Add(responseListener);
        }

        public int getRequestId()
        {
            log.Debug("BsiAsyncRequestManager.getRequestId enter");
            int currentId=0;
            lock (Lock)
            {
                // Post-increment returns the old value: the first call yields 0, the next 1.
                currentId= ID++;
            }
            return currentId;
        }

        public void createRequest(string jsonRequest,string host,string port,int timeOut,string lookupMethod,int requestId)
        {
            log.Debug("BsiAsyncRequestManager.createRequest enter");

            log.Debug("BsiAsyncRequestManager.createRequest() async raw request = \n" + jsonRequest);


            try {

                // Only the exact lowercase string localhost is rewritten to the loopback address.
                if (host.Equals("localhost"))
                {
                    host = "127.0.0.1";
                }
                // Removes the first '[' and the last ']' so a one-element JSON array becomes a
                // single object and inner arrays such as a picklist's parts stay whole. The second
                // index comes from the original string and is reduced by one for the '[' already
                // removed: in "[{...}]" the ']' at index n-1 is removed at n-2.
                jsonRequest = jsonRequest.Remove(jsonRequest.IndexOf("["), 1).Remove(jsonRequest.LastIndexOf("]") -1, 1);
               
                BsiRequest request = JsonConvert.DeserializeObject<BsiRequest>(jsonRequest);
                
                BsiAsyncRequest bsiAsyncRequest = new BsiAsyncRequest(request, host, port, timeOut, requestId, lookupMethod);
                requestList.Add(requestId,bsiAsyncRequest);
            } catch (Exception ex)
            {
                log.Error(ex.Message);
            }
        }
        private void fireBsiResultsComplete(int requestId, BsiResponse bsiResponse, string lookupMethod)
        {
            // The response is serialized once per listener; with no listeners nothing is
            // serialized or logged.
            foreach (var listener in listeners)
            {
                string jsonResponse = JsonConvert.SerializeObject(bsiResponse);
                log.Debug("BsiAsyncRequestManager.fireBsiResultsComplete() async raw response = \n" + jsonResponse);

                listener.bsiRequestCompleted(requestId, jsonResponse, lookupMethod);
            }
        }
        
    }
}
