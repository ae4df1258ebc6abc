/*
 * Holds an application id and the license response text for a licensing request, adding both to
 * RequestBean's header fields.
 */
using static System.Net.Mime.MediaTypeNames;

namespace SoltaLio.Domain
{
	public class LicAxRequestBean: RequestBean
	{
		private string licAxResponse;
		private string applicationId;

		public string getLicAxResponse()
		{
			return this.licAxResponse;
		}
		public void setLicAxResponse( string licAxResponse)
		{
			this.licAxResponse = licAxResponse;
		}

		public string getApplicationId()
		{
			return this.applicationId;
		}
		public void setApplicationId(string appId)
		{
			this.applicationId = appId;
		}
	}
}
