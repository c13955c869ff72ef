using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Tests.AlriRex
{
    /// <summary>
    /// Drives modal dialogs: a timer runs each step on the top open form once it is of the step's
    /// type (class name). Exceptions are kept and thrown after the dialog; after 20 s all forms close.
    /// </summary>
    public class Dialogtreiber : IDisposable
    {
        readonly Queue<KeyValuePair<string, Action<Form>>> Schritte = new Queue<KeyValuePair<string, Action<Form>>>();
        readonly Timer Takt = new Timer { Interval = 100 };
        readonly DateTime Start = DateTime.Now;
        Exception Fehler;

        public Dialogtreiber Dann(string Formtyp, Action<Form> Schritt)
        {
            Schritte.Enqueue(new KeyValuePair<string, Action<Form>>(Formtyp, Schritt));
            return this;
        }

        public Dialogtreiber()
        {
            Takt.Tick += (s, e) =>
            {
                Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
                if (top == null) return;
                if (Fehler != null || DateTime.Now - Start > TimeSpan.FromSeconds(20))
                {
                    top.DialogResult = DialogResult.Cancel;
                    return;
                }
                if (Schritte.Count == 0 || top.GetType().Name != Schritte.Peek().Key) return;
                // run after the tick, so a dialog the step opens is driven by the next ticks
                Action<Form> schritt = Schritte.Dequeue().Value;
                top.BeginInvoke((Action)(() =>
                {
                    try { schritt(top); }
                    catch (Exception ex) { Fehler = ex; }
                }));
            };
            Takt.Start();
        }

        public static T Ctl<T>(Form f, string Name) where T : Control { return (T)f.Controls.Find(Name, true)[0]; }

        public static void Klick(Form f, string Name) { Ctl<Button>(f, Name).PerformClick(); }

        public void Dispose()
        {
            Takt.Dispose();
            if (Fehler != null) throw new Exception("Schritt fehlgeschlagen", Fehler);
            if (Schritte.Count > 0) throw new Exception(Schritte.Count + " Schritte nicht ausgeführt, nächster: " + Schritte.Peek().Key);
        }
    }
}
