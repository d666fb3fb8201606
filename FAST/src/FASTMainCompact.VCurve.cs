/*
 * Runs several long jobs for the compact main form: plate solving an image file, polling memory
 * and CPU use, building a V-curve of star size (HFD) against focuser position, and starting
 * autofocus on a chosen filter. PlateSolveThread reads calibration values from the image header,
 * works out a search radius and passes everything to the shared FASTPlateSolve.PlateSolve solver,
 * whose Astrometry holds the result. checkmemoryandCPU never returns, so it needs its own thread;
 * it pushes each sample onto history arrays and updates two labels through Invoke. vCurve measures
 * points with the focuser or loads them from a file, then fits lines and polynomials in the shared
 * FASTAutofocus state and the form's _lx/_ly/_qx/_qy fields, moves to best focus and sets
 * NEARFOCUS.
 */
using FASTCustomControls;
using FASTTools;
using FASTTools.UI;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Management;
using System.Threading;
using System.Windows.Forms;
using static FASTTools.Tools;
using static FASTTools.Tools.PlateSolve;
using static FAST.FASTGlobals;

namespace FAST
{
    public partial class FASTMainCompact : Form
    {
        #region Plate solving

        /// <summary>
        /// Procedura di plate solving da utilizzare sui thread
        /// </summary>
        /// <param name="Filename">Nome del file da risolvere</param>
        public void PlateSolveThread(string Filename)
        {
            // Any failure, including a missing header key in the Single lookups below, is only
            // written to the trace file; the method returns nothing either way.
            try
            {
                PlateSolveGeneralData PSGD = new PlateSolveGeneralData();
                PSGD.Solved = false;
                PSGD.Filename = Filename;

                // The handler loads the file; a null first row of ImageArray is how a failed open
                // shows up here.
                PSGD.ImageHandler = new ImageHandler(Filename, Network);
                if (PSGD.ImageHandler.ImageArray[0] == null)
                {
                    writeastrometrylog("> Error in opening the file. Have a look at the authorizations. Plate solve aborted", false, false);
                    return;
                }
                // A pixel scale in the header is enough. Without it, both pixel size and focal
                // length must be readable so the scale can be derived; if either is missing the
                // solve stops here.
                if (!PSGD.ImageHandler.ReadPixelScale())
                {
                    if (!PSGD.ImageHandler.ReadPixelSize())
                    {
                        writeastrometrylog("> Pixel size not correctly set", false, false);
                        return;
                    }
                    if (!PSGD.ImageHandler.ReadFocalLength())
                    {
                        writeastrometrylog("> Focal lenght not correctly set", false, false);
                        return;
                    }
                }
                if (!PSGD.ImageHandler.ReadImageSize())
                {
                    writeastrometrylog("> Image size non correctly set", false, false);
                    return;
                }
                // These four reads have their results ignored: the header values they target are
                // optional and get defaults below.
                PSGD.ImageHandler.ReadBinning();
                PSGD.ImageHandler.ReadRA();
                PSGD.ImageHandler.ReadDEC();
                PSGD.ImageHandler.ReadDateObs();

                // Replace turns the other decimal separator into DecSep before conversion, e.g.
                // with DecSep "," the text "1.5" becomes "1,5". Single throws if NAXIS1 is absent
                // or repeated.
                PSGD.Width = Convert.ToDouble(PSGD.ImageHandler.ImageHeader.Single(ih => ih.Key == "NAXIS1").Value.Replace(DecSep == "," ? "." : ",", DecSep));
                PSGD.Height = Convert.ToDouble(PSGD.ImageHandler.ImageHeader.Single(ih => ih.Key == "NAXIS2").Value.Replace(DecSep == "," ? "." : ",", DecSep));
                PSGD.Astrometry.Resolution = PSGD.ImageHandler.ComputeResolution();
                // Missing OBJCTRA or OBJCTDEC gives NaN, which the solver receives as the start
                // position.
                PSGD.Astrometry.InitRA = PSGD.ImageHandler.ImageHeader.Exists(ih => ih.Key == "OBJCTRA") ? Convert.ToDouble(PSGD.ImageHandler.ImageHeader.Single(ih => ih.Key == "OBJCTRA").Value.Replace(DecSep == "," ? "." : ",", DecSep)) : Double.NaN;
                PSGD.Astrometry.InitDEC = PSGD.ImageHandler.ImageHeader.Exists(ih => ih.Key == "OBJCTDEC") ? Convert.ToDouble(PSGD.ImageHandler.ImageHeader.Single(ih => ih.Key == "OBJCTDEC").Value.Replace(DecSep == "," ? "." : ",", DecSep)) : Double.NaN;
                PSGD.Astrometry.DateObs = PSGD.ImageHandler.ImageHeader.Exists(ih => ih.Key == "DATE-OBS") ? PSGD.ImageHandler.ImageHeader.Single(ih => ih.Key == "DATE-OBS").Value : "";
                // Binning defaults to 1 when XBINNING is absent, so the divisions by binning below
                // never divide by zero for that case.
                PSGD.Astrometry.Binning = PSGD.ImageHandler.ImageHeader.Exists(ih => ih.Key == "XBINNING") ? Convert.ToDouble(PSGD.ImageHandler.ImageHeader.Single(ih => ih.Key == "XBINNING").Value.Replace(DecSep == "," ? "." : ",", DecSep)) : 1;
                var ImageArray = PSGD.ImageHandler.ImageArray;

                // Computing range of values
                PSGD.Astrometry.SearchRadius = FASTPlateSolve.PSSearchRadiusPercentage;
                var PixelSize = FASTOptics.PixelSize;
                var FocalLength = FASTOptics.FocalLength;
                var Resolution = PSGD.Astrometry.Resolution;
                // Angular size of the longer side in degrees, from arcseconds per pixel. Example:
                // 3000 x 2000 px at 1.5"/px gives 4500" on the long side, i.e. 1.25 degrees.
                double ImageAngularSize = (PSGD.Width * Resolution) > (PSGD.Height * Resolution) ? (PSGD.Width * Resolution) / 3600 : (PSGD.Height * Resolution) / 3600;
                // The radius is a percentage of that size; continuing the example, 50% gives 0.625
                // degrees.
                PSGD.Astrometry.SearchRadius = ImageAngularSize * FASTPlateSolve.PSSearchRadiusPercentage / 100;
                // A zero radius, as when resolution or the percentage is zero, is replaced by 3.
                PSGD.Astrometry.SearchRadius = PSGD.Astrometry.SearchRadius == 0 ? 3 : PSGD.Astrometry.SearchRadius;

                // The shared solver's mode is reset from the settings on each call, because the
                // retry below leaves it switched to quasi-blind.
                FASTPlateSolve.PlateSolve.QuasiBlindPlateSolve = FASTPlateSolve.QuasiBlindSolve;
                // The star area shrinks with binning, resampling is requested only for unbinned
                // images, and width and height come from ImageArray[0].Length and
                // ImageArray.Length, so the array is indexed as [row][column]. Messages is filled
                // by reference.
                FASTPlateSolve.PlateSolve.Solve(ImageArray, PSGD.Astrometry.InitRA, PSGD.Astrometry.InitDEC, Resolution, PSGD.Astrometry.SearchRadius, KERNELSIZE, FASTPlateSolve.MaxStars, FASTPlateSolve.MaxTriangles, FASTPlateSolve.MinMagnitude, FASTPlateSolve.MaxMagnitude, (int)(FASTPlateSolve.StarArea / PSGD.Astrometry.Binning), 1 / 30d, 30, ImageArray[0].Length, ImageArray.Length, FASTPlateSolve.CataloguePath, PSGD.Astrometry.DateObs, true, ref FASTPlateSolve.Messages, FASTPlateSolve.PSTrials, !(PSGD.Astrometry.Binning > 1) && FASTPlateSolve.ResampleOnPlateSolve, FASTPlateSolve.AIOn);

                // Quasiblind only if the first attempt has failed
                if (!FASTPlateSolve.PlateSolve.Astrometry.Solved && !FASTPlateSolve.PlateSolve.QuasiBlindPlateSolve)
                {
                    // Second attempt, only when the first failed in normal mode; unlike the first
                    // call it passes the resolution multiplied by the binning.
                    FASTPlateSolve.PlateSolve.QuasiBlindPlateSolve = true;
                    FASTPlateSolve.PlateSolve.Solve(ImageArray, PSGD.Astrometry.InitRA, PSGD.Astrometry.InitDEC, Resolution * PSGD.Astrometry.Binning, PSGD.Astrometry.SearchRadius, KERNELSIZE, FASTPlateSolve.MaxStars, FASTPlateSolve.MaxTriangles, FASTPlateSolve.MinMagnitude, FASTPlateSolve.MaxMagnitude, (int)(FASTPlateSolve.StarArea / PSGD.Astrometry.Binning), 1 / 30d, 30, ImageArray[0].Length, ImageArray.Length, FASTPlateSolve.CataloguePath, PSGD.Astrometry.DateObs, true, ref FASTPlateSolve.Messages, FASTPlateSolve.PSTrials, !(PSGD.Astrometry.Binning > 1) && FASTPlateSolve.ResampleOnPlateSolve, FASTPlateSolve.AIOn);
                }

                // Pauses one second after solving before the thread finishes.
                Thread.Sleep(1000);
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, TraceFile, FASTTrace.WriteTraceFile);
            }
        }
        #endregion
        #region System check
        /// <summary>
        /// Infinite polling loop; it blocks its caller, so it must run on a worker thread, and it
        /// touches labels only through Invoke.
        /// </summary>
        private void checkmemoryandCPU()
        {
            Process p = Process.GetCurrentProcess();
            // Process CPU time for this process, read by the process name.
            PerformanceCounter cpu = new PerformanceCounter("Process",
                                          "% Processor Time",
                                          p.ProcessName);
            // Logical processors are summed over all processor packages WMI reports, because the
            // process counter can exceed 100% on multi-core machines. Example: 2 packages of 8
            // give 16, so a reading of 320 shows as 20 %.
            int cores = 0;
            ManagementObjectSearcher query = new ManagementObjectSearcher("Select * from Win32_Processor");

            foreach (ManagementObject item in query.Get())
            {
                cores += int.Parse(item["NumberOfLogicalProcessors"].ToString());
            }
            do
            {
                // Sleeps before each sample, so the first values appear only after one polling
                // interval.
                Thread.Sleep(FASTPollingFrequencies.CheckmemoryandCPU);
                try
                {
                    // GetTotalMemory(true) forces a collection and counts the managed heap only;
                    // the integer division happens before the conversion to double, so 2,500,000
                    // bytes become 2.
                    double MemUsage = GC.GetTotalMemory(true) / 1000000;
                    // A fresh PerformanceCounter returns 0 on its first NextValue, so the first
                    // CPU sample is 0.
                    double CPUUsage = cpu.NextValue();
                    // Shifts both histories one place toward the end, dropping the oldest at
                    // MAXCPUMEMPOINTS - 1 so index 0 can take the newest sample.
                    for (int i = MAXCPUMEMPOINTS - 1; i >= 1; i--)
                    {
                        _MemUsage[i] = _MemUsage[i - 1];
                        _CPUUsage[i] = _CPUUsage[i - 1];
                    }
                    _MemUsage[0] = MemUsage;
                    _CPUUsage[0] = CPUUsage / cores;

                    Func<int> CallCheck = delegate ()
                    {
                        lblMemoryUsageValue.Text = Math.Round(MemUsage, 0).ToString() + " Mb";
                        lblCPUUsageValue.Text = Math.Round(CPUUsage / cores, 0).ToString() + " %";
                        return 0;
                    };

                    // Invoke runs the delegate on the UI thread and waits for it; if it throws,
                    // the catch below traces the error and polling goes on.
                    this.Invoke(CallCheck);

                }
                catch (Exception ex)
                {
                    Tools.WriteTrace(ex, TraceFile, FASTTrace.WriteTraceFile);
                }
            } while (true);
        }
        #endregion
        #region V-Curve
        /// <summary>
        /// Runs on the UI thread's call path or a worker; either way it ends with fitted curves in
        /// FASTAutofocus and the form fields, or returns early after moving the focuser back.
        /// </summary>
        private void vCurve()
        {
            // Enables the stop button for the duration of the procedure.
            changeSingleControlStatus(pcbStopAutofocus, true);
            // A first-light run first searches for a usable step size with findVcurvestep; failure
            // leaves the stop button enabled and ends here, success still asks before continuing.
            if (MessageBox.Show("Running a first light V-Cuve?", "FAST", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                if (!findVcurvestep(FASTAutofocus.DeltaHFD))
                {
                    pcbStopAutofocus.Enabled = true;
                    return;
                }
                else
                {
                    if (MessageBox.Show("Optimal step found. Proceeding to V-Curve?", "FAST", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    {
                        return;
                    }
                }
            }

            // Backlash compensation uses the same step as the V-curve, set before either the
            // measuring or the loading branch.
            BacklashCompensationStep = FASTAutofocus.StepAmplitude;

            if (!FASTAutofocus.LoadVCurve)
            {
                try
                {
                    // Saved so every error path can move the focuser back to where it started.
                    FASTAutofocus.FocuserStartingPosition = Automation.ASCOMFocuser.Position;
                    writelog(string.Format("> Focuser starting position is: {0}", FASTAutofocus.FocuserStartingPosition.ToString()));

                    // V holds the first valid mean HFD, with -1 meaning none yet; it is the level
                    // the curve must climb back above to end.
                    int VCurveStep = 1;
                    double V = -1;
                    bool EndVCurve = false;
                    double HFD;
                    //In compact version the main field is masked if displayed and it is not used for finding the max frame
                    if (!FASTAutofocus.FocusOnField)
                    {
                        // When not focusing on the whole field, a camera region around a star must
                        // be set first; on failure the focuser goes back and the thrown exception
                        // lands in the catch below, which logs and moves back again.
                        if (!settingcameraroi())
                        {
                            writelog("> *** V-Curve ended with errors ***");
                            writelog(string.Format("> Error: {0}", FASTAutofocus.ErrorMessage));
                            writelog(string.Format("> Moving to initial focus position: {0}", FASTAutofocus.FocuserStartingPosition.ToString()));
                            Automation.MoveFocuserAbsolute((int)FASTAutofocus.FocuserStartingPosition);
                            if (!FASTSession.SessionRunning) FASTScripting.ScriptActionRunning = false;
                            throw new Exception(string.Format("> Error: {0}", FASTAutofocus.ErrorMessage));
                        }
                    }
                    else //Sets the camera at full frame
                    {
                        // Full-frame readout is set through the ASCOM camera or, when
                        // InterfaceMaximDL is set, through the other camera object.
                        try
                        {
                            writelog("> Setting the camera to full frame");
                            // The filter name comes from column 1 of the row indexed by Mainfilter
                            // in the filter mapping grid.
                            writelog(string.Format("> Exposing filter: {0}", DgvFilterMapping.Rows[FASTAutofocus.Mainfilter].Cells[1].Value.ToString()));
                            FASTAutofocus.RecalculatedExposureDuration = FASTAutofocus.InitialExposureDuration;
                            if (!FASTOptics.InterfaceMaximDL)
                            {
                                Automation.ASCOMCamera.StartX = 0;
                                Automation.ASCOMCamera.StartY = 0;
                                Automation.ASCOMCamera.NumX = Automation.ASCOMCamera.CameraXSize;
                                Automation.ASCOMCamera.NumY = Automation.ASCOMCamera.CameraYSize;
                            }
                            else
                            {
                                Automation.Camera.StartX = 0;
                                Automation.Camera.StartY = 0;
                                Automation.Camera.NumX = Automation.Camera.CameraXSize;
                                Automation.Camera.NumY = Automation.Camera.CameraYSize;
                            }
                        }
                        catch (Exception ex)
                        {
                            throw new Exception(string.Format("Error in setting the camera to full frame --> {0}", ex.Message));
                        }

                        // Clearing the reference peaks makes the field measurement start without
                        // earlier reference data.
                        FASTAutofocus.ReferencePeaks = null;
                    }

                    writelog("> *** Defocusing procedure ***");

                    // OutDefocusing selects +1 and in-defocusing -1; every later move is
                    // multiplied by this sign.
                    FASTAutofocus.DefocusSign = FASTAutofocus.OutDefocusing ? 1 : -1;
                    writelog(string.Format("> Defocus for v-curve is: {0}", FASTAutofocus.OutDefocusing ? "OUT" : "IN"));

                    // First jump is half the curve span: with VCurveSteps 20 and StepAmplitude 50,
                    // outward, the focuser moves +500.
                    Automation.MoveFocuser(FASTAutofocus.DefocusSign * FASTAutofocus.VCurveSteps * FASTAutofocus.StepAmplitude / 2);
                    Thread.Sleep(100);

                    HFD = computemetrics(FASTAutofocus.FocusOnField);
                    writelog(string.Format("> Steps: {0}. HFD = {1}", FASTAutofocus.DefocusSign * FASTAutofocus.VCurveSteps * FASTAutofocus.StepAmplitude / 2, Math.Round(HFD, 3).FASTToString()));

                    // An HFD above MAXDEFOCUSHFD is treated as a lost star and aborts through the
                    // catch.
                    if (HFD > FASTAutofocus.MAXDEFOCUSHFD) throw new Exception("Defocus error. Star has been potentially lost");

                    // Keeps stepping one amplitude further out until the star is at least
                    // DefocusThreshold wide; -1 from computemetrics is a failed measurement and
                    // aborts.
                    while (HFD < FASTAutofocus.DefocusThreshold)
                    {
                        Automation.MoveFocuser(FASTAutofocus.DefocusSign * FASTAutofocus.StepAmplitude);
                        Thread.Sleep(100);
                        HFD = computemetrics(FASTAutofocus.FocusOnField);
                        writelog(string.Format("> Steps: {0}. HFD = {1}", FASTAutofocus.DefocusSign * FASTAutofocus.StepAmplitude, Math.Round(HFD, 3).FASTToString()));

                        if (HFD > FASTAutofocus.MAXDEFOCUSHFD || HFD == -1) throw new Exception("Defocus error. Star has been potentially lost");
                    };

                    writelog("> *** Defocusing procedure done ***");

                    //Backlash compensation
                    //Focuser at defocus 1 step from the stopping point
                    bool initialdefocushappened = true;
                    writelog("> *** Backlash compensation ***");
                    // Backlash is taken up before recording, so every curve point is reached
                    // moving in the same direction.
                    if (!initialbacklashcompensation()) throw new Exception("Backlash compensation failed");
                    writelog("> *** Backlash compensation done ***");

                    //Opens the text file
                    string dir = string.Format("{0}\\FAST\\autofocus", System.Environment.GetFolderPath(Environment.SpecialFolder.Personal));

                    if (!System.IO.Directory.Exists(dir)) System.IO.Directory.CreateDirectory(dir);
                    // The file goes under Documents\FAST\autofocus, tagged FoF for field or PF
                    // otherwise; each line is "position;HFD".
                    System.IO.StreamWriter sw = new System.IO.StreamWriter(string.Format("{0}\\Vcurve_{1}_{2}.fvc", dir, FASTAutofocus.FocusOnField ? "FoF" : "PF", SeparatedTimestamp));

                    writelog("> *** Starting V-Curve ***");

                    //Loop for creating the V-Curve
                    while (!EndVCurve)
                    {
                        // The first point is taken at the defocused position; each later step
                        // moves one amplitude back toward and then past focus.
                        if (VCurveStep > 1)
                        {
                            writelog(string.Format("> **** Step {0} initiated ****", VCurveStep.ToString()));
                            writelog(string.Format("> Moving focuser: {0} steps", -FASTAutofocus.DefocusSign * FASTAutofocus.StepAmplitude));
                            Automation.MoveFocuser(-FASTAutofocus.DefocusSign * FASTAutofocus.StepAmplitude); //I'm going to start from the left side of V-Curve
                        }
                        else
                            writelog(string.Format("> **** Step {0} initiated ****", VCurveStep.ToString()));

                        double MeanHFD = 0;
                        // Each point is the mean of several measurements, and any -1 aborts the
                        // whole curve. With zero attempts, 0/0 gives NaN.
                        for (int k = 0; k < FASTAutofocus.MetricComputationAttemptsForVCurve; k++)
                        {
                            HFD = computemetrics(FASTAutofocus.FocusOnField);
                            if (HFD == -1)
                                throw new Exception("Error during V-Curve point calculation");
                            MeanHFD += HFD;
                        }
                        MeanHFD /= FASTAutofocus.MetricComputationAttemptsForVCurve;

                        HFD = MeanHFD;
                        // Only the first non-NaN mean sets V.
                        if (!double.IsNaN(HFD) && V == -1)
                            V = HFD;

                        writelog(string.Format("> Mean HFD value: {0}", Math.Round(HFD, 3).FASTToString()));
                        writelog(string.Format("> **** Step {0} completed ****", VCurveStep.ToString()));

                        // Position and HFD use the current culture's ToString, so the decimal
                        // separator depends on the machine.
                        sw.Write(string.Format("{0};{1}", Automation.ASCOMFocuser.Position.ToString(), Math.Round(HFD, 3).ToString()));
                        sw.WriteLine();

                        // Ends after more than 10 steps once HFD rises above the first value or is
                        // NaN. Example: V = 8.0 and step 11 measures 8.2, so the loop stops; that
                        // last point is still saved below.
                        if (VCurveStep > 10 && (HFD > V || double.IsNaN(HFD)))
                        {
                            writelog("> *** V-Curve ended ***");
                            EndVCurve = true;
                        }

                        FASTAutofocus.VCurvePoints.Add(new FASTAutofocus.FPoint((int)Automation.ASCOMFocuser.Position, HFD));
                        VCurveStep++;
                    };
                    //Closes the text file representing the V-Curve
                    sw.Close();
                }
                catch (Exception ex)
                {
                    // Any error in measuring logs the reason, tries to return the focuser and
                    // returns before any fitting, so the fitted fields keep their old values.
                    Tools.WriteTrace(ex, TraceFile, FASTTrace.WriteTraceFile);
                    writelog(string.Format("> V-Curve aborted --> {0}", ex.Message));
                    //Go back to initial position
                    writelog(string.Format("> Moving to initial focus position: {0}", FASTAutofocus.FocuserStartingPosition.ToString()));
                    try
                    {
                        Automation.MoveFocuserAbsolute((int)FASTAutofocus.FocuserStartingPosition);
                    }
                    catch (Exception fe)
                    {
                        Tools.WriteTrace(fe, TraceFile, FASTTrace.WriteTraceFile);
                    }

                    // The script flag is cleared only outside a running session.
                    if (!FASTSession.SessionRunning) FASTScripting.ScriptActionRunning = false;
                    return;
                }
            }
            else
            {
                writelog("> Loading V-Curve...");
                // Loaded lines use the same "position;HFD" layout the measuring branch writes;
                // lines with a NaN HFD are skipped.
                System.IO.StreamReader Readert = new System.IO.StreamReader(_vcurvefilepath);
                List<string[]> Pointst = new List<string[]>();
                while (!Readert.EndOfStream)
                {
                    string[] parsedLine = Readert.ReadLine().Split(';');

                    double HFDt = Convert.ToDouble(parsedLine[1].FASTReplaceDecSep());
                    double Stepst = Convert.ToDouble(parsedLine[0].FASTReplaceDecSep());

                    if (!double.IsNaN(HFDt))
                    {
                        FASTAutofocus.VCurvePoints.Add(new FASTAutofocus.FPoint(Stepst, HFDt));
                        Thread.Sleep(100);
                    }
                }

                writelog("OK", true);
            }

            //Sorting vectors
            FASTAutofocus.VCurvePoints = FASTAutofocus.VCurvePoints.OrderBy(p => p.X).ToList();

            FASTAutofocus.VCurvePoints.RemoveAll(p => double.IsNaN(p.Y));
            // Index of the lowest HFD after sorting; it splits the curve into its falling and
            // rising branches.
            int MinY = FASTAutofocus.VCurvePoints.IndexOf(FASTAutofocus.VCurvePoints.OrderBy(p => p.Y).ToList()[0]);

            //packing left points
            _lx = new double[MinY + 1];
            _ly = new double[MinY + 1];
            for (int i = 0; i <= MinY; i++)
            {
                _lx[i] = FASTAutofocus.VCurvePoints[i].X;
                _ly[i] = FASTAutofocus.VCurvePoints[i].Y;
            }

            // Straight-line fit of the falling side; its slope and intercept are also used for the
            // near-focus value below.
            _lrleft = new SimpleLinearRegression(_lx, _ly);

            //packing right points and Masking values which are not a number (NaN)
            _lx = new double[FASTAutofocus.VCurvePoints.Count - MinY];
            _ly = new double[FASTAutofocus.VCurvePoints.Count - MinY];
            for (int i = MinY; i < FASTAutofocus.VCurvePoints.Count; i++)
            {
                _lx[i - MinY] = FASTAutofocus.VCurvePoints[i].X;
                _ly[i - MinY] = FASTAutofocus.VCurvePoints[i].Y;
            }
            _lrright = new SimpleLinearRegression(_lx, _ly);

            // Where the two lines cross gives a first best-focus estimate, later replaced by the
            // polynomial result.
            _xmin = SimpleLinearRegression.ComputeLineIntersection(_lrleft.Slope, _lrleft.Intercept, _lrright.Slope, _lrright.Intercept)[0];

            //Restituisci solo i dati non NaN
            _qx = new double[FASTAutofocus.VCurvePoints.Count];
            _qy = new double[FASTAutofocus.VCurvePoints.Count];
            for (int i = 0; i < FASTAutofocus.VCurvePoints.Count; i++)
            {
                if (!double.IsNaN(FASTAutofocus.VCurvePoints[i].Y))
                {
                    _qx[i] = FASTAutofocus.VCurvePoints[i].X;
                    _qy[i] = FASTAutofocus.VCurvePoints[i].Y;
                }
            }

            FASTAutofocus.QRegression = new QuadraticRegression(_qx, _qy);
            // _ymin is the parabola's value at its own vertex position XMin.
            _ymin = FASTAutofocus.QRegression.ComputeFunction(FASTAutofocus.QRegression.XMin);

            // An 8th-order fit over all points gives the BestFocus that becomes the target
            // position.
            FASTAutofocus.NthOrderPolyRegression = new NthOrderPolyRegression(_qx, _qy, 8);
            _xmin = FASTAutofocus.NthOrderPolyRegression.BestFocus;

            // Only a measured curve moves the focuser; a loaded one is just fitted and reported.
            if (!FASTAutofocus.LoadVCurve)
            {
                writelog(string.Format("> Best focus position: {0}", (int)_xmin).ToString());
                writelog("> Moving to best focus");
                // The log shows the position truncated by the int cast, while Convert.ToInt32
                // rounds: 1234.6 is logged as 1234 and moved to 1235.
                Automation.MoveFocuserAbsolute(Convert.ToInt32(_xmin));
                writelog("*** V-Curve and focus ended ***");
            }

            // Signs are written separately and intercepts as absolute values, giving text like "y
            // = 0.5x - 3".
            string si = _lrright.Intercept < 0 ? "-" : "+"; // Get the sign for lr.Intercept
            string s = _lrleft.Intercept < 0 ? "-" : "+"; // Get the sign for lr.Intercept
            writelog(string.Format("> Right line equation y = {0}x {1} {2}", Math.Round(_lrright.Slope, 3).FASTToString(), si, Math.Round(Math.Abs(_lrright.Intercept), 3).FASTToString()));
            writelog(string.Format("> Left line equation y = {0}x {1} {2}", Math.Round(_lrleft.Slope, 3).FASTToString(), s, Math.Round(Math.Abs(_lrleft.Intercept), 3).FASTToString()));

            string A = "", B = "", C = "";
            string siq = FASTAutofocus.QRegression.B < 0 ? "-" : "+"; // Get the sign for lrq.B
            string sq = FASTAutofocus.QRegression.C < 0 ? "-" : "+"; // Get the sign for lrq.C

            // Coefficients under 0.001 in size use scientific notation, e.g. 0.000234 becomes "
            // 2.34e-4". A keeps its own sign, while B and C are written as absolute values after
            // their separate signs.
            if (Math.Abs(FASTAutofocus.QRegression.A) < 0.001)
            {
                A = string.Format("{0: #.###e+0}", FASTAutofocus.QRegression.A);
                A = A.FASTToString();
            }
            else
                A = Math.Round(FASTAutofocus.QRegression.A, 3).FASTToString();

            if (Math.Abs(FASTAutofocus.QRegression.B) < 0.001)
            {
                B = string.Format("{0: #.###e+0}", Math.Abs(FASTAutofocus.QRegression.B));
                B = B.FASTToString();
            }
            else
                B = Math.Round(Math.Abs(FASTAutofocus.QRegression.B), 3).FASTToString();

            if (Math.Abs(FASTAutofocus.QRegression.C) < 0.001)
            {
                C = string.Format("{0: #.###e+0}", Math.Abs(FASTAutofocus.QRegression.C));
                C = C.FASTToString();
            }
            else
                C = Math.Round(Math.Abs(FASTAutofocus.QRegression.C), 3).FASTToString();

            writelog(string.Format("> Parabola equation y = {0}x² {1} {2}x {3} {4}", A, siq, B, sq, C));

            // A ManualNearFocus of 0 means compute it from the parabola and the left line; if that
            // gives NaN, half of FARFOCUS is used.
            if (FASTAutofocus.ManualNearFocus == 0.0)
            {
                if (!double.IsNaN(FASTAutofocus.QRegression.ComputeNearFocusHFD(_lrleft.Slope, _lrleft.Intercept)))
                    FASTGlobals.NEARFOCUS = FASTAutofocus.QRegression.ComputeNearFocusHFD(_lrleft.Slope, _lrleft.Intercept);
                else
                    FASTGlobals.NEARFOCUS = FASTGlobals.FARFOCUS / 2;
            }
            else
                FASTGlobals.NEARFOCUS = FASTAutofocus.ManualNearFocus;

            writelog(string.Format("> Nearfocus is HFD {0} pixels", Math.Round(NEARFOCUS, 2).FASTToString()));
            // Setting the flag before Invalidate lets the next repaint of pcbVCurve draw the new
            // fit.
            _candrawvcurve = true;
            pcbVCurve.Invalidate();
        }
        #endregion
        #region Autofocus
        /// <summary>
        /// Selects the main filter unless the session has no filter wheel, then runs the
        /// parameterless autofocus; any exception is traced and reported as false.
        /// </summary>
        private bool autofocus(int Filter)
        {
            try
            {
                if (!FASTSession.NoFilterWheel)
                {
                    // The filter offset has already set by the main GUI
                    FASTAutofocus.Mainfilter = Filter;
                }
                return autofocus();
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, TraceFile, FASTTrace.WriteTraceFile);
                return false;
            }
        }
        #endregion
    }
}
