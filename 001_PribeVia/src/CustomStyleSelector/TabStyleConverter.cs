using System.Windows;
using System.Windows.Controls;

namespace HeadSetupProUI.CustomStyleSelector
{
    /// <summary>
    /// TabStyleConverter class used for returning the applicable style to tab item
    /// </summary>
    public class TabStyleConverter : StyleSelector
    {
        /// <summary>
        /// Function to return the Style of the individual Tabs
        /// </summary>
        /// <param name="item">
        ///  Represents the TabItems for which the Style should be returned
        /// </param>
        /// <param name="container">
        ///  Represents the DependencyObject object
        /// </param>
        /// <returns>
        ///  returns Style type that represents the style applicable
        /// </returns>
        public override Style SelectStyle(
            object item, DependencyObject container)
        {
            // If the container was not generated by an ItemsControl, itemsControl is null and the
            // next line throws.
            ItemsControl itemsControl = ItemsControl.ItemsControlFromItemContainer(container);

            // gets the index of the current item 
            int index = itemsControl.ItemContainerGenerator.IndexFromContainer(container);

            // Checked first because a lone tab is both first and last; at index 0 it would
            // otherwise get FirstTabItemStyle.
            if (itemsControl.Items.Count == 1)
            {
                return (Style)itemsControl.FindResource("SingleTabItemStyle");
            }
            else if (index == 0)
            {
                return (Style)itemsControl.FindResource("FirstTabItemStyle");
            }
            else if (index == itemsControl.Items.Count - 1)
            {
                // Example: with four tabs, index 3 gets this style and indexes 1 and 2 get
                // NormalTabItemStyle.
                return (Style)itemsControl.FindResource("LastTabItemStyle");
            }
            else
            {
                return (Style)itemsControl.FindResource("NormalTabItemStyle");
            }
        }
    }
}
