/*
 * Declares a delegate type for callbacks taking no arguments, returning nothing.
 */
namespace EasyBill.Forms
{
    public delegate void InvokeDelegate();
}
