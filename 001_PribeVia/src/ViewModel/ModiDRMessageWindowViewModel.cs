/*
 * Holds two independent Visibility values for a message window to bind to. Each starts Collapsed
 * and raises a change notification through the base class whenever it is set.
 */
using System.Windows;
using HeadSetupProUI.Model;

namespace HeadSetupProUI.ViewModel
{
    public class ModiDRMessageWindowViewModel : ViewModelBase
    {
        private Visibility multiplemodiRecoveryDevicePresent = Visibility.Collapsed;

        public Visibility MultipleModiRecoveryDevicePresent
        {
            get
            {
                return multiplemodiRecoveryDevicePresent;
            }
            set
            {

                // The string must match the property name exactly, or bound elements will not
                // refresh. It fires on every assignment, even if the value is unchanged.
                multiplemodiRecoveryDevicePresent = value; OnPropertyChanged("MultipleModiRecoveryDevicePresent");
            }
        }
        /// <summary>
        /// Nothing here keeps this value opposite to the Present value, so callers set each one
        /// themselves.
        /// </summary>
        private Visibility multiplemodiRecoveryDeviceAbsent = Visibility.Collapsed;


        public Visibility MultipleModiRecoveryDeviceAbsent
        {
            get
            {
                return multiplemodiRecoveryDeviceAbsent;
            }
            set
            {
                multiplemodiRecoveryDeviceAbsent = value; OnPropertyChanged("MultipleModiRecoveryDeviceAbsent");
            }
        }
    }
}
