/*
 * Finds a focus star, measures its flux and sharpness, and uses the results to drive the autofocus
 * moves. detectStarClustered exposes or reloads a frame, picks the brightest usable star and sets
 * RecalculatedExposureDuration, which every later computemetrics exposure uses. computemetrics
 * returns a mean HFD or FWHM, or -1 on failure, from either the whole field or a camera subframe
 * around _focusstar. initialbacklashcompensation, movetobestfocus and movetobestfocusfromfarfocus
 * average it MetricComputationAttempts times between focuser moves. State is shared through
 * FASTGlobals.FASTAutofocus and the fields _testfilepath, _focusstar, _xmin, _lrleft and _lrright,
 * and UI updates go through Invoke.
 */
using FASTTools;
using static FASTTools.Tools.PlateSolve;
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Windows.Forms;
using System.Xml.Linq;
using static System.Windows.Forms.VisualStyles.VisualStyleElement.StartPanel;
using Telegram.Bot;
using ASCOM.Utilities.Exceptions;
using MACTrackBarLib;
using Microsoft.WindowsAPICodePack.Shell;
using Microsoft.WindowsAPICodePack.Shell.PropertySystem;
using System.Runtime.Remoting.Contexts;
using System.Collections.Concurrent;
using Telegram.Bot.Types;
using Telegram.Bot.Types.Enums;
using System.Reflection;
using System.Runtime.InteropServices;

namespace FAST
{
    public partial class FASTMain : Form
    {
        #region STAR DETECTION

