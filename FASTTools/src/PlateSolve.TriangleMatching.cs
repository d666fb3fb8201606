using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Threading;
using nom.tam.fits;
using KDTreeDLL;
using MathNet.Numerics.LinearAlgebra;
using FreeImageAPI;
using Image = System.Drawing.Image;
using Exception = System.Exception;
using Math = System.Math;
// ReSharper disable RedundantNameQualifierInBaseOverride
// ReSharper disable ConditionIsAlwaysTrueOrFalse
// ReSharper disable RedundantToStringCall
// ReSharper disable FunctionComplexityOverflow
// ReSharper disable InvokeAsExtensionMethod
// ReSharper disable JoinDeclarationAndInitializer
// ReSharper disable RedundantNameQualifier
// ReSharper disable ConvertIfStatementToConditionalTernaryExpression
// ReSharper disable PossibleNullReferenceException
// ReSharper disable CompareOfFloatsByEqualityOperator
// ReSharper disable LocalVariableHidesMember
// ReSharper disable RedundantIfElseBlock

// ReSharper disable LoopCanBeConvertedToQuery
// ReSharper disable InconsistentNaming
// ReSharper disable UseObjectOrCollectionInitializer

namespace FASTTools
{
    public partial class Tools
    {
        public partial class PlateSolve
        {

            #region Encoding catalogue stars Triangles

