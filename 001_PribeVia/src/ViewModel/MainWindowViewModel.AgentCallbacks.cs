/*
 * Handles events that the agent sends to the main window view model. There are two entry points:
 * CallbackUI takes a numeric event code plus two pointer-sized values, and NewCallbackUI takes a
 * JSON event. Both switch on the event kind inside the application dispatcher and route it to
 * device-list refreshes, busylight updates, message popups, tray balloons, or silent recovery and
 * update steps. Device recovery reads a product list from a JSON config file, filters it by
 * category and lets the user pick a product in a recovery window, then passes a matching entry of
 * UpdatesViewModel.updateDevicesList on to the update view model. Each popup is held in a field
 * that its Closing handler resets to null, and a new one is only created while that field is null.
 * Connection changes are tracked by moving connectedDevices into previouslyConnectedDevices and
 * comparing the two lists to decide between connect and disconnect balloons.
 */
using HeadSetupProUI.Constants;
using HeadSetupProUI.Model;
using HeadSetupProUI.Model.Device;
using HeadSetupProUI.PopupWindows;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace HeadSetupProUI.ViewModel
{
    public partial class MainWindowViewModel : ViewModelBase
    {
        #region <Device Recovery>
        #region Common methods

        /// <summary>
        /// Gets the list of all Productsfrom DeviceInfoConfig file
        /// </summary>
        /// <returns>type: List<DeviceInfoConfig></returns>
        public List<DeviceInfoConfig> GetProductsFromDeviceInfoConfigFile()
        {
            // Returns null in several cases: the Config folder is missing, the file is missing, or
            // reading or parsing throws. An empty file also deserializes to null, so callers get a
            // list only when the file holds a JSON array.
            List<DeviceInfoConfig> _products = null;
            string txtFileContent = string.Empty;
            string fileName = string.Empty;
            try
            {
                CommonService.LogMsg("Reading Products From DeviceInfoConfig File");
                // The folder is built under commonAppDataFolderPath. If the folder is absent,
                // fileName stays empty, File.Exists on an empty path is false, and reading is
                // skipped, leaving the result null.
                string folderPath = Path.Combine(commonAppDataFolderPath, "PELLABEX", "PELLABEX Connect", "Config");
                if (Directory.Exists(folderPath))
                {
                    fileName = Path.Combine(folderPath, "DeviceInfoConfig.txt");
                }
                if (File.Exists(fileName))
                {
                    if (fileName != null)
                    {
                        using (StreamReader sr = new StreamReader(fileName, Encoding.UTF8))
                        {
                            // TrimEnd drops trailing whitespace and newlines; the whole remaining
                            // text is then parsed as one JSON array of DeviceInfoConfig entries.
                            txtFileContent = sr.ReadToEnd().TrimEnd();
                        }
                    }
                    // A malformed file makes JsonConvert throw, which lands in the catch below and
                    // leaves the result null.
                    _products = JsonConvert.DeserializeObject<List<DeviceInfoConfig>>(txtFileContent);
                }
            }
            catch (Exception ex)
            {
                // Message and stack trace are logged together, and the method falls through to
                // return whatever _products held, null if parsing did not finish.
                CommonService.LogError("GetProductsFromDeviceInfoConfigFile: " + ex.Message + ex.StackTrace);
            }
            return _products;
        } 
        #endregion

        #region Popup window utilities
        /// <summary>
        /// These Closing handlers clear the field holding their window. The Get and Show methods
        /// below test that field for null before opening another window of the same kind, so
        /// clearing it re-enables them.
        /// </summary>
        private void recoveryDeviceWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            recoveryDeviceWindow = null;
        }

        private void deviceRecoveryMessageWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            deviceRecoveryMessageWindow = null;
        }
        private void modiRecoveryMessageWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            modiRecoveryMessageWindow = null;
        }

        /// <summary>
        /// Get the selected device object from popup window for recovery 
        /// </summary>
        /// <returns>UpdateInfo object</returns>
        public UpdateInfo GetDeviceRecoveryPopupWindow(Func<DeviceInfoConfig, bool> condition)
        {
            // The caller's condition decides which products become rows. CallbackUI passes one of
            // two filters: categories P, HPA, EBT and GSA for device recovery, or only BTB for
            // Modi recovery.
            List<DeviceInfoConfig> _listOfProducts = GetProductsFromDeviceInfoConfigFile().Where(condition).ToList();
            UpdateInfo _selectedRecoveryDevice = null;
            // Invoke runs the action synchronously on the current thread's dispatcher at Send
            // priority. When reached through CallbackUI this is the application's UI thread, so
            // the selection variable is set before the method returns.
            Dispatcher.CurrentDispatcher.Invoke(DispatcherPriority.Send, new Action(() =>
            {
                // If a recovery window is already open, nothing new is shown and the method
                // returns null, so the caller starts no recovery.
                if (recoveryDeviceWindow == null)
                {
                    List<DeviceRecovery> deviceRecoveryCollection = GetRecoveryDeviceListForUpdate(_listOfProducts);
                    // drvm is replaced for every new window, and its RecoverableProducts
                    // collection is filled from the rows built by GetRecoveryDeviceListForUpdate
                    // before being passed to the window's constructor.
                    drvm = new DeviceRecoveryViewModel();
                    drvm.RecoverableProducts = new ObservableCollection<DeviceRecovery>(deviceRecoveryCollection);
                    recoveryDeviceWindow = new DeviceRecoveryWindow(drvm);
                    recoveryDeviceWindow.Closing += recoveryDeviceWindow_Closing;
                    CommonService.PopUpWindow(recoveryDeviceWindow);
                    // The result is read from static members of DeviceRecoveryWindow right after
                    // PopUpWindow returns. A device is taken only when the update button was
                    // clicked and cancel was not; any other combination returns null.
                    if (!DeviceRecoveryWindow.IsBtnCancelClicked && DeviceRecoveryWindow.IsBtnUpdateClicked)
                    {
                        // _selectedDevice is a static field of DeviceRecoveryWindow, so the value
                        // comes from the window class rather than from this instance of it.
                        _selectedRecoveryDevice = DeviceRecoveryWindow._selectedDevice;
                    }
                }
            })
               );
            return _selectedRecoveryDevice;
        }

        private void GetDeviceRecoveryMessage(int MsgCode, out string message, out int windowHeight)
        {
            // Height starts at 150 and only two codes change it: 250 for the incorrect ringtone
            // filename message and 200 for the Bluetooth name message. Width is not chosen here;
            // callers use 300.
            windowHeight = 150;
            switch (MsgCode)
            {
                case (int)MsgConstants.DEVICERECOVERYMESSAGE:
                    message = Properties.Resources.DeviceRecoveryMessage;
                    break;
                case (int)MsgConstants.BATTERYLOW_MULTIPLEDEVCONNECTED:
                    message = Properties.Resources.MultipleRecoveryDevicesConnectedMsg;
                    break;
                case (int)MsgConstants.MODIRECOVERYMESSAGE:
                    message = Properties.Resources.ModiRecoveryMessage;
                    break;
                case (int)MsgConstants.MODIMULTIPLEDEVCONNECTED:
                    message = Properties.Resources.MultipleModiRecoveryDevicesConnectedMsg;
                    break;
                case (int)MsgConstants.FILENOTFOUND:
                    message = Properties.Resources.FileNotFound_ContactAdminMsg;
                    break;
                case (int)MsgConstants.VP_INCORRECT_FILENAME:
                    message = Properties.Resources.IncorrectRingtoneFilenameMsg;
                    windowHeight = 250;
                    break;
                case (int)MsgConstants.SP30VP_UPDATE_FAILURE:
                    message = Properties.Resources.SP30VPUPDATE_FAILURE_MSG;
                    break;
                case (int)MsgConstants.MINIMUMFIRMWARE_NOTAVAILABLE:
                    message = Properties.Resources.CallBack_DeviceBusy_Msg;
                    break;
                case (int)MsgConstants.DEVICEBUSYFORUPDATE:
                    message = Properties.Resources.CallBack_DeviceBusyforUpdate_Msg;
                    break;
                case (int)MsgConstants.BT_NAME_SPL_CHAR:
                    message = Properties.Resources.BTNameErrorMsg;
                    windowHeight = 200;
                    break;
                case (int)MsgConstants.NO_UPDATE_AVAILABLE_IN_SAFE_MODE:
                    message = Properties.Resources.UpdateUnavailable_IncompatibleDevice_Msg;
                    break;
                case (int)MsgConstants.UPDATE_AVAILABLE_IN_SAFE_MODE:
                    message = Properties.Resources.UpdateAvailable_IncompatibleDevice_Msg;
                    break;
                default:
                    // Any code not matched above ends here and yields the low-battery alert text.
                    // When UpdatesViewModel.currentDevice is set, its product name and a space are
                    // put in front, e.g. "Model X1 " followed by the alert text.
                    message = UpdatesViewModel.currentDevice != null ? UpdatesViewModel.currentDevice.ProductName + " " + Properties.Resources.LOWBATTERY_ALERT_MSG : Properties.Resources.LOWBATTERY_ALERT_MSG;
                    break;
            }
        }

        /// <summary>
        /// Displays the Message Popup window
        /// </summary>
        public void ShowDeviceRecoveryMessageWindow(bool _isMultipleRecoveryFound, int code)
        {
            string _message = string.Empty;
            int wWidth = 300;
            int wHeight = 150;
            // The out parameter overwrites the initial 150, so the window gets the height chosen
            // by GetDeviceRecoveryMessage. The message is resolved even when no window ends up
            // being opened.
            GetDeviceRecoveryMessage(code, out _message, out wHeight);
            // While a device recovery message window is open, further calls are dropped, not
            // queued, so the first message stays on screen until that window closes.
            if (deviceRecoveryMessageWindow == null)
            {
                // BeginInvoke queues the creation on the current thread's dispatcher at Send
                // priority and returns at once, so the window field is assigned only when the
                // queued action runs.
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Send, new Action(() =>
                {
                    deviceRecoveryMessageWindow = new DeviceRecoveryMessageWindow(_message, _isMultipleRecoveryFound, new DRMessageWindowViewModel(), wWidth, wHeight);
                    // Subscribing before PopUpWindow ensures the field is reset to null whenever
                    // this window closes.
                    deviceRecoveryMessageWindow.Closing += new System.ComponentModel.CancelEventHandler(deviceRecoveryMessageWindow_Closing);
                    CommonService.PopUpWindow(deviceRecoveryMessageWindow);
                })
            );
            }
        }

        /// <summary>
        /// Displays the Message Popup window
        /// </summary>
        public void ShowModiRecoveryMessageWindow(bool _isMultipleModiRecoveryFound, int code)
        {
            // Same flow as ShowDeviceRecoveryMessageWindow but with its own field, window type and
            // view model, so a Modi message and a device recovery message can be open at the same
            // time.
            string _message = string.Empty;
            int wWidth = 300;
            int wHeight = 150;
            GetDeviceRecoveryMessage(code, out _message, out wHeight);
            if (modiRecoveryMessageWindow == null)
            {
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Send, new Action(() =>
                {
                    modiRecoveryMessageWindow = new ModiRecoveryMessageWindow(_message, _isMultipleModiRecoveryFound, new ModiDRMessageWindowViewModel(), wWidth, wHeight);
                    modiRecoveryMessageWindow.Closing += new System.ComponentModel.CancelEventHandler(modiRecoveryMessageWindow_Closing);
                    CommonService.PopUpWindow(modiRecoveryMessageWindow);
                })
            );
            }
        }

        public List<DeviceRecovery> GetRecoveryDeviceListForUpdate(List<DeviceInfoConfig> _productList)
        {
            // Resets the _recoveryDeviceList field on every call and returns that same list, with
            // one row per product in input order. An empty product list gives an empty list.
            DeviceRecovery _deviceObject = null;
            _recoveryDeviceList = new List<DeviceRecovery>();
            string imagepath;
            foreach (DeviceInfoConfig item in _productList)
            {
                _deviceObject = new DeviceRecovery();
                // The image is looked up by the raw product name, e.g. Model_X1 uses
                // Images\UpdatesImages\Model_X1.png under the common app data folder. If that file
                // is absent, the image at defaultDeviceImagePath is used.
                imagepath = commonAppDataFolderPath + "\\PELLABEX\\PELLABEX Connect\\Images\\UpdatesImages\\" + item.USB_userfriendly_Name + ".png";
                _deviceObject.ProductImage = (File.Exists(imagepath)) ? new BitmapImage(new Uri(imagepath)) : new BitmapImage(new Uri(defaultDeviceImagePath));
                // The display name loses trailing spaces and has underscores turned into spaces,
                // so Model_X1 shows as "Model X1". The two automation IDs keep the raw name, e.g.
                // RecoveryAutoID_Model_X1 and RecoveryRadioBtnAutoID_Model_X1.
                _deviceObject.ProductName = item.USB_userfriendly_Name.TrimEnd().Replace('_', ' ');
                _deviceObject.DeviceRecoveryAutoID = "RecoveryAutoID_" + item.USB_userfriendly_Name;
                _deviceObject.DeviceRecoveryRadioBtnAutoID = "RecoveryRadioBtnAutoID_" + item.USB_userfriendly_Name;
                _recoveryDeviceList.Add(_deviceObject);
            }
            return _recoveryDeviceList;
        }
        #endregion

        #region Silent recovery
        /// <summary>
        /// Starts the cloud recovery, asked for by the agent, of the device in recovery mode with the firmware of the selected product
        /// </summary>
        /// <param name="productName">Product selected in the device recovery window</param>
        public void SilentRecoveryStart(string productName)
        {
            try
            {
                CommonService.LogMsg("SilentRecoveryStart for Device: " + productName);
                // Takes the first entry of the update list flagged IsRecoveryDevice. The chosen
                // product name is stored on it, and it is then passed with the source "Cloud" to
                // CallAgentMethodForDeviceRecovery.
                UpdateInfo recoveryDevice = UpdatesViewModel.updateDevicesList.FirstOrDefault(x => x.IsRecoveryDevice);
                recoveryDevice.RecoveryDeviceProductName = productName;
                UpdateViewModel.CallAgentMethodForDeviceRecovery(recoveryDevice, "Cloud");
            }
            catch (Exception ex)
            {
                // Any failure here is only logged. No message window is shown, and the caller
                // continues as if the recovery had been requested.
                CommonService.LogError("SilentRecoveryStart : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Starts the cloud update, asked for by the agent, of the Modi device in service mode with the new firmware of the selected product, as the Updates tab does
        /// </summary>
        /// <param name="selectedProduct">Product selected in the device recovery window, with the new firmware version that the window found</param>
        public void SilentModiRecoveryStart(UpdateInfo selectedProduct)
        {
            try
            {
                CommonService.LogMsg("SilentModiRecoveryStart for Device: " + selectedProduct.ProductName);
                // The target is the first device in Modi mode, not the entry picked in the window.
                // The picked entry only supplies the product name and the new firmware version
                // copied onto that device.
                UpdateInfo modiDevice = UpdatesViewModel.updateDevicesList.FirstOrDefault(x => x.Currentmode == (int)DeviceMode.Modi);
                // Without a new version the recovery window has shown the message MsgConstants.FILENOTFOUND
                if (!string.IsNullOrEmpty(selectedProduct.NewVersion))
                {
                    modiDevice.RecoveryDeviceProductName = selectedProduct.ProductName;
                    modiDevice.NewVersion = selectedProduct.NewVersion;
                    // The Modi flag and the copied name and version are all set on the device
                    // before CloudUpdate receives it, so they must stay ahead of that call.
                    modiDevice.IsModiRecoveryTriggered = true;
                    UpdateViewModel.CloudUpdate(modiDevice);
                }
            }
            catch (Exception ex)
            {
                // Failures are logged only, and no cloud update is started if the exception came
                // before CloudUpdate.
                CommonService.LogError("SilentModiRecoveryStart : " + ex.Message + ex.StackTrace);
            }
        }
        #endregion
        #endregion

        #region <COMPANION PLATFORM CALLBACK>
        private void hSUNotificationWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Besides the null checks, CheckConnectedDevices reads this field: while it is
            // non-null, every window in the application list triggers the gray main-window
            // opacity.
            hSUNotificationWindow = null;
        }
        /// <summary>
        /// Invoked when Callback event name is recieved from companion platform else create a new callback event name
        /// </summary>
        /// <param name="incomingEvent"></param>
        public void NewCallbackUI(string incomingEvent)
        {
            GenericEventMapper genericEvent;
            List<PayloadDetails> payloadDetails;
            try
            {
                // payloadDetails stays null when the payload is blank or when parsing fails. The
                // safe-mode cases test for that, while SilentUpdateStart receives the value as it
                // is.
                payloadDetails = null;
                try
                {
                    genericEvent = JsonConvert.DeserializeObject<GenericEventMapper>(incomingEvent);
                    // Payload is itself a JSON string inside the event, so it is parsed in a
                    // second step into a list of PayloadDetails.
                    if (!string.IsNullOrWhiteSpace(genericEvent.Payload))
                    {
                        payloadDetails = JsonConvert.DeserializeObject<List<PayloadDetails>>(genericEvent.Payload);
                    }
                }
                catch (Exception ex)
                {
                    CommonService.LogError("Error while Deserializing genericEvent received as JSON string : " + ex.Message + ex.StackTrace);
                    // On a parse failure the event is replaced by a placeholder whose subtype
                    // matches no case, so it reaches the default branch and is only logged.
                    genericEvent = new GenericEventMapper() { EventType = "default_generic_event", EventSubType = "default_generic_event" };
                }

                // The switch runs synchronously on the application's UI dispatcher because the
                // cases open windows and change view-model state. The calling thread waits until
                // the chosen case finishes.
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    // Dispatch is by EventSubType; EventType is not read anywhere in this switch.
                    switch (genericEvent.EventSubType)
                    {
                        case CPCallBack.Mute_Notification:
                            CommonService.LogMsg("Event: " + CPCallBack.Mute_Notification + " - Recieved from Agent.");
                            DisplayBallonPopup(Properties.Resources.Mute_Notification_Msg);
                            break;

                        case CPCallBack.LowBattery_Alert_Indication:
                            CommonService.LogMsg("Event: " + CPCallBack.LowBattery_Alert_Indication + " - Recieved from Agent.");
                            // The low-battery alert passes code 0 with the multiple-devices flag
                            // set. GetDeviceRecoveryMessage decides the text from that code, with
                            // unmatched codes getting the low-battery message.
                            ShowDeviceRecoveryMessageWindow(true, 0);
                            break;
                        case CPCallBack.Voice_Prompt_Activation:
                            {
                                CommonService.LogMsg("Event: " + CPCallBack.Voice_Prompt_Activation + " - Recieved from Agent.");
                                ViewModelBase.SettingsViewModel.VoicePromptLanguageChangeCallback();
                            }
                            break;
                        case CPCallBack.Voice_Prompt_Change_Success:
                            CommonService.LogMsg("Event: " + CPCallBack.Voice_Prompt_Change_Success + " - Recieved from Agent.");
                            // The voice prompt change flag is cleared and the settings page
                            // redrawn in both the success and the failed case; only the balloon
                            // text differs.
                            HeadSetupProUI.ViewModel.SettingsViewModel.IsVPLangChangeCallbackOccured = false;
                            ViewModelBase.SettingsViewModel.UpdateSettingsPage(connectedDevices);
                            DisplayBallonPopup(HeadSetupProUI.ViewModel.SettingsViewModel.VP_LanguageChange_Success_Msg);
                            break;
                        case CPCallBack.Voice_Prompt_Change_Failed:
                            CommonService.LogMsg("Event: " + CPCallBack.Voice_Prompt_Change_Failed + " - Recieved from Agent.");
                            DisplayBallonPopup(Properties.Resources.VP_ChangeFailed_Msg);
                            HeadSetupProUI.ViewModel.SettingsViewModel.IsVPLangChangeCallbackOccured = false;
                            ViewModelBase.SettingsViewModel.UpdateSettingsPage(connectedDevices);
                            break;
                        case CPCallBack.No_Update_Available_For_Incompatible_Device:
                            CommonService.LogMsg("Event: " + CPCallBack.No_Update_Available_For_Incompatible_Device + " - Recieved from Agent.");
                            // If any payload Value equals the DeviceId of a device in the
                            // safe-mode update list, the event is logged and ignored. For example,
                            // a payload value D1 with D1 in that list skips the popup. The return
                            // leaves only the dispatcher lambda.
                            if (payloadDetails != null && UpdatesViewModel.safeModeUpdateDeviceList != null && UpdatesViewModel.safeModeUpdateDeviceList.Count > 0)
                            {
                                bool IsIncompatibleDevice = UpdatesViewModel.safeModeUpdateDeviceList.Any(x => payloadDetails.Select(y => y.Value).Contains(x.DeviceId));
                                if (IsIncompatibleDevice)
                                {
                                    CommonService.LogMsg("Device found for No_Update_Available_For_Incompatible_Device");
                                    return;
                                }
                            }
                            // No safe-mode popup is shown while a silent update or a cloud update
                            // is running; the event is dropped after being logged.
                            if (ViewModelBase.UpdateViewModel.IsSilentUpdate || UpdatesViewModel.IsCloudUpdateStarted)
                                break;
                            ShowDeviceRecoveryMessageWindow(true, (int)MsgConstants.NO_UPDATE_AVAILABLE_IN_SAFE_MODE);
                            break;
                        case CPCallBack.Update_Available_For_Incompatible_Device:
                            CommonService.LogMsg("Event: " + CPCallBack.Update_Available_For_Incompatible_Device + " - Recieved from Agent.");
                            // Same device filtering as the case above; only the message code
                            // passed to the popup differs.
                            if (payloadDetails != null && UpdatesViewModel.safeModeUpdateDeviceList != null && UpdatesViewModel.safeModeUpdateDeviceList.Count > 0)
                            {
                                bool IsIncompatibleDevice = UpdatesViewModel.safeModeUpdateDeviceList.Any(x => payloadDetails.Select(y => y.Value).Contains(x.DeviceId));
                                if (IsIncompatibleDevice)
                                {
                                    CommonService.LogMsg("Device found for No_Update_Available_For_Incompatible_Device");
                                    return;
                                }
                            }
                            if (ViewModelBase.UpdateViewModel.IsSilentUpdate || UpdatesViewModel.IsCloudUpdateStarted)
                                break;
                            ShowDeviceRecoveryMessageWindow(true, (int)MsgConstants.UPDATE_AVAILABLE_IN_SAFE_MODE);
                            break;
                        case CPCallBack.SilentUpdate:
                            CommonService.LogMsg("Event: " + CPCallBack.SilentUpdate + " - Recieved from Agent.");
                            // The payload list, possibly null, is handed to SilentUpdateStart, and
                            // the progress bar is started right after it returns.
                            SilentUpdateStart(payloadDetails);
                            CommonService.LogMsg("Event " + AgentEventMap.EventMap.SHOW_PROGRESS_BAR.ToString() + " - Show Progress Bar  value1 0  value2 0");
                            ViewModelBase.UpdateViewModel.StartProgressBar();
                            break;
                        default:
                            // Unknown subtypes, including the placeholder from a failed parse, are
                            // logged with their name and otherwise ignored.
                            CommonService.LogMsg("Event: " + genericEvent.EventSubType + " - Recieved from Agent.");
                            break;
                    }

                });
            }
            catch (Exception ex)
            {
                // Catches exceptions thrown by the dispatcher call as well, so a failing case is
                // logged here instead of reaching the agent.
                CommonService.LogError("NewCallbackUI : " + ex.Message + ex.StackTrace);
            }
        }
        #endregion

        #region <Handle events to signal BusyLight state>
        /// <summary>
        /// Handle callback messages for the busylight state event
        /// </summary>
        /// <param name="value1"></param>
        /// <param name="value2"></param>
        public void CallbackUI(int msg, IntPtr value1, IntPtr value2)
        {
            try
            {
                // The raw int is cast straight to the event enum. A value with no case below still
                // reaches the default branch, which passes the original msg and both values to
                // ProcessAgentEvents.
                AgentEventMap.EventMap agentEvent = ((AgentEventMap.EventMap)msg);
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    switch (agentEvent)
                    {
                        #region BUSYLIGHT_EVENT
                        case AgentEventMap.EventMap.BUSYLIGHT_EVENT:
                            CommonService.LogMsg("Event " + AgentEventMap.EventMap.BUSYLIGHT_EVENT + " - Change BusyLight Icon.");
                            // value1 carries the state as a small integer, cast to int and then to
                            // BusylightState. ChangeBusyLightVisibility is then called with false.
                            CommonService.UpdateBusylightState((BusylightState)(int)value1);
                            ChangeBusyLightVisibility(false);
                            break;
                        #endregion
                        case AgentEventMap.EventMap.ADV_BUSYLIGHT_EVENT:
                            CommonService.LogMsg("Event " + AgentEventMap.EventMap.ADV_BUSYLIGHT_EVENT + " - In CallbackUI");
                            // For the advanced busylight, value1 is passed on unconverted as an
                            // IntPtr.
                            CommonService.UpdateAdvancedBusylightState(value1);
                            break;

                        #region CHECK_DEVICE_CONNECTED - Check whether any device is connected
                        case AgentEventMap.EventMap.CHECK_DEVICE_CONNECTED:
                            CommonService.LogMsg("Event " + agentEvent.ToString() + " - Check Device Connected");
                            // Re-reads the connected devices and refreshes every page;
                            // CheckConnectedDevices returns IntPtr.Zero, which is ignored here.
                            CheckConnectedDevices();
                            break;
                        #endregion

                        #region EXCEPTION_HANDLER
                        case AgentEventMap.EventMap.EXCEPTION_HANDLER:
                            CommonService.LogMsg("Event " + AgentEventMap.EventMap.EXCEPTION_HANDLER + " - Exception Occured. Check Error Wizard");
                            // HandleAgentException can set agentExceptionWaitTime, which the sleep
                            // after this dispatcher call consumes.
                            HandleAgentException(value1);
                            break;
                        #endregion

                        #region WINDOW_BRING_UP
                        case AgentEventMap.EventMap.WINDOW_BRING_UP:
                            CommonService.LogMsg("Event " + AgentEventMap.EventMap.WINDOW_BRING_UP + " - Bring PELLABEX Connect Window on Agent Request");
                            CommonService.BringWindowForeground();
                            break;
                        #endregion

                        #region UPDATE_PROGRESS
                        case AgentEventMap.EventMap.UPDATE_PROGRESS:
                            // value1 is the progress percentage, e.g. 42 shows the progress text
                            // followed by " 42%". Any value above zero sets
                            // IsProgressBarEventRecieved, which CheckConnectedDevices reads when a
                            // device drops during an update.
                            ViewModelBase.UpdateViewModel.WarningMessageForUpdate = Visibility.Visible;
                            CommonService.LogMsg("Event " + AgentEventMap.EventMap.UPDATE_PROGRESS + " - Call Back for UpdateForce. Display DataBridge_Update_Popup");
                            ViewModelBase.UpdateViewModel.WarningMessage = Properties.Resources.UpdateStatus_Progress + " " + value1.ToString() + "%";
                            if ((int)value1 > 0)
                                UpdatesViewModel.IsProgressBarEventRecieved = true;
                            break;
                        #endregion
                        #region DEVICE_RECOVERY
                        case AgentEventMap.EventMap.DEVICE_RECOVERY:
                            CommonService.LogMsg("Event " + AgentEventMap.EventMap.DEVICE_RECOVERY + " - device recovery window");
                            // Only products in categories P, HPA, EBT and GSA are offered. A null
                            // result starts nothing; that happens when a recovery window is
                            // already open or when no device was chosen.
                            UpdateInfo deviceForRecovery = GetDeviceRecoveryPopupWindow(productVariant => productVariant.Category == "P" || productVariant.Category == "HPA" || productVariant.Category == "EBT" || productVariant.Category == "GSA");
                            if (deviceForRecovery != null)
                            {
                                // The local update file path is cleared before
                                // SilentRecoveryStart, which requests the recovery with the
                                // "Cloud" source using the chosen product name.
                                UpdatesViewModel.localUpdateFilePath = null;
                                this.SilentRecoveryStart(deviceForRecovery.ProductName);
                            }
                            break;
                        #endregion

                        #region INVALID_VP_FILENAME
                        case AgentEventMap.EventMap.INVALID_VP_FILENAME:
                            CommonService.LogMsg("Event " + AgentEventMap.EventMap.INVALID_VP_FILENAME + " - INVALID_VP_FILENAME");
                            ShowDeviceRecoveryMessageWindow(false, (int)MsgConstants.VP_INCORRECT_FILENAME);
                            break;
                        #endregion

                        #region MODI_DEVICE_RECOVERY
                        case AgentEventMap.EventMap.MODI_DEVICE_RECOVERY:
                            CommonService.LogMsg("Event " + AgentEventMap.EventMap.MODI_DEVICE_RECOVERY + " - Modi device recovery");
                            // Modi recovery offers only category BTB products. The chosen entry,
                            // carrying its new version, goes to SilentModiRecoveryStart, which
                            // does nothing when that version is empty.
                            UpdateInfo _deviceForModiRecovery =
                                GetDeviceRecoveryPopupWindow(
                                    productVariant => productVariant.Category == "BTB");
                            if (_deviceForModiRecovery != null)
                            {
                                SilentModiRecoveryStart(_deviceForModiRecovery);
                            }
                            break;
                        #endregion

                        #region LOC_UPDATE_CLOUD_SUCCESS
                        case AgentEventMap.EventMap.LOC_UPDATE_CLOUD_SUCCESS:
                            CommonService.LogMsg("Event " + AgentEventMap.EventMap.LOC_UPDATE_CLOUD_SUCCESS + " - Local Update download from cloud successful");
                            // An empty payload list is passed, so the silent update starts with no
                            // payload details after the local update download.
                            SilentUpdateStart(new List<PayloadDetails>());
                            break;
                        #endregion

                        #region MC_PROGRESS_UPDATE
                        case AgentEventMap.EventMap.MC_PROGRESS_UPDATE:
                            CommonService.LogMsg("Event " + agentEvent.ToString() + " - MC Ack " + value1);
                            // value1 holds the acknowledgement value and is passed on as an
                            // IntPtr.
                            SetMC_ClientAckStatus(value1);
                            break;
                        #endregion

                        #region CLOUD_AUTHENTICATION_SUCCESS
                        case AgentEventMap.EventMap.CLOUD_AUTHENTICATION_SUCCESS:
                            // These cloud log lines print msg as its number, not the event name as
                            // the earlier cases do.
                            CommonService.LogMsg("Event " + msg.ToString() + " - Cloud Authentication Success ");
                            SilentCloudUpdateTokenSuccess();
                            break;
                        #endregion

                        #region CLOUD_AUTHENTICATION_FAIL
                        case AgentEventMap.EventMap.CLOUD_AUTHENTICATION_FAIL:
                            CommonService.LogMsg("Event " + msg.ToString() + " - Cloud Authentication Failed ");
                            SilentCloudUpdateTokenFailed();
                            break;
                        #endregion

                        #region CLOUD_DOWNLOAD_SUCCESS
                        case AgentEventMap.EventMap.CLOUD_DOWNLOAD_SUCCESS:
                            CommonService.LogMsg("Event " + msg.ToString() + " - Cloud Download Success ");
                            SilentCloudDownloadSuccess();
                            break;
                        #endregion

                        #region CLOUD_DOWNLOAD_CANCELED
                        case AgentEventMap.EventMap.CLOUD_DOWNLOAD_CANCELED:
                            CommonService.LogMsg("Event " + msg.ToString() + " - Cloud Download CALCEL ");
                            // Canceled and failed downloads go through the same
                            // SilentCloudDownloadFailed call and write the same two log lines,
                            // differing only in the first line's wording.
                            SilentCloudDownloadFailed();
                            CommonService.LogMsg("Event " + msg.ToString() + " - Cloud Download FAILED message displayed ");
                            break;
                        #endregion

                        #region CLOUD_DOWNLOAD_FAILED
                        case AgentEventMap.EventMap.CLOUD_DOWNLOAD_FAILED:
                            CommonService.LogMsg("Event " + msg.ToString() + " - Cloud Download FAIL ");
                            SilentCloudDownloadFailed();
                            CommonService.LogMsg("Event " + msg.ToString() + " - Cloud Download FAILED message displayed ");
                            break;
                        #endregion

                        #region WINDOW_INSTALLATION_COMPLETED
                        case AgentEventMap.EventMap.WINDOW_INSTALLATION_COMPLETED:
                        case AgentEventMap.EventMap.WINDOW_INSTALLATION_CANCELED:
                        case AgentEventMap.EventMap.WINDOW_INSTALLATION_FAILED:
                            // All three installation outcomes, completed, canceled and failed, end
                            // in the same SilentCloudInstallationCompleted call; only the logged
                            // event name tells them apart.
                            CommonService.LogMsg("UPDATE INSTALLATION EVENT : " + agentEvent.ToString());
                            SilentCloudInstallationCompleted();
                            break;
                        #endregion

                        #region DEFAULT
                        default:
                            // Every event without its own case, including unnamed values, is
                            // forwarded with the raw msg, value1 and value2.
                            ProcessAgentEvents(msg, value1, value2);
                            break;
                            #endregion
                    }
                });
                // The wait after an agent exception balloon is spent here on the agent's thread, not on the UI thread
                Thread.Sleep(Interlocked.Exchange(ref agentExceptionWaitTime, 0));
            }
            catch (Exception ex)
            {
                // Exceptions from the dispatcher call are logged here. The sleep is skipped in
                // that case, but a wait time already set stays pending for the next callback.
                CommonService.LogError("CallBackUI : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Milliseconds to block the agent's callback thread after an exception balloon: 10 000 for
        /// ExceptionOne, 5 000 for the other three, 0 otherwise. Interlocked.Exchange in CallbackUI
        /// reads it and resets it to 0 in one step, so each wait is spent once.
        /// </summary>
        private int agentExceptionWaitTime = 0;

        /// <summary>
        /// Handle Agent Exception
        /// </summary>
        /// <param name="value1"></param>
        public void HandleAgentException(IntPtr value1)
        {
            // value1 is cast to int and then to the exception enum. A code outside the four cases
            // leaves the balloon text and the wait time unchanged.
            switch ((AgentException.EventMap)(int)value1)
            {
                case AgentException.EventMap.ExceptionOne:
                    ni.BalloonTipText = Properties.Resources.One;
                    // On Windows 10 the title, text and info icon are passed explicitly. Elsewhere
                    // the overload with only a timeout shows the balloon using the title, text and
                    // icon already set on ni.
                    if (CommonService.IsWindows10())
                    {
                        ni.ShowBalloonTip(1, ni.BalloonTipTitle, ni.BalloonTipText, System.Windows.Forms.ToolTipIcon.Info);
                    }
                    else
                    {
                        ni.ShowBalloonTip(1);
                    }
                    agentExceptionWaitTime = 10 * 1000;
                    break;
                case AgentException.EventMap.ExceptionTwo:
                    ni.BalloonTipText = Properties.Resources.Two;
                    if (CommonService.IsWindows10())
                    {
                        ni.ShowBalloonTip(1, ni.BalloonTipTitle, ni.BalloonTipText, System.Windows.Forms.ToolTipIcon.Info);
                    }
                    else
                    {
                        ni.ShowBalloonTip(1);
                    }
                    agentExceptionWaitTime = 5 * 1000;
                    break;
                case AgentException.EventMap.ExceptionThree:
                    ni.BalloonTipText = Properties.Resources.Three;
                    if (CommonService.IsWindows10())
                    {
                        ni.ShowBalloonTip(1, ni.BalloonTipTitle, ni.BalloonTipText, System.Windows.Forms.ToolTipIcon.Info);
                    }
                    else
                    {
                        ni.ShowBalloonTip(1);
                    }
                    agentExceptionWaitTime = 5 * 1000;
                    break;
                case AgentException.EventMap.ExceptionFour:
                    ni.BalloonTipText = Properties.Resources.Four;
                    if (CommonService.IsWindows10())
                    {
                        ni.ShowBalloonTip(1, ni.BalloonTipTitle, ni.BalloonTipText, System.Windows.Forms.ToolTipIcon.Info);
                    }
                    else
                    {
                        ni.ShowBalloonTip(1);
                    }
                    agentExceptionWaitTime = 5 * 1000;
                    break;
            }
        }

        /// <summary>
        /// Handles Device Connect and Disconnect and updates the device info display 
        /// </summary>
        /// <returns></returns>
        public IntPtr CheckConnectedDevices()
        {
            // Returns IntPtr.Zero on every path, including after an exception. The real work is
            // the update of connectedDevices and of the Home, Details, Updates and Settings pages.
            List<DeviceInfo> currentConnectedDevices = null;
            try
            {
                CommonService.LogMsg("CheckConnectedDevices");
                currentConnectedDevices = GetConnectedDevices();
                // The settings tab is disabled at the start of every refresh, before either branch
                // runs.
                ViewModelBase.MainWindow.EnableSettingsTab(false);
                // When IsRefreshUIcalled is set, the agent's new version and release notes are
                // fetched again on this refresh.
                if (IsRefreshUIcalled)
                {
                    CommonService.GetAgentNewVersion();
                    CommonService.GetAgentReleaseNotes();
                }
                // If the device being updated was disconnected and the update-failed window is
                // open, the window is closed, the Updates page reset and the flag cleared. With no
                // such window the flag stays set for a later refresh.
                if (UpdatesViewModel.updatedevicedisconnected)
                {
                    if (UpdatesViewModel.deviceUpdateFailedWindow != null)
                    {
                        CommonService.SetMainWindowNormalOpacity();
                        UpdatesViewModel.deviceUpdateFailedWindow.Close();
                        ViewModelBase.UpdateViewModel.SetUpdatesPage();
                        UpdatesViewModel.updatedevicedisconnected = false;
                    }
                }
                // Both a null and an empty list count as no devices connected.
                if (currentConnectedDevices == null || (currentConnectedDevices != null && currentConnectedDevices.Count <= 0))
                {
                    // A disconnect balloon is shown for each device that was known before. The
                    // release-note window of the first one is then closed, and connectedDevices is
                    // set to null.
                    if (connectedDevices != null && connectedDevices.Count > 0)
                    {
                        foreach (DeviceInfo deviceInfo in connectedDevices)
                        {
                            // {0} Device Disconnected
                            DisplayDisconnectedDevicesBallonPopup(deviceInfo);
                        }
                        string productName = string.Empty;
                        if (connectedDevices != null)
                            productName = connectedDevices.FirstOrDefault().deviceName;
                        CommonService.CloseReleaseNoteWindow(productName);
                        connectedDevices = null;
                        // During a cloud or local update, the Updates page is reset only for
                        // devices whose adapter is not EM_OMNI and only when no progress above
                        // zero was received; otherwise it is left as it is.
                        if (UpdatesViewModel.IsCloudUpdateStarted || UpdatesViewModel.IsLocalUpdateStarted)
                        {
                            if (UpdatesViewModel.currentDevice?.IfwAdapter != (int)CPDeviceInterface.EM_OMNI)
                            {
                                if (!UpdatesViewModel.IsProgressBarEventRecieved && UpdatesViewModel.currentDevice?.IfwAdapter != (int)CPDeviceInterface.EM_OMNI)
                                {
                                    ViewModelBase.UpdateViewModel.SetUpdatesPage();
                                }
                            }
                        }
                    }
                    ChangeBusyLightVisibility(false);
                    ChangeAdvancedBusyLightVisibility(false);
                    // Each page is refreshed with connectedDevices, which is null in this branch.
                    ViewModelBase.HomeViewModel.SetHomePage(connectedDevices);
                    ViewModelBase.DetailsViewModel.SetDetailsPage(connectedDevices);
                    ViewModelBase.UpdateViewModel.UpdateDeviceList(connectedDevices);
                    ViewModelBase.SettingsViewModel.UpdateSettingsPage(connectedDevices);
                    // Popup cleanup runs only when no agent-forced update is pending; during a
                    // forced update the open windows are kept.
                    if (UpdatesViewModel.agentForceUpdate == null)
                    {
                        ViewModelBase.UpdateViewModel.ClosePostPoneWindow();
                        CommonService.SetMainWindowNormalOpacity();
                        // Close the popup windows if open.
                        foreach (Window window in System.Windows.Application.Current.Windows)
                        {
                            // Windows are matched by Title. The first group is closed outright.
                            // For the second group, or for any window while a notification window
                            // is open, the main window is set back to gray opacity after the
                            // normal opacity set above.
                            if (window.Title.Equals("AlertWindow") || window.Title.Equals("PostponeUpdateWindow") || window.Title.Equals("BackgroundWindow")
                                || window.Title.Equals("RemoveDeviceWindow") || window.Title.Equals("ConnectDeviceWindow") || window.Title.Equals("ConfigurationStatusWindow"))
                            {
                                window.Close();
                            }

                            if (window.Title.Equals("AboutWindow") || window.Title.Equals("CheckforUpdates") || window.Title.Equals("CheckUpdateStatusWindow")
                               || window.Title.Equals("DeviceUpdateStatusWindow") || window.Title.Equals("CheckforUpdatesFailed")
                               || window.Title.Equals("DeviceUpdateFailedWindow") || hSUNotificationWindow != null || window.Title.Equals("ManagePairedDeviceWindow"))
                            {
                                CommonService.SetMainWindowGrayOpacity();
                            }
                        }
                    }
                    return IntPtr.Zero;
                }
                else
                {
                    // The old list is kept as previouslyConnectedDevices so DecideBalloonPopUp can
                    // compare old and new.
                    previouslyConnectedDevices = connectedDevices;
                    connectedDevices = currentConnectedDevices;
                    // A pending language change consumes its flag once and suppresses the connect
                    // and disconnect balloons for that single refresh.
                    if (!IsLanguageChangeClicked)
                    {
                        DecideBalloonPopUp(connectedDevices, previouslyConnectedDevices);
                    }
                    else
                    {
                        IsLanguageChangeClicked = false;
                    }
                    // The busylight is hidden when no USB device uses the EM_USBCRADLE adapter;
                    // this branch never turns it on. The advanced busylight follows EM_AuraPRO4
                    // USB devices in both directions.
                    if (connectedDevices.Where(x => x.ifwAdapter == (int)CPDeviceInterface.EM_USBCRADLE && x.iIsUsb == true).Count() <= 0)
                    {
                        ChangeBusyLightVisibility(false);
                    }
                    if (connectedDevices.Where(x => x.ifwAdapter == (int)CPDeviceInterface.EM_AuraPRO4 && x.iIsUsb == true).Count() <= 0)
                    {
                        ChangeAdvancedBusyLightVisibility(false);
                    }
                    else
                    {
                        ChangeAdvancedBusyLightVisibility(true);
                    }
                    ViewModelBase.HomeViewModel.SetHomePage(connectedDevices);
                    ViewModelBase.DetailsViewModel.SetDetailsPage(connectedDevices);
                    ViewModelBase.UpdateViewModel.UpdateDeviceList(connectedDevices);
                    ViewModelBase.SettingsViewModel.UpdateSettingsPage(connectedDevices);
                    // The four pages are refreshed in the same order as in the empty branch, now
                    // with the new device list.
                    return IntPtr.Zero;
                }

            }
            catch (Exception ex)
            {
                CommonService.LogError("CheckConnectedDevices : " + ex.Message + ex.StackTrace);
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Handles Softphone profiles
        /// </summary>
        /// <returns></returns>
        public void CheckConnectedSoftphones()
        {
            try
            {
                // Replaces connectedSoftPhoneSettings with the current result; on an exception the
                // old value is kept and the error logged.
                connectedSoftPhoneSettings = GetConnectedSoftPhones();
            }
            catch (Exception ex)
            {
                CommonService.LogError("CheckConnectedSoftphones : " + ex.Message + ex.StackTrace);
            }
        }
        private void DecideBalloonPopUp(List<DeviceInfo> connectedDevices, List<DeviceInfo> previouslyConnectedDevices)
        {
            try
            {
                // With no previous list, every device gets a connect balloon. When the count
                // grows, only the last entry is announced, e.g. going from 1 to 3 devices shows
                // one balloon. An equal count shows no balloon at all.
                if (previouslyConnectedDevices == null)
                {
                    foreach (var deviceInfo in connectedDevices)
                    {
                        // {0} Device connected
                        CommonService.LogMsg("DecideBalloonPopUp - " + deviceInfo.displayName + " " + Properties.Resources.DeviceConnectedMessage);
                        DisplayConnectedDevicesBallonPopup(deviceInfo);
                    }
                }
                else if (previouslyConnectedDevices.Count < connectedDevices.Count)
                {
                    // {0} Device connected
                    CommonService.LogMsg("DecideBalloonPopUp - " + connectedDevices.Last().displayName + " " + Properties.Resources.DeviceConnectedMessage);
                    DisplayConnectedDevicesBallonPopup(connectedDevices.Last());
                }
                else if (previouslyConnectedDevices.Count > connectedDevices.Count)
                {
                    // Disconnected devices are found by deviceName: every previous entry whose
                    // name is absent from the current list. For example, previous [A, B] and
                    // current [A] give [B].
                    List<DeviceInfo> disconnectedDevices = previouslyConnectedDevices.Where(p => !connectedDevices.Any(p2 => p2.deviceName == p.deviceName)).ToList();
                    foreach (DeviceInfo disconnectedDevice in disconnectedDevices)
                    {
                        // {0} Device Disconnected
                        CommonService.LogMsg("DecideBalloonPopUp - " + disconnectedDevice.deviceName + " " + Properties.Resources.DeviceDisconnectedMessage);
                        DisplayDisconnectedDevicesBallonPopup(disconnectedDevice);
                        // If the details page is showing a device that just left, it is rebuilt
                        // from the current device list.
                        if (ViewModelBase.DetailsViewModel.DeviceDetails.ProductName != null)
                        {
                            if (ViewModelBase.DetailsViewModel.DeviceDetails.ProductName == disconnectedDevice.deviceName)
                            {
                                ViewModelBase.DetailsViewModel.SetDetailsPage(connectedDevices);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure here only logs. CheckConnectedDevices has already replaced
                // connectedDevices, so its page refresh still runs.
                CommonService.LogError("DecideBalloonPopUp : " + ex.Message + ex.StackTrace);
            }
        }
        #endregion
    }
}
