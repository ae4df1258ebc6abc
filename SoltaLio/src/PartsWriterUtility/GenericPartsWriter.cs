/*
 * These are the entry points that turn a parts XML string and a format template into output: text
 * through getFormattedData, encoded bytes through getFormattedDataByteArrayLst, or files through
 * writeTheFile. The template decides everything: the formatter id passed to PartFormatterFactory,
 * the format name, the encoding, the write mode, the line separator and the escape flag. The
 * EParts return and order format names take a separate path, where the formatter yields a string
 * array and each element becomes its own byte array or its own numbered file. Every failure is
 * rethrown as PartsWriterException carrying only the original message.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;

namespace SoltaLio.PartsWriterUtility {
    /// <summary>
    /// 
    /// The GenericPartsWriter class formats parts data
    /// 
    /// </summary>
    [ComVisible(false)]
    public class GenericPartsWriter {
        ///<summary>
        ///
        /// Returns formatted data string
        ///
        ///</summary>
        ///<param name="partsDataString">the parts data string</param>
        ///<param name="formatTemplateString">an xml string formats template</param>   
        ///<param name="specialTokensArray">the special tokens array</param>          
        ///<returns>Returns formatted data string</returns>   
        public static String getFormattedData(String partsDataString, String formatTemplateString,
                String[] specialTokensArray) {
            String returnFormattedPartsString = "";
            try {
                // A null or empty template is refused before any lookup, with its own message,
                // which the catch below rewraps unchanged.
                if (formatTemplateString == null || formatTemplateString.Length == 0) {
                    throw new PartsWriterException("GenericPartsWriter ::: getFormattedData()::::XML Template is not provided");
                }//if
                // The formatter id comes from the template, and the special tokens are filtered
                // before the formatter sees them. The result is taken with an as-cast to string. A
                // formatter that returns a string array, or an unknown id that makes the factory
                // return null, therefore makes the next step fail and surface as
                // PartsWriterException.
                returnFormattedPartsString =
                        PartFormatterFactory.getPartFormatter(getPartFormatterId(formatTemplateString)).
                        formatParts(partsDataString, formatTemplateString,
                          FileWritingUtility.getFilteredSpecialTokensArray(specialTokensArray)) as string;
                // Token cleanup runs before the marker is turned back into a percent sign. Percent
                // signs that PartInfo masked in descriptions are therefore not seen by that step,
                // and they reappear as literal percent signs in the output.
                returnFormattedPartsString = FileWritingUtility.removeUnusedToken(returnFormattedPartsString);
                returnFormattedPartsString = returnFormattedPartsString.Replace(FileWritingUtility.toAsciiString(),
                        Constants.PERCENT);
            } catch (System.Exception e) {
                throw new PartsWriterException(e.Message);
            }
            return returnFormattedPartsString;
        }//getFormattedData

        ///<summary>
        ///Returns a String containing the template data with all tokens replaced.
        ///
        /// @param partsDataString the Data to be used to create formatted data
        /// @param formatTemplateString  the xml string containing the Template
        /// @param specialTokensArray the special tokens
        /// </summary>
        ///<param name="partsDataString">the parts data string</param>
        ///<param name="formatTemplateString">an xml string formats template</param>   
        ///<param name="specialTokensArray">the special tokens array</param>          
        ///<returns>Returns formatted data based on EPartsReturn/Order Format</returns>
        public static List<byte[]> getFormattedDataByteArrayLst(String partsDataString, String formatTemplateString,
                String[] specialTokensArray) {
            // The list holds one byte array per output document: a single entry for ordinary
            // formats, or one entry per element of the formatter's string array for the EParts
            // return and order format names.
            List<byte[]> bytArrayLst = new List<byte[]>();
            String returnFormattedPartsString;
            string[] returnFormattedPartsStringArray = null;
            try {
                // Only these two format names take the array path; every other name goes through
                // getFormattedData and yields one entry.
                if (FileWritingUtility.getTokenValue(formatTemplateString,
                        Constants.PART_FORMAT_NAME_TOKEN).Equals(Constants.EPARTS_RETURN_FORMAT_NAME) ||
                        FileWritingUtility.getTokenValue(formatTemplateString,
                                Constants.PART_FORMAT_NAME_TOKEN).Equals(Constants.EPARTS_ORDER_FORMAT_NAME)) {
                    // The encoding is resolved once from the template's encode token and reused
                    // for every element. An unknown encoding name makes Encoding.GetEncoding
                    // throw, which the catch below rewraps.
                    Encoding encoding = Encoding.GetEncoding(
                            FileWritingUtility.getEnCodeValue(formatTemplateString, Constants.ENCODE_TOKEN));
                    returnFormattedPartsStringArray = getFormattedDataStringArray(partsDataString,
                                                                                  formatTemplateString, specialTokensArray);
                    // The byte arrays keep the order of the strings returned by the formatter.
                    for (int i = 0; i < returnFormattedPartsStringArray.Length; i++) {
                        byte[] returnFormattedPartsByteArray = encoding.GetBytes(returnFormattedPartsStringArray[i]);
                        bytArrayLst.Add(returnFormattedPartsByteArray);
                    }//for
                } else {
                    // Ordinary formats produce one string, which is encoded with the encoding
                    // named by the same template token.
                    returnFormattedPartsString = getFormattedData(partsDataString, formatTemplateString, specialTokensArray);
                    byte[] returnFormattedPartsBytArray = Encoding.GetEncoding(FileWritingUtility.
                                                getEnCodeValue(formatTemplateString,
                                                Constants.ENCODE_TOKEN)).GetBytes(returnFormattedPartsString);
                    bytArrayLst.Add(returnFormattedPartsBytArray);
                }//if-else
            } catch (System.Exception e) {
                throw new PartsWriterException(e.Message);
            }//try-catch
            return bytArrayLst;
        }//getFormattedDataByteArrayLst

        ///<summary>
        ///Write function for all file type.
        ///</summary>
        ///<param name="fullPath">the file path</param>   
        ///<param name="fileName">the file name</param>   
        ///<param name="partsDataString">the part data string</param>   
        ///<param name="formatTemplateString">the xml string containing the template</param>   
        ///<param name="specialTokensArray">the array cotaining the special tokens</param>   
        ///<returns>Returns boolean value indicating whether file write was successful or not</returns>
        public static Boolean writeTheFile(String fullPath, String fileName, String formatTemplateString,
                        String partsDataString, String[] specialTokensArray) {
            Boolean isFileWrite = false;
            String formattedPartsString = "";
            try {
                // The escape flag and the line separator are settled before either write path
                // runs. The separator is published as a process environment variable, and both
                // paths then share it.
                Boolean escapeXml = isEscapeXml(formatTemplateString);
                //Setting Line separator for file format.
                setLineSeparator(formatTemplateString);
                // The EParts return and order formats write one file per formatted document and
                // never consult the write mode. Other formats write a single file, appending only
                // when the write mode token equals the append constant and otherwise calling
                // writeFile.
                if (FileWritingUtility.getTokenValue(formatTemplateString,
                        Constants.PART_FORMAT_NAME_TOKEN).Equals(Constants.EPARTS_RETURN_FORMAT_NAME) ||
                        FileWritingUtility.getTokenValue(formatTemplateString,
                                Constants.PART_FORMAT_NAME_TOKEN).Equals(Constants.EPARTS_ORDER_FORMAT_NAME)) {
                    isFileWrite = writeTheFileEPartsFormat(fullPath, fileName, formatTemplateString, partsDataString, specialTokensArray);
                } else {
                    // The encoding is passed on as a name, and FileWritingUtility resolves it when
                    // writing.
                    String encoding = FileWritingUtility.getEnCodeValue(formatTemplateString, Constants.ENCODE_TOKEN);
                    formattedPartsString = getFormattedData(partsDataString, formatTemplateString, specialTokensArray);
                    if (FileWritingUtility.getTokenValue(formatTemplateString,
                            Constants.WRITE_MODE_TOKEN).Equals(Constants.APPEND)) {
                        isFileWrite = FileWritingUtility.writeFileAppendMode(fullPath, fileName,
                                            formattedPartsString, encoding, escapeXml);
                    } else {
                        isFileWrite = FileWritingUtility.writeFile(fullPath, fileName,
                                            formattedPartsString, encoding, escapeXml);
                    }//if-else
                }//if-else
            } catch (System.Exception e) {
                throw new PartsWriterException(e.Message);
            }//end of try-catch 
            // The result is whatever the chosen write call reported; failures come out as
            // exceptions, not as false.
            return isFileWrite;
        }//writeTheFile

        ///<summary>
        ///Returns the value associated with "Escape XML" in the XML template.
        ///</summary>
        ///<param name="formatTemplateString">the xml string containing the template</param>   
        ///<returns>Returns a value indicating whether the escape XML key was found.</returns>
        protected static Boolean isEscapeXml(String formatTemplateString) {
            // "true" in any letter case, such as the "True" that FileFormatter writes, turns
            // escaping on; "yes" or a missing value give false.
            if ("true".Equals(FileWritingUtility.getSubString(formatTemplateString, Constants.ESCAPEXML), StringComparison.InvariantCultureIgnoreCase)) {
                return true;
            }//if
            return false;
        }//isEscapeXml

        ///<summary>
        ///Sets the Line separator on the basis of the Template.
        ///</summary>
        ///<param name="formatTemplateString">the xml string containing the template</param>   
        private static void setLineSeparator(String formatTemplateString) {
            // Environment.SetEnvironmentVariable changes the variable for the whole process, so
            // every later write in the process sees the most recent template's choice. Only the
            // linefeed token value selects LF; null, missing or any other value selects CRLF.
            String linefeedTokenValue = FileWritingUtility.getTokenValue(formatTemplateString,
                                                        Constants.LINESEPARATOR_TOKEN);
            if (linefeedTokenValue != null && linefeedTokenValue.Equals(Constants.LINEFEED_TOKEN)) {
                Environment.SetEnvironmentVariable(Constants.LINE_SEPARATOR, Constants.LF);
            } else {
                Environment.SetEnvironmentVariable(Constants.LINE_SEPARATOR, Constants.CRLF);
            }//if-else
        }//setLineSeparator

        ///<summary>
        ///Returns formatted data as string array.
        ///
        /// @param partsDataString the Data to be used to create formatted data
        /// @param formatTemplateString  the xml string containing the Template
        /// @param specialTokensArray the special tokens
        ///</summary>
        ///<param name="partsDataString">the parts data string</param>
        ///<param name="formatTemplateString">an xml string formats template</param>   
        ///<param name="specialTokensArray">the special tokens array</param>          
        ///<returns>Returns string array formatted data</returns>   
        public static String[] getFormattedDataStringArray(String partsDataString, String formatTemplateString,
                String[] specialTokensArray) {
            // This is the counterpart of getFormattedData for formatters that return a string
            // array. Each element gets the same token cleanup and percent restoration, and the
            // result keeps the formatter's length and order.
            String returnFormattedPartsString = "";
            string[] filteredPartsStringArray = null;
            string[] formattedPartsArray = null;
            try {
                if (formatTemplateString == null || formatTemplateString.Length == 0) {
                    throw new PartsWriterException("GenericPartsWriter ::: getFormattedData()::::XML Template is not provided");
                }//if
                // The as-cast to string[] gives null for a formatter that returns a single string.
                // Reading Length then fails, and the catch below rewraps the failure.
                filteredPartsStringArray = PartFormatterFactory.getPartFormatter(getPartFormatterId(formatTemplateString)).
                                           formatParts(partsDataString, formatTemplateString,
                                           FileWritingUtility.getFilteredSpecialTokensArray(specialTokensArray)) as string[];
                formattedPartsArray = new string[filteredPartsStringArray.Length];
                for (int i = 0; i < filteredPartsStringArray.Length; i++) {
                    returnFormattedPartsString = filteredPartsStringArray[i];
                    returnFormattedPartsString = FileWritingUtility.removeUnusedToken(returnFormattedPartsString);
                    returnFormattedPartsString = returnFormattedPartsString.Replace(FileWritingUtility.toAsciiString(), Constants.PERCENT);
                    formattedPartsArray[i] = returnFormattedPartsString;
                }
            } catch (System.Exception e) {
                throw new PartsWriterException(e.Message);
            }
            return formattedPartsArray;
        }//getFormattedDataStringArray

        ///<summary>
        ///The write function appropriate to the EPartsReturn/Order Format. The FilePattern
        /// case will not be implemented; other cases are the same as those of the
        /// overloaded method.
        ///</summary>
        ///<param name="fullPath">the file path</param>   
        ///<param name="fileName">the file name</param>   
        ///<param name="formatTemplateString">the xml string containing the template</param>   
        ///<param name="partsDataString">the part data string</param>   
        ///<param name="specialTokensArray">the array cotaining the special tokens</param>   
        ///<returns>Returns boolean value indicating whether file write was successful or not</returns>
        private static Boolean writeTheFileEPartsFormat(String fullPath, String fileName, String formatTemplateString,
                String partsDataString, String[] specialTokensArray) {
            // Each formatted document goes to its own file, named by getFilePattern, and is always
            // written with writeFile, never in append mode. The returned flag is that of the last
            // write only, and it stays false when there are no documents.
            Boolean isFileWrite = false;
            string[] partsArray = null;
            String formattedPartsString = "";
            // The underscore is the only pattern that getFilePattern acts on.
            string pattern = "_";
            try {
                Boolean escapeXml = isEscapeXml(formatTemplateString);
                String encoding = FileWritingUtility.getEnCodeValue(formatTemplateString, Constants.ENCODE_TOKEN);
                partsArray = getFormattedDataStringArray(partsDataString, formatTemplateString, specialTokensArray);
                for (int i = 0; i < partsArray.Length; i++) {
                    formattedPartsString = partsArray[i];
                    isFileWrite = FileWritingUtility.writeFile(fullPath, getFilePattern(fileName, pattern, i),
                                        formattedPartsString, encoding, escapeXml);
                }
            } catch (System.Exception e) {
                throw new PartsWriterException(e.Message);
            }//end of try-catch 
            return isFileWrite;
        }//writeTheFileEPartsFormat

        ///<summary>
        ///  
        ///The method generate the FilePattern.
        ///</summary>
        ///<param name="fileName">file name </param>
        ///<param name="pattern">pattern</param>   
        ///<param name="fileCounter">file counter</param>   
        ///<returns>Returns the file name bases on the patterns</returns>
        public static String getFilePattern(String fileName, String pattern, int fileCounter) {
            // Example with fileName "parts.txt": counter 0 gives "parts.txt"; counter 1 is raised
            // to 2 and gives "parts_2.txt"; counter 2 gives "parts_3.txt". The second file
            // therefore carries the number 2. Any pattern other than an underscore returns the
            // name untouched.
            String fileWithoutExt = fileName;
            String ext = "";
            if (pattern == "_") {
                // The name is split at its last dot, the extension keeping the dot: "order.v1.txt"
                // gives "order.v1_2.txt", and a name without a dot, "parts", gives "parts_2".
                int extIndex = fileName.LastIndexOf('.');
                if (extIndex >= 0) {
                    fileWithoutExt = fileName.Substring(0, extIndex);
                    ext = fileName.Substring(extIndex);
                }
                if (fileCounter == 0) {

                    fileName = fileWithoutExt + ext;
                } else {
                    fileCounter++;
                    fileName = fileWithoutExt + pattern + fileCounter.ToString() + ext;
                }
            }
            return fileName;
        }//getFilePattern

        ///<summary>
        ///Returns the part formatter id
        ///</summary>
        ///<param name="formatTemplateString">the xml string containing the template</param>   
        ///<returns>Returns the partFormatter id</returns>
        private static int getPartFormatterId(String formatTemplateString) {
            // The id is read from the template by FileWritingUtility and selects a case in
            // PartFormatterFactory.getPartFormatter.
            return FileWritingUtility.getPartFormatterId(formatTemplateString);
        }//getPartFormatterId
    }
}
