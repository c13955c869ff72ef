/*
 * One entry of the month list: a month and year that give a window from the first of that month to
 * the first of the next, or a placeholder when the month or year is out of range.
 */
using TELTATEC_WPF_Tools;
using SWTOOLS;

namespace DiagrammController
{
  public class MonatEntry
  {
    int monat;
    public int Monat
    {
      get { return monat; }
      set { monat = value; }
    }
    int jahr;
    public int Jahr
    {
      get { return jahr; }
      set { jahr = value; }
    }

    public System.DateTime Von
    {
      get
      {
        // An invalid entry, such as the placeholder (0, 0), gives MinValue here and MaxValue in
        // Bis.
        if ((Jahr > 0) && Monat > 0 && Monat <= 12)
          return new System.DateTime(jahr, monat, 1);
        else
          return System.DateTime.MinValue;
      }
    }

    public System.DateTime Bis
    {
      get
      {
        // AddMonths rolls over the year: month 12 of year J gives January 1 of J+1.
        if ((Jahr > 0) && Monat > 0 && Monat <= 12)
          return new System.DateTime(jahr, monat, 1).AddMonths(1);
        else
          return System.DateTime.MaxValue;
      }
    }
    public MonatEntry(int Monat, int Jahr)
    {
      this.Monat = Monat;
      this.Jahr = Jahr;
    }

    public override string ToString()
    {
      // Entries with a year show the year and then the month name from swtools.GetMonth. The
      // placeholder shows a resource text.
      if (Jahr > 0)
        return string.Format("{0}, {1}", jahr, swtools.GetMonth(monat));
      else
        return Diagrammcontroller_Res.KeinMonatAusgewählt;
    }

  }
}
