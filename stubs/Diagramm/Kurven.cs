// Stand-in for the curves of the Diagramm chart library: a curve keeps its points sorted by X (a
// repeated X replaces the point), a marker line marks one time with a text.
using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace Diagramm
{
  /// <summary>Default and Line join the points, Stair holds each value until the next point,
  /// StateCurve and StateCurve2 draw 0/1 values as steps at the curve's StateCurveOffset.</summary>
  public enum CurveStyle { Default, Line, Stair, StateCurve, StateCurve2 }

  public class CurvePoint
  {
    /// <summary>X in user coordinates (see XAxis).</summary>
    public double UX { get; set; }
    public double UY { get; set; }
    /// <summary>An invalid point is kept but breaks the drawn line.</summary>
    public bool Valid { get; set; }
    public object Tag { get; set; }

    public CurvePoint(double UX, double UY, bool Valid)
    {
      this.UX = UX;
      this.UY = UY;
      this.Valid = Valid;
    }

    public CurvePoint(DateTime Time, double UY, bool Valid, object Tag = null)
      : this(XAxis.ToUser(Time), UY, Valid)
    {
      this.Tag = Tag;
    }
  }

  public class Curve
  {
    public Curve(Diagram Diagram, YAxis YAxis, double Width, Color Color, CurveStyle Style, string Name)
    {
      this.YAxis = YAxis;
      this.Width = Width;
      this.Color = Color;
      this.Style = Style;
      this.Name = Name;
      Points = new SortedList<double, CurvePoint>();
      Visible = true;
      ShowInLegende = true;
      ShowInCursorWindow = true;
      DashStyle = DashStyles.Solid;
    }

    public SortedList<double, CurvePoint> Points { get; private set; }
    public YAxis YAxis { get; set; }
    public double Width { get; set; }
    public Color Color { get; set; }
    public CurveStyle Style { get; set; }
    public string Name { get; set; }
    public bool Filled { get; set; }
    public bool Visible { get; set; }
    public DashStyle DashStyle { get; set; }
    public bool ShowInLegende { get; set; }
    public bool ShowInCursorWindow { get; set; }
    /// <summary>Base line of a state curve on its Y axis.</summary>
    public double StateCurveOffset { get; set; }
    public object Tag { get; set; }

    public void AddPoint(CurvePoint Point)
    {
      Points[Point.UX] = Point;
    }

    /// <summary>Smallest and largest valid Y; both 0 without valid points.</summary>
    public void GetMinMax(out double Min, out double Max)
    {
      Min = double.MaxValue;
      Max = double.MinValue;
      foreach (CurvePoint P in Points.Values)
      {
        if (!P.Valid) continue;
        Min = Math.Min(Min, P.UY);
        Max = Math.Max(Max, P.UY);
      }
      if (Min > Max) Min = Max = 0;
    }
  }

  public class MarkerLine
  {
    public MarkerLine(Diagram Diagram, DateTime Time, string Text)
    {
      UX = XAxis.ToUser(Time);
      this.Text = Text;
    }

    public double UX { get; private set; }
    public string Text { get; private set; }
  }
}
