/*
 * Turns settings XML into PIA4SessionConfig and PIA4PartFormat objects, and accepts two shapes of
 * input. In the key/value shape, parallel DataKey and DataValue node lists are paired by position.
 * In the element shape, each setting is looked up with a descendant XPath.
 * GetSessionConfigFromSessionData picks the shape: a non-empty part list selects the key/value
 * reader, otherwise a non-empty SessionName element selects the element reader, and if neither is
 * found it returns a default config. Every reader catches all exceptions, logs them at Debug and
 * returns what it had filled in before the failure, so one bad value leaves every later setting at
 * its default.
 */
using System;
using System.Text;
using System.Xml;
using log4net;
using SoltaLio.Pia;
using SoltaLio.Domain;



namespace SoltaLio.Pia
{
	/// <summary>
	/// Has only static members and holds no state of its own apart from the shared logger, so its
	/// methods can be called in any order.
	/// </summary>
	public abstract class PIAConfigUtilities
	{
		/// <summary>
		/// A single logger, named after the declaring type, is shared by every static method here.
		/// </summary>
		private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);		//Static variables used when convering For PIA3 data to PIA4 data
		/// <summary>
		/// GetPIA4PartFormatFromXml compares against this with a case-sensitive check, so "True" or
		/// "TRUE" does not switch a field group on, even though Boolean.Parse would accept those
		/// values.
		/// </summary>
		private const string fieldTrue = "true";
		/// <summary>
		/// The key/value readers match these names against DataKey text with ordinal,
		/// case-sensitive Equals. The element readers declare local constants with the same names
		/// plus a "//" prefix, which hide these fields inside those methods.
		/// </summary>
		private const string FILENAME = "FileName";
		private const string SELECTALL = "//";
		private const string PARTFORMATNAME = "PartFormatName";
		private const string FILEPATH = "FilePath";
		private const string WRITEMODE = "WriteMode";
		private const string ENCODING = "Encoding";
		private const string ESCAPEXML = "EscapeXml";
		private const string PARTFORMATLENGTH = "PartFieldLength";
		private const string PARTALIGNMENT = "PartAlignment";
		private const string PARTPAD = "PartPad";
		private const string QTYFIELDLENGTH = "QtyFieldLength";
		private const string QTYALIGNMENT = "QtyAlignment";
		private const string QTYPAD = "QtyPad";
		private const string DESCFIELDLENGTH = "DescFieldLength";
		private const string DESCALIGNMENT = "DescAlignment";
		private const string DESCPAD = "DescPad";
		private const string VINFIELDLENGTH = "VinFieldLength";
		private const string VINALIGNMENT = "VinAlignment";
		private const string VINPAD = "VinPad";
		private const string HEADER = "Header";
		private const string RECORD = "Record";
		private const string SEPARATOR = "Separator";
		private const string TRAILER = "Trailer";
		private const string MAXRECORDS = "MaxRecords";
		private const string ISFORMATPARTNUMBER = "IsFormatPartNumber";
		private const string ISFORMATQTY = "IsFormatQty";
		private const string ISFORMATDESC = "IsFormatDesc";
		private const string ISFORMATVIN = "IsFormatVIN";
		private const string SESSIONNAME = "SessionName";
		private const string PROGRAMPATH = "ProgramPath";
		private const string COMMANDLINEARGS = "CommandLineArgs";
		private const string REVERSELIST = "ReverseList";
		private const string AUTORESIZE = "AutoResize";
		private const string APPDOCKSIDE = "AppDockSide";
		private const string WINDOWTITLE = "WindowTitle";
		private const string PARTFORMAT = "PartFormat";
		private const string FILEFOLDER = "FileFolder";
		private const string FILEACTION = "FileAction";
		private const string FORMATNAME = "FormatName";
		private const string WRITEFILEONLY = "WriteFileOnly";
		private const string ATTACHTORUNNINGWINDOW = "AttachToRunningWindow";
		private const string LAUNCHAPP = "LaunchApp";
		private const string WINDOWORIENTATION = "WindowOrientation";
		private const string SELECTPARTFORMAT = "SelectedPartFormat";
		private const string WINDOWCLASS = "WindowClass";
		private const string WINDOWTITLECOMPARISON = "WinTitleComparison";
		private const string WINCLASSCOMPARISON = "WinClassComparison";
		private const string SHOWSTATUS = "ShowStatus";
		private const string ORIENTATION = "Orientation";
		private const string WINDOWTITLESEARCHTYPE = "WindowTitleSearchType";
		private const string WINDOWCLASSSEARCHTYPE = "WindowClassSearchType";
		private const string DISABLEPROGRAMLAUNCH = "DisableProgramLaunch";
		private const string WINDOWTITLECLASSDELAY = "WindowTitleClassDelay";
		private const string PROGRAMLAUNCHDELAY = "ProgramLaunchDelay";
		private const string WINDOWTITLECASESENSITIVE = "WindowTitleCaseSensitive";
		private const string DOCUMENTID = "DocumentID";
		private const string FORMATPARTNUMBER = "FormatPartNumber";
		private const string PARTPADCHARACTER = "PartPadCharacter";
		private const string FORMATQTY = "FormatQty";
		private const string QTYPADCHARACTER = "QtyPadCharacter";
		private const string FORMATDESC = "FormatDesc";
		private const string DESCPADCHARACTER = "DescPadCharacter";
		private const string FORMATVIN = "FormatVIN";
		private const string VINPADCHARACTER = "VINPadCharacter";


		
		/// <summary>
		/// Reads each session setting from the element of that name anywhere in the document and
		/// starts from a fresh config, so any element that is absent or empty keeps the config's
		/// default. Boolean elements are parsed only when their text is non-empty. Boolean.Parse
		/// ignores case and surrounding white space, so " True " parses, but "yes" throws and stops
		/// the reading of everything after it.
		/// </summary>
		public static PIA4SessionConfig GetPIA4SessionConfigFromXml(XmlDocument doc)
		{
			PIA4SessionConfig sessConfig = new PIA4SessionConfig();
			try
			{
				// The "//" prefix is the XPath descendant axis, so an element such as SessionName
				// is matched at any depth, not only directly under the root.
				const string SESSIONNAME = @"//SessionName";
				const string PROGRAMPATH = @"//ProgramPath";
				const string COMMANDLINEARGS = @"//CommandLineArgs";
				const string REVERSELIST = @"//ReverseList";
				const string AUTORESIZE = @"//AutoResize";
				const string APPDOCKSIDE = @"//AppDockSide";
				const string WINDOWTITLE = @"//WindowTitle";
				const string FILENAME = @"//FileName";
				const string FILEFOLDER = @"//FileFolder";
				const string FILEACTION = @"//FileAction";
				const string FORMATNAME = @"//FormatName";
				const string WRITEFILEONLY = @"//WriteFileOnly";
				const string ATTACHTORUNNINGWINDOW = @"//AttachToRunningWindow";
				const string LAUNCHAPP = @"//LaunchApp";
				const string WINDOWORIENTATION = @"//WindowOrientation";
				const string SELECTPARTFORMAT = @"//SelectedPartFormat";
				const string SHOWSTATUS = @"//ShowStatus";


				
				sessConfig.SessionName = ISUtility.getXpathValues(doc, SESSIONNAME);
				sessConfig.ProgramPath = ISUtility.getXpathValues(doc, PROGRAMPATH);
				sessConfig.CommandLineArgs = ISUtility.getXpathValues(doc, COMMANDLINEARGS);
				sessConfig.WindowTitle = ISUtility.getXpathValues(doc, WINDOWTITLE);
				// This value is fixed and not read from the document, so window titles are always
				// matched with a contains search.
				sessConfig.WinTitleComparison = PIA4Constants.WINDOW_SEARCH_CONTAINS;
								
				// The value is fetched once for the length test and again for the parse. A missing
				// or empty element therefore leaves ReverseList at its default instead of making
				// Boolean.Parse throw.
				if (ISUtility.getXpathValues(doc, REVERSELIST).Length > 0)
				{
					sessConfig.ReverseList = Boolean.Parse(ISUtility.getXpathValues(doc, REVERSELIST));
				}

				if (ISUtility.getXpathValues(doc, AUTORESIZE).Length > 0)
				{
					sessConfig.AutoResize = Boolean.Parse(ISUtility.getXpathValues(doc, AUTORESIZE));
				}

				// String settings are assigned without a check, so an empty lookup result
				// overwrites whatever default the config had.
				sessConfig.AppDockSide = ISUtility.getXpathValues(doc, APPDOCKSIDE);
				sessConfig.FileName = ISUtility.getXpathValues(doc, FILENAME);
				sessConfig.FileFolder = ISUtility.getXpathValues(doc, FILEFOLDER);
				sessConfig.FileAction = ISUtility.getXpathValues(doc, FILEACTION);
				sessConfig.FormatName = ISUtility.getXpathValues(doc, FORMATNAME);
								
				if (ISUtility.getXpathValues(doc, WRITEFILEONLY).Length > 0)
				{
					sessConfig.WriteFileOnly = Boolean.Parse(ISUtility.getXpathValues(doc, WRITEFILEONLY));
				}
				if (ISUtility.getXpathValues(doc, ATTACHTORUNNINGWINDOW).Length > 0)
				{
					sessConfig.AttachToRunningWindow = Boolean.Parse(ISUtility.getXpathValues(doc, ATTACHTORUNNINGWINDOW));
				}
				if (ISUtility.getXpathValues(doc, LAUNCHAPP).Length > 0)
				{
					sessConfig.LaunchApp = Boolean.Parse(ISUtility.getXpathValues(doc, LAUNCHAPP));
				}
				if (ISUtility.getXpathValues(doc, WINDOWORIENTATION).Length > 0)
				{
					// The value is stored lowercased with invariant culture, so "Left" becomes
					// "left". AppDockSide, read above, is kept exactly as written.
					sessConfig.WindowOrientation = ISUtility.getXpathValues(doc, WINDOWORIENTATION).ToLowerInvariant();
				}
				if (ISUtility.getXpathValues(doc, SELECTPARTFORMAT).Length > 0)
				{
					sessConfig.SelectedPartFormat = Boolean.Parse(ISUtility.getXpathValues(doc, SELECTPARTFORMAT));
				}
				if (ISUtility.getXpathValues(doc, SHOWSTATUS).Length > 0)
				{
					sessConfig.ShowStatus = Boolean.Parse(ISUtility.getXpathValues(doc, SHOWSTATUS));
				}
			}
			catch (Exception ex)
			{
				// Only the message is logged, at Debug level. The caller gets the partly filled
				// config and has no sign that reading stopped early.
				PIAConfigUtilities.log.Debug("Exception reading session data::" + ex.Message);
			}

			return sessConfig;
		}

