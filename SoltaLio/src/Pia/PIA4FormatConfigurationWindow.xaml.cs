/*
 * Lets a user edit a PIA4PartFormat that the caller passes in. The constructor fills the token
 * list and copies the bean into the controls. The user then builds header, record, separator and
 * trailer text by typing or by double-clicking tokens. The field selectedTextBox is set by each
 * box's GotFocus handler and by the three format check boxes, and it decides which box a
 * double-clicked token goes into and which tokens that box accepts. The preview button validates,
 * builds a separate bean and runs it over three sample parts, leaving the caller's bean alone. OK
 * validates again, then writes every control back into the caller's bean and closes.
 */
using SoltaLio.Domain;
using log4net;
using Microsoft.VisualBasic;
using System.Windows.Controls;

using System.Windows;
using System;
using System.Windows.Input;
using System.Reflection;
using System.Windows.Media;
using System.Windows.Interop;


namespace SoltaLio.Pia
{
    /// <summary>
    /// The PIA Format Configuration Option Window
    /// </summary>
    public partial class PIA4FormatConfigurationWindow : Window
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        // localization
        static System.Resources.ResourceManager StringsResources = new System.Resources.ResourceManager(SoltaLioConstants.RESOURCE_STRING_PATH, System.Reflection.Assembly.GetExecutingAssembly());

        /// <summary>
        /// The caller's own bean, kept by reference. Ok_Click writes the edited values into it, so
        /// the caller sees them after the window closes, while Cancel leaves it as it came.
        /// </summary>
        public PIA4PartFormat outputBean;
        /// <summary>
        /// Holds one of the edit-box constants or DISABLED, naming the box that receives
        /// double-clicked tokens. Only GotFocus handlers and the format check boxes change it.
        /// Clicking in the token list, which has no such handler, therefore keeps the last focused
        /// text box as the target.
        /// </summary>
        private string selectedTextBox;
        /// <summary>
        /// Format name as loaded from the bean, empty when the bean had none. It is set together
        /// with the name box and is not updated when the user edits the name.
        /// </summary>
        private string originalFormatName = "";
        public string OriginalFormatName
        {
            get { return originalFormatName; }
            set { originalFormatName = value; }
        }

        /// <summary>
        /// The names passed to the constructor as selectedListNames; this window only stores and
        /// exposes them.
        /// </summary>
        private string[] originalFormatNames;
        public string[] OriginalFormatNames
        {
            get { return originalFormatNames; }
            set { originalFormatNames = value; }
        }

        /// <summary>
        /// False from construction until WPF raises the Loaded event for this window.
        /// </summary>
        public bool IsWindowLoaded { get; set; }

        // Predefined Part Format Tokens
        protected const string PARTNUMBER_TOKEN = "<Part #>";
        protected const string DESC_TOKEN = "<Description>";
        protected const string QUANTITY_TOKEN = "<Quantity>";
        protected const string TAB_TOKEN = "<TAB>";
        protected const string SPACE_TOKEN = "<SPACE>";
        protected const string CR_TOKEN = "<CR>";
        protected const string LF_TOKEN = "<LF>";
        protected const string ESCAPE_TOKEN = "<ESCAPE>";
        /// <summary>
        /// Both this token and the one below are appended literally, so the x placeholders stay in
        /// the text until the user overwrites them.
        /// </summary>
        protected const string DELAY_TOKEN = "<DELAY:xxxx>";
        protected const string CHARCODE_TOKEN = "<xxx>";
        protected const string PAGEHEADER_TOKEN = "<PageHeader>";
        protected const string PAGEFOOTER_TOKEN = "<PageFooter>";

        // Edit boxes
        protected const string HEADER = "Header";
        protected const string RECORD = "Record";
        protected const string SEPARATOR = "Separator";
        protected const string TRAILER = "Trailer";
        /// <summary>
        /// The three pad names mark boxes whose text is replaced by a double-clicked token rather
        /// than appended to.
        /// </summary>
        protected const string PARTPAD = "PartPad";
        protected const string QTYPAD = "QtyPad";
        protected const string DESCPAD = "DescPad";

        // (Dis) Enable boxes
        protected const string DISABLED = "Disabled";

