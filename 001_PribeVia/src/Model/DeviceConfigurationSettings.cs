using System.Collections.Generic;
using System.Windows;

namespace HeadSetupProUI.Model
{
    /// <summary>
    /// The settings of one device: one tab of the settings page.
    /// </summary>
    public class DeviceConfigurationSettings
    {
        public string DeviceId { get; set; }
        public string DeviceName { get; set; }
        public string DisplayName { get; set; }
        public int IfwAdapter { get; set; }
        public bool IsUSB { get; set; }
        public Visibility IsModeHeaderVisible { get; set; }
        public List<GroupConfigurationSettings> GroupConfigurationSettings { get; set; }
    }
}