		/// <summary>
		/// Walks the DataKey list and takes the DataValue at the same index. The two lists must
		/// therefore line up one to one, and if the value list is shorter the read fails and the
		/// catch ends the loop. Unknown keys are skipped, and a repeated key overwrites the earlier
		/// value. SessionName is never set here; the caller assigns it.
		/// </summary>
		public static PIA4SessionConfig GetPIA3SessionConfigFromXml(XmlNodeList dataKeyNodeList, XmlNodeList dataValNodeList)
		{
			PIA4SessionConfig sessConfig = new PIA4SessionConfig();
			try
			{
				for (int dataPos = 0; dataPos < dataKeyNodeList.Count; dataPos++)
				{
					// Exact ordinal comparison: a key of "programpath" matches nothing and is
					// silently ignored.
					if (dataKeyNodeList[dataPos].InnerText.Equals(PROGRAMPATH))
					{
						sessConfig.ProgramPath = dataValNodeList[dataPos].InnerText;
					}
					else if (dataKeyNodeList[dataPos].InnerText.Equals(COMMANDLINEARGS))
					{
						sessConfig.CommandLineArgs = dataValNodeList[dataPos].InnerText;
					}
					else if (dataKeyNodeList[dataPos].InnerText.Equals(REVERSELIST))
					{
						// A value that is not true or false throws here, so no key after this pair
						// in the list is applied.
						sessConfig.ReverseList = Boolean.Parse(dataValNodeList[dataPos].InnerText);
					}
					else if (dataKeyNodeList[dataPos].InnerText.Equals(AUTORESIZE))
					{
						sessConfig.AutoResize = Boolean.Parse(dataValNodeList[dataPos].InnerText);
					}
					else if (dataKeyNodeList[dataPos].InnerText.Equals(ORIENTATION))
					{
						// One Orientation key fills two fields. For example, "Right" gives
						// AppDockSide "Right" and WindowOrientation "right".
						sessConfig.AppDockSide = dataValNodeList[dataPos].InnerText;
						sessConfig.WindowOrientation = dataValNodeList[dataPos].InnerText.ToLowerInvariant();
					}
					else if (dataKeyNodeList[dataPos].InnerText.Equals(WINDOWTITLESEARCHTYPE))
					{
						// The supplied search type only appears in the log. The comparison is
						// forced to contains, the same as in the element reader.
						log.Info("Window Title Search received as >" + dataValNodeList[dataPos].InnerText + "< and will be ignored and defaulted to >contains<");
						sessConfig.WinTitleComparison = PIA4Constants.WINDOW_SEARCH_CONTAINS;
					}
					else if (dataKeyNodeList[dataPos].InnerText.Equals(WINDOWCLASSSEARCHTYPE))
					{
						sessConfig.WinClassComparison = dataValNodeList[dataPos].InnerText;
					}
					else if (dataKeyNodeList[dataPos].InnerText.Equals(WINDOWTITLE))
					{
						sessConfig.WindowTitle = dataValNodeList[dataPos].InnerText;
					}
					else if (dataKeyNodeList[dataPos].InnerText.Equals(WINDOWCLASS))
					{
						sessConfig.WindowClass = dataValNodeList[dataPos].InnerText;
					}
					else if (dataKeyNodeList[dataPos].InnerText.Equals(DISABLEPROGRAMLAUNCH))
					{
						sessConfig.IsProgramLaunchDisabled = Boolean.Parse(dataValNodeList[dataPos].InnerText);
					}
					else if (dataKeyNodeList[dataPos].InnerText.Equals(WINDOWTITLECLASSDELAY))
					{
						// Int64.Parse accepts only whole numbers, so a value such as "1.5" or an
						// empty string throws and stops the loop.
						sessConfig.WinTitleClassDelay = Int64.Parse(dataValNodeList[dataPos].InnerText);
					}
					else if (dataKeyNodeList[dataPos].InnerText.Equals(PROGRAMLAUNCHDELAY))
					{
						sessConfig.WinProgramLaunchDelay = Int64.Parse(dataValNodeList[dataPos].InnerText);
					}
					else if (dataKeyNodeList[dataPos].InnerText.Equals(WINDOWTITLECASESENSITIVE))
					{
						sessConfig.WinTitleCaseSensitive = Boolean.Parse(dataValNodeList[dataPos].InnerText);
					}
					else if (dataKeyNodeList[dataPos].InnerText.Equals(PARTFORMAT))
					{
						// In the key/value shape the format name arrives under the PartFormat key,
						// while the element reader reads FormatName.
						sessConfig.FormatName = dataValNodeList[dataPos].InnerText;
					}
					else if (dataKeyNodeList[dataPos].InnerText.Equals(FILENAME))
					{
						sessConfig.FileName = dataValNodeList[dataPos].InnerText;
					}
					else if (dataKeyNodeList[dataPos].InnerText.Equals(FILEFOLDER))
					{
						sessConfig.FileFolder = dataValNodeList[dataPos].InnerText;
					}
					else if (dataKeyNodeList[dataPos].InnerText.Equals(FILEACTION))
					{
						sessConfig.FileAction = dataValNodeList[dataPos].InnerText;
					}
					else if (dataKeyNodeList[dataPos].InnerText.Equals(WRITEFILEONLY))
					{
						sessConfig.WriteFileOnly = Boolean.Parse(dataValNodeList[dataPos].InnerText);
					}
				}
			}
			catch (Exception ex)
			{
				PIAConfigUtilities.log.Debug("Exception reading session data::" + ex.Message);
			}

			return sessConfig;

		}

