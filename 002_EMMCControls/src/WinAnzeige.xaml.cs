/*
 * Shows a user control in its own window that follows a parent control: the window hides when the
 * parent unloads and shows again when it reloads. It closes itself when it unloads or when
 * DummyContainer's visibility changes. On closing, it removes its parent handlers, raises
 * WinClosing with the control found in GR_Main, clears that reference and closes.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace EMMC_Controls
{
    /// <summary>
    /// Interaktionslogik für WinAnzeige.xaml
    /// </summary>
    public partial class WinAnzeige : Window
    {
        protected TraceSwitch TS = new TraceSwitch("DS", "Debugschalter DS");
        /// <summary>
        /// Control whose Loaded and Unloaded events show and hide this window; while null,
        /// DoClosing never closes the window.
        /// </summary>
        private UserControl ParentControl = null;

        /// <summary>
        /// Das aktuell im <see cref="WinAnzeige"/> angezeigte <see cref="UserControl"/> 
        /// </summary>
        private UserControl UC = null;

        #region Konstruktor


        /// <summary>
        /// Raised by DoClosing just before the window closes, passing this window and the control
        /// taken from GR_Main, which may be null.
        /// </summary>
        public event WinClosingEventHandler WinClosing;
        public delegate void WinClosingEventHandler(WinAnzeige WA, UserControl UC);

        public WinAnzeige()
        {
            InitializeComponent();
        }

        public WinAnzeige(UserControl ParentControl, string Title, double Width, double Height)
            : this()
        {
            this.ParentControl = ParentControl;
            this.Title = Title;

            // Double.CompareTo counts NaN as equal to NaN, so this branch needs both sizes NaN;
            // for example (NaN, 300) gives SizeToContent.Width and (400, 300) gives Manual.
            if (Width.CompareTo(double.NaN) == 0 && Height.CompareTo(double.NaN) == 0)
            {
                this.SizeToContent = SizeToContent.WidthAndHeight;
            }
            else if (double.IsNaN(Width))
            {
                this.SizeToContent = SizeToContent.Width;
            }
            else if (double.IsNaN(Height))
            {
                this.SizeToContent = SizeToContent.Height;
            }
            else
            {
                this.SizeToContent = SizeToContent.Manual;
            }

            // NaN is assigned too, which WPF treats as automatic size on that axis.
            this.Width = Width;
            this.Height = Height;

            if (ParentControl != null)
            {
                // These handlers are removed again in DoClosing so the closed window no longer
                // reacts to the parent.
                ParentControl.Loaded += new RoutedEventHandler(ParentControl_Loaded);
                ParentControl.Unloaded += new RoutedEventHandler(ParentControl_Unloaded);
            }
            Unloaded += new RoutedEventHandler(WinAnzeige_Unloaded);
        }

        #endregion

        #region Private Functions

        private void WinAnzeige_Unloaded(object sender, RoutedEventArgs e)
        {
            DoClosing();
        }

        private void ParentControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Hidden rather than closed, so ParentControl_Loaded can show the same window again.
            this.Visibility = Visibility.Hidden;
        }

        private void ParentControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Visibility = Visibility.Visible;
            }
            catch (System.Exception)
            { }
        }

        private void DummyContainer_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            DoClosing();
        }

        /// <summary>
        /// Set while DoClosing hides DummyContainer itself, so a visibility callback raised by that
        /// assignment returns at once instead of re-entering.
        /// </summary>
        private bool NoDummyContainer_IsVisibleChangedEvent = false;
        private void DoClosing()
        {
            if (NoDummyContainer_IsVisibleChangedEvent)
            {
                return;
            }

            // Once DummyContainer is hidden, this check fails, so a later trigger from either
            // unloading or visibility change does nothing more.
            if (ParentControl != null && DummyContainer.Visibility == Visibility.Visible)
            {
                NoDummyContainer_IsVisibleChangedEvent = true;
                DummyContainer.Visibility = Visibility.Hidden;
                NoDummyContainer_IsVisibleChangedEvent = false;

                ParentControl.Loaded -= new RoutedEventHandler(ParentControl_Loaded);
                ParentControl.Unloaded -= new RoutedEventHandler(ParentControl_Unloaded);

                if (WinClosing != null)
                {
                    WinClosing(this, UC);
                }
                UC = null;
                this.Close();
            }
        }

        #endregion

        /// <summary>
        /// Wird aufgerufen wenn das Grid geladen wird, welches das gespeicherte UserControl enthält.
        /// </summary>
        private void GR_Main_Loaded(object sender, RoutedEventArgs e)
        {
            // Only the first child of GR_Main is checked; if it is not a UserControl, UC keeps its
            // previous value.
            if (GR_Main.Children[0] is UserControl)
            {
                UC = GR_Main.Children[0] as UserControl;
            }
        }
    }
}
