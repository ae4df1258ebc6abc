/*
 * Client contract for the two request kinds, each sent to a host and port with a timeout and
 * returning a typed response.
 */
namespace SoltaLio.Bsi.client
{
    public interface IBsiClient
    {
        core.BsiPartInquiryResponse sendPartInquiryRequest(core.BsiRequest request, string host, string port, int timeOut);
        core.BsiPicklistResponse sendPicklistRequest(core.BsiRequest request, string host, string port, int timeOut);

    }
}
