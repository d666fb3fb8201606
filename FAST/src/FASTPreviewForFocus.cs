using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace FAST
{
    /// <summary>
    /// Manual focus assistant: exposes frames one after the other with the autofocus exposure and
    /// main filter, and shows each stretched frame with its mean HFD and FWHM until closed. The
    /// focuser is moved from the main window meanwhile.
    /// </summary>
    public class FASTPreviewForFocus : Form
    {
        private readonly PictureBox pcbFrame = new() { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.Zoom, BackColor = Color.Black };
        private readonly Label lblMetrics = new() { Dock = DockStyle.Bottom, Height = 30, Font = new Font("Segoe UI", 12f), TextAlign = ContentAlignment.MiddleCenter, Text = "Exposing..." };
        private volatile bool _closing;

        public FASTPreviewForFocus()
        {
            Text = "FAST - Manual focus assistant";
            Size = new Size(640, 560);
            Controls.Add(pcbFrame);
            Controls.Add(lblMetrics);
            FormClosing += (s, e) => _closing = true;
            new Thread(loop) { IsBackground = true }.Start();
        }

        private void loop()
        {
            while (!_closing)
            {
                string metrics;
                Bitmap bmp = null;
                try
                {
                    var frame = FASTGlobals.Automation.FASTPSCameraExpose(FASTGlobals.FASTAutofocus.InitialExposureDuration, 1, FASTGlobals.FASTAutofocus.Mainfilter, 1);
                    if (frame == null) throw new Exception("no frame from the camera");
                    var image = new FASTTools.Tools.PlateSolve.ImageHandler(frame, FASTGlobals.Network);
                    bmp = image.ApplyStretch();
                    // Same star detection as the FWHM of a file: a 5 px border is left out.
                    image.ClusteredPeakDetector(5, 5, image.Width - 10, image.Height - 10, FASTGlobals.FASTPlateSolve.StarArea, 1.5, 150, false, FASTGlobals.FASTPlateSolve.AIOn, "", false, 16, false, true);
                    metrics = image.RestrictedPeaks.Count < 1 ? "No star found" :
                        $"Stars: {image.RestrictedPeaks.Count} | HFD: {Math.Round(image.MeanHFD(true), 2).FASTToString()}px | FWHM: {Math.Round(image.MeanFWHM(true), 2).FASTToString()}px";
                }
                catch (Exception ex)
                {
                    FASTTools.Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                    metrics = $"Error: {ex.Message}";
                    Thread.Sleep(1000);
                }
                // The window may close while a frame is being taken: then the update is dropped.
                try
                {
                    Invoke(new MethodInvoker(() =>
                    {
                        if (bmp != null) pcbFrame.Image = bmp;
                        lblMetrics.Text = metrics;
                    }));
                }
                catch { return; }
            }
        }
    }
}
