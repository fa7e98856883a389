/*
 * Builds the Softphone settings page model from the device configuration template, the connected
 * device list and the softphone settings shared through MainWindowViewModel.
 * AddGeneralConfiguration walks the template groups of a fixed "WebToolWindows" pseudo-device. It
 * turns the headset and softphone groups into dropdown settings and turns the general group into
 * pause-media, disable-call-control and always-audio flags on this view model. Helper methods
 * supply the dropdown entries, the current defaults and the display names mapped through a JSON
 * file. The GetConnected*List methods build standalone Headset and Softphone groups. Several
 * methods catch and log exceptions and then return a default or partly built result.
 */
using HeadSetupProUI.Constants;
using HeadSetupProUI.Model;
using HeadSetupProUI.Model.Device;
using HeadSetupProUI.View;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;

namespace HeadSetupProUI.ViewModel
{
    public partial class SettingsViewModel : ViewModelBase
    {
        #region Public Methods

        /// <summary>
        /// Builds a fresh settings model for the softphone pseudo-device, stores it in
        /// generalConfigurationSettings and returns it. If any step throws, it logs and returns
        /// null, though the field may still hold a partly filled object. connectedDevicesList may
        /// be null or empty. It decides the default device, the headset dropdown entries, and which
        /// softphone and general controls are disabled or hidden.
        /// </summary>
        public DeviceConfigurationSettings AddGeneralConfiguration(List<DeviceInfo> connectedDevicesList)
        {
            DeviceConfigurationSettings devConfigSettings = null;

            try
            {
                // A new object replaces the field on every call, so any reference taken to the
                // previous model keeps pointing at the old one.
                generalConfigurationSettings = new DeviceConfigurationSettings();
                generalConfigurationSettings.DeviceId = "WebToolWindows";
                generalConfigurationSettings.DeviceName = Properties.Resources.Softphone;
                generalConfigurationSettings.DisplayName = Properties.Resources.Softphone;
                // Set only Softphone mode enabled or dropdown in CC device
                generalConfigurationSettings.IfwAdapter = 0;
                generalConfigurationSettings.IsModeHeaderVisible = Visibility.Collapsed;

                List<GroupConfigurationSettings> groupConfigurationSettingsList = new List<GroupConfigurationSettings>();
                // The language code feeds every GetResourceValue lookup below, so group and
                // feature labels are localized once, when the model is built.
                string languagePreference = ViewModelBase.OptionsMenuViewModel.GetLanguageCode();

                // This may be null; every lookup below reaches CCConfigs through ?. so a null
                // settings object behaves like an empty configuration list.
                SoftPhoneSettings softphoneSettings = MainWindowViewModel.connectedSoftPhoneSettings;
                List<DeviceConfiguration> deviceSettingsConfig = null;
                // The already loaded DEVICE_SETTINGS_CONFIGS list is used when present; otherwise
                // the configuration is read from file here.
                if (DEVICE_SETTINGS_CONFIGS != null)
                {
                    deviceSettingsConfig = DEVICE_SETTINGS_CONFIGS;
                }
                else
                {
                    deviceSettingsConfig = ReadDeviceConfigFromFile();
                }
                // A synthetic DeviceInfo with the same id, name and adapter 0 as the settings
                // object selects this pseudo-device's template from the configuration list.
                DeviceInfo deviceInfo = new DeviceInfo();
                deviceInfo.deviceName = "WebToolWindows";
                deviceInfo.deviceId = "WebToolWindows";
                deviceInfo.ifwAdapter = 0;
                DeviceConfigurationSettings devConfig = GetDeviceConfiguration(deviceSettingsConfig, deviceInfo);
                DEVICE_FOR_SI = devConfig;
                // This one list is shared through the loop: GetHSUPConnectedHSList and
                // GetHSUPConnectedSPList append to it by ref.
                List<string> featureValues = new List<string>();
                DeviceInfo? connectedDefaultDevice = null;

                if (connectedDevicesList != null && connectedDevicesList.Count > 0)
                {
                    // Only the first device flagged isDefault is taken; DeviceInfo is a nullable
                    // struct here, so when no device is default, HasValue stays false.
                    connectedDefaultDevice = connectedDevicesList.FirstOrDefault(item => item.isDefault == true);
                }

                Configuration softPhoneConfig = null;
                bool isSoftphoneIntegrationFeatureExist = false;
                // Template groups are visited in stored order. Only Headset_HSUP, Softphone_HSUP
                // and General_HSUP produce an output group. Softphone_Integration_HSUP only sets a
                // flag that is handled after the loop, and any other group is dropped.
                foreach (GroupConfigurationSettings groupSetting in devConfig.GroupConfigurationSettings)
                {
                    if (groupSetting.FeatureGroupName.Equals(SoftphoneTabGroups.Headset_HSUP.ToString())
                        || groupSetting.FeatureGroupName.Equals(SoftphoneTabGroups.Softphone_HSUP.ToString())
                        || groupSetting.FeatureGroupName.Equals(SoftphoneTabGroups.General_HSUP.ToString()))
                    {
                        // The output group keeps the template order but gets a localized name, so
                        // later comparisons against this list must use localized names, as the
                        // RemoveAll below does.
                        GroupConfigurationSettings devGroupSettings = new GroupConfigurationSettings();
                        devGroupSettings.FeatureGroupName = GetResourceValue(groupSetting.FeatureGroupName, languagePreference);
                        devGroupSettings.FeatureGroupOrder = groupSetting.FeatureGroupOrder;
                        devGroupSettings.DeviceSettings = new List<DeviceSetting>();
                        // For General_HSUP the branch below does not use the current feature. It
                        // therefore repeats the same work once per template feature and adds
                        // nothing to DeviceSettings; that group's state lives in view model flags
                        // instead.
                        foreach (DeviceSetting feature in groupSetting.DeviceSettings)
                        {
                            if (groupSetting.FeatureGroupName.Equals(SoftphoneTabGroups.Headset_HSUP.ToString()) ||
                                groupSetting.FeatureGroupName.Equals(SoftphoneTabGroups.Softphone_HSUP.ToString()))
                            {
                                DeviceSetting deviceSetting = new DeviceSetting();
                                deviceSetting.FeatureGroupName = GetResourceValue(feature.FeatureGroupName, languagePreference);
                                deviceSetting.FeatureGroupOrder = feature.FeatureGroupOrder;
                                deviceSetting.FeatureName = feature.FeatureName;
                                deviceSetting.FeatureNameLocalized = GetResourceValue(feature.FeatureName, languagePreference);
                                deviceSetting.FeatureOrder = feature.FeatureOrder;
                                deviceSetting.FeatureDescription = GetResourceValue(feature.FeatureDescription, languagePreference);
                                // A localized name wider than 140 pixels, as measured by
                                // GetNumberOfPixelForFeatureName, turns on tooltips for both the
                                // name and the button; a null name is never measured.
                                if (deviceSetting.FeatureNameLocalized != null && GetNumberOfPixelForFeatureName(deviceSetting.FeatureNameLocalized).Width > 140)
                                {
                                    deviceSetting.FeatureNameToolTipEnabled = Visibility.Visible;
                                    deviceSetting.ButtonToolTipEnabled = Visibility.Visible;
                                }
                                // Descriptions are measured only when non-empty and get a tooltip
                                // above 180 pixels, a different limit from the 140 used for names.
                                if (!string.IsNullOrEmpty(deviceSetting.FeatureDescription) && GetNumberOfPixelForDescription(deviceSetting.FeatureDescription).Width > 180)
                                {
                                    deviceSetting.IsToolTipEnabled = Visibility.Visible;
                                }
                                deviceSetting.ModeMargin = "8,5";
                                if (SP_FeatureName.Default_Headset_HSUP.ToString() == feature.FeatureName)
                                {
                                    // A null softphoneSettings passes a null list, which
                                    // GetSoftPhoneConfigurationForFeature treats as empty, so the
                                    // fallback branch below runs.
                                    softPhoneConfig = GetSoftPhoneConfigurationForFeature(softphoneSettings?.CCConfigs, SP_FeatureName.Default_Headset_HSUP.ToString());
                                    if (softPhoneConfig != null)
                                    {
                                        deviceSetting.IsLocked = softPhoneConfig.IsLocked;
                                        deviceSetting.Preference = softPhoneConfig.Preference;
                                    }
                                    else
                                    {
                                        // With no stored configuration the setting falls back to
                                        // locked with User preference, which leaves the dropdown
                                        // enabled.
                                        deviceSetting.IsLocked = true;
                                        deviceSetting.Preference = ConfigurationPreference.User;
                                    }
                                    // A Tenant preference disables the dropdown; any other
                                    // preference leaves it editable.
                                    deviceSetting.IsFeatureDisabled = deviceSetting.Preference == ConfigurationPreference.Tenant ? true : false;
                                    // Keys are headset labels in the same "name (Bluetooth name)"
                                    // form that GetDefaultHeadset produces, and featureValues
                                    // receives those labels in the same order.
                                    deviceSetting.FeatureKeyValues = GetHSUPConnectedHSList(connectedDevicesList, ref featureValues);
                                    deviceSetting.FeatureValues = featureValues;
                                    // The default headset label is matched case-insensitively, so
                                    // a default "HS1 (Left)" selects an entry "hs1 (left)". With
                                    // no default, the first entry is chosen. If the default device
                                    // is not among the listed devices, the selection is null.
                                    deviceSetting.SelectedFeatureItem = !string.IsNullOrEmpty(GetDefaultHeadset()) ? featureValues.FirstOrDefault(x => x.ToLower() == GetDefaultHeadset().ToLower()) : featureValues.FirstOrDefault();
                                    softPhoneConfig = null;
                                    featureValues.Clear();
                                }
                                else if (SP_FeatureName.Default_Softphone_HSUP.ToString() == feature.FeatureName)
                                {
                                    // Same lookup and fallback as the headset case, but keyed on
                                    // Default_Softphone_HSUP.
                                    softPhoneConfig = GetSoftPhoneConfigurationForFeature(softphoneSettings?.CCConfigs, SP_FeatureName.Default_Softphone_HSUP.ToString());
                                    if (softPhoneConfig != null)
                                    {
                                        deviceSetting.IsLocked = softPhoneConfig.IsLocked;
                                        deviceSetting.Preference = softPhoneConfig.Preference;
                                    }
                                    else
                                    {
                                        deviceSetting.IsLocked = true;
                                        deviceSetting.Preference = ConfigurationPreference.User;
                                    }

                                    // The softphone choice is disabled when no devices are
                                    // connected, when the tenant controls it, or when a device
                                    // flagged isRecoveryDevice is in the list. The null and count
                                    // checks short-circuit before the list is searched.
                                    if (connectedDevicesList == null || connectedDevicesList.Count == 0 || deviceSetting.Preference == ConfigurationPreference.Tenant || connectedDevicesList.Contains(
                                    connectedDevicesList.FirstOrDefault(x => x.isRecoveryDevice == true)))
                                    {
                                        deviceSetting.IsFeatureDisabled = true;
                                    }
                                    else
                                    {
                                        deviceSetting.IsFeatureDisabled = false;
                                    }

                                    // Each softphone name is both key and text. The selection is
                                    // the stored value from GetDefaultSoftPhone and is not checked
                                    // against these entries.
                                    deviceSetting.FeatureKeyValues = GetHSUPConnectedSPList(softphoneSettings, ref featureValues);
                                    deviceSetting.FeatureValues = featureValues;
                                    deviceSetting.SelectedFeatureItem = GetDefaultSoftPhone();
                                    softPhoneConfig = null;
                                    featureValues.Clear();
                                }
                                if (deviceSetting != null)
                                {
                                    devGroupSettings.DeviceSettings.Add(deviceSetting);
                                }
                            }
                            else if (groupSetting.FeatureGroupName.Equals(SoftphoneTabGroups.General_HSUP.ToString()))
                            {
                                // Pause media: a Tenant preference disables the checkbox, and the
                                // lock and checked state come from the stored config. The box is
                                // checked only when FeatureValue equals Pause_Media_Enabled_HSUP.
                                // Without a config the box is enabled and locked, and its checked
                                // state is left as it was until it is reassigned further down.
                                softPhoneConfig = GetSoftPhoneConfigurationForFeature(softphoneSettings?.CCConfigs, SP_FeatureName.Pause_Media_HSUP.ToString());
                                if (softPhoneConfig != null)
                                {
                                    if (softPhoneConfig.Preference == ConfigurationPreference.Tenant)
                                    {
                                        IsPauseMediaEnabled = false;
                                    }
                                    else
                                    {
                                        IsPauseMediaEnabled = true;
                                    }
                                    this.IsPauseMediaLocked = softPhoneConfig.IsLocked;
                                    IsPauseMediaChecked = softPhoneConfig.FeatureValue.Equals(SP_PauseMedia.Pause_Media_Enabled_HSUP.ToString()) ? true : false;
                                }
                                else
                                {
                                    IsPauseMediaEnabled = true;
                                    this.IsPauseMediaLocked = true;
                                }
                                // Disable call control follows the same pattern, with
                                // Disable_Call_Control_Enabled_HSUP as the checked value and the
                                // same enabled-and-locked fallback.
                                softPhoneConfig = GetSoftPhoneConfigurationForFeature(softphoneSettings?.CCConfigs, SP_FeatureName.Disable_Call_Control_HSUP.ToString());
                                if (softPhoneConfig != null)
                                {
                                    if (softPhoneConfig.Preference == ConfigurationPreference.Tenant)
                                    {
                                        IsDisableCCEnabled = false;
                                    }
                                    else
                                    {
                                        IsDisableCCEnabled = true;
                                    }
                                    IsDisableCCLocked = softPhoneConfig.IsLocked;
                                    IsDisableCCChecked = softPhoneConfig.FeatureValue.Equals(SP_DisableCC.Disable_Call_Control_Enabled_HSUP.ToString()) ? true : false;
                                }
                                else
                                {
                                    IsDisableCCEnabled = true;
                                    IsDisableCCLocked = true;
                                }
                                // Always audio differs from the two above. This method only ever
                                // hides it, when no devices are connected. Without a stored config
                                // its enabled and checked state are left unchanged, and no lock
                                // flag is set for it.
                                softPhoneConfig = GetSoftPhoneConfigurationForFeature(softphoneSettings?.CCConfigs, SP_FeatureName.Always_Audio_HSUP.ToString());
                                if (connectedDevicesList == null || connectedDevicesList.Count == 0)
                                {
                                    IsAlwaysAudioVisible = Visibility.Collapsed;
                                }
                                if (softPhoneConfig != null)
                                {
                                    if (softPhoneConfig.Preference == ConfigurationPreference.Tenant)
                                    {
                                        IsAlwaysAudioEnabled = false;
                                    }
                                    else
                                    {
                                        IsAlwaysAudioEnabled = true;
                                    }
                                    IsAlwaysAudioChecked = softPhoneConfig.FeatureValue.Equals(SP_AlwaysAudio.Always_Audio_ON_HSUP.ToString()) ? true : false;
                                }
                                // The configure button and general settings panel are shown for
                                // this group regardless of the stored configuration.
                                devGroupSettings.IsConfigureButtonVisible = Visibility.Visible;
                                devGroupSettings.IsGeneralSettingsVisible = Visibility.Visible;
                                // The flag starts true and is first taken from the default device,
                                // but only when GetDefaultHeadset returns a non-empty label.
                                bool isDualSPSupported = true;
                                DeviceInfo? defaultConnectedDevice = null;
                                if (connectedDevicesList != null && !string.IsNullOrEmpty(GetDefaultHeadset()))
                                {
                                    defaultConnectedDevice = connectedDevicesList.FirstOrDefault(x => x.isDefault);
                                }
                                if (defaultConnectedDevice != null && defaultConnectedDevice.HasValue)
                                {
                                    isDualSPSupported = defaultConnectedDevice.Value.dualSoftphoneSupport;
                                }
                                if (connectedDevicesList != null)
                                {
                                    // For a non-null list this replaces the value from the default
                                    // device. When no CONEXANT adapter is present, FirstOrDefault
                                    // on the struct yields a default DeviceInfo whose deviceId is
                                    // null, which gives true. One CONEXANT headset in the list
                                    // gives false, so the disable-call-control option is shown.
                                    isDualSPSupported = connectedDevicesList.Where(x => x.ifwAdapter == IfwAdapters.CONEXANT).FirstOrDefault().deviceId == null ? true : false;
                                }
                                // The disable-call-control checkbox is visible only when dual
                                // softphone is not supported.
                                IsDisableCCVisible = isDualSPSupported ? Visibility.Collapsed : Visibility.Visible;
                                // These overwrite the checked states set from the stored config
                                // above with the values from GetDisableCCSetting and
                                // GetPauseMediaSetting.
                                IsDisableCCChecked = GetDisableCCSetting();
                                IsPauseMediaChecked = GetPauseMediaSetting();
                                IsPauseMediaVisible = Visibility.Visible;
                                softPhoneConfig = null;
                            }

                        }

                        groupConfigurationSettingsList.Add(devGroupSettings);
                    }
                    // Integration is offered only if the default device lists
                    // Headset_Status_Sync_HSUP in its softphoneFeatures. Without a default device
                    // the flag stays false.
                    if (groupSetting.FeatureGroupName.Equals(SoftphoneTabGroups.Softphone_Integration_HSUP.ToString()) && connectedDefaultDevice.HasValue &&
                        connectedDefaultDevice.Value.softphoneFeatures != null && connectedDefaultDevice.Value.softphoneFeatures.Contains("Headset_Status_Sync_HSUP"))
                    {
                        isSoftphoneIntegrationFeatureExist = true;
                    }
                }
                if (isSoftphoneIntegrationFeatureExist)
                {
                    // The integration group is built from the raw template group, matched by its
                    // unlocalized name, and inserted at index 2, after the first two groups added
                    // above. Insert needs at least two groups in the list; otherwise it throws,
                    // and the method logs and returns null.
                    groupConfigurationSettingsList.Insert(2, GetSoftphoneIntegration(devConfig.GroupConfigurationSettings.FirstOrDefault(nme => nme.FeatureGroupName == SoftphoneTabGroups.Softphone_Integration_HSUP.ToString()), languagePreference, connectedDefaultDevice));
                }
                else
                {
                    // The comparison uses the localized group name because the output groups carry
                    // localized names.
                    groupConfigurationSettingsList.RemoveAll(gcs => gcs.FeatureGroupName == GetResourceValue(SoftphoneTabGroups.Softphone_Integration_HSUP.ToString(), languagePreference));
                }
                generalConfigurationSettings.GroupConfigurationSettings = groupConfigurationSettingsList;
                devConfigSettings = generalConfigurationSettings;

            }
            catch (Exception ex)
            {
                // The exception text and stack trace are logged together; devConfigSettings is
                // still null here, so the caller receives null.
                CommonService.LogMsg("AddGeneralConfiguration: " + ex.Message + ex.StackTrace);
            }
            return devConfigSettings;
        }

