/*
 * Finds star-like spots in a normalised image and measures them, and defines the data types that
 * plate solving passes around. Denoise smooths OriginalImage in place with the 3x3 _blurMatrix and
 * records Mean and Sigma of the interior pixels. Binarize needs those two values to turn every
 * pixel into 0 or 1. FindCluster then flood-fills the pixels equal to 1 into clusters and appends
 * a bounding box and centre for each kept cluster to Peaks, which computecentroid can refine with
 * an intensity-squared weighted mean. CreateFIBITMAP, ComputeStarProfile, MTF and the Gaussian
 * derivative helpers are separate tools that read OriginalImage or plain numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MathNet.Numerics;
using FreeImageAPI;
using System.Drawing;
using System.Runtime.InteropServices;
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
                #region Public Functions

                /// <summary>
                /// Builds a signed radial profile around the image centre by binning every pixel by
                /// its truncated distance to the centre. Within each bin it sums the pixel values
                /// rather than averaging them. Radii are shifted so the smallest becomes 0, so the
                /// returned list is keyed by shifted radius in ascending order.
                /// </summary>
                public List<StarProfile> ComputeStarProfile()
                {
                    List<StarProfile> intensitylist = new List<StarProfile>();
                    ImagePixel starcenter = new ImagePixel();
                    StarProfile element;
                    // The centre sits between pixels when a dimension is even. For a 5x5 image it
                    // is (2.5, 2.5), so columns 0 to 2 fall on the left side and columns 3 and 4
                    // on the right.
                    starcenter.X = Width / 2d;
                    starcenter.Y = Height / 2d;

                    for (int i = 0; i < Width; i++)
                    {
                        for (int j = 0; j < Height; j++)
                        {
                            ImagePixel currentpixel = new ImagePixel();
                            currentpixel.X = i;
                            currentpixel.Y = j;
                            element = new StarProfile();
                            // The distance is truncated, not rounded. In a 5x5 image, pixel (0,0)
                            // lies 3.54 from the centre and gets radius 3, while pixel (2,2) lies
                            // 0.71 away and gets radius 0.
                            element.Radius = (int)distance(currentpixel, starcenter);
                            // Pixels left of the centre get a negative radius, so the profile runs
                            // from one side of the star to the other. For a 5x5 image, pixel (0,0)
                            // becomes -3, and a radius of 0 stays 0 whichever side the pixel is
                            // on.
                            element.Radius = currentpixel.X < starcenter.X ? element.Radius * -1 : element.Radius;
                            element.Value = ReadPixel(i, j);
                            intensitylist.Add(element);
                        }
                    }


                    // The smallest, most negative radius is used as the shift. In the 5x5 example
                    // it is -3, so after the loop below -3 maps to 0 and +3 maps to 6.
                    int r = intensitylist.OrderBy(s => s.Radius).ToList()[0].Radius;
                    intensitylist = intensitylist.OrderBy(s => s.Radius).ToList();
                    foreach (StarProfile t in intensitylist)
                        t.Radius -= r;
                    // GroupBy keeps the order in which keys first appear, and the list is already
                    // sorted. The merged bins therefore come out in ascending radius, each holding
                    // the sum of Value over its pixels.
                    List<StarProfile> merged = intensitylist.GroupBy(sp1 => sp1.Radius).Select(sp2 => new StarProfile { Radius = sp2.First().Radius, Value = sp2.Sum(sp3 => sp3.Value) }).ToList();
                    return merged;
                }

                /// <summary>
                /// Copies OriginalImage into a newly allocated 16-bit greyscale FreeImage bitmap
                /// held in _imageFIB, scaling each value by 65535. It returns false and stores the
                /// exception message in ExceptionMessage if any step throws.
                /// </summary>
                public bool CreateFIBITMAP()
                {
                    try
                    {
                        //Step 1: Extrat each raw from the image, and create an array in which extrude bytes are added.

                        int Height = OriginalImage.Length;
                        // These locals hide the Width and Height properties inside this method, so
                        // the bitmap size comes from the jagged array itself. The row count is
                        // OriginalImage.Length and the column count is the length of row 0.
                        int Width = OriginalImage[0].Length;
                        _imageFIB = FreeImage.AllocateT(FREE_IMAGE_TYPE.FIT_UINT16, Width, Height, 16, 0, 0, 0);

                        // Each FIT_UINT16 pixel takes two bytes, so a scan line of Width pixels is
                        // 2*Width bytes long; a 3-pixel row needs 6 bytes.
                        int pixelWidth = 2;
                        int ScanWidth = pixelWidth * Width;

                        // Flattens the image in row-major order, with pixel (row i, column j) at
                        // index j + i*Width. This lets each row be copied as one contiguous run of
                        // bytes.
                        ushort[] originalarray = new ushort[Height * Width];

                        // A value of 1.0 maps to 65535 and 0.5 to 32767, since the cast truncates.
                        // The mapping assumes values lie within 0 to 1; anything outside that
                        // range does not map onto the 16-bit scale.
                        for (int i = 0; i < Height; i++)
                        {
                            for (int j = 0; j < Width; j++)
                                originalarray[j + i * Width] = (ushort)(OriginalImage[i][j] * ushort.MaxValue);
                        }

                        // Each row is copied twice: out of the pinned ushort array into a managed
                        // byte buffer, then from that buffer into the bitmap's scan line.
                        for (int raw = 0; raw < Height; raw++)
                        {
                            byte[] Scan = new byte[ScanWidth];
                            unsafe
                            {
                                // Takes the address of the first element of this row in the flat
                                // buffer. The array is pinned by the fixed block, so it cannot
                                // move during the copy.
                                fixed (ushort* pinned = originalarray)
                                    Marshal.Copy(new IntPtr(pinned + raw * Width), Scan, 0, ScanWidth);
                                // FreeImage stores scan lines bottom-up. Row 0 of the image is
                                // therefore written to the last scan line, so the bitmap keeps the
                                // same top-to-bottom orientation as OriginalImage.
                                IntPtr Bits = FreeImage.GetScanLine(_imageFIB, Height - 1 - raw);
                                Marshal.Copy(Scan, 0, Bits, ScanWidth);
                            }
                        }

                        return true;
                    }
                    catch (Exception e)
                    {
                        ExceptionMessage = e.Message;
                        return false;
                    }
                }

                /// <summary>
                /// Maps X through a rational curve set by M, with the fixed points 0 to 0, M to 0.5
                /// and 1 to 1. With M = 0.5 the curve is the identity.
                /// </summary>
                public double MTF(double M,
                    double X)
                {
                    // These checks return the exact fixed-point values directly. The general
                    // formula below gives the same results at these points only up to rounding.
                    if (X == 0)
                        return 0;
                    if (X == M)
                        return 0.5F;
                    if (X == 1)
                        return 1;

                    // Worked example with M = 0.25 and X = 0.5: the numerator is (-0.75)(0.5) =
                    // -0.375 and the denominator is (-0.5)(0.5) - 0.25 = -0.5, so the result is
                    // 0.75. A midtone below 0.5 therefore brightens values above it.
                    return ((M - 1) * X) / ((2 * M - 1) * X - M);
                }
                /// <summary>
                /// Computes the centroid of the whole image, weighting each pixel by the square of
                /// its value after BackgroundSubtract. It then calls RestoreOriginalImage so that
                /// OriginalImage is put back after the measurement. X is the column index and Y the
                /// row index.
                /// </summary>
                public RectangularCoordinates ComputeCentroid()
                {
                    // Background subtraction has to come first so that a flat sky level does not
                    // pull the centroid toward the middle of the frame. It changes the image until
                    // RestoreOriginalImage runs at the end.
                    BackgroundSubtract();
                    RectangularCoordinates centroid = new RectangularCoordinates();
                    double XsumFull = 0, YSumFull = 0, XSum = 0, YSum = 0, YWeightedSum = 0, PixelSum, PixelCutOff;

                    // With the cutoff at zero, the clamp below only turns negative values into 0,
                    // and non-negative pixels pass through unchanged.
                    PixelCutOff = 0;

                    for (int x = 0; x < OriginalImage[0].Length; x++)
                    {
                        for (int y = 0; y < OriginalImage.Length; y++)
                        {
                            PixelSum = ReadPixel(x, y) - PixelCutOff * 0.5 < 0 ? 0 : ReadPixel(x, y) - PixelCutOff * 0.5;
                            // Squaring the value makes bright pixels count far more than faint
                            // ones. Example: in one row, a value of 1 at x=1 and 2 at x=3 give
                            // weights 1 and 4, so X = (1*1 + 4*3)/5 = 2.6.
                            XSum += Math.Pow(PixelSum, 2) * Convert.ToDouble(x);
                            // YSum is the total weight over all pixels. It is filled only in this
                            // first pass and serves as the shared denominator for both X and Y.
                            YSum += Math.Pow(PixelSum, 2);
                        }
                        // XSum collects one column's weighted sum and is reset after it is added
                        // to XsumFull. The total equals a single running sum.
                        XsumFull += XSum;
                        XSum = 0;
                    }


                    // The second pass repeats the clamp and weighting, this time summing weight
                    // times row index. The result is the numerator for Y.
                    for (int y = 0; y < OriginalImage.Length; y++)
                    {
                        for (int x = 0; x < OriginalImage[0].Length; x++)
                        {
                            PixelSum = ReadPixel(x, y) - PixelCutOff * 0.5 < 0 ? 0 : ReadPixel(x, y) - PixelCutOff * 0.5;
                            YSumFull += Math.Pow(PixelSum, 2) * Convert.ToDouble(y);
                        }
                        YWeightedSum += YSumFull;
                        YSumFull = 0;
                    }
                    // If every weight is zero, both coordinates are 0/0 in double arithmetic and
                    // come out NaN.
                    centroid.X = XsumFull / YSum;
                    centroid.Y = YWeightedSum / YSum;

                    RestoreOriginalImage();

                    return centroid;
                }

                /// <summary>
                /// Smooths the interior pixels with the 3x3 _blurMatrix, normalised by the sum of
                /// its entries, and clamps each result to 0 to 1. It writes the result into
                /// OriginalImage and _imagebup, then sets Mean and the sample standard deviation
                /// Sigma from those interior pixels. The one-pixel border is neither changed nor
                /// counted.
                /// </summary>
                public bool Denoise()
                {
                    try
                    {
                        // Dividing by the sum of the kernel keeps the average brightness
                        // unchanged. A kernel of all ones gives total 9 and a plain 3x3 mean.
                        double total = 0;
                        for (int raw = 0; raw < _blurMatrix.GetLength(0); raw++)
                        {
                            for (int column = 0; column < _blurMatrix.GetLength(1); column++)
                                total += _blurMatrix[raw, column];
                        }

                        double mean = 0, valcount = 0;

                        // Starting at 1 and stopping at Height-2 and Width-2 keeps every neighbour
                        // index inside the array. For a W x H image, (W-2)*(H-2) pixels are
                        // updated and counted.
                        for (int raw = 1; raw < Height - 1; raw++)
                        {
                            for (int column = 1; column < Width - 1; column++)
                            {
                                // The result is written back into the same array during the scan.
                                // So when a pixel is computed, its neighbours above and to the
                                // left already hold their smoothed values, while the ones below
                                // and to the right are still raw.
                                OriginalImage[raw][column] = (OriginalImage[raw][column - 1] * _blurMatrix[1, 0] +
                                                              OriginalImage[raw][column] * _blurMatrix[1, 1] +
                                                              OriginalImage[raw][column + 1] * _blurMatrix[1, 2] +
                                                              OriginalImage[raw - 1][column - 1] * _blurMatrix[0, 0] +
                                                              OriginalImage[raw - 1][column] * _blurMatrix[0, 1] +
                                                              OriginalImage[raw - 1][column + 1] * _blurMatrix[0, 2] +
                                                              OriginalImage[raw + 1][column - 1] * _blurMatrix[2, 0] +
                                                              OriginalImage[raw + 1][column] * _blurMatrix[2, 1] +
                                                              OriginalImage[raw + 1][column + 1] * _blurMatrix[2, 2]) / total;

                                // The clamp keeps smoothed values within 0 to 1. A kernel with
                                // negative entries could push a result outside that range.
                                OriginalImage[raw][column] = OriginalImage[raw][column] < 0 ? 0 : OriginalImage[raw][column];
                                OriginalImage[raw][column] = OriginalImage[raw][column] > 1.0 ? 1.0 : OriginalImage[raw][column];
                                // The smoothed value is also kept in _imagebup, so that a copy
                                // survives after later steps overwrite OriginalImage.
                                _imagebup[raw][column] = OriginalImage[raw][column];
                                mean += OriginalImage[raw][column];
                                valcount++;
                            }
                        }

                        Mean = mean / valcount;
                        double deviation = 0;

                        for (int raw = 1; raw < Height - 1; raw++)
                        {
                            for (int column = 1; column < Width - 1; column++)
                                deviation += (OriginalImage[raw][column] - Mean) * (OriginalImage[raw][column] - Mean);
                        }

                        // The divisor is n-1, which gives the sample deviation. With a 3x3 image
                        // only one pixel is interior, so the divisor is 0 and Sigma comes out NaN.
                        Sigma = Math.Sqrt(deviation / (valcount - 1));

                        return true;
                    }
                    catch (Exception e)
                    {
                        ExceptionMessage = e.Message;
                        return false;
                    }
                }

                /// <summary>
                /// Thresholds every pixel of OriginalImage, including the border, to exactly 1 or
                /// 0. It uses the Mean and Sigma from Denoise, so Denoise must run first for the
                /// threshold to reflect the current image.
                /// </summary>
                public bool Binarize(double SigmaThreshold)
                {
                    try
                    {
                        // Example: Mean 0.1, Sigma 0.02 and SigmaThreshold 3 give a threshold of
                        // 0.16. The test is strict, so a pixel of exactly 0.16 becomes 0.
                        double threshold = Mean + SigmaThreshold * Sigma;
                        // Here raw walks the columns, 0 to Width-1, and column walks the rows,
                        // which is why the index below is [column][raw].
                        for (int raw = 0; raw < Width; raw++)
                        {
                            for (int column = 0; column < Height; column++)
                                OriginalImage[column][raw] = OriginalImage[column][raw] > threshold ? 1 : 0;

                        }
                        return true;
                    }
                    catch (Exception)
                    {

                        return false;
                    }
                }

                /// <summary>
                /// Groups 8-connected pixels equal to 1 into clusters by flood fill. It keeps those
                /// whose pixel count lies strictly between MinClusterSize and MaxClusterSize, can
                /// drop elongated ones, and sorts the kept clusters largest first. For each, it
                /// appends a Peak with a bounding box and centre. Clusters and Peaks are added to,
                /// not reset, and it returns false if anything throws.
                /// </summary>
                public bool FindCluster(int MinClusterSize, int MaxClusterSize, int MaxClusters, bool RemoveOutliers)
                {
                    int column, raw, currentnode;
                    try
                    {
                        for (raw = 1; raw < Height - 1; raw++)
                        {
                            for (column = 1; column < Width - 1; column++)
                            {
                                // Seeds are taken only from interior pixels, but the flood fill
                                // below can grow into the border rows and columns.
                                if (OriginalImage[raw][column] == 1)
                                {
                                    // Visited pixels are set to -1, so they no longer equal 1.
                                    // This is what stops a pixel from being added twice or
                                    // starting a second cluster.
                                    OriginalImage[raw][column] = -1;
                                    ClusterClass cluster = new ClusterClass();
                                    cluster.Root = new RectangularCoordinates(column, raw, 0);
                                    cluster.Children.Add(new RectangularCoordinates(column, raw, 0));
                                    currentnode = 0;
                                    bool found = false;

                                    // Children serves as a growing queue, with currentnode as the
                                    // read position. The fill ends when every discovered pixel has
                                    // had its 3x3 neighbourhood examined.
                                    while (!found)
                                    {
                                        // The row range is clamped to 0 to Height-1, and the
                                        // column range in the next loop to 0 to Width-1. Pixels at
                                        // the image edge therefore check only the neighbours that
                                        // exist.
                                        for (int row = (int)(cluster.Children[currentnode].Y - 1) >= 0 ? (int)(cluster.Children[currentnode].Y - 1) : 0; !(row > ((int)(cluster.Children[currentnode].Y + 1) < Height ? (int)(cluster.Children[currentnode].Y + 1) : Height - 1)); row++)
                                        {
                                            for (int col = (int)(cluster.Children[currentnode].X - 1) >= 0 ? (int)(cluster.Children[currentnode].X - 1) : 0; !(col > ((int)(cluster.Children[currentnode].X + 1) < Width ? (int)(cluster.Children[currentnode].X + 1) : Width - 1)); col++)
                                            {
                                                if (OriginalImage[row][col] == 1)
                                                {
                                                    OriginalImage[row][col] = -1;
                                                    cluster.Children.Add(new RectangularCoordinates(col, row, 0));
                                                }
                                            }
                                        }
                                        currentnode++;

                                        if (currentnode > cluster.Children.Count() - 1)
                                            found = true;
                                    }

                                    // Both bounds are exclusive. With MinClusterSize 3 and
                                    // MaxClusterSize 10, clusters of 4 to 9 pixels are kept.
                                    if (cluster.Children.Count() > MinClusterSize && cluster.Children.Count() < MaxClusterSize)
                                        Clusters.Add(cluster);
                                }
                            }
                        }

                        if (RemoveOutliers)
                        {
                            List<ClusterClass> excludeclusters = new List<ClusterClass>();
                            foreach (ClusterClass Cluster in Clusters)
                            {
                                // These extents are max minus min, without the +1 used for the
                                // bounding box below. A cluster spanning columns 10 to 14 gives hw
                                // = 4.
                                double hw = (int)Cluster.Children.Max(ch => ch.X) - (int)Cluster.Children.Min(ch => ch.X);
                                double hh = (int)Cluster.Children.Max(ch => ch.Y) - (int)Cluster.Children.Min(ch => ch.Y);
                                // Clusters whose longer extent is more than 1.25 times the shorter
                                // are removed; hw 4 and hh 3 give 1.33. If exactly one extent is 0
                                // the ratio is infinity and the cluster is removed. If both are 0
                                // the ratio is NaN, fails the test, and the cluster is kept.
                                if (Math.Max(hw, hh) / Math.Min(hw, hh) > 1.25)
                                    excludeclusters.Add(Cluster);
                            }

                            // Except removes by reference and also collapses duplicates. Each
                            // cluster object here is distinct, so only the excluded ones
                            // disappear.
                            Clusters = Clusters.Except(excludeclusters).ToList();
                        }

                        // Largest clusters come first, so Peaks is filled in the same descending
                        // size order.
                        Clusters = Clusters.OrderByDescending(c => c.Children.Count()).ToList();

                        foreach (ClusterClass chosencluster in Clusters)
                        {
                            ImagePixel peak = new ImagePixel();
                            // The width and height are max minus min plus one, so the rectangle
                            // covers every pixel of the cluster, including the last row and column.
                            peak.StarArea = new Rectangle((int)chosencluster.Children.Min(ch => ch.X),
                                (int)chosencluster.Children.Min(ch => ch.Y),
                                (int)chosencluster.Children.Max(ch => ch.X) - (int)chosencluster.Children.Min(ch => ch.X) + 1,
                                (int)chosencluster.Children.Max(ch => ch.Y) - (int)chosencluster.Children.Min(ch => ch.Y) + 1);
                            // The centre is the middle of the box. Columns 10 to 14 give X = 10 +
                            // 4/2 = 12, and an even width such as 10 to 13 gives 11.5.
                            peak.X = peak.StarArea.X + (peak.StarArea.Width - 1) / 2d;
                            peak.Y = peak.StarArea.Y + (peak.StarArea.Height - 1) / 2d;
                            Peaks.Add(peak);
                        }

                        return true;

                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }
                #endregion Public Functions                

                #region PrivateFunctions

                /// <summary>
                /// Applies the same intensity-squared weighted centroid as ComputeCentroid, but
                /// only inside Peak.StarArea. It does not subtract the background or restore the
                /// image, so it works on whatever OriginalImage holds when called. The box must lie
                /// within the image for ReadPixel to succeed.
                /// </summary>
                private RectangularCoordinates computecentroid(ImagePixel Peak)
                {
                    RectangularCoordinates centroid = new RectangularCoordinates();
                    double XsumFull = 0, YSumFull = 0, XSum = 0, YSum = 0, YWeightedSum = 0, PixelSum, PixelCutOff;

                    PixelCutOff = 0;

                    for (int x = Peak.StarArea.X; x < Peak.StarArea.X + Peak.StarArea.Width; x++)
                    {
                        for (int y = Peak.StarArea.Y; y < Peak.StarArea.Y + Peak.StarArea.Height; y++)
                        {
                            PixelSum = ReadPixel(x, y) - PixelCutOff * 0.5 < 0 ? 0 : ReadPixel(x, y) - PixelCutOff * 0.5;
                            XSum += Math.Pow(PixelSum, 2) * Convert.ToDouble(x);
                            YSum += Math.Pow(PixelSum, 2);
                        }
                        XsumFull += XSum;
                        XSum = 0;
                    }


                    for (int y = Peak.StarArea.Y; y < Peak.StarArea.Y + Peak.StarArea.Height; y++)
                    {
                        for (int x = Peak.StarArea.X; x < Peak.StarArea.X + Peak.StarArea.Width; x++)
                        {
                            PixelSum = ReadPixel(x, y) - PixelCutOff * 0.5 < 0 ? 0 : ReadPixel(x, y) - PixelCutOff * 0.5;
                            YSumFull += Math.Pow(PixelSum, 2) * Convert.ToDouble(y);
                        }
                        YWeightedSum += YSumFull;
                        YSumFull = 0;
                    }
                    centroid.X = XsumFull / YSum;
                    centroid.Y = YWeightedSum / YSum;

                    return centroid;
                }
                /// <summary>
                /// Returns the Euclidean distance between the X,Y positions of two pixels.
                /// </summary>
                private double distance(ImagePixel P1,
                        ImagePixel P2)
                {
                    return Math.Sqrt((P1.X - P2.X) * (P1.X - P2.X) + (P1.Y - P2.Y) * (P1.Y - P2.Y));
                }
                /// <summary>
                /// Partial derivative with respect to the amplitude of a 1-D Gaussian of the form
                /// amplitude * exp(-(X-X0)^2 / (2 Sigma^2)), which is the exponential alone. At X =
                /// X0 it is 1.
                /// </summary>
                private double dFdA(double A,
                    double Sigma,
                    double X0,
                    double X)
                {
                    return Math.Exp(-1.0 * ((X - X0) * (X - X0)) / (2.0 * Sigma * Sigma));
                }
                /// <summary>
                /// The same amplitude derivative for a separable 2-D Gaussian with separate widths
                /// on each axis. It is the product of the two 1-D exponentials written as one
                /// exponent.
                /// </summary>
                private double dFdA3D(double SigmaX,
                    double SigmaY,
                    double X0,
                    double Y0,
                    double X,
                    double Y)
                {
                    return Math.Exp(-1.0 * ((X - X0) * (X - X0) / (2.0 * SigmaX * SigmaX) + (Y - Y0) * (Y - Y0) / (2.0 * SigmaY * SigmaY)));
                }
                /// <summary>
                /// Derivative of the 1-D Gaussian with respect to its centre. It is positive when X
                /// lies right of X0 and zero at X = X0.
                /// </summary>
                private double dFdX0(double A,
                    double Sigma,
                    double X0,
                    double X)
                {
                    return A * (X - X0) / (Sigma * Sigma) * Math.Exp(-1.0 * ((X - X0) * (X - X0)) / (2.0 * Sigma * Sigma));
                }
                /// <summary>
                /// Derivative of the 2-D Gaussian with respect to its X centre. The Y exponential
                /// only scales the 1-D result.
                /// </summary>
                private double dFdX03D(double A,
                    double SigmaX,
                    double SigmaY,
                    double X0,
                    double Y0,
                    double X,
                    double Y)
                {
                    return A * (X - X0) / (SigmaX * SigmaX) * Math.Exp(-1.0 * ((X - X0) * (X - X0) / (2.0 * SigmaX * SigmaX))) * Math.Exp(-1.0 * ((Y - Y0) * (Y - Y0) / (2.0 * SigmaY * SigmaY)));
                }
                /// <summary>
                /// The Y-centre counterpart of dFdX03D, with the roles of the X and Y terms
                /// swapped.
                /// </summary>
                private double dFdY03D(double A,
                    double SigmaX,
                    double SigmaY,
                    double X0,
                    double Y0,
                    double X,
                    double Y)
                {
                    return A * (Y - Y0) / (SigmaY * SigmaY) * Math.Exp(-1.0 * ((X - X0) * (X - X0) / (2.0 * SigmaX * SigmaX))) * Math.Exp(-1.0 * ((Y - Y0) * (Y - Y0) / (2.0 * SigmaY * SigmaY)));
                }
                /// <summary>
                /// Derivative of the 1-D Gaussian with respect to its width, proportional to
                /// (X-X0)^2 / Sigma^3. It is zero at the centre and positive elsewhere.
                /// </summary>
                private double dFdSigma(double A,
                    double Sigma,
                    double X0,
                    double X)
                {
                    return A * (X - X0) * (X - X0) / (Sigma * Sigma * Sigma) * Math.Exp(-1.0 * ((X - X0) * (X - X0)) / (2.0 * Sigma * Sigma));
                }
                /// <summary>
                /// Width derivative along X for the 2-D Gaussian, scaled by the Y exponential.
                /// </summary>
                private double dFdSigmaX3D(double A,
                    double SigmaX,
                    double SigmaY,
                    double X0,
                    double Y0,
                    double X,
                    double Y)
                {
                    return A * (X - X0) * (X - X0) / (SigmaX * SigmaX * SigmaX) * Math.Exp(-1.0 * ((X - X0) * (X - X0) / (2.0 * SigmaX * SigmaX))) * Math.Exp(-1.0 * ((Y - Y0) * (Y - Y0) / (2.0 * SigmaY * SigmaY)));
                }
                /// <summary>
                /// Width derivative along Y for the 2-D Gaussian, scaled by the X exponential.
                /// </summary>
                private double dFdSigmaY3D(double A,
                    double SigmaX,
                    double SigmaY,
                    double X0,
                    double Y0,
                    double X,
                    double Y)
                {
                    return A * (Y - Y0) * (Y - Y0) / (SigmaY * SigmaY * SigmaY) * Math.Exp(-1.0 * ((X - X0) * (X - X0) / (2.0 * SigmaX * SigmaX))) * Math.Exp(-1.0 * ((Y - Y0) * (Y - Y0) / (2.0 * SigmaY * SigmaY)));
                }


                /// <summary>
                /// Arithmetic mean of the array. An empty array gives 0/0, which is NaN.
                /// </summary>
                private double mean(double[] Values)
                {
                    double mean = 0;
                    for (int idx = 0; idx < Values.Length; idx++)
                        mean += Values[idx];

                    return mean / Values.Length;
                }
                /// <summary>
                /// Sample standard deviation of the y fields from StartIndex to the end of the
                /// list, computed in two passes: first the mean, then the squared deviations. With
                /// a single element the divisor is 0 and the result is NaN.
                /// </summary>
                private double computestandarddev(List<FWHM_Intermediate> FWHMI,
                    int StartIndex)
                {
                    double accum = 0, accum1 = 0, mean = 0;
                    for (int i = StartIndex; i < FWHMI.Count; i++)
                    {
                        mean += FWHMI[i].y;
                        accum1++;
                    }
                    mean /= accum1;
                    accum1 = 0;
                    for (int i = StartIndex; i < FWHMI.Count; i++)
                    {
                        accum += (FWHMI[i].y - mean) * (FWHMI[i].y - mean);
                        accum1++;
                    }

                    return Math.Sqrt(accum / (accum1 - 1));
                }
                /// <summary>
                /// The same two-pass sample deviation as the overload above, for HFD_Intermediate
                /// entries.
                /// </summary>
                private double computestandarddev(List<HFD_Intermediate> FWHMI,
                    int StartIndex)
                {
                    double accum = 0, accum1 = 0, mean = 0;
                    for (int i = StartIndex; i < FWHMI.Count; i++)
                    {
                        mean += FWHMI[i].y;
                        accum1++;
                    }
                    mean /= accum1;
                    accum1 = 0;
                    for (int i = StartIndex; i < FWHMI.Count; i++)
                    {
                        accum += (FWHMI[i].y - mean) * (FWHMI[i].y - mean);
                        accum1++;
                    }

                    return Math.Sqrt(accum / (accum1 - 1));
                }

                #endregion Private Functions

                #region Subclasses                

                /// <summary>
                ///  Class Key-Value to store Image header information
                /// </summary>
                public struct HeaderData
                {
                    public string Key;
                    public string Value;
                }
                /// <summary>
                /// Pairs an index with a hash code. Inside ImageHandler, the name HashIndex
                /// resolves to this struct rather than the one declared at PlateSolve level.
                /// </summary>
                private struct HashIndex
                {
                    public int Index;
                    public int Hashcode;
                }
                public enum FitAxisEnum
                {
                    X,
                    Y
                }

                /// <summary>
                /// Holds a detected star and the measurements attached to it. FindCluster fills
                /// StarArea and sets X and Y to the centre of that box.
                /// </summary>
                public class ImagePixel
                {
                    public double DistanceFromOrigin;
                    public double Flux;
                    public double FWHM;
                    public double FWHMX;
                    public double FWHMY;
                    public double HFD;
                    public double KernelCount;
                    public double KernelMean;
                    /// <summary>
                    /// Initialised at construction, so a new ImagePixel always has a PSF object to
                    /// write into.
                    /// </summary>
                    public PSFClass PSF = new PSFClass();
                    /// <summary>
                    /// Inclusive bounding box of the star's pixels in image coordinates, with Width
                    /// = max - min + 1. computecentroid iterates exactly over this box.
                    /// </summary>
                    public Rectangle StarArea;
                    public double Value;
                    public double X;
                    public double Y;

                    public class PSFClass
                    {
                        public double A;
                        public double SigmaX;
                        public double SigmaY;
                        public double X0;
                        public double Y0;
                        public double B;
                    }
                }

                /// <summary>
                /// An immutable rectangle given by start and end coordinates, fixed once the
                /// constructor has run.
                /// </summary>
                private class BusyAreaClass
                {
                    public readonly int EndX;
                    public readonly int EndY;
                    public readonly int StartX;
                    public readonly int StartY;

                    public BusyAreaClass(int SX,
                        int SY,
                        int EX,
                        int EY)
                    {
                        StartX = SX;
                        StartY = SY;
                        EndX = EX;
                        EndY = EY;
                    }
                }

                /// <summary>
                /// One entry per sample; computestandarddev reads only its y field.
                /// </summary>
                private class FWHM_Intermediate
                {
                    public double deltaStdDev;
                    public double FWHM;
                    public double StdDev;
                    public double y;
                }
                private class HFD_Intermediate
                {
                    public double deltaStdDev;
                    public double HFD;
                    public double StdDev;
                    public double y;
                }
                private class HFDPixels
                {
                    public double Distance;
                    public double Value;
                }

                /// <summary>
                /// One bin of the profile from ComputeStarProfile. It holds a shifted signed radius
                /// and the summed pixel value.
                /// </summary>
                public class StarProfile
                {
                    /// <summary>
                    /// After the shift in ComputeStarProfile this is never negative. The original
                    /// centre bin lands at the magnitude of the smallest signed radius.
                    /// </summary>
                    public int Radius;
                    public double Value;
                }

                /// <summary>
                /// A connected group of pixels found by FindCluster.
                /// </summary>
                public class ClusterClass
                {
                    /// <summary>
                    /// Pixels in discovery order. The first entry is always the seed pixel, which
                    /// is also stored in Root.
                    /// </summary>
                    public List<RectangularCoordinates> Children = new List<RectangularCoordinates>();
                    public RectangularCoordinates Root;
                }

                /// <summary>
                /// Pairs a list of header key/value entries with a bitmap image.
                /// </summary>
                public class Aladin
                {
                    public List<HeaderData> ImageHeader;
                    public Bitmap SurveyImage;
                }

                #endregion Subclasses
            }

            /// <summary>
            /// Holds a candidate position in decimal and sexagesimal form, the sky and pixel
            /// positions of four stars, and a neighbour count.
            /// </summary>
            private class BlindSolveMatch
            {
                public float DEC;
                public DeclinationDDMMSS DECDDMMSS;
                public DeclinationDDMMSS DECStar1;
                public DeclinationDDMMSS DECStar2;
                public DeclinationDDMMSS DECStar3;
                public DeclinationDDMMSS DECStar4;
                public int Neighbours;
                public float RA;
                public RightAscensionHHMMSS RAHHMMSS;
                public RightAscensionHHMMSS RAStar1;
                public RightAscensionHHMMSS RAStar2;
                public RightAscensionHHMMSS RAStar3;
                public RightAscensionHHMMSS RAStar4;
                public float XStar1;
                public float XStar2;
                public float XStar3;
                public float XStar4;
                public float YStar1;
                public float YStar2;
                public float YStar3;
                public float YStar4;
            }
            /// <summary>
            ///     Class to store results after platesolving
            /// </summary>
            public class AstrometricResults
            {
                /// <summary>
                ///     Coordinates in the center of the plate/field of view
                /// </summary>
                public PolarCoordinates PlateCenter;

                /// <summary>
                ///     Rotation angle of the x axis of the image in respect to the North pole
                ///     with respect to the East.
                /// </summary>
                public double RotationAngle;

                /// <summary>
                ///     Distance in pixels to the plate center.
                /// </summary>
                public double PixelDistanceFromPlateCenter;

                /// <summary>
                ///     Angular distance to the plate center.
                /// </summary>
                public double AngularDistanceFromPlateCenter;

                /// <summary>
                ///     Reference pixel.
                /// </summary>
                public RectangularCoordinates ReferencePixel;

                /// <summary>
                ///     Polar coordinates of the reference pixel.
                /// </summary>
                public PolarCoordinates ReferencePixelPolarCoordinates;

                /// <summary>
                ///     The RMS of the astrometric solution.
                /// </summary>
                public double RMS;

                /// <summary>
                ///     Image resoulution in arcsecs/pixel.
                /// </summary>
                public double Resolution;

                /// <summary>
                ///     Indicate that the field has been successfully solved.
                /// </summary>
                public bool Solved;

                /// <summary>
                ///     Elapsed time while platesolving.
                /// </summary>
                public double Elapsed;

                public double C11;
                public double C12;
                public double C21;
                public double C22;

                public double CDELT1;
                public double CDELT2;

                /// <summary>
                /// Width and height of the field of view.
                /// </summary>
                public double FOVWidth;
                public double FOVHeight;

                /// <summary>
                /// Sky coordinates of the four corners of the image.
                /// </summary>
                public PolarCoordinates TopLeft;
                public PolarCoordinates TopRight;
                public PolarCoordinates BottomLeft;
                public PolarCoordinates BottomRight;

                /// <summary>
                /// Sexagesimal forms of the plate centre and the four corner positions, stored as
                /// separate RA and DEC values.
                /// </summary>
                public struct NotDecimalCoordinatesStruct
                {
                    public RightAscensionHHMMSS PlateCenterRA;
                    public RightAscensionHHMMSS TopLeftRA;
                    public RightAscensionHHMMSS TopRightRA;
                    public RightAscensionHHMMSS BottomLeftRA;
                    public RightAscensionHHMMSS BottomRightRA;
                    public DeclinationDDMMSS PlateCenterDEC;
                    public DeclinationDDMMSS TopLeftDEC;
                    public DeclinationDDMMSS TopRightDEC;
                    public DeclinationDDMMSS BottomLeftDEC;
                    public DeclinationDDMMSS BottomRightDEC;
                }

                public NotDecimalCoordinatesStruct NotDecimalCoordinates;

                public Vector<double> Sx;
                public Vector<double> Sy;
                public WCS W;

                /// <summary>
                /// A new result starts out unsolved.
                /// </summary>
                public AstrometricResults()
                {
                    Solved = false;
                }
            }
            /// <summary>
            /// Bundles the input for one solve: the file, its size, its ImageHandler, the
            /// astrometry hints and the solved flag.
            /// </summary>
            public class PlateSolveGeneralData
            {
                /// <summary>
                /// Created with the object, so Astrometry is never null on a new instance.
                /// </summary>
                public PlateSolveAstrometryData Astrometry = new PlateSolveAstrometryData();
                public string Filename;
                public double Height;
                public ImageHandler ImageHandler;
                public bool Solved;
                public double Width;
            }
            /// <summary>
            /// Starting hints for a solve: initial RA and DEC, search radius, resolution, binning
            /// and observation date.
            /// </summary>
            public class PlateSolveAstrometryData
            {
                public double Binning;
                public string DateObs;
                public double InitDEC;
                public double InitRA;
                public double Resolution;
                public double SearchRadius;
            }
            /// <summary>
            /// A catalogue entry with its sky position and magnitude, plus transformed and
            /// pixel-space versions of its position.
            /// </summary>
            public class CatalogueStar
            {
                public string ID;
                public double Magnitude;
                public double RA;
                public double RATransformed;
                public double DEC;
                public double DECTransformed;
                public double Xwcs;
                public double Ywcs;
                public double XwcsTransformed;
                public double YwcsTransformed;
            }
            /// <summary>
            /// A match candidate with a reference point, rotation angle, number of matched stars
            /// and a weight.
            /// </summary>
            public class Match
            {
                public float RAref;
                public float RotAngle;
                public int StarMatched;
                public float Weight;
                public float Xref;
                public float Yref;
            }

            /// <summary>
            /// A triangle-based match that links image and catalogue triangles and reference stars,
            /// with the rotation, resolution and RMS it implies.
            /// </summary>
            public class MatchT
            {
                public int CatalogTriangleID;
                public int CatalogueRefStarID;
                public double DECref;
                public int ImageRefStarID;
                public int ImageTriangleID;
                public double PerimeterRatio;
                public double RAref;
                public double Resolution;
                public double RMS;
                public double RotAngle;
                public int StarMatched;
                public int Weight;
                public double Xref;
                public double Yref;
            }
            /// <summary>
            /// Three star IDs with the triangle's three angles and its perimeter.
            /// </summary>
            public class Triangle
            {
                public float Angle1;
                public float Angle2;
                public float Angle3;
                public int ID1;
                public int ID2;
                public int ID3;
                public float Perimeter;
            }
            public class Quad
            {
                /// <summary>
                /// Declination as reference point for the quad
                /// </summary>
                public float DECRef;
                /// <summary>
                /// ID of the first star of a quad
                /// </summary>
                public int ID1;
                /// <summary>
                /// ID of the second star of a quad
                /// </summary>
                public int ID2;
                /// <summary>
                /// ID of the third star of a quad
                /// </summary>
                public int ID3;
                /// <summary>
                /// ID of the fourth star of a quad
                /// </summary>
                public int ID4;
                /// <summary>
                /// Six numeric metrics describing the shape of the quad.
                /// </summary>
                public float Metric0;
                public float Metric1;
                public float Metric2;
                public float Metric3;
                public float Metric4;
                public float Metric5;
                /// <summary>
                /// Right Ascension as reference point for the quad
                /// </summary>
                public float RARef;
            }

            /// <summary>
            /// A single star ID paired with the angle at that vertex.
            /// </summary>
            private class TriangleVertice
            {
                public float Angle;
                public int ID;
            }

            /// <summary>
            /// Partition is fixed at construction, while Size can change afterwards.
            /// </summary>
            private class Partitions
            {
                public readonly float Partition;
                public int Size;

                public Partitions(float P,
                    int S)
                {
                    Partition = P;
                    Size = S;
                }
            }

            /// <summary>
            /// Describes a sky area by its declination and right-ascension range, with an ID, a
            /// code and a tile count.
            /// </summary>
            public struct ASTAPAreasStruct
            {
                public int ID;
                public string Code;
                public double DECFrom;
                public double DECTo;
                public double RAFrom;
                public double RATo;
                public int Tiles;
            }

            /// <summary>
            /// PlateSolve-level index/hash pair. Code inside ImageHandler sees its own nested
            /// HashIndex under this name instead.
            /// </summary>
            private struct HashIndex
            {
                public int Index;
                public int Hashcode;
            }

            /// <summary>
            /// Message priorities with underlying values in declaration order: CRITICAL is 0, INFO
            /// 1, High 2 and Debug 3.
            /// </summary>
            public enum MessagePriorities
            {
                CRITICAL,
                INFO,
                High,
                Debug
            }

            /// <summary>
            /// A message with its text, an update flag, the solve step it belongs to and its
            /// priority.
            /// </summary>
            public struct MessageStruct
            {
                public string Message;
                public bool UpdateType;
                public int SolveStep;
                public MessagePriorities Priority;
            }
        }
    }
}
