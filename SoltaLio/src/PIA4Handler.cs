/*
 * Handles bridge requests for the PIA4 destination, and PIA3 requests while ForcePIA4 is set. It
 * reads, dispatches and answers exactly as PIA3Handler does, but drives PIA4Controller, whose
 * configuration wizard and MainWindow are WPF windows.
 */
using SoltaLio.Pia;

namespace SoltaLio
{
    public class PIA4Handler : PIA3Handler
    {
        public PIA4Handler() : base(new PIA4Controller())
        {
        }
    }
}
