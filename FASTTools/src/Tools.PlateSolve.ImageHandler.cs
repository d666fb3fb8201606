/*
 * Finds star-like peaks in the image held by ImageHandler, refines each peak's centre and bounding
 * box, can filter peaks with a neural network, and fits Gaussian profiles to estimate FWHM.
 * ClusteredPeakDetector finds candidates by binarizing and clustering; PeakDetector either scans
 * for bright 2×2 kernels or re-centres a caller-supplied list. Both then work on the shared Peaks
 * list, narrow it into RestrictedPeaks, trim it to MaxStars and call HFD(true). OriginalImage is a
 * jagged array indexed [row][column]. Failures are caught, stored in ExceptionMessage and reported
 * as a false return.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;

namespace FASTTools
{
    public partial class Tools
    {
        public partial class PlateSolve
        {
            public partial class ImageHandler
            {
                /// <summary>
                /// Stretches the image, binarizes at SigmaThreshold, and runs FindCluster, then
                /// goes through Peaks. For each peak it enlarges the box to a square, centroids the
                /// peak and re-centres the box. It then restricts the peaks to the search
                /// rectangle, optionally filters them with the network, trims them to MaxStars,
                /// optionally draws them, calls HFD(true), and optionally drops peaks whose X-axis
                /// Gaussian fit fails.
                /// </summary>
                public bool ClusteredPeakDetector(int StartX, int StartY, int Width, int Height, int Radius, double SigmaThreshold,
                    int MaxStars, bool SavePeaks, bool UseAI, string Path, bool Resized, int MinClusterSize = 16, bool RemoveOutliers = true,
                    bool ComputeFWHM = false)
                {
                    try {
                        List<ImagePixel> tobeAvoidedList = new List<ImagePixel>();
                        // Radius is halved here, and the halved value feeds both the cluster area
                        // limit and the MaxAreaSide check in NonLinearRegression2D. For example,
                        // 20 becomes 10, giving a cluster limit of 2·10·10 = 200.
                        Radius = Radius / 2;
                        var sigma = -0.5;
                        // The background level sits half a sigma below Mean and is clamped to [0,
                        // 1]. For example, Mean 0.1 and Sigma 0.04 give 0.08, so shadowsClipping
                        // is 0.02.
                        var backgroundMedian = Mean + sigma * Sigma;
                        backgroundMedian = backgroundMedian > 1 ? 1 : backgroundMedian;
                        backgroundMedian = backgroundMedian < 0 ? 0 : backgroundMedian;
                        var midtone = Mean;
                        var shadowsClipping = midtone - backgroundMedian;
                        // The MTF result and the background level set the stretch. The stretched
                        // image is used only for DrawPeaks.
                        var midtw = MTF(0.25, shadowsClipping);
                        var image = ApplyStretch(midtw, backgroundMedian, OriginalImage);
                        if (!Binarize(SigmaThreshold))
                            throw new Exception("Error in image binarization");
                        // With Resized the minimum cluster size is halved by integer division, so
                        // 16 becomes 8.
                        if (!FindCluster(Resized ? MinClusterSize / 2 : MinClusterSize, 
                                2 * Radius * Radius, MaxStars, RemoveOutliers))
                            throw new Exception("Error in finding clusters");
                        RestoreOriginalImage();
                        BackgroundSubtract();
                        foreach (ImagePixel peak in Peaks) {
                            // The half-size of the new search window is the larger side of the
                            // current box, with a floor of 10. A 6×8 box therefore gets a 20×20
                            // window.
                            int tempRadius = peak.StarArea.Width > peak.StarArea.Height
                                ? peak.StarArea.Width
                                : peak.StarArea.Height;
                            tempRadius = tempRadius < 10 ? 10 : tempRadius;
                            // The window's corner is clamped at 0. Its width and height are cut so
                            // the far edge stops before the last column or row. For example, X = 5
                            // with half-size 10 gives x = 0 and w = 20 on a wide image.
                            int x = (int)peak.X - tempRadius < 0 ? 0 : (int)peak.X - tempRadius;
                            int y = (int)peak.Y - tempRadius < 0 ? 0 : (int)peak.Y - tempRadius;
                            int w = x + 2 * tempRadius > OriginalImage[0].Length - 1
                                ? OriginalImage[0].Length - 1 - x
                                : 2 * tempRadius;
                            int h = y + 2 * tempRadius > OriginalImage.Length - 1
                                ? OriginalImage.Length - 1 - y
                                : 2 * tempRadius;
                            peak.StarArea = new Rectangle(x, y, w, h);
                            // The centroid is taken over the enlarged window, and the result is
                            // rounded to three decimals.
                            RectangularCoordinates result = computecentroid(peak);
                            peak.X = Math.Round(result.X, 3);
                            peak.Y = Math.Round(result.Y, 3);
                            // The box keeps its size but is moved to centre on the new centroid,
                            // then clamped to the image again.
                            x = (int)peak.X - peak.StarArea.Width / 2 < 0
                                ? 0
                                : (int)peak.X - peak.StarArea.Width / 2;
                            y = (int)peak.Y - peak.StarArea.Height / 2 < 0
                                ? 0
                                : (int)peak.Y - peak.StarArea.Height / 2;
                            w = x + peak.StarArea.Width > OriginalImage[0].Length - 1
                                ? OriginalImage[0].Length - 1 - x
                                : peak.StarArea.Width;
                            h = y + peak.StarArea.Height > OriginalImage.Length - 1
                                ? OriginalImage.Length - 1 - y
                                : peak.StarArea.Height;
                            peak.StarArea = new Rectangle(x, y, w, h);
                        }
                        RestoreOriginalImage();
                        // Only after this call do RestrictedPeaks exist, and the AI filter and the
                        // MaxStars trim both work on that list.
                        RestrictPeaks(MaxStars, new Rectangle(StartX, StartY, Width, Height));
                        // Each restricted peak's box is cut from _imageresizedstretched and
                        // rescaled bilinearly to 20×20 if needed. It is then normalized and passed
                        // to Network. A peak whose second output exceeds its first is rejected.
                        // With Network null nothing is filtered, but an empty list still fails.
                        if (UseAI) {
                            if (Network != null) {
                                foreach (ImagePixel peak in RestrictedPeaks) {
                                    Bitmap LocalPeak = bitmapConverter.FromFitToBitmap(_imageresizedstretched, 
                                        peak.StarArea.X, 
                                        peak.StarArea.Y,
                                        peak.StarArea.Width, 
                                        peak.StarArea.Height, true);
                                    if (LocalPeak.Width != 20 || LocalPeak.Height != 20) {
                                        Bitmap objBitmapResized = new Bitmap(20, 20);
                                        Graphics graphics = Graphics.FromImage(objBitmapResized);
                                        graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Bilinear;
                                        graphics.DrawImage(LocalPeak, 0, 0, 20, 20);
                                        LocalPeak = new Bitmap(20, 20);
                                        LocalPeak = objBitmapResized;
                                    }
                                    Recognition.Image.NormalizedImage normalizedImage = new Recognition.Image.NormalizedImage(LocalPeak);
                                    normalizedImage.PadCanvas(20, 20);
                                    double[] outputs = Network.Calculate(normalizedImage.RawData);
                                    if (outputs[0] < outputs[1])
                                        tobeAvoidedList.Add(peak);
                                    LocalPeak.Dispose();
                                    LocalPeak = null;
                                    GC.Collect();
                                    GC.WaitForPendingFinalizers();
                                }

                                RestrictedPeaks = RestrictedPeaks.Except(tobeAvoidedList).ToList();
                            }

                            // This check runs even when Network is null, so UseAI with no
                            // restricted peaks always fails.
                            if (RestrictedPeaks.Count == 0)
                                throw new Exception("AI star detection procedure failed");
                        }
                        
                        // The trim to MaxStars comes after the AI filter, so rejected peaks do not
                        // use up the quota.
                        RestrictedPeaks = RestrictedPeaks.Take(MaxStars).ToList();
                        if (SavePeaks) {
                            DrawPeaks(image, Path);
                        }

                        HFD(true);
                        tobeAvoidedList.Clear();
                        // Each peak gets a 1-D Gaussian fit along X using the halved Radius as
                        // MaxAreaSide. Peaks whose fit returns false are removed.
                        if (ComputeFWHM) {
                            foreach (ImagePixel peak in RestrictedPeaks) {
                                if (!NonLinearRegression2D(peak, FitAxisEnum.X, Radius))
                                    tobeAvoidedList.Add(peak);
                            }
                            RestrictedPeaks = RestrictedPeaks.Except(tobeAvoidedList).ToList();
                        }

                        return true;
                    } catch (Exception e) {
                        // Any failure in the steps above ends here. Callers must check the return
                        // value and read ExceptionMessage for the reason.
                        ExceptionMessage = e.Message;
                        return false;
                    }
                }

                /// <summary>
                /// With ReferencePeaks null, this scans the region for pixels whose 2×2 kernel is
                /// above Mean + SigmaThreshold·Sigma. It scores each hit by window flux, keeps the
                /// strongest 500, centroids them, and fits Gaussians. It then restricts them,
                /// optionally filters them with the AI and trims them to MaxStars. With
                /// ReferencePeaks given, it only re-centres those peaks and uses them as
                /// RestrictedPeaks.
                /// </summary>
                public bool PeakDetector(int StartX, int StartY, int Width, int Height, int Radius, 
                    int MaxStars, bool SavePeaks, bool UseAI, string Path, bool NebulaCheck = true, 
                    double SigmaThreshold = 3, bool ComputeFWHM = false, List<ImagePixel> ReferencePeaks=null,
                    bool CleanAfterGaussianFit=true)
                {
                    try {
                        List<ImagePixel> tobeAvoidedList = new List<ImagePixel>();
                        // This is the detection threshold. For example, Mean 0.1, Sigma 0.02 and
                        // SigmaThreshold 3 give 0.16.
                        double totalPixel = Mean + SigmaThreshold * Sigma;
                        Radius /= 2;
                        var sigma = -0.5;
                        var backgroundMedian = Mean + sigma * Sigma;
                        backgroundMedian = backgroundMedian > 1 ? 1 : backgroundMedian;
                        backgroundMedian = backgroundMedian < 0 ? 0 : backgroundMedian;
                        var midtone = Mean;
                        var shadowsClipping = midtone - backgroundMedian;
                        var midtw = MTF(0.25, shadowsClipping);
                        var image = ApplyStretch(midtw, backgroundMedian, OriginalImage);
                        if (ReferencePeaks == null) {
                            Peaks.Clear();
                            // The scan starts at 1 because isValidKernel with Kernel 1 also reads
                            // column w−1 and row h−1.
                            for (int w = Math.Max(StartX, 1); w < StartX + Width; w++) {
                                for (int h = Math.Max(StartY, 1); h < StartY + Height; h++) {
                                    if (isValidKernel(w, h, 1, totalPixel)) {
                                        // A hit that falls strictly inside an earlier hit's square
                                        // is skipped, so each bright area yields one candidate.
                                        // Pixels on a square's border are not covered.
                                        List<BusyAreaClass> busyAreaList = _busyAreas.Where(b =>
                                            h > b.StartY && h < b.EndY && w > b.StartX && w < b.EndX).ToList();
                                        if (busyAreaList.Count > 0)
                                            continue;
                                        
                                        // The busy square is registered even when the area is
                                        // flagged as nebula. A flagged area's flux of 0 removes it
                                        // later, and its square still suppresses nearby hits.
                                        double value = checkIfNebulaArea(w, h, Radius, Mean, Sigma);
                                        _busyAreas.Add(new BusyAreaClass(w - Radius, h - Radius, w + Radius, h + Radius));
                                        ImagePixel iPx = new ImagePixel();
                                        iPx.X = w;
                                        iPx.Y = h;
                                        // The box has side 2·Radius around the hit and is clipped
                                        // like the boxes in ClusteredPeakDetector.
                                        int x = w - Radius < 0 ? 0 : w - Radius;
                                        int y = h - Radius < 0 ? 0 : h - Radius;
                                        int width = x + 2 * Radius > OriginalImage[0].Length - 1
                                            ? OriginalImage[0].Length - 1 - x
                                            : 2 * Radius;
                                        int height = y + 2 * Radius > OriginalImage.Length - 1
                                            ? OriginalImage.Length - 1 - y
                                            : 2 * Radius;
                                        iPx.Flux = value;
                                        iPx.StarArea = new Rectangle(x, y, width, height);
                                        Peaks.Add(iPx);
                                    }
                                }
                            }

                            if (Peaks.Count == 0)
                                throw new Exception("Find star kernels procedure failed");

                            // The 500 brightest candidates are kept first, and then any with zero
                            // flux, meaning nebula-flagged areas, are dropped. The list can
                            // therefore end up shorter than 500.
                            Peaks = Peaks.OrderByDescending(p => p.Flux).Take(500).Where(p1 => p1.Flux > 0).ToList();
                            BackgroundSubtract();
                            // Each peak is centroided within its scan box, and the box is then
                            // moved to centre on the rounded centroid.
                            foreach (ImagePixel peak in Peaks) {
                                RectangularCoordinates result = computecentroid(peak);
                                peak.X = Math.Round(result.X, 3);
                                peak.Y = Math.Round(result.Y, 3);
                                int x = (int)peak.X - peak.StarArea.Width / 2 < 0
                                    ? 0
                                    : (int)peak.X - peak.StarArea.Width / 2;
                                int y = (int)peak.Y - peak.StarArea.Height / 2 < 0
                                    ? 0
                                    : (int)peak.Y - peak.StarArea.Height / 2;
                                int w = x + peak.StarArea.Width > OriginalImage[0].Length - 1
                                    ? OriginalImage[0].Length - 1 - x
                                    : peak.StarArea.Width;
                                int h = y + peak.StarArea.Height > OriginalImage.Length - 1
                                    ? OriginalImage.Length - 1 - y
                                    : peak.StarArea.Height;
                                peak.StarArea = new Rectangle(x, y, w, h);
                            }
                            RestoreOriginalImage();
                            // The Gaussian fit runs after RestoreOriginalImage. When
                            // CleanAfterGaussianFit is false, failed peaks stay in the list with
                            // whatever the fit wrote before it failed.
                            foreach (ImagePixel peak in Peaks) {
                                if (!NonLinearRegression2D(peak, FitAxisEnum.X, Radius))
                                    tobeAvoidedList.Add(peak);
                            }
                            if(CleanAfterGaussianFit)
                                Peaks = Peaks.Except(tobeAvoidedList).ToList();
                            // Twice MaxStars are kept at this stage, and zero-sized boxes are
                            // removed. The cut down to MaxStars happens only after the AI step.
                            RestrictPeaks(2 * MaxStars, new Rectangle(StartX, StartY, Width, Height));
                            RestrictedPeaks = RestrictedPeaks.Where(r => r.StarArea.Width != 0 && r.StarArea.Height != 0).ToList();

                            if (UseAI) {
                                tobeAvoidedList.Clear();
                                if (Network != null) {
                                    foreach (ImagePixel peak in RestrictedPeaks) {
                                        Bitmap LocalPeak = bitmapConverter.FromFitToBitmap(_imageresizedstretched, 
                                            peak.StarArea.X, 
                                            peak.StarArea.Y,
                                            peak.StarArea.Width, 
                                            peak.StarArea.Height, true);
                                        if (LocalPeak.Width != 20 || LocalPeak.Height != 20) {
                                            Bitmap objBitmapResized = new Bitmap(20, 20);
                                            Graphics graphics = Graphics.FromImage(objBitmapResized);
                                            graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Bilinear;
                                            graphics.DrawImage(LocalPeak, 0, 0, 20, 20);
                                            LocalPeak = new Bitmap(20, 20);
                                            LocalPeak = objBitmapResized;
                                        }
                                        Recognition.Image.NormalizedImage normalizedImage = new Recognition.Image.NormalizedImage(LocalPeak);
                                        normalizedImage.PadCanvas(20, 20);
                                        double[] outputs = Network.Calculate(normalizedImage.RawData);
                                        if (outputs[0] < outputs[1])
                                            tobeAvoidedList.Add(peak);
                                        LocalPeak.Dispose();
                                        LocalPeak = null;
                                        GC.Collect();
                                        GC.WaitForPendingFinalizers();
                                    }

                                    RestrictedPeaks = RestrictedPeaks.Except(tobeAvoidedList).ToList();
                                }

                                if (RestrictedPeaks.Count == 0)
                                    throw new Exception("AI star detection procedure failed");
                            }
                            RestrictedPeaks = RestrictedPeaks.Take(MaxStars).ToList();
                        }
                        else {
                            // In reference mode the supplied ImagePixel objects are modified in
                            // place: their X, Y and StarArea change. The same objects are then
                            // added to RestrictedPeaks, with no AI or Gaussian filtering.
                            // Centroiding uses each peak's incoming StarArea, and the box is then
                            // replaced by a 2·Radius square around the result.
                            RestrictedPeaks.Clear();
                            BackgroundSubtract();
                            foreach (ImagePixel peak in ReferencePeaks) { 
                                RectangularCoordinates result = computecentroid(peak);
                                peak.X = Math.Round(result.X, 3);
                                peak.Y = Math.Round(result.Y, 3);
                                int x = (int)peak.X - Radius < 0 ? 0 : (int)peak.X - Radius;
                                int y = (int)peak.Y - Radius < 0 ? 0 : (int)peak.Y - Radius;
                                int w = x + 2 * Radius > OriginalImage[0].Length - 1
                                    ? OriginalImage[0].Length - 1 - x
                                    : 2 * Radius;
                                int h = y + 2 * Radius > OriginalImage.Length - 1
                                    ? OriginalImage.Length - 1 - y
                                    : 2 * Radius;
                                peak.StarArea = new Rectangle(x, y, w, h);
                                RestrictedPeaks.Add(peak);
                            }
                            RestoreOriginalImage();
                        }

                        // HFD and drawing run for both modes on the final RestrictedPeaks list.
                        HFD(true);
                        if (SavePeaks) {
                            DrawPeaks(image, Path);
                        }
                        return true;
                    } catch (Exception e) {
                        ExceptionMessage = e.Message;
                        return false;
                    }
                }

                /// <summary>
                /// Checks the block from W−Kernel to W+Kernel−1 and from H−Kernel to H+Kernel−1.
                /// With Kernel 1 that is the 2×2 block ending at (W, H). It returns false as soon
                /// as any pixel is below Threshold. There is no bounds check, so callers must keep
                /// the block inside the image.
                /// </summary>
                private bool isValidKernel(int W, int H, int Kernel, double Threshold) {
                    for (int w = W - Kernel; w < W + Kernel; w++)
                    for (int h = H - Kernel; h < H + Kernel; h++) {
                        if (OriginalImage[h][w] < Threshold)
                            return false;
                    }

                    return true;
                }

                /// <summary>
                /// Sums the in-bounds pixels of the 2R×2R window around (W, H). It returns 0 when
                /// their mean is above Mean + 3·Sigma, and the sum otherwise. Width and Height here
                /// are the class members. If no pixel is in bounds, 0/0 is NaN, the test is false,
                /// and the sum 0 is returned.
                /// </summary>
                private double checkIfNebulaArea(int W, int H, int Radius, double Mean, double Sigma) {
                    double sum = 0;
                    double i = 0;
                    for (int w = W - Radius; w < W + Radius; w++)
                    for (int h = H - Radius; h < H + Radius; h++) {
                        if (w < 0 || h < 0 || w > Width - 1 || h > Height - 1)
                            continue;
                        sum += OriginalImage[h][w];
                        i++;
                    }
                    if (sum / i > Mean + 3 * Sigma)
                        return 0;
                    return sum;
                }

                /// <summary>
                /// Gives each peak a square box of side 2·MaxAreaSize, clamped to the image, and
                /// moves the peak to its centroid without rounding. Value is then read at the
                /// truncated centroid.
                /// </summary>
                public void StarAreaDetector(int MaxAreaSize) {
                    foreach (ImagePixel peak in Peaks) {
                        int x = (int)peak.X - MaxAreaSize < 0 ? 0 : (int)peak.X - MaxAreaSize;
                        int y = (int)peak.Y - MaxAreaSize < 0 ? 0 : (int)peak.Y - MaxAreaSize;
                        int w = x + 2 * MaxAreaSize > OriginalImage[0].Length - 1
                            ? OriginalImage[0].Length - x - 1
                            : 2 * MaxAreaSize;
                        int h = y + 2 * MaxAreaSize > OriginalImage.Length - 1
                            ? OriginalImage.Length - y - 1
                            : 2 * MaxAreaSize;
                        peak.StarArea = new Rectangle(x, y, w, h);
                        RectangularCoordinates result = new RectangularCoordinates();
                        result = computecentroid(peak);
                        peak.X = result.X;
                        peak.Y = result.Y;
                        peak.Value = ReadPixel((int)peak.X, (int)peak.Y);
                    }
                }

                /// <summary>
                /// Adds the sum of the 20×20 window around each peak, clipped to the image, onto
                /// the existing Flux. Calling it twice therefore counts the window twice.
                /// </summary>
                public void ComputePeakWeight() {
                    foreach (ImagePixel peak in Peaks)
                    for (int w = (int)Math.Max(0, peak.X - 10); w < (int)Math.Min(OriginalImage[0].Length, peak.X + 10); w++)
                    for (int h = (int)Math.Max(0, peak.Y - 10); h < (int)Math.Min(OriginalImage.Length, peak.Y + 10); h++)
                        peak.Flux += ReadPixel(w, h);
                }

                /// <summary>
                /// Runs the 3-D fit on RestrictedPeaks when Restricted is true, and on Peaks
                /// otherwise.
                /// </summary>
                public void FWHM(bool Restricted) {
                    if (Restricted) {
                        foreach (ImagePixel peak in RestrictedPeaks) {
                            NonLinearRegression3D(peak);
                        }
                    }
                    else {
                        foreach (ImagePixel peak in Peaks) {
                            NonLinearRegression3D(peak);
                        }
                    }
                }

                /// <summary>
                /// Computes a robust mean FWHM. Each peak with no NaN FWHM contributes (FWHMX +
                /// FWHMY)/2. Entries are sorted by distance from the plain mean, largest first, and
                /// the leading entries are dropped until the spread settles. The remainder is
                /// averaged.
                /// </summary>
                public double MeanFWHM(bool Restricted) {
                    List<FWHM_Intermediate> listFWHMStack = new List<FWHM_Intermediate>();
                    double meanFWHM = 0;
                    double N = 0;
                    List<ImagePixel> CandidatePeaks = new List<ImagePixel>();
                    if(Restricted)
                        CandidatePeaks = RestrictedPeaks;
                    else
                        CandidatePeaks = Peaks;
                    foreach (ImagePixel peak in CandidatePeaks)
                        if (!Double.IsNaN(peak.FWHMX) && !Double.IsNaN(peak.FWHMY)) {
                            FWHM_Intermediate fWHMIntermediate = new FWHM_Intermediate();
                            fWHMIntermediate.FWHM = 0.5 * (peak.FWHMX + peak.FWHMY);
                            meanFWHM += fWHMIntermediate.FWHM;
                            listFWHMStack.Add(fWHMIntermediate);
                            N += 1;
                        }

                    meanFWHM /= N;
                    foreach (FWHM_Intermediate aFWHMInt in listFWHMStack)
                        aFWHMInt.y = Math.Abs(aFWHMInt.FWHM - meanFWHM);
                    // Outliers come first, so the start of the list is where entries are removed.
                    listFWHMStack = listFWHMStack.OrderByDescending(f => f.y).ToList();
                    for (int i = 0; i < listFWHMStack.Count - 1; i++)
                        listFWHMStack[i].StdDev = computestandarddev(listFWHMStack, i);
                    N = 0;
                    int lastElement = 0;
                    // This counts consecutive relative drops in StdDev below 10%, and lastElement
                    // marks the first index of the run. Three in a row stops the search. For
                    // example, drops of 0.4, 0.05, 0.02, 0.08 at i = 1..4 give lastElement = 2. If
                    // no run starts, lastElement stays 0 and every entry is averaged.
                    for (int i = 1; i < listFWHMStack.Count - 1; i++) {
                        listFWHMStack[i].deltaStdDev = (listFWHMStack[i - 1].StdDev - listFWHMStack[i].StdDev) /
                                                       listFWHMStack[i - 1].StdDev;
                        if (listFWHMStack[i].deltaStdDev < 0.1)
                            N += 1;
                        else
                            N = 0;

                        if (N == 1)
                            lastElement = i;
                        if (N == 3)
                            break;
                    }

                    N = 0;
                    meanFWHM = 0;
                    // The average covers entries from lastElement to the end. The entries before
                    // it, which have the largest deviations, are excluded.
                    for (int i = lastElement; i < listFWHMStack.Count; i++) {
                        N += 1;
                        meanFWHM += listFWHMStack[i].FWHM;
                    }

                    double value = meanFWHM / N;
                    return value;
                }

                /// <summary>
                /// Fits a 1-D Gaussian along the peak's row (FitAxis X) or column. The abscissa is
                /// normalized to [0, 1], and the fit uses a damped Gauss-Newton loop of up to 1000
                /// steps. It writes FWHM, PSF and a new StarArea into Peak. It returns false when
                /// any step throws, including a NaN parameter, a negative width or a box wider than
                /// 8·MaxAreaSide.
                /// </summary>
                public bool NonLinearRegression2D(ImagePixel Peak, FitAxisEnum FitAxis, int MaxAreaSide) {
                    try {
                        double[] f_x = new double[Peak.StarArea.Width];
                        double average = 0;
                        double sigmaBackground = 0;
                        if (FitAxis == FitAxisEnum.X)
                            for (int w = Peak.StarArea.X; w < Peak.StarArea.X + Peak.StarArea.Width; w++)
                                f_x[w - Peak.StarArea.X] = ReadPixel(w, (int)Peak.Y);
                        else
                            for (int h = Peak.StarArea.Y; h < Peak.StarArea.Y + Peak.StarArea.Height; h++)
                                f_x[h - Peak.StarArea.Y] = ReadPixel((int)Peak.X, h);
                        
                        for (int x = 0; x < f_x.Length; x++)
                            average += f_x[x];
                        average /= (double)f_x.Length;
                        // This is the sample standard deviation, dividing by n−1.
                        for (int x = 0; x < f_x.Length; x++)
                            sigmaBackground += (f_x[x] - average) * (f_x[x] - average);
                        sigmaBackground = Math.Sqrt(sigmaBackground / (f_x.Length - 1));
                        for (int x = 0; x < f_x.Length; x++) {
                            // Samples above average + 1.5σ are kept as they are, and the rest have
                            // the average removed and are clipped at 0. For example, average 0.1
                            // and σ 0.02 give a cut of 0.13: 0.2 stays 0.2, 0.12 becomes 0.02, and
                            // 0.08 becomes 0.
                            f_x[x] = f_x[x] > average + 1.5 * sigmaBackground ? f_x[x] : f_x[x] - average;
                            f_x[x] = f_x[x] < 0 ? 0 : f_x[x];
                        }
                            

                        double sigma0 = ComputeSigma2D(f_x, 1);
                        // The starting amplitude is the largest raw pixel on the line, read before
                        // background removal.
                        double pMax = -999;
                        if (FitAxis == FitAxisEnum.X)
                            for (int w = Peak.StarArea.X; w < Peak.StarArea.X + Peak.StarArea.Width; w++) {
                                double value = ReadPixel(w, (int)Peak.Y);
                                if (value > pMax)
                                    pMax = value;
                            }
                        else
                            for (int h = Peak.StarArea.Y; h < Peak.StarArea.Y + Peak.StarArea.Height; h++) {
                                double value = ReadPixel((int)Peak.X, h);
                                if (value > pMax)
                                    pMax = value;
                            }

                        double[] Fxn = new double[f_x.Length];
                        double[] X = new double[f_x.Length];
                        double sum = 0;
                        // Sample positions are normalized. For example, 21 samples give 0, 0.05,
                        // …, 1, so the width and centre estimates are divided by n−1 to match.
                        for (int x = 0; x < X.Length; x++)
                            X[x] = (double)x / (double)(X.Length - 1);

                        Matrix<double> Jacob = new DenseMatrix(f_x.Length, 3);
                        Vector<double> r = new DenseVector(3);
                        Vector<double> Zn = new DenseVector(3);
                        Vector<double> d = new DenseVector(X.Length);
                        // The parameter vector is [amplitude, sigma, centre]. The centre starts at
                        // the peak's X offset within the box.
                        Zn[0] = pMax;
                        Zn[1] = sigma0 / (X.Length - 1);
                        Zn[2] = (Peak.X - Peak.StarArea.X) / (X.Length - 1);

                        double Rn = 0;
                        int loop = 0;
                        // Each iteration computes the residuals and their sum of squares. It stops
                        // when that sum changes by less than 0.1%. On the first pass Rn is 0, so
                        // the ratio is 1 and the loop continues.
                        for (loop = 0; loop < 1000; loop++) {
                            sum = 0;
                            int j = 0;
                            for (int x = 0; x < f_x.Length; x++) {
                                Fxn[j] = f_x[x] - ComputeGaussian2D(Zn[0], Zn[1], Zn[2], 0, X[x]);
                                sum = sum + Fxn[j] * Fxn[j];
                                j++;
                            }

                            if (Math.Abs(Rn - sum) / sum < 0.001)
                                break;
                            Rn = sum;
                            Vector<double> Dn = new DenseVector(Fxn);
                            int l = 0;
                            // Each Jacobian row holds the partial derivatives at one sample.
                            // Magnitudes below 1e-8 are set to 0.
                            for (int i = 0; i < X.Length; i++) {
                                Vector<double> A = new DenseVector(3);
                                A[0] = dFdA(Zn[0], Zn[1], Zn[2], X[i]);
                                A[0] = Math.Abs(A[0]) < 0.00000001 ? 0 : A[0];
                                A[1] = dFdSigma(Zn[0], Zn[1], Zn[2], X[i]);
                                A[1] = Math.Abs(A[1]) < 0.00000001 ? 0 : A[1];
                                A[2] = dFdX0(Zn[0], Zn[1], Zn[2], X[i]);
                                A[2] = Math.Abs(A[2]) < 0.00000001 ? 0 : A[2];
                                Jacob.SetRow(l, A);
                                l++;
                            }

                            // This solves the normal equations (JᵀJ)d = Jᵀr and applies only 10%
                            // of the step. The amplitude is capped at 1, and a NaN in any
                            // parameter aborts the fit.
                            var Trans = Jacob.Transpose();
                            var M = Trans.Multiply(Jacob);
                            r = Trans.Multiply(Dn);
                            d = M.Solve(r);
                            Zn[0] = Zn[0] + 0.1 * d[0];
                            Zn[0] = Zn[0] > 1 ? 1 : Zn[0];
                            Zn[1] = Zn[1] + 0.1 * d[1];
                            Zn[2] = Zn[2] + 0.1 * d[2];
                            if (Double.IsNaN(Zn[0]) || Double.IsNaN(Zn[1]) || Double.IsNaN(Zn[2]))
                                throw new Exception();
                        }

                        // Sigma is scaled back to pixels and multiplied by 2.355 (≈ 2√(2 ln 2)).
                        // For example, 0.1 with 21 samples gives 2 px, so FWHM is 4.71. Both FWHMX
                        // and FWHMY receive the same value.
                        Peak.PSF.A = Zn[0];
                        if (FitAxis == FitAxisEnum.X) {
                            Peak.FWHMX = Zn[1] * (double)(X.Length - 1) * 2.355;
                            Peak.FWHM = Peak.FWHMX;
                            Peak.FWHMY = Peak.FWHMX;
                            Peak.PSF.SigmaX = Zn[1];
                            Peak.PSF.X0 = Zn[2];
                        }
                        else {
                            Peak.FWHMY = Zn[1] * (double)(X.Length - 1) * 2.355;
                            Peak.FWHM = Peak.FWHMY;
                            Peak.FWHMX = Peak.FWHMY;
                            Peak.PSF.SigmaY = Zn[1];
                            Peak.PSF.Y0 = Zn[2];
                        }

                        if (!Double.IsNaN(Zn[1])) {
                            // The new box has side 12σ in pixels, centred on the peak. For
                            // example, σ = 2 px gives a 24-pixel box starting 12 px left of X. The
                            // box is replaced before the size checks, so a rejected peak still
                            // keeps it.
                            double sigmaPx = Zn[1] * (double)(X.Length - 1);
                            sigmaPx *= 12;
                            Peak.StarArea = new Rectangle(
                                (int)(Peak.X - sigmaPx / 2.0) < 0 ? 0 : (int)(Peak.X - sigmaPx / 2.0),
                                (int)(Peak.Y - sigmaPx / 2.0) < 0 ? 0 : (int)(Peak.Y - sigmaPx / 2.0),
                                (int) Peak.X + (int) sigmaPx > Width - 1
                                    ? Width - 1 - (int) Peak.X
                                    : (int) sigmaPx,
                                (int) Peak.Y + (int) sigmaPx > Height - 1
                                    ? Height - 1 - (int) Peak.Y
                                    : (int) sigmaPx
                            );
                            if (sigmaPx < 0)
                                throw new Exception();
                            if (sigmaPx > 8 * MaxAreaSide)
                                throw new Exception();
                        }

                        // Reaching this point means no step threw. Any exception, including one
                        // from the linear solve, yields false.
                        return true;
                    } catch {
                        return false;
                    }
                }
            }
        }
    }
}
