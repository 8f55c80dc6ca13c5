/*
 * Shows the tables of one room as a paged grid of buttons and decides what a tap on a table does.
 * The current mode decides it. Normal mode opens the order dialog, Libera mode frees a table after
 * a question, and the join and split modes collect buttons into tableCache until Conferma sends
 * them to RemoteService. Server refreshes go through RefreshData, which re-applies the checked
 * mode, rebuilds the panel and updates each button, while paging and room changes only rebuild or
 * update locally. LoadData fills the room list after construction, and the global key hook is
 * attached only while the form is active.
 */
namespace EasyBill.Forms
{
    using System;
    using System.Drawing;
    using System.Collections;
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.Windows.Forms;

    using EasyBill.Model;
    using EasyBill.Forms.Utils;
    using EasyBill.Forms.Buttons;
    using EasyBill.Forms.Panels;
    using EasyBill.Forms.Keyboard;

    using EasyBill.Comunication;

    public class TableForm : Form
    {
        private bool bLiberaEnabled = false;  //abilita pressione su bottone tavoli per pulirli
        private bool bConfermaArmed = false;  // abilita pressione pulsanti "Conferma"/"Annulla"
        /// <summary>
        /// Index last handled by comboRooms_SelectedIndexChanged; it starts at 0.
        /// </summary>
        private int currentSelRoom;
        private AboutDialog aboutDialog = new AboutDialog();
        private OrderDialog orderDialog = new OrderDialog();
        /// <summary>
        /// Buttons picked in the current join or split; confirm or rollback empties it.
        /// </summary>
        private List<TableButton> tableCache = new List<TableButton>();
        private TableButton selectedTableButton = null;
        /// <summary>
        /// First free table picked in a join.
        /// </summary>
        private TableButton selectedUnionKeyTable = null;
        private Hashtable unionTableMap = new Hashtable();

        /// <summary>
        /// Largest scale factor seen in TableForm_Resize; it starts at zero.
        /// </summary>
        private Size myAutoScaleFactor;
        /// <summary>
        /// Per-button size computed by ReCalcTableButtonSize and applied to every button in
        /// PopulateButtonPanel.
        /// </summary>
        private Size tableButtonSize;

        private IContainer components = null;
        private MainMenu BottomMenu;
        private MenuItem iProgramma;
        private MenuItem iChiudi;
        private MenuItem iSeparator;
        private MenuItem iPulSala;
        private MenuItem iFunzioni;
        private MenuItem iConto;
        private MenuItem iUnione;
        private MenuItem iDivisione;
        private MenuItem iHelp;
        private MenuItem iInfo;
        private Panel pnlTop;
        private ComboBox comboRooms;
        private Button bLibera;
        private Button bAggSala;
        private Panel pnlBottom;
        private Button bConferma;
        private Label lDescrBottom;
        private ImageButton bPageNext;
        private ImageButton bPagePrev;
        private ButtonScrollPanel mainPanel;


        /// <summary>
        /// Builds the controls first, because the button size calculation reads the panel sizes and
        /// grid settings set there.
        /// </summary>
        public TableForm()
        {
            InitializeComponent();
            this.Text = DataManager.GetInstance().GetApplName();
            // A zero minor OS version gets a maximized form with no minimize box.
            // TableForm_Closing uses the same test to turn closing into a full exit.
            if (Environment.OSVersion.Version.Minor == 0)
            {
                this.WindowState = FormWindowState.Maximized;
                this.MaximizeBox = false;
                this.MinimizeBox = false;
            }
            else
            {
                this.MaximizeBox = false;
                this.MinimizeBox = true;
            }
            ReCalcTableButtonSize();
        }
        /// <summary>
        /// Fits the button grid to the primary screen. Columns stay at MaxCol, each button's height
        /// is about 82.76% of its width, and MaxRow becomes as many rows as fit between the menu,
        /// the top and bottom panels and their borders.
        /// </summary>
        private void ReCalcTableButtonSize()
        {


            Size mySz = this.Size;
            mySz.Width = Screen.PrimaryScreen.Bounds.Width - 2;
            mySz.Height = Screen.PrimaryScreen.Bounds.Height - 51;
            // 26 - top 1 - down 1
            int myPnlHeight = mySz.Height - (26 + this.pnlTop.Height + 1 + this.pnlBottom.Height + 1);
            // With a 240x320 screen and the designer sizes, the width is 238 and the panel height
            // is 269-(26+23+1+36+1)=182. Button width is (238-4*8)/7=29 and height is 82.76% of
            // 29, rounded to 24, so MaxRow is (182-4)/(24+4)=6.
            tableButtonSize.Width = (mySz.Width - (this.mainPanel.Separator * (this.mainPanel.MaxCol + 1))) / this.mainPanel.MaxCol;
            tableButtonSize.Height = Convert.ToInt32((82.76 * tableButtonSize.Width) / 100);

            this.mainPanel.MaxRow = (myPnlHeight - mainPanel.Separator) / (tableButtonSize.Height + this.mainPanel.Separator);

        }