        /// <summary>
        /// Localizes each key in order, keeping duplicates, so the result lines up index for index
        /// with featureKeys; a null featureKeys throws.
        /// </summary>
        private List<string> GetSoftphoneIntegrationFeatureValues(List<string> featureKeys, string languagePreference)
        {
            List<string> featureValues = new List<string>();
            foreach (string key in featureKeys)
            {
                featureValues.Add(GetResourceValue(key, languagePreference));
            }
            return featureValues;
        }


        /// <summary>
        /// Maps each key to its localized text. A repeated key keeps its first entry, so the
        /// dictionary can be shorter than featureKeys.
        /// </summary>
        private Dictionary<string, string> GetSoftphoneIntegrationFeatureKeyValues(List<string> featureKeys, string languagePreference)
        {
            Dictionary<string, string> featureKeyValues = new Dictionary<string, string>();
            foreach (string key in featureKeys)
            {
                if (!featureKeyValues.ContainsKey(key))
                {
                    featureKeyValues.Add(key, GetResourceValue(key, languagePreference));
                }
            }
            return featureKeyValues;
        }

        /// <summary>
        /// Returns the first configuration whose FeatureName matches exactly (case-sensitive), or
        /// null if none does; a null list is treated as empty. The loop keeps running after a
        /// match, but the flag stops later matches from replacing the first.
        /// </summary>
        private Configuration GetSoftPhoneConfigurationForFeature(List<Configuration> softphoneConfigs, string featureName)
        {
            Configuration config = null;
            bool isfeatureExist = false;
            foreach (Configuration softphoneConfig in softphoneConfigs ?? new List<Configuration>())
            {
                if (!isfeatureExist && softphoneConfig.FeatureName == featureName)
                {
                    config = softphoneConfig;
                    isfeatureExist = true;
                }
            }
            return config;
        }

