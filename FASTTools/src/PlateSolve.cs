/*
 * Solves roughly where an image points on the sky. It detects star peaks in the image and builds
 * four-star quads from each peak's nearest neighbours. It then scans a catalogue region around the
 * given RA/DEC in overlapping square tiles, building and matching catalogue quads for each tile.
 * Finally it averages the sky positions of all matches. The methods share class state rather than
 * passing values. `Image`, `_peaks`, `_imagequads`, `CatalogueStars`, `_cataloguequads` and the
 * KD-tree fields are filled by one step and read by the next, so the order in `QuasiBlindSolve`
 * matters. Most failures put text in `_errormessage` and make the method return false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Text.RegularExpressions;
using KDTreeDLL;
using System.Diagnostics;
using Recognition.NeuralNet;
using FASTTools;

namespace FASTTools
{
    public partial class Tools
    {
        public partial class PlateSolve
        {

            #region "Methods"

            /// <param name="ImageArray">Multidimensional array containing the image pixel data</param>
            /// <param name="StarArea">Star aperture of 6-9 pixels is recommended</param>
            /// <param name="MaxStars">Maximum number of star that FIAT3 will match</param>
            /// <param name="TolerancePercentage">Used to match image quads to catalogue quads; this should be between 0.1 and 0.5</param>
            /// <param name="CataloguePath">Fully qualified filename of the file containing the catalogue stars for reference</param>
            /// <param name="RA">Right ascentsion in decimal coordinate format</param>
            /// <param name="DEC">Declination in decimal coordinate format</param>
            /// <param name="Radius">Radius of the region of space to scan</param>
            /// <param name="ApproximatedResolution">Approximated resolution in arcsec/pixel</param>
            /// <param name="MaxCatalogueStarMagnitude">The maximum allowable magnitude for catalogue stars; the fainter the stars the more there will be and it will take longer to process the image</param>
            /// <param name="Messages">A list of MessageStructure objects containing various messages from this method</param>
            /// <param name="AIActive">Use AI-based star peak detector</param>
            public bool
                QuasiBlindSolve(Array[] ImageArray, int StarArea, int MaxStars, float TolerancePercentage, string CataloguePath, double RA, double DEC, double Radius, double ApproximatedResolution, double MaxCatalogueStarMagnitude, ref List<MessageStruct> Messages, bool AIActive)
            {
                // The search radius is twenty times the given `Radius`, capped at 5°. For example,
                // `Radius` 0.1 gives 2.0 and `Radius` 0.5 gives 10, which is cut to 5. The message
                // below reports the full width, 2·`maxr`.
                double maxr = Radius * 20.0;
                maxr = maxr > 5.0 ? 5.0 : maxr; //no need to search more than 5 degrees away from initial estimate
                // Whatever `MaxStars` the caller passed is replaced by 100 before it reaches the
                // peak detector.
                MaxStars = 100;
                Stopwatch timer = new Stopwatch();
                Messages.Add(new MessageStruct { Message = "> Start expanding the search area", UpdateType = false, SolveStep = 1, Priority = MessagePriorities.CRITICAL });
                // Rounded numbers are turned into strings and any decimal comma is replaced by a
                // dot, so messages look the same under comma-decimal regional settings.
                Messages.Add(new MessageStruct { Message = string.Format("> New search area: {0}° · {0}°", Math.Round(2 * maxr, 2).ToString().Replace(',', '.')), UpdateType = false, SolveStep = 1, Priority = MessagePriorities.CRITICAL });
                var coordinates1 = new RightAscensionHHMMSS();
                coordinates1 = tools.ConvertRAToHHMMSS(RA);
                DeclinationDDMMSS coordinates2 = new DeclinationDDMMSS();
                coordinates2 = tools.ConvertDECToDDMMSS(DEC);
                Messages.Add(new MessageStruct { Message = string.Format("> RA = {0}° ( {1}h {2}m {3}s )", new object[] { RA.ToString("0.000").Replace(",", "."), coordinates1.HH, coordinates1.MM, (int)coordinates1.SS }), UpdateType = false, SolveStep = 1, Priority = MessagePriorities.INFO });
                Messages.Add(new MessageStruct { Message = string.Format("> DEC = {0}° ( {1}° {2}' {3}\" )", new object[] { DEC.ToString("0.000").Replace(",", "."), coordinates2.DD, coordinates2.MM, (int)coordinates2.SS }), UpdateType = false, SolveStep = 1, Priority = MessagePriorities.INFO });
                _starcataloguepath = CataloguePath;
                _regsettings = tools.GetRegionalSettings();
                bool newimage = false;
                // An `Image` left over from an earlier call is reused. In that case `newimage`
                // stays false and peak detection is skipped, so the earlier peaks are used.
                if (Image == null)
                {
                    newimage = true;
                    timer.Restart();
                    Messages.Add(new MessageStruct { Message = string.Format("> Opening the image..."), UpdateType = false, SolveStep = 1, Priority = MessagePriorities.INFO });
                    try
                    {
                        // With a null `ImageArray`, no `ImageHandler` is built here and `Image`
                        // stays null.
                        if (ImageArray != null)
                            Image = new ImageHandler(ImageArray, _network);
                        Messages.Add(new MessageStruct
                        {
                            Message = string.Format("> Done in {0}s",
                                Math.Round(timer.ElapsedMilliseconds / (double)1000, 2).ToString("0.00").Replace(",", ".")),
                            UpdateType = true,
                            SolveStep = 1,
                            Priority = MessagePriorities.INFO
                        });
                    }
                    catch
                    {
                        Messages.Add(new MessageStruct { Message = string.Format("> Failed"), UpdateType = true, SolveStep = 1, Priority = MessagePriorities.INFO });
                        // `Solved` is kept equal to the returned value on every exit path.
                        Solved = false;
                        return false;
                    }
                    timer.Stop();
                }
                timer.Restart();
                Messages.Add(new MessageStruct { Message = "> Finding stars in the image...", UpdateType = false, SolveStep = 2, Priority = MessagePriorities.INFO });
                // A 40-pixel border on each side is left out of the peak search. For a 1000×800
                // image, the window starts at (40,40) and is 920×720.
                int startx = 40;
                int starty = 40;
                int width = Image.Width - 2 * startx;
                int height = Image.Height - 2 * starty;
                // Peaks are detected only for a freshly opened image; `CommitPeakData` runs in
                // both cases.
                if (newimage)
                    Image.PeakDetector(startx, starty, width, height, StarArea, MaxStars, true, AIActive, _savepeakpath, false, 1.5, false, null, true);
                CommitPeakData(true);
                // Fewer than five detected peaks stops the solve at step 2.
                if (Image.Peaks.Count < 5)
                {
                    Messages.Add(new MessageStruct { Message = "Failed --> No stars found", UpdateType = true, SolveStep=2, Priority = MessagePriorities.INFO });
                    SolveStep = 2;
                    timer.Stop();
                    Solved = false;
                    return false;
                }
                Messages.Add(new MessageStruct { Message = string.Format("Done in {0}s", Math.Round(timer.ElapsedMilliseconds / (double)1000, 2).ToString("0.00").Replace(",", ".")), UpdateType = true, SolveStep = 1, Priority = MessagePriorities.INFO });
                timer.Restart();
                Messages.Add(new MessageStruct { Message = "> Finding and encoding image quads...", UpdateType = false, SolveStep = 1, Priority = MessagePriorities.INFO });
                // Image quads are built once, in neighbour (non-exhaustive) mode, and then matched
                // against the catalogue quads of every tile.
                if (!findImageQuadsForBlindSolve(false))
                {
                    Messages.Add(new MessageStruct { Message = string.Format("Failed --> {0}", _errormessage), UpdateType = true, SolveStep = 1, Priority = MessagePriorities.INFO });
                    Solved = false;
                    return false;
                }
                Messages.Add(new MessageStruct { Message = string.Format("Done in {0}s", Math.Round(timer.ElapsedMilliseconds / (double)1000, 2).ToString("0.00").Replace(",", ".")), UpdateType = true, SolveStep = 1, Priority = MessagePriorities.INFO });
                timer.Stop();
                List<BlindSolveMatch> matches = new List<BlindSolveMatch>();
                timer.Restart();
                Messages.Add(new MessageStruct { Message = "> Start scanning the region", UpdateType = false, SolveStep = 1, Priority = MessagePriorities.CRITICAL });
                // Catalogue stars within `maxr` of the estimate and no fainter than
                // `MaxCatalogueStarMagnitude` are read. A null result means failure, with the
                // reason in `_errormessage`.
                List<CatalogueStar> cstars = readStarG18Catalogue(DEC, RA, maxr, MaxCatalogueStarMagnitude, 999999);
                if (cstars == null)
                {
                    Messages.Add(new MessageStruct { Message = string.Format("> Scan region failed: {0}", _errormessage), UpdateType = false, SolveStep = 1, Priority = MessagePriorities.CRITICAL });
                    Solved = false;
                    return false;
                }
                // A null result from this second pass is handled the same way as a failed read.
                cstars = findCatalogueStars(cstars, cstars.Count, RA, DEC, maxr);
                if (cstars == null)
                {
                    Messages.Add(new MessageStruct { Message = string.Format("> Scan region failed: {0}", _errormessage), UpdateType = false, SolveStep = 1, Priority = MessagePriorities.CRITICAL });
                    Solved = false;
                    return false;
                }
                // The bounding box of the transformed star coordinates sets the limits of the tile
                // scan below.
                var minra = cstars.Min(s => s.RATransformed);
                var mindec = cstars.Min(s => s.DECTransformed);
                var maxra = cstars.Max(s => s.RATransformed);
                var maxdec = cstars.Max(s => s.DECTransformed);
                double currentra = minra;
                double currentdec = mindec;
                bool completed = false;
                // The scan is a raster. RA advances by `Radius`/2 each tile; once past `maxra` it
                // goes back to `minra` and DEC advances by `Radius`/2, and the scan ends once DEC
                // passes `maxdec`. Each tile spans ±1.2·`Radius`, so neighbouring tiles overlap.
                // With `Radius` 0.5 the step is 0.25 and each tile is 1.2 wide.
                while (!completed)
                {
                    // Each tile keeps only its brightest stars (lowest magnitude first). The count
                    // is capped at the number of image peaks, so catalogue quads come from a star
                    // set about the size of the image's.
                    CatalogueStars = cstars.Where(s => s.DECTransformed > currentdec - Radius * 1.2 && s.DECTransformed < currentdec + Radius * 1.2 && s.RATransformed > currentra - Radius * 1.2 && s.RATransformed < currentra + Radius * 1.2).OrderBy(s1 => s1.Magnitude).Take(_peaks.Count).ToList();
                    // Tiles with four or fewer stars are skipped; they can't yield any quads.
                    if (CatalogueStars.Count>4)
                    {
                        // A quad-building failure in any single tile aborts the whole solve, even
                        // if earlier tiles have already matched.
                        if (!findCatalogueQuadsForBlindSolve(false))
                        {
                            Messages.Add(new MessageStruct { Message = string.Format("> Scan region failed: {0}", _errormessage), UpdateType = false, SolveStep = 1, Priority = MessagePriorities.CRITICAL });
                            Solved = false;
                            return false;
                        }
                        encodeCatalogueQuadsForBlindSolve();
                        // Matches from every tile add up in one list, so one true field can match
                        // from several overlapping tiles.
                        matches.AddRange(verifyMatches(matchQuads(TolerancePercentage)));
                    }
                    currentra += Radius / 2;
                    if (currentra > maxra)
                    {
                        currentdec += Radius / 2;
                        currentra = minra;
                        if (currentdec > maxdec) completed = true;
                    }
                }
                // If no tile produced a match, the solve fails.
                if (matches.Count == 0)
                {
                    Messages.Add(new MessageStruct { Message = "> Scan region failed: no matches", UpdateType = false, SolveStep = 1, Priority = MessagePriorities.CRITICAL });
                    Solved = false;
                    return false;
                }
                double avgra = 0.0;
                double avgdec = 0.0;
                // `uwest` and `ueast` are the smallest and largest matched RA. They decide whether
                // the matches wrap around 0°/360°.
                double uwest = matches.OrderBy(m => m.RA).First().RA;
                double ueast = matches.OrderByDescending(m => m.RA).First().RA;
                double offset = 0.0;
                // When the span between them is larger than the gap through 0°/360°, the matches
                // are treated as straddling that boundary and every RA is rotated by 180° (modulo
                // 360) before averaging, with the rotation undone afterwards.
                if (ueast - uwest > uwest + (360.0 - ueast)) offset = 180.0;
                foreach (var match in matches)
                {
                    avgra += (match.RA + offset) % 360.0;
                    avgdec += match.DEC;
                }
                avgra /= matches.Count;
                avgra = (avgra - offset + 360.0) % 360.0;
                // DEC has no wrap-around, so it is a plain mean.
                avgdec /= matches.Count;
                // The averaged position is kept, as floats, in the blind-solve fields.
                _rafromblindsolve = (float)avgra;
                _decfromblindsolve = (float)avgdec;
                // `match2` is used only to format the result message in sexagesimal form.
                BlindSolveMatch match2 = new BlindSolveMatch();
                match2.RA = _rafromblindsolve;
                match2.DEC = _decfromblindsolve;
                match2.RAHHMMSS = tools.ConvertRAToHHMMSS(match2.RA);
                match2.DECDDMMSS = tools.ConvertDECToDDMMSS(match2.DEC);
                Messages.Add(new MessageStruct { Message = string.Format("> Done in {0}s", Math.Round(timer.ElapsedMilliseconds / (double)1000, 2).ToString("0.00").Replace(",", ".")), UpdateType = true, SolveStep = 1, Priority = MessagePriorities.INFO });
                Messages.Add(new MessageStruct { Message = string.Format("> Match(es) found: {0}", matches.Count), UpdateType = false, SolveStep = 1, Priority = MessagePriorities.CRITICAL });
                timer.Stop();
                Messages.Add(new MessageStruct { Message = "> New initial coordinates found", UpdateType = false, SolveStep = 1, Priority = MessagePriorities.CRITICAL });
                Messages.Add(new MessageStruct {
                    Message = string.Format("> RA: {0} ({1}h {2}m {3}s)", Math.Round((double)match2.RA, 2).ToString("0.00")
                        .Replace(",", "."), match2.RAHHMMSS.HH, match2.RAHHMMSS.MM, (int)match2.RAHHMMSS.SS) + string.Format(" | DEC: {0} ({1}° {2}' {3}\")",
                        Math.Round((double)match2.DEC, 2).ToString("0.00").Replace(",", "."), match2.DECDDMMSS.DD, match2.DECDDMMSS.MM, (int)match2.DECDDMMSS.SS),
                    UpdateType = false,
                    SolveStep = 1,
                    Priority = MessagePriorities.CRITICAL
                });
                Solved = true;
                return true;
            }

            /// <summary>
            /// Finds quads in the catalogue at the scanned region.
            /// </summary>
            private bool findCatalogueQuadsForBlindSolve(bool Exhaustive)
            {
                // In neighbour mode, the stars are first put into a 2-D KD tree. Then each star's
                // KD-tree neighbours form one quad, and stars with fewer than four neighbours add
                // nothing.
                if (!Exhaustive)
                {
                    try
                    {
                        // Throwing here routes the failure through the catch, which copies the
                        // message into `_errormessage`.
                        if (!encodeCatalogueStarsForBlindSolve()) throw new Exception("Error in catalogue star encoding");
                        // The list is cleared because this runs once per scanned tile, and each
                        // tile must be matched only on its own quads.
                        _cataloguequads.Clear();
                        for (int i = 0; i < CatalogueStars.Count; i++)
                        {
                            // `CatalogueStars` is read after encoding, which may have shrunk it.
                            // The loop therefore walks the same filtered list whose indices were
                            // stored in the KD tree.
                            List<CatalogueStar> stars = read2KdTreeForBlindSolveStars(_kdtCatalogueStarsBlindSolve, CatalogueStars[i].RATransformed, CatalogueStars[i].DECTransformed, CatalogueStars);
                            if (stars.Count < 4)
                                continue;
                            _cataloguequads.Add(computeQuadForBlindSolve(stars));
                        }
                        return true;
                    }
                    catch (Exception e)
                    {
                        _errormessage = e.Message;
                        return false;
                    }
                }
                else
                {
                    // Exhaustive mode builds one quad from every four-star combination of indices.
                    // The number grows as C(n,4), so 20 stars give 4845 quads.
                    try
                    {
                        _cataloguequads.Clear();
                        int[] dummy = new int[CatalogueStars.Count];
                        for (int i = 0; i < dummy.Length; i++) dummy[i] = i;
                        List<int[]> combinations = _ccatalogue.ComputeCombinations(dummy, 4);
                        if (combinations == null) throw new Exception("No combinations found");
                        foreach (var group in combinations)
                        {
                            List<CatalogueStar> stars = new List<CatalogueStar>
                            {
                                CatalogueStars[group[0]],
                                CatalogueStars[group[1]],
                                CatalogueStars[group[2]],
                                CatalogueStars[group[3]]
                            };
                            _cataloguequads.Add(computeQuadForBlindSolve(stars));
                        }
                        // Unlike neighbour mode, exhaustive mode rejects fewer than four quads and
                        // sorts the result.
                        if (_cataloguequads == null) throw new Exception("No quads found");
                        if (_cataloguequads.Count < 4) throw new Exception("Too few quads");
                        // The sort is lexicographic: by `ID1`, then `ID2`, `ID3` and `ID4`.
                        _cataloguequads = _cataloguequads.OrderBy(iq => iq.ID1).ThenBy(iq1 => iq1.ID2).ThenBy(iq2 => iq2.ID3).ThenBy(iq3 => iq3.ID4).ToList();
                        return true;
                    }
                    catch (Exception e)
                    {
                        _errormessage = e.Message;
                        return false;
                    }
                }
            }

            /// <summary>
            /// Locates quads of detected star peaks in image.
            /// </summary>
            private bool findImageQuadsForBlindSolve(bool Exhaustive)
            {
                try
                {
                    // Neighbour mode makes one quad from each peak and its KD-tree neighbours in
                    // pixel coordinates. Peaks with fewer than four neighbours are skipped.
                    if (!Exhaustive)
                    {
                        encodeImageStarsForBlindSolve();
                        for (int i = 0; i < _peaks.Count; i++)
                        {
                            List<ImageHandler.ImagePixel> stars = read2KdTreeForBlindSolveStars(_kdtImageStarsBlindSolve, _peaks[i].X, _peaks[i].Y, _peaks);
                            if (stars.Count < 4)
                                continue;
                            _imagequads.Add(computeQuadForBlindSolve(stars));
                        }
                    }
                    else
                    {
                        // The index array 0..n−1 lets `ComputeCombinations` produce every group of
                        // four peak indices.
                        int[] dummy = new int[_peaks.Count];
                        for (int i = 0; i < dummy.Length; i++) dummy[i] = i;
                        List<int[]> combinations = _ccatalogue.ComputeCombinations(dummy, 4);
                        if (combinations == null) throw new Exception("No combinations found");
                        foreach (var group in combinations)
                        {
                            List<ImageHandler.ImagePixel> stars = new List<ImageHandler.ImagePixel>
                            {
                                _peaks[group[0]],
                                _peaks[group[1]],
                                _peaks[group[2]],
                                _peaks[group[3]]
                            };
                            _imagequads.Add(computeQuadForBlindSolve(stars));
                        }
                    }
                    // In both modes, fewer than four image quads counts as failure.
                    if (_imagequads == null) throw new Exception("No quads found");
                    if (_imagequads.Count < 4) throw new Exception("Too few quads");
                    // The same `ID1`..`ID4` lexicographic order is used for the catalogue quads in
                    // exhaustive mode.
                    _imagequads = _imagequads.OrderBy(iq => iq.ID1).ThenBy(iq1 => iq1.ID2).ThenBy(iq2 => iq2.ID3).ThenBy(iq3 => iq3.ID4).ToList();
                    return true;
                }
                catch (Exception e)
                {
                    _errormessage = e.Message;
                    return false;
                }
            }

            /// <summary>
            /// Encodes the catalogue stars in a KD tree.
            /// </summary>
            /// <returns>Boolean</returns>
            private bool encodeCatalogueStarsForBlindSolve()
            {
                try
                {
                    // A fresh 2-D tree is made on every call, so each tile starts with no stars
                    // from earlier tiles.
                    _kdtCatalogueStarsBlindSolve = new KDTree(2);
                    // Stars are grouped by `RATransformed` + `DECTransformed`, and only groups
                    // with exactly one member survive. Every star sharing a sum is dropped, not
                    // just reduced to one. For example, (10.0, 5.0) and (12.0, 3.0) both sum to
                    // 15.0 and are both removed. `CatalogueStars` itself is replaced by the
                    // filtered list.
                    CatalogueStars = CatalogueStars.GroupBy(x => (x.RATransformed + x.DECTransformed)).Where(x => x.Count() == 1).Select(x => x.First()).ToList();
                        for (int i = 0; i < CatalogueStars.Count; i++)
                        {
                            CatalogueStar cstar = CatalogueStars[i];
                            float[] features = new float[2] { (float)cstar.RATransformed, (float)cstar.DECTransformed };
                            // The stored value is the star's index in the filtered
                            // `CatalogueStars`, so a tree hit maps straight back to a list entry.
                            _kdtCatalogueStarsBlindSolve.insert(features, i);
                        }
                    return true;
                }
                catch (Exception)
                {
                    // No message is recorded here; the caller turns the false result into its own
                    // error text.
                    return false;
                }
            }

            /// <summary>
            /// Encodes image star peaks in kdtree.
            /// </summary>
            /// <returns>Boolean</returns>
            private bool encodeImageStarsForBlindSolve()
            {
                // Each peak is keyed by its pixel (X, Y), with its index in `_peaks` as the value.
                // The tree is not recreated here, so entries go into whatever
                // `_kdtImageStarsBlindSolve` already holds.
                for (int i = 0; i < _peaks.Count; i++)
                {
                    ImageHandler.ImagePixel ipixel = _peaks[i];
                    float[] features = new float[2] { (float)ipixel.X, (float)ipixel.Y };
                    _kdtImageStarsBlindSolve.insert(features, i) ;
                }
                    return true;
            }

            /// <summary>
            /// Encodes catalogue quads in kdtree.
            /// </summary>
            /// <returns>Boolean</returns>
            private bool encodeCatalogueQuadsForBlindSolve()
            {
                // Quads are keyed in a 6-D tree by their six metrics, so matching is done by
                // nearest metric vector and not by star positions. The tree is rebuilt on each
                // call, that is, once per tile.
                _kdtCatalogueQuadsBlindSolve = new KDTree(6); //metric based
                // Quads are grouped by the combined key `ID1` + `ID2` + `ID3` + `ID4`. Every quad
                // whose key is shared with another is discarded, and only quads with a unique key
                // are kept.
                _cataloguequads = _cataloguequads.GroupBy(x => (x.ID1 + x.ID2 + x.ID3 + x.ID4)).Where(x => x.Count() == 1).Select(x => x.First()).ToList();
                    for (int i = 0; i < _cataloguequads.Count; i++)
                    {
                        Quad quad = _cataloguequads[i];
                        float[] features = new float[6] { quad.Metric0, quad.Metric1, quad.Metric2, quad.Metric3, quad.Metric4, quad.Metric5 };
                        // The value `i` is the quad's position in the filtered `_cataloguequads`,
                        // so a nearest-neighbour hit identifies that quad.
                        _kdtCatalogueQuadsBlindSolve.insert(features, i);
                    }
                return true;
            }
            #endregion
        }
    }
}
