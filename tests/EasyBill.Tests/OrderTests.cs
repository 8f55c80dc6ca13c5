/*
 * Drives OrderDialog through its controls as a waiter would, then checks the rows in its order
 * list, the lines kept on the table, the message boxes shown and the requests in Log(). Handlers
 * for the dialogs an order opens (covers, search) and answers for its message boxes are registered
 * before Order runs, in the order the screen asks for them. The helpers reach controls by the
 * names of the dialogs' fields, so renaming such a field breaks these tests. The total shown by
 * the bill box is written with a decimal comma.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using EasyBill.Comunication;
using EasyBill.Forms;
using EasyBill.Forms.Buttons;
using EasyBill.Forms.Panels;
using EasyBill.Forms.Utils;
using EasyBill.Model;
using EasyBill.Model.Instances;
using Xunit;

namespace EasyBill.Tests
{
    /// <summary>
    /// The order screen against the billing stand-in: covers, articles, variants, messages, set
    /// menus, sending, storno and the bill.
    /// </summary>
    public class OrderTests : TestBase
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test starts with waiter 1 logged in.
        /// </summary>
        public OrderTests()
        {
            Login(1);
        }

        private static void Show(OrderDialog d, string name)
        {
            // Selects the category by its shown text. When no item matches, FindIndex gives -1,
            // which clears the selection instead of throwing.
            ComboBox combo = Ui.Field<ComboBox>(d, "comboCategories");
            combo.SelectedIndex = combo.Items.Cast<object>().ToList().FindIndex(o => o.ToString() == name);
        }

        private static void TapArticle(OrderDialog d, string name)
        {
            // The category holding the button must be shown first, because First throws when no
            // article button has this text.
            ButtonScrollPanel panel = Ui.Field<ButtonScrollPanel>(d, "pnlArticles");
            Ui.Tap(panel.Controls.OfType<ArticleButton>().First(b => b.Text == name));
        }

        private static List<string> Rows(OrderDialog d)
        {
            // The rows as the order list shows them. A leading 'E ' marks a sent line, and four
            // leading spaces mark a variant, message or storno row under its line.
            return Ui.Field<ListBox>(d, "lbOrder").Items.Cast<object>().Select(o => o.ToString()).ToList();
        }

        private static void SelectRow(OrderDialog d, string row)
        {
            ListBox list = Ui.Field<ListBox>(d, "lbOrder");
            // A row that is not shown gives -1 from IndexOf, which clears the selection.
            list.SelectedIndex = Rows(d).IndexOf(row);
        }

        /// <summary>The next search dialog picks the row of this description.</summary>
        private static void Pick(string description)
        {
            // Registered before the order is opened. The variant test registers one of these for
            // each search dialog it expects, in the order the dialogs open.
            Ui.On<SearchDialog>(delegate(SearchDialog s)
            {
                ListBox list = Ui.Field<ListBox>(s, "listBox");
                // Matches on the description of the listed item, not on the row text, which in
                // code order starts with the code.
                list.SelectedIndex = list.Items.Cast<ListBoxItem>().ToList().FindIndex(i => i.Item.Description == description);
                Ui.Tap(Ui.Field<Button>(s, "bOk"));
            });
        }

        private static void Covers(string text)
        {
            Ui.On<CoverDialog>(delegate(CoverDialog c)
            {
                // A null text leaves the box empty and presses Annulla instead of Ok.
                Ui.Field<TextBox>(c, "tCovers").Text = text;
                Ui.Click(text == null ? "Annulla" : "Ok", c);
            });
        }

        private static void Send(OrderDialog d)
        {
            // Yes answers the confirmation that Invia shows before sending, which is the
            // Messages.EXPORT box asserted in the sending test.
            Ui.Answer(DialogResult.Yes);
            Ui.Click("Invia", d);
        }

        [Fact]
        public void OpeningAFreeTableAsksTheCoversUntilANumberIsGiven()
        {
            // An empty text, a word and zero are each refused with a COVERNUM_ERROR box, answered
            // OK, before 3 is taken.
            foreach (string wrong in new[] { "", "due", "0" })
            {
                Covers(wrong);
                Ui.Answer(DialogResult.OK);
            }
            Covers("3");
            List<string> rows = null;
            Order(1, d => rows = Rows(d));

            // The covers become a Coperto line of that quantity: "1  Coperto" with 1 replaced by 3
            // is "3  Coperto".
            Assert.Equal(new[] { "1  Coperto".Replace("1", "3") }, rows);
            Assert.Equal(Enumerable.Repeat(Messages.COVERNUM_ERROR, 3), Ui.Boxes);
            // Opening table 1 shows up in the log as a RECEIVE request.
            Assert.Contains("DATA::RECEIVE1|001+0", Log());
        }

        [Fact]
        public void AnnullaOnTheCoversClosesTheOrderWithNothingChanged()
        {
            // Annulla closes the order before the callback runs. The dialog still names the table,
            // but nothing was added to it.
            Covers(null);
            bool used = false;
            OrderDialog dialog = Order(1, d => used = true);

            Assert.False(used);
            Assert.Same(Table(1), dialog.SelTable);
            Assert.Empty(Table(1).UserSelectedList);
        }

        [Fact]
        public void ArticlesComeFromButtonsListsAndSearch()
        {
            // Cerca opens a search dialog, which this pick answers with Birra.
            Pick("Birra");
            Order(20, delegate(OrderDialog d)
            {
                Show(d, "Antipasti");
                TapArticle(d, "Bruschetta");
                // A second tap on the same button raises the quantity of the one line to 2 rather
                // than adding a row.
                TapArticle(d, "Bruschetta");
                Show(d, "Bevande");
                ListBox list = Ui.Field<ListBox>(d, "lbArticles");
                // The Bevande list is in alphabetical order. Selecting its first item and tapping
                // the list adds Acqua.
                Assert.Equal(new[] { "Acqua", "Birra", "Caffè", "Vino rosso" }, list.Items.Cast<object>().Select(o => o.ToString()));
                list.SelectedIndex = 0;
                Ui.Tap(list);
                Ui.Click("Cerca", d);
            });

            Assert.Equal(new[] { "2  Bruschetta", "1  Acqua", "1  Birra" }, Table(20).UserSelectedList.Select(l => l.ToString()));
        }

        [Fact]
        public void SearchFiltersAndSortsByCode()
        {
            List<string> shown = null;
            Ui.On<SearchDialog>(delegate(SearchDialog s)
            {
                List<BaseData> articles = new List<BaseData>(DataManager.GetInstance().Articles.Values);
                // The list is set twice and still shows each article once in the assertion below.
                s.SetList(articles);
                s.SetList(articles);
                // Codice switches the list to codes. The filter follows the last text typed, "1",
                // and the list then holds 1, 10, 11, 12, 13 and 14 in that order.
                Ui.Click("Codice", s);
                Ui.Field<TextBox>(s, "tSearch").Text = "2";
                Ui.Field<TextBox>(s, "tSearch").Text = "1";
                ListBox list = Ui.Field<ListBox>(s, "listBox");
                shown = list.Items.Cast<object>().Select(o => o.ToString()).ToList();
                // Index 1 of that list is 10 Spaghetti, which Ok adds to the table.
                list.SelectedIndex = 1;
                Assert.Equal(1, s.GetSelectedIndex());
                Ui.Tap(Ui.Field<Button>(s, "bOk"));
            });
            Order(20, d => Ui.Click("Cerca", d));

            Assert.Equal(new[] { "1 Bruschetta", "10 Spaghetti", "11 Lasagne", "12 Risotto", "13 Gnocchi", "14 Tortellini" }, shown);
            Assert.Equal("Spaghetti", Table(20).UserSelectedList[0].Article.Description);
        }

        [Fact]
        public void VariantsAndMessagesGoOnTheSelectedLineUpToTheLimit()
        {
            // There is one pick for each modifier button that opens the search. The OK answer is
            // for the MAX_VARIANTS box, and the Subito pick is for Messaggi.
            foreach (string variant in new[] { "aglio", "cipolla", "sale", "pepe", "formaggio", "peperoncino" })
                Pick(variant);
            Ui.Answer(DialogResult.OK);
            Pick("Subito");
            List<string> rows = null;
            Order(20, delegate(OrderDialog d)
            {
                Show(d, "Primi");
                TapArticle(d, "Spaghetti");
                // Five variants reach the line; the sixth click ends in the limit box, and
                // peperoncino never shows. Variante adds a variant with no modifier word, shown as
                // a bare 'formaggio'.
                foreach (string modifier in new[] { "con", "senza", "molto", "poco", "Variante", "con" })
                    Ui.Click(modifier, d);
                Ui.Click("Messaggi", d);
                rows = Rows(d);
            });

            Assert.Equal(new[] { "1  Spaghetti", "    con aglio", "    senza cipolla", "    molto sale", "    poco pepe",
                "    formaggio", "    Subito" }, rows);
            Assert.Equal(new[] { Messages.MAX_VARIANTS }, Ui.Boxes);
        }

        [Fact]
        public void SeparatoreAddsASpacerLine()
        {
            // Separatore adds a single line whose IsSpacer is set.
            Order(20, d => Ui.Click("Separatore", d));

            Assert.True(Table(20).UserSelectedList.Single().IsSpacer);
        }

        [Fact]
        public void ASetMenuOverItsLimitAsksForANewMenu()
        {
            // Two taps go over the set menu's limit, and each raises NEW_MENU. These answers, No
            // then Yes, are used for them in turn.
            Ui.Answer(DialogResult.No);
            Ui.Answer(DialogResult.Yes);
            List<string> rows = null;
            Order(20, delegate(OrderDialog d)
            {
                Show(d, "Menu Turistico");
                TapArticle(d, "Bruschetta");
                TapArticle(d, "Caprese");
                TapArticle(d, "Caprese");
                TapArticle(d, "Spaghetti");
                Show(d, "Primi");
                // The same Spaghetti tapped from Primi is a plain line without the menu suffix.
                TapArticle(d, "Spaghetti");
                rows = Rows(d);
            });

            Assert.Equal(new[] { Messages.NEW_MENU, Messages.NEW_MENU }, Ui.Boxes);
            Assert.Equal(new[] { "1  Bruschetta (Menù 1)", "1  Caprese (Menù 1)", "1  Spaghetti (Menù 1)", "1  Spaghetti" }, rows);
        }

        [Fact]
        public void InviaSendsTheOrderAndTheTableTurnsOccupied()
        {
            Order(20, delegate(OrderDialog d)
            {
                Show(d, "Antipasti");
                TapArticle(d, "Bruschetta");
                Send(d);
            });

            Assert.Equal(new[] { Messages.EXPORT }, Ui.Boxes);
            // The send shows in the log as a SEND request naming table 20. The line is marked
            // Exported and written to the table's XML file.
            Assert.Contains("DATA::SENDT1100000001|00000001|T020|A001|", Log());
            Assert.True(Table(20).UserSelectedList.Single().Exported);
            Assert.True(System.IO.File.Exists(Table(20).GetXMLPath()));
            // After a refresh the table reads NOTFREE.
            Assert.True(RemoteService.GetInstance().RefreshTables());
            Assert.Equal(Model.Table.NOTFREE, Table(20).State);
        }

        [Fact]
        public void ReopeningATableShowsTheLinesTheServerHoldsAsSent()
        {
            Pick("aglio");
            Pick("Ben cotto");
            Order(20, delegate(OrderDialog d)
            {
                Show(d, "Menu Turistico");
                TapArticle(d, "Spaghetti");
                Ui.Click("con", d);
                Ui.Click("Messaggi", d);
                Show(d, "Antipasti");
                TapArticle(d, "Frittura");
                Ui.Click("Separatore", d);
                Send(d);
            });
            // Clearing the local lines makes the reopened rows come from the server's reply alone:
            // all are marked sent, and the menu suffix, variant, message and separator are kept.
            Table(20).UserSelectedList.Clear();
            List<string> rows = null;
            Order(20, d => rows = Rows(d));

            Assert.Equal(new[] { "E 1  Spaghetti (Menù 1)", "E    con aglio", "E    Ben cotto", "E 1  Frittura", "E " + BaseDataInstance.SEPARATOR }, rows);
            // Last throws when no log line holds RECEIVE, so this also asserts that the reopening
            // asked the server.
            Assert.Contains("DATA::RECEIVE", Log().Split('\n').Last(l => l.Contains("RECEIVE")));
        }

        [Fact]
        public void StornoCancelsASentLineWhenSentAgain()
        {
            List<string> rows = null;
            Order(20, delegate(OrderDialog d)
            {
                Show(d, "Antipasti");
                TapArticle(d, "Bruschetta");
                TapArticle(d, "Bruschetta");
                TapArticle(d, "Caprese");
                Send(d);
                // Storno on a sent line adds an unsent copy of it with a Storno row below, as the
                // rows read before the second send show.
                SelectRow(d, "E 2  Bruschetta");
                Ui.Click("Storno", d);
                rows = Rows(d);
                Send(d);
                // OK answers the box that Totale conto shows, and its text is the last box
                // asserted.
                Ui.Answer(DialogResult.OK);
                Ui.Click("Totale conto", d);
            });

            Assert.Equal(new[] { "E 2  Bruschetta", "E 1  Caprese", "2  Bruschetta", "    Storno" }, rows);
            Assert.Contains("|A001+2|901|", Log());
            Assert.Equal(Messages.BILL_TOTAL + "6,00", Ui.Boxes.Last());
        }

        [Fact]
        public void AStornoLineTakesNoNewArticleAndIsNeitherCancelledAgainNorTurnedIntoAnOrder()
        {
            List<string> afterElimina = null, afterTap = null;
            Order(20, delegate(OrderDialog d)
            {
                Show(d, "Antipasti");
                TapArticle(d, "Bruschetta");
                Send(d);
                // Deleting the pending Storno row takes the unsent cancel line away with it and
                // leaves only the sent Bruschetta.
                SelectRow(d, "E 1  Bruschetta");
                Ui.Click("Storno", d);
                SelectRow(d, "    Storno");
                Ui.Click("Elimina", d);
                afterElimina = Rows(d);
                SelectRow(d, "E 1  Bruschetta");
                Ui.Click("Storno", d);
                // With a Storno line pending, a tap on Bruschetta adds a separate line after the
                // Storno row instead of raising the cancel line's quantity.
                TapArticle(d, "Bruschetta");
                afterTap = Rows(d);
                Send(d);
                // Once sent, the storno shows as quantity -1. Storno on it adds nothing, so the
                // table ends with three lines and none unsent.
                SelectRow(d, "E -1  Bruschetta");
                Ui.Click("Storno", d);
            });

            Assert.Equal(new[] { "E 1  Bruschetta" }, afterElimina);
            Assert.Equal(new[] { "E 1  Bruschetta", "1  Bruschetta", "    Storno", "1  Bruschetta" }, afterTap);
            Assert.Equal(3, Table(20).UserSelectedList.Count);
            Assert.Empty(Table(20).GetToExportList());
        }

        [Fact]
        public void AnotherWaiterSeesTheVariantsSpacerAndStornoOfASentTable()
        {
            // Table 10 asks for covers, so one cover is given, and its Coperto line opens the rows
            // read back below.
            Covers("1");
            Pick("cipolla");
            Order(10, delegate(OrderDialog d)
            {
                Show(d, "Antipasti");
                TapArticle(d, "Caprese");
                Ui.Click("con", d);
                Ui.Click("Separatore", d);
                Send(d);
                SelectRow(d, "E 1  Caprese");
                Ui.Click("Storno", d);
                Send(d);
            });
            // Waiter 2, with the local lines cleared, sees only what the server holds, and the
            // storno row is again followed by the cancelled line's variant.
            Login(2);
            Table(10).UserSelectedList.Clear();
            List<string> rows = null;
            Order(10, d => rows = Rows(d));

            Assert.Equal(new[] { "E 1  Coperto", "E 1  Caprese", "E    con cipolla", "E " + BaseDataInstance.SEPARATOR,
                "E -1  Caprese", "E    con cipolla" }, rows);
        }

        [Fact]
        public void TotaleContoShowsTheTotalOfTheSentLines()
        {
            Order(20, delegate(OrderDialog d)
            {
                Show(d, "Antipasti");
                TapArticle(d, "Bruschetta");
                TapArticle(d, "Bruschetta");
                Show(d, "Primi");
                TapArticle(d, "Lasagne");
                Send(d);
                // OK answers the total box, and the log shows a CONTO request for table 20.
                Ui.Answer(DialogResult.OK);
                Ui.Click("Totale conto", d);
            });

            Assert.Equal(Messages.BILL_TOTAL + "18,00", Ui.Boxes.Last());
            Assert.Contains("DATA::CONTO020", Log());
        }

        [Fact]
        public void ContoAsksAndRequestsTheBill()
        {
            Order(20, delegate(OrderDialog d)
            {
                Show(d, "Antipasti");
                TapArticle(d, "Bruschetta");
                Send(d);
                // Yes answers the Messages.BILL question that Conto asks. DoEvents then processes
                // pending window messages before the callback returns.
                Ui.Answer(DialogResult.Yes);
                Ui.Click("Conto", d);
                Application.DoEvents();
            });

            Assert.Equal(Messages.BILL, Ui.Boxes.Last());
            Assert.Contains("DATA::RICHIESTACONTO20-1>1", Log());
            // After a refresh the table reads ORDERTOFREEBILL.
            RemoteService.GetInstance().RefreshTables();
            Assert.Equal(Model.Table.ORDERTOFREEBILL, Table(20).State);
        }

        [Fact]
        public void EliminaAndPulisciComandaRemoveUnsentLines()
        {
            Pick("aglio");
            // Yes answers the CLEAN_COMANDA question of Pulisci comanda, the only box this test
            // shows.
            Ui.Answer(DialogResult.Yes);
            List<string> afterElimina = null;
            Order(20, delegate(OrderDialog d)
            {
                Show(d, "Antipasti");
                TapArticle(d, "Bruschetta");
                TapArticle(d, "Caprese");
                Ui.Click("con", d);
                // Deleting the variant row removes just the variant. Deleting the Bruschetta row
                // then leaves the Caprese line alone.
                SelectRow(d, "    con aglio");
                Ui.Click("Elimina", d);
                SelectRow(d, "1  Bruschetta");
                Ui.Click("Elimina", d);
                afterElimina = Rows(d);
                // Pulisci comanda, once confirmed, empties the table's lines.
                Ui.Click("Pulisci comanda", d);
            });

            Assert.Equal(new[] { "1  Caprese" }, afterElimina);
            Assert.Equal(new[] { Messages.CLEAN_COMANDA }, Ui.Boxes);
            Assert.Empty(Table(20).UserSelectedList);
        }

        [Fact]
        public void InviaWithNothingToSendSaysSo()
        {
            // OK answers the EXPORT_EMPTY box, and no SEND request reaches the log.
            Ui.Answer(DialogResult.OK);
            Order(20, d => Ui.Click("Invia", d));

            Assert.Equal(new[] { Messages.EXPORT_EMPTY }, Ui.Boxes);
            Assert.DoesNotContain("DATA::SEND", Log());
        }
    }
}
