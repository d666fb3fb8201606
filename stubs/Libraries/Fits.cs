// Stand-in for nom.tam.fits / nom.tam.util (CSharpFITS): reads FITS headers (HDUs) from a file and
// writes image HDUs per the FITS standard: 80-character cards, 2880-byte blocks, big-endian data.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace nom.tam.util
{
    public class BufferedFile : FileStream
    {
        public BufferedFile(string path, FileAccess access, FileShare share)
            : base(path, access == FileAccess.Read ? FileMode.Open : FileMode.OpenOrCreate, access, share) { }
    }
}

namespace nom.tam.fits
{
    public class HeaderCard
    {
        public string Key { get; }
        /// <summary>The value text (string values without quotes), or null for a card without value.</summary>
        public string Value { get; }
        public string Comment { get; }
        readonly bool _isString;

        public HeaderCard(string key, string value, string comment) : this(key, value, comment, true) { }
        public HeaderCard(string key, double value, string comment) : this(key, Number(value), comment, false) { }
        public HeaderCard(string key, int value, string comment) : this(key, value.ToString(CultureInfo.InvariantCulture), comment, false) { }
        internal HeaderCard(string key, string value, string comment, bool isString) { Key = key; Value = value; Comment = comment; _isString = isString; }

        static string Number(double v)
        {
            string s = v.ToString("R", CultureInfo.InvariantCulture);
            return s.IndexOfAny(new[] { '.', 'E', 'N', 'I' }) < 0 ? s + ".0" : s;
        }

        internal static HeaderCard Parse(string card)
        {
            string key = card.Substring(0, 8).Trim();
            if (card.Substring(8, 2) != "= ") return new HeaderCard(key, null, card.Substring(8).Trim(), false);
            string rest = card.Substring(10).TrimStart();
            if (rest.StartsWith("'"))
            {
                var sb = new StringBuilder();
                int i = 1;
                for (; i < rest.Length; i++)
                {
                    if (rest[i] != '\'') sb.Append(rest[i]);
                    else if (i + 1 < rest.Length && rest[i + 1] == '\'') sb.Append(rest[++i]);
                    else break;
                }
                int slash = rest.IndexOf('/', Math.Min(i, rest.Length));
                return new HeaderCard(key, sb.ToString().TrimEnd(), slash < 0 ? "" : rest.Substring(slash + 1).Trim(), true);
            }
            int s = rest.IndexOf('/');
            return new HeaderCard(key, (s < 0 ? rest : rest.Substring(0, s)).Trim(), s < 0 ? "" : rest.Substring(s + 1).Trim(), false);
        }

        /// <summary>The 80-character card image.</summary>
        public override string ToString()
        {
            string card = Key.PadRight(8);
            if (Value == null) card += Comment;
            else
            {
                string v = _isString ? ("'" + Value.Replace("'", "''").PadRight(8) + "'").PadRight(20) : Value.PadLeft(20);
                card += "= " + v + (string.IsNullOrEmpty(Comment) ? "" : " / " + Comment);
            }
            return card.PadRight(80).Substring(0, 80);
        }
    }

    public class Header
    {
        internal readonly List<HeaderCard> Cards = new List<HeaderCard>();
        int _cursor;

        /// <summary>Cards before END.</summary>
        public int NumberOfCards => Cards.Count;
        /// <summary>Header length in bytes, END card included, padded to whole 2880-byte blocks.</summary>
        public long Size => ((Cards.Count + 1) * 80 + 2879) / 2880 * 2880L;

        /// <summary>The next card, starting from the first; null past the last.</summary>
        public HeaderCard NextCard() => _cursor < Cards.Count ? Cards[_cursor++] : null;
        /// <summary>The first card with this key, or null.</summary>
        public HeaderCard FindCard(string key) => Cards.Find(c => c.Key == key);
        public bool InsertCard(HeaderCard card, int position) { Cards.Insert(Math.Min(position, Cards.Count), card); return true; }
        /// <summary>Inserts the card after the card named After, or at the end when there is none.</summary>
        public bool InsertCard(HeaderCard card, string after)
        {
            int i = Cards.FindIndex(c => c.Key == after);
            Cards.Insert(i < 0 ? Cards.Count : i + 1, card);
            return i >= 0;
        }
        public void SetNaxis(int axis, int dim) => AddCard(new HeaderCard("NAXIS" + axis, dim, ""));

        /// <summary>Replaces the card of the same key, or appends the card.</summary>
        internal void AddCard(HeaderCard card)
        {
            int i = Cards.FindIndex(c => c.Key == card.Key);
            if (i < 0) Cards.Add(card); else Cards[i] = card;
        }

        internal long Int(string key, long dflt) => FindCard(key) is HeaderCard c ? long.Parse(c.Value, CultureInfo.InvariantCulture) : dflt;

        /// <summary>Bytes of data after the header, before padding.</summary>
        internal long DataSize
        {
            get
            {
                long naxis = Int("NAXIS", 0), n = 1;
                if (naxis == 0) return 0;
                for (int i = 1; i <= naxis; i++) n *= Int("NAXIS" + i, 0);
                return Math.Abs(Int("BITPIX", 8)) / 8 * Int("GCOUNT", 1) * (Int("PCOUNT", 0) + n);
            }
        }

