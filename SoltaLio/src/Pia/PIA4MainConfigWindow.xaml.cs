/*
 * Runs a two-page wizard that edits a PIA4SessionConfig. The first page holds the session name,
 * the window title and one of four dock positions, and the second lists the available and selected
 * part formats. The constructor copies the config and the given formats into both pages, then sets
 * every label from the resource strings. The wizard tracks which page is showing only through the
 * Next button's text, which BtnNext_Click compares with the resource strings for Next and Finish.
 * Finish validates the input, writes the first page back into sessionConfig and replaces the
 * controller's last configured formats before closing, while Back and Cancel change no data.
 */
using SoltaLio;
using SoltaLio.Domain;
using SoltaLio.Pia;
using log4net;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Resources;
using System.Windows;
using System.Windows.Controls;

namespace Pia
{
	/// <summary>
	/// Interaction logic for PIA4MainConfigWindow.xaml
	/// </summary>
	public partial class PIA4MainConfigWindow : Window
	{
		/// <summary>
		/// Finish writes the chosen name, title, orientation and fixed attach settings into this
		/// object.
		/// </summary>
		public PIA4SessionConfig sessionConfig;
		/// <summary>
		/// Static, so one ResourceManager serves every window, and lookups use the current UI
		/// culture.
		/// </summary>
		private static ResourceManager StringsResources = new ResourceManager(SoltaLioConstants.RESOURCE_STRING_PATH, System.Reflection.Assembly.GetExecutingAssembly());

		/// <summary>
		/// Stays false from construction until WPF raises Loaded, so callers can tell whether the
		/// window has been laid out and shown.
		/// </summary>
		public bool IsWindowLoaded { get; set; }

		public PIA4MainConfigWindow(PIA4SessionConfig pIA4SessionConfig, List<PIA4PartFormat> partFormats)
		{
			IsWindowLoaded = false;
			this.InitializeComponent();
			sessionConfig = pIA4SessionConfig;
			loadSessionDataToConfigUI(sessionConfig, partFormats);
			Loaded += MainWindow_Loaded;
			WinUtilities.ActivateWindow(this);
			// Needed for the wizard to start, because it sets btnNext to the PIA_NEXT string, and
			// BtnNext_Click only moves to the format page when the button text equals that string.
			UpdateTranslations();
		}

		private void MainWindow_Loaded(object sender, RoutedEventArgs e)
		{
			IsWindowLoaded = true;
		}

		/// <summary>
		/// Copies the name and title into the first page, checks the dock radio button by a
		/// case-insensitive match on WindowOrientation and moves the label margin to suit it, then
		/// seeds the selected-format list. A null orientation leaves the radio buttons as they are,
		/// and an unrecognised value such as "center" unchecks all four.
		/// </summary>
		private void loadSessionDataToConfigUI(PIA4SessionConfig pIA4SessionConfig, List<PIA4PartFormat> partFormats)
		{
			piaConfigUserControl.sessionNameTxt.Text = pIA4SessionConfig.SessionName;
			piaConfigUserControl.winTitleTxt.Text = pIA4SessionConfig.WindowTitle;
			if (pIA4SessionConfig != null && pIA4SessionConfig.WindowOrientation != null)
			{
				if (pIA4SessionConfig.WindowOrientation.Equals(PIA4Constants.ORIENTATION_TOP, StringComparison.OrdinalIgnoreCase))
				{
					piaConfigUserControl.windowTop.IsChecked = true;
					piaConfigUserControl.label.Margin = new Thickness(10, -300, 100, 80);
				}
				else if (pIA4SessionConfig.WindowOrientation.Equals(PIA4Constants.ORIENTATION_BOTTOM, StringComparison.OrdinalIgnoreCase))
				{
					piaConfigUserControl.windowBottom.IsChecked = true;
					piaConfigUserControl.label.Margin = new Thickness(10, -75, 100, 80);
				}
				else if (pIA4SessionConfig.WindowOrientation.Equals(PIA4Constants.ORIENTATION_LEFT, StringComparison.OrdinalIgnoreCase))
				{
					piaConfigUserControl.windowLeft.IsChecked = true;
					piaConfigUserControl.label.Margin = new Thickness(-160, -160, 100, 80);
				}
				else if (pIA4SessionConfig.WindowOrientation.Equals(PIA4Constants.ORIENTATION_RIGHT, StringComparison.OrdinalIgnoreCase))
				{
					piaConfigUserControl.windowRight.IsChecked = true;
					piaConfigUserControl.label.Margin = new Thickness(180, -160, 100, 80);
				}
				else
				{
					piaConfigUserControl.windowTop.IsChecked = false;
					piaConfigUserControl.windowBottom.IsChecked = false;
					piaConfigUserControl.windowLeft.IsChecked = false;
					piaConfigUserControl.windowRight.IsChecked = false;
				}
			}
			LoadSelectedFormats(partFormats);
		}
		/// <summary>
		/// Binds a new ObservableCollection before filling it, so the list box shows each item as
		/// it is added. Every format gets a list entry, but the dictionary keeps only the first
		/// format for each name: two formats both named "A" give two list entries and one
		/// dictionary entry.
		/// </summary>
		private void LoadSelectedFormats(List<PIA4PartFormat> partFormats)
		{
			piaFormatSelUserControl.selectedListNames = new ObservableCollection<ListBoxItem>();
			piaFormatSelUserControl.selectedPartFormat.ItemsSource = piaFormatSelUserControl.selectedListNames;
			if (partFormats != null && partFormats.Count > 0)
			{
				foreach (PIA4PartFormat pf in partFormats)
				{
					ListBoxItem item = new ListBoxItem();
					item.Content = pf.PartFormatName;
					piaFormatSelUserControl.selectedListNames.Add(item);
					if (!piaFormatSelUserControl.selectedPartFormatList.ContainsKey(pf.PartFormatName))
					{
						piaFormatSelUserControl.selectedPartFormatList.Add(pf.PartFormatName, pf);
					}
				}
			}
		}

