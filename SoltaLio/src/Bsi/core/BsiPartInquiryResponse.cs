/*
 * Extends BsiResponse with a version, an acknowledgement and the list of per-branch results for a
 * part inquiry. When the async manager serializes it to JSON, the inherited status and code appear
 * next to these fields.
 */
namespace SoltaLio.Bsi.core
{
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class BsiPartInquiryResponse : BsiResponse
    {
        public BsiPartInquiryResponse()
        {
        }

        public string version;

        public string acknowledge;

        /// <summary>
        /// May be null; toString adds the branches only when the list is non-null and non-empty.
        /// </summary>
        public List<BsiPartInquiryBranch> bsiPartInquiryBranches;

        public string getVersion()
        {
            return this.version;
        }

        public void setVersion(string version)
        {
            this.version = version;
        }

        public string getAcknowledge()
        {
            return this.acknowledge;
        }

        public void setAcknowledge(string acknowledge)
        {
            this.acknowledge = acknowledge;
        }

        public List<BsiPartInquiryBranch> getBsiPartInquiryBranches()
        {
            return this.bsiPartInquiryBranches;
        }

        public void setBsiPartInquiryBranches(List<BsiPartInquiryBranch> bsiPartInquiryBranches)
        {
            this.bsiPartInquiryBranches = bsiPartInquiryBranches;
        }

        public string toString()
        {
            string text = "BsiPartInquiryResponse[{version:" + this.version + ",acknowledge:" + this.acknowledge;
            if (this.bsiPartInquiryBranches != null && this.bsiPartInquiryBranches.Count > 0)
            {
                text = text + ", bsiPartInquiryBranches:" + "[" + string.Join(", ", this.bsiPartInquiryBranches.ConvertAll(b => b.toString())) + "]";
            }

            text += "}]";
            return text;
        }
    }
}
