/*
 * XML parts formatter that adds trailer and separator lookups taken from a format string.
 */
namespace SoltaLio.PartsWriterUtility
{
    interface IGenericXMLPartsFormatter : IPartsFormatter
    {
        string getTrailer(string formatString);
        string getSeparator(string formatString);
    }
}
