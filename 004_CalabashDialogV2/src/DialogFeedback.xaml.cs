using System.Windows;

namespace CalabashDialogV2
{
    /// <summary>
    /// Callback passing the caller both the reporting dialog and its response data.
    /// </summary>
    public delegate void FeedbackResponeHandler(DialogFeedback dialog, string data);

    /// <summary>
    /// The feedback dialog. Nothing shows it yet; the handler above names it.
    /// </summary>
    public partial class DialogFeedback : Window
    {
        public DialogFeedback()
        {
            InitializeComponent();
        }
    }
}
