/*
 * Stand-in for the SendKeys library (Keysend.Sendkey), which types keystrokes into the window that
 * has the focus. There is no such window here, so the stand-in only traces the keys it is given and
 * reports success (0) in the result.
 */
using System.Diagnostics;

namespace SendKeys
{
    public class Keysend
    {
        /// <summary>
        /// Traces the keys and sets result to 0.
        /// </summary>
        public static void Sendkey(ref string keys, ref short result)
        {
            Trace.WriteLine("Sendkey >" + keys + "<");
            result = 0;
        }
    }
}
