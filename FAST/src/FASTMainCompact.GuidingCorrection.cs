 /*
  * Runs the guide-camera side of autoguiding. One routine searches a full-frame exposure for a
  * guide star, retuning exposure and star count in shared settings when the search fails, and on
  * success narrows the camera to a subframe around the star. Two routines expose a frame and
  * measure the star, one by peak detection and one by a plain centroid, and one turns the star's
  * offset into signed RA and DEC pulses along the calibrated axes. All four share state through
  * FASTGlobals.FASTAutoGuiding and return false instead of throwing. A correction needs
  * InitialStarLocation set first, by the initialization or by a centroid call with Init true, and
  * CurrentStarLocation set by a centroid call with Init false.
  */
 using System;
using System.Drawing;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using System.Xml.Serialization;
using ASCOM.DeviceInterface;
using FAST;
using FAST.Properties;
using FASTCustomControls;
using FASTOptions;
using FASTTelescopePositions;
using FASTTools.Tools;
using FASTTools.Tools.AstrometryDotNet;
using FASTTools.Tools.PlateSolve;
using MACTrackBarLib;
using Microsoft.WindowsAPICodePack.Shell.PropertySystem;
using Newtonsoft.Json;
using ProgressBars;
using Telegram.Bot.Types;
using Point = System.Drawing.Point;

namespace FAST
{
    /// <summary>
    ///  The main form of FAST
    ///  (v1.1.2)
    /// </summary>
    public partial class FASTMainCompact : Form
    {
        /// <summary>
        /// Preview of the latest guider frame; the centroid routines set its background image
        /// through Invoke so the assignment runs on the form's thread.
        /// </summary>
        private FASTPSPictureBox pcbGuidingStar;

