/*
 * Describes one picklist line item as strings; the request builder validates each field and emits
 * one protocol line per field. The fields are public, so Json.NET fills them by name when the
 * async manager deserializes a request, which makes these names part of the incoming JSON format.
 */
namespace SoltaLio.Bsi.core
{
    public class BsiPart
    {
        public BsiPart()
        {
        }

        /// <summary>
        /// Must share its text after the first space with the request's picklist identifier, or the
        /// builder throws 106.
        /// </summary>
        public string picklistDetailIdentifier;

        public string itemNumber;

        /// <summary>
        /// Optional: null or literal "null" is replaced by a single space when the picklist message
        /// is built.
        /// </summary>
        public string itemManufacturer;

        public string partNumber;

        /// <summary>
        /// A string; the builder only checks that it is non-blank, never that it is numeric.
        /// </summary>
        public string qty;

        public string getPicklistDetailIdentifier()
        {
            return this.picklistDetailIdentifier;
        }

        public void setPicklistDetailIdentifier(string picklistDetailIdentifier)
        {
            this.picklistDetailIdentifier = picklistDetailIdentifier;
        }

        public string getItemNumber()
        {
            return this.itemNumber;
        }

        public void setItemNumber(string itemNumber)
        {
            this.itemNumber = itemNumber;
        }

        public string getItemManufacturer()
        {
            return this.itemManufacturer;
        }

        public void setItemManufacturer(string itemManufacturer)
        {
            this.itemManufacturer = itemManufacturer;
        }

        public string getPartNumber()
        {
            return this.partNumber;
        }

        public void setPartNumber(string partNumber)
        {
            this.partNumber = partNumber;
        }

        public string getQty()
        {
            return this.qty;
        }

        public void setQty(string qty)
        {
            this.qty = qty;
        }

        private string toString()
        {
            return "BsiPart [picklistDetailIdentifier = " + this.picklistDetailIdentifier
                + " , itemNumber = " + this.itemNumber
                + " , itemManufacturer = " + this.itemManufacturer
                + " , partNumber = " + this.partNumber
                + " , qty = " + this.qty + "]";
        }
    }
}
