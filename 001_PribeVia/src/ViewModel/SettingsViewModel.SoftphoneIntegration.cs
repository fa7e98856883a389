/*
 * Builds the softphone integration settings group for a headset and keeps the device configuration
 * list in step with pending edits. ApplyModifiedSelectedDevice compares the selected feature items
 * of the edited copy held in deltaSelectedDevice with the matching entry in a configuration list.
 * When they differ, it swaps the copy in, republishes ConfigurationSettings and enables saving.
 * GetSoftphoneIntegration turns a template feature group into localized DeviceSetting rows. It
 * keeps only features the headset lists as softphone capabilities, and takes lock, preference and
 * current value from the connected softphone's configurations, held statically on
 * MainWindowViewModel.
 */
#region Namespace

using HeadSetupProUI.Model;
using HeadSetupProUI.Model.Device;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

#endregion Namespace

namespace HeadSetupProUI.ViewModel
{
    /// <summary>
    ///  The Settings View
    /// </summary>
    public partial class SettingsViewModel : ViewModelBase
    {
        #region Methods

        #region Apply Modified Selected Device

        /// <summary>
        /// Merges the pending edited device (deltaSelectedDevice) into deviceConfigList, matching
        /// entries by DeviceId. The list is modified in place, so the caller's list reflects the
        /// replacement. SelectedDevice is rebound whether or not anything changed.
        /// </summary>
        private void ApplyModifiedSelectedDevice(List<DeviceConfigurationSettings> deviceConfigList)
        {
            // No pending edit means there is nothing to compare, so SelectedDevice and
            // ConfigurationSettings are left untouched.
            if (deltaSelectedDevice == null)
            {
                return;
            }

            //1.Get the last modified device 
            //2.Get its Config list from DeviceConfigurationSettings
            //3.Check if anything changed in the device
            //4.If changed,update the Configuration Settings of this device

            var lastModifiedDeviceSettings = deltaSelectedDevice.GroupConfigurationSettings.SelectMany(x => x.DeviceSettings).ToList();

            // Flattens every group of the list's entry for the same DeviceId into one setting
            // list, mirroring how the edited copy was flattened above.
            var configSettingsForSelectedDevice =
                            deviceConfigList.FirstOrDefault(d => d.DeviceId == deltaSelectedDevice.DeviceId)
                                .GroupConfigurationSettings.SelectMany(ds => ds.DeviceSettings)
                                .ToList();


            // Settings with no selection are dropped on both sides, so only chosen values take
            // part in the comparison.
            var selectedHsConnectedFeatures = configSettingsForSelectedDevice.Where(rds => rds.SelectedFeatureItem != null).Select(a => a.SelectedFeatureItem).ToList();
            var lastModifiedDeviceConnectedFeatures = lastModifiedDeviceSettings.Where(cds => cds.SelectedFeatureItem != null).Select(b => b.SelectedFeatureItem).ToList();


            // The check runs one way only: a change is seen when an edited value is missing from
            // the stored values. Example: stored {"On","Off"} and edited {"On","On"} counts as
            // unchanged. Stored {"Off"} and edited {"On"} counts as changed. A selection cleared
            // to null in the copy is not detected here.
            if (lastModifiedDeviceConnectedFeatures.Any(s => !selectedHsConnectedFeatures.Contains(s)))
            {
                // The entry is found again to get its index, so the edited device replaces it at
                // the same position and the device order is kept.
                int indexOf = deviceConfigList.IndexOf(deviceConfigList.FirstOrDefault(d => d.DeviceId == deltaSelectedDevice.DeviceId));
                deviceConfigList.RemoveAt(indexOf);
                deviceConfigList.Insert(indexOf, deltaSelectedDevice);
                // A new collection is built from the updated list and assigned, rather than
                // editing the existing ConfigurationSettings in place.
                ConfigurationSettings = new ObservableCollection<DeviceConfigurationSettings>(deviceConfigList);
                SelectedDevice = deltaSelectedDevice;
                // Saving is enabled only on this path, where the edited device actually replaced
                // the stored one.
                IsSaveButtonEnabled = true;
                return;
            }

            // Unchanged path: SelectedDevice is pointed at the instance with the same DeviceId in
            // the current ConfigurationSettings, not in deviceConfigList. It becomes null if no
            // entry there matches.
            if (SelectedDevice != null && ConfigurationSettings.Count > 0)
            {
                SelectedDevice = ConfigurationSettings.FirstOrDefault(x => x.DeviceId == SelectedDevice.DeviceId);
            }
        }

