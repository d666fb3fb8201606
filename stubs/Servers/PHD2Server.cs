// Stand-in for PHD2 (the guiding program) as FAST/src/FASTPHD2/PHD2.cs talks to it: its JSON-RPC server on loopback TCP
// (default port 4400, one JSON object a line ending "\r\n"), answering the methods PHD2.cs sends and sending the events FAST
// reads. Behind it a simulated guide camera: a fixed field of stars drifting on a random walk, which guiding pulls back to
// the lock position. Clouds (a number of frames) hides the stars: guiding then reports StarLost, as for a star off the frame.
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

namespace FASTStubs.Servers;

public static class PHD2Server
{
    const int W = 640, H = 480;
    const double Sigma = 1.5, Sky = 1000, MinMove = 0.15, Aggression = 0.7;
    // Guide camera scale ("/px: 3.75 µm pixels at 240 mm) and guide rate (0.5 × sidereal) in px/s.
    public const double PixelScale = 206.265 * 3.75 / 240, GuideRate = 7.5 / PixelScale;
    public static int Clouds;
    public static bool Running { get; private set; }
    static readonly string[] Profiles = { "Simulator", "Guide scope" }; // ids 1, 2
    static readonly object L = new object();
    static readonly List<Stream> Clients = new List<Stream>();
    static readonly Random Rnd = new Random();
    static TcpListener _listener;
    static double[][] _stars; // x, y, peak (ADU) at no drift
    static string _state;
    static bool _calibrated, _connected, _flipped;
    static int _exposure, _profile, _frame, _calibrating, _star, _gen;
    static double _ox, _oy, _lockx, _locky, _avg;
    static double[] _settle; // pixels, time (s), timeout (s), start, in range since, first frame

