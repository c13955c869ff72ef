/*
 * Shows a WPF panel for editing a device's e-mail, SMS and DNS settings. ShowControl swaps it into
 * a host panel and copies the three settings objects from Config into private working copies.
 * SetBinding then binds the controls to those copies. Edit handlers set ParameterGeändert, and the
 * OK command is enabled only when something changed and FindControlsWithError finds no invalid
 * field. OK writes the copies back into Config; cancel drops them, asking first if anything
 * changed. Both restore the host's previous content.
 */
using GARNENO_Interfaces;
using TalriTra;
using TELTATEC_WPF_Tools;
using GARNENO_Settings;
using GARNENO_Passwort;
using SWCOM;
using SWTOOLS;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace EMPQ_Control
{
    /// <summary>
    /// Interaktionslogik für ConfigEmailSms.xaml
    /// </summary>
    /// 
    public partial class ConfigEmailSms : UserControl, IPartialConfigControl
    {
        /// <summary>
        /// Key for CodeDecode, which turns the mail password into the hex string stored in
        /// EMAIL_Settings.Password and back again.
        /// </summary>
        private const string key = "PLACEHOLDER_PASSWORD_KEY";

        /// <summary>
        /// Working copies made by GetCopiesOfParams. The controls bind to these, so Config stays
        /// unchanged until OK is executed.
        /// </summary>
        private EMAIL_SETTINGS EMAIL_Settings;
        private TCP_SETTINGS TCP_Settings;
        private SMS_SETTINGS SMS_Settings;
        /// <summary>
        /// Service list for cbService, loaded in the Gerät_PNET constructor. The parameterless
        /// constructor leaves it and GR null, and ShowControl reads GR.Version.
        /// </summary>
        private List<SMSEntry> SMSServices;

        /// <summary>
        /// Routed commands for the OK and cancel buttons, handled by the cbOK_Zurück and
        /// cbAbbruch_Zurück methods below.
        /// </summary>
        public static RoutedCommand OK_Zurück = new RoutedCommand();
        public static RoutedCommand Abbruch_Zurück = new RoutedCommand();

        public Panel ParentContainer { get; set; }

        public Panel ContainerToGoBack { get; set; }

        public Gerät GR { get; set; }

        public EMPQ_SETTINGS Config { get; set; }

        /// <summary>
        /// Set by every edit handler, cleared at the end of ShowControl, and required by the OK
        /// command's CanExecute.
        /// </summary>
        public bool ParameterGeändert { get; set; }

        public bool IsConfigControl { get; set; }

        public bool IsConfigControlActive { get; set; }

        public event UserControlClosedEventHandler UserControlClosed;

        public ConfigEmailSms()
        {
            InitializeComponent();
        }

        public ConfigEmailSms(Gerät_PNET GR) : this()
        {
            this.GR = GR;
            SMSServices = EMPQ_Tools.ReadSMSServices(Thread.CurrentThread.CurrentUICulture);
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            ParameterGeändert = true;
        }

        private void SetBinding()
        {
            // These bindings target the working copies, so GetCopiesOfParams must run before this
            // method.
            FWTools.BindTextBox(tbSMTP, EMAIL_Settings, "Smtp", null, null);
            FWTools.BindCheckBox(chbAuthenticationRequired, EMAIL_Settings, "AuthenticationRequired");
            FWTools.BindCheckBox(chbUseSTARTTLS, EMAIL_Settings, "UseSTARTTLS");
            FWTools.BindTextBox(tbPOP3, EMAIL_Settings, "Pop3", null, null);
            FWTools.BindTextBox(tbUserName, EMAIL_Settings, "Username", null, null);
            FWTools.BindTextBox(tbSenderAddress, EMAIL_Settings, "SenderAddress", null, null);
            FWTools.BindTextBox(tbDNS1, TCP_Settings, "DNS1", null, null);
            FWTools.BindTextBox(tbDNS2, TCP_Settings, "DNS2", null, null);

            cbService.ItemsSource = SMSServices;
            // cbService and tbServiceNo both bind to SMS_Settings.ServiceNo;
            // tbServiceNo_TextChanged keeps the combo box in step with typed numbers.
            FWTools.BindComboBox(cbService, SMS_Settings, "ServiceNo", "ServiceNo", null, null);
            FWTools.BindTextBox(tbServiceNo, SMS_Settings, "ServiceNo", null, null);
            cbProtocol.ItemsSource = Enum.GetValues(typeof(SMSProtocol));
            FWTools.BindComboBox(cbProtocol, SMS_Settings, "Protocol", (ValidationRule)null);
            FWTools.BindTextBox(tbOutsideLineNo, SMS_Settings, "OutsideLineNo", null, null);
            FWTools.BindUpDown(udRetries, SMS_Settings, "Retries", null, null);

            CodeDecode codeDecode = new CodeDecode(key);
            // The password is not bound. It is decoded here for display and re-encoded in
            // tbPassword_PasswordChanged.
            tbPassword.Password = codeDecode.DecodeFromHexStr(EMAIL_Settings.Password);

            // Runs once now so that invalid loaded values show in error style before the user
            // edits anything.
            FindControlsWithError();
        }

        private void GetCopiesOfParams()
        {
            EMAIL_Settings = new EMAIL_SETTINGS();
            CopyableObject.CopyObject<EMAIL_SETTINGS>(Config.EMAIL_Settings, ref EMAIL_Settings);
            SMS_Settings = new SMS_SETTINGS();
            CopyableObject.CopyObject<SMS_SETTINGS>(Config.SMS_Settings, ref SMS_Settings);
            TCP_Settings = new TCP_SETTINGS();
            CopyableObject.CopyObject<TCP_SETTINGS>(Config.TCP_Settings, ref TCP_Settings);
        }

        private void AcceptChangedParams()
        {
            // Copies the edited values back into Config. MarkChanged then flags the configuration
            // as modified.
            CopyableObject.CopyObject<EMAIL_SETTINGS>(EMAIL_Settings, ref Config.EMAIL_Settings);
            CopyableObject.CopyObject<SMS_SETTINGS>(SMS_Settings, ref Config.SMS_Settings);
            CopyableObject.CopyObject<TCP_SETTINGS>(TCP_Settings, ref Config.TCP_Settings);
            Config.MarkChanged();
        }

        /// <summary>
        /// Colours each invalid control pink with its error text and clears the style on valid
        /// ones. It returns the invalid controls, so an empty list means the form is valid. It also
        /// shows or hides the DNS section, and it runs again on every CanExecute query.
        /// </summary>
        private List<Control> FindControlsWithError()
        {
            List<Control> fehlerControls = new List<Control>();
            bool fehler = false;

            // The SMTP entry fails only if it is neither a valid server name nor a valid IP
            // address.
            fehler = ServernameValidationRule.Check(tbSMTP.Text, ConfigEmailSms_Res.ErrTxtSMTP) != ValidationResult.ValidResult
                  && IPAddrValidationRule.Check(tbSMTP.Text, ConfigEmailSms_Res.ErrTxtPOP3) != ValidationResult.ValidResult;
            FWTools.ShowControlInErrorStyle(tbSMTP, fehler, Colors.Pink, ConfigEmailSms_Res.ErrTxtSMTP, Colors.White, null);
            if (fehler) fehlerControls.Add(tbSMTP);

            // User name and password are required only while the authentication checkbox is
            // ticked.
            fehler = chbAuthenticationRequired.IsChecked == true
                  && TextValidationRule.Check(tbUserName.Text, ConfigEmailSms_Res.ErrTxtUsername) != ValidationResult.ValidResult;
            FWTools.ShowControlInErrorStyle(tbUserName, fehler, Colors.Pink, ConfigEmailSms_Res.ErrTxtUsername, Colors.White, null);
            if (fehler) fehlerControls.Add(tbUserName);

            fehler = chbAuthenticationRequired.IsChecked == true
                  && TextValidationRule.Check(tbPassword.Password, ConfigEmailSms_Res.ErrTxtPassword) != ValidationResult.ValidResult;
            FWTools.ShowControlInErrorStyle(tbPassword, fehler, Colors.Pink, ConfigEmailSms_Res.ErrTxtPassword, Colors.White, null);
            if (fehler) fehlerControls.Add(tbPassword);

            fehler = EmailAddrValidationRule.Check(tbSenderAddress.Text, ConfigEmailSms_Res.ErrTxtSenderAddress) != ValidationResult.ValidResult;
            FWTools.ShowControlInErrorStyle(tbSenderAddress, fehler, Colors.Pink, ConfigEmailSms_Res.ErrTxtSenderAddress, Colors.White, null);
            if (fehler) fehlerControls.Add(tbSenderAddress);

            // A non-empty SMTP entry that is not an IP address must be resolved by name, so the
            // DNS fields are shown and checked.
            if (tbSMTP.Text != string.Empty && IPAddrValidationRule.Check(tbSMTP.Text, string.Empty) != ValidationResult.ValidResult)
            {
                // SMTP ist ein Servername -> DNS-Server sind nötig
                tblDNS.Visibility = Visibility.Visible;
                grDNS1.Visibility = Visibility.Visible;
                grDNS2.Visibility = Visibility.Visible;

                if (tbDNS2.Text.Trim() == string.Empty || tbDNS1.Text.Trim() != string.Empty)
                {
                    fehler = IPAddrValidationRule.Check(tbDNS1.Text, ConfigEmailSms_Res.ErrTxtKeinDNS) != ValidationResult.ValidResult;
                    FWTools.ShowControlInErrorStyle(tbDNS1, fehler, Colors.Pink, ConfigEmailSms_Res.ErrTxtKeinDNS, Colors.White, null);
                    if (fehler) fehlerControls.Add(tbDNS1);
                }
                else
                {
                    FWTools.ShowControlInErrorStyle(tbDNS1, false, Colors.Pink, ConfigEmailSms_Res.ErrTxtKeinDNS, Colors.White, null);
                }

                if (tbDNS1.Text.Trim() == string.Empty || tbDNS2.Text.Trim() != string.Empty)
                {
                    fehler = IPAddrValidationRule.Check(tbDNS2.Text, ConfigEmailSms_Res.ErrTxtKeinDNS) != ValidationResult.ValidResult;
                    FWTools.ShowControlInErrorStyle(tbDNS2, fehler, Colors.Pink, ConfigEmailSms_Res.ErrTxtKeinDNS, Colors.White, null);
                    if (fehler) fehlerControls.Add(tbDNS2);
                }
                else
                {
                    FWTools.ShowControlInErrorStyle(tbDNS2, false, Colors.Pink, ConfigEmailSms_Res.ErrTxtKeinDNS, Colors.White, null);
                }
            }
            else
            {
                // When the DNS fields are hidden, their error style is cleared so no hidden field
                // stays marked.
                tblDNS.Visibility = Visibility.Collapsed;
                grDNS1.Visibility = Visibility.Collapsed;
                grDNS2.Visibility = Visibility.Collapsed;
                FWTools.ShowControlInErrorStyle(tbDNS1, false, Colors.Pink, ConfigEmailSms_Res.ErrTxtKeinDNS, Colors.White, null);
                FWTools.ShowControlInErrorStyle(tbDNS2, false, Colors.Pink, ConfigEmailSms_Res.ErrTxtKeinDNS, Colors.White, null);
            }

            fehler = TextValidationRule.Check(tbServiceNo.Text, ConfigEmailSms_Res.ErrTxtSMSServiceNo) != ValidationResult.ValidResult;
            FWTools.ShowControlInErrorStyle(tbServiceNo, fehler, Colors.Pink, ConfigEmailSms_Res.ErrTxtSMSServiceNo, Colors.White, null);
            if (fehler) fehlerControls.Add(tbServiceNo);

            // Reads the working copy, so a protocol set by cbService_SelectionChanged counts at
            // once.
            fehler = SMS_Settings.Protocol == SMSProtocol.UNDEFINED;
            FWTools.ShowControlInErrorStyle(cbProtocol, fehler, Colors.Pink, ConfigEmailSms_Res.ErrTxtKeinProtokoll, Colors.White, null);
            if (fehler) fehlerControls.Add(cbProtocol);

            return fehlerControls;
        }

        public UserControl ShowControl(Panel ParentContainer, bool IsConfigControl, GARNENO_SETTINGS_BASE Config_Base)
        {
            this.ParentContainer = ParentContainer;
            // ContainerToGoBack holds the host's first child, which HideControl puts back. The
            // host must have at least one child, and it must be a Panel.
            this.IsConfigControl = true;
            Config = Config_Base as EMPQ_SETTINGS;
            ContainerToGoBack = (Panel)ParentContainer.Children[0];
            if (IsConfigControl) IsConfigControlActive = true;
            ParentContainer.Children.Clear();
            ParentContainer.Children.Add(this);
            this.VerticalAlignment = VerticalAlignment.Stretch;
            this.HorizontalAlignment = HorizontalAlignment.Stretch;

            // The copies must exist before SetBinding binds to them.
            GetCopiesOfParams();
            SetBinding();

            // STARTTLS is offered only from device version 172: version 171 hides it and 172 shows
            // it.
            gridUseSTARTTLS.Visibility = GR.Version >= 172 ? Visibility.Visible : Visibility.Collapsed;
            // Reset after binding, because filling the controls, including the password, can raise
            // the change handlers.
            ParameterGeändert = false;
            return this;
        }

        public void HideControl()
        {
            ParentContainer.Children.Clear();
            ParentContainer.Children.Add(ContainerToGoBack);
            IsConfigControlActive = false;
            // Lets the owner react once the previous content is back in the host panel.
            if (UserControlClosed != null) UserControlClosed(this);
        }

        private void cbOK_Zurück_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            AcceptChangedParams();
            HideControl();
        }

        private void cbOK_Zurück_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Before initialization, this leaves CanExecute at its default false instead of
            // validating controls that are not ready.
            if (!this.IsInitialized) return;
            e.CanExecute = ParameterGeändert && FindControlsWithError().Count == 0;
        }

        private void cbAbbruch_Zurück_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Closes at once if nothing changed. Otherwise it closes only on OK in the warning
            // box, whose default button is Cancel. Closing without AcceptChangedParams discards
            // the working copies.
            if (!ParameterGeändert
                || MessageBox.Show(ConfigEmailSms_Res.MsgAbbruchConfirmation, ConfigEmailSms_Res.MsgHeaderWarnung,
                                   MessageBoxButton.OKCancel, MessageBoxImage.Exclamation, MessageBoxResult.Cancel) == MessageBoxResult.OK)
            {
                HideControl();
            }
        }

        private void cbAbbruch_Zurück_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void Checkbox_Click(object sender, RoutedEventArgs e)
        {
            ParameterGeändert = true;
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ParameterGeändert = true;
        }

        private void UpDown_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ParameterGeändert = true;
        }

        private void cbService_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A selection can be cleared without adding an item, and then there is no entry to
            // read.
            if (e.AddedItems.Count == 0) return;
            SMSEntry entry = e.AddedItems[0] as SMSEntry;
            // Picking a service also sets its protocol. UpdateTarget then re-reads the source so
            // cbProtocol shows the protocol just written.
            SMS_Settings.Protocol = entry.SMSProtokol;
            BindingExpression bindingExpression = cbProtocol.GetBindingExpression(Selector.SelectedItemProperty);
            if (bindingExpression != null) bindingExpression.UpdateTarget();
        }

        private void tbServiceNo_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Re-reads ServiceNo into cbService's SelectedValue, so the list follows a number
            // typed by hand.
            cbService.GetBindingExpression(Selector.SelectedValueProperty).UpdateTarget();
        }

        private void IPaddr_TextBox_TextChanged(object sender, TextCompositionEventArgs e)
        {
            // Restricts typed input to digits and dots. Marking other text as handled stops WPF
            // from inserting it.
            string erlaubteZeichen = "0123456789.";
            if (erlaubteZeichen.IndexOf(e.Text) < 0) e.Handled = true;
        }

        private void tbServiceNo_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // The service number accepts digits and commas only.
            string erlaubteZeichen = "0123456789,";
            if (erlaubteZeichen.IndexOf(e.Text) < 0) e.Handled = true;
        }

        private void tbOutsideLineNo_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // The outside line number uses the same digit-and-comma filter.
            string erlaubteZeichen = "0123456789,";
            if (erlaubteZeichen.IndexOf(e.Text) < 0) e.Handled = true;
        }

        private void TBServer_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
        }

        private void tbServer_TextChanged(object sender, TextChangedEventArgs e)
        {
            ParameterGeändert = true;
        }

        private void cbProtocol_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ParameterGeändert = true;
        }

        private void tbPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            CodeDecode codeDecode = new CodeDecode(key);
            // Each change re-encodes the whole password into the working copy, so the copy always
            // holds the current entry in hex form.
            EMAIL_Settings.Password = codeDecode.CodeToHexStr(tbPassword.Password);
            ParameterGeändert = true;
        }
    }
}
