/*
 * Bindable model for one selectable language, holding its name, display name, code and the image
 * shown for its checked state.
 */
using HeadSetupProUI.ViewModel;
using System.Windows.Media.Imaging;

namespace HeadSetupProUI.Model
{
    /// <summary>
    /// Each setter assigns and then calls OnPropertyChanged with the property's literal name, with
    /// no equality check, so assigning the same value again still notifies.
    /// </summary>
    public class Language : ViewModelBase
    {
        #region ModelProperties
        string languageName;
        string languageDisplayName;
        string languageCode;
        BitmapImage languageIsCheckedImage;
        public string LanguageName
        {
            get { return languageName; }
            set
            {
                languageName = value;
                OnPropertyChanged("LanguageName");
            }
        }
        public string LanguageDisplayName
        {
            get
            {
                return languageDisplayName;
            }
            set
            {
                languageDisplayName = value;
                OnPropertyChanged("LanguageDisplayName");
            }
        }
        public string LanguageCode
        {
            get { return languageCode; }
            set
            {
                languageCode = value;
                OnPropertyChanged("LanguageCode");
            }
        }
        /// <summary>
        /// The checked state is carried only as an image; this class has no bool for it.
        /// </summary>
        public BitmapImage LanguageIsCheckedImage
        {
            get { return languageIsCheckedImage; }
            set
            {
                languageIsCheckedImage = value;
                OnPropertyChanged("LanguageIsCheckedImage");
            }
        }

        #endregion
    }
}