		// This function is to validate session data for well formed XML
		public static bool IsValidSessionData(string requestData)
		{
			// An empty string or any text that LoadXml rejects makes this return false. Only
			// well-formedness is tested; element names and values are not examined.
			bool isValidData = false;
			XmlDocument doc = new XmlDocument();

			try
			{
				doc.LoadXml(requestData);
				isValidData = true;
			}
			catch (Exception)
			{
				// The logged text is the same for every failure and does not include the parser's
				// reason.
				log.Error("strSessionDataXML is not a valid XML document in function PIA4InitializeSession for session");
				isValidData = false;
			}

			return isValidData;
		}
		

		/// <summary>
		/// Builds a part format from the key/value shape. The name comes from the DocumentID
		/// attribute of the part-list nodes, and the key/value pairs are matched by index, as in
		/// the session reader. If a part-list node lacks that attribute, reading the value throws
		/// before any key is processed, so only defaults are returned.
		/// </summary>
		public static PIA4PartFormat GetPIA3PartFormatFromXml(XmlNodeList partFormatKeyNodeList, XmlNodeList partFormatValNodeList, XmlNodeList partList)
		{
			PIA4PartFormat partFormatConfig = new PIA4PartFormat();
			try
			{								
					// When the list holds several nodes, each one overwrites the name, so the last
					// node's DocumentID is kept. An empty list leaves the name at its default.
					foreach (XmlNode partFormatNode in partList)
					{
						partFormatConfig.PartFormatName = partFormatNode.Attributes[DOCUMENTID].Value;
				    }
					
					for (int dataPos = 0; dataPos < partFormatKeyNodeList.Count; dataPos++)
					{
						if (partFormatKeyNodeList[dataPos].InnerText.Equals(HEADER))
						{
							partFormatConfig.Header = partFormatValNodeList[dataPos].InnerText;
						}
						else if (partFormatKeyNodeList[dataPos].InnerText.Equals(TRAILER))
						{
							partFormatConfig.Trailer = partFormatValNodeList[dataPos].InnerText;
						}
						else if (partFormatKeyNodeList[dataPos].InnerText.Equals(RECORD))
						{
							partFormatConfig.Record = partFormatValNodeList[dataPos].InnerText;
						}
						else if (partFormatKeyNodeList[dataPos].InnerText.Equals(SEPARATOR))
						{
							partFormatConfig.Separator = partFormatValNodeList[dataPos].InnerText;
						}
						else if (partFormatKeyNodeList[dataPos].InnerText.Equals(FORMATPARTNUMBER))
						{
							// The IsFormat flags are set only from their own keys. Unlike the
							// element reader, the length, alignment and pad keys below are applied
							// even when the matching flag is false or absent.
							partFormatConfig.IsFormatPartNumber = Boolean.Parse(partFormatValNodeList[dataPos].InnerText);
						}
						else if (partFormatKeyNodeList[dataPos].InnerText.Equals(PARTFORMATLENGTH))
						{
							// A non-numeric length, for example "ten", throws FormatException, so
							// later pairs such as Trailer or MaxRecords keep their defaults.
							partFormatConfig.PartFieldLength = Int32.Parse(partFormatValNodeList[dataPos].InnerText);
						}
						else if (partFormatKeyNodeList[dataPos].InnerText.Equals(PARTALIGNMENT))
						{
							// Alignments are stored lowercased. Pad values below are kept exactly
							// as given, including spaces.
							partFormatConfig.PartAlignment = partFormatValNodeList[dataPos].InnerText.ToLowerInvariant();
						}
						else if (partFormatKeyNodeList[dataPos].InnerText.Equals(PARTPADCHARACTER))
						{
							partFormatConfig.PartPad = partFormatValNodeList[dataPos].InnerText;
						}
						else if (partFormatKeyNodeList[dataPos].InnerText.Equals(FORMATQTY))
						{
							partFormatConfig.IsFormatQty = Boolean.Parse(partFormatValNodeList[dataPos].InnerText);
						}
						else if (partFormatKeyNodeList[dataPos].InnerText.Equals(QTYFIELDLENGTH))
						{
							partFormatConfig.QtyFieldLength = Int32.Parse(partFormatValNodeList[dataPos].InnerText);
						}
						else if (partFormatKeyNodeList[dataPos].InnerText.Equals(QTYALIGNMENT))
						{
							partFormatConfig.QtyAlignment = partFormatValNodeList[dataPos].InnerText.ToLowerInvariant();
						}
						else if (partFormatKeyNodeList[dataPos].InnerText.Equals(QTYPADCHARACTER))
						{
							partFormatConfig.QtyPad = partFormatValNodeList[dataPos].InnerText;
						}
						else if (partFormatKeyNodeList[dataPos].InnerText.Equals(FORMATDESC))
						{
							partFormatConfig.IsFormatDesc = Boolean.Parse(partFormatValNodeList[dataPos].InnerText);
						}
						else if (partFormatKeyNodeList[dataPos].InnerText.Equals(DESCFIELDLENGTH))
						{
							partFormatConfig.DescFieldLength = Int32.Parse(partFormatValNodeList[dataPos].InnerText);
						}
						else if (partFormatKeyNodeList[dataPos].InnerText.Equals(DESCALIGNMENT))
						{
							partFormatConfig.DescAlignment = partFormatValNodeList[dataPos].InnerText.ToLowerInvariant();
						}
						else if (partFormatKeyNodeList[dataPos].InnerText.Equals(DESCPADCHARACTER))
						{
							partFormatConfig.DescPad = partFormatValNodeList[dataPos].InnerText;
						}
						else if (partFormatKeyNodeList[dataPos].InnerText.Equals(FORMATVIN))
						{
							partFormatConfig.IsFormatVIN = Boolean.Parse(partFormatValNodeList[dataPos].InnerText);
						}
						else if (partFormatKeyNodeList[dataPos].InnerText.Equals(VINFIELDLENGTH, StringComparison.InvariantCultureIgnoreCase))
						{
							partFormatConfig.VinFieldLength = Int32.Parse(partFormatValNodeList[dataPos].InnerText);
						}
						else if (partFormatKeyNodeList[dataPos].InnerText.Equals(VINALIGNMENT, StringComparison.InvariantCultureIgnoreCase))
						{
							partFormatConfig.VinAlignment = partFormatValNodeList[dataPos].InnerText.ToLowerInvariant();
						}
						else if (partFormatKeyNodeList[dataPos].InnerText.Equals(VINPADCHARACTER))
						{
							partFormatConfig.VinPad = partFormatValNodeList[dataPos].InnerText;
						}
						else if (partFormatKeyNodeList[dataPos].InnerText.Equals(MAXRECORDS))
						{
							partFormatConfig.MaxRecords = Int32.Parse(partFormatValNodeList[dataPos].InnerText);
						}
					}
				
				
			}
			catch (Exception ex)
			{
				PIAConfigUtilities.log.Debug("Exception reading parts format data::" + ex.Message);
			}

			return partFormatConfig;
		}