        /// <summary>
        ///  Initialization of autoguiding
        ///  (v1.1.2)
        /// </summary>
        /// <returns></returns>
        private bool autoGuidingInitialization()
        {
            // Logs the calibration in use, takes one full-frame exposure lengthened by
            // InitialExposureFactor and asks the autoguiding tools for a star. On success it
            // restricts the camera readout to a box around the star and returns true. Any
            // exception ends in the catch, including those thrown on purpose below to report a
            // failed search; the catch logs the message, restores the full frame and returns
            // false.
            try
            {
                writeFASTAutoGuidingLog(String.Format("> *** Start Autoguiding *** ", FASTGlobals.Timestamp1),
                    false);
                writeFASTAutoGuidingLog(
                    String.Format("> Polar Angle RA Axis: {0}°",
                        Math.Round(FASTGlobals.FASTAutoGuiding.PolarAngleRAAxis, 2).FASTToString(),
                        FASTGlobals.Timestamp1), false);
                writeFASTAutoGuidingLog(
                    String.Format("> Slope RA Axis: {0}", Math.Round(FASTGlobals.FASTAutoGuiding.SlopeRA, 2).FASTToString()
                        , FASTGlobals.Timestamp1), false);
                writeFASTAutoGuidingLog(
                    String.Format("> Polar Angle DEC Axis: {0}°",
                        Math.Round(FASTGlobals.FASTAutoGuiding.PolarAngleDECAxis, 2).FASTToString(),
                        FASTGlobals.Timestamp1), false);
                writeFASTAutoGuidingLog(
                    String.Format("> Slope DEC Axis: {0}", Math.Round(FASTGlobals.FASTAutoGuiding.SlopeDEC, 2).FASTToString()
                        , FASTGlobals.Timestamp1), false);
                writeFASTAutoGuidingLog(
                    String.Format("> RA Impulse for a pixel movement: {0}ms",
                        FASTGlobals.FASTAutoGuiding.ImpulsePerPixelRAMS.ToString(), FASTGlobals.Timestamp1), false);
                writeFASTAutoGuidingLog(
                    String.Format("> DEC Impulse for a pixel movement: {0}ms",
                        FASTGlobals.FASTAutoGuiding.ImpulsePerPixelDECMS.ToString(), FASTGlobals.Timestamp1), false);
                // The pier side recorded at calibration is compared with the current one in
                // autoGuidingCorrection, which turns the RA axis angle by 180 degrees when they
                // differ unless the automatic flip is disabled.
                writeFASTAutoGuidingLog(
                    String.Format("> Calibration Pier Side: {0}",
                        FASTGlobals.FASTAutoGuiding.CalibrationDoneWhenFlipped
                            ? "POINTING WEST"
                            : "POINTING EAST", FASTGlobals.Timestamp1), false);
                writeFASTAutoGuidingLog(
                    String.Format("> Current Pier Side: {0}",
                        FASTGlobals.FASTSession.Flipped ? "POINTING WEST" : "POINTING EAST", FASTGlobals.Timestamp1), false);
                writeFASTAutoGuidingLog(
                    String.Format("> Calibration automatic flip: {0}",
                        FASTGlobals.FASTAutoGuiding.DisableCalibrationFlip ? "disabled" : "enabled", FASTGlobals.Timestamp1), false);

                // The star search needs the whole sensor, so any subframe left from a previous run
                // is cleared before exposing.
                FASTGlobals.Automation.FASTGuidingSetFullFrame(FASTGlobals.FASTAutoGuiding.Binning);

                writeFASTAutoGuidingLog(
                    String.Format("> Initial exposure factor = {1}", FASTGlobals.Timestamp1,
                        FASTGlobals.FASTAutoGuiding.InitialExposureFactor.FASTToString()), false);
                writeFASTAutoGuidingLog(
                    String.Format("> Max. stars = {1}", FASTGlobals.Timestamp1,
                        FASTGlobals.FASTAutoGuiding.MaxStars.ToString()), false);
                writeFASTAutoGuidingLog(
                    String.Format("> Finding guiding star (exposing {1}s)", FASTGlobals.Timestamp1,
                        Math.Round(FASTGlobals.FASTAutoGuiding.InitialExposureFactor *
                                   FASTGlobals.FASTAutoGuiding.Exposure, 2).FASTToString()), false);

                // The exposure length is the base exposure times InitialExposureFactor, and the
                // upper flux bound is MaxFlux scaled by MaxFluxFactor, a factor that
                // autoGuidingComputeCentroid raises each time it loses the star. A null result
                // means no usable star was found, and the tools' ErrorCode then tells why.
                FASTGlobals.FASTAutoGuiding.InitialStarLocation =
                    FASTGlobals.FASTAutoGuiding.AutoGuidingTools.FindGuidingStar(
                        FASTGlobals.Automation.FASTGuidingCameraExpose(
                            FASTGlobals.FASTAutoGuiding.InitialExposureFactor *
                            FASTGlobals.FASTAutoGuiding.Exposure, FASTGlobals.FASTAutoGuiding.Binning),
                        FASTGlobals.Network,
                        FASTGlobals.FASTAutoGuiding.StarArea,
                        FASTGlobals.FASTAutoGuiding.MaxStars,
                        (int)FASTGlobals.FASTAutoGuiding.CalibrationMinDistance,
                        FASTGlobals.FASTAutoGuiding.SavePeaks,
                        FASTGlobals.FASTAutoGuiding.UseAI,
                        String.Format("{0}\\FAST\\tmpautoguiding\\InitialGuiderImage_{1}.tif",
                            FASTGlobals.FASTMyDocumentsPath, FASTTools.Tools.GetTimeStamp()),
                        FASTGlobals.FASTAutoGuiding.MaxFluxFactor * FASTGlobals.FASTAutoGuiding.MaxFlux,
                        FASTGlobals.FASTAutoGuiding.MinFlux, false,
                        FASTGlobals.FASTAutoGuiding.SigmaThreshold,
                        FASTGlobals.FASTAutoGuiding.InitialExposureFactor);

                writeFASTAutoGuidingLog(
                    String.Format("> Status camera: {1}", FASTGlobals.Timestamp1,
                        FASTGlobals.Automation.ASCOMGuidingCamera.CameraState.ToString()), false);

                // Each failure branch changes a shared setting and then throws, so the catch
                // returns false while the changed exposure or star count stays in FASTGlobals for
                // the next attempt. An error code that matches none of the branches falls through
                // to the logging below, where the null location raises an exception that is caught
                // the same way.
                if (FASTGlobals.FASTAutoGuiding.InitialStarLocation == null)
                {
                    // Gives up without retuning when MaxStars already exceeds MaxStarsAllowed,
                    // when Exposure exceeds MaxExposureAllowed, or when Exposure is under half a
                    // second.
                    if (!(FASTGlobals.FASTAutoGuiding.MaxStars <=
                          FASTGlobals.FASTAutoGuiding.MaxStarsAllowed &&
                          (!(FASTGlobals.FASTAutoGuiding.Exposure >
                             FASTGlobals.FASTAutoGuiding.MaxExposureAllowed))) ||
                        FASTGlobals.FASTAutoGuiding.Exposure < .5)
                    {
                        throw new Exception("FAST can't adjust anymore the params. Limits have been reached");
                    }
                    else if (FASTGlobals.FASTAutoGuiding.AutoGuidingTools.ErrorCode ==
                             FASTTools.Tools.AutoGuiding.FindGuideStarErrorCodes.NoStarsFound)
                    {
                        // Example: a 2 s exposure becomes 2.4 s for the next search.
                        FASTGlobals.FASTAutoGuiding.Exposure *= 1.2;
                        throw new Exception("No stars found. Increas. exposure by 20%");
                    }
                    else if (FASTGlobals.FASTAutoGuiding.AutoGuidingTools.ErrorCode ==
                             FASTTools.Tools.AutoGuiding.FindGuideStarErrorCodes.StarsOutOfFluxRange)
                    {
                        // Doubles the number of candidate stars kept for the next search, for
                        // example 20 becomes 40.
                        FASTGlobals.FASTAutoGuiding.MaxStars *= 2;
                        throw new Exception("No stars in flux range. Increas. max. stars by a 2 factor");
                    }
                    else if (FASTGlobals.FASTAutoGuiding.AutoGuidingTools.ErrorCode ==
                             FASTTools.Tools.AutoGuiding.FindGuideStarErrorCodes.AllStarsAboveMaxFluxLimit)
                    {
                        // Both changes apply at once: the exposure shrinks to 80 percent, so 2 s
                        // becomes 1.6 s, and the star count doubles.
                        FASTGlobals.FASTAutoGuiding.Exposure *= 0.8;
                        FASTGlobals.FASTAutoGuiding.MaxStars *= 2;
                        throw new Exception(
                            "Stars all above the flux upper bound. Decreas. guiding exposure by 20%");
                    }
                    else if (FASTGlobals.FASTAutoGuiding.AutoGuidingTools.ErrorCode ==
                             FASTTools.Tools.AutoGuiding.FindGuideStarErrorCodes.AllstarsUnderMinFluxLimit)
                    {
                        // Same 20 percent rise as in the no-star case; for example, 2 s becomes
                        // 2.4 s.
                        FASTGlobals.FASTAutoGuiding.Exposure *= 1.2;
                        throw new Exception("Stars all below the flux lower bound. Increas. guiding exposure by 20%");
                    }
                }

                writeFASTAutoGuidingLog(
                    String.Format("> Found at: X = {0}, Y = {1}, Flux = {2}",
                        Math.Round(FASTGlobals.FASTAutoGuiding.InitialStarLocation.X, 2).FASTToString(),
                        Math.Round(FASTGlobals.FASTAutoGuiding.InitialStarLocation.Y, 2).FASTToString(),
                        Math.Round(FASTGlobals.FASTAutoGuiding.InitialStarLocation.Flux, 2).FASTToString(),
                        FASTGlobals.Timestamp1), false);
                writeFASTAutoGuidingLog(
                    String.Format("> ROI: StartX = {1} StartY = {2} NumX = {3} NumY = {4}", FASTGlobals.Timestamp1,
                        (int)FASTGlobals.FASTAutoGuiding.InitialStarLocation.X - FASTGlobals.FASTAutoGuiding.StarArea -
                        1,
                        (int)FASTGlobals.FASTAutoGuiding.InitialStarLocation.Y - FASTGlobals.FASTAutoGuiding.StarArea -
                        1, 2 * FASTGlobals.FASTAutoGuiding.StarArea + 1,
                        2 * FASTGlobals.FASTAutoGuiding.StarArea + 1), false);

                // The readout box is placed on the truncated star position with a half-width of
                // ceil(StarArea / 2) plus a margin of 2 pixels. Example: StarArea 15 and X 400.7
                // give ceil(7.5) = 8, StartX = 400 - 8 - 2 = 390 and NumX = 2 * 8 + 2 = 18, so
                // columns 390 to 407 are read.
                FASTGlobals.Automation.ASCOMGuidingCamera.StartX =
                    (int)FASTGlobals.FASTAutoGuiding.InitialStarLocation.X -
                    (int)Math.Ceiling(FASTGlobals.FASTAutoGuiding.StarArea / 2.0) - 2;
                FASTGlobals.Automation.ASCOMGuidingCamera.StartY =
                    (int)FASTGlobals.FASTAutoGuiding.InitialStarLocation.Y -
                    (int)Math.Ceiling(FASTGlobals.FASTAutoGuiding.StarArea / 2.0) - 2;
                // Width and height come from the same formula, so the box is square.
                FASTGlobals.Automation.ASCOMGuidingCamera.NumX =
                    2 * (int)Math.Ceiling(FASTGlobals.FASTAutoGuiding.StarArea / 2.0) + 2;
                FASTGlobals.Automation.ASCOMGuidingCamera.NumY =
                    2 * (int)Math.Ceiling(FASTGlobals.FASTAutoGuiding.StarArea / 2.0) + 2;

                writeFASTAutoGuidingLog(
                    String.Format("> Status camera: {1}", FASTGlobals.Timestamp1,
                        FASTGlobals.Automation.ASCOMGuidingCamera.CameraState.ToString()), false);

                // A star near the left or top edge gives a negative start, which is rejected here;
                // the catch then restores the full frame.
                if ((FASTGlobals.Automation.ASCOMGuidingCamera.StartX < 0) ||
                    (FASTGlobals.Automation.ASCOMGuidingCamera.StartY < 0))
                    throw new Exception("Invalid StartX/StartY");

                // A start at or beyond the sensor size is rejected the same way.
                if ((FASTGlobals.Automation.ASCOMGuidingCamera.StartX >=
                     FASTGlobals.Automation.ASCOMGuidingCamera.CameraXSize) ||
                    (FASTGlobals.Automation.ASCOMGuidingCamera.StartY >=
                     FASTGlobals.Automation.ASCOMGuidingCamera.CameraYSize))
                    throw new Exception("Invalid StartX/StartY");                    

                return true;
            }
            catch (Exception Ex)
            {
                writeFASTAutoGuidingLog(String.Format("> Error: {1}", FASTGlobals.Timestamp1, Ex.Message), false);
                // Without this, the subframe set above would stay on the camera after a failed
                // check, and the next search would not see the full sensor.
                FASTGlobals.Automation.FASTGuidingSetFullFrame(FASTGlobals.FASTAutoGuiding.Binning);
                return false;
            }
        }

