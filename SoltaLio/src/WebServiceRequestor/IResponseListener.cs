/*
 * Callback receiving a finished web request's ID and XML response.
 */
namespace SoltaLio.WebServiceRequestor
{
    public interface IResponseListener
    {
        void requestCompleted(int requestId, string xmlResponse);
    }
}