        /// <summary>
        /// uses the clustered peak detector algorithm to detect stars.
        /// </summary>
        /// <param name="StandAloneRun">specifies whether the method is run in standalone mode or called to take a picture used for autofocusing</param>
        ImageHandler.ImagePixel detectStarClustered(bool StandAloneRun)
        {
            // A pixel at (-1, -1) is the failure value; every error path, including the thrown
            // too-dim and too-bright cases, returns it.
            ImageHandler.ImagePixel retStar = new ImageHandler.ImagePixel();
            retStar.X = -1;
            retStar.Y = -1;

            ImageHandler img;

            try
            {
                // In autofocus mode a fresh frame is taken at InitialExposureDuration on the main
                // filter. Its path is kept in _testfilepath so that a later standalone run
                // re-reads that same frame instead of exposing again.
                if (!StandAloneRun)
                {
                    string workingfile = $@"{FASTGlobals.FASTMyDocumentsPath}\FAST\tmpautofocus\{"AutoFocus_StarDetection_" + DateTime.Now.ToString("yyyyMMddHHmmss")}" + ".fit";
                    writelog("> Running clustered peak detection", false);
                    writelog($"> Exposing filter: {FASTGlobals.DgvFilterMapping.Rows[FASTGlobals.FASTAutofocus.Mainfilter].Cells[1].Value.ToString()}. Exposure: {FASTGlobals.FASTAutofocus.InitialExposureDuration}s", false);
                    if (!FASTGlobals.Automation.CameraExposeAndSave(FASTGlobals.FASTAutofocus.InitialExposureDuration, 1, FASTGlobals.FASTAutofocus.Mainfilter, workingfile, !FASTGlobals.FASTOptics.InterfaceMaximDL, false, ""))
                    {
                        throw new Exception(FASTGlobals.Automation.ErrorMessage);
                    }
                    _testfilepath = workingfile;
                    img = new ImageHandler(ImageHandler.ReadFIT(workingfile), FASTGlobals.Network);
                }
                else
                {
                    // A standalone run only re-analyses the last saved autofocus frame.
                    img = new ImageHandler(ImageHandler.ReadFIT(_testfilepath), FASTGlobals.Network);
                }

                writelog($"> Finding stars (Star area recalculation is {(FASTGlobals.FASTAutofocus.GaussianFitForStarAreaDetection ? "ON" : "OFF")})", false);
                int x, y, w, h;
                // Detection skips a margin of twice the largest kernel size on every side. For
                // example, a maximum kernel of 8 gives x = y = 16 and a search region 32 pixels
                // narrower and shorter than the image.
                x = 2 * FASTGlobals.FASTAutofocus.StarDetectionKernelMaxSize;
                y = 2 * FASTGlobals.FASTAutofocus.StarDetectionKernelMaxSize;
                w = img.Width - x * 2;
                h = img.Height - y * 2;
                // The detected stars end up in img.RestrictedPeaks, which the rest of the method
                // reads.
                img.ClusteredPeakDetector(x, y, img.Width - x * 2, img.Height - y * 2, FASTGlobals.FASTPlateSolve.StarArea, 1.5, 10, true, FASTGlobals.FASTPlateSolve.AIOn, $@"{FASTGlobals.FASTMyDocumentsPath}\FAST\{Path.GetFileNameWithoutExtension(_testfilepath)}_{Tools.GetTimeStamp()}.tif", false, 16, false, FASTGlobals.FASTAutofocus.GaussianFitForStarAreaDetection);

                // With no stars, NoStarFound is raised and the throw sends control to the outer
                // catch, so the caller gets the (-1, -1) pixel.
                if (img.RestrictedPeaks.Count < 1)
                {
                    writelog("> Star detection failed --> clustered peak detector found 0 stars", false);
                    FASTGlobals.FASTAutofocus.NoStarFound = true;

                    throw new Exception("Clustered peak detector found 0 stars");
                }
                else
                {
                    FASTGlobals.FASTAutofocus.NoStarFound = false;
                }

                // Only peaks whose StarAreaHalfSize box lies strictly inside the image are kept,
                // and they are sorted by flux with the brightest first, so index 0 is the
                // brightest star that can be cropped whole. If none pass, reading index 0 throws
                // and the sentinel is returned, while NoStarFound stays false.
                img.RestrictedPeaks = img.RestrictedPeaks.Where(rp => (rp.X + FASTGlobals.FASTAutofocus.StarAreaHalfSize < img.Width && rp.X - FASTGlobals.FASTAutofocus.StarAreaHalfSize > 0 && rp.Y + FASTGlobals.FASTAutofocus.StarAreaHalfSize < img.Height && rp.Y - FASTGlobals.FASTAutofocus.StarAreaHalfSize > 0)).OrderByDescending(rp1 => rp1.Flux).ToList();
                int topindex = 0;

                // computemetrics later passes GaussianFitStarArea to HFD, where -1 stands for the
                // Gaussian-fit star area being switched off.
                if (FASTGlobals.FASTAutofocus.GaussianFitForStarAreaDetection) FASTGlobals.FASTAutofocus.GaussianFitStarArea = img.RestrictedPeaks[topindex].StarArea.Width; else FASTGlobals.FASTAutofocus.GaussianFitStarArea = -1;
                writelog($"> Suitable star at x = {DoubleExtensions.FASTToString(Math.Round(img.RestrictedPeaks[topindex].X, 3))}, y = {DoubleExtensions.FASTToString(Math.Round(img.RestrictedPeaks[topindex].Y, 3))}", false);
                // x and y are reused here as the crop half-sizes, and w and h as the integer star
                // centre.
                x = (int)FASTGlobals.FASTAutofocus.StarAreaHalfSize;
                y = (int)FASTGlobals.FASTAutofocus.StarAreaHalfSize;
                w = (int)img.RestrictedPeaks[topindex].X;
                h = (int)img.RestrictedPeaks[topindex].Y;
                // The half-sizes are clamped near the edges, both against the full half-size.
                x = w - x < 0 ? w : x;
                // Near the right edge the half-width is shortened to the distance from the centre
                // to the edge. For example, Width 100, centre 95 and half-size 10 give 105 > 99,
                // so x = 5 and the patch covers columns 90 to 99.
                x = w + x > img.Width - 1 ? img.Width - w : x;
                y = h - y < 0 ? h : y;
                y = h + y > img.Height - 1 ? img.Height - h : y;
                // Copies a 2y-row by 2x-column patch covering rows h-y to h+y-1 and columns w-x to
                // w+x-1. For example, centre (200, 150) with half-size 10 gives columns 190 to 209
                // and rows 140 to 159, so the star sits at local (10, 10).
                double[][] data = new double[2 * y][];
                for (int ih = h - y; ih < h + y; ih++)
                {
                    data[ih - (h - y)] = new double[2 * x];
                    for (int iw = w - x; iw < w + x; iw++)
                    {
                        data[ih - (h - y)][iw - (w - x)] = img.ReadPixel(iw, ih);
                    }
                }
                // The patch becomes its own image, so the HFD and flux below see only this one
                // star.
                ImageHandler tmpimage = new ImageHandler(data, FASTGlobals.Network);
                ImageHandler.ImagePixel ipp = new ImageHandler.ImagePixel();
                ipp.X = x;
                ipp.Y = y;
                // The star area is the whole patch minus a one-pixel border, centred on the star
                // at (x, y).
                ipp.StarArea = new Rectangle(1, 1, 2 * x - 2, 2 * y - 2);
                tmpimage.Peaks.Add(ipp);
                // HFD fills Peaks[0].Flux, which the exposure check below relies on.
                tmpimage.HFD(false, -1, false);
                writelog($"> Total flux is: {DoubleExtensions.FASTToString(Math.Round(tmpimage.Peaks[0].Flux, 0))}", false);
                writelog($"> HFD: {DoubleExtensions.FASTToString(Math.Round(tmpimage.MeanHFD(false), 2))} [{(FASTGlobals.FASTAutofocus.UseNewHFDRoutine ? "New routine" : "Old routine")}]", false);
                FASTGlobals.FASTAutofocus.CurrentFlux = Convert.ToInt32(Math.Round(tmpimage.Peaks[0].Flux, 0));
                // The chosen star is stored for the automatic star-finding path as well as
                // returned.
                FASTGlobals.FASTAutofocus.StarForAutoFind = img.RestrictedPeaks[topindex];

                double coeffExp = 0;
                // Flux is scaled by the square root of the exposure ratio to estimate the flux at
                // TargetExposure. For example, initial 1 s and target 4 s give coeffExp = 2, so a
                // measured flux of 5000 is judged as 10000.
                coeffExp = Math.Sqrt(FASTGlobals.FASTAutofocus.TargetExposure / FASTGlobals.FASTAutofocus.InitialExposureDuration);
                // While a reposition is running, no flux check is made and later exposures keep
                // InitialExposureDuration.
                if (!FASTGlobals.FASTAutofocus.RepositionProcedureIsRunning)
                {
                    FASTGlobals.FASTAutofocus.Error = FASTGlobals.AutofocusError.NONE;
                    // The target exposure and tolerance come from star data when UseAutoFindStar
                    // is set, otherwise from the plain settings.
                    double TargetExp = FASTGlobals.FASTAutofocus.UseAutoFindStar ? FASTGlobals.FASTAutofocus.TargetExposureFromStarData : FASTGlobals.FASTAutofocus.TargetExposure;
                    double TargetExpTol = FASTGlobals.FASTAutofocus.UseAutoFindStar ? FASTGlobals.FASTAutofocus.TargetExposureToleranceFromStarData : FASTGlobals.FASTAutofocus.TargetExposureTolerance;
                    // Every adjustment branch requires !StandAloneRun, so a standalone run only
                    // resets Error to NONE and leaves the exposure unchanged.
                    if (tmpimage.Peaks[0].Flux * coeffExp < FASTGlobals.FASTAutofocus.MinFlux && !StandAloneRun)
                    {
                        // The star is too faint, so the longest allowed exposure is tried: the
                        // target lengthened by its tolerance. For example, target 4 s, tolerance
                        // 0.25 and initial 1 s give 5 s and coeff = sqrt(5) ≈ 2.24.
                        double coeff = Math.Sqrt((double)TargetExp * (1 + TargetExpTol) / FASTGlobals.FASTAutofocus.InitialExposureDuration);
                        FASTGlobals.FASTAutofocus.RecalculatedExposureDuration = TargetExp * (1 + TargetExpTol);

                        // Autofocus gives up as too dim if even the lengthened exposure leaves the
                        // projected flux under MinFlux, or if that exposure exceeds
                        // MaxTargetExposureAllowed.
                        if((tmpimage.Peaks[0].Flux * coeff < FASTGlobals.FASTAutofocus.MinFlux || FASTGlobals.FASTAutofocus.RecalculatedExposureDuration > FASTGlobals.FASTAutofocus.MaxTargetExposureAllowed) && !StandAloneRun)
                        {
                            FASTGlobals.FASTAutofocus.Error = FASTGlobals.AutofocusError.TOODIM;
                            writelog("> Autofocus failure: star is too dim", false);
                            throw new Exception("Autofocus failure: star is too dim");
                        }

                        writelog($"> Recalculated flux ( {((int)(tmpimage.Peaks[0].Flux * coeffExp)).ToString()} ) isn't between the expected values. Adjusting the exposure to {DoubleExtensions.FASTToString(Math.Round(FASTGlobals.FASTAutofocus.RecalculatedExposureDuration, 2))}s", false);
                    }
                    else if (tmpimage.Peaks[0].Flux * coeffExp > FASTGlobals.FASTAutofocus.MaxFlux && !StandAloneRun)
                    {
                        // This mirrors the dim case: the exposure is shortened to TargetExp * (1 -
                        // TargetExpTol), which must still keep the projected flux under MaxFlux
                        // and stay at or above MinTargetExposureAllowed.
                        double coeff = Math.Sqrt((double)TargetExp * (1 - TargetExpTol) / FASTGlobals.FASTAutofocus.InitialExposureDuration);
                        FASTGlobals.FASTAutofocus.RecalculatedExposureDuration = TargetExp * (1 - TargetExpTol);

                        if ((tmpimage.Peaks[0].Flux * coeff > FASTGlobals.FASTAutofocus.MaxFlux || FASTGlobals.FASTAutofocus.RecalculatedExposureDuration < FASTGlobals.FASTAutofocus.MinTargetExposureAllowed) && !StandAloneRun)
                        {
                            FASTGlobals.FASTAutofocus.Error = FASTGlobals.AutofocusError.TOOBRIGHT;
                            writelog("> Autofocus failure: star is too bright", false);
                            throw new Exception("Autofocus failure: star is too bright");
                        }

                        writelog($"> Recalculated flux ( {((int)(tmpimage.Peaks[0].Flux * coeffExp)).ToString()} ) isn't between the expected values. Adjusting the exposure to {DoubleExtensions.FASTToString(Math.Round(FASTGlobals.FASTAutofocus.RecalculatedExposureDuration, 2))}s", false);
                    }
                    else if (!StandAloneRun)
                    {
                        // In range, the exposure becomes TargetExposure itself, even when
                        // UseAutoFindStar chose TargetExp from star data above.
                        FASTGlobals.FASTAutofocus.RecalculatedExposureDuration = FASTGlobals.FASTAutofocus.TargetExposure;
                        writelog($"> Recalculated flux ( {((int)(tmpimage.Peaks[0].Flux * coeffExp)).ToString()} ) is between the expected values. New exposure is  {DoubleExtensions.FASTToString(Math.Round(FASTGlobals.FASTAutofocus.TargetExposure, 2))}s", false);
                    }
                }
                else FASTGlobals.FASTAutofocus.RecalculatedExposureDuration = FASTGlobals.FASTAutofocus.InitialExposureDuration;

                // A standalone run shows the cropped star patch in pcbFocuseStar.
                if (StandAloneRun)
                {
                    try
                    {
                        Func<int> dele = () =>
                        {
                            tmpimage.RestoreOriginalImage();
                            pcbFocuseStar.BackgroundImage = tmpimage.ApplyStretch();
                            pcbFocuseStar.Invalidate();
                            return 0;
                        };
                        // Invoke runs the delegate on the UI thread and waits for it. If the
                        // display fails, the sentinel is returned even though a star was found.
                        this.Invoke(dele);
                    }
                    catch (Exception ex)
                    {
                        Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                        return retStar;
                    }
                }

                // The returned star is in full-frame coordinates, not the patch coordinates used
                // for the HFD.
                return img.RestrictedPeaks[topindex];
            }
            catch (Exception ex)
            {
                // The caller sees only the (-1, -1) pixel here; the cause is left in
                // FASTAutofocus.Error or NoStarFound, or written only to the trace file.
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                return retStar;
            }
        }

