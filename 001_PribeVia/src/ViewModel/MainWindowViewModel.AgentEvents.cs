/*
 * Turns each numeric event from the agent into a UI reaction by running it through a single switch
 * in ProcessAgentEvents. The two pointer-sized arguments mean different things in different cases:
 * a 0/1 flag, a progress value for UpdateViewModel.ShowUpdateWindow, or data passed on unchanged,
 * and in some cases they are only logged. Shared state decides which popups open and which events
 * are discarded: the recovery, postpone and update windows held on UpdatesViewModel and
 * OptionsMenuViewModel, hSUNotificationWindow, IsRefreshUIcalled, the update-in-progress flags and
 * initializationFailedCount. Closing a popup is followed by two CommonService opacity calls that
 * bring the main window back to normal. A code that matches no case falls out of the switch and
 * nothing happens.
 */
using System;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Threading;
using HeadSetupProUI.Constants;
using HeadSetupProUI.Model;
using HeadSetupProUI.PopupWindows;
using HeadSetupProUI.Properties;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Text;
using System.Linq;
using System.Globalization;
using System.Windows.Controls;
using Application = System.Windows.Application;
using ComboBox = System.Windows.Controls.ComboBox;
using Microsoft.Win32;
using System.Windows.Forms;
using Clipboard = System.Windows.Clipboard;
using ContextMenu = System.Windows.Controls.ContextMenu;
using MenuItem = System.Windows.Controls.MenuItem;
using MessageBox = System.Windows.MessageBox;
using Timer = System.Timers.Timer;
using UserControl = System.Windows.Controls.UserControl;
using Window = System.Windows.Window;

