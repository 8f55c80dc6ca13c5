using System;
using System.IO;
using System.Reflection;
using EasyBill.Comunication;
using EasyBill.Forms;
using EasyBill.Model;
using EasyBill.Stubs;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EasyBill.Tests
{
    /// <summary>
    /// Each test starts as the program does on a fresh install: the shipped data files, no saved
    /// tables, and a billing stand-in of its own, which the settings point at.
    /// </summary>
    public abstract class TestBase : IDisposable
    {
        protected static readonly string Folder = Path.GetDirectoryName(typeof(DataManager).Assembly.Location);
        protected BillingServer Server;

        protected TestBase()
        {
            Ui.Reset();
            foreach (string file in Directory.GetFiles(Folder, "Table_*.xml"))
                File.Delete(file);
            File.Delete(Path.Combine(Folder, "EasyBill.log"));
            foreach (string file in Directory.GetFiles(Path.Combine(Folder, "Pristine")))
                File.Copy(file, Path.Combine(Folder, Path.GetFileName(file)), true);

            Server = new BillingServer(Path.Combine(Folder, "billing.txt"));
            Server.Start(0);
            Restart();
        }

        /// <summary>
        /// Forgets what the program holds in memory, as a new start of the program does.
        /// </summary>
        protected void Restart()
        {
            SetStatic(typeof(DataManager), "instance", null);
            SetStatic(typeof(RemoteService), "service", null);
            SetStatic(typeof(SplashDialog), "connectOnce", false);
            UsePort(Server.Port);
        }

        protected static void UsePort(int port)
        {
            DataManager.Application app = DataManager.GetInstance().GetApplication();
            app.ServerPort = port;
            DataManager.GetInstance().SetApplication(app);
            SetStatic(typeof(RemoteService), "service", null);
        }

        protected static void SetStatic(Type type, string name, object value)
        {
            type.GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);
        }

        protected static void Login(int waiter)
        {
            DataManager.Application app = DataManager.GetInstance().GetApplication();
            app.Cameriere = waiter;
            DataManager.GetInstance().SetApplication(app);
        }

        protected static Table Table(int code)
        {
            return DataManager.GetInstance().Tables[code];
        }

        protected static string Log()
        {
            string path = Path.Combine(Folder, "EasyBill.log");
            return File.Exists(path) ? File.ReadAllText(path) : "";
        }

        /// <summary>
        /// Opens the order screen on a table, as a tap on its button does, runs the action once the
        /// table is open, then closes the screen with Chiudi.
        /// </summary>
        protected static OrderDialog Order(int code, Action<OrderDialog> action)
        {
            OrderDialog dialog = null;
            Ui.On<OrderDialog>(delegate(OrderDialog d)
            {
                System.Windows.Forms.Application.DoEvents();
                action(d);
                if (d.Visible)
                    Ui.Click("Chiudi", d);
            });
            Ui.Run(delegate
            {
                dialog = new OrderDialog();
                dialog.SelTable = Table(code);
                dialog.ShowDialog();
            });
            Ui.Drop<OrderDialog>();
            return dialog;
        }

        public virtual void Dispose()
        {
            Server.Stop();
            Assert.Equal(0, Ui.Pending);
        }
    }
}
