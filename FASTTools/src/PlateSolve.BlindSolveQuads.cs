using System;
using System.Collections.Generic;
using System.Linq;
using static FASTTools.Tools;

namespace FASTTools
{
    public partial class Tools
    {
        /// <summary>
        /// Class defining the plate solve algorithm based on Valdes et al. 1995 quad pattern matching run on a KD-tree for efficient access to huge catalogues.
        /// </summary>
        public partial class PlateSolve
        {
            #region Private Methods - Implementation

            /// <summary>
            /// Compute quad for blind solve for catalogue stars.
            /// </summary>
            /// <param name="Polygon">Polygon built with catalogue stars.</param>
            /// <returns>A quad object.</returns>
            private Quad computeQuadForBlindSolve(List<CatalogueStar> Polygon)
            {
                // Builds a shape-only key for four catalogue stars: the six pairwise distances are
                // reduced to ratios of the longest one, so the key does not change with scale or
                // rotation and can be compared directly with keys from image quads.
                Quad q = new Quad();

                // The projection is centred on the first star, with a scale of one arcsecond per
                // unit and no rotation (every angle term is zero), so the four stars land on a
                // flat plane where distances are in arcseconds, the same kind of flat geometry the
                // image pixels have.
                WCS w = new WCS();
                double pixelSize = 1.0 / 3600.0;
                double toRad = Math.PI / 180.0;
                w.ComputeParameteres(pixelSize * Math.Cos(0 * toRad), pixelSize * Math.Sin(0 * toRad), -pixelSize * Math.Sin(0 * toRad), pixelSize * Math.Cos(0 * toRad),
                                     0, 0,
                                     Polygon[0].RATransformed, Polygon[0].DECTransformed);

                PolarCoordinates pc = new PolarCoordinates();
                RectangularCoordinates rc = new RectangularCoordinates();

                pc.RA = Polygon[0].RATransformed;
                pc.DEC = Polygon[0].DECTransformed;
                rc = w.FromRADECToXY(pc);
                // Xwcs and Ywcs are written back onto the catalogue star objects themselves, so
                // the caller's list entries are changed as a side effect.
                Polygon[0].Xwcs = rc.X;
                Polygon[0].Ywcs = rc.Y;

                pc.RA = Polygon[1].RATransformed;
                pc.DEC = Polygon[1].DECTransformed;
                rc = w.FromRADECToXY(pc);
                Polygon[1].Xwcs = rc.X;
                Polygon[1].Ywcs = rc.Y;

                pc.RA = Polygon[2].RATransformed;
                pc.DEC = Polygon[2].DECTransformed;
                rc = w.FromRADECToXY(pc);
                Polygon[2].Xwcs = rc.X;
                Polygon[2].Ywcs = rc.Y;

                pc.RA = Polygon[3].RATransformed;
                pc.DEC = Polygon[3].DECTransformed;
                rc = w.FromRADECToXY(pc);
                Polygon[3].Xwcs = rc.X;
                Polygon[3].Ywcs = rc.Y;

                // The six entries cover every unordered pair of the four stars: 4 choose 2 gives
                // 6.
                List<float> Distances = new List<float>();

                Distances.Add((float)tools.Distance(Polygon[0].Xwcs, Polygon[0].Ywcs, Polygon[1].Xwcs, Polygon[1].Ywcs));
                Distances.Add((float)tools.Distance(Polygon[0].Xwcs, Polygon[0].Ywcs, Polygon[2].Xwcs, Polygon[2].Ywcs));
                Distances.Add((float)tools.Distance(Polygon[0].Xwcs, Polygon[0].Ywcs, Polygon[3].Xwcs, Polygon[3].Ywcs));
                Distances.Add((float)tools.Distance(Polygon[1].Xwcs, Polygon[1].Ywcs, Polygon[2].Xwcs, Polygon[2].Ywcs));
                Distances.Add((float)tools.Distance(Polygon[1].Xwcs, Polygon[1].Ywcs, Polygon[3].Xwcs, Polygon[3].Ywcs));
                Distances.Add((float)tools.Distance(Polygon[2].Xwcs, Polygon[2].Ywcs, Polygon[3].Xwcs, Polygon[3].Ywcs));

                // After the descending sort, Distances[0] is the longest side, so every ratio
                // below lies between 0 and 1. For example, distances of 10, 8, 6, 5, 4 and 3 give
                // metrics of 1, 0.8, 0.6, 0.5, 0.4 and 0.3. If all four stars sit on the same
                // point, Distances[0] is zero and the ratios become NaN.
                Distances = Distances.OrderByDescending(m => m).ToList();

                // In order to retrieve uniqueness, the metrics are arranged by: 1, 2/1, 3/1, 4/1, 5/1, 6/1 where 1 is the maximum distance and 2, 3 ..., is the second, third... distance.
                q.Metric0 = 1.0f;
                // Float division by zero does not throw, so a degenerate quad still returns a Quad
                // object, but its metrics are NaN.
                q.Metric1 = Distances[1] / Distances[0];
                q.Metric2 = Distances[2] / Distances[0];
                q.Metric3 = Distances[3] / Distances[0];
                q.Metric4 = Distances[4] / Distances[0];
                q.Metric5 = Distances[5] / Distances[0];

                // The stars are reordered by the sum of their distances to the other three, so the order depends only on the shape and matches the order used for image quads.
                Polygon = Polygon.OrderBy(p => Polygon.Sum(o => tools.Distance(p.Xwcs, p.Ywcs, o.Xwcs, o.Ywcs))).ToList();

                // The IDs follow the shape-based order above, since the Metric1 corresponds to the cross distance between ID1 and ID2, Metric2 between ID1 and ID3, Metric3 between ID1 and ID4, Metric4 between ID2 and ID3, Metric5 between ID2 and ID4, Metric6 between ID 3 and ID4.
                q.ID1 = Convert.ToInt32(Polygon[0].ID);
                // ID1 to ID4 follow the shape-based order, while the metrics are in descending
                // length order, so a metric's position does not name a specific ID pair. The
                // pairing described in the comment above is not built by this code.
                q.ID2 = Convert.ToInt32(Polygon[1].ID);
                q.ID3 = Convert.ToInt32(Polygon[2].ID);
                q.ID4 = Convert.ToInt32(Polygon[3].ID);

                // The reference position is taken after the reorder, so it belongs to the first
                // star in the shape-based order, not necessarily the star the projection was centred on.
                q.RARef = (float)Polygon[0].RA;
                q.DECRef = (float)Polygon[0].DEC;

                return q;
            }

