/*
 * Decides whether the settings Save button is enabled and whether a reboot warning shows, by
 * comparing the selected entry's on-screen choices with the values last reported for it.
 * UpdateSaveRestoreButton has two paths. For the entry whose DeviceId is "WebToolWindows", it
 * compares an ordered list of chosen values with defaults from GetDefaultHeadset,
 * GetDefaultSoftPhone and the softphone CCConfigs in MainWindowViewModel. For a real device, it
 * compares the configs reported in UpdatesViewModel.connectedDevicesList with the on-screen
 * DeviceSettings. DisableSPDropDown locks or unlocks the softphone settings, RefreshSettingsPage
 * resets the button and warning before rebuilding the page, and the remaining handlers re-run the
 * check or update the sidetone setting.
 */
using HeadSetupProUI.Constants;
using HeadSetupProUI.Model;
using HeadSetupProUI.Model.Device;
using HeadSetupProUI.PopupWindows;
using HeadSetupProUI.Properties;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;

namespace HeadSetupProUI.ViewModel
{
    public partial class SettingsViewModel : ViewModelBase
    {
        /// <summary>
        /// These fields are static, so their values are shared by every SettingsViewModel instance
        /// rather than belonging to one.
        /// </summary>
        private static bool isAgentSaveCCConfigSent = false;
        private static GroupConfigurationSettings Softphone_Integration_HSUP = null;
        private static List<DeviceConfiguration> DEVICE_SETTINGS_CONFIGS = null;
        private static DeviceConfigurationSettings DEVICE_FOR_SI = null;
        public static ColorPickerWindow colorPickerPopupWindow = null;
        public static ManagePairedDeviceWindow managePairedDeviceWindow = null;

        public static bool IsVPLangChangeCallbackOccured = false;
        private static Dictionary<string, string> VpLanguageChangeMsg = new Dictionary<string, string>();
        public static string VP_LanguageChange_Success_Msg = string.Empty;
        public static string LastVPchangedDeviceID = string.Empty;

