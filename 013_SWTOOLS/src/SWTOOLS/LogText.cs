/*
 * Appends lines to a per-application log file, filtering them by nine log levels that are switched
 * on and off independently through static flags. Callers set the flags with SetLogLevel or
 * SetAllLogLevels, and each Write_Line call asks CheckLoglevel first, dropping the line if its
 * level is off. The timestamp overload builds a padded prefix and passes the result to the plain
 * overload. The plain overload resolves the file path, rotates a file that has grown too large,
 * creates or appends to the file and writes through WriteLn's retry loop.
 */
using System;
using System.IO;
using System.Threading;

namespace SWTOOLS
{

	public static class LogText
	{

		/// <summary>
		/// Size limit in bytes. Once the log file is longer than this, the next write moves it
		/// aside before writing.
		/// </summary>
		private const int MaxLength = 10000000;
		/// <summary>
		/// Recomputed on every write from the data directory and the main assembly name, for
		/// example an assembly App gives DataDir + "App.LOG".
		/// </summary>
		public static string Filename;
		public static byte LogLevel;

		/// <summary>
		/// Only error logging is on by default. Every other level stays silent until enabled.
		/// </summary>
		public static bool LogLevel_Errors = true;
		public static bool LogLevel_Level_1 = false;
		public static bool LogLevel_Level_2 = false;
		public static bool LogLevel_Level_3 = false;
		public static bool LogLevel_Level_4 = false;
		public static bool LogLevel_Level_5 = false;
		public static bool LogLevel_Level_6 = false;
		public static bool LogLevel_Level_7 = false;
		public static bool LogLevel_Debug = false;

		public static void SetLogLevel( Loglevel Level, bool value )
		{
			switch ( Level )
			{
				case Loglevel.Errors: LogLevel_Errors = value; break;
				case Loglevel.Level_1: LogLevel_Level_1 = value; break;
				case Loglevel.Level_2: LogLevel_Level_2 = value; break;
				case Loglevel.Level_3: LogLevel_Level_3 = value; break;
				case Loglevel.Level_4: LogLevel_Level_4 = value; break;
				case Loglevel.Level_5: LogLevel_Level_5 = value; break;
				case Loglevel.Level_6: LogLevel_Level_6 = value; break;
				case Loglevel.Level_7: LogLevel_Level_7 = value; break;
				case Loglevel.Debug: LogLevel_Debug = value; break;
			}
		}

		public static void SetAllLogLevels( bool bLogLevel_Errors, bool bLogLevel_Level_1, bool bLogLevel_Level_2, bool bLogLevel_Level_3, bool bLogLevel_Level_4, bool bLogLevel_Level_5, bool bLogLevel_Level_6, bool bLogLevel_Level_7, bool bLogLevel_Debug )
		{
			LogLevel_Errors = bLogLevel_Errors;
			LogLevel_Level_1 = bLogLevel_Level_1;
			LogLevel_Level_2 = bLogLevel_Level_2;
			LogLevel_Level_3 = bLogLevel_Level_3;
			LogLevel_Level_4 = bLogLevel_Level_4;
			LogLevel_Level_5 = bLogLevel_Level_5;
			LogLevel_Level_6 = bLogLevel_Level_6;
			LogLevel_Level_7 = bLogLevel_Level_7;
			LogLevel_Debug = bLogLevel_Debug;
		}

		/// <summary>
		/// A level with no case here, or one whose flag is false, returns false, so its line is not
		/// written.
		/// </summary>
		public static bool CheckLoglevel( Loglevel Level )
		{
			switch ( Level )
			{
				case Loglevel.Level_1: if ( LogLevel_Level_1 == true ) return true; break;
				case Loglevel.Level_2: if ( LogLevel_Level_2 == true ) return true; break;
				case Loglevel.Level_3: if ( LogLevel_Level_3 == true ) return true; break;
				case Loglevel.Level_4: if ( LogLevel_Level_4 == true ) return true; break;
				case Loglevel.Level_5: if ( LogLevel_Level_5 == true ) return true; break;
				case Loglevel.Level_6: if ( LogLevel_Level_6 == true ) return true; break;
				case Loglevel.Level_7: if ( LogLevel_Level_7 == true ) return true; break;
				case Loglevel.Debug: if ( LogLevel_Debug == true ) return true; break;
				case Loglevel.Errors: if ( LogLevel_Errors == true ) return true; break;
			}
			return false;
		}

