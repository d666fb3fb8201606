// Stand-in for the observatory behind the ASCOM, MaxIm DL and FocusMax hosts: one simulated mount, camera sensor,
// focuser, filter wheel and dome in real time, with the sky they look at. Set FAST_STUB_CATALOGUE to a folder of
// G18 tiles (*.290, the star catalogue format FAST's solver reads) or to one tile for catalogue stars; without it
// the sky holds random stars fixed in place. FAST_STUB_SITE="lat,lon" (degrees, east positive) and
// FAST_STUB_FOCALLENGTH (mm) set the site (45, 9) and the focal length (1000).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using ASCOM.Astrometry.AstroUtils;
using ASCOM.DeviceInterface;
using O = ASCOM.Utilities.Interfaces.Observatory;

namespace ASCOM.Utilities.Interfaces
{
    internal static class Observatory
    {
        public static readonly object L = new object();
        private static readonly Stopwatch Watch = Stopwatch.StartNew();
        public static double Now => Watch.Elapsed.TotalSeconds;
        public static readonly double Latitude = Env("FAST_STUB_SITE", 0, 45), Longitude = Env("FAST_STUB_SITE", 1, 9);
        public static readonly double FocalLength = Env("FAST_STUB_FOCALLENGTH", 0, 1000);
        public const int SensorWidth = 1280, SensorHeight = 960, BestFocus = 25000, MaxStep = 50000;
        public const double PixelSize = 3.75, SlewRate = 10, GuideRate = 0.5 * 15 / 3600, FocuserSpeed = 2000;
        public static double Ambient => 15 - Now / 3600;

        // Mount: the true pointing (RA h, Dec °) and the pointing error the mount does not know of until a sync
        // (reported = true + error); MoveAxis rates (°/s) and the RA rate offset (s of RA per s).
        public static double Ra, Dec, ErrRa = 0.005, ErrDec = -0.04, AxisRa, AxisDec, RaRate, ParkHa, ParkDec;
        public static bool Tracking, AtPark = true, Slewing;
        public static PierSide Side = PierSide.pierEast;
        private static double _last, _fromra, _fromdec, _tora, _todec, _slewstart, _slewend;
        private static bool _parking;

        static Observatory()
        {
            // Home, the park until another is set, as a real mount reports it: at the pole, counterweight down, 6 h west (pier east)
            Ra = Sky.Range24(Sky.LST(Longitude) - (ParkHa = 6));
            Dec = ParkDec = Latitude < 0 ? -90 : 90;
        }

        /// <summary>Brings the mount up to now: a slew runs its course, the sky turns under a mount that does not track.</summary>
        public static void Advance()
        {
            double t = Now, dt = t - _last;
            _last = t;
            if (Slewing)
            {
                var f = (t - _slewstart) / (_slewend - _slewstart);
                if (f < 1)
                {
                    Ra = Sky.Range24(_fromra + Sky.Range12(_tora - _fromra) * f);
                    Dec = _fromdec + (_todec - _fromdec) * f;
                    return;
                }
                Slewing = false;
                Ra = _tora;
                Dec = _todec;
                AtPark = _parking;
                if (_parking) Tracking = false;
                dt = t - _slewend;
            }
            if (!Tracking) Ra += dt * Sky.SiderealPerSolar / 3600;
            Ra = Sky.Range24(Ra - AxisRa * dt / 15 + RaRate * dt / 3600);
            Dec += AxisDec * dt * DecSign;
        }

        /// <summary>The declination axis runs the other way once the mount has flipped to the west of the meridian.</summary>
        private static int DecSign => Side == PierSide.pierEast ? -1 : 1;

        public static void StartSlew(double ra, double dec, bool park)
        {
            _fromra = Ra;
            _fromdec = Dec;
            _tora = Sky.Range24(ra);
            _todec = dec;
            _parking = park;
            _slewstart = Now;
            _slewend = Now + 1 + Math.Max(Math.Abs(Sky.Range12(_tora - Ra)) * 15, Math.Abs(dec - Dec)) / SlewRate;
            Slewing = true;
            AtPark = false;
            Side = Sky.Range12(Sky.LST(Longitude) - _tora) >= 0 ? PierSide.pierEast : PierSide.pierWest;
        }

        public static void Pulse(GuideDirections direction, int ms)
        {
            var deg = GuideRate * ms / 1000;
            if (direction == GuideDirections.guideWest) Ra = Sky.Range24(Ra - deg / 15);
            else if (direction == GuideDirections.guideEast) Ra = Sky.Range24(Ra + deg / 15);
            else Dec += (direction == GuideDirections.guideNorth ? deg : -deg) * DecSign;
        }

        // Focuser: starts at best focus, as left focused, and moves at FocuserSpeed steps a second.
        public static int FocuserTarget = BestFocus;
        private static double _focuserfrom = FocuserTarget, _focuserstart;

