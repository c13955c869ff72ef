/*
 * Lets the user choose a device type, a connection kind and the matching parameters, turning an
 * open-parameter string into form fields and back again. ShowKonfig drives everything: it parses
 * the string into the connection type CT and parameters CP, or falls back to the first allowed
 * default, then fills the device list. DatenInMaske picks the device and connection entries, and
 * their selection-change handlers switch the tab page and let DatenInTab copy CP into it. On OK,
 * FormClosing checks the visible tab through the Eingabefehler flag and CheckDaten. DatenAusMaske
 * then maps the selections back to a connection type and reads the tab through DatenVonTab before
 * the string is rebuilt. The Ethernet tab can also ask a bus coupler for its list of connection
 * routes and keeps that list in step with the ID field.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.Ports;
using System.Net;
using System.Windows.Forms;
using FRAKOCOM;
using AlriRex.Properties;
using SWTOOLS;

namespace AlriRex
{
    internal partial class FormKonfigVerbindung : Form
    {
        #region // fields -------------------------------------------------
        /// <summary>
        /// Connection type being edited. ShowKonfig sets it, DatenInMaske reads it, and
        /// DatenAusMaske overwrites it from the selections when OK is pressed.
        /// </summary>
        private FRAKOConnectionType CT;
        /// <summary>
        /// Connection parameters shared by ShowKonfig, FillVerbindungsart (which adjusts BkId) and
        /// cbVerbindung_SelectedIndexChanged (which copies them into the newly shown tab).
        /// </summary>
        private ComParam CP;
        /// <summary>
        /// Device types passed to ShowKonfig. They are the only entries FillGerätetypen offers, and
        /// DatenInMaske uses them to reject connection types that are not allowed.
        /// </summary>
        private Gerätetyp[] ErlaubteGeräte;
        /// <summary>
        /// Result of the last IP validation in tbIPAdresse_Validating. ResetErrorProvider clears
        /// it, and FormClosing refuses an OK close while it is true.
        /// </summary>
        private bool Eingabefehler = false;
        #endregion // fields ------------------------------------------------

        /// <summary>
        /// Window caption, so callers can set the dialog title without touching Text directly.
        /// </summary>
        public string Header
        {
            get { return Text; }
            set { Text = value; }
        }

        #region // Handlers ---------------------------------------------------------

        public FormKonfigVerbindung()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Selects the cbGerät entry whose Typ equals gt, then fills the connection list for that
        /// type, or empties it when no entry matches.
        /// </summary>
        private void SelectGeräteTyp(Gerätetyp gt)
        {
            // Clearing first leaves the box unselected when no entry matches, so the check below
            // can tell a hit from a miss.
            cbGerät.SelectedIndex = -1;
            // wähle passende Geräteart
            for (int Ix = 0; Ix < cbGerät.Items.Count; Ix++)
            {
                eGerät ggt = (eGerät)cbGerät.Items[Ix];
                if (ggt.Typ == gt)
                {
                    // Setting the index also raises cbGerät_SelectedIndexChanged, which fills the
                    // connection list as well, before the explicit FillVerbindungsart call below.
                    cbGerät.SelectedIndex = Ix;
                    break;
                }
            }
            if (cbGerät.SelectedIndex >= 0)
            {
                FillVerbindungsart(gt);
            }
            else
            {
                // No match: UNDEFINED makes FillVerbindungsart clear the list and select nothing.
                FillVerbindungsart(Gerätetyp.UNDEFINED);
            }
        }
        /// <summary>
        /// Selects the first cbVerbindung entry with the given Art. When none matches, the box
        /// stays at -1 and no tab switch is triggered.
        /// </summary>
        private void SelectVerbindungsart(Verbindungsart va)
        {
            cbVerbindung.SelectedIndex = -1;
            // wähle passende Verbindungsart
            for (int Ix = 0; Ix < cbVerbindung.Items.Count; Ix++)
            {
                eVerbindung Eintrag = (eVerbindung)cbVerbindung.Items[Ix];
                if (Eintrag.Art == va)
                {
                    // This selection raises cbVerbindung_SelectedIndexChanged, which shows the
                    // matching tab page.
                    cbVerbindung.SelectedIndex = Ix;
                    break;
                }
            }
        }
        /// <summary>
        /// Resets CT and CP to defaults and reloads the modem, dial-up connection and COM port
        /// lists. It runs at the start of every ShowKonfig call, before the lists are searched for
        /// saved values.
        /// </summary>
        private void InitKonfigForm()
        {
            CT = FRAKOConnectionType.EMIS_RS232;
            CP = new ComParam();
            // füge alle möglichen Modems hinzu
            cbTAPIModemname.Items.Clear();
            // The modem names filled in here are what DatenInTab searches for CP.ModemName and
            // what DatenVonTab reads back as a string.
            cbTAPIModemname.Items.AddRange(Modem.GetModems().ToArray());

            // füge alle DFÜ_Verbindungen/RAS-Verbindungen hinzu
            cbRASVerbindung.Items.Clear();
            cbRASVerbindung.Items.AddRange(Modem.GetDFÜ_Verbindungen().ToArray());
            FillcbRS232ComPort();
            FillcbCOMSERVERComPort();
        }
        /// <summary>
        /// Connects over EMIS_TCP to the address in the Ethernet text box, sends the request built
        /// below and splits the reply into fixed 63-byte route records. It returns true only when
        /// the request succeeds and every record parses; any failure is reported to the user in a
        /// message box.
        /// </summary>
        private bool ReadVerbindungswege(out List<Verbindungsweg> VW)
        {
            Verbindung v = new Verbindung();
            VW = new List<Verbindungsweg>();
            v.Open(string.Format("EMIS_TCP:IPAdr={0}", tbEthernetIPAdresse.Text));
            // If no connection is established, control skips to the error message at the end
            // without calling Close.
            if (v.WaitForConnection())
            {
                try
                {
                    Auftrag_EMIS auftrag = new Auftrag_EMIS(0x0102);
                    eStatus status = v.DoAuftrag(auftrag);
                    // Whole records only: for example, 130 data bytes give 130 / 63 = 2 records,
                    // at offsets 0 and 63, and the 4 trailing bytes are ignored.
                    int VWCount = auftrag.Daten.Length / 63;
                    if (status == eStatus.STATUS_OK)
                    {
                        for (ushort i = 0; i < VWCount; i++)
                        {
                            ushort Offset = (ushort)(i * 63);
                            try
                            {
                                // Record layout: a byte at offset 0, a 40-byte string at 1, a
                                // 12-byte string at 41, two 16-bit values at 53 and 55, and a
                                // 6-byte string at 57, which is 63 bytes in total.
                                Verbindungsweg VerbindW = new Verbindungsweg
                                        (auftrag.rByte(Offset),
                                        auftrag.rString((ushort)(Offset + 1), 40, false),
                                        auftrag.rString((ushort)(Offset + 41), 12, false),
                                        auftrag.rUInt16((ushort)(Offset + 53)),
                                        auftrag.rUInt16((ushort)(Offset + 55)),
                                        auftrag.rString((ushort)(Offset + 57), 6, false));
                                VW.Add(VerbindW);
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(string.Format(Resources.FehlermeldungVerbindungswegeKonntenNichtGelesenWerden, ex),
                                Resources.MsgBoxHeaderFehler, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                // One bad record discards the whole list, so the caller never sees
                                // a partial result.
                                return false;
                            }
                        }
                        return true;
                    }
                    else
                    {
                        MessageBox.Show(string.Format(Resources.FehlermeldungVerbindungswegeKonntenNichtGelesenWerden, v.LastErrorMsg),
                                Resources.MsgBoxHeaderFehler, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                }
                finally
                {
                    // Closes the connection on every path once it was established, including the
                    // early returns inside the try.
                    v.Close();
                }
            }
            MessageBox.Show(string.Format(Resources.FehlermeldungVerbindungZumBuskopplerNichtZuÖffnen, v.LastErrorMsg),
                                Resources.MsgBoxHeaderFehler, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return false;
        }

        #endregion

        /// <summary>
        /// Opens the dialog modally for the given allowed device types. openParam is rewritten only
        /// when the dialog ends with OK. DialogResult.None means no allowed connection type could
        /// be shown, and Cancel also results when the user dismisses the invalid-string warning.
        /// </summary>
        public DialogResult ShowKonfig(Gerätetyp[] erlaubteGeräte, ref string openParam)
        {
            ErlaubteGeräte = erlaubteGeräte;
            InitKonfigForm();
            // Parsing failure, for example an empty string, falls back to a default. The warning
            // is shown only when a non-empty string could not be used.
            if (ConnectionTools.GetConnectionParamsFromOpenParamStr(openParam, out CT, out CP) == false)
            {
                if(Init_CT_CP(erlaubteGeräte, out CT, ref CP) == false)
                    return DialogResult.None;
                if(openParam != String.Empty)
                    if (MessageBox.Show(Resources.FehlermeldungInvalidOpenparam, Resources.FEHLER, MessageBoxButtons.OKCancel, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly) == DialogResult.Cancel)
                        return DialogResult.Cancel;
            }

            // The device list must be filled before DatenInMaske, because its selection helpers
            // search cbGerät.Items.
            FillGerätetypen();
            if(DatenInMaske(CT, CP))
            {
                DialogResult dr = ShowDialog();
                if (dr == DialogResult.OK)
                {
                    // Reads the form back only after FormClosing has accepted the input.
                    DatenAusMaske(out CT, ref CP);
                    openParam = ConnectionTools.GetOpenParamStrFromConnectionParams(CT, CP);
                }
                return dr;
            }
            return DialogResult.None;
        }

        /// <summary>
        /// Initialisiere mit gültigen Werten
        /// </summary>
        private bool Init_CT_CP(Gerätetyp[] erlaubteGeräte, out FRAKOConnectionType CT, ref ComParam CP)
        {
            // Tries the connection types in a fixed order and keeps the first one ConnectionTools
            // accepts for the allowed devices: EMIS_RS232, PORTFORWARDING, EMIS_ETHER, EBP_ETHER,
            // then PROTOTYP_ETHER. If none fits, CT ends up as KEINE and the method returns false.
            CP.Init();
            CT = FRAKOConnectionType.EMIS_RS232;
            if (ConnectionTools.FRAKOConnectionTypeErlaubt(erlaubteGeräte, CT, CP))
                return true;
            CT = FRAKOConnectionType.PORTFORWARDING;
            if (ConnectionTools.FRAKOConnectionTypeErlaubt(erlaubteGeräte, CT, CP))
                return true;
            CT = FRAKOConnectionType.EMIS_ETHER;
            if (ConnectionTools.FRAKOConnectionTypeErlaubt(erlaubteGeräte, CT, CP))
            {
                // When CLASSIC_BK is the only allowed device, the bus coupler ID starts at 0
                // rather than keeping the value from Init.
                if (erlaubteGeräte.Length == 1 && erlaubteGeräte[0] == Gerätetyp.CLASSIC_BK)
                    CP.BkId = 0;
                return true;
            }
            CT = FRAKOConnectionType.EBP_ETHER;
            if (ConnectionTools.FRAKOConnectionTypeErlaubt(erlaubteGeräte, CT, CP))
                return true;
            CT = FRAKOConnectionType.PROTOTYP_ETHER;
            if (ConnectionTools.FRAKOConnectionTypeErlaubt(erlaubteGeräte, CT, CP))
                return true;
            CT = FRAKOConnectionType.KEINE;
            return false;
        }
        /// <summary>
        /// Anhand von GerätetypAnzeige, VerbindungsartAnzeige und CP-Werten Daten in sichtbares Tab-Control anzeigen
        /// </summary>
        private bool DatenInTab(ComParam CP)
        {
            // The minimum is lowered to -1 before Value is assigned, because NumericUpDown rejects
            // values outside Minimum..Maximum and a BkId of -1 must be accepted. The designer
            // maximum is 16.
            nuEthernetBKID.Minimum = -1;
            nuRASBKID.Minimum = -1;
            if (tcVerbindungseinstellungen.SelectedTab == tpCOMSERVER)
            {
                tbCOMSERVERIPAdresse.Text = CP.IPAdr;
                // IndexOf returns -1 when the saved port is not in the list, which leaves the box
                // unselected.
                cbCOMSERVERComPort.SelectedIndex = cbCOMSERVERComPort.Items.IndexOf(CP.ComPort);
                return true;
            }
            if (tcVerbindungseinstellungen.SelectedTab == tpETHER)
            {
                tbEthernetIPAdresse.Text = CP.IPAdr;
                nuEthernetBKID.Value = CP.BkId;
                if (CP.BkId >= 0)
                {
                    // With a real ID, the spinner cannot be turned back down to -1 afterwards.
                    nuEthernetBKID.Minimum = 0;
                } 
                return true;
            }
            if (tcVerbindungseinstellungen.SelectedTab == tpRAS)
            {
                tbRASIPAdresse.Text = CP.IPAdr;
                nuRASBKID.Value = CP.BkId;
                if (CP.BkId >= 0)
                {
                    nuRASBKID.Minimum = 0;
                }
                // An unknown saved connection name falls back to the first dial-up entry, if there
                // is one.
                int ix = cbRASVerbindung.Items.IndexOf(CP.ConnectionName);
                if (ix >= 0)
                    cbRASVerbindung.SelectedIndex = ix;
                else if (cbRASVerbindung.Items.Count > 0)
                    cbRASVerbindung.SelectedIndex = 0;
                return true;
            }
            if (tcVerbindungseinstellungen.SelectedTab == tpRS232)
            {
                cbRS232ComPort.SelectedIndex = cbRS232ComPort.Items.IndexOf(CP.ComPort);
                return true;
            }
            if (tcVerbindungseinstellungen.SelectedTab == tpTAPI)
            {
                int ix = cbTAPIModemname.Items.IndexOf(CP.ModemName);
                if (ix >= 0)
                    cbTAPIModemname.SelectedIndex = ix;
                else if (cbTAPIModemname.Items.Count > 0)
                    cbTAPIModemname.SelectedIndex = 0;
                tbTAPITelNr.Text = CP.TelNr;
                return true;
            }
            // Returned for tpUNDEFINED. DatenInMaske passes the false on, and ShowKonfig then
            // returns None without showing the dialog.
            return false;
        }
        /// <summary>
        /// Daten aus sichtbarem Tab-Control erfassen
        /// </summary>
        private bool DatenVonTab(ref ComParam CP)
        {
            // Writes only the fields that belong to the visible tab. DatenAusMaske has already
            // reset CP with Init, so fields of the other tabs keep their defaults.
            if (tcVerbindungseinstellungen.SelectedTab == tpCOMSERVER)
            {
                CP.IPAdr = tbCOMSERVERIPAdresse.Text;
                CP.ComPort = (COMPort)cbCOMSERVERComPort.SelectedItem;
                return true;
            }
            if (tcVerbindungseinstellungen.SelectedTab == tpETHER)
            {
                CP.IPAdr = tbEthernetIPAdresse.Text;
                // BkId depends on the device type: -1 for DEZENTRALE_PERIPHERIE, the spinner value
                // for CLASSIC_BK, and otherwise left at its Init value, for example for EMIS_BK.
                if (((eGerät)cbGerät.SelectedItem).Typ == Gerätetyp.DEZENTRALE_PERIPHERIE)
                    CP.BkId = -1;
                else if(((eGerät)cbGerät.SelectedItem).Typ == Gerätetyp.CLASSIC_BK)
                    CP.BkId = (sbyte)nuEthernetBKID.Value;
                return true;
            }
            if (tcVerbindungseinstellungen.SelectedTab == tpRAS)
            {
                CP.IPAdr = tbRASIPAdresse.Text;
                if (((eGerät)cbGerät.SelectedItem).Typ == Gerätetyp.DEZENTRALE_PERIPHERIE)
                    CP.BkId = -1;
                else if (((eGerät)cbGerät.SelectedItem).Typ == Gerätetyp.CLASSIC_BK)
                    CP.BkId = (sbyte)nuRASBKID.Value;
                CP.ConnectionName = (string)cbRASVerbindung.SelectedItem;
                return true;
            }
            if (tcVerbindungseinstellungen.SelectedTab == tpRS232)
            {
                CP.ComPort = (COMPort)cbRS232ComPort.SelectedItem;
                return true;
            }
            if (tcVerbindungseinstellungen.SelectedTab == tpTAPI)
            {
                CP.ModemName = (string)cbTAPIModemname.SelectedItem;
                CP.TelNr = tbTAPITelNr.Text;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Validates the text as an IP address and shows the error text next to the box. A
        /// successful parse also rewrites the box with the parsed form of the address.
        /// </summary>
        bool CheckIPAdr(TextBox tb)
        {
            // auswerten ob ungueltige Zeichen enthalten sind
            try
            {
                IPAddress ipa = IPAddress.Parse(tb.Text);
                tb.Text = ipa.ToString();
                errorProvider1.SetError(tb, string.Empty);
                return true;
            }
            catch (PlatformNotSupportedException)
            {
                errorProvider1.SetError(tb, string.Empty);
                return true;
            }
            catch (Exception ex)
            {
                errorProvider1.SetError(tb, ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Fails when nothing is selected and shows the not-selected message beside the box;
        /// otherwise it clears the error.
        /// </summary>
        bool CheckCombobox(ComboBox cb)
        {
            if (cb.SelectedItem == null)
            {
                errorProvider1.SetError(cb, Resources.FehlermeldungNichtsAusgewählt);
                return false;
            }
            errorProvider1.SetError(cb, string.Empty);
            return true;
        }
        /// <summary>
        /// Only blank or whitespace-only numbers are rejected here; the allowed characters are
        /// already limited while typing.
        /// </summary>
        bool CheckTelNr(TextBox tb)
        {
            if (tb.Text.Trim() == string.Empty)
            {
                errorProvider1.SetError(tb, Resources.FehlermeldungInvalidTelNr);
                return false;
            }
            errorProvider1.SetError(tb, string.Empty);
            return true;
        }
        /// <summary>
        /// Überprüfe die Eingaben im sichtbaren Tab-Control
        /// </summary>
        private bool CheckDaten()
        {
            if (tcVerbindungseinstellungen.SelectedTab == tpCOMSERVER)
            {
                if(!CheckIPAdr(tbCOMSERVERIPAdresse)) return false;
                if(!CheckCombobox(cbCOMSERVERComPort)) return false;
                return true;
            }
            if (tcVerbindungseinstellungen.SelectedTab == tpETHER)
            {
                return CheckIPAdr(tbEthernetIPAdresse);
            }
            if (tcVerbindungseinstellungen.SelectedTab == tpRAS)
            {
                if(!CheckIPAdr(tbRASIPAdresse)) return false;
                if(!CheckCombobox(cbRASVerbindung)) return false;
                return true;
            }
            if (tcVerbindungseinstellungen.SelectedTab == tpRS232)
            {
                // The RS232 tab has no checks here.
                return true;
            }
            if (tcVerbindungseinstellungen.SelectedTab == tpTAPI)
            {
                if(!CheckCombobox(cbTAPIModemname)) return false;
                if(!CheckTelNr(tbTAPITelNr)) return false ;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Converts CT and CP into selections: it picks the device and connection entries (whose
        /// handlers switch the tab) and then fills that tab. It returns false when CT is not
        /// allowed for the current devices or when no real tab ended up selected.
        /// </summary>
        private bool DatenInMaske(FRAKOConnectionType CT, ComParam CP)
        {
            if (ConnectionTools.FRAKOConnectionTypeErlaubt(ErlaubteGeräte, CT, CP) == false)
                return false;
            switch (CT)
            {
                case FRAKOConnectionType.KEINE:
                    // With no connection type, a single allowed device is preselected; otherwise
                    // the device box is left empty.
                    if (cbGerät.Items.Count == 1)
                        cbGerät.SelectedIndex = 0;
                    else
                        SelectGeräteTyp(Gerätetyp.UNDEFINED);
                    break;
                case FRAKOConnectionType.PORTFORWARDING:
                    SelectGeräteTyp(Gerätetyp.EMIS_BK);
                    SelectVerbindungsart(Verbindungsart.EMIS_ETHER);
                    // EMIS_BK offers only the Ethernet entry, and the Ethernet bus coupler panel
                    // is already hidden for non-CLASSIC_BK devices by
                    // cbVerbindung_SelectedIndexChanged.
                    pRASBKID.Visible = false;
                    break;
                case FRAKOConnectionType.EMIS_ETHER:
                    // A negative BkId marks DEZENTRALE_PERIPHERIE and a BkId of 0 or more marks
                    // CLASSIC_BK. FillVerbindungsart then enforces the same rule on CP.BkId.
                    if (CP.BkId < 0)
                        SelectGeräteTyp(Gerätetyp.DEZENTRALE_PERIPHERIE);
                    else
                        SelectGeräteTyp(Gerätetyp.CLASSIC_BK);
                    SelectVerbindungsart(Verbindungsart.EMIS_ETHER);
                    break;
                case FRAKOConnectionType.EMIS_RAS:
                    if (CP.BkId < 0)
                        SelectGeräteTyp(Gerätetyp.DEZENTRALE_PERIPHERIE);
                    else
                        SelectGeräteTyp(Gerätetyp.CLASSIC_BK);
                    SelectVerbindungsart(Verbindungsart.EMIS_RAS);
                    break;
                case FRAKOConnectionType.EMIS_RS232:
                    SelectGeräteTyp(Gerätetyp.CLASSIC_BM);
                    SelectVerbindungsart(Verbindungsart.EMIS_RS232);
                    break;
                case FRAKOConnectionType.EMIS_TAPI:
                    SelectGeräteTyp(Gerätetyp.CLASSIC_BM);
                    SelectVerbindungsart(Verbindungsart.EMIS_TAPI);
                    break;
                case FRAKOConnectionType.EMIS_COMSERVER:
                    SelectGeräteTyp(Gerätetyp.CLASSIC_BM);
                    SelectVerbindungsart(Verbindungsart.EMIS_COMSERVER);
                    break;
                // EBP and PROTOTYP connection types map to the RS232, TAPI and COMSERVER entries.
                // DatenAusMaske uses the same pairing in reverse: for example, EBP_ETHER selects
                // EMIS_RS232, and EMIS_RS232 with EBP gives back EBP_ETHER.
                case FRAKOConnectionType.EBP_ETHER:
                    SelectGeräteTyp(Gerätetyp.EBP);
                    SelectVerbindungsart(Verbindungsart.EMIS_RS232);
                    break;
                case FRAKOConnectionType.EBP_RAS:
                    SelectGeräteTyp(Gerätetyp.EBP);
                    SelectVerbindungsart(Verbindungsart.EMIS_TAPI);
                    break;
                case FRAKOConnectionType.EBP_COMSERVER:
                    SelectGeräteTyp(Gerätetyp.EBP);
                    SelectVerbindungsart(Verbindungsart.EMIS_COMSERVER);
                    break;
                case FRAKOConnectionType.PROTOTYP_ETHER:
                    SelectGeräteTyp(Gerätetyp.PROTOTYP);
                    SelectVerbindungsart(Verbindungsart.EMIS_RS232);
                    break;
                case FRAKOConnectionType.PROTOTYP_RAS:
                    SelectGeräteTyp(Gerätetyp.PROTOTYP);
                    SelectVerbindungsart(Verbindungsart.EMIS_TAPI);
                    break;
                case FRAKOConnectionType.PROTOTYP_COMSERVER:
                    SelectGeräteTyp(Gerätetyp.PROTOTYP);
                    SelectVerbindungsart(Verbindungsart.EMIS_COMSERVER);
                    break;
                default:
                    SelectGeräteTyp(Gerätetyp.UNDEFINED);
                    break;
            }
            return DatenInTab(CP);
        }

        /// <summary>
        /// Inverse of DatenInMaske. It resets CP, derives CT from the selected device type and
        /// connection kind, and then lets DatenVonTab fill CP. It returns false for no device,
        /// UNDEFINED, or a connection kind the device type has no mapping for.
        /// </summary>
        private bool DatenAusMaske(out FRAKOConnectionType CT, ref ComParam CP)
        {
            eGerät Gerät = (eGerät)cbGerät.SelectedItem;
            eVerbindung Verbindung = (eVerbindung)cbVerbindung.SelectedItem;
            // CT always gets a value before any early return, as required for an out parameter.
            CT = FRAKOConnectionType.EMIS_RS232;
            CP.Init();

            if (Gerät == null)
                return false;

            switch (Gerät.Typ)
            {
                case Gerätetyp.UNDEFINED:
                    return false;
                case Gerätetyp.EBP:
                    switch (Verbindung.Art)
                    {
                        case Verbindungsart.EMIS_TAPI:
                            CT = FRAKOConnectionType.EBP_RAS;
                            break;
                        case Verbindungsart.EMIS_COMSERVER:
                            CT = FRAKOConnectionType.EBP_COMSERVER;
                            break;
                        case Verbindungsart.EMIS_RS232:
                            CT = FRAKOConnectionType.EBP_ETHER;
                            break;
                        default:
                            return false;
                    }
                    break;
                case Gerätetyp.PROTOTYP:
                    switch (Verbindung.Art)
                    {
                        case Verbindungsart.EMIS_TAPI:
                            CT = FRAKOConnectionType.PROTOTYP_RAS;
                            break;
                        case Verbindungsart.EMIS_COMSERVER:
                            CT = FRAKOConnectionType.PROTOTYP_COMSERVER;
                            break;
                        case Verbindungsart.EMIS_RS232:
                            CT = FRAKOConnectionType.PROTOTYP_ETHER;
                            break;
                        default:
                            return false;
                    }
                    break;
                case Gerätetyp.CLASSIC_BM:
                    switch (Verbindung.Art)
                    {
                        case Verbindungsart.EMIS_TAPI:
                            CT = FRAKOConnectionType.EMIS_TAPI;
                            break;
                        case Verbindungsart.EMIS_COMSERVER:
                            CT = FRAKOConnectionType.EMIS_COMSERVER;
                            break;
                        case Verbindungsart.EMIS_RS232:
                            CT = FRAKOConnectionType.EMIS_RS232;
                            break;
                        default:
                            return false;
                    }
                    break;
                // For these two device types an unmatched connection kind leaves CT at the
                // EMIS_RS232 set above, instead of returning false.
                case Gerätetyp.DEZENTRALE_PERIPHERIE:
                    switch (Verbindung.Art)
                    {
                        case Verbindungsart.EMIS_RAS:
                            CT = FRAKOConnectionType.EMIS_RAS;
                            break;
                        case Verbindungsart.EMIS_ETHER:
                            CT = FRAKOConnectionType.EMIS_ETHER;
                            break;
                    }
                    break;
                case Gerätetyp.CLASSIC_BK:
                    switch (Verbindung.Art)
                    {
                        case Verbindungsart.EMIS_RAS:
                            CT = FRAKOConnectionType.EMIS_RAS;
                            break;
                        case Verbindungsart.EMIS_ETHER:
                            CT = FRAKOConnectionType.EMIS_ETHER;
                            break;
                    }
                    break;
                case Gerätetyp.EMIS_BK:
                    // EMIS_BK always means port forwarding, whatever connection entry is selected.
                    CT = FRAKOConnectionType.PORTFORWARDING;
                    break;
                default:
                    return false;
            }
            return DatenVonTab(ref CP);
        }

        private void FormKonfigVerbindung_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The button's DialogResult closes the form, and the validation happens in
        /// FormKonfigVerbindung_FormClosing.
        /// </summary>
        private void bOK_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Fülle ComboBox cbGerät mit allen erlaubten Gerätetypen
        /// </summary>
        private void FillGerätetypen()
        {
            cbGerät.Items.Clear();
            foreach (Gerätetyp GT in ErlaubteGeräte)
            {
                cbGerät.Items.Add(new eGerät(GT));
            }
        }
        /// <summary>
        /// Fülle ComboBox cbVerbindung mit den Verbindungsarten der ausgewaehlten Geräteklasse
        /// </summary>
        private void FillVerbindungsart(Gerätetyp GT)
        {
            cbVerbindung.Items.Clear();
            switch (GT)
            {
                case Gerätetyp.UNDEFINED:
                    return;
                case Gerätetyp.EBP:
                    cbVerbindung.Items.Add(new eVerbindung(Verbindungsart.EMIS_RS232));
                    cbVerbindung.Items.Add(new eVerbindung(Verbindungsart.EMIS_TAPI));
                    cbVerbindung.Items.Add(new eVerbindung(Verbindungsart.EMIS_COMSERVER));
                    break;
                case Gerätetyp.PROTOTYP:
                    cbVerbindung.Items.Add(new eVerbindung(Verbindungsart.EMIS_RS232));
                    cbVerbindung.Items.Add(new eVerbindung(Verbindungsart.EMIS_TAPI));
                    cbVerbindung.Items.Add(new eVerbindung(Verbindungsart.EMIS_COMSERVER));
                    break;
                case Gerätetyp.CLASSIC_BM:
                    cbVerbindung.Items.Add(new eVerbindung(Verbindungsart.EMIS_RS232));
                    cbVerbindung.Items.Add(new eVerbindung(Verbindungsart.EMIS_TAPI));
                    cbVerbindung.Items.Add(new eVerbindung(Verbindungsart.EMIS_COMSERVER));
                    break;
                case Gerätetyp.DEZENTRALE_PERIPHERIE:
                    cbVerbindung.Items.Add(new eVerbindung(Verbindungsart.EMIS_ETHER));
                    cbVerbindung.Items.Add(new eVerbindung(Verbindungsart.EMIS_RAS));
                    // BkId is adjusted before the selection at the end, because that selection
                    // fills the tab from CP through cbVerbindung_SelectedIndexChanged.
                    CP.BkId = -1;
                    break;
                case Gerätetyp.CLASSIC_BK:
                    cbVerbindung.Items.Add(new eVerbindung(Verbindungsart.EMIS_ETHER));
                    cbVerbindung.Items.Add(new eVerbindung(Verbindungsart.EMIS_RAS));
                    if (CP.BkId < 0)
                        CP.BkId = 0;
                    break;
                case Gerätetyp.EMIS_BK:
                    cbVerbindung.Items.Add(new eVerbindung(Verbindungsart.EMIS_ETHER));
                    break;
                default:
                    return;
            }
            // Reached only for the listed device types. UNDEFINED and unknown types return early,
            // leaving the box empty and no tab switched.
            cbVerbindung.SelectedIndex = 0;
        }
        private void FillcbRS232ComPort()
        {
            cbRS232ComPort.Items.Clear();
            // The RS232 list holds every defined COMPort value.
            foreach (COMPort cop in Enum.GetValues(typeof(COMPort)))
            {
                cbRS232ComPort.Items.Add(cop);
            }
        }
        private void FillcbCOMSERVERComPort()
        {
            cbCOMSERVERComPort.Items.Clear();
            // The COM server list steps the enum by one from COM1 up to and including COM4.
            for (COMPort cop = COMPort.COM1; cop <= COMPort.COM4; cop++)
            {
                cbCOMSERVERComPort.Items.Add(cop);
            }
        }

        private void FormKonfigVerbindung_Shown(object sender, EventArgs e)
        {
            // The bus coupler list stays hidden until it has been read. The read button needs a
            // valid address in the Ethernet box.
            lBuskopplerListe.Visible = false;
            cbBuskopplerListe.Visible = false;
            bReadBuskopplerListe.Enabled = swtools.IsValidIPAddr(tbEthernetIPAdresse.Text);
        }

        /// <summary>
        /// Switches the tab page to the chosen connection kind and refills it from CP, so tab
        /// contents always follow the current selection.
        /// </summary>
        private void cbVerbindung_SelectedIndexChanged(object sender, EventArgs e)
        {
            ResetErrorProvider();
            if (cbVerbindung.SelectedIndex < 0)
                return;
            eVerbindung VA = (eVerbindung)cbVerbindung.Items[cbVerbindung.SelectedIndex];
            eGerät GA = (eGerät)cbGerät.SelectedItem;
            if (VA == null)
                return;
            switch (VA.Art)
            {
                case Verbindungsart.UNDEFINED:
                    tcVerbindungseinstellungen.SelectedTab = tpUNDEFINED;
                    break;
                case Verbindungsart.EMIS_ETHER:
                    // The bus coupler ID panels are shown only for CLASSIC_BK devices.
                    pEthernetBKID.Visible = GA.Typ == Gerätetyp.CLASSIC_BK;
                    tcVerbindungseinstellungen.SelectedTab = tpETHER;
                    break;
                case Verbindungsart.EMIS_RAS:
                    pRASBKID.Visible = GA.Typ == Gerätetyp.CLASSIC_BK;
                    tcVerbindungseinstellungen.SelectedTab = tpRAS;
                    break;
                case Verbindungsart.EMIS_TAPI:
                    tcVerbindungseinstellungen.SelectedTab = tpTAPI;
                    break;
                case Verbindungsart.EMIS_COMSERVER:
                    tcVerbindungseinstellungen.SelectedTab = tpCOMSERVER;
                    break;
                case Verbindungsart.EMIS_RS232:
                    tcVerbindungseinstellungen.SelectedTab = tpRS232;
                    break;
                default:
                    tcVerbindungseinstellungen.SelectedTab = tpUNDEFINED;
                    break;
            }
            DatenInTab(CP);
        }

        /// <summary>
        /// Clears the IP validation flag and the errors of the Ethernet and RAS address boxes, so a
        /// stale error does not block OK after the user changes device or connection.
        /// </summary>
        private void ResetErrorProvider()
        {
            Eingabefehler = false;
            errorProvider1.SetError(tbEthernetIPAdresse, "");
            errorProvider1.SetError(tbRASIPAdresse, "");
        }

        /// <summary>
        /// Rebuilds the connection list for the newly chosen device. Its first entry is selected at
        /// once, which switches the tab through cbVerbindung_SelectedIndexChanged.
        /// </summary>
        private void cbGerät_SelectedIndexChanged(object sender, EventArgs e)
        {
            ResetErrorProvider();
            eGerät GA = (eGerät)cbGerät.Items[cbGerät.SelectedIndex];
            FillVerbindungsart(GA.Typ);
            bOK.Enabled = true;
        }

        private void InitTab()
        {
            // Resets the visible tab's inputs to defaults: an empty text, COM1, or the first list
            // entry.
            if (tcVerbindungseinstellungen.SelectedTab == tpCOMSERVER)
            {
                tbCOMSERVERIPAdresse.Text = "";
                cbCOMSERVERComPort.SelectedIndex = cbCOMSERVERComPort.Items.IndexOf(COMPort.COM1);
                return;
            }
            if (tcVerbindungseinstellungen.SelectedTab == tpETHER)
            {
                tbEthernetIPAdresse.Text = "";
                return;
            }
            if (tcVerbindungseinstellungen.SelectedTab == tpRAS)
            {
                tbRASIPAdresse.Text = "";
                if (cbRASVerbindung.Items.Count > 0)
                    cbRASVerbindung.SelectedIndex = 0;
                return;
            }
            if (tcVerbindungseinstellungen.SelectedTab == tpRS232)
            {
                cbRS232ComPort.SelectedIndex = cbRS232ComPort.Items.IndexOf(COMPort.COM1);
                return;
            }
            if (tcVerbindungseinstellungen.SelectedTab == tpTAPI)
            {
                if (cbTAPIModemname.Items.Count > 0)
                    cbTAPIModemname.SelectedIndex = 0;
                tbTAPITelNr.Text = "";
            }
        }

        /// <summary>
        /// Shared by the Ethernet, RAS and COM server address boxes. It checks the whole text,
        /// including pasted text that did not pass through KeyPress. It sets Eingabefehler but
        /// never cancels, so focus can still leave the box.
        /// </summary>
        private void tbIPAdresse_Validating(object sender, CancelEventArgs e)
        {
            TextBox tb = (TextBox)sender;
            string[] Parts = tb.Text.Split('.');
            // Exactly four dot-separated parts are required before parsing: for example, "10.1"
            // splits into 2 parts and is rejected here, even though IPAddress.Parse alone would
            // accept it.
            if (Parts.Length != 4)
            {
                errorProvider1.SetError(tb, Resources.FehlermeldungInvalidIPAddress);
                Eingabefehler = true;
                return;
            }
            try
            {
                // Versuch, IP_Adresse in OctetStruktur zu verarbeiten
                IPAddress ipa = IPAddress.Parse(tb.Text);
                // On success the box shows the parsed form of the address.
                tb.Text = ipa.ToString();
                errorProvider1.SetError(tb, "");
                Eingabefehler = false;
            }
            catch (System.PlatformNotSupportedException)
            {
                errorProvider1.SetError(tb, "");
                Eingabefehler = false;
            }
            catch (Exception)
            {
                errorProvider1.SetError(tb, Resources.FehlermeldungInvalidIPAddress);
                Eingabefehler = true;
            }
        }
        private void bAbbruch_Click(object sender, EventArgs e)
        {
        }
        private void tbEthernetIPAdresse_Validated(object sender, EventArgs e)
        {
        }

        private void tcVerbindungseinstellungen_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        private void FormKonfigVerbindung_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only a close started by OK is validated: bOK's result is set before the form closes
            // (on Mono even before its click handler runs). A refused close clears the result, so a
            // later Cancel or close after a refused OK is not checked again.
            if (DialogResult == DialogResult.OK)
            {
                if (Eingabefehler || !CheckDaten())
                    e.Cancel = true;
            }
        }

        /// <summary>
        /// Typing is limited to digits, dots and backspace, and a comma typed on a decimal-comma
        /// keypad becomes a dot.
        /// </summary>
        private void tbIPAdresse_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == ',')
                e.KeyChar = '.';
            if ((e.KeyChar < '0' || e.KeyChar > '9') && e.KeyChar != '.' && e.KeyChar != (char)Keys.Back)
                e.Handled = true;
        }

        /// <summary>
        /// Phone numbers allow digits, comma, '*', '#' and backspace, and a typed dot becomes a
        /// comma.
        /// </summary>
        private void tbTAPITelNr_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '.')
                e.KeyChar = ',';
            if (((e.KeyChar < '0' || e.KeyChar > '9') && e.KeyChar != ',' && e.KeyChar != '*' && e.KeyChar != '#')
            && e.KeyChar != (char)Keys.Back)
                e.Handled = true;
        }

        private void cbGerät_Enter(object sender, EventArgs e)
        {
            ResetErrorProvider();
        }

        private void cbVerbindung_Enter(object sender, EventArgs e)
        {
            ResetErrorProvider();
        }

        /// <summary>
        /// Keeps the bus coupler list in step with a spinner change. The combo handler is detached
        /// during the update so that it does not write the ID back into the spinner. An ID with no
        /// matching entry clears the combo selection.
        /// </summary>
        private void nuEthernetBKID_ValueChanged(object sender, EventArgs e)
        {
            if(cbBuskopplerListe.Items.Count > 0 && cbBuskopplerListe.Visible)
            {
                cbBuskopplerListe.SelectedIndexChanged -= cbBuskopplerListe_SelectedIndexChanged;
                cbBuskopplerListe.SelectedItem = GetBusKoppler((byte)nuEthernetBKID.Value);
                cbBuskopplerListe.SelectedIndexChanged += cbBuskopplerListe_SelectedIndexChanged;
            }
        }
        /// <summary>
        /// Returns the first listed route whose ID matches, or null when there is none.
        /// </summary>
        private Verbindungsweg GetBusKoppler(byte ID)
        {
            foreach (Verbindungsweg VW in cbBuskopplerListe.Items)
            {
                if (VW.ID == ID)
                    return VW;
            }
            return null;
        }

        /// <summary>
        /// Reads the routes from the bus coupler at the Ethernet address and shows them. The entry
        /// matching the spinner's ID is preselected, otherwise the first entry. Either selection
        /// raises cbBuskopplerListe_SelectedIndexChanged, which copies that entry's ID into the
        /// spinner.
        /// </summary>
        private void bReadBuskopplerListe_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            List<Verbindungsweg> VW;
            if (ReadVerbindungswege(out VW))
            {
                cbBuskopplerListe.Items.Clear();
                cbBuskopplerListe.Items.AddRange(VW.ToArray());
                if(cbBuskopplerListe.Items.Count > 0)
                {
                    cbBuskopplerListe.SelectedItem = GetBusKoppler((byte)nuEthernetBKID.Value);
                    if (cbBuskopplerListe.SelectedItem == null)
                    {
                        cbBuskopplerListe.SelectedIndex = 0;
                    }
                }
                cbBuskopplerListe.Visible = true;
                lBuskopplerListe.Visible = true;
            }
            else
            {
                // After a failed read the list stays hidden, so nuEthernetBKID_ValueChanged leaves
                // it alone.
                cbBuskopplerListe.Visible = false;
                lBuskopplerListe.Visible = false;
            }
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Choosing a route sets the spinner to its ID. That raises nuEthernetBKID_ValueChanged,
        /// which reselects the same entry with this handler detached.
        /// </summary>
        private void cbBuskopplerListe_SelectedIndexChanged(object sender, EventArgs e)
        {
            if(cbBuskopplerListe.SelectedItem != null)
            {
                nuEthernetBKID.Value = ((Verbindungsweg)cbBuskopplerListe.SelectedItem).ID;
            }
        }

        private void tbEthernetIPAdresse_TextChanged(object sender, EventArgs e)
        {
            // The read button is usable only while the Ethernet box holds a valid address.
            bReadBuskopplerListe.Enabled = swtools.IsValidIPAddr(tbEthernetIPAdresse.Text);
        }
    }
}
