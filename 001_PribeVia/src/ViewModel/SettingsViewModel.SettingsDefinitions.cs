using HeadSetupProUI.Constants;
using HeadSetupProUI.Model;
using HeadSetupProUI.Model.Device;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media.Imaging;

namespace HeadSetupProUI.ViewModel
{
    public partial class SettingsViewModel : ViewModelBase
    {
        #region Settings Definitions

        /// <summary>
        /// Reads the settings definitions of the products from DeviceSettingsConfig.txt in the program's configuration folder.
        /// </summary>
        /// <returns>the definitions, or null when the file is missing</returns>
        public List<DeviceConfiguration> ReadDeviceConfigFromFile()
        {
            // Stays null when the file is missing, empty or unreadable; GetDeviceConfiguration
            // takes null as "no definitions".
            List<DeviceConfiguration> deviceConfigs = null;
            try
            {
                // The file lives under the shared application data folder, so every user of the
                // machine reads the same definitions.
                string configFilePath = Path.Combine(commonAppDataFolderPath, "PELLABEX", "PELLABEX Connect", "Config", "DeviceSettingsConfig.txt");
                if (File.Exists(configFilePath))
                {
                    using (StreamReader reader = new StreamReader(configFilePath, Encoding.UTF8))
                    {
                        // An empty file gives null here rather than an empty list.
                        deviceConfigs = JsonConvert.DeserializeObject<List<DeviceConfiguration>>(reader.ReadToEnd());
                    }
                }
                else
                {
                    CommonService.LogMsg("ReadDeviceConfigFromFile: DeviceSettingsConfig file not found");
                }
            }
            catch (Exception ex)
            {
                // Errors are logged, never thrown, so a broken file leaves the settings page
                // without groups instead of stopping it.
                CommonService.LogError("ReadDeviceConfigFromFile: " + ex.Message + ex.StackTrace);
            }
            return deviceConfigs;
        }

