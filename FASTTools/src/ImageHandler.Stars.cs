using FreeImageAPI;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

using static FASTTools.Tools.AutoGuiding;


namespace FASTTools
{

    public partial class Tools
    {
        public partial class PlateSolve
        {
            /// <summary>
            /// Handles contents of the most recent image captured by the camera and  performs several operations on it.
            /// </summary>
            public partial class ImageHandler
            {
                //--------------------------------------------------------------
                /// <summary>
                /// Performs Non Linear Regression in Three Dimensions over the ImagePixel parameter.
                /// </summary>
                /// <param name="Peak"> An image pixel, containing the center of a star to be fitted </param>
                public void NonLinearRegression3D(ImagePixel Peak)
                {
                    #region PSF Fitting Working routine

                    // Horizontal cut through the peak row, used only to seed SigmaX. The area is
                    // assumed to lie inside the image.
                    double[] XValues = new double[Peak.StarArea.Width];
                    for (int xc = Peak.StarArea.X; xc < Peak.StarArea.X + Peak.StarArea.Width; xc++)
                        XValues[xc - Peak.StarArea.X] = ReadPixel(xc, (int)Peak.Y);

                    double SigmaX = ComputeSigma2D(XValues, 1);
                    /*
                     * PSF FIT Routine
                     */
                    double[] YValues = new double[Peak.StarArea.Height];
                    for (int yc = Peak.StarArea.Y; yc < Peak.StarArea.Y + Peak.StarArea.Height; yc++)
                        YValues[yc - Peak.StarArea.Y] = ReadPixel((int)Peak.X, yc);
                    double SigmaY = ComputeSigma2D(YValues, 1);
                    // Compute the maximum and the mean over the star area as initial PSF estimates
                    double Max = -999;
                    double Sigma = 0, Mean = 0;
                    for (int xc = Peak.StarArea.X; xc < Peak.StarArea.X + Peak.StarArea.Width; xc++)
                    {
                        for (int yc = Peak.StarArea.Y; yc < Peak.StarArea.Y + Peak.StarArea.Height; yc++)
                        {
                            double PixelValue = ReadPixel(xc, yc);
                            if (PixelValue > Max)
                                Max = PixelValue;
                            Mean += PixelValue;
                            Sigma++;
                        }
                    }
                    Mean /= Sigma;

                    double[] Residuals = new double[YValues.Length * XValues.Length];
                    double[] indexX = new double[XValues.Length];
                    double[] indexY = new double[YValues.Length];
                    double TotalResidual = 0;
                    for (int i = 0; i < indexX.Length; i++)
                        indexX[i] = (double)i / (double)(indexX.Length - 1);
                    for (int i = 0; i < indexY.Length; i++)
                        indexY[i] = (double)i / (double)(indexY.Length - 1);

                    Matrix<double> J = new DenseMatrix(YValues.Length * XValues.Length, 6);
                    Vector<double> Jf = new DenseVector(6);
                    Vector<double> P = new DenseVector(6);
                    Vector<double> Delta = new DenseVector(indexY.Length);
                    P[0] = Max;
                    // The sigma estimate is in pixels and is divided by (n-1) to match the 0..1
                    // coordinate scale used by the model.
                    P[1] = SigmaX/(indexX.Length - 1);
                    P[2] = SigmaY/(indexY.Length -1);
                    // Peak.X/Y are doubles here, so the centre becomes a fraction of the span. For
                    // example, X=105, StarArea.X=100, width 21 gives 5/20 = 0.25.
                    P[3] = (Peak.X- Peak.StarArea.X) / (indexX.Length - 1);
                    P[4] = (Peak.Y - Peak.StarArea.Y) / (indexY.Length - 1);
                    P[5] = Mean;
                    double PreviousResidual = 0;
                    int Iterations = 0;
                    // Gauss-Newton fit of A·exp(-dx²/2σx²)·exp(-dy²/2σy²)+B on coordinates scaled
                    // to 0..1 across the star area. It stops at 1000 iterations, when the squared
                    // residual changes by less than 0.1%, or when any parameter turns NaN.
                    for (Iterations = 0; Iterations < 1000; Iterations++)
                    {
                        TotalResidual = 0;
                        int c = 0;
                        for (int i = 0; i < indexX.Length; i++)
                        {
                            for (int j = 0; j < indexY.Length; j++)
                            {
                                // Residual ordering is x-outer, y-inner, and must match the
                                // Jacobian row order built below. Otherwise rows and residuals
                                // pair up wrongly.
                                Residuals[c] = (ReadPixel(Peak.StarArea.X + i, Peak.StarArea.Y + j) - ComputeGaussian3D(P[0], P[1], P[2], P[3], P[4], indexX[i], indexY[j], P[5]));
                                TotalResidual += Residuals[c] * Residuals[c];
                                c++;
                            }
                        }
                        
                        // On the first pass PreviousResidual is 0, so the ratio is 1 and the loop
                        // always runs at least one update. A TotalResidual of exactly 0 gives 0/0
                        // = NaN here, the comparison is false, and the loop goes on.
                        if (Math.Abs(PreviousResidual - TotalResidual) / TotalResidual < 0.001)
                            break;
                        PreviousResidual = TotalResidual;
                        Vector<double> RR = new DenseVector(Residuals);
                        c = 0;
                        for (int i = 0; i < indexX.Length; i++)
                        {
                            for (int j = 0; j < indexY.Length; j++)
                            {
                                Vector<double> JRow = new DenseVector(6);
                                JRow[0] = dFdA3D(P[1], P[2], P[3], P[4], indexX[i], indexY[j]);
                                // Derivatives under 1e-8 are forced to zero so tiny noise terms do
                                // not enter JᵀJ.
                                JRow[0] = Math.Abs(JRow[0]) < 0.00000001 ? 0 : JRow[0];
                                JRow[1] = dFdSigmaX3D(P[0], P[1], P[2], P[3], P[4], indexX[i], indexY[j]);
                                JRow[1] = Math.Abs(JRow[1]) < 0.00000001 ? 0 : JRow[1];
                                JRow[2] = dFdSigmaY3D(P[0], P[1], P[2],P[3], P[4], indexX[i], indexY[j]);
                                JRow[2] = Math.Abs(JRow[2]) < 0.00000001 ? 0 : JRow[2];
                                JRow[3] = dFdX03D(P[0], P[1], P[2], P[3], P[4], indexX[i], indexY[j]);
                                JRow[3] = Math.Abs(JRow[3]) < 0.00000001 ? 0 : JRow[3];
                                JRow[4] = dFdY03D(P[0], P[1], P[2], P[3], P[4], indexX[i], indexY[j]);
                                JRow[4] = Math.Abs(JRow[4]) < 0.00000001 ? 0 : JRow[4];
                                // The background term B enters linearly, so its partial derivative
                                // is always 1.
                                JRow[5] = 1;
                                J.SetRow(c, JRow);
                                c++;
                            }
                        }
                        Matrix<double> Jt = J.Transpose();
                        Matrix<double> JJ = Jt.Multiply(J);
                        Jf = Jt.Multiply(RR);
                        // Solves the normal equations (JᵀJ)Δ = Jᵀr. A singular JᵀJ, for instance
                        // from a flat star area, can give NaN or infinite steps, which the NaN
                        // check below catches.
                        Delta = JJ.Solve(Jf);
                        // Only 10% of each Gauss-Newton step is applied, which damps oscillation
                        // at the cost of more iterations.
                        P[0] = P[0] + 0.1 * Delta[0];
                        // Amplitude is capped at 1 because pixel values are normalised to 0..1.
                        // The other parameters are not clamped.
                        P[0] = (P[0] > 1) ? 1 : P[0];
                        P[1] = P[1] + 0.1 * Delta[1];
                        P[2] = P[2] + 0.1 * Delta[2];
                        P[3] = P[3] + 0.1 * Delta[3];
                        P[4] = P[4] + 0.1 * Delta[4];
                        P[5] = P[5] + 0.1 * Delta[5];
                        if (double.IsNaN(P[0]) || double.IsNaN(P[1]) || double.IsNaN(P[2]) || double.IsNaN(P[3]) || double.IsNaN(P[4]) || double.IsNaN(P[5]))
                            break;
                    }

                    // Converts back to pixels. 2.355 ≈ 2√(2ln2) is the Gaussian FWHM/σ ratio, so
                    // σ=0.1 over 21 pixels gives 0.1·20·2.355 = 4.71 px.
                    Peak.FWHMX = P[1] * (indexX.Length - 1) * 2.355;
                    Peak.FWHMY = P[2] * (indexY.Length - 1) * 2.355;
                    Peak.FWHM = (Peak.FWHMX + Peak.FWHMY) / 2;
                    Peak.PSF.A = P[0];
                    Peak.PSF.SigmaX = P[1];
                    Peak.PSF.SigmaY = P[2];
                    Peak.PSF.X0 = P[3];
                    Peak.PSF.Y0 = P[4];

                    if (!(double.IsNaN(P[1]) || double.IsNaN(P[2])))
                    {
                        // The star area is recentred on the peak with a half-size of 8σ in pixels,
                        // using the wider axis. It is skipped if either sigma became NaN, which
                        // keeps the old area. The new rectangle is not clipped to the image.
                        double SigmaWindow = Math.Max(P[1] * (indexX.Length - 1), P[2] * (indexY.Length - 1));
                        SigmaWindow *= 8;
                        Peak.StarArea = new Rectangle((int)(Peak.X - SigmaWindow), (int)(Peak.Y - SigmaWindow), (int)(2 * SigmaWindow), (int)(2 * SigmaWindow));
                    }
                    #endregion
                }
                //----------------------------------------------------------
                /// <summary>
                /// Computes the value of sigma, given its mean, using the 2D Gaussian formulation devised for stars.
                /// </summary>
                /// <param name="Values"> A double Array containing the pixel values </param>
                /// <param name="Background"> Estimated background of new image </param>
                public double ComputeSigma2D(double[] Values, double Background)
                {
                    // Treats the profile as a probability density (values/sum) and returns
                    // sqrt(E[i²] - E[i]²) in index units. For values {0,1,0}: μ=1, μ2=1, σ=0.
                    // Background, Mean and Values2 play no part in the result.
                    double Sigma;
                    double Mean = 0;
                    double Mu = 0, Mu2 = 0;
                    double[] Values2 = new double[Values.Length];
                    double[] DensityFunc = new double[Values.Length];
                    double sum = 0;
                    Mean = mean(Values);
                    for (int i = 0; i < Values2.Length; i++)
                        Values2[i] = Values[i];

                    for (int i = 0; i < Values2.Length; i++)
                        sum += Values2[i];

                    for (int i = 0; i < Values2.Length; i++)
                        DensityFunc[i] = Values2[i] / sum;
                    for (int i = 0; i < Values2.Length; i++)
                    {
                        Mu += i * DensityFunc[i];
                        Mu2 += i * i * DensityFunc[i];
                    }
                    // Abs guards against small negative variance from rounding. A zero sum gives
                    // NaN throughout.
                    Sigma = Math.Abs(Mu * Mu - Mu2);
                    Sigma = Math.Sqrt(Sigma);

                    return Sigma;
                }
                //-------------------------------------------------------
                /// <summary>
                /// Computes the value of a Gaussian function taking as input the function parameters, for a given X.
                /// </summary>
                /// <param name="A">Function height</param>
                /// <param name="Sigma">Gaussian Deviation</param>
                /// <param name="X0">Gaussian Center</param>
                /// <param name="BackgroundEstimate">Estimated image background</param>
                /// <param name="X">Point in domain to evaluate the function</param>
                /// <returns>Gaussian evaluation using the given parameters</returns>
                public double ComputeGaussian2D(double A, double Sigma, double X0, double BackgroundEstimate, double X)
                {
                    double Result = A * Math.Exp(-1*((X - X0) * (X - X0)) / (2*Sigma*Sigma)) + BackgroundEstimate;
                    return Result;
                }
                public double ComputeGaussian3D(double A, double SigmaX,double SigmaY, double X0, double Y0, double X, double Y, double B)
                {
                    double Result = A * Math.Exp(-1*((X - X0) * (X - X0)) / (2 * SigmaX * SigmaX))
                                      * Math.Exp(-1 * ((Y - Y0) * (Y - Y0)) / (2 * SigmaY * SigmaY)) 
                        + B;
                    return Result;
                }
                //------------------------------------
                /// <summary>
                /// Computes the Half Flux Diameter of a list of image pixels contained in the ImageHandler object
                /// </summary>
                /// <param name="Restricted">Stars extracted to compute the HFD of the image</param>
                /// <param name="RecalculatedHalfStarArea"> Force the half star size to this size</param>

