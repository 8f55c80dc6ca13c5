using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using EasyBill.Comunication;
using EasyBill.Comunication.Socket;
using EasyBill.Forms.Buttons;
using EasyBill.Forms.Panels;
using EasyBill.Forms.Utils;
using EasyBill.Model;
using EasyBill.Model.Instances;
using EasyBill.Model.Instances.Menu;
using MenuA = EasyBill.Model.Menu.MenuA;
using MenuManager = EasyBill.Model.Menu.MenuManager;
using MenuItem = System.Windows.Forms.MenuItem;
using Message = EasyBill.Model.Message;

namespace EasyBill.Forms
{
    /// <summary>
    /// A table's order: opened from the server each time it is shown, it takes articles, set
    /// menus, variants and messages, sends the order and asks for the bill.
    /// </summary>
    public class OrderDialog : Form
    {
        private Table selTable;
        private MenuManager menuManager = new MenuManager();
        /// <summary>
        /// The order line of each row of the order list.
        /// </summary>
        private List<ArticleInstance> rowLines = new List<ArticleInstance>();

        private System.ComponentModel.IContainer components = null;
        private MainMenu mainMenu1;
        private MenuItem iComanda;
        private MenuItem iInvia;
        private MenuItem iConto;
        private MenuItem iTotale;
        private MenuItem iPulisci;
        private MenuItem iSeparator;
        private MenuItem iChiudi;
        private MenuItem iModifica;
        private MenuItem iVarianti;
        private MenuItem iVariante;
        private MenuItem iCon;
        private MenuItem iSenza;
        private MenuItem iMolto;
        private MenuItem iPoco;
        private MenuItem iMessaggi;
        private MenuItem iSeparatore;
        private MenuItem iElimina;
        private MenuItem iStorno;
        private MenuItem iCerca;
        private ComboBox comboCategories;
        private ButtonScrollPanel pnlArticles;
        private ListBox lbArticles;
        private Button bPagePrev;
        private Button bPageNext;
        private ListBox lbOrder;

        public OrderDialog()
        {
            InitializeComponent();

            this.Text = DataManager.GetInstance().GetApplName();
            if (Environment.OSVersion.Version.Minor == 0)
            {
                this.WindowState = FormWindowState.Maximized;
            }
            this.MaximizeBox = false;
            this.MinimizeBox = false;

            foreach (DataManager.CONTO conto in Enum.GetValues(typeof(DataManager.CONTO)))
            {
                MenuItem item = new MenuItem();
                item.Text = conto.ToString();
                item.Tag = conto;
                item.Click += new EventHandler(this.iContoType_Click);
                this.iConto.MenuItems.Add(item);
            }

            foreach (Category category in DataManager.GetInstance().Categories)
                this.comboCategories.Items.Add(category);
            foreach (MenuA menu in DataManager.GetInstance().Menus)
                this.comboCategories.Items.Add(menu);
            if (this.comboCategories.Items.Count > 0)
                this.comboCategories.SelectedIndex = 0;
        }

        /// <summary>
        /// The table of the order; null after the dialog when the table could not be opened.
        /// </summary>
        public Table SelTable
        {
            get { return selTable; }
            set { selTable = value; }
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (this.Visible)
            {
                this.Text = DataManager.GetInstance().GetApplName();
                this.lbOrder.Items.Clear();
                this.BeginInvoke(new InvokeDelegate(OpenTable));
            }
        }

        /// <summary>
        /// Reads the table's sent lines from the server, recounts the set menus and asks the covers
        /// of an empty table.
        /// </summary>
        private void OpenTable()
        {
            if (!RemoteService.GetInstance().TableOpen(selTable))
            {
                Messages.ShowError(Messages.COMM_GENERIC_ERROR);
                selTable = null;
                this.Close();
                return;
            }
            menuManager.Clean();
            selTable.ReconstructMenu(menuManager);

            if (!AskCovers())
            {
                this.Close();
                return;
            }
            RefreshOrderList(null);
        }

