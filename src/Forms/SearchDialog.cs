/*
 * Lets the user pick one BaseData item from a list, narrowing it by typing. The caller fills
 * localList with SetListCollection or SetList; OnLoad and the sort menu items call PopulateList,
 * which sorts localList by description or code and shows each visible item as a row. Each
 * keystroke drops rows whose code or description does not start with the typed text, ignoring
 * case. After the dialog closes through Ok or Cancel, the caller reads the choice with
 * GetSelectedItem or GetSelectedIndex. Showing or hiding the input panel switches the form between
 * two fixed layouts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using EasyBill.Model;

namespace EasyBill.Forms
{
    public class SearchDialog : Form
    {
        /// <summary>
        /// Height left by the constructor's window setup; restored when the input panel is hidden.
        /// </summary>
        int formOriginalHeight;

        /// <summary>
        /// Orders by Description; a null entry sorts before any item and two nulls are equal.
        /// CodeComparer below does the same by Code.
        /// </summary>
        private class DescComparer : IComparer<BaseData>
        {
            public int Compare(BaseData first, BaseData second)
            {
                if ((first == null) & (second == null))
                    return 0;
                else if (first == null)
                    return -1;
                else if (second == null)
                    return 1;
                return first.Description.CompareTo(second.Description);
            }
        }

        private class CodeComparer : IComparer<BaseData>
        {
            public int Compare(BaseData first, BaseData second)
            {
                if ((first == null) & (second == null))
                    return 0;
                else if (first == null)
                    return -1;
                else if (second == null)
                    return 1;
                return first.Code.CompareTo(second.Code);
            }
        }

        /// <summary>
        /// Text the rows were last filtered with; a new text that extends it can be applied to the
        /// current rows without repopulating.
        /// </summary>
        private string keySearchString = "";

        /// <summary>
        /// Source of every row. Rows are rebuilt from it on each PopulateList, so items removed by
        /// filtering are still here.
        /// </summary>
        private List<BaseData> localList = new List<BaseData>();
        /// <summary>
        /// Mirrors listBox.SelectedIndex through listBox_SelectedIndexChanged.
        /// </summary>
        private int currSel = -1;

        public SearchDialog()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            
            // Maximizes when the OS minor version is 0. formOriginalHeight is read afterwards, so
            // it holds the height this step leaves.
            if (System.Environment.OSVersion.Version.Minor == 0)
            {
                this.WindowState = FormWindowState.Maximized;
            }
            MaximizeBox = false;
            MinimizeBox = false;
            
            formOriginalHeight = this.Height;
            this.Text = DataManager.GetInstance().GetApplName();
        }

        /// <summary>
        /// Copies the entries of another list box, skipping any that are not BaseData, so later
        /// sorting does not reorder the source collection.
        /// </summary>
        public void SetListCollection(ListBox.ObjectCollection items)
        {
            localList.Clear();
            foreach (object o in items)
            {
                BaseData bd = o as BaseData;
                if (bd != null)
                    localList.Add(bd);
            }
        }

        /// <summary>
        /// Keeps the caller's list itself, not a copy: PopulateList sorts it in place, so the
        /// caller sees its order change, and later changes by the caller show up on the next
        /// repopulate.
        /// </summary>
        public void SetList(List<BaseData> list)
        {
            localList = list;
        }

        private void iDescrizione_Click(object sender, EventArgs e)
        {
            // The two sort items act as a pair; exactly one is checked after either click.
            iCodice.Checked = false;
            iDescrizione.Checked = true;
            PopulateList();
        }

        private void iCodice_Click(object sender, EventArgs e)
        {
            iCodice.Checked = true;
            iDescrizione.Checked = false;
            PopulateList();
        }

        /// <summary>
        /// Filtering can only remove rows. Unless the text only grew at its end, the full list is
        /// rebuilt first and then filtered again. For example, going from "pa" to "p" or to "b"
        /// repopulates and then keeps the rows that start with "p" or "b".
        /// </summary>
        private void tSearch_TextChanged(object sender, EventArgs e)
        {
            // StartsWith with an empty previous text is true, so the first keystroke filters the
            // rows OnLoad built. Clearing the box ("pa" to "") fails the test and repopulates,
            // then every row passes the empty prefix.
            if (!tSearch.Text.ToLower().StartsWith(keySearchString.ToLower()))
                PopulateList();

            keySearchString = tSearch.Text;

            // After RemoveAt the next row moves into index i, so i is stepped back to test that
            // row rather than skip it.
            for (int i = 0; i < this.listBox.Items.Count; i++)
            {
                ListBoxItem box = (ListBoxItem)this.listBox.Items[i];
                string s = box.Item.Code.ToString();
                if (iDescrizione.Checked)
                    s = box.Item.Description;
                // Only the row text is trimmed: a code shown as 12 matches "1" and a description "
                // Pasta" matches "pa", but a search text with a leading space matches no trimmed
                // row.
                if (!s.Trim().ToLower().StartsWith(keySearchString.ToLower()))
                {
                    this.listBox.Items.RemoveAt(i);
                    i--;
                }
            }
        }

        private void PopulateList()
        {
            this.listBox.BeginUpdate();
            this.listBox.Items.Clear();

            // With neither sort item checked, localList keeps its current order.
            if (iDescrizione.Checked)
                localList.Sort(new DescComparer());
            else if (iCodice.Checked)
                localList.Sort(new CodeComparer());

            foreach (BaseData b in localList)
            {
                // Items whose Visible is false never become rows, so filtering and selection never
                // reach them.
                if (b.Visible)
                {
                    ListBoxItem box = new ListBoxItem(b, ListBoxItem.PRESENTATION.CODE_DESC);
                    this.listBox.Items.Add(box);
                }
            }
            this.listBox.EndUpdate();
            this.tSearch.Focus();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            PopulateList();
            this.tSearch.Focus();
        }

        private IContainer components;
        private MainMenu mainMenu1;
        private MenuItem iOrdina;
        private MenuItem iDescrizione;
        private MenuItem iCodice;
        private Microsoft.WindowsCE.Forms.InputPanel inputPanel1;
        private Panel panel2;
        private ListBox listBox;
        private TextBox tSearch;
        private Button bCancel;
        private Button bOk;

        /// <summary>
        /// Index within the filtered rows, not within localList; -1 while no row is selected.
        /// </summary>
        public int GetSelectedIndex()
        {
            return currSel;
        }

        public BaseData GetSelectedItem()
        {
            if (this.listBox.SelectedItem == null)
                return null;

            ListBoxItem bi = (ListBoxItem)this.listBox.SelectedItem;
            return bi.Item;
        }

        private void listBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            currSel = listBox.SelectedIndex;
        }

        /// <summary>
        /// Switches between two fixed layouts: with the panel up the form shrinks to the visible
        /// desktop height, and the buttons move up and the list shrinks by 84 pixels (248 to 164,
        /// 212 to 128).
        /// </summary>
        private void inputPanel1_EnabledChanged(object sender, EventArgs e)
        {
            if (!inputPanel1.Enabled)
            {
                this.Height = formOriginalHeight;

                bOk.Location = new Point(29, 248);
                bCancel.Location = new Point(127, 248);
                
                this.listBox.Size = new System.Drawing.Size(234, 212);
            }
            else
            {
                this.Height = this.inputPanel1.VisibleDesktop.Height;
                
                bOk.Location = new Point(29, 164);
                bCancel.Location = new Point(127, 164);

                this.listBox.Size = new System.Drawing.Size(234, 128);
            }
        }

        /// <summary>
        /// Clearing the text raises TextChanged, which repopulates the list whenever old text was
        /// present; enabling the panel raises EnabledChanged and applies the shorter layout.
        /// </summary>
        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            this.tSearch.Text = "";
            this.tSearch.Focus();
            this.inputPanel1.Enabled = true;
        }

        protected override void OnDeactivate(EventArgs e)
        {
            // Disabling the panel here also restores the tall layout through EnabledChanged.
            base.OnDeactivate(e);
            this.inputPanel1.Enabled = false;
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
        /// Description order is checked by default. bOk and bCancel carry DialogResult values, so
        /// clicking either closes the dialog when shown modally and returns that result.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.iOrdina = new System.Windows.Forms.MenuItem();
            this.iDescrizione = new System.Windows.Forms.MenuItem();
            this.iCodice = new System.Windows.Forms.MenuItem();
            this.inputPanel1 = new Microsoft.WindowsCE.Forms.InputPanel();
            this.components.Add(this.inputPanel1);
            this.panel2 = new System.Windows.Forms.Panel();
            this.tSearch = new System.Windows.Forms.TextBox();
            this.listBox = new System.Windows.Forms.ListBox();
            this.bCancel = new System.Windows.Forms.Button();
            this.bOk = new System.Windows.Forms.Button();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.iOrdina);
            // 
            // iOrdina
            // 
            this.iOrdina.MenuItems.Add(this.iDescrizione);
            this.iOrdina.MenuItems.Add(this.iCodice);
            this.iOrdina.Text = "Ordina";
            // 
            // iDescrizione
            // 
            this.iDescrizione.Checked = true;
            this.iDescrizione.Text = "Descrizione";
            this.iDescrizione.Click += new System.EventHandler(this.iDescrizione_Click);
            // 
            // iCodice
            // 
            this.iCodice.Text = "Codice";
            this.iCodice.Click += new System.EventHandler(this.iCodice_Click);
            // 
            // inputPanel1
            // 
            this.inputPanel1.EnabledChanged += new System.EventHandler(this.inputPanel1_EnabledChanged);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.tSearch);
            this.panel2.Controls.Add(this.listBox);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(240, 220);
            // 
            // tSearch
            // 
            this.tSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.tSearch.Location = new System.Drawing.Point(6, 7);
            this.tSearch.Name = "tSearch";
            this.tSearch.Size = new System.Drawing.Size(228, 23);
            this.tSearch.TabIndex = 12;
            this.tSearch.TextChanged += new System.EventHandler(this.tSearch_TextChanged);
            // 
            // listBox
            // 
            this.listBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.listBox.Location = new System.Drawing.Point(6, 36);
            this.listBox.Name = "listBox";
            this.listBox.Size = new System.Drawing.Size(228, 162);
            this.listBox.TabIndex = 9;
            this.listBox.SelectedIndexChanged += new System.EventHandler(this.listBox_SelectedIndexChanged);
            // 
            // bCancel
            // 
            this.bCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bCancel.Location = new System.Drawing.Point(122, 226);
            this.bCancel.Name = "bCancel";
            this.bCancel.Size = new System.Drawing.Size(84, 22);
            this.bCancel.TabIndex = 13;
            this.bCancel.Text = "Cancel";
            
            // 
            // bOk
            // 
            this.bOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.bOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bOk.Location = new System.Drawing.Point(32, 226);
            this.bOk.Name = "bOk";
            this.bOk.Size = new System.Drawing.Size(84, 22);
            this.bOk.TabIndex = 12;
            this.bOk.Text = "Ok";
            
            // 
            // SearchDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.bCancel);
            this.Controls.Add(this.bOk);
            this.Controls.Add(this.panel2);

            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "SearchDialog";
            this.Text = "EasyBill";
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
