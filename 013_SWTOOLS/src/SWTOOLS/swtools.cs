using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;

namespace SWTOOLS
{
	/// <summary>
	/// General helpers: 1980 time stamps, text entries, INI lines, data directory, names.
	/// </summary>
	public static class swtools
	{
		#region Zeit
		// Device times count seconds (or µs) since 1980-01-01 00:00 UTC.
		private static readonly DateTime Basis1980 = new DateTime( 1980, 1, 1, 0, 0, 0, DateTimeKind.Utc );

		/// <summary>Seconds since 1980 as UTC time (callers convert with ToLocalTime).</summary>
		public static DateTime Time1980ToTime( uint Time1980 )
		{
			return Basis1980.AddSeconds( Time1980 );
		}

		/// <summary>Microseconds since 1980 as UTC time.</summary>
		public static DateTime Time1980µsToTime( long Time1980µs )
		{
			return Basis1980.AddTicks( Time1980µs * 10 );
		}

		/// <summary>
		/// Whole seconds from 1980-01-01 to the given clock time. The time is counted as it stands,
		/// whatever its Kind: a local time gives a local 1980 value.
		/// </summary>
		public static uint TimeToTime1980( DateTime Zeit )
		{
			return (uint)( ( Zeit.Ticks - Basis1980.Ticks ) / TimeSpan.TicksPerSecond );
		}

		/// <summary>Seconds as "h:mm:ss".</summary>
		public static string SekToStdMinSek( uint Sek )
		{
			return string.Format( "{0}:{1:00}:{2:00}", Sek / 3600, Sek / 60 % 60, Sek % 60 );
		}

		/// <summary>The latest given weekday up to today (today itself included), 0:00.</summary>
		public static DateTime GetLastWeekDay( DayOfWeek Tag )
		{
			DateTime Heute = DateTime.Today;
			return Heute.AddDays( -( ( 7 + (int)Heute.DayOfWeek - (int)Tag ) % 7 ) );
		}

		/// <summary>Month name (1 = Januar ... 12 = Dezember).</summary>
		public static string GetMonth( int Monat )
		{
			switch ( Monat )
			{
				case 1: return swtoolsRes.Januar;
				case 2: return swtoolsRes.Februar;
				case 3: return swtoolsRes.März;
				case 4: return swtoolsRes.April;
				case 5: return swtoolsRes.Mai;
				case 6: return swtoolsRes.Juni;
				case 7: return swtoolsRes.Juli;
				case 8: return swtoolsRes.August;
				case 9: return swtoolsRes.September;
				case 10: return swtoolsRes.Oktober;
				case 11: return swtoolsRes.November;
				case 12: return swtoolsRes.Dezember;
			}
			return string.Empty;
		}

		public static void delay( int ms )
		{
			Thread.Sleep( ms );
		}
		#endregion

		#region Texte
		/// <summary>
		/// Text after the (Index+1)-th Trenner up to the first of the EndeZeichen characters.
		/// Empty EndeZeichen: up to the end. No end character found: up to the end if BisEnde,
		/// else "". Trenner not found: "".
		/// </summary>
		public static string GetEintrag( string Text, int Index, string Trenner, string EndeZeichen, bool BisEnde )
		{
			int Start = 0;
			for ( int i = 0; i <= Index; i++ )
			{
				int p = Text.IndexOf( Trenner, Start, StringComparison.Ordinal );
				if ( p < 0 ) return string.Empty;
				Start = p + Trenner.Length;
			}
			if ( string.IsNullOrEmpty( EndeZeichen ) ) return Text.Substring( Start );
			int Ende = Text.IndexOfAny( EndeZeichen.ToCharArray(), Start );
			if ( Ende >= 0 ) return Text.Substring( Start, Ende - Start );
			return BisEnde ? Text.Substring( Start ) : string.Empty;
		}

		/// <summary>
		/// Returns the text before the first Trenner and leaves the rest after it in Text. Without
		/// Trenner the whole text is returned and Text becomes "".
		/// </summary>
		public static string MoveEintrag( ref string Text, string Trenner )
		{
			string Eintrag;
			int p = Text.IndexOf( Trenner, StringComparison.Ordinal );
			if ( p < 0 )
			{
				Eintrag = Text;
				Text = string.Empty;
			}
			else
			{
				Eintrag = Text.Substring( 0, p );
				Text = Text.Substring( p + Trenner.Length );
			}
			return Eintrag;
		}

		/// <summary>Cuts the text to at most MaxLänge characters.</summary>
		public static string KürzeString( string Text, int MaxLänge )
		{
			if ( Text == null || Text.Length <= MaxLänge ) return Text;
			return Text.Substring( 0, MaxLänge );
		}

		public static int GetAnzahlCharInStr( string Text, char Zeichen )
		{
			int n = 0;
			foreach ( char c in Text )
				if ( c == Zeichen ) n++;
			return n;
		}

		/// <summary>Replaces every character not allowed in a file name (here or on Windows).</summary>
		public static string MakeValidFilename( string Name, char Ersatz )
		{
			StringBuilder sb = new StringBuilder( Name );
			foreach ( char c in "\\/:*?\"<>|" )
				sb.Replace( c, Ersatz );
			foreach ( char c in Path.GetInvalidFileNameChars() )
				sb.Replace( c, Ersatz );
			return sb.ToString();
		}

		/// <summary>Path with a trailing directory separator ("incl. backslash").</summary>
		public static string ibksl( string Pfad )
		{
			if ( Pfad.EndsWith( "\\" ) || Pfad.EndsWith( "/" ) ) return Pfad;
			return Pfad + Path.DirectorySeparatorChar;
		}

