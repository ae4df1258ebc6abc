/*
 * Bundles one deserialized BsiRequest with the host, port, timeout, id and lookup method name
 * needed to run it later. The async manager stores these by id, and the requestor reads the
 * connection settings from it when sending. All fields are private, with plain getters and setters
 * and no validation.
 */
namespace SoltaLio.Bsi.core
{
    public class BsiAsyncRequest
    {
        /// <summary>
        /// Set from the id passed to the manager; setID does not re-key the manager's dictionary.
        /// </summary>
        private int ID;

        private BsiRequest bsiRequest;

        private string host;

        /// <summary>
        /// Kept as a string and passed unchanged to the transport's send; nothing here parses it.
        /// </summary>
        private string port;

        private int timeOut;

        /// <summary>
        /// Not used for sending; it is handed back to listeners together with the JSON response.
        /// </summary>
        private string lookupMethodName;

        public BsiAsyncRequest(BsiRequest bsiRequest, string host, string port, int timeOut, int id, string lookupMethodName)
        {
            this.ID = id;
            this.bsiRequest = bsiRequest;
            this.host = host;
            this.port = port;
            this.timeOut = timeOut;
            this.lookupMethodName = lookupMethodName;
        }

        public string getHost()
        {
            return this.host;
        }

        public void setHost(string host)
        {
            this.host = host;
        }

        public string getPort()
        {
            return this.port;
        }

        public void setPort(string port)
        {
            this.port = port;
        }

        public int getTimeOut()
        {
            return this.timeOut;
        }

        public void setTimeOut(int timeOut)
        {
            this.timeOut = timeOut;
        }

        public int getID()
        {
            return this.ID;
        }

        public void setID(int id)
        {
            this.ID = id;
        }

        public string getLookupMethodName()
        {
            return this.lookupMethodName;
        }

        public void setLookupMethodName(string lookupMethodName)
        {
            this.lookupMethodName = lookupMethodName;
        }

        public BsiRequest getBsiRequest()
        {
            return this.bsiRequest;
        }

        public void setBsiRequest(BsiRequest bsiRequest)
        {
            this.bsiRequest = bsiRequest;
        }
    }
}