            /// <summary>
            /// Compute quad for blind solve for peak stars.
            /// </summary>
            /// <param name="Polygon">Polygon built with peak stars.</param>
            /// <returns>A quad object.</returns>
            private Quad computeQuadForBlindSolve(List<ImageHandler.ImagePixel> Polygon)
            {
                // This is the image-side version of the same key, built from pixel X and Y.
                // Because the metrics are ratios, pixel units and arcsecond units give comparable
                // values.
                Quad q = new Quad();

                List<float> Distances = new List<float>();

                // The pairs are listed in the same order as in the catalogue overload; after
                // sorting, only the ordered lengths matter.
                Distances.Add((float)tools.Distance(Polygon[0].X, Polygon[0].Y, Polygon[1].X, Polygon[1].Y));
                Distances.Add((float)tools.Distance(Polygon[0].X, Polygon[0].Y, Polygon[2].X, Polygon[2].Y));
                Distances.Add((float)tools.Distance(Polygon[0].X, Polygon[0].Y, Polygon[3].X, Polygon[3].Y));
                Distances.Add((float)tools.Distance(Polygon[1].X, Polygon[1].Y, Polygon[2].X, Polygon[2].Y));
                Distances.Add((float)tools.Distance(Polygon[1].X, Polygon[1].Y, Polygon[3].X, Polygon[3].Y));
                Distances.Add((float)tools.Distance(Polygon[2].X, Polygon[2].Y, Polygon[3].X, Polygon[3].Y));

                Distances = Distances.OrderByDescending(m => m).ToList();

                // In order to retrieve uniqueness, the metrics are arranged by: 1, 2/1, 3/1, 4/1, 5/1, 6/1 where 1 is the maximum distance and 2, 3 ..., is the second, third... distance.
                q.Metric0 = 1.0f;
                // Distances[0] is zero only if all four peaks share one pixel position; in that
                // case the metrics are NaN.
                q.Metric1 = Distances[1] / Distances[0];
                q.Metric2 = Distances[2] / Distances[0];
                q.Metric3 = Distances[3] / Distances[0];
                q.Metric4 = Distances[4] / Distances[0];
                q.Metric5 = Distances[5] / Distances[0];

                // The peaks are reordered by the sum of their distances to the other three, the same shape-based order used for catalogue quads.
                Polygon = Polygon.OrderBy(p => Polygon.Sum(o => tools.Distance(p.X, p.Y, o.X, o.Y))).ToList();

                // The IDs follow the shape-based order above, since the Metric1 corresponds to the cross distance between ID1 and ID2, Metric2 between ID1 and ID3, Metric3 between ID1 and ID4, Metric4 between ID2 and ID3, Metric5 between ID2 and ID4, Metric6 between ID 3 and ID4.
                q.ID1 = _peaks.IndexOf(Polygon[0]);
                q.ID2 = _peaks.IndexOf(Polygon[1]);
                q.ID3 = _peaks.IndexOf(Polygon[2]);
                q.ID4 = _peaks.IndexOf(Polygon[3]);

                return q;
            }