		/// <summary>IPv4 address as four dotted decimal numbers 0..255.</summary>
		public static bool IsValidIPAddr( string Adresse )
		{
			string[] Teile = ( Adresse ?? string.Empty ).Trim().Split( '.' );
			if ( Teile.Length != 4 ) return false;
			foreach ( string t in Teile )
			{
				byte b;
				if ( t.Length == 0 || t.Length > 3 || !byte.TryParse( t, NumberStyles.None, CultureInfo.InvariantCulture, out b ) ) return false;
			}
			return true;
		}

		/// <summary>True if the value is a usable number (neither NaN nor infinite).</summary>
		public static bool CheckSingle( float Wert )
		{
			return !float.IsNaN( Wert ) && !float.IsInfinity( Wert );
		}

		public static char GetDecimalTrenner()
		{
			return CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator[0];
		}

		/// <summary>Two-letter ISO language of the user interface, e.g. "de".</summary>
		public static string LangTwoLetter
		{
			get { return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName; }
		}

		/// <summary>Message of the exception and of all its inner exceptions, one per line.</summary>
		public static string GetCompleteExceptionMessage( Exception Ex )
		{
			StringBuilder sb = new StringBuilder();
			for ( Exception e = Ex; e != null; e = e.InnerException )
			{
				if ( sb.Length > 0 ) sb.AppendLine();
				sb.Append( e.Message );
			}
			return sb.ToString();
		}
		#endregion

		#region INI
		/// <summary>Splits text data (encoding from the byte order mark, else the system default) into lines.</summary>
		public static Exception GetLinesFromByteArray( byte[] Data, out List<string> Lines )
		{
			Lines = new List<string>();
			try
			{
				using ( StreamReader sr = new StreamReader( new MemoryStream( Data ), Encoding.Default, true ) )
				{
					string s;
					while ( ( s = sr.ReadLine() ) != null )
						Lines.Add( s );
				}
				return null;
			}
			catch ( Exception ex )
			{
				return ex;
			}
		}

		/// <summary>
		/// Trimmed, non-empty lines of every section named Section (case ignored), without its header;
		/// "" = the lines before the first [section] header, or all lines of a list holding no header.
		/// </summary>
		public static List<string> INI_GetSectionContent( List<string> Lines, string Section )
		{
			List<string> Erg = new List<string>();
			string Akt = string.Empty;
			foreach ( string Line in Lines )
			{
				string s = Line.Trim();
				if ( s.StartsWith( "[" ) && s.EndsWith( "]" ) )
					Akt = s.Substring( 1, s.Length - 2 ).Trim();
				else if ( s.Length > 0 && string.Equals( Akt, Section, StringComparison.OrdinalIgnoreCase ) )
					Erg.Add( s );
			}
			return Erg;
		}

		/// <summary>Trimmed value of Key=Value in the section (key case ignored), null if missing.</summary>
		public static string INI_GetString( List<string> Lines, string Section, string Key )
		{
			foreach ( string s in INI_GetSectionContent( Lines, Section ) )
			{
				int p = s.IndexOf( '=' );
				if ( p > 0 && string.Equals( s.Substring( 0, p ).Trim(), Key, StringComparison.OrdinalIgnoreCase ) )
					return s.Substring( p + 1 ).Trim();
			}
			return null;
		}

		public static bool INI_GetInteger( List<string> Lines, string Section, string Key, out int Value )
		{
			return int.TryParse( INI_GetString( Lines, Section, Key ), out Value );
		}

		/// <summary>Names (without brackets) of the sections whose names begin with Prefix.</summary>
		public static List<string> INI_GetSectionNames( List<string> Lines, string Prefix )
		{
			List<string> Erg = new List<string>();
			foreach ( string Line in Lines )
			{
				string s = Line.Trim();
				if ( !s.StartsWith( "[" ) || !s.EndsWith( "]" ) ) continue;
				s = s.Substring( 1, s.Length - 2 ).Trim();
				if ( s.StartsWith( Prefix, StringComparison.OrdinalIgnoreCase ) && !Erg.Contains( s ) )
					Erg.Add( s );
			}
			return Erg;
		}

		/// <summary>Whole lines of the section whose key begins with KeyPrefix.</summary>
		public static List<string> INI_GetLinesInSections_Where_KeyBeginsWith( List<string> Lines, string Section, string KeyPrefix )
		{
			return INI_GetSectionContent( Lines, Section ).FindAll( s => s.StartsWith( KeyPrefix, StringComparison.OrdinalIgnoreCase ) );
		}
		#endregion

		#region Datenverzeichnis
		/// <summary>Where the data directory lies; read by GetDataDir (LogText).</summary>
		public static DataDirMode DataDirMode = DataDirMode.Common;

		private static string dataDir;
		/// <summary>Data directory, ending with a separator; until set, GetDataDir(DataDirMode).</summary>
		public static string DataDir
		{
			get { return dataDir ?? ( dataDir = GetDataDir( DataDirMode ) ); }
			set { dataDir = value; }
		}

		/// <summary>
		/// GARNENO folder in the application data of all users (Common) or of this user (Private),
		/// ending with a separator.
		/// </summary>
		public static string GetDataDir( DataDirMode Mode )
		{
			Environment.SpecialFolder f = Mode == DataDirMode.Common ? Environment.SpecialFolder.CommonApplicationData : Environment.SpecialFolder.LocalApplicationData;
			return ibksl( Path.Combine( Environment.GetFolderPath( f ), "GARNENO" ) );
		}

		/// <summary>Name of the program's entry assembly (this library's name where there is none).</summary>
		public static AssemblyName GetMainAssemblyName()
		{
			return ( Assembly.GetEntryAssembly() ?? typeof( swtools ).Assembly ).GetName();
		}
		#endregion
	}
}
