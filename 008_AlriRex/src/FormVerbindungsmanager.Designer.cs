namespace AlriRex
{
    internal partial class FormVerbindungsmanager
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormVerbindungsmanager));
            this.tbVerbindung = new System.Windows.Forms.TextBox();
            this.lVerbindung = new System.Windows.Forms.Label();
            this.lbVerbindungen = new System.Windows.Forms.ListBox();
            this.lVerbindungen = new System.Windows.Forms.Label();
            this.bNeueVerbindung = new System.Windows.Forms.Button();
            this.bVerbindungBearbeiten = new System.Windows.Forms.Button();
            this.bVerbindungLöschen = new System.Windows.Forms.Button();
            this.bVerbindungauswählen = new System.Windows.Forms.Button();
            this.bSchließen = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.lVerbindungsInfo = new System.Windows.Forms.Label();
            this.lInfo = new System.Windows.Forms.Label();
            this.bVerbindungUmbenennen = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // tbVerbindung
            // 
            resources.ApplyResources(this.tbVerbindung, "tbVerbindung");
            this.tbVerbindung.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.tbVerbindung.Name = "tbVerbindung";
            this.tbVerbindung.TextChanged += new System.EventHandler(this.tbVerbindung_TextChanged);
            // 
            // lVerbindung
            // 
            resources.ApplyResources(this.lVerbindung, "lVerbindung");
            this.lVerbindung.Name = "lVerbindung";
            // 
            // lbVerbindungen
            // 
            resources.ApplyResources(this.lbVerbindungen, "lbVerbindungen");
            this.lbVerbindungen.FormattingEnabled = true;
            this.lbVerbindungen.Name = "lbVerbindungen";
            this.lbVerbindungen.SelectedIndexChanged += new System.EventHandler(this.lbVerbindungen_SelectedIndexChanged);
            this.lbVerbindungen.DoubleClick += new System.EventHandler(this.lbVerbindungen_DoubleClick);
            this.lbVerbindungen.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lbVerbindungen_KeyDown);
            // 
            // lVerbindungen
            // 
            resources.ApplyResources(this.lVerbindungen, "lVerbindungen");
            this.lVerbindungen.Name = "lVerbindungen";
            // 
            // bNeueVerbindung
            // 
            resources.ApplyResources(this.bNeueVerbindung, "bNeueVerbindung");
            this.bNeueVerbindung.Name = "bNeueVerbindung";
            this.bNeueVerbindung.UseVisualStyleBackColor = true;
            this.bNeueVerbindung.Click += new System.EventHandler(this.bNeueVerbindung_Click);
            // 
            // bVerbindungBearbeiten
            // 
            resources.ApplyResources(this.bVerbindungBearbeiten, "bVerbindungBearbeiten");
            this.bVerbindungBearbeiten.Name = "bVerbindungBearbeiten";
            this.bVerbindungBearbeiten.UseVisualStyleBackColor = true;
            this.bVerbindungBearbeiten.Click += new System.EventHandler(this.bVerbindungBearbeiten_Click);
            // 
            // bVerbindungLöschen
            // 
            resources.ApplyResources(this.bVerbindungLöschen, "bVerbindungLöschen");
            this.bVerbindungLöschen.Name = "bVerbindungLöschen";
            this.bVerbindungLöschen.UseVisualStyleBackColor = true;
            this.bVerbindungLöschen.Click += new System.EventHandler(this.bVerbindungLöschen_Click);
            // 
            // bVerbindungauswählen
            // 
            resources.ApplyResources(this.bVerbindungauswählen, "bVerbindungauswählen");
            this.bVerbindungauswählen.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bVerbindungauswählen.Name = "bVerbindungauswählen";
            this.bVerbindungauswählen.UseVisualStyleBackColor = true;
            this.bVerbindungauswählen.Click += new System.EventHandler(this.bVerbindungauswählen_Click);
            // 
            // bSchließen
            // 
            resources.ApplyResources(this.bSchließen, "bSchließen");
            this.bSchließen.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bSchließen.Name = "bSchließen";
            this.bSchließen.UseMnemonic = false;
            this.bSchließen.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // lVerbindungsInfo
            // 
            resources.ApplyResources(this.lVerbindungsInfo, "lVerbindungsInfo");
            this.lVerbindungsInfo.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lVerbindungsInfo.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lVerbindungsInfo.Name = "lVerbindungsInfo";
            // 
            // lInfo
            // 
            resources.ApplyResources(this.lInfo, "lInfo");
            this.lInfo.Name = "lInfo";
            // 
            // bVerbindungUmbenennen
            // 
            resources.ApplyResources(this.bVerbindungUmbenennen, "bVerbindungUmbenennen");
            this.bVerbindungUmbenennen.BackColor = System.Drawing.SystemColors.Control;
            this.bVerbindungUmbenennen.Name = "bVerbindungUmbenennen";
            this.bVerbindungUmbenennen.UseVisualStyleBackColor = true;
            this.bVerbindungUmbenennen.Click += new System.EventHandler(this.bVerbindungUmbenennen_Click);
            // 
            // FormVerbindungsmanager
            // 
            this.AcceptButton = this.bVerbindungauswählen;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.bSchließen;
            this.Controls.Add(this.bSchließen);
            this.Controls.Add(this.bVerbindungauswählen);
            this.Controls.Add(this.bVerbindungUmbenennen);
            this.Controls.Add(this.bVerbindungLöschen);
            this.Controls.Add(this.bVerbindungBearbeiten);
            this.Controls.Add(this.bNeueVerbindung);
            this.Controls.Add(this.lVerbindungsInfo);
            this.Controls.Add(this.lVerbindungen);
            this.Controls.Add(this.lInfo);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lbVerbindungen);
            this.Controls.Add(this.lVerbindung);
            this.Controls.Add(this.tbVerbindung);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.KeyPreview = true;
            this.Name = "FormVerbindungsmanager";
            this.ShowInTaskbar = false;
            this.Shown += new System.EventHandler(this.FormVerbindungsmanager_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox tbVerbindung;
        private System.Windows.Forms.Label lVerbindung;
        private System.Windows.Forms.ListBox lbVerbindungen;
        private System.Windows.Forms.Label lVerbindungen;
        private System.Windows.Forms.Button bNeueVerbindung;
        private System.Windows.Forms.Button bVerbindungBearbeiten;
        private System.Windows.Forms.Button bVerbindungLöschen;
        private System.Windows.Forms.Button bVerbindungauswählen;
        private System.Windows.Forms.Button bSchließen;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lVerbindungsInfo;
        private System.Windows.Forms.Label lInfo;
        private System.Windows.Forms.Button bVerbindungUmbenennen;
    }
}