            /// <summary>
            /// Using the KD-tree, match quads of image with quads of catalogue.
            /// </summary>
            /// <returns>List of matched quads between image and catalogue.</returns>
            private List<int[]> matchQuads(float PercentageTolerance)
            {
                // Each entry is a pair: the image quad index, then the catalogue quad index. One
                // image quad can produce several pairs.
                List<int[]> matches = new List<Int32[]>();

                for (int i = 0; i < _imagequads.Count; i++)
                {
                    // Metric0 is always 1, so this dimension has zero width in the search box and
                    // is not widened by the tolerance.
                    float m0f = _imagequads[i].Metric0;
                    // The tolerance is a fraction, not a percent. For example, 0.05 turns a metric
                    // of 0.6 into the range 0.57 to 0.63. Values above 1 would make the lower
                    // bound negative.
                    float m1f = _imagequads[i].Metric1 * (1.0f - PercentageTolerance);
                    float m2f = _imagequads[i].Metric2 * (1.0f - PercentageTolerance);
                    float m3f = _imagequads[i].Metric3 * (1.0f - PercentageTolerance);
                    float m4f = _imagequads[i].Metric4 * (1.0f - PercentageTolerance);
                    float m5f = _imagequads[i].Metric5 * (1.0f - PercentageTolerance);

                    float m0t = _imagequads[i].Metric0;
                    float m1t = _imagequads[i].Metric1 * (1.0f + PercentageTolerance);
                    float m2t = _imagequads[i].Metric2 * (1.0f + PercentageTolerance);
                    float m3t = _imagequads[i].Metric3 * (1.0f + PercentageTolerance);
                    float m4t = _imagequads[i].Metric4 * (1.0f + PercentageTolerance);
                    float m5t = _imagequads[i].Metric5 * (1.0f + PercentageTolerance);

                    // Comparing on delta...
                    int[] ids = read2KdTreeForBlindSolveQuads(_kdtCatalogueQuadsBlindSolve, _hashCatalogueQuadsBlindSolve, m0f, m1f, m2f, m3f, m4f, m5f, m0t, m1t, m2t, m3t, m4t, m5t, _cataloguequads);

                    // An empty range result simply adds nothing for this image quad.
                    foreach (int id in ids)
                    {
                        Int32[] match = new Int32[2];
                        match[0] = i;
                        match[1] = id;
                        matches.Add(match);
                    }
                }

                return matches;
            }

