namespace TELTATEC.Mail;

partial class MainForm
{
    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.StatusStrip statusStrip;
    private System.Windows.Forms.ToolStripStatusLabel statusLabel;
    private System.Windows.Forms.ProgressBar progressBar;
    private System.Windows.Forms.Panel topPanel;
    private System.Windows.Forms.Label topLabel;
    private System.Windows.Forms.RichTextBox logRichTextBox;
    private System.Windows.Forms.Panel logPanel;
    private System.Windows.Forms.Timer closeTimer;

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
        components = new System.ComponentModel.Container();
        statusStrip = new System.Windows.Forms.StatusStrip();
        statusLabel = new System.Windows.Forms.ToolStripStatusLabel();
        progressBar = new System.Windows.Forms.ProgressBar();
        topPanel = new System.Windows.Forms.Panel();
        topLabel = new System.Windows.Forms.Label();
        logRichTextBox = new System.Windows.Forms.RichTextBox();
        logPanel = new System.Windows.Forms.Panel();
        closeTimer = new System.Windows.Forms.Timer(components);
        statusStrip.SuspendLayout();
        topPanel.SuspendLayout();
        logPanel.SuspendLayout();
        SuspendLayout();
        resources.ApplyResources(this, "$this");
        BackColor = System.Drawing.SystemColors.Control;
        FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        // 
        // statusStrip
        // 
        statusStrip.Dock = System.Windows.Forms.DockStyle.Bottom;
        statusStrip.SizingGrip = false;
        statusStrip.Items.Add(statusLabel);
        statusStrip.BackColor = System.Drawing.SystemColors.Control;
        // 
        // topPanel
        // 
        topPanel.Dock = System.Windows.Forms.DockStyle.Top;
        topPanel.Height = 44;
        topPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
        topPanel.BackColor = System.Drawing.SystemColors.Control;
        // 
        // topLabel
        // 
        topLabel.Dock = System.Windows.Forms.DockStyle.Fill;
        topLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        topLabel.Padding = new System.Windows.Forms.Padding(8, 0, 0, 0);
        topPanel.Controls.Add(topLabel);
        // 
        // progressBar
        // 
        progressBar.Dock = System.Windows.Forms.DockStyle.Top;
        progressBar.Height = 26;
        progressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
        // 
        // logPanel
        // 
        logPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        logPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
        logPanel.Padding = new System.Windows.Forms.Padding(6);
        logPanel.BackColor = System.Drawing.Color.White;
        // 
        // logRichTextBox
        // 
        logRichTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
        logRichTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
        logRichTextBox.ReadOnly = true;
        logRichTextBox.BackColor = System.Drawing.Color.White;
        logRichTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        logRichTextBox.MouseDown += logRichTextBox_MouseDown;
        logPanel.Controls.Add(logRichTextBox);
        // 
        // closeTimer
        // 
        closeTimer.Interval = 1000;
        closeTimer.Tick += closeTimer_Tick;
        // 
        // statusLabel
        // 
        resources.ApplyResources(statusLabel, "statusLabel");
        resources.ApplyResources(topLabel, "topLabel");
        // 
        // MainForm
        // 
        Controls.Add(logPanel);
        Controls.Add(progressBar);
        Controls.Add(topPanel);
        Controls.Add(statusStrip);
        statusStrip.ResumeLayout(false);
        statusStrip.PerformLayout();
        topPanel.ResumeLayout(false);
        logPanel.ResumeLayout(false);
        ResumeLayout(false);
        PerformLayout();
    }

    #endregion
}