		/// <summary>
		/// Reads a part format from the element shape. Each field group (part number, quantity,
		/// description, VIN) is applied only when its IsFormat element is exactly "true", and the
		/// group's length is then parsed with Int32.Parse. Example: IsFormatPartNumber "true" with
		/// an empty PartFieldLength sets alignment and pad, then throws. The quantity, description,
		/// VIN, header and trailer settings then all stay at their defaults.
		/// </summary>
		public static PIA4PartFormat GetPIA4PartFormatFromXml(XmlDocument doc)
		{
			PIA4PartFormat partFormatConfig = new PIA4PartFormat();
			log.Debug("GetPIA4PartFormatFromXml enter");
			try
			{
				// These locals hide the class constants of the same names, and the "//" prefix
				// lets each element be found at any depth.
				const string PARTFORMATNAME = @"//PartFormatName";
				const string FILENAME = @"//FileName";
				const string FILEPATH = @"//FilePath";
				const string WRITEMODE = @"//WriteMode";
				const string ENCODING = @"//Encoding";
				const string ESCAPEXML = @"//EscapeXml";
				const string PARTFORMATLENGTH = @"//PartFieldLength";
				const string PARTALIGNMENT = @"//PartAlignment";
				const string PARTPAD = @"//PartPad";
				const string QTYFIELDLENGTH = @"//QtyFieldLength";
				const string QTYALIGNMENT = @"//QtyAlignment";
				const string QTYPAD = @"//QtyPad";
				const string DESCFIELDLENGTH = @"//DescFieldLength";
				const string DESCALIGNMENT = @"//DescAlignment";
				const string DESCPAD = @"//DescPad";
				const string VINFIELDLENGTH = @"//VinFieldLength";
				const string VINALIGNMENT = @"//VinAlignment";
				const string VINPAD = @"//VinPad";
				const string HEADER = @"//Header";
				const string RECORD = @"//Record";
				const string SEPARATOR = @"//Separator";
				const string TRAILER = @"//Trailer";
				const string MAXRECORDS = @"//MaxRecords";
				const string ISFORMATPARTNUMBER = @"//IsFormatPartNumber";
				const string ISFORMATQTY = @"//IsFormatQty";
				const string ISFORMATDESC = @"//IsFormatDesc";
				const string ISFORMATVIN = @"//IsFormatVIN";


				
				partFormatConfig.PartFormatName = ISUtility.getXpathValues(doc, PARTFORMATNAME);
				partFormatConfig.FileName = ISUtility.getXpathValues(doc, FILENAME);
				partFormatConfig.FilePath = ISUtility.getXpathValues(doc, FILEPATH);
				
				// The flag is fetched twice: once for the exact comparison and again for
				// Boolean.Parse, which at this point can only see "true".
				if (string.Equals(ISUtility.getXpathValues(doc, ISFORMATPARTNUMBER), fieldTrue, StringComparison.InvariantCulture))
				{
					partFormatConfig.IsFormatPartNumber = Boolean.Parse(ISUtility.getXpathValues(doc, ISFORMATPARTNUMBER));
					partFormatConfig.PartAlignment = ISUtility.getXpathValues(doc, PARTALIGNMENT).ToLowerInvariant();
					partFormatConfig.PartPad = ISUtility.getXpathValues(doc, PARTPAD);
					partFormatConfig.PartFieldLength = Int32.Parse(ISUtility.getXpathValues(doc, PARTFORMATLENGTH));
				}
				if (string.Equals(ISUtility.getXpathValues(doc, ISFORMATQTY),fieldTrue, StringComparison.InvariantCulture))
				{
					partFormatConfig.IsFormatQty = Boolean.Parse(ISUtility.getXpathValues(doc, ISFORMATQTY));
					partFormatConfig.QtyAlignment = ISUtility.getXpathValues(doc, QTYALIGNMENT).ToLowerInvariant();
					partFormatConfig.QtyPad = ISUtility.getXpathValues(doc, QTYPAD);
					partFormatConfig.QtyFieldLength = Int32.Parse(ISUtility.getXpathValues(doc, QTYFIELDLENGTH));
				}
				if (string.Equals(ISUtility.getXpathValues(doc, ISFORMATDESC), fieldTrue, StringComparison.InvariantCulture))
				{
					partFormatConfig.IsFormatDesc = Boolean.Parse(ISUtility.getXpathValues(doc, ISFORMATDESC));
					// The description and VIN groups parse the length before alignment and pad. A
					// bad length in those groups therefore leaves the alignment and pad unset too,
					// unlike the part and quantity groups.
					partFormatConfig.DescFieldLength = Int32.Parse(ISUtility.getXpathValues(doc, DESCFIELDLENGTH));
					partFormatConfig.DescAlignment = ISUtility.getXpathValues(doc, DESCALIGNMENT).ToLowerInvariant();
					partFormatConfig.DescPad = ISUtility.getXpathValues(doc, DESCPAD);
				}
				if (string.Equals(ISUtility.getXpathValues(doc, ISFORMATVIN), fieldTrue, StringComparison.InvariantCulture))
				{
					partFormatConfig.IsFormatVIN = Boolean.Parse(ISUtility.getXpathValues(doc, ISFORMATVIN));
					partFormatConfig.VinFieldLength = Int32.Parse(ISUtility.getXpathValues(doc, VINFIELDLENGTH));
					partFormatConfig.VinAlignment = ISUtility.getXpathValues(doc, VINALIGNMENT).ToLowerInvariant();
					partFormatConfig.VinPad = ISUtility.getXpathValues(doc, VINPAD);
				}
				
				// The assignment is skipped only when the lookup result is null. An empty result
				// still replaces the default Header, and the same applies to Record, Separator,
				// Trailer, WriteMode and Encoding.
				if (ISUtility.getXpathValues(doc, HEADER) != null)
				{
					partFormatConfig.Header = ISUtility.getXpathValues(doc, HEADER);
				}
				if (ISUtility.getXpathValues(doc, RECORD) != null)
				{
					partFormatConfig.Record = ISUtility.getXpathValues(doc, RECORD);
				}
				if (ISUtility.getXpathValues(doc, SEPARATOR) != null)
				{
					partFormatConfig.Separator = ISUtility.getXpathValues(doc, SEPARATOR);
				}
				if (ISUtility.getXpathValues(doc, TRAILER) != null)
				{
					partFormatConfig.Trailer = ISUtility.getXpathValues(doc, TRAILER);
				}
				// MaxRecords must also be non-blank after Trim before it is parsed, so an element
				// holding only spaces keeps the default instead of throwing. EscapeXml below is
				// guarded the same way.
				if (ISUtility.getXpathValues(doc, MAXRECORDS) != null && ISUtility.getXpathValues(doc, MAXRECORDS).Trim().Length > 0)
				{
					partFormatConfig.MaxRecords = Int32.Parse(ISUtility.getXpathValues(doc, MAXRECORDS));
				}
				if (ISUtility.getXpathValues(doc, WRITEMODE) != null)
				{
					partFormatConfig.WriteMode = ISUtility.getXpathValues(doc, WRITEMODE);
				}
				if (ISUtility.getXpathValues(doc, ENCODING) != null)
				{
					partFormatConfig.Encoding = ISUtility.getXpathValues(doc, ENCODING);
				}
				if (ISUtility.getXpathValues(doc, ESCAPEXML) != null && ISUtility.getXpathValues(doc, ESCAPEXML).Trim().Length > 0)
				{
					partFormatConfig.EscapeXml = Boolean.Parse(ISUtility.getXpathValues(doc, ESCAPEXML));
				}
			}
			catch (Exception ex)
			{
				PIAConfigUtilities.log.Debug("Exception reading parts format data::" + ex.Message);
			}
			return partFormatConfig;
		}

		
		/// <summary>
		/// The string is turned into a document before GetPIA4PartFormatFromXml is entered. Any
		/// exception from that conversion therefore reaches the caller, because it is raised
		/// outside that method's try block.
		/// </summary>
		public static PIA4PartFormat GetFilewriterRequestBeanFromFormatData(string partFormat)       
		{
			
			return PIAConfigUtilities.GetPIA4PartFormatFromXml(ISUtility.getDocumentFromRequest(partFormat));
		}
	
	

