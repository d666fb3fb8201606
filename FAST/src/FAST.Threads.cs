/*
 * Runs the main form's background polling loops. Each loop sleeps for an interval from
 * FASTPollingFrequencies between passes and shares state with the rest of the program through
 * FASTGlobals: session flags, PHD2 guide responses, autoguiding counters and the session exit
 * status. checkForStarLost reads PHD2 events while exposing, logs guide steps, computes RMS and
 * SNR statistics and sets SessionExitStatus when too many star-lost events arrive.
 * checkSessionExitCodes reacts to that status, either clearing it and allowing rescheduling or
 * attempting autofocus recovery. Form controls are only touched through Invoke. The other loops
 * watch for hangs, low drive space, altitude-graph redraws and which controls to enable from the
 * connection-button colours.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using FASTTools;
using FAST.ExtensionMethods;
using FAST.FASTPHD2;

namespace FAST
{
    public partial class FASTMainCompact : Form
    {
        #region Threads

        /// <summary>
        /// Endless loop that watches guiding while an exposure runs in a session; it returns only
        /// after aborting for too many star-lost events or after restarting the session when FAST's
        /// own autoguiding has failed.
        /// </summary>
        private void checkForStarLost()
        {
            // Resets the shared guiding state. Because StartingTimeStamp starts at -1, the first
            // pass treats every response with a later timestamp as new.
            FASTGlobals.PHD2.StarLostEvents = 0;
            FASTGlobals.PHD2.GuideResponses = new List<FASTPHD2.PHD2.PHD2ResponseClass>();
            FASTGlobals.PHD2.StartingTimeStamp = -1d;

            // In orchestrated mode GuidingLog starts empty, so it collects only the steps added by
            // this run of the loop.
            if (FASTGlobals.PHD2.FASTIsOrchestrated)
                FASTGlobals.PHD2.PHD2Object.GuidingLog = new List<FASTPHD2.PHD2.PHD2Response>();

            // Numbers star-lost events in log and Telegram messages; each logged GuideStep sets it
            // back to zero.
            var i = 0;
            while (true)
            {
                // Sleeps before checking, so nothing is processed during the first interval.
                Thread.Sleep(FASTGlobals.FASTPollingFrequencies.CheckForStarLost);
                // Passes are idle unless an exposure is under way inside a running session.
                if (FASTGlobals.IsExposing && FASTGlobals.FASTSession.SessionRunning)
                {
                    if (FASTGlobals.PHD2.FASTIsOrchestrated)
                    {
                        // Read messages and store them into a list if they are not null
                        var readResponses = FASTGlobals.PHD2.PHD2Object.ParseJson<FASTPHD2.PHD2.PHD2ResponseClass>(FASTGlobals.PHD2.PHD2Object.GetMessageNew());
                        // A pass that parses no batch is skipped without touching the counters.
                        if (readResponses == null) continue;
                        // One null entry discards the whole batch, so the Event lookups below
                        // never see null.
                        if (readResponses.Where(r => r is null).ToList().Count > 0) continue; // Something strange happened

                        // Process messages
                        if (readResponses.Where(r => r.Event == "StarLost").Count() > 0)
                        {
                            // Counts only while below the maximum; the abort fires on a later
                            // batch that still contains StarLost. Example with MaxStarLostEvents
                            // 3: batches with 2 and then 2 StarLost raise the count to 4, and the
                            // next StarLost batch aborts.
                            if (FASTGlobals.PHD2.StarLostEvents < FASTGlobals.PHD2.MaxStarLostEvents)
                                FASTGlobals.PHD2.StarLostEvents += readResponses.Where(r => r.Event == "StarLost").Count();
                            else
                            {
                                // The abort sets HardAbortReceived and logs before setting the
                                // exit status; the 500 ms pause comes between the Telegram message
                                // and PHDFINDSTARFAILURE, which checkSessionExitCodes then clears
                                // and turns into rescheduling.
                                FASTGlobals.FASTSession.HardAbortReceived = true;
                                writelog("> Session aborted. Guiding star has been lost");
                                FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage("*** SESSION ABORTED: PHD2 STAR LOST MAX EVENTS REACHED ***", FASTGlobals.TelegramMessagePriority.GUIDERMESSAGES);
                                Thread.Sleep(500);
                                FASTGlobals.FASTSession.SessionExitStatus = FASTGlobals.SessionExitCodes.PHDFINDSTARFAILURE;
                                return;
                            }
                        }
                        else
                        {
                            // Any batch without StarLost zeroes the counter, so only an unbroken
                            // run of star-lost batches can reach the maximum.
                            FASTGlobals.PHD2.StarLostEvents = 0;
                            Func<int> dlgPHD2Status = delegate
                            {
                                pcbPHD2Status.BackgroundImage = FASTGlobals.DeviceStatusOnline;
                                return 0;
                            };
                            // The status picture belongs to the form, so it is changed on the UI
                            // thread through Invoke.
                            this.Invoke(dlgPHD2Status);
                        }

                        // Guide responses
                        FASTGlobals.PHD2.GuideResponses.AddRange(readResponses);
                        // The accumulated list keeps only GuideStep and StarLost events seen since
                        // the reset at the top, sorted by timestamp. The statistics below are
                        // therefore computed over the whole run, not just this batch.
                        FASTGlobals.PHD2.GuideResponses = FASTGlobals.PHD2.GuideResponses.Where(gr => gr.Event == "GuideStep" || gr.Event == "StarLost").OrderBy(gr1 => gr1.Timestamp).ToList();
                        // Without guide or star-lost events there is nothing to log, and the
                        // last-element lookup below would fail.
                        if (FASTGlobals.PHD2.GuideResponses.Count == 0) continue;
                        // Only events newer than the last processed timestamp are logged, so
                        // events kept in the list are not reported again on later passes.
                        foreach (var guideResponse in FASTGlobals.PHD2.GuideResponses.Where(gr => gr.Timestamp > FASTGlobals.PHD2.StartingTimeStamp).ToList())
                        {
                            // Each step writes two log lines, one with impulse durations and
                            // directions and one with raw pixel offsets. The last argument is true
                            // when either axis offset exceeds DistanceForNotification.
                            if (guideResponse.Event == "GuideStep")
                            {
                                // Writes to FAST Log
                                writeFASTAutoGuidingLog($"> #: {guideResponse.Frame.ToString("0000")} | SNR: {guideResponse.SNR.FASTToStringRounded(2, "000.00")} | RA Imp.: {((int)guideResponse.RADuration).ToString("0000")}ms{(guideResponse.RADirection == "East" ? "→" : "←")} | Imp. DEC: {((int)guideResponse.DECDuration).ToString("0000")}ms{(guideResponse.DECDirection == "South" ? "↓" : "↑")}", false, (guideResponse.RADistanceRaw > FASTGlobals.PHD2.DistanceForNotification || guideResponse.DECDistanceRaw > FASTGlobals.PHD2.DistanceForNotification));
                                writeFASTAutoGuidingLog($"> #: {guideResponse.Frame.ToString("0000")} | ΔRA {guideResponse.RADistanceRaw.FASTToStringRounded(2, "00.00")}px | ΔDEC {guideResponse.DECDistanceRaw.FASTToStringRounded(2, "00.00")}px", false, (guideResponse.RADistanceRaw > FASTGlobals.PHD2.DistanceForNotification || guideResponse.DECDistanceRaw > FASTGlobals.PHD2.DistanceForNotification));

                                // Sends one Telegram alert for every such step, so a long swing
                                // produces repeated messages.
                                if (guideResponse.RADistanceRaw > FASTGlobals.PHD2.DistanceForNotification || guideResponse.DECDistanceRaw > FASTGlobals.PHD2.DistanceForNotification)
                                {
                                    FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage("*** AUTOGUIDING SWINGING TOO MUCH ***", FASTGlobals.TelegramMessagePriority.GUIDERMESSAGES);
                                }
                                // Copies only SNR, dx and dy into the orchestrated GuidingLog.
                                var newResponse = new FASTPHD2.PHD2.PHD2Response();
                                newResponse.SNR = guideResponse.SNR;
                                newResponse.dx = guideResponse.dx;
                                newResponse.dy = guideResponse.dy;
                                FASTGlobals.PHD2.PHD2Object.GuidingLog.Add(newResponse);

                                // Reset counter
                                i = 0;
                            }
                            // The log line shows i, and the Telegram message uses i++ so both show
                            // the same number before it advances. Two StarLost events with no step
                            // between them are reported as 0 and then 1.
                            if (guideResponse.Event == "StarLost")
                            // Recovering from a Star Lost Event
                            {
                                writeFASTAutoGuidingLog($"> STAR LOST EVENT # {i}", false, true);
                                FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage($"*** STAR LOST EVENT # {(i++).ToString()} ***", FASTGlobals.TelegramMessagePriority.GUIDERMESSAGES);
                            }
                        }
                        // The list is sorted and non-empty here, so its last element carries the
                        // newest timestamp, which marks what counts as new on the next pass.
                        FASTGlobals.PHD2.StartingTimeStamp = FASTGlobals.PHD2.GuideResponses[FASTGlobals.PHD2.GuideResponses.Count - 1].Timestamp;
                        if (FASTGlobals.PHD2.GuideResponses == null) continue;
                        // At least two guide steps are needed because the standard deviation below
                        // divides by n - 1.
                        if (FASTGlobals.PHD2.GuideResponses.Where(gr => gr.Event == "GuideStep").ToList().Count <= 1)
                            continue;

                        // Calculates the average SNR and RMS for the autocorrection
                        double averageSNR = 0;
                        // Accumulators for the SNR sum, the SNR spread, the guide-step count and
                        // the squared offsets per axis.
                        double std = 0;
                        double n = 0;
                        double rmsRA = 0;
                        double rmsDEC = 0;
                        foreach (var g in FASTGlobals.PHD2.GuideResponses
                                    .Where(gr => gr.Event == "GuideStep")
                                    .ToList())
                        {
                            averageSNR += g.SNR;
                            n++;
                            rmsRA += (g.RADistanceRaw * g.RADistanceRaw);
                            rmsDEC += (g.DECDistanceRaw * g.DECDistanceRaw);
                        }
                        // RMS is the square root of the mean squared offset. Example: RA offsets 1
                        // and 3 give (1 + 9) / 2 = 5, so RMSRA is about 2.24 px.
                        rmsRA /= n;
                        rmsDEC /= n;
                        rmsRA = Math.Sqrt(rmsRA);
                        rmsDEC = Math.Sqrt(rmsDEC);
                        // Stored on the session so other code can read the latest guiding quality.
                        FASTGlobals.FASTSession.RMSRA = rmsRA;
                        FASTGlobals.FASTSession.RMSDEC = rmsDEC;

                        // A failure while updating the labels is swallowed so the statistics pass
                        // continues.
                        try
                        {
                            Func<int> dlgGuiding = delegate
                            {
                                lblRMSRAValue.Text = Math.Round(rmsRA, 2).FASTToString();
                                lblRMSDECValue.Text = Math.Round(rmsDEC, 2).FASTToString();
                                return 0;
                            };
                            this.Invoke(dlgGuiding);
                        }
                        catch { }
                        // Sample mean and sample standard deviation (divisor n - 1). Example: SNRs
                        // 10, 12 and 14 give mean 12, squared deviations 4 + 0 + 4 = 8, then 8 / 2
                        // = 4, so std is 2.
                        averageSNR /= n;
                        // Calculates the standard deviation
                        foreach (var g in FASTGlobals.PHD2.GuideResponses.Where(gr => gr.Event == "GuideStep").ToList())
                            std += ((g.SNR - averageSNR) * (g.SNR - averageSNR));
                        std /= (n - 1);
                        std = Math.Sqrt(std);
                        // The last guide step in timestamp order is the most recent SNR. With mean
                        // 12 and std 2, the dimming alert fires when that SNR drops below 4,
                        // because 12 - SNR must exceed 8.
                        var lastSNR = FASTGlobals.PHD2.GuideResponses.Where(gr => gr.Event == "GuideStep").ToList()[FASTGlobals.PHD2.GuideResponses.Where(gr => gr.Event == "GuideStep").ToList().Count - 1].SNR;
                        // Checkf for star being dimmmer
                        if (averageSNR - lastSNR > 4D * std)
                        {
                            writeFASTAutoGuidingLog($"> STAR IS GETTING DIMMER", false, true);
                            FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage("*** STAR IS GETTING DIMMER ***", FASTGlobals.TelegramMessagePriority.GUIDERMESSAGES);
                        }
                    }
                    else if (FASTGlobals.FASTAutoGuiding.FASTGuidingOn)
                    {
                        // FAST's own guiding: action is taken only when the session is running and
                        // autoGuidingThread has stopped with AutoGuidingError set.
                        if (FASTGlobals.FASTSession.SessionRunning && !FASTGlobals.FASTAutoGuiding.AutoGuidingIsRunning)
                        {
                            if (FASTGlobals.FASTAutoGuiding.AutoGuidingError)
                            {
                                // Requests a hard abort, then polls every 500 ms until
                                // SessionRunning goes false, so the new session is not started on
                                // top of the old one.
                                FASTGlobals.FASTSession.HardAbortReceived = true;
                                writelog("> Session re-starting. Guiding star has been lost");
                                FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage("*** SESSION RESTARTING: FAST AUTOGUIDING STAR LOST MAX EVENTS REACHED ***", FASTGlobals.TelegramMessagePriority.GUIDERMESSAGES);
                                Thread.Sleep(500);
                                while (FASTGlobals.FASTSession.SessionRunning)
                                    Thread.Sleep(500);

                                // Starts a session again on the UI thread through the execute
                                // button's handler, passing SourceCall "FromRecovery". The loop
                                // then returns, so star-lost watching stops.
                                Func<int> dlgStartSession = delegate
                                {
                                    FASTGlobals.FeedbackEventArgs args = new FASTGlobals.FeedbackEventArgs();
                                    args.SourceCall = "FromRecovery";
                                    btnExecuteSession_Click(btnExecuteSession, args);
                                    return 0;
                                };
                                this.Invoke(dlgStartSession);
                                return;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The exit code of the session exit status is checked every FASTPollingFrequencies.CheckSessionExitCodes milliseconds.
        /// This is to resolve nonconditional failurers
        /// </summary>
        private void checkSessionExitCodes()
        {
            // Outer loop sleeps and then enters the inner loop only while a session runs and
            // ConditionIsSleep is false.
            while (true)
            {
                Thread.Sleep(FASTGlobals.FASTPollingFrequencies.CheckSessionExitCodes);
                while (FASTGlobals.FASTSession.SessionRunning && !FASTGlobals.FASTSession.ConditionedActions.ConditionIsSleep)
                {
                    Thread.Sleep(FASTGlobals.FASTPollingFrequencies.CheckSessionExitCodes);
                    // NOFAILURE keeps polling. Any other status is handled once, and the break at
                    // the end returns to the outer loop, which sleeps before checking again.
                    if (FASTGlobals.FASTSession.SessionExitStatus == FASTGlobals.SessionExitCodes.NOFAILURE) continue;
                    writelog($"> Session exit status is: {FASTGlobals.FASTSession.SessionExitStatus.ToString()}");
                    try
                    {
                        switch (FASTGlobals.FASTSession.SessionExitStatus)
                        {
                            // A plate-solve failure is cleared and rescheduling is allowed.
                            case FASTGlobals.SessionExitCodes.PLATESOLVEFAILURE:
                                {
                                    FASTGlobals.FASTSession.SessionExitStatus = FASTGlobals.SessionExitCodes.NOFAILURE;
                                    FASTGlobals.FASTSession.CanPerformSessionRescheduling = true;
                                    break;
                                }
                            // Stops mount tracking and ignores errors from that call. The status
                            // is left set, so while the session keeps running a later pass handles
                            // it again.
                            case FASTGlobals.SessionExitCodes.PHD2CONNECTIONFAILURE:
                                {
                                    // Stop mount tracking
                                    try
                                    {
                                        FASTGlobals.Automation.StopTracking();
                                    }
                                    catch { }
                                    break;
                                }
                            // All three PHD2 failures, including the one set by checkForStarLost,
                            // are cleared and rescheduling is allowed.
                            case FASTGlobals.SessionExitCodes.PHDFINDSTARFAILURE:
                            case FASTGlobals.SessionExitCodes.PHD2LOOPINGFAILURE:
                            case FASTGlobals.SessionExitCodes.PHD2GUIDEFAILURE:
                                {
                                    FASTGlobals.FASTSession.SessionExitStatus = FASTGlobals.SessionExitCodes.NOFAILURE;
                                    FASTGlobals.FASTSession.CanPerformSessionRescheduling = true;
                                    break;
                                }
                            // Autofocus recovery runs only when the option is on and fewer than
                            // MaxRecoveryAttemptFromAFErrors attempts have been made. With a
                            // maximum of 2, the first two failures try recovery and the third only
                            // logs. The counter is not reset in this method.
                            case FASTGlobals.SessionExitCodes.AUTOFOCUSFAILURE:
                                {
                                    if (FASTGlobals.FASTAutofocus.OnErrorTriggerAutoFocusStarFindProcedure)
                                    {
                                        if (FASTGlobals.FASTSession.CurrentRecoveryAttemptFromAFErrors < FASTGlobals.FASTSession.MaxRecoveryAttemptFromAFErrors)
                                        {
                                            FASTGlobals.FASTSession.CurrentRecoveryAttemptFromAFErrors = FASTGlobals.FASTSession.CurrentRecoveryAttemptFromAFErrors + 1;
                                            // When recoveryAutofocus returns true, the session is
                                            // restarted on the UI thread with SourceCall
                                            // "FromRecoveryAutofocus". The delegate returns -1 if
                                            // that call throws, and the code falls back to
                                            // clearing the status and allowing rescheduling.
                                            if (recoveryAutofocus())
                                            {
                                                Func<int> dlgRecovery = delegate
                                                {
                                                    try
                                                    {
                                                        FASTGlobals.FeedbackEventArgs args = new FASTGlobals.FeedbackEventArgs();
                                                        args.SourceCall = "FromRecoveryAutofocus";
                                                        btnExecuteSession_Click(btnExecuteSession, args);
                                                        return 0;
                                                    }
                                                    catch
                                                    {
                                                        return -1;
                                                    }
                                                };
                                                if ((int)this.Invoke(dlgRecovery) == -1)
                                                {
                                                    FASTGlobals.FASTSession.SessionExitStatus = FASTGlobals.SessionExitCodes.NOFAILURE;
                                                    FASTGlobals.FASTSession.CanPerformSessionRescheduling = true;
                                                    writelog("> Recovery failed");
                                                }
                                            }
                                            else
                                            {
                                                // A failed recovery also clears the status and
                                                // allows rescheduling, the same as an exception
                                                // during restart.
                                                FASTGlobals.FASTSession.SessionExitStatus = FASTGlobals.SessionExitCodes.NOFAILURE;
                                                FASTGlobals.FASTSession.CanPerformSessionRescheduling = true;
                                                writelog("> Recovery failed");
                                            }
                                        }
                                        else
                                            writelog("> FAST can't recover from autofocus errors. Max. attempts reached");
                                            
                                    }
                                    else
                                    {
                                        // With the option disabled, rescheduling is allowed but
                                        // the status is not cleared.
                                        writelog("> FAST can't recover from autofocus errors. Option is disabled");
                                        FASTGlobals.FASTSession.CanPerformSessionRescheduling = true;
                                    }
                                    break;

                                }
                            // A PHD2 stop failure is left as it is.
                            case FASTGlobals.SessionExitCodes.PHD2STOPFAILURE:
                                {
                                    // Do nothing
                                    break;
                                }
                            default:
                                {
                                    // Codes without their own case are compared by number; values
                                    // 20 to 22 inclusive are cleared and allow rescheduling like
                                    // the PHD2 failures.
                                    var exitCode = (int)FASTGlobals.FASTSession.SessionExitStatus;
                                    if (exitCode >= 20 && exitCode <= 22)
                                    {
                                        FASTGlobals.FASTSession.SessionExitStatus = FASTGlobals.SessionExitCodes.NOFAILURE;
                                        FASTGlobals.FASTSession.CanPerformSessionRescheduling = true;
                                    }
                                    break;
                                }
                        }
                    }
                    catch (Exception)
                    {
                        // Any exception from the handling above is logged as a failed recovery;
                        // the break still ends this inner pass.
                        writelog("> Recovery failed");
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// AltitudeGraph is updated every FASTPollingFrequencies.UpdateAltitudeGraph milliseconds
        /// </summary>
        private void updateAltitudeGraph()
        {
            // Redraws the altitude picture box on the UI thread at every interval; exceptions from
            // Invoke are swallowed so the loop keeps running.
            while (true)
            {
                Thread.Sleep(FASTGlobals.FASTPollingFrequencies.UpdateAltitudeGraph);
                try
                {
                    Func<int> dlgPb = delegate
                    {
                        pcbAltitude.Invalidate();
                        return 0;
                    };
                    this.Invoke(dlgPb);
                }
                catch { }
            }
        }

        /// <summary>
        /// Starts the autoguiding thread
        /// </summary>
        private void autoGuidingThread()
        {
            // Resets the attempt counter, the error flag, the flux factor and the star,
            // exposure-factor and exposure settings to their backup values before the retry loop
            // starts.
            FASTGlobals.FASTAutoGuiding.AutoGuidingAttemps = 0;
            FASTGlobals.FASTAutoGuiding.AutoGuidingError = false;
            FASTGlobals.FASTAutoGuiding.MaxFluxFactor = 1D;
            FASTGlobals.FASTAutoGuiding.MaxStars = FASTGlobals.FASTAutoGuiding.MaxStarsBackup;
            FASTGlobals.FASTAutoGuiding.InitialExposureFactor = FASTGlobals.FASTAutoGuiding.InitialExposureFactorBackup;
            FASTGlobals.FASTAutoGuiding.Exposure = FASTGlobals.FASTAutoGuiding.ExposureBackup;

            // Retries until GuidingStopped is set; a true result from autoGuiding ends the method
            // at once.
            while (!FASTGlobals.FASTAutoGuiding.GuidingStopped)
            {
                if (!autoGuiding())
                {
                    // After a failure it waits one second and runs finalizers and a full
                    // collection before deciding whether to retry.
                    Thread.Sleep(1000);
                    GC.WaitForPendingFinalizers();
                    GC.Collect();
                    // Exceeding the star limit or the exposure limit (InitialExposureFactor ×
                    // Exposure) sets the attempts to MaxErrors + 1, so the quit check below fires
                    // in this same pass.
                    if (FASTGlobals.FASTAutoGuiding.MaxStars > FASTGlobals.FASTAutoGuiding.MaxStarsAllowed || FASTGlobals.FASTAutoGuiding.InitialExposureFactor * FASTGlobals.FASTAutoGuiding.Exposure > FASTGlobals.FASTAutoGuiding.MaxExposureAllowed)
                        FASTGlobals.FASTAutoGuiding.AutoGuidingAttemps = FASTGlobals.FASTAutoGuiding.MaxErrors + 1;
                    else
                    {
                        // An ordinary failure uses up one attempt and is reported only while a
                        // session runs.
                        FASTGlobals.FASTAutoGuiding.AutoGuidingAttemps += 1;
                        if (FASTGlobals.FASTSession.SessionRunning)
                            FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage($"** FAST AUTOGUIDING STAR LOSS **. Stopped and restarted. Attempt # {FASTGlobals.FASTAutoGuiding.AutoGuidingAttemps.ToString()}", FASTGlobals.TelegramMessagePriority.GUIDERMESSAGES);
                    }
                }
                else return;
                // Example with MaxErrors 3: failures one to three raise the count to 3, and the
                // fourth makes it 4, which is greater than 3, so guiding stops.
                if (FASTGlobals.FASTAutoGuiding.AutoGuidingAttemps > FASTGlobals.FASTAutoGuiding.MaxErrors) // Quits autoguiding
                {
                    // AutoGuidingError is what checkForStarLost's non-orchestrated branch waits
                    // for before restarting the session.
                    FASTGlobals.FASTAutoGuiding.AutoGuidingError = true;
                    // The logged reason is chosen in a fixed order: star limit first, then
                    // exposure limit, then attempt count. Only the attempt-count case also sends
                    // Telegram.
                    if (FASTGlobals.FASTAutoGuiding.MaxStars > FASTGlobals.FASTAutoGuiding.MaxStarsAllowed)
                        writeFASTAutoGuidingLog($"> Autoguiding stopped: max. stars limit reached");
                    else
                    {
                        if (FASTGlobals.FASTAutoGuiding.InitialExposureFactor * FASTGlobals.FASTAutoGuiding.Exposure > FASTGlobals.FASTAutoGuiding.MaxExposureAllowed)
                            writeFASTAutoGuidingLog($"> Autoguiding stopped: max. allowed exposure limit reached");
                        else
                        {
                            writeFASTAutoGuidingLog($"> Autoguiding stopped: max. recovery attempts # ({FASTGlobals.FASTAutoGuiding.AutoGuidingAttemps.ToString()}) reached");
                            if (FASTGlobals.FASTSession.SessionRunning)
                                FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage($"** FAST AUTOGUIDING STAR LOSS **. Max. recovery attempts # ({FASTGlobals.FASTAutoGuiding.AutoGuidingAttemps.ToString()}) reached. Stopped", FASTGlobals.TelegramMessagePriority.GUIDERMESSAGES);
                        }
                    }
                    return;
                }
            }
        }


        /// <summary>
        /// Check for hang
        /// </summary>
        private void checkForHangExtended()
        {
            // Watches the hang-check record set on the session and alerts when the work it
            // describes overruns.
            while (true)
            {
                Thread.Sleep(FASTGlobals.FASTPollingFrequencies.CheckForHangExtended);
                // Nothing to check when no record is set or no session is running.
                if (FASTGlobals.FASTSession.CheckForHangExtended == null || !FASTGlobals.FASTSession.SessionRunning)
                    continue;
                else
                {
                    // Allowed time is twice Duration seconds, but never less than 10. Duration 30
                    // allows 60 s, while Duration 3 allows 10 s.
                    if ((DateTime.Now - FASTGlobals.FASTSession.CheckForHangExtended.StartTime).TotalSeconds > Math.Max(2d * FASTGlobals.FASTSession.CheckForHangExtended.Duration, 10))
                    {
                        // Clearing the record means the alert is sent once per record rather than
                        // on every pass.
                        FASTGlobals.FASTSession.CheckForHangExtended = null;
                        FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage("FAST seems to be freezed. Give a check", FASTGlobals.TelegramMessagePriority.CRITICAL);
                    }
                }
            }
        }

        /// <summary>
        /// Sends the last session image only when creating the preview returns true; any exception
        /// goes to the trace file and is not rethrown.
        /// </summary>
        private void sendImagePreviewViaTelegram(string Filename)
        {
            try
            {
                if (this.createLastImagePreviewForTelegram(Filename))
                    FASTGlobals.FASTTelegram.FASTTelegramObj.SendLastSessionImage();
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
            }
        }

        /// <summary>
        /// Exceptions from sending the screenshot are written to the trace file and not rethrown.
        /// </summary>
        private void sendScreenshotViaTelegram()
        {
            try
            {
                FASTGlobals.FASTTelegram.FASTTelegramObj.SendAppScreenshot();
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
            }
        }

        /// <summary>
        /// While a session runs, checks free space on the drive of SessionPath at every interval.
        /// </summary>
        private void checkDriveSpace()
        {
            while (true)
            {
                Thread.Sleep(FASTGlobals.FASTPollingFrequencies.CheckDriveSpace);
                if (FASTGlobals.FASTSession.SessionRunning)
                {
                    // The message expresses free space in units of 1,000,000 bytes. A warning is
                    // sent on every pass while space stays below MINDRIVESPACEFORALERT.
                    var size = Tools.GetDriveFreeSpace(FASTGlobals.FASTSession.SessionPath);
                    if (size < FASTGlobals.FASTSession.MINDRIVESPACEFORALERT)
                        FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage($"Drive space is low: {Math.Round((double)(size / 1000000L), 0):N0}Mb", FASTGlobals.TelegramMessagePriority.CRITICAL);
                }
            }
        }

        /// <summary>
        /// When idle (no session, no focusing, no exposure, no multi-session), enables or disables
        /// controls from connection state. Otherwise, during a session or multi-session, it hands
        /// off to controlhandling.
        /// </summary>
        private void checkForFeatureActivation()
        {
            while (true)
            {
                Thread.Sleep(FASTGlobals.FASTPollingFrequencies.CheckForFeatureActivation);
                if (!FASTGlobals.FASTSession.SessionRunning && !FASTGlobals.FASTSession.Focusing && !FASTGlobals.IsExposing && !FASTGlobals.FASTSession.MultiSession)
                {
                    // Perform control activation
                    Func<int> dlgCRA = delegate
                    {
                        #region Control Activation / Deactivation
                        // A device counts as connected when its connect button's BackColor equals
                        // ConnectedColorCompact.
                        if (btnConnectMount.BackColor == FASTGlobals.ConnectedColorCompact)
                        {
                            btnParkMount.Enabled = true;
                            pcbFASTExpandedTargetData.Enabled = true;
                        }
                        else
                        {
                            btnParkMount.Enabled = false;
                            pcbFASTExpandedTargetData.Enabled = false;
                        }
                        // With PHD2 connected, guiding controls are enabled only if FASTGuidingOn;
                        // if it is off they keep whatever state they had.
                        if (btnConnectPHD2.BackColor == FASTGlobals.ConnectedColorCompact)
                        {
                            if (FASTGlobals.FASTAutoGuiding.FASTGuidingOn)
                            {
                                btnFASTAutoGuidingCalibration.Enabled = true;
                                btnFASTAutoGuidingStart.Enabled = true;
                                pcbActivatePHD2Graph.Enabled = true;
                                pcbGGYScaleZoomIn.Enabled = true;
                                pcbGGYScaleZoomOut.Enabled = true;
                            }
                        }
                        else
                        {
                            btnFASTAutoGuidingCalibration.Enabled = false;
                            btnFASTAutoGuidingStart.Enabled = false;
                            pcbActivatePHD2Graph.Enabled = false;
                            pcbGGYScaleZoomIn.Enabled = false;
                            pcbGGYScaleZoomOut.Enabled = false;
                        }
                        // Camera connection switches the camera group and capture and cooling
                        // buttons. _canopenfocusassistant set here is overwritten at the
                        // camera-and-mount check below.
                        if (btnConnectCamera.BackColor == FASTGlobals.ConnectedColorCompact)
                        {
                            changeGroupBoxStatus(grbCameraControl, true);
                            _canopenfocusassistant = true;
                            btnCapture.Enabled = true;
                            btnCooling.Enabled = true;
                            btnWarmingUp.Enabled = true;
                        }
                        else
                        {
                            changeGroupBoxStatus(grbCameraControl, false);
                            _canopenfocusassistant = false;
                            btnCapture.Enabled = false;
                            btnCooling.Enabled = false;
                            btnWarmingUp.Enabled = false;
                        }
                        // With NoFocuser set, a connected focuser leaves the move buttons
                        // unchanged; a disconnected one always disables them.
                        if (btnConnectFocuser.BackColor == FASTGlobals.ConnectedColorCompact)
                        {
                            if (!FASTGlobals.FASTSession.NoFocuser)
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
                        // Autofocus and V-curve need camera, mount and focuser together and also
                        // require a focuser in use. The focus helper needs only the three
                        // connections.
                        if (btnConnectCamera.BackColor == FASTGlobals.ConnectedColorCompact && btnConnectMount.BackColor == FASTGlobals.ConnectedColorCompact && btnConnectFocuser.BackColor == FASTGlobals.ConnectedColorCompact)
                        {
                            if (!FASTGlobals.FASTSession.NoFocuser)
                            {
                                btnAutoFocus.Enabled = true;
                                btnVCurve.Enabled = true;
                                pcbAutoFindFocusStar.Enabled = true;
                                pcbMoveInsideDefocusArea.Enabled = true;
                            }
                            btnFocusHelper.Enabled = true;
                        }
                        else
                        {
                            btnAutoFocus.Enabled = false;
                            btnVCurve.Enabled = false;
                            pcbAutoFindFocusStar.Enabled = false;
                            pcbMoveInsideDefocusArea.Enabled = false;
                            btnFocusHelper.Enabled = false;
                        }
                        // This last assignment decides _canopenfocusassistant, so its final value
                        // needs both camera and mount connected.
                        if (btnConnectCamera.BackColor == FASTGlobals.ConnectedColorCompact && btnConnectMount.BackColor == FASTGlobals.ConnectedColorCompact)
                        {
                            btnTargetGetFromASCOM.Enabled = true;
                            btnFocusGetFromASCOM.Enabled = true;
                            pcbSlewToTarget.Enabled = true;
                            pcbSlewToFocus.Enabled = true;
                            _canopenfocusassistant = true;
                            pcbExpandActionGrid.Enabled = true;
                            dgvSession.Enabled = true;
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
                        }
                        // Session execution needs all five devices connected, and AllConnected
                        // records the same result for other code.
                        if (btnConnectCamera.BackColor == FASTGlobals.ConnectedColorCompact &&
                            btnConnectMount.BackColor == FASTGlobals.ConnectedColorCompact &&
                            btnConnectPHD2.BackColor == FASTGlobals.ConnectedColorCompact &&
                            btnConnectFocuser.BackColor == FASTGlobals.ConnectedColorCompact &&
                            btnConnectFilterWheel.BackColor == FASTGlobals.ConnectedColorCompact)
                        {
                            btnExecuteMultiSession.Enabled = true;
                            btnExecuteSession.Enabled = true;
                            pcbRunActions.Enabled = true;
                            FASTGlobals.AllConnected = true;
                        }
                        else
                        {
                            btnExecuteMultiSession.Enabled = false;
                            btnExecuteSession.Enabled = false;
                            pcbRunActions.Enabled = false;
                            FASTGlobals.AllConnected = false;
                        }
                        #endregion

                        return 0;
                    };
                    // Exceptions from Invoke are swallowed so the loop keeps running.
                    try
                    {
                        this.Invoke(dlgCRA);
                    }
                    catch { }
                }
                else
                {
                    if (FASTGlobals.FASTSession.SessionRunning || FASTGlobals.FASTSession.MultiSession)
                        controlhandling();
                }
            }
        }
        #endregion
    }
}
