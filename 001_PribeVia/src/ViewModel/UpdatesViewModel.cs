/*
 * Runs the firmware update screen. It holds bindable state for the per-device rows and for the
 * local and cloud update-all buttons, and its relay commands send clicks to the handlers. Browse
 * and remove attach or detach a chosen firmware file on a row, then recount the rows to set the
 * local button's label and enabled state. Local update-all takes the rows with a file and rejects
 * some device combinations with a removal message. It then reorders paired headsets, reverses the
 * list and starts the first update, asking for confirmation unless a recovery or Modi-mode device
 * comes first. The device lists are static and shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using HeadSetupProUI.Common;
using HeadSetupProUI.Model;
using HeadSetupProUI.Model.Device;
using HeadSetupProUI.PopupWindows;
using Newtonsoft.Json;

namespace HeadSetupProUI.ViewModel
{
    public partial class UpdatesViewModel : ViewModelBase
    {
        /// <summary>
        /// Backing fields for the commands; the constructor assigns them once and the read-only
        /// command properties return them, so a command stays null if construction failed before
        /// its assignment.
        /// </summary>
        private ICommand HyperlinkKeyCmd;
        private ICommand UpdateKeyCmd;
        private ICommand CloudUpdateAllKeyCmd;
        private ICommand BackKeyCmd;
        private ICommand BrowseKeyCmd;
        private ICommand LocalUpdateAllKeyCmd;
        private ICommand RemoveKeyCmd;
        /// <summary>
        /// Static state shared across instances: Remove_Click counts rows in updateDevicesList, and
        /// LocalUpdateAllButton_Click rebuilds localUpdateDevicesList on every click.
        /// </summary>
        public static UpdateInfo currentDevice;
        public static List<DeviceInfo> connectedDevicesList;
        public static List<UpdateInfo> forceUpdatesList;
        public static List<UpdateInfo> updateDevicesList;
        public static List<UpdateInfo> cloudUpdateDevicesList;
        public static List<UpdateInfo> localUpdateDevicesList;
        public static List<UpdateInfo> safeModeUpdateDeviceList;
        public static List<UpdateInfo> successfullUpdateDevicesList;
        public static List<UpdateInfo> failureUpdateDevicesList;
        public static List<UpdateInfo> updateSuccessfulList;
        public static List<string> forceUpdates;
        private DateTime oneHourTime;
        public static DispatcherTimer oneHourTimer;
        public static UpdateInfo dectHeadSetDevice;
        public static UpdateInfo dectBaseDevice;
        public static UpdateInfo connexantDevice;
        public static UpdateInfo modiBaseDevice;
        public static UpdateInfo modiHeadsetDevice;
        public static UpdateInfo modiBaseService;
        private DeviceUpdateStatusWindow deviceUpdateStatusWindow;
        private ConnectDeviceWindow connnectDeviceWindow;
        private MBConnectDeviceWindow mbConnnectdeviceWindow;
        private BackgroundWorker worker;
        private RemoveDeviceWindow removeDeviceWindow;
        private List<DeviceRecovery> _recoveryDeviceList;
        private DeviceRecoveryViewModel drvm;
        /// <summary>
        /// The StringBuilder is marshalled as a writable buffer, so the caller must give it enough
        /// capacity for the path the native side writes into it.
        /// </summary>
        [DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void IGetNewAgentExe(
         StringBuilder newAgentExePath);

        /// <summary>
        /// The postpone count goes by reference so the native call can read and change it, and
        /// scheduleId is written only by the native side; the result comes back as a raw pointer
        /// that the caller must interpret.
        /// </summary>
        [DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr IUpdatesForDevices(StringBuilder deviceIds,
           ref int iPostponeAttempts, out int scheduleId);

        /// <summary>
        /// With no CharSet given, the three string arguments are marshalled with the default ANSI
        /// conversion.
        /// </summary>
        [DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void IRecoverDeviceAsync(String filePath, String productname, String Mode);

        /// <summary>
        /// Together with GetWindowThreadProcessId below, this can map the current foreground window
        /// to the id of the process that owns it.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
        static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern int GetWindowThreadProcessId(IntPtr handle, out int processId);

        /// <summary>
        /// The native return value is taken as an ANSI C string and converted to a managed string
        /// by the marshaller.
        /// </summary>
        [DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.LPStr)]
        public static extern string IgetUpdateDetailsPath();

        [DllImport("WebToolAgent.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern string IGetNewFWVersion(string productname);

        /// <summary>
        /// These paths are computed once, when the instance is created.
        /// </summary>
        private string commonAppDataFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        /// <summary>
        /// Folder that contains the running assembly, not the process working directory.
        /// </summary>
        private string localFolderPath = Directory.GetParent(Assembly.GetExecutingAssembly().Location).ToString();
        /// <summary>
        /// A private MainWindowViewModel used here only for balloon pop-ups; recovery messages go
        /// through the static ViewModelBase.MainWindowViewModel instead.
        /// </summary>
        private MainWindowViewModel mainWindowViewModel = new MainWindowViewModel();
        private string defaultDeviceImagePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\EPOS\PELLABEX Connect\Images\UpdatesImages\AldeZa_S.png";
        private string GenericDeviceImagePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\EPOS\PELLABEX Connect\Images\UpdatesImages\GenericImage.png";
        public String customText = string.Empty;


        private List<string> SpDevices = new List<string>() {
                                                               "Fenlanix_SP_10",
                                                               "Fenlanix_SP_10_for_Lync",
                                                               "Fenlanix_SP_20",
                                                               "Fenlanix_SP_20_for_Lync",
                                                                "Fenlanix_CEHS-CI_02"
                                                           };
        


        private bool isSilentUpdate;
        private bool isCloudUpdateAllButtonEnabled;
        private bool isLocalUpdateAllButtonEnabled;
        private Visibility isNormalModeVisible;

        private string warningMessage;

        /// <summary>
        /// Starts as an empty collection, so the handlers can call UpdateDevices.ToList() before
        /// anything replaces it.
        /// </summary>
        private ObservableCollection<UpdateInfo> _updateDevices = new ObservableCollection<UpdateInfo>();
        private Visibility isUpdateFromFileVisible = Visibility.Collapsed;
        private bool backButtonEnabled = true;
        /// <summary>
        /// Hidden keeps the warning's layout space, while Collapsed would remove it.
        /// </summary>
        private Visibility warningMessageForUpdate = Visibility.Hidden;
        /// <summary>
        /// Both update-all labels start as the single-device text; the handlers switch the local
        /// one to the "update all" text once more than one row has a file.
        /// </summary>
        private string localUpdateAllButtonText = HeadSetupProUI.Properties.Resources.UpdateButton;
        private string cloudUpdateAllButtonText = HeadSetupProUI.Properties.Resources.UpdateButton;
        private static Dictionary<string, string> agentUpdateLanguageMap;
        private Process agentUpdateProcess;


        /// <summary>
        /// Each setter here raises PropertyChanged with a literal name that must match the property
        /// name exactly, or bound controls will not refresh.
        /// </summary>
        public bool IsSilentUpdate
        {
            get { return isSilentUpdate; }
            set
            {
                isSilentUpdate = value;
                OnPropertyChanged("IsSilentUpdate");
            }
        }

        /// <summary>
        /// Replacing the whole collection raises a change for the new instance; the click handlers
        /// work on ToList() snapshots of it.
        /// </summary>
        public ObservableCollection<UpdateInfo> UpdateDevices
        {
            get { return _updateDevices; }
            set
            {
                _updateDevices = value;
                OnPropertyChanged("UpdateDevices");
            }
        }

        public bool IsCloudUpdateAllButtonEnabled
        {
            get { return isCloudUpdateAllButtonEnabled; }

            set
            {
                isCloudUpdateAllButtonEnabled = value;
                OnPropertyChanged("IsCloudUpdateAllButtonEnabled");
            }
        }

        public bool IsLocalUpdateAllButtonEnabled
        {
            get { return isLocalUpdateAllButtonEnabled; }

            set
            {
                isLocalUpdateAllButtonEnabled = value;
                OnPropertyChanged("IsLocalUpdateAllButtonEnabled");
            }
        }

        public Visibility IsNormalModeVisible
        {
            get { return isNormalModeVisible; }

            set
            {
                isNormalModeVisible = value;
                OnPropertyChanged("IsNormalModeVisible");
            }
        }

        public Visibility IsUpdateFromFileVisible
        {
            get { return isUpdateFromFileVisible; }
            set
            {
                isUpdateFromFileVisible = value;
                OnPropertyChanged("IsUpdateFromFileVisible");
            }
        }

        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the value has not
        /// changed.
        /// </summary>
        public bool IsLocalUpgradeChecked
        {
            get
            {
                return isLocalUpgradeChecked;
            }
            set
            {
                
                    isLocalUpgradeChecked = value;
                    
                    OnPropertyChanged("IsLocalUpgradeChecked");

               
            }
        }


        public bool IsCloudUpgradeChecked
        {
            get
            {
                return isCloudUpgradeChecked;
            }
            set
            {
                
                    isCloudUpgradeChecked = value;
                    OnPropertyChanged("IsCloudUpgradeChecked");
              
            }
        }

        public bool BackButtonEnabled
        {
            get { return backButtonEnabled; }
            set
            {
                backButtonEnabled = value;
                OnPropertyChanged("BackButtonEnabled");
            }
        }

        public Visibility WarningMessageForUpdate
        {
            get
            {
                return warningMessageForUpdate;
            }
            set
            {
                warningMessageForUpdate = value;
                OnPropertyChanged("WarningMessageForUpdate");
            }
        }

        public string WarningMessage
        {
            get { return warningMessage; }
            set
            {
                warningMessage = value;
                OnPropertyChanged("WarningMessage");
            }
        }

        public string LocalUpdateAllButtonText
        {
            get { return localUpdateAllButtonText; }
            set
            {
                localUpdateAllButtonText = value;
                OnPropertyChanged("LocalUpdateAllButtonText");
            }
        }

        public string CloudUpdateAllButtonText
        {
            get { return cloudUpdateAllButtonText; }
            set
            {
                cloudUpdateAllButtonText = value;
                OnPropertyChanged("CloudUpdateAllButtonText");
            }
        }

        /// <summary>
        /// The command getters only return fields set in the constructor; if an earlier constructor
        /// step threw, the later commands are null.
        /// </summary>
        public ICommand HyperLinkCmd
        {
            get
            {
                return HyperlinkKeyCmd;
            }
        }

        public ICommand UpdateCmd
        {
            get
            {
                return UpdateKeyCmd;
            }
        }

        public ICommand CloudUpdateAllCmd
        {
            get
            {
                return CloudUpdateAllKeyCmd;
            }
        }

        public ICommand BackCmd
        {
            get
            {
                return BackKeyCmd;
            }
        }

        public ICommand BrowseCmd
        {
            get
            {
                return BrowseKeyCmd;
            }
        }
        public ICommand LocalUpdateAllCmd
        {
            get
            {
                return LocalUpdateAllKeyCmd;
            }
        }

        public ICommand RemoveCmd
        {
            get
            {
                return RemoveKeyCmd;
            }
        }

        /// <summary>
        /// UpdateViewModel is set to this instance before the commands are built; any exception is
        /// logged and swallowed, so construction itself never fails.
        /// </summary>
        public UpdatesViewModel()
        {
            try
            {
                UpdateViewModel = this;
                HyperlinkKeyCmd = new RelayCommand(ReleaseNotes_Click, CanHyperlinkClick);
                UpdateKeyCmd = new RelayCommand(UpdateDevice_Click, CanUpdate);
                BackKeyCmd = new RelayCommand(BackButton_Click, CanBackButtonExecute);
                CloudUpdateAllKeyCmd = new RelayCommand(CloudUpdateAllButton_Click, CanCloudUpdateAllClick);
                BrowseKeyCmd = new RelayCommand(Browse_Click, CanBrowseClick);
                LocalUpdateAllKeyCmd = new RelayCommand(LocalUpdateAllButton_Click, CanLocalUpdateAllClick);
                RemoveKeyCmd = new RelayCommand(Remove_Click, CanRemoveClick);
            }
            catch (Exception e)
            {
                CommonService.LogError("UpdatesViewModel : " + e.Message + e.StackTrace);
            }
        }

        /// <summary>
        /// Always returns true, so the Remove command never disables its control.
        /// </summary>
        private bool CanRemoveClick(object obj)
        {
            return true;
        }

        /// <summary>
        /// The command parameter is the row's UpdateInfo. Putting the SelectFirmware placeholder
        /// back into UpdateFileName is what marks the row as having no file for the count below.
        /// </summary>
        private void Remove_Click(object obj)
        {
            try
            {
                    UpdateInfo updateInfo = (UpdateInfo)obj;
                    updateInfo.UpdateFileName = HeadSetupProUI.Properties.Resources.SelectFirmware;
                    updateInfo.RemoveButtonVisibility = Visibility.Collapsed;
                    updateInfo.BrowseButtonVisibility = Visibility.Visible;

                    // Counts rows in the static updateDevicesList whose file name differs from the
                    // placeholder. For example, if three rows had files and one is removed, the
                    // count is 2, so the label becomes "update all" and the button stays enabled;
                    // at 1 it shows the single label; at 0 the button is disabled. If
                    // updateDevicesList is null, Where throws and the catch only logs it.
                    var localDevicesCount = updateDevicesList.Where(x => x.UpdateFileName != HeadSetupProUI.Properties.Resources.SelectFirmware).Count();
                    if (localDevicesCount > 1)
                    {
                        LocalUpdateAllButtonText = HeadSetupProUI.Properties.Resources.UpdateAllButton;
                    }
                    else
                    {
                        LocalUpdateAllButtonText = HeadSetupProUI.Properties.Resources.UpdateButton;
                    }
                    this.IsLocalUpdateAllButtonEnabled = (localDevicesCount > 0) ? true : false;
            }
            catch (Exception e)
            {
                CommonService.LogError("Remove_Click : " + e.Message + e.StackTrace);
            }
        }

        private bool CanLocalUpdateAllClick(object obj)
        {
            return true;
        }

        /// <summary>
        /// The command parameter is this view model itself, and its rows are copied to a list
        /// before any checks. Two or more rows in recovery state, or two or more in Modi mode, stop
        /// the click with a message before anything is queued.
        /// </summary>
        private void LocalUpdateAllButton_Click(object obj)
        {
            try
            {
                ObservableCollection<UpdateInfo> localUpdateDevices = ((UpdatesViewModel)obj).UpdateDevices;
                List<UpdateInfo> localDevices = localUpdateDevices.ToList();

                int devicesCount = localDevices.Where(x => x.IsRecoveryDevice == true).ToList().Count;
                if (devicesCount > 1)
                {
                    ViewModelBase.MainWindowViewModel.ShowDeviceRecoveryMessageWindow(true, (int)MsgConstants.BATTERYLOW_MULTIPLEDEVCONNECTED);
                    return;
                }
                int modiDevicesCount = localDevices.Where(x => x.Currentmode == (int)DeviceMode.Modi).ToList().Count;
                if (modiDevicesCount > 1)
                {
                    ViewModelBase.MainWindowViewModel.ShowModiRecoveryMessageWindow(true, (int)MsgConstants.MODIMULTIPLEDEVCONNECTED);
                    return;
                }

                // Rebuilt on each click. A row is skipped while its file name contains the
                // placeholder. DeviceIndex is the row's position in the full list, found by
                // DeviceId, so rows that share an id all get the index of the first one.
                localUpdateDevicesList = new List<UpdateInfo>();
                foreach (UpdateInfo device in localDevices)
                {
                    if (!device.UpdateFileName.Contains(HeadSetupProUI.Properties.Resources.SelectFirmware))
                    {
                        device.DeviceIndex = localDevices.FindIndex(x => x.DeviceId == device.DeviceId);
                        localUpdateDevicesList.Add(device);
                    }
                }
                if (localUpdateDevicesList != null && localUpdateDevicesList.Count > 0)
                {

                    // Only HSDevicesCount looks at the rows chosen for update; the other counts
                    // look at every connected row, whether it has a file or not. The DECT,
                    // CONEXANT and LibUSB counts leave out paths marked as paired, so a paired
                    // headset is not counted as a second device.
                    var HSDevicesCount = localUpdateDevicesList.Where(x => x.IfwAdapter == IfwAdapters.HSU21).Count();
                    var CSDevicesCount = localDevices.Where(x => x.IfwAdapter == IfwAdapters.DECT
                    && !x.DevicePath.Contains("Paired@") && !x.DevicePath.Contains("MasterHSPaired@")).Count();
                    var BCSDevicesCount = localDevices.Where(x => x.IfwAdapter == IfwAdapters.HSU21).Count();
                    var BMDevicesCount = localDevices.Where(x => x.IfwAdapter == IfwAdapters.CONEXANT
                           && (!x.DevicePath.Contains("Paired@") &&
                           !x.DevicePath.Contains("MasterHSPaired@"))).Count();
                    var BmpBMSHDevicesCount = localDevices.Where(x => (x.IfwAdapter == IfwAdapters.LibUSB) &&
                        !x.DevicePath.Contains("Paired@")).Count();

                    // The first matching rule wins, so the order matters. Examples: one HSU21 row
                    // with a file plus two HSU21 rows connected shows the SC message; two unpaired
                    // LibUSB rows show it too; one LibUSB row plus one unpaired DECT row gives a
                    // total of 2 and shows the DECT message; one unpaired DECT row plus one
                    // unpaired CONEXANT row shows the DECT message as well.
                    if (HSDevicesCount > 0 && BCSDevicesCount > 1)
                    {
                        ShowRemoveDeviceMessage(HeadSetupProUI.Properties.Resources.RemoveSCDeviceMessage);
                        return;
                    }
                    else if (BmpBMSHDevicesCount > 1)
                    {
                        ShowRemoveDeviceMessage(HeadSetupProUI.Properties.Resources.RemoveSCDeviceMessage);
                        return;
                    }
                    else if (BmpBMSHDevicesCount > 0 && (CSDevicesCount + BmpBMSHDevicesCount) > 1)
                    {
                        ShowRemoveDeviceMessage(HeadSetupProUI.Properties.Resources.RemoveDectDeviceMessage);
                        return;
                    }
                    else if (CSDevicesCount > 0 && (CSDevicesCount + BMDevicesCount) > 1)
                    {
                        ShowRemoveDeviceMessage(HeadSetupProUI.Properties.Resources.RemoveDectDeviceMessage);
                        return;
                    }
                    else
                    {
                        //If multiple combinations of SP+CS Headset and SP+CS Base in same USB chain are detected
                        //then show the headset with pairing icon at the end of the list
                        if (localUpdateDevicesList.Where(x => x.IfwAdapter == IfwAdapters.DECT).Count() > 1)
                        {
                            // The target index is taken before the removal. For example, [USB(0),
                            // X(1), Paired(2)] becomes [Paired, USB, X], and after the Reverse
                            // below it is [X, USB, Paired], so the paired headset comes last. If
                            // no USB DECT row exists, the index is -1, and Insert then throws into
                            // the outer catch.
                            UpdateInfo pairedHeadSet = localUpdateDevicesList.FirstOrDefault(x => x.IfwAdapter == IfwAdapters.DECT && x.DevicePath.Contains("Paired@"));
                            int pairedHeadSetDevice = localUpdateDevicesList.FindIndex(x => x.IfwAdapter == IfwAdapters.DECT && x.DevicePath.Contains("Paired@"));

                            if (pairedHeadSetDevice != -1)
                            {
                                int indexOfUSBDevice = localUpdateDevicesList.FindIndex(x => x.IfwAdapter == IfwAdapters.DECT
                                    && x.IsUsb == true);
                                localUpdateDevicesList.RemoveAt(pairedHeadSetDevice);
                                localUpdateDevicesList.Insert(indexOfUSBDevice, pairedHeadSet);
                            }
                        }
                        //If the current headset of Bluemic is selected as PAIRED HEADSET, show the pairing icon at last
                        if (localUpdateDevicesList.Where(x => x.IfwAdapter == IfwAdapters.CONEXANT).Count() > 1)
                        {
                            // Here the USB index is found after the removal, and the paired
                            // headset goes in just after it. For example, [USB(0), Paired(1),
                            // Y(2)] becomes [USB, Y], then [USB, Paired, Y], and after the Reverse
                            // it is [Y, Paired, USB]. If there is no USB CONEXANT row, -1 + 1 puts
                            // the headset at the front.
                            UpdateInfo pairedHeadSet = localUpdateDevicesList.FirstOrDefault(x => x.IfwAdapter == IfwAdapters.CONEXANT
                            && x.DevicePath.Contains("MasterHSPaired@"));
                            int pairedHeadSetDevice = localUpdateDevicesList.FindIndex(x => x.IfwAdapter == IfwAdapters.CONEXANT
                                && x.DevicePath.Contains("MasterHSPaired@"));
                            if (pairedHeadSetDevice != -1)
                            {
                                localUpdateDevicesList.RemoveAt(pairedHeadSetDevice);
                                int indexOfUSBDevice = localUpdateDevicesList.FindIndex(x => x.IfwAdapter == IfwAdapters.CONEXANT
                                    && x.IsUsb == true);
                                localUpdateDevicesList.Insert(indexOfUSBDevice + 1, pairedHeadSet);
                            }
                        }
                        // After the Reverse, the list starts with the row that was last. A
                        // recovery-state row comes before everything else, then a Modi-mode row,
                        // and both skip the confirmation dialog.
                        localUpdateDevicesList.Reverse();
                        if (localUpdateDevicesList.Exists(x => x.IsRecoveryDevice == true))
                        {
                            LocalUpdateDevice(localUpdateDevicesList.FirstOrDefault(x => x.IsRecoveryDevice == true));
                        }
                        else if (localUpdateDevicesList.Exists(x => x.Currentmode == (int)DeviceMode.Modi))
                        {
                            LocalUpdateDevice(localUpdateDevicesList.FirstOrDefault(x => x.Currentmode == (int)DeviceMode.Modi));
                        }
                        else
                        {
                            // The selected rows are handed over through AlertWindow's static
                            // field, and the choice is read from its static flags once PopUpWindow
                            // returns. If neither flag, or both, is set, nothing is started.
                            AlertWindow alertWindow = new AlertWindow();
                            AlertWindow.devicesSelectedForUpdate = localUpdateDevicesList;
                            CommonService.PopUpWindow(alertWindow);

                            if (AlertWindow.IsBtnContinueClicked && !AlertWindow.IsBtnCancelClicked)
                            {
                                // Only the first entry of the reversed list is passed to
                                // LocalUpdateDevice.
                                LocalUpdateDevice(localUpdateDevicesList.FirstOrDefault());
                            }
                            else if (!AlertWindow.IsBtnContinueClicked && AlertWindow.IsBtnCancelClicked)
                            {
                                mainWindowViewModel.ShowBallonPopUp(HeadSetupProUI.Properties.Resources.UpdateCancelled);
                            }
                            // Both flags are reset so the next click does not act on a stale
                            // choice.
                            AlertWindow.IsBtnContinueClicked = false;
                            AlertWindow.IsBtnCancelClicked = false;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                CommonService.LogError("UpdateButton_Click : " + e.Message + e.StackTrace);
            }
        }
        /// <summary>
        /// Always true, so Browse is never disabled by its command.
        /// </summary>
        private bool CanBrowseClick(object obj)
        {
            return true;
        }
        /// <summary>
        /// The parameter is the row's UpdateInfo. The dialog accepts any file. SafeFileName (the
        /// name only) is what the row shows, and FileName (the full path) is what gets stored for
        /// the update.
        /// </summary>
        private void Browse_Click(object obj)
        {
            try
            {
                UpdateInfo selectedDevice;
                selectedDevice = (UpdateInfo)obj;
                System.Windows.Forms.OpenFileDialog op = new System.Windows.Forms.OpenFileDialog();
                op.Filter = "All Files (*.*)|*.*";
                op.Title = "Open Update File";
                System.Windows.Forms.DialogResult dialogResult = op.ShowDialog();

                switch (dialogResult)
                {
                    case System.Windows.Forms.DialogResult.OK:
                        selectedDevice.UpdateFileName = op.SafeFileName;
                        selectedDevice.UpdateFilePath = op.FileName;

                        selectedDevice.RemoveButtonVisibility = System.Windows.Visibility.Visible;
                        selectedDevice.BrowseButtonVisibility = Visibility.Collapsed;
                        IsLocalUpdateAllButtonEnabled = true;

                        List<UpdateInfo> deviceSource = UpdateDevices.ToList();

                        // Looks up the row in the bound collection by both DeviceId and
                        // ProductName and writes the same values to it. When the parameter is that
                        // same object, this second write has no further effect.
                        UpdateInfo selectedDeviceFormBindingList = deviceSource.Where(x => (x.DeviceId == selectedDevice.DeviceId) && x.ProductName.Equals(selectedDevice.ProductName)).FirstOrDefault();
                        if (selectedDeviceFormBindingList != null)
                        {
                            selectedDeviceFormBindingList.UpdateFileName = op.SafeFileName;
                            selectedDeviceFormBindingList.UpdateFilePath = op.FileName;

                            selectedDeviceFormBindingList.RemoveButtonVisibility = System.Windows.Visibility.Visible;
                            selectedDeviceFormBindingList.BrowseButtonVisibility = Visibility.Collapsed;
                            IsLocalUpdateAllButtonEnabled = true;
                        }

                        // This count uses Remove-button visibility, not the file-name placeholder
                        // that Remove_Click uses. For example, if two rows now show Remove, the
                        // label becomes "update all".
                        var localDevicesCount = deviceSource.Where(x => x.RemoveButtonVisibility == Visibility.Visible).ToList().Count;

                        if (localDevicesCount > 1)
                        {
                            LocalUpdateAllButtonText = HeadSetupProUI.Properties.Resources.UpdateAllButton;
                        }
                        else
                        {
                            LocalUpdateAllButtonText = HeadSetupProUI.Properties.Resources.UpdateButton;
                        }
                        break;
                    // Cancel puts the placeholder back but leaves both button visibilities as they
                    // were, so a row that already had a file still counts here. The button is
                    // disabled only when no row shows Remove. Any other dialog result changes
                    // nothing.
                    case System.Windows.Forms.DialogResult.Cancel:
                        selectedDevice.UpdateFileName = HeadSetupProUI.Properties.Resources.SelectFirmware;
                        var count = UpdateDevices.ToList().Where(x => x.RemoveButtonVisibility == Visibility.Visible).ToList().Count;
                        if (count > 1)
                        {
                            LocalUpdateAllButtonText = HeadSetupProUI.Properties.Resources.UpdateAllButton;
                        }
                        else
                        {
                            LocalUpdateAllButtonText = HeadSetupProUI.Properties.Resources.UpdateButton;
                        }
                        IsLocalUpdateAllButtonEnabled = (count == 0) ? false : true;
                        break;

                }
            }
            catch (Exception e)
            {
                CommonService.LogError("Browse_Click : " + e.Message + e.StackTrace);
            }
        }
        /// <summary>
        /// Always true, so the cloud update-all command never disables its control.
        /// </summary>
        private bool CanCloudUpdateAllClick(object obj)
        {
            return true;
        }
    }
}
