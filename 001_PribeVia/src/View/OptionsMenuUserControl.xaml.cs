/*
 * Handles the options menu: mouse clicks and Enter presses on menu items are passed to the shared
 * OptionsMenuViewModel, which is reached through the static Model.ViewModelBase. Left and Right
 * arrow presses are swallowed on chosen items so they do not move through or close the menu. The
 * Enter handlers also clear IsOptionsMenuOpened after running the action, while the click handlers
 * only forward the call. The language and busy-light handlers take the bound item from the clicked
 * element's DataContext instead of from sender.
 */
using HeadSetupProUI.ViewModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace HeadSetupProUI.View
{
    /// <summary>
    /// Interaction logic for OptionsMenuUserControl.xaml
    /// </summary>
    public partial class OptionsMenuUserControl : UserControl
    {
        private string localFolderPath =
            System.IO.Directory.GetParent(Assembly.GetExecutingAssembly().Location).ToString();

        public OptionsMenuUserControl()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Marking Left as handled in the preview phase keeps the menu's own key handling from ever
        /// seeing it.
        /// </summary>
        private void Menu_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Left)
                e.Handled = true;
        }
        /// <summary>
        /// Both horizontal arrows are swallowed on this item, so only other keys reach the menu
        /// from here.
        /// </summary>
        private void UpdateModeMenuItem_PreviewKeyDown(object sender, KeyEventArgs e)
        {

            if (e.Key == Key.Left || e.Key == Key.Right)
                e.Handled = true;
        }
        private void NormalMenuItem_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // To prevent Right key closing the Menu when in sub menu
            if (e.Key == Key.Right)
            {
                e.Handled = true;
                return;
            }
            // Enter runs the same view-model action as a mouse click, then closes the menu by
            // clearing IsOptionsMenuOpened, which the Normal_Click handler below does not do.
            if(e.Key == Key.Return)
            {
                OptionsMenuViewModel optionsViewModel = Model.ViewModelBase.OptionsMenuViewModel;
                optionsViewModel.Normal_Click(sender); 
                optionsViewModel.IsOptionsMenuOpened = false;
                // Marking Enter handled keeps the menu item's own key handling from reacting to
                // the same press.
                e.Handled = true;
            }
        }
        private void UpdateFromFileMenuItem_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Unlike the Normal item, this item blocks Left as well as Right, and returns early so
            // an arrow press never reaches the Enter check.
            if (e.Key == Key.Left || e.Key == Key.Right)
            {
                e.Handled = true;
                return;
            }
            if (e.Key == Key.Return)
            {
                OptionsMenuViewModel optionsViewModel = Model.ViewModelBase.OptionsMenuViewModel;
                optionsViewModel.UpdateFromFile_Click(sender);
                optionsViewModel.IsOptionsMenuOpened = false;
                e.Handled = true;
            }
        }
        /// <summary>
        /// Only Right is blocked here, so Left still reaches the menu from the Help item.
        /// </summary>
        private void HelpMenuItem_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Right)
                e.Handled = true;
        }
        private void LogFileMenuItem_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // To prevent Right key closing the Menu when in sub menu
            if (e.Key == Key.Right)
            {
                e.Handled = true;
                return;
            }
            if (e.Key == Key.Return)
            {
                OptionsMenuViewModel optionsViewModel = Model.ViewModelBase.OptionsMenuViewModel;
                optionsViewModel.LogFile_Click(sender);
                optionsViewModel.IsOptionsMenuOpened = false;
                e.Handled = true;
            }
        }
        private void UserGuideMenuItem_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Left || e.Key == Key.Right)
            {
                e.Handled = true;
                return;
            }
            if (e.Key == Key.Return)
            {
                OptionsMenuViewModel optionsViewModel = Model.ViewModelBase.OptionsMenuViewModel;
                optionsViewModel.UserGuide_Click(sender);
                optionsViewModel.IsOptionsMenuOpened = false;
                e.Handled = true;
            }
        }
        /// <summary>
        /// The chosen language is found from the DataContext of the element that raised the event,
        /// not from sender. Items whose DataContext is not a Model.Language are ignored, and the
        /// cast assumes the original source is a FrameworkElement.
        /// </summary>
        private void Language_Click(object sender, RoutedEventArgs e)
        {
            if (((FrameworkElement)e.OriginalSource).DataContext is Model.Language language)
                Model.ViewModelBase.MainWindowViewModel.SetLocalization(language.LanguageName);
        }
        private void Normal_Click(object sender, RoutedEventArgs e)
        {
            Model.ViewModelBase.OptionsMenuViewModel.Normal_Click(sender);
        }
        private void UpdateFromFile_Click(object sender, RoutedEventArgs e)
        {
            Model.ViewModelBase.OptionsMenuViewModel.UpdateFromFile_Click(sender);
        }
        private void CheckForUpdates_Click(object sender, RoutedEventArgs e)
        {
            Model.ViewModelBase.OptionsMenuViewModel.CheckForUpdates_Click(sender);
        }
        private void BusyLight_Click(object sender, RoutedEventArgs e)
        {
            // Both busy-light handlers pass the bound item's AdvancedBusyLightMenuItem to the view
            // model instead of sender.
            if (((FrameworkElement)e.OriginalSource).DataContext is Model.AdvancedBusyLight busyLight)
                Model.ViewModelBase.OptionsMenuViewModel.BusyLight_Click(busyLight.AdvancedBusyLightMenuItem);
        }
        private void AdvancedBusyLight_Click(object sender, RoutedEventArgs e)
        {
            if (((FrameworkElement)e.OriginalSource).DataContext is Model.AdvancedBusyLight advancedBusyLight)
                Model.ViewModelBase.OptionsMenuViewModel.AdvancedBusyLight_Click(advancedBusyLight.AdvancedBusyLightMenuItem);
        }
        private void LogFile_Click(object sender, RoutedEventArgs e)
        {
            Model.ViewModelBase.OptionsMenuViewModel.LogFile_Click(sender);
        }
        private void Mail_Click(object sender, RoutedEventArgs e)
        {
            Model.ViewModelBase.OptionsMenuViewModel.Mail_Click(sender);
        }
        private void UserGuide_Click(object sender, RoutedEventArgs e)
        {
            Model.ViewModelBase.OptionsMenuViewModel.UserGuide_Click(sender);
        }
        private void About_Click(object sender, RoutedEventArgs e)
        {
            // About is handled by a fresh CommonService instance rather than by the view model.
            new CommonService().ShowAboutWindow();
        }
    }
}
