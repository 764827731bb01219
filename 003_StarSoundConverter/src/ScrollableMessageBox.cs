/*
 * A message dialog whose property setters push the text and button visibilities straight into its
 * XAML controls. The accept and cancel buttons set DialogResult to true or false and then close.
 * Once the native window handle exists, the dialog removes the maximize box from the window style
 * through Win32 calls.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace StarSoundConverter
{
    public partial class ScrollableMessageBox : Window
    {
        private string _message;

        private Visibility _acceptButtonVisibility;

        private Visibility _cancelButtonVisibility;

        #region Hide MsgBox maximize button
        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        const int GWL_STYLE = -16;
        /// <summary>
        /// Bit mask for the maximize-box flag, which is cleared from the style word that GWL_STYLE
        /// selects.
        /// </summary>
        const int WS_MAXIMIZEBOX = 0x80000;
        #endregion

        public string Message
        {
            get { return this._message; }
            set { this._message = value; this.messageTextBlock.Text = value; }
        }

        public Visibility AcceptButtonVisibility
        {
            get { return this._acceptButtonVisibility; }
            set { this._acceptButtonVisibility = value; this.AcceptButton.Visibility = value; }
        }

        public Visibility CancelButtonVisibility
        {
            get { return this._cancelButtonVisibility; }
            set { this._cancelButtonVisibility = value; this.CancelButton.Visibility = value; }
        }

        public ScrollableMessageBox()
        {
            this.InitializeComponent();

            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }

        private void AcceptButton_Click(object sender, RoutedEventArgs e)
        {
            // In a window opened with ShowDialog, setting DialogResult already closes it and makes
            // ShowDialog return this value.
            this.DialogResult = true;
            this.Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            // The window handle exists only from OnSourceInitialized onward, so the style change
            // cannot happen in the constructor.
            base.OnSourceInitialized(e);

            var hwnd = new WindowInteropHelper(this).Handle;
            var value = GetWindowLong(hwnd, GWL_STYLE);

            value = value & ~WS_MAXIMIZEBOX;
            SetWindowLong(hwnd, GWL_STYLE, value);
        }
    }
}
