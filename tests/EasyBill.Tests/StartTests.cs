using System.Windows.Forms;
using EasyBill.Forms;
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
        private SplashDialog splash;

        private TableForm ShowSplash()
        {
            Ui.Run(delegate { splash = new SplashDialog(); splash.Show(); });
            TableForm tables = Ui.Get(delegate { return Ui.Field<TableForm>(splash, "tableForm"); });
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
    }
}
