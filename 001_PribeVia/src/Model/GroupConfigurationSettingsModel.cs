using HeadSetupProUI.ViewModel;
using System.Collections.Generic;
using System.Windows;

namespace HeadSetupProUI.Model
{
    /// <summary>
    /// Setters notify on every assignment, even one that repeats the current value; each string
    /// passed must stay equal to its property name.
    /// </summary>
    public class GroupConfigurationSettings : ViewModelBase
    {
        #region Model Properties
        string featureGroupName;
        /// <summary>
        /// Left at its default, Visibility.Visible, so the group name shows until it is set, while
        /// the two fields below start Collapsed.
        /// </summary>
        Visibility featureGroupNameVisible;
        /// <summary>
        /// Starts at 0, and nothing here keeps order values unique across groups.
        /// </summary>
        int featureGroupOrder;
        Visibility isConfigureButtonVisible = Visibility.Collapsed;
        Visibility isGeneralSettingsVisible = Visibility.Collapsed;
        /// <summary>
        /// Null until assigned. Only replacing the whole list raises notification; adding to or
        /// removing from the existing List&lt;DeviceSetting&gt; does not, so bound views keep
        /// showing the old items.
        /// </summary>
        List<DeviceSetting> deviceSettings;
        /// <summary>
        /// Configuration Group Name
        /// </summary>
        public string FeatureGroupName
        {
            get { return featureGroupName; }
            set
            {
                featureGroupName = value;
                OnPropertyChanged("FeatureGroupName");
            }
        }
        /// <summary>
        /// Show Configuration Group Name if any configuration setting is visible in this group
        /// </summary>
        public Visibility FeatureGroupNameVisible
        {
            get { return featureGroupNameVisible; }
            set
            {
                featureGroupNameVisible = value;
                OnPropertyChanged("FeatureGroupNameVisible");
            }
        }

        /// <summary>
        /// Order of each configuration groups
        /// </summary>
        public int FeatureGroupOrder
        {
            get { return featureGroupOrder; }
            set
            {
                featureGroupOrder = value;
                OnPropertyChanged("FeatureGroupOrder");
            }
        }
        /// <summary>
        /// Show Configure button if anyone of the device parameter is "Configure" control type.
        /// </summary>
        public Visibility IsConfigureButtonVisible
        {
            get { return isConfigureButtonVisible; }
            set
            {
                isConfigureButtonVisible = value;
                OnPropertyChanged("IsConfigureButtonVisible");
            }
        }

        /// <summary>
        /// This Property is used to group the SkypeForbusiness sttings and LyncContact List settings in General Configuration Group
        /// </summary>
        public Visibility IsGeneralSettingsVisible
        {
            get { return isGeneralSettingsVisible; }
            set
            {
                isGeneralSettingsVisible = value;
                OnPropertyChanged("IsGeneralSettingsVisible");
            }
        }

        /// <summary>
        /// This property is used to bind the Configuration group mapping with its respective controls
        /// </summary>
        public List<DeviceSetting> DeviceSettings
        {
            get { return deviceSettings; }
            set
            {
                deviceSettings = value;
                OnPropertyChanged("DeviceSettings");
            }
        }
        #endregion
    }
}
