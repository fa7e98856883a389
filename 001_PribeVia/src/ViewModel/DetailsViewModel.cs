using HeadSetupProUI.Model;

namespace HeadSetupProUI.ViewModel
{
    /// <summary>
    /// The details tab.
    /// </summary>
    public class DetailsViewModel : ViewModelBase
    {
        public DetailsViewModel()
        {
            ViewModelBase.DetailsViewModel = this;
        }
    }
}
