// Stand-in for the web services FAST calls, on one HttpListener at http://127.0.0.1:<port>/ (default 8080): SIMBAD sim-id
// (FASTTools Tools.Types.cs SIMBAD.LookUp), CDS hips2fits (Tools.Types.cs MosaicBuilder.GetImage), OpenWeatherMap OneCall
// (FASTOpenWeather/OpenWeatherMapClass.cs), the Telegram Bot API (/bot<token>/getMe, sendMessage, sendPhoto as Telegram.Bot 22
// sends them for TelegramClass) and the FAST update site (Tools.cs GetUpdates: "/" lists the files of UpdateFolder, which it serves).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FASTStubs.Servers;

public static class WebServer
{
    // Telegram messages received, as "method chat_id text-or-caption"; each is also appended to TelegramLog.
    public static readonly List<string> TelegramMessages = new List<string>();
    public static string TelegramLog = Path.Combine(Path.GetTempPath(), "FASTStubs.telegram.log");
    // The update site's files. Start puts FASTSetup{UpdateVersion}.rar there when it holds no setup file.
    public static string UpdateFolder = Environment.GetEnvironmentVariable("FAST_STUB_UPDATES") ?? Path.Combine(Path.GetTempPath(), "FASTStubs.updates");
    // The version GetUpdates looks for: FAST's assembly version (FAST.csproj sets none).
    public static string UpdateVersion = Environment.GetEnvironmentVariable("FAST_STUB_VERSION") ?? "0.0.0.0";
    const double D2R = Math.PI / 180;
    static readonly Encoding Latin1 = Encoding.GetEncoding(28591);
    // Identifier (upper case, no spaces) → ICRS J2000 coordinates as SIMBAD prints them.
    static readonly Dictionary<string, string> Objects = new Dictionary<string, string>
    {
        { "M31", "00 42 44.330 +41 16 07.50" }, { "M42", "05 35 17.3 -05 23 28" },
        { "M1", "05 34 31.94 +22 00 52.2" }, { "M13", "16 41 41.634 +36 27 40.75" }, { "M51", "13 29 52.698 +47 11 42.93" },
        { "M57", "18 53 35.079 +33 01 45.03" }, { "VEGA", "18 36 56.33635 +38 47 01.2802" },
        { "POLARIS", "02 31 49.09456 +89 15 50.7923" }, { "SIRIUS", "06 45 08.91728 -16 42 58.0171" }, { "NGC1055", "02 41 45.232 +00 26 35.45" }
    };
    static HttpListener _listener;
    static int _port, _messageid;

    public static void Start(int port = 8080)
    {
        Directory.CreateDirectory(UpdateFolder);
        if (!Directory.GetFiles(UpdateFolder, "FASTSetup*.rar").Any()) File.WriteAllText(Path.Combine(UpdateFolder, "FASTSetup" + UpdateVersion + ".rar"), "FAST setup " + UpdateVersion);
        _port = port;
        _listener = new HttpListener();
        _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        _listener.Start();
        new Thread(l =>
        {
            try { while (true) { var c = ((HttpListener)l).GetContext(); ThreadPool.QueueUserWorkItem(_ => Handle(c)); } }
            catch { }
        }) { IsBackground = true }.Start(_listener);
    }

    public static void Stop() => _listener?.Close();

