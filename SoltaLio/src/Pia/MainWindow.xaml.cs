/*
 * Shows the parts list in a grid and sends picked rows, together with the chosen format name, to
 * RuntimeController.SendToTarget. Outside code fills the grid and the format and session boxes
 * through the set methods. It also hands in the ConfigurationSettings object that SaveWindowState
 * writes to and OnClosing saves. Double-click and the pick-one button send the selected rows,
 * while the pick-many button sends one selected row together with every row above it. Closing the
 * session drop-down docks to the chosen session through the runtime controller, and window size
 * and column layout are kept per SessionName.
 */
using SoltaLio;
using log4net;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Application = System.Windows.Application;

namespace SoltaLio.Pia
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        private static readonly ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Every caption and message text is looked up through this manager, and GetString picks
        /// the text for the current UI culture of the calling thread.
        /// </summary>
        private static System.Resources.ResourceManager StringsResources = new System.Resources.ResourceManager(SoltaLioConstants.RESOURCE_STRING_PATH, System.Reflection.Assembly.GetExecutingAssembly());

        /// <summary>
        /// Stays null until setConfigurationSettings runs, and while it is null SaveWindowState and
        /// OnClosing skip all saving.
        /// </summary>
        private ConfigurationSettings settings;
        /// <summary>
        /// Key under which window and column layout are saved; it is set from outside, and while it
        /// is null or empty nothing is saved.
        /// </summary>
        public string SessionName { get; set; }
        /// <summary>
        /// False until the window's Loaded event has fired.
        /// </summary>
        public bool IsWindowLoaded { get; set; }

        /// <summary>
        /// Needed by every send and by session docking; the parameterless constructor leaves it
        /// null.
        /// </summary>
        public PIA4RuntimeController RuntimeController { get; set; }


        public MainWindow(PIA4RuntimeController runtimeController)
        {
            MainWindowImpl(runtimeController);
        }


        public MainWindow()
        {
            MainWindowImpl(null);
        }

        /// <summary>
        /// Shared body of both constructors. InitializeComponent must come first, because the
        /// column loop and UpdateTranslations reach the named controls it creates.
        /// </summary>
        protected void MainWindowImpl(PIA4RuntimeController runtimeController)
        {
            IsWindowLoaded = false;
            InitializeComponent();

            RuntimeController = runtimeController;

            this.Loaded += MainWindow_Loaded;

            foreach (var column in McDataGrid.Columns)
            {
                log.Debug("Column Header" + column.Header.ToString());
                log.Debug("   Width " + column.Width.ToString());
                log.Debug("   Index " + column.DisplayIndex.ToString());
            }

            // bring window to front - active window
            WinUtilities.ActivateWindow(this);
            UpdateTranslations();
        }


        /// <summary>
        /// Row model bound by the grid columns. Check is the only column not marked read-only, so
        /// it is the one value a user can change in the grid.
        /// </summary>
        public class PartInfo
        {
            public string PartNumber { get; set; }
            public string Description { get; set; }
            public string Quantity { get; set; }
            public bool Check { get; set; }

            public PartInfo()
            { }

            public PartInfo (string partnumber, string description, string qty, bool check)
            {
                PartNumber = partnumber;
                Description = description;
                Quantity = qty;
                Check = check;
            }
        }

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            IsWindowLoaded = true;
        }


        /// <summary>
        /// Copies every incoming part into a new PartInfo before binding, so ticks made in the grid
        /// change the copies and not the caller's list.
        /// </summary>
        public void setPartsData(List<PartInfo> partsData)
        {
            List<PartInfo> partList = partsData.ConvertAll(part => new MainWindow.PartInfo(part.PartNumber, part.Description, part.Quantity, part.Check));
            McDataGrid.ItemsSource = partList;
        }


        /// <summary>
        /// Selecting the first name means cboFormats.Text, which both send paths pass on, already
        /// holds a format before the user picks one.
        /// </summary>
        public void setFormatNames(List<string> formatNames)
        {
            cboFormats.ItemsSource = formatNames;
            cboFormats.SelectedIndex = 0;
        }

 
        /// <summary>
        /// Replaces the session list and preselects its first entry, the same way setFormatNames
        /// does.
        /// </summary>
        public void setSessionNames(List<string> sessionNames)
        {
            cboSessions.ItemsSource = sessionNames;
            cboSessions.SelectedIndex = 0;
        }

        public void setSessionName(string sessionName)
        {
            // IndexOf gives -1 for a name that is not in the list, and that index leaves the box
            // with no selection.
            cboSessions.SelectedIndex = cboSessions.Items.IndexOf(sessionName);
        }

        public void setConfigurationSettings(ConfigurationSettings settings)
        {
            this.settings = settings;
        }



        private void OnPickOneButtonClick(object sender, RoutedEventArgs e)
        {
            SendSelected();
        }

        private void OnPickMany_Click(object sender, RoutedEventArgs e)
        {
            SendSelectedAndNewer();
        }

        private void OnDockToWindow_Click(object sender, RoutedEventArgs e)
        {
            // Exceptions from preparing the target window are only logged, so a failed dock leaves
            // this window as it was and shows nothing to the user.
            try
            {
                // start KES thread if not already started and we are processing a KES session
                PIA4KESController.PrepareTargetWindow(PIA4RuntimeController.ActiveSessionConfig, settings);

                // Because the docking to a window was initiated by the mouse click on the Dock to Window button
                // the focus shifts to the target window.  This code sets the focus back to this window. 
                WinUtilities.ActivateWindow(this);
            }
            catch (Exception ex)
            {
                log.Error("OnDockToWindow_Click: " + ex.Message);
            }

        }

        private void OnHelp_Click(object sender, RoutedEventArgs e)
        {
            PIA4HelpUtility.showHelp();
        }

        private void MainGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }

        private void McDataGrid_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            SendSelected();
        }


        /// <summary>
        /// Walks Items in grid order and keeps the rows that are selected, so parts go out in
        /// display order rather than click order; clicking row 3 and then row 1 sends row 1 first.
        /// </summary>
        private void SendSelected()
        {
            log.Debug("------- SendSelected -------");

            List<MainWindow.PartInfo> partList = new List<PartInfo>();
            foreach (PartInfo part in McDataGrid.Items)
            {
                if (McDataGrid.SelectedItems.Contains(part))
                {
                    log.Debug("Row Description: " + part.Description + "\nPartNumber: " + part.PartNumber + "\nQuantity: " + part.Quantity);
                    partList.Add(part);
                }
            }
            RuntimeController.SendToTarget(partList, cboFormats.Text);
        }


        /// <summary>
        /// Needs exactly one selected row and then walks from that row up to the first one, so
        /// selecting index 2 sends rows 2, 1 and 0 in that order, selected row first. With zero or
        /// several rows selected a message is shown and the list handed on stays empty.
        /// </summary>
        private void SendSelectedAndNewer()
        {
            log.Debug("------- SendSelectedAndNewer -------");

            List<MainWindow.PartInfo> partList = new List<PartInfo>();
            if (McDataGrid.SelectedItems.Count != 1)
            {
                System.Windows.MessageBox.Show(GetResourceString(PIA4Constants.PIA_MAX_RECORDS_EXCEEDED), GetResourceString(PIA4Constants.PIA_3RD_PARTY_TITLE), MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            else
            {
                for (int row = McDataGrid.SelectedIndex; row >= 0; row--)
                {
                    var part = (PartInfo)McDataGrid.Items[row];

                    log.Debug("Row Description: " + part.Description + "\nPartNumber: " + part.PartNumber + "\nQuantity: " + part.Quantity);
                    partList.Add(part);
                }
            }
            RuntimeController.SendToTarget(partList, cboFormats.Text);
        }

        /// <summary>
        /// Layout is written into settings before settings.Save runs, so the saved data holds this
        /// session's final size and column layout.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            SaveWindowState();
            settings?.Save();
        }


        /// <summary>
        /// Each value is stored as text under SessionName plus a key. The check, part-number and
        /// quantity columns store their rendered pixel widths, while the description column stores
        /// its Width value, which the XAML sets to star sizing.
        /// </summary>
        public void SaveWindowState()
        {
            log.Debug("Saving window configuration settings, thread " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString());
            PIA4WinController winController = PIA4WinController.Instance;

            if (settings != null && !string.IsNullOrEmpty(SessionName))
            {
                winController.SetWindowSetting(settings, SessionName, PIA4Constants.WINDOWHEIGHT, this.Height.ToString());
                winController.SetWindowSetting(settings, SessionName, PIA4Constants.WINDOWWIDTH, this.Width.ToString());

                winController.SetWindowSetting(settings, SessionName, PIA4Constants.COL_CHECK_WIDTH, checkColumn.ActualWidth.ToString());
                winController.SetWindowSetting(settings, SessionName, PIA4Constants.COL_PARTNUMBER_WIDTH, partNumberColumn.ActualWidth.ToString());
                winController.SetWindowSetting(settings, SessionName, PIA4Constants.COL_DESC_WIDTH, descriptionColumn.Width.ToString());
                winController.SetWindowSetting(settings, SessionName, PIA4Constants.COL_QTY_WIDTH, qtyColumn.ActualWidth.ToString());

                winController.SetWindowSetting(settings, SessionName, PIA4Constants.COL_CHECK_INDEX, checkColumn.DisplayIndex.ToString());
                winController.SetWindowSetting(settings, SessionName, PIA4Constants.COL_PARTNUMBER_INDEX, partNumberColumn.DisplayIndex.ToString());
                winController.SetWindowSetting(settings, SessionName, PIA4Constants.COL_DESC_INDEX, descriptionColumn.DisplayIndex.ToString());
                winController.SetWindowSetting(settings, SessionName, PIA4Constants.COL_QTY_INDEX, qtyColumn.DisplayIndex.ToString());
            }
            log.Debug("SaveWindowState exit, thread " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString());
        }

        /// <summary>
        /// Reads back the values SaveWindowState stored for sessionName. The description column's
        /// width is not set here, so it keeps its star width and takes whatever space the other
        /// three columns leave.
        /// </summary>
        public void RestoreSessionWindowState(string sessionName)
        {
            PIA4WinController winController = PIA4WinController.Instance;

            this.Height = winController.GetWindowHeight(settings, sessionName, PIA4Constants.WINDOWHEIGHT);
            this.Width = winController.GetWindowWidth(settings, sessionName, PIA4Constants.WINDOWWIDTH);

            // Returns a maximised or minimised window to normal so that the restored Height and
            // Width take effect.
            this.WindowState = WindowState.Normal;

            checkColumn.Width = winController.GetColumnWidth(settings, sessionName, PIA4Constants.COL_CHECK_WIDTH, 0);
            partNumberColumn.Width = winController.GetColumnWidth(settings, sessionName, PIA4Constants.COL_PARTNUMBER_WIDTH, 120);
            qtyColumn.Width = winController.GetColumnWidth(settings, sessionName, PIA4Constants.COL_QTY_WIDTH, 80);

            // The trailing arguments 0 to 3 follow the column order declared in the XAML.
            checkColumn.DisplayIndex = winController.GetColumnIndex(settings, sessionName, PIA4Constants.COL_CHECK_INDEX, 0);
            partNumberColumn.DisplayIndex = winController.GetColumnIndex(settings, sessionName, PIA4Constants.COL_PARTNUMBER_INDEX, 1);
            descriptionColumn.DisplayIndex = winController.GetColumnIndex(settings, sessionName, PIA4Constants.COL_DESC_INDEX, 2);
            qtyColumn.DisplayIndex = winController.GetColumnIndex(settings, sessionName, PIA4Constants.COL_QTY_INDEX, 3);
        }

        public string GetResourceString(string resourceKey)
        {
            return StringsResources.GetString(resourceKey);
        }


        /// <summary>
        /// Dispatcher.Invoke runs the updates on the window's own thread and waits for them, so
        /// this method may be called from another thread; from the constructor it already runs on
        /// the UI thread. The assembly version is appended to the title.
        /// </summary>
        public void UpdateTranslations()
        {
            this.Dispatcher.Invoke(() =>
            {
                Title = GetResourceString(PIA4Constants.PIA_GUI_TITLE) + " " + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
                lblFormat.Content = GetResourceString(PIA4Constants.PIA_FORMAT);
                partNumberColumn.Header = GetResourceString(PIA4Constants.PIA_PART_NUMBER);
                qtyColumn.Header = GetResourceString(PIA4Constants.PIA_QUANTITY);
                descriptionColumn.Header = GetResourceString(PIA4Constants.PIA_DESCRIPTION);

                lblSession.Content = GetResourceString(PIA4Constants.PIA_SESSION);

                cboFormats.ToolTip = GetResourceString(PIA4Constants.PIA_FORMATS_TOOLTIP);
                cboSessions.ToolTip = GetResourceString(PIA4Constants.PIA_SESSION_TOOLTIP);
                btnPickOne.ToolTip = GetResourceString(PIA4Constants.PIA_PICK_ONE);
                btnPickMany.ToolTip = GetResourceString(PIA4Constants.PIA_PICK_MANY);
                btnDockToWindow.ToolTip = GetResourceString(PIA4Constants.PIA_DOCK_TO_WINDOW);
                btnHelp.ToolTip = GetResourceString(PIA4Constants.PIA_HELP);
            });
        }

        private void CboSessions_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            var sessionText = cboSessions.Text;
        }

        /// <summary>
        /// Fires every time the list closes, even when the selection did not change, and docks to
        /// the selected session; closing with nothing selected does nothing.
        /// </summary>
        private void CboSessions_DropDownClosed(object sender, EventArgs e)
        {
            PIA4RuntimeController runtimeController = RuntimeController;
            System.Windows.Controls.ComboBox comboBoxSender = sender as System.Windows.Controls.ComboBox;
            log.Debug($"Session selected: { comboBoxSender.SelectedItem?.ToString()}");
            if (comboBoxSender.SelectedItem != null)
            {
                runtimeController.PIA4DockToWindow(comboBoxSender.SelectedItem.ToString());
            }
        }
    }
}
