namespace HeadSetupProUI.Constants
{
    /// <summary>
    /// Groups of the softphone settings tab.
    /// </summary>
    public enum SoftphoneTabGroups
    {
        Headset_HSUP,
        Softphone_HSUP,
        General_HSUP,
        Softphone_Integration_HSUP
    }

    /// <summary>
    /// Device features the settings page treats apart.
    /// </summary>
    public enum SelectedFeatureName
    {
        Sidetone_Modi,
        Sidetone_Scorpio,
        Sidetone_Capricon,
        Bluetooth_Name_Duplex_BT,
        Voice_Prompt_Language_Capricon,
        Custom_Ringtone_ABL,
        Pairing_List_Handling_Duplex_BT
    }

    /// <summary>
    /// Device interface (ifwAdapter) values of the settings page.
    /// </summary>
    public class IfwAdapter
    {
        public const int DECT = 1;
        public const int WIRED = 2;
        public const int USBDECT = 3;
        public const int CONNEXANT = 5;
        public const int SOFTPHONE = 99;
    }
}
