/*
 * Static helpers shared across the program. They provide character whitelists for input checks,
 * folder paths read from the Windows registry, naming and cleanup of versioned configuration XML
 * files, and lookups that turn numeric type, status and processing codes into display text. A
 * device type number is mapped to a Geräteklasse by GetGeräteKlasseFromTypNr, and that class then
 * picks the configuration program folder, executable name and configuration file names.
 * ConfigFilePattern builds each file name, and the same pattern with a wildcard lets
 * GetNextConfigFileVersion and RemoveOldConfigFiles find earlier versions of the same DS and GR
 * pair. Byte helpers convert 40 and 48 bit signed integers and a word-swapped 48 bit layout to and
 * from Int64, and the SysId helpers pack DS, GR and DP ids into one uint.
 */
namespace TalriTra
{
  using System;
  using System.Linq;
  using System.IO;
  using System.Collections.Generic;

  public static class FTools
  {
    #region Constants

    /// <summary>
    /// Folder name that GetConfigProgDataPath appends to the system path from the registry.
    /// </summary>
    public const string cConfigDataPath = "KONFIGPRGDATA";

    /// <summary>
    /// Width of each type number block below 1000; GetGeräteKlasseFromTypNr rounds a type number
    /// down to a multiple of this value, so 402 becomes 400.
    /// </summary>
    public const int cGeräteKlassenBereich_TypNr_0_999 = 25;
    public const int cGeräteKlassenBereich_TypNr_1000_9999 = 500;

    /// <summary>
    /// Whitelist for channel names; it includes the space, German umlauts and a set of bracket and
    /// unit symbols, and anything else is rejected by GetPosVonErstemNichtErlaubtemZeichen.
    /// </summary>
    private const string ErlaubteZeichenInKanalName = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZäöüßÄÖÜ01234567890 .,-_/()[]{}<>²³@°%";
    private const string ErlaubteZeichenUInt = "01234567890";
    private const string ErlaubteZeichenInt = "01234567890-";
    /// <summary>
    /// Only single characters are checked, so including 'X' and 'x' lets a "0x" prefix pass, but
    /// nothing here enforces that the prefix comes first.
    /// </summary>
    private const string ErlaubteZeichenHexInt = "0Xx123456789abcdefABCDEF";

    /// <summary>
    /// GetGeräteTypStrFromTypNr turns this type number into the Manual_Input resource text.
    /// </summary>
    public const ushort TypNoManualDevice = 10100;

    //Datenstruktur: 4 Byte Version, 2Byte TypNr, 2Byte BusProgAdr , n Zeichen IdentStr, 0x0000 , n Zeichen NameStr

    public const ushort cDPID_TypNr = 60000;
    public const ushort cDPID_Version = 60001;
    public const ushort cDPID_IdenStr = 60002;
    public const ushort cDPID_Name = 60003;
    public const ushort cDPID_ProgBusAdr = 60004;

    /// <summary>
    /// Placeholders: {0} class name, {1} DS id, {2} GR id, {3} version suffix (empty, "_0012"
    /// style, or "_*" when searching).
    /// </summary>
    public const string ConfigFilePattern = "{0}_DS{1}GR{2}_CONFIG{3}.XML";

    #endregion Constants

    #region Methods

    /// <summary>
    /// Filter for debug output by data point id: while the list is empty every id counts as a debug
    /// id, and adding ids to the list limits it to those.
    /// </summary>
    public static bool isDebugDPid(ushort DPid)
    {
      List<ushort> DbgDPids = new List<ushort>(new ushort[] { });
      if (DbgDPids.Count == 0)
      {
        //alle
        return true;
      }
      else
      {
        if (DbgDPids.Contains(DPid))
        {
          return true;
        }
      }
      return false;
    }

    public static string Get_ErlaubteZeichenFloat()
    {
      // The float whitelist is the signed integer set plus the separator returned by
      // GetDecimalTrenner, so "-1,5" passes only when that separator is a comma.
      return ErlaubteZeichenInt + SWTOOLS.swtools.GetDecimalTrenner();
    }

    public static string Get_ErlaubteZeichenPositiveFloat()
    {
      return ErlaubteZeichenUInt + SWTOOLS.swtools.GetDecimalTrenner();
    }

    public static string Get_ErlaubteZeichenInt()
    {
      return ErlaubteZeichenInt;
    }

    public static string Get_ErlaubteZeichenUInt()
    {
      return ErlaubteZeichenUInt;
    }

    public static string Get_ErlaubteZeichenHexInt()
    {
      return ErlaubteZeichenHexInt;
    }

    public static string Get_ErlaubteZeichenInKanalName()
    {
      return ErlaubteZeichenInKanalName;
    }

    /// <summary>
    /// Returns the index of the first character of StrToCheck that is not in ErlaubteZeichen, or -1
    /// when all are allowed or the string is empty; for "12a" against the unsigned set the result
    /// is 2.
    /// </summary>
    public static int GetPosVonErstemNichtErlaubtemZeichen(string StrToCheck, string ErlaubteZeichen)
    {
      for (int n = 0; n < StrToCheck.Length; n++)
      {
        if (ErlaubteZeichen.IndexOf(StrToCheck[n]) < 0)
        {
          return n;
        }
      }
      return -1;
    }

