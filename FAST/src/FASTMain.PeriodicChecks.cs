/*
 * Runs the main form's background polling loops. Each method sleeps for an interval, mostly taken
 * from FASTPollingFrequencies, then reads shared static state in FASTSession, FASTAutoGuiding,
 * FASTCommunications and FASTGlobals and reacts to it. The loops cover recovery from session exit
 * codes, redrawing the altitude chart, enabling controls by device connection, Telegram alerts for
 * hangs and low disk space, command files in the FAST folder under the user's documents, a
 * requested session kill and restart, and streaming status to a connected client. They block in
 * Thread.Sleep, so every change to controls goes through the form's synchronous Invoke with a
 * Func<int> lambda.
 */
using ASCOM.DriverAccess;
using FASTTools;
using Microsoft.WindowsAPICodePack.Taskbar;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Ookii.Dialogs.WinForms;
using System;
using System.Data;
using System.Diagnostics;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Management;
using System.Threading;
using System.Windows.Forms;
using static FAST.FASTGlobals;
using Tools = FASTTools.Tools;

namespace FAST
{
    public partial class FASTMain : Form
    {
        #region Control handling methods

        /// <summary>
        /// Watches SessionExitStatus while a session runs and is not in a conditioned sleep. It
        /// handles at most one non-NOFAILURE status per pass, because the inner loop breaks after
        /// any handled status. The outer sleep therefore always separates two handlings and
        /// re-checks whether a session is still running. Statuses this method resets to NOFAILURE
        /// stop being acted on. Any status it leaves in place is logged and handled again on the
        /// next pass.
        /// </summary>
        private void checkSessionExitCodes()
        {
            while (true)
            {
                Thread.Sleep(FASTPollingFrequencies.CheckSessionExitCodes);
                while (FASTSession.SessionRunning && !FASTSession.ConditionedActions.ConditionIsSleep)
                {
                    Thread.Sleep(FASTPollingFrequencies.CheckSessionExitCodes);
                    // Polling continues quietly until something else writes a failure code into
                    // the session.
                    if (FASTSession.SessionExitStatus == SessionExitCodes.NOFAILURE) continue;
                    writelog(String.Format("> Session exit status is: {0}", FASTSession.SessionExitStatus.ToString()), false, false);
                    try
                    {
                        switch (FASTSession.SessionExitStatus)
                        {
                            // Mount slew and plate solve failures, and the PHD2 star find, looping
                            // and guide failures handled below, are all treated alike. The status
                            // is cleared and CanPerformSessionRescheduling is raised, leaving the
                            // next step to whatever reads that flag.
                            case SessionExitCodes.MOUNTSLEWFAILURE:
                                FASTSession.SessionExitStatus = SessionExitCodes.NOFAILURE;
                                FASTSession.CanPerformSessionRescheduling = true;
                                break;
                            case SessionExitCodes.PLATESOLVEFAILURE:
                                FASTSession.SessionExitStatus = SessionExitCodes.NOFAILURE;
                                FASTSession.CanPerformSessionRescheduling = true;
                                break;
                            case SessionExitCodes.PHD2CONNECTIONFAILURE:
                                try
                                {
                                    // A lost PHD2 connection only stops tracking, and errors from
                                    // that call are swallowed. The status is not cleared here, so
                                    // this case is logged and handled again on each pass while the
                                    // session keeps running.
                                    Automation.StopTracking();
                                }
                                catch { }
                                break;
                            case SessionExitCodes.PHDFINDSTARFAILURE:
                            case SessionExitCodes.PHD2LOOPINGFAILURE:
                            case SessionExitCodes.PHD2GUIDEFAILURE:
                                FASTSession.SessionExitStatus = SessionExitCodes.NOFAILURE;
                                FASTSession.CanPerformSessionRescheduling = true;
                                break;
                            case SessionExitCodes.AUTOFOCUSFAILURE:
                                // Autofocus recovery is tried only when the option is on and the
                                // attempt counter is below its maximum. For example, with
                                // MaxRecoveryAttemptFromAFErrors = 2, the first two failures raise
                                // the counter to 1 and then 2 and try recovery. The third failure
                                // only logs that the limit is reached.
                                if (FASTAutofocus.OnErrorTriggerAutoFocusStarFindProcedure)
                                {
                                    if (FASTSession.CurrentRecoveryAttemptFromAFErrors >= FASTSession.MaxRecoveryAttemptFromAFErrors)
                                    {
                                        writelog("> FAST can't recover from autofocus errors. Max. attempts reached", false, false);
                                    }
                                    else
                                    {
                                        FASTSession.CurrentRecoveryAttemptFromAFErrors++;

                                        // The session is restarted only when recoveryAutofocus
                                        // returns true.
                                        if (recoveryAutofocus())
                                        {
                                            // The restart runs on the UI thread because
                                            // tsbExecuteSession_Click works with controls.
                                            // SourceCall marks the call as coming from autofocus
                                            // recovery, and a return of -1 signals that the
                                            // handler threw.
                                            Func<int> Invokefunc = () =>
                                            {
                                                try
                                                {
                                                    FeedbackEventArgs rec = new FeedbackEventArgs();
                                                    rec.SourceCall = "FromRecoveryAutofocus";

                                                    tsbExecuteSession_Click(tsbExecuteSession, rec);

                                                    return 0;
                                                }
                                                catch
                                                {
                                                    return -1;
                                                }
                                            };

                                            // A failed restart falls back to the same
                                            // clear-and-reschedule path used for the other
                                            // failures.
                                            if ((int)Invoke(Invokefunc) == -1)
                                            {
                                                FASTSession.SessionExitStatus = SessionExitCodes.NOFAILURE;
                                                FASTSession.CanPerformSessionRescheduling = true;
                                                writelog("> Recovery failed", false, false);
                                            }
                                        }
                                        else
                                        {
                                            FASTSession.SessionExitStatus = SessionExitCodes.NOFAILURE;
                                            FASTSession.CanPerformSessionRescheduling = true;
                                            writelog("> Recovery failed", false, false);
                                        }
                                    }
                                }
                                else
                                {
                                    // With the option off, only rescheduling is allowed; the
                                    // status itself is left as it is.
                                    writelog("> FAST can't recover from autofocus errors. Option is disabled", false, false);
                                    FASTSession.CanPerformSessionRescheduling = true;
                                }

                                break;
                            case SessionExitCodes.PHD2STOPFAILURE:
                                break;
                            default:
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        writelog("> Recovery failed", false, false);
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// Repaints the altitude chart on a fixed interval by invalidating its picture box, which
        /// makes WinForms raise its Paint event on the UI thread. Errors from Invoke, such as those
        /// while the form is closing, are ignored so the loop keeps going.
        /// </summary>
        private void updateAltitudeGraph()
        {
            while (true)
            {
                Thread.Sleep(FASTPollingFrequencies.UpdateAltitudeGraph);

                try
                {
                    Func<int> Invokefunc = () =>
                    {
                        pcbAltitude.Invalidate();
                        return 0;
                    };
                    Invoke(Invokefunc);
                }
                catch { }
            }
        }

        /// <summary>
        /// Runs the autoguiding retry loop. autoGuiding() is called until it returns true or
        /// GuidingStopped is set, and each false return counts as one failed attempt. The counters
        /// are cleared first. The star count, exposure factor and exposure are restored from their
        /// backup fields, so each run starts from those values and not from whatever an earlier run
        /// left.
        /// </summary>
        private void autoGuidingThread()
        {
            FASTAutoGuiding.AutoGuidingAttemps = 0;
            FASTAutoGuiding.AutoGuidingError = false;
            FASTAutoGuiding.MaxFluxFactor = 1.0;
            FASTAutoGuiding.MaxStars = FASTAutoGuiding.MaxStarsBackup;
            FASTAutoGuiding.InitialExposureFactor = FASTAutoGuiding.InitialExposureFactorBackup;
            FASTAutoGuiding.Exposure = FASTAutoGuiding.ExposureBackup;

            while (!FASTAutoGuiding.GuidingStopped)
            {
                // A true result ends the thread at once without setting AutoGuidingError.
                if (!autoGuiding())
                {
                    // After a failed attempt the thread pauses one second and forces pending
                    // finalizers and a full collection before checking limits and retrying.
                    Thread.Sleep(1000);
                    GC.WaitForPendingFinalizers();
                    GC.Collect();

                    // If the star count or the effective exposure (InitialExposureFactor ×
                    // Exposure) is already over its limit, the counter is pushed past MaxErrors so
                    // the check below stops guiding on this pass. For example, factor 2 and
                    // exposure 3 give 6, which with MaxExposureAllowed = 5 stops at once.
                    if (FASTAutoGuiding.MaxStars > FASTAutoGuiding.MaxStarsAllowed || (FASTAutoGuiding.InitialExposureFactor * FASTAutoGuiding.Exposure) > FASTAutoGuiding.MaxExposureAllowed)
                        FASTAutoGuiding.AutoGuidingAttemps = FASTAutoGuiding.MaxErrors + 1;
                    else
                    {
                        // Otherwise one more attempt is counted. For example, with MaxErrors = 3,
                        // failures one to three are retried and the fourth makes the count 4,
                        // which stops guiding. Telegram hears of each retry only while a session
                        // runs.
                        FASTAutoGuiding.AutoGuidingAttemps++;
                        if (FASTSession.SessionRunning)
                            FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(String.Format("** FAST AUTOGUIDING STAR LOSS **. Stopped and restarted. Attempt # {0}", FASTAutoGuiding.AutoGuidingAttemps.ToString()), TelegramMessagePriority.GUIDERMESSAGES);
                    }
                }
                else
                    return;

                if (FASTAutoGuiding.AutoGuidingAttemps > FASTAutoGuiding.MaxErrors)
                {
                    FASTAutoGuiding.AutoGuidingError = true;
                    // The logged stop reason is picked in order: too many stars first, then
                    // exposure over its limit, else the retry count. Only the last case also sends
                    // a Telegram message.
                    if (FASTAutoGuiding.MaxStars > FASTAutoGuiding.MaxStarsAllowed)
                        writeFASTAutoGuidingLog(String.Format("> Autoguiding stopped: max. stars limit reached", Timestamp1), false, false, false);
                    else
                    if ((FASTAutoGuiding.InitialExposureFactor * FASTAutoGuiding.Exposure) > FASTAutoGuiding.MaxExposureAllowed)
                        writeFASTAutoGuidingLog(String.Format("> Autoguiding stopped: max. allowed exposure limit reached", Timestamp1), false, false, false);
                    else
                    {
                        writeFASTAutoGuidingLog(String.Format("> Autoguiding stopped: max. recovery attempts # ({0}) reached", FASTAutoGuiding.AutoGuidingAttemps.ToString(), Timestamp1), false, false, false);
                        if (FASTSession.SessionRunning)
                            FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(String.Format("** FAST AUTOGUIDING STAR LOSS **. Max. recovery attempts # ({0}) reached. Stopped", FASTAutoGuiding.AutoGuidingAttemps.ToString()), TelegramMessagePriority.GUIDERMESSAGES);
                    }

                    return;
                }
            }
        }

        /// <summary>
        /// Sends a critical Telegram alert when the step recorded in
        /// FASTSession.CheckForHangExtended runs far longer than expected. The limit is twice its
        /// Duration in seconds, with a floor of 10 seconds. A 30 s Duration alerts after 60 s, and
        /// a 3 s Duration alerts after 10 s. Setting the field to null disarms the check until
        /// other code stores a new one, so one overrun gives one message.
        /// </summary>
        private void checkForHangExtended()
        {
            while (true)
            {
                Thread.Sleep(FASTPollingFrequencies.CheckForHangExtended);

                if (FASTSession.CheckForHangExtended == null) continue;
                if (!FASTSession.SessionRunning) continue;

                if ((DateTime.Now - FASTSession.CheckForHangExtended.StartTime).TotalSeconds > Math.Max((2.0 * FASTSession.CheckForHangExtended.Duration), 10.0))
                {
                    FASTSession.CheckForHangExtended = null;
                    FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage("FAST seems to be freezed. Give a check", TelegramMessagePriority.CRITICAL);
                }
            }
        }

        /// <summary>
        /// Builds a preview of the given image file and sends it through the Telegram object only
        /// if building returned true. Any error is written to the trace file instead of reaching
        /// the caller.
        /// </summary>
        private void sendImagePreviewViaTelegram(String Filename)
        {
            try
            {
                if (createLastImagePreviewForTelegram(Filename))
                    FASTGlobals.FASTTelegram.FASTTelegramObj.SendLastSessionImage();
            }
            catch (Exception ex)
            {
                ex.WriteTrace(FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
            }
        }

        /// <summary>
        /// Sends an application screenshot through Telegram, writing any error to the trace file.
        /// </summary>
        private void sendScreenshotViaTelegram()
        {
            try
            {
                FASTGlobals.FASTTelegram.FASTTelegramObj.SendAppScreenshot();
            }
            catch (Exception ex)
            {
                ex.WriteTrace(FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
            }
        }

        /// <summary>
        /// While a session runs, checks free space on the drive holding the session path. A
        /// critical Telegram alert goes out on every poll where it is below MINDRIVESPACEFORALERT,
        /// so the alert repeats until space rises or the session ends.
        /// </summary>
        private void checkDriveSpace()
        {
            while (true)
            {
                Thread.Sleep(FASTPollingFrequencies.CheckDriveSpace);

                if (!FASTSession.SessionRunning) continue;

                long freespace = Tools.GetDriveFreeSpace(FASTSession.SessionPath);

                if (freespace < FASTSession.MINDRIVESPACEFORALERT)
                {
                    // Dividing by 1,000,000 before formatting turns, for example, 2,500,000,000
                    // into "2,500Mb", with thousands separators taken from the current culture.
                    FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(String.Format("Drive space is low: {0:N0}Mb", Math.Round((double)(freespace / 1000000), 0)), TelegramMessagePriority.CRITICAL);
                }
            }
        }

        /// <summary>
        /// Keeps toolbar and panel controls in step with device connections whenever nothing is
        /// running, and calls controlhandling during a session instead. Here a connect button
        /// counts as connected when its ForeColor equals ConnectedColor. While focusing or exposing
        /// outside a session, neither branch runs and the controls keep their current state.
        /// </summary>
        private void checkForFeatureActivation()
        {
            //Running only if there is no session or capture or autofocus running
            while (true)
            {
                Thread.Sleep(FASTPollingFrequencies.CheckForFeatureActivation);

                if (!FASTSession.SessionRunning && !FASTSession.Focusing && !FASTGlobals.IsExposing)
                {
                    // All enabling happens in one Invoke, so the controls change together on the
                    // UI thread. The regions run in order, and later regions can overwrite what
                    // earlier ones set.
                    Func<int> Invokefunc = () =>
                    {
                        #region Activate/Deactivate parking button according to telescope connection status

                        if (tsbConnectMount.ForeColor == FASTGlobals.ConnectedColor)
                        {
                            tsbParkMount.Enabled = true;
                            pcbFASTExpandedTargetData.Enabled = true;
                        }
                        else
                        {
                            tsbParkMount.Enabled = false;
                            pcbFASTExpandedTargetData.Enabled = false;
                        }

                        #endregion Activate/Deactivate parking button according to telescope connection status

                        #region Activate/Deactivate autoguiding related components according to PHDs connection status

                        if (tsbConnectPHD2.ForeColor == FASTGlobals.ConnectedColor)
                        {
                            // With PHD2 connected, the guiding controls are switched on only when
                            // FAST guiding is in use; otherwise they are left as they were rather
                            // than disabled.
                            if (FASTAutoGuiding.FASTGuidingOn)
                            {
                                tsbFASTAutoGuidingCalibration.Enabled = true;
                                tsbFASTAutoGuidingStart.Enabled = true;

                                pcbActivatePHD2Graph.Enabled = true;

                                pcbGGYScaleZoomIn.Enabled = true;
                                pcbGGYScaleZoomOut.Enabled = true;
                            }
                        }
                        else
                        {
                            tsbFASTAutoGuidingCalibration.Enabled = false;
                            tsbFASTAutoGuidingStart.Enabled = false;

                            pcbActivatePHD2Graph.Enabled = false;

                            pcbGGYScaleZoomIn.Enabled = false;
                            pcbGGYScaleZoomOut.Enabled = false;
                        }

                        #endregion Activate/Deactivate autoguiding related components according to PHDs connection status

                        #region Activate/Deactivate camera related components according to camera connection status

                        if (tsbConnectCamera.ForeColor == FASTGlobals.ConnectedColor)
                        {
                            changeGroupBoxStatus(grbCameraControl, true);

                            // The slew region below always sets _canopenfocusassistant again from
                            // camera and mount together, so this camera-only value never outlasts
                            // the lambda.
                            _canopenfocusassistant = true;
                            tsbCapture.Enabled = true;
                            tsbCooling.Enabled = true;
                            tsbWarmingUp.Enabled = true;
                        }
                        else
                        {
                            changeGroupBoxStatus(grbCameraControl, false);

                            _canopenfocusassistant = false;
                            tsbCapture.Enabled = false;
                            tsbCooling.Enabled = false;
                            tsbWarmingUp.Enabled = false;
                        }

                        #endregion Activate/Deactivate camera related components according to camera connection status

                        #region Activate/Deactivate movement buttons according to focuser connection status
                        if (tsbConnectFocuser.ForeColor == FASTGlobals.ConnectedColor)
                        {
                            // With NoFocuser set, the move buttons stay as they were even when the
                            // focuser shows connected.
                            if (!FASTSession.NoFocuser)
                            {
                                btnMoveRight.Enabled = true;
                                btnMoveLeft.Enabled = true;
                            }
                        }
                        else
                        {
                            btnMoveRight.Enabled = false;
                            btnMoveLeft.Enabled = false;
                        }
                        #endregion Activate/Deactivate movement buttons according to focuser connection status

                        #region Activate/Deactivate focusing capabilities
                        // Autofocus, V-curve and the focus star and defocus tools need camera,
                        // mount and focuser, and also need NoFocuser to be unset. The manual focus
                        // assistant needs the same three devices but is enabled even with
                        // NoFocuser set.
                        if (tsbConnectCamera.ForeColor == FASTGlobals.ConnectedColor && tsbConnectMount.ForeColor == FASTGlobals.ConnectedColor && tsbConnectFocuser.ForeColor == FASTGlobals.ConnectedColor)
                        {
                            if (!FASTSession.NoFocuser)
                            {
                                tsbAutoFocus.Enabled = true;
                                tsbVCurve.Enabled = true;
                                pcbAutoFindFocusStar.Enabled = true;
                                pcbMoveInsideDefocusArea.Enabled= true;
                            }
                            tsbManualFocusAssistant.Enabled = true;
                        }
                        else
                        {
                            tsbAutoFocus.Enabled = false;
                            tsbVCurve.Enabled = false;
                            pcbAutoFindFocusStar.Enabled = false;
                            pcbMoveInsideDefocusArea.Enabled = false;
                            tsbManualFocusAssistant.Enabled = false;
                        }
                        #endregion Activate/Deactivate focusing capabilities

                        #region Activate/Deactivate slew buttons according to devices connection status

                        // Slewing, pulling coordinates from the mount, the focus assistant flag
                        // and editing the session grid all need camera and mount connected.
                        if (tsbConnectCamera.ForeColor == FASTGlobals.ConnectedColor && tsbConnectMount.ForeColor == FASTGlobals.ConnectedColor)
                        {
                            btnTargetGetFromASCOM.Enabled = true;
                            btnFocusGetFromASCOM.Enabled = true;
                            pcbSlewToTarget.Enabled = true;
                            pcbSlewToFocus.Enabled = true;

                            _canopenfocusassistant = true;
                            pcbExpandActionGrid.Enabled = true;

                            dgvSession.Enabled = true;
                            btnAddLine.Enabled = true;
                            btnRemoveLine.Enabled = true;
                        }
                        else
                        {
                            btnTargetGetFromASCOM.Enabled = false;
                            btnFocusGetFromASCOM.Enabled = false;
                            pcbSlewToTarget.Enabled = false;
                            pcbSlewToFocus.Enabled = false;

                            _canopenfocusassistant = false;
                            pcbExpandActionGrid.Enabled = false;

                            dgvSession.Enabled = false;
                            btnAddLine.Enabled = false;
                            btnRemoveLine.Enabled = false;
                        }

                        #endregion Activate/Deactivate slew buttons according to devices connection status

                        #region Activate/desactivate buttons according to devices connection status

                        // Running a session or scheduling needs all five devices. AllConnected
                        // stores the same result in FASTGlobals.
                        if (tsbConnectCamera.ForeColor == FASTGlobals.ConnectedColor &&
                            tsbConnectMount.ForeColor == FASTGlobals.ConnectedColor &&
                            tsbConnectPHD2.ForeColor == FASTGlobals.ConnectedColor &&
                            tsbConnectFocuser.ForeColor == FASTGlobals.ConnectedColor &&
                            tsbConnectFilterWheel.ForeColor == FASTGlobals.ConnectedColor)
                        {
                            tsbExecuteScheduling.Enabled = true;
                            tsbExecuteSession.Enabled = true;
                            pcbRunActions.Enabled = true;

                            FASTGlobals.AllConnected = true;
                        }
                        else
                        {
                            tsbExecuteScheduling.Enabled = false;
                            tsbExecuteSession.Enabled = false;
                            pcbRunActions.Enabled = false;

                            FASTGlobals.AllConnected = false;
                        }

                        #endregion Activate/desactivate buttons according to devices connection status

                        return 0;
                    };

                    // Invoke errors, such as during form shutdown, are ignored so the loop
                    // survives.
                    try
                    {
                        Invoke(Invokefunc);
                    }
                    catch { }
                }
                else
                if (FASTSession.SessionRunning) controlhandling();
            }
        }

        /// <summary>
        /// Updates the flip-check countdown on each poll. The loop ends as soon as no session is
        /// running, so a new session needs a new call to this method. The remaining seconds are
        /// (60000 − elapsed ms) / 1000 with integer division. For example, 12,500 ms elapsed gives
        /// 47, shown as "047".
        /// </summary>
        private void computeTimeToNextFlipCheck()
        {
            while (FASTSession.SessionRunning)
            {
                Thread.Sleep(FASTPollingFrequencies.ComputeTimeToNextFlipCheck);
                // No stopwatch yet means there is no countdown to show.
                if (FASTSession.TimeToNextFlipCheck == null) continue;
                int timetonextflipcheck = Convert.ToInt16((60000 - FASTSession.TimeToNextFlipCheck.ElapsedMilliseconds) / 1000);

                Func<int> Invokefunc = () =>
                {
                    ddcTimeToNextFLipCheck.DigitText = timetonextflipcheck.ToString("000");
                    return 0;
                };

                Invoke(Invokefunc);
            }
        }

        /// <summary>
        /// During a session, with CheckIfRDARestartIsRequired on, a restartRDA.fast file in the
        /// FAST folder under the user's documents requests a restart. Every process named
        /// RDAProcessName is killed and the program at RDAPath is started again. The request file
        /// is deleted last, so a failure before that leaves it in place and the restart is tried
        /// again on the next poll.
        /// </summary>
        private void checkIfRDARestartIsRequired()
        {
            while (true)
            {
                Thread.Sleep(FASTPollingFrequencies.CheckIfRDARestartIsRequired);

                if (!FASTSession.SessionRunning) continue;
                if (!FASTGlobals.RDA.CheckIfRDARestartIsRequired) continue;

                if (File.Exists(String.Format("{0}\\FAST\\restartRDA.fast", FASTGlobals.FASTMyDocumentsPath)))
                {
                    writelog("> RDP will be restarted", false, false);

                    try
                    {
                        Process[] pname = Process.GetProcessesByName(FASTGlobals.RDA.RDAProcessName);
                        foreach (Process process in pname)
                        {
                            process.Kill();
                        }

                        // A one-second pause separates the kills from the new start.
                        Thread.Sleep(1000);
                        Process.Start(FASTGlobals.RDA.RDAPath);
                        File.Delete(String.Format("{0}\\FAST\\restartRDA.fast", FASTGlobals.FASTMyDocumentsPath));
                    }
                    catch (Exception ex)
                    {
                        ex.WriteTrace(FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                    }
                }
            }
        }

        /// <summary>
        /// Acts on command files dropped in the FAST folder under the user's documents.
        /// stoptracking.fast is honoured at any time, even without a session. actions.fast is read
        /// only while a session runs with EnableRemoteActions set, and each recognised line becomes
        /// a new session row.
        /// </summary>
        private void checkForRemoteActions()
        {
            while (true)
            {
                Thread.Sleep(FASTPollingFrequencies.CheckForRemoteActions);

                if (File.Exists(String.Format("{0}\\FAST\\stoptracking.fast", FASTGlobals.FASTMyDocumentsPath)))
                {
                    try
                    {
                        writelog("> Action received via file: stop tracking", false, false);
                        // Tracking is stopped through Automation and also by clearing the mount's
                        // Tracking flag. The file is deleted only after both succeed, so a failure
                        // is retried silently on the next poll.
                        Automation.StopTracking();
                        Automation.Telescope.Tracking = false;
                        writelog("> Action performed successfully", false, false);
                        File.Delete(String.Format("{0}\\FAST\\stoptracking.fast", FASTGlobals.FASTMyDocumentsPath));
                    }
                    catch { }
                }

                if (FASTSession.SessionRunning && FASTSession.EnableRemoteActions)
                {
                    if (File.Exists(String.Format("{0}\\FAST\\actions.fast", FASTGlobals.FASTMyDocumentsPath)))
                    {
                        try
                        {
                            StreamReader file = new StreamReader(String.Format("{0}\\FAST\\actions.fast", FASTGlobals.FASTMyDocumentsPath));
                            while (!file.EndOfStream)
                            {
                                String action = file.ReadLine();
                                // Lines are matched without regard to case by upper-casing them,
                                // so "park" becomes "Park". Any unrecognised line maps to an empty
                                // action and is skipped below.
                                action = action.ToUpper();
                                switch (action)
                                {
                                    case "WARM UP":
                                        action = "Warm up";
                                        break;

                                    case "PARK":
                                        action = "Park";
                                        break;

                                    case "DISCONNECT":
                                        action = "Disconnect";
                                        break;

                                    default:
                                        action = String.Empty;
                                        break;
                                }

                                // Invoke waits for the UI thread, so each row is added before the
                                // next line is read, and the lambda sees the current action.
                                Func<int> Invokefunc = () =>
                                {
                                    try
                                    {
                                        // Each accepted action is added as a new last row of the
                                        // session grid, using the first item of column 5. Every
                                        // row's cell behaviour is then refreshed and the session's table takes the new rows.
                                        dgvSession.Rows.Insert(dgvSession.Rows.Count, new object[] { new System.Drawing.Bitmap(1, 1), action, "", "", "Light", ((DataGridViewComboBoxColumn)dgvSession.Columns[5]).Items[0], "0", "false", "1", "false" });
                                        foreach (DataGridViewRow dgvrow in dgvSession.Rows)
                                        {
                                            UpdateCellBehaviour(dgvSession, dgvrow, false);
                                        }
                                        filldatatablefromdatagridview(FASTGlobals.FASTSession.SessionDataTable, dgvSession, true);

                                        return 0;
                                    }
                                    catch (Exception ex)
                                    {
                                        ex.WriteTrace(FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                                        return -1;
                                    }
                                };

                                if (action != String.Empty)
                                    Invoke(Invokefunc);
                            }
                            // Closing releases the file before File.Delete. An error before this
                            // point leaves the file for the next poll.
                            file.Close();

                            File.Delete(String.Format("{0}\\FAST\\actions.fast", FASTGlobals.FASTMyDocumentsPath));
                        }
                        catch (Exception ex)
                        {
                            ex.WriteTrace(FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                        }
                    }
                }
            }
        }
        #endregion Control handling methods

        #region Methods for server-client function

        /// <summary>
        /// Every 5 seconds, while a client is connected and log sending is allowed, pushes one
        /// status frame to it. The frame is TRANSMISSIONSTART, recent log lines, D-coded values
        /// read from the form's displays and from FASTSession, an optional guiding image, and
        /// TRANSMISSIONEND. SlotIsAvailable is claimed for the whole frame and released at its end,
        /// so other senders that wait on it do not interleave messages.
        /// </summary>
        private void sendLogDataToClient()
        {
            while (true)
            {
                Thread.Sleep(5000);

                if (FASTCommunications.CommunicationObject == null) continue;
                if (!FASTCommunications.CommunicationObject.ClientConnected) continue;
                if (!FASTCommunications.AllowSendLogToClient) continue;

                while (!FASTCommunications.SlotIsAvailable) Thread.Sleep(500);
                FASTCommunications.SlotIsAvailable = false;

                FASTCommunications.CommunicationObject.SendMessage("TRANSMISSIONSTART");

                #region Send FAST data

                if (lsbLog.Items.Count > 0)
                {
                    // Only the last 10 entries are sent. With 25 items the loop runs from 15 to
                    // 24, and with 4 items from 0 to 3. A 100 ms pause follows each message.
                    for (int i = ((lsbLog.Items.Count - 10) < 0 ? 0 : lsbLog.Items.Count - 10); i <= lsbLog.Items.Count - 1; i++)
                    {
                        FASTCommunications.CommunicationObject.SendMessage(String.Format("MAINLOG {0};", lsbLog.Items[i].ToString()));
                        Thread.Sleep(100);
                    }
                }

                if (lsbFASTAutoGuidingLog.Items.Count > 0)
                {
                    for (int i = ((lsbFASTAutoGuidingLog.Items.Count - 10) < 0 ? 0 : lsbFASTAutoGuidingLog.Items.Count - 10); i <= lsbFASTAutoGuidingLog.Items.Count - 1; i++)
                    {
                        FASTCommunications.CommunicationObject.SendMessage(String.Format("GUIDINGLOG {0};", lsbFASTAutoGuidingLog.Items[i]));
                        Thread.Sleep(100);
                    }
                }

                FASTCommunications.CommunicationObject.SendMessage(String.Format("D0001 {0};", ddcTTT.DigitText));
                FASTCommunications.CommunicationObject.SendMessage(String.Format("D0002 {0};", ddcLST.DigitText));
                FASTCommunications.CommunicationObject.SendMessage(String.Format("D0003 {0};", ddcCurrentRA.DigitText));

                String DEC_sign = lblDECSign.Text;
                FASTCommunications.CommunicationObject.SendMessage(String.Format("D0004 {0}{1};", DEC_sign, ddcCurrentDEC.DigitText));
                FASTCommunications.CommunicationObject.SendMessage(String.Format("D0005 {0};", ddcCurrentAltitude.DigitText));
                FASTCommunications.CommunicationObject.SendMessage(String.Format("D0006 {0};", ddcCurrentTime.DigitText));

                FASTCommunications.CommunicationObject.SendMessage(String.Format("D0007 {0};", lblRMSRAValue.Text));
                FASTCommunications.CommunicationObject.SendMessage(String.Format("D0008 {0};", lblRMSDECValue.Text));

                FASTCommunications.CommunicationObject.SendMessage(String.Format("D0009 {0};", ddcOSTemperature.DigitText));
                FASTCommunications.CommunicationObject.SendMessage(String.Format("D0010 {0};", ddcOSCoolerUsage.DigitText));

                // "0" is sent when there is no filter wheel or the name lookup at the wheel's
                // position fails.
                String FilterName = "0";

                if (!FASTSession.NoFilterWheel)
                {
                    try
                    {
                        FilterName = Automation.ASCOMFilterWheel.Names[Automation.ASCOMFilterWheel.Position];
                    }
                    catch { }
                }

                FASTCommunications.CommunicationObject.SendMessage(String.Format("D0018 {0};", FilterName));

                // Pier side is cut to one letter: label text containing WEST gives W, and anything
                // else gives E.
                FASTCommunications.CommunicationObject.SendMessage(String.Format("D0019 {0};", lblPierSideNew.Text.Contains("WEST") ? "W" : "E"));

                try
                {
                    // This display is the one getFocuserTemperature keeps up to date.
                    FASTCommunications.CommunicationObject.SendMessage(String.Format("D0020 {0};", ddcExtTemperature.DigitText));
                }
                catch
                {
                    FASTCommunications.CommunicationObject.SendMessage("D0020 N/A;");
                }

                // FWHM is sent only during a session and only when it is positive, rounded to
                // three decimals.
                if (FASTSession.InSessionFWHM > 0 && FASTSession.SessionRunning)
                    FASTCommunications.CommunicationObject.SendMessage(String.Format("D0011 {0};", Math.Round(FASTSession.InSessionFWHM, 3).ToString()));

                FASTCommunications.CommunicationObject.SendMessage(String.Format("D0012 {0};", ddcCurrentExposureTTC.DigitText));
                FASTCommunications.CommunicationObject.SendMessage(String.Format("D0013 {0};", FASTSession.SessionStatus.ToString()));

                try
                {
                    FASTCommunications.CommunicationObject.SendMessage(String.Format("D0014 {0};", ((int)FASTAutoGuiding.CurrentStarLocation.Flux).ToString()));
                }
                catch { }

                #region Send exposure time for current target

                try
                {
                    // D0016 is the total exposure of Target rows whose column 7 flag is false. The
                    // first match sets the sum and later matches add to it. For example, Target
                    // rows of 300, 300 (flagged) and 120 give 420. A row that fails to convert
                    // drops the whole value from this frame.
                    if (FASTSession.SessionRunning)
                    {
                        Boolean reference = false;
                        int currentexposure = 0;

                        foreach (DataRow row in FASTSession.SessionDataTable.Rows)
                        {
                            if (Convert.ToBoolean(row[7])) continue;
                            if (row[1].ToString() == "Target" && !reference)
                            {
                                currentexposure = Convert.ToInt16(row[3]);
                                reference = true;
                            }
                            else
                            if (row[1].ToString() == "Target")
                            {
                                currentexposure += Convert.ToInt16(row[3]);
                            }
                        }

                        FASTCommunications.CommunicationObject.SendMessage(String.Format("D0016 {0};", currentexposure.ToString()));
                    }
                }
                catch { }

                #endregion Send exposure time for current target

                #region Send tracking status

                try
                {
                    // When the mount cannot be read, tracking is reported as FALSE.
                    FASTCommunications.CommunicationObject.SendMessage(String.Format("D0017 {0};", Automation.Telescope.Tracking ? "TRUE" : "FALSE"));
                }
                catch
                {
                    FASTCommunications.CommunicationObject.SendMessage(String.Format("D0017 {0};", "FALSE"));
                }

                #endregion Send tracking status

                #region Send guiding images

                try
                {
                    // The guiding star image is sent only while autoguiding runs.
                    if (FASTAutoGuiding.AutoGuidingIsRunning)
                    {
                        FASTCommunications.CommunicationObject.SendImage(pcbGuidingStar.BackgroundImage);
                    }
                }
                catch { }
                #endregion Send guiding images

                FASTCommunications.CommunicationObject.SendMessage("TRANSMISSIONEND");
                FASTCommunications.SlotIsAvailable = true;

                #endregion Send FAST data
            }
        }

        /// <summary>
        /// Pings the server whenever connecting is enabled and a client connection was initiated. A
        /// false reply or an exception logs the loss and calls the connect-to-server button
        /// handler, and the next poll checks again.
        /// </summary>
        private void checkConnectionToClientStatus()
        {
            while (true)
            {
                Thread.Sleep(FASTPollingFrequencies.CheckConnectionToClientStatus);

                if (!FASTCommunications.EnableConnectionToServer) continue;
                if (FASTCommunications.CommunicationObject == null) continue;
                if (!FASTCommunications.CommunicationObject.ClientConnectionInitiated) continue;

                try
                {
                    // Throwing on a false return sends both kinds of failure through the same
                    // catch.
                    if (!FASTCommunications.CommunicationObject.SendMessage("PING"))
                        throw new Exception("");
                }
                catch (Exception ex)
                {
                    writelog("> Connection to server lost. Trying again", false, false);
                    TsbConnectToServer_Click(tsbConnectToServer, null);
                }
            }
        }
        #endregion Methods for server-client function

        /// <summary>
        /// Handles a kill request raised through FASTSession.PerformSessionKill. It aborts the
        /// session thread and waits up to JOINWAITTIME for it to end. When
        /// FASTOptics.InterfaceMaximDL is set, it also kills the two named external processes.
        /// Finally it calls the camera connect handler twice and restarts the session on the UI
        /// thread.
        /// </summary>
        private void performSessionKill()
        {
            while (true)
            {
                Thread.Sleep(FASTPollingFrequencies.PerformSessionKill);
                if (FASTSession.PerformSessionKill)
                {
                    // Clearing the flag first means one request triggers one kill, even if the
                    // steps below fail.
                    FASTSession.PerformSessionKill = false;

                    try
                    {
                        FASTThreads.Session.Abort();
                        FASTThreads.Session.Join(FASTSession.JOINWAITTIME);

                        if (FASTOptics.InterfaceMaximDL)
                        {
                            try
                            {
                                killprocess("MaxIm_DL");
                                killprocess("FocusMax");
                            }
                            catch (Exception ex)
                            {
                                // A failure killing the processes jumps to the outer catch, which
                                // skips the camera calls and the session restart.
                                throw new Exception("");
                            }
                        }

                        Func<int> Invokefunc = () =>
                        {
                            try
                            {
                                // ByPassCameraIDCheck is raised around the two back-to-back camera
                                // handler calls and the restart. SourceCall "FromRecovery" marks
                                // that restart as coming from here.
                                ByPassCameraIDCheck = true;
                                tsbConnectCamera_Click(tsbConnectCamera, null);
                                tsbConnectCamera_Click(tsbConnectCamera, null);

                                FeedbackEventArgs rec = new FeedbackEventArgs();
                                rec.SourceCall = "FromRecovery";

                                tsbExecuteSession_Click(tsbExecuteSession, rec);
                                ByPassCameraIDCheck = false;
                                return 0;
                            }
                            catch (Exception ex)
                            {
                                ex.WriteTrace(FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);

                                return -1;
                            }
                        };

                        Invoke(Invokefunc);
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Shows the focuser temperature as a sign label plus text such as "07.3". The reading is
        /// rounded to one decimal and formatted with two integer digits, and a comma decimal
        /// separator from the culture becomes a dot, so 7.26 gives "07.3". If the focuser cannot be
        /// read, "0.00" is shown with a "+" sign. Controls are touched only when the text differs
        /// from what is displayed, which sendLogDataToClient also reads.
        /// </summary>
        private void getFocuserTemperature()
        {
            while (true)
            {
                Thread.Sleep(FASTPollingFrequencies.GetFocuserTemperature);

                String temp = "0.00";
                String sign = "+";

                try
                {
                    temp = Math.Round(Automation.ASCOMFocuser.Temperature, 1).ToString("00.0").Replace(",", ".");
                    sign = Automation.ASCOMFocuser.Temperature < 0 ? "-" : "+";
                }
                catch
                {
                    temp = "0.00";
                }

                if (temp == ddcExtTemperature.DigitText) continue;

                Func<int> Invokefunc = () =>
                {
                    ddcExtTemperature.DigitText = temp;
                    lblExtTemperatureSign.Text = sign;
                    return 0;
                };

                Invoke(Invokefunc);
            }
        }
    }//End if FASTMain class
}