        #endregion Apply Modified Selected Device

        #region Get Soft Phone Integration


        /// <summary>
        /// Returns a new localized group built from groupFeatures in languagePreference. Each
        /// template setting is copied into a fresh DeviceSetting and then kept only if its feature
        /// name is one of the five softphone features and the headset reports it. The current
        /// softphone configuration may drop it too. The template itself is not modified.
        /// </summary>
        private GroupConfigurationSettings GetSoftphoneIntegration(GroupConfigurationSettings groupFeatures, string languagePreference, DeviceInfo? selectedHS)
        {
            Configuration softphoneConfigInfo = null;
            List<String> softphoneCapabilities = new List<String>();

            // With no headset or a blank feature string the capability list stays empty. Then
            // every branch's capability test fails and the group comes back with its name and
            // order but no settings.
            if (selectedHS != null && !string.IsNullOrWhiteSpace(selectedHS.Value.softphoneFeatures))
            {
                // The headset's softphoneFeatures field is a JSON array of strings. Deserializing
                // happens outside the try block, so malformed JSON raises to the caller instead of
                // being logged.
                softphoneCapabilities = JsonConvert.DeserializeObject<List<String>>(selectedHS.Value.softphoneFeatures);
            }

            var softphoneIntegration = new GroupConfigurationSettings();
            try
            {
                // If groupFeatures is null this first access throws inside the try, so the logged
                // group is returned before DeviceSettings is assigned.
                softphoneIntegration.FeatureGroupName = GetResourceValue(groupFeatures.FeatureGroupName, languagePreference);
                softphoneIntegration.FeatureGroupOrder = groupFeatures.FeatureGroupOrder;
                softphoneIntegration.DeviceSettings = new List<DeviceSetting>();

                // Common localized fields are filled for every template feature. Only the five
                // named branches below can add a setting, so any other feature name is built and
                // then discarded.
                foreach (var features in groupFeatures.DeviceSettings)
                {
                    var softphoneIntegrationFeature = new DeviceSetting();
                    softphoneIntegrationFeature.FeatureGroupName = GetResourceValue(features.FeatureGroupName, languagePreference);
                    softphoneIntegrationFeature.FeatureGroupOrder = features.FeatureGroupOrder;
                    softphoneIntegrationFeature.FeatureName = features.FeatureName;
                    softphoneIntegrationFeature.FeatureNameLocalized = GetResourceValue(features.FeatureName, languagePreference);
                    softphoneIntegrationFeature.ButtonText = GetResourceValue(features.FeatureName, languagePreference);
                    softphoneIntegrationFeature.FeatureOrder = features.FeatureOrder;
                    softphoneIntegrationFeature.FeatureDescription = GetResourceValue(features.FeatureDescription, languagePreference);

                    // The name tooltip shows only when a localized name exists and its measured
                    // width exceeds 130. A null name collapses it, and the branches later drop
                    // such features anyway.
                    softphoneIntegrationFeature.FeatureNameToolTipEnabled = (softphoneIntegrationFeature.FeatureNameLocalized != null) && GetNumberOfPixelForFeatureName(softphoneIntegrationFeature.FeatureNameLocalized).Width > 130 ? Visibility.Visible : Visibility.Collapsed;
                    // The description uses a wider threshold of 180. When the description is empty
                    // or narrower, IsToolTipEnabled keeps whatever default DeviceSetting gives it.
                    if (!string.IsNullOrEmpty(softphoneIntegrationFeature.FeatureDescription) &&
                         GetNumberOfPixelForDescription(
                         softphoneIntegrationFeature.FeatureDescription).Width > 180)
                    {
                        softphoneIntegrationFeature.IsToolTipEnabled = Visibility.Visible;
                    }
                    softphoneIntegrationFeature.ModeMargin = "8,5";

                    // Each branch matches the template feature name exactly. The capability test
                    // uses substring Contains, so any capability string that includes the feature
                    // name qualifies.
                    if ((SP_FeatureName.Busy_Light_HSUP.ToString()) == features.FeatureName)
                    {
                        if (softphoneCapabilities.Any(x => x.Contains(SP_FeatureName.Busy_Light_HSUP.ToString())))
                        {
                            // The configuration comes from the static softphone settings; with no
                            // connected softphone the null CCConfigs is passed on to the lookup.
                            softphoneConfigInfo = GetSoftPhoneConfigurationForFeature(HeadSetupProUI.ViewModel.MainWindowViewModel.connectedSoftPhoneSettings?.CCConfigs, SP_FeatureName.Busy_Light_HSUP.ToString());
                            if (softphoneConfigInfo != null)
                            {
                                softphoneIntegrationFeature.IsLocked = softphoneConfigInfo.IsLocked;
                                softphoneIntegrationFeature.Preference = softphoneConfigInfo.Preference;
                            }
                            else
                            {
                                // Without a softphone configuration the feature is shown locked
                                // with a User preference.
                                softphoneIntegrationFeature.IsLocked = true;
                                softphoneIntegrationFeature.Preference = ConfigurationPreference.User;
                            }


                            // A Tenant preference means the value is set centrally, so the control
                            // is disabled; User leaves it editable.
                            if (softphoneIntegrationFeature.Preference == ConfigurationPreference.Tenant)
                            {
                                softphoneIntegrationFeature.IsFeatureDisabled = true;
                            }
                            else
                            {
                                softphoneIntegrationFeature.IsFeatureDisabled = false;
                            }
                            softphoneIntegrationFeature.FeatureKeyValues = GetSoftphoneIntegrationFeatureKeyValues(features.FeatureValues, languagePreference);
                            softphoneIntegrationFeature.FeatureValues = GetSoftphoneIntegrationFeatureValues(features.FeatureValues, languagePreference);

                            // The selected value is the softphone's stored FeatureValue, or null
                            // when no configuration was found. ApplyModifiedSelectedDevice
                            // compares these values between the edited and stored devices.
                            softphoneIntegrationFeature.SelectedFeatureItem = softphoneConfigInfo?.FeatureValue;
                            // Cleared after use; every branch assigns it again before reading it.
                            softphoneConfigInfo = null;

                            // A feature with no localized name is not added to the group.
                            if (softphoneIntegrationFeature != null && softphoneIntegrationFeature.FeatureNameLocalized == null)
                            {
                                softphoneIntegrationFeature = null;
                            }

                            if (softphoneIntegrationFeature != null)
                            {
                                softphoneIntegration.DeviceSettings.Add(softphoneIntegrationFeature);
                            }

                        }
                    }

                    else if ((SP_FeatureName.Busy_Light_Integration_Level_HSUP.ToString()) == features.FeatureName)
                    {
                        // Busy light integration level follows the same pattern, with an extra
                        // exclusion and a main window side effect.
                        if (softphoneCapabilities.Any(x => x.Contains(SP_FeatureName.Busy_Light_Integration_Level_HSUP.ToString())))
                        {
                            softphoneConfigInfo = GetSoftPhoneConfigurationForFeature(HeadSetupProUI.ViewModel.MainWindowViewModel.connectedSoftPhoneSettings?.CCConfigs, SP_FeatureName.Busy_Light_Integration_Level_HSUP.ToString());
                            // A configured value of "NA" drops this feature entirely. The continue
                            // skips the add below. A missing configuration gives null here, not
                            // "NA", so it falls through to the locked User defaults.
                            if (softphoneConfigInfo?.FeatureValue == "NA")
                            {
                                softphoneIntegrationFeature = null;
                                continue;
                            }
                            else
                            {
                                if (softphoneConfigInfo != null)
                                {
                                    softphoneIntegrationFeature.IsLocked = softphoneConfigInfo.IsLocked;
                                    softphoneIntegrationFeature.Preference = softphoneConfigInfo.Preference;
                                }
                                else
                                {
                                    softphoneIntegrationFeature.IsLocked = true;
                                    softphoneIntegrationFeature.Preference = ConfigurationPreference.User;
                                }

                                if (selectedHS != null)
                                {
                                    var deviceInfo = selectedHS.Value;
                                    // For a headset whose ifwAdapter equals 5, building this group
                                    // also shows the busy light on the main window and refreshes
                                    // the tray icon from the same softphone configurations. That
                                    // happens even if the feature is later dropped for lacking a
                                    // localized name.
                                    if (deviceInfo.ifwAdapter.Equals(5))
                                    {
                                       MainWindowViewModel.ChangeBusyLightVisibility(true);
                                       MainWindowViewModel.UpdateTrayIconBusyLightValue(HeadSetupProUI.ViewModel.MainWindowViewModel.connectedSoftPhoneSettings?.CCConfigs);
                                    }
                                }
                                // Same Tenant rule as the busy light branch, applied only when the
                                // "NA" check passed.
                                if (softphoneIntegrationFeature.Preference == ConfigurationPreference.Tenant)
                                {
                                    softphoneIntegrationFeature.IsFeatureDisabled = true;
                                }
                                else
                                {
                                    softphoneIntegrationFeature.IsFeatureDisabled = false;
                                }
                            }
                            softphoneIntegrationFeature.FeatureKeyValues = GetSoftphoneIntegrationFeatureKeyValues(features.FeatureValues, languagePreference);
                            softphoneIntegrationFeature.FeatureValues = GetSoftphoneIntegrationFeatureValues(features.FeatureValues, languagePreference);

                            softphoneIntegrationFeature.SelectedFeatureItem = softphoneConfigInfo?.FeatureValue;
                            softphoneConfigInfo = null;

                            if (softphoneIntegrationFeature != null && softphoneIntegrationFeature.FeatureNameLocalized == null)
                            {
                                softphoneIntegrationFeature = null;
                            }

                            if (softphoneIntegrationFeature != null)
                            {
                                softphoneIntegration.DeviceSettings.Add(softphoneIntegrationFeature);
                            }

                        }
                    }

                    else if ((SP_FeatureName.Headset_Status_Sync_HSUP.ToString()) == features.FeatureName)
                    {
                        // Headset status sync uses the common pattern: lock and preference from
                        // the configuration or locked User defaults, disabled under Tenant,
                        // localized values, and the stored value selected.
                        if (softphoneCapabilities.Any(x => x.Contains(SP_FeatureName.Headset_Status_Sync_HSUP.ToString())))
                        {
                            softphoneConfigInfo = GetSoftPhoneConfigurationForFeature(HeadSetupProUI.ViewModel.MainWindowViewModel.connectedSoftPhoneSettings?.CCConfigs, SP_FeatureName.Headset_Status_Sync_HSUP.ToString());
                            if (softphoneConfigInfo != null)
                            {
                                softphoneIntegrationFeature.IsLocked = softphoneConfigInfo.IsLocked;
                                softphoneIntegrationFeature.Preference = softphoneConfigInfo.Preference;
                            }
                            else
                            {
                                softphoneIntegrationFeature.IsLocked = true;
                                softphoneIntegrationFeature.Preference = ConfigurationPreference.User;
                            }


                            if (softphoneIntegrationFeature.Preference == ConfigurationPreference.Tenant)
                            {
                                softphoneIntegrationFeature.IsFeatureDisabled = true;
                            }
                            else
                            {
                                softphoneIntegrationFeature.IsFeatureDisabled = false;
                            }
                            softphoneIntegrationFeature.FeatureKeyValues = GetSoftphoneIntegrationFeatureKeyValues(features.FeatureValues, languagePreference);
                            softphoneIntegrationFeature.FeatureValues = GetSoftphoneIntegrationFeatureValues(features.FeatureValues, languagePreference);

                            softphoneIntegrationFeature.SelectedFeatureItem = softphoneConfigInfo?.FeatureValue;
                            softphoneConfigInfo = null;

                            if (softphoneIntegrationFeature != null && softphoneIntegrationFeature.FeatureNameLocalized == null)
                            {
                                softphoneIntegrationFeature = null;
                            }

                            if (softphoneIntegrationFeature != null)
                            {
                                softphoneIntegration.DeviceSettings.Add(softphoneIntegrationFeature);
                            }

                        }
                    }

                    else if ((SP_FeatureName.Mute_Notification_HSUP.ToString()) == features.FeatureName)
                    {
                        // Mute notification uses the same common pattern as headset status sync.
                        if (softphoneCapabilities.Any(x => x.Contains(SP_FeatureName.Mute_Notification_HSUP.ToString())))
                        {
                            softphoneConfigInfo = GetSoftPhoneConfigurationForFeature(HeadSetupProUI.ViewModel.MainWindowViewModel.connectedSoftPhoneSettings?.CCConfigs, SP_FeatureName.Mute_Notification_HSUP.ToString());
                            if (softphoneConfigInfo != null)
                            {
                                softphoneIntegrationFeature.IsLocked = softphoneConfigInfo.IsLocked;
                                softphoneIntegrationFeature.Preference = softphoneConfigInfo.Preference;
                            }
                            else
                            {
                                softphoneIntegrationFeature.IsLocked = true;
                                softphoneIntegrationFeature.Preference = ConfigurationPreference.User;
                            }


                            if (softphoneIntegrationFeature.Preference == ConfigurationPreference.Tenant)
                            {
                                softphoneIntegrationFeature.IsFeatureDisabled = true;
                            }
                            else
                            {
                                softphoneIntegrationFeature.IsFeatureDisabled = false;
                            }

                            softphoneIntegrationFeature.FeatureKeyValues = GetSoftphoneIntegrationFeatureKeyValues(features.FeatureValues, languagePreference);
                            softphoneIntegrationFeature.FeatureValues = GetSoftphoneIntegrationFeatureValues(features.FeatureValues, languagePreference);

                            softphoneIntegrationFeature.SelectedFeatureItem = softphoneConfigInfo?.FeatureValue;
                            softphoneConfigInfo = null;

                            if (softphoneIntegrationFeature != null && softphoneIntegrationFeature.FeatureNameLocalized == null)
                            {
                                softphoneIntegrationFeature = null;
                            }

                            if (softphoneIntegrationFeature != null)
                            {
                                softphoneIntegration.DeviceSettings.Add(softphoneIntegrationFeature);
                            }


                        }
                    }

                    else if ((SP_FeatureName.Transfer_Call_HSUP.ToString()) == features.FeatureName)
                    {
                        // Call transfer is shown as a button, not a dropdown. It has no value
                        // lists, selected item or IsFeatureDisabled set here.
                        if (softphoneCapabilities.Any(x => x.Contains(SP_FeatureName.Transfer_Call_HSUP.ToString())))
                        {
                            softphoneConfigInfo = GetSoftPhoneConfigurationForFeature(HeadSetupProUI.ViewModel.MainWindowViewModel.connectedSoftPhoneSettings?.CCConfigs, SP_FeatureName.Transfer_Call_HSUP.ToString());

                            if (softphoneConfigInfo != null)
                            {                               
                                softphoneIntegrationFeature.IsLocked = softphoneConfigInfo.IsLocked;
                                softphoneIntegrationFeature.Preference = softphoneConfigInfo.Preference;
                            }
                            else
                            {
                                softphoneIntegrationFeature.IsLocked = true;
                                softphoneIntegrationFeature.Preference = ConfigurationPreference.User;
                            }

                            //since TransferCall is a button feature
                            softphoneIntegrationFeature.ToolTipMargin = "0,3";
                            softphoneIntegrationFeature.ModeMargin = "8,5";
                            // Button features hide the dropdown; the two margins position the
                            // button and its tooltip.
                            softphoneIntegrationFeature.DropDownVisible = Visibility.Collapsed;
                            // IsButtonEnabled follows the shared isCallTransferEnabled field. When
                            // that is false the property keeps its DeviceSetting default.
                            if (isCallTransferEnabled)
                            {
                                softphoneIntegrationFeature.IsButtonEnabled = true;
                            }

                            // The button is kept only when the softphone's value equals the
                            // enabled call transfer name and at least one connected softphone
                            // detail reports IsCallTransferable. Any other value, or a missing
                            // configuration, drops the feature.
                            if (softphoneConfigInfo?.FeatureValue == SP_CallTransfer.Transfer_Call_Enabled_HSUP.ToString())
                            {
                                if (HeadSetupProUI.ViewModel.MainWindowViewModel.connectedSoftPhoneSettings.SPDetails.FirstOrDefault(x => x.IsCallTransferable == true) != null)
                                {
                                    softphoneIntegrationFeature.ButtonVisible = Visibility.Visible;
                                    // The button tooltip reuses ButtonText, which was set to the
                                    // localized feature name.
                                    softphoneIntegrationFeature.ButtonTooltipText = softphoneIntegrationFeature.ButtonText;
                                }
                                else
                                {
                                    softphoneIntegrationFeature = null;
                                }

                            }
                            else
                            {
                                softphoneIntegrationFeature = null;
                            }
                            softphoneConfigInfo = null;

                            if (softphoneIntegrationFeature != null && softphoneIntegrationFeature.FeatureNameLocalized == null)
                            {
                                softphoneIntegrationFeature = null;
                            }

                            if (softphoneIntegrationFeature != null)
                            {
                                softphoneIntegration.DeviceSettings.Add(softphoneIntegrationFeature);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception in the loop is logged with its message and stack trace. Features
                // added before the failure stay in the returned group.
                CommonService.LogMsg("GetSoftphoneIntegration: " + e.Message + e.StackTrace);
            }
            // Always returns the group object created above, even when it holds no settings.
            return softphoneIntegration;
        }
        #endregion Get Soft Phone Integration        

        #endregion Methods
    }
}
