/*
 * Holds one branch's row of part-inquiry data as strings, with a getter and setter per field and a
 * toString that lists every field. Instances sit in BsiPartInquiryResponse's branch list. When the
 * async manager serializes a response with Json.NET, the public field names here become the JSON
 * keys listeners receive, so renaming a field changes that output.
 */
namespace SoltaLio.Bsi.core
{
    public class BsiPartInquiryBranch
    {
        public BsiPartInquiryBranch()
        {
        }

        public string branch;

        public string manufacturer;

        public string identifier;

        public string binLocation;

        /// <summary>
        /// Prices are kept as text, so no number parsing, rounding or currency handling happens in
        /// this class; readers get exactly the stored string.
        /// </summary>
        public string dealerPrice;

        /// <summary>
        /// Quantities are strings like the prices; no numeric conversion or range check is done
        /// here.
        /// </summary>
        public string qtyOnHand;

        public string partDescription;

        public string retailPrice;

        public string customerPrice;

        public string qtyOnOrder;

        public string partComment;

        public string unitOfMeasure;

        /// <summary>
        /// The getters and setters read and write the public fields directly, so direct field
        /// access and accessor calls always see the same value.
        /// </summary>
        public string getBranch()
        {
            return this.branch;
        }

        public void setBranch(string branch)
        {
            this.branch = branch;
        }

        public string getManufacturer()
        {
            return this.manufacturer;
        }

        public void setManufacturer(string manufacturer)
        {
            this.manufacturer = manufacturer;
        }

        public string getIdentifier()
        {
            return this.identifier;
        }

        public void setIdentifier(string identifier)
        {
            this.identifier = identifier;
        }

        public string getBinLocation()
        {
            return this.binLocation;
        }

        public void setBinLocation(string binLocation)
        {
            this.binLocation = binLocation;
        }

        public string getPartDescription()
        {
            return this.partDescription;
        }

        public void setPartDescription(string partDescription)
        {
            this.partDescription = partDescription;
        }

        public string getDealerPrice()
        {
            return this.dealerPrice;
        }

        public void setDealerPrice(string dealerPrice)
        {
            this.dealerPrice = dealerPrice;
        }

        public string getQtyOnHand()
        {
            return this.qtyOnHand;
        }

        public void setQtyOnHand(string qtyOnHand)
        {
            this.qtyOnHand = qtyOnHand;
        }

        public string getRetailPrice()
        {
            return this.retailPrice;
        }

        public void setRetailPrice(string retailPrice)
        {
            this.retailPrice = retailPrice;
        }

        public string getCustomerPrice()
        {
            return this.customerPrice;
        }

        public void setCustomerPrice(string customerPrice)
        {
            this.customerPrice = customerPrice;
        }

        public string getQtyOnOrder()
        {
            return this.qtyOnOrder;
        }

        public void setQtyOnOrder(string qtyOnOrder)
        {
            this.qtyOnOrder = qtyOnOrder;
        }

        public string getPartComment()
        {
            return this.partComment;
        }

        public void setPartComment(string partComment)
        {
            this.partComment = partComment;
        }

        public string getUnitOfMeasure()
        {
            return this.unitOfMeasure;
        }

        public void setUnitOfMeasure(string unitOfMeasure)
        {
            this.unitOfMeasure = unitOfMeasure;
        }

        /// <summary>
        /// The lowercase name means this does not override Object.ToString, so string conversion
        /// and concatenation never call it; it runs only when called by name. unitOfMeasure is
        /// printed before partComment, unlike the field order.
        /// </summary>
        public string toString()
        {
            return "BsiPartInquiryBranch [branch = " + this.branch
                + " , manufacturer = " + this.manufacturer
                + " , identifier = " + this.identifier
                + " , binLocation = " + this.binLocation
                + " , dealerPrice = " + this.dealerPrice
                + " , qtyOnHand = " + this.qtyOnHand
                + " , partDescription = " + this.partDescription
                + " , retailPrice = " + this.retailPrice
                + " , customerPrice = " + this.customerPrice
                + " , qtyOnOrder = " + this.qtyOnOrder
                + " , unitOfMeasure = " + this.unitOfMeasure
                + " , partComment = " + this.partComment + "]";
        }
    }
}
