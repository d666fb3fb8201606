using FAST.Properties;
using static FAST.FASTCustomControls;
using FASTTools;
using Recognition;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using static FAST.FASTGlobals;
using static FASTTools.Tools.PlateSolve;
using Tools = FASTTools.Tools;

namespace FAST
{
    public partial class FASTMain : Form
    {
        #region Public methods
        



        /// <summary>
        /// Runs on a background thread: it blocks with Thread.Sleep and reaches controls only
        /// through Invoke. Schedules run strictly in list order. For each one it waits for Start,
        /// stops any session still running, launches the scheduled project, waits for End, then
        /// soft-aborts and waits until the session has wound down before the next schedule. An
        /// exception ends the whole list, not only the current schedule.
        /// </summary>
        private void executescheduling()
        {
            try
            {
                // MultiSession stays true for the whole run. It is cleared after the try/catch, so
                // it goes back to false whether the list finished or failed.
                FASTSession.MultiSession = true;
                foreach (SchedulingClass schedule in FASTScheduling.MultiSession)
                {
                    // Set before the session is loaded, so the load step started below picks up
                    // this schedule's project path.
                    _multisessioname = schedule.ProjectPath;

                    // Only acts when a session is already running. HardAbort is cleared first so
                    // the abort button performs a soft abort, and tracking is stopped with it.
                    Func<int> Aborting = delegate
                    {
                        if (FASTSession.SessionRunning)
                        {
                            writelog("> Forcing soft abort on current running session", log: false);
                            FASTSession.HardAbort = false;
                            btnAbort_Click(btnAbort, null);
                            Automation.Telescope.Tracking = false;
                        }

                        return 0;
                    };

                    Func<int> LoadSession = delegate
                    {
                        writelog("> Launching the scheduled session", log: false);
                        tsbLoadSession_Click(tsbLoadSession, null);
                        // Gives the load one second before execution is started on the loaded
                        // session.
                        Thread.Sleep(1000);
                        tsbExecuteSession_Click(tsbExecuteSession, null);
                        
                        return 0;
                    };

                    // Polls the clock every 2 s. A schedule whose Start has already passed starts
                    // at once.
                    while (DateTime.Now < schedule.Start)
                    {
                        Thread.Sleep(2000);
                    }
                    Invoke(Aborting);
                    // The new session is only loaded after the previous one has reported
                    // SessionRunning false, so two sessions never overlap.
                    while (FASTSession.SessionRunning)
                        Thread.Sleep(2000);
                    Invoke(LoadSession);

                    // A schedule whose End is already past is aborted as soon as it has been
                    // launched.
                    while (DateTime.Now < schedule.End)
                    {
                        Thread.Sleep(2000);
                    }

                    // Replaced by an unconditional soft abort, because at the end of the window
                    // the session is expected to be running.
                    Aborting = delegate
                    {
                        FASTSession.HardAbort = false;
                        btnAbort_Click(btnAbort, null);
                        Automation.Telescope.Tracking = false;
                        return 0;
                    };
                    Invoke(Aborting);
                    writelog("> Session window has ended", log: false);
                    writelog("> Multischeduling module is sending a soft abort to current session", log: false);

                    writelog("> Waiting for session finalization", log: false);
                    // Blocks until the aborted session has finished, so the next schedule's Start
                    // wait begins only after cleanup.
                    while (FASTSession.SessionRunning)
                        Thread.Sleep(2000);
                }
            }
            catch (Exception e)
            {
                Tools.WriteTrace(e, TraceFile, FASTTrace.WriteTraceFile);
            }

            // Reached on both success and failure, because the catch above does not rethrow.
            FASTSession.MultiSession = false;
        }
        #region Session functions

        /// <summary>
        /// This method checks if a session is running. When this method finds that
        /// the session has finished its job, rises SessionEnded property
        /// </summary>
        private void checkforsessionrunning()
        {
            // controlhandling is called only when the running state changes between two polls, not
            // on every poll.
            bool previousstatus = FASTSession.SessionRunning;
            while (true)
            {
                Thread.Sleep(FASTPollingFrequencies.Checkforsessionrunning);

                if (previousstatus != FASTSession.SessionRunning) controlhandling();
                // SessionEnded is set again on every poll while no session runs; it is never
                // cleared here.
                if (!FASTSession.SessionRunning) FASTSession.SessionEnded = true;
                try
                {
                    if (!FASTSession.SessionRunning)
                        if (FASTThreads.CheckDevicesStatus.IsAlive)
                        {
                        }
                }
                catch (Exception e)
                {
                    Tools.WriteTrace(e, TraceFile, FASTTrace.WriteTraceFile);
                }

                previousstatus = FASTSession.SessionRunning;
            }
        }

