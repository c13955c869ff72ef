// Stand-in for the Diagram control of the Diagramm chart library (assembly Diagramm): a plain WPF
// element that keeps the axes, curves and marker lines it is given and draws them plainly: header,
// legend, Y axes with ticks on both sides, time labels, lines, stairs, state curves, filled areas,
// marker lines and a cursor line with the values under it. A left click in the plot sets the cursor
// line, a right click removes it. No menu and no zooming: MenuVisible, AllowZooming,
// MenuItem_MinMaxAnzeigen_Visible and AutoDate are only kept.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Diagramm
{
  public delegate void RedrawEventHandler(DrawingContext DC);
  public delegate void CursorLineMoveEventHandler(object Sender, double UX, List<CurvePoint> CPs);
  public delegate void CursorLineRemovedEventHandler(object Sender);
  public delegate void ShowCursorValue(CurvePoint CP, ref string sWertName, ref string sZeit, ref string sWert);

  public class Diagram : FrameworkElement
  {
    private static readonly Color[] CurveColors = { Colors.Blue, Colors.Red, Colors.Green, Colors.Orange,
      Colors.Magenta, Colors.Brown, Colors.DarkCyan, Colors.Olive };
    private readonly List<MarkerLine> markerLines = new List<MarkerLine>();
    private int nextColor;
    private double? cursorUX;
    private bool cursorModeActive;
    /// <summary>Plot area of the last drawing, for the mouse.</summary>
    private Rect plot = Rect.Empty;

    public Diagram()
    {
      XAxis = new XAxis();
      YAxisList = new List<YAxis>();
      Curves = new List<Curve>();
      Header = string.Empty;
      HeaderTextSize = 12;
      MenuVisible = AllowZooming = TimeAtCursorVisible = LegendeVisible = MenuItem_MinMaxAnzeigen_Visible = true;
      MaxCurvePoints = 10000;
      AddYAxis(0, 100, Colors.Black, YAxisPos.Left, YAxisType.Normal, string.Empty);
    }

    public XAxis XAxis { get; private set; }
    public List<YAxis> YAxisList { get; private set; }
    /// <summary>The axis new curves and ranges refer to; AddYAxis sets it when it is not in YAxisList.</summary>
    public YAxis AktYAxis { get; set; }
    public List<Curve> Curves { get; private set; }
    public string Header { get; set; }
    public double HeaderTextSize { get; set; }
    public bool MenuVisible { get; set; }
    public bool AllowZooming { get; set; }
    public bool TimeAtCursorVisible { get; set; }
    public bool LegendeVisible { get; set; }
    public bool MenuItem_MinMaxAnzeigen_Visible { get; set; }
    public bool AutoDate { get; set; }
    /// <summary>Most points drawn per curve; longer curves are thinned evenly.</summary>
    public int MaxCurvePoints { get; set; }

    /// <summary>Set by a click into the plot; switching it off removes the cursor line.</summary>
    public bool CursorModeActive
    {
      get { return cursorModeActive; }
      set
      {
        cursorModeActive = value;
        if (value || !cursorUX.HasValue) return;
        HideCursorLine();
        if (OnCursorLineRemoved != null) OnCursorLineRemoved(this);
      }
    }

    /// <summary>Raised at the end of each drawing, so callers can draw on top.</summary>
    public event RedrawEventHandler OnRedraw;
    public event CursorLineMoveEventHandler OnCursorLineMoved;
    public event CursorLineRemovedEventHandler OnCursorLineRemoved;
    /// <summary>Lets callers change the texts shown for a point under the cursor line.</summary>
    public event ShowCursorValue OnShowCursorValue;

    public YAxis AddYAxis(double Min, double Max, Color Color, YAxisPos Position, YAxisType AxisType, string Unit)
    {
      YAxis Y = new YAxis(Min, Max, Color, Position, AxisType, Unit);
      YAxisList.Add(Y);
      if (!YAxisList.Contains(AktYAxis)) AktYAxis = Y;
      return Y;
    }

    public void AddCurve(Curve Curve) { Curves.Add(Curve); }
    public void RemoveCurve(Curve Curve) { Curves.Remove(Curve); }
    public List<Curve> GetCurvesOfYAxis(YAxis YAxis) { return Curves.FindAll(C => C.YAxis == YAxis); }
    public Color GetNextCurveColor() { return CurveColors[nextColor++ % CurveColors.Length]; }
    public void AddMarkerLine(MarkerLine Line) { markerLines.Add(Line); }
    public void RemoveMarkerLine(MarkerLine Line) { markerLines.Remove(Line); }
    public void Redraw() { InvalidateVisual(); }
    public void Refresh() { InvalidateVisual(); }
    public void HideCursorLine() { cursorUX = null; InvalidateVisual(); }
    public void ShowCursorLineAtUserCord(double UX) { cursorUX = UX; InvalidateVisual(); }

    protected override Size MeasureOverride(Size Available)
    {
      return new Size(double.IsInfinity(Available.Width) ? 400 : Available.Width,
                      double.IsInfinity(Available.Height) ? 250 : Available.Height);
    }

    protected override void OnRender(DrawingContext DC)
    {
      double Left = 10, Right = 10;
      foreach (YAxis Y in YAxisList)
      {
        if (Y.Position == YAxisPos.Left) Left += Y.Distance;
        else Right += Y.Distance;
      }
      double Top = HeaderTextSize * 2 + 6;
      plot = new Rect(Left, Top, Math.Max(1, ActualWidth - Left - Right), Math.Max(1, ActualHeight - Top - 24));
      DC.DrawRectangle(Brushes.White, null, new Rect(RenderSize));
      DC.DrawRectangle(null, new Pen(Brushes.Gray, 1), plot);
      DrawText(DC, Header, HeaderTextSize, Brushes.Black, ActualWidth / 2, 2, 0.5);
      DrawXLabels(DC);
      double LeftX = plot.Left, RightX = plot.Right;
      foreach (YAxis Y in YAxisList)
      {
        bool AtLeft = Y.Position == YAxisPos.Left;
        DrawYAxis(DC, Y, AtLeft ? LeftX : RightX, AtLeft);
        if (AtLeft) LeftX -= Y.Distance;
        else RightX += Y.Distance;
      }
      DC.PushClip(new RectangleGeometry(plot));
      foreach (Curve C in Curves)
        if (C.Visible && C.YAxis != null) DrawCurve(DC, C);
      Pen MarkerPen = new Pen(Brushes.DarkRed, 1);
      foreach (MarkerLine M in markerLines)
      {
        double X = ToPixelX(M.UX);
        DC.DrawLine(MarkerPen, new Point(X, plot.Top), new Point(X, plot.Bottom));
        DrawText(DC, M.Text, 10, Brushes.DarkRed, X + 2, plot.Top + 2, 0);
      }
      if (cursorUX.HasValue) DrawCursor(DC, cursorUX.Value);
      DC.Pop();
      if (LegendeVisible) DrawLegend(DC);
      if (OnRedraw != null) OnRedraw(DC);
    }

    protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
    {
      base.OnMouseLeftButtonDown(e);
      Point Pos = e.GetPosition(this);
      if (!plot.Contains(Pos)) return;
      double UX = XAxis.Min + (Pos.X - plot.Left) / plot.Width * XSpan();
      cursorModeActive = true;
      ShowCursorLineAtUserCord(UX);
      if (OnCursorLineMoved == null) return;
      List<CurvePoint> Points = new List<CurvePoint>();
      foreach (Curve C in Curves)
      {
        CurvePoint P = NearestPoint(C, UX);
        if (P != null) Points.Add(P);
      }
      OnCursorLineMoved(this, UX, Points);
    }

    protected override void OnMouseRightButtonDown(MouseButtonEventArgs e)
    {
      base.OnMouseRightButtonDown(e);
      if (!cursorUX.HasValue) return;
      HideCursorLine();
      if (OnCursorLineRemoved != null) OnCursorLineRemoved(this);
    }

    private double XSpan()
    {
      double Span = XAxis.Max - XAxis.Min;
      return Span > 0 ? Span : 1;
    }

    private double ToPixelX(double UX)
    {
      return plot.Left + (UX - XAxis.Min) / XSpan() * plot.Width;
    }

    /// <summary>Value range of an axis as drawn: AutorangeMode.Max lifts the top to its curves' largest value.</summary>
    private void GetYRange(YAxis Y, out double Lo, out double Hi)
    {
      Lo = Y.Min;
      Hi = Y.Max;
      if (Y.AutoSize == AutorangeMode.Max)
      {
        foreach (Curve C in GetCurvesOfYAxis(Y))
        {
          double CMin, CMax;
          C.GetMinMax(out CMin, out CMax);
          Hi = Math.Max(Hi, CMax);
        }
      }
      if (!(Hi > Lo)) Hi = Lo + 1;
    }

    private double ToPixelY(double V, double Lo, double Hi)
    {
      return plot.Bottom - (V - Lo) / (Hi - Lo) * plot.Height;
    }

    private void DrawXLabels(DrawingContext DC)
    {
      string Format;
      switch (XAxis.AxisType)
      {
        case XAxisType.Hour: Format = "t"; break;
        case XAxisType.Day: Format = "d"; break;
        case XAxisType.Month: Format = "y"; break;
        default: Format = "g"; break;
      }
      for (int i = 0; i <= 4; i++)
      {
        double UX = XAxis.Min + i * XSpan() / 4;
        string Text = XAxis.AxisType == XAxisType.Samples ? UX.ToString("G6") : XAxis.ToTime(UX).ToString(Format);
        DrawText(DC, Text, 10, Brushes.Black, plot.Left + i * plot.Width / 4, plot.Bottom + 4, i == 0 ? 0 : i == 4 ? 1 : 0.5);
      }
    }

    private void DrawYAxis(DrawingContext DC, YAxis Y, double X, bool AtLeft)
    {
      Brush AxisBrush = new SolidColorBrush(Y.Color);
      Pen AxisPen = new Pen(AxisBrush, 1);
      DC.DrawLine(AxisPen, new Point(X, plot.Top), new Point(X, plot.Bottom));
      DrawText(DC, Y.Unit, 10, AxisBrush, X, plot.Top - 14, AtLeft ? 1 : 0);
      double Lo, Hi;
      GetYRange(Y, out Lo, out Hi);
      int Intervals = Y.AutoSetMajorTickCount ? (int)Math.Max(1, plot.Height / 50) : Math.Max(1, Y.MajorTickCount - 1);
      double Step = NiceStep((Hi - Lo) / Intervals);
      // Axes of named states carry one tick per whole number, where the state curves lie.
      if (Y.AxisType == YAxisType.TickText || Y.AxisType == YAxisType.Discrete) Step = Math.Max(1, Math.Round(Step));
      double Dir = AtLeft ? -1 : 1;
      int Count = 0;
      for (double V = Math.Ceiling(Lo / Step) * Step; V <= Hi + Step * 1e-9 && Count < 200; V += Step, Count++)
      {
        double PY = ToPixelY(V, Lo, Hi);
        DC.DrawLine(AxisPen, new Point(X, PY), new Point(X + Dir * (Y.MinorTickLength + 2), PY));
        string[] Text = Y.GetTickText(Math.Abs(V) < Step * 1e-9 ? 0 : V);
        DrawText(DC, Text[0], 10, AxisBrush, X + Dir * 6, PY - 7, AtLeft ? 1 : 0);
        if (Text.Length > 1) DrawText(DC, Text[1], 10, AxisBrush, X + Dir * 6, PY + 5, AtLeft ? 1 : 0);
      }
    }

    /// <summary>1, 2 or 5 times a power of ten, at least Raw.</summary>
    private static double NiceStep(double Raw)
    {
      if (!(Raw > 0) || double.IsInfinity(Raw)) return 1;
      double Power = Math.Pow(10, Math.Floor(Math.Log10(Raw)));
      double F = Raw / Power;
      return (F <= 1 ? 1 : F <= 2 ? 2 : F <= 5 ? 5 : 10) * Power;
    }

    private void DrawCurve(DrawingContext DC, Curve C)
    {
      double Lo, Hi;
      GetYRange(C.YAxis, out Lo, out Hi);
      IList<CurvePoint> Points = C.Points.Values;
      int Stride = MaxCurvePoints > 0 ? Math.Max(1, (Points.Count + MaxCurvePoints - 1) / MaxCurvePoints) : 1;
      bool State = C.Style == CurveStyle.StateCurve || C.Style == CurveStyle.StateCurve2;
      bool Stair = State || C.Style == CurveStyle.Stair;
      bool Fill = C.Filled && !State;
      double Base = ToPixelY(Math.Max(Lo, Math.Min(0, Hi)), Lo, Hi);
      StreamGeometry Geometry = new StreamGeometry();
      using (StreamGeometryContext Ctx = Geometry.Open())
      {
        bool Open = false;
        Point Last = new Point();
        for (int i = 0; i < Points.Count; i += Stride)
        {
          CurvePoint P = Points[i];
          if (!P.Valid)
          {
            if (Open && Fill) Ctx.LineTo(new Point(Last.X, Base), false, false);
            Open = false;
            continue;
          }
          double V = State ? C.StateCurveOffset + (P.UY >= 0.5 ? 0.6 : 0) : P.UY;
          Point Px = new Point(ToPixelX(P.UX), ToPixelY(V, Lo, Hi));
          if (!Open)
          {
            Ctx.BeginFigure(Fill ? new Point(Px.X, Base) : Px, Fill, false);
            if (Fill) Ctx.LineTo(Px, true, false);
            Open = true;
          }
          else
          {
            if (Stair) Ctx.LineTo(new Point(Px.X, Last.Y), true, false);
            Ctx.LineTo(Px, true, false);
          }
          Last = Px;
        }
        if (Open && Fill) Ctx.LineTo(new Point(Last.X, Base), false, false);
      }
      Pen CurvePen = new Pen(new SolidColorBrush(C.Color), C.Width) { DashStyle = C.DashStyle };
      DC.DrawGeometry(Fill ? new SolidColorBrush(Color.FromArgb(0x40, C.Color.R, C.Color.G, C.Color.B)) : null, CurvePen, Geometry);
    }

    private void DrawCursor(DrawingContext DC, double UX)
    {
      double X = ToPixelX(UX);
      DC.DrawLine(new Pen(Brushes.Black, 1), new Point(X, plot.Top), new Point(X, plot.Bottom));
      double Y = plot.Top + 2;
      if (TimeAtCursorVisible)
      {
        DrawText(DC, XAxis.ToTime(UX).ToString("G"), 10, Brushes.Black, X + 4, Y, 0);
        Y += 14;
      }
      foreach (Curve C in Curves)
      {
        CurvePoint P = C.ShowInCursorWindow && C.Visible ? NearestPoint(C, UX) : null;
        if (P == null) continue;
        string Name = C.Name, Time = XAxis.ToTime(P.UX).ToString("G"), Value = P.UY.ToString("G6") + " " + C.YAxis.Unit;
        if (OnShowCursorValue != null) OnShowCursorValue(P, ref Name, ref Time, ref Value);
        DrawText(DC, Name + ": " + Value, 10, new SolidColorBrush(C.Color), X + 4, Y, 0);
        Y += 14;
      }
    }

    private void DrawLegend(DrawingContext DC)
    {
      double Y = plot.Top + 4;
      foreach (Curve C in Curves)
      {
        if (!C.ShowInLegende || !C.Visible) continue;
        DC.DrawLine(new Pen(new SolidColorBrush(C.Color), 2), new Point(plot.Right - 140, Y + 7), new Point(plot.Right - 124, Y + 7));
        DrawText(DC, C.Name, 10, Brushes.Black, plot.Right - 120, Y, 0);
        Y += 14;
      }
    }

    private static CurvePoint NearestPoint(Curve C, double UX)
    {
      CurvePoint Best = null;
      foreach (CurvePoint P in C.Points.Values)
        if (P.Valid && (Best == null || Math.Abs(P.UX - UX) < Math.Abs(Best.UX - UX))) Best = P;
      return Best;
    }

    /// <summary>Draws Text with its top at Y; AlignX 0 puts its left end at X, 0.5 its middle, 1 its right end.</summary>
    private void DrawText(DrawingContext DC, string Text, double Size, Brush Brush, double X, double Y, double AlignX)
    {
      if (string.IsNullOrEmpty(Text)) return;
      FormattedText Formatted = new FormattedText(Text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
        new Typeface("Arial"), Size, Brush, VisualTreeHelper.GetDpi(this).PixelsPerDip);
      DC.DrawText(Formatted, new Point(X - Formatted.Width * AlignX, Y));
    }
  }
}
