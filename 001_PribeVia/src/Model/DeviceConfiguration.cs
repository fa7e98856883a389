using System.Collections.Generic;

namespace HeadSetupProUI.Model
{
    /// <summary>
    /// The settings definition of one product, as the device configuration file holds it.
    /// </summary>
    public class DeviceConfiguration
    {
        /// <summary>
        /// Names of the products the definition is for; a device is one of them when its name contains one.
        /// </summary>
        public List<string> DeviceNames { get; set; }

        /// <summary>
        /// The groups of settings with their features (names, descriptions and values as resource keys).
        /// </summary>
        public List<GroupConfigurationSettings> GroupConfigurationSettings { get; set; }
    }
}
