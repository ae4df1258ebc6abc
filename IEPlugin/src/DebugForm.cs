using System;
using System.Windows.Forms;

namespace IEPlugin
{
    public partial class DebugForm : Form
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public DebugForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clears InOut text.
        /// </summary>
        /// <param name="sender">sender.</param>
        /// <param name="e">arguments.</param>
        private void Clear_Click(object sender, EventArgs e)
        {
            InOutText.Text = "";
        }

        /// <summary>
        /// Sets InOutText with the given string.
        /// </summary>
        /// <param name="value">Input string.</param>
        public void SetInOutText(string value)
        {
            if (value != null)
            {
                InOutText.Text = value.Trim();
            }
        }

        /// <summary>
        /// Appends the given string to the current InOutText.
        /// </summary>
        /// <param name="value">Input string.</param>
        public void AppendText(string value)
        {
            if (InOutText.InvokeRequired)
            {
                AppendTextCallback callback = AppendText;
                BeginInvoke(callback, new object[] { value });
            }
            else
            {
                InOutText.AppendText(value);
            }
        }

        /// <summary>
        /// Delegate for AppendText.
        /// </summary>
        /// <param name="text">Input string.</param>
        private delegate void AppendTextCallback(string text);

        /// <summary>
        /// Returns the InOutText.
        /// </summary>
        /// <returns>Label string.</returns>
        public string GetInOutText()
        {
            return InOutText.Text;
        }

        /// <summary>
        /// Hide
        /// </summary>
        /// <param name="sender">sender.</param>
        /// <param name="e">arguments.</param>
        private void Hide_Click(object sender, EventArgs e)
        {
            base.Hide();
        }
    }
}
