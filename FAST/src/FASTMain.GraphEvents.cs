/*
 * Event handlers and UI helpers for the main form. Paint handlers turn the shared star-profile and
 * V-curve data into pixel plots, but only once their "can draw" flags are set. Button and toolbar
 * handlers start focuser moves, V-curve runs and HFD analysis on background threads, and use
 * watcher threads to follow them. Target coordinates come into the RA/DEC text boxes from a
 * dragged FOV or from a SIMBAD lookup. The log writers, and most helpers at the end, re-enter
 * themselves through Invoke when called off the UI thread, so worker threads can report safely.
 */
using ASCOM.Astrometry;
using ASCOM.Astrometry.AstroUtils;
using Newtonsoft.Json;
using Recognition.NeuralNet;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using static FAST.FASTGlobals;
using static FAST.FASTGlobals.FASTAutofocus;
using static FAST.FASTGlobals.FASTThreads;
using static FAST.FASTGlobals.FASTTrace;
using static FAST.FASTMosaicBuilder;
using static FASTTools.Tools;
using static FASTTools.Tools.PlateSolve.ImageHandler;
using static System.Net.WebRequestMethods;
using SearchOption = System.IO.SearchOption;
using MessageBox = System.Windows.Forms.MessageBox;
using Timer = System.Windows.Forms.Timer;
using Point = System.Drawing.Point;
using FASTTools;
using Tools = FASTTools.Tools;
using DirectoryNotFoundException = System.IO.DirectoryNotFoundException;
using ArgumentException = System.ArgumentException;
using ArgumentNullException = System.ArgumentNullException;

namespace FAST
{
    public partial class FASTMain : Form
    {
        /// <summary>
        /// Scales the profile so that the largest radius spans the full width and the largest value
        /// spans the full height. Nothing is drawn until _candrawstarprofile is set. If
        /// _starprofile is empty, First() throws, and the exception goes to the trace file like any
        /// other drawing error.
        /// </summary>
        private void PcbStarProfile_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                if (!_candrawstarprofile) return;
                var maxrad = _starprofile.OrderByDescending(sp => sp.Radius).First().Radius;
                var maxval = _starprofile.OrderByDescending(sp => sp.Value).First().Value;
                // Example: with a box 200 px wide and a largest radius of 10, horzfactor is 20, so
                // a sample at radius 5 lands at X = 100.
                var horzfactor = (double)pcbStarProfile.Width / maxrad;
                var vertfactor = (double)pcbStarProfile.Height / maxval;

