using System;
using System.Windows.Forms;

namespace EasyBill.Forms.Keyboard
{
    /// <summary>
    /// Hands the program's key-downs to the subscribed form. On the device this was a system
    /// keyboard hook; here it is an application message filter.
    /// </summary>
    public class HookKeys : IMessageFilter
    {
        private const int WM_KEYDOWN = 0x0100;

        public delegate void HookEventHandler(HookEventArgs e, KeyBoardInfo keyBoardInfo);

        public event HookEventHandler HookEvent;

        private static HookKeys instance = null;
        private bool started;

        private HookKeys()
        {
        }

        public static HookKeys GetInstance()
        {
            if (instance == null)
                instance = new HookKeys();
            return instance;
        }

        public void Start()
        {
            if (started)
                return;
            Application.AddMessageFilter(this);
            started = true;
        }

        public void Stop()
        {
            if (!started)
                return;
            Application.RemoveMessageFilter(this);
            started = false;
        }

        /// <summary>
        /// Passes every key-down on and never swallows it.
        /// </summary>
        public bool PreFilterMessage(ref Message m)
        {
            HookEventHandler handler = HookEvent;
            if (m.Msg != WM_KEYDOWN || handler == null)
                return false;

            HookEventArgs e = new HookEventArgs();
            e.Code = 0;
            e.wParam = m.WParam;
            e.lParam = m.LParam;

            KeyBoardInfo info = new KeyBoardInfo();
            long lParam = m.LParam.ToInt64();
            info.vkCode = (int)m.WParam.ToInt64();
            info.scanCode = (int)((lParam >> 16) & 0xFF);
            info.flags = (int)((lParam >> 24) & 0xFF);
            info.time = Environment.TickCount;

            handler(e, info);
            return false;
        }
    }
}
