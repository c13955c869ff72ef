/*
 * Helpers and list entries for the configuration screens. ProfileUsed maps a profile index (0 to
 * 3) to its flag in the settings. ReadSMSServices parses a text list of SMS services, keeping only
 * the lines for the UI language. GetBusCouplerType turns the runtime class of a bus coupler into
 * its BusCouplerType value. The entry classes each wrap one setting value and give its display
 * text through ToString, so a selection list can bind the value and show the text. AnzeigeMode
 * gives several names to the same three colour values.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace EMMC_Controls
{
    public static class EMMC_Tools
    {
        /// <summary>Whether profile Profil (0 to 3) is used.</summary>
        public static bool ProfileUsed(EMMC_SETTINGS Config, int Profil)
        {
            // Index 0 reads Profile1Used, so indices are one below the profile numbers; any other
            // index, negative or above 3, gives false instead of throwing.
            switch (Profil)
            {
                case 0: return Config.BasicSettings.Profile1Used;
                case 1: return Config.BasicSettings.Profile2Used;
                case 2: return Config.BasicSettings.Profile3Used;
                case 3: return Config.BasicSettings.Profile4Used;
                default: return false;
            }
        }

        /// <summary>
        /// The SMS services of the UI language from SMSSERVICES.TXT beside this assembly, each line
        /// "language;name;service number;protocol" (language "*" = all, protocol a SMSProtocol name;
        /// '#' starts a comment). If the file can't be read, a message says so and the list holds the
        /// services read up to then.
        /// </summary>
        public static List<SMSEntry> ReadSMSServices(CultureInfo Culture)
        {
            // Entries are added line by line, so when reading stops on an error the list keeps
            // what came before it.
            var Services = new List<SMSEntry>();
            // CodeBase, not Location: a shadow copy of the assembly has no list beside it.
            string Datei = Path.Combine(Path.GetDirectoryName(new Uri(typeof(EMMC_Tools).Assembly.CodeBase).LocalPath), "SMSSERVICES.TXT");
            try
            {
                foreach (string Zeile in File.ReadAllLines(Datei, Encoding.UTF8))
                {
                    // Everything from the first '#' is dropped before splitting, e.g. "de;A;123;X
                    // #note" becomes "de;A;123;X " and gives four parts. Blank lines and
                    // comment-only lines give fewer than four parts and are skipped; parts beyond
                    // the fourth are ignored.
                    string[] Teile = Zeile.Split('#')[0].Split(';');
                    if (Teile.Length < 4)
                        continue;
                    string Sprache = Teile[0].Trim();
                    // The match ignores case, so "DE" and "de" both select a German UI culture;
                    // "*" lines are kept for every culture.
                    if (Sprache != "*" && !string.Equals(Sprache, Culture.TwoLetterISOLanguageName, StringComparison.OrdinalIgnoreCase))
                        continue;
                    // Enum.Parse ignores case but throws on a name that is not an SMSProtocol
                    // member, which ends the loop in the catch block, so no line after it is read.
                    Services.Add(new SMSEntry(Teile[1].Trim(), Teile[2].Trim(), (SMSProtocol)Enum.Parse(typeof(SMSProtocol), Teile[3].Trim(), true)));
                }
            }
            catch (Exception ex)
            {
                // The message shows the error text, the full path and the exception text on
                // separate lines.
                ShowError(EMMC_Tools_Res.ErrMsgLoadingSMSFile + "\n" + Datei + "\n" + ex.Message);
            }
            return Services;
        }

        private static void ShowError(string Text)
        {
            // A modal WPF message box with an empty caption; the calling method continues only
            // after the user closes it.
            System.Windows.MessageBox.Show(Text, string.Empty, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
        }

        public static BusCouplerType GetBusCouplerType(BUSCOUPLER BC)
        {
            // Chooses by runtime type. A null coupler matches no type pattern and reaches default,
            // whose message is then "null" instead of a type name.
            switch (BC)
            {
                case BUSCOUPLER_EMLINTERN _: return BusCouplerType.BC_INTERN;
                case BUSCOUPLER_EMLEWB _: return BusCouplerType.BC_EWB;
                case BUSCOUPLER_EMLPNET _: return BusCouplerType.BC_PNET;
                case BUSCOUPLER_EMG _: return BusCouplerType.BC_EMG;
                case BUSCOUPLER_EIBNK1 _: return BusCouplerType.BC_EIBNK1;
                case BUSCOUPLER_MODBUSTCP _: return BusCouplerType.BC_MODBUS;
                default: throw new ArgumentException(BC == null ? "null" : BC.GetType().Name, nameof(BC));
            }
        }
    }

    /// <summary>
    /// Colour of a status message. The files name it in four ways; the names of one colour share a
    /// value (red, beige/grey, green).
    /// </summary>
    public enum AnzeigeMode
    {
        /// <summary>
        /// Normal, Fehler and OK are 0, 1 and 2; each later name is an alias, so for example Alarm
        /// == Fehler and Info == OK compare equal.
        /// </summary>
        Normal,
        Fehler,
        OK,
        Meldung = Normal,
        GrayMessage = Normal,
        Alarm = Fehler,
        ErrorMessage = Fehler,
        Info = OK,
        OKMessage = OK
    }

    /// <summary>An SMS service: its name, the number of its message centre and its protocol.</summary>
    public class SMSEntry
    {
        public string Name { get; set; }
        public string ServiceNo { get; set; }
        public SMSProtocol SMSProtokol { get; set; }

        public SMSEntry(string Name, string ServiceNo, SMSProtocol SMSProtokol)
        {
            this.Name = Name;
            this.ServiceNo = ServiceNo;
            this.SMSProtokol = SMSProtokol;
        }

        /// <summary>
        /// Returning Name makes a list or combo box show the service name.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }

    // Entries of the selection lists: the value (the SelectedValuePath) and its text (ToString).

    public class MsgTypeEntry
    {
        public AlarmPathMsgType MsgType { get; set; }
        public MsgTypeEntry(AlarmPathMsgType MsgType) { this.MsgType = MsgType; }

        public override string ToString()
        {
            // SMS and EMAIL get their own text; every other value gets the NONE text.
            switch (MsgType)
            {
                case AlarmPathMsgType.SMS: return ConfigSwitchingChannels_Res.TxtAlMsgTypeSMS;
                case AlarmPathMsgType.EMAIL: return ConfigSwitchingChannels_Res.TxtAlMsgTypeEMAIL;
                default: return ConfigSwitchingChannels_Res.TxtAlMsgTypeNONE;
            }
        }
    }

    public class MsgSendWhenEntry
    {
        public AlarmPathMsgSendWhen MsgSendWhen { get; set; }
        public MsgSendWhenEntry(AlarmPathMsgSendWhen MsgSendWhen) { this.MsgSendWhen = MsgSendWhen; }
        /// <summary>
        /// The resource key is the prefix plus the enum member name, e.g. a member named X gives
        /// "MsgSendWhen_X".
        /// </summary>
        public override string ToString() { return EMMC_ConfigRes.Text("MsgSendWhen_" + MsgSendWhen); }
    }

    public class AlarmTriggerWhenEntry
    {
        public AlarmTriggerWhen TriggerWhen { get; set; }
        public AlarmTriggerWhenEntry(AlarmTriggerWhen TriggerWhen) { this.TriggerWhen = TriggerWhen; }
        /// <summary>
        /// Same key scheme as MsgSendWhenEntry, with the prefix "TriggerWhen_".
        /// </summary>
        public override string ToString() { return EMMC_ConfigRes.Text("TriggerWhen_" + TriggerWhen); }
    }

    public class AnalogOutputTypeEntry
    {
        public AnalogOutputType OutputType { get; set; }
        public AnalogOutputTypeEntry(AnalogOutputType OutputType) { this.OutputType = OutputType; }
        /// <summary>
        /// Same key scheme, with the prefix "OutputType_".
        /// </summary>
        public override string ToString() { return EMMC_ConfigRes.Text("OutputType_" + OutputType); }
    }

    public class AnalogLoadControlChannel_InvertedEntry
    {
        public bool Inverted { get; set; }
        public AnalogLoadControlChannel_InvertedEntry(bool Inverted) { this.Inverted = Inverted; }
        /// <summary>
        /// True selects the "Polarity_Inverted" text, false the "Polarity_Normal" text.
        /// </summary>
        public override string ToString() { return EMMC_ConfigRes.Text(Inverted ? "Polarity_Inverted" : "Polarity_Normal"); }
    }

    public class PriorityEntry
    {
        public byte Priority { get; set; }
        public PriorityEntry(byte Priority) { this.Priority = Priority; }
        /// <summary>
        /// Shown as a plain decimal number, e.g. 3 gives "3".
        /// </summary>
        public override string ToString() { return Priority.ToString(); }
    }

    public class BusCouplerTypeInfoEntry
    {
        public BusCouplerType Typ { get; set; }
        public BusCouplerTypeInfoEntry(BusCouplerType Typ) { this.Typ = Typ; }

        public override string ToString()
        {
            // The first five coupler types have their own texts; BC_MODBUS and any other value
            // fall to default and show the Modbus text.
            switch (Typ)
            {
                case BusCouplerType.BC_INTERN: return EMMC_Tools_Res.TypStr_BCINTERN;
                case BusCouplerType.BC_EWB: return EMMC_Tools_Res.TypStr_BCEWB;
                case BusCouplerType.BC_PNET: return EMMC_Tools_Res.TypStrBCPNET;
                case BusCouplerType.BC_EMG: return EMMC_Tools_Res.TypStrBCEMG;
                case BusCouplerType.BC_EIBNK1: return EMMC_Tools_Res.TypStrBCEIBNK1;
                default: return EMMC_Tools_Res.TypStrBCMODBUS;
            }
        }
    }
}
