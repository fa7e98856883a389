using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Input;
using HeadSetupProUI.Common;
using HeadSetupProUI.Model;
using HeadSetupProUI.Model.Device;
using Microsoft.Win32;
using Newtonsoft.Json;
using System.IO;
using System.Reflection;
using System.ComponentModel;
using System.Windows;
using System.Collections.ObjectModel;
using System.Xaml;
using System.Windows.Threading;


namespace HeadSetupProUI.ViewModel
{
    public partial class SettingsViewModel : ViewModelBase
    {
        /// <summary>
        /// Path of the common application data folder.
        /// </summary>
        private string commonAppDataFolderPath = System.Environment.GetFolderPath
                (System.Environment.SpecialFolder.CommonApplicationData);

        /// <summary>
        /// Local folder path
        /// </summary>
        private string localFolderPath =
            Directory.GetParent(Assembly.GetExecutingAssembly().Location).ToString();

        #region Properties
        #region public variables
        private static bool isCallTransferEnabled = false;
        public DeviceConfigurationSettings deviceSelected;
        public List<DeviceConfigurationSettings> deviceConfigurationSettingsList;

        #endregion public variables

        #region private variables

        private DeviceConfigurationSettings generalConfigurationSettings;

        private bool isRingtoneUploadStarted = false;

        private Visibility noDeviceConnectedLabel;

        private Visibility stackPanelVisibilityForSettings;

        private bool _datagridHitTestVisibility = true;

        private string tabHeight = "391";
        private bool lockstatus = true;

        #endregion private variables
       
        private DeviceConfigurationSettings selectedDevice;

        /// <summary>
        /// Static, so it is shared by every SettingsViewModel instance rather than held per page.
        /// </summary>
        private static DeviceConfigurationSettings deltaSelectedDevice;
        
        public string TabHeight
        {
            get
            {
                return tabHeight;
            }
            set
            {
                tabHeight = value;
                OnPropertyChanged("TabHeight");
            }
        }
        public bool LockStatus
        {
            get
            {
                return lockstatus;
            }
            set
            {
                lockstatus = value;

                OnPropertyChanged("LockStatus");
            }
        }

        public bool DatagridHitTestVisibility
        {
            get
            {
                return _datagridHitTestVisibility;
            }
            set
            {
                _datagridHitTestVisibility = value;
                OnPropertyChanged("DatagridHitTestVisibility");
            }
        }

        public bool IsRingtoneUploadStarted
        {
            get
            {
                return this.isRingtoneUploadStarted;
            }
            // Raises no PropertyChanged, so bindings do not see a change made through this setter.
            set
            {
                this.isRingtoneUploadStarted = value;
            }
        }

        
        public Visibility NoDeviceConnectedLabel
        {
            get { return noDeviceConnectedLabel; }
            set
            {
                noDeviceConnectedLabel = value;
                OnPropertyChanged("NoDeviceConnectedLabel");
            }
        }

        public Visibility StackPanelVisibilityForSettings
        {
            get { return stackPanelVisibilityForSettings; }
            set
            {
                stackPanelVisibilityForSettings = value;
                OnPropertyChanged("StackPanelVisibilityForSettings");
            }
        }

        /// <summary>
        /// Can be set to null by UpdateSettingsPage, so bindings and callers must handle a null
        /// collection.
        /// </summary>
        private ObservableCollection<DeviceConfigurationSettings> configurationSettings = new ObservableCollection<DeviceConfigurationSettings>();
        public ObservableCollection<DeviceConfigurationSettings> ConfigurationSettings
        {
            get
            {
                return configurationSettings;
            }
            set
            {
                configurationSettings = value;
                OnPropertyChanged("ConfigurationSettings");
            }
        }

        public DeviceConfigurationSettings SelectedDevice
        {
            get
            {
                return selectedDevice;
            }
            // PropertyChanged is raised before the buttons are updated. With a device selected,
            // the Save/Restore state is recomputed from the last callback flag. With none, the
            // reboot message is hidden and Save is disabled.
            set
            {
                selectedDevice = value;
                OnPropertyChanged("SelectedDevice");
                if (selectedDevice == null)
                {
                    IsRebootMessageVisible = Visibility.Collapsed;
                    IsSaveButtonEnabled = false;
                }
                else
                {
                    UpdateSaveRestoreButton(isCallBackRecieved);
                }
            }
        }