            /// <summary>
            /// Encodes catalogue star triangles, after dithering
            /// </summary>
            /// <returns>true or false whether everything went OK or not</returns>
            public bool EncodeCatalogueStarTriangles(int Parallelization,
                                                     double MaxMag, double MinMag, int MaxCatStars, int MaxTriangles,
                                                     double SearchRadius, bool DistributeStars)
            {
                try
                {
                    // The index is cleared so repeated calls do not mix old hash codes into the
                    // new lookup.
                    _hashCatalogueindexing.Clear();
                    //sort stars by magnitude and take only the lowest N stars 
                    //no limit for focus stars or distribution of cat stars goes through special function

                    if (DistributeStars == false) _cataloguestars = CatalogueStars.OrderBy(c => c.Magnitude).Take(MaxCatStars).ToList();
                    else distributeCatalogueStars(SearchRadius, MaxCatStars, MaxMag, MinMag, 9, true);

                    //Calculate all combinations C(m,n) with m = catalogue stars
                    //Get a list of all the combinations of the stars index to test
                    //combination is Each element of the result contains an array with the indexes of the stars 
                    var starindexes = new int[_cataloguestars.Count];
                    for (int i = 0; i < starindexes.Length; i++) starindexes[i] = i;

                    List<int[]> combinations = _ccatalogue.ComputeCombinations(starindexes, 3);

                    // Exceptions here are caught below and turned into a false return value with
                    // _errormessage set.
                    if (combinations == null) throw new Exception("No combinations found");

                    List<List<int[]>> distances = new List<List<int[]>>();
                    // Triangles are bucket-sorted by the integer part of their longest side, so a
                    // side must stay below 100000 in Xwcs units. A longer side indexes past the
                    // list, throws, and the method returns false.
                    for (int i = 0; i < 100000; i++) distances.Add(new List<int[]>());

                    double dist1, dist2, dist3;
                    int maxdist;

                    // First compute the triangle perimeters
                    foreach (int[] c in combinations)
                    {
                        dist1 = (float)tools.Distance(_cataloguestars[c[0]].Xwcs, _cataloguestars[c[0]].Ywcs, _cataloguestars[c[1]].Xwcs, _cataloguestars[c[1]].Ywcs);
                        dist2 = (float)tools.Distance(_cataloguestars[c[0]].Xwcs, _cataloguestars[c[0]].Ywcs, _cataloguestars[c[2]].Xwcs, _cataloguestars[c[2]].Ywcs);
                        dist3 = (float)tools.Distance(_cataloguestars[c[1]].Xwcs, _cataloguestars[c[1]].Ywcs, _cataloguestars[c[2]].Xwcs, _cataloguestars[c[2]].Ywcs);

                        // Truncated longest side picks the bucket. For example, sides 12.7, 30.2
                        // and 25.9 go to bucket 30.
                        maxdist = (int)Math.Max(Math.Max(dist1, dist2), dist3);
                        distances[maxdist].Add(c);
                    }

                    //sort ascending order by distances
                    combinations.Clear();
                    int ccount = 0;
                    int j = 0;

                    // Whole buckets are taken until the count reaches MaxTriangles, so the result
                    // can overshoot by up to one bucket. After the loop, j is one past the last
                    // bucket taken.
                    for (j = 0; ccount < MaxTriangles && j < distances.Count - 1; j++)
                    {
                        ccount += distances[j].Count;
                        combinations.AddRange(distances[j]);
                    }

                    // The same limit j is passed to every generateTriangles call below.
                    _maxdistance = j;

                    var m = new List<Thread>();
                    // Threads are only used when there are at least 100000 combinations, so
                    // stepsize is above zero whenever Parallelization is at most 100000.
                    int stepsize = combinations.Count / Parallelization;

                    var TriangleList = new List<List<Triangle>>();
                    var status = new List<int>();

                    int step = 0;

                    if (combinations.Count < 100000)
                    {
                        TriangleList.Add(new List<Triangle>());
                        status.Add(0);
                        generateTriangles(TriangleList[0], combinations, 0, combinations.Count - 1, _maxdistance, false, status, step);
                    }
                    else
                    {
                        //Parallelization code
                        for (int i = 0; i < combinations.Count; i += stepsize)
                        {
                            if (i >= combinations.Count) break;

                            TriangleList.Add(new List<Triangle>());
                            status.Add(0);

                            List<Triangle> currentList = TriangleList[TriangleList.Count - 1];
                            // Start, end and step are copied into loop-local variables so each
                            // thread's lambda keeps its own values rather than the changing loop
                            // variables.
                            int start = i;
                            // The last chunk is clamped to the final index. For example, with
                            // 250000 combinations and Parallelization 4, stepsize is 62500 and the
                            // chunks are 0-62499, 62500-124999, and so on up to 187500-249999.
                            int end = (i + stepsize - 1) >= (combinations.Count) ? combinations.Count - 1 : i + stepsize - 1;
                            int currentStep = step;
                            Thread t = new Thread(() => generateTriangles(currentList, combinations, start, end, _maxdistance, false, status, currentStep));
                            m.Add(t);
                            t.Start();

                            Thread.Sleep(50);
                            step++;
                        }

                        //wait until parallelization is over
                        bool alldone = false;
                        var sttime = new Stopwatch();
                        sttime.Start();

                        // Polling rule: a status of -1 means a worker failed and 0 means still
                        // running. After 30 seconds the wait is abandoned with an exception, which
                        // makes the method return false.
                        while (!alldone)
                        {
                            alldone = true;
                            for (int i = 0; i < status.Count; i++)
                            {
                                if (status[i] == -1) throw new Exception("Paralelization error occured");
                                if (status[i] == 0) alldone = false;
                            }
                            Thread.Sleep(50);
                            if (sttime.ElapsedMilliseconds >= 30000) throw new Exception("Paralelization error occured");
                        }

                        sttime.Stop();
                    }

                    //add triangles to the list
                    foreach (List<Triangle> t in TriangleList) foreach (Triangle tt in t) CatalogueTriangles.Add(tt);

                    //remove duplicate triangles by grouping by angle
                    CatalogueTriangles = CatalogueTriangles.GroupBy(t => new { t.Angle1, t.Angle2, t.Angle3 }).Where(t => (t.Count() == 1)).Select(t => t.First()).ToList();

                    //KDTree set up for quick match
                    //first insert into hashcode searchable list (use this one instead of a hash set)
                    for (int i = 0; i < CatalogueTriangles.Count; i++)
                    {
                        Triangle t = CatalogueTriangles[i];
                        // The fourth dimension is always 0, so the 4-D tree effectively searches
                        // on the three angles.
                        var a = new[] { t.Angle1, t.Angle2, t.Angle3, 0.0f };
                        HashIndex h = new HashIndex();
                        h.Index = i;
                        h.Hashcode = tools.Hash4(a[0], a[1], a[2], a[3]);
                        _hashCatalogueindexing.Add(h);
                        _kdtCataloguePartitioned[0].insert(a, h.Hashcode);
                    }

                    //sort the matches by ascending or descending order (up to test), this is necessary for achieving quick searches on the kd tree
                    _hashCatalogueindexing = _hashCatalogueindexing.OrderBy(hh => hh.Hashcode).ToList();

                    // This array must stay in the same order as _hashCatalogueindexing, because a
                    // position found in it is used to index that list.
                    _hashCataloguecodearray = _hashCatalogueindexing.Select(h => h.Hashcode).ToArray();

                    _cataloguestarsencodingdone = true;

                    if (CatalogueTriangles.Count == 0) throw new Exception("No catalogue triangles found");
                    return true;
                }
                catch (Exception e)
                {
                    _errormessage = e.Message;
                    return false;
                }
            } //EncodeCatalogueStars

