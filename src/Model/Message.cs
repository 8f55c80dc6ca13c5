/*
 * Message is a serializable BaseData item carrying a ClassMerc string; BUTTON_KIND and
 * DataChangedHandler are declared alongside.
 */
using System;
using System.Xml.Serialization;
using System.Xml.Schema;
using EasyBill.Forms;

namespace EasyBill.Model
{
    [Serializable]
    public class Message : BaseData
    {
        string classMerc;
        public string ClassMerc
        {
            get { return classMerc; }
            set { classMerc = value; }
        }
        
        public Message(int code)
            : base(code)
        {
            // Tags the item as MESSAGE (3); the parameterless constructor leaves Kind unset here.
            this.Kind = (int)BUTTON_KIND.MESSAGE;
        }

        public Message()
        {
        }

        /// <summary>
        /// Compares Code alone; ClassMerc plays no part.
        /// </summary>
        public bool IsSimilar(Message mToCheck)
        {
            return this.Code == mToCheck.Code;
        }
    }

    internal enum BUTTON_KIND
    {
        ARTICLE = 1,
        VARIANT = 2,
        MESSAGE = 3,
        LIST=4
    }
    
    internal delegate void DataChangedHandler(object source, EventArgs e);
}
