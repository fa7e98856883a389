#pragma warning disable 1591

namespace HeadSetupProUI.PopupWindows {
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Ink;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using HeadSetupProUI.Model;
    using HeadSetupProUI.Properties;
    using HeadSetupProUI.ViewModel;
    
    
    /// <summary>
    /// DeviceUpdateFailedWindow
    /// </summary>
    public class DeviceUpdateFailedWindow : System.Windows.Window, System.Windows.Markup.IComponentConnector {
        
        #pragma warning disable 1591
        
        internal System.Windows.Input.CommandBinding DeviceUpdateFailedWindowClose;
        
        internal System.Windows.Controls.Grid DeviceUpdateFailedWindowGrid;
        
        internal System.Windows.Controls.StackPanel DeviceUpdateFailedWindowStatusStackPanel;
        
        internal System.Windows.Controls.TextBlock DeviceUpdateFailedWindowTextBlock;
        
        internal System.Windows.Controls.TextBlock DeviceUpdateFailedWindowTextBlock1;
        
        internal System.Windows.Controls.TextBlock InvalidFileSelectedText;
        
        internal System.Windows.Controls.TextBlock MajorDowngradeBlockedText;
        
        internal System.Windows.Controls.StackPanel DeviceUpdateFailedWindowButtonStackPanel;
        
        internal System.Windows.Controls.Button DeviceUpdateFailedWindowCancelButton;
        
        internal System.Windows.Controls.Button DeviceUpdateFailedWindowTryAgainButton;
        
        internal System.Windows.Controls.StackPanel InvalidFileStackPanel;
        
        internal System.Windows.Controls.Button OkButton;
        
        private bool _contentLoaded;
        
        /// <summary>
        /// DeviceUpdateFailedWindow Constructor
        /// </summary>
        public DeviceUpdateFailedWindow(UpdateInfo failedDevice, bool isInvalidFile, bool isMajorDowngradeAvailable) {
            this.InitializeComponent();
            CommonService.SetMainWindowGrayOpacity();
            this.DeviceUpdateFailedWindowTextBlock.Text = failedDevice.DisplayName;
            this.InvalidFileSelectedText.Visibility = isInvalidFile ? Visibility.Visible : Visibility.Collapsed;
            this.MajorDowngradeBlockedText.Visibility = isMajorDowngradeAvailable ? Visibility.Visible : Visibility.Collapsed;
            if(isInvalidFile) 
            {
                this.InvalidFileStackPanel.Visibility = Visibility.Visible;
                this.DeviceUpdateFailedWindowButtonStackPanel.Visibility = Visibility.Collapsed;
            }
            else if(isMajorDowngradeAvailable)
            {
                this.InvalidFileStackPanel.Visibility = Visibility.Visible;
                this.DeviceUpdateFailedWindowButtonStackPanel.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.InvalidFileStackPanel.Visibility = Visibility.Collapsed;
                this.DeviceUpdateFailedWindowButtonStackPanel.Visibility = Visibility.Visible;
            }
        }
        
        /// <summary>
        /// Window_MouseDown
        /// </summary>
        private void Window_MouseDown(object sender, MouseButtonEventArgs e) {
            CommonService.MovePopupWindow(this, e);
        }

        /// <summary>
        /// DeviceUpdateFailedWindowClose_CanExecute
        /// </summary>
        private void DeviceUpdateFailedWindowClose_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e) {
            e.CanExecute = true;
        }
        
        /// <summary>
        /// DeviceUpdateFailedWindowClose_Executed
        /// </summary>
        private void DeviceUpdateFailedWindowClose_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e) {
            try
            {
                CommonService.PopupWindowClose((Window)sender);
                e.Handled = true;
                ((UpdatesViewModel)ViewModelBase.UpdateViewModel).SetUpdatesPage();
            }
            catch (Exception ex)
            {
                CommonService.LogError("DeviceUpdateFailedWindowClose_Executed : " + ex.Message + ex.StackTrace);
            }            
        }

        /// <summary>
        /// DeviceUpdateFailedWindowCancelButton_Click
        /// </summary>
        private void DeviceUpdateFailedWindowCancelButton_Click(object sender, RoutedEventArgs e) {
            try
            {
                CommonService.SetMainWindowNormalOpacity();
                this.Close();
                ((UpdatesViewModel)ViewModelBase.UpdateViewModel).SetUpdatesPage();
            }
            catch (Exception ex)
            {
                CommonService.LogError("DeviceUpdateFailedWindowCancelButton_Click : " + ex.Message + ex.StackTrace);
            }            
        }

        /// <summary>
        /// DeviceUpdateFailedWindowTryAgainButton_Click
        /// </summary>
        private void DeviceUpdateFailedWindowTryAgainButton_Click(object sender, RoutedEventArgs e) {
            try
            {
                CommonService.LogMsg("Clicked on Try Again Button");                
                this.Close();
                CommonService.SetMainWindowNormalOpacity();
                ((UpdatesViewModel)ViewModelBase.UpdateViewModel).CallAgentMethodUpdateFailed();
            }
            catch (Exception ex)
            {
                CommonService.LogError("DeviceUpdateFailedWindowTryAgainButton_Click : " + ex.Message + ex.StackTrace);
            }            
        }
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/PribeVia;component/popupwindows/deviceupdatefailedwindow.xaml", System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.MouseDown += new System.Windows.Input.MouseButtonEventHandler(this.Window_MouseDown);
            return;
            case 2:
            this.DeviceUpdateFailedWindowClose = ((System.Windows.Input.CommandBinding)(target));
            this.DeviceUpdateFailedWindowClose.CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.DeviceUpdateFailedWindowClose_CanExecute);
            this.DeviceUpdateFailedWindowClose.Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.DeviceUpdateFailedWindowClose_Executed);
            return;
            case 3:
            this.DeviceUpdateFailedWindowGrid = ((System.Windows.Controls.Grid)(target));
            return;
            case 4:
            this.DeviceUpdateFailedWindowStatusStackPanel = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 5:
            this.DeviceUpdateFailedWindowTextBlock = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 6:
            this.DeviceUpdateFailedWindowTextBlock1 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 7:
            this.InvalidFileSelectedText = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 8:
            this.MajorDowngradeBlockedText = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 9:
            this.DeviceUpdateFailedWindowButtonStackPanel = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 10:
            this.DeviceUpdateFailedWindowCancelButton = ((System.Windows.Controls.Button)(target));
            this.DeviceUpdateFailedWindowCancelButton.Click += new System.Windows.RoutedEventHandler(this.DeviceUpdateFailedWindowCancelButton_Click);
            return;
            case 11:
            this.DeviceUpdateFailedWindowTryAgainButton = ((System.Windows.Controls.Button)(target));
            this.DeviceUpdateFailedWindowTryAgainButton.Click += new System.Windows.RoutedEventHandler(this.DeviceUpdateFailedWindowTryAgainButton_Click);
            return;
            case 12:
            this.InvalidFileStackPanel = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 13:
            this.OkButton = ((System.Windows.Controls.Button)(target));
            this.OkButton.Click += new System.Windows.RoutedEventHandler(this.DeviceUpdateFailedWindowCancelButton_Click);
            return;
            }
            this._contentLoaded = true;
        }
    }
}