    public static bool EnthältNichtErlaubtesZeichen(string StrToCheck, string ErlaubteZeichen)
    {
      // True as soon as one character is outside the whitelist; an empty string gives false.
      return (GetPosVonErstemNichtErlaubtemZeichen(StrToCheck, ErlaubteZeichen) >= 0);
    }

    /// <summary>
    /// Reads SYSTEMDIR under the system key of the local machine: a missing key gives an empty
    /// string, a present key without the value gives null, otherwise the value after ibksl.
    /// </summary>
    public static string GetSystempfad()
    {
      Microsoft.Win32.RegistryKey RK = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\GARNENO\SYSTEM", false);
      if (RK != null)
      {
        string Dir = (string)RK.GetValue("SYSTEMDIR");
        if (Dir == null)
        {
          return null;
        }
        return SWTOOLS.swtools.ibksl(Dir);
      }
      else
      {
        return string.Empty;
      }
    }

    /// <summary>
    /// Same lookup as GetSystempfad but for the PROGRAMDIR value, with the same empty-versus-null
    /// distinction.
    /// </summary>
    public static string GetProgrammpfad()
    {
      Microsoft.Win32.RegistryKey RK = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\GARNENO\SYSTEM", false);
      if (RK != null)
      {
        string Dir = (string)RK.GetValue("PROGRAMDIR");
        if (Dir == null)
        {
          return null;
        }
        return SWTOOLS.swtools.ibksl(Dir);
      }
      else
      {
        return string.Empty;
      }
    }

    /// <summary>
    /// Same lookup for the OPC_SYSTEMDIR value.
    /// </summary>
    public static string GetOPCSystempfad()
    {
      Microsoft.Win32.RegistryKey RK = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\GARNENO\SYSTEM", false);
      if (RK != null)
      {
        string Dir = (string)RK.GetValue("OPC_SYSTEMDIR");
        if (Dir == null)
        {
          return null;
        }
        return SWTOOLS.swtools.ibksl(Dir);
      }
      else
      {
        return string.Empty;
      }
    }

