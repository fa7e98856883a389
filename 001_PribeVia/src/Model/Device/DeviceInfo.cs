/*
 * Describes one headset device as a flat record laid out for exchange with native code: the
 * Sequential layout keeps fields in declaration order, and CharSet.Ansi makes strings travel as
 * single-byte character strings.
 */
using System.Runtime.InteropServices;

namespace HeadSetupProUI.Model.Device
{
        /// <summary>
        /// Device Info Sturuct it contains the device propertises like devices name,id manufacturer
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct DeviceInfo
        {
            /// <summary>
            /// LPStr marshals each string as a pointer to a null-terminated ANSI string, so the
            /// native side must hold char pointers at these positions.
            /// </summary>
            [MarshalAs(UnmanagedType.LPStr)]
            public string deviceName;
            [MarshalAs(UnmanagedType.LPStr)]
            public string manufacturer;
            [MarshalAs(UnmanagedType.LPStr)]
            public string deviceId;
            /// <summary>
            /// Unlike its neighbours, displayName carries no MarshalAs attribute and takes its
            /// string marshaling from the struct-wide CharSet.Ansi setting.
            /// </summary>
            public string displayName;
            public int productId;
            [MarshalAs(UnmanagedType.LPStr)]
            public string firmwareVersion;
            [MarshalAs(UnmanagedType.LPStr)]
            public string serialNo;
            /// <summary>
            /// I1 makes each bool a single byte; without it the default is a four-byte Win32 BOOL,
            /// and every later field would shift.
            /// </summary>
            [MarshalAs(UnmanagedType.I1)]
            public bool isDefault;
            [MarshalAs(UnmanagedType.LPStr)]
            public string devicePath;
            public int ifwAdapter;
            [MarshalAs(UnmanagedType.I1)]
            public bool iIsUsb;
            [MarshalAs(UnmanagedType.LPStr)]
            public string deviceNewFwVersion;
            [MarshalAs(UnmanagedType.LPStr)]
            public string releaseNotesPath;
            [MarshalAs(UnmanagedType.I1)]
            public bool updateAvailable;
            [MarshalAs(UnmanagedType.LPStr)]
            public string configs;
            [MarshalAs(UnmanagedType.LPStr)]
            public string baseDeviceId;
            [MarshalAs(UnmanagedType.LPStr)]
            public string deviceAddress;
            [MarshalAs(UnmanagedType.I1)]
            public bool showInCCSettings;
            [MarshalAs(UnmanagedType.I1)]
            public bool dualSoftphoneSupport;
            [MarshalAs(UnmanagedType.LPStr)]
            public string telephonyPath;
            /// <summary>
            /// The enum is passed as a four-byte integer.
            /// </summary>
            [MarshalAs(UnmanagedType.I4)]
            public ConfigurationPreference defHSPreference;
            [MarshalAs(UnmanagedType.LPStr)]
            public string softphoneFeatures;
            [MarshalAs(UnmanagedType.I1)]
            public bool isRecoveryDevice;
            [MarshalAs(UnmanagedType.LPStr)]
            public string BtName;
            [MarshalAs(UnmanagedType.I1)]
            public bool voicePromptAvailable;
            public int  currentmode;
        }
}
