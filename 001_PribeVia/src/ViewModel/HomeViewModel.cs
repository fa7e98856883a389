using HeadSetupProUI.Model;

namespace HeadSetupProUI.ViewModel
{
    /// <summary>
    /// The home tab.
    /// </summary>
    public class HomeViewModel : ViewModelBase
    {
        public HomeViewModel()
        {
            ViewModelBase.HomeViewModel = this;
        }
    }
}
