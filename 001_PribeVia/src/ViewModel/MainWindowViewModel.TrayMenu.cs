/*
 * Builds the notification-area context menu, handles clicks on its items, and saves the user's
 * language choice. SetTray first turns the saved language into a culture and switches to it, so
 * every Resources caption on the menu comes out in that language. It then builds the menu,
 * attaches it to the tray icon and refreshes the tab captions. Most click handlers forward to
 * OptionsMenuViewModel, and the busylight items pass a fixed command string in place of the real
 * sender. The language submenu is found again by its Name, which lets Language_Click clear the old
 * check mark before setting the new one.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using HeadSetupProUI.Constants;
using HeadSetupProUI.Model;
using HeadSetupProUI.Properties;
using Application = System.Windows.Application;

namespace HeadSetupProUI.ViewModel
{
    public partial class MainWindowViewModel : ViewModelBase
    {
        /// <summary>
        /// This method will update the InstallationConfig file if there exist any LanguagePreferenceDuringInstallation file
        /// </summary>
        /// <param name="languageName"></param>
        private void UpdateLanguagePreferenceForInstallationFile(string languageName)
        {
            // Any failure here, including a malformed file, is logged and swallowed, so the caller
            // always carries on.
            try
            {
                string jsonString = string.Empty;

                // The empty string is only a placeholder; it is replaced by the parsed JSON before
                // anything reads it.
                dynamic array = string.Empty;

                // This file lives under commonAppDataFolderPath, whereas
                // CreateUserPreferenceLanguageConfig writes under localAppDataFolderPath; only
                // this file is edited in place rather than rebuilt from scratch.
                string jsonFilePath = Path.Combine(commonAppDataFolderPath + "\\PELLABEX\\PELLABEX Connect\\Config\\", "LanguagePreferenceDuringInstallation.txt");

                // When the file does not exist nothing is written, so this method never creates
                // the installation file.
                if (File.Exists(jsonFilePath))
                {
                    using (FileStream fs = new FileStream(jsonFilePath, FileMode.Open, FileAccess.ReadWrite))
                    {
                        StreamReader reader = new StreamReader(fs);
                        jsonString = reader.ReadToEnd();
                        reader.Close();
                    }

                    // Parsing into a dynamic token lets the next lines index the JSON without a
                    // model class. The content must be a JSON array whose first element is an
                    // object; otherwise the indexing throws and the error is only logged.
                    array = JsonConvert.DeserializeObject(jsonString);

                    // Only the first element changes and any later elements are written back
                    // unchanged, e.g. [{"Language Prefered":"English"}] becomes [{"Language
                    // Prefered":"French","Override":"Yes"}] for "French".
                    array[0]["Language Prefered"] = languageName;
                    //Mark the language preference as overridden by the user's selection
                    array[0]["Override"] = "Yes";

                    // No formatting option is passed, so the rewritten file holds the whole array
                    // on one line, followed by the newline from WriteLine.
                    string formattedJsonString = Newtonsoft.Json.JsonConvert.SerializeObject(array);

                    //Delete the file and create a new file with the updated json content
                    File.Delete(jsonFilePath);
                    // The old file was just deleted, so this creates a fresh file and no leftover
                    // bytes from longer earlier content can remain.
                    using (FileStream fs = new FileStream(jsonFilePath, FileMode.OpenOrCreate, FileAccess.Write))
                    {
                        StreamWriter streamWriter = new StreamWriter(fs);
                        CommonService.LogMsg("Updaing Language in Installation Json File Selected from Option-menu.");
                        streamWriter.WriteLine(formattedJsonString);
                        // Closing the writer flushes the JSON to disk before the using block
                        // disposes the stream.
                        streamWriter.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("UpdateLanguagePreferenceForInstallationFile : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// This method will create a config file for the preferred language and saves it on userPreference.config file located in Local App Data.
        /// </summary>
        /// <param name="languageName"></param>
        public void CreateUserPreferenceLanguageConfig(string languageName)
        {
            // Errors are logged and swallowed. If writing the user file fails, the installation
            // file update below is skipped too, because it comes later in the same try.
            try
            {
                // The Config folder is not created here, so if it is missing the writer throws
                // into the catch below.
                String userPreferenceFile = Path.Combine(Path.Combine(localAppDataFolderPath, "PELLABEX", "PELLABEX Connect", "Config"), "UserPreference.config");

                // An anonymous object gives a one-property JSON document, e.g. "French" becomes
                // {"LanguagePreference":"French"}.
                string formattedJsonString = JsonConvert.SerializeObject(new { LanguagePreference = languageName });

                // With append set to false, any earlier content is cut away, so the file holds
                // only the latest choice.
                using (StreamWriter sw = new StreamWriter(userPreferenceFile, false))
                {
                    sw.WriteLine(formattedJsonString);
                    sw.Close();
                }

                //Update the language in the LanguagePreferenceDuringInstallation.txt file as well, if it exists in the Installation Folder.
                UpdateLanguagePreferenceForInstallationFile(languageName);
            }
            catch (Exception ex)
            {
                CommonService.LogError("CreateUserPreferenceLanguageConfig: " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Set the tray menu
        /// </summary>
        private void SetTray()
        {
            // These are the fallback values; languagePreference is overwritten straight away by
            // the config read.
            string languagePreference = "English"; string culture = "en-US";
            try
            {
                #region Language Preferences
                CommonService commonService = new CommonService();
                languagePreference = commonService.GetSelectedLanguageFromConfigFile();

                // If no key matches, FirstOrDefault returns a default pair whose Key is null,
                // which the next check picks up.
                var langPref = languageMap.Where(x => x.Key == languagePreference).FirstOrDefault();

                // The culture must be switched before the menu is built, because each Resources
                // caption below is read in whatever culture is current at that moment.
                if (langPref.Key != null)
                    CultureResources.ChangeCulture(new System.Globalization.CultureInfo(langPref.Value));
                else
                {
                    CultureResources.ChangeCulture(new System.Globalization.CultureInfo(culture));
                    // A stored language that is missing or unknown is replaced by English and
                    // written back, so later starts find a valid entry.
                    CreateUserPreferenceLanguageConfig("English");
                }
                #endregion
                ToolStripMenuItem menuItem;

                // Each call to SetTray builds a new strip and stores it in the field, with
                // captions in the current culture.
                menu = new ContextMenuStrip();
                menuItem = new ToolStripMenuItem();
                menuItem.Text = Resources.TrayAbout;
                // Images load from files under localFolderPath. If a file is missing, the
                // exception jumps to the catch, and the rest of the menu, including attaching it
                // to the tray icon, is skipped.
                menuItem.Image = System.Drawing.Image.FromFile(localFolderPath + "\\Logos\\About.ico");
                menuItem.Click += About_Click;
                menu.Items.Add(menuItem);

                menuItem = new ToolStripMenuItem();
                menuItem.Text = Resources.TrayOpen;
                menuItem.Image = System.Drawing.Image.FromFile(localFolderPath + "\\Logos\\TrayIcon.ico");
                menuItem.Click += Open_Click;
                menu.Items.Add(menuItem);

                //Busylight
                //Declare each of them for setting visibility.
                busyLight = new ToolStripMenuItem();
                // Both busylight submenus start hidden; because they are fields, they stay
                // reachable after this method returns so their visibility can be changed later.
                busyLight.Visible = false;
                busyLight.Text = Resources.BusyLightTrayModi;
                busyLight.Image = System.Drawing.Image.FromFile(localFolderPath + "\\Logos\\Busylight.png");

                menuItem = new ToolStripMenuItem();
                menuItem.Text = Resources.ManualTrayModi;

                ToolStripMenuItem miManual;

                miManual = new ToolStripMenuItem();
                miManual.Text = Resources.ManualRedTrayModi;
               
                // Each lambda passes a fixed command string as the sender, so BusyLight_Click
                // receives the mode name rather than the menu item.
                miManual.Click += (sender, e) => BusyLight_Click("Manual_Red_Busy_Light_HSUP", e);
                menuItem.DropDownItems.Add(miManual);

                miManual = new ToolStripMenuItem();
                miManual.Text = Resources.ManualYellowTrayModi;
                
                miManual.Click += (sender, e) => BusyLight_Click("Manual_Yellow_Busy_Light_HSUP", e);
                menuItem.DropDownItems.Add(miManual);

                miManual = new ToolStripMenuItem();
                miManual.Text = Resources.ManualGreenTrayModi;
                
                miManual.Click += (sender, e) => BusyLight_Click("Manual_Green_Busy_Light_HSUP", e);
                menuItem.DropDownItems.Add(miManual);
                // The manual colour list is nested under the busylight item, giving Busylight >
                // Manual > colour.
                busyLight.DropDownItems.Add(menuItem);

                menuItem = new ToolStripMenuItem();
                menuItem.Text = Resources.AutomaticTrayModi;
                menuItem.Click += (sender, e) => BusyLight_Click("Automatic_Busy_Light_HSUP", e);
                busyLight.DropDownItems.Add(menuItem);

                menuItem = new ToolStripMenuItem();
                menuItem.Text = Resources.NoneTrayModi;
                menuItem.Click += (sender, e) => BusyLight_Click("None_Busy_Light_HSUP", e);
                busyLight.DropDownItems.Add(menuItem);

                menu.Items.Add(busyLight);

                menuItem = new ToolStripMenuItem();
                menuItem.Text = Resources.OffTrayModi;
                menuItem.Click += (sender, e) => BusyLight_Click("Off_Busy_Light_HSUP", e);
                busyLight.DropDownItems.Add(menuItem);

                menu.Items.Add(busyLight);

                //Advanced Busylight
                //Declare each of them for setting visibility.
                advancedBusyLight = new ToolStripMenuItem();
                advancedBusyLight.Visible = false;
                advancedBusyLight.Text = Resources.ABLTrayMenu;
                advancedBusyLight.Image = System.Drawing.Image.FromFile(localFolderPath + "\\Logos\\Busylight.png");

                menuItem = new ToolStripMenuItem();
                menuItem.Text = Resources.OffTrayABL;
                // The advanced busylight items follow the same pattern but send their command
                // strings through AdvancedBusyLight_Click.
                menuItem.Click += (sender, e) => AdvancedBusyLight_Click("LED_Off_ABL", e);
                advancedBusyLight.DropDownItems.Add(menuItem);
                menu.Items.Add(advancedBusyLight);

                menuItem = new ToolStripMenuItem();
                menuItem.Text = Resources.ManualTrayABL;

                miManual = new ToolStripMenuItem();
                miManual.Text = Resources.ManualRedTrayABL;
                
                miManual.Click += (sender, e) => AdvancedBusyLight_Click("LED_Manual_Red_ABL", e);
                menuItem.DropDownItems.Add(miManual);

                miManual = new ToolStripMenuItem();
                miManual.Text = Resources.ManualYellowTrayABL;
                
                miManual.Click += (sender, e) => AdvancedBusyLight_Click("LED_Manual_Yellow_ABL", e);
                menuItem.DropDownItems.Add(miManual);

                miManual = new ToolStripMenuItem();
                miManual.Text = Resources.ManualGreenTrayABL;
                
                miManual.Click += (sender, e) => AdvancedBusyLight_Click("LED_Manual_Green_ABL", e);
                menuItem.DropDownItems.Add(miManual);

                miManual = new ToolStripMenuItem();
                miManual.Text = Resources.ManualBlueTrayABL;
                
                miManual.Click += (sender, e) => AdvancedBusyLight_Click("LED_Manual_Blue_ABL", e);
                menuItem.DropDownItems.Add(miManual);

                miManual = new ToolStripMenuItem();
                miManual.Text = Resources.ManualPurpleTrayABL;
                
                miManual.Click += (sender, e) => AdvancedBusyLight_Click("LED_Manual_Purple_ABL", e);
                menuItem.DropDownItems.Add(miManual);

                miManual = new ToolStripMenuItem();
                miManual.Text = Resources.ManualCustomTrayABL;
                
                miManual.Click += (sender, e) => AdvancedBusyLight_Click("LED_Manual_Custom_ABL", e);
                menuItem.DropDownItems.Add(miManual);
                advancedBusyLight.DropDownItems.Add(menuItem);

                menuItem = new ToolStripMenuItem();
                menuItem.Text = Resources.SPITrayABL;
                menuItem.Click += (sender, e) => AdvancedBusyLight_Click("LED_Softphone_Integration_ABL", e);
                advancedBusyLight.DropDownItems.Add(menuItem);
                menu.Items.Add(advancedBusyLight);

                menuItem = new ToolStripMenuItem();
                // UncheckRemainingLanguages finds this submenu by this Name, so the two strings
                // must stay the same.
                menuItem.Name = "Language";
                menuItem.Text = Resources.TrayLanguage;
                foreach (Language language in OptionsMenuViewModel.Languages)
                {
                    ToolStripMenuItem miLanguage = new ToolStripMenuItem();
                    // Name carries the language name that Language_Click passes to
                    // SetLocalization, while Text shows the display name.
                    miLanguage.Name = language.LanguageName;
                    miLanguage.Text = language.LanguageDisplayName;
                    // An entry starts checked only when its code equals the current resource
                    // culture name, e.g. code "de-DE" while Resources.Culture is de-DE.
                    miLanguage.Checked = language.LanguageCode == Resources.Culture.Name;
                    miLanguage.Click += Language_Click;
                    menuItem.DropDownItems.Add(miLanguage);
                }
                menu.Items.Add(menuItem);

                menuItem = new ToolStripMenuItem();
                menuItem.Text = Resources.TrayHelp;
                menuItem.Image = System.Drawing.Image.FromFile(localFolderPath + "\\Logos\\Help_Tray.png");

                ToolStripMenuItem miLogFile = new ToolStripMenuItem();
                miLogFile.Text = Resources.TrayLogFile;
                miLogFile.Click += LogFile_Click;
                menuItem.DropDownItems.Add(miLogFile);

                ToolStripMenuItem miEmail = new ToolStripMenuItem();
                miEmail.Text = Resources.TrayMail;
                miEmail.Click += Email_Click;
                menuItem.DropDownItems.Add(miEmail);

                ToolStripMenuItem miUG = new ToolStripMenuItem();
                miUG.Text = Resources.TrayUserGuide;
                miUG.Click += UserGuide_Click;
                menuItem.DropDownItems.Add(miUG);
                menu.Items.Add(menuItem);

                menuItem = new ToolStripMenuItem();
                menuItem.Text = Resources.TrayExit;
                menuItem.Image = System.Drawing.Image.FromFile(localFolderPath + "\\Logos\\Close_Tray.png");
                menuItem.Click += Exit_Click;
                menu.Items.Add(menuItem);

                // The menu is attached only after every item has been added.
                ni.ContextMenuStrip = menu;

                // Tab captions are refreshed after the culture switch above, so the main window
                // matches the tray menu language.
                MainWindow.UpdateTabItemsLanguages();
            }
            catch (Exception ex)
            {
                CommonService.LogError("SetTray : " + ex.Message + ex.StackTrace);
            }
        }

        //Get the Icon file from the Resource manually by setting property to Embedded resource and adding it to the project.
        public static System.Drawing.Icon GetIconFromEmbeddedResource(string name, System.Drawing.Size size)
        {
            // Any exception while reading resources is logged and then falls through to the throw
            // below, so callers get ArgumentException both when no resource matches and when
            // loading fails.
            try
            {
                var assembly = System.Reflection.Assembly.GetExecutingAssembly();
                var names = assembly.GetManifestResourceNames();
                // The leading dot makes the match start at a name segment: searching for
                // "Tray.ico" matches "App.Images.Tray.ico" but not "App.Images.MyTray.ico".
                var searchName = "." + name;

                foreach (var resourceName in names)
                {
                    // Case is ignored, and the first matching resource in manifest order wins.
                    if (resourceName.EndsWith(searchName, StringComparison.CurrentCultureIgnoreCase))
                    {
                        using (var stream = assembly.GetManifestResourceStream(resourceName))
                        {
                            // The icon is built at the requested size; returning from inside the
                            // using block still disposes the resource stream.
                            return new System.Drawing.Icon(stream, size);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("GetIconFromEmbeddedResource : " + ex.Message + ex.StackTrace);
            }
            throw new ArgumentException("Icon not found");
        }

        protected void About_Click(object sender, EventArgs e)
        {
            try
            {
                CommonService commonService = new CommonService();
                commonService.ShowAboutWindow();
            }
            catch (Exception ex)
            {
                CommonService.LogError("Tray Icon About_Click : " + ex.Message + ex.StackTrace);
            }
        }

        protected void Open_Click(object sender, EventArgs e)
        {
            try
            {
                // Double-clicking the tray icon and clicking a balloon tip also reopen the windows
                // through ShowAllOpenedWindows.
                ShowAllOpenedWindows();
            }
            catch (Exception ex)
            {
                CommonService.LogError("Tray Icon Open_Click : " + ex.Message + ex.StackTrace);
            }
        }

        protected void BusyLight_Click(object sender, EventArgs e)
        {
            // Here sender is the command string supplied by a lambda in SetTray, not a menu item.
            OptionsMenuViewModel.BusyLight_Click(sender);
        }

        protected void AdvancedBusyLight_Click(object sender, EventArgs e)
        {
            OptionsMenuViewModel.AdvancedBusyLight_Click(sender);
        }

        protected void LogFile_Click(object sender, EventArgs e)
        {
            OptionsMenuViewModel.LogFile_Click(sender);
        }

        protected void Email_Click(object sender, EventArgs e)
        {
            try
            {
                OptionsMenuViewModel.Mail_Click(sender);
                // After the mail action, every open WPF window whose title contains the given text
                // is asked to take focus.
                foreach (System.Windows.Window window in Application.Current.Windows)
                {
                    if (window.Title.Contains("HeadSetup"))
                    {
                        window.Focus();
                    }
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("Email_Click : " + ex.Message + ex.StackTrace);
            }
        }

        protected void UserGuide_Click(object sender, EventArgs e)
        {
            OptionsMenuViewModel.UserGuide_Click(sender);
        }

        protected void Language_Click(object sender, EventArgs e)
        {
            try
            {
                // Clearing every check first and then checking the clicked item leaves one
                // language checked; doing it the other way round would clear the new check as
                // well.
                UncheckRemainingLanguages();
                var selected = sender as ToolStripMenuItem;
                selected.Checked = true;
                // Name holds the LanguageName that SetTray assigned to this item.
                SetLocalization(selected.Name);
            }
            catch (Exception ex)
            {
                CommonService.LogError("Tray Icon Language_Click : " + ex.Message + ex.StackTrace);
            }
        }

        protected void Exit_Click(object sender, EventArgs e)
        {
            OptionsMenuViewModel.HandleExit();
        }

        private void NotifyIcon_BalloonTipClicked(object sender, EventArgs e)
        {
            try
            {
                // While a cloud or local update is running, the tab is not switched, but the
                // windows are still shown below.
                if (!UpdatesViewModel.IsCloudUpdateStarted && !UpdatesViewModel.IsLocalUpdateStarted)
                {
                    // IsUpdateTabFocus works as a one-time flag: it sends this click to the
                    // Updates tab and is then cleared, so the next balloon click goes to Home.
                    if (IsUpdateTabFocus)
                    {
                        CommonService.LogMsg("Focusing to Updates Page");
                        MainWindow.SwitchToOtherTab(TabItems.TabSelectionEnum.UpdatesTab);
                        OptionsMenuViewModel.Normal_Click(sender);
                        IsUpdateTabFocus = false;
                    }
                    else
                    {
                        CommonService.LogMsg("Focusing to Home Page");
                        MainWindow.SwitchToOtherTab(TabItems.TabSelectionEnum.HomeTab);
                    }
                }
                ShowAllOpenedWindows();
            }
            catch (Exception ex)
            {
                CommonService.LogError("NotifyIcon_BalloonTipClicked : " + ex.Message + ex.StackTrace);
            }
        }

        private void UncheckRemainingLanguages()
        {
            try
            {
                // Each top-level item is cast to ToolStripMenuItem, which matches how SetTray
                // builds the menu; any other item type would throw into the catch.
                foreach (ToolStripMenuItem item in menu.Items)
                {
                    if (item.Name == "Language")
                    {
                        foreach (ToolStripMenuItem subItem in item.DropDownItems)
                        {
                            if (subItem.Checked)
                            {
                                subItem.Checked = false;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("UncheckRemainingLanguages : " + ex.Message + ex.StackTrace);
            }
        }

        private void TrayIconDoubleClickEvent()
        {
            // Each call adds another handler for double-clicks on the tray icon.
            ni.MouseDoubleClick += Double_Click;
        }

        private void Double_Click(object sender, MouseEventArgs e)
        {
            try
            {
                // Double-clicks with the right or middle button are ignored here.
                if (e.Button == MouseButtons.Left)
                {
                    ShowAllOpenedWindows();
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("Tray Icon Double_Click : " + ex.Message + ex.StackTrace);
            }
        }
    }
}