            /// <summary>
            /// Verify each found quad match and rank the matches by the density of their neighbours.
            /// </summary>
            /// <param name="Matches">List of matches between image quads and catalogue quads.</param>
            /// <returns>List of BlindSolveMatch class comprising the match information: peak pixel position (X, Y) and catalogue RA - DEC (at the peak star positions) </returns>
            private List<BlindSolveMatch> verifyMatches(List<int[]> Matches)
            {
                List<BlindSolveMatch> res = new List<BlindSolveMatch>();

                try
                {
                    int ctr = 0;
                    // The tree is rebuilt on every call, so neighbour counts only ever include
                    // matches from this call.
                    _kdtBlindSolveMatches = new KDTreeDLL.KDTree(2);

                    // Stored tree values are positions in res, not in Matches. Failed matches are
                    // skipped without advancing ctr, and this keeps the two in step.
                    for (int i = 0; i < Matches.Count; i++)
                    {
                        try
                        {
                            BlindSolveMatch m = new BlindSolveMatch();

                            // Single throws if a catalogue ID is missing or appears more than
                            // once. The inner catch then drops only this match.
                            CatalogueStar c1 = CatalogueStars.Single(cs => cs.ID == _cataloguequads[Matches[i][1]].ID1.ToString());
                            double c1ra = c1.RA;
                            double c1dec = c1.DEC;

                            CatalogueStar c2 = CatalogueStars.Single(cs => cs.ID == _cataloguequads[Matches[i][1]].ID2.ToString());
                            double c2ra = c2.RA;
                            double c2dec = c2.DEC;

                            CatalogueStar c3 = CatalogueStars.Single(cs => cs.ID == _cataloguequads[Matches[i][1]].ID3.ToString());
                            double c3ra = c3.RA;
                            double c3dec = c3.DEC;

                            CatalogueStar c4 = CatalogueStars.Single(cs => cs.ID == _cataloguequads[Matches[i][1]].ID4.ToString());
                            double c4ra = c4.RA;
                            double c4dec = c4.DEC;

                            DeclinationDDMMSS dec1 = tools.ConvertDECToDDMMSS(c1dec);
                            DeclinationDDMMSS dec2 = tools.ConvertDECToDDMMSS(c2dec);
                            DeclinationDDMMSS dec3 = tools.ConvertDECToDDMMSS(c3dec);
                            DeclinationDDMMSS dec4 = tools.ConvertDECToDDMMSS(c4dec);

                            RightAscensionHHMMSS ra1 = tools.ConvertRAToHHMMSS(c1ra);
                            RightAscensionHHMMSS ra2 = tools.ConvertRAToHHMMSS(c2ra);
                            RightAscensionHHMMSS ra3 = tools.ConvertRAToHHMMSS(c3ra);
                            RightAscensionHHMMSS ra4 = tools.ConvertRAToHHMMSS(c4ra);

                            m.RAStar1 = ra1;
                            m.RAStar2 = ra2;
                            m.RAStar3 = ra3;
                            m.RAStar4 = ra4;
                            m.DECStar1 = dec1;
                            m.DECStar2 = dec2;
                            m.DECStar3 = dec3;
                            m.DECStar4 = dec4;

                            // These index into _peaks using the IDs written by the peak overload,
                            // so _peaks must not be reordered between building the quads and
                            // verifying them.
                            m.XStar1 = (float)_peaks[_imagequads[Matches[i][0]].ID1].X;
                            m.XStar2 = (float)_peaks[_imagequads[Matches[i][0]].ID2].X;
                            m.XStar3 = (float)_peaks[_imagequads[Matches[i][0]].ID3].X;
                            m.XStar4 = (float)_peaks[_imagequads[Matches[i][0]].ID4].X;

                            m.YStar1 = (float)_peaks[_imagequads[Matches[i][0]].ID1].Y;
                            m.YStar2 = (float)_peaks[_imagequads[Matches[i][0]].ID2].Y;
                            m.YStar3 = (float)_peaks[_imagequads[Matches[i][0]].ID3].Y;
                            m.YStar4 = (float)_peaks[_imagequads[Matches[i][0]].ID4].Y;

                            // Attach a good estimate of position of quad for blind solve
                            m.RA = (float)((ra1.ToDouble() + ra2.ToDouble() + ra3.ToDouble() + ra4.ToDouble()) / 4.0);
                            // The position is a plain arithmetic mean of the four corners. Near RA
                            // 0/360 the mean RA can fall far from the stars: for example, 359 and
                            // 1 average to 180.
                            m.DEC = (float)((dec1.ToDouble() + dec2.ToDouble() + dec3.ToDouble() + dec4.ToDouble()) / 4.0);
                            m.RAHHMMSS = tools.ConvertRAToHHMMSS(m.RA);
                            m.DECDDMMSS = tools.ConvertDECToDDMMSS(m.DEC);

                            res.Add(m);

                            // Create a KD-Tree to access based on RA, DEC.
                            float[] point = new float[2];
                            point[0] = m.RA;
                            point[1] = m.DEC;
                            // The tree key is (RA, DEC) in degrees, matching the bounds used in
                            // the range query below.
                            _kdtBlindSolveMatches.insert(point, ctr++);
                        }
                        catch { }
                    }

                    // Compute neighbours within 2.5 arc secs.
                    foreach (BlindSolveMatch m in res)
                    {
                        // The half-width comes from the helper for 2.5 at this declination, so the
                        // RA width of the box follows the star's declination.
                        float angularSeparation = (float)tools.ReverseAngularSeparation(m.DEC, 2.5);
                        float[] from = new float[2];
                        float[] to = new float[2];

                        // The box is clamped to RA from 0 to 359.99 and DEC from -89.99 to 89.99.
                        // It does not wrap around RA 0, so matches on the far side of that line
                        // are not counted.
                        from[0] = m.RA - angularSeparation < 0 ? 0 : m.RA - angularSeparation;
                        from[1] = m.DEC - angularSeparation < -90 ? -89.99f : m.DEC - angularSeparation;
                        to[0] = m.RA + angularSeparation > 360 ? 359.99f : m.RA + angularSeparation;
                        to[1] = m.DEC + angularSeparation > 90 ? 89.99f : m.DEC + angularSeparation;

                        // Each match lies inside its own box, so every count includes the match
                        // itself and is at least 1.
                        object[] neighbours = _kdtBlindSolveMatches.range(from, to);

                        m.Neighbours = neighbours.Length;
                    }

                    // Take the one most densely clusterised.
                    List<BlindSolveMatch> cluster = res.OrderByDescending(m => m.Neighbours).ToList();

                    return cluster;
                }
                catch (Exception)
                {
                    // Any failure outside the per-match catch returns null rather than an empty
                    // list, so callers must check for null.
                    return null;
                }
            }

