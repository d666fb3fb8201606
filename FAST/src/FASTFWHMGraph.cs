using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace FAST
{
    /// <summary>
    /// Plots the FWHM of the session images in the order they were taken, scaled between the
    /// smallest and largest value (the caller ensures at least two points).
    /// </summary>
    public class FASTFWHMGraph : Form
    {
        public FASTFWHMGraph()
        {
            Text = "FAST - FWHM graph";
            Size = new Size(640, 400);
            BackColor = Color.Black;
            DoubleBuffered = true;
            ResizeRedraw = true;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var v = FASTGlobals.FASTSession.FWHMMeasures.Select(f => f.FWHM).ToList();
            if (v.Count < 2) return;
            double min = v.Min(), range = v.Max() - min == 0 ? 1 : v.Max() - min;
            int m = 30, w = ClientSize.Width - 2 * m, h = ClientSize.Height - 2 * m;
            var pts = v.Select((y, i) => new PointF(m + (float)i * w / (v.Count - 1), m + (float)((v.Max() - y) / range * h))).ToArray();
            e.Graphics.DrawRectangle(Pens.Gray, m, m, w, h);
            e.Graphics.DrawLines(Pens.Yellow, pts);
            foreach (var p in pts) e.Graphics.FillEllipse(Brushes.Yellow, p.X - 3, p.Y - 3, 6, 6);
            e.Graphics.DrawString($"{v.Max().FASTToString("F2")}px", Font, Brushes.White, 0, 0);
            e.Graphics.DrawString($"{min.FASTToString("F2")}px  ({v.Count} images, last {v.Last().FASTToString("F2")}px)", Font, Brushes.White, 0, ClientSize.Height - m + 8);
        }
    }
}