        /// <summary>
        /// This method performs the exposure itself, including the time to complete computations,
        /// not only the frame time. It controls the exposure frame counters to be tightly synchronized
        /// with the real state of the acquisition.
        /// </summary>
        /// <param name="Duration"></param>
        private void exposure(int Duration)
        {
            // The remaining time is recomputed from the wall clock on each tick instead of being
            // decremented, so a delayed tick does not drift the countdown. Example: Duration 120
            // and 30.4 s elapsed gives 89.6, rounded by Convert.ToInt16 to 90, so the bar shows
            // 100 * (120 - 90) / 120 = 25.
            int duration = Duration;
            DateTime starttime = DateTime.Now;

            Func<int> ResetExposureProgressBar = delegate { bpbRealTimeFOV.Value = 0; return 0; };
            Invoke(ResetExposureProgressBar);
            string[] fwnames = null;
            int fwpos = 0;
            // Without a filter wheel there is no move to wait for, so the flag is forced here.
            // Otherwise the countdown does not start until the wheel reports it has moved.
            if (FASTSession.NoFilterWheel) FASTSession.WheelHasMoved = true;
            while (!FASTSession.WheelHasMoved)
                Thread.Sleep(500);
            // Filter names and position are read once per exposure. If either read fails, fwnames
            // stays null and the filter label is left untouched for the whole exposure.
            try
            {
                fwnames = Automation.ASCOMFilterWheel.Names;
                fwpos = Automation.ASCOMFilterWheel.Position;
            }
            catch
            {
                // ignored
            }

            // The remaining time is clamped at 0, so this loop only ends when
            // _abortcapturingthread sets duration to -1. Otherwise it keeps ticking at 0000 until
            // the caller aborts the thread.
            while (duration >= 0)
            {
                try
                {
                    ResetExposureProgressBar = delegate
                    {
                        // The abort flag is consumed and reset inside the UI delegate, so a single
                        // request stops exactly one countdown.
                        if (_abortcapturingthread)
                        {
                            ddcCurrentExposureTTC.DigitText = "0000";
                            _abortcapturingthread = false;
                            lblCurrentFilter.Text = "N/A";
                            duration = -1;
                            return 0;
                        }

                        DateTime index = DateTime.Now;
                        int xyz = Convert.ToInt16(Duration - (index - starttime).TotalSeconds) >= 0
                            ? Convert.ToInt16(Duration - (index - starttime).TotalSeconds)
                            : 0;
                        duration = xyz;

                        bpbCurrentExposure.Value =
                            (int)Convert.ToInt16(100 * (((double)Duration - duration) / Duration));
                        FASTSession.CurrentFrameTimeAtCompletion = duration;
                        ddcCurrentExposureTTC.DigitText = duration.ToString("0000");
                        if (fwnames != null)
                        {
                            try
                            {
                                // The label is only rewritten when it differs, ignoring case, from
                                // the current filter name. An out-of-range position shows ERROR.
                                if (lblCurrentFilter.Text == "" || lblCurrentFilter.Text == "N/A" ||
                                    lblCurrentFilter.Text.ToUpper() != fwnames[fwpos].ToUpper())
                                {
                                    lblCurrentFilter.Text = fwnames[fwpos].ToUpper();
                                }
                            }
                            catch
                            {
                                lblCurrentFilter.Text = "ERROR";
                            }
                        }

                        return 0;
                    };
                    Invoke(ResetExposureProgressBar);
                    // Ticks every 500 ms, so the one-second display updates at least once per
                    // second.
                    Thread.Sleep(500);
                }
                catch (Exception e)
                {
                    Tools.WriteTrace(e, TraceFile, FASTTrace.WriteTraceFile);
                }
            }

            // Runs when the loop exits through the abort flag, leaving the display at 0000, a full
            // bar and no filter.
            ResetExposureProgressBar = delegate
            {
                ddcCurrentExposureTTC.DigitText = "0000";
                bpbCurrentExposure.Value = 100;
                lblCurrentFilter.Text = "N/A";
                return 0;
            };
            Invoke(ResetExposureProgressBar);
        }
        private void manualexposure(double Duration, int Filter, string Filename, int FrameNumber, int FrameType)
        {
            // Manual exposures are refused while a scheduled session is running. In that case
            // nothing is logged and the controls are not touched.
            if (!FASTSession.SessionRunning)
                writelog("> Manual capturing...OK", log: false);
            else
                return;

            IsExposing = true;
            FASTSession.ManualExposureAbort = false;

            Func<int> DisableStartManualExposure = delegate
            {
                tsbCapture.Enabled = false;
                pcbStopManualExposure.Enabled = true;
                return 0;
            };
            Invoke(DisableStartManualExposure);

            for (int i = 0; i < FrameNumber; i++)
            {
                // Name pattern: Filename, then the frame type in upper case, "_", the filter in
                // upper case, "_", a yyyyMMddHHmmss timestamp, then ".fit". Filename is used as a
                // prefix, so any folder separator must already be part of it.
                string fullfilename = Filename + cmbOSFrameType.Items[FrameType].ToString().ToUpper() + "_" +
                                      cmbOSFilter.Items[Filter].ToString().ToUpper() + "_" +
                                      DateTime.Now.ToString("yyyyMMddHHmmss") + ".fit";
                // Cleared before the countdown thread starts, so a stale abort from the previous
                // frame cannot end this countdown at once.
                _abortcapturingthread = false;
                // The countdown runs in whole seconds, so a fractional Duration is rounded by
                // Convert.ToInt16 for display only. The camera still receives the exact double.
                FASTThreads.Capturing = new Thread(() => exposure(Convert.ToInt16(Duration)));
                FASTThreads.Capturing.Start();
                if (!FASTSession.SessionRunning)
                    writelog($"> Exposing: {Path.GetFileName(fullfilename)}", log: false);
                // Blocks until the frame is exposed and saved. The ASCOM path is used whenever the
                // MaxIm DL interface is off.
                if (!Automation.CameraExposeAndSave(Duration, cmbOSFrameType.Items[FrameType].ToString(), Filter,
                    fullfilename, !FASTOptics.InterfaceMaximDL, cmbOSFilter.Items[Filter].ToString(),
                    FASTOptics.ManualExposureBinning) || FASTSession.ManualExposureAbort)
                {

                    FASTThreads.BlinkControl.Abort();
                    updatemanualexposure(true);
                    // Tells the countdown loop to stop at its next tick.
                    _abortcapturingthread = true;
                    IsExposing = false;
                    if (FASTSession.ManualExposureAbort)
                        Automation.ErrorMessage = "Manual session manually aborted";
                    if (!FASTSession.SessionRunning)
                        writelog("Manual capturing failed -> " + Automation.ErrorMessage, true,
                            addinlastnewlinebreak: false);
                    Func<int> EnableStartManualExposure = delegate
                    {
                        tsbCapture.Enabled = true;
                        pcbStopManualExposure.Enabled = false;
                        return 0;
                    };
                    Invoke(EnableStartManualExposure);
                    return;
                }

                IsExposing = false;
                // The last successfully saved frame is kept for the autofocus check.
                _filenameforautofocuscheckimage = fullfilename;
                // The manual exposure display is only finalised after the last frame.
                if (i == FrameNumber - 1)
                    updatemanualexposure(true);
                try
                {
                    // The countdown never exits on its own once it reaches 0, so it is aborted
                    // here. The join waits up to 15 s for it to stop.
                    FASTThreads.Capturing.Abort();
                    FASTThreads.Capturing.Join(15000);
                }
                catch (Exception e)
                {
                    Tools.WriteTrace(e, TraceFile, FASTTrace.WriteTraceFile);
                }

                if (!FASTSession.SessionRunning)
                    writelog($"> {Path.GetFileName(fullfilename)} ready", log: false);
                Tools.PlaySound(EndOfFrame, CanPlaySounds);
                // ADU, Max and Min are only logged when ComputeADU is set.
                if (FASTOptics.ComputeADU)
                {
                    writelog($"> ADU: {Math.Round(ADU, 3).FASTToString()}", log: false);
                    writelog($"> MAX: {Math.Round(Max, 3).FASTToString()}", log: false);
                    writelog($"> MIN: {Math.Round(Min, 3).FASTToString()}", log: false);
                }
            }

            Func<int> EnableManualExposure = delegate
            {
                tsbCapture.Enabled = true;
                pcbStopManualExposure.Enabled = false;
                return 0;
            };
            Invoke(EnableManualExposure);

            IsExposing = false;
        }
        /// <summary>
        /// This method slews to the selected target. If the plate solve on slew is set to false,
        /// then this method performe a normal slew. However, if the plate solve on slew is set to true
        /// the method runs a succession of slews and plate solve calls to perform a closed loop slew
        /// using the user's specified plate solve configuration
        /// </summary>
        /// <param name="RA"></param>
        /// <param name="DEC"></param>
        private void slewing(double RA, double DEC, bool IsTarget)
        {
            try
            {
                // FASTIsSlewing is passed by ref to the plate-solve slew below, so that call can
                // clear it while it runs.
                FASTIsSlewing = true;

                slewToMessage(IsTarget);

                updatemousepointer(true);

                // With plate solving, the mount is slewed and solved repeatedly up to
                // SlewingTrials times until the target lies within TargetProximityPixelTolerance.
                // Without it, a single open-loop slew to the coordinates is made.
                if (FASTPlateSolve.PlateSolveOnSlew)
                {
                    // Computing PSSearchRadius
                    if (!computePSSearchRadius())
                    {
                        throw new Exception("unable to compute PS search radius.");
                    }
                    
                    if (!Automation.FASTPSSlewToTarget(
                        FASTGlobals.FASTPlateSolve.Exposure, 
                        1, 
                        FASTGlobals.FASTAutofocus.Mainfilter,
                        FASTGlobals.TargetProximityPixelTolerance,
                        RA, 
                        DEC, 
                        FASTGlobals.FASTOptics.Resolution,
                        FASTGlobals.FASTPlateSolve.SlewingTrials, 
                        FASTGlobals.FASTSession.SearchRadius,
                        FASTGlobals.KERNELSIZE,
                        FASTGlobals.FASTPlateSolve.MaxMagnitude, 
                        FASTGlobals.FASTPlateSolve.MinMagnitude,
                        FASTGlobals.FASTPlateSolve.MaxStars, 
                        FASTGlobals.FASTPlateSolve.MaxTriangles,
                        FASTGlobals.DecSep, 
                        false, 
                        ref FASTIsSlewing,
                        FASTGlobals.FASTPlateSolve.PSTrials,
                        FASTGlobals.FASTPlateSolve.BinningForSlewing)
                        )
                    {
                        if (FASTGlobals.FASTPlateSolve.PlateSolveOnSlew)
                        {
                            updatemousepointer(false);
                            FASTIsSlewing = false;
                            FASTGlobals.FASTScripting.ScriptActionRunning = false;
                            // The failure text comes from FASTException, which the plate-solve
                            // slew fills. The catch below writes it to the log.
                            throw new Exception(FASTException.Message);
                        }
                    }
                    updatemousepointer(false);
                    writelog("> Slewing succeeded", log: false);
                    FASTIsSlewing = false;
                    FASTGlobals.FASTScripting.ScriptActionRunning = false;
                }
                else
                {
                    // On failure in this path the error is logged and the method returns without
                    // going through the catch.
                    if (!Automation.SlewToCoordinates(RA, DEC))
                    {
                        writelog($"> Slewing failed: {Automation.ErrorMessage}", log: false);
                        updatemousepointer(false);
                        FASTIsSlewing = false;
                        FASTGlobals.FASTScripting.ScriptActionRunning = false;
                        return;
                    }

                    updatemousepointer(false);
                    writelog("> Slewing succeeded (no plate solve needed)", log: false);
                    FASTIsSlewing = false;
                    FASTGlobals.FASTScripting.ScriptActionRunning = false;
                }
            }
            catch (Exception e)
            {
                writelog($"> Slewing failed: {e.Message}", log: false);
                Tools.WriteTrace(e, TraceFile, FASTTrace.WriteTraceFile);
            }
        }
        #endregion

