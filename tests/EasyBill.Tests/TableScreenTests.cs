/*
 * Drives the tables screen through its buttons, menus and keyboard handler on the shared UI
 * thread, then checks table states, button colours and styles, log lines, answered message boxes
 * and saved files. The constructor builds a fresh form for each test, and Dispose disposes it
 * before the base class stops the server and checks that no queued dialog handler was left unused.
 * The helpers reach controls through private field names by reflection, so renaming a field in the
 * form breaks them.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using EasyBill.Comunication;
using EasyBill.Forms;
using EasyBill.Forms.Buttons;
using EasyBill.Forms.Keyboard;
using EasyBill.Forms.Panels;
using EasyBill.Forms.Utils;
using EasyBill.Model;
using EasyBill.Model.Instances;
using Xunit;

namespace EasyBill.Tests
{
    /// <summary>
    /// The tables screen against the billing stand-in: rooms, pages, states, free, join, split and
    /// reset.
    /// </summary>
    public class TableScreenTests : TestBase
    {
        /// <summary>
        /// Created and used only on the UI thread, so every read or tap goes through Ui.Run or
        /// Ui.Get.
        /// </summary>
        private TableForm form;

        public TableScreenTests()
        {
            // Runs before the form is built, so the waiter number is already set when LoadData
            // runs.
            Login(1);
            Ui.Run(delegate
            {
                form = new TableForm();
                form.LoadData();
                form.Show();
            });
        }

        public override void Dispose()
        {
            // The form's handle belongs to the UI thread, so it is disposed there before the base
            // runs its pending-handler check.
            Ui.Run(delegate { form.Dispose(); });
            base.Dispose();
        }

        private List<TableButton> Buttons()
        {
            // Reads the private mainPanel on the UI thread and returns the buttons in Controls
            // order, including those hidden on other pages.
            return Ui.Get(() => Ui.Field<ButtonScrollPanel>(form, "mainPanel").Controls.OfType<TableButton>().ToList());
        }

        private TableButton Button(string name)
        {
            // First throws if no button carries that text.
            return Buttons().First(b => b.Text == name);
        }

        private void Tap(string control)
        {
            Ui.Run(() => Ui.Tap(Ui.Field<Control>(form, control)));
        }

        private void TapTable(string name)
        {
            // Looks the button up first, since Button already does its own UI-thread read.
            TableButton button = Button(name);
            Ui.Run(() => Ui.Tap(button));
        }

        private void Key(int vk)
        {
            // Only vkCode is filled in, and the record goes straight to the form's hook handler,
            // so the global hook never has to be started.
            KeyBoardInfo key = new KeyBoardInfo();
            key.vkCode = vk;
            Ui.Run(() => Ui.Raise(form, "TableFormHookEvent", new HookEventArgs(), key));
        }

        private void Menu(string text)
        {
            Ui.Run(() => Ui.Click(text, form));
        }

        [Fact]
        public void ShowsTheShippedRoomsAndTablesInNaturalOrder()
        {
            ComboBox rooms = Ui.Field<ComboBox>(form, "comboRooms");

            Assert.Equal(new[] { "Sala", "Terrazza" }, Ui.Get(() => rooms.Items.Cast<object>().Select(o => o.ToString()).ToList()));
            // Expects 48 buttons in numeric order, so T10 follows T9 rather than T1.
            Assert.Equal(Enumerable.Range(1, 48).Select(i => "T" + i), Buttons().Select(b => b.Text));
        }

        [Fact]
        public void TheRoomComboShowsTheOtherRoomAndKeyC3StepsRoundTheRooms()
        {
            ComboBox rooms = Ui.Field<ComboBox>(form, "comboRooms");
            Ui.Run(() => rooms.SelectedIndex = 1);
            Assert.Equal(Enumerable.Range(1, 10).Select(i => "E" + i), Buttons().Select(b => b.Text));

            // Each 0xC3 moves to the other room, first back to index 0 with T1 on top, then to
            // index 1 again.
            Key(0xC3);
            Assert.Equal(0, Ui.Get(() => rooms.SelectedIndex));
            Assert.Equal("T1", Buttons()[0].Text);
            Key(0xC3);
            Assert.Equal(1, Ui.Get(() => rooms.SelectedIndex));
            Menu("Unione Tavoli");
            // After the join menu is opened, the same key leaves the room unchanged.
            Key(0xC3);
            Assert.Equal(1, Ui.Get(() => rooms.SelectedIndex));
        }

        [Fact]
        public void PageArrowsTurnPagesOnlyWhereAPageExists()
        {
            ButtonScrollPanel panel = Ui.Field<ButtonScrollPanel>(form, "mainPanel");
            Control next = Ui.Field<Control>(form, "bPageNext");
            Control prev = Ui.Field<Control>(form, "bPagePrev");
            // Number of buttons per page, MaxCol times MaxRow; with 24 per page, one step forward
            // shows T25 first.
            int page = Ui.Get(() => panel.MaxCol * panel.MaxRow);
            Assert.True(Ui.Get(() => next.Enabled && !prev.Enabled));

            Tap("bPageNext");
            // Only visible buttons count, because buttons on other pages stay in the panel.
            Assert.Equal("T" + (page + 1), Buttons().First(b => Ui.Get(() => b.Visible)).Text);
            Assert.True(Ui.Get(() => !next.Enabled && prev.Enabled));

            Tap("bPagePrev");
            Assert.Equal("T1", Buttons().First(b => Ui.Get(() => b.Visible)).Text);
        }

        [Fact]
        public void AggSalaColoursTheTablesByTheServerStates()
        {
            Assert.Equal(Color.Yellow, Button("T5").BackColor);
            Assert.Equal(Color.BlueViolet, Button("T6").BackColor);
            // The bill is requested on the service alone, so the button keeps its old green until
            // the room is refreshed.
            Assert.True(RemoteService.GetInstance().TableBill(Table(8), DataManager.CONTO.Conto));
            Assert.Equal(Color.FromArgb(128, 255, 128), Button("T8").BackColor);

            Tap("bAggSala");

            // bAggSala reloads the states, so T8 now shows the server's state in yellow with blue
            // text.
            Assert.Equal(Model.Table.ORDERTOFREEBILL, Table(8).State);
            Assert.Equal(Color.Yellow, Button("T8").BackColor);
            Assert.Equal(Color.Blue, Button("T8").ForeColor);
        }

        [Fact]
        public void LiberaFreesATableWaitingToBeFreedOnly()
        {
            Tap("bLibera");
            // While free mode is armed the button is red.
            Assert.Equal(Color.Red, Ui.Get(() => Ui.Field<Button>(form, "bLibera").BackColor));
            TapTable("T1");
            // Queued before the T5 tap; T1 brings up no box, so this answer is taken by the one
            // for T5.
            Ui.Answer(DialogResult.Yes);
            TapTable("T5");

            Assert.Equal(new[] { "Liberare il tavolo nr.  5" }, Ui.Boxes);
            Assert.Contains("DATA::LIBERATAVOLO5", Log());
            Assert.Equal(Model.Table.FREE, Table(5).State);
            Assert.Equal(Color.FromArgb(128, 255, 128), Button("T5").BackColor);
            // Freeing one table also ends free mode.
            Assert.NotEqual(Color.Red, Ui.Get(() => Ui.Field<Button>(form, "bLibera").BackColor));
        }

        [Fact]
        public void UnioneJoinsThePickedFreeTables()
        {
            Menu("Unione Tavoli");
            Tap("bConferma");
            Menu("Unione Tavoli");
            // T3 is tapped twice, which leaves it unpicked; the expected styles show T1 and T2
            // picked and T3 back to a plain rectangle.
            foreach (string name in new[] { "T1", "T2", "T3", "T3", "T5" })
                TapTable(name);
            Assert.Equal(new[] { ColorButton.ButtonStyles.Ellipse, ColorButton.ButtonStyles.Ellipse, ColorButton.ButtonStyles.Rectangle },
                new[] { "T1", "T2", "T3" }.Select(n => Button(n).ButtonStyle).ToArray());

            Tap("bConferma");
            // The join finishes after the tap returns, so the test polls until T2 shows UNION.
            Ui.WaitFor(() => Table(2).State == Model.Table.UNION, "T2 joined");

            Assert.Equal(Model.Table.FREE, Table(1).State);
            Assert.Equal(Model.Table.FREE, Table(3).State);
            Assert.Equal(ColorButton.ButtonStyles.RectangleDisabled, Button("T2").ButtonStyle);
            Assert.True(Ui.Get(() => Ui.Field<MenuItem>(form, "iConto").Checked));
        }

        [Fact]
        public void DivisioneSplitsThePickedJoinedTables()
        {
            // Joins T1 and T2 on the service directly, and bAggSala then loads that state into the
            // screen.
            List<TableButton> join = new List<TableButton> { new TableButton(Table(1)), new TableButton(Table(2)) };
            Assert.True(RemoteService.GetInstance().TableUnion(join));
            Tap("bAggSala");
            Assert.Equal(Model.Table.UNION, Table(2).State);

            Menu("Divisione Tavoli Uniti");
            TapTable("T2");
            Tap("bConferma");
            Ui.WaitFor(() => Table(2).State == Model.Table.FREE, "T2 split");
        }

        [Fact]
        public void PulisciSalaEmptiesEveryTableAndDeletesTheirFiles()
        {
            Table(1).UserSelectedList.Add(new ArticleInstance(DataManager.GetInstance().Articles[1]));
            // Table 102 belongs to the second room, so the reset must reach both rooms; its file
            // proves the save wrote it.
            Table(102).UserSelectedList.Add(new ArticleInstance(DataManager.GetInstance().Articles[2]));
            DataManager.GetInstance().SaveTablesState();
            Assert.True(File.Exists(Table(102).GetXMLPath()));

            // Answers are queued in the order the boxes appear: Yes to the confirmation, then OK
            // to the completion notice.
            Ui.Answer(DialogResult.Yes);
            Ui.Answer(DialogResult.OK);
            Menu("Pulisci Sala");
            // The reset completes after the menu click returns, so the test waits for both boxes.
            Ui.WaitFor(() => Ui.Boxes.Count == 2, "the reset");

            Assert.Equal(new[] { Messages.CLEAN_ROOMS, Messages.CLEAN_ROOMS_COMPLETE }, Ui.Boxes);
            Assert.All(DataManager.GetInstance().Tables.Values, t => Assert.Empty(t.UserSelectedList));
            Assert.Empty(Directory.GetFiles(Folder, "Table_*.xml"));
        }

        [Fact]
        public void InformazioniShowsTheTitleAndVersion()
        {
            string title = null;
            // Queued before the menu click, because the click blocks inside the modal dialog until
            // this handler closes it.
            Ui.On<AboutDialog>(delegate(AboutDialog about)
            {
                title = about.Text + ": " + Ui.Field<Label>(about, "lTitle").Text + " " + Ui.Field<Label>(about, "lVersion").Text;
                Ui.Click("Ok", about);
            });
            Menu("Informazioni");

            Assert.StartsWith("Informazioni: EasyBill Versione ", title);
        }

        [Fact]
        public void ChiudiSavesTheOrderNumberAndTheTablesAndEnds()
        {
            // Started so the test can check that Chiudi stops it.
            Ui.Run(() => HookKeys.GetInstance().Start());
            Table(3).UserSelectedList.Add(new ArticleInstance(DataManager.GetInstance().Articles[1]));
            // One increment, so Application.xml is expected to hold 1.
            DataManager.GetInstance().IncreaseCodComanda();

            Menu("Chiudi");

            Assert.True(Ui.Get(() => form.IsDisposed));
            Assert.False(Ui.Field<bool>(HookKeys.GetInstance(), "started"));
            Assert.True(File.Exists(Table(3).GetXMLPath()));
            Assert.Contains("<CodeComanda>1</CodeComanda>", File.ReadAllText(Path.Combine(Folder, "Application.xml")));
        }

        [Fact]
        public void TappingATableOpensItsOrder()
        {
            Table opened = null;
            Ui.On<OrderDialog>(delegate(OrderDialog d)
            {
                // Lets pending messages run so the dialog has finished loading before SelTable is
                // read.
                Application.DoEvents();
                opened = d.SelTable;
                Ui.Click("Chiudi", d);
            });
            TapTable("T20");

            Assert.Same(Table(20), opened);
            // The table's receive request appears in the log with its number padded to three
            // digits.
            Assert.Contains("DATA::RECEIVE1|020+0", Log());
            Assert.True(File.Exists(Table(20).GetXMLPath()));
        }
    }
}
