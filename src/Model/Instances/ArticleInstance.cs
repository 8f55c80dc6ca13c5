/*
 * Represents one ordered line for an Article: its quantity, the variants and messages selected for
 * it, and an optional link to a menu item. Count and Quantity are kept in step by their setters,
 * and setting Exported cascades to the selections. ToString builds the text shown for the line,
 * GetServerCode the short code for the server, and IsSimilarTo decides whether two lines match by
 * article, menu link, messages and variants, using the two SimilarIsPresent overloads.
 */
using System;
using System.Collections.Generic;

namespace EasyBill.Model.Instances
{
    [Serializable]
    public class ArticleInstance : BaseDataInstance
    {
        public const string SERVER_PREFIX = "A";
        /// <summary>
        /// Caps selected variants at 5; messages share the cap except storno or menu messages.
        /// </summary>
        public const int MAX_ITEM = 5;
        private int count = 1;
        private double quantity = 1d;
        private Article article;
        private System.Collections.Generic.List<VariantInstance> selVariants = new System.Collections.Generic.List<VariantInstance>();
        private System.Collections.Generic.List<MessageInstance> selMessages = new System.Collections.Generic.List<MessageInstance>();
        private Menu.MenuItemInstance menuItemInstance;
        private bool isSpacer;

        public bool IsSpacer
        {
            get { return isSpacer; }
            set { isSpacer = value; }
        }

        public System.Collections.Generic.List<VariantInstance> SelVariants
        {
            get { return selVariants; }
            set { this.selVariants = value; }
        }

        public System.Collections.Generic.List<MessageInstance> SelMessages
        {
            get { return selMessages; }
            set { this.selMessages = value; }
        }

        public Menu.MenuItemInstance MenuItemInstance
        {
            get { return menuItemInstance; }
            set { 
                this.menuItemInstance = value;
            }
        }

        public Article Article
        {
            get { return article; }
            set { this.article = value; }
        }

        public int Count
        {
            get { return count; }
            // Sets both fields, so a Count of 3 also makes Quantity 3.0.
            set {
                this.count = value;
                this.quantity = value;
            }
        }

        public double Quantity
        {
            get { return quantity; }
            set {
                // A fraction below one still counts as one item, while larger values are
                // truncated: 0.5 gives Count 1, 2.5 gives Count 2, and Quantity keeps the exact
                // value.
                if (value > 0d && value < 1d)
                    this.count = 1;
                else
                    this.count = (int)value;
                this.quantity = value;
            }
        }

        public ArticleInstance() {}

        public ArticleInstance( Article article )
        {
            this.article = article;
        }

        /// <summary>
        /// The article comes from the menu item's Item, and the link is kept for ToString and
        /// IsSimilarTo.
        /// </summary>
        public ArticleInstance( Menu.MenuItemInstance item )
        {
            this.article = item.Item.Article;
            this.menuItemInstance = item;
        }

        public bool AddVariant(VariantInstance variant)
        {
            if (SelVariants.Count < MAX_ITEM) {
                selVariants.Add(variant);
                return true;
            }
            return false;
        }

        public void RemoveVariant(VariantInstance variant)
        {
            selVariants.Remove(variant);
        }

        public bool AddMessage(MessageInstance message)
        {
            // Storno and menu messages are added even past the cap, so a full line can still take
            // them.
            if (selMessages.Count < MAX_ITEM || message.Storno || message.Menu)
            {
                selMessages.Add(message);
                return true;
            }
            return false;
        }

        public void RemoveMessage(MessageInstance message)
        {
            selMessages.Remove(message);

            // Removing a storno message also clears the line's Storno flag.
            if (message.Storno)
                this.Storno = false;
        }

        public void CleanAll()
        {
            selMessages.Clear();
            selVariants.Clear();
        }

        #region overrides

        public override bool Exported
        {
            get
            {
                return base.Exported;
            }
            // The line takes the given value, but every variant and message is set to true
            // whatever that value is.
            set
            {
                base.Exported = value;
                
                foreach( BaseDataInstance bdi in selVariants ) {
                    bdi.Exported = true;
                }

                foreach (BaseDataInstance bdi in selMessages) {
                    bdi.Exported = true;
                }
            }
        }

        public override string ToString()
        {
            string s = "";
            if (isSpacer)
            {
                s = SEPARATOR;
            }
            else
            {
                // Decimal points become commas, so 1.5 shows as "1,5  " followed by the article
                // text.
                s = quantity.ToString().Replace('.', ',') + "  " +article.ToString();
            }

            if ( Exported ) {
                // An exported storno line is rewritten with a leading minus, replacing the spacer
                // text if any, and every exported line gets an "E " prefix.
                if (Storno)
                    s = '-' + quantity.ToString().Replace('.', ',') + "  " + article.ToString();
                s = 'E'+" "+s;
            }

            if (menuItemInstance != null)
                s = s + " (Menù " + menuItemInstance.Parent.MenuA.Id + ")";

            return s;
        }

