/*
 * Keeps MainWindow's size and column layout per session in the persisted ConfigurationSettings.
 * Every value is stored as text under the session name, PIA4Constants.NAME_SEPARATOR and the key,
 * for example "C1 - Orders_WindowHeight". A value that is missing or does not parse gives the
 * default: the window's own size from MainWindow.xaml, or the default the caller passes.
 */
using System;
using System.Globalization;
using System.Windows.Controls;

namespace SoltaLio.Pia
{
    public class PIA4WinController
    {
        /// <summary>
        /// Height and width of MainWindow as MainWindow.xaml sets them.
        /// </summary>
        private const double DEFAULT_WINDOW_HEIGHT = 350;
        private const double DEFAULT_WINDOW_WIDTH = 700;

        /// <summary>
        /// The one instance, shared by MainWindow and PIA4KESController.
        /// </summary>
        public static PIA4WinController Instance { get; } = new PIA4WinController();

        public void SetWindowSetting(ConfigurationSettings settings, string session, string key, string value)
        {
            settings[session + PIA4Constants.NAME_SEPARATOR + key] = value;
        }

        public double GetWindowHeight(ConfigurationSettings settings, string session, string key)
        {
            return GetDouble(settings, session, key, DEFAULT_WINDOW_HEIGHT);
        }

        public double GetWindowWidth(ConfigurationSettings settings, string session, string key)
        {
            return GetDouble(settings, session, key, DEFAULT_WINDOW_WIDTH);
        }

        /// <summary>
        /// A stored width in pixels, or defaultWidth pixels.
        /// </summary>
        public DataGridLength GetColumnWidth(ConfigurationSettings settings, string session, string key, double defaultWidth)
        {
            return new DataGridLength(GetDouble(settings, session, key, defaultWidth));
        }

        public int GetColumnIndex(ConfigurationSettings settings, string session, string key, int defaultIndex)
        {
            int index;
            return int.TryParse(settings[session + PIA4Constants.NAME_SEPARATOR + key], out index) ? index : defaultIndex;
        }

        /// <summary>
        /// Values are saved with the current culture's ToString, so they are read back with it.
        /// </summary>
        private double GetDouble(ConfigurationSettings settings, string session, string key, double defaultValue)
        {
            double value;
            return double.TryParse(settings[session + PIA4Constants.NAME_SEPARATOR + key], NumberStyles.Float, CultureInfo.CurrentCulture, out value) ? value : defaultValue;
        }
    }
}