        #endregion STAR DETECTION

        #region AUTOFOCUS

        /// <summary>
        /// tries to remove the backlash
        /// </summary>
        private bool initialbacklashcompensation()
        {
            try
            {
                // The first move goes one compensation step in the defocus direction, and its
                // result is not checked. The metric measured after it becomes the fixed baseline
                // prevmetric.
                FASTGlobals.Automation.MoveFocuser(FASTGlobals.FASTAutofocus.DefocusSign * FASTGlobals.BacklashCompensationStep);
                writelog($"> Measuring metrics {FASTGlobals.FASTAutofocus.MetricComputationAttempts} time(s)", false);
                double metric = 0;
                for (int i = 0; i < FASTGlobals.FASTAutofocus.MetricComputationAttempts; i++)
                {
                    double coe = computemetrics(FASTGlobals.FASTAutofocus.FocusOnField);
                    if (coe == -1) throw new Exception("Backlash compensation failed: can't compute metrics");
                    metric += coe;
                }
                // Averaging over MetricComputationAttempts smooths seeing noise; any single -1
                // aborts the whole compensation.
                metric /= FASTGlobals.FASTAutofocus.MetricComputationAttempts;
                double prevmetric = metric;
                // prevmetric is never updated, so each pass compares against that first baseline.
                // The loop steps back toward focus until the metric has fallen below the baseline
                // by at least MINHFDVARIANCEFORBACKLASH * DeltaHFD. For example, a baseline of 6.0
                // with a threshold of 0.3 needs a metric of 5.7 or less.
                while (Math.Abs(metric - prevmetric) < FASTGlobals.MINHFDVARIANCEFORBACKLASH * FASTGlobals.FASTAutofocus.DeltaHFD || metric > prevmetric)
                {
                    writelog($"> Moving focuser: {-FASTGlobals.FASTAutofocus.DefocusSign * FASTGlobals.BacklashCompensationStep} steps", false);
                    // Each pass moves one BacklashCompensationStep opposite to DefocusSign; a
                    // refused move ends the compensation with false.
                    if (!FASTGlobals.Automation.MoveFocuser(-FASTGlobals.FASTAutofocus.DefocusSign * FASTGlobals.BacklashCompensationStep)) { throw new Exception("Backlash compensation failed: can't move the focuser"); }
                    writelog("OK", true);
                    writelog($"> Measuring metrics {FASTGlobals.FASTAutofocus.MetricComputationAttempts} time(s)", false);
                    metric = 0;
                    for (int i = 0; i < FASTGlobals.FASTAutofocus.MetricComputationAttempts; i++)
                    {
                        double coe = computemetrics(FASTGlobals.FASTAutofocus.FocusOnField);
                        if (coe == -1) throw new Exception("Backlash compensation failed: can't compute metrics");
                        metric += coe;
                    }
                    metric /= FASTGlobals.FASTAutofocus.MetricComputationAttempts;
                }
                return true;
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                return false;
            }
        }