        #region HSUP

        #region HSUP Functions

        /// <summary>
        /// Gets the connected headset for HSUP
        /// </summary>
        public Dictionary<string, string> GetHSUPConnectedHSList(List<DeviceInfo> deviceList, ref List<string> featureValues)
        {
            // Only devices with showInCCSettings are listed. A repeated key is skipped, so two
            // devices with the same name and Bluetooth name give one entry. featureValues is
            // appended to, not cleared, so the caller supplies an empty list. A null or empty
            // deviceList gives an empty dictionary.
            Dictionary<string, string> connectedHSList = new Dictionary<string, string>();
            if (deviceList != null && deviceList.Count > 0)
            {
                foreach (DeviceInfo device in deviceList)
                {
                    if (device.showInCCSettings)
                    {
                        // BtName is hex text decoded as UTF-8. When the result is non-empty, the
                        // key becomes deviceName plus it in parentheses and the value becomes
                        // displayName in the same form; otherwise plain deviceName and displayName
                        // are used.
                        string btName = CommonService.ConvertHexToString(device.BtName, Encoding.UTF8);
                        if (!string.IsNullOrEmpty(btName))
                        {
                            if (!connectedHSList.ContainsKey(device.deviceName + " (" + btName + ")"))
                            {
                                connectedHSList.Add(device.deviceName + " (" + btName + ")", device.displayName + " (" + btName + ")");
                                featureValues.Add(device.deviceName + " (" + btName + ")");
                            }
                        }
                        else
                        {
                            if (!connectedHSList.ContainsKey(device.deviceName))
                            {
                                connectedHSList.Add(device.deviceName, device.displayName);
                                featureValues.Add(device.deviceName);
                            }
                        }
                    }
                }
            }
            return connectedHSList;
        }

