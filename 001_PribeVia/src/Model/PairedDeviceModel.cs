/*
 * Models one row in a device's paired-device list and turns actions on that row into device
 * commands. Setting DeviceName measures the text and shows a tooltip icon when it is wider than
 * MaxWidth; setting LockedStatus reads the image's file name to choose the remove icon's
 * visibility and the lock toggle's margin. The lock command marks the row as toggled, rebuilds the
 * owning setting's list and sends a JSON request through
 * SettingsViewModel.ExecuteDeviceFeaturesCommand. The remove command opens a
 * ManagePairedDeviceWindow for this row, and a static field limits this to one window across all
 * rows.
 */
using HeadSetupProUI.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Imaging;
using System.Windows;
using System.Windows.Input;
using HeadSetupProUI.Common;
using HeadSetupProUI.PopupWindows;

namespace HeadSetupProUI.Model
{
    public class PairedDevices : ViewModelBase
    {
        #region Fields

        string deviceName;
        BitmapImage lockedStatus;
        BitmapImage removeDevice;
        BitmapImage deviceNameToolTip;
        Visibility isLockedStatusVisible = Visibility.Collapsed;
        Visibility isTooltipVisible = Visibility.Collapsed;
        Visibility isRemoveDeviceVisible;
        Visibility isSeparatorVisible;
        bool isSelected;
        int? deviceIndex;
        int? toggledDeviceIndex;
        /// <summary>
        /// Width threshold for the tooltip check in DeviceName, compared against the Width returned
        /// by GetNumberOfPixelForDescription.
        /// </summary>
        int maxWidth = 100;
        string pairedDeviceLockToggleCommandMargin = "0,0,0,0";
        /// <summary>
        /// Directory of the executing assembly, computed once per instance; icon URIs are built by
        /// appending a Logos subfolder path to it.
        /// </summary>
        string localFolderPath = System.IO.Directory.GetParent(System.Reflection.Assembly.GetExecutingAssembly().Location).ToString();
        ICommand pairedDeviceRemoveCommand;
        ICommand pairedDeviceLockToggleCommand;
        /// <summary>
        /// Static, so it is shared by every row: while it is non-null, remove clicks on any row do
        /// nothing.
        /// </summary>
        public static ManagePairedDeviceWindow managePairedDeviceWindow;
        DeviceSetting currentDeviceSetting;

        #endregion

        #region Properties

        /// <summary>
        /// PairedDevices Name
        /// </summary>
        public string DeviceName
        {
            get { return deviceName; }
            set
            {
                deviceName = value;

                // IsNullOrEmpty skips the measurement for empty names. With MaxWidth 100, a name
                // measuring 130 wide makes the tooltip visible; one measuring 80 leaves
                // IsTooltipVisible as it was, since this setter never sets it back to Collapsed.
                if (!string.IsNullOrEmpty(deviceName) && SettingsViewModel.GetNumberOfPixelForDescription(deviceName).Width > MaxWidth)
                {
                    IsTooltipVisible = Visibility.Visible;
                    DeviceNameToolTip = new BitmapImage(new Uri(localFolderPath + "\\Logos\\ToolTip.PNG"));
                }
                OnPropertyChanged("DeviceName");
            }
        }

        /// <summary>
        /// Maximum Width
        /// </summary>
        public int MaxWidth
        {
            // Changing MaxWidth raises no notification and does not recheck the current name; the
            // comparison runs only when DeviceName is next assigned.
            get { return maxWidth; }
            set { maxWidth = value; }
        }

        /// <summary>
        /// PairedDevices Index
        /// </summary>
        public int? DeviceIndex
        {
            // Returns the stored index, or null when none was set; neither index setter notifies
            // bindings.
            get { if (deviceIndex != null) return deviceIndex; return null; }
            set
            {
                deviceIndex = value;
            }
        }

        /// <summary>
        /// Toggled PairedDevices Index
        /// </summary>
        public int? ToggledDeviceIndex
        {
            get { if (toggledDeviceIndex != null) return toggledDeviceIndex; return null; }
            set
            {
                toggledDeviceIndex = value;
            }
        }

