using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using HeadSetupProUI.Model;
using HeadSetupProUI.Model.Device;

namespace HeadSetupProUI.ViewModel
{
    /// <summary>
    /// The details tab.
    /// </summary>
    public class DetailsViewModel : ViewModelBase
    {
        #region Fields
        private ObservableCollection<UpdateInfo> deviceDetailsList;
        private UpdateInfo deviceDetails;
        #endregion

        public DetailsViewModel()
        {
            ViewModelBase.DetailsViewModel = this;
        }

        #region Properties
        /// <summary>
        /// PELLABEX Connect and the connected devices.
        /// </summary>
        public ObservableCollection<UpdateInfo> DeviceDetailsList
        {
            get { return deviceDetailsList; }
            set
            {
                deviceDetailsList = value;
                OnPropertyChanged("DeviceDetailsList");
            }
        }

        /// <summary>
        /// The device whose details are shown.
        /// </summary>
        public UpdateInfo DeviceDetails
        {
            get { return deviceDetails; }
            set
            {
                deviceDetails = value;
                OnPropertyChanged("DeviceDetails");
            }
        }
        #endregion

        #region Functions
        /// <summary>
        /// Lists PELLABEX Connect and the connected devices, keeping the shown device while it is connected.
        /// </summary>
        /// <param name="connectedDevices">the connected devices</param>
        public void SetDetailsPage(List<DeviceInfo> connectedDevices)
        {
            try
            {
                List<UpdateInfo> details = new CommonService().ConvertDeviceInfoListToDetailInfoList(connectedDevices);
                UpdateInfo shownDevice = details.FirstOrDefault(x => DeviceDetails != null && x.DeviceId == DeviceDetails.DeviceId) ?? details.FirstOrDefault();
                DeviceDetailsList = new ObservableCollection<UpdateInfo>(details);
                DeviceDetails = shownDevice;
            }
            catch (Exception ex)
            {
                CommonService.LogError("SetDetailsPage : " + ex.Message + ex.StackTrace);
            }
        }
        #endregion
    }
}
