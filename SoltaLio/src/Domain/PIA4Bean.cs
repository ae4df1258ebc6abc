/*
 * Defines two settings holders. PIA4PartFormat describes how parts are written out: header,
 * record, separator and trailer text; length, alignment and padding for the part number, quantity,
 * description and VIN fields; and paging, write mode, encoding, XML escaping and delay.
 * PIA4SessionConfig describes a session: the program to launch or attach to, how its window is
 * found and docked, and the file to write. Both can flatten themselves with ToString into a run of
 * <<Label>>value pairs.
 */
using Microsoft.VisualBasic;
using System.Text;

namespace SoltaLio.Domain
{
    public class PIA4PartFormat : RequestBean
    { 
        public PIA4PartFormat()
        {

        }

        /// <summary>
        /// Copies every property one by one; strings are immutable, so the copy can be changed
        /// without affecting the source. A null argument throws NullReferenceException.
        /// </summary>
        public PIA4PartFormat(PIA4PartFormat source)
        {
            this.PartFormatName = source.PartFormatName;
            this.FileName = source.FileName;
            this.FilePath = source.FilePath;
            this.Header = source.Header;
            this.Record = source.Record;
            this.Separator = source.Separator;
            this.Trailer = source.Trailer;
            this.IsFormatPartNumber = source.IsFormatPartNumber;
            this.PartFieldLength = source.PartFieldLength;
            this.PartAlignment = source.PartAlignment;
            this.PartPad = source.PartPad;
            this.IsFormatQty = source.IsFormatQty;
            this.QtyFieldLength = source.QtyFieldLength;
            this.QtyAlignment = source.QtyAlignment;
            this.QtyPad = source.QtyPad;
            this.IsFormatDesc = source.IsFormatDesc;
            this.DescFieldLength = source.DescFieldLength;
            this.DescAlignment = source.DescAlignment;
            this.DescPad = source.DescPad;
            this.IsFormatVIN = source.IsFormatVIN;
            this.VinFieldLength = source.VinFieldLength;
            this.VinAlignment = source.VinAlignment;
            this.VinPad = source.VinPad;
            this.MaxRecords = source.MaxRecords;
            this.PageHeader = source.PageHeader;
            this.PageFooter = source.PageFooter;
            this.WriteMode = source.WriteMode;
            this.Encoding = source.Encoding;
            this.EscapeXml = source.EscapeXml;
            this.Delay = source.Delay;
        }
        public string PartFormatName { get; set; } = "";
        public string FileName { get; set; } = "";
        public string FilePath { get; set; } = "";
        public string Header { get; set; } = "";
        public string Record { get; set; } = "";
        public string Separator { get; set; } = "";
        public string Trailer { get; set; } = "";

        public bool IsFormatPartNumber { get; set; }
        public int PartFieldLength { get; set; }
        /// <summary>
        /// The alignment properties and VinPad have no initializer, so they stay null and print as
        /// nothing in ToString, while the other text properties start as empty strings.
        /// </summary>
        public string PartAlignment { get; set; }
        public string PartPad { get; set; } = "";

        public bool IsFormatQty { get; set; }
        public int QtyFieldLength { get; set; }
        public string QtyAlignment { get; set; }
        public string QtyPad { get; set; } = "";

        public bool IsFormatDesc { get; set; }
        public int DescFieldLength { get; set; }
        public string DescAlignment { get; set; }
        public string DescPad { get; set; } = "";

        public bool IsFormatVIN { get; set; }
        public int VinFieldLength { get; set; }
        public string VinAlignment { get; set; }
        public string VinPad { get; set; }

        public int MaxRecords { get; set; }
        public string PageHeader { get; set; } = "";
        public string PageFooter { get; set; } = "";
        public string WriteMode { get; set; } = "";
        /// <summary>
        /// Defaults to UTF-8 when no encoding is given.
        /// </summary>
        public string Encoding { get; set; } = "UTF-8";
        public bool EscapeXml { get; set; }
        public string Delay { get; set; } = "";


