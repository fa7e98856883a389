using System.Collections.Generic;
using Newtonsoft.Json;

namespace HeadSetupProUI.Model
{
    /// <summary>
    /// One feature of a device with its value, as the agent reports and receives it.
    /// </summary>
    public class Configuration
    {
        public string FeatureName { get; set; }
        public string FeatureValue { get; set; }
        public bool IsLocked { get; set; }
        [JsonConverter(typeof(ConfigurationPreferenceEnumConverter))]
        public ConfigurationPreference Preference { get; set; }
        public List<string> Options { get; set; }
    }

    /// <summary>
    /// Who set a configuration: the user, or the tenant's administrator (then it is locked).
    /// </summary>
    public enum ConfigurationPreference
    {
        User,
        Tenant
    }
}
