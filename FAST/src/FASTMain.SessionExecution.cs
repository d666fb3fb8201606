using FAST.Properties;
using static FAST.FASTCustomControls;
using FASTTools;
using Recognition;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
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
        // _abortcapturingthread stops the exposure countdown; _canopenfocusassistant lets the manual focus assistant open; _currentduration is the running session exposure (s).
        private bool _abortcapturingthread, _canopenfocusassistant;
        private double _currentduration;

        private void updatemousepointer(bool Busy)
        {
            if (InvokeRequired) { Invoke(new Action<bool>(updatemousepointer), Busy); return; }
            Cursor = Busy ? Cursors.WaitCursor : Cursors.Default;
        }

        private void updatecoolerandwarmingbuttons(bool Enabled)
        {
            if (InvokeRequired) { Invoke(new Action<bool>(updatecoolerandwarmingbuttons), Enabled); return; }
            tsbCooling.Enabled = tsbWarmingUp.Enabled = Enabled;
        }

        // Waits up to Seconds for the file to appear.
        private bool DoesFileExist(string Filename, double Seconds)
        {
            for (Stopwatch sw = Stopwatch.StartNew(); !File.Exists(Filename); Thread.Sleep(100))
                if (sw.Elapsed.TotalSeconds > Seconds) return false;
            return true;
        }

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

                        bpbCurrentExposure.Value = Duration > 0
                            ? (int)Convert.ToInt16(100 * (((double)Duration - duration) / Duration))
                            : 100;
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
                // The exposure status blinks as long as the countdown runs.
                FASTThreads.BlinkControl = new Thread(() => { while (FASTThreads.Capturing.IsAlive) { updateblinkcontrol(lblOSExposureStatus); Thread.Sleep(500); } }) { IsBackground = true };
                FASTThreads.BlinkControl.Start();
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
                            false);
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
                        updatemousepointer(false);
                        FASTIsSlewing = false;
                        FASTGlobals.FASTScripting.ScriptActionRunning = false;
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

        #region session management
        /// <summary>
        /// Runs one whole session: setup checks, then every action row of dgvSession in order.
        /// Control flow leans on exceptions. Every exit, normal or not, throws into the single
        /// catch at the end. The message "NOERR" marks an end that is not an error. When RunActions
        /// is true, setup, bookkeeping and most chat messages are skipped and only the action rows
        /// run.
        /// </summary>
        private void executesession()
        {
            // Any throw below, including "NOERR", lands in the catch at the bottom, which decides
            // between a flip wait, an error end or a quiet end.
            try
            {
                // computation of the apertures radius for PS crown annulus
                if (!computePSSearchRadius())
                {
                    // The message goes out before the throw because the catch only reports errors
                    // through the log and chat, not the cause here.
                    FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("Unable to compute PS search radius"), FASTGlobals.TelegramMessagePriority.CRITICAL);
                    throw new Exception(string.Format("Unable to compute PS search radius"));
                }
                else
                {
                    // All of this setup runs only for a real session. A plain action run reuses
                    // whatever state and connections are already there.
                    if (!FASTGlobals.FASTActions.RunActions)
                    {
                        // This status stays in place until a later step sets a more specific one,
                        // so a failure during setup is seen as a consistency-check failure.
                        FASTGlobals.FASTSession.SessionStatus = FASTGlobals.SessionStatus.CHECKSETTINGSCONSISTENCY;

                        // initializing the telegram connection
                        try
                        {
                            // Chat setup errors are swallowed so a missing chat connection never
                            // stops the imaging session.
                            if (!FASTGlobals.FASTTelegram.TelegramConnected)
                            {
                                if (FASTGlobals.FASTTelegram.FASTTelegramObj == null)
                                    FASTGlobals.FASTTelegram.FASTTelegramObj = new FASTTelegram.TelegramClass();
                                if (FASTGlobals.FASTTelegram.FASTBot == null)
                                    FASTGlobals.FASTTelegram.FASTTelegramObj.Connect();
                            }
                        }
                        catch { }

                        // killing possible left threads
                        try
                        {
                            // A capture thread left over from a previous session could still write
                            // files or touch the camera. It is aborted and given up to 15 s to
                            // finish.
                            if (FASTGlobals.FASTThreads.Capturing.IsAlive)
                            {
                                FASTGlobals.FASTThreads.Capturing.Abort();
                                // Join has a time limit so a thread stuck inside a driver call
                                // cannot block the session start forever.
                                FASTGlobals.FASTThreads.Capturing.Join(15000);
                            }
                        }
                        catch (Exception e1) { Tools.WriteTrace(e1, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile); }
                        try
                        {
                            // Same treatment as the capture thread: a leftover blink thread is
                            // stopped, with a wait of at most 15 s.
                            if (FASTGlobals.FASTThreads.BlinkControl.IsAlive)
                            {
                                FASTGlobals.FASTThreads.BlinkControl.Abort();
                                FASTGlobals.FASTThreads.BlinkControl.Join(15000);
                            }
                        }
                        catch (Exception e1) { Tools.WriteTrace(e1, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile); }

                        // reset session status
                        FASTGlobals.FASTSession.ImageCounter = 0;
                        // These flags are shared with other threads and chat commands, so they
                        // must be cleared before any of those threads are started below.
                        FASTGlobals.FASTSession.Abort = false;
                        FASTGlobals.FASTSession.Pause = false;
                        FASTGlobals.FASTSession.FramingQualityCheckFailed = false;
                        FASTGlobals.FASTSession.HardAbortReceived = false;
                        FASTGlobals.FASTSession.SessionRunning = true;
                        FASTGlobals.FASTSession.AbortForMeridianFlip = false;
                        FASTGlobals.FASTSession.CanStartImageAnalysis = false;
                        // IsExposing is read by monitoring threads and must start false so none of
                        // them thinks an exposure is running.
                        FASTGlobals.IsExposing = false;
                        FASTGlobals.FASTSession.SessionExitStatus = FASTGlobals.SessionExitCodes.NOFAILURE;
                        FASTGlobals.FASTSession.Focusing = false;
                        FASTGlobals.FASTSession.TotalImageCounter = 0;

                        // reinitialize openweather
                        FASTGlobals.OpenWeatherMapClass.OpenWeatherMapObject = new FASTOpenWeather.OpenWeatherMapClass(FASTGlobals.Automation.Telescope.SiteLongitude, FASTGlobals.Automation.Telescope.SiteLatitude);

                        // backing up variables
                        FASTGlobals.FASTAutofocus.TargetExposureBackup = FASTGlobals.FASTAutofocus.TargetExposure;
                        // RAFocus/DECFocus may be replaced during the session when a new focus
                        // star is found. These backups are what the focus action restores after
                        // autofocus.
                        FASTGlobals.FASTOptics.RAFocusBackup = FASTGlobals.FASTOptics.RAFocus;
                        FASTGlobals.FASTOptics.DECFocusBackup = FASTGlobals.FASTOptics.DECFocus;
                        // Starts true. It is cleared below when the first row is not a Target, so
                        // the initial slew only happens when imaging starts right away.
                        FASTGlobals.FASTSession.NeedToSlewToTarget = true;

                        // reset filter label
                        lblCurrentFilter.Invoke(new MethodInvoker(
                            delegate ()
                            {
                                // The label is set through Invoke because this method runs off the
                                // UI thread.
                                lblCurrentFilter.Text = "n.a.";
                            }));

                        // stopping PHD2
                        if (FASTGlobals.PHD2.FASTIsOrchestrated)
                            FASTGlobals.PHD2.PHD2Object.StopGuiding();

                        // ensuring that checkforstarlost thread isn't running
                        try
                        {
                            // A star-lost monitor from an earlier exposure would report false star
                            // losses while the mount slews at session start. Unlike the other
                            // joins, this Join has no time limit.
                            if (FASTGlobals.FASTThreads.CheckForStarLost.IsAlive)
                            {
                                FASTGlobals.FASTThreads.CheckForStarLost.Abort();
                                FASTGlobals.FASTThreads.CheckForStarLost.Join();
                            }
                        }
                        catch { }

                        // forcing a pierside check
                        FASTGlobals.FASTOptics.ForcePierSideCheck = true;
                        // The flag is held up for 2 s so the thread that polls it has time to see
                        // it and refresh the pier side before it is lowered again.
                        Thread.Sleep(2000);
                        FASTGlobals.FASTOptics.ForcePierSideCheck = false;

                        // The per-session focus and filter state is cleared here so a resumed or
                        // new session does not inherit a skipped focus or an old filter.
                        FASTGlobals.FASTSession.FocusSkipped = false;
                        // -1 means no filter has been used yet, so the first Target action never
                        // matches the FocusSkipped filter-keeping rule.
                        FASTGlobals.FASTSession.LastFilter = -1;
                        FASTGlobals.FASTSession.ImageCounter = 0;
                        FASTGlobals.FASTAutofocus.LastAutofocusMeasuredHFD = 0;
                        FASTGlobals.FASTSession.RestartingFromRescheduling = false;

                        // ensuring PS is enabled during slew-to (otherwise PS won't be applied at all)
                        if (!FASTGlobals.DebugMode)
                            FASTGlobals.FASTPlateSolve.PlateSolveOnSlew = true;

                        // The reference time for time-based focus conditions starts now, so the
                        // first condition check does not count time from a previous session.
                        FASTGlobals.FASTAutofocus.LastAutofocusTimeStamp = DateTime.Now;
                        FASTGlobals.FASTSession.ConditionedActions.ConditionIsForcingGuideRestart = false;
                        FASTGlobals.FASTSession.ConditionedActions.ConditionIsForcingFocus = false;
                        FASTGlobals.FASTSession.ConditionedActions.ConditionIsSleep = false;
                        // Both flip checks start equal (false), which the forced-focus condition
                        // below treats as no flip inside an exposure.
                        FASTGlobals.FASTSession.PreExposureFlipCheck = FASTGlobals.FASTSession.PostExposureFlipCheck = false;

                        try
                        {
                            if (!FASTGlobals.FASTSession.NoFocuser)
                                FASTGlobals.FASTAutofocus.LastTemperatureFromFocuser = FASTGlobals.Automation.ASCOMFocuser.Temperature;
                        }
                        catch
                        {
                            // -99 is the value stored when the focuser temperature cannot be read,
                            // so later temperature checks can tell a failed read apart.
                            FASTGlobals.FASTAutofocus.LastTemperatureFromFocuser = -99;
                        }

                        // initializing session progress control form
                        if (!FASTGlobals.FASTSession.ResumedFromFlip)
                            initializeSessionProgress();

                        // threading to monitor the remaining time to next meridian flip
                        try
                        {
                            // This runs for the whole session in the background. Failure to start
                            // it is ignored, so a session can run without the flip countdown.
                            FASTGlobals.FASTThreads.TimeToNextFlipCheck = new Thread(computeTimeToNextFlipCheck);
                            FASTGlobals.FASTThreads.TimeToNextFlipCheck.Start();
                        }
                        catch { }

                        // checks for altitude limits reached
                        if (!FASTGlobals.Tools.CheckLimits(FASTGlobals.Automation.Telescope.SiderealTime * 15, FASTGlobals.FASTOptics.RATarget, FASTGlobals.FASTOptics.DECTarget, FASTGlobals.RAAltitudeLimit, FASTGlobals.Automation.Telescope.SiteLatitude, FASTGlobals.Automation.Telescope.SiteLongitude))
                        {
                            // Setting the exit status before the throw matters: the catch keeps
                            // SessionExitStatus as it is, so the reason survives.
                            FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("Object below altitude limits. Session aborted"), FASTGlobals.TelegramMessagePriority.CRITICAL);
                            FASTGlobals.FASTSession.SessionExitStatus = FASTGlobals.SessionExitCodes.OBJECTBELOWALTITUDE;
                            throw new Exception(string.Format("Object below altitude limits. Session aborted"));
                        }

                        //********************* Autofocus settings ***********************
                        if (FASTGlobals.FASTSession.UseFASTAutofocus)
                        {
                            // The V-curve file, the devices and the initial autofocus are checked
                            // before anything is slewed or exposed, so a bad setup fails early.
                            writelog("> *** Autofocus setup ***", false, false);

                            // checking for the data file
                            if (FASTGlobals.FASTAutofocus.VCurvePath == "")
                            {
                                FASTGlobals.FASTSession.SessionExitStatus = FASTGlobals.SessionExitCodes.WRONGAUTOFOCUSSETTINGS;
                                FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("V-Curve path can't be empty. Autofocus aborted"), FASTGlobals.TelegramMessagePriority.CRITICAL);
                                throw new Exception("V-Curve path can't be empty. Autofocus aborted");
                            }

                            if (!File.Exists(FASTGlobals.FASTAutofocus.VCurvePath))
                            {
                                FASTGlobals.FASTSession.SessionExitStatus = FASTGlobals.SessionExitCodes.WRONGAUTOFOCUSSETTINGS;
                                FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("V-Curve file doesn't exist. Autofocus aborted"), FASTGlobals.TelegramMessagePriority.CRITICAL);
                                throw new Exception("V-Curve file doesn't exist. Autofocus aborted");
                            }

                            // checking that mount and camera are connected
                            if (FASTGlobals.Automation == null)
                            {
                                FASTGlobals.FASTSession.SessionExitStatus = FASTGlobals.SessionExitCodes.WRONGAUTOFOCUSSETTINGS;
                                FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("Mount and camera must be connected"), FASTGlobals.TelegramMessagePriority.CRITICAL);
                                throw new Exception("Mount and camera must be connected");
                            }

                            // ensuring that the mount is tracking
                            if (!FASTGlobals.Automation.Telescope.Tracking)
                                FASTGlobals.Automation.Tracking();

                            // performing the initial autofocus request
                            Exception ex = new Exception();
                            // This block runs on the UI thread through Invoke because autofocus
                            // touches form controls. Any failure is stored in ex and reported as
                            // -1, because an exception thrown on the UI thread would not reach
                            // this method's catch.
                            Func<int> dI1 = delegate ()
                            {
                                try
                                {
                                    // disable search of focal star that will be done after the first autofocus procedure, which is mandatory
                                    FASTGlobals.FASTAutofocus.AutoFindFocusStar = false;
#if FASTMAINCOMPACT
                                    WriteCamInfo(0, false);

                                    // getting the best focus point and hfd associated
                                    getBestFitRAandHFD(FASTGlobals.Automation.Telescope.RightAscension * 15, FASTGlobals.FASTOptics.DECFocus, FASTGlobals.Automation.Telescope.SiteLatitude, FASTGlobals.FASTAutofocus.MeridianAngularDistanceForAF, FASTGlobals.FASTAutofocus.RotationAngleForAF, FASTGlobals.FASTAutofocus.RaTrialsAFMinAlt, FASTGlobals.FASTSession.ForceLBFGSBOptimizationForAF, FASTGlobals.FASTAutofocus.MaxAnglesAllowed, FASTGlobals.FASTAutofocus.StarMinDistancePixel, FASTGlobals.FASTAutofocus.HFDThreshold);
#endif

                                    // performing initial autofocus
                                    if (!autofocus())
                                    {
                                        // ex is still the empty Exception created above, so a
                                        // plain autofocus failure carries no detailed message.
                                        throw ex;
                                    }

                                    return (0);
                                }
                                catch (Exception e1)
                                {
                                    ex = e1;
                                    return (-1);
                                }
                            };

                            // executing above delegate function
                            if ((int)Invoke(dI1) == -1)
                            {
                                // The error is traced, logged and sent to chat, then thrown again
                                // with only its message text, so the catch reports the message.
                                FASTTools.Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                                writelog(string.Format("> Autofocus failed --> {0}", ex.Message), false, false);
                                FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("Autofocus failed --> {0}", ex.Message), FASTGlobals.TelegramMessagePriority.CRITICAL);
                                FASTGlobals.FASTSession.SessionExitStatus = FASTGlobals.SessionExitCodes.WRONGAUTOFOCUSSETTINGS;
                                throw new Exception(ex.Message);
                            }
                        }

                        // finding the best focus star
                        if (FASTGlobals.FASTAutofocus.AutoFindFocusStar)
                        {
                            // This runs only if AutoFindFocusStar is still on after the initial
                            // autofocus block. When UseFASTAutofocus ran, that block has just
                            // turned it off.
                            findSuitableStarForFocus();
                        }
                        writelog(string.Format("> Running Session {0}", FASTGlobals.FASTSession.SessionName), false, false);
                        FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("Running Session: {0}", FASTGlobals.FASTSession.SessionName), FASTGlobals.TelegramMessagePriority.CRITICAL);

                        //******************* Writing rig/session info to log file ***********************
                        string PlateSolveFilterString = "";
                        try
                        {
                            // Column 1 of the filter mapping holds the readable filter name. A
                            // missing row or an empty cell lands in the catch and is reported as
                            // 0.
                            writelog(string.Format("> Plate solve filter is: {0}", FASTGlobals.DgvFilterMapping.Rows[FASTGlobals.FASTAutofocus.Mainfilter].Cells[1].Value), false, false);
                            PlateSolveFilterString = FASTGlobals.DgvFilterMapping.Rows[FASTGlobals.FASTAutofocus.Mainfilter].Cells[1].Value.ToString();
                        }
                        catch (Exception e1)
                        {
                            Tools.WriteTrace(e1, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                            writelog(string.Format("> Plate solve filter is: {0}", 0.ToString()), false, false);
                            PlateSolveFilterString = 0.ToString();
                        }
                        FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("Plate solve filter is: {0}", PlateSolveFilterString), FASTGlobals.TelegramMessagePriority.CRITICAL);

                        // displaying search radius
                        writelog(string.Format("> Plate solver search radius set to: {0}°", Math.Round(FASTGlobals.FASTSession.SearchRadius / 2, 3).FASTToString()), false, false);
                        FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("Plate solver search radius set to: {0}°", Math.Round(FASTGlobals.FASTSession.SearchRadius / 2, 3).FASTToString()), FASTGlobals.TelegramMessagePriority.CRITICAL);

                        // displaying target coords
                        writelog(string.Format("> Target coord.: RA {0}° ( {1}h {2}m {3}s ) | ", Math.Round(FASTGlobals.FASTOptics.RATarget, 2).FASTToString(), FASTGlobals.FASTOptics.RATargetHHMMSS.HH.ToString(), FASTGlobals.FASTOptics.RATargetHHMMSS.MM.ToString(), ((int)FASTGlobals.FASTOptics.RATargetHHMMSS.SS).ToString()), false, false);
                        // The second argument true continues the previous log line, so RA and DEC
                        // appear on one line.
                        writelog(string.Format("DEC {0}° ( {1}° {2}' {3}\" )", Math.Round(FASTGlobals.FASTOptics.DECTarget, 2).FASTToString(), FASTGlobals.FASTOptics.DECTargetDDMMSS.DD.ToString(), FASTGlobals.FASTOptics.DECTargetDDMMSS.MM.ToString(), ((int)FASTGlobals.FASTOptics.DECTargetDDMMSS.SS).ToString()), true, false);

                        // displaying focus coords
                        writelog(string.Format("> Focus coord.: RA {0}° ( {1}h {2}m {3}s ) | ", Math.Round(FASTGlobals.FASTOptics.RAFocus, 2).FASTToString(), FASTGlobals.FASTOptics.RAFocusHHMMSS.HH.ToString(), FASTGlobals.FASTOptics.RAFocusHHMMSS.MM.ToString(), ((int)FASTGlobals.FASTOptics.RAFocusHHMMSS.SS).ToString()), false, false);
                        writelog(string.Format("DEC {0}° ( {1}° {2}' {3}\" )", Math.Round(FASTGlobals.FASTOptics.DECFocus, 2).FASTToString(), FASTGlobals.FASTOptics.DECFocusDDMMSS.DD.ToString(), FASTGlobals.FASTOptics.DECFocusDDMMSS.MM.ToString(), ((int)FASTGlobals.FASTOptics.DECFocusDDMMSS.SS).ToString()), true, false);

                        // TIME CONDITIONS CONSISTENCY CHECK (not run during session resume due to session resume date and new calculations for sunset and sunrise)
                        if (!FASTGlobals.FASTSession.ResumedFromFlip)
                        {
                            foreach (FASTGlobals.FASTSession.ConditionClass c in FASTGlobals.FASTSession.Conditions)
                            {
                                if (c.Condition == FASTGlobals.ConditionType.TIME)
                                {
                                    // Convert.ToDateTime uses the current culture, so a condition
                                    // value saved under a different date format can throw here and
                                    // end the session.
                                    DateTime d = Convert.ToDateTime(c.Value);
                                    if (d <= DateTime.Now)
                                        throw new Exception("Time condition can't be in the past");
                                }
                            }
                        }

                        //********************* FAST Guardian setup ***********************
                        if (FASTGlobals.FASTGuardian.EnableGuardian)
                        {
                            // The guardian only starts when all three flag file names are set.
                            // Otherwise it is skipped with a log line and the session continues
                            // unguarded.
                            if (FASTGlobals.FASTGuardian.FASTMustBeRestartedFilename != "" && FASTGlobals.FASTGuardian.FASTAliveFilename != "" && FASTGlobals.FASTGuardian.SessionIsActiveFilename != "")
                            {
                                try
                                {
                                    // security checks
                                    if (FASTGlobals.FASTGuardian.PollingFrequency == 0)
                                    {
                                        writelog("> FAST Guardian: polling frequency equal to 0s. Automatically set to 5s", false, false);
                                        FASTGlobals.FASTGuardian.PollingFrequency = 5000;
                                    }
                                    // MaxTimeSpanBetweenAliveFiles is in milliseconds. 0 is
                                    // replaced by 1200000, which is 1200 s, or 20 minutes.
                                    if (FASTGlobals.FASTGuardian.MaxTimeSpanBetweenAliveFiles == 0)
                                    {
                                        writelog("> FAST Guardian: max. time span between \"FAST-is-alive\" files equal to 0s. Automatically set to 1200s", false, false);
                                        FASTGlobals.FASTGuardian.MaxTimeSpanBetweenAliveFiles = 1200000;
                                    }

                                    // creating the file containing the process name
                                    writeSessionRunningFile();

                                    // deleting any rogue leftovers
                                    if (File.Exists(string.Format(@"{0}\{1}", FASTGlobals.FASTMyDocumentsPath1, FASTGlobals.FASTGuardian.FASTMustBeRestartedFilename)))
                                        File.Delete(string.Format(@"{0}\{1}", FASTGlobals.FASTMyDocumentsPath1, FASTGlobals.FASTGuardian.FASTMustBeRestartedFilename));
                                    if (File.Exists(string.Format(@"{0}\{1}", FASTGlobals.FASTMyDocumentsPath1, FASTGlobals.FASTGuardian.FASTAliveFilename)))
                                        File.Delete(string.Format(@"{0}\{1}", FASTGlobals.FASTMyDocumentsPath1, FASTGlobals.FASTGuardian.FASTAliveFilename));

                                    // firing up fast guardian
                                    Process fGuardian = new Process();
                                    // The guardian executable is expected to sit in the same
                                    // folder as this program.
                                    fGuardian.StartInfo.FileName = string.Format(@"{0}\{1}", FASTGlobals.FASTCurrentFolder, FASTGlobals.FASTGUARDIANPROCESSNAME);
                                    fGuardian.StartInfo.WindowStyle = ProcessWindowStyle.Minimized;
                                    // The arguments are positional and space-separated, so the
                                    // guardian depends on exactly this order: polling ms, program
                                    // path, session-active file, must-restart file, alive file,
                                    // max gap ms, log folder. The paths are quoted, as they may hold spaces.
                                    fGuardian.StartInfo.Arguments = string.Format(@"{0} ""{1}"" ""{2}"" ""{3}"" ""{4}"" {5} ""{6}""",
                                                                                    FASTGlobals.FASTGuardian.PollingFrequency.ToString(),
                                                                                    string.Format(@"{0}\{1}", FASTGlobals.FASTCurrentFolder, FASTGlobals.FASTPROCESSNAME),
                                                                                    string.Format(@"{0}\{1}", FASTGlobals.FASTMyDocumentsPath1, FASTGlobals.FASTGuardian.SessionIsActiveFilename),
                                                                                    string.Format(@"{0}\{1}", FASTGlobals.FASTMyDocumentsPath1, FASTGlobals.FASTGuardian.FASTMustBeRestartedFilename),
                                                                                    string.Format(@"{0}\{1}", FASTGlobals.FASTMyDocumentsPath1, FASTGlobals.FASTGuardian.FASTAliveFilename),
                                                                                    FASTGlobals.FASTGuardian.MaxTimeSpanBetweenAliveFiles.ToString(),
                                                                                    string.Format(@"{0}\logs", FASTGlobals.FASTMyDocumentsPath1));
                                    fGuardian.Start();
                                    writelog("> FAST Guardian service successfully initiated", false, false);
                                }
                                catch (Exception e1)
                                {
                                    // Rethrowing with "throw e1" resets the stack trace. Trace
                                    // files for guardian start failures therefore point here.
                                    throw e1;
                                }
                            }
                            else
                            {
                                writelog("> FAST Guardian: failed to initiate the service. Flag files must not be empty", false, false);
                            }
                        }
                        else
                            writelog("> FAST Guardian is not enabled", false, false);
                        // This alive file is written even when the guardian is off. It is
                        // refreshed throughout the session, presumably so a watcher can spot a
                        // hang.
                        writeAliveFile();

                        //********************* AG setup ***********************
                        if (!FASTGlobals.PHD2.FASTIsOrchestrated)
                        {
                            writelog("> FAST will not orchestrate PHD2", false, false);

                            if (FASTGlobals.FASTAutoGuiding.FASTGuidingOn)
                            {
                                writelog("> FAST AutoGuiding is ON", false, false);

                                // skipping calibration
                                if (FASTGlobals.FASTAutoGuiding.SkipCalibrationInSession)
                                {
                                    FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage("FAST AutoGuiding: calibration will be skipped", FASTGlobals.TelegramMessagePriority.CRITICAL);
                                    writelog("> FAST AutoGuiding: calibration will be skipped", false, false);
                                }
                                else
                                {
                                    // in case it's a meridian flip resume or session resume, and forceCalibrationAfterFlip is set to true (checked), the calibration is not done at session start
                                    if (FASTGlobals.FASTSession.Resume && !FASTGlobals.FASTAutoGuiding.ForceCalibrationAfterMeridianFlip)
                                    {
                                        FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage("FAST AutoGuiding Calibration: skipped, it's a session resume", FASTGlobals.TelegramMessagePriority.CRITICAL);
                                        writelog("> FAST AutoGuiding: calibration is not needed since it's a session resume", false, false);
                                    }
                                    else
                                    {
                                        // slewing to the target for AG calibration
                                        FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage("FAST AutoGuiding Calibration: slewing to target", FASTGlobals.TelegramMessagePriority.CRITICAL);

                                        // The mount must be on target before calibrating, because
                                        // the calibration moves and measures stars in the target
                                        // field.
                                        if (!sessionSlewToTarget())
                                        {
                                            FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage("FAST AutoGuiding Calibration: slewing in error. Session aborted", FASTGlobals.TelegramMessagePriority.CRITICAL);
                                            throw new Exception("FAST AutoGuiding Calibration: unable to slew to target. Session aborted");
                                        }

                                        FASTGlobals.FASTSession.SessionStatus = FASTGlobals.SessionStatus.FASTAG_CALIBRATION;

                                        // Up to CalibrationAttempts tries. If CalibrationAttempts
                                        // is 0, the loop never runs and the result depends on the
                                        // CalibrationFailed value left from before.
                                        for (int i = 0; i < FASTGlobals.FASTAutoGuiding.CalibrationAttempts; i++)
                                        {
                                            FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("FAST AutoGuiding Calibration: started attempt #{0}", (i + 1).ToString()), FASTGlobals.TelegramMessagePriority.CRITICAL);
                                            writelog(string.Format("> FAST AutoGuiding calibration: attempt #{0}", (i + 1).ToString()), false, false);
                                            autoGuidingCalibrationNewConcept();
                                            // CalibrationFailed is set by
                                            // autoGuidingCalibrationNewConcept. The first success
                                            // ends the loop.
                                            if (!FASTGlobals.FASTAutoGuiding.CalibrationFailed)
                                            {
                                                writelog("> FAST AutoGuiding calibration succeeded", false, false);
                                                FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage("FAST AutoGuiding Calibration: succeeded", FASTGlobals.TelegramMessagePriority.CRITICAL);
                                                break;
                                            }
                                        }

                                        // in case calibration failed --> abort session
                                        if (FASTGlobals.FASTAutoGuiding.CalibrationFailed)
                                        {
                                            FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage("FAST AutoGuiding Calibration: max. number of attempts reached. Session aborted", FASTGlobals.TelegramMessagePriority.CRITICAL);
                                            throw new Exception("FAST AutoGuiding calibration: max. number of attempts reached. Session aborted");
                                        }
                                    }
                                }

                                // loading calibration file when AG is enabled no matter if a calibration was skipped by the user
                                if (!autoGuidingLoadCalibrationParametersFromFile(FASTGlobals.FASTAutoGuiding.CalibrationFilePath))
                                    throw new Exception("FAST Autoguiding: calibration file can't be found. Session aborted");
                                else
                                    writelog(string.Format("> FAST Autoguiding: calibration file {0} successfully loaded", Path.GetFileNameWithoutExtension(FASTGlobals.FASTAutoGuiding.CalibrationFilePath)), false, false);
                            }
                            else
                            {
                                writelog("> FAST AutoGuiding is OFF", false, false);
                                FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage("FAST AutoGuiding is OFF", FASTGlobals.TelegramMessagePriority.CRITICAL);
                            }
                        }

                        // StopMultiSession stops the session quietly. "NOERR" makes the catch skip
                        // the error messages.
                        if (FASTGlobals.FASTScheduling.StopMultiSession)
                            throw new Exception("NOERR");

                        // filling the session datatable
                        if (FASTGlobals.FASTSession.ResumedFromFlip)
                        {
                            // On a flip resume the grid is rebuilt from the saved progress before
                            // the datatable is refilled from it below.
                            updatedatagridviewafteresume();

                            // in case focus action had been forced during mf
                            if (!FASTGlobals.FASTSession.NoFocuser)
                            {
                                // A focus that was due during the flip is moved to the first
                                // action, so the resumed session refocuses before imaging again.
                                if (!forceFirstActionToFocusAfterFlip())
                                    writelog(string.Format("> Forcing focus after flip failed: {0}", FASTGlobals.FASTSession.GlobalException.Message), false, false);
                                else
                                    writelog("> Forcing focus after flip succedeed", false, false);
                            }
                        }

                        // updating the datatable which is used to update the datagridview during session progress
                        filldatatablefromdatagridview(FASTGlobals.FASTSession.SessionDataTable, dgvSession, false);
                        writeAliveFile();

                        //********************* Trying to connect to PHD2 and calibrating ***********************
                        // PHD2 connection and root setup
                        if (FASTGlobals.PHD2.FASTIsOrchestrated)
                        {
                            // A PHD2 connection, profile and exposure are set up only at a fresh
                            // start. After a flip only the calibration may be cleared.
                            if (!FASTGlobals.FASTSession.Resume)
                            {
                                #region checking for PHD2 connectivity
                                if (!FASTGlobals.PHD2.PHD2Object.Connected)
                                {
                                    FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("PHD2 Failure -> {0}", FASTGlobals.PHD2.PHD2Object.ErrorMessage), FASTGlobals.TelegramMessagePriority.CRITICAL);
                                    FASTGlobals.FASTSession.SessionExitStatus = FASTGlobals.SessionExitCodes.PHD2CONNECTIONFAILURE;
                                    throw new Exception(string.Format("PHD2 Failure -> {0}", FASTGlobals.PHD2.PHD2Object.ErrorMessage));
                                }
                                writelog("> PHD2 - Connected", false, false);

                                // checking for the profile setup
                                if (!FASTGlobals.PHD2.PHD2Object.CheckEquipmentConnection())
                                {
                                    writelog("> PHD2 - Profile not connected. FAST will try to do it alone", false, false);

                                    // setting the profile if needed
                                    int pid = 0;
                                    // ProfileID holds an id and a device name joined by '-'. Only
                                    // the id is used, so "3-Guider" gives 3. A value that cannot
                                    // be parsed falls back to 0.
                                    try
                                    {
                                        // taking out only profile id and neglecting external device name
                                        pid = Convert.ToInt16(FASTGlobals.PHD2.ProfileID.Split('-')[0]);
                                    }
                                    catch
                                    {
                                        pid = 0;
                                    }
                                    if (!FASTGlobals.PHD2.PHD2Object.SetProfile(pid))
                                    {
                                        FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("PHD2 Failure -> {0}", FASTGlobals.PHD2.PHD2Object.ErrorMessage), FASTGlobals.TelegramMessagePriority.CRITICAL);
                                        FASTGlobals.FASTSession.SessionExitStatus = FASTGlobals.SessionExitCodes.PHD2CONNECTIONFAILURE;
                                        throw new Exception(string.Format("PHD2 Failure -> {0}", FASTGlobals.PHD2.PHD2Object.ErrorMessage));
                                    }

                                    // connecting the selected devices
                                    if (!FASTGlobals.PHD2.PHD2Object.SetConnected())
                                    {
                                        FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("PHD2 Failure -> {0}", FASTGlobals.PHD2.PHD2Object.ErrorMessage), FASTGlobals.TelegramMessagePriority.CRITICAL);
                                        FASTGlobals.FASTSession.SessionExitStatus = FASTGlobals.SessionExitCodes.PHD2CONNECTIONFAILURE;
                                        throw new Exception(string.Format("PHD2 Failure -> {0}", FASTGlobals.PHD2.PHD2Object.ErrorMessage));
                                    }
                                    writelog("> PHD2 - Profile connected", false, false);
                                }
                                #endregion

                                #region changing PHD2 exposure in case
                                // A PHD2 exposure of 0 or less leaves PHD2's own exposure setting
                                // untouched.
                                if (FASTGlobals.PHD2.Exposure > 0)
                                {
                                    writelog(string.Format("> PHD2 - Setting exposure to: {0}ms", FASTGlobals.PHD2.Exposure.ToString()), false, false);
                                    // setting exposure
                                    if (!FASTGlobals.PHD2.PHD2Object.SetExposure(FASTGlobals.PHD2.Exposure))
                                    {
                                        writelog(string.Format("> PHD2 - Failed to set the exposure value", FASTGlobals.PHD2.Exposure.ToString()), false, false);
                                    }
                                    writelog(string.Format("> PHD2 - New exposure ready", FASTGlobals.PHD2.Exposure.ToString()), false, false);
                                }
                                #endregion

                                #region clearing calibrations if so
                                if (FASTGlobals.PHD2.ClearCalibrationAtSessionStart)
                                {
                                    writelog("> PHD2 - Clearing calibration", false, false);
                                    if (FASTGlobals.PHD2.PHD2Object.ClearCalibration())
                                        writelog("> PHD2 - Calibration cleared", false, false);
                                    else
                                        writelog("> PHD2 - Calibration clearing failed", false, false);
                                }
                                #endregion
                            }
                            else
                            {
                                #region clearing calibrations if so
                                // After a meridian flip the old calibration may no longer fit the
                                // new pier side, so clearing it here is its own setting.
                                if (FASTGlobals.PHD2.ClearCalibrationAfterMeridianFlip)
                                {
                                    writelog("> PHD2 - Clearing calibration", false, false);
                                    if (FASTGlobals.PHD2.PHD2Object.ClearCalibration())
                                        writelog("> PHD2 - Calibration cleared", false, false);
                                    else
                                        writelog("> PHD2 - Calibration clearing failed", false, false);
                                }
                                #endregion
                            }
                        }
                        writeAliveFile();
                        // Resume is cleared once guiding setup has used it, so later guiding
                        // restarts in this session count as fresh starts.
                        FASTGlobals.FASTSession.Resume = false;

                        //********************* Session and session paths setup ***********************
                        // session path check
                        if (FASTGlobals.FASTSession.SessionPath == "" || FASTGlobals.FASTSession.SessionName == "")
                        {
                            FASTGlobals.FASTSession.SessionExitStatus = FASTGlobals.SessionExitCodes.WRONGSESSIONSETTINGS;
                            FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("Session Path and Name can't be empty"), FASTGlobals.TelegramMessagePriority.CRITICAL);
                            throw new Exception("Session Path and Name can't be empty");
                        }

                        if (!Directory.Exists(FASTGlobals.FASTSession.SessionPath))
                        {
                            FASTGlobals.FASTSession.SessionExitStatus = FASTGlobals.SessionExitCodes.WRONGSESSIONSETTINGS;
                            FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("Session Path doesn't exist"), FASTGlobals.TelegramMessagePriority.CRITICAL);
                            throw new Exception("Session Path doesn't exist");
                        }

                        //********************* Initializing threading for internal trace analysis  ***********************
                        FASTGlobals.FASTThreads.ImageAnalysis = new Thread(checkforimageanalysis);
                        FASTGlobals.FASTThreads.ImageAnalysis.Start();

                    }
                }

                // Conditions parsing => Are conditions met by actions? => need to jump actions?
                parseConditions("");
                // checkForActionIsIdle returning false ends the run quietly with "NOERR".
                if (!checkForActionIsIdle())
                    throw new Exception("NOERR");

                #region HARD ABORT RECEIVED
                // A hard abort that came in during setup is caught here, before the mount or
                // camera start the action list.
                if (FASTGlobals.FASTSession.HardAbortReceived)
                    throw new Exception("Abort received -> hard abort");
                #endregion

                if (!FASTGlobals.FASTActions.RunActions)
                {
                    #region printing conditions status
                    // outputting condition status on session log file
                    // giving priority to TIME condition
                    if (!parseConditions(FASTGlobals.ConditionType.TIME.ToString()))
                        writelog("> Condition parsing ignored", false, false);

                    // printing condition status on log file
                    writelog("> Conditions successfully parsed", false, false);
                    foreach (string s in FASTGlobals.FASTSession.ConditionedActions.Messages)
                        writelog(string.Format("> {0}", s), false, false);

                    // exit if sleep time has been reached
                    if (FASTGlobals.FASTSession.ConditionedActions.ConditionIsSleep)
                    {
                        throw new Exception("Sleep time reached");
                    }
                    #endregion
                }

                //********************* SESSION PROGRESS  ***********************
                if (dgvSession.Rows.Count != 0)
                {
                    // Steps through the dithering pattern entries one after another. It wraps back
                    // to 0 when it passes the end.
                    int dithcounter = 0; // used to distinguish the dithering direction (+-)
                    // Index into SessionDataTable. It moves forward together with the grid row,
                    // except on a Disconnect row.
                    int datatablerowindex = 0; // index of rows in session datatable

                    if (!FASTGlobals.FASTActions.RunActions)
                    {
                        // The alive file is refreshed before the row checks and the slew below,
                        // which can take a long time.
                        writeAliveFile();

                        // read all the rows first to check if all the datafields are filled correctly
                        foreach (DataGridViewRow row in dgvSession.Rows)
                        {
                            #region CHECKS ON SETTINGS
                            // check if all the cells are filled up
                            if (row.Cells[1].Value == null)
                            {
                                FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("Session data not correctly set"), FASTGlobals.TelegramMessagePriority.CRITICAL);
                                throw new Exception("Session data not correctly set");
                            }
                            else
                            {
                                // Rows are checked for missing values before anything moves, so a
                                // bad row fails at once instead of hours into the night.
                                if (row.Cells[1].Value.ToString() == "Target" &&
                                        (row.Cells[2].Value.ToString() == "" ||
                                            row.Cells[3].Value.ToString() == "" ||
                                            row.Cells[4].Value.ToString() == "" ||
                                            row.Cells[5].Value.ToString() == "" ||
                                            row.Cells[8].Value.ToString() == ""))
                                {
                                    FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("Session data not correctly set: target data incomplete"), FASTGlobals.TelegramMessagePriority.CRITICAL);
                                    throw new Exception("Session data not correctly set");
                                }
                                if (row.Cells[1].Value.ToString() == "Focus" &&
                                        (row.Cells[4].Value.ToString() == "" ||
                                            row.Cells[5].Value.ToString() == ""))
                                {
                                    FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("Session data not correctly set: focus data incomplete"), FASTGlobals.TelegramMessagePriority.CRITICAL);
                                    throw new Exception("Session data not correctly set");
                                }
                                if (row.Cells[1].Value.ToString() == "Cooling" &&
                                        row.Cells[11].Value.ToString() == "")
                                {
                                    FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("Session data not correctly set: cooling data incomplete"), FASTGlobals.TelegramMessagePriority.CRITICAL);
                                    throw new Exception("Session data not correctly set");
                                }
                            }
                            #endregion
                        }

                        //********************* Firstly slewing to target ***********************
                        // checking if the first action is a target
                        if (dgvSession.Rows[0].Cells[1].Value.ToString() != "Target")
                        {
                            FASTGlobals.FASTSession.NeedToSlewToTarget = false;
                        }

                        if (FASTGlobals.FASTSession.NeedToSlewToTarget)
                        {
                            FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("Session preparation: slewing to target"), FASTGlobals.TelegramMessagePriority.CRITICAL);
                            slewToMessage(true);

                            FASTGlobals.FASTSession.SessionStatus = FASTGlobals.SessionStatus.SLEWINGTOTARGET;

                            FASTGlobals.FASTSession.PSSucceeded = false;
                            // Two plate-solved slew attempts. After the second fails, an ASTAP
                            // solve is tried. If ASTAP succeeds, i is set back to 0 and the loop
                            // step makes it 1, which gives one more slew attempt. This repeats as
                            // long as ASTAP keeps solving.
                            for (int i = 0; i < 2; i++)
                            {
                                writelog(string.Format("> Starting slew-to attempt #{0}", (i + 1).ToString()), false, false);
                                FASTGlobals.FASTSession.PSSucceeded = FASTGlobals.Automation.FASTPSSlewToTarget(FASTGlobals.FASTPlateSolve.Exposure,
                                    1,
                                    FASTGlobals.FASTAutofocus.Mainfilter,
                                    FASTGlobals.TargetProximityPixelTolerance,
                                    FASTGlobals.FASTOptics.RATarget / 15,
                                    FASTGlobals.FASTOptics.DECTarget,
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
                                    ref FASTGlobals.FASTIsSlewing,
                                    FASTGlobals.FASTPlateSolve.PSTrials,
                                    FASTGlobals.FASTPlateSolve.BinningForSlewing);
                                if (FASTGlobals.FASTSession.PSSucceeded)
                                {
                                    break;
                                }
                                else
                                {
                                    // using ASTAP as alternative PS engine when first attempt failed
                                    if (i == 1)
                                    {
                                        if (autoSolveWithASTAP())
                                            i = 0;
                                    }
                                }
                            }
                            // A failed slew only aborts when plate solving on slew is on. Without
                            // it, the session goes on from wherever the mount stopped.
                            if (!FASTGlobals.FASTSession.PSSucceeded)
                            {
                                // ResumedFromFlip is cleared before the abort so a restarted
                                // session does not try the flip confirmation again.
                                FASTGlobals.FASTSession.ResumedFromFlip = false;
                                if (FASTGlobals.FASTPlateSolve.PlateSolveOnSlew)
                                {
                                    FASTGlobals.FASTSession.SessionExitStatus = FASTGlobals.SessionExitCodes.PLATESOLVEFAILURE;
                                    FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("PLATESOLVE FAILURE"), FASTGlobals.TelegramMessagePriority.CRITICAL);
                                    throw new Exception(FASTGlobals.FASTException.Message);
                                }
                            }
                            else
                            {
                                FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("Session preparation: slewing to target succeeded"), FASTGlobals.TelegramMessagePriority.CRITICAL);
                                // reporting onN ppossible error
                                if (FASTGlobals.Automation.ErrorMessage == "")
                                    writelog("> Slewing to target succeeded", false, false);
                                else
                                    writelog(string.Format("> {0}", FASTGlobals.Automation.ErrorMessage), false, false);

                                // confirming the flip in case of mf resume. If platesolve position angle is close to the one before flip --> exit since mount didn't flip
                                if (FASTGlobals.FASTSession.ResumedFromFlip)
                                {
                                    // The flag is cleared before the check so the confirmation
                                    // runs only once per resume.
                                    FASTGlobals.FASTSession.ResumedFromFlip = false;
                                    writelog(string.Format("> Current Plate PA: {0}°", Math.Round(FASTGlobals.FASTPlateSolve.PlateSolve.Astrometry.RotationAngle, 2).FASTToString()), false, false);
                                    FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("Resuming from flip. Current Plate PA: {0}°", Math.Round(FASTGlobals.FASTPlateSolve.PlateSolve.Astrometry.RotationAngle, 2).FASTToString()), FASTGlobals.TelegramMessagePriority.CRITICAL);
                                    // A real flip turns the plate by about 180°. A difference
                                    // under 5° means the mount stayed on the same side. For
                                    // example, 92° before and 94° now gives 2°, so the check
                                    // fails.
                                    if (Math.Abs(Math.IEEERemainder(FASTGlobals.FASTSession.PreFlipPositionAngle - FASTGlobals.FASTPlateSolve.PlateSolve.Astrometry.RotationAngle, 360)) < 5)
                                    {
                                        FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("PA confirmation failed. Mount hasn't flipped"), FASTGlobals.TelegramMessagePriority.CRITICAL);
                                        FASTGlobals.FASTSession.SessionExitStatus = FASTGlobals.SessionExitCodes.MOUNTFLIPFAILED;
                                        throw new Exception(string.Format("PA confirmation failed. Mount hasn't flipped"));
                                    }
                                    else
                                    {
                                        writelog("> PA confirmation succeeded. Mount has phisically flipped", false, false);
                                        FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("PA confirmation succeeded. Mount has phisically flipped"), FASTGlobals.TelegramMessagePriority.CRITICAL);
                                    }
                                }
                            }

                            // An abort sent during the long slew is handled here, before imaging
                            // starts.
                            if (FASTGlobals.FASTSession.Abort)
                            {
                                FASTGlobals.FASTSession.SessionExitStatus = FASTGlobals.SessionExitCodes.MANUALABORT;
                                throw new Exception(string.Format("Abort received -> {0}", FASTGlobals.FASTSession.AbortReason));
                            }
                        }
                        writeAliveFile();
                    }

                    //********************* Start of the sequence ***********************
                    if (!FASTGlobals.FASTActions.RunActions)
                    {
                        writelog("> Starting imaging session", false, false);
                        FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage("Starting imaging session", FASTGlobals.TelegramMessagePriority.CRITICAL);
                    }

                    #region MAIN LOOP TO GO THROUGH ALL THE ACTION ROWS OF THE DATAGRIDVIEW
                    // Every row is checked against every action type in turn. Each block below
                    // reacts only to its own value in column 1.
                    for (int i = 0; i < dgvSession.Rows.Count; i++)
                    {
                        // getting the current datagridview row
                        DataGridViewRow row = dgvSession.Rows[i];

                        // assigning the action number to the session variables
                        FASTGlobals.FASTSession.CurrentAction = i;

                        // Conditions parsing => Are conditions met by actions? => need to jump actions?
                        if (!FASTGlobals.FASTActions.RunActions)
                        {
                            #region printing conditions status
                            // giving priority to TIME condition
                            if (!parseConditions(FASTGlobals.ConditionType.TIME.ToString()))
                                writelog("> Condition parsing ignored", false, false);

                            // printing condition status on log file
                            writelog("> Conditions successfully parsed", false, false);
                            foreach (string s in FASTGlobals.FASTSession.ConditionedActions.Messages)
                                writelog(string.Format("> {0}", s), false, false);

                            // exit if sleep time has been reached
                            if (FASTGlobals.FASTSession.ConditionedActions.ConditionIsSleep)
                            {
                                throw new Exception("Sleep time reached");
                            }
                            #endregion
                        }

                        #region CHECKS AND INIT BEFORE STARTING THE ACTIONS
                        if (!FASTGlobals.FASTActions.RunActions)
                            writeAliveFile();
                        #endregion

                        //********************* Cooling ***********************
                        #region COOLING ACTION
                        if (row.Cells[1].Value.ToString() == "Cooling")
                        {
                            double targetTemp = Convert.ToDouble(row.Cells[11].Value);
                            writelog(string.Format("> Start cooling. Target temperature is: {0} °C", Math.Round(targetTemp, 2).FASTToString()), false, false);

                            // A cooling failure is only logged. The session keeps imaging at
                            // whatever temperature the camera reaches.
                            if (!FASTGlobals.Automation.CameraCooling(targetTemp, FASTGlobals.FASTOptics.CoolerTimeout, !FASTGlobals.FASTOptics.InterfaceMaximDL))
                                writelog("> Cooling failed. Session will continue", false, false);
                            else
                                writelog("> Cooling done", false, false);

                            // Cooling can take a long time while the sky drifts, so the next
                            // Target action slews and plate-solves again.
                            FASTGlobals.FASTSession.NeedRepointingToTarget = true;

                            // updating action status
                            if (!FASTGlobals.FASTActions.RunActions)
                                FASTGlobals.FASTSession.SessionDataTable.Rows[datatablerowindex].SetField<bool>("clnDone", true);
                        }
                        #endregion

                        if (!FASTGlobals.FASTActions.RunActions)
                            writeAliveFile();

                        //********************* Autofind star ***********************
                        if (row.Cells[1].Value.ToString() == "Autofind Focus Star")
                        {
                            FASTGlobals.FASTSession.SessionStatus = FASTGlobals.SessionStatus.AUTOFINDFOCUSSTAR;
                            // The main filter is saved before the star search may change it, so it
                            // can be put back afterwards.
                            FASTGlobals.FASTAutofocus.MainfilterBup = FASTGlobals.FASTAutofocus.Mainfilter;
                            try
                            {
                                // The filter index is the position of the cell value in the combo
                                // list. Any failure keeps the current main filter.
                                if (!FASTGlobals.FASTSession.NoFilterWheel)
                                    FASTGlobals.FASTAutofocus.Mainfilter = ((DataGridViewComboBoxCell)row.Cells[5]).Items.IndexOf(row.Cells[5].Value);
                            }
                            catch { }
                            findSuitableStarForFocus();
                        }

                        if (!FASTGlobals.FASTActions.RunActions)
                            writeAliveFile();

                        #region TARGET ACTION
                        //********************* Slewing to target ***********************
                        bool canDither = false;
                        // Target rows are skipped entirely in an action run, and so is dithering
                        // below, which depends on canDither.
                        if (row.Cells[1].Value.ToString() == "Target" && !FASTGlobals.FASTActions.RunActions)
                        {
                            // manage repointing. Also for the first target action, in case no slewing to target for 1st target action has been needed
                            if (FASTGlobals.FASTSession.NeedRepointingToTarget)
                            {
                                writelog("> Repointing needed. Back to target", false, false);
                                FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("Repointing needed. Back to target"), FASTGlobals.TelegramMessagePriority.CRITICAL);

                                FASTGlobals.FASTSession.SessionStatus = FASTGlobals.SessionStatus.SLEWINGTOTARGET;

                                if (!FASTGlobals.Automation.FASTPSSlewToTarget(FASTGlobals.FASTPlateSolve.Exposure, 1,
                                    FASTGlobals.FASTAutofocus.Mainfilter,
                                    FASTGlobals.TargetProximityPixelTolerance,
                                    FASTGlobals.FASTOptics.RATarget / 15,
                                    FASTGlobals.FASTOptics.DECTarget,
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
                                    ref FASTGlobals.FASTIsSlewing,
                                    FASTGlobals.FASTPlateSolve.PSTrials,
                                    FASTGlobals.FASTPlateSolve.BinningForSlewing))
                                {
                                    FASTGlobals.FASTSession.ResumedFromFlip = false;
                                    if (FASTGlobals.FASTPlateSolve.PlateSolveOnSlew)
                                    {
                                        FASTGlobals.FASTSession.SessionExitStatus = FASTGlobals.SessionExitCodes.PLATESOLVEFAILURE;
                                        FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("PLATESOLVE FAILURE"), FASTGlobals.TelegramMessagePriority.CRITICAL);
                                        throw new Exception(FASTGlobals.FASTException.Message);
                                    }
                                }
                                if (FASTGlobals.Automation.ErrorMessage == "")
                                    writelog("> Slewing to target succeeded", false, false);
                                else
                                    writelog(string.Format("> {0}", FASTGlobals.Automation.ErrorMessage), false, false);

                                // confirming the flip in case of mf resume. If platesolve position angle is close to the one before flip --> exit since mount didn't flip
                                if (FASTGlobals.FASTSession.ResumedFromFlip)
                                {
                                    FASTGlobals.FASTSession.ResumedFromFlip = false;
                                    writelog(string.Format("> Current Plate PA: {0}°", Math.Round(FASTGlobals.FASTPlateSolve.PlateSolve.Astrometry.RotationAngle, 2).FASTToString()), false, false);
                                    if (Math.Abs(Math.IEEERemainder(FASTGlobals.FASTSession.PreFlipPositionAngle - FASTGlobals.FASTPlateSolve.PlateSolve.Astrometry.RotationAngle, 360)) < 5)
                                    {
                                        FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("PA confirmation failed. Mount hasn't flipped"), FASTGlobals.TelegramMessagePriority.CRITICAL);
                                        FASTGlobals.FASTSession.SessionExitStatus = FASTGlobals.SessionExitCodes.MOUNTFLIPFAILED;
                                        throw new Exception(string.Format("PA confirmation failed. Mount hasn't flipped"));
                                    }
                                    else
                                    {
                                        FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("PA confirmation succeeded. Mount has phisically flipped"), FASTGlobals.TelegramMessagePriority.CRITICAL);
                                        writelog("> PA confirmation succeeded. Mount has phisically flipped", false, false);
                                    }
                                }

                                if (FASTGlobals.FASTSession.Abort)
                                {
                                    FASTGlobals.FASTSession.SessionExitStatus = FASTGlobals.SessionExitCodes.MANUALABORT;
                                    throw new Exception(string.Format("Abort received -> {0}", FASTGlobals.FASTSession.AbortReason));
                                }
                            }
                            // Cleared whether the repoint succeeded or the solve failure was
                            // tolerated, so the next Target row does not repoint again by itself.
                            FASTGlobals.FASTSession.NeedRepointingToTarget = false;

                            // setting frame/filter/binning/gain/offset
                            string strFrameType = row.Cells[4].Value.ToString();

                            // in case filterwheel isn't available --> first element is taken form list of this ascom device
                            int filter;
                            string strFilter = row.Cells[5].Value.ToString();

                            // With a wheel, the filter is the item's index in the combo list.
                            // Without one, the cell must hold a number, otherwise Convert.ToInt16
                            // throws and the session aborts.
                            if (!FASTGlobals.FASTSession.NoFilterWheel)
                                filter = ((DataGridViewComboBoxCell)row.Cells[5]).Items.IndexOf(row.Cells[5].Value);
                            else
                                filter = Convert.ToInt16(row.Cells[5].Value);

                            // setting new filter, no matter what happened during exposure
                            if (FASTGlobals.FASTSession.FocusSkipped && FASTGlobals.FASTSession.LastFilter >= 0 && filter != FASTGlobals.FASTSession.LastFilter)
                            {
                                writelog("> Focus action has been skipped (focus point already transited)", false, false);
                                writelog("> Last filter is different from the new one", false, false);
                                writelog("> FAST will continue to use the old filter to avoid out of focus", false, false);
                                filter = FASTGlobals.FASTSession.LastFilter;
                                // strFilter is reread from the kept index so the filename and logs
                                // name the filter actually used.
                                strFilter = ((DataGridViewComboBoxCell)row.Cells[5]).Items[filter].ToString();
                            }
                            FASTGlobals.FASTSession.LastFilter = filter;

                            // Binning is read as Int16, so the cell must hold a whole number.
                            int binning = Convert.ToInt16(row.Cells[8].Value);

                            // updating the session labels
                            Func<int> dI1 = delegate ()
                            {
                                try
                                {
#if FASTMAINCOMPACT
                                    lblFrameType.Text = strFrameType;
#endif
                                    lblCurrentFilter.Text = row.Cells[5].Value.ToString();
#if FASTMAINCOMPACT
                                    updateExposureLabel(row.Cells[2].Value.ToString(), binning);
                                    lblMinimumQuality.Text = row.Cells[7].Value.ToString();
                                    lblBinning.Text = row.Cells[8].Value.ToString();
#endif
                                }
                                catch { }
                                return 0;
                            };
                            Invoke(dI1);

                            FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("ACTION IS TARGET"), FASTGlobals.TelegramMessagePriority.CRITICAL);

                            //********************* Guiding ***********************
                            if (row.Cells[9].Value.ToString() == true.ToString())
                                canDither = true;

                            // Tracking is set and then read back. A mount that refuses to track
                            // ends the session, since exposures would trail.
                            if (!FASTGlobals.Automation.Telescope.Tracking)
                            {
                                FASTGlobals.Automation.Telescope.Tracking = true;
                                if (!FASTGlobals.Automation.Telescope.Tracking)
                                    throw new Exception("Mount can't track. Session aborted");
                            }

                            #region Roof support for OAG
                            // before Guiding starts filter should be in required position
                            if (FASTGlobals.FASTOptics.OAG)
                            {
                                writelog(string.Format("> OAG is on. Moving to the required filter {0} is necessary before start guiding", strFilter), false, false);
                                if (!FASTGlobals.Automation.MoveFilterWheel(filter))
                                    throw new Exception("Can't move the filter wheel to the required filter position: session will be aborted");
                                else
                                    writelog("> Filter correctly set", false, false);
                            }
                            #endregion

                            if (FASTGlobals.FASTAutoGuiding.FASTGuidingOn || FASTGlobals.PHD2.FASTIsOrchestrated)
                            {
                                // A guiding start failure aborts the session with the exception
                                // startautoguiding stored in FASTException.
                                if (!startautoguiding())
                                {
                                    throw FASTGlobals.FASTException;
                                }
                            }
                            else
                                writelog("> No guider is required to be started", false, false);

                            int counter = 0;
                            // Cell 3 is the number of frames for this row. counter counts from 0
                            // to that number, not including it.
                            while (counter < Convert.ToInt16(row.Cells[3].Value))
                            {
                                // Refreshed once per frame so the alive file never goes stale for
                                // longer than one exposure plus overhead.
                                writeAliveFile();

                                // updating session image counter
                                FASTGlobals.FASTSession.ImageCounter = counter;

                                // parsing conditions again in case one of them becomes true during the single action (check is done for each single image)
                                if (!parseConditions(""))
                                    writelog("> Condition parsing ignored", false, false);

                                // printing condition status on log file
                                writelog("> Conditions successfully parsed", false, false);
                                foreach (string s in FASTGlobals.FASTSession.ConditionedActions.Messages)
                                    writelog(string.Format("> {0}", s), false, false);

                                // exit if sleep time has been reached
                                if (FASTGlobals.FASTSession.ConditionedActions.ConditionIsSleep)
                                {
                                    throw new Exception("Sleep time reached");
                                }

                                //************ CONDITION IS FORCING FOCUS
                                if (FASTGlobals.FASTSession.ConditionedActions.ConditionIsForcingFocus)
                                {
                                    /* if it's a meridian flip session resume and this is position of action/image where the restart is scheduled mf_resume=mf_exposure => idletime check not needed as 
                                     * mountflip is already performed and this is the right position for a focus restart
                                     * 
                                     * ex. target/focus/target actions in session. after flip target exposure shouldn't trigger idletime idletime has a meaning only if mount is flipped inside an
                                     * action exposure */
                                    if ((FASTGlobals.FASTSession.PreExposureFlipCheck == FASTGlobals.FASTSession.PostExposureFlipCheck) ||
                                        (FASTGlobals.FASTSession.PreExposureFlipCheck != FASTGlobals.FASTSession.PostExposureFlipCheck && FASTGlobals.FASTSession.IdleTimeAfterMeridianFlip == 0))
                                    {
                                        writelog("> Condition met. Focus will be forced", false, false);

                                        // updating action status
                                        FASTGlobals.FASTSession.SessionDataTable.Rows[datatablerowindex].SetField<bool>("clnDone", true);

                                        addAFAction();
                                        FASTGlobals.FASTSession.ConditionedActions.ConditionIsForcingFocus = false;
                                        // Leaves the frame loop, so this Target row ends and the
                                        // added focus action takes over.
                                        break;
                                    }
                                    else
                                    {
                                        writelog("> Condition met but focus won't be forced since IdleTimeAfterMeridianFlip is active", false, false);
                                    }
                                }

                                //************ CONDITION IS FORCING GUIDER RESTART
                                if (FASTGlobals.FASTSession.ConditionedActions.ConditionIsForcingGuideRestart)
                                {
                                    writelog("> Condition met. Guider will be re-started", false, false);

                                    // stop autoguiding
                                    if (!stopautoguiding())
                                    {
                                        FASTGlobals.FASTSession.SessionExitStatus = FASTGlobals.SessionExitCodes.PHD2STOPFAILURE;
                                        throw FASTGlobals.FASTException;
                                    }

                                    // slew back to target
                                    writelog("> Re-pointing to the target", false, false);
                                    slewToMessage(true);

                                    FASTGlobals.FASTSession.SessionStatus = FASTGlobals.SessionStatus.SLEWINGTOTARGET;

                                    if (!FASTGlobals.Automation.FASTPSSlewToTarget(FASTGlobals.FASTPlateSolve.Exposure, 1,
                                        FASTGlobals.FASTAutofocus.Mainfilter,
                                        FASTGlobals.TargetProximityPixelTolerance,
                                        FASTGlobals.FASTOptics.RATarget / 15,
                                        FASTGlobals.FASTOptics.DECTarget,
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
                                        ref FASTGlobals.FASTIsSlewing,
                                        FASTGlobals.FASTPlateSolve.PSTrials,
                                        FASTGlobals.FASTPlateSolve.BinningForSlewing))
                                    {
                                        FASTGlobals.FASTSession.ResumedFromFlip = false;
                                        if (FASTGlobals.FASTPlateSolve.PlateSolveOnSlew)
                                        {
                                            FASTGlobals.FASTSession.SessionExitStatus = FASTGlobals.SessionExitCodes.PLATESOLVEFAILURE;
                                            FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("PLATESOLVE FAILURE"), FASTGlobals.TelegramMessagePriority.CRITICAL);
                                            throw new Exception(FASTGlobals.FASTException.Message);
                                        }
                                    }
                                    else
                                    {
                                        FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("Session preparation: slewing to target succeeded"), FASTGlobals.TelegramMessagePriority.CRITICAL);
                                        // reporting onN ppossible error
                                        if (FASTGlobals.Automation.ErrorMessage == "")
                                            writelog("> Slewing to target succeeded", false, false);
                                        else
                                            writelog(string.Format("> {0}", FASTGlobals.Automation.ErrorMessage), false, false);

                                        // confirming the flip in case of mf resume. If platesolve position angle is close to the one before flip --> exit since mount didn't flip
                                        if (FASTGlobals.FASTSession.ResumedFromFlip)
                                        {
                                            FASTGlobals.FASTSession.ResumedFromFlip = false;
                                            writelog(string.Format("> Current Plate PA: {0}°", Math.Round(FASTGlobals.FASTPlateSolve.PlateSolve.Astrometry.RotationAngle, 2).FASTToString()), false, false);
                                            FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("Resuming from flip. Current Plate PA: {0}°", Math.Round(FASTGlobals.FASTPlateSolve.PlateSolve.Astrometry.RotationAngle, 2).FASTToString()), FASTGlobals.TelegramMessagePriority.CRITICAL);
                                            if (Math.Abs(Math.IEEERemainder(FASTGlobals.FASTSession.PreFlipPositionAngle - FASTGlobals.FASTPlateSolve.PlateSolve.Astrometry.RotationAngle, 360)) < 5)
                                            {
                                                FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("PA confirmation failed. Mount hasn't flipped"), FASTGlobals.TelegramMessagePriority.CRITICAL);
                                                FASTGlobals.FASTSession.SessionExitStatus = FASTGlobals.SessionExitCodes.MOUNTFLIPFAILED;
                                                throw new Exception(string.Format("PA confirmation failed. Mount hasn't flipped"));
                                            }
                                            else
                                            {
                                                writelog("> PA confirmation succeeded. Mount has phisically flipped", false, false);
                                                FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("PA confirmation succeeded. Mount has phisically flipped"), FASTGlobals.TelegramMessagePriority.CRITICAL);
                                            }
                                        }
                                    }

                                    if (!startautoguiding())
                                    {
                                        throw FASTGlobals.FASTException;
                                    }

                                    // Cleared only after guiding restarted, so a failed restart
                                    // keeps the condition raised if the session is resumed.
                                    FASTGlobals.FASTSession.ConditionedActions.ConditionIsForcingGuideRestart = false;
                                }

                                //************ CONDITION IS EXIT
                                if (FASTGlobals.FASTSession.ConditionedActions.ConditionIsExit)
                                {
                                    throw new Exception("Exit-condition met");
                                }

                                // The non-locale separator is swapped for the locale one before
                                // parsing. For example, "120.5" becomes "120,5" where the
                                // separator is a comma.
                                double duration = Convert.ToDouble(row.Cells[2].Value.ToString().Replace(FASTGlobals.NotDecSep, FASTGlobals.DecSep));

                                int CCDTemperature = 0;
                                // The temperature is cast to int for the filename, so -9.7 °C
                                // becomes -9. A failed read leaves 0.
                                try { CCDTemperature = FASTGlobals.FASTOptics.InterfaceMaximDL ? (int)FASTGlobals.Automation.Camera.Temperature : (int)FASTGlobals.Automation.ASCOMCamera.CCDTemperature; }
                                catch { }

                                // Positional fields: 1 name, 3 frame type, 4 filter, 5 seconds, 8
                                // temperature, 9 pier side W/E, 6 row index (two digits), 7 frame
                                // (four digits), 2 timestamp. For example:
                                // M31_LIGHT_L_300s_-10C_W_ACTION_02_IMG0005_<timestamp>.fit.
                                string filename = string.Format(@"{0}\{1}_{3}_{4}_{5}s_{8}C_{9}_ACTION_{6}_IMG{7}_{2}.fit",
                                    FASTGlobals.FASTSession.SessionPath,
                                    FASTGlobals.FASTSession.SessionName,
                                    FASTGlobals.SeparatedTimestamp,
                                    strFrameType.ToUpper(),
                                    strFilter.ToUpper(),
                                    duration.ToString().ToUpper(),
                                    datatablerowindex.ToString("00"),
                                    counter.ToString("0000"),
                                    CCDTemperature.ToString(),
                                    lblPierSideNew.Text.Contains("WEST") ? "W" : "E");
                                writelog(string.Format("> Exposing {7}: {0} {1} {2}s {3}C ACTION: {4} IMG: {5} PIER SIDE: {6}", strFrameType.ToUpper(),
                                    strFilter.ToUpper(), duration.ToString().ToUpper(), CCDTemperature.ToString(), datatablerowindex.ToString("00"), counter.ToString("0000"), lblPierSideNew.Text.Contains("WEST") ? "W" : "E", FASTGlobals.FASTSession.SessionName), false, false);
                                FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("START FRAME: {0}", Path.GetFileNameWithoutExtension(filename)), FASTGlobals.TelegramMessagePriority.ALLMESSAGES);
                                FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("FAST AutoGuiding: RA RMS {0} | DEC RMS {1}", lblRMSRAValue.Text, lblRMSDECValue.Text), FASTGlobals.TelegramMessagePriority.ALLMESSAGES);

                                // check for flip before exposure
                                bool preExposureFlipCheck = FASTGlobals.Tools.CheckIfFlipped(FASTGlobals.Automation.Telescope.SiderealTime * 15, FASTGlobals.Automation.Telescope.RightAscension * 15);
                                FASTGlobals.FASTSession.PreExposureFlipCheck = preExposureFlipCheck;
                                // The flip is handled by stopping with "NOERR" while the status is
                                // WAITINGFORMERIDIANFLIP. The catch then resets and returns
                                // without stopping tracking, and the session is restarted later
                                // with ResumedFromFlip set.
                                if (preExposureFlipCheck && !FASTGlobals.FASTSession.Flipped)
                                {
                                    FASTGlobals.FASTSession.SessionStatus = FASTGlobals.SessionStatus.WAITINGFORMERIDIANFLIP;
                                    writelog("> Flip will occur in a while. Exposing action will wait", false, false);
                                    FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("Flip will occur in a while. Exposing action will wait"), FASTGlobals.TelegramMessagePriority.CRITICAL);

                                    FASTGlobals.FASTSession.ExposureStartedBeforeFlip = false;
                                    FASTGlobals.FASTSession.ResumedFromFlip = true;
                                    throw new Exception("NOERR");
                                }
                                else if (!preExposureFlipCheck && FASTGlobals.FASTSession.StopSessionWaitingForMeridianFlip)
                                {
                                    // TimeToTransit gives hours, so it is multiplied by 3600 for
                                    // seconds. For example, 0.1 h gives 360 s. With a 60 s wait,
                                    // any exposure of 420 s or more pauses instead of starting.
                                    double timeToTransit = 3600 * FASTGlobals.Tools.TimeToTransit(FASTGlobals.Automation.Telescope.SiderealTime * 15, FASTGlobals.Automation.Telescope.RightAscension * 15);
                                    if (duration >= (timeToTransit + FASTGlobals.FASTSession.WaitTimeForMeridianFlip))
                                    {
                                        FASTGlobals.FASTSession.ExposureStartedBeforeFlip = false;
                                        FASTGlobals.FASTSession.Pause = true;
                                        // The text is appended, so PauseReason keeps any reason
                                        // already there.
                                        FASTGlobals.FASTSession.PauseReason += " --> waiting for meridian flip";
                                        FASTGlobals.FASTSession.SessionStatus = FASTGlobals.SessionStatus.WAITINGFORMERIDIANFLIP;
                                    }
                                }

                                if (FASTGlobals.FASTSession.Pause)
                                {
                                    #region suspending imaging and resume when pause is off
                                    writelog(FASTGlobals.FASTSession.PauseReason, false, false);
                                    // This waits for another thread or a command to clear Pause,
                                    // checking once per second.
                                    while (FASTGlobals.FASTSession.Pause)
                                        Thread.Sleep(1000);
                                    writelog("> Resume.", false, false);
                                    #endregion
                                }

                                // flip status before exposure
                                if (!preExposureFlipCheck) FASTGlobals.FASTSession.ExposureStartedBeforeFlip = true;
                                else FASTGlobals.FASTSession.ExposureStartedBeforeFlip = false;

                                // starting exposure thread
                                FASTGlobals.FASTThreads.CheckForStarLost = new Thread(checkForStarLost);
                                FASTGlobals.FASTThreads.CheckForStarLost.Start();
                                FASTGlobals.IsExposing = true;

                                try
                                {
                                    // Any earlier capture thread is aborted before its variable is
                                    // reused for the new one.
                                    FASTGlobals.FASTThreads.Capturing.Abort();
                                    FASTGlobals.FASTThreads.Capturing.Join(15000);
                                }
                                catch { }

                                // reset wheelhasmoved flag used to instruct capturing thread to take out necessary pixels from camera array
                                FASTGlobals.FASTSession.WheelHasMoved = false;

                                // This thread holds a full expose-and-save routine. The session
                                // itself exposes through CameraExposeAndSave below.
                                FASTGlobals.FASTThreads.Capturing = new Thread(
                                    delegate ()
                                    {
                                        #region exposing
                                        try
                                        {
                                            if (FASTGlobals.FASTOptics.InterfaceMaximDL)
                                            {
                                                FASTGlobals.Automation.Camera.Expose(duration, 1, strFilter);

                                                // from now on no pixel array manipulation can occur but wait for imagearray to be updated
                                                FASTGlobals.FASTSession.GetImage = false;

                                                // this has to be done in order to allow maxim dl client application to be able to get the image array in case of switching between focus and target star
                                                try
                                                {
                                                    FASTGlobals.Automation.Camera.Application.Document.Window = 0;
                                                }
                                                catch { }

                                                // this has to be done in order to re-check its access to camera array memory when back from focus star to target star
                                                while (!FASTGlobals.Automation.Camera.ImageReady)
                                                { }
                                                FASTGlobals.Automation.Camera.SaveImage(filename);
                                            }
                                            else
                                            {
                                                FASTGlobals.Automation.ASCOMCamera.StartExposure(duration, true);
                                                while (!FASTGlobals.Automation.ASCOMCamera.ImageReady) { Thread.Sleep(15); }

                                                // from now on no pixel array manipulation can occur but wait for imagearray to be updated
                                                FASTGlobals.FASTSession.GetImage = false;

                                                // The array is cast to int[,], the type the camera
                                                // returns. Another element type throws here and the
                                                // frame counts as failed.
                                                int[,] imageData = (int[,])FASTGlobals.Automation.ASCOMCamera.ImageArray;
                                                FASTGlobals.FASTSession.Save16Image(imageData, FASTGlobals.Automation.ASCOMCamera.CameraXSize, FASTGlobals.Automation.ASCOMCamera.CameraYSize, filename);
                                            }
                                            FASTGlobals.FASTSession.GetImage = true;

#if FASTMAINCOMPACT
                                            // tinting filters
                                            Func<int> tintfilters = delegate ()
                                            {
                                                if (!FASTGlobals.FASTDisplaySettings.UseColoredLED)
                                                {
                                                    LBR_Red.BackColor = LBR_Green.BackColor = Color.Red;
                                                    LBR_Red.ForeColor = LBR_Green.ForeColor = Color.Transparent;
                                                }
                                                else
                                                {
                                                    int fID = FASTGlobals.FASTAutofocus.Mainfilter;
                                                    // Cell 2 of the filter mapping must be a Color
                                                    // property name such as "Red". Any other value
                                                    // throws and ends this thread through the catch
                                                    // below.
                                                    LBR_Red.BackColor = LBR_Green.BackColor = (Color)typeof(Color).GetProperty(FASTGlobals.DgvFilterMapping.Rows[fID].Cells[2].Value.ToString()).GetValue(null, null);
                                                    // defaulting to white if indexes go out of range
                                                    try
                                                    {
                                                        LBR_Red.ForeColor = LBR_Green.ForeColor = (Color)typeof(Color).GetProperty(FASTGlobals.DgvFilterMapping.Rows[fID].Cells[3].Value.ToString()).GetValue(null, null);
                                                    }
                                                    catch { }
                                                }
                                                return 0;
                                            };
                                            Invoke(tintfilters);
#endif
                                        }
                                        // The abort before the next frame's thread ends this one without counting as a camera failure.
                                        catch (Exception e1) when (!(e1 is ThreadAbortException))
                                        {
                                            FASTTools.Tools.PlaySound(FASTGlobals.EndOfFrame, FASTGlobals.CanPlaySounds);

                                            // in case gettingImage is always true (possible in a error condition at startup or during an exposure) session gets stuck waiting for the following control
                                            if (!FASTGlobals.FASTSession.GetImage) FASTGlobals.FASTSession.GetImage = true;
                                            // updating exit status
                                            FASTGlobals.FASTSession.SessionExitStatus = FASTGlobals.SessionExitCodes.EXPOSUREFAILURE;

                                            if (FASTGlobals.FASTSession.OnAbortDisconnect && !FASTGlobals.FASTSession.HardAbortReceived)
                                            {
                                                writelog(string.Format("> Started session finalization. Flag \"Disconnect all the devices on abort is {0}\" ", FASTGlobals.FASTSession.OnAbortDisconnect), false, false);
                                                finalizeSession();
                                            }

                                            if (FASTGlobals.Automation.ErrorMessage != string.Empty)
                                            {
                                                FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("Exposure failed: {0}", FASTGlobals.Automation.ErrorMessage), FASTGlobals.TelegramMessagePriority.CRITICAL);
                                                throw new Exception(string.Format("Exposure failed: {0}", FASTGlobals.Automation.ErrorMessage));
                                            }

                                            if (FASTGlobals.FASTSession.HardAbortReceived)
                                                FASTGlobals.FASTSession.AbortReason = "Hard abort";
                                            else
                                                FASTGlobals.FASTSession.AbortReason = "Camera error";
                                            // This throw ends only this thread. It does not reach
                                            // the session's catch.
                                            throw new Exception(string.Format("Abort received -> {0}", FASTGlobals.FASTSession.AbortReason));
                                        }
                                        #endregion
                                    });
                                // Not started: CameraExposeAndSave below takes and writes the frame; a second exposure would write the same file at once.
                                // The duration is kept in a field so code elsewhere can see the
                                // length of the running exposure.
                                _currentduration = duration;
                                FASTGlobals.FASTThreads.CheckForHang = new Thread(
                                    delegate ()
                                    {
                                        #region DURING EXPOSURE CHECK FOR HANG THREAD
                                        try
                                        {
                                            // The monitor wakes CHECKINTERVAL seconds after the
                                            // expected end of the exposure. For example, 300 s
                                            // plus 30 s gives a sleep of 330 s.
                                            Thread.Sleep((int)(1000 * (duration + FASTGlobals.FASTSession.CHECKINTERVAL)));

                                            writelog(string.Format("> Monitoring of running exposure in progress (session process is takin longer than expected, current captcure exposure = {0}s)", Math.Ceiling(duration)), false, false);
                                            // this usually means actions are stuck, trying to continue
                                            // check if mount and camera are still connected
                                            if (!FASTGlobals.Automation.CheckDevicesConnection())
                                            {
                                                writelog("> Form monitor error: object closed", false, false);
                                            }
                                            else
                                            {
                                                writelog("> Form monitor: devices still connected", false, false);

                                                // camera is stuck, trying to kill the capturing thread then continue
                                                if (FASTGlobals.FASTSession.GetImage)
                                                {
                                                    writelog("> Form monitor: camera still exposing", false, false);

                                                    if (FASTGlobals.FASTOptics.InterfaceMaximDL)
                                                    {
                                                        #region Camera still exposing: maxim
                                                        writelog("> Form monitor: camera still exposing, trying to get the img with maxim", false, false);

                                                        // try to save camera data
                                                        try { FASTGlobals.Automation.Camera.SaveImage(filename); }
                                                        catch { }

                                                        Thread.Sleep(1000);
                                                        // The wait limit is in seconds: duration times
                                                        // NUMBEROFTRIES plus TIMEOUT in milliseconds divided
                                                        // by 1000. For example, 300 s × 3 + 60000 ms / 1000
                                                        // gives 960 s.
                                                        if (!DoesFileExist(filename, (duration * FASTGlobals.NUMBEROFTRIES) + (FASTGlobals.TIMEOUT / 1000)))
                                                        {
                                                            writelog("> Form monitor: session hasn't aquired img with maxim, still running", false, false);
                                                        }
                                                        else
                                                            writelog("> Form monitor: camera has finally exposed with maxim", false, false);
                                                        #endregion
                                                    }
                                                    else
                                                    {
                                                        #region Camera still exposing: Sx/Sbig
                                                        writelog("> Form monitor: camera still exposing, trying to get the img with Sx/Sbig", false, false);

                                                        // try to save camera data
                                                        try
                                                        {
                                                            while (!FASTGlobals.Automation.ASCOMCamera.ImageReady) { Thread.Sleep(15); }
                                                            int[,] imageData = (int[,])FASTGlobals.Automation.ASCOMCamera.ImageArray;
                                                            FASTGlobals.FASTSession.Save16Image(imageData, FASTGlobals.Automation.ASCOMCamera.CameraXSize, FASTGlobals.Automation.ASCOMCamera.CameraYSize, filename);
                                                        }
                                                        catch { }

                                                        Thread.Sleep(1000);
                                                        if (!DoesFileExist(filename, (duration * FASTGlobals.NUMBEROFTRIES) + (FASTGlobals.TIMEOUT / 1000)))
                                                        {
                                                            writelog("> Form monitor: session hasn't aquired img with Sx/Sbig, still running", false, false);
                                                        }
                                                        else
                                                            writelog("> Form monitor: camera has finally exposed with Sx/Sbig", false, false);
                                                        #endregion
                                                    }
                                                }
                                                else
                                                    writelog("> Form monitor: camera completed the exposure", false, false);
                                            }
                                        }
                                        catch (Exception e2)
                                        {
                                            writelog(string.Format("Form monitor error --> {0}", e2.Message), false, false);
                                        }
                                        #endregion
                                    });
                                // A monitor that fails to start is ignored. The exposure then runs
                                // with no hang check.
                                try
                                {
                                    FASTGlobals.FASTThreads.CheckForHang.Start();
                                }
                                catch { }

                                // launching exposure
                                try
                                {
                                    // The full sensor is selected, so a subframe left over from
                                    // focusing or plate solving does not crop the image.
                                    if (FASTGlobals.FASTOptics.InterfaceMaximDL)
                                    {
                                        FASTGlobals.Automation.Camera.StartX = 0;
                                        FASTGlobals.Automation.Camera.StartY = 0;
                                        FASTGlobals.Automation.Camera.NumX = FASTGlobals.Automation.Camera.CameraXSize;
                                        FASTGlobals.Automation.Camera.NumY = FASTGlobals.Automation.Camera.CameraYSize;
                                    }
                                    else
                                    {
                                        FASTGlobals.Automation.ASCOMCamera.StartX = 0;
                                        FASTGlobals.Automation.ASCOMCamera.StartY = 0;
                                        FASTGlobals.Automation.ASCOMCamera.NumX = FASTGlobals.Automation.ASCOMCamera.CameraXSize;
                                        FASTGlobals.Automation.ASCOMCamera.NumY = FASTGlobals.Automation.ASCOMCamera.CameraYSize;
                                    }
                                }
                                catch { }

                                // The start time and duration are stored so the extended hang
                                // check can tell how long this exposure has run.
                                FASTGlobals.FASTSession.CheckForHangExtended = new FASTGlobals.FASTSession.CheckForHangExtendedClass(DateTime.Now, duration);

                                // index of the first guider dataset in AG distance history list to compute RMS during exposure
                                FASTGlobals.FASTAutoGuiding.RMSStartingPoint = FASTGlobals.FASTAutoGuiding.DistanceHistory.Count - 2;
                                FASTGlobals.FASTAutoGuiding.RMSStartingPoint = FASTGlobals.FASTAutoGuiding.RMSStartingPoint < 0 ? 0 : FASTGlobals.FASTAutoGuiding.RMSStartingPoint;

                                // setting session status to exposing
                                FASTGlobals.FASTSession.SessionStatus = FASTGlobals.SessionStatus.EXPOSING;
                                // This call takes the frame and saves it. A false result ends the
                                // session with EXPOSUREFAILURE.
                                if (!FASTGlobals.Automation.CameraExposeAndSave(duration, strFrameType, filter, filename, !FASTGlobals.FASTOptics.InterfaceMaximDL, row.Cells[5].Value.ToString(), binning))
                                {
                                    FASTTools.Tools.PlaySound(FASTGlobals.EndOfFrame, FASTGlobals.CanPlaySounds);
                                    FASTGlobals.FASTSession.SessionExitStatus = FASTGlobals.SessionExitCodes.EXPOSUREFAILURE;
                                    // Devices are disconnected before the throw when the
                                    // abort-disconnect option is set, except on a hard abort.
                                    if (FASTGlobals.FASTSession.OnAbortDisconnect && !FASTGlobals.FASTSession.HardAbortReceived)
                                    {
                                        writelog(string.Format("> Started session finalization. Flag \"Disconnect all the devices on abort is {0}\" ", FASTGlobals.FASTSession.OnAbortDisconnect), false, false);
                                        finalizeSession();
                                    }

                                    if (FASTGlobals.Automation.ErrorMessage != string.Empty)
                                    {
                                        FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("Exposure failed: {0}", FASTGlobals.Automation.ErrorMessage), FASTGlobals.TelegramMessagePriority.CRITICAL);
                                        throw new Exception(string.Format("Exposure failed: {0}", FASTGlobals.Automation.ErrorMessage));
                                    }

                                    if (FASTGlobals.FASTSession.HardAbortReceived)
                                        FASTGlobals.FASTSession.AbortReason = "Hard abort";
                                    else
                                        FASTGlobals.FASTSession.AbortReason = "Camera error";
                                    throw new Exception(string.Format("Abort received -> {0}", FASTGlobals.FASTSession.AbortReason));
                                }

                                // resetting CCD-AP 32 bit server filter label            
                                lblCurrentFilter.Invoke(new MethodInvoker(
                                    delegate ()
                                    {
                                        lblCurrentFilter.Text = "n.a.";
                                    }));

                                FASTTools.Tools.PlaySound(FASTGlobals.EndOfFrame, FASTGlobals.CanPlaySounds);

                                // back to thread control if needed
                                FASTGlobals.FASTSession.CheckForHangExtended = null;

                                // in the data table, grid counter in incremented while grid view counter decremented
                                FASTGlobals.FASTSession.SessionDataTable.Rows[datatablerowindex].SetField<Int32>("clnFrameNumber", Convert.ToInt16(row.Cells[3].Value) - counter - 1);

                                writelog("> Exposure done", false, false);
                                FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("END FRAME: {0}", Path.GetFileNameWithoutExtension(filename)), FASTGlobals.TelegramMessagePriority.ALLMESSAGES);
                                FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("FAST AutoGuiding: RA RMS {0} | DEC RMS {1}", lblRMSRAValue.Text, lblRMSDECValue.Text), FASTGlobals.TelegramMessagePriority.ALLMESSAGES);

                                // check for flip after exposure
                                FASTGlobals.FASTSession.PostExposureFlipCheck = FASTGlobals.Tools.CheckIfFlipped(FASTGlobals.Automation.Telescope.SiderealTime * 15, FASTGlobals.Automation.Telescope.RightAscension * 15);

