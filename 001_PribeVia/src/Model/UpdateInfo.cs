using HeadSetupProUI.Constants;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace HeadSetupProUI.Model
{
    /// <summary>
    /// Holds the update information of a device
    /// </summary>
    public class UpdateInfo : ViewModelBase
    {
        /// <summary>
        /// Scope of this property is to emulate MVVM 
        /// for class library objects.
        /// </summary>
        private BitmapImage productImage;

        /// <summary>
        /// Gets/Sets the ProductImage
        /// </summary>
        public BitmapImage ProductImage
        {
            // An unfrozen BitmapImage can only be used on the thread that created it. Every image
            // stored in this class must therefore be created on the UI thread or frozen before it
            // is assigned.
            get { return productImage; }
            set
            {
                productImage = value;
                // The field is written before the notification, so a listener that reads
                // ProductImage in its handler already sees the new value. The setters in this
                // class never compare old and new values, so assigning the same image again still
                // raises a notification.
                OnPropertyChanged("ProductImage");
            }
        }

        /// <summary>
        /// Gets/Sets the ProductImageAutoID
        /// </summary>
        private string productImageAutoID;
        /// <summary>
        /// The notification string must stay identical to the property name. A rename that changes
        /// only one of them leaves listeners waiting for a name that is never raised.
        /// </summary>
        public string ProductImageAutoID
        {
            get { return productImageAutoID; }
            set
            {
                productImageAutoID = value;
                OnPropertyChanged("ProductImageAutoID");
            }
        }

        /// <summary>
        /// Scope of this property is to emulate MVVM 
        /// for class library objects.
        /// </summary>
        private BitmapImage newVersionImage;

        /// <summary>
        /// Gets/Sets the NewVersionImage
        /// </summary>
        public BitmapImage NewVersionImage
        {
            get { return newVersionImage; }
            set
            {
                newVersionImage = value;
                OnPropertyChanged("NewVersionImage");
            }
        }

        /// <summary>
        /// Scope of this property is to emulate MVVM 
        /// for class library objects.
        /// </summary>
        private string productName;

        /// <summary>
        /// Gets/Sets the ProductName
        /// </summary>
        public string ProductName
        {
            get { return productName; }
            set
            {
                productName = value;
                OnPropertyChanged("ProductName");
            }
        }

        /// <summary>
        /// Scope of this property is to emulate MVVM 
        /// for class library objects.
        /// </summary>
        private string displayName;

        /// <summary>
        /// Gets/Sets the DisplayName
        /// </summary>
        public string DisplayName
        {
            // DisplayName and ProductName are separate fields. Setting one never updates the other
            // or its binding.
            get { return displayName; }
            set
            {
                displayName = value;
                OnPropertyChanged("DisplayName");
            }
        }

        /// <summary>
        /// Gets/Sets the ProductNameAutoID
        /// </summary>
        private string productNameAutoID;
        public string ProductNameAutoID
        {
            get { return productNameAutoID; }
            set
            {
                productNameAutoID = value;
                OnPropertyChanged("ProductNameAutoID");
            }
        }

        /// <summary>
        /// Scope of this property is to emulate MVVM 
        /// for class library objects.
        /// </summary>
        private string currentVersion;

        /// <summary>
        /// Gets/Sets the CurrentVersion
        /// </summary>
        public string CurrentVersion
        {
            // CurrentVersion and Firmware are stored independently, so code that shows one must
            // assign it explicitly. Neither setter copies into the other.
            get { return currentVersion; }
            set
            {
                currentVersion = value;
                OnPropertyChanged("CurrentVersion");
            }
        }

        /// <summary>
        /// Gets/Sets the CurrentVersionAutoID
        /// </summary>
        private string currentVersionAutoID;
        public string CurrentVersionAutoID
        {
            get { return currentVersionAutoID; }
            set
            {
                currentVersionAutoID = value;
                OnPropertyChanged("CurrentVersionAutoID");
            }
        }

        /// <summary>
        /// Scope of this property is to emulate MVVM 
        /// for class library objects.
        /// </summary>
        private string _new;

        /// <summary>
        /// Gets/Sets the New Firmware version of the product
        /// </summary>
        public string New
        {
            // New, NewVersion and NewFirmware are three independent strings. Assigning one leaves
            // the other two and their bindings untouched.
            get { return _new; }
            set
            {
                _new = value;
                OnPropertyChanged("New");
            }
        }

        /// <summary>
        /// Scope of this property is to emulate MVVM 
        /// for class library objects.
        /// </summary>
        private string newVersion;

        /// <summary>
        /// Gets/Sets the NewVersion
        /// </summary>
        public string NewVersion
        {
            get { return newVersion; }
            set
            {
                newVersion = value;
                OnPropertyChanged("NewVersion");
            }
        }

        /// <summary>
        /// Gets/Sets the NewversionAutoID
        /// </summary>
        private string newversionAutoID;
        /// <summary>
        /// The notification name keeps the lowercase "v" of the property name. Both must be changed
        /// together if either is renamed.
        /// </summary>
        public string NewversionAutoID
        {
            get { return newversionAutoID; }
            set
            {
                newversionAutoID = value;
                OnPropertyChanged("NewversionAutoID");
            }
        }

        /// <summary>
        /// Scope of this property is to emulate MVVM 
        /// for class library objects.
        /// </summary>
        private string releaseNotes;

        /// <summary>
        /// Gets/Sets the ReleaseNotes
        /// </summary>
        public string ReleaseNotes
        {
            get { return releaseNotes; }
            set
            {
                releaseNotes = value;
                OnPropertyChanged("ReleaseNotes");
            }
        }

        /// <summary>
        /// Gets/Sets the ReleaseNotesAutoID
        /// </summary>
        private string releaseNotesAutoID;
        public string ReleaseNotesAutoID
        {
            get { return releaseNotesAutoID; }
            set
            {
                releaseNotesAutoID = value;
                OnPropertyChanged("ReleaseNotesAutoID");
            }
        }

        /// <summary>
        /// Gets/Sets whether the device is connected over USB
        /// </summary>
        public bool IsUsb { get; set; }

        /// <summary>
        /// Gets/Sets the visibility of the update button
        /// </summary>
        public Visibility IsUpdateButtonVisible
        {
            // The backing field is declared further down with a Hidden default. Hidden keeps the
            // button's layout slot reserved, unlike Collapsed, so nearby elements do not shift
            // when it becomes visible.
            get { return isUpdateButtonVisible; }
            set
            {
                isUpdateButtonVisible = value;
                OnPropertyChanged("IsUpdateButtonVisible");
            }
        }

        private string newFirmwareLabelAutoID;
        /// <summary>
        /// Gets/Sets the NewFirmware AutomationID
        /// </summary>
        public string NewFirmwareLabelAutoID
        {
            get { return newFirmwareLabelAutoID; }
            set
            {
                newFirmwareLabelAutoID = value;
                OnPropertyChanged("NewFirmwareLabelAutoID");
            }
        }

        /// <summary>
        /// Holds the UpdateIconImageAutoID
        /// </summary>
        private string updateIconImageAutoID;
        /// <summary>
        /// Gets/Sets the updateIconImageAutoID
        /// </summary>
        public string UpdateIconImageAutoID
        {
            get { return updateIconImageAutoID; }
            set
            {
                updateIconImageAutoID = value;
                OnPropertyChanged("UpdateIconImageAutoID");
            }
        }

        /// <summary>
        /// Property that holds the visibility for the IsUpdateButton.
        /// </summary>
        private Visibility isUpdateButtonVisible = Visibility.Hidden;

        /// <summary>
        /// Property that holds the visibility for the IsSettingsButton.
        /// </summary>
        private Visibility isSettingsButtonVisible = Visibility.Hidden;
        /// <summary>
        /// This is a Visibility, not a bool. It starts Hidden, so its layout space is kept while it
        /// is not shown. The progress bar and remove button fields below start Collapsed instead
        /// and take no space until shown. All field initializers run in declaration order before
        /// any constructor body, so these defaults are in place before the first property read.
        /// </summary>
        private Visibility newFirmwareEnabled = Visibility.Hidden;

        /// <summary>
        /// Property that holds the visibility for the LocalUpdateProgressBarVisibilty.
        /// </summary>
        private Visibility localUpdateProgressBarVisibilty = Visibility.Collapsed;

        /// <summary>
        /// Property that holds the visibility for the CloudUpdateProgressBarVisibilty.
        /// </summary>
        private Visibility cloudUpdateProgressBarVisibilty = Visibility.Collapsed;

        /// <summary>
        /// Property that holds the visibility for the RemoveButtonVisibility.
        /// </summary>
        private Visibility removeButtonVisibility = Visibility.Collapsed;

        /// <summary>
        /// Property that holds the UpdateStatus text.
        /// </summary>
        private string updateStatus = Properties.Resources.InitialisingText;

        /// <summary>
        /// Property that holds the boolean value for IsRemoveButtonEnabled.
        /// </summary>
        private bool isRemoveButtonEnabled = true;

        /// <summary>
        /// Property that holds the boolean value for IsBrowseButtonEnabled.
        /// </summary>
        private bool isBrowseButtonEnabled = true;

        /// <summary>
        /// Property that holds the visibility for IsPairedToAnyDevice.
        /// </summary>
        private Visibility isPairedToAnyDevice = Visibility.Collapsed;

        private string btName;
        /// <summary>
        /// Gets/Sets the BTName
        /// </summary>
        public string BTName
        {
            get
            {
                return btName;
            }
            set
            {
                // The setter stores null or empty names as given, and no check is made here.
                btName = value;
                OnPropertyChanged("BTName");
            }
        }

        private double emptystackopacity;
        /// <summary>
        /// Gets/Sets the EmptyStackOpacity
        /// </summary>
        public double EmptyStackOpacity
        {
            // The field has no initializer, so it starts at 0.0. If this is bound to an Opacity,
            // 0.0 is fully transparent and 1.0 fully opaque, for example 0.5 is half transparent.
            // No clamping is done, so values outside 0.0 to 1.0 are stored unchanged.
            get { return emptystackopacity; }
            set
            {
                emptystackopacity = value;
                OnPropertyChanged("EmptyStackOpacity");
            }
        }

        /// <summary>
        /// Property that holds the value for baseDeviceId.
        /// </summary>
        private string baseDeviceId = string.Empty;
        /// <summary>
        /// Holds the Visibility of the default headset
        /// </summary>
        private Visibility isDefaultHeadsetVisible = Visibility.Collapsed;
        /// <summary>
        /// Gets/Sets the DeviceAddress
        /// </summary>
        private string deviceAddress = string.Empty;
        /// <summary>
        /// Gets/Sets the telephonyPath
        /// </summary>
        private string telephonyPath = string.Empty;
        /// <summary>
        /// Scope of this property is to emulate MVVM 
        /// for class library objects.
        /// </summary>
        private Visibility deviceIdVisible;

        /// <summary>
        /// Gets/Sets the DeviceIdVisible
        /// </summary>
        public Visibility DeviceIdVisible
        {
            // This field has no initializer, so it starts as default(Visibility), which is
            // Visible, the enum's zero value. This differs from the Hidden and Collapsed
            // initializers used elsewhere in this class.
            get { return deviceIdVisible; }
            set
            {
                deviceIdVisible = value;
                OnPropertyChanged("DeviceIdVisible");
            }
        }

        /// <summary>
        /// Scope of this property is to emulate MVVM 
        /// for class library objects.
        /// </summary>
        private string deviceIdDots;

        /// <summary>
        /// Gets/Sets the DeviceIdDots
        /// </summary>
        public string DeviceIdDots
        {
            get { return deviceIdDots; }
            set
            {
                deviceIdDots = value;
                OnPropertyChanged("DeviceIdDots");
            }
        }

        /// <summary>
        /// Scope of this property is to emulate MVVM 
        /// for class library objects.
        /// </summary>
        private string firmwareDots;

        /// <summary>
        /// Gets/Sets the FirmwareDots
        /// </summary>
        public string FirmwareDots
        {
            get { return firmwareDots; }
            set
            {
                firmwareDots = value;
                OnPropertyChanged("FirmwareDots");
            }
        }

        /// <summary>
        /// Scope of this property is to emulate MVVM 
        /// for class library objects.
        /// </summary>
        private string newFirmwareDots;

        /// <summary>
        /// Gets/Sets the NewFirmwareDots
        /// </summary>
        public string NewFirmwareDots
        {
            get { return newFirmwareDots; }
            set
            {
                newFirmwareDots = value;
                OnPropertyChanged("NewFirmwareDots");
            }
        }

        /// <summary>
        /// Scope of this property is to emulate MVVM 
        /// for class library objects.
        /// </summary>
        private Thickness stackPanelMargin;

        /// <summary>
        /// Gets/Sets the StackPanelMargin
        /// </summary>
        public Thickness StackPanelMargin
        {
            // A Thickness field without an initializer starts at zero on all four sides until
            // assigned.
            get { return stackPanelMargin; }
            set
            {
                stackPanelMargin = value;
                OnPropertyChanged("StackPanelMargin");
            }
        }

        /// <summary>
        /// Scope of this property is to emulate MVVM 
        /// for class library objects.
        /// </summary>
        private Thickness buttonPanelMargin;

        /// <summary>
        /// Gets/Sets the ButtonPanelMargin
        /// </summary>
        public Thickness ButtonPanelMargin
        {
            get { return buttonPanelMargin; }
            set
            {
                buttonPanelMargin = value;
                OnPropertyChanged("ButtonPanelMargin");
            }
        }

        /// <summary>
        /// This is declared as a float, while the TextBlock sizes are double and the image sizes
        /// are int. It starts at 0, and no range check is made, so a negative value is stored as
        /// given.
        /// </summary>
        private float stackPanelWidth;
        public float StackPanelWidth
        {
            get { return stackPanelWidth; }
            set
            {
                stackPanelWidth = value;
                OnPropertyChanged("StackPanelWidth");
            }
        }

        private float stackPanelHeight;
        public float StackPanelHeight
        {
            get { return stackPanelHeight; }
            set
            {
                stackPanelHeight = value;
                OnPropertyChanged("StackPanelHeight");
            }
        }

        private double textBlockWidth;
        public double TextBlockWidth
        {
            get { return textBlockWidth; }
            set
            {
                textBlockWidth = value;
                OnPropertyChanged("TextBlockWidth");
            }
        }

        private double textBlockHeight;
        public double TextBlockHeight
        {
            get { return textBlockHeight; }
            set
            {
                textBlockHeight = value;
                OnPropertyChanged("TextBlockHeight");
            }
        }

        /// <summary>
        /// This starts at 0 until assigned. The value is stored without any bounds check.
        /// </summary>
        private int imageWidth;
        public int ImageWidth
        {
            get { return imageWidth; }
            set
            {
                imageWidth = value;
                OnPropertyChanged("ImageWidth");
            }
        }

        private int imageHeight;
        public int ImageHeight
        {
            get { return imageHeight; }
            set
            {
                imageHeight = value;
                OnPropertyChanged("ImageHeight");
            }
        }

        private Thickness imageMargin;
        public Thickness ImageMargin
        {
            get { return imageMargin; }
            set
            {
                imageMargin = value;
                OnPropertyChanged("ImageMargin");
            }
        }

        /// <summary>
        /// No initializer, so it starts as Horizontal, the zero value of Orientation.
        /// </summary>
        private Orientation parentStackOrientationType;
        public Orientation ParentStackOrientationType
        {
            get { return parentStackOrientationType; }
            set
            {
                parentStackOrientationType = value;
                OnPropertyChanged("ParentStackOrientationType");
            }
        }

        /// <summary>
        /// Gets/Sets the updateButtonAutoID
        /// </summary>
        private string updatebuttonAutoID;
        /// <summary>
        /// This property name starts with a lowercase "u", and the notification string matches it
        /// exactly. Keep the two identical if either is renamed.
        /// </summary>
        public string updateButtonAutoID
        {
            get { return updatebuttonAutoID; }
            set
            {
                updatebuttonAutoID = value;
                OnPropertyChanged("updateButtonAutoID");
            }
        }

        /// <summary>
        /// Gets/Sets the DetailsButtonAutoID
        /// </summary>
        private string detailsButtonAutoID;
        public string DetailsButtonAutoID
        {
            get { return detailsButtonAutoID; }
            set
            {
                detailsButtonAutoID = value;
                OnPropertyChanged("DetailsButtonAutoID");
            }
        }

        /// <summary>
        /// This starts false, unlike IsRemoveButtonEnabled, IsBrowseButtonEnabled and
        /// IsDefaultHeadSetEnabled, whose fields are initialized to true.
        /// </summary>
        private bool isUpdateButtonEnabled;
        /// <summary>
        /// Gets/Sets the IsUpdateButtonEnabled
        /// </summary>
        public bool IsUpdateButtonEnabled
        {
            get { return isUpdateButtonEnabled; }
            set
            {
                isUpdateButtonEnabled = value;
                OnPropertyChanged("IsUpdateButtonEnabled");
            }
        }
        /// <summary>
        /// Collapsed by default, so the button takes no layout space until it is made visible.
        /// </summary>
        private Visibility isTryAgainButtonVisible = Visibility.Collapsed;

        /// <summary>
        /// Gets/Sets the isTryAgainButton Visibility
        /// </summary>
        public Visibility IsTryAgainButtonVisible
        {
            get { return isTryAgainButtonVisible; }
            set
            {
                isTryAgainButtonVisible = value;
                OnPropertyChanged("IsTryAgainButtonVisible");
            }
        }

        /// <summary>
        /// Gets/Sets the visibility of the settings button
        /// </summary>
        public Visibility IsSettingsButtonVisible
        {
            get { return isSettingsButtonVisible; }
            set
            {
                isSettingsButtonVisible = value;
                OnPropertyChanged("IsSettingsButtonVisible");
            }
        }

        /// <summary>
        /// Scope of this property is to emulate MVVM 
        /// for class library objects.
        /// </summary>
        private string deviceId;

        /// <summary>
        /// Gets/Sets the DeviceId
        /// </summary>
        public string DeviceId
        {
            get { return deviceId; }
            set
            {
                deviceId = value;
                OnPropertyChanged("DeviceId");
            }
        }

        /// <summary>
        /// Gets/Sets the DeviceID_AutomationID
        /// </summary>
        private string deviceID_AutomationID;
        public string DeviceID_AutomationID
        {
            get { return deviceID_AutomationID; }
            set
            {
                deviceID_AutomationID = value;
                OnPropertyChanged("DeviceID_AutomationID");
            }
        }

        /// <summary>
        /// Scope of this property is to emulate MVVM 
        /// for class library objects.
        /// </summary>
        private string deviceIdlabel;

        /// <summary>
        /// Gets/Sets the DeviceIdLabel
        /// </summary>
        public string DeviceIdLabel
        {
            get { return deviceIdlabel; }
            set
            {
                deviceIdlabel = value;
                OnPropertyChanged("DeviceIdLabel");
            }
        }

        /// <summary>
        /// Scope of this property is to emulate MVVM 
        /// for class library objects.
        /// </summary>
        private bool isButtonEnabled;

        /// <summary>
        /// Gets/Sets the IsButtonEnabled
        /// </summary>
        public bool IsButtonEnabled
        {
            // No initializer, so this starts false until assigned.
            get { return isButtonEnabled; }
            set
            {
                isButtonEnabled = value;
                OnPropertyChanged("IsButtonEnabled");
            }
        }

        /// <summary>
        /// Property that holds the value for ReleaseNotesPath.
        /// </summary>
        private string releaseNotesPath;
        /// <summary>
        /// Gets/Sets the ReleaseNotesPath
        /// </summary>
        public string ReleaseNotesPath
        {
            get { return releaseNotesPath; }
            set
            {
                releaseNotesPath = value;
                OnPropertyChanged("ReleaseNotesPath");
            }
        }

        private bool isRecoveryDevice;
        /// <summary>
        /// property used in reconfigure and recovery functionality
        /// </summary>
        public bool IsRecoveryDevice
        {
            get { return isRecoveryDevice; }
            set
            {
                // This setter raises no change notification, and neither do IsRecoveryTriggered
                // and IsModiRecoveryTriggered below. A view bound to them reads the value only
                // when the binding is evaluated, not when the field changes.
                isRecoveryDevice = value;
            }
        }
        /// <summary>
        /// disable recovery button after click once
        /// </summary>
        private bool isRecoveryTriggered;
        public bool IsRecoveryTriggered
        {
            get { return isRecoveryTriggered; }
            set
            {
                // Assigning true here is not announced to listeners. Any bound control state stays
                // as it was until the binding is refreshed by other means.
                isRecoveryTriggered = value;
            }
        }

        /// <summary>
        /// disable modi recovery button after click once
        /// </summary>
        private bool isModiRecoveryTriggered;
        public bool IsModiRecoveryTriggered
        {
            get { return isModiRecoveryTriggered; }
            set
            {
                isModiRecoveryTriggered = value;
            }
        }

        /// <summary>
        /// Scope of this property is to emulate MVVM 
        /// for class library objects.
        /// </summary>
        private FontWeight newVersionFontWeight;

        /// <summary>
        /// Gets/Sets the NewVersionFontWeight
        /// </summary>
        public FontWeight NewVersionFontWeight
        {
            get { return newVersionFontWeight; }
            set
            {
                newVersionFontWeight = value;
                OnPropertyChanged("NewVersionFontWeight");
            }
        }

        /// <summary>
        /// Scope of this property is to emulate MVVM 
        /// for class library objects.
        /// </summary>
        private int productNameColumnWidth;

        /// <summary>
        /// Gets/Sets the ProductNameColumnWidth
        /// </summary>
        public int ProductNameColumnWidth
        {
            // This starts at 0 and is stored without validation, so zero or negative widths pass
            // through unchanged.
            get { return productNameColumnWidth; }
            set
            {
                productNameColumnWidth = value;
                OnPropertyChanged("ProductNameColumnWidth");
            }
        }

        /// <summary>
        /// Scope of this property is to emulate MVVM 
        /// for class library objects.
        /// </summary>
        private string updateFileName;
        public string UpdateFileName
        {
            get { return updateFileName; }
            set
            {
                updateFileName = value;
                OnPropertyChanged("UpdateFileName");
            }
        }

        /// <summary>
        /// Scope of this property is to emulate MVVM 
        /// for class library objects.
        /// </summary>
        private string updateFilePath;
        public string UpdateFilePath
        {
            get { return updateFilePath; }
            set
            {
                updateFilePath = value;
                OnPropertyChanged("UpdateFilePath");
            }
        }

        /// <summary>
        /// Scope of this property is to emulate MVVM 
        /// for class library objects.
        /// </summary>
        private Visibility localUpdateCurrentVersionVisibilty;
        /// <summary>
        /// Gets/Sets the LocalUpdateCurrentVersionVisibilty
        /// </summary>
        public Visibility LocalUpdateCurrentVersionVisibilty
        {
            // No initializer, so this starts Visible, the zero value of Visibility, while the
            // progress bar field for the same area starts Collapsed.
            get { return localUpdateCurrentVersionVisibilty; }
            set
            {
                localUpdateCurrentVersionVisibilty = value;
                OnPropertyChanged("LocalUpdateCurrentVersionVisibilty");
            }
        }

        /// <summary>
        /// Gets/Sets the LocalUpdateProgressBarVisibilty
        /// </summary>
        public Visibility LocalUpdateProgressBarVisibilty
        {
            get { return localUpdateProgressBarVisibilty; }
            set
            {
                localUpdateProgressBarVisibilty = value;
                OnPropertyChanged("LocalUpdateProgressBarVisibilty");
            }
        }

        private Visibility cloudUpdateCurrentVersionVisibilty;
        /// <summary>
        /// Gets/Sets the CloudUpdateCurrentVersionVisibilty
        /// </summary>
        public Visibility CloudUpdateCurrentVersionVisibilty
        {
            // No initializer, so this starts Visible. The matching progress bar field starts
            // Collapsed, so the two begin in opposite states.
            get { return cloudUpdateCurrentVersionVisibilty; }
            set
            {
                cloudUpdateCurrentVersionVisibilty = value;
                OnPropertyChanged("CloudUpdateCurrentVersionVisibilty");
            }
        }

        /// <summary>
        /// Gets/Sets the CloudUpdateProgressBarVisibilty
        /// </summary>
        public Visibility CloudUpdateProgressBarVisibilty
        {
            get { return cloudUpdateProgressBarVisibilty; }
            set
            {
                cloudUpdateProgressBarVisibilty = value;
                OnPropertyChanged("CloudUpdateProgressBarVisibilty");
            }
        }

        /// <summary>
        /// Scope of this property is to emulate MVVM 
        /// for class library objects.
        /// </summary>
        private BitmapImage cancelImage;

        /// <summary>
        /// Gets/Sets the CancelImage
        /// </summary>
        public BitmapImage CancelImage
        {
            get { return cancelImage; }
            set
            {
                cancelImage = value;
                OnPropertyChanged("CancelImage");
            }
        }

        /// <summary>
        /// Property that holds the visibility for the BrowseButtonVisibility.
        /// </summary>
        private Visibility browseButtonVisibility;
        /// <summary>
        /// Gets/Sets the BrowseButtonVisibility
        /// </summary>
        public Visibility BrowseButtonVisibility
        {
            // No initializer, so the browse button starts Visible. The remove button field starts
            // Collapsed.
            get { return browseButtonVisibility; }
            set
            {
                browseButtonVisibility = value;
                OnPropertyChanged("BrowseButtonVisibility");
            }
        }

        /// <summary>
        /// Gets/Sets the RemoveButtonVisibility
        /// </summary>
        public Visibility RemoveButtonVisibility
        {
            get { return removeButtonVisibility; }
            set
            {
                removeButtonVisibility = value;
                OnPropertyChanged("RemoveButtonVisibility");
            }
        }

        /// <summary>
        /// Gets/Sets the IsRemoveButtonEnabled
        /// </summary>
        public bool IsRemoveButtonEnabled
        {
            get { return isRemoveButtonEnabled; }
            set
            {
                isRemoveButtonEnabled = value;
                OnPropertyChanged("IsRemoveButtonEnabled");
            }
        }

        /// <summary>
        /// Gets/Sets the IsBrowseButtonEnabled
        /// </summary>
        public bool IsBrowseButtonEnabled
        {
            get { return isBrowseButtonEnabled; }
            set
            {
                isBrowseButtonEnabled = value;
                OnPropertyChanged("IsBrowseButtonEnabled");
            }
        }

        /// <summary>
        /// Property that holds the progress bar value.
        /// </summary>
        private int updateProgress;
        /// <summary>
        /// Gets/Sets the UpdateProgress
        /// </summary>
        public int UpdateProgress
        {
            // No clamping is done here. Any int, for example 150 or -1, is stored and announced as
            // given.
            get { return updateProgress; }
            set
            {
                updateProgress = value;
                OnPropertyChanged("UpdateProgress");
            }
        }

        /// <summary>
        /// Property that Sets indeterminate state.
        /// </summary>
        private bool isIndeterminate;
        /// <summary>
        /// Gets/Sets the IsIndeterminate
        /// </summary>
        public bool IsIndeterminate
        {
            get { return isIndeterminate; }
            set
            {
                isIndeterminate = value;
                OnPropertyChanged("IsIndeterminate");
            }
        }

        /// <summary>
        /// Gets/Sets the UpdateStatus
        /// </summary>
        public string UpdateStatus
        {
            // The initial text is read from the resources once, when the instance is constructed.
            // A later change of the resource culture does not alter the text already stored here.
            get { return updateStatus; }
            set
            {
                updateStatus = value;
                OnPropertyChanged("UpdateStatus");
            }
        }

        /// <summary>
        /// Gets/Sets the DeviceIndex
        /// </summary>
        private int deviceIndex;
        public int DeviceIndex
        {
            get { return deviceIndex; }
            set
            {
                // The setter accepts any int, including negative values, without checking it
                // against any list size.
                deviceIndex = value;
                OnPropertyChanged("DeviceIndex");
            }
        }

        /// <summary>
        /// Scope of this property is to emulate MVVM 
        /// for class library objects.
        /// </summary>
        private int deviceIdGridRowNumber;

        /// <summary>
        /// Gets/Sets the DeviceIdGridRowNumber
        /// </summary>
        public int DeviceIdGridRowNumber
        {
            // This starts at 0 until assigned, and the value is not checked. The same holds for
            // the other grid row and column numbers below.
            get { return deviceIdGridRowNumber; }
            set
            {
                deviceIdGridRowNumber = value;
                OnPropertyChanged("DeviceIdGridRowNumber");
            }
        }

        /// <summary>
        /// Scope of this property is to emulate MVVM 
        /// for class library objects.
        /// </summary>
        private int deviceIdGridColumnNumber;

        /// <summary>
        /// Gets/Sets the DeviceIdGridColumnNumber
        /// </summary>
        public int DeviceIdGridColumnNumber
        {
            get { return deviceIdGridColumnNumber; }
            set
            {
                deviceIdGridColumnNumber = value;
                OnPropertyChanged("DeviceIdGridColumnNumber");
            }
        }

        /// <summary>
        /// Gets/Sets the DeviceFirmwareGridRowNumber
        /// </summary>
        private int deviceFirmwareGridRowNumber;
        public int DeviceFirmwareGridRowNumber
        {
            get { return deviceFirmwareGridRowNumber; }
            set
            {
                deviceFirmwareGridRowNumber = value;
                OnPropertyChanged("DeviceFirmwareGridRowNumber");
            }
        }

        /// <summary>
        /// Gets/Sets the DeviceFirmwareGridColumnNumber
        /// </summary>
        private int deviceFirmwareGridColumnNumber;
        public int DeviceFirmwareGridColumnNumber
        {
            get { return deviceFirmwareGridColumnNumber; }
            set
            {
                deviceFirmwareGridColumnNumber = value;
                OnPropertyChanged("DeviceFirmwareGridColumnNumber");
            }
        }

        /// <summary>
        /// Gets/Sets the DeviceNewFirmwareGridRowNumber
        /// </summary>
        private int deviceNewFirmwareGridRowNumber;
        public int DeviceNewFirmwareGridRowNumber
        {
            get { return deviceNewFirmwareGridRowNumber; }
            set
            {
                deviceNewFirmwareGridRowNumber = value;
                OnPropertyChanged("DeviceNewFirmwareGridRowNumber");
            }
        }

        /// <summary>
        /// Gets/Sets the DeviceNewFirmwareGridColumnNumber
        /// </summary>
        private int deviceNewFirmwareGridColumnNumber;
        public int DeviceNewFirmwareGridColumnNumber
        {
            get { return deviceNewFirmwareGridColumnNumber; }
            set
            {
                deviceNewFirmwareGridColumnNumber = value;
                OnPropertyChanged("DeviceNewFirmwareGridColumnNumber");
            }
        }

        /// <summary>
        /// Gets/Sets the ConnectedToDevices
        /// </summary>
        private List<string> connectedToDevices;
        public List<string> ConnectedToDevices
        {
            get { return connectedToDevices; }
            set
            {
                // This is null until assigned. The getter returns the stored list itself, so Add
                // or Remove on it changes this object's state for every holder of the reference,
                // and no notification is raised.
                connectedToDevices = value;
            }
        }

        /// <summary>
        /// Holds the DefaultHeadsetImage
        /// </summary>
        private BitmapImage defaultHeadsetImage;
        /// <summary>
        /// Gets/Sets the DefaultHeadsetImage
        /// </summary>
        public BitmapImage DefaultHeadsetImage
        {
            get { return defaultHeadsetImage; }
            set
            {
                defaultHeadsetImage = value;
                // An unfrozen BitmapImage is tied to the thread that created it. The same thread
                // rule given for ProductImage applies here.
                OnPropertyChanged("DefaultHeadsetImage");
            }
        }

        private string defaultHSBtnAutoID;
        /// <summary>
        /// Gets/Sets the DefaultHSBtnAutoID
        /// </summary>
        public string DefaultHSBtnAutoID
        {
            get { return defaultHSBtnAutoID; }
            set
            {
                defaultHSBtnAutoID = value;
                OnPropertyChanged("DefaultHSBtnAutoID");
            }
        }

        /// <summary>
        /// Gets/Sets the IsPairedToAnyDevice visibility
        /// </summary>
        public Visibility IsPairedToAnyDevice
        {
            get
            {
                return isPairedToAnyDevice;
            }
            set
            {
                // No notification is raised here, unlike IsBTNameVisible and
                // IsDefaultHeadsetVisible. The Collapsed default stays on screen until a binding
                // re-reads this property.
                isPairedToAnyDevice = value;
            }
        }

        /// <summary>
        /// Gets/Sets the BaseDeviceId
        /// </summary>
        public string BaseDeviceId
        {
            get
            {
                return baseDeviceId;
            }
            set
            {
                // This field starts as string.Empty, so the getter returns non-null until null is
                // explicitly assigned. DeviceAddress and TelephonyPath follow the same rule, and
                // none of the three raise a notification.
                baseDeviceId = value;
            }
        }

        /// <summary>
        /// Gets/Sets the DeviceAddress
        /// </summary>
        public string DeviceAddress
        {
            get
            {
                return deviceAddress;
            }
            set
            {
                deviceAddress = value;
            }
        }

        /// <summary>
        /// Holds the Visibility of the BT Name
        /// </summary>
        private Visibility isBTNameVisible = Visibility.Collapsed;

        /// <summary>
        /// Gets/Sets the Visibility of the BT Name
        /// </summary>
        public Visibility IsBTNameVisible
        {
            get { return isBTNameVisible; }
            set
            {
                isBTNameVisible = value;
                OnPropertyChanged("IsBTNameVisible");
            }
        }

        /// <summary>
        /// Gets/Sets the Visibility of the default headset
        /// </summary>
        public Visibility IsDefaultHeadsetVisible
        {
            get
            {
                return isDefaultHeadsetVisible;
            }
            set
            {
                // This notifies, while the paired-device visibility above does not, so only this
                // one updates a bound view as soon as it changes.
                isDefaultHeadsetVisible = value;
                OnPropertyChanged("IsDefaultHeadsetVisible");
            }
        }

        /// <summary>
        /// Gets/Sets the Visibility of the 
        /// NewFirmware
        /// </summary>
        public Visibility NewFirmwareEnabled
        {
            get
            {
                return newFirmwareEnabled;
            }
            set
            {
                newFirmwareEnabled = value;
                OnPropertyChanged("NewFirmwareEnabled");
            }
        }

        /// <summary>          
        /// Gets/Sets the IsUpdateStatusChanged
        /// </summary>
        private Visibility isUpdateStatusChanged;
        /// <summary>
        /// This is typed as Visibility, not bool. It has no initializer, so it starts Visible.
        /// </summary>
        public Visibility IsUpdateStatusChanged
        {
            get { return isUpdateStatusChanged; }
            set
            {
                isUpdateStatusChanged = value;
                OnPropertyChanged("IsUpdateStatusChanged");
            }
        }

        private Brush newVersionColor;
        /// <summary>
        /// Gets/Sets the NewVersionColor
        /// </summary>
        public Brush NewVersionColor
        {
            // This is null until assigned. A Brush is a Freezable, so an unfrozen one has the same
            // thread tie as the images in this class.
            get { return newVersionColor; }
            set
            {
                newVersionColor = value;
                OnPropertyChanged("NewVersionColor");
            }
        }

        /// <summary>
        /// Property that holds the UpdateIconImage.
        /// </summary>
        private BitmapImage updateIconImage;
        public BitmapImage UpdateIconImage
        {
            get { return updateIconImage; }
            set
            {
                updateIconImage = value;
                OnPropertyChanged("UpdateIconImage");
            }
        }

        /// <summary>
        /// Property that holds the Firmware value.
        /// </summary>
        private string firmware;
        /// <summary>
        /// Gets/Sets the Firmware
        /// </summary>
        public string Firmware
        {
            // Firmware and NewFirmware are separate from CurrentVersion and NewVersion. Each pair
            // must be assigned on its own.
            get { return firmware; }
            set
            {
                firmware = value;
                OnPropertyChanged("Firmware");
            }
        }

        /// <summary>
        /// Property that holds the NewFirmware value.
        /// </summary>
        private string newfirmware;
        /// <summary>
        /// Gets/Sets the NewFirmware
        /// </summary>
        public string NewFirmware
        {
            get { return newfirmware; }
            set
            {
                newfirmware = value;
                OnPropertyChanged("NewFirmware");
            }
        }

        /// <summary>
        /// Gets/Sets the IfwAdapter Index
        /// </summary>
        public int IfwAdapter { get; set; }

        /// <summary>
        /// Gets/Sets the IsDefault
        /// </summary>
        public bool IsDefault { get; set; }

        /// <summary>
        /// Gets/Sets the SerialNo
        /// </summary>
        public string SerialNo { get; set; }

        /// <summary>
        /// Gets/Sets the DevicePath
        /// </summary>
        public string DevicePath { get; set; }

        /// <summary>
        /// Gets/Sets the RecoveryDeviceProductName
        /// </summary>
        public string RecoveryDeviceProductName { get; set; }

        /// <summary>
        /// Gets/Sets the Currentmode
        /// </summary>
        public int Currentmode { get; set; }

        private bool showInCCSettings;
        /// <summary>
        /// Gets/Sets the ShowInCCSettings
        /// </summary>
        public bool ShowInCCSettings
        {
            get { return showInCCSettings; }
            set
            {
                // Plain flag with no notification. The same holds for DualSoftPhoneSupport below.
                showInCCSettings = value;
            }
        }

        private bool dualSoftPhoneSupport;
        /// <summary>
        /// Gets/Sets the DualSoftPhoneSupport
        /// </summary>
        public bool DualSoftPhoneSupport
        {
            get { return dualSoftPhoneSupport; }
            set
            {
                dualSoftPhoneSupport = value;
            }
        }

        /// <summary>
        /// Gets/Sets the TelephonyPath
        /// </summary>
        public string TelephonyPath
        {
            get
            {
                return telephonyPath;
            }
            set
            {
                telephonyPath = value;
            }
        }

        /// <summary>
        /// Property that holds the boolean value for IsDefaultHeadSetEnabled.
        /// </summary>
        private bool _isDefaultHeadSetEnabled = true;

        /// <summary>
        /// Gets/Sets the IsDefaultHeadSetEnabled
        /// </summary>
        public bool IsDefaultHeadSetEnabled
        {
            // This starts true through its field initializer, so the control is enabled until
            // something sets it false.
            get { return _isDefaultHeadSetEnabled; }
            set
            {
                _isDefaultHeadSetEnabled = value;
                OnPropertyChanged("IsDefaultHeadSetEnabled");
            }
        }

        private string updateFromFileTextBoxAutoID;
        /// <summary>
        /// Gets/Sets the UpdateFromFileTextBoxAutoID
        /// </summary>
        public string UpdateFromFileTextBoxAutoID
        {
            // Null until assigned. The notification string matches the property name exactly, as
            // it does for the other AutoID properties below.
            get { return updateFromFileTextBoxAutoID; }
            set
            {
                updateFromFileTextBoxAutoID = value;
                OnPropertyChanged("UpdateFromFileTextBoxAutoID");
            }
        }

        private string browseBtnAutoID;
        /// <summary>
        /// Gets/Sets the BrowseBtnAutoID
        /// </summary>
        public string BrowseBtnAutoID
        {
            get { return browseBtnAutoID; }
            set
            {
                browseBtnAutoID = value;
                OnPropertyChanged("BrowseBtnAutoID");
            }
        }

        private string removeBtnAutoID;
        /// <summary>
        /// Gets/Sets the RemoveBtnAutoID
        /// </summary>
        public string RemoveBtnAutoID
        {
            get { return removeBtnAutoID; }
            set
            {
                removeBtnAutoID = value;
                OnPropertyChanged("RemoveBtnAutoID");
            }
        }
    }
}
