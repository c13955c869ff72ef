// Stand-in for the axes of the Diagramm chart library: the X axis holds the shown time range, a Y
// axis its value range, unit and tick settings. X values are user coordinates: a time is counted in
// microseconds since 1980-01-01 0:00 (no time-zone shift), a sample axis takes the numbers as given.
using System;
using System.ComponentModel;
using System.Windows.Media;

namespace Diagramm
{
  public delegate void TimeRangeChangedEventHandler(object Sender, DateTime Tmin, DateTime Tmax);
  /// <summary>TickText holds at least two lines; a handler may replace or change them.</summary>
  public delegate void YTickTextDrawingEventhandler(YAxis YA, double TickPos, ref string[] TickText);

  public enum XAxisType { Time, ExactUTCTime, Auto, Samples, Hour, Day, Month }
  public enum YAxisType { Normal, TickText, Discrete, DoubleValue, Ind_Cap, MinMax, Cosinus }
  public enum YAxisPos { Left, Right }
  /// <summary>Manual keeps Min..Max; Max widens the top to the largest value of the axis' curves.</summary>
  public enum AutorangeMode { Manual, Max }

  public class XAxis
  {
    private static readonly long Ticks1980 = new DateTime(1980, 1, 1).Ticks;
    private DateTime tmin = DateTime.Today;
    private DateTime tmax = DateTime.Today.AddDays(1);

    public XAxisType AxisType { get; set; }
    public DateTime Tmin { get { return tmin; } }
    public DateTime Tmax { get { return tmax; } }
    /// <summary>Left end in user coordinates.</summary>
    public double Min { get { return ToUser(tmin); } }
    /// <summary>Right end in user coordinates.</summary>
    public double Max { get { return ToUser(tmax); } }

    public event TimeRangeChangedEventHandler OnTimeRangeChanged;

    /// <summary>Shows Tmin..Tmax and tells the subscribers, who load the data for it.</summary>
    public void SetXRangeTime(DateTime Tmin, DateTime Tmax)
    {
      tmin = Tmin;
      tmax = Tmax;
      if (OnTimeRangeChanged != null) OnTimeRangeChanged(this, Tmin, Tmax);
    }

    internal static double ToUser(DateTime T)
    {
      return (T.Ticks - Ticks1980) / 10.0;
    }

    internal static DateTime ToTime(double UX)
    {
      return new DateTime(Ticks1980 + (long)(UX * 10));
    }
  }

  public class YAxis : INotifyPropertyChanged
  {
    private double min, max;
    private AutorangeMode autoSize = AutorangeMode.Max;
    private string unit;

    public YAxis(double Min, double Max, Color Color, YAxisPos Position, YAxisType AxisType, string Unit)
    {
      min = Min;
      max = Max;
      this.Color = Color;
      this.Position = Position;
      this.AxisType = AxisType;
      unit = Unit;
      Distance = 50;
      AutoSetMajorTickCount = true;
      MinorTickLength = 3;
      MajorTickCount = 5;
    }

    public event PropertyChangedEventHandler PropertyChanged;
    public event YTickTextDrawingEventhandler OnTickTextDraw;

    public double Min { get { return min; } set { min = value; Changed("Min"); } }
    public double Max { get { return max; } set { max = value; Changed("Max"); } }
    public AutorangeMode AutoSize { get { return autoSize; } set { autoSize = value; Changed("AutoSize"); } }
    public string Unit { get { return unit; } set { unit = value; Changed("Unit"); } }
    public Color Color { get; set; }
    public YAxisPos Position { get; set; }
    public YAxisType AxisType { get; set; }
    /// <summary>Width in pixels the axis takes beside the plot.</summary>
    public double Distance { get; set; }
    /// <summary>When false, about MajorTickCount ticks are drawn; else about one per 50 pixels.</summary>
    public bool AutoSetMajorTickCount { get; set; }
    public double MinorTickLength { get; set; }
    public int MajorTickCount { get; set; }

    public void SetYRange(double Min, double Max)
    {
      this.Min = Min;
      this.Max = Max;
    }

    /// <summary>The label of the tick at TickPos, after the OnTickTextDraw handlers had their say.</summary>
    internal string[] GetTickText(double TickPos)
    {
      string[] TickText = new string[] { TickPos.ToString("G4"), string.Empty };
      if (OnTickTextDraw != null) OnTickTextDraw(this, TickPos, ref TickText);
      return TickText;
    }

    private void Changed(string Name)
    {
      if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(Name));
    }
  }
}
