/*
 * The PW destination through SoltaLio.handleRequest, as IPS.exe calls it: writeTheFile with each
 * formatter, the write modes, the encodings, requests sent together and a request without parts.
 * Each writes into a temporary folder and reads the file back. The file format's template is read
 * and saved through FileFormatter, as setupFileFormat does around its window.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using SoltaLio.Domain;
using SoltaLio.PartsWriterUtility;
using Xunit;

namespace SoltaLio.Tests
{
    /// <summary>
    /// xUnit builds a new instance of the class for every test, so each test gets its own dir and
    /// never reads files that another test wrote.
    /// </summary>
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

        /// <summary>
        /// Traced from Generic: AB123 is padded with spaces to 8 characters, and quantity 2 gets
        /// zeros on the left to make 0002. The 9-character "Brake pad" gets one dot to reach 10,
        /// and "Oil filter element" is cut to its first 10 characters. The separator goes only
        /// between records, and the trailer's leading CR LF ends the last record.
        /// </summary>
        private const string GenericOut = "ORDER PO-77\r\nAB123   |0002|Brake pad.\r\nXY9     |0010|Oil filter\r\nEND\r\n";

        /// <summary>
        /// The README's Generic template, with its encoding as {0} and any further settings as {1}.
        /// </summary>
        private const string Plain = "<FormatTemplate><PartFormatName>Generic</PartFormatName><Encoding>{0}</Encoding>{1}<WriteMode>Replace</WriteMode>"
            + "<Record><Token>%PartNumber%|%Qty%|%Description%</Token></Record><Separator><Token>%CR%%LF%</Token></Separator></FormatTemplate>";

        /// <summary>
        /// The EParts order template, two records a file.
        /// </summary>
        private const string EParts = "<FormatTemplate><PartFormatName>eParts_Order</PartFormatName><Encoding>UTF-8</Encoding><MaxRecordSize>2</MaxRecordSize>"
            + "<Header><Token>HDR %Message_Sequence% %OrderNumber%%CR%%LF%</Token></Header>"
            + "<Body><Token>CNT %Repetition_Factor_Body%%CR%%LF%</Token></Body>"
            + "<Record><Token>%PartNumber%;%Qty%%CR%%LF%</Token></Record><Trailer><Token>END%CR%%LF%</Token></Trailer></FormatTemplate>";

        /// <summary>
        /// The GenericXML template, with its encoding as {0} and the text of its root element as {1}.
        /// </summary>
        private const string GenericXml = "<FormatTemplate><PartFormatName>GenericXML</PartFormatName><Encoding>{0}</Encoding>"
            + "<XMLHeaderTemplate><![CDATA[<Order note=\"{1}\">]]></XMLHeaderTemplate>"
            + "<XMLRecordTemplate><![CDATA[<Line part=\"%PartNumber%\" qty=\"%Qty%\"/>]]></XMLRecordTemplate>"
            + "<XMLEndTemplate><![CDATA[</Order>]]></XMLEndTemplate></FormatTemplate>";

        /// <summary>
        /// Parts numbered 1 to count.
        /// </summary>
        private static string PartsOf(int count)
        {
            // PartsOf(3) gives P1, P2 and P3 with quantities 1, 2 and 3 and no Description, so
            // record and file counts can be read straight off the output.
            return "<Parts>" + string.Concat(Enumerable.Range(1, count).Select(i => "<Part><PartNumber>P" + i + "</PartNumber><Qty>" + i + "</Qty></Part>")) + "</Parts>";
        }

        /// <summary>
        /// A new folder for each test; the handler creates it.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "pw-tests-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Sends writeTheFile to PW with the template and parts base64-encoded.
        /// </summary>
        private string Write(string template, string parts, string tokens, string fileName = "parts.txt")
        {
            // The true flag marks the template and parts for base64. A null parts string leaves
            // partsDataString out of the request entirely, which the fault test relies on.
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
            // File.ReadAllText detects and drops a byte order mark, so the returned text holds
            // only the written characters.
            return File.ReadAllText(Path.Combine(dir, fileName));
        }

        [Fact]
        public void Generic_PadsAlignsAndCutsFields_AndReplacesTheFile()
        {
            // This first write leaves a file behind, so the second write, in Replace mode, can
            // only match GenericOut by overwriting that file rather than adding to it.
            Write(string.Format(Generic, "Replace"), Parts, "OrderNumber:PO-77");
            string reply = Write(string.Format(Generic, "Replace"), Parts, "OrderNumber:PO-77");

            // The reply's return value names the full path of the file, joined with the platform's
            // directory separator.
            Assert.Equal("File Creation True at " + dir + Path.DirectorySeparatorChar + "parts.txt", TestSupport.ReturnValue(reply));
            Assert.Equal(GenericOut, Written());
        }

        [Fact]
        public void WriteModeAppend_AddsToTheFile()
        {
            // In Append mode two writes leave two full copies, each with its own header and
            // trailer, one after the other.
            Write(string.Format(Generic, "Append"), Parts, "OrderNumber:PO-77");
            Write(string.Format(Generic, "Append"), Parts, "OrderNumber:PO-77");

            Assert.Equal(GenericOut + GenericOut, Written());
        }

        [Fact]
        public void GenericXML_FillsHeaderRecordAndEndTemplates()
        {
            // GenericXML has no Tokens formatting, so the description is written uncut and no
            // separator appears between records.
            string template = "<FormatTemplate><PartFormatName>GenericXML</PartFormatName><Encoding>UTF-8</Encoding>"
                + "<XMLHeaderTemplate><![CDATA[<?xml version=\"1.0\"?><Order id=\"%OrderNumber%\" year=\"%YEAR%\">]]></XMLHeaderTemplate>"
                + "<XMLRecordTemplate><![CDATA[<Line part=\"%PartNumber%\" qty=\"%Qty%\">%Description%</Line>]]></XMLRecordTemplate>"
                + "<XMLEndTemplate><![CDATA[</Order>]]></XMLEndTemplate></FormatTemplate>";

            Write(template, Parts, "OrderNumber:PO-77", "parts.xml");

            // %YEAR% is filled from the current year, which is read again here to build the
            // expected text.
            Assert.Equal("<?xml version=\"1.0\"?><Order id=\"PO-77\" year=\"" + DateTime.Now.Year + "\"><Line part=\"AB123\" qty=\"2\">Brake pad</Line>"
                + "<Line part=\"XY9\" qty=\"10\">Oil filter element</Line></Order>", Written("parts.xml"));
        }

        [Fact]
        public void Gartavik_FormatsTheQuantityAndFillsFixedTokens()
        {
            // PartNumber's format sits directly under FormatTemplate here. FormattedQty is a
            // special token with its own Format, and Dealer is Fixed, taking its Value D42 instead
            // of a value from the request.
            string template = "<FormatTemplate><PartFormatName>GARTAVIK</PartFormatName><Encoding>UTF-8</Encoding>"
                + "<Header><Token>VIN=%VIN% %Dealer%%CR%%LF%</Token></Header><Record><Token>%PartNumber%%FormattedQty%%Description%</Token></Record>"
                + "<Separator><Token>%CR%%LF%</Token></Separator><Trailer><Token>%CR%%LF%</Token></Trailer>"
                + "<PartNumber><FieldLength>10</FieldLength><Alignment>Left</Alignment><PadCharacter>%SPACE%</PadCharacter></PartNumber>"
                + "<SpecialTokens><SpecialToken name=\"FormattedQty\"><Format><FieldLength>5</FieldLength><Alignment>Right</Alignment>"
                + "<PadCharacter>0</PadCharacter></Format></SpecialToken><SpecialToken name=\"Dealer\"><ConfigurationType>Fixed</ConfigurationType>"
                + "<Value>D42</Value></SpecialToken></SpecialTokens></FormatTemplate>";

            Write(template, Parts, "VIN:1FTX123");

            // AB123 is padded with spaces to 10, and quantity 2 becomes 00002 from its five-wide,
            // zero-padded format. VIN comes from the request's tokens, and Description has no
            // format, so it is written in full.
            Assert.Equal("VIN=1FTX123 D42\r\nAB123     00002Brake pad\r\nXY9       00010Oil filter element\r\n", Written());
        }

        [Fact]
        public void CSPS_BlanksCodesEqualToTheHeaderAndCountsRecords()
        {
            // AcceptLength keeps only the first characters of a value. ShipToCode ABCDEF becomes
            // ABCD, and a part's PartShipToCode ABCDXY also becomes ABCD.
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

            // The special tokens are sent as comma-separated name:value pairs.
            Write(template, parts, "ShipToCode:ABCDEF,Carrier:UPS");

            // In the first record both codes equal the header's ABCD and UPS after cutting, so
            // both are left blank; the second record keeps ZZZZ and FDX. NoOfRecords is 4 for two
            // parts, the same parts-plus-two count that the concurrent test checks.
            Assert.Equal("HABCDUPS\r\nDAB123,2,,\r\nDXY9,10,ZZZZ,FDX\r\nT4", Written());
        }

        [Fact]
        public void EParts_WritesOneFilePerMaxRecordSizeRecords()
        {
            string template = "<FormatTemplate><PartFormatName>eParts_Order</PartFormatName><Encoding>UTF-8</Encoding><MaxRecordSize>2</MaxRecordSize>"
                + "<Header><Token>HDR %Message_Sequence% %OrderNumber%%CR%%LF%</Token></Header>"
                + "<Body><Token>CNT %Repetition_Factor_Body%%CR%%LF%</Token></Body>"
                + "<Record><Token>%PartNumber%;%Qty%%CR%%LF%</Token></Record><Trailer><Token>END%CR%%LF%</Token></Trailer></FormatTemplate>";
            // This adds a third part, QQ1, so that MaxRecordSize 2 forces a second file.
            string parts = Parts.Replace("</Parts>", "<Part><PartNumber>QQ1</PartNumber><Qty>5</Qty></Part></Parts>");

            Write(template, parts, "OrderNumber:PO-77");

            // The first file holds two records, so Repetition_Factor_Body is 2 and
            // Message_Sequence is MLT.
            Assert.Equal("HDR MLT PO-77\r\nCNT 2\r\nAB123;2\r\nXY9;10\r\nEND\r\n", Written());
            // The last file takes the base name with _2 before the extension, holds the one
            // remaining record and carries LST.
            Assert.Equal("HDR LST PO-77\r\nCNT 1\r\nQQ1;5\r\nEND\r\n", Written("parts_2.txt"));
        }

        [Fact]
        public void WithoutPartsDataString_GivesFault500()
        {
            // Without partsDataString the request fails with fault 500, and the next assertion
            // checks that no file was created.
            Assert.Equal("500", TestSupport.FaultCode(Write(string.Format(Generic, "Replace"), null, "OrderNumber:PO-77")));
            Assert.False(File.Exists(Path.Combine(dir, "parts.txt")));
        }
    
        [Fact]
        public void EncodingUTF16_WritesUTF16()
        {
            // Plain is used with nothing in {1}: there is no header or trailer, so the file ends
            // right after the last record.
            Write(string.Format(Plain, "UTF-16", ""), Parts, "OrderNumber:PO-77");

            string text = "AB123|2|Brake pad\r\nXY9|10|Oil filter element";
            // The file must be the UTF-16 little-endian byte order mark followed by the text's
            // UTF-16 bytes, byte for byte.
            Assert.Equal(Encoding.Unicode.GetPreamble().Concat(Encoding.Unicode.GetBytes(text)), File.ReadAllBytes(Path.Combine(dir, "parts.txt")));
        }

        [Fact]
        public void GenericXML_KeepsTheTemplatesCharactersInItsEncoding()
        {
            // ü and ö each fit in one ISO-8859-1 byte. The file is read back in that same encoding
            // so the template's own characters can be compared.
            Write(string.Format(GenericXml, "ISO-8859-1", "Bestellung für Köln"), Parts, "OrderNumber:PO-77", "parts.xml");

            Assert.Equal("<Order note=\"Bestellung für Köln\"><Line part=\"AB123\" qty=\"2\"/><Line part=\"XY9\" qty=\"10\"/></Order>",
                File.ReadAllText(Path.Combine(dir, "parts.xml"), Encoding.GetEncoding("ISO-8859-1")));
        }

        [Fact]
        public void GenericXML_WithBrokenParts_GivesFault500()
        {
            // Removing the final "</Part></Parts>" leaves the parts XML unclosed.
            string reply = Write(string.Format(GenericXml, "UTF-8", "PO"), Parts.Replace("</Part></Parts>", ""), "OrderNumber:PO-77", "parts.xml");

            Assert.Equal("500", TestSupport.FaultCode(reply));
            // The fault must come before any file is made.
            Assert.False(File.Exists(Path.Combine(dir, "parts.xml")));
        }

        [Fact]
        public void EscapeXmlTrue_AsTheFileFormatWritesIt_EscapesTheValues()
        {
            // The parts XML carries "&amp;", which parses to a bare ampersand; with EscapeXml set
            // to True the value is escaped again when written.
            Write(string.Format(Plain, "UTF-8", "<EscapeXml>True</EscapeXml>"), Parts.Replace("Brake pad", "Nuts &amp; bolts"), "OrderNumber:PO-77");

            Assert.Equal("AB123|2|Nuts &amp; bolts\r\nXY9|10|Oil filter element", Written());
        }

        [Fact]
        public void WriteModeAppend_UnescapesAsANewFileDoes()
        {
            // "R&amp;D" in the template's XML text is read as R&D.
            string template = string.Format(Generic, "Append").Replace("ORDER ", "R&amp;D ");
            Write(template, Parts, "OrderNumber:PO-77");
            Write(template, Parts, "OrderNumber:PO-77");

            // Both appended copies must hold the unescaped R&D, just as a single new file does.
            string once = GenericOut.Replace("ORDER ", "R&D ");
            Assert.Equal(once + once, Written());
        }

        [Fact]
        public void EParts_NamesTheFilesOfANameWithoutOrWithSeveralDots()
        {
            // The first file name has no dot, and the second has two.
            Write(EParts, PartsOf(3), "OrderNumber:PO-77", "parts");
            Write(EParts, PartsOf(3), "OrderNumber:PO-77", "order.v1.txt");

            // For a name without a dot, _2 goes at the end. For a name with several dots it goes
            // only before the last extension, giving order.v1_2.txt.
            Assert.Equal("HDR LST PO-77\r\nCNT 1\r\nP3;3\r\nEND\r\n", Written("parts_2"));
            Assert.Equal("HDR LST PO-77\r\nCNT 1\r\nP3;3\r\nEND\r\n", Written("order.v1_2.txt"));
            // With three parts and two records a file, each name gives exactly two files, and the
            // folder holds nothing else.
            Assert.Equal(new[] { "order.v1.txt", "order.v1_2.txt", "parts", "parts_2" },
                Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(f => f, StringComparer.Ordinal));
        }

        [Fact]
        public void EParts_KeepsTheCallersRepetitionFactor()
        {
            // The request sets Repetition_Factor_Body to 9 itself.
            Write(EParts, PartsOf(1), "OrderNumber:PO-77,Repetition_Factor_Body:9");

            // The caller's 9 is written in place of the one-record count, and this single file
            // carries MLT.
            Assert.Equal("HDR MLT PO-77\r\nCNT 9\r\nP1;1\r\nEND\r\n", Written());
        }

        [Fact]
        public void CSPS_RequestsSentTogether_EachCountTheirOwnRecords()
        {
            // The template has only Record, Separator and Trailer, so NoOfRecords is the only
            // count in each file.
            string template = "<FormatTemplate><PartFormatName>CSPS</PartFormatName><Encoding>UTF-8</Encoding>"
                + "<Record><Token>D%PartNumber%</Token></Record><Separator><Token>%CR%%LF%</Token></Separator>"
                + "<Trailer><Token>%CR%%LF%T%NoOfRecords%</Token></Trailer></FormatTemplate>";
            // Eight threads each write to their own file: the nth writes n parts to n.txt. All
            // threads are started before any is joined, so the requests overlap.
            Thread[] threads = Enumerable.Range(1, 8).Select(n => new Thread(() => Write(template, PartsOf(n), "ShipToCode:X", n + ".txt"))).ToArray();
            foreach (Thread thread in threads)
            {
                thread.Start();
            }
            foreach (Thread thread in threads)
            {
                thread.Join();
            }

            // The last line of each file must be T followed by that file's own part count plus
            // two, from T3 for one part up to T10 for eight. A count shared between requests would
            // break this.
            Assert.Equal(Enumerable.Range(1, 8).Select(n => "T" + (n + 2)), Enumerable.Range(1, 8).Select(n => Written(n + ".txt").Split('\n').Last()));
        }

        [Fact]
        public void FileFormat_ReadsBackTheEscapeXmlAndVINThatItSaved_AndSavesACodeOfZero()
        {
            // EscapeXml and each VIN setting are given non-default values, so reading them back
            // shows that each was saved.
            PIA4PartFormat format = new PIA4PartFormat { EscapeXml = true, IsFormatVIN = true, VinFieldLength = 17, VinAlignment = "Right", VinPad = "<SPACE>" };
            FileFormatter formatter = new FileFormatter();

            // The template that ConvertRequestBeanToFormatTemplate makes is read straight back by
            // getFileFormatRequest.
            PIA4PartFormat read = formatter.getFileFormatRequest(dir, "parts.txt", "Generic", formatter.ConvertRequestBeanToFormatTemplate(format, new PIA4SessionConfig(), "Qty"));
            Assert.Equal(new object[] { true, true, 17, "Right", "<SPACE>" },
                new object[] { read.EscapeXml, read.IsFormatVIN, read.VinFieldLength, read.VinAlignment, read.VinPad });

            // A code of zero is saved as any other code outside 9 to 122 is.
            format.Header = "<0>";
            string zero = formatter.ConvertRequestBeanToFormatTemplate(format, new PIA4SessionConfig(), "Qty");
            // The template for <5> is the reference that the zero code's template must equal.
            format.Header = "<5>";
            Assert.Equal(formatter.ConvertRequestBeanToFormatTemplate(format, new PIA4SessionConfig(), "Qty"), zero);
        }
    }
}