        /// <summary>
        /// Gets the SP name for HSUP
        /// </summary>
        public Dictionary<string, string> GetHSUPConnectedSPList(SoftPhoneSettings spSetting, ref List<string> featureValues)
        {

            // Reads softphones from the shared MainWindowViewModel.connectedSoftPhoneSettings
            // rather than from spSetting. Each SPName is both key and value, duplicates are
            // skipped, and featureValues receives names in first-seen order. Missing settings or
            // SPDetails give an empty dictionary.
            Dictionary<string, string> connectedSPList = new Dictionary<string, string>();
            List<SoftPhone> connectedSPSList = null;
            SoftPhoneSettings connectedSoftphoneSettings = MainWindowViewModel.connectedSoftPhoneSettings;
            if (connectedSoftphoneSettings != null && connectedSoftphoneSettings.SPDetails != null)
            {
                connectedSPSList = connectedSoftphoneSettings.SPDetails;
            }

            if (connectedSPSList != null && connectedSPSList.Count > 0)
            {
                foreach (SoftPhone sp in connectedSPSList)
                {
                    if (!connectedSPList.ContainsKey(sp.SPName))
                    {
                        connectedSPList.Add(sp.SPName, sp.SPName);
                        featureValues.Add(sp.SPName);
                    }
                }
            }

            return connectedSPList;
        }

