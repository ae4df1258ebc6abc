using System;

namespace SoltaLio
{
    class LaunchEPCRegException : Exception
    {
      
        /// <summary>
        /// Basic constructor
        /// </summary>
        public LaunchEPCRegException()
            : base("No Message Provided")
        { }

        /// <summary>
        /// Constructor with a specific message
        /// </summary>
        /// <param name="message">Message to print</param>
        public LaunchEPCRegException(string message)
            : base(message)
        { }
    }
}
