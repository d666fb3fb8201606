// Stand-in for ASTAP, the plate solver FAST runs as {G18CataloguePath}\astap.exe -f <image> -o <base> (FASTMain.PlateSolving.cs
// runASTAPSolver): solves the frame with FASTTools' own solver and the G18 tiles (-d folder, else FAST_STUB_CATALOGUE, else
// this program's folder, where ASTAP keeps its catalogue) from the header's OBJCTRA/OBJCTDEC and scale (XPIXSZ/FOCALLEN, else
// -fov), and writes <base>.ini (PLTSOLVD and the WCS keys runASTAPSolver parses) and <base>.wcs, as ASTAP does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FASTTools;

namespace FASTStubs.Servers;

public static class Astap
{
    public static int Run(string[] a)
    {
        string Arg(string k, string d) { var i = Array.IndexOf(a, k); return i >= 0 && i + 1 < a.Length ? a[i + 1] : d; }
        var file = Arg("-f", "");
        var o = Arg("-o", Path.ChangeExtension(file, null));
        var cat = Arg("-d", Environment.GetEnvironmentVariable("FAST_STUB_CATALOGUE") ?? Path.GetDirectoryName(typeof(Astap).Assembly.Location.Replace('\\', '/')));
        var keys = new List<object>();
        try
        {
            var img = new Tools.PlateSolve.ImageHandler(file, null);
            if (img.ImageArray[0] == null) throw new Exception("can not read " + file);
            img.ReadImageSize();
            img.ReadRA();
            img.ReadDEC();
            img.ReadPixelSize();
            img.ReadFocalLength();
            double H(string k) => double.Parse(img.ImageHeader.Single(h => h.Key == k).Value);
            if (!img.ImageHeader.Exists(h => h.Key == "OBJCTRA") || !img.ImageHeader.Exists(h => h.Key == "OBJCTDEC")) throw new Exception("no position (OBJCTRA, OBJCTDEC) in the header");
            int w = (int)H("NAXIS1"), ht = (int)H("NAXIS2");
            double res;
            try { res = img.ComputeResolution(); }
            catch { res = double.Parse(Arg("-fov", "x")) * 3600 / ht; }
            var ps = new Tools.PlateSolve(null, false, "", false, cat);
            var messages = new List<Tools.PlateSolve.MessageStruct>();
            ps.Solve(img.ImageArray, H("OBJCTRA"), H("OBJCTDEC"), res, double.Parse(Arg("-r", (Math.Max(w, ht) * res / 3600).ToString())), 1, int.Parse(Arg("-s", "100")), 50000, 0, 16, 50,
                1.0 / 30, 30, w, ht, cat, "", true, ref messages, 3, false, false);
            var r = ps.Astrometry;
            if (r == null || !r.Solved) throw new Exception(messages.Select(m => m.Message).LastOrDefault() ?? "no solution");
            // The solver's WCS (scale and rotation about its reference pixel, after the linear map Sx, Sy from image pixels),
            // written about the image centre as runASTAPSolver reads it: CD is that map times the solver's CD.
            double s = r.Resolution / 3600, c = s * Math.Cos(r.RotationAngle * Math.PI / 180), n = s * Math.Sin(r.RotationAngle * Math.PI / 180);
            double[] x = r.Sx.ToArray(), y = r.Sy.ToArray(), cd = { c * x[0] + n * y[0], c * x[1] + n * y[1], -n * x[0] + c * y[0], -n * x[1] + c * y[1] };
            var pc = r.W.FromXYToRADEC(new Tools.RectangularCoordinates(x[0] * (w / 2) + x[1] * (ht / 2) + x[2], y[0] * (w / 2) + y[1] * (ht / 2) + y[2], 0));
            keys.AddRange(new object[] { "CRPIX1", w / 2, "CRPIX2", ht / 2, "CRVAL1", pc.RA, "CRVAL2", pc.DEC, "CDELT1", Math.Sign(cd[0] * cd[3] - cd[1] * cd[2]) * Math.Sqrt(cd[0] * cd[0] + cd[2] * cd[2]),
                "CDELT2", Math.Sqrt(cd[1] * cd[1] + cd[3] * cd[3]), "CD1_1", cd[0], "CD1_2", cd[1], "CD2_1", cd[2], "CD2_2", cd[3] });
            Console.WriteLine("Solution found: {0} {1}", pc.RA, pc.DEC);
        }
        catch (Exception e)
        {
            Console.WriteLine(e.Message);
            File.WriteAllText(o + ".ini", "PLTSOLVD=F\r\nERROR=" + e.Message + "\r\n");
            return 1;
        }
        File.WriteAllBytes(o + ".wcs", Program.Fits(new byte[0], new object[] { "BITPIX", 8, "NAXIS", 0, "PLTSOLVD", true }.Concat(keys).ToArray()));
        File.WriteAllText(o + ".ini", "PLTSOLVD=T\r\n" + string.Concat(Enumerable.Range(0, keys.Count / 2).Select(i => FormattableString.Invariant($"{keys[2 * i]}={keys[2 * i + 1]}\r\n"))));
        return 0;
    }
}
