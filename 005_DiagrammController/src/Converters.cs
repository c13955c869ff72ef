/*
 * Two WPF value converters: one turns an enum value into a bool by comparing text and back, the
 * other maps cos(phi) to a display value that measures its distance from ±1, and back again.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace DiagrammController
{
  /// <summary>
  /// Returns true when value and parameter have the same text, ignoring case. ConvertBack turns
  /// true into the enum member named by parameter and false into null.
  /// </summary>
  public class EnumMatchToBooleanConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // A null on either side yields false instead of an exception.
      if (value == null || parameter == null)
        return false;

      string checkValue = value.ToString();
      string targetValue = parameter.ToString();
      return checkValue.Equals(targetValue, StringComparison.InvariantCultureIgnoreCase);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if (value == null || parameter == null)
        return null;

      bool useValue = (bool)value;
      string targetValue = parameter.ToString();
      if (useValue)
        return Enum.Parse(targetType, targetValue);

      return null;
    }
  }

  /// <summary>
  /// Wandelt den Cos(Phi)-Wert in einen für den normalen Menschen verständlichen Wert ab
  /// </summary>
  public class AnzeigeCosPhiConverter : IValueConverter
  {
    /// <summary>
    /// Umrechnen von cos(phi) in lesbaren Wert
    /// </summary>
    /// <param name="cos"></param>
    /// <returns></returns>
    double get_AnzeigeWertAusCos(double cos)
    {
      // A positive cos(phi) maps to its distance from 1. Anything else maps to its distance from
      // -1, with a negative sign. For example, 0.95 gives 0.05, -0.95 gives -0.05, and 0 gives -1.
      if (cos > 0)
        return 1 - cos;
      else
        return -1 - cos;
    }


    double get_CosAusAnzeigeWert(double Anz)
    {
      // Reverses the mapping: 0.05 gives 0.95 and -0.05 gives -0.95. Zero counts as positive and
      // gives 1.
      if (Anz >= 0)
        return 1 - Anz;
      else
        return -1 - Anz;
    }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      double cosWert = (double)value;
      return get_AnzeigeWertAusCos(cosWert);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      double anzeigeWert = (double)value;
      return get_CosAusAnzeigeWert(anzeigeWert);
    }
  }
}
