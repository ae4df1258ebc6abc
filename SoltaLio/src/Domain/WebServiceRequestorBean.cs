/*
 * Holds one web service call on top of RequestBean's header fields: URL, method type, XML body,
 * headers split across three arrays, read and connect timeouts, and the response text.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web;

namespace SoltaLio.Domain
{
	public class WebServiceRequestorBean: RequestBean
	{
		private string webServiceRequestorResponse;
		private string url;
		private string xmlRequest;
		/// <summary>
		/// headerType, name and value are separate arrays; nothing here checks that they have the
		/// same length or line up by index. They are stored by reference, not copied.
		/// </summary>
		private string[] headerType ;
		private string[] name;
		private string[] value;
		/// <summary>
		/// Stored as given; nothing here restricts it to known HTTP methods.
		/// </summary>
		private  string methodType;

		/// <summary>
		/// Both timeouts default to 20000 until their setters replace them.
		/// </summary>
		private int readTimeOut = 20000;

		private int connectTimeOut = 20000;
		public string getUrl()
		{
			return this.url;
		}
		
		public void setUrl(string url)
		{
			this.url = url;
		}


		public string getXmlRequest()
		{
			return this.xmlRequest;
		}
		
		public void setXmlRequest(string xmlRequest)
		{
			this.xmlRequest = xmlRequest;
		}

		public string getWebServiceRequestorResponse()
		{
			return this.webServiceRequestorResponse;
		}
		public void setWebServiceRequestorResponse(string webServiceRequestorResponse)
		{
			this.webServiceRequestorResponse = webServiceRequestorResponse;
		}

		public string[] getName()
		{
			return this.name;
		}
		public void setName(string[] name)
		{
			this.name = name;
		}

		public string[] getValue()
		{
			return this.value;
		}
		public void setValue(string[] value)
		{
			this.value = value;
		}

		public string[] getHeaderType()
		{
			return this.headerType;
		}

		public void setHeaderType(string[] headerType)
		{
			this.headerType = headerType;
		}

		public int getReadTimeOut()
		{
			return readTimeOut;
		}

		public void setReadTimeOut(int readTimeOut)
		{
			this.readTimeOut = readTimeOut;
		}

		public int getConnectTimeOut()
		{
			return connectTimeOut;
		}

		public void setConnectTimeOut(int connectTimeOut)
		{
			this.connectTimeOut = connectTimeOut;
		}

		public string getMethodType()
		{
			return this.methodType;
		}
		public void setMethodType(string methodType)
		{
			this.methodType = methodType;
		}
	}
}
