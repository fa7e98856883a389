/*
 * Lets the user pick a device to recover from a list bound to a DeviceRecoveryViewModel, and
 * records the outcome in static fields that outlive the window. Update builds an UpdateInfo for
 * the chosen item, closes the popup, shows the main window and then asks the native library for a
 * newer firmware version for that product. IsNewFirmwareVersionFound is tri-state: null after
 * Cancel or before any choice, true when a version string came back, and false when none did. When
 * it is false, a file-not-found recovery message is shown. The Update button is enabled by the
 * selection handler once an item is selected.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ViewModel = HeadSetupProUI.ViewModel;
using Model = HeadSetupProUI.Model;

namespace HeadSetupProUI.PopupWindows
{
    /// <summary>
    /// Interaction logic for DeviceRecoveryWindow.xaml
    /// </summary>
    public partial class DeviceRecoveryWindow : Window
    {
        #region Local Variable

        public static bool IsBtnCancelClicked;
        public static bool IsBtnUpdateClicked;
        private ViewModel.DeviceRecoveryViewModel _drvm = null;
        /// <summary>
        /// Set by Update to a new UpdateInfo holding only the product name, image and recovery
        /// flag; NewVersion is filled in later when the native lookup returns a value.
        /// </summary>
        public static Model.UpdateInfo _selectedDevice = null;
        public static bool? IsNewFirmwareVersionFound = null;
        #endregion

        #region Constructor
        public DeviceRecoveryWindow(ViewModel.DeviceRecoveryViewModel drvm)
        {
            InitializeComponent();
            _drvm = drvm;
            this.DataContext = _drvm;
            // The main window stays dimmed while this popup is open; both buttons restore its
            // opacity.
            HeadSetupProUI.ViewModel.CommonService.SetMainWindowGrayOpacity();
        }
        #endregion

        #region Click Events
        /// <summary>
        /// Moves the popup window when it is dragged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            HeadSetupProUI.ViewModel.CommonService.MovePopupWindow(this, e);
        }

        /// <summary>
        /// show cancel message on the UI
        /// </summary>       
        private void btnRecoveryCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Both click flags are set together, so after either button press exactly one of
                // them is true.
                IsBtnCancelClicked = true;
                IsBtnUpdateClicked = false;
                IsNewFirmwareVersionFound = null;
                //adjust the opacity level back to normal
                HeadSetupProUI.ViewModel.CommonService.SetMainWindowNormalOpacity();
                this.Close();
                HeadSetupProUI.ViewModel.CommonService.ResetMainWindowOpacity();
                Model.ViewModelBase.MainWindow.Show();
            }
            catch (Exception ex)
            {
                HeadSetupProUI.ViewModel.CommonService.LogError("btnRecoveryCancel_Click: " + ex.Message + ex.StackTrace);
            }
        }

        private void btnRecoveryUpdate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                IsBtnUpdateClicked = true;
                IsBtnCancelClicked = false;
                // With no DeviceRecovery item selected, the as-cast gives null and
                // GetSelectedDevice throws; the catch block below logs that.
                _selectedDevice = GetSelectedDevice(lbDeviceRecovery.SelectedItem as Model.DeviceRecovery);
                HeadSetupProUI.ViewModel.CommonService.SetMainWindowNormalOpacity();
                this.Close();
                HeadSetupProUI.ViewModel.CommonService.ResetMainWindowOpacity();
                Model.ViewModelBase.MainWindow.Show();

                //Check if the selected device has new firmware version or not               
                string response = DeviceRecoveryWindow.IGetNewFWVersion(_selectedDevice.ProductName);
                // The lookup runs after the popup has closed and the main window is shown; a null
                // or empty reply is treated as no new firmware.
                if(!String.IsNullOrEmpty(response))
                {
                    IsNewFirmwareVersionFound = true;
                    _selectedDevice.NewVersion = response;
                }
                else
                {
                    IsNewFirmwareVersionFound = false;
                    // Passes true and the FILENOTFOUND code to open the recovery message window.
                    Model.ViewModelBase.MainWindowViewModel.ShowDeviceRecoveryMessageWindow(true, (int)Model.MsgConstants.FILENOTFOUND);
                }
            }
            catch (Exception ex)
            {
                HeadSetupProUI.ViewModel.CommonService.LogError("btnRecoveryUpdate_Click: " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Copies only ProductName and ProductImage from the list item; apart from
        /// IsRecoveryDevice, every other UpdateInfo member keeps its default.
        /// </summary>
        private Model.UpdateInfo GetSelectedDevice(Model.DeviceRecovery _drecovery)
        {
            return new Model.UpdateInfo()
            {
                ProductName = _drecovery.ProductName,
                ProductImage = _drecovery.ProductImage,
                IsRecoveryDevice = true
            };
        }
        #endregion

        #region SelectionChanged Events
        private void lbDeviceRecovery_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // SelectedIndex is -1 when nothing is selected; this handler only ever enables
                // Update and never turns it back off.
                if (lbDeviceRecovery.SelectedIndex != -1)
                {
                    _drvm.IsUpdateEnabled = true;
                }
            }
            catch (Exception ex)
            {
                HeadSetupProUI.ViewModel.CommonService.LogError("lbDeviceRecovery_SelectionChanged: " + ex.Message + ex.StackTrace);
            }
        }



        #endregion
        /// <summary>
        /// Native entry points called with the cdecl convention; IGetNewFWVersion's string return
        /// is marshalled from an ANSI LPStr, and IRecoverDeviceAsync is not called from this class.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("WebToolAgent.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern void IRecoverDeviceAsync(string filePath, string productname,string Mode);

        // Check for New Firmware version
        [System.Runtime.InteropServices.DllImport("WebToolAgent.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)]
        public static extern string IGetNewFWVersion(string productname);
    }
}