    /// <summary>
    /// Looks up the default Firebird server instance, first in the 64-bit registry view and then in
    /// the 32-bit view.
    /// </summary>
    public static string GetFirbirdPath()
    {
      string s = @"SOFTWARE\Firebird Project\Firebird Server\Instances";
      Microsoft.Win32.RegistryKey RK = RegistryExtensions.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, RegistryExtensions.RegistryHiveType.X64);
      RK = RK.OpenSubKey(s, false);
      // Once the key exists in the 64-bit view, a missing DefaultInstance value returns null
      // without trying the 32-bit view.
      if (RK != null)
      {
        string Dir = (string)RK.GetValue("DefaultInstance");
        if (Dir == null)
        {
          return null;
        }
        return SWTOOLS.swtools.ibksl(Dir);
      }
      else
      {
        RK = RegistryExtensions.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, RegistryExtensions.RegistryHiveType.X86);
        RK = RK.OpenSubKey(s, false);
        if (RK != null)
        {
          string Dir = (string)RK.GetValue("DefaultInstance");
          if (Dir == null)
          {
            return null;
          }
          return SWTOOLS.swtools.ibksl(Dir);
        }
      }
      // Reached when neither registry view has the instances key.
      return null;
    }

    /// <summary>
    /// Returns null for a null key or a missing value; the value is cast to string, so a non-string
    /// registry value would throw InvalidCastException.
    /// </summary>
    public static string GetStringFromRegistry(Microsoft.Win32.RegistryKey RK, string Key)
    {
      if (RK != null)
      {
        return (string)RK.GetValue(Key);
      }
      return null;
    }

    /// <summary>
    /// Reports failure by returning the caught exception instead of throwing; a null result means
    /// both steps succeeded.
    /// </summary>
    public static Exception WriteStringToRegistry(Microsoft.Win32.RegistryKey RK, string Key, string Value)
    {
      try
      {
        // Creates a subkey named Key and also writes a value of the same name on RK itself.
        RK.CreateSubKey(Key);
        RK.SetValue(Key, Value);
        return null;
      }
      catch (Exception Ex)
      {
        return Ex;
      }
    }

    /// <summary>
    /// Only the exact upper-case text "GERMAN" selects "de-de"; every other value, including null
    /// and empty, gives "en-us".
    /// </summary>
    private static string GetCultureFromSprache(string Sprache)
    {
      if (string.IsNullOrEmpty(Sprache))
      {
        return "en-us"; //default
      }
      if (Sprache == "GERMAN")
      {
        return "de-de";
      }
      else
      {
        return "en-us";
      }
    }

    public static string GetSpracheAusRegistry()
    {
      string S;
      //lese Registry (aktueller Nutzer) TELTATEC
      S = GetStringFromRegistry(Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\GARNENO\TELTATEC", false), "LANGUAGE");
      // Lookup order is current user TELTATEC, then current user device manager, then local
      // machine device manager; the first non-empty value wins.
      if (!string.IsNullOrEmpty(S))
      {
        // The registry holds a language name, and the caller receives the culture name derived
        // from it, not the raw text.
        return GetCultureFromSprache(S);
      }
      //Lese SW32(aktueller Nutzer) GeräteManager
      S = GetStringFromRegistry(Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\GARNENO\GERAETE_MANAGER", false), "LANGUAGE");
      if (!string.IsNullOrEmpty(S))
      {
        return GetCultureFromSprache(S);
      }

      //lese Registry SW32 (lokale Maschine) GERAETE_MANAGER
      S = GetStringFromRegistry(Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\GARNENO\GERAETE_MANAGER", false), "LANGUAGE");
      if (!string.IsNullOrEmpty(S))
      {
        // A value found only on the local machine is copied to the current user key, so the next
        // call finds it at the second step.
        Microsoft.Win32.RegistryKey RK = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"SOFTWARE\GARNENO\GERAETE_MANAGER");
        RK.SetValue("LANGUAGE", S);
        return GetCultureFromSprache(S);
      }

      //Ansonsten... nichts
      return string.Empty;
    }

    /// <summary>
    /// Folder name of the configuration program for each device class; EMD and any class not listed
    /// get an empty string.
    /// </summary>
    public static string GetShortConfigProgPathName(Geräteklasse GK)
    {
      switch (GK)
      {
        case Geräteklasse.EML: return "OPT-SW";
        case Geräteklasse.EMD: return string.Empty;
        case Geräteklasse.EMR: return "EMR-SW";
        case Geräteklasse.EMA: return "EMA-SW";
        case Geräteklasse.EPQ: return "EMPQ-SW";
        case Geräteklasse.EMF: return "EMF-SW";
        case Geräteklasse.EAM: return "EMAM-SW";
        case Geräteklasse.EMT: return "EMT-SW";
        case Geräteklasse.EPX: return "EMPQ2300-SW";
        case Geräteklasse.EMX: return "EMMC2200-SW";
        default: return string.Empty;
      }
    }

    public static string GetConfigProgDataPath()
    {
      return SWTOOLS.swtools.ibksl(Path.Combine(GetSystempfad(), FTools.cConfigDataPath));
    }

    /// <summary>
    /// Returns an empty string, not the base folder, for classes without a program folder name, so
    /// callers must handle the empty case.
    /// </summary>
    public static string GetConfigProgDataPath(Geräteklasse GK)
    {
      string Path = GetConfigProgDataPath();
      string P = GetShortConfigProgPathName(GK);
      if ((P != string.Empty))
      {
        Path = SWTOOLS.swtools.ibksl(System.IO.Path.Combine(Path, P));
        return Path;
      }
      return string.Empty;
    }

    /// <summary>
    /// For classes without a folder name this is the program path itself after ibksl, because
    /// Path.Combine with an empty second part leaves the first unchanged.
    /// </summary>
    public static string GetConfigProgPath(Geräteklasse GK)
    {
      return SWTOOLS.swtools.ibksl(Path.Combine(GetProgrammpfad(), GetShortConfigProgPathName(GK)));
    }

    /// <summary>
    /// The executable name is appended straight to the string returned by GetConfigProgPath, with
    /// no separator added here.
    /// </summary>
    public static string GetConfigProgNameWithPath(Geräteklasse GK)
    {
      switch (GK)
      {
        case Geräteklasse.EML: return GetConfigProgPath(GK) + "OPTSW32.EXE";
        case Geräteklasse.EMD: return string.Empty;
        case Geräteklasse.EMR: return GetConfigProgPath(GK) + "EMRSW.EXE";
        case Geräteklasse.EMA: return GetConfigProgPath(GK) + "EMASW.EXE";
        case Geräteklasse.EPQ: return GetConfigProgPath(GK) + "EMPQSW.EXE";
        case Geräteklasse.EMF: return GetConfigProgPath(GK) + "EMFSW.EXE";
        case Geräteklasse.EAM: return GetConfigProgPath(GK) + "EMAM-SW.EXE";
        case Geräteklasse.EMT: return GetConfigProgPath(GK) + "EMTSW.EXE";
        case Geräteklasse.EPX: return GetConfigProgPath(GK) + "EMPQ2300SW.EXE";
        case Geräteklasse.EMX: return GetConfigProgPath(GK) + "EMMC2200SW.EXE";
        default: return string.Empty;
      }
    }

    /// <summary>
    /// Only EMT and EMX are reported as bus masters; every other class, listed or not, gives false.
    /// </summary>
    public static bool IsBusMaster(Geräteklasse GK)
    {
      switch (GK)
      {
        case Geräteklasse.EML: return false;
        case Geräteklasse.EMD: return false;
        case Geräteklasse.EMR: return false;
        case Geräteklasse.EMA: return false;
        case Geräteklasse.EPQ: return false;
        case Geräteklasse.EMF: return false;
        case Geräteklasse.EAM: return false;
        case Geräteklasse.EMT: return true;
        case Geräteklasse.EPX: return false;
        case Geräteklasse.EMX: return true;
        default: return false;
      }

    }

    /// <summary>
    /// Type numbers 20 to 29 inclusive, which covers both 20 and 21 named in the type lookups
    /// below.
    /// </summary>
    public static bool isEMIS1500_Compatible(ushort TypeNo)
    {
      return (TypeNo >= 20) && (TypeNo <= 29);
    }

    /// <summary>
    /// Example: class EMT, DS 3, GR 7, version 12 gives "EMT_DS3GR7_CONFIG_0012.XML"; version 0
    /// gives "EMT_DS3GR7_CONFIG.XML" with no suffix. Versions above 9999 print with more digits.
    /// </summary>
    public static string GetConfigFilename(Geräteklasse GK, ushort DSid, ushort GRid, uint Version)
    {
      string Result;
      //dsxgry_configv1.XML
      if (Version > 0)
      {
        Result = string.Format(ConfigFilePattern, GK.ToString(), DSid.ToString(), GRid.ToString(), "_" + Version.ToString("0000"));
      }
      else
      {
        Result = string.Format(ConfigFilePattern, GK.ToString(), DSid.ToString(), GRid.ToString(), string.Empty);
      }
      return Result;
    }
            

    public static uint GetNextConfigFileVersion(Geräteklasse GK, ushort DSid, ushort GRid)
    {
      //suche nach aktuellen Configdateien und ermittle die höchste Nummer
      string Path = GetConfigProgDataPath(GK);
      // The wildcard "_*" in the version slot matches every versioned file of this class, DS and
      // GR, but not the unversioned name.
      string F = string.Format(ConfigFilePattern, GK.ToString(), DSid.ToString(), GRid.ToString(), "_*");
      // Directory.GetFiles throws when the path is empty or missing, so this needs a class that
      // has a configuration folder and that folder must exist.
      string[] sA = System.IO.Directory.GetFiles(Path, F);
      uint Result = 0;
      foreach (string S in sA)
      {
        uint S32;
        // GetEintrag extracts the text of the file name between the markers "CONFIG_" and ".";
        // names whose part does not parse as a number are skipped.
        if (uint.TryParse(SWTOOLS.swtools.GetEintrag(System.IO.Path.GetFileName(S), 0, "CONFIG_", ".", false), out S32))
        {
          if (S32 > Result)
          {
            Result = S32; //merke hoechste Versionsnummer
          }
        }
      }
      //nutze nächste freie Versionsnummer als neue
      return Result + 1;
    }

    /// <summary>
    /// Keeps the AnzahlConfigFiles versioned files and deletes the rest, returning how many were
    /// deleted.
    /// </summary>
    public static int RemoveOldConfigFiles(Geräteklasse GK, ushort DSid, ushort GRid, uint AnzahlConfigFiles)
    {
      int Result = 0;
      string Path = GetConfigProgDataPath(GK);
      string F = string.Format(ConfigFilePattern, GK.ToString(), DSid.ToString(), GRid.ToString(), "_*");
      string[] sA = System.IO.Directory.GetFiles(Path, F);
      if (sA.Length <= AnzahlConfigFiles)
      {
        return Result; //ok es sind wenige als die zu behaltende Anzahl
      }
      List<string> L = new List<string>();
      L.AddRange(sA);
      // The sort is by name, and with the four-digit zero-padded version suffix this orders
      // versions from oldest to newest up to version 9999, so deleting from the front removes the
      // oldest.
      L.Sort();
      // Stops when enough files remain or after 500 passes, whichever comes first.
      for (uint N = 0; (L.Count > AnzahlConfigFiles) && (N < 500); N++) //Abbruch wenn max Anzahl erreicht bzw max Anzahl Versuche
      {
        try
        {
          System.IO.File.Delete(L[0]);
          L.RemoveAt(0);
          Result++;
        }
        catch (Exception)
        {
          // On the first failed delete the result is -100 minus the files deleted so far, so two
          // deletions followed by a failure give -102.
          return -100 - Result;
        }
      }
      return Result;
    }

    /// <summary>
    /// Wandelt einen 40stelligen Integer mit Vorzeichen in einen 64 Bit Int 
    /// </summary>
    /// <param name="B">ein Feld von 5 Bytes mit gesetztem MSB</param>
    /// <returns>einen 64 Bit Int</returns>
    public static Int64 Int40ToInt64(byte[] B)
    {
      // B is big-endian, with B[0] the most significant byte, and it is reversed into the low five
      // bytes of a little-endian buffer for BitConverter.
      byte[] Temp = new byte[8];
      for (int n = 0; n <= 4; n++)
      {
        Temp[4 - n] = B[n];
      }
      //ggf Vorzeichen erweitern
      if ((Temp[4] & 0x80) > 0)
      {
        //negativ
        for (int n = 5; n <= 7; n++)
        {
          Temp[n] = 0xFF;
        }
      }
      return BitConverter.ToInt64(Temp, 0);
    }

    public static byte[] Int64ToInt40(Int64 I64)
    {
      //nutze die ersten 5 Byte
      byte[] Temp = new byte[5];
      // Takes the low five bytes of the value and writes them most significant first; bits above
      // 39 are dropped, so only values in the 40 bit signed range round-trip.
      byte[] AInt64 = BitConverter.GetBytes(I64);
      for (int n = 0; n <= 4; n++)
      {
        Temp[n] = AInt64[4 - n];
      }
      return Temp;
    }

    /// <summary>
    /// Re-applies the sign of bit 39 to a 64 bit value: 2^39 (only bit 39 set) becomes -2^39, and
    /// any bits above 39 on a positive value are cleared.
    /// </summary>
    public static Int64 Int64KorrInt40(Int64 Ikorr)
    {
      byte[] Temp = BitConverter.GetBytes(Ikorr);
      //ggf Vorzeichen erweitern
      if ((Temp[4] & 0x80) > 0)
      {
        //negativ
        for (int n = 5; n <= 7; n++)
        {
          Temp[n] = 0xFF;
        }
      }
      else //positiv
      {
        for (int n = 5; n <= 7; n++)
        {
          Temp[n] = 0x00;
        }
      }
      return BitConverter.ToInt64(Temp, 0);
    }

    /// <summary>
    /// Wandelt einen 48Bit Integer mit Vorzeichen in einen 64 Bit Int 
    /// </summary>
    /// <param name="B">ein Feld von 6 Bytes mit gesetztem MSB</param>
    /// <returns>einen 64 Bit Int</returns>
    public static Int64 Int48ToInt64(byte[] B)
    {
      // Same scheme as Int40ToInt64 but over six bytes with the sign at bit 47; FF FF FF FF FF FF
      // becomes -1.
      byte[] Temp = new byte[8];
      for (int n = 0; n <= 5; n++)
      {
        Temp[5 - n] = B[n];
      }
      //ggf Vorzeichen erweitern
      if ((Temp[5] & 0x80) > 0)
      {
        //negativ
        for (int n = 6; n <= 7; n++)
        {
          Temp[n] = 0xFF;
        }
      }
      return BitConverter.ToInt64(Temp, 0);
    }

    public static byte[] Int64ToInt48(Int64 I64)
    {
      // Writes the low six bytes most significant first; bits above 47 are dropped.
      byte[] AInt64 = BitConverter.GetBytes(I64);
      byte[] Temp = new byte[6];
      for (int n = 0; n <= 5; n++)
      {
        Temp[n] = AInt64[5 - n];
      }
      return Temp;
    }

    /// <summary>
    /// Wandelt einen 48Bit Integer (wie im EML) mit Vorzeichen in einen 64 Bit Int 
    /// </summary>
    /// <param name="B">ein Feld von 6 Bytes mit gesetztem MSB</param>
    /// <returns>einen 64 Bit Int</returns>
    public static Int64 EML48ToInt64(byte[] B)
    {
      // Layout: B[0..3] hold the low 32 bits most significant first, and B[4..5] hold bits 32 to
      // 47 most significant first. Example: 00 00 00 01 00 02 gives 2 * 2^32 + 1. Bytes 6 and 7
      // stay zero.
      byte[] Temp = new byte[8];
      Temp[3] = B[0];
      Temp[2] = B[1];
      Temp[1] = B[2];
      Temp[0] = B[3];
      Temp[5] = B[4];
      Temp[4] = B[5];

      //der unsigned 48 Bit Int wird als signed 64 Bit Int interpretiert, das führt zu falscher Interpretation bei negativer werten
      return BitConverter.ToInt64(Temp, 0);
    }

    public static byte[] Int64ToEML48(Int64 I64)
    {
      byte[] AInt64 = BitConverter.GetBytes(I64);
      // Inverse of EML48ToInt64: the low word first, then bits 32 to 47, each most significant
      // byte first.
      return new byte[] { AInt64[3], AInt64[2], AInt64[1], AInt64[0], AInt64[5], AInt64[4] };
    }

    public static string FormatSerNr(string sSerNr)
    {
      ushort Sn;
      // Only numbers that fit a ushort (0 to 65535) are padded to six digits, so "141" becomes
      // "000141"; larger numbers and non-numeric text come back unchanged.
      if (ushort.TryParse(sSerNr, out Sn))
      {
        return Sn.ToString("000000");
      }
      else
      {
        return sSerNr;
      }
    }

    ///01       3 90 0 000141 65 0 0 1 007.10.10.18.04.47.249.02
    ///---######--- Nr###########
    public static uint GetSerNrFromIdenStr(string IdentString)
    {
      // Strings shorter than 19 characters give 0 as the serial number.
      if (IdentString.Length < 19)
      {
        return 0;
      }
      uint Result;
      // Everything from index 13 to the end must parse as a uint; any other text in that tail
      // gives 0.
      string sSerNr = IdentString.Substring(13);
      if (uint.TryParse(sSerNr, out Result))
      {
        return Result;
      }
      else
      {
        return 0;
      }
    }
    /// <summary>
    /// Fixed type numbers are checked first, then ranges; numbers that match nothing, such as 3001,
    /// give an empty string.
    /// </summary>
    public static string GetGeräteTypStrFromTypNr(ushort TypNr)
    {
      switch (TypNr)
      {
        case 20: return "EMIS 1500";
        case 21: return "PQM 1588";
        case 60: return "EMG 1500";
        case 100: return "EML 1101";
        case 200: return "EMD 1101";
        case 300: return "EMR 1100";
        case 310: return "EMR 1100 S/L";
        case 400: return "EMA 1100";
        case 401: return "EMA 1101";
        case 402: return "EMA 1101 S/L";
        case 450: return "EM-PQ 1500";
        case 500: return "EMF 1100";
        case 501: return "EMF 1101-A";
        case 502: return "EMF 1101-B";
        case 510: return "EMF 1102";
        case 550: return "EM-AM 2108";
        case 700: return "EMT 1101";
        case 800: return "EM-PQ 2300";
        case 825: return "EM-MC 2200";
        case 1000: return "PLMASTER";
        case 10450: return TalriTra_Res.EMPQ1500MWS;
        case 10510: return TalriTra_Res.EMF1102MWS;
        case 12000: return TalriTra_Res.CSVImport;
        default:
          {
            if ((TypNr >= 2000) && (TypNr < 2500))
            {
              return TalriTra_Res.Mbus_Gerät;
            }
            if ((TypNr >= 2500) && (TypNr < 2750))
            {
              return TalriTra_Res.ModBus_Gerät;
            }
            if ((TypNr >= 2750) && (TypNr < 3000))
            {
              return TalriTra_Res.ModBus_IP_Gerät;
            }
            if (TypNr == 3000) { return "EM-PQ 2100"; }
            if (TypNr == 3025) { return "EM-PQ 2200"; }
            if (TypNr == 3050) { return "EM-PQ 2500"; }
            if (TypNr == 3075) { return "EM-PQ 3000"; }
            if ((TypNr >= 3100) && (TypNr < 3500))
            {
              // The type number itself is put into the resource format string, so each number in
              // 3100 to 3499 gets its own text.
              return string.Format(TalriTra_Res.Typisiertes_Modbus_Gerät, TypNr);
            }
            if ((TypNr >= 4000) && (TypNr < 4500))
            {
              return TalriTra_Res.EIB_Gerät;
            }

            if (TypNr == TypNoManualDevice)
            {
              return TalriTra_Res.Manual_Input;
            }

            return string.Empty;
          }
      }
    }

    /// <summary>
    /// Unlike the other lookups, an unknown bus coupler type returns a fixed English text instead
    /// of an empty string.
    /// </summary>
    public static string GetBuskopplerTypStrFromTypNr(ushort TypNr)
    {
      switch (TypNr)
      {
        case 20: return "EMIS 1500";
        case 21: return "PQM 1588";
        case 50: return "EMP 1100";
        case 60: return "EMG 1500 PN";
        case 70: return TalriTra_Res.EMIS1500intererKoppler;
        case 80: return TalriTra_Res.RS232_Adapter;
        case 700: return TalriTra_Res.EMT1101Koppler;
        case 800: return TalriTra_Res.EMPQ2300Koppler;
        case 825: return TalriTra_Res.EMMC2200Koppler;
        case 1000: return TalriTra_Res.PLMASTER;
        case 2000: return TalriTra_Res.Mbus_Koppler;
        case 2500: return TalriTra_Res.Modbus_Koppler;
        case 2750: return TalriTra_Res.Modbus_TCP_Koppler;
        case 4000: return TalriTra_Res.EIB_Koppler;
        case 10000: return TalriTra_Res.VirtuellerBK;
        default: return "UNKNOWN BUSCOUPLERTYPE";
      }
    }
    /// <summary>
    /// Only 20, 21 and 10000 have a name; other values give an empty string.
    /// </summary>
    public static string GetDatensammlerTypStrFromTypNr(ushort TypNr)
    {
      switch (TypNr)
      {
        case 20: return "EMIS 1500";
        case 21: return "PQM 1588";
        case 10000: return TalriTra_Res.VirtuellerDS;
        default: return string.Empty;
      }

    }

    public static Geräteklasse GetGeräteKlasseFromTypNr(ushort TypNr)
    {
      //teste nach Bereichen
      if (TypNr < 1000)
      {
        // Rounds down to the start of the 25-wide block and casts that number to the enum: 402 /
        // 25 = 16, times 25 = 400.
        return (Geräteklasse)((TypNr / FTools.cGeräteKlassenBereich_TypNr_0_999) * FTools.cGeräteKlassenBereich_TypNr_0_999);
      }
      else
      {
        if (TypNr == 1000)
        {
          return Geräteklasse.PLMASTER;
        }
        if ((TypNr >= 2000) && (TypNr < 2500))
        {
          return Geräteklasse.MBUS;
        }
        // This range is tested before the wider MODBUS range below, so 2750 to 2999 map to
        // MODBUSTCP and not MODBUS.
        if ((TypNr >= 2750) && (TypNr < 3000))
        {
          return Geräteklasse.MODBUSTCP;
        }
        if (TypNr == 3000) return Geräteklasse.EMPQ2100;
        if (TypNr == 3025) return Geräteklasse.EMPQ2200;
        if (TypNr == 3050) return Geräteklasse.EMPQ2500;
        if (TypNr == 3075) return Geräteklasse.EMPQ3000;
        // Reached only after the exact EM-PQ numbers, so this covers 2500 to 2749 and the rest of
        // 3000 to 3499.
        if ((TypNr >= 2500) && (TypNr < 3500))
        {
          return Geräteklasse.MODBUS;
        }
        // The EIB range here ends at 4249, while GetGeräteTypStrFromTypNr names 4000 to 4499 as
        // EIB devices.
        if ((TypNr >= 4000) && (TypNr < 4250))
        {
          return Geräteklasse.EIB;
        }
        return Geräteklasse.UNDEFINED;
      }
    }

    public static uint GetTimeStampNextIntervall(uint Start, uint Interval)
    {
      // Times are seconds since 1980 as converted by TimeToTime1980.
      uint Now = SWTOOLS.swtools.TimeToTime1980(DateTime.UtcNow);
      uint DeltaSec = (Now - Start);
      uint Temp = DeltaSec / Interval;
      // Example: Start 1000, Interval 900, Now 2900 gives DeltaSec 1900, Temp 2, result 1000 + 3 *
      // 900 = 3700. An Interval of 0 throws DivideByZeroException.
      return Start + ((Temp + 1) * Interval);
    }

    public static DateTime GetTimeStampNextIntervall(DateTime Start, TimeSpan Interval)
    {
      // The interval is cast to whole seconds, so fractions of a second are dropped.
      uint Time1980 = FTools.GetTimeStampNextIntervall(SWTOOLS.swtools.TimeToTime1980(Start), (uint)Interval.TotalSeconds);
      return SWTOOLS.swtools.Time1980ToTime(Time1980);
    }

    public static void GetIDsFromSysID(uint SysId, out byte DSid, out byte GRid, out ushort DPid)
    {
      // Top byte is DS, next byte GR, low 16 bits DP; 0x03070064 gives DS 3, GR 7, DP 100.
      DSid = (byte)((SysId & 0xFF000000) >> 24);
      GRid = (byte)((SysId & 0x00FF0000) >> 16);
      DPid = (ushort)(SysId & 0x0000FFFF);
    }

    public static string GetSysIdStr(uint SysId)
    {
      byte DSid, GRid;
      ushort DPid;
      FTools.GetIDsFromSysID(SysId, out DSid, out GRid, out DPid);
      return string.Format(TalriTra_Res.SysIdStr, DSid, GRid, DPid);
    }

    public static uint SetSysId(byte DSid, byte GRid, ushort DPid)
    {
      // Inverse of GetIDsFromSysID: DS 3, GR 7, DP 100 gives 0x03070064.
      return ((uint)DSid << 24) | ((uint)GRid << 16) | DPid;
    }

    /*Liste aller Status
    00 OK
    01 OK - Datenverlust durch Pufferüberlauf mit alleinigem Minwert (Bit 01, 02 oder 04 sind immer gesetzt)
    02 OK - Datenverlust durch Pufferüberlauf mit alleinigem Maxwert
    04 OK - Datenverlust durch Pufferüberlauf mit alleinigem Mittelwert
    08 OK - Datenverlust durch Pufferüberlauf mit alleinigem Summenwert (ELZ)
    16 OK - Datenverlust durch Pufferüberlauf mit alleinigem Populationszählerwert (PZ)
    32 OK - Datenverlust durch Pufferüberlauf mit alleinigem Flag BiBuyte1 / Flag18Byte 
    64 OK - Datenverlust, Bedeutung siehe Byte 13 BitBy .
    xx OK - Bit0 gesetzt: mehrfacher Minwert pro Zeitintervell
    xx OK - Bit1 gesetzt: mehrfacher Maxwert
    xx OK - Bit2 gesetzt: mehrfacher Mittelwert 
    xx OK - Bit3 gesetzt: mehrfacher Summenwert (ELZ)
    xx OK - Bit4 gesetzt: mehrfacher Populationszählerwert (PZ)
    xx OK - Bit5 gesetzt: mehrfacher Flag BitByte1 / Flag18Byte (für Bereichüberschreiung bzw. EML-DI/Config-Change 
    xx OK - Bit6 gesetzt: in einen Zeitintervall nur 1 Wert vorhanden
    xx OK - Bit7 gesetzt: mehr als 128 Werte pro Zeitintervall 
    xx OK - Bit8 1110 0000 = Zählersprung (negativ) Wert ist ignoriert
    xx OK - Bit9 1101 0000 = Zählersprung (positiv) Wert ist ignoriert

    xx OK - Bit13 = 1 -> manuell geändert (64)
    xx OK - Bit14 = 1 -> manuell eingefügt (128)
    xx OK - Bit15 = 1-> automatisch eingefügt durch Interpolation (256)

    Min Max => 01
    Mittel => 04
    Max => 02
    Summe => 08
    Flag => 32
    */

    public static HDBEntry_Status Get_HDBEntryStatus(byte bStatus)
    {
      try
      {
        // Maps the raw status byte onto HDBEntry_Status by casting its numeric value.
        return (HDBEntry_Status)bStatus;
      }
      catch (Exception)
      {
        return HDBEntry_Status.ERR_STATUS_NOT_DEFINED;
      }
    }

    public static bool HDBEntry_Status_OK(byte bStatus)
    {
      // Status bytes 0 to 63 count as OK, and 64 and above count as not OK.
      return (bStatus < 64);
    }

    public static string GetStatusStr(short Status)
    {
      try
      {
        // Values without a named case fall to the default branch, which puts the raw number into
        // the unknown-error text.
        switch ((HDBEntry_Status)(Status))
        {
          case HDBEntry_Status.OK_more_than_1_Entries: return TalriTra_Res.OK_Mehr_als_1_Wert_pro_Intervall_erfasst;
          case HDBEntry_Status.OK_more_than_2_Entries: return TalriTra_Res.OK_Mehr_als_2_Werte_pro_Intervall_erfasst;
          case HDBEntry_Status.OK_more_than_4_Entries: return TalriTra_Res.OK_Mehr_als_4_Werte_pro_Intervall_erfasst;
          case HDBEntry_Status.OK_more_than_8_Entries: return TalriTra_Res.OK_Mehr_als_8_Werte_pro_Intervall_erfasst;
          case HDBEntry_Status.OK_more_than_16_Entries: return TalriTra_Res.OK_Mehr_als_16_Werte_pro_Intervall_erfasst;
          case HDBEntry_Status.OK_more_than_32_Entries: return TalriTra_Res.OK_Mehr_als_32_Werte_pro_Intervall_erfasst;
          case HDBEntry_Status.OK_more_than_64_Entries: return TalriTra_Res.OK_Mehr_als_64_Werte_pro_Intervall_erfasst;
          case HDBEntry_Status.OK_more_than_128_Entries_or_Counter: return TalriTra_Res.OK_Mehr_als_128_Werte_pro_Intervall_erfasst;
          case HDBEntry_Status.OK_NegCounterSkip_detected: return TalriTra_Res.OK_Negativer_Zählersprung_Wert_wurde_ignoriert;
          case HDBEntry_Status.OK_PosCounterSkip_detected: return TalriTra_Res.OK_Positiver_Zählersprung_Wert_wurde_ignoriert;
          case HDBEntry_Status.OK_Value_changed_manually: return TalriTra_Res.OK_Wert_wurde_manuell_geändert;
          case HDBEntry_Status.OK_Value_inserted_manually: return TalriTra_Res.OK_Wert_wurde_nachträglich_eingefügt;
          case HDBEntry_Status.OK_Interpolated_Value_inserted_automatically: return TalriTra_Res.OK_Interpolierter_Wert_wurde_automatisch_eingefügt;
          case HDBEntry_Status.ERR_ERR_Device_not_reachable: return TalriTra_Res.FEHLER_Gerät_nicht_erreichbar;
          case HDBEntry_Status.ERR_Address_does_not_Exist: return TalriTra_Res.FEHLER_Adresse_existiert_nicht_im_Gerät;
          case HDBEntry_Status.ERR_Value_not_yet_available: return TalriTra_Res.FEHLER_Wert_ist_noch_nicht_verfügbar;
          case HDBEntry_Status.ERR_Value_can_not_be_calculated: return TalriTra_Res.FEHLER_Wert_kann_nicht_berrechnet_werden;
          case HDBEntry_Status.ERR_Data_point_does_not_exist: return TalriTra_Res.FEHLER_Datenpunkt_existiert_nicht;
          case HDBEntry_Status.ERR_Invalid_Float_Value: return TalriTra_Res.FEHLER_Ungültiger_Gleitkommawert;
          case HDBEntry_Status.ERR_Mbus_CodeF_Invalid: return TalriTra_Res.FEHLER_MbusCodeF_ist_ungültig;
          case HDBEntry_Status.INTERPOLATED_Device_not_reachable: return TalriTra_Res.OK_Wert_wurde_interpoliert_da_Gerät_nicht_erreichbar;
          case HDBEntry_Status.INTERPOLATED_Address_does_not_Exist: return TalriTra_Res.OK_Wert_wurde_interpoliert_da_Adresse_im_Gerät_nicht_existiert;
          case HDBEntry_Status.INTERPOLATED_Value_not_yet_available: return TalriTra_Res.OK_Wert_wurde_interpoliert_da_Wert_noch_nicht_verfügbar_ist;
          case HDBEntry_Status.INTERPOLATED_Value_can_not_be_calculated: return TalriTra_Res.OK_Wert_wurde_interpoliert_da_der_Wert_nicht_berechnet_werden_konnte;
          case HDBEntry_Status.INTERPOLATED_Data_point_does_not_exist: return TalriTra_Res.OK_Wert_wurde_interpoliert_da_der_Datenpunkt_nicht_existiert;
          case HDBEntry_Status.INTERPOLATED_Invalid_Float_Value: return TalriTra_Res.OK_Wert_wurde_interpoliert_da_der_Gletkommawert_ungültig_ist;
          case HDBEntry_Status.INTERPOLATED_Mbus_CodeF_Invalid: return TalriTra_Res.OK_Wert_wurde_interpoliert_da_der_MbusCodeF_ungültig_ist;
          case HDBEntry_Status.ERR_STATUS_NOT_DEFINED: return TalriTra_Res.FEHLER_Unbekannter_Fehler;
          default: return string.Format(TalriTra_Res.FEHLER_Unbekannter_Fehler_0, Status);
        }
      }
      catch
      {
        return string.Format(TalriTra_Res.FEHLER_Unbekannter_Fehler_0, Status);
      }
    }

    /*Byte 05 waer: Verarbeitungsart
    ONLINE = 0 //letzter Wert
    MITTEL = 1
    MAX = 2
    MIN = 3
    ABS = 4 //??
    DIFF = 5 //??
    ANZ = 6 //Anzahl der Messung wird als Kommazahl Wert gespeichert
    PROZ = 7 //Prozent
    EREIG = 8 //!aufgelaufene Ereigniszählung (Schütztakte des MDE) Special im EMAMD
    IDLE = 9 //Standard bei nicht sonderlich zu behandenden Datenpunkten
    ÄND = 10 //defintierter Änderungswert
    ZÄHL = 11
    ANZÄND = 12
    MBUSSPEZ = 13   
    */

    public static string GetProcessingStr(short Verarbeitungsart)
    {
      // Codes 0 to 13 follow the processing list in the comment above; any other value gives the
      // Unbekannt resource text.
      switch (Verarbeitungsart)
      {
        case 0: return TalriTra_Res.ONLINE;
        case 1: return TalriTra_Res.MITTEL;
        case 2: return TalriTra_Res.MAX;
        case 3: return TalriTra_Res.MIN;
        case 4: return TalriTra_Res.ABS;
        case 5: return TalriTra_Res.DIFF;
        case 6: return TalriTra_Res.ANZ;
        case 7: return TalriTra_Res.PROZ;
        case 8: return TalriTra_Res.EREIG;
        case 9: return TalriTra_Res.IDLE;
        case 10: return TalriTra_Res.ÄND;
        case 11: return TalriTra_Res.ZÄHL;
        case 12: return TalriTra_Res.ANZÄND;
        case 13: return TalriTra_Res.MBUSSPEZ;
        default: return TalriTra_Res.Unbekannt;
      }
    }
    #endregion Methods
  }
}
