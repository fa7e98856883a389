/*
 * Builds the update and recovery lists and starts device, recovery and agent updates for the
 * updates page. GetProductsFromDeviceInfoConfigFile reads the product list from a JSON config
 * file, and GetRecoveryDeviceListForUpdate turns it into sorted entries for recovery mode.
 * UpdateDevice_Click turns a clicked entry into a list that holds the paired base or headset as
 * well, and hands it to UpdateAllDevices. LocalUpdateDevice and CloudUpdate record the device
 * being updated and its DECT or USB partner in shared fields (currentDevice, dectBaseDevice,
 * dectHeadSetDevice, modiBaseDevice, modiHeadsetDevice) with their list indexes. They then call
 * the main window view model to start a local update, cloud update or recovery. An entry whose
 * name contains "HeadSetup" instead goes to UpdateAgent, which runs a new installer with elevation
 * and gives it up to a minute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using HeadSetupProUI.Model;
using HeadSetupProUI.View;
using HeadSetupProUI.PopupWindows;
using HeadSetupProUI.Properties;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
using HeadSetupProUI;
using System.Net.NetworkInformation;
using System.Diagnostics;
using Newtonsoft.Json;
using System.Runtime.InteropServices;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows;

namespace HeadSetupProUI.ViewModel
{
    public partial class UpdatesViewModel : ViewModelBase
    {
        #region DeviceRecovery

        /// <summary>
        /// This method reads the product names and connected device list, and constructs DeviceRecovery class objects 
        /// and prepares a list of devices which will be displayed on the recovery mode.
        /// and this list considers only productName and Image properties.
        /// </summary>
        public List<DeviceRecovery> GetRecoveryDeviceListForUpdate(List<DeviceInfoConfig> _productList)
        {
            // Declared outside the loop and reassigned for each product, so every product gets its
            // own DeviceRecovery object.
            DeviceRecovery _deviceRecovery = null;

            string imagePath = string.Empty;

            // The field list is created only on the first call, and later calls append to the same
            // list. The returned value is a new sorted copy, not the field itself.
            if (_recoveryDeviceList == null)
            {
                _recoveryDeviceList = new List<DeviceRecovery>();
            }

            foreach (var item in _productList)
            {
                _deviceRecovery = new DeviceRecovery();
                // The image file name uses the raw USB_userfriendly_Name, underscores included.
                // The displayed ProductName on the next line has trailing spaces trimmed and
                // underscores turned into spaces.
                imagePath = commonAppDataFolderPath + @"\PELLABEX\PELLABEX Connect\Images\UpdatesImages\" + item.USB_userfriendly_Name + ".png";
                _deviceRecovery.ProductName = item.USB_userfriendly_Name.TrimEnd().Replace('_', ' ');
                _deviceRecovery.DisplayName = item.DisplayName;

                // checks whether image exists or not and decides destination image path or default image path using 'DecideImagePath' method.
                _deviceRecovery.ProductImage = CommonService.DecideImagePath(_deviceRecovery.ProductName, imagePath);
                // Automation IDs are built from the raw product name, e.g. "X_Y" gives
                // "RecoveryAutoID_X_Y" and "RecoveryRadioBtnAutoID_X_Y".
                _deviceRecovery.DeviceRecoveryAutoID = "RecoveryAutoID_" + item.USB_userfriendly_Name;
                _deviceRecovery.DeviceRecoveryRadioBtnAutoID = "RecoveryRadioBtnAutoID_" + item.USB_userfriendly_Name;
                // Compares against the converted name, so a config entry named
                // "Device_upgrade_mode" is also left out of the recovery list.
                if (!_deviceRecovery.ProductName.Equals("Device upgrade mode"))
                {
                    _recoveryDeviceList.Add(_deviceRecovery);
                }
            }

            // Ascending order filter based on device Name
            return _recoveryDeviceList.OrderBy(x => x.ProductName).ToList();
        }

        /// <summary>
        /// This method reads DeviceInfoConfig file and prepare product list
        /// </summary>
        public List<DeviceInfoConfig> GetProductsFromDeviceInfoConfigFile()
        {
            List<DeviceInfoConfig> _deviceInfoFromConfigFile = null;
            try
            {
                CommonService.LogMsg("Reading Products From DeviceInfoConfig File");

                string json = string.Empty;

                // If the Config folder is missing, the path is not extended with the file name.
                // File.Exists then gets a folder path and returns false, so no file is read.
                string deviceInfoConfigFileLocation = System.IO.Path.Combine(commonAppDataFolderPath, "PELLABEX", "PELLABEX Connect", "Config");
                if (Directory.Exists(deviceInfoConfigFileLocation))
                {
                    deviceInfoConfigFileLocation = System.IO.Path.Combine(deviceInfoConfigFileLocation, "DeviceInfoConfig.txt");
                }

                if (System.IO.File.Exists(deviceInfoConfigFileLocation) && deviceInfoConfigFileLocation != null)
                {
                    using (StreamReader sr = new StreamReader(deviceInfoConfigFileLocation, Encoding.UTF8))
                    {
                        json = sr.ReadToEnd().TrimEnd();
                    }
                }

                // Any read or parse exception is caught below, and the method then returns null.
                // Callers must handle a null list.
                _deviceInfoFromConfigFile = Newtonsoft.Json.JsonConvert.DeserializeObject<List<DeviceInfoConfig>>(json);

            }
            catch (Exception exc)
            {
                CommonService.LogError("GetProductsFromDeviceInfoConfigFile: " + exc.Message + exc.StackTrace);
            }
            return _deviceInfoFromConfigFile;
        }

        private void recoveryDeviceWindow_Closing(object sender, CancelEventArgs e)
        {
            // Drops the reference when the recovery window closes, so the field no longer points
            // to a closed window.
            recoveryDeviceWindow = null;
        }

        #endregion

        #region Button Actions

        /// <summary>
        /// Action to be taken on clicking Update Device button
        /// </summary>
        /// <param name="obj"></param>
        public void UpdateDevice_Click(object obj)
        {
            try
            {
                // Refuses the update when more than one connected entry is in recovery mode, and
                // shows the multiple-device message instead.
                if (UpdateDevices.ToList().Where(x => x.IsRecoveryDevice).ToList().Count > 1)
                {
                    ViewModelBase.MainWindowViewModel.ShowDeviceRecoveryMessageWindow(true, (int)MsgConstants.BATTERYLOW_MULTIPLEDEVCONNECTED);
                    return;
                }

                // The same rule for Modi mode: two or more entries in Modi mode block the update.
                if (UpdateDevices.ToList().Where(x => x.Currentmode == (int)DeviceMode.Modi).ToList().Count > 1)
                { 
                    ViewModelBase.MainWindowViewModel.ShowModiRecoveryMessageWindow(true, (int)MsgConstants.MODIMULTIPLEDEVCONNECTED);
                    return;
                }

                UpdateInfo selectedDevice = (UpdateInfo)obj;
                // Works on a copy of UpdateDevices, so the RemoveAll, Add and Insert calls below
                // change only the list passed to UpdateAllDevices.
                List<UpdateInfo> updateDevicesListRef = UpdateDevices.ToList();


                // SpDevices holds names with underscores, so the display name's spaces are turned
                // back into underscores before the lookup.
                if (selectedDevice.IfwAdapter == (int)IFWADAPTER.IFWAdapterBluetooth && SpDevices.Contains(selectedDevice.ProductName.Replace(' ', '_')))
                {
                    // A Bluetooth device with no real ID shows as "0-0-0-0" or empty. When two or
                    // more such entries exist they can't be told apart, so the user is asked to
                    // remove one.
                    if (updateDevicesListRef.Where(x => x.IfwAdapter == (int)IFWADAPTER.IFWAdapterBluetooth && (x.DeviceId == "0-0-0-0" || string.IsNullOrEmpty(x.DeviceId))).Count() > 1)
                    {
                        ShowRemoveDeviceMessage(Resources.RemoveSPDeviceMessage);
                        return;
                    }
                }

                //headset 
                if (selectedDevice.IfwAdapter == (int)IFWADAPTER.IFWAdapterDECT && selectedDevice.DevicePath.Contains("Paired@"))
                {
                    // A DECT headset path is "Paired@" plus its base's path. Removing the prefix
                    // finds the base, and the selection moves to the base when it is listed.
                    string baseDevicePath = selectedDevice.DevicePath.Replace("Paired@", "").TrimEnd();
                    UpdateInfo baseDevice = updateDevicesListRef.FirstOrDefault(x => x.DevicePath == baseDevicePath);
                    if (baseDevice != null)
                        selectedDevice = baseDevice;
                }
                //usb device
                if (selectedDevice.IfwAdapter == (int)IFWADAPTER.IFWAdapterUSB &&
                    !selectedDevice.DevicePath.Contains("MasterHSPaired@") &&
                    !selectedDevice.DevicePath.Contains("USBPaired@") &&
                    !selectedDevice.DevicePath.Contains("Paired@USBPaired@"))
                {

                    // For a plain USB base, the headset paired to it has the path
                    // "MasterHSPaired@" plus the base's path. If that headset is listed, it
                    // becomes the selection.
                    string headsetDevicePath = "MasterHSPaired@" + selectedDevice.DevicePath;

                    UpdateInfo headsetDevice = updateDevicesListRef.FirstOrDefault(x => x.DevicePath == headsetDevicePath);
                    if (headsetDevice != null)
                        selectedDevice = headsetDevice;
                }

                // Keeps only entries that share the selected device's DeviceId. The partner device
                // is added back by the steps below.
                updateDevicesListRef.RemoveAll(w => w.DeviceId != selectedDevice.DeviceId);

                if (selectedDevice.IfwAdapter == (int)IFWADAPTER.IFWAdapterDECT)
                {
                    // Searches the full UpdateDevices, not the trimmed copy, for the first enabled
                    // DECT headset, and appends it after the base.
                    UpdateInfo headsetDevice = UpdateDevices.FirstOrDefault(x => x.IfwAdapter == (int)IFWADAPTER.IFWAdapterDECT &&
                        x.IsButtonEnabled && x.DevicePath.Contains("Paired@"));
                    if (headsetDevice != null)
                        updateDevicesListRef.Add(headsetDevice);
                }

                // Example: the user clicks USB base "P" and headset "MasterHSPaired@P" is listed.
                // The selection became the headset above. Here basePath is "P", the base is found
                // and put at index 0, so the list becomes base, then headset.
                if (selectedDevice.IfwAdapter == (int)IFWADAPTER.IFWAdapterUSB && !selectedDevice.DevicePath.Contains("USBPaired@") &&
                    !selectedDevice.DevicePath.Contains("Paired@USBPaired@"))
                {
                    string basePath = selectedDevice.DevicePath.Replace("MasterHSPaired@", "");
                    UpdateInfo baseDevice = UpdateDevices.FirstOrDefault(x => x.IfwAdapter == (int)IFWADAPTER.IFWAdapterUSB
                    && x.IsButtonEnabled && (x.DeviceId == selectedDevice.DeviceId || x.DeviceId == selectedDevice.BaseDeviceId
                    || x.DevicePath == basePath));
                    if (baseDevice != null)
                        updateDevicesListRef.Insert(0, baseDevice);
                }

                // Distinct drops an entry that was added twice, e.g. when the base search above
                // matched the selected device itself by DeviceId.
                UpdateAllDevices(updateDevicesListRef.Distinct().ToList());
            }
            catch (Exception ex)
            {
                CommonService.LogError("UpdateDevice_Click : " + ex.Message + ex.StackTrace);
            }
        }


        /// <summary>
        /// This method updates the given device to newest SW/FW versions from a local update file
        /// </summary>
        private void LocalUpdateDevice(UpdateInfo updateDevice)
        {
            try
            {
                CommonService.LogMsg("LocalUpdateDevice : " + updateDevice.ProductName + "DeviceId: " + updateDevice.DeviceId +
                    "path: " + updateDevice.UpdateFilePath);

                string path = updateDevice.UpdateFilePath;

                if (File.Exists(path))
                {
                    // The mode string "local" is stored in a shared field together with
                    // currentDevice, so later code sees which device and mode the running update
                    // belongs to.
                    currentDeviceUpdateMode = "local";
                    currentDevice = updateDevice;
                    string deviceId = currentDevice.DeviceId;
                    string deviceAddress = currentDevice.DeviceAddress;
                    // The index is the device's position in updateDevicesList, found by DeviceId.
                    // FindIndex gives -1 if the device is not in that list.
                    currentDevice.DeviceIndex = updateDevicesList.FindIndex(x => x.DeviceId == currentDevice.DeviceId);


                    // A DECT device without "Paired@" in its path is a base. Its first listed DECT
                    // headset is recorded with its index, and the base's own ID and address are
                    // still used.
                    if (currentDevice.IfwAdapter == (int)IFWADAPTER.IFWAdapterDECT && !currentDevice.DevicePath.Contains("Paired@"))
                    {
                        //if the selected device is Adapter and is also headset available 
                        dectHeadSetDevice = updateDevicesList.FirstOrDefault(x => x.IfwAdapter == (int)IFWADAPTER.IFWAdapterDECT
                            && x.DevicePath.Contains("Paired@"));
                        if (dectHeadSetDevice != null)
                            dectHeadSetDevice.DeviceIndex = updateDevicesList.FindIndex(x => x.DeviceId == dectHeadSetDevice.DeviceId);


                    }

                    // For a DECT headset, the update is sent with the base's ID and address when
                    // the base is found. The headset itself is not targeted directly.
                    if (currentDevice.IfwAdapter == (int)IFWADAPTER.IFWAdapterDECT && currentDevice.DevicePath.Contains("Paired@"))
                    {
                        //if the selected device is Headset and is also base available 
                        string baseDevicePath = currentDevice.DevicePath.Replace("Paired@", "");
                        dectBaseDevice = updateDevicesList.FirstOrDefault(x => x.DevicePath == baseDevicePath);
                        if (dectBaseDevice != null)
                        {
                            dectBaseDevice.DeviceIndex = updateDevicesList.FindIndex(x => x.DeviceId == dectBaseDevice.DeviceId);

                            deviceId = dectBaseDevice.DeviceId;
                            deviceAddress = dectBaseDevice.DeviceAddress;
                        }
                    }

                    // USB updates
                    if (currentDevice.IfwAdapter == (int)IFWADAPTER.IFWAdapterUSB && !currentDevice.DevicePath.Contains("MasterHSPaired@") &&
                    !currentDevice.DevicePath.Contains("USBPaired@") && !currentDevice.DevicePath.Contains("Paired@USBPaired@"))
                    {
                        // Plain USB base: the first USB entry with a "MasterHSPaired@" path is
                        // recorded as its headset.
                        modiHeadsetDevice = updateDevicesList.FirstOrDefault(x => x.IfwAdapter == (int)IFWADAPTER.IFWAdapterUSB
                            && x.DevicePath.Contains("MasterHSPaired@"));
                        if (modiHeadsetDevice != null)
                            modiHeadsetDevice.DeviceIndex = updateDevicesList.FindIndex(x => x.DeviceId == modiHeadsetDevice.DeviceId);
                    }

                    // checking if selected device is Headset while updating
                    if (currentDevice.IfwAdapter == (int)IFWADAPTER.IFWAdapterUSB && currentDevice.DevicePath.Contains("MasterHSPaired@"))
                    {
                        //if the selected device is Headset and is also base available 
                        string baseDevicePath = currentDevice.DevicePath.Replace("MasterHSPaired@", "");
                        // USB headset: the base is found by removing the prefix from the path.
                        // Unlike DECT, deviceId and deviceAddress stay those of the headset.
                        modiBaseDevice = updateDevicesList.FirstOrDefault(x => x.DevicePath == baseDevicePath);
                        if (modiBaseDevice != null)
                            modiBaseDevice.DeviceIndex = updateDevicesList.FindIndex(x => x.DeviceId == modiBaseDevice.DeviceId);
                    }

                    IsLocalUpdateButtonSelected = true;
                    if (currentDevice.IsRecoveryDevice)
                    {
                        // currentDevice is a recovery device here, so this removes every recovery
                        // entry from localUpdateDevicesList, not just this one.
                        localUpdateDevicesList.RemoveAll(x => x.IsRecoveryDevice == currentDevice.IsRecoveryDevice);

                        mainWindowViewModel.StartLocalDeviceRecovery(path, string.Empty,currentDeviceUpdateMode);
                    }
                    else
                    { 
                         localUpdateDevicesList.RemoveAll(w => w.DeviceId == currentDevice.DeviceId);
                         // Removes the device from the pending local list by DeviceId, then starts
                         // the update with the ID and address chosen above.
                         mainWindowViewModel.StartLocalUpdate(path, deviceId, deviceAddress, currentDeviceUpdateMode);
                    }
                }
                else
                {
                    CommonService.LogMsg("LocalUpdateDevice : Update file is not available");
                    mainWindowViewModel.ShowBallonPopUp(Resources.UpdateFileNotAvailable);
                    // With no update file, the user is told and the updates page is set up again.
                    // No shared state is changed in this case.
                    SetUpdatesPage();
                }
            }

            catch (Exception exp)
            {
                CommonService.LogError("LocalUpdateDevice : " + exp.Message + exp.StackTrace);
            }
        }

        /// <summary>
        /// This method updates the given device to newest SW/FW versions from the cloud
        /// </summary>
        public void CloudUpdate(UpdateInfo updateDevice)
        {
            try
            {
                CommonService.LogMsg("CloudUpdate");

                // Switches to normal mode first when it is hidden. This happens before the null
                // check, so it runs even when no device is given.
                if (IsNormalModeVisible == Visibility.Collapsed)
                {
                    ViewModelBase.OptionsMenuViewModel.Normal_Click(new object());
                }

                if (updateDevice == null)
                {
                    CommonService.LogMsg("CloudUpdate- Device information is not available");
                    SetUpdatesPage();
                    return;
                }

                //US8707 cloud update bundle agent and device updates
                if (updateDevice.ProductName.Contains("HeadSetup"))
                {
                    if (PostponeUpdateWindow.IsForceUpdateStarted)
                    {
                        agentForceUpdate = null;
                    }

                    UpdateAgent();
                    return;
                }

                // Only a DECT base is recorded as dectBaseDevice here. The first listed DECT
                // headset is recorded as its partner, both with their indexes in
                // updateDevicesList.
                if (updateDevice.IfwAdapter == (int)IFWADAPTER.IFWAdapterDECT && !updateDevice.DevicePath.Contains("Paired@"))
                {
                    dectBaseDevice = updateDevice;
                    if (dectBaseDevice != null)
                        dectBaseDevice.DeviceIndex = updateDevicesList.FindIndex(x => x.DeviceId == dectBaseDevice.DeviceId);

                    dectHeadSetDevice = updateDevicesList.FirstOrDefault(x => x.IfwAdapter == (int)IFWADAPTER.IFWAdapterDECT
                        && x.DevicePath.Contains("Paired@"));
                    if (dectHeadSetDevice != null)
                        dectHeadSetDevice.DeviceIndex = updateDevicesList.FindIndex(x => x.DeviceId == dectHeadSetDevice.DeviceId);
                }

                // USB updates
                if (updateDevice.IfwAdapter == (int)IFWADAPTER.IFWAdapterUSB && !updateDevice.DevicePath.Contains("USBPaired@") &&
                    !updateDevice.DevicePath.Contains("Paired@USBPaired@"))
                {
                    modiBaseDevice = updateDevicesList.FirstOrDefault(x => x.IfwAdapter == (int)IFWADAPTER.IFWAdapterUSB
                        && !x.DevicePath.Contains("MasterHSPaired@"));
                    if (modiBaseDevice != null)
                        modiBaseDevice.DeviceIndex = updateDevicesList.FindIndex(x => x.DeviceId == modiBaseDevice.DeviceId);

                    modiHeadsetDevice = updateDevicesList.FirstOrDefault(x => x.IfwAdapter == (int)IFWADAPTER.IFWAdapterUSB
                            && x.DevicePath.Contains("MasterHSPaired@"));
                    if (modiHeadsetDevice != null)
                        modiHeadsetDevice.DeviceIndex = updateDevicesList.FindIndex(x => x.DeviceId == modiHeadsetDevice.DeviceId);

                }


                // Force Update 
                if (IsForceUpdate && forceUpdatesList != null && forceUpdatesList.Count > 0)
                {
                    // US10637
                    if (postponeUpdateWindow != null)
                    {
                        CommonService.LogMsg("postponeUpdateWindow is not null");
                        return;
                    }

                    CallAgentMethodForUpdate(updateDevice, "Cloud");
                }

                // Cloud Update
                else if (IsCloudUpdateButtonSelected && !updateDevice.IsRecoveryDevice && updateDevice.Currentmode != (int)DeviceMode.Modi)
                {
                    cloudUpdateDevicesList.RemoveAll(w => w.DeviceId == updateDevice.DeviceId);
                    IsCloudUpdateAllButtonEnabled = false;
                    CallAgentMethodForUpdate(updateDevice, "Cloud");

                }

                // Not chained to the branches above, so this runs whichever branch ran. It needs
                // both the recovery flag and a triggered recovery, and clears every recovery entry
                // from the pending cloud list.
                if (updateDevice.IsRecoveryDevice && updateDevice.IsRecoveryTriggered)
                {
                    cloudUpdateDevicesList.RemoveAll(x => x.IsRecoveryDevice == updateDevice.IsRecoveryDevice);
                    IsCloudUpdateAllButtonEnabled = false;
                    CallAgentMethodForDeviceRecovery(updateDevice, "Cloud");

                }

                // A device in Modi mode updates through the normal cloud call, but only once its
                // Modi recovery has been triggered.
                if (updateDevice.Currentmode == (int)DeviceMode.Modi && updateDevice.IsModiRecoveryTriggered)
                {
                    cloudUpdateDevicesList.RemoveAll(w => w.DeviceId == updateDevice.DeviceId);
                    IsCloudUpdateAllButtonEnabled = false;
                    CallAgentMethodForUpdate(updateDevice, "Cloud");

                }

            }
            catch (Exception ex)
            {
                CommonService.LogError("CloudUpdate : " + ex.Message + ex.StackTrace);
            }
        }


        private void UpdateAgent()
        {
            //US12978:log
            bool isValidUpdateFileforAgent = false;
            try
            {
                // A buffer with capacity 4096 that IGetNewAgentExe fills with the installer path.
                // When the app is exiting it stays empty, so File.Exists fails and the "file not
                // available" popup is shown.
                StringBuilder newAgentExecutablePath = new StringBuilder(4096);
                if (!HeadSetupProUI.ViewModel.MainWindowViewModel.IsApplicationExit)
                    IGetNewAgentExe(newAgentExecutablePath);
                string executablePath = newAgentExecutablePath.ToString();
                CommonService.LogMsg("Executable :" + executablePath);

                if (File.Exists(executablePath))
                {
                    mainWindowViewModel.DisplayBallonPopup(Resources.UpdateStarted); //US12978
                    // Set before the process starts, so a failure from Process.Start leads to the
                    // catch block's popup rather than the "file not available" one.
                    isValidUpdateFileforAgent = true; //US12978

                    string arguments;
                    if (getCustomizedDesktopShortcut())
                    {
                        CommonService.LogMsg("installing with shortcut");
                        arguments = "/S /v /qn /norestart UPDATETOOL=1 INSTALLDESKTOPSHORTCUT=1";
                    }
                    else
                    {
                        CommonService.LogMsg("installing without shortcut");
                        arguments = "/S /v /qn /norestart UPDATETOOL=1 INSTALLDESKTOPSHORTCUT=0";
                    }

                    // The "runas" verb with UseShellExecute asks Windows to elevate the installer.
                    // If the user declines, Process.Start throws a Win32Exception with code 1223,
                    // which the catch block reports as a cancel.
                    ProcessStartInfo processInfo = new ProcessStartInfo()
                    {
                        FileName = executablePath,
                        Arguments = arguments,
                        Verb = "runas",
                        UseShellExecute = true
                    };

                    agentUpdateProcess = Process.Start(processInfo);

                    CommonService.LogMsg("Process for updating agent has started");
                    // Called on the current thread, so this method blocks for up to 60 seconds
                    // while the installer runs.
                    AgentSWUpdateTimer();

                }

                if (!isValidUpdateFileforAgent)
                {
                    mainWindowViewModel.DisplayBallonPopup(Resources.UpdateFileNotAvailable); //US12978
                }
            }
            catch (Exception exc)
            {
                // 1223 is Windows' ERROR_CANCELLED, raised when the elevation prompt is declined.
                // Every other exception is logged and reported as a failed update.
                if (exc is Win32Exception win32Exception && win32Exception.NativeErrorCode == 1223) //US12978 ERROR_CANCELLED
                {
                    mainWindowViewModel.ShowBallonPopUp(Resources.UpdateCancelled);
                }
                else
                {
                    CommonService.LogError("UpdateAgent : " + exc.Message + exc.StackTrace);
                    mainWindowViewModel.ShowBallonPopUp(Resources.UpdateFailed); //US12978

                }

            }
        }

        public void AgentSWUpdateTimer()
        {
            try
            {
                CommonService.IUILog("Timer started");
                // Waits at most 60000 ms (one minute). If the installer ends sooner, HasExited is
                // true and nothing more happens.
                agentUpdateProcess.WaitForExit(60000);
                CommonService.IUILog("Timer ended for wait");
                if (!agentUpdateProcess.HasExited)
                {
                    // The installer is killed only when this app owns the foreground window.
                    // Otherwise it is left running with no message.
                    if (ApplicationIsActivated())
                    {
                        CommonService.IUILog("ready to kill");
                        agentUpdateProcess.Kill();

                        // Queues the failure notification at Send priority on the current thread's
                        // dispatcher, and greys the main window behind it.
                        Dispatcher.CurrentDispatcher.BeginInvoke(
                                DispatcherPriority.Send,
                                new Action(() =>
                                {
                                    CommonService.SetMainWindowGrayOpacity();
                                    hSUNotificationWindow_inUpdates = new HSUNotificationWindow(true,
                                    Resources.HSUPUpdateFailed);
                                    hSUNotificationWindow_inUpdates.Closing += hSUNotificationWindow_Closing_inUpdates;
                                    CommonService.PopUpWindow(hSUNotificationWindow_inUpdates);
                                }
                            ));
                    }
                }
            }
            catch (Exception exc)
            {
                CommonService.LogError("AgentSWUpdateTimer : " + exc.Message + exc.StackTrace);
            }
        }

        private void hSUNotificationWindow_Closing_inUpdates(object sender, CancelEventArgs e)
        {
            // Clears the field when the notification closes, so it doesn't hold on to a closed
            // window.
            hSUNotificationWindow_inUpdates = null;
        }

        public static Boolean ApplicationIsActivated()
        {
            // Uses the Win32 GetForegroundWindow and GetWindowThreadProcessId calls. The result is
            // true only when the process that owns the foreground window is this process.
            var activatedHandle = GetForegroundWindow();
            if (activatedHandle == IntPtr.Zero)
            {
                return false;       // No window is currently activated
            }

            var procId = Process.GetCurrentProcess().Id;
            int activeProcId;
            GetWindowThreadProcessId(activatedHandle, out activeProcId);
            CommonService.IUILog("Active pro id is : " + activeProcId.ToString());
            return activeProcId == procId;
        }


        /// <summary>
        /// This method starts the cloud update of the given device
        /// </summary>
        private void CallAgentMethodForUpdate(UpdateInfo updateDevice, string upgardeMode)
        {
            try
            {
                CommonService.LogMsg("CallAgentMethodForUpdate");

                if (updateDevice != null)
                {
                    currentDevice = updateDevice;
                    // Always records the Cloud mode name, whatever upgardeMode is. upgardeMode is
                    // only passed on to StartCloudUpdate.
                    currentDeviceUpdateMode = UpdateMode.Cloud.ToString();

                    currentDevice.DeviceIndex = updateDevicesList.FindIndex(x => x.DeviceId == currentDevice.DeviceId);

                    string deviceId = currentDevice.DeviceId;
                    string deviceAddress = currentDevice.DeviceAddress;

                    CommonService.LogMsg("Device selected for update : " + currentDevice.ProductName + " Device ID : " + currentDevice.DeviceId + " Device Addres : " + currentDevice.DeviceAddress);

                    // upgrade returns after verifing different condidtions(in mivo). HU has to wait for result  so we disabled the device while updateing currentdevice true/false after getting result.
                    updateDevicesList.ForEach(x => x.IsButtonEnabled = false);

                    mainWindowViewModel.StartCloudUpdate(deviceId, deviceAddress, upgardeMode);


                    if (IsForceUpdate)
                    {
                        // In force mode the started device is removed from forceUpdatesList by ID,
                        // and an open postpone window is closed.
                        forceUpdatesList.RemoveAll(x => x.DeviceId == deviceId);
                        if (postponeUpdateWindow != null)
                            postponeUpdateWindow.Close();

                        CommonService.LogMsg("Postpone Update Started for DeviceId : " + deviceId);
                    }

                }

            }
            catch (Exception exp)
            {
                CommonService.LogError("CallAgentMethodForUpdate : " + exp.Message + exp.StackTrace);
            }
        }

        /// <summary>
        /// This method sends Device infomation for Device/Modi recovery
        /// </summary>
        public void CallAgentMethodForDeviceRecovery(UpdateInfo updateDevice, string upgardeMode)
        {
            try
            {
                CommonService.LogMsg("CallAgentMethodForDeviceRecovery");
                if (updateDevice != null)
                {
                    currentDevice = updateDevice;

                    // Finds the first entry whose recovery flag matches, which is the first
                    // recovery device when currentDevice is one, not necessarily this entry by ID.
                    currentDevice.DeviceIndex = updateDevicesList.FindIndex(x => x.IsRecoveryDevice == currentDevice.IsRecoveryDevice);

                    CommonService.LogMsg("Device selected for recovery : " + currentDevice.ProductName + " Device ID : " +
                        currentDevice.DeviceId + " Device Addres : " + currentDevice.DeviceAddress);

                    // upgrade returns after verifing different condidtions(in mivo). HU has to wait for result  so we disabled the device while updateing currentdevice true/false after getting result.
                    updateDevicesList.ForEach(x => x.IsButtonEnabled = false);

                    // Recovery is started by the recovery product name, with an empty first
                    // argument, and not by device ID or address.
                    mainWindowViewModel.StartCloudRecoveryForDevice(string.Empty, currentDevice.RecoveryDeviceProductName, upgardeMode);
                }
            }
            catch (Exception exp)
            {
                CommonService.LogError("CallAgentMethodForDeviceRecovery : " + exp.Message + exp.StackTrace);
            }
        }
        #endregion
    }
}
