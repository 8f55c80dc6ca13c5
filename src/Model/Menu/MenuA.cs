using System;
using System.Collections.Generic;

namespace EasyBill.Model.Menu
{
    /// <summary>
    /// A set menu: its items are the articles that may be chosen in it, in groups and levels.
    /// </summary>
    [Serializable]
    public class MenuA
    {
        private int id;
        private string description;
        private List<MenuItem> items = new List<MenuItem>();

        public int Id
        {
            get { return id; }
            set { id = value; }
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        public List<MenuItem> Items
        {
            get { return items; }
            set { items = value; }
        }

        public override string ToString()
        {
            return description;
        }
    }
}
