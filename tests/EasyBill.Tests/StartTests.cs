/*
 * Runs the start from SplashDialog through server check, licence or demo and waiter to the tables
 * screen. Dialog handlers and message box answers are registered first, in the order the start
 * asks for them. ShowSplash waits until the TableForm held by the splash is visible or the splash
 * is disposed, so a start that ends the program returns too. Dispose then closes both forms
 * through Ui.Run.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using EasyBill.Forms;
using EasyBill.Forms.Keyboard;
using EasyBill.Forms.Utils;
using EasyBill.Model;
using Xunit;

namespace EasyBill.Tests
{
    /// <summary>
    /// The start: splash, server check, licence or demo, waiter, tables screen.
    /// </summary>
    public class StartTests : TestBase
    {
        /// <summary>
        /// Kept in a field so Dispose can close it and the form it holds. Every test here calls
        /// ShowSplash, so it is set when Dispose runs.
        /// </summary>
        private SplashDialog splash;

        private TableForm ShowSplash()
        {
            Ui.Run(delegate { splash = new SplashDialog(); splash.Show(); });
            // The TableForm is read from the splash's field right after Show, before the start has
            // finished.
            TableForm tables = Ui.Get(delegate { return Ui.Field<TableForm>(splash, "tableForm"); });
            // Returns both when the start reaches the tables screen and when it ends the program
            // by disposing the splash.
            Ui.WaitFor(delegate { return tables.Visible || splash.IsDisposed; }, "the start to end");
            return tables;
        }

        private static void Demo()
        {
            Ui.On<InfoDialog>(delegate(InfoDialog d) { Ui.Tap(Ui.Field<Button>(d, "bDemo")); });
        }

        private static void Waiter(string code)
        {
            Ui.On<AutenticationDialog>(delegate(AutenticationDialog d)
            {
                Ui.Field<TextBox>(d, "tCode").Text = code;
                Ui.Click("Ok", d);
            });
        }

        public override void Dispose()
        {
            // Both forms are disposed through Ui.Run, before base.Dispose.
            Ui.Run(delegate
            {
                Ui.Field<TableForm>(splash, "tableForm").Dispose();
                splash.Dispose();
            });
            base.Dispose();
        }

        [Fact]
        public void DemoAndWaiterOpenTheTablesScreenMarkedDemo()
        {
            Demo();
            Waiter("1");
            TableForm tables = ShowSplash();

            Ui.WaitFor(delegate { return tables.Text == "EasyBill DEMO"; }, "the tables screen marked DEMO");
            Assert.Equal(1, DataManager.GetInstance().GetApplication().Cameriere);
        }
    
        [Fact]
        public void WithNoServerTheTimeoutIsShownAndTheStartGoesOn()
        {
            // Starting and then stopping a listener yields a loopback port on which nothing
            // listens, so the server check fails.
            TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            UsePort(((IPEndPoint)closed.LocalEndpoint).Port);
            closed.Stop();
            // Two TIMEOUT_ERROR boxes come up, one before the licence dialog and one after the
            // waiter, and each is answered OK.
            Ui.Answer(DialogResult.OK);
            Demo();
            Waiter("1");
            Ui.Answer(DialogResult.OK);
            TableForm tables = ShowSplash();

            Assert.True(Ui.Get(() => tables.Visible));
            Assert.Equal(new[] { Messages.TIMEOUT_ERROR, Messages.TIMEOUT_ERROR }, Ui.Boxes);
        }

        [Fact]
        public void AWrongLicenceKeyIsRefusedAndAnnullaEndsTheProgram()
        {
            string device = null;
            // Two InfoDialog handlers answer the info dialog's two showings in turn: Registra
            // first, then Esci after the key is refused.
            Ui.On<InfoDialog>(d => Ui.Tap(Ui.Field<Button>(d, "bRegistra")));
            Ui.On<AutenticationKey>(delegate(AutenticationKey k)
            {
                device = Ui.Field<TextBox>(k, "tDevice").Text;
                // This key of 32 hex digits is refused with AUTH_ERROR, which is answered OK.
                Ui.Field<TextBox>(k, "tKey").Text = "0123456789ABCDEF0123456789ABCDEF";
                Ui.Click("Ok", k);
            });
            Ui.Answer(DialogResult.OK);
            Ui.On<InfoDialog>(d => Ui.Tap(Ui.Field<Button>(d, "bEsci")));
            TableForm tables = ShowSplash();

            Assert.True(Ui.Get(() => splash.IsDisposed && !tables.Visible));
            Assert.Equal(new[] { Messages.AUTH_ERROR }, Ui.Boxes);
            // The device id shown for registration is 32 or more uppercase hex digits, and no
            // licence is stored.
            Assert.Matches("^[0-9A-F]{32,}$", device);
            Assert.Empty(DataManager.GetInstance().GetApplication().License);
        }

        [Fact]
        public void AnEmptyOrZeroWaiterCodeIsAskedAgain()
        {
            Demo();
            // An empty code and a zero code are each refused with AUTH_ERROR before 2 is taken.
            foreach (string wrong in new[] { "", "0" })
            {
                Waiter(wrong);
                Ui.Answer(DialogResult.OK);
            }
            Waiter("2");
            ShowSplash();

            Assert.Equal(new[] { Messages.AUTH_ERROR, Messages.AUTH_ERROR }, Ui.Boxes);
            Assert.Equal(2, DataManager.GetInstance().GetApplication().Cameriere);
        }

        [Fact]
        public void ArrowKeysTurnTheTablePagesThroughTheHook()
        {
            // The key hook is started before the start and stopped at the end of the test.
            Ui.Run(() => HookKeys.GetInstance().Start());
            Demo();
            Waiter("1");
            TableForm tables = ShowSplash();
            Ui.WaitFor(() => tables.Text == "EasyBill DEMO", "the tables screen active");
            Control prev = Ui.Field<Control>(tables, "bPagePrev");

            // 0x0100 is WM_KEYDOWN, and 0x27 and 0x25 are the right and left arrow keys. Right
            // turns to the next page, which enables bPagePrev, and left turns back, which disables
            // it.
            foreach (int key in new[] { 0x27, 0x25 })
            {
                System.Windows.Forms.Message down = System.Windows.Forms.Message.Create(tables.Handle, 0x0100, (IntPtr)key, IntPtr.Zero);
                Ui.Run(() => HookKeys.GetInstance().PreFilterMessage(ref down));
                Assert.Equal(key == 0x27, Ui.Get(() => prev.Enabled));
            }
            Ui.Run(() => HookKeys.GetInstance().Stop());
        }

        [Fact]
        public void WhenTheDemoEndsTheDataIsDeletedAndTheProgramEnds()
        {
            Table(1).UserSelectedList.Add(new Model.Instances.ArticleInstance(DataManager.GetInstance().Articles[1]));
            // Saving first leaves a Table_ file for the end of the demo to delete.
            DataManager.GetInstance().SaveTablesState();
            Ui.Answer(DialogResult.OK);
            Demo();
            Waiter("1");
            TableForm tables = ShowSplash();

            // Raises the demo timer's handler directly instead of waiting for it. The DEMO_END box
            // it shows is answered OK.
            Ui.Run(() => Ui.Raise(DataManager.GetInstance(), "DemoTimer_Tick", null, EventArgs.Empty));

            Assert.Equal(new[] { Messages.DEMO_END }, Ui.Boxes);
            Assert.False(File.Exists(Path.Combine(Folder, "Data.xml")));
            Assert.False(File.Exists(Path.Combine(Folder, "Application.xml")));
            Assert.Empty(Directory.GetFiles(Folder, "Table_*.xml"));
            Assert.False(Ui.Get(() => tables.Visible));
        }
    }
}
