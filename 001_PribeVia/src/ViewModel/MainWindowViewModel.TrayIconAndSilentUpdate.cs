/*
 * Drives the tray icon, tray menu state and the first steps of a silent firmware update for the
 * main window view model. Agent callbacks pass raw IntPtr values into ChangeIconState and
 * SetMC_ClientAckStatus; ChangeIconState turns a state number into a PNG icon plus tooltip through
 * UpdateNotifyIcon and GetIconFromPng, which together track and free native icon handles.
 * Busy-light menu checks are worked out from configuration entries and mirrored to
 * OptionsMenuViewModel. SilentUpdateStart sets UpdateViewModel.IsSilentUpdate, moves to the
 * Updates tab and prepares the affected devices; the SilentCloud callbacks then report progress,
 * and the failure and completion paths clear that flag again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows;
using Newtonsoft.Json;
using System.Windows.Forms;
using Microsoft.Win32;
using HeadSetupProUI.Constants;
using HeadSetupProUI.Model;
using HeadSetupProUI.View;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Text;
using HeadSetupProUI.Properties;
using HeadSetupProUI.ViewModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using Microsoft.Win32.SafeHandles;
using System.IO;
using System.Runtime.InteropServices.ComTypes;
using HeadSetupProUI.PopupWindows;
using System.Resources;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace HeadSetupProUI.ViewModel
{
    public partial class MainWindowViewModel : ViewModelBase
    {
        /// <summary>
        /// Base folder for the per-product images shown on the Updates tab; SilentUpdateStart
        /// builds image paths beneath it.
        /// </summary>
        static string commonAppDataFolderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
        /// <summary>
        /// Directory of the running assembly; the Logos subfolder under it supplies the tray PNGs
        /// and the new-version badge.
        /// </summary>
        static string localFolderPath = Directory.GetParent(Assembly.GetExecutingAssembly().Location).ToString();
        static string localAppDataFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        /// <summary>
        /// While set, GetSoftphoneNameForRedial skips its native query, so no redial balloon can
        /// appear.
        /// </summary>
        public static bool IsApplicationExit = false;
        public static bool IsRefreshUIcalled = false;
        public static bool HeartBeatEventRecieved = false;
        public static bool IsLanguageChangeClicked = false;
        public static bool isMuted1 = false;
        private static DeviceRecoveryWindow recoveryDeviceWindow = null;
        public static DeviceRecoveryMessageWindow deviceRecoveryMessageWindow = null;
        public static ModiRecoveryMessageWindow modiRecoveryMessageWindow = null;
        private static int initializationFailedCount = 0;

        public static HSUNotificationWindow hSUNotificationWindow = null;
        /// <summary>
        /// Native handle of the icon now on the tray. UpdateNotifyIcon keeps it so the handle can
        /// be freed once a newer icon replaces it.
        /// </summary>
        private static IntPtr pngIconHandle = IntPtr.Zero;

        /// <summary>
        /// Frees an HICON; it is needed because an Icon made with Icon.FromHandle does not own its
        /// handle and will not free it.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool DestroyIcon(IntPtr hIcon);

        /// <summary>
        /// Brings the main window back and then reopens the update-related popups. Show and the
        /// Topmost true-then-false toggle run at once, raising the window above others without
        /// leaving it always on top. The queued action runs later at Background priority, so the
        /// restore, the Activate call and the popups come after the window is already visible.
        /// </summary>
        public void ShowAllOpenedWindows()
        {
            System.Windows.Window window = MainWindow;
            if (window != null)
            {
                _ = System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                      new Action(() => {
                          window.WindowState = WindowState.Normal;
                          window.Activate();
                          CommonService.ShowPopupsOnClickEvents();
                      }));
               
                window.Show();
                window.Topmost = true;
                window.Topmost = false;
                window.ShowInTaskbar = true;

            }
            // These run even when MainWindow is null, so the update popups can appear without the
            // main window.
            OptionsMenuViewModel.ShowCheckForUpdatesWindow();
            UpdateViewModel.ShowPostPoneWindow();
            UpdateViewModel.ShowUpdatesTab();

        }

        /// <summary>
        /// Applies a new UI language and refreshes everything that shows text. A null or empty name
        /// falls back to English. The flag is raised before the preference is saved and the tray is
        /// rebuilt, so code run in those steps can tell that the refresh comes from a language
        /// change. Any exception is logged and not rethrown, so a failed step leaves the later
        /// steps undone.
        /// </summary>
        public void SetLocalization(string languageName)
        {
            try
            {
                CommonService.LogMsg("SetLocalization : User Changed language to " + languageName);
                if (string.IsNullOrEmpty(languageName))
                {
                    languageName = "English";
                }

                IsLanguageChangeClicked = true;
                CreateUserPreferenceLanguageConfig(languageName);
                SetTray();
                OptionsMenuViewModel.UpdateLanguages(languageName);
                CheckConnectedDevices();

            }
            catch (Exception es)
            {
                CommonService.LogError("SetLocalization : " + es.Message + es.StackTrace);
            }
        }

        /// <summary>
        /// Closes every open window whose title contains the remove-device marker. A non-empty
        /// SelectedDeviceId marks the in-call alert; it is cleared after closing so the next popup
        /// does not carry the old id. Any other match is the dongle-on-MODI alert. The main window
        /// opacity is restored once for each window closed.
        /// </summary>
        public void CloseRemoveDevicePopup()
        {
            try
            {
                foreach (System.Windows.Window window in System.Windows.Application.Current.Windows)
                { 
                    if (window.Title.Contains("RemoveDeviceWindow"))
                    {
                        if(!string.IsNullOrWhiteSpace(RemoveDeviceWindow.SelectedDeviceId))
                        {
                            CommonService.LogMsg("Closing Alert Popup showed for Device In Call");
                            window.Close();
                           RemoveDeviceWindow.SelectedDeviceId= string.Empty;
                        }
                        else
                        {
                            CommonService.LogMsg("Closing Alert Popup showed for Dongle device connected to MODI");
                            window.Close();
                        }
                        CommonService.SetMainWindowNormalOpacity();
                        CommonService.ResetMainWindowOpacity();
                    }

                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("CloseRemoveDevicePopup: " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Asks the native side for the softphone that started a redial and shows a balloon naming
        /// it. The buffer is passed to IExposeRedialDatatoUI with room for 4096 characters; if the
        /// application is exiting, or the text that comes back is blank or whitespace, no balloon
        /// is shown.
        /// </summary>
        public void GetSoftphoneNameForRedial()
        {
            StringBuilder spName = new StringBuilder(4096);

            try
            {
                if (!(IsApplicationExit))
                {

                    IExposeRedialDatatoUI(spName);
                }
                if (!String.IsNullOrWhiteSpace(spName.ToString()))
                {
                    DisplayBallonPopup("Redial initiated from " + spName);
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("GetSoftphoneName: " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Maps the numeric state from the agent to a tray icon and tooltip, and records it in
        /// SelectedIconState. A number with no matching case falls to default and leaves the icon
        /// and SelectedIconState as they were.
        /// </summary>
        public void ChangeIconState(IntPtr iconStateNumber)
        {
            try
            {
                int iconNum = (int)iconStateNumber;
                AgentEventMap.IconState iconState = (AgentEventMap.IconState)iconNum;
                CommonService.LogMsg("IconState Number: " + iconNum + " IconState Name: " + iconState);
                switch (iconState)
                {
                    case AgentEventMap.IconState.HSIdle:
                        UpdateNotifyIcon("HSIdle.png", Resources.HSIdle);
                        SelectedIconState = AgentEventMap.IconState.HSIdle;
                        break;
                    case AgentEventMap.IconState.HSInUse:
                        UpdateNotifyIcon("HSInUse.png", Resources.HSInUse);
                        SelectedIconState = AgentEventMap.IconState.HSInUse;
                        break;
                    // Call on hold is shown exactly as in use: same image, same tooltip, and
                    // SelectedIconState becomes HSInUse rather than HSCallOnHold.
                    case AgentEventMap.IconState.HSCallOnHold:
                        UpdateNotifyIcon("HSInUse.png", Resources.HSInUse);
                        SelectedIconState = AgentEventMap.IconState.HSInUse;
                        break;
                    // Muted reuses the in-use image; only the tooltip and the stored state tell it
                    // apart.
                    case AgentEventMap.IconState.HSMuted:
                        UpdateNotifyIcon("HSInUse.png", Resources.HSMuted);
                        SelectedIconState = AgentEventMap.IconState.HSMuted;
                        break;
                    case AgentEventMap.IconState.HSNotConnected:
                        UpdateNotifyIcon("HSNotConnected.png", Resources.HSNotConnected);
                        SelectedIconState = AgentEventMap.IconState.HSNotConnected;
                        break;
                    case AgentEventMap.IconState.NoLoggedSP:
                        UpdateNotifyIcon("NoLoggedSP.png", Resources.HSNoLoggedSP);
                        SelectedIconState = AgentEventMap.IconState.NoLoggedSP;
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("ChangeIconState: " + ex.Message + ex.StackTrace);
            }
        }

        

        /// <summary>
        /// Replaces the tray icon and sets the tooltip to the product label, " - ", and the given
        /// message. The old handle is saved before the swap and destroyed only after ni.Icon holds
        /// the new icon, so the tray never points at a freed handle. If GetIconFromPng returns
        /// null, the stored handle becomes zero and the previous icon is still destroyed. When ni
        /// is null nothing changes.
        /// </summary>
        public void UpdateNotifyIcon(string iconName, string toolTipMsg)
        {
            try
            {
                if (ni != null)
                {
                    IntPtr previousIconHandle = pngIconHandle;
                    ni.Icon = GetIconFromPng(iconName);
                    pngIconHandle = ni.Icon != null ? ni.Icon.Handle : IntPtr.Zero;
                    if (previousIconHandle != IntPtr.Zero)
                    {
                        DestroyIcon(previousIconHandle);
                    }
                    var commonService = new CommonService();
                    ni.Text = Resources.PELLABEX_Connect + " - "
                         + toolTipMsg;
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("UpdateNotifyIcon: " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Shows or hides the tray busy-light menu item and mirrors the same visibility into the
        /// options menu.
        /// </summary>
        public void ChangeBusyLightVisibility(bool isVisible)
        {
            try
            {
                busyLight.Visible = isVisible;
                OptionsMenuViewModel.EnableBusyLight(isVisible);
            }
            catch (Exception ex)
            {
                CommonService.LogError("EnableBusyLight: " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Same as ChangeBusyLightVisibility, for the advanced busy-light tray item and its
        /// options-menu counterpart.
        /// </summary>
        public void ChangeAdvancedBusyLightVisibility(bool isVisible)
        {
            try
            {
                advancedBusyLight.Visible = isVisible;
                OptionsMenuViewModel.EnableAdvancedBusyLight(isVisible);
            }
            catch (Exception ex)
            {
                CommonService.LogError("EnableBusyLight: " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Checks the tray busy-light entries that match the configured level. The
        /// Busy_Light_Integration_Level_HSUP entry's value is a resource key; a missing entry or a
        /// null list yields an empty key. The options menu is updated in every case, even when the
        /// tray menu is left alone.
        /// </summary>
        public void UpdateTrayIconBusyLightValue(List<Configuration> configSettings)
        {
            try
            {
                string busyLightResourceValue = string.Empty;
                Configuration busyLight = configSettings != null ? configSettings.Where(x => x.FeatureName == Model.SP_FeatureName.Busy_Light_Integration_Level_HSUP.ToString()).FirstOrDefault() : null;
                if (busyLight != null)
                {
                    busyLightResourceValue = busyLight.FeatureValue;
                }
                // When the resolved text is "NA", the tray checks are left unchanged.
                string busyLightText = CommonService.GetResourceValue(busyLightResourceValue);
                if (MainWindowViewModel.busyLight != null & busyLightText != "NA")
                {
                    // An item is checked when its text appears anywhere in the resolved text, not
                    // only on an exact match. For example, resolved text "Alpha Beta" checks items
                    // named "Beta" and "Alpha Beta" alike. Sub-items are matched before their
                    // parent, and the parent is then matched on its own text.
                    foreach (ToolStripMenuItem mainMenuItem in MainWindowViewModel.busyLight.DropDownItems)
                    {
                        if (mainMenuItem.DropDownItems != null && mainMenuItem.DropDownItems.Count > 0)
                        {
                            foreach (ToolStripMenuItem subMenuItem in mainMenuItem.DropDownItems)
                            {
                                subMenuItem.Checked = busyLightText.Contains(subMenuItem.Text);
                            }
                        }
                        mainMenuItem.Checked = busyLightText.Contains(mainMenuItem.Text);

                    }
                }
                OptionsMenuViewModel.UpdateOptionMenuBusyLightValue(configSettings);

            }
            catch (Exception ex)
            {
                CommonService.LogError("UpdateBusyLightValue: " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Checks the advanced busy-light tray entries that match the configured LED colour. Unlike
        /// the busy-light method, the options menu is updated only when the tray menu is found and
        /// the resolved text is usable.
        /// </summary>
        public void UpdateTrayIconAdvancedBusyLightValue(List<Configuration> configSettings)
        {
            try
            {
                string ablResourceValue = string.Empty;
                Configuration advancedBusyLight = configSettings != null ? configSettings.Where(x => x.FeatureName == Model.SP_FeatureName.LED_Color_ABL.ToString()).FirstOrDefault() : null;
                if (advancedBusyLight != null)
                {
                    ablResourceValue = advancedBusyLight.FeatureValue ?? string.Empty;
                }

                // Manual custom values carry a trailing "_suffix" that is cut off before lookup.
                // For example, "Red_Manual_Custom_ABL_3" splits with last part "3", length 1 plus
                // 1 for the underscore, so two characters go and "Red_Manual_Custom_ABL" is left.
                string filteredFeatureValue = ablResourceValue.Contains("_Manual_Custom_ABL_")
                                  ? ablResourceValue.Substring(0, ablResourceValue.Length - (ablResourceValue.Split('_').Last().Length + 1))
                                  : ablResourceValue;

                // An empty key is turned into "NA", so a missing setting resolves as "NA" and the
                // tray menu is skipped.
                string ablText = CommonService.GetResourceValue(string.IsNullOrEmpty(filteredFeatureValue) ? "NA" : filteredFeatureValue);

                if (MainWindowViewModel.advancedBusyLight != null && ablText != null && ablText != "NA")
                {
                    // Records whether any sub-item of the current parent matched. A parent is then
                    // checked because of its children rather than its own text, and the flag is
                    // reset so the next parent starts clear.
                    bool isSelected = false;
                    
                    foreach (ToolStripMenuItem mainMenuItem in MainWindowViewModel.advancedBusyLight.DropDownItems)
                    {
                     
                        if (mainMenuItem.DropDownItems != null && mainMenuItem.DropDownItems.Count > 0)
                        {
                            foreach (ToolStripMenuItem subMenuItem in mainMenuItem.DropDownItems)
                            {
                                subMenuItem.Checked = ablText.Contains(subMenuItem.Text);
                                if(!isSelected)
                                {
                                    isSelected =  ablText.Contains(subMenuItem.Text);
                                }
                               
                            }
                        }

                        // When no child matched, the parent falls back to a substring match on its
                        // own text, as in the busy-light method.
                        if(isSelected)
                        {
                            mainMenuItem.Checked = isSelected;
                            isSelected = !isSelected;
                        }
                        else
                        {
                            mainMenuItem.Checked = ablText.Contains(mainMenuItem.Text);
                        }

                    }
                    OptionsMenuViewModel.UpdateOptionMenuAdvancedBusyLightValue(configSettings);
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("UpdateTrayIconAdvancedBusyLightValue: " + ex.Message + ex.StackTrace);
            }
        }


        /// <summary>
        /// Loads a PNG from the Logos folder and turns it into an Icon. GetHicon creates a separate
        /// native icon, so disposing the bitmap leaves the handle valid; that handle belongs to the
        /// caller, and UpdateNotifyIcon frees it with DestroyIcon. On any failure, such as a
        /// missing file, the error is logged and null is returned.
        /// </summary>
        public Icon GetIconFromPng(string iconName)
        {
            Icon icon = null;
            try
            {
                using (Bitmap bitmap = new Bitmap(localFolderPath + "\\Logos\\" + iconName))
                {
                    IntPtr ptrToNativeHandle = bitmap.GetHicon();
                    icon = System.Drawing.Icon.FromHandle(ptrToNativeHandle);
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("GetIconFromPng: " + ex.Message + ex.StackTrace);
            }

            return icon;
        }

        public void ConvertResourceValues()
        {
            string sourceFile = "D:\\Git\\Dev WebToolAgent\\Localization - Copy\\WebToolAgent\\Source\\WebToolAgent\\HeadSetupProUI\\Properties\\Resources.resx";
            string destfile = "D:\\Git\\Dev WebToolAgent\\Localization - Copy\\WebToolAgent\\Source\\WebToolAgent\\HeadSetupProUI\\Properties\\Resources.da-DK.resx";
            using (ResXResourceReader resxReader = new ResXResourceReader(sourceFile))
            using (ResXResourceWriter resXResourceWriter = new ResXResourceWriter(destfile))
            {
                // Every key is copied across with its value wrapped in "#" on both sides, so
                // "Close" is written as "#Close#".
                foreach (DictionaryEntry entry in resxReader)
                {
                    resXResourceWriter.AddResource(entry.Key.ToString(), "#" + entry.Value.ToString() + "#");
                }
                resXResourceWriter.Close();
            }

        }

        /// <summary>
        /// Prepares the Updates tab for a silent update sent by the agent. The silent flag, popup
        /// closing, tab switch and control disabling always happen first. Device preparation is
        /// done only when devices are connected and the payload has at least one entry. Only the
        /// first payload value is parsed, and only its first DeviceID and NewVersion are used. When
        /// no connected device matches that id, the method ends by showing the
        /// SilentUpdate_Progress warning instead.
        /// </summary>
        public void SilentUpdateStart(List<PayloadDetails> payloadDetails)
        {
            CommonService.LogMsg("Payload silentupdate: " + JsonConvert.SerializeObject(payloadDetails));
            UpdateViewModel.IsSilentUpdate = true;
            UpdateViewModel.ClosePopupWindowDuringUpdate();
            MainWindow.SwitchToOtherTab(Constants.TabItems.TabSelectionEnum.UpdatesTab);
            UpdateViewModel.DisableOtherControlDuringUpdate();
            List<SilentUpdateDetails> silentUpdateDetails = null;
            if (connectedDevices != null && connectedDevices.Count > 0)
            {
                // Any() is true for any non-empty list, even when its values are null; the blank
                // check below catches that case.
                if (payloadDetails != null && payloadDetails.Select(y => y.Value).Any())
                {
                    try
                    {
                        string jsonPayload = payloadDetails.Select(x => x.Value).FirstOrDefault();
                        if (!string.IsNullOrWhiteSpace(jsonPayload))
                            silentUpdateDetails = JsonConvert.DeserializeObject<List<SilentUpdateDetails>>(jsonPayload);
                    }
                    catch (Exception ex)
                    {
                        CommonService.LogError("Error while Deserializing genericEvent received as JSON string : " + ex.Message + ex.StackTrace);
                        GenericEventMapper genericEvent = new GenericEventMapper();
                        genericEvent.EventType = "default_generic_event";
                        genericEvent.EventSubType = "default_generic_event";
                    }

                  CommonService commonService = new CommonService();
                  List<UpdateInfo> connectedUpdateDevices = commonService.ConvertDeviceInfoListToUpdateInfoList(connectedDevices);
                    string deviceID = silentUpdateDetails?.Select(x => x.DeviceID).FirstOrDefault();
                    string newVersion = silentUpdateDetails?.Select(x => x.NewVersion).FirstOrDefault();

                    // The deviceID null check makes a missing id match nothing, instead of
                    // matching a device whose DeviceId is null.
                    UpdatesViewModel.currentDevice = connectedUpdateDevices.Where(x => deviceID != null && x.DeviceId == deviceID).FirstOrDefault();
                    if (UpdatesViewModel.currentDevice != null)
                    {
                        // The progress bar is switched on here only for devices that are neither
                        // SbcBase nor serial_usb_com_port; the serial branch below turns it on
                        // itself for the MasterHSPaired@ device.
                        if (UpdatesViewModel.currentDevice.IfwAdapter != (int)Model.DevicePath.SbcBase && UpdatesViewModel.currentDevice.IfwAdapter != (int)Model.DevicePath.serial_usb_com_port)
                        {
                            UpdatesViewModel.currentDevice.CloudUpdateProgressBarVisibilty = Visibility.Visible;
                        }
                        UpdatesViewModel.currentDevice.CloudUpdateCurrentVersionVisibilty = Visibility.Collapsed;
                        UpdatesViewModel.currentDevice.NewVersion = newVersion;
                        UpdatesViewModel.currentDevice.NewVersionImage = new BitmapImage(new Uri(localFolderPath + "\\Logos\\NewVersionImage.png", UriKind.RelativeOrAbsolute));

                        BrushConverter brushConverter = new BrushConverter();
                        UpdatesViewModel.currentDevice.NewVersionColor = (System.Windows.Media.Brush)brushConverter.ConvertFrom("#000000");

                        // The current device is an SbcBase base (its path has no "Paired@"), so
                        // the paired headset on that base is found and given the same target
                        // version. The image, index and firmware label are set, but no progress
                        // bar.
                        if (UpdatesViewModel.currentDevice.IfwAdapter == (int)Model.DevicePath.SbcBase && !UpdatesViewModel.currentDevice.DevicePath.Contains("Paired@"))
                        {

                            UpdatesViewModel.dectHeadSetDevice = connectedUpdateDevices.Where(x => x.IfwAdapter == (int)Model.DevicePath.SbcBase && x.DevicePath.Contains("Paired@")).FirstOrDefault();
                            if (UpdatesViewModel.dectHeadSetDevice != null)
                            {
                                // The image name is the product name cut at the first "(",
                                // trimmed, with spaces turned into underscores. For example,
                                // "Alpha Beta (2)" becomes "Alpha_Beta.png"; the default image is
                                // used when no such file exists.
                                string productName = UpdatesViewModel.dectHeadSetDevice.ProductName.Split('(').FirstOrDefault().TrimEnd().Replace(' ', '_');
                                string productImagePath = commonAppDataFolderPath + "\\PELLABEX" + "\\PELLABEX Connect" + "\\Images\\UpdatesImages\\" + productName + ".png";
                                UpdatesViewModel.dectHeadSetDevice.ProductImage = File.Exists(productImagePath) ? new BitmapImage(new Uri(productImagePath)) : new BitmapImage(new Uri(defaultDeviceImagePath));
                                // FindIndex gives -1 if the device is not in the converted list.
                                UpdatesViewModel.dectHeadSetDevice.DeviceIndex = connectedUpdateDevices.FindIndex(x => x.DeviceId == UpdatesViewModel.dectHeadSetDevice.DeviceId);
                                UpdatesViewModel.dectHeadSetDevice.UpdateFileName = Resources.SelectFirmware;
                                UpdatesViewModel.dectHeadSetDevice.NewVersion = newVersion;
                                UpdatesViewModel.dectHeadSetDevice.NewVersionColor = (System.Windows.Media.Brush)brushConverter.ConvertFrom("#000000");
                            }
                        }

                        // The current device is the MODI headset (its path contains
                        // "MasterHSPaired@"). The headset is added to the MODI silent-update list
                        // first, then the serial base without that marker, which is shown as
                        // waiting with the same target version.
                        if (UpdatesViewModel.currentDevice.IfwAdapter == (int)Model.DevicePath.serial_usb_com_port && UpdatesViewModel.currentDevice.DevicePath.Contains("MasterHSPaired@"))
                        {

                            UpdateViewModel.AddModiSilentUpdateDevices(UpdatesViewModel.currentDevice);
                            UpdatesViewModel.currentDevice.CloudUpdateProgressBarVisibilty = Visibility.Visible;
                            UpdatesViewModel.modiBaseDevice = connectedUpdateDevices.Where(x => x.IfwAdapter == (int)Model.DevicePath.serial_usb_com_port && !x.DevicePath.Contains("MasterHSPaired@")).FirstOrDefault();
                            if (UpdatesViewModel.modiBaseDevice != null)
                            {
                                UpdatesViewModel.modiBaseDevice.CloudUpdateCurrentVersionVisibilty = Visibility.Collapsed;
                                UpdatesViewModel.modiBaseDevice.NewVersion = newVersion;
                                UpdatesViewModel.modiBaseDevice.NewVersionImage = new BitmapImage(new Uri(localFolderPath + "\\Logos\\NewVersionImage.png", UriKind.RelativeOrAbsolute));
                                UpdatesViewModel.modiBaseDevice.CloudUpdateProgressBarVisibilty = Visibility.Visible;
                                UpdatesViewModel.modiBaseDevice.UpdateStatus = Resources.WaitingText;
                                UpdatesViewModel.modiBaseDevice.NewVersionColor = (System.Windows.Media.Brush)brushConverter.ConvertFrom("#000000");
                                string productName = UpdatesViewModel.modiBaseDevice.ProductName.Split('(').FirstOrDefault().TrimEnd().Replace(' ', '_');
                                string productImagePath = commonAppDataFolderPath + "\\PELLABEX" + "\\PELLABEX Connect" + "\\Images\\UpdatesImages\\" + productName + ".png";
                                UpdatesViewModel.modiBaseDevice.ProductImage = File.Exists(productImagePath) ? new BitmapImage(new Uri(productImagePath)) : new BitmapImage(new Uri(defaultDeviceImagePath));
                                UpdatesViewModel.modiBaseDevice.DeviceIndex = connectedUpdateDevices.FindIndex(x => x.DeviceId == UpdatesViewModel.modiBaseDevice.DeviceId);
                                UpdatesViewModel.modiBaseDevice.UpdateFileName = Resources.SelectFirmware;
                                UpdatesViewModel.modiBaseDevice.CloudUpdateProgressBarVisibilty = Visibility.Visible;
                            }
                            if (UpdatesViewModel.modiBaseDevice != null)
                            {
                                UpdateViewModel.AddModiSilentUpdateDevices(UpdatesViewModel.modiBaseDevice);
                            }
                        }

                        // The current device is the MODI base. Its headset is marked as completed
                        // at 100% only when an entry in updateSuccessfulList has the same
                        // BaseDeviceId. Otherwise the headset is left as it was.
                        if (UpdatesViewModel.currentDevice.IfwAdapter == (int)Model.DevicePath.serial_usb_com_port && !(UpdatesViewModel.currentDevice.DevicePath.Contains("MasterHSPaired@")))
                        {
                            UpdatesViewModel.modiHeadsetDevice = connectedUpdateDevices.Where(x => x.IfwAdapter == (int)Model.DevicePath.serial_usb_com_port && x.DevicePath.Contains("MasterHSPaired@")).FirstOrDefault();
                            if (UpdatesViewModel.updateSuccessfulList != null && UpdatesViewModel.modiHeadsetDevice != null)
                            {
                                foreach (var device in UpdatesViewModel.updateSuccessfulList)
                                {
                                    if (UpdatesViewModel.modiHeadsetDevice.BaseDeviceId == device.BaseDeviceId)
                                    {
                                        UpdatesViewModel.modiHeadsetDevice.CloudUpdateProgressBarVisibilty = Visibility.Visible;
                                        UpdatesViewModel.modiHeadsetDevice.NewVersion = newVersion;
                                        UpdatesViewModel.modiHeadsetDevice.NewVersionImage = new BitmapImage(new Uri(localFolderPath + "\\Logos\\NewVersionImage.png", UriKind.RelativeOrAbsolute));
                                        UpdatesViewModel.modiHeadsetDevice.CloudUpdateCurrentVersionVisibilty = Visibility.Collapsed;
                                        UpdatesViewModel.modiHeadsetDevice.UpdateStatus = Resources.UpdateCompleted;
                                        UpdatesViewModel.modiHeadsetDevice.UpdateProgress = 100;
                                        UpdatesViewModel.modiHeadsetDevice.NewVersionColor = (System.Windows.Media.Brush)brushConverter.ConvertFrom("#000000");
                                        UpdatesViewModel.currentDevice.DeviceIndex = connectedUpdateDevices.FindIndex(x => x.DeviceId == UpdatesViewModel.currentDevice.DeviceId);

                                        if (UpdatesViewModel.modiHeadsetDevice != null)
                                        {
                                            string productName = UpdatesViewModel.modiHeadsetDevice.ProductName.Split('(').FirstOrDefault().TrimEnd().Replace(' ', '_');
                                            string productImagePath = commonAppDataFolderPath + "\\PELLABEX" + "\\PELLABEX Connect" + "\\Images\\UpdatesImages\\" + productName + ".png";
                                            UpdatesViewModel.modiHeadsetDevice.ProductImage = File.Exists(productImagePath) ? new BitmapImage(new Uri(productImagePath)) : new BitmapImage(new Uri(defaultDeviceImagePath));
                                            UpdatesViewModel.modiHeadsetDevice.DeviceIndex = connectedUpdateDevices.FindIndex(x => x.DeviceId == UpdatesViewModel.modiHeadsetDevice.DeviceId);
                                            UpdatesViewModel.modiHeadsetDevice.UpdateFileName = Resources.SelectFirmware;
                                        }
                                    }
                                }
                            }
                        }

                        // These last steps run for every matched device whatever its branch. The
                        // return skips the warning, which is kept for the no-match paths.
                        UpdatesViewModel.currentDevice.UpdateFileName = Resources.SelectFirmware;
                        string currentDeviceProductName = UpdatesViewModel.currentDevice.ProductName.Split('(').FirstOrDefault().TrimEnd().Replace(' ', '_');
                        string currentDeviceImagePath = commonAppDataFolderPath + "\\PELLABEX" + "\\PELLABEX Connect" + "\\Images\\UpdatesImages\\" + currentDeviceProductName + ".png";
                        UpdatesViewModel.currentDevice.ProductImage = File.Exists(currentDeviceImagePath) ? new BitmapImage(new Uri(currentDeviceImagePath)) : new BitmapImage(new Uri(defaultDeviceImagePath));
                        OptionsMenuViewModel.Normal_Click(new object());
                        CommonService.LogMsg("Device Id is received and current device is updated");
                        return;
                    }
                }
            }

            // Reached when no device is connected, the payload is empty or unreadable, or the id
            // matches no connected device.
            UpdateViewModel.WarningMessageForUpdate = Visibility.Visible;
            UpdateViewModel.WarningMessage = Resources.SilentUpdate_Progress;
        }

        /// <summary>
        /// Shows the progress of the silent update that the client acknowledged
        /// </summary>
        /// <param name="value">progress value</param>
        public void SetMC_ClientAckStatus(IntPtr value)
        {
            try
            {
                // The IntPtr is printed as its decimal value, so 42 shows as the progress text
                // followed by " 42%".
                UpdateViewModel.WarningMessage = Resources.UpdateStatus_Progress + " " + value.ToString() + "%";
            }
            catch (Exception ex)
            {
                CommonService.LogError("SetMC_ClientAckStatus : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Silent cloud update: the cloud accepted the token, the download starts
        /// </summary>
        public void SilentCloudUpdateTokenSuccess()
        {
            try
            {
                // The progress bar starts before the status text changes to the downloading
                // message.
                UpdateViewModel.StartProgressBar();
                UpdateViewModel.WarningMessage = Resources.Downloading;
            }
            catch (Exception ex)
            {
                CommonService.LogError("SilentCloudUpdateTokenSuccess : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Silent cloud update: the cloud refused the token, the update ends as when the download fails
        /// </summary>
        public void SilentCloudUpdateTokenFailed()
        {
            // A refused token goes through the download-failure path, so the user sees the same
            // failure balloon and the silent-update flag is cleared.
            SilentCloudDownloadFailed();
        }

        /// <summary>
        /// Silent cloud update: the download is done, the installation follows
        /// </summary>
        public void SilentCloudDownloadSuccess()
        {
            try
            {
                UpdateViewModel.WarningMessage = Resources.DownloadCompleted;
            }
            catch (Exception ex)
            {
                CommonService.LogError("SilentCloudDownloadSuccess : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Silent cloud update: the download failed or was cancelled, the update ends
        /// </summary>
        public void SilentCloudDownloadFailed()
        {
            try
            {
                // The balloon is shown first. The completion step then gives the tab back and
                // clears IsSilentUpdate; if the balloon throws, that step is skipped and the flag
                // stays set.
                DisplayBallonPopup(Resources.UpdateFailed);
                SilentCloudInstallationCompleted();
            }
            catch (Exception ex)
            {
                CommonService.LogError("SilentCloudDownloadFailed : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Silent cloud update: the installation ended, the Updates tab is given back as after ENABLE_OK_BUTTON
        /// </summary>
        public void SilentCloudInstallationCompleted()
        {
            try
            {
                // The OK button is enabled before IsSilentUpdate is cleared; if enabling throws,
                // the flag stays true.
                UpdateViewModel.EnableOkButtonForProgressBar();
                UpdateViewModel.IsSilentUpdate = false;
            }
            catch (Exception ex)
            {
                CommonService.LogError("SilentCloudInstallationCompleted : " + ex.Message + ex.StackTrace);
            }
        }


    }
}
