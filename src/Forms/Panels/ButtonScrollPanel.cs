/*
 * Splits the added buttons into pages and arranges the current page as a grid inside the panel.
 * Each setter, AddButton and the page moves rerun LayoutButtons, which shows the current page's
 * slice and hides every other button. ClearButtons empties both lists and resets to the first page
 * without a layout.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace EasyBill.Forms.Panels
{
    /// <summary>
    /// Lays its buttons out in pages of MaxCol x MaxRow, Separator pixels apart, and shows one
    /// page at a time. Every button stays in Controls; those of other pages are hidden.
    /// </summary>
    public class ButtonScrollPanel : Panel
    {
        private int maxCol = 1;
        private int maxRow = 1;
        private int separator;
        private int page;
        private List<Control> buttons = new List<Control>();

        public int MaxCol
        {
            get { return maxCol; }
            // Clamping to 1 keeps PageSize above zero, so the slot modulo and division in
            // LayoutButtons never divide by zero.
            set { maxCol = Math.Max(1, value); LayoutButtons(); }
        }

        public int MaxRow
        {
            get { return maxRow; }
            set { maxRow = Math.Max(1, value); LayoutButtons(); }
        }

        public int Separator
        {
            get { return separator; }
            set { separator = value; LayoutButtons(); }
        }

        private int PageSize
        {
            get { return maxCol * maxRow; }
        }

        public void AddButton(Control button)
        {
            buttons.Add(button);
            Controls.Add(button);
            LayoutButtons();
        }

        public void ClearButtons()
        {
            Controls.Clear();
            buttons.Clear();
            page = 0;
        }

        public bool HasNext()
        {
            // True when buttons lie beyond the current page: with page 0, PageSize 4 and 5
            // buttons, 4 < 5.
            return (page + 1) * PageSize < buttons.Count;
        }

        public bool HasPrev()
        {
            return page > 0;
        }

        public void NextPage()
        {
            if (HasNext())
                page++;
            LayoutButtons();
        }

        public void PrevPage()
        {
            if (HasPrev())
                page--;
            LayoutButtons();
        }

        private void LayoutButtons()
        {
            // Pulls the page back when buttons or page size shrink: with 4 buttons and PageSize 2,
            // page 2 starts at 4 >= 4 and drops to page 1.
            while (page > 0 && page * PageSize >= buttons.Count)
                page--;
            for (int i = 0; i < buttons.Count; i++)
            {
                Control b = buttons[i];
                int slot = i - page * PageSize;
                bool shown = slot >= 0 && slot < PageSize;
                b.Visible = shown;
                if (shown)
                    b.Location = new Point(separator + (slot % maxCol) * (b.Width + separator),
                                           separator + (slot / maxCol) * (b.Height + separator));
            }
        }
    }
}
