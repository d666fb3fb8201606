// Stand-in for FreeImageAPI (FreeImage .NET wrapper): 8- and 16-bit greyscale bitmaps held in pinned
// memory with bottom-up scan lines, bilinear rescale, 8-bit conversion, System.Drawing.Bitmap output,
// TIFF save (written uncompressed; the LZW flag is accepted) and unload.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace FreeImageAPI
{
    public enum FREE_IMAGE_TYPE { FIT_BITMAP, FIT_UINT16 }
    public enum FREE_IMAGE_FILTER { FILTER_BILINEAR }
    public enum FREE_IMAGE_FORMAT { FIF_TIFF }
    public enum FREE_IMAGE_SAVE_FLAGS { TIFF_LZW }

    public class FIBITMAP
    {
        internal readonly int Width, Height, Bpp, Pitch;
        internal readonly byte[] Bits;
        GCHandle _pin;

        internal FIBITMAP(int width, int height, int bpp)
        {
            Width = width; Height = height; Bpp = bpp;
            Pitch = (width * bpp / 8 + 3) & ~3;
            Bits = new byte[Pitch * height];
            _pin = GCHandle.Alloc(Bits, GCHandleType.Pinned);
        }
        ~FIBITMAP() => Release();
        internal void Release() { if (_pin.IsAllocated) _pin.Free(); }

        internal IntPtr ScanLine(int y) => Marshal.UnsafeAddrOfPinnedArrayElement(Bits, y * Pitch);

        /// <summary>Sample at column X of scan line Y (scan line 0 is the bottom row).</summary>
        internal int this[int x, int y]
        {
            get => Bpp == 16 ? BitConverter.ToUInt16(Bits, y * Pitch + 2 * x) : Bits[y * Pitch + x];
            set
            {
                if (Bpp == 16) { Bits[y * Pitch + 2 * x] = (byte)value; Bits[y * Pitch + 2 * x + 1] = (byte)(value >> 8); }
                else Bits[y * Pitch + x] = (byte)value;
            }
        }
    }

    public static class FreeImage
    {
        /// <summary>A zeroed greyscale bitmap: FIT_UINT16 (16 bpp) or FIT_BITMAP (8 bpp). The masks are not used.</summary>
        public static FIBITMAP AllocateT(FREE_IMAGE_TYPE type, int width, int height, int bpp, uint red_mask, uint green_mask, uint blue_mask)
            => new FIBITMAP(width, height, type == FREE_IMAGE_TYPE.FIT_UINT16 ? 16 : bpp);

        /// <summary>Releases the bitmap's pinned memory; the bitmap is not used afterwards.</summary>
        public static void Unload(FIBITMAP dib) => dib.Release();

        public static uint GetWidth(FIBITMAP dib) => (uint)dib.Width;
        public static uint GetHeight(FIBITMAP dib) => (uint)dib.Height;
        /// <summary>Address of scan line Y; scan lines run bottom-up, 16-bit samples are little-endian.</summary>
        public static IntPtr GetScanLine(FIBITMAP dib, int scanline) => dib.ScanLine(scanline);

        /// <summary>Resamples to Width x Height with a triangle (bilinear) filter that widens when shrinking.</summary>
        public static FIBITMAP Rescale(FIBITMAP dib, int dst_width, int dst_height, FREE_IMAGE_FILTER filter)
        {
            var tmp = new float[dib.Height, dst_width];
            for (int x = 0; x < dst_width; x++)
            {
                var (idx, wt) = Weights(x, dib.Width, dst_width);
                for (int y = 0; y < dib.Height; y++)
                    for (int k = 0; k < idx.Length; k++) tmp[y, x] += (float)(wt[k] * dib[idx[k], y]);
            }
            var res = new FIBITMAP(dst_width, dst_height, dib.Bpp);
            int max = (1 << dib.Bpp) - 1;
            for (int y = 0; y < dst_height; y++)
            {
                var (idx, wt) = Weights(y, dib.Height, dst_height);
                for (int x = 0; x < dst_width; x++)
                {
                    double v = 0;
                    for (int k = 0; k < idx.Length; k++) v += wt[k] * tmp[idx[k], x];
                    res[x, y] = (int)Math.Max(0, Math.Min(max, Math.Round(v)));
                }
            }
            return res;
        }

        static (int[], double[]) Weights(int o, int from, int to)
        {
            double scale = (double)to / from, width = Math.Max(1, 1 / scale), c = (o + 0.5) / scale - 0.5;
            int lo = Math.Max(0, (int)Math.Floor(c - width)), hi = Math.Min(from - 1, (int)Math.Ceiling(c + width));
            var idx = new int[hi - lo + 1];
            var wt = new double[idx.Length];
            double sum = 0;
            for (int i = lo; i <= hi; i++) { idx[i - lo] = i; wt[i - lo] = Math.Max(0, 1 - Math.Abs(i - c) / width); sum += wt[i - lo]; }
            for (int i = 0; i < wt.Length; i++) wt[i] /= sum;
            return (idx, wt);
        }

        /// <summary>An 8-bit greyscale copy; 16-bit samples keep their high byte.</summary>
        public static FIBITMAP ConvertTo8Bits(FIBITMAP dib)
        {
            var res = new FIBITMAP(dib.Width, dib.Height, 8);
            for (int y = 0; y < dib.Height; y++)
                for (int x = 0; x < dib.Width; x++) res[x, y] = dib.Bpp == 16 ? dib[x, y] >> 8 : dib[x, y];
            return res;
        }

        /// <summary>An 8-bit greyscale bitmap as a top-down System.Drawing.Bitmap with a grey palette.</summary>
        public static Bitmap GetBitmap(FIBITMAP dib)
        {
            var bmp = new Bitmap(dib.Width, dib.Height, PixelFormat.Format8bppIndexed);
            ColorPalette pal = bmp.Palette;
            for (int i = 0; i < 256; i++) pal.Entries[i] = Color.FromArgb(i, i, i);
            bmp.Palette = pal;
            BitmapData data = bmp.LockBits(new Rectangle(0, 0, dib.Width, dib.Height), ImageLockMode.WriteOnly, bmp.PixelFormat);
            for (int y = 0; y < dib.Height; y++)
                Marshal.Copy(dib.Bits, (dib.Height - 1 - y) * dib.Pitch, data.Scan0 + y * data.Stride, dib.Width);
            bmp.UnlockBits(data);
            return bmp;
        }

        /// <summary>Saves as a single-strip, uncompressed, little-endian greyscale TIFF (top row first).</summary>
        public static bool Save(FREE_IMAGE_FORMAT fif, FIBITMAP dib, string filename, FREE_IMAGE_SAVE_FLAGS flags)
        {
            int rowBytes = dib.Width * dib.Bpp / 8;
            using (var w = new BinaryWriter(File.Create(filename)))
            {
                w.Write(new byte[] { (byte)'I', (byte)'I', 42, 0 });
                w.Write(8u);
                ushort[] tags = { 256, 257, 258, 259, 262, 273, 277, 278, 279 };
                uint[] values = { (uint)dib.Width, (uint)dib.Height, (uint)dib.Bpp, 1, 1, 8 + 2 + 9 * 12 + 4, 1, (uint)dib.Height, (uint)(rowBytes * dib.Height) };
                w.Write((ushort)tags.Length);
                for (int i = 0; i < tags.Length; i++) { w.Write(tags[i]); w.Write((ushort)(tags[i] is 258 or 259 or 262 or 277 ? 3 : 4)); w.Write(1u); w.Write(values[i]); }
                w.Write(0u);
                for (int y = dib.Height - 1; y >= 0; y--) w.Write(dib.Bits, y * dib.Pitch, rowBytes);
            }
            return true;
        }
    }
}
