/*
 * Checks the settings typed into a part format window before they are accepted. The checks run in
 * a fixed order and stop at the first failure. A failure shows a message box, moves focus to the
 * offending field and returns false; true comes back only when every check passes. Field lengths
 * and pad characters are checked only for the part, quantity and description fields whose format
 * box is ticked. The format name must always be set and must not clash with another format's name.
 */
using SoltaLio.Pia;
using System;
using System.Linq;
using System.Resources;
using System.Text;
using System.Windows;

namespace SoltaLio.Pia
{
    public class PartFormatValidator
    {
        private static System.Resources.ResourceManager StringsResources = new System.Resources.ResourceManager(SoltaLioConstants.RESOURCE_STRING_PATH, System.Reflection.Assembly.GetExecutingAssembly());
        private int parsedValue;
        private bool isValidPartFormat = true;

        // return false in case of any failed validation, return false immediately
        public bool ValidatePartFormat(PIA4FormatConfigurationWindow partFormatWindow)
        {
            // Each call starts valid, so a failure of an earlier call does not carry over.
            isValidPartFormat = true;

            // Part Format Validation


            if (partFormatWindow.checkPartFormat.IsChecked == true && !int.TryParse(partFormatWindow.partFieldLengthTxt.Text, out parsedValue))
            {
                // Reached when part formatting is ticked and the length text is not a whole
                // number. int.TryParse accepts "12" or " 12 " but rejects "12a" and an empty box.
                MessageBox.Show(GetResourceString(PIA4Constants.PIA_PART_FIELD_VALIDATION_MSG), GetResourceString(PIA4Constants.PIA_3RD_PARTY_TITLE), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                partFormatWindow.partFieldLengthTxt.Focus();
                isValidPartFormat = false;
                return isValidPartFormat;
            }

            // Quantity Format Validation
            if (partFormatWindow.checkQtyFormat.IsChecked == true && !int.TryParse(partFormatWindow.qtyFieldLengthTxt.Text, out parsedValue))
            {
                partFormatWindow.qtyFieldLengthTxt.Focus();
                MessageBox.Show(GetResourceString(PIA4Constants.PIA_QTY_FIELD_VALIDATION_MSG), GetResourceString(PIA4Constants.PIA_3RD_PARTY_TITLE), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                isValidPartFormat = false;
                return isValidPartFormat;
            }

            // Description Format Validation
            if (partFormatWindow.checkDescFormat.IsChecked == true && !int.TryParse(partFormatWindow.descFieldLengthTxt.Text, out parsedValue))
            {
                MessageBox.Show(GetResourceString(PIA4Constants.PIA_DESC_FIELD_VALIDATION_MSG), GetResourceString(PIA4Constants.PIA_3RD_PARTY_TITLE), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                partFormatWindow.descFieldLengthTxt.Focus();
                isValidPartFormat = false;
                return isValidPartFormat;
            }

            // Max Records Validation
            if (partFormatWindow.maxRecordTxt.Text.Length > 0)
            {
                // An empty max-records box is allowed and skips this check; any text that is given
                // must parse as a whole number, such as "50".
                try
                {
                    if (!int.TryParse(partFormatWindow.maxRecordTxt.Text, out parsedValue))
                    {
                        MessageBox.Show(GetResourceString(PIA4Constants.PIA_MAX_RECORD_VALIDATION_MSG1), GetResourceString(PIA4Constants.PIA_3RD_PARTY_TITLE), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        partFormatWindow.maxRecordTxt.Focus();
                        return isValidPartFormat = false;
                    }
                }
                catch (Exception)
                {
                }
            }

            // Pad Empty Characters Validation
            if (partFormatWindow.checkPartFormat.IsChecked == true && partFormatWindow.partPadTxt.Text.Length == 0)
            {
                // Each ticked field also needs at least one pad character, while an unticked field
                // may leave its pad box empty.
                MessageBox.Show(GetResourceString(PIA4Constants.PIA_PART_PAD_VALIDATION_MSG), GetResourceString(PIA4Constants.PIA_3RD_PARTY_TITLE), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                partFormatWindow.partPadTxt.Focus();
                isValidPartFormat = false;
                return isValidPartFormat;
            }

            // Quantity Pad Validation
            if (partFormatWindow.checkQtyFormat.IsChecked == true && partFormatWindow.qtyPadTxt.Text.Length == 0)
            {
                MessageBox.Show(GetResourceString(PIA4Constants.PIA_QTY_PAD_VALIDATION_MSG), GetResourceString(PIA4Constants.PIA_3RD_PARTY_TITLE), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                partFormatWindow.qtyPadTxt.Focus();
                isValidPartFormat = false;
                return isValidPartFormat;
            }

            // Description Pad Validation
            if (partFormatWindow.checkDescFormat.IsChecked == true && partFormatWindow.descPadTxt.Text.Length == 0)
            {
                MessageBox.Show(GetResourceString(PIA4Constants.PIA_DESC_PAD_VALIDATION_MSG), GetResourceString(PIA4Constants.PIA_3RD_PARTY_TITLE), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                partFormatWindow.descPadTxt.Focus();
                isValidPartFormat = false;
                return isValidPartFormat;
            }

            // Format Name Validation
            if (partFormatWindow.partFormatName.Text.Length == 0)
            {
                // A name is required whether or not any field is ticked.
                MessageBox.Show(GetResourceString(PIA4Constants.PIA_FORMAT_NAME_VALIDATION_MSG), GetResourceString(PIA4Constants.PIA_3RD_PARTY_TITLE), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                partFormatWindow.partFormatName.Focus();
                isValidPartFormat = false;
                return isValidPartFormat;
            }
            else if (!partFormatWindow.OriginalFormatName.Equals(partFormatWindow.partFormatName.Text, StringComparison.InvariantCultureIgnoreCase)
                && partFormatWindow.OriginalFormatNames.Contains(partFormatWindow.partFormatName.Text))
            {
                // A clash means the new name differs from OriginalFormatName, ignoring case, and
                // is found in OriginalFormatNames. Keeping the format's own name, or changing only
                // its case such as "Std" to "STD", fails the first test and so is never reported.
                MessageBox.Show(GetResourceString(PIA4Constants.PIA_FORMAT_NAME_UNIQUE_VALIDATION_MSG), GetResourceString(PIA4Constants.PIA_3RD_PARTY_TITLE), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                partFormatWindow.partFormatName.Focus();
                isValidPartFormat = false;
                return isValidPartFormat;
            }

            return isValidPartFormat;
        }


        /// <summary>
        /// Looks up a message text in the shared string resources for the current UI culture.
        /// </summary>
        public string GetResourceString(string resourceKey)
        {
            return StringsResources.GetString(resourceKey);
        }

    }
}
