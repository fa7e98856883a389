/*
 * Shows a popup for connected devices that are in recovery mode and lets the user cancel, continue
 * or acknowledge. The constructor binds the given view model and switches on one of two visibility
 * flags, depending on whether several recovery devices were found. It then sizes the window and
 * grays the main window. Cancel and Continue set public static flags that outlive the window.
 * Every exit path goes through CloseAllPopups, which closes this window and restores the main
 * window's opacity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using HeadSetupProUI.Model.Device;
using HeadSetupProUI.Model.Enum;
using HeadSetupProUI.ViewModel;
using HeadSetupProUI.Properties;
using System.Windows.Documents;

namespace HeadSetupProUI.PopupWindows
{
    /// <summary>
    /// Interaction logic for ModiRecoveryMessageWindow.xaml
    /// </summary>
    public partial class ModiRecoveryMessageWindow : Window
    {
        #region Variables
        /// <summary>
        /// Public static, so the flags survive after this instance closes; this class only ever
        /// sets them to true.
        /// </summary>
        public static bool IsRecoveryCancelButtonClicked;
        public static bool IsRecoveryContinueButtonClicked;
        public static Model.UpdateInfo selectedevice;
        CommonService commonService = new CommonService();
        #endregion

        #region Constructor
        public ModiRecoveryMessageWindow(string message, bool isMultipleModiRecoveryDevicesFound, ModiDRMessageWindowViewModel _modidrmw, int wWidth, int wHeight)
        {
            try
            {
                InitializeComponent();
                this.DataContext = _modidrmw;

                // Only one of the two flags is set here; the other keeps whatever value the view
                // model already had.
                if (!isMultipleModiRecoveryDevicesFound)
                {
                    _modidrmw.MultipleModiRecoveryDeviceAbsent = Visibility.Visible;
                }
                else
                {
                    _modidrmw.MultipleModiRecoveryDevicePresent = Visibility.Visible;
                }
                this.Width = wWidth;
                this.Height = wHeight;

                // The gray backdrop stays until CloseAllPopups restores it.
                CommonService.SetMainWindowGrayOpacity();
                modiRecoveryMessageTextBlock.Text = message;

            }
            catch (Exception ex)
            {
                // A failure anywhere in setup is only logged, so the window may still be shown
                // partly initialised.
                CommonService.LogError("ModiRecoveryMessageWindow: " + ex.Message + ex.StackTrace);
            }

        }

        #endregion

        private void Window_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            CommonService.MovePopupWindow(this, e);
        }


        private void CancelRecoveryButton_Click(object sender, RoutedEventArgs e)
        {
            IsRecoveryCancelButtonClicked = true;

            // Unlike the close command, the Cancel button also tells the user through a balloon
            // message.
            Model.ViewModelBase.MainWindowViewModel.DisplayBallonPopup(Properties.Resources.RecoveryCancelled);
            CloseAllPopups();
        }


        private void ContinueRecoveryButton_Click(object sender, RoutedEventArgs e)
        {
            IsRecoveryContinueButtonClicked = true;
            // The popup is closed before the update starts.
            CloseAllPopups();

            // Connected devices are filtered to recovery mode, converted, filtered again and
            // reduced to the first match. Only that one device is updated, even when several were
            // found; with no match, null is passed on.
            System.Collections.Generic.List<DeviceInfo> list = (MainWindowViewModel.connectedDevices.Where(x => x.currentmode == (int)DeviceModeType.Recovery).ToList());
            Model.ViewModelBase.UpdateViewModel.UpdateDevice_Click(commonService.ConvertDeviceInfoListToUpdateInfoList(list).Where(x => x.Currentmode == (int)DeviceModeType.Recovery).FirstOrDefault());
        }

        private void ModiRecoveryMessageWindowClose_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void ModiRecoveryMessageWindowClose_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Closing through the window command counts as a cancel, but no balloon is shown.
                IsRecoveryCancelButtonClicked = true;
                CommonService.PopupWindowClose((Window)sender);
                e.Handled = true;
            }
            catch (Exception ex)
            {
                CommonService.LogError("ConfigurationSettingsWindowClose_Executed : " + ex.Message + ex.StackTrace);
            }
        }




        private void CloseAllPopups()
        {
            this.Close();
            // While a notification window instance exists, the gray backdrop is kept for it.
            if (MainWindowViewModel.hSUNotificationWindow == null)
            {
                CommonService.SetMainWindowNormalOpacity();
                CommonService.ResetMainWindowOpacity();
            }
        }

        private void OKBtn_Click(object sender, RoutedEventArgs e)
        {
            CloseAllPopups();
            // OK also re-enables the settings controls.
            Model.ViewModelBase.SettingsViewModel.EnableOtherControlDuringConfiguration(true);
        }

        
    }
}