        public bool GetHSUPConnectedIsFeatureDisabled(List<DeviceInfo> deviceList)
        {
            // Returns true only when the list holds at least one showInCCSettings device and the
            // default device, if any, supports dual softphone. For example, CC-visible devices
            // whose default has dualSoftphoneSupport false give false; the same devices with no
            // default flagged give true; a null list gives false.
            bool isfeatureDisabled = false;

            if (deviceList == null)
            {
                isfeatureDisabled = false;
            }
            else if (deviceList.Where(x => x.showInCCSettings == true).Count() > 0)
            {
                isfeatureDisabled = true;
            }

            bool isDualSPSupported = true;
            DeviceInfo? device = null;
            if (deviceList != null)
            {
                device = deviceList.FirstOrDefault(x => x.isDefault);
            }
            if (device != null && device.HasValue)
            {
                isDualSPSupported = device.Value.dualSoftphoneSupport;
            }
            if (!isDualSPSupported)
            {
                isfeatureDisabled = false;
            }

            return isfeatureDisabled;

        }

        /// <summary>
        /// Gets device configuration for HSUP connected headsets
        /// </summary>
        public GroupConfigurationSettings GetConnectedHSList()
        {
            // Builds a standalone Headset group (order 1) holding one Default Headset setting that
            // is never locked or disabled. Unlike GetHSUPConnectedHSList, its keys and values are
            // plain deviceName without the Bluetooth name.
            GroupConfigurationSettings connHSConfigSettings = new GroupConfigurationSettings();
            List<DeviceSetting> deviceSettings = new List<DeviceSetting>();
            Dictionary<string, string> featureKeyValues = new Dictionary<string, string>();
            List<string> featureValues = new List<string>();
            string defaultHeadsetDeviceName = String.Empty;
            try
            {
                List<DeviceInfo> connectedDevices = MainWindowViewModel.connectedDevices;
                // With no default device, FirstOrDefault returns a default DeviceInfo whose
                // deviceName is null, and a null list gives null through ?. Both cases fall back
                // to the first entry below.
                defaultHeadsetDeviceName = connectedDevices?.FirstOrDefault(x => x.isDefault).deviceName;
                if (connectedDevices != null && connectedDevices.Count > 0)
                {
                    foreach (DeviceInfo device in connectedDevices)
                    {
                        if (device.showInCCSettings)
                        {
                            if (!featureKeyValues.ContainsKey(device.deviceName))
                            {
                                featureKeyValues.Add(device.deviceName, device.deviceName);
                                featureValues.Add(device.deviceName);
                            }
                        }
                    }
                }
                // A non-empty default name that is not among the CC-visible devices leaves the
                // selection null.
                var defaultdevice = !string.IsNullOrEmpty(defaultHeadsetDeviceName) ? featureValues.FirstOrDefault(x => x == defaultHeadsetDeviceName) : featureValues.FirstOrDefault();
                // SupportedDevices and FeatureValues share one list instance, and the description
                // tooltip threshold here is 185 pixels.
                DeviceSetting hsSetting = new DeviceSetting()
                {
                    FeatureGroupName = Properties.Resources.HeadsetGroupName,
                    FeatureDescription = Properties.Resources.DefaultHeadsetDescription,
                    FeatureGroupOrder = 1,
                    FeatureName = "Default Headset",
                    FeatureNameLocalized = Properties.Resources.DefaultHeadsetFeatureName,
                    FeatureOrder = 1,
                    IsLocked = false,
                    IsToolTipEnabled = GetNumberOfPixelForDescription(Properties.Resources.DefaultHeadsetDescription).Width > 185 ? Visibility.Visible : Visibility.Collapsed,
                    Preference = ConfigurationPreference.User,
                    SelectedFeatureItem = defaultdevice,
                    SupportedDevices = featureValues,
                    FeatureValues = featureValues,
                    FeatureKeyValues = featureKeyValues,
                    IsFeatureDisabled = false
                };
                deviceSettings.Add(hsSetting);

                connHSConfigSettings.FeatureGroupName = Properties.Resources.HeadsetGroupName;
                connHSConfigSettings.FeatureGroupOrder = 1;
                connHSConfigSettings.DeviceSettings = deviceSettings;
            }
            catch (Exception ex)
            {
                CommonService.LogMsg("GetConnectedHSList: " + ex.Message + ex.StackTrace);
            }
            // On exception the group is returned with only the fields set before the failure, such
            // as an empty name and no settings.
            return connHSConfigSettings;
        }


