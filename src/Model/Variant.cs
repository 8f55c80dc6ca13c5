using System;

namespace EasyBill.Model
{
    [Serializable]
    public class Variant : BaseData
    {
        public Variant()
        {
        }

        /// <summary>
        /// Similarity is decided by code alone, as for messages.
        /// </summary>
        public bool IsSimilar(Variant vToCheck)
        {
            return this.Code == vToCheck.Code;
        }
    }
}
