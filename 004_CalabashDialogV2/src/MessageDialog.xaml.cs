using System.Windows;

namespace CalabashDialogV2
{
    /// <summary>
    /// A message with one OK button. The setters return the dialog so that calls can be chained.
    /// </summary>
    public partial class MessageDialog : Window
    {
        public MessageDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets the title.
        /// </summary>
        public MessageDialog SetTitle(string title)
        {
            this.Title = title;
            return this;
        }

        /// <summary>
        /// Sets the message.
        /// </summary>
        public MessageDialog SetMessage(string text)
        {
            this.MessageText.Text = text;
            return this;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
