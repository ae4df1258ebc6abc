/*
 * Base result holding a status key and a code string. Both default to success, so a response
 * counts as failed only when a caller overwrites them, as the requestor does for transport
 * exceptions.
 */
namespace SoltaLio.Bsi.core
{
    using System;

    [Serializable]
    public class BsiResponse
    {
        public BsiResponse()
        {
        }

        public string status = "is.bsi.client.success";

        public string code = "200";

        public string getStatus()
        {
            return this.status;
        }

        public void setStatus(string status)
        {
            this.status = status;
        }

        public string getCode()
        {
            return this.code;
        }

        public void setCode(string code)
        {
            this.code = code;
        }
    }
}
