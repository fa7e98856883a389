/*
 * Rebuilds the rows of the updates page each time the set of connected devices changes, in either
 * local-file or cloud mode. UpdateDeviceList converts the connected devices into UpdateInfo rows
 * and lets SetUpdatesForLocalUpgrade or SetUpdatesForCloudUpgrade fill in images and automation
 * ids for each row. It then carries state over from the previous UpdateDevices collection and from
 * the shared lists of devices that are updating, succeeded or failed, and it also uses the
 * currentDevice field and the stored base and headset records. The arranged list is numbered so
 * that equal product names can be told apart, published as UpdateDevices, and passed to the
 * postpone check and the options menu window. The command predicates always allow execution, and
 * the release notes command passes the clicked row to CommonService.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Net.NetworkInformation;
#region USingStatements
using HeadSetupProUI.Model;
using System.Windows.Controls;
using System.Diagnostics;
using System.Windows.Threading;
using HeadSetupProUI.PopupWindows;
using HeadSetupProUI.Model.Device;
#endregion

namespace HeadSetupProUI.ViewModel
{
    /// <summary>
    /// ViewModel used for UpdatesView
    /// </summary>
    public partial class UpdatesViewModel : ViewModelBase
    {
        #region Functions
        /// <summary>
        /// Everything runs inside one try, so an exception stops the rebuild part way and is
        /// logged; UpdateDevices keeps its old contents if the failure happens before the final
        /// assignment. The order of steps matters. Rows are built first, then their button and
        /// progress states are set, then the success, failure, current and selected devices are
        /// spliced into a separate display copy, and only that copy is numbered and published.
        /// </summary>
        public void UpdateDeviceList(List<DeviceInfo> connectedDevices)
        {
            try
            {
                CommonService.LogMsg("Updating Updates Page");

                // Replaces updateDevicesList with rows newly converted from the argument, so each
                // call starts from new UpdateInfo objects rather than the ones shown before.
                connectedDevicesList = connectedDevices;
                CommonService updateService = new CommonService();
                updateDevicesList = updateService.ConvertDeviceInfoListToUpdateInfoList(connectedDevicesList);

                // Starts as an empty list, so the later loops still have a list to walk when
                // neither mode branch below is taken.
                List<UpdateInfo> updateInfosList = new List<UpdateInfo>();

                // The normal-mode visibility picks the mode: Collapsed means local file update and
                // Visible means cloud update. Any other value, such as Hidden, leaves
                // updateInfosList empty, and the rest of the method then works without connected
                // rows.
                if (IsNormalModeVisible == Visibility.Collapsed)
                {
                    updateInfosList = SetUpdatesForLocalUpgrade(updateDevicesList);
                }
                else if (IsNormalModeVisible == Visibility.Visible)
                {
                    updateInfosList = SetUpdatesForCloudUpgrade(updateDevicesList);
                }

                // Carries the user's firmware file choice over from the rows shown before, so a
                // refresh does not lose a selected file.
                if (UpdateDevices != null)
                {
                    // Takes a snapshot of the rows currently on screen, because UpdateDevices is
                    // replaced near the end of this method.
                    List<UpdateInfo> oldDeviceList = UpdateDevices.ToList();
                    if (updateInfosList != null)
                    {
                        try
                        {
                            foreach (UpdateInfo newdevice in updateInfosList)
                            {
                                foreach (UpdateInfo olddevice in oldDeviceList)
                                {
                                    // A new row matches an old one by DeviceId, or by
                                    // DeviceAddress when the new row's address is not blank. Every
                                    // matching old row is applied in turn, so the last match wins.
                                    if (newdevice.DeviceId == olddevice.DeviceId || (!string.IsNullOrWhiteSpace(newdevice.DeviceAddress) && newdevice.DeviceAddress == olddevice.DeviceAddress))
                                    {
                                        // An old row whose file name contains the text "..." is
                                        // not copied, and the new row keeps the file name set
                                        // during its setup.
                                        if (!olddevice.UpdateFileName.Contains("..."))
                                        {
                                            newdevice.UpdateFileName = olddevice.UpdateFileName;
                                            newdevice.UpdateFilePath = olddevice.UpdateFilePath;
                                            // A row with a copied file shows Remove instead of
                                            // Browse. Later steps treat RemoveButtonVisibility
                                            // Visible as the mark of a row that has a chosen file.
                                            newdevice.BrowseButtonVisibility = Visibility.Collapsed;
                                            newdevice.RemoveButtonVisibility = Visibility.Visible;
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure here is only logged. The method goes on with the rows as
                            // they are and loses only the file choices that had not yet been
                            // copied.
                            CommonService.LogMsg("Exception in old device: " + ex.Message + " -- " + ex.InnerException + "--" + ex.StackTrace);
                        }
                    }
                }

                foreach (UpdateInfo device in updateInfosList)
                {
                    // During a silent update, a row in Modi mode with no current version is
                    // enabled again once the Modi base update is flagged complete. The cloud setup
                    // above may have disabled every button while the update runs.
                    if (isSilentUpdate == true && device.Currentmode == (int)DeviceMode.Modi && IsModibaseSMupdatecompleted == true && string.IsNullOrEmpty(device.CurrentVersion))
                    {
                        device.IsButtonEnabled = true;
                    }
                }

                // In local mode the number of rows with a chosen file sets the label. For example,
                // one such row gives the single Update text and two rows give the Update All text.
                // While a local update runs, the label is left unchanged.
                if (IsNormalModeVisible == Visibility.Collapsed && updateInfosList != null)
                {
                    CommonService.LogMsg("Modify Update or UpdateAll button in update is in local mode");
                    List<UpdateInfo> selectedFileDeviceslist = updateInfosList.Where(x => x.RemoveButtonVisibility == Visibility.Visible).ToList();
                    if (selectedFileDeviceslist != null && selectedFileDeviceslist.Count > 0)
                    {
                        if (!IsLocalUpdateStarted)
                        {
                            if (selectedFileDeviceslist.Count == 1)
                            {
                                LocalUpdateAllButtonText = Properties.Resources.UpdateButton;
                            }
                            else
                            {
                                LocalUpdateAllButtonText = Properties.Resources.UpdateAllButton;
                            }
                        }

                        // The button is enabled only when no local update is in progress.
                        IsLocalUpdateAllButtonEnabled = !IsLocalUpdateStarted;
                    }
                    else
                    {
                        // With no chosen files, the button goes back to the single Update text and
                        // is disabled. If a local update is running, both label and state are left
                        // as they are.
                        if (!IsLocalUpdateStarted)
                        {
                            LocalUpdateAllButtonText = Properties.Resources.UpdateButton;
                            IsLocalUpdateAllButtonEnabled = false;
                        }
                    }
                }
                else if (IsNormalModeVisible == Visibility.Visible && updateInfosList != null)
                {
                    CommonService.LogMsg("Modify Update or UpdateAll button in update is in cloud mode");
                    // Cloud mode counts the rows whose button is enabled. The Update All button is
                    // turned on only when at least one such row exists and
                    // CommonService.IsControlEnabled is true; otherwise the reset branch below
                    // applies.
                    List<UpdateInfo> ButtonEnabledDeviceList = updateInfosList.Where(x => x.IsButtonEnabled == true).ToList();
                    if (ButtonEnabledDeviceList != null && ButtonEnabledDeviceList.Count > 0 && CommonService.IsControlEnabled == true)
                    {
                        if (!IsCloudUpdateStarted)
                        {
                            if (ButtonEnabledDeviceList.Count == 1)
                            {
                                CloudUpdateAllButtonText = Properties.Resources.UpdateButton;
                            }
                            else
                            {
                                CloudUpdateAllButtonText = Properties.Resources.UpdateAllButton;
                            }
                        }

                        IsCloudUpdateAllButtonEnabled = !IsCloudUpdateStarted;
                    }
                    else
                    {
                        if (!IsCloudUpdateStarted)
                        {
                            CloudUpdateAllButtonText = Properties.Resources.UpdateButton;
                            IsCloudUpdateAllButtonEnabled = false;
                        }
                    }
                }

                // While a local update runs, every row with a chosen file shows a progress bar
                // instead of its version and cannot be removed. Rows other than currentDevice get
                // the waiting text, so only currentDevice keeps its own status.
                if (IsLocalUpdateStarted)
                {
                    CommonService.LogMsg("Update progressbar of devices which are in update in local mode");
                    foreach (UpdateInfo device in updateInfosList)
                    {
                        if (device.RemoveButtonVisibility == Visibility.Visible)
                        {
                            device.IsRemoveButtonEnabled = false;
                            device.LocalUpdateCurrentVersionVisibilty = Visibility.Collapsed;
                            device.LocalUpdateProgressBarVisibilty = Visibility.Visible;
                            if (device.DeviceId != currentDevice.DeviceId)
                            {
                                device.UpdateStatus = Properties.Resources.WaitingText;
                            }
                        }
                    }
                }
                else if (IsCloudUpdateStarted || isSilentUpdate)
                {
                    CommonService.LogMsg("Update progressbar of devices which are in update in cloud mode");

                    foreach (UpdateInfo device in updateInfosList)
                    {
                        if (device.IsUpdateButtonVisible == Visibility.Visible)
                        {
                            // Only rows whose id appears in cloudUpdateDevicesList switch to the
                            // progress bar. A null or empty list leaves every row showing its
                            // version.
                            if (cloudUpdateDevicesList != null && cloudUpdateDevicesList.Count > 0 && cloudUpdateDevicesList.Where(x => x.DeviceId == device.DeviceId).FirstOrDefault() != null)
                            {
                                device.CloudUpdateCurrentVersionVisibilty = Visibility.Collapsed;
                                device.CloudUpdateProgressBarVisibilty = Visibility.Visible;
                                if (device.DeviceId != currentDevice.DeviceId)
                                {
                                    device.UpdateStatus = Properties.Resources.WaitingText;
                                }
                            }
                        }

                        // HSU21 rows go back to showing their version once
                        // IsSCDeviceUpdateCompleted is true. This overrides the progress state set
                        // just above for the same row.
                        if (device.IfwAdapter == IfwAdapters.HSU21 && IsSCDeviceUpdateCompleted == true)
                        {
                            device.CloudUpdateCurrentVersionVisibilty = Visibility.Visible;
                            device.CloudUpdateProgressBarVisibilty = Visibility.Collapsed;
                        }
                    }
                }

                // ToList makes a separate list that holds the same UpdateInfo objects. The
                // removals and inserts below change only this display copy, but property changes
                // on a row are seen through both lists.
                List<UpdateInfo> duplicateUpdateInfoList = updateInfosList.ToList();

                // Each device that finished updating replaces its newly built row in the display
                // copy. The stored success record is reused as the row, takes the CurrentVersion
                // read from the connected device, and is put back at its remembered DeviceIndex.
                if (successfullUpdateDevicesList != null && successfullUpdateDevicesList.Count > 0)
                {
                    CommonService.LogMsg("Iterate through successfull update device list and update status of those devices");
                    foreach (UpdateInfo device in updateInfosList)
                    {
                        foreach (UpdateInfo successdevice in successfullUpdateDevicesList)
                        {
                            if (device.DeviceId == successdevice.DeviceId || (!string.IsNullOrWhiteSpace(device.DeviceAddress) && device.DeviceAddress == successdevice.DeviceAddress))
                            {
                                duplicateUpdateInfoList.RemoveAll(x => x.DeviceId == device.DeviceId || (!string.IsNullOrWhiteSpace(x.DeviceAddress) && x.DeviceAddress == device.DeviceAddress));
                                // HSU21 rows keep their new-version fields. All other rows show
                                // the up-to-date text, the updated image from the Logos folder
                                // under localFolderPath, a grey brush and normal font weight.
                                if (device.IfwAdapter != IfwAdapters.HSU21)
                                {
                                    successdevice.NewVersion = Properties.Resources.UpToDate;
                                    successdevice.NewVersionImage = new BitmapImage(new Uri(localFolderPath + "\\Logos\\UpdatedVersionImage.png"));
                                    BrushConverter converter = new BrushConverter();
                                    successdevice.NewVersionColor = (Brush)converter.ConvertFrom("#8b8b8b");
                                    successdevice.NewVersionFontWeight = FontWeights.Normal;
                                }

                                successdevice.CurrentVersion = device.CurrentVersion;
                                successdevice.CloudUpdateCurrentVersionVisibilty = Visibility.Visible;
                                successdevice.CloudUpdateProgressBarVisibilty = Visibility.Collapsed;
                                successdevice.LocalUpdateCurrentVersionVisibilty = Visibility.Visible;
                                successdevice.LocalUpdateProgressBarVisibilty = Visibility.Collapsed;
                                successdevice.BrowseButtonVisibility = Visibility.Visible;
                                successdevice.RemoveButtonVisibility = Visibility.Collapsed;
                                int count_updateinfo = duplicateUpdateInfoList.Count;
                                // Inserting at DeviceIndex keeps the device where it was in the
                                // list, and an index that is negative or not below the current
                                // count appends instead. For example, with 4 rows an index of 2
                                // inserts before the third row, while an index of 6 adds at
                                // position 4.
                                if (successdevice.DeviceIndex >= 0 && count_updateinfo > successdevice.DeviceIndex)
                                {
                                    duplicateUpdateInfoList.Insert(successdevice.DeviceIndex, successdevice);
                                }
                                else
                                {
                                    duplicateUpdateInfoList.Insert(count_updateinfo, successdevice);
                                }
                            }
                        }
                    }
                }

                // Failed devices are first put back into updateInfosList itself when no connected
                // row has their id, so a failed device that is no longer reported as connected
                // still gets a row.
                if (failureUpdateDevicesList != null && failureUpdateDevicesList.Count > 0)
                {
                    CommonService.LogMsg("Iterate through failure update device list and update status of those devices");
                    CommonService.LogMsg("Failure UpdateDevicesList Count: " + failureUpdateDevicesList.Count.ToString());

                    foreach (UpdateInfo faileddevice in failureUpdateDevicesList)
                    {
                        CommonService.LogMsg("UpdateInfo List Count: " + updateInfosList.Count.ToString());
                        CommonService.LogMsg("Failed Device:" + faileddevice.ProductName + " Device Index: " + faileddevice.DeviceIndex.ToString());

                        // A failed device is inserted only if updateInfosList already holds at
                        // least one row with a different id. With an empty list, nothing is added.
                        UpdateInfo deviceUpdateSetUpCheck = updateInfosList.Where(x => x.DeviceId != faileddevice.DeviceId).FirstOrDefault();

                        if (deviceUpdateSetUpCheck != null && !updateInfosList.Exists(x => x.DeviceId == faileddevice.DeviceId))
                        {
                            int TotalDevices = updateInfosList.Count;
                            if (faileddevice.DeviceIndex >= 0 && TotalDevices > faileddevice.DeviceIndex)
                            {
                                updateInfosList.Insert(faileddevice.DeviceIndex, faileddevice);
                            }
                            else
                            {
                                updateInfosList.Insert(TotalDevices, faileddevice);
                            }
                        }
                    }

                    // Every failure record that matches a row by id or non-blank address then
                    // replaces that row in the display copy. This works as for successes, but the
                    // new-version fields are left unchanged, and the record goes to its
                    // DeviceIndex or is appended.
                    foreach (UpdateInfo device in updateInfosList)
                    {
                        foreach (UpdateInfo faildevice in failureUpdateDevicesList)
                        {
                            if (device.DeviceId == faildevice.DeviceId || (!string.IsNullOrWhiteSpace(device.DeviceAddress) && device.DeviceAddress == faildevice.DeviceAddress))
                            {
                                duplicateUpdateInfoList.RemoveAll(x => x.DeviceId == device.DeviceId || (!string.IsNullOrWhiteSpace(x.DeviceAddress) && x.DeviceAddress == device.DeviceAddress));
                                faildevice.CurrentVersion = device.CurrentVersion;
                                faildevice.CloudUpdateCurrentVersionVisibilty = Visibility.Visible;
                                faildevice.CloudUpdateProgressBarVisibilty = Visibility.Collapsed;
                                faildevice.LocalUpdateCurrentVersionVisibilty = Visibility.Visible;
                                faildevice.LocalUpdateProgressBarVisibilty = Visibility.Collapsed;
                                faildevice.BrowseButtonVisibility = Visibility.Visible;
                                faildevice.RemoveButtonVisibility = Visibility.Collapsed;
                                int count_updateinfo = duplicateUpdateInfoList.Count;
                                if (faildevice.DeviceIndex >= 0 && count_updateinfo > faildevice.DeviceIndex)
                                {
                                    duplicateUpdateInfoList.Insert(faildevice.DeviceIndex, faildevice);
                                }
                                else
                                {
                                    duplicateUpdateInfoList.Insert(count_updateinfo, faildevice);

                                }
                            }
                        }
                    }
                }

                // While any update is running, currentDevice and its paired partner are placed
                // explicitly. A DECT device whose path contains "Paired@" gets dectBaseDevice
                // placed just before it. A CONEXANT device whose path contains "MasterHSPaired@"
                // gets modiBaseDevice placed just before it.
                if ((IsLocalUpdateStarted || IsCloudUpdateStarted) || IsSilentUpdate == true)
                {
                    CommonService.LogMsg("Add the device which is in update to sortedlist to display in UI");
                    if (duplicateUpdateInfoList != null && currentDevice != null)
                    {
                        if (currentDevice.IfwAdapter == IfwAdapters.DECT && currentDevice.DevicePath.Contains("Paired@") && dectBaseDevice != null)
                        {
                            // If the base has a connected row, that row gives its current version
                            // to the stored base record and is removed, so the stored record takes
                            // its place.
                            UpdateInfo baseDevice = duplicateUpdateInfoList.FirstOrDefault(x => x.DeviceId == dectBaseDevice.DeviceId || (!string.IsNullOrWhiteSpace(x.DeviceAddress) && x.DeviceAddress == dectBaseDevice.DeviceAddress));
                            if (baseDevice != null)
                            {
                                dectBaseDevice.CurrentVersion = baseDevice.CurrentVersion;
                                duplicateUpdateInfoList.RemoveAll(x => x.DeviceId == baseDevice.DeviceId || (!string.IsNullOrWhiteSpace(x.DeviceAddress) && x.DeviceAddress == baseDevice.DeviceAddress));
                            }
                            // The base goes one slot before the current device's index, capped at
                            // the list length, and its DeviceIndex field is overwritten. For
                            // example, a current index of 3 with 5 rows gives 2, and a current
                            // index of 9 with 5 rows gives 5, which appends.
                            dectBaseDevice.DeviceIndex = Math.Min(currentDevice.DeviceIndex - 1, duplicateUpdateInfoList.Count);
                            duplicateUpdateInfoList.Insert(dectBaseDevice.DeviceIndex, dectBaseDevice);
                        }

                        //Modibase
                        if (currentDevice.IfwAdapter == IfwAdapters.CONEXANT && currentDevice.DevicePath.Contains("MasterHSPaired@") && modiBaseDevice != null)
                        {
                            UpdateInfo modiBase = duplicateUpdateInfoList.FirstOrDefault(x => x.DeviceId == modiBaseDevice.DeviceId || (!string.IsNullOrWhiteSpace(x.DeviceAddress) && x.DeviceAddress == modiBaseDevice.DeviceAddress));
                            if (modiBase != null)
                            {
                                modiBaseDevice.CurrentVersion = modiBase.CurrentVersion;
                                duplicateUpdateInfoList.RemoveAll(x => x.DeviceId == modiBase.DeviceId || (!string.IsNullOrWhiteSpace(x.DeviceAddress) && x.DeviceAddress == modiBase.DeviceAddress));
                            }
                            // Uses the same placement as the DECT base: one slot before the
                            // current device, capped at the list length.
                            modiBaseDevice.DeviceIndex = Math.Min(currentDevice.DeviceIndex - 1, duplicateUpdateInfoList.Count);
                            duplicateUpdateInfoList.Insert(modiBaseDevice.DeviceIndex, modiBaseDevice);
                        }

                        if (currentDevice.IfwAdapter == IfwAdapters.DECT)
                        {
                            // For a DECT current device, DECT rows whose DeviceId is the literal
                            // "0-0-0-0" are dropped from the display copy.
                            duplicateUpdateInfoList.RemoveAll(x => x.IfwAdapter == IfwAdapters.DECT && x.DeviceId == "0-0-0-0");
                        }

                        // currentDevice's own record replaces any row that matches it and is put
                        // at its DeviceIndex, or at the end when that index is out of range.
                        duplicateUpdateInfoList.RemoveAll(x => x.DeviceId == currentDevice.DeviceId || (!string.IsNullOrWhiteSpace(x.DeviceAddress) && x.DeviceAddress == currentDevice.DeviceAddress));

                        int count_updateinfo = duplicateUpdateInfoList.Count;
                        if (currentDevice.DeviceIndex >= 0 && count_updateinfo > currentDevice.DeviceIndex)
                        {
                            duplicateUpdateInfoList.Insert(currentDevice.DeviceIndex, currentDevice);
                        }
                        else
                        {
                            duplicateUpdateInfoList.Insert(count_updateinfo, currentDevice);

                        }

                        // A DECT current device without "Paired@" in its path gets
                        // dectHeadSetDevice right after it. For example, a current index of 2
                        // gives the headset index 3, capped at the list length.
                        if (currentDevice.IfwAdapter == IfwAdapters.DECT && !currentDevice.DevicePath.Contains("Paired@") && dectHeadSetDevice != null)
                        {
                            duplicateUpdateInfoList.RemoveAll(x => x.DeviceId == dectHeadSetDevice.DeviceId || (!string.IsNullOrWhiteSpace(x.DeviceAddress) && x.DeviceAddress == dectHeadSetDevice.DeviceAddress));
                            dectHeadSetDevice.DeviceIndex = Math.Min(currentDevice.DeviceIndex + 1, duplicateUpdateInfoList.Count);
                            duplicateUpdateInfoList.Insert(dectHeadSetDevice.DeviceIndex, dectHeadSetDevice);
                        }

                        //Modibase Headset
                        if (currentDevice.IfwAdapter == IfwAdapters.CONEXANT && !currentDevice.DevicePath.Contains("MasterHSPaired@") && modiHeadsetDevice != null)
                        {
                            // A CONEXANT current device without "MasterHSPaired@" in its path gets
                            // modiHeadsetDevice one slot after it, placed in the same way as the
                            // DECT headset.
                            duplicateUpdateInfoList.RemoveAll(x => x.DeviceId == modiHeadsetDevice.DeviceId || (!string.IsNullOrWhiteSpace(x.DeviceAddress) && x.DeviceAddress == modiHeadsetDevice.DeviceAddress));
                            modiHeadsetDevice.DeviceIndex = Math.Min(currentDevice.DeviceIndex + 1, duplicateUpdateInfoList.Count);
                            duplicateUpdateInfoList.Insert(modiHeadsetDevice.DeviceIndex, modiHeadsetDevice);
                        }
                    }
                }

                // Rows picked for a local update are replaced by their stored selection records.
                // Each record first takes the connected product name, so the name handling below
                // works on the current name.
                if (IsLocalUpdateStarted && localUpdateDevicesList != null && localUpdateDevicesList.Count > 0)
                {
                    CommonService.LogMsg("Add the device which are selected for update into sortedlist to display in UI in local mode");
                    CommonService.LogMsg("LocalUpdateDeviceList Count: " + localUpdateDevicesList.Count.ToString());
                    foreach (UpdateInfo device in updateInfosList)
                    {
                        foreach (UpdateInfo localupdatedevice in localUpdateDevicesList)
                        {
                            if (device.DeviceId == localupdatedevice.DeviceId || (!string.IsNullOrWhiteSpace(device.DeviceAddress) && device.DeviceAddress == localupdatedevice.DeviceAddress))
                            {
                                localupdatedevice.ProductName = device.ProductName;
                                duplicateUpdateInfoList.RemoveAll(x => x.DeviceId == device.DeviceId || (!string.IsNullOrWhiteSpace(x.DeviceAddress) && x.DeviceAddress == device.DeviceAddress));
                                int count_updateinfo = duplicateUpdateInfoList.Count;
                                if (localupdatedevice.DeviceIndex >= 0 && count_updateinfo > localupdatedevice.DeviceIndex)
                                {
                                    duplicateUpdateInfoList.Insert(localupdatedevice.DeviceIndex, localupdatedevice);
                                }
                                else
                                {
                                    duplicateUpdateInfoList.Insert(count_updateinfo, localupdatedevice);
                                }
                            }
                        }
                    }

                }

                // Rows picked for a cloud or silent update are handled the same way, using the
                // records in cloudUpdateDevicesList.
                if (IsCloudUpdateStarted || isSilentUpdate == true)
                {
                    if (cloudUpdateDevicesList != null && cloudUpdateDevicesList.Count > 0)
                    {
                        CommonService.LogMsg("Add the device which are selected for update into sortedlist to display in UI in cloud mode");
                        CommonService.LogMsg("CloudUpdateDevicesList Count: " + cloudUpdateDevicesList.Count.ToString());
                        foreach (UpdateInfo device in updateInfosList)
                        {
                            foreach (UpdateInfo cloudupdatedevice in cloudUpdateDevicesList)
                            {
                                if (device.DeviceId == cloudupdatedevice.DeviceId || (!string.IsNullOrWhiteSpace(device.DeviceAddress) && device.DeviceAddress == cloudupdatedevice.DeviceAddress))
                                {
                                    cloudupdatedevice.ProductName = device.ProductName;
                                    duplicateUpdateInfoList.RemoveAll(x => x.DeviceId == device.DeviceId || (!string.IsNullOrWhiteSpace(x.DeviceAddress) && x.DeviceAddress == device.DeviceAddress));
                                    int count_updateinfo = duplicateUpdateInfoList.Count;
                                    if (cloudupdatedevice.DeviceIndex >= 0 && count_updateinfo > cloudupdatedevice.DeviceIndex)
                                    {
                                        duplicateUpdateInfoList.Insert(cloudupdatedevice.DeviceIndex, cloudupdatedevice);
                                    }
                                    else
                                    {
                                        duplicateUpdateInfoList.Insert(count_updateinfo, cloudupdatedevice);
                                    }
                                }
                            }
                        }

                    }
                }

                // With forceUpdates cleared, the setup methods add nothing to forceUpdatesList on
                // later calls until forceUpdates is set again.
                forceUpdates = null;
                // From here on, updateDevicesList refers to the arranged display copy rather than
                // the newly converted rows.
                updateDevicesList = duplicateUpdateInfoList;

                foreach (UpdateInfo device in duplicateUpdateInfoList)
                {
                    // Removes any "(...)" suffix and trailing spaces from each name, including
                    // numbers appended by an earlier call, so the numbering below starts from
                    // plain names. For example, "Headset(2)" becomes "Headset".
                    device.ProductName = device.ProductName.Split('(').FirstOrDefault().TrimEnd();
                }

                // deviceSorted keeps the order of the display copy. The first row is added
                // unchanged and never gets a number.
                List<UpdateInfo> deviceSorted = new List<UpdateInfo>();
                if (duplicateUpdateInfoList != null && duplicateUpdateInfoList.Count > 0)
                {
                    deviceSorted.Add(duplicateUpdateInfoList.FirstOrDefault());
                }
                CommonService.LogMsg("Update the device names in order to remove duplicate names");
                // Each later row counts how many earlier rows share its base name, starting from 1
                // for itself. For names A, B, A, A the rows become A, B, A(2), A(3). The
                // comparison strips the '(' part again because earlier rows may already have had a
                // number appended in this loop.
                for (int i = 1; i < duplicateUpdateInfoList.Count; i++)
                {
                    UpdateInfo device = duplicateUpdateInfoList[i];
                    int current_count = 1;
                    for (int k = 0; k < i; k++)
                    {
                        if (duplicateUpdateInfoList[k].ProductName.Split('(').FirstOrDefault().TrimEnd() == duplicateUpdateInfoList[i].ProductName.Split('(').FirstOrDefault().TrimEnd())
                        {
                            current_count++;
                        }
                    }

                    if (current_count > 1)
                    {
                        device.ProductName = device.ProductName + "(" + current_count.ToString() + ")";
                        deviceSorted.Add(device);
                    }
                    else
                    {
                        deviceSorted.Add(device);
                    }
                }

                // In a silent update, currentDevice is moved to the end of the list and replaces
                // any row with the same id.
                if (IsSilentUpdate && currentDevice != null && deviceSorted != null)
                {
                    deviceSorted.RemoveAll(a => currentDevice.DeviceId.Equals(a.DeviceId));
                    deviceSorted.Add(currentDevice);
                }

                if (deviceSorted != null)
                {
                    // The bound collection is replaced by a new ObservableCollection rather than
                    // edited in place.
                    UpdateDevices = new ObservableCollection<UpdateInfo>(deviceSorted);                    
                }

                // This step is skipped while a force update is running. Otherwise the arranged
                // rows go to the postpone check and to the options menu's check-updates window.
                if (deviceSorted != null && !PostponeUpdateWindow.IsForceUpdateStarted)
                {
                    CheckForPostponeUpdate(deviceSorted);
                    ViewModelBase.OptionsMenuViewModel.UpdateCheckUpdatesStatusWindow(deviceSorted);
                }

                CommonService.LogMsg("Updates Page Loaded Successfully");
            }
            catch (Exception ex)
            {
                CommonService.LogError("UpdateDeviceList : " + ex.Message + ex.StackTrace);
            }
          
        }

        /// <summary>
        /// Fills in the display fields of each row in place and returns the same list, which is
        /// null if null was passed. On an exception the error is logged and the partly filled list
        /// is returned.
        /// </summary>
        private List<UpdateInfo> SetUpdatesForLocalUpgrade(List<UpdateInfo> connectedDevices)
        {
            try
            {
                if (connectedDevices != null)
                {
                    CommonService.LogMsg("SetUpdates For LocalUpgrade");
                    // Automation ids are numbered from 2 in local mode, so the third row gets ids
                    // such as "Device4_BrowseBtnAutoID".
                    int deviceNumber = 2;
                    foreach (UpdateInfo device in connectedDevices)
                    {
                        device.UpdateFileName = Properties.Resources.SelectFirmware;

                        device.ProductNameColumnWidth = 95;

                        // The image file name is the product name before any '(' with spaces
                        // turned into underscores. For example, "Model X (USB)" gives
                        // "Model_X.png" under a fixed subfolder of commonAppDataFolderPath.
                        // CommonService.DecideImagePath receives both the product name and this
                        // path.
                        string imageName = device.ProductName.Split('(').FirstOrDefault().TrimEnd().Replace(' ', '_');
                        string imagepath = commonAppDataFolderPath + "\\PELLABEX\\PELLABEX Connect\\Images\\UpdatesImages\\" + imageName + ".png";

                        device.ProductImage = CommonService.DecideImagePath(device.ProductName, imagepath);

                        device.ProductImageAutoID = "Device" + deviceNumber.ToString() + "_ProductImageAutoID";
                        device.ProductNameAutoID = "Device" + deviceNumber.ToString() + "_ProductNameAutoID";
                        device.CurrentVersionAutoID = "Device" + deviceNumber.ToString() + "_CurrentVersionAutoID";
                        device.UpdateFromFileTextBoxAutoID = "Device" + deviceNumber.ToString() + "_LocalUpdateTextBoxAutoID";
                        device.BrowseBtnAutoID = "Device" + deviceNumber.ToString() + "_BrowseBtnAutoID";
                        device.RemoveBtnAutoID = "Device" + deviceNumber.ToString() + "_RemoveBtnAutoID";

                        // In a force update, rows whose DeviceId is listed in forceUpdates are
                        // appended to forceUpdatesList.
                        if(IsForceUpdate == true && forceUpdates != null && forceUpdates.Contains(device.DeviceId))
                        {
                            forceUpdatesList.Add(device);
                        }
                        deviceNumber = deviceNumber + 1;
                    }

                    // While any local or cloud update is running, the Browse button is disabled on
                    // every row.
                    if(IsLocalUpdateStarted || IsCloudUpdateStarted)
                    {
                        connectedDevices.ForEach(x => x.IsBrowseButtonEnabled = false);
                    }
                }
            }
            catch (Exception ex)
            {
                CommonService.IUILogError("SetUpdatesForLocalUpgrade : " + ex.Message + ex.StackTrace);
            }
            return connectedDevices;
        }

        /// <summary>
        /// Does the same row setup as the local version, but with cloud automation ids numbered
        /// from 1 and no Browse or Remove ids. For example, the first row gets
        /// "Device1_updateBtnAutoID".
        /// </summary>
        private List<UpdateInfo> SetUpdatesForCloudUpgrade(List<UpdateInfo> connectedDevices)
        {
            try
            {
                if (connectedDevices != null)
                {
                    CommonService.LogMsg("SetUpdates For CloudUpgrade");
                    int deviceNumber = 1;
                    foreach (UpdateInfo device in connectedDevices)
                    {
                        device.UpdateFileName = Properties.Resources.SelectFirmware;

                        device.ProductNameColumnWidth = 95;

                        string imageName = device.ProductName.Split('(').FirstOrDefault().TrimEnd().Replace(' ', '_');
                        string imagepath = commonAppDataFolderPath + "\\PELLABEX\\PELLABEX Connect\\Images\\UpdatesImages\\" + imageName + ".png";
                        device.ProductImage = CommonService.DecideImagePath(device.ProductName, imagepath);

                        device.ProductImageAutoID = "Device" + deviceNumber.ToString() + "_ProductImageAutoID";
                        device.ProductNameAutoID = "Device" + deviceNumber.ToString() + "_ProductNameAutoID";
                        device.CurrentVersionAutoID = "Device" + deviceNumber.ToString() + "_CurrentVersionAutoID";
                        device.NewFirmwareLabelAutoID = "Device" + deviceNumber.ToString() + "_NewVersionAutoID";
                        device.ReleaseNotesAutoID = "Device" + deviceNumber.ToString() + "_ReleaseNotesAutoID";
                        device.updateButtonAutoID = "Device" + deviceNumber.ToString() + "_updateBtnAutoID";

                        if (IsForceUpdate == true && forceUpdates != null && forceUpdates.Contains(device.DeviceId))
                        {
                            forceUpdatesList.Add(device);
                        }

                        deviceNumber = deviceNumber + 1;
                    }


                    // Every row's update button is disabled while any update, including a silent
                    // one, is running. UpdateDeviceList may enable Modi rows again afterwards.
                    if (IsLocalUpdateStarted || IsCloudUpdateStarted || IsSilentUpdate == true)
                    {
                        connectedDevices.ForEach(x => x.IsButtonEnabled = false);
                    }
                }
            }
            catch (Exception ex)
            {
                CommonService.IUILogError("SetUpdatesForCloudUpgrade : " + ex.Message + ex.StackTrace);
            }
            return connectedDevices;
        }


        #endregion
        #region Commands

        /// <summary>
        /// Can-execute check for the hyperlink command. It always returns true, so the command
        /// itself never disables the link.
        /// </summary>
        bool CanHyperlinkClick(object obj)
        {
            return true;
        }

        private void ReleaseNotes_Click(object obj)
        {
            try
            {
                // The command parameter must be the clicked UpdateInfo row. Any other type fails
                // the cast, and the catch below logs the error and ignores it.
                UpdateInfo device = (UpdateInfo)obj;
                CommonService updateservice = new CommonService();
                updateservice.ShowReleaseNotes(device);
            }
            catch (Exception ex)
            {
                CommonService.LogMsg("Updates ReleaseNotes_Click : " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Checks Whether Update can be done
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        bool CanUpdate(object obj)
        {
            // Always returns true, so the command itself never blocks an update.
            return true;
        }

        #endregion
    }
}