        /// <summary>
        /// Gets the default connected headset for HSUP
        /// </summary>
        public string GetDefaultHeadset()
        {
            // Produces the label the headset dropdown keys use: deviceName plus the decoded
            // Bluetooth name in parentheses, or deviceName alone. Returns an empty string when
            // there is no list, no default device, or an exception.
            DeviceInfo? defaultDevice = null;
            string defaultDeviceName = string.Empty;
            try
            {
                List<DeviceInfo> devicesList = MainWindowViewModel.connectedDevices;
                if (devicesList != null)
                {
                    defaultDevice = devicesList.FirstOrDefault(x => x.isDefault == true);
                }
                if (defaultDevice.HasValue)
                {
                    string btName = CommonService.ConvertHexToString(defaultDevice.Value.BtName, Encoding.UTF8);
                    if (!string.IsNullOrEmpty(btName))
                    {
                        defaultDeviceName = defaultDevice.Value.deviceName + " (" + btName + ")";
                    }
                    else
                    {
                        defaultDeviceName = defaultDevice.Value.deviceName;
                    }
                }
            }
            catch (Exception ex)
            {
                CommonService.LogMsg("GetDefaultHeadset: " + ex.Message + ex.StackTrace);
            }
            return defaultDeviceName;
        }

        /// <summary>
        /// Gets the device configuration for HSUP connected default softphone
        /// </summary>
        public GroupConfigurationSettings GetConnectedSPList()
        {
            // Builds a standalone Softphone group (order 2). Entries key on SPName and display the
            // name from GetCommercialSPName, which reads the mapping file once per softphone.
            GroupConfigurationSettings connectedSPListConfigSettings = new GroupConfigurationSettings();
            List<DeviceSetting> deviceSettings = new List<DeviceSetting>();
            Dictionary<string, string> featureKeyValues = new Dictionary<string, string>();
            List<string> featureValues = new List<string>();
            string defaultSoftphone = string.Empty;
            try
            {
                List<SoftPhone> connectedSPSList = null;
                SoftPhoneSettings connectedSoftphoneSettings = MainWindowViewModel.connectedSoftPhoneSettings;
                if (connectedSoftphoneSettings != null && connectedSoftphoneSettings.SPDetails != null)
                {
                    connectedSPSList = connectedSoftphoneSettings.SPDetails;
                }

                if (connectedSPSList != null && connectedSPSList.Count > 0)
                {
                    // The default softphone is looked up only when at least one softphone is
                    // known; otherwise the selection stays empty.
                    defaultSoftphone = GetDefaultSoftPhone();
                    foreach (SoftPhone sp in connectedSPSList)
                    {

                        if (!featureKeyValues.ContainsKey(sp.SPName))
                        {
                            featureKeyValues.Add(sp.SPName, GetCommercialSPName(sp.SPName));
                            featureValues.Add(sp.SPName);
                        }
                    }
                }

                List<DeviceInfo> connectedDevices = MainWindowViewModel.connectedDevices;
                // Same rule as GetHSUPConnectedIsFeatureDisabled, computed here against
                // MainWindowViewModel.connectedDevices.
                bool isfeatureDisabled = false;

                if (connectedDevices == null)
                {
                    isfeatureDisabled = false;
                }
                else if (connectedDevices.Where(x => x.showInCCSettings == true).Count() > 0)
                {
                    isfeatureDisabled = true;
                }

                bool isDualSPSupported = true;
                DeviceInfo? device = null;
                if (connectedDevices != null)
                {
                    device = connectedDevices.FirstOrDefault(x => x.isDefault);
                }
                if (device != null && device.HasValue)
                {
                    isDualSPSupported = device.Value.dualSoftphoneSupport;
                }
                if (!isDualSPSupported)
                {
                    isfeatureDisabled = false;
                }

                // IsFeatureDisabled is the inverse of the computed flag. The dropdown is therefore
                // enabled only when a CC-visible device exists and the default device supports
                // dual softphone or no device is default.
                DeviceSetting softphoneSetting = new DeviceSetting()
                {
                    FeatureGroupName = Properties.Resources.SoftphoneGroupName,
                    FeatureDescription = Properties.Resources.DefaultSoftphoneDescription,
                    FeatureGroupOrder = 2,
                    FeatureName = "Default softphone",
                    FeatureNameLocalized = Properties.Resources.DefaultSoftphoneFeatureName,
                    FeatureOrder = 1,
                    IsLocked = false,
                    IsToolTipEnabled = GetNumberOfPixelForDescription(Properties.Resources.DefaultSoftphoneDescription).Width > 185 ? Visibility.Visible : Visibility.Collapsed,
                    Preference = ConfigurationPreference.User,
                    SelectedFeatureItem = defaultSoftphone,
                    SupportedDevices = featureValues,
                    FeatureValues = featureValues,
                    FeatureKeyValues = featureKeyValues,
                    IsFeatureDisabled = !isfeatureDisabled
                };

                deviceSettings.Add(softphoneSetting);

                connectedSPListConfigSettings.FeatureGroupName = Properties.Resources.SoftphoneGroupName;
                connectedSPListConfigSettings.FeatureGroupOrder = 2;
                connectedSPListConfigSettings.DeviceSettings = deviceSettings;
            }
            catch (Exception ex)
            {
                // This method logs through LogError, while the headset builders log through
                // LogMsg.
                CommonService.LogError("GetConnectedSPList: " + ex.Message + ex.StackTrace);
            }
            return connectedSPListConfigSettings;
        }