		private void BtnNext_Click(object sender, RoutedEventArgs e)
		{
			// The button text is the wizard's only page state, so the PIA_NEXT and PIA_FINISH
			// strings must differ, and a text that matches neither does nothing.
			if (btnNext.Content.Equals(GetResourceString(PIA4Constants.PIA_NEXT)))
			{
				piaConfigUserControl.Visibility = Visibility.Hidden;
				piaFormatSelUserControl.Visibility = Visibility.Visible;
				btnBack.Visibility = Visibility.Visible;
				btnBack.Content = GetResourceString(PIA4Constants.PIA_BACK);
				btnNext.Content = GetResourceString(PIA4Constants.PIA_FINISH);
				piaFormatSelUserControl.availablePartFormatsLabel.Content = GetResourceString(PIA4Constants.PIA_AVAILABLE_FORMATS);
				piaFormatSelUserControl.selectedPartFormatsLabel.Content = GetResourceString(PIA4Constants.PIA_SELECTED_FORMATS);
				piaFormatSelUserControl.lblOrientationGroupHeader.Content = GetResourceString(PIA4Constants.PIA_SELECT_PART_FMT);
				piaFormatSelUserControl.Help.ToolTip = GetResourceString(PIA4Constants.PIA_HELP_TOOLTIP);
				piaFormatSelUserControl.newFormatBtn.Content = GetResourceString(PIA4Constants.PIA_NEW);
				piaFormatSelUserControl.deleteFormatBtn.Content = GetResourceString(PIA4Constants.PIA_DELETE);
				piaFormatSelUserControl.editFormatBtn.Content = GetResourceString(PIA4Constants.PIA_EDIT);
				// Rebuilt from the precanned formats each time the user moves forward.
				ArrayList availableFormats = LoadAvailablePartFormats();
				if (availableFormats != null)
				{
					piaFormatSelUserControl.availablePartFormats.ItemsSource = availableFormats;
					piaFormatSelUserControl.availablePartFormats.SelectedIndex = 0;
				}
			}
			else if (btnNext.Content.Equals(GetResourceString(PIA4Constants.PIA_FINISH)))
			{
				if (PIA4ConfigurationValidator.ValidateConfigUI(this))
				{
					sessionConfig.SessionName = piaConfigUserControl.sessionNameTxt.Text;
					sessionConfig.AttachToRunningWindow = true;
					sessionConfig.WriteFileOnly = false;
					sessionConfig.WindowTitle = piaConfigUserControl.winTitleTxt.Text;
					sessionConfig.WinTitleComparison = PIA4Constants.WINDOW_SEARCH_CONTAINS;
					// If no radio button is checked, WindowOrientation keeps its earlier value.
					if (((bool)piaConfigUserControl.windowTop.IsChecked))
					{
						sessionConfig.WindowOrientation = PIA4Constants.ORIENTATION_TOP;
					}
					else if (((bool)piaConfigUserControl.windowBottom.IsChecked))
					{
						sessionConfig.WindowOrientation = PIA4Constants.ORIENTATION_BOTTOM;
					}
					else if (((bool)piaConfigUserControl.windowLeft.IsChecked))
					{
						sessionConfig.WindowOrientation = PIA4Constants.ORIENTATION_LEFT;
					}
					else if (((bool)piaConfigUserControl.windowRight.IsChecked))
					{
						sessionConfig.WindowOrientation = PIA4Constants.ORIENTATION_RIGHT;
					}
					// Finishing needs at least one selected format. The controller's last
					// configured formats are cleared and refilled from the dictionary, so formats
					// from an earlier run do not carry over.
					if (piaFormatSelUserControl.selectedPartFormatList.Count > 0)
					{
						PIA4Controller.ClearLastConfiguredFormats();
						foreach (PIA4PartFormat pf in piaFormatSelUserControl.selectedPartFormatList.Values)
						{
							PIA4Controller.AddToLastConfiguredFormats(pf.PartFormatName, pf);
						}
						// Cleared only when Finish closes the window, so a failed Finish followed
						// by Cancel still reports the configuration as cancelled.
						sessionConfig.ConfigurationCancelled = false;
						Close();
					}
					else
					{
						MessageBox.Show(GetResourceString(PIA4Constants.PIA_FINISH_CONFIG_MSG));
					}

				}
				else
				{
					// Failed validation returns to the first page with focus on the session name.
					btnBack.Visibility = Visibility.Hidden;
					btnNext.Content = GetResourceString(PIA4Constants.PIA_NEXT);
					piaConfigUserControl.Visibility = Visibility.Visible;
					piaFormatSelUserControl.Visibility = Visibility.Hidden;
					piaConfigUserControl.sessionNameTxt.Focus();
				}
			}
		}

