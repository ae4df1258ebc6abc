/*
 * Base for every request bean, holding the header fields that all requests share: sender,
 * destination, reference id, creation time, method, language, client id, version and tab id. Each
 * is a plain string that starts null and is stored as given, with no checks or conversion.
 */
namespace SoltaLio.Domain
{
	public class RequestBean
	{
		private  string sender;
		private  string destination;
		private  string referenceID;
		/// <summary>
		/// Kept as text, so a date in any format passes through unchecked.
		/// </summary>
		private  string creationDateTime;
		/// <summary>
		/// Stored as a string, so no particular value is enforced here.
		/// </summary>
		private  string debugMode;
		/// <summary>
		/// Plain string; nothing here limits it to known method names.
		/// </summary>
		private  string method;
		private  string languageCode;
		private  string clientId;
		private  string localConnection;
		private	 string version;
		private  string tabId;

		public string getVersion()
		{
			return this.version;
		}

		public void setVersion(string version)
		{
			this.version = version;
		}

		public string getLanguageCode()
		{
			return languageCode;
		}

		public void setLanguageCode(string languageCode)
		{
			this.languageCode = languageCode;
		}

		public string getClientId()
		{
			return this.clientId;
		}

		public void setClientId(string clientId)
		{
			this.clientId = clientId;
		}

		public string getSender()
		{
			return this.sender;
		}

		public void setSender(string sender)
		{
			this.sender = sender;
		}

		public string getDestination()
		{
			return this.destination;
		}

		public void setDestination(string destination)
		{
			this.destination = destination;
		}

		public string getReferenceID()
		{
			return this.referenceID;
		}

		public void setReferenceID(string referenceID)
		{
			this.referenceID = referenceID;
		}

		public string getCreationDateTime()
		{
			return this.creationDateTime;
		}

		public void setCreationDateTime(string creationDateTime)
		{
			this.creationDateTime = creationDateTime;
		}

		public string getDebugMode()
		{
			return this.debugMode;
		}

		public void setDebugMode(string debugMode)
		{
			this.debugMode = debugMode;
		}

		public string getMethod()
		{
			return this.method;
		}

		public void setMethod(string method)
		{
			this.method = method;
		}
		
		public string getLocalConnection()
		{
			return this.localConnection;
		}

		public void setLocalConnection(string localConnection)
		{
			this.localConnection = localConnection;
		}
		
		public string getTabId()
		{
			return this.tabId;
		}

		public void setTabId(string tabId)
		{
			this.tabId = tabId;
		}
	}
}