        /// <summary>
        /// Autoguiding centroid computation function
        /// (v1.1.2)
        /// </summary>
        /// <param name="Init"></param>
        /// <returns></returns>
        private bool autoGuidingComputeCentroid(bool Init)
        {
            // Exposes one frame at the current exposure and binning and detects the guide star
            // with the algorithm named by PeakDetectionAlgorithm. It stores the first restricted
            // peak as the reference position when Init is true and as the current position when it
            // is false. Failures are traced, their message is saved in ErrorMessage and false is
            // returned.
            try
            {
                writeFASTAutoGuidingLog(
                    String.Format("> Exp.: {1}s | Bin.: {2}", FASTGlobals.Timestamp1,
                        Math.Round(FASTGlobals.FASTAutoGuiding.Exposure, 2).FASTToString(),
                        FASTGlobals.FASTAutoGuiding.Binning), false);

                var image = FASTGlobals.Automation.FASTGuidingCameraExpose(FASTGlobals.FASTAutoGuiding.Exposure,
                    FASTGlobals.FASTAutoGuiding.Binning);

                // A null frame is reported with whatever text ErrorMessage holds at this point.
                if (image == null)
                    throw new Exception(FASTGlobals.FASTAutoGuiding.ErrorMessage);

                // The handler is built with the noise reduction, resampling and blur chosen in the
                // settings.
                var img = new ImageHandler(image, FASTGlobals.Network,
                    FASTGlobals.FASTAutoGuiding.ApplyNoiseReduction,
                    FASTGlobals.FASTAutoGuiding.ResampleGuiderImage, FASTGlobals.FASTAutoGuiding.BlurMatrix);

                // Only the exact strings Clustered, Old and New select a detector. For Clustered
                // and New, the search size is doubled when the image is resampled, so StarArea 15
                // becomes 30, and a one-pixel border is left out of the search.
                if (FASTGlobals.FASTAutoGuiding.PeakDetectionAlgorithm == "Clustered")
                    img.ClusteredPeakDetector(1, 1, img.Width - 2, img.Height - 2,
                        FASTGlobals.FASTAutoGuiding.ResampleGuiderImage
                            ? 2 * FASTGlobals.FASTAutoGuiding.StarArea
                            : FASTGlobals.FASTAutoGuiding.StarArea, FASTGlobals.FASTAutoGuiding.SigmaThreshold, 
                        FASTGlobals.FASTAutoGuiding.MaxStars, 
                        FASTGlobals.FASTAutoGuiding.SaveGuiderImage, false,
                        String.Format("{0}\\FAST\\tmpautoguiding\\GuiderImage_{1}.tif",
                            FASTGlobals.FASTMyDocumentsPath, FASTTools.Tools.GetTimeStamp()), false,
                        FASTGlobals.FASTAutoGuiding.MinClusterSize, false, false);
                if (FASTGlobals.FASTAutoGuiding.PeakDetectionAlgorithm == "Old")
                {
                    // Starts with a threshold of 0.999 and lowers it by 0.005 per pass until a
                    // peak appears, stopping once it reaches about 0.899, so there are roughly
                    // twenty passes at most.
                    double threshold = 0.999;

                    while (img.Peaks.Count < 1)
                    {
                        img.PeakDetector(2, 2, img.Width - 4, img.Width - 4, threshold, (img.Width - 4) / 4.0, 2, 2,
                            img.Width - 4, img.Height - 4);
                        threshold -= 0.005;

                        if (threshold <= 0.899)
                            break;
                    }

                    // If no threshold produced a peak, the star is reported as lost.
                    if (img.Peaks.Count < 1)
                        throw new Exception("Star lost");

                    // After a peak is found, the handler's background, area and weight steps run
                    // in this order, and then RestrictPeaks is called with a count of 1 and the
                    // full image rectangle.
                    img.BackgroundSubtract();
                    img.StarAreaDetector(img.Width - 4);
                    img.ComputePeakWeight();
                    img.RestrictPeaks(1, new Rectangle(0, 0, img.Width, img.Height));

                    if (img.RestrictedPeaks.Count < 1)
                        throw new Exception("Star lost");
                }
                if (FASTGlobals.FASTAutoGuiding.PeakDetectionAlgorithm == "New")
                    img.PeakDetector(1, 1, img.Width - 2, img.Height - 2,
                        FASTGlobals.FASTAutoGuiding.ResampleGuiderImage
                            ? 2 * FASTGlobals.FASTAutoGuiding.StarArea
                            : FASTGlobals.FASTAutoGuiding.StarArea,
                        FASTGlobals.FASTAutoGuiding.MaxStars,
                        FASTGlobals.FASTAutoGuiding.SaveGuiderImage, false,
                        String.Format("{0}\\FAST\\tmpautoguiding\\GuiderImage_{1}.tif",
                            FASTGlobals.FASTMyDocumentsPath, FASTTools.Tools.GetTimeStamp()), false,
                        FASTGlobals.FASTAutoGuiding.SigmaThreshold, false, null, false);

                // All three algorithms feed RestrictedPeaks, and an empty list means the star was
                // lost.
                if (img.RestrictedPeaks.Count < 1)
                {
                    // Each loss raises the flux upper bound used by autoGuidingInitialization by
                    // 0.1. The increase happens only while the factor is 1.5 or less, so it ends
                    // near 1.6 at most; for example, 1.0 becomes 1.1.
                    if (FASTGlobals.FASTAutoGuiding.MaxFluxFactor <= 1.5)
                        FASTGlobals.FASTAutoGuiding.MaxFluxFactor += 0.1;

                    // The message is read before the handler reference is dropped so it can go
                    // into the exception text.
                    var message = img.ExceptionMessage;
                    img = null;

                    throw new Exception(String.Format("Star lost: {0}", message));
                }

                // With Init true this sets the reference position that autoGuidingCorrection
                // measures offsets from; with Init false it sets the position that gets corrected.
                if (Init)
                {
                    FASTGlobals.FASTAutoGuiding.InitialStarLocation = img.RestrictedPeaks[0];
                    writeFASTAutoGuidingLog(
                        String.Format(">  *** Initial star -> Centroid: X = {0}, Y = {1} ***",
                            Math.Round(FASTGlobals.FASTAutoGuiding.InitialStarLocation.X, 2).FASTToString(),
                            Math.Round(FASTGlobals.FASTAutoGuiding.InitialStarLocation.Y, 2).FASTToString(),
                            FASTGlobals.Timestamp1), false);
                    // Only the first letter of the algorithm name is logged: C, O or N.
                    writeFASTAutoGuidingLog(
                        String.Format(">  *** Initial star -> Flux = {0} Algorithm = {1} ***",
                            Math.Round(FASTGlobals.FASTAutoGuiding.InitialStarLocation.Flux, 0).ToString(),
                            FASTGlobals.FASTAutoGuiding.PeakDetectionAlgorithm[0].ToString(), FASTGlobals.Timestamp1),
                        false);
                }
                else
                {
                    FASTGlobals.FASTAutoGuiding.CurrentStarLocation = img.RestrictedPeaks[0];
                    writeFASTAutoGuidingLog(
                        String.Format(" | X = {0}, Y = {1}",
                            Math.Round(FASTGlobals.FASTAutoGuiding.CurrentStarLocation.X, 2).FASTToString(),
                            Math.Round(FASTGlobals.FASTAutoGuiding.CurrentStarLocation.Y, 2).FASTToString(),
                            FASTGlobals.Timestamp1), true, false);
                }

                // Display runs in its own try, so a failure to update the preview is only traced
                // and the measured position still counts as success.
                try
                {
                    Func<int> show_image = () =>
                    {
                        img.RestoreOriginalImage();
                        var bmp = img.ApplyStretch();

                        pcbGuidingStar.BackgroundImage = bmp;
                        pcbGuidingStar.Invalidate();

                        return 0;
                    };

                    // Invoke runs the delegate on the thread that owns the form and waits for it
                    // to finish, since Windows Forms controls may only be changed from that
                    // thread.
                    this.Invoke(show_image);
                }
                catch (Exception Ex)
                {
                    Tools.WriteTrace(Ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                }

                img = null;

                return true;
            }
            catch (Exception Ex)
            {
                Tools.WriteTrace(Ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                // The message kept here is what a later null exposure reports at the top of this
                // method.
                FASTGlobals.FASTAutoGuiding.ErrorMessage = Ex.Message;

                return false;
            }
        }

        /// <summary>
        /// Alternative CenterCentroid function
        /// (v1.1.2)
        /// </summary>
        /// <returns></returns>
        private bool autoGuidingComputeCentroid()
        {
            // Skips peak detection: it exposes one frame, stores ImageHandler.ComputeCentroid's
            // result in CurrentCentroid and shows the frame. It does not touch InitialStarLocation
            // or CurrentStarLocation, and any failure returns false without tracing or setting
            // ErrorMessage.
            try
            {
                var img = new ImageHandler(
                    FASTGlobals.Automation.FASTGuidingCameraExpose(FASTGlobals.FASTAutoGuiding.Exposure,
                        FASTGlobals.FASTAutoGuiding.Binning), FASTGlobals.Network,
                    FASTGlobals.FASTAutoGuiding.ApplyNoiseReduction,
                    FASTGlobals.FASTAutoGuiding.ResampleGuiderImage, FASTGlobals.FASTAutoGuiding.BlurMatrix);

                FASTGlobals.FASTAutoGuiding.CurrentCentroid = img.ComputeCentroid();

                try
                {
                    Func<int> show_image = () =>
                    {
                        img.RestoreOriginalImage();
                        pcbGuidingStar.BackgroundImage = img.ApplyStretch();
                        pcbGuidingStar.Invalidate();

                        return 0;
                    };

                    // Same thread hand-off as in the other centroid routine; a display failure is
                    // traced but does not change the result.
                    this.Invoke(show_image);
                }
                catch (Exception Ex)
                {
                    Tools.WriteTrace(Ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                }

                img = null;

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Autoguiding update function
        /// (v1.1.2)
        /// </summary>
        /// <returns></returns>
        private bool autoGuidingCorrection()
        {
            // Splits the star's offset from InitialStarLocation into a leg along the RA axis and a
            // leg along the DEC axis, using the calibrated angles and slopes. It signs each leg by
            // comparing angles, caps each at the maximum pulse length and sends guide pulses. It
            // then appends to RACorrections, DECCorrections, CorrectionHistory and DistanceHistory
            // before redrawing the graph and RMS. Any exception is logged and gives false.
            try
            {
                // Mirrors the current Y about the initial Y, which equals 2 * InitialY - CurrentY,
                // so the Y offset changes sign. Example: initial 100 and current 103 give 97, an
                // offset of -3 instead of +3. All later geometry uses this corrected Y.
                double CurrentYCorrectedForParity =
                    FASTGlobals.FASTAutoGuiding.CurrentStarLocation.Y + 2 *
                    (FASTGlobals.FASTAutoGuiding.InitialStarLocation.Y -
                     FASTGlobals.FASTAutoGuiding.CurrentStarLocation.Y);
                double polarAngleRA = FASTGlobals.FASTAutoGuiding.PolarAngleRAAxis;

                if (!FASTGlobals.FASTAutoGuiding.DisableCalibrationFlip)
                {
                    // A pier side that differs from the one at calibration turns the RA axis by
                    // 180 degrees; for example, 250 becomes 430 and then 70 after the wrap. With
                    // DisableCalibrationFlip set, the calibrated angle is used as is.
                    polarAngleRA = FASTGlobals.FASTAutoGuiding.CalibrationDoneWhenFlipped ==
                                   FASTGlobals.FASTSession.Flipped
                        ? FASTGlobals.FASTAutoGuiding.PolarAngleRAAxis
                        : FASTGlobals.FASTAutoGuiding.PolarAngleRAAxis + 180;
                    // Only values above 360 are wrapped, so exactly 360 stays 360.
                    polarAngleRA = polarAngleRA > 360 ? polarAngleRA - 360 : polarAngleRA;
                }

                // The offset from the reference star in polar form; its RA member serves as the
                // offset's angle in the comparisons below, and the variable is reused later for
                // the DEC test.
                var polarCoordinatesLastRACorrection =
                    FASTGlobals.Tools.FromCartesianToPolar2D(new RectangularCoordinates(
                        FASTGlobals.FASTAutoGuiding.CurrentStarLocation.X -
                        FASTGlobals.FASTAutoGuiding.InitialStarLocation.X,
                        CurrentYCorrectedForParity - FASTGlobals.FASTAutoGuiding.InitialStarLocation.Y, 0));

                #region ----> RECTIFICAR

                // d_ra is +1 for an east pulse and -1 for a west pulse.
                int d_ra = 1;

                // s is the DEC axis angle turned by 180 degrees, so the DEC axis line splits the
                // plane into the half between the two angles and the other half. The tests below
                // set d_ra to -1 exactly when the offset lies in the same half as the RA axis
                // direction, and angles on the line itself count as outside the open interval.
                // Example: DEC 90, s 270 and RA 0, so RA is outside (90, 270); an offset at 10
                // degrees is also outside, giving -1 and a west pulse, while one at 180 keeps +1
                // and goes east.
                double s =
                    FASTGlobals.FASTAutoGuiding.PolarAngleDECAxis + 180 > 360
                        ? FASTGlobals.FASTAutoGuiding.PolarAngleDECAxis + 180 - 360
                        : FASTGlobals.FASTAutoGuiding.PolarAngleDECAxis + 180;

                // Each interval is written from the smaller to the larger angle, so the branch
                // depends on whether adding 180 wrapped, which happens when DEC is above 180.
                if (s > FASTGlobals.FASTAutoGuiding.PolarAngleDECAxis)
                {
                    if (polarAngleRA > FASTGlobals.FASTAutoGuiding.PolarAngleDECAxis && polarAngleRA < s)
                    {
                        if (polarCoordinatesLastRACorrection.RA > FASTGlobals.FASTAutoGuiding.PolarAngleDECAxis &&
                            polarCoordinatesLastRACorrection.RA < s)
                            d_ra *= -1;
                    }
                    else
                    {
                        if (!(polarCoordinatesLastRACorrection.RA > FASTGlobals.FASTAutoGuiding.PolarAngleDECAxis) ||
                            !(polarCoordinatesLastRACorrection.RA < s))
                            d_ra *= -1;
                    }
                }
                else
                {
                    if (polarAngleRA > s && polarAngleRA < FASTGlobals.FASTAutoGuiding.PolarAngleDECAxis)
                    {
                        if (polarCoordinatesLastRACorrection.RA > s &&
                            polarCoordinatesLastRACorrection.RA < FASTGlobals.FASTAutoGuiding.PolarAngleDECAxis)
                            d_ra *= -1;
                    }
                    else
                    {
                        if (!(polarCoordinatesLastRACorrection.RA > s) ||
                            !(polarCoordinatesLastRACorrection.RA < FASTGlobals.FASTAutoGuiding.PolarAngleDECAxis))
                            d_ra *= -1;
                    }
                }

                // The first line has the RA slope and passes through the parity-corrected offset,
                // its intercept being dy - SlopeRA * dx. The second has the DEC slope and passes
                // through the reference star with intercept 0. Their crossing c, in offsets from
                // the reference star, splits the offset into a leg parallel to RA and a leg
                // parallel to DEC.
                double[] c = FASTGlobals.Tools.ComputeLineIntersection(FASTGlobals.FASTAutoGuiding.SlopeRA,
                    CurrentYCorrectedForParity - FASTGlobals.FASTAutoGuiding.InitialStarLocation.Y -
                    FASTGlobals.FASTAutoGuiding.SlopeRA * (FASTGlobals.FASTAutoGuiding.CurrentStarLocation.X -
                                                           FASTGlobals.FASTAutoGuiding.InitialStarLocation.X),
                    FASTGlobals.FASTAutoGuiding.SlopeDEC, 0);
                // Shifts c back to image coordinates so distances can be taken against absolute
                // positions.
                c[0] += FASTGlobals.FASTAutoGuiding.InitialStarLocation.X;
                c[1] += FASTGlobals.FASTAutoGuiding.InitialStarLocation.Y;

                // Length of the RA leg, from the current star to c; it is never negative, and d_ra
                // carries the sign.
                double ra_distance = FASTGlobals.Tools.Distance(FASTGlobals.FASTAutoGuiding.CurrentStarLocation.X,
                    CurrentYCorrectedForParity, c[0], c[1]);
                // Recorded before the cap below, unlike the entries added to CorrectionHistory and
                // DistanceHistory.
                FASTGlobals.FASTAutoGuiding.RACorrections.Add(d_ra * ra_distance);

                // d_dec is +1 for a north pulse and -1 for a south pulse; the angle tested now is
                // that of c relative to the reference star, which is the direction of the DEC leg.
                int d_dec = 1;
                polarCoordinatesLastRACorrection =
                    FASTGlobals.Tools.FromCartesianToPolar2D(new RectangularCoordinates(c[0] -
                            FASTGlobals.FASTAutoGuiding.InitialStarLocation.X,
                        c[1] - FASTGlobals.FASTAutoGuiding.InitialStarLocation.Y, 0));

                // s and s_1 lie 90 degrees either side of the DEC axis angle, each wrapped into 0
                // to 360. The three tests cover the case where neither wraps, the case where s_1
                // wraps (DEC below 90) and the case where s wraps (DEC above 270). Each sets d_dec
                // to -1 when the DEC leg points within 90 degrees of the DEC axis direction.
                // Example: DEC 90 gives s 180 and s_1 0; a leg at 80 degrees lies between them, so
                // the pulse goes south, while one at 260 keeps north.
                s = FASTGlobals.FASTAutoGuiding.PolarAngleDECAxis + 90 > 360
                    ? FASTGlobals.FASTAutoGuiding.PolarAngleDECAxis + 90 - 360
                    : FASTGlobals.FASTAutoGuiding.PolarAngleDECAxis + 90;
                double s_1 = FASTGlobals.FASTAutoGuiding.PolarAngleDECAxis - 90 < 0
                    ? FASTGlobals.FASTAutoGuiding.PolarAngleDECAxis - 90 + 360
                    : FASTGlobals.FASTAutoGuiding.PolarAngleDECAxis - 90;

                if ((s > FASTGlobals.FASTAutoGuiding.PolarAngleDECAxis) &&
                    (s_1 < FASTGlobals.FASTAutoGuiding.PolarAngleDECAxis))
                {
                    if ((polarCoordinatesLastRACorrection.RA > s_1) &&
                        (polarCoordinatesLastRACorrection.RA < s))
                        d_dec *= -1;
                }

                if ((s > FASTGlobals.FASTAutoGuiding.PolarAngleDECAxis) &&
                    (s_1 > FASTGlobals.FASTAutoGuiding.PolarAngleDECAxis))
                {
                    if ((polarCoordinatesLastRACorrection.RA > s_1) ||
                        (polarCoordinatesLastRACorrection.RA < s))
                        d_dec *= -1;
                }

                if ((s < FASTGlobals.FASTAutoGuiding.PolarAngleDECAxis) &&
                    (s_1 < FASTGlobals.FASTAutoGuiding.PolarAngleDECAxis))
                {
                    if ((polarCoordinatesLastRACorrection.RA < s) ||
                        (polarCoordinatesLastRACorrection.RA > s_1))
                        d_dec *= -1;
                }

                // Length of the DEC leg, from c to the reference star.
                double dec_distance = FASTGlobals.Tools.Distance(c[0], c[1],
                    FASTGlobals.FASTAutoGuiding.InitialStarLocation.X,
                    FASTGlobals.FASTAutoGuiding.InitialStarLocation.Y);
                FASTGlobals.FASTAutoGuiding.DECCorrections.Add(d_dec * dec_distance);

                #endregion

                // Caps each pulse at its maximum by shrinking the distance so the pulse lands
                // exactly on the limit. Example: 50 ms per pixel, 4 px and a 0.8 correction share
                // give 160 ms; with a 100 ms maximum, the RA distance becomes 100 / (50 * 0.8) =
                // 2.5 px.
                if ((FASTGlobals.FASTAutoGuiding.ImpulsePerPixelRAMS * ra_distance *
                     FASTGlobals.FASTAutoGuiding.CorrectionPercentageRA >
                     FASTGlobals.FASTAutoGuiding.MaxRAImpulseMS))
                    ra_distance = FASTGlobals.FASTAutoGuiding.MaxRAImpulseMS /
                                  (FASTGlobals.FASTAutoGuiding.ImpulsePerPixelRAMS *
                                   FASTGlobals.FASTAutoGuiding.CorrectionPercentageRA);

                // Same cap for DEC, using its own per-pixel impulse, share and maximum.
                if ((FASTGlobals.FASTAutoGuiding.ImpulsePerPixelDECMS * dec_distance *
                     FASTGlobals.FASTAutoGuiding.CorrectionPercentageDEC >
                     FASTGlobals.FASTAutoGuiding.MaxDECImpulseMS))
                    dec_distance = FASTGlobals.FASTAutoGuiding.MaxDECImpulseMS /
                                   (FASTGlobals.FASTAutoGuiding.ImpulsePerPixelDECMS *
                                    FASTGlobals.FASTAutoGuiding.CorrectionPercentageDEC);

                /// ************ Compute RMS
                double RA_RMS = 0.0;
                // The RMS covers DistanceHistory from RMSStartingPoint on, before this correction
                // is appended, so it describes earlier cycles only.
                double DEC_RMS = 0.0;

                // A negative starting point is raised to 0 and written back to the shared setting.
                FASTGlobals.FASTAutoGuiding.RMSStartingPoint =
                    FASTGlobals.FASTAutoGuiding.RMSStartingPoint < 0
                        ? 0
                        : FASTGlobals.FASTAutoGuiding.RMSStartingPoint;

                for (int i = FASTGlobals.FASTAutoGuiding.RMSStartingPoint;
                    i < FASTGlobals.FASTAutoGuiding.DistanceHistory.Count;
                    i++)
                {
                    RA_RMS += FASTGlobals.FASTAutoGuiding.DistanceHistory[i][0] *
                              FASTGlobals.FASTAutoGuiding.DistanceHistory[i][0];
                    DEC_RMS += FASTGlobals.FASTAutoGuiding.DistanceHistory[i][1] *
                               FASTGlobals.FASTAutoGuiding.DistanceHistory[i][1];
                }

                // With no entries from the starting point on, this is 0 / 0, which gives NaN; NaN
                // fails every comparison below, so no equalization pulse follows.
                RA_RMS = Math.Sqrt(RA_RMS /
                                   (FASTGlobals.FASTAutoGuiding.DistanceHistory.Count -
                                    FASTGlobals.FASTAutoGuiding.RMSStartingPoint));
                DEC_RMS = Math.Sqrt(DEC_RMS /
                                    (FASTGlobals.FASTAutoGuiding.DistanceHistory.Count -
                                     FASTGlobals.FASTAutoGuiding.RMSStartingPoint));

                bool RMS_equalization = false;

                // A pulse is sent only when the distance is strictly above the minimum. Its length
                // is ImpulsePerPixelRAMS * distance * CorrectionPercentageRA truncated to whole
                // milliseconds; for example, 2.5 px at 50 ms and 0.8 give 100 ms.
                if (ra_distance > FASTGlobals.FASTAutoGuiding.MinRADeltaForPulse)
                    FASTGlobals.Automation.FASTGuidingPulse(
                        (int)(FASTGlobals.FASTAutoGuiding.ImpulsePerPixelRAMS * ra_distance *
                              FASTGlobals.FASTAutoGuiding.CorrectionPercentageRA),
                        d_ra == 1
                            ? GuideDirections.guideEast
                            : GuideDirections.guideWest);

                // DEC works the same way, and the equalization pulse below can only be sent when
                // no DEC pulse is due, so one cycle never sends two DEC pulses.
                if (dec_distance > FASTGlobals.FASTAutoGuiding.MinDECDeltaForPulse)
                    FASTGlobals.Automation.FASTGuidingPulse(
                        (int)(FASTGlobals.FASTAutoGuiding.ImpulsePerPixelDECMS * dec_distance *
                              FASTGlobals.FASTAutoGuiding.CorrectionPercentageDEC),
                        d_dec == 1
                            ? GuideDirections.guideNorth
                            : GuideDirections.guideSouth);
                else
                {
                    if (FASTGlobals.FASTAutoGuiding.RMSEqualizationEnabled)
                    {
                        // Equalization needs the DEC RMS to fall below the RA RMS by more than the
                        // MaxRMSDeltaForStartingEqualization share. Example: RA 1.0 px, DEC 0.5 px
                        // and a share of 0.5 give 0.75 < 1.0, so a DEC pulse sized for the 0.5 px
                        // gap is sent in the direction of this cycle's d_dec.
                        if (DEC_RMS < RA_RMS
                            && DEC_RMS * (1 + FASTGlobals.FASTAutoGuiding.MaxRMSDeltaForStartingEqualization) < RA_RMS)
                        {
                            FASTGlobals.Automation.FASTGuidingPulse(
                                (int)(FASTGlobals.FASTAutoGuiding.ImpulsePerPixelDECMS *
                                      Math.Abs(DEC_RMS - RA_RMS) *
                                      FASTGlobals.FASTAutoGuiding.CorrectionPercentageDECForEqualization),
                                d_dec == 1
                                    ? GuideDirections.guideNorth
                                    : GuideDirections.guideSouth);
                            RMS_equalization = true;
                        }
                    }
                }

                // Each history entry carries the previous entry's new distances as its old ones,
                // and the first entry starts from 0, 0. Both distances are signed and taken after
                // the cap, along with pulse lengths computed without the minimum check.
                if (FASTGlobals.FASTAutoGuiding.CorrectionHistory.Count == 0)
                {
                    FASTGlobals.FASTAutoGuiding.CorrectionHistory.Add(
                        new FASTGlobals.FASTAutoGuiding.CorrectionHistoryClass(0, 0,
                            ra_distance * d_ra,
                            dec_distance * d_dec,
                            FASTGlobals.FASTAutoGuiding.ImpulsePerPixelRAMS * ra_distance *
                            FASTGlobals.FASTAutoGuiding.CorrectionPercentageRA,
                            FASTGlobals.FASTAutoGuiding.ImpulsePerPixelDECMS * dec_distance *
                            FASTGlobals.FASTAutoGuiding.CorrectionPercentageDEC));
                }
                else
                {
                    FASTGlobals.FASTAutoGuiding.CorrectionHistory.Add(
                        new FASTGlobals.FASTAutoGuiding.CorrectionHistoryClass(
                            FASTGlobals.FASTAutoGuiding.CorrectionHistory[
                                FASTGlobals.FASTAutoGuiding.CorrectionHistory.Count - 1].NewRADistance,
                            FASTGlobals.FASTAutoGuiding.CorrectionHistory[
                                FASTGlobals.FASTAutoGuiding.CorrectionHistory.Count - 1].NewDECDistance,
                            ra_distance * d_ra,
                            dec_distance * d_dec,
                            FASTGlobals.FASTAutoGuiding.ImpulsePerPixelRAMS * ra_distance *
                            FASTGlobals.FASTAutoGuiding.CorrectionPercentageRA,
                            FASTGlobals.FASTAutoGuiding.ImpulsePerPixelDECMS * dec_distance *
                            FASTGlobals.FASTAutoGuiding.CorrectionPercentageDEC));
                }

                // Signed, capped distances, with index 0 for RA and index 1 for DEC; the RMS of
                // later cycles is built from these pairs.
                double[] distances = new double[] { (d_ra * ra_distance), (d_dec * dec_distance) };
                FASTGlobals.FASTAutoGuiding.DistanceHistory.Add(distances);

                // First history index the graph draws, which keeps the last GUIDEMEASURESPERWIDTH
                // + 2 entries. Example: if that sum were 102 and 150 entries existed, drawing
                // would start at 48; with 102 or fewer entries it starts at 0.
                int StarIdx = FASTGlobals.FASTAutoGuiding.DistanceHistory.Count >
                              FASTGlobals.GUIDEMEASURESPERWIDTH + 2
                    ? FASTGlobals.FASTAutoGuiding.DistanceHistory.Count -
                      (FASTGlobals.GUIDEMEASURESPERWIDTH + 2)
                    : 0;

                // The graph is redrawn only when AutoGuidingGraphIntegrated is set; updateRMS runs
                // either way.
                if (FASTGlobals.FASTSession.AutoGuidingGraphIntegrated)
                    drawguidegraph(StarIdx);

                updateRMS();

                // The logged pulse is 0 when a distance is below its minimum, and the letters give
                // the directions chosen from d_ra and d_dec.
                writeFASTAutoGuidingLog(String.Format("> ΔRA = {0}px {2}ms {3} | ΔDEC = {1}px {4}ms {5}",
                    Math.Round(ra_distance, 3).FASTToString(), Math.Round(dec_distance, 3).FASTToString(),
                    (int)((ra_distance < FASTGlobals.FASTAutoGuiding.MinRADeltaForPulse) ? 0 : (FASTGlobals.FASTAutoGuiding.ImpulsePerPixelRAMS * ra_distance * FASTGlobals.FASTAutoGuiding.CorrectionPercentageRA)),
                    d_ra == 1 ? "E" : "W",
                    (int)((dec_distance < FASTGlobals.FASTAutoGuiding.MinDECDeltaForPulse) ? 0 : (FASTGlobals.FASTAutoGuiding.ImpulsePerPixelDECMS * dec_distance * FASTGlobals.FASTAutoGuiding.CorrectionPercentageDEC)),
                    d_dec == 1 ? "N" : "S"), false, false);

                // Logs the same equalization pulse length that was computed when the pulse was
                // sent.
                if (RMS_equalization)
                {
                    writeFASTAutoGuidingLog(String.Format("> Equalization needed --> DEC Impulse: {0}ms {1}",
                        (int)(FASTGlobals.FASTAutoGuiding.ImpulsePerPixelDECMS *
                              Math.Abs(DEC_RMS - RA_RMS) *
                              FASTGlobals.FASTAutoGuiding.CorrectionPercentageDECForEqualization),
                        d_dec == 1 ? "N" : "S", FASTGlobals.Timestamp1), false);
                }

                return true;
            }
            catch (Exception Ex)
            {
                // Entries already appended to the histories in this call stay in place when an
                // exception ends it.
                writeFASTAutoGuidingLog(String.Format("> Unable to perform correction: {0}", Ex.Message), false);

                return false;
            }
        }
    }
}
