using System.ComponentModel;
using System.Windows;
using HeadSetupProUI.ViewModel;

namespace HeadSetupProUI.Model
{
    /// <summary>
    /// Base of the view models and bindable models: property change notification, and the one instance
    /// of each window and view model of the program, filled by their constructors.
    /// </summary>
    public class ViewModelBase : INotifyPropertyChanged
    {
        #region Instances
        public static MainWindow MainWindow { get; set; }
        public static MainWindowViewModel MainWindowViewModel { get; set; }
        public static UpdatesViewModel UpdateViewModel { get; set; }
        public static SettingsViewModel SettingsViewModel { get; set; }
        public static OptionsMenuViewModel OptionsMenuViewModel { get; set; }
        public static HomeViewModel HomeViewModel { get; set; }
        public static DetailsViewModel DetailsViewModel { get; set; }
        public static Window AboutWindow { get; set; }
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notifies the bindings that a property changed.
        /// </summary>
        /// <param name="propertyName">name of the property</param>
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
