// Stand-in for Syncfusion's DoubleTextBox (Syncfusion.Shared.Wpf): a plain TextBox that holds a
// number in Value. Typed text is parsed with the current culture; Value is kept within
// MinValue..MaxValue and shown again when the box loses focus. With ShowUpDown the Up/Down keys and
// the mouse wheel step it by 1 (no spin buttons are drawn). ValueChanged fires on every change of
// Value, bindings included.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.syncfusion.com/wpf", "Syncfusion.Windows.Shared")]

namespace Syncfusion.Windows.Shared
{
  public class DoubleTextBox : TextBox
  {
    public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double?),
      typeof(DoubleTextBox), new PropertyMetadata(0d, OnValueChanged, CoerceValue));
    public static readonly DependencyProperty MinValueProperty = DependencyProperty.Register("MinValue", typeof(double),
      typeof(DoubleTextBox), new PropertyMetadata(double.MinValue, OnLimitChanged));
    public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register("MaxValue", typeof(double),
      typeof(DoubleTextBox), new PropertyMetadata(double.MaxValue, OnLimitChanged));
    public static readonly DependencyProperty ShowUpDownProperty = DependencyProperty.Register("ShowUpDown", typeof(bool),
      typeof(DoubleTextBox), new PropertyMetadata(false));

    /// <summary>Raised after Value changed, with the old and new value.</summary>
    public event PropertyChangedCallback ValueChanged;

    /// <summary>Set while the text is written from Value, so OnTextChanged does not parse it back.</summary>
    private bool textFromValue;
    /// <summary>Set while Value is written from typed text, so the text being typed is not replaced.</summary>
    private bool valueFromText;

    public double? Value
    {
      get { return (double?)GetValue(ValueProperty); }
      set { SetValue(ValueProperty, value); }
    }
    public double MinValue
    {
      get { return (double)GetValue(MinValueProperty); }
      set { SetValue(MinValueProperty, value); }
    }
    public double MaxValue
    {
      get { return (double)GetValue(MaxValueProperty); }
      set { SetValue(MaxValueProperty, value); }
    }
    public bool ShowUpDown
    {
      get { return (bool)GetValue(ShowUpDownProperty); }
      set { SetValue(ShowUpDownProperty, value); }
    }

    public DoubleTextBox()
    {
      ShowValue();
    }

    /// <summary>Whether Up/Down keys and the wheel step the value.</summary>
    protected virtual bool CanStep
    {
      get { return ShowUpDown; }
    }

    protected virtual string FormatValue(double Value)
    {
      return Value.ToString(CultureInfo.CurrentCulture);
    }

    protected virtual bool TryParseText(string Text, out double Value)
    {
      return double.TryParse(Text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out Value);
    }

    /// <summary>Writes Value into the text; an empty Value gives an empty box.</summary>
    protected void ShowValue()
    {
      textFromValue = true;
      Text = Value.HasValue ? FormatValue(Value.Value) : string.Empty;
      textFromValue = false;
    }

    private static object CoerceValue(DependencyObject d, object BaseValue)
    {
      DoubleTextBox Box = (DoubleTextBox)d;
      if (BaseValue == null) return null;
      return Math.Min(Math.Max((double)BaseValue, Box.MinValue), Box.MaxValue);
    }

    private static void OnLimitChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      d.CoerceValue(ValueProperty);
    }

    private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      DoubleTextBox Box = (DoubleTextBox)d;
      if (!Box.valueFromText) Box.ShowValue();
      if (Box.ValueChanged != null) Box.ValueChanged(d, e);
    }

    protected override void OnTextChanged(TextChangedEventArgs e)
    {
      base.OnTextChanged(e);
      double Parsed;
      // Text that does not parse (empty, "-", ...) leaves Value as it is until focus leaves.
      if (textFromValue || !TryParseText(Text, out Parsed)) return;
      valueFromText = true;
      SetCurrentValue(ValueProperty, Parsed);
      valueFromText = false;
    }

    protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
    {
      base.OnLostKeyboardFocus(e);
      ShowValue();
    }

    protected override void OnPreviewKeyDown(KeyEventArgs e)
    {
      if (CanStep && (e.Key == Key.Up || e.Key == Key.Down))
      {
        Step(e.Key == Key.Up ? 1 : -1);
        e.Handled = true;
      }
      base.OnPreviewKeyDown(e);
    }

    protected override void OnMouseWheel(MouseWheelEventArgs e)
    {
      if (CanStep && IsKeyboardFocusWithin && e.Delta != 0)
      {
        Step(Math.Sign(e.Delta));
        e.Handled = true;
      }
      base.OnMouseWheel(e);
    }

    private void Step(int Direction)
    {
      SetCurrentValue(ValueProperty, (Value ?? 0) + Direction);
      ShowValue();
      CaretIndex = Text.Length;
    }
  }
}
