/*
 * Asks the user to install forced updates now or to postpone them, and runs a ten-minute countdown
 * that installs them automatically. One constructor lists the devices and the other shows custom
 * text; both grey the main window and start a shared static DispatcherTimer, unless the view
 * model's one-hour postpone timer is already running. Each tick shows the remaining time and calls
 * ForceUpdate once it reaches zero. Postponing hides the windows, swaps the countdown for the
 * one-hour timer and reports the devices to the native agent. ForceUpdate stops both timers,
 * restores the main window and passes the list, possibly with a paired headset entry put first, to
 * the view model.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using HeadSetupProUI.Model;
using HeadSetupProUI.Properties;
using HeadSetupProUI.ViewModel;
namespace HeadSetupProUI.PopupWindows
{
    /// <summary>
    /// Interaction logic for PostponeUpdateWindow.xaml
    /// </summary>
    public partial class PostponeUpdateWindow : Window
    {
        #region Variables
        UpdatesViewModel updatesViewModel = Model.ViewModelBase.UpdateViewModel;
        /// <summary>
        /// Static, so it is shared by all instances; the constructors and
        /// UpdateForceUpdateDevicesList replace it, and ForceUpdate and StartPostPoneTimer read it.
        /// </summary>
        private static List<Model.UpdateInfo> postPoneforceUpdatesList;
        /// <summary>
        /// The automatic-update deadline, set ten minutes after the window is built.
        /// </summary>
        private static System.DateTime autoUpdateTime;
        /// <summary>
        /// A new instance reuses an existing timer; StopCountdownTimer stops it and nulls it, so
        /// the next constructor creates a fresh one.
        /// </summary>
        public static DispatcherTimer countdownTimer;
        private static string localFolderPath = System.IO.Directory.GetParent(System.Reflection.Assembly.GetExecutingAssembly().Location).ToString();
        /// <summary>
        /// Once set, the exact-zero branch of the tick handler no longer calls ForceUpdate; this
        /// class never clears it.
        /// </summary>
        public static bool IsForceUpdateStarted = false;
        #endregion

        #region dllFunctions
        /// <summary>
        /// The native agent receives slash-joined device ids and names plus the postpone attempt
        /// count.
        /// </summary>
        [DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl)]
        public extern static void IWaitforPostponeUpdates(string deviceid, string deviceNames, int f_iAttempt);

        [DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl)]
        public extern static void IUILog(string logMsg);
        [DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl)]
        public extern static void IUILogError(string errorLogMsg);
        #endregion
        public PostponeUpdateWindow(List<Model.UpdateInfo> forceUpdatesList)
        {

            try
            {
                InitializeComponent();
                CommonService.SetMainWindowGrayOpacity();
                postPoneforceUpdatesList = forceUpdatesList;
                // The label is the localized "later" text, the attempt count and "/3", so with one
                // attempt it ends in "1/3".
                btnPostpone.Content = HeadSetupProUI.Properties.Resources.Later + UpdatesViewModel.postPoneAttemps + "/3";
                UpdateForceUpdateDevicesList(forceUpdatesList);
                // While a postponement is in effect (the one-hour timer is running), the window
                // opens without a countdown.
                if (UpdatesViewModel.oneHourTimer == null || !UpdatesViewModel.oneHourTimer.IsEnabled)
                {
                    autoUpdateTime = System.DateTime.Now.AddMinutes(10);
                    if (countdownTimer == null)
                    {
                        countdownTimer = new DispatcherTimer();
                    }
                    // One-second ticks, so the shown time updates every second.
                    countdownTimer.Interval = new TimeSpan(0, 0, 1);
                    countdownTimer.Tick += countdownTimer_Tick;
                    countdownTimer.Start();
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("PostponeException - " + ex.Message + ex.StackTrace);
            }
        }


        /// <summary>
        /// Rebuilds both text blocks from the list and hides the custom-text panel. Each device
        /// adds one line to each block. Entries whose product name contains the check string use
        /// the fixed application name; the others use DisplayName plus BTName.
        /// </summary>
        public void UpdateForceUpdateDevicesList(List<Model.UpdateInfo> forceUpdatesList)
        {
            try
            {

                postPoneforceUpdatesList = forceUpdatesList;
                txtforPostponeWindow.Text = string.Empty;
                txtPostPoneWindowNote.Text = string.Empty;
                btnPostpone.Content = HeadSetupProUI.Properties.Resources.Later + UpdatesViewModel.postPoneAttemps + "/3";
                customPostponeUpdateWindowStackPanel.Visibility = Visibility.Collapsed;
                foreach (var device in forceUpdatesList)
                {
                    // A null or empty Bluetooth name adds nothing to the line.
                    string BtName = !string.IsNullOrEmpty(device.BTName) ? device.BTName : string.Empty;
                    // The separator is taken from the first block and used for both, so their
                    // lines stay in step. With two devices A and B the first block reads "…A."
                    // then a newline and "…B.".
                    string separator = !string.IsNullOrEmpty(txtforPostponeWindow.Text) ? Environment.NewLine : string.Empty;
                    if (device.ProductName.Contains("HeadSetup"))
                    {
                        txtforPostponeWindow.Text += separator + HeadSetupProUI.Properties.Resources.SoftwareforPostponeWindow + HeadSetupProUI.Properties.Resources.PostponeUpdateText1 + HeadSetupProUI.Properties.Resources.PELLABEX_Connect + ".";
                    }
                    else
                    {
                        txtforPostponeWindow.Text += separator + HeadSetupProUI.Properties.Resources.FirmwareforPostponeWindow + HeadSetupProUI.Properties.Resources.PostponeUpdateText1 + device.DisplayName + BtName + ".";
                    }
                    if (device.ProductName.Contains("HeadSetup"))
                    {
                        txtPostPoneWindowNote.Text += separator + HeadSetupProUI.Properties.Resources.PostponeUpdateText2 + HeadSetupProUI.Properties.Resources.PELLABEX_Connect + " " + HeadSetupProUI.Properties.Resources.PostponeUpdateText7;
                    }
                    else
                    {
                        txtPostPoneWindowNote.Text += separator + HeadSetupProUI.Properties.Resources.PostponeUpdateText2 + device.DisplayName + BtName + " " + HeadSetupProUI.Properties.Resources.PostponeUpdateText7;
                    }
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("UpdateForceUpdateDevicesList - " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// The custom-text variant shows the custom panel, hides the device list and takes its
        /// update list from the view model. Exceptions are not caught in this constructor.
        /// </summary>
        public PostponeUpdateWindow(string customText)
        {

            InitializeComponent();
            CommonService.SetMainWindowGrayOpacity();
            btnPostpone.Content = HeadSetupProUI.Properties.Resources.Later + UpdatesViewModel.postPoneAttemps + "/3";
            customPostponeUpdateWindowStackPanel.Visibility = Visibility.Visible;
            postponeUpdateWindowStackPanel.Visibility = Visibility.Collapsed;
            CustomText.Text = customText;
            postPoneforceUpdatesList = UpdatesViewModel.forceUpdatesList;
            if (UpdatesViewModel.oneHourTimer == null || !UpdatesViewModel.oneHourTimer.IsEnabled)
            {
                autoUpdateTime = System.DateTime.Now.AddMinutes(10);
                if (countdownTimer == null)
                {
                    countdownTimer = new DispatcherTimer();
                }
                countdownTimer.Interval = new TimeSpan(0, 0, 1);
                countdownTimer.Tick += countdownTimer_Tick;
                countdownTimer.Start();
            }

        }


        private void countdownTimer_Tick(object sender, EventArgs e)
        {
            // Deadline minus now; it turns negative once the deadline has passed.
            System.TimeSpan remainingTime = autoUpdateTime - System.DateTime.Now;
            // mm:ss shows only minutes and seconds, so nine minutes and five seconds left displays
            // "09:05".
            txtBlockTimerValue.Text = remainingTime.ToString(@"mm\:ss");
            // TimeSpan components truncate toward zero, so Minutes and Seconds are both 0 while
            // the remaining time is within one second either side of the deadline. The flag stops
            // this branch from calling ForceUpdate a second time.
            if (!IsForceUpdateStarted && remainingTime.Minutes == 0 && remainingTime.Seconds == 0)
            {
                CommonService.LogMsg("Postpone - Started automatically after time expires");
                UpdatesViewModel.isAutoUpdate = true;
                ForceUpdate();
            }
            // Once at least a full second has passed the deadline, a component turns negative. For
            // example, −1.2 s gives Seconds −1, and the display is pinned to "00:00".
            if (remainingTime.Hours < 0 || remainingTime.Minutes < 0 || remainingTime.Seconds < 0)
            {
                CommonService.LogMsg("Postpone TenMin timer completed");
                txtBlockTimerValue.Text = "00:00";
                UpdatesViewModel.isAutoUpdate = true;
                ForceUpdate();
            }
        }

        /// <summary>
        /// The flag is set and both timers are stopped first, so neither a tick nor the expiry of a
        /// postponement can start the update again. The window is then closed and the main window
        /// restored before the update list is handed over.
        /// </summary>
        private void ForceUpdate()
        {
            try
            {
                CommonService.LogMsg("ForceUpdate Triggered");
                IsForceUpdateStarted = true;
                StopCountdownTimer();
                updatesViewModel.StopOneHourTimer();
                CommonService.SetMainWindowNormalOpacity();
                Close();
                CommonService.ResetMainWindowOpacity();
                updatesViewModel.ShowMainWindow();
                Model.ViewModelBase.UpdateViewModel.ClosePostPoneWindow();
                if (postPoneforceUpdatesList != null)
                {
                    // Finds the first boot-firmware entry whose device path carries none of the
                    // paired prefixes.
                    var firmwareWithModi = postPoneforceUpdatesList.FirstOrDefault(x => x.IfwAdapter == (int)UpdateMode.BootIfwUpdate && !x.DevicePath.Contains("MasterHSPaired@") && !x.DevicePath.Contains("USBPaired@") && !x.DevicePath.Contains("Paired@USBPaired@"));
                    if (firmwareWithModi != null)
                    {
                        // The headset path is that device path with "MasterHSPaired@" in front, so
                        // a device path "X" looks up "MasterHSPaired@X" in the view model's full
                        // update list.
                        string modiHeadsetDevicePath = "MasterHSPaired@" + firmwareWithModi.DevicePath;
                        var modiHeadSetDevice = UpdatesViewModel.updateDevicesList.FirstOrDefault(x => x.DevicePath == modiHeadsetDevicePath);
                        if (modiHeadSetDevice != null)
                        {
                            // Putting the headset at index 0 passes it first to ForceUpdateDevice;
                            // this changes the shared static list in place.
                            postPoneforceUpdatesList.Insert(0, modiHeadSetDevice);
                        }
                    }
                }
                updatesViewModel.ForceUpdateDevice(postPoneforceUpdatesList);
            }
            catch (Exception ex)
            {
                // Only the message is logged here, without the stack trace.
                CommonService.LogError("Force update :" + ex.Message);
            }
        }

        private void btnPostpone_Click(object sender, RoutedEventArgs e)
        {
            StartPostPoneTimer();

        }
        /// <summary>
        /// Both windows are hidden on every call. The rest runs only while the button is still
        /// enabled, and it then disables the button, so later calls just hide the windows.
        /// </summary>
        public void StartPostPoneTimer()
        {

            try
            {
                this.Hide();
                Model.ViewModelBase.MainWindow.Hide();
                if (btnPostpone.IsEnabled)
                {
                    CommonService.LogMsg("Postpone Button Clicked at : " + System.DateTime.Now.ToString());
                    string deviceid = string.Empty;
                    string deviceNames = string.Empty;
                    StopCountdownTimer();
                    updatesViewModel.SetOneHourTimer();
                    btnPostpone.IsEnabled = false;
                    foreach (var device in postPoneforceUpdatesList)
                    {
                        // Entries matching the check string add an empty id and the fixed
                        // application name; other devices add their own id and product name.
                        if (device.ProductName.Contains("HeadSetup"))
                        {
                            deviceid += "/";
                            deviceNames += "PELLABEX Connect" + "/";
                        }
                        else
                        {
                            deviceid += device.DeviceId + "/";
                            deviceNames += device.ProductName + "/";
                        }
                    }
                    // TrimEnd removes every trailing slash, so ids 11 and 22 become "11/22/" and
                    // then "11/22".
                    deviceid = deviceid.TrimEnd('/');
                    deviceNames = deviceNames.TrimEnd('/');
                    CommonService.LogMsg("StartPostPoneTimer :Checking Application Exit");
                    // The native agent is not called while the application is exiting.
                    if (!MainWindowViewModel.IsApplicationExit)
                    {
                        CommonService.LogMsg("StartPostPoneTimer : Calling Agent method for Postpone");
                        CommonService.LogMsg("StartPostPoneTimer :Checking Application Exit");
                        if (!MainWindowViewModel.IsApplicationExit)
                        {
                            CommonService.LogMsg("StartPostPoneTimer : Calling Agent method for Postpone");
                            IWaitforPostponeUpdates(deviceid, deviceNames, UpdatesViewModel.postPoneAttemps);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("btnPostpone_Click - " + ex.Message + ex.StackTrace);
            }
        }

        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            ForceUpdate();
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            CommonService.MovePopupWindow(this, e);
        }

        /// <summary>
        /// The timer is nulled so the next constructor builds a new one.
        /// </summary>
        public void StopCountdownTimer()
        {
            if (countdownTimer != null)
            {
                countdownTimer.Stop();
                countdownTimer = null;
            }
        }

        #region Hide PostponeWindow CommandExecutes

        private void PostponeWindowClose_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void PostponeWindowClose_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Scans every window of the application. The window titled "PostponeUpdateWindow"
                // starts a postponement. It and every window whose title contains the other check
                // string are then hidden and taken off the taskbar.
                foreach (Window window in System.Windows.Application.Current.Windows)
                {
                    if (window.Title.Equals("PostponeUpdateWindow") || window.Title.Contains("HeadSetup"))
                    {
                        if (window.Title.Equals("PostponeUpdateWindow"))
                        {
                            CommonService.LogMsg("PostponeWindowClose_Executed : Postpone Started");
                            StartPostPoneTimer();
                        }
                        window.Hide();
                        window.ShowInTaskbar = false;
                    }
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("PostponeWindowClose_Executed : " + ex.Message + ex.StackTrace);
            }
        }
        #endregion
    }
}
