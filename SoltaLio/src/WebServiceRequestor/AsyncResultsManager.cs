/*
 * Keeps a bounded first-in, first-out list of result strings keyed by request number. setResults
 * appends a result and, once 50 entries are held, drops the oldest; getResults scans the list for
 * a number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace SoltaLio.WebServiceRequestor
{
    [ComVisible(false)]
    internal class AsyncResultsManager : IResultsManager
    {
        public static int MAX_SIZE = 50;
        private List<Results> resultList = new List<Results>();

        public string getResults(int requestId)
        {
            string resultsXml = null;
            // The linear scan returns the first match, so if a number was stored twice the older
            // entry wins; an unknown number returns null.
            foreach (Results results in resultList)
            {
                if (requestId == results.getID())
                {
                    resultsXml = results.getResults();
                    break;
                }
            }
            return resultsXml;
        }

        public void setResults(int requestId, string results)
        {
            if (resultList.Count() < MAX_SIZE)
            {
                resultList.Add(new Results(requestId, results));
                return;
            }

            // With 50 entries held, index 0 is the oldest entry. It is discarded before the new
            // one is appended, so the count stays at 50.
            resultList.RemoveAt(0);
            resultList.Add(new Results(requestId, results));
        }
    }
}
