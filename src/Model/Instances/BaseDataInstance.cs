using System;

namespace EasyBill.Model.Instances
{
    /// <summary>
    /// Base of the items chosen on a table: each has its own id and knows whether it was sent
    /// to the till and whether it cancels a sent item.
    /// </summary>
    [Serializable]
    public class BaseDataInstance
    {
        /// <summary>
        /// Text shown by a spacer line.
        /// </summary>
        public const string SEPARATOR = "----------------";

        private Guid objectId = Guid.NewGuid();
        private bool exported;
        private bool storno;

        public Guid ObjectId
        {
            get { return objectId; }
            set { objectId = value; }
        }

        public virtual bool Exported
        {
            get { return exported; }
            set { exported = value; }
        }

        public bool Storno
        {
            get { return storno; }
            set { storno = value; }
        }
    }
}
