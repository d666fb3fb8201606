/*
 * Runs the main form's background loops. Each loop sleeps for a polling interval, reads shared
 * state in FASTGlobals and hands every control update to the UI thread through Invoke. Remote
 * requests arrive as flag files in the Documents FAST folder: stoptracking.fast, actions.fast and
 * restartRDA.fast. Each file is deleted once its request has been handled. Client telemetry is
 * sent as framed batches guarded by the shared SlotIsAvailable flag. Session recovery, whether by
 * kill request or by rescheduling after an abort, reruns the form's own button handlers with
 * SourceCall "FromRecovery". The survey-image fetch starts a progress thread that runs for as long
 * as MosaicBuilder is not null.
 */
using ASCOM.DeviceInterface;
using ASCOM.DriverAccess;
using ASCOM.Utilities;
using FASTCustomControls;
using FASTTools;
using FASTTools.Astrometry;
using FASTTools.NINA;
using FASTTools.SequenceFile;
using FASTTools.SequenceFile.Instructions;
using FASTTools.Simulator;
using FITS_CS;
using Microsoft.WindowsAPICodePack.Dialogs;
using Newtonsoft.Json;
using Ookii.Dialogs.WinForms;
using Owf.Controls;
using ProgressBars;
using Recognition;
using System;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace FAST
{
    public partial class FASTMainCompact : System.Windows.Forms.Form
    {
        /// <summary>
        /// Updates the meridian flip countdown for as long as SessionRunning stays true, then ends.
        /// The seconds left are the flip-check interval minus the stopwatch's elapsed milliseconds,
        /// divided by 1000. For example, an interval of 600000 with 125000 ms elapsed gives 475.
        /// The "000" format pads this to three digits, so 5 shows as "005".
        /// </summary>
        private void computeTimeToNextFlipCheck()
        {
            while (FASTGlobals.FASTSession.SessionRunning)
            {
                System.Threading.Thread.Sleep(FASTGlobals.FASTPollingFrequencies.ComputeTimeToNextFlipCheck);
                // The stopwatch is null until a flip-check timer exists, so nothing is shown until
                // then.
                if (FASTGlobals.FASTSession.TimeToNextFlipCheck == null)
                {
                    continue;
                }
                short timetonextflipcheck = System.Convert.ToInt16(
                    (FASTGlobals.FASTPollingFrequencies.Checkformeridianflip -
                    FASTGlobals.FASTSession.TimeToNextFlipCheck.ElapsedMilliseconds) / 1000);

                // Only the countdown digits are written here, and this must happen on the UI
                // thread, which owns the control.
                Func<int> progressBarDelegateForeColor = delegate ()
                {
                    ddcTimeToNextFLipCheck.DigitText = timetonextflipcheck.ToString("000");
                    return 0;
                };
                // Invoke blocks this worker until the UI thread has applied the new text, so only
                // one update is ever pending.
                this.Invoke(progressBarDelegateForeColor);
            }
        }

        /// <summary>
        /// Checks if restart of the RDA app is required
        /// </summary>
        private void checkIfRDARestartIsRequired()
        {
            while (true)
            {
                System.Threading.Thread.Sleep(FASTGlobals.FASTPollingFrequencies.CheckIfRDARestartIsRequired);
                // A restart happens only when a session is running, the RDA restart option is on
                // and the flag file exists. The file's contents are never read.
                if (FASTGlobals.FASTSession.SessionRunning && FASTGlobals.RDA.CheckIfRDARestartIsRequired)
                {
                    if (System.IO.File.Exists(string.Format("{0}\\FAST\\restartRDA.fast", FASTGlobals.FASTMyDocumentsPath)))
                    {
                        writelog("> RDP will be restarted");

                        try
                        {
                            // Every process whose name matches is killed, not just the first one.
                            Process[] RDA = Process.GetProcessesByName(FASTGlobals.RDA.RDAProcessName);
                            foreach (Process currentProcess in RDA)
                            {
                                currentProcess.Kill();
                            }

                            // The one-second pause lets the killed processes go away before a new
                            // instance is launched from RDAPath.
                            System.Threading.Thread.Sleep(1000);
                            Process.Start(FASTGlobals.RDA.RDAPath);

                            // The flag file is deleted last, so if a kill or the start throws, the
                            // file stays and the restart is retried on the next poll.
                            System.IO.File.Delete(string.Format("{0}\\FAST\\restartRDA.fast", FASTGlobals.FASTMyDocumentsPath));
                        }
                        catch (Exception ex)
                        {
                            Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Polls for remote command files. A stop-tracking request is acted on at any time. Queued
        /// session actions are accepted only while a session runs with EnableRemoteActions set.
        /// </summary>
        private void checkForRemoteActions()
        {
            while (true)
            {
                System.Threading.Thread.Sleep(FASTGlobals.FASTPollingFrequencies.CheckForRemoteActions);
                // The stop-tracking file counts whether or not a session is running, so tracking
                // can be halted even when idle.
                if (System.IO.File.Exists(string.Format("{0}\\FAST\\stoptracking.fast", FASTGlobals.FASTMyDocumentsPath)))
                {
                    try
                    {
                        writelog("> Action received via file: stop tracking");
                        // Tracking is stopped through the automation layer and also by setting the
                        // telescope's Tracking property directly.
                        FASTGlobals.Automation.StopTracking();
                        FASTGlobals.Automation.Telescope.Tracking = false;
                        writelog("> Action performed successfully");
                        // The file is deleted only after both calls succeed. On an exception the
                        // empty catch keeps the file, so the stop is retried every poll.
                        System.IO.File.Delete(string.Format("{0}\\FAST\\stoptracking.fast", FASTGlobals.FASTMyDocumentsPath));
                    }
                    catch { }
                }

                if (FASTGlobals.FASTSession.SessionRunning && FASTGlobals.FASTSession.EnableRemoteActions)
                {
                    //warm up, park, disconnect
                    if (System.IO.File.Exists(string.Format("{0}\\FAST\\actions.fast", FASTGlobals.FASTMyDocumentsPath)))
                    {
                        try
                        {
                            // The file holds one action per line. Each line is upper-cased first,
                            // so "park", "Park" and "PARK" all map to "Park". Unknown lines become
                            // empty and are skipped by the check before Invoke.
                            System.IO.StreamReader sr = new System.IO.StreamReader(string.Format("{0}\\FAST\\actions.fast", FASTGlobals.FASTMyDocumentsPath));
                            while (!sr.EndOfStream)
                            {
                                string action = sr.ReadLine();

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
                                        action = string.Empty;
                                        break;
                                }

                                Func<int> progressBarDelegateForeColor = delegate ()
                                {
                                    try
                                    {
                                        // The row is appended at the end of the session grid.
                                        // Column 1 gets the action and column 4 gets "Light".
                                        // Column 5 gets the first entry of its combo box list. The
                                        // remaining cells get fixed defaults.
                                        dgvSession.Rows.Insert(dgvSession.Rows.Count, new object[] { "", action, "", "", "Light", ((DataGridViewComboBoxColumn)dgvSession.Columns[5]).Items[0], "0", "false", "1", "false" });

                                        // Cell behaviour is recomputed for every row, not just the
                                        // new one. An exception is traced and reported as -1, but
                                        // the loop reading the file goes on.
                                        foreach (DataGridViewRow dvgr in dgvSession.Rows)
                                        {
                                            UpdateCellBehaviour(dgvSession, dvgr);
                                        }
                                        return 0;
                                    }
                                    catch (Exception ex)
                                    {
                                        Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                                        return -1;
                                    }
                                };
                                if (action != string.Empty) this.Invoke(progressBarDelegateForeColor);

                            }
                            // The reader is closed before the delete because an open handle would
                            // make deleting the file fail.
                            sr.Close();

                            // Deleting after every line has been queued stops the actions from
                            // being added twice. If anything throws before this point, the file
                            // stays and is processed again from its first line on a later poll.
                            System.IO.File.Delete(string.Format("{0}\\FAST\\actions.fast", FASTGlobals.FASTMyDocumentsPath));
                        }
                        catch (Exception ex)
                        {
                            Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Every five seconds, while a client is connected and sending is allowed, streams one
        /// batch framed by TRANSMISSIONSTART and TRANSMISSIONEND. The batch holds recent log lines
        /// and the current display values.
        /// </summary>
        private void sendLogDataToClient()
        {
            while (true)
            {
                System.Threading.Thread.Sleep(5000);
                if (FASTGlobals.FASTCommunications.CommunicationObject == null) continue;
                if (!FASTGlobals.FASTCommunications.CommunicationObject.ClientConnected) continue;
                if (!FASTGlobals.FASTCommunications.AllowSendLogToClient) continue;

                // SlotIsAvailable is shared with other senders. This loop waits in 500 ms steps
                // until it is free, so batches from different senders do not interleave.
                while (!FASTGlobals.FASTCommunications.SlotIsAvailable)
                    System.Threading.Thread.Sleep(500);

                // The slot stays taken until TRANSMISSIONEND has been sent and the flag is set
                // back to true.
                FASTGlobals.FASTCommunications.SlotIsAvailable = false;
                FASTGlobals.FASTCommunications.CommunicationObject.SendMessage("TRANSMISSIONSTART");
                if (lsbLog.Items.Count > 0)
                {
                    // The start index is max(0, count - 10), so only the last ten entries go out.
                    // With 4 items, i runs from 0 to 3. With 25 items, it runs from 15 to 24.
                    // There is a 100 ms pause between messages.
                    for (int i = (lsbLog.Items.Count - 10 < 0 ? 0 : lsbLog.Items.Count - 10); i <= (lsbLog.Items.Count - 1); i++)
                    {
                        FASTGlobals.FASTCommunications.CommunicationObject.SendMessage(string.Format("MAINLOG {0};", lsbLog.Items[i].ToString()));
                        Thread.Sleep(100);
                    }
                }

                if (lsbFASTAutoGuidingLog.Items.Count > 0)
                {
                    for (int i = (lsbFASTAutoGuidingLog.Items.Count - 10 < 0 ? 0 : lsbFASTAutoGuidingLog.Items.Count - 10); i <= (lsbFASTAutoGuidingLog.Items.Count - 1); i++)
                    {
                        // Guiding log entries are ColoredItem objects, so their Text is sent
                        // rather than ToString().
                        FASTGlobals.FASTCommunications.CommunicationObject.SendMessage(string.Format("GUIDINGLOG {0};", ((FASTGlobals.ColoredItem)lsbFASTAutoGuidingLog.Items[i]).Text));
                        Thread.Sleep(100);
                    }
                }

                // Each display value goes out as a "Dnnnn value;" message. The code number tells
                // the client which field the value belongs to.
                FASTGlobals.FASTCommunications.CommunicationObject.SendMessage(string.Format("D0001 {0};", ddcTTT.DigitText));
                FASTGlobals.FASTCommunications.CommunicationObject.SendMessage(string.Format("D0002 {0};", ddcLST.DigitText));
                FASTGlobals.FASTCommunications.CommunicationObject.SendMessage(string.Format("D0003 {0};", ddcCurrentRA.DigitText));
                string sign = this.lblDECSign.Text;
                // The declination digits carry no sign, so the sign label is put in front of them
                // here.
                FASTGlobals.FASTCommunications.CommunicationObject.SendMessage(string.Format("D0004 {0}{1};", sign, ddcCurrentDEC.DigitText));
                FASTGlobals.FASTCommunications.CommunicationObject.SendMessage(string.Format("D0005 {0};", ddcCurrentAltitude.DigitText));
                FASTGlobals.FASTCommunications.CommunicationObject.SendMessage(string.Format("D0006 {0};", ddcCurrentTime.DigitText));
                FASTGlobals.FASTCommunications.CommunicationObject.SendMessage(string.Format("D0007 {0};", lblRMSRAValue.Text));
                FASTGlobals.FASTCommunications.CommunicationObject.SendMessage(string.Format("D0008 {0};", lblRMSDECValue.Text));
                FASTGlobals.FASTCommunications.CommunicationObject.SendMessage(string.Format("D0009 {0};", ddcOSTemperature.DigitText));
                FASTGlobals.FASTCommunications.CommunicationObject.SendMessage(string.Format("D0010 {0};", ddcOSCoolerUsage.DigitText));

                // "0" is sent when there is no filter wheel, or when reading the current filter's
                // name throws.
                string filterinfo = "0";
                if (!FASTGlobals.FASTSession.NoFilterWheel)
                {
                    try
                    {
                        filterinfo = FASTGlobals.Automation.ASCOMFilterWheel.Names[FASTGlobals.Automation.ASCOMFilterWheel.Position];
                    }
                    catch { }
                }
                FASTGlobals.FASTCommunications.CommunicationObject.SendMessage(string.Format("D0018 {0};", filterinfo));
                // "W" is sent only if the pier side label contains "WEST". Any other text,
                // including an unknown state, reports "E".
                FASTGlobals.FASTCommunications.CommunicationObject.SendMessage(string.Format("D0019 {0};", this.lblPierSideNew.Text.Contains("WEST") ? "W" : "E"));

                try
                {
                    // If reading the external temperature digits throws, the client gets "N/A" for
                    // that field instead.
                    FASTGlobals.FASTCommunications.CommunicationObject.SendMessage(string.Format("D0020 {0};", ddcExtTemperature.DigitText));
                }
                catch
                {
                    FASTGlobals.FASTCommunications.CommunicationObject.SendMessage("D0020 N/A;");
                }

                // D0011 is sent only while a session runs and the FWHM is positive, rounded to
                // three decimals. Otherwise nothing is sent for that code.
                if (FASTGlobals.FASTSession.InSessionFWHM > 0 && FASTGlobals.FASTSession.SessionRunning) FASTGlobals.FASTCommunications.CommunicationObject.SendMessage(string.Format("D0011 {0};", Math.Round(FASTGlobals.FASTSession.InSessionFWHM, 3).ToString()));
                FASTGlobals.FASTCommunications.CommunicationObject.SendMessage(string.Format("D0012 {0};", this.ddcCurrentExposureTTC.DigitText));
                FASTGlobals.FASTCommunications.CommunicationObject.SendMessage(string.Format("D0013 {0};", FASTGlobals.FASTSession.SessionStatus.ToString()));
                try
                {
                    // The guide star flux is cut to an int. If no star location is available, the
                    // exception is swallowed and D0014 is left out of the batch.
                    FASTGlobals.FASTCommunications.CommunicationObject.SendMessage(string.Format("D0014 {0};", ((int)FASTGlobals.FASTAutoGuiding.CurrentStarLocation.Flux).ToString()));
                }
                catch { }

                try
                {
                    if (FASTGlobals.FASTSession.SessionRunning)
                    {
                        bool first = false;
                        int time = 0;
                        // Adds up column 3 of every "Target" row whose column 7 is false. For
                        // example, Target rows of 300 and 120 plus one row flagged true give 420.
                        // The first flag only switches between assigning and adding, so the result
                        // equals a plain sum from zero.
                        foreach (DataRow datarow in FASTGlobals.FASTSession.SessionDataTable.Rows)
                        {
                            if (Convert.ToBoolean(datarow[7]) == true) continue;

                            if (datarow[1].ToString() == "Target" && !first)
                            {
                                time = Convert.ToInt16(datarow[3]);
                                first = true;
                            }
                            else if (datarow[1].ToString() == "Target")
                            {
                                time = time + Convert.ToInt16(datarow[3]);
                            }
                        }
                        FASTGlobals.FASTCommunications.CommunicationObject.SendMessage(string.Format("D0016 {0};", time.ToString()));
                    }
                }
                catch { }

                try
                {
                    // Tracking is reported as FALSE both when it is off and when the telescope
                    // property cannot be read.
                    FASTGlobals.FASTCommunications.CommunicationObject.SendMessage(string.Format("D0017 {0};", FASTGlobals.Automation.Telescope.Tracking ? "TRUE" : "FALSE"));
                }
                catch
                {
                    FASTGlobals.FASTCommunications.CommunicationObject.SendMessage(string.Format("D0017 {0};", "FALSE"));
                }

                //send autoguider image
                try
                {
                    if (FASTGlobals.FASTAutoGuiding.AutoGuidingIsRunning)
                    {
                        // The guide star picture is sent only while autoguiding is running, and
                        // any error in sending it is ignored.
                        FASTGlobals.FASTCommunications.CommunicationObject.SendImage(pcbGuidingStar.BackgroundImage);
                    }
                }
                catch { }

                // Ends the frame and frees the slot for the next batch or for another sender.
                FASTGlobals.FASTCommunications.CommunicationObject.SendMessage("TRANSMISSIONEND");
                FASTGlobals.FASTCommunications.SlotIsAvailable = true;

            }
        }

        /// <summary>
        /// Sends a PING whenever the client connection is enabled, exists and has been initiated.
        /// </summary>
        private void checkConnectionToClientStatus()
        {
            while (true)
            {
                System.Threading.Thread.Sleep(FASTGlobals.FASTPollingFrequencies.CheckConnectionToClientStatus);
                if (!FASTGlobals.FASTCommunications.EnableConnectionToServer) continue;
                if (FASTGlobals.FASTCommunications.CommunicationObject == null) continue;
                if (!FASTGlobals.FASTCommunications.CommunicationObject.ClientConnectionInitiated) continue;

                try
                {
                    // A false return from SendMessage is turned into an exception so that both
                    // kinds of failure reach the same log line. No other recovery action is taken
                    // in this loop.
                    if (!FASTGlobals.FASTCommunications.CommunicationObject.SendMessage("PING"))
                        throw new Exception("");
                }
                catch (System.Exception)
                {
                    writelog("> Connection to server lost. Trying again");
                }

            }
        }

        /// <summary>
        /// Waits for the PerformSessionKill request flag. It then aborts the session thread,
        /// optionally kills external programs, reconnects the camera and restarts the session.
        /// </summary>
        private void performSessionKill()
        {
            while (true)
            {
                System.Threading.Thread.Sleep(FASTGlobals.FASTPollingFrequencies.PerformSessionKill);
                if (FASTGlobals.FASTSession.PerformSessionKill == true)
                {
                    // The flag is cleared before anything else, so one request leads to at most
                    // one restart attempt.
                    FASTGlobals.FASTSession.PerformSessionKill = false;
                    try
                    {
                        // Join waits at most JOINWAITTIME for the aborted thread to finish before
                        // recovery goes on.
                        FASTGlobals.FASTThreads.Session.Abort();
                        FASTGlobals.FASTThreads.Session.Join(FASTGlobals.FASTSession.JOINWAITTIME);

                        if (FASTGlobals.FASTOptics.InterfaceMaximDL)
                        {
                            try
                            {
                                // When the MaxIm DL interface is used, its process and FocusMax
                                // are killed. Any failure is rethrown, the outer empty catch ends
                                // this attempt and the camera and session steps are skipped.
                                killprocess("MaxIm_DL");
                                killprocess("FocusMax");
                            }
                            catch (Exception)
                            {
                                throw new Exception("");
                            }
                        }

                        Func<int> invokeActions = delegate ()
                        {
                            try
                            {
                                // The camera-ID bypass is switched on only around the recovery
                                // calls. The connect handler runs twice in a row. The session
                                // handler is then called with SourceCall "FromRecovery".
                                FASTGlobals.ByPassCameraIDCheck = true;
                                btnConnectCamera_Click(btnConnectCamera, null);
                                btnConnectCamera_Click(btnConnectCamera, null);
                                FASTGlobals.FeedbackEventArgs fbArgs = new FASTGlobals.FeedbackEventArgs();
                                fbArgs.SourceCall = "FromRecovery";
                                btnExecuteSession_Click(btnExecuteSession, fbArgs);
                                FASTGlobals.ByPassCameraIDCheck = false;
                                return 0;
                            }
                            catch (Exception ex)
                            {
                                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                                return -1;
                            }
                        };
                        // The handlers touch controls, so they run on the UI thread. Their
                        // failures are traced inside the delegate and do not reach this thread.
                        this.Invoke(invokeActions);
                    }
                    catch (Exception)
                    {

                    }
                }
            }
        }

        /// <summary>
        /// Polls the focuser temperature and shows it with a separate sign label. The value is
        /// rounded to one decimal and formatted "00.0", so 7.46 becomes "07.5". Commas are replaced
        /// with dots for cultures that use a comma as the decimal separator.
        /// </summary>
        private void getFocuserTemperature()
        {
            while (true)
            {
                System.Threading.Thread.Sleep(FASTGlobals.FASTPollingFrequencies.GetFocuserTemperature);
                string temp = "0.00";
                string sign = "+";
                try
                {
                    temp = Math.Round(FASTGlobals.Automation.ASCOMFocuser.Temperature, 1).ToString("00.0");
                    temp = temp.Replace(",", ".");
                    sign = FASTGlobals.Automation.ASCOMFocuser.Temperature < 0 ? "-" : "+";
                }
                catch
                {
                    // If reading the focuser fails, the display falls back to "0.00". The sign
                    // keeps "+", because its assignment comes after the read that threw.
                    temp = "0.00";
                }

                // When the text has not changed, the UI call is skipped, so Invoke runs only on a
                // change.
                if (temp == ddcExtTemperature.DigitText) continue;
                Func<int> progressBarResetDelegate = delegate ()
                {
                    ddcExtTemperature.DigitText = temp;
                    lblExtTemperatureSign.Text = sign;
                    return 0;
                };
                this.Invoke(progressBarResetDelegate);
            }
        }

        /// <summary>
        /// After a session has aborted, waits and then reloads and re-executes the session. This
        /// happens only while attempts remain, rescheduling is enabled, no session is running and
        /// the abort was not set to disconnect.
        /// </summary>
        private void checkIfSessionReschedulingIsNeeded()
        {
            while (true)
            {
                System.Threading.Thread.Sleep(FASTGlobals.FASTPollingFrequencies.CheckIfSessionReschedulingIsNeeded);
                if (FASTGlobals.FASTSession.CurrentReschedulingAttempt < FASTGlobals.FASTSession.MaxReschedulingAttempts)
                {
                    if (FASTGlobals.FASTSession.EnableSessionReschedulingOnAbort && !FASTGlobals.FASTSession.SessionRunning && !FASTGlobals.FASTSession.OnAbortDisconnect)
                    {
                        if (FASTGlobals.FASTSession.CanPerformSessionRescheduling)
                        {
                            // A wait of 0 means the 300-second default. For example, 0 schedules
                            // the restart five minutes from now, and 120 schedules it two minutes
                            // from now.
                            FASTGlobals.FASTSession.SessionReschedulingTimeAfterAbort = DateTime.Now.AddSeconds(FASTGlobals.FASTSession.OnAbortWaitTimeForNewScheduling == 0 ? 300 : FASTGlobals.FASTSession.OnAbortWaitTimeForNewScheduling);
                            writelog(string.Format("> Next session rescheduling: {0}", FASTGlobals.FASTSession.SessionReschedulingTimeAfterAbort));
                            // This thread blocks in one-second steps until that time. The
                            // conditions above are not checked again during the wait.
                            while (DateTime.Now < FASTGlobals.FASTSession.SessionReschedulingTimeAfterAbort)
                                System.Threading.Thread.Sleep(1000);
                            // Clearing the permission means later polls do nothing until
                            // CanPerformSessionRescheduling is set true again.
                            FASTGlobals.FASTSession.CanPerformSessionRescheduling = false;

                            Func<int> invokeActions = delegate ()
                            {
                                try
                                {
                                    FASTGlobals.FeedbackEventArgs fbArgs = new FASTGlobals.FeedbackEventArgs();
                                    fbArgs.SourceCall = "FromRecovery";
                                    FASTGlobals.FASTSession.RestartingFromRescheduling = true;
                                    // The counter goes up before loading. With a maximum of 3,
                                    // attempts 1 and 2 are logged by number and the third is
                                    // logged as the last. After that, the check at the top of the
                                    // loop stops further attempts.
                                    FASTGlobals.FASTSession.CurrentReschedulingAttempt++;
                                    if (FASTGlobals.FASTSession.CurrentReschedulingAttempt >= FASTGlobals.FASTSession.MaxReschedulingAttempts)
                                        writelog("> Last rescheduling attempt. Max. rescheduling reached");
                                    else
                                        writelog(string.Format("> Rescheduling attempt #{0}", FASTGlobals.FASTSession.CurrentReschedulingAttempt));

                                    // The session is loaded and then executed, and both calls
                                    // carry the "FromRecovery" source.
                                    btnLoadSession_Click(btnLoadSession, fbArgs);
                                    btnExecuteSession_Click(btnExecuteSession, fbArgs);
                                    return 0;
                                }
                                catch
                                {
                                    return -1;
                                }
                            };
                            // Invoke returns the delegate's result boxed, and -1 means one of the
                            // handlers threw.
                            if ((int)this.Invoke(invokeActions) == -1)
                            {
                                writelog("> Rescheduling failed");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Doubles the telescope's current RA rate. It then drives the secondary axis at a fixed
        /// 0.024889 °/s for one second, stops it and repeats this on the primary axis. The first
        /// exception logs its message and skips the remaining steps.
        /// </summary>
        private void pcbRetrieveRatesInformation_Click(object sender, EventArgs e)
        {
            try
            {
                FASTGlobals.Automation.Telescope.RightAscensionRate = FASTGlobals.Automation.Telescope.RightAscensionRate * 2;
                writelog(string.Format(@"> Testing DEC moveaxis: {0}°/s, {1}ms", 0.024889.FASTToString(), 1000));
                FASTGlobals.Automation.Telescope.MoveAxis(TelescopeAxes.axisSecondary, 0.024889);
                System.Threading.Thread.Sleep(1000);
                FASTGlobals.Automation.Telescope.MoveAxis(TelescopeAxes.axisSecondary, 0);

                writelog(string.Format(@"> Testing RA moveaxis: {0}°/s, {1}ms", 0.024889.FASTToString(), 1000));
                FASTGlobals.Automation.Telescope.MoveAxis(TelescopeAxes.axisPrimary, 0.024889);
                System.Threading.Thread.Sleep(1000);
                FASTGlobals.Automation.Telescope.MoveAxis(TelescopeAxes.axisPrimary, 0);
            }
            catch (Exception ex)
            {
                writelog(string.Format("> Error: {0}", ex.Message));
            }
        }

        private void retrieveCurrentFOVSurveyImage()
        {
            // -999 marks that no image has been fetched yet, so the first poll of a session always
            // differs from the target and triggers a fetch.
            double oldra = -999;
            double olddec = -999;
            while (true)
            {
                System.Threading.Thread.Sleep(FASTGlobals.FASTPollingFrequencies.RetrieveCurrentFOVSurveyImage);
                if (FASTGlobals.FASTSession.SessionRunning)
                {
                    // A new image is fetched when the target coordinates change or when a forced
                    // fetch has been requested.
                    if (oldra != FASTGlobals.FASTOptics.RATarget || olddec != FASTGlobals.FASTOptics.DECTarget || FASTGlobals.FASTSession.SessionRealTimeFOVFetchForce)
                    {
                        try
                        {
                            // The larger sensor side in pixels times 2 × Resolution / 3600,
                            // divided by the zoom factor, gives the field size passed to the
                            // builder. For example, 3000 px at 1.5, zoom 2, gives 3000 × 3 / 3600
                            // / 2 = 1.25.
                            double maxpixels = FASTGlobals.FASTOptics.Width > FASTGlobals.FASTOptics.Height ? FASTGlobals.FASTOptics.Width : FASTGlobals.FASTOptics.Height;
                            maxpixels *= 2 * FASTGlobals.FASTOptics.Resolution / 3600d;
                            maxpixels /= FASTGlobals.FASTSession.RealTimeFOVZoomFactor;
                            FASTGlobals.FASTSession.MosaicBuilder = new Tools.MosaicBuilder(FASTGlobals.FASTOptics.RATarget, FASTGlobals.FASTOptics.DECTarget, maxpixels, pcbSessionRealTimeFOV.Width);
                            // The progress thread is started before the download and keeps running
                            // while MosaicBuilder is not null. Setting the builder to null after
                            // the fetch is what ends that thread.
                            FASTGlobals.FASTThreads.RealTimeFOVProgressBarHandler = new Thread(new ThreadStart(realTimeFOVProgressBarHandler));
                            FASTGlobals.FASTThreads.RealTimeFOVProgressBarHandler.Start();
                            FASTGlobals.FASTSession.MosaicBuilder.GetImage(FASTGlobals.FASTMyDocumentsPath + "/FAST/tmprealfov.fit");

                            // Waits in half-second steps until the builder reports that it has
                            // read the downloaded data.
                            while (FASTGlobals.FASTSession.MosaicBuilder.DataRead == false)
                            {
                                System.Threading.Thread.Sleep(500);
                            }

                            Stopwatch readDelete = new Stopwatch();
                            readDelete.Start();
                            FASTGlobals.FASTSession.SessionRealTimeFOVFetchForce = false;
                            // Deleting the temporary FITS file is retried every 500 ms. If it
                            // still exists after 15 s, a forced refetch is flagged and the image
                            // is not shown.
                            while (System.IO.File.Exists(FASTGlobals.FASTMyDocumentsPath + "/FAST/tmprealfov.fit"))
                            {
                                System.Threading.Thread.Sleep(500);
                                if (readDelete.ElapsedMilliseconds > 15000)
                                {
                                    FASTGlobals.FASTSession.SessionRealTimeFOVFetchForce = true;
                                    break;
                                }
                                try
                                {
                                    System.IO.File.Delete(FASTGlobals.FASTMyDocumentsPath + "/FAST/tmprealfov.fit");
                                }
                                catch { }
                            }
                            readDelete.Stop();

                            // This continue skips the display update and the clean-up below, so
                            // the builder is still set when the next poll replaces it.
                            if (FASTGlobals.FASTSession.SessionRealTimeFOVFetchForce) continue;

                            Func<int> resetDelegate = delegate ()
                            {
                                lblNoRealTimeFOVAvailable.Visible = false;
                                pcbSessionRealTimeFOV.SizeMode = PictureBoxSizeMode.CenterImage;
                                pcbSessionRealTimeFOV.Image = FASTGlobals.FASTSession.MosaicBuilder.SurveyImage;
                                pcbSessionRealTimeFOV.Invalidate();
                                return 0;
                            };

                            // The old coordinates are updated only after a successful fetch, so a
                            // failed fetch is tried again on the next poll.
                            oldra = FASTGlobals.FASTOptics.RATarget;
                            olddec = FASTGlobals.FASTOptics.DECTarget;
                            this.Invoke(resetDelegate);
                            FASTGlobals.FASTSession.MosaicBuilder = null;
                            FASTGlobals.FASTSession.SessionRealTimeFOVFetchForce = false;
                        }
                        catch
                        {
                            // Any failure drops the builder, which also stops the progress thread,
                            // and clears the force flag. The coordinates stay unchanged, so the
                            // fetch is retried.
                            FASTGlobals.FASTSession.MosaicBuilder = null;
                            FASTGlobals.FASTSession.SessionRealTimeFOVFetchForce = false;
                        }
                    }
                }
                else
                {
                    // Outside a session, the image is cleared and the sentinels are reset, so the
                    // next session fetches a fresh image.
                    Func<int> resetDelegate = delegate ()
                    {
                        if (pcbSessionRealTimeFOV.Image != null) pcbSessionRealTimeFOV.Image = null;
                        if (lblNoRealTimeFOVAvailable.Visible == false) lblNoRealTimeFOVAvailable.Visible = true;
                        oldra = -999;
                        olddec = -999;
                        return 0;
                    };
                    this.Invoke(resetDelegate);
                }
            }
        }

        /// <summary>
        /// While the builder exists, shows download progress as 100 × FetchStatus / TotalBytes, so
        /// 250000 of 1000000 bytes gives 25. The zoom buttons stay hidden during the download. Any
        /// exception from an update, such as the builder becoming null between the check and the
        /// read, ends the loop.
        /// </summary>
        private void realTimeFOVProgressBarHandler()
        {
            Func<int> resetDelegate;
            while (FASTGlobals.FASTSession.MosaicBuilder != null)
            {
                System.Threading.Thread.Sleep(FASTGlobals.FASTPollingFrequencies.RealTimeFOVProgressBarHandler);
                try
                {
                    resetDelegate = delegate ()
                    {
                        bpbRealTimeFOV.Visible = true;
                        pcbSessionRealTimeFOVZoomIn.Visible = false;
                        pcbSessionRealTimeFOVZoomOut.Visible = false;
                        bpbRealTimeFOV.Value = (int)Convert.ToInt16((100.0 * FASTGlobals.FASTSession.MosaicBuilder.FetchStatus / FASTGlobals.FASTSession.MosaicBuilder.TotalBytes));
                        bpbRealTimeFOV.Invalidate();
                        return 0;
                    };
                    this.Invoke(resetDelegate);
                }
                catch
                {
                    break;
                }
            }
            resetDelegate = delegate ()
            {
                // Making the picture box the parent lets the transparent backgrounds show the
                // image. Zoom out sits 3 px in from the bottom-right corner, with zoom in stacked
                // 3 px above it.
                pcbSessionRealTimeFOVZoomIn.Parent = pcbSessionRealTimeFOV;
                pcbSessionRealTimeFOVZoomOut.Parent = pcbSessionRealTimeFOV;
                pcbSessionRealTimeFOVZoomIn.BackColor = Color.Transparent;
                pcbSessionRealTimeFOVZoomOut.BackColor = Color.Transparent;
                pcbSessionRealTimeFOVZoomOut.Location = new Point(pcbSessionRealTimeFOV.Width - pcbSessionRealTimeFOVZoomOut.Width - 3, pcbSessionRealTimeFOV.Height - pcbSessionRealTimeFOVZoomOut.Height - 3);
                pcbSessionRealTimeFOVZoomIn.Location = new Point(pcbSessionRealTimeFOV.Width - pcbSessionRealTimeFOVZoomIn.Width - 3, pcbSessionRealTimeFOVZoomOut.Location.Y - pcbSessionRealTimeFOVZoomOut.Height - 3);
                pcbSessionRealTimeFOVZoomIn.Visible = true;
                pcbSessionRealTimeFOVZoomOut.Visible = true;
                bpbRealTimeFOV.Visible = false;
                return 0;
            };
            this.Invoke(resetDelegate);

        }

        /// <summary>
        /// Shows cooling progress as the share of the distance from StartTemperature to the
        /// setpoint that has been covered so far. It reads the ASCOM camera or the MaxIm DL camera,
        /// depending on InterfaceMaximDL.
        /// </summary>
        private void temperatureProgressBarHandler(double StartTemperature)
        {
            // After a one-second pause, the bar is reset to zero on the UI thread before polling
            // starts.
            System.Threading.Thread.Sleep(1000);
            Func<int> progressBarResetDelegate = delegate ()
            {
                bpbCoolingStatus.Value = 0;
                return 0;
            };
            this.Invoke(progressBarResetDelegate);
            while (FASTGlobals.Automation.IsCooling)
            {
                System.Threading.Thread.Sleep(FASTGlobals.FASTPollingFrequencies.TemperatureProgressBarHandler);
                progressBarResetDelegate = delegate ()
                {
                    try
                    {
                        // For example, starting at 20 with a setpoint of -10 and a current reading
                        // of 5 gives |5 - 20| / |-10 - 20| = 15 / 30, which is 50%. A setpoint
                        // equal to the start temperature divides by zero, and Convert.ToInt16
                        // rejects the result. That exception, like any other here, returns -1 and
                        // leaves the bar unchanged.
                        if (!FASTGlobals.FASTOptics.InterfaceMaximDL)
                            bpbCoolingStatus.Value =
                                (int)
                                Convert.ToInt16((100.0 * (Math.Abs(FASTGlobals.Automation.ASCOMCamera.CCDTemperature - StartTemperature) / (Math.Abs(FASTGlobals.Automation.ASCOMCamera.SetCCDTemperature - StartTemperature)))));
                        else
                            bpbCoolingStatus.Value =
                                (int)
                                Convert.ToInt16((100.0 * (Math.Abs(FASTGlobals.Automation.Camera.Temperature - StartTemperature) / (Math.Abs(FASTGlobals.Automation.Camera.TemperatureSetpoint - StartTemperature)))));
                        bpbCoolingStatus.Invalidate();

                        return 0;
                    }
                    catch
                    {
                        return -1;
                    }
                };
                this.Invoke(progressBarResetDelegate);
            }

            progressBarResetDelegate = delegate ()
            {
                // Once IsCooling turns false, the bar is set to 100 whatever temperature was
                // actually reached.
                bpbCoolingStatus.Value = 100;
                return 0;
            };
            this.Invoke(progressBarResetDelegate);
        }

        private void checkDomeShutterStatusChange()
        {
            // Slews to the target only when the shutter changes to open. Every state read is
            // stored, so each new opening counts as a change.
            ShutterState oldshutterstatus = FASTGlobals.Automation.ASCOMDome.ShutterStatus;
            while (true)
            {
                try
                {
                    System.Threading.Thread.Sleep(1000);
                    ShutterState currentshutterstatus = FASTGlobals.Automation.ASCOMDome.ShutterStatus;
                    if (currentshutterstatus != oldshutterstatus && currentshutterstatus == ShutterState.ShutterOpen)
                    {
                        oldshutterstatus = FASTGlobals.Automation.ASCOMDome.ShutterStatus;
                        Func<int> invokeActions = delegate ()
                        {
                            // The slew runs on the UI thread with ScriptActionRunning set around
                            // it. Exceptions from reading the dome or from the slew are swallowed,
                            // and polling goes on every second.
                            FASTGlobals.FASTScripting.ScriptActionRunning = true;
                            PcbSlewToTarget_Click(pcbSlewToTarget, null);
                            FASTGlobals.FASTScripting.ScriptActionRunning = false;
                            return 0;
                        };
                        this.Invoke(invokeActions);
                    }
                    oldshutterstatus = currentshutterstatus;
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Watchdog for a worker thread. If the thread is still alive after MaxTime milliseconds,
        /// checked in 500 ms steps, this method re-enables the given button in the disconnected
        /// colour. It then aborts the thread, waits a bounded time for it to end and logs its name.
        /// It returns at once if the thread finishes in time.
        /// </summary>
        private void checkIfThreadIsTakingTooLong(System.Threading.Thread RunningThread, int MaxTime, FASTCustomControls.FASTPSButton Button)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            while (sw.ElapsedMilliseconds < MaxTime)
            {
                if (!RunningThread.IsAlive) return;
                Thread.Sleep(500);
            }
            sw.Stop();
            Func<int> progressBarResetDelegate = delegate ()
            {
                Button.ForeColor = FASTGlobals.DisconnectedColor;
                Button.Enabled = true;
                return 0;
            };
            this.Invoke(progressBarResetDelegate);

            // The button is restored before the abort, so the user gets the control back even if
            // Join waits for the full timeout.
            RunningThread.Abort();
            RunningThread.Join(FASTGlobals.FASTPollingFrequencies.WaitTimeForConnectionToDevices);

            writelog(string.Format("> Thread {0} taking too long. It will be manually aborted", RunningThread.Name.ToUpper()));
        }
    }
}
