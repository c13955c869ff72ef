/*
 * Parses the program's command line into public fields for a connection, a configuration file to
 * load or write, a time to set, a result file, a default directory, a language and a monitor
 * index. GetParameters resets most fields and splits the uppercased command line into options at
 * each '/'. It then matches each option, and the comma-separated items inside it, by prefix
 * through isParameter. Unrecognised options or items and values that fail to parse are collected
 * as text in Errors rather than stopping the parse.
 */
using System;
using System.Collections.Generic;

namespace Geräte_SW{
    public class StartParameter{
        public bool AutoClose;

        public string Connection_Name;
        public sbyte Connection_CouplerID;
        public byte Connection_BusAdr;
        public bool Connection_Read;

        public string Configfile_Name;
        public bool Configfile_Load;
        public bool Configfile_Write;
        public UInt32 Configfile_SerNo;

        public bool Time_Write;
        public DateTime Time_Value;

        public string Result_Filename;

        public string Default_Directory;
        public List<string> Errors = new List<string>();

        public string Language;

        public int MonitorToShow;

        /// <summary>
        /// Compares without regard to case after trimming. With genau false it is a prefix test, so
        /// "NAME" matches "name=x" and also any longer word such as "NAMES".
        /// </summary>
        protected bool isParameter(string Soll, string Ist, bool genau){
            Soll = Soll.ToUpper().Trim();
            Ist = Ist.ToUpper().Trim();
            if (genau){
                return Soll == Ist;
            }
            else {
                Soll.Replace(" ", string.Empty);
                Ist.Replace(" ", string.Empty);
                return Ist.StartsWith(Soll);
            }
        }

