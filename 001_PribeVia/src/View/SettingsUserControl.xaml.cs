/*
 * Handles the settings page: it sets a margin that depends on Windows 7, clears data-grid
 * selection, and asks for confirmation before a tab switch while Save is enabled. It also sends
 * the sidetone setting when the slider is released. All of this state lives in the shared
 * ViewModelBase.SettingsViewModel. The public flags isUserClickedTab and isSwitch record whether a
 * tab click is in progress and whether the switch was accepted.
 */
using HeadSetupProUI.Constants;
using HeadSetupProUI.Model;
using HeadSetupProUI.PopupWindows;
using HeadSetupProUI.Properties;
using HeadSetupProUI.ViewModel;
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace HeadSetupProUI.View
{
    /// <summary>
    /// Interaction logic for SettingsUserControl.xaml
    /// </summary>
    public partial class SettingsUserControl : UserControl
    {
        SettingsViewModel settingsViewModel = ViewModelBase.SettingsViewModel;
        public bool isUserClickedTab = false;
        public bool isSwitch = false;
        public SettingsUserControl()
        {
            InitializeComponent();
            // Windows 7 gets right and bottom margins of 22 and 21; other systems get 26 and 25.
            settingsPageGrid.Margin = CommonService.IsWindows7() ? new Thickness(21, 21, 22, 21) : new Thickness(21, 21, 26, 25);
        }

        /// <summary>
        /// Cells are unselected on every change, so no row stays highlighted.
        /// </summary>
        public void settingsDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            (sender as DataGrid).UnselectAllCells();
        }

        void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Any selection that is not a DeviceConfigurationSettings item, including null, falls
            // back to the first tab.
            if (!(settingsTabControl.SelectedItem is DeviceConfigurationSettings))
                settingsTabControl.SelectedIndex = 0;
        }

        private void settingsTabControl_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                isUserClickedTab = true;
                // If sender is not a TextBlock, tabText is null, and the resulting exception is
                // caught and logged below.
                TextBlock tabText = sender as TextBlock;
                string textValue = tabText.Text;
                // i is the index of the first settings entry whose DisplayName equals the header
                // text, or -1 when none matches.
                int i = ViewModelBase.SettingsViewModel.deviceConfigurationSettingsList.IndexOf(ViewModelBase.SettingsViewModel.deviceConfigurationSettingsList.FirstOrDefault(d => d.DisplayName == textValue));
                // A prompt appears only when Save is enabled, tabs exist, and the clicked tab is
                // not the current one.
                if (isUserClickedTab && ViewModelBase.SettingsViewModel.IsSaveButtonEnabled && settingsTabControl.Items.Count > 0 && settingsTabControl.SelectedIndex != i)
                {

                    ConfigurationStatusWindow statusView = new ConfigurationStatusWindow(Properties.Resources.ConfigurationSwitchToOtherTab, "SwitchToOtherTab", null);
                    // Invoke is synchronous, so the static button flags below are read only after
                    // PopUpWindow returns.
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Send, new Action(() =>
                    {
                        CommonService.PopUpWindow(statusView);
                    }));
                    // No keeps the current tab; any other answer refreshes the page and selects
                    // tab i. Each path resets its static flag so the next prompt starts clear.
                    if (ConfigurationStatusWindow.IsNoButtonClicked)
                    {
                        isSwitch = false;
                        ConfigurationStatusWindow.IsNoButtonClicked = false;
                    }
                    else
                    {
                        ViewModelBase.SettingsViewModel.RefreshSettingsPage();
                        isSwitch = true;
                        ConfigurationStatusWindow.IsYesButtonClicked = false;
                        settingsTabControl.SelectedIndex = i;
                    }
                }

                isUserClickedTab = false;
            }
            catch (Exception ex)
            {
                CommonService.LogError(": " + ex.Message + ex.StackTrace);
            }
        }


        private void UCSlider_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Takes the first setting across all groups that matches any of the three sidetone
                // feature names. For example, if group A holds only volume and group B holds
                // Sidetone_Modi, the Sidetone_Modi setting is sent.
                DeviceSetting sidetoneDeviceSetting = ViewModelBase.SettingsViewModel
                .SelectedDevice.GroupConfigurationSettings.SelectMany(x => x.DeviceSettings).ToList()
                .FirstOrDefault(y => (y.FeatureName == SelectedFeatureName.Sidetone_Modi.ToString()) ||
                (y.FeatureName == SelectedFeatureName.Sidetone_Scorpio.ToString()) || (y.FeatureName == SelectedFeatureName.Sidetone_Capricon.ToString()));
                // A device without any sidetone feature is only logged, and nothing is sent.
                if (sidetoneDeviceSetting == null)
                {
                    CommonService.IUILog("UCSlider_PreviewMouseUp: Required feature for configuration change is unavailable.");
                    
                }
                else
                ViewModelBase.SettingsViewModel.ExecuteDeviceFeaturesCommand(sidetoneDeviceSetting, string.Empty);
            }
            catch (Exception ex)
            {
                CommonService.LogError(": " + ex.Message + ex.StackTrace);
            }
        }

    }
}
