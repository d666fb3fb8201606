using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace FAST
{
    /// <summary>
    /// Fetches the DSS2 survey image of a field (around an object name, or the current target when
    /// the name is empty) and shows the camera frame under the mouse. Dragging from the image onto
    /// the main window hands over the sky position of the frame centre as a FOV.
    /// </summary>
    public class FASTMosaicBuilder : Form
    {
        /// <summary>Drag-and-drop payload: the centre of one frame of the mosaic.</summary>
        public class FOV
        {
            public FASTTools.Tools.RightAscensionHHMMSS RA;
            public FASTTools.Tools.DeclinationDDMMSS DEC;
        }

        const int IMAGESIZE = 600;
        private readonly TextBox txtObject = new() { Location = new Point(10, 10), Width = 200 };
        private readonly NumericUpDown nudField = new() { Location = new Point(220, 10), Width = 70, DecimalPlaces = 2, Increment = 0.25m, Minimum = 0.1m, Maximum = 30, Value = 2 };
        private readonly Button btnGet = new() { Location = new Point(300, 8), Text = "Get image" };
        private readonly PictureBox pcbSurvey = new() { Location = new Point(10, 40), Size = new Size(IMAGESIZE, IMAGESIZE), BackColor = Color.Black };
        private FASTTools.Tools.MosaicBuilder _mb;
        private Point _mouse;
        private double _field;

        public FASTMosaicBuilder()
        {
            Text = "FAST - Mosaic builder (object name, field in degrees; drag a frame onto FAST)";
            ClientSize = new Size(IMAGESIZE + 20, IMAGESIZE + 50);
            Controls.AddRange(new Control[] { txtObject, nudField, btnGet, pcbSurvey });
            btnGet.Click += BtnGet_Click;
            pcbSurvey.MouseMove += (s, e) => { _mouse = e.Location; pcbSurvey.Invalidate(); };
            pcbSurvey.Paint += PcbSurvey_Paint;
            pcbSurvey.MouseDown += PcbSurvey_MouseDown;
        }

        private void BtnGet_Click(object sender, EventArgs e)
        {
            var field = (double)nudField.Value;
            var mb = txtObject.Text == "" ? new FASTTools.Tools.MosaicBuilder(FASTGlobals.FASTOptics.RATarget, FASTGlobals.FASTOptics.DECTarget, field, IMAGESIZE)
                                          : new FASTTools.Tools.MosaicBuilder(txtObject.Text, field, IMAGESIZE);
            var file = FASTGlobals.FASTMyDocumentsPath + "/FAST/tmpmosaic.fit";
            btnGet.Enabled = false;
            new Thread(() =>
            {
                // The window may be closed meanwhile: then the image is dropped.
                try
                {
                    // GetImage does not truncate the file, so an older one is removed first.
                    if (File.Exists(file)) File.Delete(file);
                    mb.GetImage(file);
                    while (!mb.DataRead) Thread.Sleep(200);
                    Invoke(new MethodInvoker(() =>
                    {
                        btnGet.Enabled = true;
                        if (mb.Error || mb.SurveyImage == null) { MessageBox.Show("Can't get the survey image", "FAST"); return; }
                        _mb = mb;
                        _field = field;
                        pcbSurvey.Image = mb.SurveyImage;
                    }));
                }
                catch { }
            }) { IsBackground = true }.Start();
        }

        private void PcbSurvey_Paint(object sender, PaintEventArgs e)
        {
            if (_mb == null) return;
            // Camera frame in survey pixels: sensor side × arcsec per pixel, over degrees per survey pixel.
            var k = FASTGlobals.FASTOptics.Resolution / 3600.0 / (_field / IMAGESIZE);
            var w = (float)(FASTGlobals.FASTOptics.Width * k);
            var h = (float)(FASTGlobals.FASTOptics.Height * k);
            e.Graphics.DrawRectangle(Pens.Red, _mouse.X - w / 2, _mouse.Y - h / 2, w, h);
        }

        private void PcbSurvey_MouseDown(object sender, MouseEventArgs e)
        {
            if (_mb == null) return;
            var wcs = new FASTTools.Tools.WCS();
            wcs.ComputeParameteres(_mb.CD11, _mb.CD12, _mb.CD21, _mb.CD22, _mb.XRPIX, _mb.YRPIX, _mb.XRVAL, _mb.YRVAL);
            var p = wcs.FromXYToRADEC(new FASTTools.Tools.RectangularCoordinates { X = e.X, Y = e.Y });
            if (p == null) return;
            DoDragDrop(new FOV { RA = p.RA.FASTConvertRAToHHMMSS(), DEC = p.DEC.FASTConvertDECToDDMMSS() }, DragDropEffects.Copy);
        }
    }
}
