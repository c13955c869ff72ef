// Stand-in for Syncfusion's DateTimeEdit (Syncfusion.Shared.Wpf): a plain TextBox that holds a date
// and time in DateTime, shown and parsed in the current culture's general format ("G"). Text that
// does not parse leaves DateTime as it is and is shown again when the box loses focus.
// DateTimeChanged fires on every change of DateTime, bindings included.
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Syncfusion.Windows.Shared
{
  public class DateTimeEdit : TextBox
  {
    public static readonly DependencyProperty DateTimeProperty = DependencyProperty.Register("DateTime", typeof(System.DateTime?),
      typeof(DateTimeEdit), new PropertyMetadata(null, OnDateTimeChanged));

    public event PropertyChangedCallback DateTimeChanged;

    private bool textFromValue;
    private bool valueFromText;

    public System.DateTime? DateTime
    {
      get { return (System.DateTime?)GetValue(DateTimeProperty); }
      set { SetValue(DateTimeProperty, value); }
    }

    private void ShowDateTime()
    {
      textFromValue = true;
      Text = DateTime.HasValue ? DateTime.Value.ToString("G", CultureInfo.CurrentCulture) : string.Empty;
      textFromValue = false;
    }

    private static void OnDateTimeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      DateTimeEdit Edit = (DateTimeEdit)d;
      if (!Edit.valueFromText) Edit.ShowDateTime();
      if (Edit.DateTimeChanged != null) Edit.DateTimeChanged(d, e);
    }

    protected override void OnTextChanged(TextChangedEventArgs e)
    {
      base.OnTextChanged(e);
      System.DateTime Parsed;
      if (textFromValue || !System.DateTime.TryParse(Text, CultureInfo.CurrentCulture, DateTimeStyles.None, out Parsed)) return;
      valueFromText = true;
      SetCurrentValue(DateTimeProperty, Parsed);
      valueFromText = false;
    }

    protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
    {
      base.OnLostKeyboardFocus(e);
      ShowDateTime();
    }
  }
}
