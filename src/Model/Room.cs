using System;
using System.Collections.Generic;
using EasyBill.Model.Comparator;

namespace EasyBill.Model
{
    /// <summary>
    /// A room of the restaurant, shown by name in the rooms combo.
    /// </summary>
    [Serializable]
    public class Room : BaseData
    {
        public Room()
        {
        }

        /// <summary>
        /// The tables of this room, in the natural order of their names (T2 before T10).
        /// </summary>
        public List<Table> GetTables()
        {
            List<Table> tables = new List<Table>();
            foreach (Table table in DataManager.GetInstance().Tables.Values)
            {
                if (table.Room != null && table.Room.Code == this.Code)
                    tables.Add(table);
            }
            NaturalOrderComparator comparator = new NaturalOrderComparator();
            tables.Sort(delegate(Table a, Table b) { return comparator.Compare(a, b); });
            return tables;
        }
    }
}
