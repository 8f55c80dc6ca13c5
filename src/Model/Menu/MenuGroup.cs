/*
 * Serializable menu group with an id, a level and a description; ToString returns the description
 * so the group shows by name in lists.
 */
using System;

namespace EasyBill.Model.Menu
{
[Serializable]
    public class MenuGroup
    {
        private int id;
        private string description;
        private int level;

        public int Level
        {
            get { return level; }
            set { level = value; }
        }
        public string Description
        {
            get { return description; }
            set { description = value; }
        }
        public int Id
        {
            get { return id; }
            set { id = value; }
        }

        public override string ToString()
        {
            return description;
        }

    }
}
