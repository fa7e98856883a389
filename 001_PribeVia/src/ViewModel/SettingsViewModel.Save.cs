/*
 * Turns the settings page's edits into save requests for the device agent, and handles the
 * ringtone upload and voice prompt language flows. A device save flattens the selected device's
 * grouped settings into Configuration entries, serializes them as JSON and passes them with the
 * device id to ISetChangedConfigs. The softphone pseudo-device, with id WebToolWindows, takes the
 * separate SaveSoftPhoneSettings path. Both paths lock the restore button, tabs and options menu
 * first; GetSaveConfigurationStatus unlocks them and clears the flag that stops
 * SaveSoftPhoneSettings from sending twice. The shared field deviceSelected records the device
 * last saved and supplies the name shown in status popups, while managePairedDeviceWindow tracks
 * the open voice prompt window.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using HeadSetupProUI.Model;
using HeadSetupProUI.Properties;

namespace HeadSetupProUI.ViewModel
{
    public partial class SettingsViewModel : ViewModelBase
    {
 /// <summary>
 /// Starts sending a custom ringtone file to the selected device. obj must be the DeviceSetting
 /// whose CustomRingtoneFilePath is uploaded, and the target device is SelectedDevice. Nothing
 /// happens once the application is exiting, and any exception is logged rather than thrown.
 /// </summary>
 public void ExecuteUploadButton_Click(object obj)
        {
            try
            {
                if (!HeadSetupProUI.ViewModel.MainWindowViewModel.IsApplicationExit)
                {
                    DeviceSetting deviceSelected = (DeviceSetting)obj;
                    var selectedDev = this.SelectedDevice;
                    var configSettings = ConfigurationSettings.ToList();
                    // The device entry is matched by DeviceName, not DeviceId, and the first entry
                    // with that name is taken.
                    var deviceConfig = configSettings.FirstOrDefault(x => x.DeviceName.Equals(selectedDev.DeviceName));
                    // Every feature of the matched device, across all its groups, is locked and
                    // its custom color buttons are turned off while the upload runs, so settings
                    // can't be edited mid-transfer.
                    deviceConfig.GroupConfigurationSettings.ForEach(x => x.DeviceSettings.ForEach(y => y.IsCustomColorBtnEnabled = false));
                    deviceConfig.GroupConfigurationSettings.ForEach(x => x.DeviceSettings.ForEach(y => y.IsFeatureDisabled = true));
                    // ConfigurationSettings is assigned a new collection built from the same list
                    // after the flags change.
                    ConfigurationSettings = new ObservableCollection<DeviceConfigurationSettings>(configSettings);
                    // Further UI lock: update controls and cloud update-all are disabled, the
                    // Settings tab is brought to the front, and the data grid stops taking hits.
                    UpdateViewModel.DisableOtherControlDuringUpdate();
                    UpdateViewModel.IsCloudUpdateAllButtonEnabled = false;
                    MainWindow.SwitchToOtherTab(Constants.TabItems.TabSelectionEnum.SettingsTab);
                    IsRingtoneUploadStarted = true;
                    DatagridHitTestVisibility = false;
                    // Hands the file path and device id to IDeviceUpdateAsync with the type string
                    // local_ringtone and an empty third argument; the call is not awaited here.
                    IDeviceUpdateAsync(deviceSelected.CustomRingtoneFilePath, selectedDev.DeviceId, string.Empty, "local_ringtone", false);

                }

            }
            catch (Exception ex)
            {

                CommonService.LogError("UploadButton_Click: " + ex.Message + ex.StackTrace);
            }
        }
/// <summary>
/// Saves the selected device's settings through the agent, or hands off to SaveSoftPhoneSettings
/// for the softphone pseudo-device. Errors are logged, not thrown.
/// </summary>
private void SaveButton_Click(object obj)
        {
            try
            {
                string deviceId = string.Empty;

                CommonService.LogMsg("Clicked on Save Button In Settings Page");
                // obj must be this page's SettingsViewModel; a failed cast lands in the catch log.
                // The selected device is stored in the shared deviceSelected field, which the
                // status popups later read for the device name.
                List<DeviceConfigurationSettings> deviceConfigurationSettings = ((SettingsViewModel)obj).ConfigurationSettings.ToList();
                deviceSelected = ((SettingsViewModel)obj).SelectedDevice;
                String currentLanguage = OptionsMenuViewModel.GetLanguageCode(); ;
                if (deviceSelected != null && deviceConfigurationSettings != null)
                {
                    deviceId = deviceSelected.DeviceId;
                    // Save is refused for Connexant and DECT devices when more than one entry in
                    // the settings list has the same adapter and the same IsUSB value. The count
                    // includes the selected device itself; for example, two USB DECT headsets give
                    // 2 > 1, and the user is asked to remove one.
                    if ((deviceSelected.IfwAdapter == Constants.IfwAdapter.CONNEXANT || deviceSelected.IfwAdapter == Constants.IfwAdapter.DECT) && (deviceConfigurationSettings.Where(a => a.IfwAdapter == deviceSelected.IfwAdapter && a.IsUSB == deviceSelected.IsUSB).ToList().Count > 1))
                    {
                        CommonService.LogMsg("Connected multiple devices of same family");
                        DisplayPopupToRemoveDevice(deviceSelected);
                        return;
                    }

                }
                // The softphone is modelled as a pseudo-device with id WebToolWindows and is saved
                // through its own routine instead of the generic feature list below.
                if (deviceSelected != null && deviceSelected.DeviceId == "WebToolWindows")
                {
                    SaveSoftPhoneSettings();
                    return;
                }
                List<Configuration> configurations = new List<Configuration>();
                if (deviceSelected != null && deviceSelected.GroupConfigurationSettings.Count > 0)
                {
                    // All settings from every group of the device are flattened into one list.
                    // Those without FeatureKeyValues are dropped first, because their keys are
                    // enumerated for Options below.
                    List<DeviceSetting> deviceSettings = deviceSelected.GroupConfigurationSettings.SelectMany(x => x.DeviceSettings).ToList();
                    if (deviceSettings != null && deviceSettings.Count > 0)
                    {
                        deviceSettings.RemoveAll(x => x.FeatureKeyValues == null);
                        foreach (DeviceSetting deviceSetting in deviceSettings)
                        {
                            List<string> options = new List<string>();

                            // Options lists every non-null key of the feature's key/value map, so
                            // the agent receives the allowed choices alongside the chosen value.
                            foreach (string key in deviceSetting.FeatureKeyValues.Keys)
                            {
                                if (key != null)
                                {
                                    options.Add(key);
                                }

                            }

                            Configuration config = new Configuration()
                            {
                                FeatureName = deviceSetting.FeatureName,
                                IsLocked = deviceSetting.IsLocked,
                                Preference = deviceSetting.Preference,
                                Options = options,
                            };
                            // How the value is derived depends on the feature name. For Modi
                            // sidetone, the level is joined with a mute flag read from the button
                            // image file name. For example, level 5 with sidetone_unmute.png gives
                            // 5_1, and with sidetone_mute.png it gives 5_0. With any other image,
                            // FeatureValue is left unset.
                            if (deviceSetting.FeatureName == Constants.SelectedFeatureName.Sidetone_Modi.ToString())
                            {
                                if (deviceSetting.ButtonImage.UriSource.AbsolutePath.Contains("sidetone_unmute.png"))
                                {
                                    config.FeatureValue = deviceSetting.IntegerUpDownValue.ToString() + "_1";
                                }

                                else if (deviceSetting.ButtonImage.UriSource.AbsolutePath.Contains("sidetone_mute.png"))
                                {

                                    config.FeatureValue = deviceSetting.IntegerUpDownValue.ToString() + "_0";
                                }
                            }
                            else if(deviceSetting.FeatureName == Constants.SelectedFeatureName.Sidetone_Scorpio.ToString() || deviceSetting.FeatureName == Constants.SelectedFeatureName.Sidetone_Capricon.ToString())
                            {
                                // Scorpio and Capricon sidetone send only the level number,
                                // without a mute suffix.
                                config.FeatureValue = deviceSetting.IntegerUpDownValue.ToString();
                            }
                            else if (deviceSetting.FeatureName == Constants.SelectedFeatureName.Bluetooth_Name_Duplex_BT.ToString())
                            {
                                // The Bluetooth name is held in RingtoneFileName and is sent as
                                // the hex of its UTF-8 bytes.
                                config.FeatureValue = CommonService.ConvertStringToHex(deviceSetting.RingtoneFileName, System.Text.Encoding.UTF8);
                                // An empty result, or a name longer than 32 characters after
                                // decoding the hex as ASCII, shows the special-character message
                                // and abandons the whole save. Nothing is sent to the agent, and
                                // the controls are not locked.
                                if (string.IsNullOrEmpty(config.FeatureValue) || CommonService.ConvertHexToString(config.FeatureValue, System.Text.Encoding.ASCII).Length > 32)
                                {
                                    MainWindowViewModel.ShowDeviceRecoveryMessageWindow(true, (int)MsgConstants.BT_NAME_SPL_CHAR);
                                    return;
                                }

                            }
                            else if (deviceSetting.FeatureName.Contains("Voice_Prompt_Language"))
                            {
                                // Voice prompt language sends the selected item as is. It prepares
                                // the success text for that language when VpLanguageChangeMsg has
                                // an entry for it; otherwise the previous text is kept. The device
                                // id is remembered in LastVPchangedDeviceID, which
                                // UpdateSettingsForVPLangUpdate also sets.
                                config.FeatureValue = deviceSetting.SelectedFeatureItem;
                                if(VpLanguageChangeMsg.ContainsKey(deviceSetting.SelectedFeatureItem))
                                {
                                    VP_LanguageChange_Success_Msg = VpLanguageChangeMsg[deviceSetting.SelectedFeatureItem];
                                }
                                LastVPchangedDeviceID = deviceSelected.DeviceId;
                                CommonService.LogMsg("LastVPchangedDeviceID in saving is : " + LastVPchangedDeviceID);
                            }
                            else
                            {
                                // For items containing _Manual_Custom_ABL_ with a ColorCode set,
                                // the last underscore-separated segment is replaced by ColorCode.
                                // For example, A_Manual_Custom_ABL_old with ColorCode new becomes
                                // A_Manual_Custom_ABL_new. All other features send
                                // SelectedFeatureItem unchanged.
                                config.FeatureValue = (deviceSetting.ColorCode != null && deviceSetting.SelectedFeatureItem.Contains("_Manual_Custom_ABL_")) ? deviceSetting.SelectedFeatureItem.Substring(0, deviceSetting.SelectedFeatureItem.Length - deviceSetting.SelectedFeatureItem.Split('_').Last().Length) + deviceSetting.ColorCode : deviceSetting.SelectedFeatureItem;
                            }
                            if (config != null)
                            {
                                configurations.Add(config);
                            }
                        }
                    }
                }

                // With no selected device or no usable settings, the list is empty, so the agent
                // receives [] and an empty device id.
                string configItems = Newtonsoft.Json.JsonConvert.SerializeObject(configurations);

                // Save, restore, tabs and the options menu are locked before the agent call, and
                // GetSaveConfigurationStatus unlocks them when the result is reported. The reboot
                // notice is hidden for the new save.
                IsSaveButtonEnabled = false;
                EnableOtherControlDuringConfiguration(false);
                IsRebootMessageVisible = Visibility.Collapsed;
                CommonService.LogMsg("Calling Agent Method to Save Configuration");
                ISetChangedConfigs(deviceId, configItems); 
            }
            catch (Exception ex)
            {
                CommonService.LogError("SaveButton_Click: " + ex.Message + ex.StackTrace);
            }
        }

//// VP Change ////

public void VoicePromptLanguageChangeCallback()
{
     // Opens the paired-device window for a voice prompt language change unless one is already
     // open. The window's Closing handler clears the field, which allows the window to open again.
     if(managePairedDeviceWindow == null)
      {
      DeviceConfigurationSettings _selectedDevConfig = null;
      bool anySelectedVPlang = false;
      if (SelectedDevice != null)
      {
      // Target device: SelectedDevice when it has any feature whose name contains
      // Voice_Prompt_Language, otherwise the first device in ConfigurationSettings that has one.
      // If no device has it, the window is created with null.
      anySelectedVPlang = SelectedDevice.GroupConfigurationSettings.SelectMany(x => x.DeviceSettings).ToList().Any(y=>y.FeatureName.Contains("Voice_Prompt_Language"));
      if(anySelectedVPlang)
      {
            _selectedDevConfig = SelectedDevice;
      }
     }
    if (!anySelectedVPlang)
    {
        List <DeviceConfigurationSettings> DevConfigSettingsCopy = ConfigurationSettings.ToList();
        foreach (var items in DevConfigSettingsCopy)
        {
            var firstVPlang = items.GroupConfigurationSettings.SelectMany(x => x.DeviceSettings).ToList().FirstOrDefault(y=>y.FeatureName.Contains("Voice_Prompt_Language"));
            if (firstVPlang != null)
            {
                _selectedDevConfig = items; // first pair's VP details
                break;
            }
        }
    }

// The window is created in a work item queued with BeginInvoke on the current thread's dispatcher
// at Send priority. This method therefore returns before the window exists, and
// managePairedDeviceWindow stays null until the item runs.
System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new System.Action(() => 
       {

        managePairedDeviceWindow = new PopupWindows.ManagePairedDeviceWindow(_selectedDevConfig);
        managePairedDeviceWindow.Closing += ManagePairedDeviceWindow_Closing;
        // The static button flags on ManagePairedDeviceWindow are examined once this call returns.
        // Each flag is cleared after use, so the next window starts from false.
        CommonService.PopUpWindow(managePairedDeviceWindow);
        // Functions called on closing
           if(PopupWindows.ManagePairedDeviceWindow.IsBtnContinueClicked) // Reset feature in this case
            {
                // Continue applies the language update through UpdateSettingsForVPLangUpdate.
                PopupWindows.ManagePairedDeviceWindow.IsBtnContinueClicked = false;
                UpdateSettingsForVPLangUpdate();
        }
        else if(PopupWindows.ManagePairedDeviceWindow.IsBtnCancelClicked)
        {
            // Cancel resets the Capricon voice prompt language user setting on the agent only for
            // wired devices. For other adapters, only the flag is cleared.
            if(_selectedDevConfig.IfwAdapter==Constants.IfwAdapter.WIRED)
            {
            IResetUserConfig(_selectedDevConfig.DeviceId, Constants.SelectedFeatureName.Voice_Prompt_Language_Capricon.ToString());
            }
             PopupWindows.ManagePairedDeviceWindow.IsBtnCancelClicked = false;
        }
       }));
     }    
}

/// <summary>
/// Picks the device whose voice prompt language is changing and greys out that setting. It then
/// asks the agent to apply the update through IConfigVPupdate, which receives only the device id,
/// and refreshes the page. It does nothing when ConfigurationSettings is null or empty, and errors
/// are logged.
/// </summary>
public void UpdateSettingsForVPLangUpdate() // Called on resetting the current VP setting during Language update
{
    try
    {
        if (ConfigurationSettings != null && ConfigurationSettings.Count > 0)
        {
            DeviceConfigurationSettings _selectedDevConfig = null;
            DeviceSetting VPlangDevSetting = null;

            List <DeviceConfigurationSettings> DevConfigSettingsCopy = ConfigurationSettings.ToList();

            if (SelectedDevice != null)
            {
                VPlangDevSetting = SelectedDevice.GroupConfigurationSettings.SelectMany(x => x.DeviceSettings).ToList().FirstOrDefault(y=>y.FeatureName.Contains("Voice_Prompt_Language"));
                if(VPlangDevSetting !=null)
                {
                    _selectedDevConfig = SelectedDevice;
                    VPlangDevSetting.IsFeatureDisabled = true; // Disabled on UI until the device responds
                }
             }
            {
                // This block always runs. The loop takes the first device in the list copy that
                // has a voice prompt language setting; when SelectedDevice already matched, the
                // loop is restricted to that device's id. For example, with D1 and D2 both having
                // the feature and D2 selected, D1 is skipped. D2's entry in the copy is then
                // disabled as well, whether or not it is the same object as SelectedDevice.
                foreach (var items in DevConfigSettingsCopy)
                {
                    VPlangDevSetting = items.GroupConfigurationSettings.SelectMany(x => x.DeviceSettings).ToList().FirstOrDefault(y=>y.FeatureName.Contains("Voice_Prompt_Language"));
                    if (VPlangDevSetting != null && (_selectedDevConfig == null || _selectedDevConfig.DeviceId == items.DeviceId))
                    {
                        _selectedDevConfig = items; // first pair's VP details
                        VPlangDevSetting.IsFeatureDisabled = true;
                        break;
                    }
                }
            }

            if(_selectedDevConfig !=null) // device found
            {
            // The copy, with the disabled flag set, becomes the new ConfigurationSettings.
            // IsVPLangChangeCallbackOccured and LastVPchangedDeviceID record the pending change
            // before the agent is asked to apply it.
            ConfigurationSettings = new ObservableCollection<DeviceConfigurationSettings>(DevConfigSettingsCopy);
            IsVPLangChangeCallbackOccured=true;
            LastVPchangedDeviceID= _selectedDevConfig.DeviceId;
            CommonService.LogMsg("LastVPchangedDeviceID in proceed is : " + LastVPchangedDeviceID);
            IConfigVPupdate(_selectedDevConfig.DeviceId);
            RefreshSettingsPage();
            }
            else
            {
                CommonService.IUILog("UpdateSettingsForVPLangUpdate: Device unavailable for the feature update");
            }
        }
    }
    catch (Exception ex)
    {

        CommonService.LogError("UpdateSettingsForVPLangUpdate: " + ex.Message + ex.StackTrace);
    }
}

        /// <summary>
        /// Clearing the field lets VoicePromptLanguageChangeCallback open a new window next time.
        /// </summary>
        private void ManagePairedDeviceWindow_Closing(object sender, CancelEventArgs e)
        {
            managePairedDeviceWindow = null;
        }
        /// <summary>
        /// Returns device.TelephonyPath when an UpdateInfo is given. Otherwise it looks up the
        /// connected device whose name equals defaultDeviceSelected. A blank name, a missing
        /// connected-device list or no match all give an empty string.
        /// </summary>
        public string GetDeviceTelephonyPath(UpdateInfo device, string defaultDeviceSelected)
        {
            HeadSetupProUI.Model.Device.DeviceInfo? deviceSelected = null;
            string telephonyPath = string.Empty;
            if (device == null)
            {
                List<HeadSetupProUI.Model.Device.DeviceInfo> connectedDevices = MainWindowViewModel.connectedDevices;

                if (!string.IsNullOrWhiteSpace(defaultDeviceSelected) && connectedDevices != null)
                {
                    // DeviceInfo is a struct, so casting to DeviceInfo? makes FirstOrDefault
                    // return null instead of a zero-filled struct when no name matches.
                    deviceSelected = connectedDevices.Where(x => x.deviceName == defaultDeviceSelected).Cast<HeadSetupProUI.Model.Device.DeviceInfo?>().FirstOrDefault();
                }
                if (deviceSelected != null && deviceSelected.HasValue)
                {
                    telephonyPath = deviceSelected.Value.telephonyPath;
                }
            }
            else
            {
                telephonyPath = device.TelephonyPath;
            }
            return telephonyPath;
        }

        /// <summary>
        /// Builds and sends the softphone pseudo-device configuration. With device null, it saves
        /// what the page shows for the selected device. When given an UpdateInfo, it records that
        /// product as the default headset and reads the integration settings from the stored
        /// configuration file instead of the page.
        /// </summary>
        public void SaveSoftPhoneSettings(UpdateInfo device = null)
        {
            string languageCode = OptionsMenuViewModel.GetLanguageCode();

            List<Configuration> configurations = new List<Configuration>();
            Configuration config = null;
            try
            {
                // Re-entry guard: only the first call goes through. Later calls return silently
                // until GetSaveConfigurationStatus clears isAgentSaveCCConfigSent.
                if (!isAgentSaveCCConfigSent)
                {
                    isAgentSaveCCConfigSent = true;
                }
                else
                {
                    return;
                }
                deviceSelected = SelectedDevice;
                bool isCCSettingsUpdated = false;
                if (deviceSelected != null && deviceSelected.GroupConfigurationSettings != null)
                {
                    foreach (GroupConfigurationSettings groupConfigurationSetting in deviceSelected.GroupConfigurationSettings)
                    {
                        if (groupConfigurationSetting.DeviceSettings != null)
                        {
                            foreach (DeviceSetting deviceSetting in groupConfigurationSetting.DeviceSettings)
                            {
                                // Softphone group settings are always sent, with an empty value
                                // when nothing is selected.
                                if (deviceSetting.FeatureGroupName == Properties.Resources.Softphone_HSUP)
                                {
                                    config = new Configuration()
                                    {
                                        FeatureName = deviceSetting.FeatureName,
                                        FeatureValue = (string.IsNullOrEmpty(deviceSetting.SelectedFeatureItem) == true ? string.Empty : deviceSetting.SelectedFeatureItem),
                                        IsLocked = deviceSetting.IsLocked,
                                        Preference = deviceSetting.Preference,
                                    };
                                    configurations.Add(config);
                                }
                                // Headset group values are sent only when saving from the page.
                                // Each is cut at the first '(' and trimmed, so Headset A (USB)
                                // becomes Headset A.
                                if (device == null && deviceSetting.FeatureGroupName == Properties.Resources.Headset_HSUP)
                                {
                                    config = new Configuration()
                                    {
                                        FeatureName = deviceSetting.FeatureName,
                                        FeatureValue = (string.IsNullOrEmpty(deviceSetting.SelectedFeatureItem) == true ? string.Empty : deviceSetting.SelectedFeatureItem.Split('(').FirstOrDefault().TrimEnd()),
                                        IsLocked = deviceSetting.IsLocked,
                                        Preference = deviceSetting.Preference,
                                    };
                                    configurations.Add(config);
                                }
                                // Softphone integration values come from the page only when device
                                // is null. With a device, they are taken from the file-based group
                                // below instead.
                                if (device == null && deviceSetting.FeatureGroupName == Properties.Resources.Softphone_Integration_HSUP)
                                {

                                    config = new Configuration()
                                    {
                                        FeatureName = deviceSetting.FeatureName,
                                        FeatureValue = deviceSetting.SelectedFeatureItem,
                                        IsLocked = deviceSetting.IsLocked,
                                        Preference = deviceSetting.Preference,
                                    };
                                    configurations.Add(config);
                                }
                            }
                        }
                    }
                }
                // With no selected device, or when a device is given, deviceSelected becomes a
                // fresh softphone entry, so later status popups show the softphone name.
                // Default_Headset_HSUP carries the product name, or an empty string when there is
                // no device.
                if (deviceSelected == null || device != null)
                {
                    deviceSelected = new DeviceConfigurationSettings()
                    {
                        DeviceId = "WebToolWindows",
                        DeviceName = Resources.Softphone,
                        IfwAdapter = Constants.IfwAdapter.SOFTPHONE

                    };
                    config = new Configuration()
                    {
                        FeatureName = HeadSetupProUI.Model.SP_FeatureName.Default_Headset_HSUP.ToString(),
                        FeatureValue = device != null ? device.ProductName : string.Empty,
                        IsLocked = false,
                        Preference = HeadSetupProUI.Model.ConfigurationPreference.User,
                    };
                    configurations.Add(config);
                    // A DeviceInfo with id and name WebToolWindows and adapter 0 is used to read
                    // the stored configuration and build the softphone integration group. That
                    // group is also kept in Softphone_Integration_HSUP.
                    HeadSetupProUI.Model.Device.DeviceInfo deviceInfoData = new HeadSetupProUI.Model.Device.DeviceInfo();
                    deviceInfoData.deviceName = "WebToolWindows";
                    deviceInfoData.deviceId = "WebToolWindows";
                    deviceInfoData.ifwAdapter = 0;
                    Softphone_Integration_HSUP = GetSoftphoneIntegration(GetDeviceConfiguration(ReadDeviceConfigFromFile(), deviceInfoData).GroupConfigurationSettings.FirstOrDefault(nme => nme.FeatureGroupName == Constants.SoftphoneTabGroups.Softphone_Integration_HSUP.ToString()), languageCode, deviceInfoData);
                    // Only the busy light, busy light integration level, headset status sync and
                    // mute notification settings are copied from that group.
                    foreach (DeviceSetting setting in Softphone_Integration_HSUP.DeviceSettings)
                    {
                        if (setting.FeatureName == Model.SP_FeatureName.Busy_Light_HSUP.ToString())
                        {
                            config = new Configuration()
                            {
                                FeatureName = setting.FeatureName,
                                FeatureValue = setting.SelectedFeatureItem,
                                IsLocked = setting.IsLocked,
                                Preference = setting.Preference,
                            };
                            configurations.Add(config);
                        }
                        if (setting.FeatureName == Model.SP_FeatureName.Busy_Light_Integration_Level_HSUP.ToString())
                        {
                            config = new Configuration()
                            {
                                FeatureName = setting.FeatureName,
                                FeatureValue = setting.SelectedFeatureItem,
                                IsLocked = setting.IsLocked,
                                Preference = setting.Preference,
                            };
                            configurations.Add(config);
                        }
                        if (setting.FeatureName == Model.SP_FeatureName.Headset_Status_Sync_HSUP.ToString())
                        {
                            config = new Configuration()
                            {
                                FeatureName = setting.FeatureName,
                                FeatureValue = setting.SelectedFeatureItem,
                                IsLocked = setting.IsLocked,
                                Preference = setting.Preference,
                            };
                            configurations.Add(config);
                        }
                        if (setting.FeatureName == Model.SP_FeatureName.Mute_Notification_HSUP.ToString())
                        {
                            config = new Configuration()
                            {
                                FeatureName = setting.FeatureName,
                                FeatureValue = setting.SelectedFeatureItem,
                                IsLocked = setting.IsLocked,
                                Preference = setting.Preference,
                            };
                            configurations.Add(config);
                        }
                    }
                }
                // isCCSettingsUpdated is still false at this point, so the call-control,
                // pause-media and always-audio entries are always appended. Each is taken from its
                // checkbox, unlocked and marked as a user preference.
                if (!isCCSettingsUpdated)
                {
                    config = new Configuration()
                    {
                        FeatureName = SP_FeatureName.Disable_Call_Control_HSUP.ToString(),
                        FeatureValue = IsDisableCCChecked ? SP_DisableCC.Disable_Call_Control_Enabled_HSUP.ToString() : SP_DisableCC.Disable_Call_Control_Disabled_HSUP.ToString(),
                        IsLocked = false,
                        Preference = HeadSetupProUI.Model.ConfigurationPreference.User,
                    };
                    configurations.Add(config);
                    config = new Configuration()
                    {
                        FeatureName = SP_FeatureName.Pause_Media_HSUP.ToString(),
                        FeatureValue = IsPauseMediaChecked ? SP_PauseMedia.Pause_Media_Enabled_HSUP.ToString() : SP_PauseMedia.Pause_Media_Disabled_HSUP.ToString(),
                        IsLocked = false,
                        Preference = HeadSetupProUI.Model.ConfigurationPreference.User,
                    };
                    configurations.Add(config);
                    config = new Configuration()
                    {
                        FeatureName = SP_FeatureName.Always_Audio_HSUP.ToString(),
                        FeatureValue = IsAlwaysAudioChecked ? SP_AlwaysAudio.Always_Audio_ON_HSUP.ToString() : SP_AlwaysAudio.Always_Audio_OFF_HSUP.ToString(),
                        IsLocked = false,
                        Preference = HeadSetupProUI.Model.ConfigurationPreference.User,
                    };
                    configurations.Add(config);
                    isCCSettingsUpdated = true;
                }
                // Unlike the device save, the log line includes the full JSON, and the target id
                // is fixed to WebToolWindows.
                string configItems = Newtonsoft.Json.JsonConvert.SerializeObject(configurations);
                IsSaveButtonEnabled = false;
                EnableOtherControlDuringConfiguration(false);
                CommonService.LogMsg("Calling Agent Method to Save Softphone Settings Configuration" + configItems);
                ISetChangedConfigs("WebToolWindows", configItems);
            }

            catch (Exception ex)
            {
                CommonService.LogError("SaveSoftPhoneSettings: " + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Result handler for a save. Whatever the outcome, it clears the softphone re-entry guard
        /// and unlocks the controls. It shows a popup only on failure, named with deviceSelected's
        /// display name, or blank when none is set.
        /// </summary>
        public void GetSaveConfigurationStatus(bool isSucess)
        {
            isAgentSaveCCConfigSent = false;
            EnableOtherControlDuringConfiguration(true);
            PopupWindows.ConfigurationStatusWindow configurationStatusWindow = null;
            string deviceName = deviceSelected != null ? deviceSelected.DisplayName : string.Empty;
            if (!isSucess)
            {
                configurationStatusWindow = new PopupWindows.ConfigurationStatusWindow(Resources.ConfigurationFailed, "Failure", deviceName);
                ShowConfigurationStatusWindow(configurationStatusWindow);
            }
        }
        /// <summary>
        /// Result handler for a restore. It unlocks the controls and shows a popup only on success;
        /// failures show nothing here, and isAgentSaveCCConfigSent is left unchanged.
        /// </summary>
        public void GetResetConfigurationStatus(bool isSucess)
        {
            EnableOtherControlDuringConfiguration(true);
            PopupWindows.ConfigurationStatusWindow configurationStatusWindow = null;
            string deviceName = deviceSelected != null ? deviceSelected.DisplayName : string.Empty;
            if (isSucess)
            {
                configurationStatusWindow = new PopupWindows.ConfigurationStatusWindow(Resources.RestoreConfigurationSuccessful, "Successful", deviceName);
                ShowConfigurationStatusWindow(configurationStatusWindow);
            }
        }

        /// <summary>
        /// Chooses the removal message by adapter: DECT and USB DECT share one text, Connexant has
        /// another, and any other adapter shows no popup.
        /// </summary>
        private void DisplayPopupToRemoveDevice(DeviceConfigurationSettings deviceSelected)
        {
            PopupWindows.ConfigurationStatusWindow configurationStatusWindow = null;
            if (deviceSelected.IfwAdapter == Constants.IfwAdapter.DECT || deviceSelected.IfwAdapter == Constants.IfwAdapter.USBDECT)
            {
                configurationStatusWindow = new PopupWindows.ConfigurationStatusWindow(Resources.RemoveDectDeviceForConifguration, "RemoveDevice", string.Empty);
            }
            else if (deviceSelected.IfwAdapter == Constants.IfwAdapter.CONNEXANT)
            {
                configurationStatusWindow = new PopupWindows.ConfigurationStatusWindow(Resources.RemoveConnexantDeviceForConifguration, "RemoveDevice", string.Empty);
            }
            if (configurationStatusWindow != null)
            {
                ShowConfigurationStatusWindow(configurationStatusWindow);
            }
        }
        /// <summary>
        /// Logs the closing and restores the main window's normal opacity.
        /// </summary>
        private void configurationStatusWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            CommonService.LogMsg("ConfigurationStatus Window Closed");
            CommonService.SetMainWindowNormalOpacity();
        }
        /// <summary>
        /// Locks or unlocks restore, the tab control, the options menu and tab accessibility
        /// together; callers set the save button separately.
        /// </summary>
        public void EnableOtherControlDuringConfiguration(bool isEnable)
        {
            IsRestoreButtonEnabled = isEnable;
            IsTabControlEnabled = isEnable;
            OptionsMenuViewModel.IsOptionsMenuEnabled = isEnable;
            MainWindow.SetTabAccessibilty(isEnable);

        }
        /// <summary>
        /// Works like EnableOtherControlDuringConfiguration, but leaves the restore button alone
        /// and always sets EnableSettingsTabControl to true, whatever isEnable is.
        /// </summary>
        public void EnableAllButtons(bool isEnable)
        {
            IsTabControlEnabled = isEnable;
            OptionsMenuViewModel.IsOptionsMenuEnabled = isEnable;
            MainWindow.SetTabAccessibilty(isEnable);
            EnableSettingsTabControl = true;
        }
    }
}
