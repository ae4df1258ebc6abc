/*
 * String form of the typed requestor: requests and replies travel as JSON strings, and the
 * asynchronous send returns an int.
 */
namespace SoltaLio.Bsi.core
{
    public interface IBsiServiceRequestor
    {

        string sendBsiRequest(string jsonRequest, string host, string port, int timeOut);
        string getBsiResponse();
        int sendAsyncBsiRequest(string jsonRequest, string host, string port, int timeOut, string lookupMethod);
    }
}
