/*
 * The PW destination through SoltaLio.handleRequest, as IPS.exe calls it: writeTheFile with each
 * formatter, the write modes and a request without parts. Each writes into a temporary folder and
 * reads the file back.
 */
using System;
using System.IO;
using Xunit;

namespace SoltaLio.Tests
{
    public class PartsWriterTests
    {
        /// <summary>
        /// Two parts; the second description is longer than the Generic field.
        /// </summary>
        private const string Parts = "<Parts><Part><PartNumber>AB123</PartNumber><Qty>2</Qty><Description>Brake pad</Description></Part>"
            + "<Part><PartNumber>XY9</PartNumber><Qty>10</Qty><Description>Oil filter element</Description></Part></Parts>";

        /// <summary>
        /// The Generic template, with its write mode as {0}, and the file it writes for Parts.
        /// </summary>
        private const string Generic = "<FormatTemplate><PartFormatName>Generic</PartFormatName><Encoding>UTF-8</Encoding>"
            + "<WriteMode>{0}</WriteMode><Header><Token>ORDER %OrderNumber%%CR%%LF%</Token></Header>"
            + "<Record><Token>%PartNumber%|%Qty%|%Description%</Token></Record><Separator><Token>%CR%%LF%</Token></Separator>"
            + "<Trailer><Token>%CR%%LF%END%CR%%LF%</Token></Trailer><Tokens>"
            + "<PartNumber><FieldLength>8</FieldLength><Alignment>Left</Alignment><PadCharacter>%SPACE%</PadCharacter></PartNumber>"
            + "<Qty><FieldLength>4</FieldLength><Alignment>Right</Alignment><PadCharacter>0</PadCharacter></Qty>"
            + "<Description><FieldLength>10</FieldLength><Alignment>Left</Alignment><PadCharacter>.</PadCharacter></Description>"
            + "</Tokens></FormatTemplate>";

        private const string GenericOut = "ORDER PO-77\r\nAB123   |0002|Brake pad.\r\nXY9     |0010|Oil filter\r\nEND\r\n";

        /// <summary>
        /// A new folder for each test; the handler creates it.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "pw-tests-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Sends writeTheFile to PW with the template and parts base64-encoded.
        /// </summary>
        private string Write(string template, string parts, string tokens, string fileName = "parts.txt")
        {
            return TestSupport.Send("PW", "writeTheFile", TestSupport.Param("fullPath", dir) + TestSupport.Param("fileName", fileName)
                + TestSupport.Param("formatTemplateString", template, true)
                + (parts == null ? "" : TestSupport.Param("partsDataString", parts, true))
                + TestSupport.Param("specialTokensArray", tokens));
        }

        /// <summary>
        /// The text of a written file.
        /// </summary>
        private string Written(string fileName = "parts.txt")
        {
            return File.ReadAllText(Path.Combine(dir, fileName));
        }

        [Fact]
        public void Generic_PadsAlignsAndCutsFields_AndReplacesTheFile()
        {
            Write(string.Format(Generic, "Replace"), Parts, "OrderNumber:PO-77");
            string reply = Write(string.Format(Generic, "Replace"), Parts, "OrderNumber:PO-77");

            Assert.Equal("File Creation True at " + dir + Path.DirectorySeparatorChar + "parts.txt", TestSupport.ReturnValue(reply));
            Assert.Equal(GenericOut, Written());
        }

        [Fact]
        public void WriteModeAppend_AddsToTheFile()
        {
            Write(string.Format(Generic, "Append"), Parts, "OrderNumber:PO-77");
            Write(string.Format(Generic, "Append"), Parts, "OrderNumber:PO-77");

            Assert.Equal(GenericOut + GenericOut, Written());
        }

        [Fact]
        public void GenericXML_FillsHeaderRecordAndEndTemplates()
        {
            string template = "<FormatTemplate><PartFormatName>GenericXML</PartFormatName><Encoding>UTF-8</Encoding>"
                + "<XMLHeaderTemplate><![CDATA[<?xml version=\"1.0\"?><Order id=\"%OrderNumber%\" year=\"%YEAR%\">]]></XMLHeaderTemplate>"
                + "<XMLRecordTemplate><![CDATA[<Line part=\"%PartNumber%\" qty=\"%Qty%\">%Description%</Line>]]></XMLRecordTemplate>"
                + "<XMLEndTemplate><![CDATA[</Order>]]></XMLEndTemplate></FormatTemplate>";

            Write(template, Parts, "OrderNumber:PO-77", "parts.xml");

            Assert.Equal("<?xml version=\"1.0\"?><Order id=\"PO-77\" year=\"" + DateTime.Now.Year + "\"><Line part=\"AB123\" qty=\"2\">Brake pad</Line>"
                + "<Line part=\"XY9\" qty=\"10\">Oil filter element</Line></Order>", Written("parts.xml"));
        }

