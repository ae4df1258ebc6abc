/*
 * Implements the completion callback with an empty body, so notifications sent to it are ignored.
 */
namespace SoltaLio.Bsi.client
{
    using global::SoltaLio.Bsi.core;

    public class BsiAsyncResponseListener : IBsiResponseListener
    {
        public BsiAsyncResponseListener()
        {
        }

        public void bsiRequestCompleted(int requestId,string jsonResponse,string lookupMethodName)
        {
        }
    }
}
