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
        public AboutWindow method_0(string text)
        {
            this.ProductText.Text = text;
            return this;
        }

        /// <summary>
        /// Description.
        /// </summary>
        public AboutWindow method_1(string text)
        {
            this.DescriptionText.Text = text;
            return this;
        }

        /// <summary>
        /// Version.
        /// </summary>
        public AboutWindow method_2(string text)
        {
            this.VersionRun.Text = text;
            return this;
        }

        /// <summary>
        /// Version date.
        /// </summary>
        public AboutWindow method_3(string text)
        {
            this.VersionDateRun.Text = text;
            return this;
        }

        /// <summary>
        /// Copyright.
        /// </summary>
        public AboutWindow method_4(string text)
        {
            this.CopyrightText.Text = text;
            return this;
        }

        /// <summary>
        /// Web site.
        /// </summary>
        public AboutWindow method_5(string text)
        {
            this.SiteRun.Text = text;
            return this;
        }

        /// <summary>
        /// QQ group.
        /// </summary>
        public AboutWindow method_6(string text)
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
