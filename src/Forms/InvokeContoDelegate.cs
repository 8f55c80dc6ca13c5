/*
 * Declares a delegate type for callbacks that receive one CONTO.
 */
using static EasyBill.Model.DataManager;

namespace EasyBill.Forms
{
    public delegate void InvokeContoDelegate(CONTO conto);
}
