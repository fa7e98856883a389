/*
 * Holds the bindable state for one entry in a device-recovery list: names, a product image, the
 * radio-button selection and the automation IDs used to locate its image and radio button.
 */
using HeadSetupProUI.ViewModel;
using System.Windows.Media.Imaging;

namespace HeadSetupProUI.Model
{
    /// <summary>
    /// Every setter stores the value and then calls OnPropertyChanged with the literal property
    /// name; there is no equality check, so assigning the same value again still sends a
    /// notification.
    /// </summary>
    public class DeviceRecovery : ViewModelBase
    {
        string productName;
        string displayName;
        BitmapImage productImage;
        bool isRadioChecked;
        string deviceRecoveryAutoID;
        string deviceRecoveryRadioBtnAutoID;

        /// <summary>
        /// Recovery Device Name
        /// </summary>
        public string ProductName
        {
            get { return productName; }
            set
            {
                productName = value;
                // The string passed must match the property name exactly, so renaming a property
                // means renaming this literal too, here and in each setter below.
                OnPropertyChanged("ProductName");
            }
        }

        /// <summary>
        /// Recovery Device Display Name
        /// </summary>
        public string DisplayName
        {
            get { return displayName; }
            set
            {
                displayName = value;
                OnPropertyChanged("DisplayName");
            }
        }


        /// <summary>
        /// Product Image
        /// </summary>
        public BitmapImage ProductImage
        {
            get { return productImage; }
            set
            {
                productImage = value;
                OnPropertyChanged("ProductImage");
            }
        }

        /// <summary>
        /// Is radio button check
        /// </summary>
        public bool IsRadioChecked
        {
            get { return isRadioChecked; }
            set
            {
                // IsRadioChecked only records this entry's state; nothing here clears the flag on
                // other entries when one is checked.
                isRadioChecked = value;
                OnPropertyChanged("IsRadioChecked");
            }
        }
        /// <summary>
        /// Device Image Automation ID
        /// </summary>
        public string DeviceRecoveryAutoID
        {
            get { return deviceRecoveryAutoID; }
            set
            {
                deviceRecoveryAutoID = value;
                OnPropertyChanged("DeviceRecoveryAutoID");
            }
        }
        /// <summary>
        /// Device radio button Automation ID
        /// </summary>
        public string DeviceRecoveryRadioBtnAutoID
        {
            get { return deviceRecoveryRadioBtnAutoID; }
            set
            {
                deviceRecoveryRadioBtnAutoID = value;
                OnPropertyChanged("DeviceRecoveryRadioBtnAutoID");
            }
        }

    }
}
