/*
 * Shows the result of a device configuration as one of four layouts, chosen by the status string
 * passed to the constructor: a removal prompt with Yes/No, a removal notice, a success text or a
 * failure text. The main window is grayed on open. The OK, Yes and No buttons close through
 * CloseAllPopups, which restores the opacity around Close, while the close command goes through
 * CommonService.PopupWindowClose. The Yes and No answers, with the close command counting as No,
 * are kept in static flags that stay readable after the window closes.
 */
using HeadSetupProUI.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace HeadSetupProUI.PopupWindows
{
    /// <summary>
    /// Interaction logic for ConfigurationStatusWindow.xaml
    /// </summary>
    public partial class ConfigurationStatusWindow : Window
    {
        /// <summary>
        /// These flags are only ever set to true in this class, and nothing here clears them, so a
        /// true value carries over to later windows unless it is cleared elsewhere.
        /// </summary>
        public static bool IsYesButtonClicked = false;
        public static bool IsNoButtonClicked = false;

        /// <summary>
        /// Displays the status of configuration window based on success and failure.
        /// </summary>
        /// <param name="deviceName"></param>
        public ConfigurationStatusWindow(string message, string status, string deviceName)
        {
            try
            {
                // The controls must exist before the visibility changes below. An exception
                // anywhere in the constructor is only logged, leaving whatever layout was set up
                // to that point.
                InitializeComponent();
                CommonService.SetMainWindowGrayOpacity();
                // Status values are exact, case-sensitive matches: "SwitchToOtherTab" asks a
                // yes/no question with the caller's message, and "RemoveDevice" shows a fixed
                // removal text. "Successful" shows the success panel, and any other string,
                // including null, falls through to the failure panel.
                if (status == "SwitchToOtherTab")
                {
                    this.removeDeviceForConfiguration.Visibility = Visibility.Visible;
                    this.successConfiguration.Visibility = Visibility.Collapsed;
                    this.failureConfiguration.Visibility = Visibility.Collapsed;
                    this.configurationStatusWindowOkBtn.Visibility = Visibility.Collapsed;
                    this.YesNoStackPanel.Visibility = Visibility.Visible;
                    this.configurationStatusWindowTextBlock.Text = message;
                }
                else
                {
                    this.YesNoStackPanel.Visibility = Visibility.Collapsed;
                    this.configurationStatusWindowOkBtn.Visibility = Visibility.Visible;
                    if (status == "RemoveDevice")
                    {
                        this.removeDeviceForConfiguration.Visibility = Visibility.Visible;
                        this.successConfiguration.Visibility = Visibility.Collapsed;
                        this.failureConfiguration.Visibility = Visibility.Collapsed;
                        // Only an exact match with the RemoveConnexantDeviceForConifguration
                        // resource selects that text. Any other message shows the other removal
                        // resource, so the caller's message text itself is never displayed in this
                        // layout.
                        if (message == Properties.Resources.RemoveConnexantDeviceForConifguration)
                        {
                            this.configurationStatusWindowTextBlock.Text = Properties.Resources.RemoveConnexantDeviceForConifguration;
                        }
                        else
                        {
                            this.configurationStatusWindowTextBlock.Text = Properties.Resources.RemoveDectDeviceForConifguration;
                        }
                    }
                    else if (status == "Successful")
                    {
                        this.removeDeviceForConfiguration.Visibility = Visibility.Collapsed;
                        this.successConfiguration.Visibility = Visibility.Visible;
                        this.failureConfiguration.Visibility = Visibility.Collapsed;
                        // Either branch builds the message, a space, then deviceName, e.g.
                        // "Configured" and "Headset A" give "Configured Headset A".
                        if (deviceName == Properties.Resources.Softphone)
                        {
                            this.txtConfigSuccessful.Text = message + " " + deviceName;
                        }
                        else
                        {
                            this.txtConfigSuccessful.Text = message + " " + deviceName;
                        }
                    }
                    else
                    {
                        this.removeDeviceForConfiguration.Visibility = Visibility.Collapsed;
                        this.successConfiguration.Visibility = Visibility.Collapsed;
                        this.failureConfiguration.Visibility = Visibility.Visible;
                        // The failure text is composed the same way; a null deviceName leaves just
                        // the message with a trailing space.
                        if (deviceName == Properties.Resources.Softphone)
                        {
                            this.txtConfigFailure.Text = message + " " + deviceName;
                        }
                        else
                        {
                            this.txtConfigFailure.Text = message + " " + deviceName;
                        }
                    }
                }               
            }
            catch(Exception x)
            {
                CommonService.LogError("ConfigurationStatusWindow: " + x.Message + x.StackTrace);
            }
            
        }

        /// <summary>
        /// Moves the popup widnow when it is dragged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            CommonService.MovePopupWindow(this, e);
        }

        ///<summary>
        /// Checks whether the configuration status window is to be closed by clicking on 'esc'.
        /// </summary>
        /// <param name="sender"> Message Window</param>
        /// <param name="e">CommandEventArgs</param>       
        private void ConfigurationSettingsWindowClose_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The close command is always allowed, so it closes the window in every layout,
            // including the Yes/No prompt.
            e.CanExecute = true;
        }

        /// <summary>
        /// closes the configuration status window by clicking on 'esc'.
        /// </summary>
        /// <param name="sender">Message Window</param>
        /// <param name="e">Command EventArgs</param>
        private void ConfigurationSettingsWindowClose_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Closing by command counts as a No answer, even in layouts that show only OK.
                // This path bypasses CloseAllPopups and depends on sender being the window; any
                // other sender makes the cast throw, and the error is only logged.
                IsNoButtonClicked = true;
                CommonService.PopupWindowClose((Window)sender);
                e.Handled = true;
            }
            catch (Exception x)
            {
                CommonService.LogError("ConfigurationSettingsWindowClose_Executed : " + x.Message + x.StackTrace);
            }

        }

        /// <summary>
        /// triggers the close fuction of configuration status window.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void configurationStatusWindowOkBtn_Click(object sender, RoutedEventArgs e)
        {
            // OK records no answer, so neither static flag is changed.
            CloseAllPopups();
        }
        /// <summary>
        /// sets the value of the Yes button as true.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void YesButton_Click(object sender, RoutedEventArgs e)
        {
            IsYesButtonClicked = true;
            CloseAllPopups();
        }
        /// <summary>
        /// sets the value of the No button as true.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NoButton_Click(object sender, RoutedEventArgs e)
        {
            IsNoButtonClicked = true;
            CloseAllPopups();
        }
        /// <summary>
        /// closes the popup window.
        /// </summary>
        private void CloseAllPopups()
        {
            // Mirrors the gray opacity set in the constructor, with ResetMainWindowOpacity running
            // after Close.
            CommonService.SetMainWindowNormalOpacity();
            this.Close();
            CommonService.ResetMainWindowOpacity();
        }
    }
}
