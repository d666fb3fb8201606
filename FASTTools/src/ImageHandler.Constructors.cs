/*
 * Reads catalogue stars from binary .290 tile files around a sky position and projects them to X/Y
 * with a WCS. It also converts pixel positions to RA/DEC through astrometric coefficients, builds
 * ImageHandler instances from several image sources and writes 16-bit FITS files with a custom
 * header. readStarG18Catalogue filters _ASTAPAreas by the search box, decodes the tiles of the
 * matching areas, then cuts, sorts and projects the stars. The constructors that take pixel arrays
 * fill OriginalImage with doubles (short input mapped into [0, 1)), keep a copy in _imagebup and
 * compute Mean and Sigma. The FITS-file constructor instead fills ImageArray with raw rows.
 * CustomWriteFIT has nom.tam.fits write the header, then rebuilds the file with the pixel bytes
 * and block padding appended.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Recognition.NeuralNet;
using FreeImageAPI;
using nom.tam.fits;
using KDTreeDLL;

namespace FASTTools
{
    public partial class Tools
    { 
        public partial class PlateSolve
        {
            #region private functions
            /// <summary>
            /// Returns catalogue stars inside a box of ±Radius degrees in DEC and the matching RA
            /// half-width around (RA, DEC), brighter than MaxMagnitude, sorted brightest first, cut
            /// to MaxStars and given Xwcs/Ywcs from a WCS built on (RA, DEC). Any exception makes
            /// it return null rather than a partial list, so callers must check for null.
            /// </summary>
            private List<CatalogueStar> readStarG18Catalogue(double DEC, double RA, double Radius, double MaxMagnitude, int MaxStars)
            {
                try
                {
                    List<CatalogueStar> result = new List<CatalogueStar>();

                    // RA half-width of the search box, taken from tools.ReverseAngularSeparation
                    // for this DEC and Radius; the RA cut uses it instead of Radius itself.
                    double ReverseAngularSeparationfDEC = tools.ReverseAngularSeparation(DEC, Radius);

                    double RAfrom = RA - ReverseAngularSeparationfDEC;
                    double RAto = RA + ReverseAngularSeparationfDEC;

                    // Wraps both ends into [0, 360). Example: RA 359 with half-width 3 gives
                    // RAfrom 356 and RAto 2, and RAfrom > RAto then marks a box that crosses RA 0.
                    if (RAfrom < 0) RAfrom += 360.0;
                    if (RAto >= 360.0) RAto -= 360.0;

                    // Keeps areas whose DEC span overlaps [DEC - Radius, DEC + Radius]; partial
                    // overlap is enough, the area need not lie inside.
                    List<ASTAPAreasStruct> FilteredASTAPAreas = _ASTAPAreas.Where(a => (a.DECTo    >= (DEC - Radius))   &&
                                                                                       (a.DECFrom  <= (DEC + Radius))).ToList();

                    // A wrapped box is split into [RAfrom, 360) and [0, RAto], and areas
                    // overlapping either half are kept. With RAfrom 356 and RAto 2, an area
                    // spanning 350 to 358 matches the first half and one spanning 0 to 5 the
                    // second.
                    if (RAfrom > RAto)
                    {
                        // Upper end of the first half and lower end of the second half, just
                        // inside 360 and 0.
                        double RAtotmp = 359.999999;
                        double RAfromtmp = 0.000001;

                        List<ASTAPAreasStruct> DECAreas = FilteredASTAPAreas;
                        FilteredASTAPAreas = DECAreas.Where(a => ((a.RATo >= RAfrom) && (a.RAFrom <= RAtotmp)) ).ToList();
                        // Areas matching both ranges are added to the list a second time; the
                        // GroupBy below keeps one entry per ID.
                        FilteredASTAPAreas.AddRange(DECAreas.Where(a => ((a.RATo >= RAfromtmp) && (a.RAFrom <= RAto))).ToList());
                    }
                    else
                    {
                        // Unwrapped box: a plain overlap test of each area's RA span with [RAfrom,
                        // RAto].
                        FilteredASTAPAreas = FilteredASTAPAreas.Where(a => ((a.RATo >= RAfrom) && (a.RAFrom <= RAto))).ToList();
                    }

                    // Groups by area ID and keeps the first entry of each group, so an area
                    // listed twice is reduced to one entry.
                    FilteredASTAPAreas = FilteredASTAPAreas.GroupBy(a => a.ID).Select(a => a.First()).ToList();

                    foreach (ASTAPAreasStruct area in FilteredASTAPAreas)
                    {
                        // Lists every file in _ASTAPCataloguePath and keeps names containing an
                        // underscore followed by the area code; the directory listing is repeated
                        // for each area.
                        List<string> TileList = Directory.GetFiles(_ASTAPCataloguePath).ToList();

                        TileList = TileList.Where(f => f.Contains(String.Format("_{0}", area.Code))).ToList();

                        // CodeTile is 2^16 and CodeTile1 is 2^24; CodeTile90 is 2^16 * 128 = 2^23
                        // = 8388608. These scale the packed RA and DEC integers below.
                        int CodeTile = 0x10000;
                        int CodeTile1 = 0x1000000;

                        int CodeTile90 = CodeTile * 128;

                        // IDstar restarts at 0 for each area, so IDs are numbered within one area
                        // and can repeat across areas; within an area it keeps counting across its
                        // tiles.
                        int IDstar = 0;

                        // Only files whose names contain .290 are decoded.
                        foreach(string TileName in TileList.Where(f => f.Contains(".290")))
                        {
                            byte[] bytes = File.ReadAllBytes(TileName);

                            // Records start at byte 110 and are 5 bytes long. A record beginning
                            // with three 0xFF bytes sets the magnitude and the DEC high part for
                            // the star records after it; every other record is a star.
                            int offset = 110;
                            int coefficient = 0;
                            double mag = 0;

                            while (offset < bytes.Length)
                            {
                                // Stops reading this tile once the current group magnitude is
                                // above MaxMagnitude, so all records after that group header are
                                // skipped.
                                if (mag > MaxMagnitude) break;

                                if (bytes[offset] == 0xFF && bytes[offset + 1] == 0xFF && bytes[offset + 2] == 0xFF)
                                {
                                    // Magnitude is (byte 4 - 16) / 10, so byte 116 gives 10.0. The
                                    // DEC high part is (byte 3 - 128) shifted left 16 bits and
                                    // keeps its sign: byte 129 gives 65536, byte 127 gives -65536.
                                    mag = ((double)bytes[offset + 4] - 16) / 10;
                                    coefficient = bytes[offset + 3] - 128;
                                    coefficient = coefficient << 16;
                                }
                                else
                                {
                                    CatalogueStar star = new CatalogueStar();

                                    // RA is a 24-bit little-endian integer from bytes 0 to 2,
                                    // scaled so that 2^24 - 1 maps to 360 degrees; bytes 00 00 80
                                    // give 8388608, about 180.00001 degrees.
                                    int x1 = bytes[offset + 0];
                                    int x2 = bytes[offset + 1] * 256;
                                    int x3 = bytes[offset + 2] * CodeTile;

                                    star.RA = x1 + x2 + x3;
                                    star.RA = star.RA * (360.0 / ((double)CodeTile1 - 1.0));

                                    // DEC is bytes 3 and 4 read as a 16-bit value plus the group's
                                    // high part, scaled so that 2^23 - 1 maps to 90 degrees; a
                                    // total of 4194304 gives about 45 degrees, and a negative high
                                    // part gives southern declinations.
                                    int y1 = bytes[offset + 3];
                                    int y2 = bytes[offset + 4] * 256;

                                    star.DEC = (y1 + y2 + coefficient) * 90.0 / ((double)CodeTile90 - 1.0);
                                    star.Magnitude = mag;
                                    star.ID = (IDstar++).ToString();

                                    result.Add(star);
                                }
                                // Every record, header or star, takes 5 bytes.
                                offset += 5;
                            }
                        }
                    }

                        // The strict < drops stars whose group magnitude equals MaxMagnitude,
                        // which the tile loop still read.
                        result = result.Where(c => c.Magnitude < MaxMagnitude).ToList();

                    // Cuts stars to the exact box with open bounds; in the wrapped case RA must be
                    // above RAfrom or below RAto. With RAfrom 356 and RAto 2, RA 358 and RA 1 pass
                    // and RA 10 does not.
                    if (RAfrom < RAto)  result = result.Where(c => c.RA > RAfrom && c.RA < RAto && c.DEC > DEC - Radius && c.DEC < DEC + Radius).ToList();
                    else       result = result.Where(c => (c.RA > RAfrom || c.RA < RAto) && c.DEC > DEC - Radius && c.DEC < DEC + Radius).ToList();

                    // Lowest magnitude (brightest) first; Take returns fewer than MaxStars when
                    // fewer remain.
                    result = result.OrderBy(c => c.Magnitude).Take(MaxStars).ToList();

                    // The matrix arguments use a 180 degree angle and DELTA of one arcsecond in
                    // degrees: cos gives -1 and sin about 1.2e-16, so they are about (-DELTA, 0,
                    // 0, -DELTA), followed by 0, 0 and the search centre RA and DEC.
                    WCS wcs = new WCS();
                    double DELTA = 1.0 / 3600.0;
                    double rasep = Math.PI / 180.0;

                    wcs.ComputeParameteres(DELTA * Math.Cos(180.0 * rasep), DELTA * Math.Sin(180.0 * rasep), -DELTA *
                                           Math.Sin(180.0 * rasep), DELTA * Math.Cos(180.0 * rasep), 0.0, 0.0, RA, DEC);

                    foreach (var star in result)
                    {
                        PolarCoordinates polar = new PolarCoordinates();
                        RectangularCoordinates rt = new RectangularCoordinates();

                        polar.RA = star.RA;
                        polar.DEC = star.DEC;

                        // Each star's X/Y comes from this WCS, which is built from the search
                        // centre and not from any image.
                        rt = wcs.FromRADECToXY(polar);

                        // Obtain CCD coordinates X Y from wcs
                        star.Xwcs = rt.X;
                        star.Ywcs = rt.Y;
                    }

                    // Clears the CatalogueStars list; the decoded stars are only returned, not
                    // stored there.
                    CatalogueStars.Clear();

                    return result;
                }
                catch (Exception)
                {
                    // Any failure, such as an unreadable directory or tile, returns null.
                    return null;
                }
            }
            #endregion private functions
            #region public functions

            /// <summary>
            /// Maps pixel (X, Y) through the affine coefficients Sx and Sy (two factors and an
            /// offset each) to the intermediate X/Y that Astrometry.W turns into RA/DEC. Example:
            /// Sx = {2, 0, 5}, Sy = {0, 2, -1} and pixel (10, 20) give (25, 39). Returns null on
            /// any exception, including a null Astrometry or coefficient arrays shorter than three.
            /// </summary>
            public static PolarCoordinates FromXYToRADEC(double X, double Y, AstrometricResults Astrometry)
            {
                try
                {
                    double rax = X * Astrometry.Sx[0] + Y * Astrometry.Sx[1] + Astrometry.Sx[2];
                    double decx = X * Astrometry.Sy[0] + Y * Astrometry.Sy[1] + Astrometry.Sy[2];

                    RectangularCoordinates rt = new RectangularCoordinates();
                    rt.X = rax; rt.Y = decx;
                    return Astrometry.W.FromXYToRADEC(rt);
                }
                catch
                {
                    return null;
                }
            }
            #endregion public functions
            #region Inner classes

            public partial class ImageHandler
            {
                #region Declaration
                /// <summary>
                /// Default 3x3 kernel weights with centre 5; the short[][] constructor with flags
                /// always overwrites it, either with the given matrix or with a centre-7 kernel.
                /// </summary>
                private readonly double[,] _blurMatrix = { { 1, 1, 1 }, { 1, 5, 1 }, { 1, 1, 1 } };

                private const double RESFACTOR = 206.3;


                public double X = 0; 
                public double Y = 0;

                /// <summary>
                /// Copy of OriginalImage made by the pixel-array constructors; it holds its own row
                /// arrays, so later writes into OriginalImage leave it unchanged.
                /// </summary>
                private readonly double[][] _imagebup;

                private double[][] _imageresizedstretched;

                private FIBITMAP _imageFIB;

                private KDTree kdTreePeaks;

                private Header _header;

                private Fits fits;

                private Network _network;

                public int Width, Height;
                public double Mean, Sigma;

                public ImagePixel MinPixel = new ImagePixel(); public ImagePixel MaxPixel = new ImagePixel(); public List<ImagePixel> Peaks = new List<ImagePixel>();
                public List<ImagePixel> RestrictedPeaks = new List<ImagePixel>();
                public List<HeaderData> ImageHeader = new List<HeaderData>();

                /// <summary>
                /// Holds the raw rows read by the FITS-file constructor; the other constructors
                /// leave its single element null.
                /// </summary>
                public System.Array[] ImageArray = new Array[1];
                public List<ClusterClass> Clusters = new List<ClusterClass>();

                private readonly List<BusyAreaClass> _busyAreas = new List<BusyAreaClass>();

                private readonly List<HashIndex> _hashpeakindexing = new List<HashIndex>();

                private readonly Tools bitmapConverter = new Tools();

                public Bitmap SolvingImage;

                public string ExceptionMessage;

                #endregion Declaration

                #region Constructors
                /// <summary>
                /// Rows arrive as Array objects that must each be short[], or the cast throws. All
                /// rows are taken to be as long as row 0, since Width, Mean and Sigma use
                /// Image[0].Length.
                /// </summary>
                public ImageHandler(Array[] Image, Network Network)
                {
                    // Min starts above and max below the [0, 1) range of the normalized pixels, so
                    // any pixel lies below the min and above the max.
                    MinPixel.Value = 1;
                    MaxPixel.Value = 0;

                    OriginalImage = new double[Image.Length][]; _imagebup = new double[Image.Length][];

                    Height = Image.Length;
                    Width = Image[0].Length;

                    double sum = 0;

                    for (int j = 0; j < Image.Length; j++)
                    {
                        OriginalImage[j] = new double[Image[j].Length];
                        _imagebup[j] = new double[Image[j].Length];

                        short[] shortimage = (short[])Image[j];

                        for (int i = 0; i < Image[j].Length; i++)
                        {
                            // Shifts signed 16-bit values to unsigned and scales them into [0, 1):
                            // -32768 gives 0, 0 gives 0.5 and 32767 gives about 0.99998.
                            OriginalImage[j][i] = (Convert.ToDouble(shortimage[i]) + 32768.0) / 65536.0;

                            if (OriginalImage[j][i] < 0)
                            {
                                break;
                            }
                            _imagebup[j][i] = OriginalImage[j][i];
                            sum += OriginalImage[j][i];
                        }
                    }

                    Mean = (sum / (Image.Length * Image[0].Length));

                    double sumSigma = 0;

                    for (int j = 0; j < Image.Length; j++)
                    {
                        for (int i = 0; i < Image[j].Length; i++)
                            sumSigma += (OriginalImage[j][i] - Mean) * (OriginalImage[j][i] - Mean);
                    }

                    // Sigma is the sample standard deviation with divisor n - 1; a one-pixel image
                    // gives 0/0, which is NaN.
                    Sigma = Math.Sqrt(sumSigma / (Image.Length * Image[0].Length - 1));

                    _network = Network;
                }

                /// <summary>
                /// Keeps only a centred square whose area is ImagePercentage of the full frame. Its
                /// side otw must not exceed the shorter image side, or the row and column indices
                /// run past the input.
                /// </summary>
                public ImageHandler(short[][] Image, double ImagePercentage, Network Network)
                {
                    MinPixel.Value = 1;
                    MaxPixel.Value = 0;

                    Height = Image.Length;
                    Width = Image[0].Length;

                    // Example: 4000 x 3000 with 0.25 gives otw = sqrt(3,000,000) = 1732, startx =
                    // 1134 and starty = 634.
                    int otw = (int)Math.Sqrt((double)Width * (double)Height * ImagePercentage);
                    int startx = (Width - otw) / 2;
                    int starty = (Height - otw) / 2;

                    OriginalImage = new double[otw][]; _imagebup = new double[otw][];

                    // From here Width and Height describe the square crop, not the input.
                    Width = otw; Height = Width;

                    double sum = 0;

                    for (int j = starty; j < starty + otw; j++)
                    {
                        OriginalImage[j - starty] = new double[otw];
                        _imagebup[j - starty] = new double[otw];

                        for (int i = startx; i < startx + otw; i++)
                        {
                            OriginalImage[j - starty][i - startx] = (Convert.ToDouble(Image[j][i]) + 32768.0) / 65536.0;
                            _imagebup[j - starty][i - startx] = OriginalImage[j - starty][i - startx];

                            sum += OriginalImage[j - starty][i - startx];
                        }
                    }

                    Mean = (sum / (Width * Height));

                    double sumSigma = 0;

                    for (int j = 0; j < OriginalImage.Length; j++)
                    {
                        for (int i = 0; i < OriginalImage[j].Length; i++)
                            sumSigma += (OriginalImage[j][i] - Mean) * (OriginalImage[j][i] - Mean);
                    }

                    Sigma = Math.Sqrt(sumSigma / (Width * Height - 1));

                    _network = Network;
                }

                /// <summary>
                /// Converts short rows like the Array[] constructor, then can resize and denoise
                /// before Sigma is computed.
                /// </summary>
                public ImageHandler(short[][] Image, Network Network, bool ApplyDenoise = false, bool Rescale = false, double[,] BlurMatrix = null)
                {
                    // A given BlurMatrix replaces the default; otherwise a kernel with centre 7 is
                    // used instead of the field's centre-5 kernel.
                    if (BlurMatrix != null) _blurMatrix = BlurMatrix;
                    else
                    {
                        _blurMatrix = new double[3, 3];
                        _blurMatrix[0, 0] = 1; _blurMatrix[0, 1] = 1; _blurMatrix[0, 2] = 1;
                        _blurMatrix[1, 0] = 1; _blurMatrix[1, 1] = 7; _blurMatrix[1, 2] = 1;
                        _blurMatrix[2, 0] = 1; _blurMatrix[2, 1] = 1; _blurMatrix[2, 2] = 1;
                    }

                    MinPixel.Value = 1;
                    MaxPixel.Value = 0;

                    OriginalImage = new double[Image.Length][]; _imagebup = new double[Image.Length][];

                    Height = Image.Length;
                    Width = Image[0].Length;

                    double sum = 0;

                    for (int j = 0; j < Image.Length; j++)
                    {
                        OriginalImage[j] = new double[Image[j].Length];
                        _imagebup[j] = new double[Image[j].Length];

                        for (int i = 0; i < Image[j].Length; i++)
                        {
                            OriginalImage[j][i] = (Convert.ToDouble(Image[j][i]) + 32768.0) / 65536.0;
                            _imagebup[j][i] = OriginalImage[j][i];
                            sum += OriginalImage[j][i];
                        }
                    }

                    Mean = (sum / (Image.Length * Image[0].Length));

                    // Builds a FreeImage bitmap and calls Resize16bit with the current width,
                    // height, 2 and true; the pixels are then read from ImageResized and replace
                    // OriginalImage, _imagebup, Width, Height and Mean.
                    if (Rescale)
                    {
                        CreateFIBITMAP();
                        Resize16bit(OriginalImage[0].Length, OriginalImage.Length, 2, true);
                        Height = ImageResized.Length; Width = ImageResized[0].Length;
                        OriginalImage = new double[ImageResized.Length][]; _imagebup = new double[ImageResized.Length][];

                        sum = 0;

                        for (int j = 0; j < OriginalImage.Length; j++)
                        {
                            OriginalImage[j] = new double[ImageResized[j].Length];
                            _imagebup[j] = new double[OriginalImage[j].Length];

                            for (int i = 0; i < OriginalImage[j].Length; i++)
                            {
                                OriginalImage[j][i] = ImageResized[j][i];
                                _imagebup[j][i] = OriginalImage[j][i];

                                sum += OriginalImage[j][i];
                            }
                        }

                        Mean = sum / (OriginalImage.Length * OriginalImage[0].Length);
                    }

                    // Denoise errors are swallowed and the image stays as it was. Sigma below is
                    // measured after any denoising, around the Mean computed before it.
                    try
                    {
                        if (ApplyDenoise) Denoise();
                    }
                    catch
                    {
                        /* ignored */
                    }
                    double sumSigma = 0;

                    for (int j = 0; j < OriginalImage.Length; j++)
                    {
                        for (int i = 0; i < OriginalImage[j].Length; i++)
                            sumSigma += (OriginalImage[j][i] - Mean) * (OriginalImage[j][i] - Mean);
                    }

                    Sigma = Math.Sqrt(sumSigma / (OriginalImage.Length * OriginalImage[0].Length - 1));

                    _network = Network;
                }

                /// <summary>
                /// Fills only ImageArray, _header and fits from the file; OriginalImage, Width,
                /// Height, Mean and Sigma stay unset. Any error is swallowed and leaves ImageArray
                /// with its single null element.
                /// </summary>
                public ImageHandler(string Filename, Network Network)
                {
                    _network = Network;

                    try
                    {
                        // The whole file is also read as raw bytes because the pixel data is
                        // copied straight from them rather than taken from the HDU object.
                        byte[] fileBytes = File.ReadAllBytes(Filename);

                        fits = new Fits(Filename);
                        BasicHDU Hdu;
                        // Reads HDUs one at a time until an ImageHDU is reached.
                        do
                        {
                            Hdu = fits.ReadHDU();

                            if (Hdu.GetType().FullName == "nom.tam.fits.ImageHDU")
                            {
                                break;
                            }
                        } while (Hdu != null);

                        for (int NHDU = 0; NHDU < fits.NumberOfHDUs; NHDU++)
                        {
                            Hdu = fits.GetHDU(NHDU);

                            // _header ends as the header of the first ImageHDU, or of the last HDU
                            // when there is none.
                            _header = Hdu.Header;

                            if (Hdu.GetType().FullName == "nom.tam.fits.ImageHDU")
                            {
                                ImageHDU thdu = (ImageHDU)Hdu;
                                // Pixel data is taken to start right after this header, counted
                                // from the start of the file.
                                long offs = _header.Size;

                                // Axes[0] rows of Axes[1] 16-bit values; each row is copied as 2 *
                                // Axes[1] bytes.
                                ushort[][] Image = new ushort[thdu.Axes[0]][];

                                for (int i = 0; i < Image.Length; i++)
                                {
                                    Image[i] = new ushort[thdu.Axes[1]];
                                    Buffer.BlockCopy(fileBytes, (int)offs + (i * thdu.Axes[1] * 2), Image[i], 0, (thdu.Axes[1] * 2));
                                }

                                // FITS stores integers big-endian, so each value's two bytes are
                                // swapped: 0x1234 becomes 0x3412. The values stay unsigned, with
                                // no BZERO applied.
                                for (int i = 0; i < Image.Length; i++)
                                {
                                    for (int j = 0; j < Image[0].Length; j++)
                                        Image[i][j] = (ushort)(((Image[i][j] & 0x00FF) << 8) | ((Image[i][j] & 0xFF00) >>> 8));
                                }

                                ImageArray = Image;

                                break;

                            }
                        }
                    }
                    catch (Exception)
                    {
                        /* ignored */
                    }
                }

                /// <summary>
                /// Uses the caller's array as OriginalImage without copying, so later changes by
                /// the caller show in OriginalImage but not in the _imagebup copy. Values are not
                /// rescaled, and rows are read to the length of row 0.
                /// </summary>
                public ImageHandler(double[][] Image, Network Network)
                {
                    OriginalImage = Image; _imagebup = new double[OriginalImage.Length][];

                    Height = Image.Length;
                    Width = Image[0].Length;

                    double sum = 0;

                    for (int j = 0; j < OriginalImage.Length; j++)
                    {
                        _imagebup[j] = new double[OriginalImage[j].Length];
                        for (int i = 0; i < OriginalImage[0].Length; i++)
                        {
                            sum += OriginalImage[j][i];
                            _imagebup[j][i] = OriginalImage[j][i];
                        }
                    }

                    Mean = sum / (Image[0].Length * Image.Length);

                    double sumSigma = 0;

                    for (int j = 0; j < Image.Length; j++)
                    {
                        for (int i = 0; i < Image[j].Length; i++)
                            sumSigma += (OriginalImage[j][i] - Mean) * (OriginalImage[j][i] - Mean);
                    }

                    Sigma = Math.Sqrt(sumSigma / (Image.Length * Image[0].Length - 1));

                    _network = Network;
                }
                #endregion

                #region Public methods
                public Network Network
                {
                    get => _network;
                    set => _network = value;
                }

                public double[][] ImageResized { get; private set; }

                /// <summary>
                /// Set only in constructors; the rows themselves stay writable, and the double[][]
                /// constructor shares them with the caller.
                /// </summary>
                public double[][] OriginalImage { get; }

                public double[][] CroppedImage
                {
                    get;
                    private set;
                }

                /// <summary>
                /// Writes ImageArray rows as a 16-bit FITS file with BZERO 32768 and observation
                /// cards, returning true on success and false on any exception. Optional cards are
                /// left out when a double is NaN, a short is -1 or a string is empty; FILTER is
                /// always written, as 0 when empty. Width and Height are not read; the axis sizes
                /// come from ImageArray.
                /// </summary>
                public static bool CustomWriteFIT(Array[] ImageArray,
                                                  string Filename,
                                                  RightAscensionHHMMSS RightAscension,
                                                  DeclinationDDMMSS Declination,
                                                  double Exposure,
                                                  double Temperature,
                                                  double ObjectAltitude,
                                                  double FocalLength,
                                                  double PixelSizeX,
                                                  double PixelSizeY,
                                                  short BinX,
                                                  short BinY,
                                                  int Width,
                                                  int Height,
                                                  string PierSide,
                                                  string Filter,
                                                  double SiteLongitude,
                                                  double SiteLatitude,
                                                  string FrameType,
                                                  short Gain,
                                                  string CameraModel)
                {
                    // Numbers in cards are formatted with the thread culture, so a copy with '.'
                    // as decimal separator is set here and the old culture is restored on both the
                    // success and failure paths.
                    CultureInfo OldCulture = Thread.CurrentThread.CurrentCulture;

                    CultureInfo InvariantCulture = (CultureInfo)Thread.CurrentThread.CurrentCulture.Clone();
                    InvariantCulture.NumberFormat.NumberDecimalSeparator = ".";

                    Thread.CurrentThread.CurrentCulture = InvariantCulture;

                    try
                    {
                        Tools t = new();

                        // The HDU is built from a one-element short array only so the library
                        // creates a header; the real axis sizes are set later with SetNaxis and
                        // the pixels are written separately.
                        Array[] ImageSignedShort = new Array[1];
                        ImageSignedShort[0] = new short[1];

                        BasicHDU Hdu1 = FitsFactory.HDUFactory(ImageSignedShort);

                        nom.tam.fits.Fits F = new();

                        // BZERO 32768 with BSCALE 1 is the FITS convention for storing unsigned
                        // 16-bit data as signed integers.
                        Hdu1.AddValue("BZERO", 32768.0, "");
                        Hdu1.AddValue("BSCALE", 1.0, "");

                        F.AddHDU(Hdu1);

                        if (RightAscension != null)
                        {
                            HeaderCard hc55 = new("OBJCTRA", RightAscension.HH.ToString("00") + " " +
                                RightAscension.MM.ToString("00") + " " + ((int)RightAscension.SS).ToString("00"), "Plate Center Right Ascension J2000");
                            _ = F.GetHDU(0).Header.InsertCard(hc55, F.GetHDU(0).Header.NumberOfCards);
                        }

                        if (Declination != null)
                        {
                            // '+' is added only for DD above zero; a negative DD already prints
                            // its '-' through ToString("00").
                            string sign = Declination.DD > 0 ? "+" : "";
                            sign += Declination.DD.ToString("00");
                            HeaderCard hc56 = new("OBJCTDEC", sign +
                                " " + Declination.MM.ToString("00") + " " +
                                ((int)Declination.SS).ToString("00"), "Plate Center Declination J2000");
                            _ = F.GetHDU(0).Header.InsertCard(hc56, "OBJCTRA");
                        }

                        // DATE-OBS records the UTC time of this call, without fractional seconds.
                        DateTime exposurestart = DateTime.Now; exposurestart = exposurestart.ToUniversalTime();

                        string Dt = exposurestart.ToString("yyyy-MM-ddTHH:mm:ss");

                        HeaderCard hc15 = new("DATE-OBS", Dt, "YYYY-MM-DDThh:mm:ss observation start, UT");
                        _ = F.GetHDU(0).Header.InsertCard(hc15, "OBJCTDEC");

                        HeaderCard hc30 = new("EXPTIME", Exposure, "Exposure time in seconds");
                        _ = F.GetHDU(0).Header.InsertCard(hc30, "DATE-OBS");

                        if (!double.IsNaN(Temperature))
                        {
                            HeaderCard hc31 = new HeaderCard("CCD-TEMP", Temperature, "CCD temperature at start of exposure in C");
                            _ = F.GetHDU(0).Header.InsertCard(hc31, "EXPTIME");
                        }

                        if (!double.IsNaN(ObjectAltitude))
                        {
                            HeaderCard hc32 = new("OBJCTALT", ObjectAltitude, "Nominal altitude of center of image");
                            _ = F.GetHDU(0).Header.InsertCard(hc32, "CCD-TEMP");
                        }

                        if (!double.IsNaN(FocalLength))
                        {
                            HeaderCard hcx32 = new("FOCALLEN", FocalLength, "Focal Length (mm)");
                            _ = F.GetHDU(0).Header.InsertCard(hcx32, "OBJCTALT");
                        }

                        if (Gain != -1)
                        {
                            HeaderCard hc14 = new("GAIN", (int)Gain, "The gain set (if supported)");
                            _ = F.GetHDU(0).Header.InsertCard(hc14, "FOCALLEN");
                        }

                        if (PierSide != string.Empty)
                        {
                            HeaderCard hc16 = new("PIERSIDE", PierSide.ToUpper(), "Side of pier telescope is on");
                            _ = F.GetHDU(0).Header.InsertCard(hc16, "FOCALLEN");
                        }

                        if (FrameType != "")
                        {
                            HeaderCard hc17 = new("IMAGETYP", FrameType.ToUpper(), "Image Type");
                            _ = F.GetHDU(0).Header.InsertCard(hc17, "IMAGETYP");
                        }

                        if (!double.IsNaN(PixelSizeX))
                        {
                            // Pixel sizes are written multiplied by the binning: 3.76 microns at
                            // BinX 2 gives 7.52.
                            HeaderCard hc24 = new("XPIXSZ", PixelSizeX * BinX, "Pixel Width in microns (after binning)");
                            _ = F.GetHDU(0).Header.InsertCard(hc24, "PIERSIDE");
                        }

                        if (!double.IsNaN(PixelSizeY))
                        {
                            HeaderCard hc25 = new("YPIXSZ", PixelSizeY * BinY, "Pixel Height in microns (after binning)");
                            _ = F.GetHDU(0).Header.InsertCard(hc25, "XPIXSZ");
                        }

                        if (BinX != -1)
                        {
                            HeaderCard hc26 = new("XBINNING", (int)BinX, "Binning factor in width");
                            _ = F.GetHDU(0).Header.InsertCard(hc26, "YPIXSZ");
                        }

                        if (BinY != -1)
                        {
                            HeaderCard hc271 = new("YBINNING", (int)BinY, "Binning factor in height");
                            _ = F.GetHDU(0).Header.InsertCard(hc271, "XBINNING");
                        }

                        HeaderCard hc28 = new("FILTER", (Filter == "" ? 0.ToString() : Filter).ToUpper(), "Filter used when taking image");
                        _ = F.GetHDU(0).Header.InsertCard(hc28, "YBINNING");

                        // Longitude is converted from its absolute value and the sign reapplied to
                        // HH, so -71.5 is formatted from 71.5 and then HH is made negative.
                        if (!double.IsNaN(SiteLongitude))
                        {
                            RightAscensionHHMMSS hhmmsslong = new();
                            hhmmsslong = t.ConvertRAToDDMMSS(Math.Abs(SiteLongitude));
                            hhmmsslong.HH *= SiteLongitude < 0 ? -1 : 1;

                            HeaderCard hc57 = new("SITELONG", String.Format("{0} {1} {2}", hhmmsslong.HH.ToString(), hhmmsslong.MM.ToString(), ((int)hhmmsslong.SS).ToString()), "Longitude of the imaging location");
                            _ = F.GetHDU(0).Header.InsertCard(hc57, "FILTER");
                        }

                        if (!double.IsNaN(SiteLatitude))
                        {
                            DeclinationDDMMSS ddmmsslat = new();
                            ddmmsslat = t.ConvertDECToDDMMSS(SiteLatitude);

                            HeaderCard hc58 = new("SITELAT", String.Format("{0} {1} {2}", ddmmsslat.DD.ToString(), ddmmsslat.MM.ToString(), ((int)ddmmsslat.SS).ToString()), "Latitude of the imaging location");
                            _ = F.GetHDU(0).Header.InsertCard(hc58, "SITELONG");
                        }

                        if (CameraModel != string.Empty)
                        {
                            HeaderCard hc19 = new("INSTRUME", CameraModel, "Camera Model");
                            _ = F.GetHDU(0).Header.InsertCard(hc19, "SITELAT");
                        }

                        HeaderCard hc59 = new("SWCREATE", "Image Created by FAST", "Name of software that created the image");
                        _ = F.GetHDU(0).Header.InsertCard(hc59, "SWCREATE");

                        // Axis 2 is the number of rows and axis 1 the row length.
                        F.GetHDU(0).Header.SetNaxis(2, ImageArray.Length);
                        F.GetHDU(0).Header.SetNaxis(1, ImageArray[0].Length);

                        // First pass: the library writes the header together with the one-element
                        // data.
                        nom.tam.util.BufferedFile BF = new(Filename, FileAccess.ReadWrite, FileShare.ReadWrite);
                        F.Write(BF);
                        BF.Close();

                        Thread.CurrentThread.CurrentCulture = OldCulture;

                        // Second pass: the written file is read back, its first Header.Size bytes
                        // are kept, the raw in-memory bytes of each row follow, and the file is
                        // overwritten with the result. Rows must be equal-length arrays of 2-byte
                        // elements such as short[].
                        byte[] addheader = File.ReadAllBytes(Filename);

                        // endpad pads the pixel data to a multiple of 2880 bytes, the FITS block
                        // size. Example: 100 x 100 pixels is 20000 bytes; 6 full blocks are 17280,
                        // so endpad = 2880 - 2720 = 160 and data plus padding is 20160, 7 blocks.
                        // Data that is already a multiple of 2880 still gets a full 2880-byte pad.
                        int endpad = (int)Math.Floor(2 * ImageArray.Length * ImageArray[0].Length / ((double)2880)) * 2880;
                        endpad = 2880 - (2 * ImageArray.Length * ImageArray[0].Length - endpad);

                        byte[] bytes = new byte[2 * ImageArray.Length * ImageArray[0].Length + (addheader.Length / 2) + endpad];

                        Buffer.BlockCopy(addheader, 0, bytes, 0, (int)F.GetHDU(0).Header.Size);

                        for (int i = 0; i < ImageArray.Length; i++)
                            Buffer.BlockCopy(ImageArray[i], 0, bytes, (int)F.GetHDU(0).Header.Size + (i * ImageArray[0].Length * 2), ImageArray[0].Length * 2);

                        addheader = new byte[endpad];

                        // The padding bytes are all zero.
                        Buffer.BlockCopy(addheader, 0, bytes, 2 * ImageArray.Length * ImageArray[0].Length + (int)F.GetHDU(0).Header.Size, endpad);

                        // FileMode.Create truncates the first-pass file before the rebuilt bytes
                        // are written.
                        using (FileStream stream = new(Filename, FileMode.Create, FileAccess.Write))
                        {
                            stream.Write(bytes, 0, bytes.Length);
                        }

                        return true;
                    }
                    catch (Exception)
                    {
                        // Restores the culture even when the failure happened after it had already
                        // been restored.
                        Thread.CurrentThread.CurrentCulture = OldCulture;
                        return false;
                    }
                }

                #endregion public methods
            }

            #endregion Inner classes
        }
    }
}