namespace HeadSetupProUI.ViewModel
{
    public partial class MainWindowViewModel : ViewModelBase
    {
       /// <summary>
       /// Entry point for agent notifications. agentEvent is compared against
       /// AgentEventMap.EventMap members cast to int, and value1/value2 are read only by the cases
       /// that need them. The method returns nothing; all of its work is done through side effects
       /// on windows, view models and shared flags. For example, CALLBACK_INIATILIZATION_DONE with
       /// value1 = 1 sets CommonService.IsCallControlAvailable to true and turns on the options and
       /// settings buttons.
       /// </summary>
       public void ProcessAgentEvents(int agentEvent, IntPtr value1, IntPtr value2)
        {
                // There is no default branch, so an event code with no case leaves every window
                // and flag as it was. Each case casts the enum member to int because agentEvent
                // arrives as a plain integer.
                switch (agentEvent)
                {
                        // A device has entered DFU recovery. Any recovery message already open is
                        // closed first so that only one is on screen, and then a new one is shown.
                        case (int)AgentEventMap.EventMap.CALLBACK_RECOVERY_DEV_IN_DFU:
                            {
                                CommonService.LogMsg("Event " + ((AgentEventMap.EventMap)agentEvent) +
                                                     " - Recieved MSG_RECOVERY_DEV_IN_DFU ");
                                // The main window's opacity is restored only when a window was
                                // actually closed here. If no recovery window was open, the
                                // current opacity is left alone.
                                if (deviceRecoveryMessageWindow != null)
                                {
                                    deviceRecoveryMessageWindow.Close();
                                    // Both opacity calls are made in this order each time a popup
                                    // is closed in this method. The same pair follows every close
                                    // in the recovery and MODI cases below.
                                    CommonService.SetMainWindowNormalOpacity();
                                    CommonService.ResetMainWindowOpacity();
                                }

                                // The recovery message is not shown while the device-update-failed
                                // window is open, so the two popups do not stack. Note that this
                                // case passes false as the first argument, while the
                                // multiple-device variants below pass true.
                                if(UpdatesViewModel.deviceUpdateFailedWindow == null)
                                   ShowDeviceRecoveryMessageWindow(false, (int)MsgConstants.DEVICERECOVERYMESSAGE);

                                break;
                            }
                        // More than one device was found in recovery. Both the main recovery
                        // message and UpdatesViewModel's recovery device window are closed if they
                        // are open, and opacity is reset once for the pair.
                        case (int)AgentEventMap.EventMap.CALLBACK_MULTIPLE_RECOVERY_FOUND:
                            {
                                CommonService.LogMsg("Event " + ((AgentEventMap.EventMap)agentEvent) +
                                                     " - Recieved MSG_MULTIPLE_RECOVERY_FOUND ");
                                if (deviceRecoveryMessageWindow != null || UpdatesViewModel.recoveryDeviceWindow != null)
                                {
                                    if (deviceRecoveryMessageWindow != null)
                                        deviceRecoveryMessageWindow.Close();
                                    if(UpdatesViewModel.recoveryDeviceWindow != null)
                                        UpdatesViewModel.recoveryDeviceWindow.Close();
                                    CommonService.SetMainWindowNormalOpacity();
                                    CommonService.ResetMainWindowOpacity();
                                }

                                // Unlike the single-device case, this message is shown without
                                // checking deviceUpdateFailedWindow. It uses the battery-low /
                                // multiple-devices message code.
                                ShowDeviceRecoveryMessageWindow(true, (int)MsgConstants.BATTERYLOW_MULTIPLEDEVCONNECTED);

                                break;
                            }
                    // MODI counterpart of the DFU recovery case. It uses modiRecoveryMessageWindow
                    // and is gated on UpdatesViewModel.postponeUpdateWindow rather than on the
                    // update-failed window.
                    case (int)AgentEventMap.EventMap.CALLBACK_RECOVERY_MODI_IN_SERVICE_MODE:
                    {
                        CommonService.LogMsg("Event " + ((AgentEventMap.EventMap)agentEvent) +
                                             " - Recieved MSG_RECOVERY_MODI_IN_SERVICE_MODE ");
                        if (modiRecoveryMessageWindow != null)
                        {
                            modiRecoveryMessageWindow.Close();
                            CommonService.SetMainWindowNormalOpacity();
                            CommonService.ResetMainWindowOpacity();
                        }
                        // While a postpone-update window is open, the MODI recovery message is not
                        // shown, although any earlier one has already been closed above.
                        if (UpdatesViewModel.postponeUpdateWindow == null)
                            ShowModiRecoveryMessageWindow(false, (int)MsgConstants.MODIRECOVERYMESSAGE);

                        break;
                    }
                    // Several MODI devices are in recovery. Any earlier MODI message is replaced
                    // by the multiple-devices message.
                    case (int)AgentEventMap.EventMap.CALLBACK_MULTIPLE_MODI_RECOVERY_FOUND:
                    {
                        CommonService.LogMsg("Event " + ((AgentEventMap.EventMap)agentEvent) +
                                             " - Recieved MSG_MULTIPLE_MODI_RECOVERY_FOUND ");
                        if (modiRecoveryMessageWindow != null)
                        {
                            if (modiRecoveryMessageWindow != null)
                                modiRecoveryMessageWindow.Close();
                            
                            CommonService.SetMainWindowNormalOpacity();
                            CommonService.ResetMainWindowOpacity();
                        }

                        // Shown every time this event arrives, whether or not an earlier MODI
                        // window existed.
                        ShowModiRecoveryMessageWindow(true, (int)MsgConstants.MODIMULTIPLEDEVCONNECTED);

                        break;
                    }
                    // The agent asks for recovery popups to be dismissed. Each of the three
                    // possible recovery windows is closed if present. Opacity is reset only when
                    // at least one of them existed, so this event does nothing visible when no
                    // such popup is open.
                    case (int)AgentEventMap.EventMap.CALLBACK_CLOSE_RECOVERY_POPUP:
                    {
                        CommonService.LogMsg("Event " + ((AgentEventMap.EventMap)agentEvent) +
                                             " - Recieved CALLBACK_CLOSE_RECOVERY_POPUP ");
                        if (deviceRecoveryMessageWindow != null || UpdatesViewModel.recoveryDeviceWindow != null || modiRecoveryMessageWindow != null)
                        {
                            if(deviceRecoveryMessageWindow != null)
                                deviceRecoveryMessageWindow.Close();
                            if(UpdatesViewModel.recoveryDeviceWindow != null)
                                UpdatesViewModel.recoveryDeviceWindow.Close();
                            if (modiRecoveryMessageWindow != null)
                                modiRecoveryMessageWindow.Close();
                            CommonService.SetMainWindowNormalOpacity();
                            CommonService.ResetMainWindowOpacity();
                        }

                        break;
                    }
                    // A required file is missing. The recovery message window shows the
                    // FILENOTFOUND text, and then the updates page is rebuilt so that it reflects
                    // the failure.
                    case (int)AgentEventMap.EventMap.CALLBACK_FileNotFound_CONTACT_ADMIN:
                    {
                        CommonService.LogMsg("Event " + ((AgentEventMap.EventMap)agentEvent) +
                                             " - Recieved FileNotFound_CONTACT_ADMIN ");
                        ShowDeviceRecoveryMessageWindow(true, (int)MsgConstants.FILENOTFOUND);
                        UpdateViewModel.SetUpdatesPage();
                        break;
                    }
                    // The agent finished starting up. Call-control availability comes from value1,
                    // and then the options menu, settings buttons and save/restore button are
                    // enabled.
                    case (int)AgentEventMap.EventMap.CALLBACK_INIATILIZATION_DONE:
                        {

                            CommonService.LogMsg("Event " + ((AgentEventMap.EventMap)agentEvent) +
                                                 " - Recieved CALLBACK_INIATILIZATION_DONE ");
                            // Only value1 == 1 counts as available. For example, 0 or 2 both give
                            // false. REFRESHUI later reads this flag to decide whether to check
                            // softphones.
                            CommonService.IsCallControlAvailable = ((int) value1 == 1)?true:false;
                                CommonService.IsControlEnabled = true;
                                OptionsMenuViewModel.EnableOptions(true);
                                SettingsViewModel.EnableAllButtons(true);
                                SettingsViewModel.UpdateSaveRestoreButton(true);
                        }
                        break;
                    // The agent has shut down. IsExitEventCalled is set before the service
                    // interface is released and the exit handler runs, so the flag is already true
                    // while those two calls execute.
                    case (int)AgentEventMap.EventMap.CALLBACK_SHUTDOWN_DONE:
                        {
                            IsExitEventCalled = true;
                            IServiceIntfReleaseInstance();
                            HandleExitApplication();
                        }
                        break;
                    // value1 is passed unchanged to HandleAgentException; it is not interpreted
                    // here.
                    case (int)AgentEventMap.EventMap.AGENT_EXCEPTION:
                        CommonService.LogMsg("Event " + ((AgentEventMap.EventMap)agentEvent));
                        HandleAgentException(value1);
                        break;


                    // value1 is narrowed to int before it reaches the settings view model's
                    // transfer-call callback.
                    case (int)AgentEventMap.EventMap.CALLBACK_TRANSFER_CALL:
                        {
                            CommonService.LogMsg("Event " + ((AgentEventMap.EventMap)agentEvent));
                            SettingsViewModel.CallBackForTransferCall((int)value1);
                            break;
                        }
                    // Opens the HSU notification window only if none is currently referenced, and
                    // dims the main window either way.
                    case (int)AgentEventMap.EventMap.CALLBACK_SHOW_HSU_NOTIFICATION:
                        {
                            CommonService.LogMsg("Event " + ((AgentEventMap.EventMap)agentEvent));
                            if (hSUNotificationWindow == null)
                            {
                                // Creation is queued with BeginInvoke on the dispatcher of the
                                // calling thread at Send priority, so it runs asynchronously after
                                // this method returns. The Closing handler is attached before the
                                // window is popped up.
                                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Send, new Action(() =>
                                {
                                    hSUNotificationWindow = new HSUNotificationWindow();
                                    hSUNotificationWindow.Closing += hSUNotificationWindow_Closing;
                                    CommonService.PopUpWindow(hSUNotificationWindow);
                                }));
                            }

                            // This runs right away, before the queued window creation. It also
                            // runs when a notification window already exists.
                            CommonService.SetMainWindowGrayOpacity();
                            break;
                        }
                    // The agent asks for the UI to be refreshed. IsRefreshUIcalled stays true only
                    // while the device checks run and is cleared afterwards.
                    case (int)AgentEventMap.EventMap.REFRESHUI:
                    {
                        CommonService.LogMsg("Event " + ((AgentEventMap.EventMap) agentEvent) +
                                             " - Recieved to show agent UI ");
                        IsRefreshUIcalled = true;
                        // Softphones are checked only when initialization reported call control as
                        // available; connected devices are always checked.
                        if (CommonService.IsCallControlAvailable)
                        {
                            CheckConnectedSoftphones();
                        }
                        CheckConnectedDevices();
                        IsRefreshUIcalled = false;
                        break;
                    }
                    // The update-done callback is only logged; no UI state changes.
                    case (int)AgentEventMap.EventMap.CALLBACK_UPDATE_DONE:
                        CommonService.LogMsg("Event " + ((AgentEventMap.EventMap)agentEvent) +
                                             " - Recieved CALLBACK_UPDATE_DONE ");
                        break;
                    // Updates are available. The Updates tab is flagged for focus, the device list
                    // is re-read under the refresh flag, and a balloon announces the updates.
                    case (int)AgentEventMap.EventMap.UPDATES_AVAILABLE:
                        {
                            CommonService.LogMsg("Event " + ((AgentEventMap.EventMap) agentEvent) +
                                                 " - Recieved UPDATE AVAILABLE ");
                            IsUpdateTabFocus = true;
                            IsRefreshUIcalled = true;
                            CheckConnectedDevices();
                            ShowBallonPopUp(Resources.UpdatesAvailable);
                            IsRefreshUIcalled = false;
                        }
                        break;
                    // A forced update is available. It is handled in one of three ways, checked in
                    // this order: discarded back to the agent, silently ignored, or shown.
                    case (int)AgentEventMap.EventMap.UPDATE_AVAILABLE_FORCE:
                        CommonService.LogMsg("LOG -> " + DateTime.Now +
                                             " :  Event 2329 Recieved FORCE UPDATE AVAILABLE ");
                        // When the check-for-updates window or the update-status window is open,
                        // the forced update is declined through IDiscardForceUpdate and no popup
                        // is shown.
                        if (OptionsMenuViewModel.checkforupdatewindow != null || OptionsMenuViewModel.updatestatuswindowForUpdateAvailable != null)
                        {
                            CommonService.IUILog("Discarding UPDATE_AVAILABLE_FORCE popup window when Check for Updates is in progress");
                            IDiscardForceUpdate();
                            break;
                        }

                        // If a local or cloud update is already running, the event is dropped.
                        // Unlike the branch above, nothing is sent back to the agent.
                        if (UpdatesViewModel.IsLocalUpdateStarted || UpdatesViewModel.IsCloudUpdateStarted)
                        {
                            break;
                        }
                        else
                        {
                            // No conflicting window and no update running: the forced-upgrade
                            // popup is shown.
                            UpdateViewModel.ShowForceUpgrades();
                            break;
                        }
                        
                    // Forced update for the agent itself. It uses the same discard rule as
                    // UPDATE_AVAILABLE_FORCE but does not check whether a local or cloud update is
                    // running.
                    case (int)AgentEventMap.EventMap.UPDATE_AVAILABLE_FORCE_AGENT:
                        CommonService.LogMsg("LOG -> " + DateTime.Now +
                                             " :  Event 2330 Recieved FORCE UPDATE AVAILABLE FOR AGENT ");
                        if (OptionsMenuViewModel.checkforupdatewindow != null || OptionsMenuViewModel.updatestatuswindowForUpdateAvailable != null)
                        {
                            CommonService.IUILog("Discarding UPDATE_AVAILABLE_FORCE_AGENT popup window when Check for Updates is in progress");
                            IDiscardForceUpdate();
                            break;
                        }

                        UpdateViewModel.ShowForceUpdateForAgent();
                        break;
                    // Heartbeat acknowledgements are only logged.
                    case (int)AgentEventMap.EventMap.CALLBACK_HEARTBEAT_DONE:
                        CommonService.LogMsg("Event " + ((AgentEventMap.EventMap)agentEvent) +
                                             " - Recieved CALLBACK_HEARTBEAT_DONE ");
                        break;
                    #region update progress
                    // value1 and value2 are only written to the log here; the progress bar is
                    // started without them.
                    case (int)AgentEventMap.EventMap.SHOW_PROGRESS_BAR:
                        CommonService.LogMsg("Event " + ((AgentEventMap.EventMap)agentEvent) +
                                             " - Show Progress Bar " + " value1 " +
                                             value1 + " value2 " + value2);
                        UpdateViewModel.StartProgressBar();
                        break;
                    // Besides enabling the OK button on the progress window, this clears
                    // IsSilentUpdate. That is the only place in this method where the flag is
                    // cleared without conditions.
                    case (int)AgentEventMap.EventMap.ENABLE_OK_BUTTON:
                        CommonService.LogMsg("Event " + ((AgentEventMap.EventMap)agentEvent) +
                                             " - Enable OK Button ");
                        UpdateViewModel.EnableOkButtonForProgressBar();
                        UpdateViewModel.IsSilentUpdate = false;
                        break;
                    // This and the following status cases share one pattern. A localized status
                    // string and value2 go to ShowUpdateWindow as the progress value, and value1
                    // is only logged.
                    case (int)AgentEventMap.EventMap.FW_RECONFIGURE_COMPLETED:
                        CommonService.LogMsg("Event " + ((AgentEventMap.EventMap)agentEvent) +
                                             " - Reconfigure completed " + " value1 " +
                                             value1 + " value2 " + value2);
                        UpdateViewModel.ShowUpdateWindow(Resources.ReconfigureCompleted, value2);
                        break;
                    case (int)AgentEventMap.EventMap.FW_DOWNLOAD_COMPLETED:
                        CommonService.LogMsg("Event " + ((AgentEventMap.EventMap)agentEvent) +
                                             " - Download completed " + " value1 " +
                                             value1 + " value2 " + value2);
                        UpdateViewModel.ShowUpdateWindow(Resources.DownloadCompleted, value2);
                        break;
                    case (int)AgentEventMap.EventMap.FW_MANIFEST_COMPLETED:
                        CommonService.LogMsg("Event " + ((AgentEventMap.EventMap)agentEvent) +
                                             " - Manifest completed " + " value1 " +
                                             value1 + " value2 " + value2);
                       UpdateViewModel.ShowUpdateWindow(Resources.ManifestCompleted, value2);
                        break;
                    case (int)AgentEventMap.EventMap.FW_UPLOAD_COMPLETED:
                        CommonService.LogMsg("Event " + ((AgentEventMap.EventMap)agentEvent) +
                                             " - Upload completed " + " value1 " +
                                             value1 + " value2 " + value2);
                        UpdateViewModel.ShowUpdateWindow(Resources.UploadCompleted, value2);
                        break;
                    // Marks the base stage as started. HS_CHECKING clears the same flag later in
                    // the sequence.
                    case (int)AgentEventMap.EventMap.FW_DEVICE_START_RECONFIGURE:
                        UpdatesViewModel.IsBaseStarted = true;
                        CommonService.LogMsg("Event " + ((AgentEventMap.EventMap)agentEvent) +
                                             " - Reconfiguring... " + " value1 " +
                                             value1 + " value2 " + value2);
                        UpdatesViewModel.IsBaseStarted = true;
                        UpdateViewModel.ShowUpdateWindow(Resources.Reconfiguring, value2);
                        break;
                    case (int)AgentEventMap.EventMap.DEVICE_START_DOWNLOAD:
                        CommonService.LogMsg("Event " + ((AgentEventMap.EventMap)agentEvent) +
                                             " - Downloading... " + " value1 " +
                                             value1 + " value2 " + value2);
                        UpdateViewModel.ShowUpdateWindow(Resources.Downloading, value2);
                        break;
                    case (int)AgentEventMap.EventMap.DEVICE_START_MANIFEST:
                        CommonService.LogMsg("Event " + ((AgentEventMap.EventMap)agentEvent) +
                                             " - Verifying... " + " value1 " +
                                             value1 + " value2 " + value2);
                        UpdateViewModel.ShowUpdateWindow(Resources.Verifying, value2);
                        break;
                    case (int)AgentEventMap.EventMap.DEVICE_START_UPLOAD:
                        CommonService.LogMsg("Event " + ((AgentEventMap.EventMap)agentEvent) +
                                             " - Uploading... " + " value1 " +
                                             value1 + " value2 " + value2);
                        UpdateViewModel.ShowUpdateWindow(Resources.Uploading, value2);
                        break;
                    case (int)AgentEventMap.EventMap.DEVICE_INITIALIZATION:
                        CommonService.LogMsg("Event " + ((AgentEventMap.EventMap)agentEvent) +
                                             " - Device initializing... " + " value1 " +
                                             value1 + " value2 " + value2);
                        UpdateViewModel.ShowUpdateWindow(Resources.DeviceInitialising, value2);
                        break;
                    case (int)AgentEventMap.EventMap.DEVICE_ENTERING_DFU_MODE:
                        CommonService.LogMsg("Event " + ((AgentEventMap.EventMap)agentEvent) +
                                             " - Entering in dfu mode... " + " value1 " +
                                             value1 + " value2 " + value2);
                        UpdateViewModel.ShowUpdateWindow(Resources.DfuMode, value2);
                        break;
                    // The update failed. The progress window is set to 100 with the failure text
                    // no matter what value2 holds.
                    case (int)AgentEventMap.EventMap.UPDATE_FAILED:
                        CommonService.LogMsg("Event " + ((AgentEventMap.EventMap)agentEvent) +
                                             " - Update failed " + " value1 " +
                                             value1 + " value2 " + value2);
                        UpdateViewModel.ShowUpdateWindow(Resources.UpdateFailed, (IntPtr)100);
                        // A ringtone upload goes through the same update events. If one was
                        // running, its failure message replaces the general one, and the upload
                        // flag, grid hit-testing and other controls are restored so that settings
                        // can be edited again.
                        if (SettingsViewModel.IsRingtoneUploadStarted)
                        {
                            ShowBallonPopUp(Resources.RingtoneUploadFailureMsg);
                            SettingsViewModel.IsRingtoneUploadStarted = false;
                            SettingsViewModel.DatagridHitTestVisibility = true;
                            SettingsViewModel.RefreshSettingsPage();
                            SettingsViewModel.EnableOtherControlDuringConfiguration(true);
                        }
                        else
                            ShowBallonPopUp(Resources.UpdateFailed);
                        // Runs in both branches: the failed devices are recorded, and
                        // IsUpdateFailed stays set for later checks.
                        UpdateViewModel.SetFailureUpdateDevicesList();
                        UpdatesViewModel.IsUpdateFailed = true;
                        break;
                    // DECT base update succeeded. The log labels this event as UPDATE_SUCCESSFUL.
                    // Progress is set to 100, the device is marked successful, and a DECT headset
                    // entry is added so it can be updated next.
                    case (int)AgentEventMap.EventMap.FWUEVT_DECT_BASE_UPDATE_SUCCESSFUL:
                        CommonService.LogMsg("Event " + AgentEventMap.EventMap.UPDATE_SUCCESSFUL +
                                             " -dect base Update completed " + " value1 " +
                                             value1 + " value2 " + value2);
                        UpdateViewModel.ShowUpdateWindow(Resources.BaseUptodate, (IntPtr)100);
                        UpdateViewModel.SetSuccessfullUpdateDevicesList();
                        UpdateViewModel.AddDectHeadsetDevice();
                        ShowBallonPopUp(Resources.UpdateCompleted);
                        break;
                    // DECT headset update succeeded. This is the reverse of the base case: the
                    // DECT headset entry is removed after the device is marked successful.
                    case (int)AgentEventMap.EventMap.FWUEVT_DECT_HS_UPDATE_SUCCESSFUL:
                        CommonService.LogMsg("Event " + AgentEventMap.EventMap.UPDATE_SUCCESSFUL +
                                             " - dect headset Update completed " + " value1 " +
                                             value1 + " value2 " + value2);
                        UpdateViewModel.ShowUpdateWindow(Resources.HeadsetUptodate, (IntPtr)100);
                        UpdateViewModel.SetSuccessfullUpdateDevicesList();
                        UpdateViewModel.RemoveDectHeadsetDevice();
                        ShowBallonPopUp(Resources.UpdateCompleted);
                        break;
                    // General update success. Progress is set to 100 and the device list is marked
                    // successful before the message is chosen.
                    case (int)AgentEventMap.EventMap.UPDATE_SUCCESSFUL:
                        CommonService.LogMsg("Event " + ((AgentEventMap.EventMap)agentEvent) +
                                             " - Update completed " + " wParam " + " value1 " +
                                              value1 + " value2 " + value2);
                        UpdateViewModel.ShowUpdateWindow(Resources.UpdateSuccessful, (IntPtr)100);
                        UpdateViewModel.SetSuccessfullUpdateDevicesList();
                        // A ringtone upload that finishes here gets its own success balloon, and
                        // the settings page is unlocked the same way as in the failure path.
                        if (SettingsViewModel.IsRingtoneUploadStarted)
                        {
                            ShowBallonPopUp(Resources.RingtoneUploadSuccessMsg);
                            SettingsViewModel.IsRingtoneUploadStarted = false;
                            SettingsViewModel.DatagridHitTestVisibility = true;
                            SettingsViewModel.RefreshSettingsPage();
                            SettingsViewModel.EnableOtherControlDuringConfiguration(true);  
                        }
                        else
                        {
                            ShowBallonPopUp(Resources.UpdateCompleted);
                        }

                        // IsSilentUpdate is cleared here only for a current device whose
                        // DevicePath contains "MasterHSPaired@". For example, a silent update of
                        // any other device stays silent until ENABLE_OK_BUTTON clears the flag.
                        if (UpdateViewModel.IsSilentUpdate && (UpdatesViewModel.currentDevice!=null) && (UpdatesViewModel.currentDevice.DevicePath.Contains("MasterHSPaired@")))
                            UpdateViewModel.IsSilentUpdate = false;
                        break;
                    // The patch and device error cases below are logged through LogError, not
                    // LogMsg. Each one fills the progress window to 100 with its own message.
                    case (int)AgentEventMap.EventMap.PATCH_VERIFICATION_FAILED:
                        CommonService.LogError("Event " + ((AgentEventMap.EventMap)agentEvent) +
                                             " - Patch verification failed " + " value1 " +
                                             value1 + " value2 " + value2);
                        UpdateViewModel.ShowUpdateWindow(Resources.PatchVerificationFailed, (IntPtr)100);
                        break;
                    // This failure comes with a long explanatory log line. The user sees only the
                    // short FailedToHandlePatchFile resource text.
                    case (int)AgentEventMap.EventMap.FAILED_TO_HANDLE_PATCH_FILE:
                        CommonService.LogError("Event " + ((AgentEventMap.EventMap)agentEvent) +
                                             " - FAILED to handle patch file: existing version of firmware DOES NOT support upgrade/verification using USB. Please, use SPoC Toolbox application and I2C or UART interface to upgrade/verify the firmware." + " value1 " +
                                             value1 + " value2 " + value2);
                        UpdateViewModel.ShowUpdateWindow(Resources.FailedToHandlePatchFile, (IntPtr)100);
                        break;
                    case (int)AgentEventMap.EventMap.INVALID_PATCH_FILE:
                        CommonService.LogError("Event " + ((AgentEventMap.EventMap)agentEvent) +
                                             " - Invalid patch file" + " value1 " +
                                             value1 + " value2 " + value2);
                        UpdateViewModel.ShowUpdateWindow(Resources.InvalidPatchFile, (IntPtr)100);
                        break;
                    case (int)AgentEventMap.EventMap.PATCH_FILE_EMPTY:
                        CommonService.LogError("Event " + ((AgentEventMap.EventMap)agentEvent) +
                                             " - Patch file is empty" + " value1 " +
                                             value1 + " value2 " + value2);
                        UpdateViewModel.ShowUpdateWindow(Resources.EmptyPatchFile, (IntPtr)100);
                        break;
                    // Another application holding the HID device ends the update. The user gets a
                    // dedicated message.
                    case (int)AgentEventMap.EventMap.ANOTHER_HID_DEVICE_RUNNING:
                        CommonService.LogError("Event " + ((AgentEventMap.EventMap)agentEvent) +
                                             " - Another tool/application using HID device is running, so update exiting..." + " value1 " +
                                             value1 + " value2 " + value2);
                        UpdateViewModel.ShowUpdateWindow(Resources.HIDDeviceRunning, (IntPtr)100);
                        break;
                    case (int)AgentEventMap.EventMap.DEVICE_NOT_CONNECTED:
                        CommonService.LogError("Event " + ((AgentEventMap.EventMap)agentEvent) +
                                             " - Device is not connected..." + " value1 " +
                                             value1 + " value2 " + value2);
                        UpdateViewModel.ShowUpdateWindow(Resources.DeviceNotConnected, (IntPtr)100);
                        break;
                    // The base, dongle and headset stage cases log a timestamp, the numeric event
                    // code and both values as ints. They then pass value2 to ShowUpdateWindow as
                    // the progress value.
                    case (int)AgentEventMap.EventMap.BASE_CHECKING:
                        CommonService.LogMsg("Event " + DateTime.Now + " : Base checking " + " Event " +
                                            (int) AgentEventMap.EventMap.BASE_CHECKING + " " +
                                            " value1 " + ((int) value1) + " value2 " + ((int) value2));
                        UpdateViewModel.ShowUpdateWindow(Resources.BaseChecking, value2);
                        break;
                    case (int)AgentEventMap.EventMap.BASE_WRITING:
                        CommonService.LogMsg("Event " + DateTime.Now + " :  Base writing " + " Event " +
                                            (int) AgentEventMap.EventMap.BASE_WRITING + " " +
                                            " value1 " + ((int) value1) + " value2 " + ((int) value2));
                        UpdateViewModel.ShowUpdateWindow(Resources.BaseWriting, value2);
                        break;
                    // Progress for a dongle update is shown under the generic Updating text.
                    case (int)AgentEventMap.EventMap.FWUEVT_UPDATE_IN_PROGRESS:
                         CommonService.LogMsg("Event " + DateTime.Now + " :  D3 dongle update " + " Event " +
                                             (int) AgentEventMap.EventMap.FWUEVT_UPDATE_IN_PROGRESS + " " +
                                             " value1 " + ((int) value1) + " value2 " + ((int) value2));
                        UpdateViewModel.ShowUpdateWindow(Resources.Updating, value2);
                        break;
                    // Besides showing the finalizing text, the PIC stage also calls
                    // ChangeProgressStatus. It is the only progress stage in this method that does
                    // so.
                    case (int)AgentEventMap.EventMap.FWUEVT_PICUPDATE_IN_PROGRESS:
                        CommonService.LogMsg("Event " + DateTime.Now + " :  PIC update " + " Event " +
                                             (int) AgentEventMap.EventMap.FWUEVT_PICUPDATE_IN_PROGRESS + " " +
                                             " value1 " + ((int) value1) + " value2 " + ((int) value2));
                        UpdateViewModel.ShowUpdateWindow(Resources.FinalizingUpdate, value2);
                        UpdateViewModel.ChangeProgressStatus();
                        break;
                    case (int)AgentEventMap.EventMap.BASE_VERIFYING:
                        CommonService.LogMsg("Event " + DateTime.Now + " :  Base verifying " + " Event " +
                                             (int) AgentEventMap.EventMap.BASE_VERIFYING + " " +
                                             " value1 " + ((int) value1) + " value2 " + ((int) value2));
                        UpdateViewModel.ShowUpdateWindow(Resources.BaseVerifying, value2);
                        break;
                    case (int)AgentEventMap.EventMap.DONGLE_CHECKING:
                        CommonService.LogMsg("Event " + DateTime.Now + " : Dongle checking " + " Event " +
                                             (int) AgentEventMap.EventMap.DONGLE_CHECKING + " " +
                                             " value1 " + ((int) value1) + " value2 " + ((int) value2));
                        UpdateViewModel.ShowUpdateWindow(Resources.DongleChecking, value2);
                        break;
                    case (int)AgentEventMap.EventMap.DONGLE_WRITING:
                        CommonService.LogMsg("Event " + DateTime.Now + " : Dongle writing " + " Event " +
                                             (int) AgentEventMap.EventMap.DONGLE_WRITING + " " +
                                             " value1 " + ((int) value1) + " value2 " + ((int) value2));
                        UpdateViewModel.ShowUpdateWindow(Resources.DongleWriting, value2);
                        break;
                    case (int)AgentEventMap.EventMap.DONGLE_VERIFYING:
                        CommonService.LogMsg("Event " + DateTime.Now + " : Dongle verifying " + " Event " +
                                             (int) AgentEventMap.EventMap.DONGLE_VERIFYING + " " +
                                             " value1 " + ((int) value1) + " value2 " + ((int) value2));
                        UpdateViewModel.ShowUpdateWindow(Resources.DongleVerifying, value2);
                        break;
                    // The reboot stage passes IntPtr.Zero, so the progress value is zero whatever
                    // the agent sent.
                    case (int)AgentEventMap.EventMap.FWUEVT_REBOOT_DEVICE:
                        CommonService.LogMsg("Event " + DateTime.Now + " : Device Reboot " + " Event ");
                        UpdateViewModel.ShowUpdateWindow(Resources.DeviceReboot,IntPtr.Zero);
                        break;
                  
                  // Only selects the current device for the headset progress that follows. No
                  // window is shown for this event.
                  case (int) AgentEventMap.EventMap.CALLBACK_SHOW_HS_PROGRESS_BAR:
                        UpdateViewModel.SetCurrentDevice();
                        CommonService.LogMsg("Event " + DateTime.Now + " :  - Recieved CALLBACK_SHOW_HS_PROGRESS_BAR " +
                                             " value1" + value1 + " value2" + value2);
                        break;

                  // Clears the IsBaseStarted flag that FW_DEVICE_START_RECONFIGURE sets, before
                  // the headset checking status is shown.
                  case (int) AgentEventMap.EventMap.HS_CHECKING:
                        UpdatesViewModel.IsBaseStarted = false;
                        CommonService.LogMsg("Event " + DateTime.Now + " : HS checking " + " Event " +
                                             (int) AgentEventMap.EventMap.HS_CHECKING + " " +
                                             " value1 " + ((int) value1) + " value2 " + ((int) value2));
                        UpdateViewModel.ShowUpdateWindow(Resources.HSChecking, value2);
                        break;

                  case (int) AgentEventMap.EventMap.HS_WRITING:
                        CommonService.LogMsg("Event " + DateTime.Now + " :  HS writing " + " Event " +
                                             (int) AgentEventMap.EventMap.HS_WRITING + " " +
                                             " value1 " + ((int) value1) + " value2 " + ((int) value2));
                        UpdateViewModel.ShowUpdateWindow(Resources.HSWriting, value2);
                        break;
                  case (int) AgentEventMap.EventMap.HS_VERIFYING:
                        CommonService.LogMsg("Event " + DateTime.Now + " : HS verifying " + " Event " +
                                             (int) AgentEventMap.EventMap.HS_VERIFYING + " " +
                                             " value1 " + ((int) value1) + " value2 " + ((int) value2));
                        UpdateViewModel.ShowUpdateWindow(Resources.HSVerifying, value2);
                        break;
                    
                    // The log line for this event uses the CALLBACK_PAIRED_DEVICE_NOTIFICATION
                    // name. The cradle prompt is skipped while the check-for-updates window is
                    // open.
                    case (int)AgentEventMap.EventMap.CALLBACK_PUT_HEADSET_ON_CRADLE:
                        CommonService.LogMsg("Event " + AgentEventMap.EventMap.CALLBACK_PAIRED_DEVICE_NOTIFICATION +
                                             " - Recieved PUT_HEADSET_ON_CRADLE ");

                        if (OptionsMenuViewModel.checkforupdatewindow != null)
                        {
                            CommonService.IUILog("Discarding PUT_HEADSET_ON_CRADLE popup window when Check for Updates is in progress");
                            break;
                        }
                        // Whatever UpdatesViewModel.currentDevice holds is passed on, without a
                        // null check here.
                        UpdateViewModel.ShowPutHeadsetOnCradleWindow(UpdatesViewModel.currentDevice);
                        break;

                    // The discard check comes before the log line, so a discarded notification is
                    // recorded only through IUILog.
                    case (int)AgentEventMap.EventMap.CALLBACK_PAIRED_DEVICE_NOTIFICATION:
                        if (OptionsMenuViewModel.checkforupdatewindow != null)
                        {
                            CommonService.IUILog("Discarding CALLBACK_PAIRED_DEVICE_NOTIFICATION popup window when Check for Updates is in progress");
                            break;
                        }
                        CommonService.LogMsg("Event " + AgentEventMap.EventMap.CALLBACK_PAIRED_DEVICE_NOTIFICATION +
                                             " - Recieved CALLBACK_PAIRED_DEVICE_NOTIFICATION ");

                        // The forced-update-started flag is cleared before the connect prompt. The
                        // prompt appears only when a current device is set.
                        PostponeUpdateWindow.IsForceUpdateStarted = false;
                        if (UpdatesViewModel.currentDevice != null)
                        {
                            UpdateViewModel.ShowConnectDeviceWindow(UpdatesViewModel.currentDevice);
                        }
                        break;
                    // Duplex device update is triggered. If check-for-updates is open, the event
                    // is dropped. Otherwise the UI switches to the Updates tab and re-reads the
                    // connected devices.
                    case (int)AgentEventMap.EventMap.TRIGGER_DUPLEX_DEVICE_UPDATE:

                        if (OptionsMenuViewModel.checkforupdatewindow != null)
                        {
                            CommonService.IUILog("Discarding TRIGGER_DUPLEX_DEVICE_UPDATE popup window when Check for Updates is in progress");
                            break;
                        }
                        CommonService.LogMsg("Event " + AgentEventMap.EventMap.TRIGGER_DUPLEX_DEVICE_UPDATE +
                                             " - Recieved TRIGGER_DUPLEX_DEVICE_UPDATE ");

                        MainWindow.SwitchToOtherTab(TabItems.TabSelectionEnum.UpdatesTab);
                        CheckConnectedDevices();
                        
                        // When an update is already running, the tab switch and device refresh
                        // have still happened, but no new update popup opens.
                        if (UpdatesViewModel.IsLocalUpdateStarted || UpdatesViewModel.IsCloudUpdateStarted)
                        {
                            break;
                        }
                        else
                        {
                            // connectedDevices is passed as it stands after the
                            // CheckConnectedDevices call above.
                            UpdateViewModel.ShowSpDeviceUpdate(connectedDevices);
                            break;
                        }
                        
                    // The agent withdraws forced-update popups. The pending forced-update list and
                    // the agent forced update are both cleared before the postpone window is
                    // closed.
                    case (int)AgentEventMap.EventMap.CALLBACK_REMOVE_FORCE_POPUP_NOTIFICATION:
                        CommonService.LogMsg("Event " + AgentEventMap.EventMap.CALLBACK_REMOVE_FORCE_POPUP_NOTIFICATION +
                                             " - Recieved CALLBACK_REMOVE_FORCE_POPUP_NOTIFICATION ");
                        UpdatesViewModel.forceUpdatesList = null;
                        if (UpdatesViewModel.agentForceUpdate != null)
                        {
                            UpdatesViewModel.agentForceUpdate = null;
                        }
                        UpdateViewModel.ClosePostPoneWindow();
                        break;

                    // IsDeviceNotInList is set before SetUpdatesPage, so the rebuilt page can see
                    // it.
                    case (int)AgentEventMap.EventMap.MSG_NOT_IN_DEVICE_LIST:
                        CommonService.LogMsg("Event " + AgentEventMap.EventMap.MSG_NOT_IN_DEVICE_LIST +
                                             " - Recieved MSG_NOT_IN_DEVICE_LIST ");
                        UpdatesViewModel.IsDeviceNotInList = true;

                        UpdateViewModel.SetUpdatesPage();
                        break;
                    // The check-for-updates cases below each map the event to one status text for
                    // HandleCheckforUpdates. A cancelled check is shown with the
                    // CancellingDownload text.
                    case (int)AgentEventMap.EventMap.CALLBACK_DOWNLOADING_CFU:
                        CommonService.LogMsg("Event " + AgentEventMap.EventMap.CALLBACK_DOWNLOADING_CFU +
                                             " - Recieved CALLBACK_DOWNLOADING_CFU ");
                        OptionsMenuViewModel.HandleCheckforUpdates(Resources.DownloadingUpdates);
                        break;
                    case (int)AgentEventMap.EventMap.CALLBACK_NO_UPDFATES_CFU:
                        CommonService.LogMsg("Event " + AgentEventMap.EventMap.CALLBACK_NO_UPDFATES_CFU +
                                             " - Recieved CALLBACK_NO_UPDFATES_CFU ");
                        OptionsMenuViewModel.HandleCheckforUpdates(Resources.UpToDate);
                        break;
                    case (int)AgentEventMap.EventMap.CALLBACK_UPDATE_AVAILABLE_CFU:
                        CommonService.LogMsg("Event " + AgentEventMap.EventMap.CALLBACK_UPDATE_AVAILABLE_CFU +
                                             " - Recieved CALLBACK_UPDATE_AVAILABLE_CFU ");
                        OptionsMenuViewModel.HandleCheckforUpdates(Resources.UpdatesAvailable);
                        break;
                    case (int)AgentEventMap.EventMap.CALLBACK_CHECK_FOR_UPDATE_FAILED:
                        CommonService.LogMsg("Event " + AgentEventMap.EventMap.CALLBACK_CHECK_FOR_UPDATE_FAILED +
                                             " - Recieved CALLBACK_CHECK_FOR_UPDATE_FAILED ");
                        OptionsMenuViewModel.HandleCheckforUpdates(Resources.UpdateFailed);
                        break;
                    case (int)AgentEventMap.EventMap.CALLBACK_CHECK_FOR_UPDATES_CANCELLED:
                        CommonService.LogMsg("Event " + AgentEventMap.EventMap.CALLBACK_CHECK_FOR_UPDATES_CANCELLED +
                                             " - Recieved CALLBACK_CHECK_FOR_UPDATES_CANCELLED ");
                        OptionsMenuViewModel.HandleCheckforUpdates(Resources.CancellingDownload);
                        break;

                    // A wrong file name fails the update. The progress window is set to 100 with
                    // the failure text, other popups are closed, and the failed window opens with
                    // flags (true, false).
                    case (int)AgentEventMap.EventMap.CALLBACK_INCORRECT_FILENAME:
                        CommonService.LogMsg("Event " + AgentEventMap.EventMap.CALLBACK_INCORRECT_FILENAME +
                                             " - Recieved CALLBACK_INCORRECT_FILENAME ");
                        UpdateViewModel.ShowUpdateWindow(Resources.UpdateFailed, (IntPtr)100);
                        UpdateViewModel.ClosePopupWindowDuringUpdate();
                        UpdateViewModel.ShowUpdateFailedWindow(true, false);
                        // For a ringtone upload, a recovery message with the incorrect-file-name
                        // code is also shown, and the settings page is unlocked the same way as in
                        // the other ringtone paths.
                        if (SettingsViewModel.IsRingtoneUploadStarted)
                        {
                            ShowDeviceRecoveryMessageWindow(true, (int)MsgConstants.VP_INCORRECT_FILENAME);
                            SettingsViewModel.IsRingtoneUploadStarted = false;
                            SettingsViewModel.DatagridHitTestVisibility = true;
                            SettingsViewModel.RefreshSettingsPage();
                            SettingsViewModel.EnableOtherControlDuringConfiguration(true);
                        }
                        break;
                    // Same sequence as an incorrect file name, but the failed window gets (false,
                    // true) and no ringtone handling is done.
                    case (int)AgentEventMap.EventMap.CALLBACK_MAJORFIRMWARE_DOWNGRADE:
                        CommonService.LogMsg("Event " + AgentEventMap.EventMap.CALLBACK_MAJORFIRMWARE_DOWNGRADE +
                                             " - Recieved CALLBACK_MAJORFIRMWARE_DOWNGRADE ");
                        UpdateViewModel.ShowUpdateWindow(Resources.UpdateFailed, (IntPtr)100);
                        UpdateViewModel.ClosePopupWindowDuringUpdate();
                        UpdateViewModel.ShowUpdateFailedWindow(false, true);
                        break;

                    // Saving the configuration succeeded or failed; the result goes to the
                    // settings view model as a bool.
                    case (int)AgentEventMap.EventMap.CALLBACK_CONFIG_SUCCESS:
                        CommonService.LogMsg("Event " + AgentEventMap.EventMap.CALLBACK_CONFIG_SUCCESS +
                                             " - Recieved CALLBACK_CONFIG_SUCCESS ");
                        SettingsViewModel.GetSaveConfigurationStatus(true);
                        break;
                    case (int)AgentEventMap.EventMap.CALLBACK_CONFIG_FAILED:
                        CommonService.LogMsg("Event " + AgentEventMap.EventMap.CALLBACK_CONFIG_FAILED +
                                             " - Recieved CALLBACK_CONFIG_FAILED ");
                        SettingsViewModel.GetSaveConfigurationStatus(false);
                        break;

                    // Shows and closes the dongle alert through the same remove-device message
                    // window that the in-call cases use.
                    case ((int)AgentEventMap.EventMap.CALLBACK_SHOW_MOMO_UPDATE_POPUP):
                        CommonService.LogMsg("Event " + AgentEventMap.EventMap.CALLBACK_SHOW_MOMO_UPDATE_POPUP +
                                                 " - Recieved CALLBACK_SHOW_MOMO_UPDATE_POPUP ");
                        UpdateViewModel.ShowRemoveDeviceMessage(Resources.BTDDongleAlertMsg);
                        break;
                    case ((int)AgentEventMap.EventMap.CALLBACK_CLOSE_MOMO_UPDATE_POPUP):
                        CommonService.LogMsg("Event " + AgentEventMap.EventMap.CALLBACK_CLOSE_MOMO_UPDATE_POPUP +
                                                     " - Recieved CALLBACK_CLOSE_MOMO_UPDATE_POPUP ");
                        CloseRemoveDevicePopup();
                        break;

                    // An update was cancelled because the device is in a call. Any earlier
                    // remove-device popup is closed first so the new message replaces it.
                    case (int)(AgentEventMap.EventMap.CALLBACK_DEVICE_IN_CALL):
                        CommonService.LogMsg("Event " + AgentEventMap.EventMap.CALLBACK_DEVICE_IN_CALL +
                                                 " - Recieved CALLBACK_DEVICE_IN_CALL ");
                        CloseRemoveDevicePopup();
                        // SelectedDeviceId is updated only when a current device exists. Otherwise
                        // it keeps whatever value it had before.
                        if(UpdatesViewModel.currentDevice!=null)
                        RemoveDeviceWindow.SelectedDeviceId = UpdatesViewModel.currentDevice.DeviceId;
                        UpdateViewModel.ShowRemoveDeviceMessage(Resources.UpdateCancelForDeviceInCall);
                        // After the message, the update view model's controls are enabled again.
                        UpdateViewModel.EnableAllControls();
                        break;

                    // Saving configuration was cancelled because the device is busy. The save
                    // button and other settings controls are re-enabled in every case.
                    case (int)(AgentEventMap.EventMap.CALLBACK_DEVICE_IN_CALL_CONFIG):
                        CommonService.LogMsg("Event " + AgentEventMap.EventMap.CALLBACK_DEVICE_IN_CALL_CONFIG +
                                                 " - Recieved CALLBACK_DEVICE_IN_CALL_CONFIG ");
                        CloseRemoveDevicePopup();
                        SettingsViewModel.EnableOtherControlDuringConfiguration(true);
                        SettingsViewModel.IsSaveButtonEnabled = true;
                        // value1 chooses the message: 0 means the device is in a call, 1 means
                        // music is playing. Any other value shows no message, but the buttons are
                        // still restored.
                        if ((int)value1 == 0)
                            UpdateViewModel.ShowRemoveDeviceMessage(Resources.ConfigCancelForDeviceInCall);
                        else
                            if ((int)value1 == 1)
                            UpdateViewModel.ShowRemoveDeviceMessage(Resources.ConfigCancelForDeviceInMusic);
                        SettingsViewModel.UpdateSaveRestoreButton(true);
                        break;
                    case (int)AgentEventMap.EventMap.CALLBACK_CC_REDIAL:
                        CommonService.LogMsg(
                            $"Event {AgentEventMap.EventMap.CALLBACK_CC_REDIAL} - Recieved CALLBACK_CC_REDIAL ");
                        GetSoftphoneNameForRedial();
                        break;
                    // The raw value1 is passed to ChangeIconState without conversion.
                    case (int)AgentEventMap.EventMap.CALLBACK_CC_STATE_CHANGE:
                        CommonService.LogMsg(
                            $"Event {AgentEventMap.EventMap.CALLBACK_CC_STATE_CHANGE} - Recieved CALLBACK_CC_STATE_CHANGE ");
                        ChangeIconState(value1);
                        break;
                    // The no-redial-history text is looked up with the culture built from the
                    // options menu's language code, not the thread's current UI culture.
                    case (int)AgentEventMap.EventMap.CALLBACK_CC_REDIAL_FAILED:
                        CommonService.LogMsg(
                            $"Event {AgentEventMap.EventMap.CALLBACK_CC_REDIAL_FAILED} - Recieved CALLBACK_CC_REDIAL_FAILED ");
                        string message = Resources.ResourceManager.GetString(
                            "NoRedialHistory_Message",
                            new CultureInfo(OptionsMenuViewModel.GetLanguageCode()));
                        UpdateViewModel.ShowRemoveDeviceMessage(message);
                        break;
                    // OTA firmware activation is shown as one more progress stage, with value2 as
                    // the progress value.
                    case (int)AgentEventMap.EventMap.FWUEVT_OTAUPDATE_ACTIVATION:
                        CommonService.LogMsg("Event " + DateTime.Now + " : Activating Firmware " + " Event " +
                                           (int)AgentEventMap.EventMap.FWUEVT_OTAUPDATE_ACTIVATION + " " +
                                           " value1 " + ((int)value1) + " value2 " + ((int)value2));
                        UpdateViewModel.ShowUpdateWindow(Resources.ActivatingFirmware_HSUP, value2);
                        break;
                    // Both values are narrowed to int and passed to the sidetone/mute handler in
                    // the order value1, value2.
                    case (int)AgentEventMap.EventMap.CALLBACK_SIDETONE_MUTESTATUS_TOGGLED:
                        CommonService.LogMsg("Event " + DateTime.Now + " : CALLBACK_SIDETONE_MUTESTATUS_TOGGLED" + " Event " +
                                         (int)AgentEventMap.EventMap.CALLBACK_SIDETONE_MUTESTATUS_TOGGLED + " " +
                                         " value1 " + ((int)value1) + " value2 " + ((int)value2));
                        SettingsViewModel.SidetoneMuteStatusToggled((int)value1,(int)value2);
                        break;
                    // Low battery during an OTA update opens the recovery message window with the
                    // literal code 0, not a MsgConstants member.
                    case (int)AgentEventMap.EventMap.FWUEVT_OTAU_BATTERY_LOW:
                        CommonService.LogMsg("Event " + DateTime.Now + " : FWUEVT_OTAU_BATTERY_LOW" + " Event " +
                                         (int)AgentEventMap.EventMap.FWUEVT_OTAU_BATTERY_LOW + " " +
                                         " value1 " + ((int)value1) + " value2 " + ((int)value2));
                        ShowDeviceRecoveryMessageWindow(true, 0);
                        break;
                    // Besides the busy message, this re-enables the settings save button so that
                    // the user can try again.
                    case (int)AgentEventMap.EventMap.CALLBACK_DEVICEBUSY_POPUP:
                        CommonService.LogMsg("Event " + DateTime.Now + " : CALLBACK_DEVICEBUSY_POPUP" + " Event " +
                                         (int)AgentEventMap.EventMap.CALLBACK_DEVICEBUSY_POPUP + " " +
                                         " value1 " + ((int)value1) + " value2 " + ((int)value2));
                        ShowDeviceRecoveryMessageWindow(true, (int)MsgConstants.MINIMUMFIRMWARE_NOTAVAILABLE);
                        SettingsViewModel.IsSaveButtonEnabled = true;
                        break;
                    case (int)AgentEventMap.EventMap.CALLBACK_SP30VPUPDATE_FAILURE:
                        CommonService.LogMsg("Event " + DateTime.Now + " : CALLBACK_SP30VPUPDATE_FAILURE" + " Event " +
                                         (int)AgentEventMap.EventMap.CALLBACK_SP30VPUPDATE_FAILURE + " " +
                                         " value1 " + ((int)value1) + " value2 " + ((int)value2));
                        ShowDeviceRecoveryMessageWindow(true, (int)MsgConstants.SP30VP_UPDATE_FAILURE);
                        break;
                    case (int)AgentEventMap.EventMap.CALLBACK_DEVICEBUSYFORUPDATE_POPUP:
                        CommonService.LogMsg("Event " + DateTime.Now + " : CALLBACK_DEVICEBUSYFORUPDATE_POPUP" + " Event " +
                                         (int)AgentEventMap.EventMap.CALLBACK_DEVICEBUSYFORUPDATE_POPUP + " " +
                                         " value1 " + ((int)value1) + " value2 " + ((int)value2));
                        ShowDeviceRecoveryMessageWindow(true, (int)MsgConstants.DEVICEBUSYFORUPDATE);
                        break;
                    // A missing voice prompt is reported through the check-for-updates status
                    // path, not through a recovery popup.
                    case (int) AgentEventMap.EventMap.CALLBACK_VPNOTAVAILABLE_POPUP:
                        CommonService.LogMsg("Event " + AgentEventMap.EventMap.CALLBACK_VPNOTAVAILABLE_POPUP +
                                             " - Recieved CALLBACK_VPNOTAVAILABLE_POPUP ");
                        OptionsMenuViewModel.HandleCheckforUpdates(Resources.VoicePromptNotAvailable);
                        break;
                    // value1 selects the follow-up: 1 runs the language-change callback, 0
                    // refreshes settings after a voice prompt language update, and any other value
                    // does nothing.
                    case (int) AgentEventMap.EventMap.CALLBACK_Voice_Prompt_Activation:
                        CommonService.LogMsg("Event " + AgentEventMap.EventMap.CALLBACK_Voice_Prompt_Activation +
                                                 " - Recieved CALLBACK_Voice_Prompt_Activation ");
                        if ((int)value1 == 1)
                        {
                            SettingsViewModel.VoicePromptLanguageChangeCallback();
                        }
                        else if ((int)value1 == 0)
                        {
                            SettingsViewModel.UpdateSettingsForVPLangUpdate();
                        }
                        break;
                    // The pairing list lock is toggled only when value1 is 0. Other values are
                    // logged and ignored.
                    case (int)AgentEventMap.EventMap.CALLBACK_LOCK_TOGGLED:
                        CommonService.LogMsg("Event " + AgentEventMap.EventMap.CALLBACK_LOCK_TOGGLED +
                                                 " - Recieved CALLBACK_VPNOTAVAILABLE_POPUP ");
                        if ((int)value1 == 0)
                        {
                            SettingsViewModel.PairingListDeviceLockToggle();
                        }
                        break;
                    // Startup failed. The first failure (count 0) shows the Try Again button on
                    // the home page and raises the count to 1. Any later failure shows the HSU
                    // notification in its failure form instead, unless a notification window is
                    // already referenced.
                    case (int)AgentEventMap.EventMap.CALLBACK_INIATILIZATION_FAILED:
                        CommonService.LogMsg("Event " + AgentEventMap.EventMap.CALLBACK_INIATILIZATION_FAILED +
                                             " - Recieved CALLBACK_INIATILIZATION_FAILED ");
                        if (MainWindowViewModel.initializationFailedCount == 0)
                        {
                            HomeViewModel.IsTryAgainButton = true;
                            HomeViewModel.SetHomePage(MainWindowViewModel.connectedDevices);
                            // This is the only place in this method that increments the count, so
                            // it goes from 0 to 1. For example, a second failure in a row takes
                            // the else branch.
                            MainWindowViewModel.initializationFailedCount++;
                        }
                        else
                        {
                            HomeViewModel.IsTryAgainButton = true;
                            if (MainWindowViewModel.hSUNotificationWindow == null && MainWindowViewModel.initializationFailedCount > 0)
                            {
                                // As in CALLBACK_SHOW_HSU_NOTIFICATION, the window is created
                                // through the calling thread's dispatcher. Here the dimming call
                                // runs inside the queued action, not before it.
                                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Send, new Action(() =>
                                {
                                    CommonService.SetMainWindowGrayOpacity();
                                    hSUNotificationWindow = new HSUNotificationWindow(true);
                                    hSUNotificationWindow.Closing += hSUNotificationWindow_Closing;
                                    CommonService.PopUpWindow(hSUNotificationWindow);
                                }));
                            }
                        }
                        break;
                    // A successful service restart hides Try Again and resets the failure count to
                    // 0. The next startup failure therefore takes the home-page path again instead
                    // of the popup.
                    case (int)AgentEventMap.EventMap.CALLBACK_UI_RESTART_SERVICE_SUCCESS:
                        CommonService.LogMsg("Event " + AgentEventMap.EventMap.CALLBACK_UI_RESTART_SERVICE_SUCCESS +
                                             " - Recieved CALLBACK_UI_RESTART_SERVICE_SUCCESS ");
                        HomeViewModel.IsTryAgainButton = false;
                        MainWindowViewModel.initializationFailedCount = 0;
                        break;
                    #endregion
                }
           
        }
    }
}