#if FASTMAINCOMPACT
                                // updating filter label
                                dI1 = delegate ()
                                {
                                    try { lblCurrentImage.Text = (Convert.ToInt16(row.Cells[3].Value) - counter - 1).ToString(); }
                                    catch { }
                                    return 0;
                                };
                                Invoke(dI1);
#endif

                                if (FASTGlobals.FASTTelegram.SendImagePreview)
                                {
                                    FASTGlobals.FASTSession.SessionStatus = FASTGlobals.SessionStatus.SENDINGPREVIEWVIATELEGRAM;
                                    try
                                    {
                                        // The preview is sent on its own thread so a slow upload
                                        // never holds up the next exposure.
                                        Thread sendCapture = new Thread(delegate ()
                                        {
                                            // only if the path is not null or it doesn't contain folder created by FAST (ex. immediate exposure/slewing from camera control form)
                                            if (!(FASTGlobals.FASTSession.SessionPath == "" ||
                                                FASTGlobals.FASTSession.SessionPath == FASTGlobals.FASTLogPath ||
                                                FASTGlobals.FASTSession.SessionPath == FASTGlobals.FASTPlateSolve.G18CataloguePath ||
                                                FASTGlobals.FASTSession.SessionPath == FASTGlobals.FASTSettingsPath ||
                                                FASTGlobals.FASTSession.SessionPath == FASTGlobals.TraceFile ||
                                                FASTGlobals.FASTSession.SessionPath == FASTGlobals.FASTAutofocus.VCurveHistoryPath ||
                                                FASTGlobals.FASTSession.SessionPath == FASTGlobals.FASTAutofocus.PSFCSVHistoryPath ||
                                                FASTGlobals.FASTSession.SessionPath == FASTGlobals.FASTScripting.LogPath))
                                            {
                                                // Waits until the FITS file exists. The loop gives
                                                // up early only on an abort.
                                                while (DoesFileExist(filename, 10) == false)
                                                {
                                                    if (FASTGlobals.FASTSession.Abort)
                                                        return;
                                                    else
                                                        Thread.Sleep(15);
                                                }

#if FASTMAINCOMPACT
                                                switch (FASTGlobals.FASTTelegram.PhotoType)
                                                {
                                                    case FASTGlobals.TelegramPhotoType.SCREENSHOT:
                                                        {
                                                            {
                                                                // creating bitmap to be sent
                                                                Bitmap screenBmToSend = new Bitmap(FASTGlobals.FASTCameraCaptureWindow.CameraBitmap);
                                                                // The file name is built from the frame name, so
                                                                // each frame's preview file is unique.
                                                                string photoName = string.Format("{0}\\TelegramPhoto_{1}", FASTGlobals.FASTMyDocumentsPath1, Path.GetFileNameWithoutExtension(filename));

                                                                // create a new log
                                                                List<string> lineToAdd = new List<string>();
                                                                lineToAdd.Add(string.Format("{0} photo creation start", DateTime.Now.ToString()));

                                                                // saving bitmap (it will be later sent via telegram
                                                                screenBmToSend.Save(photoName + ".jpg", System.Drawing.Imaging.ImageFormat.Jpeg);

                                                                // sending image
                                                                using (var stream = System.IO.File.Open(photoName + ".ext", System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite))
                                                                {
                                                                    try
                                                                    {
                                                                        // capturing
                                                                        FASTGlobals.FASTTelegram.FASTBot.SendPhotoAsync(
                                                                            chatId: FASTGlobals.FASTTelegram.FASTBot.userid,
                                                                            photo: string.Format(@"{0}\TelegramPhoto_{1}.jpg", FASTGlobals.FASTMyDocumentsPath1, Path.GetFileNameWithoutExtension(filename)),
                                                                            caption: string.Format("CAPTURE: {0}", Path.GetFileNameWithoutExtension(filename))).Wait();
                                                                    }
                                                                    catch (Exception e1)
                                                                    {
                                                                        lineToAdd.Add(string.Format("{0} photo transmission failed --> restarting the bot", DateTime.Now.ToString()));
                                                                        FASTGlobals.FASTTelegram.FASTBotThreadSwitch = false;

                                                                        Tools.WriteTrace(e1, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                                                                        System.IO.File.AppendAllLines(string.Format(@"{0}\logs\{1}", FASTGlobals.FASTMyDocumentsPath, FASTGlobals.TelegramLogFileName), lineToAdd);

                                                                        // stopping bot to allow future reconnection
                                                                        FASTGlobals.FASTTelegram.FASTBot.StopReceiving();
                                                                        return;
                                                                    }

                                                                    // beware: could fail if blink is running due to same path used to save images
                                                                    try
                                                                    {
                                                                        // The photo is deleted after sending. A failed
                                                                        // delete is ignored.
                                                                        File.Delete(string.Format("{0}\\TelegramPhoto_{1}.jpg", FASTGlobals.FASTMyDocumentsPath1, Path.GetFileNameWithoutExtension(filename)));
                                                                    }
                                                                    catch { }
                                                                }
                                                            }
                                                            break;
                                                        }
                                                    case FASTGlobals.TelegramPhotoType.THUMBNAIL:
                                                        {
                                                            {
                                                                // create a new log
                                                                List<string> lineToAdd = new List<string>();
                                                                lineToAdd.Add(string.Format("{0} photo creation start", DateTime.Now.ToString()));

                                                                // saving bitmap (it will be later sent via telegram
                                                                string thumbName = String.Format(@"{0}\TelegramPhoto_{1}.jpg", FASTGlobals.FASTMyDocumentsPath1, Path.GetFileNameWithoutExtension(filename));

                                                                // Pixel size and focal length are cast to float, so
                                                                // w and h are worked out in single precision.
                                                                float camPixelS = (float)FASTGlobals.FASTOptics.CameraPixelSize;
                                                                float focalL = (float)FASTGlobals.FASTOptics.FocalLength;

                                                                // pixel = focal x radian / radians to camera pixel
                                                                int w = (int)Math.Round(FASTGlobals.FASTOptics.FITSImageWidth / (camPixelS / (206 / focalL) * 3600) * 60);
                                                                int h = (int)Math.Round(FASTGlobals.FASTOptics.FITSImageHeight / (camPixelS / (206 / focalL) * 3600) * 60);

                                                                // pixel = focal x radian / radians to camera pixel
                                                                int wt = (int)Math.Round(FASTGlobals.FASTOptics.FITSImageWidth / (camPixelS / (206 / focalL) * 3600) * 60);
                                                                int ht = (int)Math.Round(FASTGlobals.FASTOptics.FITSImageHeight / (camPixelS / (206 / focalL) * 3600) * 60);

                                                                // An old thumbnail with the same name is deleted
                                                                // first, so the photo sent is always the one ASTAP
                                                                // writes now.
                                                                File.Delete(thumbName);

                                                                // Only placeholders 0, 1, 2 and 4 are used:
                                                                // downsample 2, -fov from the smaller side, -r from
                                                                // the larger side, and the thumbnail folder for both
                                                                // -f and -o. The other arguments are ignored.
                                                                string astapString = string.Format(@"-i 35 -z {0} -fov {1} -r {2} -s 100 -wcs -update -threads 1 -f ""{4}"" -o ""{4}""",
                                                                    "2",
                                                                    Math.Min(w, h),
                                                                    Math.Max(w, h),
                                                                    Math.Max(wt, ht),
                                                                    Path.GetDirectoryName(thumbName) + "\\",
                                                                    "",
                                                                    filename,
                                                                    FASTGlobals.TelegramShareXPath,
                                                                    thumbName);


                                                                Process fStars = new Process();
                                                                fStars.StartInfo.FileName = FASTGlobals.FASTPlateSolve.ASTAPPath;
                                                                fStars.StartInfo.Arguments = astapString;
                                                                fStars.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                                                                fStars.Start();
                                                                // Blocks this preview thread, not the session, until
                                                                // ASTAP exits.
                                                                fStars.WaitForExit();

                                                                // sending image
                                                                using (var stream = System.IO.File.Open(thumbName, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite))
                                                                {
                                                                    try
                                                                    {
                                                                        FASTGlobals.FASTTelegram.FASTBot.SendPhotoAsync(
                                                                            chatId: FASTGlobals.FASTTelegram.FASTBot.userid,
                                                                            photo: thumbName,
                                                                            caption: string.Format("CAPTURE: {0}", Path.GetFileNameWithoutExtension(filename))).Wait();
                                                                    }
                                                                    catch (Exception e1)
                                                                    {
                                                                        lineToAdd.Add(string.Format("{0} photo transmission failed --> restarting the bot", DateTime.Now.ToString()));
                                                                        FASTGlobals.FASTTelegram.FASTBotThreadSwitch = false;

                                                                        Tools.WriteTrace(e1, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                                                                        System.IO.File.AppendAllLines(string.Format(@"{0}\logs\{1}", FASTGlobals.FASTMyDocumentsPath, FASTGlobals.TelegramLogFileName), lineToAdd);

                                                                        // stopping bot to allow future reconnection
                                                                        FASTGlobals.FASTTelegram.FASTBot.StopReceiving();
                                                                        return;
                                                                    }

                                                                    // beware: could fail if blink is running due to same path used to save images
                                                                    try
                                                                    {
                                                                        File.Delete(thumbName);
                                                                        // ASTAP's ".new" side file is removed together with
                                                                        // the thumbnail.
                                                                        File.Delete(string.Format(@"{0}\{1}", Path.GetDirectoryName(thumbName), Path.GetFileNameWithoutExtension(thumbName) + ".new"));
                                                                    }
                                                                    catch { }
                                                                }
                                                            }
                                                            break;
                                                        }
                                                    case FASTGlobals.TelegramPhotoType.SHAREX:
                                                        {
                                                            {
                                                                // create a new log
                                                                List<string> lineToAdd = new List<string>();
                                                                lineToAdd.Add(string.Format("{0} photo creation start", DateTime.Now.ToString()));

                                                                // saving bitmap (it will be later sent via telegram
                                                                respPhotoShareXString = string.Empty;

                                                                (new Thread(GetSharedPhotoPath)).Start(filename);

                                                                int waitCounter = 0;
                                                                // Waits at most about 11 s, checking once per
                                                                // second. An empty result afterwards makes File.Open
                                                                // below fail into the catch.
                                                                while (respPhotoShareXString == string.Empty)
                                                                {
                                                                    if (waitCounter > 10)
                                                                        break;
                                                                    waitCounter++;
                                                                    Thread.Sleep(1000);
                                                                }
                                                                // explicit killing
                                                                try
                                                                {
                                                                    // Every process named ShareX is killed, including
                                                                    // any the user started.
                                                                    foreach (Process p in Process.GetProcessesByName("ShareX"))
                                                                        p.Kill();
                                                                }
                                                                catch { }

                                                                // sending image
                                                                using (var stream = System.IO.File.Open(respPhotoShareXString, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite))
                                                                {
                                                                    try
                                                                    {
                                                                        Tools.FAST_ShareXUploadCheck uploadCheck = new Tools.FAST_ShareXUploadCheck();
                                                                        // Waits until the upload link answers as valid.
                                                                        // There is no time limit.
                                                                        while (!uploadCheck.CheckURLValid(respPhotoShareXString))
                                                                            Thread.Sleep(1000);

                                                                        FASTGlobals.FASTTelegram.FASTBot.SendPhotoAsync(
                                                                            chatId: FASTGlobals.FASTTelegram.FASTBot.userid,
                                                                            photo: respPhotoShareXString,
                                                                            caption: string.Format("CAPTURE: {0}", Path.GetFileNameWithoutExtension(filename))).Wait();
                                                                    }
                                                                    catch (Exception e1)
                                                                    {
                                                                        lineToAdd.Add(string.Format("{0} photo transmission failed --> restarting the bot", DateTime.Now.ToString()));
                                                                        FASTGlobals.FASTTelegram.FASTBotThreadSwitch = false;

                                                                        Tools.WriteTrace(e1, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                                                                        System.IO.File.AppendAllLines(string.Format(@"{0}\logs\{1}", FASTGlobals.FASTMyDocumentsPath, FASTGlobals.TelegramLogFileName), lineToAdd);

                                                                        // stopping bot to allow future reconnection
                                                                        FASTGlobals.FASTTelegram.FASTBot.StopReceiving();
                                                                        return;
                                                                    }
                                                                }
                                                            }
                                                            break;
                                                        }
                                                }
#endif
                                                sendImagePreviewViaTelegram(filename);
                                            }
                                        });
                                        sendCapture.Start();
                                    }
                                    catch { }
                                }
                                if (FASTGlobals.FASTTelegram.SendScreenshot)
                                {
                                    // sending full screenshot
                                    try
                                    {
                                        Thread sendScreenShot = new Thread(sendScreenshotViaTelegram);
                                        sendScreenShot.Start();
                                    }
                                    catch { }
                                }

                                // updating session progress form if displayed
                                updateSessionProgress(duration, strFilter);

                                // aborting capturing thread
                                try
                                {
                                    // The capture thread is aborted and cleared, so the next frame
                                    // starts from a null variable.
                                    FASTGlobals.FASTThreads.Capturing.Abort();
                                    FASTGlobals.FASTThreads.Capturing.Join(FASTGlobals.FASTSession.JOINWAITTIME);
                                    FASTGlobals.FASTThreads.Capturing = null;
                                }
                                catch (Exception)
                                {
                                    // triggered in case of alignment (also during debug but not with PST) while running without camera
                                }

                                // aborting check for hang thread
                                try
                                {
                                    FASTGlobals.FASTThreads.CheckForHang.Abort();
                                    FASTGlobals.FASTThreads.CheckForHang.Join(FASTGlobals.FASTSession.JOINWAITTIME);
                                    FASTGlobals.FASTThreads.CheckForHang = null;
                                }
                                catch (Exception) { }

                                // aborting check for star lost thread
                                try
                                {
                                    FASTGlobals.FASTThreads.CheckForStarLost.Abort();
                                    FASTGlobals.FASTThreads.CheckForStarLost.Join(FASTGlobals.FASTSession.JOINWAITTIME);
                                    FASTGlobals.FASTThreads.CheckForStarLost = null;
                                }
                                catch (Exception) { }

                                // resetting global variable for checks on exposure phase
                                FASTGlobals.IsExposing = false;

                                //********************* Wait for idletime after MF ***********************
                                Thread.Sleep(1500);
                                while (FASTGlobals.FASTSession.SessionStatus == FASTGlobals.SessionStatus.IDLEAFTERMERIDIANFLIP)
                                    Thread.Sleep(15000);

                                #region pausing imaging
                                // Pause set by a command during the frame takes effect here,
                                // between frames.
                                if (FASTGlobals.FASTSession.Pause)
                                {
                                    FASTGlobals.FASTSession.SessionStatus = FASTGlobals.SessionStatus.SESSIONPAUSED;
                                    writelog(FASTGlobals.FASTSession.PauseReason, false, false);
                                    while (FASTGlobals.FASTSession.Pause)
                                        Thread.Sleep(1000);
                                    writelog("> Resume.", false, false);
                                }
                                #endregion

                                // checking if someone aborted the session
                                if (FASTGlobals.FASTSession.Abort)
                                {
                                    FASTGlobals.FASTSession.SessionExitStatus = FASTGlobals.SessionExitCodes.MANUALABORT;
                                    throw new Exception(string.Format("Abort received -> {0}", FASTGlobals.FASTSession.AbortReason));
                                }

                                if (FASTGlobals.FASTScheduling.StopMultiSession)
                                    throw new Exception("NOERR");

                                //********************* Manual focus control ***********************
                                if (FASTGlobals.FASTSession.ManualFocus)
                                {
                                    writelog("> Manual focus started", false, false);

                                    // repointing speed to slew
                                    slewToMessage(false);

                                    if (!FASTGlobals.Automation.FASTPSSlewToTarget(FASTGlobals.FASTPlateSolve.Exposure, 1,
                                        FASTGlobals.FASTAutofocus.Mainfilter,
                                        FASTGlobals.TargetProximityPixelTolerance,
                                        FASTGlobals.FASTOptics.RAFocus / 15,
                                        FASTGlobals.FASTOptics.DECFocus,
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
                                        ref FASTGlobals.FASTIsSlewing,
                                        FASTGlobals.FASTPlateSolve.PSTrials,
                                        FASTGlobals.FASTPlateSolve.BinningForSlewing))
                                    {
                                        if (FASTGlobals.FASTPlateSolve.PlateSolveOnSlew)
                                        {
                                            FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("PLATESOLVER FALURE"), FASTGlobals.TelegramMessagePriority.CRITICAL);
                                            if (FASTGlobals.FASTSession.OnAbortDisconnect)
                                                finalizeSession();
                                            FASTGlobals.FASTSession.SessionRunning = false;
                                            // Abort and SessionRunning are cleared before the
                                            // throw, so the catch finds the session already
                                            // stopped.
                                            FASTGlobals.FASTSession.Abort = false;
                                            FASTGlobals.FASTScripting.ScriptActionRunning = false;
                                            FASTGlobals.FASTSession.SessionExitStatus = FASTGlobals.SessionExitCodes.PLATESOLVEFAILURE;
                                            throw new Exception(FASTGlobals.FASTException.Message);
                                        }
                                    }
                                    if (FASTGlobals.Automation.ErrorMessage == "")
                                        writelog("> Slewing to focus succeeded", false, false);
                                    else
                                        writelog(string.Format("> {0}", FASTGlobals.Automation.ErrorMessage), false, false);

                                    if (FASTGlobals.FASTSession.Abort)
                                    {
                                        writelog("> Abort received -> " + FASTGlobals.FASTSession.AbortReason, false, false);
                                        FASTGlobals.FASTSession.SessionRunning = false;
                                        FASTGlobals.FASTSession.Abort = false;
                                        FASTGlobals.FASTSession.Focusing = false;
                                        FASTGlobals.FASTScripting.ScriptActionRunning = false;
                                        FASTGlobals.FASTSession.SessionExitStatus = FASTGlobals.SessionExitCodes.MANUALABORT;
                                        // return bypasses the catch, so the threads and guider
                                        // stopped there are left as they are on this path.
                                        return;
                                    }
                                    // focus assistant opening permission
                                    _canopenfocusassistant = true;
                                    while (FASTGlobals.FASTSession.ManualFocus)
                                        Thread.Sleep(500);

                                    writelog("> Back to target", false, false);

                                    if (!FASTGlobals.Automation.FASTPSSlewToTarget(FASTGlobals.FASTPlateSolve.Exposure, 1,
                                        FASTGlobals.FASTAutofocus.Mainfilter,
                                        FASTGlobals.TargetProximityPixelTolerance,
                                        FASTGlobals.FASTOptics.RATarget / 15,
                                        FASTGlobals.FASTOptics.DECTarget,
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
                                        ref FASTGlobals.FASTIsSlewing,
                                        FASTGlobals.FASTPlateSolve.PSTrials,
                                        FASTGlobals.FASTPlateSolve.BinningForSlewing))
                                    {
                                        if (FASTGlobals.FASTPlateSolve.PlateSolveOnSlew)
                                        {
                                            FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("PLATESOLVER FALURE"), FASTGlobals.TelegramMessagePriority.CRITICAL);
                                            if (FASTGlobals.FASTSession.OnAbortDisconnect)
                                                finalizeSession();
                                            FASTGlobals.FASTSession.SessionRunning = false;
                                            FASTGlobals.FASTSession.Abort = false;
                                            FASTGlobals.FASTScripting.ScriptActionRunning = false;
                                            FASTGlobals.FASTSession.SessionExitStatus = FASTGlobals.SessionExitCodes.PLATESOLVEFAILURE;
                                            throw new Exception(FASTGlobals.FASTException.Message);
                                        }
                                    }
                                    if (FASTGlobals.Automation.ErrorMessage == "")
                                        writelog("> Slewing to target succeeded", false, false);
                                    else
                                        writelog(string.Format("> {0}", FASTGlobals.Automation.ErrorMessage), false, false);

                                    FASTGlobals.FASTSession.Focusing = false;

                                    if (FASTGlobals.FASTSession.Abort)
                                    {
                                        writelog("> Abort received -> " + FASTGlobals.FASTSession.AbortReason, false, false);
                                        FASTGlobals.FASTSession.SessionRunning = false;
                                        FASTGlobals.FASTSession.Abort = false;
                                        FASTGlobals.FASTScripting.ScriptActionRunning = false;
                                        FASTGlobals.FASTSession.SessionExitStatus = FASTGlobals.SessionExitCodes.MANUALABORT;
                                        return;
                                    }
                                    writelog("> Manual focus ended", false, false);
                                }
                                #region increasing counter
                                counter++;
                                #endregion
                            }
                            writeAliveFile();

                            #region Stop autoguiding after exposures only if dithering is off
                            // Guiding is kept on when PHD2 dithering is active, so PHD2 can dither
                            // between rows without a guiding restart.
                            if (!FASTGlobals.PHD2.ActivateDithering)
                            {
                                if (FASTGlobals.FASTAutoGuiding.FASTGuidingOn || FASTGlobals.PHD2.FASTIsOrchestrated)
                                {
                                    if (!stopautoguiding())
                                    {
                                        FASTGlobals.FASTSession.SessionExitStatus = FASTGlobals.SessionExitCodes.PHD2STOPFAILURE;
                                        throw FASTGlobals.FASTException;
                                    }
                                }
                                else
                                    writelog("> No guider is required to be stopped", false, false);
                            }
                            #endregion
                            writeAliveFile();

                            // updating action status
                            if (!FASTGlobals.FASTSession.ManualFocus)
                            {
                                FASTGlobals.FASTSession.SessionDataTable.Rows[datatablerowindex].SetField<bool>("clnDone", true);
                            }
                        }
                        if (!FASTGlobals.FASTActions.RunActions)
                        {
                            // Dithering till target actions (no need of dithering by default because at the end of its exposure FAST performs a repeak check => an expoure is always ended centered on target)
                            if (canDither && FASTGlobals.FASTDithering.DitheringIsEnabled)
                            {
                                FASTGlobals.FASTSession.SessionStatus = FASTGlobals.SessionStatus.DITHERING;

                                FASTGlobals.FASTDithering.IsDithering = true;
                                try
                                {
                                    if (!FASTGlobals.PHD2.ActivateDithering)
                                    {
                                        // dithering based on pattern
                                        string[] ditheringParams = FASTGlobals.FASTDithering.DitheringPattern.Split(';');
                                        // Pattern entries are ';'-separated, such as "+R;-D".
                                        // Character 0 is the sign and character 1 the axis: D
                                        // means DEC, anything else means RA.
                                        if (dithcounter >= ditheringParams.Length) dithcounter = 0;

                                        writelog(string.Format(@"> Start FAST dithering. Current pattern: {0}. ArcSec: {1}""", ditheringParams[dithcounter], Math.Round(FASTGlobals.FASTDithering.ArcSecShift, 2).FASTToString()), false, false);
                                        // An entry shorter than two characters throws here. It is
                                        // caught below as a dithering failure, and the session
                                        // goes on without dithering.
                                        if (ditheringParams[dithcounter].ToUpper()[1] == 'D')
                                        {
                                            if (!FASTGlobals.Automation.Dither(FASTGlobals.Axis.DEC, FASTGlobals.FASTDithering.ArcSecShift, ditheringParams[dithcounter][0] == '+' ? 1 : -1))
                                                throw new Exception(FASTGlobals.Automation.ErrorMessage);
                                        }
                                        else
                                        {
                                            if (!FASTGlobals.Automation.Dither(FASTGlobals.Axis.RA, FASTGlobals.FASTDithering.ArcSecShift, ditheringParams[dithcounter][0] == '+' ? 1 : -1))
                                                throw new Exception(FASTGlobals.Automation.ErrorMessage);
                                        }
                                        FASTGlobals.FASTDithering.IsDithering = false;

                                        writelog("> Dithering done", false, false);

                                        // next round of dithering
                                        dithcounter++;
                                    }
                                    else
                                    {
                                        if (FASTGlobals.PHD2.FASTIsOrchestrated)
                                        {
                                            writelog("> Sending dithering command to PHD2", false, false);
                                            // PHD2 is asked to dither by ArcSecShift. The other
                                            // numeric arguments are passed as 1.
                                            if (!FASTGlobals.PHD2.PHD2Object.Dither((double)1, 1, 1, FASTGlobals.FASTDithering.ArcSecShift))
                                                throw new Exception("PHD2 Dither error");

                                            FASTGlobals.FASTDithering.IsDithering = false;

                                            writelog("> Dithering command successfully sent", false, false);

                                            // according to 2.6.9 PHD2 dithering in executequery request, if the settle is OK. To be explicit, we add for orchestrated exposures a stop guiding at the end of each exposure (during next one PHD2 will dither and start guiding)
                                            if (!stopautoguiding())
                                            {
                                                FASTGlobals.FASTSession.SessionExitStatus = FASTGlobals.SessionExitCodes.PHD2STOPFAILURE;
                                                throw FASTGlobals.FASTException;
                                            }
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // Dithering failures are only logged. Imaging continues
                                    // undithered.
                                    FASTGlobals.FASTDithering.IsDithering = false;
                                    writelog(string.Format("> Dithering failed --> {0}", ex.Message), false, false);
                                }
                            }
                        }


                        #endregion

                        #region AUTOFOCUS ACTION
                        if (!FASTGlobals.FASTActions.RunActions)
                            writeAliveFile();

                        if (row.Cells[1].Value.ToString() == "Focus")
                        {
                            #region retrieving focus data from AF/AFPSF learning data depending also on selected filter
                            // Without a filter wheel the filter stays 0.
                            int filter = 0;
                            try
                            {
                                if (!FASTGlobals.FASTSession.NoFilterWheel)
                                    filter = ((DataGridViewComboBoxCell)row.Cells[5]).Items.IndexOf(row.Cells[5].Value);
                            }
                            catch { }

                            // using data from AF selected filter learning data
                            bool hasToSkipAF = false;
                            // With per-filter star data, the focus star is picked for this row's
                            // filter. If none is found, the session either aborts or skips AF,
                            // depending on OnAutofindStarErrorSessionCanGoOn.
                            if (FASTGlobals.FASTAutofocus.UseAutoFindStar)
                            {
                                if (!findFocusStarBasedOnFilterData(row.Cells[5].Value.ToString()))
                                {
                                    // setting has to skip AF in case no usable data are found and user wants the session to go on
                                    if (!FASTGlobals.FASTAutofocus.OnAutofindStarErrorSessionCanGoOn)
                                    {
                                        FASTGlobals.FASTSession.SessionExitStatus = FASTGlobals.SessionExitCodes.AUTOFOCUSFINDSTARFAILURE;
                                        throw new Exception(FASTGlobals.FASTException.Message);
                                    }
                                    else
                                    {
                                        hasToSkipAF = true;
                                        writelog("> Session will proceed. OnAutoFindStarErrorSessionCanGoOn enabled", false, false);
                                        writelog("> Last autofocus timestamp/temperature will be set to the present conditions", false, false);
                                        writelog(string.Format("> Last AF timestime: {0}", DateTime.Now.ToString()), false, false);
                                        // On a skipped AF the time and temperature references are
                                        // set to now, so time or temperature conditions do not
                                        // fire right away for the same missing focus.
                                        FASTGlobals.FASTAutofocus.LastAutofocusTimeStamp = DateTime.Now;
                                        if (FASTGlobals.Automation.ASCOMFocuser != null)
                                        {
                                            writelog(string.Format("> Focuser temperature: {0}", FASTGlobals.Automation.ASCOMFocuser.Temperature.FASTToStringRounded(2)), false, false);
                                            FASTGlobals.FASTAutofocus.LastTemperatureFromFocuser = FASTGlobals.Automation.ASCOMFocuser.Temperature;
                                        }
                                        else
                                        {
                                            writelog("> Can't set focuser temperature", false, false);
                                            FASTGlobals.FASTAutofocus.LastTemperatureFromFocuser = 0;
                                        }
                                    }
                                }
                            }
                            #endregion

                            if (!hasToSkipAF)
                            {
                                #region stop dithering to prepare for autofocus
                                // Guiding must stop before the slew to the focus star, since PHD2
                                // would otherwise try to hold the old field.
                                if (FASTGlobals.PHD2.FASTIsOrchestrated && FASTGlobals.PHD2.ActivateDithering)
                                {
                                    if (!stopautoguiding())
                                    {
                                        FASTGlobals.FASTSession.SessionExitStatus = FASTGlobals.SessionExitCodes.PHD2STOPFAILURE;
                                        throw FASTGlobals.FASTException;
                                    }
                                }
                                #endregion
                                #region check if idle is after mf to wait for its end then proceed with AF
                                // Autofocus waits for any idle time after a flip to finish,
                                // checking every 15 s.
                                while (FASTGlobals.FASTSession.SessionStatus == FASTGlobals.SessionStatus.IDLEAFTERMERIDIANFLIP)
                                    Thread.Sleep(15000);
                                #endregion

                                // storing times to see if during slew to focus point it crosses the meridian
                                double targetTimeToTransit = FASTGlobals.Tools.TimeToTransit(FASTGlobals.Automation.Telescope.SiderealTime * 15, FASTGlobals.FASTOptics.RATarget);
                                double focusTimeToTransit = FASTGlobals.Tools.TimeToTransit(FASTGlobals.Automation.Telescope.SiderealTime * 15, FASTGlobals.FASTOptics.RAFocus);

                                if (FASTGlobals.FASTSession.NoFocuser)
                                {
                                    writelog("> FAST AF - ACTION FOCUS SKIPPED. -No Focuser- flag is ON", false, false);
                                    // updating action status anyway to let DGV update switch to next action
                                    FASTGlobals.FASTSession.SessionDataTable.Rows[datatablerowindex].SetField<bool>("clnDone", true);
                                    // continue skips the rest of the loop body, so the
                                    // datatablerowindex step at its end is taken here.
                                    datatablerowindex++;
                                    continue;
                                }
                                else
                                {
                                    #region automatic focus start
                                    if (!FASTGlobals.FASTAutofocus.FocusOnField && !FASTGlobals.FASTOptics.IgnoreMeridianFlipChecks)
                                    {
                                        if (!FASTGlobals.FASTActions.RunActions)
                                        {
                                            // The target is still before the meridian but the
                                            // focus star is past it. Slewing to it would flip the
                                            // mount, so the focus is skipped unless a new focus
                                            // star can be found.
                                            if (targetTimeToTransit != 0 && focusTimeToTransit == 0)
                                            {
                                                // target has crossed the meridian, well may be it is close. Cheking
                                                if (!(FASTGlobals.FASTSession.EnableFocusPointRecalculation && findNewFocusStar(false)))
                                                {
                                                    // FocusSkipped makes the next Target row keep the
                                                    // last filter, so imaging does not change filter
                                                    // without a refocus.
                                                    FASTGlobals.FASTSession.FocusSkipped = true;
                                                    FASTGlobals.FASTSession.FocusPointRecalculated = false;
                                                    FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("ACTION FOCUS SKIPPED. Focus point has transited, FAST will continue with current focus"), FASTGlobals.TelegramMessagePriority.CRITICAL);
                                                    writelog("> FAST AF - ACTION FOCUS SKIPPED. Focus point has transited, FAST will continue with current focus", false, false);

                                                    // updating action status anyway to let DGV update switch to next action
                                                    FASTGlobals.FASTSession.SessionDataTable.Rows[datatablerowindex].SetField<bool>("clnDone", true);
                                                    datatablerowindex++;
                                                    continue;
                                                }
                                            }
                                            else if (targetTimeToTransit == 0 && focusTimeToTransit != 0)
                                            {
                                                // focus star crosses the meridian while target hasn't
                                                if (!(FASTGlobals.FASTSession.EnableFocusPointRecalculation && findNewFocusStar(true)))
                                                {
                                                    FASTGlobals.FASTSession.FocusSkipped = true;
                                                    FASTGlobals.FASTSession.FocusPointRecalculated = false;
                                                    FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("ACTION FOCUS SKIPPED. Target has transited while focus point not yet, FAST will continue with current focus"), FASTGlobals.TelegramMessagePriority.CRITICAL);
                                                    writelog("> FAST AF - ACTION FOCUS SKIPPED. Target has transited while focus point not yet, FAST will continue with current focus", false, false);

                                                    // updating action status anyway to let DGV update switch to next action
                                                    FASTGlobals.FASTSession.SessionDataTable.Rows[datatablerowindex].SetField<bool>("clnDone", true);
                                                    datatablerowindex++;
                                                    continue;
                                                }
                                            }
                                            else
                                                FASTGlobals.FASTSession.FocusPointRecalculated = false;
                                            // Reached only when focus will run, so a skip from an
                                            // earlier focus row is cleared.
                                            FASTGlobals.FASTSession.FocusSkipped = false;
                                        }
                                    }

                                    if (!FASTGlobals.FASTActions.RunActions)
                                        FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("ACTION IS FOCUS"), FASTGlobals.TelegramMessagePriority.CRITICAL);
                                    writelog(string.Format("> FAST AF - Autofocus procedures for {0} filter initiated", row.Cells[5].Value), false, false);

                                    // signaling that a focus procedure has started. Used by guiding checking thread to avoid mountflip38 or star loss erros during a focusing procedure
                                    FASTGlobals.FASTSession.Focusing = true;

                                    // check whether after focusing aim should be returned to the last target (if previous target action exists)            
                                    // if not, just return to the initial target
                                    bool prevTargetFound = false;
                                    if (FASTGlobals.FASTAutofocus.BackToLastDitheredPosition)
                                    {
                                        // Searches rows 0 to i for any earlier Target row. Row i
                                        // itself is a Focus row, so it never matches.
                                        for (int k1 = 0; k1 <= i; k1++)
                                        {
                                            if (dgvSession.Rows[k1].Cells[1].Value.ToString() == "Target")
                                            {
                                                writelog("> A previous target action has been found. After focusing FAST will return back to dithered coordinates", false, false);
                                                prevTargetFound = true;
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        writelog("> After focusing FAST will return back to original target coordinates", false, false);
                                    }

                                    double curTargetRA = FASTGlobals.FASTOptics.RATarget;
                                    double curTargetDEC = FASTGlobals.FASTOptics.DECTarget;

                                    // get real current RA/DEC because a last target exists and we want to return back to the last dithered position
                                    try
                                    {
                                        // The mount's current position is read only when returning
                                        // to the dithered spot. Otherwise the catalog target is
                                        // used.
                                        if (prevTargetFound)
                                        {
                                            // RightAscension is in hours and is stored in degrees.
                                            // For example, 5.5 h becomes 82.5°. The slew back
                                            // divides it by 15 again.
                                            curTargetRA = 15 * FASTGlobals.Automation.Telescope.RightAscension;
                                            curTargetDEC = FASTGlobals.Automation.Telescope.Declination;
                                        }
                                    }
                                    catch { }

                                    // slewing to the focus point
                                    if (!FASTGlobals.FASTAutofocus.FocusOnField)
                                    {
                                        #region slewing to the focus point
                                        if (!FASTGlobals.FASTActions.RunActions)
                                            FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("Slewing to focus star"), FASTGlobals.TelegramMessagePriority.CRITICAL);

                                        // moving at current rate (defined manually using track bar)
                                        slewToMessage(false);

                                        FASTGlobals.FASTSession.SessionStatus = FASTGlobals.SessionStatus.SLEWINGTOFOCUS;

                                        FASTGlobals.FASTSession.PSSucceeded = false;
                                        // Same two-attempt slew with an ASTAP fallback as the
                                        // initial slew to target.
                                        for (int i1 = 0; i1 < 2; i1++)
                                        {
                                            writelog(string.Format("> Starting slew-to attempt #{0}", (i1 + 1).ToString()), false, false);
                                            FASTGlobals.FASTSession.PSSucceeded = FASTGlobals.Automation.FASTPSSlewToTarget(FASTGlobals.FASTPlateSolve.Exposure, 1,
                                                FASTGlobals.FASTAutofocus.Mainfilter,
                                                FASTGlobals.TargetProximityPixelTolerance,
                                                FASTGlobals.FASTOptics.RAFocus / 15,
                                                FASTGlobals.FASTOptics.DECFocus,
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
                                                ref FASTGlobals.FASTIsSlewing,
                                                FASTGlobals.FASTPlateSolve.PSTrials,
                                                FASTGlobals.FASTPlateSolve.BinningForSlewing);
                                            if (FASTGlobals.FASTSession.PSSucceeded)
                                            {
                                                break;
                                            }
                                            else
                                            {
                                                // using ASTAP as alternative PS engine when first attempt failed
                                                if (i1 == 1)
                                                {
                                                    if (autoSolveWithASTAP())
                                                        i1 = 0;
                                                }
                                            }
                                        }
                                        if (FASTGlobals.FASTScheduling.StopMultiSession)
                                            throw new Exception("NOERR");
                                        if (!FASTGlobals.FASTSession.PSSucceeded)
                                        {
                                            FASTGlobals.FASTSession.ResumedFromFlip = false;
                                            if (FASTGlobals.FASTPlateSolve.PlateSolveOnSlew)
                                            {
                                                FASTGlobals.FASTSession.SessionExitStatus = FASTGlobals.SessionExitCodes.PLATESOLVEFAILURE;
                                                if (!FASTGlobals.FASTActions.RunActions)
                                                    FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("PLATESOLVE FAILURE"), FASTGlobals.TelegramMessagePriority.CRITICAL);
                                                throw new Exception(FASTGlobals.FASTException.Message);
                                            }
                                        }
                                        else
                                        {
                                            // reporting onN ppossible error
                                            if (FASTGlobals.Automation.ErrorMessage == "")
                                                writelog("> Slewing to focus succeeded", false, false);
                                            else
                                                writelog(string.Format("> {0}", FASTGlobals.Automation.ErrorMessage), false, false);

                                            // confirming the flip in case of mf resume. If platesolve position angle is close to the one before flip --> exit since mount didn't flip
                                            if (FASTGlobals.FASTSession.ResumedFromFlip)
                                            {
                                                FASTGlobals.FASTSession.ResumedFromFlip = false;
                                                writelog(string.Format("> Current Plate PA: {0}°", Math.Round(FASTGlobals.FASTPlateSolve.PlateSolve.Astrometry.RotationAngle, 2).FASTToString()), false, false);
                                                FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("Resuming from flip. Current Plate PA: {0}°", Math.Round(FASTGlobals.FASTPlateSolve.PlateSolve.Astrometry.RotationAngle, 2).FASTToString()), FASTGlobals.TelegramMessagePriority.CRITICAL);
                                                if (Math.Abs(Math.IEEERemainder(FASTGlobals.FASTSession.PreFlipPositionAngle - FASTGlobals.FASTPlateSolve.PlateSolve.Astrometry.RotationAngle, 360)) < 5)
                                                {
                                                    FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("PA confirmation failed. Mount hasn't flipped"), FASTGlobals.TelegramMessagePriority.CRITICAL);
                                                    FASTGlobals.FASTSession.SessionExitStatus = FASTGlobals.SessionExitCodes.MOUNTFLIPFAILED;
                                                    throw new Exception(string.Format("PA confirmation failed. Mount hasn't flipped"));
                                                }
                                                else
                                                {
                                                    writelog("> PA confirmation succeeded. Mount has phisically flipped", false, false);
                                                    FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("PA confirmation succeeded. Mount has phisically flipped"), FASTGlobals.TelegramMessagePriority.CRITICAL);
                                                }
                                            }
                                        }

                                        if (FASTGlobals.FASTSession.Abort)
                                        {
                                            FASTGlobals.FASTSession.SessionExitStatus = FASTGlobals.SessionExitCodes.MANUALABORT;
                                            throw new Exception(string.Format("Abort received -> {0}", FASTGlobals.FASTSession.AbortReason));
                                        }
                                        #endregion
                                    }

                                    // do autofocus procedure
                                    if (!FASTGlobals.DebugMode)
                                    {
                                        // The main filter is saved so it can be restored after
                                        // autofocus, which may switch filters.
                                        FASTGlobals.FASTAutofocus.MainfilterBup = FASTGlobals.FASTAutofocus.Mainfilter;
                                        bool abaft = FASTGlobals.Tools.CheckIfFlipped(FASTGlobals.Automation.Telescope.SiderealTime * 15, FASTGlobals.Automation.Telescope.RightAscension * 15);
                                        if (FASTGlobals.FASTSession.UseFocusMax)
                                        {
                                            #region focusmax
                                            writelog("> Starting focusing with FocusMax...", false, false);
                                            // A FocusMax failure returns without going through the
                                            // catch, so the tracking stop and thread cleanup there
                                            // do not run.
                                            if (!FASTGlobals.Automation.Focus(filter))
                                            {
                                                writelog("Failed --> " + FASTGlobals.Automation.ErrorMessage, true, false);

                                                if (FASTGlobals.FASTSession.OnAbortDisconnect)
                                                    finalizeSession();
                                                FASTGlobals.FASTSession.SessionRunning = false;
                                                FASTGlobals.FASTSession.Abort = false;

                                                FASTGlobals.FASTSession.Focusing = false;
                                                FASTGlobals.FASTScripting.ScriptActionRunning = false;
                                                return;
                                            }
                                            else
                                                writelog("OK", true, false);
                                            #endregion
                                        }
                                        else
                                        {
                                            #region FAST autofocus

                                            FASTGlobals.FASTSession.SessionStatus = FASTGlobals.SessionStatus.AUTOFOCUSRUNNING;

                                            // running the session autofocus
                                            writelog("> FAST AF - Starting FAST Autofocus", false, false);
                                            if (!FASTGlobals.FASTActions.RunActions)
                                                FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("Starting FAST Autofocus"), FASTGlobals.TelegramMessagePriority.CRITICAL);
                                            // inSessionAutofocus returns the number of attempts
                                            // used, or ABORTCODE when aborted.
                                            int lastAttempt = inSessionAutofocus(filter);
                                            if (lastAttempt == FASTGlobals.FASTSession.ABORTCODE)
                                            {
                                                if (!FASTGlobals.FASTActions.RunActions)
                                                    FASTGlobals.FASTSession.SessionExitStatus = FASTGlobals.SessionExitCodes.MANUALABORT;
                                                throw new Exception(string.Format("Abort received -> {0}", FASTGlobals.FASTSession.AbortReason));
                                            }

                                            // if by shifting a focus star to focus point FAST badly mismeasures HFD (can be too low for example if the star moves to a border between two different aberrations)
                                            // FAST autofocus could return a good hfd in any case, but out of focus. here we reset if values from found star data are < 0 otherwise we use AF settings
                                            // this will also help hfd to focus point after VC to be lower, then having a focus star with lower hfd to be measured

                                            if (!FASTGlobals.FASTActions.RunActions)
                                            {
                                                // MaxHFDForRunningAutofocusAgainFromStarData is used
                                                // unless it is 0, in which case the general AF
                                                // threshold applies.
                                                double hfdForCheck = FASTGlobals.FASTAutofocus.MaxHFDForRunningAutofocusAgainFromStarData == 0 ? FASTGlobals.FASTAutofocus.MaxHFDForRunningAutofocusAgain : FASTGlobals.FASTAutofocus.MaxHFDForRunningAutofocusAgainFromStarData;
                                                // since af hfd in FAST is always >0...
                                                if (FASTGlobals.FASTAutofocus.LastAutofocusMeasuredHFD > (hfdForCheck) && lastAttempt < FASTGlobals.FASTAutofocus.MaxAutofocusAttempts)
                                                {
                                                    writelog(string.Format("> FAST AF - Mean HFD above threshold ( {0}px ). Running AF again", FASTGlobals.FASTAutofocus.MaxHFDForRunningAutofocusAgain.FASTToString()), false, false);
                                                    FASTGlobals.FASTSession.SessionStatus = FASTGlobals.SessionStatus.HFDEXCEEDEDMAXVALUE;
                                                    lastAttempt = inSessionAutofocus(filter);
                                                }
                                            }

                                            if (!FASTGlobals.FASTActions.RunActions)
                                            {
                                                // back to session general filter in case autofind star was disabled in session or wasn't selected as target star
                                                if (lastAttempt == FASTGlobals.FASTAutofocus.MaxAutofocusAttempts)
                                                {
                                                    writelog(string.Format("> FAST AF - Setting filter for autofocus recovery: {0}", filter), false, false);
                                                    FASTGlobals.FASTAutofocus.MainfilterForRecovery = filter;
                                                }
                                                // The main filter is restored to the value saved
                                                // before autofocus.
                                                FASTGlobals.FASTAutofocus.Mainfilter = FASTGlobals.FASTAutofocus.MainfilterBup;

                                                // resetting focus star to the one used to compute the VC (could have been replaced using findfocusstar action if imaging path crossed the meridian. So next sessions will use always the VC-computed focus star
                                                FASTGlobals.FASTOptics.RAFocus = FASTGlobals.FASTOptics.RAFocusBackup;
                                                FASTGlobals.FASTOptics.DECFocus = FASTGlobals.FASTOptics.DECFocusBackup;

                                                // to save settings before session end
                                                if (FASTGlobals.FASTSession.FocusPointRecalculated)
                                                {
                                                    writelog("> FAST AF - Focus point restored: ", false, false);
                                                    writelog(string.Format("> FAST AF - RA Focus: {0}h {1}m {2}s ({3}°)", DoubleExtensions.FASTConvertRAToDDMMSS((FASTGlobals.FASTOptics.RAFocus / 15)).HH.ToString(), DoubleExtensions.FASTConvertRAToDDMMSS((FASTGlobals.FASTOptics.RAFocus / 15)).MM.ToString(), (int)DoubleExtensions.FASTConvertRAToDDMMSS((FASTGlobals.FASTOptics.RAFocus / 15)).SS, Math.Round(FASTGlobals.FASTOptics.RAFocus, 3).FASTToString()), false, false);
                                                    writelog(string.Format("> FAST AF - DEC Focus: {0}° {1}' {2}'' ({3}°)", DoubleExtensions.FASTConvertDECToDDMMSS(FASTGlobals.FASTOptics.DECFocus).DD.ToString(), DoubleExtensions.FASTConvertDECToDDMMSS(FASTGlobals.FASTOptics.DECFocus).MM.ToString(), (int)DoubleExtensions.FASTConvertDECToDDMMSS(FASTGlobals.FASTOptics.DECFocus).SS, Math.Round(FASTGlobals.FASTOptics.DECFocus, 3).FASTToString()), false, false);
                                                }

                                                // in case of AF loop was stopped because max attempt # was reached
                                                if (lastAttempt == FASTGlobals.FASTAutofocus.MaxAutofocusAttempts)
                                                {
                                                    FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("FAST Autofocus failed. Session aborted"), FASTGlobals.TelegramMessagePriority.CRITICAL);
                                                    FASTGlobals.FASTSession.SessionExitStatus = FASTGlobals.SessionExitCodes.AUTOFOCUSFAILURE;
                                                    throw new Exception("FAST AF: FAST Autofocus failed ( max. attempts reached )");
                                                }
                                            }
                                            #endregion
                                        }

                                        #region storing temperature of focuser after a good autofocus procedure
                                        // when Maxim used CCD-AP 32bit to do focusing
                                        try
                                        {
                                            if (!FASTGlobals.FASTSession.NoFocuser)
                                            {
                                                // This temperature is the reference for later
                                                // temperature-triggered refocusing. -99 means it
                                                // could not be read.
                                                FASTGlobals.FASTAutofocus.LastTemperatureFromFocuser = FASTGlobals.Automation.ASCOMFocuser.Temperature;
                                                writelog(string.Format("> FAST AF - Setting current focus T: {0}°C", Math.Round(FASTGlobals.FASTAutofocus.LastTemperatureFromFocuser, 2).FASTToString()), false, false);
                                            }
                                        }
                                        catch { FASTGlobals.FASTAutofocus.LastTemperatureFromFocuser = -99; }
                                        #endregion

                                        // A good focus resets the count of recovery attempts after
                                        // AF errors.
                                        FASTGlobals.FASTSession.CurrentRecoveryAttemptFromAFErrors = 0;

                                        if (FASTGlobals.FASTSession.Abort)
                                        {
                                            FASTGlobals.FASTSession.SessionExitStatus = FASTGlobals.SessionExitCodes.MANUALABORT;
                                            throw new Exception(string.Format("Abort received -> {0}", FASTGlobals.FASTSession.AbortReason));
                                        }
                                    }
                                    else
                                    {
                                        writelog("> FAST AF: - Debug mode is ON. No autofocus will be executed", false, false);
                                        writelog("> FAST AF: - Debug mode is ON. Waiting 60s", false, false);
                                        // Debug mode waits 60 s instead of focusing, to stand in
                                        // roughly for the time an autofocus takes.
                                        Thread.Sleep(60000);
                                    }
                                    #region exit if flag is up
                                    if (FASTGlobals.FASTScheduling.StopMultiSession)
                                        throw new Exception("NOERR");
                                    #endregion

                                    // If the target has transited by the end of autofocus and the
                                    // mount has not flipped yet, another AF action is added so
                                    // focus is redone after the flip.
                                    targetTimeToTransit = FASTGlobals.Tools.TimeToTransit(FASTGlobals.Automation.Telescope.SiderealTime * 15, FASTGlobals.FASTOptics.RATarget);
                                    if (targetTimeToTransit == 0 && !FASTGlobals.FASTSession.Flipped)
                                        addAFAction();

                                    /* back to target */
                                    if (!FASTGlobals.FASTActions.RunActions)
                                    {
                                        writelog("> Back to target", false, false);
                                        FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("FAST Autofocus succeeded. Back to target"), FASTGlobals.TelegramMessagePriority.CRITICAL);
                                        FASTGlobals.FASTSession.SessionStatus = FASTGlobals.SessionStatus.SLEWINGTOTARGET;

                                        /* back to target: plate solve exposure time modification to be as in continuos loop with cooler */
                                        FASTGlobals.FASTSession.PSSucceeded = false;
                                        for (int i1 = 0; i1 < 2; i1++)
                                        {
                                            writelog(string.Format("> Starting slew-to attempt #{0}", (i1 + 1).ToString()), false, false);
                                            // Returns to curTargetRA/DEC, which is either the
                                            // catalog target or the dithered position read before
                                            // the slew.
                                            FASTGlobals.FASTSession.PSSucceeded = FASTGlobals.Automation.FASTPSSlewToTarget(FASTGlobals.FASTPlateSolve.Exposure, 1,
                                                FASTGlobals.FASTAutofocus.Mainfilter,
                                                FASTGlobals.TargetProximityPixelTolerance,
                                                curTargetRA / 15,
                                                curTargetDEC,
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
                                                ref FASTGlobals.FASTIsSlewing,
                                                FASTGlobals.FASTPlateSolve.PSTrials,
                                                FASTGlobals.FASTPlateSolve.BinningForSlewing);
                                            if (FASTGlobals.FASTSession.PSSucceeded)
                                            {
                                                break;
                                            }
                                            else
                                            {
                                                // using ASTAP as alternative PS engine when first attempt failed
                                                if (i1 == 1)
                                                {
                                                    if (autoSolveWithASTAP())
                                                        i1 = 0;
                                                }
                                            }
                                        }
                                        if (!FASTGlobals.FASTSession.PSSucceeded)
                                        {
                                            FASTGlobals.FASTSession.ResumedFromFlip = false;
                                            if (FASTGlobals.FASTPlateSolve.PlateSolveOnSlew)
                                            {
                                                FASTGlobals.FASTSession.SessionExitStatus = FASTGlobals.SessionExitCodes.PLATESOLVEFAILURE;
                                                FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("PLATESOLVE FAILURE"), FASTGlobals.TelegramMessagePriority.CRITICAL);
                                                throw new Exception(FASTGlobals.FASTException.Message);
                                            }
                                        }

                                        // reporting onN ppossible error
                                        if (FASTGlobals.Automation.ErrorMessage == "")
                                            writelog("> Slewing to target succeeded", false, false);
                                        else
                                            writelog(string.Format("> {0}", FASTGlobals.Automation.ErrorMessage), false, false);

                                        // confirming the flip in case of mf resume. If platesolve position angle is close to the one before flip --> exit since mount didn't flip
                                        if (FASTGlobals.FASTSession.ResumedFromFlip)
                                        {
                                            FASTGlobals.FASTSession.ResumedFromFlip = false;
                                            writelog(string.Format("> Current Plate PA: {0}°", Math.Round(FASTGlobals.FASTPlateSolve.PlateSolve.Astrometry.RotationAngle, 2).FASTToString()), false, false);
                                            if (Math.Abs(Math.IEEERemainder(FASTGlobals.FASTSession.PreFlipPositionAngle - FASTGlobals.FASTPlateSolve.PlateSolve.Astrometry.RotationAngle, 360)) < 5)
                                            {
                                                FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("PA confirmation failed. Mount hasn't flipped"), FASTGlobals.TelegramMessagePriority.CRITICAL);
                                                FASTGlobals.FASTSession.SessionExitStatus = FASTGlobals.SessionExitCodes.MOUNTFLIPFAILED;
                                                throw new Exception(string.Format("PA confirmation failed. Mount hasn't flipped"));
                                            }
                                            else
                                            {
                                                FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("PA confirmation succeeded. Mount has phisically flipped"), FASTGlobals.TelegramMessagePriority.CRITICAL);
                                                writelog("> PA confirmation succeeded. Mount has phisically flipped", false, false);
                                            }
                                        }
                                    }
                                    #endregion
                                }
                            }
                            // Focusing is cleared for every outcome that reaches here, so the
                            // guiding monitor resumes its checks.
                            FASTGlobals.FASTSession.Focusing = false;

                            // exit in case of session abort
                            if (FASTGlobals.FASTSession.Abort)
                            {
                                FASTGlobals.FASTSession.SessionExitStatus = FASTGlobals.SessionExitCodes.MANUALABORT;
                                throw new Exception(string.Format("Abort received -> {0}", FASTGlobals.FASTSession.AbortReason));
                            }

                            if (!FASTGlobals.FASTActions.RunActions)
                                FASTGlobals.FASTSession.SessionDataTable.Rows[datatablerowindex].SetField<bool>("clnDone", true);
                        }
                        #endregion

                        #region IDLE ACTION
                        if (!FASTGlobals.FASTActions.RunActions)
                            writeAliveFile();

                        if (row.Cells[1].Value.ToString() == "Idle")
                        {
                            try
                            {
                                FASTGlobals.FASTSession.SessionStatus = FASTGlobals.SessionStatus.WAITING;
                                // Cell 12 holds the idle time in seconds.
                                writelog(string.Format("> FAST is going to wait {0}s", row.Cells[12].Value.FASTToString()), false, false);

                                // Seconds are parsed as Int16, so more than 32767 s (about 9 h)
                                // throws and the idle is silently skipped by the catch.
                                int ditherDelay = 1000 * Convert.ToInt16(row.Cells[12].Value.ToString().FASTReplaceDecSep());
                                System.Diagnostics.Stopwatch watch = new System.Diagnostics.Stopwatch();

                                // start measuring time from idle start with step of 1 minute to check for new session commands
                                watch.Start();
                                // Checked every 60 s, so the real wait rounds up to a whole
                                // minute. For example, 90 s waits 120 s, and 0 s does not wait at
                                // all.
                                while (watch.ElapsedMilliseconds < ditherDelay)
                                {
                                    // updating alive timer
                                    if (!FASTGlobals.FASTActions.RunActions)
                                        writeAliveFile();
                                    Thread.Sleep(60000); // 60 seconds waiting time
                                }
                                watch.Stop();
                                // The sky has drifted during the wait, so the next Target row
                                // slews and plate-solves again.
                                FASTGlobals.FASTSession.NeedRepointingToTarget = true;

                                // updating action status
                                if (!FASTGlobals.FASTActions.RunActions)
                                    FASTGlobals.FASTSession.SessionDataTable.Rows[datatablerowindex].SetField<bool>("clnDone", true);
                            }
                            catch { }
                        }
                        #endregion

                        #region WAIT ACTION
                        if (row.Cells[1].Value.ToString() == "Wait till")
                        {
                            FASTGlobals.FASTSession.SessionStatus = FASTGlobals.SessionStatus.WAITING;
                            // Cell 10 must hold a DateTime value. Any other type throws on the
                            // cast and ends the session.
                            writelog(string.Format("> FAST is going to wait till {0}", ((DateTime)row.Cells[10].Value).ToString()), false, false);

                            // Checked every 60 s, so the wait can run up to a minute past the set
                            // time.
                            while (DateTime.Now < ((DateTime)row.Cells[10].Value))
                            {
                                // updating alive timer
                                if (!FASTGlobals.FASTActions.RunActions)
                                    writeAliveFile();
                                Thread.Sleep(60000); // 60 seconds waiting time
                            }
                            FASTGlobals.FASTSession.NeedRepointingToTarget = true;

                            // updating action status
                            if (!FASTGlobals.FASTActions.RunActions)
                                FASTGlobals.FASTSession.SessionDataTable.Rows[datatablerowindex].SetField<bool>("clnDone", true);
                        }
                        #endregion

                        #region STOP TRACKING
                        if (!FASTGlobals.FASTActions.RunActions)
                            writeAliveFile();

                        if (row.Cells[1].Value.ToString() == "Stop Tracking")
                        {
                            try
                            {
                                writelog("> Stop tracking...", false, false);
                                FASTGlobals.Automation.StopTracking();
                                // Tracking is set to false in both branches, so the flag reads as
                                // stopped even when StopTracking failed.
                                FASTGlobals.Automation.Telescope.Tracking = false;
                                writelog("OK", true, false);
                            }
                            catch (Exception ex)
                            {
                                writelog(string.Format("Failed --> {0}", ex.Message), true, false);
                                FASTGlobals.Automation.Telescope.Tracking = false;
                            }

                            // updating action status
                            if (!FASTGlobals.FASTActions.RunActions)
                                FASTGlobals.FASTSession.SessionDataTable.Rows[datatablerowindex].SetField<bool>("clnDone", true);
                        }
                        #endregion

                        #region GET FORECAST ACTION
                        if (!FASTGlobals.FASTActions.RunActions)
                            writeAliveFile();
                        if (row.Cells[1].Value.ToString() == "Get Forecasts")
                        {
                            FASTGlobals.FASTSession.SessionStatus = FASTGlobals.SessionStatus.GETWEATHERFORECAST;

                            writelog("> Retrieving weather forecasts...", false, false);
                            // QueryServer's reply is parsed into UpdatedWeatherInfo. null means
                            // the query or parse failed and only a log line is written.
                            FASTGlobals.OpenWeatherMapClass.UpdatedWeatherInfo = FASTGlobals.OpenWeatherMapClass.OpenWeatherMapObject.ParseJson(FASTGlobals.OpenWeatherMapClass.OpenWeatherMapObject.QueryServer());
                            if (FASTGlobals.OpenWeatherMapClass.UpdatedWeatherInfo != null)
                            {
                                // Rain/Clouds in the next hour (less detailed)
                                if (FASTGlobals.OpenWeatherMapClass.UpdatedWeatherInfo.minutely.Where(a => a.precipitation > 0).Count() > 0)
                                {
                                    FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("*** RAIN FORECASTED IN THE NEXT HOUR ***"), FASTGlobals.TelegramMessagePriority.WEATHER);
                                }

                                // Hourly forecasts (clouds percentages only)
                                if (FASTGlobals.OpenWeatherMapClass.UpdatedWeatherInfo.hourly.Where(a => a.clouds > 0).Count() > 0)
                                {
                                    // One message lists every hour with a cloud percentage above
                                    // zero.
                                    string cloudsString = "*** CLOUDS FORECASTED IN THE NEXT HOURS ***\r\n";
                                    foreach (FASTOpenWeather.OpenWeatherMapClass.OWMResponse.hourlyclass h in FASTGlobals.OpenWeatherMapClass.UpdatedWeatherInfo.hourly.Where(a => a.clouds > 0).ToList())
                                    {
                                        cloudsString += string.Format("Time: {0} Percentage: {1}%\r\n", h.LocalTime.ToString(), h.clouds.ToString());
                                    }
                                    FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(cloudsString, FASTGlobals.TelegramMessagePriority.WEATHER);
                                }

                                // creating log
                                try
                                {
                                    List<string> weatherLog = new List<string>();
                                    weatherLog.Add(string.Format("\n\r****************************************", DateTime.Now.ToString()));
                                    weatherLog.Add(string.Format("*** MINUTELY FORECAST UPDATED AT {0} ***", DateTime.Now.ToString()));
                                    foreach (FASTOpenWeather.OpenWeatherMapClass.OWMResponse.minutelyclass m in FASTGlobals.OpenWeatherMapClass.UpdatedWeatherInfo.minutely)
                                    {
                                        weatherLog.Add(string.Format("Time: {0} Precipitation: {1}%", m.LocalTime.ToString(), m.precipitation.FASTToString()));
                                    }

                                    weatherLog.Add(string.Format("\r\n*** HOURLY FORECAST UPDATED AT {0} ***", DateTime.Now.ToString()));
                                    foreach (FASTOpenWeather.OpenWeatherMapClass.OWMResponse.hourlyclass h in FASTGlobals.OpenWeatherMapClass.UpdatedWeatherInfo.hourly)
                                    {
                                        weatherLog.Add(string.Format("Time: {0} Clouds: {1}% PoP: {2}%", h.LocalTime.ToString(), h.clouds.FASTToString(), h.pop.FASTToString()));
                                    }
                                    weatherLog.Add(string.Format("****************************************", DateTime.Now.ToString()));
                                    // This log sits under an extra FAST folder inside
                                    // FASTMyDocumentsPath, unlike the chat log path used
                                    // elsewhere.
                                    File.AppendAllLines(string.Format(@"{0}\FAST\logs\{1}", FASTGlobals.FASTMyDocumentsPath, FASTGlobals.WeatherForecastsLogFileName), weatherLog);
                                    writelog("OK", true, false);
                                }
                                catch (Exception e1)
                                {
                                    writelog(string.Format("Failed --> {0}", e1.Message), true, false);
                                    Tools.WriteTrace(e1, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                                }
                            }
                            else
                                writelog("Failed --> Connection to OWM ended with errors", true, false);

                            // updating action status
                            if (!FASTGlobals.FASTActions.RunActions)
                                FASTGlobals.FASTSession.SessionDataTable.Rows[datatablerowindex].SetField<bool>("clnDone", true);
                        }
                        #endregion

                        #region PARKING ACTION
                        if (!FASTGlobals.FASTActions.RunActions)
                            writeAliveFile();
                        if (row.Cells[1].Value.ToString() == "Park")
                        {
                            FASTGlobals.FASTSession.SessionStatus = FASTGlobals.SessionStatus.PARKING;
                            writelog("> Parking the rig", false, false);
                            FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("ACTION IS PARKING"), FASTGlobals.TelegramMessagePriority.CRITICAL);
                            // A parking failure ends the session, since later actions cannot
                            // assume the mount is safe.
                            if (!FASTGlobals.Automation.TelescopePark())
                            {
                                throw new Exception(string.Format("Parking failed ( {0} ). Session aborted", FASTGlobals.Automation.ErrorMessage));
                            }
                            writelog("> Parking successfully done", false, false);

                            // updating action status
                            if (!FASTGlobals.FASTActions.RunActions)
                                FASTGlobals.FASTSession.SessionDataTable.Rows[datatablerowindex].SetField<bool>("clnDone", true);
                        }
                        #endregion

                        #region WARM UP ACTION
                        if (!FASTGlobals.FASTActions.RunActions)
                            writeAliveFile();
                        if (row.Cells[1].Value.ToString() == "Warm up")
                        {
                            FASTGlobals.FASTSession.SessionStatus = FASTGlobals.SessionStatus.WARMINGUP;

                            FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("ACTION IS WARMING UP"), FASTGlobals.TelegramMessagePriority.CRITICAL);
                            writelog("> Start warming up", false, false);

                            // A warm-up failure is only reported. The row is still marked done.
                            if (!FASTGlobals.Automation.CameraWarmUp(!FASTGlobals.FASTOptics.InterfaceMaximDL))
                            {
                                FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("Warming-up failed"), FASTGlobals.TelegramMessagePriority.CRITICAL);
                                writelog(string.Format("> Warming up failed: {0}", FASTGlobals.Automation.ErrorMessage), false, false);
                            }

                            // updating action status anyway to let DGV update switch to next action
                            if (!FASTGlobals.FASTActions.RunActions)
                                FASTGlobals.FASTSession.SessionDataTable.Rows[datatablerowindex].SetField<bool>("clnDone", true);
                        }
                        #endregion

                        #region DISCONNECT ACTION
                        if (!FASTGlobals.FASTActions.RunActions)
                            writeAliveFile();

                        if (row.Cells[1].Value.ToString() == "Disconnect")
                        {
                            FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("ACTION IS DISCONNECTING"), FASTGlobals.TelegramMessagePriority.CRITICAL);

                            // The UI unlock runs on the UI thread. It frees the session fields and
                            // device controls so the user can start again.
                            Func<int> dI1 = delegate ()
                            {
#if FASTMAINCOMPACT
                                // unset button for autoflip
                                BTN_UNSETFILP.Enabled = false;

                                // enable flip timer label
                                btnSetStopFlipTimer.Enabled = false;
                                tmrStopSessionAtFlip.Enabled = false;
                                numMinutesBeforeMeridianFlip.Enabled = false;

                                // enable timer for auto-disconnect not even when session aborted since disconnecting ascom devices could be a cause for abort (camdriver settings)

                                // unlock directory/session/rootfilename fields
                                txtSessionPath.Enabled = txtSessionName.Enabled = txtDirectoryName.Enabled = true;
#endif

                                // unlock abort button
                                btnAbort.Enabled = false;
#if FASTMAINCOMPACT

                                // unlock newsession button and checkbox
                                BTN_NewSession.Enabled = cboxOnAbortDisconnect.Enabled = true;

                                // unlock devices groupbox
                                grpbxDevices.Enabled = true;
#endif
                                return 0;
                            };
                            // The row is marked done before the throw, because the throw leaves
                            // the loop.
                            if (!FASTGlobals.FASTActions.RunActions)
                                FASTGlobals.FASTSession.SessionDataTable.Rows[datatablerowindex].SetField<bool>("clnDone", true);
                            Invoke(dI1);
                            // Disconnect ends the session through the catch, which stops the
                            // threads and runs finalization.
                            throw new Exception("Devices disconnected");
                        }
                        else
                            datatablerowindex++;
                        #endregion

                        #region protected for action run
                        if (!FASTGlobals.FASTActions.RunActions)
                            writeAliveFile();
                        #endregion
                    }
                    #endregion

                    //****************** End of session timestamp **************************************
                    writelog("> Session successfully ended", false, false);
                    if (!FASTGlobals.FASTActions.RunActions)
                        writeAliveFile();

                    // -1 means no action is current, so progress displays stop highlighting a row.
                    FASTGlobals.FASTSession.CurrentAction = -1;
                    FASTGlobals.FASTSession.SessionRunning = false;
                    FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("SESSION ENDED"), FASTGlobals.TelegramMessagePriority.CRITICAL);
                    FASTGlobals.FASTSession.SessionStatus = FASTGlobals.SessionStatus.SESSIONNOTACTIVE;
                    // Gives the chat message and status change a moment before the catch clears
                    // variables.
                    Thread.Sleep(1000);
                    // A normal end also leaves through the catch. "NOERR" keeps it from being
                    // reported as an error.
                    throw new Exception("NOERR");
                }
                else
                {
                    writelog("> Session data not correctly set", false, false);
                    FASTGlobals.FASTSession.SessionExitStatus = FASTGlobals.SessionExitCodes.WRONGSESSIONSETTINGS;
                    // An empty grid lands here, and the catch reports it as an error end.
                    throw new Exception("> Session data not correctly set");
                }
            }
            catch (Exception ex)
            {
                // if it's a meridian flip resume scenario
                if (!FASTGlobals.FASTActions.RunActions)
                {
                    // A flip stop only resets the variables marked for a resume, then returns.
                    // Tracking, guiding and threads are left running for the restart after the
                    // flip.
                    if (FASTGlobals.FASTSession.SessionStatus == FASTGlobals.SessionStatus.WAITINGFORMERIDIANFLIP)
                    {
                        variableReset(true);
                        return;
                    }
                    else
                    {
                        // capturing error
                        Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);

                        // aborting all the threads: autoguiding, exposure, check for hang
                        #region killing threads
                        // stop tracking
                        try
                        {
                            // Tracking is stopped first on any other exit, so an unattended mount
                            // does not track into the pier or a limit.
                            FASTGlobals.Automation.StopTracking();
                        }
                        catch (Exception e1) { Tools.WriteTrace(e1, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile); }

                        // checking guider is on and stopping it in case
                        if (FASTGlobals.PHD2.FASTIsOrchestrated || FASTGlobals.FASTAutoGuiding.FASTGuidingOn)
                            stopautoguiding();
                        else
                            writelog("> No guider is required to be stopped", false, false);

                        // kill capturing thread
                        try
                        {
                            // Threads are aborted before the final reset so none of them writes
                            // state that variableReset has just cleared.
                            FASTGlobals.FASTThreads.Capturing.Abort();
                            FASTGlobals.FASTThreads.Capturing.Join(FASTGlobals.FASTSession.JOINWAITTIME);
                            FASTGlobals.FASTThreads.Capturing = null;
                        }
                        catch { }

                        // kill check for hang thread
                        try
                        {
                            FASTGlobals.FASTThreads.CheckForHang.Abort();
                            FASTGlobals.FASTThreads.CheckForHang.Join(FASTGlobals.FASTSession.JOINWAITTIME);
                            FASTGlobals.FASTThreads.CheckForHang = null;
                        }
                        catch { }
                        #endregion

                        // "NOERR" and empty messages are normal ends and are neither logged nor
                        // sent as errors.
                        if (ex.Message != "NOERR" && ex.Message != "")
                        {
                            // clear states and variables to be ready for next session
                            try
                            {
                                FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("SESSION ENDED: {0}", ex.Message), FASTGlobals.TelegramMessagePriority.CRITICAL);
                            }
                            catch { }
                            writelog(string.Format("> Session ended with errors --> {0}", ex.Message), false, false);

                            // if the button "disconnect devices on session abort" is checked, proceed with finalization and disconnecting the devices, otherwise leave devices aside
                            if ((FASTGlobals.FASTSession.OnAbortDisconnect && !FASTGlobals.FASTSession.Resume) || FASTGlobals.FASTSession.ConditionedActions.ConditionIsSleep)
                            {
                                if (!FASTGlobals.FASTSession.ConditionedActions.ConditionIsSleep)
                                    writelog("> OnAbortDisconnectFlagSet --> Finalizing session", false, false);
                                else
                                    writelog("> Sleep time reached --> Finalizing session", false, false);
                                variableReset(false);
                                finalizeSession();
                            }
                        }
                        // Set for every non-flip exit, so the rest of the program sees no active
                        // session.
                        FASTGlobals.FASTSession.SessionStatus = FASTGlobals.SessionStatus.SESSIONNOTACTIVE;
                    }
                }
                else
                    writelog("> Action run completed", false, false);
                // Runs for both action runs and sessions. For an error session with finalization,
                // this is the second reset.
                variableReset(false);
            }
        }
        #endregion
    }
}
