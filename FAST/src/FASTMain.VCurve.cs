/*
 * Adds three jobs to the main form: plate solving one image from its header and pixels, a polling
 * loop that feeds a rolling memory/CPU graph, and the V-curve autofocus. The V-curve routine
 * either measures a new curve or loads one from disk. To measure, it defocuses, compensates
 * backlash, then steps the focuser back through focus while averaging star-size metrics. Either
 * way it fits two lines, a parabola and an 8th-order polynomial to the sorted points, then moves
 * to the polynomial's best focus and sets the near-focus threshold. Settings and results are
 * shared through the static FASTGlobals; form fields hold the fit data that the curve drawing
 * reads.
 */
using FASTTools;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using static FAST.FASTGlobals.FASTAutofocus;

namespace FAST
{
    public partial class FASTMain
    {
        //--> Platesolve
        public void PlateSolveThread(string Filename)
        {
            // Every failure below is either logged and returned or caught and traced; the solution
            // is not returned but left in FASTGlobals.FASTPlateSolve.PlateSolve.Astrometry.
            try
            {
                Tools.PlateSolve.PlateSolveGeneralData GeneralData = new Tools.PlateSolve.PlateSolveGeneralData { Solved=false,Filename=Filename};
                GeneralData.ImageHandler = new Tools.PlateSolve.ImageHandler(Filename, FASTGlobals.Network);


                // A null first pixel row is taken to mean the image could not be read.
                if(GeneralData.ImageHandler.ImageArray[0]==null)
                {
                    writeastrometrylog("> Error in opening the file. Have a look at the authorizations. Plate solve aborted", false, false);
                    return;
                }
                // Pixel size and focal length are required only when the header has no pixel
                // scale.
                if (!GeneralData.ImageHandler.ReadPixelScale())
                {
                    if (!GeneralData.ImageHandler.ReadPixelSize())
                    {
                        writeastrometrylog("> Pixel size not correctly set", false, false);
                        return;
                    }
                    if (!GeneralData.ImageHandler.ReadFocalLength())
                    {
                        writeastrometrylog("> Focal lenght not correctly set", false, false);
                        return;
                    }

                }
                if (!GeneralData.ImageHandler.ReadImageSize())
                {

                    writeastrometrylog("> Image size non correctly set", false, false);
                    return;
                }

                // The return values of these reads are ignored; the values actually passed to the
                // solver are read from the header directly below.
                GeneralData.ImageHandler.ReadBinning();
                GeneralData.ImageHandler.ReadRA();
                GeneralData.ImageHandler.ReadDEC();
                GeneralData.ImageHandler.ReadDateObs();

                // Single throws if NAXIS1 is missing or repeated. The Replace swaps the other
                // separator for the current one before parsing: with DecSep "," the text "1.5"
                // becomes "1,5".
                GeneralData.Width = Convert.ToDouble((GeneralData.ImageHandler.ImageHeader).Single(ih => ih.Key == "NAXIS1").Value.Replace(FASTGlobals.DecSep == "," ? "." : ",", FASTGlobals.DecSep));
                GeneralData.Height = Convert.ToDouble((GeneralData.ImageHandler.ImageHeader).Single(ih => ih.Key == "NAXIS2").Value.Replace(FASTGlobals.DecSep == "," ? "." : ",", FASTGlobals.DecSep));
                GeneralData.Astrometry.Resolution = GeneralData.ImageHandler.ComputeResolution();
                // A missing OBJCTRA or OBJCTDEC gives NaN, and the solver receives NaN as the
                // initial coordinate.
                GeneralData.Astrometry.InitRA =  GeneralData.ImageHandler.ImageHeader.Exists(ih => ih.Key == "OBJCTRA")?Convert.ToDouble((GeneralData.ImageHandler.ImageHeader).Single(ih => ih.Key == "OBJCTRA").Value.Replace(FASTGlobals.DecSep == "," ? "." : ",", FASTGlobals.DecSep)):double.NaN;
                GeneralData.Astrometry.InitDEC = GeneralData.ImageHandler.ImageHeader.Exists(ih=>ih.Key=="OBJCTDEC")?Convert.ToDouble((GeneralData.ImageHandler.ImageHeader).Single(ih => ih.Key == "OBJCTDEC").Value.Replace(FASTGlobals.DecSep == "," ? "." : ",", FASTGlobals.DecSep)):double.NaN;
                // A missing DATE-OBS becomes an empty string, and a missing XBINNING (next line)
                // becomes binning 1.
                GeneralData.Astrometry.DateObs = GeneralData.ImageHandler.ImageHeader.Exists(ih => ih.Key == "DATE-OBS") ? (GeneralData.ImageHandler.ImageHeader).Single(ih => ih.Key == "DATE-OBS").Value : "";
                GeneralData.Astrometry.Binning = GeneralData.ImageHandler.ImageHeader.Exists(ih => ih.Key == "XBINNING") ? Convert.ToDouble((GeneralData.ImageHandler.ImageHeader).Single(ih => ih.Key == "XBINNING").Value.Replace(FASTGlobals.DecSep == "," ? "." : ",", FASTGlobals.DecSep)):1;
                Array[] imageListOrigin = GeneralData.ImageHandler.ImageArray;

                GeneralData.Astrometry.SearchRadius = FASTGlobals.FASTPlateSolve.PSSearchRadiusPercentage;
                double pixelsize = FASTGlobals.FASTOptics.PixelSize;
                double fl = FASTGlobals.FASTOptics.FocalLength;
               
                double ResolutionNow = GeneralData.Astrometry.Resolution ;
                // Takes the larger image side in degrees, dividing resolution × pixels by 3600.
                // Example: 4000×3000 px at 1.5 gives 6000/3600 ≈ 1.667°, so a 50% setting yields a
                // 0.833° radius.
                double maximageangle = GeneralData.Width * ResolutionNow > GeneralData.Height * ResolutionNow ? GeneralData.Width * ResolutionNow / 3600 : GeneralData.Height * ResolutionNow / 3600;
                GeneralData.Astrometry.SearchRadius = maximageangle * FASTGlobals.FASTPlateSolve.PSSearchRadiusPercentage / 100;

                // A zero radius, from a 0% setting or zero resolution, falls back to 3.
                GeneralData.Astrometry.SearchRadius = GeneralData.Astrometry.SearchRadius == 0 ? 3 : GeneralData.Astrometry.SearchRadius;
                // Reset on every call because the retry below leaves this flag true on the shared
                // solver.
                FASTGlobals.FASTPlateSolve.PlateSolve.QuasiBlindPlateSolve = FASTGlobals.FASTPlateSolve.QuasiBlindSolve;

                // The star area is divided by binning, and resampling is requested only for
                // unbinned images with the option on. Row length and row count go in as the image
                // dimensions.
                FASTGlobals.FASTPlateSolve.PlateSolve.Solve(imageListOrigin, GeneralData.Astrometry.InitRA, GeneralData.Astrometry.InitDEC, ResolutionNow, GeneralData.Astrometry.SearchRadius, FASTGlobals.KERNELSIZE,
                    FASTGlobals.FASTPlateSolve.MaxStars, FASTGlobals.FASTPlateSolve.MaxTriangles, FASTGlobals.FASTPlateSolve.MinMagnitude, FASTGlobals.FASTPlateSolve.MaxMagnitude,
                    (int)(FASTGlobals.FASTPlateSolve.StarArea / GeneralData.Astrometry.Binning), 1.0/ 30, 30, imageListOrigin[0].Length, imageListOrigin.Length, FASTGlobals.FASTPlateSolve.CataloguePath, GeneralData.Astrometry.DateObs, true,
                    ref FASTGlobals.FASTPlateSolve.Messages, FASTGlobals.FASTPlateSolve.PSTrials, !(GeneralData.Astrometry.Binning > 1) && FASTGlobals.FASTPlateSolve.ResampleOnPlateSolve, FASTGlobals.FASTPlateSolve.AIOn);

                // Runs one retry only when the first attempt failed and was not already
                // quasi-blind. The retry passes resolution multiplied by binning.
                if (!FASTGlobals.FASTPlateSolve.PlateSolve.Astrometry.Solved && !FASTGlobals.FASTPlateSolve.PlateSolve.QuasiBlindPlateSolve) 
                {
                    FASTGlobals.FASTPlateSolve.PlateSolve.QuasiBlindPlateSolve = true;
                    FASTGlobals.FASTPlateSolve.PlateSolve.Solve(imageListOrigin, GeneralData.Astrometry.InitRA, GeneralData.Astrometry.InitDEC, ResolutionNow * GeneralData.Astrometry.Binning, GeneralData.Astrometry.SearchRadius, FASTGlobals.KERNELSIZE,
                        FASTGlobals.FASTPlateSolve.MaxStars, FASTGlobals.FASTPlateSolve.MaxTriangles, FASTGlobals.FASTPlateSolve.MinMagnitude, FASTGlobals.FASTPlateSolve.MaxMagnitude,
                        (int)(FASTGlobals.FASTPlateSolve.StarArea / GeneralData.Astrometry.Binning), 1.0/ 30, 30, imageListOrigin[0].Length, imageListOrigin.Length, FASTGlobals.FASTPlateSolve.CataloguePath, GeneralData.Astrometry.DateObs, true,
                        ref FASTGlobals.FASTPlateSolve.Messages, FASTGlobals.FASTPlateSolve.PSTrials, !(GeneralData.Astrometry.Binning > 1) && FASTGlobals.FASTPlateSolve.ResampleOnPlateSolve, FASTGlobals.FASTPlateSolve.AIOn);
                }

                Thread.Sleep(1000);
            }
            catch (Exception ep)
            {

                // Exceptions are traced and not rethrown, so callers see no error.
                Tools.WriteTrace(ep, FASTGlobals.TraceFile,FASTGlobals.FASTTrace.WriteTraceFile);
            }
        }
        //<--Platesolve
        private void checkmemoryandCPU()
        {
            // The counter is bound by process name, not process id.
            Process CurrentProcess = Process.GetCurrentProcess();
            PerformanceCounter CPUCounter = new PerformanceCounter("Process", "% Processor Time", CurrentProcess.ProcessName);

            // Sums logical processors over every processor returned by WMI. The per-process "%
            // Processor Time" counter can exceed 100 on several cores, so it is divided by this
            // total: 400 on 8 cores shows as 50%.
            int cores = 0;
            foreach (var item in new ManagementObjectSearcher("Select * from Win32_Processor").Get())
            {
                cores += int.Parse(
                    item["NumberOfLogicalProcessors"].ToString());
            }

            // Endless loop that uses Invoke, so it must run on its own thread; on the UI thread it
            // would freeze the form.
            while (true)
            {

                Thread.Sleep(FASTGlobals.FASTPollingFrequencies.CheckmemoryandCPU);
                try
                {
                    // Passing true forces a collection first, and only managed memory is counted.
                    // The division is integer before conversion: 12,345,678 bytes becomes 12.
                    double MEMusage = GC.GetTotalMemory(true) / 1000000;
                    // The first NextValue of a performance counter returns 0, so the first graph
                    // point reads 0% CPU.
                    double CPUusage = CPUCounter.NextValue();

                    //Draws the graph
                    for (int i = FASTGlobals.MAXCPUMEMPOINTS - 1; i >= 1; i--)
                    {
                        // Shifts both histories one slot toward the end, dropping the oldest. Slot
                        // 0 always holds the newest sample, and both arrays need at least
                        // MAXCPUMEMPOINTS elements.
                        _MemUsage[i] = _MemUsage[i - 1];
                        _CPUUsage[i] = _CPUUsage[i - 1];
                    }

                    //Replace first element, subsequent element are simply moved

                    _MemUsage[0] = MEMusage;
                    _CPUUsage[0] = CPUusage / cores;

                    // Labels must be changed on the UI thread, so this delegate is marshalled by
                    // the Invoke below.
                    Func<int> UpdateCPUMemUsage = delegate ()
                    {
                        lblMemoryUsageValue.Text = Math.Round(MEMusage, 0).ToString() + " Mb";
                        lblCPUUsageValue.Text = Math.Round(CPUusage / cores, 0).ToString() + " %";
                        pcbMEMCPUGraph.Invalidate();
                        return 0;
                    };


                    // Invoke waits for the UI thread. If the form is gone it throws; the exception
                    // is traced and the loop keeps polling.
                    this.Invoke(UpdateCPUMemUsage);
                 


                }
                catch (Exception ex)
                {
                    Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                }

            }
        }