        /// <summary>
        /// Returns true when at least one error was collected, so false means the command line was
        /// accepted.
        /// </summary>
        public bool GetParameters(){
            string AktCommandLine;
            List<string> ArgTypes;
            bool found;

            // AutoClose, Connection_CouplerID and Connection_Read are not reset here, so they keep
            // any value set before this call.
            Errors.Clear();
            Connection_Name = string.Empty;
            Connection_BusAdr = 0;
            Configfile_Name = string.Empty;
            Configfile_Load = false;
            Configfile_Write = false;
            Configfile_SerNo = 0;
            Time_Write = false;
            Time_Value = DateTime.MinValue;
            Result_Filename = string.Empty;
            Default_Directory = string.Empty;
            Language = string.Empty;
            MonitorToShow = 0;

            string[] Args = Environment.GetCommandLineArgs();
            // Element 0 of GetCommandLineArgs is the program path and is skipped. The remaining
            // arguments are joined with spaces and uppercased, so every value read later,
            // including file and connection names, is upper case. With no arguments the text is
            // empty and the loop finds no options.
            AktCommandLine = String.Join(" ", Args, 1, Args.Length - 1).ToUpper();


            // Splitting on '/' removes the slash from every value, so a value containing '/' is
            // cut there and the rest is reported as an unknown option. Element 0 is the text
            // before the first option.
            ArgTypes = new List<string>(AktCommandLine.Split('/'));
            ArgTypes.RemoveAt(0);

            string ArgType;
            string s1;

            foreach (string Arg in ArgTypes){
                found = false;
                ArgType = Arg.Trim();
                // Each option block is an independent if, so one argument is tested against every
                // option name, and found records whether any matched.
                if (this.isParameter("CONNECTION:", Arg, false)){ //Name|BusAdr|Read
                    found = true;
                    ArgType = Arg.Replace("CONNECTION:", "").Trim();
                    // Items are split on commas. An item may match several tests by prefix, and an
                    // item matching none is reported with its text.
                    foreach (string Param in new List<string>(ArgType.Split(','))){
                        bool gefunden;

                        gefunden = false;
                        s1 = Param.Trim();
                        if (isParameter("NAME", s1, false)){
                            gefunden = true;
                            Connection_Name = SWTOOLS.swtools.GetEintrag(s1, 0, "=", ",|/", true);
                        }
                        if (isParameter("COUPLER_ID", s1, false)) {
                            gefunden = true;
                            string TmpStr = SWTOOLS.swtools.GetEintrag(s1, 0, "=", ",|/", true);
                            // The coupler id must parse as sbyte (-128 to 127) and the bus address
                            // as byte (0 to 255); otherwise the item is added to Errors.
                            if (!sbyte.TryParse(TmpStr, out Connection_CouplerID)) {
                                Errors.Add("/CONNECTION: " + s1);
                            }
                        }
                        else if (isParameter("BUSADR", s1, false)){
                            gefunden = true;
                            string TmpStr = SWTOOLS.swtools.GetEintrag(s1, 0, "=", ",|/", true);
                            if (!Byte.TryParse(TmpStr, out Connection_BusAdr)){
                                Errors.Add("/CONNECTION: " + s1);
                            }
                        }
                        if (isParameter("READ", s1, false)){
                            gefunden = true;
                            Connection_Read = true;
                        }
                        if (!gefunden){
                            Errors.Add("/CONNECTION: " + s1);
                        }
                    }
                }
                if (isParameter("LOAD:", ArgType, false)){ //FILE
                    found = true;
                    // Configfile_Load is set as soon as the option appears, even if none of its
                    // items is valid.
                    Configfile_Load = true;
                    ArgType = Arg.Replace("LOAD:", "").Trim();
                    foreach (string Param in new List<string>(ArgType.Split(','))){
                        bool gefunden;

                        gefunden = false;
                        s1 = Param.Trim();
                        if (isParameter("FILE", s1, false)){
                            gefunden = true;
                            Configfile_Name = SWTOOLS.swtools.GetEintrag(s1, 0, "=", ",|/", true);
                        }
                        // WRITE also sets AutoClose, as SETTIME does below.
                        if (isParameter("WRITE", s1, false)){
                            gefunden = true;
                            Configfile_Write = true;
                            AutoClose = true;
                        }
                        if (isParameter("SERNO", s1, false)){
                            gefunden = true;
                            string TmpStr = SWTOOLS.swtools.GetEintrag(s1, 0, "=", ",|/", true);
                            if (!UInt32.TryParse(TmpStr, out Configfile_SerNo)){
                                Errors.Add("/LOAD: " + s1);
                            }
                        }

                        if (!gefunden){
                            Errors.Add("/LOAD: " + s1);
                        }
                    }
                }
                if (isParameter("SETTIME:", ArgType, false)){
                    string TmpStr;

                    found = true;
                    Time_Write = true;
                    AutoClose = true;
                    TmpStr = SWTOOLS.swtools.GetEintrag(ArgType, 0, ":", "/", true);
                    // NOW stores DateTime.MinValue, the same value as when no time is given, so
                    // Time_Write is what tells the two apart. Text that TryParse rejects adds an
                    // error and also leaves DateTime.MinValue in Time_Value.
                    if (TmpStr.Trim() == "NOW"){
                        Time_Value = DateTime.MinValue;
                    }
                    else if (!DateTime.TryParse(TmpStr.Trim(), out Time_Value)){
                        Errors.Add("/SETTIME: " + TmpStr);
                    }
                }
                if (isParameter("RESULTFILE:", ArgType, false)){
                    found = true;
                    Result_Filename = SWTOOLS.swtools.GetEintrag(ArgType, 0, ":", "/", true);
                }
                if (this.isParameter("DEFAULT:", ArgType, false)){// DIRECTORY
                    found = true;
                    ArgType = Arg.Replace("DEFAULT:", "").Trim();
                    foreach (string Param in new List<string>(ArgType.Split(','))){
                        bool gefunden;

                        gefunden = false;
                        s1 = Param.Trim();
                        if (isParameter("DIRECTORY", s1, false)){
                            gefunden = true;
                            Default_Directory = SWTOOLS.swtools.GetEintrag(s1, 0, "=", ",|/", true);
                        }
                        if (!gefunden){
                            Errors.Add("/DEFAULT: " + s1);
                        }
                    }
                }

                if (isParameter("LANGUAGE:", ArgType, false)){
                    found = true;
                    Language = SWTOOLS.swtools.GetEintrag(ArgType, 0, ":", "/", true);
                }

                if (isParameter("SHOWMONITOR:", ArgType, false)){
                    found = true;
                    ArgType = Arg.Replace("SHOWMONITOR:", "").Trim();
                    foreach (string Param in new List<string>(ArgType.Split(','))){
                        bool ok = false;

                        s1 = Param.Trim();
                        // isParameter uppercases both sides, so this mixed-case name still matches
                        // the uppercased command line.
                        if (isParameter("MonitorToShow", s1, false)) {
                            string TmpStr = SWTOOLS.swtools.GetEintrag(s1, 0, "=", ",|/", true);
                            ok = Int32.TryParse(TmpStr, out MonitorToShow);

                            // Only monitor indices 0 to 7 are accepted, and a valid index also
                            // sets Connection_Read.
                            if (ok && MonitorToShow < 0 || (MonitorToShow > 7))
                                ok = false;
                            if (ok)
                                Connection_Read = true;
                        }

                        if (!ok){
                            Errors.Add("/SHOWMONITOR: " + s1);
                        }
                    }
                }

                // An option no block recognised is reported with its leading slash restored.
                if (!found){
                    Errors.Add("/" + ArgType);
                }
            }

            return (Errors.Count > 0);
        }
    }
}