        /// <summary>
        /// A table with no lines and a cover article gets one line of covers; false when the
        /// waiter gives up.
        /// </summary>
        private bool AskCovers()
        {
            int code;
            Article cover;
            if (selTable.UserSelectedList.Count > 0 || !int.TryParse(selTable.CoverArticle, out code)
                || !DataManager.GetInstance().Articles.TryGetValue(code, out cover))
                return true;

            using (CoverDialog dialog = new CoverDialog())
            {
                dialog.SetCovers(selTable.Places);
                while (dialog.ShowDialog() == DialogResult.OK)
                {
                    int covers = dialog.GetCovers();
                    if (covers > 0)
                    {
                        ArticleInstance line = new ArticleInstance(cover);
                        line.Count = covers;
                        selTable.UserSelectedList.Add(line);
                        return true;
                    }
                    Messages.ShowError(Messages.COVERNUM_ERROR);
                }
            }
            return false;
        }

        #region articles

        private void comboCategories_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.pnlArticles.ClearButtons();
            this.lbArticles.Items.Clear();

            Category category = this.comboCategories.SelectedItem as Category;
            MenuA menu = this.comboCategories.SelectedItem as MenuA;
            bool list = category != null && category.Type == Category.COMBO_TYPE;
            this.lbArticles.Visible = list;
            this.pnlArticles.Visible = !list;

            if (list)
            {
                foreach (Article article in category.DescSortArticles)
                    this.lbArticles.Items.Add(article);
            }
            else if (category != null)
            {
                foreach (Article article in category.CodeSortArticles)
                    AddArticleButton(new ArticleButton(article));
            }
            else if (menu != null)
            {
                foreach (EasyBill.Model.Menu.MenuItem item in menu.Items)
                    AddArticleButton(new ArticleButton(item));
            }
            RefreshPageButtons();
        }

        private void AddArticleButton(ArticleButton button)
        {
            button.Size = new Size(76, 26);
            button.Text = button.Article.ToString();
            button.TabStop = false;
            button.Click += new EventHandler(this.ArticleButton_Click);
            this.pnlArticles.AddButton(button);
        }

        private void RefreshPageButtons()
        {
            this.bPagePrev.Enabled = this.pnlArticles.Visible && this.pnlArticles.HasPrev();
            this.bPageNext.Enabled = this.pnlArticles.Visible && this.pnlArticles.HasNext();
        }

        private void bPagePrev_Click(object sender, EventArgs e)
        {
            Messages.Beep();
            this.pnlArticles.PrevPage();
            RefreshPageButtons();
        }

        private void bPageNext_Click(object sender, EventArgs e)
        {
            Messages.Beep();
            this.pnlArticles.NextPage();
            RefreshPageButtons();
        }

        private void ArticleButton_Click(object sender, EventArgs e)
        {
            Messages.Beep();
            ArticleButton button = (ArticleButton)sender;
            if (button.IsMenuItem)
                AddMenuItem(button.MenuItem);
            else
                AddArticle(button.Article);
        }

        private void lbArticles_Click(object sender, EventArgs e)
        {
            Article article = this.lbArticles.SelectedItem as Article;
            if (article == null)
                return;
            Messages.Beep();
            AddArticle(article);
        }

        /// <summary>
        /// Adds a line of the article, or one more to the last line when that is an unsent line
        /// like it, neither storno nor of a set menu.
        /// </summary>
        private void AddArticle(Article article)
        {
            ArticleInstance line = new ArticleInstance(article);
            List<ArticleInstance> lines = selTable.UserSelectedList;
            ArticleInstance last = lines.Count > 0 ? lines[lines.Count - 1] : null;
            if (last != null && !last.Exported && !last.Storno && last.MenuItemInstance == null && line.IsSimilarTo(last))
            {
                last.Count++;
                line = last;
            }
            else
            {
                lines.Add(line);
            }
            RefreshOrderList(line);
        }