    static void Handle(HttpListenerContext c)
    {
        var q = c.Request.QueryString;
        var path = c.Request.Url.AbsolutePath;
        var type = "text/plain";
        byte[] body;
        try
        {
            if (path.EndsWith("/sim-id")) body = Encoding.ASCII.GetBytes(Simbad(q["Ident"]));
            else if (path.EndsWith("/hips2fits")) { body = Hips(q); type = "application/fits"; }
            else if (path.EndsWith("/onecall")) { body = Encoding.ASCII.GetBytes(Weather(D(q["lat"]), D(q["lon"]))); type = "application/json"; }
            else if (path.StartsWith("/bot")) { body = Encoding.UTF8.GetBytes(Telegram(path.Split('/').Last(), c.Request)); type = "application/json"; }
            else if (path == "/")
            {
                body = Encoding.ASCII.GetBytes("<html><body>" + string.Concat(Directory.GetFiles(UpdateFolder).Select(Path.GetFileName).Select(n => $"<a href=\"http://127.0.0.1:{_port}/{n}\">{n}</a><br>\n")) + "</body></html>");
                type = "text/html";
            }
            else body = File.ReadAllBytes(Path.Combine(UpdateFolder, Path.GetFileName(path)));
        }
        catch (Exception e)
        {
            c.Response.StatusCode = e is FileNotFoundException ? 404 : 400;
            body = Encoding.UTF8.GetBytes(path.StartsWith("/bot") ? JsonConvert.SerializeObject(new { ok = false, error_code = 400, description = e.Message }) : e.Message);
        }
        c.Response.ContentType = type;
        c.Response.ContentLength64 = body.Length;
        c.Response.OutputStream.Write(body, 0, body.Length);
        c.Response.Close();
    }

    static double D(string s) => double.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>
    /// Only the ten identifiers in Objects are known. Any other name gets the not-found reply,
    /// where SIMBAD would resolve it.
    /// </summary>
    static string Simbad(string name) => Objects.TryGetValue((name ?? "").Replace(" ", "").ToUpper(), out var c)
        ? $"C.D.S.  -  SIMBAD4  -  {DateTime.UtcNow:yyyy.MM.dd}\n\nObject {name}\n\nCoordinates(ICRS,ep=J2000,eq=2000): {c} (Optical) [ ] \n"
        : $"C.D.S.  -  SIMBAD4  -  {DateTime.UtcNow:yyyy.MM.dd}\n\n!! Identifier not found in the database : {name}\n";

    // A colour FITS image (three 8-bit planes) of width × height pixels, fov degrees across the larger side, centred on ra/dec (°) or on an object.
    static byte[] Hips(NameValueCollection q)
    {
        // The hips survey, projection and format parameters are ignored. Every reply is a
        // synthetic TAN-projected colour FITS of generated stars, whereas hips2fits cuts the
        // requested survey in the requested projection and format.
        int w = int.Parse(q["width"]), h = int.Parse(q["height"]);
        double scale = D(q["fov"]) / Math.Max(w, h), ra, dec;
        if (q["object"] == null) { ra = D(q["ra"]); dec = D(q["dec"]); }
        else
        {
            if (!Objects.TryGetValue(q["object"].Replace(" ", "").ToUpper(), out var c)) throw new Exception("object not found");
            var t = c.Split(' ');
            ra = 15 * (D(t[0]) + D(t[1]) / 60 + D(t[2]) / 3600);
            dec = (t[3][0] == '-' ? -1 : 1) * (Math.Abs(D(t[3])) + D(t[4]) / 60 + D(t[5]) / 3600);
        }
        var v = new double[3 * w * h];
        foreach (var s in SkyStars(ra, dec, scale * Math.Max(w, h)))
        {
            double da = (s[0] - ra) * D2R, d = s[1] * D2R, d0 = dec * D2R;
            var cosc = Math.Sin(d0) * Math.Sin(d) + Math.Cos(d0) * Math.Cos(d) * Math.Cos(da);
            if (cosc <= 0) continue;
            // East to the left (CD1_1 < 0), north up; rows from the bottom.
            double x = (w - 1) / 2.0 - Math.Cos(d) * Math.Sin(da) / cosc / D2R / scale, y = (h - 1) / 2.0 + (Math.Cos(d0) * Math.Sin(d) - Math.Sin(d0) * Math.Cos(d) * Math.Cos(da)) / cosc / D2R / scale;
            double peak = 250 * Math.Pow(10, -0.4 * (s[2] - 8)), sigma = 1.2 + Math.Max(0, 9 - s[2]) * 0.4;
            for (var p = 0; p < 3; p++) Program.Star(v, w, h, x, y, peak * (1 + (p - 1) * (s[3] - 0.5) * 0.6), sigma, p * w * h);
        }
        var r = new Random();
        var b = v.Select(a => (byte)Math.Max(0, Math.Min(255, 20 + a + 3 * Program.Gauss(r)))).ToArray();
        return Program.Fits(b, "BITPIX", 8, "NAXIS", 3, "NAXIS1", w, "NAXIS2", h, "NAXIS3", 3, "CTYPE1", "RA---TAN", "CTYPE2", "DEC--TAN",
            "CRPIX1", (w + 1) / 2.0, "CRPIX2", (h + 1) / 2.0, "CRVAL1", ra, "CRVAL2", dec, "CDELT1", -scale, "CDELT2", scale,
            "CD1_1", -scale, "CD1_2", 0.0, "CD2_1", 0.0, "CD2_2", scale);
    }

