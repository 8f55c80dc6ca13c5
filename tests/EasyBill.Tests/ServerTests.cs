using System.Collections.Generic;
using System.Windows.Forms;
using EasyBill.Comunication;
using EasyBill.Forms.Buttons;
using EasyBill.Forms.Utils;
using EasyBill.Model;
using EasyBill.Model.Instances;
using Xunit;

namespace EasyBill.Tests
{
    /// <summary>
    /// RemoteService's refusals and the till's own changes, against the billing stand-in.
    /// </summary>
    public class ServerTests : TestBase
    {
        public ServerTests()
        {
            Login(1);
        }

        private static bool Send(int table, int article)
        {
            Table(table).UserSelectedList.Add(new ArticleInstance(DataManager.GetInstance().Articles[article]));
            return Ui.Get(() => RemoteService.GetInstance().SendOrder(Table(table)));
        }

        [Fact]
        public void AJoinWithAnUnknownTableIsRefused()
        {
            List<TableButton> tables = new List<TableButton> { new TableButton(Table(1)), new TableButton(new Table(999)) };

            Assert.False(RemoteService.GetInstance().TableUnion(tables));
            Assert.True(RemoteService.GetInstance().RefreshTables());
            Assert.Equal(Model.Table.FREE, Table(1).State);
        }

        [Fact]
        public void AParkedTableTakesNoOrder()
        {
            Ui.Answer(DialogResult.OK);

            Assert.False(Send(48, 1));
            Assert.Equal(new[] { Messages.PARKED }, Ui.Boxes);
        }

        [Fact]
        public void ATableFreedOnTheTillDropsItsSentLinesOnce()
        {
            Assert.True(Send(20, 1));
            Table(20).UserSelectedList[0].Exported = true;
            Assert.True(RemoteService.GetInstance().TableFree(Table(20)));
            ArticleInstance unsent = new ArticleInstance(DataManager.GetInstance().Articles[2]);
            Table(20).UserSelectedList.Add(unsent);

            Assert.True(RemoteService.GetInstance().TableOpen(Table(20)));
            Assert.Equal(new[] { unsent }, Table(20).UserSelectedList);
            Assert.True(RemoteService.GetInstance().TableOpen(Table(20)));
            Assert.Equal(new[] { unsent }, Table(20).UserSelectedList);
            Assert.Contains("DATA::LIBERATAVOLO20", Log());
        }
    }
}
