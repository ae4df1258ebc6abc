/*
 * Shows a small window pre-filled with a format name. OK copies the text box into result and
 * closes the window, while Cancel or the window's close button leaves result holding the original
 * name. UpdateTranslations reloads the title and label text from a resource file.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Text;
using System.Resources;
using System.Windows.Controls;
using System.Xml.Serialization;
using Microsoft.VisualBasic;

namespace SoltaLio.Pia
{
    public partial class RenameFormatDialog : Window
    {
        private static ResourceManager StringsResources = new ResourceManager(SoltaLioConstants.RESOURCE_STRING_PATH, System.Reflection.Assembly.GetExecutingAssembly());
        private string result = "";

        public RenameFormatDialog(String input)
        {
            InitializeComponent();
            // Seeding result with the input means any close that skips BtnOk_Click keeps the name
            // unchanged.
            result = input;
            newPartFormatName.Text = input;
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            result = newPartFormatName.Text;
            Close();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
        }

        public string GetResourceString(string resourceKey)
        {
            return StringsResources.GetString(resourceKey);
        }

        public void UpdateTranslations()
        {
            // Dispatcher.Invoke runs the update on the window's UI thread and waits for it, so
            // callers on other threads can use this method.
            this.Dispatcher.Invoke(new Action(() =>
            {
                this.Title = GetResourceString(PIA4Constants.PIA_3RD_PARTY_TITLE);
                this.lblNewPartFormat.Content = GetResourceString(PIA4Constants.PIA_FORMAT);
            }));
        }

        private void OnHelp_Click(object sender, RoutedEventArgs e)
        {
            PIA4HelpUtility.showHelp();
        }
    }
}
