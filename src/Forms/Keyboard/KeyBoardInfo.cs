/*
 * Holds four public integer fields describing one keyboard event.
 */
namespace EasyBill.Forms.Keyboard
{
    public class KeyBoardInfo
    {
        public int vkCode;
        public int scanCode;
        public int flags;
        public int time;
    }
}
