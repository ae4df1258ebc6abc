/*
 * Carries a parameter name and value and the version response text for a request, adding them to
 * RequestBean's header fields; all three start null and are stored as given.
 */
namespace SoltaLio.Domain
{
	public class IPSRequestBean: RequestBean
	{
		private string IPSVersionResponse;
		private string parameterName;
		private string parameterValue;

		public string getIPSVersionResponse()
		{
			return this.IPSVersionResponse;
		}
		public void setIPSVersionResponse(string iPSVersionResponse)
		{
			this.IPSVersionResponse = iPSVersionResponse;
		}

		public string getParameterName()
		{
			return this.parameterName;
		}
		public void setParameterName(string parameterName)
		{
			this.parameterName = parameterName;
		}

		public string getParameterValue()
		{
			return this.parameterValue;
		}
		public void setParameterValue(string parameterValue)
		{
			this.parameterValue = parameterValue;
		}
	}
}
