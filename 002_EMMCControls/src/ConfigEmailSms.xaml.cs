/*
 * Provides a WPF editor for a device's e-mail, DNS and SMS settings, which it swaps into a host
 * panel and later swaps back out. ShowControl copies the three settings groups from Config into
 * private working copies and binds the controls to those copies, so edits never touch Config
 * directly. The OK command copies the working objects back into Config and marks it changed, while
 * the cancel command only restores the previous panel, discarding the copies.
 * FindControlsWithError validates and colours the fields, and it runs again on every CanExecute
 * query of the OK command, so the error display follows each edit. Every control's change handler
 * sets ParameterGeändert, which gates OK and the cancel confirmation.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using SWCOM;
using GARNENO_Interfaces;
using GARNENO_Settings;
using SWTOOLS;
using TELTATEC_WPF_Tools;
using System.Windows.Controls.Primitives;
using TalriTra;

namespace EMMC_Controls
{
    /// <summary>
    /// Interaction logic for ConfigEmailSms.xaml
    /// </summary>
    public partial class ConfigEmailSms : UserControl, IPartialConfigControl
    {
        /// <summary>
        /// Shared by SetBinding, which decodes the stored password for display, and
        /// tbPassword_PasswordChanged, which encodes it back; both sides must use the same key or
        /// the stored hex string will not round-trip.
        /// </summary>
        private const string key = "<encryption-key>";

        /// <summary>
        /// Devices whose GR.Version is at least this value get the Port, TLS and STARTTLS rows
        /// shown and the port validated; older devices or a null GR get them collapsed.
        /// </summary>
        private const UInt16 MinVersionWithExtendedEmailSettings = 333;

        #region Parameter

        /// <summary>
        /// Working copies filled by GetCopiesOfParams and bound to the controls; they reach Config
        /// only through AcceptChangedParams.
        /// </summary>
        EMAIL_SETTINGS EMAIL_Settings;
        TCP_SETTINGS TCP_Settings;
        SMS_SETTINGS SMS_Settings;
        /// <summary>
        /// Service list for cbService, loaded only by the Gerät_PNET constructor; with the
        /// parameterless constructor it stays null and GR stays null too.
        /// </summary>
        List<SMSEntry> SMSServices;

        #endregion

        #region Constructor

        public ConfigEmailSms()
        {
            InitializeComponent();
        }

        
        public ConfigEmailSms(Gerät_PNET GR)
            : this()
        {
            this.GR = GR;
            // The list is read for the current UI culture, so it follows the language active when
            // the control is created.
            SMSServices = EMMC_Tools.ReadSMSServices(System.Threading.Thread.CurrentThread.CurrentUICulture);          
        }

        #endregion

        #region Overrides

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.ParameterGeändert = true;
        }

        #endregion

       
        #region Methods

        
        /// <summary>
        /// Must run after GetCopiesOfParams, because every binding targets the working copies
        /// rather than Config.
        /// </summary>
        private void SetBinding()
        {
            FWTools.BindTextBox(this.tbSMTP, EMAIL_Settings, "Smtp");
            FWTools.BindTextBox(this.tbPort, EMAIL_Settings, "Port");
            FWTools.BindCheckBox(this.chbAuthenticationRequired, EMAIL_Settings, "AuthenticationRequired");
            FWTools.BindCheckBox(this.chbUseTLS, EMAIL_Settings, "UseTLS");
            FWTools.BindCheckBox(this.chbUseSTARTTLS, EMAIL_Settings, "UseSTARTTLS");
            FWTools.BindTextBox(this.tbPOP3, EMAIL_Settings, "Pop3");
            FWTools.BindTextBox(this.tbUserName, EMAIL_Settings, "Username");
            FWTools.BindTextBox(this.tbSenderAddress, EMAIL_Settings, "SenderAddress");

            FWTools.BindTextBox(tbDNS1, TCP_Settings, "DNS1");
            FWTools.BindTextBox(tbDNS2, TCP_Settings, "DNS2");

            this.cbService.ItemsSource = this.SMSServices;
            // Both cbService and tbServiceNo bind to ServiceNo, so picking a service fills the
            // number and typing a number can select a service (see tbServiceNo_TextChanged).
            FWTools.BindComboBox(this.cbService, SMS_Settings, "ServiceNo", "ServiceNo");
            FWTools.BindTextBox(this.tbServiceNo, SMS_Settings, "ServiceNo");
            this.cbProtocol.ItemsSource = Enum.GetValues(typeof(SMSProtocol)) as SMSProtocol[];
            FWTools.BindComboBox(this.cbProtocol, SMS_Settings, "Protocol");
            FWTools.BindTextBox(this.tbOutsideLineNo, SMS_Settings, "OutsideLineNo");
            FWTools.BindUpDown(udRetries, SMS_Settings, "Retries");

            CodeDecode cd = new CodeDecode(key);
            // Assigning Password raises PasswordChanged, which re-encodes it into EMAIL_Settings
            // and sets ParameterGeändert; ShowControl clears that flag afterwards.
            tbPassword.Password = cd.DecodeFromHexStr(this.EMAIL_Settings.Password);

            // Runs once so fields that are already invalid are coloured as soon as the control
            // appears.
            this.FindControlsWithError();
        }


        /// <summary>
        /// Fresh objects are created on each call, so earlier edits that were cancelled are not
        /// carried over.
        /// </summary>
        private void GetCopiesOfParams()
        {
            this.EMAIL_Settings = new EMAIL_SETTINGS();
            CopyableObject.CopyObject(this.Config.EMAIL_Settings, ref this.EMAIL_Settings);
            this.SMS_Settings = new SMS_SETTINGS();
            CopyableObject.CopyObject(this.Config.SMS_Settings, ref this.SMS_Settings);
            this.TCP_Settings = new TCP_SETTINGS();
            CopyableObject.CopyObject(this.Config.TCP_Settings, ref this.TCP_Settings);
        }


        /// <summary>
        /// MarkChanged is called on each OK, whether or not a field differs from its original
        /// value.
        /// </summary>
        private void AcceptChangedParams()
        {
            CopyableObject.CopyObject(this.EMAIL_Settings, ref this.Config.EMAIL_Settings);
            CopyableObject.CopyObject(this.SMS_Settings, ref this.Config.SMS_Settings);
            CopyableObject.CopyObject(this.TCP_Settings, ref this.Config.TCP_Settings);
            this.Config.MarkChanged();
        }


        /// <summary>
        /// Prüft die Eingabefelder und zeigt  Felder mit Fehlern in gesonderter Farbe an
        /// </summary>
        /// <returns>Eine Liste mit Controls, bei denen 
        /// eine falsche Eingabe vorliegt
        /// </returns>
        private List<System.Windows.Controls.Control> FindControlsWithError()
        {
            // Each check below both repaints its control (pink on error, white otherwise) and
            // appends it to the list, so the list count is the number of invalid fields.
            List<System.Windows.Controls.Control> CtrWithError = new List<System.Windows.Controls.Control>();
            bool err = false;
            bool ReadWritePermited = GR != null && GR.Version >= MinVersionWithExtendedEmailSettings;

            // SMTP is an error only when the text fails both the server-name rule and the
            // IP-address rule; a valid host name or a valid IP address is enough.
            err = ServernameValidationRule.Check(tbSMTP.Text, ConfigEmailSms_Res.ErrTxtSMTP) != ValidationResult.ValidResult &&
                  IPAddrValidationRule.Check(tbSMTP.Text, ConfigEmailSms_Res.ErrTxtPOP3) != ValidationResult.ValidResult;

            FWTools.ShowControlInErrorStyle(
                  tbSMTP
                , err
                , System.Windows.Media.Colors.Pink
                , ConfigEmailSms_Res.ErrTxtSMTP
                , System.Windows.Media.Colors.White);
            if (err) { CtrWithError.Add(tbSMTP); }


            if (ReadWritePermited)
            {
                // A blank port counts as valid; otherwise it must parse as an integer from 1 to
                // 65535, so "0" and "70000" are errors while "25" is accepted.
                bool PortGültig = (tbPort.Text == null || tbPort.Text.Trim().Length == 0);
                if (!PortGültig)
                {
                    int parsed;
                    PortGültig = int.TryParse(tbPort.Text, out parsed) && parsed > 0 && parsed <= 65535;
                }
                err = !PortGültig;
                FWTools.ShowControlInErrorStyle(
                      tbPort
                    , err
                    , System.Windows.Media.Colors.Pink
                    , ConfigEmailSms_Res.ErrTxtPort
                    , System.Windows.Media.Colors.White);
                if (err) { CtrWithError.Add(tbPort); }
            
            }
            else
            {
                // For devices without the extended settings the port field is hidden and is always
                // reset to the normal style, so it never blocks OK.
                FWTools.ShowControlInErrorStyle(
                      tbPort
                    , false
                    , System.Windows.Media.Colors.Pink
                    , ConfigEmailSms_Res.ErrTxtPort
                    , System.Windows.Media.Colors.White);
            }

            // User name and password are only required while the authentication box is checked; an
            // unchecked or indeterminate box counts as false.
            err = (chbAuthenticationRequired.IsChecked.GetValueOrDefault() &&
                    TextValidationRule.Check(this.tbUserName.Text, ConfigEmailSms_Res.ErrTxtUsername) != ValidationResult.ValidResult);

            FWTools.ShowControlInErrorStyle(
                  tbUserName
                , err
                , System.Windows.Media.Colors.Pink
                , ConfigEmailSms_Res.ErrTxtUsername
                , System.Windows.Media.Colors.White);
            if (err) { CtrWithError.Add(tbUserName); }

            err = (chbAuthenticationRequired.IsChecked.GetValueOrDefault() &&
                    TextValidationRule.Check(this.tbPassword.Password, ConfigEmailSms_Res.ErrTxtPassword) != ValidationResult.ValidResult);

            FWTools.ShowControlInErrorStyle(
                  tbPassword
                , err
                , System.Windows.Media.Colors.Pink
                , ConfigEmailSms_Res.ErrTxtPassword
                , System.Windows.Media.Colors.White);
            if (err) { CtrWithError.Add(tbPassword); }

            err = (EmailAddrValidationRule.Check(this.tbSenderAddress.Text, ConfigEmailSms_Res.ErrTxtSenderAddress) != ValidationResult.ValidResult);

            FWTools.ShowControlInErrorStyle(
                  tbSenderAddress
                , err
                , System.Windows.Media.Colors.Pink
                , ConfigEmailSms_Res.ErrTxtSenderAddress
                , System.Windows.Media.Colors.White);
            if (err) { CtrWithError.Add(tbSenderAddress); }

            // DNS fields are shown and checked only when the SMTP entry is non-empty and not an IP
            // address; otherwise they are collapsed and cleared of error styling.
            if (tbSMTP.Text != string.Empty && IPAddrValidationRule.Check(tbSMTP.Text, string.Empty) != ValidationResult.ValidResult)
            {
                tblDNS.Visibility = Visibility.Visible;
                grDNS1.Visibility = Visibility.Visible;
                grDNS2.Visibility = Visibility.Visible;

                // At least one DNS server is needed, and each filled one must be valid. If both are
                // blank, both are marked.
                if (tbDNS2.Text.Trim() == string.Empty || tbDNS1.Text.Trim() != string.Empty)
                {
                    err = (IPAddrValidationRule.Check(tbDNS1.Text, ConfigEmailSms_Res.ErrTxtKeinDNS) != ValidationResult.ValidResult);
                    FWTools.ShowControlInErrorStyle(tbDNS1, err, System.Windows.Media.Colors.Pink, ConfigEmailSms_Res.ErrTxtKeinDNS, System.Windows.Media.Colors.White);
                    if (err) { CtrWithError.Add(tbDNS1); }
                }
                else
                    FWTools.ShowControlInErrorStyle(tbDNS1, false, System.Windows.Media.Colors.Pink, ConfigEmailSms_Res.ErrTxtKeinDNS, System.Windows.Media.Colors.White);

                // Mirror of the DNS1 rule. With DNS1 filled and DNS2 blank, DNS2 is left unmarked,
                // so a single filled server passes.
                if (tbDNS1.Text.Trim() == string.Empty || tbDNS2.Text.Trim() != string.Empty)
                {
                    err = (IPAddrValidationRule.Check(tbDNS2.Text, ConfigEmailSms_Res.ErrTxtKeinDNS) != ValidationResult.ValidResult);
                    FWTools.ShowControlInErrorStyle(tbDNS2, err, System.Windows.Media.Colors.Pink, ConfigEmailSms_Res.ErrTxtKeinDNS, System.Windows.Media.Colors.White);
                    if (err) { CtrWithError.Add(tbDNS2); }
                }
                else
                    FWTools.ShowControlInErrorStyle(tbDNS2, false, System.Windows.Media.Colors.Pink, ConfigEmailSms_Res.ErrTxtKeinDNS, System.Windows.Media.Colors.White);
            }
            else
            {
                tblDNS.Visibility = Visibility.Collapsed;
                grDNS1.Visibility = Visibility.Collapsed;
                grDNS2.Visibility = Visibility.Collapsed;

                FWTools.ShowControlInErrorStyle(tbDNS1, false, System.Windows.Media.Colors.Pink, ConfigEmailSms_Res.ErrTxtKeinDNS, System.Windows.Media.Colors.White);
                FWTools.ShowControlInErrorStyle(tbDNS2, false, System.Windows.Media.Colors.Pink, ConfigEmailSms_Res.ErrTxtKeinDNS, System.Windows.Media.Colors.White);
            }

            return CtrWithError;
        }

        #endregion

        #region IPartialConfigControl

        /// <summary>
        /// Set by ShowControl from its settings argument; AcceptChangedParams writes into it.
        /// </summary>
        public EMMC_SETTINGS Config { get; set; }
        public Panel ParentContainer { get; set; }
        public Panel ContainerToGoBack { get; set; }

        public SWCOM.Gerät GR { get; set; }

        public event UserControlClosedEventHandler UserControlClosed;

        /// <summary>
        /// The Children[0] cast requires the container's first child to be a Panel; it is kept so
        /// that HideControl can put it back. IsConfigControl is set to true whatever the argument,
        /// while IsConfigControlActive follows the argument.
        /// </summary>
        public UserControl ShowControl( Panel ParentContainer,  bool IsConfigControl, GARNENO_SETTINGS_BASE Config_Base)
        {
            this.ParentContainer = ParentContainer;
            this.IsConfigControl = true;
            this.ContainerToGoBack = (Panel)ParentContainer.Children[0];
            if (IsConfigControl) { this.IsConfigControlActive = true; }

            ParentContainer.Children.Clear();
            ParentContainer.Children.Add(this);

            this.VerticalAlignment = VerticalAlignment.Stretch;
            this.HorizontalAlignment = HorizontalAlignment.Stretch;

            // With an 'as' cast, a settings object of any other type leaves Config null.
            this.Config = Config_Base as EMMC_SETTINGS;

            // Bindings from an earlier ShowControl call are removed first, so the controls do not
            // stay attached to the previous working copies.
            RemoveBindings();

            GetCopiesOfParams();
            SetBinding();
            SetVersionSpecificVisibility();

            // Cleared last, because setting bindings and the password fires change handlers that
            // set the flag.
            ParameterGeändert = false;

            return this;
        }


        /// <summary>
        /// Removes every binding that SetBinding creates, including the ItemsSource of both combo
        /// boxes.
        /// </summary>
        private void RemoveBindings()
        {
            FWTools.Remove_TextBoxBinding(tbSMTP);
            FWTools.Remove_TextBoxBinding(tbPort);
            FWTools.Remove_CheckBoxBinding(chbAuthenticationRequired);
            FWTools.Remove_CheckBoxBinding(chbUseTLS);
            FWTools.Remove_CheckBoxBinding(chbUseSTARTTLS);
            FWTools.Remove_TextBoxBinding(tbPOP3);
            FWTools.Remove_TextBoxBinding(tbUserName);
            FWTools.Remove_TextBoxBinding(tbSenderAddress);

            FWTools.Remove_TextBoxBinding(tbDNS1);
            FWTools.Remove_TextBoxBinding(tbDNS2);

            this.cbService.ItemsSource = null;
            FWTools.Remove_ComboxSelectedValueBinding(this.cbService);
            FWTools.Remove_TextBoxBinding(this.tbServiceNo);
            this.cbProtocol.ItemsSource = null;
            FWTools.Remove_ComboxSelectedItemBinding(this.cbProtocol);
            FWTools.Remove_TextBoxBinding(this.tbOutsideLineNo);
            FWTools.Remove_UpDownBinding(this.udRetries);
        }


        /// <summary>
        /// Uses the same version test as the port check in FindControlsWithError; the two must stay
        /// in step.
        /// </summary>
        private void SetVersionSpecificVisibility()
        {
            bool ReadWritePermited = GR != null && GR.Version >= MinVersionWithExtendedEmailSettings;

            Visibility vis = ReadWritePermited ? Visibility.Visible : Visibility.Collapsed;
            grPort.Visibility = vis;
            grUseTLS.Visibility = vis;
            grUseSTARTTLS.Visibility = vis;
        }


        /// <summary>
        /// Replaces this control with the panel saved in ShowControl, then raises UserControlClosed
        /// for listeners.
        /// </summary>
        public void HideControl()
        {
            this.ParentContainer.Children.Clear();
            this.ParentContainer.Children.Add(this.ContainerToGoBack);
            this.IsConfigControlActive = false;

            if (this.UserControlClosed != null)
            {
                this.UserControlClosed(this);
            }
        }


        /// <summary>
        /// True once any edit handler has fired since the last ShowControl; it is required for OK
        /// and it triggers the cancel confirmation.
        /// </summary>
        public bool ParameterGeändert
        {
            get;
            set;
        }

        public bool IsConfigControl
        {
            get;
            set;
        }

        public bool IsConfigControlActive
        {
            get;
            set;
        }

        #endregion

        #region ButtonCommands

        // Start OK/Zurück
        private void cbOK_Zurück_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Copying back must happen before HideControl, so that UserControlClosed listeners see
            // the updated Config.
            this.AcceptChangedParams();
            this.HideControl();
        }

        private void cbOK_Zurück_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // CanExecute can be queried before InitializeComponent has finished, so it leaves
            // CanExecute at its default until then.
            if(!IsInitialized)
                return;

            // Calling the validator here repaints the error styles each time WPF requeries the
            // command, so the colours follow typing.
            e.CanExecute = this.FindControlsWithError().Count == 0
                && this.ParameterGeändert;
        }

        public static RoutedCommand OK_Zurück = new RoutedCommand();

        // Start Abbruch/Zurück
        private void cbAbbruch_Zurück_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // A confirmation is shown only when something changed; its default button is Cancel,
            // and only OK closes the control.
            if (!ParameterGeändert || 
                 MessageBox.Show(ConfigEmailSms_Res.MsgAbbruchConfirmation
                , ConfigEmailSms_Res.MsgHeaderWarnung, MessageBoxButton.OKCancel, MessageBoxImage.Warning, MessageBoxResult.Cancel) == MessageBoxResult.OK)
            {
                this.HideControl();
            }
        }

        private void cbAbbruch_Zurück_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

       
        public static RoutedCommand Abbruch_Zurück = new RoutedCommand();

        #endregion

        #region Ereignishandler
            
        private void Checkbox_Click(object sender, RoutedEventArgs e)
        {
            this.ParameterGeändert = true;
        }

        
        private  void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.ParameterGeändert = true;
        }


        private void UpDown_ValueChanged(DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            this.ParameterGeändert = true;
        }


        private void cbService_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Update Protokoll, wenn Dienstnummer gewählt wurde:
            if (e.AddedItems.Count == 0) { return; }

            // The first added item is taken as the selected service, and its protocol is written
            // into the working SMS settings.
            SMSEntry item = e.AddedItems[0] as SMSEntry;
           
            this.SMS_Settings.Protocol = item.SMSProtokol;

          
            // The protocol combo's target is refreshed explicitly so that it shows the protocol
            // just written.
            BindingExpression be = cbProtocol.GetBindingExpression(ComboBox.SelectedItemProperty);
            if (be != null) { be.UpdateTarget(); }
        }


        private void tbServiceNo_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Update SelectedValueProperty:
            cbService.GetBindingExpression(ComboBox.SelectedValueProperty)?.UpdateTarget();
            // The combo's SelectedValue is refreshed so that a typed number matching a service
            // selects that entry in cbService.
            this.ParameterGeändert = true;
        }

    
        private void IPaddr_TextBox_TextChanged(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            // The filter tests the whole input text with IndexOf, so multi-character input passes
            // only if it is a substring of the allowed characters: "12" passes, "21" is blocked.
            if ("0123456789.".IndexOf(e.Text) < 0)
            {
                e.Handled = true;
            }
        }


        private void tbServiceNo_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            // Digits and commas only; the same rule is used for the outside-line number below.
            if ("0123456789,".IndexOf(e.Text) < 0)
            {
                e.Handled = true;
            }
        }

        private void tbOutsideLineNo_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            if ("0123456789,".IndexOf(e.Text) < 0)
            {
                e.Handled = true;
            }
        }

        private void tbPort_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            // Digits only; the range 1 to 65535 is enforced separately in FindControlsWithError.
            if ("0123456789".IndexOf(e.Text) < 0)
            {
                e.Handled = true;
            }
        }

        private void TBServer_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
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
            // The password is encoded on every change, so EMAIL_Settings.Password always holds the
            // hex-encoded form, never the plain text.
            CodeDecode cd = new CodeDecode(key);

           
            this.EMAIL_Settings.Password = cd.CodeToHexStr(this.tbPassword.Password);
            this.ParameterGeändert = true;
        }

        #endregion Ereignishandler
    }
}
