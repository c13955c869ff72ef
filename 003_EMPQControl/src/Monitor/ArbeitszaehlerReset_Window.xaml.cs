/*
 * Dialog that resets the device's working counters and hour meters the user ticks in checkboxes.
 * The reset handler builds an EMPQ_ReadWrite from the device and communication fields, which only
 * the two-argument constructor sets; the parameterless one leaves them null. The reset command is
 * enabled only while at least one box is ticked. It then sends one Reset per ticked box in a fixed
 * order, stops at the first failure and reports the outcome in a message box.
 */
using SWCOM;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace EMPQ_Control.Monitor
{
    /// <summary>
    /// Interaktionslogik für ArbeitszählerReset_Window.xaml
    /// </summary>
    public partial class ArbeitszählerReset_Window : Window
    {
        //Befehle
        public static RoutedCommand OK_Zurück = new RoutedCommand();
        public static RoutedCommand Reset_Arbeitszähler = new RoutedCommand();

        //Fürs Senden
        private Gerät_PNET GR;
        /// <summary>
        /// Both fields are handed to EMPQ_ReadWrite on each reset click.
        /// </summary>
        private SWCOM_Base SWC;

        public ArbeitszählerReset_Window()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the default constructor so the XAML components exist before the send context
        /// is stored.
        /// </summary>
        public ArbeitszählerReset_Window(Gerät_PNET GR, SWCOM_Base SWC)
            : this()
        {
            this.GR = GR;
            this.SWC = SWC;
        }

        #region Commands
        private void cbOK_Zurück_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Closes the dialog without sending anything to the device.
            this.Close();
        }

        private void cbOK_Zurück_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Setzt die gewählten Arbeitszähler und Betriebsstundenzähler zurück
        /// </summary>
        private void cbReset_Arbeitszähler_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The wait cursor stays on for the whole sequence of reset calls and is restored in
            // the finally block even if one of them throws.
            this.Cursor = Cursors.Wait;
            // Starting at NichtGestartet lets the first ticked box pass the guard, and each call's
            // result replaces the status. A result ordered below NichtGestartet counts as failure,
            // so every later guard is false and no further reset is sent. Example: with AZ1 and
            // BZ2 ticked and the AZ1 reset failing, BZ2 is skipped and the error message shows
            // AZ1's status.
            AuftragsStatus status = AuftragsStatus.NichtGestartet;

            try
            {

                // One reader-writer serves all resets of this click, and its third argument is
                // passed as null.
                EMPQ_ReadWrite empqRW = new EMPQ_ReadWrite(this.GR, this.SWC, null);

                //Arbeitszähler
                if (status >= AuftragsStatus.NichtGestartet && cbResetAZ1.IsChecked == true)
                    status = empqRW.Reset(ResetType.Workingcounter, 1);

                // Working counter 3 has no checkbox in this sequence, so this window does not
                // reset it.
                if (status >= AuftragsStatus.NichtGestartet && cbResetAZ2.IsChecked == true)
                    status = empqRW.Reset(ResetType.Workingcounter, 2);

                if (status >= AuftragsStatus.NichtGestartet && cbResetAZ4.IsChecked == true)
                    status = empqRW.Reset(ResetType.Workingcounter, 4);

                if (status >= AuftragsStatus.NichtGestartet && cbResetAZ5.IsChecked == true)
                    status = empqRW.Reset(ResetType.Workingcounter, 5);

                if (status >= AuftragsStatus.NichtGestartet && cbResetAZ6.IsChecked == true)
                    status = empqRW.Reset(ResetType.Workingcounter, 6);

                if (status >= AuftragsStatus.NichtGestartet && cbResetAZ7.IsChecked == true)
                    status = empqRW.Reset(ResetType.Workingcounter, 7);

                if (status >= AuftragsStatus.NichtGestartet && cbResetAZ8.IsChecked == true)
                    status = empqRW.Reset(ResetType.Workingcounter, 8);

                if (status >= AuftragsStatus.NichtGestartet && cbResetAZ9.IsChecked == true)
                    status = empqRW.Reset(ResetType.Workingcounter, 9);

                //Betriebsstundenzähler
                if (status >= AuftragsStatus.NichtGestartet && cbResetBZ1.IsChecked == true)
                    status = empqRW.Reset(ResetType.Hourmeter, 1);

                if (status >= AuftragsStatus.NichtGestartet && cbResetBZ2.IsChecked == true)
                    status = empqRW.Reset(ResetType.Hourmeter, 2);

                if (status >= AuftragsStatus.NichtGestartet && cbResetBZ3.IsChecked == true)
                    status = empqRW.Reset(ResetType.Hourmeter, 3);

                if (status >= AuftragsStatus.NichtGestartet && cbResetBZ4.IsChecked == true)
                    status = empqRW.Reset(ResetType.Hourmeter, 4);

                if (status >= AuftragsStatus.NichtGestartet && cbResetBZ5.IsChecked == true)
                    status = empqRW.Reset(ResetType.Hourmeter, 5);
            }
            finally
            {
                this.Cursor = Cursors.Arrow;
            }

            // The success message appears only if no reset failed; otherwise the failing status is
            // formatted into the error text. An exception from a reset restores the cursor and
            // leaves the handler without showing either message.
            if (status >= AuftragsStatus.NichtGestartet)
                MessageBox.Show(ArbeitszählerReset_Window_Res.Msg_OK, ArbeitszählerReset_Window_Res.MsgHeader_OK, MessageBoxButton.OK, MessageBoxImage.Information);
            else
                MessageBox.Show(string.Format(ArbeitszählerReset_Window_Res.Msg_Fehler, status), ArbeitszählerReset_Window_Res.MsgHeader_FEHLER, MessageBoxButton.OK, MessageBoxImage.Hand);
        }

        private void cbReset_Arbeitszähler_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // WPF re-evaluates this, so the reset button stays disabled until at least one of the
            // thirteen checkboxes is ticked. IsChecked is a nullable bool, and comparing it with
            // true treats null as unticked.
            e.CanExecute = cbResetAZ1.IsChecked == true || cbResetAZ2.IsChecked == true || cbResetAZ4.IsChecked == true ||
                cbResetAZ5.IsChecked == true || cbResetAZ6.IsChecked == true || cbResetAZ7.IsChecked == true || cbResetAZ8.IsChecked == true ||
                cbResetAZ9.IsChecked == true || cbResetBZ1.IsChecked == true || cbResetBZ2.IsChecked == true || cbResetBZ3.IsChecked == true ||
                cbResetBZ4.IsChecked == true || cbResetBZ5.IsChecked == true;
        }
        #endregion

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
