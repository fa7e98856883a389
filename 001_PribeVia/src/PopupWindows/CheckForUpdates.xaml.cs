/*
 * Shows a progress popup while the native agent checks for updates. The constructor grays the main
 * window and starts an endless spinner, and the Cancel button asks the agent to stop through a
 * native call. The close command hides matching windows instead of closing them and removes them
 * from the taskbar. Native entry points for starting and cancelling the check are declared here;
 * failures in every handler are logged, not thrown.
 */
using Forms = System.Windows.Forms;
using System;
using System.Windows;
using System.Runtime.InteropServices;
using HeadSetupProUI.ViewModel;
using System.Windows.Input;
using HeadSetupProUI.Properties;
using System.Windows.Media.Animation;
using System.Windows.Media;

namespace HeadSetupProUI.PopupWindows
{
    /// <summary>
    /// Check For Updates
    /// </summary>
    public partial class CheckforUpdates : Window
    {
        /// <summary>
        /// update status
        /// </summary>
        public static string updateStatus = string.Empty;
       
        /// <summary>
        /// Initialize Check for Updates window
        /// </summary>
        public CheckforUpdates()
        {
            try
            {
                InitializeComponent();
                CommonService.SetMainWindowGrayOpacity();
                // A full 0 to 360 degree turn every three seconds, repeated forever.
                DoubleAnimation da = new DoubleAnimation(0, 360, new Duration(TimeSpan.FromSeconds(3)));
                RotateTransform rt = new RotateTransform();
                // The transform is attached to the image and centered at (0.5, 0.5), relative to
                // the image size, before the animation starts, so the image spins about its
                // middle.
                RotateImage.RenderTransform = rt;
                RotateImage.RenderTransformOrigin = new Point(0.5, 0.5);
                da.RepeatBehavior = RepeatBehavior.Forever;
                rt.BeginAnimation(RotateTransform.AngleProperty, da);
                CommonService.IUILog("Check for Updates - Initialize");
            }
            catch(Exception ex)
            {
                CommonService.LogError("CheckforUpdates - Window initialize Error- " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Cancel check for Updates - PInvoke event calling
        /// </summary>
        [DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ICancelCheckForUpdates();

        /// <summary>
        /// Check for Updates - PInvoke event calling
        /// </summary>
        [DllImport("WebToolAgent.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ICheckForUpdates();
        
        /// <summary>
        /// Moves the window directly based on barMouse position
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">mouse event</param>
        void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            CommonService.MovePopupWindow(this, e);
        }

        /// <summary>
        /// cancel button click
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">RouteEvent</param>
        void alertWindowCancelBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Shows the cancelling message and disables Cancel, so this button requests the
                // native cancel only once. The window itself stays open.
                download.Visibility = System.Windows.Visibility.Visible;
                download.Text = Properties.Resources.CancellingDownload;
                alertWindowCancelBtn.IsEnabled = false;
                ICancelCheckForUpdates();
                CommonService.IUILog("Check for Updates - calling cancel event");
            }
            catch(Exception ex)
            {
                CommonService.LogError("Check for Update - CancelBtn_Click - " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// CheckforUpdatesClose_CanExecute
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckforUpdatesClose_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// CheckforUpdatesClose_Executed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckforUpdatesClose_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Walks every window the application currently holds, not just this one.
                foreach (Window w in Application.Current.Windows)
                {
                    // Matches a title of exactly "CheckforUpdates" or any title containing
                    // "HeadSetup", so other application windows with such titles are hidden too.
                    if (w.Title.Equals("CheckforUpdates") || w.Title.Contains("HeadSetup"))
                    {
                        // Hidden windows stay in Application.Current.Windows and can be shown
                        // again. Setting ShowInTaskbar to false keeps them off the taskbar
                        // meanwhile.
                        w.Hide();
                        w.ShowInTaskbar = false;
                    }
                }
            }
            catch (Exception ex)
            {
                CommonService.LogError("CheckforUpdatesClose_Executed : " + ex.Message + ex.StackTrace);
            }
        }
    }
}
