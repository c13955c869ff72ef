// Stand-in for Syncfusion's UpDown (Syncfusion.Shared.Wpf): a number box (see DoubleTextBox) whose
// Up/Down keys and mouse wheel always step Value by 1. The text shows NumberDecimalDigits decimals,
// or follows NumberFormatInfo when one is set.
using System.Globalization;
using System.Windows;

namespace Syncfusion.Windows.Shared
{
  public class UpDown : DoubleTextBox
  {
    public static readonly DependencyProperty NumberDecimalDigitsProperty = DependencyProperty.Register("NumberDecimalDigits", typeof(int),
      typeof(UpDown), new PropertyMetadata(2, (d, e) => ((UpDown)d).ShowValue()));

    private NumberFormatInfo numberFormatInfo;

    public int NumberDecimalDigits
    {
      get { return (int)GetValue(NumberDecimalDigitsProperty); }
      set { SetValue(NumberDecimalDigitsProperty, value); }
    }

    /// <summary>Format for text and parsing; null means the current culture with NumberDecimalDigits.</summary>
    public NumberFormatInfo NumberFormatInfo
    {
      get { return numberFormatInfo; }
      set { numberFormatInfo = value; ShowValue(); }
    }

    protected override bool CanStep
    {
      get { return true; }
    }

    protected override string FormatValue(double Value)
    {
      if (numberFormatInfo != null)
        return Value.ToString("N", numberFormatInfo);
      return Value.ToString("N" + NumberDecimalDigits, CultureInfo.CurrentCulture);
    }

    protected override bool TryParseText(string Text, out double Value)
    {
      return double.TryParse(Text, NumberStyles.Number, numberFormatInfo ?? CultureInfo.CurrentCulture.NumberFormat, out Value);
    }
  }
}
