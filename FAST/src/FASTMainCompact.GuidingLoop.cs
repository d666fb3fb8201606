/*
 * Drives closed-loop telescope guiding. autoGuiding resets the shared state in
 * FASTGlobals.FASTAutoGuiding, then repeats centroid measurement, mount correction, RMS-based
 * oscillation checks and star flux checks until GuidingStopped is set. startAutoGuidingThread and
 * stopAutoGuidingThread run autoGuidingThread on its own thread and reach the loop only through
 * the GuidingStopped and GuidingPaused flags. Calibration results are saved as seven-line text
 * files in the guide folder and read back line by line in the same order. updateRMS turns the
 * distance history into RA and DEC RMS values for the labels and FASTSession, which the loop reads
 * back, while autoGuidingSettling polls the newest distance entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Diagnostics;

using ASCOM.DeviceInterface;
using ASCOM.DriverAccess;
using ASCOM.Utilities;
using ASCOM.Utilities.Exceptions;


using FASTTools.Astrometry;
using Recognition;
using System.Windows.Forms;
using FASTCalibration;
using FASTCustomControls;

namespace FAST
{
    partial class FASTMainCompact : Form
    {
        /// <summary>
        /// Returns true when the loop ends because GuidingStopped was set, and false when any step
        /// fails; failures are reported through the log, the Telegram object if one exists, and
        /// SessionExitStatus, and no exception leaves the method. AutoGuidingIsRunning is set only
        /// after initialization and the first centroid succeed, and is cleared on every exit path.
        /// </summary>
        private bool autoGuiding()
        {
            try
            {
                // Restores the 3x3 blur matrix from its backup; Array.Copy treats both arrays as
                // nine row-major elements, so any downscaling left over from a previous run is
                // undone.
                Array.Copy(FASTGlobals.FASTAutoGuiding.BlurMatrixBackup, 0, FASTGlobals.FASTAutoGuiding.BlurMatrix, 0, 9);

                // Every history list starts empty, so RMS, swinging and flux statistics describe
                // only this run; an RMSStartingPoint of 0 makes updateRMS average over the whole
                // new distance history.
                FASTGlobals.FASTAutoGuiding.RACorrections.Clear();
                FASTGlobals.FASTAutoGuiding.DECCorrections.Clear();
                FASTGlobals.FASTAutoGuiding.DistanceHistory.Clear();
                FASTGlobals.FASTAutoGuiding.RARMSHistory.Clear();
                FASTGlobals.FASTAutoGuiding.DECRMSHistory.Clear();
                FASTGlobals.FASTAutoGuiding.RMSStartingPoint = 000;
                FASTGlobals.FASTAutoGuiding.FluxHistory = new List<double>();
                FASTGlobals.FASTAutoGuiding.FluxHistory.Clear();

                // Correction gains are reset to their backed-up values at every start.
                FASTGlobals.FASTAutoGuiding.CorrectionPercentageRA = FASTGlobals.FASTAutoGuiding.CorrectionPercentageRABackup;
                FASTGlobals.FASTAutoGuiding.CorrectionPercentageDEC = FASTGlobals.FASTAutoGuiding.CorrectionPercentageDECBackup;
                FASTGlobals.FASTAutoGuiding.SwingingAlerts = 0;
                // Clearing both flags here means a stop or pause requested before this point has
                // no effect on the new run.
                FASTGlobals.FASTAutoGuiding.GuidingStopped = false;
                FASTGlobals.FASTAutoGuiding.GuidingPaused = false;
                FASTGlobals.FASTAutoGuiding.AutoGuidingIsRunning = false;

                // SessionExitStatus starts as NOFAILURE and is overwritten just before each throw
                // below, so after a failure it records which stage failed: initialization,
                // centroid or correction.
                FASTGlobals.FASTSession.SessionExitStatus = FASTGlobals.SessionExitCodes.NOFAILURE;

                // Failures are turned into exceptions so that every abort goes through the single
                // catch block at the end, with its logging and notification.
                if (!autoGuidingInitialization())
                {
                    FASTGlobals.FASTSession.SessionExitStatus = FASTGlobals.SessionExitCodes.FASTAGINITERROR;
                    throw new Exception ("Initialization error");
                }

                // The first centroid is measured with the argument true before any correction is
                // made; inside the loop the same call is made with false.
                if (!autoGuidingComputeCentroid(true))
                {
                    FASTGlobals.FASTSession.SessionExitStatus = FASTGlobals.SessionExitCodes.FASTAGINITERROR;
                    throw new Exception(FASTGlobals.FASTAutoGuiding.ErrorMessage);
                }
                
                // CorrectionHistory is replaced by a fresh list on each run, and the background
                // writer started below reads from it.
                FASTGlobals.FASTAutoGuiding.AutoGuidingIsRunning = true;
                FASTGlobals.FASTAutoGuiding.CorrectionHistory = new List<FASTGlobals.FASTAutoGuiding.CorrectionHistoryClass>();
                FASTGlobals.FASTAutoGuiding.CorrectionHistory.Clear();

                // The stop flag is checked once per iteration, so a stop request takes effect only
                // after the current centroid, correction and both sleeps have finished.
                while (!FASTGlobals.FASTAutoGuiding.GuidingStopped)
                {
                    // While paused, the flag is polled once a second; a stop during the pause
                    // leaves the loop directly, without another correction.
                    if (FASTGlobals.FASTAutoGuiding.GuidingPaused)
                    {
                        writeFASTAutoGuidingLog(string.Format("> AutoGuiding manually paused", FASTGlobals.Timestamp1), false, false, false);

                        while (FASTGlobals.FASTAutoGuiding.GuidingPaused && !FASTGlobals.FASTAutoGuiding.GuidingStopped)
                            Thread.Sleep(1000);

                        if (FASTGlobals.FASTAutoGuiding.GuidingStopped)
                            break;
                    }
                    
                    if (!autoGuidingComputeCentroid(false))
                    {
                        FASTGlobals.FASTSession.SessionExitStatus = FASTGlobals.SessionExitCodes.FASTAGINITERROR;
                        throw new Exception(FASTGlobals.FASTAutoGuiding.ErrorMessage);
                    }

                    // A new thread rewrites the guide log files from the current histories on each
                    // iteration, and the loop carries on without waiting for the write to finish.
                    Thread thWriteCorrectionHistoryToFile = new Thread(writeCorrectionHistoryToFile);
                    thWriteCorrectionHistoryToFile.Start();

                    if (!autoGuidingCorrection())
                    {
                        FASTGlobals.FASTSession.SessionExitStatus = FASTGlobals.SessionExitCodes.FASTAGCORRECTIONERROR;
                        throw new Exception("Correction error");
                    }

                    // DelayBetweenCorrections is passed to Thread.Sleep, so it is in milliseconds;
                    // together with the one-second sleep at the end of the iteration, it sets the
                    // pace of the loop.
                    Thread.Sleep(FASTGlobals.FASTAutoGuiding.DelayBetweenCorrections);

                    // Adaptive guiding records the latest RMS values that updateRMS wrote into
                    // FASTSession and checks them for oscillation; the RMS histories grow only
                    // while this is active.
                    if (FASTGlobals.FASTAutoGuiding.AdaptiveGuidingActive)
                    {
                        FASTGlobals.FASTAutoGuiding.RARMSHistory.Add(FASTGlobals.FASTSession.RMSRA);
                        FASTGlobals.FASTAutoGuiding.DECRMSHistory.Add(FASTGlobals.FASTSession.RMSDEC);

                        // The check starts once more than 50 samples exist, but it uses only the
                        // newest 25: the last 5 form the "first" mean and the 20 before them form
                        // the "second" mean.
                        if (FASTGlobals.FASTAutoGuiding.RARMSHistory.Count > 50)
                        {
                            double RAFirstRMS = 0;
                            double DECFirstRMS = 0;
                            double RASecondRMS = 0;
                            double DECSecondRMS = 0;
                            int NFirstRMS = 0;
                            int NSecondRMS = 0;

                            for (int i = FASTGlobals.FASTAutoGuiding.RARMSHistory.Count - 25; i < FASTGlobals.FASTAutoGuiding.RARMSHistory.Count; i++)
                            {
                                if (i >= FASTGlobals.FASTAutoGuiding.RARMSHistory.Count - 5)
                                {
                                    RAFirstRMS += FASTGlobals.FASTAutoGuiding.RARMSHistory[i];
                                    DECFirstRMS += FASTGlobals.FASTAutoGuiding.DECRMSHistory[i];
                                    NFirstRMS++;
                                }
                                else
                                {
                                    RASecondRMS += FASTGlobals.FASTAutoGuiding.RARMSHistory[i];
                                    DECSecondRMS += FASTGlobals.FASTAutoGuiding.DECRMSHistory[i];
                                    NSecondRMS++;
                                }
                            }

                            RAFirstRMS /= NFirstRMS;
                            DECFirstRMS /= NFirstRMS;
                            RASecondRMS /= NSecondRMS;
                            DECSecondRMS /= NSecondRMS;

                            // The test reduces to "recent mean greater than twice the older mean"
                            // in either axis. Example: if the 20 older RA values average 0.4 and
                            // the last 5 average 0.9, then 0.9 − 0.4 = 0.5 > 0.4 and a swinging
                            // alert is raised; a recent average of 0.8 would not raise one.
                            if (RAFirstRMS - RASecondRMS > RASecondRMS || DECFirstRMS - DECSecondRMS > DECSecondRMS)

                                    {
                                FASTGlobals.FASTAutoGuiding.SwingingAlerts++;
                                FASTGlobals.FASTAutoGuiding.NoSwingingAlerts = 0;

                                writeFASTAutoGuidingLog(string.Format("> Swinging alert #{1}", FASTGlobals.Timestamp1, FASTGlobals.FASTAutoGuiding.SwingingAlerts), false, false, false);

                                // Downscaling needs more than MaxSwingingAlerts alerts in a row,
                                // because any calm check resets the count; after a downscale, the
                                // count restarts at zero.
                                if (FASTGlobals.FASTAutoGuiding.SwingingAlerts > FASTGlobals.FASTAutoGuiding.MaxSwingingAlerts)
                                {
                                    // The four edge neighbours of the centre are raised by one
                                    // together only while they stay below the centre value, which
                                    // caps their growth. Example: with a centre of 4 and edges of
                                    // 1, the edges can reach 2, 3 and then 4; after that, alerts
                                    // are still counted but the matrix no longer changes.
                                    if (FASTGlobals.FASTAutoGuiding.BlurMatrix[0, 1] < FASTGlobals.FASTAutoGuiding.BlurMatrix[1, 1])
                                    {
                                        FASTGlobals.FASTAutoGuiding.BlurMatrix[0, 1]++;
                                        FASTGlobals.FASTAutoGuiding.BlurMatrix[1, 0]++;
                                        FASTGlobals.FASTAutoGuiding.BlurMatrix[1, 2]++;
                                        FASTGlobals.FASTAutoGuiding.BlurMatrix[2, 1]++;
                                    
                                        writeFASTAutoGuidingLog(string.Format("> Downscaling guider image. New blur matrix is: {1},{2},{3},{4},{5},{6},{7},{8},{9}", FASTGlobals.Timestamp1, Math.Round(FASTGlobals.FASTAutoGuiding.BlurMatrix[0, 0], 1).FASTToString(), Math.Round(FASTGlobals.FASTAutoGuiding.BlurMatrix[0, 1], 1).FASTToString(), Math.Round(FASTGlobals.FASTAutoGuiding.BlurMatrix[0, 2], 1).FASTToString(), Math.Round(FASTGlobals.FASTAutoGuiding.BlurMatrix[1, 0], 1).FASTToString(), Math.Round(FASTGlobals.FASTAutoGuiding.BlurMatrix[1, 1], 1).FASTToString(), Math.Round(FASTGlobals.FASTAutoGuiding.BlurMatrix[1, 2], 1).FASTToString(), Math.Round(FASTGlobals.FASTAutoGuiding.BlurMatrix[2, 0], 1).FASTToString(), Math.Round(FASTGlobals.FASTAutoGuiding.BlurMatrix[2, 1], 1).FASTToString(), Math.Round(FASTGlobals.FASTAutoGuiding.BlurMatrix[2, 2], 1).FASTToString()), false, false, false);

                                        FASTGlobals.FASTAutoGuiding.SwingingAlerts = 0;
                                    }
                                }
                            }
                            else
                            {
                                // A calm check clears the alert streak and extends the calm
                                // streak; the calm streak keeps growing while the matrix already
                                // equals its backup.
                                FASTGlobals.FASTAutoGuiding.SwingingAlerts = 0;
                                FASTGlobals.FASTAutoGuiding.NoSwingingAlerts++;

                                // Only the entries changed by downscaling are compared. Once the
                                // calm streak exceeds MaxSwingingAlerts, the whole matrix returns
                                // to its backup in one step rather than one unit at a time.
                                if (FASTGlobals.FASTAutoGuiding.BlurMatrix[0, 1] != FASTGlobals.FASTAutoGuiding.BlurMatrixBackup[0, 1] ||
                                    FASTGlobals.FASTAutoGuiding.BlurMatrix[1, 0] != FASTGlobals.FASTAutoGuiding.BlurMatrixBackup[1, 0] ||
                                    FASTGlobals.FASTAutoGuiding.BlurMatrix[1, 2] != FASTGlobals.FASTAutoGuiding.BlurMatrixBackup[1, 2] ||
                                    FASTGlobals.FASTAutoGuiding.BlurMatrix[2, 1] != FASTGlobals.FASTAutoGuiding.BlurMatrixBackup[2, 1])
                                {
                                    if (FASTGlobals.FASTAutoGuiding.NoSwingingAlerts > FASTGlobals.FASTAutoGuiding.MaxSwingingAlerts)
                                    {
                                        Array.Copy(FASTGlobals.FASTAutoGuiding.BlurMatrixBackup, 0, FASTGlobals.FASTAutoGuiding.BlurMatrix, 0, 9);

                                        writeFASTAutoGuidingLog(string.Format("> Guiding is stable. Upscaling guider image", FASTGlobals.Timestamp1), false, false, false);

                                        writeFASTAutoGuidingLog(string.Format("> New blur matrix is: {1},{2},{3},{4},{5},{6},{7},{8},{9}", FASTGlobals.Timestamp1, Math.Round(FASTGlobals.FASTAutoGuiding.BlurMatrix[0, 0], 1).FASTToString(), Math.Round(FASTGlobals.FASTAutoGuiding.BlurMatrix[0, 1], 1).FASTToString(), Math.Round(FASTGlobals.FASTAutoGuiding.BlurMatrix[0, 2], 1).FASTToString(), Math.Round(FASTGlobals.FASTAutoGuiding.BlurMatrix[1, 0], 1).FASTToString(), Math.Round(FASTGlobals.FASTAutoGuiding.BlurMatrix[1, 1], 1).FASTToString(), Math.Round(FASTGlobals.FASTAutoGuiding.BlurMatrix[1, 2], 1).FASTToString(), Math.Round(FASTGlobals.FASTAutoGuiding.BlurMatrix[2, 0], 1).FASTToString(), Math.Round(FASTGlobals.FASTAutoGuiding.BlurMatrix[2, 1], 1).FASTToString(), Math.Round(FASTGlobals.FASTAutoGuiding.BlurMatrix[2, 2], 1).FASTToString()), false, false, false);

                                        FASTGlobals.FASTAutoGuiding.NoSwingingAlerts = 0;
                                    }
                                }
                            }
                        }
                    }

                    // Flux statistics run only once the history already holds at least two
                    // samples; NaN or infinite flux readings are never added.
                    if (FASTGlobals.FASTAutoGuiding.FluxHistory.Count > 1)
                    {
                        if (!Double.IsNaN(FASTGlobals.FASTAutoGuiding.CurrentStarLocation.Flux) && !Double.IsInfinity(FASTGlobals.FASTAutoGuiding.CurrentStarLocation.Flux))
                        {
                
                            // The current reading is added before the statistics are computed, so
                            // it is part of the mean and deviation it is then tested against.
                            FASTGlobals.FASTAutoGuiding.FluxHistory.Add(FASTGlobals.FASTAutoGuiding.CurrentStarLocation.Flux);

                            double media = 0;
                            double scarto_quad = 0;
                            double count = 0;

                            foreach (double d in FASTGlobals.FASTAutoGuiding.FluxHistory)
                            {
                                media += d;
                                count++;
                            }

                            media /= count;

                            count = 0;

                            foreach (double d in FASTGlobals.FASTAutoGuiding.FluxHistory)
                            {
                                scarto_quad += (d - media) * (d - media);
                                count++;
                            }

                            // This is the sample standard deviation with n − 1; n is at least 3
                            // here, so the divisor is never zero.
                            scarto_quad /= count - 1;
                            scarto_quad = Math.Sqrt(scarto_quad);

                            writeFASTAutoGuidingLog(string.Format("> Flux Analysis: µ = {0}, σ = {1}", Math.Round(media, 3).FASTToString(), Math.Round(scarto_quad, 3).FASTToString(), FASTGlobals.Timestamp1), false, false, false);

                            // Raises an alert when the flux falls more than three standard
                            // deviations below the mean. Example: a mean of 1000 and σ of 50 give
                            // a threshold of 850, so a reading of 840 raises the dimming alert.
                            // The alert repeats on every iteration in which the condition holds.
                            if (FASTGlobals.FASTAutoGuiding.CurrentStarLocation.Flux < (media - 3 * scarto_quad))
                            {
                                writeFASTAutoGuidingLog(string.Format("> *** STAR IS GETTING DIMMER ***", FASTGlobals.Timestamp1), false, true, false);

                                if (FASTGlobals.FASTTelegram.FASTTelegramObj != null)
                                    FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage("*** STAR IS GETTING DIMMER ***", FASTGlobals.TelegramMessagePriority.GUIDERMESSAGES);
                            }
                        }
                    }

                    // A completed iteration clears AutoGuidingAttemps.
                    if (FASTGlobals.FASTAutoGuiding.AutoGuidingAttemps > 0)
                        FASTGlobals.FASTAutoGuiding.AutoGuidingAttemps = 0;

                    Thread.Sleep(1000);
                }

                FASTGlobals.FASTAutoGuiding.AutoGuidingIsRunning = false;

                writeFASTAutoGuidingLog(string.Format("> AutoGuiding manually stopped", FASTGlobals.Timestamp1), false, false, false);

                return true;
            }
            catch(Exception aggEx)
            {
                // Every failure, including the ones thrown above, ends here; the running flag is
                // cleared before the reason is logged and, if a Telegram object exists, sent as a
                // notification.
                FASTGlobals.FASTAutoGuiding.AutoGuidingIsRunning = false;

                writeFASTAutoGuidingLog(string.Format("> AutoGuiding aborted --> {0}", aggEx.Message, FASTGlobals.Timestamp1), false, false, false);

                if (FASTGlobals.FASTTelegram.FASTTelegramObj != null)
                    FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("** FAST AUTOGUIDING ABORTED **. REASON: {0}", aggEx.Message), FASTGlobals.TelegramMessagePriority.GUIDERMESSAGES);


                return false;
            }
        }

        /// <summary>
        /// Writes the calibration to a new file and stores its path in CalibrationFilePath. The
        /// seven lines follow the fixed order both loaders read: RA and DEC axis angles, RA and DEC
        /// slopes, RA and DEC impulse per pixel, and the flip flag. The doubles go through
        /// FASTToString, while the integers and the flag use plain ToString. On any error it logs,
        /// writes a trace and returns false.
        /// </summary>
        private bool autoGuidingWriteToFileCalibrationParameters()
        {
            try
            {
                if (!Directory.Exists(@FASTGlobals.FASTMyDocumentsPath + "\\FAST\\guide"))
                    Directory.CreateDirectory(@FASTGlobals.FASTMyDocumentsPath + "\\FAST\\guide");

                // The mount's current RA and DEC are cast to int, which truncates toward zero: RA
                // 5.87 becomes "RA5" and DEC −12.6 becomes "DEC-12" in the file name.
                string Filename = String.Format("{0}\\FAST\\guide\\autoguiding_calibdata_{1}_RA{2}_DEC{3}.fastautoguiding", FASTGlobals.FASTMyDocumentsPath, FASTTools.Tools.GetTimeStamp(), ((int)FASTGlobals.Automation.Telescope.RightAscension).ToString(), ((int)FASTGlobals.Automation.Telescope.Declination).ToString());
                StreamWriter f = new StreamWriter(Filename);

                f.WriteLine(FASTGlobals.FASTAutoGuiding.PolarAngleRAAxis.FASTToString());
                f.WriteLine(FASTGlobals.FASTAutoGuiding.PolarAngleDECAxis.FASTToString());
                f.WriteLine(FASTGlobals.FASTAutoGuiding.SlopeRA.FASTToString());
                f.WriteLine(FASTGlobals.FASTAutoGuiding.SlopeDEC.FASTToString());
                f.WriteLine(FASTGlobals.FASTAutoGuiding.ImpulsePerPixelRAMS.ToString());
                f.WriteLine(FASTGlobals.FASTAutoGuiding.ImpulsePerPixelDECMS.ToString());
                f.WriteLine(FASTGlobals.FASTAutoGuiding.CalibrationDoneWhenFlipped.ToString());

                f.Close();

                FASTGlobals.FASTAutoGuiding.CalibrationFilePath = Filename;

                return true;
            }
            catch(Exception ex)
            {
                writeFASTAutoGuidingLog(string.Format("> Unable to write autoguiding calibration parameters to file", FASTGlobals.Timestamp1), false, false, false);
                FASTTools.Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);

                return false;
            }
        }

        /// <summary>
        /// Loads the newest calibration file from the guide folder. A missing folder, or no
        /// matching file, ends in the catch block, which logs, writes a trace and sets
        /// AutoGuidingParametersLoaded to false.
        /// </summary>
        private bool autoGuidingLoadCalibrationParametersFromFile()
        {
            try
            {
                if (!Directory.Exists(@FASTGlobals.FASTMyDocumentsPath + "\\FAST\\guide"))
                    throw new Exception("Calibration folder doesn't exist");

                // Files are sorted newest first by creation time and filtered to paths containing
                // "calibdata"; if the filtered list is empty, indexing [0] throws, which counts as
                // a load failure.
                String CalibrationFile = Directory.GetFiles(@FASTGlobals.FASTMyDocumentsPath + "\\FAST\\guide").OrderByDescending(f => new FileInfo(f).CreationTime).ToList().Where(f1 => f1.Contains("calibdata")).ToList()[0];

                StreamReader f = new StreamReader(CalibrationFile);

                FASTGlobals.FASTAutoGuiding.PolarAngleRAAxis = Convert.ToDouble(f.ReadLine().FASTReplaceDecSep());
                FASTGlobals.FASTAutoGuiding.PolarAngleDECAxis = Convert.ToDouble(f.ReadLine().FASTReplaceDecSep());
                FASTGlobals.FASTAutoGuiding.SlopeRA = Convert.ToDouble(f.ReadLine().FASTReplaceDecSep());
                FASTGlobals.FASTAutoGuiding.SlopeDEC = Convert.ToDouble(f.ReadLine().FASTReplaceDecSep());
                FASTGlobals.FASTAutoGuiding.ImpulsePerPixelRAMS = Convert.ToInt16(f.ReadLine());
                FASTGlobals.FASTAutoGuiding.ImpulsePerPixelDECMS = Convert.ToInt16(f.ReadLine());
                FASTGlobals.FASTAutoGuiding.CalibrationDoneWhenFlipped = Convert.ToBoolean(f.ReadLine());

                f.Close();

                FASTGlobals.FASTAutoGuiding.AutoGuidingParametersLoaded = true;

                return true;
            }
            catch(Exception ex)
            {
                writeFASTAutoGuidingLog(string.Format("> Error in loading autoguiding parameters --> {0}", ex.Message, FASTGlobals.Timestamp1), false, false, false);
                FASTTools.Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);

                FASTGlobals.FASTAutoGuiding.AutoGuidingParametersLoaded = false;

                return false;
            }
        }

        /// <summary>
        /// Uses the same parsing as the parameterless overload but reads a given path; a missing
        /// file is raised as an exception, so it follows the same failure path.
        /// </summary>
        private bool autoGuidingLoadCalibrationParametersFromFile(string Filename)
        {
            try
            {
                if (!File.Exists(Filename))
                    throw new Exception("Calibration file doesn't exist");

                StreamReader f = new StreamReader(Filename);

                FASTGlobals.FASTAutoGuiding.PolarAngleRAAxis = Convert.ToDouble(f.ReadLine().FASTReplaceDecSep());
                FASTGlobals.FASTAutoGuiding.PolarAngleDECAxis = Convert.ToDouble(f.ReadLine().FASTReplaceDecSep());
                FASTGlobals.FASTAutoGuiding.SlopeRA = Convert.ToDouble(f.ReadLine().FASTReplaceDecSep());
                FASTGlobals.FASTAutoGuiding.SlopeDEC = Convert.ToDouble(f.ReadLine().FASTReplaceDecSep());
                FASTGlobals.FASTAutoGuiding.ImpulsePerPixelRAMS = Convert.ToInt16(f.ReadLine());
                FASTGlobals.FASTAutoGuiding.ImpulsePerPixelDECMS = Convert.ToInt16(f.ReadLine());
                FASTGlobals.FASTAutoGuiding.CalibrationDoneWhenFlipped = Convert.ToBoolean(f.ReadLine());

                f.Close();

                FASTGlobals.FASTAutoGuiding.AutoGuidingParametersLoaded = true;

                return true;
            }
            catch (Exception ex)
            {
                writeFASTAutoGuidingLog(string.Format("> Error in loading autoguiding parameters --> {0}", ex.Message, FASTGlobals.Timestamp1), false, false, false);
                FASTTools.Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);

                FASTGlobals.FASTAutoGuiding.AutoGuidingParametersLoaded = false;

                return false;
            }

        }

        /// <summary>
        /// Acts as a toggle. With no thread, or with a finished one, it clears both flags and
        /// starts a new autoGuidingThread. With a live thread, it only sets GuidingStopped and
        /// returns true at once, without waiting for the thread to end.
        /// </summary>
        private bool startAutoGuidingThread()
        {
            if (FASTGlobals.FASTThreads.FASTAutoGuiding == null)
            {
                try
                {
                    FASTGlobals.FASTAutoGuiding.GuidingStopped = false;
                    FASTGlobals.FASTAutoGuiding.GuidingPaused = false;

                    FASTGlobals.FASTThreads.FASTAutoGuiding = new Thread(autoGuidingThread);
                    FASTGlobals.FASTThreads.FASTAutoGuiding.Start();

                    writeFASTAutoGuidingLog(string.Format("> FAST AG - Thread initiated", FASTGlobals.Timestamp1), false, false, false);

                    return true;
                }
                catch(Exception ex)
                {
                    writeFASTAutoGuidingLog(string.Format("> FAST AG - Can't start thread: {0}", ex.Message, FASTGlobals.Timestamp1), false, false, false);
                    return false;
                }
            }
            else
            {
                // The thread reference is kept after a stop request; the else branch below
                // replaces it once the thread has ended.
                if (FASTGlobals.FASTThreads.FASTAutoGuiding.IsAlive)
                {
                    try
                    {
                        FASTGlobals.FASTAutoGuiding.GuidingStopped = true;
                        return true;
                    }
                    catch(Exception ex)
                    {
                        writeFASTAutoGuidingLog(string.Format("> FAST AG - Can't stop thread: {0}", ex.Message, FASTGlobals.Timestamp1), false, false, false);
                        return false;
                    }
                }
                else
                {
                    try
                    {
                        FASTGlobals.FASTAutoGuiding.GuidingStopped = false;
                        FASTGlobals.FASTAutoGuiding.GuidingPaused = false;

                        FASTGlobals.FASTThreads.FASTAutoGuiding = new Thread(autoGuidingThread);
                        FASTGlobals.FASTThreads.FASTAutoGuiding.Start();

                        writeFASTAutoGuidingLog(string.Format("> FAST AG - Thread initiated", FASTGlobals.Timestamp1), false, false, false);

                        return true;
                    }
                    catch (Exception ex)
                    {
                        writeFASTAutoGuidingLog(string.Format("> FAST AG - Can't start thread: {0}", ex.Message, FASTGlobals.Timestamp1), false, false, false);
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Sets GuidingStopped and polls every 500 ms for up to 30 seconds. It returns true if no
        /// thread exists or the thread ends in time, clearing the reference so that
        /// startAutoGuidingThread takes its first branch next time. On timeout it returns false and
        /// leaves both the reference and the stop flag set. Because the loop sees the flag only
        /// between iterations, a slow centroid or correction step can exceed the 30 seconds.
        /// </summary>
        private bool stopAutoGuidingThread()
        {
            writelog("> Stop autoguiding", false, false);

            if (FASTGlobals.FASTThreads.FASTAutoGuiding == null)
                return true;

            FASTGlobals.FASTAutoGuiding.GuidingStopped = true;

            Stopwatch sw2 = new Stopwatch();
            sw2.Start();

            while (FASTGlobals.FASTThreads.FASTAutoGuiding.IsAlive)
            {
                if (sw2.ElapsedMilliseconds > 30000)
                {
                    sw2.Stop();
                    return false;
                }

                Thread.Sleep(500);
            }

            sw2.Stop();

            FASTGlobals.FASTThreads.FASTAutoGuiding = null;

            return true;
        }

        /// <summary>
        /// Rewrites whole files from the in-memory histories on each call, so each file holds every
        /// entry recorded so far. Without a running session, the name carries the time to the
        /// minute: calls within the same minute overwrite one file, and a new minute starts a new
        /// one. During a session, one file per session name is rewritten.
        /// </summary>
        private void writeCorrectionHistoryToFile()
        {
            if (FASTGlobals.FASTAutoGuiding.CorrectionHistory == null)
                return;

            if (FASTGlobals.FASTAutoGuiding.CorrectionHistory.Count == 0)
                return;

            if (!Directory.Exists(@FASTGlobals.FASTMyDocumentsPath + "\\FAST\\guide"))
                Directory.CreateDirectory(@FASTGlobals.FASTMyDocumentsPath + "\\FAST\\guide");
            
            try
            {
                StreamWriter f;

                if (!FASTGlobals.FASTSession.SessionRunning)
                    f = new StreamWriter(String.Format("{0}\\FAST\\guide\\GuideLog_{1}.fast", FASTGlobals.FASTMyDocumentsPath, FASTTools.Tools.GetTimeStampUpToMinutes()));
                else
                    f = new StreamWriter(String.Format("{0}\\FAST\\guide\\GuideLog_Session_{1}.fast", FASTGlobals.FASTMyDocumentsPath, FASTGlobals.FASTSession.SessionName));

                foreach (FASTGlobals.FASTAutoGuiding.CorrectionHistoryClass c in FASTGlobals.FASTAutoGuiding.CorrectionHistory)
                {
                    // Writes six semicolon-separated columns per correction: old RA and DEC
                    // distance, old RA and DEC correction, and new RA and DEC distance. The values
                    // are already strings from FASTToString, so only the width of 8 applies,
                    // right-aligning each value.
                    f.WriteLine(String.Format("{0,8:####.000};{1,8:####.000};{2,8:####.000};{3,8:####.000};{4,8:####.000};{5,8:####.000}", c.OldRADistance.FASTToString(), c.OldDECDistance.FASTToString(), c.OldRACorrection.FASTToString(), c.OldDECCorrection.FASTToString(), c.NewRADistance.FASTToString(), c.NewDECDistance.FASTToString()));
                }

                f.Close();
            }
            catch { }

            // Reached even if the first file could not be written, because that failure is ignored
            // and the RMS file is still attempted.
            if (FASTGlobals.FASTAutoGuiding.RARMSHistory == null)
                return;

            if (FASTGlobals.FASTAutoGuiding.RARMSHistory.Count == 0)
                return;

            try
            {
                StreamWriter f;

                if (!FASTGlobals.FASTSession.SessionRunning)
                    f = new StreamWriter(String.Format("{0}\\FAST\\guide\\GuideLogRMS_{1}.fast", FASTGlobals.FASTMyDocumentsPath, FASTTools.Tools.GetTimeStampUpToMinutes()));
                else
                    f = new StreamWriter(String.Format("{0}\\FAST\\guide\\GuideLogRMS_Session_{1}.fast", FASTGlobals.FASTMyDocumentsPath, FASTGlobals.FASTSession.SessionName));

                // RA and DEC RMS values are added together in autoGuiding, so index i pairs the
                // two values from the same iteration.
                for (int i = 0; i < FASTGlobals.FASTAutoGuiding.RARMSHistory.Count; i++)
                {
                    f.WriteLine(String.Format("{0,8:####.000};{1,8:####.000}", FASTGlobals.FASTAutoGuiding.RARMSHistory[i].FASTToString(), FASTGlobals.FASTAutoGuiding.DECRMSHistory[i].FASTToString()));
                }

                f.Close();
            }
            catch { }
        }

        /// <summary>
        /// Computes the root mean square of the RA and DEC distances from RMSStartingPoint to the
        /// end of the history, stores the results in FASTSession and shows them on the form. It
        /// needs at least two entries, and any error, including one from Invoke, is swallowed.
        /// </summary>
        private void updateRMS()
        {
            try
            {
                if (FASTGlobals.FASTAutoGuiding.DistanceHistory == null)
                    return;

                if (FASTGlobals.FASTAutoGuiding.DistanceHistory.Count <= 1)
                    return;

                Func<int> d = (() =>
                {
                    double RA_RMS = 0;
                    double DEC_RMS = 0;

                    // A negative starting point is clamped to 0 and written back to the shared
                    // field.
                    FASTGlobals.FASTAutoGuiding.RMSStartingPoint = FASTGlobals.FASTAutoGuiding.RMSStartingPoint < 0 ? 0 : FASTGlobals.FASTAutoGuiding.RMSStartingPoint;

                    for (int i = FASTGlobals.FASTAutoGuiding.RMSStartingPoint; i < FASTGlobals.FASTAutoGuiding.DistanceHistory.Count; i++)
                    {
                        RA_RMS += FASTGlobals.FASTAutoGuiding.DistanceHistory[i][0] * FASTGlobals.FASTAutoGuiding.DistanceHistory[i][0];
                        DEC_RMS += FASTGlobals.FASTAutoGuiding.DistanceHistory[i][1] * FASTGlobals.FASTAutoGuiding.DistanceHistory[i][1];
                    }

                    // Example: RA distances of 1, −1 and 2 give (1 + 1 + 4) / 3 = 2, for an RMS of
                    // about 1.414.
                    RA_RMS = Math.Sqrt(RA_RMS / (FASTGlobals.FASTAutoGuiding.DistanceHistory.Count - FASTGlobals.FASTAutoGuiding.RMSStartingPoint));
                    DEC_RMS = Math.Sqrt(DEC_RMS / (FASTGlobals.FASTAutoGuiding.DistanceHistory.Count - FASTGlobals.FASTAutoGuiding.RMSStartingPoint));

                    FASTGlobals.FASTSession.RMSRA = RA_RMS;
                    FASTGlobals.FASTSession.RMSDEC = DEC_RMS;

                    double conv;

                    try
                    {
                        // conv = RESFACTOR × guider pixel size / guide scope focal length. With
                        // ConvertRMSToArcsec set, the labels show RMS × conv; otherwise they show
                        // the raw values. If this computation throws, conv is 0 and the converted
                        // labels read 0.
                        conv = FASTGlobals.RESFACTOR * FASTGlobals.FASTOptics.GuiderPixelSize / FASTGlobals.FASTOptics.GuideScopeFocalLength;
                    }
                    catch
                    {
                        conv = 0;
                    }

                    lblRMSRAValue.Text = FASTGlobals.FASTSession.ConvertRMSToArcsec ? Math.Round(conv * RA_RMS, 3).FASTToString() : Math.Round(RA_RMS, 3).FASTToString();
                    lblRMSDECValue.Text = FASTGlobals.FASTSession.ConvertRMSToArcsec ? Math.Round(conv * DEC_RMS, 3).FASTToString() : Math.Round(DEC_RMS, 3).FASTToString();
                    lblGuideStarFluxValue.Text = Math.Round(FASTGlobals.FASTAutoGuiding.CurrentStarLocation.Flux, 0).ToString();

                    return 0;
                }
                );

                // The lambda runs on the UI thread through Invoke, because it sets label text; the
                // RMS computation runs there too, and the caller is blocked until it finishes.
                this.Invoke(d);
            }
            catch { }
        }
    
        /// <summary>
        /// Waits until both axes have stayed within MaxRAForBeingSettled and MaxDECForBeingSettled
        /// for SettlingTime seconds without a break, retrying until SettlingTimeout seconds have
        /// passed. Returns true at once when autoguiding is not running or there is no history,
        /// true when settled, and false on timeout or error.
        /// </summary>
        private bool autoGuidingSettling()
        {
            try
            {
                if (!FASTGlobals.FASTAutoGuiding.AutoGuidingIsRunning)
                    return true;

                if (FASTGlobals.FASTAutoGuiding.DistanceHistory == null)
                    return true;

                Stopwatch swSettleCheck = new Stopwatch();

                swSettleCheck.Start();

                while (swSettleCheck.ElapsedMilliseconds < FASTGlobals.FASTAutoGuiding.SettlingTimeout * 1000)
                {
                    // Waits for a first distance entry; if none arrives within the timeout, the
                    // exception is caught and the method returns false.
                    while (FASTGlobals.FASTAutoGuiding.DistanceHistory.Count < 1)
                    {
                        Thread.Sleep(500);

                        if (swSettleCheck.ElapsedMilliseconds > FASTGlobals.FASTAutoGuiding.SettlingTimeout * 1000)
                            throw new Exception("No points in the max. settling time window");
                    }

                    Stopwatch sw = new Stopwatch();

                    sw.Start();

                    // Only the newest distance is checked, every 500 ms, so the same entry may be
                    // tested several times. Any excursion ends the window, and after 500 ms a new
                    // window of the full SettlingTime starts. Example: with a SettlingTime of 10
                    // and a SettlingTimeout of 60, an excursion at 7 s restarts the count from
                    // zero.
                    while (sw.ElapsedMilliseconds <= FASTGlobals.FASTAutoGuiding.SettlingTime * 1000)
                    {
                        if (FASTGlobals.FASTAutoGuiding.DistanceHistory[FASTGlobals.FASTAutoGuiding.DistanceHistory.Count - 1] == null)
                            continue;

                        // Compares absolute values: an error above the limit in either direction
                        // breaks the settle window.
                        if (Math.Abs(FASTGlobals.FASTAutoGuiding.DistanceHistory[FASTGlobals.FASTAutoGuiding.DistanceHistory.Count - 1][0]) > FASTGlobals.FASTAutoGuiding.MaxRAForBeingSettled ||
                            Math.Abs(FASTGlobals.FASTAutoGuiding.DistanceHistory[FASTGlobals.FASTAutoGuiding.DistanceHistory.Count - 1][1]) > FASTGlobals.FASTAutoGuiding.MaxDECForBeingSettled)
                        {
                            sw.Stop();
                            break;
                        }

                        Thread.Sleep(500);
                    }

                    sw.Stop();

                    // A window that ran its full length without an excursion means guiding has
                    // settled.
                    if (sw.ElapsedMilliseconds >= FASTGlobals.FASTAutoGuiding.SettlingTime * 1000)
                        return true;

                    // The timeout is checked only between windows, so the total wait can exceed
                    // SettlingTimeout by up to one SettlingTime.
                    Thread.Sleep(500);
                }

                return false;
            }
            catch (Exception ex)
            {
                FASTTools.Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                return false;
            }
        }
    }
}