        /// <summary>
        /// is Selected
        /// </summary>
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }
        /// <summary>
        /// PairedDevices lockedStatus
        /// </summary>
        public BitmapImage LockedStatus
        {
            get { return lockedStatus; }
            set
            {
                lockedStatus = value;
                // The value must come from a URI, because the decision reads the file name of
                // UriSource. The comparison is case-sensitive, so only exactly lockmode.png or
                // unlockmode.png change anything; any other image leaves remove visibility and
                // margin as they were.
                if (System.IO.Path.GetFileName(lockedStatus.UriSource.AbsolutePath).Equals("lockmode.png"))
                {
                    PairedDeviceLockToggleCommandMargin = "2,0";
                    // The log runs before the assignment, so it records the previous
                    // IsRemoveDeviceVisible value.
                    CommonService.LogMsg("Visibility Collapsed from LockedStatus in PairedDevices" + lockedStatus.UriSource.AbsolutePath + "::" + IsRemoveDeviceVisible.ToString());
                    IsRemoveDeviceVisible = Visibility.Collapsed;
                }
                else if (System.IO.Path.GetFileName(lockedStatus.UriSource.AbsolutePath).Equals("unlockmode.png"))
                {
                    CommonService.LogMsg("Visibility Visible from LockedStatus in PairedDevices" + lockedStatus.UriSource.AbsolutePath + " " + IsRemoveDeviceVisible.ToString());
                    // An unlocked device shows the remove icon, which is loaded only here, so
                    // RemoveDevice stays null until an unlocked image is set.
                    IsRemoveDeviceVisible = Visibility.Visible;
                    RemoveDevice = new BitmapImage(new Uri(localFolderPath + "\\Logos\\delete_PairedDevice.png"));
                    PairedDeviceLockToggleCommandMargin = "0,0";
                }
                OnPropertyChanged("LockedStatus");
            }
        }

