/*
 * View model for the main window. It sets up the tray icon, prepares the per-user config folder
 * and its first-run files, and builds the language map, with each step logging its failures and
 * continuing rather than throwing. It also declares the native agent entry points the UI calls.
 * SetRequirements runs the startup steps in a fixed order: culture, OS culture log, tray icon,
 * config folder and files, language maps, tray menu. Much of the state is static, so it is shared
 * by every instance of this class.
 */
using HeadSetupProUI.Constants;
using HeadSetupProUI.Model;
using HeadSetupProUI.Model.Device;
using HeadSetupProUI.Properties;
using HeadSetupProUI.View;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Forms;

namespace HeadSetupProUI.ViewModel
{
    public partial class MainWindowViewModel : ViewModelBase
    {
        /// <summary>
        /// Static, so the tray icon is created once per process. SetNotifyIcon only builds it while
        /// this field is null.
        /// </summary>
        private static NotifyIcon ni;
        internal static Dictionary<string, string> languageMap;
        private ContextMenuStrip menu;
        /// <summary>
        /// These static device and softphone lists start as null. Code reading them must handle
        /// null until something assigns them.
        /// </summary>
        public static List<DeviceInfo> connectedDevices = null;
        public static List<DeviceInfo> previouslyConnectedDevices = null;
        public static SoftPhoneSettings connectedSoftPhoneSettings = null;
        public bool IsUpdateTabFocus = false;
        public bool IsExitEventCalled = false;
        /// <summary>
        /// A delegate handed to ISetUICallBack or IStartAgentThread must stay referenced for as
        /// long as native code may call it. Static fields like these keep it reachable by the
        /// garbage collector.
        /// </summary>
        public static CallbackDelegate callback;
        public static NewCallbackDelegate callbackNew;
        public static string CheckforUpdatemessage;
        public static ToolStripMenuItem busyLight;
        public static ToolStripMenuItem advancedBusyLight;
        private static AgentEventMap.IconState selectedIconState;
        /// <summary>
        /// Built from the shared common data folder path, not from the per-user local folder that
        /// CreateValnevexPath prepares.
        /// </summary>
        private string defaultDeviceImagePath = commonAppDataFolderPath + "\\PELLABEX\\PELLABEX Connect\\Images\\UpdatesImages\\AldeZa_S.png";
        /// <summary>
        /// Wraps a static field, so every instance reads and writes the same selected icon state.
        /// </summary>
        public static AgentEventMap.IconState SelectedIconState
        {
            get { return selectedIconState; }
            set { selectedIconState = value; }
        }

