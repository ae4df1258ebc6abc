/*
 * Runs static checks on the session configuration window and the write-file window before their
 * input is accepted. Each method tests fields in a fixed order and returns false at the first
 * failure, usually after showing a message box from the string resources. A result of true means
 * every check passed.
 */
using Pia;
using System;
using System.Resources;
using System.Text;
using System.Windows;
namespace SoltaLio.Pia
{
    public class PIA4ConfigurationValidator
    {
        private static ResourceManager StringsResources = new ResourceManager(SoltaLioConstants.RESOURCE_STRING_PATH, System.Reflection.Assembly.GetExecutingAssembly());


        // return false in case of any failed validation, return false immediately
        public static bool ValidateConfigUI(PIA4MainConfigWindow pIA4MainWindow)
        {
            var valid = true;
            // Text made only of spaces counts as empty here, as in every text check of this class.
            if (string.IsNullOrWhiteSpace(pIA4MainWindow.piaConfigUserControl.sessionNameTxt.Text))
            {
                MessageBox.Show(GetResourceString(PIA4Constants.PIA_SESSION_NAME_MSG), GetResourceString(PIA4Constants.PIA_3RD_PARTY_TITLE), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                valid = false;
                return valid;
            }

            if (string.IsNullOrWhiteSpace(pIA4MainWindow.piaConfigUserControl.winTitleTxt.Text))
            {
                MessageBox.Show(GetResourceString(PIA4Constants.PIA_SESSION_WINDOW_TITLE_MSG), GetResourceString(PIA4Constants.PIA_3RD_PARTY_TITLE), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                valid = false;
                return valid;
            }

            // At least one of the four docking sides must be ticked; unlike the checks above, this
            // one shows no message of its own.
            if (!pIA4MainWindow.piaConfigUserControl.windowTop.IsChecked.Value && !pIA4MainWindow.piaConfigUserControl.windowBottom.IsChecked.Value
            && !pIA4MainWindow.piaConfigUserControl.windowLeft.IsChecked.Value && !pIA4MainWindow.piaConfigUserControl.windowRight.IsChecked.Value)
            {
                valid = false;
                return valid;
            }

            return valid;
        }



        // return false in case of any failed validation, return false immediately
        public static bool ValidateWriteFileUI(PIA4ConfigurationWriteFile writeFile)
        {


            // Checks run in order: format, file name, folder, then file action. A failing field
            // also gets focus, except for the file action check, which moves no focus.
            bool valid = true;

            // Validate Select Part Format
            if (string.IsNullOrWhiteSpace(writeFile.partFormatList.Text))
            {
                MessageBox.Show(GetResourceString(PIA4Constants.PIA_SESSION_FORMAT_MSG), GetResourceString(PIA4Constants.PIA_3RD_PARTY_TITLE), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                valid = false;
                writeFile.partFormatList.Focus();
                return valid;
            }

            // Validate File Name
            if (string.IsNullOrWhiteSpace(writeFile.fileNameText.Text))
            {
                MessageBox.Show(GetResourceString(PIA4Constants.PIA_SESSION_FILE_SELECT_MSG), GetResourceString(PIA4Constants.PIA_3RD_PARTY_TITLE), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                valid = false;
                writeFile.fileNameText.Focus();
                return valid;
            }

            // Validate File Folder
            if (string.IsNullOrWhiteSpace(writeFile.fileFolderText.Text))
            {
                MessageBox.Show(GetResourceString(PIA4Constants.PIA_SESSION_FOLDER_SELECT_MSG), GetResourceString(PIA4Constants.PIA_3RD_PARTY_TITLE), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                valid = false;
                writeFile.fileFolderText.Focus();
                return valid;
            }

            // One of append or overwrite must be ticked; the check also passes when both are
            // ticked.
            if (!writeFile.appendToFile.IsChecked.Value && !writeFile.overwriteTheFile.IsChecked.Value)
            {
                MessageBox.Show(GetResourceString(PIA4Constants.PIA_SESSION_FILE_ACTION_MSG), GetResourceString(PIA4Constants.PIA_3RD_PARTY_TITLE), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                valid = false;
                return valid;
            }

            return valid;
        }


        /// <summary>
        /// Serves the messages of both validator methods, with the text chosen for the current UI
        /// culture.
        /// </summary>
        public static string GetResourceString(String resourceKey)
        {
            return StringsResources.GetString(resourceKey);
        }
    }
}