        public string GetCommercialSPName(string spName)
        {
            // Starts as the input, so a missing file, a missing key or any exception returns the
            // original name.
            string mappedSPName = spName;
            string softphoneNamesJsonRaw = string.Empty;
            try
            {
                // The mapping file lives under commonAppDataFolderPath and holds a JSON object of
                // name pairs, read as UTF-8.
                string configFilePath = commonAppDataFolderPath + "\\PELLABEX\\PELLABEX Connect\\Config\\MapSoftphoneNames.txt";
                if (File.Exists(configFilePath))
                {
                    using (StreamReader reader = new StreamReader(configFilePath, Encoding.UTF8))
                    {
                        softphoneNamesJsonRaw = reader.ReadToEnd();
                    }
                    // A file containing JSON null yields a null dictionary; the loop then throws,
                    // and the catch returns the original name.
                    Dictionary<string, string> softphoneNames = JsonConvert.DeserializeObject<Dictionary<string, string>>(softphoneNamesJsonRaw);
                    foreach (KeyValuePair<string, string> kvp in softphoneNames)
                    {
                        // Keys must match exactly and case-sensitively. For example, a mapping
                        // {"sp1":"Soft One"} turns "sp1" into "Soft One" but leaves "SP1"
                        // unchanged.
                        if (spName == kvp.Key)
                        {
                            mappedSPName = kvp.Value;
                            break;
                        }
                    }
                    // A key mapped to an empty or whitespace value falls back to the original
                    // name.
                    if (string.IsNullOrWhiteSpace(mappedSPName))
                    {
                        mappedSPName = spName;
                    }
                }
                else
                {
                    CommonService.LogMsg("GetCommercialSPName: MapSoftphoneNames file not found");
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("GetCommercialSPName: " + ex.Message + ex.StackTrace);
            }

            return mappedSPName;
        }

        /// <summary>
        /// Gets the default softphone for HSUP
        /// </summary>
        public string GetDefaultSoftPhone()
        {
            // Returns the FeatureValue of the first Default_Softphone_HSUP config, or null when
            // there is no such entry. If the shared settings or their CCConfigs are null, the
            // lookup throws, the exception is caught, and an empty string is returned.
            string defaultSP = string.Empty;
            try
            {
                defaultSP = MainWindowViewModel.connectedSoftPhoneSettings.CCConfigs.Where(sp => sp.FeatureName == SP_FeatureName.Default_Softphone_HSUP.ToString()).Select(sp => sp.FeatureValue).FirstOrDefault();
            }
            catch (Exception ex)
            {
                CommonService.LogError("GetDefaultSoftPhone: " + ex.Message + ex.StackTrace);
            }
            return defaultSP;
        }

        #endregion

        #endregion
        #endregion
    }
}