            /// <summary>
            /// Read ImageQuad Kd-Tree.
            /// </summary>
            /// <param name="Kdt">Image KD-Tree</param>
            /// <param name="Value1">RA</param>
            /// <param name="Value2">DEC</param>
            /// <param name="List">List of image peaks</param>
            /// <returns>List of image peaks</returns>
            private List<ImageHandler.ImagePixel> read2KdTreeForBlindSolveStars(KDTreeDLL.KDTree Kdt, double Value1, double Value2, List<ImageHandler.ImagePixel> List)
            {
                float[] value = new float[2];
                value[0] = (float)Value1;
                value[1] = (float)Value2;

                // The query returns the four stored points nearest to the given position, and the
                // query point itself counts if it is stored. The stored values are indexes into
                // List.
                object[] l = Kdt.nearest(value, 4);

                List<ImageHandler.ImagePixel> res = new List<ImageHandler.ImagePixel>();

                foreach (object o in l)
                    res.Add(List[(int)o]);

                // If fewer than four points are available, no quad can be formed and the result is
                // null.
                if (res.Count < 4)
                    return null;

                return res;
            }

            /// <summary>
            /// Read Catalogue Kd-Tree.
            /// </summary>
            /// <param name="Kdt">Catalogue KD-Tree</param>
            /// <param name="Value1">RA</param>
            /// <param name="Value2">DEC</param>
            /// <param name="List">List of catalogue stars</param>
            /// <returns>List of CatalogueStars</returns>
            private List<CatalogueStar> read2KdTreeForBlindSolveStars(KDTreeDLL.KDTree Kdt, double Value1, double Value2, List<CatalogueStar> List)
            {
                float[] value = new float[2];
                value[0] = (float)Value1;
                value[1] = (float)Value2;

                // This works the same way as the peak overload: the stored values must be indexes
                // into this List.
                object[] l = Kdt.nearest(value, 4);

                List<CatalogueStar> res = new List<CatalogueStar>();

                foreach (object o in l)
                    res.Add(List[(int)o]);

                // The result is null when the tree holds fewer than four stars.
                if (res.Count < 4)
                    return null;

                return res;
            }

