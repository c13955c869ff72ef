/*
 * Formats a double from a multi-binding with a format string taken from the second bound value,
 * and parses edited text back into that pair. The Format field keeps the last format Convert
 * received, and ConvertBack returns it as the second value.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows;

namespace SW_WPF_Controls
{
    public class ValueToStringConverter : IMultiValueConverter
    {
        public string Format = "F0";

        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            double value;
            try
            {
                // Unboxing fails for anything but a boxed double, including a boxed int, and the
                // value then falls back to 0.
                value = (double)values[0];
            }
            catch (Exception)
            {
                value = 0;
            }
            try
            {
                Format = (string)values[1];
            }
            catch (Exception)
            {}
            return value.ToString(Format);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            string str = (string)value;
            object[] values = new object[2];
            double number;
            if (double.TryParse(str, out number))
            {
                values[0] = number;
                values[1] = Format;
            }
            else
            {
                values[0] = 0.0;
                values[1] = Format;
            }
            return values;
        }

        #endregion
    }
}
