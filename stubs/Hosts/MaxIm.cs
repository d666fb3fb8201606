// Stand-in for MaxIm DL (COM automation: MaxIm.Application, MaxIm.CCDCamera, MaxIm.Document). Its camera and filter
// wheel are the simulated ASCOM devices (FAST.Simulator.Camera / FilterWheel); images are saved as 16-bit FITS.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using ASCOM.Astrometry.AstroUtils;
using ASCOM.DriverAccess;
using O = ASCOM.Utilities.Interfaces.Observatory;

namespace MaxIm
{
    public class Application
    {
        public bool TelescopeConnected { get; set; }
        public bool LockApp { get; set; }
        public Document Document { get; set; }
    }

    public class CCDCamera
    {
        private readonly Camera _camera = new Camera("FAST.Simulator.Camera");
        private readonly FilterWheel _wheel = new FilterWheel("FAST.Simulator.FilterWheel");
        private Document _document;
        private double _exposure;

        public bool LinkEnabled { get => _camera.Connected; set => _camera.Connected = _wheel.Connected = value; }
        public short BinX { get => _camera.BinX; set => _camera.BinX = value; }
        public short BinY { get => _camera.BinY; set => _camera.BinY = value; }
        public short StartX { get => (short)_camera.StartX; set => _camera.StartX = value; }
        public short StartY { get => (short)_camera.StartY; set => _camera.StartY = value; }
        public short NumX { get => (short)_camera.NumX; set => _camera.NumX = value; }
        public short NumY { get => (short)_camera.NumY; set => _camera.NumY = value; }
        public short CameraXSize => (short)_camera.CameraXSize;
        public short CameraYSize => (short)_camera.CameraYSize;
        public string CameraName => _camera.Description;
        public bool CoolerOn { get => _camera.CoolerOn; set => _camera.CoolerOn = value; }
        public double CoolerPower => _camera.CoolerPower;
        public double Temperature => _camera.CCDTemperature;
        public double TemperatureSetpoint { get => _camera.SetCCDTemperature; set => _camera.SetCCDTemperature = value; }
        public string[] FilterNames => _wheel.Names;
        public short Filter { get => _wheel.Position; set => _wheel.Position = value; }
        public bool ImageReady => _camera.ImageReady;
        public object ImageArray => _camera.ImageArray;
        /// <summary>
        /// Each read builds a new Application that holds only the current Document.
        /// TelescopeConnected or LockApp set through it are therefore kept nowhere, and they
        /// connect or lock nothing. MaxIm's one shared application object keeps these values and
        /// acts on them.
        /// </summary>
        public Application Application => new Application { Document = Document };
        public void AbortExposure() => _camera.AbortExposure();
        public void SaveImage(string Filename) => Document.Save(Filename);

        /// <summary>Light is 1 for a light frame; Filter is a wheel slot or a filter name.</summary>
        public void Expose(double Duration, int Light, object Filter)
        {
            var slot = Filter is string name ? Array.IndexOf(FilterNames, name) : Convert.ToInt32(Filter);
            if (slot >= 0) this.Filter = (short)slot;
            while (this.Filter == -1) Thread.Sleep(100);
            _document = null;
            _exposure = Duration;
            _camera.StartExposure(Duration, Light != 0);
        }

