// Stand-in for PHD2 (the guiding program) as 001_FAST/src/FASTPHD2/PHD2.cs talks to it: its JSON-RPC server on loopback TCP
// (default port 4400, one JSON object a line ending "\r\n"), answering the methods PHD2.cs sends and sending the events it
// reads. Behind it a simulated guide camera: a fixed field of stars drifting on a random walk, which guiding pulls back to
// the lock position. Clouds (a number of frames) hides the stars: guiding then reports StarLost.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FASTStubs.Servers
{
    public static class PHD2Server
    {
        const int W = 640, H = 480;
        const double Sigma = 1.5, Sky = 1000, MinMove = 0.15, Aggression = 0.7;
        /// <summary>Guide camera scale ("/px: 3.75 µm pixels at 240 mm) and guide rate (0.5 × sidereal) in px/s.</summary>
        public const double PixelScale = 206.265 * 3.75 / 240, GuideRate = 7.5 / PixelScale;
        /// <summary>Frames for which the sky stays clouded and no star is seen.</summary>
        public static int Clouds;
        public static bool Running { get; private set; }
        static readonly Dictionary<int, string> Profiles = new Dictionary<int, string> { { 1, "Simulator" }, { 2, "Guide scope" } };
        static readonly object L = new object();
        static readonly List<Stream> Clients = new List<Stream>();
        static readonly Random Rnd = new Random();
        static TcpListener _listener;
        static double[][] _stars; // x, y, peak (ADU) at no drift
        static string _state;
        static bool _calibrated, _connected, _flipped;
        static int _exposure, _profile, _frame, _calibrating, _star, _gen;
        static double _ox, _oy, _lockx, _locky, _avg, _guidestart;
        static double[] _settle; // pixels, time (s), timeout (s), start, in range since, first frame

        static double Now => (DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;

        public static void Start(int port = 4400)
        {
            lock (L)
            {
                var r = new Random(port);
                _stars = Enumerable.Range(0, 25).Select(i => new[] { 10 + r.NextDouble() * (W - 20), 10 + r.NextDouble() * (H - 20), 300 * Math.Pow(200, r.NextDouble()) }).ToArray();
                _state = "Stopped";
                _calibrated = _flipped = false;
                _connected = true;
                _exposure = 1000;
                _profile = 1;
                _frame = Clouds = 0;
                _star = -1;
                _ox = _oy = _avg = 0;
                _settle = null;
                _listener = new TcpListener(IPAddress.Loopback, port);
                _listener.Start();
                Running = true;
                new Thread(Accept) { IsBackground = true }.Start(_listener);
                new Thread(Camera) { IsBackground = true }.Start(++_gen);
            }
        }

        public static void Stop()
        {
            lock (L)
            {
                Running = false;
                _listener?.Stop();
                Clients.ForEach(c => c.Close());
                Clients.Clear();
            }
        }

        static void Accept(object l)
        {
            try
            {
                while (true)
                {
                    var c = ((TcpListener)l).AcceptTcpClient();
                    new Thread(() => Serve(c)) { IsBackground = true }.Start();
                }
            }
            catch { }
        }

        static void Serve(TcpClient c)
        {
            var s = c.GetStream();
            s.WriteTimeout = 2000;
            lock (L)
            {
                Clients.Add(s);
                Event(s, "Version", new { PHDVersion = "2.6.13", PHDSubver = "", OverlapSupport = true, MsgVersion = 1 });
                Event(s, "AppState", new { State = _state });
            }
            try
            {
                var r = new StreamReader(s, Encoding.ASCII);
                for (string q; (q = r.ReadLine()) != null;)
                    if (q.Trim() != "")
                        lock (L) Write(s, JObject.FromObject(Answer(q)));
            }
            catch { }
            lock (L) Clients.Remove(s);
            c.Close();
        }

        static void Write(Stream s, JObject o)
        {
            var b = Encoding.ASCII.GetBytes(o.ToString(Formatting.None) + "\r\n");
            try { s.Write(b, 0, b.Length); } catch { }
        }

        /// <summary>An event to one client, or to all (s null).</summary>
        static void Event(Stream s, string name, object fields = null)
        {
            var e = new JObject { ["Event"] = name, ["Timestamp"] = Math.Round(Now, 3), ["Host"] = "localhost", ["Inst"] = 1 };
            if (fields != null) e.Merge(JObject.FromObject(fields, new JsonSerializer { NullValueHandling = NullValueHandling.Ignore }));
            foreach (var c in s == null ? Clients.ToArray() : new[] { s }) Write(c, e);
        }

        // Requests come lower-cased and, for guide, with the brackets of params stripped (not valid JSON): read them by pattern.
        static string Value(string q, string key) => Regex.Match(q, "\"" + key + "\"\\s*:\\s*\\[?\\s*\"?([-\\w.+]+)").Groups[1].Value;
        static double Num(string q, string key) => double.Parse(Value(q, key), CultureInfo.InvariantCulture);

        static object Answer(string q)
        {
            int.TryParse(Regex.Match(q, "\"id\"\\s*:\\s*(\\d+)", RegexOptions.RightToLeft).Groups[1].Value, out var id);
            try { return new { jsonrpc = "2.0", result = Call(Value(q, "method"), q), id }; }
            catch (Exception e) { return new { jsonrpc = "2.0", error = new { code = 1, message = e.Message }, id }; }
        }

        static object Call(string method, string q)
        {
            switch (method)
            {
                case "get_profile": return new { id = _profile, name = Profiles[_profile] };
                case "get_profiles": return Profiles.Select(p => new { id = p.Key, name = p.Value, selected = p.Key == _profile });
                case "set_profile":
                    var p = int.Parse(Value(q, "params"));
                    if (!Profiles.ContainsKey(p)) throw new Exception("invalid profile id");
                    if (p != _profile) Halt();
                    _connected &= p == _profile;
                    _profile = p;
                    return 0;
                case "get_connected": return _connected;
                case "set_connected":
                    if (!(_connected = Value(q, "params") == "true")) Halt();
                    return 0;
                case "get_app_state": return _state;
                case "get_exposure": return _exposure;
                case "set_exposure":
                    var ms = int.Parse(Value(q, "params"));
                    if (ms <= 0) throw new Exception("invalid exposure");
                    _exposure = ms;
                    return 0;
                case "loop":
                    if (!_connected) throw new Exception("cannot loop: equipment not connected");
                    if (_state == "Stopped") _state = _star < 0 ? "Looping" : "Selected";
                    return 0;
                case "find_star": return Select(-1, -1);
                case "set_lock_position":
                    if (Value(q, "exact") == "true") { _lockx = Num(q, "x"); _locky = Num(q, "y"); }
                    else Select(Num(q, "x"), Num(q, "y"));
                    return 0;
                case "guide":
                    if (!_connected) throw new Exception("cannot guide: equipment not connected");
                    if (Value(q, "recalibrate") == "true" && _state != "Guiding") _calibrated = false;
                    if (_state == "Stopped") _state = "Looping";
                    if (_star < 0) Select(-1, -1);
                    _settle = new[] { Num(q, "pixels"), Num(q, "time"), Num(q, "timeout"), Now, -1, _frame };
                    if (_state == "Looping" || _state == "Selected")
                    {
                        if (_calibrated) Begin();
                        else
                        {
                            _state = "Calibrating";
                            _calibrating = 6;
                            Event(null, "StartCalibration", new { Mount = "Simulator" });
                        }
                    }
                    return 0;
                case "dither":
                    if (_state != "Guiding") throw new Exception("cannot dither if not guiding");
                    double a = Num(q, "amount"), dx = a * (2 * Rnd.NextDouble() - 1), dy = a * (2 * Rnd.NextDouble() - 1);
                    _lockx += dx;
                    _locky += dy;
                    Event(null, "GuidingDithered", new { dx, dy });
                    _settle = new[] { Num(q, "pixels"), Num(q, "time"), Num(q, "timeout"), Now, -1, _frame };
                    Event(null, "SettleBegin");
                    return 0;
                case "stop_capture":
                    Halt();
                    return 0;
                case "get_calibrated": return _calibrated;
                case "clear_calibration":
                    _calibrated = false;
                    return 0;
                case "flip_calibration":
                    if (!_calibrated) throw new Exception("mount is not calibrated");
                    _flipped = !_flipped;
                    Event(null, "CalibrationDataFlipped", new { Mount = "Simulator" });
                    return 0;
                case "get_calibration_data":
                    if (!_calibrated) throw new Exception("mount is not calibrated");
                    return new { xAngle = _flipped ? 180.0 : 0.0, xRate = GuideRate, xParity = "+", yAngle = 90.0, yRate = GuideRate, yParity = "+", declination = 0.0 };
                case "get_pixel_scale": return Math.Round(PixelScale, 3);
                case "get_algo_param_names": return new[] { "algorithmName", "minMove", "aggression" };
                case "save_image":
                    if (_state == "Stopped") throw new Exception("cannot save image: not capturing");
                    var f = Path.Combine(Path.GetTempPath(), "PHD2_image_" + _frame + ".fit");
                    File.WriteAllBytes(f, Frame());
                    return new { filename = f };
                case "shutdown":
                    new Thread(() => { Thread.Sleep(300); Stop(); }).Start();
                    return 0;
                default: throw new Exception("method not found");
            }
        }

        /// <summary>Selects the star nearest (x, y) within 20 px, or with x &lt; 0 the brightest unsaturated star away from the edges, and locks on it.</summary>
        static object Select(double x, double y)
        {
            if (_state == "Stopped" || Clouds > 0) throw new Exception("could not find star");
            var i = Enumerable.Range(0, _stars.Length).Where(k => Math.Abs(_stars[k][0] + _ox - W / 2.0) < W / 2.0 - 20 && Math.Abs(_stars[k][1] + _oy - H / 2.0) < H / 2.0 - 20)
                .OrderBy(k => x < 0 ? (_stars[k][2] > 40000 ? 1 : -_stars[k][2]) : Math.Pow(_stars[k][0] + _ox - x, 2) + Math.Pow(_stars[k][1] + _oy - y, 2)).DefaultIfEmpty(-1).First();
            if (i < 0 || x >= 0 && Math.Pow(_stars[i][0] + _ox - x, 2) + Math.Pow(_stars[i][1] + _oy - y, 2) > 400) throw new Exception("could not find star");
            _star = i;
            _lockx = _stars[i][0] + _ox;
            _locky = _stars[i][1] + _oy;
            if (_state == "Looping") _state = "Selected";
            Event(null, "StarSelected", new { X = Math.Round(_lockx, 2), Y = Math.Round(_locky, 2) });
            return new[] { Math.Round(_lockx, 2), Math.Round(_locky, 2) };
        }

        static void Begin()
        {
            _state = "Guiding";
            _settle[3] = _guidestart = Now;
            Event(null, "StartGuiding");
            Event(null, "SettleBegin");
        }

        static void Halt()
        {
            if (_state == "Guiding" || _state == "LostLock") Event(null, "GuidingStopped");
            if (_state != "Stopped") Event(null, "LoopingExposuresStopped");
            if (_settle != null) SettleDone(1, "guiding stopped");
            _state = "Stopped";
        }

        static void SettleDone(int status, string error)
        {
            Event(null, "SettleDone", new { Status = status, Error = error, TotalFrames = _frame - (int)_settle[5], DroppedFrames = 0 });
            _settle = null;
        }

        /// <summary>One exposure a cycle: the field drifts; looping reports the frame, calibration steps, guiding measures the selected star against the lock position and corrects.</summary>
        static void Camera(object gen)
        {
            while (true)
            {
                int ms;
                lock (L) ms = _exposure;
                Thread.Sleep(Math.Max(50, ms));
                lock (L)
                {
                    if (!Running || (int)gen != _gen) return;
                    if (_state == "Stopped") continue;
                    _frame++;
                    _ox += 0.25 * Program.Gauss(Rnd);
                    _oy += 0.25 * Program.Gauss(Rnd);
                    if (_state == "Looping" || _state == "Selected") Event(null, "LoopingExposures", new { Frame = _frame });
                    else if (_state == "Calibrating")
                    {
                        Event(null, "Calibrating", new { Mount = "Simulator", dir = _calibrating > 3 ? "West" : "North", step = 7 - _calibrating, State = "Calibrating" });
                        if (--_calibrating > 0) continue;
                        _calibrated = true;
                        _flipped = false;
                        Event(null, "CalibrationComplete", new { Mount = "Simulator" });
                        Begin();
                    }
                    else if (Clouds > 0)
                    {
                        Clouds--;
                        _state = "LostLock";
                        Event(null, "StarLost", new { Frame = _frame, Time = Math.Round(Now - _guidestart, 1), StarMass = 0, SNR = 0.0, AvgDist = Math.Round(_avg, 2), ErrorCode = 1, Status = "Star lost - low SNR" });
                    }
                    else Guide();
                }
            }
        }

        static void Guide()
        {
            _state = "Guiding";
            var s = _stars[_star];
            double ex = s[0] + _ox - _lockx, ey = s[1] + _oy - _locky, ra = _flipped ? -ex : ex, d = Math.Sqrt(ex * ex + ey * ey);
            double rg = Math.Abs(ra) < MinMove ? 0 : Aggression * ra, dg = Math.Abs(ey) < MinMove ? 0 : Aggression * ey;
            // A pulse of rg (px) in RA moves the star by -rg in x, whatever the calibration says: a flipped calibration runs away.
            _ox -= rg;
            _oy -= dg;
            _avg = 0.7 * _avg + 0.3 * d;
            Event(null, "GuideStep", new
            {
                Frame = _frame, Time = Math.Round(Now - _guidestart, 1), Mount = "Simulator", dx = Math.Round(ex, 3), dy = Math.Round(ey, 3),
                RADistanceRaw = Math.Round(ra, 3), DECDistanceRaw = Math.Round(ey, 3), RADistanceGuide = Math.Round(rg, 3), DECDistanceGuide = Math.Round(dg, 3),
                RADuration = (int)(Math.Abs(rg) / GuideRate * 1000), RADirection = rg > 0 ? "West" : "East",
                DECDuration = (int)(Math.Abs(dg) / GuideRate * 1000), DECDirection = dg > 0 ? "North" : "South",
                StarMass = (int)(2 * Math.PI * Sigma * Sigma * s[2]), SNR = Math.Round(s[2] / Math.Sqrt(Sky + 100), 2), HFD = Math.Round(2.3548 * Sigma, 2), AvgDist = Math.Round(_avg, 2)
            });
            if (_settle == null) return;
            var t = _settle;
            t[4] = d > t[0] ? -1 : t[4] < 0 ? Now : t[4];
            Event(null, "Settling", new { Distance = Math.Round(d, 2), Time = Math.Round(Now - t[3], 1), SettleTime = t[1], StarLocked = true });
            if (t[4] >= 0 && Now - t[4] >= t[1]) SettleDone(0, null);
            else if (Now - t[3] > t[2]) SettleDone(1, "timed-out waiting for guider to settle");
        }

        /// <summary>The current frame as a 16-bit FITS image (rows from y = 0): sky, the stars where the drift has put them, shot and read noise.</summary>
        static byte[] Frame()
        {
            var v = new double[W * H];
            if (Clouds == 0)
                foreach (var s in _stars)
                {
                    double x = s[0] + _ox, y = s[1] + _oy;
                    for (var j = Math.Max(0, (int)y - 8); j <= Math.Min(H - 1, (int)y + 8); j++)
                        for (var i = Math.Max(0, (int)x - 8); i <= Math.Min(W - 1, (int)x + 8); i++)
                            v[j * W + i] += s[2] * Math.Exp(-((i - x) * (i - x) + (j - y) * (j - y)) / (2 * Sigma * Sigma));
                }
            var b = new byte[W * H * 2];
            for (var k = 0; k < v.Length; k++)
            {
                var a = (int)Math.Max(0, Math.Min(65535, Sky + v[k] + Math.Sqrt(Sky + v[k] + 100) * Program.Gauss(Rnd))) ^ 0x8000;
                b[2 * k] = (byte)(a >> 8);
                b[2 * k + 1] = (byte)a;
            }
            return Program.Fits(b, "BITPIX", 16, "NAXIS", 2, "NAXIS1", W, "NAXIS2", H, "BZERO", 32768, "BSCALE", 1, "EXPTIME", _exposure / 1000.0);
        }
    }
}
