using System.Windows;

namespace CalabashDialogV2
{
    /// <summary>
    /// The About box. Each setter fills one line and returns the window so that calls can be
    /// chained.
    /// </summary>
    public partial class AboutWindow : Window
    {
        public AboutWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Product name.
        /// </summary>
        public AboutWindow SetProduct(string text)
        {
            this.ProductText.Text = text;
            return this;
        }

        /// <summary>
        /// Description.
        /// </summary>
        public AboutWindow SetDescription(string text)
        {
            this.DescriptionText.Text = text;
            return this;
        }

        /// <summary>
        /// Version.
        /// </summary>
        public AboutWindow SetVersion(string text)
        {
            this.VersionRun.Text = text;
            return this;
        }

        /// <summary>
        /// Version date.
        /// </summary>
        public AboutWindow SetVersionDate(string text)
        {
            this.VersionDateRun.Text = text;
            return this;
        }

        /// <summary>
        /// Copyright.
        /// </summary>
        public AboutWindow SetCopyright(string text)
        {
            this.CopyrightText.Text = text;
            return this;
        }

        /// <summary>
        /// Web site.
        /// </summary>
        public AboutWindow SetSite(string text)
        {
            this.SiteRun.Text = text;
            return this;
        }

        /// <summary>
        /// QQ group.
        /// </summary>
        public AboutWindow SetQqGroup(string text)
        {
            this.QqGroupRun.Text = text;
            return this;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