        private bool isCallBackRecieved = false;
        public bool IsCallBackRecieved
        {
            set
            {
                isCallBackRecieved = value;
                OnPropertyChanged("IsCallBackRecieved");
            }
            get
            {
                return isCallBackRecieved;
            }
        }
        private bool isSaveButtonEnabled = false;
        public bool IsSaveButtonEnabled
        {
            set
            {
                isSaveButtonEnabled = value;
                OnPropertyChanged("IsSaveButtonEnabled");
            }
            get
            {
                return isSaveButtonEnabled;
            }
        }
        private bool isRestoreButtonEnabled = true;
        public bool IsRestoreButtonEnabled
        {
            set
            {
                isRestoreButtonEnabled = value;
                OnPropertyChanged("IsRestoreButtonEnabled");
            }
            get
            {
                return isRestoreButtonEnabled;
            }
        }
        private bool isTabControlEnabled = true;
        public bool IsTabControlEnabled
        {
            set
            {
                isTabControlEnabled = value;
                OnPropertyChanged("IsTabControlEnabled");
            }

            get
            {
                return isTabControlEnabled;
            }
        }
        private Visibility isDisableCCVisible = Visibility.Collapsed;
        public Visibility IsDisableCCVisible
        {
            set
            {
                isDisableCCVisible = value;
                OnPropertyChanged("IsDisableCCVisible");
            }

            get
            {
                return isDisableCCVisible;
            }
        }

        private Visibility isDisableCCMessageVisible = Visibility.Collapsed;
        public Visibility IsDisableCCMessageVisible
        {
            set
            {
                isDisableCCMessageVisible = value;
                OnPropertyChanged("IsDisableCCMessageVisible");
            }

            get
            {
                return isDisableCCMessageVisible;
            }
        }

        private Visibility isPauseMediaVisible = Visibility.Collapsed;
        public Visibility IsPauseMediaVisible
        {
            set
            {
                isPauseMediaVisible = value;
                OnPropertyChanged("IsPauseMediaVisible");
            }

            get
            {
                return isPauseMediaVisible;
            }
        }
        private Visibility isAlwaysAudioVisible = Visibility.Collapsed;
        public Visibility IsAlwaysAudioVisible
        {
            set
            {
                isAlwaysAudioVisible = value;
                OnPropertyChanged("IsAlwaysAudioVisible");
            }

            get
            {
                return isAlwaysAudioVisible;
            }
        }

        private bool isDisableCCChecked = false;
        public bool IsDisableCCChecked
        {
            set
            {
                isDisableCCChecked = value;
                OnPropertyChanged("IsDisableCCChecked");
            }
            get
            {
                return isDisableCCChecked;
            }
        }

        private bool isPauseMediaChecked = false;
        public bool IsPauseMediaChecked
        {
            set
            {
                isPauseMediaChecked = value;
                OnPropertyChanged("IsPauseMediaChecked");
            }
            get
            {
                return isPauseMediaChecked;
            }
        }
        private bool isAlwaysAudioChecked = false;
        public bool IsAlwaysAudioChecked
        {
            set
            {
                isAlwaysAudioChecked = value;
                OnPropertyChanged("IsAlwaysAudioChecked");
            }
            get
            {
                return isAlwaysAudioChecked;
            }
        }

        private Visibility isRebootMessageVisible = Visibility.Collapsed;
        public Visibility IsRebootMessageVisible
        {
            set
            {
                isRebootMessageVisible = value;
                OnPropertyChanged("IsRebootMessageVisible");
            }

            get
            {
                return isRebootMessageVisible;
            }
        }

        private string rebootWarningMsg;
        public string RebootWarningMsg
        {
            get
            {
                return rebootWarningMsg;
            }
            set
            {
                rebootWarningMsg = value;
                OnPropertyChanged("RebootWarningMsg");
            }
        }