		/// <summary>
		/// Closes without writing anything to sessionConfig or the controller.
		/// </summary>
		private void BtnCancel_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Only switches pages, so selections on the format page are kept for the next visit.
		/// </summary>
		private void BtnBack_Click(object sender, RoutedEventArgs e)
		{
			btnBack.Visibility = Visibility.Hidden;
			btnNext.Content = GetResourceString(PIA4Constants.PIA_NEXT);
			piaConfigUserControl.Visibility = Visibility.Visible;
			piaFormatSelUserControl.Visibility = Visibility.Hidden;
		}

		/// <summary>
		/// Builds list items that hold only each precanned format's name. With no precanned list it
		/// returns an empty list, never null.
		/// </summary>
		private ArrayList LoadAvailablePartFormats()
		{
			ArrayList listBoxItems = new ArrayList();
			if (PIA4RuntimeController.PRECANNEDPARTFORMATS != null)
			{
				foreach (PIA4PartFormat pf in PIA4RuntimeController.PRECANNEDPARTFORMATS)
				{
					ListBoxItem item = new ListBoxItem();
					item.Content = pf.PartFormatName;
					listBoxItems.Add(item);
				}
			}
			return listBoxItems;
		}

		public void UpdateTranslations()
		{
			// Invoke runs the updates synchronously on the window's UI thread, so this method can
			// be called from another thread.
			this.Dispatcher.Invoke(() =>
			{
				this.Title = GetResourceString(PIA4Constants.PIA_3RD_PARTY_TITLE);
				piaConfigUserControl.displayNameLbl.Content = GetResourceString(PIA4Constants.PIA_DISPLAY_NAME);
				piaConfigUserControl.winTitleLbl.Content = GetResourceString(PIA4Constants.PIA_WINDOW_TITLE);
				piaConfigUserControl.windowTop.Content = GetResourceString(PIA4Constants.PIA_TOP);
				piaConfigUserControl.windowBottom.Content = GetResourceString(PIA4Constants.PIA_BOTTOM);
				piaConfigUserControl.windowLeft.Content = GetResourceString(PIA4Constants.PIA_LEFT);
				piaConfigUserControl.windowRight.Content = GetResourceString(PIA4Constants.PIA_RIGHT);
				btnNext.Content = GetResourceString(PIA4Constants.PIA_NEXT);
				btnCancel.Content = GetResourceString(PIA4Constants.PIA_CANCEL);
				piaConfigUserControl.lblOrientationGroupHeader.Content = GetResourceString(PIA4Constants.PIA_WHERE_DISPLAY);
				piaConfigUserControl.Help.ToolTip = GetResourceString(PIA4Constants.PIA_HELP_TOOLTIP);
			});
		}

		public string GetResourceString(string resourceKey)
		{
			// ResourceManager.GetString returns null for a missing key, which leaves that
			// control's text empty.
			return StringsResources.GetString(resourceKey);
		}

		private static readonly log4net.ILog log = log4net.LogManager.GetLogger(
   System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

	}
}
