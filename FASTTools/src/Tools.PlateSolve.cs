/*
 * Holds the state of a triangle-based plate solver and turns detected image peaks into candidate
 * triangles. EncodeImageStarTriangles needs _peaks and Image set beforehand. It enumerates every
 * three-peak combination and sorts them into buckets by the integer length of the longest side. It
 * then keeps the shortest ones up to a requested count. Triangle objects are built either inline
 * or on worker threads that each fill their own list and report through a shared status list.
 * Failures are reported by returning false, with the message stored in _errormessage.
 */
using KDTreeDLL;
using Recognition.NeuralNet;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading;

namespace FASTTools
{

    /// <summary>
    /// tools class contains auxiliary methods
    /// </summary>
    public partial class Tools
    {
        #region Full summary plate solving
        public partial class PlateSolve
        {
            //Transform custom PlateSolve algorithm
            //A close approximation triangle similarity algorithm to derive paltesolving constants from
            //https://en.wikipedia.org/wiki/Triangle#Constructions
            //https://en.wikipedia.org/wiki/Triangle#Similarity_and_congruence
            //https://en.wikipedia.org/wiki/Congruence_(geometry)
            //https://en.wikipedia.org/wiki/Transformation_matrix

            #region Private parameters

            private int[] _hashCataloguecodearray;
            private int[] _hashbestfitcodearray;
            private KDTree _kdtbestfit = new KDTree(2);
            private CultureInfo _regsettings;

            private double _imagecenterX;
            private double _imagecenterY;
            private double _resolution;
            private double _initRA;
            private double _initDEC;
            /// <summary>
            /// Upper bound in pixels on the longest side of every encoded image triangle, set by
            /// EncodeImageStarTriangles together with _foundmaxdist.
            /// </summary>
            private double _maxdistance;
            private bool _foundmaxdist;
            private const int NPARTITIONS = 25; //u
            private const double PARTITIONSTEP = 0.5;//v
            private bool _cataloguestarsencodingdone;
            private readonly bool _savepeaks;
            private readonly bool _hiResImages;
            private int _trials;
            /// <summary>
            /// Triangle combinations refer to these peaks by list index, so the list must not
            /// change while triangles are being encoded.
            /// </summary>
            private List<ImageHandler.ImagePixel> _peaks;
            private List<CatalogueStar> _cataloguestars;
            private string _starcataloguepath;
            /// <summary>
            /// _decsep is the decimal separator of the constructing thread's culture, and
            /// _notdecsep is whichever of "." and "," it is not.
            /// </summary>
            private readonly string _decsep;
            private string _notdecsep;
            private string _errormessage;
            private readonly string _savepeakpath;
            private readonly string _ASTAPCataloguePath;
            private float _rafromblindsolve;
            private float _decfromblindsolve;
            private readonly Tools tools = new Tools();
            /// <summary>
            /// Combinations keeps its recursion state in fields, so the image and the catalogue
            /// each use their own instance.
            /// </summary>
            private readonly Combinations _cimage = new Combinations();
            private readonly Combinations _ccatalogue = new Combinations();
            private List<Partitions> _anglepartitions = new List<Partitions>();
            private readonly List<KDTree> _kdtCataloguePartitioned = new List<KDTree>();


            private List<HashIndex> _hashCatalogueindexing = new List<HashIndex>();
            private List<HashIndex> _hashbestfitindexing = new List<HashIndex>();
            private readonly Network _network = new Network();
            private List<ASTAPAreasStruct> _ASTAPAreas = new List<ASTAPAreasStruct>();
            private KDTree _kdtCatalogueStarsBlindSolve = new KDTree(2);
            private KDTree _kdtCatalogueQuadsBlindSolve = new KDTree(6);

            private readonly List<HashIndex> _hashCatalogueQuadsBlindSolve = new List<HashIndex>();
            private readonly KDTree _kdtImageStarsBlindSolve = new KDTree(2);
            private List<Quad> _cataloguequads = new List<Quad>();
            private List<Quad> _imagequads = new List<Quad>();
            private KDTree _kdtBlindSolveMatches = new KDTree(2);
            #endregion

            #region Public parameters

