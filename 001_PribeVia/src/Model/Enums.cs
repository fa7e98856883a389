using HeadSetupProUI.Constants;

namespace HeadSetupProUI.Model
{
    /// <summary>
    /// Softphone (call control) feature names, as the agent names them.
    /// </summary>
    public enum SP_FeatureName
    {
        Default_Headset_HSUP,
        Default_Softphone_HSUP,
        Pause_Media_HSUP,
        Disable_Call_Control_HSUP,
        Always_Audio_HSUP,
        Busy_Light_HSUP,
        Busy_Light_Integration_Level_HSUP,
        Headset_Status_Sync_HSUP,
        Mute_Notification_HSUP,
        Transfer_Call_HSUP,
        LED_Color_ABL
    }

    /// <summary>
    /// Values of the always audio feature.
    /// </summary>
    public enum SP_AlwaysAudio
    {
        Always_Audio_OFF_HSUP,
        Always_Audio_ON_HSUP
    }

    /// <summary>
    /// Values of the call transfer feature.
    /// </summary>
    public enum SP_CallTransfer
    {
        Transfer_Call_Enabled_HSUP
    }

    /// <summary>
    /// Values of the disable call control feature.
    /// </summary>
    public enum SP_DisableCC
    {
        Disable_Call_Control_Disabled_HSUP,
        Disable_Call_Control_Enabled_HSUP
    }

    /// <summary>
    /// Values of the pause media feature.
    /// </summary>
    public enum SP_PauseMedia
    {
        Pause_Media_Disabled_HSUP,
        Pause_Media_Enabled_HSUP
    }

    /// <summary>
    /// Busy light states the agent reports; each name is the busy light feature value it stands for.
    /// </summary>
    public enum BusylightState
    {
        Off_Busy_Light_HSUP,
        Manual_Red_Busy_Light_HSUP,
        Manual_Yellow_Busy_Light_HSUP,
        Manual_Green_Busy_Light_HSUP,
        Automatic_Busy_Light_HSUP,
        None_Busy_Light_HSUP
    }

    /// <summary>
    /// Advanced busy light states the agent reports; each name is the advanced busy light feature value it stands for.
    /// </summary>
    public enum AdvancedBusylightState
    {
        LED_Off_ABL,
        LED_Manual_Red_ABL,
        LED_Manual_Yellow_ABL,
        LED_Manual_Green_ABL,
        LED_Manual_Blue_ABL,
        LED_Manual_Purple_ABL,
        LED_Manual_Custom_ABL,
        LED_Softphone_Integration_ABL
    }

    /// <summary>
    /// Device interface (ifwAdapter) values.
    /// </summary>
    public class IfwAdapters
    {
        public const int DECT = 1;
        public const int HSU21 = 3;
        public const int CONEXANT = 5;
        public const int LibUSB = 9;
    }

    /// <summary>
    /// Device interface (ifwAdapter) values.
    /// </summary>
    public enum IFWADAPTER
    {
        IFWAdapterDECT = 1,
        IFWAdapterBluetooth = 2,
        IFWAdapterUSB = 5
    }

    /// <summary>
    /// Device framework (ifwAdapter) values.
    /// </summary>
    public enum EnumDeviceFramework
    {
        Wireless = 1,
        BTLEWireless = 3,
        WirelessDual = 5,
        BSPSeries = 9
    }

    /// <summary>
    /// Device path kinds (ifwAdapter) values.
    /// </summary>
    public enum DevicePath
    {
        SbcBase = 1,
        serial_usb_com_port = 5
    }

    /// <summary>
    /// Call control device interfaces (ifwAdapter) values.
    /// </summary>
    public enum CPDeviceInterface
    {
        EM_AuraPRO4 = 3,
        EM_USBCRADLE = 5,
        EM_OMNI = 10
    }

    /// <summary>
    /// Firmware adapters as DeviceInfoConfig.txt names them.
    /// </summary>
    public enum DeviceAdapterEnum
    {
        Duplex_BT,
        Capricon
    }

    /// <summary>
    /// Device types (ifwAdapter) values.
    /// </summary>
    public enum DeviceType
    {
        BTBase = 3,
        Modi = 5
    }

    /// <summary>
    /// Adaptor modes (currentmode) values.
    /// </summary>
    public enum AdaptorMode
    {
        ModiMaster = 3
    }

    /// <summary>
    /// Device modes (currentmode) values.
    /// </summary>
    public enum DeviceMode
    {
        Modi = 3
    }

    /// <summary>
    /// Device modes (currentmode) values.
    /// </summary>
    public enum Mode
    {
        DFU = 3
    }

    /// <summary>
    /// Update modes; BootIfwUpdate is the ifwAdapter value of devices updated through their boot adapter.
    /// </summary>
    public enum UpdateMode
    {
        Cloud,
        BootIfwUpdate = 5
    }

    /// <summary>
    /// Control types of the settings definitions.
    /// </summary>
    public enum DeviceSettingControlType
    {
        DropDown,
        CheckBox,
        Slider,
        TextBox,
        Upload,
        PairingList
    }

    /// <summary>
    /// Status the agent answers a call request with.
    /// </summary>
    public enum SwitchAgentCallResponseStatus
    {
        STATUS_SUCCESS = 0
    }

    /// <summary>
    /// Codes of the messages shown in the device recovery message window.
    /// </summary>
    public enum MsgConstants
    {
        BATTERYLOW_MULTIPLEDEVCONNECTED = 2367,
        DEVICERECOVERYMESSAGE = 2368,
        FILENOTFOUND = 2369,
        VP_INCORRECT_FILENAME = 2362,
        MINIMUMFIRMWARE_NOTAVAILABLE = 2372,
        SP30VP_UPDATE_FAILURE = 2373,
        DEVICEBUSYFORUPDATE = 2374,
        MODIRECOVERYMESSAGE = 2536,
        MODIMULTIPLEDEVCONNECTED = 2537,
        NO_UPDATE_AVAILABLE_IN_SAFE_MODE = 2538,
        UPDATE_AVAILABLE_IN_SAFE_MODE = 2539,
        BT_NAME_SPL_CHAR = 21453
    }

    /// <summary>
    /// Sub-types of the agent's generic events.
    /// </summary>
    public class CPCallBack
    {
        public const string Mute_Notification = AgentEventMap.MUTE_NOTIFICATION;
        public const string LowBattery_Alert_Indication = AgentEventMap.LOWBATTERY_ALERT_INDICATION;
        public const string No_Update_Available_For_Incompatible_Device = AgentEventMap.No_Update_Available_For_Incompatible_Device;
        public const string Update_Available_For_Incompatible_Device = AgentEventMap.Update_Available_For_Incompatible_Device;
        public const string Voice_Prompt_Activation = AgentEventMap.VOICE_PROMPT_ACTIVATION;
        public const string Voice_Prompt_Change_Success = AgentEventMap.VOICE_PROMPT_CHANGE_SUCCESS;
        public const string Voice_Prompt_Change_Failed = AgentEventMap.VOICE_PROMPT_CHANGE_FAILED;
        public const string SilentUpdate = AgentEventMap.SilentUpdate;
    }
}
