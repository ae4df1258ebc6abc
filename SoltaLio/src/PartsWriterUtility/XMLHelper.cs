/*
 * Reads an XML string in one forward pass and feeds each node to startElement, characters and
 * endElement, which act like SAX callbacks sharing this instance's fields. startElement clears the
 * text buffer, characters appends to it, and endElement uses the buffered text according to the
 * closing element's name. That text may become the single output value, a run-time token, or a
 * field of the current PartInfo, which joins partsInfoVector when its Part element closes. Set the
 * input names before calling parseString, because endElement compares against them while reading.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml.Serialization;
using System.Xml;
using log4net;

namespace SoltaLio.PartsWriterUtility
{
	[System.Runtime.InteropServices.ComVisible(false)]
	public class XMLHelper
	{
		/// <summary>
		/// Starts empty and is only ever set to the text SpecialToken, so the Value and Token
		/// checks in endElement match either when specialTokenNameInput is SpecialToken and one has
		/// been seen, or while both are still empty.
		/// </summary>
		private string specialTokenName = "";
		/// <summary>
		/// Text of the element being read; for &lt;Qty&gt;3&lt;/Qty&gt; it holds 3 when Qty closes.
		/// </summary>
		private string specialTokenValue = "";
		/// <summary>
		/// Later matches overwrite earlier ones, so the last matching element wins; it stays
		/// unchanged if nothing matches.
		/// </summary>
		private string specialTokenValueOut = "";
		private string specialTokenNameInput = "";
		private string xmlFormatNameInput = "";
		private static string SPECIAL_TOKEN = "SpecialToken";
		/// <summary>
		/// Gets the name of every start element while xmlFormatNameInput equals
		/// Constants.EXTRA_TOKENS; as a set, a repeated name is kept once.
		/// </summary>
		private HashSet<string> tokenSet = new HashSet<string>();
		private HashSet<string> runTimeTokens = new HashSet<string>();
		public List<PartInfo> partsInfoVector = new List<PartInfo>();
		private PartInfo partInfo;

		public string getSpecialTokenNameInput()
		{
			return specialTokenNameInput;
		}

		public void setSpecialTokenNameInput(string specialTokenNameInput)
		{
			this.specialTokenNameInput = specialTokenNameInput;
		}

		public void setXmlFormatNameInput(string xmlFormatNameInput)
		{
			this.xmlFormatNameInput = xmlFormatNameInput;
		}

		public string getSpecialTokenValueOut()
		{
			return specialTokenValueOut;
		}

		public HashSet<string> getTokenSet()
		{
			return tokenSet;
		}

		public List<PartInfo> getPartsInfoVector()
		{
			return partsInfoVector;
		}

		public string parseString(string templateString, string specialTokenName, string enCodeValue)
		{

			try
			{
				// A new list replaces the old one on each parse, so a list taken earlier from
				// getPartsInfoVector keeps only the earlier parse's parts.
				partsInfoVector = null;
				partsInfoVector = new List<PartInfo>();
				if (templateString.Length > 0)
				{
					Encoding encoding = FileWritingUtility.GetEncoding(enCodeValue);
					System.IO.StreamReader sr = new System.IO.StreamReader(new MemoryStream (encoding.GetBytes(templateString)), encoding);
					XmlReaderSettings settings = new XmlReaderSettings();
					settings.IgnoreWhitespace = true;
					settings.IgnoreComments = true;
					using (XmlReader reader = XmlReader.Create(sr, settings))
					{
						// MoveToContent stops on the root element and the first Read moves past
						// it, so startElement never sees the root, though its closing tag still
						// reaches endElement.
						reader.MoveToContent();
						while (reader.Read())
						{
							if (reader.IsStartElement())
							{
								startElement(reader.Name);
							}
							else if (reader.NodeType.ToString().Equals("Text") || reader.NodeType.ToString().Equals("CDATA"))
							{
								characters(reader.Value.ToCharArray(), 0, reader.Value.Length);
							}
							else
							{
								// Other nodes, chiefly end tags, arrive here. An empty element
								// such as <Qty/> produces no end node, so endElement never runs
								// for it and its field stays unset.
								endElement(reader.Name);
							}
						}
					}
						
				}
			}
			catch (Exception ex)
			{
				// Errors, including PartsWriterException from endElement, are rethrown as
				// PartsWriterException with their message, so no partial output is returned.
				throw new PartsWriterException(ex.Message);
			}
			return specialTokenValueOut;
		}

		/// <summary>
		/// Clearing the buffer here drops any text a parent held before a child element starts.
		/// </summary>
		public void startElement(String qName)
		{
			specialTokenValue = "";
			if (xmlFormatNameInput.Equals(Constants.EXTRA_TOKENS))
			{
				tokenSet.Add(qName);
			}
			if (qName.Equals(SPECIAL_TOKEN))
			{
				specialTokenName = qName;
			}
			if (qName.Equals("Part"))
			{
				partInfo = new PartInfo();
			}
		}

		public void characters(char[] ch, int start, int length)
		{
			specialTokenValue += (new string(ch, start, length));
		}

		public void endElement(String qName)
		{
			try
			{
				if (qName.Equals(Constants.VALUE))
				{
					if (specialTokenName.Equals(specialTokenNameInput))
					{
						specialTokenValueOut = specialTokenValue;
					}
				}
				else if (qName.Equals(Constants.CONFIGURATION_TYPE))
				{
					runTimeTokens.Add(specialTokenValue);
				}
				else if (qName.Equals(xmlFormatNameInput))
				{
					specialTokenValueOut = specialTokenValue;
				}
				else if (qName.Equals(Constants.TOKEN))
				{
					if (specialTokenName.Equals(specialTokenNameInput))
					{
						specialTokenValueOut = specialTokenValue;
					}
				}
				else if (qName.Equals(Constants.PART_NUMBER_TOKEN))
				{
					// partInfo is null if a field closes before any Part has started; the
					// resulting NullReferenceException becomes a PartsWriterException.
					partInfo.setPartNumber(FileWritingUtility.getDeCodeData(specialTokenValue));
				}
				else if (qName.Equals(Constants.DESCRIPTION_TOKEN))
				{
					partInfo.setDescription(FileWritingUtility.getDeCodeData(specialTokenValue));
				}
				else if (qName.Equals(Constants.QTY_TOKEN))
				{
					partInfo.setQty(FileWritingUtility.getDeCodeData(specialTokenValue));
				}
				else if (qName.Equals(Constants.PART_TYPE_TOKEN))
				{
					partInfo.setPartType(FileWritingUtility.getDeCodeData(specialTokenValue));
				}
				else if (qName.Equals("Weight"))
				{
					partInfo.setWeight(FileWritingUtility.getDeCodeData(specialTokenValue));
				}
				else if (qName.Equals("RetCode"))
				{
					partInfo.setRetCode(FileWritingUtility.getDeCodeData(specialTokenValue));
				}
				// A separate if rather than part of the chain, so closing Part always appends the
				// current partInfo.
				if (qName.Equals("Part"))
				{
					partsInfoVector.Add(partInfo);
				}
			}
			catch (Exception e)
			{
				throw new PartsWriterException(e.Message);
			}
		}

		/// <summary>
		/// Returns the text of the last element named tokenName, using a fresh helper so no state
		/// from other parses carries over; for example, tokenName Header over
		/// &lt;Format&gt;&lt;Header&gt;H&lt;/Header&gt;&lt;/Format&gt; gives H.
		/// </summary>
		public static string parseStringXmlFormat(string formatString, string tokenName, string enCodeValue)
		{
			XMLHelper saxHndl = new XMLHelper();
			saxHndl.setXmlFormatNameInput(tokenName);
			String specialTokenValue = "";
			try
			{
				specialTokenValue = saxHndl.parseString(formatString, tokenName, enCodeValue);
			}
			catch (Exception e)
			{
				throw new PartsWriterException(e.Message);
			}
			return specialTokenValue;
		}
	}
}
