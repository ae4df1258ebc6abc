/*
 * Parts formatter that builds its output in pieces, a header, a record per list of PartInfo, a
 * trailer and a separator, each taking the template and the special tokens.
 */
using System.Collections.Generic;

namespace SoltaLio.PartsWriterUtility
{
    interface IGenericPartsFormatter : IPartsFormatter
    {
        string getHeader(string formatTemplateString, string[] specialTokensArray);
        string getRecord(string formatTemplateString, List<PartInfo> partInfoVector, string[] specialTokensArray);
        string getTrailer(string formatTemplateString, string[] specialTokensArray);
        string getSeparator(string formatTemplateString, string[] specialTokensArray);

    }
}