        /// <summary>
        /// Fills the room combo. With at least one room it selects the first and does a server
        /// refresh; with none, the room and table actions stay disabled. Selecting index 0 here
        /// does not rebuild through comboRooms_SelectedIndexChanged, since currentSelRoom starts at
        /// 0 and matches, so RefreshData does the rebuild instead.
        /// </summary>
        public void LoadData()
        {
            foreach (KeyValuePair<int, Room> kp in EasyBill.Model.DataManager.GetInstance().Rooms)
            {
                this.comboRooms.Items.Add(kp.Value);
            }
            if (comboRooms.Items.Count > 0 && comboRooms.SelectedIndex < 0)
                comboRooms.SelectedIndex = 0;

            if (EasyBill.Model.DataManager.GetInstance().Rooms.Count > 0)
            {
                Room r = (Room)comboRooms.Items[comboRooms.SelectedIndex];
                r.GetTables();
            }
            if (EasyBill.Model.DataManager.GetInstance().Rooms.Count > 0)
                RefreshData(true);
            else
            {
                this.bAggSala.Enabled = false;
                this.iUnione.Enabled = false;
                this.iDivisione.Enabled = false;
                this.bLibera.Enabled = false;
                this.iConto.Enabled = false;
                this.iPulSala.Enabled = false;
                this.bPageNext.Enabled = false;
                this.bPagePrev.Enabled = false;

            }
        }
        
        /// <summary>
        /// With serverRefresh it shows a status text, reloads tables through RemoteService,
        /// re-applies the checked mode and rebuilds the panel. Either way it then hides the status
        /// text and updates the arrows and buttons.
        /// </summary>
        private void RefreshData(Boolean serverRefresh)
        {
            if (serverRefresh)
            {
                lDescrBottom.Visible = true;
                lDescrBottom.Text = "AGGIORNAMENTO TAVOLI";
                // Refresh paints the label now, before the blocking server call.
                lDescrBottom.Refresh();
                EasyBill.Comunication.RemoteService.GetInstance().RefreshTables();
                // Re-clicking the checked mode runs RollbackUnionTable when a join or split is
                // armed. This resets the picks and empties tableCache before the buttons they
                // belong to are replaced.
                if (this.iConto.Checked)
                    this.iFunzioneSubItem_Click(this.iConto, new EventArgs());
                else if (this.iDivisione.Checked)
                    this.iFunzioneSubItem_Click(this.iDivisione, new EventArgs());
                else if (this.iUnione.Checked)
                    this.iFunzioneSubItem_Click(this.iUnione, new EventArgs());
                this.PopulateButtonPanel();
                Messages.Beep();

            }
            // check data
            if (comboRooms.Items.Count > 0 && comboRooms.SelectedIndex < 0)
                comboRooms.SelectedIndex = 0;
            lDescrBottom.Text = "";
            lDescrBottom.Refresh();
            lDescrBottom.Visible = false;
            RefreshTablePanel(serverRefresh);
        }
        

        /// <summary>
        /// Rebuilds every button of the selected room; a null room or table list returns early and
        /// leaves the panel empty. Layout is suspended only once there are buttons to add.
        /// </summary>
        private void PopulateButtonPanel()
        {
            mainPanel.ClearButtons();
            Room selRoom = (Room)comboRooms.SelectedItem;
            if (selRoom == null)
                return;
            // table load
            List<Table> tables = selRoom.GetTables();
            if (tables == null)
                return;
            
            this.SuspendLayout();
            foreach (Table table in tables)
            {
                TableButton b = new TableButton(table);
                // These scale lines are overwritten by the Size assignment below, so only
                // tableButtonSize sets the final size.
                b.Height = b.Height * myAutoScaleFactor.Height;
                b.Width  = b.Width * myAutoScaleFactor.Width;
                b.Size = tableButtonSize;
                b.Text = table.ToString();
                b.TabStop = false;
                this.mainPanel.AddButton(b);
                b.Click += new EventHandler(this.iTableButton_Selected);
            }
            this.ResumeLayout();
        }
        
