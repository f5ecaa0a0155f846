using System;
using System.Windows;

namespace CalabashDialogV2
{
    /// <summary>
    /// The tray icon's menu: shows the console again or exits the program. Its Width and Height
    /// are fixed, because the caller places it by them before Show. It closes when it loses focus.
    /// </summary>
    public partial class TrayMenuWindow : Window
    {
        private bool closing = false;

        public TrayMenuWindow()
        {
            InitializeComponent();
        }

        private void RestoreButton_Click(object sender, RoutedEventArgs e)
        {
            MainWindow console = MainWindow.Instance;
            if (console != null)
            {
                console.Show();
                if (console.WindowState == WindowState.Minimized)
                {
                    console.WindowState = WindowState.Normal;
                }
                console.Activate();
            }
            this.CloseMenu();
        }

        private void ExitButton_Click(object sender, RoutedEventArgs e)
        {
            this.CloseMenu();
            if (MainWindow.Instance != null)
            {
                MainWindow.Instance.ScheduleExit();
            }
        }

        private void Window_Deactivated(object sender, EventArgs e)
        {
            this.CloseMenu();
        }

        /// <summary>
        /// Closing deactivates the window, which would call Close a second time.
        /// </summary>
        private void CloseMenu()
        {
            if (!this.closing)
            {
                this.closing = true;
                this.Close();
            }
        }
    }
}
