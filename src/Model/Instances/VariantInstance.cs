/*
 * A variant chosen for an article, with an optional modifier among con, senza, molto and poco.
 * GetServerCode turns the variant code into the code sent to the server by adding an offset from
 * the current waiter configuration, chosen by the modifier. ToString builds the text shown in
 * lists and marks exported instances with a leading "E". IsSimilar compares two instances by
 * modifier and variant.
 */
using System;

namespace EasyBill.Model.Instances {
    [Serializable]
    public class VariantInstance : BaseDataInstance {
        public const string SERVER_PREFIX = "V";
        /// <summary>
        /// Modifiers are compared with string ==, which in C# compares content rather than
        /// references.
        /// </summary>
        public static string CON = "con";
        public static string SENZA = "senza";
        public static string MOLTO = "molto";
        public static string POCO = "poco";
        private Variant variant;
        private string modifier;
        public string Modifier
        {
            get { return modifier; }
            set { modifier = value; }
        }

        public Variant Variant
        {
            get { return variant; }
            set { variant = value; }
        }

        /// <summary>
        /// No modifier, or an unknown one, adds nothing. The sum is left-padded to three digits:
        /// code 5 with no modifier gives "005", and code 5 with senza and a Cameriere_v_meno of 100
        /// gives "105". Sums over 999 keep all their digits.
        /// </summary>
        public string GetServerCode()
        {
            int cod = variant.Code;
            DataManager.WaiterConfiguration waiterConf = DataManager.GetInstance().GetCurrentWaiterConf();
            if (modifier == SENZA)
            {
                cod += waiterConf.Cameriere_v_meno;
            }
            else
            {
                if (modifier == MOLTO)
                {
                    cod += waiterConf.Cameriere_v_molto;
                }
                else
                {
                    if (modifier == CON)
                    {
                        cod += waiterConf.Cameriere_v_piu;
                    }
                    else
                    {
                        if (modifier == POCO)
                        {
                            cod += waiterConf.Cameriere_v_poco;
                        }
                    }
                }
            }
            return cod.ToString().PadLeft(3, '0');
        }
        /// <summary>
        /// Leaves Variant null. GetServerCode and ToString read it without a check, so it must be
        /// set first.
        /// </summary>
        public VariantInstance() {
            
        }

        public VariantInstance(Variant var) {
            this.variant = var;
        }
        /// <summary>
        /// If the variant prints as "sale" and the modifier is "senza", the result is "    senza
        /// sale", or "E    senza sale" once exported.
        /// </summary>
        public override string ToString() {
            String val = variant.ToString();
            if (modifier != null) {
                val = modifier + " " + val;
            }
            if (this.Exported) {
                return "E    " + val;
            }
            else {
                return "    " +val;
            }
        }

        /// <summary>
        /// Similar when the modifiers are equal and both variants are similar, or when both
        /// variants are null. A null on one side only is never similar. viToCheck itself must not
        /// be null.
        /// </summary>
        public bool IsSimilar(VariantInstance viToCheck)
        {
            bool similar = false;
            if (this.Variant != null && viToCheck.Variant != null)
            {
                similar = this.Modifier == viToCheck.Modifier && this.Variant.IsSimilar(viToCheck.Variant);
            }
            else if (this.Variant == null && viToCheck.Variant == null)
            {
                similar = this.Modifier == viToCheck.Modifier;
            }

            return similar;
        }


    }
}
