/*
 * Checks the model that the screens rest on: table lines and the order counter written out and
 * read back across Restart, a server's table reply decoded into lines, the split of a table's
 * lines into sent and unsent, natural ordering of table names, the one-article-per-group rule of a
 * set menu serving, and the licence cipher. Most tests go through the DataManager singleton and
 * the tables that Table returns, and each test builds the state it checks inside itself.
 */
using System.Collections;
using System.IO;
using System.Linq;
using EasyBill.Model;
using EasyBill.Model.Comparator;
using EasyBill.Model.Instances;
using EasyBill.Model.Instances.Menu;
using EasyBill.Model.Menu;
using EasyBill.Security;
using Xunit;

namespace EasyBill.Tests
{
    /// <summary>
    /// The data kept across restarts and the rules the screens rest on.
    /// </summary>
    public class ModelTests : TestBase
    {
        private static Article Article(int code)
        {
            return DataManager.GetInstance().Articles[code];
        }

        /// <summary>
        /// Wraps the first item of set menu 1 whose article has this code as a menu line; First
        /// throws when menu 1 holds no such article.
        /// </summary>
        private static ArticleInstance MenuLine(int article)
        {
            MenuA menu = DataManager.GetInstance().GetMenu(1);
            return new ArticleInstance(new MenuItemInstance(menu.Items.First(i => i.Article.Code == article)));
        }

        [Fact]
        public void ATablesLinesSurviveARestart()
        {
            ArticleInstance line = MenuLine(10);
            // The line is registered in a MenuManager serving of menu 1 before it goes on table 7,
            // and its restored row carries the '(Menù 1)' suffix.
            new MenuManager().AddArticleInstance(DataManager.GetInstance().GetMenu(1), line, false);
            VariantInstance variant = new VariantInstance(DataManager.GetInstance().Variants[0]);
            variant.Modifier = VariantInstance.SENZA;
            line.AddVariant(variant);
            // Exported puts the leading 'E ' on a row. After the reload the first row and its
            // variant row have it, and the unexported wine line does not.
            line.Exported = true;
            Table(7).UserSelectedList.Add(line);
            Table(7).UserSelectedList.Add(new ArticleInstance(Article(21)));
            // The lines are written out here, before Restart, so the reload has them to read.
            DataManager.GetInstance().SaveTablesState();

            Restart();

            ArticleInstance[] lines = Table(7).UserSelectedList.ToArray();
            Assert.Equal(new[] { "E 1  Spaghetti (Menù 1)", "1  Vino rosso" }, lines.Select(l => l.ToString()));
            Assert.Equal("E    senza aglio", lines[0].SelVariants[0].ToString());
            // Same, not Equal: after the reload the line and its menu item point at one Article
            // object, not at two copies.
            Assert.Same(lines[0].Article, lines[0].MenuItemInstance.Item.Article);
            Assert.Equal(line.ObjectId, lines[0].ObjectId);
        }

        [Fact]
        public void TheOrderNumberGoesOnAfterARestartWithoutTheWaiter()
        {
            Login(2);
            // Two increments are read back as 2 after the restart.
            DataManager.GetInstance().IncreaseCodComanda();
            DataManager.GetInstance().IncreaseCodComanda();
            DataManager.GetInstance().SaveCodeComanda();

            Restart();

            Assert.Equal(2, DataManager.GetInstance().GetApplication().CodeComanda);
            // The waiter logged in with Login(2) is not restored, so Cameriere reads 0 after the
            // restart. The counter and the server address are restored.
            Assert.Equal(0, DataManager.GetInstance().GetApplication().Cameriere);
            Assert.Equal("127.0.0.1", DataManager.GetInstance().GetApplication().ServerIp);
        }

        [Fact]
        public void UpdateTableServerDecodesTheServersFieldsAndKeepsUnsentLines()
        {
            Login(2);
            Table table = Table(20);
            ArticleInstance unsent = new ArticleInstance(Article(22));
            ArticleInstance oldSent = new ArticleInstance(Article(23));
            oldSent.Exported = true;
            table.UserSelectedList.Add(oldSent);
            table.UserSelectedList.Add(unsent);
            // Splitting on '|' leaves an empty last field after the trailing separator. The rows
            // asserted below show what the decoding makes of these fields.
            string[] fields = "T020|A001+2|V701|V002|V503|M003|910|A010|Z1|A004|V003|911|".Split('|');

            // The table passed in is updated in place and returned.
            Table result = DataManager.GetInstance().UpdateTableServer(table, fields);

            Assert.Same(table, result);
            // Decoded lines come first, each marked sent. The line already marked sent before the
            // call is gone, and the unsent Birra line is kept at the end, unmarked.
            Assert.Equal(new[] { "E 2  Bruschetta", "E ----------------", "E 1  Spaghetti (Menù 1)", "E -1  Frittura", "1  Birra" },
                table.UserSelectedList.Select(l => l.ToString()));
            ArticleInstance first = table.UserSelectedList[0];
            Assert.Equal(new[] { "E    con aglio", "E    cipolla", "E    senza formaggio" }, first.SelVariants.Select(v => v.ToString()));
            Assert.Equal("Ben cotto", first.SelMessages.Single().Message.Description);
            Assert.Equal(1, table.UserSelectedList[2].MenuItemInstance.Parent.MenuA.Id);
            // The line shown with quantity -1 is a storno; the first decoded line is not.
            Assert.True(table.UserSelectedList[3].Storno);
            Assert.False(first.Storno);

            // A second reply, decoded after another waiter logs in, leaves the first line with the
            // single variant of that reply instead of the three from before.
            Login(3);
            DataManager.GetInstance().UpdateTableServer(table, "T020|A002|V002|".Split('|'));
            Assert.Equal("E    cipolla", table.UserSelectedList[0].SelVariants.Single().ToString());
        }

