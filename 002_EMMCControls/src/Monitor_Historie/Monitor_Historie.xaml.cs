/*
 * Shows a device's power history in one of three modes: interval values, daily maxima or monthly
 * maxima. A change of the main diagram's time range stores the range in UTC and starts an
 * asynchronous data request through SWC. A 200 ms timer polls that request by its handle. When the
 * request ends, the timer handler fills the curves for the mode, finds the peak in the range and
 * writes it into the header, with the setpoint and profile at that moment. A second diagram plots
 * the active profile on the same time range and follows the main diagram's cursor line. Status
 * messages clear themselves through a one-shot timer, and Export writes the visible curves to a
 * text file.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Diagnostics;
using System.Windows.Threading;
using System.IO;
using Diagramm;
using SWTOOLS;
using SWCOM;
using GARNENO_Settings;
using DiagrammController;
using GARNENO_Interfaces;
using TalriTra;

namespace EMMC_Controls.Monitor_Historie
{
	/// <summary>
	/// Interaction logic for Monitor_Historie.xaml
	/// </summary>
	public partial class Monitor_Historie : UserControl, IMonitorControl_WithConfig
	{
		protected TraceSwitch TS = new TraceSwitch("DS", "Debugschalter DS");

		/// <summary>
		/// Y_Profil_OnTickTextDraw labels only the ticks at 26 to 29 and shows them with this
		/// offset taken off, so they read 1 to 4.
		/// </summary>
		private const int StateOffset = 25;

		#region Commands im Zusammenhang mit dem UserControl selbst
		public static RoutedCommand OK_Zurück = new RoutedCommand();
		/// <summary>
		/// Restores the panel that ShowControl replaced and raises UserControlClosed.
		/// </summary>
		private void cbOK_Zurück_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			this.HideControl();
		}

		private void cbOK_Zurück_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
		}
		#endregion

		#region Commands im Zusammenhang mit den Buttons
		public static RoutedCommand Export = new RoutedCommand();
		/// <summary>
		/// C_Profil belongs to Diag_Profile. It is added to Diag for the export, and the finally
		/// block always removes it again, even on the early return for an unknown mode, because a
		/// return inside try still runs finally.
		/// </summary>
		private void cbExport_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			Diag.AddCurve(C_Profil);
			GM_Tools.Export Ex = new GM_Tools.Export(Diag);
			try
			{
				string Ordner = swtools.DataDir + "EMMC-SW\\EXPORT";
				// CreateDirectory does nothing when the folder already exists, so every export can
				// call it.
				Directory.CreateDirectory(Ordner);
				string FName;
				switch (MWSType)
				{
					case EMMC_Controls.Monitor_Historie.MWSType.Power:
						// The device ID goes into the name, so a device with ID 3 writes "GR3
						// Export_Powercurve.txt" in the export folder. Each new export of the same
						// mode overwrites that file.
						FName = swtools.ibksl(Ordner) + String.Format("GR{0} Export_Powercurve.txt", GR.ID);
						break;
					case EMMC_Controls.Monitor_Historie.MWSType.Power_Day:
						FName = swtools.ibksl(Ordner) + String.Format("GR{0} Export_Powercurve_Day.txt", GR.ID);
						break;
					case EMMC_Controls.Monitor_Historie.MWSType.Power_Month:
						FName = swtools.ibksl(Ordner) + String.Format("GR{0} Export_Powercurve_Month.txt", GR.ID);
						break;
					default:
						return;
				}
				Exception ExcObj;
				// WriteTo reports failure by returning the exception rather than throwing it, so
				// null means the file was written.
				if ((ExcObj = Ex.WriteTo(FName, true, false)) != null)
				{
					MessageBox.Show(String.Format(Monitor_Historie_Res.ErrorMsgExport, FName, swtools.GetCompleteExceptionMessage(ExcObj)),
										Monitor_Historie_Res.ErrorMsgHeader, MessageBoxButton.OK, MessageBoxImage.Hand);
				}
				else
				{
					try
					{
						// If the editor cannot be started, only an error box is shown; the
						// exported file stays on disk.
						System.Diagnostics.Process.Start("Notepad.exe", FName);
					}
					catch (Exception Exc)
					{
						MessageBox.Show(swtools.GetCompleteExceptionMessage(Exc),
										Monitor_Historie_Res.ErrorMsgHeader, MessageBoxButton.OK, MessageBoxImage.Hand);
					}
				}
			}
			finally
			{
				Diag.RemoveCurve(C_Profil);
			}
		}

		private void cbExport_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
		}

		public static RoutedCommand Aktualisieren = new RoutedCommand();
		private void cbAktualisieren_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			Diag.Refresh();
		}

		private void cbAktualisieren_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
		}

		public static RoutedCommand AutoUpdate = new RoutedCommand();
		private void cbAutoUpdate_Executed(object sender, ExecutedRoutedEventArgs e)
		{	// muss Darstellungszeitbereich ändern, da AD erst nach dem dann angestoßenen RD gesetzt wird.
			Diag.XAxis.SetXRangeTime(DateTime.Now.Subtract(new TimeSpan(24, 0, 0)), DateTime.Now);
			// MWS_Timer_Tick reads and clears this flag once the fetch started by the range change
			// above has finished. It then sets Diag.AutoDate instead of redrawing both diagrams.
			enableAutoDateRequested = true;			
		}
		/// <summary>
		/// Set only by the AutoUpdate command and cleared after one completed fetch.
		/// </summary>
		private bool enableAutoDateRequested;

		private void cbAutoUpdate_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
		}		
		#endregion

		#region Eigenschaften und Ereignisse gemäß IUserControl_Ext
		public EMMC_SETTINGS Config { get; set; }
		public Panel ParentContainer { get; set; }
		public Panel ContainerToGoBack { get; set; }
		public event UserControlClosedEventHandler UserControlClosed;
		#endregion


		#region ZusatzEigenschaften gemäß IUserControl_Ext_PNET
		public Gerät GR { get; set; }

		public SWCOM_Base SWC { get; set; } 
		#endregion


		#region Implementierung gemäß IUserControl_Ext
		/// <summary>
		/// The parent must already have at least one child, because its first child is saved as the
		/// panel to return to; an empty parent throws. All other children are removed. Config
		/// becomes null if the passed settings are not an EMMC_SETTINGS.
		/// </summary>
		public UserControl ShowControl(Panel ParentContainer, GARNENO_SETTINGS_BASE Config_Base)
		{
			this.ParentContainer = ParentContainer;
			this.ContainerToGoBack = (Panel)ParentContainer.Children[0];
			this.Config = Config_Base as EMMC_SETTINGS;
			ParentContainer.Children.Clear();
			ParentContainer.Children.Add(this);
			this.VerticalAlignment = VerticalAlignment.Stretch;
			this.HorizontalAlignment = HorizontalAlignment.Stretch;
			return this;
		}

		/// <summary>
		/// Only the single saved panel is put back. UserControlClosed is raised even when the
		/// control was never shown in a parent.
		/// </summary>
		public void HideControl()
		{
			if (ParentContainer != null)
			{
				ParentContainer.Children.Clear();
				ParentContainer.Children.Add(ContainerToGoBack);
			}
			{
				if (UserControlClosed != null)
				{
					UserControlClosed(this);
				}
			}
		} 
		#endregion

		/// <summary>
		/// C_Profil is drawn in Diag_Profile and the others in Diag. C_Pspitz is created only in
		/// Power mode and stays null in the other modes.
		/// </summary>
		Curve C_Psoll, C_Pkum, C_Pspitz, C_Profil;

		/// <summary>
		/// Clears the diagram's default Y axes; the full constructor chains to this one and then
		/// adds its own axes.
		/// </summary>
		public Monitor_Historie()
		{
			InitializeComponent();
			Diag.YAxisList.Clear();
		}

		/// <summary>
		/// Takes the largest TargetDemand or PeakPower over profiles 0 to 3 that are in use, and
		/// returns 0 if none is. Example: two used profiles with TargetDemand 50 and 80 and
		/// PeakPower 60 and 70 give 80. The result is the initial top of the power axis.
		/// </summary>
		private double GetMaxLeistung()
		{
			double Pmax = 0;
			
			for (int i = 0; i < 4; i++)
			{
				if (EMMC_Tools.ProfileUsed(Config, i) == false)
					continue;
				if (Config.Profiles[i].TargetDemand > Pmax)
					Pmax = Config.Profiles[i].TargetDemand;
				if (Config.Profiles[i].PeakPower > Pmax)
					Pmax = Config.Profiles[i].PeakPower;
			}
			return Pmax;
		}
		
		/// <summary>
		/// Inside the class this field hides the enum's simple name, so the switch cases below
		/// write the enum with its full namespace path.
		/// </summary>
		private MWSType MWSType;

		/// <summary>
		/// Builds both diagrams for the chosen mode. The range-change handler is registered before
		/// the mode switch sets the first time range, so a range change raised by SetXRangeTime
		/// there reaches the fetch code. MWS_Timer polls every 200 ms; StatusTimer gets its
		/// interval from each ShowStatusText call.
		/// </summary>
		public Monitor_Historie(EMMC_SETTINGS Config, Gerät_PNET GR, SWCOM_Base SWC, MWSType MWSType)
			: this()
		{
			this.Config = Config;
			this.GR = GR;
			this.SWC = SWC;

			this.MWSType = MWSType;

			MWS_Timer = new DispatcherTimer();
			MWS_Timer.Interval = new TimeSpan(0, 0, 0, 0, 200);
			MWS_Timer.Tick += new EventHandler(MWS_Timer_Tick);

			this.StatusTimer = new System.Windows.Threading.DispatcherTimer();
			this.StatusTimer.Tick += new EventHandler(StatusTimer_Tick);


			CurveStyle Pstyle;

			// Interval data is drawn as steps, and the daily and monthly maxima as lines. The same
			// style applies to the setpoint and profile curves.
			switch (MWSType)
			{
				case EMMC_Controls.Monitor_Historie.MWSType.Power:
					Pstyle = CurveStyle.Stair;
					break;
				default:
					Pstyle = CurveStyle.Line;
					break;
			}
			Diag_Profile.YAxisList.Clear();
			Diag_Profile.MenuVisible = false;
			Diag_Profile.AllowZooming = false;
			Diag_Profile.TimeAtCursorVisible = false;

			// Profile numbers are plotted with an offset of 1 (see the GetCurve methods), so
			// values 0 to 3 sit at 1 to 4 inside this fixed 0.9 to 4.1 range. Five major ticks
			// fall on 1, 1.75, 2.5, 3.25 and 4.1 only if the diagram spaces them evenly; manual
			// mode keeps the range from autoscaling.
			YAxis YP = Diag_Profile.AddYAxis(0.9, 4.1, Colors.Black, YAxisPos.Left, YAxisType.Normal, Monitor_Historie_Res.AktivesProfil);
			YP.AutoSetMajorTickCount = false;
			YP.MinorTickLength = 0;
			YP.MajorTickCount = 5;
			YP.AutoSize = AutorangeMode.Manual;
			Diag_Profile.AktYAxis = YP;

			C_Profil = new Curve(Diag_Profile, YP, 2, Colors.Violet, Pstyle, Monitor_Historie_Res.AktivesProfil);
			Diag_Profile.AddCurve(C_Profil);
			Diag_Profile.HeaderTextSize = 10;
			Diag_Profile.Header = Monitor_Historie_Res.Diag_Profil_Header;
			
			
			Diag.YAxisList.Clear();
			YAxis Y = Diag.AddYAxis(0, GetMaxLeistung(), Colors.Black, YAxisPos.Left, YAxisType.Normal, Config.BasicSettings.UnitPower);
			Y.AutoSize = AutorangeMode.Max;

			C_Psoll = new Curve(Diag, Y, 2, Colors.Red, Pstyle, Monitor_Historie_Res.Psoll);
			// Only the cumulative curve's legend text differs between Day and Month mode. The
			// peak-load curve exists only for Power and starts hidden.
			switch (MWSType)
			{
				case EMMC_Controls.Monitor_Historie.MWSType.Power:
					C_Pkum = new Curve(Diag, Y, 2, Colors.Blue, CurveStyle.Line, Monitor_Historie_Res.Pkum_Intervall);
					C_Pspitz = new Curve(Diag, Y, 2, Colors.Orange, CurveStyle.Stair, Monitor_Historie_Res.Pspitz);
					C_Pspitz.Visible = false;
					Diag.AddCurve(C_Pspitz);
					break;
				case EMMC_Controls.Monitor_Historie.MWSType.Power_Day:
					C_Pkum = new Curve(Diag, Y, 2, Colors.Blue, CurveStyle.Line, Monitor_Historie_Res.Pkum_Tagesmaxima);
					break;
				case EMMC_Controls.Monitor_Historie.MWSType.Power_Month:
					C_Pkum = new Curve(Diag, Y, 2, Colors.Blue, CurveStyle.Line, Monitor_Historie_Res.Pkum_Monatsmaxima);
					break;
			}
			C_Pkum.Filled = true;
			Diag.AddCurve(C_Pkum);
			Diag.AddCurve(C_Psoll);
			Diag.AktYAxis = Y;
			
			Diag.OnRedraw += new RedrawEventHandler(Diag_OnRedraw);
			Diag.XAxis.OnTimeRangeChanged += new TimeRangeChangedEventHandler(XAxis_OnTimeRangeChanged);
			
			// Moving or removing the cursor line in the main diagram mirrors it at the same x
			// position in the profile diagram; both share the time range set in MWS_Timer_Tick.
			Diag.OnCursorLineMoved += new CursorLineMoveEventHandler(Diag_OnCursorLineMoved);
			Diag.OnCursorLineRemoved += new CursorLineRemovedEventHandler(Diag_OnCursorLineRemoved);

			DiagCtrl.Diagram = Diag;

			Diag.HeaderTextSize = 10;

			switch (MWSType)
			{
				case EMMC_Controls.Monitor_Historie.MWSType.Power:
					bAktualisieren.Visibility = Visibility.Visible;
					bAutoUpdate.Visibility = Visibility.Visible;
					Diag.XAxis.AxisType = XAxisType.Hour;
					Diag.XAxis.SetXRangeTime(DateTime.Today, DateTime.Today.AddDays(1));
					break;
				case EMMC_Controls.Monitor_Historie.MWSType.Power_Day:
					bAktualisieren.Visibility = Visibility.Collapsed;
					bAutoUpdate.Visibility = Visibility.Collapsed;
					Diag.XAxis.AxisType = XAxisType.Day;
					// On the 1st of a month the whole previous month is shown, ending today at
					// 00:00. On any other day the current month is shown up to the 1st of the next
					// month, so on the 15th the range is the 1st of this month to the 1st of the
					// next.
					DateTime DaTmin, DaTmax;
					if (DateTime.Today.Day == 1)
					{	//Anzeige: letzter Vormonat
						DaTmax = DateTime.Today;
						DateTime DTtemp = DateTime.Today.AddMonths(-1);
						DaTmin = new DateTime(DTtemp.Year, DTtemp.Month, 1);
					}
					else
					{	//showing the latest month
						DaTmax = new DateTime(DateTime.Today.AddMonths(1).Year, DateTime.Today.AddMonths(1).Month, 1);
						DaTmin = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);

					}
					Diag.XAxis.SetXRangeTime(DaTmin, DaTmax);
					Diag.OnShowCursorValue += new Diagramm.ShowCursorValue(Diag_OnShowCursorValue);
					break;
				case EMMC_Controls.Monitor_Historie.MWSType.Power_Month:
					bAktualisieren.Visibility = Visibility.Collapsed;
					bAutoUpdate.Visibility = Visibility.Collapsed;
					Diag.XAxis.AxisType = XAxisType.Month;
					// Tmax is the 1st of the current month at 00:00 and Tmin lies 48 months
					// earlier, so the current, unfinished month falls outside the range.
					DateTime Tmax = DateTime.Today;
					Tmax = new DateTime(Tmax.Year, Tmax.Month, 1);
					DateTime Tmin = Tmax.AddMonths(-48);
					Diag.XAxis.SetXRangeTime(Tmin, Tmax);
					Diag.OnShowCursorValue += new Diagramm.ShowCursorValue(Diag_OnShowCursorValue);
					break;
			}
		}

		/// <summary>
		/// For points that carry an entry, the cursor readout shows the entry's own local timestamp
		/// as full date and time. Points without an entry, such as the start-of-period points in
		/// Day and Month mode, keep the default text.
		/// </summary>
		private void Diag_OnShowCursorValue(CurvePoint CP, ref string sWertName, ref string sZeit, ref string sWert)
		{
			if (!(CP.Tag is MWSEntry))
				return;
			DateTime dt = (CP.Tag as MWSEntry).Key.TimeStamp.ToLocalTime();
			sZeit = dt.ToLongDateString() + " " + dt.ToLongTimeString();
		}

		void Diag_OnCursorLineRemoved(object Sender)
		{
			Diag_Profile.HideCursorLine();
		}

		void Diag_OnCursorLineMoved(object Sender, double UX, List<CurvePoint> CPs)
		{
			Diag_Profile.ShowCursorLineAtUserCord(UX);
		}

		/// <summary>
		/// Acts as a one-shot: the first tick stops the timer and clears the status bar back to
		/// beige.
		/// </summary>
		private void StatusTimer_Tick(object sender, EventArgs e)
		{
			this.StatusTimer.Stop();
			this.StatusText.Text = String.Empty;
			this.StatusText.Background = Brushes.Beige;
			this.Statusbar.Background = this.StatusText.Background;
		}



		#region Props
		private SortedList<UInt16, Curve> Curves = new SortedList<UInt16, Curve>();
		private AuftragsStatus MWS_Status = AuftragsStatus.Idle;
		/// <summary>
		/// Returned by FTP_MWS_StartGetData and passed to FTP_GetProgress and FTP_GetData. It is -1
		/// until the first request starts.
		/// </summary>
		private int MWS_Handle = -1;
		private DispatcherTimer MWS_Timer;
		private DispatcherTimer StatusTimer;
		private bool MWS_Abbruch;
		#endregion

		/// <summary>
		/// Walks the entries of one ID in dictionary order against T minus one second. It returns
		/// the entry just before the first one at or after that moment, or the last entry if all
		/// lie before it, and -1 if none is found. Example: setpoints at 10:00, 10:15 and 10:30
		/// with T 10:20 give the 10:15 value; with T exactly 10:15 the one-second shift makes it
		/// return the 10:00 value.
		/// </summary>
		double GetValueAtTime(DateTime T, UInt16 ID, SortedDictionary<MWSKey, MWSEntry> MEs)
		{
			MWSEntry MEb = null;
			T = T.AddSeconds(-1);
			foreach (MWSEntry ME in MEs.Values)
			{
				if (ME.Key.ID != ID)
					continue;
				if (ME.Key.TimeStamp >= T)
				{
					if (MEb != null)
						return MEb.Value;
				}
				MEb = ME;
			}
			if ((MEb != null) && (MEb.Key.TimeStamp < T))
				return MEb.Value;
			return -1;
		}

		/// <summary>
		/// Returns the first entry of that ID whose timestamp equals T exactly, otherwise -1. Day
		/// and Month mode use it because their setpoint and profile entries are looked up at the
		/// peak's own timestamp.
		/// </summary>
		double GetValueAtTime_Exact(DateTime T, UInt16 ID, SortedDictionary<MWSKey, MWSEntry> MEs)
		{
			foreach (MWSEntry ME in MEs.Values)
			{
				if (ME.Key.ID != ID)
					continue;
				if (ME.Key.TimeStamp == T)

					return ME.Value;
			}
			return -1;
		}

		/// <summary>
		/// Entry with the highest total power inside the displayed range. Each GetCurve method
		/// resets it, and it stays null when no entry lies in the range.
		/// </summary>
		MWSEntry PMax = null;

		/// <summary>
		/// Fetches the finished data and returns null unless the status is OK, leaving the curves
		/// untouched. Otherwise all four curves are cleared and rebuilt from IDs 101 to 104; ID 105
		/// and unknown IDs are ignored. The method also finds PMax and extends the step curves up
		/// to now or Tmax.
		/// </summary>
		private SortedDictionary<MWSKey, MWSEntry> GetCurve_Power(DateTime TminUTC, DateTime TmaxUTC)
		{
			object Tmp;
			this.MWS_Status = this.SWC.FTP_GetData(MWS_Handle, typeof(SortedDictionary<MWSKey, MWSEntry>), out Tmp);
			if (this.MWS_Status != AuftragsStatus.OK)
				return null;
			SortedDictionary<MWSKey, MWSEntry> MEs = (SortedDictionary<MWSKey, MWSEntry>)Tmp;

			PMax = null;

			C_Pkum.Points.Clear();
			C_Psoll.Points.Clear();
			C_Profil.Points.Clear();
			C_Pspitz.Points.Clear();


			MWSEntry ME_LastPspitz = null, ME_LastPSoll = null, ME_LastProfil = null;

			DateTime TminLocal = TminUTC.ToLocalTime();
			DateTime TmaxLocal = TmaxUTC.ToLocalTime();

			foreach (MWSEntry ME in MEs.Values)
			{
				DateTime T = ME.Key.TimeStamp.ToLocalTime();
				bool Valid;
				// Status 1 and any value above 3 make a point invalid; statuses 0, 2 and 3 are
				// valid.
				switch (ME.Status)
				{
					case 0:
						Valid = true;
						break;
					case 1:
						Valid = false;
						break;
					case 2:
						Valid = true;
						break;
					case 3:
						Valid = true;
						break;
					default:
						Valid = false;
						break;
				}
				switch (ME.Key.ID)
				{
					case 101: // P
						C_Pkum.AddPoint(new CurvePoint(T, ME.Value, Valid, ME));
						// Data is requested five days beyond each edge. Those extra points are
						// plotted, but only points in the range that is open at Tmin and closed at
						// Tmax can become the peak.
						if (T > TminLocal && T <= TmaxLocal)
						{
							if ((PMax == null) || (ME.Value > PMax.Value))
							{
								PMax = ME;
							}
						}
						break;
					case 102: //Psoll
						if (T < TmaxLocal)
							ME_LastPSoll = ME;
						C_Psoll.AddPoint(new CurvePoint(T, ME.Value, Valid, ME));
						break;
					case 103: //Profil
						{
							if (T < TmaxLocal)
								ME_LastProfil = ME;
							// The offset is forced to 1, so Y_Ofs is always 1 and profile 0 is
							// drawn at 1. This matches the 0.9 to 4.1 axis and the +1 added to
							// ProfilAtTime.
							ME.Offset = 1;
							double Y_Ofs = ME.Offset.HasValue ? ME.Offset.Value : 0;
							C_Profil.AddPoint(new CurvePoint(T, ME.Value + Y_Ofs, Valid, ME));
							break;
						}
					case 104: //Pkum für Anzeige Spitzenlastkurvet
						if (T < TmaxLocal)
							ME_LastPspitz = ME;
						C_Pspitz.AddPoint(new CurvePoint(T, ME.Value, Valid, ME));
						break;
					case 105:
						break;
				}
			}
			// A new entry built from the last setpoint before Tmax is stamped at the current time
			// if the range reaches into the future, or at Tmax otherwise. It is appended as a
			// valid point with status 200, so the last step runs to that moment. Example: for
			// today 00:00 to 24:00 viewed at 14:30, the step ends at 14:30.
			if (ME_LastPSoll != null)
			{
				MWSEntry MEX = new MWSEntry(ME_LastPSoll);
				MEX.Status = 200;
				if (TmaxUTC > DateTime.Now.ToUniversalTime())
					MEX.Key.TimeStamp = DateTime.Now.ToUniversalTime();
				else
					MEX.Key.TimeStamp = TmaxUTC;
				C_Psoll.AddPoint(new CurvePoint(MEX.Key.TimeStamp.ToLocalTime(), MEX.Value, true, MEX));
			}
			if (ME_LastPspitz != null)
			{
				MWSEntry MEX = new MWSEntry(ME_LastPspitz);
				MEX.Status = 200;
				if (TmaxUTC > DateTime.Now.ToUniversalTime())
					MEX.Key.TimeStamp = DateTime.Now.ToUniversalTime();
				else
					MEX.Key.TimeStamp = TmaxUTC;
				C_Pspitz.AddPoint(new CurvePoint(MEX.Key.TimeStamp.ToLocalTime(), MEX.Value, true, MEX));
			}
			if (ME_LastProfil != null)
			{
				MWSEntry MEX = new MWSEntry(ME_LastProfil);
				MEX.Status = 200;
				if (TmaxUTC > DateTime.Now.ToUniversalTime())
					MEX.Key.TimeStamp = DateTime.Now.ToUniversalTime();
				else
					MEX.Key.TimeStamp = TmaxUTC;
				// The +1 here repeats the profile offset by hand, because this new entry is not
				// passed through the Offset step above.
				C_Profil.AddPoint(new CurvePoint(MEX.Key.TimeStamp.ToLocalTime(), MEX.Value + 1, true, MEX));
			}
			return MEs;
		}

		/// <summary>
		/// Draws each daily entry as a flat segment over its local day. Example: an entry on some
		/// day at 12:00 yields points at 00:00 and 23:59:59 of that day. The start point is built
		/// without an entry and marked not valid; the end point is valid only for status 0. Unlike
		/// Power mode, this method does not touch C_Pspitz, which is null here.
		/// </summary>
		private SortedDictionary<MWSKey, MWSEntry> GetCurve_Power_Day(DateTime TminUTC, DateTime TmaxUTC)
		{
			object Tmp;
			this.MWS_Status = this.SWC.FTP_GetData(MWS_Handle, typeof(SortedDictionary<MWSKey, MWSEntry>), out Tmp);
			if (this.MWS_Status != AuftragsStatus.OK)
				return null;
			SortedDictionary<MWSKey, MWSEntry> MEs = (SortedDictionary<MWSKey, MWSEntry>)Tmp;

			PMax = null;
			C_Pkum.Points.Clear();
			C_Psoll.Points.Clear();
			C_Profil.Points.Clear();
			CurvePoint CP;
			foreach (MWSEntry ME in MEs.Values)
			{
				DateTime T = ME.Key.TimeStamp.ToLocalTime();
				switch (ME.Key.ID)
				{
					case 111: // Tagesmaximum Gesamt
						CP = new CurvePoint(T.Date, ME.Value, false);
						C_Pkum.AddPoint(CP);
						CP = new CurvePoint(T.Date.AddSeconds(24 * 3600 - 1), ME.Value, (ME.Status == 0) ? true : false, ME);
						C_Pkum.AddPoint(CP);
						// The peak search here compares the UTC timestamp with the UTC range,
						// again open at Tmin and closed at Tmax.
						if ((ME.Key.TimeStamp > TminUTC) && (ME.Key.TimeStamp <= TmaxUTC))
						{
							if ((PMax == null) || (ME.Value > PMax.Value))
							{
								PMax = ME;
							}
						}
						break;
					case 112: //Tagesmaximum Soll
						CP = new CurvePoint(T.Date, ME.Value, false);
						C_Psoll.AddPoint(CP);
						CP = new CurvePoint(T.Date.AddSeconds(24 * 3600 - 1), ME.Value, (ME.Status == 0) ? true : false, ME);
						C_Psoll.AddPoint(CP);
						break;
					case 113: //Tagesprofil
						ME.Offset = 1;
						double Y_Ofs = ME.Offset.HasValue ? ME.Offset.Value : 0;
						CP = new CurvePoint(T.Date, ME.Value + Y_Ofs, false);
						C_Profil.AddPoint(CP);
						CP = new CurvePoint(T.Date.AddSeconds(24 * 3600 - 1), ME.Value + Y_Ofs, (ME.Status == 0) ? true : false, ME);
						C_Profil.AddPoint(CP);
						break;
				}
			}
			return MEs;
		}

		/// <summary>
		/// Works like the daily version, but each entry spans its whole local calendar month, from
		/// its first second to its last, with the same validity rules for the two points.
		/// </summary>
		private SortedDictionary<MWSKey, MWSEntry> GetCurve_Power_Month(DateTime TminUTC, DateTime TmaxUTC)
		{
			object Tmp;
			this.MWS_Status = this.SWC.FTP_GetData(MWS_Handle, typeof(SortedDictionary<MWSKey, MWSEntry>), out Tmp);
			if (this.MWS_Status != AuftragsStatus.OK)
				return null;
			SortedDictionary<MWSKey, MWSEntry> MEs = (SortedDictionary<MWSKey, MWSEntry>)Tmp;

			PMax = null;
			C_Pkum.Points.Clear();
			C_Psoll.Points.Clear();
			C_Profil.Points.Clear();

			foreach (MWSEntry ME in MEs.Values)
			{
				DateTime T = ME.Key.TimeStamp.ToLocalTime();
				// For a timestamp in March, Start_Tmp lies in April, so MonthEnd is 1
				// April minus one second, i.e. 31 March 23:59:59, and MonthStart is 1 March
				// 00:00.
				DateTime Start_Tmp = T.AddMonths(1);
				DateTime MonthEnd = new DateTime(Start_Tmp.Year, Start_Tmp.Month, 1).Subtract(new TimeSpan(0, 0, 1));
				DateTime MonthStart = new DateTime(T.Year, T.Month, 1);
				switch (ME.Key.ID)
				{
					case 121: // Monatsmaximum Pkum
						C_Pkum.AddPoint(new CurvePoint(MonthStart, ME.Value, false)); //jeden Monat Anfang 0 Uhr
						C_Pkum.AddPoint(new CurvePoint(MonthEnd, ME.Value, (ME.Status == 0) ? true : false, ME));
						if ((T > TminUTC) && (T <= TmaxUTC))
						{
							if ((PMax == null) || (ME.Value > PMax.Value))
							{
								PMax = ME;
							}
						}
						break;
					case 122: //Monatsmaximum Psoll
						C_Psoll.AddPoint(new CurvePoint(MonthStart, ME.Value, false));
						C_Psoll.AddPoint(new CurvePoint(MonthEnd, ME.Value, (ME.Status == 0) ? true : false, ME));
						break;
					case 123: //Monatsprofil
						ME.Offset = 1;
						double Y_Ofs = ME.Offset.HasValue ? ME.Offset.Value : 0;
						C_Profil.AddPoint(new CurvePoint(MonthStart, ME.Value + Y_Ofs, false));
						C_Profil.AddPoint(new CurvePoint(MonthEnd, ME.Value + Y_Ofs, (ME.Status == 0) ? true : false, ME));
						break;
				}
			}
			return MEs;
		}

		private DateTime NewTminUTC, NewTmaxUTC;
		
		/// <summary>
		/// Keeps the new range in UTC for the GetCurve methods and the profile diagram. It then
		/// requests ID group 100, 110 or 120 by mode, adding five days on each side, so a one-day
		/// range is requested as eleven days. Polling starts at once, and the request status and
		/// handle are stored for MWS_Timer_Tick.
		/// </summary>
		private void XAxis_OnTimeRangeChanged(object Sender, DateTime Tmin, DateTime Tmax)
		{
			NewTminUTC = Tmin.ToUniversalTime();
			NewTmaxUTC = Tmax.ToUniversalTime();
			this.pbProgress.Visibility = Visibility.Visible;
			this.pbProgress.Value = 0;

			switch (MWSType)
			{
				case EMMC_Controls.Monitor_Historie.MWSType.Power:
					List<UInt16> IDs = new List<UInt16>();
					IDs.Add(100);
					this.MWS_Status = this.SWC.FTP_MWS_StartGetData(GR.BK.ID, GR.ID, 100, NewTminUTC.AddDays(-5), NewTmaxUTC.AddDays(5), IDs, out this.MWS_Handle);
					break;
				case EMMC_Controls.Monitor_Historie.MWSType.Power_Day:
					IDs = new List<UInt16>();
					IDs.Add(110);
					this.MWS_Status = this.SWC.FTP_MWS_StartGetData(GR.BK.ID, GR.ID, 110, NewTminUTC.AddDays(-5), NewTmaxUTC.AddDays(5), IDs, out this.MWS_Handle);
					break;
				case EMMC_Controls.Monitor_Historie.MWSType.Power_Month:
					IDs = new List<UInt16>();
					IDs.Add(120);
					this.MWS_Status = this.SWC.FTP_MWS_StartGetData(GR.BK.ID, GR.ID, 120, NewTminUTC.AddDays(-5), NewTmaxUTC.AddDays(5), IDs, out this.MWS_Handle);
					break;
				default:
					break;
			}
			ShowStatusText(Monitor_Historie_Res.MWSReadData, 3000, AnzeigeMode.Normal);
			MWS_Timer.Start();
		}

		/// <summary>
		/// Colours the text and the bar by mode. Stop followed by Start restarts the countdown, so
		/// a new message always stays the full interval, for example 3000 ms, even if an older one
		/// was pending.
		/// </summary>
		private void ShowStatusText(String Text, int Interval, AnzeigeMode Mode)
		{
			this.StatusText.Text = Text;
			Brush B = Brushes.Beige;
			switch (Mode)
			{
				case AnzeigeMode.Fehler:
					B = Brushes.Red;
					break;
				case AnzeigeMode.Normal:
					B = Brushes.Beige;
					break;
				case AnzeigeMode.OK:
					B = Brushes.Lime;
					break;
			}
			this.StatusText.Background = B;
			this.Statusbar.Background = B;
			this.StatusTimer.Interval = new TimeSpan(0, 0, 0, 0, Interval);
			this.StatusTimer.Stop();
			this.StatusTimer.Start();
		}

		/// <summary>
		/// Each poll updates MWS_Status and shows success or the numeric error code. Busy only
		/// moves the progress bar, and any other status leaves the timer running for the next poll.
		/// On completion or error the timer stops and the mode's GetCurve method reads the data.
		/// That method returns null unless the data read reports OK, and then the header and redraw
		/// are skipped.
		/// </summary>
		private void MWS_Timer_Tick(object sender, EventArgs e)
		{
			float Progress;
			MWS_Status = this.SWC.FTP_GetProgress(MWS_Handle, out Progress, MWS_Abbruch);

			if (MWS_Status >= AuftragsStatus.OK)
				this.ShowStatusText(Monitor_Historie_Res.MWSReadDataOK, 3000, AnzeigeMode.OK);
			else
				if (MWS_Status < 0)
					this.ShowStatusText(String.Format(Monitor_Historie_Res.MWSReadDataError, MWS_Status), 3000, AnzeigeMode.Fehler);

			if (MWS_Status == AuftragsStatus.Busy)
			{
				this.pbProgress.Value = Progress;
			}
			else
			{
				if ((MWS_Status >= AuftragsStatus.OK) || (MWS_Status < 0))
				{
					MWS_Timer.Stop();
					SortedDictionary<MWSKey, MWSEntry> MEs = null;
					UInt16 IDPsoll, IDProfil;
					switch (MWSType)
					{
						case EMMC_Controls.Monitor_Historie.MWSType.Power:
							MEs = GetCurve_Power(NewTminUTC, NewTmaxUTC);
							IDPsoll = 102;
							IDProfil = 103;
							break;
						case EMMC_Controls.Monitor_Historie.MWSType.Power_Day:
							MEs = GetCurve_Power_Day(NewTminUTC, NewTmaxUTC);
							IDPsoll = 112;
							IDProfil = 113;
							break;
						case EMMC_Controls.Monitor_Historie.MWSType.Power_Month:
							MEs = GetCurve_Power_Month(NewTminUTC, NewTmaxUTC);
							IDPsoll = 122;
							IDProfil = 123;
							break;
						default:
							return;
					}
					if (MEs == null)
						return;


					if (PMax != null)
					{
						double PsollAtTime = 0.0;
						// A lookup that finds nothing returns -1, so the +1 below turns a missing
						// profile into 0; a found profile number moves from 0-based to the 1-based
						// value shown on the axis.
						int ProfilAtTime = -1;
						// Interval setpoints and profiles are steps, so the value in force just
						// before the peak is used; daily and monthly values are looked up at the
						// peak's exact timestamp.
						if (MWSType == EMMC_Controls.Monitor_Historie.MWSType.Power)
						{
							PsollAtTime = GetValueAtTime(PMax.Key.TimeStamp, IDPsoll, MEs);
							ProfilAtTime = (int)GetValueAtTime(PMax.Key.TimeStamp, IDProfil, MEs) + 1;
						}
						else
						{
							PsollAtTime = GetValueAtTime_Exact(PMax.Key.TimeStamp, IDPsoll, MEs);
							ProfilAtTime = (int)GetValueAtTime_Exact(PMax.Key.TimeStamp, IDProfil, MEs) + 1;
						}

						switch (MWSType)
						{
							case EMMC_Controls.Monitor_Historie.MWSType.Power:
								Diag.Header = String.Format(Monitor_Historie_Res.DiagHeaderLeistungskuve, Diag.XAxis.Tmin, Diag.XAxis.Tmax,
															  PMax.Value, Config.BasicSettings.UnitPower, PMax.Key.TimeStamp.ToLocalTime(), PsollAtTime, ProfilAtTime);
								break;
							case EMMC_Controls.Monitor_Historie.MWSType.Power_Day:
								Diag.Header = String.Format(Monitor_Historie_Res.DiagHeaderTagesmaxima, Diag.XAxis.Tmin, Diag.XAxis.Tmax, PMax.Value, Config.BasicSettings.UnitPower,
															PMax.Key.TimeStamp.ToLocalTime(), PsollAtTime, ProfilAtTime);
								break;
							case EMMC_Controls.Monitor_Historie.MWSType.Power_Month:
								Diag.Header = String.Format(Monitor_Historie_Res.DiagHeaderMonatsmaxima, Diag.XAxis.Tmin, Diag.XAxis.Tmax, PMax.Value, Config.BasicSettings.UnitPower,
															PMax.Key.TimeStamp.ToLocalTime(), PsollAtTime, ProfilAtTime);
								break;
						}
					}
					else
					{
						switch (MWSType)
						{
							case EMMC_Controls.Monitor_Historie.MWSType.Power:
								Diag.Header = String.Format(Monitor_Historie_Res.DiagHeaderLeistungskuve2, Diag.XAxis.Tmin, Diag.XAxis.Tmax);
								break;
							case EMMC_Controls.Monitor_Historie.MWSType.Power_Day:
								Diag.Header = String.Format(Monitor_Historie_Res.DiagHeaderTagesmaxima2, Diag.XAxis.Tmin, Diag.XAxis.Tmax);
								break;
							case EMMC_Controls.Monitor_Historie.MWSType.Power_Month:
								Diag.Header = String.Format(Monitor_Historie_Res.DiagHeaderMonatsmaxima2, Diag.XAxis.Tmin, Diag.XAxis.Tmax);
								break;
						}
					}
					// The profile diagram gets the same range as the main diagram, so the mirrored
					// cursor line falls on the same time.
					Diag_Profile.XAxis.SetXRangeTime(NewTminUTC.ToLocalTime(), NewTmaxUTC.ToLocalTime());
					if (enableAutoDateRequested)
					{
						Diag.AutoDate = true;
						enableAutoDateRequested = false;
					}
					else
					{
						Diag.Redraw();
						Diag_Profile.Redraw();
					}
					this.pbProgress.Visibility = Visibility.Collapsed;
				}
			}
		}

		/// <summary>
		/// A tick gets a label only when it lies within 0.000001 of 26, 27, 28 or 29, and the label
		/// shows TickPos minus 25, so 27 reads as profile 2. Every other tick has both text slots
		/// blanked.
		/// </summary>
		private void Y_Profil_OnTickTextDraw(double TickPos, ref string[] TickText)
		{
			if ((Math.Abs(TickPos - (StateOffset + 1)) > 0.000001) && (Math.Abs(TickPos - (StateOffset + 2)) > 0.000001)
				&& (Math.Abs(TickPos - (StateOffset + 3)) > 0.000001) && (Math.Abs(TickPos - (StateOffset + 4)) > 0.000001))
			{
				TickText[0] = String.Empty;
				TickText[1] = String.Empty;
			}
			else
			{
				TickText[0] = String.Format(Monitor_Historie_Res.Y_AxisText_Profil, TickPos - StateOffset);
			}
		}

		/// <summary>
		/// Subscribed to Diag.OnRedraw in the constructor; it adds no drawing of its own.
		/// </summary>
		private void Diag_OnRedraw(System.Windows.Media.DrawingContext dc)
		{
		}


	}
}
