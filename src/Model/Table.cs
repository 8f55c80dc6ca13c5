/*
 * Models a table in a room that holds the article instances chosen for it, a cover article, a seat
 * count and a string state code. Its methods split that list by each article's Exported flag: some
 * only return copies, some remove entries. The clean-up methods also set the state back to FREE
 * and delete the table's XML file, whose path comes from the inherited GetXMLPath. ReconstructMenu
 * hands the stored articles back to a menu manager.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace EasyBill.Model
{
    [Serializable]
    public class Table : BaseData
    {
        /// <summary>
        /// State codes kept in State; FREE is the initial value and the one both clean-up methods
        /// reset to.
        /// </summary>
        public const string FREE = "L";
        public const string NOTFREE = "O";
        public const string NOTFREETOEXPORT = "OE";
        public const string ORDERTOFREE = "I";
        public const string ORDERTOFREEBILL = "P";
        public const string RESERVED = "R";
        public const string UNION = "U";

        private Room room;
        private int place;

        [System.Xml.Serialization.XmlIgnore]
        private string state = FREE;

        private string coverArticle;
        /// <summary>
        /// Starts empty, so the methods below can run on a new table without a null check unless
        /// the setter assigns null.
        /// </summary>
        private List<Instances.ArticleInstance> userSelectedList = new List<EasyBill.Model.Instances.ArticleInstance>();

        public Table()
        { }

        public Table(int code)
            : base(code)
        {}

        public string CoverArticle
        {
            get { return coverArticle; }
            set { coverArticle = value; }
        }

        public int Places
        {
            get { return place; }
            set { place = value; }
        }

        /// <summary>
        /// XmlSerializer skips this property, so a table rebuilt from XML gets FREE from the field
        /// initializer, not its saved state.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public string State
        {
            get { return state; }
            set { state = value; }
        }

        public List<EasyBill.Model.Instances.ArticleInstance> UserSelectedList
        {
            get { return userSelectedList; }
            set { userSelectedList = value; }
        }

        public Room Room
        {
            get { return room; }
            set { room = value; }
        }

        /// <summary>
        /// Drops every entry, exported or not, before resetting the state and deleting the file. If
        /// deletion throws, the exception reaches the caller after the list and state have already
        /// been reset.
        /// </summary>
        public void CleanAll()
        {
            userSelectedList.Clear();

            state = Table.FREE;
            String path = this.GetXMLPath();

            try
            {
                File.Delete(path);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Keeps only exported articles: entries whose Exported flag is false are removed in place.
        /// </summary>
        public void CleanToExportList()
        {
            for (int i = 0; i < userSelectedList.Count; i++)
            {
                Object data = userSelectedList[i];
                // The is test is false for a null entry, so nulls are left in the list here and
                // skipped by the other loops.
                if (data is EasyBill.Model.Instances.ArticleInstance)
                {
                    EasyBill.Model.Instances.ArticleInstance article =
                        (EasyBill.Model.Instances.ArticleInstance)data;
                    if (!article.Exported)
                    {
                        userSelectedList.RemoveAt(i);
                        // Steps back because RemoveAt shifts later items down. For example, with
                        // [A, B] both unexported, A goes at i=0, B moves to index 0, and i drops
                        // to -1 so the next pass checks B at 0.
                        --i;
                    }
                }
            }

            state = Table.FREE;
            String path = GetXMLPath();

            try
            {
                File.Delete(path);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Removes only the first entry whose ObjectId matches, then stops; the list is unchanged
        /// if nothing matches.
        /// </summary>
        public void RemoveObjectOID(Guid oid)
        {
            for (int i = 0; i < userSelectedList.Count; i++)
            {
                Object data = userSelectedList[i];
                if (data is EasyBill.Model.Instances.BaseDataInstance)
                {
                    EasyBill.Model.Instances.BaseDataInstance article =
                        (EasyBill.Model.Instances.BaseDataInstance)data;
                    if (article.ObjectId == oid)
                    {
                        userSelectedList.RemoveAt(i);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Removes all exported articles from the table, and returns them at list.
        /// </summary>
        public List<EasyBill.Model.Instances.ArticleInstance> CleanExportedList()
        {
            // Matches are gathered first and removed in a second loop, because changing a List
            // during foreach throws InvalidOperationException.
            List<EasyBill.Model.Instances.ArticleInstance> toExportList = new List<EasyBill.Model.Instances.ArticleInstance>();
            foreach (Object data in userSelectedList)
            {
                if (data is EasyBill.Model.Instances.ArticleInstance)
                {
                    EasyBill.Model.Instances.ArticleInstance article =
                        (EasyBill.Model.Instances.ArticleInstance)data;
                    if (article.Exported)
                    {
                        toExportList.Add(article);
                    }
                }
            }

            foreach (EasyBill.Model.Instances.ArticleInstance article in toExportList)
            {
                // Remove deletes the first element equal to the article, so each collected entry
                // takes out one list item.
                userSelectedList.Remove(article);
            }

            return toExportList;
        }

        /// <summary>
        /// Returns a new list of the unexported articles; the table's own list is not changed, but
        /// both lists hold the same instances.
        /// </summary>
        public List<EasyBill.Model.Instances.ArticleInstance> GetToExportList()
        {
            List<EasyBill.Model.Instances.ArticleInstance> toExportList = new List<EasyBill.Model.Instances.ArticleInstance>();
            foreach (Object data in userSelectedList)
            {
                if (data is EasyBill.Model.Instances.ArticleInstance)
                {
                    EasyBill.Model.Instances.ArticleInstance article =
                        (EasyBill.Model.Instances.ArticleInstance)data;
                    if (!article.Exported)
                    {
                        toExportList.Add(article);
                    }
                }
            }

            return toExportList;
        }

        public List<EasyBill.Model.Instances.ArticleInstance> GetExportedList()
        {
            List<EasyBill.Model.Instances.ArticleInstance> exported = new List<EasyBill.Model.Instances.ArticleInstance>();
            foreach (Object data in userSelectedList)
            {
                if (data is EasyBill.Model.Instances.ArticleInstance)
                {
                    EasyBill.Model.Instances.ArticleInstance article =
                        (EasyBill.Model.Instances.ArticleInstance)data;
                    if (article.Exported)
                    {
                        exported.Add(article);
                    }
                }
            }

            return exported;
        }

        /// <summary>
        /// Returns the description whenever it is non-null, even if empty, and only otherwise the
        /// numeric code as text.
        /// </summary>
        public override string ToString()
        {
            if (description != null)
            {
                return description;
            }
            else
            {
                return code.ToString();
            }
        }

        /// <summary>
        /// Re-registers each article that has a MenuItemInstance under its parent's MenuA, passing
        /// true as the third argument. Articles without a menu item instance are skipped.
        /// </summary>
        public void ReconstructMenu(Menu.MenuManager menuManager)
        {
            foreach (Object data in userSelectedList)
            {
                if (data is EasyBill.Model.Instances.ArticleInstance)
                {
                    Instances.ArticleInstance article = (EasyBill.Model.Instances.ArticleInstance)data;
                    if (article.MenuItemInstance != null)
                    {
                        menuManager.AddArticleInstance(article.MenuItemInstance.Parent.MenuA, article, true);
                    }
                }
            }
        }
    }
}