        /// <summary>
        /// InitializeComponent must run first because every later step touches named controls. The
        /// token list is shown to the user in the order added here. The group headers and captions
        /// set below are overwritten by UpdateTranslations a few lines later, so the resource
        /// strings win. selectedTextBox starts at HEADER, so a double-click before any box has
        /// focus goes to the header.
        /// </summary>
        public PIA4FormatConfigurationWindow(PIA4PartFormat fileWriterRequestBean, string[] selectedListNames)
        {
            IsWindowLoaded = false;
            InitializeComponent();
            outputBean = fileWriterRequestBean;

            listItems.Items.Add(PARTNUMBER_TOKEN);
            listItems.Items.Add(QUANTITY_TOKEN);
            listItems.Items.Add(DESC_TOKEN);
            listItems.Items.Add(TAB_TOKEN);
            listItems.Items.Add(SPACE_TOKEN);
            listItems.Items.Add(CR_TOKEN);
            listItems.Items.Add(LF_TOKEN);
            listItems.Items.Add(ESCAPE_TOKEN);
            listItems.Items.Add(DELAY_TOKEN);
            listItems.Items.Add(CHARCODE_TOKEN);
            listItems.Items.Add(PAGEHEADER_TOKEN);
            listItems.Items.Add(PAGEFOOTER_TOKEN);

            partGroup.Header = "<Part#>";
            checkPartFormat.Content = "Format <Part#>";
            qtyGroup.Header = QUANTITY_TOKEN;
            checkQtyFormat.Content = "Format " + QUANTITY_TOKEN;
            descriptionGroup.Header = DESC_TOKEN;
            checkDescFormat.Content = "Format " + DESC_TOKEN;
            // Cleared here; LoadFileFormatterData sets it again whenever a non-null bean is
            // passed.
            maxRecordTxt.Text = string.Empty;

            LoadFileFormatterData(fileWriterRequestBean);
            originalFormatNames = selectedListNames;
            selectedTextBox = HEADER;
            partFormatName.Focus();
            UpdateTranslations();
            this.Loaded += MainWindow_Loaded;
            WinUtilities.ActivateWindow(this); //ensure window is always top window
        }

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            IsWindowLoaded = true;
        }

        /// <summary>
        /// A double-click can land on the list's scroll bar or empty area as well as on an item.
        /// The handler therefore climbs the visual tree from the clicked element to the nearest
        /// Control. It acts only when that control is a ListBoxItem and the list has a selection.
        /// </summary>
        private void ListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (sender != null)
            {
                ListBox lb = sender as ListBox;
                DependencyObject element = (DependencyObject)e.OriginalSource;

                // e.OriginalSource is usually a text or border element inside the item template,
                // not the item itself; for a click on a token this loop stops at its ListBoxItem.
                while (!(element is Control))
                {
                    element = VisualTreeHelper.GetParent(element);
                }

                log.Debug("*** Double clicked on a " + element.GetType().Name);
                if ((element is ListBoxItem) && (lb != null) && (lb.SelectedItems != null) && (lb.SelectedValue != null))
                {
                    String selectedValue = lb.SelectedValue.ToString();
                    // Each box allows its own token set. The header takes everything except the
                    // three part fields and <PageFooter>, and the record takes everything except
                    // the two page tokens. Example: with the record box last focused and holding
                    // "<Part #>", double-clicking <TAB> makes it "<Part #><TAB>". With the header
                    // focused, double-clicking <Part #> fails every branch and reaches the log
                    // line.
                    if ((selectedTextBox == HEADER) && !selectedValue.Equals(PARTNUMBER_TOKEN) &&
                        !selectedValue.Equals(QUANTITY_TOKEN) && !selectedValue.Equals(DESC_TOKEN)
                        && !selectedValue.Equals(PAGEFOOTER_TOKEN))
                    {
                        headerTxt.Text += selectedValue;
                        return;
                    }
                    if ((selectedTextBox == RECORD) &&
                        !selectedValue.Equals(PAGEHEADER_TOKEN) && !selectedValue.Equals(PAGEFOOTER_TOKEN))
                    {
                        recordTxt.Text += selectedValue;
                        return;
                    }
                    // The separator accepts neither the part-field tokens nor either page token,
                    // leaving only the control and character tokens.
                    if ((selectedTextBox == SEPARATOR) &&
                        !selectedValue.Equals(PARTNUMBER_TOKEN) &&
                        !selectedValue.Equals(QUANTITY_TOKEN) &&
                        !selectedValue.Equals(DESC_TOKEN) &&
                        !selectedValue.Equals(PAGEHEADER_TOKEN) && !selectedValue.Equals(PAGEFOOTER_TOKEN))
                    {
                        separatorTxt.Text += selectedValue;
                        return;
                    }
                    // The trailer excludes the part fields and <PageHeader> but, unlike the
                    // header, accepts <PageFooter>.
                    if ((selectedTextBox == TRAILER) && !selectedValue.Equals(PARTNUMBER_TOKEN) &&
                        !selectedValue.Equals(QUANTITY_TOKEN) && !selectedValue.Equals(DESC_TOKEN)
                        && !selectedValue.Equals(PAGEHEADER_TOKEN))
                    {
                        trailerTxt.Text += selectedValue;
                        return;
                    }
                    // Pad boxes are overwritten rather than appended to, so a pad holds exactly
                    // one token string such as "<SPACE>". Any token is accepted here, including
                    // the part-field tokens.
                    if (selectedTextBox == PARTPAD)
                    {
                        partPadTxt.Text = selectedValue;
                        return;
                    }
                    if (selectedTextBox == QTYPAD)
                    {
                        qtyPadTxt.Text = selectedValue;
                        return;
                    }
                    if (selectedTextBox == DESCPAD)
                    {
                        descPadTxt.Text = selectedValue;
                        return;
                    }
                    // Reached when the token is not allowed in the target box, or when
                    // selectedTextBox is DISABLED, which matches none of the branches.
                    log.Debug("ListBox_MouseDoubleClick had no effect, selectedValue >" + selectedValue + "< and selectedTextBox >" + selectedTextBox + "<");
                }
                else
                {
                    log.Debug("ListBox_MouseDoubleClick had no effect");
                }
            }
        }

        /// <summary>
        /// Turning part formatting on enables its length, pad and alignment controls and moves the
        /// token target to the part pad box. Turning it off disables them and sets DISABLED, so
        /// double-clicks do nothing until another text box gets focus. The disabled controls keep
        /// their values, and Ok_Click still saves them.
        /// </summary>
        private void CheckPartFormat_Click(object sender, RoutedEventArgs e)
        {
            if (checkPartFormat.IsChecked.Value)
            {
                partFieldLengthTxt.IsEnabled = true;
                partPadTxt.IsEnabled = true;
                pAlignmentL.IsEnabled = true;
                pAlignmentR.IsEnabled = true;
                selectedTextBox = PARTPAD;
                partPadTxt.Focus();
            }
            else
            {
                partFieldLengthTxt.IsEnabled = false;
                partPadTxt.IsEnabled = false;
                pAlignmentL.IsEnabled = false;
                pAlignmentR.IsEnabled = false;
                selectedTextBox = DISABLED;
            }
        }

        /// <summary>
        /// Copies the bean into the controls; a null bean leaves every control at its XAML default.
        /// Only sections whose IsFormat flag is set are enabled and filled. For an unformatted
        /// section the length therefore stays "0", the pad stays empty and Left stays checked, as
        /// the XAML declares them.
        /// </summary>
        private void LoadFileFormatterData(PIA4PartFormat fileWriterRequestBean)
        {
            if (fileWriterRequestBean != null)
            {
                if (fileWriterRequestBean.PartFormatName != null)
                {
                    // The same value goes to the box and to OriginalFormatName; a null name
                    // becomes an empty string in both.
                    OriginalFormatName = partFormatName.Text = fileWriterRequestBean.PartFormatName;
                }
                else
                {
                    OriginalFormatName = partFormatName.Text = "";
                }
                headerTxt.Text = fileWriterRequestBean.Header;
                separatorTxt.Text = fileWriterRequestBean.Separator;
                trailerTxt.Text = fileWriterRequestBean.Trailer;
                recordTxt.Text = fileWriterRequestBean.Record;

                if (fileWriterRequestBean.IsFormatPartNumber)
                {
                    checkPartFormat.IsChecked = true;
                    partFieldLengthTxt.IsEnabled = true;
                    partPadTxt.IsEnabled = true;
                    pAlignmentR.IsEnabled = true;
                    pAlignmentL.IsEnabled = true;
                    // Alignment is matched case-insensitively against the left constant, and any
                    // other value selects Right. The quantity and description sections below
                    // follow the same rule.
                    if (fileWriterRequestBean.PartAlignment.Equals(PIA4Constants.PIA_ALIGNMENT_LEFT, StringComparison.OrdinalIgnoreCase))
                        pAlignmentL.IsChecked = true;
                    else
                        pAlignmentR.IsChecked = true;
                    partFieldLengthTxt.Text = fileWriterRequestBean.PartFieldLength.ToString();
                    partPadTxt.Text = fileWriterRequestBean.PartPad;
                }
                if (fileWriterRequestBean.IsFormatQty)
                {
                    checkQtyFormat.IsChecked = true;
                    qtyFieldLengthTxt.IsEnabled = true;
                    qtyPadTxt.IsEnabled = true;
                    qAlignmentR.IsEnabled = true;
                    qAlignmentL.IsEnabled = true;
                    if (fileWriterRequestBean.QtyAlignment.Equals(PIA4Constants.PIA_ALIGNMENT_LEFT, StringComparison.OrdinalIgnoreCase))
                        qAlignmentL.IsChecked = true;
                    else
                        qAlignmentR.IsChecked = true;
                    qtyFieldLengthTxt.Text = fileWriterRequestBean.QtyFieldLength.ToString();
                    qtyPadTxt.Text = fileWriterRequestBean.QtyPad;
                }
                if (fileWriterRequestBean.IsFormatDesc)
                {
                    checkDescFormat.IsChecked = true;
                    descFieldLengthTxt.IsEnabled = true;
                    descPadTxt.IsEnabled = true;
                    dAlignmentL.IsEnabled = true;
                    dAlignmentR.IsEnabled = true;
                    if (fileWriterRequestBean.DescAlignment.Equals(PIA4Constants.PIA_ALIGNMENT_LEFT, StringComparison.OrdinalIgnoreCase))
                        dAlignmentL.IsChecked = true;
                    else
                        dAlignmentR.IsChecked = true;
                    descFieldLengthTxt.Text = fileWriterRequestBean.DescFieldLength.ToString();
                    descPadTxt.Text = fileWriterRequestBean.DescPad;
                }
                // Zero is shown as an empty box. Ok_Click turns empty text back into 0, because
                // TryParse fails and maxRecs stays 0, so a bean with MaxRecords 0 round-trips
                // unchanged apart from an info log line. Any other value, negative included, is
                // shown as its digits.
                if (fileWriterRequestBean.MaxRecords == 0)
                {
                    maxRecordTxt.Text = "";
                }
                else
                {
                    maxRecordTxt.Text = (fileWriterRequestBean.MaxRecords).ToString();
                }
            }
        }


        /// <summary>
        /// Same enable, disable and token-target switching as CheckPartFormat_Click, applied to the
        /// quantity controls and the quantity pad box.
        /// </summary>
        private void CheckQtyFormat_Click(object sender, RoutedEventArgs e)
        {
            if (checkQtyFormat.IsChecked.Value)
            {
                qtyFieldLengthTxt.IsEnabled = true;
                qtyPadTxt.IsEnabled = true;
                qAlignmentL.IsEnabled = true;
                qAlignmentR.IsEnabled = true;
                selectedTextBox = QTYPAD;
                qtyPadTxt.Focus();
            }
            else
            {
                qtyFieldLengthTxt.IsEnabled = false;
                qtyPadTxt.IsEnabled = false;
                qAlignmentL.IsEnabled = false;
                qAlignmentR.IsEnabled = false;
                selectedTextBox = DISABLED;
            }
        }
        /// <summary>
        /// Same switching again for the description controls, with the description pad box as the
        /// token target.
        /// </summary>
        private void CheckDescFormat_Click(object sender, RoutedEventArgs e)
        {
            if (checkDescFormat.IsChecked.Value)
            {
                descFieldLengthTxt.IsEnabled = true;
                descPadTxt.IsEnabled = true;
                dAlignmentL.IsEnabled = true;
                dAlignmentR.IsEnabled = true;
                selectedTextBox = DESCPAD;
                descPadTxt.Focus();
            }
            else
            {
                descFieldLengthTxt.IsEnabled = false;
                descPadTxt.IsEnabled = false;
                dAlignmentL.IsEnabled = false;
                dAlignmentR.IsEnabled = false;
                selectedTextBox = DISABLED;
            }
        }

        /// <summary>
        /// Closes without touching outputBean, so the caller's bean keeps its incoming values.
        /// </summary>
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Nothing is written unless the validator accepts the window. On rejection the window
        /// stays open and outputBean is untouched. After acceptance every field is written in turn
        /// and the window closes.
        /// </summary>
        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            PartFormatValidator validator = new PartFormatValidator();
            if (validator.ValidatePartFormat(this))
            {
                outputBean.PartFormatName = partFormatName.Text;
                outputBean.Header = headerTxt.Text;

                // if delay is specified parse out the value
                if (recordTxt.Text.IndexOf(PIA4Constants.DELAY_SIG) >= 0)
                {
                    // InStr and Mid both count from 1. The delay value starts DELAY_OFFSET
                    // characters after the first match of DELAY_SIG and is DELAY_LEN characters
                    // long. For example, if the signature starts at position 11, Mid reads from
                    // position 11 + DELAY_OFFSET. Only the first occurrence is read, and the whole
                    // record text is still stored below.
                    int startingIndex = Strings.InStr(1, recordTxt.Text, PIA4Constants.DELAY_SIG,
                        Microsoft.VisualBasic.CompareMethod.Binary);
                    string delay = Strings.Mid(recordTxt.Text, startingIndex + PIA4Constants.DELAY_OFFSET, PIA4Constants.DELAY_LEN);
                    outputBean.Delay = delay;
                }
                // When the record has no delay signature, Delay is not assigned here and keeps
                // whatever the bean already held.
                outputBean.Record = recordTxt.Text;

                outputBean.Trailer = trailerTxt.Text;
                outputBean.Separator = separatorTxt.Text;
                outputBean.IsFormatPartNumber = (bool)checkPartFormat.IsChecked;
                // The length is stored even when part formatting is off. int.Parse throws on text
                // that is not a whole number, such as an empty box.
                outputBean.PartFieldLength = int.Parse(partFieldLengthTxt.Text);
                outputBean.PartPad = partPadTxt.Text;
                // Right is stored whenever Left is not checked; the two radio buttons share one
                // group, so exactly one is checked.
                if (pAlignmentL.IsChecked.Value)
                {
                    outputBean.PartAlignment = PIA4Constants.PIA_ALIGNMENT_LEFT;
                }
                else
                {
                    outputBean.PartAlignment = PIA4Constants.PIA_ALIGNMENT_RIGHT;
                }
                outputBean.IsFormatQty = (bool)checkQtyFormat.IsChecked;
                outputBean.QtyFieldLength = int.Parse(qtyFieldLengthTxt.Text);
                outputBean.QtyPad = qtyPadTxt.Text;

                if (qAlignmentL.IsChecked.Value)
                {
                    outputBean.QtyAlignment = PIA4Constants.PIA_ALIGNMENT_LEFT;
                }
                else
                {
                    outputBean.QtyAlignment = PIA4Constants.PIA_ALIGNMENT_RIGHT;
                }
                outputBean.IsFormatDesc = (bool)checkDescFormat.IsChecked;
                outputBean.DescFieldLength = int.Parse(descFieldLengthTxt.Text);
                outputBean.DescPad = descPadTxt.Text;
                if (dAlignmentL.IsChecked.Value)
                {
                    outputBean.DescAlignment = PIA4Constants.PIA_ALIGNMENT_LEFT;
                }
                else
                {
                    outputBean.DescAlignment = PIA4Constants.PIA_ALIGNMENT_RIGHT;
                }

                // On a failed parse TryParse sets maxRecs to 0, so empty or non-numeric text
                // stores 0 and logs the text.
                int maxRecs = 0;
                if (int.TryParse(maxRecordTxt.Text, out maxRecs))
                {
                    outputBean.MaxRecords = maxRecs;
                }
                else
                {
                    outputBean.MaxRecords = maxRecs;
                    log.Info("Failed to parse Max record number >" + maxRecordTxt.Text + "<");
                }
                this.Close();
            }
        }

        /// <summary>
        /// Builds a fresh PIA4PartFormat from the controls for the preview, following the same
        /// steps as Ok_Click, so outputBean is never touched by a preview. Returns null when
        /// validation fails.
        /// </summary>
        private PIA4PartFormat getPartFormatBean()
        {
            PIA4PartFormat partFrmtBean = null;
            PartFormatValidator validator = new PartFormatValidator();
            if (validator.ValidatePartFormat(this))
            {
                partFrmtBean = new PIA4PartFormat();
                partFrmtBean.PartFormatName = partFormatName.Text;
                partFrmtBean.Header = headerTxt.Text;

                // if delay is specified parse out the value
                if (recordTxt.Text.IndexOf(PIA4Constants.DELAY_SIG) >= 0)
                {
                    // Same one-based delay extraction as in Ok_Click, read from the first
                    // DELAY_SIG in the record text.
                    int startingIndex = Strings.InStr(1, recordTxt.Text, PIA4Constants.DELAY_SIG,
                        Microsoft.VisualBasic.CompareMethod.Binary);
                    string delay = Strings.Mid(recordTxt.Text, startingIndex + PIA4Constants.DELAY_OFFSET, PIA4Constants.DELAY_LEN);
                    partFrmtBean.Delay = delay;
                }
                partFrmtBean.Record = recordTxt.Text;

                partFrmtBean.Trailer = trailerTxt.Text;
                partFrmtBean.Separator = separatorTxt.Text;
                partFrmtBean.IsFormatPartNumber = (bool)checkPartFormat.IsChecked;
                partFrmtBean.PartFieldLength = int.Parse(partFieldLengthTxt.Text);
                partFrmtBean.PartPad = partPadTxt.Text;
                if (pAlignmentL.IsChecked.Value)
                {
                    partFrmtBean.PartAlignment = PIA4Constants.PIA_ALIGNMENT_LEFT;
                }
                else
                {
                    partFrmtBean.PartAlignment = PIA4Constants.PIA_ALIGNMENT_RIGHT;
                }
                partFrmtBean.IsFormatQty = (bool)checkQtyFormat.IsChecked;
                partFrmtBean.QtyFieldLength = int.Parse(qtyFieldLengthTxt.Text);
                partFrmtBean.QtyPad = qtyPadTxt.Text;
                if (qAlignmentL.IsChecked.Value)
                {
                    partFrmtBean.QtyAlignment = PIA4Constants.PIA_ALIGNMENT_LEFT;
                }
                else
                {
                    partFrmtBean.QtyAlignment = PIA4Constants.PIA_ALIGNMENT_RIGHT;
                }
                partFrmtBean.IsFormatDesc = (bool)checkDescFormat.IsChecked;
                partFrmtBean.DescFieldLength = int.Parse(descFieldLengthTxt.Text);
                partFrmtBean.DescPad = descPadTxt.Text;
                if (dAlignmentL.IsChecked.Value)
                {
                    partFrmtBean.DescAlignment = PIA4Constants.PIA_ALIGNMENT_LEFT;
                }
                else
                {
                    partFrmtBean.DescAlignment = PIA4Constants.PIA_ALIGNMENT_RIGHT;
                }

                // Unlike Ok_Click, a failed parse does not assign MaxRecords here; it only logs
                // the text.
                int maxRecs = 0;
                if (int.TryParse(maxRecordTxt.Text, out maxRecs))
                {
                    partFrmtBean.MaxRecords = maxRecs;
                }
                else
                {
                    log.Info("Failed to parse Max record number >" + maxRecordTxt.Text + "<");
                }
            }
            return partFrmtBean;
        }

        /// <summary>
        /// Each GotFocus handler records its box as the token target, which
        /// ListBox_MouseDoubleClick reads on the next double-click.
        /// </summary>
        private void HeaderTxt_GotFocus(object sender, RoutedEventArgs e)
        {
            selectedTextBox = HEADER;
        }
        private void RecordTxt_GotFocus(object sender, RoutedEventArgs e)
        {
            selectedTextBox = RECORD;
        }
        private void SeparatorTxt_GotFocus(object sender, RoutedEventArgs e)
        {
            selectedTextBox = SEPARATOR;
        }
        private void TrailerTxt_GotFocus(object sender, RoutedEventArgs e)
        {
            selectedTextBox = TRAILER;
        }
        private void PartPadTxt_GotFocus(object sender, RoutedEventArgs e)
        {
            selectedTextBox = PARTPAD;
        }
        private void QtyPadTxt_GotFocus(object sender, RoutedEventArgs e)
        {
            selectedTextBox = QTYPAD;
        }
        private void DescPadTxt_GotFocus(object sender, RoutedEventArgs e)
        {
            selectedTextBox = DESCPAD;
        }
        /// <summary>
        /// The record-limit and field-length boxes take no tokens. Focusing any of them sets
        /// DISABLED, which blocks double-click insertion until a token box is focused again.
        /// </summary>
        private void MaxRecordTxt_GotFocus(object sender, RoutedEventArgs e)
        {
            selectedTextBox = DISABLED;
        }
        private void PartFieldLengthTxt_GotFocus(object sender, RoutedEventArgs e)
        {
            selectedTextBox = DISABLED;
        }
        private void QtytFieldLengthTxt_GotFocus(object sender, RoutedEventArgs e)
        {
            selectedTextBox = DISABLED;
        }
        private void DesctFieldLengthTxt_GotFocus(object sender, RoutedEventArgs e)
        {
            selectedTextBox = DISABLED;
        }

        /// <summary>
        /// Normalises the name when the box loses focus, so " my fmt " becomes "MY FMT"; ToUpper
        /// uses the current culture.
        /// </summary>
        private void PartFormatName_LostFocus(object sender, RoutedEventArgs e)
        {
            partFormatName.Text = partFormatName.Text.ToUpper().Trim();
        }

        /// <summary>
        /// Looks the key up for the current UI culture. ResourceManager.GetString returns null for
        /// a missing key, which leaves the receiving caption or tooltip empty.
        /// </summary>
        public string GetResourceString(string resourceKey)
        {
            return StringsResources.GetString(resourceKey);
        }

        /// <summary>
        /// Dispatcher.Invoke runs the block synchronously on the window's UI thread, so this can be
        /// called from another thread and returns only after every caption is set. Several controls
        /// share one key, for example the three field-length labels and the three pad labels.
        /// </summary>
        public void UpdateTranslations()
        {
           
            this.Dispatcher.Invoke(() =>
            {
                this.Title = GetResourceString(PIA4Constants.PIA_PART_FMT_NAME);
                lblPartFormat.Content = GetResourceString(PIA4Constants.PIA_PART_FMT_NAME);
                partsFormatGroup.Header = GetResourceString(PIA4Constants.PIA_PARTS_FMT);
                header.Content = GetResourceString(PIA4Constants.PIA_HEADER);
                record.Content = GetResourceString(PIA4Constants.PIA_RECORD);
                separator.Content = GetResourceString(PIA4Constants.PIA_SEPARATOR);
                trailer.Content = GetResourceString(PIA4Constants.PIA_TRAILER);
                partGroup.Header = GetResourceString(PIA4Constants.PIA_PART_GROUP);
                qtyGroup.Header = GetResourceString(PIA4Constants.PIA_QTY_GROUP);
                descriptionGroup.Header = GetResourceString(PIA4Constants.PIA_DESC_GROUP);
                checkPartFormat.Content = GetResourceString(PIA4Constants.PIA_FMT_PART);
                lblPartFieldLength.Content = GetResourceString(PIA4Constants.PIA_FIELD_LEN);
                lblPartPad.Content = GetResourceString(PIA4Constants.PIA_PAD_CHAR);
                lblPartAlignment.Content = GetResourceString(PIA4Constants.PIA_ALIGNMENT);
                pAlignmentL.Content = GetResourceString(PIA4Constants.PIA_LEFT);
                pAlignmentR.Content = GetResourceString(PIA4Constants.PIA_RIGHT);
                checkQtyFormat.Content = GetResourceString(PIA4Constants.PIA_FMT_QTY);
                lblQtyFieldLength.Content = GetResourceString(PIA4Constants.PIA_FIELD_LEN);
                lblqtyPad.Content = GetResourceString(PIA4Constants.PIA_PAD_CHAR);
                lblQtyAlignment.Content = GetResourceString(PIA4Constants.PIA_ALIGNMENT);
                qAlignmentL.Content = GetResourceString(PIA4Constants.PIA_LEFT);
                qAlignmentR.Content = GetResourceString(PIA4Constants.PIA_RIGHT);
                checkDescFormat.Content = GetResourceString(PIA4Constants.PIA_FMT_DESC);
                lblDescFieldLength.Content = GetResourceString(PIA4Constants.PIA_FIELD_LEN);
                lblDecPad.Content = GetResourceString(PIA4Constants.PIA_PAD_CHAR);
                lblDescAlignment.Content = GetResourceString(PIA4Constants.PIA_ALIGNMENT);
                dAlignmentL.Content = GetResourceString(PIA4Constants.PIA_LEFT);
                dAlignmentR.Content = GetResourceString(PIA4Constants.PIA_RIGHT);
                lblMaxRecord.Content = GetResourceString(PIA4Constants.PIA_MAX_REC);
                exampleOutput.Content = GetResourceString(PIA4Constants.PIA_EXAMPLE_OUTPUT);

                partsFormatGroup.ToolTip = GetResourceString(PIA4Constants.PIA_PARTS_FORMAT_TOOLTIP);
                Ok.Content = GetResourceString(PIA4Constants.PIA_OK);
                Cancel.Content = GetResourceString(PIA4Constants.PIA_CANCEL);
                btnGetSampleFormat.Content = GetResourceString(PIA4Constants.PIA_OUTPUT_BUTTON);
                help.ToolTip = GetResourceString(PIA4Constants.PIA_HELP_TOOLTIP);
                listItems.ToolTip = GetResourceString(PIA4Constants.PIA_TOKENS_TOOLTIP);
                btnGetSampleFormat.ToolTip = GetResourceString(PIA4Constants.PIA_SAMPLE_FORMAT_TOOLTIP);
                Ok.ToolTip = GetResourceString(PIA4Constants.PIA_OK);
                Cancel.ToolTip = GetResourceString(PIA4Constants.PIA_CANCEL);
                partGroup.ToolTip = GetResourceString(PIA4Constants.PIA_PARTNUMBER_FORMATTING_TOOLTIP);
                qtyGroup.ToolTip = GetResourceString(PIA4Constants.PIA_QTYFORMATTING_TOOLTIP);
                descriptionGroup.ToolTip = GetResourceString(PIA4Constants.PIA_DESCFORMATTING_TOOLTIP);
                maxRecordTxt.ToolTip = GetResourceString(PIA4Constants.PIA_MAXRECORDGROUP_TOOLTIP);
            });
        }

        /// <summary>
        /// Renders a preview of the current settings without changing outputBean. When validation
        /// fails, getPartFormatBean returns null and nothing is shown.
        /// </summary>
        private void BtnGetSampleFormat_Click(object sender, RoutedEventArgs e)
        {
            PIA4PartFormat beanOut = getPartFormatBean();

            if (beanOut != null)
            {
                // Call file formatter utility
                global::SoltaLio.PartsWriterUtility.FileFormatter formatter = new global::SoltaLio.PartsWriterUtility.FileFormatter();

                // The sample input holds three parts. Their numbers are 12341, 12342 and 12343
                // ("1234" followed by the loop index), their quantities 1 to 3, and their
                // descriptions description1 to description3.
                string inputStr = @"<?xml version=""1.0"" encoding=""UTF-8""?><Parts>";
                for (int i = 1; i <= 3; i++)
                {
                    inputStr += "<Part><PartNumber>1234" + i +
                        "</PartNumber><Quantity>" + i + "</Quantity><Description>description" + i + "</Description></Part>";
                }
                inputStr += "</Parts>";

                // Convert the part formatter bean into componentized string format
                string partFormat = formatter.ConvertRequestBeanToFormatTemplate(beanOut, new PIA4SessionConfig());
                // The bean is first turned into a template string, which is then applied to the
                // sample XML, with an empty array as the third argument. The XAML keeps the result
                // box hidden until the first successful preview makes it visible.
                string output = PartsWriterUtility.GenericPartsWriter.getFormattedData(inputStr, partFormat, new string[0]);
                log.Debug("<<Formatted string>>\n" + output);
                formattedText.Visibility = Visibility.Visible;
                formattedText.Text = output;
            }
        }

        private void OnHelp_Click(object sender, RoutedEventArgs e)
        {
            PIA4HelpUtility.showHelp();
        }
    }
}