        private bool isPauseMediaEnabled = false;
        public bool IsPauseMediaEnabled
        {
            get
            {
                return isPauseMediaEnabled;
            }
            set
            {
                isPauseMediaEnabled = value;
                OnPropertyChanged("IsPauseMediaEnabled");
            }
        }

        private bool isAlwaysAudioEnabled = true;
        public bool IsAlwaysAudioEnabled
        {
            get
            {
                return isAlwaysAudioEnabled;
            } 
            set
            {
                isAlwaysAudioEnabled = value;
                OnPropertyChanged("IsAlwaysAudioEnabled");  
            }
        }

        private bool isDisableCCEnabled = false;
        public bool IsDisableCCEnabled
        {
            get
            {
                return isDisableCCEnabled;
            }
            set
            {
                isDisableCCEnabled = value;
                OnPropertyChanged("IsDisableCCEnabled");
            }
        }
        private bool isDisableCCLocked = false;
        public bool IsDisableCCLocked
        {
            get
            {
                return isDisableCCLocked;
            }
            set
            {
                isDisableCCLocked = value;
                OnPropertyChanged("IsDisableCCLocked");
            }
        }
        private bool isPauseMediaLocked = false;
        public bool IsPauseMediaLocked
        {
            get
            {
                return isPauseMediaLocked;
            }
            set
            {
                isPauseMediaLocked = value;
                OnPropertyChanged("IsPauseMediaLocked");
            }
        }

        private int configTabSelectedIndex;
        public int ConfigTabSelectedIndex
        {
            get
            {
                return configTabSelectedIndex;
            }
            set
            {
                configTabSelectedIndex = value;
                OnPropertyChanged("ConfigTabSelectedIndex");
            }
        }
        private bool enableSettingsTabControl = false;
        public bool EnableSettingsTabControl
        {
            get
            {
                return enableSettingsTabControl;
            }
            // Raises no PropertyChanged, so bindings read this value only when they query it
            // again.
            set
            {
                enableSettingsTabControl = value;
            }
        }
        #endregion Properties

        #region ICommands
        #region private variables

        private ICommand SaveKeyCmd;
        private ICommand RestoreKeyCmd;
        private ICommand ConfigureKeyCmd;
        private ICommand DisableCallControlKeyCmd;



        #endregion private variables

        #region public methods

        public ICommand SaveCmd
        {
            get
            {
                return SaveKeyCmd;
            }
        }
        public ICommand RestoreCmd
        {
            get
            {
                return RestoreKeyCmd;
            }
        }
        public ICommand ConfigureCmd
        {
            get
            {
                return ConfigureKeyCmd;
            }
        }
        public ICommand DisableCallControlCmd
        {
            get
            {
                return DisableCallControlKeyCmd;
            }
        }
        #endregion public methods
        #endregion ICommands

        #region dll imports

