/*
 * Startup screen that runs the login sequence once and then hands over to TableForm. The first
 * activation calls InitService, which shows progress text, opens and closes a RemoteService
 * connection, then repeats the license check until it passes or is cancelled, and the waiter login
 * likewise. A cancel in either step sets bClose and closes the splash; otherwise LoadTableForm is
 * queued with BeginInvoke, so the table form is loaded and shown after the activation handler
 * returns, and the splash is hidden rather than closed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using EasyBill.Comunication;
using EasyBill.Model;
using EasyBill.Security;

using EasyBill.Forms.Utils;

namespace EasyBill.Forms
{
    public class SplashDialog : Form
    {
        private TableForm tableForm = new TableForm();
        
        public SplashDialog()
        {
            InitializeComponent();
        }

        private void InitService()
        {
            if (System.Environment.OSVersion.Version.Minor == 0)
            {
                WindowState = FormWindowState.Maximized;
            }

            ControlBox = false;
            MaximizeBox = false;
            MinimizeBox = false;

            lMessage.Text = "Inizio comunicazione";
            // Each Refresh repaints at once, since the label changes would otherwise not show
            // while this handler keeps the UI thread busy.
            this.Refresh();
            lMessage.Text = "Caricamento Dati";
            this.Refresh();
            
            RemoteService rs = RemoteService.GetInstance();
            lMessage.Text = "Connessione server";
            this.Refresh();
            rs.Connect();
            rs.Close();
            
            // Both loops show AUTH_ERROR and retry on false. Cancel paths return true with bClose
            // set, which ends the key loop and skips the waiter loop.
            bClose = false;
            while (!AutenticateKey())
                Messages.ShowError(Messages.AUTH_ERROR);
            while (!bClose && !AutenticateWaiter())
                Messages.ShowError(Messages.AUTH_ERROR);
            if (bClose)
            {
                Close();
                return;
            }

            // Queued rather than called, so loading runs after the login code and OnActivated have
            // returned.
            BeginInvoke(new InvokeDelegate(LoadTableForm));
            this.Refresh();
        }

        private void LoadTableForm()
        {
            tableForm.LoadData();
            tableForm.Show();
            Hide();
        }

        /// <summary>
        /// Static, so a later activation of this or another splash in the same process does not
        /// repeat the login.
        /// </summary>
        private static bool connectOnce = false;
        private bool bClose;
        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);            
            
            if (SplashDialog.connectOnce)
                return;
            SplashDialog.connectOnce = true;

            //LOGIN
            InitService();
        }

        /// <summary>
        /// Passes at once when no waiters are configured or a waiter code is already stored.
        /// Otherwise it prompts: Cancel sets bClose, a code of zero or less returns false so the
        /// caller asks again, and any positive code is saved as the application's waiter.
        /// </summary>
        private bool AutenticateWaiter()
        {
            if (DataManager.GetInstance().ByCodeWaiterMap.Count == 0)
                return true;
            
            bool success = true;

            DataManager.Application a = DataManager.GetInstance().GetApplication();

            if( a.Cameriere > 0 )
                return success;

            // prompt for code
            AutenticationDialog dgAutentica = new AutenticationDialog();
            dgAutentica.Owner = this;
            DialogResult result = dgAutentica.ShowDialog();
            if (result == DialogResult.Cancel)
            {
                dgAutentica.Dispose();
                bClose = true;
                return true;
            }
            if (dgAutentica.GetCode() <= 0)
            {
                dgAutentica.Dispose();
                return false;
            }

            a.Cameriere = dgAutentica.GetCode();
            DataManager.GetInstance().SetApplication(a);
            dgAutentica.Dispose();

            return success;
        }

        /// <summary>
        /// Returns true when the stored license decrypts to this device's ID. With no license, the
        /// info dialog decides: No starts the demo timer, Cancel sets bClose, any other answer goes
        /// on to the key request, as does a stored license that does not match. The key request
        /// shows the encrypted device ID; the returned key must decrypt to the same ID to be stored
        /// and saved, else false makes the caller retry.
        /// </summary>
        private bool AutenticateKey()
        {
            DataManager.Application a = DataManager.GetInstance().GetApplication();
            string deviceId = KeyManager.GetDeviceID();
            string code      = null;
            
            // The configuration is saved before any check, so it is written even when no license
            // is entered.
            DataManager.GetInstance().SaveApplicationConf();

            if (a.License != null && a.License.Length > 0)
            {
                code = KeyManager.Decrypt(a.License, "LICENSE_KEY_PLACEHOLDER");
                if (code.Equals(deviceId))
                    return true;
            }
            else
            {
                InfoDialog info = new InfoDialog();
                DialogResult result = info.ShowDialog();
                if (result == DialogResult.No)
                {
                    DataManager.GetInstance().StartDemoTimer();
                    return true;
                }
                if (result == DialogResult.Cancel)
                {
                    bClose = true;
                    return true;
                }
            }

            code = KeyManager.Encrypt(deviceId, "DEVICE_KEY_PLACEHOLDER");
            AutenticationKey autKey = new AutenticationKey();
            autKey.SetKey(code);
            autKey.Owner = this;
            autKey.ShowDialog();
            string newKey = autKey.GetNewKey();

            bool success = false;
            autKey.Dispose();
            if (newKey != null && newKey.Length > 0)
            {
                code = KeyManager.Decrypt(newKey, "LICENSE_KEY_PLACEHOLDER");
                if (code.Equals(deviceId))
                {
                    a.License = newKey;
                    DataManager.GetInstance().SetApplication(a);
                    DataManager.GetInstance().SaveApplicationConf();
                    success = true;
                }
            }
            return success;
        }
        private IContainer components;
        private MainMenu mainMenu1;
        private Label lCaricamento;
        private Label lMessage;
        private System.Windows.Forms.PictureBox pictSplash;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EasyBill.Forms.SplashDialog));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.lCaricamento = new System.Windows.Forms.Label();
            this.lMessage = new System.Windows.Forms.Label();
            this.pictSplash = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            // 
            // lCaricamento
            // 
            this.lCaricamento.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.lCaricamento.ForeColor = System.Drawing.Color.SteelBlue;
            this.lCaricamento.Location = new System.Drawing.Point(46, 247);
            this.lCaricamento.Name = "lCaricamento";
            this.lCaricamento.Size = new System.Drawing.Size(180, 20);
            this.lCaricamento.Text = "Caricamento in corso...";
            this.lCaricamento.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lMessage
            // 
            this.lMessage.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.lMessage.ForeColor = System.Drawing.Color.Red;
            this.lMessage.Location = new System.Drawing.Point(39, 267);
            this.lMessage.Name = "lMessage";
            this.lMessage.Size = new System.Drawing.Size(194, 20);
            this.lMessage.Text = "::";
            this.lMessage.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // pictSplash
            // 
            this.pictSplash.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.pictSplash.Image = ((System.Drawing.Image)(resources.GetObject("pictSplash.Image")));
            this.pictSplash.Location = new System.Drawing.Point(2, 29);
            this.pictSplash.Name = "pictSplash";
            this.pictSplash.Size = new System.Drawing.Size(267, 200);
            this.pictSplash.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            // 
            // SplashDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(270, 305);
            this.ControlBox = false;
            this.Controls.Add(this.lMessage);
            this.Controls.Add(this.lCaricamento);
            this.Controls.Add(this.pictSplash);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.Name = "SplashDialog";
            this.Text = "EasyBill";
            this.ResumeLayout(false);
        }
    }
}
