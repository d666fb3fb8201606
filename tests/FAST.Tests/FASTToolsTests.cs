// Tests of the FASTTools jobs on synthetic data made here: FITS frames, star detection with HFD/FWHM,
// V-curve fits, WCS, plate solving against a G18 catalogue file, guide-star finding.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using FASTTools;
using Xunit;
using IH = FASTTools.Tools.PlateSolve.ImageHandler;

namespace FAST.Tests
{
    public class FASTToolsTests
    {
        const double D2R = Math.PI / 180, Sigma = 2.5;
        const int StarArea = 40;
        static readonly Tools T = new Tools();
        static readonly string Dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "fasttools_tests")).FullName;
        // {x, y, amplitude in counts}, Field[0] the brightest, all at least 50 px apart and 50 px inside a 256x256 frame.
        static readonly double[][] Field = { new[] { 100.3, 120.6, 30000.0 }, new[] { 60.7, 60.2, 20000.0 }, new[] { 190.4, 70.5, 15000.0 },
                                             new[] { 180.6, 190.3, 12000.0 }, new[] { 70.2, 195.7, 9000.0 }, new[] { 140.5, 60.4, 7000.0 } };

        // Counts [y][x]: sky of 1000 with noise of sd 10 (fixed seed) and round Gaussian stars {x, y, amplitude}.
        static double[][] Render(int w, int h, IEnumerable<double[]> stars, double sigma)
        {
            var rnd = new Random(7);
            var img = Enumerable.Range(0, h).Select(_ => Enumerable.Range(0, w).Select(_ =>
                1000 + 10 * Math.Sqrt(-2 * Math.Log(1 - rnd.NextDouble())) * Math.Cos(2 * Math.PI * rnd.NextDouble())).ToArray()).ToArray();
            foreach (var s in stars)
                for (int y = Math.Max(0, (int)(s[1] - 8 * sigma)); y < Math.Min(h, s[1] + 8 * sigma); y++)
                    for (int x = Math.Max(0, (int)(s[0] - 8 * sigma)); x < Math.Min(w, s[0] + 8 * sigma); x++)
                        img[y][x] += s[2] * Math.Exp(-((x - s[0]) * (x - s[0]) + (y - s[1]) * (y - s[1])) / (2 * sigma * sigma));
            return img;
        }

        static int U(double v) => (int)Math.Max(0, Math.Min(65535, Math.Round(v)));

        // A frame as the cameras hand it to FASTTools: signed shorts holding counts - 32768.
        static short[][] Short(double[][] img) => img.Select(r => r.Select(v => (short)(U(v) - 32768)).ToArray()).ToArray();

        static bool Write(double[][] img, string file, Tools.RightAscensionHHMMSS ra, Tools.DeclinationDDMMSS dec, double focal)
        {
            var xy = new int[img[0].Length, img.Length];
            for (int y = 0; y < img.Length; y++) for (int x = 0; x < img[0].Length; x++) xy[x, y] = U(img[y][x]);
            return IH.WriteFIT(xy, file, ra, dec, 2, -10, 60, focal, 3.8, 3.8, 1, 1, img[0].Length, img.Length, "East", "L", 12.5, 45.5, "Light", 100, "SimCam");
        }

        static string Value(IH img, string key) => img.ImageHeader.Single(h => h.Key == key).Value;

        [Fact]
        public void FitsFrameWrittenByWriteFITReadsBackWithSameHeaderAndPixels()
        {
            var img = Enumerable.Range(0, 30).Select(y => Enumerable.Range(0, 40).Select(x => (x * 1733.0 + y * 977) % 65536).ToArray()).ToArray();
            img[29][39] = 65535;
            string file = Path.Combine(Dir, "roundtrip.fit");
            Assert.True(Write(img, file, new Tools.RightAscensionHHMMSS(6, 40, 12), new Tools.DeclinationDDMMSS(40, 1, 48, -1), 400));

            var back = new IH(IH.ReadFIT(file), null);
            Assert.Equal(30, back.Height);
            Assert.Equal(img.SelectMany(r => r), back.OriginalImage.SelectMany(r => r.Select(v => v * 65536)));

            var hdr = new IH(file, null);
            Assert.True(hdr.ReadPixelSize() && hdr.ReadFocalLength() && hdr.ReadImageSize() && hdr.ReadBinning() && hdr.ReadDateObs());
            hdr.ReadRA();
            hdr.ReadDEC();
            Assert.Equal(40, Convert.ToDouble(Value(hdr, "NAXIS1")));
            Assert.Equal(30, Convert.ToDouble(Value(hdr, "NAXIS2")));
            Assert.Equal(1, Convert.ToDouble(Value(hdr, "XBINNING")));
            Assert.Equal(100.05, Convert.ToDouble(Value(hdr, "OBJCTRA")), 9);
            Assert.Equal(-40.03, Convert.ToDouble(Value(hdr, "OBJCTDEC")), 9);
            Assert.Equal(0.5, new Tools.DeclinationDDMMSS(0, 30, 0).ToDouble());   // just north of the equator, given without a sign
            Assert.Equal(DateTime.UtcNow.ToString("yyyyMMdd"), Value(hdr, "DATE-OBS"));
            Assert.Equal(206.3 * 3.8 / 400, hdr.ComputeResolution(), 9);
        }

        [Fact]
        public void FrameAnalysisFindsEveryStarAndMeasuresFwhmOfGaussian()
        {
            // as FASTMain.computefwhm: ClusteredPeakDetector with the FWHM fit, then MeanFWHM
            var img = new IH(Short(Render(256, 256, Field, Sigma)), 1.0, null);
            Assert.True(img.ClusteredPeakDetector(5, 5, img.Width - 10, img.Height - 10, StarArea, 1.5, 150, false, false, "", false, 16, false, true), img.ExceptionMessage);
            Assert.Equal(Field.Length, img.RestrictedPeaks.Count);
            foreach (var s in Field)
                Assert.Contains(img.RestrictedPeaks, p => Math.Abs(p.X - s[0]) < 0.3 && Math.Abs(p.Y - s[1]) < 0.3);
            // the 1D fit takes the row mean as sky (it reads narrow); it must still grow with the star's width
            var wide = new IH(Short(Render(256, 256, Field, 1.6 * Sigma)), 1.0, null);
            Assert.True(wide.ClusteredPeakDetector(5, 5, wide.Width - 10, wide.Height - 10, StarArea, 1.5, 150, false, false, "", false, 16, false, true), wide.ExceptionMessage);
            Assert.InRange(img.MeanFWHM(true), 0.5 * 2.355 * Sigma, 1.1 * 2.355 * Sigma);
            Assert.True(wide.MeanFWHM(true) > 1.3 * img.MeanFWHM(true));
        }

        [Fact]
        public void FocusStarDetectionPicksBrightestStarAndMeasuresItsHfd()
        {
            // as FASTMain.detectStarNew: PeakDetector, brightest star, HFD on the cut-out around it
            const int half = 15;
            var img = new IH((Array[])Short(Render(256, 256, Field, Sigma)), null);
            Assert.True(img.PeakDetector(32, 32, img.Width - 64, img.Height - 64, StarArea, 10, false, false, "", false, 3, false, null, true), img.ExceptionMessage);
            var star = img.RestrictedPeaks.OrderByDescending(p => p.Flux).First();
            Assert.Equal(Field[0][0], star.X, 0.3);
            Assert.Equal(Field[0][1], star.Y, 0.3);
            int x = (int)star.X, y = (int)star.Y;
            var cut = new IH(Enumerable.Range(y - half, 2 * half).Select(j => Enumerable.Range(x - half, 2 * half).Select(i => img.ReadPixel(i, j)).ToArray()).ToArray(), null);
            cut.Peaks.Add(new IH.ImagePixel { X = half, Y = half, StarArea = new Rectangle(1, 1, 2 * half - 2, 2 * half - 2) });
            cut.HFD(false, -1);
            Assert.InRange(cut.MeanHFD(false), 0.9 * 2.355 * Sigma, 1.1 * 2.355 * Sigma);
        }

        [Fact]
        public void VCurveFitsGiveBestFocusPosition()
        {
            double[] pos = Enumerable.Range(0, 11).Select(i => 4000.0 + 200 * i).ToArray();
            // V of slopes -0.012 / +0.008 meeting at 4600; as the autofocus, the lowest point goes into both branches
            double[] v = pos.Select(p => 2 + (p < 4600 ? 0.012 : 0.008) * Math.Abs(p - 4600)).ToArray();
            int m = Array.IndexOf(v, v.Min());
            var left = new Tools.SimpleLinearRegression(pos.Take(m + 1).ToArray(), v.Take(m + 1).ToArray());
            var right = new Tools.SimpleLinearRegression(pos.Skip(m).ToArray(), v.Skip(m).ToArray());
            Assert.InRange(Tools.SimpleLinearRegression.ComputeLineIntersection(left.Slope, left.Intercept, right.Slope, right.Intercept)[0], 4599.99, 4600.01);

            // parabola with its vertex between two samples: 2 + 4e-6 (x - 4730)^2, which is 3 at 4730 -+ 500
            double[] q = pos.Select(p => 2 + 4e-6 * (p - 4730) * (p - 4730)).ToArray();
            var quad = new Tools.QuadraticRegression(pos, q);
            Assert.InRange(quad.XMin, 4729.99, 4730.01);
            Assert.Equal(new[] { 4230, 5230 }, quad.ComputeInverse(3));
            // the autofocus keeps the polynomial order (3..8) of least residuals
            var poly = Enumerable.Range(3, 6).Select(o => new Tools.NthOrderPolyRegression(pos, q, o)).OrderBy(r => r.Residuals(pos, q)).First();
            Assert.InRange(poly.BestFocus, 4729, 4731);

            // the V-curve's 8th-order fit on focuser positions near 25000 (a curve the stand-in gave, best focus 25000)
            double[] far = Enumerable.Range(0, 18).Select(i => 24660.0 + 40 * i).ToArray();
            double[] hfd = { 17.808, 16.374, 15.126, 13.571, 12.004, 9.734, 7.682, 5.132, 3.383, 3.39, 5.116, 7.566, 10.129, 12.026, 13.684, 15.086, 16.442, 17.839 };
            Assert.InRange(new Tools.NthOrderPolyRegression(far, hfd, 8).BestFocus, 24990, 25010);
        }

        [Fact]
        public void WcsMapsPixelsToSkyAsGnomonicProjectionAndBack()
        {
            double ra0 = 100, dec0 = 40, s = 2.0 / 3600, th = 30 * D2R, xr = 511.5, yr = 383.5, ra = 100.3, dec = 40.2;
            var wcs = new Tools.WCS();
            wcs.ComputeParameteres(s * Math.Cos(th), s * Math.Sin(th), -s * Math.Sin(th), s * Math.Cos(th), xr, yr, ra0, dec0);
            // gnomonic projection onto the tangent plane at (ra0, dec0), then the inverse of that CD matrix
            double da = (ra - ra0) * D2R, d = dec * D2R, d0 = dec0 * D2R;
            double cc = Math.Sin(d0) * Math.Sin(d) + Math.Cos(d0) * Math.Cos(d) * Math.Cos(da);
            double xi = Math.Cos(d) * Math.Sin(da) / cc / D2R, eta = (Math.Cos(d0) * Math.Sin(d) - Math.Sin(d0) * Math.Cos(d) * Math.Cos(da)) / cc / D2R;
            double x = xr + (Math.Cos(th) * xi - Math.Sin(th) * eta) / s, y = yr + (Math.Sin(th) * xi + Math.Cos(th) * eta) / s;

            var p = wcs.FromXYToRADEC(new Tools.RectangularCoordinates(x, y, 0));
            Assert.Equal(ra, p.RA, 6);
            Assert.Equal(dec, p.DEC, 6);
            var r = wcs.FromRADECToXY(new Tools.PolarCoordinates(ra, dec));
            Assert.Equal(x, r.X, 2);
            Assert.Equal(y, r.Y, 2);
        }

        [Fact]
        public void PlateSolveFindsCentreOfSyntheticFrameInG18Catalogue()
        {
            const int W = 1024, H = 768;
            const double scale = 2.0, ra0 = 100.12, dec0 = 39.98, th = 20 * D2R, d0 = dec0 * D2R;
            var rnd = new Random(3);
            var stars = new List<double[]>(); // x, y, magnitude
            while (stars.Count < 40)
            {
                double x = 100 + rnd.NextDouble() * (W - 200), y = 100 + rnd.NextDouble() * (H - 200);
                if (stars.All(s => Math.Abs(s[0] - x) + Math.Abs(s[1] - y) > 30)) stars.Add(new[] { x, y, 8.5 + rnd.NextDouble() * 2.5 });
            }
            // G18 tile of band 13 (DEC 35.5..46), RA tile 6 (90..108): 110 header bytes, then per star a
            // magnitude record FF FF FF (DEC high byte + 128) (mag * 10 + 16) and a star record RA[3] DEC low[2]
            string dir = Directory.CreateDirectory(Path.Combine(Dir, "g18")).FullName;
            var cat = new List<byte>(new byte[110]);
            foreach (var s in stars.OrderBy(s => s[2]))
            {
                // pixel -> tangent plane (north up, east left, turned by th) -> RA/DEC by the inverse gnomonic projection
                double u = -(s[0] - (W - 1) / 2.0) * scale / 3600 * D2R, v = -(s[1] - (H - 1) / 2.0) * scale / 3600 * D2R;
                double xi = Math.Cos(th) * u - Math.Sin(th) * v, eta = Math.Sin(th) * u + Math.Cos(th) * v;
                double ra = ra0 + Math.Atan2(xi, Math.Cos(d0) - eta * Math.Sin(d0)) / D2R;
                double dec = Math.Atan((Math.Sin(d0) + eta * Math.Cos(d0)) * Math.Cos((ra - ra0) * D2R) / (Math.Cos(d0) - eta * Math.Sin(d0))) / D2R;
                int r = (int)Math.Round(ra * 16777215 / 360), d = (int)Math.Round(dec * 8388607 / 90);
                cat.AddRange(new byte[] { 255, 255, 255, (byte)((d >> 16) + 128), (byte)Math.Round(s[2] * 10 + 16), (byte)r, (byte)(r >> 8), (byte)(r >> 16), (byte)d, (byte)(d >> 8) });
            }
            File.WriteAllBytes(Path.Combine(dir, "g18_1306.290"), cat.ToArray());
            string file = Path.Combine(Dir, "solve.fit");
            var field = stars.Select(s => new[] { s[0], s[1], 25000 * Math.Pow(10, -0.4 * (s[2] - 8.5)) });
            // the header points 0.12 deg of RA and 0.02 deg of DEC away from the true centre
            Assert.True(Write(Render(W, H, field, 1.8), file, new Tools.RightAscensionHHMMSS(6, 40, 0), new Tools.DeclinationDDMMSS(40, 0, 0), 206.3 * 3.8 / scale));

            // as FASTMain.PlateSolveThread: pixels and header from the file, then Solve
            var img = new IH(file, null);
            Assert.True(img.ReadPixelSize() && img.ReadFocalLength() && img.ReadImageSize());
            img.ReadRA();
            img.ReadDEC();
            var ps = new Tools.PlateSolve(null, false, "", false, dir);
            var log = new List<Tools.PlateSolve.MessageStruct>();
            ps.Solve(img.ImageArray, Convert.ToDouble(Value(img, "OBJCTRA")), Convert.ToDouble(Value(img, "OBJCTDEC")), img.ComputeResolution(), 1.0, 5,
                200, 20000, 0, 14, StarArea, 1.0 / 30, 30, W, H, dir, "", true, ref log, 3, false, false);
            Assert.True(ps.Solved, string.Join("\n", log.Select(l => l.Message)));
            Assert.InRange(T.ArcsecAngularSeparation(ps.Astrometry.PlateCenter.RA, ps.Astrometry.PlateCenter.DEC, ra0, dec0), 0, 3 * scale);
            Assert.Equal(scale, ps.Astrometry.Resolution, 2);
        }

        [Fact]
        public void GuideStarFinderPicksBrightestStarInFluxRangeAndReportsTooFewStars()
        {
            var ag = new Tools.AutoGuiding();
            // flux (half the star's light, as HFD sets it) about 590000, 200000 and 80000: only the second is inside 100000..400000
            double[][] stars = { new[] { 70.3, 80.6, 30000.0 }, new[] { 180.7, 150.2, 10000.0 }, new[] { 120.4, 200.5, 4000.0 } };
            var star = ag.FindGuidingStar(Short(Render(256, 256, stars, Sigma)), null, StarArea, 10, 20, false, false, "", 4e5, 1e5, false, 3);
            Assert.True(star != null, ag.ErrorMessage);
            Assert.Equal(180.7, star.X, 0.3);
            Assert.Equal(150.2, star.Y, 0.3);
            Assert.Equal(Tools.AutoGuiding.FindGuideStarErrorCodes.NONE, ag.ErrorCode);

            Assert.Null(ag.FindGuidingStar(Short(Render(256, 256, new double[0][], Sigma)), null, StarArea, 10, 20, false, false, "", 4e5, 1e5, false, 3));
            Assert.Equal(Tools.AutoGuiding.FindGuideStarErrorCodes.FEW_STARS, ag.ErrorCode);
        }
    }
}
