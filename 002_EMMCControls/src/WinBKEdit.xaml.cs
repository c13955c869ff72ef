/*
 * A modal WPF dialog that creates a new bus coupler or edits the name of an existing one.
 * ShowModal prepares a working object, fills the type combo box and calls SetConfigTabsAndBinding.
 * That method selects the config tab for BC_Type and binds the text boxes to the working object.
 * CheckInput validates the visible fields for the current type, updates the status bar through
 * SetStatus and gates the CloseWithOK command. On OK the working object is handed back to the
 * caller; on cancel the caller's reference is left as it was.
 */
#define NEW_PAKETDATA_STRUCTURE

//Begonnen am 10.07.2013

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using TELTATEC_WPF_Tools;
using TalriTra;
using System.Xml.Serialization;
using System.Windows.Controls.Primitives;
using System.Net.NetworkInformation;
using GARNENO_Settings;
using GARNENO_Interfaces;
using GM_Tools;
using FRAKOCOM;


namespace EMMC_Controls
{
    public partial class WinBKEdit : Window
    {
        /// <summary>
        /// Its CanExecute handler returns CheckInput, so OK is available only while every field for
        /// the current type validates.
        /// </summary>
        public static RoutedCommand CloseWithOK = new RoutedCommand();

        /// <summary>
        /// Working object the dialog edits: the Clone() result for an existing coupler, or a fresh
        /// instance for a new one. The caller's object is written only on OK.
        /// </summary>
        private BUSCOUPLER bc;
        /// <summary>
        /// Existing couplers, used to detect an already present PNET coupler and to compute the
        /// next ID for a new one.
        /// </summary>
        List<BUSCOUPLER> BCs;
        RS485_BASE RS485_Settings;
        /// <summary>
        /// Decides whether a type change swaps bc for a new instance and whether an ID is assigned.
        /// </summary>
        bool isNewBuscoupler;
        /// <summary>
        /// Bound to the combo box by name in ShowModal; it selects the tab, bindings and validation
        /// branch.
        /// </summary>
        public BusCouplerType BC_Type { get; set; }
        DispatcherTimer StatusTimer = new DispatcherTimer();
        /// <summary>
        /// Priority of the status currently shown. SetStatus ignores lower levels, and CheckInput
        /// always uses 0, so a higher-level message stays until the timer clears it.
        /// </summary>
        int AktLevel;
        /// <summary>
        /// OldMode and OldMsg remember the last displayed status, so DoEvents runs only when it
        /// changes.
        /// </summary>
        AnzeigeMode OldMode;
        string OldMsg;

        public WinBKEdit()
        {
            InitializeComponent();

            StatusTimer.Tick += StatusTimer_Tick;
            // A status message with a level above 0 is reset three seconds after it was last set.
            StatusTimer.Interval = new TimeSpan(0, 0, 3);
        }

        //-------------------------------------------------------------------

        void StatusTimer_Tick(object sender, EventArgs e)
        {
            // The timer acts as a one-shot; SetStatus restarts it for each new message above level
            // 0.
            StatusTimer.Stop();
            if (AktLevel > 0)
            {
                //Bei Wertänderung wieder zurücksetzen
                StatusText.Background = Brushes.LightGray;
                sbStatus.Background = StatusText.Background;
                StatusText.Text = string.Empty;
                AktLevel = 0;
                // After the reset, CheckInput runs again so the current validation state
                // reappears.
                CheckInput();
            }
        }

        //-------------------------------------------------------------------

        private void cbCloseWithOK_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            DialogResult = true;
        }

        //-------------------------------------------------------------------

