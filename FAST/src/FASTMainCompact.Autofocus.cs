/*
 * Runs the focusing logic of the main form. autofocus reads a stored V-curve of focuser position
 * against HFD, fits a line to each arm plus parabola and polynomial models to estimate best focus,
 * defocuses until the HFD reaches a target, then calls movetobestfocus and averages new
 * measurements. repositioningInsideDefocusArea steps the focuser until HFD falls below the
 * near-focus value. The remaining methods are polling loops and UI helpers that run on worker
 * threads and reach controls through Invoke. State is shared through FASTGlobals and form fields
 * such as _lrleft, _lrright, _xmin and _filenameforautofocuscheckimage.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using FAST.DebayeringWPF;
using FAST.FASTPHD2;
using FASTTools;
using FASTTools.Tools;
using FASTTools.Tools.Extensions;
using FASTTools.Tools.PlateSolve;


namespace FAST
{
    partial class FASTMainCompact
    {
        #region "AUTOFOCUS ROUTINES SECTION" //*******************************************************

#pragma warning disable IDE1006 // Naming Styles
        /// <summary>
        ///     Autofocus
        /// </summary>
        /// <returns>Boolean: true if routines goes fine, otherwise false</returns>
        private bool autofocus()
        {
            // Every failure, including the exceptions thrown below for ROI, defocus or move
            // errors, lands in the catch block, which moves the focuser back to the recorded
            // starting position and returns false.
            try
            {
                // The stopwatch is read only in the elapsed-time log at the end of the success
                // path.
                FASTGlobals.FASTAutofocus.AFElapsed = new Stopwatch();
                FASTGlobals.FASTAutofocus.AFElapsed.Start();
                // Focusing is cleared again on both exits, at the end of the success path and in
                // the catch block.
                FASTGlobals.FASTSession.Focusing = true;
                // Recorded before any focuser move so the catch block can return to it with an
                // absolute move.
                FASTGlobals.FASTAutofocus.FocuserStartingPosition = FASTGlobals.Automation.ASCOMFocuser.Position;
                FASTGlobals.FASTAutofocus.ErrorMessage = string.Empty;
                string userDocumentsPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal).ToString();
                // Creates Documents\FAST\tmpautofocus when it does not exist yet.
                if (!Directory.Exists(userDocumentsPath + @"\FAST\tmpautofocus")) Directory.CreateDirectory(userDocumentsPath + @"\FAST\tmpautofocus");
                // Get best focus from last V-Curve
                double metrics = 0d;
                double deltafocus = 0;
                int targetfocus = 0;
                this.writelog($"> Loading V-Curve: {Path.GetFileNameWithoutExtension(FASTGlobals.FASTAutofocus.VCurvePath)}");
                // Each line of the V-curve file is "position;metric", parsed after
                // FASTReplaceDecSep adjusts the decimal separator. A line with fewer than two
                // fields makes str[1] throw, which aborts the whole autofocus through the catch
                // block.
                var sr = new StreamReader(FASTGlobals.FASTAutofocus.VCurvePath);
                List<string[]> parts = new List<string[]>();
                // Cleared first so points from an earlier run are not mixed into this curve.
                FASTGlobals.FASTAutofocus.VCurvePoints.Clear();
                while (!sr.EndOfStream)
                {
                    var str = sr.ReadLine().Split(separator: new[] { ';' });
                    double y = Convert.ToDouble(str[1].FASTReplaceDecSep());
                    double x = Convert.ToDouble(str[0].FASTReplaceDecSep());
                    // Rows whose metric parses as NaN are dropped, so no point enters the fits
                    // without a usable Y.
                    if (double.IsNaN(y))
                    {
                        continue;
                    }

                    FASTGlobals.FASTAutofocus.VCurvePoints.Add(new FASTGlobals.FASTAutofocus.FPoint(x, y));
                }
                sr.Close();

                // Sorting by position is required: the arm split below relies on indices 0..lidx
                // lying to the left of the minimum in focuser position.
                FASTGlobals.FASTAutofocus.VCurvePoints =
                    FASTGlobals.FASTAutofocus.VCurvePoints.OrderBy(p => p.X).ToList();
                
                // Remove NaN values
                FASTGlobals.FASTAutofocus.VCurvePoints.RemoveAll(p => double.IsNaN(p.Y));

                // lidx is the index of the lowest-HFD point. LINQ OrderBy is stable, so on a tie
                // the point with the smaller position wins. Example: Y values 5, 3, 2, 3, 6 give
                // lidx = 2. An empty curve makes [0] throw and aborts through the catch block.
                var lidx = FASTGlobals.FASTAutofocus.VCurvePoints.IndexOf(FASTGlobals.FASTAutofocus.VCurvePoints
                    .OrderBy(p => p.Y).ToList()[0]);
                // The left arm takes indices 0..lidx inclusive, so it has lidx + 1 points. The
                // minimum point belongs to both arms. With 5 points and lidx = 2, the left arm
                // gets indices 0, 1, 2 and the right arm gets 2, 3, 4 (Count - lidx = 3).
                _lx = new double[lidx + 1];
                _ly = new double[lidx + 1];
                for (var i = 0; i <= lidx; i++) // Left X and left Y vector for linear regression
                {
                    _lx[i] = FASTGlobals.FASTAutofocus.VCurvePoints[i].X;
                    _ly[i] = FASTGlobals.FASTAutofocus.VCurvePoints[i].Y;
                }

                // Fitted on the points up to the minimum, so this line describes how HFD changes
                // on the low-position side of focus.
                _lrleft = new SimpleLinearRegression(_lx,
                    _ly); // Left arm
                // _lx and _ly are reallocated for the right arm. The left-arm values have already
                // been passed to _lrleft.
                _lx = new double[FASTGlobals.FASTAutofocus.VCurvePoints.Count - lidx];
                _ly = new double[FASTGlobals.FASTAutofocus.VCurvePoints.Count - lidx];
                for (var i = lidx; i < FASTGlobals.FASTAutofocus.VCurvePoints.Count; i++) // Right X and right Y vector for linear regression
                {
                    _lx[i - lidx] = FASTGlobals.FASTAutofocus.VCurvePoints[i].X;
                    _ly[i - lidx] = FASTGlobals.FASTAutofocus.VCurvePoints[i].Y;
                }

                _lrright = new SimpleLinearRegression(_lx,
                    _ly); // Right arm
                // The quadratic and polynomial fits use every point of the curve, not a single
                // arm.
                _qx = new double[FASTGlobals.FASTAutofocus.VCurvePoints.Count];
                _qy = new double[FASTGlobals.FASTAutofocus.VCurvePoints.Count];
                for (var i = 0; i < FASTGlobals.FASTAutofocus.VCurvePoints.Count; i++) // X and Y vector for quadratic regression
                {
                    if (double.IsNaN(FASTGlobals.FASTAutofocus.VCurvePoints[i].Y))
                    {
                        continue;
                    }

                    _qx[i] = FASTGlobals.FASTAutofocus.VCurvePoints[i].X;
                    _qy[i] = FASTGlobals.FASTAutofocus.VCurvePoints[i].Y;
                }

                FASTGlobals.FASTAutofocus.QRegression = new QuadraticRegression(_qx,
                    _qy); // Quadratic regression (parabolic interpolation)

                // _ymin is the fitted parabola's value at its vertex XMin.
                _ymin = FASTGlobals.FASTAutofocus.QRegression.ComputeFunction(FASTGlobals.FASTAutofocus.QRegression.XMin);

                // Starts as a large sentinel. If no fit has residuals below it, order keeps the
                // configured PolyOrder.
                double minresiduals = 999999.999;
                int order = FASTGlobals.FASTAutofocus.PolyOrder;
                
                // Select the best polynomial function order
                for (var i = 3; i <= FASTGlobals.FASTAutofocus.PolyOrder; i++)
                {
                    FASTGlobals.FASTAutofocus.NthOrderPolyRegression = new NthOrderPolyRegression(_qx, _qy, i);
                    if (FASTGlobals.FASTAutofocus.NthOrderPolyRegression.Residuals(_qx, _qy) < minresiduals)
                    {
                        minresiduals = FASTGlobals.FASTAutofocus.NthOrderPolyRegression.Residuals(_qx, _qy);
                        order = i;
                    }
                }
                // The chosen order is written back to PolyOrder, so the next call's search loop
                // stops at this order.
                FASTGlobals.FASTAutofocus.PolyOrder = order;

                this.writelog($"> Best polynomial function found: order is {FASTGlobals.FASTAutofocus.PolyOrder}");

                // Two estimates of best focus are possible. One is the X where the two arm lines
                // cross, x = (b2 − b1)/(m1 − m2). Example: left y = −0.01x + 60 and right y =
                // 0.01x − 40 cross at x = 5000. The other is the BestFocus of the polynomial
                // model.
                if (FASTGlobals.FASTAutofocus.LinearInterpolation)
                {
                    // Element 0 of the returned array is taken as the crossing position.
                    _xmin = SimpleLinearRegression.ComputeLineIntersection(_lrleft.Slope,_lrleft.Intercept, _lrright.Slope, _lrright.Intercept)[0]; // Lines intersection
                }
                else
                {
                    _xmin = FASTGlobals.FASTAutofocus.NthOrderPolyRegression.BestFocus; // Polynomial function 
                }


                // The equations are logged only when the message level is exactly "All".
                if (FASTGlobals.FASTAutofocus.MessageType == MessagePriorities.All.ToString())
                {
                    // The sign is printed separately and the intercept as an absolute value, so a
                    // negative intercept reads "- 40" instead of "+ -40".
                    string fc = _lrright.Intercept < 0 ? "-" : "+";
                    string ff = _lrleft.Intercept < 0 ? "-" : "+";
                    this.writelog($"> RL equation y = {(_lrright.Slope).Round(3).FASTToString()}x {fc} {(_lrright.Intercept).Abs().Round(3).FASTToString()} | ");
                    this.writelog($"LL equation y = {(_lrleft.Slope).Round(3).FASTToString()}x {ff} {(_lrleft.Intercept).Abs().Round(3).FASTToString()}", true, false);

                    string a = "";
                    // A coefficient smaller than 0.001 in magnitude would print as 0 after
                    // Round(3), so it is formatted in scientific notation instead. A keeps its own
                    // sign because it leads the equation, while B and C use the separate sign
                    // strings.
                    if (System.Math.Abs(FASTGlobals.FASTAutofocus.QRegression.A) < 0.001)
                    {
                        a = $"{FASTGlobals.FASTAutofocus.QRegression.A: #.###e+0}";
                        a = a.FASTToString();
                    }
                    else a = (FASTGlobals.FASTAutofocus.QRegression.A).Round(3).FASTToString();
                    string b = "";
                    string bs = FASTGlobals.FASTAutofocus.QRegression.B < 0 ? "-" : "+";
                    if (System.Math.Abs(FASTGlobals.FASTAutofocus.QRegression.B) < 0.001)
                    {
                        b = $"{FASTGlobals.FASTAutofocus.QRegression.B.Abs(): #.###e+0}";
                        b = b.FASTToString();
                    }
                    else b = (FASTGlobals.FASTAutofocus.QRegression.B).Abs().Round(3).FASTToString();
                    string c = "";
                    string cs = FASTGlobals.FASTAutofocus.QRegression.C < 0 ? "-" : "+";
                    if (System.Math.Abs(FASTGlobals.FASTAutofocus.QRegression.C) < 0.001)
                    {
                        c = $"{FASTGlobals.FASTAutofocus.QRegression.C.Abs(): #.###e+0}";
                        c = c.FASTToString();
                    }
                    else c = (FASTGlobals.FASTAutofocus.QRegression.C).Abs().Round(3).FASTToString();

                    this.writelog($"> Parabola equation y = {a}x² {bs} {b}x {cs} {c}");
                }

                // Drawing v-curve is true
                _candrawvcurve = true;
                // Setting the flag and invalidating the picture box makes the control repaint with
                // the V-curve.
                pcbVCurve.Invalidate();

                // Compute fine focus
                if (FASTGlobals.FASTAutofocus.ManualNearFocus == 0)
                {
                    // A ManualNearFocus of 0 means automatic. The near-focus HFD is derived from
                    // the parabola and the left arm line, and if that gives NaN it falls back to
                    // half of FARFOCUS.
                    double nearfocushfd = FASTGlobals.FASTAutofocus.QRegression.ComputeNearFocusHFD(_lrleft.Slope, _lrleft.Intercept);
                    FASTGlobals.NEARFOCUS = !double.IsNaN(nearfocushfd) ? nearfocushfd : FASTGlobals.FARFOCUS / 2;
                }
                else FASTGlobals.NEARFOCUS = FASTGlobals.FASTAutofocus.ManualNearFocus;

                this.writelog($"> Near focus is HFD {(Math.Round(FASTGlobals.NEARFOCUS, 2)).FASTToString()} pixels");
                this.writelog($"> Best focus pos. from V-Curve [{(FASTGlobals.FASTAutofocus.LinearInterpolation ? "Line intersection" : $"{FASTGlobals.FASTAutofocus.PolyOrder.ToString()}th Order Polynomial")}]: {(Math.Round(_xmin, 2)).FASTToString()}");
                this.writelog($"> Focuser starting position is: {FASTGlobals.FASTAutofocus.FocuserStartingPosition.ToString()}");
                this.writelog($"> Initial exposure: {FASTGlobals.FASTAutofocus.InitialExposureDuration.FASTToString()}");
                this.writelog($"> Defocusing direction is: {(FASTGlobals.FASTAutofocus.OutDefocusing ? "Out" : "In")}");

                // In single-star mode, settingcameraroi must find a star. On failure the ROI is
                // rotated 180° about the image centre and tried once more. If the retry also
                // fails, the original RoIX and RoIY are restored before throwing. A successful
                // retry keeps the rotated ROI.
                if (!FASTGlobals.FASTAutofocus.FocusOnField)
                {
                    if (!this.settingcameraroi())
                    {
                        int roix = FASTGlobals.FASTAutofocus.RoIX;
                        int roiy = FASTGlobals.FASTAutofocus.RoIY;
                        if (this.rotateAutofocusROI()) //Cannot select star: rotate roi 180 degreees
                        {
                            writelog("> Trying again rotating by 180° the RoI around the centre of the image");
                            writelog($"> New RoIX = {FASTGlobals.FASTAutofocus.RoIX} | New RoIY = {FASTGlobals.FASTAutofocus.RoIY}");
                            if (!this.settingcameraroi())
                            {
                                FASTGlobals.FASTAutofocus.RoIX = roix;
                                FASTGlobals.FASTAutofocus.RoIY = roiy;
                                // The exception carries whatever text ErrorMessage holds at this
                                // point. It was emptied at the start of the run.
                                throw new Exception($"{FASTGlobals.FASTAutofocus.ErrorMessage}");
                            }
                        }
                        else throw new Exception($"{FASTGlobals.FASTAutofocus.ErrorMessage}");
                    }
                }
                else
                {
                    // In field mode the readout is reset to the whole sensor, on the ASCOM camera
                    // or on the MaxIm DL camera interface depending on InterfaceMaximDL. The
                    // exposure is also reset to the initial duration.
                    try
                    {
                        writelog("> Setting the camera to full frame");
                        // The filter name is read from column 1 of the filter-mapping grid row
                        // selected by Mainfilter.
                        writelog($"> Exposing filter: {FASTGlobals.DgvFilterMapping.Rows[FASTGlobals.FASTAutofocus.Mainfilter].Cells[1].Value.ToString()}");
                        FASTGlobals.FASTAutofocus.RecalculatedExposureDuration = FASTGlobals.FASTAutofocus.InitialExposureDuration;
                        if (!FASTGlobals.FASTOptics.InterfaceMaximDL)
                        {
                            FASTGlobals.Automation.ASCOMCamera.StartX = 0;
                            FASTGlobals.Automation.ASCOMCamera.StartY = 0;
                            FASTGlobals.Automation.ASCOMCamera.NumX = FASTGlobals.Automation.ASCOMCamera.CameraXSize;
                            FASTGlobals.Automation.ASCOMCamera.NumY = FASTGlobals.Automation.ASCOMCamera.CameraYSize;
                        }
                        else
                        {
                            FASTGlobals.Automation.Camera.StartX = 0;
                            FASTGlobals.Automation.Camera.StartY = 0;
                            FASTGlobals.Automation.Camera.NumX = FASTGlobals.Automation.Camera.CameraXSize;
                            FASTGlobals.Automation.Camera.NumY = FASTGlobals.Automation.Camera.CameraYSize;
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new Exception($"Error in setting the camera to full frame --> {ex.Message}");
                    }
                    // ReferencePeaks is nulled here and again on both exits of autofocus, so each
                    // field-mode run starts without peaks from a previous run.
                    FASTGlobals.FASTAutofocus.ReferencePeaks = null;
                }

                //Compute defocus hfd target  
                FASTGlobals.DEFOCUSHFDTARGET = FASTGlobals.FASTAutofocus.ManualOutOfFocus == 0
                    ? 1.5 * FASTGlobals.NEARFOCUS
                    : FASTGlobals.FASTAutofocus.ManualOutOfFocus;

                this.writelog($"> Start defocusing: target is HFD = {Math.Round(FASTGlobals.DEFOCUSHFDTARGET, 2).FASTToString()}");

                // Defocusing
                metrics = computemetrics(FASTGlobals.FASTAutofocus.FocusOnField);
                // computemetrics signals failure with -1.
                if (metrics == -1) throw new Exception("metrics computation for defocusing in error");
                // Defocusing happens only when the current HFD is below the target. At or above
                // the target, the focuser is not moved here.
                if (metrics < FASTGlobals.DEFOCUSHFDTARGET)
                {
                    var plus = 0;
                    // The loop continues while the HFD is still below the target and more than 10%
                    // away from it. Example with target 6: HFD 5.2 is 13% off, so the focuser
                    // moves again; HFD 5.5 is 8.3% off, so the loop stops.
                    while (System.Math.Abs(metrics - FASTGlobals.DEFOCUSHFDTARGET) / FASTGlobals.DEFOCUSHFDTARGET > .1 &&
                           metrics < FASTGlobals.DEFOCUSHFDTARGET)
                    {
                        // plus is tested before it is incremented, so at most MAXDEFOCUSATTEMPTS +
                        // 1 moves are made before the exception.
                        if (plus > FASTGlobals.FASTAutofocus.MAXDEFOCUSATTEMPTS)
                            throw new Exception("Unable to defocus. Max. attempts reached");
                        plus++;
                        int deltafoc = 0;

                        // The step count is the HFD gap divided by the slope of the arm on the
                        // chosen side, so its sign follows that slope. The int cast truncates
                        // toward zero. Example: gap 1.0 with right slope 0.01 gives 100 steps.
                        if (FASTGlobals.FASTAutofocus.OutDefocusing)
                        {
                            deltafoc = (int)((FASTGlobals.DEFOCUSHFDTARGET - metrics) / _lrright.Slope);
                        }
                        else
                        {
                            deltafoc = (int)((FASTGlobals.DEFOCUSHFDTARGET - metrics) / _lrleft.Slope);
                        }

                        this.writelog($"> Steps to defocus: {deltafoc.ToString()}");
                        FASTGlobals.Automation.MoveFocuser(deltafoc);
                        metrics = computemetrics(FASTGlobals.FASTAutofocus.FocusOnField);
                        if (metrics == -1) throw new Exception("metrics computation for defocusing in error");
                        // An HFD above twice the target is treated as a lost star, and the run is
                        // aborted.
                        if (metrics > FASTGlobals.DEFOCUSHFDTARGET * 2)
                            throw new Exception("Unable to defocus. Star has been probably lost");
                    }
                }

                Thread.Sleep(100);
                this.writelog("> Defocus done");
                // Inverts the right-arm line, x = (HFD − intercept)/slope, and subtracts the
                // result from the current position. Example: HFD 6, intercept −40, slope 0.01 give
                // x = 4600; at position 4800, deltafocus becomes 200.
                deltafocus = (metrics - _lrright.Intercept) / _lrright.Slope;
                targetfocus = FASTGlobals.Automation.ASCOMFocuser.Position;
                deltafocus = targetfocus - deltafocus;

                //Moving to optimal focus point
                if (!this.movetobestfocus(_xmin))
                {
                    throw new Exception(FASTGlobals.FASTAutofocus.ErrorMessage);
                }            

                this.writelog($"> Taking {FASTGlobals.FASTAutofocus.MetricComputationAttempts} metrics");
                metrics = 0;
                // Sums MetricComputationAttempts measurements and divides by the count. With a
                // count of 0 the loop is skipped and 0/0 stores NaN as the last measured HFD.
                for (var i = 0; i < FASTGlobals.FASTAutofocus.MetricComputationAttempts; i++)
                {
                    metrics += computemetrics(FASTGlobals.FASTAutofocus.FocusOnField);
                }
                
                metrics = metrics / FASTGlobals.FASTAutofocus.MetricComputationAttempts;
                FASTGlobals.FASTAutofocus.LastAutofocusMeasuredHFD = metrics;

                this.writelog($"> Mean HFD = {Math.Round(metrics, 3).FASTToString()}");
                this.writelog($"> Position = {FASTGlobals.Automation.ASCOMFocuser.Position.ToString()}");
                this.writelog("> *** Autofocus ended ***");

                // The confirmation frame is taken only outside an acquisition session. It runs the
                // capture button handler on the UI thread with exposure 3.5 and one frame. The
                // flag is emptied first so the waiting FWHM thread does not pick up the file name
                // of an earlier capture.
                if (FASTGlobals.FASTAutofocus.TakeCheckFrame && !FASTGlobals.FASTSession.SessionRunning)
                {
                    writelog("> Taking a confirmation frame");
                    _filenameforautofocuscheckimage = "";
                    Func<int> funcc = () =>
                    {
                        try
                        {
                            this.nudOSExposure.Value = Convert.ToDecimal(3.5);
                            this.nudOSFrameNumber.Value = 1;
                            this.btnCapture_Click(this.btnCapture, null);
                            return 0;
                        }
                        catch (Exception eee)
                        {
                            Tools.WriteTrace(eee, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                            this.writelog($"> Confirmation frame failed --> {eee.Message}");
                            return 0;
                        }
                    };
                    Invoke(funcc);

                    // computefwhmafterfocus waits on its own thread until the capture path sets
                    // _filenameforautofocuscheckimage.
                    Thread f = new Thread(computefwhmafterfocus);
                    f.Start();
                }
                // The script action flag is released here only when no session is running.
                if (!FASTGlobals.FASTSession.SessionRunning) FASTGlobals.FASTScripting.ScriptActionRunning = false;
                FASTGlobals.FASTSession.Focusing = false;
                FASTGlobals.FASTAutofocus.ReferencePeaks = null;
                writelog($"> FAST Autofocus elapsed: {Math.Round(FASTGlobals.FASTAutofocus.AFElapsed.ElapsedMilliseconds / 1000d, 3).FASTToString()}s");
                // The timestamp is updated only after a successful run.
                FASTGlobals.FASTAutofocus.LastAutofocusTimeStamp = DateTime.Now;
                return true;
            }
            catch (Exception ex)
            {
                // Focusing is cleared before the recovery move. A failure of that move is only
                // traced, so false is still returned.
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                this.writelog("> *** Autofocus ended with errors ***");
                this.writelog($"> Autofocus aborted: {ex.Message}");
                this.writelog($"> Moving to initial focus position: {FASTGlobals.FASTAutofocus.FocuserStartingPosition.ToString()}");
                FASTGlobals.FASTSession.Focusing = false;
                try
                {
                    FASTGlobals.Automation.MoveFocuserAbsolute(FASTGlobals.FASTAutofocus.FocuserStartingPosition);
                }
                catch (Exception e)
                {
                    Tools.WriteTrace(e, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                }

                if (!FASTGlobals.FASTSession.SessionRunning) FASTGlobals.FASTScripting.ScriptActionRunning = false;
                FASTGlobals.FASTAutofocus.ReferencePeaks = null;
                return false;
            }
        }

        /// <summary>
        /// Moves the focuser until the measured HFD falls below NEARFOCUS. The V-curve is loaded,
        /// and a star is selected with RepositionProcedureIsRunning set only around
        /// settingcameraroi. Star detection is judged by NoStarFound, not by the return value of
        /// settingcameraroi. Any failure moves the focuser back to the recorded start position.
        /// </summary>
        private bool repositioningInsideDefocusArea()
        {
            writelog("> *** Starting procedure for focus repositioning inside the defocus area ***");
            FASTGlobals.FASTAutofocus.FocuserStartingPosition = FASTGlobals.Automation.ASCOMFocuser.Position;
            try
            {
                if (!loadVCurve())
                    throw new Exception("Unable to load the V-Curve");
                writelog(
                    $"> Focuser starting position is: {FASTGlobals.FASTAutofocus.FocuserStartingPosition.ToString()}");
                writelog(
                    $"> Initial exposure: {FASTGlobals.FASTAutofocus.InitialExposureDuration.FASTToString()}");
                FASTGlobals.FASTAutofocus.RepositionProcedureIsRunning = true;
                settingcameraroi();
                FASTGlobals.FASTAutofocus.RepositionProcedureIsRunning = false;
                if (FASTGlobals.FASTAutofocus.NoStarFound)
                    throw new Exception("Star detection error");
                // The target here is the near-focus HFD itself, not the 1.5× defocus target used
                // by autofocus.
                var defocushfd = FASTGlobals.NEARFOCUS;
                writelog(
                    $"> Start repositioning inside defocus range: target is HFD = {Math.Round(defocushfd, 2).FASTToString()}");
                writelog($"> Initial focuser position: {FASTGlobals.FASTAutofocus.FocuserStartingPosition}");
                var metrics = computemetrics(false);
                var metrics1 = metrics;
                var reverse = false;
                var loopcount = 0;
                var loopcount1 = 0;
                // n caps the single-step moves: 1.5 × the HFD gap divided by DeltaHFD. Example:
                // HFD 10, target 4 and DeltaHFD 0.5 give 18. Convert.ToInt16 rounds to the nearest
                // integer and throws OverflowException past 32767, which the catch block handles.
                var n = Convert.ToInt16(
                    1.5 * Math.Abs(metrics - defocushfd) / FASTGlobals.FASTAutofocus.DeltaHFD);
                // An HFD more than three times NEARFOCUS is rejected before the focuser moves.
                if (metrics > FASTGlobals.NEARFOCUS * 3) // Out of Range!
                    throw new Exception("Optics are too far from focus point");
                if (metrics > defocushfd)
                {
                    var j = false;
                    var sign = -1;
                    while (!j)
                    {
                        // The baseline metrics is never re-measured. The focuser steps in the
                        // current direction until the HFD differs from the starting value by at
                        // least DeltaHFD/2. loopcount1 is never reset, so at most 11 such moves
                        // happen over the whole procedure.
                        while (Math.Abs(metrics - metrics1) < FASTGlobals.FASTAutofocus.DeltaHFD / 2)
                        {
                            writelog(
                                $"> Backlash clearing. Moving: {(sign < 0 ? "-" : "+")}{FASTGlobals.FASTAutofocus.StepAmplitude.ToString()} steps");
                            FASTGlobals.Automation.MoveFocuser(sign * FASTGlobals.FASTAutofocus.StepAmplitude);
                            metrics1 = computemetrics(false);
                            loopcount1++;
                            if (loopcount1 > 10)
                                throw new Exception("Trials exceeded. Unable to reposition inside the defocus area");
                        }

                        // A rising HFD means the focuser moved away from focus. The direction
                        // flips only once, guarded by reverse, and the next move is twice
                        // StepAmplitude.
                        if (metrics1 > metrics)
                        {
                            if (!reverse)
                            {
                                sign *= -1;
                                reverse = true;
                            }
                            writelog(
                                $"> Moving: {(sign < 0 ? "-" : "+")}{(2 * FASTGlobals.FASTAutofocus.StepAmplitude).ToString()} steps");
                            FASTGlobals.Automation.MoveFocuser(2 * sign * FASTGlobals.FASTAutofocus.StepAmplitude);
                            metrics1 = computemetrics(false);
                        }
                        else if (metrics1 < defocushfd)
                        {
                            j = true;
                        }
                        else
                        {
                            // Otherwise one more step in the same direction, counted against n.
                            FASTGlobals.Automation.MoveFocuser(sign * FASTGlobals.FASTAutofocus.StepAmplitude);
                            metrics1 = computemetrics(false);
                            loopcount++;
                            if (loopcount > n) // To avoid infinite loop
                                throw new Exception(
                                    "Trials exceeded. Unable to reposition inside the defocus area");
                        }
                    }
                }
                else
                {
                    writelog("> *** Focus point is already inside defocus area. Procedure ended ***");
                    // Both successful exits release ScriptActionRunning without checking for a
                    // running session.
                    FASTGlobals.FASTScripting.ScriptActionRunning = false;
                    return true;
                }

                writelog("> *** Focus point is now inside defocus area. Procedure ended ***");
                FASTGlobals.FASTScripting.ScriptActionRunning = false;
                return true;
            }
            catch (Exception er)
            {
                Tools.WriteTrace(er, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                this.writelog($"> Error: {er.Message}");
                this.writelog("> *** Reposition procedure ended with errors ***");
                this.writelog(
                    $"> Moving back to initial position: {FASTGlobals.FASTAutofocus.FocuserStartingPosition}");
                // This recovery move is outside any try, so an exception from it leaves the method
                // instead of returning false.
                FASTGlobals.Automation.MoveFocuserAbsolute(FASTGlobals.FASTAutofocus.FocuserStartingPosition);
                FASTGlobals.FASTScripting.ScriptActionRunning = false;
                return false;
            }
        }
#pragma warning restore IDE1006 // Naming Styles

        /// <summary>
        ///     Compute and update star FWHM after autofocus procedure if check frame is selected
        /// </summary>
        private void computefwhmafterfocus()
        {
            // Waits in a loop without sleeping for up to 50 s for the confirmation capture to
            // publish its file name. It then pauses 500 ms, stores the name in _imagepath and
            // calls computefwhm. A timeout only logs and returns.
            try
            {
                Stopwatch s = new Stopwatch();
                s.Start();
                while (this._filenameforautofocuscheckimage == "")
                {
                    if (s.ElapsedMilliseconds >= 50000)
                    {
                        writelog("> Confirmation frame failed --> Camera not responding");
                        return;
                    }
                }
                Thread.Sleep(500);
                this._imagepath = this._filenameforautofocuscheckimage;
                this.writelog("> FWHM Analysis");
                this.computefwhm();
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
            }
        }

        /// <summary>
        ///     Asynchronous read of PHD2 guiding data and guiding graph drawing. Runs until close request.
        /// </summary>
        /// <param name="GenerateRandomData">Generate random data for debug</param>
        private void readPHD2guidingdata(bool GenerateRandomData = false)
        {
            // Runs forever. Each poll redraws the guide graph from the newest
            // GUIDEMEASURESPERWIDTH entries. Example: 150 entries with a width of 100 start
            // drawing at index 50. Nothing is drawn until the log holds at least two entries.
            var rg = new Random();
            while (true)
            {
                Thread.Sleep(FASTGlobals.FASTPollingFrequencies.ReadPHD2guidingdata);
                if (!GenerateRandomData)
                {
                    try
                    {
                        if (FASTGlobals.PHD2.PHD2Object.GuidingLog.Count > 1)
                        {
                            var index = FASTGlobals.PHD2.PHD2Object.GuidingLog.Count >
                                        FASTGlobals.GUIDEMEASURESPERWIDTH
                                ? FASTGlobals.PHD2.PHD2Object.GuidingLog.Count - FASTGlobals.GUIDEMEASURESPERWIDTH
                                : 0;
                            this.drawguidegraph(index);
                        }
                    }
                    catch (Exception er)
                    {
                        Tools.WriteTrace(er, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                    }
                }
                else
                {
                    // In random mode, dx and dy are uniform in [−1, 1) and are appended to the
                    // same GuidingLog that real data uses.
                    PHD2.PHD2Response a = new PHD2.PHD2Response();
                    a.dx = 2 * rg.NextDouble() - 1;
                    a.dy = 2 * rg.NextDouble() - 1;
                    FASTGlobals.PHD2.PHD2Object.GuidingLog.Add(a);
                    
                    if (FASTGlobals.PHD2.PHD2Object.GuidingLog.Count > 1)
                    {
                        var index = FASTGlobals.PHD2.PHD2Object.GuidingLog.Count >
                                    FASTGlobals.GUIDEMEASURESPERWIDTH
                            ? FASTGlobals.PHD2.PHD2Object.GuidingLog.Count - FASTGlobals.GUIDEMEASURESPERWIDTH
                            : 0;
                        this.drawguidegraph(index);
                    }
                }
            }
            // ReSharper disable once FunctionNeverReturns
        }

        private void displaystarlocation()
        {
        }
        
        /// <summary>
        ///     Drawing the focus star selected
        /// </summary>
        /// <param name="Image">Image of the focus star selected</param>
        private void displayfocusstar(Bitmap Image)
        {
            // Invoke blocks until the UI thread has applied the image. The control keeps the
            // passed Bitmap as its background, so that Bitmap must stay undisposed while it is
            // shown.
            Func<int> d = () =>
            {
                try
                {
                    this.pcbFocuseStar.BackgroundImage = Image;
                    this.pcbFocuseStar.Invalidate();
                }
                catch (Exception ex)
                {
                    Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                }
                return 0;
            };
            this.Invoke(d);
        }

        /// <summary>
        ///     Displaying current focuser position. Runs until close application request.
        /// </summary>
        private void readcurrentposition()
        {
            // Runs forever. The focuser position is read inside the delegate, so the ASCOM call
            // runs on the UI thread. Errors are traced and the loop keeps polling.
            while (true)
            {
                Thread.Sleep(FASTGlobals.FASTPollingFrequencies.Readcurrentposition);
                Func<int> a = () =>
                {
                    try
                    {
                        this.txtFocuserCurrentPosition.Text = FASTGlobals.Automation.ASCOMFocuser.Position.ToString();
                        this.lblLastAutofocusHFDValue.Text =
                            $"{Math.Round(FASTGlobals.FASTAutofocus.LastAutofocusMeasuredHFD, 3).FASTToString()}px";
                    }
                    catch (Exception er)
                    {
                        Tools.WriteTrace(er, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                    }
                    return 0;
                };
                this.Invoke(a);
            }
        }

        /// <summary>
        ///     Checking that Process is still running
        /// </summary>
        /// <param name="Process">Process to check</param>
        private void checkifprocessisrunning(Thread Process)
        {
            // Shows the wait cursor until the given thread ends, then restores the default cursor.
            // Called on the UI thread, the polling loop would block message handling until that
            // thread finished.
            MethodInvoker b = delegate { this.Cursor = Cursors.WaitCursor; };
            this.Invoke(b);
            while (Process.IsAlive) Thread.Sleep(FASTGlobals.FASTPollingFrequencies.Checkifprocessisrunning);
            b = delegate { this.Cursor = Cursors.Default; };
            this.Invoke(b);
        }

        /// <summary>
        ///     Image analysis and FWHM calculation. Runs until an acquisition session is running.
        /// </summary>
        private void imageAnalysis()
        {
            // Does work only when the framing quality check is enabled. Abort is disabled during
            // the FWHM computation and re-enabled after the catch block, so it comes back even
            // when the analysis fails.
            if (FASTGlobals.FASTSession.FramingQualityCheck)
            {
                Func<int> b = () =>
                {
                    this.btnAbort.Enabled = false;
                    return 0;
                };
                Invoke(b);
                try
                {                    
                    computefwhm(.3, FASTGlobals.FASTSession.CurrentImageArray, FASTGlobals.FASTSession.CurrentImageName);
                    // StreamWriter overwrites the file, so each call rewrites every FWHMMeasures
                    // entry as "name;fwhm" with three decimals.
                    StreamWriter sw = new StreamWriter($"{FASTGlobals.FASTSession.SessionPath}\\{FASTGlobals.FASTSession.SessionName}.fastFWHM");
                    foreach (var a in FASTGlobals.FASTSession.FWHMMeasures)
                    {
                        sw.WriteLine($"{a.Imagename};{a.FWHM.Round(3).FASTToString()}");
                    }
                    sw.Close();
                }
                catch (Exception er)
                {
                    Tools.WriteTrace(er, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                }
                b = () =>
                {
                    this.btnAbort.Enabled = true;
                    return 0;
                };
                Invoke(b);
            }
        }

        /// <summary>
        ///     Check if thread is running
        /// </summary>
        private void checkForAutofocusRunning()
        {
            // losttoggle holds the previous poll's finding: whether an autofocus or V-curve thread
            // exists and is alive. One poll after that finding turns false, the stop control is
            // disabled and Abort is called on the thread stored in CheckForAutofocusRunning.
            var losttoggle = true;
            while (true)
            {
                Thread.Sleep(FASTGlobals.FASTPollingFrequencies.CheckForAutofocusRunning);
                try
                {
                    if (!losttoggle)
                    {
                        this.changeSingleControlStatus(this.pcbStopAutofocus, false);
                        FASTGlobals.FASTThreads.CheckForAutofocusRunning.Abort();
                    }
                    losttoggle = (FASTGlobals.FASTThreads.AutoFocus != null || FASTGlobals.FASTThreads.VCurve != null);
                    if (losttoggle == false)
                        continue;
                    // When both threads are set, the autofocus thread is the one watched.
                    var thread = FASTGlobals.FASTThreads.AutoFocus ?? FASTGlobals.FASTThreads.VCurve;
                    losttoggle = thread.IsAlive;
                }
                catch (Exception er)
                {
                    Tools.WriteTrace(er, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                }
            }
            // ReSharper disable once FunctionNeverReturns
        }
    }
    #endregion //*********************************************************************************

}
