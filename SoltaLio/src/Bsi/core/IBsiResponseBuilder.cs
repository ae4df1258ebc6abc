/*
 * Contract for producing the reply lines for a given BsiRequest.
 */
using System.Collections.Generic;

namespace SoltaLio.Bsi.core
{
    public interface IBsiResponseBuilder
    {
        List<string> buildResponse(BsiRequest request);
    }
}
