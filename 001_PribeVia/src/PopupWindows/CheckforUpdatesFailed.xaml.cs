using HeadSetupProUI.Properties;
using HeadSetupProUI.ViewModel;
using System;
using System.Windows;
using System.Windows.Input;

namespace HeadSetupProUI.PopupWindows
{
    public partial class CheckforUpdatesFailed : Window
    {
        #region Constructor implementation
        /// <summary>
        /// Constructor of the CheckforUpdatesFailed class
        /// </summary>
        public CheckforUpdatesFailed()
        {
            InitializeComponent();
            // Grays the main window while this popup is open; the close path restores it.
            CommonService.SetMainWindowGrayOpacity();
        }
        #endregion Constructor implementation

        #region Control events
        /// <summary>
        /// Handles the window mouse down event and 
        /// moves the window accordingly
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">Received Event</param>
        void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            CommonService.MovePopupWindow(this, e);
        }

        /// <summary>
        /// OK button click, closes the window
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">Routedevent args</param>
        void alertWindowOkBtn_Click(object sender, RoutedEventArgs e)
        {
            // Passes this window rather than sender, because sender here is the button.
            CloseCheckForUpdatesFailedWindow(this);
            // Marks the click handled so it does not bubble further.
            e.Handled = true;
        }

        /// <summary>
        /// CheckforUpdatesFailedClose_CanExecute
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckforUpdatesFailedClose_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The close command is always available.
            e.CanExecute = true;
        }

        /// <summary>
        /// CheckforUpdatesFailedClose_Executed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckforUpdatesFailedClose_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                CloseCheckForUpdatesFailedWindow(sender);
                e.Handled = true;
            }
            catch (Exception ex)
            {
                CommonService.LogError("CheckforUpdatesFailedClose_Executed : " + ex.Message + ex.StackTrace);
            }
        }
        #endregion Control events
        /// <summary>
        /// Closes the check for updates failed window.
        /// </summary>
        /// <param name="sender">The sender.</param>
        private void CloseCheckForUpdatesFailedWindow(object sender)
        {
            try
            {
                // The cast requires the sender to be a Window; if it or the close throws, the
                // error is only logged and the opacity reset below is skipped.
                CommonService.PopupWindowClose((Window)sender);
                // Undoes the gray overlay applied in the constructor, so every close path must
                // reach this call.
                CommonService.ResetMainWindowOpacity();
            }
            catch (Exception ex)
            {
                CommonService.LogMsg("CloseCheckForUpdatesFailedWindow: " + ex.Message + ex.StackTrace);
            }
        }
    }
}
