  /*
   * Runs the autoguiding loop and the helpers around it. autoGuiding resets the shared
   * FASTAutoGuiding state, then loops on its own thread until GuidingStopped is set. Each pass
   * measures the star centroid, writes the correction history to disk on a separate thread,
   * applies a correction, widens or restores the blur matrix when RMS swings, and warns when the
   * star flux drops. startAutoGuidingThread and stopAutoGuidingThread create and wind down that
   * thread through the shared flags, and calibration parameters are saved and reloaded as
   * seven-line text files in the guide folder. updateRMS and autoGuidingSettling read the
   * DistanceHistory that guiding builds up.
   */
  using System;
  using System.Collections.Concurrent;
  using System.Collections.Generic;
  using System.Data;
  using System.Diagnostics;
  using System.IO;
  using System.IO.Ports;
  using System.Linq;
  using System.Management;
  using System.Threading;
  using System.Windows.Forms;
  using ASCOM.DeviceInterface;
  using ASCOM.DriverAccess;
  using ASCOM.Utilities;
  using FAST;
  using FASTTools;
  using Microsoft.WindowsAPICodePack.Shell;
  using Ookii.Dialogs.WinForms;
  using ProgressBars;
  using Recognition;
  using static FAST.FASTGlobals;
using Tools = FASTTools.Tools;

  namespace FAST
  {

    /**
     * Class with attributes and methods for the main form
     */
    public partial class FASTMain : Form
    {
      /**
       * Perform autoguiding
       * Calibration must be done before
       */
      private bool autoGuiding()
      {
        // Every failure inside the loop is turned into an exception, so it ends in the single
        // catch below, which clears AutoGuidingIsRunning and returns false.
        try
        {
          // Restore the blur matrix
          Array.Copy(FASTAutoGuiding.BlurMatrixBackup, 0, FASTAutoGuiding.BlurMatrix, 0, 9);
          // Restore the correction percentage
          FASTAutoGuiding.CorrectionPercentageRA = FASTAutoGuiding.CorrectionPercentageRABackup;
          FASTAutoGuiding.CorrectionPercentageDEC = FASTAutoGuiding.CorrectionPercentageDECBackup;
          // Per-run correction, distance, RMS and flux histories are emptied so statistics from an
          // earlier run do not leak into this one.
          FASTAutoGuiding.RACorrections.Clear();
          FASTAutoGuiding.DECCorrections.Clear();
          // Clear distances history
          FASTAutoGuiding.DistanceHistory.Clear();
          // Clear the RMS history
          FASTAutoGuiding.RARMSHistory.Clear();
          FASTAutoGuiding.DECRMSHistory.Clear();
          // The RMS window in updateRMS starts from this index, so zero means the whole new
          // DistanceHistory counts.
          FASTAutoGuiding.RMSStartingPoint = 0;
          // Clear the flux history
          FASTAutoGuiding.FluxHistory = new List<double>();
          FASTAutoGuiding.FluxHistory.Clear();
          // We start without guiding failure
          FASTSession.SessionExitStatus = SessionExitCodes.NOFAILURE;
          // Flags are reset before initialization because the loop condition, the pause wait and
          // stopAutoGuidingThread all poll them.
          FASTAutoGuiding.SwingingAlerts = 0;
          FASTAutoGuiding.GuidingStopped = false;
          FASTAutoGuiding.GuidingPaused = false;
          FASTAutoGuiding.AutoGuidingIsRunning = false;
          // Initialization and a first centroid measurement with the true argument must both
          // succeed before the loop starts; either failure sets the init-error exit status before
          // throwing.
          if (!autoGuidingInitialization())
          {
            FASTSession.SessionExitStatus = SessionExitCodes.FASTAGINITERROR;
            throw new Exception("Initialization error");
          }
          if (!autoGuidingComputeCentroid(true))
          {
            FASTSession.SessionExitStatus = SessionExitCodes.FASTAGINITERROR;
            throw new Exception(FASTAutoGuiding.ErrorMessage);
          }
          // AutoGuidingIsRunning becomes true only after the first centroid, which lets
          // autoGuidingSettling return immediately until guiding is really active.
          FASTAutoGuiding.AutoGuidingIsRunning = true;
          // A fresh CorrectionHistory is created each run, and writeCorrectionHistoryToFile
          // returns early while it is empty.
          FASTAutoGuiding.CorrectionHistory = new List<FASTAutoGuiding.CorrectionHistoryClass>();
          FASTAutoGuiding.CorrectionHistory.Clear();
          // Perform AG while not stopped
          while (!FASTAutoGuiding.GuidingStopped)
          {
            // If guiding is paused, we sit here
            if (FASTAutoGuiding.GuidingPaused)
            {
              writeFASTAutoGuidingLog(String.Format("> AutoGuiding manually paused", FASTGlobals.Timestamp1), false, false, false);
              // While paused, the loop polls once per second. Clearing GuidingPaused or setting
              // GuidingStopped ends the pause.
              while (FASTAutoGuiding.GuidingPaused && !FASTAutoGuiding.GuidingStopped)
                Thread.Sleep(1000);
              // A stop requested during the pause leaves the loop at once, without another
              // centroid or correction.
              if (FASTAutoGuiding.GuidingStopped)
                break;
            }
            // Each pass re-measures the star with the false argument, so only the first
            // measurement uses the initial mode.
            if (!autoGuidingComputeCentroid(false))
            {
              FASTSession.SessionExitStatus = SessionExitCodes.FASTAGINITERROR;
              throw new Exception(FASTAutoGuiding.ErrorMessage);
            }
            // The whole history is written on a new thread each pass, started before the
            // correction, so file I/O runs alongside the mount correction.
            Thread writeToFileThread = new Thread(new ThreadStart(writeCorrectionHistoryToFile));
            writeToFileThread.Start();
            // A failed correction uses a different exit status from a failed centroid, so the
            // session can tell the two apart.
            if (!autoGuidingCorrection())
            {
              FASTSession.SessionExitStatus = SessionExitCodes.FASTAGCORRECTIONERROR;
              throw new Exception("Correction error");
            }
            // The configured delay runs before the adaptive and flux checks, so those read RMS
            // values that updateRMS has refreshed during the wait.
            Thread.Sleep(FASTAutoGuiding.DelayBetweenCorrections);
            /*----- Automatic scaling -----*/
            if (FASTAutoGuiding.AdaptiveGuidingActive)
            {
              // One RMS sample per pass is appended to each axis, so both histories always have
              // the same length and can be indexed together.
              FASTAutoGuiding.RARMSHistory.Add(FASTSession.RMSRA);
              FASTAutoGuiding.DECRMSHistory.Add(FASTSession.RMSDEC);
              // Swing detection starts only after more than 50 samples, although it reads only the
              // last 25.
              if (FASTAutoGuiding.RARMSHistory.Count > 50)
              {
                //First we compute the average
                double SumavgRA = 0;
                double SumavgDEC = 0;
                double Sumavg0RA = 0;
                double Sumavg0DEC = 0;
                Int32 size = 0;
                Int32 size0 = 0;
                // Of the last 25 samples, the newest 5 are averaged into SumavgRA/SumavgDEC and
                // the 20 before them into Sumavg0RA/Sumavg0DEC.
                for (Int32 i = FASTAutoGuiding.RARMSHistory.Count - 25; i < FASTAutoGuiding.RARMSHistory.Count; i++)
                {
                  if (i >= FASTAutoGuiding.RARMSHistory.Count - 5)
                  {
                    SumavgRA = SumavgRA + FASTAutoGuiding.RARMSHistory[i];
                    SumavgDEC = SumavgDEC + FASTAutoGuiding.DECRMSHistory[i];
                    size0++;
                  }
                  else
                  {
                    Sumavg0RA = Sumavg0RA + FASTAutoGuiding.RARMSHistory[i];
                    Sumavg0DEC = Sumavg0DEC + FASTAutoGuiding.DECRMSHistory[i];
                    size++;
                  }
                }
                // After the 50-sample gate, size0 is always 5 and size is always 20, so neither
                // division is by zero.
                SumavgRA = SumavgRA / size0;
                SumavgDEC = SumavgDEC / size0;
                Sumavg0RA = Sumavg0RA / size;
                Sumavg0DEC = Sumavg0DEC / size;
                // check swinging condition
                if (((SumavgRA - Sumavg0RA) > Sumavg0RA) || ((SumavgDEC - Sumavg0DEC) > Sumavg0DEC))
                {
                  // The condition means the recent average is more than twice the older one on
                  // either axis. For example, an older RA mean of 0.5 and a recent 1.2 give 0.7 >
                  // 0.5, which counts as an alert.
                  FASTAutoGuiding.SwingingAlerts++;
                  FASTAutoGuiding.NoSwingingAlerts = 0;
                  writeFASTAutoGuidingLog(String.Format("> Swinging alert #{1}", FASTGlobals.Timestamp1, FASTAutoGuiding.SwingingAlerts), false, false, false);
                  // Only more than MaxSwingingAlerts consecutive alerts change the blur matrix;
                  // any quiet pass resets the count in the else branch.
                  if (FASTAutoGuiding.SwingingAlerts > FASTAutoGuiding.MaxSwingingAlerts)
                  {
                    // Each step adds 1 to the four cells that share an edge with the centre, and
                    // stops once they reach the centre weight [1,1]. For example, with edges 0 and
                    // centre 2, two steps are possible.
                    if (FASTAutoGuiding.BlurMatrix[0, 1] < FASTAutoGuiding.BlurMatrix[1, 1])
                    {
                      FASTAutoGuiding.BlurMatrix[0, 1] += 1;
                      FASTAutoGuiding.BlurMatrix[1, 0] += 1;
                      FASTAutoGuiding.BlurMatrix[1, 2] += 1;
                      FASTAutoGuiding.BlurMatrix[2, 1] += 1;
                      writeFASTAutoGuidingLog(String.Format("> Downscaling guider image. New blur matrix is: {1},{2},{3},{4},{5},{6},{7},{8},{9}", FASTGlobals.Timestamp1
                        , (Math.Round(FASTAutoGuiding.BlurMatrix[0, 0], 1)).FASTToString()
                        , (Math.Round(FASTAutoGuiding.BlurMatrix[0, 1], 1)).FASTToString()
                        , (Math.Round(FASTAutoGuiding.BlurMatrix[0, 2], 1)).FASTToString()
                        , (Math.Round(FASTAutoGuiding.BlurMatrix[1, 0], 1)).FASTToString()
                        , (Math.Round(FASTAutoGuiding.BlurMatrix[1, 1], 1)).FASTToString()
                        , (Math.Round(FASTAutoGuiding.BlurMatrix[1, 2], 1)).FASTToString()
                        , (Math.Round(FASTAutoGuiding.BlurMatrix[2, 0], 1)).FASTToString()
                        , (Math.Round(FASTAutoGuiding.BlurMatrix[2, 1], 1)).FASTToString()
                        , (Math.Round(FASTAutoGuiding.BlurMatrix[2, 2], 1)).FASTToString()), false, false, false);
                      // The counter restarts after each blur step, so another full run of alerts
                      // is needed before the next increment.
                      FASTAutoGuiding.SwingingAlerts = 0;
                    }
                  }
                }
                else
                {
                  // Calm passes count toward restoring the original matrix, but only while one of
                  // the four edge cells differs from the backup.
                  FASTAutoGuiding.SwingingAlerts = 0;
                  FASTAutoGuiding.NoSwingingAlerts++;
                  if ((FASTAutoGuiding.BlurMatrix[0, 1] != FASTAutoGuiding.BlurMatrixBackup[0, 1]) || (FASTAutoGuiding.BlurMatrix[1, 0] != FASTAutoGuiding.BlurMatrixBackup[1, 0]) || (FASTAutoGuiding.BlurMatrix[1, 2] != FASTAutoGuiding.BlurMatrixBackup[1, 2]) || (FASTAutoGuiding.BlurMatrix[2, 1] != FASTAutoGuiding.BlurMatrixBackup[2, 1]))
                  {
                    if (FASTAutoGuiding.NoSwingingAlerts > FASTAutoGuiding.MaxSwingingAlerts)
                    {
                      // Array.Copy treats the 3x3 matrix as nine consecutive elements, so the
                      // whole backup overwrites the whole matrix in one call.
                      Array.Copy(FASTAutoGuiding.BlurMatrixBackup, 0, FASTAutoGuiding.BlurMatrix, 0, 9);
                      writeFASTAutoGuidingLog(String.Format("> Guiding is stable. Upscaling guider image", FASTGlobals.Timestamp1), false, false, false);
                      writeFASTAutoGuidingLog(String.Format("> New blur matrix is: {1},{2},{3},{4},{5},{6},{7},{8},{9}", FASTGlobals.Timestamp1
                        , (Math.Round(FASTAutoGuiding.BlurMatrix[0, 0], 1)).FASTToString()
                        , (Math.Round(FASTAutoGuiding.BlurMatrix[0, 1], 1)).FASTToString()
                        , (Math.Round(FASTAutoGuiding.BlurMatrix[0, 2], 1)).FASTToString()
                        , (Math.Round(FASTAutoGuiding.BlurMatrix[1, 0], 1)).FASTToString()
                        , (Math.Round(FASTAutoGuiding.BlurMatrix[1, 1], 1)).FASTToString()
                        , (Math.Round(FASTAutoGuiding.BlurMatrix[1, 2], 1)).FASTToString()
                        , (Math.Round(FASTAutoGuiding.BlurMatrix[2, 0], 1)).FASTToString()
                        , (Math.Round(FASTAutoGuiding.BlurMatrix[2, 1], 1)).FASTToString()
                        , (Math.Round(FASTAutoGuiding.BlurMatrix[2, 2], 1)).FASTToString()), false, false, false);
                      FASTAutoGuiding.NoSwingingAlerts = 0;
                    }
                  }
                }
              }
            }
            //***** We warn the user if the flux of the star falls than 3 standard deviations of the mean
            if ((FASTAutoGuiding.FluxHistory.Count > 1) && (!Double.IsNaN(FASTAutoGuiding.CurrentStarLocation.Flux)) && (!Double.IsInfinity(FASTAutoGuiding.CurrentStarLocation.Flux)))
            {
              // The current flux is appended before the statistics, so it is included in the mean
              // and sigma it is then tested against.
              FASTAutoGuiding.FluxHistory.Add(FASTAutoGuiding.CurrentStarLocation.Flux);
              double Sum_flux = 0;
              double Sum_sigma = 0;
              double Sum_n = 0;
              foreach (double m in FASTAutoGuiding.FluxHistory)
              {
                Sum_flux += m;
                Sum_n++;
              }
              // Mean over all stored fluxes; the second pass below computes the sample standard
              // deviation with n - 1 in the denominator.
              Sum_flux /= Sum_n;
              Sum_n = 0;
              // Compute sigma
              foreach (double m in FASTAutoGuiding.FluxHistory)
              {
                Sum_sigma += (m - Sum_flux) * (m - Sum_flux);
                Sum_n++;
              }
              Sum_sigma /= Sum_n - 1;
              Sum_sigma = Math.Sqrt(Sum_sigma);
              writeFASTAutoGuidingLog(String.Format("> Flux Analysis: µ = {0}, σ = {1}", Math.Round(Sum_flux, 3).FASTToString(), Math.Round(Sum_sigma, 3).FASTToString(), FASTGlobals.Timestamp1), false, false, false);
              // Warns when the flux is below mean minus three sigma. For example, with mean 1000
              // and sigma 50, a flux under 850 triggers the log entry and, if a Telegram object
              // exists, a message.
              if (FASTAutoGuiding.CurrentStarLocation.Flux < (Sum_flux - (3 * Sum_sigma)))
              {
                // Warn the user "STAR IS GETTING DIMMER"
                writeFASTAutoGuidingLog(String.Format("> *** STAR IS GETTING DIMMER ***", FASTGlobals.Timestamp1), false, true, false);
                if (FASTGlobals.FASTTelegram.FASTTelegramObj != null)
                  FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage($"*** STAR IS GETTING DIMMER ***", FASTGlobals.TelegramMessagePriority.GUIDERMESSAGES);
              }
            }
            // A completed pass clears the retry counter, so only consecutive failures accumulate
            // in AutoGuidingAttemps.
            if (FASTAutoGuiding.AutoGuidingAttemps > 0)
              FASTAutoGuiding.AutoGuidingAttemps = 0;
            // This extra second is added to DelayBetweenCorrections on every pass.
            Thread.Sleep(1000);
          }
          // Reached only when GuidingStopped ends the loop, either directly or from the pause
          // wait, and this counts as success.
          FASTAutoGuiding.AutoGuidingIsRunning = false;
          writeFASTAutoGuidingLog(String.Format("> AutoGuiding manually stopped", FASTGlobals.Timestamp1), false, false, false);
          return true;
        }
        catch (Exception e)
        {
          // Exit statuses set before the throws above are kept; this handler only logs, sends the
          // reason to Telegram if it is configured, and returns false.
          FASTAutoGuiding.AutoGuidingIsRunning = false;
          writeFASTAutoGuidingLog(String.Format("> AutoGuiding aborted --> {0}", e.Message, FASTGlobals.Timestamp1), false, false, false);
          if (FASTGlobals.FASTTelegram.FASTTelegramObj != null)
            FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage($"** FAST AUTOGUIDING ABORTED **. REASON: {e.Message}", FASTGlobals.TelegramMessagePriority.GUIDERMESSAGES);
          return false;
        }
      }

      /**
       * Write the calibration parameters to a file
       */
      private bool autoGuidingWriteToFileCalibrationParameters()
      {
        // Any I/O or telescope read failure is logged and traced, and the method returns false
        // without setting CalibrationFilePath.
        try
        {
          if (!Directory.Exists(String.Format("{0}\\FAST\\guide", FASTMyDocumentsPath)))
            Directory.CreateDirectory(String.Format("{0}\\FAST\\guide", FASTMyDocumentsPath));
          // The name holds a timestamp and the telescope RA and DEC truncated to integers, so RA
          // 5.9 and DEC -12.7 give RA5 and DEC-12.
          string fileAG = String.Format("{0}\\FAST\\guide\\autoguiding_calibdata_{1}_RA{2}_DEC{3}.fastautoguiding", FASTMyDocumentsPath, Tools.GetTimeStamp(), ((int)Automation.Telescope.RightAscension).ToString(), ((int)Automation.Telescope.Declination).ToString());
          // The seven-line order written here is the order both loaders read back, so the two must
          // change together.
          StreamWriter file = new StreamWriter(fileAG);
          file.WriteLine(FASTAutoGuiding.PolarAngleRAAxis.FASTToString());
          file.WriteLine(FASTAutoGuiding.PolarAngleDECAxis.FASTToString());
          file.WriteLine(FASTAutoGuiding.SlopeRA.FASTToString());
          file.WriteLine(FASTAutoGuiding.SlopeDEC.FASTToString());
          file.WriteLine(FASTAutoGuiding.ImpulsePerPixelRAMS.ToString());
          file.WriteLine(FASTAutoGuiding.ImpulsePerPixelDECMS.ToString());
          file.WriteLine(FASTAutoGuiding.CalibrationDoneWhenFlipped.ToString());
          file.Close();
          // Set the filename of the calibration file with these parameters
          FASTAutoGuiding.CalibrationFilePath = fileAG;
          return true;
        }
        catch (Exception e)
        {
          writeFASTAutoGuidingLog(String.Format("> Unable to write autoguiding calibration parameters to file", FASTGlobals.Timestamp1), false, false, false);
          Tools.WriteTrace(e, TraceFile, FASTTrace.WriteTraceFile);
          return false;
        }
      }

      /**
       * Load the FAST AG calibration parameters from file
       */
      private bool autoGuidingLoadCalibrationParametersFromFile()
      {
        try
        {
          if (!Directory.Exists(String.Format("{0}\\FAST\\guide", FASTMyDocumentsPath)))
            throw new Exception("Calibration folder doesn't exist");
          // Files are sorted newest first by creation time and filtered by "calibdata", so the
          // latest calibration wins. With no match, [0] throws and the method returns false.
          var AGfilename = Directory.GetFiles(String.Format("{0}\\FAST\\guide", FASTMyDocumentsPath)).OrderByDescending(f => new FileInfo(f).CreationTime).ToList().Where(f1 => f1.Contains("calibdata")).ToList()[0];
          StreamReader file = new StreamReader(AGfilename);
          // Doubles pass through FASTReplaceDecSep before conversion, which pairs with
          // FASTToString when writing.
          FASTAutoGuiding.PolarAngleRAAxis = Convert.ToDouble(file.ReadLine().FASTReplaceDecSep());
          FASTAutoGuiding.PolarAngleDECAxis = Convert.ToDouble(file.ReadLine().FASTReplaceDecSep());
          FASTAutoGuiding.SlopeRA = Convert.ToDouble(file.ReadLine().FASTReplaceDecSep());
          FASTAutoGuiding.SlopeDEC = Convert.ToDouble(file.ReadLine().FASTReplaceDecSep());
          // Impulse values are parsed as Int16, so a stored value outside -32768..32767 throws and
          // loading fails.
          FASTAutoGuiding.ImpulsePerPixelRAMS = Convert.ToInt16(file.ReadLine());
          FASTAutoGuiding.ImpulsePerPixelDECMS = Convert.ToInt16(file.ReadLine());
          FASTAutoGuiding.CalibrationDoneWhenFlipped = Convert.ToBoolean(file.ReadLine());
          file.Close();
          // AutoGuidingParametersLoaded is true only after all seven lines parse; any failure
          // clears it in the catch.
          FASTAutoGuiding.AutoGuidingParametersLoaded = true;
          return true;
        }
        catch (Exception e)
        {
          writeFASTAutoGuidingLog(String.Format("> Error in loading autoguiding parameters --> {0}", e.Message, FASTGlobals.Timestamp1), false, false, false);
          Tools.WriteTrace(e, TraceFile, FASTTrace.WriteTraceFile);
          FASTAutoGuiding.AutoGuidingParametersLoaded = false;
          return false;
        }
      }

      /// <summary>
      /// Same seven-line parsing as the overload above, but for a given file, with a missing-file
      /// check instead of a newest-file search.
      /// </summary>
      private bool autoGuidingLoadCalibrationParametersFromFile(string Filename)
      {
        try
        {
          if (!File.Exists(Filename))
            throw new Exception("Calibration file doesn't exist");
          StreamReader file = new StreamReader(Filename);
          FASTAutoGuiding.PolarAngleRAAxis = Convert.ToDouble(file.ReadLine().FASTReplaceDecSep());
          FASTAutoGuiding.PolarAngleDECAxis = Convert.ToDouble(file.ReadLine().FASTReplaceDecSep());
          FASTAutoGuiding.SlopeRA = Convert.ToDouble(file.ReadLine().FASTReplaceDecSep());
          FASTAutoGuiding.SlopeDEC = Convert.ToDouble(file.ReadLine().FASTReplaceDecSep());
          FASTAutoGuiding.ImpulsePerPixelRAMS = Convert.ToInt16(file.ReadLine());
          FASTAutoGuiding.ImpulsePerPixelDECMS = Convert.ToInt16(file.ReadLine());
          FASTAutoGuiding.CalibrationDoneWhenFlipped = Convert.ToBoolean(file.ReadLine());
          file.Close();
          FASTAutoGuiding.AutoGuidingParametersLoaded = true;
          return true;
        }
        catch (Exception e)
        {
          writeFASTAutoGuidingLog(String.Format("> Error in loading autoguiding parameters --> {0}", e.Message, FASTGlobals.Timestamp1), false, false, false);
          Tools.WriteTrace(e, TraceFile, FASTTrace.WriteTraceFile);
          FASTAutoGuiding.AutoGuidingParametersLoaded = false;
          return false;
        }
      }

      /**
       * Start FAST autoguiding as a thread
       */
      private bool startAutoGuidingThread()
      {
        // Acts as a toggle: with no thread, or a finished one, it starts guiding; with a live
        // thread, it only asks it to stop.
        if (FASTThreads.FASTAutoGuiding == null)
        {
          try
          {
            FASTAutoGuiding.GuidingStopped = false;
            FASTAutoGuiding.GuidingPaused = false;
            FASTThreads.FASTAutoGuiding = new Thread(new ThreadStart(autoGuidingThread));
            FASTThreads.FASTAutoGuiding.Start();
            writeFASTAutoGuidingLog(String.Format("> FAST AG - Thread initiated", FASTGlobals.Timestamp1), false, false, false);
            return true;
          }
          catch (Exception e)
          {
            writeFASTAutoGuidingLog(String.Format("> FAST AG - Can't start thread: {0}", e.Message, FASTGlobals.Timestamp1), false, false, false);
            return false;
          }
        }
        else
        {
          // A live thread is not joined here; setting GuidingStopped lets the loop exit at its
          // next check. Use stopAutoGuidingThread to wait for it.
          if (FASTThreads.FASTAutoGuiding.IsAlive)
          {
            try
            {
              FASTAutoGuiding.GuidingStopped = true;
              return true;
            }
            catch (Exception e)
            {
              writeFASTAutoGuidingLog(String.Format("> FAST AG - Can't stop thread: {0}", e.Message, FASTGlobals.Timestamp1), false, false, false);
              return false;
            }
          }
          else
          {
            // A finished thread object is replaced, with the flags cleared first so the new loop
            // does not exit at once.
            try
            {
              FASTAutoGuiding.GuidingStopped = false;
              FASTAutoGuiding.GuidingPaused = false;
              FASTThreads.FASTAutoGuiding = new Thread(new ThreadStart(autoGuidingThread));
              FASTThreads.FASTAutoGuiding.Start();
              writeFASTAutoGuidingLog(String.Format("> FAST AG - Thread initiated", FASTGlobals.Timestamp1), false, false, false);
              return true;
            }
            catch (Exception e)
            {
              writeFASTAutoGuidingLog(String.Format("> FAST AG - Can't start thread: {0}", e.Message, FASTGlobals.Timestamp1), false, false, false);
              return false;
            }
          }
        }
      }

      /**
       * Stop the FAST autoguiding thread
       */
      private bool stopAutoGuidingThread()
      {
        writelog("> Stop autoguiding", false, false);
        // Not instantiated
        if (FASTThreads.FASTAutoGuiding == null)
          return true;
        // Instantiated: ask it to stop and wait for it
        else
        {
          // The loop sees this flag at its next check, which may come only after the current
          // correction, delay and one-second sleep.
          FASTAutoGuiding.GuidingStopped = true;
          Stopwatch sW = new Stopwatch();
          sW.Start();
          // Polls every 500 ms, and gives up after 30 seconds with false.
          while (FASTThreads.FASTAutoGuiding.IsAlive)
          {
            // We wait 30 seconds and tell the function guiding failed
            if (sW.ElapsedMilliseconds > 30000)
            {
              sW.Stop();
              // On timeout the thread reference is kept, so a later start call still finds it
              // alive and treats it as running.
              return false;
            }

            Thread.Sleep(500);
          }
          sW.Stop();
          // The reference is cleared only once the thread has ended, so the next start creates a
          // new thread.
          FASTThreads.FASTAutoGuiding = null;
          return true;
        }
      }

      /**
       * Write the correction history to the guide log files
       */
      private void writeCorrectionHistoryToFile()
      {
        // Nothing is written, not even an empty file, until at least one correction exists.
        if (FASTAutoGuiding.CorrectionHistory == null)
          return;
        if (FASTAutoGuiding.CorrectionHistory.Count == 0)
          return;
        // Create guide directoty if not exist
        if (!Directory.Exists(String.Format("{0}\\FAST\\guide", FASTMyDocumentsPath)))
          Directory.CreateDirectory(String.Format("{0}\\FAST\\guide", FASTMyDocumentsPath));
        try
        {
          StreamWriter writeRALogFile;
          // Outside a session the name has minute precision, so calls within the same minute
          // overwrite one file. In a session the name is fixed and each call rewrites the full
          // history.
          if (!FASTSession.SessionRunning)
            writeRALogFile = new StreamWriter(String.Format("{0}\\FAST\\guide\\GuideLog_{1}.fast", FASTMyDocumentsPath, Tools.GetTimeStampUpToMinutes()));
          else
            writeRALogFile = new StreamWriter(String.Format("{0}\\FAST\\guide\\GuideLog_Session_{1}.fast", FASTMyDocumentsPath, FASTSession.SessionName));
          // Each row holds six semicolon-separated values: old RA and DEC distances, the RA and
          // DEC corrections, and the new RA and DEC distances.
          foreach (FASTAutoGuiding.CorrectionHistoryClass ch in FASTAutoGuiding.CorrectionHistory)
            writeRALogFile.WriteLine(String.Format("{0,8:####.000};{1,8:####.000};{2,8:####.000};{3,8:####.000};{4,8:####.000};{5,8:####.000}", ch.OldRADistance.FASTToString(), ch.OldDECDistance.FASTToString(), ch.OldRACorrection.FASTToString(), ch.OldDECCorrection.FASTToString(), ch.NewRADistance.FASTToString(), ch.NewDECDistance.FASTToString()));
          writeRALogFile.Close();
        }
        catch
        {
        }

        // Check if RMS history if populated
        if (FASTAutoGuiding.RARMSHistory == null)
          return;
        // The RMS file is written separately, and only when RMS samples exist, which happens only
        // when adaptive guiding is active.
        if (FASTAutoGuiding.RARMSHistory.Count == 0)
          return;

        // RMS file
        try
        {
          StreamWriter writeRMSFile;
          if (!FASTSession.SessionRunning)
            writeRMSFile = new StreamWriter(String.Format("{0}\\FAST\\guide\\GuideLogRMS_{1}.fast", FASTMyDocumentsPath, Tools.GetTimeStampUpToMinutes()));
          else
            writeRMSFile = new StreamWriter(String.Format("{0}\\FAST\\guide\\GuideLogRMS_Session_{1}.fast", FASTMyDocumentsPath, FASTSession.SessionName));
          // Indexes DECRMSHistory with the RA count, relying on the loop always appending to both
          // lists together.
          for (Int32 I = 0; I < FASTAutoGuiding.RARMSHistory.Count; I++)
            writeRMSFile.WriteLine(String.Format("{0,8:####.000};{1,8:####.000}", FASTAutoGuiding.RARMSHistory[I].FASTToString(), FASTAutoGuiding.DECRMSHistory[I].FASTToString()));
          writeRMSFile.Close();
        }
        catch
        {
        }
      }

      /**
       * Update the RMS values and push them to the display
       */
      private void updateRMS()
      {
        try
        {
          if (FASTAutoGuiding.DistanceHistory == null)
            return;
          // At least two distances are needed before an RMS is computed and shown.
          if (FASTAutoGuiding.DistanceHistory.Count < 2)
            return;
          // The computation runs inside a delegate passed to Invoke, so the shared session values
          // and the labels are updated on the UI thread.
          Func<int> del = delegate ()
          {
            double sumr = 0;
            double sumd = 0;
            // A negative starting point is raised to zero so the loop index and the divisor stay
            // valid.
            if (FASTAutoGuiding.RMSStartingPoint < 0)
              FASTAutoGuiding.RMSStartingPoint = 0;
            for (int i = FASTAutoGuiding.RMSStartingPoint; i < FASTAutoGuiding.DistanceHistory.Count; i++)
            {
              sumr += FASTAutoGuiding.DistanceHistory[i][0] * FASTAutoGuiding.DistanceHistory[i][0];
              sumd += FASTAutoGuiding.DistanceHistory[i][1] * FASTAutoGuiding.DistanceHistory[i][1];
            }
            // Root mean square of the distances from RMSStartingPoint to the end. For example, RA
            // distances 1, -1 and 2 give sqrt((1+1+4)/3) ≈ 1.414.
            sumr = Math.Sqrt(sumr / (FASTAutoGuiding.DistanceHistory.Count - FASTAutoGuiding.RMSStartingPoint));
            sumd = Math.Sqrt(sumd / (FASTAutoGuiding.DistanceHistory.Count - FASTAutoGuiding.RMSStartingPoint));
            FASTSession.RMSRA = sumr;
            FASTSession.RMSDEC = sumd;

            // Compute FWHM in arcsec from FWHM in pixels
            double PixelFWHMInArcsec;
            try
            {
              // Arcseconds per guider pixel, from RESFACTOR times pixel size divided by guide
              // scope focal length; if this throws, 0 is used and converted labels show zero.
              PixelFWHMInArcsec = (FASTGlobals.RESFACTOR * FASTOptics.GuiderPixelSize) / FASTOptics.GuideScopeFocalLength;
            }
            catch
            {
              PixelFWHMInArcsec = 0;
            }
            // Update labels
            lblRMSRAValue.Text = FASTSession.ConvertRMSToArcsec ? (Math.Round(PixelFWHMInArcsec * sumr, 3)).FASTToString() : (Math.Round(sumr, 3)).FASTToString();
            lblRMSDECValue.Text = FASTSession.ConvertRMSToArcsec ? (Math.Round(PixelFWHMInArcsec * sumd, 3)).FASTToString() : (Math.Round(sumd, 3)).FASTToString();
            lblGuideStarFluxValue.Text = (Math.Round(FASTAutoGuiding.CurrentStarLocation.Flux, 0)).ToString();
            return 0;
          };
          // Any exception, including one from Invoke, is swallowed, so a failed update simply
          // leaves the labels unchanged.
          this.Invoke(del);
        }
        catch
        {
        }
      }

      /**
       * Check if the correction to the mount is being created after the previous ones settled
       * @returns >> True if it's settled or autoguiding is stopped
       * @returns >> False of it's still procesing corrections from the previous movement of the mount
       */
      private bool autoGuidingSettling()
      {
        try
        {
          // When guiding is not running, or has no history, there is nothing to wait for and
          // settling counts as done.
          if (!FASTAutoGuiding.AutoGuidingIsRunning)
            return true;
          if (FASTAutoGuiding.DistanceHistory == null)
            return true;
          Stopwatch swGlobalTimer = new Stopwatch();
          swGlobalTimer.Start();
          // The outer loop bounds the whole wait by SettlingTimeout seconds, while each inner
          // window must last SettlingTime seconds without an exceedance.
          while (swGlobalTimer.ElapsedMilliseconds < FASTAutoGuiding.SettlingTimeout * 1000)
          {
            // If no points in the window, we wait a bit and try again until the timeout expires
            while (FASTAutoGuiding.DistanceHistory.Count < 1)
            {
              Thread.Sleep(500);
              if (swGlobalTimer.ElapsedMilliseconds > FASTAutoGuiding.SettlingTimeout * 1000)
                throw new Exception("No points in the max. settling time window");
            }
            // A new window starts on each outer pass. For example, with SettlingTime 5, five
            // seconds of newest distances inside the limits return true.
            Stopwatch swSettlingTimer = new Stopwatch();
            swSettlingTimer.Start();
            while (swSettlingTimer.ElapsedMilliseconds <= FASTAutoGuiding.SettlingTime * 1000)
            {
              // A null newest entry is neither a pass nor a failure; the window keeps running.
              if (FASTAutoGuiding.DistanceHistory[FASTAutoGuiding.DistanceHistory.Count - 1] == null)
              {
              }
              else
              {
                // Only the newest distance is compared, and the test uses its absolute value. Any
                // exceedance restarts the settling window on the next outer pass.
                if (Math.Abs(FASTAutoGuiding.DistanceHistory[FASTAutoGuiding.DistanceHistory.Count - 1][0]) > FASTAutoGuiding.MaxRAForBeingSettled || Math.Abs(FASTAutoGuiding.DistanceHistory[FASTAutoGuiding.DistanceHistory.Count - 1][1]) > FASTAutoGuiding.MaxDECForBeingSettled)
                {
                  swSettlingTimer.Stop();
                  break;
                }
                Thread.Sleep(500);
              }
            }
            // A window that was cut short by an exceedance has less elapsed time than
            // SettlingTime, so the outer loop waits 500 ms and retries.
            swSettlingTimer.Stop();
            // If the max. settling time is bigger than the number of seconds we've been settled than we've been settled and we return true
            if (swSettlingTimer.ElapsedMilliseconds >= FASTAutoGuiding.SettlingTime * 1000)
              return true;
            // If we still haven't settled, wait a bit and loop again until the global_timer expires
            Thread.Sleep(500);
          }
          // The timeout ran out without any full settled window.
          return false;
        }
        catch (Exception e)
        {
          Tools.WriteTrace(e, TraceFile, FASTTrace.WriteTraceFile);
          return false;
        }
      }
    }
  }