    // Stars (ra °, dec °, magnitude, colour 0..1) within radius (°) of ra0/dec0: 40 in each cell of 0.5° of declination by about 0.5° of RA, the same at each call.
    static IEnumerable<double[]> SkyStars(double ra0, double dec0, double radius)
    {
        const double C = 0.5;
        for (var i = Math.Max(0, (int)((dec0 - radius + 90) / C)); i <= Math.Min(359, (int)((dec0 + radius + 90) / C)); i++)
        {
            var n = Math.Max(1, (int)(360 * Math.Cos(((i + 0.5) * C - 90) * D2R) / C));
            double cw = 360.0 / n, half = Math.Abs(dec0) + radius >= 89 ? 180 : radius / Math.Cos((Math.Abs(dec0) + radius) * D2R);
            var j0 = (int)Math.Floor((ra0 - half) / cw);
            for (var j = j0; j <= Math.Min(j0 + n - 1, (int)Math.Floor((ra0 + half) / cw)); j++)
            {
                var k = (j % n + n) % n;
                var r = new Random(i * 7919 + k);
                for (var m = 0; m < 40; m++) yield return new[] { (k + r.NextDouble()) * cw, i * C - 90 + r.NextDouble() * C, 6 + 9 * Math.Pow(r.NextDouble(), 0.3), r.NextDouble() };
            }
        }
    }

    // OneCall's reply for a place: pseudo-weather, the same for a place and an hour (cloud cover from two slow waves, rain where it is overcast), and the sunrise of the day.
    static string Weather(double lat, double lon)
    {
        // The appid, units and exclude parameters are never read, so no key is required. The reply
        // holds only current.dt, sunrise, minutely precipitation, and hourly clouds and pop, far
        // fewer fields than OneCall returns.
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds(), hour = now / 3600 * 3600, minute = now / 60 * 60;
        double Clouds(long t) => Math.Round(Math.Max(0, Math.Min(100, 50 + 70 * Math.Sin(t / 3600.0 / 7 + lat) * Math.Cos(t / 3600.0 / 11 + lon))));
        double Pop(long t) => Math.Round(Math.Max(0, (Clouds(t) - 70) / 30), 2);
        var decl = -23.44 * D2R * Math.Cos(2 * Math.PI * (DateTime.UtcNow.DayOfYear + 10) / 365);
        var half = Math.Acos(Math.Max(-1, Math.Min(1, -Math.Tan(lat * D2R) * Math.Tan(decl)))) / D2R / 15;
        return JsonConvert.SerializeObject(new
        {
            lat, lon, timezone = "Etc/UTC", timezone_offset = 0,
            current = new { dt = now, sunrise = now - now % 86400 + (long)((12 - half - lon / 15) * 3600) },
            minutely = Enumerable.Range(0, 61).Select(i => minute + 60L * i).Select(t => new { dt = t, precipitation = Math.Round(Math.Max(0, Pop(t) - 0.5) * 4, 2) }),
            hourly = Enumerable.Range(0, 48).Select(i => hour + 3600L * i).Select(t => new { dt = t, clouds = Clouds(t), pop = Pop(t) })
        });
    }

