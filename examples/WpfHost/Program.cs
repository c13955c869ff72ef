// Example host: a stand-in for the device program that shows the config pages and monitors of
// EMMC_Controls (002) and EMPQ_Control (003). It does the host's part only: settings objects, the SWCOM
// connection (simulated devices from the file SWCOM_GERAETE names), the devices, and a panel whose one
// placeholder child each page takes with ShowControl and gives back with HideControl.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using EMMC_Controls;
using EMMC_Controls.Monitor_Historie;
using EMPQ_Control;
using EMPQ_Control.Monitor;
using FRAKO_Settings;
using GARNENO_Settings;
using Microsoft.Win32;
using SWCOM;
using SWTOOLS;
using F = FRAKO_Interfaces;
using G = GARNENO_Interfaces;

namespace WpfHost
{
    static class Program
    {
        static Grid Fläche;
        static ListBox Liste;

        [STAThread]
        static void Main()
        {
            Application App = new Application();
            SWCOM_Base SWC = new SWCOM_Base();
            EMMC_SETTINGS EMMC = new EMMC_SETTINGS();
            // Settings of the sample EMMC: target power of profile 1 from its minimum (54004) to 200,
            // switching channels 1 and 2 (54010, MWS 301/302) on outputs 1 and 2, outputs 3-5 free for the
            // traffic light (54011), alarm 1 on U L1-N (54013); the host's own bus-coupler list for WinBKEdit.
            foreach (PROFILE P in EMMC.Profiles) P.TargetDemandMax = 200;
            EMMC.Profiles[0].TargetDemandMin = 50;
            for (ushort i = 1; i <= 5; i++) EMMC.OutputChannels.Add(new OUTPUTCHANNEL { ID = i, Name = "Ausgang " + i });
            for (ushort i = 1; i <= 2; i++) EMMC.SwitchingChannels.Add(new SWITCHINGCHANNEL { ID = i, Name = "Schaltkanal " + i, State = SwitchingChannelState.Reg, OutputChannel_ID = i });
            EMMC.AlarmSettings.Alarms.Add(new ALARM { ID = 1, Active = true, Source_ID = 3007, TriggerWhen = AlarmTriggerWhen.Greater, Limit = 250, Einheit = "V" });
            List<BUSCOUPLER> BKs = new List<BUSCOUPLER>();
            EMPQ_SETTINGS EMPQ = new EMPQ_SETTINGS();
            // Bus coupler 1 of the sample file: device 1 the EMMC (type 1), device 2 the EMPQ (type 2); the
            // firmware is the one the pages' newest options need.
            Gerät_PNET GR_EMMC = GerätLaden(SWC, 1, 1, 1, 333), GR_EMPQ = GerätLaden(SWC, 1, 2, 2, 172);
            List<MPSOURCE> MP_EMMC, MP_EMPQ;
            SWC.GetMPSources(GR_EMMC.TypNr, swtools.LangTwoLetter, out MP_EMMC);
            SWC.GetMPSources(GR_EMPQ.TypNr, swtools.LangTwoLetter, out MP_EMPQ);

            Fläche = new Grid();
            Fläche.Children.Add(new StackPanel { Children = { new TextBlock { Text = "Seite links wählen.", Margin = new Thickness(10) } } });
            Liste = new ListBox { Width = 300 };
            DockPanel.SetDock(Liste, Dock.Left);
            UserControl Ansicht = new UserControl { Content = new DockPanel { Children = { Liste, Fläche } } };
            Window Fenster = new Window { Title = "WpfHost: EMMC_Controls, EMPQ_Control", Width = 1200, Height = 800, Content = Ansicht };

            Dictionary<string, Action> Seiten = new Dictionary<string, Action>
            {
                ["002 ConfigAlarms"] = () => Zeige(new EMMC_Controls.ConfigAlarms(GR_EMMC, SWC, MP_EMMC), EMMC),
                ["002 ConfigAnalog"] = () => Zeige(new EMMC_Controls.ConfigAnalog(GR_EMMC, SWC, MP_EMMC), EMMC),
                ["002 ConfigAuslastungsSignalisierung"] = () => Zeige(new ConfigAuslastungsSignalisierung(GR_EMMC), EMMC),
                ["002 ConfigEmailSms"] = () => Zeige(new EMMC_Controls.ConfigEmailSms(GR_EMMC), EMMC),
                ["002 Monitor_AktuelleMesswerte"] = () => Zeige(new Monitor_AktuelleMesswerte(EMMC, GR_EMMC, SWC), EMMC),
                ["002 Monitor_Schaltkanalhistorie"] = () => Zeige(new Monitor_Schaltkanalhistorie(EMMC, GR_EMMC, SWC), EMMC),
                ["002 Monitor_TrendAnzeige"] = () => Zeige(new EMMC_Controls.Monitor_TrendAnzeige.Monitor_TrendAnzeige(EMMC, GR_EMMC, SWC), EMMC),
                ["002 WinBKEdit (Buskoppler hinzufügen oder umbenennen)"] = () =>
                {
                    // As the device program's bus-coupler page: "neu" adds a bus coupler, a chosen one is renamed in place.
                    object Wahl;
                    if (!new ListAuswahl("Buskoppler", "Buskoppler:", null).ShowModal(new List<object>(BKs) { "neu" }, "neu", out Wahl)) return;
                    BUSCOUPLER BC = Wahl as BUSCOUPLER;
                    if (new WinBKEdit { Owner = Fenster }.ShowModal("Buskoppler", ref BC, BKs, EMMC.RS485_Settings) && !BKs.Contains(BC)) BKs.Add(BC);
                },
                ["003 ConfigAnalog"] = () => Zeige(new EMPQ_Control.ConfigAnalog(GR_EMPQ, SWC, MP_EMPQ), EMPQ),
                ["003 ConfigEmailSms"] = () => Zeige(new EMPQ_Control.ConfigEmailSms(GR_EMPQ), EMPQ),
                ["003 ConfigEreignisquellen"] = () => Zeige(new ConfigEreignisquellen(GR_EMPQ), EMPQ),
                ["003 ConfigEreignisse"] = () => Zeige(new ConfigEreignisse(GR_EMPQ, SWC, MP_EMPQ), EMPQ),
                ["003 ConfigMessung"] = () => Zeige(new ConfigMessung(GR_EMPQ, SWC), EMPQ),
                ["003 Alarm_Monitor"] = () => Zeige(new Alarm_Monitor(EMPQ, GR_EMPQ, SWC, MP_EMPQ), EMPQ),
                ["003 AktuelleMesswerte_Monitor"] = () => Zeige(new AktuelleMesswerte_Monitor(EMPQ, GR_EMPQ, SWC), EMPQ),
                ["003 Messung_Monitor (METERING-Datei)"] = () =>
                {
                    OpenFileDialog Dlg = new OpenFileDialog();
                    if (Dlg.ShowDialog(Fenster) != true) return;
                    MeasuringHandler_METERING ME = new MeasuringHandler_METERING();
                    Exception Ex = ME.GetCurveData(File.ReadAllBytes(Dlg.FileName));
                    if (Ex != null) MessageBox.Show(Ex.Message);
                    else Zeige(new Messung_Monitor(ME, MP_EMPQ, EMPQ));
                },
                ["003 Alarm_Monitor im eigenen Fenster (WinAnzeige)"] = () =>
                {
                    // GR_Main is internal to 003; the host reaches it by its XAML name.
                    EMPQ_Control.WinAnzeige Win = new EMPQ_Control.WinAnzeige(Ansicht, "Alarm_Monitor", 800, 600) { Owner = Fenster };
                    new Alarm_Monitor(EMPQ, GR_EMPQ, SWC, MP_EMPQ).ShowControl((Panel)Win.FindName("GR_Main"), EMPQ);
                    Win.Show();
                },
                ["003 ArbeitszählerReset_Window"] = () => new ArbeitszählerReset_Window(GR_EMPQ, SWC) { Owner = Fenster }.ShowDialog(),
            };
            foreach (MWSType T in Enum.GetValues(typeof(MWSType)))
                Seiten["002 Monitor_Historie " + T] = () => Zeige(new Monitor_Historie(EMMC, GR_EMMC, SWC, T), EMMC);
            foreach (ViewingSource VS in Enum.GetValues(typeof(ViewingSource)))
                Seiten["002 Monitor_ZustandsAnzeige " + VS] = () => Zeige(new Monitor_ZustandsAnzeige(EMMC, GR_EMMC, SWC, VS), EMMC);

            Liste.ItemsSource = Seiten.Keys;
            Liste.SelectionChanged += (s, e) =>
            {
                if (Liste.SelectedItem == null) return;
                Seiten[(string)Liste.SelectedItem]();
                if (Liste.IsEnabled) Liste.SelectedIndex = -1;
            };
            App.Run(Fenster);
        }