            /// <summary>
            /// Read quad KD-Tree and find good match between image quads and catalogue quads.
            /// </summary>
            /// <param name="Kdt">Catalogue KD-Tree</param>
            /// <param name="HashIndex">Catalogue HashTable to access metrics</param>
            /// <param name="Value1From">From metric</param>
            /// <param name="Value2From">From metric</param>
            /// <param name="Value3From">From metric</param>
            /// <param name="Value4From">From metric</param>
            /// <param name="Value5From">From metric</param>
            /// <param name="Value6From">From metric</param>
            /// <param name="Value1To">To metric</param>
            /// <param name="Value2To">To metric</param>
            /// <param name="Value3To">To metric</param>
            /// <param name="Value4To">To metric</param>
            /// <param name="Value5To">To metric</param>
            /// <param name="Value6To">To metric</param>
            /// <param name="List">Catalogue quad list</param>
            /// <returns>List of quads.</returns>
            private int[] read2KdTreeForBlindSolveQuads(KDTreeDLL.KDTree Kdt, List<HashIndex> HashIndex, float Value1From, float Value2From, float Value3From, float Value4From, float Value5From, float Value6From, float Value1To, float Value2To, float Value3To, float Value4To, float Value5To, float Value6To, List<Quad> List)
            {
                // The six dimensions must follow the same order as Metric0 to Metric5 when the
                // catalogue quads were inserted.
                float[] from = new float[6];
                from[0] = Value1From;
                from[1] = Value2From;
                from[2] = Value3From;
                from[3] = Value4From;
                from[4] = Value5From;
                from[5] = Value6From;

                float[] to = new float[6];
                to[0] = Value1To;
                to[1] = Value2To;
                to[2] = Value3To;
                to[3] = Value4To;
                to[4] = Value5To;
                to[5] = Value6To;

                // The range query returns the stored catalogue quad indexes that fall inside the
                // box in every dimension. The HashIndex and List parameters are not read here.
                object[] l = Kdt.range(from, to);

                int[] res = new int[l.Length];
                int i = 0;
                foreach (object o in l)
                    res[i++] = (int)o;

                return res;
            }

            /// <summary>
            /// Compute the rotation angle between the catalogue angle and the image angle.
            /// </summary>
            /// <param name="CatAngle">Angle of the catalogue.</param>
            /// <param name="ImgAngle">Angle of the image.</param>
            /// <returns>Rotation angle</returns>
            private double computeRotationAngle(double CatAngle, double ImgAngle)
            {
                // The difference is wrapped into -180 to 180 and then negated. For example, an
                // image angle of 350 and a catalogue angle of 10 give 340, which wraps to -20, and
                // 20 is returned.
                double res = ImgAngle - CatAngle;
                if (res > 180)
                    res = -(360 - res);

                if (res < -180)
                    res = 360 + res;

                return -res;
            }