        /// <summary>The last image, with the FITS keys MaxIm writes from the camera, wheel and mount.</summary>
        public Document Document
        {
            get
            {
                if (_document != null || !ImageReady) return _document;
                var d = new Document { Image = (int[,])ImageArray };
                double ra, dec;
                lock (O.L)
                {
                    O.Advance();
                    d.CenterRA = O.Ra;
                    d.CenterDec = O.Dec;
                    ra = Sky.Range24(O.Ra + O.ErrRa);
                    dec = O.Dec + O.ErrDec;
                }
                var ras = (int)Math.Round(ra * 3600) % 86400;
                var decs = (int)Math.Round(Math.Abs(dec) * 3600);
                d.Keys["DATE-OBS"] = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
                d.Keys["EXPTIME"] = _exposure;
                d.Keys["CCD-TEMP"] = Temperature;
                d.Keys["XBINNING"] = BinX;
                d.Keys["YBINNING"] = BinY;
                d.Keys["XPIXSZ"] = _camera.PixelSizeX * BinX;
                d.Keys["YPIXSZ"] = _camera.PixelSizeY * BinY;
                d.Keys["FOCALLEN"] = O.FocalLength;
                d.Keys["FILTER"] = FilterNames[Filter];
                d.Keys["OBJCTRA"] = $"{ras / 3600:00} {ras / 60 % 60:00} {ras % 60:00}";
                d.Keys["OBJCTDEC"] = $"{(dec < 0 ? "-" : "+")}{decs / 3600:00} {decs / 60 % 60:00} {decs % 60:00}";
                return _document = d;
            }
        }
    }

    public class Document
    {
        internal readonly Dictionary<string, object> Keys = new Dictionary<string, object>();
        internal int[,] Image;
        public int Window { get; set; }
        public double CenterRA { get; internal set; } = double.NaN;
        public double CenterDec { get; internal set; }

        /// <summary>2 once solved, 3 when the solve failed.</summary>
        public int PinPointStatus { get; private set; }

        public object GetFITSKey(string Key) => Keys[Key];

        /// <summary>PinPoint of the stand-in: a frame of the simulated camera is solved to where the sky truly was.</summary>
        public void PinPointSolve(double RA, double Dec, double ScaleX, double ScaleY) => PinPointStatus = double.IsNaN(CenterRA) ? 3 : 2;

        public void OpenFile(string Filename)
        {
            // Only the header cards are read into Keys. The pixel data is not loaded and Image is
            // left as it was, unlike MaxIm's OpenFile, which opens the whole image.
            var header = Encoding.ASCII.GetString(File.ReadAllBytes(Filename).Take(2880 * 20).ToArray());
            for (var i = 0; i + 80 <= header.Length && !header.Substring(i, 80).StartsWith("END "); i += 80)
            {
                var card = header.Substring(i, 80);
                if (card.Substring(8, 2) != "= ") continue;
                var value = card.Substring(10).Trim();
                if (value.StartsWith("'")) Keys[card.Substring(0, 8).Trim()] = value.Substring(1, value.IndexOf('\'', 1) - 1).TrimEnd();
                else Keys[card.Substring(0, 8).Trim()] = double.TryParse(value.Split('/')[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : (object)value.Split('/')[0].Trim();
            }
        }

        /// <summary>Writes a 16-bit FITS file (BZERO 32768) with the document's keys.</summary>
        internal void Save(string filename)
        {
            int nx = Image.GetLength(0), ny = Image.GetLength(1);
            var h = new StringBuilder();
            void Card(string key, object value) => h.Append((key.PadRight(8) + "= " + (value is string s ? $"'{s,-8}'".PadRight(20)
                : value is bool b ? (b ? "T" : "F").PadLeft(20) : Convert.ToString(value, CultureInfo.InvariantCulture).PadLeft(20))).PadRight(80));
            Card("SIMPLE", true);
            Card("BITPIX", 16);
            Card("NAXIS", 2);
            Card("NAXIS1", nx);
            Card("NAXIS2", ny);
            Card("BZERO", 32768);
            Card("BSCALE", 1);
            foreach (var k in Keys) Card(k.Key, k.Value);
            h.Append("END".PadRight(80));
            h.Append(' ', (2880 - h.Length % 2880) % 2880);
            var data = new byte[(nx * ny * 2 + 2879) / 2880 * 2880];
            for (var y = 0; y < ny; y++)
                for (var x = 0; x < nx; x++)
                {
                    var v = Image[x, y] - 32768;
                    data[(y * nx + x) * 2] = (byte)(v >> 8);
                    data[(y * nx + x) * 2 + 1] = (byte)v;
                }
            File.WriteAllBytes(filename, Encoding.ASCII.GetBytes(h.ToString()).Concat(data).ToArray());
        }
    }
}
