/*
 * Plain data holders with auto-properties and no change notification: an event record with type,
 * subtype, message and payload text, a key/value string pair, and a device ID with its new
 * version.
 */
namespace HeadSetupProUI.Model
{
    public class GenericEventMapper
    {
        #region Properties

        public string EventType { get; set; }

        public string EventSubType { get; set; }

        public string EventMsg { get; set; }

        public string Payload { get; set; }
        #endregion
    }

    public class PayloadDetails
    {
        #region Properties

        public string Key { get; set; }

        public string Value { get; set; }
        #endregion
    }
    public class SilentUpdateDetails
    {
        #region Properties

        public string DeviceID { get; set; }

        public string NewVersion { get; set; }
        #endregion
    }
}
