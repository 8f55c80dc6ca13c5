using System;
using System.Drawing;
using System.Windows.Forms;

using EasyBill.Model;
using EasyBill.Forms.Utils;

namespace EasyBill.Forms
{
    /// <summary>
    /// Shows the device code, which the user passes on to get a licence, and takes the licence
    /// key.
    /// </summary>
    public class AutenticationKey : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.MainMenu mainMenu1;
        private Microsoft.WindowsCE.Forms.InputPanel inputPanel;
        private System.Windows.Forms.MenuItem miOK;
        private System.Windows.Forms.MenuItem miAnnulla;
        private Label lTitle;
        private Label lDevice;
        private TextBox tDevice;
        private Label lKey;
        private TextBox tKey;
        private string newKey = "";

        public AutenticationKey()
        {
            InitializeComponent();

            this.Text = DataManager.GetInstance().GetApplName();
            if (Environment.OSVersion.Version.Minor == 0)
            {
                this.WindowState = FormWindowState.Maximized;
            }
            this.MaximizeBox = false;
            this.MinimizeBox = false;
        }

        /// <summary>
        /// The device code to show.
        /// </summary>
        public void SetKey(string code)
        {
            this.tDevice.Text = code;
        }

        /// <summary>
        /// The key entered with Ok; "" after Annulla.
        /// </summary>
        public string GetNewKey()
        {
            return newKey;
        }

        private void miOK_Click(object sender, System.EventArgs e)
        {
            Messages.Beep();
            newKey = tKey.Text.Trim();
            DialogResult = DialogResult.OK;
            this.Close();
        }

        private void miAnnulla_Click(object sender, System.EventArgs e)
        {
            Messages.Beep();
            newKey = "";
            DialogResult = DialogResult.Cancel;
            this.Close();
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            this.inputPanel.Enabled = true;
            this.tKey.Focus();
        }

        protected override void OnDeactivate(EventArgs e)
        {
            base.OnDeactivate(e);
            this.inputPanel.Enabled = false;
        }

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
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.miOK = new System.Windows.Forms.MenuItem();
            this.miAnnulla = new System.Windows.Forms.MenuItem();
            this.inputPanel = new Microsoft.WindowsCE.Forms.InputPanel();
            this.lTitle = new Label();
            this.lDevice = new Label();
            this.tDevice = new TextBox();
            this.lKey = new Label();
            this.tKey = new TextBox();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.miOK);
            this.mainMenu1.MenuItems.Add(this.miAnnulla);
            // 
            // miOK
            // 
            this.miOK.Text = "Ok";
            this.miOK.Click += new System.EventHandler(this.miOK_Click);
            // 
            // miAnnulla
            // 
            this.miAnnulla.Text = "Annulla";
            this.miAnnulla.Click += new System.EventHandler(this.miAnnulla_Click);
            // 
            // lTitle
            // 
            this.lTitle.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.lTitle.ForeColor = Color.Red;
            this.lTitle.Location = new System.Drawing.Point(8, 18);
            this.lTitle.Name = "lTitle";
            this.lTitle.Size = new System.Drawing.Size(224, 30);
            this.lTitle.Text = "Registrazione";
            this.lTitle.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lDevice
            // 
            this.lDevice.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lDevice.Location = new System.Drawing.Point(8, 56);
            this.lDevice.Name = "lDevice";
            this.lDevice.Size = new System.Drawing.Size(224, 18);
            this.lDevice.Text = "Codice dispositivo:";
            // 
            // tDevice
            // 
            this.tDevice.Location = new System.Drawing.Point(8, 76);
            this.tDevice.Name = "tDevice";
            this.tDevice.ReadOnly = true;
            this.tDevice.Size = new System.Drawing.Size(224, 23);
            this.tDevice.TabIndex = 1;
            // 
            // lKey
            // 
            this.lKey.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lKey.Location = new System.Drawing.Point(8, 110);
            this.lKey.Name = "lKey";
            this.lKey.Size = new System.Drawing.Size(224, 18);
            this.lKey.Text = "Chiave di licenza:";
            // 
            // tKey
            // 
            this.tKey.Location = new System.Drawing.Point(8, 130);
            this.tKey.Name = "tKey";
            this.tKey.Size = new System.Drawing.Size(224, 23);
            this.tKey.TabIndex = 2;
            // 
            // AutenticationKey
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.tKey);
            this.Controls.Add(this.lKey);
            this.Controls.Add(this.tDevice);
            this.Controls.Add(this.lDevice);
            this.Controls.Add(this.lTitle);
            this.Menu = mainMenu1;
            this.Name = "AutenticationKey";
            this.Text = "EasyBill";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
