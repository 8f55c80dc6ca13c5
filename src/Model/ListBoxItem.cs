/*
 * Wraps a BaseData item for a list box, so the text shown is chosen by the PRESENTATION value
 * given at construction.
 */
using System;

namespace EasyBill.Model
{
    internal class ListBoxItem
    {
        public enum PRESENTATION
        {
            CODE=0x0001,
            CODE_DESC=0x0002,
            DESC=0x0003,
            DESC_CODE=0x0004
        }
        
        private BaseData item;
        public BaseData Item 
        {
            get 
            {
                return item;
            }
        }

        private PRESENTATION pres = PRESENTATION.DESC;

        public ListBoxItem(BaseData i, PRESENTATION pres)
        {
            this.item = i;
            this.pres = pres;
        }

        /// <summary>
        /// For code 12 and description "Pane", CODE_DESC gives "12 Pane" and DESC_CODE gives "Pane
        /// 12". A value outside the enum falls back to the item's own ToString.
        /// </summary>
        public override String ToString()
        {
            switch (pres)
            {
                case PRESENTATION.CODE: 
                    return this.item.Code.ToString();
                case PRESENTATION.CODE_DESC:
                    return this.item.Code.ToString() + ' ' + this.item.Description;
                case PRESENTATION.DESC: 
                    return this.item.Description;
                case PRESENTATION.DESC_CODE: 
                    return this.item.Description + ' ' + this.item.Code.ToString();
                default: 
                    return this.item.ToString();
            }
        }
    }
}
