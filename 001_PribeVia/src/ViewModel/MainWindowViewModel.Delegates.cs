/*
 * Declares two callback delegate types on the main window view model: one taking an integer and
 * two native pointers, one taking an event string.
 */
using System;
using HeadSetupProUI.Model;

namespace HeadSetupProUI.ViewModel
{
    public partial class MainWindowViewModel : ViewModelBase
    {
        public delegate void CallbackDelegate(int n, IntPtr value1, IntPtr value2);
        public delegate void NewCallbackDelegate(string incomingEvent);
    }

}
