using HeadSetupProUI.Model;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using HeadSetupProUI.ViewModel;
using HeadSetupProUI.Properties;

namespace HeadSetupProUI.PopupWindows
{
    public partial class AlertWindow : Window
    {
        #region Global Variable Implementation
        /// <summary>
        /// isBtnContinue property used to check the button pressed
        /// </summary>
        public static bool IsBtnContinueClicked = false;

        /// <summary>
        /// isBtnCancelClicked property used to check button pressed
        /// </summary>
        public static bool IsBtnCancelClicked = false;

        /// <summary>
        /// Cleared on both Continue and Cancel; never set in this class.
        /// </summary>
        public static string SelectedDeviceName = string.Empty;

        /// <summary>
        /// Cleared on both Continue and Cancel; never assigned a list in this class.
        /// </summary>
        public static List<UpdateInfo> devicesSelectedForUpdate = null;
        #endregion Global Variable Declaration

        #region Constructor Implementation
        /// <summary>
        /// Constructor of the AlertWindow class
        /// </summary>
        public AlertWindow()
        {
            InitializeComponent();
            // Grays the main window; Continue and CloseAlertWindow restore it.
            CommonService.SetMainWindowGrayOpacity();
        }
        #endregion Constructor Implementation

        #region Control Events implementation
        /// <summary>
        /// Cancel button click
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">RouteEventArgs</param>
        void alertWindowCancelBtn_Click(object sender, RoutedEventArgs e)
        {
            // Cancel shares CloseAlertWindow with the close command, so both reset the same state.
            CloseAlertWindow(this);
            e.Handled = true;
        }

        /// <summary>
        /// Continue button click
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">RouteEvent</param>
        void alertWindowContinueBtn_Click(object sender, RoutedEventArgs e)
        {
            // Only ever set to true in this class; it is never cleared here.
            IsBtnContinueClicked = true;
            SelectedDeviceName = string.Empty;
            devicesSelectedForUpdate = null;
            // Continue closes the window directly and leaves the update lists and headset
            // references in the view models untouched.
            CommonService.SetMainWindowNormalOpacity();
            Close();
            CommonService.ResetMainWindowOpacity();
        }

        /// <summary>
        /// Moves the alert window directly 
        /// based on barMouse position
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">mouse event</param>
        void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Lets the window be dragged by mouse.
            CommonService.MovePopupWindow(this, e);
        }

        /// <summary>
        /// AlertWindowClose_CanExecute
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AlertWindowClose_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// AlertWindowClose_Executed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AlertWindowClose_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                CloseAlertWindow(sender);
                e.Handled = true;
            }
            catch (Exception ex)
            {
                CommonService.LogError("AlertWindowClose_Executed : " + ex.Message + ex.StackTrace);
            }
        }
#endregion Control Event implementation

        #region Methods Implementation
        /// <summary>
        /// close alert window
        /// </summary>
        /// <param name="sender"></param>
        public void CloseAlertWindow(object sender)
        {
            try
            {
                // The flags and lists are cleared before the cast to Window below. If sender is
                // not a Window, they stay cleared, but the headset references and opacity reset
                // are skipped.
                IsBtnCancelClicked = true;
                SelectedDeviceName = string.Empty;
                devicesSelectedForUpdate = null;
                UpdatesViewModel.localUpdateDevicesList = null;
                UpdatesViewModel.cloudUpdateDevicesList = null;
                CommonService.PopupWindowClose((Window)sender);
                ViewModelBase.OptionsMenuViewModel.dectHeadSet = null;
                ViewModelBase.OptionsMenuViewModel.modiHeadSetDevice = null;
                CommonService.ResetMainWindowOpacity();
            }
            catch (Exception ex)
            {
                CommonService.LogError("CloseAlertWindow: " + ex.Message + ex.StackTrace);
            }
        }
        #endregion Method Implementation
    }
}
