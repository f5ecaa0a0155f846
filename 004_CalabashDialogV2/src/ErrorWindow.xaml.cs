using System;
using System.Windows;

namespace CalabashDialogV2
{
    /// <summary>
    /// Shows an error code and its message, with the exception's details when there is one.
    /// </summary>
    public partial class ErrorWindow : Window
    {
        public ErrorWindow(int code, string message, Exception ex)
        {
            InitializeComponent();
            this.CodeRun.Text = code.ToString();
            this.MessageText.Text = message;
            if (ex != null)
            {
                this.DetailTextBox.Text = ex.ToString();
                this.DetailTextBox.Visibility = Visibility.Visible;
            }
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