        /// <summary>
        /// Writes each value after a fixed label, so a format named CSV with write mode A starts
        /// &lt;&lt;PartFormatName&gt;&gt;CSV&lt;&lt;WriteMode&gt;&gt;A. Labels do not always follow
        /// the property names: EscapeXml appears as isEscapeXml and Delay as DELAY. FileName,
        /// FilePath, the IsFormat flags, the Desc fields, PageHeader and PageFooter are left out.
        /// Booleans print as True or False.
        /// </summary>
        public override string ToString()
        {
            string sFileFormatString;

            sFileFormatString = "";
            sFileFormatString = sFileFormatString +
                "<<PartFormatName>>" + this.PartFormatName +
                "<<WriteMode>>" + this.WriteMode +
                "<<Encoding>>" + this.Encoding +
                "<<isEscapeXml>>" + this.EscapeXml.ToString() +
                "<<PartFieldLength>>" + this.PartFieldLength.ToString() +
                "<<PartAlignment>>" + this.PartAlignment +
                "<<PartPad>>" + this.PartPad +

                "<<QtyFieldLength>>" + this.QtyFieldLength.ToString() +
                "<<QtyAlignment>>" + this.QtyAlignment +
                "<<QtyPad>>" + this.QtyPad +

                "<<VinFieldLength>>" + this.VinFieldLength.ToString() +
                "<<VinAlignment>>" + this.VinAlignment +
                "<<VinPad>>" + this.VinPad +

                "<<Header>>" + this.Header +
                "<<Record>>" + this.Record +
                "<<Separator>>" + this.Separator +
                "<<Trailer>>" + this.Trailer +
                "<<DELAY>>" + this.Delay +
                "<<MaxRecords>>" + this.MaxRecords.ToString();

            return sFileFormatString;
        }
    }


    public class PIA4SessionConfig
    {
        //PIA Specific
        public string SessionName { get; set; }
        public string ProgramPath { get; set; }
        public bool IsAppRunning { get; set; }

        public bool ReverseList { get; set; }
        public string FormatName { get; set; }

        public string AppDockSide { get; set; }

        public bool AutoResize { get; set; }

        public bool IsProgramLaunchDisabled { get; set; }

        public string WindowTitle { get; set; }

        public string WindowClass { get; set; }

        public long WinTitleClassDelay { get; set; }
        
        public long WinProgramLaunchDelay { get; set; }
        public bool WinTitleCaseSensitive { get; set; }
        public bool WindowFound { get; set; } 

        /// <summary>
        /// Starts as PIA4Constants.WINDOW_SEARCH_CONTAINS, while WinClassComparison starts null.
        /// </summary>
        public string WinTitleComparison { get; set; } = PIA4Constants.WINDOW_SEARCH_CONTAINS;

        public string WinClassComparison { get; set; }


        //File Specific
        public string FileName { get; set; }

        public string FileFolder { get; set; }

        public string FileAction { get; set; }

        public bool WriteFileOnly { get; set; }

        public string CommandLineArgs { get; set; }


        public string PartFormat { get; set; }

        public bool AttachToRunningWindow { get; set; }
        /// <summary>
        /// Starts true, so a new config counts as cancelled until something sets it to false.
        /// </summary>
        public bool ConfigurationCancelled { get; set; } = true;
        public bool LaunchApp { get; set; }
        public bool ShowStatus { get; set; }

        public string WindowOrientation { get; set; }

        public bool SelectedPartFormat { get; set; }

        /// <summary>
        /// Labels match the properties except &lt;&lt;Orientation&gt;&gt;, which carries
        /// AppDockSide rather than WindowOrientation. Properties not listed here, among them
        /// CommandLineArgs, FileAction, LaunchApp, AttachToRunningWindow and the comparison
        /// settings, are not written.
        /// </summary>
        public override string ToString()
        {
            string sFileFormatString;

            sFileFormatString = "";
            sFileFormatString = sFileFormatString +
                "<<SessionName>>" + this.SessionName +
                "<<ProgramPath>>" + this.ProgramPath +
                "<<ReverseList>>" + this.ReverseList.ToString() +
                "<<AutoResize>>" + this.AutoResize.ToString() +
                "<<Orientation>>" + this.AppDockSide +
                "<<FormatName>>" + this.FormatName +
                "<<WindowTitle>>" + this.WindowTitle +
                "<<WindowClass>>" + this.WindowClass +
                "<<IsProgramLaunchDisabled>>" + this.IsProgramLaunchDisabled.ToString() +
                "<<WinTitleClassDelay>>" + this.WinTitleClassDelay.ToString() +
                "<<PartFormat>>" + this.PartFormat +
                "<<FileName>>" + this.FileName +
                "<<FileFolder>>" + this.FileFolder +
                "<<WriteFileOnly>>" + this.WriteFileOnly.ToString();

            return sFileFormatString;
        }
    }
}
