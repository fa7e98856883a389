/*
 * WPF window code-behind where the OK button closes the window and any mouse-down on the window is
 * handed, with its event data, to CommonService.MovePopupWindow.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using HeadSetupProUI.ViewModel;

namespace HeadSetupProUI
{
    public partial class BackgroundWindow : Window
    {
        public BackgroundWindow()
        {
            // Builds the window's content from its XAML markup, so it must run before any named
            // element is used.
            InitializeComponent();
        }

        private void backgroundWindowOkBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            CommonService.MovePopupWindow(this, e);
        }
    }
}
