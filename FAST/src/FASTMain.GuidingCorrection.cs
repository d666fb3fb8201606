/*
 * Runs the auto-guiding loop steps: each exposure from the guiding camera is wrapped in an
 * ImageHandler, a guide star is located with the peak-detection mode named in
 * FASTGlobals.FASTAutoGuiding, and the result is stored in that shared state and drawn in
 * pcbGuidingStar. autoGuidingComputeCentroid(true) must run first to set InitialStarLocation, and
 * autoGuidingComputeCentroid(false) must then set CurrentStarLocation before each
 * autoGuidingCorrection call. autoGuidingCorrection turns the offset between those two positions
 * into RA and DEC pixel distances, caps them, sends east/west and north/south pulse-guide
 * commands, and appends to RACorrections, DECCorrections, CorrectionHistory and DistanceHistory.
 * DistanceHistory feeds back into later calls through the RMS values used for DEC equalization.
 * Preview updates are marshalled onto the form's thread with Invoke.
 */
using ASCOM.DeviceInterface;
using FASTTools;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace FAST
{
    public partial class FASTMain
    {
        #region Events

        #region Auto Guider

        /// <summary>
        /// Computes star centroid
        /// </summary>
        /// <param name="Init">(false) Computing current star centroid position (true) Computing initial star centroid position</param>
        /// <returns>operation output</returns>
        private bool autoGuidingComputeCentroid(bool Init)
        {
            short[][] img;

            // Every failure in this block, including the "Star lost" cases, is caught below,
            // traced, copied into FASTAutoGuiding.ErrorMessage and turned into a false return, so
            // callers only see the bool and read the reason from shared state.
            try
            {
                // Exposure is rounded to two decimals only for this log line; the camera call
                // below receives the unrounded value.
                writeFASTAutoGuidingLog($"> Exp.: {Math.Round(FASTGlobals.FASTAutoGuiding.Exposure, 2).FASTToString()}s | Bin.: {FASTGlobals.FASTAutoGuiding.Binning}", false, false, false);

                img = FASTGlobals.Automation.FASTGuidingCameraExpose(
                    FASTGlobals.FASTAutoGuiding.Exposure,
                    FASTGlobals.FASTAutoGuiding.Binning
                );

                // A null image means the exposure failed; the text already held in
                // FASTAutoGuiding.ErrorMessage becomes the exception message and is written back
                // unchanged by the catch.
                if (img == null) throw new Exception(FASTGlobals.FASTAutoGuiding.ErrorMessage);

                FASTTools.Tools.PlateSolve.ImageHandler imh = new FASTTools.Tools.PlateSolve.ImageHandler(
                    img,
                    FASTGlobals.Network,
                    FASTGlobals.FASTAutoGuiding.ApplyNoiseReduction,
                    FASTGlobals.FASTAutoGuiding.ResampleGuiderImage,
                    FASTGlobals.FASTAutoGuiding.BlurMatrix
                );

                // The three algorithm names are tested as exact strings in separate ifs rather
                // than else-if; a value matching none of them runs no detector, and the outcome is
                // then decided only by the RestrictedPeaks check below.
                if (FASTGlobals.FASTAutoGuiding.PeakDetectionAlgorithm == "Clustered")
                {
                    // The search window is inset by one pixel on each side, and the star area is
                    // doubled when the guider image is resampled, e.g. StarArea 6 becomes 12; when
                    // SaveGuiderImage is set, a timestamped TIFF path under FAST\tmpautoguiding
                    // below FASTMyDocumentsPath is passed.
                    imh.ClusteredPeakDetector(1, 1, imh.Width - 2, imh.Height - 2, FASTGlobals.FASTAutoGuiding.ResampleGuiderImage ? 2 * FASTGlobals.FASTAutoGuiding.StarArea : FASTGlobals.FASTAutoGuiding.StarArea, FASTGlobals.FASTAutoGuiding.SigmaThreshold, FASTGlobals.FASTAutoGuiding.MaxStars, FASTGlobals.FASTAutoGuiding.SaveGuiderImage, false, $@"{FASTGlobals.FASTMyDocumentsPath}\FAST\tmpautoguiding\GuiderImage_{FASTTools.Tools.GetTimeStamp()}.tif", false, FASTGlobals.FASTAutoGuiding.MinClusterSize, false, false);
                }

                if (FASTGlobals.FASTAutoGuiding.PeakDetectionAlgorithm == "Old")
                {
                    // The sigma factor starts at 0.999 and is lowered by 0.005 after each pass
                    // that finds no peak, so detection is retried with a looser threshold.
                    double _initial_sigma_factor = 0.999;
                    double _sigma_factor = _initial_sigma_factor;

                    // The loop ends as soon as a peak exists or once the factor has dropped to
                    // about 0.899, i.e. after roughly twenty passes.
                    while (imh.Peaks.Count < 1)
                    {
                        // A rectangle inset by two pixels is passed twice, together with a quarter
                        // of the inner width; for a 640-pixel-wide image that value is 636 / 4.0 =
                        // 159.
                        imh.PeakDetector(
                            2,
                            2,
                            imh.Width - 4,
                            imh.Height - 4,
                            _sigma_factor,
                            (imh.Width - 4) / 4.0,
                            2,
                            2,
                            imh.Width - 4,
                            imh.Height - 4
                        );

                        _sigma_factor -= 0.005;

                        if (_sigma_factor <= 0.899)
                        {
                            break;
                        }
                    }

                    // No peak even at the lowest factor means the star is treated as lost for this
                    // frame.
                    if (imh.Peaks.Count < 1) throw new Exception("Star lost");

                    // Only after a peak exists are background subtraction, star-area detection and
                    // peak weighting run, then RestrictPeaks keeps one peak over the full frame;
                    // RestrictedPeaks[0] is what gets stored below.
                    imh.BackgroundSubtract();
                    imh.StarAreaDetector(imh.Width - 4);
                    imh.ComputePeakWeight();
                    imh.RestrictPeaks(1, new System.Drawing.Rectangle(0, 0, imh.Width, imh.Height));

                    // The Old path throws its own "Star lost" here, without the handler's
                    // ExceptionMessage that the shared check below would add.
                    if (imh.RestrictedPeaks.Count < 1) throw new Exception("Star lost");
                }

                if (FASTGlobals.FASTAutoGuiding.PeakDetectionAlgorithm == "New")
                {
                    // Same one-pixel inset and star-area doubling as the Clustered path, but with
                    // no retry loop; whether a star was found is judged only by the shared check
                    // below.
                    imh.PeakDetector(1, 1, imh.Width - 2, imh.Height - 2, FASTGlobals.FASTAutoGuiding.ResampleGuiderImage ? 2 * FASTGlobals.FASTAutoGuiding.StarArea : FASTGlobals.FASTAutoGuiding.StarArea, FASTGlobals.FASTAutoGuiding.MaxStars, FASTGlobals.FASTAutoGuiding.SaveGuiderImage, false, $@"{FASTGlobals.FASTMyDocumentsPath}\FAST\tmpautoguiding\GuiderImage_{FASTTools.Tools.GetTimeStamp()}.tif", false, FASTGlobals.FASTAutoGuiding.SigmaThreshold, false, (List<FASTTools.Tools.PlateSolve.ImageHandler.ImagePixel>)null, false);
                }

                // Applies to every algorithm. MaxFluxFactor grows by 0.1 per lost frame only while
                // it is at or below 1.5, so e.g. 1.5 becomes 1.6 and then stops growing.
                if (imh.RestrictedPeaks.Count < 1)
                {
                    if (FASTGlobals.FASTAutoGuiding.MaxFluxFactor <= 1.5) FASTGlobals.FASTAutoGuiding.MaxFluxFactor += 0.1;
                    // The handler's message is copied before imh is released so it can still go
                    // into the exception text.
                    var message = imh.ExceptionMessage;
                    imh = null;

                    throw new Exception($"Star lost: {message}");
                }

                // Init picks the shared field that receives the first restricted peak:
                // InitialStarLocation is the fixed reference for autoGuidingCorrection,
                // CurrentStarLocation is the sample compared against it.
                if (Init)
                {
                    FASTGlobals.FASTAutoGuiding.InitialStarLocation = imh.RestrictedPeaks[0];

                    writeFASTAutoGuidingLog($">  *** Initial star -> Centroid: X = {Math.Round(FASTGlobals.FASTAutoGuiding.InitialStarLocation.X, 2).FASTToString()}, Y = {Math.Round(FASTGlobals.FASTAutoGuiding.InitialStarLocation.Y, 2).FASTToString()} ***", false, false, false);
                    // Only the first character of the algorithm name is logged, e.g. "C" for
                    // Clustered or "N" for New.
                    writeFASTAutoGuidingLog($">  *** Initial star -> Flux = {Math.Round(FASTGlobals.FASTAutoGuiding.InitialStarLocation.Flux, 0).ToString()} Algorithm = {FASTGlobals.FASTAutoGuiding.PeakDetectionAlgorithm[0].ToString()} ***", false, false, false);
                }
                else
                {
                    FASTGlobals.FASTAutoGuiding.CurrentStarLocation = imh.RestrictedPeaks[0];

                    writeFASTAutoGuidingLog($" | X = {Math.Round(FASTGlobals.FASTAutoGuiding.CurrentStarLocation.X, 2).FASTToString()}, Y = {Math.Round(FASTGlobals.FASTAutoGuiding.CurrentStarLocation.Y, 2).FASTToString()}", true, false, false);
                }

                // The preview has its own try so that a drawing failure is only traced and does
                // not turn a successfully located star into a false return.
                try
                {
                    // pcbGuidingStar is a WinForms control, so the delegate is run through Invoke
                    // on the form's thread; Invoke waits for it to finish, so imh is still
                    // referenced while it runs.
                    Func<int> del = delegate ()
                    {
                        // The original pixels are restored before stretching, so the preview is
                        // built from the image as exposed rather than from the state left by
                        // detection.
                        imh.RestoreOriginalImage();
                        System.Drawing.Bitmap bmp = imh.ApplyStretch();

                        pcbGuidingStar.BackgroundImage = bmp;
                        pcbGuidingStar.Invalidate();

                        return 0;
                    };

                    this.Invoke(del);
                }
                catch (Exception e)
                {
                    FASTTools.Tools.WriteTrace(e, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                }

                imh = null;

                return true;
            }
            catch (Exception e)
            {
                // The trace keeps the full exception, while ErrorMessage keeps only its text for
                // callers reading the reason after a false return.
                FASTTools.Tools.WriteTrace(e, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);

                FASTGlobals.FASTAutoGuiding.ErrorMessage = e.Message;

                return false;
            }
        }

        /// <summary>
        /// Computes the current star centroid from a new guider exposure
        /// </summary>
        /// <returns>operation outcome</returns>
        private bool autoGuidingComputeCentroid()
        {
            // Unlike the overload above, this version stores a whole-image ComputeCentroid result
            // in CurrentCentroid, never touches CurrentStarLocation, has no null-image check or
            // log line, and any failure returns false without tracing or setting ErrorMessage.
            try
            {
                FASTTools.Tools.PlateSolve.ImageHandler imh = new FASTTools.Tools.PlateSolve.ImageHandler(
                    FASTGlobals.Automation.FASTGuidingCameraExpose(
                        FASTGlobals.FASTAutoGuiding.Exposure,
                        FASTGlobals.FASTAutoGuiding.Binning
                    ),
                    FASTGlobals.Network,
                    FASTGlobals.FASTAutoGuiding.ApplyNoiseReduction,
                    FASTGlobals.FASTAutoGuiding.ResampleGuiderImage,
                    FASTGlobals.FASTAutoGuiding.BlurMatrix
                );

                // The centroid is computed before the preview so the stored value does not depend
                // on the UI update succeeding.
                FASTGlobals.FASTAutoGuiding.CurrentCentroid = imh.ComputeCentroid();

                // As above, a preview failure is traced but still leaves the method returning
                // true.
                try
                {
                    Func<int> del = delegate ()
                    {
                        imh.RestoreOriginalImage();
                        pcbGuidingStar.BackgroundImage = imh.ApplyStretch();
                        pcbGuidingStar.Invalidate();

                        return 0;
                    };

                    this.Invoke(del);
                }
                catch (Exception e)
                {
                    FASTTools.Tools.WriteTrace(e, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                }

                imh = null;

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Compares current star location vs initial star location (as a reference) and performs a correction to always keep the previous (initial) star position fixed while the mount is tracking
        /// </summary>
        /// <returns>operation outcome</returns>
        private bool autoGuidingCorrection()
        {
            // Any exception is reported in the guiding log and yields false; pulses already sent
            // before the failure are not undone.
            try
            {
                // Mirror the current star Y coordinate around the initial star position
                double correctedCurrentStarLocationY = FASTGlobals.FASTAutoGuiding.CurrentStarLocation.Y + 2 * (FASTGlobals.FASTAutoGuiding.InitialStarLocation.Y - FASTGlobals.FASTAutoGuiding.CurrentStarLocation.Y);
                // Without a flip adjustment the calibrated RA angle is used directly; otherwise
                // 180 is added when the current pier-flip state differs from the one at
                // calibration, wrapping above 360, e.g. 270 + 180 = 450 becomes 90.
                double RAAxis = FASTGlobals.FASTAutoGuiding.PolarAngleRAAxis;

                if (!FASTGlobals.FASTAutoGuiding.DisableCalibrationFlip)
                {
                    RAAxis = FASTGlobals.FASTAutoGuiding.CalibrationDoneWhenFlipped == FASTGlobals.FASTSession.Flipped ? FASTGlobals.FASTAutoGuiding.PolarAngleRAAxis : FASTGlobals.FASTAutoGuiding.PolarAngleRAAxis + 180;
                    RAAxis = RAAxis > 360 ? RAAxis - 360 : RAAxis;
                }

                // The offset is (Xc − Xi, Yi − Yc) because of the mirroring, e.g. initial Y 100
                // and current Y 103 give a corrected Y of 97 and an offset of −3; its polar angle,
                // returned in the RA field, decides only the RA direction.
                FASTTools.Tools.PolarCoordinates oPolarCoordinates = FASTGlobals.Tools.FromCartesianToPolar2D(new FASTTools.Tools.RectangularCoordinates(
                    FASTGlobals.FASTAutoGuiding.CurrentStarLocation.X - FASTGlobals.FASTAutoGuiding.InitialStarLocation.X,
                    correctedCurrentStarLocationY - FASTGlobals.FASTAutoGuiding.InitialStarLocation.Y,
                    0));

                // Determine if the correction is to the east or west
                // Correction to the east
                int lngRACorrectionDirection = 1;

                // Opposite DEC axis angle computation
                double lngOppositeDECAngle = FASTGlobals.FASTAutoGuiding.PolarAngleDECAxis + 180 > 360 ? FASTGlobals.FASTAutoGuiding.PolarAngleDECAxis + 180 - 360 : FASTGlobals.FASTAutoGuiding.PolarAngleDECAxis + 180;

                // The DEC axis and its opposite split the circle in two halves: the RA direction
                // becomes west (−1) when the offset angle lies in the same half as RAAxis, and
                // stays east (+1) otherwise. E.g. DEC axis 90, opposite 270, RAAxis 0: an offset
                // at 10° gives west, one at 180° gives east. Strict comparisons put angles exactly
                // on the DEC axis in the outer half.
                if (lngOppositeDECAngle > FASTGlobals.FASTAutoGuiding.PolarAngleDECAxis)
                {
                    if (RAAxis > FASTGlobals.FASTAutoGuiding.PolarAngleDECAxis && RAAxis < lngOppositeDECAngle)
                    {
                        if (oPolarCoordinates.RA > FASTGlobals.FASTAutoGuiding.PolarAngleDECAxis && oPolarCoordinates.RA < lngOppositeDECAngle) lngRACorrectionDirection *= -1; // Correction to the west
                    }
                    else
                    {
                        if (!(oPolarCoordinates.RA > FASTGlobals.FASTAutoGuiding.PolarAngleDECAxis) || !(oPolarCoordinates.RA < lngOppositeDECAngle)) lngRACorrectionDirection *= -1; // Correction to the west
                    }
                }
                else
                {
                    if (RAAxis > lngOppositeDECAngle && RAAxis < FASTGlobals.FASTAutoGuiding.PolarAngleDECAxis)
                    {
                        if (oPolarCoordinates.RA > lngOppositeDECAngle && oPolarCoordinates.RA < FASTGlobals.FASTAutoGuiding.PolarAngleDECAxis) lngRACorrectionDirection *= -1; // Correction to the west
                    }
                    else
                    {
                        if (!(oPolarCoordinates.RA > lngOppositeDECAngle) || !(oPolarCoordinates.RA < FASTGlobals.FASTAutoGuiding.PolarAngleDECAxis)) lngRACorrectionDirection *= -1; // Correction to the west
                    }
                }

                // Compute the intersection between the RA star line (with correction) and the DEC star line
                double[] result = FASTGlobals.Tools.ComputeLineIntersection(
                    FASTGlobals.FASTAutoGuiding.SlopeRA,
                    correctedCurrentStarLocationY - FASTGlobals.FASTAutoGuiding.InitialStarLocation.Y - FASTGlobals.FASTAutoGuiding.SlopeRA * (FASTGlobals.FASTAutoGuiding.CurrentStarLocation.X - FASTGlobals.FASTAutoGuiding.InitialStarLocation.X),
                    FASTGlobals.FASTAutoGuiding.SlopeDEC,
                    0);

                // We must add the initial star position since the line is referenced to the 0, 0 coordinate
                result[0] += FASTGlobals.FASTAutoGuiding.InitialStarLocation.X;
                // After this shift the intersection is in frame coordinates: the RA distance is
                // measured from it to (current X, corrected Y), and the DEC distance from it to
                // the initial star.
                result[1] += FASTGlobals.FASTAutoGuiding.InitialStarLocation.Y;

                // Compute the distance between the current+corrected star position and the intersection in the DEC star line
                // This is the correction for the RA
                double RACorrection = FASTGlobals.Tools.Distance(FASTGlobals.FASTAutoGuiding.CurrentStarLocation.X, correctedCurrentStarLocationY, result[0], result[1]);

                // Log the estimated RA correction
                FASTGlobals.FASTAutoGuiding.RACorrections.Add(lngRACorrectionDirection * RACorrection);

                // Determine if the correction is to the north or to the south
                int lngDECCorrectionDirection = 1;

                // Compute the current star position affected by the RA correction (already computed above)
                FASTTools.Tools.PolarCoordinates p2 = FASTGlobals.Tools.FromCartesianToPolar2D(new FASTTools.Tools.RectangularCoordinates(result[0] - FASTGlobals.FASTAutoGuiding.InitialStarLocation.X, result[1] - FASTGlobals.FASTAutoGuiding.InitialStarLocation.Y, 0));

                // The two angles lie 90° either side of the DEC axis, wrapped into 0–360, and mark
                // the line perpendicular to it, e.g. DEC axis 30 gives 120 and 300; an
                // intersection in the half holding the DEC axis direction means south.
                double lngTempAngle1 = FASTGlobals.FASTAutoGuiding.PolarAngleDECAxis + 90 > 360 ? FASTGlobals.FASTAutoGuiding.PolarAngleDECAxis + 90 - 360 : FASTGlobals.FASTAutoGuiding.PolarAngleDECAxis + 90;
                double lngTempAngle2 = FASTGlobals.FASTAutoGuiding.PolarAngleDECAxis - 90 < 0 ? FASTGlobals.FASTAutoGuiding.PolarAngleDECAxis - 90 + 360 : FASTGlobals.FASTAutoGuiding.PolarAngleDECAxis - 90;

                // DEC axis from 90 to 270: both bounds straddle it without wrapping, e.g. 180
                // gives 90 and 270, and an angle strictly between them means south. For a DEC axis
                // in 0–360, exactly one of the three cases matches.
                if (lngTempAngle1 > FASTGlobals.FASTAutoGuiding.PolarAngleDECAxis && lngTempAngle2 < FASTGlobals.FASTAutoGuiding.PolarAngleDECAxis)
                {
                    if (p2.RA > lngTempAngle2 && p2.RA < lngTempAngle1) lngDECCorrectionDirection *= -1; // Correction to south
                }

                // DEC axis below 90: the lower bound wrapped past 360, e.g. 30 gives 120 and 300,
                // so the south half wraps through 0 and angles 350 or 10 mean south.
                if (lngTempAngle1 > FASTGlobals.FASTAutoGuiding.PolarAngleDECAxis && lngTempAngle2 > FASTGlobals.FASTAutoGuiding.PolarAngleDECAxis)
                {
                    if (p2.RA > lngTempAngle2 || p2.RA < lngTempAngle1) lngDECCorrectionDirection *= -1; // Correction to south
                }

                // DEC axis above 270: the upper bound wrapped below 0, e.g. 300 gives 30 and 210,
                // so angles below 30 or above 210 mean south.
                if (lngTempAngle1 < FASTGlobals.FASTAutoGuiding.PolarAngleDECAxis && lngTempAngle2 < FASTGlobals.FASTAutoGuiding.PolarAngleDECAxis)
                {
                    if (p2.RA < lngTempAngle1 || p2.RA > lngTempAngle2) lngDECCorrectionDirection *= -1; // Correction to south
                }

                // Compute the distance between the intersection and the DEC axis reference point (the initial star position)
                // This is the correction for the DEC
                double DECCorrection = FASTGlobals.Tools.Distance(result[0], result[1], FASTGlobals.FASTAutoGuiding.InitialStarLocation.X, FASTGlobals.FASTAutoGuiding.InitialStarLocation.Y);

                // Log the estimated DEC correction
                FASTGlobals.FASTAutoGuiding.DECCorrections.Add(lngDECCorrectionDirection * DECCorrection);

                // Limit the corrections to the maximum impulses
                if (FASTGlobals.FASTAutoGuiding.ImpulsePerPixelRAMS * RACorrection * FASTGlobals.FASTAutoGuiding.CorrectionPercentageRA > FASTGlobals.FASTAutoGuiding.MaxRAImpulseMS)
                    RACorrection = FASTGlobals.FASTAutoGuiding.MaxRAImpulseMS / (FASTGlobals.FASTAutoGuiding.ImpulsePerPixelRAMS * FASTGlobals.FASTAutoGuiding.CorrectionPercentageRA);

                // Like the RA cap just above, the pixel distance is cut back so its pulse equals
                // the maximum, e.g. 100 ms/px, percentage 0.5 and max 500 ms turn 20 px (1000 ms)
                // into 500 / 50 = 10 px. RACorrections and DECCorrections already hold the
                // uncapped values; the histories below get the capped ones.
                if (FASTGlobals.FASTAutoGuiding.ImpulsePerPixelDECMS * DECCorrection * FASTGlobals.FASTAutoGuiding.CorrectionPercentageDEC > FASTGlobals.FASTAutoGuiding.MaxDECImpulseMS)
                    DECCorrection = FASTGlobals.FASTAutoGuiding.MaxDECImpulseMS / (FASTGlobals.FASTAutoGuiding.ImpulsePerPixelDECMS * FASTGlobals.FASTAutoGuiding.CorrectionPercentageDEC);

                // lngCorrRMS is built from column 0 of DistanceHistory (signed RA distances) and
                // lngCurrRMS from column 1 (signed DEC distances), both over the entries from
                // RMSStartingPoint on; the current correction is not yet included.
                double lngCorrRMS = 0;
                double lngCurrRMS = 0;

                // A negative starting point is clamped to 0 and written back into the shared
                // state, so later calls see the clamped value.
                FASTGlobals.FASTAutoGuiding.RMSStartingPoint = FASTGlobals.FASTAutoGuiding.RMSStartingPoint < 0 ? 0 : FASTGlobals.FASTAutoGuiding.RMSStartingPoint;

                // E.g. entries (3, 1) and (−1, 1) from index 0 give lngCorrRMS = √((9 + 1) / 2) ≈
                // 2.24 and lngCurrRMS = √((1 + 1) / 2) = 1.
                for (int i = FASTGlobals.FASTAutoGuiding.RMSStartingPoint; i < FASTGlobals.FASTAutoGuiding.DistanceHistory.Count; i++)
                {
                    lngCorrRMS += FASTGlobals.FASTAutoGuiding.DistanceHistory[i][0] * FASTGlobals.FASTAutoGuiding.DistanceHistory[i][0];
                    lngCurrRMS += FASTGlobals.FASTAutoGuiding.DistanceHistory[i][1] * FASTGlobals.FASTAutoGuiding.DistanceHistory[i][1];
                }

                // Compute the RMS for corrections and current distances
                lngCorrRMS = Math.Sqrt(lngCorrRMS / (FASTGlobals.FASTAutoGuiding.DistanceHistory.Count - FASTGlobals.FASTAutoGuiding.RMSStartingPoint));
                // When no entry lies past the starting point, as on the first correction, both
                // values are √(0/0) = NaN; every comparison with NaN is false, so the equalization
                // test below cannot fire.
                lngCurrRMS = Math.Sqrt(lngCurrRMS / (FASTGlobals.FASTAutoGuiding.DistanceHistory.Count - FASTGlobals.FASTAutoGuiding.RMSStartingPoint));

                // The RA pulse below is sent only when the capped distance exceeds
                // MinRADeltaForPulse; its length is ImpulsePerPixelRAMS × distance ×
                // CorrectionPercentageRA truncated to whole ms, e.g. 100 × 2.5 × 0.8 = 200 ms,
                // east for +1 and west for −1.
                bool blnEqualizationNeeded = false;

                // Send the estimated corrections to the mount through a pulse -> converting pixels to ms
                if (RACorrection > FASTGlobals.FASTAutoGuiding.MinRADeltaForPulse)
                    FASTGlobals.Automation.FASTGuidingPulse((int)(FASTGlobals.FASTAutoGuiding.ImpulsePerPixelRAMS * RACorrection * FASTGlobals.FASTAutoGuiding.CorrectionPercentageRA), lngRACorrectionDirection == 1 ? GuideDirections.guideEast : GuideDirections.guideWest);

                // DEC follows the same rule, north for +1 and south for −1; only when no DEC pulse
                // is due may an equalization pulse be sent instead.
                if (DECCorrection > FASTGlobals.FASTAutoGuiding.MinDECDeltaForPulse)
                {
                    FASTGlobals.Automation.FASTGuidingPulse((int)(FASTGlobals.FASTAutoGuiding.ImpulsePerPixelDECMS * DECCorrection * FASTGlobals.FASTAutoGuiding.CorrectionPercentageDEC), lngDECCorrectionDirection == 1 ? GuideDirections.guideNorth : GuideDirections.guideSouth);
                }
                else
                {
                    // Equalize the RMS values when the DEC delta is too small for a pulse
                    if (FASTGlobals.FASTAutoGuiding.RMSEqualizationEnabled)
                    {
                        // Fires only if lngCurrRMS is below lngCorrRMS by more than the
                        // MaxRMSDeltaForStartingEqualization fraction, e.g. 1 × 1.5 < 2.24 with a
                        // factor of 0.5. The pulse is ImpulsePerPixelDECMS × |difference| ×
                        // CorrectionPercentageDECForEqualization, sent in the DEC direction chosen
                        // above.
                        if (lngCurrRMS < lngCorrRMS && lngCurrRMS * (1 + FASTGlobals.FASTAutoGuiding.MaxRMSDeltaForStartingEqualization) < lngCorrRMS)
                        {
                            FASTGlobals.Automation.FASTGuidingPulse((int)(FASTGlobals.FASTAutoGuiding.ImpulsePerPixelDECMS * Math.Abs(lngCurrRMS - lngCorrRMS) * FASTGlobals.FASTAutoGuiding.CorrectionPercentageDECForEqualization), lngDECCorrectionDirection == 1 ? GuideDirections.guideNorth : GuideDirections.guideSouth);
                            blnEqualizationNeeded = true;
                        }
                    }
                }

                // Log the correction
                if (FASTGlobals.FASTAutoGuiding.CorrectionHistory.Count == 0)
                {
                    // The first entry records zero previous distances; later entries take them
                    // from the last entry's NewRADistance and NewDECDistance. The logged ms values
                    // are not truncated and are recorded even when the distance was below the
                    // pulse minimum and nothing was sent.
                    FASTGlobals.FASTAutoGuiding.CorrectionHistory.Add(new FASTGlobals.FASTAutoGuiding.CorrectionHistoryClass(
                        0, // No correction previous to this one
                        0, // No correction previous to this one
                        RACorrection * lngRACorrectionDirection,
                        DECCorrection * lngDECCorrectionDirection,
                        FASTGlobals.FASTAutoGuiding.ImpulsePerPixelRAMS * RACorrection * FASTGlobals.FASTAutoGuiding.CorrectionPercentageRA, // The RA impulse value in ms
                        FASTGlobals.FASTAutoGuiding.ImpulsePerPixelDECMS * DECCorrection * FASTGlobals.FASTAutoGuiding.CorrectionPercentageDEC // The DEC impulse value in ms
                    ));
                }
                else
                {
                    FASTGlobals.FASTAutoGuiding.CorrectionHistory.Add(new FASTGlobals.FASTAutoGuiding.CorrectionHistoryClass(
                        FASTGlobals.FASTAutoGuiding.CorrectionHistory[FASTGlobals.FASTAutoGuiding.CorrectionHistory.Count - 1].NewRADistance,
                        FASTGlobals.FASTAutoGuiding.CorrectionHistory[FASTGlobals.FASTAutoGuiding.CorrectionHistory.Count - 1].NewDECDistance,
                        RACorrection * lngRACorrectionDirection,
                        DECCorrection * lngDECCorrectionDirection,
                        FASTGlobals.FASTAutoGuiding.ImpulsePerPixelRAMS * RACorrection * FASTGlobals.FASTAutoGuiding.CorrectionPercentageRA, // The RA impulse value in ms
                        FASTGlobals.FASTAutoGuiding.ImpulsePerPixelDECMS * DECCorrection * FASTGlobals.FASTAutoGuiding.CorrectionPercentageDEC // The DEC impulse value in ms
                    ));
                }

                // Log the current star position
                FASTGlobals.FASTAutoGuiding.DistanceHistory.Add(new double[] { lngRACorrectionDirection * RACorrection, lngDECCorrectionDirection * DECCorrection });

                // Redraw the guiding graph (if it's integrated in FAST GUI)
                int negativeinitialpoint = FASTGlobals.FASTAutoGuiding.DistanceHistory.Count > FASTGlobals.GUIDEMEASURESPERWIDTH + 2 ? FASTGlobals.FASTAutoGuiding.DistanceHistory.Count - (FASTGlobals.GUIDEMEASURESPERWIDTH + 2) : 0;
                // The graph starts at the index that leaves the last GUIDEMEASURESPERWIDTH + 2
                // entries, e.g. a constant of 100 and 150 entries give 48, while up to 102 entries
                // give 0.
                if (FASTGlobals.FASTSession.AutoGuidingGraphIntegrated) drawguidegraph(negativeinitialpoint);

                // Update the RMS labels
                updateRMS();

                // Distances are shown in pixels to three decimals, the ms values truncated to int
                // and shown as 0 below the pulse minimum, and the direction letters follow the
                // signs: E/W for +1/−1 on RA, N/S for +1/−1 on DEC.
                writeFASTAutoGuidingLog($"> ΔRA = {Math.Round(RACorrection, 3).FASTToString()}px {((int)(RACorrection < FASTGlobals.FASTAutoGuiding.MinRADeltaForPulse ? 0 : FASTGlobals.FASTAutoGuiding.ImpulsePerPixelRAMS * RACorrection * FASTGlobals.FASTAutoGuiding.CorrectionPercentageRA)).ToString()}ms {(lngRACorrectionDirection == 1 ? "E" : "W")} | ΔDEC = {Math.Round(DECCorrection, 3).FASTToString()}px {((int)(DECCorrection < FASTGlobals.FASTAutoGuiding.MinDECDeltaForPulse ? 0 : FASTGlobals.FASTAutoGuiding.ImpulsePerPixelDECMS * DECCorrection * FASTGlobals.FASTAutoGuiding.CorrectionPercentageDEC)).ToString()}ms {(lngDECCorrectionDirection == 1 ? "N" : "S")}", false, false, false);

                if (blnEqualizationNeeded)
                {
                    // The impulse is computed again from the same RMS values so the log shows the
                    // length of the equalization pulse that was sent.
                    writeFASTAutoGuidingLog($"> Equalization needed --> DEC Impulse: {(int)(FASTGlobals.FASTAutoGuiding.ImpulsePerPixelDECMS * Math.Abs(lngCurrRMS - lngCorrRMS) * FASTGlobals.FASTAutoGuiding.CorrectionPercentageDECForEqualization)}ms {(lngDECCorrectionDirection == 1 ? "N" : "S")}", false, false, false);
                }

                return true;
            }
            catch (Exception e)
            {
                // Only the message is logged here; unlike the centroid methods, nothing is written
                // to the trace file or ErrorMessage.
                writeFASTAutoGuidingLog($"> Unable to perform correction: {e.Message}", false, false, false);

                return false;
            }
        }

        #endregion

        #endregion
    }
}
