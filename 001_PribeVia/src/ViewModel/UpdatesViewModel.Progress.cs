/*
 * Drives the on-screen state of firmware updates and ringtone uploads while they run, and starts
 * forced updates. StartProgressBar picks one branch by which operation is active (local update,
 * cloud or silent update, ringtone upload), switches the affected device rows from version text to
 * progress bars and locks the rest of the window. ShowUpdateWindow then pushes each reported
 * progress value and status text into the current device row or the ringtone upload setting.
 * ChangeProgressStatus starts a BackgroundWorker that cycles the bar until
 * EnableOkButtonForProgressBar cancels it and shows the failure window or the updates page.
 * ShowForceUpgrades queries pending forced updates, and ForceUpdateDevice checks the
 * connected-device mix before handing one device to CloudUpdate; the static device lists,
 * currentDevice and worker are shared by all of them.
 */
using HeadSetupProUI.PopupWindows;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;

namespace HeadSetupProUI.ViewModel
{
    /// <summary>
    /// Updates view model class
    /// </summary>
    public partial class UpdatesViewModel : Model.ViewModelBase
    {
        #region Methods

        /// <summary>
        /// Method to start progress bar
        /// </summary>
        public void StartProgressBar()
        {
            // Every failure in the branches below is logged and swallowed, so a caller is never
            // interrupted by an exception from this method.
            try
            {
                // Popups are closed first so none stays open over the locked window during the
                // update.
                ClosePopupWindowDuringUpdate();
                IsProgressBarEventRecieved = true;

                #region Local Update

                // The branch runs only while the local progress bar is still collapsed;
                // DisableRemoveButtonForDevicesInUpdate makes it Visible, so a repeated start
                // event for the same update skips the setup.
                if (IsLocalUpdateStarted && (currentDevice.LocalUpdateProgressBarVisibilty == Visibility.Collapsed))
                {
                    // The balloon is shown before the controls are disabled so the user is told
                    // why the window locks.
                    mainWindowViewModel.DisplayBallonPopup(Properties.Resources.UpdateStarted);

                    DisableRemoveButtonForDevicesInUpdate();

                    DisableBrowseButtonForAllDevices();

                    DisableOtherControlDuringUpdate();
                }

                #endregion

                #region Cloud Update
                else if ((IsCloudUpdateStarted || isSilentUpdate) && (currentDevice != null && currentDevice.CloudUpdateProgressBarVisibilty == Visibility.Collapsed))
                {
                    // As in the local branch, DisableUpdateButtonOfAllDevices makes the cloud bar
                    // Visible, so this setup runs once per update.
                    mainWindowViewModel.DisplayBallonPopup(Properties.Resources.UpdateStarted);

                    // DECT and CONEXANT devices are shown together with their paired devices, so
                    // the shared progress display is set up before the button lock.
                    if (currentDevice.IfwAdapter == Model.IfwAdapters.DECT || currentDevice.IfwAdapter == Model.IfwAdapters.CONEXANT)
                    {
                        DisplayProgressBarForDectDevice();
                    }

                    DisableUpdateButtonOfAllDevices();

                    DisableOtherControlDuringUpdate();
                }

                #endregion

                #region Ringtone-Upload

                else if (Model.ViewModelBase.SettingsViewModel.IsRingtoneUploadStarted == true)
                {
                    // The snapshot holds the same element objects as the collection, because
                    // ToList copies references, so the setting changed below is reachable through
                    // it.
                    var configSettings = Model.ViewModelBase.SettingsViewModel.ConfigurationSettings.ToList();

                    // The lookup goes device by name, then the Ringtone feature group, then the
                    // control of type Upload; if any step finds nothing, the resulting exception
                    // is caught below and logged.
                    var setting = Model.ViewModelBase.SettingsViewModel.ConfigurationSettings.ToList().FirstOrDefault(x => x.DeviceName.Equals(Model.ViewModelBase.SettingsViewModel.SelectedDevice.DeviceName)).GroupConfigurationSettings.FirstOrDefault(y => y.FeatureGroupName.Equals(Properties.Resources.Ringtone)).DeviceSettings.FirstOrDefault(c => c.ControlType.Equals("Upload"));
                    setting.UploadProgressBarVisible = Visibility.Visible;
                    setting.UploadProgressBarStatusVisible = Visibility.Visible;
                    setting.RingtoneUploadStatusChanged = Visibility.Visible;

                    // Assigning a new collection replaces the property value instead of only
                    // changing items in place.
                    Model.ViewModelBase.SettingsViewModel.ConfigurationSettings = new System.Collections.ObjectModel.ObservableCollection<Model.DeviceConfigurationSettings>(configSettings);
                }

                #endregion
            }
            catch (Exception ex)
            {
                CommonService.LogError("StartProgressBar : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Method to disable browse button of all devices
        /// </summary>
        public void DisableBrowseButtonForAllDevices()
        {
            // A null or empty list leaves every button unchanged.
            if (UpdatesViewModel.updateDevicesList != null && UpdatesViewModel.updateDevicesList.Count > 0)
            {
                UpdatesViewModel.updateDevicesList.ForEach(x =>
                {
                    x.IsBrowseButtonEnabled = false;
                });
            }
        }

        /// <summary>
        /// Method to disable remove button of the device during Local Firmware update process
        /// </summary>
        public void DisableRemoveButtonForDevicesInUpdate()
        {
            // The current device is updated first, then every device in the local update list gets
            // the same bar and a waiting status.
            currentDevice.LocalUpdateCurrentVersionVisibilty = Visibility.Collapsed;
            currentDevice.LocalUpdateProgressBarVisibilty = Visibility.Visible;
            currentDevice.IsRemoveButtonEnabled = false;

            if (UpdatesViewModel.localUpdateDevicesList != null && UpdatesViewModel.localUpdateDevicesList.Count > 0)
            {
                UpdatesViewModel.localUpdateDevicesList.ForEach(x =>
                {
                    x.IsRemoveButtonEnabled = false;
                    x.LocalUpdateCurrentVersionVisibilty = Visibility.Collapsed;
                    x.LocalUpdateProgressBarVisibilty = Visibility.Visible;
                    x.UpdateStatus = Properties.Resources.WaitingText;
                });
            }
        }

        /// <summary>
        /// Method to disable update button of all SC device
        /// </summary>
        public void DisableUpdateButtonOfAllDevices()
        {
            // Same pattern as the local case, but for the cloud bar and the update button of every
            // device in the cloud list.
            currentDevice.CloudUpdateCurrentVersionVisibilty = Visibility.Collapsed;
            currentDevice.CloudUpdateProgressBarVisibilty = Visibility.Visible;
            currentDevice.IsButtonEnabled = false;

            if (UpdatesViewModel.cloudUpdateDevicesList != null && UpdatesViewModel.cloudUpdateDevicesList.Count > 0)
            {
                UpdatesViewModel.cloudUpdateDevicesList.ForEach(x =>
                {
                    x.IsButtonEnabled = false;
                    x.CloudUpdateCurrentVersionVisibilty = Visibility.Collapsed;
                    x.CloudUpdateProgressBarVisibilty = Visibility.Visible;
                    x.UpdateStatus = Properties.Resources.WaitingText;
                });
            }

            // For a forced update only the first forced entry decides whether paired DECT or
            // CONEXANT rows also get a progress bar; paths marked as USB-paired are left out.
            if (IsForceUpdate && (UpdatesViewModel.forceUpdatesList != null && UpdatesViewModel.forceUpdatesList.Count > 0))
            {
                if (UpdatesViewModel.forceUpdatesList.FirstOrDefault().IfwAdapter == Model.IfwAdapters.DECT || UpdatesViewModel.forceUpdatesList.FirstOrDefault().IfwAdapter == Model.IfwAdapters.CONEXANT)
                {
                  if (!UpdatesViewModel.forceUpdatesList.FirstOrDefault().DevicePath.Contains("USBPaired@") && !UpdatesViewModel.forceUpdatesList.FirstOrDefault().DevicePath.Contains("Paired@USBPaired@"))
                    {
                        DisplayProgressBarForDectDevice();
                    }
                }
            }
        }

        /// <summary>
        /// Method to display same progress bar for paired device during DECT device update process
        /// </summary>
        public void DisplayProgressBarForDectDevice()
        {
           
            // Each device is tested against several independent conditions, so one device can
            // match more than one block.
            if (UpdatesViewModel.updateDevicesList != null)
            {
                foreach (var device in UpdatesViewModel.updateDevicesList)
                {
                    // Every DECT device in the list gets the progress bar, paired or not.
                    if (device.IfwAdapter == Model.IfwAdapters.DECT)
                    {
                        device.CloudUpdateCurrentVersionVisibilty = System.Windows.Visibility.Collapsed;
                        device.CloudUpdateProgressBarVisibilty = System.Windows.Visibility.Visible;
                    }

                    // In this block a CONEXANT device that is not USB-paired gets the bar only if
                    // it is the current device or the current device's base.
                    if (device.IfwAdapter == Model.IfwAdapters.CONEXANT && !device.DevicePath.Contains("USBPaired@") && !device.DevicePath.Contains("Paired@USBPaired@"))
                    {
                        if (UpdatesViewModel.currentDevice.Equals(device) || UpdatesViewModel.currentDevice.BaseDeviceId.Equals(device.DeviceId))
                        {
                            device.CloudUpdateCurrentVersionVisibilty = System.Windows.Visibility.Collapsed;
                            device.CloudUpdateProgressBarVisibilty = System.Windows.Visibility.Visible;
                        }
                    }

                    // Outside a silent update any non-USB-paired CONEXANT device gets the bar
                    // whether or not it matches the current device, so the matching test above
                    // limits the bar only in silent updates.
                    if(device.IfwAdapter == Model.IfwAdapters.CONEXANT && !device.DevicePath.Contains("USBPaired@") && !device.DevicePath.Contains("Paired@USBPaired@") && !this.isSilentUpdate)
                    {
                        device.CloudUpdateCurrentVersionVisibilty = System.Windows.Visibility.Collapsed;
                        device.CloudUpdateProgressBarVisibilty = System.Windows.Visibility.Visible;
                    }

                    // A paired DECT device, or any CONEXANT device whose path lacks
                    // MasterHSPaired@, is marked as waiting.
                    if ((device.IfwAdapter == Model.IfwAdapters.DECT && device.DevicePath.Contains("Paired@")) || (device.IfwAdapter == Model.IfwAdapters.CONEXANT && !device.DevicePath.Contains("MasterHSPaired@")))
                    {
                        // In a silent update these rows take the new version and its image from
                        // the current device, so they show the version being installed.
                        if(isSilentUpdate)
                        {
                            device.NewVersion = UpdatesViewModel.currentDevice.NewVersion;
                            device.NewVersionImage = UpdatesViewModel.currentDevice.NewVersionImage;
                        }
                        device.UpdateStatus = Properties.Resources.WaitingText;
                    }
                }
            }
        }

        /// <summary>
        /// Method to disable other controls during update
        /// </summary>
        public void DisableOtherControlDuringUpdate()
        {
            // The warning text appears, the updates tab is shown, and the options menu, tabs and
            // back button are disabled so the user cannot leave the page mid-update.
            WarningMessageForUpdate = Visibility.Visible;
            WarningMessage = Properties.Resources.Warning;
            ShowUpdatesTab();
            Model.ViewModelBase.OptionsMenuViewModel.IsOptionsMenuEnabled = false;

            Model.ViewModelBase.MainWindow.SetTabAccessibilty(false, true);

            BackButtonEnabled = false;
        }

        /// <summary>
        /// Method to enable ok button after the completion of progress bar
        /// </summary>
        public void EnableOkButtonForProgressBar()
        {
            try
            {
                // Cancelling stops the animation loop in worker_DoWork at its next cancellation
                // check.
                if (worker != null)
                {
                    worker.CancelAsync();
                }

                // The failure window is shown only for an update the user started; the flag is
                // reset so a later completion does not show it again, and the return skips
                // SetUpdatesPage.
                if (IsUpdateFailed && !IsSilentUpdate)
                {
                    ShowUpdateFailedWindow(false, false);

                    IsUpdateFailed = false;

                    return;
                }

                SetUpdatesPage();
            }
            catch (Exception ex)
            {
                CommonService.LogError("EnableOkButtonForProgressBar : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Method to force update device(s)
        /// </summary>
        public void ForceUpdateDevice(List<Model.UpdateInfo> forceUpdatesDeviceList)
        {
            try
            {
                // Any open postpone window is closed because the update no longer waits for the
                // user.
                if (postponeUpdateWindow != null)
                {
                    postponeUpdateWindow.Close();
                }

                CommonService.LogMsg("ForceUpdateDevice");
                CommonService.LogMsg("Force Update List Count" + forceUpdatesList.Count().ToString());

                if (forceUpdatesDeviceList != null && forceUpdatesDeviceList.Count > 0)
                {
                    foreach (var device in forceUpdatesDeviceList)
                    {
                        // DeviceIndex is the position of the same id in updateDevicesList, or -1
                        // when it is not listed there.
                        device.DeviceIndex = UpdatesViewModel.updateDevicesList.FindIndex(x => x.DeviceId == device.DeviceId);
                    }
                }

                // The postpone counter starts again from zero once a forced update begins.
                UpdatesViewModel.postPoneAttemps = 0;

                #region Scenario Checking

                // Forced HSU21 devices are counted from the forced list, while the counts below
                // come from all connected devices.
                var scDeviceCount = forceUpdatesDeviceList != null && forceUpdatesDeviceList.Count > 0 ? forceUpdatesDeviceList.Where(x => x.IfwAdapter == Model.IfwAdapters.HSU21).Count() : 0;
                var connectedUsbDECTCount = connectedDevicesList != null && connectedDevicesList.Count > 0 ? connectedDevicesList.Where(x => x.ifwAdapter == Model.IfwAdapters.CONEXANT && x.iIsUsb == true).Count() : 0;
                var connectedUsbDevicesCount = connectedDevicesList != null && connectedDevicesList.Count > 0 ? connectedDevicesList.Where(x => x.ifwAdapter == Model.IfwAdapters.DECT && x.iIsUsb == true).Count() : 0;
                var connectedPairedDevicesCount = connectedDevicesList != null && connectedDevicesList.Count > 0 ? connectedDevicesList.Where(x => x.ifwAdapter == Model.IfwAdapters.LibUSB && x.devicePath.Contains("Paired@")).Count() : 0;
                var scDevices = 0;

                if (connectedDevicesList != null && connectedDevicesList.Count() > 0)
                {
                    scDevices = connectedDevicesList.Where(x => x.ifwAdapter == Model.IfwAdapters.HSU21).Count();
                }

                // With a forced HSU21 update and more than one HSU21 connected, the user is asked
                // to remove devices and the forced update is marked as not started.
                if (scDeviceCount > 0 && (scDevices > 1))
                {
                    ShowRemoveDeviceMessage(Properties.Resources.RemoveSCDeviceMessage);
                    PostponeUpdateWindow.IsForceUpdateStarted = false;
                    return;
                }
                else if (connectedPairedDevicesCount > 0 && (connectedPairedDevicesCount + connectedUsbDevicesCount) > 1)
                {
                    ShowRemoveDeviceMessage(Properties.Resources.RemoveDectDeviceMessage);
                    PostponeUpdateWindow.IsForceUpdateStarted = false;
                    return;
                }
                else if (connectedUsbDevicesCount > 0 && ((connectedUsbDevicesCount) + connectedUsbDECTCount) > 1)
                {
                    ShowRemoveDeviceMessage(Properties.Resources.RemoveDectDeviceMessage);
                    PostponeUpdateWindow.IsForceUpdateStarted = false;
                    return;
                }

                #endregion

                // Only devices whose id appears in the forced list stay in the working copy of
                // UpdateDevices.
                var updateList = UpdateDevices.ToList();

                updateList.RemoveAll(a => !forceUpdatesDeviceList.Exists(w => w.DeviceId == a.DeviceId));

                if (updateList.Count <= 0)
                {
                    forceUpdatesDeviceList = null;
                }

                // With two or more CONEXANT devices, the base device (path without
                // MasterHSPaired@) is moved one slot later. Example: [base, headset, other] gives
                // index 0, RemoveAt and Insert at 1 yield [headset, base, other]; a base already
                // last is not moved.
                if (updateList.Where(x => x.IfwAdapter == Model.IfwAdapters.CONEXANT).Count() > 1)
                {
                    var baseDevice = updateList.FirstOrDefault(x => x.IfwAdapter == Model.IfwAdapters.CONEXANT && !x.DevicePath.Contains("MasterHSPaired@"));

                    var index = updateList.FindIndex(x => x.IfwAdapter == Model.IfwAdapters.CONEXANT && !x.DevicePath.Contains("MasterHSPaired@"));
                    if (index != -1 && index < updateList.Count - 1)
                    {
                        updateList.RemoveAt(index);
                        updateList.Insert(index + 1, baseDevice);
                    }
                }

                // Only the first device of the reordered list is passed on; an empty list passes
                // null.
                CloudUpdate(updateList.FirstOrDefault());
            }
            catch (Exception ex)
            {
                CommonService.LogError("ForceUpdateDevice : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Method to show updates
        /// </summary>
        /// <param name="state">state</param>
        /// <param name="lParam">progress value</param>
        public void ShowUpdateWindow(string state, IntPtr lParam)
        {
            try
            {
                if (UpdatesViewModel.currentDevice != null)
                {
                    // Progress is written only when at least one of the two bars of the current
                    // device is still collapsed.
                    if (currentDevice.LocalUpdateProgressBarVisibilty == Visibility.Collapsed || currentDevice.CloudUpdateProgressBarVisibilty == Visibility.Collapsed)
                    {
                        // A progress value of 0 shows an indeterminate bar; any other value shows
                        // a determinate bar at that value.
                        if (((int)lParam) == 0)
                        {
                            currentDevice.IsIndeterminate = true;
                        }
                        else
                        {
                            currentDevice.IsIndeterminate = false;
                        }
                        // lParam is cast straight to int and stored as the progress value, with
                        // the state string as the status text.
                        currentDevice.UpdateProgress = (int)lParam;
                        currentDevice.UpdateStatus = state;

                    }
                }
                else if (Model.ViewModelBase.SettingsViewModel.IsRingtoneUploadStarted == true)
                {
                    var configSettings = Model.ViewModelBase.SettingsViewModel.ConfigurationSettings.ToList();
                    // Same device, Ringtone group and Upload lookup as in StartProgressBar; a miss
                    // throws and is logged.
                    var setting = Model.ViewModelBase.SettingsViewModel.ConfigurationSettings.ToList().FirstOrDefault(x => x.DeviceName.Equals(Model.ViewModelBase.SettingsViewModel.SelectedDevice.DeviceName)).GroupConfigurationSettings.FirstOrDefault(y => y.FeatureGroupName.Equals(Properties.Resources.Ringtone)).DeviceSettings.FirstOrDefault(c => c.ControlType.Equals("Upload"));

                    setting.RingtoneUploadProgress = (int)lParam;
                    setting.UploadProgressBarStatus = Properties.Resources.UploadProgressBarStatusText;

                    // As for devices, 0 shows an indeterminate upload bar and any other value a
                    // determinate one.
                    if (((int)lParam) == 0)
                    {
                        setting.IsProgressBarIndeterminate = true;
                    }
                    else
                    {
                        setting.IsProgressBarIndeterminate = false;
                    }

                    // The collection is replaced again so the changed setting is assigned back
                    // through the property.
                    Model.ViewModelBase.SettingsViewModel.ConfigurationSettings = new System.Collections.ObjectModel.ObservableCollection<Model.DeviceConfigurationSettings>(configSettings);
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("Show UpdateWindow : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Method to Change progress status
        /// </summary>
        public void ChangeProgressStatus()
        {
            try
            {
                // A new worker replaces the field on each call, so EnableOkButtonForProgressBar
                // cancels only the latest one.
                worker = new BackgroundWorker();
                worker.WorkerSupportsCancellation = true;
                worker.WorkerReportsProgress = true;
                worker.DoWork += new DoWorkEventHandler(worker_DoWork);
                worker.ProgressChanged += new ProgressChangedEventHandler(worker_ProgressChanged);

                worker.RunWorkerAsync();
                // After the worker starts, the status text of the current device is hidden while
                // either bar is still collapsed.
                if (UpdatesViewModel.currentDevice != null)
                {
                    if (currentDevice.LocalUpdateProgressBarVisibilty == Visibility.Collapsed || currentDevice.CloudUpdateProgressBarVisibilty == Visibility.Collapsed)
                    {
                        currentDevice.IsUpdateStatusChanged = Visibility.Collapsed;
                    }
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("ChangeProgressStatus: " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Event handler for progress changed
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event</param>
        void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            try
            {
                // ProgressChanged is raised through the synchronization context captured by
                // RunWorkerAsync, so when started from the UI thread this runs on it.
                if (UpdatesViewModel.currentDevice != null)
                {
                    if (currentDevice.LocalUpdateProgressBarVisibilty == Visibility.Collapsed || currentDevice.CloudUpdateProgressBarVisibilty == Visibility.Collapsed)
                    {
                        // The cycled percentage from worker_DoWork becomes the current device's
                        // progress value.
                        currentDevice.UpdateProgress = e.ProgressPercentage;
                    }
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("worker_ProgressChanged: " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Event handler for DoWork
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event</param>
        void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Trace: i starts at -25, so the reports are 0, 25, 50, 75, 100; at 100 it is
                // reset to -25 and the next report is 0 again, so the loop ends only through
                // cancellation.
                int i = -25;

                while (i <= 100)
                {
                    i += 25;

                    // Cancellation is checked before each report, so no value is reported after
                    // CancelAsync is seen.
                    if (worker.CancellationPending == true)
                    {
                        e.Cancel = true;
                        break;
                    }

                    (sender as BackgroundWorker).ReportProgress(i);
                    // The 100 ms pause makes one cycle of five steps take about half a second.
                    System.Threading.Thread.Sleep(100);

                    if (i == 100)
                        i = -25;
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("worker_DoWork: " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Method to disaply force updatesdata
        /// </summary>
        public void ShowForceUpgrades()
        {
            try
            {
                // While the paired-device window is open, the forced-update check is skipped.
                if (this.connnectDeviceWindow != null)
                {
                    CommonService.LogMsg("Paired Device Popup is Available. So discard forced popup");
                    return;
                }

                IsForceUpdate = true;

                // The postpone window is closed here only when the one-hour timer is not running.
                if (UpdatesViewModel.postponeUpdateWindow != null && UpdatesViewModel.oneHourTimer == null)
                {
                    UpdatesViewModel.postponeUpdateWindow.Close();
                    CommonService.SetMainWindowNormalOpacity();
                }

                // Both forced-update lists are cleared before the new query fills them.
                UpdatesViewModel.forceUpdatesList = new List<Model.UpdateInfo>();

                UpdatesViewModel.forceUpdates = new List<string>();

                // The builder is a 4096-character buffer that IUpdatesForDevices fills with the
                // forced device ids; it also updates the postpone attempt count and returns the
                // scheduler id.
                StringBuilder forceUpdateDeviceIds = new StringBuilder(4096);
                // While the application exits, no query runs, the builder stays empty and the
                // method returns below.
                if (!MainWindowViewModel.IsApplicationExit)
                {
                    IUpdatesForDevices(forceUpdateDeviceIds, ref UpdatesViewModel.postPoneAttemps, out UpdatesViewModel.iSchedulerID);
                }

                String forcedDevicesDetail = forceUpdateDeviceIds.ToString();

                if (!MainWindowViewModel.IsApplicationExit)
                {
                    CommonService.LogMsg("Postpone - DeviceIds" + forcedDevicesDetail);
                    CommonService.LogMsg("PostponeAttempt : " + UpdatesViewModel.postPoneAttemps.ToString());
                    CommonService.LogMsg("SchedulerId : " + UpdatesViewModel.iSchedulerID.ToString());
                }

                // An empty result means nothing is forced, so any postpone window is closed and
                // the one-hour timer stopped.
                if (String.IsNullOrEmpty(forcedDevicesDetail))
                {
                    CommonService.LogMsg("Force updates are not available");
                    if (postponeUpdateWindow != null)
                    {
                        postponeUpdateWindow.Close();
                        this.StopOneHourTimer();
                    }
                    return;
                }

                // Device ids are separated by '/'; connected devices are then checked against the
                // new list.
                UpdatesViewModel.forceUpdates = forcedDevicesDetail.Split('/').ToList();
                Model.ViewModelBase.MainWindowViewModel.CheckConnectedDevices();
            }
            catch (Exception ex)
            {
                CommonService.LogError("ShowForceUpgrades : " + ex.Message + ex.StackTrace);
            }
        }
        #endregion
    }
}
