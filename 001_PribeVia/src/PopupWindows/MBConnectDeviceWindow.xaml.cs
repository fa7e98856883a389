/*
 * Shows a popup asking the user to connect a device before an update. Continue starts a cloud or
 * local-network update for UpdatesViewModel.currentDevice, chosen by currentDeviceUpdateMode.
 * Cancel and the close command call the native IChangeState, restore the main window's opacity,
 * re-enable the cloud update-all button when normal mode is visible, and enable the progress bar's
 * OK button. All state is read from static members of UpdatesViewModel and ViewModelBase.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using HeadSetupProUI.Model;
using HeadSetupProUI.ViewModel;


namespace HeadSetupProUI.PopupWindows
{
    public partial class MBConnectDeviceWindow : Window
    {

        public static string SelectedDeviceName = string.Empty;
        public static string SelectedDeviceId = string.Empty;
        /// <summary>
        /// Native entry point with no arguments, called on both the Cancel and close paths.
        /// </summary>
        [DllImport("WebToolAgent.dll", EntryPoint = "IChangeState", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern void IChangeState();
        public MBConnectDeviceWindow()
        {
            this.InitializeComponent();
        }

        //To move the popup Window
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            CommonService.MovePopupWindow(this, e);
        }
        // the device in Continue button
        private void connectDeviceWindowContinueBtn_Click(object sender, RoutedEventArgs e)
        {
            
            // Disabled first so that repeated clicks cannot start a second update while the popup
            // stays open.
            this.connectDeviceWindowContinueBtn.IsEnabled = false;
            CommonService.ResetMainWindowOpacity();
            MainWindowViewModel mainWindowViewModel = new MainWindowViewModel();
            // The match is exact and case-sensitive, so any other value, including null, takes the
            // local-network branch.
            if (UpdatesViewModel.currentDeviceUpdateMode == "Cloud") //Device Update from cloud
            {
                mainWindowViewModel.StartCloudUpdate(UpdatesViewModel.currentDevice.DeviceId, UpdatesViewModel.currentDevice.DeviceAddress, UpdatesViewModel.currentDeviceUpdateMode);
            }
            else //Device Update from Local Network
            {
                mainWindowViewModel.StartLocalUpdate(UpdatesViewModel.currentDevice.UpdateFilePath, UpdatesViewModel.currentDevice.DeviceId, UpdatesViewModel.currentDevice.DeviceAddress, UpdatesViewModel.currentDeviceUpdateMode);
            }
        }

        // the device in Cancel button
        private void connectDeviceWindowCancelBtn_Click(object sender, RoutedEventArgs e)
        {
           
            CommonService.SetMainWindowNormalOpacity();
            IChangeState();
            if (ViewModelBase.UpdateViewModel.IsNormalModeVisible == System.Windows.Visibility.Visible)
            {
                ViewModelBase.UpdateViewModel.IsCloudUpdateAllButtonEnabled = true;
            }
            // The window closes before the OK button is enabled.
            this.Close();
            ViewModelBase.UpdateViewModel.EnableOkButtonForProgressBar();
        }

        private void ConnectDeviceWindowClose_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void ConnectDeviceWindowClose_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Sender must be a Window; otherwise the cast throws, and the remaining steps are
                // skipped and logged below.
                CommonService.PopupWindowClose((Window)sender);
                IChangeState();
                if (ViewModelBase.UpdateViewModel.IsNormalModeVisible == System.Windows.Visibility.Visible)
                {
                    ViewModelBase.UpdateViewModel.IsCloudUpdateAllButtonEnabled = true;
                }
                // Marks the command handled so it stops routing further.
                e.Handled = true;
                ViewModelBase.UpdateViewModel.EnableOkButtonForProgressBar();
            }
            catch (Exception ex)
            {
                // The error is logged, not rethrown.
                CommonService.LogError("ConnectDeviceWindowClose_Executed : " + ex.Message + ex.StackTrace);
            }
        }
    }
}
