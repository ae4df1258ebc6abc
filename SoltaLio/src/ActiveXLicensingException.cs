/*
 * Exception for ActiveX licensing errors, hidden from COM, that carries a fixed default text when
 * no message is given.
 */
using System;

namespace SoltaLio
{
    [System.Runtime.InteropServices.ComVisible(false)]
    class ActiveXLicensingException : Exception
    {
        public ActiveXLicensingException() : base("No Message Provided")
        {
        }

        public ActiveXLicensingException(String message) : base(message)
        {
        }
    }
}
