using System;

namespace EasyBill.Model
{
    /// <summary>
    /// Base of every item read from the data files: a code, a description and the button kind.
    /// </summary>
    [Serializable]
    public class BaseData
    {
        protected int code;
        protected string description;
        protected string type;
        private bool visible = true;
        private int kind;

        public BaseData()
        {
        }

        public BaseData(int code)
        {
            this.code = code;
        }

        public int Code
        {
            get { return code; }
            set { code = value; }
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        /// <summary>
        /// Items not visible are left out of the search lists.
        /// </summary>
        public bool Visible
        {
            get { return visible; }
            set { visible = value; }
        }

        public int Kind
        {
            get { return kind; }
            set { kind = value; }
        }

        public override string ToString()
        {
            return description;
        }

        /// <summary>
        /// The code as the server reads it, left-padded with zeros to three digits.
        /// </summary>
        public string GetServerCode()
        {
            return code.ToString().PadLeft(3, '0');
        }

        /// <summary>
        /// This object's own file in the data folder, named after its type and code.
        /// </summary>
        public string GetXMLPath()
        {
            return DataManager.GetInstance().GetXMLPath(GetType().Name + "_" + code + ".xml");
        }

        /// <summary>
        /// Writes the object as XML to its own file.
        /// </summary>
        public static void Serialize(BaseData data)
        {
            DataManager.Write(data.GetXMLPath(), data);
        }
    }
}