            /// <summary>
            /// Compute angle of a triangle
            /// </summary>
            /// <param name="P1X">X of vertex 1</param>
            /// <param name="P1Y">Y of vertex 1</param>
            /// <param name="P2X">X of vertex 2</param>
            /// <param name="P2Y">Y of vertex 2</param>
            /// <param name="P3X">X of vertex 3</param>
            /// <param name="P3Y">Y of vertex 3</param>
            /// <param name="IDP1">ID of vertex 1</param>
            /// <param name="IDP2">ID of vertex 2</param>
            /// <param name="IDP3">ID of vertex 3</param>
            /// <returns>List of vertices</returns>
            private List<TriangleVertice> computeTriangleAngles(double P1X, double P1Y, double P2X, double P2Y, double P3X, double P3Y, int IDP1, int IDP2, int IDP3)
            {
                // The angles follow the law of cosines. The third angle is 180 minus the other
                // two, which avoids a third Acos call.
                List<TriangleVertice> res = new List<TriangleVertice>();
                TriangleVertice vertex;

                double d12 = tools.Distance(P1X, P1Y, P2X, P2Y);
                double d23 = tools.Distance(P2X, P2Y, P3X, P3Y);
                double d31 = tools.Distance(P3X, P3Y, P1X, P1Y);

                vertex = new TriangleVertice();
                vertex.ID = IDP1;
                // This is the angle at P1, between sides d12 and d31. If two vertices coincide, a
                // zero in the denominator makes it NaN.
                vertex.Angle = (float)tools.RadToDeg(Math.Acos((d12 * d12 + d31 * d31 - d23 * d23) / (2 * d12 * d31)));
                double sumOfTwo = vertex.Angle;
                res.Add(vertex);

                vertex = new TriangleVertice();
                vertex.ID = IDP3;
                // This angle is between d23 and d31, so it is the angle at P3, and that is why it
                // is labelled IDP3.
                vertex.Angle = (float)tools.RadToDeg(Math.Acos((d23 * d23 + d31 * d31 - d12 * d12) / (2 * d23 * d31)));
                sumOfTwo += vertex.Angle;
                res.Add(vertex);

                vertex = new TriangleVertice();
                vertex.ID = IDP2;
                vertex.Angle = (float)(180.0 - sumOfTwo);
                res.Add(vertex);

                // Sorting from largest to smallest angle gives a vertex order that does not depend
                // on the order of the inputs.
                res = res.OrderByDescending(v => v.Angle).ToList();

                return res;
            }

            #endregion
            #region Public Methods - Implementation