        /// <summary>
        /// Adds an article of a set menu; past the menu's limit the waiter may start a new serving
        /// of the menu.
        /// </summary>
        private void AddMenuItem(EasyBill.Model.Menu.MenuItem item)
        {
            MenuA menu = DataManager.GetInstance().GetMenu(item.IdMenu);
            ArticleInstance line = new ArticleInstance(new MenuItemInstance(item));
            if (!menuManager.AddArticleInstance(menu, line, false))
            {
                if (Messages.ShowQuestion(Messages.NEW_MENU) != DialogResult.Yes)
                    return;
                if (!menuManager.AddArticleInstance(menu, line, true))
                    return;
            }
            selTable.UserSelectedList.Add(line);
            RefreshOrderList(line);
        }

        private void iCerca_Click(object sender, EventArgs e)
        {
            Messages.Beep();
            using (SearchDialog search = new SearchDialog())
            {
                if (this.lbArticles.Visible)
                    search.SetListCollection(this.lbArticles.Items);
                else
                    search.SetList(new List<BaseData>(DataManager.GetInstance().Articles.Values));
                if (search.ShowDialog() != DialogResult.OK)
                    return;
                Article article = search.GetSelectedItem() as Article;
                if (article != null)
                    AddArticle(article);
            }
        }

        #endregion

        #region order lines

        /// <summary>
        /// Lists every line and, under it, its variants and messages, and selects the row of the
        /// given line.
        /// </summary>
        private void RefreshOrderList(ArticleInstance select)
        {
            this.lbOrder.BeginUpdate();
            this.lbOrder.Items.Clear();
            this.rowLines.Clear();
            int selected = -1;
            foreach (ArticleInstance line in selTable.UserSelectedList)
            {
                if (line == select)
                    selected = this.lbOrder.Items.Count;
                AddRow(line, line);
                foreach (VariantInstance variant in line.SelVariants)
                    AddRow(variant, line);
                foreach (MessageInstance message in line.SelMessages)
                    AddRow(message, line);
            }
            this.lbOrder.EndUpdate();
            if (selected >= 0)
                this.lbOrder.SelectedIndex = selected;
        }

        private void AddRow(BaseDataInstance row, ArticleInstance line)
        {
            this.lbOrder.Items.Add(row);
            this.rowLines.Add(line);
        }

        private ArticleInstance SelectedLine()
        {
            int index = this.lbOrder.SelectedIndex;
            return index >= 0 ? this.rowLines[index] : null;
        }

        /// <summary>
        /// The selected line when it can still be changed: unsent and not a spacer.
        /// </summary>
        private ArticleInstance EditableLine()
        {
            ArticleInstance line = SelectedLine();
            if (line == null || line.Exported || line.IsSpacer)
                return null;
            return line;
        }

        private static BaseData Search(IEnumerable<BaseData> items)
        {
            using (SearchDialog search = new SearchDialog())
            {
                search.SetList(new List<BaseData>(items));
                if (search.ShowDialog() != DialogResult.OK)
                    return null;
                return search.GetSelectedItem();
            }
        }

        private void iVariant_Click(object sender, EventArgs e)
        {
            Messages.Beep();
            ArticleInstance line = EditableLine();
            if (line == null)
                return;
            Variant variant = Search(DataManager.GetInstance().Variants) as Variant;
            if (variant == null)
                return;

            VariantInstance instance = new VariantInstance(variant);
            if (sender == this.iCon)
                instance.Modifier = VariantInstance.CON;
            else if (sender == this.iSenza)
                instance.Modifier = VariantInstance.SENZA;
            else if (sender == this.iMolto)
                instance.Modifier = VariantInstance.MOLTO;
            else if (sender == this.iPoco)
                instance.Modifier = VariantInstance.POCO;

            if (!line.AddVariant(instance))
                Messages.ShowError(Messages.MAX_VARIANTS);
            RefreshOrderList(line);
        }

        private void iMessaggi_Click(object sender, EventArgs e)
        {
            Messages.Beep();
            ArticleInstance line = EditableLine();
            if (line == null)
                return;
            Message message = Search(DataManager.GetInstance().Messages) as Message;
            if (message == null)
                return;
            if (!line.AddMessage(new MessageInstance(message)))
                Messages.ShowError(Messages.MAX_MESSAGES);
            RefreshOrderList(line);
        }

