/*
 * Runs a whole request round trip. The request builder turns a BsiRequest into protocol lines, the
 * socket transport sends them and returns the reply lines, and BsiResponseParser converts those
 * into a part inquiry or picklist response. Builder and transport are created on first use and
 * kept for the client's lifetime. A null request throws ArgumentException, while transport
 * failures come back as the response's status and code.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace SoltaLio.Bsi.client
{
    /**
      *
      * The <code>LocalBsiClient</code> class sends the BSI request to the BSI
      * server running on a machine in the dealership to translate the custom
      * protocol into the DMS host protocol.
      */

    public class LocalBsiClient : IBsiClient
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private core.IBsiClientTransport bsiSocketClient;
        private core.IBsiRequestBuilder bsiRequestBuilder;

        /// <summary>
        /// Created on first call and reused, so every request from this client goes through the
        /// same transport object.
        /// </summary>
        private core.IBsiClientTransport getBsiSocketClient()
        {
            if (bsiSocketClient == null)
            {
                bsiSocketClient = new BsiSocketClient();
            }
            return bsiSocketClient;
        }

        private core.IBsiRequestBuilder getBsiRequestBuilder()
        {
            if (bsiRequestBuilder == null)
            {
                bsiRequestBuilder = new BsiRequestBuilder();
            }
            return bsiRequestBuilder;
        }

        public core.BsiPartInquiryResponse sendPartInquiryRequest(core.BsiRequest request, string host, string port, int timeOut)
        {
            log.Debug("LocalBsiClient.sendPartInquiryRequest() enter");

            List<string> bsiMessage = new List<string>();

            if (request == null)
            {
                throw new ArgumentException("Request is not valid");
            }

            // Created before the try so the catch has an object to fill; on success it is replaced
            // by the parser's result.
            core.BsiPartInquiryResponse partInquiryResp = new core.BsiPartInquiryResponse();
            try
            {
                bsiMessage = this.getBsiRequestBuilder().createPartInquiryMessage(request);
                // send throws BsiTransportException on connection or I/O failure, which skips
                // parsing and lands in the catch below.
                List<string> bsiResult = this.getBsiSocketClient().send(bsiMessage, host, port, timeOut);

                BsiResponseParser parser = new BsiResponseParser();
                partInquiryResp = parser.parsePartInquiryResponse(bsiResult, request);
            }
            catch (BsiTransportException e)
            {
                log.Error("LocalBsiClient.sendPartInquiryRequest() "
                        + "exception caught >" + e.Message + "<");
                // The returned object then carries only the status text and the numeric code as a
                // string.
                partInquiryResp.setStatus(e.Message);
                partInquiryResp.setCode(Convert.ToString(e.getStatusCode()));
            }

            return partInquiryResp;
        }

        public core.BsiPicklistResponse sendPicklistRequest(core.BsiRequest request, string host, string port, int timeOut)
        {
            log.Debug("LocalBsiClient.sendPicklistResponse() enter");

            List<String> bsiMessage = new List<String>();

            if (request == null)
            {
                throw new ArgumentException("Request is not valid");
            }

            core.BsiPicklistResponse picklistResp = new core.BsiPicklistResponse();
            try
            {
                bsiMessage = this.getBsiRequestBuilder().createPicklistMessage(request);
                List<string> bsiResult = this.getBsiSocketClient().send(bsiMessage, host, port, timeOut);

                BsiResponseParser parser = new BsiResponseParser();
                // The picklist parser needs no request because it reads only the acknowledgement
                // line.
                picklistResp = parser.parsePicklistResponse(bsiResult);
            }
            catch (BsiTransportException e)
            {
                log.Error("LocalBsiClient.sendPicklistResponse() "
                        + "exception caught >" + e.Message + "<");
                picklistResp.setStatus(e.Message);
                picklistResp.setCode(Convert.ToString(e.getStatusCode()));
            }

            return picklistResp;
        }
    }
}