            /// <summary>
            /// Distribute catalogue stars spatially to be read multi-threaded.
            /// </summary>
            /// <param name="Side">FOV field of view in degrees.</param>
            /// <param name="MaxCatalogueStars">Number of maximum catalogue stars.</param>
            /// <param name="MaxMag">Magnitude filter for the high magnitudes tail (very bright stars).</param>
            /// <param name="MinMag">Magnitude filter for the low magnitudes tail (very faint stars).</param>
            /// <param name="GridSize">Grid size to build the spatial partitions.</param>
            /// <param name="Transformed">Use non-transformed or transformed coordinates (in case of mosaics distorted images, e.g. Barrel, SIP polynomial).</param>
            private void distributeCatalogueStars(double Side, int MaxCatalogueStars, double MaxMag, double MinMag, int GridSize, bool Transformed)
            {
                // Both branches do the same work; this one reads RATransformed and DECTransformed
                // instead of RA and DEC.
                if (Transformed)
                {
                    // First
                    if (CatalogueStars.Where(s => s.Magnitude <= MaxMag && s.Magnitude >= MinMag).ToList().Count >= NPARTITIONS)
                        _cataloguestars = CatalogueStars.Where(s => s.Magnitude <= MaxMag && s.Magnitude >= MinMag).ToList();
                    else
                    {
                        // If too few stars pass the magnitude filter, the full unfiltered
                        // catalogue is used with no grid limit, and the method returns early.
                        _cataloguestars = CatalogueStars.ToList();
                        return;
                    }

                    // Stars are sorted by magnitude first, so Take keeps the lowest-magnitude
                    // stars in each cell.
                    _cataloguestars = _cataloguestars.OrderBy(s => s.Magnitude).ToList();
                    double minRA = _cataloguestars.OrderBy(s => s.RATransformed).ToList()[0].RATransformed;
                    double minDEC = _cataloguestars.OrderBy(s => s.DECTransformed).ToList()[0].DECTransformed;

                    List<CatalogueStar> res = new List<CatalogueStar>();

                    // GridSize is taken as a square number. For example, 16 gives a 4 by 4 grid. A
                    // value that is not square loses cells, because the side is truncated.
                    int sidePartition = (int)Math.Sqrt(GridSize);
                    // The grid spans twice Side from the minimum RA and minimum DEC. The RA width
                    // uses the declination of the first star after the magnitude sort, not the
                    // field centre.
                    double sideRA = tools.ReverseAngularSeparation(_cataloguestars[0].DECTransformed, Convert.ToDouble(Side * 2)) / Convert.ToDouble(sidePartition);
                    double sideDEC = Convert.ToDouble(Side * 2) / Convert.ToDouble(sidePartition);

                    for (int ra = 0; ra < sidePartition; ra++)
                    {
                        // The bounds are strict on both sides, so stars lying exactly on a cell
                        // edge or at the minimum are dropped. Each cell keeps at most
                        // MaxCatalogueStars / GridSize stars; for example, 400 / 16 gives 25.
                        for (int dec = 0; dec < sidePartition; dec++)
                            res.AddRange(_cataloguestars.Where(cs => cs.RATransformed > minRA + (ra) * sideRA && cs.RATransformed < minRA + (ra + 1) * sideRA && cs.DECTransformed > minDEC + (dec) * sideDEC && cs.DECTransformed < minDEC + (dec + 1) * sideDEC).ToList().Take(MaxCatalogueStars / GridSize).ToList()); ;
                    }

                    // The filtered list is cleared before the grid result replaces it; res is a
                    // separate list, so it is not affected.
                    _cataloguestars.Clear();
                    _cataloguestars = res;
                }
                else
                {
                    if (CatalogueStars.Where(s => s.Magnitude <= MaxMag && s.Magnitude >= MinMag).ToList().Count >= NPARTITIONS)
                        _cataloguestars = CatalogueStars.Where(s => s.Magnitude <= MaxMag && s.Magnitude >= MinMag).ToList();
                    else
                    {
                        // When too few stars pass the filter, the full catalogue is used with no
                        // grid limit.
                        _cataloguestars = CatalogueStars.ToList();
                        return;
                    }

                    _cataloguestars = _cataloguestars.OrderBy(s => s.Magnitude).ToList();
                    double minRA = _cataloguestars.OrderBy(s => s.RA).ToList()[0].RA;
                    double minDEC = _cataloguestars.OrderBy(s => s.DEC).ToList()[0].DEC;

                    List<CatalogueStar> res = new List<CatalogueStar>();

                    int sidePartition = (int)Math.Sqrt(GridSize);
                    // The RA cell width is scaled using the declination of the brightest star,
                    // that is, the first one after the magnitude sort.
                    double sideRA = tools.ReverseAngularSeparation(_cataloguestars[0].DEC, Convert.ToDouble(Side * 2)) / Convert.ToDouble(sidePartition);
                    double sideDEC = Convert.ToDouble(Side * 2) / Convert.ToDouble(sidePartition);

                    for (int ra = 0; ra < sidePartition; ra++)
                    {
                        // The same strict bounds and per-cell cap apply as in the transformed
                        // branch.
                        for (int dec = 0; dec < sidePartition; dec++)
                            res.AddRange(_cataloguestars.Where(cs => cs.RA > minRA + (ra) * sideRA && cs.RA < minRA + (ra + 1) * sideRA && cs.DEC > minDEC + (dec) * sideDEC && cs.DEC < minDEC + (dec + 1) * sideDEC).ToList().Take(MaxCatalogueStars / GridSize).ToList()); ;
                    }

                    _cataloguestars.Clear();
                    _cataloguestars = res;
                }
            }

            #endregion
        }
    }
}