		/// <summary>
		/// Tries the write up to five times and sleeps 50 ms after each failure, so the retries
		/// wait about 250 ms at most. If all attempts fail, the last exception is thrown again.
		/// </summary>
		private static void WriteLn( StreamWriter sw, string s )
		{
			// try multiple times
			Exception excp = null;
			for ( int i = 0; i < 5; i++ )
			{
				try
				{
					sw.WriteLine( s );
				}
				catch ( Exception ex )
				{
					excp = ex;
					Thread.Sleep( 50 ); // wait 50 ms before retry
					continue;
				}
				return;
			}
			if ( excp != null ) throw excp;

		}

		public static bool Write_Line( Loglevel Level, string value )
		{
			if ( CheckLoglevel( Level ) == false )
				return false;

			try
			{
				swtools.DataDir = swtools.GetDataDir( swtools.DataDirMode );
				string sAssemblyName = swtools.GetMainAssemblyName().Name;
				Filename = swtools.DataDir + sAssemblyName + ".LOG";
				if ( File.Exists( Filename ) )
				{
					FileInfo fInfo = new FileInfo( Filename );
					// Rotation example: App.LOG is renamed to App_OLD.LOG and replaces any earlier
					// _OLD file. If the delete fails, Move throws and the outer catch skips this
					// line.
					if ( fInfo.Length > MaxLength )
					{
						string extension = Path.GetExtension( Filename );
						string fn = Path.GetFileNameWithoutExtension( Filename );
						string new_Filename = Path.Combine( Path.GetDirectoryName( Filename ), fn ) + "_OLD" + extension;
						try
						{
							File.Delete( new_Filename );
						}
						catch ( Exception )
						{
							// Existing file can not be deleted
						}
						File.Move( Filename, new_Filename );
					}
				}
				// Also true right after a rotation, so the new file starts with a header line that
				// shows the current time.
				if ( File.Exists( Filename ) == false )
				{
					Directory.CreateDirectory( Path.GetDirectoryName( Filename ) );
					using ( StreamWriter sw = File.CreateText( Filename ) )
					{
						WriteLn( sw, string.Format( "*** Logfile gestartet am {0} ***", DateTime.Now ) );
						WriteLn( sw, value );
					}
					return true;
				}

				// Everything seems to be OK, proceed
				using ( StreamWriter sw = File.AppendText( Filename ) )
				{
					WriteLn( sw, value );
					// Only the append path echoes the line to the console. The first line of a new
					// file is not echoed.
					Console.WriteLine( value );
				}
			}
			catch ( Exception )
			{
				// If we cannot log to filename, maybe the directory does not exist, create it
				Directory.CreateDirectory( Path.GetDirectoryName( Filename ) );
			}
			// Returns true whenever the level is enabled, even if the write threw inside the try.
			return true;
		}

		public static bool Write_Line( Loglevel Level, string value, TimeMode TM )
		{
			if ( CheckLoglevel( Level ) == false )
				return false;
			string dformat;
			switch ( TM )
			{
				case TimeMode.Time_ms:
					dformat = "HH:mm:ss.fff";
					break;
				case TimeMode.Time_s:
					dformat = "HH:mm:ss";
					break;
				case TimeMode.Time_Date_s:
					dformat = "dd.MM.yyyy HH:mm:ss";
					break;
				case TimeMode.Time_Date_ms:
					dformat = "dd.MM.yyyy HH:mm:ss.fff";
					break;
				// An empty format makes DateTime.ToString use its general date and time pattern.
				default:
					dformat = string.Empty;
					break;
			}
			string ts = DateTime.Now.ToString( dformat );
			// The timestamp is left-aligned in 25 characters and the level name in 8. For example,
			// "12:03:07.250" and Level_1 give the timestamp, padding, "Level_1 : " and then the
			// value.
			string pre = string.Format( "{0,-25} {1,-8}: ", ts, Level.ToString() );
			string s = string.Format( "{0} {1}", pre, value );
			Write_Line( Level, s );
			return true;
		}
	}
}
