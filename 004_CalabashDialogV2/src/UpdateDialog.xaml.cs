using System.Windows;

namespace CalabashDialogV2
{
    /// <summary>
    /// Tells of a new version and lets the user download it or exit the program. The caller reads
    /// the choice with GetResult after ShowDialog; closing the window without a choice gives null.
    /// </summary>
    public partial class UpdateDialog : Window
    {
        public enum UpdateDialogResult
        {
            /// <summary>download</summary>
            Download,
            /// <summary>exit</summary>
            Exit
        }

        private UpdateDialogResult? result;

        public UpdateDialog()
        {
            InitializeComponent();
        }

        public UpdateDialogResult? GetResult()
        {
            return this.result;
        }

        /// <summary>
        /// Sets the title.
        /// </summary>
        public UpdateDialog SetTitle(string title)
        {
            this.Title = title;
            return this;
        }

        /// <summary>
        /// Sets the message.
        /// </summary>
        public UpdateDialog SetMessage(string text)
        {
            this.MessageText.Text = text;
            return this;
        }

        /// <summary>
        /// Shows the download address where it can be copied.
        /// </summary>
        public UpdateDialog SetDownloadUrl(string downloadUrl)
        {
            this.UrlTextBox.Text = downloadUrl;
            return this;
        }

        private void DownloadButton_Click(object sender, RoutedEventArgs e)
        {
            this.result = UpdateDialogResult.Download;
            this.Close();
        }

        private void ExitButton_Click(object sender, RoutedEventArgs e)
        {
            this.result = UpdateDialogResult.Exit;
            this.Close();
        }
    }
}