        /// <summary>
        /// Both arrows are disabled first, then each is enabled only when mainPanel reports a page
        /// in its direction. UpdateTable is then called on each TableButton in the panel, with
        /// serverUpdate passed through.
        /// </summary>
        private void RefreshTablePanel(Boolean serverUpdate)
        {
            this.bPageNext.Enabled = false;
            this.bPagePrev.Enabled = false;
            if (mainPanel.HasNext())
                this.bPageNext.Enabled = true;
            
            if (mainPanel.HasPrev())
                this.bPagePrev.Enabled = true;

            foreach (Control c in mainPanel.Controls)
            {
                if (c is TableButton) ((TableButton)c).UpdateTable(serverUpdate);
            }
        }
        
        /// <summary>
        /// Toggles Libera mode, with the red background as the on state. Turning it on sets
        /// bLiberaEnabled and disables the join, split, bill, clean and room refresh actions;
        /// turning it off clears the colour and flag and enables them again.
        /// </summary>
        private void bLibera_Click(object sender, EventArgs e)
        {
            Messages.Beep();
            if (this.bLibera.BackColor.Equals(Color.Red))
            {
                this.bLibera.BackColor = Color.Empty;
                this.bLiberaEnabled = false;
                this.iUnione.Enabled = true;
                this.iDivisione.Enabled = true;
                this.iConto.Enabled = true;
                this.iPulSala.Enabled = true;
                this.bAggSala.Enabled = true;

            }
            else
            {
                this.bLiberaEnabled = true;
                this.bLibera.BackColor = Color.Red;
                this.iUnione.Enabled = false;
                this.iDivisione.Enabled = false;
                this.iConto.Enabled = false;
                this.iPulSala.Enabled = false;
                this.bAggSala.Enabled = false;

            }
        }
        
        /// <summary>
        /// Confirm sends the cached tables to the server; BeginInvoke lets the status label paint
        /// before the remote call blocks. With no table picked yet it does nothing.
        /// </summary>
        private void bConferma_Click(object sender, EventArgs e)
        {
            Messages.Beep();
            if (tableCache.Count == 0)
                return;
            // disable button
            this.bConferma.Visible = false;
            this.lDescrBottom.Visible = true;
            lDescrBottom.Text = "AGGIORNAMENTO TAVOLI";
            lDescrBottom.Refresh();
            // Only split and join have a completion step; in their case RefreshData later hides
            // the status text.
            if (this.iDivisione.Checked)
                this.BeginInvoke(new InvokeDelegate(RemoveUnionComplete));
            else if (this.iUnione.Checked)
                this.BeginInvoke(new InvokeDelegate(UnionTableComplete));
        }
        
        #region Events

        /// <summary>
        /// Skips the rebuild when the index matches currentSelRoom, so choosing the same room again
        /// does not clear the panel.
        /// </summary>
        private void comboRooms_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (currentSelRoom != comboRooms.SelectedIndex)
            {
                Messages.Beep();
                PopulateButtonPanel();
                // Refresh label
                RefreshTablePanel(false);
                currentSelRoom = comboRooms.SelectedIndex;
            }
        }