        private void iSeparatore_Click(object sender, EventArgs e)
        {
            Messages.Beep();
            ArticleInstance spacer = new ArticleInstance();
            spacer.IsSpacer = true;
            selTable.UserSelectedList.Add(spacer);
            RefreshOrderList(spacer);
        }

        /// <summary>
        /// Removes the selected unsent line, or the selected variant or message from its line; the
        /// storno mark goes only with its whole line.
        /// </summary>
        private void iElimina_Click(object sender, EventArgs e)
        {
            Messages.Beep();
            ArticleInstance line = SelectedLine();
            if (line == null || line.Exported)
                return;
            object row = this.lbOrder.SelectedItem;
            if (row is VariantInstance)
            {
                line.RemoveVariant((VariantInstance)row);
            }
            else if (row is MessageInstance && !((MessageInstance)row).Storno)
            {
                line.RemoveMessage((MessageInstance)row);
            }
            else
            {
                if (line.MenuItemInstance != null)
                    menuManager.RemoveArticleInstance(line);
                selTable.RemoveObjectOID(line.ObjectId);
                line = null;
            }
            RefreshOrderList(line);
        }

        /// <summary>
        /// Cancels a sent line that is not itself a storno: an unsent copy of it, with its variants
        /// and messages, marked storno.
        /// </summary>
        private void iStorno_Click(object sender, EventArgs e)
        {
            Messages.Beep();
            ArticleInstance line = SelectedLine();
            if (line == null || !line.Exported || line.IsSpacer || line.Storno)
                return;

            ArticleInstance storno = new ArticleInstance(line.Article);
            storno.Count = line.Count;
            storno.MenuItemInstance = line.MenuItemInstance;
            foreach (VariantInstance variant in line.SelVariants)
            {
                VariantInstance copy = new VariantInstance(variant.Variant);
                copy.Modifier = variant.Modifier;
                storno.AddVariant(copy);
            }
            foreach (MessageInstance message in line.SelMessages)
            {
                MessageInstance copy = new MessageInstance(message.Message);
                copy.Menu = message.Menu;
                copy.Storno = message.Storno;
                storno.AddMessage(copy);
            }
            storno.Storno = true;
            MessageInstance mark = new MessageInstance();
            mark.Storno = true;
            storno.AddMessage(mark);

            selTable.UserSelectedList.Add(storno);
            RefreshOrderList(storno);
        }

        #endregion

        #region order

        private void iInvia_Click(object sender, EventArgs e)
        {
            Messages.Beep();
            List<ArticleInstance> toSend = selTable.GetToExportList();
            if (toSend.Count == 0)
            {
                Messages.ShowInfo(Messages.EXPORT_EMPTY);
                return;
            }
            if (Messages.ShowQuestion(Messages.EXPORT) != DialogResult.Yes)
                return;

            if (RemoteService.GetInstance().SendOrder(selTable))
            {
                foreach (ArticleInstance line in toSend)
                    line.Exported = true;
                BaseData.Serialize(selTable);
                RefreshOrderList(null);
            }
            else
            {
                Messages.ShowError(Messages.EXPORT_ERROR);
            }
        }

        private void iContoType_Click(object sender, EventArgs e)
        {
            Messages.Beep();
            DataManager.CONTO conto = (DataManager.CONTO)((MenuItem)sender).Tag;
            if (Messages.ShowQuestion(Messages.BILL) == DialogResult.Yes)
                this.BeginInvoke(new InvokeContoDelegate(RequestBill), conto);
        }

        private void RequestBill(DataManager.CONTO conto)
        {
            if (!RemoteService.GetInstance().TableBill(selTable, conto))
                Messages.ShowError(Messages.BILL_ERROR);
        }

        private void iTotale_Click(object sender, EventArgs e)
        {
            Messages.Beep();
            SocketClient.OutputMessage reply = RemoteService.GetInstance().TableBill(selTable);
            if (!reply.Error && reply.Message != null && !reply.Message.Equals(RemoteService.ERROR))
                Messages.ShowInfo(Messages.BILL_TOTAL + reply.Message);
            else
                Messages.ShowError(Messages.COMM_GENERIC_ERROR);
        }

