/*
 * WPF control that shows a text right-aligned in a grey-bordered box whose background colour
 * follows DisplayMode. Both values are dependency properties whose change callbacks write straight
 * into the inner TextBlock and Border, so bindings and styles update the view with no further
 * code.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MesswertAnzeige
{
    /// <summary>
    /// Shows a value as text in a box whose colour follows DisplayMode: warnings yellow, errors and
    /// limit violations red, switched on green, switched off grey.
    /// </summary>
    public class MesswertAnzeige_Digital : UserControl
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string),
            typeof(MesswertAnzeige_Digital), new PropertyMetadata("", (d, e) => ((MesswertAnzeige_Digital)d).Anzeige.Text = (string)e.NewValue));

        /// <summary>
        /// The callback only fires on a change, so the default Normal never calls Farbe; Rahmen
        /// therefore starts White to match Farbe(Normal).
        /// </summary>
        public static readonly DependencyProperty DisplayModeProperty = DependencyProperty.Register("DisplayMode",
            typeof(ValueDisplayMode), typeof(MesswertAnzeige_Digital),
            new PropertyMetadata(ValueDisplayMode.Normal, (d, e) => ((MesswertAnzeige_Digital)d).Rahmen.Background = Farbe((ValueDisplayMode)e.NewValue)));

        readonly TextBlock Anzeige = new TextBlock { Margin = new Thickness(4, 1, 4, 1), HorizontalAlignment = HorizontalAlignment.Right };
        readonly Border Rahmen = new Border { BorderBrush = Brushes.Gray, BorderThickness = new Thickness(1), Background = Brushes.White };

        public MesswertAnzeige_Digital()
        {
            // The text sits inside the border, so the background colour fills the space around it.
            Rahmen.Child = Anzeige;
            Content = Rahmen;
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public ValueDisplayMode DisplayMode
        {
            get { return (ValueDisplayMode)GetValue(DisplayModeProperty); }
            set { SetValue(DisplayModeProperty, value); }
        }

        static Brush Farbe(ValueDisplayMode Mode)
        {
            // Pairs share a colour, e.g. LimitViolation shows red like Red; Normal and any other
            // value fall back to white.
            switch (Mode)
            {
                case ValueDisplayMode.Yellow:
                case ValueDisplayMode.ImportantWarning: return Brushes.Yellow;
                case ValueDisplayMode.Red:
                case ValueDisplayMode.LimitViolation: return Brushes.Red;
                case ValueDisplayMode.Ein: return Brushes.LimeGreen;
                case ValueDisplayMode.Aus: return Brushes.LightGray;
                default: return Brushes.White;
            }
        }
    }
}
