/*
 * Typed requestor contract: a synchronous send returning a BsiResponse, the last response, and an
 * asynchronous send returning an int.
 */
using log4net;

namespace SoltaLio.Bsi.core
{
    public interface IBsiRequestor
    {
        BsiResponse sendBsiRequest(BsiRequest bsiRequest, string host, string port, int timeOut);
        BsiResponse getBsiResponse();
        int sendAsyncBsiRequest(BsiAsyncRequest bsiAsyncRequest);
    }
}