        internal void Write(Stream s)
        {
            var sb = new StringBuilder();
            foreach (var c in Cards) sb.Append(c);
            sb.Append("END".PadRight(80));
            s.Write(Encoding.ASCII.GetBytes(sb.ToString().PadRight((int)Size)), 0, (int)Size);
        }
    }

    public class BasicHDU
    {
        public Header Header { get; }
        internal BasicHDU(Header header) { Header = header; }

        public void AddValue(string key, double value, string comment) => Header.AddCard(new HeaderCard(key, value, comment));

        /// <summary>Prints the HDU's type and cards to the console.</summary>
        public void Info()
        {
            Console.WriteLine(GetType().Name);
            foreach (var c in Header.Cards) Console.WriteLine(c);
        }

        internal virtual void Write(Stream s) => throw new NotSupportedException("Only image HDUs made by FitsFactory are written");

        internal static long Pad(long n) => (n + 2879) / 2880 * 2880;
    }

    public class ImageHDU : BasicHDU
    {
        readonly Array[] _rows;
        internal ImageHDU(Header header, Array[] rows) : base(header) { _rows = rows; }

        /// <summary>Axis lengths, slowest first: Axes[0] = NAXISn, ..., Axes[n-1] = NAXIS1.</summary>
        public int[] Axes => Enumerable.Range(1, (int)Header.Int("NAXIS", 0)).Reverse().Select(i => (int)Header.Int("NAXIS" + i, 0)).ToArray();

        /// <summary>Writes the header, then the rows held big-endian, zero-padded to a 2880-byte block.</summary>
        internal override void Write(Stream s)
        {
            if (_rows == null) { base.Write(s); return; }
            Header.Write(s);
            long n = 0;
            foreach (Array row in _rows)
            {
                var b = new byte[Buffer.ByteLength(row)];
                Buffer.BlockCopy(row, 0, b, 0, b.Length);
                int size = row.Length == 0 ? 1 : b.Length / row.Length;
                if (BitConverter.IsLittleEndian) for (int i = 0; i < b.Length; i += size) Array.Reverse(b, i, size);
                s.Write(b, 0, b.Length);
                n += b.Length;
            }
            s.Write(new byte[Pad(n) - n], 0, (int)(Pad(n) - n));
        }
    }

    public static class FitsFactory
    {
        /// <summary>An image HDU for an array of rows (byte, short, int, float or double).</summary>
        public static BasicHDU HDUFactory(object data)
        {
            var rows = (Array[])data;
            var first = rows[0];
            int bitpix = first is byte[] ? 8 : first is short[] ? 16 : first is int[] ? 32 : first is float[] ? -32 : first is double[] ? -64 : throw new ArgumentException("Unsupported data type");
            var h = new Header();
            h.AddCard(new HeaderCard("SIMPLE", "T", "", false));
            h.AddCard(new HeaderCard("BITPIX", bitpix, ""));
            h.AddCard(new HeaderCard("NAXIS", 2, ""));
            h.AddCard(new HeaderCard("NAXIS1", first.Length, ""));
            h.AddCard(new HeaderCard("NAXIS2", rows.Length, ""));
            h.AddCard(new HeaderCard("EXTEND", "T", "", false));
            return new ImageHDU(h, rows);
        }
    }

    public class Fits
    {
        readonly List<BasicHDU> _hdus = new List<BasicHDU>();
        readonly byte[] _file;
        long _pos;

        public Fits() { }
        public Fits(string filename) { _file = File.ReadAllBytes(filename); }

        /// <summary>HDUs read or added so far.</summary>
        public int NumberOfHDUs => _hdus.Count;
        public void AddHDU(BasicHDU hdu) => _hdus.Add(hdu);

        /// <summary>HDU number N, reading on from the file as needed; null if the file has fewer.</summary>
        public BasicHDU GetHDU(int n)
        {
            while (_hdus.Count <= n) if (ReadHDU() == null) return null;
            return _hdus[n];
        }

        /// <summary>Reads the next HDU's header and skips its data; null at the end of the file.</summary>
        public BasicHDU ReadHDU()
        {
            if (_file == null || _pos + 2880 > _file.Length) return null;
            string first = Encoding.ASCII.GetString(_file, (int)_pos, 8);
            if (first != "SIMPLE  " && first != "XTENSION") return null;
            var h = new Header();
            for (long p = _pos; ; p += 80)
            {
                if (p + 80 > _file.Length) throw new IOException("FITS header has no END card");
                string card = Encoding.ASCII.GetString(_file, (int)p, 80);
                if (card.TrimEnd() == "END") break;
                h.Cards.Add(HeaderCard.Parse(card));
            }
            _pos += h.Size + BasicHDU.Pad(h.DataSize);
            string x = h.FindCard("XTENSION")?.Value;
            BasicHDU hdu = x == null || x == "IMAGE" ? new ImageHDU(h, null) : new BasicHDU(h);
            _hdus.Add(hdu);
            return hdu;
        }

        /// <summary>Writes every HDU to the stream and cuts the stream there.</summary>
        public void Write(Stream s)
        {
            foreach (var hdu in _hdus) hdu.Write(s);
            s.SetLength(s.Position);
            s.Flush();
        }
    }
}
