/*
 * Dialog that asks for the user name and password of a proxy that answered 407. Its texts come
 * from the string resources (authdlg* keys); the password box hides what is typed. Sign in closes
 * it with OK, Cancel or the close box with Cancel, and getResults reports which along with the
 * two texts.
 */
using log4net;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;

namespace SoltaLio
{
    public class AuthenticationDialog : Form
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private TextBox txtUsername = new TextBox();
        private TextBox txtPassword = new TextBox();

        /// <summary>
        /// What the user chose: Continue is true only after Sign in.
        /// </summary>
        public class AuthenticationDialogResult
        {
            public bool Continue;
            public string Username;
            public string Password;
        }

        /// <summary>
        /// Builds the dialog with empty boxes.
        /// </summary>
        public AuthenticationDialog(string proxyName, ResourceManager res) : this(proxyName, res, "", "")
        {
        }

        /// <summary>
        /// Builds the dialog with both boxes prefilled, for example with credentials the proxy
        /// has just refused.
        /// </summary>
        public AuthenticationDialog(string proxyName, ResourceManager res, string username, string password)
        {
            log.Debug("<< AuthenticationDialog >> enter");
            Text = res.GetString("authdlgTitle");
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = false;
            MaximizeBox = false;
            ClientSize = new Size(360, 170);
            Label lblMsg = new Label { Text = res.GetString("authdlgMsg") + "\n" + proxyName, Location = new Point(12, 10), Size = new Size(336, 40) };
            Label lblUsername = new Label { Text = res.GetString("authdlgUsername"), Location = new Point(12, 60), Size = new Size(100, 20) };
            Label lblPassword = new Label { Text = res.GetString("authdlgPassword"), Location = new Point(12, 90), Size = new Size(100, 20) };
            txtUsername.Text = username;
            txtUsername.Location = new Point(120, 58);
            txtUsername.Size = new Size(228, 20);
            txtPassword.Text = password;
            txtPassword.UseSystemPasswordChar = true;
            txtPassword.Location = new Point(120, 88);
            txtPassword.Size = new Size(228, 20);
            Button btnSignIn = new Button { Text = res.GetString("authdlgSignIn"), DialogResult = DialogResult.OK, Location = new Point(192, 130), Size = new Size(75, 26) };
            Button btnCancel = new Button { Text = res.GetString("authdlgCancel"), DialogResult = DialogResult.Cancel, Location = new Point(273, 130), Size = new Size(75, 26) };
            AcceptButton = btnSignIn;
            CancelButton = btnCancel;
            Controls.AddRange(new Control[] { lblMsg, lblUsername, txtUsername, lblPassword, txtPassword, btnSignIn, btnCancel });
            log.Debug("<< AuthenticationDialog >> exit");
        }

        /// <summary>
        /// Never null; read after ShowDialog returns.
        /// </summary>
        public AuthenticationDialogResult getResults()
        {
            log.Debug("<< getResults >> enter");
            AuthenticationDialogResult result = new AuthenticationDialogResult { Continue = DialogResult == DialogResult.OK, Username = txtUsername.Text, Password = txtPassword.Text };
            log.Debug("<< getResults >> exit");
            return result;
        }
    }
}