        /// <summary>
        /// Cdecl entry points in the native agent library. With no CharSet given, strings are
        /// marshaled as ANSI.
        /// </summary>
        [DllImport("WebToolAgent.dll", EntryPoint = "ISetChangedConfigs", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ISetChangedConfigs(string deviceId, string newConfig);

        [DllImport("WebToolAgent.dll", EntryPoint = "IResetUserConfig", CallingConvention = CallingConvention.Cdecl)]
        public static extern void IResetUserConfig(string deviceId, string featureName);

        [DllImport("WebToolAgent.dll", EntryPoint = "ISetCCConfigSettings", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ISetCCConfigSettings(string softphoneSettingsData, string softPhoneId);

        [DllImport("WebToolAgent.dll", EntryPoint = "IResetCCUserConfig", CallingConvention = CallingConvention.Cdecl)]
        public static extern void IResetCCUserConfig();

        [DllImport("WebToolAgent.dll", EntryPoint = "IServiceIntfApplyConfig", CallingConvention = CallingConvention.Cdecl)]
        public static extern void IServiceIntfApplyConfig(string deviceid, string configName, string payload);

        /// <summary>
        /// With no MarshalAs, autoUpdate is marshaled as a 4-byte Win32 BOOL.
        /// </summary>
        [DllImport("WebToolAgent.dll", EntryPoint = "IDeviceUpdateAsync", CallingConvention = CallingConvention.Cdecl)]
        public static extern void IDeviceUpdateAsync(string filePath, string deviceId, string deviceAddress, string Mode, bool autoUpdate);

        [DllImport("WebToolAgent.dll", EntryPoint = "IConfigVPupdate", CallingConvention = CallingConvention.Cdecl)]
        public static extern void IConfigVPupdate(string deviceid);

        #endregion
        #region Constructor
        public SettingsViewModel()
        {
            try
            {
                // Registers this instance as the shared settings view model before the commands
                // are built. It stays registered even if command creation throws.
                ViewModelBase.SettingsViewModel = this;

                //Command for save button
                this.SaveKeyCmd = new RelayCommand(
                   new Action<object>(SaveButton_Click),
                   new Predicate<object>(CanSaveExecute));

                //Command for Restore button
                this.RestoreKeyCmd = new RelayCommand(
                   new Action<object>(RestoreButton_Click),
                   new Predicate<object>(CanRestoreExecute));

                this.ConfigureKeyCmd = new RelayCommand(
                    new Action<object>(ConfigureButton_Click),
                    new Predicate<object>(CanConfigureExecute));

                this.DisableCallControlKeyCmd = new RelayCommand(
                   new Action<object>(DisableCallControl_Click),
                   new Predicate<object>(CanDisableCCExecute));
            }
            catch (Exception e)
            {
                // Errors are only logged. Any command not yet created stays null, and its Cmd
                // property then returns null to the bindings.
                CommonService.LogError("SettingsViewModel : " + e.Message + e.StackTrace);
            }
        }
        #endregion Constructor

        #region public methods

        /// <summary>
        /// Rebuilds the per-device settings list from the connected devices and republishes it as
        /// ConfigurationSettings. A null list or one where every configs string is blank hides the
        /// panel and clears the selection. Any exception is only logged, so a failure part way
        /// leaves the list as far as it had got.
        /// </summary>
        public void UpdateSettingsPage(List<DeviceInfo> connectedDevices)
        {
            try
            {

                CommonService.LogMsg("Updating Settings Page");

                List<DeviceInfo> connectedSettingDevices = connectedDevices;

                if (deviceConfigurationSettingsList == null)
                {
                    deviceConfigurationSettingsList = new List<DeviceConfigurationSettings>();
                }

                if (connectedSettingDevices == null)
                {
                    IsSaveButtonEnabled = false;
                    if (!CommonService.IsCallControlAvailable)
                    {
                        // SKM_570
                        ViewModelBase.MainWindow.ShowHomeTab();
                    }
                    NoDeviceConnectedLabel = Visibility.Collapsed;
                    StackPanelVisibilityForSettings = Visibility.Collapsed;
                    SelectedDevice = null;
                    ConfigurationSettings = null;
                }
                else if (connectedSettingDevices != null && connectedSettingDevices.Where(x => !string.IsNullOrWhiteSpace(x.configs)).Count() <= 0)
                {
                    IsSaveButtonEnabled = false;
                    if (!CommonService.IsCallControlAvailable)
                    {
                        // SKM_570
                        ViewModelBase.MainWindow.ShowHomeTab();
                    }

                    NoDeviceConnectedLabel = Visibility.Collapsed;
                    StackPanelVisibilityForSettings = Visibility.Collapsed;
                    SelectedDevice = null;
                    ConfigurationSettings = null;
                }
                else if (connectedSettingDevices != null && connectedSettingDevices.Where(x => !string.IsNullOrWhiteSpace(x.configs)).Count() > 0)
                {

                    // Enabled before the list is built. It is disabled again further down if the
                    // final list turns out empty.
                    ViewModelBase.MainWindow.EnableSettingsTab(true);

                    NoDeviceConnectedLabel = Visibility.Collapsed;
                    StackPanelVisibilityForSettings = Visibility.Visible;

                    #region load configuartions from File
                    // The device configuration file is read again on every update and stored in
                    // DEVICE_SETTINGS_CONFIGS. If it yields nothing, no device entries are built
                    // or refreshed here, but the pruning below still runs.
                    DEVICE_SETTINGS_CONFIGS = ReadDeviceConfigFromFile();
                    List<DeviceConfiguration> deviceConfigs = DEVICE_SETTINGS_CONFIGS;
                    #endregion

                    if (deviceConfigs != null && deviceConfigs.Count > 0)
                    {
                        foreach (var device in connectedSettingDevices)
                        {
                            DeviceConfigurationSettings model = GetDeviceConfiguration(deviceConfigs, device);
                            // Devices without any group configuration are skipped entirely and get
                            // no entry.
                            if (model.GroupConfigurationSettings != null && model.GroupConfigurationSettings.Count > 0)
                            {
                                // Removes a fixed word from the device name, then the leading
                                // spaces it leaves behind. Spaces elsewhere are kept.
                                model.DeviceName = device.deviceName.Replace("Fenlanix", "").TrimStart(' ');
                                model.DisplayName = device.displayName;
                                model.DeviceId = device.deviceId;
                                model.IfwAdapter = device.ifwAdapter;
                                model.IsUSB = device.iIsUsb;
                                model.IsModeHeaderVisible = Visibility.Visible;
                                var configs = DeserializeConfigValues(device.configs);

                                DeviceConfigurationSettings deviceConfigurationsettings = PopulateLocalizedFeatureNameValuesAndGroup(model, configs);
                                // If every value is "NA", or there are no values, the device is
                                // treated as having nothing to show. The null result then adds
                                // nothing and changes no existing entry in the branches below.
                                if (configs.Where(x => x.FeatureValue != "NA").ToList().Count <= 0)
                                {
                                    deviceConfigurationsettings = null;
                                }

                                // Null entries are dropped first because the RemoveAll, Find and
                                // FirstOrDefault lambdas below read x.DeviceId and would throw on
                                // a null item.
                                deviceConfigurationSettingsList.RemoveAll(item => item == null);
                                // A device whose localized groups came out empty has its existing
                                // entry removed instead of being added.
                                if (deviceConfigurationsettings != null && deviceConfigurationsettings.GroupConfigurationSettings.Count <= 0)
                                {
                                    deviceConfigurationSettingsList.RemoveAll(x => x.DeviceId == deviceConfigurationsettings.DeviceId);
                                }

                                else if (deviceConfigurationSettingsList != null && deviceConfigurationSettingsList.Count == 0 && deviceConfigurationsettings != null)
                                {
                                    deviceConfigurationSettingsList.Add(deviceConfigurationsettings);
                                }
                                else
                                {
                                    if (deviceConfigurationsettings != null && deviceConfigurationSettingsList.Find(x => x.DeviceId == deviceConfigurationsettings.DeviceId) == null)
                                    {
                                        deviceConfigurationSettingsList.Add(deviceConfigurationsettings);
                                    }
                                    else
                                    {
                                        // Updates the existing object field by field instead of
                                        // replacing it. The list entry, and a SelectedDevice
                                        // pointing at it, keep the same reference. The lookup uses
                                        // the incoming device.deviceId.
                                        var exisitngConfigurationSettings =
											deviceConfigurationSettingsList.FirstOrDefault(x => x.DeviceId == device.deviceId);
                                        if (exisitngConfigurationSettings != null && deviceConfigurationsettings != null)
                                        {
                                            exisitngConfigurationSettings.DeviceId = deviceConfigurationsettings.DeviceId;
                                            exisitngConfigurationSettings.DeviceName = deviceConfigurationsettings.DeviceName;
                                            exisitngConfigurationSettings.DisplayName = deviceConfigurationsettings.DisplayName; ;
                                            exisitngConfigurationSettings.IfwAdapter = deviceConfigurationsettings.IfwAdapter;
                                            exisitngConfigurationSettings.IsUSB = deviceConfigurationsettings.IsUSB;
                                            exisitngConfigurationSettings.IsModeHeaderVisible = deviceConfigurationsettings.IsModeHeaderVisible;
                                            exisitngConfigurationSettings.GroupConfigurationSettings =
                                                deviceConfigurationsettings.GroupConfigurationSettings;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Pruning runs whatever the branch above did. It drops entries for devices
                // reported with blank configs, then entries for devices no longer in the connected
                // list.
                if (connectedSettingDevices != null)
                {
                    if (connectedSettingDevices.Where(x => string.IsNullOrWhiteSpace(x.configs)).ToList().Count > 0)
                    {
                        deviceConfigurationSettingsList.RemoveAll(x => connectedSettingDevices.Any(y => string.IsNullOrWhiteSpace(y.configs) && y.deviceId == x.DeviceId));
                    }

                    deviceConfigurationSettingsList.RemoveAll(x => !connectedSettingDevices.Any(y => y.deviceId == x.DeviceId));
                }
                else if (connectedSettingDevices == null)
                {
                    // No device list at all means no device entries survive. Only the general
                    // entry below can be added back.
                    deviceConfigurationSettingsList.Clear();
                }

                // Runs after the no-device branches above, so with call control available the
                // panel is shown again and a general entry is added even when no device is
                // connected.
                if (CommonService.IsCallControlAvailable)
                {
                    ViewModelBase.MainWindow.EnableSettingsTab(true);

                    NoDeviceConnectedLabel = Visibility.Collapsed;
                    StackPanelVisibilityForSettings = Visibility.Visible;

                    DeviceConfigurationSettings generalConfiguration = AddGeneralConfiguration(connectedDevices);

                    // Inserted at index 0 so the general configuration is listed before every
                    // device.
                    deviceConfigurationSettingsList.Insert(0, generalConfiguration);

                }

                // Keeps one entry per DeviceId. OrderBy is stable and every key in a group is
                // equal, so First() is always the earliest entry in the list. That means the
                // general configuration inserted at index 0 wins over any later entry with the
                // same id and stays first. GroupBy also keeps the order in which each key first
                // appears, so device order is otherwise unchanged.
                deviceConfigurationSettingsList = deviceConfigurationSettingsList.GroupBy(x => x.DeviceId)
                    .Select(g => g.OrderBy(y => y.DeviceId).First()).ToList();



                // An empty result disables the Settings tab and clears both the selection and the
                // bound collection.
                if (deviceConfigurationSettingsList != null && deviceConfigurationSettingsList.Count > 0)
                {
                    ConfigurationSettings = new ObservableCollection<DeviceConfigurationSettings>(deviceConfigurationSettingsList);

                    if (SelectedDevice != null && ConfigurationSettings.Count > 0)
                    {
                        // Rebinds the selection to the rebuilt instance with the same DeviceId. If
                        // that device is gone the result is null, and the SelectedDevice setter
                        // then hides the reboot message and disables Save.
                        SelectedDevice = ConfigurationSettings.FirstOrDefault(x => x.DeviceId == SelectedDevice.DeviceId);
                    }
                }
                else
                {
                    ViewModelBase.MainWindow.EnableSettingsTab(false);

                    IsSaveButtonEnabled = false;
                    if (!CommonService.IsCallControlAvailable)
                    {
                        // SKM_570
                        ViewModelBase.MainWindow.ShowHomeTab();
                    }

                    NoDeviceConnectedLabel = Visibility.Collapsed;
                    StackPanelVisibilityForSettings = Visibility.Collapsed;
                    SelectedDevice = null;
                    ConfigurationSettings = null;
                }


            }
            catch (Exception e)
            {
                CommonService.LogError("UpdateSettingsPage: " + e.Message + e.StackTrace);
            }


        }

        /// <summary>
        /// Stores the current selection in a static field, so every instance of this view model
        /// sees the same value.
        /// </summary>
        public void GetModifiedSelectedDevice()
        {
            deltaSelectedDevice = this.SelectedDevice;
        }
        #endregion
    }
}
