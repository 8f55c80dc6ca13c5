/*
 * Calls RemoteService directly, outside the order screen: joins, splits and bills whose replies
 * are not the confirmation the calls wait for, a reply arriving in two pieces, a join naming an
 * unknown table, a parked table, and a table freed on the till. For the replies, Peer starts a
 * one-connection loopback server on a free port, and UsePort hands that port to the test's setup
 * before the call. Each test starts logged in as waiter 1.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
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
    /// RemoteService's refusals and the till's own changes, against the billing stand-in, and
    /// replies that the stand-in never gives, from a scripted peer.
    /// </summary>
    public class ServerTests : TestBase
    {
        public ServerTests()
        {
            Login(1);
        }

        private static bool Send(int table, int article)
        {
            // Adds an unsent line of this article to the table and returns the result of
            // SendOrder, run through Ui.Get.
            Table(table).UserSelectedList.Add(new ArticleInstance(DataManager.GetInstance().Articles[article]));
            return Ui.Get(() => RemoteService.GetInstance().SendOrder(Table(table)));
        }

        /// <summary>
        /// A server of one connection that answers each request with the next reply, sending the
        /// pieces of a reply between '~' the given milliseconds apart.
        /// </summary>
        private static int Peer(int pause, params string[] replies)
        {
            // Port 0 lets the system pick a free port, which is read back from LocalEndpoint once
            // the listener has started.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Thread peer = new Thread(delegate()
            {
                try
                {
                    using (TcpClient client = listener.AcceptTcpClient())
                    {
                        NetworkStream stream = client.GetStream();
                        foreach (string reply in replies)
                        {
                            // Each request is read once, up to 4096 bytes, and its content is not
                            // looked at; replies go out in order, one per read.
                            stream.Read(new byte[4096], 0, 4096);
                            string[] pieces = reply.Split('~');
                            for (int i = 0; i < pieces.Length; i++)
                            {
                                // The first piece goes at once and each later one after the pause,
                                // so with "S1L|~2O|" and 100 the client gets "S1L|" and then "2O|"
                                // 100 ms later.
                                Thread.Sleep(i == 0 ? 0 : pause);
                                // ASCII gives one byte per character, so the string length is the
                                // byte count.
                                stream.Write(Encoding.ASCII.GetBytes(pieces[i]), 0, pieces[i].Length);
                            }
                        }
                    }
                }
                catch (IOException)
                {
                }
                // Only one connection is accepted. The listener stops after the last reply, or
                // after an IOException once the client has gone.
                listener.Stop();
            });
            // A background thread does not keep the test process alive while the peer is still
            // waiting in Accept or Read.
            peer.IsBackground = true;
            peer.Start();
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        [Fact]
        public void AJoinSplitOrBillThatTheServerDoesNotConfirmFails()
        {
            List<TableButton> tables = new List<TableButton> { new TableButton(Table(1)), new TableButton(Table(2)) };

            // Each peer gives three replies and serves one call. Its middle reply is not the
            // confirmation the call waits for, so each call returns false.
            UsePort(Peer(0, "OK", "1", "OK"));
            Assert.False(RemoteService.GetInstance().TableUnion(tables));
            UsePort(Peer(0, "OK", "1", "OK"));
            Assert.False(RemoteService.GetInstance().TableDivision(tables));
            UsePort(Peer(0, "OK", "1-2>1", "OK"));
            Assert.False(RemoteService.GetInstance().TableBill(Table(1), DataManager.CONTO.Conto));
        }

        [Fact]
        public void AReplyInPiecesIsReadWhole()
        {
            // The 100 ms gap splits the middle reply in two. The refresh succeeds and table 2
            // reads NOTFREE.
            UsePort(Peer(100, "OK", "S1L|~2O|", "OK"));
            Assert.True(RemoteService.GetInstance().RefreshTables());
            Assert.Equal(Model.Table.NOTFREE, Table(2).State);
        }

        [Fact]
        public void AJoinWithAnUnknownTableIsRefused()
        {
            // Table 999 is made here and is not among the loaded tables.
            List<TableButton> tables = new List<TableButton> { new TableButton(Table(1)), new TableButton(new Table(999)) };

            Assert.False(RemoteService.GetInstance().TableUnion(tables));
            // A refresh shows that the refused join left table 1 FREE.
            Assert.True(RemoteService.GetInstance().RefreshTables());
            Assert.Equal(Model.Table.FREE, Table(1).State);
        }

        [Fact]
        public void AParkedTableTakesNoOrder()
        {
            // OK answers the PARKED box that the send to table 48 raises.
            Ui.Answer(DialogResult.OK);

            Assert.False(Send(48, 1));
            Assert.Equal(new[] { Messages.PARKED }, Ui.Boxes);
        }

        [Fact]
        public void ATableFreedOnTheTillDropsItsSentLinesOnce()
        {
            Assert.True(Send(20, 1));
            // The line is marked sent by hand, so TableFree has a sent line to drop.
            Table(20).UserSelectedList[0].Exported = true;
            Assert.True(RemoteService.GetInstance().TableFree(Table(20)));
            ArticleInstance unsent = new ArticleInstance(DataManager.GetInstance().Articles[2]);
            Table(20).UserSelectedList.Add(unsent);

            // The first open after the free drops the sent line and keeps the unsent one. A second
            // open changes nothing more.
            Assert.True(RemoteService.GetInstance().TableOpen(Table(20)));
            Assert.Equal(new[] { unsent }, Table(20).UserSelectedList);
            Assert.True(RemoteService.GetInstance().TableOpen(Table(20)));
            Assert.Equal(new[] { unsent }, Table(20).UserSelectedList);
            Assert.Contains("DATA::LIBERATAVOLO20", Log());
        }
    }
}