        public static int FocuserPosition()
        {
            var d = FocuserTarget - _focuserfrom;
            return (int)Math.Round(Math.Abs(d) <= (Now - _focuserstart) * FocuserSpeed ? FocuserTarget : _focuserfrom + Math.Sign(d) * (Now - _focuserstart) * FocuserSpeed);
        }

        public static void MoveFocuser(int position)
        {
            _focuserfrom = FocuserPosition();
            _focuserstart = Now;
            FocuserTarget = Math.Max(0, Math.Min(MaxStep, position));
        }

        // Filter wheel: -1 while it turns, half a second a slot.
        public static readonly string[] FilterNames = { "L", "R", "G", "B", "Ha" };
        private static short _filter;
        private static double _filterarrival;
        public static short FilterPosition() => Now < _filterarrival ? (short)-1 : _filter;

        public static void MoveFilter(short position)
        {
            _filterarrival = Now + 0.5 + 0.5 * Math.Abs(position - _filter);
            _filter = position;
        }

        // Dome: the shutter takes 5 s to open.
        private static double _shutteropen = -1;
        public static ShutterState Shutter() => _shutteropen < 0 ? ShutterState.shutterClosed : Now < _shutteropen ? ShutterState.shutterOpening : ShutterState.shutterOpen;
        public static void OpenShutter() => _shutteropen = _shutteropen < 0 ? Now + 5 : _shutteropen;

        private static double Env(string name, int index, double value)
        {
            var parts = (Environment.GetEnvironmentVariable(name) ?? "").Split(',');
            return parts.Length > index && double.TryParse(parts[index], NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : value;
        }
    }
}

namespace ASCOM.Astrometry.AstroUtils
{
    internal static class Sky
    {
        public const double SiderealPerSolar = 1.00273790935, D2R = Math.PI / 180;
        public static double Range24(double h) => (h % 24 + 24) % 24;
        public static double Range12(double h) => Range24(h + 12) - 12;

        /// <summary>Local mean sidereal time (h) at a longitude (°, east positive): GMST = 18.697374558 + 24.06570982441908 D, D = days from J2000.0.</summary>
        public static double LST(double longitude) =>
            Range24(18.697374558 + 24.06570982441908 * (DateTime.UtcNow - new DateTime(2000, 1, 1, 12, 0, 0, DateTimeKind.Utc)).TotalDays + longitude / 15);

        public static double Altitude(double ra, double dec, double latitude, double longitude) =>
            Math.Asin(Math.Sin(dec * D2R) * Math.Sin(latitude * D2R) + Math.Cos(dec * D2R) * Math.Cos(latitude * D2R) * Math.Cos((LST(longitude) - ra) * 15 * D2R)) / D2R;

        /// <summary>Gnomonic projection of (ra, dec) about (ra0, dec0), all °: standard coordinates xi (east) and eta (north) in arcsec.</summary>
        public static bool Project(double ra, double dec, double ra0, double dec0, out double xi, out double eta)
        {
            double da = (ra - ra0) * D2R, d = dec * D2R, d0 = dec0 * D2R;
            var cosc = Math.Sin(d0) * Math.Sin(d) + Math.Cos(d0) * Math.Cos(d) * Math.Cos(da);
            xi = Math.Cos(d) * Math.Sin(da) / cosc / D2R * 3600;
            eta = (Math.Cos(d0) * Math.Sin(d) - Math.Sin(d0) * Math.Cos(d) * Math.Cos(da)) / cosc / D2R * 3600;
            return cosc > 0;
        }
    }
}

namespace ASCOM.Astrometry
{
    internal static class StarField
    {
        private static List<double[]> _catalogue;

