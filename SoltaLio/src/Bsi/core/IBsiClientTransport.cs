/*
 * Transport contract: send request lines to a host and port and return the reply lines.
 */
using System.Collections.Generic;

namespace SoltaLio.Bsi.core
{
    public interface IBsiClientTransport
    {
        List<string> send(List<string> message, string host, string port, int timeout);
        BsiResponse getResponse();

    }
}
