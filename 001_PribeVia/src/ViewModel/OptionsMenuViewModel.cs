using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using HeadSetupProUI.Constants;
using HeadSetupProUI.Model;
using HeadSetupProUI.PopupWindows;
using Newtonsoft.Json;

namespace HeadSetupProUI.ViewModel
{
    /// <summary>
    /// The options menu and the tray menu's actions.
    /// </summary>
    public class OptionsMenuViewModel : ViewModelBase
    {
        #region Fields
        /// <summary>
        /// The window shown while the agent checks for updates.
        /// </summary>
        public static CheckforUpdates checkforupdatewindow;

        /// <summary>
        /// The window that shows the updates a check for updates found.
        /// </summary>
        public static CheckUpdateStatusWindow updatestatuswindowForUpdateAvailable;

        /// <summary>
        /// The DECT headset paired to a base updated from the check for updates.
        /// </summary>
        public UpdateInfo dectHeadSet;

        /// <summary>
        /// The headset paired to a Modi base updated from the check for updates.
        /// </summary>
        public UpdateInfo modiHeadSetDevice;

        /// <summary>
        /// Logs and UserGuide are read from subfolders of this folder under the machine wide
        /// application data folder.
        /// </summary>
        private string productDataFolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "PELLABEX", "PELLABEX Connect");
        /// <summary>
        /// The check mark image sits in a Logos folder beside the running assembly. Every checked
        /// menu item loads its own BitmapImage from this path.
        /// </summary>
        private string checkedImagePath = Directory.GetParent(Assembly.GetExecutingAssembly().Location).ToString() + "\\Logos\\checkmark.png";
        private Process logFileProcess;
        private Process guideFileProcess;
        private Language selectedLanguage;
        private bool isOptionsMenuEnabled;
        private bool isOptionsMenuOpened;
        private ObservableCollection<Language> languages;
        private Visibility isBusyLightVisible = Visibility.Collapsed;
        private Visibility isAdvancedBusyLightVisible = Visibility.Collapsed;
        private List<AdvancedBusyLight> busyLightItems;
        private List<AdvancedBusyLight> advancedBusyLightItems;
        #endregion

        public OptionsMenuViewModel()
        {
            // Registers this instance as the shared options menu view model. If a second instance
            // is constructed, it replaces the first.
            ViewModelBase.OptionsMenuViewModel = this;
        }

        #region Properties
        /// <summary>
        /// Whether the options menu can be used.
        /// </summary>
        public bool IsOptionsMenuEnabled
        {
            get { return isOptionsMenuEnabled; }
            set
            {
                isOptionsMenuEnabled = value;
                OnPropertyChanged("IsOptionsMenuEnabled");
            }
        }

        /// <summary>
        /// Whether the options menu is open.
        /// </summary>
        public bool IsOptionsMenuOpened
        {
            get { return isOptionsMenuOpened; }
            set
            {
                isOptionsMenuOpened = value;
                OnPropertyChanged("IsOptionsMenuOpened");
            }
        }

        /// <summary>
        /// The languages the user can choose, the chosen one checked.
        /// </summary>
        public ObservableCollection<Language> Languages
        {
            get { return languages; }
            set
            {
                languages = value;
                OnPropertyChanged("Languages");
            }
        }

        /// <summary>
        /// Whether the busy light items are shown.
        /// </summary>
        public Visibility IsBusyLightVisible
        {
            get { return isBusyLightVisible; }
            set
            {
                isBusyLightVisible = value;
                OnPropertyChanged("IsBusyLightVisible");
            }
        }

        /// <summary>
        /// Whether the advanced busy light items are shown.
        /// </summary>
        public Visibility IsAdvancedBusyLightVisible
        {
            get { return isAdvancedBusyLightVisible; }
            set
            {
                isAdvancedBusyLightVisible = value;
                OnPropertyChanged("IsAdvancedBusyLightVisible");
            }
        }

        /// <summary>
        /// The busy light values, the current one checked.
        /// </summary>
        public List<AdvancedBusyLight> BusyLightItems
        {
            get { return busyLightItems; }
            set
            {
                busyLightItems = value;
                OnPropertyChanged("BusyLightItems");
            }
        }

        /// <summary>
        /// The advanced busy light values, the current one checked.
        /// </summary>
        public List<AdvancedBusyLight> AdvancedBusyLightItems
        {
            get { return advancedBusyLightItems; }
            set
            {
                advancedBusyLightItems = value;
                OnPropertyChanged("AdvancedBusyLightItems");
            }
        }
        #endregion

