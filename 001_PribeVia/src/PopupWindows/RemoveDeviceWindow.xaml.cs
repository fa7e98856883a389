/*
 * Shows a modal-style popup that tells the user about a device situation and closes on the OK
 * button or a close command. The constructor dims the main window and picks the text for up to
 * three text blocks by comparing the incoming message against resource strings. Any text not
 * matched is shown as given. Closing clears shared update state in UpdatesViewModel and the static
 * SelectedDeviceId, closes the popup and restores the main window's opacity, so the dimming done
 * at construction is undone only through CloseRemoveDeviceWindow.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using HeadSetupProUI.Model.Device;
using HeadSetupProUI.Properties;
using HeadSetupProUI.ViewModel;

namespace HeadSetupProUI.PopupWindows
{
    /// <summary>
    /// Interaction logic for RemoveDeviceWindow.xaml.
    /// </summary>
    public partial class RemoveDeviceWindow
    {
        /// <summary>
        /// Static, so one value is shared by every instance and by other code that reads it;
        /// CloseRemoveDeviceWindow sets it back to empty.
        /// </summary>
        public static string SelectedDeviceId = string.Empty;

        public RemoveDeviceWindow(string message)
        {
            try
            {
                InitializeComponent();

                // Dimming happens before the message is chosen, so it stays in effect even if a
                // later step throws and is only logged.
                CommonService.SetMainWindowGrayOpacity();

                // The message is used both as a key and as display text. Branches are tested in
                // order and the first equal resource string wins; any other string falls to the
                // final else.
                if (message == Properties.Resources.BTDDongleAlertMsg)
                {
                    var previousDeviceName = string.Empty;
                    var newDeviceName = string.Empty;
                    // DeviceInfo is nullable here, so a missing match gives null and the names
                    // below stay empty instead of throwing.
                    DeviceInfo? previousDetails = null;
                    DeviceInfo? newBTDonlge = null;
                    if (MainWindowViewModel.connectedDevices != null)
                    {
                        // The earlier device is taken as the first CONEXANT-adapter entry with a
                        // blank baseDeviceId.
                        previousDetails = MainWindowViewModel.connectedDevices.FirstOrDefault(x => x.ifwAdapter == Model.IfwAdapters.CONEXANT && string.IsNullOrWhiteSpace(x.baseDeviceId));
                        // The new dongle is the first CONEXANT-adapter entry whose devicePath
                        // contains "USBPaired@"; the same entry could match both searches.
                        newBTDonlge = MainWindowViewModel.connectedDevices.FirstOrDefault(x => x.ifwAdapter == Model.IfwAdapters.CONEXANT && x.devicePath.Contains("USBPaired@"));
                    }
                    if (previousDetails != null)
                    {
                        previousDeviceName = previousDetails.Value.deviceName;
                    }
                    if (newBTDonlge != null)
                    {
                        newDeviceName = newBTDonlge.Value.deviceName;
                    }
                    // For new name "A" and earlier name "B" this gives "A <alert> B. <plugin>"; if
                    // neither device is found the text starts with a space and has an empty gap
                    // before the period.
                    removeDeviceWindowTextBlock.Text = newDeviceName + " " + Properties.Resources.BTDDongleAlertMsg + " " + previousDeviceName + ". " + Properties.Resources.BTDDonglePluginMsg;
                    // Hidden keeps the space these blocks take in the layout, unlike Collapsed.
                    removeDeviceWindowTextBlock1.Visibility = Visibility.Hidden;
                    removeDeviceWindowTextBlock2.Visibility = Visibility.Hidden;
                }
                else if (message == Properties.Resources.DualSPNotSupported)
                {
                    removeDeviceWindowTextBlock.Text = Properties.Resources.DualSPNotSupported;
                    removeDeviceWindowTextBlock1.Visibility = Visibility.Hidden;
                    removeDeviceWindowTextBlock2.Visibility = Visibility.Hidden;
                }
                else if (message == Properties.Resources.UpdateCancelForDeviceInCall)
                {
                    removeDeviceWindowTextBlock.Text = Properties.Resources.UpdateCancelForDeviceInCall;
                    removeDeviceWindowTextBlock1.Visibility = Visibility.Hidden;
                    removeDeviceWindowTextBlock2.Visibility = Visibility.Hidden;
                }
                else if (message == Properties.Resources.ConfigCancelForDeviceInCall)
                {
                    removeDeviceWindowTextBlock.Text = Properties.Resources.ConfigCancelForDeviceInCall;
                    removeDeviceWindowTextBlock1.Visibility = Visibility.Hidden;
                    removeDeviceWindowTextBlock2.Visibility = Visibility.Hidden;
                }
                else if (message == Properties.Resources.ConfigCancelForDeviceInMusic)
                {
                    removeDeviceWindowTextBlock.Text = Properties.Resources.ConfigCancelForDeviceInMusic;
                    removeDeviceWindowTextBlock1.Visibility = Visibility.Hidden;
                    removeDeviceWindowTextBlock2.Visibility = Visibility.Hidden;
                }
                else if (message == Properties.Resources.DisconnectSCDevice)
                {
                    // These three removal-style messages fill all three text blocks, while the
                    // cradle and Modi cases below fill two and hide the third.
                    removeDeviceWindowTextBlock.Text = Properties.Resources.DisconnectSCDevice;
                    removeDeviceWindowTextBlock1.Text = Properties.Resources.DisconnectSCDevice1;
                    removeDeviceWindowTextBlock2.Text = Properties.Resources.DisconnectSCDevice2;
                }
                else if (message == Properties.Resources.PlacingHeadsetOntoCradle)
                {
                    removeDeviceWindowTextBlock.Text = Properties.Resources.PlacingHeadsetOntoCradle;
                    removeDeviceWindowTextBlock1.Text = Properties.Resources.PlacingHeadsetOntoCradle1;
                    removeDeviceWindowTextBlock2.Visibility = Visibility.Hidden;
                }
                else if (message == Properties.Resources.RemoveDectDeviceMessage)
                {
                    removeDeviceWindowTextBlock.Text = Properties.Resources.RemoveDectDeviceMessage;
                    removeDeviceWindowTextBlock1.Text = Properties.Resources.RemoveDectDeviceMessage1;
                    removeDeviceWindowTextBlock2.Text = Properties.Resources.RemoveDeviceMessage;
                }
                else if (message == Properties.Resources.RemoveSCDeviceMessage)
                {
                    removeDeviceWindowTextBlock.Text = Properties.Resources.RemoveSCDeviceMessage;
                    removeDeviceWindowTextBlock1.Text = Properties.Resources.RemoveSCDeviceMessage1;
                    removeDeviceWindowTextBlock2.Text = Properties.Resources.RemoveDeviceMessage;
                }
                else if (message == Properties.Resources.RemoveSPDeviceMessage)
                {
                    removeDeviceWindowTextBlock.Text = Properties.Resources.RemoveSPDeviceMessage;
                    removeDeviceWindowTextBlock1.Text = Properties.Resources.RemoveSPDeviceMessage1;
                    removeDeviceWindowTextBlock2.Text = Properties.Resources.RemoveDeviceMessage;
                }
                else if (message == Properties.Resources.RemoveModiDeviceMessage)
                {
                    removeDeviceWindowTextBlock.Text = Properties.Resources.RemoveModiDeviceMessage;
                    removeDeviceWindowTextBlock1.Text = Properties.Resources.RemoveModiDeviceMessage1;
                    removeDeviceWindowTextBlock2.Visibility = Visibility.Hidden;
                }
                else
                {
                    // Unrecognized messages are shown as they are, on the first text block only.
                    removeDeviceWindowTextBlock.Text = message;
                    removeDeviceWindowTextBlock1.Visibility = Visibility.Hidden;
                    removeDeviceWindowTextBlock2.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception ex)
            {
                // An exception here leaves the window built only up to the failing step, and it is
                // logged rather than passed on to the caller.
                CommonService.LogError("RemoveDeviceWindow: " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// This function trigger the click event of ok button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void removeDeviceWindowOkBtn_Click(object sender, RoutedEventArgs e)
        {
            // Passes this window as the sender so the cast to Window in CloseRemoveDeviceWindow
            // succeeds.
            CloseRemoveDeviceWindow(this);
            e.Handled = true;
        }

        /// <summary>
        /// This function trigger mouse down event for window.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            CommonService.MovePopupWindow(this, e);
        }

        /// <summary>
        /// This function trigger when press esc key.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RemoveDeviceWindowClose_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The close command is always allowed, so the key bound to it can close the popup at
            // any time.
            e.CanExecute = true;
        }

        /// <summary>
        /// This function trigger when execuet esc key.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RemoveDeviceWindowClose_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Here the sender is whatever element carries the command binding;
                // CloseRemoveDeviceWindow casts it to Window, and a non-window sender throws there
                // and is logged inside that method.
                CloseRemoveDeviceWindow(sender);
                e.Handled = true;
            }
            catch (Exception ex)
            {
                CommonService.LogError("RemoveDeviceWindowClose_Executed : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// This function close remove device window.
        /// </summary>
        /// <param name="sender"></param>
        public void CloseRemoveDeviceWindow(object sender)
        {
            try
            {
                // The shared flags and the Modi base service reference are reset before the window
                // is closed, so they are cleared even if the cast or close below fails.
                UpdatesViewModel.IsSCDeviceUpdateCompleted = false;
                SelectedDeviceId = string.Empty;
                UpdatesViewModel.IsModibaseSMupdatecompleted = false;
                UpdatesViewModel.modiBaseService = null;
                // The main window's opacity is restored only after the popup closes; if the close
                // throws, that restore is skipped and the main window stays dimmed.
                CommonService.PopupWindowClose((Window)sender);
                CommonService.ResetMainWindowOpacity();
            }
            catch (Exception ex)
            {
                CommonService.LogError("CloseRemoveDeviceWindow: " + ex.Message + ex.StackTrace);
            }
        }
    }
}