        private void cbCloseWithOK_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckInput();
        }

        //-------------------------------------------------------------------

        bool No_cbBuskopplertyp_SelectionChange = true;
        /// <summary>
        /// The flag stays true while ShowModal sets up the binding. Selection changes caused by
        /// that setup therefore do not rebuild the bindings before ShowModal calls
        /// SetConfigTabsAndBinding itself.
        /// </summary>
        private void cbBuskopplertyp_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
            if (No_cbBuskopplertyp_SelectionChange) return;

            SetConfigTabsAndBinding();
        }

        //-------------------------------------------------------------------

        bool BCTypExists(Type BCTyp)
        {
            // Compares exact runtime types, so a derived class does not match; an empty list
            // yields false.
            foreach (var bc in BCs)
				if (bc.GetType() == BCTyp)
                    return true;

            return false;
        }
        
        //-------------------------------------------------------------------

        void FillCbBuscouplerType(bool isNewBC)
        {
            // For an existing coupler only its own type is listed, so the type cannot be changed.
            cbBuscouplerType.Items.Clear();

            if (!isNewBC)
            {
                cbBuscouplerType.Items.Add(new BusCouplerTypeInfoEntry(EMMC_Tools.GetBusCouplerType(bc)));
                return;
            }

            //PNET nur hinzufügen, wenn es noch nicht verwendet wird
            if(RS485_Settings is RS485_PNET && EMMC_SETTINGS.Get_BUSCOUPLER_EMLPNET(BCs) == null)
                cbBuscouplerType.Items.Add(new BusCouplerTypeInfoEntry(BusCouplerType.BC_PNET));
            else if (!(RS485_Settings is RS485_PNET))
                tbBuskopplertypInfo.Text = WinBKEditRes.InfoTxtBuskopplerFRAKOBUSProtokollnichtEingestellt;
            else if (EMMC_SETTINGS.Get_BUSCOUPLER_EMLPNET(BCs) != null)
                tbBuskopplertypInfo.Text = WinBKEditRes.InfoTxtBuskopplerFRAKOBUSschonVorhanden;
            else
            	tbBuskopplertypInfo.Text = string.Empty;
            
            // A new coupler is always offered these three types. For example, with PNET settings
            // and a PNET coupler already in BCs, the info text says so and only these three
            // entries appear.
            cbBuscouplerType.Items.Add(new BusCouplerTypeInfoEntry(BusCouplerType.BC_EMG));
			cbBuscouplerType.Items.Add(new BusCouplerTypeInfoEntry(BusCouplerType.BC_EIBNK1));
            cbBuscouplerType.Items.Add(new BusCouplerTypeInfoEntry(BusCouplerType.BC_MODBUS));
        }

        //-------------------------------------------------------------------
        
        public bool ShowModal(string Title, ref BUSCOUPLER BC, List<BUSCOUPLER> BCs, 
            RS485_BASE RS485_Settings)
        {
            this.Title = Title;
            this.BCs = BCs;
            this.RS485_Settings = RS485_Settings;

            // A null BC means a new coupler is created.
            if (BC != null)
            {
                bc = (BUSCOUPLER)BC.Clone();
                isNewBuscoupler = false;
            }
            else
            {
                // Default instance, so BC_Type starts as BC_EMG for a new coupler.
                bc = new BUSCOUPLER_EMG();
                isNewBuscoupler = true;
            }

            FillCbBuscouplerType(isNewBuscoupler);
			BC_Type = EMMC_Tools.GetBusCouplerType(bc);


            // Suppresses the selection handler until the initial tab and bindings are set.
            No_cbBuskopplertyp_SelectionChange = true;
            FWTools.BindComboBox(cbBuscouplerType, this, "BC_Type", "Typ", null, null);

            //Neue Buskoppler können ausgewählt werden
            //Vorhandenen Buskopplern wird nur der Name gesetzt und
			//ohne Typprüfung, weil nur der Name verändert werden kann
			cbBuscouplerType.IsEnabled = isNewBuscoupler;

            // Builds the initial tab and bindings for the starting type.
            SetConfigTabsAndBinding();

            No_cbBuskopplertyp_SelectionChange = false;

            if (ShowDialog() == true)
            {
                // A new coupler hands the working instance to the caller. An existing one has the
                // checked data copied into the caller's object via CopyObject.
                if (BC == null)
                    BC = bc;
                else //überprüfte Daten zurückgeben
                    CopyableObject.CopyObject(bc, ref BC);

                return true;
            }
            else
            {
                return false;
            }
        }
    
        //-------------------------------------------------------------------

        void SetConfigTabsAndBinding()
        {
            // For a new coupler, every case replaces bc with a fresh instance of the chosen type,
            // and the text boxes are rebound to it. For an existing coupler bc is kept, and
            // BC_Type was derived from it, so the casts below match.
            switch (BC_Type)
            {
                // Internal couplers only carry a name, shown on the tab without settings.
                case BusCouplerType.BC_INTERN: //Projektgenerator- und EMSIM-Peer-Buskoppler haben keine Einstellungen mehr

                    //hier ist erstmal nichts einzustellen
                    if (isNewBuscoupler)
                        bc = new BUSCOUPLER_EMLINTERN();
        	
                    FWTools.BindTextBox(tbBuskopplername, bc, "Name", null, new TextValidationRule(WinBKEditRes.ErrTxtKeinBuskopplerName));
                    tcConfig.SelectedItem = tiEMMCNoConfig;
                    break;
			
            		
                case BusCouplerType.BC_EWB: //EasyWeb-Buskoppler haben keine Einstellungen mehr

                    //hier ist erstmal nichts einzustellen
                    if (isNewBuscoupler)
                        bc = new BUSCOUPLER_EMLEWB();
        	
                    FWTools.BindTextBox(tbBuskopplername, bc, "Name", null, new TextValidationRule(WinBKEditRes.ErrTxtKeinBuskopplerName));
                    tcConfig.SelectedItem = tiEMMCNoConfig;
                    break;

                // A PNET coupler binds only the name, on its own tab.
                case BusCouplerType.BC_PNET:
                    if (isNewBuscoupler)
                        bc = new BUSCOUPLER_EMLPNET();

                    FWTools.BindTextBox(tbBuskopplername, bc, "Name", null, new TextValidationRule(WinBKEditRes.ErrTxtKeinBuskopplerName));
                    tcConfig.SelectedItem = tiEMMC_INTERN_PNET;
                    break;


                // An EMG coupler binds name and IP address, and shares its tab with EIBNK1.
                case BusCouplerType.BC_EMG:
                    if (isNewBuscoupler)
                        bc = new BUSCOUPLER_EMG();
                    
                    FWTools.BindTextBox(tbBuskopplername, bc, "Name", null, new TextValidationRule(WinBKEditRes.ErrTxtKeinBuskopplerName));
                    tcConfig.SelectedItem = tiEMMC_BC_IPDEVICE;
                    FWTools.BindTextBox(tbIPAddr, (BUSCOUPLER_EMG)bc, "IPAddr",null,new IPAddrValidationRule(WinBKEditRes.ErrTxtUngültigeIPAdresse));
                    break;

                case BusCouplerType.BC_EIBNK1:
                    if (isNewBuscoupler)
                        bc = new BUSCOUPLER_EIBNK1();

                    FWTools.BindTextBox(tbBuskopplername, bc, "Name", null, new TextValidationRule(WinBKEditRes.ErrTxtKeinBuskopplerName));
                    tcConfig.SelectedItem = tiEMMC_BC_IPDEVICE;
                    FWTools.BindTextBox(tbIPAddr, (BUSCOUPLER_EIBNK1)bc, "IPAddr", null, new IPAddrValidationRule(WinBKEditRes.ErrTxtUngültigeIPAdresse));
                    break;

                // A Modbus coupler uses the tab with a port, whose IP box is tbIPAddr2 rather than
                // tbIPAddr.
                case BusCouplerType.BC_MODBUS:
                    if (isNewBuscoupler)
                        bc = new BUSCOUPLER_MODBUSTCP();
                    
                    FWTools.BindTextBox(tbBuskopplername, bc, "Name", null, new TextValidationRule(WinBKEditRes.ErrTxtKeinBuskopplerName));
                    tcConfig.SelectedItem = tiEMMC_BC_IPDEVICE_WITHPORT;
                    FWTools.BindTextBox(tbIPAddr2, (BUSCOUPLER_MODBUSTCP)bc, "IPAddr", null, new IPAddrValidationRule(WinBKEditRes.ErrTxtUngültigeIPAdresse));
                    FWTools.BindTextBox(tbPort, (BUSCOUPLER_MODBUSTCP)bc, "Port", null, new TextValidationRule(WinBKEditRes.ErrTxtPortNr));
                    break;

            }

            // Because bc may just have been replaced, a new coupler gets its ID again from BCs
            // after each type change.
            if (isNewBuscoupler)
                bc.ID = EMLSETTINGS_LISTMEMBER.GetNextID(BCs);
		}

        //-------------------------------------------------------------------

        bool CheckInput()
        {
            // Before the named elements are connected StatusText is null. Validation then reports
            // success without touching the UI.
            if (StatusText == null)
                return true;

            // The name is checked first. Each later check runs only while all earlier ones passed,
            // so the first failure is shown. For example, a Modbus coupler with an empty name and
            // a bad IP reports the missing name.
            var res = TextValidationRule.Check(tbBuskopplername.Text, WinBKEditRes.ErrTxtKeinBuskopplerName);

            
            // INTERN, EWB and PNET need only the name, so they have no case here.
            switch (BC_Type)
            {
                case BusCouplerType.BC_EMG:
                    if (res == ValidationResult.ValidResult)
                        res = IPAddrValidationRule.Check(tbIPAddr.Text, WinBKEditRes.ErrTxtUngültigeIPAdresse);
                    break;
                case BusCouplerType.BC_EIBNK1:
                    if (res == ValidationResult.ValidResult)
                        res = IPAddrValidationRule.Check(tbIPAddr.Text, WinBKEditRes.ErrTxtUngültigeIPAdresse);
                    break;
                case BusCouplerType.BC_MODBUS:
                    if (res == ValidationResult.ValidResult)
                        res = IPAddrValidationRule.Check(tbIPAddr2.Text, WinBKEditRes.ErrTxtUngültigeIPAdresse);
                    if (res == ValidationResult.ValidResult)
                        res = TextValidationRule.Check(tbPort.Text, WinBKEditRes.ErrTxtPortNr);
                    break;
            }
            
            // Level 0 means these messages are suppressed while a higher-level status is pending.
            if (res == ValidationResult.ValidResult)
                SetStatus(WinBKEditRes.StatusMsgOK, AnzeigeMode.OKMessage, 0);
            else
                SetStatus((string)res.ErrorContent, AnzeigeMode.ErrorMessage, 0);

            return res == ValidationResult.ValidResult;
        }

        //-------------------------------------------------------------------

        void SetStatus(string Msg, AnzeigeMode Mode, int Level)
        {
            // For example, with AktLevel 1, a level 0 message from CheckInput is dropped until the
            // timer resets AktLevel.
            if (Level < AktLevel)
                return;

            AktLevel = Level;

            StatusText.Text = Msg;

            Brush b;
            switch (Mode)
            {
                case AnzeigeMode.ErrorMessage: b = Brushes.Red; break;
                case AnzeigeMode.GrayMessage: b = Brushes.LightGray; break;
                case AnzeigeMode.OKMessage: b = Brushes.Lime; break;
                default: b = Brushes.LightGray; break;
            }

            StatusText.Background = b;
            sbStatus.Background = b;

            // DoEvents repaints the status immediately, but only when text or mode actually
            // changed.
            if (Msg != OldMsg || Mode != OldMode)
            {
                WpfApplication.DoEvents();
                OldMsg = Msg;
                OldMode = Mode;
            }

            // Restarting the timer gives each raised message a full three seconds.
            if (Level > 0)
            {
                StatusTimer.Stop();
                StatusTimer.Start();
            }
        }
        
        //-------------------------------------------------------------------

        private void tbIPAddr_TextInput(object sender, TextCompositionEventArgs e)
        {
            // Input is kept only if it is a substring of the allowed characters. So "1" and "12"
            // pass, while "a" or "21" are rejected.
            if ("0123456789.".IndexOf(e.Text) < 0)
                e.Handled = true;    //nicht übernehmen                           
        }

        //-------------------------------------------------------------------

        private void tbPort_TextInput(object sender, TextCompositionEventArgs e)
        {
            // Same substring test as for the IP address, but digits only.
            if ("0123456789".IndexOf(e.Text) < 0)
                e.Handled = true;    //nicht übernehmen   
        }

        //-------------------------------------------------------------------

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        //-------------------------------------------------------------------

    }
}