        /// <summary>
        /// Evento su scelta della funzionalita di unione e divisione
        /// Abilita/Disabilita gli slot che non sono interessati dalla azione
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void iFunzioneSubItem_Click(object sender, EventArgs e)
        {
            // se è in corso una unione/divisione annullo
            if (this.bConfermaArmed)
                this.RollbackUnionTable();
            // The rollback above runs while the old mode is still checked, because
            // RollbackUnionTable reads those flags to restore each pick. Bill mode hides and
            // disables Conferma, and iTableButton_Selected treats a disabled Conferma as normal
            // mode.
            if (sender.Equals(this.iConto))
            {
                this.iUnione.Checked = false;
                this.iDivisione.Checked = false;
                this.iConto.Checked = true;
                this.bConferma.Visible = false;
                this.bConferma.Enabled = false;
                this.bConfermaArmed = false;

                this.bLibera.Enabled = true;
                this.comboRooms.Enabled = true;
            }
            else if (sender.Equals(this.iUnione))
            {
                // Join and split both show Conferma and lock Libera and the room combo, so picks
                // stay on one room until they are confirmed or rolled back.
                this.iUnione.Checked = true;
                this.iConto.Checked = false;
                this.iDivisione.Checked = false;
                this.bConferma.Visible = true;
                this.bConferma.Enabled = true;
                this.bConfermaArmed = true;

                this.bLibera.Enabled = false;
                this.comboRooms.Enabled = false;
            }
            else if (sender.Equals(this.iDivisione))
            {
                this.iDivisione.Checked = true;
                this.iConto.Checked = false;
                this.iUnione.Checked = false;
                this.bConferma.Visible = true;
                this.bConferma.Enabled = true;
                this.bConfermaArmed = true;

                this.bLibera.Enabled = false;
                this.comboRooms.Enabled = false;
            }
        }

        /// <summary>
        /// SwitchUnion toggles the button's style. Any style other than Rectangle counts as picked
        /// and is cached, so tapping a picked table again removes it.
        /// </summary>
        private void AddUnionTableCache()
        {
            this.selectedTableButton.SwitchUnion();
            if (this.selectedTableButton.ButtonStyle != ColorButton.ButtonStyles.Rectangle)
            {
                tableCache.Add(this.selectedTableButton);
            }
            else
            {
                tableCache.Remove(this.selectedTableButton);
            }
        }

        /// <summary>
        /// Runs through BeginInvoke after the status label is shown. A failed union only shows an
        /// error, and the refresh still runs. RefreshData re-clicks the still checked join mode,
        /// which rolls back the picks and empties tableCache; the switch to bill mode then finds
        /// nothing left to roll back.
        /// </summary>
        private void UnionTableComplete()
        {
            if (tableCache.Count == 0)
                return;
            if (!RemoteService.GetInstance().TableUnion(tableCache))
                Messages.ShowError(Messages.UNION_ERROR);
            // Refresh esplicito tavoli
            if (tableCache.Count > 0)
                RefreshData(true);
            tableCache.Clear();
            iFunzioneSubItem_Click(this.iConto, new EventArgs());

        }

        /// <summary>
        /// A button clicked twice is added only once.
        /// </summary>
        private void RemoveUnionTableCache()
        {
            this.selectedTableButton.ButtonStyle = ColorButton.ButtonStyles.Rectangle;
            if (!tableCache.Contains(this.selectedTableButton))
                tableCache.Add(this.selectedTableButton);
        }

        /// <summary>
        /// Split counterpart of UnionTableComplete: it uses TableDivision, with the same error,
        /// refresh and return to bill mode.
        /// </summary>
        private void RemoveUnionComplete()
        {
            if (tableCache.Count == 0)
                return;
            if (!RemoteService.GetInstance().TableDivision(tableCache))
                Messages.ShowError(Messages.DIVISION_ERROR);
            // Refresh esplicito tavoli
            if (tableCache.Count > 0)
                RefreshData(true);

            tableCache.Clear();
            iFunzioneSubItem_Click(this.iConto, new EventArgs());
        }

        /// <summary>
        /// Undoes picks according to the mode. In split mode, picked buttons had been set to
        /// Rectangle and go back to RectangleDisabled; in join mode they go back to Rectangle. It
        /// must run before the mode flags change.
        /// </summary>
        private void RollbackUnionTable()
        {
            if (tableCache.Count == 0)
                return;
            foreach (TableButton c in tableCache)
            {
                if (this.iDivisione.Checked) c.ButtonStyle = ColorButton.ButtonStyles.RectangleDisabled;
                else if (this.iUnione.Checked) c.ButtonStyle = ColorButton.ButtonStyles.Rectangle;
            }
            tableCache.Clear();
        }

        /// <summary>
        /// After a page change, RefreshTablePanel(false) updates the arrows and the buttons now
        /// shown.
        /// </summary>
        private void bPageNext_Click(object sender, EventArgs e)
        {
            Messages.Beep();
            mainPanel.NextPage();
            RefreshTablePanel(false);
        }

