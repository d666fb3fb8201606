/*
 * Calibrates the mount's guide pulses against the guider image and then starts guiding by tracking
 * one star inside a small camera subframe. The calibration routine runs once per axis, pulsing
 * east and then north. For each axis it records the star's cumulative displacement, fits a line
 * through the points, and stores that axis's slope, polar angle and milliseconds per pixel in the
 * shared FASTAutoGuiding settings, then writes them to file. The initialization routine logs those
 * stored values and searches a full-frame exposure for a guide star. When the search fails, it
 * changes the exposure or star limit in the same settings and returns false. Both routines set the
 * guiding camera to a star-sized subframe when they succeed and request a full frame again when
 * they fail.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Threading;
using Microsoft.WindowsAPICodePack.Dialogs;
using Microsoft.WindowsAPICodePack.Shell;
using System.Linq;
using ASCOM.DeviceInterface;
using static FAST.FASTMain;
using static FAST.FASTGlobals;
using Tools = FASTTools.Tools;
namespace FAST
{
    public partial class FASTMain : Form
    {
        /// <summary>
        /// Reports its outcome only through shared flags: CalibrationIsRunning is true while it
        /// works, and CalibrationFailed becomes true after any exception, including a manual stop,
        /// a lost star or a failed file write. RA results are stored as soon as that axis
        /// completes, so a DEC failure leaves this run's RA values already in place.
        /// </summary>
        private void autoGuidingCalibrationNewConcept()
        {
            try
            {
                // The flag stays set for the two-second sleep and is cleared before any exposure;
                // nothing below reads it.
                FASTGlobals.FASTOptics.ForcePierSideCheck = true;
                Thread.Sleep(2000);
                FASTGlobals.FASTOptics.ForcePierSideCheck = false;

                // Reset here so a failure from an earlier run does not persist once a new
                // calibration begins; the catch block sets it again.
                FASTGlobals.FASTAutoGuiding.CalibrationFailed = false;

                
                FASTGlobals.FASTAutoGuiding.CalibrationIsRunning = true;
                writeFASTAutoGuidingLog($"> *** FAST Guiding Calibration initiated ***");
                
                FASTGlobals.Automation.FASTGuidingSetFullFrame(FASTGlobals.FASTAutoGuiding.Binning);
                
                // k = 0 calibrates right ascension with east pulses and k = 1 declination with
                // north pulses; every per-axis choice below is made from this index.
                for (int k = 0; k <2  ; k++)
                {
                    if (k == 0)
                        writeFASTAutoGuidingLog($"> *** Right Ascension Calibration Started ***");
                    else
                        writeFASTAutoGuidingLog($"> *** Declination Calibration Started ***");

                    writeFASTAutoGuidingLog($"> Finding guiding star. Exposing {Math.Round(FASTGlobals.FASTAutoGuiding.Exposure * FASTGlobals.FASTAutoGuiding.InitialExposureFactor, 2).FASTToString()}s");
                    // Each axis starts from a full frame again, because the previous axis left the
                    // camera on the star's subframe.
                    FASTGlobals.Automation.FASTGuidingSetFullFrame(FASTGlobals.FASTAutoGuiding.Binning);

                    // Unlike initialization, the search uses the plain MaxFlux, enables distance
                    // checking and passes 1.0 as the last argument instead of
                    // InitialExposureFactor.
                    FASTGlobals.FASTAutoGuiding.InitialStarLocation = FASTGlobals.FASTAutoGuiding.AutoGuidingTools.FindGuidingStar(
                        FASTGlobals.Automation.FASTGuidingCameraExpose(
                            FASTGlobals.FASTAutoGuiding.Exposure * FASTGlobals.FASTAutoGuiding.InitialExposureFactor,
                                FASTGlobals.FASTAutoGuiding.Binning
                            ),
                        FASTGlobals.Network,
                        FASTGlobals.FASTAutoGuiding.StarArea,
                        FASTGlobals.FASTAutoGuiding.MaxStars,
                        (int)FASTGlobals.FASTAutoGuiding.CalibrationMinDistance,
                        FASTGlobals.FASTAutoGuiding.SavePeaks,
                        FASTGlobals.FASTAutoGuiding.UseAI,
                        FASTGlobals.FASTMyDocumentsPath + "\\FAST\\tmpautoguiding\\GuiderImage_" + Tools.GetTimeStamp() + ".tif",
                        FASTGlobals.FASTAutoGuiding.MaxFlux,
                        FASTGlobals.FASTAutoGuiding.MinFlux,
                        true, //Check distance
                        FASTGlobals.FASTAutoGuiding.SigmaThreshold,
                        1.0
                            );
                    // A null result ends the calibration for both axes; no exposure or star-limit
                    // adjustment is attempted here, unlike initialization.
                    if (FASTGlobals.FASTAutoGuiding.InitialStarLocation == null)
                        throw new Exception("No stars found");

                    writeFASTAutoGuidingLog($"> Found at: X = {Math.Round(FASTGlobals.FASTAutoGuiding.InitialStarLocation.X, 2).FASTToString() }, Y = {Math.Round(FASTGlobals.FASTAutoGuiding.InitialStarLocation.Y, 2).FASTToString() }, Flux = {Math.Round(FASTGlobals.FASTAutoGuiding.InitialStarLocation.Flux, 2).FASTToString() }");

                    // The subframe is the detected star area grown by one pixel on each side; for
                    // an area at X = 100 with Width = 20, StartX is 99 and NumX is 22.
                    FASTGlobals.Automation.ASCOMGuidingCamera.StartX = FASTGlobals.FASTAutoGuiding.InitialStarLocation.StarArea.X - 1;
                    FASTGlobals.Automation.ASCOMGuidingCamera.StartY = FASTGlobals.FASTAutoGuiding.InitialStarLocation.StarArea.Y - 1;
                    FASTGlobals.Automation.ASCOMGuidingCamera.NumX = FASTGlobals.FASTAutoGuiding.InitialStarLocation.StarArea.Width + 2;
                    FASTGlobals.Automation.ASCOMGuidingCamera.NumY = FASTGlobals.FASTAutoGuiding.InitialStarLocation.StarArea.Height + 2;

                    int additionalBacktrack = 0;
                    Tools.RectangularCoordinates newCentroid, middleFirstExposure = new Tools.RectangularCoordinates();


                    // The loop reads the measurement from CurrentCentroid after each call; this
                    // first call supplies the baseline for the first pulse.
                    if (!autoGuidingComputeCentroid())
                        throw new Exception($"Unable to compute new centroid: {FASTGlobals.Automation.ErrorMessage}");
                    

                    // Points are stored as cumulative displacements from the star's starting
                    // position, so the path begins at the origin (0, 0).
                    FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept.Clear();
                    FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept.Add(new Tools.RectangularCoordinates(0, 0, 0));
                    
                    // Pulses continue until the last point is at least CalibrationMinDistance
                    // pixels from the origin, or twice that when the guider image is resampled;
                    // with a minimum of 10 and resampling on, the star must travel 20 pixels.
                    while (FASTGlobals.Tools.Distance(FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept[FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept.Count - 1].X,
                                            FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept[FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept.Count - 1].Y,
                                            FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept[0].X, FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept[0].Y) < (
                                                FASTGlobals.FASTAutoGuiding.ResampleGuiderImage ? 2 * FASTGlobals.FASTAutoGuiding.CalibrationMinDistance : FASTGlobals.FASTAutoGuiding.CalibrationMinDistance
                                            ))
                    {
                        // Checked once per pulse at the top of the loop, so a stop request takes
                        // effect only after the current pulse and its measurements finish.
                        if (FASTGlobals.FASTAutoGuiding.StopAutoguidingCalibration)
                            throw new Exception("Calibration manually stopped");

                        writeFASTAutoGuidingLog($"> Pulse: {FASTGlobals.FASTAutoGuiding.CalibrationImpulseDurationMS}ms, Direction: {(k == 0 ? "EAST" : "NORTH")} ");
                        
                        // Baseline for this pulse, measured in the current subframe after the
                        // previous step moved it.
                        middleFirstExposure = FASTGlobals.FASTAutoGuiding.CurrentCentroid;

                        //now pulse
                        if (!FASTGlobals.Automation.FASTGuidingPulse(FASTGlobals.FASTAutoGuiding.CalibrationImpulseDurationMS, k == 0 ? GuideDirections.guideEast : GuideDirections.guideNorth))
                            throw new Exception($"Pulse failed: {FASTGlobals.Automation.ErrorMessage}");

                        writeFASTAutoGuidingLog($"> Backtracking star #{additionalBacktrack.ToString()}");

                        if (!autoGuidingComputeCentroid())
                            throw new Exception($"Unable to compute new centroid: {FASTGlobals.Automation.ErrorMessage}");

                        // Both coordinates are rewritten below into cumulative displacements: X
                        // adds the baseline-to-new shift to the previous point, so a previous X of
                        // 3, a baseline of 5 and a measurement of 7 give 5.
                        newCentroid = FASTGlobals.FASTAutoGuiding.CurrentCentroid;
                        if (newCentroid == null)
                            throw new Exception("No stars found");


                        //aligning
                        newCentroid.X = FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept[FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept.Count - 1].X + newCentroid.X - middleFirstExposure.X;
                        //the y status should not change wherever the scope is pointing, but the image could have been rotated, so we flip the y delta and add it to the computed centroid
                        newCentroid.Y = newCentroid.Y + ((2) * (middleFirstExposure.Y - newCentroid.Y));

                        // Together with the reflection above, Y becomes the previous Y minus the
                        // shift: a baseline of 10, a measurement of 12 and a previous Y of 0 give
                        // 8 after the reflection and -2 here.
                        newCentroid.Y = FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept[FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept.Count - 1].Y + newCentroid.Y - middleFirstExposure.Y;

                        FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept.Add(newCentroid);
                        
                        // This total travel from the origin is only logged; the jump test below
                        // compares the last two points, so each single step must stay within
                        // CalibrationMinDistance while the loop needs the total to reach it.
                        var fDistance = FASTGlobals.Tools.Distance(FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept[FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept.Count - 1].X, FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept[FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept.Count - 1].Y, 0, 0);
                        writeFASTAutoGuidingLog($"> Found at: X = {Math.Round(newCentroid.X, 2).FASTToString(),8:####.000}, Y = {Math.Round(newCentroid.Y, 2).FASTToString(),8:####.000}, d = {Math.Round(fDistance, 2).FASTToString(),8:####.000} ");

                        //if the star jumped farther than the minimum distance, it is pretty safe to assume that we captured another star
                        if (FASTGlobals.Tools.Distance(FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept[FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept.Count - 1].X, FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept[FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept.Count - 1].Y, FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept[FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept.Count - 2].X, FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept[FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept.Count - 2].Y) > FASTGlobals.FASTAutoGuiding.CalibrationMinDistance)
                            throw new Exception($"{(k == 0 ? "Right Ascension" : "Declination")} Calibration Error: star lost");

                        // Moves the subframe after the star: X adds the truncated cumulative X,
                        // while Y subtracts the cumulative Y, which undoes its negation. A
                        // cumulative point (3.7, -2) gives StartX = area X + 3 - 1 and StartY =
                        // area Y + 2 - 1, and the size is unchanged.
                        FASTGlobals.Automation.ASCOMGuidingCamera.StartX = FASTGlobals.FASTAutoGuiding.InitialStarLocation.StarArea.X + (int)newCentroid.X - 1;
                        FASTGlobals.Automation.ASCOMGuidingCamera.StartY = FASTGlobals.FASTAutoGuiding.InitialStarLocation.StarArea.Y - (int)newCentroid.Y - 1;
                        FASTGlobals.Automation.ASCOMGuidingCamera.NumX = FASTGlobals.FASTAutoGuiding.InitialStarLocation.StarArea.Width + 2;
                        FASTGlobals.Automation.ASCOMGuidingCamera.NumY = FASTGlobals.FASTAutoGuiding.InitialStarLocation.StarArea.Height + 2;

                        // Measures again in the moved subframe so that the next pulse's baseline
                        // and its result are both taken in the same window.
                        if (!autoGuidingComputeCentroid())
                            throw new Exception($"Unable to compute new centroid: {FASTGlobals.Automation.ErrorMessage}");
                        additionalBacktrack += 1;
                        // The counter starts at 0 and rises after each pulse, so with a limit of
                        // 20 the error is raised after the 21st pulse.
                        if (additionalBacktrack > FASTGlobals.FASTAutoGuiding.MaxCalibrationStepsForRaisingError)
                            throw new Exception("Calibration failed: max. steps reached");
                    }
                    
                    //we could have more points than those needed for calibration

                    // Remove the duplicated points

                    List<Tools.RectangularCoordinates> duplicated = new List<Tools.RectangularCoordinates>();
                    // Duplicates are searched in X order, and of each pair closer than 0.5 pixels
                    // the one later in that order is collected; the origin itself is dropped when
                    // a point within half a pixel of it has a smaller X.
                    var sortedCalibrationPoints = FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept.OrderBy(c => c.X).ToList();

                    for (int cpt1 = 0; cpt1 < sortedCalibrationPoints.Count; cpt1++)
                    {
                        for (int cpt2 = cpt1 + 1; cpt2 < sortedCalibrationPoints.Count; cpt2++)
                        {
                            if (Math.Sqrt((sortedCalibrationPoints[cpt1].X - sortedCalibrationPoints[cpt2].X) * (sortedCalibrationPoints[cpt1].X - sortedCalibrationPoints[cpt2].X) + (sortedCalibrationPoints[cpt1].Y - sortedCalibrationPoints[cpt2].Y) * (sortedCalibrationPoints[cpt1].Y - sortedCalibrationPoints[cpt2].Y)) < 0.5 )
                            {
                                duplicated.Add(sortedCalibrationPoints[cpt2]);
                            }
                        }
                    }

                    // Except keeps the surviving points in acquisition order, so index 0 and the
                    // last index still mean the earliest and latest kept points. It also collapses
                    // entries that compare equal.
                    FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept = FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept.Except(duplicated).ToList();


                    double[] xC = FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept.Select(c => c.X).ToArray();
                    double[] yC = FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept.Select(c => c.Y).ToArray();
                    
                    // The line is fitted as Y on X. For a path that runs closer to vertical, X is
                    // fitted against Y and the slope is inverted, so the result stays well
                    // conditioned.
                    bool steep = xC.Max() - xC.Min() < yC.Max() - yC.Min();
                    Tools.SimpleLinearRegression lr = steep ? new Tools.SimpleLinearRegression(yC, xC) : new Tools.SimpleLinearRegression(xC, yC);
                    // In the steep case the inversion is a double division, so a zero fitted slope
                    // yields infinity rather than an exception.
                    double slope = steep ? 1.0 / lr.Slope : lr.Slope;
                    var lastPoint = FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept[FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept.Count - 1];
                    // The axis end point is taken on the fitted line at the last point, so its
                    // polar angle is the direction of that axis in the image.
                    var RAAxisEndPoint = steep
                        ? new Tools.RectangularCoordinates(lastPoint.Y * lr.Slope + lr.Intercept, lastPoint.Y, 0)
                        : new Tools.RectangularCoordinates(lastPoint.X, lastPoint.X * lr.Slope + lr.Intercept, 0);
                    // The end point is built the same way for both axes; the polar angle read from
                    // its RA field becomes the stored angle of whichever axis k selects.
                    var polarAngle = FASTGlobals.Tools.FromCartesianToPolar2D(RAAxisEndPoint).RA;

                    // Milliseconds per pixel is the number of kept points minus one, times the
                    // pulse length, divided by the first-to-last distance. For example, 5 points,
                    // 500 ms pulses and 12 pixels give 2000 / 12 ≈ 166.7, stored as 167. Removed
                    // duplicates lower the step count, and a quotient outside the Int16 range
                    // throws, which ends the calibration as failed.
                    var impulseCoefficient = Convert.ToInt16((FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept.Count - 1) * FASTGlobals.FASTAutoGuiding.CalibrationImpulseDurationMS / FASTGlobals.Tools.Distance(FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept[FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept.Count - 1].X, FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept[FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept.Count - 1].Y, FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept[0].X, FASTGlobals.FASTAutoGuiding.CalibrationPointsNewConcept[0].Y));
                    if (k == 0)
                    {
                        
                        FASTGlobals.FASTAutoGuiding.SlopeRA = slope;
                        FASTGlobals.FASTAutoGuiding.PolarAngleRAAxis = polarAngle;
                        FASTGlobals.FASTAutoGuiding.ImpulsePerPixelRAMS = impulseCoefficient;

                        writeFASTAutoGuidingLog($"> *** Right Ascension Calibration Ended ***");
                    }
                    else
                    {
                        FASTGlobals.FASTAutoGuiding.SlopeDEC = slope;
                        FASTGlobals.FASTAutoGuiding.PolarAngleDECAxis = polarAngle;
                        FASTGlobals.FASTAutoGuiding.ImpulsePerPixelDECMS = impulseCoefficient;
                        writeFASTAutoGuidingLog($"> *** Declination Calibration Ended ***");
                    }
                        
                }

                // Records the pier side at calibration time; initialization logs it next to the
                // current side, and both logs call true "POINTING WEST".
                FASTGlobals.FASTAutoGuiding.CalibrationDoneWhenFlipped = FASTGlobals.FASTSession.Flipped;

                writeFASTAutoGuidingLog($"> Guiding parameters: ");
                writeFASTAutoGuidingLog($"> Polar Angle RA Axis: {Math.Round(FASTGlobals.FASTAutoGuiding.PolarAngleRAAxis, 2).FASTToString() }°");
                writeFASTAutoGuidingLog($"> Slope RA Axis: {Math.Round(FASTGlobals.FASTAutoGuiding.SlopeRA, 2).FASTToString() }");
                writeFASTAutoGuidingLog($"> Polar Angle DEC Axis: {Math.Round(FASTGlobals.FASTAutoGuiding.PolarAngleDECAxis, 2).FASTToString() }°");
                writeFASTAutoGuidingLog($"> Slope DEC Axis: {Math.Round(FASTGlobals.FASTAutoGuiding.SlopeDEC, 2).FASTToString() }");
                writeFASTAutoGuidingLog($"> RA Impulse for a pixel movement: {FASTGlobals.FASTAutoGuiding.ImpulsePerPixelRAMS.ToString()}ms");
                writeFASTAutoGuidingLog($"> DEC Impulse for a pixel movement: {FASTGlobals.FASTAutoGuiding.ImpulsePerPixelDECMS.ToString()}ms");
                
                writeFASTAutoGuidingLog($"> Calibration Pier Side: {(FASTGlobals.FASTAutoGuiding.CalibrationDoneWhenFlipped ? "POINTING WEST" : "POINTING EAST")}");

                writeFASTAutoGuidingLog($"> *** FAST Guiding Calibration ended ***");
                // A write failure goes through the catch and marks the calibration failed,
                // although the slopes, angles and impulses in memory are already updated.
                if (!autoGuidingWriteToFileCalibrationParameters())
                    throw new Exception("Error in writing the calibration file");


                // Success leaves the camera on the last star subframe; only the error path asks
                // for a full frame.
                FASTGlobals.FASTAutoGuiding.CalibrationIsRunning = false;
            }
            catch (Exception ex)
            {
                //restore the full frame
                try {
                    // Wrapped and swallowed so that a camera error while restoring cannot prevent
                    // the trace, log and flag updates below.
                    FASTGlobals.Automation.FASTGuidingSetFullFrame(FASTGlobals.FASTAutoGuiding.Binning);
                }
                catch
                { }
                FASTTools.Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                writeFASTAutoGuidingLog($"> Calibration ended with errors --> {ex.Message}");
                writeFASTAutoGuidingLog($"> *** Guiding calibration ended with errors ***");
                FASTGlobals.FASTAutoGuiding.CalibrationIsRunning = false;
                FASTGlobals.FASTAutoGuiding.CalibrationFailed = true;
                // Clearing the stop request lets the next calibration run without stopping at its
                // first loop check.
                FASTGlobals.FASTAutoGuiding.StopAutoguidingCalibration = false;
            }
        }

        /// <summary>
        /// Returns true only after a star is found and the subframe around it starts inside the
        /// sensor. On a search failure, the exposure or star limit may already have been changed
        /// before false is returned, so a later call searches with the new values.
        /// </summary>
        private bool autoGuidingInitialization()
        {
            try
            {
                writeFASTAutoGuidingLog($"> *** Start Autoguiding *** ");

                writeFASTAutoGuidingLog($"> Polar Angle RA Axis: {Math.Round(FASTGlobals.FASTAutoGuiding.PolarAngleRAAxis, 2).FASTToString()}°");
                writeFASTAutoGuidingLog($"> Slope RA Axis: {Math.Round(FASTGlobals.FASTAutoGuiding.SlopeRA, 2).FASTToString()}");
                writeFASTAutoGuidingLog($"> Polar Angle DEC Axis: {Math.Round(FASTGlobals.FASTAutoGuiding.PolarAngleDECAxis, 2).FASTToString()}°");
                writeFASTAutoGuidingLog($"> Slope DEC Axis: {Math.Round(FASTGlobals.FASTAutoGuiding.SlopeDEC, 2).FASTToString()}");
                writeFASTAutoGuidingLog($"> RA Impulse for a pixel movement: {FASTGlobals.FASTAutoGuiding.ImpulsePerPixelRAMS.ToString()}ms");
                writeFASTAutoGuidingLog($"> DEC Impulse for a pixel movement: {FASTGlobals.FASTAutoGuiding.ImpulsePerPixelDECMS.ToString()}ms");
                writeFASTAutoGuidingLog($"> Calibration Pier Side: {(FASTGlobals.FASTAutoGuiding.CalibrationDoneWhenFlipped ? "POINTING WEST" : "POINTING EAST")}");
                writeFASTAutoGuidingLog($"> Current Pier Side: {(FASTGlobals.FASTSession.Flipped ? "POINTING WEST" : "POINTING EAST")}");
                writeFASTAutoGuidingLog($"> Calibration automatic flip: {(FASTGlobals.FASTAutoGuiding.DisableCalibrationFlip ? "disabled" : "enabled")}");
                 
                // The search needs the whole sensor, so any subframe left by calibration or an
                // earlier run is cleared first.
                FASTGlobals.Automation.FASTGuidingSetFullFrame(FASTGlobals.FASTAutoGuiding.Binning);

                writeFASTAutoGuidingLog($"> Initial exposure factor = {FASTGlobals.FASTAutoGuiding.InitialExposureFactor.FASTToString()}");
                writeFASTAutoGuidingLog($"> Max. stars = {FASTGlobals.FASTAutoGuiding.MaxStars.ToString()}");
                writeFASTAutoGuidingLog($"> Finding guiding star (exposing {Math.Round(FASTGlobals.FASTAutoGuiding.InitialExposureFactor * FASTGlobals.FASTAutoGuiding.Exposure, 2).FASTToString()}s)");
                // Unlike calibration, the flux ceiling is scaled by MaxFluxFactor, distance
                // checking is off and InitialExposureFactor is passed as the last argument.
                FASTGlobals.FASTAutoGuiding.InitialStarLocation = FASTGlobals.FASTAutoGuiding.AutoGuidingTools.FindGuidingStar(
                    FASTGlobals.Automation.FASTGuidingCameraExpose(
                            FASTGlobals.FASTAutoGuiding.InitialExposureFactor * FASTGlobals.FASTAutoGuiding.Exposure,
                            FASTGlobals.FASTAutoGuiding.Binning
                            ),
                    FASTGlobals.Network,
                    FASTGlobals.FASTAutoGuiding.StarArea,
                    FASTGlobals.FASTAutoGuiding.MaxStars,
                    (int)FASTGlobals.FASTAutoGuiding.CalibrationMinDistance,
                    FASTGlobals.FASTAutoGuiding.SavePeaks,
                    FASTGlobals.FASTAutoGuiding.UseAI,
                    FASTGlobals.FASTMyDocumentsPath + "\\FAST\\tmpautoguiding\\InitialGuiderImage_" + Tools.GetTimeStamp() + ".tif",
                    FASTGlobals.FASTAutoGuiding.MaxFluxFactor * FASTGlobals.FASTAutoGuiding.MaxFlux,
                    FASTGlobals.FASTAutoGuiding.MinFlux,
                    false, //No check distance
                    FASTGlobals.FASTAutoGuiding.SigmaThreshold,
                    FASTGlobals.FASTAutoGuiding.InitialExposureFactor
                        );

                writeFASTAutoGuidingLog($"> Status camera: {FASTGlobals.Automation.ASCOMGuidingCamera.CameraState.ToString()}");

                if (FASTGlobals.FASTAutoGuiding.InitialStarLocation == null)
                {
                    // The limits are tested before any adjustment, so one step can carry a value
                    // past them and only the next failure gives up. With MaxExposureAllowed at 5
                    // s, an exposure of exactly 5 s still becomes 6 s; likewise, an exposure of
                    // 0.55 s reduced to 0.44 s stops on the following failure.
                    if (FASTGlobals.FASTAutoGuiding.MaxStars > FASTGlobals.FASTAutoGuiding.MaxStarsAllowed || FASTGlobals.FASTAutoGuiding.Exposure > FASTGlobals.FASTAutoGuiding.MaxExposureAllowed || FASTGlobals.FASTAutoGuiding.Exposure < 0.5)
                        throw new Exception("FAST can't adjust anymore the params. Limits have been reached");

                    if (FASTGlobals.FASTAutoGuiding.AutoGuidingTools.ErrorCode == Tools.AutoGuiding.FindGuideStarErrorCodes.unableToFindAnyStars ) { 
                        // Each branch stores its new setting in the shared FASTAutoGuiding state
                        // and then throws, so the catch returns false and the change applies to
                        // the next search; here 2 s becomes 2.4 s.
                        FASTGlobals.FASTAutoGuiding.Exposure = FASTGlobals.FASTAutoGuiding.Exposure * 1.2;
                        throw new Exception("No stars found. Increas. exposure by 20%");
                    }

                    if (FASTGlobals.FASTAutoGuiding.AutoGuidingTools.ErrorCode == Tools.AutoGuiding.FindGuideStarErrorCodes.unableToFindAnyStarsInTheDevStdThresholdRange)
                    {
                        // A limit of 8 becomes 16, and the doubling repeats on each such failure
                        // until MaxStarsAllowed is exceeded.
                        FASTGlobals.FASTAutoGuiding.MaxStars = 2 * FASTGlobals.FASTAutoGuiding.MaxStars;
                        throw new Exception("No stars in flux range. Increas. max. stars by a 2 factor");
                    }

                    if (FASTGlobals.FASTAutoGuiding.AutoGuidingTools.ErrorCode == Tools.AutoGuiding.FindGuideStarErrorCodes.starFluxAboveTheMaximumAllowed) {
                        // Both settings change together: a 2 s exposure drops to 1.6 s and
                        // MaxStars doubles.
                        FASTGlobals.FASTAutoGuiding.Exposure = FASTGlobals.FASTAutoGuiding.Exposure * 0.8;
                        FASTGlobals.FASTAutoGuiding.MaxStars = 2 * FASTGlobals.FASTAutoGuiding.MaxStars;
                        throw new Exception("Stars all above the flux upper bound. Decreas. guiding exposure by 20%");
                    }

                    if (FASTGlobals.FASTAutoGuiding.AutoGuidingTools.ErrorCode == Tools.AutoGuiding.FindGuideStarErrorCodes.starFluxBelowTheMinimumAllowed) { 
                        FASTGlobals.FASTAutoGuiding.Exposure = FASTGlobals.FASTAutoGuiding.Exposure * 1.2;
                        throw new Exception("Stars all below the flux lower bound. Increas. guiding exposure by 20%");
                    }
                }
                writeFASTAutoGuidingLog($"> Found at: X = {Math.Round(FASTGlobals.FASTAutoGuiding.InitialStarLocation.X, 2).FASTToString() }, Y = {Math.Round(FASTGlobals.FASTAutoGuiding.InitialStarLocation.Y, 2).FASTToString() }, Flux = {Math.Round(FASTGlobals.FASTAutoGuiding.InitialStarLocation.Flux, 2).FASTToString() }");

                writeFASTAutoGuidingLog($"> ROI: StartX = {(int)FASTGlobals.FASTAutoGuiding.InitialStarLocation.X - FASTGlobals.FASTAutoGuiding.StarArea - 1} StartY = {(int)FASTGlobals.FASTAutoGuiding.InitialStarLocation.Y - FASTGlobals.FASTAutoGuiding.StarArea - 1} NumX = {2 * FASTGlobals.FASTAutoGuiding.StarArea + 1} NumY = {2 * FASTGlobals.FASTAutoGuiding.StarArea + 1}");
                // The subframe is derived from half the star area rounded up. With StarArea = 15
                // the half is 8, so a star at X = 120.6 gives StartX = 120 - 8 - 2 = 110 and NumX
                // = 2 * 8 + 2 = 18, covering pixels 110 through 127.
                FASTGlobals.Automation.ASCOMGuidingCamera.StartX = (int)FASTGlobals.FASTAutoGuiding.InitialStarLocation.X - (int)Math.Ceiling(FASTGlobals.FASTAutoGuiding.StarArea / 2d) - 2;
                FASTGlobals.Automation.ASCOMGuidingCamera.StartY = (int)FASTGlobals.FASTAutoGuiding.InitialStarLocation.Y - (int)Math.Ceiling(FASTGlobals.FASTAutoGuiding.StarArea / 2d) - 2;

                FASTGlobals.Automation.ASCOMGuidingCamera.NumX = 2 * (int)Math.Ceiling(FASTGlobals.FASTAutoGuiding.StarArea / 2d) + 2;
                FASTGlobals.Automation.ASCOMGuidingCamera.NumY = 2 * (int)Math.Ceiling(FASTGlobals.FASTAutoGuiding.StarArea / 2d) + 2;

                writeFASTAutoGuidingLog($"> Status camera: {FASTGlobals.Automation.ASCOMGuidingCamera.CameraState.ToString()}");
                // A star closer to the left or top edge than the half area plus two pixels gives a
                // negative start and fails here; X = 5 with a half of 8 gives StartX = -5.
                if (FASTGlobals.Automation.ASCOMGuidingCamera.StartX < 0 || FASTGlobals.Automation.ASCOMGuidingCamera.StartY < 0)
                    throw new Exception("Invalid StartX/StartY");

                // Starts at or beyond CameraXSize or CameraYSize are rejected the same way.
                if (FASTGlobals.Automation.ASCOMGuidingCamera.StartX >= FASTGlobals.Automation.ASCOMGuidingCamera.CameraXSize ||
                    FASTGlobals.Automation.ASCOMGuidingCamera.StartY >= FASTGlobals.Automation.ASCOMGuidingCamera.CameraYSize)
                    throw new Exception("Invalid StartX/StartY");


                return true;
            }
            catch (Exception e)
            {
                // The exception text, including the adjustment notes thrown above, is only written
                // to the autoguiding log here.
                writeFASTAutoGuidingLog($"> Error: {e.Message}");
                // This restore is not wrapped, so a camera error here leaves the method as an
                // exception instead of a false result.
                FASTGlobals.Automation.FASTGuidingSetFullFrame(FASTGlobals.FASTAutoGuiding.Binning);
                return false;
            }
        }
    }
}
