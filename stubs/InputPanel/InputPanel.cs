// Stand-in for Microsoft.WindowsCE.Forms.InputPanel, the soft keyboard of a Windows CE
// handheld. There is no soft keyboard here: it only keeps the state the forms read and
// reports the strip of screen that the keyboard would cover.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.WindowsCE.Forms
{
    public class InputPanel : Component
    {
        /// <summary>Height of the CE keyboard strip, in pixels.</summary>
        private const int KeyboardHeight = 80;

        private bool enabled;

        public event EventHandler EnabledChanged;

        public bool Enabled
        {
            get { return enabled; }
            set
            {
                if (enabled == value)
                    return;
                enabled = value;
                if (EnabledChanged != null)
                    EnabledChanged(this, EventArgs.Empty);
            }
        }

        public Rectangle Bounds
        {
            get
            {
                Rectangle screen = Screen.PrimaryScreen.Bounds;
                return new Rectangle(screen.Left, screen.Bottom - KeyboardHeight, screen.Width, KeyboardHeight);
            }
        }

        public Rectangle VisibleDesktop
        {
            get
            {
                Rectangle area = Screen.PrimaryScreen.WorkingArea;
                if (enabled)
                    area.Height = Math.Max(0, Math.Min(area.Bottom, Bounds.Top) - area.Top);
                return area;
            }
        }
    }
}
