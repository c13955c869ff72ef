/*
 * Shows a modal window that lets the user pick one item from a list in a combo box and returns
 * that item. ShowModal fills the combo box, blocks until the window closes and then reads the
 * selection, while the OK command closes the window with a true result only while an item is
 * selected.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace EMMC_Controls
{
    /// <summary>
    /// Interaktionslogik für ListAuswahl.xaml
    /// </summary>
    public partial class ListAuswahl : Window
    {
        public static RoutedCommand OK = new RoutedCommand();

        public ListAuswahl()
        {
            InitializeComponent();
        }

        public ListAuswahl(string Header, string LabelText, string ToolTip)
                : this()
        {
            this.Title = Header;
            this.tbLabel.Text = LabelText;
            // Making the main window the owner keeps this dialog in front of it.
            this.Owner = Application.Current.MainWindow;
        }

        public ListAuswahl(string Header, string LabelText, string ToolTip, string ButtonText)
                : this(Header, LabelText, ToolTip)
        {
            this.tbOK.Text = ButtonText;
        }

        public bool ShowModal(IList AuswahlListe, object DefaultAuswahl, out object Auswahl)
        {
            this.cbAuswahl.ItemsSource = AuswahlListe;
            this.cbAuswahl.SelectedItem = DefaultAuswahl;
            this.cbAuswahl.ToolTip = this.ToolTip;

            // Closing without OK gives false, but the selection is still passed out, so callers
            // must check the return value.
            bool bRes = this.ShowDialog().GetValueOrDefault();
            Auswahl = this.cbAuswahl.SelectedItem;

            return bRes;
        }

        private void cbOK_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void cbOK_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected, for example when DefaultAuswahl is not
            // in the list, so OK stays disabled until the user picks an item.
            e.CanExecute = (this.cbAuswahl.SelectedIndex >= 0);
        }
    }
}
