/*
 * Presents a recovery prompt for a device found in recovery state, binding to a
 * DRMessageWindowViewModel whose visibility flags select the single-device or multiple-device
 * layout. Continue, Cancel and the close command record the user's choice in static flags that
 * outlive the window instance. Continue also starts an update of the first connected recovery
 * device at once. Closing through CloseAllPopups restores the main window's opacity only when no
 * notification window is open, so the dimming stays while that window is still shown.
 */
using HeadSetupProUI.Model.Device;
using System;
using System.Windows;
using System.Windows.Input;
using ViewModel = HeadSetupProUI.ViewModel;
using Model = HeadSetupProUI.Model;
using System.Collections.Generic;
using HeadSetupProUI.ViewModel;
using System.Linq;

namespace HeadSetupProUI.PopupWindows
{
    /// <summary>
    /// Interaction logic for DeviceRecoveryMessageWindow.xaml
    /// </summary>
    public partial class DeviceRecoveryMessageWindow : Window
    {
        #region Local Variable

        public Visibility multipleRecoveryDevicesFound = Visibility.Collapsed;
        public Visibility oKButtonVisible = Visibility.Collapsed;
        /// <summary>
        /// Used by Continue to convert connected DeviceInfo entries into UpdateInfo entries.
        /// </summary>
        CommonService commonService = new CommonService();
        public static bool IsCancelButtonClicked = false;
        public static bool IsContinueButtonClicked = false;
        #endregion

        #region Contructor
        /// <summary>
        /// wWidth and wHeight size the window explicitly; any exception during setup is logged and
        /// not rethrown, leaving the window as far as setup got.
        /// </summary>
        public DeviceRecoveryMessageWindow(string message, bool isMultipleRecoveryDevicesFound, DRMessageWindowViewModel _drmw, int wWidth, int wHeight)
        {
            try
            {
                InitializeComponent();
                this.DataContext = _drmw;
                // Only one of the two view-model visibility flags is set to Visible; the other
                // keeps whatever value the view model holds.
                if (!isMultipleRecoveryDevicesFound)
                {
                    _drmw.MultipleRecoveryDeviceAbsent = Visibility.Visible;
                }
                else
                {
                    _drmw.MultipleRecoveryDevicePresent = Visibility.Visible;
                }

                this.Width = wWidth;
                this.Height = wHeight;
                //change the opacity of the window
                HeadSetupProUI.ViewModel.CommonService.SetMainWindowGrayOpacity();
                deviceRecoveryMessageTextBlock.Text = message;
            }
            catch (Exception ex)
            {
                HeadSetupProUI.ViewModel.CommonService.LogError("DeviceRecoveryMessageWindow: " + ex.Message + ex.StackTrace);
            }
        }

        #endregion

        #region Click Events

        /// <summary>
        /// Moves the popup window when it is dragged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            HeadSetupProUI.ViewModel.CommonService.MovePopupWindow(this, e);
        }
        /// <summary>
        /// Cancels the recovery and closes the popup
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // The choice is recorded before closing, so the flag is already set once the window is
            // gone.
            IsCancelButtonClicked = true;
            CloseAllPopups();
        }

        private void ContinueButton_Click(object sender, RoutedEventArgs e)
        {
            IsContinueButtonClicked = true;
            CloseAllPopups();
            // Only devices flagged as recovery devices are taken from the shared connected list.
            // The first converted entry marked IsRecoveryDevice is passed on, which is null when
            // none qualify.
            List<DeviceInfo> devices = MainWindowViewModel.connectedDevices.Where(x => x.isRecoveryDevice == true).ToList();
            Model.ViewModelBase.UpdateViewModel.UpdateDevice_Click(commonService.ConvertDeviceInfoListToUpdateInfoList(devices).FirstOrDefault(x=>x.IsRecoveryDevice));
        }

        /// <summary>
        /// Used Command Binding Close "CommandName,CommandParameter"
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeviceRecoveryMessageWindowClose_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Used Command Binding Close "CommandName,CommandParameter"
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeviceRecoveryMessageWindowClose_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Closing through the window command counts as a cancel, whereas the OK button
                // sets neither flag.
                IsCancelButtonClicked = true;
                HeadSetupProUI.ViewModel.CommonService.PopupWindowClose((Window)sender);
                e.Handled = true;
            }
            catch (Exception ex)
            {
                HeadSetupProUI.ViewModel.CommonService.LogError("ConfigurationSettingsWindowClose_Executed : " + ex.Message + ex.StackTrace);
            }
        }

        private void CloseAllPopups()
        {
            Close();
            // While a notification window exists, the main window is left dimmed; opacity is
            // restored only when that window is null.
            if (ViewModel.MainWindowViewModel.hSUNotificationWindow == null)
            {
                //adjust the opacity level back to normal
                HeadSetupProUI.ViewModel.CommonService.SetMainWindowNormalOpacity();

                //close popup message boxs and normal the opacity
                HeadSetupProUI.ViewModel.CommonService.ResetMainWindowOpacity();
            }
        }
        #endregion

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // Closes first, then passes true to re-enable the other settings controls during
            // configuration.
            this.CloseAllPopups();
            Model.ViewModelBase.SettingsViewModel.EnableOtherControlDuringConfiguration(true);
        }
    }
}
