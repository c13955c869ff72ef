/*
 * A modal dialog for editing SMTP settings: the constructor copies a MailConfiguration into the
 * controls, and BuildConfiguration reads them back into a new one. The OK button and the test-mail
 * button both run ValidateInputs first. The test button passes the built configuration to a
 * caller-supplied delegate and locks the form while it awaits it. The shared _busy flag makes
 * UpdateAuthenticationControls keep the user and password fields disabled during a send, even when
 * authentication is ticked.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.Mail;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace TELTATEC.Mail;

internal class ConfigForm : Form
{
    private readonly Func<MailConfiguration, Task>? _sendTestMailAsync;
    /// <summary>
    /// Certificate options have no control on the form, so they are kept from the incoming
    /// configuration and copied unchanged into every built one.
    /// </summary>
    private readonly bool _validateCertificate;
    private readonly bool _checkCertificateRevocation;
    private bool _busy;

    public ConfigForm(MailConfiguration configuration, string configFile, Func<MailConfiguration, Task>? sendTestMailAsync = null)
    {
        _sendTestMailAsync = sendTestMailAsync;
        _validateCertificate = configuration.ValidateCertificate;
        _checkCertificateRevocation = configuration.CheckCertificateRevocation;

        InitializeComponent();
        Icon = AppIcon.Get();
        Text = AppInfo.WithVersion(Text);
        statusLabel.Text = configFile;
        // The combo box holds localized display texts, not mode names, so both directions
        // translate through Texts. Any unrecognised stored mode falls back to the Auto entry.
        securityModeComboBox.Items.AddRange([Texts.Get("ModeAuto"), Texts.Get("ModeNone"), Texts.Get("ModeStartTls"), Texts.Get("ModeTls")]);
        securityModeComboBox.SelectedItem = configuration.SecurityMode switch
        {
            "None" => Texts.Get("ModeNone"),
            "StartTLS" => Texts.Get("ModeStartTls"),
            "TLS" => Texts.Get("ModeTls"),
            _ => Texts.Get("ModeAuto")
        };
        // These assignments come after SelectedItem on purpose: choosing a mode fires
        // SelectedIndexChanged, which overwrites the port and may tick authentication. Setting the
        // stored values afterwards lets them win, for example a saved StartTLS on port 2525 stays
        // 2525 instead of 587.
        hostTextBox.Text = configuration.Host;
        // The up-down control's Minimum is 1, and assigning a smaller Value throws, so a stored
        // port of 0 is shown as 1.
        portNumericUpDown.Value = Math.Max(1, configuration.Port);
        authRequiredCheckBox.Checked = configuration.AuthenticationRequired;
        userNameTextBox.Text = configuration.Username;
        passwordTextBox.Text = configuration.Password;
        senderTextBox.Text = configuration.SenderAddress;
        recipientsListBox.Items.AddRange(configuration.DistributionList.Cast<object>().ToArray());

        UpdateAuthenticationControls();
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // Returning true marks F1 as handled, so it does not also go through the base key
        // processing.
        if (keyData == Keys.F1)
        {
            HelpService.ShowConfigHelp(this);
            return true;
        }

        return base.ProcessCmdKey(ref msg, keyData);
    }

    private void helpButton_Click(object? sender, EventArgs e)
    {
        HelpService.ShowConfigHelp(this);
    }

    public MailConfiguration BuildConfiguration()
    {
        // Blank entries are dropped, so the built distribution list holds only non-empty texts.
        List<string> recipients = recipientsListBox.Items.Cast<object>().Select(item => item?.ToString() ?? string.Empty).Where(item => item.Length > 0).ToList();
        MailConfiguration configuration = new()
        {
            Host = (hostTextBox.Text ?? string.Empty).Trim(),
            Port = (int)portNumericUpDown.Value,
            AuthenticationRequired = authRequiredCheckBox.Checked,
            Username = (userNameTextBox.Text ?? string.Empty).Trim(),
            Password = passwordTextBox.Text ?? string.Empty,
            SenderAddress = (senderTextBox.Text ?? string.Empty).Trim(),
            ValidateCertificate = _validateCertificate,
            CheckCertificateRevocation = _checkCertificateRevocation,
            SecurityMode = Equals(securityModeComboBox.SelectedItem, Texts.Get("ModeNone"))
                ? "None"
                : Equals(securityModeComboBox.SelectedItem, Texts.Get("ModeStartTls"))
                    ? "StartTLS"
                    : Equals(securityModeComboBox.SelectedItem, Texts.Get("ModeTls"))
                        ? "TLS"
                        : "Auto"
        };
        configuration.DistributionList.AddRange(recipients);
        return configuration;
    }

    private void addButton_Click(object? sender, EventArgs e)
    {
        string value = (recipientTextBox.Text ?? string.Empty).Trim();
        if (value.Length == 0 || recipientsListBox.Items.Contains(value))
        {
            return;
        }

        if (!IsValidMailAddress(value))
        {
            _ = MessageBox.Show(this, Texts.Format("InvalidRecipient", value), Texts.Get("ErrorCaption"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            return;
        }

        _ = recipientsListBox.Items.Add(value);
        // The input box is cleared only after a successful add, so a rejected address stays in
        // place for correction.
        recipientTextBox.Clear();
    }

    private void removeButton_Click(object? sender, EventArgs e)
    {
        if (recipientsListBox.SelectedIndex >= 0)
        {
            recipientsListBox.Items.RemoveAt(recipientsListBox.SelectedIndex);
        }
    }

    private void okButton_Click(object? sender, EventArgs e)
    {
        if (ValidateInputs())
        {
            DialogResult = DialogResult.OK;
        }
    }

    private async void testMailButton_Click(object? sender, EventArgs e)
    {
        if (!ValidateInputs())
        {
            return;
        }

        // Without a delegate there is nothing to call, so only the status text signals the error.
        if (_sendTestMailAsync == null)
        {
            statusLabel.Text = Texts.Get("ErrorCaption");
            return;
        }

        string previousStatus = statusLabel.Text;
        try
        {
            SetBusyState(true);
            statusLabel.Text = Texts.Get("ConfigTestMailSending");
            // Any exception from the delegate, including one raised after the first await, lands
            // in the catch below, because this handler is async void and must not let it escape.
            await _sendTestMailAsync(BuildConfiguration());
            statusLabel.Text = Texts.Get("ConfigTestMailSuccess");
        }
        catch (Exception ex)
        {
            statusLabel.Text = Texts.Get("ConfigTestMailFailed");
            _ = MessageBox.Show(this, ex.Message, Texts.Get("ConfigTestMailErrorCaption"), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        finally
        {
            // Controls are re-enabled whether the send succeeded or failed.
            SetBusyState(false);
            if (statusLabel.Text == previousStatus)
            {
                statusLabel.Text = previousStatus;
            }
        }
    }

    private void authRequiredCheckBox_CheckedChanged(object? sender, EventArgs e)
    {
        UpdateAuthenticationControls();
    }

    private void securityModeComboBox_SelectedIndexChanged(object? sender, EventArgs e)
    {
        string? selected = securityModeComboBox.SelectedItem?.ToString();
        if (selected == Texts.Get("ModeNone"))
        {
            // The Auto entry matches none of these branches, so choosing it leaves the port and
            // authentication unchanged. Choosing None does not untick authentication.
            portNumericUpDown.Value = 25;
        }
        else if (selected == Texts.Get("ModeStartTls"))
        {
            portNumericUpDown.Value = 587;
            authRequiredCheckBox.Checked = true;
        }
        else if (selected == Texts.Get("ModeTls"))
        {
            portNumericUpDown.Value = 465;
            authRequiredCheckBox.Checked = true;
        }
    }

    private bool ValidateInputs()
    {
        // The checks run in this order and stop at the first failure, so only one message box is
        // shown. Recipients are not checked here; they are validated one by one when added.
        if (string.IsNullOrWhiteSpace(hostTextBox.Text))
        {
            _ = MessageBox.Show(this, Texts.Get("MissingHost"), Texts.Get("ErrorCaption"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            return false;
        }

        if (authRequiredCheckBox.Checked && string.IsNullOrWhiteSpace(userNameTextBox.Text))
        {
            _ = MessageBox.Show(this, Texts.Get("MissingUserName"), Texts.Get("ErrorCaption"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            return false;
        }

        if (authRequiredCheckBox.Checked && string.IsNullOrWhiteSpace(passwordTextBox.Text))
        {
            _ = MessageBox.Show(this, Texts.Get("MissingPassword"), Texts.Get("ErrorCaption"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            return false;
        }

        if (!IsValidMailAddress((senderTextBox.Text ?? string.Empty).Trim()))
        {
            _ = MessageBox.Show(this, Texts.Get("InvalidSender"), Texts.Get("ErrorCaption"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            return false;
        }

        return true;
    }

    private static bool IsValidMailAddress(string value)
    {
        try
        {
            // The MailAddress constructor throws on empty or malformed text, which is caught and
            // turned into false; an empty sender therefore fails validation.
            _ = new MailAddress(value);
            return true;
        }
        catch
        {
            return false;
        }
    }

    private void UpdateAuthenticationControls()
    {
        // _busy must already be set by SetBusyState before this runs, or the auth fields would be
        // re-enabled during a send.
        bool enabled = !_busy && authRequiredCheckBox.Checked;
        userNameLabel.Enabled = enabled;
        passwordLabel.Enabled = enabled;
        userNameTextBox.Enabled = enabled;
        passwordTextBox.Enabled = enabled;
    }

    private void SetBusyState(bool busy)
    {
        _busy = busy;
        UseWaitCursor = busy;
        hostTextBox.Enabled = !busy;
        portNumericUpDown.Enabled = !busy;
        securityModeComboBox.Enabled = !busy;
        authRequiredCheckBox.Enabled = !busy;
        senderTextBox.Enabled = !busy;
        recipientTextBox.Enabled = !busy;
        recipientsListBox.Enabled = !busy;
        addButton.Enabled = !busy;
        removeButton.Enabled = !busy;
        okButton.Enabled = !busy;
        cancelButton.Enabled = !busy;
        testMailButton.Enabled = !busy;
        // The two auth text boxes are not in the list above; their state comes from this call,
        // which combines _busy with the checkbox.
        UpdateAuthenticationControls();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// Controls are created in code with fixed pixel bounds, and texts come from the form's
    /// resources. The user and password fields sit inside authPanel. cancelButton's DialogResult
    /// closes the dialog without validation. AcceptButton makes Enter run okButton_Click, which
    /// sets DialogResult only when validation passes.
    /// </summary>
    private void InitializeComponent()
    {
        ComponentResourceManager resources = new(typeof(ConfigForm));
        components = new System.ComponentModel.Container();
        hostTextBox = new SunkenTextBox();
        portNumericUpDown = new NumericUpDown();
        securityModeComboBox = new ComboBox();
        authRequiredCheckBox = new CheckBox();
        authPanel = new Panel();
        userNameTextBox = new SunkenTextBox();
        passwordTextBox = new SunkenTextBox();
        senderTextBox = new SunkenTextBox();
        recipientTextBox = new SunkenTextBox();
        recipientsListBox = new ListBox();
        addButton = new Classic3DButton();
        removeButton = new Classic3DButton();
        okButton = new Classic3DButton();
        cancelButton = new Classic3DButton();
        testMailButton = new Classic3DButton();
        helpButton = new Classic3DButton();
        statusStrip = new StatusStrip();
        statusLabel = new ToolStripStatusLabel();
        ((ISupportInitialize)portNumericUpDown).BeginInit();
        authPanel.SuspendLayout();
        statusStrip.SuspendLayout();
        SuspendLayout();
        resources.ApplyResources(this, "$this");
        AutoScaleMode = AutoScaleMode.Font;
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        StartPosition = FormStartPosition.CenterParent;
        hostLabel = new Label { Left = 22, Top = 24, Width = 210, Height = 28, TextAlign = System.Drawing.ContentAlignment.MiddleRight };
        resources.ApplyResources(hostLabel, "hostLabel");
        Controls.Add(hostLabel);
        hostTextBox.SetBounds(246, 24, 342, 28);
        Controls.Add(hostTextBox);
        portLabel = new Label { Left = 136, Top = 70, Width = 96, Height = 28, TextAlign = System.Drawing.ContentAlignment.MiddleRight };
        resources.ApplyResources(portLabel, "portLabel");
        Controls.Add(portLabel);
        portNumericUpDown.SetBounds(246, 70, 132, 28);
        portNumericUpDown.BorderStyle = BorderStyle.Fixed3D;
        portNumericUpDown.Minimum = 1;
        portNumericUpDown.Maximum = 65535;
        Controls.Add(portNumericUpDown);
        securityModeLabel = new Label { Left = 76, Top = 116, Width = 156, Height = 28, TextAlign = System.Drawing.ContentAlignment.MiddleRight };
        resources.ApplyResources(securityModeLabel, "securityModeLabel");
        Controls.Add(securityModeLabel);
        securityModeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        securityModeComboBox.FlatStyle = FlatStyle.System;
        securityModeComboBox.SetBounds(246, 116, 168, 28);
        securityModeComboBox.SelectedIndexChanged += securityModeComboBox_SelectedIndexChanged;
        Controls.Add(securityModeComboBox);
        authRequiredCheckBox.SetBounds(246, 158, 216, 28);
        resources.ApplyResources(authRequiredCheckBox, "authRequiredCheckBox");
        authRequiredCheckBox.CheckedChanged += authRequiredCheckBox_CheckedChanged;
        Controls.Add(authRequiredCheckBox);
        authPanel.SetBounds(0, 202, 624, 94);
        userNameLabel = new Label { Left = 82, Top = 10, Width = 150, Height = 28, TextAlign = System.Drawing.ContentAlignment.MiddleRight };
        resources.ApplyResources(userNameLabel, "userNameLabel");
        authPanel.Controls.Add(userNameLabel);
        userNameTextBox.SetBounds(246, 10, 342, 28);
        authPanel.Controls.Add(userNameTextBox);
        passwordLabel = new Label { Left = 111, Top = 50, Width = 121, Height = 28, TextAlign = System.Drawing.ContentAlignment.MiddleRight };
        resources.ApplyResources(passwordLabel, "passwordLabel");
        authPanel.Controls.Add(passwordLabel);
        passwordTextBox.SetBounds(246, 50, 342, 28);
        passwordTextBox.UseSystemPasswordChar = true;
        authPanel.Controls.Add(passwordTextBox);
        Controls.Add(authPanel);
        senderLabel = new Label { Left = 58, Top = 317, Width = 174, Height = 28, TextAlign = System.Drawing.ContentAlignment.MiddleRight };
        resources.ApplyResources(senderLabel, "senderLabel");
        Controls.Add(senderLabel);
        senderTextBox.SetBounds(246, 317, 342, 28);
        Controls.Add(senderTextBox);
        recipientLabel = new Label { Left = 48, Top = 363, Width = 184, Height = 28, TextAlign = System.Drawing.ContentAlignment.MiddleRight };
        resources.ApplyResources(recipientLabel, "recipientLabel");
        Controls.Add(recipientLabel);
        recipientTextBox.SetBounds(246, 363, 342, 28);
        Controls.Add(recipientTextBox);
        addButton.SetBounds(246, 406, 41, 37);
        addButton.BackColor = System.Drawing.SystemColors.Control;
        addButton.Text = "+";
        addButton.Click += addButton_Click;
        Controls.Add(addButton);
        removeButton.SetBounds(246, 450, 41, 37);
        removeButton.BackColor = System.Drawing.SystemColors.Control;
        removeButton.Text = "-";
        removeButton.Click += removeButton_Click;
        Controls.Add(removeButton);
        recipientsListBox.SetBounds(297, 406, 291, 203);
        recipientsListBox.BorderStyle = BorderStyle.Fixed3D;
        Controls.Add(recipientsListBox);
        helpButton.SetBounds(24, 642, 36, 36);
        helpButton.BackColor = System.Drawing.SystemColors.Control;
        helpButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        helpButton.Text = "?";
        helpButton.Click += helpButton_Click;
        Controls.Add(helpButton);
        testMailButton.SetBounds(70, 642, 194, 36);
        testMailButton.BackColor = System.Drawing.Color.Khaki;
        resources.ApplyResources(testMailButton, "testMailButton");
        testMailButton.Click += testMailButton_Click;
        Controls.Add(testMailButton);
        okButton.SetBounds(336, 642, 120, 36);
        okButton.BackColor = System.Drawing.Color.LightGreen;
        resources.ApplyResources(okButton, "okButton");
        okButton.Click += okButton_Click;
        Controls.Add(okButton);
        cancelButton.SetBounds(468, 642, 120, 36);
        cancelButton.BackColor = System.Drawing.Color.LightCoral;
        resources.ApplyResources(cancelButton, "cancelButton");
        cancelButton.DialogResult = DialogResult.Cancel;
        Controls.Add(cancelButton);
        statusStrip.Dock = DockStyle.Bottom;
        statusStrip.Items.Add(statusLabel);
        resources.ApplyResources(statusLabel, "statusLabel");
        statusStrip.SizingGrip = false;
        Controls.Add(statusStrip);
        AcceptButton = okButton;
        CancelButton = cancelButton;
        ((ISupportInitialize)portNumericUpDown).EndInit();
        authPanel.ResumeLayout(false);
        authPanel.PerformLayout();
        statusStrip.ResumeLayout(false);
        statusStrip.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }

    private IContainer components;
    private SunkenTextBox hostTextBox;
    private NumericUpDown portNumericUpDown;
    private ComboBox securityModeComboBox;
    private CheckBox authRequiredCheckBox;
    private Panel authPanel;
    private SunkenTextBox userNameTextBox;
    private SunkenTextBox passwordTextBox;
    private SunkenTextBox senderTextBox;
    private SunkenTextBox recipientTextBox;
    private ListBox recipientsListBox;
    private Classic3DButton addButton;
    private Classic3DButton removeButton;
    private Classic3DButton okButton;
    private Classic3DButton cancelButton;
    private Classic3DButton testMailButton;
    private Classic3DButton helpButton;
    private StatusStrip statusStrip;
    private ToolStripStatusLabel statusLabel;
    private Label hostLabel;
    private Label portLabel;
    private Label securityModeLabel;
    private Label userNameLabel;
    private Label passwordLabel;
    private Label senderLabel;
    private Label recipientLabel;
}