            public List<CatalogueStar> CatalogueStars = new List<CatalogueStar>();
            public List<Match> AstrometricMatches = new List<Match>();
            public List<MatchT> AstrometricMatchesT = new List<MatchT>();
            /// <summary>
            /// EncodeImageStarTriangles appends to this list and never clears it, so repeated calls
            /// accumulate triangles.
            /// </summary>
            public List<Triangle> ImageTriangles = new List<Triangle>();
            public List<Triangle> CatalogueTriangles = new List<Triangle>();
            public bool QuasiBlindPlateSolve = false;
            public double ResizeFactor = 1.0;
            public ImageHandler Image;
            public int SolveStep;
            public int PlateSolveStep;
            public bool Solved;
            public bool Resized;
            public bool FewStarsWarning;
            public AstrometricResults Astrometry;
            public Bitmap SolvingImage;



            #endregion

            #region Public methods

            /// <summary>
            /// Plate Solver object dedicated for Kepler Blind Plate Solving
            /// </summary>
            /// <param name="Network"></param>
            /// <param name="SavePeaks"></param>
            /// <param name="SavePeakPath"></param>
            public PlateSolve(Network Network, bool SavePeaks, string SavePeakPath, bool HiResImages, string ASTAPCataloguePath)
            {
                _savepeaks = SavePeaks;
                _savepeakpath = SavePeakPath;
                // The separator comes from the culture of the thread that builds the object, not
                // the thread that later uses it.
                _decsep = System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                _notdecsep = (_decsep == ".") ? "," : ".";
                _hiResImages = HiResImages;
                _ASTAPCataloguePath = ASTAPCataloguePath;
                try
                {
                    _network = Network;
                }
                catch
                {
                    _network = null;
                }
                fillASTAPAreas();
            }

            /// <summary>
            /// Leaves the readonly options at their defaults (false flags, null paths) and skips
            /// the area setup done by the other constructor.
            /// </summary>
            public PlateSolve()
            {
            }

