using System;

namespace EasyBill.Forms.Keyboard
{
    public class HookEventArgs : EventArgs
    {
        /// <summary>
        /// Raw values handed over by the keyboard hook, kept as received.
        /// </summary>
        public int Code; // hook code
        public IntPtr wParam; // message
        public IntPtr lParam; // pointer to structure with message data


    }
}
