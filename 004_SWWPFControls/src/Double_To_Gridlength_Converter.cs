/*
 * Turns a bound double into a pixel GridLength for one-way bindings; the cast fails for anything
 * but a boxed double, and converting back throws.
 */
using System;
using System.Windows.Data;
using System.Windows;
using System.Globalization;

namespace SW_WPF_Controls
{
    public class Double_To_Gridlength_Converter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return new GridLength((double)value);
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
