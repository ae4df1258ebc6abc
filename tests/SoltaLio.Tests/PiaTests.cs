/*
 * Tests of the PIA3 jobs through SoltaLio.handleRequest, run against the PQIntegrationAssistant3
 * stand-in, and of the non-window PIA4 rules that run on Mono: reading session data and formats in
 * both layouts, and turning a format into a template that formats parts.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using SoltaLio.Domain;
using SoltaLio.PartsWriterUtility;
using SoltaLio.Pia;
using Xunit;
using static SoltaLio.Tests.TestSupport;

namespace SoltaLio.Tests
{
    public class PiaTests
    {
        /// <summary>
        /// In the PIA3 layout, keys sit in Field0 and values in Field1, paired by position inside a
        /// PartsList whose DocumentID names the session.
        /// </summary>
        private const string Pia3SessionData = "<Session><PartsList DocumentID=\"Orders\"><Field0>ProgramPath</Field0><Field1>notepad.exe</Field1>"
            + "<Field0>Orientation</Field0><Field1>Right</Field1><Field0>ReverseList</Field0><Field1>true</Field1>"
            + "<Field0>PartFormat</Field0><Field1>CSV</Field1></PartsList></Session>";

        /// <summary>
        /// The escaped &amp;lt; and &amp;gt; in Record give placeholders such as &lt;Part #&gt;
        /// once parsed. The part number is right-aligned and padded with zeros to 6 characters.
        /// </summary>
        private const string Pia4Format = "<PIA4PartFormat><PartFormatName>CSV</PartFormatName><Header>H</Header>"
            + "<Record>&lt;Part #&gt;;&lt;Quantity&gt;;&lt;Description&gt;</Record><Separator>|</Separator><Trailer>T</Trailer>"
            + "<IsFormatPartNumber>true</IsFormatPartNumber><PartFieldLength>6</PartFieldLength><PartAlignment>Right</PartAlignment>"
            + "<PartPad>0</PartPad><MaxRecords>5</MaxRecords></PIA4PartFormat>";

        private static string Decode(string base64)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(base64));
        }

        /// <summary>
        /// A null clientId leaves the ClientId parameter out. PartFormats is built by hand as a
        /// Value with an encoding attribute holding the base64 format.
        /// </summary>
        private static string Session(string clientId)
        {
            return (clientId == null ? "" : Param("ClientId", clientId)) + Param("SessionName", "Orders")
                + Param("SessionData", Pia3SessionData, true)
                + "<Parameter><Name>PartFormats</Name><Value encoding=\"base64\">" + Convert.ToBase64String(Encoding.UTF8.GetBytes(Pia4Format)) + "</Value></Parameter>";
        }

        /// <summary>
        /// The first part number is sent base64-encoded with an encoding attribute and the second
        /// is sent plain; the expected log shows both decoded.
        /// </summary>
        private const string TwoParts = "<Picklist><Part><PartNumber encoding=\"base64\">UC0xMDA=</PartNumber><Quantity>2</Quantity><Description>Oil filter</Description></Part>"
            + "<Part><PartNumber>P-200</PartNumber><Quantity>1</Quantity><Description>Brake pad</Description></Part></Picklist>";

        [Fact]
        public void SetupSessionThenGetSessionDataGivesItsDataAndFormats()
        {
            Assert.Equal("Orders", ReturnValue(Send("PIA3", "setupSessionEX", Session("C1"))));

            // This request is sent without parameters and answers from the session set up just
            // before.
            string reply = Send("PIA3", "getSessionData");
            Assert.Equal(Pia3SessionData, Decode(ReturnValue(reply)));
            // The formats come back under their own PartFormats element, still base64-encoded.
            Assert.Equal(Pia4Format, Decode(Xpath(reply, "/AirAxBridgeResponse/ResponseDataArea/PartFormats/Value")));
        }

        [Fact]
        public void ProcessPartsHandsBothPartsInOrderToTheComponent()
        {
            // The log sits beside the test assembly and is deleted first, so only this request's
            // lines are read.
            string log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PQIntegrationAssistant3.log");
            File.Delete(log);

            Assert.Equal("TRUE", ReturnValue(Send("PIA3", "processPartsEX", Session("C2"), TwoParts)));
            // The log holds one line per part, "ClientId - SessionName: number, quantity,
            // description", in the order the parts were sent.
            Assert.Equal(new[] { "C2 - Orders: P-100, 2, Oil filter", "C2 - Orders: P-200, 1, Brake pad" }, File.ReadAllLines(log));
        }

        [Fact]
        public void GetLanguageGivesTheChangedCulture()
        {
            Assert.Equal("TRUE", ReturnValue(Send("PIA3", "changeLanguage", Param("Language", "fr-FR"))));
            Assert.Equal("fr-FR", ReturnValue(Send("PIA3", "getLanguage")));
        }

        [Fact]
        public void SendPreConfigPartFormatsIsUnsupportedByPia3()
        {
            // PIA3 answers this method with fault 500.
            Assert.Equal("500", FaultCode(Send("PIA3", "sendPreConfigPartFormats", Session("C3"))));
        }

        [Fact]
        public void ProcessPartsWithoutClientIdIsAFault()
        {
            string reply = Send("PIA3", "processPartsEX", Session(null), TwoParts);
            Assert.Equal("500", FaultCode(reply));
            // The fault string names the missing clientID parameter.
            Assert.Equal("Parameter must not be null, clientID", Xpath(reply, "/AirAxBridgeFault/Fault/FaultString"));
        }

        [Fact]
        public void Pia3LayoutIsReadFromKeyValuePairs()
        {
            // Orientation Right gives both AppDockSide Right and the lower-cased WindowOrientation
            // right. ReverseList and PartFormat are read from their text values.
            PIA4SessionConfig session = PIAConfigUtilities.GetSessionConfigFromSessionData("C1", "C1 - Orders", Pia3SessionData);
            Assert.Equal(new object[] { "C1 - Orders", "notepad.exe", "Right", "right", true, "CSV" },
                new object[] { session.SessionName, session.ProgramPath, session.AppDockSide, session.WindowOrientation, session.ReverseList, session.FormatName });

            string format = "<Format><PartsList DocumentID=\"TAB\"><Field0>Record</Field0><Field1>%PartNumber%</Field1>"
                + "<Field0>FormatPartNumber</Field0><Field1>true</Field1><Field0>PartFieldLength</Field0><Field1>8</Field1></PartsList></Format>";
            // Keys, values and PartsList nodes are passed as three separate node lists. DocumentID
            // TAB becomes the format's name, and the text "8" becomes the number 8.
            PIA4PartFormat partFormat = PIAConfigUtilities.GetPIA3PartFormatFromXml(ISUtility.getXmlDocNodeList(format, PIA4Constants.DATAKEY),
                ISUtility.getXmlDocNodeList(format, PIA4Constants.DATAVALUE), ISUtility.getXmlDocNodeList(format, PIA4Constants.PARTLIST));
            Assert.Equal(new object[] { "TAB", "%PartNumber%", true, 8 },
                new object[] { partFormat.PartFormatName, partFormat.Record, partFormat.IsFormatPartNumber, partFormat.PartFieldLength });
        }

        [Fact]
        public void Pia4LayoutIsReadFromElements()
        {
            string sessionData = "<PIA4SessionConfig><SessionName>Other</SessionName><WindowTitle>Notepad</WindowTitle>"
                + "<WindowOrientation>Left</WindowOrientation><WriteFileOnly>true</WriteFileOnly><FormatName>CSV</FormatName></PIA4SessionConfig>";
            // SessionName comes from the name passed in, not from the data's Other, and Left is
            // lower-cased.
            PIA4SessionConfig session = PIAConfigUtilities.GetSessionConfigFromSessionData("C1", "C1 - Orders", sessionData);
            Assert.Equal(new object[] { "C1 - Orders", "Notepad", "left", true, "CSV" },
                new object[] { session.SessionName, session.WindowTitle, session.WindowOrientation, session.WriteFileOnly, session.FormatName });

            PIA4PartFormat partFormat = PIAConfigUtilities.GetFilewriterRequestBeanFromFormatData(Pia4Format);
            // PartAlignment Right is read as right, and MaxRecords as the number 5.
            Assert.Equal(new object[] { "CSV", "H", true, 6, "right", "0", 5 },
                new object[] { partFormat.PartFormatName, partFormat.Header, partFormat.IsFormatPartNumber, partFormat.PartFieldLength, partFormat.PartAlignment, partFormat.PartPad, partFormat.MaxRecords });
        }

        [Fact]
        public void FormatTemplateFormatsParts()
        {
            PIA4PartFormat partFormat = PIAConfigUtilities.GetFilewriterRequestBeanFromFormatData(Pia4Format);
            string template = new FileFormatter().ConvertRequestBeanToFormatTemplate(partFormat, new PIA4SessionConfig());

            string parts = "<Parts><Part><PartNumber>123</PartNumber><Quantity>2</Quantity><Description>Oil filter</Description></Part>"
                + "<Part><PartNumber>45</PartNumber><Quantity>1</Quantity><Description>Brake pad</Description></Part></Parts>";
            // Header H and trailer T are written with no line breaks, and records are joined by
            // the separator |. Part numbers 123 and 45 become 000123 and 000045, while Quantity
            // and Description are used unchanged.
            Assert.Equal("H000123;2;Oil filter|000045;1;Brake padT", GenericPartsWriter.getFormattedData(parts, template, new string[] { }));
        }
    }
}
