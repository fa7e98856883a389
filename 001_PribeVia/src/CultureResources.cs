using System.Globalization;
using System.Threading;

namespace HeadSetupProUI
{
    /// <summary>
    /// Switches the language the program's texts are read in.
    /// </summary>
    public static class CultureResources
    {
        /// <summary>
        /// Sets the UI culture and the culture Properties.Resources reads with.
        /// </summary>
        /// <param name="culture">culture of the chosen language</param>
        public static void ChangeCulture(CultureInfo culture)
        {
            Thread.CurrentThread.CurrentUICulture = culture;
            Properties.Resources.Culture = culture;
        }
    }
}
