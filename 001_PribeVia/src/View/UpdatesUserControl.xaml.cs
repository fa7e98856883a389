/*
 * Handles the updates page: it applies the same Windows 7 margin rule as the settings page. When
 * either device grid's selection changes, it clears the cell selection in both device grids.
 */
using HeadSetupProUI.ViewModel;
using System.Windows.Controls;

namespace HeadSetupProUI.View
{
    /// <summary>
    /// Interaction logic for UpdatesUserControl.xaml
    /// </summary>
    public partial class UpdatesUserControl : UserControl
    {
        public UpdatesUserControl()
        {
            InitializeComponent();
            updatesPageGrid.Margin = CommonService.IsWindows7() ? new System.Windows.Thickness(21, 21, 22, 21) : new System.Windows.Thickness(21, 21, 26, 25);
        }

        private void updateDeviceGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            updateDeviceGrid.UnselectAllCells();
            updateDeviceFromFileGrid.UnselectAllCells();
        }
    }
}
