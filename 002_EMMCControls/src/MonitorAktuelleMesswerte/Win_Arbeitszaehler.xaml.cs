/*
 * Shows a device's work counters in a window and lets a password-checked user reset them. The
 * constructor builds a status job for the device and hands it, with the settings, to the MD object
 * taken from the window resources. It also starts a one-second timer. While the window is visible,
 * each tick runs that job through SWC and has MD refresh itself. Closing stops the timer. The
 * reset command checks a password and offers a modal list of counter types. It sends the chosen
 * type through EMMC_ReadWrite and reports the result in a message box.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using EMMC_Controls;
using System.Windows.Threading;
using SWCOM;
using GARNENO_Passwort;

namespace EMMC_Controls.MonitorAktuelleMesswerte
{
    /// <summary>
    /// Interaction logic for Win_Arbeitszaehler.xaml
    /// </summary>
    public partial class Win_Arbeitszaehler : Window
    {
        /// <summary>
        /// Static, so every instance of this window shares the same command objects.
        /// </summary>
        public static RoutedCommand OK_Zurück = new RoutedCommand();
        public static RoutedCommand Reset_Arbeitszähler = new RoutedCommand();
        EMMC_SETTINGS Config;
        private SWCOM_Base SWC;
        private Gerät GR;
        private DispatcherTimer ReadTimer;
        private SysAuftrag_Data MA_Counter;
        private CounterMonitordata MD;

        private bool isReadOnly;
        public bool IsReadOnly 
        { 
            get
            {
                return isReadOnly;
            }
            set
            {
                // Besides storing the flag, the setter collapses the reset button when read-only.
                // The constructor sets the button from service mode without touching isReadOnly,
                // so the flag can read false while the button is hidden.
                isReadOnly = value;
                bResetArbeitszähler.Visibility = isReadOnly ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        public Win_Arbeitszaehler()
        {
            InitializeComponent();
        }

        /// <summary>
        /// GR must not be null, because its Name, BK.ID and ID are read here. FindResource throws
        /// if no resource keyed "MD" is found.
        /// </summary>
        public Win_Arbeitszaehler(EMMC_SETTINGS Config, Gerät GR, SWCOM_Base SWC)
            : this()
        {
            this.Config = Config;
            this.SWC = SWC;
            this.GR = GR;
            this.Title = string.Format(WinArbeitszaehler_Res.TitelWinArbeitszähler, GR.Name);
            // The status job is addressed by the device's BK ID, the device ID and 54001, with a
            // ten-second TimeSpan. MD reads the refreshed values from this same object.
            this.MA_Counter = new SysAuftrag_Data(new SysID(GR.BK.ID, GR.ID, 54001), AuftragsTyp.Status, new TimeSpan(0, 0, 10));
            this.MD = (CounterMonitordata)FindResource("MD");
            this.MD.Config = Config;
            this.MD.MA_Counter = MA_Counter;
            this.ReadTimer = new DispatcherTimer();
            this.ReadTimer.Interval = new TimeSpan(0, 0, 1);
            this.ReadTimer.Tick += new EventHandler(ReadTimer_Tick);
            this.ReadTimer.Start();
            // Initial button visibility follows the device's service mode. A later IsReadOnly
            // assignment overrides it.
            this.bResetArbeitszähler.Visibility = (this.GR.ServiceModeActive) ? Visibility.Visible : Visibility.Collapsed;
            // Fills the view at once instead of waiting one second for the first tick.
            this.MD.UpdateData();
        }

        private void ReadTimer_Tick(object sender, EventArgs e)
        {
            // While the window is hidden, a tick sends no request to the device.
            if(!this.IsVisible)
                return;
            float Fortschritt;
            bool Fertig;
            // The returned Fortschritt and Fertig are discarded; the refreshed counters reach the
            // view only through MA_Counter, which MD holds and reads in UpdateData.
            SWC.DoAuftrag(this.MA_Counter, out Fortschritt, out Fertig);
            this.MD.UpdateData();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // A running DispatcherTimer stays referenced by the dispatcher and keeps firing, so it
            // is stopped when the window closes.
            this.ReadTimer.Stop();
        }

        private void cbOK_Zurück_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            this.Close();
        }

        private void cbOK_Zurück_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void cbReset_Arbeitszähler_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // A failed or cancelled password check ends the command with nothing reset.
            if (!PasswordCheck.CheckPasswort(WinArbeitszaehler_Res.ResetCounter_PasswortTitle, string.Empty, this.SWC, this.GR, true, 70, 75))
                return;
            ListAuswahl ResetAuswahl = new ListAuswahl(WinArbeitszaehler_Res.HeaderZählerReset, WinArbeitszaehler_Res.LabelZählerReset, null, WinArbeitszaehler_Res.BtnTextZurücksetzen);
            List<ZählerResetEntry> data = new List<ZählerResetEntry>();
            // Entry Gesamt is the preselected default and, as the success branch shows, stands for
            // resetting all counters; Eingang1 to Blindarbeit reset single counters.
            ZählerResetEntry def = new ZählerResetEntry((byte)IPR_Response.Zählertyp.Gesamt);
            data.Add(def);
            data.Add(new ZählerResetEntry((byte)IPR_Response.Zählertyp.Eingang1));
            data.Add(new ZählerResetEntry((byte)IPR_Response.Zählertyp.Eingang2));
            data.Add(new ZählerResetEntry((byte)IPR_Response.Zählertyp.Eingang3));
            data.Add(new ZählerResetEntry((byte)IPR_Response.Zählertyp.Wirkarbeit_Summe));
            data.Add(new ZählerResetEntry((byte)IPR_Response.Zählertyp.Wirkarbeit_Rück));
            data.Add(new ZählerResetEntry((byte)IPR_Response.Zählertyp.Blindarbeit));
            object erg;
            // Cancelling the list, or returning no selection, ends the command without contacting
            // the device.
            if (!ResetAuswahl.ShowModal(data, def, out erg))
                return;
            if (erg == null)
                return;
            ZählerResetEntry sel = erg as ZählerResetEntry; 
            EMMC_ReadWrite grw = new EMMC_ReadWrite(this.GR, this.SWC, this.Config);
            AuftragsStatus status = grw.ResetArbeitszähler(sel.ResetValue);
            // On success, resetting Gesamt gets the all-counters message. Any other entry names
            // that counter through sel.ToString(). Otherwise the returned status value is shown in
            // an error box.
            if (status >= AuftragsStatus.OK_solange_vorrat || status >= AuftragsStatus.OK)
            {
                if (sel.ResetValue == (byte)IPR_Response.Zählertyp.Gesamt)
                {
                    MessageBox.Show(WinArbeitszaehler_Res.StatusTextResetAlleArbeitszählerOK, WinArbeitszaehler_Res.MsgHeader_Info, MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else
                {
                    MessageBox.Show(string.Format(WinArbeitszaehler_Res.StatusTextResetEinzelArbeitszählerOK, sel.ToString()), WinArbeitszaehler_Res.MsgHeader_Info, MessageBoxButton.OK, MessageBoxImage.Information);
                  
                }
            }
            else
            {
                MessageBox.Show(string.Format(WinArbeitszaehler_Res.StatusTextResetArbeitszählerFailed, status), WinArbeitszaehler_Res.MsgHeader_Error, MessageBoxButton.OK, MessageBoxImage.Error);

            }
        }

        private void cbReset_Arbeitszähler_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The command itself is always enabled; only the button's visibility limits access to
            // it.
            e.CanExecute = true;
        }

    }

}
