using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using HeadSetupProUI.Model;
using Newtonsoft.Json;
using System.Diagnostics;
using System.IO.Ports;
using Newtonsoft.Json.Linq;
using System.IO;
using HeadSetupProUI.PopupWindows;
using Microsoft.Win32;
using HeadSetupProUI.Properties;
using HeadSetupProUI.Model.Device;
using System.Linq;

namespace HeadSetupProUI.ViewModel
{
    public partial class MainWindowViewModel : ViewModelBase
    {

        #region DeviceConnection Events

        /// <summary>
        /// method to Display device disconnected ball popup 
        /// </summary>
        public void DisplayDisconnectedDevicesBallonPopup(DeviceInfo device)
        {
            try
            {
                CloseExistingPopupWindows(device);
                UpdateInfo currentDevice = UpdatesViewModel.currentDevice;
                if (currentDevice != null)
                {
                    // An id match alone marks the update device as disconnected. An address match
                    // counts only when the address is non-blank and the recovery flag is the same
                    // on both sides.
                    if (currentDevice.DeviceId == device.deviceId || (!string.IsNullOrWhiteSpace(currentDevice.DeviceAddress) && currentDevice.DeviceAddress == device.deviceAddress && currentDevice.IsRecoveryDevice == device.isRecoveryDevice))
                    {
                        UpdatesViewModel.updatedevicedisconnected = true;
                    }
                    else
                    {
                        // The earlier branch already catches an id match, so this one can only
                        // match on a shared non-blank address whose recovery flag differs from the
                        // current device's. It applies only while no progress-bar event has
                        // arrived.
                        if ((currentDevice.DeviceId == device.deviceId || (!string.IsNullOrWhiteSpace(currentDevice.DeviceAddress) && currentDevice.DeviceAddress == device.deviceAddress)) && !UpdatesViewModel.IsProgressBarEventRecieved)
                        {
                            // Paired Wireless, WirelessDual or BTLEWireless headsets do not cancel
                            // here. They fall through to the list bookkeeping below.
                            if (!(((currentDevice.IfwAdapter == (int)EnumDeviceFramework.Wireless) || (currentDevice.IfwAdapter == (int)EnumDeviceFramework.WirelessDual) || (currentDevice.IfwAdapter == (int)EnumDeviceFramework.BTLEWireless))
                                && (currentDevice.DevicePath.Contains("Paired@") || currentDevice.DevicePath.Contains("MasterHSPaired@"))))
                            {
                                // BSPSeries devices still return early, so the lists are left
                                // untouched, but the updates page is not reset.
                                if (currentDevice.IfwAdapter != (int)EnumDeviceFramework.BSPSeries)
                                {
                                    CommonService.LogMsg("Device selected for update disconnected before starting update");
                                    UpdateViewModel.SetUpdatesPage();
                                }
                                return;
                            }
                        }
                        // The ids always differ in this branch. The address check below decides
                        // whether the disconnected device is a different device from the one being
                        // updated.
                        if (currentDevice.DeviceId != device.deviceId)
                        {
                            if (string.IsNullOrWhiteSpace(currentDevice.DeviceAddress) || currentDevice.DeviceAddress != device.deviceAddress)
                            {
                                // This index is taken from updateDevicesList before any list is
                                // trimmed. It is the reference point for shifting every
                                // DeviceIndex below, and -1 means no shift anywhere.
                                int deviceIndex = UpdatesViewModel.updateDevicesList.FindIndex(x => ((x.DeviceId == device.deviceId) || (!string.IsNullOrWhiteSpace(x.DeviceAddress) && x.DeviceAddress == device.deviceAddress)));
                                // The current device moves down one slot only when the
                                // disconnected device sat at or before it. For example,
                                // disconnecting index 1 while the current index is 3 makes the
                                // current index 2.
                                if (deviceIndex != -1 && deviceIndex <= currentDevice.DeviceIndex)
                                {
                                    // No shift happens when the current device is a paired
                                    // Wireless or WirelessDual headset and the disconnected one is
                                    // a non-paired Wireless or WirelessDual device.
                                    if (!(((currentDevice.IfwAdapter == (int)EnumDeviceFramework.Wireless) || (currentDevice.IfwAdapter == (int)EnumDeviceFramework.WirelessDual)) && (currentDevice.DevicePath.Contains("Paired@") || currentDevice.DevicePath.Contains("MasterHSPaired@")) && ((device.ifwAdapter == (int)EnumDeviceFramework.Wireless) || (device.ifwAdapter == (int)EnumDeviceFramework.WirelessDual)) && !device.devicePath.Contains("Paired@") && !device.devicePath.Contains("MasterHSPaired@")))
                                    {
                                        // A cloud update never lowers the index below 1, and a
                                        // local update never lowers it below 0. A cloud index of 1
                                        // stays 1.
                                        if (UpdatesViewModel.IsCloudUpdateStarted && UpdatesViewModel.currentDevice.DeviceIndex > 1)
                                        {
                                            UpdatesViewModel.currentDevice.DeviceIndex = (UpdatesViewModel.currentDevice.DeviceIndex - 1);
                                        }
                                        else if (UpdatesViewModel.IsLocalUpdateStarted && UpdatesViewModel.currentDevice.DeviceIndex > 0)
                                        {
                                            UpdatesViewModel.currentDevice.DeviceIndex = (UpdatesViewModel.currentDevice.DeviceIndex - 1);
                                        }
                                    }
                                }

                                List<UpdateInfo> localUpdateList = UpdatesViewModel.localUpdateDevicesList;
                                List<UpdateInfo> cloudUpdateList = UpdatesViewModel.cloudUpdateDevicesList;

                                if (localUpdateList != null && localUpdateList.Count > 0)
                                {
                                    // The same guard is used for all four lists. They are left
                                    // alone when both devices are Wireless or WirelessDual and the
                                    // disconnected path has no USBPaired@ marker.
                                    if (!(((currentDevice.IfwAdapter == (int)EnumDeviceFramework.Wireless) || (currentDevice.IfwAdapter == (int)EnumDeviceFramework.WirelessDual)) && ((device.ifwAdapter == (int)EnumDeviceFramework.Wireless) || (device.ifwAdapter == (int)EnumDeviceFramework.WirelessDual)) && !(device.devicePath.Contains("USBPaired@") || device.devicePath.Contains("Paired@USBPaired@"))))
                                    {
                                        // Removal must run before the shift, so the removed entry
                                        // is not renumbered. Remaining entries at or after
                                        // deviceIndex drop by one: with deviceIndex 2, entries 2,
                                        // 3 and 5 become 1, 2 and 4.
                                        localUpdateList.RemoveAll(x => x.DeviceId == device.deviceId || (!string.IsNullOrWhiteSpace(x.DeviceAddress) && x.DeviceAddress == device.deviceAddress));
                                        foreach (UpdateInfo updateinfo in localUpdateList)
                                        {
                                            // deviceIndex comes from updateDevicesList. This shift
                                            // is only consistent while DeviceIndex in every list
                                            // refers to positions in that list.
                                            if (deviceIndex != -1 && deviceIndex <= updateinfo.DeviceIndex)
                                            {
                                                updateinfo.DeviceIndex = updateinfo.DeviceIndex - 1;
                                            }
                                        }
                                    }
                                }
                                if (cloudUpdateList != null && cloudUpdateList.Count > 0)
                                {
                                    if (!(((currentDevice.IfwAdapter == (int)EnumDeviceFramework.Wireless) || (currentDevice.IfwAdapter == (int)EnumDeviceFramework.WirelessDual)) && ((device.ifwAdapter == (int)EnumDeviceFramework.Wireless) || (device.ifwAdapter == (int)EnumDeviceFramework.WirelessDual)) && !(device.devicePath.Contains("USBPaired@") || device.devicePath.Contains("Paired@USBPaired@"))))
                                    {
                                        cloudUpdateList.RemoveAll(x => x.DeviceId == device.deviceId || (!string.IsNullOrWhiteSpace(x.DeviceAddress) && x.DeviceAddress == device.deviceAddress));
                                        foreach (UpdateInfo updateinfo in cloudUpdateList)
                                        {
                                            if (deviceIndex != -1 && deviceIndex <= updateinfo.DeviceIndex)
                                            {
                                                updateinfo.DeviceIndex = updateinfo.DeviceIndex - 1;
                                            }
                                        }
                                    }
                                }
                                List<UpdateInfo> successList = UpdatesViewModel.successfullUpdateDevicesList;
                                List<UpdateInfo> failureList = UpdatesViewModel.failureUpdateDevicesList;

                                if (successList != null && successList.Count > 0)
                                {
                                    if (!(((currentDevice.IfwAdapter == (int)EnumDeviceFramework.Wireless) || (currentDevice.IfwAdapter == (int)EnumDeviceFramework.WirelessDual)) && ((device.ifwAdapter == (int)EnumDeviceFramework.Wireless) || (device.ifwAdapter == (int)EnumDeviceFramework.WirelessDual)) && !(device.devicePath.Contains("USBPaired@") || device.devicePath.Contains("Paired@USBPaired@"))))
                                    {
                                        successList.RemoveAll(x => x.DeviceId == device.deviceId || (!string.IsNullOrWhiteSpace(x.DeviceAddress) && x.DeviceAddress == device.deviceAddress));
                                        foreach (UpdateInfo updateinfo in successList)
                                        {
                                            if (deviceIndex != -1 && deviceIndex <= updateinfo.DeviceIndex)
                                            {
                                                updateinfo.DeviceIndex = updateinfo.DeviceIndex - 1;
                                            }
                                        }
                                    }
                                }
                                if (failureList != null && failureList.Count > 0)
                                {
                                    // Any path containing "Paired@USBPaired@" also contains
                                    // "USBPaired@", so this single check matches the two-marker
                                    // check used for the other lists.
                                    if (!(((currentDevice.IfwAdapter == (int)EnumDeviceFramework.Wireless) || (currentDevice.IfwAdapter == (int)EnumDeviceFramework.WirelessDual)) && ((device.ifwAdapter == (int)EnumDeviceFramework.Wireless) || (device.ifwAdapter == (int)EnumDeviceFramework.WirelessDual)) && !device.devicePath.Contains("USBPaired@")))
                                    {
                                        failureList.RemoveAll(x => x.DeviceId == device.deviceId || (!string.IsNullOrWhiteSpace(x.DeviceAddress) && x.DeviceAddress == device.deviceAddress));
                                        foreach (UpdateInfo updateinfo in failureList)
                                        {
                                            if (deviceIndex != -1 && deviceIndex <= updateinfo.DeviceIndex)
                                            {
                                                updateinfo.DeviceIndex = updateinfo.DeviceIndex - 1;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                CommonService.LogError("DisplayDisconnectedDevicesBallonPopup : " + e.Message + e.StackTrace);
            }
        }

        public void DisplayConnectedDevicesBallonPopup(DeviceInfo device)
        {
            try
            {
                UpdateInfo currentDevice = UpdatesViewModel.currentDevice;

                if (currentDevice != null)
                {
                    if (currentDevice.DeviceId == device.deviceId || (!string.IsNullOrWhiteSpace(currentDevice.DeviceAddress) && currentDevice.DeviceAddress == device.deviceAddress))
                    {
                        // When the update device reconnects, its adapter type is refreshed. Later
                        // Wireless and Paired checks then use the value it reconnected with.
                        UpdatesViewModel.currentDevice.IfwAdapter = device.ifwAdapter;
                    }
                    else if (currentDevice.DeviceId != device.deviceId)
                    {
                        if (string.IsNullOrWhiteSpace(currentDevice.DeviceAddress) || currentDevice.DeviceAddress != device.deviceAddress)
                        {
                            // A device that already updated successfully returns early when it
                            // reconnects.
                            if (UpdatesViewModel.successfullUpdateDevicesList != null && UpdatesViewModel.successfullUpdateDevicesList.Any(x => x.DeviceId == device.deviceId))
                            {
                                return;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                CommonService.LogError("DisplayDisconnectedDevicesBallonPopup : " + e.Message + e.StackTrace);
            }
        }

        /// <summary>
        /// Method to Close the existing open popup windows if open
        /// </summary>
        public void CloseExistingPopupWindows(DeviceInfo disconnectedDevice)
        {
            try
            {
                // Popups are found by Title text, so each window's Title must match these strings
                // exactly. If two windows share a title, the last one enumerated is the one
                // handled.
                WindowCollection windows = System.Windows.Application.Current.Windows;
                AlertWindow alertWindow = null;
                ConnectDeviceWindow connectDeviceWindow = null;
                DeviceUpdateFailedWindow deviceupdateFailedWindow = null;
                RemoveDeviceWindow removeDeviceWindow = null;
                foreach (Window window in windows)
                {
                    switch (window.Title)
                    {
                        case "AlertWindow":
                            alertWindow = ((AlertWindow)window);
                            break;
                        case "ConnectDeviceWindow":
                            connectDeviceWindow = (ConnectDeviceWindow)window;
                            break;
                        case "DeviceUpdateFailedWindow":
                            deviceupdateFailedWindow = (DeviceUpdateFailedWindow)window;
                            break;
                        case "RemoveDeviceWindow":
                            removeDeviceWindow = ((RemoveDeviceWindow)window);
                            break;
                    }
                }
                if (alertWindow != null)
                {
                    if (AlertWindow.devicesSelectedForUpdate != null && AlertWindow.devicesSelectedForUpdate.Count > 0)
                    {
                        // Removing the Device from the devices selected for update in a device is removed
                        AlertWindow.devicesSelectedForUpdate.RemoveAll(x => x.DeviceId == disconnectedDevice.deviceId);
                        // The alert closes only once no selected devices remain. The list is then
                        // set to null rather than left empty.
                        if (AlertWindow.devicesSelectedForUpdate.Count <= 0)
                        {
                            AlertWindow.devicesSelectedForUpdate = null;
                            CommonService.SetMainWindowNormalOpacity();
                            alertWindow.Close();
                        }
                    }
                    // This is a substring match. Any selected name containing the disconnected
                    // device's name closes the alert.
                    if (AlertWindow.SelectedDeviceName.Contains(disconnectedDevice.deviceName))
                    {
                        AlertWindow.SelectedDeviceName = string.Empty;
                        CommonService.SetMainWindowNormalOpacity();
                        alertWindow.Close();
                    }
                }
                if (connectDeviceWindow != null)
                {
                    if (ConnectDeviceWindow.SelectedDeviceName.Contains(disconnectedDevice.deviceName) && ConnectDeviceWindow.SelectedDeviceId.Contains(disconnectedDevice.deviceId))
                    {
                        ConnectDeviceWindow.SelectedDeviceName = string.Empty;
                        ConnectDeviceWindow.SelectedDeviceId = string.Empty;
                        CommonService.SetMainWindowNormalOpacity();
                        connectDeviceWindow.Close();
                        // For a BTD 800, the pending update is also cancelled and the progress
                        // bar's OK button re-enabled, so the update flow does not wait on a device
                        // that is gone.
                        if (disconnectedDevice.deviceName.Contains("BTD 800"))
                        {
                            UpdatesViewModel.isCancelClicked = true;
                            IChangeState();
                            UpdateViewModel.EnableOkButtonForProgressBar();
                        }
                    }
                }
                if (deviceupdateFailedWindow != null)
                {
                    if (UpdatesViewModel.currentDevice.DeviceId == disconnectedDevice.deviceId)
                    {
                        // Wireless and WirelessDual devices are removed from the device list
                        // before the updates page is rebuilt.
                        if ((disconnectedDevice.ifwAdapter == (int)EnumDeviceFramework.Wireless) || (disconnectedDevice.ifwAdapter == (int)EnumDeviceFramework.WirelessDual))
                        {
                            UpdateViewModel.RemoveDectHeadSetFromDeviceList(disconnectedDevice);
                        }
                        CommonService.SetMainWindowNormalOpacity();
                        deviceupdateFailedWindow.Close();
                        UpdateViewModel.SetUpdatesPage();
                    }
                }
                if (removeDeviceWindow != null)
                {
                    if (RemoveDeviceWindow.SelectedDeviceId == disconnectedDevice.deviceId)
                    {
                        removeDeviceWindow.Close();
                        RemoveDeviceWindow.SelectedDeviceId = string.Empty;
                        CommonService.SetMainWindowNormalOpacity();
                    }
                }
                // The release note window is checked on every disconnect, whatever other popups
                // are open.
                CommonService.CloseReleaseNoteWindow(disconnectedDevice.deviceName);
            }
            catch (Exception e)
            {
                CommonService.LogError("CloseExistingPopupWindows : " + e.Message + e.StackTrace);
            }
        }
        /// <summary>
        /// Method to get the details of Connected Devices interacting with HsLibrary
        /// </summary>
        /// <returns>the list of Connected Devices</returns>
        public List<DeviceInfo> GetConnectedDevices()
        {
            CommonService.LogMsg("GetConnectedDevices");
            List<DeviceInfo> deviceList = null;
            try
            {
                string result = string.Empty;
                // During exit the library is not called. The result stays empty and the method
                // returns null.
                if (!IsApplicationExit)
                {
                    CommonService.LogMsg("Calling IExposeDatatoUI");
                    result = IExposeDatatoUI();
                }
                if (!string.IsNullOrWhiteSpace(result))
                {
                    // With `as`, a JSON literal null or a non-list payload gives null instead of
                    // throwing. The caller then receives null.
                    deviceList = JsonConvert.DeserializeObject(result, typeof(List<DeviceInfo>)) as List<DeviceInfo>;

                    if (deviceList == null)
                    {
                        return null;
                    }
                    CommonService.LogMsg("Got data from IExposeDatatoUI Number of Devices: " + deviceList.Count);
                    foreach (DeviceInfo device in deviceList)
                    {
                        CommonService.LogMsg("DeviceInfo - DeviceName: " + device.deviceName + " Display Name: " + device.displayName
                            + " DeviceId: " + device.deviceId + " Current Version: " + device.firmwareVersion + " New Version: " + device.deviceNewFwVersion + " IsDefault: " + device.isDefault
                            + " UpdateAvailable: " + device.updateAvailable + " IsUsb: " + device.iIsUsb + " DevicePath: " + device.devicePath + " IfwAdapter: " + device.ifwAdapter
                            + " ReleaseNotesPath: " + device.releaseNotesPath + " Configs : " + device.configs + " DeviceAddress: " + device.deviceAddress + " ShowInCCSettings: " + device.showInCCSettings +
                            " DualSoftphoneSupport: " + device.dualSoftphoneSupport + " BaseDeviceId: " + device.baseDeviceId + "Currentmode:" + device.currentmode);
                    }
                }
            }
            catch (Exception e)
            {
                CommonService.LogError("GetConnectedDevices : " + e.Message + e.StackTrace);
            }
            // This is null when exiting, when the result is empty or when deserialization throws.
            // Callers must handle null.
            return deviceList;
        }


        /// <summary>
        /// Method to get the details of Connected SoftPhone devices interacting with HsLibrary
        /// </summary>
        /// <param></param>
        /// <returns>List of softphone applications</returns>
        public SoftPhoneSettings GetConnectedSoftPhones()
        {
            SoftPhoneSettings spsettings = null;

            try
            {
                string result = string.Empty;
                if (!IsApplicationExit)
                {
                    CommonService.LogMsg("Calling IExposeSPDatatoUI");
                    result = IExposeCCSettingstoUI();
                }

                if (!string.IsNullOrWhiteSpace(result))
                {
                    spsettings = JsonConvert.DeserializeObject(result, typeof(SoftPhoneSettings)) as SoftPhoneSettings;
                }
                // Both an empty result and a null deserialization give null. Once assigned,
                // spsettings is returned even if the logging below throws.
                if (spsettings == null)
                {
                    return null;
                }

                CommonService.LogMsg("Got data from IExposeSPDatatoUI");

                // FirstOrDefault yields false for a missing feature, so Disable CC and PauseMedia
                // log "False" and Default SP logs an empty value. A null CCConfigs throws into the
                // catch, but spsettings is still returned.
                CommonService.LogMsg("SoftPhoneSettingInfo - Default SP: " + spsettings.CCConfigs.Where(s => s.FeatureName == SP_FeatureName.Default_Softphone_HSUP.ToString()).Select(s => s.FeatureValue).FirstOrDefault() +
                    " Disable CC: " + spsettings.CCConfigs.Where(s1 => s1.FeatureName == SP_FeatureName.Disable_Call_Control_HSUP.ToString()).Select(s1 => s1.FeatureValue.Equals(SP_DisableCC.Disable_Call_Control_Enabled_HSUP.ToString())).FirstOrDefault().ToString() +
                    " PauseMedia: " + spsettings.CCConfigs.Where(s2 => s2.FeatureName == SP_FeatureName.Pause_Media_HSUP.ToString()).Select(s2 => s2.FeatureValue.Equals(SP_PauseMedia.Pause_Media_Enabled_HSUP.ToString())).FirstOrDefault().ToString());
                if (spsettings.SPDetails != null)
                {
                    CommonService.LogMsg("SoftPhoneList Count: " + spsettings.SPDetails.Count);
                    foreach (SoftPhone softphone in spsettings.SPDetails)
                    {
                        CommonService.LogMsg("SoftPhoneInfo - SoftPhone Name: " + softphone.SPName);
                    }
                }
            }

            catch (Exception e)
            {
                CommonService.LogError("GetConnectedSoftPhones : " + e.Message + e.StackTrace);
            }

            return spsettings;
        }

        #endregion

        #region Initialize the Application

        /// <summary>
        /// Method to set the callback for the Agent Thread
        /// </summary>
        public void SetWndProc()
        {
            try
            {
                // The delegates are created only once, so repeated calls register the same
                // instances. HandleExitApplication clears them.
                if (callback == null)
                {
                    callback = CallbackUI;
                }
                if (callbackNew == null)
                {
                    callbackNew = NewCallbackUI;
                }

                #region Methods to be execute only once

                // Order matters here. The UI callback and the agent thread are registered before
                // device checks and agent initialization, so events raised during start-up reach
                // the UI.
                if (!IsApplicationExit)
                {
                    //Sets call back from hsLibrary to Process callbacks on UI. This method must be invoked to ensure get callback events.
                    ISetUICallBack(callback);
                    IStartAgentThread(callbackNew);
                    CommonService.LogMsg("SetRequirements Started");
                    SetRequirements();
                    CheckConnectedDevices();
                    CommonService.LogMsg("InitializeAgent Started");
                    //Initialize the SDK
                    IInitializeAgentAsync();
                    CommonService.LogMsg("SetRequirements Ended");
                }
                #endregion

                #region CodeToFindWhetherTheAppShouldLaunchInMaximizedMode
                // A non-silent first launch shows the window and then sets the launch flag to
                // false. Every later start opens hidden in the tray.
                if (FirstTimeLaunch())
                {
                    MainWindow.Show();
                    SetAgentLaunchFile();
                    TrayIconDoubleClickEvent();
                }
                else
                {
                    MainWindow.Visibility = System.Windows.Visibility.Hidden;
                    MainWindow.ShowInTaskbar = false;
                    TrayIconDoubleClickEvent();
                }
                #endregion
            }
            catch (Exception e)
            {
                CommonService.LogError("SetWndProc : " + e.Message + e.StackTrace);
            }
        }

        private void SetAgentLaunchFile()
        {
            try
            {
                // AgentLaunch.txt is per-user and lives under local app data. AgentLaunchMode.txt
                // is read from common app data.
                string AgentLaunchFilename = Path.Combine(localAppDataFolderPath + "\\PELLABEX\\PELLABEX Connect\\Config\\", "AgentLaunch.txt");
                StreamReader sr = new StreamReader(AgentLaunchFilename);
                var text = sr.ReadToEnd();
                var lowerCaseText = text.ToLower();
                sr.Close();

                var json = JObject.Parse(lowerCaseText);
                // This is the value of the first JSON property. Only that property is treated as
                // the launch flag.
                var jsonproperty = json.First.Last;
                var val = jsonproperty.ToString().ToLower();
                // Every occurrence of the value text in the whole file is replaced, and the file
                // is written back lowercased. {"X": true} becomes {"x": false}. A missing file
                // throws, and the error is logged.
                text = text.ToLower().Replace(val, "false");
                File.WriteAllText(AgentLaunchFilename, text);
            }
            catch (Exception e)
            {
                CommonService.LogError("SetAgentLaunchFile : " + e.Message + e.StackTrace);
            }
        }

        /// <summary>
        /// This returns true only when the mode file exists without "silent" (any case),
        /// AgentLaunch.txt exists, and its first property converts to true. Every other case,
        /// including a failed parse, returns false.
        /// </summary>
        private bool FirstTimeLaunch()
        {
            bool flag = false;
            try
            {
                string AgentLaunchModeFile = Path.Combine(commonAppDataFolderPath + "\\PELLABEX\\PELLABEX Connect\\Config\\", "AgentLaunchMode.txt");
                string AgentLaunchFile = Path.Combine(localAppDataFolderPath + "\\PELLABEX\\PELLABEX Connect\\Config\\", "AgentLaunch.txt");
                if (File.Exists(AgentLaunchModeFile))
                {
                    StreamReader srMode = new StreamReader(AgentLaunchModeFile);
                    var readContentMode = srMode.ReadToEnd();
                    if (readContentMode.ToLower().Contains("silent"))
                    {
                        flag = false;
                    }
                    else if (File.Exists(AgentLaunchFile))
                    {
                        StreamReader sr = new StreamReader(AgentLaunchFile);
                        var readContent = sr.ReadToEnd();
                        var lowerCaseText = readContent.ToLower();
                        var jsonLaunch = JObject.Parse(lowerCaseText);
                        var jsonpropertylaunch = jsonLaunch.First.Last;
                        // Convert.ToBoolean accepts only "true" or "false" here. Any other text
                        // throws, is logged, and leaves the result false.
                        bool result = Convert.ToBoolean((jsonpropertylaunch.ToString()));
                        if (result)
                        {
                            flag = true;
                        }
                        else
                        {
                            flag = false;
                        }
                        sr.Close();
                    }
                    else
                    {
                        CommonService.IUILog("AgentLaunch File Not Found");
                    }
                    srMode.Close();
                }
                else
                {
                    CommonService.IUILog("Launch Mode File Not Found --- hence setting Launch mode as Silent");
                    flag = false;
                }
            }
            catch (Exception e)
            {
                CommonService.LogError("FirstTimeLaunch : " + e.Message + e.StackTrace);
            }
            return flag;
        }

        #endregion


        #region UpdatePage Option events to update Device

        /// <summary>
        /// Method to Update the selected Device through cloud
        /// </summary>
        /// <param name="deviceId">DeviceId of the updating device</param>
        /// <param name="upgradeMode">Determines either Normal[1] or Force[0] update</param>
        public void StartCloudUpdate(string deviceId, string deviceAddress, string upgradeMode)
        {
            try
            {
                if (!IsApplicationExit)
                {
                    CommonService.LogMsg("CloudUpdate Started for DeviceId: " + deviceId + " Mode: " + upgradeMode);
                    // UpdatesViewModel.currentDevice must be set before calling. The UI is locked
                    // before the async update starts, so no second update can be launched
                    // meanwhile.
                    UpdatesViewModel.currentDevice.IsButtonEnabled = false;
                    UpdatesViewModel.IsCloudUpdateStarted = true;
                    UpdateViewModel.DisableUpdateButtonOfAllDevices();
                    UpdateViewModel.DisableOtherControlDuringUpdate();
                    UpdateViewModel.IsCloudUpdateAllButtonEnabled = false;
                    // The auto-update flag is consumed by a single call. It is reset right after
                    // being passed as true.
                    if (UpdatesViewModel.isAutoUpdate == true)
                    {
                        IDeviceUpdateAsync(string.Empty, deviceId, deviceAddress, upgradeMode, true);
                        UpdatesViewModel.isAutoUpdate = false;
                    }
                    else
                    {
                        IDeviceUpdateAsync(string.Empty, deviceId, deviceAddress, upgradeMode, false);
                    }
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("StartCloudUpdate : " + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
		/// Method to Update the Device Recovery through cloud
		/// </summary>
		/// <param name="deviceUpdateFilePath">the recovery file path</param>
		/// <param name="deviceName">Name of the updating device</param>
		/// <param name="upgradeMode">Determines either Normal[1] or Force[0] update</param>
		public void StartCloudRecoveryForDevice(string deviceUpdateFilePath, string deviceName, string upgradeMode)
        {
            try
            {
                if (!IsApplicationExit)
                {
                    CommonService.LogMsg("CloudRecovery Started for Device: " + deviceName + " Mode: " + upgradeMode);
                    UpdatesViewModel.currentDevice.IsButtonEnabled = false;
                    UpdatesViewModel.IsCloudUpdateStarted = true;
                    UpdateViewModel.DisableUpdateButtonOfAllDevices();
                    UpdateViewModel.DisableOtherControlDuringUpdate();
                    UpdateViewModel.IsCloudUpdateAllButtonEnabled = false;
                    // Recovery identifies the device by name and file path, not by id or address.
                    IRecoverDeviceAsync(deviceUpdateFilePath, deviceName, upgradeMode);
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("StartCloudRecoveryForDevice : " + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Method to Update the selected Device from Local Path
        /// </summary>
        /// <param name="filePath">the local file path.</param>
        /// <param name="deviceId">DeviceId of the updating device</param>
        /// <param name="upgradeMode">Determines either Normal[1] or Force[0] update</param>
        public void StartLocalUpdate(string filePath, string deviceId, string deviceAddress, string upgradeMode)
        {
            try
            {
                if (!IsApplicationExit)
                {
                    CommonService.LogMsg("LocalUpdate Started for DeviceId: " + deviceId + " Mode: " + upgradeMode);
                    // A local update locks the Browse and Remove buttons instead of the current
                    // device's button.
                    UpdatesViewModel.IsLocalUpdateStarted = true;
                    UpdateViewModel.DisableBrowseButtonForAllDevices();
                    UpdateViewModel.DisableRemoveButtonForDevicesInUpdate();
                    UpdateViewModel.DisableOtherControlDuringUpdate();
                    UpdateViewModel.IsLocalUpdateAllButtonEnabled = false;
                    IDeviceUpdateAsync(filePath, deviceId, deviceAddress, upgradeMode, false);
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("StartLocalUpdate : " + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Method to Update the Device Recovery from Local Path
        /// </summary>
        /// <param name="deviceUpdateFilePath">the recovery file path</param>
		/// <param name="deviceName">Name of the updating device</param>
		/// <param name="upgradeMode">Determines either Normal[1] or Force[0] update</param>
		public void StartLocalDeviceRecovery(string deviceUpdateFilePath, string deviceName, string upgradeMode)
        {
            try
            {
                if (!IsApplicationExit)
                {
                    CommonService.LogMsg("LocalDeviceRecovery Started for Device: " + deviceName + " Mode: " + upgradeMode);
                    UpdatesViewModel.IsLocalUpdateStarted = true;
                    UpdateViewModel.DisableBrowseButtonForAllDevices();
                    UpdateViewModel.DisableRemoveButtonForDevicesInUpdate();
                    UpdateViewModel.DisableOtherControlDuringUpdate();
                    UpdateViewModel.IsLocalUpdateAllButtonEnabled = false;
                    IRecoverDeviceAsync(deviceUpdateFilePath, deviceName, upgradeMode);
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("StartLocalUpdate : " + ex.Message + ex.StackTrace);
            }
        }

        #endregion

        #region TrayIcon methods

        /// <summary>
        /// Method to Show Ball Pop up
        /// </summary>
        /// <param name="ballonPopupText">Text that has to be displayed in Ball Pop up</param>
        public void ShowBallonPopUp(string ballonPopupText)
        {
            try
            {
                ni.BalloonTipText = ballonPopupText;
                if (CommonService.IsWindows10())
                {
                    // On Windows 10, title, text and icon are passed explicitly. Other versions
                    // show the tip with the properties already set on the icon.
                    ni.ShowBalloonTip(1, ni.BalloonTipTitle, ni.BalloonTipText, ToolTipIcon.Info);
                }
                else
                {
                    ni.ShowBalloonTip(1);
                }
                // This blocks the calling thread for one second after each balloon.
                // DisplayBallonPopup shows the same tip without waiting.
                Thread.Sleep(1000);
            }
            catch (Exception e)
            {
                CommonService.LogError("ShowBallonPopUp : " + e.Message + e.StackTrace);
            }
        }

        /// <summary>
        /// Method to display a Ball pop up
        /// </summary>
        /// <param name="ballonPopupMsg">Text that has to be displayed in Ball Pop up</param>
        public void DisplayBallonPopup(string ballonPopupMsg)
        {
            try
            {
                ni.BalloonTipText = ballonPopupMsg;
                if (CommonService.IsWindows10())
                {
                    ni.ShowBalloonTip(1, ni.BalloonTipTitle, ni.BalloonTipText, ToolTipIcon.Info);
                }
                else
                {
                    ni.ShowBalloonTip(1);
                }
            }
            catch (Exception e)
            {
                CommonService.LogError("DisplayBallonPopup : " + e.Message + e.StackTrace);
            }
        }

        /// <summary>
        /// Method to close all the popup windows if the exit Application event is received
        /// </summary>       
        private void HandleExitApplication()
        {
            try
            {
                // The exit flag is set first, so the guarded methods stop calling into the library
                // during shutdown.
                IsApplicationExit = true;
                // The icon is cleared before Dispose so the tray entry disappears.
                ni.Icon = null;
                ni.Dispose();
                callback = null;
                callbackNew = null;
                OptionsMenuViewModel.CloseLogFile();
                OptionsMenuViewModel.CloseGuideFile();
                CloseBackgroundWindow();
                System.Windows.Application.Current.Shutdown();
            }
            catch (Exception e)
            {
                CommonService.LogError("HandleExitApplication : " + e.Message + e.StackTrace);
                DisplayBallonPopup(Properties.Resources.ApplicationCrashed);
            }
        }
        /// <summary>
        /// Method to Close the BackGround Window opened 
        /// </summary>
        private void CloseBackgroundWindow()
        {
            try
            {
                Process[] pName = Process.GetProcesses();
                foreach (Process p in pName)
                {
                    // This matches every process on the machine whose main window title contains
                    // "BackgroundWindow". The first Kill that throws ends the loop.
                    if (p.MainWindowTitle.Contains("BackgroundWindow"))
                    {
                        p.Kill();
                    }
                }
            }
            catch (Exception e)
            {
                CommonService.LogError("CloseBackgroundWindow : " + e.Message + e.StackTrace);
            }
        }
        #endregion
    }
}