        /// <summary>
        /// Gets the settings definition (groups and features) of the product of the device.
        /// </summary>
        /// <param name="deviceConfigs">the definitions of all products</param>
        /// <param name="device">the device</param>
        /// <returns>the definition; without groups when the product has none</returns>
        public DeviceConfigurationSettings GetDeviceConfiguration(List<DeviceConfiguration> deviceConfigs, DeviceInfo device)
        {
            // Callers always get an object with a non-null group list, even when nothing matches
            // or an error occurs.
            DeviceConfigurationSettings deviceConfiguration = new DeviceConfigurationSettings();
            deviceConfiguration.GroupConfigurationSettings = new List<GroupConfigurationSettings>();
            try
            {
                if (deviceConfigs != null)
                {
                    // The match is by substring and the first matching definition wins, so the
                    // order of the file matters. For example, with names "X" before "X Pro", a
                    // device named "X Pro" takes the "X" definition.
                    DeviceConfiguration productConfiguration = deviceConfigs.FirstOrDefault(x => x.DeviceNames.Any(name => device.deviceName.Contains(name)));
                    if (productConfiguration != null)
                    {
                        // This shares the definition's group list;
                        // PopulateLocalizedFeatureNameValuesAndGroup builds new groups and
                        // replaces the list rather than editing these.
                        deviceConfiguration.GroupConfigurationSettings = productConfiguration.GroupConfigurationSettings;
                    }
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("GetDeviceConfiguration: " + ex.Message + ex.StackTrace);
            }
            return deviceConfiguration;
        }

        /// <summary>
        /// Reads the device's configuration values that the agent sends as JSON.
        /// </summary>
        /// <param name="configs">the device's configs</param>
        /// <returns>the values; empty when there are none</returns>
        public List<Configuration> DeserializeConfigValues(string configs)
        {
            List<Configuration> configValues = null;
            try
            {
                // Null input throws and is caught, and "" gives null; both end as an empty list.
                configValues = JsonConvert.DeserializeObject<List<Configuration>>(configs);
            }
            catch (Exception ex)
            {
                CommonService.LogError("DeserializeConfigValues: " + ex.Message + ex.StackTrace);
            }
            // Never returns null, so callers can search the result without a check.
            return configValues ?? new List<Configuration>();
        }

        /// <summary>
        /// Fills the groups of the device's settings definition with the rows the settings page shows:
        /// the localised names and descriptions, the control of each feature and the device's current values.
        /// Features the device does not report (or reports as NA) and groups left empty are not shown.
        /// </summary>
        /// <param name="model">the device's settings definition</param>
        /// <param name="configs">the device's configuration values</param>
        /// <returns>the device's settings</returns>
        public DeviceConfigurationSettings PopulateLocalizedFeatureNameValuesAndGroup(DeviceConfigurationSettings model, List<Configuration> configs)
        {
            // Filled group by group; if an exception stops the loop, the groups finished so far
            // are still assigned to the model below.
            List<GroupConfigurationSettings> groupConfigurationSettingsList = new List<GroupConfigurationSettings>();
            try
            {
                string languagePreference = ViewModelBase.OptionsMenuViewModel.GetLanguageCode();
                foreach (GroupConfigurationSettings groupSetting in model.GroupConfigurationSettings)
                {
                    GroupConfigurationSettings devGroupSettings = new GroupConfigurationSettings();
                    devGroupSettings.FeatureGroupName = GetResourceValue(groupSetting.FeatureGroupName, languagePreference);
                    devGroupSettings.FeatureGroupOrder = groupSetting.FeatureGroupOrder;
                    devGroupSettings.DeviceSettings = new List<DeviceSetting>();
                    foreach (DeviceSetting feature in groupSetting.DeviceSettings)
                    {
                        // Only features the device reports get a row; the first configuration with
                        // the same name is used.
                        Configuration config = configs.FirstOrDefault(x => x.FeatureName == feature.FeatureName);
                        if (config == null || config.FeatureValue == "NA")
                        {
                            continue;
                        }

                        DeviceSetting deviceSetting = new DeviceSetting();
                        deviceSetting.FeatureGroupName = GetResourceValue(feature.FeatureGroupName, languagePreference);
                        deviceSetting.FeatureGroupOrder = feature.FeatureGroupOrder;
                        deviceSetting.FeatureName = feature.FeatureName;
                        deviceSetting.FeatureNameLocalized = GetResourceValue(feature.FeatureName, languagePreference);
                        deviceSetting.FeatureOrder = feature.FeatureOrder;
                        deviceSetting.FeatureDescription = GetResourceValue(feature.FeatureDescription, languagePreference);
                        deviceSetting.ControlType = feature.ControlType;
                        deviceSetting.IsRebootRequired = feature.IsRebootRequired;
                        deviceSetting.IsWarningRequired = feature.IsWarningRequired;
                        deviceSetting.IsLocked = config.IsLocked;
                        deviceSetting.Preference = config.Preference;
                        // Tenant-set values are shown but cannot be changed.
                        deviceSetting.IsFeatureDisabled = deviceSetting.Preference == ConfigurationPreference.Tenant ? true : false;

                        // Without FeatureValues a row has no value list, so a check box feature
                        // needs them in the definition for the lookups further down.
                        if (feature.FeatureValues != null)
                        {
                            // A custom colour value carries the device's colour ("..._Manual_Custom_ABL_r,g,b"); it shows as its custom entry.
                            List<string> featureValues = feature.FeatureValues.Select(value => value.Contains("_Manual_Custom_ABL_") && config.FeatureValue.Contains("_Manual_Custom_ABL_") ? config.FeatureValue : value).ToList();
                            // The key values are built from the substituted list so the device's
                            // own custom value is a key the drop-down can select.
                            deviceSetting.FeatureKeyValues = GetSoftphoneIntegrationFeatureKeyValues(featureValues, languagePreference);
                            foreach (string customColorValue in featureValues.Where(value => value.Contains("_Manual_Custom_ABL_")))
                            {
                                // The label comes from the value without its last "_" part. For
                                // example, "A_Manual_Custom_ABL_10,20,30" is looked up as
                                // "A_Manual_Custom_ABL", so every colour shares one text.
                                deviceSetting.FeatureKeyValues[customColorValue] = GetResourceValue(customColorValue.Substring(0, customColorValue.LastIndexOf('_')), languagePreference);
                            }
                            deviceSetting.FeatureValues = featureValues;
                            if (feature.FeatureName.Contains("Voice_Prompt_Language"))
                            {
                                foreach (string language in featureValues)
                                {
                                    // Keyed by the raw value, so the message can be found from the
                                    // language the device reports after a change.
                                    VpLanguageChangeMsg[language] = string.Format(Properties.Resources.VP_LanguageChange_Success_Msg, deviceSetting.FeatureKeyValues[language]);
                                }
                            }
                        }

                        if (feature.ControlType == DeviceSettingControlType.DropDown.ToString())
                        {
                            deviceSetting.SelectedFeatureItem = config.FeatureValue;
                        }
                        else if (feature.ControlType == DeviceSettingControlType.CheckBox.ToString())
                        {
                            deviceSetting.DropDownVisible = Visibility.Collapsed;
                            deviceSetting.CheckBoxVisible = Visibility.Visible;
                            // Check boxes use the first value as unchecked and the last as
                            // checked; ExecuteDeviceFeaturesCommand maps the state back the same
                            // way.
                            deviceSetting.IsFeatureChecked = config.FeatureValue == deviceSetting.FeatureValues.Last();
                            deviceSetting.SelectedFeatureItem = config.FeatureValue;
                        }
                        else if (feature.ControlType == DeviceSettingControlType.Slider.ToString())
                        {
                            // Sidetone: "level", or "level_1" (on) / "level_0" (muted) for Sidetone_Modi.
                            string[] sidetoneValues = config.FeatureValue.Split('_');
                            deviceSetting.DropDownVisible = Visibility.Collapsed;
                            deviceSetting.IsIntegerUpDownVisible = Visibility.Visible;
                            deviceSetting.MaxwidthForSidetoneSlider = 120;
                            // The first part must be an integer. For example, "7_0" gives level 7,
                            // and a value that is not a number throws and ends the whole
                            // population.
                            deviceSetting.IntegerUpDownValue = Convert.ToInt32(sidetoneValues[0]);
                            deviceSetting.IntegerUpDownSelectedValue = deviceSetting.IntegerUpDownValue;
                            if (feature.FeatureName == SelectedFeatureName.Sidetone_Modi.ToString())
                            {
                                deviceSetting.DeleteButtonVisible = Visibility.Visible;
                                // Only a last part of "0" shows muted. A plain "7" has "7" as its
                                // last part, so it shows unmuted.
                                deviceSetting.ButtonImage = new BitmapImage(new Uri(this.localFolderPath + (sidetoneValues.Last() == "0" ? "\\Logos\\sidetone_mute.png" : "\\Logos\\sidetone_unmute.png")));
                            }
                        }
                        else if (feature.ControlType == DeviceSettingControlType.TextBox.ToString())
                        {
                            deviceSetting.DropDownVisible = Visibility.Collapsed;
                            deviceSetting.UploadTextBoxVisible = Visibility.Visible;
                            deviceSetting.CustomRingtoneTextboxIsReadOnly = false;
                            // The device holds the name as UTF-8 hex; the text box shows it
                            // decoded, while SelectedFeatureItem keeps the hex for comparison and
                            // saving.
                            deviceSetting.RingtoneFileName = CommonService.ConvertHexToString(config.FeatureValue, Encoding.UTF8);
                            deviceSetting.SelectedFeatureItem = config.FeatureValue;
                        }
                        else if (feature.ControlType == DeviceSettingControlType.Upload.ToString())
                        {
                            deviceSetting.DropDownVisible = Visibility.Collapsed;
                            deviceSetting.UploadTextBoxVisible = Visibility.Visible;
                            deviceSetting.CustomRingtoneTextboxIsReadOnly = true;
                            // No SelectedFeatureItem is set, so an upload row adds nothing to the
                            // values compared for Save.
                            deviceSetting.RingtoneFileName = Properties.Resources.SelectRingtone;
                        }
                        else if (feature.ControlType == DeviceSettingControlType.PairingList.ToString())
                        {
                            deviceSetting.DropDownVisible = Visibility.Collapsed;
                            deviceSetting.IsPairedDevicesListVisible = Visibility.Visible;
                            // The device value for this row is a JSON list of paired devices.
                            deviceSetting.PairedDeviceData = JsonConvert.DeserializeObject<List<PairedDeviceData>>(config.FeatureValue);
                        }

                        devGroupSettings.DeviceSettings.Add(deviceSetting);
                    }
                    // Groups in which no feature survived are not shown.
                    if (devGroupSettings.DeviceSettings.Count > 0)
                    {
                        groupConfigurationSettingsList.Add(devGroupSettings);
                    }
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("PopulateLocalizedFeatureNameValuesAndGroup: " + ex.Message + ex.StackTrace);
            }
            // Assigned after the catch, so the model never keeps the unlocalised definition
            // groups.
            model.GroupConfigurationSettings = groupConfigurationSettingsList;
            return model;
        }

        /// <summary>
        /// Gets the text of a resource key in the language of the user interface, which is the language the callers pass.
        /// </summary>
        /// <param name="key">the resource key</param>
        /// <param name="languagePreference">the language code of the user interface</param>
        /// <returns>the text, or null when the key has none</returns>
        public string GetResourceValue(string key, string languagePreference)
        {
            // The text comes from CommonService alone, whatever language is passed.
            return CommonService.GetResourceValue(key);
        }

        #endregion Settings Definitions

        #region Softphone Settings

        /// <summary>
        /// Whether call control is disabled in the softphone settings.
        /// </summary>
        public bool GetDisableCCSetting()
        {
            // True only when the stored value equals this enum name exactly.
            return IsSoftPhoneSettingValue(SP_FeatureName.Disable_Call_Control_HSUP, SP_DisableCC.Disable_Call_Control_Enabled_HSUP.ToString());
        }

        /// <summary>
        /// Whether media pauses during calls, in the softphone settings.
        /// </summary>
        public bool GetPauseMediaSetting()
        {
            return IsSoftPhoneSettingValue(SP_FeatureName.Pause_Media_HSUP, SP_PauseMedia.Pause_Media_Enabled_HSUP.ToString());
        }

        /// <summary>
        /// Whether always audio is on, in the softphone settings.
        /// </summary>
        public bool GetAlwaysAudioSetting()
        {
            return IsSoftPhoneSettingValue(SP_FeatureName.Always_Audio_HSUP, SP_AlwaysAudio.Always_Audio_ON_HSUP.ToString());
        }

        private bool IsSoftPhoneSettingValue(SP_FeatureName featureName, string featureValue)
        {
            bool isSettingValue = false;
            try
            {
                // Any exception, including missing softphone settings, is logged and yields false.
                Configuration softPhoneConfig = GetSoftPhoneConfigurationForFeature(MainWindowViewModel.connectedSoftPhoneSettings.CCConfigs, featureName.ToString());
                isSettingValue = softPhoneConfig != null && softPhoneConfig.FeatureValue == featureValue;
            }
            catch (Exception ex)
            {
                CommonService.LogError("IsSoftPhoneSettingValue: " + ex.Message + ex.StackTrace);
            }
            return isSettingValue;
        }

        #endregion Softphone Settings

        #region Save And Restore

        private bool CanSaveExecute(object obj)
        {
            // The Save and Restore commands are always enabled; whether Save does anything depends
            // on IsSaveButtonEnabled elsewhere.
            return true;
        }

        private bool CanRestoreExecute(object obj)
        {
            return true;
        }

        /// <summary>
        /// Resets the user's settings of the selected device (the softphone settings for the softphone tab) and shows the result.
        /// </summary>
        /// <param name="obj">the command parameter</param>
        private void RestoreButton_Click(object obj)
        {
            try
            {
                CommonService.LogMsg("Clicked on Restore Button In Settings Page");
                // Kept in deviceSelected so the reset works on the device selected at the click,
                // even if SelectedDevice changes during the agent calls.
                deviceSelected = SelectedDevice;
                if (deviceSelected != null)
                {
                    // This id is the softphone tab, whose user settings are reset in one call
                    // rather than feature by feature.
                    if (deviceSelected.DeviceId == "WebToolWindows")
                    {
                        IResetCCUserConfig();
                    }
                    else
                    {
                        // Only user-preference features are reset; tenant-set ones are left as the
                        // tenant set them.
                        foreach (DeviceSetting deviceSetting in deviceSelected.GroupConfigurationSettings.SelectMany(x => x.DeviceSettings).Where(x => x.Preference == ConfigurationPreference.User))
                        {
                            IResetUserConfig(deviceSelected.DeviceId, deviceSetting.FeatureName);
                        }
                    }
                    // Runs after all reset calls have been issued, for both branches.
                    GetResetConfigurationStatus(true);
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("RestoreButton_Click: " + ex.Message + ex.StackTrace);
            }
        }

        #endregion Save And Restore

        #region Device Feature Commands

        /// <summary>
        /// Applies a feature of the selected device at once: the sidetone level (and its mute for Sidetone_Modi),
        /// the paired-device lock and delete, the call transfer (the query is the command's payload).
        /// A check box feature takes its checked value, which Save then sends.
        /// </summary>
        /// <param name="setting">the feature</param>
        /// <param name="query">the payload of the command</param>
        public void ExecuteDeviceFeaturesCommand(DeviceSetting setting, string query)
        {
            try
            {
                if (setting.ControlType == DeviceSettingControlType.CheckBox.ToString())
                {
                    // A check box only records the value here and sends nothing; Save applies it.
                    setting.SelectedFeatureItem = setting.IsFeatureChecked ? setting.FeatureValues.Last() : setting.FeatureValues.First();
                }
                else
                {
                    string payload = query;
                    if (setting.FeatureName == SelectedFeatureName.Sidetone_Modi.ToString())
                    {
                        // The current mute state is read from the button image set when the row
                        // was built, so that image path is part of the state.
                        bool isSidetoneOn = setting.ButtonImage.UriSource.AbsolutePath.Contains("sidetone_unmute.png");
                        if (setting.IsSidetoneToggled)
                        {
                            isSidetoneOn = !isSidetoneOn;
                            // The toggle flag is used once and cleared, so the next apply goes
                            // back to reading the image.
                            setting.IsSidetoneToggled = false;
                        }
                        // For example, level 7 with sidetone on gives "7_1", the same form the row
                        // was read from.
                        payload = setting.IntegerUpDownValue.ToString() + (isSidetoneOn ? "_1" : "_0");
                    }
                    else if (setting.FeatureName == SelectedFeatureName.Sidetone_Scorpio.ToString() || setting.FeatureName == SelectedFeatureName.Sidetone_Capricon.ToString())
                    {
                        // These sidetone features take the level alone, for example "7".
                        payload = setting.IntegerUpDownValue.ToString();
                    }
                    CommonService.LogMsg("Calling Agent Method to Apply " + setting.FeatureName);
                    // Sent to the device currently selected on the page, not to a device stored in
                    // the setting.
                    IServiceIntfApplyConfig(SelectedDevice.DeviceId, setting.FeatureName, payload);
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("ExecuteDeviceFeaturesCommand: " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Called on each change of a row's file name text: for the Bluetooth name it keeps the value to save
        /// (the name as hex) in step with the text, so that Save is enabled when it differs from the device's.
        /// </summary>
        /// <param name="setting">the feature</param>
        public void CheckRingtoneFileNameForSettings(DeviceSetting setting)
        {
            try
            {
                // Other features are left untouched, so this runs safely for every text change.
                if (setting.FeatureName == SelectedFeatureName.Bluetooth_Name_Duplex_BT.ToString())
                {
                    // Encoded as UTF-8 hex, the same form the row decodes when it is built, so an
                    // unchanged name gives the device's value.
                    setting.SelectedFeatureItem = CommonService.ConvertStringToHex(setting.RingtoneFileName, Encoding.UTF8);
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("CheckRingtoneFileNameForSettings: " + ex.Message + ex.StackTrace);
            }
        }

        #endregion Device Feature Commands
    }
}
