/*
 * Extends the base response with a single acknowledgement string for picklist replies; status and
 * code keep the base defaults unless set.
 */
namespace SoltaLio.Bsi.core
{
    using System;

    [Serializable]
    public class BsiPicklistResponse : BsiResponse
    {
        public BsiPicklistResponse()
        {
        }

        public string acknowledge;

        public string getAcknowledge()
        {
            return this.acknowledge;
        }

        public void setAcknowledge(string acknowledge)
        {
            this.acknowledge = acknowledge;
        }

        public string toString()
        {
            return "BsiPicklistResponse[{acknowledge:" + this.acknowledge + "}]";
        }
    }
}
