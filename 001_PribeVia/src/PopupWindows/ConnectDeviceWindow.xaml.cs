/*
 * Shows a prompt asking the user to connect or prepare a particular device during a firmware
 * update. The message passed in decides which instruction panel and which button row are revealed.
 * Continue only disables itself and restores the main window's opacity. Cancel and the close
 * command both call the native IChangeState entry point, re-enable the cloud update-all button
 * outside normal mode and re-enable the progress bar's OK button. Cancel also sets the shared
 * UpdatesViewModel.isCancelClicked flag before pruning the cancelled device from the cloud and
 * forced update lists, because GetUpdatedDeviceList removes entries only while that flag is set.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Linq;
using HeadSetupProUI.Model;
using Model = HeadSetupProUI.Model;
using ViewModel = HeadSetupProUI.ViewModel;

namespace HeadSetupProUI.PopupWindows
{
    /// <summary>
    /// Interaction logic for ConnectDeviceWindow.xaml
    /// </summary>
    public partial class ConnectDeviceWindow : Window
    {
        #region Local Variable

        /// <summary>
        /// Static, so the values are shared by every instance of this window; nothing in this class
        /// assigns them.
        /// </summary>
        public static string SelectedDeviceName = string.Empty;
        public static string SelectedDeviceId = string.Empty;

        #endregion

        #region Constructor
        public ConnectDeviceWindow(string message)
        {
            InitializeComponent();

            // The message is matched by exact, case-sensitive string equality; a message that
            // matches none of the cases leaves every instruction panel and both button rows
            // untouched by this constructor.
            if (message == "Presence")
            {
                ContinueCancelStackPanel.Visibility = Visibility.Visible;
                pluginPresenceDeviceStackPanel.Visibility = Visibility.Visible;
            }
            else if (message == "MB Pro")
            {
                ContinueCancelStackPanel.Visibility = Visibility.Visible;
                pluginMBProDeviceWindowStackPanel.Visibility = Visibility.Visible;
            }
            else if (message == "BTD 800")
            {
                // The dongle case is the only one that reveals the single OK row instead of the
                // Continue/Cancel row.
                OkStackPanel.Visibility = Visibility.Visible;
                pluginDongleDeviceStackPanel.Visibility = Visibility.Visible;
            }
            else if (message == Properties.Resources.PlacingHeadsetOntoCradle)
            {
                ContinueCancelStackPanel.Visibility = Visibility.Visible;
                putHeadsetOnCradle.Visibility = Visibility.Visible;
            }
            else if (message == "EXPAND 80 Mic")
            {
                ContinueCancelStackPanel.Visibility = Visibility.Visible;
                pluginExpand80MicDeviceStackPanel.Visibility = Visibility.Visible;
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
        /// Continue button event when syncing the device.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void connectDeviceWindowContinueBtn_Click(object sender, RoutedEventArgs e)
        {
            // Disabling the button stops repeated clicks; the window is not closed here, only the
            // main window's opacity is reset.
            connectDeviceWindowContinueBtn.IsEnabled = false;
            //close popup message boxs and normal the opacity
            HeadSetupProUI.ViewModel.CommonService.ResetMainWindowOpacity();
        }

        /// <summary>
        /// show cancel message on the UI
        /// </summary>    
        private void connectDeviceWindowCancelBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                //adjust the opacity level back to normal
                HeadSetupProUI.ViewModel.CommonService.SetMainWindowNormalOpacity();

                // Called before the flag and list changes below; if it throws, the rest of the
                // handler, including Close, is skipped and the exception is only logged.
                IChangeState();

                // When normal mode is hidden, the update-all button is turned back on so the user
                // can start another cloud update.
                if (Model.ViewModelBase.UpdateViewModel.IsNormalModeVisible != Visibility.Visible)
                    Model.ViewModelBase.UpdateViewModel.IsCloudUpdateAllButtonEnabled = true;

                this.Close();
                // Must be set before GetUpdatedDeviceList is called, since that method changes
                // nothing unless this flag is true.
                ViewModel.UpdatesViewModel.isCancelClicked = true;
                // Both the CONEXANT case and the other case prune the cloud list whenever it has
                // entries, and prune the forced list only while a forced update is in progress.
                if (ViewModel.UpdatesViewModel.currentDevice != null && ViewModel.UpdatesViewModel.currentDevice.IfwAdapter == IfwAdapters.CONEXANT)
                {
                    if (ViewModel.UpdatesViewModel.cloudUpdateDevicesList != null && ViewModel.UpdatesViewModel.cloudUpdateDevicesList.Count > 0)
                    {
                        ViewModel.UpdatesViewModel.cloudUpdateDevicesList = GetUpdatedDeviceList(ViewModel.UpdatesViewModel.cloudUpdateDevicesList);

                    }
                    if (ViewModel.UpdatesViewModel.IsForceUpdate)
                    {
                        if (ViewModel.UpdatesViewModel.forceUpdatesList != null && ViewModel.UpdatesViewModel.forceUpdatesList.Count > 0)
                        {
                            ViewModel.UpdatesViewModel.forceUpdatesList = GetUpdatedDeviceList(ViewModel.UpdatesViewModel.forceUpdatesList);
                        }
                    }
                }
                else
                {
                    if (ViewModel.UpdatesViewModel.cloudUpdateDevicesList != null && ViewModel.UpdatesViewModel.cloudUpdateDevicesList.Count > 0)
                    {
                        ViewModel.UpdatesViewModel.cloudUpdateDevicesList = GetUpdatedDeviceList(ViewModel.UpdatesViewModel.cloudUpdateDevicesList);
                    }
                    if (ViewModel.UpdatesViewModel.IsForceUpdate)
                    {
                        if (ViewModel.UpdatesViewModel.forceUpdatesList != null && ViewModel.UpdatesViewModel.forceUpdatesList.Count > 0)
                        {
                            ViewModel.UpdatesViewModel.forceUpdatesList = GetUpdatedDeviceList(ViewModel.UpdatesViewModel.forceUpdatesList);
                        }
                    }
                }
                // Runs after the lists are pruned, so the progress dialog's OK button becomes
                // available once the cancel has been processed.
                Model.ViewModelBase.UpdateViewModel.EnableOkButtonForProgressBar();
            }
            catch (Exception ex)
            {
                HeadSetupProUI.ViewModel.CommonService.LogError("connectDeviceWindowCancelBtn_Click: " + ex.Message + ex.StackTrace);

            }
        }

        /// <summary>
        /// Used Command Binding Close "CommandName,CommandParameter"
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ConnectDeviceWindowClose_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The close command is always allowed.
            e.CanExecute = true;
        }

        /// <summary>
        /// Used Command Binding Close "CommandName,CommandParameter"
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ConnectDeviceWindowClose_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // sender is cast to Window, so this handler relies on the command binding being
                // attached to the window itself.
                HeadSetupProUI.ViewModel.CommonService.PopupWindowClose((Window)sender);
                // Unlike the Cancel button, this path leaves isCancelClicked and the update lists
                // unchanged.
                IChangeState();
                if (Model.ViewModelBase.UpdateViewModel.IsNormalModeVisible != Visibility.Visible)
                    Model.ViewModelBase.UpdateViewModel.IsCloudUpdateAllButtonEnabled = true;

                e.Handled = true;
                Model.ViewModelBase.UpdateViewModel.EnableOkButtonForProgressBar();
            }
            catch (Exception ex)
            {
                HeadSetupProUI.ViewModel.CommonService.LogError("ConnectDeviceWindowClose_Executed: " + ex.Message + ex.StackTrace);
            }
        }
        #endregion
         
        /// <summary>
        /// Removes the cancelled device from deviceList in place and returns the same list
        /// instance. It acts only when cancel has been flagged and the list Contains the current
        /// device; it then drops every entry that uses the CONEXANT adapter and shares the current
        /// device's DeviceId. Example: with entries {CONEXANT, id 7}, {other adapter, id 7} and
        /// {CONEXANT, id 9} and a current device id of 7, only the first entry is removed. Callers
        /// in this class check for null and empty lists first.
        /// </summary>
        public List<UpdateInfo> GetUpdatedDeviceList(List<UpdateInfo> deviceList)
        {
            if (ViewModel.UpdatesViewModel.isCancelClicked && deviceList.Contains(ViewModel.UpdatesViewModel.currentDevice))
            {
                deviceList.RemoveAll(x => x.IfwAdapter == IfwAdapters.CONEXANT && x.DeviceId == ViewModel.UpdatesViewModel.currentDevice.DeviceId);
                return deviceList;
            }
            return deviceList;

        }
         /// <summary>
         /// Native entry point using the cdecl calling convention; it takes no arguments, returns
         /// nothing, and is called from both the Cancel and close-command paths.
         /// </summary>
         [DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void IChangeState();   
    }
}
