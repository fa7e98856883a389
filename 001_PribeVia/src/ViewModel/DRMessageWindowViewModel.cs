/*
 * Holds two Visibility flags for a device recovery message window. Both start Collapsed, so
 * neither element shows until a caller sets one. Each setter stores the value and passes the
 * property's name to OnPropertyChanged, without checking whether the value changed.
 */
using HeadSetupProUI.Model;
using System.Windows;

namespace HeadSetupProUI.ViewModel
{
    public class DRMessageWindowViewModel : ViewModelBase
    {
        /// <summary>
        /// The two flags are independent: nothing here keeps them opposite, so a caller must set
        /// each one.
        /// </summary>
        private Visibility multipleRecoveryDevicePresent = Visibility.Collapsed;
        public Visibility MultipleRecoveryDevicePresent
        {
            get
            {
                return multipleRecoveryDevicePresent;
            }
            set
            {
                multipleRecoveryDevicePresent = value;
                OnPropertyChanged("MultipleRecoveryDevicePresent");
            }
        }

        private Visibility multipleRecoveryDeviceAbsent = Visibility.Collapsed;
        public Visibility MultipleRecoveryDeviceAbsent
        {
            get
            {
                return multipleRecoveryDeviceAbsent;
            }
            set
            {
                multipleRecoveryDeviceAbsent = value;
                OnPropertyChanged("MultipleRecoveryDeviceAbsent");
            }
        }

    }
}
