// Stand-in for Syncfusion's IntegerTextBox (Syncfusion.Shared.Wpf): a number box (see
// DoubleTextBox) that takes and shows whole numbers only.
using System.Globalization;

namespace Syncfusion.Windows.Shared
{
  public class IntegerTextBox : DoubleTextBox
  {
    protected override string FormatValue(double Value)
    {
      return Value.ToString("F0", CultureInfo.CurrentCulture);
    }

    protected override bool TryParseText(string Text, out double Value)
    {
      long Parsed;
      bool Ok = long.TryParse(Text, NumberStyles.Integer | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out Parsed);
      Value = Parsed;
      return Ok;
    }
  }
}
