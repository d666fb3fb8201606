// Stand-in for the ProgressBars library (ProgressBars.Basic.BasicProgressBar): a bar that fills Value
// percent (0-100) of its length in ForeColor, along its Orientation, and writes the percentage in TextColor.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ProgressBars
{
    public abstract class ProgressBarBase : Control
    {
        int value;

        protected ProgressBarBase() => SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);

        public int Value { get => value; set { this.value = value; Invalidate(); } }

        public Color TextColor { get; set; } = Color.White;

        public Orientation Orientation { get; set; } = Orientation.Horizontal;

        protected override void OnPaint(PaintEventArgs e)
        {
            int v = Math.Max(0, Math.Min(100, value));
            e.Graphics.Clear(BackColor);
            using (var brush = new SolidBrush(ForeColor))
                if (Orientation == Orientation.Horizontal) e.Graphics.FillRectangle(brush, 0, 0, Width * v / 100, Height);
                else e.Graphics.FillRectangle(brush, 0, Height - Height * v / 100, Width, Height * v / 100);
            TextRenderer.DrawText(e.Graphics, v + "%", Font, ClientRectangle, TextColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
        }
    }
}

namespace ProgressBars.Basic
{
    // FAST imports this type (using static) but uses none of its members.
    public static class ProgressBar { }

    public class BasicProgressBar : ProgressBarBase { }
}
