using System;
using System.Drawing;
using System.Windows.Forms;

namespace EasyBill.Forms.Buttons
{
    /// <summary>
    /// A button that shows Image when enabled and ImageDisabled when not.
    /// </summary>
    public class ImageButton : Control
    {
        private Image image;
        private Image imageDisabled;

        public ImageButton()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
        }

        public Image Image
        {
            get { return image; }
            set { image = value; Invalidate(); }
        }

        public Image ImageDisabled
        {
            get { return imageDisabled; }
            set { imageDisabled = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Image shown = Enabled ? image : imageDisabled;
            if (shown != null)
                e.Graphics.DrawImage(shown, ClientRectangle);
            else
                e.Graphics.Clear(BackColor);
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            Invalidate();
        }
    }
}
