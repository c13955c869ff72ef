/*
 * Converts between the SelectedOutputType enum and its underlying integer for WPF bindings:
 * Convert turns the enum into its int, and ConvertBack casts an int back to the enum.
 */
using System;
using System.Windows.Data;


namespace EMPQ_Control
{
  [ValueConversion(typeof(int), typeof(SelectedOutputType))]
  public class SelectedOutputTypeConverter : IValueConverter
  {
      public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
          SelectedOutputType selectedOutputType = (SelectedOutputType)value;
          return (int)selectedOutputType;
      }

      public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
          int intValue = (int)value;
          // No range check is made, so an int with no named member still becomes an enum value.
          return (SelectedOutputType)intValue;
      }
  }
}
