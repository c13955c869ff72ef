// Stand-in for the WPF Toolkit's DataGrid family (WPFToolkit, namespace Microsoft.Windows.Controls):
// each type hands on to its namesake in WPF's own System.Windows.Controls, which does the work. The
// grid makes rows of this assembly's DataGridRow; its cells stay WPF's own DataGridCell. The
// toolkit's DataGridColumn is not stood in for: its columns derive from WPF's columns, so no common
// base of this namespace can hold them (callers name System.Windows.Controls.DataGridColumn).
using System;
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/wpf/2008/toolkit", "Microsoft.Windows.Controls")]

namespace Microsoft.Windows.Controls
{
  /// <summary>Same members and order as System.Windows.Controls.DataGridSelectionUnit.</summary>
  public enum DataGridSelectionUnit
  {
    Cell,
    FullRow,
    CellOrRowHeader
  }

  public class DataGridBeginningEditEventArgs : System.Windows.Controls.DataGridBeginningEditEventArgs
  {
    public DataGridBeginningEditEventArgs(System.Windows.Controls.DataGridBeginningEditEventArgs e)
      : base(e.Column, e.Row, e.EditingEventArgs)
    {
      Cancel = e.Cancel;
    }
  }

  public class DataGrid : System.Windows.Controls.DataGrid
  {
    /// <summary>Raised before a cell enters edit mode; setting Cancel keeps it from editing.</summary>
    public new event EventHandler<DataGridBeginningEditEventArgs> BeginningEdit;

    public new DataGridSelectionUnit SelectionUnit
    {
      get { return (DataGridSelectionUnit)base.SelectionUnit; }
      set { base.SelectionUnit = (System.Windows.Controls.DataGridSelectionUnit)value; }
    }

    protected override void OnBeginningEdit(System.Windows.Controls.DataGridBeginningEditEventArgs e)
    {
      base.OnBeginningEdit(e);
      if (BeginningEdit == null) return;
      DataGridBeginningEditEventArgs Args = new DataGridBeginningEditEventArgs(e);
      BeginningEdit(this, Args);
      e.Cancel = Args.Cancel;
    }

    protected override DependencyObject GetContainerForItemOverride()
    {
      return new DataGridRow();
    }
  }

  public class DataGridRow : System.Windows.Controls.DataGridRow
  {
  }

  public class DataGridCell : System.Windows.Controls.DataGridCell
  {
  }

  public class DataGridTextColumn : System.Windows.Controls.DataGridTextColumn
  {
  }

  public class DataGridCheckBoxColumn : System.Windows.Controls.DataGridCheckBoxColumn
  {
  }

  public class DataGridComboBoxColumn : System.Windows.Controls.DataGridComboBoxColumn
  {
  }

  public class DataGridTemplateColumn : System.Windows.Controls.DataGridTemplateColumn
  {
  }
}
