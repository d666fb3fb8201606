// Stand-in for Owf.Controls (DigitalDisplayControl, a digital read-out control): draws DigitText in
// DigitColor and the control's Font, centred on its BackColor.
using System.Drawing;
using System.Windows.Forms;

namespace Owf.Controls
{
    public class DigitalDisplayControl : Control
    {
        string digitText = "";
        Color digitColor = Color.Moccasin;

        public DigitalDisplayControl() => SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);

        public string DigitText { get => digitText; set { digitText = value ?? ""; Invalidate(); } }

        public Color DigitColor { get => digitColor; set { digitColor = value; Invalidate(); } }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(BackColor);
            TextRenderer.DrawText(e.Graphics, digitText, Font, ClientRectangle, digitColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
        }
    }
}
