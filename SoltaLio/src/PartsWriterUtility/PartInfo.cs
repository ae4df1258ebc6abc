/*
 * Holds one part's fields as strings, with a get and a set method for each. Fields start as empty
 * strings, so the getters return empty rather than null unless null is set explicitly. Only the
 * description is altered on the way in: its percent signs are replaced with the
 * FileWritingUtility.toAsciiString() marker, which GenericPartsWriter turns back into percent
 * signs after formatting.
 */
using System;
using System.Runtime.InteropServices;

namespace SoltaLio.PartsWriterUtility {
    /// <summary>
    /// the bean class to maintain part data</summary>
    [ComVisible(false)]
    public class PartInfo {
        private string description = "";
        private string partNumber = "";
        private string qty = "";
        private string partType = "";
        /// <summary>
        /// Weight and return code are only stored and returned; GenericXMLPartsFormatter does not
        /// substitute them into records.
        /// </summary>
        private string weight = "";
        private string retCode = "";

        public string getWeight() {
            return weight;

        }//getWeight

        public void setWeight(string weight) {
            this.weight = weight;

        }//setWeight

        public string getRetCode() {
            return retCode;

        }//getRetCode

        public void setRetCode(string retCode) {
            this.retCode = retCode;

        }//setRetCode
        /// <summary> Constructor
        /// </summary>
        public PartInfo() {
            //do nothing    
        }

        /// <summary> Parameterized constructor
        /// </summary>
        public PartInfo(string description, string partNumber, string qty, string partType) {

            // The description is masked here exactly as in setDescription, and a null description
            // throws from Replace. The other three fields are stored as given, so a percent sign
            // in them is not masked.
            this.description = replaceWithSpCharacter(description);
            this.partNumber = partNumber;
            this.qty = qty;
            this.partType = partType;
        }//PartInfo

        /// <summary> getPartType
        /// </summary>
        /// <returns> string returns the part type
        /// </returns>
        public String getPartType() {
            return partType;
        }//getPartType

        /// <summary> setPartType
        /// </summary>
        /// <param name="partType">the string part type to be set
        /// </param>
        public void setPartType(string partType) {
            this.partType = partType;
        }//setPartType

        /// <summary> getDescription
        /// </summary>
        /// <returns> string returns the description
        /// </returns>
        public string getDescription() {
            return description;
        }//getDescription

        /// <summary> setDescription
        /// </summary>
        /// <param name="description">the string description to be set
        /// </param>
        public void setDescription(string description) {
            // Masking on every set keeps the rule that the stored description never holds a raw
            // percent sign.
            this.description = replaceWithSpCharacter(description);
        }//setDescription

        /// <summary> getPartNumber
        /// </summary>
        /// <returns> string returns the part number
        /// </returns>
        public string getPartNumber() {
            return partNumber;
        }//getPartNumber

        /// <summary> setPartNumber
        /// </summary>
        /// <param name="partNumber">the String part number to be set
        /// </param>
        public void setPartNumber(string partNumber) {
            this.partNumber = partNumber;
        }//setPartNumber

        /// <summary> getQty
        /// </summary>
        /// <returns> string returns the Qty
        /// </returns>
        public string getQty() {
            return qty;
        }//getQty

        /// <summary> setQty
        /// </summary>
        /// <param name="qty">the string Qty to be set
        /// </param>
        public void setQty(string qty) {
            this.qty = qty;
        }//setQty    

        /// <summary> This method replaces '% sign with the ascii value</summary>
        /// <param name="message">The string Message. 
        /// </param>
        /// <returns>Returns string value
        /// </returns>
        private string replaceWithSpCharacter(string message) {
            // Every percent sign is replaced, not only the first.
            return message.Replace(Constants.PERCENT, FileWritingUtility.toAsciiString());
        }//replaceWithSpCharacter
    }
}
