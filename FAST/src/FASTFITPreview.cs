/*
 * Opens a window that asks for a FIT file and shows it stretched to fit a black, zoomed picture
 * box. The file dialog starts on the session's temporary frame. The file is read, wrapped in an
 * ImageHandler together with the shared neural network, and the stretched bitmap is displayed; any
 * failure is traced, reported and closes the window.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FAST
{
    /// <summary>
    /// FIT preview: asks for a FIT file (the last temporary frame by default) and shows it
    /// auto-stretched.
    /// </summary>
    public class FASTFITPreview : Form
    {
        private readonly PictureBox pcbFrame = new() { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.Zoom, BackColor = Color.Black };

        public FASTFITPreview()
        {
            Text = "FAST - FIT preview";
            Size = new Size(640, 520);
            Controls.Add(pcbFrame);
            // The work runs in Load, so the file dialog only appears once the form is being shown,
            // and Close there ends it without a blank window.
            Load += (s, e) =>
            {
                OpenFileDialog ofd = new OpenFileDialog { Filter = "FIT Files|*.fit;*.fits;*.fts", FileName = FASTGlobals.FASTSession.SessionTmpImageFile };
                if (ofd.ShowDialog() != DialogResult.OK) { Close(); return; }
                try
                {
                    // The file is read first, then the pixel data and FASTGlobals.Network build
                    // the handler whose ApplyStretch result becomes the image.
                    pcbFrame.Image = new FASTTools.Tools.PlateSolve.ImageHandler(FASTTools.Tools.PlateSolve.ImageHandler.ReadFIT(ofd.FileName), FASTGlobals.Network).ApplyStretch();
                    Text += " - " + System.IO.Path.GetFileName(ofd.FileName);
                }
                catch (Exception ex)
                {
                    // The trace is written before the message box, so it is kept even if the user
                    // never closes the box.
                    FASTTools.Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                    MessageBox.Show(ex.Message, "FAST", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    Close();
                }
            };
        }
    }
}
