/*
 * Edits how captured parts are written to a file, working directly on the session configuration
 * object the caller passes in. The constructor fills the controls from that object and the format
 * list. Finish validates the window and copies the controls back into the same object, while
 * Cancel closes without copying. The chosen part format is also pushed into the static store on
 * PIA4Controller each time it is loaded or edited, so the controller can later return it as XML.
 * Every handler catches its own exceptions, logs them and shows a localized error box instead of
 * letting them escape.
 */
using SoltaLio.Domain;
using log4net;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Resources;
using System.Windows;
using System.Windows.Controls;

namespace SoltaLio.Pia
{
    /// <summary>
    /// User interface for Write File window
    /// </summary>
    public partial class PIA4ConfigurationWriteFile : Window
    {
        /// <summary>
        /// One logger and one resource manager are shared by every instance of the window.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Strings are looked up through this manager when they are requested, so they follow the
        /// thread's current UI culture at that moment.
        /// </summary>
        private static ResourceManager StringsResources = new ResourceManager(SoltaLioConstants.RESOURCE_STRING_PATH, Assembly.GetExecutingAssembly());

        /// <summary>
        /// The caller's configuration object. Finish writes the user's choices into it, so the
        /// caller sees them after the window closes.
        /// </summary>
        protected PIA4SessionConfig sessionConfig;
        /// <summary>
        /// Set when loading finds a format matching the session's FormatName, otherwise by the
        /// Custom button as a new empty format. The Custom button passes it to the format window
        /// and reads its name back afterwards.
        /// </summary>
        protected Domain.PIA4PartFormat format;
        protected List<PIA4PartFormat> formats;

        public PIA4ConfigurationWriteFile(PIA4SessionConfig pia4SessionConfig, List<PIA4PartFormat> pia4Formats)
        {
            // Must run first so that the named controls exist before they are filled and labelled.
            InitializeComponent();
            this.sessionConfig = pia4SessionConfig;
            this.formats = pia4Formats;
            // Controls are filled before UpdateTranslations sets the label texts, and the two
            // steps touch separate controls.
            loadSessionDataToWriteFile(pia4SessionConfig, pia4Formats);
            WinUtilities.ActivateWindow(this);
            UpdateTranslations();
        }


