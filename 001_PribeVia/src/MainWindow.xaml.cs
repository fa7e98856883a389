using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using HeadSetupProUI.Constants;

namespace HeadSetupProUI
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        private bool isSettingsTabEnabled = true;
        private bool isSettingsTabLocked;

        public MainWindow()
        {
            InitializeComponent();
            UpdateTabItemsLanguages();
        }

        /// <summary>
        /// Selects the given tab.
        /// </summary>
        /// <param name="tab">tab to select</param>
        public void SwitchToOtherTab(TabItems.TabSelectionEnum tab)
        {
            mainTabControl.SelectedIndex = (int)tab;
        }

        /// <summary>
        /// Leaves the settings tab for the home tab when the settings tab is the one selected.
        /// </summary>
        public void ShowHomeTab()
        {
            if (mainTabControl.SelectedItem == settingsTab)
            {
                SwitchToOtherTab(TabItems.TabSelectionEnum.HomeTab);
            }
        }

        /// <summary>
        /// Enables the settings tab when there are settings to show; while an update locks the tabs, the value applies when the lock is lifted.
        /// </summary>
        /// <param name="enable">true to enable</param>
        public void EnableSettingsTab(bool enable)
        {
            isSettingsTabEnabled = enable;
            settingsTab.IsEnabled = enable && !isSettingsTabLocked;
        }

        /// <summary>
        /// Enables or disables every tab but the one in use: the updates tab during an update, else the settings tab.
        /// </summary>
        /// <param name="isEnable">true to enable</param>
        /// <param name="isUpdatesTabInUse">true when the updates tab is in use</param>
        public void SetTabAccessibilty(bool isEnable, bool isUpdatesTabInUse = false)
        {
            TabItem tabInUse = isUpdatesTabInUse ? updatesTab : settingsTab;
            isSettingsTabLocked = !isEnable && isUpdatesTabInUse;
            foreach (TabItem tab in mainTabControl.Items)
            {
                if (tab != tabInUse)
                {
                    tab.IsEnabled = isEnable && (tab != settingsTab || isSettingsTabEnabled);
                }
            }
        }

        /// <summary>
        /// Reads the tab headers, the options menu items and the labels again in the current language.
        /// </summary>
        public void UpdateTabItemsLanguages()
        {
            homeTab.Header = Properties.Resources.HomeTab;
            detailsTab.Header = Properties.Resources.DetailsTab;
            updatesTab.Header = Properties.Resources.UpdatesTab;
            settingsTab.Header = Properties.Resources.SettingsTab;
            helpTab.Header = Properties.Resources.HelpTab;
            defaultHeadsetText.Text = Properties.Resources.DefaultHeadsetFeatureName;
            optionsMenu.languageMenuItem.Header = Properties.Resources.TrayLanguage;
            optionsMenu.busyLightMenuItem.Header = Properties.Resources.BusyLightTrayModi;
            optionsMenu.advancedBusyLightMenuItem.Header = Properties.Resources.ABLTrayMenu;
            optionsMenu.helpMenuItem.Header = Properties.Resources.TrayHelp;
            optionsMenu.logFileMenuItem.Header = Properties.Resources.TrayLogFile;
            optionsMenu.mailMenuItem.Header = Properties.Resources.TrayMail;
            optionsMenu.userGuideMenuItem.Header = Properties.Resources.TrayUserGuide;
            optionsMenu.aboutMenuItem.Header = Properties.Resources.TrayAbout;
        }

        /// <summary>
        /// Closing the window hides it to the tray; the program ends from the tray's Exit.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
        }
    }
}
