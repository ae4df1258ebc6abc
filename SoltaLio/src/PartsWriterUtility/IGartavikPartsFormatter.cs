/*
 * Pieced parts formatter like the generic one, except that trailer and separator take only the
 * template, without special tokens.
 */
using System.Collections.Generic;

namespace SoltaLio.PartsWriterUtility
{

    interface IGartavikPartsFormatter : IPartsFormatter
    {
        string getHeader(string formatTemplateString, string[] specialTokens);
        string getRecord(string formatTemplateString, List<PartInfo> partInfoVector, string[] specialTokens);
        string getTrailer(string formatTemplateString);
        string getSeparator(string formatTemplateString);
    }
}