        /// <summary>
        /// PairedDevices DeviceNameToolTip
        /// </summary>
        public BitmapImage DeviceNameToolTip
        {
            get { return deviceNameToolTip; }
            set
            {
                deviceNameToolTip = value;
                OnPropertyChanged("DeviceNameToolTip");
            }
        }
        /// <summary>
        /// PairedDevices isRemove
        /// </summary>
        public BitmapImage RemoveDevice
        {
            get { return removeDevice; }
            set
            {
                removeDevice = value;
                OnPropertyChanged("RemoveDevice");
            }
        }
        /// <summary>
        /// To show the separator line between controls
        /// </summary>
        public Visibility IsSeparatorVisible
        {
            get { return isSeparatorVisible; }
            set
            {
                isSeparatorVisible = value;
                OnPropertyChanged("IsSeparatorVisible");
            }
        }
        /// <summary>
        /// To Hide/unhide the labelDevice Lock Status
        /// </summary>
        public Visibility IsLockedStatusVisible
        {
            get { return isLockedStatusVisible; }
            set
            {
                isLockedStatusVisible = value;
                OnPropertyChanged("IsLockedStatusVisible");
            }
        }
        /// <summary>
        /// To Hide/unhide the  Image Tooltip
        /// </summary>
        public Visibility IsTooltipVisible
        {
            get { return isTooltipVisible; }
            set
            {
                isTooltipVisible = value;
                OnPropertyChanged("IsTooltipVisible");
            }
        }
        /// <summary>
        /// To Hide/unhide the Remove Device Image
        /// </summary>
        public Visibility IsRemoveDeviceVisible
        {
            get { return isRemoveDeviceVisible; }
            set
            {
                isRemoveDeviceVisible = value;
                OnPropertyChanged("IsRemoveDeviceVisible");
            }
        }
        /// <summary>
        /// Margin for pairedDeviceLockToggleCommand
        /// </summary>
        public string PairedDeviceLockToggleCommandMargin
        {
            get { return pairedDeviceLockToggleCommandMargin; }
            set
            {
                pairedDeviceLockToggleCommandMargin = value;
                OnPropertyChanged("PairedDeviceLockToggleCommandMargin");
            }
        }
        /// <summary>
        /// Device setting that holds the paired devices
        /// </summary>
        public DeviceSetting CurrentDeviceSetting
        {
            get { return currentDeviceSetting; }
            set { currentDeviceSetting = value; }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Paired Device Remove Command
        /// </summary>
        public ICommand PairedDeviceRemoveCommand
        {
            get
            {
                // Created on first access and reused afterwards, so bindings always get the same
                // command instance.
                pairedDeviceRemoveCommand = pairedDeviceRemoveCommand ?? new RelayCommand(PairedDeviceRemoveButton_Click, CanPairedDeviceRemoveCommandExecute);
                return pairedDeviceRemoveCommand;
            }
        }

        /// <summary>
        /// Paired Device Toggle Command
        /// </summary>
        public ICommand PairedDeviceLockToggleCommand
        {
            get
            {
                pairedDeviceLockToggleCommand = pairedDeviceLockToggleCommand ?? new RelayCommand(PairedDeviceLockButton_Click, CanPairedDeviceLockCommandExecute);
                return pairedDeviceLockToggleCommand;
            }
        }
        #endregion
        #region Constructor
        public PairedDevices(DeviceSetting dSetting)
        {
            CurrentDeviceSetting = dSetting;
        }
        #endregion

        #region Button Event Functions
        void PairedDeviceRemoveButton_Click(object obj)
        {
            if (managePairedDeviceWindow == null)
            {
                // BeginInvoke queues the window creation on the current thread's dispatcher at
                // Send priority, the highest; the window is given this row.
                System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(
               System.Windows.Threading.DispatcherPriority.Send, new Action(delegate
               {
                   managePairedDeviceWindow = new ManagePairedDeviceWindow(this);
                   // Clearing the static field on Closing is what lets the next remove click open
                   // a window again.
                   managePairedDeviceWindow.Closing += ManagePairedDeviceWindow_Closing;
                   CommonService.PopUpWindow(managePairedDeviceWindow);
               }));
            }

        }

        void PairedDeviceLockButton_Click(object obj)
        {
            try
            {
                // The command parameter is expected to be a PairedDevices; any other type throws
                // here and ends up in the catch below.
                PairedDevices pd = (PairedDevices)obj;
                // For DeviceIndex 2 this serializes to {"deviceIndex":2,"operation":"Lock"}; a
                // null index is written as null. The same operation value is sent whatever the
                // row's current lock state.
                object cmdString = new { deviceIndex = pd.DeviceIndex, operation = "Lock" };
                string jresult = Newtonsoft.Json.JsonConvert.SerializeObject(cmdString);
                List<PairedDevices> lstPairedDevices = CurrentDeviceSetting.PairedDevices.ToList();
                // The list copy holds the same row objects, so this sets ToggledDeviceIndex on the
                // shared row. If no row has a matching index, FirstOrDefault returns null, the
                // assignment throws and the command is not sent.
                lstPairedDevices.FirstOrDefault(x => x.DeviceIndex == pd.DeviceIndex).ToggledDeviceIndex = pd.DeviceIndex;
                // Replaces the setting's collection instance with a new one holding the same rows,
                // before the command is executed.
                CurrentDeviceSetting.PairedDevices = new System.Collections.ObjectModel.ObservableCollection<PairedDevices>(lstPairedDevices);
                SettingsViewModel.ExecuteDeviceFeaturesCommand(CurrentDeviceSetting, jresult);
            }
            catch (Exception ex)
            {
                // Errors are only logged, with message and stack trace, and not rethrown.
                CommonService.LogError("PairedDeviceLockButton_Click : " + ex.Message + ex.StackTrace);
            }
        }

        private void ManagePairedDeviceWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            managePairedDeviceWindow = null;
        }

        /// <summary>
        /// Both CanExecute checks return true, so neither button is ever disabled through its
        /// command.
        /// </summary>
        private bool CanPairedDeviceRemoveCommandExecute(object obj)
        {
            return true;
        }
        private bool CanPairedDeviceLockCommandExecute(object obj)
        {
            return true;
        }

        #endregion
    }
    /// <summary>
    /// Plain record with a name, a lock status held as text and an integer, without change
    /// notification.
    /// </summary>
    public class PairedDeviceData
    {
        public string DeviceName { get; set; }
        public string LockedStatus { get; set; }
        public int Data { get; set; }
    }
}
