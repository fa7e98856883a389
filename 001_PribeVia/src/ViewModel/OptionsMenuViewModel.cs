using HeadSetupProUI.Model;

namespace HeadSetupProUI.ViewModel
{
    /// <summary>
    /// The options menu and the tray menu's actions.
    /// </summary>
    public class OptionsMenuViewModel : ViewModelBase
    {
        public OptionsMenuViewModel()
        {
            ViewModelBase.OptionsMenuViewModel = this;
        }
    }
}
