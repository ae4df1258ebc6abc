/*
 * Carries every input either message type can need: connection fields, part-inquiry search fields,
 * picklist header fields and the list of picklist parts. The async manager fills it from JSON
 * through Json.NET, which matches the public field names, and the request builder reads it through
 * the getters. The builder also writes back through setCustomerNumber, so an instance can change
 * while a picklist message is built. Which fields are required depends on the builder method
 * chosen by requestType.
 */
namespace SoltaLio.Bsi.core
{
    using System;
    using System.Collections.Generic;

    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;

    [Serializable]
    public class BsiRequest
    {
        public BsiRequest()
        {
        }

        /// <summary>
        /// Used only for picklists; null or empty gives a picklist with no item lines.
        /// </summary>
        public List<BsiPart> parts;

        /// <summary>
        /// Required for both message types; a blank value makes the builder throw 101.
        /// </summary>
        public string hostname;

        public string manufacturer;

        /// <summary>
        /// Written to and read from JSON as the enum member name, which sendAsyncBsiRequest
        /// compares with its PARTINQUIRY and PICKLIST strings.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public BsiRequestType requestType;

        /// <summary>
        /// For picklists, null or the literal "null" is replaced by a single space during building.
        /// </summary>
        public string customerNumber;

        /// <summary>
        /// Required for both message types; a blank value throws 102.
        /// </summary>
        public string version;

        public string identifier;

        /// <summary>
        /// Optional for part inquiries, required for picklists (104).
        /// </summary>
        public string branch;

        /// <summary>
        /// Part inquiry only; it is sent directly after 's' with no space.
        /// </summary>
        public string query;

        public string userName;

        public string picklistName;

        public string picklistStatus;

        /// <summary>
        /// Required for picklists (103); each part's detail identifier is compared with it after
        /// the first space.
        /// </summary>
        public string picklistIdentifier;

        public List<BsiPart> getParts()
        {
            return this.parts;
        }

        public void setParts(List<BsiPart> parts)
        {
            this.parts = parts;
        }

        public string getManufacturer()
        {
            return this.manufacturer;
        }

        public void setManufacturer(string manufacturer)
        {
            this.manufacturer = manufacturer;
        }

        public string getHostname()
        {
            return this.hostname;
        }

        public void setHostname(string hostname)
        {
            this.hostname = hostname;
        }

        public BsiRequestType getRequestType()
        {
            return this.requestType;
        }

        public void setRequestType(BsiRequestType requestType)
        {
            this.requestType = requestType;
        }

        public string getCustomerNumber()
        {
            return this.customerNumber;
        }

        public void setCustomerNumber(string customerNumber)
        {
            this.customerNumber = customerNumber;
        }

        public string getIdentifier()
        {
            return this.identifier;
        }

        public void setIdentifier(string identifier)
        {
            this.identifier = identifier;
        }

        public string getBranch()
        {
            return this.branch;
        }

        public void setBranch(string branch)
        {
            this.branch = branch;
        }

        public string getVersion()
        {
            return this.version;
        }

        public void setVersion(string version)
        {
            this.version = version;
        }

        public string getQuery()
        {
            return this.query;
        }

        public void setQuery(string query)
        {
            this.query = query;
        }

        public string getUserName()
        {
            return this.userName;
        }

        public void setUserName(string userName)
        {
            this.userName = userName;
        }

        public string getPicklistName()
        {
            return this.picklistName;
        }

        public void setPicklistName(string picklistName)
        {
            this.picklistName = picklistName;
        }

        public string getPicklistStatus()
        {
            return this.picklistStatus;
        }

        public void setPicklistStatus(string picklistStatus)
        {
            this.picklistStatus = picklistStatus;
        }

        public string getPicklistIdentifier()
        {
            return this.picklistIdentifier;
        }

        public void setPicklistIdentifier(string picklistIdentifier)
        {
            this.picklistIdentifier = picklistIdentifier;
        }

        /// <summary>
        /// The lowercase name keeps this out of normal string conversion. parts is printed through
        /// List's own ToString, and a null list contributes empty text.
        /// </summary>
        public string toString()
        {
            return "BsiPart [hostname = " + this.hostname
                + " , manufacturer = " + this.manufacturer
                + " , customerNumber = " + this.customerNumber
                + " , version = " + this.version
                + " , identifier = " + this.identifier
                + " , picklistName = " + this.picklistName
                + " , picklistStatus = " + this.picklistStatus
                + " , branch = " + this.branch
                + " , query = " + this.query
                + " , picklistIdentifier = " + this.picklistIdentifier
                + " , parts = " + this.parts?.ToString() + "]";
        }
    }
}
