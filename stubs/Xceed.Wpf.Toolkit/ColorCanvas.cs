// Stand-in for the Xceed Extended WPF Toolkit's ColorCanvas: three sliders that set the red, green and blue
// bytes of the chosen colour, shown in a swatch beside them.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    /// <summary>
    /// A colour picker whose colour the user sets with one slider per channel.
    /// </summary>
    public class ColorCanvas : ContentControl
    {
        private readonly Slider red = NewSlider();
        private readonly Slider green = NewSlider();
        private readonly Slider blue = NewSlider();
        private readonly Rectangle swatch = new Rectangle { Width = 40, Height = 40, Margin = new Thickness(0, 0, 10, 0) };

        public ColorCanvas()
        {
            StackPanel sliders = new StackPanel();
            sliders.Children.Add(red);
            sliders.Children.Add(green);
            sliders.Children.Add(blue);
            DockPanel panel = new DockPanel();
            panel.Children.Add(swatch);
            panel.Children.Add(sliders);
            Content = panel;
            red.ValueChanged += (s, e) => ShowColor();
            green.ValueChanged += (s, e) => ShowColor();
            blue.ValueChanged += (s, e) => ShowColor();
            ShowColor();
        }

        /// <summary>Red channel of the chosen colour.</summary>
        public byte R { get { return (byte)red.Value; } set { red.Value = value; } }

        /// <summary>Green channel of the chosen colour.</summary>
        public byte G { get { return (byte)green.Value; } set { green.Value = value; } }

        /// <summary>Blue channel of the chosen colour.</summary>
        public byte B { get { return (byte)blue.Value; } set { blue.Value = value; } }

        private static Slider NewSlider()
        {
            return new Slider { Minimum = 0, Maximum = 255, Width = 200, IsSnapToTickEnabled = true, TickFrequency = 1 };
        }

        private void ShowColor()
        {
            // FromRgb always gives an opaque colour. Unlike the toolkit's ColorCanvas, this stub
            // has no alpha channel and no SelectedColor property.
            swatch.Fill = new SolidColorBrush(Color.FromRgb(R, G, B));
        }
    }
}
