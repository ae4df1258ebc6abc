/*
 * Maps a formatter id to a formatter instance. Each instance is created on its first request and
 * kept in a static dictionary, so every later request for that id gets the same object for the
 * life of the process.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SoltaLio.PartsWriterUtility {
    /// <summary>
    /// PartFormatterFactory
    /// </summary>
    [ComVisible(false)]
    class PartFormatterFactory : IPartFormatterFactory {
        /// <summary>
        /// Shared by all callers. The cached formatters are reused across calls, so anything stored
        /// in one would be seen by every later caller.
        /// </summary>
        private static Dictionary<int, IPartsFormatter> partFormatterHashMap = new Dictionary<int, IPartsFormatter>();

        /// <summary>
        /// Ids map as follows: 1 GenericXMLPartsFormatter, 2 GartavikPartsFormatter, 3
        /// GenericPartsFormatter, 4 CSPSPartsFormatter, 5 EPartsFormatter. Any other id returns
        /// null and caches nothing. One caller at a time, as requests sent together run on
        /// threads of their own.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static IPartsFormatter getPartFormatter(int partFormatterId) {
            switch (partFormatterId) {
                case 1:
                    if (partFormatterHashMap.ContainsKey(partFormatterId)) {
                        return partFormatterHashMap[partFormatterId];
                    }
                    partFormatterHashMap.Add(partFormatterId,
                        new GenericXMLPartsFormatter());
                    return partFormatterHashMap[partFormatterId];
                case 2:
                    if (partFormatterHashMap.ContainsKey(partFormatterId)) {
                        return partFormatterHashMap[partFormatterId];
                    }
                    partFormatterHashMap.Add(partFormatterId,
                        new GartavikPartsFormatter());
                    return partFormatterHashMap[partFormatterId];
                case 3:
                    if (partFormatterHashMap.ContainsKey(partFormatterId)) {
                        return partFormatterHashMap[partFormatterId];
                    }
                    partFormatterHashMap.Add(partFormatterId,
                        new GenericPartsFormatter());
                    return partFormatterHashMap[partFormatterId];
                case 4:
                    if (partFormatterHashMap.ContainsKey(partFormatterId)) {
                        return partFormatterHashMap[partFormatterId];
                    }
                    partFormatterHashMap.Add(partFormatterId,
                        new CSPSPartsFormatter());
                    return partFormatterHashMap[partFormatterId];
                //getEPartsReturnOrderFormatter
                case 5:
                    if (partFormatterHashMap.ContainsKey(partFormatterId)) {
                        return partFormatterHashMap[partFormatterId];
                    }
                    partFormatterHashMap.Add(partFormatterId,
                        new EPartsFormatter());
                    return partFormatterHashMap[partFormatterId];

                default:
                    return null;
            }//switch
        }
    }
}
