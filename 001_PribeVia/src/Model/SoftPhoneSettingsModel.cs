using HeadSetupProUI.ViewModel;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace HeadSetupProUI.Model
{
    /// <summary>
    /// This class is used to map whole SoftPhoneSetting Json file each device has separate file
    /// </summary>
    public class SoftPhoneSettings
    {
        /// <summary>
        /// These attributes fix the JSON keys, so renaming either C# property leaves the settings
        /// file format unchanged.
        /// </summary>
        [JsonProperty("CCConfigs")]
        public List<Configuration> CCConfigs { get; set; }
        [JsonProperty("SPDetails")]
        public List<SoftPhone> SPDetails { get; set; }
    }

    /// <summary>
    /// Used to map the supported softphone details
    /// </summary>
    public class SoftPhone
    {
        /// <summary>
        /// These have no JsonProperty attributes, so JSON keys are matched by property name and a
        /// rename changes the expected key.
        /// </summary>
        public string SPName { get; set; }
        public bool IsCallTransferable { get; set; }
    }
}
