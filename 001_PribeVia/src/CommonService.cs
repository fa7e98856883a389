/*
 * Builds the view-model rows for the updates and details pages from two sources. One is the
 * agent's own version data, read from a JSON version file and from native WebToolAgent.dll
 * exports; the other is the device record array the native library exposes through
 * IExposeDatatoUI. GetConnectedDevices marshals that array into DeviceInfo values, and the list
 * converters turn each record into an UpdateInfo with version text, colors, images and button
 * states, placing the agent's own row first. The static agentNewVersion and agentReleaseNotesPath
 * caches are filled by GetAgentNewVersion and GetAgentReleaseNotes and read by the agent row
 * builders, so those getters have to run first for the agent row to show a new version. The
 * remaining members manage popups found by window title, main window opacity, one shared release
 * notes window and About window, user preference and language lookup, and busy light forwarding,
 * and most of them catch exceptions and log them through the native logger.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Reflection;
using System.Windows.Resources;
using HeadSetupProUI.PopupWindows;
using System.Text;
using Newtonsoft.Json.Linq;
using HeadSetupProUI.Model;
using Microsoft.Win32;
using System.Globalization;
using System.Linq;
using HeadSetupProUI.Model.Device;

namespace HeadSetupProUI.ViewModel
{
    /// <summary>
    /// Instance members use the per-instance folder paths and MainWindowViewModel, while the static
    /// helpers work on the shared static fields and the ViewModelBase singletons;
    /// GetSelectedLanguageFromConfigFile shows that callers create a CommonService to reach the
    /// instance members.
    /// </summary>
    public class CommonService
    {
        #region Initialization
        /// <summary>
        /// Folder of the running assembly; the version marker and checkmark images are loaded from
        /// its Logos subfolder.
        /// </summary>
        string localFolderPath = Directory.GetParent(Assembly.GetExecutingAssembly().Location).ToString();
        /// <summary>
        /// Machine-wide application data folder, under which the agent version file and the update
        /// and details product images are looked up.
        /// </summary>
        string commonAppDataFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        /// <summary>
        /// Each CommonService instance builds its own MainWindowViewModel through this initializer,
        /// so creating a CommonService also runs that constructor; here it is used only by
        /// ShowReleaseNotes to raise a balloon popup.
        /// </summary>
        MainWindowViewModel mainWindowViewModel = new MainWindowViewModel();
        /// <summary>
        /// Per-user local application data folder, where GetConfigObject reads
        /// UserPreference.config.
        /// </summary>
        private static string localAppDataFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

        /// <summary>
        /// Default Device Image.
        /// </summary>
        private static string defaultDeviceImagePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\PELLABEX\\PELLABEX Connect\\Images\\UpdatesImages\\AldeZa_S.png";

        /// <summary>
        /// New Generic Device Image
        /// </summary>
        private static string GenericDeviceImagePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\PELLABEX\\PELLABEX Connect\\Images\\UpdatesImages\\GenericImage.png";
        #endregion

        #region Variable initialization

        /// <summary>
        /// Single shared release notes window, set by ShowReleaseNotes and reset to null by its
        /// Closing handler, so null means no window is open and a new one has to be created.
        /// </summary>
        public static ReleaseNotesWindow releaseNoteWindow = null;
        /// <summary>
        /// Same pattern for the About window: it is created in ShowAboutWindow and cleared in
        /// aboutWindow_Closing.
        /// </summary>
        public static AboutWindow aboutWindow = null;
        /// <summary>
        /// Cached result of GetAgentNewVersion; it stays empty until that method runs and is read
        /// by SetAgentUpdates and SetAgentDetails.
        /// </summary>
        public static String agentNewVersion = String.Empty;
        /// <summary>
        /// Cached path from GetAgentReleaseNotes, used for the agent rows and by ShowReleaseNotes
        /// for products whose name contains HeadSetup.
        /// </summary>
        public static String agentReleaseNotesPath = String.Empty;
        /// <summary>
        /// When true, ConvertDeviceInfoListToDetailInfoList shows the default headset checkmark for
        /// devices flagged ShowInCCSettings.
        /// </summary>
        public static bool IsCallControlAvailable = false;
        /// <summary>
        /// Gate for offering new versions: while false, no row gets the highlighted new-version
        /// styling, and device rows fall back to the up-to-date text unless they are recovery, DFU
        /// or voice prompt rows.
        /// </summary>
        public static bool IsControlEnabled= false;
        #endregion

        #region DLL imports
        /// <summary>
        /// DllImport for native agent dll export - IUILog()
        /// </summary>
        [DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void IUILog(string logMsg);

        /// <summary>
        /// DllImport for native agent dll export - IUILogError()
        /// </summary>
        [DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void IUILogError(string logErrorMsg);

        /// <summary>
        /// DllImport for native agent dll export - IGetNewAgentVersion(buffer)
        /// </summary>
        [DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void IGetNewAgentVersion(StringBuilder agentNewVersion);

        /// <summary>
        /// DllImport for native agent dll export - IExposeDatatoUI()
        /// </summary>
        [DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr IExposeDatatoUI(ref int noOfDevices);

        /// <summary>
        /// DllImport for native agent dll export - ICfgMgrGetAgentReleaseNotesPath()
        /// </summary>
        [DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ICfgMgrGetAgentReleaseNotesPath(StringBuilder agentReleaseNotesPath);

        /// <summary>
        /// DllImport for native agent dll export - ISetCCConfigSettings()
        /// </summary>
        [DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ISetCCConfigSettings(string softphoneSettingsData);

        /// <summary>
        /// DllImport for native agent dll export - IGetNewFWVersion()
        /// </summary>
        [DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern string IGetNewFWVersion(string productname);
        #endregion

        #region Agent updates

        /// <summary>
        /// Used to set agent update details for the update/details page.
        /// </summary>
        /// <returns>UpdateInfo object</returns>
        public UpdateInfo SetAgentUpdates()
        {
            // Fills the agent's own row for the updates list; the object is returned even when an
            // exception stops the filling part way, so a caller can get a row with only some
            // properties set.
            UpdateInfo agentUpdate = new UpdateInfo();
            try
            {
                // Product image comes from the UpdatesImages folder under common application data.
                agentUpdate.ProductImage = new BitmapImage(new Uri(commonAppDataFolderPath + "\\PELLABEX\\PELLABEX Connect\\Images\\UpdatesImages\\AldeZa_S.png"));
                // Inserts the trademark character at index 9 of the HeadSetupPro resource string;
                // a resource shorter than nine characters makes Insert throw, which lands in the
                // catch below.
                agentUpdate.ProductName = Properties.Resources.HeadSetupPro.Insert(9, GetTradeMarkSymbol());
                agentUpdate.IsUsb = true;
                // The current version comes from the version file, while the new version and
                // release notes path come from the static caches, so GetAgentNewVersion and
                // GetAgentReleaseNotes need to have run first.
                agentUpdate.CurrentVersion = GetAgentCurrentVersion();
                agentUpdate.NewVersion = agentNewVersion;
                agentUpdate.ReleaseNotesPath = agentReleaseNotesPath;
                // The agent row gets a wider product name column than device rows, which use 65.
                agentUpdate.ProductNameColumnWidth = 90;
                // The agent row starts at index 0; ConvertDeviceInfoListToUpdateInfoList reassigns
                // DeviceIndex for every row after the list is built.
                agentUpdate.DeviceIndex = 0;
                // Gets the release notes label when the file exists, or the "-" marker otherwise.
                agentUpdate.ReleaseNotes = GetReleaseNotes(agentUpdate.ReleaseNotesPath);
                agentUpdate.DevicePath = string.Empty;
                agentUpdate.DisplayName = Properties.Resources.PELLABEX_Connect;
                // Both strings have to be non-blank before parsing, because Version's constructor
                // rejects empty input; a non-numeric string such as "abc" still throws and goes to
                // the catch.
                if (!string.IsNullOrWhiteSpace(agentUpdate.CurrentVersion) && !string.IsNullOrWhiteSpace(agentUpdate.NewVersion))
                {
                    // Version compares component by component as numbers, so 1.2.9 is older than
                    // 1.10.0. An older installed version gets the highlighted styling only when
                    // IsControlEnabled is true; otherwise neither branch runs and NewVersion keeps
                    // the raw cached number with no image.
                    if (new Version(agentUpdate.CurrentVersion) < new Version(agentUpdate.NewVersion) && IsControlEnabled)
                    {
                        agentUpdate.IsButtonEnabled = true;
                        agentUpdate.NewVersionImage = new BitmapImage(new Uri(localFolderPath + "\\Logos\\NewVersionImage.png"));
                        BrushConverter bc = new BrushConverter();
                        agentUpdate.NewVersionColor = (Brush)bc.ConvertFrom("#000000");
                        agentUpdate.NewVersionFontWeight = FontWeights.SemiBold;
                    }
                    else if (new Version(agentUpdate.CurrentVersion) >= new Version(agentUpdate.NewVersion))
                    {
                        // An equal or newer installed version disables the button and replaces the
                        // version text with the localized up-to-date label in gray.
                        agentUpdate.IsButtonEnabled = false;
                        agentUpdate.NewVersion = Properties.Resources.UpToDate;
                        agentUpdate.NewVersionImage = new BitmapImage(new Uri(localFolderPath + "\\Logos\\UpdatedVersionImage.png"));
                        BrushConverter bc = new BrushConverter();
                        agentUpdate.NewVersionColor = (Brush)bc.ConvertFrom("#8b8b8b");
                    }
                }
                // Covers a new version that was never fetched or came back blank, so the row shows
                // the up-to-date label rather than an empty version.
                if (String.IsNullOrWhiteSpace(agentUpdate.NewVersion))
                {
                    agentUpdate.IsButtonEnabled = false;
                    agentUpdate.NewVersion = Properties.Resources.UpToDate;
                    agentUpdate.NewVersionImage = new BitmapImage(new Uri(localFolderPath + "\\Logos\\UpdatedVersionImage.png"));
                    BrushConverter bc = new BrushConverter();
                    agentUpdate.NewVersionColor = (Brush)bc.ConvertFrom("#8b8b8b");
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("SetAgentUpdates: " + ex.Message + ex.StackTrace);
            }
            return agentUpdate;
        }

        /// <summary>
        /// Used to set agent details for the details page.
        /// </summary>
        /// <returns>Details</returns>
        public UpdateInfo SetAgentDetails()
        {
            // Agent row for the details page; unlike SetAgentUpdates it ignores IsControlEnabled
            // and sets no images or colors, only the button state and the release notes text.
            UpdateInfo agentDetails = new UpdateInfo();
            try
            {
                // Uses the DetailsImages folder rather than UpdatesImages.
                agentDetails.ProductImage = new BitmapImage(new Uri(commonAppDataFolderPath + "\\PELLABEX\\PELLABEX Connect\\Images\\DetailsImages\\AldeZa_S.png"));
                agentDetails.ProductName = Properties.Resources.HeadSetupPro.Insert(9, GetTradeMarkSymbol());
                agentDetails.IsUsb = true;
                agentDetails.CurrentVersion = GetAgentCurrentVersion();
                agentDetails.NewVersion = agentNewVersion;
                agentDetails.ReleaseNotesPath = agentReleaseNotesPath;
                // The device id column is hidden for the agent row.
                agentDetails.DeviceIdVisible = Visibility.Collapsed;
                // Example: current 2.1 and new 2.3 give an enabled button with the release notes
                // label; current 2.3 and new 2.3 give a disabled button and empty release notes.
                if (!String.IsNullOrEmpty(agentDetails.CurrentVersion) && !String.IsNullOrEmpty(agentDetails.NewVersion))
                {
                    if (new Version(agentDetails.CurrentVersion) < new Version(agentDetails.NewVersion))
                    {
                        agentDetails.IsButtonEnabled = true;
                        agentDetails.ReleaseNotes = Properties.Resources.ReleaseNotesText;
                    }
                    else if (new Version(agentDetails.CurrentVersion) >= new Version(agentDetails.NewVersion))
                    {
                        agentDetails.IsButtonEnabled = false;
                        agentDetails.ReleaseNotes = string.Empty;
                    }
                }
                // With no new version known, the button stays disabled and ReleaseNotes is left
                // unassigned.
                if (String.IsNullOrEmpty(agentDetails.NewVersion))
                {
                    agentDetails.IsButtonEnabled = false;
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("SetAgentDetails: " + ex.Message + ex.StackTrace);
            }
            return agentDetails;
        }
        #endregion

        #region Log
        /// <summary>
        /// Sends the message to the native error logger unless the application is exiting, and
        /// swallows any failure, including a missing or unloadable WebToolAgent.dll, so logging
        /// does not throw to callers.
        /// </summary>
        public static void LogError(string message)
        {
            try
            {
                // The native library is not called once shutdown has started.
                if(!MainWindowViewModel.IsApplicationExit)
                {
                    IUILogError(message);
                }
            }
            catch(Exception)
            { }
        }

        /// <summary>
        /// Same exit gating and silent failure as LogError, but writes to the native informational
        /// log.
        /// </summary>
        public static void LogMsg(string message)
        {
            try
            {
                if (!MainWindowViewModel.IsApplicationExit)
                {
                    IUILog(message);
                }
            }
            catch (Exception)
            { }
        }
        #endregion

        /// <summary>
        /// Reads the Agent Current Version from the version file
        /// </summary>
        /// <returns></returns>
        public string GetAgentCurrentVersion()
        {
            // Returns an empty string when the file is missing, unreadable or not valid JSON; the
            // agent row builders treat empty as unknown and skip the version comparison.
            string agentCurentVersion = string.Empty;
            try
            {
                // Reads PribeViaVersion.dat from the Config folder under common application data.
                string configFilePath = Path.Combine(commonAppDataFolderPath + "\\PELLABEX\\PELLABEX Connect\\Config\\", "PribeViaVersion.dat");
                if (File.Exists(configFilePath))
                {
                    // FileShare.ReadWrite lets the file be opened while another process holds it
                    // open for writing.
                    using (FileStream fs = File.Open(configFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    using (StreamReader sr = new StreamReader(fs))
                    {
                        string jsonString = sr.ReadToEnd();

                        // Parse String to JObject object
                        JObject agentVersionObject = JObject.Parse(jsonString);
                        // Takes the value of the first property in the object, whatever its name:
                        // for {"version":"3.4.1"}, First is that property and Last is its value,
                        // giving "3.4.1". An empty object makes First null, and the exception
                        // leaves the result empty.
                        agentCurentVersion = agentVersionObject.First.Last.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("GetAgentCurrentVersion: " + ex.Message + ex.StackTrace);
            }
            return agentCurentVersion;
        }

        /// <summary>
        /// Calling the DLL to get the Agent New Version
        /// </summary>
        /// <returns></returns>
        public static string GetAgentNewVersion()
        {
            // Asks the native library for the newest agent version and stores it in the static
            // cache used by the agent rows.
            try
            {
                // The native call writes the version text into this buffer.
                StringBuilder agentNewVersionBuilder = new StringBuilder();
                // While the application is exiting, the native call is skipped and the empty
                // buffer overwrites the cache with an empty string.
                if (!MainWindowViewModel.IsApplicationExit)
                {
                    IGetNewAgentVersion(agentNewVersionBuilder);
                }
                agentNewVersion = agentNewVersionBuilder.ToString();
                CommonService.LogMsg("Agent New Version : " + agentNewVersion);
            }
            catch (Exception ex)
            {
                CommonService.LogError("GetAgentNewVersion: " + ex.Message + ex.StackTrace);
            }
            // Returns the static cache, which keeps its earlier value if the native call throws
            // before the cache is assigned.
            return agentNewVersion;
        }

        /// <summary>
        /// Calling the DLL to get the Agent ReleaseNotes.
        /// </summary>
        /// <returns></returns>
        public static string GetAgentReleaseNotes()
        {
            // A 4096-character buffer into which the native call writes the release notes path.
            StringBuilder agentReleaseNotesBuilder = new StringBuilder(4096);
            try
            {
                if (!MainWindowViewModel.IsApplicationExit)
                {
                    ICfgMgrGetAgentReleaseNotesPath(agentReleaseNotesBuilder);
                }
                // The value is a file path, not the notes text; it is cached for the agent rows
                // and for ShowReleaseNotes.
                agentReleaseNotesPath = agentReleaseNotesBuilder.ToString();
            }
            catch (Exception ex)
            {
                CommonService.LogError("GetAgentReleaseNotes: " + ex.Message + ex.StackTrace);
            }
            // Returns the buffer contents, which match the cached field whenever the assignment
            // above ran.
            return agentReleaseNotesBuilder.ToString();
        }

        /// <summary>
        /// Used to convert device list with all device details to the UpdatesList
        /// </summary> 
        /// <returns>List<UpdateInfo></returns>
        public List<UpdateInfo> ConvertDeviceInfoListToUpdateInfoList(List<DeviceInfo> connectedDevicesList)
        {
            // Builds the updates page rows: the agent row first when normal mode is visible, then
            // one row per device in input order. A null device list yields just the agent row, or
            // an empty list.
            List<UpdateInfo> updatesList = new List<UpdateInfo>();
            try
            {
                // The agent row is added only when UpdateViewModel reports the normal mode view as
                // visible.
                if (ViewModelBase.UpdateViewModel.IsNormalModeVisible == Visibility.Visible)
                {
                    updatesList.Add(SetAgentUpdates());
                }
                if (connectedDevicesList != null)
                {
                    foreach (DeviceInfo deviceInfo in connectedDevicesList)
                    {
                        UpdateInfo updateInfo = new UpdateInfo();

                        // Device ids are cut to at most 19 characters, so a 25-character id keeps
                        // its first 19 and a shorter id is copied whole; a null or empty id leaves
                        // DeviceId unassigned.
                        if (!String.IsNullOrEmpty(deviceInfo.deviceId))
                        {
                            if (deviceInfo.deviceId.Length >= 19)
                            {
                                updateInfo.DeviceId = deviceInfo.deviceId.Substring(0, 19);
                            }
                            else
                            {
                                updateInfo.DeviceId = deviceInfo.deviceId.Substring(0, deviceInfo.deviceId.Length);
                            }
                        }
                        updateInfo.IsRecoveryDevice = deviceInfo.isRecoveryDevice;
                        updateInfo.Currentmode = deviceInfo.currentmode;
                        updateInfo.DevicePath = deviceInfo.devicePath;
                        updateInfo.ProductName = deviceInfo.deviceName;
                        updateInfo.DisplayName = deviceInfo.displayName;
                        if (!string.IsNullOrEmpty(deviceInfo.BtName))
                        {
                            // BtName arrives hex-encoded; it is decoded as UTF-8 and shown in
                            // parentheses after the name, so hex 4142 becomes " (AB)".
                            updateInfo.BTName = " (" + CommonService.ConvertHexToString(deviceInfo.BtName, Encoding.UTF8) + ")";
                            updateInfo.IsBTNameVisible = Visibility.Visible;
                        }
                        else
                        {
                            updateInfo.IsBTNameVisible = Visibility.Collapsed;
                        }
                        updateInfo.SerialNo = deviceInfo.serialNo;
                        updateInfo.IsDefault = deviceInfo.isDefault;
                        updateInfo.IsUsb = deviceInfo.iIsUsb;
                        // The button starts enabled for recovery devices, devices in DFU mode, or
                        // when the agent reports an update; the blocks below can still turn it off
                        // or on.
                        updateInfo.IsButtonEnabled = updateInfo.IsRecoveryDevice || updateInfo.Currentmode == (int)Mode.DFU || deviceInfo.updateAvailable;
                        updateInfo.IfwAdapter = deviceInfo.ifwAdapter;
                        updateInfo.CurrentVersion = deviceInfo.firmwareVersion;
                        updateInfo.ReleaseNotesPath = deviceInfo.releaseNotesPath;
                        // Release notes label or the "-" marker, depending on whether the file
                        // exists.
                        updateInfo.ReleaseNotes = GetReleaseNotes(deviceInfo.releaseNotesPath);
                        // Device rows use a narrower product name column than the agent row.
                        updateInfo.ProductNameColumnWidth = 65;
                        updateInfo.BaseDeviceId = deviceInfo.baseDeviceId;
                        updateInfo.DeviceAddress = deviceInfo.deviceAddress;
                        updateInfo.ShowInCCSettings = deviceInfo.showInCCSettings;
                        updateInfo.DualSoftPhoneSupport = deviceInfo.dualSoftphoneSupport;
                        updateInfo.TelephonyPath = deviceInfo.telephonyPath;
                        // Rows with an enabled button show the agent's new firmware version in
                        // black semibold with the new-version image, but only while
                        // IsControlEnabled is true.
                        if (updateInfo.IsButtonEnabled || updateInfo.IsRecoveryDevice)
                        {
                            if (CommonService.IsControlEnabled)
                            {
                                updateInfo.NewVersion = deviceInfo.deviceNewFwVersion;
                                updateInfo.NewVersionImage = new BitmapImage(new Uri(localFolderPath + "\\Logos\\NewVersionImage.png"));
                                BrushConverter bc = new BrushConverter();
                                updateInfo.NewVersionColor = (Brush)bc.ConvertFrom("#000000");
                                updateInfo.NewVersionFontWeight = FontWeights.SemiBold;
                                updateInfo.IsUpdateButtonVisible = Visibility.Visible;
                            }
                        }
                        // A device in DFU mode that is not a recovery device asks the native
                        // library for the newest firmware for its product name, and falls back to
                        // the version in the device record when that returns null or empty.
                        if (updateInfo.Currentmode == (int)Mode.DFU && !updateInfo.IsRecoveryDevice && CommonService.IsControlEnabled)
                        {
                            string newFirmwareVersion = IGetNewFWVersion(updateInfo.ProductName);
                            if (!string.IsNullOrEmpty(newFirmwareVersion))
                            {
                                updateInfo.NewVersion = newFirmwareVersion;
                            }
                            else
                            {
                                updateInfo.NewVersion = deviceInfo.deviceNewFwVersion;
                            }
                            updateInfo.NewVersionImage = new BitmapImage(new Uri(localFolderPath + "\\Logos\\NewVersionImage.png"));
                            BrushConverter bc = new BrushConverter();
                            updateInfo.NewVersionColor = (Brush)bc.ConvertFrom("#000000");
                            updateInfo.NewVersionFontWeight = FontWeights.SemiBold;
                            updateInfo.IsUpdateButtonVisible = Visibility.Visible;
                        }
                        // Rows still without a version, other than recovery or DFU rows, become up
                        // to date: button disabled, gray text in normal weight, and the update
                        // button hidden.
                        if (String.IsNullOrEmpty(updateInfo.NewVersion) && !updateInfo.IsRecoveryDevice && updateInfo.Currentmode != (int)Mode.DFU)
                        {
                            updateInfo.IsButtonEnabled = false;
                            updateInfo.NewVersion = Properties.Resources.UpToDate;
                            updateInfo.NewVersionImage = new BitmapImage(new Uri(localFolderPath + "\\Logos\\UpdatedVersionImage.png"));
                            BrushConverter bc = new BrushConverter();
                            updateInfo.NewVersionColor = (Brush)bc.ConvertFrom("#8b8b8b");
                            updateInfo.NewVersionFontWeight = FontWeights.Normal;
                            updateInfo.IsUpdateButtonVisible = Visibility.Hidden;
                        }

                        // Voice prompt availability is applied last and overrides the outcome
                        // above: the button is enabled and the version column shows the voice
                        // prompt label with the new-version image, in gray normal weight.
                        if (deviceInfo.voicePromptAvailable)
                        {
                            updateInfo.IsButtonEnabled = true;
                            updateInfo.NewVersion = Properties.Resources.VoicePrompt;
                            updateInfo.NewVersionImage = new BitmapImage(new Uri(localFolderPath + "\\Logos\\NewVersionImage.png"));
                            BrushConverter bc = new BrushConverter();
                            updateInfo.NewVersionColor = (Brush)bc.ConvertFrom("#8b8b8b");
                            updateInfo.NewVersionFontWeight = FontWeights.Normal;
                            updateInfo.IsUpdateButtonVisible = Visibility.Visible;
                        }

                        // Finds devices linked to this one through base device ids; the list is
                        // attached only when it is non-empty.
                        List<string> pairedDevices = GetPairedDevices(updateInfo.BaseDeviceId, updateInfo.DeviceId, connectedDevicesList);
                        if (pairedDevices != null && pairedDevices.Count > 0)
                        {
                            updateInfo.IsPairedToAnyDevice = Visibility.Visible;
                            updateInfo.ConnectedToDevices = pairedDevices;
                        }
                        updatesList.Add(updateInfo);
                    }
                }
                // Indexes are assigned after all rows exist: each row gets the position of the
                // first row with the same DeviceId, so rows that share an id, including rows whose
                // id was left unassigned, all take the first such row's index.
                foreach (UpdateInfo device in updatesList)
                {
                    device.DeviceIndex = updatesList.FindIndex(x => x.DeviceId == device.DeviceId);
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("ConvertDeviceInfoListToUpdateInfoList: " + ex.Message + ex.StackTrace);
            }
            // An exception ends the loop, and the rows built up to that point are returned.
            return updatesList;
        }

        /// <summary>
        /// Used to convert hex to string
        /// </summary>
        /// <param hexInput="input"></param>
        /// <param encoding="encoding"></param>
        /// <returns></returns>
        public static string ConvertHexToString(String hexInput, System.Text.Encoding encoding)
        {
            // Decodes pairs of hex digits into bytes and then the bytes into text with the given
            // encoding; null, empty or any input containing "?" gives an empty string.
            byte[] bytes = null;
            string decodedString = String.Empty;
            try
            {
                if (String.IsNullOrEmpty(hexInput) || hexInput.Contains("?"))
                {
                    return decodedString;  // return empty string if hex is empty
                }
                int numberChars = hexInput.Length;
                // With an odd length, the last Substring(i, 2) runs past the end and throws, so
                // the result is empty; a non-hex pair such as "zz" fails the same way.
                bytes = new byte[numberChars / 2];
                for (int i = 0; i < numberChars; i += 2)
                {
                    // Example with UTF-8: "4869" becomes the bytes 0x48 and 0x69, which decode to
                    // "Hi".
                    bytes[i / 2] = System.Convert.ToByte(hexInput.Substring(i, 2), 16);
                }
                decodedString = encoding.GetString(bytes);
            }
            catch (Exception ex)
            {
                CommonService.LogError("ConvertHexToString: " + ex.Message + ex.StackTrace);
            }
            return decodedString;
        }

        /// <summary>
        /// Convert ascii key to hex
        /// </summary>
        /// <param String="strInput">String key for conversion</param>
        /// <param encoding="encoding">encoding - UTF8 / Default</param>
        /// <returns>Hex cnversion string</returns>
        public static string ConvertStringToHex(string strInput, Encoding encoding)
        {
            // Inverse of ConvertHexToString: BitConverter.ToString renders "Hi" in UTF-8 as
            // "48-69", and removing the dashes gives "4869". A null input makes GetBytes throw,
            // and nothing here catches it.
            return BitConverter.ToString(encoding.GetBytes(strInput)).Replace("-", string.Empty);
        }

        /// <summary>
        /// Used to convert device list with all device details to the DetailsInfoList.
        /// </summary>
        /// <param connectedDevicesList="collection">List<DeviceInfoList> collection</param>
        /// <returns>List<Details></returns>
        public List<UpdateInfo> ConvertDeviceInfoListToDetailInfoList(List<DeviceInfo> connectedDevicesList)
        {
            // Builds the details page rows: the agent row always comes first, then one row per
            // device in input order.
            List<UpdateInfo> detailedList = new List<UpdateInfo>();
            try
            {
                detailedList.Add(SetAgentDetails());
                if (connectedDevicesList != null)
                {
                    foreach (DeviceInfo deviceInfo in connectedDevicesList)
                    {
                        UpdateInfo details = new UpdateInfo();
                        // Ids are cut to the first 19 characters, as in the updates list.
                        if (!String.IsNullOrEmpty(deviceInfo.deviceId))
                        {
                            if (deviceInfo.deviceId.Length >= 19)
                            {
                                details.DeviceId = deviceInfo.deviceId.Substring(0, 19);
                            }
                            else
                            {
                                details.DeviceId = deviceInfo.deviceId.Substring(0, deviceInfo.deviceId.Length);
                            }
                        }
                        details.DeviceIdLabel = Properties.Resources.DeviceId;
                        details.DevicePath = deviceInfo.devicePath;
                        details.ProductName = deviceInfo.deviceName;
                        details.DisplayName = deviceInfo.displayName;
                        if (!string.IsNullOrEmpty(deviceInfo.BtName))
                        {
                            details.BTName = " (" + CommonService.ConvertHexToString(deviceInfo.BtName, Encoding.UTF8) + ")";
                            details.IsBTNameVisible = Visibility.Visible;
                        }
                        else
                        {
                            details.IsBTNameVisible = Visibility.Collapsed;
                        }
                        details.SerialNo = deviceInfo.serialNo;
                        details.IsDefault = deviceInfo.isDefault;
                        details.IsUsb = deviceInfo.iIsUsb;
                        // Only the agent's update flag enables the button here; recovery and DFU
                        // state are copied but do not affect it.
                        details.IsButtonEnabled = deviceInfo.updateAvailable;
                        details.IfwAdapter = deviceInfo.ifwAdapter;
                        details.CurrentVersion = deviceInfo.firmwareVersion;
                        details.ReleaseNotesPath = deviceInfo.releaseNotesPath;
                        details.BaseDeviceId = deviceInfo.baseDeviceId;
                        details.DeviceAddress = deviceInfo.deviceAddress;
                        details.ShowInCCSettings = deviceInfo.showInCCSettings;
                        details.DualSoftPhoneSupport = deviceInfo.dualSoftphoneSupport;
                        details.TelephonyPath = deviceInfo.telephonyPath;
                        details.IsRecoveryDevice = deviceInfo.isRecoveryDevice;
                        details.Currentmode = deviceInfo.currentmode;
                        // With an update available and IsControlEnabled true, the new version and
                        // the update button are shown, and ReleaseNotes becomes the label or "-",
                        // the marker that makes ShowReleaseNotes return without opening anything.
                        if (details.IsButtonEnabled && CommonService.IsControlEnabled)
                        {
                            details.NewVersion = deviceInfo.deviceNewFwVersion;
                            details.IsUpdateButtonVisible = Visibility.Visible;
                            if (File.Exists(details.ReleaseNotesPath))
                            {
                                details.ReleaseNotes = Properties.Resources.ReleaseNotesText;
                            }
                            else
                            {
                                details.ReleaseNotes = "-";
                            }
                        }
                        // Without a new version, the button is disabled and hidden whatever
                        // updateAvailable said.
                        if (String.IsNullOrEmpty(details.NewVersion))
                        {
                            details.IsButtonEnabled = false;
                            details.IsUpdateButtonVisible = Visibility.Hidden;
                        }
                        // Products whose name contains HeadSetup hide the device id; a null
                        // ProductName throws here and ends the whole list early.
                        if (details.ProductName.Contains("HeadSetup"))
                        {
                            details.DeviceIdVisible = Visibility.Collapsed;
                        }
                        // The default headset column needs call control to be available and the
                        // device to be shown in call control settings. It follows DeviceIdVisible,
                        // so it is hidden wherever the id is hidden, and it shows a checked or
                        // unchecked image according to IsDefault.
                        if (IsCallControlAvailable && details.ShowInCCSettings)
                        {
                            details.IsDefaultHeadsetVisible = (details.DeviceIdVisible == Visibility.Visible) ? Visibility.Visible : Visibility.Collapsed;
                            details.DefaultHeadsetImage = (details.IsDefault) ? new BitmapImage(new Uri(localFolderPath + "\\Logos\\checkmark.png")) : new BitmapImage(new Uri(localFolderPath + "\\Logos\\uncheckmark.png"));
                        }

                        // Get the currently paired Device
                        List<string> pairedDevices = GetPairedDevices(details.BaseDeviceId, details.DeviceId, connectedDevicesList);
                        // The paired device list is attached only when at least one linked device
                        // was found.
                        if (pairedDevices != null && pairedDevices.Count > 0)
                        {
                            details.IsPairedToAnyDevice = Visibility.Visible;
                            details.ConnectedToDevices = pairedDevices;
                        }
                        detailedList.Add(details);
                    }
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("ConvertDeviceInfoListToUpdateInfoList: " + ex.Message + ex.StackTrace);
            }
            return detailedList;
        }

        /// <summary>
        /// Converts a single device in DeviceInfo to UpdateInfo.
        /// </summary>
        /// <param name="deviceInfo">DeviceInfo to be converted.</param>
        /// <returns></returns>
        public static UpdateInfo ConvertDeviceInfoToUpdateInfo(DeviceInfo deviceInfo)
        {
            // Converts a single device outside the list builders; the id is not shortened, and no
            // DeviceIndex or paired device list is set.
            UpdateInfo updateDevice = new UpdateInfo();
            try
            {
                updateDevice.DeviceId = deviceInfo.deviceId;
                updateDevice.CurrentVersion = deviceInfo.firmwareVersion;
                updateDevice.NewVersion = deviceInfo.deviceNewFwVersion;
                updateDevice.DevicePath = deviceInfo.devicePath;
                updateDevice.IsButtonEnabled = deviceInfo.updateAvailable;
                updateDevice.IsDefault = deviceInfo.isDefault;
                updateDevice.IsUsb = deviceInfo.iIsUsb;
                // The decoded Bluetooth name is appended to ProductName in square brackets,
                // whereas the list builders keep it in the separate BTName field.
                updateDevice.ProductName = !string.IsNullOrEmpty(deviceInfo.BtName) ? deviceInfo.deviceName + " [" + CommonService.ConvertHexToString(deviceInfo.BtName, Encoding.UTF8) + "]" : deviceInfo.deviceName;
                updateDevice.ReleaseNotesPath = deviceInfo.releaseNotesPath;
                updateDevice.IfwAdapter = deviceInfo.ifwAdapter;
                updateDevice.SerialNo = deviceInfo.serialNo;
                updateDevice.BaseDeviceId = deviceInfo.baseDeviceId;
                updateDevice.DeviceAddress = deviceInfo.deviceAddress;
                updateDevice.ShowInCCSettings = deviceInfo.showInCCSettings;
                updateDevice.DualSoftPhoneSupport = deviceInfo.dualSoftphoneSupport;
                updateDevice.TelephonyPath = deviceInfo.telephonyPath;
                // Because this method is static it cannot use the localFolderPath instance field,
                // so the assembly folder is computed again for each image.
                if (updateDevice.IsButtonEnabled && CommonService.IsControlEnabled)
                {
                    updateDevice.NewVersion = deviceInfo.deviceNewFwVersion;
                    updateDevice.NewVersionImage = new BitmapImage(new Uri(Directory.GetParent(Assembly.GetExecutingAssembly().Location).ToString() + "\\Logos\\NewVersionImage.png"));
                    BrushConverter bc = new BrushConverter();
                    updateDevice.NewVersionColor = (Brush)bc.ConvertFrom("#000000");
                    updateDevice.NewVersionFontWeight = FontWeights.SemiBold;
                    updateDevice.IsUpdateButtonVisible = Visibility.Visible;
                    // Release notes are set only when an update is shown.
                    updateDevice.ReleaseNotes = GetReleaseNotes(deviceInfo.releaseNotesPath);
                }
                // A row still without a version gets the up-to-date label, gray text in normal
                // weight, a disabled button and a hidden update button.
                if (String.IsNullOrEmpty(updateDevice.NewVersion))
                {
                    updateDevice.IsButtonEnabled = false;
                    updateDevice.NewVersion = Properties.Resources.UpToDate;
                    updateDevice.NewVersionImage = new BitmapImage(new Uri(Directory.GetParent(Assembly.GetExecutingAssembly().Location).ToString() + "\\Logos\\UpdatedVersionImage.png"));
                    BrushConverter bc = new BrushConverter();
                    updateDevice.NewVersionColor = (Brush)bc.ConvertFrom("#8b8b8b");
                    updateDevice.NewVersionFontWeight = FontWeights.Normal;
                    updateDevice.IsUpdateButtonVisible = Visibility.Hidden;
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("ConvertDeviceInfoToUpdateInfo: " + ex.Message + ex.StackTrace);
            }
            return updateDevice;
        }

        /// <summary>
        /// Used to get a trademark symbol.
        /// </summary>
        public string GetTradeMarkSymbol()
        {
            string tradeMarkSymbol = string.Empty;
            try
            {
                // Parses "2122" as hexadecimal (8482) and turns that Unicode code point, the trade
                // mark sign, into a one-character string, which the agent row builders insert into
                // the product name.
                tradeMarkSymbol = Char.ConvertFromUtf32(Int32.Parse("2122", System.Globalization.NumberStyles.HexNumber));
            }
            catch (Exception ex)
            {
                CommonService.LogError("GetTradeMarkSymbol: " + ex.Message + ex.StackTrace);
            }
            return tradeMarkSymbol;
        }

        /// <summary>
        /// Used to open a popUp window
        /// </summary>
        /// <param Window="PopUpWindow"></param>
        public static void PopUpWindow(Window PopUpWindow)
        {
            try
            {
                // Before the popup opens, the main window is shown and placed in the taskbar, so
                // there is an owner window to center the popup on.
                if (PopUpWindow != null)
                {
                    ViewModelBase.MainWindow.Show();
                    ViewModelBase.MainWindow.ShowInTaskbar = true;
                    PopUpWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    PopUpWindow.ShowInTaskbar = false;
                    // An already visible popup is only shown again. Otherwise the main window
                    // becomes its owner before ShowDialog, so CenterOwner takes effect; the popup
                    // then opens modally, this call blocks until it closes, and the Focus below
                    // runs only after that.
                    if (PopUpWindow.IsVisible)
                    {
                        PopUpWindow.Show();
                    }
                    else
                    {
                        PopUpWindow.Owner = ViewModelBase.MainWindow;
                        PopUpWindow.ShowDialog();
                    }
                    PopUpWindow.Focus();
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("PopUpWindow: " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Used to show the popups when main window is in normal view
        /// </summary>
        public static void ShowPopupsOnClickEvents()
        {
            try
            {
                // Popups are recognized only by exact Title text; each matching window is centered
                // on screen and given focus.
                foreach (Window window in Application.Current.Windows)
                {
                    if (window.Title.Equals("AboutWindow") || window.Title.Equals("ProgressBarWindow") || window.Title.Equals("AlertWindow") || window.Title.Equals("BackgroundWindow")
                                                           || window.Title.Equals("RemoveDeviceWindow") || window.Title.Equals("ConnectDeviceWindow") || window.Title.Equals("CheckUpdateStatusWindow")
                                                           || window.Title.Equals("CheckforUpdatesFailed") || window.Title.Equals("ConfigurationStatusWindow"))
                    {
                        window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                        window.Focus();
                    }
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("ShowPopupsOnClickEvents: " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Used to move popUpWindows when drag
        /// </summary>
        /// <param Window="popupWindow"></param>
        /// <param MouseButtonEventArgs="e"></param>
        public static void MovePopupWindow(Window popupWindow, MouseButtonEventArgs e)
        {
            // DragMove works only while the left button is down, so other buttons are ignored.
            if (e.ChangedButton == MouseButton.Left)
            {
                popupWindow.DragMove();
            }
        }

        /// <summary>
        /// Used to check whether the OS is Windows 10.
        /// </summary>
        /// <returns></returns>
        public static bool IsWindows10()
        {
            // Reads the Windows ProductName value from the registry; when the value is absent,
            // GetValue returns the null default and StartsWith throws, since this method has no
            // catch.
            String productName = (String)Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion", "ProductName", null);
            if (productName.StartsWith("Windows 10"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Used to check whether the OS is windows 7 or not.
        /// </summary>
        /// <returns></returns>
        public static bool IsWindows7()
        {
            //6.1 - Windows 7, 6.2 - Windows 8
            if ((Environment.OSVersion.Version.Major == 6) & (Environment.OSVersion.Version.Minor == 1))
            {
                // Both version parts are compared with the non-short-circuit &, so both are always
                // evaluated.
                return true;
            }
            return false;
        }

        /// <summary>
        /// Used to show the release notes.
        /// </summary>
        /// <param UpdateInfo="selectedDevice"></param>
        public void ShowReleaseNotes(UpdateInfo selectedDevice)
        {
            try
            {
                // Opens the notes file for a row in the single shared window, reusing the window
                // when one is already open.
                string releaseNotesPath = string.Empty;
                // The "-" marker from GetReleaseNotes or the details builder means no notes exist,
                // so nothing is shown.
                if (selectedDevice.ReleaseNotes == "-")
                {
                    return;
                }
                // Agent rows, recognized by HeadSetup in the product name, use the cached agent
                // path instead of the row's own path.
                if (selectedDevice.ProductName.Contains("HeadSetup"))
                {
                    releaseNotesPath = agentReleaseNotesPath;
                }
                else
                {
                    releaseNotesPath = selectedDevice.ReleaseNotesPath;
                }

                if (File.Exists(releaseNotesPath))
                {
                    // A new window is created and its Closing handler attached only when none is
                    // open; that handler clears the field, so a closed window is not reused.
                    if (releaseNoteWindow == null)
                    {
                        releaseNoteWindow = new ReleaseNotesWindow();
                        releaseNoteWindow.Closing += releaseNoteWindow_Closing;
                    }
                    // The product name is kept so that CloseReleaseNoteWindow can close this
                    // window when that device disconnects.
                    releaseNoteWindow.SelectedDeviceName = selectedDevice.ProductName;
                    // The file text is read with Encoding.Default and shown in the window's text
                    // block.
                    releaseNoteWindow.releaseNoteTextBlock.Text = File.ReadAllText(releaseNotesPath, System.Text.Encoding.Default);
                    releaseNoteWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    releaseNoteWindow.Show();
                    releaseNoteWindow.Focus();
                }
                else
                {
                    // A missing file produces a balloon message through this instance's
                    // MainWindowViewModel and a log line instead of a window.
                    mainWindowViewModel.ShowBallonPopUp(Properties.Resources.ReleaseNoteNotAvailable);
                    CommonService.LogMsg(Properties.Resources.ReleaseNoteNotAvailable);
                }
            }
            catch (Exception ex)
            {
                // Failures here go to the informational log rather than the error log.
                CommonService.LogMsg("CommonService ReleaseNotes Click: " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Used to set normal opacity
        /// </summary>
        public static void SetMainWindowNormalOpacity()
        {
            // Full opacity, which undoes SetMainWindowGrayOpacity.
            ViewModelBase.MainWindow.Opacity = 1;
        }

        /// <summary>
        /// Used to set gray opacity
        /// </summary>
        public static void SetMainWindowGrayOpacity()
        {
            // Dims the main window to 60 percent opacity while a popup is in front of it.
            ViewModelBase.MainWindow.Opacity = 0.6;
        }

        /// <summary>
        /// Used to make ReleaseNotes window variable as null
        /// </summary>
        /// <param sender="sender"></param>
        /// <param e="e"></param>
        private void releaseNoteWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Clearing the static field on close makes the next ShowReleaseNotes create a fresh
            // window.
            releaseNoteWindow = null;
        }

        /// <summary>
        /// Used to close Release notes window when device get
        /// disconnected.
        /// </summary>
        /// <param name="disConnectedDeviceName"></param>
        public static void CloseReleaseNoteWindow(string disconnectedDeviceName)
        {
            try
            {
                // Matches by substring: a window for "Headset Pro 2" also closes for "Headset
                // Pro", and an empty name closes it for any device. Closing fires
                // releaseNoteWindow_Closing, which resets the field.
                if (releaseNoteWindow != null && releaseNoteWindow.SelectedDeviceName.Contains(disconnectedDeviceName))
                {
                    releaseNoteWindow.Close();
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("CloseReleaseNoteWindow: " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Used to hide the postpone, check for updates and agent windows.
        /// </summary>
        public static void WindowClose()
        {
            try
            {
                // Hides, rather than closes, the postpone and check-for-updates windows and any
                // window whose title contains HeadSetup, so they stay in
                // Application.Current.Windows and can be shown again; errors are ignored without
                // logging.
                foreach (Window window in Application.Current.Windows)
                {
                    if (window.Title.Equals("PostponeUpdateWindow") || window.Title.Equals("CheckforUpdates") || window.Title.Contains("HeadSetup"))
                    {
                        if (window.Title.Equals("PostponeUpdateWindow"))
                        {
                            // Before the postpone window is hidden, its timer is started through
                            // the instance held by UpdatesViewModel.
                            UpdatesViewModel.postponeUpdateWindow.StartPostPoneTimer();
                        }
                        window.Hide();
                        window.ShowInTaskbar = false;
                    }
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Used to reset main window normal opacity.
        /// </summary>
        public static void ResetMainWindowOpacity()
        {
            try
            {
                // Dims the main window whenever any listed popup is open, and leaves opacity
                // unchanged when none is. This list includes CheckforUpdates,
                // MBConnectDeviceWindow and PostponeUpdateWindow, which ShowPopupsOnClickEvents
                // does not handle, and leaves out CheckforUpdatesFailed, which it does.
                foreach (Window window in Application.Current.Windows)
                {
                    if (window.Title.Equals("AboutWindow") || window.Title.Equals("ProgressBarWindow") || window.Title.Equals("AlertWindow")
                                                           || window.Title.Equals("CheckforUpdates") || window.Title.Equals("BackgroundWindow")
                                                           || window.Title.Equals("RemoveDeviceWindow") || window.Title.Equals("ConnectDeviceWindow")
                                                           || window.Title.Equals("MBConnectDeviceWindow") || window.Title.Equals("PostponeUpdateWindow")
                                                           || window.Title.Equals("CheckUpdateStatusWindow") || window.Title.Equals("ConfigurationStatusWindow"))
                    {
                        window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                        window.Focus();
                        SetMainWindowGrayOpacity();
                    }
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("ResetMainWindowOpacity: " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Used to close and reset the popupWindow and main window.
        /// </summary>
        /// <param popupWindow="popupWindow"></param>
        public static void PopupWindowClose(Window popupWindow)
        {
            try
            {
                // Closes the popup and restores full opacity at once. Restoring and activating the
                // main window and refocusing any remaining popups is queued at Background
                // priority, so it runs after the dispatcher finishes higher-priority work.
                popupWindow.Close();
                // The main window reference is captured before queuing, so the deferred action
                // uses this same window.
                Window mainWindow = ViewModelBase.MainWindow;
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                {
                    mainWindow.WindowState = WindowState.Normal;
                    mainWindow.Activate();
                    CommonService.ShowPopupsOnClickEvents();
                }));
                SetMainWindowNormalOpacity();
            }
            catch (Exception ex)
            {
                CommonService.LogError("PopupWindowClose: " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// This function is used to show the About window.
        /// </summary>
        public void ShowAboutWindow()
        {
            try
            {
                // The first call creates the window and leaves hooking Closing and showing it to a
                // dispatcher callback; BeginInvoke returns without waiting, so the two calls after
                // this block do not wait for the About window. When the window already exists,
                // PopUpWindow can block in ShowDialog, and those calls then wait until it closes.
                if (aboutWindow == null)
                {
                    aboutWindow = new AboutWindow();
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new Action(() =>
                    {
                        {
                            aboutWindow.Closing += aboutWindow_Closing;
                            CommonService.PopUpWindow(aboutWindow);
                        }
                    }));
                }
                else
                {
                    CommonService.PopUpWindow(aboutWindow);
                }
                // Then asks UpdateViewModel and OptionsMenuViewModel to show their postpone and
                // check-for-updates windows.
                ViewModelBase.UpdateViewModel.ShowPostPoneWindow();
                ViewModelBase.OptionsMenuViewModel.ShowCheckForUpdatesWindow();
            }
            catch (Exception ex)
            {
                CommonService.LogError("ShowAboutWindow: " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Used to make about window variable as null when about window is closed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void aboutWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Clearing the field makes the next ShowAboutWindow build a new window.
            aboutWindow = null;
        }

        /// <summary>
        /// This function is used to get the connected device info structures
        /// from the dll and adds them to the list.
        /// </summary>
        /// <returns></returns>
        public List<DeviceInfo> GetConnectedDevices()
        {
            // Returns null when there are no devices, when the application is exiting (the native
            // call is skipped and the count stays 0), or when any record has a null deviceId, so
            // callers have to handle null as well as a list.
            CommonService.LogMsg("GetConnectedDevices");
            List<DeviceInfo> connectedDevicesList = null;
            try
            {
                // Records lie back to back in native memory, each Marshal.SizeOf(DeviceInfo) bytes
                // long.
                int structSize = Marshal.SizeOf(typeof(DeviceInfo));
                int noOfDevices = 0;
                DeviceInfo deviceInfoDll;

                IntPtr lpObject = IntPtr.Zero;

                if (!MainWindowViewModel.IsApplicationExit)
                {
                    lpObject = IExposeDatatoUI(ref noOfDevices);
                }

                if (noOfDevices == 0)
                {
                    return null;
                }
                connectedDevicesList = new List<DeviceInfo>();
                for (int i = 0; i < noOfDevices; i++)
                {

                    // Record i starts at lpObject plus structSize times i; with a 200-byte struct,
                    // for example, the third record (i = 2) starts 400 bytes in. PtrToStructure
                    // copies it into a managed DeviceInfo.
                    deviceInfoDll = (DeviceInfo)Marshal.PtrToStructure(new IntPtr(lpObject.ToInt64() + structSize * i), typeof(DeviceInfo));
                    // A single record with a null id discards every device read so far.
                    if (deviceInfoDll.deviceId == null)
                    {
                        return null;
                    }
                    connectedDevicesList.Add(deviceInfoDll);
                    // Logs through the native IUILog directly rather than LogMsg, so this call is
                    // not gated by IsApplicationExit; if it throws, the catch below returns the
                    // devices added so far.
                    CommonService.IUILog("DeviceInfo :  DeviceId " + deviceInfoDll.deviceId + " DeviceName " + deviceInfoDll.deviceName + " CurrentVersion " + deviceInfoDll.firmwareVersion +
                        " NewVersion " + deviceInfoDll.deviceNewFwVersion + " ReleaseNotesPath " + deviceInfoDll.releaseNotesPath + " UpdateAvailable " + deviceInfoDll.updateAvailable.ToString() + " iIsUsb " + deviceInfoDll.iIsUsb.ToString());
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("Get ConnectedDevices: " + ex.Message + ex.StackTrace);
            }
            return connectedDevicesList;
        }

        /// <summary>
        /// Used to get the configuration from string to JObject.
        /// </summary>
        /// <returns></returns>
        public JObject GetConfigObject()
        {
            // Returns the parsed user preference JSON, or null when the file is missing or cannot
            // be read or parsed.
            JObject configObject = null;
            try
            {
                string configFilePath = Path.Combine(localAppDataFolderPath,"PELLABEX","PELLABEX Connect","Config","UserPreference.config");

                if (File.Exists(configFilePath))
                {
                    // The reader is closed before parsing, so the file handle is released as soon
                    // as the text has been read.
                    StreamReader sr = new StreamReader(configFilePath);
                    string jsonString = sr.ReadToEnd();
                    sr.Close();

                    // Parse String to JObject object
                    configObject = JObject.Parse(jsonString);
                }
                else
                {
                    // A missing file is only logged; no default file is created here.
                    CommonService.LogError("User Preferance file is not present");
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("GetConfigObject: " + ex.Message + ex.StackTrace);
                // On a read or parse failure, a preference file set to English is requested from
                // MainWindowViewModel, but this call still returns null.
                ViewModelBase.MainWindowViewModel.CreateUserPreferenceLanguageConfig("English");
            }
            return configObject;
        }

        /// <summary>
        /// Used to get the selected language from the config file.
        /// </summary>
        /// <returns></returns>
        public string GetSelectedLanguageFromConfigFile()
        {
            // Creates a separate CommonService, which also constructs another MainWindowViewModel
            // through the field initializer, to call GetConfigObject.
            CommonService commonService = new CommonService();
            // English is returned when the config is missing or unparsable, or when its first
            // value is empty.
            string selectedLanguage = "English";
            try
            {
                JObject json = commonService.GetConfigObject();
                // The value of the first JSON property is taken as the language name; an object
                // with no properties makes First null and throws, which is caught and leaves
                // English.
                if (json != null && json.First.Last.ToString() != string.Empty)
                {
                    selectedLanguage = json.First.Last.ToString();
                    CommonService.LogMsg("Language in Local app data is : " + selectedLanguage);
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("GetSelectedLanguageFromConfigFile: " + ex.Message + ex.StackTrace);
            }
            return selectedLanguage;
        }

        /// <summary>
        /// Used to display the default window
        /// </summary>
        public static void DisplayMainWindow()
        {
            try
            {
                // Does nothing when ViewModelBase has no main window yet.
                Window mainWindow = ViewModelBase.MainWindow;
                if (mainWindow != null)
                {
                    mainWindow.Show();
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("DisplayMainWindow: " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Used to bring the main window to the foreground on the agent's request
        /// </summary>
        public static void BringWindowForeground()
        {
            try
            {
                // Hands the work to MainWindowViewModel.ShowAllOpenedWindows.
                ViewModelBase.MainWindowViewModel.ShowAllOpenedWindows();
            }
            catch (Exception ex)
            {
                CommonService.LogError("BringWindowForeground: " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Used to show the busy light state reported by the agent in the tray and options menus
        /// </summary>
        /// <param name="busylightState">the busy light state</param>
        public static void UpdateBusylightState(BusylightState busylightState)
        {
            try
            {
                // Wraps the state in a one-item configuration list for the tray menu. The feature
                // name is the enum member name, and FeatureValue is the state's member name, or
                // its number when the value is not a defined member.
                List<Configuration> configSettings = new List<Configuration>() { new Configuration() { FeatureName = SP_FeatureName.Busy_Light_Integration_Level_HSUP.ToString(), FeatureValue = busylightState.ToString() } };
                ViewModelBase.MainWindowViewModel.UpdateTrayIconBusyLightValue(configSettings);
            }
            catch (Exception ex)
            {
                CommonService.LogError("UpdateBusylightState: " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Used to show the advanced busy light state reported by the agent in the tray and options menus
        /// </summary>
        /// <param name="advancedBusylightState">the advanced busy light state</param>
        public static void UpdateAdvancedBusylightState(IntPtr advancedBusylightState)
        {
            try
            {
                // The IntPtr carries the state as a number, not an address: it is cast to int and
                // then to AdvancedBusylightState, whose member name becomes FeatureValue. In a
                // 64-bit process, a value outside the int range makes the cast throw
                // OverflowException, which is caught.
                List<Configuration> configSettings = new List<Configuration>() { new Configuration() { FeatureName = SP_FeatureName.LED_Color_ABL.ToString(), FeatureValue = ((AdvancedBusylightState)(int)advancedBusylightState).ToString() } };
                ViewModelBase.MainWindowViewModel.UpdateTrayIconAdvancedBusyLightValue(configSettings);
            }
            catch (Exception ex)
            {
                CommonService.LogError("UpdateAdvancedBusylightState: " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Used to get the release notes
        /// </summary>
        /// <param releaseNotesPath="releaseNotesPath"></param>
        /// <returns></returns>
        public static string GetReleaseNotes(string releaseNotesPath)
        {
            // Returns the localized release notes label when the file exists and "-" otherwise;
            // the result is button text rather than the notes themselves, and "-" is the marker
            // ShowReleaseNotes checks for.
            if (!String.IsNullOrWhiteSpace(releaseNotesPath) && File.Exists(releaseNotesPath))
            {
                return Properties.Resources.ReleaseNotesText;
            }
            return "-";
        }

        /// <summary>
        /// Used to get if device id equals to baseDeviceId or currentDeviceId
        /// for gettting all Paired Devices
        /// </summary>
        /// <param name="baseDeviceId"></param>
        /// <param name="deviceId"></param>
        /// <param name="connectedDevices"></param>
        /// <returns></returns>
        public static List<string> GetPairedDevices(string baseDeviceId, string deviceId, List<DeviceInfo> connectedDevices)
        {
            List<string> pairedDevices = new List<string>();
            try
            {
                // Recovery devices are left out; a null list makes Where throw, and the empty list
                // is returned.
                connectedDevices = connectedDevices.Where(x => x.isRecoveryDevice == false).ToList();
                foreach (DeviceInfo device in connectedDevices)
                {
                    // Adds the device that is this one's base, and separately each device whose
                    // base is this one, so a device meeting both tests is listed twice. The
                    // deviceId argument is compared as passed, which in the list builders is the
                    // id cut to 19 characters, against the records' uncut ids.
                    if (device.deviceId == baseDeviceId)
                    {
                        // Entries use the display name plus the decoded Bluetooth name in
                        // parentheses when one exists.
                        pairedDevices.Add(!string.IsNullOrEmpty(device.BtName) ? device.displayName + " (" + CommonService.ConvertHexToString(device.BtName, Encoding.UTF8)
                                                                               + ")" : device.displayName);
                    }
                    if (device.baseDeviceId == deviceId)
                    {
                        pairedDevices.Add(!string.IsNullOrEmpty(device.BtName) ? device.displayName + " (" + CommonService.ConvertHexToString(device.BtName, Encoding.UTF8)
                                                                               + ")" : device.displayName);
                    }
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("GetPairedDevices: " + ex.Message + ex.StackTrace);
            }
            return pairedDevices;
        }

        /// <summary>
        /// Used to display warning popUp to remove the device.
        /// </summary>
        /// <param message="message"></param>
        public static void DisplayWarningWindow(string message)
        {
            try
            {
                // A new RemoveDeviceWindow is not visible yet, so PopUpWindow opens it modally
                // over the main window.
                RemoveDeviceWindow removeDeviceWindow = new RemoveDeviceWindow(message);
                CommonService.PopUpWindow(removeDeviceWindow);
            }
            catch (Exception ex)
            {
                CommonService.LogError("DisplayWarningWindow: " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Used to get value from resource file with respective of current language.
        /// </summary>
        /// <param resourceKey="resourceKey"></param>
        /// <returns></returns>
        public static String GetResourceValue(string resourceKey)
        {
            string resourceValue = String.Empty;
            try
            {
                // An unknown language code makes the CultureInfo constructor throw and the result
                // stays empty; a key missing from the resources makes GetString return null.
                String languageCode = ViewModelBase.OptionsMenuViewModel.GetLanguageCode();
                resourceValue = Properties.Resources.ResourceManager.GetString(resourceKey, new CultureInfo(languageCode));
            }
            catch (Exception ex)
            {
                CommonService.LogError("GetResourceValue: " + ex.Message + ex.StackTrace);
            }
            return resourceValue;
        }

        /// <summary>
        /// Used to decide ProductNameimage path for corresponding device.
        /// </summary>
        /// <param name="ProductName"></param>
        /// <param name="deviceImagePath"></param>
        /// <returns></returns>
        public static BitmapImage DecideImagePath(string ProductName, string deviceImagePath)
        {
            // Uses the device's own image when that file exists; otherwise the fallback depends on
            // the product name, with the generic image for devices and the AldeZa_S image for the
            // agent, whose name contains HeadSetup. A null product name throws, and null is
            // returned.
            BitmapImage productImage = null;
            try
            {
                // If connected device is not the agent.
                if (!ProductName.Contains("HeadSetup"))
                {
                    productImage = (File.Exists(deviceImagePath)) ? new BitmapImage(new Uri(deviceImagePath)) : new BitmapImage(new Uri(GenericDeviceImagePath));

                }
                else
                {
                    productImage = (File.Exists(deviceImagePath)) ? new BitmapImage(new Uri(deviceImagePath)) : new BitmapImage(new Uri(defaultDeviceImagePath));
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("DecideImagePath: " + ex.Message + ex.StackTrace);
            }
            return productImage;
        }
    }
}
