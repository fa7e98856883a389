using System.Windows;
using HeadSetupProUI.Model;
using HeadSetupProUI.ViewModel;

namespace HeadSetupProUI
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Creates the view models and the main window once, then hands over to the agent start,
        /// which decides whether the window shows or the program stays in the tray.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            new UpdatesViewModel();
            new SettingsViewModel();
            new OptionsMenuViewModel();
            new HomeViewModel();
            new DetailsViewModel();
            MainWindowViewModel mainWindowViewModel = new MainWindowViewModel();
            ViewModelBase.MainWindow = new MainWindow();
            mainWindowViewModel.SetWndProc();
        }
    }
}
