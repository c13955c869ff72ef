// Stand-in for Xceed's DateTimeUpDown (Xceed.Wpf.Toolkit): a plain TextBox that holds a date and
// time in Value, shown and parsed in the current culture's general format ("G"); no spin buttons
// are drawn. Text that does not parse leaves Value as it is and is shown again when the box loses
// focus. The routed ValueChanged event fires on every change of Value, bindings included.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
  public class DateTimeUpDown : TextBox
  {
    public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(DateTime?),
      typeof(DateTimeUpDown), new PropertyMetadata(null, OnValueChanged));
    public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent("ValueChanged", RoutingStrategy.Bubble,
      typeof(RoutedPropertyChangedEventHandler<object>), typeof(DateTimeUpDown));

    private bool textFromValue;
    private bool valueFromText;

    public DateTime? Value
    {
      get { return (DateTime?)GetValue(ValueProperty); }
      set { SetValue(ValueProperty, value); }
    }

    public event RoutedPropertyChangedEventHandler<object> ValueChanged
    {
      add { AddHandler(ValueChangedEvent, value); }
      remove { RemoveHandler(ValueChangedEvent, value); }
    }

    private void ShowValue()
    {
      textFromValue = true;
      Text = Value.HasValue ? Value.Value.ToString("G", CultureInfo.CurrentCulture) : string.Empty;
      textFromValue = false;
    }

    private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      DateTimeUpDown Box = (DateTimeUpDown)d;
      if (!Box.valueFromText) Box.ShowValue();
      Box.RaiseEvent(new RoutedPropertyChangedEventArgs<object>(e.OldValue, e.NewValue, ValueChangedEvent));
    }

    protected override void OnTextChanged(TextChangedEventArgs e)
    {
      base.OnTextChanged(e);
      DateTime Parsed;
      if (textFromValue || !DateTime.TryParse(Text, CultureInfo.CurrentCulture, DateTimeStyles.None, out Parsed)) return;
      valueFromText = true;
      SetCurrentValue(ValueProperty, Parsed);
      valueFromText = false;
    }

    protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
    {
      base.OnLostKeyboardFocus(e);
      ShowValue();
    }
  }
}
