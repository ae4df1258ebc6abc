/*
 * Queues web-service calls under integer request numbers and later runs each one through a
 * supplied requestor. createRequest stores the call parameters and returns a number. sendRequest
 * removes that entry, performs the call, reads the requestor's stored JSON result and passes it to
 * every registered listener. The counter and the pending-request dictionary are the shared state
 * between the two steps, so createRequest must run before sendRequest for the same number.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace SoltaLio.WebServiceRequestor
{
    [ComVisible(false)]
    internal class AsyncRequestManager : IRequestManager
    {
        /// <summary>
        /// Static lock object shared by all instances; it guards the counter and the dictionary
        /// insert in both createRequest overloads, and the lookup and removal in sendRequest.
        /// </summary>
        private static readonly object requestLock = new object();
        /// <summary>
        /// Next request number; it starts at 0, so the first call gets 0, the next 1, and so on.
        /// </summary>
        private int ID = 0;
        private List<IResponseListener> listeners = new List<IResponseListener>();
        private Dictionary<long, AsyncRequest> requestList = new Dictionary<long, AsyncRequest>();

        public int createRequest(String method, String url, String xmlRequest, String httpHeaders)
        {
            int requestId;
            lock (requestLock)
            {//Locking the ID to get the unique ID
                // Post-increment returns the old value: with ID at 3, this request gets 3 and ID
                // becomes 4.
                requestId = ID++;
                AsyncRequest request = new AsyncRequest(method, url, xmlRequest, httpHeaders, requestId);
                requestList.Add(requestId, request);
            }//Sync block end
            return requestId;
        }

        public int createRequest(String method, String url, String xmlRequest, String httpHeaders, int readTimeOut, int connectTimeOut)
        {
            int requestId;
            lock (requestLock)
            {//Locking the ID to get the unique ID
                requestId = ID++;
                AsyncRequest request = new AsyncRequest(method, url, xmlRequest, httpHeaders, requestId, readTimeOut, connectTimeOut);
                requestList.Add(requestId, request);
            }//Sync block end
            return requestId;
        }


        public void sendRequest(IWebServiceRequestor webServiceRequestor, int requestId)
        {
            AsyncRequest asyncRequest = null;
            lock (requestLock)
            {
            // An unknown or already-sent number leaves asyncRequest null, so nothing is sent and
            // no listener is told.
            requestList.TryGetValue(requestId, out asyncRequest);
            // Removing the entry before sending means each number is sent at most once.
            requestList.Remove(requestId);
            }
            if (asyncRequest != null)
            {
                webServiceRequestor.sendAsyncRequest(asyncRequest.method, asyncRequest.url, asyncRequest.xmlRequest,
                        asyncRequest.httpHeaders, asyncRequest.readTimeOut, asyncRequest.connectTimeOut);

                // getXmlResponse returns what the requestor stored last, so listeners receive the
                // result of the call that just finished.
                fireResultsComplete(requestId, webServiceRequestor.getXmlResponse());
            }
        }

        private void fireResultsComplete(int requestId, String xmlResponse)
        {
            // Listeners are called in the order they were added, on the thread that called
            // sendRequest.
            foreach (IResponseListener responseListener in listeners)
            {
                responseListener.requestCompleted(requestId, xmlResponse);
            }
        }

        public void addListener(IResponseListener responseListener)
        {
            listeners.Add(responseListener);
        }
    }
}
