/*
 * WPF control that shows the trend of the running interval and replaces the view of its parent
 * panel while it is open. The three-argument constructor fills the XAML resource TD with the
 * device, connection, diagram and two curves and creates a one-second timer. ShowControl puts the
 * control into the panel and starts the timer; each tick reads new data through TD while the
 * control is visible. HideControl stops the timer, removes the trend requests, puts the previous
 * view back and raises UserControlClosed. The parameterless constructor creates no timer, so
 * ShowControl and HideControl need the three-argument constructor first.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Diagramm;
using EMMC_Controls.Monitor_Historie;
using GARNENO_Interfaces;
using GARNENO_Settings;
using SWCOM;

namespace EMMC_Controls.Monitor_TrendAnzeige
{
    /// <summary>
    /// Trend of the running interval: the accumulated power (C_Kum) and the target power (C_Soll)
    /// that TrendAnzeigeData keeps in the diagram, and its values beside it, read every second.
    /// </summary>
    public partial class Monitor_TrendAnzeige : UserControl, IMonitorControl_WithConfig
    {
        public static RoutedCommand OK_Zurück = new RoutedCommand();

        DispatcherTimer ReadTimer;
        TrendAnzeigeData TD;

        public Monitor_TrendAnzeige()
        {
            InitializeComponent();
        }

        public Monitor_TrendAnzeige(EMMC_SETTINGS Config, Gerät_PNET GR, SWCOM_Base SWC)
            : this()
        {
            this.Config = Config;
            this.GR = GR;
            this.SWC = SWC;
            // TD is the instance declared in the XAML resources, so the bindings and this code share it.
            TD = (TrendAnzeigeData)FindResource("TD");
            TD.Config = Config;
            TD.GR = GR;
            TD.SWC = SWC;
            TD.Diag = Diag;
            // Both curves use the diagram's current Y axis with a line width of 2.0: lime for the
            // accumulated power, red for the target power.
            TD.C_Kum = new Curve(Diag, Diag.AktYAxis, 2.0, Colors.Lime, CurveStyle.Line, Monitor_Historie_Res.Pkum_Intervall);
            TD.C_Soll = new Curve(Diag, Diag.AktYAxis, 2.0, Colors.Red, CurveStyle.Line, Monitor_Historie_Res.Psoll);
            Diag.AddCurve(TD.C_Kum);
            Diag.AddCurve(TD.C_Soll);
            ReadTimer = new DispatcherTimer();
            // The timer only ticks once ShowControl starts it.
            ReadTimer.Interval = new TimeSpan(0, 0, 1);
            ReadTimer.Tick += new EventHandler(ReadTimer_Tick);
        }

        private void ReadTimer_Tick(object sender, EventArgs e)
        {
            // A hidden control keeps its timer running, but its ticks read nothing.
            if (!IsVisible)
                return;
            // The Updated result is not used here.
            bool Updated;
            TD.UpdateData(out Updated);
        }

        private void cbOK_Zurück_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            HideControl();
        }

        private void cbOK_Zurück_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The back command is always enabled.
            e.CanExecute = true;
        }

        #region [INTERFACE: IMonitorControl / IMonitorControl_WithConfig]
        public event UserControlClosedEventHandler UserControlClosed;

        public EMMC_SETTINGS Config { get; set; }
        public Panel ParentContainer { get; set; }
        public Panel ContainerToGoBack { get; set; }
        public Gerät GR { get; set; }
        public SWCOM_Base SWC { get; set; }

        public UserControl ShowControl(Panel ParentContainer, GARNENO_SETTINGS_BASE Config_Base)
        {
            this.ParentContainer = ParentContainer;
            // Only the panel's first child is kept as the view to return to; an empty panel
            // throws, and a first child that is not a Panel fails the cast.
            ContainerToGoBack = (Panel)ParentContainer.Children[0];
            // With 'as', settings of another type leave Config null, and TD keeps the settings
            // from the constructor.
            Config = Config_Base as EMMC_SETTINGS;
            // After clearing, this control is the panel's only child.
            ParentContainer.Children.Clear();
            ParentContainer.Children.Add(this);
            VerticalAlignment = VerticalAlignment.Stretch;
            HorizontalAlignment = HorizontalAlignment.Stretch;
            ReadTimer.Start();
            return this;
        }

        public void HideControl()
        {
            // Stopping first means no tick reads after the requests are removed.
            ReadTimer.Stop();
            // The requests exist from the first read on.
            if (TD.SA_Basic != null)
                TD.Remove_TrendAufträge();
            ParentContainer.Children.Clear();
            ParentContainer.Children.Add(ContainerToGoBack);
            // The event fires last, once the previous view is back in the panel.
            if (UserControlClosed != null)
                UserControlClosed(this);
        }
        #endregion
    }
}
