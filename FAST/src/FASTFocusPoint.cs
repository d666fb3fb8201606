using System.Drawing;
using System.Windows.Forms;

namespace FAST
{
    /// <summary>
    /// Shows the camera frame as a rectangle; a click picks the focus point in frame pixels.
    /// Closing without a click leaves FocusPoint at (-1, -1), which the caller reads as a cancel.
    /// </summary>
    public class FASTFocusPoint : Form
    {
        public Point FocusPoint = new(-1, -1);

        public FASTFocusPoint(int FrameWidth, int FrameHeight)
        {
            // The frame is drawn at most 600 px on its longer side, keeping its aspect ratio.
            var scale = 600.0 / System.Math.Max(FrameWidth, FrameHeight);
            var frame = new Panel { BackColor = Color.Black, Cursor = Cursors.Cross, Location = new Point(10, 10), Size = new Size((int)(FrameWidth * scale), (int)(FrameHeight * scale)) };
            frame.MouseClick += (s, e) =>
            {
                FocusPoint = new Point((int)(e.X / scale), (int)(e.Y / scale));
                DialogResult = DialogResult.OK;
            };
            Text = "FAST - Click the focus point on the frame";
            ClientSize = new Size(frame.Width + 20, frame.Height + 20);
            StartPosition = FormStartPosition.CenterParent;
            Controls.Add(frame);
        }
    }
}
