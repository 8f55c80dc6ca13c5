/*
 * Button that paints a restaurant table according to its state string. UpdateTable moves the state
 * forward from the table's to-export, exported and user-selected lists, passes the table to
 * DataManager, then repaints through RefreshGUI. RefreshGUI picks the colours and style for the
 * state, and it can also promote a NOTFREE table that has pending exports. SwitchUnion toggles the
 * shape between rectangle and ellipse. For example, a FREE table with two items to export becomes
 * NOTFREE in UpdateTable, then NOTFREETOEXPORT in RefreshGUI, and is painted dark slate blue with
 * red text.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using EasyBill.Forms.Utils;
using EasyBill.Model;
using EasyBill.Model.Instances;

namespace EasyBill.Forms.Buttons
{
    internal class TableButton : ColorButton
    {
        /// <summary>
        /// One font for every refresh of every table button, so none is allocated per refresh.
        /// </summary>
        private static readonly Font TableFont = new Font("Tahoma", 9, FontStyle.Bold);

        private Table table;


        public TableButton(Table table)
        {
            this.table = table;
            this.RefreshGUI();
        }

        public String GetState()
        {
            return this.table.State;
        }

        /// <summary>
        /// Setting a new table does not repaint; colours follow only after the next UpdateTable.
        /// </summary>
        public Table Table
        {
            get
            {
                return table;
            }
            set
            {
                this.table = value;
            }
        }

        /// <summary>
        /// Il metodo esegue l'inizializzazione dell'aspetto in base allo stato
        /// </summary>
        private void RefreshGUI() 
        {
            // Font and text colour are reset before each state is applied, so a red foreground
            // from an earlier state does not linger. ButtonStyle is changed only in the UNION
            // case.
            this.Font = TableFont;
            this.ForeColor = Color.Black;
            switch (this.table.State) 
            {
                // Tavolo libero
                case Table.FREE:
                    this.BackColor = Color.FromArgb(128, 255, 128);
                    break;

                // Tavolo occupato
                case Table.NOTFREE:
                    
                    this.BackColor = Color.Red;
                    // The state is changed here as well as painted, so a NOTFREE table with
                    // pending exports is shown as NOTFREETOEXPORT.
                    if (this.table.GetToExportList().Count > 0)
                    {
                        this.table.State = Table.NOTFREETOEXPORT;
                        this.BackColor = Color.DarkSlateBlue;
                        this.ForeColor = Color.Red;
                    }
                    break;

                // Tavolo occupato con articoli in uscita
                case Table.NOTFREETOEXPORT:
                    this.BackColor = Color.DarkSlateBlue;
                    this.ForeColor = Color.Red;
                    break;

                // Tavolo in apparecchiatura
                case Table.ORDERTOFREE:
                    this.BackColor = Color.Yellow;
                    break;
                    
                // Tavolo in prenotazione
                case Table.ORDERTOFREEBILL:
                    this.BackColor = Color.Yellow;
                    this.ForeColor = Color.Blue;
                    break;

                // Tavolo riservato
                case Table.RESERVED:
                    this.BackColor = Color.BlueViolet;
                    break;

                case Table.UNION:
                    this.BackColor = Color.FromArgb(128, 255, 128);
                    this.ButtonStyle = ColorButton.ButtonStyles.RectangleDisabled;
                    break;

                default: this.BackColor = Color.FromArgb(128, 255, 128);
                    break;
            }
            // Invalidate queues a repaint so the new colours appear.
            this.Invalidate();
        }

        /// <summary>
        /// Any style other than Rectangle, including RectangleDisabled, switches to Rectangle.
        /// </summary>
        public void SwitchUnion()
        {
            if (this.ButtonStyle == ColorButton.ButtonStyles.Rectangle)
                this.ButtonStyle = ColorButton.ButtonStyles.Ellipse;
            else
                this.ButtonStyle = ColorButton.ButtonStyles.Rectangle;
        }


        /// <summary>
        /// Il metodo esegue l'aggiornamento dello stato del tavolo.
        /// </summary>
        public void UpdateTable(bool serverUpdate) 
        {
            // Each state moves only on the listed conditions, and any other state is left as it
            // is. NOTFREE goes to ORDERTOFREE when nothing is left to export and some exported
            // item is a non-spacer article marked Closing.
            switch(table.State) 
            {
                // Tavolo UNIONE
                case Table.UNION:
                    break;

                case Table.FREE:
                    if (table.GetToExportList().Count > 0)
                    {
                        table.State = Table.NOTFREE;
                    }
                    break;

                case Table.NOTFREE:
                    // Stato in uscita
                    if (table.GetToExportList().Count > 0)
                    {
                        table.State = Table.NOTFREETOEXPORT;
                    }
                    else
                    {
                        // Verifica se non ci sono articoli per chiusura di cassa
                        ArticleInstance ai;
                        foreach (BaseDataInstance bdi in table.GetExportedList())
                        {
                            // Every item in the exported list must be an ArticleInstance, or this
                            // cast throws.
                            ai = (ArticleInstance)bdi;
                            if (!ai.IsSpacer && ai.Article.Closing)
                            {
                                table.State = Table.ORDERTOFREE;
                                break;
                            }
                        }                        
                    }
                    break;
                
                // The table falls back to NOTFREE once its to-export list is empty.
                case Table.NOTFREETOEXPORT:
                    // Stato in uscita
                    if (table.GetToExportList().Count == 0)
                        table.State = Table.NOTFREE;
                    else
                        table.State = Table.NOTFREETOEXPORT;
                    break;

                case Table.ORDERTOFREE:
                
                    // Stato in uscita
                    if (table.GetToExportList().Count > 0)
                        table.State = Table.NOTFREETOEXPORT;

                    break;

                case Table.ORDERTOFREEBILL:

                    // Stato in uscita
                    if (table.GetToExportList().Count > 0)
                        table.State = Table.NOTFREETOEXPORT;

                    break;

                case Table.RESERVED:
                    // Se il tavolo è un tavolo riservato e mi viene sempre richiesto l'aggiornamento 
                    // per aggiungere articoli, passo direttamente in modo imputazione
                    if (table.UserSelectedList.Count > 0)
                        table.State = Table.NOTFREE;

                    break;
                        
            }

            // Viene aggiornato il tavolo
            DataManager.GetInstance().UpdateTable(table);

            // Repainting after the DataManager update means the colours match the saved state,
            // apart from the promotion that RefreshGUI itself may make.
            RefreshGUI();
        }
    }
}