            /// <summary>
            /// Query the catalogue kdtree for triangle with known angles (kd-tree in 4 dimensions to check because of hiperbolic distance at 0 180 angles)
            /// </summary>
            /// <param name="Value1From"> from query value for first dimension</param>
            /// <param name="Value2From">from query value for second dimension</param>
            /// <param name="Value3From">from query value for third dimension</param>
            /// <param name="Value1To"> to</param>
            /// <param name="Value2To">to</param> 
            /// <param name="Value3To">to</param>
            /// <returns> Arrays of catalogue triangle indexes </returns>
            public int[] Read4KdTreeCatalogue(double Value1From, double Value2From, double Value3From, double Value1To, double Value2To, double Value3To)
            {
                float[] f = { (float)Value1From, (float)Value2From, (float)Value3From, 0 };
                float[] t = { (float)Value1To, (float)Value2To, (float)Value3To, 0 };

                object[] list = _kdtCataloguePartitioned[0].range(f, t);

                int[] catalindexes = new int[list.Length];

                int i = 0;

                foreach (var li in list)
                {
                    // The kd-tree stores hash codes, not positions, so each hit is translated back
                    // to a CatalogueTriangles index through the sorted code array.
                    HashIndex a = _hashCatalogueindexing[tools.BinarySearch((int)li, _hashCataloguecodearray)];
                    catalindexes[i++] = a.Index;
                }

                return catalindexes;
            } //Read4KdTreeCatalogue

            /// <summary>
            /// Read best fit catalogue kd-Tree
            /// </summary>
            /// <returns>Matching star indexes</returns>
            public PolarCoordinates Read2KdTreeBestfitNew(double Value1, double Value2)
            {
                float[] f = { (float)Value1, (float)Value2 };
                // nearest returns the stored hash code, which is mapped back to a catalogue star
                // index by binary search.
                HashIndex ind = _hashbestfitindexing[tools.BinarySearch((int)_kdtbestfit.nearest(f), _hashbestfitcodearray)];
                return new PolarCoordinates { RA = _cataloguestars[ind.Index].RA, DEC = _cataloguestars[ind.Index].DEC };
            } //Read2KdTreeBestfitNew

            #endregion

            #region Triangular match

            //Triangle matching
            public List<int[]> MatchTriangles(double EpsAng, double Resolution)
            {
                // Any exception makes this method return null rather than a partial list.
                try
                {
                    var matches = new List<int[]>();
                    int[] catalgoIndexes;

                    double Value1From, Value2From, Value3From, Value1To, Value2To, Value3To;

                    for (int i = 0; i < ImageTriangles.Count; i++)
                    {
                        // Each angle is searched in a box of ±EpsAng around the image triangle's
                        // value.
                        Value1From = ImageTriangles[i].Angle1 - EpsAng;
                        Value2From = ImageTriangles[i].Angle2 - EpsAng;
                        Value3From = ImageTriangles[i].Angle3 - EpsAng;

                        Value1To = ImageTriangles[i].Angle1 + EpsAng;
                        Value2To = ImageTriangles[i].Angle2 + EpsAng;
                        Value3To = ImageTriangles[i].Angle3 + EpsAng;

                        catalgoIndexes = Read4KdTreeCatalogue(Value1From, Value2From, Value3From, Value1To, Value2To, Value3To);

                        // Each pair is {image triangle index, catalogue triangle index}, and one
                        // image triangle may produce several pairs.
                        foreach (int cati in catalgoIndexes) matches.Add(new[] { i, cati });
                    }
                    return matches;
                }
                catch (Exception)
                { //error
                    return null;
                }
            } // MatchTriangles

