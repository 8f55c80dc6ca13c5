/*
 * Keeps one MenuInstance per menu id in a Hashtable and routes article instances into it.
 * AddArticleInstance creates the entry on first use. When the instance refuses an article and
 * force is set, it raises the instance's Count and retries once. Clean empties the whole table.
 * RemoveArticleInstance finds the entry through the article's menu item parent.
 */
using EasyBill.Model.Instances;
using System.Collections;
using EasyBill.Model.Instances.Menu;

namespace EasyBill.Model.Menu
{
    public class MenuManager
    {
        Hashtable menuTable = new Hashtable();

        public MenuManager()
        {
        }

        public bool AddArticleInstance(MenuA menu, ArticleInstance art, bool force)
        {

            if (!menuTable.ContainsKey((menu.Id)))
            {
                menuTable.Add(menu.Id,new MenuInstance(menu));
            }
            MenuInstance menuInstance=(MenuInstance)menuTable[menu.Id];

            // A null result from MenuInstance.AddArticleInstance means the article was not
            // accepted.
            if (menuInstance.AddArticleInstance(art) == null)
            {
                if (force)
                {
                    // Its false result, for a missing entry, cannot occur here since the entry was
                    // just ensured.
                    IncreaseMenuInstanceCount(menu);

                    if (menuInstance.AddArticleInstance(art) != null)
                    {
                        return true;
                    }
                }
                return false;
            }
            else
                return true;
        }

        private bool IncreaseMenuInstanceCount(MenuA menu)
        {
            if (!menuTable.ContainsKey((menu.Id)))
            {
                return false;
            }
            
            MenuInstance menuInstance = (MenuInstance)menuTable[menu.Id];
                menuInstance.Count++;
                return true;
            }


        public void Clean()
        {
            menuTable.Clear();
        }


        /// <summary>
        /// ricordarsi alla fine di invocare manageMessageInstance!
        /// </summary>
        /// <param name="art"></param>
        public void RemoveArticleInstance(ArticleInstance art)
        {
            // The article's menu must already have an entry added through AddArticleInstance.
            MenuInstance menu=(MenuInstance)menuTable[art.MenuItemInstance.Parent.MenuA.Id];

            menu.RemoveArticleInstance(art);
        }
    }
}
