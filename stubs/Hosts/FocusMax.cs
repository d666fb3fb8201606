// Stand-in for FocusMax (COM automation: FocusMax.FocusControl). It focuses with the simulated focuser, camera and
// filter wheel (FAST.Simulator.*): it finds the brightest star, measures its half-flux diameter over a V-curve of
// real frames and moves the focuser to the vertex of the parabola through the HFD² minimum.
using System;
using System.Linq;
using System.Threading;
using ASCOM.DriverAccess;

namespace FocusMax
{
    public class FocusControl
    {
        private readonly Focuser _focuser = new Focuser("FAST.Simulator.Focuser") { Connected = true };
        private readonly Camera _camera = new Camera("FAST.Simulator.Camera") { Connected = true };
        private readonly FilterWheel _wheel = new FilterWheel("FAST.Simulator.FilterWheel") { Connected = true };
        private int _x, _y;

        public short Filter
        {
            set
            {
                _wheel.Position = value;
                while (_wheel.Position == -1) Thread.Sleep(100);
            }
        }

        public void FindStar()
        {
            var image = Expose();
            for (var i = 0; i < image.GetLength(0); i++)
                for (var j = 0; j < image.GetLength(1); j++)
                    if (image[i, j] > image[_x, _y]) { _x = i; _y = j; }
        }

        public void FocusAtStarCenter()
        {
            double best = _focuser.Position;
            foreach (var step in new[] { 200, 50 })
                for (var pass = 0; pass < 5; pass++)
                {
                    var h = Enumerable.Range(-3, 7).Select(k => { Move((int)best + k * step); return Math.Pow(HFD(), 2); }).ToArray();
                    var m = Array.IndexOf(h, h.Min());
                    best += (m - 3) * step;
                    if (m == 0 || m == 6) continue;
                    best += step * (h[m - 1] - h[m + 1]) / (2 * (h[m - 1] - 2 * h[m] + h[m + 1]));
                    break;
                }
            Move((int)Math.Round(best));
        }

        private void Move(int position)
        {
            _focuser.Move(position);
            while (_focuser.IsMoving) Thread.Sleep(50);
        }

        private int[,] Expose()
        {
            _camera.StartExposure(1, true);
            while (!_camera.ImageReady) Thread.Sleep(100);
            return (int[,])_camera.ImageArray;
        }

        /// <summary>Half-flux diameter (px) of the star found, over the median background, within 60 px of it; follows its centroid.</summary>
        private double HFD()
        {
            var image = Expose();
            int x0 = Math.Max(0, _x - 60), x1 = Math.Min(image.GetLength(0) - 1, _x + 60), y0 = Math.Max(0, _y - 60), y1 = Math.Min(image.GetLength(1) - 1, _y + 60);
            var box = (from i in Enumerable.Range(x0, x1 - x0 + 1) from j in Enumerable.Range(y0, y1 - y0 + 1) select new[] { i, j, image[i, j] }).ToArray();
            var background = box.Select(p => p[2]).OrderBy(v => v).ElementAt(box.Length / 2);
            var star = box.Select(p => new[] { p[0], p[1], p[2] - background - 3 * Math.Sqrt(background) }).Where(p => p[2] > 0).ToArray();
            double flux = star.Sum(p => p[2]), cx = star.Sum(p => p[0] * p[2]) / flux, cy = star.Sum(p => p[1] * p[2]) / flux;
            _x = (int)cx;
            _y = (int)cy;
            return 2 * star.Sum(p => Math.Sqrt((p[0] - cx) * (p[0] - cx) + (p[1] - cy) * (p[1] - cy)) * p[2]) / flux;
        }
    }
}
