/*
 * Links an article to a menu through a group index, a level within the group and a menu id. It is
 * marked serializable, but the article itself is left out of XML serialization. Group and level
 * start at -1, and group 0 marks a free item.
 */
using System;
using System.Xml.Serialization;

namespace EasyBill.Model.Menu
{
    [Serializable()]
    public class MenuItem
    {
        // Indice che definisce il gruppo di appartenenza dell'articolo all'interno
        // di un menù ( 0 = libero )
        private int group = -1;
        // Indice che definisce il livello dell'articolo nel gruppo
        private int level = -1;
        // idMenù
        private int idMenu;

        [XmlIgnore]
        private Article article;


        public int Level
        {
            get 
            {
                return this.level;
            }
            set 
            {
                this.level = value;
            }
        }

        /// <summary>
        /// XmlSerializer skips this property, so a deserialized item has a null Article until one
        /// is assigned again.
        /// </summary>
        [XmlIgnore]
        public Article Article
        {
            get 
            {
                return this.article; 
            }
            set
            {
                this.article = value;
            }
        }

        public int Group
        {
            get
            {
                return this.group;
            }
            set
            {
                this.group = value;
            }
        }

        public int IdMenu
        {
            get 
            {
                return this.idMenu;
            }
            set 
            {
                this.idMenu = value;
            }
        }


        /// <summary>
        /// True only for group 0. The default of -1 does not count as free.
        /// </summary>
        public bool IsFreeItem()
        {
            return group == 0;
        }

        public MenuItem()
        {


        }

        public MenuItem(Article art)
        {
            this.article = art;
        }


        /// <summary>
        /// Requires Article to be set; with a null article this throws NullReferenceException.
        /// </summary>
        public override string ToString()
        {
            return article.Description;
        }


    }
}
