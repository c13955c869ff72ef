// Stand-in for the Y-axis settings panel of the Diagramm chart library: a plain panel to edit the
// autorange mode and the range of one Y axis (AutorangeMode, Ymin, Ymax), showing its unit
// (Einheit). It starts with the axis' values; callers bind the four properties to the axis.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Diagramm
{
  public class YAxisSettingsControl : UserControl
  {
    public static readonly DependencyProperty AutorangeModeProperty = DependencyProperty.Register("AutorangeMode", typeof(AutorangeMode),
      typeof(YAxisSettingsControl), new PropertyMetadata(AutorangeMode.Manual));
    public static readonly DependencyProperty YminProperty = DependencyProperty.Register("Ymin", typeof(double),
      typeof(YAxisSettingsControl), new PropertyMetadata(0d));
    public static readonly DependencyProperty YmaxProperty = DependencyProperty.Register("Ymax", typeof(double),
      typeof(YAxisSettingsControl), new PropertyMetadata(0d));
    public static readonly DependencyProperty EinheitProperty = DependencyProperty.Register("Einheit", typeof(string),
      typeof(YAxisSettingsControl), new PropertyMetadata(string.Empty));

    public YAxisSettingsControl(YAxis YAxis)
    {
      SetValue(AutorangeModeProperty, YAxis.AutoSize);
      SetValue(YminProperty, YAxis.Min);
      SetValue(YmaxProperty, YAxis.Max);
      SetValue(EinheitProperty, YAxis.Unit ?? string.Empty);

      Grid Panel = new Grid { Margin = new Thickness(4) };
      Panel.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
      Panel.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(120) });
      ComboBox Mode = new ComboBox { ItemsSource = Enum.GetValues(typeof(AutorangeMode)) };
      AddRow(Panel, "AutorangeMode", Mode, Selector.SelectedItemProperty, AutorangeModeProperty);
      AddRow(Panel, "Ymin", new TextBox(), TextBox.TextProperty, YminProperty);
      AddRow(Panel, "Ymax", new TextBox(), TextBox.TextProperty, YmaxProperty);
      AddRow(Panel, "Einheit", new TextBlock(), TextBlock.TextProperty, EinheitProperty);
      Content = Panel;
    }

    /// <summary>Adds a labelled editor whose EditorProperty follows this control's Property both ways.</summary>
    private void AddRow(Grid Panel, string Label, FrameworkElement Editor, DependencyProperty EditorProperty, DependencyProperty Property)
    {
      int Row = Panel.RowDefinitions.Count;
      Panel.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
      TextBlock Caption = new TextBlock { Text = Label, Margin = new Thickness(2, 2, 6, 2), VerticalAlignment = VerticalAlignment.Center };
      Editor.Margin = new Thickness(2);
      Grid.SetRow(Caption, Row);
      Grid.SetRow(Editor, Row);
      Grid.SetColumn(Editor, 1);
      Panel.Children.Add(Caption);
      Panel.Children.Add(Editor);
      Editor.SetBinding(EditorProperty, new Binding(Property.Name)
      {
        Source = this,
        Mode = Property == EinheitProperty ? BindingMode.OneWay : BindingMode.TwoWay,
        ConverterCulture = CultureInfo.CurrentCulture
      });
    }

    public AutorangeMode AutorangeMode
    {
      get { return (AutorangeMode)GetValue(AutorangeModeProperty); }
      set { SetValue(AutorangeModeProperty, value); }
    }
    public double Ymin
    {
      get { return (double)GetValue(YminProperty); }
      set { SetValue(YminProperty, value); }
    }
    public double Ymax
    {
      get { return (double)GetValue(YmaxProperty); }
      set { SetValue(YmaxProperty, value); }
    }
    public string Einheit
    {
      get { return (string)GetValue(EinheitProperty); }
      set { SetValue(EinheitProperty, value); }
    }
  }
}
