/*
 * Drives the firmware update screen through a queue of devices, one device at a time. State is
 * kept in static fields shared by every instance of the view model, along with per-device lists
 * held by the class. When an update ends, SetUpdatesPage finishes the current device's UI and
 * starts the next one. Force updates go first, then cloud updates, then local updates. When all
 * queues are empty, EnableAllControls shows the results, clears the state and rechecks the
 * connected devices. Helper methods reorder the queues so paired headsets and bases are handled in
 * order, retry a failed device, and close or show popups around an update.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using HeadSetupProUI.Model;
using HeadSetupProUI.Model.Device;
using HeadSetupProUI.PopupWindows;
using HeadSetupProUI.Properties;

namespace HeadSetupProUI.ViewModel
{
    public partial class UpdatesViewModel : ViewModelBase
    {
        /// <summary>
        /// These fields are static, so their values are shared by all instances of the view model
        /// and stay set from one update run to the next until code resets them; EnableAllControls
        /// resets only some of them.
        /// </summary>
        private static string localAppDataFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        public static UpdateInfo agentForceUpdate = null;
        public static bool IsForceUpdate = false;
        public static bool IsCloudUpdateButtonSelected = false;
        public static bool IsCloudUpdateStarted = false;
        public static bool IsLocalUpdateStarted = false;
        public static bool IsLocalUpdateButtonSelected = false;
        public static bool IsProgressBarEventRecieved = false;
        public static string currentDeviceUpdateMode = string.Empty;
        public static string localUpdateFilePath = string.Empty;
        public static PostponeUpdateWindow postponeUpdateWindow = null;
        /// <summary>
        /// Silent-update devices that are still pending. While this list is not empty,
        /// SetUpdatesPage does not call EnableAllControls. Entries are removed in groups that share
        /// the finished device's BaseDeviceId.
        /// </summary>
        public static List < UpdateInfo > ModiSilentUpdateList = new List <UpdateInfo>();
        public static bool IsBaseStarted = false;
        public static bool IsSCDeviceUpdateCompleted = false;
        public static bool IsDeviceNotInList = false;
        public static bool IsModibaseSMupdatecompleted = false;
        public static bool isLocalUpgradeChecked = false;
        /// <summary>
        /// Starts as true, unlike the local flag next to it, so the cloud option is the one
        /// selected at first.
        /// </summary>
        public static bool isCloudUpgradeChecked = true;
        public static bool isAutoUpdate = false;
        /// <summary>
        /// Read and then always reset by AddModiBaseDevice, so one cancel blocks only the next
        /// re-queue of the base device.
        /// </summary>
        public static bool isCancelClicked = false;
        public static int postPoneAttemps = 0;
        public static int iSchedulerID = 0;
        public static string scheduleId = string.Empty;
        public static int updateDeviceIndex = 0;

        public static bool IsUpdateFailed = false;
        /// <summary>
        /// Holds the open failure popup; the window's Closing handler sets it back to null.
        /// </summary>
        public static DeviceUpdateFailedWindow deviceUpdateFailedWindow = null;
        public static DeviceRecoveryWindow recoveryDeviceWindow = null;

        public static bool createDesktopIcon = true;

        /// <summary>
        /// Method to set failure update device list
        /// </summary>
        public void SetFailureUpdateDevicesList()
        {
            try
            {
                if (failureUpdateDevicesList == null)
                {
                    failureUpdateDevicesList = new List<UpdateInfo>();
                }
                if (currentDevice != null)
                {
                    failureUpdateDevicesList.Add(currentDevice);
                }
            }
            catch (Exception exc)
            {
                CommonService.LogError("SetFailureUpdateDevicesList : " + exc.Message + exc.StackTrace);
            }
        }


        /// <summary>
        /// Method to set currentDevice and show its progress bar
        /// </summary>
        public void SetCurrentDevice()
        {
            try
            {
                if ((IsCloudUpdateStarted || IsSilentUpdate))
                {
                    if(dectHeadSetDevice != null)
                    {
                        currentDevice = dectHeadSetDevice;
                    }
                    if (currentDevice != null)
                    {
                        currentDevice.CloudUpdateProgressBarVisibilty = Visibility.Visible;
                        currentDevice.CloudUpdateCurrentVersionVisibilty = Visibility.Collapsed;
                    }

                    if (cloudUpdateDevicesList != null && cloudUpdateDevicesList.Count > 0)
                    {
                        // A DECT paired headset at the head of the cloud queue is removed here; it
                        // is tracked separately as dectHeadSetDevice and was just made the current
                        // device.
                        if (cloudUpdateDevicesList.FirstOrDefault().DevicePath.Contains("Paired@") && cloudUpdateDevicesList.FirstOrDefault().IfwAdapter == IfwAdapters.DECT)
                        {
                            cloudUpdateDevicesList.RemoveAt(0);
                        }
                    }
                }
                else
                {
                    if (currentDevice != null)
                    {
                        currentDevice.LocalUpdateProgressBarVisibilty = Visibility.Visible;
                        currentDevice.LocalUpdateCurrentVersionVisibilty = Visibility.Collapsed;
                    }
                    
                }
            }
            catch (Exception exc)
            {
                CommonService.LogError("SetCurrentDevice : " + exc.Message + exc.StackTrace);
            }
        }

        
        /// <summary>
        /// Method that restarts the update of the current device after a failure
        /// </summary>
        public  void CallAgentMethodUpdateFailed()
        {
            try
            {
                if (IsNormalModeVisible == Visibility.Visible)
                {
                    if (currentDevice.IfwAdapter == IfwAdapters.DECT && currentDevice.DevicePath.Contains("Paired@"))
                    {
                        mainWindowViewModel.StartCloudUpdate(dectBaseDevice.DeviceId, dectBaseDevice.DeviceAddress, "Cloud");
                    }
                    else if (currentDevice.IsRecoveryDevice)
                    {
                        CallAgentMethodForDeviceRecovery(currentDevice, "Cloud");
                    }
                    else
                    {
                        mainWindowViewModel.StartCloudUpdate(currentDevice.DeviceId, currentDevice.DeviceAddress, "Cloud");
                    }
                }
                else
                {
                    if (currentDevice.IfwAdapter == IfwAdapters.DECT && currentDevice.DevicePath.Contains("Paired@"))
                    {
                        // The local retry uses the headset's own firmware file but the DECT base's
                        // id and address.
                        mainWindowViewModel.StartLocalUpdate(currentDevice.UpdateFilePath, dectBaseDevice.DeviceId, dectBaseDevice.DeviceAddress, "local");
                    }
                    else if (currentDevice.IsRecoveryDevice)
                    {
                        // Local recovery passes an empty string in the device-id position,
                        // together with the device's firmware file path.
                        mainWindowViewModel.StartLocalDeviceRecovery(currentDevice.UpdateFilePath, string.Empty, "local");
                    }
					else
                    {
                        mainWindowViewModel.StartLocalUpdate(currentDevice.UpdateFilePath, currentDevice.DeviceId, currentDevice.DeviceAddress, "local");
                    }
                }
            }
            catch (Exception exc)
            {
                CommonService.LogError("CallAgentMethodUpdateFailed : " + exc.Message + exc.StackTrace);
            }
        }

        /// <summary>
        /// Method to show update falied window
        /// </summary>
        public void ShowUpdateFailedWindow(bool isInvalidFile,bool isMajorDowngradeAvailable)
        {
            try
            {
                if (currentDevice != null)
                {
                    currentDevice.IsUpdateStatusChanged = Visibility.Visible;
                    currentDevice.UpdateProgress = 100;

                    deviceUpdateFailedWindow = new DeviceUpdateFailedWindow(currentDevice,isInvalidFile,isMajorDowngradeAvailable);
                    Application.Current.Dispatcher.BeginInvoke(
                        DispatcherPriority.Send, (Action)(() =>
                        {
                            deviceUpdateFailedWindow.Closing += deviceUpdateFailedWindow_Closing;
                            CommonService.PopUpWindow(deviceUpdateFailedWindow);
                        }));
                }

            }
            catch (Exception exc)
            {
                CommonService.LogError("ShowUpdateFailedWindow : " + exc.Message + exc.StackTrace);
            }
        }


        /// <summary>
        /// Event is raised when the falied window is closed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void deviceUpdateFailedWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                CommonService.LogMsg("DeviceUpdateFailedWindow Closed");
                IsUpdateFailed = false;
                deviceUpdateFailedWindow = null;
            }
            catch (Exception exc)
            {
                CommonService.LogError("deviceUpdateFailedWindow_Closing : " + exc.Message + exc.StackTrace);
            }
        }

        /// <summary>
        /// Runs when an update ends, whether it succeeded or failed. First it finishes the current
        /// device's UI, then it starts the next queued device. The force list comes before the
        /// cloud list, and the cloud list before the local list. Example: with force empty, cloud
        /// holding [B, C] and local holding [D], it sets IsCloudUpdateButtonSelected and calls
        /// CloudUpdate(B); D waits until the cloud list is used up.
        /// </summary>
        public void SetUpdatesPage()
        {
            try
            {
                if(worker != null)
                {
                    // Asks the background worker to stop before the device state is changed.
                    worker.CancelAsync();
                }
                IsProgressBarEventRecieved = false;
                if (currentDevice != null)
                {
                    currentDevice.IsUpdateStatusChanged = Visibility.Visible;
                    currentDevice.UpdateProgress = 100;
                    CommonService.LogMsg("SetUpdatesPage : Update completed successfully/failure event received for : " + currentDevice.ProductName);
                    // Puts the firmware file label back to its "select" text so the next local
                    // update starts without a file chosen.
                    currentDevice.UpdateFileName = Resources.SelectFirmware;
                    if (currentDevice.IfwAdapter == IfwAdapters.HSU21)
                    {
                        currentDevice.CloudUpdateCurrentVersionVisibilty = Visibility.Visible;
                        currentDevice.CloudUpdateProgressBarVisibilty = Visibility.Collapsed;
                        currentDevice.LocalUpdateCurrentVersionVisibilty = Visibility.Visible;
                        currentDevice.LocalUpdateProgressBarVisibilty = Visibility.Collapsed;
                    }
					if (currentDevice.ProductName.Contains("Presence")|| currentDevice.ProductName.Contains("BTD 800") || currentDevice.ProductName.Contains("MB Pro"))
                    {
                        currentDevice.CloudUpdateProgressBarVisibilty = Visibility.Collapsed;
                        currentDevice.CloudUpdateCurrentVersionVisibilty = Visibility.Visible;                        
                    }
                    // When a CONEXANT master headset that is paired with a base finishes,
                    // AddModiBaseDevice puts the base at the front of the cloud queue, so the base
                    // is updated next.
                    if (currentDevice.IfwAdapter == IfwAdapters.CONEXANT && currentDevice.DevicePath.Contains("MasterHSPaired@"))
                    {
                        AddModiBaseDevice();
						if(isSilentUpdate)
                        {
                            currentDevice.CloudUpdateProgressBarVisibilty = Visibility.Collapsed;
                            currentDevice.CloudUpdateCurrentVersionVisibilty = Visibility.Visible;
                        }
                    }
                    if (currentDevice.IsRecoveryDevice)
                    {
                        if(cloudUpdateDevicesList != null)
                        {
                            // A finished recovery device leaves the cloud queue, together with any
                            // other entries marked as recovery devices.
                            cloudUpdateDevicesList.RemoveAll(x => x.IsRecoveryDevice);
                        }
                    }
					if (ModiSilentUpdateList != null )
                    {
                        ModiSilentUpdateList.RemoveAll(x => x.BaseDeviceId.Equals(currentDevice.BaseDeviceId));
                    }
                }
                if (forceUpdatesList != null && forceUpdatesList.Count > 0)
                {
                    CommonService.LogMsg("Devices remaining for cloud force update: " + forceUpdatesList.Count);
                    foreach (UpdateInfo device in forceUpdatesList)
                    {
                        CommonService.LogMsg("DeviceName: " + device.ProductName + "DeviceId: " + device.DeviceId + "DeviceIndex: " + device.DeviceIndex);
                    }
                    // Force updates keep IsForceUpdate set. Because of this flag,
                    // AddModiBaseDevice will not add the base into the cloud queue during a force
                    // run.
                    IsForceUpdate = true;
                    ForceUpdateDevice(forceUpdatesList);
                }
                else if (cloudUpdateDevicesList != null && cloudUpdateDevicesList.Count > 0)
                {
                    CommonService.LogMsg("Devices remaining for cloud non-force update: " + cloudUpdateDevicesList.Count);
                    foreach (UpdateInfo device in cloudUpdateDevicesList)
                    {
                        CommonService.LogMsg("DeviceName: " + device.ProductName + "DeviceId: " + device.DeviceId + "DeviceIndex: " + device.DeviceIndex);
                    }
					IsForceUpdate = false;
                    IsCloudUpdateButtonSelected = true;

                    // A device flagged as not in the list is dropped from the queue by DeviceId,
                    // and the flag is cleared so this happens only once.
                    if (IsDeviceNotInList && currentDevice != null)
                    {
                        cloudUpdateDevicesList.RemoveAll(x => x.DeviceId == currentDevice.DeviceId);
                        IsDeviceNotInList = false;
                    }

					// A paired DECT headset at the head of the queue is skipped. The Count check
					// guards against the earlier removal leaving the list empty.
					if (cloudUpdateDevicesList.Count > 0 && cloudUpdateDevicesList.FirstOrDefault().DevicePath.Contains("Paired@") && cloudUpdateDevicesList.FirstOrDefault().IfwAdapter == IfwAdapters.DECT)
                    {
                        cloudUpdateDevicesList.RemoveAt(0);
                    }
                    CloudUpdate(cloudUpdateDevicesList.FirstOrDefault());
                }
                else if (localUpdateDevicesList != null && localUpdateDevicesList.Count > 0)
                {
                    CommonService.LogMsg("Devices remaining for local update: " + localUpdateDevicesList.Count);
                    foreach (UpdateInfo device in localUpdateDevicesList)
                    {
                        CommonService.LogMsg("DeviceName: " + device.ProductName + "DeviceId: " + device.DeviceId + "DeviceIndex: " + device.DeviceIndex);
                    }
                    IsForceUpdate = false;
                    IsLocalUpdateButtonSelected = true;

                    if (IsDeviceNotInList && currentDevice != null)
                    {
                        localUpdateDevicesList.RemoveAll(x => x.DeviceId == currentDevice.DeviceId);
                        IsDeviceNotInList = false;
                    }
                    // If removing the flagged device empties the local queue, the method runs
                    // again. The local branch is then skipped, and control reaches the later
                    // branches that end the run.
                    if (localUpdateDevicesList.Count == 0)
                    {
                        SetUpdatesPage();
                        return;
                    }
                    if (localUpdateDevicesList.FirstOrDefault().DevicePath.Contains("Paired@") && localUpdateDevicesList.FirstOrDefault().IfwAdapter == IfwAdapters.DECT)
                    {
                        // The head paired DECT entry is dropped only when more than one paired
                        // entry is queued. Example: [H1, H2, X] becomes [H2, X], while a lone [H1,
                        // X] stays as it is, so H1 is still updated.
                        if (localUpdateDevicesList.Where(x => x.DevicePath.Contains("Paired@")).ToList().Count > 1)
                        {
                            localUpdateDevicesList.RemoveAt(0);
                        }
                    }
                    LocalUpdateDevice(localUpdateDevicesList.FirstOrDefault());
                }
                else
                {
                    // Updates end only when no silent-update devices are pending; otherwise the
                    // controls stay locked.
                    if(ModiSilentUpdateList.Count == 0)
                    {
                        EnableAllControls();
                    }                 
                }
              
            }
            catch(Exception exc)
            {
                CommonService.LogError("SetUpdatesPage : " + exc.Message + exc.StackTrace);
            }
        }

        /// <summary>
        /// Ends an update run. It clears the mode flags, unlocks the menu, the tabs and the back
        /// button, and shows the success/failure summary unless this was a silent update. Then it
        /// nulls every device reference and queue and asks the main window view model to recheck
        /// the connected devices.
        /// </summary>
        public void EnableAllControls()
        {
            try
            {
                CommonService.LogMsg("Enable All Controls after completion of all updates");
                IsForceUpdate = false;
                IsCloudUpdateButtonSelected = false;
                IsLocalUpdateButtonSelected = false;
                PostponeUpdateWindow.IsForceUpdateStarted = false;
                IsBaseStarted = false;
                IsCloudUpdateStarted = false;
                IsLocalUpdateStarted = false;
                ViewModelBase.OptionsMenuViewModel.IsOptionsMenuEnabled = true;
                ViewModelBase.MainWindow.SetTabAccessibilty(true, true);
                BackButtonEnabled = true;
                if (updateSuccessfulList != null && updateSuccessfulList.Count > 0)
                {
                    if (IsNormalModeVisible == Visibility.Visible)
                    {
                        if (cloudUpdateDevicesList != null && cloudUpdateDevicesList.Count > 0)
                        {
                            // In normal mode with cloud entries still queued, DECT devices, paired
                            // CONEXANT devices and master headsets are left out of the summary.
                            updateSuccessfulList.RemoveAll(x => (x.IfwAdapter == IfwAdapters.DECT) || (x.IfwAdapter == IfwAdapters.CONEXANT && x.DevicePath.Contains("Paired@")) || x.DevicePath.Contains("MasterHSPaired@"));
                        }

                    }

                    // Only devices whose DeviceId is still in updateDevicesList stay in the
                    // summary, so devices unplugged during the run are left out.
                    updateSuccessfulList.RemoveAll(x => !updateDevicesList.Any(y => y.DeviceId == x.DeviceId));
                    if (updateSuccessfulList != null && updateSuccessfulList.Count > 0 && !isSilentUpdate)
                    {
                        // Other popups are closed first so the summary is not opened on top of
                        // them.
                        ClosePopupWindowDuringUpdate();
                        deviceUpdateStatusWindow = new DeviceUpdateStatusWindow(updateSuccessfulList);
                        Application.Current.Dispatcher.BeginInvoke(
                        DispatcherPriority.Send, (Action)(() =>
                        {
                            deviceUpdateStatusWindow.Closing += deviceUpdateStatusWindow_Closing;
                            CommonService.PopUpWindow(deviceUpdateStatusWindow);
                        }));
                    }
                }
                WarningMessageForUpdate = Visibility.Hidden;
                // All per-run state is cleared here, after the summary window has been given its
                // list. The list is nulled only afterwards, so the window keeps its own reference
                // to it.
                currentDevice = null;
                currentDeviceUpdateMode = string.Empty;
                modiHeadsetDevice = null;
                dectHeadSetDevice = null;
                modiBaseDevice = null;
                dectBaseDevice = null;
                successfullUpdateDevicesList = null;
                updateSuccessfulList = null;
                failureUpdateDevicesList = null;
                localUpdateDevicesList = null;
                cloudUpdateDevicesList = null;
                forceUpdatesList = null;
                IsDeviceNotInList = false;
                ViewModelBase.OptionsMenuViewModel.dectHeadSet = null;
                ViewModelBase.OptionsMenuViewModel.modiHeadSetDevice = null;
                mainWindowViewModel.CheckConnectedDevices();
            }
            catch(Exception exc)
            {
                CommonService.LogError("EnableAllControls: " + exc.Message + exc.StackTrace);
            }
        }

        /// <summary>
        /// Event is raised when the success/failure window is closed. Used to clear the lists of updated devices
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void deviceUpdateStatusWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                CommonService.LogMsg("DeviceUpdateStatus Window Closed");
                CommonService.SetMainWindowNormalOpacity();
                deviceUpdateStatusWindow = null;
                successfullUpdateDevicesList = null;
                failureUpdateDevicesList = null;
            }
            catch (Exception exc)
            {
                CommonService.LogError("deviceUpdateStatusWindow_Closing : " + exc.Message + exc.StackTrace);
            }
        }

       

        /// <summary>
        /// Method to set dectHeadset device
        /// </summary>
        public void AddDectHeadsetDevice()
        {
            try
            {                
                // The local list is not null-checked here, so IsLocalUpdateStarted is expected to
                // mean the list already exists.
                if (IsLocalUpdateStarted && dectHeadSetDevice != null && !string.IsNullOrEmpty(dectHeadSetDevice.UpdateFilePath))
                {
                    localUpdateDevicesList.RemoveAll(x => x.DeviceId == dectHeadSetDevice.DeviceId);
                    localUpdateDevicesList.Insert(0, dectHeadSetDevice);
                }
            }
            catch(Exception exc)
            {
                CommonService.LogError("AddDectHeadsetDevice : " + exc.Message + exc.StackTrace);
            }
        }

        /// <summary>
        /// Method to set modi base device
        /// </summary>
        public void AddModiBaseDevice()
        {
            try
            {
                if (IsCloudUpdateStarted || isSilentUpdate)
                {
                    if (!IsForceUpdate && modiBaseDevice != null && !isCancelClicked)
                    {
                        if (cloudUpdateDevicesList != null)
                        {
                            if (cloudUpdateDevicesList.FirstOrDefault(x => x.ProductName == modiBaseDevice.ProductName) == null)
                            {
                                // Removing by DeviceId before inserting keeps the base from
                                // appearing in the queue twice.
                                cloudUpdateDevicesList.RemoveAll(x => x.DeviceId == modiBaseDevice.DeviceId);
                                cloudUpdateDevicesList.Insert(0, modiBaseDevice);
                            }
                        }
                        else
                        {
                            cloudUpdateDevicesList = new List<UpdateInfo>();
                            cloudUpdateDevicesList.Insert(0, modiBaseDevice);
                        }

                    }
                }
                isCancelClicked = false;

            }
            catch (Exception exc)
            {
                CommonService.LogError("AddModiBaseDevice : " + exc.Message + exc.StackTrace);
            }
        }

        /// <summary>
        /// Method to clear the dectHeadset device
        /// </summary>
        public void RemoveDectHeadsetDevice()
        {
            try
            {               
                dectHeadSetDevice = null;
            }
            catch (Exception exc)
            {
                CommonService.LogError("RemoveDectHeadsetDevice : " + exc.Message + exc.StackTrace);
            }
        }

        /// <summary>
        /// Method to remove the DH headset device
        /// </summary>
        /// <param name="device"></param>
        public void RemoveDectHeadSetFromDeviceList(DeviceInfo device)
        {
            try
            {
                if (device.ifwAdapter == IfwAdapters.DECT)
                {
                    if(dectHeadSetDevice != null)
                    {
                        if (cloudUpdateDevicesList != null)
                        {
                            cloudUpdateDevicesList.RemoveAll(x => x.DeviceId == dectHeadSetDevice.DeviceId);
                        }
                        if (localUpdateDevicesList != null)
                        {
                            localUpdateDevicesList.RemoveAll(x => x.DeviceId == dectHeadSetDevice.DeviceId);
                        }
                    }                
                }
            }
            catch (Exception exc)
            {
                CommonService.LogError("RemoveDectHeadSetFromDeviceList : " + exc.Message + exc.StackTrace);
            }
        }

        /// <summary>
        /// Method to close popup window during update
        /// </summary>
        public void ClosePopupWindowDuringUpdate()
        {
            try
            {
                foreach (Window openedWindow in Application.Current.Windows)
                {
                    if (openedWindow.Title.Equals("ConnectDeviceWindow") || openedWindow.Title.Equals("AlertWindow") || openedWindow.Title.Equals("DeviceUpdateStatusWindow") || openedWindow.Title.Equals("CheckUpdateStatusWindow")||
                        openedWindow.Title.Equals("MBConnectDeviceWindow"))
                    {
                        CommonService.SetMainWindowNormalOpacity();
                        openedWindow.Close();
                    }
                    if (IsSilentUpdate)
                    {
                        if (openedWindow.Title.Equals("PostponeUpdateWindow") || openedWindow.Title.Equals("DeviceRecoveryMessageWindow") || openedWindow.Title.Equals("AboutWindow") || openedWindow.Title.Equals("AlertWindow") || openedWindow.Title.Equals("CheckforUpdates") || openedWindow.Title.Equals("CheckforUpdatesFailed") || openedWindow.Title.Equals("CheckUpdateStatusWindow") || openedWindow.Title.Equals("ColorPickerWindow") || openedWindow.Title.Equals("ConfigurationStatusWindow") || openedWindow.Title.Equals("ConnectDeviceWindow") || openedWindow.Title.Equals("DeviceRecoveryWindow")
                        || openedWindow.Title.Equals("DeviceUpdateFailedWindow") || openedWindow.Title.Equals("DeviceUpdateStatusWindow") || openedWindow.Title.Equals("EndUserLicenseWindow") || openedWindow.Title.Equals("HSUNotificationWindow") || openedWindow.Title.Equals("ManagePairedDeviceWindow") || openedWindow.Title.Equals("MBConnectDeviceWindow") || openedWindow.Title.Equals("ReleaseNotesWindow")
                        ||  openedWindow.Title.Equals("RemoveDeviceWindow") || openedWindow.Title.Equals("ModiRecoveryMessageWindow"))
                        {
                            CommonService.SetMainWindowNormalOpacity();
                            openedWindow.Close();
                        }
                    }
                }
            }
            catch(Exception exc)
            {
                CommonService.LogError("ClosePopupWindowDuringUpdate : " + exc.Message + exc.StackTrace);
            }
            
        }
        /// <summary>
        /// Locks the back button and the current device's own button while the update-all button
        /// state is set from the argument. It uses currentDevice directly, so a current device must
        /// be set.
        /// </summary>
        public void EnableUpdatesButton(bool isEnabled)
        {
            isCloudUpdateAllButtonEnabled = isEnabled;
            isNormalModeVisible = System.Windows.Visibility.Visible;
            BackButtonEnabled = false;
            currentDevice.IsButtonEnabled = false;
        }
		/// <summary>
		/// Adds a device to the pending silent-update list without checking for duplicates;
		/// SetUpdatesPage removes entries by BaseDeviceId.
		/// </summary>
		public void AddModiSilentUpdateDevices(UpdateInfo presentDevice)
        {
            ModiSilentUpdateList.Add(presentDevice);
        }
        public static PopupWindows.HSUNotificationWindow hSUNotificationWindow_inUpdates = null;
        public static bool updatedevicedisconnected = false;
    }

}
