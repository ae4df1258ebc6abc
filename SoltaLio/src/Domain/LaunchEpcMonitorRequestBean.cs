/*
 * Holds the oem id to check and the status response text for a launch monitor request, on top of
 * RequestBean's header fields.
 */
namespace SoltaLio.Domain
{
	public class LaunchEpcMonitorRequestBean: RequestBean
	{
		private string launchEpcStatusResponse;
		private string oemId;

		public string getLaunchEpcStatusResponse()
		{
			return this.launchEpcStatusResponse;
		}
		public void setLaunchEpcStatusResponse(string launchEpcStatusResponse)
		{
			this.launchEpcStatusResponse = launchEpcStatusResponse;
		}


		public string getOemId()
		{
			return this.oemId;
		}
		public void setOemId(string oemId)
		{
			this.oemId = oemId;
		}
	}
}
