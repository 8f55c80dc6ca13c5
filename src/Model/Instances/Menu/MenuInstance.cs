/*
 * One ordered occurrence of a menu (MenuA), holding the article instances chosen for it.
 * AddArticleInstance accepts an article only if it belongs to this menu and the per-article and
 * per-group limits allow it. It then links the article's MenuItemInstance back to this menu
 * through Parent, a link that SendOrder reads to write the menu field. The article list is
 * excluded from XML serialization.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace EasyBill.Model.Instances.Menu
{
[Serializable]
    public class MenuInstance: BaseDataInstance
    {
        /// <summary>
        /// Prefix of the menu field in an order; SendOrder writes it before the menu's Id.
        /// </summary>
        public const string SERVER_PREFIX = "Z";

        private Model.Menu.MenuA menua;
        /// <summary>
        /// Limit on how many instances of one article, or of one non-zero group, the menu accepts.
        /// </summary>
        private int count = 1;
        [XmlIgnore]
        private List<ArticleInstance> articleInstances = new List<ArticleInstance>(); 

        
        public MenuInstance(Model.Menu.MenuA menu)
        {
            this.menua = menu;
        }

        public int Count
        {
            get { return count; }
            set { count = value; }
        }
        public Model.Menu.MenuA MenuA
        {
            get { return menua; }
            set { menua = value; }
        }

        public MenuInstance()
        {
            
        }
        
        /// <summary>
        /// Aggiunge una istanza di articolo al menu
        /// </summary>
        public ArticleInstance AddArticleInstance(ArticleInstance art)
        {
            // Spacers skip both checks but still need a MenuItemInstance, because its Parent is
            // set below.
            if (!art.IsSpacer && art.MenuItemInstance.Item.IdMenu != this.menua.Id)
                return null;

            if (!art.IsSpacer)
            {
                // Counts existing instances that have the same article code and, unless the new
                // item's group is 0, the same group. Reaching Count on either counter rejects the
                // article. With Count 1, one existing instance of article 10 rejects another
                // article 10.
                int articleCount = 0;
                int groupCount = 0;
                bool nullGroup = art.MenuItemInstance.Item.Group == 0;
                foreach (ArticleInstance articleinstance in articleInstances)
                {
                    if (articleinstance.Article.Code == art.Article.Code)
                    {
                        articleCount++;
                    }
                    if (articleinstance.MenuItemInstance.Item.Group == art.MenuItemInstance.Item.Group && !nullGroup)
                    {
                        groupCount++;
                    }
                    if (articleCount == this.Count)
                    {
                        return null;
                    }
                    if (groupCount == this.Count)
                    {
                        return null;
                    }

                }
            }

            articleInstances.Add(art);
            art.MenuItemInstance.Parent = this;
            return art;
        }

        /// <summary>
        /// The removed instance's MenuItemInstance.Parent is left pointing at this menu.
        /// </summary>
        public void RemoveArticleInstance(ArticleInstance instance)
        {
            articleInstances.Remove(instance);
        }

        [XmlIgnore]
        public List<ArticleInstance> ArticleInstances
        {
            get { return articleInstances; }
        }

        public void CleanAll()
        {
            articleInstances.Clear();
        }
 
    }
}
