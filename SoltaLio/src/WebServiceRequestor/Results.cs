/*
 * Pairs a request number with its result string, as stored by the results manager. Both values can
 * be replaced after construction through the setters.
 */
using System;
using System.Runtime.InteropServices;

namespace SoltaLio.WebServiceRequestor
{
    [ComVisible(false)]
    internal class Results
    {
        private int ID;
        private String results;

        public Results(int ID, string results)
        {
            this.ID = ID;
            this.results = results;
        }

        public int getID()
        {
            return ID;
        }

        public void setID(int id)
        {
            this.ID = id;
        }

        public string getResults()
        {
            return results;
        }

        public void setResults(string results)
        {
            this.results = results;
        }

    }
}
