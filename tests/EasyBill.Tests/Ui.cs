/*
 * Runs one background STA thread that owns a hidden control and a message loop; Run and Get
 * marshal work onto it with Invoke and rethrow any exception from the action or from a dialog
 * handler. A 50 ms WinForms timer on that thread finds the newest visible modal form not yet
 * handled and gives it the first queued handler whose type fits, removing that handler from the
 * queue. Handlers must be queued before the call that opens the dialog, because that call stays
 * blocked in the modal loop until a handler closes it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;

namespace EasyBill.Tests
{
    /// <summary>
    /// Runs the program's forms on one UI thread with a message loop, and answers the modal
    /// dialogs they open with the handlers queued for them, as a user would.
    /// </summary>
    internal static class Ui
    {
        /// <summary>
        /// Null until Start runs; its handle ties Invoke to the UI thread.
        /// </summary>
        private static Control invoker;
        /// <summary>
        /// Queue in first-in order; locked because tests add handlers from their own thread while
        /// Tick takes them on the UI thread.
        /// </summary>
        private static readonly List<KeyValuePair<Type, Action<Form>>> handlers = new List<KeyValuePair<Type, Action<Form>>>();
        /// <summary>
        /// Forms already given a handler, so a dialog that stays open is not handed a second one.
        /// </summary>
        private static readonly List<Form> handled = new List<Form>();
        /// <summary>
        /// Exception thrown by a handler, kept until the next Run reports it.
        /// </summary>
        private static Exception failure;

        /// <summary>The texts of the message boxes answered, in order.</summary>
        public static readonly List<string> Boxes = new List<string>();

        private static void Start()
        {
            // Only the first call creates the thread.
            if (invoker != null)
                return;
            ManualResetEvent ready = new ManualResetEvent(false);
            Thread thread = new Thread(delegate()
            {
                invoker = new Control();
                // Reading Handle creates it on this thread, so later Invoke calls run here.
                IntPtr handle = invoker.Handle;
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
                timer.Interval = 50;
                timer.Tick += Tick;
                timer.Start();
                ready.Set();
                // Restarted whenever Application.Run returns, so the thread keeps pumping messages
                // for the timer.
                while (true)
                    Application.Run();
            });
            // A background thread does not keep the test process alive.
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // Waits until invoker is set, so the first Invoke has a target.
            ready.WaitOne();
        }

        public static void Reset()
        {
            Run(delegate
            {
                handlers.Clear();
                Boxes.Clear();
                failure = null;
            });
        }

        /// <summary>Runs the action on the UI thread and waits for it.</summary>
        public static void Run(Action action)
        {
            Start();
            Exception error = null;
            // Blocks the caller until the action returns, including any modal dialog it opens and
            // a handler later closes.
            invoker.Invoke((MethodInvoker)delegate
            {
                try { action(); }
                catch (Exception e) { error = e; }
            });
            // The action's own exception comes first; otherwise a handler's failure is rethrown,
            // and failure is cleared in both cases.
            if (error == null)
                error = failure;
            failure = null;
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }

        public static T Get<T>(Func<T> read)
        {
            T value = default(T);
            Run(delegate { value = read(); });
            return value;
        }

        /// <summary>Waits until the condition, read on the UI thread, holds.</summary>
        public static void WaitFor(Func<bool> condition, string what)
        {
            // Polls every 50 ms, reading the condition on the UI thread, and gives up after 30
            // seconds with the given description.
            DateTime end = DateTime.Now.AddSeconds(30);
            while (!Get(condition))
            {
                if (DateTime.Now > end)
                    throw new TimeoutException(what);
                Thread.Sleep(50);
            }
        }

        /// <summary>The next dialog of type T that opens gets this action.</summary>
        public static void On<T>(Action<T> action) where T : Form
        {
            lock (handlers)
                handlers.Add(new KeyValuePair<Type, Action<Form>>(typeof(T), delegate(Form f) { action((T)f); }));
        }

        /// <summary>The next message box is answered with this button.</summary>
        public static void Answer(DialogResult result)
        {
            lock (handlers)
                handlers.Add(new KeyValuePair<Type, Action<Form>>(typeof(MessageBox), delegate(Form f)
                {
                    // Records the box's text from the private msgbox_text field of its form.
                    Boxes.Add((string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f));
                    // Setting DialogResult on a modal form closes it and returns that result to
                    // the caller.
                    f.DialogResult = result;
                }));
        }

        /// <summary>Forgets the handlers of T that no dialog took.</summary>
        public static void Drop<T>()
        {
            // Needed when a dialog closes without taking its handler, since Dispose in TestBase
            // expects Pending to be zero.
            lock (handlers)
                handlers.RemoveAll(delegate(KeyValuePair<Type, Action<Form>> h) { return h.Key == typeof(T); });
        }

        public static int Pending
        {
            get { lock (handlers) return handlers.Count; }
        }

        private static bool Fits(Type wanted, Form form)
        {
            // A message box's form is a type nested in MessageBox, so it is matched by declaring
            // type; other dialogs match their type or any subclass.
            return wanted == typeof(MessageBox) ? form.GetType().DeclaringType == typeof(MessageBox) : wanted.IsInstanceOfType(form);
        }

        private static void Tick(object sender, EventArgs e)
        {
            // Hidden forms leave the list, so it does not grow and a form shown again can be
            // answered again.
            handled.RemoveAll(delegate(Form f) { return !f.Visible; });
            Form top = null;
            // Scans from the newest open form back, so a dialog opened from another dialog is
            // answered first.
            for (int i = Application.OpenForms.Count - 1; i >= 0 && top == null; i--)
            {
                Form f = Application.OpenForms[i];
                if (f.Visible && f.Modal && !handled.Contains(f))
                    top = f;
            }
            if (top == null)
                return;

            Action<Form> action = null;
            lock (handlers)
            {
                int index = handlers.FindIndex(delegate(KeyValuePair<Type, Action<Form>> h) { return Fits(h.Key, top); });
                // With no fitting handler the dialog stays open and is checked again on the next
                // tick.
                if (index < 0)
                    return;
                action = handlers[index].Value;
                handlers.RemoveAt(index);
            }
            // Marked before the action runs, so later ticks do not give this form another handler
            // while the action waits.
            handled.Add(top);
            // Run outside the tick: Mono fires no tick while one runs, and the action may open
            // dialogs of its own.
            invoker.BeginInvoke((MethodInvoker)delegate
            {
                try
                {
                    action(top);
                }
                catch (Exception error)
                {
                    failure = error;
                    // Aborting closes the dialog, so the blocked Run can return and rethrow the
                    // handler's error.
                    top.DialogResult = DialogResult.Abort;
                }
            });
        }

        /// <summary>Calls a control's protected handler, as a tap or a key would.</summary>
        public static void Raise(object target, string method, params object[] args)
        {
            Type type = target.GetType();
            MethodInfo info = null;
            // Walks the base types so a private method declared on a base class is found too; a
            // missing name ends with a null reference on Invoke.
            while (info == null && type != null)
            {
                info = type.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                type = type.BaseType;
            }
            info.Invoke(target, args);
        }

        public static T Field<T>(object target, string name)
        {
            Type type = target.GetType();
            FieldInfo info = null;
            while (info == null && type != null)
            {
                // Same base-type walk as Raise, here for a private instance field.
                info = type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
                type = type.BaseType;
            }
            return (T)info.GetValue(target);
        }

        /// <summary>Taps a control: a button's Click, as the mouse would raise it.</summary>
        public static void Tap(Control control)
        {
            Raise(control, "OnClick", EventArgs.Empty);
        }

        public static void Click(string menuText, Form form)
        {
            MenuItem item = FindMenu(form.Menu.MenuItems, menuText);
            if (item == null)
                throw new ArgumentException("no menu " + menuText);
            // PerformClick raises the item's Click event, as a user's click would.
            item.PerformClick();
        }

        private static MenuItem FindMenu(Menu.MenuItemCollection items, string text)
        {
            foreach (MenuItem item in items)
            {
                // Only leaf items match; a submenu header with the same text is skipped and its
                // children are searched depth-first.
                if (item.Text == text && item.MenuItems.Count == 0)
                    return item;
                MenuItem found = FindMenu(item.MenuItems, text);
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}