                public void HFD(bool Restricted, int RecalculatedHalfStarArea = -1, bool WeightedIntensities = false)
                {
                    var PeakCollection = new List<ImagePixel>();
                    if (Restricted == true)
                        PeakCollection = RestrictedPeaks;
                    else
                        PeakCollection = Peaks;

                    foreach (var Peak in PeakCollection)
                    {
                        var Elements = new List<HFDPixels>();
                        double Mean = 0;
                        double TotalSum = 0, CurrentSum = 0;
                        double Sigma = 0;
                        double NumPixels = 0;
                        int StarAreaX = Peak.StarArea.X;
                        int StarAreaY = Peak.StarArea.Y;
                        int StarAreaWidth = Peak.StarArea.Width;
                        int StarAreaHeight = Peak.StarArea.Height;
                        //Need to modify to the half star area
                        if (RecalculatedHalfStarArea != -1 && (((int)Peak.X - RecalculatedHalfStarArea) >= 0) && (((int)Peak.X + RecalculatedHalfStarArea) < this.OriginalImage[0].Length) &&
                            (((int)Peak.Y - RecalculatedHalfStarArea) >= 0) && (((int)Peak.Y + RecalculatedHalfStarArea) < this.OriginalImage.Length))
                        {
                            StarAreaX = (int)Peak.X - RecalculatedHalfStarArea;
                            StarAreaY = (int)Peak.Y - RecalculatedHalfStarArea;
                            StarAreaWidth = 2 * RecalculatedHalfStarArea;
                            StarAreaHeight = 2 * RecalculatedHalfStarArea;
                        }

                        // Only rows inside the star area are allocated. Other rows stay null and
                        // must not be read.
                        double[][] WeightedMatrix = new double[this.OriginalImage.Length][];
                        double MaxDistance = -999.99;
                        for (int i = StarAreaY; i < StarAreaY + StarAreaHeight; i++)
                        {
                            WeightedMatrix[i] = new double[this.OriginalImage[i].Length];
                            for (int j = StarAreaX; j < StarAreaX + StarAreaWidth; j++)
                            {
                                double Distance = Math.Sqrt((j - Peak.X) * (j - Peak.X) + (i - Peak.Y) * (i - Peak.Y));
                                WeightedMatrix[i][j] = Distance;
                                if (MaxDistance < Distance) MaxDistance = Distance;
                            }
                        }
                        for (int i = StarAreaY; i < StarAreaY + StarAreaHeight; i++)
                        {
                            for (int j = StarAreaX; j < StarAreaX + StarAreaWidth; j++)
                                WeightedMatrix[i][j] = WeightedIntensities ? (1 - (WeightedMatrix[i][j] / MaxDistance)) : 1;
                           
                        }
                        for (int i = StarAreaX; i < StarAreaX + StarAreaWidth; i++)
                        {
                            for (int j = StarAreaY; j < StarAreaY + StarAreaHeight; j++)
                            {
                                Mean += this.OriginalImage[j][i];
                                NumPixels++;
                            }
                        }
                        Mean /= NumPixels;

                        for (int i = StarAreaX; i < StarAreaX + StarAreaWidth; i++)
                        {
                            for (int j = StarAreaY; j < StarAreaY + StarAreaHeight; j++)
                                Sigma += ((this.OriginalImage[j][i] - Mean) * (this.OriginalImage[j][i] - Mean));
                        }
                        // Sample standard deviation, using n-1. A single-pixel area divides by
                        // zero.
                        Sigma = Math.Sqrt(Sigma / (NumPixels - 1));
                        for (int i = StarAreaX; i < StarAreaX + StarAreaWidth; i++)
                        {
                            for (int j = StarAreaY; j < StarAreaY + StarAreaHeight; j++)
                            {
                                // Pixels brighter than mean+1.5σ keep their full value. The rest
                                // are background-subtracted and floored at 0, so faint sky adds
                                // little to the flux.
                                double value = ((this.OriginalImage[j][i] > Mean + 1.5 * Sigma) ? this.OriginalImage[j][i] : ((this.OriginalImage[j][i] - Mean < 0) ? 0d : (this.OriginalImage[j][i] - Mean)));

                                TotalSum += WeightedMatrix[j][i] * value;
                                HFDPixels P = new HFDPixels();
                                P.Distance = Math.Sqrt((i - Peak.X) * (i - Peak.X) + (j - Peak.Y) * (j - Peak.Y));
                                P.Value = (WeightedMatrix[j][i] * value);
                                Elements.Add(P);
                            }
                        }
                        // Accumulating flux outward by distance, the HFD is twice the radius where
                        // half the total flux is reached. For example, a half-flux radius of 2.5
                        // px gives HFD 5.
                        Elements = Elements.OrderBy(px => px.Distance).ToList();
                        CurrentSum = 0;
                        // Stays NaN if no pixel reaches half the total, e.g. when the total is
                        // NaN.
                        Peak.HFD = double.NaN;
                        for (int i = 0; i < Elements.Count; i++)
                        {
                            CurrentSum += Elements[i].Value;

                            if (CurrentSum >= TotalSum / 2)
                            {
                                Peak.HFD = (Elements[i].Distance * 2);
                                // Flux is rescaled from the 0..1 normalised range to 16-bit
                                // counts.
                                Peak.Flux = CurrentSum * 65535;
                                break;
                            }
                        }

                    }
                }
                //---------------------------------------------
                public double MeanHFD(bool Restricted)
                {
                    var Values = new List<HFD_Intermediate>();
                    double Mean = 0;
                    double Sum = 0;
                    var PeakCollection = new List<ImagePixel>();
                    if (Restricted == true)
                        PeakCollection = RestrictedPeaks;
                    else
                        PeakCollection = Peaks;

                    foreach (var Peak in PeakCollection)
                    {
                        if (!double.IsNaN(Peak.HFD))
                        {
                            HFD_Intermediate H = new HFD_Intermediate();
                            H.HFD = Peak.HFD;
                            Mean += H.HFD;
                            Values.Add(H);
                            Sum++;
                        }
                    }
                    // Divides by zero when every HFD is NaN, and the mean becomes NaN.
                    Mean /= Sum;
                    foreach (var Value in Values)
                        Value.y = Math.Abs(Value.HFD - Mean);
                    // Sorted with the most deviant HFDs first, so outliers can be trimmed from the
                    // front.
                    Values = Values.OrderByDescending(h => h.y).ToList();
                    // The last element gets no StdDev, and the loop below also stops before it.
                    for (int i = 0; i < Values.Count - 1; i++)
                        Values[i].StdDev = computestandarddev(Values, i);
                    Sum = 0;
                    int Position = 0;
                    for (int i = 1; i < Values.Count - 1; i++)
                    {
                        // Relative drop in standard deviation as each outlier is removed. Three
                        // consecutive drops under 10% mark a stable set, and averaging starts from
                        // the first of those three. If that never happens, Position stays 0 and
                        // all values are used.
                        Values[i].deltaStdDev = (Values[i - 1].StdDev - Values[i].StdDev) / Values[i - 1].StdDev;
                        if (Values[i].deltaStdDev < 0.1) //Change in Variance slope is < than 10%, check if this is durable
                            Sum++;
                        else Sum = 0;
                        if (Sum == 1) Position = i;
                        if (Sum == 3)
                        {
                            //We have a minimum change for three consecutive samples. Start counting after lower HFD value.
                            break;
                        }
                    }
                    Sum = 0;
                    Mean = 0;
                    for (int i = Position; i < Values.Count; i++)
                    {
                        Sum++;
                        Mean += Values[i].HFD;
                    }
                    return Mean / Sum;
                }
                //-------------------------------------------------
                /// <summary>
                /// Restrics the number of starts contained in the Image Pixel collection to match the parameters
                /// provided by the user
                /// </summary>
                /// <param name="Max">Maximum number of stars to retrieve from the collection of Image Pixels</param>
                /// <param name="Area"> Area containing the stars that will be retrieved from the list of Image Pixels</param>