            /// <summary>
            /// This method encodes the imaged stars into triangles using the max number peaks in an image or all available peaks in the image.
            /// WARNING: This can take a while...
            /// </summary>
            /// <param name="Parallelization"></param>
            /// <param name="MaxTriangles"></param>
            /// <returns></returns>
            public bool EncodeImageStarTriangles(int Parallelization, int MaxTriangles)
            {
                try
                {
                    // Combinations are built over the indices 0..n-1, so each combo holds three
                    // indices into _peaks. The count grows as n(n-1)(n-2)/6: 100 peaks give 161700
                    // combos. Fewer than three peaks makes ComputeCombinations return null, which
                    // ends in a false return.
                    int[] narray = new int[_peaks.Count];
                    for (int i = 0; i < narray.Length; i++) narray[i] = i;
                    List<int[]> combos = _cimage.ComputeCombinations(narray, 3);
                    if (combos == null) throw new Exception("No combinations found");

                    List<List<int[]>> triangleLengths = new List<List<int[]>>();
                    // Creates one bucket per whole pixel of longest side, from 0 up to the
                    // truncated image diagonal minus one; a 400 x 300 image gets 500 buckets.
                    for (int i = 0; i < (int)Math.Sqrt(Image.Height * Image.Height + Image.Width * Image.Width); i++) triangleLengths.Add(new List<int[]>());

                    foreach (int[] combo in combos)
                    {
                        double dist12 = tools.Distance(_peaks[combo[0]].X, _peaks[combo[0]].Y, _peaks[combo[1]].X, _peaks[combo[1]].Y);
                        double dist13 = tools.Distance(_peaks[combo[0]].X, _peaks[combo[0]].Y, _peaks[combo[2]].X, _peaks[combo[2]].Y);
                        double dist23 = tools.Distance(_peaks[combo[1]].X, _peaks[combo[1]].Y, _peaks[combo[2]].X, _peaks[combo[2]].Y);
                        // Truncation puts a triangle with sides 12.3, 30.8 and 41.9 into bucket
                        // 41.
                        int maxDist = (int)Math.Max(Math.Max(dist12, dist13), dist23);
                        triangleLengths[maxDist].Add(combo);
                    }
                    // combos is reused below to hold only the selected triangles.
                    combos.Clear();

                    int totalCTriangles = 0;
                    int loops = 0;
                    // Buckets are taken whole, from the shortest upward, until the running total
                    // reaches MaxTriangles, so the result can exceed it; the last bucket is never
                    // taken. With MaxTriangles 1000 and totals of 980 after bucket 40 and 1030
                    // after bucket 41, the loop stops with loops at 42.
                    for (loops = 0; totalCTriangles < MaxTriangles && loops < triangleLengths.Count - 1; loops++)
                    {
                        totalCTriangles += triangleLengths[loops].Count;
                        combos.AddRange(triangleLengths[loops]);
                    }
                    // loops is one past the last bucket taken, so every kept triangle's longest
                    // side is below _maxdistance (below 42 in the example above).
                    _maxdistance = loops;
                    _foundmaxdist = true;

                    List<Thread> threads = new List<Thread>();
                    // Sets the slice size for the worker threads: 250000 combos and
                    // Parallelization 4 give 62500 per slice and four threads, while 250001 combos
                    // add a fifth slice holding one combo. A Parallelization of zero throws here,
                    // and the catch turns that into false.
                    int stepsize = combos.Count / Parallelization;
                    List<List<Triangle>> TriangleList = new List<List<Triangle>>();
                    List<int> status = new List<int>();
                    int step = 0;

                    // With fewer than 100000 selected combos, triangles are built on the calling
                    // thread in one batch covering indices 0 to Count-1 inclusive.
                    if (combos.Count < 100000)
                    {
                        TriangleList.Add(new List<Triangle>());
                        status.Add(0);
                        generateTriangles(TriangleList[0], combos, 0, combos.Count - 1, _maxdistance, true, status, step);
                    }
                    else
                    {
                        for (int i = 0; i < combos.Count; i += stepsize)
                        {
                            if (i >= combos.Count) break;

                            status.Add(0);
                            TriangleList.Add(new List<Triangle>());
                            // Each worker gets its own output list and its own status slot, both
                            // indexed by step.
                            List<Triangle> batch = TriangleList[TriangleList.Count - 1];
                            // start, end and currentStep are copied into per-iteration locals, so
                            // each lambda keeps its own slice rather than the loop variables'
                            // later values.
                            int start = i;
                            int end = (i + stepsize - 1) > combos.Count ? combos.Count - 1 : i + stepsize - 1;
                            int currentStep = step;
                            Thread t = new Thread(() => generateTriangles(batch, combos, start, end, _maxdistance, true, status, currentStep));

                            threads.Add(t);
                            t.Start();
                            Thread.Sleep(50);
                            step++;
                        }

                        bool alldone = false;
                        Stopwatch sw = new Stopwatch();
                        sw.Start();

                        // Polls every 50 ms. A status of -1 aborts with an exception, 0 means a
                        // worker is still running, and any other value counts as finished. The
                        // whole wait is limited to 30 seconds, after which an exception ends the
                        // call.
                        while (!alldone)
                        {
                            alldone = true;
                            for (int i = 0; i < status.Count; i++)
                            {
                                if (status[i] == -1)
                                    throw new Exception("Paralelization error occured");
                                if (status[i] == 0)
                                    alldone = false;
                            }
                            Thread.Sleep(50);
                            if (sw.ElapsedMilliseconds >= 30 * 1000)
                                throw new Exception("Paralelization error occured");
                        }
                        sw.Stop();

                    }

                    // Batches are merged in slice order, so ImageTriangles follows the order of
                    // the selected combos.
                    foreach (List<Triangle> TriangleBatch in TriangleList)
                    {
                        foreach (Triangle Triangle in TriangleBatch)
                            ImageTriangles.Add(Triangle);
                    }
                    
                    if (ImageTriangles.Count == 0)
                        throw new Exception("No image triangles found");

                    return true;
                }
                catch (Exception ex)
                {
                    // Every failure, including index and thread-count errors, ends here: the
                    // message is kept in _errormessage and the method returns false.
                    _errormessage = ex.Message;
                    return false;
                }
            }



            #endregion



        }
        #endregion

    }
}
