// Stand-in for the connection class of the FRAKOCOM device-communication library. It opens no port:
// an opened connection reaches the simulated device set (SimGeraete) loaded at Open, the EMIS device
// whose IP address the open string names, and the PNET devices by bus address.
using System;
using System.Collections.Generic;

namespace FRAKOCOM
{
    public class Verbindung
    {
        SimGeraete Geräte;
        string IPAdr;
        bool Verbunden;
        readonly Queue<Auftrag_PNET> Warteschlange = new Queue<Auftrag_PNET>();

        /// <summary>Status code (eStatus) of the last job or open, 0 after success.</summary>
        public int LastError;
        public string LastErrorMsg = String.Empty;

        /// <summary>The simulated devices always sit on a bus, behind the connection's coupler.</summary>
        public bool AktConnectionIsDirectConnectionToDevice { get { return false; } }

        public bool Open(string OpenParam)
        {
            FRAKOConnectionType ct;
            ComParam cp;
            string fehler;
            Close();
            if (!ConnectionTools.GetConnectionParamsFromOpenParamStr(OpenParam, out ct, out cp))
                return Fehler(eStatus.eE_NotValid, "Ungültige Verbindungsparameter: " + OpenParam);
            Geräte = SimGeraete.Laden(out fehler);
            if (Geräte == null)
                return Fehler(eStatus.eE_NoConnection, fehler);
            IPAdr = cp.IPAdr;
            if (!String.IsNullOrEmpty(IPAdr) && !Geräte.Vorhanden(IPAdr))
                return Fehler(eStatus.eE_NoConnection, "Keine Antwort von " + IPAdr);
            Verbunden = true;
            return Fehler(eStatus.ok, String.Empty);
        }

        public bool WaitForConnection() { return Verbunden; }

        public void Close()
        {
            Verbunden = false;
            Warteschlange.Clear();
        }

        bool Fehler(eStatus Status, string Text)
        {
            LastError = (int)Status;
            LastErrorMsg = Text;
            return Status == eStatus.ok;
        }

        eStatus Ende(Auftrag A, eStatus Status, string Text)
        {
            A.Status = Status;
            Fehler(Status, Text);
            return Status;
        }

        /// <summary>Runs the job now and returns its status.</summary>
        public eStatus DoAuftrag(Auftrag_PNET A)
        {
            if (!Verbunden) return Ende(A, eStatus.eE_PortNotOpen, "Verbindung ist nicht offen.");
            string adr = A.BusAdr.ToString();
            if (!Geräte.Vorhanden(adr)) return Ende(A, eStatus.eE_Timeout, "Keine Antwort von Busadresse " + adr);
            if (A.RW == eRW.Write) Geräte.Schreiben(adr, A.SwNo, A.Offset, A.Daten);
            else Geräte.Lesen(adr, A.SwNo, A.Offset, A.Daten);
            return Ende(A, eStatus.ok, String.Empty);
        }

        /// <summary>Sends the job to the EMIS device of the connection; its answer lands in Daten.</summary>
        public eStatus DoAuftrag(Auftrag_EMIS A)
        {
            if (!Verbunden) return Ende(A, eStatus.eE_PortNotOpen, "Verbindung ist nicht offen.");
            if (String.IsNullOrEmpty(IPAdr)) return Ende(A, eStatus.eE_NotValid, "Die Verbindung führt zu keinem EMIS-Gerät.");
            A.Daten = Geräte.Register(IPAdr, A.Auftragsnummer);
            if (A.Daten.Length == 0)
                return Ende(A, eStatus.eE_NotValid, String.Format("Auftrag 0x{0:X4} wird von {1} nicht beantwortet.", A.Auftragsnummer, IPAdr));
            return Ende(A, eStatus.ok, String.Empty);
        }

        /// <summary>Queues the job; it stays not finished until DoAufträge runs the queue.</summary>
        public void AddAuftrag(Auftrag_PNET A)
        {
            A.Status = eStatus.eB_NotYet;
            Warteschlange.Enqueue(A);
        }

        /// <summary>Runs all queued jobs in order.</summary>
        public void DoAufträge()
        {
            while (Warteschlange.Count > 0) DoAuftrag(Warteschlange.Dequeue());
        }
    }
}