        public void UpdateSaveRestoreButton(bool isCallBackRecieved)
        {
            try
            {
                // Read from a static list on UpdatesViewModel; it is used to find the headset
                // named in the web tool path and to match the selected device in the device path.
                List<DeviceInfo> connectedDeviceList = UpdatesViewModel.connectedDevicesList;
                Configuration configs = null;
                if (MainWindowViewModel.connectedSoftPhoneSettings != null && MainWindowViewModel.connectedSoftPhoneSettings.CCConfigs != null)
                {
                    // Holds the Default_Softphone_HSUP entry, or null when the agent sent none;
                    // its Preference later decides whether the softphone drop-down is locked.
                    configs = MainWindowViewModel.connectedSoftPhoneSettings.CCConfigs.Where(s => s.FeatureName == SP_FeatureName.Default_Softphone_HSUP.ToString()).FirstOrDefault();
                }
                DeviceConfigurationSettings deviceSelected = SelectedDevice;
                string defaultDeviceSelected = string.Empty;
                if (deviceSelected != null)
                {
                    // Null groups are removed in place on the selected entry, so the loops below
                    // and the group count test see only real groups.
                    deviceSelected.GroupConfigurationSettings.RemoveAll(gcs => gcs == null);
                }
             
                // Web tool path: this block always ends in the return below, so the device path is
                // never reached for this entry.
                if (deviceSelected != null && deviceSelected.DeviceId == "WebToolWindows")
                {                   
                    IsRebootMessageVisible = Visibility.Collapsed;
                    if (generalConfigurationSettings != null && generalConfigurationSettings.GroupConfigurationSettings != null)
                    {
                        // Non-blank selections are gathered in group and setting order. The
                        // comparison below is order-sensitive, so this order must match the order
                        // in which the saved list is built: headset, softphone, then the four
                        // softphone features.
                        List<string> currentConfigValues = new List<string>();                 
                        foreach (GroupConfigurationSettings curGroupConfigs in deviceSelected.GroupConfigurationSettings)
                        {
                            if (curGroupConfigs.DeviceSettings != null)
                            {
                                foreach (DeviceSetting devConfigs in curGroupConfigs.DeviceSettings)
                                {
                                    if (!string.IsNullOrWhiteSpace(devConfigs.SelectedFeatureItem))
                                    {
                                        currentConfigValues.Add(devConfigs.SelectedFeatureItem);
                                    }
                                    if (devConfigs.FeatureGroupName == Resources.Headset_HSUP)
                                    {
                                        // Keeps the headset choice, even when blank, for the
                                        // visibility logic further down; if several settings
                                        // match, the last one wins.
                                        defaultDeviceSelected = devConfigs.SelectedFeatureItem;
                                    }
                                }
                            }
                        }

                        // Built in a fixed order: default headset, default softphone, then busy
                        // light, integration level, status sync and mute notification, each only
                        // when it qualifies.
                        List<string> savedConfigValues = new List<string>();

                        string defaultHeadset = GetDefaultHeadset();

                        if (!string.IsNullOrWhiteSpace(defaultHeadset))
                        {
                            savedConfigValues.Add(defaultHeadset);
                        }

                        string defaultSoftphone = GetDefaultSoftPhone();

                        if (!string.IsNullOrWhiteSpace(defaultSoftphone))
                        {
                            savedConfigValues.Add(defaultSoftphone);
                        }

                        // The four softphone feature values join the saved list only when the
                        // entry has exactly four groups; otherwise only headset and softphone are
                        // compared.
                        if (deviceSelected.GroupConfigurationSettings.Count == 4)
                        {
                            Configuration _softphoneConfigs = null;
                            DeviceInfo? defaultDevice = null;

                            List<DeviceInfo> connectedDeviceInfo = MainWindowViewModel.connectedDevices;
                            if (connectedDeviceInfo != null)
                            {
                                // The first connected device flagged isDefault supplies the
                                // feature list that decides which softphone values count.
                                defaultDevice = connectedDeviceInfo.FirstOrDefault(x => x.isDefault);
                            }
                        
                            List<string> softphoneConfigValues = new List<string>();

                            if (defaultDevice.HasValue && !string.IsNullOrWhiteSpace(defaultDevice.Value.softphoneFeatures))
                            {
                                // softphoneFeatures is a JSON array of feature-name strings; a
                                // missing default device or a blank string leaves the list empty,
                                // so none of the four features is added.
                                softphoneConfigValues = JsonConvert.DeserializeObject<List<string>>(defaultDevice.Value.softphoneFeatures);
                            }

                            if (MainWindowViewModel.connectedSoftPhoneSettings != null && MainWindowViewModel.connectedSoftPhoneSettings.CCConfigs != null)
                            {
                                _softphoneConfigs = MainWindowViewModel.connectedSoftPhoneSettings.CCConfigs.Where(s => s.FeatureName == SP_FeatureName.Busy_Light_HSUP.ToString()).FirstOrDefault();
                            }
                            // A feature value is added only when it is non-blank and some entry in
                            // the device's feature list contains the feature name as a substring.
                            if (_softphoneConfigs != null && !string.IsNullOrWhiteSpace(_softphoneConfigs.FeatureValue) && softphoneConfigValues.Any(y => y.Contains(_softphoneConfigs.FeatureName)))
                            {
                                savedConfigValues.Add(_softphoneConfigs.FeatureValue);
                            }
                            if (MainWindowViewModel.connectedSoftPhoneSettings != null && MainWindowViewModel.connectedSoftPhoneSettings.CCConfigs != null)
                            {
                                _softphoneConfigs = MainWindowViewModel.connectedSoftPhoneSettings.CCConfigs.Where(s => s.FeatureName == SP_FeatureName.Busy_Light_Integration_Level_HSUP.ToString()).FirstOrDefault();
                            }
                            // Same rule as the others, but an integration level of "NA" is also
                            // left out, so it never shows up as a saved value.
                            if (_softphoneConfigs != null && !string.IsNullOrWhiteSpace(_softphoneConfigs.FeatureValue) && !_softphoneConfigs.FeatureValue.Equals("NA")
                                && softphoneConfigValues.Any(y => y.Contains(_softphoneConfigs.FeatureName)))
                            {
                                savedConfigValues.Add(_softphoneConfigs.FeatureValue);
                            }

                            if (MainWindowViewModel.connectedSoftPhoneSettings != null && MainWindowViewModel.connectedSoftPhoneSettings.CCConfigs != null)
                            {
                                _softphoneConfigs = MainWindowViewModel.connectedSoftPhoneSettings.CCConfigs.Where(s => s.FeatureName == SP_FeatureName.Headset_Status_Sync_HSUP.ToString()).FirstOrDefault();
                            }
                            if (_softphoneConfigs != null && !string.IsNullOrWhiteSpace(_softphoneConfigs.FeatureValue) && softphoneConfigValues.Any(y => y.Contains(_softphoneConfigs.FeatureName)))
                            {
                                savedConfigValues.Add(_softphoneConfigs.FeatureValue);
                            }
                            if (MainWindowViewModel.connectedSoftPhoneSettings != null && MainWindowViewModel.connectedSoftPhoneSettings.CCConfigs != null)
                            {
                                _softphoneConfigs = MainWindowViewModel.connectedSoftPhoneSettings.CCConfigs.Where(s => s.FeatureName == SP_FeatureName.Mute_Notification_HSUP.ToString()).FirstOrDefault();
                            }
                            if (_softphoneConfigs != null && !string.IsNullOrWhiteSpace(_softphoneConfigs.FeatureValue) && softphoneConfigValues.Any(y => y.Contains(_softphoneConfigs.FeatureName)))
                            {
                                savedConfigValues.Add(_softphoneConfigs.FeatureValue);
                            }

                        }

                        // Any difference enables Save. For example, current [A, B] against saved
                        // [A, C] fails SequenceEqual, the counter becomes 1, and Save is enabled
                        // even when no checkbox changed. Lists of different length also count as a
                        // difference.
                        int settingSaveButton = 0;

                        if (currentConfigValues != null && savedConfigValues != null && (!currentConfigValues.SequenceEqual(savedConfigValues)))
                        {
                            settingSaveButton++;
                        }
                        int callControlSettings = 0;
                        // Each call-control checkbox is compared with its stored setting, and
                        // every mismatch adds one.
                        if (IsDisableCCChecked != GetDisableCCSetting())
                        {
                            callControlSettings++;
                        }
                        if (IsPauseMediaChecked != GetPauseMediaSetting())
                        {
                            callControlSettings++;
                        }
                        if (IsAlwaysAudioChecked != GetAlwaysAudioSetting())
                        {
                            callControlSettings++;
                        }
                        if (callControlSettings > 0 || settingSaveButton>0)
                        {
                            IsSaveButtonEnabled = true;
                        }
                        else
                        {
                            IsSaveButtonEnabled = false;
                        }
                       
                        // Visibility and drop-down locking are updated only when a headset is
                        // chosen; with a blank choice they keep their previous state.
                        if (!string.IsNullOrWhiteSpace(defaultDeviceSelected))
                        {
                            // The display name is cut at the first "(" and trimmed, so "Headset X
                            // (2)" becomes "Headset X", and must then equal deviceName exactly.
                            DeviceInfo? currentDevice = connectedDeviceList?.
                            FirstOrDefault(x => x.deviceName == defaultDeviceSelected.Split('(').FirstOrDefault().Trim());
                            if (currentDevice.HasValue && !string.IsNullOrWhiteSpace(currentDevice.Value.softphoneFeatures))
                            {
                                var features = JsonConvert.DeserializeObject<List<string>>(currentDevice.Value.softphoneFeatures);
                                if (features != null && features.Count > 0)
                                {
                                    // The Always Audio checkbox shows only when the device lists
                                    // Always_Audio_HSUP. It is collapsed when no device matches,
                                    // when the JSON is blank, or when the list is empty.
                                    if (features.Contains(SP_FeatureName.Always_Audio_HSUP.ToString()))
                                    {
                                        IsAlwaysAudioVisible = Visibility.Visible;
                                    }
                                    else
                                    {
                                        IsAlwaysAudioVisible = Visibility.Collapsed;
                                    }
                                }
                                else
                                {
                                    IsAlwaysAudioVisible = Visibility.Collapsed;
                                }
                            }
                            else
                            {
                                IsAlwaysAudioVisible = Visibility.Collapsed;
                            }
                            // A matched device without dual softphone support shows the
                            // disable-call-control controls and always locks the softphone
                            // drop-down. When no device matches, the else branch runs.
                            if (currentDevice.HasValue && !currentDevice.Value.dualSoftphoneSupport)
                            {
                                IsDisableCCVisible = Visibility.Visible;
                                IsDisableCCMessageVisible = Visibility.Visible;
                                TabHeight = "391";
                                DisableSPDropDown(true);
                            }
                            else
                            {
                                IsDisableCCVisible = Visibility.Collapsed;
                                IsDisableCCMessageVisible = Visibility.Collapsed;
                                TabHeight = "398";
                                // With dual support, the lock follows the Default_Softphone_HSUP
                                // preference: Tenant locks and any other preference unlocks. When
                                // the entry is missing, the CCConfigs count (0 when null) is
                                // logged and the drop-down is unlocked.
                                if (configs != null)
                                {
                                    if (configs.Preference == ConfigurationPreference.Tenant)
                                    {
                                        DisableSPDropDown(true);
                                    }
                                    else
                                    {
                                        DisableSPDropDown(false);
                                    }
                                }
                                else
                                {
                                    CommonService.LogError("(UpdateSaveRestoreButton)-Received empty SoftPhoneSettings from Agent :: CCConfigs: " + (MainWindowViewModel.connectedSoftPhoneSettings?.CCConfigs?.Count ?? 0));
                                    DisableSPDropDown(false);
                                }
                            }
                        }
                    }
                    return;
                }
                // Device path: when no device is selected or nothing is connected, the Save and
                // reboot states below are left unchanged.
                IsDisableCCMessageVisible = Visibility.Collapsed;
                if (deviceSelected != null && connectedDeviceList != null && connectedDeviceList.Count > 0)
                {

                    IsDisableCCVisible = Visibility.Visible;                   
                    TabHeight = "400";
                    DeviceInfo deviceInfoConnected = connectedDeviceList.FirstOrDefault(x => x.deviceId == deviceSelected.DeviceId);                    
                    List<Configuration> selectedDeviceConfigs = DeserializeConfigValues(deviceInfoConnected.configs);

                    if (selectedDeviceConfigs != null && selectedDeviceConfigs.Count > 0)
                    {
                        // "NA" values and Boost_Charge are dropped first, so they can never count
                        // as changes.
                        selectedDeviceConfigs.RemoveAll(x => x.FeatureValue == "NA");
                        selectedDeviceConfigs.RemoveAll(x => x.FeatureName == "Boost_Charge");                       
                        List<DeviceSetting> deviceSettings = deviceSelected.GroupConfigurationSettings.SelectMany(x => x.DeviceSettings).ToList();
                        // Keeps each reported config that has no on-screen setting with both the
                        // same name and the same value. For example, if the device reports 5 and
                        // the screen selects 7, the config stays; if the screen selects 5, it is
                        // dropped.
                        List<Configuration> currentConfigSettings = selectedDeviceConfigs.Where(p => !deviceSettings.
                        Any(l => p.FeatureName == l.FeatureName
                        && p.FeatureValue == l.SelectedFeatureItem)).ToList();                       
                        // At least one kept config must match a setting by name, and that setting
                        // must have a non-null selection. Configs with no on-screen counterpart
                        // alone do not count as a change.
                        bool isSettingChanged = currentConfigSettings.Any(r => deviceSettings.Where(d => d.SelectedFeatureItem != null).Select(s => s.FeatureName).Contains(r.FeatureName));
                        // Splits the changes into those whose setting is marked reboot-required
                        // and those whose drop-down setting is marked warning-required, where the
                        // config carries Options.
                        List<Configuration> settingsNeedDevReboot = currentConfigSettings.Where(p => deviceSettings.
                        Any(l => p.FeatureName == l.FeatureName && l.IsRebootRequired == AgentEventMap.IsConfigForDeviceReboot.YES.ToString())).ToList();                        
                        List<Configuration> restartWarningMessageForFeatures = currentConfigSettings.Where(p => deviceSettings.
                        Any(l => p.FeatureName == l.FeatureName && l.IsWarningRequired == AgentEventMap.IsConfigForDeviceReboot.YES.ToString()
                        && l.ControlType==DeviceSettingControlType.DropDown.ToString())
                        && p.Options != null).ToList();                        
                        // Checked against the names in the ModiRebootConfigs enum; only the
                        // ModiBTH case below uses this result.
                        bool rebootRequiredforFeatures = currentConfigSettings.Any(r => Enum.GetNames(typeof(AgentEventMap.ModiRebootConfigs)).Contains(r.FeatureName));

                        // Both conditions must hold before the adapter-specific warning logic runs
                        // and Save can be enabled.
                        if ((currentConfigSettings != null && currentConfigSettings.Count > 0) & isSettingChanged)
                        {
                            switch (deviceSelected.IfwAdapter)
                            {
                                case (int)AgentEventMap.IfwAdapterType.ModiBTD:
                                    // For ModiBTD, the reboot message takes precedence over the
                                    // warning message when both kinds of change are present.
                                    if ((settingsNeedDevReboot != null && settingsNeedDevReboot.Count > 0) || (restartWarningMessageForFeatures != null && restartWarningMessageForFeatures.Count > 0))
                                    {
                                        IsRebootMessageVisible = Visibility.Visible;
                                        if (settingsNeedDevReboot.Count > 0)
                                        {
                                            RebootWarningMsg = Resources.RebootDevice;
                                        }
                                        else if (restartWarningMessageForFeatures.Count > 0)
                                        {
                                            RebootWarningMsg = Resources.WarningDeviceMsg;
                                        }
                                    }
                                    else
                                    {
                                        IsRebootMessageVisible = Visibility.Collapsed;
                                    }
                                    break;

                                case (int)AgentEventMap.IfwAdapterType.ModiBTH:
                                    // Version compares each component as a number, so 1.3.46 and
                                    // 1.3.100 show the message while 1.3.45 does not. A firmware
                                    // string Version cannot parse throws, and the outer catch logs
                                    // it.
                                    Version firmwareVersion = new Version(deviceInfoConnected.firmwareVersion);
                                    Version latestFirmwareVersionRequired = new Version("1.3.45");
                                    RebootWarningMsg = Resources.RebootDevice;
                                    IsRebootMessageVisible = rebootRequiredforFeatures && (firmwareVersion > latestFirmwareVersionRequired) ? Visibility.Visible : Visibility.Collapsed;
                                    break;

                                default:
                                    IsRebootMessageVisible = Visibility.Collapsed;
                                    break;
                            }
                            // Save follows EnableSettingsTabControl instead of being set to true,
                            // so a disabled tab keeps Save off even when settings have changed.
                            IsSaveButtonEnabled = EnableSettingsTabControl;

                         }
                        else
                        {
                            // No qualifying change: the warning is hidden and Save is disabled.
                            IsRebootMessageVisible = Visibility.Collapsed;
                            IsSaveButtonEnabled = false;
                        }
                    }                   
                }
            }
            catch (Exception ex)
            {
                // Failures are logged only. Any property set before the exception keeps its new
                // value.
                CommonService.LogError("UpdateSaveRestoreButton: " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Sets IsFeatureDisabled on every setting, in every group of the selected entry, whose
        /// FeatureGroupName equals the softphone resource. Nothing happens when no entry is
        /// selected.
        /// </summary>
        public void DisableSPDropDown(bool isDropDownDisabled)
        {
            try
            {
                DeviceConfigurationSettings deviceSelected = SelectedDevice;
                List<GroupConfigurationSettings> groupConfigurationSettings = null;

                if (deviceSelected != null)
                {
                    groupConfigurationSettings = deviceSelected.GroupConfigurationSettings;
                    if (groupConfigurationSettings != null)
                    {
                        foreach (GroupConfigurationSettings currentGroup in groupConfigurationSettings)
                        {
                            if (currentGroup.DeviceSettings != null)
                            {
                                foreach (DeviceSetting currentSetting in currentGroup.DeviceSettings)
                                {
                                    if (currentSetting.FeatureGroupName == Resources.Softphone_HSUP)
                                    {
                                        currentSetting.IsFeatureDisabled = isDropDownDisabled;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("DisableSPDropDown: " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Success enables transfer, and every other status value disables it. The page is then
        /// rebuilt in either case.
        /// </summary>
        public void CallBackForTransferCall(int val)
        {
            if (val == (int)SwitchAgentCallResponseStatus.STATUS_SUCCESS)
            {
                isCallTransferEnabled = true;
            }
            else if (val != (int)SwitchAgentCallResponseStatus.STATUS_SUCCESS)
            {
                isCallTransferEnabled = false;
            }

            RefreshSettingsPage();
        }

        public void RefreshSettingsPage()
        {
            try
            {
                // The warning and Save are reset before the rebuild, so the page starts from a
                // state with no pending changes.
                IsRebootMessageVisible = Visibility.Collapsed;
                IsSaveButtonEnabled = false;
                List<DeviceInfo> devices = MainWindowViewModel.connectedDevices;
                UpdateSettingsPage(devices);
            }
            catch (Exception ex)
            {
                CommonService.LogError("RefreshSettingsPage: " + ex.Message + ex.StackTrace);
            }
        }

        private bool CanConfigureExecute(object obj)
        {
            return true;
        }

        private void ConfigureButton_Click(object obj)
        {
            try
            {
                // Opens the Windows Sound control panel. The returned process handle is released
                // at once, and ?. covers the case where Process.Start returns no process.
                Process.Start("mmsys.cpl")?.Dispose();
            }
            catch (Exception ex)
            {
                CommonService.LogError("ConfigureButton_Click: " + ex.Message + ex.StackTrace);
            }
        }

        private bool CanDisableCCExecute(object obj)
        {
            return true;
        }

        /// <summary>
        /// Re-runs the Save check, so toggling a call-control checkbox updates the button straight
        /// away.
        /// </summary>
        private void DisableCallControl_Click(object obj)
        {
            try
            {
                this.UpdateSaveRestoreButton(this.IsCallBackRecieved);
            }
            catch (Exception ex)
            {
                CommonService.LogError("DisableCallControl_Click: " + ex.Message + ex.StackTrace);
            }
        }

        public void SidetoneMuteStatusToggled(int sliderValue, int muteStatus)
        {
            try
            {
                // Works on a list copy of ConfigurationSettings; the setting objects inside are
                // the same ones, so the changes below apply to them directly.
                List<DeviceConfigurationSettings> currentConfigSettings = ConfigurationSettings.ToList();

                // The device is matched by DeviceName. The group is chosen when its
                // FeatureGroupName is contained in "Sidetone_Modi", a reverse substring test. The
                // setting must have FeatureName exactly equal to Sidetone_Modi.
                DeviceSetting deviceSettingsForSideToneMute = currentConfigSettings.FirstOrDefault(x => x.DeviceName.Equals(SelectedDevice.DeviceName))
                .GroupConfigurationSettings.FirstOrDefault(y => SelectedFeatureName.Sidetone_Modi.ToString().Contains(y.FeatureGroupName))
                .DeviceSettings.FirstOrDefault(c => c.FeatureName.Equals(SelectedFeatureName.Sidetone_Modi.ToString()));
                deviceSettingsForSideToneMute.IsDeleteButtonEnabled = true;
                // The slider value is written to both the displayed value and the selected value,
                // so they stay in step.
                deviceSettingsForSideToneMute.IntegerUpDownValue = sliderValue;
                deviceSettingsForSideToneMute.IntegerUpDownSelectedValue = sliderValue;

                // A mute status of 0 shows the mute icon and 1 shows the unmute icon; any other
                // value leaves the current icon in place.
                if (muteStatus == 0)
                {
                    deviceSettingsForSideToneMute.ButtonImage = new BitmapImage(new Uri(this.localFolderPath + "\\Logos\\sidetone_mute.png"));
                }
                else if (muteStatus == 1)
                {
                    deviceSettingsForSideToneMute.ButtonImage = new BitmapImage(new Uri(this.localFolderPath + "\\Logos\\sidetone_unmute.png"));
                }

                // Assigning a new collection, rather than editing the old one, replaces the whole
                // list that ConfigurationSettings exposes.
                this.ConfigurationSettings = new ObservableCollection<DeviceConfigurationSettings>(currentConfigSettings);
            }
            catch (Exception ex)
            {
                CommonService.LogError("SidetoneMuteStatusToggled: " + ex.Message + ex.StackTrace);
            }
        }

        public DeviceConfigurationSettings GetSelectedDeviceInSettings()
        {
            // Returns the backing field directly, without going through the SelectedDevice
            // property.
            return this.selectedDevice;
        }

        private bool IsDefaultHeadsetName(string headsetName)
        {
            // The comparison ignores case because both sides are lowercased before comparing.
            return headsetName.ToLower() == GetDefaultHeadset().ToLower();
        }

        private bool IsDefaultHeadsetDevice(DeviceInfo device)
        {
            return device.isDefault;
        }
    }
}
