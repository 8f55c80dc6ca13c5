/*
 * Wraps an Article in a pink, bold, rectangular button. When built from a menu entry it also keeps
 * that entry, and IsMenuItem reports this. Both constructors set the article, apply the fixed font
 * and colours, then set the rectangle style.
 */
using System.Windows.Forms;
using System.Drawing;

using EasyBill.Model;
using EasyBill.Model.Menu;
using MenuItem = EasyBill.Model.Menu.MenuItem;

namespace EasyBill.Forms.Buttons
{
    class ArticleButton : ColorButton
    {
        private Article article;
        [System.Xml.Serialization.XmlIgnore]
        private MenuItem menuItem;

        public Article Article
        {
            get { return article; }
            set { article = value; }
        }

        public ArticleButton(Article article)
        {
            this.article = article;
            RefreshGUI();
            ButtonStyle = ButtonStyles.Rectangle;
        }

        public ArticleButton(MenuItem item)
        {
            this.menuItem = item;
            this.article = item.Article;
            RefreshGUI();
            ButtonStyle = ButtonStyles.Rectangle;
        }

        /// <summary>
        /// True for buttons built from a menu entry, or for buttons given one later through
        /// MenuItem.
        /// </summary>
        public bool IsMenuItem
        {
            get { return menuItem != null; }
        }

        public MenuItem MenuItem
        {
            get { return menuItem; }
            set { menuItem = value; }
        }

        private void RefreshGUI()
        {
            Font = new Font("Tahoma", 9, FontStyle.Bold);
            ForeColor = Color.Black; 
            BackColor = Color.Pink;

            Invalidate();
        }
    }
}
