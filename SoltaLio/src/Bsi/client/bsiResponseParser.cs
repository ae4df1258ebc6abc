/*
 * Turns the raw text lines returned by the bridge server into response objects.
 * parsePartInquiryResponse first records the "$V" version line and the "QUIT" acknowledgement. A
 * reply of two lines or fewer is treated as a part not on file (code 201). Otherwise it counts
 * "$B" branch headers and passes the lines to parseBranchResponse, which cuts the list into one
 * slice per branch and maps each two-letter line prefix onto a branch field. parsePicklistResponse
 * only records the acknowledgement, and BsiTransportException failures are caught and copied into
 * the response's status and code instead of being thrown.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace SoltaLio.Bsi.client
{
    public class BsiResponseParser : core.IBsiResponseParser
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Separates a line's tag from its value, which is everything after the first space, so "SB
        /// A12" yields "A12". A line with no space gives IndexOf -1, and +1 makes the value the
        /// whole line.
        /// </summary>
        private static String SPACE = " ";
        /// <summary>
        /// Status texts keyed by numeric code strings such as "118" and "201", shared with the
        /// request builder. The indexer throws KeyNotFoundException if a code is not present.
        /// </summary>
        protected Dictionary<string, string> bsiExcMessages = core.IBsiRequestBuilder.bsiMessages;

        public global::SoltaLio.Bsi.core.BsiPartInquiryResponse parsePartInquiryResponse(System.Collections.Generic.List<string> response, core.BsiRequest request)
        {
            core.BsiPartInquiryResponse partInquiryResp = new core.BsiPartInquiryResponse();

            try
            {
                // A null or empty list becomes code 118 through the catch below, so the caller
                // gets a response object carrying that status rather than an exception.
                if (response == null || response.Count == 0)
                {
                    log.Error("No information is available. Response received is null or empty.");
                    throw new BsiTransportException(118, bsiExcMessages["118"]);
                }

                // Version and acknowledgement are captured before the size check, so they are set
                // on the not-on-file path too. If several lines match, the last one wins.
                foreach (string line in response)
                {
                    if (line != null && line.StartsWith("$V"))
                    {
					    partInquiryResp.setVersion(line.Substring(line.IndexOf(SPACE) + 1));
				    }
                    else if (line != null && line.StartsWith("QUIT"))
                    {
                        partInquiryResp.setAcknowledge(line);
				    }
			    }
                // Two lines or fewer, for example a version line plus QUIT, carry no branch data,
                // so the reply is marked 201 and no branch list is set.
                if (response != null && (response.Count <= 2))
                {
                    log.Debug("No information is available. It is likely that the DMS does not have that part on file.");

                    partInquiryResp.setStatus(bsiExcMessages["201"]);
				    partInquiryResp.setCode("201");
			    }
                else
                {
                    // Each "$B" line opens a branch section and the count sizes the start-position
                    // array in parseBranchResponse. A reply with stock lines but no "$B" header is
                    // still parsed as one branch.
                    int branchSize = 0;
                    foreach (string line in response)
                    {
                        if (line != null && line.StartsWith("$B"))
                        {
                            branchSize++;
                        }
                    }
                    if (branchSize == 0)
                    {
                        branchSize = 1;
                    }

                    List<core.BsiPartInquiryBranch> bsiPartInquiryBranches;
                    {
                        //for each branch, parse response
                        bsiPartInquiryBranches = parseBranchResponse(response, branchSize, request);
                        partInquiryResp.setBsiPartInquiryBranches(bsiPartInquiryBranches);
                    }
                }//else
            }
            catch (BsiTransportException e)
            {
			    partInquiryResp.setStatus(e.Message);
                partInquiryResp.setCode(Convert.ToString(e.getStatusCode()));
                log.Debug("Error parsing part inquiry response : " + e);
			}
            return partInquiryResp;

        }//parsePartInquiryResponse

        
        public global::SoltaLio.Bsi.core.BsiPicklistResponse parsePicklistResponse(System.Collections.Generic.List<string> response)
        {
            core.BsiPicklistResponse picklistResp = new core.BsiPicklistResponse();

            try
            {
                // An empty list is accepted and only leaves the acknowledgement unset; null alone
                // is reported, as code 119.
                if (response == null)
                {
                    throw new BsiTransportException(119, bsiExcMessages["119"]);
                }

                // Stops at the first QUIT line, whereas the part inquiry parser keeps the last one
                // it sees.
                foreach (string line in response)
                {
                    if (line != null && line.StartsWith("QUIT"))
                    {
                        picklistResp.setAcknowledge(line);
                        break;
                    }
                }
            }
            catch (BsiTransportException e)
            {
                picklistResp.setStatus(e.Message);
                picklistResp.setCode(Convert.ToString(e.getStatusCode()));
                log.Debug("Error parsing picklist response : " + e);
			}
            return picklistResp;
        }

        /// <summary>
        /// Start positions come from lines beginning with "S" or "$B". Every "$B" line is recorded
        /// as a start, and the first "S" line only when no start came before it, so a reply without
        /// "$B" headers gives one branch; the array holds branchSize entries. Each branch then
        /// covers the lines from its start up to the next start, and the last runs to the end of
        /// the reply.
        /// </summary>
        private List<core.BsiPartInquiryBranch> parseBranchResponse(System.Collections.Generic.List<string> response, int branchSize, core.BsiRequest request)
        {
            List<core.BsiPartInquiryBranch> bsiPartInquiryBranches = new List<core.BsiPartInquiryBranch>();

            int[] index = new int[branchSize];
            int j = 0;
            bool newBranch = true;
            for (int i = 0; i < response.Count; i++)
            {
                if (response[i] != null)
                {
                    if (response[i].StartsWith("S") || response[i].StartsWith("$B"))
                    {
                        if (newBranch || response[i].StartsWith("$B"))
                        {
                            index[j] = i;
                            j++;
                        }
                        newBranch = false;
                    }
                }
            }

            //populate branchItem
            for (int y = 0; y < index.Length; y++)
            {
                int lowerBound = index[y];
                int upperBound = 0;
                if (y == (index.Length - 1))
                {
                    upperBound = response.Count;
                }
                else
                {
                    upperBound = index[y + 1];
                }

                //start branch population
                core.BsiPartInquiryBranch bsiPartInquiryBranch = new core.BsiPartInquiryBranch();

                // Tags are tested on the lowercased line, so "SO" and "so" both set quantity on
                // hand. A tag repeated within a slice keeps its later value, and lines matching no
                // tag, such as "$V" or "QUIT", are ignored.
                for (int x = lowerBound; x < upperBound; x++)
                {
                    if (response[x] != null && response[x].StartsWith("$B"))
                    {
                        bsiPartInquiryBranch.setBranch(response[x].Substring(response[x].IndexOf(SPACE) + 1));
                    }
                    else if (response[x] != null && response[x].ToLower().StartsWith("sb"))
                    {
                        bsiPartInquiryBranch.setBinLocation(response[x].Substring(response[x].IndexOf(SPACE) + 1));
                    }
                    else if (response[x] != null && response[x].ToLower().StartsWith("se"))
                    {
                        bsiPartInquiryBranch.setManufacturer(response[x].Substring(response[x].IndexOf(SPACE) + 1));
                    }
                    else if (response[x] != null && response[x].ToLower().StartsWith("si"))
                    {
                        bsiPartInquiryBranch.setIdentifier(response[x].Substring(response[x].IndexOf(SPACE) + 1));
                    }
                    else if (response[x] != null && response[x].ToLower().StartsWith("sc"))
                    {
                        bsiPartInquiryBranch.setDealerPrice(response[x].Substring(response[x].IndexOf(SPACE) + 1));
                    }
                    else if (response[x] != null && response[x].ToLower().StartsWith("sd"))
                    {
                        bsiPartInquiryBranch.setPartDescription(response[x].Substring(response[x].IndexOf(SPACE) + 1));
                    }
                    else if (response[x] != null && response[x].ToLower().StartsWith("so"))
                    {
                        bsiPartInquiryBranch.setQtyOnHand(response[x].Substring(response[x].IndexOf(SPACE) + 1));
                    }
                    else if (response[x] != null && response[x].ToLower().StartsWith("ss"))
                    {
                        bsiPartInquiryBranch.setRetailPrice(response[x].Substring(response[x].IndexOf(SPACE) + 1));
                    }
                    else if (response[x] != null && response[x].ToLower().StartsWith("sp"))
                    {
                        bsiPartInquiryBranch.setCustomerPrice(response[x].Substring(response[x].IndexOf(SPACE) + 1));
                    }
                    else if (response[x] != null && response[x].ToLower().StartsWith("sz"))
                    {
                        bsiPartInquiryBranch.setQtyOnOrder(response[x].Substring(response[x].IndexOf(SPACE) + 1));
                    }
                    else if (response[x] != null && response[x].ToLower().StartsWith("sa"))
                    {
                        bsiPartInquiryBranch.setPartComment(response[x].Substring(response[x].IndexOf(SPACE) + 1));
                    }
                    else if (response[x] != null && response[x].ToLower().StartsWith("pu"))
                    {
                        bsiPartInquiryBranch.setUnitOfMeasure(response[x].Substring(response[x].IndexOf(SPACE) + 1));
                    }
                } //for

                /*
                 * If Identifier not in response, use request value to populate identifier field.
                 */
                if (bsiPartInquiryBranch.getIdentifier() == null)
                {
                    // The identifier is taken from the request when none of the slice's lines
                    // carried an "si" tag.
                    bsiPartInquiryBranch.setIdentifier(request.getIdentifier());
                }

                log.Debug("Branch response = \n" + bsiPartInquiryBranch.toString());
                bsiPartInquiryBranches.Add(bsiPartInquiryBranch);
            }

            return bsiPartInquiryBranches;
        }

    }//class
}//namespace
