/*
 * Carries a parameter name and value and the version response text for a request, adding them to
 * RequestBean's header fields; all three start null and are stored as given.
 */
namespace SoltaLio.Domain
{
	public class IPSRequestBean: RequestBean
	{
		private string ipsVersionResponse;
		private string parameterName;
		private string parameterValue;

		public string getIPSVersionResponse()
		{
			return this.ipsVersionResponse;
		}
		public void setIPSVersionResponse(string ipsVersionResponse)
		{
			this.ipsVersionResponse = ipsVersionResponse;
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
