/*
 * Runs the main form's background work and its device connection toggles. Long-running loops meant
 * for worker threads restart aborted sessions, refresh a survey image of the target field, drive
 * the cooling and survey-download progress bars, and trigger a slew when the dome shutter opens. A
 * watchdog aborts a thread that runs past its time limit, and two routines connect or disconnect
 * the mount and camera. Worker code never touches controls directly: each UI change is wrapped in
 * a Func<int> delegate and run through Invoke on the form's thread, which blocks the worker until
 * it returns. State is shared through FASTGlobals (session flags, optics target, thread references
 * and automation objects), and each toolbar button's ForeColor serves as its device's connected
 * flag.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using FASTTools;

namespace FAST
{
    public partial class FASTMain
    {
        // Declaration
        //
        #region Private members

        #region FASTMain

        #region Threads functions

        private void checkIfSessionReschedulingIsNeeded()
        {
            // Never returns, so it must run on its own thread. Each pass sleeps first, then checks
            // the rescheduling conditions in order.
            while(true)
            {
                System.Threading.Thread.Sleep(FASTGlobals.FASTPollingFrequencies.CheckIfSessionReschedulingIsNeeded);
                // Once the attempt counter reaches the maximum, passes do nothing but keep
                // polling, so lowering CurrentReschedulingAttempt makes rescheduling possible
                // again.
                if (FASTGlobals.FASTSession.CurrentReschedulingAttempt >= FASTGlobals.FASTSession.MaxReschedulingAttempts) continue;
                // A restart needs all of these to hold: rescheduling enabled, no session running,
                // the abort did not ask for a disconnect, and CanPerformSessionRescheduling set.
                if (FASTGlobals.FASTSession.EnableSessionReschedulingOnAbort)
                {
                    if (!FASTGlobals.FASTSession.SessionRunning)
                    {
                        if (!FASTGlobals.FASTSession.OnAbortDisconnect)
                        {
                            // CanPerformSessionRescheduling acts as a one-shot permit. It is
                            // cleared after the wait below, so each time it is set yields at most
                            // one restart.
                            if (FASTGlobals.FASTSession.CanPerformSessionRescheduling)
                            {
                                DateTime CurrentTime = DateTime.Now;
                                // A wait time of zero falls back to 5 * 60 = 300 seconds. For
                                // example, an abort handled at 22:00:00 with
                                // OnAbortWaitTimeForNewScheduling = 120 gives a rescheduling time
                                // of 22:02:00.
                                FASTGlobals.FASTSession.SessionReschedulingTimeAfterAbort = CurrentTime.AddSeconds(FASTGlobals.FASTSession.OnAbortWaitTimeForNewScheduling == 0 ? 5 * 60 : FASTGlobals.FASTSession.OnAbortWaitTimeForNewScheduling);
                                writelog(string.Format("> Next session rescheduling: {0}", FASTGlobals.FASTSession.SessionReschedulingTimeAfterAbort), false, false);
                                while (DateTime.Now < FASTGlobals.FASTSession.SessionReschedulingTimeAfterAbort) Thread.Sleep(1000);
                                // The permit is cleared only after the wait, so it stays true
                                // during the countdown. Clearing it before the restart means a
                                // failed restart is not retried until the permit is set again.
                                FASTGlobals.FASTSession.CanPerformSessionRescheduling = false;
                                // The restart calls toolbar click handlers that touch controls, so
                                // it has to run on the UI thread. Any exception there is turned
                                // into -1 instead of propagating through Invoke.
                                Func<int> uiCall = delegate ()
                                {
                                    try
                                    {
                                        FASTGlobals.FeedbackEventArgs e = new FASTGlobals.FeedbackEventArgs();
                                        // The same event args, with this SourceCall, are passed to
                                        // both the load and execute handlers.
                                        // RestartingFromRescheduling is set before either runs.
                                        e.SourceCall = "FromRecovery";
                                        FASTGlobals.FASTSession.RestartingFromRescheduling = true;
                                        // The counter is raised before the comparison. With
                                        // MaxReschedulingAttempts = 3, the third restart logs the
                                        // last-attempt message, and the check at the top of the
                                        // loop then stops further attempts.
                                        FASTGlobals.FASTSession.CurrentReschedulingAttempt++;
                                        if (FASTGlobals.FASTSession.CurrentReschedulingAttempt >= FASTGlobals.FASTSession.MaxReschedulingAttempts) writelog("> Last rescheduling attempt. Max. rescheduling reached", false, false);
                                        else writelog(string.Format("> Rescheduling attempt #{0}", FASTGlobals.FASTSession.CurrentReschedulingAttempt), false, false);
                                        // The session is reloaded and then executed, in that
                                        // order, within one UI-thread call.
                                        this.tsbLoadSession_Click(this.tsbLoadSession, e);
                                        this.tsbExecuteSession_Click(this.tsbExecuteSession, e);
                                        return 0;
                                    }
                                    catch
                                    {
                                        return -1;
                                    }
                                };
                                // Invoke returns the delegate's int boxed as object. Unboxing it
                                // tells a thrown exception (-1) from success (0).
                                if ((int)this.Invoke(uiCall) == -1)
                                {
                                    this.writelog("> Rescheduling failed", false, false);
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region Mount rates test

        /// <summary>
        /// As a click handler this runs on the UI thread, so the two one-second sleeps hold the
        /// form for about two seconds. It moves the declination axis and then the RA axis at one
        /// fixed rate, stopping each after one second.
        /// </summary>
        private void pcbRetrieveRatesInformation_Click(object sender, EventArgs e)
        {
            try
            {
                // The rate is multiplied in place, so each click compounds it: r becomes 2r, then
                // 4r on the next click. Nothing here sets it back.
                FASTGlobals.Automation.Telescope.RightAscensionRate *= 2;
                writelog(string.Format("> Testing DEC moveaxis: {0}°/s, {1}ms", Convert.ToDouble(0.0248890000000000).FASTToString(), 1000), false, false);
                FASTGlobals.Automation.Telescope.MoveAxis(ASCOM.DeviceInterface.TelescopeAxes.axisSecondary, 0.0248890000000000);
                System.Threading.Thread.Sleep(1000);
                // A MoveAxis rate of 0 stops the axis; under ASCOM semantics an axis keeps moving
                // until it is given rate 0.
                FASTGlobals.Automation.Telescope.MoveAxis(ASCOM.DeviceInterface.TelescopeAxes.axisSecondary, 0);
                writelog(string.Format("> Testing RA moveaxis: {0}°/s, {1}ms", Convert.ToDouble(0.0248890000000000).FASTToString(), 1000), false, false);
                FASTGlobals.Automation.Telescope.MoveAxis(ASCOM.DeviceInterface.TelescopeAxes.axisPrimary, 0.0248890000000000);
                System.Threading.Thread.Sleep(1000);
                FASTGlobals.Automation.Telescope.MoveAxis(ASCOM.DeviceInterface.TelescopeAxes.axisPrimary, 0);
            }
            catch (Exception ex)
            {
                // A failure at any step ends the test. It is only written to the log and not
                // rethrown.
                writelog(string.Format("> Error: {0}", ex.Message), false, false);
            }
        }

        #endregion

        #region Real-time field of view

        /// <summary>
        /// A polling loop for its own thread. While a session runs, it fetches a survey image
        /// around the current target whenever the target changes or a refetch is forced. Each fetch
        /// downloads through a MosaicBuilder into a temporary FITS file, waits for the data,
        /// deletes the file and shows the image.
        /// </summary>
        private void retrieveCurrentFOVSurveyImage()
        {
            // These hold the target last shown. They are compared on each pass and are set back to
            // these starting values whenever no session is running.
            Double oldra = -999;
            Double olddec = -999;
            while (true)
            {
                System.Threading.Thread.Sleep(FASTGlobals.FASTPollingFrequencies.RetrieveCurrentFOVSurveyImage);
                if (FASTGlobals.FASTSession.SessionRunning)
                {
                    // A fetch happens when either coordinate differs from the last one shown, or
                    // when the force flag is set. The timeout path below sets that flag so the
                    // same target is fetched again.
                    if (oldra != FASTGlobals.FASTOptics.RATarget || olddec != FASTGlobals.FASTOptics.DECTarget || FASTGlobals.FASTSession.SessionRealTimeFOVFetchForce)
                    {
                        try
                        {
                            // The field size is the larger sensor dimension scaled by 2 *
                            // Resolution / 3600, then divided by the zoom factor. Example: Width
                            // 3000, Height 2000, Resolution 1.5 gives 3000 * 2 * 1.5 / 3600 = 2.5,
                            // and a zoom factor of 2 gives 1.25.
                            Double fov = FASTGlobals.FASTOptics.Width > FASTGlobals.FASTOptics.Height ? FASTGlobals.FASTOptics.Width : FASTGlobals.FASTOptics.Height;
                            fov *= 2 * FASTGlobals.FASTOptics.Resolution / 3600;
                            fov /= FASTGlobals.FASTSession.RealTimeFOVZoomFactor;
                            // Each fetch gets a fresh builder. While FASTSession.MosaicBuilder is
                            // non-null, realTimeFOVProgressBarHandler keeps polling it, and
                            // setting it to null later ends that thread's loop.
                            FASTGlobals.FASTSession.MosaicBuilder = new FASTTools.Tools.MosaicBuilder(FASTGlobals.FASTOptics.RATarget, FASTGlobals.FASTOptics.DECTarget, fov, this.pcbSessionRealTimeFOV.Width);
                            // The progress thread starts before GetImage so it can report the
                            // download while it is in progress.
                            FASTGlobals.FASTThreads.RealTimeFOVProgressBarHandler = new System.Threading.Thread(this.realTimeFOVProgressBarHandler);
                            FASTGlobals.FASTThreads.RealTimeFOVProgressBarHandler.Start();
                            FASTGlobals.FASTSession.MosaicBuilder.GetImage(FASTGlobals.FASTMyDocumentsPath + "/FAST/tmprealfov.fit");
                            // Polls every 500 ms until the builder reports that its data has been
                            // read.
                            while (!FASTGlobals.FASTSession.MosaicBuilder.DataRead)
                            {
                                System.Threading.Thread.Sleep(500);
                            }
                            System.Diagnostics.Stopwatch StopWatch = new System.Diagnostics.Stopwatch();
                            StopWatch.Start();
                            // The force flag is cleared before the delete loop, so only the
                            // 15-second timeout inside it can leave the flag set.
                            FASTGlobals.FASTSession.SessionRealTimeFOVFetchForce = false;
                            // Tries to delete the temporary file every 500 ms and swallows each
                            // failed delete. After 15000 ms it gives up, sets the force flag and
                            // leaves the loop.
                            while (File.Exists(FASTGlobals.FASTMyDocumentsPath + "/FAST/tmprealfov.fit"))
                            {
                                System.Threading.Thread.Sleep(500);
                                if (StopWatch.ElapsedMilliseconds > 15000)
                                {
                                    FASTGlobals.FASTSession.SessionRealTimeFOVFetchForce = true;
                                    break;
                                }
                                try
                                {
                                    File.Delete(FASTGlobals.FASTMyDocumentsPath + "/FAST/tmprealfov.fit");
                                }
                                catch
                                { }
                            }
                            StopWatch.Stop();
                            // On timeout the image is not shown and oldra/olddec keep their old
                            // values. The continue jumps to the next polling pass, which fetches
                            // again because the force flag is still set.
                            if (FASTGlobals.FASTSession.SessionRealTimeFOVFetchForce)
                            {
                                continue;
                            }
                            // Shows the fetched image centred in the picture box and hides the
                            // "not available" label.
                            Func<int> uiCall = delegate ()
                            {
                                this.lblNoRealTimeFOVAvailable.Visible = false;
                                this.pcbSessionRealTimeFOV.SizeMode = PictureBoxSizeMode.CenterImage;
                                this.pcbSessionRealTimeFOV.Image = FASTGlobals.FASTSession.MosaicBuilder.SurveyImage;
                                this.pcbSessionRealTimeFOV.Invalidate();
                                return 0;
                            };
                            // Recording the shown target means an unchanged target is not fetched
                            // again on later passes.
                            oldra = FASTGlobals.FASTOptics.RATarget;
                            olddec = FASTGlobals.FASTOptics.DECTarget;
                            this.Invoke(uiCall);
                            // Setting the builder to null ends the progress-bar thread's loop,
                            // which then puts the zoom buttons back.
                            FASTGlobals.FASTSession.MosaicBuilder = null;
                            FASTGlobals.FASTSession.SessionRealTimeFOVFetchForce = false;
                        }
                        catch
                        {
                            // On any failure oldra and olddec are not updated. A target that
                            // differs from the last shown one is therefore fetched again on the
                            // next pass, while a forced refetch of the same target is dropped.
                            FASTGlobals.FASTSession.MosaicBuilder = null;
                            FASTGlobals.FASTSession.SessionRealTimeFOVFetchForce = false;
                        }
                    }
                }
                else
                {
                    // Runs on every idle pass. The checks inside avoid reassigning properties that
                    // already hold the wanted value. Because the delegate captures oldra and
                    // olddec, resetting them here changes the loop's own variables, so the first
                    // target of the next session is fetched.
                    Func<int> uiCall = delegate ()
                    {
                        if (this.pcbSessionRealTimeFOV.Image != null) this.pcbSessionRealTimeFOV.Image = null;
                        if (this.lblNoRealTimeFOVAvailable.Visible == false) this.lblNoRealTimeFOVAvailable.Visible = true;
                        oldra = -999;
                        olddec = -999;
                        return 0;
                    };
                    this.Invoke(uiCall);
                }
            }
        }

        /// <summary>
        /// Runs once per fetch. It loops while a builder exists, then restores the zoom buttons and
        /// hides the progress bar.
        /// </summary>
        private void realTimeFOVProgressBarHandler()
        {
            Func<int> uiCall;
            while (FASTGlobals.FASTSession.MosaicBuilder != null)
            {
                System.Threading.Thread.Sleep(FASTGlobals.FASTPollingFrequencies.RealTimeFOVProgressBarHandler);
                // Any exception, including one raised by reading the builder after the fetch
                // thread has set it to null, ends the loop and goes straight to the restore step.
                try
                {
                    uiCall = delegate ()
                    {
                        this.bpbRealTimeFOV.Visible = true;
                        this.pcbSessionRealTimeFOVZoomIn.Visible = false;
                        this.pcbSessionRealTimeFOVZoomOut.Visible = false;
                        // The value is the percentage of bytes fetched. For example, FetchStatus
                        // 750000 of TotalBytes 3000000 gives 100 * 750000 / 3000000 = 25.
                        this.bpbRealTimeFOV.Value = Convert.ToInt16(100 * FASTGlobals.FASTSession.MosaicBuilder.FetchStatus / FASTGlobals.FASTSession.MosaicBuilder.TotalBytes);
                        this.bpbRealTimeFOV.Invalidate();
                        return 0;
                    };
                    this.Invoke(uiCall);
                }
                catch
                {
                    break;
                }
            }
            uiCall = delegate ()
            {
                // The zoom buttons are made children of the picture box so their Transparent
                // background shows the image; WinForms transparency paints the parent behind a
                // control.
                this.pcbSessionRealTimeFOVZoomIn.Parent = this.pcbSessionRealTimeFOV;
                this.pcbSessionRealTimeFOVZoomOut.Parent = this.pcbSessionRealTimeFOV;
                this.pcbSessionRealTimeFOVZoomIn.BackColor = Color.Transparent;
                this.pcbSessionRealTimeFOVZoomOut.BackColor = Color.Transparent;
                // Zoom-out sits 3 px in from the bottom-right corner, and zoom-in sits 3 px above
                // it. Example: a 300x300 box with 24x24 buttons puts zoom-out at (273, 273) and
                // zoom-in at (273, 246).
                this.pcbSessionRealTimeFOVZoomOut.Location = new Point(this.pcbSessionRealTimeFOV.Width - this.pcbSessionRealTimeFOVZoomOut.Width - 3, this.pcbSessionRealTimeFOV.Height - this.pcbSessionRealTimeFOVZoomOut.Height - 3);
                this.pcbSessionRealTimeFOVZoomIn.Location = new Point(this.pcbSessionRealTimeFOV.Width - this.pcbSessionRealTimeFOVZoomIn.Width - 3, this.pcbSessionRealTimeFOVZoomOut.Location.Y - this.pcbSessionRealTimeFOVZoomOut.Height - 3);
                this.pcbSessionRealTimeFOVZoomIn.Visible = true;
                this.pcbSessionRealTimeFOVZoomOut.Visible = true;
                this.bpbRealTimeFOV.Visible = false;
                return 0;
            };
            this.Invoke(uiCall);
        }

        #endregion

        #region Cooling and dome

        /// <summary>
        /// Shows cooling progress as the share of the distance from StartTemperature to the
        /// setpoint. Example: start 20, setpoint -10, current 5 gives 100 * 15 / 30 = 50. After a
        /// one-second pause the bar starts at 0, is updated while IsCooling is true, and ends at
        /// 100.
        /// </summary>
        private void temperatureProgressBarHandler(Double StartTemperature)
        {
            System.Threading.Thread.Sleep(1000);
            Func<int> uiCall;
            uiCall = delegate ()
            {
                this.bpbCoolingStatus.Value = 0;
                return 0;
            };
            this.Invoke(uiCall);
            while (FASTGlobals.Automation.IsCooling)
            {
                System.Threading.Thread.Sleep(FASTGlobals.FASTPollingFrequencies.TemperatureProgressBarHandler);
                uiCall = delegate ()
                {
                    try
                    {
                        // Reads the ASCOM camera or the MaxIm camera object depending on
                        // InterfaceMaximDL. Both use the same formula.
                        if (!FASTGlobals.FASTOptics.InterfaceMaximDL) this.bpbCoolingStatus.Value = Convert.ToInt16(100 * Math.Abs(FASTGlobals.Automation.ASCOMCamera.CCDTemperature - StartTemperature) / Math.Abs(FASTGlobals.Automation.ASCOMCamera.SetCCDTemperature - StartTemperature));
                        else this.bpbCoolingStatus.Value = Convert.ToInt16(100 * Math.Abs(FASTGlobals.Automation.Camera.Temperature - StartTemperature) / Math.Abs(FASTGlobals.Automation.Camera.TemperatureSetpoint - StartTemperature));
                        this.bpbCoolingStatus.Invalidate();
                        return 0;
                    }
                    catch
                    {
                        // Any exception returns -1. The caller does not check the result, so the
                        // loop simply continues on the next pass.
                        return -1;
                    }
                };
                this.Invoke(uiCall);
            }
            uiCall = delegate ()
            {
                this.bpbCoolingStatus.Value = 100;
                return 0;
            };
            this.Invoke(uiCall);
        }

        /// <summary>
        /// A polling loop for its own thread. The baseline shutter state is read once, outside the
        /// try, so a failure there leaves the method. Inside the loop every exception is swallowed,
        /// so polling continues.
        /// </summary>
        private void checkDomeShutterStatusChange()
        {
            ASCOM.DeviceInterface.ShutterState shutterstatus = FASTGlobals.Automation.ASCOMDome.ShutterStatus;
            while (true)
            {
                try
                {
                    System.Threading.Thread.Sleep(1000);
                    if (FASTGlobals.Automation.ASCOMDome.ShutterStatus != shutterstatus)
                    {
                        // Every change updates the baseline, and only a change to open triggers a
                        // slew, so open is detected again after any closed or moving state.
                        shutterstatus = FASTGlobals.Automation.ASCOMDome.ShutterStatus;
                        if (shutterstatus == ASCOM.DeviceInterface.ShutterState.shutterOpen)
                        {
                            Func<int> uiCall = delegate ()
                            {
                                // ScriptActionRunning is set around the slew call and cleared when
                                // the handler returns.
                                FASTGlobals.FASTScripting.ScriptActionRunning = true;
                                this.PcbSlewToTarget_Click(this.pcbSlewToTarget, null);
                                FASTGlobals.FASTScripting.ScriptActionRunning = false;
                                return 0;
                            };
                            this.Invoke(uiCall);
                        }
                    }
                }
                catch (Exception)
                {}
            }
        }
        #endregion

        #region Routines private methods

        /// <summary>
        /// Polls every 500 ms for up to MaxTime milliseconds and returns as soon as the thread has
        /// ended. On timeout it re-enables the button in the disconnected colour, aborts the thread
        /// and logs it. RunningThread.Name must be set, because it is uppercased for the log.
        /// </summary>
        private void checkIfThreadIsTakingTooLong(Thread RunningThread, Int32 MaxTime, ToolStripButton Button)
        {
            Stopwatch StopWatch = new Stopwatch();
            StopWatch.Start();
            while (StopWatch.ElapsedMilliseconds < MaxTime)
            {
                // The check comes before each sleep, so a thread that has already finished returns
                // at once. Completion is noticed within 500 ms.
                if (!RunningThread.IsAlive) return;
                Thread.Sleep(500);
            }
            StopWatch.Stop();
            Button.ForeColor = FASTGlobals.DisconnectedColor;
            Button.Enabled = true;
            RunningThread.Abort();
            // The Join is bounded by WaitTimeForConnectionToDevices, so the watchdog does not wait
            // indefinitely for the aborted thread to end.
            RunningThread.Join(FASTGlobals.FASTPollingFrequencies.WaitTimeForConnectionToDevices);
            writelog(string.Format("> Thread {0} taking too long. It will be manually aborted", RunningThread.Name.ToUpper()), false, false);
        }

        #endregion

        #region Connection methods

        /// <summary>
        /// Toggles the mount. A ForeColor equal to DisconnectedColor means connect; any other
        /// colour means disconnect. The button is disabled with a wait cursor while this runs, and
        /// the paths shown re-enable it and restore the cursor, including the outer catch.
        /// </summary>
        private void connectMount()
        {
            try
            {
                // Check telescope connection state.
                //
                if (this.tsbConnectMount.ForeColor == FASTGlobals.DisconnectedColor)
                {
                // Telescope is disconnected -> connect it.
                //
                    Func<int> uiCall = delegate()
                    {
                        this.tsbConnectMount.Enabled = false;
                        this.Cursor = Cursors.WaitCursor;
                        return 0;
                    };
                    this.Invoke(uiCall);
                    // Connect telescope and update the interface per connection state.
                    //
                    FASTGlobals.TelescopeID = "";
                    // TelescopeID is reset to empty on every attempt. It stays empty unless
                    // ReadConnectionsFromFile is set and the file's first line can be read; a read
                    // failure is only traced.
                    if (FASTGlobals.ReadConnectionsFromFile)
                    {
                        if (File.Exists(string.Format(string.Format("{0}\\FAST\\tmp\\TelescopeID.fast", FASTGlobals.FASTMyDocumentsPath))))
                        {
                            try
                            {
                                StreamReader sr = new StreamReader(string.Format("{0}\\FAST\\tmp\\TelescopeID.fast", FASTGlobals.FASTMyDocumentsPath));
                                FASTGlobals.TelescopeID = sr.ReadLine();
                                sr.Close();
                            }
                            catch(Exception ex)
                            {
                                FASTTools.Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                            }
                        }
                    }
                    // ConnectTelescope reports success as a bool. On failure the reason is taken
                    // from Automation.ErrorMessage.
                    if (FASTGlobals.Automation.ConnectTelescope(FASTGlobals.FASTOptics.IsASCOMCamera))
                    {
                        uiCall = delegate() { this.tsbConnectMount.ForeColor = FASTGlobals.ConnectedColor; return 0;};
                        this.Invoke(uiCall);
                        try
                        {
                            // The pier-side checker starts only after a successful connect. Its
                            // reference is kept in FASTThreads so the disconnect branch can abort
                            // it, and a failure to start is only traced.
                            FASTGlobals.FASTThreads.CheckPierSide = new System.Threading.Thread(() => this.checkforpierside());
                            FASTGlobals.FASTThreads.CheckPierSide.Start();
                        }
                        catch(Exception ex)
                        {
                            FASTTools.Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                        }
                        // Update the right ascension and declination telescope widgets to current values.
                        //
                        FASTTools.Tools.DeclinationDDMMSS DECDDMMSS = new FASTTools.Tools.DeclinationDDMMSS();
                        FASTTools.Tools.RightAscensionHHMMSS RAHHMMSS = new FASTTools.Tools.RightAscensionHHMMSS();
                        DECDDMMSS = FASTGlobals.Automation.Telescope.Declination.FASTConvertDECToDDMMSS();
                        // The RightAscension value, in hours under ASCOM, is multiplied by 15
                        // before conversion. For example, 6.5 h becomes 97.5.
                        RAHHMMSS = (FASTGlobals.Automation.Telescope.RightAscension*15).FASTConvertRAToHHMMSS();
                        uiCall = delegate()
                        {
                            // Seconds are rounded by Convert.ToInt16, which rounds to the nearest
                            // whole number with ties to even, and padded to two digits.
                            this.ddcCurrentRA.DigitText = RAHHMMSS.HH.ToString("00") + ":" + RAHHMMSS.MM.ToString("00") + ":" + Convert.ToInt16(RAHHMMSS.SS).ToString("00");
                            // Declination is shown unsigned, and the sign moves to the label: Sign
                            // -1 shows "S", any other value shows "N".
                            this.ddcCurrentDEC.DigitText = Math.Abs(DECDDMMSS.DD).ToString("00") + ":" + DECDDMMSS.MM.ToString("00") + ":" + Convert.ToInt16(DECDDMMSS.SS).ToString("00");
                            this.lblDECSign.Text = DECDDMMSS.Sign == -1 ? "S" : "N";
                            return 0;
                        };
                        this.Invoke(uiCall);
                        // Both the early-return path and the normal path log success, restore the
                        // cursor and re-enable the button; they differ only in whether the log
                        // comes before or after the UI reset.
                        if (FASTGlobals.Automation == null || FASTGlobals.PHD2.PHD2Object == null)
                        {
                            uiCall = delegate()
                            {
                                this.Cursor = Cursors.Default;
                                this.tsbConnectMount.Enabled = true;
                                return 0;
                            };
                            this.Invoke(uiCall);
                            this.writelog("> Connection to mount succeeded", false, false);
                            return;
                        }
                        this.writelog("> Connection to mount succeeded", false, false);
                        uiCall = delegate()
                        {
                            this.Cursor = Cursors.Default;
                            this.tsbConnectMount.Enabled = true;
                            return 0;
                        };
                        this.Invoke(uiCall);
                    }
                    else
                    {
                        // On a failed connect the button is set back to the disconnected colour,
                        // so the next click tries to connect again.
                        this.writelog(string.Format("> Connection to mount failed: {0}", FASTGlobals.Automation.ErrorMessage), false, false);
                        uiCall = delegate ()
                        {
                            this.tsbConnectMount.ForeColor = FASTGlobals.DisconnectedColor;
                            this.Cursor = Cursors.Default;
                            this.tsbConnectMount.Enabled = true;
                            return 0;
                        };
                        this.Invoke(uiCall);
                    }
                }
                else
                {
                    // Telescope is connected -> disconnect it.
                    //
                    Func<int> uiCall = delegate ()
                    {
                        // The colour changes to disconnected before the disconnect is attempted.
                        // Even a failed disconnect therefore leaves the next click trying to
                        // connect.
                        this.tsbConnectMount.ForeColor = FASTGlobals.DisconnectedColor;
                        this.Cursor = Cursors.WaitCursor;
                        this.tsbConnectMount.Enabled = false;
                        return 0;
                    };
                    this.Invoke(uiCall);
                    //Stop checking for external slew
                    try
                    {
                        // A null or unstarted external-slew thread makes this throw; the exception
                        // is traced and the disconnect continues.
                        FASTGlobals.FASTThreads.CheckForExternalSlew.Abort();
                    }
                    catch(Exception ex)
                    {
                        FASTTools.Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                    }
                    // Disconnect telescope and update the interface per connection state.
                    //
                    if (FASTGlobals.Automation.DisconnectTelescope(false, FASTGlobals.FASTOptics.IsASCOMCamera))
                    {
                        uiCall = delegate () 
                        {
                            this.tsbConnectMount.ForeColor = FASTGlobals.DisconnectedColor;
                            this.Cursor = Cursors.Default;
                            this.tsbConnectMount.Enabled = true;
                            return 0;
                        };
                        this.Invoke(uiCall);
                        this.writelog("> Disconnection from mount succeeded", false, false);
                    }
                    else
                    {
                        this.writelog(string.Format("> Disconnection from mount failed: {0}", FASTGlobals.Automation.ErrorMessage), false, false);
                        uiCall = delegate ()
                        {
                            this.Cursor = Cursors.Default;
                            this.tsbConnectMount.Enabled = true;
                            return 0;
                        };
                        this.Invoke(uiCall);
                    }
                    // Stop checking the pier side.
                    //
                    try
                    {
                        // The pier-side checker is stopped after the disconnect attempt, whether
                        // or not it succeeded.
                        FASTGlobals.FASTThreads.CheckPierSide.Abort();
                    }
                    catch(Exception ex)
                    {
                        FASTTools.Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                    }
                }
            }
            catch(Exception ex)
            {
                // Any unexpected exception returns the button to the disconnected colour and
                // re-enables it. The exception goes only to the trace file, not to the form's log.
                Func<int> uiCall =delegate()
                {
                    this.tsbConnectMount.ForeColor = FASTGlobals.DisconnectedColor;
                    this.Cursor = Cursors.Default;
                    this.tsbConnectMount.Enabled = true;
                    return 0;
                };
                this.Invoke(uiCall);
                FASTTools.Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
            }
        }

        /// <summary>
        /// Toggles the camera, with the same ForeColor test and disable/re-enable pattern as the
        /// mount. A successful connect starts the temperature checker, sets up the gain control
        /// and, for MaxIm, rebuilds the filter mapping from the camera's filter names.
        /// </summary>
        private void connectCamera()
        {
            try
            {
                // Camera present, telescope present, PHD2 optional.
                //
                if (this.tsbConnectCamera.ForeColor == FASTGlobals.DisconnectedColor)
                {
                    // Camera is disconnected -> connect it.
                    // 
                    Func<int> uiCall = delegate()
                    {
                        this.Cursor = Cursors.WaitCursor;
                        this.tsbConnectCamera.Enabled = false;
                        return 0;
                    };
                    this.Invoke(uiCall);
                    // Reset on every attempt; it is filled only from the first line of the ID file
                    // when ReadConnectionsFromFile is set and the file exists.
                    FASTGlobals.CameraID = "";
                    if (FASTGlobals.ReadConnectionsFromFile)
                    {
                        if (File.Exists(string.Format("{0}\\FAST\\tmp\\CameraID.fast", FASTGlobals.FASTMyDocumentsPath)))
                        {
                            try
                            {
                                StreamReader sr = new StreamReader(string.Format("{0}\\FAST\\tmp\\CameraID.fast", FASTGlobals.FASTMyDocumentsPath));
                                FASTGlobals.CameraID = sr.ReadLine();
                                sr.Close();
                            }
                            catch(Exception ex)
                            {
                                FASTTools.Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                            }
                        }
                    }
                    // The argument is true when MaxIm is not the interface, and the same negation
                    // is passed to DisconnectCamera.
                    if (FASTGlobals.Automation.ConnectCamera(!FASTGlobals.FASTOptics.InterfaceMaximDL))
                    {
                        System.Threading.Thread.Sleep(500);
                        // The checker's reference is stored in FASTThreads so the disconnect
                        // branch can abort it.
                        FASTGlobals.FASTThreads.CheckTemp = new System.Threading.Thread(() => this.checktemperature());
                        FASTGlobals.FASTThreads.CheckTemp.Start();
                        // Update user interface per connection state.
                        //
                        uiCall = delegate()
                        {
                            try
                            {
                                // Maximum and Minimum are set before Value, because NumericUpDown
                                // throws when Value lies outside its range. If the camera has no
                                // readable gain, the catch disables the control instead of failing
                                // the connect.
                                this.nudGain.Maximum = FASTGlobals.Automation.ASCOMCamera.GainMax;
                                this.nudGain.Minimum = FASTGlobals.Automation.ASCOMCamera.GainMin;
                                this.nudGain.Value = FASTGlobals.Automation.ASCOMCamera.Gain;
                                this.nudGain.Enabled = true;
                            }
                            catch(Exception ex)
                            {
                                FASTTools.Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                                this.nudGain.Enabled = false;
                            }
                            return 0;
                        };
                        this.Invoke(uiCall);
                        if (FASTGlobals.FASTOptics.InterfaceMaximDL)
                        {
                            uiCall = delegate()
                            {
                                // The grid and combo box are cleared, then refilled from
                                // FilterNames with a 1-based index in column 0 and the name in
                                // column 1. For example, ["L", "R"] gives rows (1, L) and (2, R).
                                FASTGlobals.DgvFilterMapping.Rows.Clear();
                                cmbOSFilter.Items.Clear();
                                try
                                {
                                    int ndx = 1;
                                    foreach (string s in FASTGlobals.Automation.Camera.FilterNames)
                                    {
                                        FASTGlobals.DgvFilterMapping.Rows.Add();
                                        DataGridViewRow row = FASTGlobals.DgvFilterMapping.Rows[FASTGlobals.DgvFilterMapping.Rows.Count - 1];
                                        this.cmbOSFilter.Items.Add(s);
                                        row.Cells[0].Value = ndx++;
                                        row.Cells[1].Value = s;
                                    }
                                    // With no filter names, a single placeholder entry "0" is
                                    // added and selected, with a matching grid row (0, 0).
                                    if (cmbOSFilter.Items.Count == 0)
                                    {
                                        this.cmbOSFilter.Items.Add("0");
                                        this.cmbOSFilter.SelectedIndex = 0;
                                        FASTGlobals.DgvFilterMapping.Rows.Add();
                                        DataGridViewRow row = FASTGlobals.DgvFilterMapping.Rows[FASTGlobals.DgvFilterMapping.Rows.Count - 1];
                                        row.Cells[0].Value = 0;
                                        row.Cells[1].Value = 0;
                                    }
                                    // Sorting by the index column keeps the rows in ascending
                                    // order before validatefiltermapping checks them.
                                    if (FASTGlobals.DgvFilterMapping.Rows.Count != 0) FASTGlobals.DgvFilterMapping.Sort(FASTGlobals.DgvFilterMapping.Columns[0], System.ComponentModel.ListSortDirection.Ascending);
                                    this.validatefiltermapping();
                                }
                                catch(Exception ex)
                                {
                                    FASTTools.Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                                }
                                return 0;
                            };
                            this.Invoke(uiCall);
                        }
                        if (FASTGlobals.Automation == null || FASTGlobals.PHD2.PHD2Object == null)
                        {
                            uiCall = delegate()
                            {
                                this.tsbConnectCamera.ForeColor = FASTGlobals.ConnectedColor;
                                this.Cursor = Cursors.Default;
                                this.tsbConnectCamera.Enabled = true;
                                return 0;
                            };
                            this.Invoke(uiCall);
                            this.writelog("> Connection to camera succeeded", false, false);
                            return;
                        }
                        this.writelog("> Connection to camera succeeded", false, false);
                        uiCall = delegate()
                        {
                            this.tsbConnectCamera.ForeColor = FASTGlobals.ConnectedColor;
                            this.Cursor = Cursors.Default;
                            this.tsbConnectCamera.Enabled = true;
                            return 0;
                        };
                        this.Invoke(uiCall);
                    }
                    else
                    {
                        // On a failed connect the button colour is not changed, so it still shows
                        // disconnected and the next click tries again.
                        uiCall = delegate()
                        {
                            this.Cursor = Cursors.Default;
                            this.tsbConnectCamera.Enabled = true;
                            return 0;
                        };
                        this.Invoke(uiCall);
                        this.writelog(string.Format("> Connection to camera failed: {0}", FASTGlobals.Automation.ErrorMessage), false, false);
                    }
                }
                else
                {
                    // Camera is connected -> disconnect it.
                    // 
                    Func<int> uiCall = delegate()
                    {
                        this.Cursor = Cursors.WaitCursor;
                        this.tsbConnectCamera.Enabled = false;
                        return 0;
                    };
                    this.Invoke(uiCall);
                    // The temperature checker is stopped before the camera disconnects, and the
                    // cooler and temperature readouts are set to 0.
                    if (FASTGlobals.FASTThreads.CheckTemp != null) FASTGlobals.FASTThreads.CheckTemp.Abort();
                    updatecoolerusage(0);
                    updatetemperature(0);
                    if (FASTGlobals.Automation.DisconnectCamera(!FASTGlobals.FASTOptics.InterfaceMaximDL)) this.writelog("> Disconnection from camera succeded", false, false);
                    else this.writelog(string.Format("> Disconnection from camera failed: {0}", FASTGlobals.Automation.ErrorMessage), false, false);
                    uiCall = delegate()
                    {
                        // The button shows disconnected whatever DisconnectCamera returned, so the
                        // next click always tries to connect.
                        this.tsbConnectCamera.ForeColor = FASTGlobals.DisconnectedColor;
                        this.Cursor = Cursors.Default;
                        this.tsbConnectCamera.Enabled = true;
                        return 0;
                    };
                    this.Invoke(uiCall);
                }
            }
            catch(Exception ex)
            {
                // On an unexpected exception only the cursor and button enablement are restored;
                // the button keeps whatever colour it had.
                Func<int> uiCall = delegate()
                {
                    this.Cursor = Cursors.Default;
                    this.tsbConnectCamera.Enabled = true;
                    return 0;
                };
                this.Invoke(uiCall);
                FASTTools.Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
            }
        }
        #endregion

        #endregion
        #endregion
    }
}
