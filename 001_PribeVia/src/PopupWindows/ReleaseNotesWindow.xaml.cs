/*
 * Lets the user view release notes in a window that draws its own title bar, with close, minimize
 * and maximize/restore buttons. A left click on the title drags the window, and a double click
 * toggles between maximized and normal. The maximize/restore icon is swapped for an image from the
 * Logos folder next to the executing assembly, matching the new window state.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using HeadSetupProUI.ViewModel;
using System.Windows.Media.Imaging;
using System.Reflection;

namespace HeadSetupProUI.PopupWindows
{
    /// <summary>
    /// Interaction logic for ReleaseNotesWindow.xaml
    /// </summary>
    public partial class ReleaseNotesWindow : Window
    {
        #region Variable
        public string SelectedDeviceName = string.Empty;
        /// <summary>
        /// Folder of the executing assembly, computed once for the type; the icon images are loaded
        /// from its Logos subfolder.
        /// </summary>
        private static string localFolderPath = Directory.GetParent(Assembly.GetExecutingAssembly().Location).ToString();
        #endregion

        #region Constructor
        public ReleaseNotesWindow()
        {
            InitializeComponent();
        }
        #endregion

        private void buttonClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void buttonRestore_Click(object sender, RoutedEventArgs e)
        {
            ChangeRestoreImage();
        }

        private void buttonMinimize_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        #region User defined Methods
        private void releaseNoteTitle_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only the left button is handled. A double click toggles maximize, any other click
            // starts a drag, and other buttons are ignored.
            if (e.ChangedButton == MouseButton.Left)
            {
                if (e.ClickCount == 2)
                {
                    ChangeRestoreImage();
                }
                else
                {
                    CommonService.MovePopupWindow(this, e);
                }
            }
        }

        /// <summary>
        /// Toggles the window state and then loads the matching icon, for example
        /// "&lt;folder&gt;\Logos\MaximizeNormal.png" after restoring. Each image file must exist at
        /// that path.
        /// </summary>
        private void ChangeRestoreImage()
        {
            if (this.WindowState == WindowState.Maximized)
            {
                this.WindowState = WindowState.Normal;
                imgRestore.Source = new BitmapImage(new Uri(localFolderPath + "\\Logos\\MaximizeNormal.png"));
            }
            else
            {
                this.WindowState = WindowState.Maximized;
                imgRestore.Source = new BitmapImage(new Uri(localFolderPath + "\\Logos\\MaximizeExpand.png"));
            }
        }
        #endregion
    }
}
