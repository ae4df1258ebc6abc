/*
 * Formatter contract producing a linked list of records from parts data and a template, plus a
 * separate body string.
 */
using System.Collections.Generic;

namespace SoltaLio.PartsWriterUtility
{
    interface IEPartsFormatter
    {
        LinkedList<string> getRecords(string partsDataString, string formatTemplateString, string[] specialTokensArray);
        string getBody(string formatTemplateString, string[] specialTokensArray);
    }
}
