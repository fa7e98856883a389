namespace HeadSetupProUI.Constants
{
    using System;

    /// <summary>
    /// Class holding the tab identifiers
    /// </summary>
    public class TabItems
    {
        /// <summary>
        /// Enum used for the tab selection
        /// </summary>
        public enum TabSelectionEnum
        {
            /// <summary>
            /// Home tab selection.
            /// </summary>
            HomeTab = 0,

            /// <summary>
            /// Details tab selection.
            /// </summary>
            DetailsTab = 1,

            /// <summary>
            /// Updates tab selection.
            /// </summary>
            UpdatesTab = 2,

            /// <summary>
            /// Settings tab selection.
            /// </summary>
            SettingsTab = 3,

            /// <summary>
            /// Help tab selection.
            /// </summary>
            HelpTab = 4
        }
    }
}
