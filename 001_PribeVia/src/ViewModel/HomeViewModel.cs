using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using HeadSetupProUI.Common;
using HeadSetupProUI.Model;
using HeadSetupProUI.Model.Device;

namespace HeadSetupProUI.ViewModel
{
    /// <summary>
    /// The home tab.
    /// </summary>
    public class HomeViewModel : ViewModelBase
    {
        #region Fields
        private ObservableCollection<UpdateInfo> homeDevices;
        private bool isTryAgainButton;
        #endregion

        public HomeViewModel()
        {
            ViewModelBase.HomeViewModel = this;
            TryAgainCmd = new RelayCommand(TryAgain_Click, null);
        }

        #region Properties
        /// <summary>
        /// PELLABEX Connect and the connected devices.
        /// </summary>
        public ObservableCollection<UpdateInfo> HomeDevices
        {
            get { return homeDevices; }
            set
            {
                homeDevices = value;
                OnPropertyChanged("HomeDevices");
            }
        }

        /// <summary>
        /// Whether the try again button shows, after the agent failed to initialise.
        /// </summary>
        public bool IsTryAgainButton
        {
            get { return isTryAgainButton; }
            set
            {
                isTryAgainButton = value;
                OnPropertyChanged("IsTryAgainButton");
            }
        }

        /// <summary>
        /// Initialises the agent again.
        /// </summary>
        public ICommand TryAgainCmd { get; private set; }
        #endregion

        #region Functions
        /// <summary>
        /// Shows PELLABEX Connect and the connected devices.
        /// </summary>
        /// <param name="connectedDevices">the connected devices</param>
        public void SetHomePage(List<DeviceInfo> connectedDevices)
        {
            try
            {
                HomeDevices = new ObservableCollection<UpdateInfo>(new CommonService().ConvertDeviceInfoListToDetailInfoList(connectedDevices));
            }
            catch (Exception ex)
            {
                CommonService.LogError("SetHomePage : " + ex.Message + ex.StackTrace);
            }
        }

        private void TryAgain_Click(object obj)
        {
            try
            {
                CommonService.LogMsg("Try again clicked on Home Page");
                IsTryAgainButton = false;
                MainWindowViewModel.IInitializeAgentAsync();
            }
            catch (Exception ex)
            {
                CommonService.LogError("TryAgain_Click : " + ex.Message + ex.StackTrace);
            }
        }
        #endregion
    }
}
