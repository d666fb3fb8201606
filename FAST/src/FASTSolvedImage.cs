/*
 * Opens a window that shows the image of the global plate solve, zoomed to fit on a black
 * background.
 */
using System.Drawing;
using System.Windows.Forms;

namespace FAST
{
    /// <summary>
    /// Shows the image of the last plate solve with the solved plate center and rotation.
    /// </summary>
    public class FASTSolvedImage : Form
    {
        public FASTSolvedImage()
        {
            var ps = FASTGlobals.FASTPlateSolve.PlateSolve;
            Text = "FAST - Solved image";
            Size = new Size(640, 560);
            Controls.Add(new PictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.Zoom, BackColor = Color.Black, Image = ps.SolvingImage });
            // The null-conditional test adds the caption only when Astrometry and its PlateCenter
            // are both set, so an image without a solved center still shows, with no text.
            if (ps.Astrometry?.PlateCenter != null)
                Controls.Add(new Label { Dock = DockStyle.Bottom, Height = 24, TextAlign = ContentAlignment.MiddleCenter,
                    Text = $"Center RA: {ps.Astrometry.PlateCenter.RA.FASTToString("F4")}  DEC: {ps.Astrometry.PlateCenter.DEC.FASTToString("F4")}  Rotation: {ps.Astrometry.RotationAngle.FASTToString("F2")}" });
        }
    }
}
