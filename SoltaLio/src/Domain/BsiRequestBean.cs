/*
 * Carries one socket request on top of RequestBean's header fields: host and port, a JSON request
 * body, a timeout and the response text.
 */
using SoltaLio.PartsWriterUtility;
using log4net;
using System.Net.Sockets;

namespace SoltaLio.Domain
{
	public class BsiRequestBean: RequestBean
	{
		private string bsiResponse;
		private string host;
		/// <summary>
		/// Kept as text; converting it to a number is left to the user.
		/// </summary>
		private string port;
		/// <summary>
		/// Defaults to 20000 until setTimeOut replaces it.
		/// </summary>
		private int timeOut = 20000;
		private string jsonRequest;

		public string getBsiResponse()
		{
			return this.bsiResponse;
		}

		public void setBsiResponse(string bsiResponse)
		{
			this.bsiResponse = bsiResponse;
		}

		public string getHost()
		{
			return host;
		}

		public void setHost(string host){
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

		public string getJsonRequest(){
			return this.jsonRequest;
		}
		public void setJsonRequest(string jsonRequest){
			this.jsonRequest = jsonRequest;
		}
	}
}
