/*
 * Calibrates the autoguider by pulsing the mount in fixed steps and following the guide star on
 * the guider camera, first East for the Right Ascension axis and then North for Declination. For
 * each axis a star is found on a full frame, the camera is narrowed to a subframe around it, and
 * after every pulse the centroid shift is added to a track of points relative to the start. When
 * the track is long enough, a line fitted through it gives the axis slope, its polar angle and the
 * pulse milliseconds per pixel, which are stored in the shared autoguiding settings and written to
 * the calibration file. Any failure lands in one catch block that restores the full frame and
 * marks calibration as failed.
 */
using FASTTools;
using FASTTools.Objects;
using static FASTTools.Tools;
using MACTrackBarLib;
using Newtonsoft.Json;
using Recognition;
using Recognition.Astronomy.Objects;
using Recognition.Astronomy.Refraction;
using Recognition.Interface.Utilities.Localization;
using Recognition.Objects;
using Recognition.Objects.Configuration;
using Recognition.Objects.Configuration.Camera;
using Recognition.Objects.Configuration.Hnsky;
using Recognition.Utilities.Extensions;
using Recognition.Third.Party.Indi.Objects;
using Recognition.Third.Party.Maxim;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using DoubleExtensions = Recognition.Utilities.Extensions.DoubleExtensions;
using naifadev.astrometry.net;

namespace FAST
{
    public partial class FASTMainCompact : System.Windows.Forms.Form
    {

