/*
 * Finds a focus star in a camera frame for autofocus, measures its flux and HFD, and works out the
 * exposure for the next autofocus frames. Each routine either exposes and saves a new FITS frame,
 * or, in a standalone run, re-reads the frame whose path an earlier run stored in _testfilepath.
 * It then picks one star, copies a square crop around it into a second ImageHandler for the flux
 * and HFD measurement, and scales that flux to the target exposure. The scaled flux is checked
 * against MinFlux and MaxFlux to set RecalculatedExposureDuration or to flag the star as too dim
 * or too bright. Any failure is traced and turns into a returned pixel at (-1, -1), and standalone
 * runs draw the stretched crop into pcbFocuseStar on the UI thread.
 */
using FASTTools;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using static FAST.FASTGlobals;
using ImageHandler = FASTTools.Tools.PlateSolve.ImageHandler;
using ImagePixel = FASTTools.Tools.PlateSolve.ImageHandler.ImagePixel;
using Tools = FASTTools.Tools;

namespace FAST;

public partial class FASTMain: Form
{
    /// <summary>
    /// Detects stars by lowering a detection threshold step by step, and can require the chosen
    /// star to be alone in its focus area. Returns the star's full-frame peak, or a pixel at (-1,
    /// -1) on any failure.
    /// </summary>
    private ImagePixel detectStar(bool StandAloneRun)
    {
        ImagePixel imgPixelRetVal = new ImagePixel();
        imgPixelRetVal.X = -1;
        imgPixelRetVal.Y = -1;
        // The single-star check below may overwrite StarAreaHalfSize with a per-star value, so it
        // is saved here and put back on both the success and the outer-catch exits.
        FASTAutofocus.StarAreaHalfSizeBackup = FASTAutofocus.StarAreaHalfSize;
        try
        {
            double threshold;
            double score;
            int _w, _h;
            int x, y;
            double[][] newImage;
            ImagePixel topTempValueStar;
            int nStar;
            double FFactor;
            ImageHandler img;

            if (!StandAloneRun)
            {
                string filename;
                // The timestamp only goes down to seconds, so two runs within the same second
                // produce the same file name.
                filename = $"{FASTMyDocumentsPath}\\FAST\\tmpautofocus\\AutoFocus_StarDetection_{DateTime.Now.ToString("yyyyMMddHHmmss")}.fit";
                writelog("> Running alternative algorithm 2", false);
                writelog($"> Exposing filter: {DgvFilterMapping.Rows[FASTAutofocus.Mainfilter].Cells[1].Value.ToString()}. Exposure: {FASTAutofocus.InitialExposureDuration}s", false);
                // A false result becomes an exception carrying Automation.ErrorMessage, and the
                // outer catch traces it and returns the (-1, -1) pixel.
                if (!Automation.CameraExposeAndSave(FASTAutofocus.InitialExposureDuration, 1, FASTAutofocus.Mainfilter, filename, !FASTOptics.InterfaceMaximDL, false, ""))
                {
                    throw new Exception(Automation.ErrorMessage);
                }
                // Stored so that a later standalone run re-analyses this same frame instead of
                // exposing again.
                _testfilepath = filename;
                img = new ImageHandler(ImageHandler.ReadFIT(filename), Network);
            }
            else
            {
                // Standalone runs depend on _testfilepath having been set by an earlier
                // non-standalone run.
                img = new ImageHandler(ImageHandler.ReadFIT(_testfilepath), Network);
            }

            threshold = 0.999;
            score = threshold;

            writelog($"> Finding stars (Star area recalculation is OFF)",  false);

            // Each pass reruns PeakDetector on the full frame, then lowers the threshold by 0.005.
            // The loop stops as soon as any peak exists or once the threshold reaches 0.899, so it
            // runs for roughly twenty passes at most.
            while (img.Peaks.Count < 1)
            {
                img.PeakDetector(2, 2, FASTAutofocus.StarDetectionKernelMaxSize, FASTAutofocus.StarDetectionKernelMaxSize, threshold, FASTAutofocus.StarDetectionKernelMaxSize / 4d, 0, 0, img.Width, img.Height);
                threshold = threshold - 0.005;
                if (threshold <= 0.8990)
                {
                    break;
                }
            }

            // Reaching the threshold floor with no peaks ends detection, and NoStarFound records
            // this for the caller.
            if (img.Peaks.Count < 1)
            {
                writelog("> Star detection failed --> peak detector found 0 stars", false);
                FASTAutofocus.NoStarFound = true;
                throw new Exception("Peak detector found 0 stars");
            }

            FASTAutofocus.NoStarFound = false;

            // These steps run in this order on the full frame: background removal, star areas
            // sized by the current StarAreaHalfSize, then peak weights, before the candidates are
            // restricted.
            img.BackgroundSubtract();
            img.StarAreaDetector((int)FASTAutofocus.StarAreaHalfSize);
            img.ComputePeakWeight();

            img.RestrictPeaks(20, new Rectangle(0, 0, img.Width, img.Height));

            // Keeps only peaks whose whole box of plus or minus StarAreaHalfSize lies strictly
            // inside the frame. For example, with a half-size of 15 on a frame 100 pixels wide, X
            // must lie strictly between 15 and 85.
            img.RestrictedPeaks = img.RestrictedPeaks.Where(rp => rp.X + FASTAutofocus.StarAreaHalfSize < img.Width &&
                rp.X - FASTAutofocus.StarAreaHalfSize > 0 && rp.Y + FASTAutofocus.StarAreaHalfSize < img.Height &&
                rp.Y - FASTAutofocus.StarAreaHalfSize > 0).ToList();

            img.ClearVeryNearPeaks(true, 10);
            img.RestoreOriginalImage();

            // When the additional-star check is off, the first restricted peak is used directly.
            // If that list is empty, indexing it throws and the outer catch returns (-1, -1).
            nStar = 0;
            if (FASTAutofocus.CheckForAdditionalStarsInFocusArea)
            {
                // -1 survives the loop only when RestrictedPeaks is empty, which is handled by the
                // "No star found" check below.
                nStar = -1;

                // Each branch of this body ends in a break or a throw, so only the first
                // restricted peak is ever examined.
                foreach (ImagePixel ip in img.RestrictedPeaks)
                {
                    int _xll, _yll;
                    // The crop for this check uses twice the star-area half-size, so it is wider
                    // than the final measurement crop.
                    _xll = (int)(2 * FASTAutofocus.StarAreaHalfSize);
                    _yll = (int)(2 * FASTAutofocus.StarAreaHalfSize);

                    x = (int)ip.X;
                    y = (int)ip.Y;
                    // The half-widths are clamped at the frame edges, which keeps the crop centred
                    // on the peak. For example, with x = 5 and a half-width of 30, the half-width
                    // becomes 5 and the crop covers columns 0 to 9.
                    _xll = x - _xll < 0 ? x : _xll;
                    _xll = x + _xll > img.Width - 1 ? img.Width - x : _xll;
                    _yll = y - _yll < 0 ? y : _yll;
                    _yll = y + _yll > img.Height - 1 ? img.Height - y : _yll;

                    // The crop is 2*_yll rows by 2*_xll columns, and the top-left pixel (x - _xll,
                    // y - _yll) maps to [0][0].
                    newImage = new double[2 * _yll][];

                    for (_h = y - _yll; _h < y + _yll; _h++)
                    {
                        newImage[_h - (y - _yll)] = new double[2 * _xll];
                        for (_w = x - _xll; _w < x + _xll; _w++)
                        {
                            newImage[_h - (y - _yll)][_w - (x - _xll)] = img.ReadPixel(_w, _h);
                        }
                    }

                    ImageHandler newImg = new ImageHandler(newImage, Network);
                    threshold = 0.999;

                    // The threshold is reset for the crop and lowered until at least ten peaks
                    // appear or the 0.899 floor is reached. More than one surviving peak means
                    // other stars are near the candidate.
                    while (newImg.Peaks.Count < 10)
                    {
                        newImg.PeakDetector(1, 1, FASTAutofocus.StarDetectionKernelMaxSize, FASTAutofocus.StarDetectionKernelMaxSize, threshold, 5, 0, 0, newImg.Width, newImg.Height);
                        threshold = threshold - 0.005;
                        if (threshold <= 0.8990)
                        {
                            break;
                        }
                    }

                    // A single peak in the crop accepts the candidate at its unchanged half-size.
                    if (newImg.Peaks.Count == 1)
                    {
                        nStar = img.RestrictedPeaks.IndexOf(ip);
                        break; //one star found
                    }

                    // If several raw peaks appear, the candidate is re-checked after background
                    // removal, star-area detection and merging of nearby peaks, and is accepted if
                    // only one peak remains.
                    newImg.BackgroundSubtract();
                    newImg.StarAreaDetector(10);
                    newImg.ClearVeryNearPeaks(false, 10);

                    if (newImg.Peaks.Count == 1)
                    {
                        nStar = img.RestrictedPeaks.IndexOf(ip);
                        break; //one star found
                    }

                    // From here on the candidate either passes with a new half-size or the whole
                    // detection fails.
                    nStar = img.RestrictedPeaks.IndexOf(ip);

                    double _floatMax;
                    // The distance returned here becomes the new StarAreaHalfSize if it is at
                    // least MinStarAreaHalfSize, so the final crop below shrinks to fit. A smaller
                    // value fails detection because of nearby stars.
                    _floatMax = newImg.ComputeMaxDistanceForASingleStarInTheField(false);
                    if (!(_floatMax < FASTAutofocus.MinStarAreaHalfSize))
                    {
                        FASTAutofocus.StarAreaHalfSize = _floatMax;
                        break;
                    }
                    writelog("Failed -> Nearby stars in the focus area", true);
                    throw new Exception("Nearby stars in the focus area");
                }
            }

            if (nStar == -1)
            {
                writelog("Failed -> No stars found", true);
                throw new Exception("No star found");
            }

            // Marks that this routine has no Gaussian-fitted star area.
            FASTAutofocus.GaussianFitStarArea = -1;

            writelog("> Suitable star at x = " + Math.Round(img.RestrictedPeaks[nStar].X, 3).FASTToString() + ", y = " + Math.Round(img.RestrictedPeaks[nStar].Y, 3).FASTToString(), false);

            // The final crop uses the same edge clamping as above, but with the half-size that is
            // current now, which may be the per-star value set in the loop.
            int xl, yl;
            xl = (int)FASTAutofocus.StarAreaHalfSize;
            yl = (int)FASTAutofocus.StarAreaHalfSize;

            x = (int)img.RestrictedPeaks[nStar].X;
            y = (int)img.RestrictedPeaks[nStar].Y;
            xl = x - xl < 0 ? x : xl;
            xl = x + xl > img.Width - 1 ? img.Width - x : xl;
            yl = y - yl < 0 ? y : yl;
            yl = y + yl > img.Height - 1 ? img.Height - y : yl;

            newImage = new double[2 * yl][];

            for (_h = y - yl; _h < y + yl; _h++)
            {
                newImage[_h - (y - yl)] = new double[2 * xl];
                for (_w = x - xl; _w < x + xl; _w++)
                {
                    newImage[_h - (y - yl)][_w - (x - xl)] = img.ReadPixel(_w, _h);
                }
            }

            ImageHandler img1 = new ImageHandler(newImage, Network);

            // The crop's only peak sits at the crop centre (xl, yl), and its star area is inset by
            // one pixel on each side. For example, xl = yl = 15 gives a 30×30 crop with the area
            // (1, 1, 28, 28).
            topTempValueStar = new ImagePixel();
            topTempValueStar.X = xl;
            topTempValueStar.Y = yl;
            topTempValueStar.StarArea = new Rectangle(1, 1, 2 * xl - 2, 2 * yl - 2);


            img1.Peaks.Add(topTempValueStar);
            // HFD fills Flux on Peaks[0], which the flux checks and log lines below read.
            img1.HFD(false, -1);

            writelog("> Total flux is: " + Math.Round(img1.Peaks[0].Flux, 0).FASTToString(), false);
            writelog($"> HFD: {Math.Round(img1.MeanHFD(false), 2).FASTToString()} [{ (FASTAutofocus.UseNewHFDRoutine ? "New routine" : "Old routine")}]", false);
            // Convert.ToInt32 throws if the rounded flux is beyond the int range, and the outer
            // catch handles that.
            FASTAutofocus.CurrentFlux = Convert.ToInt32(Math.Round(img1.Peaks[0].Flux, 0));
            // Stores the full-frame peak, not the crop-relative one.
            FASTAutofocus.StarForAutoFind = img.RestrictedPeaks[nStar];


            FFactor = 0;
            // Scales the measured flux to the target exposure by the square root of the exposure
            // ratio. For example, a target of 9 s over an initial 1 s gives a factor of 3, so a
            // flux of 1000 is judged as 3000.
            FFactor = Math.Sqrt((FASTAutofocus.TargetExposure / FASTAutofocus.InitialExposureDuration));

            // During repositioning the flux checks are skipped and the next exposure stays at the
            // initial duration, as the else branch below sets.
            if (!FASTAutofocus.RepositionProcedureIsRunning)
            {
                FASTAutofocus.Error = AutofocusError.NONE;

                double _targetexposure, _tolerance;
                // The bounds come from star data when auto-find is on, while FFactor above always
                // uses TargetExposure.
                _targetexposure = FASTAutofocus.UseAutoFindStar ? FASTAutofocus.TargetExposureFromStarData : FASTAutofocus.TargetExposure;
                _tolerance = FASTAutofocus.UseAutoFindStar ? FASTAutofocus.TargetExposureToleranceFromStarData : FASTAutofocus.TargetExposureTolerance;

                if ((img1.Peaks[0].Flux * FFactor) < FASTAutofocus.MinFlux && !StandAloneRun)
                {
                    double _frmax;
                    // A dim star tries the longest allowed exposure, target × (1 + tolerance). For
                    // example, a target of 4 s, a tolerance of 0.25 and an initial 1 s give 5 s
                    // and a factor of √5 ≈ 2.24. It fails as too dim if the flux scaled by that
                    // factor is still below MinFlux, or if 5 s exceeds MaxTargetExposureAllowed.
                    _frmax = Math.Sqrt(_targetexposure * (1 + _tolerance) / FASTAutofocus.InitialExposureDuration);
                    FASTAutofocus.RecalculatedExposureDuration = _targetexposure * (1 + _tolerance);

                    if (((img1.Peaks[0].Flux * (_frmax) < FASTAutofocus.MinFlux) || FASTAutofocus.RecalculatedExposureDuration > FASTAutofocus.MaxTargetExposureAllowed) && !StandAloneRun)
                    {
                        FASTAutofocus.Error = AutofocusError.TOODIM;
                        writelog("> Autofocus failure: star is too dim", false);
                        throw new Exception("Autofocus failure: star is too dim");
                    }
                    writelog("> Recalculated flux ( " + ((int)(img1.Peaks[0].Flux * FFactor)).ToString() + " ) isn't between the expected values. Adjusting the exposure to " + Math.Round(FASTAutofocus.RecalculatedExposureDuration, 2).FASTToString() + "s", false);
                }
                else if ((img1.Peaks[0].Flux * FFactor) > FASTAutofocus.MaxFlux && !StandAloneRun)
                {
                    double _frmax;
                    // A bright star mirrors the dim case with the shortest allowed exposure,
                    // target × (1 - tolerance), checked against MaxFlux and
                    // MinTargetExposureAllowed.
                    _frmax = Math.Sqrt(_targetexposure * (1 - _tolerance) / FASTAutofocus.InitialExposureDuration);
                    FASTAutofocus.RecalculatedExposureDuration = _targetexposure * (1 - _tolerance);

                    if (((img1.Peaks[0].Flux * (_frmax) > FASTAutofocus.MaxFlux) || FASTAutofocus.RecalculatedExposureDuration < FASTAutofocus.MinTargetExposureAllowed) && !StandAloneRun)
                    {
                        FASTAutofocus.Error = AutofocusError.TOOBRIGHT;
                        writelog("> Autofocus failure: star is too bright", false);
                        throw new Exception("Autofocus failure: star is too bright");
                    }
                    writelog("> Recalculated flux ( " + ((int)(img1.Peaks[0].Flux * FFactor)).ToString() + " ) isn't between the expected values. Adjusting the exposure to " + Math.Round(FASTAutofocus.RecalculatedExposureDuration, 2).FASTToString() + "s", false);
                }
                else if (!StandAloneRun)
                {
                    // This in-range branch uses TargetExposure even when the bounds above came
                    // from star data.
                    FASTAutofocus.RecalculatedExposureDuration = FASTAutofocus.TargetExposure;
                    writelog("> Recalculated flux ( " + ((int)(img1.Peaks[0].Flux * FFactor)).ToString() + " ) is between the expected values. New exposure is  " + Math.Round(FASTAutofocus.TargetExposure, 2).FASTToString() + "s", false);
                }
            }
            else FASTAutofocus.RecalculatedExposureDuration = FASTAutofocus.InitialExposureDuration;


            // Standalone runs never enter the flux branches above, so RecalculatedExposureDuration
            // is left as it was.
            if (StandAloneRun)
            {
                try
                {
                    // The PictureBox is updated through Invoke, because this method may run off
                    // the UI thread.
                    Func<int> act = () =>
                            {
                                img1.RestoreOriginalImage();
                                pcbFocuseStar.BackgroundImage = img1.ApplyStretch();
                                pcbFocuseStar.Invalidate();

                                return 0;
                            };

                    Invoke(act);
                }
                catch (Exception ex)
                {
                    // A display failure is traced and returns the (-1, -1) pixel even though a
                    // star was found.
                    Tools.WriteTrace(ex, TraceFile, FASTTrace.WriteTraceFile);
                    return imgPixelRetVal;
                }
            }
            FASTAutofocus.StarAreaHalfSize = FASTAutofocus.StarAreaHalfSizeBackup;
            // Returns full-frame coordinates of the chosen star.
            return img.RestrictedPeaks[nStar];
        }
        catch (Exception ex)
        {
            Tools.WriteTrace(ex, TraceFile, FASTTrace.WriteTraceFile);
            // Restores the half-size so that a failed run cannot leave a per-star value behind.
            FASTAutofocus.StarAreaHalfSize = FASTAutofocus.StarAreaHalfSizeBackup;
            return imgPixelRetVal;
        }
    }

