/*
 * Holds state for a device recovery list: a collection of DeviceRecovery items and two flags, one
 * for whether an item is selected and one for whether update is enabled. Each setter stores the
 * value and calls OnPropertyChanged with the property's name. Nothing here links the flags to the
 * list, so callers must keep them in step.
 */
using System.Collections.ObjectModel;
using System.Windows;
using HeadSetupProUI.Model;//To Access Model Related Methods
using System.Windows.Controls;
using System.Windows.Threading;
namespace HeadSetupProUI.ViewModel
{
    public class DeviceRecoveryViewModel : ViewModelBase
    {
        
        /// <summary>
        /// Starts as an empty collection rather than null, so a binding can read it before any item
        /// is added. Adding or removing items notifies through ObservableCollection itself, while
        /// replacing the whole collection notifies through the setter.
        /// </summary>
        private ObservableCollection<DeviceRecovery> recoverableProducts = new ObservableCollection<DeviceRecovery>();
       
        private bool isUpdateEnabled;
        private bool isListBoxItemSelected;
         public DeviceRecoveryViewModel()
        {
        }
        public bool IsUpdateEnabled
        {
            get
            {
                return isUpdateEnabled;
            }
            set
            {
                isUpdateEnabled = value;
                OnPropertyChanged("IsUpdateEnabled");
            }
        }

        public bool IsListBoxItemSelected
        {
            get
            {
                return isListBoxItemSelected;
            }
            set
            {
                isListBoxItemSelected = value;
                OnPropertyChanged("IsListBoxItemSelected");
            }
        }

        public ObservableCollection<DeviceRecovery> RecoverableProducts
        {
            get
            {
                return recoverableProducts;
            }
            set
            {
                recoverableProducts = value;
                OnPropertyChanged("RecoverableProducts");
            }
        }
        
    }
}
