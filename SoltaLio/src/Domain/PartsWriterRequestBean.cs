/*
 * Holds one parts-writing request: the target path and file name, the format template and format
 * name, the parts data string and a special-tokens string. It also holds a boolean result that
 * stays false until setPartsWriterResponse is called. These are added to the header fields
 * inherited from RequestBean, with no validation or parsing.
 */
namespace SoltaLio.Domain
{
	public class PartsWriterRequestBean : RequestBean
	{

		private string fullPath;
		private string formatTemplateString;
		private string partsDataString;
		/// <summary>
		/// A single string, not an array; any splitting is left to its users.
		/// </summary>
		private string specialTokensArray;
		private bool partsWriterResponse;
		private string fileName;
		private string formatName;

		public string getSpecialTokensArray()
		{
			return specialTokensArray;
		}

		public void setSpecialTokensArray(string specialTokensArray)
		{
			this.specialTokensArray = specialTokensArray;
		}

		public string getFullPath()
		{
			return fullPath;
		}

		public void setFullPath(string fullPath)
		{
			this.fullPath = fullPath;
		}

		public string getFormatTemplateString()
		{
			return formatTemplateString;
		}

		public void setFormatTemplateString(string formatTemplateString)
		{
			this.formatTemplateString = formatTemplateString;
		}

		public string getPartsDataString()
		{
			return partsDataString;
		}

		public void setPartsDataString(string partsDataString)
		{
			this.partsDataString = partsDataString;
		}

		public string getFileName()
		{
			return fileName;
		}

		public void setFileName(string fileName)
		{
			this.fileName = fileName;
		}

		public bool getPartsWriterResponse()
		{
			return this.partsWriterResponse;
		}

		public void setPartsWriterResponse(bool partsWriterResponse)
		{
			this.partsWriterResponse = partsWriterResponse;
		}

		public string getFormatName()
		{
			return this.formatName;
		}

		public void setFormatName(string formatName)
		{
			this.formatName = formatName;
		}
	}
}
