/*
 * Checks the rules of the EMMC settings model, each test on small settings of its own: default
 * alarms and the fault contact path, and which parts use an output or a load control channel.
 * Further tests check that each notifyable twin can hold every writable value of its part, how an
 * alarm finds its source and path, and how bus couplers are typed, numbered and cloned. The last
 * test reads the SMS service list per culture from a file beside the assembly. Only the static
 * Quellen list is shared between tests.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using EMMC_Controls;
using SWCOM;
using TalriTra;
using Xunit;
using ValueType = SWCOM.ValueType;

namespace Tests.EMMC
{
    /// <summary>The rules of the EMMC settings model that the config pages (002) rest on.</summary>
    public class EmmcSettingsTests
    {
        /// <summary>
        /// The text "Q" plus the ID is what an alarm later shows as its name.
        /// </summary>
        private static MPSOURCE Quelle(ushort ID, bool isAlarm, ValueType Typ)
        {
            return new MPSOURCE { ID = ID, Text = "Q" + ID, isAlarm = isAlarm, Type = Typ };
        }

        /// <summary>
        /// Alarms are expected only for 5 and 8: 6 is not an alarm, 7 is a float value, and 0 gets
        /// none although it is a binary alarm.
        /// </summary>
        private static readonly List<MPSOURCE> Quellen = new List<MPSOURCE>
        {
            Quelle(0, true, ValueType.Binary), Quelle(5, true, ValueType.Binary), Quelle(6, false, ValueType.Binary),
            Quelle(7, true, ValueType.FloatValue), Quelle(8, true, ValueType.Binary)
        };

        // ConfigAlarms, "Standardalarme hinzufügen": the fault contact target once, then one alarm per binary alarm source.
        [Fact]
        public void StandardAlarme_GehenAnDenStörmeldekontakt()
        {
            var AS = new EMMC_SETTINGS().AlarmSettings;
            // Because a path with ID 4 already exists, the fault contact path takes the next ID,
            // 5.
            AS.Alarmpaths.Add(new ALARMPATH { ID = 4, OutputChannel_ID = 301, MsgType = AlarmPathMsgType.EMAIL });
            EMMC_SETTINGS.Add_AP_Störmeldekontakt(AS);
            // The second call adds nothing: exactly one path without a message type remains, aimed
            // at ID_Störmeldekontakt.
            EMMC_SETTINGS.Add_AP_Störmeldekontakt(AS);
            ALARMPATH AP = Assert.Single(AS.Alarmpaths, P => P.MsgType == AlarmPathMsgType.None);
            Assert.Equal(EMMC_SETTINGS.ID_Störmeldekontakt, AP.OutputChannel_ID);
            Assert.Equal(5, AP.ID);

            EMMC_SETTINGS.CreateDefaultAlarms(Quellen, AS);
            // The repeated call adds no duplicates, so there are two alarms, with IDs 1 and 2.
            EMMC_SETTINGS.CreateDefaultAlarms(Quellen, AS);
            Assert.Equal(new ushort[] { 5, 8 }, AS.Alarms.Select(A => A.Source_ID));
            Assert.Equal(new ushort[] { 1, 2 }, AS.Alarms.Select(A => A.ID));
            Assert.All(AS.Alarms, A =>
            {
                Assert.Equal(AP.ID, A.AlarmPath_ID);
                Assert.True(A.Active);
                Assert.Equal(AlarmTriggerWhen.Greater, A.TriggerWhen);
                // Each default alarm fires when its binary source exceeds 0.5 and goes to the
                // fault contact path.
                Assert.Equal(0.5f, A.Limit);
            });
        }

        [Fact]
        public void StandardAlarme_OhneStörmeldekontakt_KeineAlarmierung()
        {
            var AS = new ALARM_SETTINGS();
            EMMC_SETTINGS.CreateDefaultAlarms(Quellen, AS);
            // Without a fault contact path, the default alarms carry path ID 0.
            Assert.All(AS.Alarms, A => Assert.Equal(0, A.AlarmPath_ID));
        }

        // ConfigAlarms and ConfigAuslastungsSignalisierung offer only the outputs nothing else switches.
        [Fact]
        public void Ausgang_KenntSeineVerwender()
        {
            var Config = new EMMC_SETTINGS();
            for (ushort i = 1; i <= 3; i++)
                Config.OutputChannels.Add(new OUTPUTCHANNEL { ID = i, Name = "A" + i });
            Config.SwitchingChannels.Add(new SWITCHINGCHANNEL { ID = 1, OutputChannel_ID = 1 });
            Config.LoadStateSignalingSettings.ChannelYellow_ID = 2;
            Config.AlarmSettings.Alarmpaths.Add(new ALARMPATH { ID = 1, OutputChannel_ID = 3 });
            // Single throws unless exactly one output has the ID, so new settings must already
            // hold outputs 0 and ID_Störmeldekontakt besides the three added here.
            Func<ushort, OUTPUTCHANNEL> Ausgang = ID => Config.OutputChannels.Single(O => O.ID == ID);

            Assert.IsType<SWITCHINGCHANNEL>(Assert.Single(Ausgang(1).IsUsedBy()));
            Assert.Same(Config.LoadStateSignalingSettings, Assert.Single(Ausgang(2).IsUsedBy()));
            Assert.IsType<ALARMPATH>(Assert.Single(Ausgang(3).IsUsedBy()));
            // With false as its second argument, IsUsedByEx reports no user for output 3, although
            // IsUsedBy finds the alarm path.
            Assert.Empty(Ausgang(3).IsUsedByEx(Config, false));
            Assert.Empty(Ausgang(0).IsUsedBy());
            Assert.Empty(Ausgang(EMMC_SETTINGS.ID_Störmeldekontakt).IsUsedBy());
        }

        // ConfigAnalog locks the source of an output whose load control channel a switching channel drives.
        [Fact]
        public void Lastregelkanal_KenntSeineSchaltkanäle()
        {
            var Config = new EMMC_SETTINGS();
            Config.SwitchingChannels.Add(new SWITCHINGCHANNEL { ID = 4, AnalogLoadControlChannel_ID = 2 });
            Assert.Empty(Config.AnalogLoadControlChannels[0].IsUsedBy());
            // Index 1 of the new settings' list is the channel with ID 2, which the switching
            // channel refers to; index 0 has no user.
            Assert.Single(Config.AnalogLoadControlChannels[1].IsUsedBy());
        }

        // The pages edit the twins and copy them back on OK: a value the twin lacks would be lost.
        [Theory]
        [InlineData(typeof(ALARMPATH), typeof(ALARMPATH_Notifyable))]
        [InlineData(typeof(ALARM), typeof(ALARM_Notifyable))]
        [InlineData(typeof(ANALOGOUTPUT), typeof(ANALOGOUTPUT_Notifyable))]
        [InlineData(typeof(ANALOGLOADCONTROLCHANNEL), typeof(ANALOGLOADCONTROLCHANNEL_Notifyable))]
        public void Zwilling_TrägtJedenWert(Type Teil, Type Zwilling)
        {
            // Only the part's writable properties are walked. Each needs a writable twin property
            // of the same name and exact type, and the message names the failing one. Extra twin
            // properties go unchecked.
            foreach (PropertyInfo P in Teil.GetProperties().Where(P => P.CanWrite))
            {
                PropertyInfo Z = Zwilling.GetProperty(P.Name);
                Assert.True(Z != null && Z.CanWrite && Z.PropertyType == P.PropertyType, Teil.Name + "." + P.Name);
            }
        }

        // ConfigAlarms: an alarm shows its source and its target from the page's lists; a deleted target is gone.
        [Fact]
        public void Alarm_FindetQuelleUndZiel()
        {
            var Ziele = new ObservableCollection<ALARMPATH_Notifyable>();
            var Ziel = new ALARMPATH_Notifyable(Ziele, null) { ID = 3 };
            Ziele.Add(Ziel);
            var Alarme = new ObservableCollection<ALARM_Notifyable>();
            var AL = new ALARM_Notifyable(Alarme, Ziele, Quellen);
            // CopyObject fills the twin from a plain alarm with ID 4, source 5 and path 3.
            new ALARM { ID = 4, Source_ID = 5, AlarmPath_ID = 3 }.CopyObject(ref AL);
            Alarme.Add(AL);

            // Path 3 resolves to the very instance held in Ziele, and source 5 gives the name Q5.
            Assert.Same(Ziel, AL.Alarm_Path);
            Assert.Equal("Q5", AL.Name);
            Ziele.Remove(Ziel);
            // After the path is removed from the list, the lookup returns null, so it follows the
            // live collection.
            Assert.Null(AL.Alarm_Path);
            var Neu = new ALARM_Notifyable(Alarme, Ziele, Quellen);
            Neu.getNextID(Alarme);
            // The next ID is one above the highest in the alarm list: 4 gives 5.
            Assert.Equal(5, Neu.ID);
        }

        // WinBKEdit: the type of a coupler, the next free ID, a single FRAKOBUS coupler, edits on a clone.
        [Theory]
        [InlineData(typeof(BUSCOUPLER_EMLINTERN), BusCouplerType.BC_INTERN)]
        [InlineData(typeof(BUSCOUPLER_EMLEWB), BusCouplerType.BC_EWB)]
        [InlineData(typeof(BUSCOUPLER_EMLPNET), BusCouplerType.BC_PNET)]
        [InlineData(typeof(BUSCOUPLER_EMG), BusCouplerType.BC_EMG)]
        [InlineData(typeof(BUSCOUPLER_EIBNK1), BusCouplerType.BC_EIBNK1)]
        [InlineData(typeof(BUSCOUPLER_MODBUSTCP), BusCouplerType.BC_MODBUS)]
        public void Buskoppler_Typ(Type Typ, BusCouplerType Erwartet)
        {
            // Each coupler is built with its parameterless constructor, so only its class decides
            // the type.
            Assert.Equal(Erwartet, EMMC_Tools.GetBusCouplerType((BUSCOUPLER)Activator.CreateInstance(Typ)));
        }

        [Fact]
        public void Buskoppler_NächsteIdFrakobusUndKlon()
        {
            var EMG = new BUSCOUPLER_EMG { ID = 2, IPAddr = "192.0.2.1" };
            var BCs = new List<BUSCOUPLER> { EMG, new BUSCOUPLER_EMLPNET { ID = 5 } };
            // IDs 2 and 5 give 6, one above the highest, not the free 1.
            Assert.Equal(6, EMLSETTINGS_LISTMEMBER.GetNextID(BCs));
            Assert.Same(BCs[1], EMMC_SETTINGS.Get_BUSCOUPLER_EMLPNET(BCs));
            // Without an EMLPNET coupler, the lookup returns null.
            Assert.Null(EMMC_SETTINGS.Get_BUSCOUPLER_EMLPNET(new List<BUSCOUPLER> { EMG }));
            var Klon = (BUSCOUPLER_EMG)EMG.Clone();
            Klon.IPAddr = "192.0.2.2";
            // Editing the clone leaves the original's address unchanged.
            Assert.Equal("192.0.2.1", EMG.IPAddr);
        }

        // ConfigEmailSms: the SMS services of the UI language come from the list shipped beside the assembly.
        [Theory]
        [InlineData("de-DE", 4)]
        [InlineData("fr-FR", 0)]
        public void SmsDienste_DerSprache(string Kultur, int Anzahl)
        {
            List<SMSEntry> Dienste = EMMC_Tools.ReadSMSServices(new CultureInfo(Kultur));
            Assert.Equal(Anzahl, Dienste.Count);
            // Every entry must carry a service number; for fr-FR there are no entries to check.
            Assert.All(Dienste, D => Assert.NotEmpty(D.ServiceNo));
        }
    }
}
