// Stand-in for the IP address entry control library (IPAddressControlLib.IPAddressControl):
// one text box showing and editing the dotted address, with the members the designer sets.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace IPAddressControlLib
{
    public class IPAddressControl : UserControl
    {
        private readonly TextBox textBox = new TextBox();
        private bool autoHeight = true;

        public IPAddressControl()
        {
            textBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            textBox.Dock = DockStyle.Fill;
            textBox.TextChanged += (s, e) => OnTextChanged(e);
            Controls.Add(textBox);
        }

        /// <summary>Tab moves between the address fields; kept for the designer (one field here).</summary>
        [DefaultValue(false)]
        public bool AllowInternalTab { get; set; }

        /// <summary>Height follows the font.</summary>
        [DefaultValue(true)]
        public bool AutoHeight
        {
            get { return autoHeight; }
            set
            {
                autoHeight = value;
                if (autoHeight)
                    AdjustHeight();
            }
        }

        [DefaultValue(false)]
        public bool ReadOnly
        {
            get { return textBox.ReadOnly; }
            set { textBox.ReadOnly = value; }
        }

        /// <summary>The dotted address, e.g. "127.0.0.1".</summary>
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text
        {
            get { return textBox.Text; }
            set { textBox.Text = value; }
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            textBox.Font = Font;
            if (autoHeight)
                AdjustHeight();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (autoHeight)
                AdjustHeight();
        }

        private void AdjustHeight()
        {
            int h = textBox.PreferredHeight + (Height - ClientSize.Height);
            if (Height != h)
                Height = h;
        }
    }
}