        [Fact]
        public void TheTableListsSplitSentAndUnsentLines()
        {
            Table table = Table(20);
            ArticleInstance sent = new ArticleInstance(Article(1));
            sent.Exported = true;
            ArticleInstance[] unsent = { new ArticleInstance(Article(2)), new ArticleInstance(Article(3)) };
            table.UserSelectedList.AddRange(new[] { unsent[0], sent, unsent[1] });

            // GetToExportList keeps list order, so the two unsent lines come back without the sent
            // one that sat between them.
            Assert.Equal(unsent, table.GetToExportList());
            Assert.Equal(new[] { sent }, table.GetExportedList());

            table.UserSelectedList.Insert(0, new ArticleInstance(Article(4)));
            // CleanToExportList removes every unsent line, including the one inserted at the
            // front, and leaves the sent one.
            table.CleanToExportList();
            Assert.Equal(new[] { sent }, table.UserSelectedList);

            table.UserSelectedList.Add(unsent[0]);
            // CleanExportedList returns the sent lines it removes and leaves the unsent one just
            // added.
            Assert.Equal(new[] { sent }, table.CleanExportedList());
            Assert.Equal(new[] { unsent[0] }, table.UserSelectedList);
        }

        [Fact]
        public void RoomsListTablesInNaturalOrder()
        {
            IComparer natural = new NaturalOrderComparator();

            // Runs of digits compare by value, so T2 comes before T10, where plain string order
            // would put T10 first. T02 still sorts before T10 by value.
            Assert.True(natural.Compare("T2", "T10") < 0);
            Assert.True(natural.Compare("T10", "T9") > 0);
            Assert.True(natural.Compare("T02", "T10") < 0);
            Assert.Equal(0, natural.Compare("T 7", "T 7"));
            // The filter keeps the order of GetTables, so E10 coming after E2 shows that the
            // room's tables are sorted naturally.
            Assert.Equal(new[] { "E1", "E2", "E10" }, DataManager.GetInstance().Rooms[2].GetTables().Select(t => t.ToString()).Where(n => n == "E1" || n == "E2" || n == "E10"));
        }

        [Fact]
        public void AMenuServingTakesOneArticleOfAGroupUnlessForced()
        {
            MenuA menu = DataManager.GetInstance().GetMenu(1);
            MenuManager manager = new MenuManager();

            // Article 1 starts a serving of menu 1 and article 10 goes in beside it. Without
            // force, article 2 is then refused, since the serving already holds an article of its
            // group; with force it is accepted.
            Assert.True(manager.AddArticleInstance(menu, MenuLine(1), false));
            Assert.True(manager.AddArticleInstance(menu, MenuLine(10), false));
            Assert.False(manager.AddArticleInstance(menu, MenuLine(2), false));
            Assert.True(manager.AddArticleInstance(menu, MenuLine(2), true));
            // Article 11 is taken once and refused the second time it is offered to the same
            // serving.
            Assert.True(manager.AddArticleInstance(menu, MenuLine(11), false));
            Assert.False(manager.AddArticleInstance(menu, MenuLine(11), false));

            // Clean empties the manager, so article 2, refused above, is taken again.
            manager.Clean();
            Assert.True(manager.AddArticleInstance(menu, MenuLine(2), false));
            // A menu line and a plain line of the same article are not similar.
            Assert.False(MenuLine(1).IsSimilarTo(new ArticleInstance(Article(1))));
        }

        [Fact]
        public void TheLicenceCipherReadsOnlyItsOwnTexts()
        {
            // The cipher text is uppercase hex and decrypts back with the same key, but to
            // something else with another key. Text that is not a cipher text decrypts to an empty
            // string rather than throwing, and the device id is the same on every call.
            string text = KeyManager.Encrypt("device", "one key");

            Assert.Matches("^[0-9A-F]+$", text);
            Assert.Equal("device", KeyManager.Decrypt(text, "one key"));
            Assert.NotEqual("device", KeyManager.Decrypt(text, "another key"));
            Assert.Equal("", KeyManager.Decrypt("not a cipher text", "one key"));
            Assert.Equal(KeyManager.GetDeviceID(), KeyManager.GetDeviceID());
        }
    }
}
