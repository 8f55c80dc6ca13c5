/*
 * Holds a menu item together with the menu instance it belongs to, as two independently settable
 * references.
 */
using System;

namespace EasyBill.Model.Instances.Menu
{
    [Serializable]
    public class MenuItemInstance
    {
        private EasyBill.Model.Menu.MenuItem item;
        private MenuInstance parent;

        /// <summary>
        /// Leaves both Item and Parent null until they are assigned.
        /// </summary>
        public MenuItemInstance()
        {
        }

        public MenuItemInstance(EasyBill.Model.Menu.MenuItem mi)
        {
            item = mi;
        }

        public EasyBill.Model.Menu.MenuItem Item
        {
            get { return item; }
            set { item = value; }
        }

        public MenuInstance Parent
        {
            get
            {
                return parent;
            }
            // Only stores the reference; it does not add this instance to the parent menu.
            set
            {
                parent = value;
            }
        }
    }
}
