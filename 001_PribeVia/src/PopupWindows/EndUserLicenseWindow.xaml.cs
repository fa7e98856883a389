/*
 * A popup window that shows license text and supplies its own minimize, maximize and close
 * buttons. A left-button drag on the header or the license text moves the window through
 * CommonService.MovePopupWindow. A double-click on either one toggles the window's size, just like
 * the maximize button. ChangeMaximizeImage is the single place that flips WindowState and swaps
 * the button icon to match.
 */
using HeadSetupProUI.ViewModel;
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace HeadSetupProUI.PopupWindows
{
    /// <summary>
    /// Interaction logic for EndUserLicenseWindow.xaml
    /// </summary>
    public partial class EndUserLicenseWindow : Window
    {
        /// <summary>
        /// This is the folder of the running assembly, found once per type. Icon paths are built
        /// from it, so the Logos folder must sit beside the executable.
        /// </summary>
        static string localFolderPath = Directory.GetParent(Assembly.GetExecutingAssembly().Location).ToString();
        public EndUserLicenseWindow()
        {
            InitializeComponent();
        }

        private void txtLicense_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                if (e.ClickCount == 2)
                {
                    ChangeMaximizeImage();
                    // Returning here keeps a double-click from also starting a window drag.
                    return;
                }
                CommonService.MovePopupWindow(this, e);
            }
        }

        private void btnMimimize_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        private void btnMaximize_Click(object sender, RoutedEventArgs e)
        {
            ChangeMaximizeImage();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void txtHeader_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                if (e.ClickCount == 2)
                {
                    ChangeMaximizeImage();
                    return;
                }
                CommonService.MovePopupWindow(this, e);
            }
        }

        private void ChangeMaximizeImage()
        {
            // Any state other than Maximized, including Minimized, leads to maximizing.
            if (this.WindowState == WindowState.Maximized)
            {
                this.WindowState = WindowState.Normal;
                imgMaximize.Source = new BitmapImage(new Uri(localFolderPath + "\\Logos\\MaximizeNormal.png"));
                return;
            }
            this.WindowState = WindowState.Maximized;
            imgMaximize.Source = new BitmapImage(new Uri(localFolderPath + "\\Logos\\MaximizeExpand.png"));
        }
    }
}