        private void iPulisci_Click(object sender, EventArgs e)
        {
            Messages.Beep();
            if (Messages.ShowQuestion(Messages.CLEAN_COMANDA) != DialogResult.Yes)
                return;
            selTable.CleanToExportList();
            menuManager.Clean();
            selTable.ReconstructMenu(menuManager);
            RefreshOrderList(null);
        }

        private void iChiudi_Click(object sender, EventArgs e)
        {
            Messages.Beep();
            this.Close();
        }

        #endregion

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
            this.mainMenu1 = new MainMenu();
            this.iComanda = new MenuItem();
            this.iInvia = new MenuItem();
            this.iConto = new MenuItem();
            this.iTotale = new MenuItem();
            this.iPulisci = new MenuItem();
            this.iSeparator = new MenuItem();
            this.iChiudi = new MenuItem();
            this.iModifica = new MenuItem();
            this.iVarianti = new MenuItem();
            this.iVariante = new MenuItem();
            this.iCon = new MenuItem();
            this.iSenza = new MenuItem();
            this.iMolto = new MenuItem();
            this.iPoco = new MenuItem();
            this.iMessaggi = new MenuItem();
            this.iSeparatore = new MenuItem();
            this.iElimina = new MenuItem();
            this.iStorno = new MenuItem();
            this.iCerca = new MenuItem();
            this.comboCategories = new ComboBox();
            this.pnlArticles = new ButtonScrollPanel();
            this.lbArticles = new ListBox();
            this.bPagePrev = new Button();
            this.bPageNext = new Button();
            this.lbOrder = new ListBox();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.iComanda);
            this.mainMenu1.MenuItems.Add(this.iModifica);
            this.mainMenu1.MenuItems.Add(this.iCerca);
            // 
            // iComanda
            // 
            this.iComanda.MenuItems.Add(this.iInvia);
            this.iComanda.MenuItems.Add(this.iConto);
            this.iComanda.MenuItems.Add(this.iTotale);
            this.iComanda.MenuItems.Add(this.iPulisci);
            this.iComanda.MenuItems.Add(this.iSeparator);
            this.iComanda.MenuItems.Add(this.iChiudi);
            this.iComanda.Text = "Comanda";
            // 
            // iInvia
            // 
            this.iInvia.Text = "Invia";
            this.iInvia.Click += new EventHandler(this.iInvia_Click);
            // 
            // iConto
            // 
            this.iConto.Text = "Conto";
            // 
            // iTotale
            // 
            this.iTotale.Text = "Totale conto";
            this.iTotale.Click += new EventHandler(this.iTotale_Click);
            // 
            // iPulisci
            // 
            this.iPulisci.Text = "Pulisci comanda";
            this.iPulisci.Click += new EventHandler(this.iPulisci_Click);
            // 
            // iSeparator
            // 
            this.iSeparator.Text = "-";
            // 
            // iChiudi
            // 
            this.iChiudi.Text = "Chiudi";
            this.iChiudi.Click += new EventHandler(this.iChiudi_Click);
            // 
            // iModifica
            // 
            this.iModifica.MenuItems.Add(this.iVarianti);
            this.iModifica.MenuItems.Add(this.iMessaggi);
            this.iModifica.MenuItems.Add(this.iSeparatore);
            this.iModifica.MenuItems.Add(this.iElimina);
            this.iModifica.MenuItems.Add(this.iStorno);
            this.iModifica.Text = "Modifica";
            // 
            // iVarianti
            // 
            this.iVarianti.MenuItems.Add(this.iVariante);
            this.iVarianti.MenuItems.Add(this.iCon);
            this.iVarianti.MenuItems.Add(this.iSenza);
            this.iVarianti.MenuItems.Add(this.iMolto);
            this.iVarianti.MenuItems.Add(this.iPoco);
            this.iVarianti.Text = "Varianti";
            // 
            // iVariante
            // 
            this.iVariante.Text = "Variante";
            this.iVariante.Click += new EventHandler(this.iVariant_Click);
            // 
            // iCon
            // 
            this.iCon.Text = "con";
            this.iCon.Click += new EventHandler(this.iVariant_Click);
            // 
            // iSenza
            // 
            this.iSenza.Text = "senza";
            this.iSenza.Click += new EventHandler(this.iVariant_Click);
            // 
            // iMolto
            // 
            this.iMolto.Text = "molto";
            this.iMolto.Click += new EventHandler(this.iVariant_Click);
            // 
            // iPoco
            // 
            this.iPoco.Text = "poco";
            this.iPoco.Click += new EventHandler(this.iVariant_Click);
            // 
            // iMessaggi
            // 
            this.iMessaggi.Text = "Messaggi";
            this.iMessaggi.Click += new EventHandler(this.iMessaggi_Click);
            // 
            // iSeparatore
            // 
            this.iSeparatore.Text = "Separatore";
            this.iSeparatore.Click += new EventHandler(this.iSeparatore_Click);
            // 
            // iElimina
            // 
            this.iElimina.Text = "Elimina";
            this.iElimina.Click += new EventHandler(this.iElimina_Click);
            // 
            // iStorno
            // 
            this.iStorno.Text = "Storno";
            this.iStorno.Click += new EventHandler(this.iStorno_Click);
            // 
            // iCerca
            // 
            this.iCerca.Text = "Cerca";
            this.iCerca.Click += new EventHandler(this.iCerca_Click);
            // 
            // comboCategories
            // 
            this.comboCategories.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboCategories.Font = new Font("Tahoma", 9F, FontStyle.Regular);
            this.comboCategories.Location = new Point(0, 0);
            this.comboCategories.Name = "comboCategories";
            this.comboCategories.Size = new Size(240, 22);
            this.comboCategories.TabIndex = 1;
            this.comboCategories.SelectedIndexChanged += new EventHandler(this.comboCategories_SelectedIndexChanged);
            // 
            // pnlArticles
            // 
            this.pnlArticles.Location = new Point(0, 24);
            this.pnlArticles.MaxCol = 3;
            this.pnlArticles.MaxRow = 3;
            this.pnlArticles.Name = "pnlArticles";
            this.pnlArticles.Separator = 2;
            this.pnlArticles.Size = new Size(240, 86);
            // 
            // lbArticles
            // 
            this.lbArticles.Font = new Font("Tahoma", 9F, FontStyle.Regular);
            this.lbArticles.Location = new Point(0, 24);
            this.lbArticles.Name = "lbArticles";
            this.lbArticles.Size = new Size(240, 86);
            this.lbArticles.TabIndex = 2;
            this.lbArticles.Visible = false;
            this.lbArticles.Click += new EventHandler(this.lbArticles_Click);
            // 
            // bPagePrev
            // 
            this.bPagePrev.Location = new Point(176, 111);
            this.bPagePrev.Name = "bPagePrev";
            this.bPagePrev.Size = new Size(30, 23);
            this.bPagePrev.TabIndex = 3;
            this.bPagePrev.Text = "<";
            this.bPagePrev.Click += new EventHandler(this.bPagePrev_Click);
            // 
            // bPageNext
            // 
            this.bPageNext.Location = new Point(208, 111);
            this.bPageNext.Name = "bPageNext";
            this.bPageNext.Size = new Size(30, 23);
            this.bPageNext.TabIndex = 4;
            this.bPageNext.Text = ">";
            this.bPageNext.Click += new EventHandler(this.bPageNext_Click);
            // 
            // lbOrder
            // 
            this.lbOrder.Font = new Font("Courier New", 9F, FontStyle.Regular);
            this.lbOrder.Location = new Point(0, 136);
            this.lbOrder.Name = "lbOrder";
            this.lbOrder.Size = new Size(240, 132);
            this.lbOrder.TabIndex = 5;
            // 
            // OrderDialog
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.lbOrder);
            this.Controls.Add(this.bPageNext);
            this.Controls.Add(this.bPagePrev);
            this.Controls.Add(this.lbArticles);
            this.Controls.Add(this.pnlArticles);
            this.Controls.Add(this.comboCategories);
            this.Menu = this.mainMenu1;
            this.Name = "OrderDialog";
            this.Text = "EasyBill";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