            /// <summary>
            /// Performs the triangle matches (*****TRIANGLE VERSION*****)
            /// </summary>
            /// <param name="Matches">All matches found with image and catalogue summary indexes</param>
            /// <param name="MaxAngSep">Maximum angular separation of close objects in arcseconds</param>
            /// <param name="InitialResolution">Pixel scale (plate solving will be rejected if this differs by more than 50% from the result)</param>
            public void VerifyMatches(List<int[]> Matches, double MaxAngSep, double InitialResolution)
            {
                try
                {
                    // This and every other exception below is caught at the end, leaving
                    // Astrometry.Solved false and the message in _errormessage.
                    if (Matches.Count == 0) throw new Exception("No matches");

                    double resolution = 0;
                    // Only matches from this call are considered.
                    AstrometricMatchesT.Clear();

                    //Check all the matches
                    foreach (int[] mt in Matches)
                    {
                        Triangle ti = ImageTriangles[mt[0]];
                        Triangle tc = CatalogueTriangles[mt[1]];

                        //compute rotation angle
                        double imgang = tools.Atan(_peaks[ti.ID2].Y - _peaks[ti.ID1].Y, _peaks[ti.ID2].X - _peaks[ti.ID1].X);

                        // Rotation is taken from the ID1→ID2 edge in both triangles, so the two
                        // triangles must list their vertices in the same order.
                        double catang = tools.Atan(_cataloguestars[tc.ID2].Ywcs - _cataloguestars[tc.ID1].Ywcs, _cataloguestars[tc.ID2].Xwcs - _cataloguestars[tc.ID1].Xwcs);

                        double rotang = computeRotationAngle(catang, imgang);

                        //compute resolution
                        resolution = tc.Perimeter / ti.Perimeter;

                        //create matches
                        MatchT match = new MatchT();
                        match.ImageTriangleID = mt[0];
                        match.CatalogTriangleID = mt[1];

                        match.RAref = _cataloguestars[tc.ID1].RA;
                        match.DECref = _cataloguestars[tc.ID1].DEC;
                        match.Xref = _peaks[ti.ID1].X;
                        match.Yref = _peaks[ti.ID1].Y;
                        match.RotAngle = rotang;
                        match.Resolution = resolution;
                        match.PerimeterRatio = resolution;

                        match.ImageRefStarID = ti.ID1;
                        match.CatalogueRefStarID = tc.ID1;

                        AstrometricMatchesT.Add(match);
                    }

                    //cluster matches by rotation angle; count the number of matches for each single cluster
                    //the cluster with more matches is the correct one

                    for (float ap = -180; ap <= 180; ap += 0.5f) _anglepartitions.Add(new Partitions(ap, 0));

                    foreach (MatchT am in AstrometricMatchesT)
                    {
                        double partition;
                        // Rounds the rotation angle to the nearest half degree. For example, 12.3
                        // becomes 12.5, 12.8 becomes 13, 12.1 becomes 12, and -12.3 becomes -12.5.
                        double f = Math.Abs(am.RotAngle - (Math.Truncate(am.RotAngle)));
                        if (f > 0.25 && f <= 0.75) partition = Math.Floor(am.RotAngle) + 0.5;
                        else partition = Math.Round(am.RotAngle);

                        // Single throws if the rounded angle is not one of the -180..180
                        // partitions; VerifyMatches then reports the result as unsolved.
                        _anglepartitions.Single(ap => ap.Partition == partition).Size++; //increment counter by 1
                    }

                    _anglepartitions = _anglepartitions.OrderByDescending(ap => ap.Size).ToList();
                    // Only matches strictly within ±0.25° of the most populated bin survive.
                    double lowap = (_anglepartitions)[0].Partition - 0.25;
                    double highap = (_anglepartitions)[0].Partition + 0.25;

                    // At most 1000 matches are kept, starting from the smallest resolution.
                    AstrometricMatchesT = AstrometricMatchesT.Where(amt => amt.RotAngle < highap && (amt.RotAngle > lowap)).OrderBy(amt => amt.Resolution).Take(1000).ToList();

                    //high res images: require at least one match after rotation angle clustering
                    if (_hiResImages)
                    {
                        if (AstrometricMatchesT.Count < 1) throw new Exception("Can't find enough matches after rotation angle clustering");
                    }
                    else
                    {
                        //low res images: require at least 5 matches after angle clustering
                        if (AstrometricMatchesT.Count < 5) throw new Exception("Can't find enough matches after rotation angle clustering");
                    }

                    //best fiting - write a 2D kdTree with the matched catalogue stars and search nearest neighbours for the matched image stars

                    //compute stars fit
                    WCS tempw = new WCS();

                    List<int> catalindexes = new List<int>();
                    List<int> imgindexes = new List<int>();

                    foreach (MatchT am in AstrometricMatchesT)
                    {
                        catalindexes.Add(CatalogueTriangles[am.CatalogTriangleID].ID1);
                        catalindexes.Add(CatalogueTriangles[am.CatalogTriangleID].ID2);
                        catalindexes.Add(CatalogueTriangles[am.CatalogTriangleID].ID3);
                        imgindexes.Add(ImageTriangles[am.ImageTriangleID].ID1);
                        imgindexes.Add(ImageTriangles[am.ImageTriangleID].ID2);
                        imgindexes.Add(ImageTriangles[am.ImageTriangleID].ID3);
                    }

                    catalindexes = catalindexes.OrderBy(fc => fc).ToList();
                    catalindexes = catalindexes.Distinct().ToList();

                    imgindexes = imgindexes.OrderBy(fc => fc).ToList();
                    imgindexes = imgindexes.Distinct().ToList();

                    _kdtbestfit = new KDTree(2);
                    _hashbestfitindexing = new List<HashIndex>();
                    _hashbestfitindexing.Clear();

                    foreach (int a in catalindexes) //index all the catalogue stars that will be part of the partial kdtree
                    {
                        HashIndex h = new HashIndex();
                        h.Index = a;
                        h.Hashcode = tools.Hash4(_cataloguestars[a].RA, _cataloguestars[a].DEC, 0, 0);
                        _hashbestfitindexing.Add(h);
                        float[] b = { (float)_cataloguestars[a].RA, (float)_cataloguestars[a].DEC };
                        try
                        {
                            // An insert that throws is ignored. That star stays in the hash list
                            // but cannot be returned as a nearest neighbour.
                            _kdtbestfit.insert(b, h.Hashcode);
                        }
                        catch
                        {
                        }
                    }

                    //sort the matches by ascending or descending order (up to test), this is necessary for achieving quick searches on the kd tree
                    _hashbestfitindexing = _hashbestfitindexing.OrderBy(hh => hh.Hashcode).ToList();
                    // Must follow the sort above so the positions in this array match
                    // _hashbestfitindexing.
                    _hashbestfitcodearray = _hashbestfitindexing.Select(h => h.Hashcode).ToArray();

                    //loop over all possible matches and compute a quantity that is dependent on the number of stars that were matched
                    foreach (MatchT amt in AstrometricMatchesT)
                    {
                        // A match that fails the star-count test keeps RMS -1 and its Weight
                        // unset.
                        amt.RMS = -1;

                        //we don't know the resolution yet
                        double res = 1.0 / 3600;

                        tempw.ComputeParameteres(res * tools.Cos(0), res * tools.Sin(0), -res * tools.Sin(0), res * tools.Cos(0), 0, 0, amt.RAref, amt.DECref);

                        List<Vector<double>> con = computeAstrometryConstants(amt, tempw);

                        double sum = 0;
                        int counter = 0;

                        double validth = MaxAngSep / (3600 * res);

                        //apply the transformation to image sorces
                        foreach (int sis in imgindexes)
                        {
                            // _peaks must be filled by CommitPeakData before this method runs.
                            ImageHandler.ImagePixel ip = _peaks[sis];

                            double xc = ip.X * con[0][0] + ip.Y * con[0][1] + con[0][2];
                            double yc = ip.X * con[1][0] + ip.Y * con[1][1] + con[1][2];

                            //evaluate the quality of the match

                            RectangularCoordinates p = new RectangularCoordinates();
                            PolarCoordinates pd = new PolarCoordinates();
                            p.X = xc;
                            p.Y = yc;

                            pd = tempw.FromXYToRADEC(p);

                            //use nearest neighbour fit
                            PolarCoordinates pn = Read2KdTreeBestfitNew(pd.RA, pd.DEC);

                            double dist = tools.ArcsecAngularSeparation(pd.RA, pd.DEC, pn.RA, pn.DEC);

                            //Check if the match is within MaxArcSep of a catalogue star
                            if (dist < validth)
                            {
                                sum = sum + dist * dist;
                                counter++;
                            }
                        }

                        // When counter is 0 this gives NaN, but such a match is never stored
                        // because it fails the test below.
                        sum = Math.Sqrt((1.0 / counter) * sum);

                        // Integer division applies here. For example, with 30 distinct catalogue
                        // stars, more than 10 image stars must land within validth.
                        if (counter > (catalindexes.Count / 3))
                        {
                            //Discard the matches with no more than a third of the catalogue stars matched
                            amt.Weight = counter;
                            amt.RMS = sum;
                        }
                    }

                    if (AstrometricMatchesT.Count <= 0) throw new Exception("No matches found after best fitting");
                    // The list is already known to be non-empty, so taking element 0 is valid.
                    int maxmatch = AstrometricMatchesT.OrderByDescending(amt => amt.Weight).Take(1).ToList()[0].Weight;
                    // Only matches above a quarter of the best weight are kept. For example, if
                    // the best weight is 40, a match needs more than 10.
                    AstrometricMatchesT = AstrometricMatchesT.Where(amt => amt.Weight > (0.25 * maxmatch)).ToList(); //keep only matches above 25% of max match
                    if (AstrometricMatchesT.Count == 0) throw new Exception("No matches found after best fitting");
                    //sort matches from lower RMS to higher RMS
                    AstrometricMatchesT = AstrometricMatchesT.OrderBy(amt => amt.RMS).ToList();

                    //Compute plate center constants for the final result
                    tempw.ComputeParameteres((AstrometricMatchesT[0].Resolution / 3600) * (tools.Cos(AstrometricMatchesT[0].RotAngle)),
                                            (AstrometricMatchesT[0].Resolution / 3600) * (tools.Sin(AstrometricMatchesT[0].RotAngle)), -(AstrometricMatchesT[0].Resolution / 3600) * (tools.Sin(AstrometricMatchesT[0].RotAngle)),
                                            (AstrometricMatchesT[0].Resolution / 3600) * (tools.Cos(AstrometricMatchesT[0].RotAngle)), AstrometricMatchesT[0].Xref, AstrometricMatchesT[0].Yref,
                                            AstrometricMatchesT[0].RAref, AstrometricMatchesT[0].DECref);

                    List<Vector<double>> constants = computeAstrometryConstants(AstrometricMatchesT.ToList(), tempw);
                    Vector<double> Sx = Vector<double>.Build.Dense(3);
                    Vector<double> Sy = Vector<double>.Build.Dense(3);
                    Sx = constants[0];
                    Sy = constants[1];
                    //Plate center
                    double platecenterx = _imagecenterX * Sx[0] + _imagecenterY * Sx[1] + Sx[2];
                    double platecentery = _imagecenterX * Sy[0] + _imagecenterY * Sy[1] + Sy[2];

                    Astrometry = new AstrometricResults();
                    // RMS is divided by the resolution. For example, an RMS of 2 at resolution 2
                    // gives 1.
                    Astrometry.RMS = (AstrometricMatchesT[0].RMS) / AstrometricMatchesT[0].Resolution;
                    RectangularCoordinates recpc = new RectangularCoordinates();
                    recpc.X = platecenterx;
                    recpc.Y = platecentery;
                    Astrometry.PlateCenter = tempw.FromXYToRADEC(recpc);
                    Astrometry.Resolution = AstrometricMatchesT[0].Resolution;
                    // Relative deviation check. For example, an initial value of 2 and a computed
                    // value of 3.2 differ by 0.6, so the result is rejected.
                    if ((Math.Abs(Astrometry.Resolution - InitialResolution) / InitialResolution) > 0.5)
                        throw new Exception("computed resolution is too different from the initial one");
                    Astrometry.W = tempw;
                    Astrometry.Sx = Sx;
                    Astrometry.Sy = Sy;
                    Astrometry.RotationAngle = AstrometricMatchesT[0].RotAngle;
                    Astrometry.ReferencePixel = new RectangularCoordinates();
                    Astrometry.ReferencePixel.X = AstrometricMatchesT[0].Xref;
                    Astrometry.ReferencePixel.Y = AstrometricMatchesT[0].Yref;
                    Astrometry.ReferencePixelPolarCoordinates = new PolarCoordinates();
                    Astrometry.ReferencePixelPolarCoordinates.RA = AstrometricMatchesT[0].RAref;
                    Astrometry.ReferencePixelPolarCoordinates.DEC = AstrometricMatchesT[0].DECref;
                    Astrometry.Solved = true;

                    //recompute the conversion constants taking the reference pixel to get the corner coordinates
                    tempw = new WCS();
                    tempw.ComputeParameteres((AstrometricMatchesT[0].Resolution / 3600) * (tools.Cos(Astrometry.RotationAngle)),
                                            (AstrometricMatchesT[0].Resolution / 3600) * (tools.Sin(Astrometry.RotationAngle)), -(AstrometricMatchesT[0].Resolution / 3600) * (tools.Sin(Astrometry.RotationAngle)),      //0 = rotation x 1 , 1 = rotation x 2 , 2 = rotation y 1 ,3 = rotation y 2 ,4 = translation x(pixel) ,5 = translation y(pixel) ,6 = translation x(wcs) ,7 = translation y(wcs)
                                            (AstrometricMatchesT[0].Resolution / 3600) * (tools.Cos(Astrometry.RotationAngle)), Astrometry.ReferencePixel.X, Astrometry.ReferencePixel.Y, Astrometry.ReferencePixelPolarCoordinates.RA, Astrometry.ReferencePixelPolarCoordinates.DEC);

                    // The corners use pixel coordinates 0 and the image width and height, relative
                    // to the final reference pixel.
                    Astrometry.TopLeft = tempw.FromXYToRADEC(new RectangularCoordinates(0, 0, 0));
                    Astrometry.TopRight = tempw.FromXYToRADEC(new RectangularCoordinates(Image.Width, 0, 0));
                    Astrometry.BottomLeft = tempw.FromXYToRADEC(new RectangularCoordinates(0, Image.Height, 0));
                    Astrometry.BottomRight = tempw.FromXYToRADEC(new RectangularCoordinates(Image.Width, Image.Height, 0));

                    Astrometry.NotDecimalCoordinates = new AstrometricResults.NotDecimalCoordinatesStruct();
                    // RA is divided by 15 to convert degrees to hours before formatting.
                    Astrometry.NotDecimalCoordinates.TopLeftRA = tools.ConvertRAToDDMMSS((Astrometry.TopLeft.RA) / 15);
                    Astrometry.NotDecimalCoordinates.TopLeftDEC = tools.ConvertDECToDDMMSS(Astrometry.TopLeft.DEC);
                    Astrometry.NotDecimalCoordinates.TopRightRA = tools.ConvertRAToDDMMSS((Astrometry.TopRight.RA) / 15);
                    Astrometry.NotDecimalCoordinates.TopRightDEC = tools.ConvertDECToDDMMSS(Astrometry.TopRight.DEC);
                    Astrometry.NotDecimalCoordinates.BottomLeftRA = tools.ConvertRAToDDMMSS((Astrometry.BottomLeft.RA) / 15);
                    Astrometry.NotDecimalCoordinates.BottomLeftDEC = tools.ConvertDECToDDMMSS(Astrometry.BottomLeft.DEC);
                    Astrometry.NotDecimalCoordinates.BottomRightRA = tools.ConvertRAToDDMMSS((Astrometry.BottomRight.RA) / 15);
                    Astrometry.NotDecimalCoordinates.BottomRightDEC = tools.ConvertDECToDDMMSS(Astrometry.BottomRight.DEC);
                    Astrometry.NotDecimalCoordinates.PlateCenterRA = tools.ConvertRAToDDMMSS((Astrometry.PlateCenter.RA) / 15);
                    Astrometry.NotDecimalCoordinates.PlateCenterDEC = tools.ConvertDECToDDMMSS(Astrometry.PlateCenter.DEC);

                } //try
                catch (Exception exc)
                {
                    Astrometry = new AstrometricResults();
                    Astrometry.Solved = false;
                    _errormessage = exc.Message;
                }
            } //VerifyMatches

            #endregion

            /// <summary>
            /// Initialize image peaks
            /// </summary>
            /// <param name="IsRestrictedPeaks">restricts peaks to the native resolution</param>
            public void CommitPeakData(bool IsRestrictedPeaks)
            {
                // initialize peaks
                if (IsRestrictedPeaks) _peaks = Image.RestrictedPeaks;
                else _peaks = Image.Peaks;
            }
        } // PlateSolve
    } // Tools
} // namespace
