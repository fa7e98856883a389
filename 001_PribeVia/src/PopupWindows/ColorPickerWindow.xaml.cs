/*
 * Lets the user pick a custom RGB color for one LED feature of the selected device and writes the
 * result into the settings view model. The constructor reads the starting color from the trailing
 * comma-separated part of selectedFeatureName and grays the main window. OK copies
 * ViewModelBase.SettingsViewModel.ConfigurationSettings into a list and finds the setting by
 * selected device name, featureGroupName and featureName. It then rewrites that setting's color
 * fields and feature key and publishes a new collection. Cancel instead reloads the feature's
 * stored value from the connected device's configs. Both buttons close the window between two
 * opacity calls on the main window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Collections.ObjectModel;
using HeadSetupProUI.ViewModel;
using HeadSetupProUI.Model;
using HeadSetupProUI.Model.Device;

namespace HeadSetupProUI.PopupWindows
{
    /// <summary>
    /// Interaction logic for ColorPickerWindow.xaml
    /// </summary>
    public partial class ColorPickerWindow : Window
    {
        /// <summary>
        /// These are static, so the outcome of the last picker stays readable after the window
        /// closes and is shared by every instance; OK and Cancel each set one flag true and the
        /// other false.
        /// </summary>
        public static bool IsBtnCancelClicked = false;
        public static bool IsBtnOKClicked = false;
        /// <summary>
        /// Display text of the last OK, such as "Custom - R:10, G:20, B:30";
        /// UpdateSettingsPageConfigurations writes this same value into the matching feature key.
        /// </summary>
        public static string RGBCode = string.Empty;
        public string selectedFeatureName, featureGroupName, featureName;

        /// <summary>
        /// This method is used to get the custom color codes for the features which are supported both and get for the preferred LED settings.
        /// </summary>
        /// <param name="selectedFeatureName"></param>
        /// <param name="featureGroupName"></param>
        /// <param name="featureName"></param>
        public ColorPickerWindow(string selectedFeatureName, string featureGroupName, string featureName)
        {
            this.featureName = featureName;
            this.featureGroupName = featureGroupName;
            this.selectedFeatureName = selectedFeatureName;
            // The color is the text after the last underscore, e.g.
            // "Led_Manual_Custom_ABL_10,20,30" gives "10,20,30", which is then split into R=10,
            // G=20, B=30.
            string selectColorCodeInDict = selectedFeatureName.Split('_').Last();
            string[] selectColorCodeStrings = selectColorCodeInDict.Split(',');
            // This must run before the colorCanvas assignments below, because colorCanvas is
            // created from the XAML here.
            InitializeComponent();
            // Convert.ToByte throws for a part that is not a number or lies outside 0 to 255, and
            // fewer than three parts throw IndexOutOfRangeException; the constructor catches
            // neither.
            colorCanvas.R = Convert.ToByte(selectColorCodeStrings[0]);
            colorCanvas.G = Convert.ToByte(selectColorCodeStrings[1]);
            colorCanvas.B = Convert.ToByte(selectColorCodeStrings[2]);
            CommonService.SetMainWindowGrayOpacity();
        }

        /// <summary>
        /// Update the color code in the settings page for the requested feature name. 
        /// </summary>
        /// <param name="DeviceName"></param>
        /// <param name="featureGroupName"></param>
        /// <param name="featureName"></param>
        /// <param name="_colorCode"></param>
        /// <param name="selectedFeatureName"></param>
        private void UpdateSettingsPageConfigurations(string DeviceName, string featureGroupName, string featureName, string _colorCode, string selectedFeatureName)
        {
            try
            {
                // Works on a list copy of the collection; the setting objects themselves are
                // edited in place, and the copy is published again at the end.
                List<DeviceConfigurationSettings> configurationSettings = new List<DeviceConfigurationSettings>(ViewModelBase.SettingsViewModel.ConfigurationSettings);
                // Any FirstOrDefault here that finds no match returns null, so the next member
                // access throws; control then goes to the catch below and nothing is published.
                DeviceSetting deviceSetting = configurationSettings
                    .FirstOrDefault(deviceConfigurationSettings => deviceConfigurationSettings.DeviceName.Equals(ViewModelBase.SettingsViewModel.SelectedDevice.DeviceName))
                    .GroupConfigurationSettings.FirstOrDefault(groupConfigurationSettings => groupConfigurationSettings.FeatureGroupName.Equals(featureGroupName))
                    .DeviceSettings.FirstOrDefault(setting => setting.FeatureName.Equals(featureName));

                // A null color code is stored as an empty string.
                deviceSetting.ColorCode = !string.IsNullOrEmpty(_colorCode) ? _colorCode : string.Empty;
                // ToList takes a snapshot of the keys so that values can be written while looping;
                // only the key equal to selectedFeatureName is changed.
                foreach (var key in deviceSetting.FeatureKeyValues.Keys.ToList())
                {
                    if (key.Equals(selectedFeatureName))
                    {
                        deviceSetting.FeatureKeyValues[key] = ColorPickerWindow.RGBCode;
                    }
                }
                // Assigns a new collection instead of changing the existing one, so the property
                // setter runs.
                ViewModelBase.SettingsViewModel.ConfigurationSettings = new ObservableCollection<DeviceConfigurationSettings>(configurationSettings);
            }
            catch (Exception x)
            {
                CommonService.LogError("UpdateSettingsPageConfigurations: " + x.Message + x.StackTrace);
            }
        }

        /// <summary>
        /// Get the custom color code and update the corresponding keys with the selected color codes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void colorPickerWindowOKBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                IsBtnCancelClicked = false;
                IsBtnOKClicked = true;
                ColorPickerWindow.RGBCode = "Custom - R:" + this.colorCanvas.R +
                    ", G:" + this.colorCanvas.G +
                    ", B:" + this.colorCanvas.B;
                List<DeviceConfigurationSettings> configurationSettings = new List<DeviceConfigurationSettings>(ViewModelBase.SettingsViewModel.ConfigurationSettings);

                DeviceSetting deviceSetting = configurationSettings
                    .FirstOrDefault(deviceConfigurationSettings => deviceConfigurationSettings.DeviceName.Equals(ViewModelBase.SettingsViewModel.SelectedDevice.DeviceName))
                    .GroupConfigurationSettings.FirstOrDefault(groupConfigurationSettings => groupConfigurationSettings.FeatureGroupName.Equals(featureGroupName))
                    .DeviceSettings.FirstOrDefault(setting => setting.FeatureName.Equals(featureName));

                // Stored as "R,G,B" without spaces, the same form the constructor parses, e.g.
                // "10,20,30".
                deviceSetting.ColorCode = this.colorCanvas.R.ToString() + "," +
                                this.colorCanvas.G.ToString() + "," +
                                this.colorCanvas.B;
                deviceSetting.CustomColorButtonBackground = new SolidColorBrush(Color.FromRgb(this.colorCanvas.R, this.colorCanvas.G, this.colorCanvas.B));
                // A width of 155 leaves room for the custom color button made visible next; Cancel
                // uses 170 when that button is collapsed.
                deviceSetting.ComboBoxWidth = 155;
                deviceSetting.CustomColorButtonVisible = System.Windows.Visibility.Visible;

                // Keeps selectedFeatureName up to and including its last underscore and appends
                // the new code, so "Led_Manual_Custom_ABL_0,0,0" with 10,20,30 becomes
                // "Led_Manual_Custom_ABL_10,20,30".
                string customColorString = selectedFeatureName.Substring(0, (selectedFeatureName.Length) - selectedFeatureName.Split('_').Last().Length) + deviceSetting.ColorCode;

                // The old key is removed before the add, so an unchanged color does not collide
                // with itself. If a different key already equals customColorString, Add throws,
                // the catch logs it and the window stays open.
                deviceSetting.FeatureKeyValues.Remove(selectedFeatureName);
                deviceSetting.FeatureKeyValues.Add(customColorString, ColorPickerWindow.RGBCode);
                deviceSetting.SelectedFeatureItem = customColorString;

                ViewModelBase.SettingsViewModel.ConfigurationSettings = new ObservableCollection<DeviceConfigurationSettings>(configurationSettings);
                ViewModelBase.SettingsViewModel.IsSaveButtonEnabled = true;
                // Undoes the gray opacity set in the constructor, with ResetMainWindowOpacity
                // called only after Close.
                CommonService.SetMainWindowNormalOpacity();
                this.Close();
                CommonService.ResetMainWindowOpacity();
            }
            catch (Exception x)
            {
                CommonService.LogError("colorPickerWindowOKBtn_Click: " + x.Message + x.StackTrace);
            }
        }

        /// <summary>
        /// Cancel the selected color format.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void colorPickerWindowCancelBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                IsBtnCancelClicked = true;
                IsBtnOKClicked = false;

                // DeviceInfo is a value type, so casting to DeviceInfo? makes FirstOrDefault
                // return null rather than a default struct when no device name matches. Matching
                // uses Contains, so the first connected name that contains the selected device
                // name wins.
                DeviceInfo? connectedDevice = MainWindowViewModel.connectedDevices.Where(x => x.deviceName.Contains(ViewModelBase.SettingsViewModel.SelectedDevice.DeviceName)).Cast<DeviceInfo?>().FirstOrDefault();
                if (connectedDevice != null)
                {
                    // The device's stored configuration supplies the value that the feature is
                    // reverted to, discarding the picker's changes.
                    var configSettings = ViewModelBase.SettingsViewModel.DeserializeConfigValues(connectedDevice.Value.configs);

                    // If no stored config has this feature name, selectedConfig is null and the
                    // loop below throws; the catch still closes the window.
                    var selectedConfig = configSettings.FirstOrDefault(y => y.FeatureName.Equals(this.featureName));
                    List<DeviceConfigurationSettings> configurationSettings = new List<DeviceConfigurationSettings>(ViewModelBase.SettingsViewModel.ConfigurationSettings);
                    foreach (var deviceSetting in (from deviceConfigurationSettings in configurationSettings
                                                   where deviceConfigurationSettings.DeviceName.Equals(ViewModelBase.SettingsViewModel.SelectedDevice.DeviceName)
                                                   from groupConfigurationSettings in deviceConfigurationSettings.GroupConfigurationSettings
                                                   where groupConfigurationSettings.FeatureGroupName.Equals(featureGroupName)
                                                   from deviceSetting in groupConfigurationSettings.DeviceSettings
                                                   where deviceSetting.FeatureName.Equals(featureName)
                                                   select deviceSetting))
                    {
                        deviceSetting.SelectedFeatureItem = selectedConfig.FeatureValue;
                        // A stored custom color keeps the custom color button visible with the
                        // narrower combo box; any other value hides the button and widens the box
                        // to 170.
                        if (deviceSetting.SelectedFeatureItem.Contains("_Manual_Custom_ABL_"))
                        {
                            deviceSetting.CustomColorButtonVisible = System.Windows.Visibility.Visible;
                            deviceSetting.ComboBoxWidth = 155;
                        }
                        else
                        {
                            deviceSetting.CustomColorButtonVisible = System.Windows.Visibility.Collapsed;
                            deviceSetting.ComboBoxWidth = 170;
                        }
                    }
                    ViewModelBase.SettingsViewModel.ConfigurationSettings = new ObservableCollection<DeviceConfigurationSettings>(configurationSettings);
                }
                CommonService.SetMainWindowNormalOpacity();
                this.Close();
                CommonService.ResetMainWindowOpacity();
            }
            catch(Exception x)
            {
                CommonService.LogError("colorPickerWindowCancelBtn_Click: " + x.Message + x.StackTrace);
                // On failure the catch still restores opacity and closes, so the dialog does not
                // stay open after an error.
                CommonService.SetMainWindowNormalOpacity();
                this.Close();
                CommonService.ResetMainWindowOpacity();
            }
        }

        /// <summary>
        /// Moves the popup widnow when it is dragged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            CommonService.MovePopupWindow(this, e);
        }
    }
}
