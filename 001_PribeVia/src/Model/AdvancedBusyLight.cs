/*
 * Describes one entry in a menu of advanced busy-light options: a menu label, a text, a
 * checked-state image and a list of child entries of the same type, so entries can nest into a
 * tree. Each setter stores the new value and then calls OnPropertyChanged with that property's
 * name.
 */
using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace HeadSetupProUI.Model
{
    public class AdvancedBusyLight : ViewModelBase
    {
        private string advancedBusyLightMenuItem;
        public string AdvancedBusyLightMenuItem
        {
            get
            {
                return advancedBusyLightMenuItem;
            }
            set
            {
                advancedBusyLightMenuItem = value;
                // The string passed here must match the property name exactly; a renamed property
                // with a stale literal would report a change under a name no binding listens for.
                OnPropertyChanged("AdvancedBusyLightMenuItem");
            }
        }
        private string advancedBusyLightText;
        public string AdvancedBusyLightText
        {
            get
            {
                return advancedBusyLightText;
            }
            set
            {
                advancedBusyLightText = value;
                OnPropertyChanged("AdvancedBusyLightText");
            }
        }
        private BitmapImage advancedBusyLightMenuItemChecked;
        public BitmapImage AdvancedBusyLightMenuItemChecked
        {
            get
            {
                return advancedBusyLightMenuItemChecked;
            }
            set
            {
                advancedBusyLightMenuItemChecked = value;
                OnPropertyChanged("AdvancedBusyLightMenuItemChecked");
            }
        }
        /// <summary>
        /// Only assigning a new list goes through the setter and OnPropertyChanged; adding or
        /// removing items on the existing List&lt;AdvancedBusyLight&gt; does not call it from this
        /// class.
        /// </summary>
        private List<AdvancedBusyLight> advancedBusyLightSubMenuItemList;
        public List<AdvancedBusyLight> AdvancedBusyLightSubMenuItemList
        {
            get
            {
                return advancedBusyLightSubMenuItemList;
            }
            set
            {
                advancedBusyLightSubMenuItemList = value;
                OnPropertyChanged("AdvancedBusyLightSubMenuItemList");
            }
        }
    }
}
