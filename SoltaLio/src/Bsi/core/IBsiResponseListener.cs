/*
 * Callback receiving a finished request's ID, JSON reply and lookup method name.
 */
namespace SoltaLio.Bsi.core
{
    public interface IBsiResponseListener
    {
        void bsiRequestCompleted(int requestId, string jsonResponse, string lookupMethodName);
    }
}