        [Fact]
        public void Gartavik_FormatsTheQuantityAndFillsFixedTokens()
        {
            string template = "<FormatTemplate><PartFormatName>GARTAVIK</PartFormatName><Encoding>UTF-8</Encoding>"
                + "<Header><Token>VIN=%VIN% %Dealer%%CR%%LF%</Token></Header><Record><Token>%PartNumber%%FormattedQty%%Description%</Token></Record>"
                + "<Separator><Token>%CR%%LF%</Token></Separator><Trailer><Token>%CR%%LF%</Token></Trailer>"
                + "<PartNumber><FieldLength>10</FieldLength><Alignment>Left</Alignment><PadCharacter>%SPACE%</PadCharacter></PartNumber>"
                + "<SpecialTokens><SpecialToken name=\"FormattedQty\"><Format><FieldLength>5</FieldLength><Alignment>Right</Alignment>"
                + "<PadCharacter>0</PadCharacter></Format></SpecialToken><SpecialToken name=\"Dealer\"><ConfigurationType>Fixed</ConfigurationType>"
                + "<Value>D42</Value></SpecialToken></SpecialTokens></FormatTemplate>";

            Write(template, Parts, "VIN:1FTX123");

            Assert.Equal("VIN=1FTX123 D42\r\nAB123     00002Brake pad\r\nXY9       00010Oil filter element\r\n", Written());
        }

        [Fact]
        public void CSPS_BlanksCodesEqualToTheHeaderAndCountsRecords()
        {
            string template = "<FormatTemplate><PartFormatName>CSPS</PartFormatName><Encoding>UTF-8</Encoding>"
                + "<Header><Token>H%ShipToCode%%Carrier%%CR%%LF%</Token></Header>"
                + "<Record><Token>D%PartNumber%,%Qty%,%PartShipToCode%,%CarrierCode%</Token></Record>"
                + "<Separator><Token>%CR%%LF%</Token></Separator><Trailer><Token>%CR%%LF%T%NoOfRecords%</Token></Trailer><Tokens>"
                + "<ShipToCode><Format><AcceptLength>4</AcceptLength></Format></ShipToCode>"
                + "<PartShipToCode><Format><AcceptLength>4</AcceptLength></Format></PartShipToCode>"
                + "<Carrier><Format><AcceptLength>3</AcceptLength></Format></Carrier>"
                + "<CarrierCode><Format><AcceptLength>3</AcceptLength></Format></CarrierCode></Tokens></FormatTemplate>";
            string parts = "<Parts><Part><PartNumber>AB123</PartNumber><Qty>2</Qty><PartShipToCode>ABCDXY</PartShipToCode><CarrierCode>UPS</CarrierCode></Part>"
                + "<Part><PartNumber>XY9</PartNumber><Qty>10</Qty><PartShipToCode>ZZZZ</PartShipToCode><CarrierCode>FDX</CarrierCode></Part></Parts>";

            Write(template, parts, "ShipToCode:ABCDEF,Carrier:UPS");

            Assert.Equal("HABCDUPS\r\nDAB123,2,,\r\nDXY9,10,ZZZZ,FDX\r\nT4", Written());
        }

        [Fact]
        public void EParts_WritesOneFilePerMaxRecordSizeRecords()
        {
            string template = "<FormatTemplate><PartFormatName>eParts_Order</PartFormatName><Encoding>UTF-8</Encoding><MaxRecordSize>2</MaxRecordSize>"
                + "<Header><Token>HDR %Message_Sequence% %OrderNumber%%CR%%LF%</Token></Header>"
                + "<Body><Token>CNT %Repetition_Factor_Body%%CR%%LF%</Token></Body>"
                + "<Record><Token>%PartNumber%;%Qty%%CR%%LF%</Token></Record><Trailer><Token>END%CR%%LF%</Token></Trailer></FormatTemplate>";
            string parts = Parts.Replace("</Parts>", "<Part><PartNumber>QQ1</PartNumber><Qty>5</Qty></Part></Parts>");

            Write(template, parts, "OrderNumber:PO-77");

            Assert.Equal("HDR MLT PO-77\r\nCNT 2\r\nAB123;2\r\nXY9;10\r\nEND\r\n", Written());
            Assert.Equal("HDR LST PO-77\r\nCNT 1\r\nQQ1;5\r\nEND\r\n", Written("parts_2.txt"));
        }

        [Fact]
        public void WithoutPartsDataString_GivesFault500()
        {
            Assert.Equal("500", TestSupport.FaultCode(Write(string.Format(Generic, "Replace"), null, "OrderNumber:PO-77")));
            Assert.False(File.Exists(Path.Combine(dir, "parts.txt")));
        }
    }
}
