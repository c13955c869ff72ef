using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Diagramm;

namespace GM_Tools
{
    /// <summary>
    /// Writes the curves of a time diagram to a text file: the diagram header, a title line
    /// ("Zeit", then each curve's name and unit) and one tab-separated line per point time, with
    /// the curves' values; a curve without a valid point at that time leaves its column empty.
    /// </summary>
    public class Export
    {
        private readonly Diagram Diag;

        public Export(Diagram Diag)
        {
            this.Diag = Diag;
        }

        /// <summary>
        /// NurSichtbare leaves out the curves hidden in the diagram; Anhängen appends to an existing
        /// file instead of replacing it. Returns null when written, else the error.
        /// </summary>
        public Exception WriteTo(string FileName, bool NurSichtbare, bool Anhängen)
        {
            var kurven = Diag.Curves.Where(c => c.Visible || !NurSichtbare).Select(c =>
                (String.IsNullOrEmpty(c.YAxis.Unit) ? c.Name : c.Name + " [" + c.YAxis.Unit + "]",
                 c.Points.Values.Select(p => (p.UX, p.UY, p.Valid))));
            return ExportTabelle.Schreiben(FileName, Diag.Header, kurven, Anhängen);
        }
    }

    internal static class ExportTabelle
    {
        private static readonly DateTime Basis1980 = new DateTime(1980, 1, 1);

        /// <summary>Punkte: X in microseconds since 1980-01-01 (the diagram's time coordinate), Y, valid.</summary>
        internal static Exception Schreiben(string FileName, string Header,
            IEnumerable<(string Titel, IEnumerable<(double UX, double UY, bool Valid)> Punkte)> Kurven, bool Anhängen)
        {
            try
            {
                var spalten = Kurven.Select(k => (k.Titel, Werte: k.Punkte.Where(p => p.Valid)
                    .GroupBy(p => p.UX).ToDictionary(g => g.Key, g => g.Last().UY))).ToList();
                using (StreamWriter sw = new StreamWriter(FileName, Anhängen, Encoding.UTF8))
                {
                    if (!String.IsNullOrEmpty(Header)) sw.WriteLine(Header);
                    sw.WriteLine(String.Join("\t", new[] { "Zeit" }.Concat(spalten.Select(s => s.Titel))));
                    foreach (double x in spalten.SelectMany(s => s.Werte.Keys).Distinct().OrderBy(x => x))
                    {
                        double y;
                        string zeit = Basis1980.AddTicks((long)Math.Round(x) * 10).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                        sw.WriteLine(String.Join("\t", new[] { zeit }.Concat(spalten.Select(s =>
                            s.Werte.TryGetValue(x, out y) ? y.ToString(CultureInfo.CurrentCulture) : String.Empty))));
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                return ex;
            }
        }
    }
}
