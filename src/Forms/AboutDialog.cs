using System;
using System.Drawing;
using System.Windows.Forms;

using EasyBill.Model;
using EasyBill.Forms.Utils;

namespace EasyBill.Forms
{
    /// <summary>
    /// Informazioni: the program's title and version.
    /// </summary>
    public class AboutDialog : Form
    {
        private System.ComponentModel.IContainer components = null;
        private MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem miOK;
        private Label lTitle;
        private Label lVersion;

        public AboutDialog()
        {
            InitializeComponent();

            this.lTitle.Text = DataManager.GetInstance().GetApplName();
            this.lVersion.Text = "Versione " + typeof(AboutDialog).Assembly.GetName().Version.ToString();
            if (Environment.OSVersion.Version.Minor == 0)
            {
                this.WindowState = FormWindowState.Maximized;
            }
            this.MaximizeBox = false;
            this.MinimizeBox = false;
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            this.lTitle.Text = DataManager.GetInstance().GetApplName();
        }

        private void miOK_Click(object sender, EventArgs e)
        {
            Messages.Beep();
            DialogResult = DialogResult.OK;
            this.Close();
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
            this.lTitle = new Label();
            this.lVersion = new Label();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.miOK);
            // 
            // miOK
            // 
            this.miOK.Text = "Ok";
            this.miOK.Click += new System.EventHandler(this.miOK_Click);
            // 
            // lTitle
            // 
            this.lTitle.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.lTitle.ForeColor = Color.SteelBlue;
            this.lTitle.Location = new System.Drawing.Point(8, 60);
            this.lTitle.Name = "lTitle";
            this.lTitle.Size = new System.Drawing.Size(224, 30);
            this.lTitle.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lVersion
            // 
            this.lVersion.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
            this.lVersion.Location = new System.Drawing.Point(8, 100);
            this.lVersion.Name = "lVersion";
            this.lVersion.Size = new System.Drawing.Size(224, 20);
            this.lVersion.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // AboutDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.lVersion);
            this.Controls.Add(this.lTitle);
            this.Menu = this.mainMenu1;
            this.Name = "AboutDialog";
            this.Text = "Informazioni";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
