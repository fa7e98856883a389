/*
 * Supports the settings view: it opens popup windows on the UI dispatcher, measures label text
 * with the bundled fonts, and edits the per-device configuration lists behind the settings screen.
 * CheckToAddSoftphoneIntegration adds, replaces or removes the softphone integration group under
 * the Softphone entry for a headset that has changed. PairingListDeviceLockToggle flips the lock
 * state of a paired Bluetooth device. Both methods edit the shared configuration lists in place
 * and then assign a new ObservableCollection to ConfigurationSettings. They also re-point
 * SelectedDevice or change the PairedDevices collection so that the view receives the rebuilt
 * data.
 */
using HeadSetupProUI.Constants;
using HeadSetupProUI.Model;
using HeadSetupProUI.Model.Device;
using HeadSetupProUI.PopupWindows;
using HeadSetupProUI.Properties;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace HeadSetupProUI.ViewModel
{
    public partial class SettingsViewModel : ViewModelBase
    {
        private void ShowConfigurationStatusWindow(ConfigurationStatusWindow configWindow)
        {
            // Invoke waits for the UI thread and runs at Send priority. The Closing handler is
            // attached before the window is shown, so closing the popup always reaches
            // configurationStatusWindow_Closing.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Send, new Action(() =>
            {
                configWindow.Closing += new CancelEventHandler(configurationStatusWindow_Closing);
                CommonService.PopUpWindow(configWindow);
            }));
        }

        public FormattedText GetNumberOfPixelForDescription(string text)
        {
            // Returns null when the text is empty or when building the font or text throws.
            // Callers must check for null before they read size properties such as Width.
            FormattedText retVal = null;
            try
            {
                if (!string.IsNullOrEmpty(text))
                {
                    // Measures description text with the regular face at size 10, loaded from the
                    // local font folder instead of an installed system font.
                    retVal = new FormattedText(text, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight,
                                               new Typeface(new FontFamily(new System.Uri(localFolderPath + @"\SennheiserFonts\\PELLABEXBasis_Regular.ttf\", System.UriKind.Absolute), @"#PELLABEX BASIS"), FontStyles.Normal,
                                                            FontWeights.Normal, FontStretches.Normal), 10, Brushes.Black);
                }
            }
            catch(Exception Ex)
            {
                CommonService.LogError("GetNumberOfPixelForDescription : " + Ex.Message + Ex.StackTrace); ;
            }
            return retVal;
        }

        public FormattedText GetNumberOfPixelForFeatureName(string text)
        {
            FormattedText retVal = null;
            try
            {
                if (!string.IsNullOrEmpty(text))
                {
                    // Uses the medium face at size 12 for feature names, so a name and a
                    // description of the same string measure differently.
                    retVal = new FormattedText(text, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight,
                                               new Typeface(new FontFamily(new System.Uri(localFolderPath + @"\SennheiserFonts\\PELLABEXBasis_Medium.ttf\", System.UriKind.Absolute), @"#PELLABEX BASIS MEDIUM"), FontStyles.Normal,
                                                            FontWeights.Normal, FontStretches.Normal), 12, Brushes.Black);
                }
            }
            catch(Exception Ex)
            {
                CommonService.LogError("GetNumberOfPixelForFeatureName : " + Ex.Message + Ex.StackTrace); ;
            }
            return retVal;
        }

        public void CheckToAddSoftphoneIntegration(string changedHS)
        {
            if (!string.IsNullOrEmpty(changedHS))
            {
                List<DeviceConfigurationSettings> ConfigSettings = null;
                // DeviceInfo is a struct, so when nothing matches, FirstOrDefault returns a
                // default value rather than null. That default has a null deviceName, and the
                // deviceName check below then treats it as no match.
                DeviceInfo? HSDeviceInfo = MainWindowViewModel.connectedDevices?.FirstOrDefault(x => (x.showInCCSettings && x.deviceName != null && changedHS.Contains(x.deviceName)));

                if (HSDeviceInfo == null || string.IsNullOrEmpty(HSDeviceInfo.Value.deviceName) || DEVICE_FOR_SI == null)
                    return;

                string LangCode = OptionsMenuViewModel.GetLanguageCode();

                DeviceConfigurationSettings devConfigSettings = DEVICE_FOR_SI;
                GroupConfigurationSettings SoftphoneIntegrationSettings = GetSoftphoneIntegration(devConfigSettings.GroupConfigurationSettings.FirstOrDefault(nme => nme.FeatureGroupName == SoftphoneTabGroups.Softphone_Integration_HSUP.ToString()), LangCode, HSDeviceInfo);
                DeviceConfigurationSettings WebConfigSettingsDevice = deviceConfigurationSettingsList.FirstOrDefault(y => y.DeviceName.Equals(Resources.Softphone));
                // Records whether the Softphone entry already holds a group with the integration
                // group's name. This decides between inserting and replacing below.
                bool devConfigContainsSIGrp = WebConfigSettingsDevice != null ? WebConfigSettingsDevice.GroupConfigurationSettings.Exists(e => e.FeatureGroupName == SoftphoneIntegrationSettings.FeatureGroupName) : false;

                if (SoftphoneIntegrationSettings.DeviceSettings.Count > 0)
                {
                    // This assignment copies only the reference, so every change below also
                    // changes deviceConfigurationSettingsList itself.
                    List<DeviceConfigurationSettings> copyConfigsDevice = deviceConfigurationSettingsList;
                    if (WebConfigSettingsDevice != null && !devConfigContainsSIGrp)
                    {
                        // The code treats index 2 of the Softphone entry's groups as the
                        // integration slot. The group is inserted there when it is absent.
                        copyConfigsDevice.FirstOrDefault(y => y.DeviceName.Equals(Resources.Softphone)).GroupConfigurationSettings.Insert(2, SoftphoneIntegrationSettings);
                        ConfigSettings = copyConfigsDevice;
                    }
                    else if (WebConfigSettingsDevice != null)
                    {
                        // When the group is already present, the item at index 2 is removed and
                        // the fresh group goes into the same slot. This replaces it without
                        // changing how many groups there are.
                        copyConfigsDevice.FirstOrDefault(y => y.DeviceName.Equals(Resources.Softphone)).GroupConfigurationSettings.RemoveAt(2);
                        copyConfigsDevice.FirstOrDefault(y => y.DeviceName.Equals(Resources.Softphone)).GroupConfigurationSettings.Insert(2, SoftphoneIntegrationSettings);
                        ConfigSettings = copyConfigsDevice;
                    }
                }
                else if (WebConfigSettingsDevice != null && devConfigContainsSIGrp)
                {
                    List<DeviceConfigurationSettings> copyConfigsDevice = deviceConfigurationSettingsList;
                    // When the new group has no settings, the group at index 2 is removed and the
                    // busy light is hidden.
                    copyConfigsDevice.FirstOrDefault(y => y.DeviceName.Equals(Resources.Softphone)).GroupConfigurationSettings.RemoveAt(2);
                    ConfigSettings = copyConfigsDevice;
                    MainWindowViewModel.ChangeBusyLightVisibility(false);
                }

                if (ConfigSettings != null)
                {
                    // The collection is rebuilt only when one of the branches above changed
                    // something. SelectedDevice is then matched again by DeviceId so it points at
                    // an item in the new collection; it becomes null if no item has that id.
                    ConfigurationSettings = new ObservableCollection<DeviceConfigurationSettings>(ConfigSettings);
                    if (SelectedDevice != null && ConfigurationSettings.Count > 0)
                    {
                        SelectedDevice = ConfigurationSettings.FirstOrDefault(x => x.DeviceId == SelectedDevice.DeviceId);
                    }
                }
            }
               
        }

        public void GetCustomColorForSelectedFeature(string selectedFeatureName, string grpName, string featureName, bool IsCustomColorBtnCmd)
        {
            try
            {
                if (SelectedDevice == null)
                    return;

                List<DeviceInfo> connectedDevs = MainWindowViewModel.connectedDevices;
                // As in CheckToAddSoftphoneIntegration, a failed match gives a default struct, not
                // null. Its empty configs then triggers the early return below.
                DeviceInfo? selectedDeviceInfo = connectedDevs.FirstOrDefault(x => x.deviceName != null && x.deviceName.Contains(SelectedDevice.DeviceName));
                if (selectedDeviceInfo != null && selectedDeviceInfo.HasValue)
                {
                    if (string.IsNullOrEmpty(selectedDeviceInfo.Value.configs))
                        return;

                    List<Model.Configuration> configs = DeserializeConfigValues(selectedDeviceInfo.Value.configs);
                    Model.Configuration CurrentConfiguration = configs.FirstOrDefault(y => y.FeatureName.Equals(featureName));
                    // The single | evaluates both operands. The picker opens for a manual custom
                    // busy light value when the stored value differs from it, or whenever the
                    // custom color button issued the call.
                    if (selectedFeatureName.Contains("_Manual_Custom_ABL") && (CurrentConfiguration.FeatureValue != selectedFeatureName | IsCustomColorBtnCmd))
                    {
                        if (colorPickerPopupWindow == null)
                        {
                            // The window is created inside the queued action, so the field stays
                            // null until that action runs.
                            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Send, new Action(() =>
                            {
                                colorPickerPopupWindow = new ColorPickerWindow(selectedFeatureName, grpName, featureName);
                                colorPickerPopupWindow.Closing += new CancelEventHandler(colorPickerPopupWindow_Closing);
                                CommonService.PopUpWindow(colorPickerPopupWindow);
                            }));
                        }
                    }
                }
            }
            catch(Exception Ex)
            {
                CommonService.LogError("GetCustomColorForSelectedFeature : " + Ex.Message + Ex.StackTrace); 
            }
        }

        private void colorPickerPopupWindow_Closing(object sender, CancelEventArgs e)
        {
            // Clearing the field lets the next call to GetCustomColorForSelectedFeature open a new
            // picker.
            colorPickerPopupWindow = null;
        }
        public void PairingListDeviceLockToggle()
        {
            try
            {
                List<DeviceConfigurationSettings> copyConfigs = ConfigurationSettings.ToList();

                // Finds the selected device's Pairing_List_Handling_Duplex_BT setting among all of
                // its groups' settings.
                DeviceSetting btConfigValueFetched = copyConfigs.FirstOrDefault(cs => cs.DeviceId == SelectedDevice.DeviceId).GroupConfigurationSettings.SelectMany(x => x.DeviceSettings).ToList()
                                                        .FirstOrDefault(y => y.FeatureName == SelectedFeatureName.Pairing_List_Handling_Duplex_BT.ToString());

                if (btConfigValueFetched.PairedDevices != null && btConfigValueFetched.PairedDevices.Count > 0)
                {
                    List<PairedDevices> pairedDevicesList = btConfigValueFetched.PairedDevices.ToList();

                    // The paired device to toggle is the one whose ToggledDeviceIndex equals its
                    // own DeviceIndex. Setting ToggledDeviceIndex to null afterwards clears that
                    // marker.
                    PairedDevices pSelected = pairedDevicesList.FirstOrDefault(p => p.DeviceIndex.HasValue && p.ToggledDeviceIndex.HasValue && p.DeviceIndex == p.ToggledDeviceIndex);

                    pSelected.ToggledDeviceIndex = null;
                    // Only the icon's file name decides the state. lockmode.png switches to
                    // unlocked and shows the remove button, unlockmode.png switches to locked and
                    // hides it, and any other name leaves the device unchanged.
                    if ( Path.GetFileName(pSelected.LockedStatus.UriSource.AbsolutePath).Equals("lockmode.png"))
                    {
                    pSelected.LockedStatus = new BitmapImage(new Uri( localFolderPath+ @"\Logos" + @"\unlockmode.png"));
                        CommonService.LogMsg("Visibility Visible from LockedStatus in PairingListDeviceLockToggle()" + pSelected.LockedStatus.ToString());
                        pSelected.IsRemoveDeviceVisible = Visibility.Visible;
                    }
                    else if (Path.GetFileName(pSelected.LockedStatus.UriSource.AbsolutePath).Equals("unlockmode.png"))
                    {
                        pSelected.LockedStatus = new BitmapImage(new Uri(localFolderPath + @"\Logos" + @"\lockmode.png"));
                        CommonService.LogMsg("Visibility Collapsed from LockedStatus in PairingListDeviceLockToggle()" + pSelected.LockedStatus.ToString());
                        pSelected.IsRemoveDeviceVisible = Visibility.Collapsed;
                    }
                    // New collection instances are assigned to the setting and to
                    // ConfigurationSettings rather than changing the bound ones in place.
                    btConfigValueFetched.PairedDevices = new ObservableCollection<PairedDevices>(pairedDevicesList);
                    ConfigurationSettings = new ObservableCollection<DeviceConfigurationSettings>(copyConfigs);
                }
            }
            catch (Exception Ex)
            {
                CommonService.LogError("PairingListDeviceLockToggle : " + Ex.Message + Ex.StackTrace);
            }
        }
    }
}
