/*
 * Exception for PIA component errors, hidden from COM, that carries the message it is given.
 */
using System;

namespace SoltaLio
{
    [System.Runtime.InteropServices.ComVisible(false)]
    class PIAActivexException : Exception
    {
        public PIAActivexException(String message) : base(message)
        {
        }
    }
}