                var scpoints = new Point[_starprofile.Count];
                for (var i = 0; i < _starprofile.Count; i++)
                {
                    // Y is inverted because GDI's origin is top-left. With a box 100 px high and a
                    // peak value of 50, vertfactor is 2, so the peak sits at Y = 0 (top) and a
                    // value of 0 sits at Y = 100 (bottom).
                    scpoints[i] = new Point {X = (int)(_starprofile[i].Radius * horzfactor), Y = (int)(pcbStarProfile.Height - _starprofile[i].Value * vertfactor)};
                }
                e.Graphics.DrawCurve(new Pen(Color.White, 1), scpoints);
            }
            catch (Exception ex)
            {
                WriteTrace(ex, TraceFile, FASTTrace.WriteTraceFile);
            }
        }

        private void PcbStarProfileCumulated_Paint(object sender, PaintEventArgs e)
        {
        }

        /// <summary>
        /// The axis captions are painted on every repaint. The fitted curves and measured points
        /// appear only when _candrawvcurve is true. Each pixel column maps to a focuser position as
        /// x * _unitsperpixelhorizontalaxis + _minx. An HFD value y maps to Height - 10 - y *
        /// _pixelsperunitverticalaxis, so the highest HFD touches the top and zero sits 10 px above
        /// the bottom.
        /// </summary>
        private void PcbVCurve_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                var horzstep = (float)pcbVCurve.Width / FASTGlobals.VCURVEGRIDSIZEX + 1;
                var vertstep = (float)pcbVCurve.Height / FASTGlobals.VCURVEGRIDSIZEY;
                var gridpen = new Pen(Color.Gray, 1) { };
                for (var n = 1; n < FASTGlobals.VCURVEGRIDSIZEX; n++)
                {
                    gridpen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                }
                horzstep /= 2.0f;
                vertstep /= 2.0f;
                for (int z = 1; z < 16 * FASTGlobals.VCURVEGRIDSIZEX; z++)
                {
                    gridpen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                }
                // The HFD caption is measured, rotated by -90 degrees, and then translated with
                // Append so that it reads upward from the bottom-left corner, 3 px in from the
                // edges.
                SizeF stringsize = e.Graphics.MeasureString("HFD", new Font("Century Gothics", 8));
                e.Graphics.RotateTransform(-90);
                e.Graphics.TranslateTransform(3, ((PictureBox)sender).Height - 3, System.Drawing.Drawing2D.MatrixOrder.Append);
                e.Graphics.DrawString("HFD", new Font("Century Gothics", 8), new SolidBrush(Color.Moccasin), 0.0f, 0.0f);
                // The transform must be reset here, or the STEPS caption would be drawn rotated as
                // well.
                e.Graphics.ResetTransform();
                stringsize = e.Graphics.MeasureString("STEPS", new Font("Century Gothics", 8));
                // STEPS is right- and bottom-aligned by subtracting its measured size plus a 3 px
                // margin from the box size.
                e.Graphics.DrawString("STEPS", new Font("Century Gothics", 8), new SolidBrush(Color.Moccasin), ((PictureBox)sender).Width - stringsize.Width - 3, ((PictureBox)sender).Height - stringsize.Height - 3);
                if (_candrawvcurve)
                {
                    gridpen = new Pen(Color.Gray, 1);
                    // After a descending sort, element 0 holds the largest focuser position and
                    // the last element holds the smallest.
                    _maxx = Convert.ToInt32(FASTGlobals.FASTAutofocus.VCurvePoints.OrderByDescending(pp => pp.X).ToList()[0].X);
                    _minx = Convert.ToInt32(FASTGlobals.FASTAutofocus.VCurvePoints.OrderByDescending(pp => pp.X).ToList()[FASTGlobals.FASTAutofocus.VCurvePoints.Count - 1].X);
                    _pixelsperunitverticalaxis = (pcbVCurve.Height - 10) / FASTGlobals.FASTAutofocus.VCurvePoints.OrderByDescending(pp => pp.Y).ToList()[0].Y;
                    // Example: positions from 1000 to 3000 on a 400 px wide box give 5 focuser
                    // steps per pixel.
                    _unitsperpixelhorizontalaxis = Convert.ToDouble(_maxx - _minx) / Convert.ToDouble(pcbVCurve.Width);
                    for (int x = 0; x < pcbVCurve.Width; x++)
                    {
                        // For each column the focuser position is recovered and three fitted
                        // functions are evaluated there, each plotted as a 1x1 dot. Example: x =
                        // 100, _minx = 1000 and 5 units per pixel give position 1500.
                        e.Graphics.FillRectangle(new SolidBrush(Color.FromArgb(3, 105, 200)), x, pcbVCurve.Height - 10 - Convert.ToInt32(FASTGlobals.FASTAutofocus.QRegression.ComputeFunction(x * _unitsperpixelhorizontalaxis + _minx) * _pixelsperunitverticalaxis), 1, 1);
                        e.Graphics.FillRectangle(new SolidBrush(Color.Gold), x, pcbVCurve.Height - 10 - Convert.ToInt32(_lrleft.ComputeFunction(x * _unitsperpixelhorizontalaxis + _minx) * _pixelsperunitverticalaxis), 1, 1);
                        e.Graphics.FillRectangle(new SolidBrush(Color.Gold), x, pcbVCurve.Height - 10 - Convert.ToInt32(_lrright.ComputeFunction(x * _unitsperpixelhorizontalaxis + _minx) * _pixelsperunitverticalaxis), 1, 1);
                    }
                    gridpen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                    gridpen.Color = Color.Purple;
                    // The dashed purple line marks QRegression.XMin, mapped back to pixels as
                    // (XMin - _minx) / unitsPerPixel. Example: XMin = 2000 gives column 200.
                    e.Graphics.DrawLine(gridpen, (float)((FASTGlobals.FASTAutofocus.QRegression.XMin - _minx) / _unitsperpixelhorizontalaxis), 0, (float)((FASTGlobals.FASTAutofocus.QRegression.XMin - _minx) / _unitsperpixelhorizontalaxis), (float)pcbVCurve.Height);
                    var pts = new Point[FASTGlobals.FASTAutofocus.VCurvePoints.Count];
                    for (int v = 0; v < FASTGlobals.FASTAutofocus.VCurvePoints.Count; v++)
                    {
                        // The measured points use the same mapping as the fitted lines, so the
                        // measured curve, its markers and the fits all line up.
                        pts[v] = new Point { X = (int)((FASTGlobals.FASTAutofocus.VCurvePoints[v].X - _minx) / _unitsperpixelhorizontalaxis), Y = pcbVCurve.Height - 10 - Convert.ToInt32(FASTGlobals.FASTAutofocus.VCurvePoints[v].Y * _pixelsperunitverticalaxis) };
                    }
                    gridpen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                    gridpen.Color = Color.DarkCyan;
                    e.Graphics.DrawCurve(gridpen, pts);
                    foreach (FPoint p in FASTGlobals.FASTAutofocus.VCurvePoints)
                    {
                        // A 3x3 marker is offset by -1 on both axes so that it is centred on the
                        // point.
                        e.Graphics.FillRectangle(new SolidBrush(Color.Moccasin), (float)((p.X - _minx) / _unitsperpixelhorizontalaxis) - 1, pcbVCurve.Height - 10 - Convert.ToInt32(p.Y * _pixelsperunitverticalaxis) - 1, 3, 3);
                    }
                }
            }
            catch (Exception ex)
            {
                WriteTrace(ex, TraceFile, FASTTrace.WriteTraceFile);
            }
        }

        /// <summary>
        /// After the user confirms, this records the focuser's starting position, which
        /// PcbStopAutofocus_Click moves back to on abort. It switches to full frame and reads the
        /// sensor size from either the ASCOM camera or the Camera object, depending on
        /// InterfaceMaximDL. It clears the old points and starts the V-curve thread along with a
        /// watcher thread. Any exception is traced and logged, and no thread is started.
        /// </summary>
        private void TsbVCurve_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Starting V-Curve?", "FAST", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No) return;
            try
            {
                writelog("> *** Starting V-Curve ***", false, false);
                FASTGlobals.FASTAutofocus.FocuserStartingPosition = FASTGlobals.Automation.ASCOMFocuser.Position;
                FASTGlobals.Automation.SetFullFrame();
                if (!FASTGlobals.FASTOptics.InterfaceMaximDL)
                {
                    FASTGlobals.FASTOptics.Width = FASTGlobals.Automation.ASCOMCamera.NumX;
                    FASTGlobals.FASTOptics.Height = FASTGlobals.Automation.ASCOMCamera.NumY;
                }
                else
                {
                    FASTGlobals.FASTOptics.Width = FASTGlobals.Automation.Camera.NumX;
                    FASTGlobals.FASTOptics.Height = FASTGlobals.Automation.Camera.NumY;
                }
                lsbPoints.Items.Clear();
                FASTGlobals.FASTAutofocus.VCurvePoints.Clear();
                // Invalidate only queues a repaint. The flag is cleared on the same UI thread
                // before that repaint runs, so the repaint draws captions only and ignores the
                // emptied points.
                pcbVCurve.Invalidate();
                _candrawvcurve = false;
                if (LoadVCurve)
                {
                    writelog("> *** Loading an existing V-Curve ***", false, false);
                    var ofd = new OpenFileDialog();
                    // When LoadVCurve is set, cancelling the file dialog returns before any thread
                    // is created. On OK, the chosen path is stored in _vcurvefilepath.
                    if (ofd.ShowDialog() == DialogResult.OK) _vcurvefilepath = ofd.FileName;
                    else
                    {
                        writelog("> *** Loading an existing V-Curve - Aborted ***", false, false);
                        return;
                    }
                }
                FASTGlobals.FASTThreads.VCurve = new Thread(vCurve);
                FASTGlobals.FASTThreads.VCurve.Start();
                FASTGlobals.FASTThreads.CheckForAutofocusRunning = new Thread(checkForAutofocusRunning);
                FASTGlobals.FASTThreads.CheckForAutofocusRunning.Start();
            }
            catch (Exception ex)
            {
                WriteTrace(ex, TraceFile, FASTTrace.WriteTraceFile);
                writelog($"> V-Curve failed: {ex.Message}", false, false);
            }
        }

        private void LsbPoints_DrawItem(object sender, DrawItemEventArgs e)
        {
            try
            {
                e.DrawBackground();
                // Item 0 is drawn in ListboxColor, and every later item i is drawn in
                // PointColors[i - 1], so the colour list is offset by one against the list items.
                // A bad index throws inside the try and is only traced.
                if (e.Index == 0)
                    e.Graphics.DrawString(((ListBox)sender).Items[e.Index].ToString(), ((ListBox)sender).Font, ListboxColor, e.Bounds);
                else e.Graphics.DrawString(((ListBox)sender).Items[e.Index].ToString(), ((ListBox)sender).Font, PointColors[e.Index - 1], e.Bounds);
            }
            catch (Exception ex)
            {
                WriteTrace(ex, TraceFile, FASTTrace.WriteTraceFile);
            }
        }

        private void PnlStellarium_MouseEnter(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Analyses a FITS file picked by the user. Its path is stored in _testfilepath before the
        /// detection thread starts, and that thread receives only the flag true. A second thread is
        /// given the detection thread's reference and follows it.
        /// </summary>
        private void TsbHFD_Click(object sender, EventArgs e)
        {
            try
            {
                var ofd = new OpenFileDialog
                {
                    Filter = @"FIT|*.fit|FITS|*.fits|FTS|*.fts"
                };

                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    writelog("> Starting HFD computing routine", false, false);
                    writelog("> Using Autofocus paramenters", false, false);
                    
                    // Convert.ToInt16 throws on text that isn't an integer in -32768..32767. The
                    // catch then traces the error and no analysis thread is started.
                    FASTGlobals.FASTAutofocus.ManualMoveStep = Convert.ToInt16(txtManualMoveStep.Text.FASTReplaceDecSep());
                    writelog($"> Frame is: {Path.GetFileName(ofd.FileName)}", false, false);
                    _testfilepath = ofd.FileName;
                    var detstar = new Thread(() => detectStarNew(true));
                    detstar.Start();

                    FASTGlobals.FASTThreads.CheckIfProcessIsRunning = new Thread(() => checkifprocessisrunning(detstar));
                    FASTGlobals.FASTThreads.CheckIfProcessIsRunning.Start();
                }
            }
            catch (Exception ex)
            {
                WriteTrace(ex, TraceFile, FASTTrace.WriteTraceFile);
            }
        }

        private void TsbMosaicBuilder_Click(object sender, EventArgs e)
        {
            var frm = new FASTMosaicBuilder();
            frm.Show();
        }

        /// <summary>
        /// Only VCurvePath is updated, and only when the user clicks OK.
        /// </summary>
        private void TxtVCurvePath_DoubleClick(object sender, EventArgs e)
        {
            var ofd = new OpenFileDialog
            {
                Filter = @"FAST V-Curve|*.fvc"
            };
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                FASTGlobals.FASTAutofocus.VCurvePath = ofd.FileName;
            }
        }

        /// <summary>
        /// The wait cursor is set on the UI thread, and the blocking focuser move runs on a worker
        /// thread so the form stays responsive. The cursor is restored through Invoke because the
        /// worker may not touch the form directly. The move is by -ManualMoveStep.
        /// </summary>
        private void BtnMoveLeft_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            writelog($"> Moving focuser: -{FASTGlobals.FASTAutofocus.ManualMoveStep} steps", false, false);
            var moveleft = new Thread(() =>
            {
                FASTGlobals.Automation.MoveFocuser(-FASTGlobals.FASTAutofocus.ManualMoveStep);
                Invoke(new MethodInvoker(() => Cursor = Cursors.Default));
            });
            moveleft.Start();
        }

        /// <summary>
        /// Same as the left move but with +ManualMoveStep.
        /// </summary>
        private void BtnMoveRight_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            writelog($"> Moving focuser: +{FASTGlobals.FASTAutofocus.ManualMoveStep} steps", false, false);
            var moveright = new Thread(() =>
            {
                FASTGlobals.Automation.MoveFocuser(FASTGlobals.FASTAutofocus.ManualMoveStep);
                Invoke(new MethodInvoker(() => Cursor = Cursors.Default));
            });
            moveright.Start();
        }

        /// <summary>
        /// The target fields are filled as soon as a dragged FOV enters the form, not on drop, and
        /// only while grbTarget is enabled. RA seconds are truncated to an integer. DEC degrees are
        /// written as an absolute value with the hemisphere in the sign box: DD = -5 with Sign = -1
        /// becomes "05" and "S".
        /// </summary>
        private void FASTMain_DragEnter(object sender, DragEventArgs e)
        {
            try
            {
                if (!grbTarget.Enabled) return;
                e.Effect = DragDropEffects.Copy;
                var flds = (FOV)e.Data.GetData(typeof(FOV));
                txtRATargetHH.Text = flds.RA.HH.ToString().PadLeft(2, '0');
                txtRATargetMM.Text = flds.RA.MM.ToString().PadLeft(2, '0');
                txtRATargetSS.Text = ((int)flds.RA.SS).ToString().PadLeft(2, '0');

                txtDECTargetDD.Text = Math.Abs(flds.DEC.DD).ToString().PadLeft(2, '0');
                txtDECTargetMM.Text = flds.DEC.MM.ToString().PadLeft(2, '0');
                txtDECTargetSS.Text = flds.DEC.SS.ToString().PadLeft(2, '0');
                txtDECTargetSign.Text = flds.DEC.Sign == -1 ? "S" : "N";
            }
            catch (Exception ex)
            {
                WriteTrace(ex, TraceFile, FASTTrace.WriteTraceFile);
            }
        }

        private void dgvFilterMapping_MouseWheel(object sender, MouseEventArgs e)
        {
            // Each wheel event moves the first visible row by one in the direction of
            // Math.Sign(Delta), whatever the wheel's magnitude. Example: at row 0, Delta = -120
            // would give -1, so the index is clamped to 0.
            if (FASTGlobals.DgvFilterMapping.FirstDisplayedScrollingRowIndex + Math.Sign(e.Delta) < 0)
            {
                FASTGlobals.DgvFilterMapping.FirstDisplayedScrollingRowIndex = 0;
            }
            else if (FASTGlobals.DgvFilterMapping.FirstDisplayedScrollingRowIndex + Math.Sign(e.Delta) >
                     FASTGlobals.DgvFilterMapping.Rows.Count)
            {
                FASTGlobals.DgvFilterMapping.FirstDisplayedScrollingRowIndex =
                    FASTGlobals.DgvFilterMapping.Rows.Count - 1;
            }
            else FASTGlobals.DgvFilterMapping.FirstDisplayedScrollingRowIndex += Math.Sign(e.Delta);
        }

        private void dgvSession_MouseWheel(object sender, MouseEventArgs e)
        {
            try
            {
                // Same one-row scrolling as the filter grid. Any exception from setting the index
                // is swallowed with no trace.
                if (dgvSession.FirstDisplayedScrollingRowIndex + Math.Sign(e.Delta) < 0)
                {
                    dgvSession.FirstDisplayedScrollingRowIndex = 0;
                }
                else if (dgvSession.FirstDisplayedScrollingRowIndex + Math.Sign(e.Delta) > dgvSession.Rows.Count)
                {
                    dgvSession.FirstDisplayedScrollingRowIndex = dgvSession.Rows.Count - 1;
                }
                else dgvSession.FirstDisplayedScrollingRowIndex += Math.Sign(e.Delta);
            }
            catch
            {
                // ignored
            }
        }

        private void DgvFilterMapping_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Column 2 behaves like a radio button. Every checkbox is cleared first, so toggling
            // the clicked cell always leaves it checked, even when it was checked before. The
            // clicked row index becomes the main filter.
            if (e.ColumnIndex == 2)
            {
                if (FASTGlobals.DgvFilterMapping.Rows.Count > 0)
                {
                    foreach (DataGridViewRow r in FASTGlobals.DgvFilterMapping.Rows)
                    {
                        var chkboxcell = (DataGridViewCheckBoxCell)r.Cells[2];
                        chkboxcell.Value = false;
                    }
                    ((DataGridViewCheckBoxCell)FASTGlobals.DgvFilterMapping.Rows[e.RowIndex].Cells[2])
                        .Value = !(bool)((DataGridViewCheckBoxCell)FASTGlobals.DgvFilterMapping.Rows[e.RowIndex]
                            .Cells[2]).Value;
                    FASTGlobals.FASTAutofocus.Mainfilter = e.RowIndex;
                }
            }
        }

        /// <summary>
        /// The prompt text and the thread to stop follow the same rule: AutoFocus if it exists,
        /// otherwise VCurve. While the step-value search runs, only its stop flag is raised, the
        /// search is left to end by itself, and the focuser is not moved.
        /// </summary>
        private void PcbStopAutofocus_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show($"Aborting FAST {(FASTGlobals.FASTThreads.AutoFocus == null ? "V-Curve" : "Autofocus")}",
                "FAST", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.No) return;
            Thread t;
            if (FASTGlobals.FASTThreads.AutoFocus == null) t = FASTGlobals.FASTThreads.VCurve;
            else t = FASTGlobals.FASTThreads.AutoFocus;
            if (FASTGlobals.FASTAutofocus.AutoFindSuitableFocuserStepValueRunning)
            {
                FASTGlobals.FASTAutofocus.AutoFindSuitableFocuserStepValueStop = true;
            }
            else
            {
                if (t == null)
                {
                    return;
                }

                if (t.IsAlive)
                {
                    try
                    {
                        // The focuser is sent back to the position recorded when the run started,
                        // and only then is the thread aborted. Failures are traced and logged.
                        FASTGlobals.Automation.MoveFocuserAbsolute(FASTGlobals.FASTAutofocus.FocuserStartingPosition);
                        t.Abort();
                    }
                    catch (Exception ex)
                    {
                        WriteTrace(ex, TraceFile, FASTTrace.WriteTraceFile);
                        writelog($"> Autofocus aborting failed --> {ex.Message}", false, false);
                    }
                }
            }
        }

        /// <summary>
        /// An empty object name is refused with a message. SimbadObjectFound is reset before the
        /// lookup, so a failed or throwing lookup leaves it false for scripting code to read. No
        /// message boxes are shown while ScriptActionRunning is true.
        /// </summary>
        private void PcbSIMBADSearch_Click(object sender, EventArgs e)
        {
            try
            {
                if (txtSIMBADObjectName.Text == "")
                {
                    MessageBox.Show("SIMBAD object hasn't been specified", "FAST", MessageBoxButtons.OK,
                        MessageBoxIcon.Hand);
                    return;
                }
                Cursor = Cursors.WaitCursor;
                var simbad = new FASTTools.Tools.SIMBAD(txtSIMBADObjectName.Text);
                FASTGlobals.FASTScripting.SimbadObjectFound = false;
                if (simbad.LookUp())
                {
                    // The coordinate fields are filled with the same rules as drag-and-drop: RA
                    // seconds truncated, DEC as an absolute value plus N/S.
                    txtRATargetHH.Text = simbad.RATarget.HH.ToString().PadLeft(2, '0');
                    txtRATargetMM.Text = simbad.RATarget.MM.ToString().PadLeft(2, '0');
                    txtRATargetSS.Text = ((int)simbad.RATarget.SS).ToString().PadLeft(2, '0');
                    txtDECTargetDD.Text = Math.Abs(simbad.DECTarget.DD).ToString().PadLeft(2, '0');
                    txtDECTargetMM.Text = simbad.DECTarget.MM.ToString().PadLeft(2, '0');
                    txtDECTargetSS.Text = simbad.DECTarget.SS.ToString().PadLeft(2, '0');
                    txtDECTargetSign.Text = simbad.DECTarget.Sign == -1 ? "S" : "N";
                    FASTGlobals.FASTScripting.SimbadObjectFound = true;
                    if (!FASTGlobals.FASTScripting.ScriptActionRunning) MessageBox.Show("Object found in SIMBAD", "FAST", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                {
                    if (!FASTGlobals.FASTScripting.ScriptActionRunning) MessageBox.Show("Can't find the specified object", "FAST", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                Cursor = Cursors.Default;
                // pcbAltitude is invalidated so that it repaints now that the target fields have
                // changed.
                pcbAltitude.Invalidate();
            }
            catch (Exception ex)
            {
                WriteTrace(ex, TraceFile, FASTTrace.WriteTraceFile);
            }
        }

        /// <summary>
        /// Only the form's direct children are searched for lblScale1, so labels nested in
        /// containers are not found. In that case zoom stays 0 and the other three labels are set
        /// to zero. The smallest step is 0.5: values of 2 or more drop by 1, smaller ones by 0.5.
        /// Example: 3 becomes 2, then 1, then 0.5, which then stays unchanged.
        /// </summary>
        private void PcbGGYScaleZoomIn_Click(object sender, EventArgs e)
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                Thread.Sleep(100);
                double zoom = 0;
                foreach (Control c in Controls)
                {
                    if (c.Name != "lblScale1") continue;
                    zoom = Convert.ToDouble(c.Text.FASTReplaceDecSep());
                    if (zoom == 0.5)
                    {
                        Cursor = Cursors.Default;
                        return;
                    }
                    if (zoom >= 2)
                    {
                        zoom -= 1;
                        // The label is formatted with a sign and any comma is replaced by a dot.
                        // FASTReplaceDecSep is applied before parsing it back on the next click.
                        c.Text = zoom.ToString("+0.00").Replace(",", ".");
                    }
                    else
                    {
                        zoom -= 0.5;
                        c.Text = zoom.ToString("+0.00").Replace(",", ".");
                    }
                    break;
                }

                foreach (Control c in Controls)
                {
                    // The other labels mirror the top value. Example: zoom 3 gives +1.50, -1.50
                    // and -3.00.
                    if (c.Name == "lblScale2") c.Text = (zoom / 2).ToString("+0.00").Replace(",", ".");
                    if (c.Name == "lblScale3") c.Text = (-zoom / 2).ToString("0.00").Replace(",", ".");
                    if (c.Name == "lblScale4") c.Text = (-zoom).ToString("0.00").Replace(",", ".");
                }
            }
            catch (Exception ex)
            {
                WriteTrace(ex, TraceFile, FASTTrace.WriteTraceFile);
            }
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// This is the zoom-out mirror of PcbGGYScaleZoomIn_Click, capped at 9. Values above 0.5
        /// grow by 1 and 0.5 grows by 0.5. Example: 0.5 becomes 1, 1 becomes 2, and 8 becomes 9,
        /// which then stays unchanged.
        /// </summary>
        private void PcbGGYScaleZoomOut_Click(object sender, EventArgs e)
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                Thread.Sleep(100);
                double zoom = 0;
                foreach (Control c in Controls)
                {
                    if (c.Name != "lblScale1") continue;
                    zoom = Convert.ToDouble(c.Text.FASTReplaceDecSep());
                    if (zoom == 9)
                    {
                        Cursor = Cursors.Default;
                        return;
                    }
                    if (zoom > 0.5)
                    {
                        zoom += 1;
                        c.Text = zoom.ToString("+0.00").Replace(",", ".");
                    }
                    else
                    {
                        zoom += 0.5;
                        c.Text = zoom.ToString("+0.00").Replace(",", ".");
                    }
                    break;
                }

                foreach (Control c in Controls)
                {
                    if (c.Name == "lblScale2") c.Text = (zoom / 2).ToString("+0.00").Replace(",", ".");
                    if (c.Name == "lblScale3") c.Text = (-zoom / 2).ToString("0.00").Replace(",", ".");
                    if (c.Name == "lblScale4") c.Text = (-zoom).ToString("0.00").Replace(",", ".");
                }
            }
            catch (Exception ex)
            {
                WriteTrace(ex, TraceFile, FASTTrace.WriteTraceFile);
            }
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Toggles the integrated guiding graph. The PHD2 reader thread is started or aborted only
        /// while FAST guiding is off. The AutoGuidingGraphIntegrated flag and the green or red flag
        /// icon change in every case.
        /// </summary>
        private void PcbActivatePHD2Graph_Click(object sender, EventArgs e)
        {
            try
            {
                if (!FASTGlobals.FASTSession.AutoGuidingGraphIntegrated)
                {
                    if (!FASTGlobals.FASTAutoGuiding.FASTGuidingOn)
                    {
                        try
                        {
                            // PHD2 guiding is enabled before the reader thread starts. A failure
                            // in either step is traced, but the graph is still marked as
                            // integrated.
                            FASTGlobals.PHD2.PHD2Object.Guiding = true;
                            FASTGlobals.FASTThreads.PHD2graph = new Thread(readPHD2guidingdata);
                            FASTGlobals.FASTThreads.PHD2graph.Start();
                        } catch (Exception ex)
                        {
                            WriteTrace(ex, TraceFile, FASTTrace.WriteTraceFile);
                        }
                    }
                    FASTGlobals.FASTSession.AutoGuidingGraphIntegrated = true;
                    pcbActivatePHD2Graph.BackgroundImage = Properties.Resources.flag_green;
                }
                else
                {
                    if (!FASTGlobals.FASTAutoGuiding.FASTGuidingOn)
                    {
                        try { FASTGlobals.FASTThreads.PHD2graph.Abort(); } catch (Exception ex) { WriteTrace(ex, TraceFile, FASTTrace.WriteTraceFile); }
                    }
                    FASTGlobals.FASTSession.AutoGuidingGraphIntegrated = false;
                    pcbActivatePHD2Graph.BackgroundImage = Properties.Resources.flag_red;
                }
            }
            catch (Exception ex)
            {
                WriteTrace(ex, TraceFile, FASTTrace.WriteTraceFile);
            }
        }

        /// <summary>
        /// Drawing is suspended while a layout file is applied. Which file is used depends on the
        /// checkbox. The guiding labels are removed before the layout is applied and recreated
        /// after it. The form's size is recorded once the new layout is in place.
        /// </summary>
        private void ChkCompactLayout_CheckedChanged(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            FASTGlobals.SuspendDrawing(this);
            deleteguidinglabels();
            if(((CheckBox)sender).Checked)
            {
                redrawcontrolsforlowerresolutions("compactlayout.fast");
            }    
            else
            {
                redrawcontrolsforlowerresolutions("extendedlayout.fast");
            }
            drawguidinglabels();
            _originalH = Height;
            _originalW = Width;
            Cursor = Cursors.Default;
            FASTGlobals.ResumeDrawing(this);
            Refresh();
            Invalidate();
        }

        private void TxtCataloguePath_DoubleClick(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Ctrl+C copies the selected item. For Ctrl+A, the list is switched to multi-selection and
        /// a window message is sent to its handle. The text of all items is then joined, each
        /// followed by CRLF, and single selection is restored.
        /// </summary>
        private void LsbAstrometry_KeyDown(object sender, KeyEventArgs e)
        {
            var lsbcurrent = (ListBox)sender;
            if (e.Control && e.KeyCode == Keys.C && lsbcurrent.SelectedItem != null)
            {
                Clipboard.SetText(lsbcurrent.SelectedItem.ToString());
            }
            if (e.Control && e.KeyCode == Keys.A)
            {
                lsbcurrent.SelectionMode = SelectionMode.MultiExtended;
                FASTGlobals.SendMessage(lsbcurrent.Handle, 0x0185, (IntPtr)1, (IntPtr)(-1));
                string txt = "";
                for (int i = 0; i < lsbcurrent.Items.Count; i++) txt = txt + lsbcurrent.Items[i].ToString() + "\r\n";
                lsbcurrent.SelectionMode =SelectionMode.One;
                // Clipboard.SetText throws on an empty string, so nothing is copied from an empty
                // list.
                if (txt != "") Clipboard.SetText(txt);
            }
        }

        /// <summary>
        /// The text box shows the chosen path even if loading fails. Any load exception sets
        /// Network to null instead of leaving the previous network in place.
        /// </summary>
        private void TxtNetworkPath_Click(object sender, EventArgs e)
        {
            var o = new OpenFileDialog { Title = @"Select a network", Filter = @"Network (*.cnn)|*.cnn" };
            if (o.ShowDialog() != DialogResult.OK) return;
            ((TextBox)sender).Text = o.FileName;
            try
            {
                FASTGlobals.Network = CNNFileManager.GetNetwork(o.FileName);
            }
            catch
            {
                FASTGlobals.Network = null;
            }
        }

		/// <summary>
		/// Holds the last index passed to drawguidegraph.
		/// </summary>
		private int _guidelogindex;

		#region MAIN LOG AND REMOTE REQUESTS LOG
		/// <summary>
		/// Writes log
		/// </summary>
		/// <param name="log">Log string</param>
		/// <param name="update">if false new log string is added</param>
		protected void writelog(String log, bool update, bool FromRemote = false)
		{
			// With VerboseOn false, nothing is written to either list, even when the call comes
			// from a worker thread.
			if (!FASTGlobals.VerboseOn) return;

			if (InvokeRequired)
			{
				// Invoke blocks the calling worker until the UI thread has added the line.
				Invoke(new Action<string, bool, bool>(this.writelog), log, update, FromRemote);
				return;
			}

			if (update)
			{
				// An update appends text to the last line of both lists, so both lists must
				// already hold at least one item. If they are empty, index -1 throws.
				lsbLog.Items[lsbLog.Items.Count - 1] = lsbLog.Items[lsbLog.Items.Count - 1]?.ToString() + log;
				//Aggiornamento con timestamp vado a sostituire perchè a due cifre
				FASTGlobals.MainLogListBoxWithTimestamp.Items[FASTGlobals.MainLogListBoxWithTimestamp.Items.Count - 1] = FASTGlobals.MainLogListBoxWithTimestamp.Items[FASTGlobals.MainLogListBoxWithTimestamp.Items.Count - 1]?.ToString() + log;
			}
			else
			{
				// A local line goes to lsbLog as plain text and to the timestamped list with a
				// two-digit-year timestamp. A remote line gets a "[REMOTE] " prefix and goes to
				// lsbLog only.
				if (!FromRemote)
				{
					lsbLog.Items.Add(log);
					log = "[" + DateTime.Now.ToString("yy-MM-dd HH:mm:ss") + "] " + log;
					FASTGlobals.MainLogListBoxWithTimestamp.Items.Add(log);
				}
				else
				{
					log = "[REMOTE] " + log;
					lsbLog.Items.Add(log);
				}
				// Each new line adds exactly one colour entry. Updates add none, so the colours
				// stay in step with the lines.
				FASTGlobals.LogColors.Add(FASTGlobals.ListboxColor);
			}

			Graphics g = lsbLog.CreateGraphics();
			int lastLen = (int)g.MeasureString(lsbLog.Items[lsbLog.Items.Count - 1].ToString(), lsbLog.Font).Width;

			g = FASTGlobals.MainLogListBoxWithTimestamp.CreateGraphics();
			int lastLen2 = (int)g.MeasureString(FASTGlobals.MainLogListBoxWithTimestamp.Items[FASTGlobals.MainLogListBoxWithTimestamp.Items.Count - 1].ToString(), FASTGlobals.MainLogListBoxWithTimestamp.Font).Width;

			// The horizontal scroll extents only ever grow, to the widest line seen plus a 10 px
			// margin. Example: with a current maximum of 300 px, a 350 px line sets the extent to
			// 360.
			if (lastLen > FASTGlobals.MaxLogItemSize)
			{
				FASTGlobals.MaxLogItemSize = lastLen;
				lsbLog.HorizontalExtent = FASTGlobals.MaxLogItemSize + 10;
			}
			if (lastLen2 > FASTGlobals.MaxLogItemSizeWithTimestamp)
			{
				FASTGlobals.MaxLogItemSizeWithTimestamp = lastLen2;
				FASTGlobals.MainLogListBoxWithTimestamp.HorizontalExtent = FASTGlobals.MaxLogItemSizeWithTimestamp + 10;
			}

			lsbLog.Refresh();
			// Selecting the last item scrolls both logs to the newest line.
			lsbLog.SelectedIndex = lsbLog.Items.Count - 1;

			FASTGlobals.MainLogListBoxWithTimestamp.Refresh();
			FASTGlobals.MainLogListBoxWithTimestamp.SelectedIndex = FASTGlobals.MainLogListBoxWithTimestamp.Items.Count - 1;
		}
		// Calls written as writelog(text) or writelog(text, log: false).
		private void writelog(String text, bool log = false) => writelog(text, log, false);

		#endregion

		#region AUTO GUIDING LOG
    /// <summary>
    /// Items are ColoredItem objects coloured by IsError. New lines go without a timestamp to
    /// lsbFASTAutoGuidingLog and with Timestamp1 to the timestamped list. Updates touch only the
    /// last item of lsbFASTAutoGuidingLog.
    /// </summary>
    protected void writeFASTAutoGuidingLog(String log, bool update = false, bool IsError = false, bool FromRemote = false)
    {
      if (!FASTGlobals.VerboseOn) return;

      if (InvokeRequired)
      {
        Invoke(new Action<string, bool, bool, bool>(this.writeFASTAutoGuidingLog), log, update, IsError, FromRemote);
        return;
      }

      if (update)
      {
        FASTGlobals.ColoredItem coloredItem = ((FASTGlobals.ColoredItem)lsbFASTAutoGuidingLog.Items[lsbFASTAutoGuidingLog.Items.Count - 1]);
        // The existing item is changed in place rather than replaced, so the Refresh below is what
        // makes the appended text show.
        coloredItem.Text += log;
      }
      else
      {
        string logWithoutTimestamp = log;
        log = String.Format("[{0}] {1}", FASTGlobals.Timestamp1, log);
        FASTGlobals.LogColors.Add(FASTGlobals.ListboxColor);
        // The plain copy was taken before this point, so the "[REMOTE]" prefix appears only in the
        // timestamped list.
        if (FromRemote) log = "[REMOTE]" + log;

        if (IsError)
        {
          FASTGlobals.ColoredItem item = new FASTGlobals.ColoredItem { Color = FASTGlobals.GuidingErrorColor, Text = logWithoutTimestamp };
          lsbFASTAutoGuidingLog.Items.Add(item);
          item = new FASTGlobals.ColoredItem { Color = FASTGlobals.GuidingErrorColor, Text = log };
          FASTGlobals.AutoguidingLogListBoxWithTimestamp.Items.Add(item);
        }
        else
        {
          FASTGlobals.ColoredItem item = new FASTGlobals.ColoredItem { Color = FASTGlobals.GuidingInfoColor, Text = logWithoutTimestamp };
          lsbFASTAutoGuidingLog.Items.Add(item);
          item = new FASTGlobals.ColoredItem { Color = FASTGlobals.GuidingInfoColor, Text = log };
          FASTGlobals.AutoguidingLogListBoxWithTimestamp.Items.Add(item);
        }
      }
      lsbFASTAutoGuidingLog.Refresh();
      lsbFASTAutoGuidingLog.SelectedIndex = lsbFASTAutoGuidingLog.Items.Count - 1;
    }
    #endregion AUTO GUIDING LOG

    /// <summary>
    /// Marshals to the UI thread, stores the index, and invalidates pcbGuideGraph so that it
    /// repaints.
    /// </summary>
    private void drawguidegraph(int Index)
		{
			try
			{
				if(InvokeRequired)
				{
					Invoke(new Action<int>(this.drawguidegraph), Index);
					return;
				}

				_guidelogindex = Index;

				this.pcbGuideGraph.Invalidate();
			}
			catch(Exception ex)
			{
				Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
			}
		}

		/// <summary>
		/// Astrometry messages share the main log and follow its VerboseOn and remote rules.
		/// </summary>
		private void writeastrometrylog(String log, bool update, bool FromRemote = false)
		{
			writelog(log, update, FromRemote);
		}

		private void writeimageanalysisdata(String log, bool update = false)
		{
			// Image-analysis data always goes to the main log as a local line.
			writelog(log, update, false);
		}

		/// <summary>
		/// This overload skips the VerboseOn check and writes to lsbLog only, with a
		/// four-digit-year timestamp. New lines always get ListboxColor. The given Brush is applied
		/// only on update, where it replaces the colour of the last line, so a follow-up update
		/// call is what recolours a line.
		/// </summary>
		private void writelog(String log, bool update, Brush LogColor)
		{
			if(InvokeRequired)
			{
				Invoke(new Action<string, bool, Brush>(this.writelog), log, update, LogColor);
				return;
			}

			if(update)
			{
				FASTGlobals.LogColors[FASTGlobals.LogColors.Count - 1] = LogColor;

				lsbLog.Items[lsbLog.Items.Count - 1] = lsbLog.Items[lsbLog.Items.Count - 1]?.ToString() + log;
			}
			else
			{
				log = "[" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "] " + log;
				FASTGlobals.LogColors.Add(FASTGlobals.ListboxColor);
				lsbLog.Items.Add(log);
			}

			lsbLog.Refresh();
			lsbLog.SelectedIndex = lsbLog.Items.Count - 1;
		}

    private void updatemanualexposure(bool IsEnded)
		{
			try
			{
				if(InvokeRequired)
				{
					Invoke(new Action<bool>(this.updatemanualexposure), IsEnded);
					return;
				}

				// Only the end of an exposure has a visible effect, restoring the default cursor.
				// With false, the method only marshals.
				if(IsEnded)
				{
					this.Cursor = Cursors.Default;
				}
			}
			catch(Exception ex)
			{
				Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
			}
		}

		/// <summary>
		/// Flips Visible through reflection on any object that has that property, so each call
		/// toggles the control once. An object without a Visible property makes GetProperty return
		/// null, and the resulting exception is traced.
		/// </summary>
		private void updateblinkcontrol(object Ctrl)
		{
			try
			{
				if(InvokeRequired)
				{
					Invoke(new Action<object>(this.updateblinkcontrol), Ctrl);
					return;
				}
				if((bool)Ctrl.GetType().GetProperty("Visible").GetValue(Ctrl, null))
				{
					Ctrl.GetType().GetProperty("Visible").SetValue(Ctrl, false, null);
				}
				else Ctrl.GetType().GetProperty("Visible").SetValue(Ctrl, true, null);
			}
			catch(Exception ex)
			{
				Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
			}
		}

		private void updatedatagridviewafteresume()
		{
			try
			{
				if(InvokeRequired)
				{
					Invoke(new Action(this.updatedatagridviewafteresume));
					return;
				}
				// The session grid is rebuilt from SessionDataTable on the UI thread.
				filldatagridviewfromdatatable(FASTGlobals.FASTSession.SessionDataTable, dgvSession);
			}
			catch(Exception ex)
			{
				Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
			}
		}
    }
}