        private void bPagePrev_Click(object sender, EventArgs e)
        {
            Messages.Beep();
            mainPanel.PrevPage();
            RefreshTablePanel(false);
        }

        /// <summary>
        /// Hides Conferma while a join or split is armed, then does a full server refresh, which
        /// re-applies the checked mode.
        /// </summary>
        private void bAggSala_Click(object sender, EventArgs e)
        {
            Messages.Beep();
            // disable button
            if (this.bConfermaArmed)
            {
                this.bConferma.Visible = false;
            }
            RefreshData(true);
        }

        private void iPulSala_Click(object sender, EventArgs e)
        {
            // BeginInvoke defers the cleaning question until the menu click has returned.
            this.BeginInvoke(new InvokeDelegate(CleanRoomsServer));
        }

        private void iInfo_Click(object sender, EventArgs e)
        {

            aboutDialog.Owner = this;
            // Modal; Show afterwards makes this form visible again.
            aboutDialog.ShowDialog();
            this.Show();

        }

        /// <summary>
        /// Routes a tap by mode. Normal mode (Libera off, Conferma disabled) opens the order dialog
        /// unless the table is in UNION state. Libera mode frees a table only in ORDERTOFREEBILL
        /// state, after a question. With Conferma visible, a join picks only FREE tables and a
        /// split picks only UNION ones.
        /// </summary>
        private void iTableButton_Selected(object sender, EventArgs e)
        {
            TableButton myTableButton = (TableButton)sender;
            selectedTableButton = myTableButton;
            if (!this.bLiberaEnabled && !this.bConferma.Enabled && !selectedTableButton.GetState().Equals(Table.UNION))
            {
                orderDialog.SelTable = myTableButton.Table;
                lDescrBottom.Visible = true;
                lDescrBottom.Text = "Connessione Server...";
                lDescrBottom.Refresh();

                orderDialog.ShowDialog();
                lDescrBottom.Visible = false;
                
                // A non-null SelTable is put on the button and serialized. A null one discards the
                // dialog and creates a fresh one for the next tap.
                if (orderDialog.SelTable != null)
                {
                    myTableButton.Table = orderDialog.SelTable;
                    myTableButton.UpdateTable(false);
                    BaseData.Serialize(orderDialog.SelTable);
                }
                else
                {
                    orderDialog.Dispose();
                    orderDialog = new OrderDialog();
                    this.Show();
                }
            }
            else if (this.bLiberaEnabled)
            {
                if (selectedTableButton.GetState().Equals(Table.ORDERTOFREEBILL))
                {
                    System.Windows.Forms.DialogResult result = Messages.ShowQuestion("Liberare il tavolo nr.  " + selectedTableButton.Table.Code.ToString());
                    if (result == DialogResult.Yes)
                    {
                        if (RemoteService.GetInstance().TableFree(selectedTableButton.Table))
                        {
                            // On success it leaves Libera mode through its own click handler,
                            // which enables the actions again, then reloads from the server.
                            this.bLibera_Click(this.bLibera, new EventArgs());
                            RefreshData(true);
                        }
                        else
                        {
                            Messages.ShowError("Non è stato possibile liberare il tavolo nr.  " + selectedTableButton.Table.Code.ToString());
                        }
                    }
                }
            }
            else if (this.bConferma.Visible)
            {
                // se stiamo unendo o dividendo
                if (this.iUnione.Checked)
                {
                    // se è libero lo aggiungo altrimenti niente...
                    if (selectedTableButton.GetState().Equals(Table.FREE))
                    {
                        // Only the first free table picked is kept as the key table.
                        if (this.selectedUnionKeyTable == null)
                            this.selectedUnionKeyTable = this.selectedTableButton;
                        // ok aggiungo
                        AddUnionTableCache();
                    }
                }
                else if (this.iDivisione.Checked)
                {
                    // se è unito lo aggiungo altrimenti niente...
                    if (selectedTableButton.GetState().Equals(Table.UNION))
                    {
                        // ok aggiungo
                        RemoveUnionTableCache();
                    }
                }
            }
        }

