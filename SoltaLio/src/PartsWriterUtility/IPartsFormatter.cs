/*
 * Base formatter contract: format parts data with a template and special tokens into an object.
 */
namespace SoltaLio.PartsWriterUtility
{
    interface IPartsFormatter
    {
        object formatParts(string partsDataString, string formatTemplateString, string[] specialTokens);
    }
}
