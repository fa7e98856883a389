/*
 * Shows the result popup after device updates succeed, listing the updated devices, and may open a
 * RemoveDeviceWindow prompt once it is dismissed. The constructor builds the success text only
 * from the list it is given. The OK button and the close command both clear result lists held
 * statically on UpdatesViewModel, then call DisplayRemoveDeviceWindow. That method decides from
 * static flags and device references on UpdatesViewModel whether a removal prompt is needed.
 */
namespace HeadSetupProUI.PopupWindows
{
    using HeadSetupProUI.Model;
    using HeadSetupProUI.ViewModel;
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Ink;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Imaging;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.IO;
    using HeadSetupProUI.Properties;

    /// <summary>
    /// DeviceUpdateStatusWindow
    /// </summary>
    public partial class DeviceUpdateStatusWindow : System.Windows.Window
    {
        /// <summary>
        /// Resolved once, when the type is first used, as the folder that holds the executing
        /// assembly. The logo path is built by appending a backslash-separated relative path to it.
        /// </summary>
        private static string localFolderPath = Directory.GetParent(Assembly.GetExecutingAssembly().Location).ToString();

        /// <summary>
        /// DeviceUpdateStatusWindow Constructor
        /// </summary>
        public DeviceUpdateStatusWindow(List<UpdateInfo> updateSuccessfulList)
        {
            // Any failure here, including a missing logo file, is logged and swallowed, so the
            // window can still open with partly filled content.
            try
            {
                InitializeComponent();
                CommonService.SetMainWindowGrayOpacity();
                // A null or empty list leaves the image and both text blocks at their XAML
                // defaults.
                if (updateSuccessfulList != null && updateSuccessfulList.Count > 0)
                {
                    deviceUpdateStatusWindowImage.Source = new BitmapImage(new Uri(localFolderPath + @"\Logos\UptoDate.png"));
                    if (updateSuccessfulList.Count == 1)
                    {
                        // BTName is appended straight after DisplayName with no separator. A null
                        // or empty BTName adds nothing. A single entry is never grouped.
                        var btName = !string.IsNullOrEmpty(updateSuccessfulList.FirstOrDefault().BTName) ? updateSuccessfulList.FirstOrDefault().BTName : string.Empty;
                        deviceUpdateStatusWindowTextForSingleDevice.Text = updateSuccessfulList.FirstOrDefault().DisplayName + btName + Environment.NewLine + HeadSetupProUI.Properties.Resources.WasSuccessFullyUpdated;
                    }
                    else if (updateSuccessfulList.Count > 1)
                    {
                        // Keeps only the first entry per ProductName. For example, products A, A,
                        // B, C become [A, B, C], so the count checked below is 3, not 4.
                        updateSuccessfulList = updateSuccessfulList.GroupBy(g => g.ProductName).Select(x => x.First()).ToList();
                        // In the multi-device case the single-device block holds the heading, and
                        // the names go into the multiple-device block.
                        deviceUpdateStatusWindowTextForSingleDevice.Text = HeadSetupProUI.Properties.Resources.UpdateSuccessfulText;
                        // At most two device names are listed, each followed by a newline.
                        foreach (var item in updateSuccessfulList.Take(2).ToList())
                        {
                            var btName = !string.IsNullOrEmpty(item.BTName) ? item.BTName : string.Empty;
                            deviceUpdateStatusWindowTextForMultipleDevice.Text += item.DisplayName + btName + Environment.NewLine;
                        }
                        if (updateSuccessfulList.Count > 2)
                        {
                            // With 3 grouped entries this appends And, then "1", then More and
                            // DevicesText, all without added spaces. A list that groups down to 2
                            // or fewer gets no suffix.
                            deviceUpdateStatusWindowTextForMultipleDevice.Text += HeadSetupProUI.Properties.Resources.And + (updateSuccessfulList.Count -2).ToString() + HeadSetupProUI.Properties.Resources.More + HeadSetupProUI.Properties.Resources.DevicesText;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CommonService.IUILogError(" DeviceUpdateStatusWindow : "+ ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// deviceUpdateStatusWindowOkButton_Click
        /// </summary>
        private void deviceUpdateStatusWindowOkButton_Click(object sender, RoutedEventArgs e)
        {
            CommonService.SetMainWindowNormalOpacity();
            // The static result lists are cleared before the removal check runs.
            // DisplayRemoveDeviceWindow reads updateDevicesList and the device references, not
            // these lists.
            UpdatesViewModel.successfullUpdateDevicesList = null;
            UpdatesViewModel.failureUpdateDevicesList = null;
            UpdatesViewModel.updateSuccessfulList = null;
            this.Close();
            // Any removal prompt appears only after this popup has closed.
            DisplayRemoveDeviceWindow();
        }

        /// <summary>
        /// DeviceUpdateStatusWindowClose_CanExecute
        /// </summary>
        private void DeviceUpdateStatusWindowClose_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// DeviceUpdateStatusWindowClose_Executed
        /// </summary>
        private void DeviceUpdateStatusWindowClose_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            try
            {
                // This path clears two of the static lists and leaves updateSuccessfulList as it
                // is.
                CommonService.PopupWindowClose((Window)sender);
                UpdatesViewModel.successfullUpdateDevicesList = null;
                UpdatesViewModel.failureUpdateDevicesList = null;
                e.Handled = true;
                DisplayRemoveDeviceWindow();
            }
            catch (Exception ex)
            {
                CommonService.LogError("DeviceUpdateStatusWindowClose_Executed : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Lets the popup be dragged by a mouse press.
        /// </summary>
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            CommonService.MovePopupWindow(this, e);
        }

        /// <summary>
        /// The two checks are independent, so both prompts can open one after another.
        /// </summary>
        private void DisplayRemoveDeviceWindow()
        {
            if (UpdatesViewModel.IsSCDeviceUpdateCompleted && UpdatesViewModel.connexantDevice != null)
            {
                // Prompts only if updateDevicesList still has an entry with the stored connexant
                // device's DeviceId and the same CurrentVersion.
                if (UpdatesViewModel.updateDevicesList.Where(x => x.DeviceId == UpdatesViewModel.connexantDevice.DeviceId && x.CurrentVersion == UpdatesViewModel.connexantDevice.CurrentVersion).Count() > 0)
                {
                    CommonService.PopUpWindow(new RemoveDeviceWindow(HeadSetupProUI.Properties.Resources.DisconnectSCDevice));
                }
            }
            if (UpdatesViewModel.IsModibaseSMupdatecompleted && UpdatesViewModel.modiBaseService != null)
            {
                // Prompts only if an entry with the modiBaseService DeviceId is in Modi mode and
                // has a null or empty CurrentVersion.
                if (UpdatesViewModel.updateDevicesList.Where(x => x.DeviceId == UpdatesViewModel.modiBaseService.DeviceId && x.Currentmode == (int)DeviceMode.Modi && string.IsNullOrEmpty(x.CurrentVersion)).Count() > 0)
                {
                    CommonService.PopUpWindow(new RemoveDeviceWindow(HeadSetupProUI.Properties.Resources.RemoveModiDeviceMessage));
                }
            }

        }
    }
}
