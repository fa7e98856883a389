/*
 * Shows a notification popup over the grayed main window, in one of two layouts. The parameterless
 * constructor builds the alert layout, with the notification panel and the HSUNotificationMessage
 * resource. The other constructors build a failure layout, showing either the Service_Busy
 * resource or caller text. The close command closes the window through CommonService and resets
 * the main window opacity. The OK button first passes the checkbox state to the native
 * ISaveHSUPopupPreference export as 1 or 0, then closes the window.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using HeadSetupProUI.ViewModel;
using System.Windows.Threading;
using HeadSetupProUI.Properties;

namespace HeadSetupProUI.PopupWindows
{
    /// <summary>
    /// Interaction logic for HSUNotificationWindow.xaml
    /// </summary>
    public partial class HSUNotificationWindow : Window
    {
        /// <summary>
        /// Native export from WebToolAgent.dll, called with the cdecl convention; this window
        /// passes only the values 1 and 0.
        /// </summary>
        [DllImport("WebToolAgent.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
        public static extern void ISaveHSUPopupPreference(int Val);

        public HSUNotificationWindow()
        {
            CommonService.SetMainWindowGrayOpacity();
            InitializeComponent();
            // DataContext is the window itself, so XAML bindings resolve against this instance's
            // members.
            DataContext = this;
            CommonService.SetMainWindowGrayOpacity();
            txtHSUNotificationMessage.Text = Properties.Resources.HSUNotificationMessage;
            NotificationPanel.Visibility = Visibility.Visible;
            imageFailedWindow.Visibility = Visibility.Hidden;
            imageAlertWindow.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// When initializationFailed is true, this loads the XAML and shows the failure layout with
        /// the Service_Busy text and the failed image.
        /// </summary>
        public HSUNotificationWindow(bool initializationFailed)
        {
            if (initializationFailed)
            {
                CommonService.SetMainWindowGrayOpacity();
                InitializeComponent();
                DataContext = this;
                CommonService.SetMainWindowGrayOpacity();
                NotificationPanel.Visibility = Visibility.Hidden;
                txtHSUNotificationMessage.Text = Properties.Resources.Service_Busy;
                // Top margin 10 and bottom margin 20 are set only in the failure layouts; the
                // alert layout keeps the margin from the XAML.
                txtHSUNotificationMessage.Margin = new Thickness(0, 10, 0, 20);
                imageFailedWindow.Visibility = Visibility.Visible;
                imageAlertWindow.Visibility = Visibility.Hidden;
            }
        }
        /// <summary>
        /// Same failure layout as the one-argument constructor, but the message is the caller's
        /// text instead of the Service_Busy resource.
        /// </summary>
        public HSUNotificationWindow(bool initializationFailed, string text)
        {
            if (initializationFailed)
            {
                CommonService.SetMainWindowGrayOpacity();
                InitializeComponent();
                DataContext = this;
                CommonService.SetMainWindowGrayOpacity();
                NotificationPanel.Visibility = Visibility.Hidden;
                txtHSUNotificationMessage.Text = text;
                txtHSUNotificationMessage.Margin = new Thickness(0, 10, 0, 20);
                imageFailedWindow.Visibility = Visibility.Visible;
                imageAlertWindow.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// To move the window
        /// </summary>
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            CommonService.MovePopupWindow(this, e);
        }

        private void HSUNotificationWindowClose_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// The CanExecute handler above always allows this command. The command sender is passed on
        /// and cast to Window later, and an exception from that path is logged, not rethrown.
        /// </summary>
        private void HSUNotificationWindowClose_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                CloseHSUNotificationWindow(sender);
                e.Handled = true;
            }
            catch (Exception ex)
            {
                CommonService.LogError("AlertWindowClose_Executed : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Closes the given window through CommonService, then resets the main window opacity. The
        /// sender must be a Window; otherwise the cast throws and the error is only logged.
        /// </summary>
        public void CloseHSUNotificationWindow(object sender)
        {
            try
            {
                CommonService.PopupWindowClose((Window)sender);
                CommonService.ResetMainWindowOpacity();
            }
            catch (Exception ex)
            {
                CommonService.LogError("CloseHSUNotificationWindow: " + ex.Message + ex.StackTrace);
            }
        }

        private void HSUNotificationWindowOkButton_Click(object sender, RoutedEventArgs e)
        {
            // The checkbox state picks the stored preference: checked sends 1, unchecked sends 0.
            if (PreventHSUNotificationCheckBox.IsChecked.Value)
            {
                ISaveHSUPopupPreference(1);
            }
            else
            {
                ISaveHSUPopupPreference(0);
            }
            this.Close();
            // Normal opacity is restored only when no device recovery message window exists;
            // otherwise the main window keeps its current opacity beneath that other window.
            if (MainWindowViewModel.deviceRecoveryMessageWindow == null)
            {
                CommonService.SetMainWindowNormalOpacity();
            }
        }
    }
}