    /// <summary>
    /// Detects stars with a single PeakDetector call inside a border, then picks the brightest
    /// candidate that fits inside the frame. It shares the measurement and exposure logic of
    /// detectStar but never changes StarAreaHalfSize.
    /// </summary>
    private ImagePixel detectStarNew(bool StandAloneRun)
    {
        ImagePixel imgPixelRetVal = new ImagePixel();
        imgPixelRetVal.X = -1;
        imgPixelRetVal.Y = -1;
        try
        {
            int x, y, _w, _h, _xll, _yll, nStar;
            double[][] newImage;
            ImagePixel topTempValueStar;
            double FFactor;

            ImageHandler img;
            if (!StandAloneRun)
            {
                string filename;
                filename = $"{FASTMyDocumentsPath}\\FAST\\tmpautofocus\\AutoFocus_StarDetection_{DateTime.Now.ToString("yyyyMMddHHmmss")}.fit";
                writelog("> Running alternative algorithm 1", false);
                writelog($"> Exposing filter: {DgvFilterMapping.Rows[FASTAutofocus.Mainfilter].Cells[1].Value.ToString()}. Exposure: {FASTAutofocus.InitialExposureDuration}s", false);
                if (!Automation.CameraExposeAndSave(FASTAutofocus.InitialExposureDuration, 1, FASTAutofocus.Mainfilter, filename, !FASTOptics.InterfaceMaximDL, false, ""))
                {
                    throw new Exception(Automation.ErrorMessage);
                }
                _testfilepath = filename;
                img = new ImageHandler(ImageHandler.ReadFIT(filename), Network);
            }
            else
            {
                img = new ImageHandler(ImageHandler.ReadFIT(_testfilepath), Network);
            }

            writelog($"> Finding stars (Star area recalculation is {( FASTAutofocus.GaussianFitForStarAreaDetection ? "ON" : "OFF")})", false);

            // Detection skips a border of twice the maximum kernel size on every side. For
            // example, a kernel of 10 on a 1000×800 frame searches from (20, 20) over a 960×760
            // region.
            _xll = 2 * FASTAutofocus.StarDetectionKernelMaxSize;
            _yll = 2 * FASTAutofocus.StarDetectionKernelMaxSize;

            _w = img.Width - _xll * 2;
            _h = img.Height - _yll * 2;

            // The .tif path is built from the frame's file name plus a timestamp under the FAST
            // documents folder.
            img.PeakDetector(_xll, _yll, _w, _h, FASTPlateSolve.StarArea, 10, true, FASTPlateSolve.AIOn, $"{FASTMyDocumentsPath}\\FAST\\{Path.GetFileNameWithoutExtension(_testfilepath)}_{Tools.GetTimeStamp()}.tif", false, 3, FASTAutofocus.GaussianFitForStarAreaDetection, null, true);


            if (img.RestrictedPeaks.Count < 1)
            {
                writelog("> Star detection failed --> peak detector found 0 stars", false);
                FASTAutofocus.NoStarFound = true;
                throw new Exception("Peak detector found 0 stars");
            }

            FASTAutofocus.NoStarFound = false;

            // Applies the same inside-the-frame filter as detectStar, then sorts by flux, highest
            // first, so index 0 is the brightest remaining star. If the filter removes every peak,
            // indexing below throws and the outer catch returns (-1, -1).
            img.RestrictedPeaks = img.RestrictedPeaks.Where(rp => rp.X + FASTAutofocus.StarAreaHalfSize < img.Width && rp.X - FASTAutofocus.StarAreaHalfSize > 0 && rp.Y + FASTAutofocus.StarAreaHalfSize < img.Height && rp.Y - FASTAutofocus.StarAreaHalfSize > 0).OrderByDescending(rp1 => rp1.Flux).ToList();


            nStar = 0;
            // With Gaussian fitting on, the chosen star's fitted area width is published for later
            // use, and -1 marks that no fit was made.
            if (FASTAutofocus.GaussianFitForStarAreaDetection) FASTAutofocus.GaussianFitStarArea = img.RestrictedPeaks[nStar].StarArea.Width;
            else FASTAutofocus.GaussianFitStarArea = -1;

            writelog("> Suitable star at x = " + Math.Round(img.RestrictedPeaks[nStar].X, 3).FASTToString() + ", y = " + Math.Round(img.RestrictedPeaks[nStar].Y, 3).FASTToString(), false);

            int xl, yl;
            xl = (int)FASTAutofocus.StarAreaHalfSize;
            yl = (int)FASTAutofocus.StarAreaHalfSize;

            // From here to the end, the crop, the HFD measurement, the exposure recalculation and
            // the display follow the same steps and rules as in detectStar.
            x = (int)img.RestrictedPeaks[nStar].X;
            y = (int)img.RestrictedPeaks[nStar].Y;
            xl = x - xl < 0 ? x : xl;
            xl = x + xl > img.Width - 1 ? img.Width - x : xl;
            yl = y - yl < 0 ? y : yl;
            yl = y + yl > img.Height - 1 ? img.Height - y : yl;

            newImage = new double[2 * yl][];

            //Make a subregion from the found star 
            for (_h = y - yl; _h < y + yl; _h++)
            {
                newImage[_h - (y - yl)] = new double[2 * xl];
                for (_w = x - xl; _w < x + xl; _w++)
                {
                    newImage[_h - (y - yl)][_w - (x - xl)] = img.ReadPixel(_w, _h);
                }
            }

            ImageHandler img1 = new ImageHandler(newImage, Network);

            topTempValueStar = new ImagePixel();
            topTempValueStar.X = xl;
            topTempValueStar.Y = yl;
            topTempValueStar.StarArea = new Rectangle(1, 1, 2 * xl - 2, 2 * yl - 2);

            img1.Peaks.Add(topTempValueStar);
            img1.HFD(false, -1);

            writelog("> Total flux is: " + Math.Round(img1.Peaks[0].Flux, 0).FASTToString(), false);
            writelog($"> HFD: {Math.Round(img1.MeanHFD(false), 2).FASTToString()} [{ (FASTAutofocus.UseNewHFDRoutine ? "New routine" : "Old routine")}]", false);
            FASTAutofocus.CurrentFlux = Convert.ToInt32(Math.Round(img1.Peaks[0].Flux, 0));
            FASTAutofocus.StarForAutoFind = img.RestrictedPeaks[nStar];

            FFactor = 0;
            // This is the same square-root scaling of flux to the target exposure as in
            // detectStar.
            FFactor = Math.Sqrt((FASTAutofocus.TargetExposure / FASTAutofocus.InitialExposureDuration));

            // Repositioning again keeps the initial exposure and skips the dim and bright checks.
            if (!FASTAutofocus.RepositionProcedureIsRunning)
            {
                FASTAutofocus.Error = AutofocusError.NONE;

                double _targetexposure, _tolerance;
                _targetexposure = FASTAutofocus.UseAutoFindStar ? FASTAutofocus.TargetExposureFromStarData : FASTAutofocus.TargetExposure;
                _tolerance = FASTAutofocus.UseAutoFindStar ? FASTAutofocus.TargetExposureToleranceFromStarData : FASTAutofocus.TargetExposureTolerance;

                // The dim and bright limits use _targetexposure and _tolerance, which may come
                // from star data.
                if ((img1.Peaks[0].Flux * FFactor) < FASTAutofocus.MinFlux && !StandAloneRun)
                {
                    double _frmax;
                    _frmax = Math.Sqrt(_targetexposure * (1 + _tolerance) / FASTAutofocus.InitialExposureDuration);
                    FASTAutofocus.RecalculatedExposureDuration = _targetexposure * (1 + _tolerance);

                    if (((img1.Peaks[0].Flux * (_frmax) < FASTAutofocus.MinFlux) || FASTAutofocus.RecalculatedExposureDuration > FASTAutofocus.MaxTargetExposureAllowed) && !StandAloneRun)
                    {
                        FASTAutofocus.Error = AutofocusError.TOODIM;
                        writelog("> Autofocus failure: star is too dim", false);
                        throw new Exception("Autofocus failure: star is too dim");
                    }
                    writelog("> Recalculated flux ( " + ((int)(img1.Peaks[0].Flux * FFactor)).ToString() + " ) isn't between the expected values. Adjusting the exposure to " + Math.Round(FASTAutofocus.RecalculatedExposureDuration, 2).FASTToString() + "s", false);
                }
                else if ((img1.Peaks[0].Flux * FFactor) > FASTAutofocus.MaxFlux && !StandAloneRun)
                {
                    double _frmax;
                    _frmax = Math.Sqrt(_targetexposure * (1 - _tolerance) / FASTAutofocus.InitialExposureDuration);
                    FASTAutofocus.RecalculatedExposureDuration = _targetexposure * (1 - _tolerance);

                    if (((img1.Peaks[0].Flux * (_frmax) > FASTAutofocus.MaxFlux) || FASTAutofocus.RecalculatedExposureDuration < FASTAutofocus.MinTargetExposureAllowed) && !StandAloneRun)
                    {
                        FASTAutofocus.Error = AutofocusError.TOOBRIGHT;
                        writelog("> Autofocus failure: star is too bright", false);
                        throw new Exception("Autofocus failure: star is too bright");
                    }
                    writelog("> Recalculated flux ( " + ((int)(img1.Peaks[0].Flux * FFactor)).ToString() + " ) isn't between the expected values. Adjusting the exposure to " + Math.Round(FASTAutofocus.RecalculatedExposureDuration, 2).FASTToString() + "s", false);
                }
                else if (!StandAloneRun)
                {
                    FASTAutofocus.RecalculatedExposureDuration = FASTAutofocus.TargetExposure;
                    writelog("> Recalculated flux ( " + ((int)(img1.Peaks[0].Flux * FFactor)).ToString() + " ) is between the expected values. New exposure is  " + Math.Round(FASTAutofocus.TargetExposure, 2).FASTToString() + "s", false);
                }
            }
            else FASTAutofocus.RecalculatedExposureDuration = FASTAutofocus.InitialExposureDuration;


            // A standalone run only shows the crop and leaves the exposure settings untouched.
            if (StandAloneRun)
            {
                try
                {
                    Func<int> act = () =>
                            {
                                img1.RestoreOriginalImage();
                                pcbFocuseStar.BackgroundImage = img1.ApplyStretch();
                                pcbFocuseStar.Invalidate();

                                return 0;
                            };

                    Invoke(act);
                }
                catch (Exception ex)
                {
                    Tools.WriteTrace(ex, TraceFile, FASTTrace.WriteTraceFile);
                    return imgPixelRetVal;
                }
            }

            // Returns the brightest in-frame star in full-frame coordinates.
            return img.RestrictedPeaks[nStar];
        }
        catch (Exception ex)
        {
            Tools.WriteTrace(ex, TraceFile, FASTTrace.WriteTraceFile);
            // Every failure, including an empty candidate list or a camera error, ends here with
            // the (-1, -1) pixel.
            return imgPixelRetVal;
        }
    }

}
