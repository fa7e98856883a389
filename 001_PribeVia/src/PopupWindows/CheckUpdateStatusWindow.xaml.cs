/*
 * Code-behind for a popup that reports the result of an update check, either as an "updates
 * available" panel with an update button or as an "up to date" panel. The constructor picks the
 * panel from isAvailable and fills its text through one of the two Set methods, which build
 * messages from the UpdateInfo list and the agent version read from CommonService. The main window
 * is dimmed while the popup is open, and each close handler restores its opacity before or after
 * closing. Update hands off to OptionsMenuViewModel, while cancel and the close command first
 * clear two headset references on that view model. Exceptions are logged and not rethrown.
 */
using HeadSetupProUI.ViewModel;
using HeadSetupProUI.Properties;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using HeadSetupProUI.Model;
using System.Linq;

namespace HeadSetupProUI.PopupWindows
{
    /// <summary>
    /// Interaction logic for CheckUpdateStatusWindow.xaml
    /// </summary>
    public partial class CheckUpdateStatusWindow : Window
    {
        string commonAppDataFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        string defaultDeviceImagePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\EPOS\PELLABEX Connect\Images\UpdatesImages\AldeZa_S.png";

        public CheckUpdateStatusWindow(bool isAvailable, List<UpdateInfo> updateDevicesList)
        {
            try
            {
                InitializeComponent();
                // Dims the main window for the popup's lifetime; the OK, Update, Cancel and
                // close-command paths each undo this.
                CommonService.SetMainWindowGrayOpacity();
                // Each branch shows one panel pair and hides the other. Hidden, unlike Collapsed,
                // keeps the hidden panels' layout space.
                if (isAvailable)
                {
                    CheckUpdateStatusWindowStackPanel.Visibility = Visibility.Hidden;
                    alertWindowButtonStackPanel.Visibility = Visibility.Hidden;
                    UpdateAvailableWindowStackPanel.Visibility = Visibility.Visible;
                    UpdateAvailableButtonStackPanel.Visibility = Visibility.Visible;
                    // This call can still switch back to the up-to-date panel when the list is
                    // null or empty, even though isAvailable was true.
                    SetCheckUpdateStatusWindowForUpdatesAvailable(updateDevicesList);
                }
                else
                {
                    UpdateAvailableWindowStackPanel.Visibility = Visibility.Hidden;
                    UpdateAvailableButtonStackPanel.Visibility = Visibility.Hidden;
                    CheckUpdateStatusWindowStackPanel.Visibility = Visibility.Visible;
                    alertWindowButtonStackPanel.Visibility = Visibility.Visible;
                    SetCheckUpdateStatusWindowForNoUpdates(updateDevicesList);
                }
                CommonService.IUILog("CheckUpdateStatusWindow");
            }
            catch (Exception ex)
            {
                // A failure here is only logged, so the window may open with a partly filled
                // panel.
                CommonService.LogError("CheckforUpdates - CheckUpdateStatusWindow - Initialize" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Picks a message by list size, treating index 0 as covered by the agent version and
        /// naming devices from index 1. Null or one entry gives the agent version alone. With five
        /// entries the text names the agent, element 1's name and version, then "3" other devices.
        /// An empty list matches no branch and leaves the text as the XAML set it.
        /// </summary>
        public void SetCheckUpdateStatusWindowForNoUpdates(List<UpdateInfo> deviceList)
        {
            try
            {
                CommonService service = new CommonService();
                string agentVersion = service.GetAgentCurrentVersion();
                if (deviceList == null)
                {
                    txtBlockVersionmsg.Text = Properties.Resources.PELLABEX_Connect + " " + agentVersion + " " + Properties.Resources.AlerttxtUpToDate;
                }
                else if (deviceList != null && deviceList.Count == 1)
                {
                    txtBlockVersionmsg.Text = Properties.Resources.PELLABEX_Connect + " " + agentVersion + " " + Properties.Resources.AlerttxtUpToDate;
                }
                else if (deviceList != null && deviceList.Count <= 2 && deviceList.Count > 0)
                {
                    // Reached only after the Count == 1 branch, so this handles exactly two
                    // entries and names the second.
                    txtBlockVersionmsg.Text = Properties.Resources.PELLABEX_Connect + " " + agentVersion + Properties.Resources.And + deviceList.ElementAt(1).DisplayName + " " + deviceList.ElementAt(1).CurrentVersion + " " + Properties.Resources.AlerttxtUpToDate1;
                }
                else if (deviceList != null && deviceList.Count > 2)
                {
                    // The count shown is Count - 2 because the agent and element 1 are already
                    // named; for example, four entries give "2".
                    txtBlockVersionmsg.Text = Properties.Resources.PELLABEX_Connect + " " + agentVersion + ", "  + deviceList.ElementAt(1).DisplayName + " " + deviceList.ElementAt(1).CurrentVersion + Properties.Resources.And + (deviceList.Count - 2).ToString() + Properties.Resources.OtherDevices + " " + Properties.Resources.AlerttxtUpToDate1;
                }
            }
            catch (Exception ex)
            {
                CommonService.IUILogError("SetCheckUpdateStatusWindowForNoUpdates : " + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Builds the available-updates text and button label. If the first entry's ProductName
        /// contains "HeadSetup", the app's own name replaces that entry's display name. Otherwise
        /// each named device gets its display name with its BTName appended directly, with no
        /// separator. A null ProductName on the first entry throws, and the catch only logs it.
        /// </summary>
        public void SetCheckUpdateStatusWindowForUpdatesAvailable(List<UpdateInfo> updateInfoList)
        {
            try
            {
                CommonService service = new CommonService();
                string agentVersion = service.GetAgentCurrentVersion();

                if (updateInfoList != null && updateInfoList.Count > 0)
                {
                    if (updateInfoList != null && updateInfoList.Count == 1)
                    {
                        // Falls back to an empty string so a missing BTName adds nothing after the
                        // display name.
                        string btName = !string.IsNullOrEmpty((updateInfoList.FirstOrDefault()).BTName) ? (updateInfoList.FirstOrDefault()).BTName : string.Empty;
                        if ((updateInfoList.FirstOrDefault()).ProductName.Contains("HeadSetup"))
                        {
                            txtDeviceUpdateAvailableMsg.Text = Properties.Resources.PELLABEX_Connect  + " " + Properties.Resources.IsAvailable;
                        }
                        else
                        {
                            txtDeviceUpdateAvailableMsg.Text = (updateInfoList.FirstOrDefault()).DisplayName + btName + " " + Properties.Resources.IsAvailable;
                        }
                    }
                    else if (updateInfoList != null && updateInfoList.Count <= 2 && updateInfoList.Count > 0)
                    {
                        if ((updateInfoList.FirstOrDefault()).ProductName.Contains("HeadSetup"))
                        {
                            // When the app is first, the second entry is named by ProductName, not
                            // DisplayName plus BTName as in the device branch.
                            txtDeviceUpdateAvailableMsg.Text = Properties.Resources.PELLABEX_Connect + Properties.Resources.And + updateInfoList.ElementAt(1).ProductName + " " + Properties.Resources.AreAvailable;
                        }
                        else
                        {
                            string btName1 = !string.IsNullOrEmpty((updateInfoList.ElementAt(0)).BTName) ? (updateInfoList.ElementAt(0)).BTName : string.Empty;
                            string btName2 = !string.IsNullOrEmpty((updateInfoList.ElementAt(1)).BTName) ? (updateInfoList.ElementAt(1)).BTName : string.Empty;
                            txtDeviceUpdateAvailableMsg.Text = (updateInfoList.ElementAt(0)).DisplayName + btName1
                                                                + Properties.Resources.And + (updateInfoList.ElementAt(1)).DisplayName + btName2 + " " + Properties.Resources.AreAvailable;
                        }
                    }
                    else if (updateInfoList != null && updateInfoList.Count > 2)
                    {
                        // More than two entries: the first two are named and the rest are counted.
                        // With five entries the text ends with "3", then the More and Updates
                        // strings.
                        if ((updateInfoList.FirstOrDefault()).ProductName.Contains("HeadSetup"))
                        {
                            txtDeviceUpdateAvailableMsg.Text = Properties.Resources.PELLABEX_Connect + ", "
                                                            + (updateInfoList.ElementAt(1)).ProductName + Properties.Resources.And + (updateInfoList.Count - 2).ToString() + Properties.Resources.More + Properties.Resources.Updates + " " + Properties.Resources.AreAvailable;
                        }
                        else
                        {
                            string btName1 = !string.IsNullOrEmpty((updateInfoList.ElementAt(0)).BTName) ? (updateInfoList.ElementAt(0)).BTName : string.Empty;
                            string btName2 = !string.IsNullOrEmpty((updateInfoList.ElementAt(1)).BTName) ? (updateInfoList.ElementAt(1)).BTName : string.Empty;
                            txtDeviceUpdateAvailableMsg.Text = (updateInfoList.ElementAt(0)).DisplayName + btName1 + ", "
                                                            + (updateInfoList.ElementAt(1)).DisplayName + btName2 + Properties.Resources.And + (updateInfoList.Count - 2).ToString() + Properties.Resources.More + Properties.Resources.Updates + " " + Properties.Resources.AreAvailable;
                        }
                    }
                    // The plural "update all" label is used whenever more than one update is
                    // listed.
                    if (updateInfoList.Count > 1)
                    {
                        ContinueBtn.Content = Properties.Resources.UpdateAllButton;
                    }
                    else
                    {
                        ContinueBtn.Content = Properties.Resources.UpdateButton;
                    }
                }
                else
                {
                    // A null or empty list falls back to the up-to-date panel with the agent
                    // version, which duplicates the constructor's other branch for this case.
                    UpdateAvailableWindowStackPanel.Visibility = Visibility.Hidden;
                    UpdateAvailableButtonStackPanel.Visibility = Visibility.Hidden;
                    CheckUpdateStatusWindowStackPanel.Visibility = Visibility.Visible;
                    alertWindowButtonStackPanel.Visibility = Visibility.Visible;
                    txtBlockVersionmsg.Text = Properties.Resources.PELLABEX_Connect + " " + agentVersion + " " + Properties.Resources.AlerttxtUpToDate;
                    CommonService.IUILog("No Devices Connected");
                }
            }
            catch (Exception ex)
            {
                CommonService.IUILogError("SetCheckUpdateStatusWindowForUpdatesAvailable : " + ex.Message + ex.StackTrace);
            }

        }

        /// <summary>
        /// Event to handle Status Message OK button click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void statusWindowOkBtn_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the Cancel and close-command paths, this restores opacity through
            // SetMainWindowNormalOpacity and leaves the view model's headset references set.
            CommonService.SetMainWindowNormalOpacity();
            Close();
        }

        private void alertWindowCancelBtn_Click(object sender, RoutedEventArgs e)
        {
            // Passes the window itself because CloseCheckUpdateStatusWindow casts its argument to
            // Window.
            CloseCheckUpdateStatusWindow(this);
            e.Handled = true;
        }

        /// <summary>
        /// Event to handle Update button click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void alertWindowUpdateBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opacity is restored and the popup closed before the update starts, so the update
                // runs with the popup already gone.
                CommonService.SetMainWindowNormalOpacity();
                Close();

                ViewModelBase.OptionsMenuViewModel.UpdateDevicesFromCheckforUpdates();
            }
            catch (Exception ex)
            {
                // Errors from the update call are caught here too, so a failed start is only
                // logged after the window is already closed.
                CommonService.LogError("CheckforUpdates - Update available Window - Call Update event" + ex.Message + ex.StackTrace);
            }
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Lets the borderless popup be dragged by a mouse press anywhere on it.
            CommonService.MovePopupWindow(this, e);
        }


        private void CheckUpdateStatusWindowClose_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The close command is always enabled.
            e.CanExecute = true;
        }

        private void CheckUpdateStatusWindowClose_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Relies on sender being this Window. Any other sender makes the cast in
                // CloseCheckUpdateStatusWindow throw, and that method logs the failure itself.
                CloseCheckUpdateStatusWindow(sender);
                e.Handled = true;
            }
            catch (Exception ex)
            {
                CommonService.LogError("CheckUpdateStatusWindowClose_Executed : " + ex.Message + ex.StackTrace);
            }
        }

        private void CloseCheckUpdateStatusWindow(object sender)
        {
            try
            {
                // Clears both headset references on the shared options view model before the popup
                // closes, so they are gone by the time the close runs.
                ViewModelBase.OptionsMenuViewModel.dectHeadSet = null;
                ViewModelBase.OptionsMenuViewModel.modiHeadSetDevice = null;
                // The cast fails if sender is not a Window, which skips both the close and the
                // opacity reset.
                CommonService.PopupWindowClose((Window)sender);//close updatewindow
                // Uses ResetMainWindowOpacity, not the SetMainWindowNormalOpacity call used by the
                // OK and Update handlers.
                CommonService.ResetMainWindowOpacity();
            }
            catch (Exception ex)
            {
                CommonService.LogError("CloseCheckUpdateStatusWindow: " + ex.Message + ex.StackTrace);
            }
        }

    }
}
