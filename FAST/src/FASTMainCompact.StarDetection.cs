/*
 * Finds a single star for autofocus and works out the exposure to use for the focus run. It takes
 * an exposure with the main filter, or reloads the FITS file kept in _testfilepath when
 * StandAloneRun is set, and detects peaks. It picks one peak away from the frame border, cuts a
 * subframe around it, and measures flux and HFD on that subframe. The flux is compared with
 * MinFlux and MaxFlux, and the result goes into shared FASTGlobals.FASTAutofocus fields such as
 * RecalculatedExposureDuration, Error, CurrentFlux and StarForAutoFind. Every exception is traced
 * and swallowed, so callers see failure only as a returned pixel at (-1, -1).
 */
using ASCOM.DeviceInterface;
using ASCOM.DriverAccess;
using FAST.astrometry;
using FAST.tools;
using FASTCameraControls;
using FASTCustomControls;
using FASTObservingPlan.UserControls;
using FASTOpticsControls;
using FASTOtherControls;
using FASTSchedulerControls;
using FASTScriptingControls;
using FASTSequence.UserControls;
using FASTSettingsControls;
using FASTTools;
using FASTToolsControls;
using FASTWeatherControls;
using MACTrackBarLib;
using Microsoft.WindowsAPICodePack.Dialogs;
using Newtonsoft.Json;
using Ookii.Dialogs.WinForms;
using Owf.Controls;
using ProgressBars;
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Management;
using System.Windows.Forms;
using static FASTTools.Tools;
using Path = System.IO.Path;
using Telegram.Bot;
using Telegram.Bot.Types;
using File = System.IO.File;
using FormStartPosition = System.Windows.Forms.FormStartPosition;
using Image = System.Drawing.Image;
using ImageFormat = System.Drawing.Imaging.ImageFormat;
using Object = System.Object;
using Rectangle = System.Drawing.Rectangle;
using SystemColors = System.Drawing.SystemColors;
using SystemFonts = System.Drawing.SystemFonts;
using Message = Telegram.Bot.Types.Message;
using ImageHandler = FASTTools.Tools.PlateSolve.ImageHandler;
using ImagePixel = FASTTools.Tools.PlateSolve.ImageHandler.ImagePixel;
namespace FAST
{
    public partial class FASTMainCompact : Form
    {
        /// <summary>
        /// Detection that retries the peak detector with a falling fit threshold and can shrink
        /// StarAreaHalfSize to keep out a neighbouring star. Returns the chosen peak in full-frame
        /// coordinates, or a pixel at (-1, -1) on any failure.
        /// </summary>
        private ImagePixel detectStar(bool StandAloneRun)
        {
            // X = Y = -1 is the failure marker returned from both catch blocks.
            ImagePixel returnValue = new ImagePixel();
            returnValue.X = -1d;
            returnValue.Y = -1d;
            // The isolation check below may overwrite StarAreaHalfSize with a smaller value. This
            // backup lets both the success path and the outer catch put the configured value back.
            FASTGlobals.FASTAutofocus.StarAreaHalfSizeBackup = FASTGlobals.FASTAutofocus.StarAreaHalfSize;
            try
            {
                // Minimum fit quality passed to PeakDetector. The retry loops below lower it in
                // 0.005 steps until stars appear.
                double kernelFitFailureThreshold = 0.999d;
                double[][] Subframe;

                // img holds the full frame. img1 is reused, first for the isolation subframe and
                // then for the final measurement subframe.
                ImageHandler img1;
                ImageHandler img;
                // In standalone mode no exposure is taken. The FITS at _testfilepath is read, so
                // it must point at a readable file, normally one saved by an earlier
                // non-standalone run. Otherwise ReadFIT fails and the outer catch returns (-1,
                // -1).
                if (!StandAloneRun)
                {
                    // The file name has a timestamp that is exact only to the second. Two
                    // detections within the same second would write to the same path.
                    var aux_destFitsFile = FASTGlobals.FASTMyDocumentsPath + @"\" + "FAST" +
                                           @"\tmpautofocus\" + @"AutoFocus_StarDetection_" +
                                           DateTime.Now.ToString("yyyyMMddHHmmss") + ".fit";
                    
                    // The filter name comes from column 1 of the row at index Mainfilter in the
                    // filter mapping grid.
                    writelog("> Running alternative algorithm 2");
                    writelog(String.Format("> Exposing filter: {0}. Exposure: {1}s",
                        FASTGlobals.DgvFilterMapping.Rows[FASTGlobals.FASTAutofocus.Mainfilter].Cells[1].Value.ToString(),
                        FASTGlobals.FASTAutofocus.InitialExposureDuration));
                    // When saving is on, the frame goes through a FITS file on disk. That file
                    // also becomes the input for later standalone runs.
                    if (FASTGlobals.FASTAutofocus.SaveStarDetectionImage)
                    {
                        // A failed exposure raises an exception with the automation error text.
                        // The outer catch traces it and returns the failure pixel.
                        if (!FASTGlobals.Automation.CameraExposeAndSave(FASTGlobals.FASTAutofocus.InitialExposureDuration, 1, FASTGlobals.FASTAutofocus.Mainfilter, aux_destFitsFile, !FASTGlobals.FASTOptics.InterfaceMaximDL))
                            throw new Exception(FASTGlobals.Automation.ErrorMessage);
                        // _testfilepath is updated only on this saved-file path. The in-memory
                        // branch below leaves it pointing at the last saved frame.
                        _testfilepath = aux_destFitsFile;
                        img = new ImageHandler(ImageHandler.ReadFIT(aux_destFitsFile), FASTGlobals.Network);
                    }
                    else
                    {
                        // The exposure is kept in memory only, so no file is written and
                        // _testfilepath is left unchanged.
                        var aux_image = FASTGlobals.Automation.FASTPSCameraExpose(FASTGlobals.FASTAutofocus.InitialExposureDuration, 1, FASTGlobals.FASTAutofocus.Mainfilter, 1);
                        img = new ImageHandler(aux_image, FASTGlobals.Network, false, false);
                    }
                }
                else
                    img = new ImageHandler(ImageHandler.ReadFIT(_testfilepath), FASTGlobals.Network);

                // Resets the threshold before the retry loop.
                kernelFitFailureThreshold = 0.999d;

                writelog(String.Format("> Finding stars (Star area recalculation is OFF)"));
                // Runs at most about twenty passes. The threshold goes 0.999, 0.994, 0.989 and so
                // on, and the loop stops once it reaches 0.899 or at least one peak is found.
                while (img.Peaks.Count < 1)
                {
                    img.PeakDetector(2, 2, FASTGlobals.FASTAutofocus.StarDetectionKernelMaxSize,
                        FASTGlobals.FASTAutofocus.StarDetectionKernelMaxSize, kernelFitFailureThreshold,
                        FASTGlobals.FASTAutofocus.StarDetectionKernelMaxSize / 4.00d, 0, 0, img.Width, img.Height);
                    // Each pass lowers the fit threshold by 0.005, which lets fainter or less
                    // star-like kernels count as peaks.
                    kernelFitFailureThreshold -= 5 * 0.001d;
                    if (kernelFitFailureThreshold <= 0.899d)
                        break;
                }

                // Zero peaks even at the lowest threshold sets NoStarFound and aborts. The catch
                // turns this into the (-1, -1) return.
                if (img.Peaks.Count < 1)
                {
                    writelog("> Star detection failed --> peak detector found 0 stars");
                    FASTGlobals.FASTAutofocus.NoStarFound = true;
                    throw new Exception("Peak detector found 0 stars");
                }
                else
                {
                    FASTGlobals.FASTAutofocus.NoStarFound = false;
                    // Background subtraction, star-area sizing and peak weighting run in this
                    // order before RestrictPeaks picks the candidate list.
                    img.BackgroundSubtract();
                    img.StarAreaDetector((int)FASTGlobals.FASTAutofocus.StarAreaHalfSize);
                    img.ComputePeakWeight();
                    img.RestrictPeaks(20, new Rectangle(0, 0, img.Width, img.Height));
                    // discard stars too close to the border
                    img.RestrictedPeaks = img.RestrictedPeaks.Where(rp => rp.X + FASTGlobals.FASTAutofocus.StarAreaHalfSize < img.Width && (rp.X - FASTGlobals.FASTAutofocus.StarAreaHalfSize) > 0 && rp.Y + FASTGlobals.FASTAutofocus.StarAreaHalfSize < img.Height && (rp.Y - FASTGlobals.FASTAutofocus.StarAreaHalfSize) > 0).ToList();
                    // Removes peaks that sit close together, using 10 as the distance argument.
                    // This runs after the border filter, so it acts only on stars that passed it.
                    img.ClearVeryNearPeaks(true, 10d);
                    // Restores the image data after BackgroundSubtract, before the ReadPixel calls
                    // below cut subframes from img.
                    img.RestoreOriginalImage();

                    // Without the isolation check, idx stays 0 and the first restricted peak is
                    // used. If the border filter left the list empty, indexing at 0 throws and the
                    // method returns (-1, -1).
                    var idx = 0;
                    if (FASTGlobals.FASTAutofocus.CheckForAdditionalStarsInFocusArea)
                    {
                        // -1 survives the loop only when RestrictedPeaks is empty. Every pass of
                        // the loop ends in a break or a throw, so only the first candidate is
                        // examined.
                        idx = -1;
                        foreach (var ap in img.RestrictedPeaks)
                        {
                            // now check if there is more that one star, reduce possible StarArea
                            var aux_starAreaHalfSize = (int)(2.0d * FASTGlobals.FASTAutofocus.StarAreaHalfSize);
                            // The window is twice StarAreaHalfSize in each direction. Near an edge
                            // each axis is clamped on its own: with half size 30 and x1 = 20, the
                            // X half size becomes 20, giving a 40-pixel-wide subframe.
                            int aux_starAreaHalfSizeY = aux_starAreaHalfSize;
                            int x1 = (int)ap.X;
                            int y1 = (int)ap.Y;
                            aux_starAreaHalfSize = x1 - aux_starAreaHalfSize < 0 ? x1 : aux_starAreaHalfSize;
                            aux_starAreaHalfSize = x1 + aux_starAreaHalfSize > img.Width - 1 ? img.Width - x1 : aux_starAreaHalfSize;
                            aux_starAreaHalfSizeY = y1 - aux_starAreaHalfSizeY < 0 ? y1 : aux_starAreaHalfSizeY;
                            aux_starAreaHalfSizeY = y1 + aux_starAreaHalfSizeY > img.Height - 1 ? img.Height - y1 : aux_starAreaHalfSizeY;
                            // Subframe rows are indexed from 0 by subtracting the window's top
                            // edge. Columns are offset the same way by its left edge.
                            Subframe = new double[2 * aux_starAreaHalfSizeY][];
                            for (double j = y1 - aux_starAreaHalfSizeY; j < (double)(y1 + aux_starAreaHalfSizeY); j++)
                            {
                                Subframe[(int)(j - (y1 - aux_starAreaHalfSizeY))] = new double[(int)(2 * aux_starAreaHalfSize)];
                                for (double i = x1 - aux_starAreaHalfSize; i < (double)(x1 + aux_starAreaHalfSize); i++)
                                    Subframe[(int)(j - (y1 - aux_starAreaHalfSizeY))][(int)(i - (x1 - aux_starAreaHalfSize))] = img.ReadPixel(i, j);
                            }

                            // Looks for at least 10 peaks in the subframe, using a smaller kernel
                            // and 5.0 for the argument that is K/4 in the full-frame call. The
                            // same falling-threshold schedule is used as for the full frame.
                            img1 = new ImageHandler(Subframe, FASTGlobals.Network);
                            kernelFitFailureThreshold = 0.999d;
                            while (img1.Peaks.Count < 10)
                            {
                                img1.PeakDetector(1, 1, FASTGlobals.FASTAutofocus.StarDetectionKernelMaxSize, FASTGlobals.FASTAutofocus.StarDetectionKernelMaxSize, kernelFitFailureThreshold, 5.0d, 0, 0, img1.Width, img1.Height);
                                kernelFitFailureThreshold -= 5 * 0.001d;
                                if (kernelFitFailureThreshold <= 0.899d)
                                    break;
                            }
                            // Exactly one peak means the candidate is alone in its window, so it
                            // is accepted as is.
                            if (img1.Peaks.Count == 1)
                            {
                                idx = img.RestrictedPeaks.IndexOf(ap);
                                break;
                            }

                            // With more than one raw peak, background subtraction, star-area
                            // sizing at 10 and near-peak merging may still reduce the count to
                            // one.
                            img1.BackgroundSubtract();
                            img1.StarAreaDetector(10);
                            img1.ClearVeryNearPeaks(false, 10d);

                            if (img1.Peaks.Count == 1)
                            {
                                idx = img.RestrictedPeaks.IndexOf(ap);
                                break;
                            }

                            // From here on the candidate is kept unless the allowed star area is
                            // too small.
                            idx = img.RestrictedPeaks.IndexOf(ap);
                            // The distance returned here becomes the new star-area half size when
                            // it is large enough.
                            var maxStarDistance = img1.ComputeMaxDistanceForASingleStarInTheField(false);

                            // If the allowed radius is at least MinStarAreaHalfSize, it replaces
                            // StarAreaHalfSize for the measurement below. A smaller radius means a
                            // neighbour is too close and detection fails.
                            if (!(maxStarDistance < FASTGlobals.FASTAutofocus.MinStarAreaHalfSize))
                            {
                                // adjust the star area
                                FASTGlobals.FASTAutofocus.StarAreaHalfSize = maxStarDistance;
                                // This shrunk value stays in effect until the restore at the end
                                // or in the outer catch.
                                break;
                            }
                            else
                            {
                                writelog("Failed -> Nearby stars in the focus area", true, false);
                                throw new Exception("Nearby stars in the focus area");
                            }
                        }
                    }

                    // Reached only when the isolation check ran on an empty list.
                    if (idx == -1)
                    {
                        writelog("Failed -> No stars found", true, false);
                        throw new Exception("No star found");
                    }

                    // -1 records that no Gaussian-fit star area was measured on this path.
                    FASTGlobals.FASTAutofocus.GaussianFitStarArea = -1;

                    writelog(String.Format("> Suitable star at x = {0}, y = {1}", Math.Round(img.RestrictedPeaks[idx].X, 3).FASTToString(), Math.Round(img.RestrictedPeaks[idx].Y, 3).FASTToString()));

                    // Uses StarAreaHalfSize, which may have been reduced by the isolation check,
                    // and clamps the window at the image edges before copying pixels.
                    var starAreaHalfSize = (int)FASTGlobals.FASTAutofocus.StarAreaHalfSize;
                    int starAreaHalfSizeY = starAreaHalfSize;
                    int X1 = (int)img.RestrictedPeaks[idx].X;
                    int Y1 = (int)img.RestrictedPeaks[idx].Y;
                    starAreaHalfSize = X1 - starAreaHalfSize < 0 ? X1 : starAreaHalfSize;
                    starAreaHalfSize = X1 + starAreaHalfSize > img.Width - 1 ? img.Width - X1 : starAreaHalfSize;
                    starAreaHalfSizeY = Y1 - starAreaHalfSizeY / 2 < 0 ? Y1 : starAreaHalfSizeY;
                    starAreaHalfSizeY = Y1 + starAreaHalfSizeY / 2 > img.Height - 1 ? img.Height - Y1 : starAreaHalfSizeY;
                    // The subframe is 2 × half-size rows by 2 × half-size columns. For example,
                    // half size 15 gives 30 × 30 pixels, read from the full frame through
                    // ReadPixel.
                    Subframe = new double[2 * starAreaHalfSizeY][];

                    for (double j = Y1 - starAreaHalfSizeY; j < Y1 + starAreaHalfSizeY; j++)
                    {
                        Subframe[(int)(j - (Y1 - starAreaHalfSizeY))] = new double[(int)(2 * starAreaHalfSize)];
                        for (double i = X1 - starAreaHalfSize; i < X1 + starAreaHalfSize; i++)
                            Subframe[(int)(j - (Y1 - starAreaHalfSizeY))][(int)(i - (X1 - starAreaHalfSize))] = img.ReadPixel(i, j);
                    }

                    // A new ImageHandler over the subframe lets HFD and flux be measured on the
                    // chosen star alone.
                    img1 = new ImageHandler(Subframe, FASTGlobals.Network);
                    // Adds a peak by hand at the subframe centre instead of detecting one. Its
                    // StarArea is inset by one pixel on each side: half size 15 gives Rectangle(1,
                    // 1, 28, 28).
                    var imagePixel = new ImagePixel();
                    imagePixel.X = FASTGlobals.FASTAutofocus.StarAreaHalfSize;
                    imagePixel.Y = FASTGlobals.FASTAutofocus.StarAreaHalfSize;
                    imagePixel.StarArea = new Rectangle(1, 1, 2 * (int)FASTGlobals.FASTAutofocus.StarAreaHalfSize - 2, 2 * (int)FASTGlobals.FASTAutofocus.StarAreaHalfSize - 2);

                    img1.Peaks.Add(imagePixel);
                    // Computes flux and HFD for the hand-placed peak, which is Peaks[0] on the
                    // next lines.
                    img1.HFD(false, -1, false);
                    writelog(string.Format("> Total flux is: {0}", Math.Round(img1.Peaks[0].Flux, 0).FASTToString()));
                    writelog(String.Format("> HFD: {0} [{1}]", Math.Round(img1.MeanHFD(false), 2).FASTToString(), FASTGlobals.FASTAutofocus.UseNewHFDRoutine ? "New routine" : "Old routine"));
                    // CurrentFlux is stored rounded to an int, and StarForAutoFind keeps the
                    // full-frame peak for later use.
                    FASTGlobals.FASTAutofocus.CurrentFlux = Convert.ToInt32(Math.Round(img1.Peaks[0].Flux, 0));
                    FASTGlobals.FASTAutofocus.StarForAutoFind = img.RestrictedPeaks[idx];
                    double MyFactor = 0.0d;
                    // Scales the measured flux to the target exposure by the square root of the
                    // exposure ratio. Target 4 s over initial 1 s gives a factor of 2, so a flux
                    // of 3000 is judged as 6000.
                    MyFactor = Math.Sqrt(((FASTGlobals.FASTAutofocus.UseAutoFindStar ? FASTGlobals.FASTAutofocus.TargetExposureFromStarData : FASTGlobals.FASTAutofocus.TargetExposure)) / FASTGlobals.FASTAutofocus.InitialExposureDuration);
                    // During repositioning, flux checks are skipped, Error is left unchanged and
                    // the initial exposure is kept.
                    if (!FASTGlobals.FASTAutofocus.RepositionProcedureIsRunning)
                    {
                        FASTGlobals.FASTAutofocus.Error = FASTGlobals.AutofocusError.NONE;
                        // Target and tolerance come from star data when UseAutoFindStar is set,
                        // and from the fixed settings otherwise.
                        double targetExposure = FASTGlobals.FASTAutofocus.UseAutoFindStar ? FASTGlobals.FASTAutofocus.TargetExposureFromStarData : FASTGlobals.FASTAutofocus.TargetExposure;
                        double targetExposureTolerance = FASTGlobals.FASTAutofocus.UseAutoFindStar ? FASTGlobals.FASTAutofocus.TargetExposureToleranceFromStarData : FASTGlobals.FASTAutofocus.TargetExposureTolerance;

                        // If the star is too faint, the longest allowed exposure, target × (1 +
                        // tolerance), is tried. With target 4 s and tolerance 0.5 that is 6 s, a
                        // factor of √6 ≈ 2.45. It fails as TOODIM if the flux is still below
                        // MinFlux or 6 s exceeds MaxTargetExposureAllowed.
                        if (img1.Peaks[0].Flux * MyFactor < FASTGlobals.FASTAutofocus.MinFlux && !StandAloneRun)
                        {
                            double RecalculatedExposureExposureFactor = Math.Sqrt((targetExposure * (1d + targetExposureTolerance)) / FASTGlobals.FASTAutofocus.InitialExposureDuration);
                            FASTGlobals.FASTAutofocus.RecalculatedExposureDuration = targetExposure * (1.0d + targetExposureTolerance);
                            // RecalculatedExposureDuration has already been set at this point, so
                            // it holds the longer value even when TOODIM is raised.
                            if ((img1.Peaks[0].Flux * RecalculatedExposureExposureFactor < FASTGlobals.FASTAutofocus.MinFlux || FASTGlobals.FASTAutofocus.RecalculatedExposureDuration > FASTGlobals.FASTAutofocus.MaxTargetExposureAllowed) && !StandAloneRun)
                            {
                                FASTGlobals.FASTAutofocus.Error = FASTGlobals.AutofocusError.TOODIM;
                                writelog("> Autofocus failure: star is too dim");
                                throw new Exception("Autofocus failure: star is too dim");
                            }
                            else
                                writelog(string.Format("> Recalculated flux ( {1} ) isn't between the expected values. Adjusting the exposure to {0}s", Math.Round(FASTGlobals.FASTAutofocus.RecalculatedExposureDuration, 2).FASTToString(), (int)(img1.Peaks[0].Flux * MyFactor)));
                        }
                        else if (img1.Peaks[0].Flux * MyFactor > FASTGlobals.FASTAutofocus.MaxFlux && !StandAloneRun)
                        {
                            // The mirror case for a star that is too bright tries target × (1 −
                            // tolerance). With 4 s and 0.5 that is 2 s, a factor of 1. It fails as
                            // TOOBRIGHT if the flux is still above MaxFlux or 2 s is below
                            // MinTargetExposureAllowed.
                            double RecalculatedExposureExposureFactor = Math.Sqrt((targetExposure * (1d - targetExposureTolerance)) / FASTGlobals.FASTAutofocus.InitialExposureDuration);
                            FASTGlobals.FASTAutofocus.RecalculatedExposureDuration = targetExposure * (1.0d - targetExposureTolerance);
                            if ((img1.Peaks[0].Flux * RecalculatedExposureExposureFactor > FASTGlobals.FASTAutofocus.MaxFlux || FASTGlobals.FASTAutofocus.RecalculatedExposureDuration < FASTGlobals.FASTAutofocus.MinTargetExposureAllowed) && !StandAloneRun)
                            {
                                FASTGlobals.FASTAutofocus.Error = FASTGlobals.AutofocusError.TOOBRIGHT;
                                writelog("> Autofocus failure: star is too bright");
                                throw new Exception("Autofocus failure: star is too bright");
                            }
                            else
                                writelog(string.Format("> Recalculated flux ( {1} ) isn't between the expected values. Adjusting the exposure to {0}s", Math.Round(FASTGlobals.FASTAutofocus.RecalculatedExposureDuration, 2).FASTToString(), (int)(img1.Peaks[0].Flux * MyFactor)));
                        }
                        else if (!StandAloneRun)
                        {
                            // When the flux is in range, the target exposure is used unchanged. In
                            // standalone runs none of these branches runs and
                            // RecalculatedExposureDuration is left as it was.
                            FASTGlobals.FASTAutofocus.RecalculatedExposureDuration = FASTGlobals.FASTAutofocus.UseAutoFindStar ? FASTGlobals.FASTAutofocus.TargetExposureFromStarData : FASTGlobals.FASTAutofocus.TargetExposure;
                            writelog(string.Format("> Recalculated flux ( {1} ) is between the expected values. New exposure is  {0}s", Math.Round(FASTGlobals.FASTAutofocus.RecalculatedExposureDuration, 2).FASTToString(), (int)(img1.Peaks[0].Flux * MyFactor)));
                        }
                    }
                    else
                        FASTGlobals.FASTAutofocus.RecalculatedExposureDuration = FASTGlobals.FASTAutofocus.InitialExposureDuration;
                    // Standalone runs also show the measured subframe in the focus-star picture
                    // box.
                    if (StandAloneRun)
                    {
                        try
                        {
                            // The picture box is updated through Invoke so the control is touched
                            // on its owning UI thread.
                            Func<int> action = delegate  
                            {
                                img1.RestoreOriginalImage();
                                pcbFocuseStar.BackgroundImage = img1.ApplyStretch();
                                pcbFocuseStar.Invalidate();
                                return 0;
                            };
                            // Invoke blocks until the delegate has run on the UI thread.
                            this.Invoke(action);
                        }
                        catch (Exception ex)
                        {
                            // A display failure is traced and returns the failure pixel, even
                            // though a star was found.
                            WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                            return returnValue;
                        }
                    }

                    // Puts back the configured half size so the next call starts from it rather
                    // than from a value shrunk by the isolation check.
                    FASTGlobals.FASTAutofocus.StarAreaHalfSize = FASTGlobals.FASTAutofocus.StarAreaHalfSizeBackup;
                    // Returns the chosen peak in full-frame coordinates. StarForAutoFind holds the
                    // same peak.
                    return img.RestrictedPeaks[idx]; //  { return value with found area }
                }
            }
            catch (Exception ex)
            {
                // Every failure above, including deliberate throws and index errors, ends here as
                // a traced (-1, -1) return with the star area restored.
                WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                FASTGlobals.FASTAutofocus.StarAreaHalfSize = FASTGlobals.FASTAutofocus.StarAreaHalfSizeBackup;
                return returnValue;
            }
        }

