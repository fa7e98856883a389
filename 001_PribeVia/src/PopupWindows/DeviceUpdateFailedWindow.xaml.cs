/*
 * Shows a popup after a device update fails, greying the main window while it is open and picking
 * one of two layouts from the constructor flags. If either the invalid-file flag or the
 * major-downgrade flag is set, InvalidFileStackPanel replaces the button panel. Otherwise the
 * button panel is shown. Every exit hands control back to the update view model. Close and cancel
 * return to the updates page, while try again asks the view model to rerun the failed update.
 */
namespace HeadSetupProUI.PopupWindows {
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Ink;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using HeadSetupProUI.Model;
    using HeadSetupProUI.Properties;
    using HeadSetupProUI.ViewModel;
    
    
    /// <summary>
    /// DeviceUpdateFailedWindow
    /// </summary>
    public partial class DeviceUpdateFailedWindow : System.Windows.Window {
        
        /// <summary>
        /// DeviceUpdateFailedWindow Constructor
        /// </summary>
        public DeviceUpdateFailedWindow(UpdateInfo failedDevice, bool isInvalidFile, bool isMajorDowngradeAvailable) {
            this.InitializeComponent();
            CommonService.SetMainWindowGrayOpacity();
            // failedDevice is read outside any try block, so a null argument throws from the
            // constructor before any layout is chosen.
            this.DeviceUpdateFailedWindowTextBlock.Text = failedDevice.DisplayName;
            // These two message visibilities are set independently, so both texts show when both
            // flags are true.
            this.InvalidFileSelectedText.Visibility = isInvalidFile ? Visibility.Visible : Visibility.Collapsed;
            this.MajorDowngradeBlockedText.Visibility = isMajorDowngradeAvailable ? Visibility.Visible : Visibility.Collapsed;
            // The invalid-file check comes first, but both flagged branches give the same layout,
            // so the panel choice depends only on whether at least one flag is set.
            if(isInvalidFile) 
            {
                this.InvalidFileStackPanel.Visibility = Visibility.Visible;
                this.DeviceUpdateFailedWindowButtonStackPanel.Visibility = Visibility.Collapsed;
            }
            else if(isMajorDowngradeAvailable)
            {
                this.InvalidFileStackPanel.Visibility = Visibility.Visible;
                this.DeviceUpdateFailedWindowButtonStackPanel.Visibility = Visibility.Collapsed;
            }
            else
            {
                // The retry and cancel buttons are reachable only when neither flag is set.
                this.InvalidFileStackPanel.Visibility = Visibility.Collapsed;
                this.DeviceUpdateFailedWindowButtonStackPanel.Visibility = Visibility.Visible;
            }
        }
        
        /// <summary>
        /// Window_MouseDown
        /// </summary>
        private void Window_MouseDown(object sender, MouseButtonEventArgs e) {
            // Lets the borderless popup be dragged by a mouse press anywhere on it.
            CommonService.MovePopupWindow(this, e);
        }

        /// <summary>
        /// DeviceUpdateFailedWindowClose_CanExecute
        /// </summary>
        private void DeviceUpdateFailedWindowClose_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e) {
            // The close command is always enabled.
            e.CanExecute = true;
        }
        
        /// <summary>
        /// DeviceUpdateFailedWindowClose_Executed
        /// </summary>
        private void DeviceUpdateFailedWindowClose_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e) {
            try
            {
                // The cast fails if sender is not a Window; the resulting InvalidCastException is
                // logged below and the page switch is skipped.
                CommonService.PopupWindowClose((Window)sender);
                e.Handled = true;
                // Runs only after the window has closed. Any earlier exception skips it, because
                // errors are logged and not rethrown.
                ViewModelBase.UpdateViewModel.SetUpdatesPage();
            }
            catch (Exception ex)
            {
                CommonService.LogError("DeviceUpdateFailedWindowClose_Executed : " + ex.Message + ex.StackTrace);
            }            
        }

        /// <summary>
        /// DeviceUpdateFailedWindowCancelButton_Click
        /// </summary>
        private void DeviceUpdateFailedWindowCancelButton_Click(object sender, RoutedEventArgs e) {
            try
            {
                // Cancel restores the main window opacity itself before closing, instead of going
                // through PopupWindowClose.
                CommonService.SetMainWindowNormalOpacity();
                this.Close();
                ViewModelBase.UpdateViewModel.SetUpdatesPage();
            }
            catch (Exception ex)
            {
                CommonService.LogError("DeviceUpdateFailedWindowCancelButton_Click : " + ex.Message + ex.StackTrace);
            }            
        }

        /// <summary>
        /// DeviceUpdateFailedWindowTryAgainButton_Click
        /// </summary>
        private void DeviceUpdateFailedWindowTryAgainButton_Click(object sender, RoutedEventArgs e) {
            try
            {
                CommonService.LogMsg("Clicked on Try Again Button");                
                this.Close();
                CommonService.SetMainWindowNormalOpacity();
                // The retry starts only after the popup has closed and the main window opacity is
                // back to normal.
                ViewModelBase.UpdateViewModel.CallAgentMethodUpdateFailed();
            }
            catch (Exception ex)
            {
                CommonService.LogError("DeviceUpdateFailedWindowTryAgainButton_Click : " + ex.Message + ex.StackTrace);
            }            
        }
    }
}
