/*
 * Tests the EMPQ settings model the way the config pages use it. The pages wrap stored settings
 * objects in editable "_Notifyable" copies, change those copies, and turn them back into the
 * stored classes through CopyObject, ToTIMEEVENT, CreateEVENT, CreateACTION and similar calls. The
 * wrappers read the shared static source list Quellen to build display names such as "U L1-N > 253
 * V". Other tests check ID allocation per type, duplicate detection by attributes, which objects
 * use a time event, and reading the SMS service file. That last test points the static data
 * directory at a temp folder and restores it in finally.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using EMPQ_Control;
using GARNENO_Settings;
using SWCOM;
using SWTOOLS;
using TalriTra;
using Xunit;

namespace Tests.EMPQ
{
    /// <summary>The settings model of the EMPQ config pages, as the pages copy, edit and store it.</summary>
    public class EmpqSettingsTests
    {
        /// <summary>
        /// Source 3007 carries the Text "U L1-N" and unit "V". Every expected display name below is
        /// built from these two values, so changing them breaks those assertions.
        /// </summary>
        static readonly List<MPSOURCE> Quellen = new List<MPSOURCE>
        {
            new MPSOURCE { ID = 0, Text = "keine Quelle", isAnalog = true },
            new MPSOURCE { ID = 3007, Text = "U L1-N", Einheit = "V", isAnalog = true, isMeter = true, isAlarm = true, Analog_Max = 500 },
        };

        /// <summary>
        /// Every limit event here watches source 3007, and only ID and Limit vary. Two results that
        /// differ only in ID therefore count as duplicates in the attribute search.
        /// </summary>
        static E_LIMITEXCEEDING Grenze(ushort ID, float Limit) { return new E_LIMITEXCEEDING { ID = ID, Source_ID = 3007, Limit = Limit }; }

        [Fact]
        public void ConfigAnalog_CopiesOfTheOutputs_GoBackIntoTheSettingsAndMarkThem()
        {
            // Basis and Config are the same object. The base-typed reference is kept so the test
            // can read Geändert through the base class after MarkChanged is called on the derived
            // one.
            GARNENO_SETTINGS_BASE Basis = new EMPQ_SETTINGS();
            EMPQ_SETTINGS Config = Basis as EMPQ_SETTINGS;
            ANALOGOUTPUT_Notifyable Kopie = new ANALOGOUTPUT_Notifyable();
            // Copies stored output 1 into an editable copy, as the page does, before the edits are
            // made on that copy.
            CopyableObject.CopyObject(Config.AnalogOutputs[1], ref Kopie);
            Kopie.Source_ID = 3007; Kopie.OutputType = AnalogOutputType.I4_20mA; Kopie.SourceValueForOutputMax = 400;
            ANALOGOUTPUT Neu = new ANALOGOUTPUT();
            // The edited copy goes back into a fresh ANALOGOUTPUT that replaces the array element,
            // rather than changing the stored object in place.
            CopyableObject.CopyObject(Kopie, ref Neu);
            Config.AnalogOutputs[1] = Neu;
            Config.MarkChanged();
            Assert.Equal(new object[] { (ushort)3007, AnalogOutputType.I4_20mA, 400f },
                         new object[] { Config.AnalogOutputs[1].Source_ID, Config.AnalogOutputs[1].OutputType, Config.AnalogOutputs[1].SourceValueForOutputMax });
            Assert.True(Basis.Geändert);
        }

        [Theory]
        [InlineData("de", "D1 0100 TAP01,Alle 0200 UCP01")]
        [InlineData("en", "Alle 0200 UCP01,UK 0300 UNDEFINED")]
        public void ConfigEmailSms_ReadsTheSmsServicesOfTheLanguage(string Sprache, string Erwartet)
        {
            // DataDir is static and shared. The old value is saved here and restored in finally so
            // later tests still see it.
            string Alt = swtools.DataDir;
            // The folder name ends with a separator because the file path is built by plain string
            // concatenation in the next lines.
            string Ordner = Path.Combine(Path.GetTempPath(), "empq_sms_" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(Ordner);
            // The file holds a header comment, one entry each for "de" and "en", a "*" entry for
            // every language with a lowercase protocol, and the malformed line "kaputt".
            File.WriteAllLines(Ordner + EMPQ_Tools.SMSServicesFile, new[] { "# Sprache;Name;Nummer;Protokoll", "de;D1;0100;TAP01", "*;Alle;0200;ucp01", "en;UK;0300;XYZ", "kaputt" });
            try
            {
                swtools.DataDir = Ordner;
                // For "de" the result is D1 and then the wildcard entry, with its protocol in
                // upper case as UCP01. For "en" it is the wildcard and then UK, whose unknown
                // protocol XYZ comes back as UNDEFINED. Both lists keep file order, and the
                // comment and malformed lines add nothing.
                List<SMSEntry> Liste = EMPQ_Tools.ReadSMSServices(new CultureInfo(Sprache));
                // Each entry's ToString supplies its name, so "Alle 0200 UCP01" means name,
                // service number and protocol.
                Assert.Equal(Erwartet, string.Join(",", Liste.Select(E => E + " " + E.ServiceNo + " " + E.SMSProtokol)));
            }
            finally
            {
                swtools.DataDir = Alt;
                Directory.Delete(Ordner, true);
            }
        }

        [Theory]
        [InlineData(TimeEventType.Interval, typeof(TIMEEVENT_INTERVAL))]
        [InlineData(TimeEventType.YearMonth, typeof(TIMEEVENT_YEARMONTH))]
        [InlineData(TimeEventType.Pulse, typeof(TIMEEVENT_PULSE))]
        public void ConfigEreignisquellen_TimeEventsGoBackAsTheClassOfTheirType(TimeEventType Typ, Type Klasse)
        {
            EMPQ_SETTINGS Config = new EMPQ_SETTINGS();
            // The page edits wrappers of each stored TIMEEVENT instead of the stored objects
            // themselves.
            ObservableCollection<TimeEvent> Liste = new ObservableCollection<TimeEvent>(Config.TimeEvents.Select(T => new TimeEvent(T)));
            TimeEvent Neu = new TimeEvent { Type = Typ, Interval = 3600, DayOfMonth = 15, S0_Input_ID = 2 };
            // The new event must get ID 2, because it is looked up under that ID after saving.
            Neu.GetNextID(Liste);
            Liste.Add(Neu);
            // Saving clears the stored list and refills it from the wrappers, so every event is
            // rebuilt as the class its Type selects.
            Config.TimeEvents.Clear();
            foreach (TimeEvent T in Liste) Config.TimeEvents.Add(T.ToTIMEEVENT());
            TIMEEVENT Gespeichert = TIMEEVENT.Find(2);
            Assert.IsType(Klasse, Gespeichert);
            TimeEvent Zurück = new TimeEvent(Gespeichert);
            // Only the fields of the chosen type survive the round trip; the rest come back as
            // defaults. For example, a Pulse event keeps S0_Input_ID 2 but reads back Interval 900
            // and DayOfMonth 1.
            Assert.Equal(new object[] { Typ, Typ == TimeEventType.Interval ? 3600u : 900u, Typ == TimeEventType.YearMonth ? (byte)15 : (byte)1, Typ == TimeEventType.Pulse ? (ushort)2 : (ushort)1 },
                         new object[] { Zurück.Type, Zurück.Interval, Zurück.DayOfMonth, Zurück.S0_Input_ID });
            Assert.False(string.IsNullOrEmpty(Zurück.ToString()));
        }

        [Fact]
        public void ConfigEreignisquellen_TimeEventInUseIsListedWithItsUsers()
        {
            EMPQ_SETTINGS Config = new EMPQ_SETTINGS();
            Config.TimeEvents.Add(new TIMEEVENT_INTERVAL { ID = 2 });
            Config.TimeEvents.Add(new TIMEEVENT_PULSE { ID = 3 });
            Config.EventSettings.Events.Add(new E_TIMEEVENT { ID = 1, TimeEvent_ID = 2 });
            Config.EventSettings.Actions.Add(new ACT_STARTMETERING { ID = 1, Name = "Messung", TimeEvent_ID = 2 });
            // The third constructor argument refers to time event 2, making this the third user
            // counted below, after the event and the metering action.
            Config.DataRecordingSettings.Add(new DATARECORDING(7, 3007, 2, MP_RecordType.Max, true));
            Assert.Equal(3, TIMEEVENT.IsUsedBy(2, Config).Count);
            // Nothing added here refers to ID 1, so its one user comes from the default settings.
            Assert.Single(TIMEEVENT.IsUsedBy(1, Config));
            Assert.Empty(TIMEEVENT.IsUsedBy(3, Config));
        }

        [Theory]
        [InlineData(EventType.E_LIMITEXCEEDING, 102)]
        [InlineData(EventType.E_POWERON, 2)]
        public void ConfigEreignisse_NewEventsGetTheLowestFreeIdOfTheirRange(EventType Typ, int Erwartet)
        {
            // Existing events are limit events 100 and 101 and power-on event 1.
            List<Event_Notifyable> Events = new[] { (EVENT)Grenze(100, 1), Grenze(101, 2), new E_POWERON { ID = 1 } }
                .Select(E => new Event_Notifyable(Quellen, null, E)).ToList();
            Event_Notifyable Neu = new Event_Notifyable(Quellen, null) { Type = Typ };
            // IDs are allocated per type range. Limit events start at 100, so the next free one is
            // 102. The only power-on ID is 1, so the next is 2.
            Assert.Equal(Erwartet, Neu.getNextID(Events));
            // getNextID both returns the new ID and stores it in the wrapper.
            Assert.Equal(Erwartet, Neu.ID);
        }

        [Fact]
        public void ConfigEreignisse_EventsActionsAndLinksGoBackAsTheClassesOfTheirType()
        {
            EMPQ_SETTINGS Config = new EMPQ_SETTINGS();
            Event_Notifyable Event = new Event_Notifyable(Quellen, Config, Grenze(105, 253));
            EVENT E = Event.CreateEVENT(Config);
            Assert.IsType<E_LIMITEXCEEDING>(E);
            Assert.Equal(new object[] { (ushort)105, (ushort)3007, 253f }, new object[] { E.ID, ((E_LIMITEXCEEDING)E).Source_ID, ((E_LIMITEXCEEDING)E).Limit });
            // The name is built from source text, ">", the limit and the source unit.
            Assert.Equal("U L1-N > 253 V", Event.Name);
            // A source ID missing from Quellen gives no name at all.
            Assert.Null(new Event_Notifyable(Quellen, Config, new E_LIMITEXCEEDING { Source_ID = 9999 }).Name);

            ACT_STARTMETERING Messung = new ACT_STARTMETERING { ID = 4, Name = "Messung", TimeEvent_ID = 1, MaxDuration = 86400 };
            Messung.MeteringMPs.Add(new METERINGMP { ID = 1, MP_Source_ID = 3007, RecordType = MP_RecordType.Max });
            Action_Notifyable Aktion = new Action_Notifyable(Quellen, Config, Messung);
            // A metering point is named by its source text plus the record type in parentheses.
            Assert.Equal("U L1-N (Maximum)", Aktion.MeteringMPs.Single().Name);
            ACT_STARTMETERING Zurück = Assert.IsType<ACT_STARTMETERING>(Aktion.CreateACTION());
            Assert.Equal(new object[] { "Messung", (uint)86400, (ushort)3007, MP_RecordType.Max },
                         new object[] { Zurück.Name, Zurück.MaxDuration, Zurück.MeteringMPs.Single().MP_Source_ID, Zurück.MeteringMPs.Single().RecordType });

            EventControlledAction_Notifyable Link = new EventControlledAction_Notifyable(new EVENTCONTROLLEDACTION { ID = 3, Event_ID = 105, Action1_ID = 4 });
            Assert.Equal((ushort)4, Link.Create_EVENTCONTROLLEDACTION().Action1_ID);
        }

        [Fact]
        public void ConfigEreignisse_DuplicatesAreFoundByAttributesNotByIdOrName()
        {
            List<Event_Notifyable> Events = new List<Event_Notifyable> { new Event_Notifyable(Quellen, null, Grenze(100, 253)) };
            // This search ignores the ID: a limit event with ID 0 and the same limit finds the
            // stored event with ID 100.
            Assert.Same(Events[0], new Event_Notifyable(Quellen, null, Grenze(0, 253)).FindEventWithSameAttributes(Events));
            Assert.Null(new Event_Notifyable(Quellen, null, Grenze(0, 207)).FindEventWithSameAttributes(Events));

            Func<string, string, ACTION> Mail = (Name, Adresse) => new ACT_EMAIL { Name = Name, Addr1 = Adresse };
            List<Action_Notifyable> Actions = new List<Action_Notifyable> { new Action_Notifyable(Quellen, null, Mail("A", "a@b.de")) { ID = 1 } };
            // The e-mail action matches although its Name differs, because only the address is
            // compared. A different address at the next line finds nothing.
            Assert.Same(Actions[0], new Action_Notifyable(Quellen, null, Mail("B", "a@b.de")).FindActionWithSameAttributes(Actions));
            Assert.Null(new Action_Notifyable(Quellen, null, Mail("A", "c@b.de")).FindActionWithSameAttributes(Actions));

            List<EventControlledAction_Notifyable> Links = new List<EventControlledAction_Notifyable> { new EventControlledAction_Notifyable { ID = 1, Event_ID = 100, Action1_ID = 1 } };
            EventControlledAction_Notifyable Neu = new EventControlledAction_Notifyable { Event_ID = 100, Action1_ID = 1 };
            // The ID is assigned before the search, so the new link carries a different ID from
            // Links[0] and still matches it.
            Neu.getNextID(Links);
            Assert.Same(Links[0], Neu.FindEventControlledActionWithSameAttributes(Links));
            // A different second action slot is enough to make the link distinct.
            Neu.Action2_ID = 1;
            Assert.Null(Neu.FindEventControlledActionWithSameAttributes(Links));
        }

        [Theory]
        [InlineData(new int[0], 1)]
        [InlineData(new[] { 5, 1 }, 6)]
        [InlineData(new[] { 65535 }, 0)]
        public void ConfigMessung_NextRecordingIdFollowsTheHighest(int[] IDs, int Erwartet)
        {
            IEnumerable<DATARECORDING_Notifyable> DRs = IDs.Select(ID => new DATARECORDING_Notifyable(Quellen, null, new DATARECORDING((ushort)ID, 3007, 1, MP_RecordType.Average, true)));
            // The next ID is the highest ID plus one, and 1 for an empty list. At 65535 the result
            // is 0 rather than 65536.
            Assert.Equal(Erwartet, DATARECORDING_Notifyable.getNextID_After_MaxID(DRs));
        }

        [Fact]
        public void ConfigMessung_RecordingsAndDiagramsAreEditedOnCopies()
        {
            EMPQ_SETTINGS Config = new EMPQ_SETTINGS();
            ObservableCollection<DATARECORDING_Notifyable> DRs = new ObservableCollection<DATARECORDING_Notifyable>
                { new DATARECORDING_Notifyable(Quellen, Config, new DATARECORDING(1, 3007, 1, MP_RecordType.Average, false)) };
            // Neu has ID 0 and the default record type, which its text shows as the average.
            DATARECORDING_Notifyable Neu = new DATARECORDING_Notifyable(new DATARECORDING_Notifyable(Quellen, Config, new DATARECORDING { Source_ID = 3007, TimeEvent_ID = 1 }));
            // Find compares source, time event and record type, not the ID, so Neu matches
            // recording 1.
            Assert.Same(DRs[0], DATARECORDING_Notifyable.Find(Neu, DRs));
            // The schedule text comes from default time event 1 in Config: its default interval of
            // 900 s appears as "alle 15 min".
            Assert.Equal("U L1-N (Mittelwert, alle 15 min ab 01.01.2000 00:00)", Neu.ToString());
            Neu.RecordType = MP_RecordType.Max;
            // With a different record type, no existing recording matches.
            Assert.Null(DATARECORDING_Notifyable.Find(Neu, DRs));

            MWS Diagramm = new MWS(3, "Spannung", "", 100, 86400, new List<ushort> { 1 });
            MWS_Notifyable Editor = new MWS_Notifyable(DRs, Diagramm);
            // The editor keeps its own list of recordings, so adding ID 2 leaves the stored
            // diagram unchanged.
            Editor.DataRecordings.Add(2);
            Assert.Equal(new ushort[] { 1 }, Diagramm.DataRecordings);
            MWS_Notifyable Kopie = new MWS_Notifyable(Editor);
            Kopie.getNextID(new[] { Editor });
            // The copy keeps the name and both recordings. It gets ID 1 although the only other
            // diagram has ID 3, so diagram IDs do not follow the highest ID the way recording IDs
            // do.
            Assert.Equal(new object[] { (ushort)1, "Spannung", 2 }, new object[] { Kopie.ID, Kopie.Name, Kopie.DataRecordings.Count });
        }
    }
}
