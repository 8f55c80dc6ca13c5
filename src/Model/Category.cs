/*
 * Serializable category that owns a list of articles and exposes it sorted by code or by
 * description. AddArticle stamps each article with this category's code before storing it. Both
 * sorted properties sort the same list in place and return it. A list obtained earlier therefore
 * changes its order when the other property is read.
 */
using System;
using System.Collections.Generic;

namespace EasyBill.Model {
    [Serializable]
    public class Category : BaseData {
        public const String COMBO_TYPE = "E";
        public const String BUTTON_TYPE = "L";
        private int index;
        public int Index
        {
            get { return index; }
            set { index = value; }
        }
        private List<Article> articles = new List<Article>();

        /// <summary>
        /// COMBO_TYPE or BUTTON_TYPE: how the order screen shows the articles.
        /// </summary>
        public string Type
        {
            get { return type; }
            set { type = value; }
        }

        public Category() { }

        public Category(int code) : base(code) {
        }

        /// <summary>
        /// Sorts on every read. The order follows Description, using String.CompareTo, which
        /// follows the current culture.
        /// </summary>
        public List<Article> DescSortArticles {
            get {
                articles.Sort(new DescComparer());
                return articles;
            }
        }

        public List<Article> CodeSortArticles
        {
            get
            {
                articles.Sort(new CodeComparer());
                return articles;
            }
        }

        /// <summary>
        /// There is no duplicate check: adding the same article twice lists it twice. The article's
        /// Category is overwritten with this category's code.
        /// </summary>
        public void AddArticle(Article value) {
            value.Category = this.Code;
            articles.Add(value);
        }

        private class CodeComparer : IComparer<Article>
        {
            #region IComparer<Article> Member

            /// <summary>
            /// Null articles sort before all others, and non-null ones compare by Code: codes 7 and
            /// 3 come out as 3, 7.
            /// </summary>
            public int Compare(Article first, Article second)
            {
                if (first == null && second == null)
                {
                    return 0;
                }
                else if (first == null && second != null)
                {
                    return -1;
                }
                else if (first != null && second == null)
                {
                    return 1;
                }
                return first.Code.CompareTo(second.Code);
            }

            #endregion
        }

        private class DescComparer : IComparer<Article> {
            #region IComparer<Article> Member

            public int Compare(Article first, Article second) {
                if (first == null && second == null) {
                    return 0;
                }
                else if (first == null && second != null) {
                    return -1;
                }
                else if (first != null && second == null) {
                    return 1;
                }
                return first.Description.CompareTo(second.Description);
            }

            #endregion
        }
    }
}
