/*
 * Runs the star-based measurements of the autofocus sequence against a camera and focuser.
 * detectStarClustered takes an exposure, picks the brightest usable star and stores values in
 * FASTGlobals.FASTAutofocus that later calls read: GaussianFitStarArea,
 * RecalculatedExposureDuration, StarForAutoFind and CurrentFlux. computemetrics exposes with that
 * recalculated duration and returns an HFD or FWHM, with -1 meaning failure.
 * initialbacklashcompensation, movetobestfocus and movetobestfocusfromfarfocus average several
 * computemetrics results while driving the focuser. UI updates go through Invoke because these
 * routines touch form controls from the calling thread.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Text;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Windows.Forms;
using FASTCustomControls;
using FASTTools.Tools.PlateSolve;
using static FASTTools.Tools;
using System.Management;
using ASCOM.DeviceInterface;
using System.ComponentModel.Design;
using Microsoft.WindowsAPICodePack.Dialogs;
using System.Net.NetworkInformation;
using FASTTools.Visibility;
using FASTTools.Tools;
using FASTTools.Palette;

namespace FAST


{
    public partial class FASTMainCompact : Form
    {
        /// <summary>
        /// Returns the brightest star whose StarAreaHalfSize box lies inside the frame, or a pixel
        /// at (-1,-1) on any failure, because every exception is caught below. With StandAloneRun
        /// false it takes a fresh exposure and checks whether the star's flux fits the target
        /// exposure. With StandAloneRun true it rereads the file in _testfilepath, skips all
        /// exposure checks and draws the star cutout instead.
        /// </summary>
        ImageHandler.ImagePixel detectStarClustered(bool StandAloneRun)
        {
            // Sentinel returned by both catch blocks; callers can test X or Y for -1.
            ImageHandler.ImagePixel emptystar = new ImageHandler.ImagePixel();
            emptystar.X = -1;
            emptystar.Y = -1;
            ImageHandler.ImagePixel newstar;
            try
            {
                
                ImageHandler img;
                if (!StandAloneRun)
                {
                    string filetosave = $"{FASTGlobals.FASTMyDocumentsPath}\\FAST\\tmpautofocus\\{"AutoFocus_StarDetection_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".fit"}";
                    writelog("> Running clustered peak detection", false, false);
                    writelog($"> Exposing filter: {FASTGlobals.DgvFilterMapping.Rows[FASTGlobals.FASTAutofocus.Mainfilter].Cells[1].Value.ToString()}. Exposure: {FASTGlobals.FASTAutofocus.InitialExposureDuration}s",false,false);
                    // Only the saving branch updates _testfilepath, so a later stand-alone run
                    // reopens the last saved detection image.
                    if (FASTGlobals.FASTAutofocus.SaveStarDetectionImage)
                    {
                        if(!FASTGlobals.Automation.CameraExposeAndSave(FASTGlobals.FASTAutofocus.InitialExposureDuration, 1, FASTGlobals.FASTAutofocus.Mainfilter, filetosave, !FASTGlobals.FASTOptics.InterfaceMaximDL))
                        {
                            throw new Exception($"{FASTGlobals.Automation.ErrorMessage}");
                        }
                        _testfilepath = filetosave;
                        img = new ImageHandler(ImageHandler.ReadFIT(filetosave), FASTGlobals.Network);
                    }
                    else
                    {
                        // Exposure kept in memory without a FIT file; the linear TIFF is written
                        // only in debug mode and only if the bitmap could be created.
                        short[][] buffer = FASTGlobals.Automation.FASTPSCameraExpose(FASTGlobals.FASTAutofocus.InitialExposureDuration, 1, FASTGlobals.FASTAutofocus.Mainfilter);
                        img = new ImageHandler(buffer, FASTGlobals.Network,false,false,null);
                        if (img.CreateFIBITMAP())
                            if(FASTGlobals.DebugMode)img.SaveLinear($@"{FASTGlobals.FASTMyDocumentsPath}\FAST\test.tif");

                    }

                }
                else
                {
                    // Stand-alone mode depends on an earlier saving run having set _testfilepath
                    // to a readable FIT file.
                    img = new ImageHandler(ImageHandler.ReadFIT(_testfilepath), FASTGlobals.Network);
                }
                writelog($"> Finding stars (Star area recalculation is {(FASTGlobals.FASTAutofocus.GaussianFitForStarAreaDetection?"ON":"OFF")})",false,false);
                // Keeps a margin of twice the maximum kernel size on every side. Example: a kernel
                // max of 8 gives s = t = 16, so a 1000x800 frame is searched from (16,16) over a
                // 968x768 region.
                int s = 2 * FASTGlobals.FASTAutofocus.StarDetectionKernelMaxSize, t = 2 * FASTGlobals.FASTAutofocus.StarDetectionKernelMaxSize;
                int w = img.Width - s * 2, h = img.Height - t * 2;
                img.ClusteredPeakDetector(s, t, img.Width - s * 2, img.Height - t * 2, FASTGlobals.FASTPlateSolve.StarArea, 1.5, 10, FASTGlobals.FASTAutofocus.SaveStarDetectionImage, FASTGlobals.FASTPlateSolve.AIOn, $@"{FASTGlobals.FASTMyDocumentsPath}\FAST\tmpautofocus\{ Path.GetFileNameWithoutExtension(_testfilepath)}_{GetTimeStamp()}_PD.tif", false, 16, false, FASTGlobals.FASTAutofocus.GaussianFitForStarAreaDetection);
                // Zero stars sets NoStarFound and throws; the outer catch then returns the (-1,-1)
                // sentinel.
                if (img.RestrictedPeaks.Count < 1)
                {
                    writelog("> Star detection failed --> clustered peak detector found 0 stars", false, false);
                    FASTGlobals.FASTAutofocus.NoStarFound = true;
                    throw new Exception("Clustered peak detector found 0 stars");
                }
                FASTGlobals.FASTAutofocus.NoStarFound = false;
                // Drops peaks whose ±StarAreaHalfSize box would touch or cross the frame edge,
                // then sorts by flux so index 0 is the brightest. If the filter removes every
                // peak, the [n] index below throws and the caller gets the sentinel.
                img.RestrictedPeaks = img.RestrictedPeaks.Where(rp => { return rp.X + FASTGlobals.FASTAutofocus.StarAreaHalfSize < img.Width && rp.X - FASTGlobals.FASTAutofocus.StarAreaHalfSize > 0 && rp.Y + FASTGlobals.FASTAutofocus.StarAreaHalfSize < img.Height && rp.Y - FASTGlobals.FASTAutofocus.StarAreaHalfSize > 0; })
                                                       .OrderByDescending(rp1 => rp1.Flux)
                                                       .ToList();
                int n = 0;
                // With the Gaussian option on, the detected star-area width is stored and later
                // passed to img.HFD in computemetrics; -1 is stored otherwise.
                if (FASTGlobals.FASTAutofocus.GaussianFitForStarAreaDetection)
                    FASTGlobals.FASTAutofocus.GaussianFitStarArea = img.RestrictedPeaks[n].StarArea.Width;
                else
                    FASTGlobals.FASTAutofocus.GaussianFitStarArea = -1;
                writelog($"> Suitable star at x = {Math.Round(img.RestrictedPeaks[n].X, 3).FASTToString()}, y = {Math.Round(img.RestrictedPeaks[n].Y, 3).FASTToString()}", false, false);
                // The clamps below shrink the half sizes only if the star sits too near an edge,
                // which the filter above normally prevents.
                int maxx = (int)FASTGlobals.FASTAutofocus.StarAreaHalfSize, maxy = (int)FASTGlobals.FASTAutofocus.StarAreaHalfSize;
                s= (int)img.RestrictedPeaks[n].X;
                t= (int)img.RestrictedPeaks[n].Y;
                maxx = s - maxx < 0 ? s : maxx;
                maxx = s + maxx > img.Width - 1 ? img.Width - s : maxx;
                maxy = t - maxy / 2 < 0 ? t : maxy;
                maxy = t + maxy / 2 > img.Height - 1 ? img.Height - t : maxy;
                // Copies a (2*maxy) x (2*maxx) cutout centred on the truncated star position.
                // Example: half size 15 and a star at (100.7, 50.2) give rows 35..64 and columns
                // 85..114, a 30x30 block.
                double[][] values = new double[2 * maxy][];
                for (int y = t - maxy; y < t + maxy; y++)
                {
                    values[y - (t - maxy)] = new double[2 * maxx];
                    for (int x = s - maxx; x < s + maxx; x++)
                    {
                        values[y - (t - maxy)][x - (s - maxx)] = img.ReadPixel(x, y);

                    }
                }
                // The cutout becomes its own image so HFD and flux are measured on this one star
                // only.
                ImageHandler img1 = new ImageHandler(values, FASTGlobals.Network);
                ImageHandler.ImagePixel ip = new ImageHandler.ImagePixel();
                ip.X = FASTGlobals.FASTAutofocus.StarAreaHalfSize;
                ip.Y = FASTGlobals.FASTAutofocus.StarAreaHalfSize;
                // The star area is the cutout less a 1-pixel border; half size 15 gives
                // Rectangle(1,1,28,28) around a peak placed at (15,15).
                ip.StarArea = new Rectangle(1, 1, 2 * (int)FASTGlobals.FASTAutofocus.StarAreaHalfSize - 2, 2 * (int)FASTGlobals.FASTAutofocus.StarAreaHalfSize - 2);
                img1.Peaks.Add(ip);
                img1.HFD(false, -1,false);
                writelog($"> Total flux is: {Math.Round(img1.Peaks[0].Flux, 0).FASTToString()}",false,false);
                writelog($"> HFD: {Math.Round(img1.MeanHFD(false), 2).FASTToString()} [{(FASTGlobals.FASTAutofocus.UseNewHFDRoutine ? "New routine" : "Old routine")}]",false,false);
                // CurrentFlux and StarForAutoFind are left in the shared settings for other
                // autofocus steps to read.
                FASTGlobals.FASTAutofocus.CurrentFlux = Convert.ToInt32(Math.Round(img1.Peaks[0].Flux, 0));
                FASTGlobals.FASTAutofocus.StarForAutoFind = img.RestrictedPeaks[n];
                
                double fattore = 0;

                // Scales the measured flux by the square root of target over initial exposure to
                // estimate the flux at the target exposure. Example: target 4 s and initial 1 s
                // give a factor of 2, so a flux of 5000 is judged as 10000.
                fattore = Math.Sqrt((FASTGlobals.FASTAutofocus.UseAutoFindStar ? FASTGlobals.FASTAutofocus.TargetExposureFromStarData : FASTGlobals.FASTAutofocus.TargetExposure) 
                    / FASTGlobals.FASTAutofocus.InitialExposureDuration);
                // During repositioning the flux checks are skipped and the initial exposure is
                // reused unchanged.
                if (!FASTGlobals.FASTAutofocus.RepositionProcedureIsRunning)
                {
                    FASTGlobals.FASTAutofocus.Error = FASTGlobals.AutofocusError.NONE;
                    double te = FASTGlobals.FASTAutofocus.UseAutoFindStar ? FASTGlobals.FASTAutofocus.TargetExposureFromStarData : FASTGlobals.FASTAutofocus.TargetExposure;
                    double tol = FASTGlobals.FASTAutofocus.UseAutoFindStar ? FASTGlobals.FASTAutofocus.TargetExposureToleranceFromStarData : FASTGlobals.FASTAutofocus.TargetExposureTolerance;
                    // All three branches test !StandAloneRun, so a stand-alone run leaves
                    // RecalculatedExposureDuration untouched.
                    if (img1.Peaks[0].Flux * fattore < FASTGlobals.FASTAutofocus.MinFlux && !StandAloneRun)
                    {
                        // Too dim at the target: the exposure is retried at the upper tolerance
                        // edge. Example: te 4 s and tol 0.5 give 6 s, with a factor of sqrt(6/1) ≈
                        // 2.45 for 1 s initial exposures.
                        double fattore1 = Math.Sqrt(te * (1 + tol) 
                            / FASTGlobals.FASTAutofocus.InitialExposureDuration);
                        FASTGlobals.FASTAutofocus.RecalculatedExposureDuration = te * (1 + tol);
                        // Fails with TOODIM if even the longer exposure falls short of MinFlux or
                        // exceeds MaxTargetExposureAllowed; the exception reaches the outer catch,
                        // so the caller sees the sentinel while Error keeps TOODIM.
                        if ((img1.Peaks[0].Flux * fattore1 < FASTGlobals.FASTAutofocus.MinFlux || FASTGlobals.FASTAutofocus.RecalculatedExposureDuration > FASTGlobals.FASTAutofocus.MaxTargetExposureAllowed) && !StandAloneRun)
                        {
                            FASTGlobals.FASTAutofocus.Error = FASTGlobals.AutofocusError.TOODIM;
                            writelog("> Autofocus failure: star is too dim", false, false);
                            throw new Exception("Autofocus failure: star is too dim");
                        }
                        writelog($"> Recalculated flux ( {(int)(img1.Peaks[0].Flux * fattore)} ) isn't between the expected values. Adjusting the exposure to {Math.Round(FASTGlobals.FASTAutofocus.RecalculatedExposureDuration, 2).FASTToString()}s",false,false);
                    }
                    else if (img1.Peaks[0].Flux * fattore > FASTGlobals.FASTAutofocus.MaxFlux && !StandAloneRun)
                    {
                        // Mirror case for a star that is too bright: the exposure is shortened to
                        // te*(1 - tol), and the check fails with TOOBRIGHT below
                        // MinTargetExposureAllowed.
                        double fattore2 = Math.Sqrt(te * (1 - tol) 
                            / FASTGlobals.FASTAutofocus.InitialExposureDuration);
                        FASTGlobals.FASTAutofocus.RecalculatedExposureDuration = te * (1 - tol);
                        if ((img1.Peaks[0].Flux * fattore2 > FASTGlobals.FASTAutofocus.MaxFlux || FASTGlobals.FASTAutofocus.RecalculatedExposureDuration < FASTGlobals.FASTAutofocus.MinTargetExposureAllowed) && !StandAloneRun)
                        {
                            FASTGlobals.FASTAutofocus.Error = FASTGlobals.AutofocusError.TOOBRIGHT;
                            writelog("> Autofocus failure: star is too bright", false, false);
                            throw new Exception("Autofocus failure: star is too bright");
                        }
                        writelog($"> Recalculated flux ( {(int)(img1.Peaks[0].Flux * fattore)} ) isn't between the expected values. Adjusting the exposure to {Math.Round(FASTGlobals.FASTAutofocus.RecalculatedExposureDuration, 2).FASTToString()}s",false,false);
                    }
                    else
                    {
                        // Within limits, the target exposure itself becomes the exposure used by
                        // computemetrics.
                        if (!StandAloneRun)
                        {
                            FASTGlobals.FASTAutofocus.RecalculatedExposureDuration = FASTGlobals.FASTAutofocus.UseAutoFindStar ? FASTGlobals.FASTAutofocus.TargetExposureFromStarData : FASTGlobals.FASTAutofocus.TargetExposure;
                            writelog($"> Recalculated flux ( {(int)(img1.Peaks[0].Flux * fattore)} ) is between the expected values. New exposure is  {Math.Round(FASTGlobals.FASTAutofocus.RecalculatedExposureDuration, 2).FASTToString()}s",false,false);
                        }
                    }
                }
                else
                    FASTGlobals.FASTAutofocus.RecalculatedExposureDuration = FASTGlobals.FASTAutofocus.InitialExposureDuration;
                if (StandAloneRun)
                {
                    try
                    {
                        // Runs on the UI thread because pcbFocuseStar is a form control; a failure
                        // here also yields the sentinel.
                        Func<int> action = () =>
                        {
                            img1.RestoreOriginalImage();
                            pcbFocuseStar.BackgroundImage = img1.ApplyStretch();
                            pcbFocuseStar.Invalidate();
                            return 0;
                        };
                        Invoke(action);
                    }
                    catch (Exception ex)
                    {
                       
                        WriteTrace(ex,FASTGlobals.TraceFile,FASTGlobals.FASTTrace.WriteTraceFile);
                        newstar=emptystar;
                        return newstar;
                    }
                }
                
                // Normal result: the brightest in-frame peak, in full-frame coordinates.
                newstar=img.RestrictedPeaks[n];
                return newstar;
            }
            catch (Exception ex)
            {
                
                WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                newstar = emptystar;
                return newstar;
            }
        }
        /// <summary>
        /// Returns true once the focus metric has clearly moved, taking up focuser backlash. It
        /// first steps once in the defocus direction, takes an averaged baseline, then steps back
        /// until the average HFD falls below that baseline. It returns false if a measurement gives
        /// -1 or a move fails.
        /// </summary>
        bool initialbacklashcompensation()
        {
            try
            {
                // The result of this first move is not checked, unlike the moves in the loop.
                FASTGlobals.Automation.MoveFocuser(FASTGlobals.FASTAutofocus.DefocusSign * FASTGlobals.BacklashCompensationStep);
                writelog($"> Measuring metrics {FASTGlobals.FASTAutofocus.MetricComputationAttempts} time(s)",false,false);
                // Averages MetricComputationAttempts readings so single noisy frames count less;
                // one -1 result aborts the whole routine.
                double oldhfd = 0;
                for (int i = 0; i < FASTGlobals.FASTAutofocus.MetricComputationAttempts; i++)
                {
                    double hfd = computemetrics(FASTGlobals.FASTAutofocus.FocusOnField);
                    if (hfd == -1)
                        throw new Exception("Backlash compensation failed: can't compute metrics");
                    oldhfd += hfd;
                }
                oldhfd /= FASTGlobals.FASTAutofocus.MetricComputationAttempts;
                // newhfd stays fixed as the baseline; only oldhfd is refreshed in the loop.
                double newhfd = oldhfd;
                // Continues while the average differs from the baseline by less than
                // MINHFDVARIANCEFORBACKLASH*DeltaHFD, or is larger than it. The first pass always
                // runs when that threshold is positive. Example: baseline 6.0 and threshold 0.3:
                // averages 6.05 and then 5.9 keep stepping, and 5.6 ends the loop. The loop has no
                // step limit.
                while ((Math.Abs(oldhfd - newhfd) < FASTGlobals.MINHFDVARIANCEFORBACKLASH * FASTGlobals.FASTAutofocus.DeltaHFD) || oldhfd>newhfd)
                {
                    writelog($"> Moving focuser: {-FASTGlobals.FASTAutofocus.DefocusSign * FASTGlobals.BacklashCompensationStep} steps",false,false);
                    if (!FASTGlobals.Automation.MoveFocuser(-FASTGlobals.FASTAutofocus.DefocusSign * FASTGlobals.BacklashCompensationStep))
                    {
                        throw new Exception("Backlash compensation failed: can't move the focuser");
                    }
                    writelog("OK",true,false);
                    writelog($"> Measuring metrics {FASTGlobals.FASTAutofocus.MetricComputationAttempts} time(s)",false,false);
                    oldhfd = 0;
                    for (int i = 0; i < FASTGlobals.FASTAutofocus.MetricComputationAttempts; i++)
                    {
                        double hfd = computemetrics(FASTGlobals.FASTAutofocus.FocusOnField);
                        if (hfd == -1)
                            throw new Exception("Backlash compensation failed: can't compute metrics");
                        oldhfd += hfd;
                    }
                    oldhfd /= FASTGlobals.FASTAutofocus.MetricComputationAttempts;
                }
                return true;

            }
            catch (Exception ex)
            {
                WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                return false;
            }

        }
        /// <summary>
        /// Takes one exposure at RecalculatedExposureDuration and returns the metric, or -1 on
        /// failure. With FindStars and FocusOnField it returns the mean HFD of all detected stars.
        /// Otherwise it measures the single star at _focusstar, recentres the camera region of
        /// interest and returns HFD or FWHM per the HFD setting.
        /// </summary>
        double computemetrics(bool FindStars)
        {
            try
            {
                PlaySound(FASTGlobals.HFDCalculation,FASTGlobals.CanPlaySounds);
                // Single-star mode reads a subframe of TempRoIW x TempRoIH on whichever camera
                // interface is active.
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
                string mydocumentspath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                string filename = mydocumentspath + "\\FAST\\tmpautofocus\\AutoFocus_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".fit";
                // The success result of the exposure is ignored; a missing file makes ReadFIT or
                // later steps throw into the catch, which returns -1.
                FASTGlobals.Automation.CameraExposeAndSave(FASTGlobals.FASTAutofocus.RecalculatedExposureDuration, 1, FASTGlobals.FASTAutofocus.Mainfilter, filename, !FASTGlobals.FASTOptics.InterfaceMaximDL);
                ImageHandler img = new ImageHandler(ImageHandler.ReadFIT(filename), FASTGlobals.Network);
                if (!FASTGlobals.FASTAutofocus.FocusOnField) displayfocusstar(img.ApplyStretch());
                if (FindStars)
                {
                    // Searches the whole frame minus a 1-pixel border, limited to MaxStars.
                    img.PeakDetector(1, 1, img.Width - 2, img.Height - 2, FASTGlobals.FASTPlateSolve.StarArea, FASTGlobals.FASTPlateSolve.MaxStars, true, true, $@"{filename}.tif", false, 3, false, null, true);
                    if (img.RestrictedPeaks.Count() < FASTGlobals.FASTAutofocus.FocusOnFieldMinStars && FASTGlobals.FASTAutofocus.FocusOnField)
                        throw new Exception("Can't find a sufficient number of stars for focus on field");
                    // Field mode returns here with MeanHFD even when the FWHM metric is selected.
                    if (FASTGlobals.FASTAutofocus.FocusOnField)
                    {
                        try
                        {
                            double hfd = img.MeanHFD(FindStars);
                            writelog($"> Mean HFD based on {img.RestrictedPeaks.Count()} stars = {Math.Round(hfd, 2).FASTToString()}",false,false);
                            return hfd;
                        }
                        catch
                        {
                            throw new Exception("Can't compute mean HFD");
                        }
                    }
                }
                else
                {
                    // Without detection, the stored _focusstar position is used as the only peak.
                    ImageHandler.ImagePixel ip = new ImageHandler.ImagePixel();
                    
                    ip.X = _focusstar.X;
                    ip.Y = _focusstar.Y;
                    img.Peaks.Add(ip);
                }
                // Reached with an empty list only when detection ran outside field mode and found
                // nothing.
                if (img.Peaks.Count < 1)
                {
                    string s1 = FASTGlobals.FASTAutofocus.HFD ? "HFD" : "FWHM";
                    writelog($"> Error in computing metrics. {img.Peaks.Count} stars found",false,false);
                    return -1;
                }
                // The background is subtracted before star-area detection and restriction;
                // RestoreOriginalImage is then called so later steps run on the original data.
                img.BackgroundSubtract();
                img.StarAreaDetector((int)FASTGlobals.FASTAutofocus.StarAreaHalfSize);
                img.RestrictPeaks(20, new Rectangle(0, 0, img.Width, img.Height));
                img.RestoreOriginalImage();
                drawstarprofile(img);
                // Recentring works only in single-star mode. The centroid is measured inside the
                // subframe, so its offset from the subframe centre is added to StartX/StartY for
                // the next exposure.
                if (!FindStars)
                {
                    double centeroidx = img.Peaks[0].X;
                    double centeroidy = img.Peaks[0].Y;
                    writelog($"> Centroid pos.: {Math.Round(centeroidx, 2).FASTToString()}, {Math.Round(centeroidy, 2).FASTToString()}",false,false);
                    // Moves the subframe only when the star is off-centre by more than 20% of the
                    // width or height. Example: a width of 100 and a centroid x of 75 give an
                    // offset of 25 > 20, so StartX grows by 25.
                    if (Math.Abs(centeroidx - (short)FASTGlobals.FASTAutofocus.TempRoIW / 2.0) > 0.2 * (short)FASTGlobals.FASTAutofocus.TempRoIW ||
                        Math.Abs(centeroidy - (short)FASTGlobals.FASTAutofocus.TempRoIH / 2.0) > 0.2 * (short)FASTGlobals.FASTAutofocus.TempRoIH)
                    {
                        if (!FASTGlobals.FASTOptics.InterfaceMaximDL)
                        {
                            FASTGlobals.Automation.ASCOMCamera.StartX += Convert.ToInt16(centeroidx - FASTGlobals.FASTAutofocus.TempRoIW / 2.0);
                            FASTGlobals.Automation.ASCOMCamera.StartY += Convert.ToInt16(centeroidy - FASTGlobals.FASTAutofocus.TempRoIH / 2.0);
                            writelog($"> New RoI pos.: {FASTGlobals.Automation.ASCOMCamera.StartX.ToString()}, {FASTGlobals.Automation.ASCOMCamera.StartY.ToString()}",false,false);
                        }
                        else
                        {
                            FASTGlobals.Automation.Camera.StartX += Convert.ToInt16(centeroidx - FASTGlobals.FASTAutofocus.TempRoIW / 2.0);
                            FASTGlobals.Automation.Camera.StartY += Convert.ToInt16(centeroidy - FASTGlobals.FASTAutofocus.TempRoIH / 2.0);
                            writelog($"> New RoI pos.: { FASTGlobals.Automation.Camera.StartX.ToString()}, { FASTGlobals.Automation.Camera.StartY.ToString()}",false,false);
                        }
                    }
                }
                if (!FASTGlobals.FASTAutofocus.HFD)
                {
                    img.FWHM(true);
                    double fwhm = img.MeanFWHM(true);
                    writelog($"-> {img.Peaks.Count} stars found, FWHM = {Math.Round(fwhm, 3).FASTToString()}", true, false);
                    return fwhm;
                }
                else
                {
                    // HFD uses the star-area width stored by detectStarClustered, or -1, and the
                    // weighted-intensity option.
                    img.HFD(true, FASTGlobals.FASTAutofocus.GaussianFitStarArea, FASTGlobals.FASTAutofocus.WeightedIntensityForHFDCalculation);
                    double hfd = img.MeanHFD(true);
                    writelog($"-> HFD: {Math.Round(hfd, 3).FASTToString()}px | Flux: {(int)img.Peaks[0].Flux}", true, false);
                    writelog($"> Weighted intensity algorithm: {(FASTGlobals.FASTAutofocus.WeightedIntensityForHFDCalculation ? "ON" : "OFF")} | Dynamic star area with Gaussian fit: { (FASTGlobals.FASTAutofocus.GaussianFitForStarAreaDetection ? "ON" : "OFF")}",false,false);
                    // The label is updated through Invoke because this routine may run off the UI
                    // thread.
                    lblLastAutofocusHFDValue.Invoke(new MethodInvoker(() => lblLastAutofocusHFDValue.Text = $"{Math.Round(hfd, 3).FASTToString()}px"));
                    return hfd;
                }

            }
            catch (Exception ex)
            {
                WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                // Every failure path here returns -1, which callers compare against exactly.
                string s=FASTGlobals.FASTAutofocus.HFD ? ">  HFD metric routine failed --> {0}" : "> FWHM metric routine failed -> {0}";
                writelog($"{string.Format(s,ex.Message)}",false,false);
                return -1;
            }

        }
        /// <summary>
        /// Computes the star profile into _starprofile and sets _candrawstarprofile. It then
        /// invalidates pcbStarProfile so the picture box repaints. All work runs synchronously on
        /// the UI thread through Invoke.
        /// </summary>
        void drawstarprofile(ImageHandler Image)
        {
            Func<int> action = () =>
            {
                try
                {
                    // The profile is taken on background-subtracted data. RestoreOriginalImage is
                    // skipped if ComputeStarProfile throws, because the catch only writes a trace.
                    Image.BackgroundSubtract();


                    _starprofile = Image.ComputeStarProfile();
                    _candrawstarprofile = true;
                    pcbStarProfile.Invalidate();
                    Image.RestoreOriginalImage();
                }
                catch (Exception ex)
                {
                   
                    WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);

                }
                return 0;
            };
            this.Invoke(action);
        }
        /// <summary>
        /// Averages the metric at the current position and calls the far-focus routine only when
        /// the mean is at least NEARFOCUS. Below that it returns true without moving. On failure it
        /// stores the message in FASTAutofocus.ErrorMessage and returns false.
        /// </summary>
        bool movetobestfocus(double BestFocus)
        {
            try
            {
                writelog("> *** Moving to best focus initiated ***", false, false);
                writelog($"> Taking {FASTGlobals.FASTAutofocus.MetricComputationAttempts} measures",false,false);
                double mean = 0;
                for (int i = 0; i < FASTGlobals.FASTAutofocus.MetricComputationAttempts; i++)
                {
                    double metric = computemetrics(FASTGlobals.FASTAutofocus.FocusOnField);
                    if (metric == -1)
                        throw new Exception("metrics computation for moving to best focus in error");
                    mean += metric;
                }
                mean /= FASTGlobals.FASTAutofocus.MetricComputationAttempts;
                writelog($"> Mean HFD = {Math.Round(mean, 3).FASTToString()}",false,false);
                writelog($"> Position = {FASTGlobals.Automation.ASCOMFocuser.Position.ToString()}",false,false);
                if (mean >= FASTGlobals.NEARFOCUS)
                {
                    // The far-focus routine sets ErrorMessage itself; it is rethrown here so the
                    // catch keeps it.
                    if(!movetobestfocusfromfarfocus(BestFocus, mean))
                        throw new Exception(FASTGlobals.FASTAutofocus.ErrorMessage);
                    writelog("> *** Moving to best focus ended ***", false, false);
                }
                
                return true;
            }
            catch (Exception ex)
            {
                FASTGlobals.FASTAutofocus.ErrorMessage=ex.Message;
                WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                return false;
            }
        }
        /// <summary>
        /// Reaches near focus with straight-line estimates from one side of the V-curve, then moves
        /// to the best focus predicted by the polynomial fit. It also shifts _xmin by the offset
        /// found, so the shift carries into later calls that read _xmin.
        /// </summary>
        bool movetobestfocusfromfarfocus(double BestFocus, double StartingMetric)
        {
            try
            {
                bool gonear = false;
                double mean = 0;
                double defocus = 0;
                double position = 0;
                mean = StartingMetric;
                writelog("> Moving to near focus", false, false);
                int count = 0;
                while (!gonear)
                {
                    // count is tested before it is increased, so at most MAXNEARFOCUSATTEMPTS + 1
                    // moves are made before the exception.
                    if (count > FASTGlobals.FASTAutofocus.MAXNEARFOCUSATTEMPTS)
                        throw new Exception("Unable to get to near focus. Max. attempts reached");
                    else
                        count++;
                    // Each side line maps a metric m to position (m - Intercept)/Slope, so the
                    // difference reduces to (mean - NEARFOCUS)/Slope. Example: slope 0.01, mean 8,
                    // NEARFOCUS 5 give 300 steps, sent as a move of -300.
                    if(FASTGlobals.FASTAutofocus.OutDefocusing)
                        defocus = (mean - _lrright.Intercept) / _lrright.Slope - (FASTGlobals.NEARFOCUS - _lrright.Intercept) / _lrright.Slope;
                    else
                        defocus = (mean - _lrleft.Intercept) / _lrleft.Slope - (FASTGlobals.NEARFOCUS - _lrleft.Intercept) / _lrleft.Slope;
                    writelog($"> Steps to defocus: {(-(int)defocus).ToString()}",false,false);
                    // The cast truncates toward zero, so fractional steps are dropped.
                    FASTGlobals.Automation.MoveFocuser(-(int)defocus);
                    writelog($"> Taking {FASTGlobals.FASTAutofocus.MetricComputationAttempts} measures",false,false);

                    mean = 0;
                    for (int i = 0; i < FASTGlobals.FASTAutofocus.MetricComputationAttempts; i++)
                    {
                        double metric = computemetrics(FASTGlobals.FASTAutofocus.FocusOnField);
                        if (metric == -1)
                            throw new Exception("metrics computation for moving to best focus in error");
                        mean += metric;
                    }
                    mean /= FASTGlobals.FASTAutofocus.MetricComputationAttempts;
                    // A mean above three times NEARFOCUS after a move aborts, as the star is
                    // treated as lost.
                    if (mean > FASTGlobals.NEARFOCUS * 3)
                        throw new Exception("Unable to get to near focus. Star has been probably lost");
                    writelog($"> Mean HFD = {Math.Round(mean, 3).FASTToString()}",false,false);
                    writelog($"> Position = {FASTGlobals.Automation.ASCOMFocuser.Position.ToString()}",false,false);
                    // Stops when the mean is within 10% of NEARFOCUS or below it. Example:
                    // NEARFOCUS 5 accepts any mean up to 5.5.
                    if (Math.Abs(mean - FASTGlobals.NEARFOCUS) / FASTGlobals.NEARFOCUS <= 0.1 || mean < FASTGlobals.NEARFOCUS)
                        gonear = true;
                }
                writelog("> Near focus reached", false, false);
                double delta = 0;

                // ComputeInverse gives positions for the reached metric; index 1 is used on the
                // out-defocus side and index 0 otherwise. The Nth-order result is truncated to an
                // integer.
                if (FASTGlobals.FASTAutofocus.OutDefocusing)
                {
                    if (FASTGlobals.FASTAutofocus.LinearInterpolation)
                        delta = FASTGlobals.FASTAutofocus.QRegression.ComputeInverse(mean)[1];
                    else
                        delta = (int)FASTGlobals.FASTAutofocus.NthOrderPolyRegression.ComputeInverse(mean)[1];
                }
                else
                {
                    if (FASTGlobals.FASTAutofocus.LinearInterpolation)
                        delta = FASTGlobals.FASTAutofocus.QRegression.ComputeInverse(mean)[0];
                    else
                        delta = (int)FASTGlobals.FASTAutofocus.NthOrderPolyRegression.ComputeInverse(mean)[0];
                }

                double actualfocus = FASTGlobals.Automation.ASCOMFocuser.Position;
                // delta is how far the real position sits from where the curve puts this metric.
                // Example: the curve gives 10200, the focuser is at 10250, and _xmin moves from
                // 10000 to 10050.
                delta = actualfocus - delta;
                _xmin += delta;
                position = _xmin;
                writelog($"> Recalculated best focus = {((int)position).ToString()} [{(FASTGlobals.FASTAutofocus.LinearInterpolation ? "Quadr. Regr." : $"{FASTGlobals.FASTAutofocus.PolyOrder.ToString()}th Order Poly Regr.")}]", false, false);
                writelog($"> Moving to best focus: {((int)position).ToString()}",false,false);
                // Absolute move to the shifted minimum; the move result is not checked before
                // returning true.
                FASTGlobals.Automation.MoveFocuserAbsolute((int)position);
                return true;
            }
            catch (Exception ex)
            {
                // The message is stored for movetobestfocus, which throws it again.
                WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                FASTGlobals.FASTAutofocus.ErrorMessage = ex.Message;

                return false;
            }
        }

       

    }
}
