using System;

namespace SoltaLio
{
	/// <summary>
	/// Exception that we are encoutering something with the bsis.
	/// </summary>
    public class BsiTransportException : Exception
    {
        /// <summary>
        /// Serial number of this object.
        /// </summary>
        private static long serialVersionUID = 1L;

        /// <summary>
        /// The status code of the problem, as defined by HTTP standards.
        /// </summary>
        private int statusCode;

        /// <summary>
        /// Exception.
        /// </summary>
        public BsiTransportException()
        { }

        /// <summary>
        /// Get the http status code.
        /// </summary>
        /// <returns>int of status.</returns>
        public int getStatusCode()
        {
            return statusCode;
        }

        /// <summary>
        /// Set the http status code.
        /// </summary>
        /// <param name="statusCode">the bsi status code.</param>
        // ReSharper disable once MemberCanBePrivate.Global
        public void setStatusCode(int statusCode)
        {
            this.statusCode = statusCode;
        }

        /// <summary>
        /// Constructor accepting a short message.
        /// </summary>
        public BsiTransportException(string message)
            : base(message)
        { }

        /// <summary>
        /// Constructor accepting a status code.
        /// </summary>
        /// <param name="statusCode">status code from BSI server</param>
        public BsiTransportException(int statusCode)
        {
            setStatusCode(statusCode);
        }

        /// <summary>
        /// Constructor accepting a status code and message.
        /// source status code in 4xx - 5xx range
        /// </summary>
        public BsiTransportException(int statusCode, string message)
            : base(message)
        {
            setStatusCode(statusCode);
        }

        /// <summary>
        /// Constructor accepting exception, used for general transport exceptions.
        /// </summary>
        public BsiTransportException(Exception cause)
            : base(cause.Message)
        { }

        /// <summary>
        /// Constructor accepting exception and message, used for general transport exceptions.
        /// </summary>
        public BsiTransportException(string message, Exception cause)
            : base(message, cause)
        { }

    }

}
