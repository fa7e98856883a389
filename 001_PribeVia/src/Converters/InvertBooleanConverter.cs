using System;
using System.Globalization;
using System.Windows.Data;

namespace HeadSetupProUI.Converters
{
    /// <summary>
    /// Converts a Boolean to a Boolean that is the opposite of the 
    /// input value.
    /// </summary>
    [ValueConversion(typeof(Boolean), typeof(Boolean))]
    public class InvertBooleanConverter : IValueConverter
    {
        /// <summary>
        /// Converts a Boolean to a Boolean that is the opposite of the 
        /// input value.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns>True or False</returns>
        public object Convert(
            object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The cast throws if value is null or not a bool, so the binding source must supply a
            // bool.
            return !((bool)value);
        }

        /// <summary>
        /// Converts a Boolean to a Boolean that is the opposite of the 
        /// input value.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns>True or False</returns>
        public object ConvertBack(
            object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Negation undoes itself, so ConvertBack repeats Convert and two-way bindings write
            // the inverted value back.
            return !((bool)value);
        }
    }
}
