/*
 * Turns a BsiRequest into protocol lines, sends them through a transport and parses the reply into
 * a typed response, for both direct and queued callers. Both send methods follow the same path:
 * they get the transport and builder (creating them on first use), pick the builder method by
 * request type, call send with the host, port and timeout, then pick the matching parser method.
 * The parsed result is kept in the bsiResponse field, so the async path is read back with
 * getBsiResponse after sendAsyncBsiRequest returns. A BsiTransportException from building or
 * sending becomes a plain BsiResponse carrying the exception's message and status code.
 */
namespace SoltaLio.Bsi.client
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;

    using global::SoltaLio.Bsi.core;

    using log4net;

    /// <summary>
    /// One instance holds one transport, one builder and the last response, so every send on the
    /// same instance writes the same response field.
    /// </summary>
    public class BsiRequestor : IBsiRequestor
    {
        public BsiRequestor()
        {
        }

        /// <summary>
        /// Compared against the enum value's name in sendAsyncBsiRequest, so they must spell the
        /// BsiRequestType member names exactly or neither branch is taken.
        /// </summary>
        private static string PARTINQUIRY_REQUEST="PARTINQUIRY";
        private static string PICKLIST_REQUEST="PICKLIST";

        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        protected Dictionary<string, string> bsiExcMessages = IBsiRequestBuilder.bsiMessages;

        /// <summary>
        /// Null until registered or first used; getBsiSocketClient then creates a BsiSocketClient
        /// and keeps it for later sends.
        /// </summary>
        private IBsiClientTransport bsiSocketClient = null;

        /// <summary>
        /// Holds the result of the most recent send, success or failure, and is what getBsiResponse
        /// returns.
        /// </summary>
        private BsiResponse bsiResponse;

        private IBsiRequestBuilder bsiRequestBuilder;

        /// <summary>
        /// Register a socket client to be using in this manager class.
        /// </summary>
        ///
        /// <param name="client">The client to be registered</param>
        public void registerBsiSocketClient(IBsiClientTransport client)
        {
            // Takes effect for the next send; a client registered before the first send stops
            // getBsiSocketClient from ever creating its default.
            this.bsiSocketClient = client;
        }

        /// <summary>
        /// Retrieve the current IBsiClientTransport object.  If not registered previously, a new
        /// BsiSocketClient will be instantiated and returned.
        /// </summary>
        ///
        /// <returns>The current IBsiClientTransport</returns>
        private IBsiClientTransport getBsiSocketClient()
        {
            if (this.bsiSocketClient == null)
            {
                this.bsiSocketClient = new BsiSocketClient();
            }

            return this.bsiSocketClient;
        }

        /// <summary>
        /// Creates the builder once and reuses it for every later request on this instance.
        /// </summary>
        private IBsiRequestBuilder getBsiRequestBuilder()
        {
            if (this.bsiRequestBuilder == null)
            {
                this.bsiRequestBuilder = new BsiRequestBuilder();
            }

            return this.bsiRequestBuilder;
        }

        /// <summary>
        /// Synchronous path that returns the parsed response. Only BsiTransportException is caught:
        /// a picklist request without a branch throws code 104 in the builder before send is
        /// reached, and the returned response carries that exception's message as status.
        /// </summary>
        public BsiResponse sendBsiRequest(BsiRequest bsiRequest, string host, string port,int timeOut)
        {
            log.Debug("BsiRequestor.sendBsiRequest() enter");
            log.Debug("BsiRequestor.sendBsiRequest() + picklist name :: " + bsiRequest.getPicklistName());

            this.bsiSocketClient = this.getBsiSocketClient();
            this.bsiRequestBuilder = this.getBsiRequestBuilder();
            BsiRequestType requestType = bsiRequest.getRequestType();

            try
            {
                List<string> reqMessage = new List<string>();
                // A request type matching neither branch leaves the message as an empty list,
                // which is still passed to send.
                if (bsiRequest.getRequestType().Equals(BsiRequestType.PARTINQUIRY))
                {
                    reqMessage = this.bsiRequestBuilder.createPartInquiryMessage(bsiRequest);
                }
                else if (bsiRequest.getRequestType().Equals(BsiRequestType.PICKLIST))
                {
                    reqMessage = this.bsiRequestBuilder.createPicklistMessage(bsiRequest);
                }
                
                log.Debug("BsiRequestor.sendBsiRequest() + reqMessage is :: "+reqMessage.ToString());

                // The reply comes back as a list of lines and goes straight to the parser.
                List<string> responseList = this.bsiSocketClient.send(reqMessage, host, port, timeOut);
                                
                BsiResponseParser parser = new BsiResponseParser();
                if (bsiRequest.getRequestType().Equals(BsiRequestType.PARTINQUIRY))
                {
                    this.bsiResponse = new BsiPartInquiryResponse();
                    // Part-inquiry parsing also receives the original request; the picklist parser
                    // gets only the reply lines.
                    this.bsiResponse = parser.parsePartInquiryResponse(responseList,bsiRequest);
                }
                else if (bsiRequest.getRequestType().Equals(BsiRequestType.PICKLIST))
                {
                    this.bsiResponse = new BsiPicklistResponse();
                    this.bsiResponse = parser.parsePicklistResponse(responseList);
                }

                setBsiResponse(bsiResponse);
            }
            catch (BsiTransportException bt)
            {
                log.Error("BsiRequestor.sendBsiRequest() exception caught >> "+bt.Message);
                // Replaces any earlier result, so after a failure the field never still holds the
                // previous call's success.
                this.bsiResponse = new BsiResponse();
                this.bsiResponse.setStatus(bt.Message);
                // The numeric status code is stored as its decimal string to fit the string code
                // in BsiResponse.
                this.bsiResponse.setCode(Convert.ToString(bt.getStatusCode()));
                setBsiResponse(bsiResponse);
            }

            log.Debug("BsiRequestor.sendBsiRequest() exit");
            return this.bsiResponse;
        }

        public BsiResponse getBsiResponse()
        {
            return this.bsiResponse;
        }

        public void setBsiResponse(BsiResponse bsiResponse)
        {
            this.bsiResponse = bsiResponse;
        }

        /// <summary>
        /// Same flow as sendBsiRequest, but host, port and timeout come from the queued request and
        /// the type is matched by enum name. It always returns 1; the result is only reachable
        /// through getBsiResponse, so it must be read before another send on this instance
        /// overwrites it.
        /// </summary>
        public int sendAsyncBsiRequest(BsiAsyncRequest bsiAsyncRequest)
        {
            log.Debug("BsiRequestor.sendAsyncBsiRequest() enter");

            this.bsiSocketClient = this.getBsiSocketClient();
            this.bsiRequestBuilder = this.getBsiRequestBuilder();
            BsiRequest request = bsiAsyncRequest.getBsiRequest();
            BsiRequestType requestType = request.getRequestType();

            try
            {
                List<string> reqMessage = new List<string>();
                if (request.getRequestType().ToString().Equals(PARTINQUIRY_REQUEST))
                {
                    reqMessage = this.bsiRequestBuilder.createPartInquiryMessage(request);
                }
                else if (request.getRequestType().ToString().Equals(PICKLIST_REQUEST))
                {
                    reqMessage = this.bsiRequestBuilder.createPicklistMessage(request);
                }

                List<string> responseList = this.bsiSocketClient.send(reqMessage, bsiAsyncRequest.getHost(), bsiAsyncRequest.getPort(), bsiAsyncRequest.getTimeOut());

                BsiResponseParser parser = new BsiResponseParser();
                if (request.getRequestType().ToString().Equals(PARTINQUIRY_REQUEST))
                {
                    this.bsiResponse = new BsiPartInquiryResponse();
                    this.bsiResponse = parser.parsePartInquiryResponse(responseList, request);
                }
                else if (request.getRequestType().ToString().Equals(PICKLIST_REQUEST))
                {
                    this.bsiResponse = new BsiPicklistResponse();
                    this.bsiResponse = parser.parsePicklistResponse(responseList);
                }

                setBsiResponse(bsiResponse);
            }
            catch (BsiTransportException bt)
            {
                log.Error("BsiRequestor.sendAsyncBsiRequest() exception caught >> " + bt.Message);
                this.bsiResponse = new BsiResponse();
                this.bsiResponse.setStatus(bt.Message);
                this.bsiResponse.setCode(Convert.ToString(bt.getStatusCode()));
                setBsiResponse(bsiResponse);
            }

            log.Debug("BsiRequestor.sendAsyncBsiRequest() exit");
            return 1;
        }
    }
}
