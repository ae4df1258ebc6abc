/*
 * Exception raised for a missing or rejected argument; its message carries the argument's name,
 * such as "URL".
 */
using System;
using System.Runtime.InteropServices;

namespace SoltaLio.WebServiceRequestor
{
    [ComVisible(false)]
    internal class InvalidArgumentException : Exception
    {

        public InvalidArgumentException()
        {
        }

        public InvalidArgumentException(String message) : base(message)
        {
        }
    }
}