		/// <summary>
		/// Chooses a reader from the shape of the session data and returns a non-null config in
		/// every case. sessionData must not be null, since its Length is read before any check.
		/// Empty data skips parsing and yields a default config.
		/// </summary>
		public static PIA4SessionConfig GetSessionConfigFromSessionData(string strClientID, string strSessionName, string sessionData)
		{
			log.Debug("GetSessionConfigFromSessionData enter");
			PIA4SessionConfig requestBean = null;
			
			if (sessionData.Length > 0)
			{
				// The key/value test comes first, so data that has both a part list and a
				// SessionName element is read as the key/value shape.
				XmlNodeList partList = ISUtility.getXmlDocNodeList(sessionData, PIA4Constants.PARTLIST);
				XmlDocument doc = ISUtility.getDocumentFromRequest(sessionData);
				// This value only decides whether the element shape applies. The SessionName
				// stored on the result always comes from strSessionName.
				String sessName = ISUtility.getXpathValues(doc, "//SessionName");
				//For PIA 3.0 requests
				if (partList  != null && partList.Count > 0)
				{
					log.Debug("PIA3 configuration received");
					XmlNodeList dataKeyNodeList = ISUtility.getXmlDocNodeList(sessionData, PIA4Constants.DATAKEY);
					XmlNodeList dataValNodeList = ISUtility.getXmlDocNodeList(sessionData, PIA4Constants.DATAVALUE);

					requestBean = PIAConfigUtilities.GetPIA3SessionConfigFromXml(dataKeyNodeList, dataValNodeList);
					// Sets the name from the parameter because the key/value reader never assigns
					// SessionName.
					requestBean.SessionName = strSessionName;
				}
				//For PIA4.0 and above requests
				else if (sessName != null && !string.Equals(sessName, ""))
				{
					log.Debug("PIA4 configuration received>>" + sessionData);
					requestBean = PIAConfigUtilities.GetPIA4SessionConfigFromXml(ISUtility.getDocumentFromRequest(sessionData));
					// Overwrites the SessionName the element reader took from the XML with the
					// caller's strSessionName.
					requestBean.SessionName = strSessionName;					
				}
			}


			// This fallback covers empty data and data matching neither shape, so callers never
			// receive null.
			if (requestBean == null)
			{
				requestBean = new PIA4SessionConfig();
				requestBean.SessionName = strSessionName;				
			}

			log.Debug("getConfigurationRequestBeanFromSessionData exit");
			return requestBean;
		}

		
	}

}
