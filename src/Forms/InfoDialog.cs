using System;
using System.Drawing;
using System.Windows.Forms;

using EasyBill.Model;
using EasyBill.Forms.Utils;

namespace EasyBill.Forms
{
    /// <summary>
    /// Shown when no licence is stored: Yes enters a licence key, No runs the demo, Cancel quits.
    /// </summary>
    public class InfoDialog : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Label lTitle;
        private Label lInfo;
        private Button bRegistra;
        private Button bDemo;
        private Button bEsci;

        public InfoDialog()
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

        private void bChoice_Click(object sender, EventArgs e)
        {
            Messages.Beep();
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
            this.lTitle = new Label();
            this.lInfo = new Label();
            this.bRegistra = new Button();
            this.bDemo = new Button();
            this.bEsci = new Button();
            this.SuspendLayout();
            // 
            // lTitle
            // 
            this.lTitle.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.lTitle.ForeColor = Color.Red;
            this.lTitle.Location = new System.Drawing.Point(8, 18);
            this.lTitle.Name = "lTitle";
            this.lTitle.Size = new System.Drawing.Size(224, 50);
            this.lTitle.Text = "Programma non registrato";
            this.lTitle.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lInfo
            // 
            this.lInfo.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
            this.lInfo.Location = new System.Drawing.Point(8, 72);
            this.lInfo.Name = "lInfo";
            this.lInfo.Size = new System.Drawing.Size(224, 60);
            this.lInfo.Text = "Inserire la chiave di licenza, oppure provare il programma in modalità DEMO.";
            this.lInfo.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // bRegistra
            // 
            this.bRegistra.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.bRegistra.Location = new System.Drawing.Point(40, 140);
            this.bRegistra.Name = "bRegistra";
            this.bRegistra.Size = new System.Drawing.Size(160, 28);
            this.bRegistra.TabIndex = 1;
            this.bRegistra.Text = "Registra";
            this.bRegistra.Click += new System.EventHandler(this.bChoice_Click);
            // 
            // bDemo
            // 
            this.bDemo.DialogResult = System.Windows.Forms.DialogResult.No;
            this.bDemo.Location = new System.Drawing.Point(40, 176);
            this.bDemo.Name = "bDemo";
            this.bDemo.Size = new System.Drawing.Size(160, 28);
            this.bDemo.TabIndex = 2;
            this.bDemo.Text = "Demo";
            this.bDemo.Click += new System.EventHandler(this.bChoice_Click);
            // 
            // bEsci
            // 
            this.bEsci.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bEsci.Location = new System.Drawing.Point(40, 212);
            this.bEsci.Name = "bEsci";
            this.bEsci.Size = new System.Drawing.Size(160, 28);
            this.bEsci.TabIndex = 3;
            this.bEsci.Text = "Annulla";
            this.bEsci.Click += new System.EventHandler(this.bChoice_Click);
            // 
            // InfoDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.bEsci);
            this.Controls.Add(this.bDemo);
            this.Controls.Add(this.bRegistra);
            this.Controls.Add(this.lInfo);
            this.Controls.Add(this.lTitle);
            this.Name = "InfoDialog";
            this.Text = "EasyBill";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
