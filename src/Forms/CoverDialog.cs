using System;
using System.Drawing;
using System.Windows.Forms;

using EasyBill.Model;
using EasyBill.Forms.Utils;

namespace EasyBill.Forms
{
    /// <summary>
    /// Asks the number of covers when a table is opened empty.
    /// </summary>
    public class CoverDialog : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.MainMenu mainMenu1;
        private Microsoft.WindowsCE.Forms.InputPanel inputPanel;
        private System.Windows.Forms.MenuItem miOK;
        private System.Windows.Forms.MenuItem miAnnulla;
        private Label lTitle;
        private Label lCovers;
        private TextBox tCovers;

        public CoverDialog()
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

        public void SetCovers(int covers)
        {
            this.tCovers.Text = covers.ToString();
        }

        /// <summary>
        /// The number entered; -1 when it is empty or not a number.
        /// </summary>
        public int GetCovers()
        {
            int covers;
            if (int.TryParse(this.tCovers.Text.Trim(), out covers))
                return covers;
            return -1;
        }

        private void miOK_Click(object sender, System.EventArgs e)
        {
            Messages.Beep();
            DialogResult = DialogResult.OK;
            this.Close();
        }

        private void miAnnulla_Click(object sender, System.EventArgs e)
        {
            Messages.Beep();
            DialogResult = DialogResult.Cancel;
            this.Close();
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            this.inputPanel.Enabled = true;
            this.tCovers.Focus();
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
            this.lCovers = new Label();
            this.tCovers = new TextBox();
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
            this.lTitle.Size = new System.Drawing.Size(224, 57);
            this.lTitle.Text = "Inserire il numero di coperti";
            this.lTitle.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lCovers
            // 
            this.lCovers.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lCovers.Location = new System.Drawing.Point(8, 93);
            this.lCovers.Name = "lCovers";
            this.lCovers.Size = new System.Drawing.Size(122, 28);
            this.lCovers.Text = "Coperti:";
            // 
            // tCovers
            // 
            this.tCovers.Location = new System.Drawing.Point(132, 91);
            this.tCovers.Name = "tCovers";
            this.tCovers.Size = new System.Drawing.Size(100, 23);
            this.tCovers.TabIndex = 1;
            // 
            // CoverDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.tCovers);
            this.Controls.Add(this.lCovers);
            this.Controls.Add(this.lTitle);
            this.Menu = mainMenu1;
            this.Name = "CoverDialog";
            this.Text = "EasyBill";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
