/*
 * Holds a Message as one line of an order. It also carries a Menu flag and the Exported and Storno
 * flags inherited from BaseDataInstance. ToString builds the text shown in lists, GetServerCode
 * gives the zero-padded code sent to the server, and IsSimilar compares two lines by message and
 * Menu flag.
 */
using System;

namespace EasyBill.Model.Instances
{
    //********************************************************************
    // MessageInstance
    // classe di supporto per i messaggi
    //********************************************************************
    [Serializable()]
    public class MessageInstance : BaseDataInstance
    {
        public const String SERVER_PREFIX = "M";
        //nuovo costrutto studiato in base agli articoli
        public const String STORNO = "Storno";
        public const String MENU = "menù";

        private Message message;
        private bool menu;

        //--------------------------------------------------------------------
        public Message Message 
        {
            get 
            {
                return this.message; 
            } 
            set 
            {
                this.message = value;
            }
        }

        public MessageInstance()
        {
        }

        public MessageInstance(Message mess)
        {
            this.message = mess;
        }


        public bool Menu
        {
            get
            {
                return menu;
            }
            set
            {
                this.menu = value;
            }
        }

        /// <summary>
        /// The Menu flag replaces the message text. An exported line gets an 'E' prefix and never
        /// the Storno suffix. For example, Menu true and Storno true gives "    menùStorno", while
        /// Menu true and exported gives "E    menù".
        /// </summary>
        public override string ToString()
        {
            String comment = "";
            if (this.message != null)
                comment += message.ToString();
            if (this.menu)
                comment = MENU;

            if (this.Exported)
                return 'E' + "    " + comment;
            if(this.Storno)
                comment += STORNO;
            
            return "    " + comment;
        }

        public String GetServerCode()
        {
            if (message != null)
            {
                String code = this.message.Code.ToString();
                // Codes are padded to three digits, so 7 becomes "007". Longer codes such as 1234
                // are kept whole.
                return code.PadLeft(3,'0');
            }
            return "";
        }

        /// <summary>
        /// Two lines without a message count as similar when their Menu flags match. A line with a
        /// message never matches one without.
        /// </summary>
        public bool IsSimilar(MessageInstance miToCheck)
        {
            bool retval=false;
            if(this.Message != null && miToCheck.Message != null)
            {
                retval = this.Menu == miToCheck.Menu && this.Message.IsSimilar(miToCheck.Message);
            }
            else 
            {
                retval = this.Message == null && miToCheck.Message == null && 
                         this.Menu == miToCheck.Menu; 
            }
            return retval;
        }
    }
}
