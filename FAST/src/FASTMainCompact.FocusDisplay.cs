/*
 * Draws focus data on the main form and launches focus jobs. Paint handlers turn data held in
 * fields and in FASTGlobals.FASTAutofocus into pixels, and they draw only while
 * _candrawstarprofile or _candrawvcurve is set. The V-curve button resets the shared point list,
 * then runs vCurve and checkForAutofocusRunning on background threads. The HFD button does the
 * same for detectStarNew on a FITS file the user picks. Every handler with a try block sends
 * exceptions to the trace file instead of rethrowing, so a failed paint or start leaves the form
 * running.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using static FASTTools.Astrometry.Astrometry;
using ASCOM.DriverAccess;
using ASCOM.DeviceInterface;
using ASCOM.Utilities;
using FASTTools;
using static FASTTools.Tools.PlateSolve;
using static FASTTools.Tools.OpticsUtils;
using static FASTTools.Resources;
using FASTCustomControls;
using FASTTools.Telegram;
using static FASTGlobals;
using static FASTGlobals.FASTScripting;

namespace FAST
{
    public partial class FASTMainCompact : Form
    {

        #region Misc controls (minimize, lb draw items, etc.)
        private void tsbStopListeningExternalSlews_Click(object sender, EventArgs e)
        {

        }
        private void PcbStarProfile_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                if (_candrawstarprofile)
                {
                    // The largest radius and value set the scale. If _starprofile is empty, First
                    // throws, and the catch below logs it with nothing drawn.
                    int maxradius = _starprofile.OrderByDescending(sp => sp.Radius).First().Radius;
                    double maxvalue = _starprofile.OrderByDescending(sp => sp.Value).First().Value;

                    // The largest radius fills the full width: a width of 200 and a max radius of
                    // 10 give 20 px per radius unit.
                    double factorx = (pcbStarProfile.Width) / (double)maxradius;
                    double factory = (pcbStarProfile.Height) / maxvalue;

                    Point[] continuousdata = new Point[_starprofile.Count];

                    for (int i = 0; i < _starprofile.Count; i++)
                    {
                        continuousdata[i] = new Point();
                        continuousdata[i].X = (int)(_starprofile[i].Radius * factorx);
                        // Screen Y grows downward, so the value is subtracted from Height: the
                        // peak value lands at Y=0 and a zero value lands on the bottom edge.
                        continuousdata[i].Y = (int)(pcbStarProfile.Height - _starprofile[i].Value * factory);

                    }

                    e.Graphics.DrawCurve(new Pen(Color.White, 1), continuousdata);

                }
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTTrace.WriteTraceFile);
            }
        }
        private void PcbStarProfileCumulated_Paint(object sender, PaintEventArgs e)
        {                
            
        }
        private void PcbVCurve_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                Pen p = new Pen(Color.Gray, 1);

                var hfdlegend = e.Graphics.MeasureString(@"HFD", new Font(@"Century Gothics", 8)); 
                // A 270 degree turn makes the text read upward. The appended translation then
                // moves the origin to 3 px from the left and 3 px above the bottom, which puts the
                // HFD label along the left edge.
                e.Graphics.RotateTransform(90 * 3);
                e.Graphics.TranslateTransform(3, ((PictureBox)sender).Height - 3, System.Drawing.Drawing2D.MatrixOrder.Append);
                e.Graphics.DrawString(@"HFD", new Font(@"Century Gothics", 8), new SolidBrush(Color.Moccasin),0,0);
                e.Graphics.ResetTransform();

                hfdlegend = e.Graphics.MeasureString(@"STEPS", new Font(@"Century Gothics", 8)); ;
                // The measured text size places STEPS in the bottom-right corner with a 3 px
                // margin.
                e.Graphics.DrawString(@"STEPS", new Font(@"Century Gothics", 8), new SolidBrush(Color.Moccasin), ((PictureBox)sender).Width - hfdlegend.Width - 3, ((PictureBox)sender).Height - hfdlegend.Height-3);

                if (_candrawvcurve)
                {
                    p = new Pen(Color.Gray, 1);

                    // Sorting X in descending order puts the largest step first (_maxx) and the
                    // smallest last (_minx), so points at 1000..2000 give _minx=1000 and
                    // _maxx=2000.
                    _maxx = Convert.ToInt32(FASTGlobals.FASTAutofocus.VCurvePoints.OrderByDescending(pp => pp.X).ToList()[0].X);
                    _minx = Convert.ToInt32(FASTGlobals.FASTAutofocus.VCurvePoints.OrderByDescending(pp => pp.X).ToList()[FASTGlobals.FASTAutofocus.VCurvePoints.Count -1 ].X);


                    // With y = Height - 10 - Y * scale, the highest HFD point lands at the top and
                    // HFD 0 sits 10 px above the bottom.
                    _pixelsperunitverticalaxis =
                        (pcbVCurve.Height - 10) // 5 pixels margin top and bottom
                        /
                        FASTGlobals.FASTAutofocus.VCurvePoints.OrderByDescending(pp => pp.Y).ToList()[0].Y;

                    // The step range is spread over the width: 1000 steps over 250 px gives 4
                    // steps per pixel, so pixel column j stands for step 1000 + 4j.
                    _unitsperpixelhorizontalaxis = Convert.ToDouble(_maxx - _minx) / Convert.ToDouble(pcbVCurve.Width); 


                    //draw everything
                    for (int j = 0; j < pcbVCurve.Width; j++)
                    {
                        // Each pixel column is turned back into a focuser step. The quadratic fit
                        // and both linear slope fits are evaluated at that step and each is
                        // plotted as a 1x1 dot, which traces the three fitted lines.
                        e.Graphics.FillRectangle(new SolidBrush(Color.FromArgb(3,105,200)), j, pcbVCurve.Height - 10 - Convert.ToInt32(FASTGlobals.FASTAutofocus.QRegression.ComputeFunction(j * _unitsperpixelhorizontalaxis + _minx) * _pixelsperunitverticalaxis), 1, 1); //qregression
                        e.Graphics.FillRectangle(new SolidBrush(Color.Gold), j, pcbVCurve.Height - 10 - Convert.ToInt32(_lrleft.ComputeFunction(j * _unitsperpixelhorizontalaxis + _minx) * _pixelsperunitverticalaxis), 1, 1); //left slope
                        e.Graphics.FillRectangle(new SolidBrush(Color.Gold), j, pcbVCurve.Height - 10 - Convert.ToInt32(_lrright.ComputeFunction(j * _unitsperpixelhorizontalaxis + _minx) * _pixelsperunitverticalaxis), 1, 1); //right slope

                    }
                    p.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                    p.Color = Color.Purple;
                    // The minimum of the quadratic fit is mapped from steps back to pixels and
                    // drawn as a dashed vertical line: with the scale above, XMin 1500 gives x =
                    // 125.
                    e.Graphics.DrawLine(p, (float)((FASTGlobals.FASTAutofocus.QRegression.XMin-_minx) / _unitsperpixelhorizontalaxis), 0, (float)((FASTGlobals.FASTAutofocus.QRegression.XMin-_minx) / _unitsperpixelhorizontalaxis), pcbVCurve.Height);

                    Point[] vcurvepoints = new Point[FASTGlobals.FASTAutofocus.VCurvePoints.Count];

                    for (int m = 0; m < FASTGlobals.FASTAutofocus.VCurvePoints.Count; m++)
                    {
                        vcurvepoints[m] = new Point();
                        // Measured points use the same step-to-pixel and HFD-to-pixel mapping as
                        // the fitted lines, so the two overlay exactly.
                        vcurvepoints[m].X = (int)((FASTGlobals.FASTAutofocus.VCurvePoints[m].X- _minx) / _unitsperpixelhorizontalaxis);
                        vcurvepoints[m].Y = pcbVCurve.Height - 10 - Convert.ToInt32(FASTGlobals.FASTAutofocus.VCurvePoints[m].Y * _pixelsperunitverticalaxis);

                    }
                    p.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                    p.Color = Color.DarkCyan;
                    // DrawCurve joins the points in list order, so the smooth curve follows the
                    // order in which VCurvePoints was filled.
                    e.Graphics.DrawCurve(p, vcurvepoints);

                    foreach (FASTGlobals.FASTAutofocus.FPoint pp in FASTGlobals.FASTAutofocus.VCurvePoints)
                    {
                        // The -1 offsets center each 3x3 marker on its point.
                        e.Graphics.FillRectangle(new SolidBrush(Color.Moccasin), (float)((pp.X -_minx)/_unitsperpixelhorizontalaxis) - 1, (int)(pcbVCurve.Height - 10 - Convert.ToInt32(pp.Y * _pixelsperunitverticalaxis)) - 1, 3, 3);

                    }

                }

            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTTrace.WriteTraceFile);
            }
        }
        private void btnVCurve_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(@"Starting V-Curve?", @"FAST", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                return;

            try
            {
                writelog(@"> *** Starting V-Curve ***", false,false);
                // The focuser position is recorded before any frame or thread work, giving the run
                // its starting point.
                FASTAutofocus.FocuserStartingPosition = Automation.ASCOMFocuser.Position;
                Automation.SetFullFrame();
                // The sensor size comes from the ASCOM camera or from the MaxIm DL camera object,
                // depending on the interface setting.
                if (!FASTOptics.InterfaceMaximDL)
                {
                    FASTOptics.Width = FASTGlobals.Automation.ASCOMCamera.NumX;
                    FASTOptics.Height = FASTGlobals.Automation.ASCOMCamera.NumY;
                }
                else
                {
                    FASTOptics.Width = FASTGlobals.Automation.Camera.NumX;
                    FASTOptics.Height = FASTGlobals.Automation.Camera.NumY; 
                }
                FASTAutofocus.VCurvePoints.Clear();
                pcbVCurve.Invalidate();
                // Invalidate only queues a repaint, which runs after this handler returns. By then
                // the flag is false, so the picture box shows just the axis labels until the flag
                // is set again.
                _candrawvcurve = false;

                if (FASTAutofocus.LoadVCurve)
                {
                    writelog(@"> *** Loading an existing V-Curve ***", false,false);
                    OpenFileDialog ofd = new OpenFileDialog();
                    // Cancelling the file dialog returns before any thread starts, leaving the
                    // point list cleared.
                    if (ofd.ShowDialog() == DialogResult.OK)
                        _vcurvefilepath = ofd.FileName;
                    else
                    {
                        writelog(@"> *** Loading an existing V-Curve - Aborted ***", false,false);
                        return;
                    }
                }
                
                // The V-curve runs off the UI thread so the form keeps painting.
                // checkForAutofocusRunning is started right after it on its own thread.
                FASTThreads.VCurve = new Thread(vCurve);
                FASTThreads.VCurve.Start();

                FASTThreads.CheckForAutofocusRunning = new Thread(checkForAutofocusRunning);
                FASTThreads.CheckForAutofocusRunning.Start();
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTTrace.WriteTraceFile);
                // Besides the trace file, the failure is shown in the user log with the exception
                // message.
                writelog(String.Format(@"> V-Curve failed: {0}", ex.Message),false,false);
            }
        }
        private void LsbPoints_DrawItem(object sender, DrawItemEventArgs e)
        {
            try
            {
                e.DrawBackground();
                // Item 0 uses the general list color and item n uses PointColors[n-1], so
                // PointColors needs at least one entry fewer than the list. An Index of -1, raised
                // when the list is empty, makes Items throw, and the catch traces it.
                if (e.Index == 0)
                    e.Graphics.DrawString(((ListBox)sender).Items[e.Index].ToString(), ((ListBox)sender).Font,
                        FASTGlobals.ListboxColor, e.Bounds);
                else
                    e.Graphics.DrawString(((ListBox)sender).Items[e.Index].ToString(), ((ListBox)sender).Font,
                        FASTGlobals.PointColors[e.Index - 1], e.Bounds);
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTTrace.WriteTraceFile);
            }
        }
        private void PnlStellarium_MouseEnter(object sender, EventArgs e)
        {
            
        }
        #endregion
        #region LSB
        private void TsbHFD_Click(object sender, EventArgs e)
        {
            try
            {
                OpenFileDialog ofd = new OpenFileDialog();
                ofd.Filter = @"FIT|*.fit|FITS|*.fits|FTS|*.fts";
                if (ofd.ShowDialog() == DialogResult.OK)
                {

                    writelog(@"> Starting HFD computing routine", false,false);
                    writelog(@"> Using Autofocus paramenters", false,false);

                    // Convert.ToInt16 throws on text that is not a whole number in -32768..32767.
                    // The catch then logs it and no thread is started.
                    FASTAutofocus.ManualMoveStep = Convert.ToInt16(StringExtensions.FASTReplaceDecSep(txtManualMoveStep.Text));

                    writelog(string.Format(@"> Frame is: {0}", Path.GetFileName(ofd.FileName)),false,false);
                    // The chosen path is stored before the detection thread starts.
                    _testfilepath = ofd.FileName;
                    Thread detstar = new Thread(() => detectStarNew(true));
                    detstar.Start();
                    // The watcher thread gets a reference to the detection thread it checks.
                    FASTThreads.CheckIfProcessIsRunning = new Thread(() => checkifprocessisrunning(detstar));
                    FASTThreads.CheckIfProcessIsRunning.Start();                    
                }
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTTrace.WriteTraceFile);
            }
        }
        #endregion

        #region Mosaic builder
        private void btnMosaicBuilder_Click(object sender, EventArgs e)
        {
            // The mosaic builder opens as a separate non-modal window, so the main form stays
            // usable.
            FASTMosaicBuilder frm = new FASTMosaicBuilder();
            frm.Show();
        }
        #endregion

        private void TxtVCurvePath_DoubleClick(object sender, EventArgs e)
        { 
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = @"FAST V-Curve|*.fvc";
            // VCurvePath changes only when a file is confirmed, so cancelling keeps the previous
            // path.
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                FASTAutofocus.VCurvePath = ofd.FileName;
            }                    
        }
    }
}
