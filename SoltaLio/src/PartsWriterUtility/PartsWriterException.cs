/*
 * The exception type that the parts writer code throws, usually wrapping another failure by its
 * message alone. The parameterless constructor supplies a fixed default message.
 */
using System;
using System.Runtime.InteropServices;

namespace SoltaLio.PartsWriterUtility {

    /// <summary> This class will catch with the Exception occurs during while writing
    /// the File.
    /// </summary>
    [ComVisible(false)]
    public class PartsWriterException : System.Exception {
        private static long serialVersionUID;


        /// <summary> Construct a PartsWriterException with a default message</summary>
        public PartsWriterException()
            : base("No Message Provided") {
        }


        /// <summary> Construct a PartsWriterException with the specified detail message</summary>
        /// <param name="message">the detail message
        /// </param>
        public PartsWriterException(System.String message)
            : base(message) {
        }



    }
}
