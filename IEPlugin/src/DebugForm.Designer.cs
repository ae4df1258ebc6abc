namespace IEPlugin
{
    partial class DebugForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DebugForm));
            this.InOutText = new System.Windows.Forms.TextBox();
            this.Clear = new System.Windows.Forms.Button();
            this.Hide = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // InOutText
            // 
            this.InOutText.AcceptsReturn = true;
            this.InOutText.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.InOutText.Location = new System.Drawing.Point(11, 18);
            this.InOutText.Margin = new System.Windows.Forms.Padding(2);
            this.InOutText.Multiline = true;
            this.InOutText.Name = "InOutText";
            this.InOutText.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.InOutText.Size = new System.Drawing.Size(641, 478);
            this.InOutText.TabIndex = 0;
            this.InOutText.TabStop = false;
            // 
            // Clear
            // 
            this.Clear.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Clear.Location = new System.Drawing.Point(214, 500);
            this.Clear.Margin = new System.Windows.Forms.Padding(2);
            this.Clear.Name = "Clear";
            this.Clear.Size = new System.Drawing.Size(75, 31);
            this.Clear.TabIndex = 1;
            this.Clear.Text = "Clear";
            this.Clear.UseVisualStyleBackColor = true;
            this.Clear.Click += new System.EventHandler(this.Clear_Click);
            // 
            // Hide
            // 
            this.Hide.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Hide.Location = new System.Drawing.Point(370, 500);
            this.Hide.Margin = new System.Windows.Forms.Padding(2);
            this.Hide.Name = "Hide";
            this.Hide.Size = new System.Drawing.Size(76, 31);
            this.Hide.TabIndex = 2;
            this.Hide.Text = "Hide";
            this.Hide.UseVisualStyleBackColor = true;
            this.Hide.Click += new System.EventHandler(this.Hide_Click);
            // 
            // DebugForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(663, 542);
            this.Controls.Add(this.Hide);
            this.Controls.Add(this.Clear);
            this.Controls.Add(this.InOutText);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DebugForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Snap-on IE Log";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox InOutText;
        private System.Windows.Forms.Button Clear;
        private System.Windows.Forms.Button Hide;
    }
}