                public void RestrictPeaks(int Max, Rectangle Area)
                {
                    // Sorted by flux before filtering, so Take(Max) keeps the brightest stars
                    // inside the area. The bounds are strict, so stars exactly on the border are
                    // excluded.
                    RestrictedPeaks = Peaks.OrderByDescending(p => p.Flux).ToList();

                    RestrictedPeaks = RestrictedPeaks.Where(p => p.X > (Area.X) && p.X < (Area.X + Area.Width) &&
                    p.Y > (Area.Y) && p.Y < (Area.Y + Area.Height)).Take(Max).ToList();
                }
                //-------------------------------------------
                /// <summary> 
                /// Removes the image pixels in the input collection that are located within a range distance from the parameters
                /// provided. Ands performs this operation without touching the differences between the original collection and the trimmed
                /// version.
                /// </summary>
                /// <param name="Restricted">Use the restricted or the total Image Pixels extracted from an image </param>
                /// <param name="MaxDistance">Maximum distance that any image pixel can have from another.</param>
                public void ClearVeryNearPeaks(bool Restricted, double MaxDistance)
                {
                    List<ImagePixel> Collection = Restricted ? RestrictedPeaks : Peaks;
                    List<ImagePixel> ToRemove = new List<ImagePixel>();
                    // For each close pair the later element is removed and the earlier one kept,
                    // so the list order decides which survives. A chain of near stars can remove a
                    // middle star even if the ends are far apart.
                    for (int i = 0; i < Collection.Count; i++)
                    {
                        for (int j = i + 1; j < Collection.Count; j++)
                            if (distance(Collection[i], Collection[j]) < MaxDistance)
                                ToRemove.Add(Collection[j]);
                    }
                    ToRemove = ToRemove.Distinct().ToList();
                    // Except also drops duplicates within Collection and yields a new list. The
                    // original list object is not modified, only the field reference is replaced.
                    Collection = Collection.Except(ToRemove).ToList();
                    if (Restricted)
                        RestrictedPeaks = Collection;
                    else
                        Peaks = Collection;
                }
                /// <summary>
                /// Computes the Maximum distance between stars, should all the distances between all stars are 
                /// less than the largest star area.
                /// </summary>
                /// <param name="Restricted">Use only the first 25 brightest stars in the image</param>
                /// <returns>Largest distance found between stars in the image.</returns>
                public double ComputeMaxDistanceForASingleStarInTheField(bool Restricted)
                {
                    var Collection = Restricted ? RestrictedPeaks : Peaks;
                    double Dist1, Dist2;
                    // Only the first two stars are compared, so at least two are required or an
                    // index exception follows. The result is the larger axis gap minus 5 pixels.
                    Dist1 = Math.Abs(Collection[0].X - Collection[1].X);
                    Dist2 = Math.Abs(Collection[0].Y - Collection[1].Y);
                    var Dif = Math.Max(Dist1, Dist2);
                    return Dif - 5;
                }
                /// <summary>
                /// Rotates the given Image played as a Bitmap an angle.
                /// </summary>
                /// <param name="Image">Image passed as a Bitmap format</param>
                /// <param name="Angle">Angle in degrees the image will be rotated to</param>
                /// <returns>A Bitmap containing the image rotated the specified angle</returns>
                public static Bitmap RotateImage(Bitmap Image, double Angle)
                {
                    Bitmap rotatedImage = new Bitmap(Image .Width, Image.Height, Image.PixelFormat);
                    Graphics g = Graphics.FromImage(rotatedImage);
                    // Rotation about the image centre: move the origin to the centre, rotate, then
                    // move back. The output keeps the input size, so corners are clipped.
                    g.TranslateTransform((float)Image.Width / 2, (float)Image.Height / 2);
                    g.RotateTransform((float)Angle);
                    g.TranslateTransform(-(float)Image.Width / 2, -(float)Image.Height / 2);
                    g.InterpolationMode = InterpolationMode.Bilinear;
                    g.DrawImage(Image, new PointF(0, 0));
                    g.Dispose();

                    return rotatedImage;
                }

