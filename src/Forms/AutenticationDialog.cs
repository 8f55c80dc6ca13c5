/*
 * Small form that asks the user for a numeric code. The OK menu item sets DialogResult to OK,
 * closes the form and shows the owner again; Annulla sets Cancel and only closes. The caller then
 * reads the value through GetCode. The on-screen input panel is enabled while the form is active
 * and disabled when it loses activation, and the title comes from DataManager.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;

using EasyBill.Model;
using EasyBill.Forms.Utils;
using EasyBill.Comunication.Socket;

using EasyBill.Model.Instances;
using System.Drawing;


namespace EasyBill.Forms
{
    /// <summary>
    /// Form di autenticazione
    /// </summary>
    public class AutenticationDialog : System.Windows.Forms.Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.MainMenu mainMenu1;
        private Microsoft.WindowsCE.Forms.InputPanel inputPanel;
        private System.Windows.Forms.MenuItem miOK;
        private System.Windows.Forms.MenuItem miAnnulla;
        private Panel panel1;
        private Label lTitle;
        private Panel panel2;
        private TextBox tCode;
        private Label lCode;

        
        public AutenticationDialog()
        {
            InitializeComponent();

            this.Text = DataManager.GetInstance().GetApplName();
            // The form is maximized only on OS versions whose minor number is 0; otherwise it
            // keeps its designed size.
            if (Environment.OSVersion.Version.Minor == 0)
            {
                this.WindowState = FormWindowState.Maximized;
            }
            this.MaximizeBox = false;
            this.MinimizeBox = false;
        
        }

        /// <summary>
        /// Returns -1 for empty text and for any text Convert.ToInt32 rejects, such as "12a" or
        /// values beyond Int32. For example, "0042" gives 42.
        /// </summary>
        public int GetCode()
        {
            try
            {
                if(this.tCode.Text.Length>0)
                    return Convert.ToInt32(tCode.Text);
                else
                    return -1;
            }
            catch (Exception e)
            {
                return -1;
            }
        }

        /// <summary>
        /// Expects Owner to be set, because it is shown again after this form closes.
        /// </summary>
        private void bOk_Click(object sender, System.EventArgs e)
        {
            Messages.Beep();
            DialogResult = DialogResult.OK;
            this.Close();
            this.Owner.Show();
        }

        /// <summary>
        /// Focusing the code box on each activation lets the user type at once with the input panel
        /// open.
        /// </summary>
        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);

            this.inputPanel.Enabled = true;
            this.tCode.Focus();
        }

        protected override void OnDeactivate(EventArgs e)
        {
            base.OnDeactivate(e);
            this.inputPanel.Enabled = false;

        }

        /// <summary>
        /// Unlike OK, this does not show the owner again.
        /// </summary>
        private void miAnnulla_Click(object sender, System.EventArgs e)
        {
            Messages.Beep();
            DialogResult = DialogResult.Cancel;
            this.Close();
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        
        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the method contents inside the source code editor. The Forms designer might
        /// not be able to load this method if it was changed manually.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.miOK = new System.Windows.Forms.MenuItem();
            this.miAnnulla = new System.Windows.Forms.MenuItem();
            this.inputPanel = new Microsoft.WindowsCE.Forms.InputPanel();
            this.panel1 = new Panel();
            this.lTitle = new Label();
            this.panel2 = new Panel();
            this.tCode = new TextBox();
            this.lCode = new Label();
            
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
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
            this.miOK.Click += new System.EventHandler(this.bOk_Click);
            // 
            // miAnnulla
            // 
            this.miAnnulla.Text = "Annulla";
            this.miAnnulla.Click += new System.EventHandler(this.miAnnulla_Click);

            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lTitle);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(240, 75);
            // 
            // lTitle
            // 
            this.lTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lTitle.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.lTitle.ForeColor = Color.Red;
            this.lTitle.Location = new System.Drawing.Point(8, 18);
            this.lTitle.Name = "lTitle";
            this.lTitle.Size = new System.Drawing.Size(224, 57);
            this.lTitle.Text = "Inserire il codice del cameriere";
            this.lTitle.TextAlign = System.Drawing.ContentAlignment.TopCenter;

            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.tCode);
            this.panel2.Controls.Add(this.lCode);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(0, 75);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(240, 62);
            // 
            // tCode
            // 
            this.tCode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tCode.Location = new System.Drawing.Point(132, 16);
            this.tCode.Name = "tCode";
            this.tCode.Size = new System.Drawing.Size(100, 23);
            this.tCode.TabIndex = 4;
            // 
            // lCode
            // 
            this.lCode.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lCode.Location = new System.Drawing.Point(8, 18);
            this.lCode.Name = "lCode";
            this.lCode.Size = new System.Drawing.Size(122, 28);
            this.lCode.Text = "Codice Cameriere:";

            
            // 
            // AutenticationDialog
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Menu = mainMenu1;
            this.Name = "AutenticationDialog";
            this.Text = "EasyBill";
            
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);
            

        }
        #endregion

    }
}
