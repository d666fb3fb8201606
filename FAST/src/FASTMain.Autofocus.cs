/*
 * Runs the focuser autofocus and the repositioning procedure, and several polling loops that keep
 * the main window up to date. autofocus reads a V-curve file of position and measure pairs, fits a
 * line to each arm of the V, a parabola and polynomials to the whole curve, and takes a best-focus
 * position from them. It then defocuses until the HFD reaches a target, calls movetobestfocus and
 * averages the final measurements. repositioningInsideDefocusArea steps the focuser until the HFD
 * falls below NEARFOCUS. State is shared through FASTGlobals and form fields such as _lrleft,
 * _lrright and _xmin, and worker threads reach the controls only through Invoke.
 */
using ASCOM.DriverAccess;
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Telegram.Bot.Types;

namespace FAST
{
    public partial class FASTMain : Form
    {
        /// <summary>
        /// Returns true on success. Any exception is traced and logged, the focuser is moved back
        /// to the position saved at the start, ReferencePeaks is cleared and false is returned.
        /// </summary>
        private bool autofocus()
        {
            bool result;
            try
            {
                // A fresh stopwatch is started for each run, so the elapsed time logged at the end
                // covers only this run.
                FASTGlobals.FASTAutofocus.AFElapsed = new Stopwatch();
                FASTGlobals.FASTAutofocus.AFElapsed.Start();
                // Focusing is reset to false on both the success path and the error path.
                FASTGlobals.FASTSession.Focusing = true;
                // The starting position is saved before anything moves, so the catch block can
                // always return the focuser to it.
                FASTGlobals.FASTAutofocus.FocuserStartingPosition = FASTGlobals.Automation.ASCOMFocuser.Position;
                FASTGlobals.FASTAutofocus.ErrorMessage = string.Empty;

                // The tmpautofocus folder under the user's Personal (Documents) folder is created
                // if it is missing.
                string documentsPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                if (!Directory.Exists(documentsPath + "\\FAST\\tmpautofocus"))
                    Directory.CreateDirectory(documentsPath + "\\FAST\\tmpautofocus");

                double hfd = 0d;

                writelog(string.Format("> Loading V-Curve: {0}", Path.GetFileNameWithoutExtension(FASTGlobals.FASTAutofocus.VCurvePath)), false, false);
                FASTGlobals.FASTAutofocus.VCurvePoints.Clear();
                // Each line must be "position;measure", with the position in field 0 and the
                // measure in field 1, both passed through FASTReplaceDecSep before conversion. For
                // example "12500;3.42" becomes point (12500, 3.42). A line with no ';' throws here
                // and aborts the whole autofocus.
                using (StreamReader reader = new StreamReader(FASTGlobals.FASTAutofocus.VCurvePath))
                {
                    while (!reader.EndOfStream)
                    {
                        string[] fields = reader.ReadLine().Split(new char[] { ';' });
                        double measure = Convert.ToDouble(fields[1].FASTReplaceDecSep());
                        double position = Convert.ToDouble(fields[0].FASTReplaceDecSep());
                        // Rows whose measure is NaN are skipped, so they reach neither the list
                        // box nor the fits.
                        if (!double.IsNaN(measure))
                        {
                            updatepointlistbox(string.Format("Pos. {0} {1}: {2}", position, FASTGlobals.FASTAutofocus.HFD ? "HFD" : "FWHM", Math.Round(measure, 3).ToString()));
                            FASTGlobals.FASTAutofocus.VCurvePoints.Add(new FASTGlobals.FASTAutofocus.FPoint(position, measure));
                        }
                    }
                }

                // Sorting by position makes list order follow focuser order, so the index of the
                // minimum splits the curve into a left arm and a right arm.
                FASTGlobals.FASTAutofocus.VCurvePoints = FASTGlobals.FASTAutofocus.VCurvePoints.OrderBy(p => p.X).ToList();
                FASTGlobals.FASTAutofocus.VCurvePoints.RemoveAll(p => double.IsNaN(p.Y));

                // This is the index of the point with the lowest measure. With positions 100..500
                // and measures 5, 3, 1.5, 3.2, 5.1 it is 2. An empty V-curve throws here because
                // the list has no element 0.
                int minIndex = FASTGlobals.FASTAutofocus.VCurvePoints.IndexOf(FASTGlobals.FASTAutofocus.VCurvePoints.OrderBy(p => p.Y).ToList()[0]);

                // The left arm holds points 0 to minIndex inclusive, so minIndex + 1 values:
                // positions 100, 200 and 300 in the example above.
                _lx = new double[minIndex + 1];
                _ly = new double[minIndex + 1];
                for (int i = 0; i <= minIndex; i++)
                {
                    _lx[i] = FASTGlobals.FASTAutofocus.VCurvePoints[i].X;
                    _ly[i] = FASTGlobals.FASTAutofocus.VCurvePoints[i].Y;
                }
                _lrleft = new FASTTools.Tools.SimpleLinearRegression(_lx, _ly);

                // The right arm starts again at minIndex, so the minimum point belongs to both
                // fits: positions 300, 400 and 500 in the example.
                _lx = new double[FASTGlobals.FASTAutofocus.VCurvePoints.Count - minIndex];
                _ly = new double[FASTGlobals.FASTAutofocus.VCurvePoints.Count - minIndex];
                for (int j = minIndex; j < FASTGlobals.FASTAutofocus.VCurvePoints.Count; j++)
                {
                    _lx[j - minIndex] = FASTGlobals.FASTAutofocus.VCurvePoints[j].X;
                    _ly[j - minIndex] = FASTGlobals.FASTAutofocus.VCurvePoints[j].Y;
                }
                _lrright = new FASTTools.Tools.SimpleLinearRegression(_lx, _ly);

                // The quadratic and polynomial fits both use every remaining point.
                _qx = new double[FASTGlobals.FASTAutofocus.VCurvePoints.Count];
                _qy = new double[FASTGlobals.FASTAutofocus.VCurvePoints.Count];
                for (int idx = 0; idx < FASTGlobals.FASTAutofocus.VCurvePoints.Count; idx++)
                {
                    if (!double.IsNaN(FASTGlobals.FASTAutofocus.VCurvePoints[idx].Y))
                    {
                        _qx[idx] = FASTGlobals.FASTAutofocus.VCurvePoints[idx].X;
                        _qy[idx] = FASTGlobals.FASTAutofocus.VCurvePoints[idx].Y;
                    }
                }
                FASTGlobals.FASTAutofocus.QRegression = new FASTTools.Tools.QuadraticRegression(_qx, _qy);
                // _ymin is the parabola's value at its own vertex XMin.
                _ymin = FASTGlobals.FASTAutofocus.QRegression.ComputeFunction(FASTGlobals.FASTAutofocus.QRegression.XMin);

                // Orders 3 up to PolyOrder inclusive are tried, and the order with the smallest
                // Residuals is kept. The winner is written back into PolyOrder, so the next run
                // searches no higher than this result. If PolyOrder is below 3, the loop does not
                // run and NthOrderPolyRegression keeps its earlier value.
                double bestResiduals = 999999.999;
                int bestOrder = FASTGlobals.FASTAutofocus.PolyOrder;
                for (int order = 3; order <= FASTGlobals.FASTAutofocus.PolyOrder; order++)
                {
                    FASTGlobals.FASTAutofocus.NthOrderPolyRegression = new FASTTools.Tools.NthOrderPolyRegression(_qx, _qy, order);
                    if (FASTGlobals.FASTAutofocus.NthOrderPolyRegression.Residuals(_qx, _qy) < bestResiduals)
                    {
                        bestResiduals = FASTGlobals.FASTAutofocus.NthOrderPolyRegression.Residuals(_qx, _qy);
                        bestOrder = order;
                    }
                }
                FASTGlobals.FASTAutofocus.PolyOrder = bestOrder;
                writelog(string.Format("> Best polynomial function found: order is {0}", FASTGlobals.FASTAutofocus.PolyOrder), false, false);

                // With linear interpolation, best focus is the x of the crossing of the two arm
                // lines. For example, left y = -0.01x + 5 and right y = 0.01x - 1 meet at x = 300.
                if (FASTGlobals.FASTAutofocus.LinearInterpolation)
                    _xmin = FASTTools.Tools.SimpleLinearRegression.ComputeLineIntersection(_lrleft.Slope, _lrleft.Intercept, _lrright.Slope, _lrright.Intercept)[0];
                else
                    _xmin = FASTGlobals.FASTAutofocus.NthOrderPolyRegression.BestFocus;

                // The equations are logged only when the message priority setting equals the name
                // of the Debug enum value.
                if (FASTGlobals.FASTAutofocus.MessageType == FASTTools.Tools.PlateSolve.MessagePriorities.Debug.ToString())
                {
                    // The sign and the absolute intercept are written separately, so the log reads
                    // "y = 0.01x - 1" and not "+ -1".
                    string rightSign = _lrright.Intercept < 0d ? "-" : "+";
                    string leftSign = _lrleft.Intercept < 0d ? "-" : "+";
                    writelog(string.Format("> RL equation y = {0}x {1} {2} | ", Math.Round(_lrright.Slope, 3).FASTToString(), rightSign, Math.Round(Math.Abs(_lrright.Intercept), 3).FASTToString()), false, false);
                    writelog(string.Format("LL equation y = {0}x {1} {2}", Math.Round(_lrleft.Slope, 3).FASTToString(), leftSign, Math.Round(Math.Abs(_lrleft.Intercept), 3).FASTToString()), true, false);

                    string aCoeff;
                    // A coefficient whose magnitude is below 0.001 is written in exponent form,
                    // because rounding to 3 decimals would print it as 0. A keeps its own sign
                    // because it is the leading term.
                    if (Math.Abs(FASTGlobals.FASTAutofocus.QRegression.A) < 0.001)
                    {
                        aCoeff = string.Format("{0: #.###e+0}", FASTGlobals.FASTAutofocus.QRegression.A);
                        aCoeff = aCoeff.FASTToString();
                    }
                    else
                        aCoeff = Math.Round(FASTGlobals.FASTAutofocus.QRegression.A, 3).FASTToString();

                    string bCoeff;
                    string bSign = FASTGlobals.FASTAutofocus.QRegression.B < 0d ? "-" : "+";
                    if (Math.Abs(FASTGlobals.FASTAutofocus.QRegression.B) < 0.001)
                    {
                        bCoeff = string.Format("{0: #.###e+0}", Math.Abs(FASTGlobals.FASTAutofocus.QRegression.B));
                        bCoeff = bCoeff.FASTToString();
                    }
                    else
                        bCoeff = Math.Round(Math.Abs(FASTGlobals.FASTAutofocus.QRegression.B), 3).FASTToString();

                    string cCoeff;
                    string cSign = FASTGlobals.FASTAutofocus.QRegression.C < 0d ? "-" : "+";
                    if (Math.Abs(FASTGlobals.FASTAutofocus.QRegression.C) < 0.001)
                    {
                        cCoeff = string.Format("{0: #.###e+0}", Math.Abs(FASTGlobals.FASTAutofocus.QRegression.C));
                        cCoeff = cCoeff.FASTToString();
                    }
                    else
                        cCoeff = Math.Round(Math.Abs(FASTGlobals.FASTAutofocus.QRegression.C), 3).FASTToString();

                    writelog(string.Format("> Parabola equation y = {0}x² {1} {2}x {3} {4}", new object[] { aCoeff, bSign, bCoeff, cSign, cCoeff }), false, false);
                }

                // This allows the V-curve to be painted and asks pcbVCurve to repaint with the new
                // fits.
                _candrawvcurve = true;
                pcbVCurve.Invalidate();

                // A ManualNearFocus of 0 means automatic. The parabola and the left line give
                // NEARFOCUS, and if that is NaN it falls back to half of FARFOCUS, for example 12
                // gives 6.
                if (FASTGlobals.FASTAutofocus.ManualNearFocus == 0d)
                {
                    if (!double.IsNaN(FASTGlobals.FASTAutofocus.QRegression.ComputeNearFocusHFD(_lrleft.Slope, _lrleft.Intercept)))
                        FASTGlobals.NEARFOCUS = FASTGlobals.FASTAutofocus.QRegression.ComputeNearFocusHFD(_lrleft.Slope, _lrleft.Intercept);
                    else
                        FASTGlobals.NEARFOCUS = FASTGlobals.FARFOCUS / 2d;
                }
                else
                    FASTGlobals.NEARFOCUS = FASTGlobals.FASTAutofocus.ManualNearFocus;

                writelog(string.Format("> Near focus is HFD {0} pixels", Math.Round(FASTGlobals.NEARFOCUS, 2).FASTToString()), false, false);
                writelog(string.Format("> Best focus pos. from V-Curve [{0}]: {1}", FASTGlobals.FASTAutofocus.LinearInterpolation ? "Line intersection" : string.Format("{0}th Order Polynomial", FASTGlobals.FASTAutofocus.PolyOrder.ToString()), Math.Round(_xmin, 2).FASTToString()), false, false);
                writelog(string.Format("> Focuser starting position is: {0}", FASTGlobals.FASTAutofocus.FocuserStartingPosition.ToString()), false, false);
                writelog(string.Format("> Initial exposure: {0}", FASTGlobals.FASTAutofocus.InitialExposureDuration.FASTToString()), false, false);
                writelog(string.Format("> Defocusing direction is: {0}", FASTGlobals.FASTAutofocus.OutDefocusing ? "Out" : "In"), false, false);

                // Without focus-on-field, a region of interest around a star is used. If setting
                // it fails, the RoI is rotated 180° about the image centre and tried once more.
                if (!FASTGlobals.FASTAutofocus.FocusOnField)
                {
                    if (!settingcameraroi())
                    {
                        int savedRoIX = FASTGlobals.FASTAutofocus.RoIX;
                        int savedRoIY = FASTGlobals.FASTAutofocus.RoIY;
                        if (rotateAutofocusROI())
                        {
                            writelog("> Trying again rotating by 180° the RoI around the centre of the image", false, false);
                            writelog(string.Format("> New RoIX = {0} | New RoIY = {1}", FASTGlobals.FASTAutofocus.RoIX, FASTGlobals.FASTAutofocus.RoIY), false, false);
                            if (!settingcameraroi())
                            {
                                // The RoI coordinates are restored before throwing, so a failed
                                // retry leaves the configured RoI as it was.
                                FASTGlobals.FASTAutofocus.RoIX = savedRoIX;
                                FASTGlobals.FASTAutofocus.RoIY = savedRoIY;
                                throw new Exception(string.Format("{0}", FASTGlobals.FASTAutofocus.ErrorMessage));
                            }
                        }
                        else
                            throw new Exception(string.Format("{0}", FASTGlobals.FASTAutofocus.ErrorMessage));
                    }
                }
                else
                {
                    // With focus-on-field, the whole sensor is exposed. The camera object is the
                    // ASCOM one unless InterfaceMaximDL is set, and any error is rethrown with a
                    // prefix that names this step.
                    try
                    {
                        writelog("> Setting the camera to full frame", false, false);
                        // The filter name is read from column 1 of the filter-mapping row indexed
                        // by Mainfilter.
                        writelog(string.Format("> Exposing filter: {0}", FASTGlobals.DgvFilterMapping.Rows[FASTGlobals.FASTAutofocus.Mainfilter].Cells[1].Value.ToString()), false, false);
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
                        throw new Exception(string.Format("Error in setting the camera to full frame --> {0}", ex.Message));
                    }
                    // ReferencePeaks is cleared so that field metrics start with no reference from
                    // an earlier run.
                    FASTGlobals.FASTAutofocus.ReferencePeaks = null;
                }

                // A ManualOutOfFocus of 0 means automatic, and the target is then 1.5 × NEARFOCUS.
                // For example, NEARFOCUS 4 gives a target HFD of 6.
                if (FASTGlobals.FASTAutofocus.ManualOutOfFocus == 0d)
                    FASTGlobals.DEFOCUSHFDTARGET = 1.5 * FASTGlobals.NEARFOCUS;
                else
                    FASTGlobals.DEFOCUSHFDTARGET = FASTGlobals.FASTAutofocus.ManualOutOfFocus;

                writelog(string.Format("> Start defocusing: target is HFD = {0}", Math.Round(FASTGlobals.DEFOCUSHFDTARGET, 2).FASTToString()), false, false);
                // computemetrics returns -1 when it fails, and that aborts the run.
                hfd = computemetrics(FASTGlobals.FASTAutofocus.FocusOnField);
                if (hfd == -1d) throw new Exception("metrics computation for defocusing in error");

                // Defocusing runs only when the star is sharper than the target. If the HFD is
                // already at or above the target, the run goes straight to the approach.
                if (hfd < FASTGlobals.DEFOCUSHFDTARGET)
                {
                    int attempts = 0;
                    // The loop stops once the HFD is within 10% of the target or above it. With a
                    // target of 6, an HFD of 5.5 gives 0.083 and stops the loop, while an HFD of 4
                    // gives 0.33 and continues it.
                    while (Math.Abs(hfd - FASTGlobals.DEFOCUSHFDTARGET) / FASTGlobals.DEFOCUSHFDTARGET > 0.1 && hfd < FASTGlobals.DEFOCUSHFDTARGET)
                    {
                        // The count is checked before it is incremented, so up to
                        // MAXDEFOCUSATTEMPTS + 1 moves are made before the error.
                        if (attempts > FASTGlobals.FASTAutofocus.MAXDEFOCUSATTEMPTS) throw new Exception("Unable to defocus. Max. attempts reached");
                        attempts++;
                        int steps;
                        // The step count is the HFD gap divided by the slope of the arm on the
                        // chosen side, and the cast truncates toward zero. With a target of 6 and
                        // an HFD of 4, a right slope of 0.01 gives +200 steps and a left slope of
                        // -0.01 gives -200, so the sign of the slope sets the direction.
                        if (FASTGlobals.FASTAutofocus.OutDefocusing)
                            steps = (int)((FASTGlobals.DEFOCUSHFDTARGET - hfd) / _lrright.Slope);
                        else
                            steps = (int)((FASTGlobals.DEFOCUSHFDTARGET - hfd) / _lrleft.Slope);
                        writelog(string.Format("> Steps to defocus: {0}", steps.ToString()), false, false);
                        FASTGlobals.Automation.MoveFocuser(steps);
                        hfd = computemetrics(FASTGlobals.FASTAutofocus.FocusOnField);
                        if (hfd == -1d) throw new Exception("metrics computation for defocusing in error");
                        // An HFD above twice the target is treated as a lost star, and the run
                        // aborts.
                        if (hfd > FASTGlobals.DEFOCUSHFDTARGET * 2d) throw new Exception("Unable to defocus. Star has been probably lost");
                    }
                }

                Thread.Sleep(100);
                writelog("> Defocus done", false, false);

                // movetobestfocus performs the approach to _xmin. When it fails, it leaves the
                // reason in ErrorMessage.
                if (!movetobestfocus(_xmin))
                    throw new Exception(FASTGlobals.FASTAutofocus.ErrorMessage);

                writelog(string.Format("> Taking {0} metrics", FASTGlobals.FASTAutofocus.MetricComputationAttempts), false, false);
                hfd = 0d;
                // The final HFD is the mean of MetricComputationAttempts measurements. If the
                // count is 0, the double division 0/0 stores NaN.
                for (int n = 0; n < FASTGlobals.FASTAutofocus.MetricComputationAttempts; n++)
                    hfd += computemetrics(FASTGlobals.FASTAutofocus.FocusOnField);
                hfd /= FASTGlobals.FASTAutofocus.MetricComputationAttempts;
                FASTGlobals.FASTAutofocus.LastAutofocusMeasuredHFD = hfd;

                writelog(string.Format("> Mean HFD = {0}", Math.Round(hfd, 3).FASTToString()), false, false);
                writelog(string.Format("> Position = {0}", FASTGlobals.Automation.ASCOMFocuser.Position.ToString()), false, false);
                writelog("> *** Autofocus ended ***", false, false);

                // A confirmation frame is taken only outside a running session. The filename field
                // is emptied first, so the waiting thread waits for this frame's file and not an
                // earlier one.
                if (FASTGlobals.FASTAutofocus.TakeCheckFrame && !FASTGlobals.FASTSession.SessionRunning)
                {
                    writelog("> Taking a confirmation frame", false, false);
                    _filenameforautofocuscheckimage = "";
                    // Invoke runs the capture synchronously on the UI thread. It sets the exposure
                    // control to 3.5 and the frame count to 1, then fires the capture button's
                    // handler.
                    Func<int> confirmationFrame = () =>
                    {
                        try
                        {
                            nudOSExposure.Value = Convert.ToDecimal(3.5);
                            nudOSFrameNumber.Value = decimal.One;
                            tsbCapture_Click(tsbCapture, null);
                            return 0;
                        }
                        catch (Exception ex)
                        {
                            FASTTools.Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                            writelog(string.Format("> Confirmation frame failed --> {0}", ex.Message), false, false);
                            // Both branches return 0 because Invoke needs a delegate with a
                            // result. A failed capture is only logged and does not fail the
                            // autofocus.
                            return 0;
                        }
                    };
                    this.Invoke(confirmationFrame);
                    // computefwhmafterfocus runs on its own thread, so autofocus finishes without
                    // waiting for the image.
                    Thread fwhmThread = new Thread(new ThreadStart(computefwhmafterfocus));
                    fwhmThread.Start();
                }

                // ScriptActionRunning is cleared here only when no session is running.
                if (!FASTGlobals.FASTSession.SessionRunning) FASTGlobals.FASTScripting.ScriptActionRunning = false;
                FASTGlobals.FASTSession.Focusing = false;
                FASTGlobals.FASTAutofocus.ReferencePeaks = null;
                writelog(string.Format("> FAST Autofocus elapsed: {0}s", Math.Round(FASTGlobals.FASTAutofocus.AFElapsed.ElapsedMilliseconds / 1000d, 3).FASTToString()), false, false);
                // The timestamp is updated only on success. The error path leaves the previous
                // value.
                FASTGlobals.FASTAutofocus.LastAutofocusTimeStamp = DateTime.Now;
                result = true;
            }
            catch (Exception ex)
            {
                FASTTools.Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                writelog("> *** Autofocus ended with errors ***", false, false);
                writelog(string.Format("> Autofocus aborted: {0}", ex.Message), false, false);
                writelog(string.Format("> Moving to initial focus position: {0}", FASTGlobals.FASTAutofocus.FocuserStartingPosition.ToString()), false, false);
                FASTGlobals.FASTSession.Focusing = false;
                // The move back is wrapped on its own, so a focuser error here is traced and false
                // is still returned.
                try
                {
                    FASTGlobals.Automation.MoveFocuserAbsolute(FASTGlobals.FASTAutofocus.FocuserStartingPosition);
                }
                catch (Exception moveEx)
                {
                    FASTTools.Tools.WriteTrace(moveEx, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                }
                if (!FASTGlobals.FASTSession.SessionRunning) FASTGlobals.FASTScripting.ScriptActionRunning = false;
                FASTGlobals.FASTAutofocus.ReferencePeaks = null;
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Returns true if the HFD ends below NEARFOCUS or was already below it. On any error the
        /// focuser returns to its starting position and false is returned. The result of
        /// settingcameraroi is ignored, and NoStarFound decides instead whether a star was found.
        /// </summary>
        private bool repositioningInsideDefocusArea()
        {
            writelog("> *** Starting procedure for focus repositioning inside the defocus area ***", false, false);
            FASTGlobals.FASTAutofocus.FocuserStartingPosition = FASTGlobals.Automation.ASCOMFocuser.Position;
            try
            {
                if (!loadVCurve()) throw new Exception("Unable to load the V-Curve");
                writelog(string.Format("> Focuser starting position is: {0}", FASTGlobals.FASTAutofocus.FocuserStartingPosition.ToString()), false, false);
                writelog(string.Format("> Initial exposure: {0}", FASTGlobals.FASTAutofocus.InitialExposureDuration.FASTToString()), false, false);

                // RepositionProcedureIsRunning is true only for the duration of settingcameraroi.
                FASTGlobals.FASTAutofocus.RepositionProcedureIsRunning = true;
                settingcameraroi();
                FASTGlobals.FASTAutofocus.RepositionProcedureIsRunning = false;
                if (FASTGlobals.FASTAutofocus.NoStarFound) throw new Exception("Star detection error");

                double target = FASTGlobals.NEARFOCUS;
                writelog(string.Format("> Start repositioning inside defocus range: target is HFD = {0}", Math.Round(target, 2).FASTToString()), false, false);
                writelog(string.Format("> Initial focuser position: {0}", FASTGlobals.FASTAutofocus.FocuserStartingPosition), false, false);

                double startHfd = computemetrics(false);
                double currentHfd = startHfd;
                bool directionInverted = false;
                int moves = 0;
                int backlashMoves = 0;
                // The move budget is 1.5 × the HFD gap ÷ DeltaHFD, rounded by Convert.ToInt16. For
                // example, a start of 10, a target of 4 and a DeltaHFD of 1 give 9. A DeltaHFD of
                // 0 gives infinity, which throws OverflowException and leads to the move back.
                int maxMoves = Convert.ToInt16(1.5 * Math.Abs(startHfd - target) / FASTGlobals.FASTAutofocus.DeltaHFD);

                // A start HFD above 3 × NEARFOCUS is rejected before any move.
                if (startHfd > FASTGlobals.NEARFOCUS * 3d) throw new Exception("Optics are too far from focus point");

                if (startHfd > target)
                {
                    bool done = false;
                    // The first moves use negative steps.
                    int direction = -1;
                    while (!done)
                    {
                        // Backlash clearing repeats single StepAmplitude moves until the HFD
                        // differs from the start by at least DeltaHFD/2. backlashMoves is never
                        // reset, so the 11th backlash move in the whole procedure throws.
                        while (Math.Abs(startHfd - currentHfd) < FASTGlobals.FASTAutofocus.DeltaHFD / 2d)
                        {
                            writelog(string.Format("> Backlash clearing. Moving: {0}{1} steps", direction < 0 ? "-" : "+", FASTGlobals.FASTAutofocus.StepAmplitude.ToString()), false, false);
                            FASTGlobals.Automation.MoveFocuser(direction * FASTGlobals.FASTAutofocus.StepAmplitude);
                            currentHfd = computemetrics(false);
                            backlashMoves++;
                            if (backlashMoves > 10) throw new Exception("Trials exceeded. Unable to reposition inside the defocus area");
                        }
                        // A larger HFD means the focuser moved away from focus. The direction is
                        // flipped only once, then a double step is made: with a StepAmplitude of
                        // 50, that is -50 and then +100.
                        if (currentHfd > startHfd)
                        {
                            if (!directionInverted)
                            {
                                direction *= -1;
                                directionInverted = true;
                            }
                            writelog(string.Format("> Moving: {0}{1} steps", direction < 0 ? "-" : "+", (2 * FASTGlobals.FASTAutofocus.StepAmplitude).ToString()), false, false);
                            FASTGlobals.Automation.MoveFocuser(2 * direction * FASTGlobals.FASTAutofocus.StepAmplitude);
                            currentHfd = computemetrics(false);
                        }
                        else if (currentHfd < target)
                            done = true;
                        else
                        {
                            // A plain single step toward focus counts against maxMoves. Only these
                            // steps are counted.
                            FASTGlobals.Automation.MoveFocuser(direction * FASTGlobals.FASTAutofocus.StepAmplitude);
                            currentHfd = computemetrics(false);
                            moves++;
                            if (moves > maxMoves) throw new Exception("Trials exceeded. Unable to reposition inside the defocus area");
                        }
                    }
                }
                else
                {
                    // No move is made when the start HFD is already at or below the target.
                    writelog("> *** Focus point is already inside defocus area. Procedure ended ***", false, false);
                    FASTGlobals.FASTScripting.ScriptActionRunning = false;
                    return true;
                }
                writelog("> *** Focus point is now inside defocus area. Procedure ended ***", false, false);
                FASTGlobals.FASTScripting.ScriptActionRunning = false;
                return true;
            }
            catch (Exception ex)
            {
                FASTTools.Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                writelog(string.Format("> Error: {0}", ex.Message), false, false);
                writelog("> *** Reposition procedure ended with errors ***", false, false);
                writelog(string.Format("> Moving back to initial position: {0}", FASTGlobals.FASTAutofocus.FocuserStartingPosition), false, false);
                FASTGlobals.Automation.MoveFocuserAbsolute(FASTGlobals.FASTAutofocus.FocuserStartingPosition);
                FASTGlobals.FASTScripting.ScriptActionRunning = false;
                return false;
            }
        }

        /// <summary>
        /// Polls _filenameforautofocuscheckimage in a tight loop without sleeping until it is
        /// non-empty. It gives up after 50 s, then runs computefwhm on that image through
        /// _imagepath.
        /// </summary>
        private void computefwhmafterfocus()
        {
            try
            {
                Stopwatch watch = new Stopwatch();
                watch.Start();
                while (_filenameforautofocuscheckimage == "")
                {
                    if (watch.ElapsedMilliseconds >= 50000L)
                    {
                        writelog("> Confirmation frame failed --> Camera not responding", false, false);
                        return;
                    }
                }
                Thread.Sleep(500);
                _imagepath = _filenameforautofocuscheckimage;
                writelog("> FWHM Analysis", false, false);
                computefwhm();
            }
            catch (Exception ex)
            {
                FASTTools.Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
            }
        }

        /// <summary>
        /// Runs forever on a worker thread. After each polling interval, it redraws the guide graph
        /// when the PHD2 log holds at least two entries.
        /// </summary>
        private void readPHD2guidingdata()
        {
            while (true)
            {
                Thread.Sleep(FASTGlobals.FASTPollingFrequencies.ReadPHD2guidingdata);
                try
                {
                    if (FASTGlobals.PHD2.PHD2Object.GuidingLog.Count > 1)
                    {
                        // Only the last 22 entries are drawn: a count of 30 gives a start index of
                        // 8, and a count of 10 gives 0.
                        int startIndex = FASTGlobals.PHD2.PHD2Object.GuidingLog.Count > 22 ? FASTGlobals.PHD2.PHD2Object.GuidingLog.Count - 22 : 0;
                        drawguidegraph(startIndex);
                    }
                }
                catch (Exception ex)
                {
                    FASTTools.Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                }
            }
        }

        private void displaystarlocation()
        {
        }

        /// <summary>
        /// Sets the bitmap as the star preview's background on the UI thread. Invoke blocks the
        /// caller until it is done, and errors are only traced.
        /// </summary>
        private void displayfocusstar(Bitmap Image)
        {
            Func<int> show = () =>
            {
                try
                {
                    pcbFocuseStar.BackgroundImage = Image;
                    pcbFocuseStar.Invalidate();
                }
                catch (Exception ex)
                {
                    FASTTools.Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                }
                return 0;
            };
            this.Invoke(show);
        }

        /// <summary>
        /// Runs forever. After each interval it shows the focuser position and the last autofocus
        /// HFD, rounded to 3 decimals with "px", on the UI thread.
        /// </summary>
        private void readcurrentposition()
        {
            while (true)
            {
                Thread.Sleep(FASTGlobals.FASTPollingFrequencies.Readcurrentposition);
                Func<int> update = () =>
                {
                    try
                    {
                        txtFocuserCurrentPosition.Text = FASTGlobals.Automation.ASCOMFocuser.Position.ToString();
                        lblLastAutofocusHFDValue.Text = string.Format("{0}px", Math.Round(FASTGlobals.FASTAutofocus.LastAutofocusMeasuredHFD, 3).FASTToString());
                    }
                    catch (Exception ex)
                    {
                        FASTTools.Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                    }
                    return 0;
                };
                this.Invoke(update);
            }
        }

        /// <summary>
        /// Shows the wait cursor while the given thread is alive, polling at the configured
        /// interval, then restores the default cursor. The caller is blocked until that thread
        /// ends.
        /// </summary>
        private void checkifprocessisrunning(Thread Process)
        {
            MethodInvoker setCursor = () =>
            {
                this.Cursor = Cursors.WaitCursor;
            };
            this.Invoke(setCursor);
            while (Process.IsAlive)
                Thread.Sleep(FASTGlobals.FASTPollingFrequencies.Checkifprocessisrunning);
            setCursor = () =>
            {
                this.Cursor = Cursors.Default;
            };
            this.Invoke(setCursor);
        }

        /// <summary>
        /// Does nothing unless FramingQualityCheck is set. Abort is disabled while computefwhm runs
        /// and is enabled again even if it throws.
        /// </summary>
        private void imageAnalysis()
        {
            if (FASTGlobals.FASTSession.FramingQualityCheck)
            {
                Func<int> setAbort = () =>
                {
                    btnAbort.Enabled = false;
                    return 0;
                };
                this.Invoke(setAbort);
                try
                {
                    computefwhm(0.3, FASTGlobals.FASTSession.CurrentImageArray, FASTGlobals.FASTSession.CurrentImageName);
                    // The .fastFWHM file is rewritten in full on each call with every entry in
                    // FWHMMeasures, one "imagename;fwhm" line each, with the FWHM rounded to 3
                    // decimals.
                    StreamWriter writer = new StreamWriter(string.Format("{0}\\{1}.fastFWHM", FASTGlobals.FASTSession.SessionPath, FASTGlobals.FASTSession.SessionName));
                    foreach (FASTGlobals.FASTSession.FWHMMeasuresClass measure in FASTGlobals.FASTSession.FWHMMeasures)
                    {
                        writer.WriteLine(string.Format("{0};{1}", measure.Imagename, Math.Round(measure.FWHM, 3).FASTToString()));
                    }
                    writer.Close();
                }
                catch (Exception ex)
                {
                    FASTTools.Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                }
                setAbort = () =>
                {
                    btnAbort.Enabled = true;
                    return 0;
                };
                this.Invoke(setAbort);
            }
        }

        /// <summary>
        /// Watches the autofocus or V-curve thread. The autofocus thread is checked when both
        /// exist. The flag tested at the top comes from the previous cycle, so the stop control is
        /// disabled and Abort is called on the thread in CheckForAutofocusRunning one interval
        /// after the focus thread is seen ended or absent.
        /// </summary>
        private void checkForAutofocusRunning()
        {
            bool running = true;
            while (true)
            {
                Thread.Sleep(FASTGlobals.FASTPollingFrequencies.CheckForAutofocusRunning);
                try
                {
                    if (!running)
                    {
                        changeSingleControlStatus(pcbStopAutofocus, false);
                        FASTGlobals.FASTThreads.CheckForAutofocusRunning.Abort();
                    }
                    running = FASTGlobals.FASTThreads.AutoFocus != null || FASTGlobals.FASTThreads.VCurve != null;
                    if (!running)
                        continue;
                    Thread focusThread = FASTGlobals.FASTThreads.AutoFocus == null ? FASTGlobals.FASTThreads.VCurve : FASTGlobals.FASTThreads.AutoFocus;
                    running = focusThread.IsAlive;
                }
                catch (Exception ex)
                {
                    FASTTools.Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                }
            }
        }

        /// <summary>
        /// Runs forever. Outside a session, it stops telescope tracking when CheckLimits fails for
        /// a tracking target that CheckIfRising accepts. A zero RAAltitudeLimit disables the check,
        /// and so does slewing.
        /// </summary>
        private void checkForLimits()
        {
            while (true)
            {
                Thread.Sleep(FASTGlobals.FASTPollingFrequencies.CheckForLimits);
                try
                {
                    if (FASTGlobals.RAAltitudeLimit == 0d)
                        continue;
                    if (FASTGlobals.Automation.Telescope.Slewing)
                        continue;
                    if (!FASTGlobals.FASTSession.SessionRunning)
                    {
                        if (!FASTGlobals.Automation.Telescope.Tracking)
                            continue;
                        // ASCOM gives sidereal time and right ascension in hours, and multiplying
                        // by 15 turns them into degrees.
                        if (!FASTGlobals.Tools.CheckIfRising(FASTGlobals.Automation.Telescope.SiderealTime * 15d, FASTGlobals.Automation.Telescope.RightAscension * 15d, FASTGlobals.Automation.Telescope.Declination, FASTGlobals.Automation.Telescope.SiteLatitude, FASTGlobals.Automation.Telescope.SiteLongitude))
                            continue;
                        if (!FASTGlobals.Tools.CheckLimits(FASTGlobals.Automation.Telescope.SiderealTime * 15d, FASTGlobals.Automation.Telescope.RightAscension * 15d, FASTGlobals.Automation.Telescope.Declination, FASTGlobals.RAAltitudeLimit, FASTGlobals.Automation.Telescope.SiteLatitude, FASTGlobals.Automation.Telescope.SiteLongitude))
                        {
                            writelog("> Limits reached. Stop tracking", false, false);
                            FASTGlobals.Automation.Telescope.Tracking = false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    FASTTools.Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                }
            }
        }
    }
}
