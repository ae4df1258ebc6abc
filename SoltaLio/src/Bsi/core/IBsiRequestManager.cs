/*
 * Contract for creating a JSON request under a numeric ID, sending it through a requestor and
 * notifying registered listeners.
 */
namespace SoltaLio.Bsi.core
{
    public interface IBsiRequestManager
    {
        void sendBsiRequest(IBsiRequestor bsiRequestor, int requestId);
        void addListener(IBsiResponseListener responseListener);
        int getRequestId();
        void createRequest(string jsonRequest, string host, string port, int timeOut, string lookupMethod, int requestId);
    }
}
