// Stand-ins for the outside programs FAST talks to: `FASTStubs.Servers.exe phd2 [port]` (PHD2, 4400), `http [port]` (the web
// services, 8080) and `astap <ASTAP's arguments>` (ASTAP; the build also writes this program as astap.exe, which acts as ASTAP,
// and as FASTGuardian.exe beside FAST.exe, which acts as the FAST Guardian).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;

namespace FASTStubs.Servers;

public static class Program
{
    public static int Main(string[] a)
    {
        CultureInfo.DefaultThreadCurrentCulture = Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        // Run as {G18CataloguePath}\astap.exe: the libraries are found beside it or in the folder above (FAST's).
        var dir = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location.Replace('\\', '/'));
        AppDomain.CurrentDomain.AssemblyResolve += (s, e) => new[] { dir, Path.GetDirectoryName(dir) }.Select(d => Path.Combine(d, new AssemblyName(e.Name).Name + ".dll")).Where(File.Exists).Select(Assembly.LoadFrom).FirstOrDefault();
        if (Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().Location).ToLower().EndsWith("astap")) return Astap.Run(a);
        if (Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().Location) == "FASTGuardian") return Guardian.Run(a);
        var which = a.Length > 0 ? a[0] : "phd2";
        if (which == "astap") return Astap.Run(a.Skip(1).ToArray());
        var port = a.Length > 1 ? int.Parse(a[1]) : which == "phd2" ? 4400 : 8080;
        if (which == "phd2") PHD2Server.Start(port); else if (which == "http") WebServer.Start(port); else return 2;
        Console.WriteLine("{0} listening on 127.0.0.1:{1}", which, port);
        while (which == "http" || PHD2Server.Running) Thread.Sleep(200);
        return 0;
    }

    // A one-HDU FITS file: the header cards ("KEY", value as written, in pairs) and the big-endian data, each padded to 2880 bytes.
    internal static byte[] Fits(byte[] data, params object[] cards)
    {
        var h = new StringBuilder("SIMPLE  =                    T".PadRight(80));
        for (var i = 0; i < cards.Length; i += 2)
            h.Append((cards[i].ToString().PadRight(8) + "= " + (cards[i + 1] is string s ? ("'" + s.PadRight(8) + "'").PadRight(20) : (cards[i + 1] is bool b ? (b ? "T" : "F") : Convert.ToString(cards[i + 1], CultureInfo.InvariantCulture)).PadLeft(20))).PadRight(80));
        h.Append("END".PadRight(80));
        var head = Encoding.ASCII.GetBytes(h.ToString().PadRight((h.Length + 2879) / 2880 * 2880));
        var file = new byte[head.Length + (data.Length + 2879) / 2880 * 2880];
        head.CopyTo(file, 0);
        data.CopyTo(file, head.Length);
        return file;
    }

    // Adds a Gaussian star (peak, sigma) at (x, y) to the w × h plane starting at offset o of v.
    internal static void Star(double[] v, int w, int h, double x, double y, double peak, double sigma, int o)
    {
        for (var j = Math.Max(0, (int)(y - 5 * sigma)); j <= Math.Min(h - 1, y + 5 * sigma); j++)
            for (var i = Math.Max(0, (int)(x - 5 * sigma)); i <= Math.Min(w - 1, x + 5 * sigma); i++)
                v[o + j * w + i] += peak * Math.Exp(-((i - x) * (i - x) + (j - y) * (j - y)) / (2 * sigma * sigma));
    }

    internal static double Gauss(Random r) => Math.Sqrt(-2 * Math.Log(1 - r.NextDouble())) * Math.Cos(2 * Math.PI * r.NextDouble());
}
