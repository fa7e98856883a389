namespace HeadSetupProUI.Model
{
    /// <summary>
    /// One product of DeviceInfoConfig.txt.
    /// </summary>
    public class DeviceInfoConfig
    {
        public string USB_userfriendly_Name { get; set; }
        public string DisplayName { get; set; }
        public string Category { get; set; }
        public string FWAdapter { get; set; }
    }
}
