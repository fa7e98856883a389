/*
 * Fills and runs the About popup. On construction it registers itself with the shared view-model
 * base, grays the main window, and gathers the agent version, the tenant name or ID and the last
 * server contact into text blocks; the tenant and server values come from a native agent library.
 * It resolves two license documents on disk: an open-source notice, possibly merged into a temp
 * file, and an end-user license chosen by the UI language. Each is bound to its hyperlink only
 * when its path parses as an absolute URI. Clicking a link opens the notice through the shell or
 * loads the license as RTF into one shared viewer window. Errors are logged and never rethrown.
 */
using HeadSetupProUI.Model;
using HeadSetupProUI.Properties;
using HeadSetupProUI.ViewModel;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Navigation;

namespace HeadSetupProUI.PopupWindows
{
    /// <summary>
    /// Interaction logic for AboutWindow.xaml
    /// </summary>
    public partial class AboutWindow : Window
    {
        #region Members implementation
        /// <summary>
        /// path till namespace
        /// </summary>
        private string commonAppDataFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

        /// <summary> 
        /// EnduserLicense window 
        /// </summary>
        private static EndUserLicenseWindow endUserLicenseWindow;

        #endregion Members

        #region HeadSetup Agent Dll
        /// <summary>
        /// log error
        /// </summary>
        /// <param name="filePath">log file path</param>
        [DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void IUILogError(string filePath);
        /// <summary>
        /// Get Tenant ID
        /// </summary>
        /// <param name="id">returns tenant id</param>
        [DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void IGetTenantID(StringBuilder id);
        /// <summary>
        /// GetTenantName
        /// </summary>
        /// <param name="Name">returns tenant name</param>
        [DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void IGetTenantName(StringBuilder Name);
        /// <summary>
        /// Get ILastSeenOfServer
        /// </summary>
        /// <param name="lastSeen"></param>
        [DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ILastSeenOfServer(StringBuilder lastSeen);
        #endregion HeadSetup Agent Dll

        #region Constructor implementation
        ///<summary>
        /// Constructor
        ///</summary>
        public AboutWindow()
        {
            // Controls must exist before SetAboutWindowContent writes to the text blocks and
            // hyperlinks below.
            InitializeComponent();
            // The window is stored on the shared ViewModelBase before its content is loaded, so
            // code holding that base can reach this instance.
            ViewModelBase.AboutWindow = this;
            CommonService.SetMainWindowGrayOpacity();
            SetAboutWindowContent();
        }
        #endregion Constructor implementation

        #region Control events
        /// <summary>
        /// Handles the onclick event of download link label text
        /// </summary>
        /// <param name="sender">object of the sender</param>
        /// <param name="e">object of the event argument</param>
        private void hyperlinkCompliance_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                // The link target is the file URI built in SetAboutWindowContent. Checking the
                // local path first lets a missing file show a balloon message instead of a shell
                // error.
                if (File.Exists(e.Uri.LocalPath))
                {
                    // Hands the full URI to the shell, which opens the file with its associated
                    // program.
                    Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
                }
                else
                {
                    ViewModelBase.MainWindowViewModel.DisplayBallonPopup(Properties.Resources.OpenSourceLicenceNotFound);
                }
                // Only set inside the try, so after an exception the event stays unhandled once
                // the message and log entry are done.
                e.Handled = true;
            }
            catch (Exception ex)
            {
                ViewModelBase.MainWindowViewModel.DisplayBallonPopup(Properties.Resources.OpenSourceLicenceNotFound);
                CommonService.LogError("hyperlinkCompliance_RequestNavigate: " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Event raised when Window is closing
        /// </summary>
        /// <param name="sender">EndUserLicense window object</param>
        /// <param name="e">Event argument</param>
        void endUserLicenseWindow_Closing(object sender, CancelEventArgs e)
        {
            // Clearing the shared field lets the next license click create a fresh viewer. This
            // also runs when hyperlinkEndUserLicense_RequestNavigate closes the previous viewer
            // itself.
            endUserLicenseWindow = null;
        }

        /// <summary>
        /// Window M ouse Down
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // A mouse press anywhere on the window dismisses it. Opacity is set back to normal
            // before the close and reset after it.
            CommonService.SetMainWindowNormalOpacity();
            CommonService.PopupWindowClose(sender as Window);
            CommonService.ResetMainWindowOpacity();
        }

        /// <summary>
        /// AboutWindowClose_CanExecute
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AboutWindowClose_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// AboutWindowClose_Executed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AboutWindowClose_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                CommonService.IUILog("AboutWindowClose_Executed");
                // Closes through the shared popup helper and then restores the main window, the
                // same order used by the mouse-press path.
                CommonService.PopupWindowClose(sender as Window);
                CommonService.ResetMainWindowOpacity();
                e.Handled = true;
            }
            catch (Exception ex)
            {
                CommonService.LogError("AboutWindowClose_Executed: " + ex.Message + ex.StackTrace);
            }
        }
        #endregion Control events

        #region Method implementation
        /// <summary>
        /// Set About Window Content 
        /// </summary>
        public void SetAboutWindowContent()
        {
            try
            {
                CommonService commonService = new CommonService();
                string appVersion = commonService.GetAgentCurrentVersion();
                string openSourceLicencePath = GetOpenSourceLicence();
                string endUserLicencePath = GetEndUserLicenseFile();
                // Fixed 4096-character buffers that the native calls fill. If those calls are
                // skipped, the buffers stay empty and the fallbacks at the end apply.
                StringBuilder tId = new StringBuilder(4096), tName = new StringBuilder(4096), lastSeen = new StringBuilder(4096);

                // Native agent calls are skipped while the application is exiting, leaving the
                // tenant text empty and the server text Not Available.
                if (!MainWindowViewModel.IsApplicationExit)
                {
                    IGetTenantID(tId);
                    IGetTenantName(tName);
                    ILastSeenOfServer(lastSeen);
                }

                if (!string.IsNullOrEmpty(appVersion))
                {
                    // A malformed version string throws here. The catch below then logs it, and
                    // the tenant, server and hyperlink fields are left unset.
                    Version version = new Version(appVersion);
                    if (version.MajorRevision >= 0) // If components are less than four, MajorRevision will be -1
                    {
                        txtBlockVersion.Text = version.MinorRevision <= 0 ?
                    version.Major.ToString() + "." + version.Minor.ToString() + " (" + version.Build.ToString() + ")" :
                    version.Major.ToString() + "." + version.Minor.ToString() + "." + version.Build.ToString() + " (" + version.MinorRevision.ToString() + ")";
                    }
                    else
                    {
                        // With three parts Revision is -1, so MinorRevision is also -1 and "1.2.3"
                        // shows as "1.2 (3)".
                        txtBlockVersion.Text = version.MinorRevision <= 0 ?
                     version.Major.ToString() + "." + version.Minor.ToString() + " (" + version.Build.ToString() + ")" :
                     version.Major.ToString() + "." + version.Minor.ToString() + " (" + version.MinorRevision.ToString() + ")";

                    }
                }
                else
                {
                    txtBlockVersion.Text = Properties.Resources.NotAvailable;
                }
                // The tenant name wins unless it is empty or the literal text "null". In that case
                // the tenant ID is shown, and it may itself be empty.
                txtConnectedTo.Text = (tName.ToString() != "null") && (tName.Length > 0) ? tName.ToString() : tId.ToString();
                txtBlockServerConnection.Text = (lastSeen.ToString() == "null") || (lastSeen.Length <= 0) ? Properties.Resources.NotAvailable : lastSeen.ToString();
                // A non-absolute path, such as the empty string returned when no license file
                // matches, leaves NavigateUri null. A rooted local path parses as a file URI.
                hyperlinkCompliance.NavigateUri = ValidateUrl(openSourceLicencePath) ? new Uri(openSourceLicencePath) : null;
                hyperlinkEndUserLicense.NavigateUri = ValidateUrl(endUserLicencePath) ? new Uri(endUserLicencePath) : null;
            }
            catch (Exception ex)
            {
                CommonService.LogError("SetAboutWindowContent: " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Validates the URL.
        /// </summary>
        /// <param name="uriPath"></param>
        public bool ValidateUrl(string uriPath)
        {
            // Starts true, so only a failed parse turns it false. An exception is logged and the
            // method still returns true.
            bool isValidUrl = true;
            try
            {
                Uri uriResult;
                if (!Uri.TryCreate(uriPath, UriKind.Absolute, out uriResult) || null == uriResult)
                {
                    isValidUrl = false;
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("ValidateUrl: " + ex.Message + ex.StackTrace);
            }
            return isValidUrl;
        }

        /// <summary>
        /// Handles the onclick event of EndUserLicense link label
        /// </summary>
        /// <param name="sender">The link label</param>
        /// <param name="e">Event parameters</param>
        private void hyperlinkEndUserLicense_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                if (File.Exists(e.Uri.LocalPath))
                {
                    // Only one viewer exists at a time. Closing the old one raises its Closing
                    // handler, which nulls the field just before it is replaced here.
                    if (endUserLicenseWindow != null)
                    {
                        endUserLicenseWindow.Close();
                    }
                    endUserLicenseWindow = new EndUserLicenseWindow();
                    endUserLicenseWindow.Closing += endUserLicenseWindow_Closing;
                    // Opens the file read-only; it is disposed right after its RTF content is
                    // loaded into the rich text box selection.
                    using (FileStream stream = new FileStream(e.Uri.LocalPath, FileMode.Open, FileAccess.Read))
                    {
                        endUserLicenseWindow.endUserLicenseRichTextBox.Selection.Load(stream, DataFormats.Rtf);
                        stream.Close();
                    }
                    // Centered and shown modeless, then focused and activated so it comes to the
                    // front.
                    endUserLicenseWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    endUserLicenseWindow.Show();
                    endUserLicenseWindow.Focus();
                    endUserLicenseWindow.Activate();
                }
                else
                {
                    ViewModelBase.MainWindowViewModel.DisplayBallonPopup(Properties.Resources.EndUserLicenseNotFound);
                }
            }
            catch (Exception ex)
            {
                ViewModelBase.MainWindowViewModel.DisplayBallonPopup(Properties.Resources.EndUserLicenseNotFound);
                CommonService.LogError("hyperlinkEndUserLicense_RequestNavigate: " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Gets the open source licence.
        /// </summary>
        public string GetOpenSourceLicence()
        {
            string licencePath = string.Empty;
            try
            {
                string configLicencePath = commonAppDataFolderPath + "\\PELLABEX\\PELLABEX Connect\\Config\\HeadSetupProOpenSourceLicence.txt";
                // The config copy is the default result. It is also what an exception after this
                // line returns.
                licencePath = configLicencePath;
                // if call control is available, update the licence txt file by competing with ccdll licence txt file
                if (CommonService.IsCallControlAvailable)
                {
                    //Retrieves the Program Files folder.
                    string callControlLicencePath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
                    callControlLicencePath += "\\PELLABEX\\PELLABEX Connect\\CC_dlls\\OpenSourceLicense.txt";
                    // When the call-control notice exists, both texts are joined, config text
                    // first, into a file in the user's temp folder, and that temp path is returned
                    // instead. The file is overwritten on every call.
                    if (File.Exists(callControlLicencePath))
                    {
                        licencePath = Path.GetTempPath() + "HeadSetupProOpenSourceLicence.txt";
                        File.WriteAllText(licencePath, File.ReadAllText(configLicencePath) + File.ReadAllText(callControlLicencePath));
                    }
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("GetOpenSourceLicence: " + ex.Message + ex.StackTrace);
            }
            return licencePath;
        }

        /// <summary>
        /// Gets the full path and name of EndUserLicense file based on language code.
        /// </summary>
        public string GetEndUserLicenseFile()
        {
            // The empty path is returned when no file matches or any step fails.
            string filePath = string.Empty;
            string languageCode = string.Empty;
            string countryCode = string.Empty;
            try
            {
                var options = ViewModelBase.OptionsMenuViewModel;
                languageCode = options.GetLanguageCode(); // Will be in the format like "en-US"
                // "en-US" becomes "EN" and "US". A code without a hyphen makes substrings[1]
                // throw, so the catch returns the empty path.
                var substrings = languageCode.ToUpper().Split('-').ToArray();
                languageCode = substrings[0];
                countryCode = substrings[1];
                // Directory.GetFiles throws if the folder is missing, which lands in the catch and
                // yields the empty path.
                string[] endUserLicenseFiles = Directory.GetFiles(commonAppDataFolderPath + "\\PELLABEX\\PELLABEX Connect\\EndUserLicense\\");
                if ((endUserLicenseFiles != null) && (endUserLicenseFiles.Count() > 0))
                {
                    foreach (string file in endUserLicenseFiles)
                    {
                        // The first file whose full path contains either the language part or the
                        // country part is taken. With "EN" and "US", a path containing either
                        // string matches, so the order GetFiles returns decides between several
                        // candidates.
                        if (((!string.IsNullOrWhiteSpace(languageCode)) && file.Contains(languageCode)) || ((!string.IsNullOrWhiteSpace(countryCode)) && file.Contains(countryCode)))
                        {
                            filePath = file;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("GetEndUserLicenseFile: " + ex.Message + ex.StackTrace);
            }
            return filePath;
        }
        #endregion Method implementation
    }
}