        #region Camera functions
        /// <summary>
        /// This method keeps asking for the camera temperature just after
        /// it's connection
        /// </summary>
        private void checktemperature()
        {
            // The loop stops on its own once the camera disconnects. It reads from MaxIm DL or
            // from ASCOM, matching the interface currently selected.
            while (Automation.CameraConnected)
            {
                Thread.Sleep(FASTPollingFrequencies.Checktemperature);
                try
                {
                    if (FASTOptics.InterfaceMaximDL)
                    {
                        updatetemperature(Automation.Camera.Temperature);
                        updatecoolerusage(Automation.Camera.CoolerPower);
                    }
                    else
                    {
                        updatetemperature(Automation.ASCOMCamera.CCDTemperature);
                        updatecoolerusage(Automation.ASCOMCamera.CoolerPower);
                    }
                }
                catch (Exception e)
                {
                    Tools.WriteTrace(e, TraceFile, FASTTrace.WriteTraceFile);
                }
            }
        }

        /// <summary>
        /// This method performs the camera's cooling stages.
        /// </summary>
        /// <param name="Temperature"></param>
        /// <param name="Timeout"></param>
        /// <param name="IsAscom"></param>
        private void cooling(double Temperature, int Timeout, bool IsAscom)
        {
            try
            {
                updatecoolerandwarmingbuttons(false);
                if (!FASTSession.SessionRunning) writelog("> Cooling thread started", log: false);
                // The starting temperature is read once, when the progress thread starts, and
                // handed over as a fixed value.
                Thread getTemperatureDuringTheCooling = new Thread(() =>
                    temperatureProgressBarHandler(FASTOptics.InterfaceMaximDL
                        ? Automation.Camera.Temperature
                        : Automation.ASCOMCamera.CCDTemperature))
                {
                };
                getTemperatureDuringTheCooling.Start();

                // Blocks until the target Temperature is reached or Timeout expires. A false
                // result is turned into an exception so the catch re-enables the buttons and logs
                // the reason.
                if (!Automation.CameraCooling(Temperature, Timeout, IsAscom))
                {
                    throw new Exception(Automation.ErrorMessage);
                }

                if (!FASTSession.SessionRunning)
                    writelog("> Cooling done", log: false);

                // The cooler and warming buttons are re-enabled on both success and failure.
                updatecoolerandwarmingbuttons(true);
            }
            catch (Exception e)
            {
                Tools.WriteTrace(e, TraceFile, FASTTrace.WriteTraceFile);
                updatecoolerandwarmingbuttons(true);
                if (!FASTSession.SessionRunning)
                    writelog("> Cooling thread failed --> " + e.Message, log: false);
            }
        }
     /// <summary>
     /// This method performs the camera's warming stages.
     /// </summary>
        private void warming()
        {
            try
            {
                updatecoolerandwarmingbuttons(false);
                if (!FASTSession.SessionRunning)
                    writelog("> Warming up thread started", log: false);
                // Uses ASCOM whenever the MaxIm DL interface is off.
                if (!Automation.CameraWarmUp(!FASTOptics.InterfaceMaximDL))
                {
                    throw new Exception(Automation.ErrorMessage);
                }
                if (!FASTSession.SessionRunning)
                    writelog("> Warming up done", log: false);
                updatecoolerandwarmingbuttons(true);
            }
            catch (Exception e)
            {
                Tools.WriteTrace(e, TraceFile, FASTTrace.WriteTraceFile);
                updatecoolerandwarmingbuttons(true);
                if (!FASTSession.SessionRunning)
                    writelog("> Warming up thread failed --> " + e.Message, log: false);
            }
        }
        #endregion
        #region Thread
        /// <summary>
        /// This method checks if the running threads are really running
        /// </summary>
        private void checkthreads()
        {
            // Each thread check has its own try/catch. A thread that was never created (null)
            // shows red, and that failure does not hide the status of the others.
            while (true)
            {
                Thread.Sleep(FASTPollingFrequencies.Checkthreads);
                try
                {
                    updaterunningthread(FASTThreads.Session.IsAlive, nameof(pcbSessionThread));
                }
                catch
                {
                    updaterunningthread(false, nameof(pcbSessionThread));
                }

                try
                {
                    updaterunningthread(FASTThreads.Guide.IsAlive, nameof(pcbReadGuideStatusThread));
                }
                catch
                {
                    updaterunningthread(false, nameof(pcbReadGuideStatusThread));
                }

                try
                {
                    updaterunningthread(FASTThreads.CheckForMeridianFlip.IsAlive, nameof(pcbCheckMeridianFlipThread));
                }
                catch
                {
                    updaterunningthread(false, nameof(pcbCheckMeridianFlipThread));
                }

                try
                {
                    updaterunningthread(FASTThreads.Capturing.IsAlive, nameof(pcbCapturingThread));
                }
                catch
                {
                    updaterunningthread(false, nameof(pcbCapturingThread));
                }

                try
                {
                    updaterunningthread(FASTThreads.ManualExposure.IsAlive, nameof(pcbManualExposureThread));
                }
                catch
                {
                    updaterunningthread(false, nameof(pcbManualExposureThread));
                }

                try
                {
                    // Slewing, cooling and warming also show green while the device reports the
                    // activity, even when the matching thread has already ended.
                    updaterunningthread(FASTThreads.Slewing.IsAlive || Automation.IsSlewing, nameof(pcbSlewingThread));
                }
                catch
                {
                    updaterunningthread(false, nameof(pcbSlewingThread));
                }

                try
                {
                    updaterunningthread(FASTThreads.CheckTemp.IsAlive, nameof(pcbReadTemperatureThread));
                }
                catch
                {
                    updaterunningthread(false, nameof(pcbReadTemperatureThread));
                }

                try
                {
                    updaterunningthread(FASTThreads.CheckPierSide.IsAlive, nameof(pcbCheckPierSideThread));
                }
                catch
                {
                    updaterunningthread(false, nameof(pcbCheckPierSideThread));
                }

                try
                {
                    updaterunningthread(FASTThreads.Cooling.IsAlive || Automation.IsCooling, nameof(pcbCoolingThread));
                }
                catch
                {
                    updaterunningthread(false, nameof(pcbCoolingThread));
                }

                try
                {
                    updaterunningthread(FASTThreads.Warming.IsAlive || Automation.IsWarming, nameof(pcbWarmingThread));
                }
                catch
                {
                    updaterunningthread(false, nameof(pcbWarmingThread));
                }

                try
                {
                    // The AI network status is green as long as Network is not null.
                    updaterunningthread(Network != null, nameof(pcbCheckForAINetworkStatus));
                }
                catch
                {
                    updaterunningthread(false, nameof(pcbCheckForAINetworkStatus));
                }

                try
                {
                    updaterunningthread(FASTThreads.CheckForHang.IsAlive, nameof(pcbCheckForHang));
                }
                catch
                {
                    updaterunningthread(false, nameof(pcbCheckForHang));
                }

                try
                {
                    updaterunningthread(FASTThreads.FASTAutoGuiding.IsAlive, nameof(pcbFASTAutoGuiding));
                }
                catch
                {
                    updaterunningthread(false, nameof(pcbFASTAutoGuiding));
                }

                try
                {
                    updaterunningthread(FASTGlobals.FASTTelegram.TelegramConnected, nameof(pcbTelegram));
                }
                catch
                {
                    updaterunningthread(false, nameof(pcbTelegram));

                }
                // The slewing and tracking icons are set on the UI thread. A missing telescope, or
                // a failed read of Tracking, shows red.
                Func<int> slewandtrkingphotos = delegate
                {
                    try
                    {
                        pcbSlewing.BackgroundImage =
                            FASTThreads.Slewing.IsAlive || Automation.IsSlewing ? Resources.bullet_green : Resources.bullet_red;
                    }
                    catch
                    {
                        pcbSlewing.BackgroundImage = Resources.bullet_red;
                    }

                    try
                    {
                        if (Automation.Telescope != null)
                            pcbTrackingStatus.BackgroundImage =
                                Automation.Telescope.Tracking ? Resources.bullet_green : Resources.bullet_red;
                        else
                            pcbTrackingStatus.BackgroundImage = Resources.bullet_red;
                    }
                    catch
                    {
                        pcbTrackingStatus.BackgroundImage = Resources.bullet_red;
                    }

                    return 0;
                };
                Invoke(slewandtrkingphotos);
            }
        }

