/*
 * Empty view model for a help view that adds nothing to ViewModelBase.
 */
using HeadSetupProUI.Model;
using System.Windows;

namespace HeadSetupProUI.ViewModel
{
    public class HelpViewModel : ViewModelBase
    {
        public HelpViewModel()
        {
            
        }

    }
}
