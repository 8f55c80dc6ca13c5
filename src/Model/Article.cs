/*
 * Serializable BaseData subtype that adds plain stored properties for an article; the code
 * constructor marks it with Kind 1, and similarity depends on Code alone.
 */
using System;

namespace EasyBill.Model
{
    [Serializable]
    public class Article : BaseData
    {
        
        private int category;
        
        private int palm;

        private int buttonIndex;

        private int progr;

        private bool closing;

        private string classMerc;

        /// <summary>
        /// Leaves Kind at the base default; only the code constructor sets it to 1.
        /// </summary>
        public Article() {}

        public Article(int code)
            : base(code)
        {
            Kind = 1;
        }

        public string ClassMerc
        {
            get { return classMerc; }
            set { classMerc = value; }
        }

        public int Palm
        {
            get { return palm; }
            set { palm = value; }
        }

        public int ButtonIndex
        {
            get { return buttonIndex; }
            set { buttonIndex = value; }
        }

        public int Progr
        {
            get { return progr; }
            set { progr = value; }
        }

        /// <summary>
        /// Reads and writes the inherited type field.
        /// </summary>
        public string TypeArt
        {
            get { return type; }
            set { type = value; }
        }

        public bool Closing
        {
            get { return closing; }
            set { closing = value; }
        }

        public int Category
        {
            get { return category; }
            set { category = value; }
        }

        /// <summary>
        /// Compares Code only; every other property, including Category and ClassMerc, is ignored.
        /// </summary>
        public bool IsSimilarTo(Article art)
        {
            return Code == art.Code;
        }
    }
}