        public string GetServerCode()
        {
            string code = this.article.Code.ToString();
            string count = "";
            if (this.count > 1)
                count = '+' + this.count.ToString();
            // Code 7 with Count 3 gives "007+3"; Count 1 gives "007"; codes of three or more
            // digits are not padded.
            return code.PadLeft(3, '0') + count;
        }
        #endregion overrides

        public bool SimilarIsPresent(List<MessageInstance> lstMessageInstance)
        {
            // Lists whose sizes differ by more than one never match, and two empty lists do.
            // Otherwise each non-storno message in the longer list needs a similar one in the
            // shorter, so an extra storno message is tolerated: [a, storno x] against [a] matches.
            if (Math.Abs(selMessages.Count - lstMessageInstance.Count) > 1)
                return false;

            if (selMessages.Count == lstMessageInstance.Count && selMessages.Count == 0)
                return true;

            bool identici = true;
            List<MessageInstance> lstMax, lstMin;
            if (selMessages.Count > lstMessageInstance.Count)
            {
                lstMax = selMessages;
                lstMin = lstMessageInstance;
            }
            else
            {
                lstMax = lstMessageInstance;
                lstMin = selMessages;
            }

            for (int i = 0; i < lstMax.Count; i++)
            {
                if (!lstMax[i].Storno)
                {
                    bool esiste = false;
                    for (int j = 0; j < lstMin.Count && !esiste; j++)
                    {
                        esiste = lstMax[i].IsSimilar(lstMin[j]);
                    }
                    identici = identici && esiste;
                }
            }
            return identici;
        }

        public bool SimilarIsPresent(List<VariantInstance> lstVariantInstance)
        {
            // Counts must be equal and each of this line's variants needs a similar one in the
            // other list. Matching is not one to one, so [v, v] against [v, w] passes when v is
            // similar to v.
            bool identici = selVariants.Count == lstVariantInstance.Count;
            if (identici)
            {
                for (int i = 0; i < selVariants.Count; i++)
                {
                    bool esiste = false;
                    for (int j = 0; j < lstVariantInstance.Count && !esiste; j++)
                    {
                        esiste = selVariants[i].IsSimilar(lstVariantInstance[j]);
                    }
                    identici = identici && esiste;
                }
            }


            return identici;
        }

        public bool IsSimilarTo(ArticleInstance aiArticleInstance)
        {
            bool simile = false;
            // A null or spacer line is never similar.
            if (aiArticleInstance != null && !aiArticleInstance.IsSpacer)
            {
                simile = this.article.IsSimilarTo(aiArticleInstance.Article);
                // When only one side is exported, the menu side's menu article is compared with
                // the exported side's article; any other pair with a menu link on one side only
                // is not similar. Two lines without a menu link pass this step.
                if (!(this.MenuItemInstance == null) | !(aiArticleInstance.MenuItemInstance == null))
                {
                    if (this.MenuItemInstance != null && aiArticleInstance.Exported)
                        simile = simile && this.MenuItemInstance.Item.Article == aiArticleInstance.Article;
                    else if (aiArticleInstance.MenuItemInstance != null && Exported)
                        simile = simile && aiArticleInstance.MenuItemInstance.Item.Article == this.Article;
                    else if (this.MenuItemInstance != null && aiArticleInstance.MenuItemInstance != null)
                        simile = simile && this.MenuItemInstance.Item.Article == aiArticleInstance.MenuItemInstance.Item.Article;
                    else
                        simile = false;
                }
                else
                    simile = simile && this.menuItemInstance == null && aiArticleInstance.MenuItemInstance == null;

                // Messages and variants are compared after the article and menu checks; a side
                // with a null list matches only when the other side's list is also null.
                if (this.selMessages != null && aiArticleInstance.SelMessages != null)
                    simile = simile && SimilarIsPresent(aiArticleInstance.SelMessages);

                else
                    simile = simile && this.selMessages == null && aiArticleInstance.SelMessages == null;
                if (this.selVariants != null && aiArticleInstance.SelVariants != null)
                    simile = simile && SimilarIsPresent(aiArticleInstance.SelVariants);

                else
                    simile = simile && this.selVariants == null && aiArticleInstance.SelVariants == null;
            }
            return simile;
        }
    }
}