                public unsafe Bitmap FromArrayToBitmap(double[][] ImageArray) //Converts a [][] array to a Bitmap file
                {

                    Bitmap b = new Bitmap(ImageArray[0].Length, ImageArray.Length, PixelFormat.Format24bppRgb); //create a new version of requested bitmap

                    // The stride can exceed width·3 because of row padding, so offsets use Stride
                    // rather than width.
                    BitmapData bData = b.LockBits(new Rectangle(0, 0, ImageArray[0].Length, ImageArray.Length), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
                    int bitsOffSet = bData.Stride;


                    byte bitsPerPixel = 3; //for jagged 8 bit with 3 colors
                    byte* scan0 = (byte*)bData.Scan0.ToPointer();
                    // Input values are expected in 0..1. Value·255 is truncated to short and then
                    // to byte, so values above 1 wrap around instead of saturating.
                    for (int i = 0; i < ImageArray[0].Length; i++)
                    {
                        for (int j = 0; j < ImageArray.Length; j++)
                        {
                            byte* data = scan0 + j * bitsOffSet + i * bitsPerPixel; //save calculation in the pointer

                            short k;
                            k = ((short)((ImageArray[j][i] * 255)));


                            data[0] = (byte)(k); //save the current ImagePixel B value
                            data[1] = (byte)(k); //save the current ImagePixel G value
                            data[2] = (byte)(k); //save the current ImagePixel R value
                        }

                    }
                    b.UnlockBits(bData);
                    return b;
                }

                public Bitmap Resize16bit(Bitmap InputImage, double Factor, bool RecomputeImageArray)
                {
                    // The rescale acts on _imageFIB rather than InputImage, whose size only sets
                    // the target. RecomputeImageArray has no effect.
                    FIBITMAP _imageresizedFIB = FreeImage.Rescale(_imageFIB, (int)(InputImage.Width * Factor), (int)(InputImage.Height * Factor), FREE_IMAGE_FILTER.FILTER_BILINEAR);
                   int ResultWidth = (int)FreeImage.GetWidth(_imageresizedFIB);
                   int ResultHeight = (int)FreeImage.GetHeight(_imageresizedFIB);
                    byte[][] _imageresizedarray = new byte[ResultHeight][];
                    ImageResized = new double[ResultHeight][];

                    for (int Y = 0; Y < ResultHeight; Y++)
                    {
                        _imageresizedarray[Y] = new byte[2 * ResultWidth];
                        // FreeImage stores scanlines bottom-up, so rows are flipped to get a
                        // top-down array.
                        ImageResized[ResultHeight - 1 - Y] = new double[ResultWidth];
                        // Get a pointer to the scanline
                        IntPtr Ptr1 = FreeImage.GetScanLine(_imageresizedFIB, Y);
                        Marshal.Copy(Ptr1, _imageresizedarray[Y], 0, 2 * ResultWidth);
                        for (int X = 0; X < ResultWidth; X++)
                        {
                            // Little-endian 16-bit pixel: high byte·256 plus low byte, normalised
                            // by 65535 to 0..1.
                            ImageResized[ResultHeight - 1 - Y][X] = ((_imageresizedarray[Y][X * 2 + 1] * 256) + _imageresizedarray[Y][X * 2]) / 65535.0;
                        }
                    
                    }
                    FIBITMAP _image8bitFIB = FreeImage.ConvertTo8Bits(_imageresizedFIB);
                    Bitmap _result = FreeImage.GetBitmap(_image8bitFIB);
                    FreeImage.Unload(_image8bitFIB);
                    FreeImage.Unload(_imageresizedFIB);
                    return _result;
                }
                public Bitmap Resize16bit(int InputWidth, int InputHeight, double Factor, bool RecomputeImageArray)
                {
                    // Same as the Bitmap overload but takes the source size directly. It also
                    // scales _imageFIB and flips rows.
                    FIBITMAP _imageresizedFIB = FreeImage.Rescale(_imageFIB, (int)(InputWidth * Factor), (int)(InputHeight * Factor), FREE_IMAGE_FILTER.FILTER_BILINEAR);
                    int ResultWidth = (int)FreeImage.GetWidth(_imageresizedFIB);
                    int ResultHeight = (int)FreeImage.GetHeight(_imageresizedFIB);
                    byte[][] _imageresizedarray = new byte[ResultHeight][];
                    ImageResized = new double[ResultHeight][];

                    for (int Y = 0; Y < ResultHeight; Y++)
                    {
                        _imageresizedarray[Y] = new byte[2 * ResultWidth];
                        ImageResized[ResultHeight - 1 - Y] = new double[ResultWidth];
                        // Get a pointer to the scanline
                        IntPtr Ptr1 = FreeImage.GetScanLine(_imageresizedFIB, Y);
                        Marshal.Copy(Ptr1, _imageresizedarray[Y], 0, 2 * ResultWidth);
                        for (int X = 0; X < ResultWidth; X++)
                        {
                            ImageResized[ResultHeight - 1 - Y][X] = ((_imageresizedarray[Y][X * 2 + 1] * 256) + _imageresizedarray[Y][X * 2]) / 65535.0;
                        }

                    }
                    FIBITMAP _image8bitFIB = FreeImage.ConvertTo8Bits(_imageresizedFIB);
                    Bitmap _result = FreeImage.GetBitmap(_image8bitFIB);
                    FreeImage.Unload(_image8bitFIB);
                    FreeImage.Unload(_imageresizedFIB);
                    return _result;
                }
                public bool SaveLinear(string Path)
                {
                    try
                    {
                        // Saves the unstretched 16-bit source as LZW TIFF. Any failure is reported
                        // only as false.
                        return FreeImage.Save(FREE_IMAGE_FORMAT.FIF_TIFF, this._imageFIB, Path, FREE_IMAGE_SAVE_FLAGS.TIFF_LZW);
                    }
                    catch
                    {
                        return false;
                    }
                }

                public Bitmap ApplyStretch() //Applies auto histogram stretch to original image
                {
                    double K = -0.5;
                    // The shadow clip is set at mean − 0.5σ, clamped to 0..1.
                    double InputShadows = Mean + K * Sigma;
                    InputShadows = InputShadows > 1 ? 1 : InputShadows;
                    InputShadows = InputShadows < 0 ? 0 : InputShadows;
                    double MidTones = .25;
                    double ImageMean = Mean;
                    // The midtone balance is derived so the background level (mean minus shadows)
                    // maps toward 0.25.
                    MidTones = MTF(MidTones, ImageMean - InputShadows);
                    return ApplyStretch(MidTones, InputShadows, OriginalImage);
                }
                public Bitmap ApplyStretch(double MidTones, double InputShadows,double[][] Image)
                {
                    _imageresizedstretched = new double[Image.Length][];
                    double HighlightRange = 1 - InputShadows;
                    for (int i = 0; i < Image.Length; i++)//for all steps along x axis
                    {
                        _imageresizedstretched[i] = new double[Image[i].Length];
                        // Every row is assumed to be as long as row 0.
                        for (int j = 0; j < Image[0].Length; j++) //for all steps along y axis
                        {
                            double Value = Image[i][j];
                            // Rescales so that shadows map to 0 and 1 stays 1. Pixels below the
                            // shadows are skipped and stay 0 from the array's default.
                            Value = (Value - InputShadows) / HighlightRange;
                            if (Value < 0)
                                continue;
                            _imageresizedstretched[i][j] = MTF(MidTones, Value);
                        }
                        
                    }
             
                    return FromArrayToBitmap(_imageresizedstretched);
                }
      
               
                /// <summary>
                /// Access the original image and crops it to the parameters contained in the input
                /// parameters.
                /// </summary>
                /// <param name="StartX">Origin of the cropped image in the X coordinate</param>
                /// <param name="StartY">Origin of the cropped image in the Y coordinate</param>
                /// <param name="CropW">Width of the cropped image</param>
                /// <param name="CropH">Height of the cropped image</param>
                public void Crop(int StartX, int StartY, int CropW, int CropH)
                {
                    CroppedImage = new double[CropH][];
                    // The crop window must lie inside OriginalImage. No bounds check is made.
                    for (int j = StartY; j < StartY + CropH; j++)
                    {
                        CroppedImage[j-StartY] = new double[CropW];
                        for (int i = StartX; i < StartX + CropW; i++)
                            CroppedImage[j - StartY][i - StartX] = OriginalImage[j][i];
                    }
                }
                /// <summary>
                /// Performs background subtraction over the original image, the background is computed though
                /// a simple average over the original image pixels. Every pixel that results in the subtraction being
                /// lower than 0 is rounded to 0 as well.
                /// </summary>
                public void BackgroundSubtract()
                {
                    double Background = 0;
                    double Sum = 0;
                    for (int i = 0; i < Width; i++)
                    {
                        for (int j = 0; j < Height; j++)
                        {
                            Background += OriginalImage[j][i];
                            Sum++;
                        }
                    }
                    // The background is the plain mean of all pixels, stars included. Results are
                    // clipped at 0, so this changes OriginalImage in place until
                    // RestoreOriginalImage.
                    Background /= Sum;
                    for (int i = 0; i < Width; i++)
                    {
                        for (int j = 0; j < Height; j++)
                        {
                            OriginalImage[j][i] -= Background;
                            OriginalImage[j][i] = (OriginalImage[j][i] < 0) ? 0 : OriginalImage[j][i];
                        }
                    }
                }
                /// <summary>
                /// Restores the image stored in the ImageHandler object using the original version. It allows to even restore any accumulated changes
                /// that might have happened in the image since it was loaded into the object. Usually used after Background Subtraction.
                /// </summary>
                public void RestoreOriginalImage()
                {
                    for (int i = 0; i < Width; i++)
                    {
                        for (int j = 0; j < Height; j++)
                            OriginalImage[j][i] = _imagebup[j][i];
                    }
                }

                /// <summary>
                /// Return from the image in the ImageHandler the first image pixel that all the following conditions:
                /// -It's within the maximum Flux allowed by the user.
                /// -It's within the minimum Flux allowed by the user.
                /// </summary>
                /// <param name="Restricted">Use the restricted or the total Image Pixels extracted from an image</param>
                /// <param name="Exposure">Exposure of the image</param>
                /// <param name="MaxFlux">Maximum flux allowed</param>
                /// <param name="MinFlux">Minimum flux allowed</param>
                /// <returns>X, Y and flux of the selected star, or -1 values when none matches</returns>
                public double[] ComputePHD2Star(bool Restricted, double Exposure, double MaxFlux, double MinFlux)
                {
                    double[] ResultImagePixel = new double[3];
                    ResultImagePixel[0] = -1;
                    ResultImagePixel[1] = -1;
                    ResultImagePixel[2] = -1;
                    // HFD is recomputed first because it sets Flux, which both the sort and the
                    // range test depend on.
                    this.HFD(Restricted);
                    List<ImagePixel> PeakCollection = Restricted ? RestrictedPeaks : Peaks;
                    // Returns the brightest star inside [MinFlux, MaxFlux]. Exposure is not used.
                    PeakCollection = PeakCollection.OrderByDescending(p => p.Flux).ToList();

                    foreach (var Peak in PeakCollection)
                    {
                        if (Peak.Flux <= MaxFlux && Peak.Flux >= MinFlux)
                        {
                            ResultImagePixel[0] = Peak.X;
                            ResultImagePixel[1] = Peak.Y;
                            ResultImagePixel[2] = Peak.Flux;
                            return ResultImagePixel;
                        }
                    }
                    return ResultImagePixel;
                }
                public ImagePixel ComputeFASTGuidingStar(bool Restricted, double InitialExposureFactor, double MaxFlux, double MinFlux, ref FindGuideStarErrorCodes ErrorCode)
                {
                    try
                    {
                        this.HFD(Restricted);
                        List<ImagePixel> PeakCollection = Restricted ? RestrictedPeaks : Peaks;
                        PeakCollection = PeakCollection.OrderByDescending(p => p.Flux).ToList();

                        foreach (var Peak in PeakCollection)
                        {
                            // Flux is normalised by the exposure factor before it is compared with
                            // the bounds.
                            double CorrectedFlux = Peak.Flux / InitialExposureFactor;
                            if (CorrectedFlux <= MaxFlux && CorrectedFlux >= MinFlux)
                            {
                                ErrorCode = FindGuideStarErrorCodes.NONE;
                                return Peak;
                            }
                        }
                        // Despite their names, these flags mean that at least one star lies above
                        // or below the range. Both set gives NO_STARS_IN_FLUX_RANGE. An empty
                        // collection falls through to the below-bound code.
                        bool ALLABOVEUPPER = false, ALLBELOWLOWER = false;
                        foreach (var Peak in PeakCollection)
                        {
                            double CorrectedFlux = Peak.Flux / InitialExposureFactor;
                            if (CorrectedFlux > MaxFlux)
                                ALLABOVEUPPER = true;
                            if (CorrectedFlux < MinFlux)
                                ALLBELOWLOWER = true;
                        }
                        if (ALLABOVEUPPER && ALLBELOWLOWER)
                        {
                            ErrorCode = FindGuideStarErrorCodes.NO_STARS_IN_FLUX_RANGE;
                        }
                        else if (ALLABOVEUPPER)
                        {
                            ErrorCode = FindGuideStarErrorCodes.ALL_STARS_ABOVE_FLUX_UPPERBOUND;
                        }
                        else
                            ErrorCode = FindGuideStarErrorCodes.ALL_STARS_BELOW_FLUX_LOWER_BOUND;
                        // The exception only routes control to the catch block. The caller gets
                        // null, plus ErrorCode and ExceptionMessage.
                        throw new Exception("Guide star not found");
                    }
                    catch (Exception ex)
                    {
                        ExceptionMessage = ex.Message;
                    }
                    return null;
                }
            }
        }
    }
}
