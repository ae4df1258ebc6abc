/*
 * Contract for turning protocol lines back into a BsiRequest.
 */
using System.Collections.Generic;

namespace SoltaLio.Bsi.core
{
    public interface IBsiRequestParser
    {
        BsiRequest parseBsiRequest(List<string> request);
    }
}
