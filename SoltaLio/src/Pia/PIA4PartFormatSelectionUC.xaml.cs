/*
 * Lets the user build the set of part formats for the lookup window. Two stores hold the selection
 * and are updated together: selectedPartFormatList maps each format name to its format object, and
 * selectedListNames holds one ListBoxItem per name for display. The >> button copies a ready-made
 * format from PIA4RuntimeController.PRECANNEDPARTFORMATS. New and Edit open
 * PIA4FormatConfigurationWindow modally and store whatever it leaves in the format object, while
 * Delete removes the chosen name from both stores. Messages are read from string resources by key.
 */
using SoltaLio.Domain;
using log4net;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace SoltaLio.Pia
    {
    /// <summary>
    /// Interaction logic for PIA4PartFormatSelectionUC.xaml
    /// </summary>
    public partial class PIA4PartFormatSelectionUC : UserControl
        {
        /// <summary>
        /// Logger named after this class; only the New handler writes debug messages to it.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        static ResourceManager StringsResources = new ResourceManager(SoltaLioConstants.RESOURCE_STRING_PATH, Assembly.GetExecutingAssembly());

        /// <summary>
        /// Keyed by format name; the handlers add and remove a name here and in selectedListNames
        /// together.
        /// </summary>
        public System.Collections.Generic.Dictionary<String, PIA4PartFormat> selectedPartFormatList = new System.Collections.Generic.Dictionary<string, PIA4PartFormat>();
        /// <summary>
        /// Display items for the selected formats, each holding a format name as its Content;
        /// Delete and Edit find the chosen item in it by reference.
        /// </summary>
        public ObservableCollection<ListBoxItem> selectedListNames = new ObservableCollection<ListBoxItem>();

        public PIA4PartFormatSelectionUC()
            {
            InitializeComponent();
            }

        private void SelectFormat_Click(Object sender, RoutedEventArgs e)
            {
            try
                {
                if ( this.availablePartFormats != null )
                    {
                    // The cast assumes the available list holds ListBoxItem objects; any other
                    // item type throws and is caught below.
                    System.Windows.Controls.ListBoxItem selectedItem = (System.Windows.Controls.ListBoxItem)this.availablePartFormats.SelectedItem;
                    if ( selectedItem == null )
                        {
                        MessageBox.Show(GetResourceString(PIA4Constants.PIA_AVAIL_PART_FORMAT_MSG));
                        }
                    else
                        {

                        // The loop doesn't stop at the first match, so every ready-made format
                        // whose name equals the chosen item's text is processed, and the last one
                        // wins in the dictionary.
                        foreach (PIA4PartFormat partFormat in PIA4RuntimeController.PRECANNEDPARTFORMATS)
                            {
                            if (selectedItem.Content.ToString().Equals(partFormat.PartFormatName))
                                {
                                ListBoxItem boxItem = new ListBoxItem();
                                boxItem.Content = partFormat.PartFormatName;
                                
                                // A linear scan by content keeps a name from being listed twice,
                                // so choosing the same format again leaves the list unchanged.
                                bool match = false;
                                if (selectedListNames.Count > 0)
                                    {
                                    foreach (ListBoxItem item in selectedListNames)
                                        {
                                        if (item.Content.Equals(boxItem.Content))
                                            {
                                            match = true;
                                            break;
                                            }
                                        }
                                    }
                                if (!match)
                                    {
                                    selectedListNames.Add(boxItem);
                                    }

                                // The dictionary always receives a fresh copy, so reselecting a
                                // format already present replaces any edits made to it. Example:
                                // select X, edit it, select X again, and the stored X is the
                                // ready-made version once more.
                                if (!selectedPartFormatList.ContainsKey(partFormat.PartFormatName))
                                    {
                                    selectedPartFormatList.Add(partFormat.PartFormatName, new PIA4PartFormat(partFormat));
                                    }
                                else
                                    {
                                    selectedPartFormatList.Remove(partFormat.PartFormatName);
                                    selectedPartFormatList.Add(partFormat.PartFormatName, new PIA4PartFormat(partFormat));
                                    }
                                }
                            }
                        }
                    }
                }
            catch (Exception exception)
                {
                // Any failure, including a bad cast, is reported in an error box rather than
                // propagated.
                MessageBox.Show(GetResourceString(PIA4Constants.PIA_SUPPORT_ERROR_MSG) + "\n" + exception.Message, GetResourceString(PIA4Constants.PIA_3RD_PARTY_TITLE), MessageBoxButton.OK, MessageBoxImage.Error);
                
                }
            }


        private void NewFormatBtn_Click(object sender, RoutedEventArgs e)
            {
            log.Debug("<< NewFormatBtn_Click >> enter");
            try
                {
                // The window fills in this empty object; if its name is still empty after the
                // window closes, no format is added.
                PIA4PartFormat partFormat = new PIA4PartFormat();
                String[] names = new string[selectedListNames.Count];
                for (int i = 0; i < selectedListNames.Count; i++)
                    {
                    names[i] = selectedListNames[i].Content.ToString();
                    }
                PIA4FormatConfigurationWindow newFormatWindow = new PIA4FormatConfigurationWindow(partFormat, names);
                log.Debug("<< NewFormatBtn_Click >> launching the fileformatter window");
                // ShowDialog blocks until the window closes, so the checks below see the object in
                // its final state.
                newFormatWindow.ShowDialog();
                if (partFormat != null && !string.IsNullOrEmpty(partFormat.PartFormatName))
                    {
                    log.Debug("<< NewFormatBtn_Click >> file format has been constructed");
                    ListBoxItem boxItem = new ListBoxItem();
                    boxItem.Content = partFormat.PartFormatName;
                    // The list item is added without a duplicate check, while the dictionary keeps
                    // the first format stored under a name.
                    selectedListNames.Add(boxItem);

                    if (!selectedPartFormatList.ContainsKey(partFormat.PartFormatName))
                        {
                        selectedPartFormatList.Add(partFormat.PartFormatName, partFormat);
                        }
                    }
                }
            catch (Exception exception)
                {
                MessageBox.Show("Error creating new format::" + exception.Message);
                }
            }


        private void DeleteFormatBtn_Click(object sender, RoutedEventArgs e)
            {
            if (this.selectedPartFormat.SelectedIndex == -1)
                {
                MessageBox.Show(GetResourceString(PIA4Constants.PIA_DELETE_FORMAT_MSG));
                return;
                }

            int selectedIndex = this.selectedPartFormat.SelectedIndex;
            // A ListBoxItem placed directly in a list box is its own container, so this is the
            // same object held in selectedListNames, which the reference-based Contains and Remove
            // rely on.
            ListBoxItem itemChoice = (ListBoxItem)this.selectedPartFormat.ItemContainerGenerator.ContainerFromIndex(selectedIndex);

            if (selectedListNames.Contains(itemChoice))
                {
                selectedListNames.Remove(itemChoice);
                }

            // The entry is found through the item's text, so both stores lose the same name.
            if (selectedPartFormatList.ContainsKey(itemChoice.Content.ToString()))
                {
                selectedPartFormatList.Remove(itemChoice.Content.ToString());
                }
            }

        private void EditFormatBtn_Click(object sender, RoutedEventArgs e)
            {
            try
                {
                // An empty list and a missing selection show the same message.
                if (this.selectedPartFormat != null && this.selectedPartFormat.Items.Count > 0)
                    {
                    if (this.selectedPartFormat.SelectedIndex == -1)
                        {
                        MessageBox.Show(GetResourceString(PIA4Constants.PIA_EDIT_FORMAT_MSG));
                        return;
                        }
                    int selectedIndex = this.selectedPartFormat.SelectedIndex;
                    ListBoxItem itemChoice = (ListBoxItem)this.selectedPartFormat.ItemContainerGenerator.ContainerFromIndex(selectedIndex);

                    // The window works on a copy, and the old key is removed first so a rename
                    // doesn't leave the old name behind; without a rename the same key is added
                    // back below.
                    PIA4PartFormat editFormat = new PIA4PartFormat(selectedPartFormatList[itemChoice.Content.ToString()]);
                    selectedPartFormatList.Remove(itemChoice.Content.ToString());

                    // Cannot remove item from selectedListNames till after the editwindow closes
                    String[] names = new string[selectedListNames.Count];
                    for (int i = 0; i < selectedListNames.Count; i++)
                        {
                        names[i] = selectedListNames[i].Content.ToString();
                        }

                    // pass in to the configuration window a copy of the object incase it needs to rollback
                    PIA4FormatConfigurationWindow newFormatWindow = new PIA4FormatConfigurationWindow(editFormat, names);
                    newFormatWindow.ShowDialog();

                    // The edited format is stored under the name it has when the window closes,
                    // replacing any entry already under that name. Example: renaming A to B while
                    // B is also selected leaves a single dictionary entry B holding the edited
                    // format.
                    if (!selectedPartFormatList.ContainsKey(editFormat.PartFormatName))
                        {
                        selectedPartFormatList.Add(editFormat.PartFormatName, editFormat);
                        }
                    else
                        {
                        selectedPartFormatList.Remove(editFormat.PartFormatName);
                        selectedPartFormatList.Add(editFormat.PartFormatName, editFormat);
                        }

                    // The old item is dropped and a new one appended, so an edited format moves to
                    // the end of the list.
                    selectedListNames.Remove(itemChoice);
                    ListBoxItem boxItem = new ListBoxItem();
                    boxItem.Content = editFormat.PartFormatName;
                    selectedListNames.Add(boxItem);
                    }
                else
                    {
                    MessageBox.Show(GetResourceString(PIA4Constants.PIA_EDIT_FORMAT_MSG));
                    return;
                    }
                }
            catch (Exception exception)
                {
                MessageBox.Show("Error editing selected format::" + exception.Message);
                }
            }

        /// <summary>
        /// Looks the key up in the shared resource table; ResourceManager returns null for a key it
        /// lacks.
        /// </summary>
        public String GetResourceString(String resourceKey)
            {
            return StringsResources.GetString(resourceKey);
            }

        /// <summary>
        /// Opens the same help page as the configuration panel.
        /// </summary>
        private void OnHelp_Click(Object sender, RoutedEventArgs e)
            {
            PIA4HelpUtility.showHelp();
            }
        }
    }