        #region Options menu
        /// <summary>
        /// Enables or disables the options menu.
        /// </summary>
        /// <param name="isEnable">true to enable</param>
        public void EnableOptions(bool isEnable)
        {
            IsOptionsMenuEnabled = isEnable;
        }

        /// <summary>
        /// Ends the program: the agent's service is released and the program shuts down, as on the agent's shutdown event.
        /// </summary>
        public void HandleExit()
        {
            try
            {
                CommonService.LogMsg("Exit clicked");
                // Exit goes through the same path as the agent's shutdown done callback, with both
                // pointer arguments zero.
                MainWindowViewModel.ProcessAgentEvents((int)AgentEventMap.EventMap.CALLBACK_SHUTDOWN_DONE, IntPtr.Zero, IntPtr.Zero);
            }
            catch (Exception ex)
            {
                CommonService.LogError("HandleExit : " + ex.Message + ex.StackTrace);
            }
        }
        #endregion

        #region Languages
        /// <summary>
        /// Fills the language list from the program's language map and checks the language of the user preference.
        /// </summary>
        public void MapLanguages()
        {
            try
            {
                // Each entry's key becomes the name and its value the culture code. The shown name
                // is the native name of the parent culture, e.g. "de-DE" gives "Deutsch". An
                // unknown code throws in the CultureInfo constructor; the catch then leaves
                // Languages unchanged and UpdateLanguages is not called.
                Languages = new ObservableCollection<Language>(MainWindowViewModel.languageMap.Select(x => new Language
                {
                    LanguageName = x.Key,
                    LanguageCode = x.Value,
                    LanguageDisplayName = new CultureInfo(x.Value).Parent.NativeName
                }));
                // The saved preference is applied only after the list exists, since checking a
                // language needs the list.
                UpdateLanguages(new CommonService().GetSelectedLanguageFromConfigFile());
            }
            catch (Exception ex)
            {
                CommonService.LogError("MapLanguages : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Checks the chosen language in the language list.
        /// </summary>
        /// <param name="languageName">name of the chosen language, as in the language map</param>
        public void UpdateLanguages(string languageName)
        {
            try
            {
                // A name not in the list leaves selectedLanguage null. No item is then checked,
                // and GetLanguageCode falls back to "en-US". A null list throws here and is only
                // logged.
                selectedLanguage = Languages.FirstOrDefault(x => x.LanguageName == languageName);
                foreach (Language language in Languages)
                {
                    language.LanguageIsCheckedImage = language == selectedLanguage ? new BitmapImage(new Uri(checkedImagePath)) : null;
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("UpdateLanguages : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Gets the culture name of the chosen language.
        /// </summary>
        /// <returns>culture name such as "en-US"</returns>
        public string GetLanguageCode()
        {
            // "en-US" is returned whenever no language has been matched.
            return selectedLanguage != null ? selectedLanguage.LanguageCode : "en-US";
        }
        #endregion

        #region Update mode
        /// <summary>
        /// Shows the Updates tab in cloud (normal) mode.
        /// </summary>
        /// <param name="sender">the clicked item</param>
        public void Normal_Click(object sender)
        {
            SetUpdateMode(true);
        }

        /// <summary>
        /// Shows the Updates tab in update from file mode.
        /// </summary>
        /// <param name="sender">the clicked item</param>
        public void UpdateFromFile_Click(object sender)
        {
            SetUpdateMode(false);
        }

        /// <summary>
        /// Switches the Updates tab between cloud and file mode, rebuilds its list and shows it.
        /// </summary>
        /// <param name="isNormalMode">true for cloud mode</param>
        private void SetUpdateMode(bool isNormalMode)
        {
            try
            {
                CommonService.LogMsg("Update mode changed, normal mode: " + isNormalMode);
                // Visibility and the mode flags are set before the list is rebuilt, so the list is
                // built for the new mode. The tab switch comes last, once the list is ready.
                UpdateViewModel.IsNormalModeVisible = isNormalMode ? Visibility.Visible : Visibility.Collapsed;
                UpdateViewModel.IsUpdateFromFileVisible = isNormalMode ? Visibility.Collapsed : Visibility.Visible;
                UpdateViewModel.IsCloudUpgradeChecked = isNormalMode;
                UpdateViewModel.IsLocalUpgradeChecked = !isNormalMode;
                UpdateViewModel.UpdateDeviceList(MainWindowViewModel.connectedDevices);
                MainWindow.SwitchToOtherTab(TabItems.TabSelectionEnum.UpdatesTab);
            }
            catch (Exception ex)
            {
                CommonService.LogError("SetUpdateMode : " + ex.Message + ex.StackTrace);
            }
        }
        #endregion

        #region Busy light
        /// <summary>
        /// Saves the chosen busy light value for the softphone and checks it in the menus.
        /// </summary>
        /// <param name="sender">the busy light feature value</param>
        public void BusyLight_Click(object sender)
        {
            // The returned list holds only the new value. The tray marks it checked even when the
            // agent call failed, since that failure is only logged.
            MainWindowViewModel.UpdateTrayIconBusyLightValue(SaveSoftPhoneSetting(SP_FeatureName.Busy_Light_Integration_Level_HSUP, (string)sender));
        }

        /// <summary>
        /// Saves the chosen advanced busy light value for the softphone and checks it in the menus.
        /// </summary>
        /// <param name="sender">the advanced busy light feature value</param>
        public void AdvancedBusyLight_Click(object sender)
        {
            MainWindowViewModel.UpdateTrayIconAdvancedBusyLightValue(SaveSoftPhoneSetting(SP_FeatureName.LED_Color_ABL, (string)sender));
        }

        /// <summary>
        /// Shows or hides the busy light items, as the tray shows its busy light menu.
        /// </summary>
        /// <param name="isVisible">true to show</param>
        public void EnableBusyLight(bool isVisible)
        {
            IsBusyLightVisible = isVisible ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Shows or hides the advanced busy light items, as the tray shows its advanced busy light menu.
        /// </summary>
        /// <param name="isVisible">true to show</param>
        public void EnableAdvancedBusyLight(bool isVisible)
        {
            IsAdvancedBusyLightVisible = isVisible ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Lists the busy light values with the current one checked.
        /// </summary>
        /// <param name="configSettings">the softphone settings holding the busy light value</param>
        public void UpdateOptionMenuBusyLightValue(List<Configuration> configSettings)
        {
            BusyLightItems = GetBusyLightItems(typeof(BusylightState), SP_FeatureName.Busy_Light_Integration_Level_HSUP, configSettings);
        }

        /// <summary>
        /// Lists the advanced busy light values with the current one checked.
        /// </summary>
        /// <param name="configSettings">the softphone settings holding the advanced busy light value</param>
        public void UpdateOptionMenuAdvancedBusyLightValue(List<Configuration> configSettings)
        {
            AdvancedBusyLightItems = GetBusyLightItems(typeof(AdvancedBusylightState), SP_FeatureName.LED_Color_ABL, configSettings);
        }

        /// <summary>
        /// Makes a menu item of each value of a busy light feature, the current one checked.
        /// </summary>
        private List<AdvancedBusyLight> GetBusyLightItems(Type featureValues, SP_FeatureName featureName, List<Configuration> configSettings)
        {
            List<AdvancedBusyLight> items = null;
            try
            {
                // A missing settings list, a missing feature or a null value all give an empty
                // current value.
                Configuration configuration = configSettings != null ? configSettings.FirstOrDefault(x => x.FeatureName == featureName.ToString()) : null;
                string currentValue = configuration != null && configuration.FeatureValue != null ? configuration.FeatureValue : string.Empty;
                // One item per enum name, in declaration order. An item is checked when the stored
                // value begins with its name, so an empty value checks none. On any exception the
                // method returns null, and the menu list becomes null.
                items = Enum.GetNames(featureValues).Select(x => new AdvancedBusyLight
                {
                    AdvancedBusyLightMenuItem = x,
                    AdvancedBusyLightText = CommonService.GetResourceValue(x),
                    AdvancedBusyLightMenuItemChecked = currentValue.StartsWith(x) ? new BitmapImage(new Uri(checkedImagePath)) : null
                }).ToList();
            }
            catch (Exception ex)
            {
                CommonService.LogError("GetBusyLightItems : " + ex.Message + ex.StackTrace);
            }
            return items;
        }

        /// <summary>
        /// Asks the agent to save one feature value of the softphone, as the Settings tab saves the softphone settings.
        /// </summary>
        /// <returns>the saved configuration</returns>
        private List<Configuration> SaveSoftPhoneSetting(SP_FeatureName featureName, string featureValue)
        {
            // The configuration is built outside the try, so it is returned even when serializing
            // or the agent call fails. It is saved as an unlocked user preference.
            List<Configuration> configurations = new List<Configuration>()
            {
                new Configuration()
                {
                    FeatureName = featureName.ToString(),
                    FeatureValue = featureValue,
                    IsLocked = false,
                    Preference = ConfigurationPreference.User
                }
            };
            try
            {
                // The agent receives a JSON array holding this single entry.
                string configItems = JsonConvert.SerializeObject(configurations);
                CommonService.LogMsg("Calling Agent Method to Save Softphone Settings Configuration" + configItems);
                SettingsViewModel.ISetChangedConfigs("WebToolWindows", configItems);
            }
            catch (Exception ex)
            {
                CommonService.LogError("SaveSoftPhoneSetting : " + ex.Message + ex.StackTrace);
            }
            return configurations;
        }
        #endregion

        #region Help
        /// <summary>
        /// Opens the program's newest log file.
        /// </summary>
        /// <param name="sender">the clicked item</param>
        public void LogFile_Click(object sender)
        {
            try
            {
                // Closing the earlier viewer first means only one log viewer is tracked.
                // Process.Start returns null when no new process is started for the file;
                // CloseLogFile then has nothing to close later.
                CloseLogFile();
                logFileProcess = Process.Start(GetNewestFile("Logs"));
            }
            catch (Exception ex)
            {
                CommonService.LogError("LogFile_Click : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Opens a new mail that names the program's newest log file.
        /// </summary>
        /// <param name="sender">the clicked item</param>
        public void Mail_Click(object sender)
        {
            try
            {
                // The body holds only the path of the newest log file, escaped for a mailto link.
                // The file is not attached.
                Process.Start("mailto:?subject=" + Uri.EscapeDataString(Properties.Resources.PELLABEX_Connect) + "&body=" + Uri.EscapeDataString(GetNewestFile("Logs")));
            }
            catch (Exception ex)
            {
                CommonService.LogError("Mail_Click : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Opens the user guide.
        /// </summary>
        /// <param name="sender">the clicked item</param>
        public void UserGuide_Click(object sender)
        {
            try
            {
                CloseGuideFile();
                // Same pattern as the log file: any earlier guide viewer is closed before the
                // newest guide file is opened.
                guideFileProcess = Process.Start(GetNewestFile("UserGuide"));
            }
            catch (Exception ex)
            {
                CommonService.LogError("UserGuide_Click : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Closes the log file the program opened.
        /// </summary>
        public void CloseLogFile()
        {
            CloseOpenedFile(logFileProcess);
        }

        /// <summary>
        /// Closes the user guide the program opened.
        /// </summary>
        public void CloseGuideFile()
        {
            CloseOpenedFile(guideFileProcess);
        }

        /// <summary>
        /// Closes the program that shows an opened file, if it still runs.
        /// </summary>
        private void CloseOpenedFile(Process fileProcess)
        {
            try
            {
                if (fileProcess != null && !fileProcess.HasExited)
                {
                    // CloseMainWindow only asks the viewer to close its main window. It does not
                    // kill the process, and does nothing when the process has no main window.
                    fileProcess.CloseMainWindow();
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("CloseOpenedFile : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Gets the newest file of a folder of the program's data folder.
        /// </summary>
        private string GetNewestFile(string folderName)
        {
            // Newest means latest LastWriteTime. A missing folder throws from GetFiles and an
            // empty one throws from First; the callers log the error and open nothing.
            return new DirectoryInfo(Path.Combine(productDataFolderPath, folderName)).GetFiles().OrderByDescending(x => x.LastWriteTime).First().FullName;
        }
        #endregion

        #region Check for updates
        /// <summary>
        /// Asks the agent to check for updates and shows the check for updates window while it runs.
        /// </summary>
        /// <param name="sender">the clicked item</param>
        public void CheckForUpdates_Click(object sender)
        {
            try
            {
                // Only one check runs at a time. While the progress window exists, a second click
                // just shows it again and does not ask the agent again. The window is created and
                // its Closing handler attached before the agent is asked, so answers that come
                // back can already find it.
                if (checkforupdatewindow == null)
                {
                    CommonService.LogMsg("Check for updates clicked");
                    checkforupdatewindow = new CheckforUpdates();
                    checkforupdatewindow.Closing += checkforupdatewindow_Closing;
                    CheckforUpdates.ICheckForUpdates();
                }
                ShowCheckForUpdatesWindow();
            }
            catch (Exception ex)
            {
                CommonService.LogError("CheckForUpdates_Click : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Shows again the check for updates window while a check runs.
        /// </summary>
        public void ShowCheckForUpdatesWindow()
        {
            try
            {
                if (checkforupdatewindow != null)
                {
                    CommonService.PopUpWindow(checkforupdatewindow);
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("ShowCheckForUpdatesWindow : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Handles the agent's answers to a check for updates: downloading, up to date, updates available, failed, cancelled.
        /// </summary>
        /// <param name="message">the text of the answer</param>
        public void HandleCheckforUpdates(string message)
        {
            try
            {
                CommonService.LogMsg("Check for updates : " + message);
                // A downloading answer only updates the text in the progress window and keeps it
                // open. Every other answer falls through and ends the progress display.
                if (message == Properties.Resources.DownloadingUpdates)
                {
                    if (checkforupdatewindow != null)
                    {
                        checkforupdatewindow.download.Visibility = Visibility.Visible;
                        checkforupdatewindow.download.Text = message;
                    }
                    return;
                }

                if (checkforupdatewindow != null)
                {
                    CommonService.PopupWindowClose(checkforupdatewindow);
                }

                Window resultWindow = null;
                if (message == Properties.Resources.UpToDate)
                {
                    resultWindow = new CheckUpdateStatusWindow(false, UpdateViewModel.UpdateDevices.ToList());
                }
                else if (message == Properties.Resources.UpdatesAvailable)
                {
                    // The flag is set only while the connected devices are read again. The result
                    // window then lists only devices whose update button is enabled.
                    MainWindowViewModel.IsRefreshUIcalled = true;
                    MainWindowViewModel.CheckConnectedDevices();
                    MainWindowViewModel.IsRefreshUIcalled = false;
                    updatestatuswindowForUpdateAvailable = new CheckUpdateStatusWindow(true, UpdateViewModel.UpdateDevices.Where(x => x.IsButtonEnabled).ToList());
                    updatestatuswindowForUpdateAvailable.Closing += updatestatuswindowForUpdateAvailable_Closing;
                    resultWindow = updatestatuswindowForUpdateAvailable;
                }
                else if (message != Properties.Resources.CancellingDownload)
                {
                    CheckforUpdatesFailed failedWindow = new CheckforUpdatesFailed();
                    failedWindow.ConnectionFailed.Text = message;
                    resultWindow = failedWindow;
                }

                if (resultWindow != null)
                {
                    // BeginInvoke queues the popup on the application dispatcher at Send, its
                    // highest priority. It is shown on the UI thread after this method returns,
                    // not inline.
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Send, new Action(() => CommonService.PopUpWindow(resultWindow)));
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("HandleCheckforUpdates : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Shows the updates still available in the open check for updates result window.
        /// </summary>
        /// <param name="devices">the devices of the Updates tab</param>
        public void UpdateCheckUpdatesStatusWindow(List<UpdateInfo> devices)
        {
            try
            {
                if (updatestatuswindowForUpdateAvailable != null)
                {
                    // Runs only while the updates available window is open. The list is filtered
                    // the same way as when the window was first built.
                    updatestatuswindowForUpdateAvailable.SetCheckUpdateStatusWindowForUpdatesAvailable(devices.Where(x => x.IsButtonEnabled).ToList());
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("UpdateCheckUpdatesStatusWindow : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Updates from the cloud the devices the check for updates found, on the Updates tab.
        /// </summary>
        public void UpdateDevicesFromCheckforUpdates()
        {
            try
            {
                MainWindow.SwitchToOtherTab(TabItems.TabSelectionEnum.UpdatesTab);
                // The Updates tab is brought forward first, so the update all action runs on the
                // tab the user is looking at.
                UpdateViewModel.CloudUpdateAllButton_Click(UpdateViewModel);
            }
            catch (Exception ex)
            {
                CommonService.LogError("UpdateDevicesFromCheckforUpdates : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Clearing the field lets the next click start a new check, and keeps later answers from
        /// touching a closed window.
        /// </summary>
        private void checkforupdatewindow_Closing(object sender, CancelEventArgs e)
        {
            checkforupdatewindow = null;
        }

        /// <summary>
        /// Once this is null, UpdateCheckUpdatesStatusWindow stops pushing device lists to a window
        /// that has closed.
        /// </summary>
        private void updatestatuswindowForUpdateAvailable_Closing(object sender, CancelEventArgs e)
        {
            updatestatuswindowForUpdateAvailable = null;
        }
        #endregion
    }
}
