/*
 * Decides how pending forced updates reach the user and manages the popup windows and countdown
 * timer around them. ShowForceUpdateForAgent asks IUpdatesForDevices for the agent's own pending
 * update, the postpone attempt count and the scheduler id. It then rebuilds agentForceUpdate and
 * requests a fresh connected-device check. CheckForPostponeUpdate merges that entry into
 * forceUpdatesList and either shows a postpone window or, once attempts are outside 1 to 3,
 * installs at once. Update.txt is read as JSON for the custom postpone message and the
 * desktop-shortcut setting. Window fields are cleared by their Closing handlers so later calls
 * build new windows, and each public method catches and logs its own exceptions.
 */
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Threading;
using HeadSetupProUI.Constants;
using HeadSetupProUI.Model;
using HeadSetupProUI.Model.Device;
using HeadSetupProUI.PopupWindows;
using static HeadSetupProUI.Constants.TabItems;

namespace HeadSetupProUI.ViewModel
{
    public partial class UpdatesViewModel : ViewModelBase
    {
        /// <summary>
        /// Check For Postpone Update
        /// </summary>
        private void CheckForPostponeUpdate(List<UpdateInfo> connectedDevices)
        {
            try
            {
                CommonService.LogMsg("Check for force updates...");
                // While a forced update is already running, nothing is re-evaluated, so neither a
                // second postpone window nor a second ForceUpdateDevice call is started.
                if(PostponeUpdateWindow.IsForceUpdateStarted)
                {
                    return;
                }
                // Drops forced updates for devices that are no longer connected, matching on
                // DeviceId. If the list holds devices A and B and only B is connected, the list
                // becomes [B]. A null connectedDevices leaves the list as it was.
                if (forceUpdatesList != null && connectedDevices != null)
                {
                    forceUpdatesList = forceUpdatesList.Where(x => connectedDevices.Any(y => y.DeviceId == x.DeviceId)).ToList();
                }
                // The agent's own update is added at most once; it is skipped while any entry's
                // ProductName already contains "HeadSetup". ShowForceUpdateForAgent removes such
                // entries first, so a refreshed agentForceUpdate replaces the old one here.
                if (agentForceUpdate != null)
                {
                    if (forceUpdatesList == null)
                    {
                        forceUpdatesList = new List<UpdateInfo>();
                    }

                    if (forceUpdatesList.Where(x => x.ProductName.Contains("HeadSetup")).Count() <= 0)
                    {
                        forceUpdatesList.Add(agentForceUpdate);
                    }
                }

                if (forceUpdatesList != null && forceUpdatesList.Count > 0)
                {
                    // Attempts 1, 2 or 3 still allow postponing, so the window is shown. Zero, a
                    // negative count or anything above 3 falls to the automatic branch: a count of
                    // 3 shows the window, a count of 4 installs immediately.
                    if (postPoneAttemps > 0 && postPoneAttemps <= 3)
                    {
                        // The collapsed normal-mode view is switched back through Normal_Click
                        // before the window or tab is shown.
                        if (IsNormalModeVisible == Visibility.Collapsed)
                        {
                            OptionsMenuViewModel.Normal_Click(new object());
                        }

                        // The message picks the window's constructor. An empty message makes the
                        // window list forceUpdatesList, and a non-empty message is shown instead
                        // of the list.
                        string updateMessage = getCustomText();
                        // A new window is built only when none exists and the update is not
                        // silent. Otherwise the existing window, if any, just gets the refreshed
                        // device list below.
                        if (postponeUpdateWindow == null && IsSilentUpdate == false)
                        {
                            // Other update-related popups are closed first so the postpone window
                            // does not open on top of them.
                            CloseExistingPopup();
                            if (string.IsNullOrEmpty(updateMessage))
                            {
                                postponeUpdateWindow = new PostponeUpdateWindow(forceUpdatesList);
                            }
                            else
                            {
                                postponeUpdateWindow = new PostponeUpdateWindow(updateMessage);
                            }
                            // BeginInvoke only queues this action, so the two Activate calls after
                            // it can run before the window has been shown. The Closing handler is
                            // attached inside the action, before the window is popped up.
                            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Send, new Action(() =>
                            {
                                CommonService.LogMsg("Postpone Initialised");
                                postponeUpdateWindow.Closing += postponeUpdateWindow_Closing;
                                ShowMainWindow();
                                // Postpone is disabled while the one-hour timer runs, so a
                                // postponed hour cannot be restarted before it ends. The button
                                // re-enables once oneHourTimer_Tick or StopOneHourTimer sets the
                                // field back to null.
                                postponeUpdateWindow.btnPostpone.IsEnabled = !(oneHourTimer != null && oneHourTimer.IsEnabled.Equals(true));
                                MainWindow.SwitchToOtherTab(TabSelectionEnum.UpdatesTab);
                                CommonService.PopUpWindow(postponeUpdateWindow);
                            }));
                            MainWindow.Activate();
                            postponeUpdateWindow.Activate();
                        }
                        else
                        {
                            MainWindow.SwitchToOtherTab(TabSelectionEnum.UpdatesTab);
                            // Only a window showing the device list (no custom message) is
                            // refreshed; a window built with a message keeps it. Gray opacity is
                            // reapplied because the existing or silent flow shows no new window.
                            if (postponeUpdateWindow != null && string.IsNullOrEmpty(updateMessage))
                            {
                                postponeUpdateWindow.UpdateForceUpdateDevicesList(forceUpdatesList);
                            }
                            CommonService.SetMainWindowGrayOpacity();
                        }
                    }
                    else
                    {
                        CommonService.LogMsg("Postpone Started automatically after third attempt over");
                        ShowMainWindow();
                        // For a CONEXANT adapter entry whose path is not itself a paired-headset
                        // path, the headset paired to it is looked up in updateDevicesList. It is
                        // found under the prefix plus the adapter's path, so adapter path P gives
                        // "MasterHSPaired@P". When found, it goes to the head of the list passed
                        // to ForceUpdateDevice.
                        UpdateInfo conxDevice = forceUpdatesList.FirstOrDefault(x => x.IfwAdapter == IfwAdapters.CONEXANT && !x.DevicePath.Contains("MasterHSPaired@"));
                        if (conxDevice != null)
                        {
                            string modiHeadsetDevicePath = "MasterHSPaired@" + conxDevice.DevicePath;
                            UpdateInfo modiHeadsetDevice = updateDevicesList.FirstOrDefault(x => x.DevicePath == modiHeadsetDevicePath);
                            if (modiHeadsetDevice != null)
                            {
                                forceUpdatesList.Insert(0, modiHeadsetDevice);
                            }
                        }
                        // isAutoUpdate is set before the install starts, marking this as the
                        // automatic path rather than one the user chose.
                        isAutoUpdate = true;
                        ForceUpdateDevice(forceUpdatesList);
                    }
                }
                else
                {
                    // With no forced updates left, an open postpone window is closed; its Closing
                    // handler stops the countdown and clears the field, and IsForceUpdate is
                    // reset.
                    if (postponeUpdateWindow != null)
                    {
                        postponeUpdateWindow.Close();
                        IsForceUpdate = false;
                    }
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("CheckForPostponeUpdate : " + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Get custom text for update reason
        /// </summary>
        /// <returns></returns>
        public string getCustomText()
        {
            try
            {
                List<UpdateDetails> updateDetailsList = null;
                CommonService.LogMsg("Reading Configuration From Update.txt File in app data");
                string jsonFileContent =  string.Empty;
                // The file name is appended by plain concatenation, so the path from
                // IgetUpdateDetailsPath is used exactly as returned, trailing separator included.
                string filePath = IgetUpdateDetailsPath() + "Update.txt";
                CommonService.LogMsg("Received update.txt file path from Agent : " + filePath);
                if (File.Exists(filePath))
                {
                    using (StreamReader sr = new StreamReader(filePath, Encoding.UTF8))
                    {
                        // Trailing whitespace is trimmed before the text is parsed as a JSON array
                        // of UpdateDetails.
                        jsonFileContent = sr.ReadToEnd().TrimEnd();                        
                    }
                    updateDetailsList = JsonConvert.DeserializeObject<List<UpdateDetails>>(jsonFileContent);
                }
                // Takes the message of the first entry whose UpdateSchedulerId equals
                // iSchedulerID, which IUpdatesForDevices sets in ShowForceUpdateForAgent. It is
                // null when the file is missing, parses to nothing, or has no matching entry.
                var updateMessage = updateDetailsList?.Where(x => x.UpdateSchedulerId == iSchedulerID).Select(x => x.UpdateMessage).FirstOrDefault();
                // The stored message is hex text converted to a UTF-8 string. The result goes into
                // the customText field, so after an exception the method returns whatever that
                // field held before.
                customText = CommonService.ConvertHexToString(updateMessage, System.Text.Encoding.UTF8);
            }
            catch (Exception ex)
            {
                CommonService.LogError("getCustomText : " + ex.Message + ex.StackTrace);
            }
            return customText;
        }

        /// <summary>
        /// Reads the same Update.txt file and returns whether a desktop shortcut should be created,
        /// keeping the answer in createDesktopIcon. After an exception, the field's earlier value
        /// is returned.
        /// </summary>
        public bool getCustomizedDesktopShortcut()
        {
            try
            {
                List<UpdateDetails> updateDetailsList = null;
                CommonService.LogMsg("Reading CustomizedDesktopShortcut From Update.txt File in app data");
                string jsonFileContent = string.Empty;
                string filePath = IgetUpdateDetailsPath() + "Update.txt";
                CommonService.LogMsg("Received update.txt file path from Agent : " + filePath);
                if (File.Exists(filePath))
                {
                    using (StreamReader sr = new StreamReader(filePath, Encoding.UTF8))
                    {
                        jsonFileContent = sr.ReadToEnd().TrimEnd();
                    }
                    updateDetailsList = JsonConvert.DeserializeObject<List<UpdateDetails>>(jsonFileContent);
                }
                // Only the first entry whose Type is "Software" counts, and its
                // CreateDesktopShortcut value is compared as a string.
                var desktopicon = updateDetailsList?.Where(x => x.Type == "Software").Select(x => x.CreateDesktopShortcut).FirstOrDefault();
                CommonService.LogMsg("desktopicon value " + desktopicon);
                // Only the exact string "False" turns the shortcut off. A missing file, no
                // "Software" entry, a null value, "false" in lower case or any other text all give
                // true.
                if(desktopicon == "False")
                {
                    createDesktopIcon = false;
                }
                else
                {
                    createDesktopIcon = true;
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("getCustomizedDesktopShortcut : " + ex.Message + ex.StackTrace);
            }
            return createDesktopIcon;
        }

        private void postponeUpdateWindow_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // The window's own countdown is stopped before the reference is dropped. Setting
                // the field to null is what lets CheckForPostponeUpdate build a new window next
                // time.
                postponeUpdateWindow.StopCountdownTimer();
                postponeUpdateWindow = null;
                // Undoes the gray opacity applied while the postpone window was up.
                CommonService.SetMainWindowNormalOpacity();
                CommonService.LogMsg("postponeUpdateWindow_Closing ");
            }
            catch (Exception ex)
            {
                CommonService.LogError("postponeUpdateWindow_Closing : " + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Set oeHourTimer for perodical checks after Postpone limit
        /// </summary>
        public void SetOneHourTimer()
        {
            try
            {
                // The deadline is fixed once, one hour from now, and every tick measures the
                // remaining time against it rather than counting ticks.
                oneHourTime = DateTime.Now.AddHours(1);
                // Any running timer is stopped and replaced, so only one countdown runs and
                // calling again restarts the full hour.
                if (oneHourTimer != null)
                {
                    oneHourTimer.Stop();
                    oneHourTimer = null;
                }
                oneHourTimer = new DispatcherTimer();
                // A one-second interval keeps the mm:ss display on the postpone window current.
                oneHourTimer.Interval = new TimeSpan(0, 0, 1);
                oneHourTimer.Tick += oneHourTimer_Tick;
                oneHourTimer.Start();
            }
            catch (Exception ex)
            {
                CommonService.LogError("SetOneHourTimer : " + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// This method fires every sec till postpone update schedule msg arrives from Agent
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void oneHourTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // Remaining time until the deadline; it goes negative if ticks were missed, for
                // example while the machine slept.
                TimeSpan finalTime = oneHourTime - DateTime.Now;
                if (postponeUpdateWindow != null)
                {
                    // Only minutes and seconds are shown, so 42 minutes 5 seconds left displays as
                    // "42:05".
                    postponeUpdateWindow.txtBlockTimerValue.Text = finalTime.ToString("mm':'ss");
                }
                // Fractions of a second are ignored here, so 0.4 s left already has zero hours,
                // minutes and seconds and ends the countdown.
                if (finalTime.Hours == 0 && finalTime.Minutes == 0 && finalTime.Seconds == 0)
                {
                    CommonService.LogMsg("Without Sleep - Postpone onehour time completed");
                    (sender as DispatcherTimer).Stop();
                    // Clearing the field matters beyond stopping the timer. CheckForPostponeUpdate
                    // enables Postpone again, and ShowForceUpdateForAgent may close an open
                    // postpone window.
                    if (oneHourTimer != null)
                    {
                        oneHourTimer.Stop();
                        oneHourTimer = null;
                    }
                }
                else if (finalTime.Hours < 0 || finalTime.Minutes < 0 || finalTime.Seconds < 0)
                {
                    // A deadline already passed gives negative components, for example -2 s has
                    // Seconds of -2. The display is forced to "00:00" and the timer is ended as in
                    // the normal case.
                    CommonService.LogMsg("After Sleep - Postpone onehour time completed");
                    if (postponeUpdateWindow != null)
                    {
                        postponeUpdateWindow.txtBlockTimerValue.Text = "00:00";
                    }
                    (sender as DispatcherTimer).Stop();
                    if (oneHourTimer != null)
                    {
                        oneHourTimer.Stop();
                        oneHourTimer = null;
                    }
                }

            }
            catch (Exception ex)
            {
                CommonService.LogError("oneHourTimer_Tick : " + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Stop One Hour Timer if its Enabled
        /// </summary>
        public void StopOneHourTimer()
        {
            try
            {
                // Stop OneHourTimer if its Enabled.
                if (oneHourTimer != null)
                {
                    oneHourTimer.Stop();
                    // Other methods treat a null field as "no postponed hour running", so it is
                    // cleared as well as stopped.
                    oneHourTimer = null;
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("StopOneHourTimer : " + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Paired Device Updates, if App is already running on Tray 
        /// </summary>
        public void ShowForceUpdateForAgent()
        {
            try
            {
                // While the connect-device popup is open, the agent's forced update is not
                // processed at all.
                if (connnectDeviceWindow != null)
                {
                    CommonService.LogMsg("Paired Device Popup is Available. So discard forced popup");
                    return;
                }

                CommonService.LogMsg("ShowForceUpdateForAgent Entered");
                // IUpdatesForDevices fills this buffer with the pending device id, updates
                // postPoneAttemps by reference and sets iSchedulerID.
                StringBuilder forceUpdateDeviceId = new StringBuilder(4096);
                // When the application is exiting the query is skipped, the buffer stays empty,
                // and the method takes the no-update branch below.
                if (!MainWindowViewModel.IsApplicationExit)
                {
                    IUpdatesForDevices(forceUpdateDeviceId, ref postPoneAttemps, out iSchedulerID);
                }
                CommonService.LogMsg("ShowForceUpdateForAgent - Postpone attempts count : " + postPoneAttemps.ToString());
                CommonService.LogMsg("ShowForceUpdateForAgent - DeviceId : " + forceUpdateDeviceId.ToString());
                // No agent update is pending. Only when a postpone window is open are the window
                // closed, the timer stopped, entries with "HeadSetup" in ProductName removed, and
                // agentForceUpdate cleared.
                if (string.IsNullOrEmpty(forceUpdateDeviceId.ToString()))
                {
                    CommonService.LogMsg("ShowForceUpdateForAgent - No Update for Agent");
                    if (postponeUpdateWindow != null)
                    {
                        CommonService.LogMsg("ShowForceUpdateForAgent - Close Postpone Window ");
                        postponeUpdateWindow.Close();
                        CommonService.SetMainWindowNormalOpacity();
                        StopOneHourTimer();
                        if(forceUpdatesList != null && forceUpdatesList.Count > 0)
                        {
                            forceUpdatesList.RemoveAll(x => x.ProductName.Contains("HeadSetup"));
                        }  
                        agentForceUpdate = null;
                    }
                    return;
                }
                else
                {
                    // An open postpone window is closed only when no postponed hour is running;
                    // during a postponed hour it stays up.
                    if (postponeUpdateWindow != null && oneHourTimer == null)
                    {
                        postponeUpdateWindow.Close();
                    }
                    agentForceUpdate = new UpdateInfo();
                    CommonService commonService = new CommonService();
                    // The empty UpdateInfo created just above is replaced at once by the result of
                    // SetAgentUpdates.
                    agentForceUpdate = commonService.SetAgentUpdates();
                    if(forceUpdatesList != null)
                    {
                        // Earlier agent entries are removed so that CheckForPostponeUpdate adds
                        // the new agentForceUpdate; its "HeadSetup" check would otherwise keep the
                        // old entry.
                        forceUpdatesList.RemoveAll(x => x.ProductName.Contains("HeadSetup"));
                    } 
                    // A new connected-device check is requested with the fresh agent entry in
                    // place.
                    ViewModelBase.MainWindowViewModel.CheckConnectedDevices();

                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("ShowForceUpdateForAgent : " + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Show Postpone Window on double click of tray icon
        /// </summary>
        public void ShowPostPoneWindow()
        {
            try
            {
                CommonService.DisplayMainWindow();
                if (postponeUpdateWindow != null)
                {
                    CommonService.LogMsg("Bring PostPoneWindow Into Focus");
                    CommonService.SetMainWindowGrayOpacity();
                    MainWindow.SwitchToOtherTab(TabSelectionEnum.UpdatesTab);
                    // A window that is already visible is shown again without blocking. A hidden
                    // one is opened with ShowDialog, which blocks the caller until the window
                    // closes.
                    if (postponeUpdateWindow.IsVisible)
                    {
                        postponeUpdateWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                        postponeUpdateWindow.ShowInTaskbar = false;
                        postponeUpdateWindow.Show();
                    }
                    else
                    {
                        postponeUpdateWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                        postponeUpdateWindow.ShowInTaskbar = false;
                        postponeUpdateWindow.ShowDialog();
                    }
                   
                }
            }
            catch (Exception ex)
            {
                CommonService.IUILogError("ShowPostPoneWindow : " + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// This method clears the Popups shown for a while and Shows a separate notification that asks user connect to appropriate USB port to avoid duplexer/non-duplexer conflict
        /// </summary>
        /// <param name="deviceList"></param>
        public void ShowSpDeviceUpdate(List<DeviceInfo> deviceList)
        {
            try
            {
                foreach (var device in deviceList)
                {
                    // Normalizes the name to the text before the first '(', with trailing spaces
                    // removed and spaces replaced by underscores. "Name X (USB)" becomes "Name_X",
                    // which is then looked up in SpDevices.
                    string spDeviceName = device.deviceName.Split('(').FirstOrDefault().TrimEnd().Replace(' ', '_');
                    if (SpDevices.Contains(spDeviceName))
                    {
                        // Only an entry whose deviceId is "0-0-0-0" triggers the alert, and the
                        // loop breaks after the first one, so at most one alert is queued per
                        // call.
                        if (device.deviceId == "0-0-0-0")
                        {
                            CloseExistingPopup();
                            ShowMainWindow();
                            AlertWindow alertWindow = new AlertWindow();
                            // The static SelectedDeviceName is also read by ShowUpdatesTab, where
                            // a non-empty value switches to the Updates tab.
                            AlertWindow.SelectedDeviceName = device.deviceName;

                            alertWindow.imageAlertWindow.Margin = new Thickness(0);
                            alertWindow.txtSpDeviceMsg.Visibility = Visibility.Visible;
                            alertWindow.txtSpDeviceMsg.Text += (" " + device.deviceName + " " + Properties.Resources.AlertMessageTextDuplexDevicesSecond);
                            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Send, new Action(() =>
                            {
                                CommonService.PopUpWindow(alertWindow);

                                // The static button flags are read right after PopUpWindow
                                // returns. Continue alone starts a cloud update, Cancel alone
                                // shows a cancellation balloon, and both flags are then cleared
                                // for the next alert.
                                if (AlertWindow.IsBtnContinueClicked == true && AlertWindow.IsBtnCancelClicked == false)
                                {
                                    if (IsNormalModeVisible == Visibility.Collapsed)
                                    {
                                        OptionsMenuViewModel.Normal_Click(new object());
                                    }
                                    currentDevice = new UpdateInfo();
                                    currentDeviceUpdateMode = "Cloud";
                                    currentDevice = CommonService.ConvertDeviceInfoToUpdateInfo(device);
                                    currentDevice.UpdateFileName = Properties.Resources.SelectFirmware;
                                    currentDevice.ProductNameColumnWidth = 95;
                                    // The image file name uses the same normalization as above,
                                    // and the built path is passed with the product name to
                                    // DecideImagePath.
                                    string deviceName = currentDevice.ProductName.Split('(').FirstOrDefault().TrimEnd().Replace(' ', '_');
                                    string productImagePath = commonAppDataFolderPath + "\\PELLABEX\\PELLABEX Connect\\Images\\UpdatesImages\\" + deviceName + ".png";
                                    currentDevice.ProductImage = CommonService.DecideImagePath(currentDevice.ProductName, productImagePath);
                                    // FindIndex gives -1 when the device is not in
                                    // updateDevicesList.
                                    currentDevice.DeviceIndex = updateDevicesList.FindIndex(x => x.DeviceId == currentDevice.DeviceId);
                                    mainWindowViewModel.StartCloudUpdate(device.deviceId, device.deviceAddress, "Cloud");
                                }
                                else if (AlertWindow.IsBtnContinueClicked == false && AlertWindow.IsBtnCancelClicked == true)
                                {
                                    mainWindowViewModel.ShowBallonPopUp(Properties.Resources.UpdateCancelled);
                                }
                                AlertWindow.IsBtnContinueClicked = false;
                                AlertWindow.IsBtnCancelClicked = false;
                            }));
                            break;
                        }
                    }
                }
                AlertWindow.IsBtnContinueClicked = false;
                AlertWindow.IsBtnCancelClicked = false;
            }
            catch (Exception ex)
            {
                CommonService.LogError("ShowSpDeviceUpdate : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Close Postpone Window
        /// </summary>
        public void ClosePostPoneWindow()
        {
            try
            {
                // Closing the window runs postponeUpdateWindow_Closing, which stops the countdown
                // and clears the field.
                if (postponeUpdateWindow != null)
                {
                    postponeUpdateWindow.Close();
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("ClosePostPoneWindow : " + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Rebuilds the update list from connectedDevicesList through UpdateDeviceList, logging any
        /// failure instead of throwing.
        /// </summary>
        public void SetLatestUpdates()
        {
            try
            {
                UpdateDeviceList(connectedDevicesList);
            }
            catch (Exception ex)
            {
                CommonService.LogError("SetLatestUpdates : " + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Show Updates Tab
        /// </summary>
        public void ShowUpdatesTab()
        {
            try
            {
                // The tab is switched only while an update is running, an alert device has been
                // selected, or a silent update is active.
                if (IsCloudUpdateStarted || IsLocalUpdateStarted || !string.IsNullOrEmpty(AlertWindow.SelectedDeviceName) || IsSilentUpdate)
                {
                    MainWindow.SwitchToOtherTab(TabSelectionEnum.UpdatesTab);
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("ShowUpdatesTab : " + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Show MainWindow
        /// </summary>
        public void ShowMainWindow()
        {
            try
            {
                // The window is captured in a local so the queued action uses the same instance.
                var mainWindow = MainWindow;
                // Restoring and activating are queued at ContextIdle, so they run after pending
                // higher-priority dispatcher work, while Show below runs immediately.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(() =>
                {
                    mainWindow.WindowState = WindowState.Normal;
                    mainWindow.Activate();
                }));
                mainWindow.Show();
                // Setting Topmost on and straight off brings the window to the front without
                // leaving it pinned above other windows.
                mainWindow.Topmost = true;
                mainWindow.Topmost = false;
                mainWindow.Focus();
                mainWindow.ShowInTaskbar = true;
            }
            catch (Exception ex)
            {
                CommonService.LogError("ShowMainWindow : " + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Close Existing Popup Window
        /// </summary>
        public void CloseExistingPopup()
        {
            try
            {
                foreach (Window item in Application.Current.Windows)
                {
                    // Popups are matched by window title. The recovery-message window is closed
                    // only while IsForceUpdate is set, and main-window opacity is restored before
                    // each close.
                    if (item.Title.Equals("ConnectDeviceWindow") || item.Title.Equals("AlertWindow") ||
                        item.Title.Equals("DeviceUpdateStatusWindow") || item.Title.Equals("DeviceUpdateFailedWindow") ||
                        item.Title.Equals("RemoveDeviceWindow") || item.Title.Equals("CheckUpdateStatusWindow") || (IsForceUpdate && item.Title.Equals("ModiRecoveryMessageWindow")))
                    {
                        CommonService.SetMainWindowNormalOpacity();
                        item.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("CloseExistingPopup : " + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// show remove device message
        /// </summary>
        public void ShowRemoveDeviceMessage(string message)
        {
            try
            {
                // Unlike the other popups, this queues on Dispatcher.CurrentDispatcher, the
                // dispatcher of the calling thread, not Application.Current.Dispatcher.
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Send, new Action(() =>
                {
                    // An open window is reused as it is, so a new message is not shown until the
                    // current window has closed.
                    if (removeDeviceWindow == null)
                    {
                        removeDeviceWindow = new RemoveDeviceWindow(message);
                        removeDeviceWindow.Closing += removeDeviceWindow_Closing;
                    }
                    CommonService.PopUpWindow(removeDeviceWindow);

                }));
            }
            catch (Exception ex)
            {
                CommonService.LogError("ShowRemoveDeviceMessage : " + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// RemoveDeviceWindow closing event
        /// </summary>
        private void removeDeviceWindow_Closing(object sender, CancelEventArgs e)
        {
            // Clearing the field lets the next ShowRemoveDeviceMessage call build a window with
            // its own message.
            removeDeviceWindow = null;
        }
        /// <summary>
        /// Shows Modibase and BTD-800 popup up window
        /// </summary>
        /// <param name="pairedDevice"></param>
        public void ShowPutHeadsetOnCradleWindow(UpdateInfo pairedDevice)
        {
            try
            {
                CommonService.SetMainWindowGrayOpacity();
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Send, new Action(() =>
                {
                    // Only Modi and BTBase adapters get the cradle popup; other devices queue
                    // nothing here.
                    if (pairedDevice.IfwAdapter == (int)DeviceType.Modi || pairedDevice.IfwAdapter == (int)DeviceType.BTBase)
                    {
                        // The static name and id are set before the window is built or reused, on
                        // every call.
                        ConnectDeviceWindow.SelectedDeviceName = pairedDevice.ProductName;
                        ConnectDeviceWindow.SelectedDeviceId = pairedDevice.DeviceId;
                        if (connnectDeviceWindow == null)
                        {
                            connnectDeviceWindow = new ConnectDeviceWindow(Properties.Resources.PlacingHeadsetOntoCradle);
                            connnectDeviceWindow.Closing += connnectDeviceWindow_Closing;
                        }
                        else
                        {
                            // A reused window keeps its content, and only its Continue button is
                            // disabled again.
                            connnectDeviceWindow.connectDeviceWindowContinueBtn.IsEnabled = false;
                        }

                        CommonService.PopUpWindow(connnectDeviceWindow);


                    }


                }));
            }
            catch (Exception ex)
            {
                CommonService.LogError("ShowPutHeadsetOnCradleWindow : " + ex.Message + ex.StackTrace);
            }

        }
        /// <summary>
        /// Shows Connect Device Popup Window for Unpaired Devices
        /// </summary>
        /// <param name="pairedDevice"></param>
        public void ShowConnectDeviceWindow(UpdateInfo pairedDevice)
        {
            try
            {
                CommonService.SetMainWindowGrayOpacity();
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Send, new Action(() =>
                {
                    ConnectDeviceWindow.SelectedDeviceName = pairedDevice.ProductName;
                    ConnectDeviceWindow.SelectedDeviceId = pairedDevice.DeviceId;
                    // The first matching substring of ProductName wins, in the order listed. Each
                    // of the four named cases uses connnectDeviceWindow with a key string, and
                    // every other product uses MBConnectDeviceWindow.
                    if (pairedDevice.ProductName.Contains("Presence"))
                    {
                        // An existing window is reused with the key it was built with, even if a
                        // different product name matches now.
                        if (connnectDeviceWindow == null)
                        {
                            connnectDeviceWindow = new ConnectDeviceWindow("Presence");
                            connnectDeviceWindow.Closing += connnectDeviceWindow_Closing;
                        }
                        else
                        {
                            connnectDeviceWindow.connectDeviceWindowContinueBtn.IsEnabled = false;
                        }
                    }
                    else if (pairedDevice.ProductName.Contains("MB Pro"))
                    {
                        if (connnectDeviceWindow == null)
                        {
                            connnectDeviceWindow = new ConnectDeviceWindow("MB Pro");
                            connnectDeviceWindow.Closing += connnectDeviceWindow_Closing;
                        }
                        else
                        {
                            connnectDeviceWindow.connectDeviceWindowContinueBtn.IsEnabled = false;
                        }
                    }
                    else if (pairedDevice.ProductName.Contains("BTD 800"))
                    {
                        if (connnectDeviceWindow == null)
                        {
                            connnectDeviceWindow = new ConnectDeviceWindow("BTD 800");
                            connnectDeviceWindow.Closing += connnectDeviceWindow_Closing;
                        }
                        else
                        {
                            connnectDeviceWindow.connectDeviceWindowContinueBtn.IsEnabled = false;
                        }
                    }
                    else if (pairedDevice.ProductName.Contains("EXPAND 80 Mic"))
                    {
                        if (connnectDeviceWindow == null)
                        {
                            connnectDeviceWindow = new ConnectDeviceWindow("EXPAND 80 Mic");
                            connnectDeviceWindow.pluginExpand80MicTextBlock1.Text = Properties.Resources.PluginExpand80DeviceWindowText1 + " " + pairedDevice.ProductName + " " + Properties.Resources.PluginExpand80DeviceWindowText2;
                            connnectDeviceWindow.Closing += connnectDeviceWindow_Closing;
                        }
                        else
                        {
                            connnectDeviceWindow.connectDeviceWindowContinueBtn.IsEnabled = false;
                        }
                    }
                    else
                    {
                        if (mbConnnectdeviceWindow == null)
                        {
                            mbConnnectdeviceWindow = new MBConnectDeviceWindow();
                            mbConnnectdeviceWindow.pluginMB660DeviceTextBlock1.Text = Properties.Resources.PluginMB660DeviceWindowText1 + " " + pairedDevice.ProductName + " " + Properties.Resources.PluginMB660DeviceWindowText2;
                            mbConnnectdeviceWindow.Closing += connnectDeviceWindow_Closing;
                        }
                        else
                        {
                            // Unlike the other window, a reused MBConnectDeviceWindow gets its
                            // text rebuilt with the current product name.
                            mbConnnectdeviceWindow.pluginMB660DeviceTextBlock1.Text = Properties.Resources.PluginMB660DeviceWindowText1 + " " + pairedDevice.ProductName + " " + Properties.Resources.PluginMB660DeviceWindowText2;
                            mbConnnectdeviceWindow.connectDeviceWindowContinueBtn.IsEnabled = false;
                        }
                    }

                    // The same substring tests as above choose which of the two windows is popped
                    // up, so the two checks must stay in step.
                    if (pairedDevice.ProductName.Contains("Presence") || pairedDevice.ProductName.Contains("MB Pro") ||
                        pairedDevice.ProductName.Contains("BTD 800") || pairedDevice.ProductName.Contains("EXPAND 80 Mic"))
                    {
                        CommonService.PopUpWindow(connnectDeviceWindow);
                    }
                    else
                    {
                        CommonService.PopUpWindow(mbConnnectdeviceWindow);
                    }
                }));
            }
            catch (Exception ex)
            {
                CommonService.LogError("ShowConnectDeviceWindow : " + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Handle Closing event for ConnectDeviceWindow
        /// </summary>
        private void connnectDeviceWindow_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // Both window types share this handler, so both fields are cleared whichever
                // window closed.
                CommonService.SetMainWindowNormalOpacity();
                connnectDeviceWindow = null;
                mbConnnectdeviceWindow = null;
            }
            catch (Exception ex)
            {
                CommonService.LogError("connnectDeviceWindow_Closing : " + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Set Successfull Update list
        /// </summary>
        public void SetSuccessfullUpdateDevicesList()
        {
            try
            {
                // Nothing is recorded when no current device is set.
                if (currentDevice != null)
                {
                    // An HSU21 adapter sets IsSCDeviceUpdateCompleted and is kept in
                    // connexantDevice.
                    if (currentDevice.IfwAdapter == IfwAdapters.HSU21)
                    {
                        IsSCDeviceUpdateCompleted = true;
                        connexantDevice = currentDevice;
                    }
                    // A Modi adapter in ModiMaster mode with an empty CurrentVersion sets
                    // IsModibaseSMupdatecompleted and is kept in modiBaseService.
                    if (currentDevice.IfwAdapter == (int)DeviceType.Modi && currentDevice.Currentmode == (int)AdaptorMode.ModiMaster && string.IsNullOrEmpty(currentDevice.CurrentVersion))
                    {

                        IsModibaseSMupdatecompleted = true;
                        modiBaseService = currentDevice;
                    }

                    // Both lists are created on first use, and the device is appended to each
                    // without any duplicate check.
                    if (successfullUpdateDevicesList == null)
                    {
                        successfullUpdateDevicesList = new List<UpdateInfo>();
                    }

                    if (updateSuccessfulList == null)
                    {
                        updateSuccessfulList = new List<UpdateInfo>();
                    }
                    successfullUpdateDevicesList.Add(currentDevice);
                    updateSuccessfulList.Add(currentDevice);
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("SetSuccessfullUpdateDevicesList : " + ex.Message + ex.StackTrace);
            }
        }

    }
}
