// Stand-in for the phone's soft input panel (Microsoft.WindowsCE.Forms.InputPanel): a desktop has
// no soft keyboard, so the panel only keeps its Enabled state and takes no room.
using System;
using System.ComponentModel;
using System.Drawing;

namespace Microsoft.WindowsCE.Forms
{
    public class InputPanel : Component
    {
        private bool _Enabled = false;

        public InputPanel(IContainer container)
        {
            container.Add(this);
        }

        public event EventHandler EnabledChanged;

        public bool Enabled
        {
            get { return _Enabled; }
            set
            {
                if (_Enabled == value) return;
                _Enabled = value;
                if (EnabledChanged != null) EnabledChanged(this, EventArgs.Empty);
            }
        }

        public Rectangle Bounds
        {
            get { return Rectangle.Empty; }
        }
    }
}
