/*
 * Confirms one of two settings changes in a popup: removing a paired device or changing the voice
 * prompt language. The constructor checks the runtime type of its argument, stores the object to
 * act on in configObject, builds the message text and grays the main window. Continue either sends
 * a JSON delete request for the paired device through
 * SettingsViewModel.ExecuteDeviceFeaturesCommand, or sets the static IsBtnContinueClicked flag for
 * a device setting. Cancel and the close command set IsBtnCancelClicked. These static flags are
 * only ever set to true in this class, so their values remain after the window closes.
 */
using HeadSetupProUI.Model;
using HeadSetupProUI.Properties;
using HeadSetupProUI.ViewModel;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace HeadSetupProUI.PopupWindows
{
    /// <summary>
    /// Interaction logic for ManagePairedDeviceWindow.xaml
    /// </summary>
    public partial class ManagePairedDeviceWindow : Window
    {
        /// <summary>
        /// These flags are static, so they outlive each window instance and are shared by every
        /// ManagePairedDeviceWindow.
        /// </summary>
        public static bool IsBtnContinueClicked = false;
        public static bool IsBtnCancelClicked = false;
        /// <summary>
        /// Every constructor call refreshes this from the settings view model, and its DeviceName
        /// chooses the removal message.
        /// </summary>
        public static DeviceConfigurationSettings deviceSelectedInSettings;
        /// <summary>
        /// The runtime type is compared exactly, so a subclass of PairedDevices or
        /// DeviceConfigurationSettings matches neither branch.
        /// </summary>
        private Type objType = null;
        /// <summary>
        /// This is the object Continue acts on: the PairedDevices itself, or the first
        /// Voice_Prompt_Language DeviceSetting found in a DeviceConfigurationSettings, which is
        /// null when none exists.
        /// </summary>
        object configObject = null;
        /// <summary>
        /// obj must not be null, because GetType is called on it at once.
        /// </summary>
        public ManagePairedDeviceWindow(object obj)
        {
            InitializeComponent();
            this.objType = obj.GetType();
            deviceSelectedInSettings = ViewModelBase.SettingsViewModel.GetSelectedDeviceInSettings();
            if (objType == typeof(Model.PairedDevices))
            {
                PairedDevices pairedDeviceTemp = (PairedDevices)obj;
                this.configObject = pairedDeviceTemp;

                #region device based headings
                // Each message is Msg1, then the paired device name in parentheses, then Msg2,
                // with resources chosen by the selected device; for example, a paired device named
                // Phone under EXPAND 80 gives RemovePairedDeviceMsg1ForEXPAND80 + " (Phone) " +
                // RemovePairedDeviceMsg2ForEXPAND80.
                switch (deviceSelectedInSettings.DeviceName)
                {
                    case "SP30T":
                        txtBlockAlertMessage.Text = Properties.Resources.RemovePairedDeviceMsg1ForSP30T + " (" + pairedDeviceTemp.DeviceName + ") " + Properties.Resources.RemovePairedDeviceMsg2ForSP30T;
                        break;
                    case "SP 30":
                        txtBlockAlertMessage.Text = Properties.Resources.RemovePairedDeviceMsg1ForSP30 + " (" + pairedDeviceTemp.DeviceName + ") " + Properties.Resources.RemovePairedDeviceMsg2ForSP30;
                        break;
                    case "EXPAND 80T":
                        txtBlockAlertMessage.Text = Properties.Resources.RemovePairedDeviceMsg1ForEXPAND80T + " (" + pairedDeviceTemp.DeviceName + ") " + Properties.Resources.RemovePairedDeviceMsg2ForEXPAND80T;
                        break;
                    case "EXPAND 80":
                        txtBlockAlertMessage.Text = Properties.Resources.RemovePairedDeviceMsg1ForEXPAND80 + " (" + pairedDeviceTemp.DeviceName + ") " + Properties.Resources.RemovePairedDeviceMsg2ForEXPAND80;
                        break;
                    case "EXPAND 30T":
                        txtBlockAlertMessage.Text = Properties.Resources.RemovePairedDeviceMsg1ForEXPAND30T + " (" + pairedDeviceTemp.DeviceName + ") " + Properties.Resources.RemovePairedDeviceMsg2ForEXPAND30T; ;
                        break;
                    case "EXPAND 30":
                        txtBlockAlertMessage.Text = Properties.Resources.RemovePairedDeviceMsg1ForEXPAND30 + " (" + pairedDeviceTemp.DeviceName + ") " + Properties.Resources.RemovePairedDeviceMsg2ForEXPAND30;
                        break;
                    // Any device name not listed above falls back to the EXPAND 30 messages.
                    default:
                        txtBlockAlertMessage.Text = Properties.Resources.RemovePairedDeviceMsg1ForEXPAND30 + " (" + pairedDeviceTemp.DeviceName + ") " + Properties.Resources.RemovePairedDeviceMsg2ForEXPAND30;
                        break;
                        #endregion
                }
            }
            else if (objType == typeof(Model.DeviceConfigurationSettings))
            {
                DeviceConfigurationSettings deviceSettingTemp = (DeviceConfigurationSettings)obj;
                // Flattens the DeviceSettings of all groups and takes the first whose FeatureName
                // contains Voice_Prompt_Language as a substring, not as an exact match.
                DeviceSetting currentDeviceSetting = deviceSettingTemp.GroupConfigurationSettings.SelectMany(x => x.DeviceSettings).ToList().Where(y => y.FeatureName.Contains("Voice_Prompt_Language")).FirstOrDefault();
                this.configObject = currentDeviceSetting;
                // This repeats the same search; when nothing matches, the message keeps its XAML
                // text.
                bool hasVoicePromptLanguageSetting = deviceSettingTemp.GroupConfigurationSettings
                                                                .SelectMany(x => x.DeviceSettings)
                                                                .ToList()
                                                                .Any(y => y.FeatureName.Contains("Voice_Prompt_Language"));

                if (hasVoicePromptLanguageSetting)
                {
                    // device based headings for voice prompts langauge change
                    txtBlockAlertMessage.Text = Properties.Resources.VP_LanguageChange_UserMsg;
                }
            }
            // The gray opacity is applied after the message is built, whatever the argument type.
            CommonService.SetMainWindowGrayOpacity();
        }

        /// <summary>
        /// To move the window
        /// </summary>
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            CommonService.MovePopupWindow(this, e);
        }

        private void ManagePairedDeviceWindowClose_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void ManagePairedDeviceWindowClose_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                CloseManagePairedDeviceWindow(sender);
                e.Handled = true;
            }
            catch (Exception ex)
            {
                CommonService.LogError("AlertWindowClose_Executed : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Records the outcome as cancel before closing, so the close command and the Cancel button
        /// both report cancel; the sender must be a Window.
        /// </summary>
        public void CloseManagePairedDeviceWindow(object sender)
        {
            try
            {
                IsBtnCancelClicked = true;
                CommonService.PopupWindowClose((Window)sender);
                CommonService.ResetMainWindowOpacity();
            }
            catch (Exception ex)
            {
                CommonService.LogError("CloseManagePairedDeviceWindow: " + ex.Message + ex.StackTrace);
            }
        }

        private void ManagePairedDeviceWindowCancelBtn_Click(object sender, RoutedEventArgs e)
        {
            IsBtnCancelClicked = true;
            CloseManagePairedDeviceWindow(this);
            e.Handled = true;

        }

        /// <summary>
        /// Normal opacity is set before acting, and ResetMainWindowOpacity runs after Close. If
        /// configObject is null, GetType throws; that exception, like one from the delete request,
        /// is logged and the window still closes.
        /// </summary>
        private void ManagePairedDeviceWindowContinueBtn_Click(object sender, RoutedEventArgs e)
        {
            CommonService.SetMainWindowNormalOpacity();
            try
            {
                if (configObject.GetType() == typeof(Model.PairedDevices))
                {
                    PairedDevices pairedDeviceTemp = (PairedDevices)configObject;
                    // Json.NET serializes the anonymous object, so DeviceIndex 2 gives
                    // {"index":2,"action":"Delete"}, which is sent with the paired device's
                    // CurrentDeviceSetting.
                    string query = JsonConvert.SerializeObject(new { index = pairedDeviceTemp.DeviceIndex, action = "Delete" });
                    ViewModelBase.SettingsViewModel.ExecuteDeviceFeaturesCommand(pairedDeviceTemp.CurrentDeviceSetting, query);
                }
                else if (configObject.GetType() == typeof(Model.DeviceSetting))
                {
                    // For a voice prompt language change, only this flag records the choice; no
                    // command is sent from this window.
                    IsBtnContinueClicked = true;
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("ManagePairedDeviceWindowContinueBtn_Click: " + ex.Message + ex.StackTrace);
            }
            this.Close();
            CommonService.ResetMainWindowOpacity();
        }

    }
}
