/*
 * Plate-solves one image: it checks the starting RA/DEC, resamples large images to half size when
 * asked, optionally refines the starting point with a quasi-blind solve, then runs star detection,
 * catalogue reading and rotation, triangle encoding, triangle matching and match verification. The
 * steps pass data through shared instance state (Image, CatalogueStars, ImageTriangles,
 * CatalogueTriangles, the partitioned KD-trees, Astrometry), so they must run in this order. A
 * failed verification is retried up to MaxTrials times with larger star and triangle limits.
 * Progress goes to the caller's Messages list, and the outcome goes to Solved and Astrometry.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using KDTreeDLL;

namespace FASTTools
{
   public partial class Tools
   {
      public partial class PlateSolve
      {
         /// <summary>
         /// Returns nothing; the result is read from Solved and Astrometry afterwards. Each failure
         /// path here sets Solved to false and adds a CRITICAL message with SolveStep -1. Those
         /// paths are bad coordinates, too few detected stars, no solution after all trials, and
         /// any exception. ImageArray, ImageWidth, ImageHeight, ApproximatedResoltion,
         /// SearchRadius, MaxStars and MaxTriangles are changed locally as the solve goes on.
         /// Messages is the caller's list and is only appended to.
         /// </summary>
         public void Solve(Array[]                 ImageArray,
                           double                  InitRA,
                           double                  InitDEC,
                           double                  ApproximatedResoltion,
                           double                  SearchRadius,
                           int                     KernelSize,
                           int                     MaxStars,
                           int                     MaxTriangles,
                           double                  MinCatalogueStarMagnitude,
                           double                  MaxCatalogueStarMagnitude,
                           int                     StarArea,
                           double                  EpsAngle,
                           double                  MaxAngSep,
                           int                     ImageWidth,
                           int                     ImageHeight,
                           string                  CataloguePath,
                           string                  DateObs,
                           bool                    GSC,
                           ref List<MessageStruct> Messages,
                           int                     MaxTrials,
                           bool                    Resampling,
                           bool                    EnableAI)
         {
            // Every step that fails either throws or returns false, and a false result is turned
            // into a thrown exception. This block therefore catches every failure and reports it
            // through a single path.
            try
            {
               // Reset on each call so a warning from an earlier solve does not carry over. It is
               // set again further down only when between 5 and 20 stars are detected.
               FewStarsWarning = false;
               Stopwatch stepWatch  = new Stopwatch();
               Stopwatch totalWatch = new Stopwatch();
               totalWatch.Start();

               _regsettings = tools.GetRegionalSettings();

               // For an even size the centre is half the size minus one, and for an odd size it is
               // exactly half. For example, a width of 4000 gives 1999.0 and a width of 4001 gives
               // 2000.5.
               if (ImageWidth % 2 == 0) _imagecenterX = ImageWidth / 2.0 - 1.0; else _imagecenterX = ImageWidth / 2.0;
               if (ImageHeight % 2 == 0) _imagecenterY = ImageHeight / 2.0 - 1.0; else _imagecenterY = ImageHeight / 2.0;

               // Halved once here. Every later use, including catalogue reading, encoding and the
               // reported "initial" search radius, sees the halved value. For example, 2.0 becomes
               // 1.0.
               SearchRadius /= 2.0;

               // Checked before any field is assigned, so a NaN start leaves _initRA, _initDEC and
               // _resolution as they were from an earlier call.
               if (double.IsNaN(InitRA) || double.IsNaN(InitDEC))
               {
                  Messages.Add(new MessageStruct
                  {
                     Message    = "> Solver failed: initial RA/DEC not correctly set",
                     UpdateType = false,
                     SolveStep  = -1,
                     Priority   = MessagePriorities.CRITICAL
                  });
                  Solved = false;
                  return;
               }

               // The catalogue reading and rotation calls below take their centre from these
               // fields, not from the parameters.
               _initRA     = InitRA;
               _initDEC    = InitDEC;
               // Stored before any resampling, so _resolution keeps the native scale even when the
               // local ApproximatedResoltion is doubled later.
               _resolution = ApproximatedResoltion;

               // An empty list makes the first trial read the catalogue, because that read is
               // guarded by CatalogueStars.Count == 0.
               CatalogueStars = new List<CatalogueStar>();
               CatalogueStars.Clear();
               _starcataloguepath = CataloguePath;

               // Resampling is only possible when at least one side reaches 2500 pixels. A
               // 2000x2000 image always runs at native size whatever the flag says, while a
               // 3000x2000 image goes to the else branch.
               if (ImageWidth < 2500 && ImageHeight < 2500)
               {
                  Messages.Add(new MessageStruct
                  {
                     Message    = "> Resampling: ignoring resampling. Image can be processed with native size",
                     UpdateType = false,
                     SolveStep  = 1,
                     Priority   = MessagePriorities.INFO
                  });
                  Resampling   = false;
                  Resized      = false;
                  ResizeFactor = 1.0;
               }
               else
               {
                  Messages.Add(new MessageStruct
                  {
                     Message    = string.Format("> Resampling: {0}", Resampling.ToString()),
                     UpdateType = false,
                     SolveStep  = 1,
                     Priority   = MessagePriorities.INFO
                  });

                  if (Resampling)
                  {
                     // Halving the size uses integer division, so a width of 4001 becomes 2000.
                     // The centre is then recomputed for the new size. The scale per pixel
                     // doubles, for example 1.2"/px becomes 2.4"/px. Resized and ResizeFactor
                     // record this for later FOV calculations.
                     ImageArray   = tools.Resample(ImageArray);
                     ImageWidth  /= 2;
                     ImageHeight /= 2;
                     if (ImageWidth % 2 == 0) _imagecenterX = ImageWidth / 2.0 - 1.0; else _imagecenterX = ImageWidth / 2.0;
                     if (ImageHeight % 2 == 0) _imagecenterY = ImageHeight / 2.0 - 1.0; else _imagecenterY = ImageHeight / 2.0;
                     ApproximatedResoltion *= 2.0;
                     Resized      = true;
                     ResizeFactor = 2.0;
                  }
                  else
                  {
                     Resized      = false;
                     ResizeFactor = 1.0;
                  }

                  // Width is taken as the length of the first row and height as the number of
                  // rows, so the array is indexed row first.
                  Messages.Add(new MessageStruct
                  {
                     Message    = string.Format("> Image Width: {0}", ImageArray[0].Length.ToString()),
                     UpdateType = false,
                     SolveStep  = 1,
                     Priority   = MessagePriorities.INFO
                  });
                  Messages.Add(new MessageStruct
                  {
                     Message    = string.Format("> Image Height: {0}", ImageArray.Length.ToString()),
                     UpdateType = false,
                     SolveStep  = 1,
                     Priority   = MessagePriorities.INFO
                  });
               }

               // _trials is shared state and counts failed verification rounds. The original
               // centre and radius are kept so the final report can use the caller's values after
               // a quasi-blind solve has moved the centre.
               _trials = 0;
               double initialSearchRadius = SearchRadius;
               double initialRA           = InitRA;
               double initialDEC          = InitDEC;
               PlateSolveStep = 1;

               // The blind radius is the shorter image side times the scale, converted from
               // arcseconds to degrees and then halved. For example, 2000 px at 2.4"/px gives
               // 4800", which is 1.333°, which halves to 0.667°. If resampling ran, the halved
               // size and doubled scale are used. If the blind solve fails, the original
               // coordinates are kept.
               if (QuasiBlindPlateSolve)
               {
                  double blindSearchRadius = ImageWidth < ImageHeight
                                           ? ImageWidth * ApproximatedResoltion
                                           : ImageHeight * ApproximatedResoltion;
                  blindSearchRadius /= 3600.0;
                  blindSearchRadius /= 2.0;

                  if (QuasiBlindSolve(ImageArray, StarArea, MaxStars, 0.005f, CataloguePath, InitRA, InitDEC,
                                      blindSearchRadius, ApproximatedResoltion, MaxCatalogueStarMagnitude,
                                      ref Messages, EnableAI))
                  {
                     // The blind-solve centre replaces both the local and the field copies. The
                     // catalogue is emptied so the first trial reads it again around the new
                     // centre.
                     InitRA   = _rafromblindsolve;
                     InitDEC  = _decfromblindsolve;
                     _initRA  = InitRA;
                     _initDEC = InitDEC;
                     CatalogueStars = new List<CatalogueStar>();
                     CatalogueStars.Clear();
                  }
               }

               // Each pass either solves and breaks, or raises the star and triangle limits and
               // tries again. If MaxTrials is 0 the loop body never runs.
               while (_trials < MaxTrials)
               {
                  Messages.Add(new MessageStruct
                  {
                     Message    = "> Start solving using:",
                     UpdateType = false,
                     SolveStep  = 1
                  });

                  RightAscensionHHMMSS raHHMMSS  = tools.ConvertRAToHHMMSS(InitRA);
                  DeclinationDDMMSS    decDDMMSS = tools.ConvertDECToDDMMSS(InitDEC);

                  Messages.Add(new MessageStruct
                  {
                     Message    = string.Format("> Star area: {0}", StarArea),
                     UpdateType = false,
                     SolveStep  = 1,
                     Priority   = MessagePriorities.INFO
                  });
                  // The .Replace(",", ".") calls used throughout keep a decimal point in messages
                  // even when the current culture formats decimals with a comma.
                  Messages.Add(new MessageStruct
                  {
                     Message    = string.Format("> RA = {0}° ( {1}h {2}m {3}s )",
                                     InitRA.ToString("0.000").Replace(",", "."),
                                     raHHMMSS.HH, raHHMMSS.MM, (int)raHHMMSS.SS)
                                + string.Format(" | DEC = {0}° ( {1}° {2}' {3}\" )",
                                     InitDEC.ToString("0.000").Replace(",", "."),
                                     decDDMMSS.DD, decDDMMSS.MM, (int)decDDMMSS.SS)
                                + string.Format(" | Scale = {0}\"\\px",
                                     ApproximatedResoltion.ToString("0.000").Replace(",", ".")),
                     UpdateType = false,
                     SolveStep  = 1,
                     Priority   = MessagePriorities.CRITICAL
                  });
                  Messages.Add(new MessageStruct
                  {
                     Message    = string.Format("> Search radius = {0}°", SearchRadius.ToString("0.000").Replace(",", ".")),
                     UpdateType = false,
                     SolveStep  = 1,
                     Priority   = MessagePriorities.INFO
                  });
                  Messages.Add(new MessageStruct
                  {
                     Message    = string.Format("> Using {0} stars", MaxStars.ToString()),
                     UpdateType = false,
                     SolveStep  = 1,
                     Priority   = MessagePriorities.INFO
                  });
                  Messages.Add(new MessageStruct
                  {
                     Message    = string.Format("> Max. Number of Triangles: {0}", MaxTriangles.ToString()),
                     UpdateType = false,
                     SolveStep  = 1,
                     Priority   = MessagePriorities.INFO
                  });
                  Messages.Add(new MessageStruct
                  {
                     Message    = string.Format("> HiRes Flag: {0}", _hiResImages.ToString()),
                     UpdateType = false,
                     SolveStep  = 1,
                     Priority   = MessagePriorities.INFO
                  });

                  // The handler is built only on the first trial and only outside quasi-blind
                  // mode. In quasi-blind mode neither this nor peak detection runs here, so Image
                  // must already hold an image and its RestrictedPeaks before Image.Width is read
                  // below.
                  if (ImageArray != null && _trials == 0 && !QuasiBlindPlateSolve)
                     Image = new ImageHandler(ImageArray, _network);

                  stepWatch.Restart();

                  Messages.Add(new MessageStruct
                  {
                     Message    = string.Format("> AI is {0}", EnableAI ? "enabled" : "disabled"),
                     UpdateType = false,
                     SolveStep  = 2,
                     Priority   = MessagePriorities.INFO
                  });
                  Messages.Add(new MessageStruct
                  {
                     Message    = "> Running star detection routine: ",
                     UpdateType = false,
                     SolveStep  = 2,
                     Priority   = MessagePriorities.CRITICAL
                  });

                  // A margin of twice StarArea is left on each edge. For example, StarArea 5 on a
                  // 2000-pixel width gives startX 10 and searchWidth 1980.
                  int startX       = StarArea * 2;
                  int startY       = StarArea * 2;
                  int searchWidth  = Image.Width - 2 * startX;
                  int searchHeight = Image.Height - 2 * startY;

                  // Detection and the star-count checks run only on the first trial. Later trials
                  // reuse the same detected peaks, so the growing MaxStars and MaxTriangles only
                  // change the encoding steps.
                  if (_trials == 0)
                  {
                     PlateSolveStep = 2;
                     if (!QuasiBlindPlateSolve)
                     {
                        // A false result is turned into an exception carrying the handler's own
                        // message. The peaks are committed before their count is checked.
                        if (!Image.ClusteredPeakDetector(startX, startY, searchWidth, searchHeight, StarArea, 1.5, MaxStars,
                                                         _savepeaks, EnableAI, _savepeakpath, Resized, 16, true, false))
                           throw new Exception(Image.ExceptionMessage);
                        CommitPeakData(true);
                     }

                     // With fewer than five restricted peaks there are too few stars to form
                     // enough triangles, so the solve stops at once without retrying.
                     if (Image.RestrictedPeaks.Count < 5)
                     {
                        Messages.Add(new MessageStruct
                        {
                           Message    = string.Format("too few stars found ( {0}s )",
                                           (stepWatch.ElapsedMilliseconds / 1000.0).ToString("0.00").Replace(",", "."),
                                           Image.RestrictedPeaks.Count.ToString()),
                           UpdateType = true,
                           SolveStep  = -1,
                           Priority   = MessagePriorities.CRITICAL
                        });
                        SolveStep = 2;
                        stepWatch.Stop();
                        Solved = false;
                        return;
                     }

                     // Counts from 5 to 20 still proceed, but they raise FewStarsWarning for the
                     // caller.
                     if (Image.RestrictedPeaks.Count <= 20) FewStarsWarning = true;
                     SolvingImage = Image.SolvingImage;
                  }

                  // Completion messages in this method use UpdateType true, while step-start
                  // messages use false.
                  Messages.Add(new MessageStruct
                  {
                     Message    = string.Format("found {1} stars ( {0}s )",
                                     (stepWatch.ElapsedMilliseconds / 1000.0).ToString("0.00").Replace(",", "."),
                                     Image.RestrictedPeaks.Count.ToString()),
                     UpdateType = true,
                     SolveStep  = 2,
                     Priority   = MessagePriorities.CRITICAL
                  });
                  SolveStep = 2;

                  stepWatch      = new Stopwatch();
                  PlateSolveStep = 3;

                  // The catalogue is read and rotated only when the list is empty, which happens
                  // on the first trial or after a successful quasi-blind solve cleared it. Later
                  // trials reuse the rotated list.
                  if (CatalogueStars.Count == 0)
                  {
                     stepWatch.Restart();
                     Messages.Add(new MessageStruct
                     {
                        Message    = "> Reading catalogue from DB...",
                        UpdateType = false,
                        SolveStep  = 3,
                        Priority   = MessagePriorities.INFO
                     });

                     // Arguments are passed with DEC before RA. A null result means the reader
                     // failed and left its reason in _errormessage, while an empty list means no
                     // star matched the radius and magnitude limit.
                     CatalogueStars = readStarG18Catalogue(_initDEC, _initRA, SearchRadius, MaxCatalogueStarMagnitude, MaxStars);
                     if (CatalogueStars == null) throw new Exception(_errormessage);
                     if (CatalogueStars.Count == 0) throw new Exception("No catalogue stars found");

                     Messages.Add(new MessageStruct
                     {
                        Message    = string.Format("Found {1} stars ( {0}s )",
                                        (stepWatch.ElapsedMilliseconds / 1000.0).ToString("0.00").Replace(",", "."),
                                        CatalogueStars.Count.ToString()),
                        UpdateType = true,
                        SolveStep  = 3,
                        Priority   = MessagePriorities.INFO
                     });
                     SolveStep = 3;

                     stepWatch.Restart();
                     Messages.Add(new MessageStruct
                     {
                        Message    = "> Rotating catalogue star coordinates...",
                        UpdateType = false,
                        SolveStep  = 3,
                        Priority   = MessagePriorities.INFO
                     });

                     // The list is replaced by the result for the same centre and radius. Null and
                     // empty results are treated as they were for the read above.
                     CatalogueStars = findCatalogueStars(CatalogueStars, CatalogueStars.Count, _initRA, _initDEC, SearchRadius);
                     if (CatalogueStars == null) throw new Exception(_errormessage);
                     if (CatalogueStars.Count == 0) throw new Exception("No catalogue stars found");

                     Messages.Add(new MessageStruct
                     {
                        Message    = string.Format("Done in {0}s",
                                        (stepWatch.ElapsedMilliseconds / 1000.0).ToString("0.00").Replace(",", ".")),
                        UpdateType = true,
                        SolveStep  = 3,
                        Priority   = MessagePriorities.INFO
                     });
                     SolveStep = 3;
                  }

                  // Triangles, the hash index and the KD-trees from the previous trial are
                  // discarded, so each trial encodes and matches from scratch. NPARTITIONS new
                  // four-dimensional trees are created for the catalogue encoding to fill.
                  ImageTriangles.Clear();
                  _hashCatalogueindexing.Clear();
                  _kdtCataloguePartitioned.Clear();
                  CatalogueTriangles.Clear();

                  for (int p = 0; p < NPARTITIONS; p++)
                     _kdtCataloguePartitioned.Add(new KDTree(4));

                  stepWatch = new Stopwatch();
                  stepWatch.Restart();
                  Messages.Add(new MessageStruct
                  {
                     Message    = "> Encoding image stars. ",
                     UpdateType = false,
                     SolveStep  = 4,
                     Priority   = MessagePriorities.INFO
                  });
                  PlateSolveStep = 4;

                  // Fills ImageTriangles from the detected peaks, capped at MaxTriangles. A false
                  // result carries its reason in _errormessage.
                  if (!EncodeImageStarTriangles(10, MaxTriangles)) throw new Exception(_errormessage);

                  Messages.Add(new MessageStruct
                  {
                     Message    = string.Format("Encoded {1} triangles ( {0}s )",
                                     (stepWatch.ElapsedMilliseconds / 1000.0).ToString("0.00").Replace(",", "."),
                                     ImageTriangles.Count.ToString()),
                     UpdateType = true,
                     SolveStep  = 4,
                     Priority   = MessagePriorities.INFO
                  });
                  SolveStep = 4;

                  stepWatch = new Stopwatch();
                  stepWatch.Restart();
                  Messages.Add(new MessageStruct
                  {
                     Message    = "> Encoding catalogue stars. ",
                     UpdateType = false,
                     SolveStep  = 5,
                     Priority   = MessagePriorities.INFO
                  });
                  PlateSolveStep = 5;

                  // Uses the MaxStars and MaxTriangles values for this trial, which grow after
                  // each failure, together with the halved SearchRadius. The result is left in
                  // CatalogueTriangles and the partitioned KD-trees.
                  if (!EncodeCatalogueStarTriangles(10, MaxCatalogueStarMagnitude, MinCatalogueStarMagnitude,
                                                    MaxStars, MaxTriangles, SearchRadius, true))
                     throw new Exception(_errormessage);

                  Messages.Add(new MessageStruct
                  {
                     Message    = string.Format("Encoded {1} triangles ( {0}s )",
                                     Math.Round(stepWatch.ElapsedMilliseconds / 1000.0, 2).ToString("0.00").Replace(",", "."),
                                     CatalogueTriangles.Count.ToString()),
                     UpdateType = true,
                     SolveStep  = 5,
                     Priority   = MessagePriorities.INFO
                  });
                  SolveStep = 5;

                  stepWatch = new Stopwatch();
                  stepWatch.Start();
                  Messages.Add(new MessageStruct
                  {
                     Message    = "> Matching. ",
                     UpdateType = false,
                     SolveStep  = 6,
                     Priority   = MessagePriorities.INFO
                  });
                  PlateSolveStep = 6;

                  // Matching uses the scale in effect, which is doubled if the image was
                  // resampled. Null is an error, while an empty list still goes on to
                  // verification.
                  List<int[]> triangleMatches = MatchTriangles(EpsAngle, ApproximatedResoltion);
                  if (triangleMatches == null) throw new Exception("Error in matching triangles");

                  Messages.Add(new MessageStruct
                  {
                     Message    = string.Format("Found {1} matches ( {0}s )",
                                     Math.Round(stepWatch.ElapsedMilliseconds / 1000.0, 2).ToString("0.00").Replace(",", "."),
                                     triangleMatches.Count.ToString()),
                     UpdateType = true,
                     SolveStep  = 6,
                     Priority   = MessagePriorities.INFO
                  });
                  SolveStep = 6;

                  stepWatch = new Stopwatch();
                  stepWatch.Restart();
                  Messages.Add(new MessageStruct
                  {
                     Message    = "> Finding best match. ",
                     UpdateType = false,
                     SolveStep  = 7,
                     Priority   = MessagePriorities.INFO
                  });

                  // The match collections are cleared so verification sees only this trial's
                  // candidates.
                  _anglepartitions.Clear();
                  AstrometricMatchesT.Clear();
                  AstrometricMatches.Clear();

                  // The outcome is not returned. It is read from Astrometry.Solved on the next
                  // line.
                  VerifyMatches(triangleMatches, MaxAngSep, ApproximatedResoltion);

                  // On failure, each retry adds 50 stars and 50000 triangles. For example, limits
                  // of 200 and 100000 become 250 and 150000. GC.Collect frees the large triangle
                  // structures discarded by the clears before the next round.
                  if (!Astrometry.Solved)
                  {
                     Messages.Add(new MessageStruct
                     {
                        Message    = string.Format("Failed --> {0}. Recycling #{1}", _errormessage, _trials.ToString()),
                        UpdateType = true,
                        SolveStep  = 7,
                        Priority   = MessagePriorities.INFO
                     });
                     _trials++;
                     GC.Collect();
                     MaxStars     += 50;
                     MaxTriangles += 50000;
                  }
                  else
                  {
                     Messages.Add(new MessageStruct
                     {
                        Message    = string.Format("Done in {0}s",
                                        Math.Round(stepWatch.ElapsedMilliseconds / 1000.0, 2).ToString("0.00").Replace(",", ".")),
                        UpdateType = true,
                        SolveStep  = 7,
                        Priority   = MessagePriorities.INFO
                     });
                     SolveStep = 7;

                     // The solved scale refers to the resampled image, so it is halved back to
                     // native pixels. The FOV then uses twice the halved size. For example, 2000
                     // px at a native 1.2"/px gives 4800", which is 1.333°.
                     if (Resampling) Astrometry.Resolution /= 2.0;
                     Astrometry.FOVWidth  = Resampling ? ImageWidth * 2.0 * Astrometry.Resolution : ImageWidth * Astrometry.Resolution;
                     Astrometry.FOVHeight = Resampling ? ImageHeight * 2.0 * Astrometry.Resolution : ImageHeight * Astrometry.Resolution;
                     Astrometry.FOVWidth  /= 3600.0;
                     Astrometry.FOVHeight /= 3600.0;
                     break;
                  }
               }

               // The caller's coordinates are restored so the report and the angular separation
               // measure against the original guess, not the blind-solve centre.
               if (QuasiBlindPlateSolve)
               {
                  InitRA  = initialRA;
                  InitDEC = initialDEC;
               }

               // Reached when every trial failed, or when MaxTrials allowed no trial.
               if (!Astrometry.Solved)
               {
                  stepWatch.Stop();
                  totalWatch.Stop();
                  Messages.Add(new MessageStruct
                  {
                     Message    = "> Astrometry not solved.",
                     UpdateType = false,
                     SolveStep  = -1,
                     Priority   = MessagePriorities.CRITICAL
                  });
                  Solved = false;
                  return;
               }

               stepWatch.Stop();
               totalWatch.Stop();
               // Total time in seconds, rounded to two decimals, covering everything from the
               // start of the call.
               Astrometry.Elapsed = Math.Round(totalWatch.ElapsedMilliseconds / 1000.0, 2);

               Messages.Add(new MessageStruct
               {
                  Message    = string.Format("> Astrometry solved in {0}s", Astrometry.Elapsed.ToString("0.00").Replace(",", ".")),
                  UpdateType = false,
                  Priority   = MessagePriorities.CRITICAL
               });

               RightAscensionHHMMSS centerRA  = tools.ConvertRAToHHMMSS(Astrometry.PlateCenter.RA);
               DeclinationDDMMSS    centerDEC = tools.ConvertDECToDDMMSS(Astrometry.PlateCenter.DEC);

               Messages.Add(new MessageStruct
               {
                  Message    = "> Plate center:"
                             + string.Format(" RA = {0} ( {1}h {2}m {3}s )",
                                  Astrometry.PlateCenter.RA.ToString("0.00").Replace(",", "."),
                                  centerRA.HH, centerRA.MM,
                                  centerRA.SS.ToString("0.00").Replace(",", "."))
                             + string.Format(" | DEC = {0} ( {1}° {2}' {3}\" )",
                                  Astrometry.PlateCenter.DEC.ToString("0.00").Replace(",", "."),
                                  centerDEC.DD, centerDEC.MM,
                                  centerDEC.SS.ToString("0.00").Replace(",", ".")),
                  UpdateType = false,
                  Priority   = MessagePriorities.CRITICAL
               });

               // Computed again for the message alone. Resized is true exactly when resampling
               // ran, and Astrometry.Resolution is already at native scale by this point.
               double fovWidth  = Resized ? ImageWidth * 2.0 * Astrometry.Resolution / 3600.0 : ImageWidth * Astrometry.Resolution / 3600.0;
               double fovHeight = Resized ? ImageHeight * 2.0 * Astrometry.Resolution / 3600.0 : ImageHeight * Astrometry.Resolution / 3600.0;

               Messages.Add(new MessageStruct
               {
                  Message    = string.Format("> Scale: {0}\"\\px", Astrometry.Resolution.ToString("0.0000").Replace(",", "."))
                             + string.Format(" | PA: {0}°", Astrometry.RotationAngle.ToString("0.0000").Replace(",", "."))
                             + string.Format(" | RMS: {0}px", Astrometry.RMS.ToString("0.00").Replace(",", "."))
                             + string.Format(" | FOV: {0}° ∙ {1}°",
                                  Math.Round(fovWidth, 2).ToString().Replace(',', '.'),
                                  Math.Round(fovHeight, 2).ToString().Replace(',', '.')),
                  UpdateType = false,
                  Priority   = MessagePriorities.CRITICAL
               });
               Messages.Add(new MessageStruct
               {
                  Message    = string.Format("> Initial RA, DEC: {0}°, {1}°",
                                  InitRA.ToString("0.00").Replace(",", "."),
                                  InitDEC.ToString("0.00").Replace(",", ".")),
                  UpdateType = false,
                  Priority   = MessagePriorities.INFO
               });
               // Reports the radius after the halving at the start, not the value the caller
               // passed.
               Messages.Add(new MessageStruct
               {
                  Message    = string.Format("> Search radius: {0}°", initialSearchRadius.ToString("0.00").Replace(",", ".")),
                  UpdateType = false,
                  Priority   = MessagePriorities.INFO
               });

               // The separation is in arcseconds, and dividing by the arcsec-per-pixel scale gives
               // pixels. For example, 36" at 1.2"/px is 30 px.
               double angularSeparation = tools.ArcsecAngularSeparation(Astrometry.PlateCenter.RA, Astrometry.PlateCenter.DEC, InitRA, InitDEC);
               Astrometry.PixelDistanceFromPlateCenter   = angularSeparation / Astrometry.Resolution;
               Astrometry.AngularDistanceFromPlateCenter = angularSeparation;

               Messages.Add(new MessageStruct
               {
                  Message    = string.Format("> Angular sep. from initial RA, DEC: {0}° ( {1}\" ) ( {2}px )",
                                  (angularSeparation / 3600.0).ToString("0.000").Replace(",", "."),
                                  angularSeparation.ToString("0.000").Replace(",", "."),
                                  (angularSeparation / Astrometry.Resolution).ToString("0.000").Replace(",", ".")),
                  UpdateType = false,
                  SolveStep  = -1,
                  Priority   = MessagePriorities.CRITICAL
               });

               // This is the only place Solved is set to true, after every report has been added.
               Solved = true;
            }
            catch (Exception ex)
            {
               // Any exception from any step ends here. Its message is reported and the solve
               // counts as failed.
               Messages.Add(new MessageStruct
               {
                  Message    = string.Format("> Error: {0}", ex.Message),
                  UpdateType = false,
                  SolveStep  = -1,
                  Priority   = MessagePriorities.CRITICAL
               });
               Solved = false;
            }
         }
      }
   }
}