        /// <summary>
        /// Saves the comanda code and the room state before disposing, then stops the global key
        /// hook and exits the application.
        /// </summary>
        private void iChiudi_Click(object sender, EventArgs e)
        {
            // salviamo il codice comanda e lo stato attuale delle sale
            DataManager.GetInstance().SaveCodeComanda();
            DataManager.GetInstance().SaveTablesState();
            this.Dispose(true);
            HookKeys.GetInstance().Stop();
            Application.Exit();
        }

        #endregion

        #region Keyboard management

        /// <summary>
        /// Virtual key codes from the hook: the left and right arrows turn pages only when one
        /// exists.
        /// </summary>
        private void TableFormHookEvent(HookEventArgs e, KeyBoardInfo keyBoardInfo)
        {
            switch (keyBoardInfo.vkCode)
            {
                // Key 0xc4 runs the same room cleaning as the menu item; key 0xc3 moves to the
                // next room.
                case 0xc4:
                    iPulSala_Click(this, new EventArgs());
                    break;
                case 0xc3:
                    // The room stays while the combo is locked by a join or split, or has no rooms.
                    if (comboRooms.Enabled && comboRooms.Items.Count > 0)
                    {
                        // Wraps from last to first: with 3 rooms, index 2 becomes 0. The combo
                        // change handler then rebuilds the panel.
                        int index = comboRooms.SelectedIndex;
                        if (index == (comboRooms.Items.Count - 1))
                            comboRooms.SelectedIndex = 0;
                        else
                            comboRooms.SelectedIndex = index + 1;
                    }
                    break;
                case (int)Keys.Left:
                    if (mainPanel.HasPrev()) this.bPagePrev_Click(this, new EventArgs());
                    break;

                case (int)Keys.Right:
                    if (mainPanel.HasNext()) this.bPageNext_Click(this, new EventArgs());
                    break;
                default: break;
            }
        }

        protected override void OnActivated(EventArgs e)
        {
            // The hook handler is attached only while the form is active, and the application name
            // is reapplied to the title.
            HookKeys.GetInstance().HookEvent += new HookKeys.HookEventHandler(this.TableFormHookEvent);
            base.OnActivated(e);
            this.Text = DataManager.GetInstance().GetApplName();
        }

        protected override void OnDeactivate(EventArgs e)
        {
            // Removing a new delegate works, since delegates with the same target and method
            // compare equal.
            HookKeys.GetInstance().HookEvent -= new HookKeys.HookEventHandler(this.TableFormHookEvent);
            base.OnDeactivate(e);
        }

        #endregion

        private void CleanRoomsServer()
        {
            // After a Yes, DataManager clears all data, then the panel is rebuilt from the current
            // room.
            System.Windows.Forms.DialogResult result = Messages.ShowQuestion(Messages.CLEAN_ROOMS);
            if (result == DialogResult.Yes)
            {
                EasyBill.Model.DataManager.GetInstance().CleanAll();
                Messages.ShowInfo(Messages.CLEAN_ROOMS_COMPLETE);
                // A join or split in progress drops the buttons it picked, which are rebuilt here.
                this.RollbackUnionTable();
                this.PopulateButtonPanel();
                this.RefreshTablePanel(false);
            }
        }

        /// <summary>
        /// Keeps the largest AutoScaleFactor seen. ToSize truncates, so a factor of 1.5 is stored
        /// as 1.
        /// </summary>
        private void TableForm_Resize(object sender, EventArgs e)
        {

            SizeF factor = this.AutoScaleFactor;
            if (factor.Height > myAutoScaleFactor.Height ||
                factor.Width > myAutoScaleFactor.Width)
            {
                myAutoScaleFactor = factor.ToSize();
            }
        }

