// Stand-in for ASTAP, the plate solver FAST runs as {G18CataloguePath}\astap.exe -f <image> -o <base> (FASTMain.13.cs
// runASTAPSolver): solves the frame with FASTTools' own solver and the G18 tiles (-d folder, else FAST_STUB_CATALOGUE, else
// this program's folder, where ASTAP keeps its catalogue) from the header's OBJCTRA/OBJCTDEC and scale (XPIXSZ/FOCALLEN, else
// -fov), and writes <base>.ini (PLTSOLVD and the WCS keys runASTAPSolver parses) and <base>.wcs, as ASTAP does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FASTTools;

namespace FASTStubs.Servers
{
    public static class Astap
    {
        public static int Run(string[] a)
        {
            string Arg(string k, string d) { var i = Array.IndexOf(a, k); return i >= 0 && i + 1 < a.Length ? a[i + 1] : d; }
            var file = Arg("-f", "");
            var o = Arg("-o", Path.ChangeExtension(file, null));
            var cat = Arg("-d", Environment.GetEnvironmentVariable("FAST_STUB_CATALOGUE") ?? AppDomain.CurrentDomain.BaseDirectory);
            var keys = new List<object>();
            try
            {
                var img = new Tools.PlateSolve.ImageHandler(file, null);
                if (img.ImageArray == null) throw new Exception("can not read " + file);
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
                ps.Solve(img.ImageArray, H("OBJCTRA"), H("OBJCTDEC"), res, double.Parse(Arg("-r", "3")), 1, int.Parse(Arg("-s", "100")), 50000, 0, 16, 50,
                    1.0 / 30, 30, w, ht, cat, "", true, ref messages, 3, false, false);
                var r = ps.Astrometry;
                if (r == null || !r.Solved) throw new Exception(messages.Select(m => m.Message).LastOrDefault() ?? "no solution");
                keys.AddRange(new object[] { "CRPIX1", r.ReferencePixel.X, "CRPIX2", r.ReferencePixel.Y, "CRVAL1", r.ReferencePixelPolarCoordinates.RA, "CRVAL2", r.ReferencePixelPolarCoordinates.DEC,
                    "CDELT1", r.CDELT1, "CDELT2", r.CDELT2, "CROTA1", r.RotationAngle, "CROTA2", r.RotationAngle, "CD1_1", r.C11, "CD1_2", r.C12, "CD2_1", r.C21, "CD2_2", r.C22 });
                Console.WriteLine("Solution found: {0} {1}", r.PlateCenter?.RA, r.PlateCenter?.DEC);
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
}