        /// <summary>
        /// This method checks the plate solving messages.
        /// </summary>
        public void CheckPlateSolveMessages()
        {
            // A single message left over from before is shown once. The list is then cleared so
            // the loop below only reports messages added afterwards.
            if (FASTPlateSolve.Messages.Count == 1)
            {
                writeastrometrylog(FASTPlateSolve.Messages[0].Message, FASTPlateSolve.Messages[0].UpdateType);
            }

            int remaining = 0;
            try
            {
                FASTPlateSolve.Messages.Clear();
                remaining = FASTPlateSolve.Messages.Count;
            }
            catch (Exception e)
            {
                Tools.WriteTrace(e, TraceFile, FASTTrace.WriteTraceFile);
            }

            while (true)
            {
                Thread.Sleep(FASTPollingFrequencies.CheckPlateSolveMessages);
                try
                {
                    // Only entries past the last seen index are written. When MessageType is High,
                    // lower-priority messages are skipped but still counted as seen.
                    if (remaining < FASTPlateSolve.Messages.Count)
                    {
                        for (int i = remaining; i < FASTPlateSolve.Messages.Count; i++)
                        {
                            if (FASTPlateSolve.MessageType == MessagePriorities.High.ToString())
                            {
                                if (FASTPlateSolve.Messages[i].Priority == MessagePriorities.High)
                                    writeastrometrylog(FASTPlateSolve.Messages[i].Message,
                                        FASTPlateSolve.Messages[i].UpdateType);
                            }
                            else
                            {
                                writeastrometrylog(FASTPlateSolve.Messages[i].Message,
                                    FASTPlateSolve.Messages[i].UpdateType);
                            }
                        }

                        remaining = FASTPlateSolve.Messages.Count;
                        // A last message with SolveStep -1 marks the end of the solve and ends
                        // this watcher thread.
                        if (FASTPlateSolve.Messages[FASTPlateSolve.Messages.Count - 1].SolveStep == -1)
                        {
                            return;
                        }
                    }
                }
                catch (Exception e)
                {
                    Tools.WriteTrace(e, TraceFile, FASTTrace.WriteTraceFile);
                }
            }
        }

