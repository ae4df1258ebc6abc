using System;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace SoltaLio
{
	/// <summary>
	/// UI for SoltaLio.
	/// </summary>
    public class DebugForm : Form
    {
        private Button btnClear;
        private Button btnHide;
        private System.ComponentModel.IContainer components;
        // Place to show debug.
        private RichTextBox Logger;

		/// <summary>
		/// Constructor.
		/// </summary>
        public DebugForm()
        {
            InitializeComponent();
        }

		/// <summary>
		/// Clear the text on the TextArea.
		/// </summary>
		/// <param name="sender">the button that was pressed.</param>
		/// <param name="e">button args.</param>
        private void btnClear_Click(object sender, EventArgs e)
        {
            Logger.Text = "";
        }

		/// <summary>
		/// When you change the text.
		/// </summary>
		/// <param name="sender">object reference.</param>
		/// <param name="e">event args.</param>
        private void Logger_TextChanged(object sender, EventArgs e)
        {

        }

		/// <summary>
		/// Hide the UI
		/// </summary>
		/// <param name="sender">object reference.</param>
		/// <param name="e">event args.</param>
        private void btnHide_Click(object sender, EventArgs e)
        {
            Dispose();
        }

		/// <summary>
		/// Appends the string to the logger.
		/// </summary>
		/// <param name="value">The value.</param>
        public void AppendText(string value)
        {
            if (Logger.InvokeRequired)
            {
                AppendTextCallback callback = AppendText;
                BeginInvoke(callback, new object[] { value });
            }
            else
            {
                Logger.AppendText(value);
            }

        }
		/// <summary>
		/// Change the text
		/// </summary>
		/// <param name="value"></param>
        public void SetInOutText(string value)
        {
            if (value != null)
            {
                Logger.Text = value.Trim();
            }
        }

		/// <summary>
		/// Delegate for AppendText
		/// </summary>
		/// <param name="text"></param>
        private delegate void AppendTextCallback(string text);

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

		/// <summary>
		/// Designer function for creating form controls.
		/// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DebugForm));
            this.Logger = new RichTextBox();
            this.btnClear = new Button();
            this.btnHide = new Button();
            this.SuspendLayout();

            FileVersionInfo fileVI = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            string ver = fileVI.FileVersion;

            this.Logger.Location = new Point(12, 12);
            this.Logger.Name = "Logger";
            this.Logger.Size = new Size(853, 587);
            this.Logger.TabIndex = 0;
            this.Logger.TabStop = false;
            this.Logger.Text = "";
            this.Logger.TextChanged += new EventHandler(this.Logger_TextChanged);

            this.btnClear.Font = new Font("Arial", 9.75F);
            this.btnClear.Location = new Point(285, 615);
            this.btnClear.Margin = new Padding(3, 2, 3, 2);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new Size(100, 38);
            this.btnClear.TabIndex = 1;
            this.btnClear.Text = "Clear";
            this.btnClear.UseVisualStyleBackColor = true;
            this.btnClear.Click += new EventHandler(this.btnClear_Click);

            this.btnHide.Location = new Point(493, 615);
            this.btnHide.Margin = new Padding(3, 2, 3, 2);
            this.btnHide.Name = "btnHide";
            this.btnHide.Size = new Size(101, 38);
            this.btnHide.TabIndex = 2;
            this.btnHide.Text = "Hide";
            this.btnHide.UseVisualStyleBackColor = true;
            this.btnHide.Click += new EventHandler(this.btnHide_Click);

            this.AutoScaleDimensions = new SizeF(8F, 16F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(884, 667);
            this.Controls.Add(this.btnHide);
            this.Controls.Add(this.btnClear);
            this.Controls.Add(this.Logger);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DebugForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "EPC Integration Service - " + ver;
            this.ResumeLayout(false);
        }
    }
}