        /// <summary>
        /// computes metrics
        /// </summary>
        /// <param name="FindStars">if true then the method use the field of view to try to find stars to compute metrics. Otherwise it uses a fixed star which is always the same</param>
        private double computemetrics(bool FindStars)
        {
            try
            {
                // When focusing on a single star, the exposure is limited to a TempRoIW by
                // TempRoIH subframe on whichever camera interface is in use. The subframe position
                // is adjusted further down to follow the star.
                Tools.PlaySound(FASTGlobals.HFDCalculation, FASTGlobals.CanPlaySounds);
                if (!FASTGlobals.FASTAutofocus.FocusOnField)
                {
                    if (!FASTGlobals.FASTOptics.InterfaceMaximDL)
                    {
                        FASTGlobals.Automation.ASCOMCamera.NumX = (short)FASTGlobals.FASTAutofocus.TempRoIW;
                        FASTGlobals.Automation.ASCOMCamera.NumY = (short)FASTGlobals.FASTAutofocus.TempRoIH;
                    }
                    else
                    {
                        FASTGlobals.Automation.Camera.NumX = (short)FASTGlobals.FASTAutofocus.TempRoIW;
                        FASTGlobals.Automation.Camera.NumY = (short)FASTGlobals.FASTAutofocus.TempRoIH;
                    }
                }
                string tmppath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                // Each frame goes to a file in the Documents tmpautofocus folder, named with a
                // timestamp to the second.
                string pathrun = tmppath + @"\FAST\tmpautofocus\" + "AutoFocus_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".fit";
                // RecalculatedExposureDuration is the exposure chosen by detectStarClustered.
                FASTGlobals.Automation.CameraExposeAndSave(FASTGlobals.FASTAutofocus.RecalculatedExposureDuration, 1, FASTGlobals.FASTAutofocus.Mainfilter, pathrun, !FASTGlobals.FASTOptics.InterfaceMaximDL, false, "");
                ImageHandler img = new ImageHandler(ImageHandler.ReadFIT(pathrun), FASTGlobals.Network);
                // The stretched subframe is shown only in single-star mode.
                if (!FASTGlobals.FASTAutofocus.FocusOnField) displayfocusstar(img.ApplyStretch());
                if (FindStars)
                {
                    // Peaks are searched over the whole frame except a one-pixel border.
                    img.PeakDetector(1, 1, img.Width - 2, img.Height - 2, FASTGlobals.FASTPlateSolve.StarArea, FASTGlobals.FASTPlateSolve.MaxStars, true, true, $"{pathrun}.tif", false, 3.0, false, null, true);
                    // Too few stars is an error only in focus-on-field mode, and the outer catch
                    // turns it into -1.
                    if (img.RestrictedPeaks.Count() < FASTGlobals.FASTAutofocus.FocusOnFieldMinStars && FASTGlobals.FASTAutofocus.FocusOnField)
                    {
                        throw new Exception("Can't find a sufficient number of stars for focus on field");
                    }

                    try
                    {
                        // In field mode the result is the mean HFD over all the stars found, and
                        // the single-star steps below are skipped. If FindStars is true without
                        // FocusOnField, control falls through to the single-star path with the
                        // detected peaks.
                        if (FASTGlobals.FASTAutofocus.FocusOnField)
                        {
                            double mean = img.MeanHFD(true);
                            writelog($"> Mean HFD based on {img.RestrictedPeaks.Count()} stars = {DoubleExtensions.FASTToString(Math.Round(mean, 2))}", false);
                            return mean;
                        }
                    }
                    catch
                    {
                        throw new Exception("Can't compute mean HFD");
                    }
                }
                else
                {
                    // In single-star mode a peak is seeded at the stored _focusstar position.
                    Tools.PlateSolve.ImageHandler.ImagePixel tmpip = new ImageHandler.ImagePixel();
                    tmpip.X = _focusstar.X;
                    tmpip.Y = _focusstar.Y;
                    img.Peaks.Add(tmpip);
                }

                // Returning -1 matches the failure value that every caller of this method checks
                // for.
                if (img.Peaks.Count < 1)
                {
                    writelog($"> Error in computing metrics. {img.Peaks.Count} stars found", false);
                    return -1;
                }

                // The star area is found on the background-subtracted image, and the pixels are
                // then restored. drawstarprofile relies on this, since it subtracts and restores
                // the background again itself.
                img.BackgroundSubtract();
                img.StarAreaDetector((int)FASTGlobals.FASTAutofocus.StarAreaHalfSize);
                img.RestrictPeaks(20, new Rectangle(0, 0, img.Width, img.Height));
                img.RestoreOriginalImage();
                drawstarprofile(img);

                if (!FindStars)
                {
                    // The position is taken from Peaks[0] as it stands after the star-area and
                    // restriction steps.
                    double cx = img.Peaks[0].X, bh = img.Peaks[0].Y;
                    writelog($"> Centroid pos.: {DoubleExtensions.FASTToString(Math.Round(cx, 2))}, {DoubleExtensions.FASTToString(Math.Round(bh, 2))}", false);
                    // The subframe is moved only when the star is more than 20% of the RoI size
                    // from its centre on either axis. For example, an RoI width of 100 with the
                    // star at x = 75 gives an offset of 25 > 20, so StartX grows by 25 and the
                    // next frame centres the star.
                    if (Math.Abs(cx - (short)FASTGlobals.FASTAutofocus.TempRoIW / 2.0d) > 0.2 * (short)FASTGlobals.FASTAutofocus.TempRoIW || Math.Abs(bh - (short)FASTGlobals.FASTAutofocus.TempRoIH / 2.0d) > 0.2 * (short)FASTGlobals.FASTAutofocus.TempRoIH)
                    {
                        if (!FASTGlobals.FASTOptics.InterfaceMaximDL)
                        {
                            FASTGlobals.Automation.ASCOMCamera.StartX += Convert.ToInt16(cx - FASTGlobals.FASTAutofocus.TempRoIW / 2.0d);
                            FASTGlobals.Automation.ASCOMCamera.StartY += Convert.ToInt16(bh - FASTGlobals.FASTAutofocus.TempRoIH / 2.0d);
                            writelog($"> New RoI pos.: {FASTGlobals.Automation.ASCOMCamera.StartX.ToString()}, {FASTGlobals.Automation.ASCOMCamera.StartY.ToString()}", false);
                        }
                        else
                        {
                            FASTGlobals.Automation.Camera.StartX += Convert.ToInt16(cx - FASTGlobals.FASTAutofocus.TempRoIW / 2.0d);
                            FASTGlobals.Automation.Camera.StartY += Convert.ToInt16(bh - FASTGlobals.FASTAutofocus.TempRoIH / 2.0d);
                            writelog($"> New RoI pos.: {FASTGlobals.Automation.Camera.StartX.ToString()}, {FASTGlobals.Automation.Camera.StartY.ToString()}", false);
                        }
                    }
                }

                // The HFD flag chooses the metric: FWHM when it is off, HFD otherwise. The HFD
                // path also uses the Gaussian star-area width stored by detectStarClustered, and
                // the weighted-intensity setting.
                if (!FASTGlobals.FASTAutofocus.HFD)
                {
                    img.FWHM(true);
                    double meanfwhm = img.MeanFWHM(true);
                    writelog($"-> {img.Peaks.Count} stars found, FWHM = {DoubleExtensions.FASTToString(Math.Round(meanfwhm, 3))}", true);
                    return meanfwhm;
                }
                else
                {
                    img.HFD(true, FASTGlobals.FASTAutofocus.GaussianFitStarArea, FASTGlobals.FASTAutofocus.WeightedIntensityForHFDCalculation);
                    double meanhfd = img.MeanHFD(true);
                    writelog($"-> HFD: {DoubleExtensions.FASTToString(Math.Round(meanhfd, 3))}px | Flux: {((int)img.Peaks[0].Flux)}", true);
                    writelog($"> Weighted intensity algorithm: {(FASTGlobals.FASTAutofocus.WeightedIntensityForHFDCalculation ? "ON" : "OFF")} | Dynamic star area with Gaussian fit: {(FASTGlobals.FASTAutofocus.GaussianFitForStarAreaDetection ? "ON" : "OFF")}", false);
                    // The label is updated through Invoke because this can run off the UI thread.
                    lblLastAutofocusHFDValue.Invoke(new MethodInvoker(() => lblLastAutofocusHFDValue.Text = $"{DoubleExtensions.FASTToString(Math.Round(meanhfd, 3))}px"));
                    return meanhfd;
                }
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                string MetricName = FASTGlobals.FASTAutofocus.HFD ? ">  HFD metric routine failed --> {0}" : "> FWHM metric routine failed -> {0}";
                writelog(string.Format(MetricName, ex.Message), false);
                // -1 is the only failure signal the callers see; the detail goes to the trace file
                // and the log.
                return -1;
            }
        }

