using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using Syncfusion.Windows.Shared;
using Xceed.Wpf.Toolkit;

namespace TELTATEC_WPF_Tools
{
  /// <summary>
  /// Binds edit controls two-way to a property of a settings object (the source is written on every
  /// change), removes such bindings again, and marks controls with errors.
  /// </summary>
  public static class FWTools
  {
    /// <summary>Tooltip a control had before ShowControlInErrorStyle marked it; unset while it is not marked.</summary>
    private static readonly DependencyProperty ToolTipBeforeErrorProperty =
      DependencyProperty.RegisterAttached("ToolTipBeforeError", typeof(object), typeof(FWTools));

    private static BindingExpressionBase Bind(FrameworkElement Control, DependencyProperty Property, object Source, string Path,
                                              IValueConverter Converter = null, ValidationRule Rule = null)
    {
      Binding B = new Binding(Path);
      B.Source = Source;
      B.Mode = BindingMode.TwoWay;
      B.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
      B.Converter = Converter;
      if (Rule != null) B.ValidationRules.Add(Rule);
      return Control.SetBinding(Property, B);
    }

    public static void BindTextBox(this TextBox TB, object Source, string Path, IValueConverter Converter = null, ValidationRule Rule = null)
    {
      Bind(TB, TextBox.TextProperty, Source, Path, Converter, Rule);
    }

    /// <summary>With a SelectedValuePath the selected item's property is bound, without one the item itself.</summary>
    public static void BindComboBox(this ComboBox CB, object Source, string Path, string SelectedValuePath = null,
                                    IValueConverter Converter = null, ValidationRule Rule = null)
    {
      if (SelectedValuePath == null)
      {
        Bind(CB, Selector.SelectedItemProperty, Source, Path, Converter, Rule);
        return;
      }
      CB.SelectedValuePath = SelectedValuePath;
      Bind(CB, Selector.SelectedValueProperty, Source, Path, Converter, Rule);
    }

    /// <summary>Binds the selected item itself.</summary>
    public static void BindComboBox(this ComboBox CB, object Source, string Path, ValidationRule Rule)
    {
      BindComboBox(CB, Source, Path, null, null, Rule);
    }

    public static void BindListBox(this ListBox LB, object Source, string Path, string SelectedValuePath)
    {
      LB.SelectedValuePath = SelectedValuePath;
      Bind(LB, Selector.SelectedValueProperty, Source, Path);
    }

    public static void BindCheckBox(this CheckBox CB, object Source, string Path)
    {
      Bind(CB, ToggleButton.IsCheckedProperty, Source, Path);
    }

    public static void BindDoubleTextBox(this DoubleTextBox TB, object Source, string Path)
    {
      Bind(TB, DoubleTextBox.ValueProperty, Source, Path);
    }

    public static void BindIntegerTextBox(this IntegerTextBox TB, object Source, string Path)
    {
      Bind(TB, IntegerTextBox.ValueProperty, Source, Path);
    }

    public static void BindUpDown(this UpDown UD, object Source, string Path, IValueConverter Converter = null, ValidationRule Rule = null)
    {
      Bind(UD, UpDown.ValueProperty, Source, Path, Converter, Rule);
    }

    public static void BindDateTimeEdit(this DateTimeEdit DE, object Source, string Path)
    {
      Bind(DE, DateTimeEdit.DateTimeProperty, Source, Path);
    }

    public static void BindDateTimeUpDown(this DateTimeUpDown DU, object Source, string Path, IValueConverter Converter = null)
    {
      Bind(DU, DateTimeUpDown.ValueProperty, Source, Path, Converter);
    }

    // Removing a binding leaves the control's property at its default value.
    public static void Remove_TextBoxBinding(this TextBox TB) { BindingOperations.ClearBinding(TB, TextBox.TextProperty); }
    public static void Remove_ComboxSelectedValueBinding(this ComboBox CB) { BindingOperations.ClearBinding(CB, Selector.SelectedValueProperty); }
    public static void Remove_ComboxSelectedItemBinding(this ComboBox CB) { BindingOperations.ClearBinding(CB, Selector.SelectedItemProperty); }
    public static void Remove_CheckBoxBinding(this CheckBox CB) { BindingOperations.ClearBinding(CB, ToggleButton.IsCheckedProperty); }
    public static void Remove_DoubleTextBoxBinding(this DoubleTextBox TB) { BindingOperations.ClearBinding(TB, DoubleTextBox.ValueProperty); }
    public static void Remove_UpDownBinding(this UpDown UD) { BindingOperations.ClearBinding(UD, UpDown.ValueProperty); }

    /// <summary>
    /// With Error the control gets the ErrorColor background and ErrorText as tooltip. Without, it
    /// gets OkColor (or its normal background when none is given) and, when it was marked, its
    /// earlier tooltip back, or OkToolTip when one is given.
    /// </summary>
    public static void ShowControlInErrorStyle(this Control Control, bool Error, Color ErrorColor, string ErrorText,
                                               Color? OkColor = null, string OkToolTip = null)
    {
      bool Marked = Control.ReadLocalValue(ToolTipBeforeErrorProperty) != DependencyProperty.UnsetValue;
      if (Error)
      {
        if (!Marked) Control.SetValue(ToolTipBeforeErrorProperty, Control.ToolTip);
        Control.Background = new SolidColorBrush(ErrorColor);
        Control.ToolTip = ErrorText;
        return;
      }
      if (OkColor.HasValue) Control.Background = new SolidColorBrush(OkColor.Value);
      else Control.ClearValue(Control.BackgroundProperty);
      if (Marked) Control.ToolTip = Control.GetValue(ToolTipBeforeErrorProperty);
      if (OkToolTip != null) Control.ToolTip = OkToolTip;
      Control.ClearValue(ToolTipBeforeErrorProperty);
    }

    /// <summary>
    /// Marks the cell of grid column Column in row Row as ShowControlInErrorStyle does. Rows the grid
    /// has not built (scrolled out or not yet shown) are left as they are.
    /// </summary>
    public static void ShowDGCellInErrorStyle(this DataGrid Grid, int Column, int Row, bool Error, Color ErrorColor, string ErrorText, Color OkColor)
    {
      if (Row < 0 || Column < 0 || Column >= Grid.Columns.Count) return;
      DataGridRow GridRow = Grid.ItemContainerGenerator.ContainerFromIndex(Row) as DataGridRow;
      if (GridRow == null) return;
      DependencyObject Element = Grid.Columns[Column].GetCellContent(GridRow);
      while (Element != null && !(Element is DataGridCell))
        Element = VisualTreeHelper.GetParent(Element);
      if (Element != null)
        ShowControlInErrorStyle((DataGridCell)Element, Error, ErrorColor, ErrorText, OkColor);
    }

    /// <summary>The window holding Element, or null.</summary>
    public static Window FindWindow(DependencyObject Element)
    {
      return Window.GetWindow(Element);
    }
  }
}
