namespace HeadSetupProUI.Constants
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Class used for different state when there is a change in the device
    ///  </summary>
    public class AgentEventMap
    {
        /// <summary>
        /// Enum used for different state when there is a change in the device
        ///  </summary>
        public enum EventMap
        {
            /// <summary>
            /// Show progress bar when we are in reboot code
            /// </summary>
            SHOW_PROGRESS_BAR = 2525,

            /// <summary>
            /// enable ok button
            /// </summary>
            ENABLE_OK_BUTTON = 2524,
            /// <summary>
            /// Notify Back to client after reconfiguring the device.
            /// </summary>
            FW_RECONFIGURE_COMPLETED = 2277,
            /// <summary>
            /// Notify Back to client after unpacking the package.
            /// </summary>
            FW_DOWNLOAD_COMPLETED = 2278,
            /// <summary>
            /// Notify back to client after parsing through Manifest.
            /// </summary>
            FW_MANIFEST_COMPLETED = 2279,
            /// <summary>
            /// Notify back to client after perfoming update.
            /// </summary>
            FW_UPLOAD_COMPLETED = 2286,
            /// <summary>
            /// Device Enter into Reconfigure mode. It will revert back from LIB.
            /// </summary>
            FW_DEVICE_START_RECONFIGURE = 2300,
            /// <summary>
            /// Device Enter into Download. It will revert Back from Unpack function.
            /// </summary>
            DEVICE_START_DOWNLOAD = 2301,
            /// <summary>
            /// Device Enter into Manifest. It will revert back for below firmware format.
            /// </summary>
            DEVICE_START_MANIFEST = 2302,
            /// <summary>
            /// Device Enter into Upload. It will revert back during processing. Based upon that it can be controlled
            /// </summary>
            DEVICE_START_UPLOAD = 2305,
            /// <summary>
            /// Revert back to client after validating and detect Device. It will revert back for FW/HID.
            /// </summary>
            DEVICE_INITIALIZATION = 2298,
            /// <summary>
            /// Device Entering Into DFU mode. Suppose if device does not enter into DFU mode.Revert Back for DFU mode
            /// </summary>
            DEVICE_ENTERING_DFU_MODE = 2299,
            /// <summary>
            /// Update Failed WIth verify operation and Not- Verify Operation.
            /// </summary>
            UPDATE_FAILED = 2291,
            /// <summary>
            /// Update Sucessful - Verify Operation and Not-Verify Operation
            /// </summary>
            UPDATE_SUCCESSFUL = 2290,

            /// <summary>
            /// Patch File or Zip File Verification Failed in Stand Alone Mode.
            /// </summary>
            PATCH_VERIFICATION_FAILED = 2306,
            /// <summary>
            /// Exception encountered while handling Patch file or Zip File.
            /// </summary>
            FAILED_TO_HANDLE_PATCH_FILE = 2307,
            /// <summary>
            /// Invalid Patch file or Zip File.
            /// </summary>
            INVALID_PATCH_FILE = 2308,
            /// <summary>
            /// Patch File or Zip File Empty.
            /// </summary>
            PATCH_FILE_EMPTY = 2309,
            /// <summary>
            /// Another HID Device Instance Running.
            /// </summary>
            ANOTHER_HID_DEVICE_RUNNING = 2310,
            /// <summary>
            /// Device Not Connected.
            /// </summary>
            DEVICE_NOT_CONNECTED = 2311,
            /// <summary>
            /// Agent Exception Related.
            /// </summary>
            AGENT_EXCEPTION = 2287,

            /// <summary>
            /// Ui Refresh by removing device from the list.
            /// </summary>
            REFRESHUI = 2526,

            /// <summary>
            /// Initialisation done.
            /// </summary>
            CALLBACK_INIATILIZATION_DONE = 2324,

            /// <summary>
            /// Shutdown done.
            /// </summary>
            CALLBACK_SHUTDOWN_DONE = 2325,

            /// <summary>
            /// Heartbeat done.
            /// </summary>
            CALLBACK_HEARTBEAT_DONE = 2326,

            /// <summary>
            /// Update done.
            /// </summary>
            CALLBACK_UPDATE_DONE = 2327,

            /// <summary>
            /// Ui refesh after DECT device conmnection.
            /// </summary>
            TRIGGER_DUPLEX_DEVICE_UPDATE = 2527,

            /// <summary>
            /// For DECT base Device Dectect.
            /// </summary>
            DEVICE_CHANGE = 537,

            /// <summary>
            /// To check whether HID update is available
            /// </summary>
            UPDATES_AVAILABLE = 2328,
            /// <summary>
            /// Call back message  for DECT DEVICE PROGRESS
            /// Base updated.
            /// </summary>
            FWUEVT_DECT_BASE_UPDATE_SUCCESSFUL = 2312,
            /// <summary>
            /// Call back message  for DECT DEVICE PROGRESS
            /// HS updated.
            /// </summary>
            FWUEVT_DECT_HS_UPDATE_SUCCESSFUL = 2313,
            /// <summary>
            /// To show force update pop up
            /// </summary>
            UPDATE_AVAILABLE_FORCE = 2329,
            /// <summary>
            /// To show force update command in agent.
            /// </summary>
            UPDATE_AVAILABLE_FORCE_AGENT = 2330,

            /// <summary>
            /// For DECT device Progress
            /// base packge writting progress
            /// </summary>
            BASE_WRITING = 2332,

            /// <summary>
            /// For DECT device Progress
            /// base packge checking progress
            /// </summary>
            BASE_CHECKING = 2331,

            /// <summary>
            /// For DECT device Progress
            /// base packge verification
            /// </summary>
            BASE_VERIFYING = 2333,

            /// <summary>
            /// For DECT device Progress
            /// HS idle
            /// </summary>
            HS_IDLE = 2334,

            /// <summary>
            /// For dongle Progress
            /// start showing progress for checking package 
            /// </summary>
            DONGLE_CHECKING = 2533,

            /// <summary>
            /// For dongle Progress
            /// start showing progress for dongle package writing
            /// </summary>
            DONGLE_WRITING = 2534,

            /// <summary>
            /// For dongle Progress
            /// start showing progress for dongle package verification
            /// </summary>
            DONGLE_VERIFYING = 2535,

            /// <summary>
            /// For DECT device Progress
            /// HS packge checking progress
            /// </summary>
            HS_CHECKING = 2335,

            /// <summary>
            /// For DECT device Progress
            /// HS packge writting progress
            /// </summary>
            HS_WRITING = 2336,

            /// <summary>
            /// For DECT device Progress
            /// HS packge verification
            /// </summary>
            HS_VERIFYING = 2337,

            /// <summary>
            /// To put HS on Cradle.
            /// </summary>
            CALLBACK_PUT_HEADSET_ON_CRADLE = 2360,
            /// <summary>
            /// Restart the device.
            /// </summary>
            FWUEVT_REBOOT_DEVICE = 2280,

            ///<summary>
            /// Paired device notification
            ///</summary>
            CALLBACK_PAIRED_DEVICE_NOTIFICATION = 2340,
            ///<summary>
            /// Notification to remove the force update pop up
            ///</summary>
            CALLBACK_REMOVE_FORCE_POPUP_NOTIFICATION = 2341,

            ///<summary>
            /// TCU Headset update failure notification and Window to be closed
            ///</summary>
            CALLBACK_CHECK_FOR_UPDATE_FAILED = 2343,
            ///<summary>
            /// To show Available in Auto auto check
            ///</summary>
            CALLBACK_UPDATE_AVAILABLE_CFU = 2344,
            ///<summary>
            /// To show downlaoding state in auto check
            ///</summary>
            CALLBACK_DOWNLOADING_CFU = 2345,
            ///<summary>
            /// To show NO UPDATE AVAILABLE in auto check -,Manual UI and Manual CCUI
            ///</summary>
            CALLBACK_NO_UPDFATES_CFU = 2346,

            ///<summary>
            /// In force HS update device is discnected,so back to original sequence
            ///</summary>
            CALLBACK_CHECK_FOR_UPDATES_CANCELLED = 2347,

            /// <summary>
            /// Not in device List
            /// </summary>
            MSG_NOT_IN_DEVICE_LIST = 33,
            /// <summary>
            /// For DECT device Progress
            /// start showing progress bar for all count pf files
            /// </summary>
            CALLBACK_SHOW_HS_PROGRESS_BAR = 2348,

            /// <summary>
            /// For Configuration Constants.
            /// </summary>
            CALLBACK_CONFIG_SUCCESS = 2349,
            /// <summary>
            /// For Configuration Constants.
            /// </summary>
            CALLBACK_CONFIG_FAILED = 2350,
            /// <summary>
            /// Ufi UI DeviceInUpdate.
            /// </summary>
            FWUEVT_UPDATE_IN_PROGRESS = 2339,

            // For Pic Update DeviceInUpdate.
            FWUEVT_PICUPDATE_IN_PROGRESS = 2342,

            /// <summary>
            /// UI relevant to OTAU UImessaage 
            /// </summary>
            FWUEVT_OTAUPDATE_ACTIVATION = 2400,

            /// <summary>
            /// Notification to show Momo upadte prompt
            /// </summary>
            CALLBACK_SHOW_MOMO_UPDATE_POPUP = 2353,
            /// <summary>
            /// Notification to close Momo update prompt
            /// </summary>
            CALLBACK_CLOSE_MOMO_UPDATE_POPUP = 2354,

            /// <summary>
            /// Notification to show Call Center UI
            /// </summary>
            CALLBACK_DEVICE_IN_CALL = 2355,

            /// <summary>
            /// Notification to enable/disable configuration settings in Call Center UI
            /// </summary>
            CALLBACK_DEVICE_IN_CALL_CONFIG = 2356,

            /// <summary>
            /// Call center redial notification
            /// </summary>
            CALLBACK_CC_REDIAL = 2357,

            /// <summary>
            /// Call center state change notification
            /// </summary>
            CALLBACK_CC_STATE_CHANGE = 2358,

            /// <summary>
            /// Update Failure notification to CCUI
            /// </summary>
            CALLBACK_CC_REDIAL_FAILED = 2361,
            ///<summary>
            /// Notification for an incorrect file name
            ///</summary>
            CALLBACK_INCORRECT_FILENAME = 2362,
            ///<summary>
            /// Notification to alert user if Downgrade over Major FW version is not supported
            ///</summary>
            CALLBACK_MAJORFIRMWARE_DOWNGRADE = 2363,
            ///<summary>
            /// Notification to alert user if Headset UI is blocked by device
            ///</summary>
            CALLBACK_SHOW_HSU_NOTIFICATION = 2364,
            ///<summary>
            /// During Call Center UI, if call transfer happens, a notification will be sent to the agent(client). Agent can handle the call transfer using this event and take appropriate action.
            ///</summary>
            CALLBACK_TRANSFER_CALL = 2365,
            ///<summary>
            /// Notification if multiple recovery devices are found
            ///</summary>
            CALLBACK_MULTIPLE_RECOVERY_FOUND = 2367,
            ///<summary>
            /// Notification if Recovery Device in DFU mode
            ///</summary>
            CALLBACK_RECOVERY_DEV_IN_DFU = 2368,
            ///<summary>
            /// Notification if the file was not found
            ///</summary>
            CALLBACK_FileNotFound_CONTACT_ADMIN = 2369,
            /// <summary>
            /// Numbers in this enum are neither in declaration order nor contiguous, and a code
            /// maps to a member by its number alone. Changing a value changes which member that
            /// code means. Moving a member within the list changes nothing, because each member
            /// here has an explicit number. No member in this enum uses 2371.
            /// </summary>
            CALLBACK_CLOSE_RECOVERY_POPUP = 2370,
            /// <summary>
            /// Notification if Device in recovery during update
            /// </summary>
            CALLBACK_DEVICEBUSY_POPUP = 2372,

            //SP3.0VP Update state notification
            CALLBACK_SP30VPUPDATE_FAILURE = 2373,

            //MODI RECOVERY Notification if Device in recovery mode use modi commanad instead of hid command
            CALLBACK_RECOVERY_MODI_IN_SERVICE_MODE = 2536,

            /// <summary>
            /// The Modi recovery events sit in the 25xx range (2536, 2537) beside the dongle
            /// progress values. The other recovery events, CALLBACK_MULTIPLE_RECOVERY_FOUND and
            /// CALLBACK_RECOVERY_DEV_IN_DFU, are 2367 and 2368. Handling one of each pair does not
            /// cover the other.
            /// </summary>
            CALLBACK_MULTIPLE_MODI_RECOVERY_FOUND = 2537,
            /// <summary>
            /// A member without an explicit number takes the previous value plus one. A new member
            /// placed right after this one would become 2376 and share its value with
            /// CALLBACK_Voice_Prompt_Activation. The same rule sets IsConfigForDeviceReboot.NO to 1
            /// and numbers ModiRebootConfigs 0 through 4, so those values depend on declaration
            /// order. The next member, FWUEVT_UPDATE_ACTIVATION, is 2400 like
            /// FWUEVT_OTAUPDATE_ACTIVATION. They are one value under two names, so ToString on 2400
            /// yields only one of the names, and a switch cannot give each name its own case label.
            /// </summary>
            CALLBACK_VPNOTAVAILABLE_POPUP = 2375,

            /// <summary>
            /// OTAU update activation
            /// </summary>
            FWUEVT_UPDATE_ACTIVATION = 2400,

            /// <summary>
            /// To Toggle Unmute bluetooth side tone
            /// </summary>
            CALLBACK_SIDETONE_MUTESTATUS_TOGGLED = 2528,

            /// <summary>
            /// To Show Battery Low Informatio in UI OTAU
            /// </summary>
            FWUEVT_OTAU_BATTERY_LOW = 2402,

            /// <summary>
            /// OTAU voice prompt configuration succeeded
            /// </summary>
            CALLBACK_OTAU_VPCONFIG_SUCCESS = 2403,
            /// <summary>
            /// OTAU voice prompt configuration failed
            /// </summary>
            CALLBACK_OTAU_VPCONFIG_FAILED = 2404,
            /// <summary>
            ///  system will show this message to let user under stand the voice prompt is pluging in.
            /// </summary>
            CALLBACK_Voice_Prompt_Activation = 2376,

            /// <summary>
            /// To view the device busy for Update
            /// </summary>
            CALLBACK_DEVICEBUSYFORUPDATE_POPUP = 2374,

            /// <summary>
            /// To resolve the issue in unlock - To show the request failed prompt
            /// </summary>
            CALLBACK_LOCK_TOGGLED = 2378,

            /// <summary>
            /// To show initialisation failed in UI
            /// </summary>
            CALLBACK_INIATILIZATION_FAILED = 2379,
            /// <summary>
            /// Message sent to the test agent while Reattach and Unloading cu package for which we need to show prompts 
            /// </summary>
            CALLBACK_UI_SILENTUPDATE_START = 2530,

            /// <summary>
            /// Message sent to internal agent  FWU DLL relevant to UI for Restart Service
            /// </summary>
            CALLBACK_UI_RESTART_SERVICE_SUCCESS = 2532,

            /// <summary>
            /// Busy light state changed; value1 is the BusylightState
            /// </summary>
            BUSYLIGHT_EVENT = 2601,

            /// <summary>
            /// Advanced busy light state changed; value1 is the state
            /// </summary>
            ADV_BUSYLIGHT_EVENT = 2602,

            /// <summary>
            /// Connected devices changed
            /// </summary>
            CHECK_DEVICE_CONNECTED = 2603,

            /// <summary>
            /// Agent exception; value1 is the AgentException code
            /// </summary>
            EXCEPTION_HANDLER = 2604,

            /// <summary>
            /// Bring the main window to the front
            /// </summary>
            WINDOW_BRING_UP = 2605,

            /// <summary>
            /// Silent update progress; value1 is the percent
            /// </summary>
            UPDATE_PROGRESS = 2606,

            /// <summary>
            /// A device needs recovery
            /// </summary>
            DEVICE_RECOVERY = 2607,

            /// <summary>
            /// The voice prompt file name is not valid
            /// </summary>
            INVALID_VP_FILENAME = 2608,

            /// <summary>
            /// A Modi device needs recovery
            /// </summary>
            MODI_DEVICE_RECOVERY = 2609,

            /// <summary>
            /// Silent cloud update found, update starts
            /// </summary>
            LOC_UPDATE_CLOUD_SUCCESS = 2610,

            /// <summary>
            /// Silent update client acknowledgement; value1 is the status
            /// </summary>
            MC_PROGRESS_UPDATE = 2611,

            /// <summary>
            /// Silent cloud update: token received
            /// </summary>
            CLOUD_AUTHENTICATION_SUCCESS = 2612,

            /// <summary>
            /// Silent cloud update: token refused
            /// </summary>
            CLOUD_AUTHENTICATION_FAIL = 2613,

            /// <summary>
            /// Silent cloud update: download done
            /// </summary>
            CLOUD_DOWNLOAD_SUCCESS = 2614,

            /// <summary>
            /// Silent cloud update: download cancelled
            /// </summary>
            CLOUD_DOWNLOAD_CANCELED = 2615,

            /// <summary>
            /// Silent cloud update: download failed
            /// </summary>
            CLOUD_DOWNLOAD_FAILED = 2616,

            /// <summary>
            /// Silent cloud update: installation done
            /// </summary>
            WINDOW_INSTALLATION_COMPLETED = 2617,

            /// <summary>
            /// Silent cloud update: installation cancelled
            /// </summary>
            WINDOW_INSTALLATION_CANCELED = 2618,

            /// <summary>
            /// Silent cloud update: installation failed
            /// </summary>
            WINDOW_INSTALLATION_FAILED = 2619,
        }

        /// <summary>
        /// Interfaces (ifwAdapter) of the Modi devices
        /// </summary>
        public enum IfwAdapterType
        {
            /// <summary>
            /// Modi Bluetooth dongle
            /// </summary>
            ModiBTD = 5,
            /// <summary>
            /// Modi Bluetooth headset
            /// </summary>
            ModiBTH = 10
        }

        /// <summary>
        /// For Agent configurations that would cause device to restart
        /// </summary>
        public enum IsConfigForDeviceReboot
        {
            /// <summary>
            /// The Configuration triggering device restart
            /// </summary>
            YES = 0,
            /// <summary>
            /// The Configuration not triggering device restart
            /// </summary>
            NO
        }

        /// <summary>
        /// For Modi Agent configurations that would cause device to restart
        /// </summary>
        public enum ModiRebootConfigs
        {
            /// <summary>
            /// Modi config desk phone mode
            /// </summary>
            Desk_Phone_Mode_Modi,
            /// <summary>
            /// Modi config audio quality
            /// </summary>
            Audio_Quality_Modi,
            /// <summary>
            /// Modi config hid commands
            /// </summary>
            HID_Commands_Modi,
            /// <summary>
            /// Modi config USB port
            /// </summary>
            USB_Port_Modi,
            /// <summary>
            /// Modi config USB port - Call Answering
            /// </summary>
            Call_Answering_Modi
        }

        /// <summary>
        /// Agent mute notification constant
        /// </summary>
        public const string MUTE_NOTIFICATION = "Mute_Notification";

        /// <summary>
        /// Agent low battery alert constants
        /// </summary>
        public const string LOWBATTERY_ALERT_INDICATION = "LowBattery_Alert_Indication";

        /// <summary>
        /// No update available for an incompatible device
        /// </summary>
        public const string No_Update_Available_For_Incompatible_Device = "No_Update_Available_For_Incompatible_Device";

        /// <summary>
        /// Update available for an incompatible device
        /// </summary>
        public const string Update_Available_For_Incompatible_Device = "Update_Available_For_Incompatible_Device";

        /// <summary>
        /// Default generic event.
        /// </summary>
        public const string DEFAULT_GENERIC_EVENT = "default_generic_event";

        /// <summary>
        ///  system will show this message to let user under stand the voice prompt is pluging in.
        /// </summary>
        public const string VOICE_PROMPT_ACTIVATION = "Voice_Prompt_Activation";

        /// <summary>
        /// system will show this message to let user under stand the voice prompt is switching success.
        /// </summary>
        public const string VOICE_PROMPT_CHANGE_SUCCESS = "Voice_Prompt_Change_Success";

        /// <summary>
        /// system will show this message to let user know the voice prompt is chaing is failed with error message.
        /// </summary>
        public const string VOICE_PROMPT_CHANGE_FAILED = "Voice_Prompt_Change_Failed";

        /// <summary>
        /// Constant for UI silentupdate
        /// </summary>
        public const string SilentUpdate = "SilentUpdate";

        /// <summary>
        /// HeadSetConnectionStatus and IconState enum used to show the HeadSet and Dongle Status
        /// </summary>
        public enum IconState
        {
            /// <summary>
            /// HeadSet Not Connected.
            /// </summary>
            HSNotConnected,
            /// <summary>
            /// HeadSet Idle.
            /// </summary>
            HSIdle,
            /// <summary>
            /// HeadSet InUse.
            /// </summary>
            HSInUse,
            /// <summary>
            /// HeadSet Muted.
            /// </summary>
            HSMuted,
            /// <summary>
            /// HeadSet On Hold.
            /// </summary>
            HSCallOnHold,
            /// <summary>
            /// Loggedoff State.
            /// </summary>
            NoLoggedSP
        }
    }
}