    static double Now => (DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;

    public static void Start(int port = 4400)
    {
        lock (L)
        {
            var r = new Random(port);
            _stars = Enumerable.Range(0, 25).Select(i => new[] { 10 + r.NextDouble() * (W - 20), 10 + r.NextDouble() * (H - 20), 300 * Math.Pow(200, r.NextDouble()) }).ToArray();
            (_state, _calibrated, _flipped, _connected, _exposure, _profile, _frame, Clouds, _star, _ox, _oy, _avg, _settle) = ("Stopped", false, false, true, 1000, 1, 0, 0, -1, 0, 0, 0, null);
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
        try { for (;;) new Thread(Serve) { IsBackground = true }.Start(((TcpListener)l).AcceptTcpClient()); }
        catch { }
    }

    static void Serve(object o)
    {
        var c = (TcpClient)o;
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

    // An event to one client, or to all (s null).
    static void Event(Stream s, string name, object fields)
    {
        var e = new JObject { ["Event"] = name, ["Timestamp"] = Math.Round(Now, 3), ["Host"] = "localhost", ["Inst"] = 1 };
        e.Merge(JObject.FromObject(fields, new JsonSerializer { NullValueHandling = NullValueHandling.Ignore }));
        foreach (var c in s == null ? Clients.ToArray() : new[] { s }) Write(c, e);
    }

    // Requests come lower-cased: read them by pattern. A line that is not JSON gets a JSON-RPC parse error, as from PHD2.
    static string Value(string q, string key) => Regex.Match(q, "\"" + key + "\"\\s*:\\s*\\[?\\s*\"?([-\\w.+]+)").Groups[1].Value;
    static double Num(string q, string key) => double.Parse(Value(q, key), CultureInfo.InvariantCulture);

    static object Answer(string q)
    {
        // Only a numeric id is echoed. A string or any other id comes back as 0, whereas PHD2
        // returns the request's id as it was sent.
        int.TryParse(Regex.Match(q, "\"id\"\\s*:\\s*(\\d+)", RegexOptions.RightToLeft).Groups[1].Value, out var id);
        try { JToken.Parse(q); }
        catch (JsonReaderException) { return new { jsonrpc = "2.0", error = new { code = -32700, message = "parse error" }, id = (int?)null }; }
        try { return new { jsonrpc = "2.0", result = Call(Value(q, "method"), q), id }; }
        catch (Exception e) { return new { jsonrpc = "2.0", error = new { code = 1, message = e.Message }, id }; }
    }

    static object Call(string method, string q)
    {
        switch (method)
        {
            case "get_profile": return new { id = _profile, name = Profiles[_profile - 1] };
            case "get_profiles": return Profiles.Select((p, i) => new { id = i + 1, name = p, selected = i + 1 == _profile });
            case "set_profile":
                var p = int.Parse(Value(q, "params"));
                if (p < 1 || p > Profiles.Length) throw new Exception("invalid profile id");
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
                _exposure = int.Parse(Value(q, "params"));
                return 0;
            case "loop":
                if (!_connected) throw new Exception("equipment not connected");
                if (_state == "Stopped") _state = _star < 0 ? "Looping" : "Selected";
                return 0;
            case "find_star": return Select(-1, -1);
            case "set_lock_position":
                if (Value(q, "exact") == "true") { _lockx = Num(q, "x"); _locky = Num(q, "y"); }
                else Select(Num(q, "x"), Num(q, "y"));
                return 0;
            case "guide":
                if (!_connected) throw new Exception("equipment not connected");
                // Calibration here is only six frames of waiting, after which guiding starts. No
                // StartCalibration, Calibrating, CalibrationComplete or StartGuiding event is
                // sent, though PHD2 sends these as it calibrates and starts guiding.
                if (Value(q, "recalibrate") == "true" && _state != "Guiding") _calibrated = false;
                if (_state == "Stopped") _state = "Looping";
                if (_star < 0) Select(-1, -1);
                _settle = new[] { Num(q, "pixels"), Num(q, "time"), Num(q, "timeout"), Now, -1, _frame };
                if (_state == "Looping" || _state == "Selected")
                {
                    _state = _calibrated ? "Guiding" : "Calibrating";
                    _calibrating = 6;
                }
                return 0;
            case "dither":
                if (_state != "Guiding") throw new Exception("cannot dither if not guiding");
                // The raOnly parameter is never read, so both axes are always dithered. PHD2 moves
                // the lock position in RA alone when raOnly is true.
                _lockx += Num(q, "amount") * (2 * Rnd.NextDouble() - 1);
                _locky += Num(q, "amount") * (2 * Rnd.NextDouble() - 1);
                // Settling is reported only by the final SettleDone. PHD2 also sends a Settling
                // event on each frame while it settles, and a GuidingDithered event after a
                // dither.
                _settle = new[] { Num(q, "pixels"), Num(q, "time"), Num(q, "timeout"), Now, -1, _frame };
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
                return 0;
            case "get_calibration_data":
                if (!_calibrated) throw new Exception("mount is not calibrated");
                // The calibration data is fixed: the angles are 0° or 180° and 90°, both rates are
                // GuideRate and the declination is 0. The "which" parameter is ignored. PHD2
                // reports what its calibration actually measured for the mount or AO asked for.
                return new { xAngle = _flipped ? 180.0 : 0.0, xRate = GuideRate, xParity = "+", yAngle = 90.0, yRate = GuideRate, yParity = "+", declination = 0.0 };
            case "get_pixel_scale": return Math.Round(PixelScale, 3);
            // The axis parameter is ignored and the same three names are always returned. PHD2
            // lists the parameters of the algorithm selected for the requested axis.
            case "get_algo_param_names": return new[] { "algorithmName", "minMove", "aggression" };
            case "save_image":
                if (_state == "Stopped") throw new Exception("cannot save image: not capturing");
                var f = Path.Combine(Path.GetTempPath(), "PHD2_image_" + _frame + ".fit");
                File.WriteAllBytes(f, Frame());
                return new { filename = f };
            case "shutdown":
                new Thread(() => { Thread.Sleep(300); Stop(); }).Start();
                return 0;
            // Every failure, an unknown method included, is answered with error code 1. PHD2
            // answers an unknown method with the JSON-RPC code -32601.
            default: throw new Exception("method not found");
        }
    }

    // Locks on the star nearest (x, y) within 20 px, or (x < 0) on the brightest unsaturated star away from the edges.
    static object Select(double x, double y)
    {
        if (_state == "Stopped" || Clouds > 0) throw new Exception("could not find star");
        double D(int k) => Math.Pow(_stars[k][0] + _ox - x, 2) + Math.Pow(_stars[k][1] + _oy - y, 2);
        var i = Enumerable.Range(0, _stars.Length).Where(k => Math.Abs(_stars[k][0] + _ox - W / 2.0) < W / 2.0 - 20 && Math.Abs(_stars[k][1] + _oy - H / 2.0) < H / 2.0 - 20)
            .OrderBy(k => x < 0 ? (_stars[k][2] > 40000 ? 1 : -_stars[k][2]) : D(k)).DefaultIfEmpty(-1).First();
        if (i < 0 || x >= 0 && D(i) > 400) throw new Exception("could not find star");
        _star = i;
        _lockx = Math.Round(_stars[i][0] + _ox, 2);
        _locky = Math.Round(_stars[i][1] + _oy, 2);
        if (_state == "Looping") _state = "Selected";
        Event(null, "StarSelected", new { X = _lockx, Y = _locky });
        return new[] { _lockx, _locky };
    }

    static void Halt()
    {
        if (_settle != null) SettleDone(1, "guiding stopped");
        _state = "Stopped";
    }

    static void SettleDone(int status, string error)
    {
        Event(null, "SettleDone", new { Status = status, Error = error, TotalFrames = _frame - (int)_settle[5], DroppedFrames = 0 });
        _settle = null;
    }

    // One exposure a cycle: the field drifts; looping reports the frame, calibration takes six frames, guiding measures and corrects.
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
                else if (_state != "Calibrating" || --_calibrating == 0) Guide();
            }
        }
    }

