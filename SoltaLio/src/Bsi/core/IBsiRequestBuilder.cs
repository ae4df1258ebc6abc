/*
 * Abstract base for message builders that also owns the shared table mapping numeric code strings
 * to message keys. The table is one mutable static instance; the builder and requestor fields
 * refer to it, so any change to it is seen everywhere.
 */
namespace SoltaLio.Bsi.core
{
    using System.Collections.Generic;

    public abstract class IBsiRequestBuilder
    {
        protected IBsiRequestBuilder()
        {
        }

        /// <summary>
        /// Codes 101 to 110 cover missing or mismatched request fields; the concrete builder throws
        /// BsiTransportException with the integer code and the matching key. Looking up a code not
        /// listed here throws KeyNotFoundException.
        /// </summary>
        public static Dictionary<string, string> bsiMessages = new Dictionary<string, string>()
        {
            { "101", "is.bsi.client.error.missing.host" },
            { "102", "is.bsi.client.error.missing.version" },
            { "103", "is.bsi.client.error.missing.picklist.identifier" },
            { "104", "is.bsi.client.error.missing.picklist.branch" },
            { "105", "is.bsi.client.error.missing.picklist.detailIdentifier" },
            { "106", "is.bsi.client.error.unmatched.picklist.detailIdentifier" },
            { "107", "is.bsi.client.error.missing.picklist.itemNumber" },
            { "108", "is.bsi.client.error.missing.picklist.itemQuantity" },
            { "109", "is.bsi.client.error.missing.picklist.manufacturer" },
            { "110", "is.bsi.client.error.missing.partNumber" },
            { "111", "is.bsi.client.error.invalid.request" },
            { "112", "is.bsi.client.error.unknown.host" },
            { "113", "is.bsi.client.error.no.io" },
            { "114", "is.bsi.client.error.read.failed" },
            { "115", "is.bsi.client.error.write.failed" },
            { "116", "is.bsi.client.error.internal.error" },
            { "117", "is.bsi.client.error.socket.closed" },
            { "118", "is.bsi.client.error.info.responseNull" },
            { "119", "is.bsi.client.error.picklist.transferFailed" },
            { "120", "is.bsi.client.error.badinput" },
            { "121", "is.bsi.client.error.port.stringformat" },
            { "200", "is.bsi.client.success" },
            { "201", "is.bsi.client.part.notFound" }
        };

        /// <summary>
        /// Implementations return the message as ordered lines ready to send; the concrete builder
        /// returns an empty list for a null request and throws for a missing required field.
        /// </summary>
        public abstract List<string> createPartInquiryMessage(BsiRequest request);

        public abstract List<string> createPicklistMessage(BsiRequest request);
    }
}