        private void TableForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // On a zero minor OS version, closing is cancelled and routed to iChiudi_Click, so
            // state is saved and the application exits.
            if (Environment.OSVersion.Version.Minor == 0)
            {
                e.Cancel = true;
                this.iChiudi_Click(sender, e);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer layout. mainPanel's MaxCol 7 and Separator 4 feed ReCalcTableButtonSize, which
        /// replaces MaxRow 7; the pnlTop and pnlBottom heights of 23 and 36 are also read there.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(TableForm));
            this.BottomMenu = new MainMenu();
            this.iProgramma = new MenuItem();
            this.iChiudi = new MenuItem();
            this.iSeparator = new MenuItem();
            this.iPulSala = new MenuItem();
            this.iFunzioni = new MenuItem();
            this.iConto = new MenuItem();
            this.iUnione = new MenuItem();
            this.iDivisione = new MenuItem();
            this.iHelp = new MenuItem();
            this.iInfo = new MenuItem();
            this.pnlTop = new Panel();
            this.comboRooms = new ComboBox();
            this.bLibera = new Button();
            this.bAggSala = new Button();
            this.pnlBottom = new Panel();
            this.bConferma = new Button();
            this.lDescrBottom = new Label();
            this.mainPanel = new ButtonScrollPanel();
            this.bPageNext = new ImageButton();
            this.bPagePrev = new ImageButton();
            this.pnlTop.SuspendLayout();
            this.pnlBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // BottomMenu
            // 
            this.BottomMenu.MenuItems.Add(this.iProgramma);
            this.BottomMenu.MenuItems.Add(this.iFunzioni);
            this.BottomMenu.MenuItems.Add(this.iHelp);
            // 
            // iProgramma
            // 
            this.iProgramma.MenuItems.Add(this.iChiudi);
            this.iProgramma.MenuItems.Add(this.iSeparator);
            this.iProgramma.MenuItems.Add(this.iPulSala);
            this.iProgramma.Text = "Programma";
            // 
            // iChiudi
            // 
            this.iChiudi.Text = "Chiudi";
            this.iChiudi.Click += new EventHandler(this.iChiudi_Click);
            // 
            // iSeparator
            // 
            this.iSeparator.Text = "-";
            // 
            // iPulSala
            // 
            this.iPulSala.Text = "Pulisci Sala";
            this.iPulSala.Click += new EventHandler(this.iPulSala_Click);
            // 
            // iFunzioni
            // 
            this.iFunzioni.MenuItems.Add(this.iConto);
            this.iFunzioni.MenuItems.Add(this.iUnione);
            this.iFunzioni.MenuItems.Add(this.iDivisione);
            this.iFunzioni.Text = "Funzioni";
            // 
            // iConto
            // 
            this.iConto.Checked = true;
            this.iConto.Text = "Conto";
            this.iConto.Click += new EventHandler(this.iFunzioneSubItem_Click);
            // 
            // iUnione
            // 
            this.iUnione.Text = "Unione Tavoli";
            this.iUnione.Click += new EventHandler(this.iFunzioneSubItem_Click);
            // 
            // iDivisione
            // 
            this.iDivisione.Text = "Divisione Tavoli Uniti";
            this.iDivisione.Click += new EventHandler(this.iFunzioneSubItem_Click);
            // 
            // iHelp
            // 
            this.iHelp.MenuItems.Add(this.iInfo);
            this.iHelp.Text = "?";
            // 
            // iInfo
            // 
            this.iInfo.Text = "Informazioni";
            this.iInfo.Click += new EventHandler(this.iInfo_Click);
            // 
            // pnlTop
            // 
            this.pnlTop.Controls.Add(this.comboRooms);
            this.pnlTop.Controls.Add(this.bLibera);
            this.pnlTop.Controls.Add(this.bAggSala);
            this.pnlTop.Dock = DockStyle.Top;
            this.pnlTop.Location = new Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new Size(240, 23);
            // 
            // comboRooms
            // 
            this.comboRooms.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.comboRooms.BackColor = SystemColors.Control;
            this.comboRooms.Font = new Font("Courier New", 10F, FontStyle.Regular);
            this.comboRooms.Location = new Point(122, 0);
            this.comboRooms.Name = "comboRooms";
            this.comboRooms.Size = new Size(116, 22);
            this.comboRooms.TabIndex = 4;
            this.comboRooms.SelectedIndexChanged += new EventHandler(this.comboRooms_SelectedIndexChanged);
            // 
            // bLibera
            // 
            this.bLibera.Font = new Font("Tahoma", 8F, FontStyle.Regular);
            this.bLibera.Location = new Point(66, 0);
            this.bLibera.Name = "bLibera";
            this.bLibera.Size = new Size(56, 20);
            this.bLibera.TabIndex = 3;
            this.bLibera.Text = "Libera";
            this.bLibera.Click += new EventHandler(this.bLibera_Click);
            // 
            // bAggSala
            // 
            this.bAggSala.Font = new Font("Tahoma", 8F, FontStyle.Regular);
            this.bAggSala.Location = new Point(0, 0);
            this.bAggSala.Name = "bAggSala";
            this.bAggSala.Size = new Size(66, 20);
            this.bAggSala.TabIndex = 2;
            this.bAggSala.Text = "Agg. Sala";
            this.bAggSala.Click += new EventHandler(this.bAggSala_Click);
            // 
            // pnlBottom
            // 
            this.pnlBottom.Controls.Add(this.bConferma);
            this.pnlBottom.Controls.Add(this.lDescrBottom);
            this.pnlBottom.Controls.Add(this.bPageNext);
            this.pnlBottom.Controls.Add(this.bPagePrev);
            this.pnlBottom.Dock = DockStyle.Bottom;
            this.pnlBottom.Location = new Point(0, 232);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Size = new Size(240, 36);
            // 
            // bConferma
            // 
            this.bConferma.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.bConferma.BackColor = Color.FromArgb(128, 255, 128);
            this.bConferma.Enabled = false;
            this.bConferma.Location = new Point(3, 13);
            this.bConferma.Name = "bConferma";
            this.bConferma.Size = new Size(72, 22);
            this.bConferma.TabIndex = 26;
            this.bConferma.Text = "Conferma";
            this.bConferma.Visible = false;
            this.bConferma.Click += new EventHandler(this.bConferma_Click);
            // 
            // lDescrBottom
            // 
            this.lDescrBottom.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.lDescrBottom.Font = new Font("Courier New", 9F, FontStyle.Regular);
            this.lDescrBottom.ForeColor = SystemColors.ControlDark;
            this.lDescrBottom.Location = new Point(39, 12);
            this.lDescrBottom.Name = "lDescrBottom";
            this.lDescrBottom.Size = new Size(160, 22);
            this.lDescrBottom.Visible = false;
            // 
            // mainPanel
            // 
            this.mainPanel.Dock = DockStyle.Fill;
            this.mainPanel.Location = new Point(0, 23);
            this.mainPanel.MaxCol = 7;
            this.mainPanel.MaxRow = 7;
            this.mainPanel.Name = "mainPanel";
            this.mainPanel.Separator = 4;
            this.mainPanel.Size = new Size(240, 209);
            // 
            // bPageNext
            // 
            this.bPageNext.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.bPageNext.BackColor = SystemColors.ControlDarkDark;
            this.bPageNext.ForeColor = SystemColors.ControlDarkDark;
            this.bPageNext.Image = ((Image)(resources.GetObject("bPageNext.Image")));
            this.bPageNext.ImageDisabled = ((Image)(resources.GetObject("bPageNext.ImageDisabled")));
            this.bPageNext.Location = new Point(216, 13);
            this.bPageNext.Name = "bPageNext";
            this.bPageNext.Size = new Size(14, 10);
            this.bPageNext.TabIndex = 29;
            this.bPageNext.Click += new EventHandler(this.bPageNext_Click);
            // 
            // bPagePrev
            // 
            this.bPagePrev.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.bPagePrev.BackColor = SystemColors.ControlDarkDark;
            this.bPagePrev.ForeColor = SystemColors.ControlDarkDark;
            this.bPagePrev.Image = ((Image)(resources.GetObject("bPagePrev.Image")));
            this.bPagePrev.ImageDisabled = ((Image)(resources.GetObject("bPagePrev.ImageDisabled")));
            this.bPagePrev.Location = new Point(201, 13);
            this.bPagePrev.Name = "bPagePrev";
            this.bPagePrev.Size = new Size(14, 10);
            this.bPagePrev.TabIndex = 28;
            this.bPagePrev.Click += new EventHandler(this.bPagePrev_Click);
            // 
            // TableForm
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(240, 268);
            this.Controls.Add(this.mainPanel);
            this.Controls.Add(this.pnlBottom);
            this.Controls.Add(this.pnlTop);
            this.KeyPreview = true;
            this.Menu = this.BottomMenu;
            this.Name = "TableForm";
            this.Text = "EasyBill";
            this.Closing += new CancelEventHandler(this.TableForm_Closing);
            this.Resize += new EventHandler(this.TableForm_Resize);
            this.pnlTop.ResumeLayout(false);
            this.pnlBottom.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