        /// <summary>
        /// draws star profile
        /// </summary>
        private void drawstarprofile(ImageHandler Image)
        {
            // The whole body runs on the UI thread through a blocking Invoke, so _starprofile and
            // _candrawstarprofile are set on the thread that handles pcbStarProfile.
            Func<int> dele = () =>
            {
                try
                {
                    Image.BackgroundSubtract();
                    _starprofile = Image.ComputeStarProfile();
                    _candrawstarprofile = true;
                    pcbStarProfile.Invalidate();
                    // The image is restored so that the caller's later FWHM or HFD step works on
                    // the original pixels.
                    Image.RestoreOriginalImage();
                }
                catch (Exception ex)
                {
                    // A profile failure is only traced and never interrupts the metric
                    // computation.
                    Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                }
                return 0;
            };
            this.Invoke(dele);
        }

        /// <summary>
        /// defocuses and moves the focuser to best focus
        /// </summary>
        private bool movetobestfocus(double BestFocus)
        {
            try
            {
                writelog("> *** Moving to best focus initiated ***", false);

                writelog($"> Taking {FASTGlobals.FASTAutofocus.MetricComputationAttempts} measures", false);
                // The current metric is averaged first to decide whether any correction is needed.
                double metric = 0;
                for (int i = 0; i < FASTGlobals.FASTAutofocus.MetricComputationAttempts; i++)
                {
                    double coe = computemetrics(FASTGlobals.FASTAutofocus.FocusOnField);
                    if (coe == -1) throw new Exception("metrics computation for moving to best focus in error");
                    metric += coe;
                }
                metric /= FASTGlobals.FASTAutofocus.MetricComputationAttempts;

                writelog($"> Mean HFD = {DoubleExtensions.FASTToString(Math.Round(metric, 3))}", false);

                // The position is read from the ASCOM focuser regardless of the camera interface.
                writelog($"> Position = {FASTGlobals.Automation.ASCOMFocuser.Position.ToString()}", false);
                // If the metric is already below NEARFOCUS, nothing moves and the method reports
                // success.
                if (metric >= FASTGlobals.NEARFOCUS)
                {
                    // A failure in the far-focus routine is passed on through
                    // FASTAutofocus.ErrorMessage and rethrown, so the outer catch returns false.
                    if (!movetobestfocusfromfarfocus(BestFocus, metric)) throw new Exception(FASTGlobals.FASTAutofocus.ErrorMessage);
                    writelog("> *** Moving to best focus ended ***", false);
                }

                return true;
            }
            catch (Exception ex)
            {
                FASTGlobals.FASTAutofocus.ErrorMessage = ex.Message;
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                return false;
            }
        }