        [DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void IInitializeAgentAsync();

        [DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void IStartAgentThread(NewCallbackDelegate fp);

        [DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ISetUICallBack(CallbackDelegate fp);

        /// <summary>
        /// The return value is marshalled as an ANSI string. The marshaller copies it into a
        /// managed string and frees the native buffer.
        /// </summary>
        [DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.LPStr)]
        public static extern string IExposeDatatoUI();

        [DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void IDeviceUpdateAsync(string filePath, string deviceId, string deviceAddress, string Mode, bool autoUpdate);

        [DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void IRecoverDeviceAsync(string filePath, string productname, string Mode);

        [DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Auto)]
        public static extern void IGetDeviceUpdateStatus(int msg);

        [DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Auto)]
        public static extern void IServiceIntfReleaseInstance();

        [DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.LPStr)]
        public static extern string IExposeCCSettingstoUI();

        /// <summary>
        /// The native side writes into the caller's StringBuilder. Its capacity must be set large
        /// enough before the call.
        /// </summary>
        [DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void IExposeRedialDatatoUI(StringBuilder spName);

        [DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void IChangeState();

        [DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void IDiscardForceUpdate();

        [DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void IConfigVPupdate(string deviceid);

        private List<DeviceRecovery> _recoveryDeviceList;
        private DeviceRecoveryViewModel drvm = null;

        public MainWindowViewModel()
        {
            // Registers this instance in a static slot on the base class, so the most recently
            // constructed instance is the one other view models reach.
            ViewModelBase.MainWindowViewModel = this;
        }

        private void SetRequirements()
        {
            // The UI culture is always forced to en-US here, whatever the OS language is. The
            // installed OS culture is only logged below.
            string currentCultureName = "en-US";

            // One try covers all the steps, so an exception in any step skips every step after it.
            // For example, a failure in CreateValnevexPath leaves the language maps and tray menu
            // unset.
            try
            {
                // Setting Culture According To Language
                CultureResources.ChangeCulture(new System.Globalization.CultureInfo(currentCultureName));

                // Logging OS Information 
                System.Globalization.CultureInfo ci = System.Globalization.CultureInfo.InstalledUICulture;
                CommonService.LogMsg("Language Information Of OS");
                CommonService.LogMsg("Name: " + ci.Name);
                CommonService.LogMsg("Display Name: " + ci.DisplayName);
                CommonService.LogMsg("English Name: " + ci.EnglishName);
                // Setting HeadSetupProUI Notify Icon
                SetNotifyIcon();
                // Making Valnevex Directory In C://Users//Current User//AppData//Local
                // to store logs and configs of all the Valnevex Products
                CreateValnevexPath();
                // Map the languages
                MapLanguages();
                // Map Language To Options Menu 
                ViewModelBase.OptionsMenuViewModel.MapLanguages();
                // Set Tray Menu Items
                SetTray();

                CommonService.LogMsg("HeadSetup Pro UI Loaded Succesfully");
            }
            catch (Exception ex)
            {
                CommonService.LogError("Home ReleaseNote_Click : " + ex.Message + ex.StackTrace);
            }
        }

        private void SetNotifyIcon()
        {
            try
            {
                // A repeated call does nothing once the icon exists, so the icon text and balloon
                // title are set only once per process.
                if (ni == null)
                {
                    ni = new NotifyIcon();
                    ni.BalloonTipClicked += NotifyIcon_BalloonTipClicked;
                    ni.Icon = GetIconFromEmbeddedResource("TrayIcon.ico", new System.Drawing.Size(16, 16));
                  
                    string productVersion = GetAgentCurrentVersion();
                    CommonService.LogMsg("HeadSetup Pro Current Version: " + productVersion);
                    CommonService commonService = new CommonService();
                    ni.Text = Resources.PELLABEX_Connect;
                    // If the version file is missing or unreadable, GetAgentCurrentVersion returns
                    // an empty string and the title ends in " - ".
                    ni.BalloonTipTitle = Resources.BallonPopupTitle + " - " + productVersion;
                    ni.Visible = true;
                }
            }
            catch (Exception e)
            {

                CommonService.LogError("SetNotifyIcon : " + e.Message + e.StackTrace);
            }
        }

        public string GetAgentCurrentVersion()
        {
            // Returns an empty string when the file is absent or parsing fails, because the catch
            // only logs.
            string currentVersion = string.Empty;
            try
            {
                string configFileName = "PribeViaVersion.dat";  //fixed config name
                string configFileLocation = commonAppDataFolderPath + "\\PELLABEX\\PELLABEX Connect\\Config\\";
                string configFilePath = Path.Combine(configFileLocation, configFileName);
                if (File.Exists(configFilePath))
                {
                    // FileShare.ReadWrite lets this read succeed while another process has the
                    // version file open for writing.
                    using (FileStream fileStream = File.Open(configFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    using (StreamReader reader = new StreamReader(fileStream))
                    {
                        string readFile = reader.ReadToEnd();
                        JObject root = JObject.Parse(readFile);
                        // Takes the value of the first property in the JSON object, whatever that
                        // property is named. For example, {"Version":"1.2.3"} gives "1.2.3". An
                        // empty object makes First null and throws, which the catch logs.
                        currentVersion = root.First.Last.ToString();
                    }
                }
            }
            catch (Exception ex)
            {

                CommonService.LogError("Get Agent CurrentVersion : " + ex.Message + ex.StackTrace);
            }

            return currentVersion;
        }

        private void MapLanguages()
        {
            try
            {
                // A new dictionary is created on each call. Keys are the display names read from
                // Resources at call time, and values are culture codes.
                languageMap = new Dictionary<string, string>();
                // Dictionary.Add throws if two resource names are equal. The catch then leaves a
                // map holding only the entries added before the duplicate.
                languageMap.Add(Resources.Danish, "da-DK");
                languageMap.Add(Resources.Dutch, "nl-NL");
                languageMap.Add(Resources.English, "en-US");
                languageMap.Add(Resources.French, "fr-FR");
                languageMap.Add(Resources.German, "de-DE");
                languageMap.Add(Resources.Italian, "it-IT");
                languageMap.Add(Resources.Japanese, "ja-JP");
                languageMap.Add(Resources.Korean, "ko-KR");
                languageMap.Add(Resources.Portuguese, "pt-PT");
                languageMap.Add(Resources.Russian, "ru-RU");
                languageMap.Add(Resources.Spanish, "es-ES");
                languageMap.Add(Resources.Turkish, "tr-TR");
            }
            catch (Exception ex)
            {
                CommonService.LogError("MapLanguages : " + ex.Message + ex.StackTrace);
            }
        }

        private void CreateValnevexPath()
        {
            try
            {
                // path for PELLABEX 
                string pellabexFolderPath = Path.Combine(localAppDataFolderPath, "PELLABEX");
                //New Valnevex Folder Path in the Local AppData
                string valnevexFolderPath = Path.Combine(localAppDataFolderPath, "PELLABEX", "PELLABEX Connect");
                string valnevexConfigFolderPath = Path.Combine(localAppDataFolderPath, "PELLABEX", "PELLABEX Connect", "Config");

                // old Valnevex Folder Path in the CurrentUser AppData
                string oldConfigFolder = Path.Combine(commonAppDataFolderPath, "PELLABEX", "PELLABEX Connect", "Config");
                // Each branch creates the missing level and every level below it.
                // Directory.CreateDirectory also creates missing parent folders and does nothing
                // for folders that already exist.
                if (!Directory.Exists(pellabexFolderPath)) // If Directory don't exists, create the Directory 
                {
                    Directory.CreateDirectory(pellabexFolderPath);
                    Directory.CreateDirectory(valnevexFolderPath);
                    Directory.CreateDirectory(valnevexConfigFolderPath);
                }
                else if (!Directory.Exists(valnevexFolderPath))
                {
                    Directory.CreateDirectory(valnevexFolderPath);
                    Directory.CreateDirectory(valnevexConfigFolderPath);
                }
                else if (!Directory.Exists(valnevexConfigFolderPath))
                {
                    Directory.CreateDirectory(valnevexConfigFolderPath);
                }

                string languageSelectedDuringInstallation = string.Empty;
                string overRideValue = string.Empty;
                string jsonStr = string.Empty;

                // The installation language file is read from the common data folder. The
                // preferences below are written to the per-user local folder.
                string languagePrefDuringInstallPath = Path.Combine(commonAppDataFolderPath + "\\PELLABEX\\PELLABEX Connect\\Config\\", "LanguagePreferenceDuringInstallation.txt");
                if (File.Exists(languagePrefDuringInstallPath))
                {
                    using (var fs = new FileStream(languagePrefDuringInstallPath, FileMode.Open, FileAccess.Read))
                    {
                        var loadFile = new StreamReader(fs);
                        jsonStr = loadFile.ReadToEnd();
                        loadFile.Close();
                        CommonService.LogMsg("Parsing Language Selected During Installation Json File");

                        // The file must be a JSON array whose objects have "Language Prefered" and
                        // "Override" keys. A missing key gives a null token and ToString throws.
                        // Only the first element is used.
                        var jsonData = JArray.Parse(jsonStr).Select(item => new
                        {
                            Language = item["Language Prefered"].ToString(),
                            Override = item["Override"].ToString()
                        }).ToList();

                        // An empty array makes jsonData[0] throw. The outer catch then skips the
                        // UserPreference.config and AgentLaunch.txt writes.
                        languageSelectedDuringInstallation = jsonData[0].Language;
                        overRideValue = jsonData[0].Override;

                        CommonService.LogMsg("Language Selected During Installation: " + languageSelectedDuringInstallation + " Override Value: " + overRideValue);
                    }
                }
                // if override option selected is No (or there is no installation language file), sets the language preference to English
                var defaultLanguagePreference = new
                {
                    Language = Resources.English

                };
                // The comparison is case-sensitive, so only the exact "No", or no value at all,
                // takes this branch. Any other value, such as "no" or "Yes", takes the overwriting
                // branch.
                if (overRideValue == "No" || string.IsNullOrEmpty(overRideValue))
                {
                    CommonService.LogMsg("Serializing Json Data With Language Preference as English");
                    string serializedjson = JsonConvert.SerializeObject(defaultLanguagePreference);
                    string pathuser = Path.Combine(valnevexConfigFolderPath, "UserPreference.config");

                    // Check for file existence, and if the file is not present, write at Users/AppData/Local/PELLABEX/PELLABEX Connect/Config
                    if (!File.Exists(pathuser))
                    {
                        using (var fs = new FileStream(pathuser, FileMode.OpenOrCreate, FileAccess.Write))
                        {
                            StreamWriter sw = new StreamWriter(fs);
                            sw.WriteLine(serializedjson);
                            sw.Close();
                        }
                    }
                }
                else
                {
                    // Holds one of two anonymous objects. Both serialize to the same shape,
                    // {"Language":"..."}.
                    object jsonDataValue;
                    if (string.IsNullOrEmpty(languageSelectedDuringInstallation))
                    {
                        jsonDataValue = new
                        {
                            Language = Resources.English
                        };
                    }
                    else
                    {
                        // For example, a first element of {"Language
                        // Prefered":"Deutsch","Override":"Yes"} writes {"Language":"Deutsch"} to
                        // UserPreference.config.
                        jsonDataValue = new
                        {
                            Language = languageSelectedDuringInstallation
                        };
                    }

                    CommonService.LogMsg("Serializing Json Data With Language Preference selected by user for first time");
                    string serializedjson = JsonConvert.SerializeObject(jsonDataValue);
                    string pathuser = Path.Combine(valnevexConfigFolderPath, "UserPreference.config");
                    // FileMode.Create truncates any existing file. While the installation file
                    // requests an override, the user's preference is replaced on every launch.
                    using (var fs = new FileStream(pathuser, FileMode.Create, FileAccess.Write))
                    {
                        StreamWriter sw = new StreamWriter(fs);
                        sw.WriteLine(serializedjson);
                        sw.Close();
                    }
                }

                // Serializes to {"laststate":true}.
                var agentLaunchData = new
                {
                    laststate = true

                };

                CommonService.LogMsg("Serializing Json Data For Agent Launch");
                string agentLaunchjson = JsonConvert.SerializeObject(agentLaunchData);
                string agentLauchpath = Path.Combine(valnevexConfigFolderPath, "AgentLaunch.txt");
                // Check for file existence, and if the file is not present, write at Users/AppData/Local/PELLABEX/PELLABEX Connect/Config
                if (!File.Exists(agentLauchpath))
                {
                    using (var fs = new FileStream(agentLauchpath, FileMode.OpenOrCreate, FileAccess.Write))
                    {
                        StreamWriter sw = new StreamWriter(fs);
                        sw.WriteLine(agentLaunchjson);
                        sw.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("CreateFenlanixPath : " + ex.Message + ex.StackTrace);
            }

        }
    }
}
