/*
 * Holds a session request: session name and data, the part formats, part numbers, quantities and
 * descriptions as separate arrays, a language with a changed flag, and a Pia4Configuration string.
 */
using SoltaLio.PartsWriterUtility;

namespace SoltaLio.Domain
{
	public class PiaRequestBean: RequestBean
	{
		private string sessionName;
		private string sessionData;
		private string[] partFormats;
		/// <summary>
		/// The three part arrays are set independently, and nothing here keeps their lengths in
		/// step. Arrays are stored by reference, so later changes made by the caller show up here.
		/// </summary>
		private string[] partNumber;
		private string[] partQuantity;
		private string[] partDescription;
		private string language;
		private bool isLangChanged;
        public string Pia4Configuration { get; set; }

		public string getSessionName()
		{
			return sessionName;
		}

		public void setSessionName(string sessionName)
		{
			this.sessionName = sessionName;
		}

		public string getSessionData()
		{
			return sessionData;
		}

		public void setSessionData(string sessionData)
		{
			this.sessionData = sessionData;
		}

		public string[] getPartFormats()
		{
			return partFormats;
		}

		public void setPartFormats(string[] partFormats)
		{
			this.partFormats = partFormats;
		}

		public string[] getPartNumber()
		{
			return partNumber;
		}

		public void setPartNumber(string[] partNumber)
		{
			this.partNumber = partNumber;
		}

		public string[] getPartQuantity()
		{
			return partQuantity;
		}

		public void setPartQuantity(string[] partQuantity)
		{
			this.partQuantity = partQuantity;
		}

		public string[] getPartDescription()
		{
			return partDescription;
		}

		public void setPartDescription(string[] partDescription)
		{
			this.partDescription = partDescription;
		}

		public string getLanguage()
		{
			return language;
		}

		public void setLanguage(string language)
		{
			this.language = language;
		}

		public bool isLanguageChanged()
		{
			return this.isLangChanged;
		}

		/// <summary>
		/// This overload of setLanguage takes a bool: it sets the flag read by isLanguageChanged
		/// and leaves the language text alone.
		/// </summary>
		public void setLanguage(bool isLangChanged)
		{
			this.isLangChanged = isLangChanged;
		}
	}
}