        /// <summary>
        /// defocuses the focuser until it reaches near focus and then moves to best focus
        /// </summary>
        private bool movetobestfocusfromfarfocus(double BestFocus, double StartingMetric)
        {
            try
            {
                bool NearFocus = false;
                double prevmetric = 0;
                double stepstomove = 0;
                double newfocusposition = 0;
                prevmetric = StartingMetric;
                writelog("> Moving to near focus", false);
                int attempts = 0;
                // At most MAXNEARFOCUSATTEMPTS + 1 passes run, because the count is checked before
                // it is incremented.
                while (!NearFocus)
                {
                    if (attempts > FASTGlobals.FASTAutofocus.MAXNEARFOCUSATTEMPTS) throw new Exception("Unable to get to near focus. Max. attempts reached");
                    attempts += 1;
                    // The linear fit of the chosen V-curve side turns the metric gap into steps:
                    // (prevmetric - NEARFOCUS) / slope. For example, slope 0.01 per step, metric 8
                    // and NEARFOCUS 5 give 300, so the focuser moves -300. On the left side the
                    // slope is negative, so the move becomes positive.
                    if (FASTGlobals.FASTAutofocus.OutDefocusing) stepstomove = (prevmetric - _lrright.Intercept) / _lrright.Slope - (FASTGlobals.NEARFOCUS - _lrright.Intercept) / _lrright.Slope; else stepstomove = (prevmetric - _lrleft.Intercept) / _lrleft.Slope - (FASTGlobals.NEARFOCUS - _lrleft.Intercept) / _lrleft.Slope;
                    writelog($"> Steps to defocus: {(-(int)stepstomove).ToString()}", false);
                    // The fractional part is dropped before moving.
                    FASTGlobals.Automation.MoveFocuser((-(int)stepstomove));
                    writelog($"> Taking {FASTGlobals.FASTAutofocus.MetricComputationAttempts} measures", false);
                    prevmetric = 0;
                    for (int i = 0; i < FASTGlobals.FASTAutofocus.MetricComputationAttempts; i++)
                    {
                        double coe = computemetrics(FASTGlobals.FASTAutofocus.FocusOnField);
                        if (coe == -1) throw new Exception("metrics computation for moving to best focus in error");
                        prevmetric += coe;
                    }
                    prevmetric /= FASTGlobals.FASTAutofocus.MetricComputationAttempts;
                    // A metric above three times NEARFOCUS after a move ends the procedure with an
                    // error.
                    if (prevmetric > FASTGlobals.NEARFOCUS * 3) throw new Exception("Unable to get to near focus. Star has been probably lost");
                    writelog($"> Mean HFD = {DoubleExtensions.FASTToString(Math.Round(prevmetric, 3))}", false);
                    writelog($"> Position = {FASTGlobals.Automation.ASCOMFocuser.Position.ToString()}", false);
                    // Near focus is reached within 10% of NEARFOCUS or anywhere below it. For
                    // example, with NEARFOCUS 5, a metric of 5.4 qualifies (0.08) and 5.6 does
                    // not.
                    if (Math.Abs(prevmetric - FASTGlobals.NEARFOCUS) / FASTGlobals.NEARFOCUS <= 0.1d || prevmetric < FASTGlobals.NEARFOCUS) NearFocus = true;
                }
                writelog("> Near focus reached", false);
                double temp = 0;
                // ComputeInverse returns candidate positions for the measured metric on the fitted
                // curve. Element 1 is used when OutDefocusing is set and element 0 otherwise, and
                // the polynomial result is truncated to an integer.
                if (FASTGlobals.FASTAutofocus.OutDefocusing)
                {
                    if (FASTGlobals.FASTAutofocus.LinearInterpolation) temp = FASTGlobals.FASTAutofocus.QRegression.ComputeInverse(prevmetric)[1]; else temp = (int)FASTGlobals.FASTAutofocus.NthOrderPolyRegression.ComputeInverse(prevmetric)[1];
                }
                else
                {
                    if (FASTGlobals.FASTAutofocus.LinearInterpolation) temp = FASTGlobals.FASTAutofocus.QRegression.ComputeInverse(prevmetric)[0]; else temp = (int)FASTGlobals.FASTAutofocus.NthOrderPolyRegression.ComputeInverse(prevmetric)[0];
                }
                double currentposition = FASTGlobals.Automation.ASCOMFocuser.Position;
                // The gap between the actual position and the one the curve predicts for this
                // metric is applied to _xmin. For example, a predicted 10300, an actual 10250 and
                // _xmin 10000 give temp = -50 and a new best focus of 9950.
                temp = currentposition - temp;
                _xmin = _xmin + temp;          // new best focus
                newfocusposition = _xmin;
                writelog($"> Recalculated best focus = {((int)newfocusposition).ToString()} [{(FASTGlobals.FASTAutofocus.LinearInterpolation ? "Quadr. Regr." : $"{FASTGlobals.FASTAutofocus.PolyOrder.ToString()}th Order Poly Regr.")}]", false);
                writelog($"> Moving to best focus: {((int)newfocusposition).ToString()}", false);
                // The final move is absolute, so the result does not depend on how the focuser got
                // here.
                FASTGlobals.Automation.MoveFocuserAbsolute((int)newfocusposition);
                return true;
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                FASTGlobals.FASTAutofocus.ErrorMessage = ex.Message;
                return false;
            }
        }

        #endregion AUTOFOCUS
    }
}