        /// <summary>
        /// This method runs in a thread. It checks if this is a hang. Configured in the
        /// FAST's profile as the WaitingTime
        /// </summary>
        /// <param name="WaitingTime"></param>
        private void checkforhang(int WaitingTime)
        {
            // The stopwatch is never reset, so the hang fires WaitingTime seconds after this
            // thread starts, not after the last activity. It fires only once, then the thread
            // returns.
            Stopwatch sw = new Stopwatch();
            sw.Start();
            while (true)
            {
                Thread.Sleep(FASTPollingFrequencies.Checkforhang);
                if (((double)sw.ElapsedMilliseconds / 1000) > WaitingTime)
                {
                    FASTSession.AbortReason = "Camera Hanged";
                    writelog("> Abort received -> " + FASTSession.AbortReason, log: false);
                    try
                    {
                        // These flags ask the session to be killed and resumed. If setting them
                        // throws, the fallback stops the session and aborts its thread without a
                        // restart.
                        FASTSession.SessionRunning = false;
                        FASTSession.Abort = false;
                        FASTSession.HardAbortReceived = true;
                        FASTSession.Resume = true;
                        FASTSession.PerformSessionKill = true;
                    }
                    catch (Exception e)
                    {
                        Tools.WriteTrace(e, TraceFile, FASTTrace.WriteTraceFile);
                        writelog("> Cannot restart the session. FAST will wait manual actions", log: false);
                        FASTSession.SessionRunning = false;
                        FASTSession.Abort = false;
                        FASTThreads.Session?.Abort();
                    }

                    return;
                }
            }
        }

        /// <summary>
        /// this method returns the critical properties during the autofocus
        /// </summary>
        /// <returns></returns>
        public double[] PlateSolveThread()
        {
            // The kernel size text is normalised to the current decimal separator before
            // conversion. The last three entries are always 0.
            return new double[]
            {
                Convert.ToInt16(FASTGlobals.DecSep == "." ? txtKernelSize.Text.Replace(",", ".") : txtKernelSize.Text.Replace(".", ",")), FASTPlateSolve.MaxStars, FASTPlateSolve.MaxTriangles, FASTPlateSolve.MinMagnitude, FASTPlateSolve.MaxMagnitude, 0, 0, 0
            };
        }
        #endregion

        #endregion

    }
}
