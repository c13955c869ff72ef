using SWCOM;

namespace EMPQ_Control.Monitor
{
    /// <summary>
    /// A row of the Alarm_Monitor: a limit event and its state, taken from the read of data point
    /// 50110 that all rows share. The reply holds one bit per limit event, bit (ID - 100) counted
    /// from bit 0 of byte 0, set while the limit is exceeded. The layout is not in the sources; the
    /// simulated device of the SWCOM stand-in uses the same.
    /// </summary>
    public class StateGridEntry
    {
        public string Name { get; private set; }
        public EVENT Event { get; private set; }
        public IOStateEntry State { get; private set; }

        /// <summary>The shared read request, set by Alarm_Monitor.InitReadZustände.</summary>
        public SysAuftrag_Data SysAuftrag { get; set; }

        public StateGridEntry(string Name, IOState State, EVENT Event)
        {
            this.Name = Name;
            this.State = new IOStateEntry(State);
            this.Event = Event;
        }

        /// <summary>
        /// Active or inactive from the event's bit after a successful read, ERROR after a failed
        /// one, UNKNOWN when the reply holds no bit for the event; a read still running keeps the
        /// last state.
        /// </summary>
        public void SetStateFromSysAuftrag()
        {
            int Bit = Event.ID - 100;
            if (SysAuftrag.Status >= AuftragsStatus.OK)
            {
                if (Bit < 0 || Bit / 8 >= SysAuftrag.Data.Length) State = new IOStateEntry(IOState.UNKNOWN);
                else State = new IOStateEntry((SysAuftrag.rByte(Bit / 8) & (1 << (Bit % 8))) != 0 ? IOState.AKTIV : IOState.INAKTIV);
            }
            else if (SysAuftrag.Status < AuftragsStatus.Unbekannt)
                State = new IOStateEntry(IOState.ERROR);
        }
    }
}
