/*
 * Keeps up to MAX_SIZE request results as JSON strings in arrival order and looks them up by
 * request id.
 */
namespace SoltaLio.Bsi.client
{
    using System.Collections.Generic;

    using global::SoltaLio.Bsi.core;

    public class BsiAsyncResultsManager : IBsiResultsManager
    {
        public BsiAsyncResultsManager()
        {
        }

        public static int MAX_SIZE = 50;

        private List<BsiResults> resultList = new List<BsiResults>();

        /// <summary>
        /// Returns the first stored match, so with a repeated id the older result wins; an unknown
        /// id gives null.
        /// </summary>
        public string getBsiResults(int requestId)
        {
            string jsonString=null;
            foreach (BsiResults r in resultList)
            {
                if (requestId == r.getID())
                {
                    jsonString = r.getResults();
                    break;
                }
            }
            return jsonString;
        }

        public void setBsiResults(int requestId, string results)
        {
            if (resultList.Count < MAX_SIZE)
            {
                resultList.Add(new BsiResults(requestId, results));
            }
            else
            {
                // At capacity the entry at index 0, the oldest, is dropped first, so the 51st
                // result evicts the first.
                resultList.RemoveAt(0);
                resultList.Add(new BsiResults(requestId, results));
            }
        }
    }
}
