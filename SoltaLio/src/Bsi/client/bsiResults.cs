/*
 * Holds a numeric request ID paired with its result text, exposed through plain getters and
 * setters with no validation. Both values come from the constructor and can be replaced
 * afterwards.
 */
namespace SoltaLio.Bsi.client
{
    public class BsiResults
    {
        private int ID;
        private string results;

        public BsiResults(int ID, string results)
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
            ID = id;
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