    // getMe, sendMessage and sendPhoto: the fields of a JSON or multipart body (files by attach://); the reply is the Message sent.
    static string Telegram(string method, HttpListenerRequest r)
    {
        var f = new Dictionary<string, string>();
        var raw = Latin1.GetString(new BinaryReader(r.InputStream).ReadBytes((int)Math.Max(0, r.ContentLength64)));
        var ct = r.ContentType ?? "";
        if (ct.StartsWith("application/json")) foreach (var p in JObject.Parse(Encoding.UTF8.GetString(Latin1.GetBytes(raw)))) f[p.Key] = p.Value.ToString();
        else
            foreach (var part in raw.Split(new[] { "--" + ct.Split('=').Last().Trim('"') }, StringSplitOptions.None))
            {
                var m = Regex.Match(part, "name=\"?([^\";\\r\\n]+)\"?(;\\s*filename[^\\r\\n]*)?[\\s\\S]*?\\r\\n\\r\\n([\\s\\S]*)\\r\\n$");
                if (m.Success) f[m.Groups[1].Value] = m.Groups[2].Success ? m.Groups[3].Value : Encoding.UTF8.GetString(Latin1.GetBytes(m.Groups[3].Value)).Trim('"');
            }
        var bot = new JObject { ["id"] = 1000001, ["is_bot"] = true, ["first_name"] = "FAST stub bot", ["username"] = "fast_stub_bot" };
        if (method == "getMe") return new JObject { ["ok"] = true, ["result"] = bot }.ToString(Formatting.None);
        // The bot token in the path is never checked, and an unknown method gets error_code 400.
        // The Telegram Bot API answers a bad token with 401 and an unknown method with 404.
        if (method != "sendMessage" && method != "sendPhoto") throw new Exception("Not Found: method not found");
        // Any chat_id that parses as a long is accepted, including chats the bot could never
        // reach, which Telegram rejects with "chat not found".
        if (!f.TryGetValue("chat_id", out var chat) || !long.TryParse(chat, out var id)) throw new Exception("Bad Request: chat not found");
        var text = f.TryGetValue(method == "sendMessage" ? "text" : "caption", out var t) ? t : "";
        lock (TelegramMessages)
        {
            TelegramMessages.Add($"{method} {chat} {text}");
            File.AppendAllText(TelegramLog, $"{DateTime.Now:s} {method} {chat} {text}\n");
        }
        var msg = new JObject { ["message_id"] = Interlocked.Increment(ref _messageid), ["from"] = bot, ["chat"] = new JObject { ["id"] = id, ["type"] = "private" }, ["date"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds() };
        if (method == "sendMessage") msg["text"] = text;
        else
        {
            if (!f.TryGetValue("photo", out var photo) || photo.StartsWith("attach://") && !f.TryGetValue(photo.Substring(9), out photo)) throw new Exception("Bad Request: there is no photo in the request");
            int w = 0, h = 0;
            if (photo.Length > 64)
                using (var img = System.Drawing.Image.FromStream(new MemoryStream(Latin1.GetBytes(photo)))) { w = img.Width; h = img.Height; }
            // One PhotoSize is returned, at the uploaded image's own size. Telegram returns
            // several sizes of a sent photo.
            msg["photo"] = new JArray(new JObject { ["file_id"] = "photo" + _messageid, ["file_unique_id"] = "p" + _messageid, ["width"] = w, ["height"] = h, ["file_size"] = photo.Length });
            if (text != "") msg["caption"] = text;
        }
        return new JObject { ["ok"] = true, ["result"] = msg }.ToString(Formatting.None);
    }
}
