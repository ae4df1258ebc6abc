/*
 * Stores and retrieves web request result text keyed by request ID.
 */
namespace SoltaLio.WebServiceRequestor
{
    public interface IResultsManager
    {
        string getResults(int requestId);
        void setResults(int requestId, string results);
    }
}
