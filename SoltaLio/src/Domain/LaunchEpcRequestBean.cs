/*
 * Holds the inputs for a launch registry call (oem id, launch handler, and a parameter name and
 * value) together with the response text.
 */
namespace SoltaLio.Domain
{
	public class LaunchEpcRequestBean: RequestBean
	{
		/// <summary>
		/// Starts as an empty string while the inputs start null; LaunchEPCHelper rejects a null
		/// oemId, launchHandler, parameterName or parameterValue with LaunchEPCRegException.
		/// </summary>
		private string launchEpcResponse = "";
		private string oemId;
		private string launchHandler;
		private string parameterName;
		private string parameterValue;

		public string getLaunchEpcResponse()
		{
			return this.launchEpcResponse;
		}
		public void setLaunchEpcResponse(string launchEpcResponse)
		{
			this.launchEpcResponse = launchEpcResponse;
		}

		public string getOemId()
		{
			return this.oemId;
		}
		public void setOemId(string oemId)
		{
			this.oemId = oemId;
		}

		public string getLaunchHandler()
		{
			return this.launchHandler;
		}
		public void setLaunchHandler(string launchHandler)
		{
			this.launchHandler = launchHandler;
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
