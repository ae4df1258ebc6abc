/*
 * Carries the name of the proxy that asked for sign-in, alongside the usual message and inner
 * exception, so the code that catches it can tell which proxy needs credentials.
 */
using System;

namespace SoltaLio.Proxy
{
    public class ProxyAuthenticationRequiredException : Exception
    {
        /// <summary>
        /// Set once by every constructor and only read through getProxyName.
        /// </summary>
        string proxyName;

        public ProxyAuthenticationRequiredException(string proxyName)
        : base()
        {
            this.proxyName = proxyName;
        }

        public ProxyAuthenticationRequiredException(string proxyName, string message)
        : base(message)
        {
            this.proxyName = proxyName;
        }

        public ProxyAuthenticationRequiredException(string proxyName, string message, Exception inner)
        : base(message, inner)
        {
            this.proxyName = proxyName;
        }

        public string getProxyName()
        {
            return proxyName;
        }
    }
}