        /// <summary>
        /// A frame of the sky at the mount's true pointing, north up and east left (turned 180° after a flip): stars as
        /// the seeing's Gaussian, out of focus spread into a disc with that edge whose radius grows with the focuser's
        /// distance from best focus (as a telescope's defocused star, not a wider Gaussian), sky, bias 500, shot and read noise.
        /// </summary>
        public static int[,] Render(int nx, int ny, int sx, int sy, int bin, double exposure, bool light, double gain, Random rnd)
        {
            var signal = new double[nx, ny];
            var scale = 206.265 * O.PixelSize / O.FocalLength * bin;
            var sigma = 1.2 / bin;
            var disc = Math.Abs(O.FocuserPosition() - O.BestFocus) / 24.0 / bin;
            var turn = O.Side == PierSide.pierEast ? -1 : 1;
            double cx = O.SensorWidth / 2.0 / bin - sx, cy = O.SensorHeight / 2.0 / bin - sy;
            var radius = Math.Sqrt(O.SensorWidth * O.SensorWidth + O.SensorHeight * O.SensorHeight) / 2 * scale / bin / 3600 + 0.05;
            foreach (var s in light ? Stars(O.Ra * 15, O.Dec, radius) : new List<double[]>())
            {
                if (!Sky.Project(s[0], s[1], O.Ra * 15, O.Dec, out var xi, out var eta)) continue;
                double x = cx - turn * xi / scale, y = cy - turn * eta / scale, r = Math.Ceiling(disc + 4 * sigma) + 1;
                var peak = 3e5 * Math.Pow(10, -0.4 * (s[2] - 10)) * exposure * gain / (Math.PI * disc * disc + 2 * Math.PI * sigma * (disc * Math.Sqrt(Math.PI / 2) + sigma));
                if (peak < 0.5) continue;
                for (var i = Math.Max(0, (int)(x - r)); i <= Math.Min(nx - 1, x + r); i++)
                    for (var j = Math.Max(0, (int)(y - r)); j <= Math.Min(ny - 1, y + r); j++)
                    {
                        var d = Math.Max(0, Math.Sqrt((i - x) * (i - x) + (j - y) * (j - y)) - disc);
                        signal[i, j] += peak * Math.Exp(-d * d / (2 * sigma * sigma));
                    }
            }

            var image = new int[nx, ny];
            var sky = light ? 30 * exposure * gain * bin * bin : 0;
            for (var i = 0; i < nx; i++)
                for (var j = 0; j < ny; j++)
                {
                    var v = sky + signal[i, j];
                    var noise = Math.Sqrt(-2 * Math.Log(1 - rnd.NextDouble())) * Math.Cos(2 * Math.PI * rnd.NextDouble());
                    image[i, j] = (int)Math.Max(0, Math.Min(65535, 500 + v + Math.Sqrt(v + 25) * noise));
                }
            return image;
        }

        /// <summary>Stars (ra °, dec °, magnitude) within radius (°) of (ra0, dec0).</summary>
        private static IEnumerable<double[]> Stars(double ra0, double dec0, double radius)
        {
            var path = Environment.GetEnvironmentVariable("FAST_STUB_CATALOGUE");
            var stars = string.IsNullOrEmpty(path) ? RandomSky(ra0, dec0, radius) : Catalogue(path);
            double d0 = dec0 * Sky.D2R, cosr = Math.Cos(radius * Sky.D2R);
            return stars.Where(s => Math.Sin(d0) * Math.Sin(s[1] * Sky.D2R) + Math.Cos(d0) * Math.Cos(s[1] * Sky.D2R) * Math.Cos((s[0] - ra0) * Sky.D2R) > cosr);
        }

        /// <summary>
        /// G18 tiles: a 110-byte header, then 5-byte records. FF FF FF d m starts a magnitude block (mag = (m - 16) / 10,
        /// declination high part d - 128); a star is RA in 3 bytes over 0..360° and the declination low 2 bytes over ±90°.
        /// </summary>
        private static List<double[]> Catalogue(string path)
        {
            if (_catalogue != null) return _catalogue;
            _catalogue = new List<double[]>();
            foreach (var file in Directory.Exists(path) ? Directory.GetFiles(path).Where(f => f.Contains(".290")).ToArray() : new[] { path })
            {
                var b = File.ReadAllBytes(file);
                double mag = 0, high = 0;
                for (var o = 110; o + 4 < b.Length; o += 5)
                    if (b[o] == 0xFF && b[o + 1] == 0xFF && b[o + 2] == 0xFF)
                    {
                        mag = (b[o + 4] - 16) / 10.0;
                        high = (b[o + 3] - 128) << 16;
                    }
                    else
                        _catalogue.Add(new[] { (b[o] + b[o + 1] * 256 + b[o + 2] * 65536) * 360.0 / 0xFFFFFF, (b[o + 3] + b[o + 4] * 256 + high) * 90.0 / 0x7FFFFF, mag });
            }
            return _catalogue;
        }

        /// <summary>40 random stars (magnitude 8 to 17) in each cell of 0.25° of declination and about 0.25° of RA, the same each time.</summary>
        private static IEnumerable<double[]> RandomSky(double ra0, double dec0, double radius)
        {
            const double cell = 0.25;
            for (var i = Math.Max(0, (int)((dec0 - radius + 90) / cell)); i <= Math.Min(719, (int)((dec0 + radius + 90) / cell)); i++)
            {
                var n = Math.Max(1, (int)(360 * Math.Cos((i + 0.5) * cell * Sky.D2R - Math.PI / 2) / cell));
                var w = 360.0 / n;
                var half = radius / Math.Max(1e-3, Math.Cos(Math.Min(89.9, Math.Abs(dec0) + radius) * Sky.D2R));
                var j0 = (int)Math.Floor((ra0 - half) / w);
                for (var j = j0; j <= Math.Min(j0 + n - 1, (int)Math.Floor((ra0 + half) / w)); j++)
                {
                    var k = (j % n + n) % n;
                    var r = new Random(i * 100003 + k);
                    for (var m = 0; m < 40; m++)
                        yield return new[] { (k + r.NextDouble()) * w, i * cell - 90 + r.NextDouble() * cell, 8 + 9 * Math.Pow(r.NextDouble(), 0.4) };
                }
            }
        }
    }
}
