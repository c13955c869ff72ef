/*
 * Refreshes the monitor's bound display values. It runs a fixed sequence of device requests
 * through SWC.DoAuftrag and copies fields out of each request's reply at fixed byte offsets. Every
 * request follows one pattern: when there is no exception and Fertig is true, its Status_SA_* flag
 * is set and its values are read; otherwise only the flag is cleared and the old values stay.
 * Setup steps (THD mode, labels, digits, clock, alarm flags) run first because later reads depend
 * on the THD mode and the clock deviation. Detail requests run only while their Exp*_IsExpanded
 * flag is set, and exceptions in the measurement part are returned instead of thrown.
 */
using TELTATEC_WPF_Tools;
using MesswertAnzeige;
using SWCOM;
using SWTOOLS;
using System;

namespace EMPQ_Control.Monitor
{
    public partial class AMW_MonitorData : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Aktualisieren der Werte hinter den Anzeigeeinheiten
        /// </summary>
        /// <returns>NULL = Ohne Fehler</returns>
        public Exception Update()
        {
            // Jetzt is stamped once at the start; the clock comparison further down calls
            // DateTime.Now again instead of reusing this value.
            Jetzt = DateTime.Now;
            // The float output of DoAuftrag is never read in Update; the variable only satisfies
            // the out parameter of every request.
            float f_dummy;
            // Fertig is overwritten by every DoAuftrag call and only describes the request just
            // issued; values are copied only when it is true and ex is null.
            bool Fertig;
            // ex is reassigned by each request, so at the end it holds only the outcome of the
            // last request that ran, not an accumulation of earlier failures.
            Exception ex = null;

            //
            //Intervalldauer
            //
            TIMEEVENT te = TIMEEVENT.Find(Config.BasicSettings.Averaging_TimeEvent_ID);
 
            // A null result from Find means no time event matches the configured averaging ID; the
            // interval text is then set to empty instead of keeping the text from an earlier
            // update.
            if (te != null)
            {
                Intervalldauer = te.ToString();
            }
            else
            {
                Intervalldauer = string.Empty;
            }

            //
            //THD-Modus
            //
            THD_AquireMode thdmode = Config.BasicSettings.THD_AquireMode;
            // The configured THD mode is the fallback; the device's own setting replaces it only
            // when this request completes, so a failed request quietly continues with the
            // configuration value.
            ex = SWC.DoAuftrag(SA_THDAquireMode, out f_dummy, out Fertig);
            if ((ex == null) && Fertig)
            {
                // Byte 0 of the reply is cast straight to the enum. A byte matching no member
                // falls through the switch below without a case, so THD labels and units keep
                // their previous values, and the offset becomes 40 because the mode is not
                // Fundamental.
                thdmode = (THD_AquireMode)SA_THDAquireMode.rByte(0);
            }

            // The THD reply holds two blocks of ten 4-byte values (six voltages, then four
            // currents, offsets 0 to 36 within a block); Fundamental reads the first block at 0,
            // Effective and Absolute both read the second block at 10 × 4 = 40. Example: in
            // Effective mode THD_U_L1_N comes from 40 + 0 = 40 and THD_I_N from 40 + 36 = 76.
            ushort thdAuftragOffset;
            if (thdmode == THD_AquireMode.Fundamental)
                thdAuftragOffset = 0;
            else
                thdAuftragOffset = 40;


            // Only label texts and units depend on the mode here; the numeric conversion for
            // Absolute mode happens later when the THD reply is read.
            switch (thdmode)
            {
                case THD_AquireMode.Fundamental:
                    // Fundamental mode keeps percent units and selects the fundamental-related
                    // label texts from the resource class.
                    LabelTHD_U = AktuelleMesswerte_Monitor_Res.THD_Uf;
                    LabelTHD_I = AktuelleMesswerte_Monitor_Res.THD_If;
                    Einheit_THDundHarmU = "%";
                    Einheit_THDundHarmI = "%";
                    break;

                // Effective mode also shows percent; it differs from Fundamental only in label
                // texts and in the block offset chosen above.
                case THD_AquireMode.Effective:
                    LabelTHD_U = AktuelleMesswerte_Monitor_Res.THD_Ue;
                    LabelTHD_I = AktuelleMesswerte_Monitor_Res.THD_Ie;
                    Einheit_THDundHarmU = "%";
                    Einheit_THDundHarmI = "%";
                    break;

                // Absolute mode switches the units to V and A, matching the later multiplication
                // of each percentage by its phase voltage or current.
                case THD_AquireMode.Absolute:
                    LabelTHD_U = AktuelleMesswerte_Monitor_Res.THD_Uabs;
                    LabelTHD_I = AktuelleMesswerte_Monitor_Res.THD_Iabs;
                    Einheit_THDundHarmU = "V";
                    Einheit_THDundHarmI = "A";
                    break;
            }

            // Names for Ux and Ix come from configuration on every call, so changed settings
            // appear on the next refresh.
            LabelUx = Config.BasicSettings.Ux_Name;
            LabelIx = Config.BasicSettings.Ix_Name;

            //
            //Umrechnung gewünschte Nachkommastellen
            //
            Digits_Strom_PH = Get_Digits_Strom(Config.BasicSettings.CT_PH);
            // Neutral and PE currents use their own transformer settings, so their digit counts
            // can differ from the phase current's.
            Digits_Strom_N = Get_Digits_Strom(Config.BasicSettings.CT_N);
            Digits_Strom_PE = Get_Digits_Strom(Config.BasicSettings.CT_PE);

            Digits_Spannung_PH = Get_Digits_Spannung(Config.BasicSettings.VT_PH);
            Digits_Spannung_NPE = Get_Digits_Spannung(Config.BasicSettings.VT_NPE);

            // Power digits are derived from the product of the phase current and phase voltage
            // transformer settings; for example CT_PH = 100 and VT_PH = 1 pass 100 to
            // Get_Digits_Leistung.
            Digits_Leistung = Get_Digits_Leistung(Config.BasicSettings.CT_PH * Config.BasicSettings.VT_PH);


            //
            //Uhrzeit
            //
            ex = SWC.DoAuftrag(SA_Uhrzeit, out f_dummy, out Fertig);
            // On success the device time is taken from the 32-bit value at offset 0; on failure
            // only the status flag is cleared, and EMPQ_Zeit keeps its earlier value, which the
            // deviation check below still uses.
            if ((ex == null) && Fertig)
            {
                Status_SA_EMPQ_Zeit = true;
                // The raw value is turned into a DateTime by swtools.Time1980ToTime and then
                // converted with ToLocalTime so it can be compared with the PC clock.
                EMPQ_Zeit = swtools.Time1980ToTime(SA_Uhrzeit.rUInt32(0)).ToLocalTime();
            }
            else
            {
                Status_SA_EMPQ_Zeit = false;
            }

            //
            //Einstellung für die grafischen Leistungsbalken-Anzeigen
            //
            I_ph_Vollausschlag = Config.BasicSettings.CT_PH * 8;
            // Bar full-scale values scale linearly with the transformer settings: CT_PH = 50 gives
            // a phase current full scale of 50 × 8 = 400, and CT_N = 10 gives 80 for neutral.
            I_n_Vollausschlag = Config.BasicSettings.CT_N * 8;
            I_pe_Vollausschlag = Config.BasicSettings.CT_PE * 8;

            // Both the phase-to-neutral and the Lx voltage bars are scaled from VT_PH; VT_PH = 2
            // gives 2 × 690 = 1380 for each.
            U_ph_Vollausschlag = Config.BasicSettings.VT_PH * 690;
            U_Lx_Vollausschlag = Config.BasicSettings.VT_PH * 690;


            Tooltip_TimeError = null;
            // sec is device time minus PC time, positive when the device is ahead. Example: device
            // 12:00:15 against PC 12:00:00 gives 15; device 11:59:48 gives -12.
            double sec = EMPQ_Zeit.Subtract(System.DateTime.Now).TotalSeconds;
            // The absolute value makes the check symmetric: both 15 and -12 exceed 10 and mark the
            // field yellow, while a deviation of exactly 10 stays normal.
            bool TimeErrorFlag = Math.Abs(sec) > 10;
            St_TimeError = TimeErrorFlag ? ValueDisplayMode.Yellow : ValueDisplayMode.Normal;
            // The format string receives the signed deviation, so the tooltip can show whether the
            // device runs ahead or behind.
            Tooltip_TimeError = TimeErrorFlag ? String.Format(AktuelleMesswerte_Monitor_Res.ErrTxtAbweichungZuPCZeit, sec) : null;

            //
            //G-Tool-AuftragExtern Alarmflags
            //
            ex = SWC.DoAuftrag(SA_Alarmflags, out f_dummy, out Fertig);
            // The alarm flags are handled outside the try block below, so an exception raised here
            // propagates to the caller instead of being returned.
            if ((ex == null) && Fertig)
            {
                // Status_SA_Alarmflags tells the view whether the alarm indicators below reflect
                // this update or an earlier one.
                Status_SA_Alarmflags = true;
                // A nonzero byte 1 marks a time server error.
                Fehler_Zeitserver = (SA_Alarmflags.rByte(1) > 0) ? ValueDisplayMode.Red : ValueDisplayMode.Normal;

                // A time server error replaces the deviation state only when a time server name is
                // configured (non-blank after Trim); with a blank name the yellow or normal result
                // from the deviation check stays.
                if (Fehler_Zeitserver == ValueDisplayMode.Red && Config.BasicSettings.TimeServer.Trim() != String.Empty)
                {
                    if(Fehler_Zeitserver == ValueDisplayMode.Red) //Überschreibung von St_TimeError nur bei Fehler des Zeitservers
                    {
                        St_TimeError = Fehler_Zeitserver;
                        // The time server tooltip also receives sec and replaces any deviation
                        // tooltip set above.
                        Tooltip_TimeError = String.Format(AktuelleMesswerte_Monitor_Res.ErrTxtTimerServerError, sec);
                    }
                }

                // Byte 5 drives two properties: when nonzero the sensor error turns red and the
                // temperature display is collapsed; when zero the display is visible again.
                Fehler_Temperaturfühler = (SA_Alarmflags.rByte(5) > 0) ? ValueDisplayMode.Red : ValueDisplayMode.Normal;
                Visibility_Temperaturanzeige = (SA_Alarmflags.rByte(5) > 0) ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible; 
            }
            else
            {
                // When the flags cannot be read, Fehler_Zeitserver, the sensor error and the
                // temperature visibility all keep their previous values.
                Status_SA_Alarmflags = false;
            }


            // From here on measurement values are read; an exception anywhere in this block ends
            // the update early and is returned, leaving properties assigned before the failure
            // updated and all later ones unchanged.
            try
            {
                //
                //G-Tool-AuftragExtern Ueff
                //
                ex = SWC.DoAuftrag(SA_Ueff, out f_dummy, out Fertig);
                // Effective voltages: three phase-to-neutral values at 0, 4, 8 followed by three
                // phase-to-phase values at 12, 16, 20.
                if ((ex == null) && Fertig)
                {
                    Status_SA_Ueff = true;

                    U_L1_N = SA_Ueff.rSingle(0);
                    U_L2_N = SA_Ueff.rSingle(4);
                    U_L3_N = SA_Ueff.rSingle(8);
                    U_L1_L2 = SA_Ueff.rSingle(12);
                    U_L2_L3 = SA_Ueff.rSingle(16);
                    U_L3_L1 = SA_Ueff.rSingle(20);
                }
                else
                {
                    // A failed voltage read leaves U_L1_N and the other voltages at their old
                    // values, which the Absolute THD conversion below then uses.
                    Status_SA_Ueff = false;
                }


                //
                //G-Tool-AuftragExtern Ieff
                //
                ex = SWC.DoAuftrag(SA_Ieff, out f_dummy, out Fertig);
                // Phase currents sit at 0, 4, 8 and the neutral current at 12. These are the
                // multipliers for Absolute THD further down, so this request must run before the
                // THD request.
                if ((ex == null) && Fertig)
                {
                    Status_SA_Ieff = true;

                    I_L1 = SA_Ieff.rSingle(0);
                    I_L2 = SA_Ieff.rSingle(4);
                    I_L3 = SA_Ieff.rSingle(8);
                    I_N = SA_Ieff.rSingle(12);
                }
                else
                {
                    Status_SA_Ieff = false;
                }


                //
                //G-Tool-AuftragExtern Asymetrie 
                //
                ex = SWC.DoAuftrag(SA_Asymetrie, out f_dummy, out Fertig);
                // Voltage unbalance at 0 and current unbalance at 4; the same request is issued
                // again later for its average and maximum fields.
                if ((ex == null) && Fertig)
                {
                    Status_SA_Asymetrie = true;

                    U_Asym = SA_Asymetrie.rSingle(0);
                    I_Asym = SA_Asymetrie.rSingle(4);
                }
                else
                {
                    Status_SA_Asymetrie = false;
                }


                //
                // G-Tool-AuftragExtern UI
                //
                ex = SWC.DoAuftrag(SA_UI_PEN, out f_dummy, out Fertig);
                // SA_UI_PEN is requested up to three times per update, each time reading a
                // different slice: here the present values, later the N-PE voltage statistics and,
                // in the current panel, the PE and differential current statistics.
                if ((ex == null) && Fertig)
                {
                    Status_SA_UI_PEN = true;

                    // Within each slice the order is differential current, PE current, N-PE
                    // voltage at 0, 8, 12; the statistic blocks repeat that layout every 20 bytes.
                    U_N_PE = SA_UI_PEN.rSingle(12);
                    I_PE = SA_UI_PEN.rSingle(8);
                    I_Diff = SA_UI_PEN.rSingle(0);
                }
                else
                {
                    Status_SA_UI_PEN = false;
                }


                //
                // G-Tool-AuftragExtern THD_UI
                //
                ex = SWC.DoAuftrag(SA_THD_UI, out f_dummy, out Fertig);
                if ((ex == null) && Fertig)
                {
                    Status_SA_THD_UI = true;

                    // Absolute mode reads the same second block as Effective and converts each
                    // percentage into an amount by dividing by 100 and multiplying with the
                    // matching effective value. Example: 4 at offset 40 with U_L1_N = 230 gives 4
                    // / 100 × 230 = 9.2.
                    if (thdmode == THD_AquireMode.Absolute)
                    {
                        // U_L1_N here is whatever the voltage request left: this pass's value if
                        // it succeeded, otherwise the value from an earlier update.
                        THD_U_L1_N = SA_THD_UI.rSingle((ushort)(thdAuftragOffset + 0)) / 100 * U_L1_N;
                        THD_U_L2_N = SA_THD_UI.rSingle((ushort)(thdAuftragOffset + 4)) / 100 * U_L2_N;
                        THD_U_L3_N = SA_THD_UI.rSingle((ushort)(thdAuftragOffset + 8)) / 100 * U_L3_N;
                        THD_U_L1_L2 = SA_THD_UI.rSingle((ushort)(thdAuftragOffset + 12)) / 100 * U_L1_L2;
                        THD_U_L2_L3 = SA_THD_UI.rSingle((ushort)(thdAuftragOffset + 16)) / 100 * U_L2_L3;
                        THD_U_L3_L1 = SA_THD_UI.rSingle((ushort)(thdAuftragOffset + 20)) / 100 * U_L3_L1;

                        // Current THD uses offsets 24 to 36 of the block, multiplied by the phase
                        // and neutral currents read above; for example 10 with I_L1 = 50 gives 5.
                        THD_I_L1 = SA_THD_UI.rSingle((ushort)(thdAuftragOffset + 24)) / 100 * I_L1;
                        THD_I_L2 = SA_THD_UI.rSingle((ushort)(thdAuftragOffset + 28)) / 100 * I_L2;
                        THD_I_L3 = SA_THD_UI.rSingle((ushort)(thdAuftragOffset + 32)) / 100 * I_L3;
                        THD_I_N = SA_THD_UI.rSingle((ushort)(thdAuftragOffset + 36)) / 100 * I_N;
                    }
                    else
                    {
                        // Fundamental and Effective modes show the device values unchanged; only
                        // the block offset differs between them.
                        THD_U_L1_N = SA_THD_UI.rSingle((ushort)(thdAuftragOffset + 0));
                        THD_U_L2_N = SA_THD_UI.rSingle((ushort)(thdAuftragOffset + 4));
                        THD_U_L3_N = SA_THD_UI.rSingle((ushort)(thdAuftragOffset + 8));
                        THD_U_L1_L2 = SA_THD_UI.rSingle((ushort)(thdAuftragOffset + 12));
                        THD_U_L2_L3 = SA_THD_UI.rSingle((ushort)(thdAuftragOffset + 16));
                        THD_U_L3_L1 = SA_THD_UI.rSingle((ushort)(thdAuftragOffset + 20));

                        THD_I_L1 = SA_THD_UI.rSingle((ushort)(thdAuftragOffset + 24));
                        THD_I_L2 = SA_THD_UI.rSingle((ushort)(thdAuftragOffset + 28));
                        THD_I_L3 = SA_THD_UI.rSingle((ushort)(thdAuftragOffset + 32));
                        THD_I_N = SA_THD_UI.rSingle((ushort)(thdAuftragOffset + 36));
                    }
                }
                else
                {
                    Status_SA_THD_UI = false;
                }


                //
                // G-Tool-AuftragExtern Leistung
                //
                ex = SWC.DoAuftrag(SA_Leistung, out f_dummy, out Fertig);
                // Power reply layout: active power L1 to L3 and total at 0 to 12, apparent at 16
                // to 28, reactive at 32 to 44, power factor at 68 to 80 and frequency at 84. Bytes
                // 48 to 64 are not read here. The interval min, average and max replies further
                // down use the same offsets.
                if ((ex == null) && Fertig)
                {
                    Status_SA_Leistung = true;

                    P_L1 = SA_Leistung.rSingle(0);
                    P_L2 = SA_Leistung.rSingle(4);
                    P_L3 = SA_Leistung.rSingle(8);
                    P_gesamt = SA_Leistung.rSingle(12);

                    S_L1 = SA_Leistung.rSingle(16);
                    S_L2 = SA_Leistung.rSingle(20);
                    S_L3 = SA_Leistung.rSingle(24);
                    S_gesamt = SA_Leistung.rSingle(28);

                    Q_L1 = SA_Leistung.rSingle(32);
                    Q_L2 = SA_Leistung.rSingle(36);
                    Q_L3 = SA_Leistung.rSingle(40);
                    Q_gesamt = SA_Leistung.rSingle(44);

                    LF_L1 = SA_Leistung.rSingle(68);
                    LF_L2 = SA_Leistung.rSingle(72);
                    LF_L3 = SA_Leistung.rSingle(76);
                    LF_gesamt = SA_Leistung.rSingle(80);

                    // Frequency is the single value at 84, right after the four power factor
                    // values.
                    Frequenz = SA_Leistung.rSingle(84);
                }
                else
                {
                    Status_SA_Leistung = false;
                }


                //
                // G-Tool-AuftragExtern_Leistung50Hz
                //
                ex = SWC.DoAuftrag(SA_Leistung50Hz, out f_dummy, out Fertig);
                // The 50 Hz reply is read only from offset 24 on; the bytes before it are not used
                // here.
                if ((ex == null) && Fertig)
                {
                    Status_SA_Leistung50Hz = true;
        
                    Q50_L1 = SA_Leistung50Hz.rSingle(24);
                    Q50_L2 = SA_Leistung50Hz.rSingle(28);
                    Q50_L3 = SA_Leistung50Hz.rSingle(32);
                    // This total is summed on the PC from the three phases instead of read from
                    // the reply. Example: 1.5 + 2.0 + 0.5 gives 4.0.
                    Q50_gesamt = Q50_L1 + Q50_L2 + Q50_L3;
        
                    // Cos phi is laid out in four blocks of five 4-byte values: present at 40,
                    // minimum at 60, average at 80, maximum at 100, each with L1, L2, L3 and total
                    // at +0, +4, +8, +12.
                    CosPhi_L1 = SA_Leistung50Hz.rSingle(40);
                    CosPhi_L2 = SA_Leistung50Hz.rSingle(44);
                    CosPhi_L3 = SA_Leistung50Hz.rSingle(48);
                    CosPhi_gesamt = SA_Leistung50Hz.rSingle(52);

                    CosPhi_L1_Min = SA_Leistung50Hz.rSingle(60);
                    CosPhi_L2_Min = SA_Leistung50Hz.rSingle(64);
                    CosPhi_L3_Min = SA_Leistung50Hz.rSingle(68);
                    CosPhi_gesamt_Min = SA_Leistung50Hz.rSingle(72);

                    CosPhi_L1_Mittel = SA_Leistung50Hz.rSingle(80);
                    CosPhi_L2_Mittel = SA_Leistung50Hz.rSingle(84);
                    CosPhi_L3_Mittel = SA_Leistung50Hz.rSingle(88);
                    CosPhi_gesamt_Mittel = SA_Leistung50Hz.rSingle(92);

                    CosPhi_L1_Max = SA_Leistung50Hz.rSingle(100);
                    CosPhi_L2_Max = SA_Leistung50Hz.rSingle(104);
                    CosPhi_L3_Max = SA_Leistung50Hz.rSingle(108);
                    CosPhi_gesamt_Max = SA_Leistung50Hz.rSingle(112);
                }
                else
                {
                    // One flag covers the reactive 50 Hz values and all four cos phi groups, so a
                    // failure leaves all of them at their previous values.
                    Status_SA_Leistung50Hz = false;
                }


                //
                // G-Tool-AuftragExtern Ieff_ExtremMin
                //
                if(ExpCosPhi_IsExpanded)
                { 
                    // Cos phi extremes are only fetched while that panel is open; when closed they
                    // keep their last values. The same request is repeated in the current panel
                    // below, which reads the phase current extremes from this reply.
                    ex = SWC.DoAuftrag(SA_Ieff_ExtremMin, out f_dummy, out Fertig);
                    if ((ex == null) && Fertig)
                    {
                        Status_SA_Ieff_ExtremMin = true;

                        // Extreme records are pairs of a 4-byte value and a 32-bit timestamp; the
                        // total cos phi minimum sits at 40 with its timestamp at 44.
                        CosPhiGes_ExtMin = SA_Ieff_ExtremMin.rSingle(40);
                        TS_CosPhiGes_ExtMin = swtools.Time1980ToTime(SA_Ieff_ExtremMin.rUInt32(44)).ToLocalTime();                  
                    }
                    else
                    {
                        Status_SA_Ieff_ExtremMin = false;
                    }

                    //
                    // G-Tool-AuftragExtern Ieff_ExtremMax
                    //
                    ex = SWC.DoAuftrag(SA_Ieff_ExtremMax, out f_dummy, out Fertig);
                    if ((ex == null) && Fertig)
                    {
                        Status_SA_Ieff_ExtremMax = true;

                        // The maximum reply mirrors the minimum layout, so the same offsets 40 and
                        // 44 apply.
                        CosPhiGes_ExtMax = SA_Ieff_ExtremMax.rSingle(40);
                        TS_CosPhiGes_ExtMax = swtools.Time1980ToTime(SA_Ieff_ExtremMax.rUInt32(44)).ToLocalTime();
                    }
                    else
                    {
                        Status_SA_Ieff_ExtremMax = false;
                    }
                }

                //
                // G-Tool-AuftragExtern Flicker
                //
                ex = SWC.DoAuftrag(SA_Flicker, out f_dummy, out Fertig);
                // Flicker values: three short-term values at 0, 4, 8 and three long-term values at
                // 12, 16, 20.
                if ((ex == null) && Fertig)
                {
                    Status_SA_Flicker = true;

                    Kz_Flicker_L1 = SA_Flicker.rSingle(0);
                    Kz_Flicker_L2 = SA_Flicker.rSingle(4);
                    Kz_Flicker_L3 = SA_Flicker.rSingle(8);
                    Lz_Flicker_L1 = SA_Flicker.rSingle(12);
                    Lz_Flicker_L2 = SA_Flicker.rSingle(16);
                    Lz_Flicker_L3 = SA_Flicker.rSingle(20);
                }
                else
                {
                    Status_SA_Flicker = false;
                }

                //
                // G-Tool-AuftragExtern Ueff_Interv
                //
                ex = SWC.DoAuftrag(SA_Ueff_Interv, out f_dummy, out Fertig);
                // Interval voltage statistics come in three 28-byte blocks of seven 4-byte values:
                // minimum from 0, average from 28, maximum from 56. Phase-to-neutral values sit at
                // +0, +4, +8 of each block; phase-to-phase at +12 to +20 are read by the
                // phase-to-phase panel below.
                if ((ex == null) && Fertig)
                {
                    Status_SA_Ueff_Interv = true;

                    U_L1_N_Min = SA_Ueff_Interv.rSingle(0);
                    U_L2_N_Min = SA_Ueff_Interv.rSingle(4);
                    U_L3_N_Min = SA_Ueff_Interv.rSingle(8);

                    // Averages are the minimum offsets plus 28: 0 + 28 = 28 for L1-N.
                    U_L1_N_Mittel = SA_Ueff_Interv.rSingle(28);
                    U_L2_N_Mittel = SA_Ueff_Interv.rSingle(32);
                    U_L3_N_Mittel = SA_Ueff_Interv.rSingle(36);

                    // Maxima are the minimum offsets plus 56: 8 + 56 = 64 for L3-N.
                    U_L1_N_Max = SA_Ueff_Interv.rSingle(56);
                    U_L2_N_Max = SA_Ueff_Interv.rSingle(60);
                    U_L3_N_Max = SA_Ueff_Interv.rSingle(64);
                }
                else
                {
                    Status_SA_Ueff_Interv = false;
                }


                //
                // G-Tool-AuftragExtern UI_PEN
                //
                ex = SWC.DoAuftrag(SA_UI_PEN, out f_dummy, out Fertig);
                // Second reading of SA_UI_PEN for the N-PE voltage: minimum at 32, average at 52,
                // maximum at 72, each 20 bytes after the previous.
                if ((ex == null) && Fertig)
                {
                    Status_SA_UI_PEN = true;

                    U_N_PE_Min = SA_UI_PEN.rSingle(32);
                    U_N_PE_Mittel = SA_UI_PEN.rSingle(52);
                    U_N_PE_Max = SA_UI_PEN.rSingle(72);
                }
                else
                {
                    Status_SA_UI_PEN = false;
                }


                //
                // G-Tool-AuftragExtern Asymetrie
                //
                ex = SWC.DoAuftrag(SA_Asymetrie, out f_dummy, out Fertig);
                // Second reading of SA_Asymetrie; voltage unbalance average and maximum sit at 20
                // and 40, with the current counterparts 4 bytes later, read in the current panel.
                if ((ex == null) && Fertig)
                {
                    Status_SA_Asymetrie = true;

                    U_Asym_Mittel = SA_Asymetrie.rSingle(20);
                    U_Asym_Max = SA_Asymetrie.rSingle(40);
                }
                else
                {
                    Status_SA_Asymetrie = false;
                }


                //
                // G-Tool-AuftragExtern Ueff_ExtremMin
                //
                ex = SWC.DoAuftrag(SA_Ueff_ExtremMin, out f_dummy, out Fertig);
                // Offset 0 of this reply is a reset timestamp; value/timestamp pairs follow, with
                // phase-to-phase at 4 to 24 (read only in the phase-to-phase panel), N-PE at 28/32
                // and phase-to-neutral at 36/40, 44/48, 52/56.
                if ((ex == null) && Fertig)
                {
                    Status_SA_Ueff_ExtremMin = true;

                    // TS_ExtremwertReset may be written again from the maximum reply when the
                    // phase-to-phase panel is open; the last successful read wins.
                    TS_ExtremwertReset = swtools.Time1980ToTime(SA_Ueff_ExtremMin.rUInt32(0)).ToLocalTime();

                    U_N_PE_ExtMin = SA_Ueff_ExtremMin.rSingle(28);
                    TS_U_N_PE_ExtMin = swtools.Time1980ToTime(SA_Ueff_ExtremMin.rUInt32(32)).ToLocalTime();

                    U_L1_N_ExtMin = SA_Ueff_ExtremMin.rSingle(36);
                    TS_U_L1_N_ExtMin = swtools.Time1980ToTime(SA_Ueff_ExtremMin.rUInt32(40)).ToLocalTime();

                    U_L2_N_ExtMin = SA_Ueff_ExtremMin.rSingle(44);
                    TS_U_L2_N_ExtMin = swtools.Time1980ToTime(SA_Ueff_ExtremMin.rUInt32(48)).ToLocalTime();

                    U_L3_N_ExtMin = SA_Ueff_ExtremMin.rSingle(52);
                    TS_U_L3_N_ExtMin = swtools.Time1980ToTime(SA_Ueff_ExtremMin.rUInt32(56)).ToLocalTime();
                }
                else
                {
                    Status_SA_Ueff_ExtremMin = false;
                }


                //
                // G-Tool-AuftragExtern Asymetrie_UI_ExtremMin
                //
                ex = SWC.DoAuftrag(SA_Asymtrie_UI_ExtremMin, out f_dummy, out Fertig);
                // Unbalance extremes: voltage value at 0 with its timestamp at 4; the current pair
                // at 8/12 is read in the current panel.
                if ((ex == null) && Fertig)
                {
                   Status_SA_Asymtrie_UI_ExtremMin = true;

                   U_Asym_ExtMin = SA_Asymtrie_UI_ExtremMin.rSingle(0);
                   TS_U_Asym_ExtMin = swtools.Time1980ToTime(SA_Asymtrie_UI_ExtremMin.rUInt32(4)).ToLocalTime();
                }
                else
                {
                    Status_SA_Asymtrie_UI_ExtremMin = false;
                }


                //
                // G-Tool-AuftragExtern Ueff_ExtremMax
                //
                ex = SWC.DoAuftrag(SA_Ueff_ExtremMax, out f_dummy, out Fertig);
                // Same layout as the minimum reply, here holding the maxima and their timestamps.
                if ((ex == null) && Fertig)
                {
                    Status_SA_Ueff_ExtremMax = true;

                    U_N_PE_ExtMax = SA_Ueff_ExtremMax.rSingle(28);
                    TS_U_N_PE_ExtMax = swtools.Time1980ToTime(SA_Ueff_ExtremMax.rUInt32(32)).ToLocalTime();

                    U_L1_N_ExtMax = SA_Ueff_ExtremMax.rSingle(36);
                    TS_U_L1_N_ExtMax = swtools.Time1980ToTime(SA_Ueff_ExtremMax.rUInt32(40)).ToLocalTime();

                    U_L2_N_ExtMax = SA_Ueff_ExtremMax.rSingle(44);
                    TS_U_L2_N_ExtMax = swtools.Time1980ToTime(SA_Ueff_ExtremMax.rUInt32(48)).ToLocalTime();

                    U_L3_N_ExtMax = SA_Ueff_ExtremMax.rSingle(52);
                    TS_U_L3_N_ExtMax = swtools.Time1980ToTime(SA_Ueff_ExtremMax.rUInt32(56)).ToLocalTime();
                }
                else
                {
                    Status_SA_Ueff_ExtremMax = false;
                }


                //
                // G-Tool-AuftragExtern Asymetrie_UI_ExtremMax
                //
                ex = SWC.DoAuftrag(SA_Asymtrie_UI_ExtremMax, out f_dummy, out Fertig);
                if ((ex == null) && Fertig)
                {
                    Status_SA_Asymtrie_UI_ExtremMax = true;

                    // Voltage unbalance maximum from the first pair of the maximum reply, offsets
                    // 0 and 4.
                    U_Asym_ExtMax = SA_Asymtrie_UI_ExtremMax.rSingle(0);
                    TS_U_Asym_ExtMax = swtools.Time1980ToTime(SA_Asymtrie_UI_ExtremMax.rUInt32(4)).ToLocalTime();
                }
                else
                {
                    Status_SA_Asymtrie_UI_ExtremMax = false;
                }


                //
                // G-Tool-AuftragExtern Leistung_Freq_Ableitstrom_ExtremMin
                //
                if (ExpSpannungPhN_IsExpanded)
                {
                    // Frequency extremes are tied to ExpSpannungPhN_IsExpanded. This reply holds
                    // pairs for total active power 0/4, reactive 8/12, apparent 16/20, frequency
                    // 56/60 and differential current 64/68; each panel below requests it again for
                    // its own pair.
                    ex = SWC.DoAuftrag(SA_Leistung_Freq_Ableitstrom_ExtremMin, out f_dummy, out Fertig);
                    if ((ex == null) && Fertig)
                    {
                        Status_SA_Leistung_Freq_Ableitstrom_ExtremMin = true;

                        Frequenz_ExtMin = SA_Leistung_Freq_Ableitstrom_ExtremMin.rSingle(56);
                        TS_Frequenz_ExtMin = swtools.Time1980ToTime(SA_Leistung_Freq_Ableitstrom_ExtremMin.rUInt32(60)).ToLocalTime();
                    }
                    else
                    {
                        Status_SA_Leistung_Freq_Ableitstrom_ExtremMin = false;
                    }


                    //
                    // G-Tool-AuftragExtern Leistung_Freq_Ableitstrom_ExtremMax
                    //
                    ex = SWC.DoAuftrag(SA_Leistung_Freq_Ableitstrom_ExtremMax, out f_dummy, out Fertig);
                    // The maximum reply uses the same offsets, frequency at 56 with its timestamp
                    // at 60.
                    if ((ex == null) && Fertig)
                    {
                        Status_SA_Leistung_Freq_Ableitstrom_ExtremMax = true;

                        Frequenz_ExtMax = SA_Leistung_Freq_Ableitstrom_ExtremMax.rSingle(56);
                        TS_Frequenz_ExtMax = swtools.Time1980ToTime(SA_Leistung_Freq_Ableitstrom_ExtremMax.rUInt32(60)).ToLocalTime();
                    }
                    else
                    {
                        Status_SA_Leistung_Freq_Ableitstrom_ExtremMax = false;
                    }
                }


                //
                // G-Tool-AuftragExtern Spannung zw. den Phasen
                //
                if (ExpSpannungPhPh_IsExpanded)
                {
                    // G-Tool-AuftragExtern Ueff_Interv
                    ex = SWC.DoAuftrag(SA_Ueff_Interv, out f_dummy, out Fertig);
                    // Repeats SA_Ueff_Interv to read the phase-to-phase slice: minimum 12 to 20,
                    // average 40 to 48, maximum 68 to 76.
                    if ((ex == null) && Fertig)
                    {
                        Status_SA_Ueff_Interv = true;

                        U_L1_L2_Min = SA_Ueff_Interv.rSingle(12);
                        U_L2_L3_Min = SA_Ueff_Interv.rSingle(16);
                        U_L3_L1_Min = SA_Ueff_Interv.rSingle(20);

                        U_L1_L2_Mittel = SA_Ueff_Interv.rSingle(40);
                        U_L2_L3_Mittel = SA_Ueff_Interv.rSingle(44);
                        U_L3_L1_Mittel = SA_Ueff_Interv.rSingle(48);

                        U_L1_L2_Max = SA_Ueff_Interv.rSingle(68);
                        U_L2_L3_Max = SA_Ueff_Interv.rSingle(72);
                        U_L3_L1_Max = SA_Ueff_Interv.rSingle(76);
                    }
                    else
                    {
                        Status_SA_Ueff_Interv = false;
                    }


                    //
                    // G-Tool-AuftragExtern Ueff_ExtremMin
                    //
                    ex = SWC.DoAuftrag(SA_Ueff_ExtremMin, out f_dummy, out Fertig);
                    // Phase-to-phase extremes from the same minimum reply as above, pairs at 4/8,
                    // 12/16 and 20/24.
                    if ((ex == null) && Fertig)
                    {
                        Status_SA_Ueff_ExtremMin = true;

                        TS_ExtremwertReset = swtools.Time1980ToTime(SA_Ueff_ExtremMin.rUInt32(0)).ToLocalTime();

                        U_L1_L2_ExtMin = SA_Ueff_ExtremMin.rSingle(4);
                        TS_U_L1_L2_ExtMin = swtools.Time1980ToTime(SA_Ueff_ExtremMin.rUInt32(8)).ToLocalTime();

                        U_L2_L3_ExtMin = SA_Ueff_ExtremMin.rSingle(12);
                        TS_U_L2_L3_ExtMin = swtools.Time1980ToTime(SA_Ueff_ExtremMin.rUInt32(16)).ToLocalTime();

                        U_L3_L1_ExtMin = SA_Ueff_ExtremMin.rSingle(20);
                        TS_U_L3_L1_ExtMin = swtools.Time1980ToTime(SA_Ueff_ExtremMin.rUInt32(24)).ToLocalTime();
                    }
                    else
                    {
                        Status_SA_Ueff_ExtremMin = false;
                    }


                    //
                    // G-Tool-AuftragExtern Ueff_ExtremMax
                    //
                    ex = SWC.DoAuftrag(SA_Ueff_ExtremMax, out f_dummy, out Fertig);
                    if ((ex == null) && Fertig)
                    {
                        Status_SA_Ueff_ExtremMax = true;

                        // Here the reset timestamp is taken from the maximum reply, overwriting
                        // the value read from the minimum reply just before.
                        TS_ExtremwertReset = swtools.Time1980ToTime(SA_Ueff_ExtremMax.rUInt32(0)).ToLocalTime();

                        U_L1_L2_ExtMax = SA_Ueff_ExtremMax.rSingle(4);
                        TS_U_L1_L2_ExtMax = swtools.Time1980ToTime(SA_Ueff_ExtremMax.rUInt32(8)).ToLocalTime();

                        U_L2_L3_ExtMax = SA_Ueff_ExtremMax.rSingle(12);
                        TS_U_L2_L3_ExtMax = swtools.Time1980ToTime(SA_Ueff_ExtremMax.rUInt32(16)).ToLocalTime();

                        U_L3_L1_ExtMax = SA_Ueff_ExtremMax.rSingle(20);
                        TS_U_L3_L1_ExtMax = swtools.Time1980ToTime(SA_Ueff_ExtremMax.rUInt32(24)).ToLocalTime();
                    }
                    else
                    {
                        Status_SA_Ueff_ExtremMax = false;
                    }
                }
            

                //
                // G-Tool-AuftragExtern THD-Spannung
                //
                if (ExpTHDSpannung_IsExpanded)
                {
                    // G-Tool-AuftragExtern THD_UI_IntervMittel
                    ex = SWC.DoAuftrag(SA_THD_UI_IntervMittel, out f_dummy, out Fertig);
                    // THD interval average and maximum use the same two-block layout and mode
                    // offset as the present THD reply, but values are shown as delivered; no
                    // Absolute conversion is applied. Only the six voltage entries (0 to 20) are
                    // read here; the current panel reads 24 to 36.
                    if ((ex == null) && Fertig)
                    {
                        Status_SA_THD_UI_IntervMittel = true;

                        THD_U_L1_N_Mittel = SA_THD_UI_IntervMittel.rSingle((ushort)(thdAuftragOffset + 0));
                        THD_U_L2_N_Mittel = SA_THD_UI_IntervMittel.rSingle((ushort)(thdAuftragOffset + 4));
                        THD_U_L3_N_Mittel = SA_THD_UI_IntervMittel.rSingle((ushort)(thdAuftragOffset + 8));
                        THD_U_L1_L2_Mittel = SA_THD_UI_IntervMittel.rSingle((ushort)(thdAuftragOffset + 12));
                        THD_U_L2_L3_Mittel = SA_THD_UI_IntervMittel.rSingle((ushort)(thdAuftragOffset + 16));
                        THD_U_L3_L1_Mittel = SA_THD_UI_IntervMittel.rSingle((ushort)(thdAuftragOffset + 20));
                    }
                    else
                    {
                        Status_SA_THD_UI_IntervMittel = false;
                    }


                    // G-Tool-AuftragExtern THD_UI_IntervMax
                    ex = SWC.DoAuftrag(SA_THD_UI_IntervMax, out f_dummy, out Fertig);
                    // Same offsets as the average reply; in Fundamental mode THD_U_L3_L1_Max comes
                    // from 0 + 20 = 20.
                    if ((ex == null) && Fertig)
                    {
                        Status_SA_THD_UI_IntervMax = true;

                        THD_U_L1_N_Max = SA_THD_UI_IntervMax.rSingle((ushort)(thdAuftragOffset + 0));
                        THD_U_L2_N_Max = SA_THD_UI_IntervMax.rSingle((ushort)(thdAuftragOffset + 4));
                        THD_U_L3_N_Max = SA_THD_UI_IntervMax.rSingle((ushort)(thdAuftragOffset + 8));
                        THD_U_L1_L2_Max = SA_THD_UI_IntervMax.rSingle((ushort)(thdAuftragOffset + 12));
                        THD_U_L2_L3_Max = SA_THD_UI_IntervMax.rSingle((ushort)(thdAuftragOffset + 16));
                        THD_U_L3_L1_Max = SA_THD_UI_IntervMax.rSingle((ushort)(thdAuftragOffset + 20));
                    }
                    else
                    {
                        Status_SA_THD_UI_IntervMax = false;
                    }


                    //
                    // G-Tool-AuftragExtern THD-U_ExtremMin
                    //
                    ex = SWC.DoAuftrag(SA_THD_U_ExtremMin, out f_dummy, out Fertig);
                    // THD extremes use fixed offsets regardless of THD mode. Phase-to-phase pairs
                    // come first (0/4, 8/12, 16/20), then phase-to-neutral (24/28, 32/36, 40/44).
                    if ((ex == null) && Fertig)
                    {
                        Status_SA_THD_U_ExtremMin = true;

                        THD_U_L1_L2_ExtMin = SA_THD_U_ExtremMin.rSingle(0);
                        TS_THD_U_L1_L2_ExtMin = swtools.Time1980ToTime(SA_THD_U_ExtremMin.rUInt32(4)).ToLocalTime();

                        THD_U_L2_L3_ExtMin = SA_THD_U_ExtremMin.rSingle(8);
                        TS_THD_U_L2_L3_ExtMin = swtools.Time1980ToTime(SA_THD_U_ExtremMin.rUInt32(12)).ToLocalTime();

                        THD_U_L3_L1_ExtMin = SA_THD_U_ExtremMin.rSingle(16);
                        TS_THD_U_L3_L1_ExtMin = swtools.Time1980ToTime(SA_THD_U_ExtremMin.rUInt32(20)).ToLocalTime();

                        THD_U_L1_N_ExtMin = SA_THD_U_ExtremMin.rSingle(24);
                        TS_THD_U_L1_N_ExtMin = swtools.Time1980ToTime(SA_THD_U_ExtremMin.rUInt32(28)).ToLocalTime();

                        THD_U_L2_N_ExtMin = SA_THD_U_ExtremMin.rSingle(32);
                        TS_THD_U_L2_N_ExtMin = swtools.Time1980ToTime(SA_THD_U_ExtremMin.rUInt32(36)).ToLocalTime();

                        THD_U_L3_N_ExtMin = SA_THD_U_ExtremMin.rSingle(40);
                        TS_THD_U_L3_N_ExtMin = swtools.Time1980ToTime(SA_THD_U_ExtremMin.rUInt32(44)).ToLocalTime();
                    }
                    else
                    {
                        Status_SA_THD_U_ExtremMin = false;
                    }

                    //
                    // G-Tool-AuftragExtern THD-U_ExtremMax
                    //
                    ex = SWC.DoAuftrag(SA_THD_U_ExtremMax, out f_dummy, out Fertig);
                    // The maximum reply has the same order, so phase-to-phase again precedes
                    // phase-to-neutral.
                    if ((ex == null) && Fertig)
                    {
                        Status_SA_THD_U_ExtremMax = true;

                        THD_U_L1_L2_ExtMax = SA_THD_U_ExtremMax.rSingle(0);
                        TS_THD_U_L1_L2_ExtMax = swtools.Time1980ToTime(SA_THD_U_ExtremMax.rUInt32(4)).ToLocalTime();

                        THD_U_L2_L3_ExtMax = SA_THD_U_ExtremMax.rSingle(8);
                        TS_THD_U_L2_L3_ExtMax = swtools.Time1980ToTime(SA_THD_U_ExtremMax.rUInt32(12)).ToLocalTime();

                        THD_U_L3_L1_ExtMax = SA_THD_U_ExtremMax.rSingle(16);
                        TS_THD_U_L3_L1_ExtMax = swtools.Time1980ToTime(SA_THD_U_ExtremMax.rUInt32(20)).ToLocalTime();

                        THD_U_L1_N_ExtMax = SA_THD_U_ExtremMax.rSingle(24);
                        TS_THD_U_L1_N_ExtMax = swtools.Time1980ToTime(SA_THD_U_ExtremMax.rUInt32(28)).ToLocalTime();

                        THD_U_L2_N_ExtMax = SA_THD_U_ExtremMax.rSingle(32);
                        TS_THD_U_L2_N_ExtMax = swtools.Time1980ToTime(SA_THD_U_ExtremMax.rUInt32(36)).ToLocalTime();

                        THD_U_L3_N_ExtMax = SA_THD_U_ExtremMax.rSingle(40);
                        TS_THD_U_L3_N_ExtMax = swtools.Time1980ToTime(SA_THD_U_ExtremMax.rUInt32(44)).ToLocalTime();
                    }
                    else
                    {
                        Status_SA_THD_U_ExtremMax = false;
                    }
                }


                //
                // G-Tool-AuftragExtern Strom
                //
                if (ExpStrom_IsExpanded)
                { 
                    // G-Tool-AuftragExtern Ieff_Interv
                    ex = SWC.DoAuftrag(SA_Ieff_Interv, out f_dummy, out Fertig);
                    // Current interval statistics in 16-byte blocks of L1, L2, L3, N: minimum 0 to
                    // 12, average 16 to 28, maximum 32 to 44.
                    if ((ex == null) && Fertig)
                    {
                        Status_SA_Ieff_Interv = true;

                        I_L1_Min = SA_Ieff_Interv.rSingle(0);
                        I_L2_Min = SA_Ieff_Interv.rSingle(4);
                        I_L3_Min = SA_Ieff_Interv.rSingle(8);
                        I_N_Min = SA_Ieff_Interv.rSingle(12);

                        I_L1_Mittel = SA_Ieff_Interv.rSingle(16);
                        I_L2_Mittel = SA_Ieff_Interv.rSingle(20);
                        I_L3_Mittel = SA_Ieff_Interv.rSingle(24);
                        I_N_Mittel = SA_Ieff_Interv.rSingle(28);

                        I_L1_Max = SA_Ieff_Interv.rSingle(32);
                        I_L2_Max = SA_Ieff_Interv.rSingle(36);
                        I_L3_Max = SA_Ieff_Interv.rSingle(40);
                        I_N_Max = SA_Ieff_Interv.rSingle(44);
                    }
                    else
                    {
                        Status_SA_Ieff_Interv = false;
                    }


                    // G-Tool-AuftragExtern UI-PEN
                    ex = SWC.DoAuftrag(SA_UI_PEN, out f_dummy, out Fertig);
                    // Third reading of SA_UI_PEN: differential and PE current minimum at 20 and
                    // 28, average at 40 and 48, maximum at 60 and 68.
                    if ((ex == null) && Fertig)
                    {
                        Status_SA_UI_PEN = true;

                        I_PE_Min = SA_UI_PEN.rSingle(28);
                        I_Diff_Min = SA_UI_PEN.rSingle(20);

                        I_PE_Mittel = SA_UI_PEN.rSingle(48);
                        I_Diff_Mittel = SA_UI_PEN.rSingle(40);

                        I_PE_Max = SA_UI_PEN.rSingle(68);
                        I_Diff_Max = SA_UI_PEN.rSingle(60);
                    }
                    else
                    {
                        Status_SA_UI_PEN = false;
                    }


                    // G-Tool-AuftragExtern Asymetrie
                    ex = SWC.DoAuftrag(SA_Asymetrie, out f_dummy, out Fertig);
                    // Current unbalance average at 24 and maximum at 44, 4 bytes after the voltage
                    // fields read earlier from the same reply.
                    if ((ex == null) && Fertig)
                    {
                        Status_SA_Asymetrie = true;

                        I_Asym_Mittel = SA_Asymetrie.rSingle(24);
                        I_Asym_Max = SA_Asymetrie.rSingle(44);
                    }
                    else
                    {
                        Status_SA_Asymetrie = false;
                    }


                    // G-Tool-AuftragExtern Ieff_ExtremMin
                    ex = SWC.DoAuftrag(SA_Ieff_ExtremMin, out f_dummy, out Fertig);
                    // Current extremes as value/timestamp pairs every 8 bytes: L1 0/4, L2 8/12, L3
                    // 16/20, N 24/28, PE 32/36. The cos phi pair at 40/44 of this reply is read in
                    // the cos phi panel.
                    if ((ex == null) && Fertig)
                    {
                        Status_SA_Ieff_ExtremMin = true;

                        I_L1_ExtMin = SA_Ieff_ExtremMin.rSingle(0);
                        TS_I_L1_ExtMin = swtools.Time1980ToTime(SA_Ieff_ExtremMin.rUInt32(4)).ToLocalTime();

                        I_L2_ExtMin = SA_Ieff_ExtremMin.rSingle(8);
                        TS_I_L2_ExtMin = swtools.Time1980ToTime(SA_Ieff_ExtremMin.rUInt32(12)).ToLocalTime();

                        I_L3_ExtMin = SA_Ieff_ExtremMin.rSingle(16);
                        TS_I_L3_ExtMin = swtools.Time1980ToTime(SA_Ieff_ExtremMin.rUInt32(20)).ToLocalTime();

                        I_N_ExtMin = SA_Ieff_ExtremMin.rSingle(24);
                        TS_I_N_ExtMin = swtools.Time1980ToTime(SA_Ieff_ExtremMin.rUInt32(28)).ToLocalTime();

                        I_PE_ExtMin = SA_Ieff_ExtremMin.rSingle(32);
                        TS_I_PE_ExtMin = swtools.Time1980ToTime(SA_Ieff_ExtremMin.rUInt32(36)).ToLocalTime();
                    }
                    else
                    {
                        Status_SA_Ieff_ExtremMin = false;
                    }


                    // G-Tool-AuftragExtern Asymtrie_UI_ExtremMin
                    ex = SWC.DoAuftrag(SA_Asymtrie_UI_ExtremMin, out f_dummy, out Fertig);
                    // Current unbalance extreme: second pair of this reply at 8/12, after the
                    // voltage pair read earlier.
                    if ((ex == null) && Fertig)
                    {
                        Status_SA_Asymtrie_UI_ExtremMin = true;

                        I_Asym_ExtMin = SA_Asymtrie_UI_ExtremMin.rSingle(8);
                        TS_I_Asym_ExtMin = swtools.Time1980ToTime(SA_Asymtrie_UI_ExtremMin.rUInt32(12)).ToLocalTime();
                    }
                    else
                    {
                        Status_SA_Asymtrie_UI_ExtremMin = false;
                    }


                    // G-Tool-AuftragExtern Ieff_ExtremMax
                    ex = SWC.DoAuftrag(SA_Ieff_ExtremMax, out f_dummy, out Fertig);
                    // Same pair layout as the minimum reply, here for the maxima.
                    if ((ex == null) && Fertig)
                    {
                        Status_SA_Ieff_ExtremMax = true;

                        I_L1_ExtMax = SA_Ieff_ExtremMax.rSingle(0);
                        TS_I_L1_ExtMax = swtools.Time1980ToTime(SA_Ieff_ExtremMax.rUInt32(4)).ToLocalTime();

                        I_L2_ExtMax = SA_Ieff_ExtremMax.rSingle(8);
                        TS_I_L2_ExtMax = swtools.Time1980ToTime(SA_Ieff_ExtremMax.rUInt32(12)).ToLocalTime();

                        I_L3_ExtMax = SA_Ieff_ExtremMax.rSingle(16);
                        TS_I_L3_ExtMax = swtools.Time1980ToTime(SA_Ieff_ExtremMax.rUInt32(20)).ToLocalTime();

                        I_N_ExtMax = SA_Ieff_ExtremMax.rSingle(24);
                        TS_I_N_ExtMax = swtools.Time1980ToTime(SA_Ieff_ExtremMax.rUInt32(28)).ToLocalTime();

                        I_PE_ExtMax = SA_Ieff_ExtremMax.rSingle(32);
                        TS_I_PE_ExtMax = swtools.Time1980ToTime(SA_Ieff_ExtremMax.rUInt32(36)).ToLocalTime();
                    }
                    else
                    {
                        Status_SA_Ieff_ExtremMax = false;
                    }


                    // G-Tool-AuftragExtern Asymtrie_UI_ExtremMax
                    ex = SWC.DoAuftrag(SA_Asymtrie_UI_ExtremMax, out f_dummy, out Fertig);
                    if ((ex == null) && Fertig)
                    {
                        Status_SA_Asymtrie_UI_ExtremMax = true;

                        I_Asym_ExtMax = SA_Asymtrie_UI_ExtremMax.rSingle(8);
                        TS_I_Asym_ExtMax = swtools.Time1980ToTime(SA_Asymtrie_UI_ExtremMax.rUInt32(12)).ToLocalTime();
                    }
                    else
                    {
                        Status_SA_Asymtrie_UI_ExtremMax = false;
                    }


                    // G-Tool-AuftragExtern Leistung_Freq_Ableitstrom_ExtremMin
                    ex = SWC.DoAuftrag(SA_Leistung_Freq_Ableitstrom_ExtremMin, out f_dummy, out Fertig);
                    // Differential current extreme: pair at 64/68 of the power and frequency
                    // extreme reply.
                    if ((ex == null) && Fertig)
                    {
                        Status_SA_Leistung_Freq_Ableitstrom_ExtremMin = true;

                        I_Diff_ExtMin = SA_Leistung_Freq_Ableitstrom_ExtremMin.rSingle(64);
                        TS_I_Diff_ExtMin = swtools.Time1980ToTime(SA_Leistung_Freq_Ableitstrom_ExtremMin.rUInt32(68)).ToLocalTime();
                    }
                    else
                    {
                        Status_SA_Leistung_Freq_Ableitstrom_ExtremMin = false;
                    }


                    // G-Tool-AuftragExtern Leistung_Freq_Ableitstrom_ExtremMax
                    ex = SWC.DoAuftrag(SA_Leistung_Freq_Ableitstrom_ExtremMax, out f_dummy, out Fertig);
                    if ((ex == null) && Fertig)
                    {
                        Status_SA_Leistung_Freq_Ableitstrom_ExtremMax = true;

                        I_Diff_ExtMax = SA_Leistung_Freq_Ableitstrom_ExtremMax.rSingle(64);
                        TS_I_Diff_ExtMax = swtools.Time1980ToTime(SA_Leistung_Freq_Ableitstrom_ExtremMax.rUInt32(68)).ToLocalTime();
                    }
                    else
                    {
                        Status_SA_Leistung_Freq_Ableitstrom_ExtremMax = false;
                    }
                }

                //
                // G-Tool-AuftragExtern THD-Strom
                //
                if (ExpTHDStrom_IsExpanded)
                {
                    // G-Tool-AuftragExtern THD_UI_IntervMittel_Strom
                    ex = SWC.DoAuftrag(SA_THD_UI_IntervMittel, out f_dummy, out Fertig);
                    // Current THD slice of the interval replies, offsets 24 to 36 plus the mode
                    // offset. Example: in Effective mode THD_I_L1_Mittel comes from 40 + 24 = 64.
                    if ((ex == null) && Fertig)
                    {
                        Status_SA_THD_UI_IntervMittel = true;

                        THD_I_L1_Mittel = SA_THD_UI_IntervMittel.rSingle((ushort)(thdAuftragOffset + 24));
                        THD_I_L2_Mittel = SA_THD_UI_IntervMittel.rSingle((ushort)(thdAuftragOffset + 28));
                        THD_I_L3_Mittel = SA_THD_UI_IntervMittel.rSingle((ushort)(thdAuftragOffset + 32));
                        THD_I_N_Mittel = SA_THD_UI_IntervMittel.rSingle((ushort)(thdAuftragOffset + 36));
                    }
                    else
                    {
                        Status_SA_THD_UI_IntervMittel = false;
                    }


                    // G-Tool-AuftragExtern THD_UI_IntervMax_Strom
                    ex = SWC.DoAuftrag(SA_THD_UI_IntervMax, out f_dummy, out Fertig);
                    if ((ex == null) && Fertig)
                    {
                        Status_SA_THD_UI_IntervMax = true;

                        // Same offsets as the average reply; in Fundamental mode THD_I_N_Max comes
                        // from 0 + 36 = 36.
                        THD_I_L1_Max = SA_THD_UI_IntervMax.rSingle((ushort)(thdAuftragOffset + 24));
                        THD_I_L2_Max = SA_THD_UI_IntervMax.rSingle((ushort)(thdAuftragOffset + 28));
                        THD_I_L3_Max = SA_THD_UI_IntervMax.rSingle((ushort)(thdAuftragOffset + 32));
                        THD_I_N_Max = SA_THD_UI_IntervMax.rSingle((ushort)(thdAuftragOffset + 36));
                    }
                    else
                    {
                        Status_SA_THD_UI_IntervMax = false;
                    }


                    // G-Tool-AuftragExtern THD_I_ExtremMin
                    ex = SWC.DoAuftrag(SA_THD_I_ExtremMin, out f_dummy, out Fertig);
                    // Current THD extremes at fixed offsets independent of THD mode, pairs every 8
                    // bytes for L1, L2, L3, N.
                    if ((ex == null) && Fertig)
                    {
                        Status_SA_THD_I_ExtremMin = true;

                        THD_I_L1_ExtMin = SA_THD_I_ExtremMin.rSingle(0);
                        TS_THD_I_L1_ExtMin = swtools.Time1980ToTime(SA_THD_I_ExtremMin.rUInt32(4)).ToLocalTime();

                        THD_I_L2_ExtMin = SA_THD_I_ExtremMin.rSingle(8);
                        TS_THD_I_L2_ExtMin = swtools.Time1980ToTime(SA_THD_I_ExtremMin.rUInt32(12)).ToLocalTime();

                        THD_I_L3_ExtMin = SA_THD_I_ExtremMin.rSingle(16);
                        TS_THD_I_L3_ExtMin = swtools.Time1980ToTime(SA_THD_I_ExtremMin.rUInt32(20)).ToLocalTime();

                        THD_I_N_ExtMin = SA_THD_I_ExtremMin.rSingle(24);
                        TS_THD_I_N_ExtMin = swtools.Time1980ToTime(SA_THD_I_ExtremMin.rUInt32(28)).ToLocalTime();
                    }
                    else
                    {
                        Status_SA_THD_I_ExtremMin = false;
                    }


                    // G-Tool-AuftragExtern THD_I_ExtremoMax
                    ex = SWC.DoAuftrag(SA_THD_I_ExtremMax, out f_dummy, out Fertig);
                    if ((ex == null) && Fertig)
                    {
                        Status_SA_THD_I_ExtremMax = true;

                        THD_I_L1_ExtMax = SA_THD_I_ExtremMax.rSingle(0);
                        TS_THD_I_L1_ExtMax = swtools.Time1980ToTime(SA_THD_I_ExtremMax.rUInt32(4)).ToLocalTime();

                        THD_I_L2_ExtMax = SA_THD_I_ExtremMax.rSingle(8);
                        TS_THD_I_L2_ExtMax = swtools.Time1980ToTime(SA_THD_I_ExtremMax.rUInt32(12)).ToLocalTime();

                        THD_I_L3_ExtMax = SA_THD_I_ExtremMax.rSingle(16);
                        TS_THD_I_L3_ExtMax = swtools.Time1980ToTime(SA_THD_I_ExtremMax.rUInt32(20)).ToLocalTime();

                        THD_I_N_ExtMax = SA_THD_I_ExtremMax.rSingle(24);
                        TS_THD_I_N_ExtMax = swtools.Time1980ToTime(SA_THD_I_ExtremMax.rUInt32(28)).ToLocalTime();
                    }
                    else
                    {
                        Status_SA_THD_I_ExtremMax = false;
                    }
                }


                //
                // G-Tool-AuftragExtern Wirkleistung
                //
                if (ExpWirkleistung_IsExpanded)
                {
                   // G-Tool-AuftragExtern Leistung_IntervMin
                    ex = SWC.DoAuftrag(SA_Leistung_IntervMin, out f_dummy, out Fertig);
                    // Active power interval values from the shared power layout: L1 to L3 and
                    // total at 0 to 12 in each of the min, average and max replies.
                    if ((ex == null) && Fertig)
                    {
                        Status_SA_Leistung_IntervMin = true;

                        P_L1_Min = SA_Leistung_IntervMin.rSingle(0);
                        P_L2_Min = SA_Leistung_IntervMin.rSingle(4);
                        P_L3_Min = SA_Leistung_IntervMin.rSingle(8);
                        P_gesamt_Min = SA_Leistung_IntervMin.rSingle(12);
                    }
                    else
                    {
                        Status_SA_Leistung_IntervMin = false;
                    }


                    // G-Tool-AuftragExtern Leistung_IntervMittel
                    ex = SWC.DoAuftrag(SA_Leistung_IntervMittel, out f_dummy, out Fertig);
                    if ((ex == null) && Fertig)
                    {
                        Status_SA_Leistung_IntervMittel = true;

                        P_L1_Mittel = SA_Leistung_IntervMittel.rSingle(0);
                        P_L2_Mittel = SA_Leistung_IntervMittel.rSingle(4);
                        P_L3_Mittel = SA_Leistung_IntervMittel.rSingle(8);
                        P_gesamt_Mittel = SA_Leistung_IntervMittel.rSingle(12);
                    }
                    else
                    {
                        Status_SA_Leistung_IntervMittel = false;
                    }


                    // G-Tool-AuftragExtern Leistung_IntervMax
                    ex = SWC.DoAuftrag(SA_Leistung_IntervMax, out f_dummy, out Fertig);
                    if ((ex == null) && Fertig)
                    {
                        Status_SA_Leistung_IntervMax = true;

                        P_L1_Max = SA_Leistung_IntervMax.rSingle(0);
                        P_L2_Max = SA_Leistung_IntervMax.rSingle(4);
                        P_L3_Max = SA_Leistung_IntervMax.rSingle(8);
                        P_gesamt_Max = SA_Leistung_IntervMax.rSingle(12);
                    }
                    else
                    {
                        Status_SA_Leistung_IntervMax = false;
                    }


                    // G-Tool-AuftragExtern Leistung_Freq_Ableitstrom_ExtremMin
                    ex = SWC.DoAuftrag(SA_Leistung_Freq_Ableitstrom_ExtremMin, out f_dummy, out Fertig);
                    // Total active power extremes: first pair of the reply, 0/4.
                    if ((ex == null) && Fertig)
                    {
                        Status_SA_Leistung_Freq_Ableitstrom_ExtremMin = true;

                        P_gesamt_ExtMin = SA_Leistung_Freq_Ableitstrom_ExtremMin.rSingle(0);
                        TS_P_gesamt_ExtMin = swtools.Time1980ToTime(SA_Leistung_Freq_Ableitstrom_ExtremMin.rUInt32(4)).ToLocalTime();
                    }
                    else
                    {
                        Status_SA_Leistung_Freq_Ableitstrom_ExtremMin = false;
                    }


                    // G-Tool-AuftragExtern Leistung_Freq_Ableitstrom_ExtremMax
                    ex = SWC.DoAuftrag(SA_Leistung_Freq_Ableitstrom_ExtremMax, out f_dummy, out Fertig);
                    if ((ex == null) && Fertig)
                    {
                        Status_SA_Leistung_Freq_Ableitstrom_ExtremMax = true;

                        P_gesamt_ExtMax = SA_Leistung_Freq_Ableitstrom_ExtremMax.rSingle(0);
                        TS_P_gesamt_ExtMax = swtools.Time1980ToTime(SA_Leistung_Freq_Ableitstrom_ExtremMax.rUInt32(4)).ToLocalTime();
                    }
                    else
                    {
                        Status_SA_Leistung_Freq_Ableitstrom_ExtremMax = false;
                    }
                }


                //
                // G-Tool-AuftragExtern Blindleistung
                //
                if (ExpBlindleistung_IsExpanded)
                {
                   // G-Tool-AuftragExtern Leistung_IntervMin
                    ex = SWC.DoAuftrag(SA_Leistung_IntervMin, out f_dummy, out Fertig);
                    // The reactive power panel repeats the three interval requests and reads their
                    // reactive slice at 32 to 44.
                    if ((ex == null) && Fertig)
                    {
                        Status_SA_Leistung_IntervMin = true;
       
                        Q_L1_Min = SA_Leistung_IntervMin.rSingle(32);
                        Q_L2_Min = SA_Leistung_IntervMin.rSingle(36);
                        Q_L3_Min = SA_Leistung_IntervMin.rSingle(40);
                        Q_gesamt_Min = SA_Leistung_IntervMin.rSingle(44);
                    }
                    else
                    {
                        Status_SA_Leistung_IntervMin = false;
                    }


                    // G-Tool-AuftragExtern Leistung_IntervMittel
                    ex = SWC.DoAuftrag(SA_Leistung_IntervMittel, out f_dummy, out Fertig);
                    if ((ex == null) && Fertig)
                    {
                        Status_SA_Leistung_IntervMittel = true;
     
                        Q_L1_Mittel = SA_Leistung_IntervMittel.rSingle(32);
                        Q_L2_Mittel = SA_Leistung_IntervMittel.rSingle(36);
                        Q_L3_Mittel = SA_Leistung_IntervMittel.rSingle(40);
                        Q_gesamt_Mittel = SA_Leistung_IntervMittel.rSingle(44);
                    }
                    else
                    {
                        Status_SA_Leistung_IntervMittel = false;
                    }


                   // G-Tool-AuftragExtern Leistung_IntervMax
                    ex = SWC.DoAuftrag(SA_Leistung_IntervMax, out f_dummy, out Fertig);
                    if ((ex == null) && Fertig)
                    {
                        Status_SA_Leistung_IntervMax = true;
   
                        Q_L1_Max = SA_Leistung_IntervMax.rSingle(32);
                        Q_L2_Max = SA_Leistung_IntervMax.rSingle(36);
                        Q_L3_Max = SA_Leistung_IntervMax.rSingle(40);
                        Q_gesamt_Max = SA_Leistung_IntervMax.rSingle(44);
                    }
                    else
                    {
                        Status_SA_Leistung_IntervMax = false;
                    }


                   // G-Tool-AuftragExtern Leistung_Freq_Ableitstrom_ExtremMin
                    ex = SWC.DoAuftrag(SA_Leistung_Freq_Ableitstrom_ExtremMin, out f_dummy, out Fertig);
                    // Total reactive power extremes: pair 8/12.
                    if ((ex == null) && Fertig)
                    {
                        Status_SA_Leistung_Freq_Ableitstrom_ExtremMin = true;
      
                        Q_gesamt_ExtMin = SA_Leistung_Freq_Ableitstrom_ExtremMin.rSingle(8);
                        TS_Q_gesamt_ExtMin = swtools.Time1980ToTime(SA_Leistung_Freq_Ableitstrom_ExtremMin.rUInt32(12)).ToLocalTime();
                    }
                    else
                    {
                        Status_SA_Leistung_Freq_Ableitstrom_ExtremMin = false;
                    }


                   // G-Tool-AuftragExtern Leistung_Freq_Ableitstrom_ExtremMax
                    ex = SWC.DoAuftrag(SA_Leistung_Freq_Ableitstrom_ExtremMax, out f_dummy, out Fertig);
                    if ((ex == null) && Fertig)
                    {
                        Status_SA_Leistung_Freq_Ableitstrom_ExtremMax = true;

                        Q_gesamt_ExtMax = SA_Leistung_Freq_Ableitstrom_ExtremMax.rSingle(8);
                        TS_Q_gesamt_ExtMax = swtools.Time1980ToTime(SA_Leistung_Freq_Ableitstrom_ExtremMax.rUInt32(12)).ToLocalTime();
                    }
                    else
                    {
                        Status_SA_Leistung_Freq_Ableitstrom_ExtremMax = false;
                    }
                }


                //
                // G-Tool-AuftragExtern Scheinleistung
                //
                if (ExpScheinleistung_IsExpanded)
                {
                    // G-Tool-AuftragExtern Leistung_IntervMin
                    ex = SWC.DoAuftrag(SA_Leistung_IntervMin, out f_dummy, out Fertig); ;
                    // The apparent power panel reads the apparent slice at 16 to 28 of the same
                    // interval replies.
                    if ((ex == null) && Fertig)
                    {
                        Status_SA_Leistung_IntervMin = true;

                        S_L1_Min = SA_Leistung_IntervMin.rSingle(16);
                        S_L2_Min = SA_Leistung_IntervMin.rSingle(20);
                        S_L3_Min = SA_Leistung_IntervMin.rSingle(24);
                        S_gesamt_Min = SA_Leistung_IntervMin.rSingle(28);
                    }
                    else
                    {
                        Status_SA_Leistung_IntervMin = false;
                    }


                    // G-Tool-AuftragExtern Leistung_IntervMittel
                    ex = SWC.DoAuftrag(SA_Leistung_IntervMittel, out f_dummy, out Fertig);
                    if ((ex == null) && Fertig)
                    {
                        Status_SA_Leistung_IntervMittel = true;

                        S_L1_Mittel = SA_Leistung_IntervMittel.rSingle(16);
                        S_L2_Mittel = SA_Leistung_IntervMittel.rSingle(20);
                        S_L3_Mittel = SA_Leistung_IntervMittel.rSingle(24);
                        S_gesamt_Mittel = SA_Leistung_IntervMittel.rSingle(28);
                    }
                    else
                    {
                        Status_SA_Leistung_IntervMittel = false;
                    }


                    // G-Tool-AuftragExtern Leistung_IntervMax
                    ex = SWC.DoAuftrag(SA_Leistung_IntervMax, out f_dummy, out Fertig);
                    if ((ex == null) && Fertig)
                    {
                        Status_SA_Leistung_IntervMax = true;

                        S_L1_Max = SA_Leistung_IntervMax.rSingle(16);
                        S_L2_Max = SA_Leistung_IntervMax.rSingle(20);
                        S_L3_Max = SA_Leistung_IntervMax.rSingle(24);
                        S_gesamt_Max = SA_Leistung_IntervMax.rSingle(28);
                    }
                    else
                    {
                        Status_SA_Leistung_IntervMax = false;
                    }


                    // G-Tool-AuftragExtern Leistung_Freq_Ableitstrom_ExtremMin
                    ex = SWC.DoAuftrag(SA_Leistung_Freq_Ableitstrom_ExtremMin, out f_dummy, out Fertig);
                    // Total apparent power extremes: pair 16/20.
                    if ((ex == null) && Fertig)
                    {
                        Status_SA_Leistung_Freq_Ableitstrom_ExtremMin = true;

                        S_gesamt_ExtMin = SA_Leistung_Freq_Ableitstrom_ExtremMin.rSingle(16);
                        TS_S_gesamt_ExtMin = swtools.Time1980ToTime(SA_Leistung_Freq_Ableitstrom_ExtremMin.rUInt32(20)).ToLocalTime();
                    }
                    else
                    {
                        Status_SA_Leistung_Freq_Ableitstrom_ExtremMin = false;
                    }


                    // G-Tool-AuftragExtern Leistung_Freq_Ableitstrom_ExtremMax
                    ex = SWC.DoAuftrag(SA_Leistung_Freq_Ableitstrom_ExtremMax, out f_dummy, out Fertig);
                    if ((ex == null) && Fertig)
                    {
                        Status_SA_Leistung_Freq_Ableitstrom_ExtremMax = true;

                        S_gesamt_ExtMax = SA_Leistung_Freq_Ableitstrom_ExtremMax.rSingle(16);
                        TS_S_gesamt_ExtMax = swtools.Time1980ToTime(SA_Leistung_Freq_Ableitstrom_ExtremMax.rUInt32(20)).ToLocalTime();
                    }
                    else
                    {
                        Status_SA_Leistung_Freq_Ableitstrom_ExtremMax = false;
                    }
                }


                //
                // G-Tool-AuftragExtern Leistungsfaktor und SpannungPhN
                //
                if (ExpLeistungsfaktor_IsExpanded || ExpSpannungPhN_IsExpanded)
                {
                    // G-Tool-AuftragExtern Leistung_IntervMin
                    ex = SWC.DoAuftrag(SA_Leistung_IntervMin, out f_dummy, out Fertig);
                    // Either panel triggers these requests; power factor (68 to 80) and frequency
                    // (84) interval values are refreshed together from each reply.
                    if ((ex == null) && Fertig)
                    {
                        Status_SA_Leistung_IntervMin = true;

                        LF_L1_Min = SA_Leistung_IntervMin.rSingle(68);
                        LF_L2_Min = SA_Leistung_IntervMin.rSingle(72);
                        LF_L3_Min = SA_Leistung_IntervMin.rSingle(76);
                        LF_gesamt_Min = SA_Leistung_IntervMin.rSingle(80);

                        Frequenz_Min = SA_Leistung_IntervMin.rSingle(84);
                    }
                    else
                    {
                        Status_SA_Leistung_IntervMin = false;
                    }


                    // G-Tool-AuftragExtern Leistung_IntervMittel
                    ex = SWC.DoAuftrag(SA_Leistung_IntervMittel, out f_dummy, out Fertig);
                    if ((ex == null) && Fertig)
                    {
                        Status_SA_Leistung_IntervMittel = true;

                        LF_L1_Mittel = SA_Leistung_IntervMittel.rSingle(68);
                        LF_L2_Mittel = SA_Leistung_IntervMittel.rSingle(72);
                        LF_L3_Mittel = SA_Leistung_IntervMittel.rSingle(76);
                        LF_gesamt_Mittel = SA_Leistung_IntervMittel.rSingle(80);

                        Frequenz_Mittel = SA_Leistung_IntervMittel.rSingle(84);
                    }
                    else
                    {
                        Status_SA_Leistung_IntervMittel = false;
                    }


                    // G-Tool-AuftragExtern Leistung_IntervMax
                    ex = SWC.DoAuftrag(SA_Leistung_IntervMax, out f_dummy, out Fertig);
                    if ((ex == null) && Fertig)
                    {
                        Status_SA_Leistung_IntervMax = true;

                        LF_L1_Max = SA_Leistung_IntervMax.rSingle(68);
                        LF_L2_Max = SA_Leistung_IntervMax.rSingle(72);
                        LF_L3_Max = SA_Leistung_IntervMax.rSingle(76); 
                        LF_gesamt_Max = SA_Leistung_IntervMax.rSingle(80);

                        Frequenz_Max = SA_Leistung_IntervMax.rSingle(84);
                    }
                    else
                    {
                        Status_SA_Leistung_IntervMax = false;
                    }
                }


                //
                // G-Tool-AuftragExtern Temperatur
                //
                Temperatur_Name = Config.TempSensorSettings.Name;
                // The temperature base request runs regardless of panel state. Byte 0 holds the
                // input status, followed by present, minimum, average and maximum at 4, 8, 12, 16.
                ex = SWC.DoAuftrag(SA_Temperatur, out f_dummy, out Fertig);
                if ((ex == null) && Fertig)
                {
                    Status_SA_Temperatur = true;

                    Status_TemperaturEingang = SA_Temperatur.rByte(0);
                    Temperatur = SA_Temperatur.rSingle(4);
                    Temperatur_Min = SA_Temperatur.rSingle(8);
                    Temperatur_Mittel = SA_Temperatur.rSingle(12);
                    Temperatur_Max = SA_Temperatur.rSingle(16);
                }
                else
                {
                    Status_SA_Temperatur = false;
                }

                // Temperature extremes are fetched only while the panel is open; each reply holds
                // a single value/timestamp pair at 0/4.
                if (ExpTemperatur_IsExpanded)
                {
                    // G-Tool-AuftragExtern Temperatur_ExtremMin
                    ex = SWC.DoAuftrag(SA_Temperatur_ExtremMin, out f_dummy, out Fertig);
                    if ((ex == null) && Fertig)
                    {
                        Status_SA_Temperatur_ExtremMin = true;

                        Temperatur_ExtMin = SA_Temperatur_ExtremMin.rSingle(0);
                        TS_Temperatur_ExtMin = swtools.Time1980ToTime(SA_Temperatur_ExtremMin.rUInt32(4)).ToLocalTime();
                    }
                    else
                    {
                        Status_SA_Temperatur_ExtremMin = false;
                    }


                    // G-Tool-AuftragExtern Temperatur_ExtremMax
                    ex = SWC.DoAuftrag(SA_Temperatur_ExtremMax, out f_dummy, out Fertig);
                    if ((ex == null) && Fertig)
                    {
                        Status_SA_Temperatur_ExtremMax = true;

                        Temperatur_ExtMax = SA_Temperatur_ExtremMax.rSingle(0);
                        TS_Temperatur_ExtMax = swtools.Time1980ToTime(SA_Temperatur_ExtremMax.rUInt32(4)).ToLocalTime();
                    }
                    else
                    {
                        Status_SA_Temperatur_ExtremMax = false;
                    }
                }


                //
                // G-Tool-AuftragExtern S0_Zustand
                //
                S0_Zustand_E1_Name = Config.S0_Inputs[0].Name;
                // Config.S0_Inputs needs at least three entries and S0_Outputs at least two; a
                // shorter array throws IndexOutOfRangeException, which the catch below returns,
                // skipping the remaining S0 reads.
                S0_Zustand_E2_Name = Config.S0_Inputs[1].Name;
                S0_Zustand_E3_Name = Config.S0_Inputs[2].Name;

                S0_Zustand_A1_Name = Config.S0_Outputs[0].Name;
                S0_Zustand_A2_Name = Config.S0_Outputs[1].Name;

                //Anzeige der S0-Eingänge, die für die Erfassung eines Impulsrelaises konfiguriert sind
                if (Config.S0_Inputs[0].IsUsedAsPulseInput || Config.S0_Inputs[1].IsUsedAsPulseInput || Config.S0_Inputs[2].IsUsedAsPulseInput)
                {
                    // The counter area is shown if at least one input is a pulse input; each
                    // individual counter is then shown or collapsed by its own flag.
                    S0_CountersVisible = System.Windows.Visibility.Visible;

                    S0_Leistung_E1_Name = Config.S0_Inputs[0].Name_Analog;
                    S0_Leistung_E2_Name = Config.S0_Inputs[1].Name_Analog;
                    S0_Leistung_E3_Name = Config.S0_Inputs[2].Name_Analog;

                    S0_Leistung_E1_Einheit = Config.S0_Inputs[0].Unit_Analog;
                    S0_Leistung_E2_Einheit = Config.S0_Inputs[1].Unit_Analog;
                    S0_Leistung_E3_Einheit = Config.S0_Inputs[2].Unit_Analog;

                    // An input not used as pulse input gets a collapsed counter even while the
                    // area is visible, for example E2 when only E1 and E3 are pulse inputs.
                    S0_E1_CounterVisible = Config.S0_Inputs[0].IsUsedAsPulseInput ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                    S0_E2_CounterVisible = Config.S0_Inputs[1].IsUsedAsPulseInput ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                    S0_E3_CounterVisible = Config.S0_Inputs[2].IsUsedAsPulseInput ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
 
                    // Pulse values are requested only in this branch; with no pulse input the area
                    // is collapsed and these values are not refreshed. Present values sit at 0, 4,
                    // 8, averages at 12, 16, 20.
                    ex = SWC.DoAuftrag(SA_S0_Leistung, out f_dummy, out Fertig);
                    if ((ex == null) && Fertig)
                    {
                        Status_SA_S0_Leistung = true;

                        S0_Leistung_E1 = SA_S0_Leistung.rSingle(0);
                        S0_Leistung_E2 = SA_S0_Leistung.rSingle(4);
                        S0_Leistung_E3 = SA_S0_Leistung.rSingle(8);

                        S0_Leistung_E1_Mittel = SA_S0_Leistung.rSingle(12);
                        S0_Leistung_E2_Mittel = SA_S0_Leistung.rSingle(16);
                        S0_Leistung_E3_Mittel = SA_S0_Leistung.rSingle(20);
                    }
                    else
                    {
                        Status_SA_S0_Leistung = false;
                    }
                }
                else
                {
                    S0_CountersVisible = System.Windows.Visibility.Collapsed;
                }


                // Switching states are requested on every update and form the last request, so the
                // method's return value reflects this request.
                ex = SWC.DoAuftrag(SA_S0_Zustand, out f_dummy, out Fertig);
                if ((ex == null) && Fertig)
                {
                    Status_SA_S0_Zustand = true;

                    // Bytes 0 to 4 map to inputs E1 to E3 and outputs A1 and A2; any nonzero byte
                    // counts as on, so 1 and 255 both show Ein.
                    S0_Zustand_E1 = SA_S0_Zustand.rByte(0) > 0 ? ValueDisplayMode.Ein : ValueDisplayMode.Aus;
                    Str_S0_Zustand_E1 = SA_S0_Zustand.rByte(0) > 0 ? AktuelleMesswerte_Monitor_Res.Ein : AktuelleMesswerte_Monitor_Res.Aus;

                    S0_Zustand_E2 = SA_S0_Zustand.rByte(1) > 0 ? ValueDisplayMode.Ein : ValueDisplayMode.Aus;
                    Str_S0_Zustand_E2 = SA_S0_Zustand.rByte(1) > 0 ? AktuelleMesswerte_Monitor_Res.Ein : AktuelleMesswerte_Monitor_Res.Aus;
 
                    S0_Zustand_E3 = SA_S0_Zustand.rByte(2) > 0 ? ValueDisplayMode.Ein : ValueDisplayMode.Aus;
                    Str_S0_Zustand_E3 = SA_S0_Zustand.rByte(2) > 0 ? AktuelleMesswerte_Monitor_Res.Ein : AktuelleMesswerte_Monitor_Res.Aus;

                    S0_Zustand_A1 = SA_S0_Zustand.rByte(3) > 0 ? ValueDisplayMode.Ein : ValueDisplayMode.Aus;
                    Str_S0_Zustand_A1 = SA_S0_Zustand.rByte(3) > 0 ? AktuelleMesswerte_Monitor_Res.Ein : AktuelleMesswerte_Monitor_Res.Aus;

                    S0_Zustand_A2 = SA_S0_Zustand.rByte(4) > 0 ? ValueDisplayMode.Ein : ValueDisplayMode.Aus;
                    Str_S0_Zustand_A2 = SA_S0_Zustand.rByte(4) > 0 ? AktuelleMesswerte_Monitor_Res.Ein : AktuelleMesswerte_Monitor_Res.Aus;

                    // For the alarm relay byte 5, a nonzero value shows Red with the alarm text
                    // instead of Ein.
                    S0_Zustand_AlarmRel = SA_S0_Zustand.rByte(5) > 0 ? ValueDisplayMode.Red : ValueDisplayMode.Aus;
                    Str_S0_Zustand_AlarmRel = SA_S0_Zustand.rByte(5) > 0 ? AktuelleMesswerte_Monitor_Res.Alarm : AktuelleMesswerte_Monitor_Res.Aus;
                }
                else
                {
                    Status_SA_S0_Zustand = false;
                }
            }
            catch(Exception iex) //Exceptions beim Laden von Leistungswerten (insbesondere Formatierungsfehler)
            {
                // Returning the exception keeps a failed read from escaping Update; callers must
                // check the return value.
                return iex;
            }
            // Null means only that the final DoAuftrag returned no exception; an unfinished final
            // request (Fertig false) or an earlier failed request also yields null, so the
            // Status_SA_* flags are the per-request indicator.
            return ex;
        }




    }


}
