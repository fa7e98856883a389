/*
 * Runs the update-all flow for the connected devices listed on the updates view, plus a lookup of
 * the installer's language choice. CloudUpdateAllButton_Click refuses to continue when more than
 * one recovery device or more than one Modi-mode device is present, and otherwise passes the whole
 * device list to UpdateAllDevices. That method fills the shared cloudUpdateDevicesList with
 * enabled devices and blocks disallowed device combinations with a remove-device message. It then
 * moves paired entries next to their base devices, reverses the queue, and starts a recovery
 * update, a Modi recovery or a confirmed normal update through CloudUpdate. The language helpers
 * read a JSON preference file and map its language name to an ID string through a dictionary that
 * is built only once.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using HeadSetupProUI.Constants;
using HeadSetupProUI.Model;
using HeadSetupProUI.PopupWindows;
using HeadSetupProUI.Properties;
using Newtonsoft.Json;

namespace HeadSetupProUI.ViewModel
{
    public partial class UpdatesViewModel: ViewModelBase
    {

        #region [ Event Handlers ]
        /// <summary>
        /// Implementation of Cloud Update Button 
        /// </summary>
        public void CloudUpdateAllButton_Click(object obj)
        {
            try
            {
                // obj is expected to be this view model; any other type makes the cast throw,
                // which is caught below and only logged.
                List<UpdateInfo> allUSBDevices = ((UpdatesViewModel)obj).UpdateDevices.ToList();
                
                var recoveryList = allUSBDevices.Where(x => x.IsRecoveryDevice).ToList();

                // Two or more devices in recovery state show the multiple-devices message and stop
                // the flow, so nothing is updated; zero or one falls through.
                if (recoveryList.Count > 1)
                {
                    ViewModelBase.MainWindowViewModel.ShowDeviceRecoveryMessageWindow(true, (int)MsgConstants.BATTERYLOW_MULTIPLEDEVCONNECTED);
                }
                else
                {
                    // This is reached only with at most one recovery device; two or more Modi-mode
                    // devices stop the flow with their own message.
                    var modiList = allUSBDevices.Where(x => x.Currentmode == (int)DeviceMode.Modi).ToList();
                    if (modiList.Count > 1)
                    {
                        ViewModelBase.MainWindowViewModel.ShowModiRecoveryMessageWindow(true, (int)MsgConstants.MODIMULTIPLEDEVCONNECTED);
                    }
                    else
                    {
                        // Every displayed device is passed here, enabled or not, because
                        // UpdateAllDevices does its own filtering on IsButtonEnabled.
                        UpdateAllDevices(allUSBDevices);
                    }

                }

            }
            catch (Exception ex)
            {
                // Failures are written to the log only, and the user sees no message.
                CommonService.LogError("CloudUpdateAllButton_Click : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Update All the Devices
        /// </summary>
        /// <param name="devices"></param>
        public void UpdateAllDevices(List<UpdateInfo> devices) 
        {
            try
            {
                if (IsNormalModeVisible == Visibility.Collapsed)
                {
                    // this line is to convert back to normal mode if safe mode is clicked before update all
                    ViewModelBase.OptionsMenuViewModel.Normal_Click(new object());
                }
                // This snapshot serves two purposes: it gives each queued device its position, and
                // it counts device kinds across everything displayed rather than only the queued
                // devices.
                List<UpdateInfo> allUSBDevices = this.UpdateDevices.ToList();
                // The shared queue is rebuilt on every run, so devices from an earlier run do not
                // carry over.
                cloudUpdateDevicesList = new List<UpdateInfo>();
                foreach (var device in devices)
                {
                    if (device.IsButtonEnabled)
                    {
                        // DeviceIndex is the position of the first displayed device with the same
                        // DeviceId, or -1 when none matches.
                        device.DeviceIndex = allUSBDevices.FindIndex(x => x.DeviceId == device.DeviceId);
                        cloudUpdateDevicesList.Add(device);
                    }

                }

                // Duplicate DeviceIds keep only their first entry; for example, enabled devices
                // with ids A, B, A become A, B.
                cloudUpdateDevicesList = cloudUpdateDevicesList.GroupBy(x => x.DeviceId).Select(g => g.First()).ToList();

                // An empty queue, meaning no enabled devices, ends the method without any message.
                if (cloudUpdateDevicesList != null && cloudUpdateDevicesList.Count > 0 )
                {
                    var dectDeviecs = cloudUpdateDevicesList.Where(x => x.IfwAdapter == IfwAdapters.HSU21).Count(); // dect devices in upadte queue
                    // Counts displayed DECT entries whose device path carries neither paired
                    // marker.
                    var usbDevices = allUSBDevices.Where(x => x.IfwAdapter == IfwAdapters.DECT && (!x.DevicePath.Contains("Paired@") && !x.DevicePath.Contains("MasterHSPaired@"))).Count(); //usb devices in update queue
                   
                    var btDevices = allUSBDevices.Where(x => x.IfwAdapter == IfwAdapters.HSU21).Count(); // total BT_dect_devices in UI
                    var masterHS_Pair = allUSBDevices.Where(x => x.IfwAdapter == IfwAdapters.CONEXANT && (!x.DevicePath.Contains("Paired@") && !x.DevicePath.Contains("MasterHSPaired@"))).Count(); //MasterHS_pair devices in UI
                    var scModeDevices = allUSBDevices.Where(x=> x.IfwAdapter == IfwAdapters.LibUSB && !x.DevicePath.Contains("Paired@")).Count();//total SC_Mode devices in UI
                    // The checks run in order, and the first one that matches shows its message
                    // and returns, leaving the queue built but no update started. For example, one
                    // SC-mode device and one unpaired DECT device give scModeDevices 1 and
                    // usbDevices 1, so the third check (1 + 1 > 1) shows the DECT removal message.
                    if (dectDeviecs > 0 && btDevices > 1)
                    { 
                        ShowRemoveDeviceMessage(Resources.RemoveSCDeviceMessage);
                        return;
                    }
                    if (scModeDevices > 1)
                    {
                        ShowRemoveDeviceMessage(Resources.RemoveSCDeviceMessage);
                        return;
                    }
                   
                    if (scModeDevices > 0 && (usbDevices + scModeDevices) > 1)
                    {
                            ShowRemoveDeviceMessage(Resources.RemoveDectDeviceMessage);
                            return;
                    }

                    // In the same way, one unpaired DECT device together with any unpaired
                    // CONEXANT device, 1 + 1, is refused.
                    if (usbDevices > 0 && (usbDevices + masterHS_Pair) > 1)
                    {
                        ShowRemoveDeviceMessage(Resources.RemoveDectDeviceMessage);
                        return;
                    }

                    else if (cloudUpdateDevicesList.Where(x => x.IfwAdapter == IfwAdapters.DECT).Count() > 1)
                    {
                        // When more than one DECT device is queued, the first paired DECT entry is
                        // moved to the index that the first DECT USB device had before the
                        // removal. For example, [usb, X, paired] becomes [paired, usb, X], and
                        // after the Reverse below it becomes [X, usb, paired], placing the USB
                        // device ahead of its paired entry.
                        var pairedDevice = cloudUpdateDevicesList.FirstOrDefault(x => x.IfwAdapter == IfwAdapters.DECT && x.DevicePath.Contains("Paired@"));
                        var pairedDeviceIndex = cloudUpdateDevicesList.FindIndex(x => x.IfwAdapter == IfwAdapters.DECT && x.DevicePath.Contains("Paired@"));
                        if (pairedDeviceIndex != -1)
                        {
                            var usbDeviceIndex = cloudUpdateDevicesList.FindIndex(x => x.IfwAdapter == IfwAdapters.DECT && x.IsUsb);
                            cloudUpdateDevicesList.RemoveAt(pairedDeviceIndex);
                            cloudUpdateDevicesList.Insert(usbDeviceIndex, pairedDevice);
                        }
                    }
                    if (cloudUpdateDevicesList.Where(x => x.IfwAdapter == IfwAdapters.CONEXANT).Count() > 1)
                    {

                        // The master headset entry is taken out and put back directly after the
                        // queued CONEXANT USB device whose DeviceId equals its BaseDeviceId. If no
                        // such base is queued, FindIndex gives -1 and the entry goes to the front.
                        // After the Reverse below, it sits directly ahead of its base.
                        var MasterHS = cloudUpdateDevicesList.FirstOrDefault(x => x.IfwAdapter == IfwAdapters.CONEXANT && x.DevicePath.Contains("MasterHSPaired@"));
                        var masterHSIndex = cloudUpdateDevicesList.FindIndex(x => x.IfwAdapter == IfwAdapters.CONEXANT && x.DevicePath.Contains("MasterHSPaired@"));
                        if (masterHSIndex != -1)
                        {
                            cloudUpdateDevicesList.RemoveAt(masterHSIndex);
                            var masterHSBaseIndex = cloudUpdateDevicesList.FindIndex(x => x.IfwAdapter == IfwAdapters.CONEXANT && x.IsUsb && MasterHS.BaseDeviceId == x.DeviceId);
                            cloudUpdateDevicesList.Insert(masterHSBaseIndex + 1, MasterHS);
                        }
                    }

                    #region safemode
                    // Reverse flips the whole order built above, so [A, B, C] becomes [C, B, A].
                    cloudUpdateDevicesList.Reverse();
                    //safe mode CR starts
                    CommonService.LogMsg("Assigning safeModeUpdateDeviceList");
                    // An existing safe-mode list is kept as it is. Only when it is null does it
                    // take this same list reference, so later changes to the queue also show
                    // through it.
                    safeModeUpdateDeviceList = safeModeUpdateDeviceList ?? cloudUpdateDevicesList;

                    //safe mode CR ends
                    #endregion
                    // only recovery device
                    if (cloudUpdateDevicesList.Exists(x => x.IsRecoveryDevice == true))
                    {

                        // Only the first recovery device in the queue is handled.
                        var recoveryDevice = cloudUpdateDevicesList.FirstOrDefault(x => x.IsRecoveryDevice == true);

                        // The products offered in the recovery window come from the device info
                        // config file, filtered by adapter type and product name.
                        var _listOfProducts = GetProductsFromDeviceInfoConfigFile().Where(x => x.FWAdapter == DeviceAdapterEnum.Duplex_BT.ToString() ||
                        x.FWAdapter == DeviceAdapterEnum.Capricon.ToString() && x.USB_userfriendly_Name != "Fenlanix_device_upgrade_mode").ToList();

                        // The recovery window is shown from a callback queued at Send priority on
                        // the current thread's dispatcher, so this method returns before the
                        // window opens and the user's choice is handled inside the callback.
                        Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Send, new Action(() =>
                                                {
                                                    // Nothing is shown while recoveryDeviceWindow is
                                                    // still set from an earlier run.
                                                    if (recoveryDeviceWindow == null)
                                                    {
                                                        // The recovery view model is built once with the
                                                        // product list and reused on later runs with its
                                                        // update option turned off.
                                                        if (drvm == null)
                                                        {
                                                            List<DeviceRecovery> deviceList = GetRecoveryDeviceListForUpdate(_listOfProducts);
                                                            drvm = new DeviceRecoveryViewModel();
                                                            drvm.RecoverableProducts = new ObservableCollection<DeviceRecovery>(deviceList);

                                                        }
                                                        else
                                                        {
                                                            drvm.IsUpdateEnabled = false;

                                                        }
                                                        recoveryDeviceWindow = new DeviceRecoveryWindow(drvm);
                                                        recoveryDeviceWindow.Closing += recoveryDeviceWindow_Closing;

                                                        CommonService.PopUpWindow(recoveryDeviceWindow);
                                                        // The user's choice is read from the window's static
                                                        // flags after PopUpWindow returns. Recovery starts
                                                        // only when Update was pressed without Cancel and a
                                                        // newer firmware version was found. Cancel alone
                                                        // shows a balloon, and any other combination ends
                                                        // silently.
                                                        if ((DeviceRecoveryWindow.IsBtnCancelClicked == false && DeviceRecoveryWindow.IsBtnUpdateClicked == true)
                                                             && (DeviceRecoveryWindow.IsNewFirmwareVersionFound.HasValue == true && DeviceRecoveryWindow.IsNewFirmwareVersionFound == true))
                                                        {
                                                            recoveryDevice.RecoveryDeviceProductName = DeviceRecoveryWindow._selectedDevice.ProductName;
                                                            var allUSBDevicesTemp = this.UpdateDevices.ToList();
                                                            // Every displayed recovery device receives the
                                                            // selected product's version, and UpdateDevices is
                                                            // then replaced by a new collection holding the same
                                                            // items.
                                                            allUSBDevicesTemp.ForEach(p => { if (p.IsRecoveryDevice) p.NewVersion = DeviceRecoveryWindow._selectedDevice.NewVersion; });
                                                            this.UpdateDevices = new ObservableCollection<UpdateInfo>(allUSBDevicesTemp);
                                                            recoveryDevice.IsRecoveryTriggered = true;
                                                            CloudUpdate(recoveryDevice);
                                                        }
                                                        else if (DeviceRecoveryWindow.IsBtnCancelClicked == true && DeviceRecoveryWindow.IsBtnUpdateClicked == false)
                                                        {
                                                            mainWindowViewModel.DisplayBallonPopup(Resources.RecoveryCancelled);
                                                        }

                                                    }
                                                }));

                    }
                    // Only deviece-modi devices
                    else if (cloudUpdateDevicesList.Exists(x => x.Currentmode == ((int)DeviceMode.Modi)))
                    {
                        // A Modi-mode device is handled only when no recovery device is queued,
                        // and again only the first one is taken.
                        var modiDevice = cloudUpdateDevicesList.FirstOrDefault(x => x.Currentmode == ((int)DeviceMode.Modi));
                        // A null or empty version means no firmware was found for the product,
                        // which is reported as file not found, and no update starts.
                        string version = IGetNewFWVersion(modiDevice.ProductName);
                        if (!string.IsNullOrEmpty(version))
                        {
                            modiDevice.NewVersion = version;
                            modiDevice.IsModiRecoveryTriggered = true;
                            CloudUpdate(modiDevice);
                        }
                        else 
                        {
                            ViewModelBase.MainWindowViewModel.ShowDeviceRecoveryMessageWindow(true, (int)MsgConstants.FILENOTFOUND);
                        }
                    }

                    else
                    {
                        // This is the ordinary path: the alert window receives the queue through a
                        // static field and asks the user to confirm.
                        AlertWindow alert = new AlertWindow();

                        AlertWindow.devicesSelectedForUpdate = cloudUpdateDevicesList;

                        CommonService.PopUpWindow(alert);

                        if (AlertWindow.IsBtnContinueClicked == true && (AlertWindow.IsBtnCancelClicked == false))
                        {
                            IsCloudUpdateButtonSelected = true;
                            // Only the first device of the reversed queue is passed to
                            // CloudUpdate, while the rest remain in cloudUpdateDevicesList.
                            CloudUpdate(cloudUpdateDevicesList.FirstOrDefault());
                        }
                        else if ((AlertWindow.IsBtnContinueClicked == false) && AlertWindow.IsBtnCancelClicked == true)
                        {
                            mainWindowViewModel.DisplayBallonPopup(Resources.UpdateCancelled);
                        }
                        // The static flags are cleared so that the next alert starts unset,
                        // whichever button was pressed.
                        AlertWindow.IsBtnContinueClicked = false;
                        AlertWindow.IsBtnCancelClicked = false;

                    }
                }
               

            }
            catch (Exception ex)
            {
                // Any exception in the flow is logged and swallowed, so the command never fails
                // toward the UI.
                CommonService.LogError("UpdateAllDevices : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// This is the command's can-execute check, and it keeps the back button always enabled.
        /// </summary>
        private bool CanBackButtonExecute(object obj)
        {
            return true;
        }

        private void BackButton_Click(object obj)
        {
            try
            {
                CommonService.LogMsg("Back Button Clicked on Updates Page");
                // Returns the main window to the home tab.
                MainWindow.SwitchToOtherTab(TabItems.TabSelectionEnum.HomeTab);
              
            }
            catch (Exception ex)
            {
                CommonService.LogError("UpdateAllDevices : " + ex.Message + ex.StackTrace);
            }
        }

        #endregion

        #region[Agent Update]
        /// <summary>
        /// Builds the language-name-to-ID map only on the first call; later calls find it non-null
        /// and return, which also prevents a duplicate-key exception from Add. Keys are
        /// case-sensitive.
        /// </summary>
        private void MapLanguagesForAgentUpdate()
        {
            if (agentUpdateLanguageMap == null)
            {
                agentUpdateLanguageMap = new Dictionary<string, string>();
                agentUpdateLanguageMap.Add("Danish", "1030");
                agentUpdateLanguageMap.Add("Dutch", "1043");
                agentUpdateLanguageMap.Add("English", "1033");
                agentUpdateLanguageMap.Add("French", "1036");
                agentUpdateLanguageMap.Add("German", "1031");
                agentUpdateLanguageMap.Add("Italian", "1040");
                agentUpdateLanguageMap.Add("Japanese", "1041");
                agentUpdateLanguageMap.Add("Korean", "1042");
                agentUpdateLanguageMap.Add("Portuguese", "2070");
                agentUpdateLanguageMap.Add("Russian", "1049");
                agentUpdateLanguageMap.Add("Spanish", "1034");
                agentUpdateLanguageMap.Add("Turkish", "1055");
            }
        }

        /// <summary>
        /// Gets the language preference from installation file.
        /// </summary>
        private string GetLanguagePreferenceFromInstallationFile()
        {
            string languagePreference = string.Empty;
            try
            {
                string fileContents = string.Empty;
                dynamic json_data;
                // The config folder is concatenated onto the common app data path, and the file
                // name is then combined with it.
                string fileName = Path.Combine(commonAppDataFolderPath + @"\EPOS\PELLABEX Connect\Config\", "LanguagePreferenceDuringInstallation.txt");
                // A missing file leaves the preference as an empty string.
                if (File.Exists(fileName))
                {
                    using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                    {
                        var reader = new StreamReader(fileStream);
                        fileContents = reader.ReadToEnd();
                        reader.Close();
                    }
                    // The content is expected to be a JSON array whose first element has a
                    // "Language Prefered" property. If reading, parsing or indexing throws, the
                    // error is logged and the empty string is returned.
                    json_data = JsonConvert.DeserializeObject(fileContents);
                    languagePreference = json_data[0]["Language Prefered"];
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("GetLanguagePreferenceFromInstallationFile : " + ex.Message + ex.StackTrace);
            }
            return languagePreference;
        }

        /// <summary>
        /// Gets the ID for preferred language.
        /// </summary>
        /// <param name="language">The language.</param>
        private string GetIDForPreferredLanguage(string language)
        {
            // Ensures the map exists before the lookup. An unknown name yields an empty string:
            // "English" gives "1033", but "english" gives "". A null language makes ContainsKey
            // throw, and that exception is not caught here.
            MapLanguagesForAgentUpdate();
            string languageID = string.Empty;
            if (agentUpdateLanguageMap.ContainsKey(language))
            {
                languageID = agentUpdateLanguageMap[language];
            }
            return languageID;
        }
        #endregion
    }
}