        private void updatepointlistbox(string Message)
        {

            // Every list entry also gets a white brush, so PointColors and lsbPoints.Items grow
            // together and stay aligned by index.
            Func<int> UpdateVCurveListBox = delegate ()
            {
                lsbPoints.Items.Add(Message.FASTToString());
                FASTGlobals.PointColors.Add(Brushes.White);

                // Selecting the last item keeps the newest point in view.
                lsbPoints.SelectedIndex = lsbPoints.Items.Count - 1;
                return 0;
            };
            this.Invoke(UpdateVCurveListBox);
            lsbPoints.Invalidate();
        }

        private void vCurve()
        {

            //Create V-Curve
            changeSingleControlStatus(pcbStopAutofocus, true);
            // The optional first-light pass searches for a step size using DeltaHFD. If that fails
            // the routine stops; after success the user can still decline the V-curve.
            if (MessageBox.Show("Running a first light V-Cuve?", "FAST", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                if (!findVcurvestep(FASTGlobals.FASTAutofocus.DeltaHFD)) 
                {
                    pcbStopAutofocus.Enabled = true;
                    return; 
                }
                if (MessageBox.Show("Optimal step found. Proceeding to V-Curve?", "FAST", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                {
                    return;
                }
            }

            // Backlash compensation uses the same step as the V-curve.
            FASTGlobals.BacklashCompensationStep = FASTGlobals.FASTAutofocus.StepAmplitude;
        

            // Either measure a new curve on the hardware or rebuild the points from the file in
            // _vcurvefilepath; the fitting below is common to both.
            if ((!FASTGlobals.FASTAutofocus.LoadVCurve))
            {
                try
                {
                   

                    // Saved so every failure path can return the focuser here.
                    FASTGlobals.FASTAutofocus.FocuserStartingPosition = FASTGlobals.Automation.ASCOMFocuser.Position;
                    writelog(string.Format("> Focuser starting position is: {0}", FASTGlobals.FASTAutofocus.FocuserStartingPosition.ToString()));
                    Directory.CreateDirectory(FASTGlobals.FASTAutofocus.PSFCSVHistoryPath);
                    // i counts curve points from 1, and OldHFDValue = -1 means no reference value
                    // has been taken yet.
                    int i = 1;
                    double OldHFDValue = -1;
                    bool itisok = false;
                    double HFD;
                    //Now settingcameraroi
                    if (!FASTGlobals.FASTAutofocus.FocusOnField) 
                    {
                        // On ROI failure the focuser is restored and the exception goes to the
                        // outer catch, which logs, restores again and returns.
                        if (!settingcameraroi())
                        {
                            writelog("> *** V-Curve ended with errors ***");
                            writelog(string.Format("> Error: {0}", FASTGlobals.FASTAutofocus.ErrorMessage));
                            writelog(string.Format("> Moving to initial focus position: {0}", FASTGlobals.FASTAutofocus.FocuserStartingPosition.ToString()));
                            
                            FASTGlobals.Automation.MoveFocuserAbsolute(FASTGlobals.FASTAutofocus.FocuserStartingPosition);
                            if (!FASTGlobals.FASTSession.SessionRunning) FASTGlobals.FASTScripting.ScriptActionRunning = false;
                            throw new Exception(string.Format("> Error: {0}", FASTGlobals.FASTAutofocus.ErrorMessage));
                        }
                    } 
                    else 
                    {
                        try
                        {
                            writelog("> Setting the camera to full frame");
                            writelog(string.Format("> Exposing filter: {0}", FASTGlobals.DgvFilterMapping.Rows[FASTGlobals.FASTAutofocus.Mainfilter].Cells[1].Value.ToString()));
                            FASTGlobals.FASTAutofocus.RecalculatedExposureDuration = FASTGlobals.FASTAutofocus.InitialExposureDuration;
                            // Both camera interfaces are set to the full sensor: origin 0,0 and
                            // the full X/Y size.
                            if (!FASTGlobals.FASTOptics.InterfaceMaximDL)
                            {
                                FASTGlobals.Automation.ASCOMCamera.StartX = 0;
                                FASTGlobals.Automation.ASCOMCamera.StartY = 0;
                                FASTGlobals.Automation.ASCOMCamera.NumX = FASTGlobals.Automation.ASCOMCamera.CameraXSize;
                                FASTGlobals.Automation.ASCOMCamera.NumY = FASTGlobals.Automation.ASCOMCamera.CameraYSize;
                            } 
                            else 
                            {
                                FASTGlobals.Automation.Camera.StartX = 0;
                                FASTGlobals.Automation.Camera.StartY = 0;
                                FASTGlobals.Automation.Camera.NumX = FASTGlobals.Automation.Camera.CameraXSize;
                                FASTGlobals.Automation.Camera.NumY = FASTGlobals.Automation.Camera.CameraYSize;

                            }
                        } catch (Exception epd)
                        {
                            // Wraps any camera error so the outer catch logs it as a V-curve
                            // abort.
                            throw new Exception(string.Format("Error in setting the camera to full frame --> {0}",epd.Message));
                        }
                        FASTGlobals.FASTAutofocus.ReferencePeaks =null;
                    }
                     
                    writelog("> *** Defocusing procedure ***");
                    // +1 defocuses outward and -1 inward; the curve is later walked in the
                    // opposite direction.
                    FASTGlobals.FASTAutofocus.DefocusSign = FASTGlobals.FASTAutofocus.OutDefocusing ? 1 : -1;
                    writelog(string.Format("> Defocus for v-curve is: {0}", FASTGlobals.FASTAutofocus.OutDefocusing ? "OUT" : "IN"));

                    // The first move covers half the curve span. Example: 20 steps × amplitude 50
                    // / 2 = 500 focuser steps.
                    FASTGlobals.Automation.MoveFocuser(FASTGlobals.FASTAutofocus.DefocusSign * FASTGlobals.FASTAutofocus.VCurveSteps * FASTGlobals.FASTAutofocus.StepAmplitude / 2);
                    Thread.Sleep(100);
                    HFD = computemetrics(FASTGlobals.FASTAutofocus.FocusOnField);
                    writelog(string.Format("> Steps: {0}. HFD = {1}", FASTGlobals.FASTAutofocus.DefocusSign * FASTGlobals.FASTAutofocus.VCurveSteps * FASTGlobals.FASTAutofocus.StepAmplitude / 2,Math.Round(HFD,3).FASTToString()));
                    // An oversized star right after the big move aborts the run.
                    if (HFD > FASTGlobals.FASTAutofocus.MAXDEFOCUSHFD) throw new Exception("Defocus error. Star has been potentially lost");
                    // Keeps stepping outward one amplitude at a time until the metric reaches
                    // DefocusThreshold. Inside this loop a -1 metric (measurement failure) also
                    // aborts.
                    while (HFD < FASTGlobals.FASTAutofocus.DefocusThreshold)
                    {
                        FASTGlobals.Automation.MoveFocuser(FASTGlobals.FASTAutofocus.DefocusSign * FASTGlobals.FASTAutofocus.StepAmplitude);
                        Thread.Sleep(100);
                        HFD = computemetrics(FASTGlobals.FASTAutofocus.FocusOnField);
                        writelog(string.Format("> Steps: {0}. HFD = {1}", FASTGlobals.FASTAutofocus.DefocusSign * FASTGlobals.FASTAutofocus.StepAmplitude,Math.Round(HFD,3).FASTToString()));
                        if (HFD > FASTGlobals.FASTAutofocus.MAXDEFOCUSHFD || HFD == -1) throw new Exception("Defocus error. Star has been potentially lost");
                    }

                    writelog("> *** Defocusing procedure done ***");
                    bool stopplease = false;

                    //Backlash initial compensation
                    writelog("> *** Backlash compensation ***");
                    // Runs after defocusing and before the inward walk, so the later steps move in
                    // one direction.
                    if (!initialbacklashcompensation()) throw new Exception("Backlash compensation failed");
                    writelog("> *** Backlash compensation done ***");
                    //We write an HFD file

                    string VCurveFilePath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\FAST\\autofocus";
                    if (!Directory.Exists(VCurveFilePath)) Directory.CreateDirectory(VCurveFilePath);

                    // Each line written holds "position;value" in the current culture's number
                    // format, the same shape the loading branch parses.
                    StreamWriter HFDFileStream = new StreamWriter(string.Format("{0}\\Vcurve_{1}_{2}.fvc", VCurveFilePath, FASTGlobals.FASTAutofocus.FocusOnField ? "FoF" : "PF", FASTGlobals.SeparatedTimestamp));

                    writelog("> *** Starting V-Curve ***");
                    // The first pass measures where defocusing stopped. Each later pass first
                    // moves one amplitude opposite to the defocus direction, toward focus and then
                    // past it.
                    while (!stopplease)
                    {
                        if (i > 1)
                        {
                            writelog(string.Format("> **** Step {0} initiated ****", i.ToString()));

                            writelog(string.Format("> Moving focuser: {0} steps", -FASTGlobals.FASTAutofocus.DefocusSign * FASTGlobals.FASTAutofocus.StepAmplitude));
                            FASTGlobals.Automation.MoveFocuser(-FASTGlobals.FASTAutofocus.DefocusSign * FASTGlobals.FASTAutofocus.StepAmplitude);
                        }  
                        else  
                        writelog(string.Format("> **** Step {0} initiated ****", i.ToString()));


                        double MeanHFD = 0;
                        // Averages MetricComputationAttemptsForVCurve readings; any -1 aborts the
                        // whole curve. With zero attempts the average is 0/0 = NaN.
                        for (int j = 0; j < FASTGlobals.FASTAutofocus.MetricComputationAttemptsForVCurve; j++)
                        {
                            HFD = computemetrics(FASTGlobals.FASTAutofocus.FocusOnField);
                            if (HFD == -1) throw new Exception("Error during V-Curve point calculation");
                            MeanHFD += HFD;
                        }

                        MeanHFD /= FASTGlobals.FASTAutofocus.MetricComputationAttemptsForVCurve;
                        HFD = MeanHFD;

                  
                        // The reference is the first non-NaN mean, which is the strongly defocused
                        // starting value.
                        if (!double.IsNaN(HFD) && OldHFDValue == -1) OldHFDValue = HFD;
                        writelog(string.Format("> Mean HFD value: {0}", Math.Round(HFD,3).FASTToString()));
                        writelog(string.Format("> **** Step {0} completed ****", i.ToString()));

                        updatepointlistbox(string.Format("Pos. {0} {1} {2}", FASTGlobals.Automation.ASCOMFocuser.Position.ToString(), FASTGlobals.FASTAutofocus.HFD ? "HFD" : "FWHM", Math.Round(HFD,3).FASTToString()));
                        HFDFileStream.Write(string.Format("{0};{1}", FASTGlobals.Automation.ASCOMFocuser.Position.ToString(), Math.Round(HFD, 3).ToString()));
                        HFDFileStream.WriteLine();
                        
                        // Stops once more than 10 points exist and the metric is NaN or has
                        // climbed back above the start. Example: start 12, minimum near 3;
                        // stepping continues until the far side exceeds 12. The stopping point is
                        // still recorded.
                        if (i > 10 && (HFD > OldHFDValue || double.IsNaN(HFD)))
                        {
                            writelog("> *** V-Curve ended ***");
                            stopplease = true;
                        }

                        FASTGlobals.FASTAutofocus.VCurvePoints.Add(new FPoint(FASTGlobals.Automation.ASCOMFocuser.Position, HFD));
                        i++;

                    }
                    HFDFileStream.Close();
                }
                catch (Exception epg)
                {
                    // Traces and logs the error, then tries to restore the start position; a
                    // failure while moving back is only traced. The return skips the fitting
                    // below.
                    Tools.WriteTrace(epg, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                    writelog(string.Format("> V-Curve aborted --> {0}", epg.Message));
                    writelog(string.Format("> Moving to initial focus position: {0}", FASTGlobals.FASTAutofocus.FocuserStartingPosition.ToString()));
                    try
                    {
                        FASTGlobals.Automation.MoveFocuserAbsolute(FASTGlobals.FASTAutofocus.FocuserStartingPosition);
                    }
                    catch (Exception epg2)
                    {
                        Tools.WriteTrace(epg2, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                        
                    }
                    if (!FASTGlobals.FASTSession.SessionRunning) FASTGlobals.FASTScripting.ScriptActionRunning = false;
                    return;
                }
                
            } 
            else 
            {
                writelog("> Loading V-Curve...");
                // Each line is split on ';' into position and value; NaN values are skipped and
                // the 100 ms pause paces the list box updates.
                StreamReader ssr = new StreamReader(_vcurvefilepath);
                List<string[]> LL = new List<string[]>();
                //Read the raw data
                while (!ssr.EndOfStream)
                {
                    string[] row = ssr.ReadLine().Split(';');
                    double hfd = Convert.ToDouble(row[1].FASTReplaceDecSep());
                    double step = Convert.ToDouble(row[0].FASTReplaceDecSep());
                    if (!double.IsNaN(hfd))
                    {
                        updatepointlistbox(string.Format("Pos. {0} {1}: {2}", step, FASTGlobals.FASTAutofocus.HFD ? "HFD" : "FWHM", Math.Round(hfd, 3).ToString()));
                        FASTGlobals.FASTAutofocus.VCurvePoints.Add(new FPoint(step, hfd));    
                        Thread.Sleep(100);                    
                    }
                }
                writelog("OK",true, false);                
            }

            //Order by initial position
            FASTGlobals.FASTAutofocus.VCurvePoints = FASTGlobals.FASTAutofocus.VCurvePoints.OrderBy(p => p.X).ToList();
            //Remove all NaN values
            FASTGlobals.FASTAutofocus.VCurvePoints.RemoveAll(p => double.IsNaN(p.Y));
            // Picks the point with the lowest metric. An empty point list makes [0] throw here,
            // outside any try block.
            int xmin_index = FASTGlobals.FASTAutofocus.VCurvePoints.IndexOf((from c in FASTGlobals.FASTAutofocus.VCurvePoints orderby c.Y select c).ToList()[0]);
            //Partition the points array in 2: left and right of the minimum


            _lx = new double[xmin_index + 1];
            _ly = new double[xmin_index + 1];
            for (int j = 0; j <= xmin_index; j++)
            {
                _lx[j] = FASTGlobals.FASTAutofocus.VCurvePoints[j].X;
                _ly[j] = FASTGlobals.FASTAutofocus.VCurvePoints[j].Y;
            }
            _lrleft = new Tools.SimpleLinearRegression(_lx, _ly);

            //linear regression of the 2 lines
            _lx = new double[FASTGlobals.FASTAutofocus.VCurvePoints.Count - xmin_index];
            _ly = new double[FASTGlobals.FASTAutofocus.VCurvePoints.Count - xmin_index];
            for (int k = xmin_index; k <= FASTGlobals.FASTAutofocus.VCurvePoints.Count - 1; k++)
            {
                _lx[k - xmin_index] = FASTGlobals.FASTAutofocus.VCurvePoints[k].X;
                _ly[k - xmin_index] = FASTGlobals.FASTAutofocus.VCurvePoints[k].Y;
            }
            _lrright = new Tools.SimpleLinearRegression(_lx, _ly);

            //The min of the big V is where the 2 lines intercept
            _xmin = Tools.SimpleLinearRegression.ComputeLineIntersection(_lrleft.Slope, _lrleft.Intercept, _lrright.Slope, _lrright.Intercept)[0];


            //now compute and store the qregression on all points
            _qx = new double[FASTGlobals.FASTAutofocus.VCurvePoints.Count];
            _qy = new double[FASTGlobals.FASTAutofocus.VCurvePoints.Count];

            for (int j = 0; j < FASTGlobals.FASTAutofocus.VCurvePoints.Count; j++)
            {
                if (double.IsNaN(FASTGlobals.FASTAutofocus.VCurvePoints[j].Y)) continue;
                _qx[j] = FASTGlobals.FASTAutofocus.VCurvePoints[j].X;
                _qy[j] = FASTGlobals.FASTAutofocus.VCurvePoints[j].Y;
            }

            FASTGlobals.FASTAutofocus.QRegression = new Tools.QuadraticRegression(_qx, _qy);
            // _ymin is the parabola's value at its own XMin, not at the point finally used for
            // focus.
            _ymin = FASTGlobals.FASTAutofocus.QRegression.ComputeFunction(FASTGlobals.FASTAutofocus.QRegression.XMin);

            // The 8th-order fit's BestFocus becomes _xmin, and that value is where the focuser is
            // moved.
            FASTGlobals.FASTAutofocus.NthOrderPolyRegression = new Tools.NthOrderPolyRegression(_qx, _qy, 8);
            _xmin = FASTGlobals.FASTAutofocus.NthOrderPolyRegression.BestFocus;

            //Moves to high precision the focuser to the best HFD found
            if (!FASTGlobals.FASTAutofocus.LoadVCurve)
            {
                //Compute best focus position

                writelog(string.Format("> Best focus position: {0}", ((int)_xmin)).ToString());
                writelog("> Moving to best focus");
                // The log truncates with (int) but Convert.ToInt32 rounds half to even. Example:
                // 12345.5 logs 12345, yet the focuser goes to 12346.
                FASTGlobals.Automation.MoveFocuserAbsolute(Convert.ToInt32(_xmin));

                writelog("*** V-Curve and focus ended ***");
            }


            // The intercept sign is split out so the equation reads "y = 0.5x - 3" instead of "+
            // -3"; slopes keep their own sign.
            string rlines = _lrright.Intercept < 0 ? "-" : "+";
            string llines = _lrleft.Intercept < 0 ? "-" : "+";
                writelog(string.Format("> Right line equation y = {0}x {1} {2}", Math.Round(_lrright.Slope,3).FASTToString(), rlines, Math.Round(Math.Abs(_lrright.Intercept), 3).FASTToString()));
                writelog(string.Format("> Left line equation y = {0}x {1} {2}", Math.Round(_lrleft.Slope,3).FASTToString(), llines, Math.Round(Math.Abs(_lrleft.Intercept), 3).FASTToString()));

                string AQ = "";
                // Coefficients below 0.001 in size are shown in exponent form so they do not round
                // to 0. A keeps its sign, while B and C print as absolute values after a separate
                // sign.
                if (Math.Abs(FASTGlobals.FASTAutofocus.QRegression.A) < 0.001) { AQ = string.Format("{0: #.###e+0}", FASTGlobals.FASTAutofocus.QRegression.A);  AQ=AQ.FASTToString(); } else AQ = Math.Round(FASTGlobals.FASTAutofocus.QRegression.A, 3).FASTToString();
                string BQ = "";
                string fq2 = FASTGlobals.FASTAutofocus.QRegression.B < 0 ? "-" : "+";
                if (Math.Abs(FASTGlobals.FASTAutofocus.QRegression.B) < 0.001) { BQ = string.Format("{0: #.###e+0}", Math.Abs(FASTGlobals.FASTAutofocus.QRegression.B)); BQ = BQ.FASTToString(); } else BQ = Math.Round(Math.Abs(FASTGlobals.FASTAutofocus.QRegression.B), 3).FASTToString();
                string CQ = "";
                string fq3 = FASTGlobals.FASTAutofocus.QRegression.C < 0 ? "-" : "+";
                if (Math.Abs(FASTGlobals.FASTAutofocus.QRegression.C) < 0.001) { CQ = string.Format("{0: #.###e+0}", Math.Abs(FASTGlobals.FASTAutofocus.QRegression.C)); CQ = CQ.FASTToString(); } else CQ = Math.Round(Math.Abs(FASTGlobals.FASTAutofocus.QRegression.C), 3).FASTToString();

                writelog(string.Format("> Parabola equation y = {0}x² {1} {2}x {3} {4}", AQ, fq2, BQ, fq3, CQ));
              
            // A ManualNearFocus of 0 means derive the value from the parabola and left line; a NaN
            // result falls back to half of FARFOCUS.
            if (FASTGlobals.FASTAutofocus.ManualNearFocus == 0) 
            {
                if (!double.IsNaN(FASTGlobals.FASTAutofocus.QRegression.ComputeNearFocusHFD(_lrleft.Slope, _lrleft.Intercept))) FASTGlobals.NEARFOCUS = FASTGlobals.FASTAutofocus.QRegression.ComputeNearFocusHFD(_lrleft.Slope, _lrleft.Intercept); else FASTGlobals.NEARFOCUS=FASTGlobals.FARFOCUS / 2;
            } else 
            {
                FASTGlobals.NEARFOCUS = FASTGlobals.FASTAutofocus.ManualNearFocus;
            } 
            writelog(string.Format("> Nearfocus is HFD {0} pixels", Math.Round(FASTGlobals.NEARFOCUS, 2).FASTToString()));


            
            // Set only after all fits exist; the redraw then paints the curve from them.
            _candrawvcurve = true;
            pcbVCurve.Invalidate();
            

        }
        //--> Autofocus
        private bool autofocus(int Filter)
        {
            try
            {
                // Without a filter wheel the requested filter is ignored and the current
                // Mainfilter is used.
                if (!FASTGlobals.FASTSession.NoFilterWheel)
                {
                    FASTGlobals.FASTAutofocus.Mainfilter = Filter;
                }   
                return autofocus();

            }
            catch (Exception ex)
            {
                // Any exception is traced and reported as a failed autofocus (false).
                Tools.WriteTrace(ex, FASTGlobals.TraceFile,FASTGlobals.FASTTrace.WriteTraceFile);
                
                return false;
            }



        }
    }





}
