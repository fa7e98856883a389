/*
 * Carries one update record as plain auto-properties with no change notification; every value is
 * text except UpdateSchedulerId, so flags such as ForceUpdate and CreateDesktopShortcut and times
 * such as ScheduledTime stay strings that callers must parse.
 */
using HeadSetupProUI.ViewModel;

namespace HeadSetupProUI.Model
{
    public class UpdateDetails
    {
        #region Properties

        public string Action { get; set; }

        public string ForceUpdate { get; set; }

        public string IProduct { get; set; }

        public string ScheduledTime { get; set; }

        public string Type { get; set; }

        public int UpdateSchedulerId { get; set; }

        public string UpdatesURL { get; set; }

        public string UploadID { get; set; }

        public string Version { get; set; }

        public string DownloadStatus { get; set; }

        public string UpdateDeployedTime { get; set; }

        public string UpdateMessage { get; set; }

        public string CreateDesktopShortcut { get; set; }
        #endregion
    }
}
