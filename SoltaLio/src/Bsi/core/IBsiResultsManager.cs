/*
 * Stores and retrieves result text keyed by request ID.
 */
namespace SoltaLio.Bsi.core
{
    public interface IBsiResultsManager
    {

        string getBsiResults(int requestId);
        void setBsiResults(int requestId, string results);
    }
}
