/*
 * A WPF user control that places a status grid (ZDG) into a parent panel in place of that panel's
 * first child and puts the original child back on close. The constructor stores the settings,
 * device and communication objects, initializes ZDG, and shows the manual-switching button and
 * filter checkbox only for certain viewing sources. The checkbox state is read from application
 * settings for the switching-channel and alarm views and written back when the OK/back command
 * runs. Turning manual switching on requires a password check; turning it off does not.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using EMMC_Controls.Monitor_Zustandsanzeige;
using GARNENO_Interfaces;
using GARNENO_Passwort;
using GARNENO_Settings;
using SWCOM;
namespace EMMC_Controls
{
	public partial class Monitor_ZustandsAnzeige : UserControl, IMonitorControl_WithConfig, IUpdateableMonitorControl
	{
		bool isReadOnly;
		
		public ViewingSource VS { get; set; }
		
		public bool IsReadOnly
		{
			get { return isReadOnly; }
			set
			{
				isReadOnly = value;                
				// Setting this to false makes the button visible even for viewing sources where
				// the constructor collapsed it.
				bManuellSchaltenEinAus.Visibility = isReadOnly ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
			}
		}
		
		public Monitor_ZustandsAnzeige()
		{
			InitializeComponent();
		}
		
		public Monitor_ZustandsAnzeige(EMMC_SETTINGS Config, Gerät_PNET GR, SWCOM_Base SWC, ViewingSource VS) : this()
		{
			this.Config = Config;
			this.GR = GR;
			this.SWC = SWC;
			this.VS = VS;
			
			// ZDG comes from the XAML, so it exists only after InitializeComponent, which runs
			// through this() before this body.
			ZDG.Init(Config, GR, SWC, VS, false);
			
			// For example, Switchingchannels shows both the button and the checkbox, Alarms shows
			// only the checkbox, and TimeControlledOutputs shows only the button.
			bManuellSchaltenEinAus.Visibility = VS == ViewingSource.Switchingchannels || VS == ViewingSource.AllOutputsNotUsedBySwCh || VS == ViewingSource.TimeControlledOutputs ? Visibility.Visible : Visibility.Collapsed;
			cbShowOnlyActiveAlarmsOrRegulatedChannels.Visibility = VS == ViewingSource.Switchingchannels || VS == ViewingSource.Alarms ? Visibility.Visible : Visibility.Collapsed;

			if (VS == ViewingSource.Switchingchannels)
			{
				cbShowOnlyActiveAlarmsOrRegulatedChannels.Content = Monitor_ZustandsAnzeige_Res.CheckBoxTextSwitchingChannels;
				cbShowOnlyActiveAlarmsOrRegulatedChannels.IsChecked = Properties.Settings.Default.CheckBoxState_ShowOnlyRegulatedChannels;
			}
			else if (VS == ViewingSource.Alarms)
			{
				cbShowOnlyActiveAlarmsOrRegulatedChannels.Content = Monitor_ZustandsAnzeige_Res.CheckboxTextAlarms;
				cbShowOnlyActiveAlarmsOrRegulatedChannels.IsChecked = Properties.Settings.Default.CheckBoxState_ShowOnlyActiveAlarms;
			}
			else
			{
				// For every other viewing source the checkbox is already collapsed and no setting
				// is loaded.
				cbShowOnlyActiveAlarmsOrRegulatedChannels.Content = string.Empty;
			}
		}
		
		#region IUserControl Member
		
		public event UserControlClosedEventHandler UserControlClosed;
		
		public EMMC_SETTINGS Config { get; set; }
		public Panel ParentContainer { get; set; }
		public Panel ContainerToGoBack { get; set; }
		public Gerät GR { get; set; }
		public SWCOM_Base SWC { get; set; }
		
		public UserControl ShowControl(Panel ParentContainer, GARNENO_Settings.GARNENO_SETTINGS_BASE Config_Base)
		{
			this.ParentContainer = ParentContainer;
			// The first child must exist and be a Panel, or the index or the cast throws; it is
			// kept so HideControl can put it back after Clear removes it.
			ContainerToGoBack = (Panel)ParentContainer.Children[0];
			Config = Config_Base as EMMC_SETTINGS;
			ParentContainer.Children.Clear();
			ParentContainer.Children.Add(this);
			this.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
			this.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
			return this;
		}
		
		public void HideControl()
		{
			// ParentContainer is set only by ShowControl, so without it nothing is restored, but
			// UserControlClosed is still raised.
			if (ParentContainer != null)
			{
				ParentContainer.Children.Clear();
				ParentContainer.Children.Add(ContainerToGoBack);
			}
			if (UserControlClosed != null)
			{
				UserControlClosed(this);
			}
		}
		
		#endregion
		
		#region OK und Zurück - Buttonhandling
		
		public static RoutedCommand OK_Zurück = new RoutedCommand();
		
		void cbOK_Zurück_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
		{
			// The settings are saved before the control leaves the visual tree.
			SaveSettings();
			HideControl();
		}
		
		void SaveSettings()
		{
			if (VS == ViewingSource.Switchingchannels)
			{
				// IsChecked.Value throws if the checkbox is in the indeterminate (null) state.
				Properties.Settings.Default.CheckBoxState_ShowOnlyRegulatedChannels = cbShowOnlyActiveAlarmsOrRegulatedChannels.IsChecked.Value;
			}
			else if (VS == ViewingSource.Alarms)
			{
				Properties.Settings.Default.CheckBoxState_ShowOnlyActiveAlarms = cbShowOnlyActiveAlarmsOrRegulatedChannels.IsChecked.Value;
			}
			// Save runs for every viewing source, even when neither checkbox setting was changed.
			Properties.Settings.Default.Save();
        }
		
		void cbOK_Zurück_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
		}
		
		#endregion
		
		#region ManuellEinschalten
		
		public static RoutedCommand ManuellSchaltenEinAus = new RoutedCommand();
		
		void cbManuellSchaltenEinAus_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
		{
			if (ZDG.ManualSwitchingEnabled)
			{
				// Turning switching off needs no password and resets the device's password-check
				// time to now; the cast throws if GR is not a Gerät_PNET.
				ZDG.ManualSwitchingEnabled = false;
				((Gerät_PNET)GR).TimeUntilNewPasswordCheck = DateTime.Now;
				
				bManuellSchaltenEinAus.Content = Monitor_ZustandsAnzeige_Res.btnTxtManuellSchaltenEin;
			}
			else
			{
				// If the password check fails, the method returns with switching still off and the
				// button text unchanged.
				if (!PasswordCheck.CheckPasswort(Monitor_ZustandsAnzeige_Res.PasswordTitleManuellesSchaltenErlauben, string.Empty, SWC, GR, false, 70, 75))
					return;
				ZDG.ManualSwitchingEnabled = true;
				bManuellSchaltenEinAus.Content = Monitor_ZustandsAnzeige_Res.btnTxtManuellSchaltenAus;
			}
		}
		
		void cbManuellSchaltenEinAus_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
		}
		#endregion

        public bool UpdateMonitorControl(GARNENO_SETTINGS_BASE Config)
        {
            // Config becomes null if the given settings are not EMMC_SETTINGS; the result comes
            // from ZDG.
            this.Config = Config as EMMC_SETTINGS;
            return ZDG.UpdateMonitorControl(Config);
        }

        private void cbShowOnlyActiveAlarmsOrRegulatedChannels_Checked(object sender, RoutedEventArgs e)
        {
            // The new state takes effect in ZDG at once but is written to settings only through
            // SaveSettings.
            ZDG.ShowOnlyActiveAlarmsOrRegulatedChannels = cbShowOnlyActiveAlarmsOrRegulatedChannels.IsChecked.Value;
		}
	}
}
