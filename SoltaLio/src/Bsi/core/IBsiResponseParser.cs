/*
 * Turns reply lines into typed responses; the part inquiry variant also takes the request so it
 * can fill fields the reply omits.
 */
using SoltaLio.Bsi.client;
using System.Collections.Generic;

namespace SoltaLio.Bsi.core
{
    public interface IBsiResponseParser
    {
        BsiPartInquiryResponse parsePartInquiryResponse(List<string> response, BsiRequest request);
        BsiPicklistResponse parsePicklistResponse(List<string> response);
    }
}