        /// <summary>A device of the simulated set; its name is data point 90.</summary>
        static Gerät_PNET GerätLaden(SWCOM_Base SWC, byte BK, byte ID, uint TypNr, ushort Version)
        {
            SysAuftrag_String Name = new SysAuftrag_String(new SysID(BK, ID, 90), AuftragsTyp.Lesen, TimeSpan.FromSeconds(5));
            float Fortschritt;
            bool Fertig;
            SWC.DoAuftrag(Name, out Fortschritt, out Fertig);
            return new Gerät_PNET { BK = new Buskoppler { ID = BK }, ID = ID, Name = Name.Value, TypNr = TypNr, Version = Version };
        }

        // A page stands in the panel until it hides itself; till then the list stays locked.
        static void Zurück(object sender)
        {
            Liste.IsEnabled = true;
            Liste.SelectedIndex = -1;
        }

        static void Zeige(G.IPartialConfigControl Seite, GARNENO_SETTINGS_BASE Config)
        {
            Seite.UserControlClosed += Zurück;
            Liste.IsEnabled = false;
            Seite.ShowControl(Fläche, true, Config);
        }

        static void Zeige(F.IPartialConfigControl Seite, FRAKO_SETTINGS_BASE Config)
        {
            Seite.UserControlClosed += Zurück;
            Liste.IsEnabled = false;
            Seite.ShowControl(Fläche, true, Config);
        }

        static void Zeige(G.IMonitorControl_WithConfig Monitor, GARNENO_SETTINGS_BASE Config)
        {
            Monitor.UserControlClosed += Zurück;
            Liste.IsEnabled = false;
            Monitor.ShowControl(Fläche, Config);
        }

        static void Zeige(F.IMonitorControl_WithConfig Monitor, FRAKO_SETTINGS_BASE Config)
        {
            Monitor.UserControlClosed += Zurück;
            Liste.IsEnabled = false;
            Monitor.ShowControl(Fläche, Config);
        }

        static void Zeige(F.IMonitorControl Monitor)
        {
            Monitor.UserControlClosed += Zurück;
            Liste.IsEnabled = false;
            Monitor.ShowControl(Fläche);
        }
    }
}