    static void Guide()
    {
        if (_state == "Calibrating") _settle[3] = Now;
        _calibrated |= _state == "Calibrating";
        var s = _stars[_star];
        if (Clouds > 0 || Math.Abs(s[0] + _ox - W / 2.0) > W / 2.0 || Math.Abs(s[1] + _oy - H / 2.0) > H / 2.0)
        {
            Clouds = Math.Max(0, Clouds - 1);
            _state = "LostLock";
            Event(null, "StarLost", new { Frame = _frame, StarMass = 0, SNR = 0.0, AvgDist = Math.Round(_avg, 2), ErrorCode = 1, Status = "Star lost - low SNR" });
            if (_settle != null && Now - _settle[3] > _settle[2]) SettleDone(1, "timed-out waiting for guider to settle");
            return;
        }
        _state = "Guiding";
        double ex = s[0] + _ox - _lockx, ey = s[1] + _oy - _locky, ra = _flipped ? -ex : ex, d = Math.Sqrt(ex * ex + ey * ey);
        double rg = Math.Abs(ra) < MinMove ? 0 : Aggression * ra, dg = Math.Abs(ey) < MinMove ? 0 : Aggression * ey;
        // A pulse of rg (px) in RA moves the star by -rg in x, whatever the calibration says: a flipped calibration runs away.
        _ox -= rg;
        _oy -= dg;
        _avg = 0.7 * _avg + 0.3 * d;
        Event(null, "GuideStep", new
        {
            Frame = _frame, dx = Math.Round(ex, 3), dy = Math.Round(ey, 3), RADistanceRaw = Math.Round(ra, 3), DECDistanceRaw = Math.Round(ey, 3),
            RADistanceGuide = Math.Round(rg, 3), DECDistanceGuide = Math.Round(dg, 3), RADuration = (int)(Math.Abs(rg) / GuideRate * 1000), RADirection = rg > 0 ? "West" : "East",
            DECDuration = (int)(Math.Abs(dg) / GuideRate * 1000), DECDirection = dg > 0 ? "North" : "South",
            StarMass = (int)(2 * Math.PI * Sigma * Sigma * s[2]), SNR = Math.Round(s[2] / Math.Sqrt(Sky + 100), 2), HFD = Math.Round(2.3548 * Sigma, 2), AvgDist = Math.Round(_avg, 2)
        });
        // Settled once the star has stayed within pixels for time seconds; failed after timeout seconds.
        var t = _settle;
        if (t == null) return;
        t[4] = d > t[0] ? -1 : t[4] < 0 ? Now : t[4];
        if (t[4] >= 0 && Now - t[4] >= t[1]) SettleDone(0, null);
        else if (Now - t[3] > t[2]) SettleDone(1, "timed-out waiting for guider to settle");
    }

    // The current frame as a 16-bit FITS image (rows from y = 0): sky, the stars where the drift has put them, noise.
    static byte[] Frame()
    {
        var v = new double[W * H];
        foreach (var s in Clouds > 0 ? new double[0][] : _stars) Program.Star(v, W, H, s[0] + _ox, s[1] + _oy, s[2], Sigma, 0);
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
