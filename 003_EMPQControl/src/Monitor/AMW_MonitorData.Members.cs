/*
 * Holds the state of one device's live-value monitor: the settings and communication object it was
 * built with, one read request per data point of that device, and a large set of bindable values.
 * The constructor builds all 35 requests from GR.BK.ID and GR.ID, so it has to run before any
 * request field is used; GR itself is not kept. All properties except Config, SWC and Jetzt route
 * through Wert and Setzen, which store each value in one dictionary under the property's own name,
 * so none of them owns a backing field. An unset property reads as its type's default, and each
 * set notifies listeners through PropertyChanged.
 */
using MesswertAnzeige;
using SWCOM;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace EMPQ_Control.Monitor
{
    /// <summary>
    /// Members of the current values that Update() reads and fills: the device requests, their
    /// status flags, the values, times, texts and display states the view binds to. Every
    /// property raises PropertyChanged when it is set.
    /// </summary>
    public partial class AMW_MonitorData
    {
        /// <summary>
        /// Set from the constructor argument and stored without a null check. This is a plain
        /// auto-property, not routed through Setzen, so replacing it later raises no
        /// PropertyChanged and a view bound to it is not told.
        /// </summary>
        public EMPQ_SETTINGS Config { get; set; }
        /// <summary>
        /// The constructor stores only the reference; none of the request construction below
        /// touches it. Like Config, replacing it raises no PropertyChanged.
        /// </summary>
        public SWCOM_Base SWC { get; set; }
        /// <summary>Start time of the last Update().</summary>
        public DateTime Jetzt { get; set; }

        /// <summary>
        /// The data point numbers of the requests are not in the sources and are chosen here (the
        /// clock is data point 450, which EMPQ_ReadWrite.SyncClock also uses); the
        /// simulated device of the SWCOM stand-in serves the same numbers (stubs/SWCOM/Geraete.txt).
        /// </summary>
        public AMW_MonitorData(EMPQ_SETTINGS Config, Gerät GR, SWCOM_Base SWC)
        {
            // Both references are stored before the requests are built. The request construction
            // reads only GR, so the order of these two steps does not affect the requests.
            this.Config = Config;
            this.SWC = SWC;

            // GR is dereferenced in every Auftrag call, so a null device throws a
            // NullReferenceException here and no object is produced. The clock takes 450, and the
            // other 34 requests take the consecutive numbers 51001 through 51034, one number per
            // field. That makes 35 requests on 35 distinct data points. If two fields were given
            // the same number, both would read the same point.
            SA_Uhrzeit = Auftrag(GR, 450);
            // This request reads the device's own value at 51001. It is independent of
            // BasicSettings.THD_AquireMode in Config, and nothing here copies one into the other.
            SA_THDAquireMode = Auftrag(GR, 51001);
            SA_Alarmflags = Auftrag(GR, 51002);
            // The live effective-value requests (51003, 51004) are kept apart from their interval
            // counterparts (51014, 51015) and extreme counterparts (51021 to 51024). The numbers
            // follow the same order as the field list in the Requests region, so the two lists can
            // be checked against each other line by line.
            SA_Ueff = Auftrag(GR, 51003);
            SA_Ieff = Auftrag(GR, 51004);
            SA_Asymetrie = Auftrag(GR, 51005);
            SA_UI_PEN = Auftrag(GR, 51006);
            SA_THD_UI = Auftrag(GR, 51007);
            SA_Leistung = Auftrag(GR, 51008);
            SA_Leistung50Hz = Auftrag(GR, 51009);
            SA_Flicker = Auftrag(GR, 51010);
            SA_Temperatur = Auftrag(GR, 51011);
            SA_S0_Leistung = Auftrag(GR, 51012);
            SA_S0_Zustand = Auftrag(GR, 51013);
            // The interval requests occupy 51014 to 51020. Power has separate Min, Mittel and Max
            // requests, while THD has only Mittel and Max, so the two groups are not symmetric.
            SA_Ueff_Interv = Auftrag(GR, 51014);
            SA_Ieff_Interv = Auftrag(GR, 51015);
            SA_Leistung_IntervMin = Auftrag(GR, 51016);
            SA_Leistung_IntervMittel = Auftrag(GR, 51017);
            SA_Leistung_IntervMax = Auftrag(GR, 51018);
            SA_THD_UI_IntervMittel = Auftrag(GR, 51019);
            SA_THD_UI_IntervMax = Auftrag(GR, 51020);
            // The extreme requests run from 51021 to 51034 in pairs. Each ExtremMin sits on an odd
            // number and is followed by its ExtremMax on the next even number; for example,
            // temperature uses 51029 and 51030.
            SA_Ueff_ExtremMin = Auftrag(GR, 51021);
            SA_Ueff_ExtremMax = Auftrag(GR, 51022);
            SA_Ieff_ExtremMin = Auftrag(GR, 51023);
            SA_Ieff_ExtremMax = Auftrag(GR, 51024);
            SA_THD_U_ExtremMin = Auftrag(GR, 51025);
            SA_THD_U_ExtremMax = Auftrag(GR, 51026);
            SA_THD_I_ExtremMin = Auftrag(GR, 51027);
            SA_THD_I_ExtremMax = Auftrag(GR, 51028);
            SA_Temperatur_ExtremMin = Auftrag(GR, 51029);
            SA_Temperatur_ExtremMax = Auftrag(GR, 51030);
            SA_Leistung_Freq_Ableitstrom_ExtremMin = Auftrag(GR, 51031);
            SA_Leistung_Freq_Ableitstrom_ExtremMax = Auftrag(GR, 51032);
            SA_Asymtrie_UI_ExtremMin = Auftrag(GR, 51033);
            SA_Asymtrie_UI_ExtremMax = Auftrag(GR, 51034);
        }

        /// <summary>A read request for the data point.</summary>
        static SysAuftrag_Data Auftrag(Gerät GR, ushort Datenpunkt)
        {
            // Builds a read request (AuftragsTyp.Lesen) whose SysID combines GR.BK.ID, GR.ID and
            // the data point, and passes the same three-second span as the third argument to every
            // request. The method is static and keeps no state. Each call creates a new request
            // object, so calling it twice for one data point gives two distinct objects, not a
            // shared one.
            return new SysAuftrag_Data(new SysID(GR.BK.ID, GR.ID, Datenpunkt), AuftragsTyp.Lesen, new TimeSpan(0, 0, 3));
        }

        #region | Requests |

        /// <summary>
        /// Assigned in the constructor, and the fields appear in the same order as the constructor:
        /// clock first, then 51001 to 51034. Each field holds one request object for the lifetime
        /// of the monitor.
        /// </summary>
        SysAuftrag_Data SA_Uhrzeit;
        SysAuftrag_Data SA_THDAquireMode;
        SysAuftrag_Data SA_Alarmflags;
        SysAuftrag_Data SA_Ueff;
        SysAuftrag_Data SA_Ieff;
        SysAuftrag_Data SA_Asymetrie;
        SysAuftrag_Data SA_UI_PEN;
        SysAuftrag_Data SA_THD_UI;
        SysAuftrag_Data SA_Leistung;
        SysAuftrag_Data SA_Leistung50Hz;
        /// <summary>
        /// The flicker request (51010) has no interval or extreme variants among the requests. This
        /// matches the value properties, where the Kz_ and Lz_ values have no Min, Max or Ext
        /// forms.
        /// </summary>
        SysAuftrag_Data SA_Flicker;
        SysAuftrag_Data SA_Temperatur;
        SysAuftrag_Data SA_S0_Leistung;
        SysAuftrag_Data SA_S0_Zustand;
        /// <summary>
        /// Interval requests start here; the extreme requests follow from SA_Ueff_ExtremMin on, so
        /// the field list groups live, interval and extreme reads in that order.
        /// </summary>
        SysAuftrag_Data SA_Ueff_Interv;
        SysAuftrag_Data SA_Ieff_Interv;
        SysAuftrag_Data SA_Leistung_IntervMin;
        SysAuftrag_Data SA_Leistung_IntervMittel;
        SysAuftrag_Data SA_Leistung_IntervMax;
        SysAuftrag_Data SA_THD_UI_IntervMittel;
        SysAuftrag_Data SA_THD_UI_IntervMax;
        SysAuftrag_Data SA_Ueff_ExtremMin;
        SysAuftrag_Data SA_Ueff_ExtremMax;
        SysAuftrag_Data SA_Ieff_ExtremMin;
        SysAuftrag_Data SA_Ieff_ExtremMax;
        SysAuftrag_Data SA_THD_U_ExtremMin;
        SysAuftrag_Data SA_THD_U_ExtremMax;
        SysAuftrag_Data SA_THD_I_ExtremMin;
        SysAuftrag_Data SA_THD_I_ExtremMax;
        SysAuftrag_Data SA_Temperatur_ExtremMin;
        SysAuftrag_Data SA_Temperatur_ExtremMax;
        SysAuftrag_Data SA_Leistung_Freq_Ableitstrom_ExtremMin;
        SysAuftrag_Data SA_Leistung_Freq_Ableitstrom_ExtremMax;
        SysAuftrag_Data SA_Asymtrie_UI_ExtremMin;
        SysAuftrag_Data SA_Asymtrie_UI_ExtremMax;

        #endregion

        #region | Expanded panels of the view: extreme and interval values are read only for these |

        /// <summary>
        /// An unset flag reads false through Wert, so each panel counts as collapsed until its flag
        /// is first set. Setzen does not compare old and new values, so setting the same value
        /// again still raises PropertyChanged.
        /// </summary>
        public bool ExpCosPhi_IsExpanded { get { return Wert<bool>(); } set { Setzen(value); } }
        public bool ExpSpannungPhN_IsExpanded { get { return Wert<bool>(); } set { Setzen(value); } }
        public bool ExpSpannungPhPh_IsExpanded { get { return Wert<bool>(); } set { Setzen(value); } }
        public bool ExpTHDSpannung_IsExpanded { get { return Wert<bool>(); } set { Setzen(value); } }
        public bool ExpStrom_IsExpanded { get { return Wert<bool>(); } set { Setzen(value); } }
        public bool ExpTHDStrom_IsExpanded { get { return Wert<bool>(); } set { Setzen(value); } }
        public bool ExpWirkleistung_IsExpanded { get { return Wert<bool>(); } set { Setzen(value); } }
        public bool ExpBlindleistung_IsExpanded { get { return Wert<bool>(); } set { Setzen(value); } }
        public bool ExpScheinleistung_IsExpanded { get { return Wert<bool>(); } set { Setzen(value); } }
        public bool ExpLeistungsfaktor_IsExpanded { get { return Wert<bool>(); } set { Setzen(value); } }
        public bool ExpTemperatur_IsExpanded { get { return Wert<bool>(); } set { Setzen(value); } }

        #endregion

        #region | Measured values (rSingle of the replies; THD in Absolute mode converted to V/A) |

        /// <summary>
        /// Each value reads 0 until it is first set, so a display bound before the first reply
        /// shows zero rather than a blank. A zero alone cannot tell a real reading from a missing
        /// one; pair it with the matching Status_SA_* flag to tell them apart.
        /// </summary>
        public float U_L1_N { get { return Wert<float>(); } set { Setzen(value); } }
        public float U_L2_N { get { return Wert<float>(); } set { Setzen(value); } }
        public float U_L3_N { get { return Wert<float>(); } set { Setzen(value); } }
        public float U_L1_L2 { get { return Wert<float>(); } set { Setzen(value); } }
        public float U_L2_L3 { get { return Wert<float>(); } set { Setzen(value); } }
        public float U_L3_L1 { get { return Wert<float>(); } set { Setzen(value); } }
        public float I_L1 { get { return Wert<float>(); } set { Setzen(value); } }
        public float I_L2 { get { return Wert<float>(); } set { Setzen(value); } }
        public float I_L3 { get { return Wert<float>(); } set { Setzen(value); } }
        public float I_N { get { return Wert<float>(); } set { Setzen(value); } }
        public float U_Asym { get { return Wert<float>(); } set { Setzen(value); } }
        public float I_Asym { get { return Wert<float>(); } set { Setzen(value); } }
        public float U_N_PE { get { return Wert<float>(); } set { Setzen(value); } }
        public float I_PE { get { return Wert<float>(); } set { Setzen(value); } }
        public float I_Diff { get { return Wert<float>(); } set { Setzen(value); } }
        /// <summary>
        /// The THD values use the same float storage whatever the acquisition mode. The unit shown
        /// with them is held separately in Einheit_THDundHarmU and Einheit_THDundHarmI, and
        /// LabelTHD_U and LabelTHD_I hold the labels. So a change of mode has to update the number,
        /// the unit and the label, each on its own.
        /// </summary>
        public float THD_U_L1_N { get { return Wert<float>(); } set { Setzen(value); } }
        public float THD_U_L2_N { get { return Wert<float>(); } set { Setzen(value); } }
        public float THD_U_L3_N { get { return Wert<float>(); } set { Setzen(value); } }
        public float THD_U_L1_L2 { get { return Wert<float>(); } set { Setzen(value); } }
        public float THD_U_L2_L3 { get { return Wert<float>(); } set { Setzen(value); } }
        public float THD_U_L3_L1 { get { return Wert<float>(); } set { Setzen(value); } }
        public float THD_I_L1 { get { return Wert<float>(); } set { Setzen(value); } }
        public float THD_I_L2 { get { return Wert<float>(); } set { Setzen(value); } }
        public float THD_I_L3 { get { return Wert<float>(); } set { Setzen(value); } }
        public float THD_I_N { get { return Wert<float>(); } set { Setzen(value); } }
        /// <summary>
        /// Per-phase and total (gesamt) values are separate properties. Nothing here derives a
        /// total from its phases, so P_gesamt, S_gesamt, Q_gesamt and LF_gesamt each have to be set
        /// on their own.
        /// </summary>
        public float P_L1 { get { return Wert<float>(); } set { Setzen(value); } }
        public float P_L2 { get { return Wert<float>(); } set { Setzen(value); } }
        public float P_L3 { get { return Wert<float>(); } set { Setzen(value); } }
        public float P_gesamt { get { return Wert<float>(); } set { Setzen(value); } }
        public float S_L1 { get { return Wert<float>(); } set { Setzen(value); } }
        public float S_L2 { get { return Wert<float>(); } set { Setzen(value); } }
        public float S_L3 { get { return Wert<float>(); } set { Setzen(value); } }
        public float S_gesamt { get { return Wert<float>(); } set { Setzen(value); } }
        public float Q_L1 { get { return Wert<float>(); } set { Setzen(value); } }
        public float Q_L2 { get { return Wert<float>(); } set { Setzen(value); } }
        public float Q_L3 { get { return Wert<float>(); } set { Setzen(value); } }
        public float Q_gesamt { get { return Wert<float>(); } set { Setzen(value); } }
        public float LF_L1 { get { return Wert<float>(); } set { Setzen(value); } }
        public float LF_L2 { get { return Wert<float>(); } set { Setzen(value); } }
        public float LF_L3 { get { return Wert<float>(); } set { Setzen(value); } }
        public float LF_gesamt { get { return Wert<float>(); } set { Setzen(value); } }
        public float Frequenz { get { return Wert<float>(); } set { Setzen(value); } }
        /// <summary>
        /// The Q50 values pair by name with SA_Leistung50Hz (51009), not with SA_Leistung (51008).
        /// They have no Min, Mittel, Max or extreme variants.
        /// </summary>
        public float Q50_L1 { get { return Wert<float>(); } set { Setzen(value); } }
        public float Q50_L2 { get { return Wert<float>(); } set { Setzen(value); } }
        public float Q50_L3 { get { return Wert<float>(); } set { Setzen(value); } }
        public float Q50_gesamt { get { return Wert<float>(); } set { Setzen(value); } }
        public float CosPhi_L1 { get { return Wert<float>(); } set { Setzen(value); } }
        public float CosPhi_L2 { get { return Wert<float>(); } set { Setzen(value); } }
        public float CosPhi_L3 { get { return Wert<float>(); } set { Setzen(value); } }
        public float CosPhi_gesamt { get { return Wert<float>(); } set { Setzen(value); } }
        /// <summary>
        /// Cos phi has interval Min, Mittel and Max both per phase and for the total. Nothing
        /// checks that Min is no larger than Mittel or that Mittel is no larger than Max; the view
        /// shows whatever the last set left.
        /// </summary>
        public float CosPhi_L1_Min { get { return Wert<float>(); } set { Setzen(value); } }
        public float CosPhi_L2_Min { get { return Wert<float>(); } set { Setzen(value); } }
        public float CosPhi_L3_Min { get { return Wert<float>(); } set { Setzen(value); } }
        public float CosPhi_gesamt_Min { get { return Wert<float>(); } set { Setzen(value); } }
        public float CosPhi_L1_Mittel { get { return Wert<float>(); } set { Setzen(value); } }
        public float CosPhi_L2_Mittel { get { return Wert<float>(); } set { Setzen(value); } }
        public float CosPhi_L3_Mittel { get { return Wert<float>(); } set { Setzen(value); } }
        public float CosPhi_gesamt_Mittel { get { return Wert<float>(); } set { Setzen(value); } }
        public float CosPhi_L1_Max { get { return Wert<float>(); } set { Setzen(value); } }
        public float CosPhi_L2_Max { get { return Wert<float>(); } set { Setzen(value); } }
        public float CosPhi_L3_Max { get { return Wert<float>(); } set { Setzen(value); } }
        public float CosPhi_gesamt_Max { get { return Wert<float>(); } set { Setzen(value); } }
        /// <summary>
        /// Only the total cos phi has extreme values; there are no per-phase CosPhi ExtMin or
        /// ExtMax properties. Their times are held in TS_CosPhiGes_ExtMin and TS_CosPhiGes_ExtMax.
        /// </summary>
        public float CosPhiGes_ExtMin { get { return Wert<float>(); } set { Setzen(value); } }
        public float CosPhiGes_ExtMax { get { return Wert<float>(); } set { Setzen(value); } }
        /// <summary>
        /// Kz and Lz values exist per phase only. There is no total for them, and no Min, Mittel,
        /// Max or extreme variant.
        /// </summary>
        public float Kz_Flicker_L1 { get { return Wert<float>(); } set { Setzen(value); } }
        public float Kz_Flicker_L2 { get { return Wert<float>(); } set { Setzen(value); } }
        public float Kz_Flicker_L3 { get { return Wert<float>(); } set { Setzen(value); } }
        public float Lz_Flicker_L1 { get { return Wert<float>(); } set { Setzen(value); } }
        public float Lz_Flicker_L2 { get { return Wert<float>(); } set { Setzen(value); } }
        public float Lz_Flicker_L3 { get { return Wert<float>(); } set { Setzen(value); } }
        /// <summary>
        /// Min, Mittel and Max are three independent properties per quantity, each stored under its
        /// own name. A partial update can therefore leave Min from one reply next to Max from
        /// another.
        /// </summary>
        public float U_L1_N_Min { get { return Wert<float>(); } set { Setzen(value); } }
        public float U_L2_N_Min { get { return Wert<float>(); } set { Setzen(value); } }
        public float U_L3_N_Min { get { return Wert<float>(); } set { Setzen(value); } }
        public float U_L1_N_Mittel { get { return Wert<float>(); } set { Setzen(value); } }
        public float U_L2_N_Mittel { get { return Wert<float>(); } set { Setzen(value); } }
        public float U_L3_N_Mittel { get { return Wert<float>(); } set { Setzen(value); } }
        public float U_L1_N_Max { get { return Wert<float>(); } set { Setzen(value); } }
        public float U_L2_N_Max { get { return Wert<float>(); } set { Setzen(value); } }
        public float U_L3_N_Max { get { return Wert<float>(); } set { Setzen(value); } }
        public float U_N_PE_Min { get { return Wert<float>(); } set { Setzen(value); } }
        public float U_N_PE_Mittel { get { return Wert<float>(); } set { Setzen(value); } }
        public float U_N_PE_Max { get { return Wert<float>(); } set { Setzen(value); } }
        public float U_Asym_Mittel { get { return Wert<float>(); } set { Setzen(value); } }
        public float U_Asym_Max { get { return Wert<float>(); } set { Setzen(value); } }
        /// <summary>
        /// Each ExtMin or ExtMax value has a TS_ time-stamp property with the same suffix in the
        /// Times region. Set both together: a value left over from an older reply next to a newer
        /// time would show a mismatched pair.
        /// </summary>
        public float U_N_PE_ExtMin { get { return Wert<float>(); } set { Setzen(value); } }
        public float U_L1_N_ExtMin { get { return Wert<float>(); } set { Setzen(value); } }
        public float U_L2_N_ExtMin { get { return Wert<float>(); } set { Setzen(value); } }
        public float U_L3_N_ExtMin { get { return Wert<float>(); } set { Setzen(value); } }
        public float U_Asym_ExtMin { get { return Wert<float>(); } set { Setzen(value); } }
        public float U_N_PE_ExtMax { get { return Wert<float>(); } set { Setzen(value); } }
        public float U_L1_N_ExtMax { get { return Wert<float>(); } set { Setzen(value); } }
        public float U_L2_N_ExtMax { get { return Wert<float>(); } set { Setzen(value); } }
        public float U_L3_N_ExtMax { get { return Wert<float>(); } set { Setzen(value); } }
        public float U_Asym_ExtMax { get { return Wert<float>(); } set { Setzen(value); } }
        public float Frequenz_ExtMin { get { return Wert<float>(); } set { Setzen(value); } }
        public float Frequenz_ExtMax { get { return Wert<float>(); } set { Setzen(value); } }
        public float U_L1_L2_Min { get { return Wert<float>(); } set { Setzen(value); } }
        public float U_L2_L3_Min { get { return Wert<float>(); } set { Setzen(value); } }
        public float U_L3_L1_Min { get { return Wert<float>(); } set { Setzen(value); } }
        public float U_L1_L2_Mittel { get { return Wert<float>(); } set { Setzen(value); } }
        public float U_L2_L3_Mittel { get { return Wert<float>(); } set { Setzen(value); } }
        public float U_L3_L1_Mittel { get { return Wert<float>(); } set { Setzen(value); } }
        public float U_L1_L2_Max { get { return Wert<float>(); } set { Setzen(value); } }
        public float U_L2_L3_Max { get { return Wert<float>(); } set { Setzen(value); } }
        public float U_L3_L1_Max { get { return Wert<float>(); } set { Setzen(value); } }
        /// <summary>
        /// The phase-to-phase voltages have extreme values per pair (L1_L2, L2_L3, L3_L1) but no
        /// asymmetry or N-PE counterpart of their own. Those belong to the phase-to-neutral group
        /// above.
        /// </summary>
        public float U_L1_L2_ExtMin { get { return Wert<float>(); } set { Setzen(value); } }
        public float U_L2_L3_ExtMin { get { return Wert<float>(); } set { Setzen(value); } }
        public float U_L3_L1_ExtMin { get { return Wert<float>(); } set { Setzen(value); } }
        public float U_L1_L2_ExtMax { get { return Wert<float>(); } set { Setzen(value); } }
        public float U_L2_L3_ExtMax { get { return Wert<float>(); } set { Setzen(value); } }
        public float U_L3_L1_ExtMax { get { return Wert<float>(); } set { Setzen(value); } }
        public float THD_U_L1_N_Mittel { get { return Wert<float>(); } set { Setzen(value); } }
        public float THD_U_L2_N_Mittel { get { return Wert<float>(); } set { Setzen(value); } }
        public float THD_U_L3_N_Mittel { get { return Wert<float>(); } set { Setzen(value); } }
        public float THD_U_L1_L2_Mittel { get { return Wert<float>(); } set { Setzen(value); } }
        public float THD_U_L2_L3_Mittel { get { return Wert<float>(); } set { Setzen(value); } }
        public float THD_U_L3_L1_Mittel { get { return Wert<float>(); } set { Setzen(value); } }
        public float THD_U_L1_N_Max { get { return Wert<float>(); } set { Setzen(value); } }
        public float THD_U_L2_N_Max { get { return Wert<float>(); } set { Setzen(value); } }
        public float THD_U_L3_N_Max { get { return Wert<float>(); } set { Setzen(value); } }
        public float THD_U_L1_L2_Max { get { return Wert<float>(); } set { Setzen(value); } }
        public float THD_U_L2_L3_Max { get { return Wert<float>(); } set { Setzen(value); } }
        public float THD_U_L3_L1_Max { get { return Wert<float>(); } set { Setzen(value); } }
        public float THD_U_L1_L2_ExtMin { get { return Wert<float>(); } set { Setzen(value); } }
        public float THD_U_L2_L3_ExtMin { get { return Wert<float>(); } set { Setzen(value); } }
        public float THD_U_L3_L1_ExtMin { get { return Wert<float>(); } set { Setzen(value); } }
        public float THD_U_L1_N_ExtMin { get { return Wert<float>(); } set { Setzen(value); } }
        public float THD_U_L2_N_ExtMin { get { return Wert<float>(); } set { Setzen(value); } }
        public float THD_U_L3_N_ExtMin { get { return Wert<float>(); } set { Setzen(value); } }
        public float THD_U_L1_L2_ExtMax { get { return Wert<float>(); } set { Setzen(value); } }
        public float THD_U_L2_L3_ExtMax { get { return Wert<float>(); } set { Setzen(value); } }
        public float THD_U_L3_L1_ExtMax { get { return Wert<float>(); } set { Setzen(value); } }
        public float THD_U_L1_N_ExtMax { get { return Wert<float>(); } set { Setzen(value); } }
        public float THD_U_L2_N_ExtMax { get { return Wert<float>(); } set { Setzen(value); } }
        public float THD_U_L3_N_ExtMax { get { return Wert<float>(); } set { Setzen(value); } }
        public float I_L1_Min { get { return Wert<float>(); } set { Setzen(value); } }
        public float I_L2_Min { get { return Wert<float>(); } set { Setzen(value); } }
        public float I_L3_Min { get { return Wert<float>(); } set { Setzen(value); } }
        public float I_N_Min { get { return Wert<float>(); } set { Setzen(value); } }
        public float I_L1_Mittel { get { return Wert<float>(); } set { Setzen(value); } }
        public float I_L2_Mittel { get { return Wert<float>(); } set { Setzen(value); } }
        public float I_L3_Mittel { get { return Wert<float>(); } set { Setzen(value); } }
        public float I_N_Mittel { get { return Wert<float>(); } set { Setzen(value); } }
        public float I_L1_Max { get { return Wert<float>(); } set { Setzen(value); } }
        public float I_L2_Max { get { return Wert<float>(); } set { Setzen(value); } }
        public float I_L3_Max { get { return Wert<float>(); } set { Setzen(value); } }
        public float I_N_Max { get { return Wert<float>(); } set { Setzen(value); } }
        public float I_PE_Min { get { return Wert<float>(); } set { Setzen(value); } }
        /// <summary>
        /// I_Diff has Min, Mittel and Max and its own ExtMin and ExtMax with time stamps, but it
        /// appears in no Status_SA_* name. Which request carries it cannot be read from this class.
        /// </summary>
        public float I_Diff_Min { get { return Wert<float>(); } set { Setzen(value); } }
        public float I_PE_Mittel { get { return Wert<float>(); } set { Setzen(value); } }
        public float I_Diff_Mittel { get { return Wert<float>(); } set { Setzen(value); } }
        public float I_PE_Max { get { return Wert<float>(); } set { Setzen(value); } }
        public float I_Diff_Max { get { return Wert<float>(); } set { Setzen(value); } }
        public float I_Asym_Mittel { get { return Wert<float>(); } set { Setzen(value); } }
        public float I_Asym_Max { get { return Wert<float>(); } set { Setzen(value); } }
        public float I_L1_ExtMin { get { return Wert<float>(); } set { Setzen(value); } }
        public float I_L2_ExtMin { get { return Wert<float>(); } set { Setzen(value); } }
        public float I_L3_ExtMin { get { return Wert<float>(); } set { Setzen(value); } }
        public float I_N_ExtMin { get { return Wert<float>(); } set { Setzen(value); } }
        public float I_PE_ExtMin { get { return Wert<float>(); } set { Setzen(value); } }
        public float I_Asym_ExtMin { get { return Wert<float>(); } set { Setzen(value); } }
        public float I_L1_ExtMax { get { return Wert<float>(); } set { Setzen(value); } }
        public float I_L2_ExtMax { get { return Wert<float>(); } set { Setzen(value); } }
        public float I_L3_ExtMax { get { return Wert<float>(); } set { Setzen(value); } }
        public float I_N_ExtMax { get { return Wert<float>(); } set { Setzen(value); } }
        public float I_PE_ExtMax { get { return Wert<float>(); } set { Setzen(value); } }
        public float I_Asym_ExtMax { get { return Wert<float>(); } set { Setzen(value); } }
        public float I_Diff_ExtMin { get { return Wert<float>(); } set { Setzen(value); } }
        public float I_Diff_ExtMax { get { return Wert<float>(); } set { Setzen(value); } }
        public float THD_I_L1_Mittel { get { return Wert<float>(); } set { Setzen(value); } }
        public float THD_I_L2_Mittel { get { return Wert<float>(); } set { Setzen(value); } }
        public float THD_I_L3_Mittel { get { return Wert<float>(); } set { Setzen(value); } }
        public float THD_I_N_Mittel { get { return Wert<float>(); } set { Setzen(value); } }
        public float THD_I_L1_Max { get { return Wert<float>(); } set { Setzen(value); } }
        public float THD_I_L2_Max { get { return Wert<float>(); } set { Setzen(value); } }
        public float THD_I_L3_Max { get { return Wert<float>(); } set { Setzen(value); } }
        public float THD_I_N_Max { get { return Wert<float>(); } set { Setzen(value); } }
        public float THD_I_L1_ExtMin { get { return Wert<float>(); } set { Setzen(value); } }
        public float THD_I_L2_ExtMin { get { return Wert<float>(); } set { Setzen(value); } }
        public float THD_I_L3_ExtMin { get { return Wert<float>(); } set { Setzen(value); } }
        public float THD_I_N_ExtMin { get { return Wert<float>(); } set { Setzen(value); } }
        public float THD_I_L1_ExtMax { get { return Wert<float>(); } set { Setzen(value); } }
        public float THD_I_L2_ExtMax { get { return Wert<float>(); } set { Setzen(value); } }
        public float THD_I_L3_ExtMax { get { return Wert<float>(); } set { Setzen(value); } }
        public float THD_I_N_ExtMax { get { return Wert<float>(); } set { Setzen(value); } }
        public float P_L1_Min { get { return Wert<float>(); } set { Setzen(value); } }
        public float P_L2_Min { get { return Wert<float>(); } set { Setzen(value); } }
        public float P_L3_Min { get { return Wert<float>(); } set { Setzen(value); } }
        public float P_gesamt_Min { get { return Wert<float>(); } set { Setzen(value); } }
        public float P_L1_Mittel { get { return Wert<float>(); } set { Setzen(value); } }
        public float P_L2_Mittel { get { return Wert<float>(); } set { Setzen(value); } }
        public float P_L3_Mittel { get { return Wert<float>(); } set { Setzen(value); } }
        public float P_gesamt_Mittel { get { return Wert<float>(); } set { Setzen(value); } }
        public float P_L1_Max { get { return Wert<float>(); } set { Setzen(value); } }
        public float P_L2_Max { get { return Wert<float>(); } set { Setzen(value); } }
        public float P_L3_Max { get { return Wert<float>(); } set { Setzen(value); } }
        public float P_gesamt_Max { get { return Wert<float>(); } set { Setzen(value); } }
        public float P_gesamt_ExtMin { get { return Wert<float>(); } set { Setzen(value); } }
        public float P_gesamt_ExtMax { get { return Wert<float>(); } set { Setzen(value); } }
        public float Q_L1_Min { get { return Wert<float>(); } set { Setzen(value); } }
        public float Q_L2_Min { get { return Wert<float>(); } set { Setzen(value); } }
        public float Q_L3_Min { get { return Wert<float>(); } set { Setzen(value); } }
        public float Q_gesamt_Min { get { return Wert<float>(); } set { Setzen(value); } }
        public float Q_L1_Mittel { get { return Wert<float>(); } set { Setzen(value); } }
        public float Q_L2_Mittel { get { return Wert<float>(); } set { Setzen(value); } }
        public float Q_L3_Mittel { get { return Wert<float>(); } set { Setzen(value); } }
        public float Q_gesamt_Mittel { get { return Wert<float>(); } set { Setzen(value); } }
        public float Q_L1_Max { get { return Wert<float>(); } set { Setzen(value); } }
        public float Q_L2_Max { get { return Wert<float>(); } set { Setzen(value); } }
        public float Q_L3_Max { get { return Wert<float>(); } set { Setzen(value); } }
        public float Q_gesamt_Max { get { return Wert<float>(); } set { Setzen(value); } }
        public float Q_gesamt_ExtMin { get { return Wert<float>(); } set { Setzen(value); } }
        public float Q_gesamt_ExtMax { get { return Wert<float>(); } set { Setzen(value); } }
        public float S_L1_Min { get { return Wert<float>(); } set { Setzen(value); } }
        public float S_L2_Min { get { return Wert<float>(); } set { Setzen(value); } }
        public float S_L3_Min { get { return Wert<float>(); } set { Setzen(value); } }
        public float S_gesamt_Min { get { return Wert<float>(); } set { Setzen(value); } }
        public float S_L1_Mittel { get { return Wert<float>(); } set { Setzen(value); } }
        public float S_L2_Mittel { get { return Wert<float>(); } set { Setzen(value); } }
        public float S_L3_Mittel { get { return Wert<float>(); } set { Setzen(value); } }
        public float S_gesamt_Mittel { get { return Wert<float>(); } set { Setzen(value); } }
        public float S_L1_Max { get { return Wert<float>(); } set { Setzen(value); } }
        public float S_L2_Max { get { return Wert<float>(); } set { Setzen(value); } }
        public float S_L3_Max { get { return Wert<float>(); } set { Setzen(value); } }
        public float S_gesamt_Max { get { return Wert<float>(); } set { Setzen(value); } }
        public float S_gesamt_ExtMin { get { return Wert<float>(); } set { Setzen(value); } }
        public float S_gesamt_ExtMax { get { return Wert<float>(); } set { Setzen(value); } }
        public float LF_L1_Min { get { return Wert<float>(); } set { Setzen(value); } }
        public float LF_L2_Min { get { return Wert<float>(); } set { Setzen(value); } }
        public float LF_L3_Min { get { return Wert<float>(); } set { Setzen(value); } }
        public float LF_gesamt_Min { get { return Wert<float>(); } set { Setzen(value); } }
        /// <summary>
        /// Frequency Min, Mittel and Max are declared among the power-factor values. Declaration
        /// order has no effect, because Wert and Setzen look values up by property name.
        /// </summary>
        public float Frequenz_Min { get { return Wert<float>(); } set { Setzen(value); } }
        public float LF_L1_Mittel { get { return Wert<float>(); } set { Setzen(value); } }
        public float LF_L2_Mittel { get { return Wert<float>(); } set { Setzen(value); } }
        public float LF_L3_Mittel { get { return Wert<float>(); } set { Setzen(value); } }
        public float LF_gesamt_Mittel { get { return Wert<float>(); } set { Setzen(value); } }
        public float Frequenz_Mittel { get { return Wert<float>(); } set { Setzen(value); } }
        public float LF_L1_Max { get { return Wert<float>(); } set { Setzen(value); } }
        public float LF_L2_Max { get { return Wert<float>(); } set { Setzen(value); } }
        public float LF_L3_Max { get { return Wert<float>(); } set { Setzen(value); } }
        public float LF_gesamt_Max { get { return Wert<float>(); } set { Setzen(value); } }
        public float Frequenz_Max { get { return Wert<float>(); } set { Setzen(value); } }
        /// <summary>
        /// The temperature and its interval and extreme values are floats like the rest. Whether
        /// the display is shown is held separately in Visibility_Temperaturanzeige. The sensor's
        /// input state is held in Status_TemperaturEingang and Fehler_Temperaturfühler.
        /// </summary>
        public float Temperatur { get { return Wert<float>(); } set { Setzen(value); } }
        public float Temperatur_Min { get { return Wert<float>(); } set { Setzen(value); } }
        public float Temperatur_Mittel { get { return Wert<float>(); } set { Setzen(value); } }
        public float Temperatur_Max { get { return Wert<float>(); } set { Setzen(value); } }
        public float Temperatur_ExtMin { get { return Wert<float>(); } set { Setzen(value); } }
        public float Temperatur_ExtMax { get { return Wert<float>(); } set { Setzen(value); } }
        /// <summary>
        /// One power value for each S0 input E1 to E3, matching the three S0_INPUT entries a new
        /// EMPQ_SETTINGS holds. Their names and units sit in S0_Leistung_E*_Name and
        /// S0_Leistung_E*_Einheit. Each input has only a Mittel variant, with no Min or Max.
        /// </summary>
        public float S0_Leistung_E1 { get { return Wert<float>(); } set { Setzen(value); } }
        public float S0_Leistung_E2 { get { return Wert<float>(); } set { Setzen(value); } }
        public float S0_Leistung_E3 { get { return Wert<float>(); } set { Setzen(value); } }
        public float S0_Leistung_E1_Mittel { get { return Wert<float>(); } set { Setzen(value); } }
        public float S0_Leistung_E2_Mittel { get { return Wert<float>(); } set { Setzen(value); } }
        public float S0_Leistung_E3_Mittel { get { return Wert<float>(); } set { Setzen(value); } }

        #endregion

        #region | Times: device clock and the time stamp of each extreme value and of the last extreme value reset |

        /// <summary>
        /// An unset time reads as default(DateTime), which is DateTime.MinValue. A view bound
        /// before any reply therefore gets that earliest date rather than an empty field.
        /// </summary>
        public DateTime EMPQ_Zeit { get { return Wert<DateTime>(); } set { Setzen(value); } }
        public DateTime TS_CosPhiGes_ExtMin { get { return Wert<DateTime>(); } set { Setzen(value); } }
        public DateTime TS_CosPhiGes_ExtMax { get { return Wert<DateTime>(); } set { Setzen(value); } }
        /// <summary>
        /// Unlike the TS_*_Ext* stamps, this one pairs with no value property of its own.
        /// </summary>
        public DateTime TS_ExtremwertReset { get { return Wert<DateTime>(); } set { Setzen(value); } }
        public DateTime TS_U_N_PE_ExtMin { get { return Wert<DateTime>(); } set { Setzen(value); } }
        public DateTime TS_U_L1_N_ExtMin { get { return Wert<DateTime>(); } set { Setzen(value); } }
        public DateTime TS_U_L2_N_ExtMin { get { return Wert<DateTime>(); } set { Setzen(value); } }
        public DateTime TS_U_L3_N_ExtMin { get { return Wert<DateTime>(); } set { Setzen(value); } }
        public DateTime TS_U_Asym_ExtMin { get { return Wert<DateTime>(); } set { Setzen(value); } }
        public DateTime TS_U_N_PE_ExtMax { get { return Wert<DateTime>(); } set { Setzen(value); } }
        public DateTime TS_U_L1_N_ExtMax { get { return Wert<DateTime>(); } set { Setzen(value); } }
        public DateTime TS_U_L2_N_ExtMax { get { return Wert<DateTime>(); } set { Setzen(value); } }
        public DateTime TS_U_L3_N_ExtMax { get { return Wert<DateTime>(); } set { Setzen(value); } }
        public DateTime TS_U_Asym_ExtMax { get { return Wert<DateTime>(); } set { Setzen(value); } }
        public DateTime TS_Frequenz_ExtMin { get { return Wert<DateTime>(); } set { Setzen(value); } }
        public DateTime TS_Frequenz_ExtMax { get { return Wert<DateTime>(); } set { Setzen(value); } }
        public DateTime TS_U_L1_L2_ExtMin { get { return Wert<DateTime>(); } set { Setzen(value); } }
        public DateTime TS_U_L2_L3_ExtMin { get { return Wert<DateTime>(); } set { Setzen(value); } }
        public DateTime TS_U_L3_L1_ExtMin { get { return Wert<DateTime>(); } set { Setzen(value); } }
        public DateTime TS_U_L1_L2_ExtMax { get { return Wert<DateTime>(); } set { Setzen(value); } }
        public DateTime TS_U_L2_L3_ExtMax { get { return Wert<DateTime>(); } set { Setzen(value); } }
        public DateTime TS_U_L3_L1_ExtMax { get { return Wert<DateTime>(); } set { Setzen(value); } }
        public DateTime TS_THD_U_L1_L2_ExtMin { get { return Wert<DateTime>(); } set { Setzen(value); } }
        public DateTime TS_THD_U_L2_L3_ExtMin { get { return Wert<DateTime>(); } set { Setzen(value); } }
        public DateTime TS_THD_U_L3_L1_ExtMin { get { return Wert<DateTime>(); } set { Setzen(value); } }
        public DateTime TS_THD_U_L1_N_ExtMin { get { return Wert<DateTime>(); } set { Setzen(value); } }
        public DateTime TS_THD_U_L2_N_ExtMin { get { return Wert<DateTime>(); } set { Setzen(value); } }
        public DateTime TS_THD_U_L3_N_ExtMin { get { return Wert<DateTime>(); } set { Setzen(value); } }
        public DateTime TS_THD_U_L1_L2_ExtMax { get { return Wert<DateTime>(); } set { Setzen(value); } }
        public DateTime TS_THD_U_L2_L3_ExtMax { get { return Wert<DateTime>(); } set { Setzen(value); } }
        public DateTime TS_THD_U_L3_L1_ExtMax { get { return Wert<DateTime>(); } set { Setzen(value); } }
        public DateTime TS_THD_U_L1_N_ExtMax { get { return Wert<DateTime>(); } set { Setzen(value); } }
        public DateTime TS_THD_U_L2_N_ExtMax { get { return Wert<DateTime>(); } set { Setzen(value); } }
        public DateTime TS_THD_U_L3_N_ExtMax { get { return Wert<DateTime>(); } set { Setzen(value); } }
        public DateTime TS_I_L1_ExtMin { get { return Wert<DateTime>(); } set { Setzen(value); } }
        public DateTime TS_I_L2_ExtMin { get { return Wert<DateTime>(); } set { Setzen(value); } }
        public DateTime TS_I_L3_ExtMin { get { return Wert<DateTime>(); } set { Setzen(value); } }
        public DateTime TS_I_N_ExtMin { get { return Wert<DateTime>(); } set { Setzen(value); } }
        public DateTime TS_I_PE_ExtMin { get { return Wert<DateTime>(); } set { Setzen(value); } }
        public DateTime TS_I_Asym_ExtMin { get { return Wert<DateTime>(); } set { Setzen(value); } }
        public DateTime TS_I_L1_ExtMax { get { return Wert<DateTime>(); } set { Setzen(value); } }
        public DateTime TS_I_L2_ExtMax { get { return Wert<DateTime>(); } set { Setzen(value); } }
        public DateTime TS_I_L3_ExtMax { get { return Wert<DateTime>(); } set { Setzen(value); } }
        public DateTime TS_I_N_ExtMax { get { return Wert<DateTime>(); } set { Setzen(value); } }
        public DateTime TS_I_PE_ExtMax { get { return Wert<DateTime>(); } set { Setzen(value); } }
        public DateTime TS_I_Asym_ExtMax { get { return Wert<DateTime>(); } set { Setzen(value); } }
        public DateTime TS_I_Diff_ExtMin { get { return Wert<DateTime>(); } set { Setzen(value); } }
        public DateTime TS_I_Diff_ExtMax { get { return Wert<DateTime>(); } set { Setzen(value); } }
        public DateTime TS_THD_I_L1_ExtMin { get { return Wert<DateTime>(); } set { Setzen(value); } }
        public DateTime TS_THD_I_L2_ExtMin { get { return Wert<DateTime>(); } set { Setzen(value); } }
        public DateTime TS_THD_I_L3_ExtMin { get { return Wert<DateTime>(); } set { Setzen(value); } }
        public DateTime TS_THD_I_N_ExtMin { get { return Wert<DateTime>(); } set { Setzen(value); } }
        public DateTime TS_THD_I_L1_ExtMax { get { return Wert<DateTime>(); } set { Setzen(value); } }
        public DateTime TS_THD_I_L2_ExtMax { get { return Wert<DateTime>(); } set { Setzen(value); } }
        public DateTime TS_THD_I_L3_ExtMax { get { return Wert<DateTime>(); } set { Setzen(value); } }
        public DateTime TS_THD_I_N_ExtMax { get { return Wert<DateTime>(); } set { Setzen(value); } }
        public DateTime TS_P_gesamt_ExtMin { get { return Wert<DateTime>(); } set { Setzen(value); } }
        public DateTime TS_P_gesamt_ExtMax { get { return Wert<DateTime>(); } set { Setzen(value); } }
        public DateTime TS_Q_gesamt_ExtMin { get { return Wert<DateTime>(); } set { Setzen(value); } }
        public DateTime TS_Q_gesamt_ExtMax { get { return Wert<DateTime>(); } set { Setzen(value); } }
        public DateTime TS_S_gesamt_ExtMin { get { return Wert<DateTime>(); } set { Setzen(value); } }
        public DateTime TS_S_gesamt_ExtMax { get { return Wert<DateTime>(); } set { Setzen(value); } }
        public DateTime TS_Temperatur_ExtMin { get { return Wert<DateTime>(); } set { Setzen(value); } }
        public DateTime TS_Temperatur_ExtMax { get { return Wert<DateTime>(); } set { Setzen(value); } }

        #endregion

        #region | Texts: labels, units, names from the settings, tool tip |

        /// <summary>
        /// An unset text reads null, not an empty string, because default(string) is null. Code
        /// that concatenates these texts or takes their length must allow for that.
        /// </summary>
        public string Intervalldauer { get { return Wert<string>(); } set { Setzen(value); } }
        public string LabelTHD_U { get { return Wert<string>(); } set { Setzen(value); } }
        public string LabelTHD_I { get { return Wert<string>(); } set { Setzen(value); } }
        public string Einheit_THDundHarmU { get { return Wert<string>(); } set { Setzen(value); } }
        public string Einheit_THDundHarmI { get { return Wert<string>(); } set { Setzen(value); } }
        public string LabelUx { get { return Wert<string>(); } set { Setzen(value); } }
        public string LabelIx { get { return Wert<string>(); } set { Setzen(value); } }
        /// <summary>
        /// Holds the text that goes with St_TimeError. The two are set independently, so changing
        /// the mode does not change or clear the text.
        /// </summary>
        public string Tooltip_TimeError { get { return Wert<string>(); } set { Setzen(value); } }
        public string Temperatur_Name { get { return Wert<string>(); } set { Setzen(value); } }
        /// <summary>
        /// Names for five indicators: inputs E1 to E3 and outputs A1 and A2. These match the IDs
        /// and names a new EMPQ_SETTINGS gives its S0_INPUT and S0_OUTPUT entries. The alarm relay
        /// has a Str_ text and a display mode but no _Name property.
        /// </summary>
        public string S0_Zustand_E1_Name { get { return Wert<string>(); } set { Setzen(value); } }
        public string S0_Zustand_E2_Name { get { return Wert<string>(); } set { Setzen(value); } }
        public string S0_Zustand_E3_Name { get { return Wert<string>(); } set { Setzen(value); } }
        public string S0_Zustand_A1_Name { get { return Wert<string>(); } set { Setzen(value); } }
        public string S0_Zustand_A2_Name { get { return Wert<string>(); } set { Setzen(value); } }
        public string S0_Leistung_E1_Name { get { return Wert<string>(); } set { Setzen(value); } }
        public string S0_Leistung_E2_Name { get { return Wert<string>(); } set { Setzen(value); } }
        public string S0_Leistung_E3_Name { get { return Wert<string>(); } set { Setzen(value); } }
        public string S0_Leistung_E1_Einheit { get { return Wert<string>(); } set { Setzen(value); } }
        public string S0_Leistung_E2_Einheit { get { return Wert<string>(); } set { Setzen(value); } }
        public string S0_Leistung_E3_Einheit { get { return Wert<string>(); } set { Setzen(value); } }
        /// <summary>
        /// The state texts are strings kept apart from the S0_Zustand_* display modes below.
        /// Setting one does not set the other.
        /// </summary>
        public string Str_S0_Zustand_E1 { get { return Wert<string>(); } set { Setzen(value); } }
        public string Str_S0_Zustand_E2 { get { return Wert<string>(); } set { Setzen(value); } }
        public string Str_S0_Zustand_E3 { get { return Wert<string>(); } set { Setzen(value); } }
        public string Str_S0_Zustand_A1 { get { return Wert<string>(); } set { Setzen(value); } }
        public string Str_S0_Zustand_A2 { get { return Wert<string>(); } set { Setzen(value); } }
        public string Str_S0_Zustand_AlarmRel { get { return Wert<string>(); } set { Setzen(value); } }

        #endregion

        #region | Display modes of the clock, fault and S0 state indicators |

        /// <summary>
        /// An unset mode reads as default(ValueDisplayMode), the member whose underlying value is
        /// zero. The view keeps that mode until the first set.
        /// </summary>
        public ValueDisplayMode St_TimeError { get { return Wert<ValueDisplayMode>(); } set { Setzen(value); } }
        public ValueDisplayMode Fehler_Zeitserver { get { return Wert<ValueDisplayMode>(); } set { Setzen(value); } }
        public ValueDisplayMode Fehler_Temperaturfühler { get { return Wert<ValueDisplayMode>(); } set { Setzen(value); } }
        /// <summary>
        /// Each S0 indicator splits into three independent properties: this mode, a Str_ text and,
        /// for E1 to E3 and A1 and A2, a _Name. Only together do they describe one indicator.
        /// </summary>
        public ValueDisplayMode S0_Zustand_E1 { get { return Wert<ValueDisplayMode>(); } set { Setzen(value); } }
        public ValueDisplayMode S0_Zustand_E2 { get { return Wert<ValueDisplayMode>(); } set { Setzen(value); } }
        public ValueDisplayMode S0_Zustand_E3 { get { return Wert<ValueDisplayMode>(); } set { Setzen(value); } }
        public ValueDisplayMode S0_Zustand_A1 { get { return Wert<ValueDisplayMode>(); } set { Setzen(value); } }
        public ValueDisplayMode S0_Zustand_A2 { get { return Wert<ValueDisplayMode>(); } set { Setzen(value); } }
        public ValueDisplayMode S0_Zustand_AlarmRel { get { return Wert<ValueDisplayMode>(); } set { Setzen(value); } }

        #endregion

        #region | Visibility of the temperature display and of the S0 counters |

        /// <summary>
        /// An unset Visibility reads as Visible, because Visible is the zero value of
        /// System.Windows.Visibility. The temperature display and every counter are therefore shown
        /// until something sets Collapsed or Hidden.
        /// </summary>
        public System.Windows.Visibility Visibility_Temperaturanzeige { get { return Wert<System.Windows.Visibility>(); } set { Setzen(value); } }
        /// <summary>
        /// Nothing here links the overall S0_CountersVisible to the three per-input flags. Hiding
        /// all counters and hiding one counter are separate sets.
        /// </summary>
        public System.Windows.Visibility S0_CountersVisible { get { return Wert<System.Windows.Visibility>(); } set { Setzen(value); } }
        public System.Windows.Visibility S0_E1_CounterVisible { get { return Wert<System.Windows.Visibility>(); } set { Setzen(value); } }
        public System.Windows.Visibility S0_E2_CounterVisible { get { return Wert<System.Windows.Visibility>(); } set { Setzen(value); } }
        public System.Windows.Visibility S0_E3_CounterVisible { get { return Wert<System.Windows.Visibility>(); } set { Setzen(value); } }

        #endregion

        #region | Status of the requests: true when the last read succeeded |

        /// <summary>
        /// An unset flag reads false, so every request counts as failed until its first result is
        /// recorded. The names follow the request fields, except Status_SA_EMPQ_Zeit, whose request
        /// field is SA_Uhrzeit.
        /// </summary>
        public bool Status_SA_EMPQ_Zeit { get { return Wert<bool>(); } set { Setzen(value); } }
        public bool Status_SA_Alarmflags { get { return Wert<bool>(); } set { Setzen(value); } }
        public bool Status_SA_Ueff { get { return Wert<bool>(); } set { Setzen(value); } }
        public bool Status_SA_Ieff { get { return Wert<bool>(); } set { Setzen(value); } }
        public bool Status_SA_Asymetrie { get { return Wert<bool>(); } set { Setzen(value); } }
        public bool Status_SA_UI_PEN { get { return Wert<bool>(); } set { Setzen(value); } }
        public bool Status_SA_THD_UI { get { return Wert<bool>(); } set { Setzen(value); } }
        public bool Status_SA_Leistung { get { return Wert<bool>(); } set { Setzen(value); } }
        public bool Status_SA_Leistung50Hz { get { return Wert<bool>(); } set { Setzen(value); } }
        /// <summary>
        /// The status flags are not declared in the order of the request fields; for example, the
        /// current extreme flags come before the flicker flag. Lookup is by name, so the order has
        /// no effect.
        /// </summary>
        public bool Status_SA_Ieff_ExtremMin { get { return Wert<bool>(); } set { Setzen(value); } }
        public bool Status_SA_Ieff_ExtremMax { get { return Wert<bool>(); } set { Setzen(value); } }
        public bool Status_SA_Flicker { get { return Wert<bool>(); } set { Setzen(value); } }
        public bool Status_SA_Ueff_Interv { get { return Wert<bool>(); } set { Setzen(value); } }
        public bool Status_SA_Ueff_ExtremMin { get { return Wert<bool>(); } set { Setzen(value); } }
        public bool Status_SA_Asymtrie_UI_ExtremMin { get { return Wert<bool>(); } set { Setzen(value); } }
        public bool Status_SA_Ueff_ExtremMax { get { return Wert<bool>(); } set { Setzen(value); } }
        public bool Status_SA_Asymtrie_UI_ExtremMax { get { return Wert<bool>(); } set { Setzen(value); } }
        public bool Status_SA_Leistung_Freq_Ableitstrom_ExtremMin { get { return Wert<bool>(); } set { Setzen(value); } }
        public bool Status_SA_Leistung_Freq_Ableitstrom_ExtremMax { get { return Wert<bool>(); } set { Setzen(value); } }
        public bool Status_SA_THD_UI_IntervMittel { get { return Wert<bool>(); } set { Setzen(value); } }
        public bool Status_SA_THD_UI_IntervMax { get { return Wert<bool>(); } set { Setzen(value); } }
        public bool Status_SA_THD_U_ExtremMin { get { return Wert<bool>(); } set { Setzen(value); } }
        public bool Status_SA_THD_U_ExtremMax { get { return Wert<bool>(); } set { Setzen(value); } }
        public bool Status_SA_Ieff_Interv { get { return Wert<bool>(); } set { Setzen(value); } }
        public bool Status_SA_THD_I_ExtremMin { get { return Wert<bool>(); } set { Setzen(value); } }
        public bool Status_SA_THD_I_ExtremMax { get { return Wert<bool>(); } set { Setzen(value); } }
        public bool Status_SA_Leistung_IntervMin { get { return Wert<bool>(); } set { Setzen(value); } }
        public bool Status_SA_Leistung_IntervMittel { get { return Wert<bool>(); } set { Setzen(value); } }
        public bool Status_SA_Leistung_IntervMax { get { return Wert<bool>(); } set { Setzen(value); } }
        public bool Status_SA_Temperatur { get { return Wert<bool>(); } set { Setzen(value); } }
        public bool Status_SA_Temperatur_ExtremMin { get { return Wert<bool>(); } set { Setzen(value); } }
        public bool Status_SA_Temperatur_ExtremMax { get { return Wert<bool>(); } set { Setzen(value); } }
        public bool Status_SA_S0_Leistung { get { return Wert<bool>(); } set { Setzen(value); } }
        public bool Status_SA_S0_Zustand { get { return Wert<bool>(); } set { Setzen(value); } }

        #endregion

        #region | Input status byte of the temperature sensor |

        /// <summary>
        /// An unset status reads 0. It is a raw byte kept as received, with no decoding in this
        /// class.
        /// </summary>
        public byte Status_TemperaturEingang { get { return Wert<byte>(); } set { Setzen(value); } }

        #endregion

        #region | Decimal places of the displays (Get_Digits_*) |

        /// <summary>
        /// These read 0 until set. The Get_Digits_* methods below only compute a count and return
        /// it; they store nothing, so a caller has to write the result into these properties for
        /// the view to change.
        /// </summary>
        public int Digits_Strom_PH { get { return Wert<int>(); } set { Setzen(value); } }
        public int Digits_Strom_N { get { return Wert<int>(); } set { Setzen(value); } }
        public int Digits_Strom_PE { get { return Wert<int>(); } set { Setzen(value); } }
        public int Digits_Spannung_PH { get { return Wert<int>(); } set { Setzen(value); } }
        public int Digits_Spannung_NPE { get { return Wert<int>(); } set { Setzen(value); } }
        public int Digits_Leistung { get { return Wert<int>(); } set { Setzen(value); } }

        #endregion

        #region | Full scale of the bar graphs |

        /// <summary>
        /// These are doubles, while the measured values are floats. They are independent of Config:
        /// changing a transformer ratio in BasicSettings does not update them, and they change only
        /// when set. An unset full scale reads 0.0.
        /// </summary>
        public double I_ph_Vollausschlag { get { return Wert<double>(); } set { Setzen(value); } }
        public double I_n_Vollausschlag { get { return Wert<double>(); } set { Setzen(value); } }
        public double I_pe_Vollausschlag { get { return Wert<double>(); } set { Setzen(value); } }
        public double U_ph_Vollausschlag { get { return Wert<double>(); } set { Setzen(value); } }
        public double U_Lx_Vollausschlag { get { return Wert<double>(); } set { Setzen(value); } }

        #endregion

        #region | Decimal places |

        /// <summary>
        /// Decimal places for a display whose full scale grows with the transformer ratio: one
        /// place fewer per power of ten of the ratio, from Stellen at ratio 1 down to none.
        /// Example: current with CT 1 shows 3 places, CT 100 one place, CT 1000 none.
        /// </summary>
        static int Nachkommastellen(double Faktor, int Stellen)
        {
            // Guards ratios of 1 and below. Without it, a ratio of 0.5 would give Floor(Log10 0.5)
            // = -1 and one place more than Stellen; a ratio of 0 would pass negative infinity from
            // Log10, and a negative ratio would pass NaN. So any ratio up to 1, including zero and
            // negatives, keeps the full Stellen.
            if (Faktor <= 1) return Stellen;
            // Floor of Log10 counts the whole powers of ten in the ratio, and Math.Max keeps the
            // result from going below zero. Example: ratio 50 gives Log10 1.70, floor 1, so 3 - 1
            // = 2 places for current. Ratio 5000 with Stellen 2 gives floor 3 and 2 - 3 = -1,
            // which is clamped to 0.
            return Math.Max(0, Stellen - (int)Math.Floor(Math.Log10(Faktor)));
        }

        /// <summary>
        /// Current starts at three places. CT 5 gives Floor(0.70) = 0 and keeps 3 places; CT 400
        /// gives Floor(2.60) = 2 and leaves 1 place.
        /// </summary>
        public int Get_Digits_Strom(double CT) { return Nachkommastellen(CT, 3); }
        /// <summary>
        /// Voltage starts at one place, so any VT of 10 or more drops to none. VT 20 gives
        /// Floor(1.30) = 1 and 0 places, while VT 2.5 gives Floor(0.40) = 0 and keeps 1 place.
        /// </summary>
        public int Get_Digits_Spannung(double VT) { return Nachkommastellen(VT, 1); }
        /// <summary>
        /// Power starts at two places and takes a single combined factor from the caller. A factor
        /// of 150 gives Floor(2.18) = 2 and no places; 30 gives Floor(1.48) = 1 and one place.
        /// </summary>
        public int Get_Digits_Leistung(double CT_VT) { return Nachkommastellen(CT_VT, 2); }

        #endregion

        #region | INotifyPropertyChanged |

        /// <summary>
        /// Raised by Setzen with the property's name. That name comes from CallerMemberName, so a
        /// listener that filters by name must use the exact property name.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The values are kept by property name (boxed), so the class holds no field of a WPF
        /// type.
        /// </summary>
        readonly Dictionary<string, object> Werte = new Dictionary<string, object>();

        /// <summary>
        /// When a property getter calls Wert&lt;T&gt;() with no argument, CallerMemberName supplies
        /// the property's own name, not the accessor name. If it were called from an ordinary
        /// method instead, the key would be that method's name and would match no property.
        /// </summary>
        T Wert<T>([CallerMemberName] string Name = null)
        {
            object w;
            // A missing key returns default(T). A present key is unboxed with (T)w, which throws
            // InvalidCastException if the stored type is not exactly T. Each key is written by the
            // setter of the same property, whose type fixes T, so the stored type and T match as
            // long as a property's getter and setter use one type.
            return Werte.TryGetValue(Name, out w) ? (T)w : default(T);
        }

        /// <summary>
        /// Stores and notifies without comparing with the old value, so repeating a value raises
        /// PropertyChanged again. The value is stored first, so a handler that reads the property
        /// during the event already sees the new value.
        /// </summary>
        void Setzen<T>(T Neu, [CallerMemberName] string Name = null)
        {
            // Indexer assignment adds the key on the first set and overwrites it afterwards. No
            // property needs to be registered in advance, and an unset property simply has no
            // entry.
            Werte[Name] = Neu;
            // With no handler attached, the value is only stored. The event carries the property
            // name, so a binding that still uses an old name after a rename stops receiving
            // updates.
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(Name));
        }

        #endregion
    }
}
