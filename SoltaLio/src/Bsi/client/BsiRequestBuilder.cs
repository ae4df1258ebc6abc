/*
 * Validates a BsiRequest and renders it as the ordered text lines of a part-inquiry or picklist
 * message, each a short tag followed by a value. Required fields are checked first; a missing one
 * throws BsiTransportException with its numeric code and the matching key from the shared message
 * table, and no list is returned. Optional fields produce a line only when non-null, so an empty
 * string still yields a tag with an empty value.
 */
namespace SoltaLio.Bsi.client
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;

    using global::SoltaLio.Bsi.core;

    using log4net;

    public class BsiRequestBuilder : IBsiRequestBuilder
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Refers to the shared static table, so lookups here see the same entries as every other
        /// holder of it.
        /// </summary>
        protected Dictionary<string, string> bsiExcMessages = IBsiRequestBuilder.bsiMessages;

        /// <summary>
        /// Single space substituted for a missing or literal "null" customer number or item
        /// manufacturer, so those lines still carry a value.
        /// </summary>
        private string SPACE = " ";

        /// <summary>
        /// Builds a part inquiry message that is consumable by IPS
        /// </summary>
        ///
        /// <param name="request">The BsiRequest object from which to build the message</param>
        /// <returns>The PartInquiry message as a list of lines.  If the parameter request is null, this method will return an empty list</returns>
        public override List<string> createPartInquiryMessage(BsiRequest request)
        {
            log.Debug("BsiRequestBuilder.createPartInquiryMessage() enter");

            List<String> messageList = new List<string>();
            if (request == null)
            {
                return messageList;
            }

            // Blank-only values count as missing because of Trim; the checks run in order, so a
            // request missing both hostname and version reports only 101.
            if (request.getHostname() == null || request.getHostname().Trim().Equals(""))
            {
                log.Debug(this.bsiExcMessages["101"]);
                throw new BsiTransportException(101, this.bsiExcMessages["101"]);
            }
            else if (request.getVersion() == null || request.getVersion().Trim().Equals(""))
            {
                log.Debug(this.bsiExcMessages["102"]);
                throw new BsiTransportException(102, this.bsiExcMessages["102"]);
            }
            else
            {
                // After the validation above these checks always pass, so the hostname and version
                // lines always come first.
                if (request.getHostname() != null)
                {
                    messageList.Add("$H " + request.getHostname());
                }

                if (request.getVersion() != null)
                {
                    messageList.Add("$V " + request.getVersion());
                }

                if (request.getCustomerNumber() != null)
                {
                    messageList.Add("$C " + request.getCustomerNumber());
                }

                if (request.getBranch() != null)
                {
                    messageList.Add("$B " + request.getBranch());
                }

                if (request.getManufacturer() != null)
                {
                    messageList.Add("SE " + request.getManufacturer());
                }

                if (request.getIdentifier() != null)
                {
                    messageList.Add("sI " + request.getIdentifier());
                }

                if (request.getUserName() != null)
                {
                    messageList.Add("$U " + request.getUserName());
                }

                // The query follows 's' with no space. Example: hostname h1, version 3, query ABC
                // and nothing else gives "$H h1", "$V 3", "sABC", "QUIT", "QUIT".
                if (request.getQuery() != null)
                {
                    messageList.Add("s" + request.getQuery());
                }

                // A part inquiry always ends with two QUIT lines, even when no optional field was
                // set.
                messageList.Add("QUIT");
                messageList.Add("QUIT");
            }

            return messageList;
        }

        /// <summary>
        /// Builds a picklist message that is consumable by IPS
        /// </summary>
        ///
        /// <param name="request">The BsiRequest object from which to build the message</param>
        /// <returns>The Picklist message as a list of lines.  If the parameter request is null, this method will return an empty list</returns>
        public override List<string> createPicklistMessage(BsiRequest request)
        {
            log.Debug("BsiRequestBuilder.createPicklistMessage() enter");

            int itemCount = 0;
            List<String> messageList = new List<string>();
            if (request == null)
            {
                return messageList;
            }

            // Picklists also require a picklist identifier (103) and a branch (104).
            if (request.getHostname() == null || request.getHostname().Trim().Equals(""))
            {
                log.Debug(this.bsiExcMessages["101"]);
                throw new BsiTransportException(101, this.bsiExcMessages["101"]);
            }
            else if (request.getVersion() == null || request.getVersion().Trim().Equals(""))
            {
                log.Debug(this.bsiExcMessages["102"]);
                throw new BsiTransportException(102, this.bsiExcMessages["102"]);
            }
            else if (request.getPicklistIdentifier() == null || request.getPicklistIdentifier().Trim().Equals(""))
            {
                log.Debug(this.bsiExcMessages["103"]);
                throw new BsiTransportException(103, this.bsiExcMessages["103"]);
            }
            else if (request.getBranch() == null || request.getBranch().Trim().Equals(""))
            {
                log.Debug(this.bsiExcMessages["104"]);
                throw new BsiTransportException(104, this.bsiExcMessages["104"]);
            }
            else
            {
                messageList.Add("$H " + request.getHostname());
                messageList.Add("$V " + request.getVersion());

                if (request.getUserName() != null)
                {
                    messageList.Add("$U " + request.getUserName());
                }

                // A null or literal "null" customer number, in any case, is replaced by a space
                // and written back into the request, so the caller's object is changed too.
                if (request.getCustomerNumber() == null || request.getCustomerNumber().Equals("null", StringComparison.CurrentCultureIgnoreCase))
                {
                    request.setCustomerNumber(SPACE);
                    messageList.Add("$C " + request.getCustomerNumber());
                }
                else
                {
                    messageList.Add("$C " + request.getCustomerNumber());
                }

                messageList.Add("$B " + request.getBranch());
                messageList.Add("HI " + request.getPicklistIdentifier());

                if (request.getPicklistStatus() != null)
                {
                    messageList.Add("hS " + request.getPicklistStatus());
                }

                if (request.getPicklistName() != null)
                {
                    messageList.Add("hN " + request.getPicklistName());
                }

                // A null or empty parts list yields no item lines, leaving just the header lines,
                // DONE and QUIT.
                if (request.getParts() != null && request.getParts().Count > 0)
                {
                    foreach (BsiPart p in request.getParts())
                    {
                        // 1-based position used in error text: if the third part has no item
                        // number the exception has code 107 and text starting "Item 3 : ".
                        itemCount++;
                        // Parts are checked and written one at a time, but any throw abandons the
                        // list being built, so the caller never receives a partial message.
                        if (p.getPicklistDetailIdentifier() == null || p.getPicklistDetailIdentifier().Trim().Equals(""))
                        {
                            log.Debug("Item " + itemCount.ToString() + " : " + this.bsiExcMessages["105"]);
                            throw new BsiTransportException(105, "Item " + itemCount.ToString() + " : " + this.bsiExcMessages["105"]);
                        }
                        else if (!p.getPicklistDetailIdentifier().Substring(p.getPicklistDetailIdentifier().IndexOf(" ") + 1).Equals(request.getPicklistIdentifier().Substring(request.getPicklistIdentifier().IndexOf(" ") + 1)))
                        {
                            // Reached when the text after the first space in the detail identifier
                            // differs from the text after the first space in the picklist
                            // identifier. Picklist "1 P100" and detail "10 P100" both compare
                            // "P100" and pass; detail "02 P200" fails with 106. Without a space
                            // the whole string is compared.
                            log.Debug("Item " + itemCount.ToString() + " : " + this.bsiExcMessages["106"]);
                            throw new BsiTransportException(106, "Item " + itemCount.ToString() + " : " + this.bsiExcMessages["106"]);
                        }
                        else if (p.getItemNumber() == null || p.getItemNumber().Trim().Equals(""))
                        {
                            log.Debug("Item " + itemCount.ToString() + " : " + this.bsiExcMessages["107"]);
                            throw new BsiTransportException(107, "Item " + itemCount.ToString() + " : " + this.bsiExcMessages["107"]);
                        }
                        else if (p.getQty() == null || p.getQty().Trim().Equals(""))
                        {
                            log.Debug("Item " + itemCount.ToString() + " : " + this.bsiExcMessages["108"]);
                            throw new BsiTransportException(108, "Item " + itemCount.ToString() + " : " + this.bsiExcMessages["108"]);
                        }
                        else if (p.getItemManufacturer() == null || p.getItemManufacturer().Equals("null", StringComparison.CurrentCultureIgnoreCase))
                        {
                            // The manufacturer is the only optional per-part field; null or
                            // literal "null" becomes a single space.
                            p.setItemManufacturer(SPACE);
                        }

                        // Checked outside the else-if chain above, after the manufacturer
                        // substitution.
                        if (p.getPartNumber() == null || p.getPartNumber().Trim().Equals(""))
                        {
                            log.Debug("Item " + itemCount.ToString() + " : " + this.bsiExcMessages["110"]);
                            throw new BsiTransportException(110, "Item " + itemCount.ToString() + " : " + this.bsiExcMessages["110"]);
                        }
                        // Each part becomes five lines in fixed order: DH detail identifier, dI
                        // item number, dQ quantity, dM manufacturer, dP part number.
                        messageList.Add("DH " + p.getPicklistDetailIdentifier());
                        messageList.Add("dI " + p.getItemNumber());
                        messageList.Add("dQ " + p.getQty());
                        messageList.Add("dM " + p.getItemManufacturer());
                        messageList.Add("dP " + p.getPartNumber());
                    }
                }

                // Picklists end with DONE and a single QUIT, unlike the two QUIT lines of a part
                // inquiry.
                messageList.Add("DONE");
                messageList.Add("QUIT");
            }

            return messageList;
        }
    }
}