        /// <summary>
        /// Runs on the calling thread with blocking sleeps, exposures and pulses, and reports only
        /// through shared flags and the log. CalibrationIsRunning is true for the whole run, and
        /// CalibrationFailed is set only on the error path. Parameters are replaced axis by axis,
        /// so a failure during Declination leaves the new RA values already stored.
        /// </summary>
        private void autoGuidingCalibrationNewConcept()
        {
            try
            {
                // The pier-side check flag is held true for 2000 ms and then cleared before any
                // calibration state is touched.
                FASTGlobals.FASTOptics.ForcePierSideCheck = true;
                Thread.Sleep(2000);
                FASTGlobals.FASTOptics.ForcePierSideCheck = false;

                // Both flags are set fresh here and reset again in the catch block if anything
                // below throws.
                FASTGlobals.FASTAutoGuiding.CalibrationFailed = false;
                FASTGlobals.FASTAutoGuiding.CalibrationIsRunning = true;
                writeFASTAutoGuidingLog($"> *** FAST Guiding Calibration initiated ***", false, false, false);

                FASTGlobals.Automation.FASTGuidingSetFullFrame(FASTGlobals.FASTAutoGuiding.Binning);
                // Pass 0 calibrates Right Ascension with East pulses and pass 1 calibrates
                // Declination with North pulses; each pass repeats the full star search, track and
                // fit.
                for (int i = 0; i < 2; i++)
                {
                    if (i == 0)
                    {
                        writeFASTAutoGuidingLog($"> *** Right Ascension Calibration Started ***", false, false, false);
                    }
                    else
                    {
                        writeFASTAutoGuidingLog($"> *** Declination Calibration Started ***", false, false, false);
                    }
                    writeFASTAutoGuidingLog(
                        $"> Finding guiding star. Exposing {(FASTGlobals.FASTAutoGuiding.Exposure * FASTGlobals.FASTAutoGuiding.InitialExposureFactor).Round(2).FASTToString()}s",
                        false, false, false);
                    // The camera returns to full frame at the start of each pass, because the
                    // previous pass left it on a moved subframe.
                    FASTGlobals.Automation.FASTGuidingSetFullFrame(FASTGlobals.FASTAutoGuiding.Binning);
                    FASTGlobals.FASTAutoGuiding.InitialStarLocation = FASTGlobals.FASTAutoGuiding.AutoGuidingTools.FindGuidingStar(
                        FASTGlobals.Automation.FASTGuidingCameraExpose(FASTGlobals.FASTAutoGuiding.Exposure * FASTGlobals.FASTAutoGuiding.InitialExposureFactor, FASTGlobals.FASTAutoGuiding.Binning), FASTGlobals.Network,
                        FASTGlobals.FASTAutoGuiding.StarArea,
                        FASTGlobals.FASTAutoGuiding.MaxStars,
                        (int)FASTGlobals.FASTAutoGuiding.CalibrationMinDistance,
                        FASTGlobals.FASTAutoGuiding.SavePeaks,
                        FASTGlobals.FASTAutoGuiding.UseAI,
                        $"{FASTGlobals.FASTMyDocumentsPath}\\FAST\\tmpautoguiding\\GuiderImage_{FASTTools.Tools.GetTimeStamp()}.tif",
                        FASTGlobals.FASTAutoGuiding.MaxFlux,
                        FASTGlobals.FASTAutoGuiding.MinFlux,
                        true,
                        FASTGlobals.FASTAutoGuiding.SigmaThreshold,
                        1.0);
                    // The cast to object makes this a reference null check, not one routed through
                    // any equality operator the type may define.
                    if ((object)FASTGlobals.FASTAutoGuiding.InitialStarLocation == null)
                    {
                        throw new Exception("No stars found");
                    }
                    writeFASTAutoGuidingLog(
                                            $"> Found at: X = {FASTGlobals.FASTAutoGuiding.InitialStarLocation.X.Round(2).FASTToString()}, Y = {FASTGlobals.FASTAutoGuiding.InitialStarLocation.Y.Round(2).FASTToString()}, Flux = {FASTGlobals.FASTAutoGuiding.InitialStarLocation.Flux.Round(2).FASTToString()}",
                                            false, false, false);

                    // Set subframe
                    FASTGlobals.Automation.ASCOMGuidingCamera.StartX = FASTGlobals.FASTAutoGuiding.InitialStarLocation.StarArea.X - 1;
                    FASTGlobals.Automation.ASCOMGuidingCamera.StartY = FASTGlobals.FASTAutoGuiding.InitialStarLocation.StarArea.Y - 1;
                    // With the -1 start offsets, the +2 sizes give one pixel of margin on every
                    // side of the star area; for an area at X = 100 with width 20, columns 99 to
                    // 120 are read.
                    FASTGlobals.Automation.ASCOMGuidingCamera.NumX = FASTGlobals.FASTAutoGuiding.InitialStarLocation.StarArea.Width + 2;
                    FASTGlobals.Automation.ASCOMGuidingCamera.NumY = FASTGlobals.FASTAutoGuiding.InitialStarLocation.StarArea.Height + 2;
                    int stepsCounter = 0;
                    RectangularCoordinates lastCentroid = new RectangularCoordinates();
                    RectangularCoordinates initialCentroid = new RectangularCoordinates();
                    // The centroid taken here is the reference that the first pulse's shift is
                    // measured against in the loop below.
                    if (!autoGuidingComputeCentroid())
                    {
                        throw new Exception($"Unable to compute new centroid: {FASTGlobals.Automation.ErrorMessage}");
                    }

                    // The track starts at the origin (0, 0), so every later point is the star's
                    // total offset in pixels from where it began this pass.
                    FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept.Clear();
                    FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept.Add(new RectangularCoordinates(0, 0, 0));

                    // Loops until the newest point is at least CalibrationMinDistance from the
                    // first point, or twice that when the guider image is resampled; a star that
                    // never moves far enough is caught by the step limit at the bottom.
                    while (FASTGlobals.Tools.Distance(FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept[FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept.Count - 1].X,
                               FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept[FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept.Count - 1].Y, FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept[0].X,
                               FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept[0].Y) <
                           (FASTGlobals.FASTAutoGuiding.ResampleGuiderImage
                               ? 2 * FASTGlobals.FASTAutoGuiding.CalibrationMinDistance
                               : FASTGlobals.FASTAutoGuiding.CalibrationMinDistance))
                    {
                        // Checked once per pulse, so a stop request takes effect before the next
                        // pulse rather than during an exposure.
                        if (FASTGlobals.FASTAutoGuiding.StopAutoguidingCalibration) throw new Exception("Calibration manually stopped");
                        writeFASTAutoGuidingLog($"> Pulse: {FASTGlobals.FASTAutoGuiding.CalibrationImpulseDurationMS}ms, Direction: {(i == 0 ? "EAST" : "NORTH")} ",
                            false, false, false);
                        // The centroid before the pulse, measured in the current subframe, is the
                        // baseline for this step's shift.
                        lastCentroid = FASTGlobals.FASTAutoGuiding.CurrentCentroid;
                        if (!FASTGlobals.Automation.FASTGuidingPulse(FASTGlobals.FASTAutoGuiding.CalibrationImpulseDurationMS, i == 0 ? ASCOM.DeviceInterface.GuideDirections.guideEast : ASCOM.DeviceInterface.GuideDirections.guideNorth))
                            throw new Exception($"Pulse failed: {FASTGlobals.Automation.ErrorMessage}");
                        writeFASTAutoGuidingLog($"> Backtracking star #{stepsCounter}", false, false, false);
                        if (!autoGuidingComputeCentroid())
                        {
                            throw new Exception($"Unable to compute new centroid: {FASTGlobals.Automation.ErrorMessage}");
                        }

                        // From here initialCentroid is turned from a raw centroid into the next
                        // track point.
                        initialCentroid = FASTGlobals.FASTAutoGuiding.CurrentCentroid;
                        if ((object)initialCentroid == null) throw new Exception("No stars found");
                        // X adds the raw shift to the previous track point: with a previous X of
                        // 3.0 and a centroid moving from 10.0 to 11.5, the new X is 4.5.
                        initialCentroid.X = FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept[FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept.Count - 1].X +
                                           (initialCentroid.X - lastCentroid.X);
                        // This line and the next add the Y shift with its sign reversed, so track
                        // Y grows as image Y falls. With a previous track Y of 0 and a centroid
                        // moving from 5 to 7: 7 + 2·(5 − 7) = 3, then 0 + (3 − 5) = −2.
                        initialCentroid.Y = initialCentroid.Y + 2 * (lastCentroid.Y - initialCentroid.Y);
                        initialCentroid.Y = FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept[FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept.Count - 1].Y +
                                           (initialCentroid.Y - lastCentroid.Y);
                        FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept.Add(initialCentroid);
                        // newDistance is measured from (0, 0), the track's starting point, and is
                        // used only in the log line.
                        var newDistance = FASTGlobals.Tools.Distance(FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept[FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept.Count - 1].X,
                            FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept[FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept.Count - 1].Y, 0, 0);
                        writeFASTAutoGuidingLog($"> Found at: X = {initialCentroid.X.Round(2).FASTToString(),8:####.000}, Y = {initialCentroid.Y.Round(2).FASTToString(),8:####.000}, d = {newDistance.Round(2).FASTToString(),8:####.000} ",
                            false, false, false);
                        // A single step longer than CalibrationMinDistance is treated as the star
                        // leaving its subframe and aborts the pass.
                        if (FASTGlobals.Tools.Distance(FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept[FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept.Count - 1].X,
                                FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept[FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept.Count - 1].Y, FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept[FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept.Count - 2].X,
                                FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept[FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept.Count - 2].Y) >
                            FASTGlobals.FASTAutoGuiding.CalibrationMinDistance) throw new Exception($"{(i == 0 ? "Right Ascension" : "Declination")} Calibration Error: star lost");

                        // The subframe is moved to follow the track. Y is subtracted because track
                        // Y was stored with its sign reversed, and the (int) casts truncate the
                        // offsets toward zero.
                        FASTGlobals.Automation.ASCOMGuidingCamera.StartX = FASTGlobals.FASTAutoGuiding.InitialStarLocation.StarArea.X + (int)initialCentroid.X - 1;
                        FASTGlobals.Automation.ASCOMGuidingCamera.StartY = FASTGlobals.FASTAutoGuiding.InitialStarLocation.StarArea.Y - (int)initialCentroid.Y - 1;
                        FASTGlobals.Automation.ASCOMGuidingCamera.NumX = FASTGlobals.FASTAutoGuiding.InitialStarLocation.StarArea.Width + 2;
                        FASTGlobals.Automation.ASCOMGuidingCamera.NumY = FASTGlobals.FASTAutoGuiding.InitialStarLocation.StarArea.Height + 2;
                        // The centroid is measured again in the moved subframe, so the next step's
                        // baseline and its post-pulse centroid come from the same window.
                        if (!autoGuidingComputeCentroid())
                        {
                            throw new Exception($"Unable to compute new centroid: {FASTGlobals.Automation.ErrorMessage}");
                        }
                        stepsCounter++;
                        // Bounds the loop: after more than MaxCalibrationStepsForRaisingError
                        // pulses without reaching the target distance, the pass fails.
                        if (stepsCounter > FASTGlobals.FASTAutoGuiding.MaxCalibrationStepsForRaisingError) throw new Exception("Calibration failed: max. steps reached");
                    }


                    // Removing duplicates (whenever minimum impulse is not at relevance)
                    List<RectangularCoordinates> removeList = new List<RectangularCoordinates>();
                    // Points are scanned in X order, and for each pair under 0.5 px apart the
                    // later one in that order is marked, so in a cluster the point with the
                    // smallest X survives. Such pairs appear when a pulse moves the star less than
                    // half a pixel.
                    var orderedList = FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept.OrderBy(c => c.X).ToList();
                    for (int j = 0; j < orderedList.Count; j++)
                    {
                        for (int k = j + 1; k < orderedList.Count; k++)
                        {
                            if (Math.Sqrt((orderedList[j].X - orderedList[k].X) * (orderedList[j].X - orderedList[k].X) +
                                          (orderedList[j].Y - orderedList[k].Y) * (orderedList[j].Y - orderedList[k].Y)) < 0.5)
                            {
                                removeList.Add(orderedList[k]);
                            }
                        }
                    }

                    // Except keeps the survivors in their track order, so the last element is
                    // still the newest surviving point; as a set operation it also yields each
                    // equal point once. If the origin itself was marked, index 0 below is the
                    // first surviving point instead.
                    FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept = FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept.Except(removeList).ToList();

                    double[] x = FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept.Select(c => c.X).ToArray(); // Fit a line
                    double[] y = FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept.Select(c => c.Y).ToArray(); // Fit a line
                    // For a track that runs closer to vertical, X is fitted against Y and the
                    // slope is inverted, so the result stays well conditioned.
                    bool steep = x.Max() - x.Min() < y.Max() - y.Min();
                    SimpleLinearRegression regression = steep ? new SimpleLinearRegression(y, x) : new SimpleLinearRegression(x, y);
                    double slope = steep ? 1.0 / regression.Slope : regression.Slope;
                    double lastX = FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept[FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept.Count - 1].X;
                    double lastY = FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept[FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept.Count - 1].Y;
                    // The newest point is projected onto the fitted line by keeping its coordinate
                    // on the wider-spread axis and computing the other from the regression, so the
                    // angle below comes from the line and not from the last raw centroid.
                    RectangularCoordinates finalPoint = steep
                        ? new RectangularCoordinates(lastY * regression.Slope + regression.Intercept, lastY, 0)
                        : new RectangularCoordinates(lastX, lastX * regression.Slope + regression.Intercept, 0);
                    // nalpha is the polar angle of the projected point around the origin, read
                    // from the RA member of the polar result, and is logged in degrees.
                    var nalpha = FASTGlobals.Tools.FromCartesianToPolar2D(finalPoint).RA;
                    // Gives milliseconds per pixel: surviving steps times pulse length, divided by
                    // the straight distance travelled. For example, 10 points, 500 ms pulses and
                    // 15 px give 9 × 500 / 15 = 300. Convert.ToInt16 rounds ties to even and
                    // throws OverflowException above 32767, which ends in the catch block.
                    int impulse = Convert.ToInt16((FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept.Count - 1) * FASTGlobals.FASTAutoGuiding.CalibrationImpulseDurationMS /
                                     FASTGlobals.Tools.Distance(FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept[FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept.Count - 1].X,
                                         FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept[FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept.Count - 1].Y, FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept[0].X,
                                         FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept[0].Y));
                    // Pass 0 fills the RA fields and pass 1 the DEC fields; both are computed the
                    // same way.
                    if (i == 0)
                    {
                        FASTGlobals.FASTAutoGuiding.SlopeRA = slope;
                        FASTGlobals.FASTAutoGuiding.PolarAngleRAAxis = nalpha;
                        FASTGlobals.FASTAutoGuiding.ImpulsePerPixelRAMS = impulse;
                        writeFASTAutoGuidingLog($"> *** Right Ascension Calibration Ended ***", false, false, false);
                    }
                    else
                    {
                        FASTGlobals.FASTAutoGuiding.SlopeDEC = slope;
                        FASTGlobals.FASTAutoGuiding.PolarAngleDECAxis = nalpha;
                        FASTGlobals.FASTAutoGuiding.ImpulsePerPixelDECMS = impulse;
                        writeFASTAutoGuidingLog($"> *** Declination Calibration Ended ***", false, false, false);
                    }
                }

                // The pier side at the end of calibration is stored with the parameters; the log
                // reports true as pointing west.
                FASTGlobals.FASTAutoGuiding.CalibrationDoneWhenFlipped = FASTGlobals.FASTSession.Flipped;

                writeFASTAutoGuidingLog($"> Guiding parameters: ", false, false, false);
                writeFASTAutoGuidingLog($"> Polar Angle RA Axis: {FASTGlobals.FASTAutoGuiding.PolarAngleRAAxis.Round(2).FASTToString()}°", false, false, false);
                writeFASTAutoGuidingLog($"> Slope RA Axis: {FASTGlobals.FASTAutoGuiding.SlopeRA.Round(2).FASTToString()}", false, false, false);
                writeFASTAutoGuidingLog($"> Polar Angle DEC Axis: {FASTGlobals.FASTAutoGuiding.PolarAngleDECAxis.Round(2).FASTToString()}°", false, false, false);
                writeFASTAutoGuidingLog($"> Slope DEC Axis: {FASTGlobals.FASTAutoGuiding.SlopeDEC.Round(2).FASTToString()}", false, false, false);
                writeFASTAutoGuidingLog($"> RA Impulse for a pixel movement: {FASTGlobals.FASTAutoGuiding.ImpulsePerPixelRAMS}ms", false, false, false);
                writeFASTAutoGuidingLog($"> DEC Impulse for a pixel movement: {FASTGlobals.FASTAutoGuiding.ImpulsePerPixelDECMS}ms", false, false, false);
                writeFASTAutoGuidingLog($"> Calibration Pier Side: {(FASTGlobals.FASTAutoGuiding.CalibrationDoneWhenFlipped ? "POINTING WEST" : "POINTING EAST")}", false, false, false);
                writeFASTAutoGuidingLog($"> *** FAST Guiding Calibration ended ***", false, false, false);
                // A failed write becomes an exception so it takes the same failure path, leaving
                // CalibrationFailed true even though all parameters were already stored.
                if (!autoGuidingWriteToFileCalibrationParameters())
                    throw new Exception("Error in writing the calibration file");
                FASTGlobals.FASTAutoGuiding.CalibrationIsRunning = false;
            }
            catch (Exception exception)
            {
                // Restoring full frame is best effort: its own errors are swallowed so that the
                // tracing and flag resets below still run.
                try
                {
                    FASTGlobals.Automation.FASTGuidingSetFullFrame(FASTGlobals.FASTAutoGuiding.Binning);
                }
                catch
                {
                }

                FASTTools.Tools.WriteTrace(exception, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                writeFASTAutoGuidingLog($"> Calibration ended with errors --> {exception.Message}", false, false, false);
                writeFASTAutoGuidingLog($"> *** Guiding calibration ended with errors ***", false, false, false);
                FASTGlobals.FASTAutoGuiding.CalibrationIsRunning = false;
                FASTGlobals.FASTAutoGuiding.CalibrationFailed = true;
                // Clearing the stop request here means a manual stop, which arrives as an
                // exception, does not abort the next calibration at its first pulse.
                FASTGlobals.FASTAutoGuiding.StopAutoguidingCalibration = false;
            }
        }
    }
}