        /// <summary>
        /// Single-pass detection that ranks stars by flux and picks the brightest one away from the
        /// border. It does not change StarAreaHalfSize, so nothing has to be backed up or restored.
        /// </summary>
        private ImagePixel detectStarNew(bool StandAloneRun)
        {
            // X = Y = -1 is the failure marker returned from both catch blocks.
            ImagePixel returnValue = new ImagePixel();
            returnValue.X = -1d;
            returnValue.Y = -1d;
            // Exposure and file handling match detectStar: a FITS file when saving, memory
            // otherwise, and _testfilepath in standalone mode.
            try
            {
                double[][] Subframe;

                ImageHandler img;
                // Non-standalone runs take a fresh exposure with the main filter at the initial
                // exposure duration.
                if (!StandAloneRun)
                {
                    // Timestamped to the second, inside the tmpautofocus folder under My
                    // Documents.
                    var aux_destFitsFile = FASTGlobals.FASTMyDocumentsPath + @"\" + "FAST" +
                                           @"\tmpautofocus\" + @"AutoFocus_StarDetection_" +
                                           DateTime.Now.ToString("yyyyMMddHHmmss") + ".fit";
                    
                    writelog("> Running alternative algorithm 1");
                    writelog(String.Format("> Exposing filter: {0}. Exposure: {1}s",
                        FASTGlobals.DgvFilterMapping.Rows[FASTGlobals.FASTAutofocus.Mainfilter].Cells[1].Value.ToString(),
                        FASTGlobals.FASTAutofocus.InitialExposureDuration));
                    // Saving also updates _testfilepath, which standalone runs read.
                    if (FASTGlobals.FASTAutofocus.SaveStarDetectionImage)
                    {
                        if (!FASTGlobals.Automation.CameraExposeAndSave(FASTGlobals.FASTAutofocus.InitialExposureDuration, 1, FASTGlobals.FASTAutofocus.Mainfilter, aux_destFitsFile, !FASTGlobals.FASTOptics.InterfaceMaximDL))
                            throw new Exception(FASTGlobals.Automation.ErrorMessage);
                        // Updated only when a file is saved.
                        _testfilepath = aux_destFitsFile;
                        img = new ImageHandler(ImageHandler.ReadFIT(aux_destFitsFile), FASTGlobals.Network);
                    }
                    else
                    {
                        // In-memory exposure, so _testfilepath keeps its older value.
                        var aux_image = FASTGlobals.Automation.FASTPSCameraExpose(FASTGlobals.FASTAutofocus.InitialExposureDuration, 1, FASTGlobals.FASTAutofocus.Mainfilter, 1);
                        img = new ImageHandler(aux_image, FASTGlobals.Network, false, false);
                    }
                }
                else
                    img = new ImageHandler(ImageHandler.ReadFIT(_testfilepath), FASTGlobals.Network);

                // GaussianFitForStarAreaDetection controls whether PeakDetector sizes star areas
                // by fit. It also decides below whether GaussianFitStarArea gets a measured width.
                writelog(String.Format("> Finding stars (Star area recalculation is {0})", FASTGlobals.FASTAutofocus.GaussianFitForStarAreaDetection ? "ON" : "OFF"));
                // The search box leaves a margin of twice the maximum kernel size on every side.
                // With K = 16 and a 3000-pixel width, x0 = 32 and dx = 2936, so columns 32 to 2968
                // are searched.
                var x0 = 2 * FASTGlobals.FASTAutofocus.StarDetectionKernelMaxSize;
                var y0 = 2 * FASTGlobals.FASTAutofocus.StarDetectionKernelMaxSize;
                var dx = img.Width - x0 * 2;
                var dy = img.Height - y0 * 2;
                // One detection pass with no threshold retry. The diagnostic TIFF is named from
                // _testfilepath, which after an in-memory exposure still names the last saved
                // frame.
                img.PeakDetector(x0, y0, dx, dy, FASTGlobals.FASTPlateSolve.StarArea, 10, FASTGlobals.FASTAutofocus.SaveStarDetectionImage, FASTGlobals.FASTPlateSolve.AIOn, string.Format("{0}\\FAST\\tmpautofocus\\{1}_{2}_PD.tif", FASTGlobals.FASTMyDocumentsPath, Path.GetFileNameWithoutExtension(_testfilepath), GetTimeStamp()), false, 3d, FASTGlobals.FASTAutofocus.GaussianFitForStarAreaDetection, null, true);

                // Only RestrictedPeaks is checked here, because that list supplies the candidate
                // star.
                if (img.RestrictedPeaks.Count < 1)
                {
                    writelog("> Star detection failed --> peak detector found 0 stars");
                    FASTGlobals.FASTAutofocus.NoStarFound = true;
                    throw new Exception("Peak detector found 0 stars");
                }
                else
                {
                    // NoStarFound is cleared before the list is filtered, so it stays false even
                    // if no candidate survives the border filter.
                    FASTGlobals.FASTAutofocus.NoStarFound = false;
                    // Sorts by flux from brightest down, then drops stars whose star-area box
                    // would cross the border, so index 0 is the brightest usable star. An empty
                    // result makes the next index throw, which ends in the (-1, -1) return.
                    img.RestrictedPeaks = img.RestrictedPeaks.OrderByDescending(rp1 => rp1.Flux).Where(rp => rp.X + FASTGlobals.FASTAutofocus.StarAreaHalfSize < img.Width && (rp.X - FASTGlobals.FASTAutofocus.StarAreaHalfSize) > 0 && rp.Y + FASTGlobals.FASTAutofocus.StarAreaHalfSize < img.Height && (rp.Y - FASTGlobals.FASTAutofocus.StarAreaHalfSize) > 0).ToList();
                    // Always the first, brightest candidate. There is no isolation check against
                    // neighbours.
                    int idx = 0;
                    // The fitted box width of the chosen star is stored for later use. Otherwise
                    // -1 records that no fit was made.
                    if (FASTGlobals.FASTAutofocus.GaussianFitForStarAreaDetection)
                        FASTGlobals.FASTAutofocus.GaussianFitStarArea = img.RestrictedPeaks[idx].StarArea.Width;
                    else
                        FASTGlobals.FASTAutofocus.GaussianFitStarArea = -1;
                    // Logs the full-frame position of the chosen star, rounded to three decimals.
                    writelog(String.Format("> Suitable star at x = {0}, y = {1}", Math.Round(img.RestrictedPeaks[idx].X, 3).FASTToString(), Math.Round(img.RestrictedPeaks[idx].Y, 3).FASTToString()));

                    // Same clamped subframe cut as in detectStar, with the configured
                    // StarAreaHalfSize.
                    int aux_starAreaHalfSize = (int)FASTGlobals.FASTAutofocus.StarAreaHalfSize;
                    int aux_starAreaHalfSizeY = aux_starAreaHalfSize;
                    int x1 = (int)img.RestrictedPeaks[idx].X;
                    int y1 = (int)img.RestrictedPeaks[idx].Y;
                    aux_starAreaHalfSize = x1 - aux_starAreaHalfSize < 0 ? x1 : aux_starAreaHalfSize;
                    aux_starAreaHalfSize = x1 + aux_starAreaHalfSize > img.Width - 1 ? img.Width - x1 : aux_starAreaHalfSize;
                    aux_starAreaHalfSizeY = y1 - aux_starAreaHalfSizeY / 2 < 0 ? y1 : aux_starAreaHalfSizeY;
                    aux_starAreaHalfSizeY = y1 + aux_starAreaHalfSizeY / 2 > img.Height - 1 ? img.Height - y1 : aux_starAreaHalfSizeY;
                    Subframe = new double[2 * aux_starAreaHalfSizeY][];
                    for (double j = y1 - aux_starAreaHalfSizeY; j < y1 + aux_starAreaHalfSizeY; j++)
                    {
                        Subframe[(int)(j - (y1 - aux_starAreaHalfSizeY))] = new double[(int)(2 * aux_starAreaHalfSize)];
                        for (double i = x1 - aux_starAreaHalfSize; i < x1 + aux_starAreaHalfSize; i++)
                            Subframe[(int)(j - (y1 - aux_starAreaHalfSizeY))][(int)(i - (x1 - aux_starAreaHalfSize))] = img.ReadPixel(i, j);
                    }
                    // As in detectStar, a hand-made peak is placed at the subframe centre with its
                    // area inset by one pixel, and flux and HFD are measured on it alone.
                    var img1 = new ImageHandler(Subframe, FASTGlobals.Network);
                    // Its position and area both come from StarAreaHalfSize.
                    var imagePixel = new ImagePixel();
                    imagePixel.X = FASTGlobals.FASTAutofocus.StarAreaHalfSize;
                    imagePixel.Y = FASTGlobals.FASTAutofocus.StarAreaHalfSize;
                    imagePixel.StarArea = new Rectangle(1, 1, 2 * (int)FASTGlobals.FASTAutofocus.StarAreaHalfSize - 2, 2 * (int)FASTGlobals.FASTAutofocus.StarAreaHalfSize - 2);
                    img1.Peaks.Add(imagePixel);

                    // Fills the flux and HFD of Peaks[0], which the logging and limit checks below
                    // read.
                    img1.HFD(false, -1, false);
                    writelog(string.Format("> Total flux is: {0}", Math.Round(img1.Peaks[0].Flux, 0).FASTToString()));
                    writelog(String.Format("> HFD: {0} [{1}]", Math.Round(img1.MeanHFD(false), 2).FASTToString(), FASTGlobals.FASTAutofocus.UseNewHFDRoutine ? "New routine" : "Old routine"));

                    // Shared results for later autofocus steps: rounded flux and the chosen
                    // full-frame peak.
                    FASTGlobals.FASTAutofocus.CurrentFlux = Convert.ToInt32(Math.Round(img1.Peaks[0].Flux, 0));
                    FASTGlobals.FASTAutofocus.StarForAutoFind = img.RestrictedPeaks[idx];
                    // Square-root exposure scaling, as in detectStar. For example, target 9 s over
                    // initial 1 s gives a factor of 3.
                    double MyFactor = 0.0d;
                    // The target exposure comes from star data when UseAutoFindStar is set.
                    MyFactor = Math.Sqrt(((FASTGlobals.FASTAutofocus.UseAutoFindStar ? FASTGlobals.FASTAutofocus.TargetExposureFromStarData : FASTGlobals.FASTAutofocus.TargetExposure)) / FASTGlobals.FASTAutofocus.InitialExposureDuration);
                    // The flux limits apply only outside repositioning. During repositioning the
                    // initial exposure is reused.
                    if (!FASTGlobals.FASTAutofocus.RepositionProcedureIsRunning)
                    {
                        FASTGlobals.FASTAutofocus.Error = FASTGlobals.AutofocusError.NONE;
                        double targetExposure = FASTGlobals.FASTAutofocus.UseAutoFindStar ? FASTGlobals.FASTAutofocus.TargetExposureFromStarData : FASTGlobals.FASTAutofocus.TargetExposure;
                        double targetExposureTolerance = FASTGlobals.FASTAutofocus.UseAutoFindStar ? FASTGlobals.FASTAutofocus.TargetExposureToleranceFromStarData : FASTGlobals.FASTAutofocus.TargetExposureTolerance;
                        // If the star is too faint, the longer exposure target × (1 + tolerance)
                        // is tried. TOODIM is raised if the flux is still below MinFlux or that
                        // exposure exceeds MaxTargetExposureAllowed.
                        if (img1.Peaks[0].Flux * MyFactor < FASTGlobals.FASTAutofocus.MinFlux && !StandAloneRun)
                        {
                            // The factor for the longest allowed exposure.
                            double RecalculatedExposureExposureFactor = Math.Sqrt((targetExposure * (1.0d + targetExposureTolerance)) / FASTGlobals.FASTAutofocus.InitialExposureDuration);
                            FASTGlobals.FASTAutofocus.RecalculatedExposureDuration = targetExposure * (1.0d + targetExposureTolerance);
                            // RecalculatedExposureDuration is already set when this test can
                            // throw.
                            if ((img1.Peaks[0].Flux * RecalculatedExposureExposureFactor < FASTGlobals.FASTAutofocus.MinFlux || FASTGlobals.FASTAutofocus.RecalculatedExposureDuration > FASTGlobals.FASTAutofocus.MaxTargetExposureAllowed) && !StandAloneRun)
                            {
                                FASTGlobals.FASTAutofocus.Error = FASTGlobals.AutofocusError.TOODIM;
                                writelog("> Autofocus failure: star is too dim");
                                throw new Exception("Autofocus failure: star is too dim");
                            }
                            else
                                writelog(string.Format("> Recalculated flux ( {1} ) isn't between the expected values. Adjusting the exposure to {0}s", Math.Round(FASTGlobals.FASTAutofocus.RecalculatedExposureDuration, 2).FASTToString(), (int)(img1.Peaks[0].Flux * MyFactor)));
                        }
                        else if (img1.Peaks[0].Flux * MyFactor > FASTGlobals.FASTAutofocus.MaxFlux && !StandAloneRun)
                        {
                            // If the star is too bright, the shorter exposure target × (1 −
                            // tolerance) is tried. TOOBRIGHT is raised if the flux is still above
                            // MaxFlux or that exposure is below MinTargetExposureAllowed.
                            double RecalculatedExposureExposureFactor = Math.Sqrt((targetExposure * (1.0d - targetExposureTolerance)) / FASTGlobals.FASTAutofocus.InitialExposureDuration);
                            FASTGlobals.FASTAutofocus.RecalculatedExposureDuration = targetExposure * (1.0d - targetExposureTolerance);
                            // RecalculatedExposureDuration is already set when this test can
                            // throw.
                            if ((img1.Peaks[0].Flux * RecalculatedExposureExposureFactor > FASTGlobals.FASTAutofocus.MaxFlux || FASTGlobals.FASTAutofocus.RecalculatedExposureDuration < FASTGlobals.FASTAutofocus.MinTargetExposureAllowed) && !StandAloneRun)
                            {
                                FASTGlobals.FASTAutofocus.Error = FASTGlobals.AutofocusError.TOOBRIGHT;
                                writelog("> Autofocus failure: star is too bright");
                                throw new Exception("Autofocus failure: star is too bright");
                            }
                            else
                                writelog(string.Format("> Recalculated flux ( {1} ) isn't between the expected values. Adjusting the exposure to {0}s", Math.Round(FASTGlobals.FASTAutofocus.RecalculatedExposureDuration, 2).FASTToString(), (int)(img1.Peaks[0].Flux * MyFactor)));
                        }
                        else if (!StandAloneRun)
                        {
                            // When the flux is in range, the plain target exposure is used.
                            FASTGlobals.FASTAutofocus.RecalculatedExposureDuration = FASTGlobals.FASTAutofocus.UseAutoFindStar ? FASTGlobals.FASTAutofocus.TargetExposureFromStarData : FASTGlobals.FASTAutofocus.TargetExposure;
                            writelog(string.Format("> Recalculated flux ( {1} ) is between the expected values. New exposure is  {0}s", Math.Round(FASTGlobals.FASTAutofocus.RecalculatedExposureDuration, 2).FASTToString(), (int)(img1.Peaks[0].Flux * MyFactor)));
                        }
                    }
                    else
                        FASTGlobals.FASTAutofocus.RecalculatedExposureDuration = FASTGlobals.FASTAutofocus.InitialExposureDuration;
                    // Standalone runs show the restored, stretched subframe, marshalled to the UI
                    // thread through Invoke.
                    if (StandAloneRun)
                    {
                        try
                        {
                            // The delegate runs on the UI thread and returns 0 only to fit
                            // Func<int>.
                            Func<int> action = delegate  
                            {
                                img1.RestoreOriginalImage();
                                pcbFocuseStar.BackgroundImage = img1.ApplyStretch();
                                pcbFocuseStar.Invalidate();
                                return 0;
                            };
                            // Blocks until the picture box has been updated.
                            this.Invoke(action);
                        }
                        catch (Exception ex)
                        {
                            // A display error is traced and returns the failure pixel, even though
                            // a star was found.
                            WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                            return returnValue;
                        }
                    }

                    // Returns the brightest border-safe peak in full-frame coordinates.
                    return img.RestrictedPeaks[idx];
                }
            }
            catch (Exception ex)
            {
                // Every failure is traced here and reported only through the (-1, -1) pixel.
                WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                return returnValue;
            }
        }
    }
}
