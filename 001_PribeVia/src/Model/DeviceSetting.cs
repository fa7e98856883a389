/*
 * Holds the bindable state of one device feature row: its name, group and order, the chosen value,
 * and the visibility, width and enabled flags of the controls that can show it. Most setters store
 * the value and raise OnPropertyChanged, but several only store it and raise no notification.
 * Setting SelectedFeatureItem or RingtoneFileName also calls into SettingsViewModel. Lazily
 * created commands route button clicks to private handlers, which change this row's flags and then
 * pass the work to SettingsViewModel. The paired-device list is built on first use from
 * PairedDeviceData, with a placeholder header entry placed at the top.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using System.IO;
using System.Reflection;
using System.Windows.Threading;
using System.ComponentModel.Design;

namespace HeadSetupProUI.Model
{
    /// <summary>
    /// Derives from ViewModelBase, which supplies the OnPropertyChanged that the notifying setters
    /// below call.
    /// </summary>
    public class DeviceSetting : ViewModelBase
    {
        #region Private Members

        private string featureGroupName;
        private int featureGroupOrder;
        private string featureName;
        private string featureNameLocalized;
        private string buttonText;
        private string buttonTooltipText;
        private int featureOrder;
        private List<string> featureValues;
        private string selectedFeatureItem;
        private string featureDescription;
        private bool isLocked;
        /// <summary>
        /// Visibility fields with an initializer start Collapsed, so their controls stay hidden
        /// until a handler sets them Visible. Fields without one, such as dropDownVisible and
        /// isModeVisible, start as Visibility.Visible, the enum's default value.
        /// </summary>
        private Visibility isToolTipEnabled = Visibility.Collapsed;
        private Visibility checkBoxVisible = Visibility.Collapsed;
        private Visibility buttonVisible = Visibility.Collapsed;
        private Visibility uploadButtonVisible = Visibility.Collapsed;
        private Visibility uploadTextBoxVisible = Visibility.Collapsed;
        private Visibility deleteButtonVisible = Visibility.Collapsed;
        private Visibility customColorButtonVisible = Visibility.Collapsed;
        private Visibility isIntegerUpDownVisible = Visibility.Collapsed;
        private Visibility uploadProgressBarVisible = Visibility.Collapsed;
        private Visibility uploadProgressBarStatusVisible = Visibility.Collapsed;
        private Visibility ringtoneUploadStatusChanged = Visibility.Collapsed;
        private ConfigurationPreference preference;
        private bool isFeatureDisabled;
        private Dictionary<string, string> featureKeyValues;
        private List<string> supportedDevices;
        private Visibility dropDownVisible;
        private Visibility isModeVisible;
        private Visibility featureNameLocalizedVisible;
        private Visibility featureDescriptionVisible;
        private bool isFeatureChecked;
        private string isRebootRequired;
        private string isWarningRequired;
        private string ringtoneFileName;
        private string ringtoneFileNameSelected;
        private string controlType;
        private ICommand settingButtonCommand;
        private string toolTipMargin = "1";
        private ICommand uploadKeyCmd;
        private ICommand deleteKeyCmd;
        private ICommand customRingtoneBrowseFileCmd;
        private ICommand customColorButtonKeyCmd;
        private bool isButtonEnabled;
        private bool isUploadButtonEnabled;
        private bool isProgressBarIndeterminate;
        /// <summary>
        /// These two enabled flags start true, while isButtonEnabled, isUploadButtonEnabled and the
        /// other bool fields start false, the default for bool.
        /// </summary>
        private bool isCustomColorBtnEnabled = true;
        private bool isDeleteButtonEnabled = true;
        private string modeMargin;
        private string colorCode;
        /// <summary>
        /// The 170 widths are the full-size layout. CustomRingtoneTextBox_Click narrows the
        /// ringtone box to 140 while the delete and upload buttons are shown. SelectedFeatureItem
        /// narrows the combo box to 155 while the custom colour button is shown. Each handler puts
        /// 170 back when those buttons are hidden.
        /// </summary>
        private int customRingtoneFileNameTextBoxWidth = 170;
        private string customRingtoneFilePath;
        private string uploadProgressBarStatus;
        private string deleteBtnTooltipMsg;
        private int ringtoneUploadProgress;
        private int integerUpDownValue;
        private int integerUpDownSelectedValue;
        private SolidColorBrush customColorButtonBackground;
        private int comboBoxWidth = 170;
        private string buttonMargin = "8,3";
        /// <summary>
        /// Folder that contains the executing assembly. Icon paths are built by appending to it,
        /// for example folder + "\\Logos\\lockmode.png" in GetPairingList and
        /// "\\Logos\\Delete_ringtoneFileName.png" after a ringtone is picked.
        /// </summary>
        private string localFolderPath = Directory.GetParent(Assembly.GetExecutingAssembly().Location).ToString();
        private BitmapImage buttonImage;
        private Visibility featureNameToolTipEnabled = Visibility.Collapsed;
        private Visibility buttonToolTipEnabled = Visibility.Collapsed;
        private CursorType customRingtoneTextboxCursorType;
        private bool customRingtoneTextboxIsReadOnly;
        private Visibility isPairedDevicesListVisible = Visibility.Collapsed;
        /// <summary>
        /// pairingList and pairedDevices are created on first use and then cached. See the getters
        /// of PairingList and PairedDevices for when they get rebuilt.
        /// </summary>
        private List<PairedDevices> pairingList;
        private ObservableCollection<PairedDevices> pairedDevices;
        private PairedDevices pairingListSelectedItem;
        private List<PairedDeviceData> pairedDeviceData;
        private bool lockStatus;
        /// <summary>
        /// Passed to SettingsViewModel.UpdateSaveRestoreButton each time SelectedFeatureItem is
        /// set.
        /// </summary>
        private bool isCallBackRecieved = false;
        /// <summary>
        /// Set to true by DeleteButton_Click for the Sidetone_Modi feature, just before it runs the
        /// feature command.
        /// </summary>
        private bool isSidetoneToggled = false;
        private int maxwidthForSidetoneSlider;
        #endregion
        #region Public Properties
        /// <summary>
        /// Placeholder header entry. It is created on the first read with the localized header
        /// text, IsSelected true, a collapsed separator and DeviceIndex -1, and the same instance
        /// is returned after that. GetPairingList places this instance at index 0 of every list it
        /// builds.
        /// </summary>
        public PairedDevices PairingListSelectedItem
        {
            get => pairingListSelectedItem ?? (pairingListSelectedItem = new PairedDevices(this)
            {
                DeviceName = Properties.Resources.PairedDeviceCmbHeader_Capricon,
                IsSelected = true,
                IsSeparatorVisible = Visibility.Collapsed,
                DeviceIndex = -1
            });
            set
            {
                OnPropertyChanged(nameof(PairingListSelectedItem));
            }
        }
        /// <summary>
        /// The getter reads the shared SettingsViewModel.LockStatus on every get and stores it in
        /// the field. GetPairingList receives this value to decide whether lock icons are shown.
        /// </summary>
        public bool LockStatus
        {
            get
            {
                lockStatus = SettingsViewModel.LockStatus;
                return lockStatus;
            }
            set
            {
                lockStatus = value;
                OnPropertyChanged(nameof(LockStatus));
            }
        }

        /// <summary>
        /// Built on the first read from PairedDeviceData and the current LockStatus, then returned
        /// unchanged until the setter replaces it. If PairedDeviceData is still null at that
        /// moment, the list holds only the header entry.
        /// </summary>
        public List<PairedDevices> PairingList
        {
            get
            {
                pairingList = pairingList ?? GetPairingList(PairedDeviceData, LockStatus);
                return pairingList;
            }
            set
            {
                pairingList = value;
                OnPropertyChanged(nameof(PairingList));
            }
        }
        /// <summary>
        /// Assigning data builds pairingList only when none exists yet. After that, new data is
        /// stored, but the list keeps the entries built from the earlier data, and no change
        /// notification is raised.
        /// </summary>
        public List<PairedDeviceData> PairedDeviceData
        {
            get
            {
                return pairedDeviceData;
            }
            set
            {
                pairedDeviceData = value;
                pairingList = pairingList ?? GetPairingList(pairedDeviceData, LockStatus);
            }
        }
        /// <summary>
        /// An observable copy of PairingList made on the first read. Later changes to PairingList
        /// don't reach this collection unless the setter replaces it.
        /// </summary>
        public ObservableCollection<PairedDevices> PairedDevices
        {
            get
            {
                pairedDevices = pairedDevices ?? new ObservableCollection<PairedDevices>(PairingList);
                return pairedDevices;
            }
            set
            {
                pairedDevices = value;
                OnPropertyChanged(nameof(PairedDevices));
            }
        }
        /// <summary>
        /// Each command is created on its first read and cached, so every binding gets the same
        /// instance. Its can-execute delegate returns true for any parameter, so the command itself
        /// never reports itself disabled.
        /// </summary>
        public ICommand SettingButtonCommand
        {
            get
            {
                settingButtonCommand = settingButtonCommand ?? (new Common.RelayCommand(param => this.DeviceFeatureCommand_Click(param),
                                                      param => this.CanDeviceFeatureCommandExecute(param)));
                return settingButtonCommand;
            }
        }
        public ICommand CustomRingtoneBrowseFileCmd
        {
            get
            {
                customRingtoneBrowseFileCmd = customRingtoneBrowseFileCmd ?? (new Common.RelayCommand(param => this.CustomRingtoneTextBox_Click(param),
                                                      param => this.CanCustomRingtoneBrowseFileCommandExecute(param)));
                return customRingtoneBrowseFileCmd;
            }
        }
        public ICommand UploadKeyCmd
        {
            get
            {
                uploadKeyCmd = uploadKeyCmd ?? (new Common.RelayCommand(param => this.UploadButton_Click(param),
                                                      param => this.CanUploadExecute(param)));
                return uploadKeyCmd;
            }
        }
        public ICommand DeleteKeyCmd
        {
            get
            {
                deleteKeyCmd = deleteKeyCmd ?? (new Common.RelayCommand(param => this.DeleteButton_Click(param),
                                                      param => this.CanDeleteExecute(param)));
                return deleteKeyCmd;
            }
        }
        public ICommand CustomColorButtonKeyCmd
        {
            get
            {
                customColorButtonKeyCmd = customColorButtonKeyCmd ?? (new Common.RelayCommand(param => this.CustomColorButton_Click(param),
                                                      param => this.CanCustomColorButtonExecute(param)));
                return customColorButtonKeyCmd;
            }
        }
        public BitmapImage ButtonImage
        {
            get => buttonImage;
            set
            {
                buttonImage = value;
                OnPropertyChanged(nameof(ButtonImage));
            }
        }
        public bool CustomRingtoneTextboxIsReadOnly
        {
            get => customRingtoneTextboxIsReadOnly;
            set
            {
                customRingtoneTextboxIsReadOnly = value;
                OnPropertyChanged(nameof(CustomRingtoneTextboxIsReadOnly));
            }
        }
        public CursorType CustomRingtoneTextboxCursorType
        {
            get => customRingtoneTextboxCursorType;
            set
            {
                customRingtoneTextboxCursorType = value;
                OnPropertyChanged(nameof(CustomRingtoneTextboxCursorType));
            }
        }
        public int RingtoneUploadProgress
        {
            get => ringtoneUploadProgress;
            set
            {
                ringtoneUploadProgress = value;
                OnPropertyChanged(nameof(RingtoneUploadProgress));
            }
        }
        public int IntegerUpDownSelectedValue
        {
            get => integerUpDownSelectedValue;
            set
            {
                integerUpDownSelectedValue = value;
            }
        }
        public int IntegerUpDownValue
        {
            get => integerUpDownValue;
            set
            {
                integerUpDownValue = value;
                OnPropertyChanged(nameof(IntegerUpDownValue));
            }
        }
        public SolidColorBrush CustomColorButtonBackground
        {
            get => customColorButtonBackground;
            set
            {
                customColorButtonBackground = value;
                OnPropertyChanged(nameof(CustomColorButtonBackground));
            }
        }
        public int ComboBoxWidth
        {
            get => comboBoxWidth;
            set
            {
                comboBoxWidth = value;
                OnPropertyChanged(nameof(ComboBoxWidth));
            }
        }
        public string ToolTipMargin
        {
            get => toolTipMargin;
            set
            {
                toolTipMargin = value;
                OnPropertyChanged(nameof(ToolTipMargin));
            }
        }
        public string DeleteBtnTooltipMsg
        {
            get => deleteBtnTooltipMsg;
            set
            {
                deleteBtnTooltipMsg = value;
                OnPropertyChanged(nameof(DeleteBtnTooltipMsg));
            }
        }
        /// <summary>
        /// The field is stored and the notification raised before
        /// SettingsViewModel.CheckRingtoneFileNameForSettings runs, so that check sees the new
        /// name. The handlers below set it either to the picked file name or back to the
        /// SelectRingtone resource text.
        /// </summary>
        public string RingtoneFileName
        {
            get => ringtoneFileName;
            set
            {
                ringtoneFileName = value;
                OnPropertyChanged(nameof(RingtoneFileName));
                SettingsViewModel.CheckRingtoneFileNameForSettings(this);
            }
        }
        public string RingtoneFileNameSelected
        {
            get => ringtoneFileNameSelected;
            set
            {
                ringtoneFileNameSelected = value;
            }
        }
        public string ColorCode
        {
            get => colorCode;
            set
            {
                colorCode = value;
            }
        }
        public int CustomRingtoneFileNameTextBoxWidth
        {
            get => customRingtoneFileNameTextBoxWidth;
            set
            {
                customRingtoneFileNameTextBoxWidth = value;
                OnPropertyChanged(nameof(CustomRingtoneFileNameTextBoxWidth));
            }
        }
        public string CustomRingtoneFilePath
        {
            get => customRingtoneFilePath;
            set
            {
                customRingtoneFilePath = value;
            }
        }
        public string ModeMargin
        {
            get => modeMargin;
            set
            {
                modeMargin = value;
                OnPropertyChanged(nameof(ModeMargin));
            }
        }
        public string IsRebootRequired
        {
            get => isRebootRequired;
            set
            {
                isRebootRequired = value;
            }
        }
        public string IsWarningRequired
        {
            get => isWarningRequired;
            set
            {
                isWarningRequired = value;
            }
        }
        public string FeatureGroupName
        {
            get => featureGroupName;
            set
            {
                featureGroupName = value;
            }
        }
        public string ControlType
        {
            get => controlType;
            set
            {
                controlType = value;
            }
        }
        public int FeatureGroupOrder
        {
            get => featureGroupOrder;
            set
            {
                featureGroupOrder = value;
            }
        }
        public string FeatureName
        {
            get => featureName;
            set
            {
                featureName = value;
            }
        }
        public string FeatureNameLocalized
        {
            get => featureNameLocalized;
            set
            {
                featureNameLocalized = value;
                OnPropertyChanged(nameof(FeatureNameLocalized));
            }
        }
        public string ButtonText
        {
            get => buttonText;
            set
            {
                buttonText = value;
                OnPropertyChanged(nameof(ButtonText));
            }
        }
        public string ButtonTooltipText
        {
            get => buttonTooltipText;
            set
            {
                buttonTooltipText = value;
                OnPropertyChanged(nameof(ButtonTooltipText));
            }
        }
        public string UploadProgressBarStatus
        {
            get => uploadProgressBarStatus;
            set
            {
                uploadProgressBarStatus = value;
                OnPropertyChanged(nameof(UploadProgressBarStatus));
            }
        }
        public int FeatureOrder
        {
            get => featureOrder;
            set
            {
                featureOrder = value;
            }
        }
        public List<string> FeatureValues
        {
            get => featureValues;
            set
            {
                featureValues = value;
                OnPropertyChanged(nameof(FeatureValues));
            }
        }
        public bool IsCallBackRecieved
        {
            get => isCallBackRecieved;
            set
            {
                isCallBackRecieved = value;
                OnPropertyChanged(nameof(IsCallBackRecieved));
            }
        }
        public bool IsSidetoneToggled
        {
            get => isSidetoneToggled;
            set
            {
                isSidetoneToggled = value;
            }
        }
        public bool IsDeleteButtonEnabled
        {
            get => isDeleteButtonEnabled;
            set
            {
                isDeleteButtonEnabled = value;
                OnPropertyChanged(nameof(IsDeleteButtonEnabled));
            }
        }
        public bool IsProgressBarIndeterminate
        {
            get => isProgressBarIndeterminate;
            set
            {
                isProgressBarIndeterminate = value;
                OnPropertyChanged(nameof(IsProgressBarIndeterminate));
            }
        }
        public bool IsCustomColorBtnEnabled
        {
            get => isCustomColorBtnEnabled;
            set
            {
                isCustomColorBtnEnabled = value;
                OnPropertyChanged(nameof(IsCustomColorBtnEnabled));
            }
        }
        /// <summary>
        /// Setting a value stores it and notifies bindings first. A non-empty value is then passed
        /// to SettingsViewModel.CheckToAddSoftphoneIntegration and decides whether the custom
        /// colour button is shown. UpdateSaveRestoreButton runs last. Any exception is logged here
        /// rather than thrown back to the binding.
        /// </summary>
        public string SelectedFeatureItem
        {
            get => selectedFeatureItem;
            set
            {
                try
                {
                    selectedFeatureItem = value;
                    OnPropertyChanged(nameof(SelectedFeatureItem));
                    if (!string.IsNullOrEmpty(SelectedFeatureItem))
                    {
                        SettingsViewModel.CheckToAddSoftphoneIntegration(SelectedFeatureItem);
                        // A value containing "_Manual_Custom_ABL_" is read as ending in an R,G,B
                        // triple after its last underscore. For example,
                        // "X_Manual_Custom_ABL_255,128,0" gives "255,128,0", which becomes the
                        // bytes 255, 128 and 0 for the button brush.
                        if (SelectedFeatureItem.Contains("_Manual_Custom_ABL_"))
                        {
                            CustomColorButtonVisible = Visibility.Visible;
                            ComboBoxWidth = 155;
                            // Only the text after the last underscore is used, so the colour
                            // triple itself can't contain an underscore. Any parts after the third
                            // are ignored.
                            var customColorValues = selectedFeatureItem.Split('_').Last().Split(',');
                            // Convert.ToByte throws for a part that is not numeric or is outside 0
                            // to 255, and an index error follows if there are fewer than three
                            // parts. Either way the catch logs it, the colour button stays visible
                            // at width 155, and UpdateSaveRestoreButton is skipped for this set.
                            CustomColorButtonBackground = new SolidColorBrush(Color.FromRgb(Convert.ToByte(customColorValues[0]), Convert.ToByte(customColorValues[1]), Convert.ToByte(customColorValues[2])));
                        }
                        else
                        {
                            // Any other non-empty value hides the colour button and gives the
                            // combo box its full 170 width back. A null or empty value leaves both
                            // as they were.
                            CustomColorButtonVisible = Visibility.Collapsed;
                            ComboBoxWidth = 170;
                        }
                    }
                    // This runs for null and empty values too, after the checks above.
                    SettingsViewModel.UpdateSaveRestoreButton(IsCallBackRecieved);
                }
                catch (Exception ex)
                {
                    ViewModel.CommonService.LogError(ex.Message + ex.StackTrace);
                }
            }
        }
        public string FeatureDescription
        {
            get => featureDescription;
            set
            {
                featureDescription = value;
            }
        }
        public bool IsLocked
        {
            get => isLocked;

            set
            {
                isLocked = value;
            }
        }
        public Visibility IsPairedDevicesListVisible
        {
            get => isPairedDevicesListVisible;

            set
            {
                isPairedDevicesListVisible = value;
                OnPropertyChanged(nameof(IsPairedDevicesListVisible));
            }
        }
        public Visibility IsToolTipEnabled
        {
            get => isToolTipEnabled;
            set
            {
                isToolTipEnabled = value;
            }
        }
        public Visibility FeatureNameToolTipEnabled
        {
            get => featureNameToolTipEnabled;
            set
            {
                featureNameToolTipEnabled = value;
            }
        }
        public Visibility ButtonToolTipEnabled
        {
            get => buttonToolTipEnabled;
            set
            {
                buttonToolTipEnabled = value;
            }
        }
        public Visibility ButtonVisible
        {
            get => buttonVisible;
            set
            {
                buttonVisible = value;
                OnPropertyChanged(nameof(ButtonVisible));
            }
        }
        public Visibility CustomColorButtonVisible
        {
            get => customColorButtonVisible;
            set
            {
                customColorButtonVisible = value;
                OnPropertyChanged(nameof(CustomColorButtonVisible));
            }
        }
        public Visibility UploadProgressBarVisible
        {
            get => uploadProgressBarVisible;
            set
            {
                uploadProgressBarVisible = value;
                OnPropertyChanged(nameof(UploadProgressBarVisible));
            }
        }
        public Visibility IsIntegerUpDownVisible
        {
            get => isIntegerUpDownVisible;
            set
            {
                isIntegerUpDownVisible = value;
                OnPropertyChanged(nameof(IsIntegerUpDownVisible));
            }
        }
        public Visibility UploadProgressBarStatusVisible
        {
            get => uploadProgressBarStatusVisible;
            set
            {
                uploadProgressBarStatusVisible = value;
                OnPropertyChanged(nameof(UploadProgressBarStatusVisible));
            }
        }
        public Visibility RingtoneUploadStatusChanged
        {
            get => ringtoneUploadStatusChanged;
            set
            {
                ringtoneUploadStatusChanged = value;
                OnPropertyChanged(nameof(RingtoneUploadStatusChanged));
            }
        }
        public Visibility UploadButtonVisible
        {
            get => uploadButtonVisible;
            set
            {
                uploadButtonVisible = value;
                OnPropertyChanged(nameof(UploadButtonVisible));
            }
        }
        public Visibility UploadTextBoxVisible
        {
            get => uploadTextBoxVisible;
            set
            {
                uploadTextBoxVisible = value;
                OnPropertyChanged(nameof(UploadTextBoxVisible));
            }
        }
        public Visibility DeleteButtonVisible
        {
            get => deleteButtonVisible;
            set
            {
                deleteButtonVisible = value;
                OnPropertyChanged(nameof(DeleteButtonVisible));
            }
        }
        public int MaxwidthForSidetoneSlider
        {
            get => maxwidthForSidetoneSlider;
            set
            {
                maxwidthForSidetoneSlider = value;
                OnPropertyChanged(nameof(MaxwidthForSidetoneSlider));
            }
        }
        public Visibility FeatureNameLocalizedVisible
        {
            get => featureNameLocalizedVisible;
            set
            {
                featureNameLocalizedVisible = value;
                OnPropertyChanged(nameof(FeatureNameLocalizedVisible));
            }
        }
        public Visibility FeatureDescriptionVisible
        {
            get => featureDescriptionVisible;
            set
            {
                featureDescriptionVisible = value;
                OnPropertyChanged(nameof(FeatureDescriptionVisible));
            }
        }
        public Visibility IsModeVisible
        {
            get => isModeVisible;
            set
            {
                isModeVisible = value;
                OnPropertyChanged(nameof(IsModeVisible));
            }
        }
        public ConfigurationPreference Preference
        {
            get => preference;
            set
            {
                preference = value;
            }
        }
        public bool IsFeatureDisabled
        {
            get => isFeatureDisabled;
            set
            {
                isFeatureDisabled = value;
                OnPropertyChanged(nameof(IsFeatureDisabled));
            }
        }
        public bool IsButtonEnabled
        {
            get => isButtonEnabled;
            set
            {
                isButtonEnabled = value;
                OnPropertyChanged(nameof(IsButtonEnabled));
            }
        }
        public bool IsUploadButtonEnabled
        {
            get => isUploadButtonEnabled;
            set
            {
                isUploadButtonEnabled = value;
                OnPropertyChanged(nameof(IsUploadButtonEnabled));
            }
        }

        public Dictionary<string, string> FeatureKeyValues
        {
            get => featureKeyValues;
            set
            {
                featureKeyValues = value;
                OnPropertyChanged(nameof(FeatureKeyValues));
            }
        }

        public List<string> SupportedDevices
        {
            get => supportedDevices;
            set
            {
                supportedDevices = value;
            }
        }

        public Visibility DropDownVisible
        {
            get => dropDownVisible;
            set
            {
                dropDownVisible = value;
                OnPropertyChanged(nameof(DropDownVisible));
            }
        }

        public Visibility CheckBoxVisible
        {
            get => checkBoxVisible;
            set
            {
                checkBoxVisible = value;
                OnPropertyChanged(nameof(CheckBoxVisible));
            }
        }

        public bool IsFeatureChecked
        {
            get => isFeatureChecked;
            set
            {
                isFeatureChecked = value;
                OnPropertyChanged(nameof(IsFeatureChecked));
            }
        }

        public string ButtonMargin
        {
            get => buttonMargin;
            set
            {
                buttonMargin = value;
                OnPropertyChanged(nameof(ButtonMargin));
            }
        }
        #endregion Public Properties

        #region Public Methods
        /// <summary>
        /// returns Pairing List as a List
        /// </summary>
        /// <param name="pairedDevices">List<PairedDeviceData></param>
        /// <param name="visible">bool</param>
        /// <returns></returns>
        public List<PairedDevices> GetPairingList(List<PairedDeviceData> pairedDevices, bool visible)
        {
            // Maps each paired-device record to a display entry and puts the header placeholder
            // first. For two records the result has three entries: the header at index 0, then the
            // records in input order. A null or empty input gives a list holding only the header.
            List<PairedDevices> pairedList = new List<PairedDevices>();
            if (pairedDevices != null)
            {
                // Each name is passed through CommonService.ConvertHexToString with UTF-8, and
                // DeviceIndex takes the record's Data. The lock icon is lockmode.png only when
                // LockedStatus is exactly "1" and visible is true; otherwise it is unlockmode.png.
                // visible also decides whether the icon is shown at all.
                pairedList = pairedDevices.Select(x => new PairedDevices(this)
                {
                    DeviceName = ViewModel.CommonService.ConvertHexToString(x.DeviceName, Encoding.UTF8),
                    LockedStatus = x.LockedStatus == "1" & visible ? new BitmapImage(new Uri(localFolderPath + "\\Logos\\lockmode.png")) : new BitmapImage(new Uri(localFolderPath + "\\Logos\\unlockmode.png")),
                    IsLockedStatusVisible = visible ? Visibility.Visible : Visibility.Collapsed,
                    DeviceIndex = x.Data

                }).ToList();
            }
            // Both branches leave the header at index 0: Insert puts it in front of existing
            // entries, and Add puts it into an empty list.
            if (pairedList.Count > 0)
            {
                pairedList.Insert(0, PairingListSelectedItem);
            }
            else
            {
                pairedList.Add(PairingListSelectedItem);
            }

            return pairedList;
        }
        #endregion Public Methods

        #region Private Methods
        /// <summary>
        /// Triggers the Button Click event when user clicks on the button.
        /// </summary>
        /// <param name="obj">The object.</param>
        private void DeviceFeatureCommand_Click(object obj)
        {
            // Passes this row to SettingsViewModel.ExecuteDeviceFeaturesCommand with an empty
            // string as the second argument. Exceptions are logged with the method name as a
            // prefix and are not rethrown.
            try
            {
                SettingsViewModel.ExecuteDeviceFeaturesCommand(this, string.Empty);
            }
            catch (Exception ex)
            {
                ViewModel.CommonService.LogError("DeviceFeatureCommand_Click: " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Lets the user pick a file for the custom ringtone
        /// </summary>
        /// <param name="obj"></param>
        private void CustomRingtoneTextBox_Click(object obj)
        {
            try
            {
                // Only the Custom_Ringtone_ABL feature opens a file picker. For any other feature
                // the click does nothing.
                if (FeatureName == Constants.SelectedFeatureName.Custom_Ringtone_ABL.ToString())
                {
                    System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
                    openFileDialog.Filter = "All Files (*.*)|*.*";
                    openFileDialog.Title = "Open Ringtone File";
                    // ShowDialog blocks until the dialog closes. Any result other than OK or
                    // Cancel leaves every field unchanged.
                    switch (openFileDialog.ShowDialog())
                    {
                        case System.Windows.Forms.DialogResult.OK:
                            // SafeFileName is the name without its folder and is what the text box
                            // shows, while FileName keeps the full path for the upload.
                            // RingtoneFileName is set first, so the settings check it triggers
                            // runs before the path, buttons and width below are updated.
                            RingtoneFileName = openFileDialog.SafeFileName;
                            DeleteButtonVisible = Visibility.Visible;
                            CustomRingtoneFilePath = openFileDialog.FileName;
                            UploadButtonVisible = Visibility.Visible;
                            ButtonImage = new BitmapImage(new Uri(localFolderPath + "\\Logos\\Delete_ringtoneFileName.png"));
                            DeleteBtnTooltipMsg = Properties.Resources.DeleteRingtoneBtnToolTip;
                            IsUploadButtonEnabled = true;
                            CustomRingtoneFileNameTextBoxWidth = 140;
                            break;
                        case System.Windows.Forms.DialogResult.Cancel:
                            // Cancel restores the placeholder text and hides the delete and upload
                            // buttons, even if a file was picked earlier. Unlike the delete
                            // handler, this path leaves CustomRingtoneFilePath unchanged.
                            RingtoneFileName = Properties.Resources.SelectRingtone;
                            DeleteButtonVisible = Visibility.Collapsed;
                            UploadButtonVisible = Visibility.Collapsed;
                            FeatureNameLocalizedVisible = Visibility.Visible;
                            IsUploadButtonEnabled = false;
                            CustomRingtoneFileNameTextBoxWidth = 170;
                            break;
                        default:
                            break;
                    }

                }
            }
            catch (Exception ex)
            {
                ViewModel.CommonService.LogError("CustomRingtoneTextBox_Click: " + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Will be triggered when we click on upload button
        /// </summary>
        /// <param name="obj"></param>
        private void UploadButton_Click(object obj)
        {
            try
            {
                // The upload button is disabled, and the delete button and text box hidden, before
                // SettingsViewModel.ExecuteUploadButton_Click receives the command parameter. If
                // that call throws, these states stay as set and the error is only logged.
                IsUploadButtonEnabled = false;
                DeleteButtonVisible = Visibility.Collapsed;
                UploadTextBoxVisible = Visibility.Collapsed;
                SettingsViewModel.ExecuteUploadButton_Click(obj);
            }
            catch (Exception ex)
            {
                ViewModel.CommonService.LogError("UploadButton_Click: " + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Will be triggered when we click on delete button
        /// </summary>
        /// <param name="obj"></param>
        private void DeleteButton_Click(object obj)
        {
            try
            {
                // Delete serves two features. For Sidetone_Modi it sets IsSidetoneToggled and
                // disables the button before running the feature command, so the command sees the
                // flag already true. For Custom_Ringtone_ABL it clears the picked file. Other
                // features are ignored.
                if (FeatureName == Constants.SelectedFeatureName.Sidetone_Modi.ToString())
                {
                    IsSidetoneToggled = true;
                    IsDeleteButtonEnabled = false;
                    SettingsViewModel.ExecuteDeviceFeaturesCommand(this, string.Empty);
                }
                else if (FeatureName == Constants.SelectedFeatureName.Custom_Ringtone_ABL.ToString())
                {
                    // This is the same reset as a cancelled pick, but it also empties
                    // CustomRingtoneFilePath so no earlier path stays behind. Setting
                    // RingtoneFileName here again triggers the settings check.
                    RingtoneFileName = Properties.Resources.SelectRingtone;
                    DeleteButtonVisible = Visibility.Collapsed;
                    CustomRingtoneFilePath = string.Empty;
                    IsUploadButtonEnabled = false;
                    UploadButtonVisible = Visibility.Collapsed;
                    FeatureNameLocalizedVisible = Visibility.Visible;
                    CustomRingtoneFileNameTextBoxWidth = 170;
                }
            }
            catch (Exception ex)
            {
                ViewModel.CommonService.LogError("DeleteButton_Click: " + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Will be triggered when we click on custom colorbutton
        /// </summary>
        /// <param name="obj"></param>
        private void CustomColorButton_Click(object obj)
        {
            try
            {
                // The enabled flag is checked here because the command's can-execute returns true,
                // so the command would otherwise run even when this flag is false.
                if (IsCustomColorBtnEnabled)
                {
                    // Passes the current selection, group name and feature name to
                    // SettingsViewModel.GetCustomColorForSelectedFeature, with true as the last
                    // argument.
                    SettingsViewModel.GetCustomColorForSelectedFeature(SelectedFeatureItem, FeatureGroupName, FeatureName, true);
                }
            }
            catch (Exception ex)
            {
                ViewModel.CommonService.LogError("CustomColorButton_Click: " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Each can-execute check returns true for any parameter, so whether a control responds
        /// depends on the visibility and enabled properties above and on the guards inside the
        /// handlers.
        /// </summary>
        private bool CanDeviceFeatureCommandExecute(object obj)
        {
            return true;
        }

        private bool CanCustomRingtoneBrowseFileCommandExecute(object obj)
        {
            return true;
        }
        private bool CanUploadExecute(object obj)
        {
            return true;
        }
        private bool CanDeleteExecute(object obj)
        {
            return true;
        }
        private bool CanCustomColorButtonExecute(object obj)
        {
            return true;
        }
        #endregion


    }
}