        /// <summary>
        /// Handles Finish button
        /// </summary> 
        private void BtnFinish_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Nothing is saved and the window stays open unless validation of the window
                // passes.
                if (PIA4ConfigurationValidator.ValidateWriteFileUI(this))
                {
                    // Only this path clears ConfigurationCancelled. Closing by Cancel leaves the
                    // flag as it was, and the controller treats a cancelled configuration as no
                    // session.
                    sessionConfig.ConfigurationCancelled = false;
                    // saveSessionDataToBean catches its own exceptions, so Close still runs if
                    // copying a value fails.
                    saveSessionDataToBean(sessionConfig);
                    Close();
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged, and the user sees a localized support message
                // followed by the same text.
                log.Error("Exception occurred :: BtnFinish_Click :: " + ex.Message);
                MessageBox.Show(GetResourceString(PIA4Constants.PIA_SUPPORT_ERROR_MSG) + "\n" + ex.Message, GetResourceString(PIA4Constants.PIA_3RD_PARTY_TITLE), MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Handles Cancel button
        /// </summary>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closes without touching sessionConfig, although a format name chosen through Custom
            // has already been stored in it.
            Close();
        }

        /// <summary>
        /// Loads session data to the Write Page UI
        /// </summary>
        /// <param name="pia4SessionConfig">PIA session configuration</param>
        private void loadSessionDataToWriteFile(PIA4SessionConfig pia4SessionConfig, List<PIA4PartFormat> pia4Formats)
        {
            try
            {
                // The text boxes take the stored name and folder as they are.
                fileNameText.Text = pia4SessionConfig.FileName;
                fileFolderText.Text = pia4SessionConfig.FileFolder;

                // The list receives only the first matching format, and only when WriteFileOnly is
                // true. Otherwise it stays empty and format stays unset.
                foreach (PIA4PartFormat tempFormat in pia4Formats)
                {
                    // Names are compared with case-sensitive string equality, so "Parts" does not
                    // match "parts".
                    if (pia4SessionConfig.FormatName != null && tempFormat.PartFormatName != null && tempFormat.PartFormatName.Equals(pia4SessionConfig.FormatName) && pia4SessionConfig.WriteFileOnly)
                    {
                        this.format = tempFormat;
                        partFormatList.Items.Add(format.PartFormatName);
                        int index = partFormatList.Items.IndexOf(format.PartFormatName);
                        partFormatList.SelectedIndex = index;

                        // The static store is emptied first so it holds just this one format,
                        // keyed by its name.
                        PIA4Controller.ClearLastConfiguredFormats();
                        PIA4Controller.AddToLastConfiguredFormats(format.PartFormatName, format);

                        break;
                    }
                }

                // Any other value, including null, leaves the XAML default, in which append is
                // checked. Checking overwrite unchecks append because both share the FileAction
                // group.
                if (pia4SessionConfig.FileAction != null && pia4SessionConfig.FileAction.Equals(PIA4Constants.APPEND))
                {
                    appendToFile.IsChecked = true;
                }
                else if (pia4SessionConfig.FileAction != null && pia4SessionConfig.FileAction.Equals(PIA4Constants.OVERWRITE))
                {
                    overwriteTheFile.IsChecked = true;
                }

                // False leaves the checkbox in its unchecked XAML default.
                if (pia4SessionConfig.ShowStatus)
                {
                    showStatus.IsChecked = true;
                }

            }
            catch (Exception ex)
            {
                log.Error("Exception occurred :: loadSessionDataToWriteFile :: " + ex.Message);
                MessageBox.Show(GetResourceString(PIA4Constants.PIA_SUPPORT_ERROR_MSG) + "\n" + ex.Message, GetResourceString(PIA4Constants.PIA_3RD_PARTY_TITLE), MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Saves data to session configuration bean
        /// </summary>
        /// <param name="pia4SessionConfig">PIA session configuration</param>
        private void saveSessionDataToBean(PIA4SessionConfig pia4SessionConfig)
        {
            try
            {
                // Copies name and folder text exactly as typed, including empty text.
                pia4SessionConfig.FileName = fileNameText.Text;
                pia4SessionConfig.FileFolder = fileFolderText.Text;

                // If neither radio button is checked, FileAction keeps its previous value.
                if (appendToFile.IsChecked.Value)
                {
                    pia4SessionConfig.FileAction = PIA4Constants.APPEND;
                }
                else if (overwriteTheFile.IsChecked.Value)
                {
                    pia4SessionConfig.FileAction = PIA4Constants.OVERWRITE;
                }

                pia4SessionConfig.ShowStatus = showStatus.IsChecked.Value;
            }
            catch (Exception ex)
            {
                log.Error("Exception occurred :: saveSessionDataToBean :: " + ex.Message);
                MessageBox.Show(GetResourceString(PIA4Constants.PIA_SUPPORT_ERROR_MSG) + "\n" + ex.Message, GetResourceString(PIA4Constants.PIA_3RD_PARTY_TITLE), MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Method definition for Browse button
        /// </summary>
        private void BrowseFileFolder_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Windows.Forms.FolderBrowserDialog folderDialog = new System.Windows.Forms.FolderBrowserDialog();

                System.Windows.Forms.DialogResult result = folderDialog.ShowDialog();

                // Any result other than Cancel, such as OK, takes the selected path. Cancel keeps
                // the current folder text.
                if (result.ToString() != "Cancel")
                {
                    fileFolderText.Text = folderDialog.SelectedPath;
                }
            }
            catch (Exception ex)
            {
                log.Error("Exception occurred :: BrowseFileFolder_Click :: " + ex.Message);
                MessageBox.Show(GetResourceString(PIA4Constants.PIA_SUPPORT_ERROR_MSG) + "\n" + ex.Message, GetResourceString(PIA4Constants.PIA_3RD_PARTY_TITLE), MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Loads the custom part format window from PIA
        /// </summary>
        private void CustomPartFormat_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                // Collects the names now in the list, for example ["Parts"], to pass to the format
                // window along with the current format.
                string[] formatNames = new string[partFormatList.Items.Count];
                for (int i = 0; i < partFormatList.Items.Count; i++)
                {
                    formatNames[i] = partFormatList.Items[i].ToString();
                }

                // With no matching format loaded, the window fills in a new one.
                if (format == null)
                {
                    format = new PIA4PartFormat();
                }
                PIA4FormatConfigurationWindow pia4FormatPage = new PIA4FormatConfigurationWindow(format, formatNames);
                // ShowDialog blocks until the format window closes, so the lines below see its
                // final state.
                pia4FormatPage.ShowDialog();
                // A new format that the window left without a name, because it was cancelled, is
                // not added.
                if (partFormatList.Items != null && !string.IsNullOrEmpty(format.PartFormatName))
                {
                    // Swaps the name the window reports as original for the format's current name,
                    // then selects it. For example, "A" renamed to "B" leaves the list as ["B"]
                    // with index 0 selected.
                    partFormatList.Items.Remove(pia4FormatPage.OriginalFormatName);
                    partFormatList.Items.Add(format.PartFormatName);
                    int index = partFormatList.Items.IndexOf(format.PartFormatName);
                    partFormatList.SelectedIndex = index;

                    // Re-registers the format under its current name so the controller returns the
                    // edited version.
                    PIA4Controller.ClearLastConfiguredFormats();
                    PIA4Controller.AddToLastConfiguredFormats(format.PartFormatName, format);

                    // Written here rather than in saveSessionDataToBean, so it takes effect even
                    // if the user then cancels.
                    sessionConfig.FormatName = format.PartFormatName;
                }
            }
            catch (Exception ex)
            {
                log.Error("Exception occurred :: CustomPartFormat_Click :: " + ex.Message);
                MessageBox.Show(GetResourceString(PIA4Constants.PIA_SUPPORT_ERROR_MSG) + "\n" + ex.Message, GetResourceString(PIA4Constants.PIA_3RD_PARTY_TITLE), MessageBoxButton.OK, MessageBoxImage.Error);
            }

        }

        /// <summary>
        /// Gets the required string from resource file
        /// </summary>
        public string GetResourceString(string resourceKey)
        {
            // Returns the value for the key in the current UI culture, falling back through parent
            // cultures. An unknown key gives null.
            return PIA4ConfigurationWriteFile.StringsResources.GetString(resourceKey);
        }


        /// <summary>
        /// It updates the text on the UI in new selected language
        /// </summary>
        public void UpdateTranslations()
        {
            // Invoke runs the block synchronously on the window's own thread, so this method can
            // be called from another thread.
            this.Dispatcher.Invoke(new Action(() =>
            {
                this.Title = GetResourceString(PIA4Constants.PIA_3RD_PARTY_TITLE);
                lblWriteFileGroupHeader.Content = GetResourceString(PIA4Constants.PIA_WRITE_FILE);
                partFormat.Content = GetResourceString(PIA4Constants.PIA_PARTS_FMT);
                fileName.Content = GetResourceString(PIA4Constants.PIA_FILE_NAME);
                fileFolder.Content = GetResourceString(PIA4Constants.PIA_FILE_FOLDER);
                customPartFormat.Content = GetResourceString(PIA4Constants.PIA_CUSTOM);
                browseFileFolder.Content = GetResourceString(PIA4Constants.PIA_BROWSE);
                append.Content = GetResourceString(PIA4Constants.PIA_APPEND_FILE);
                overwrite.Content = GetResourceString(PIA4Constants.PIA_OVERWRITE_FILE);
                checkBoxLabel.Content = GetResourceString(PIA4Constants.PIA_SHOW_STATUS);
                btnFinish.Content = GetResourceString(PIA4Constants.PIA_FINISH);
                btnCancel.Content = GetResourceString(PIA4Constants.PIA_CANCEL);
                Help.ToolTip = GetResourceString(PIA4Constants.PIA_HELP_TOOLTIP);
            }));
        }

        /// <summary>
        /// Handles the click event for the help button
        /// </summary>
        private void OnHelp_Click(object sender, RoutedEventArgs e)
        {
            // Shows the shared help, and nothing on the window changes.
            PIA4HelpUtility.showHelp();
        }
    }
}
