/*
 * Runs the form's background monitoring loops. Each loop repeats forever, sleeps for an interval
 * taken from FASTGlobals.FASTPollingFrequencies, and then refreshes controls, mostly through
 * Invoke so the work runs on the UI thread. The loops cover telescope coordinates and site
 * position, sidereal time with time to transit and altitude, the clock, device connection status,
 * and PHD2 or built-in guiding. The device loop fills FASTGlobals.DeviceStatus and calls
 * recoveryFromDeviceFailures when a running session loses a device. That method saves the session
 * with an added cooling row and writes a restart request. On startup,
 * checkIfResumeFromDeviceFailures reads the must-be-restarted file, reconnects, then reloads and
 * runs the session.
 */
using ASCOM.DriverAccess;
using FAST.FASTPHD2;
using FASTTools;
using Microsoft.WindowsAPICodePack.Shell;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ProgressBars.Basic;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Threading;
using System.Windows.Forms;
using Telegram.Bot;
using Telegram.Bot.Args;

namespace FAST
{
    #region FASTMain
    public partial class FASTMain : Form
    {

        #region updateinstantradec
        /// <summary>
        /// Endless loop that never returns. Each pass reads the telescope's RA and Dec and the site
        /// latitude and longitude, and writes them as two-digit fields into the digit displays. Any
        /// failure inside the delegate is swallowed, so the displays keep their previous text and
        /// the loop goes on.
        /// </summary>
        private void updateinstantradec()
        {

            while (true)
            {

                try
                {

                    // The sleep comes before the work, so the first values appear one polling
                    // interval after the loop starts.
                    Thread.Sleep(FASTGlobals.FASTPollingFrequencies.Updateinstantradec);
                    // The delegate returns an int only so that it can be passed to Invoke as a
                    // Func; the returned value is never read.
                    Func<int> action = delegate
                    {

                        try
                        {

                            Tools.DeclinationDDMMSS ddd = new Tools.DeclinationDDMMSS();
                            Tools.RightAscensionHHMMSS rrr = new Tools.RightAscensionHHMMSS();
                            // The declination is split into a sign and whole degrees, minutes and
                            // seconds, so the hemisphere can be shown apart from the magnitude.
                            ddd = FASTGlobals.Automation.Telescope.Declination.FASTConvertDECToDDMMSS();
                            // ASCOM reports RightAscension in hours. Multiplying by 15 turns it
                            // into degrees before conversion; for example, 5.5 h becomes 82.5°.
                            rrr = (FASTGlobals.Automation.Telescope.RightAscension * 15).FASTConvertRAToHHMMSS();
                            // Convert.ToInt16 rounds the seconds to the nearest whole number, with
                            // halves going to even. The result does not carry into the minutes
                            // field, so 59.6 s is shown as 60.
                            ddcCurrentRA.DigitText = rrr.HH.ToString("00") + ":" + rrr.MM.ToString("00") + ":" + Convert.ToInt16(rrr.SS).ToString("00");
                            // Math.Abs strips the minus from the degrees because lblDECSign shows
                            // the hemisphere. A Dec of -23.5° is shown as 23:30:00 with S.
                            ddcCurrentDEC.DigitText = Math.Abs(ddd.DD).ToString("00") + ":" + ddd.MM.ToString("00") + ":" + Convert.ToInt16(ddd.SS).ToString("00");
                            lblDECSign.Text = ddd.Sign == -1 ? "S" : "N";

                            Tools.DeclinationDDMMSS ddd1 = new Tools.DeclinationDDMMSS();
                            Tools.RightAscensionHHMMSS rrr1 = new Tools.RightAscensionHHMMSS();
                            // Latitude uses the same conversion as declination, since both are
                            // signed angles with N for positive and S for negative.
                            ddd1 = FASTGlobals.Automation.Telescope.SiteLatitude.FASTConvertDECToDDMMSS();
                            ddcLatitude.DigitText = Math.Abs(ddd1.DD).ToString("00") + ":" + ddd1.MM.ToString("00") + ":" + Convert.ToInt16(ddd1.SS).ToString("00");
                            lblLatitudeDirection.Text = ddd1.Sign == -1 ? "S" : "N";
                            // ASCOM SiteLongitude is in degrees, positive to the east. Its
                            // absolute value goes into the HH/MM/SS fields, which here hold
                            // degrees, minutes and seconds. The E/W label is chosen from the
                            // original sign, so -3.25° is shown as 03:15:00 W.
                            rrr1 = Math.Abs(FASTGlobals.Automation.Telescope.SiteLongitude).FASTConvertRAToDDMMSS();
                            ddcLongitude.DigitText = rrr1.HH.ToString("00") + ":" + rrr1.MM.ToString("00") + ":" + Convert.ToInt16(rrr1.SS).ToString("00");
                            lblLongitudeDirection.Text = FASTGlobals.Automation.Telescope.SiteLongitude < 0 ? "W" : "E";

                        }
                        catch { }

                        return 0;

                    };
                    // Invoke blocks this thread until the UI thread has run the delegate, so a
                    // slow UI cannot make updates pile up.
                    this.Invoke(action);

                }
                // If the form is closed... an exception is generated
                catch (Exception) { }

                // instant display loop

            }

        }
        #endregion

        #region updateLST
        /// <summary>
        /// Endless loop that shows local sidereal time, time to transit and current altitude. It
        /// follows the same sleep-then-Invoke pattern as updateinstantradec. Any exception is
        /// swallowed both inside and outside the delegate.
        /// </summary>
        private void updateLST()
        {
            while (true)
            {

                // Here the sleep is outside the try block, but it cannot throw for a valid
                // interval, so the loop still never ends.
                Thread.Sleep(FASTGlobals.FASTPollingFrequencies.UpdateLST);
                try
                {

                    Func<int> action = delegate
                    {

                        try
                        {

                            // Local sidereal time read from telescope
                            double dLST = FASTGlobals.Automation.Telescope.SiderealTime;

                            Tools.RightAscensionHHMMSS rrr = new Tools.RightAscensionHHMMSS();
                            // ASCOM SiderealTime is in hours; multiplying by 15 gives degrees for
                            // the conversion.
                            rrr = (dLST * 15).FASTConvertRAToHHMMSS();
                            ddcLST.DigitText = rrr.HH.ToString("00") + ":" + rrr.MM.ToString("00") + ":" + Convert.ToInt16(rrr.SS).ToString("00");

                            // TimeToTransit gets the LST in degrees. The telescope RA is also
                            // scaled to degrees, while RATarget is passed unscaled, so it must
                            // already be stored in degrees.
                            double dTTT = 0;
                            if (!chkTTTFromTarget.Checked)
                            {

                                // Time to transit calculated computed from the current telescope position (if chkeckbox is not ticked)
                                dTTT = FASTGlobals.Tools.TimeToTransit(dLST * 15, FASTGlobals.Automation.Telescope.RightAscension * 15);

                            }
                            else
                            {

                                // Time to transit calculated computed from the target position (if chkeckbox is ticked)
                                dTTT = FASTGlobals.Tools.TimeToTransit(dLST * 15, FASTGlobals.FASTOptics.RATarget);

                            }

                            Tools.RightAscensionHHMMSS rrr1 = new Tools.RightAscensionHHMMSS();
                            // The time to transit is scaled by 15 like the RA values, so it is
                            // treated as hours. A value of 2.25 becomes 33.75° and is shown as
                            // 02:15:00.
                            rrr1 = (dTTT * 15).FASTConvertRAToHHMMSS();
                            ddcTTT.DigitText = rrr1.HH.ToString("00") + ":" + rrr1.MM.ToString("00") + ":" + Convert.ToInt16(rrr1.SS).ToString("00");

                            Tools.DeclinationDDMMSS ddd = new Tools.DeclinationDDMMSS();
                            ddd = FASTGlobals.Automation.Telescope.Altitude.FASTConvertDECToDDMMSS();
                            // Altitude is shown with no hemisphere label or Math.Abs. A negative
                            // degree count is therefore printed by the "00" format with a leading
                            // minus, such as -05.
                            ddcCurrentAltitude.DigitText = ddd.DD.ToString("00") + ":" + ddd.MM.ToString("00") + ":" + Convert.ToInt16(ddd.SS).ToString("00");

                        }
                        catch { }

                        return 0;

                    };
                    this.Invoke(action);

                }
                // If the form is closed... an exception is generated
                catch (Exception) { }

            }

        }
        #endregion

        #region checkdevicesstatus
        /// <summary>
        /// Endless loop that keeps the four device indicators and FASTGlobals.DeviceStatus current.
        /// Outside a session, every indicator is set to offline. During a session, each device is
        /// probed in its own try block, so a failure in one device never stops the others from
        /// being checked. Afterwards the loop decides whether to give up or start a recovery.
        /// </summary>
        private void checkdevicesstatus()
        {

            // This functiosn checks every few seconds the connection status of the 
            // (1) camera, (2) mount, (3) focuser and (4) filter wheel

            while (true)
            {

                System.Threading.Thread.Sleep(FASTGlobals.FASTPollingFrequencies.Checkdevicesstatus);
                // Devices are probed only while a session runs; between sessions the indicators
                // are simply set to offline.
                if (!FASTGlobals.FASTSession.SessionRunning)
                {

                    // The PictureBox images are set through Invoke, as the other loops in this
                    // form do.
                    try
                    {
                        Invoke((MethodInvoker)delegate
                        {
                            pcbCameraStatus.BackgroundImage = FASTGlobals.DeviceStatusOffline;
                            pcbMountStatus.BackgroundImage = FASTGlobals.DeviceStatusOffline;
                            pcbFocuserStatus.BackgroundImage = FASTGlobals.DeviceStatusOffline;
                            pcbFilterWheelStatus.BackgroundImage = FASTGlobals.DeviceStatusOffline;
                        });
                    }
                    catch (Exception) { }
                }
                else
                {

                    try
                    {

                        // The indicator is set to online before the probe. The catch block sets it
                        // back to offline, so any exception leaves the camera shown as offline and
                        // recorded as OFFLINE.
                        pcbCameraStatus.BackgroundImage = FASTGlobals.DeviceStatusOnline;
                        if (!FASTGlobals.FASTOptics.InterfaceMaximDL) // No support needed if images are acquired by MaximDL
                        {

                            // Reading BinX serves only as a liveness probe; its value is not used.
                            // Any exception from the driver read sends control to the catch block.
                            short binX = FASTGlobals.Automation.ASCOMCamera.BinX;
                            FASTGlobals.DeviceStatus.Camera = FASTGlobals.Status.ONLINE;

                        }
                        else
                        {

                            // When MaximDL acquires images, the ASCOM camera is not queried; the
                            // CameraConnected flag decides instead. Throwing a bare exception
                            // reuses the same offline path as a real driver error.
                            if (FASTGlobals.Automation.CameraConnected)
                                FASTGlobals.DeviceStatus.Camera = FASTGlobals.Status.ONLINE;
                            else
                                throw new Exception();

                        }

                    }
                    catch (Exception ex)
                    {

                        // Every probe failure is traced, including the bare exceptions thrown
                        // deliberately for a disconnected device.
                        Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                        pcbCameraStatus.BackgroundImage = FASTGlobals.DeviceStatusOffline;
                        FASTGlobals.DeviceStatus.Camera = FASTGlobals.Status.OFFLINE;
                    }

                    // Mount
                    try
                    {

                        pcbMountStatus.BackgroundImage = FASTGlobals.DeviceStatusOnline;
                        // A mount that reports Connected false is sent to the shared catch block
                        // by the throw below, so both cases get the same offline handling.
                        if (FASTGlobals.Automation.Telescope.Connected)
                        {

                            FASTGlobals.DeviceStatus.Mount = FASTGlobals.Status.ONLINE;

                        }

                        else
                        {

                            throw new Exception();

                        }

                    }

                    catch (Exception ex)
                    {

                        Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                        pcbMountStatus.BackgroundImage = FASTGlobals.DeviceStatusOffline;
                        FASTGlobals.DeviceStatus.Mount = FASTGlobals.Status.OFFLINE;

                    }

                    // Focuser
                    try
                    {

                        pcbFocuserStatus.BackgroundImage = FASTGlobals.DeviceStatusOnline;
                        // A missing focuser counts as online only when the session is set up with
                        // NoFocuser. If the object is null without that setting, reading Connected
                        // throws and the catch marks the focuser offline.
                        if (FASTGlobals.Automation.ASCOMFocuser == null && FASTGlobals.FASTSession.NoFocuser)
                        {

                            FASTGlobals.DeviceStatus.Focuser = FASTGlobals.Status.ONLINE;

                        }
                        else
                        {

                            if (FASTGlobals.Automation.ASCOMFocuser.Connected)
                            {

                                FASTGlobals.DeviceStatus.Focuser = FASTGlobals.Status.ONLINE;

                            }
                            else
                            {

                                throw new Exception();

                            }

                        }

                    }
                    catch (Exception ex)
                    {

                        Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                        pcbFocuserStatus.BackgroundImage = FASTGlobals.DeviceStatusOffline;
                        FASTGlobals.DeviceStatus.Focuser = FASTGlobals.Status.OFFLINE;

                    }

                    // Filter wheel
                    try
                    {

                        pcbFilterWheelStatus.BackgroundImage = FASTGlobals.DeviceStatusOnline;
                        // A missing filter wheel is accepted when the session has NoFilterWheel or
                        // when MaximDL handles imaging. A null wheel in any other case fails on
                        // Connected and is marked offline.
                        if (FASTGlobals.Automation.ASCOMFilterWheel == null && (FASTGlobals.FASTSession.NoFilterWheel || FASTGlobals.FASTOptics.InterfaceMaximDL))
                        {

                            FASTGlobals.DeviceStatus.FilterWheel = FASTGlobals.Status.ONLINE;

                        }
                        else
                        {

                            if (FASTGlobals.Automation.ASCOMFilterWheel.Connected)
                            {

                                FASTGlobals.DeviceStatus.FilterWheel = FASTGlobals.Status.ONLINE;

                            }
                            else
                            {

                                throw new Exception();

                            }
                        }

                    }
                    catch (Exception ex)
                    {

                        Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                        pcbFilterWheelStatus.BackgroundImage = FASTGlobals.DeviceStatusOffline;
                        FASTGlobals.DeviceStatus.FilterWheel = FASTGlobals.Status.OFFLINE;

                    }
                    // If any device is offline, the software has to attempt to recover the session from a failure


                    if (FASTGlobals.RecoveryTrials > 5) // Data consistency -- don't want to end up in a loop of recoveries!
                    {
                        writelog("> Max. number of attempts reached for this session. FAST will try to shut everything down", false, false);
                        finalizeSession();
                    }
                    // A recovery starts only if at least one device is OFFLINE, no recovery is
                    // already in progress and the session is still running. The IsRecovering flag
                    // is not set in this loop.
                    if ((FASTGlobals.DeviceStatus.Mount == FASTGlobals.Status.OFFLINE || FASTGlobals.DeviceStatus.Camera == FASTGlobals.Status.OFFLINE || FASTGlobals.DeviceStatus.Focuser == FASTGlobals.Status.OFFLINE || FASTGlobals.DeviceStatus.FilterWheel == FASTGlobals.Status.OFFLINE) && !FASTGlobals.IsRecovering && FASTGlobals.FASTSession.SessionRunning == true)
                    {

                        if (FASTGlobals.DeviceStatus.Mount == FASTGlobals.Status.OFFLINE)
                            writelog("> Mount: OFFLINE", false, false);


                        if (FASTGlobals.DeviceStatus.Camera == FASTGlobals.Status.OFFLINE)
                            writelog("> Camera: OFFLINE", false, false);

                        if (FASTGlobals.DeviceStatus.Focuser == FASTGlobals.Status.OFFLINE)
                            writelog("> Focuser: OFFLINE", false, false);

                        if (FASTGlobals.DeviceStatus.FilterWheel == FASTGlobals.Status.OFFLINE)
                            writelog("> Filter wheel: OFFLINE", false, false);

                        writelog(string.Format("> FAST Guardian has been noticed for main application restart", FASTGlobals.RecoveryTrials), false, false);
                        // The loop pauses 5 s and then runs the recovery on this same thread, so
                        // no further status checks happen until recoveryFromDeviceFailures
                        // returns.
                        System.Threading.Thread.Sleep(5000);
                        recoveryFromDeviceFailures();

                    }

                }

            }

        }
        #endregion

        #region recoveryFromDeviceFailures
        /// <summary>
        /// Prepares a restart after a device failure. On the UI thread it refreshes the grid and
        /// inserts a cooling step at the top. It then saves the session, removes the alive file and
        /// writes the restart request. A failure at any step sets RecoveryStatus to FAILED.
        /// </summary>
        private void recoveryFromDeviceFailures()
        {

            // Software is re-tarted
            try
            {

                Func<int> action = delegate
                {
                    try
                    {


                        // The grid is refreshed before the insert, so the cooling row lands ahead
                        // of the step that was aborted.
                        updatedatagridviewafteresume();

                        // At this stage, session is still running but connection to the mount has been lost. Session has been paused
                        // so the current selection in the datagridview is the first one. We need to add a cooling scripting command.
                        // The target temperature is read from the OS (onboard sensor).
                        // After the cooling scripting command, the aborted one is added so the next executed is still the aborted.

                        int i = (int)Convert.ToDouble(StringExtensions.FASTReplaceDecSep(string.Format("{0}{1}", lblOSTemperatureSign.Text, ddcOSTemperature.DigitText)));
                        // The setpoint i joins the temperature sign label and the digit text,
                        // normalises the decimal separator and parses the result. The int cast
                        // then truncates toward zero, so "-" with "12.7" gives -12. The row goes
                        // in at index 0 with a 1×1 bitmap in its image cell.
                        dgvSession.Rows.Insert(0, new Bitmap(1, 1), "Cooling", "0", "0", "Light", "0", "0", "false", "1", "false", "0", i, "0");

                        // Session is automatically saved before another item is added
                        FASTGlobals.FeedbackEventArgs e2 = new FASTGlobals.FeedbackEventArgs();
                        // SourceCall marks the save as coming from recovery, so the click handler
                        // can tell it apart from a user click.
                        e2.SourceCall = "FromRecovery";
                        tsbSaveSession_Click(tsbSaveSession, e2);

                        // Errors cleaned up before continuing
                        if (File.Exists(string.Format("{0}\\{1}", FASTGlobals.FASTMyDocumentsPath1, FASTGlobals.FASTGuardian.FASTAliveFilename)))
                            File.Delete(string.Format("{0}\\{1}", FASTGlobals.FASTMyDocumentsPath1, FASTGlobals.FASTGuardian.FASTAliveFilename));

                        writeRequestForRestartFile();

                        return 0;

                    }
                    catch (Exception ex)
                    {

                        // In case of an exception, -1 is returned
                        Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                        // The delegate catches its own exceptions, so it reports failure as -1.
                        // The caller turns that value back into an exception.
                        return -1;

                    }

                };
                // Returned value is read
                if ((int)this.Invoke(action) == -1)
                    throw new Exception("Recovery failed");

            }
            catch (Exception ex)
            {

                // Recovery process is flagged as failed
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                // FASTException is cleared at the same time, so no stale exception stays attached
                // to the failed recovery.
                FASTGlobals.RecoveryStatus = FASTGlobals.RecoveryStatuses.FAILED;
                FASTGlobals.FASTException = null;

            }

        }
        #endregion

        #region checkIfResumeFromDeviceFailures
        /// <summary>
        /// Resumes a session after a restart caused by a device failure. If the must-be-restarted
        /// file exists, the method reconnects all devices, waits, checks that every connect button
        /// shows the connected colour, and then loads and runs the stored session. Otherwise it
        /// returns without doing anything.
        /// </summary>
        private void checkIfResumeFromDeviceFailures()
        {

            try
            {

                // With no request file present, this is a normal start and nothing is logged.
                if (!File.Exists(string.Format("{0}\\{1}", FASTGlobals.FASTMyDocumentsPath1, FASTGlobals.FASTGuardian.FASTMustBeRestartedFilename)))
                    return;
                writelog("> Starting recovery from device failures", false, false);
                // The file holds the full path of the last session. It is deleted before
                // reconnecting, so a resume that fails is not tried again on the next start.
                string lastSession = File.ReadAllText(string.Format("{0}\\{1}", FASTGlobals.FASTMyDocumentsPath1, FASTGlobals.FASTGuardian.FASTMustBeRestartedFilename));
                File.Delete(string.Format("{0}\\{1}", FASTGlobals.FASTMyDocumentsPath1, FASTGlobals.FASTGuardian.FASTMustBeRestartedFilename));
                FASTGlobals.FeedbackEventArgs e2 = new FASTGlobals.FeedbackEventArgs();
                e2.SourceCall = "FromRecovery";
                // The connect handler is called directly with FromRecovery arguments, just as a
                // toolbar click would call it.
                tsbConnect_Click(tsbConnect, e2);
                writelog("> Checking if everything is ready", false, false);
                // Waits ten activation-poll periods so the connections started by tsbConnect_Click
                // have time to finish before the button colours are checked. This runs on the UI
                // thread (FASTMain_Load), where the connect threads set the buttons through Invoke,
                // so the wait keeps handling messages.
                for (DateTime until = DateTime.Now.AddMilliseconds(10 * FASTGlobals.FASTPollingFrequencies.CheckForFeatureActivation); DateTime.Now < until; Thread.Sleep(50)) Application.DoEvents();
                // Success is judged by the ForeColor of the five connect buttons. This includes
                // PHD2, which the device-status loop does not check.
                if (tsbConnectCamera.ForeColor != FASTGlobals.ConnectedColor ||
                    tsbConnectMount.ForeColor != FASTGlobals.ConnectedColor ||
                    tsbConnectPHD2.ForeColor != FASTGlobals.ConnectedColor ||
                    tsbConnectFocuser.ForeColor != FASTGlobals.ConnectedColor ||
                    tsbConnectFilterWheel.ForeColor != FASTGlobals.ConnectedColor)
                {

                    writelog("> Recovery failed. Not all the devices are connected", false, false);

                    return;

                }
                // The stored path is split into the session name and folder. For example,
                // dir\night1.ses gives the name night1 and the path dir. Both the text boxes and
                // FASTGlobals.FASTSession are updated.
                txtSessionName.Text = Path.GetFileNameWithoutExtension(lastSession);
                FASTGlobals.FASTSession.SessionName = txtSessionName.Text;
                txtSessionPath.Text = Path.GetDirectoryName(lastSession);
                FASTGlobals.FASTSession.SessionPath = txtSessionPath.Text;
                // Loading must come before executing, because execution runs the session that the
                // load just put into the grid.
                tsbLoadSession_Click(tsbLoadSession, e2);
                tsbExecuteSession_Click(tsbExecuteSession, e2);

            }
            catch (Exception ex)
            {

                // Recovery process is flagged as failed
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                FASTGlobals.RecoveryStatus = FASTGlobals.RecoveryStatuses.FAILED;
                FASTGlobals.FASTException = null;

            }

        }
        #endregion

        #region updateCurrentTime
        /// <summary>
        /// Endless loop that writes the wall-clock time as HH:MM:SS. Unlike the other display
        /// loops, errors here are traced rather than silently swallowed.
        /// </summary>
        private void updateCurrentTime()
        {

            while (true)
            {

                Thread.Sleep(FASTGlobals.FASTPollingFrequencies.UpdateCurrentTime);
                try
                {

                    ddcCurrentTime.DigitText = string.Format("{0}:{1}:{2}", DateTime.Now.Hour.ToString("00"), DateTime.Now.Minute.ToString("00"), DateTime.Now.Second.ToString("00"));

                }
                catch (Exception ex)
                {

                    Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);

                }

            }

        }
        #endregion

        /// <summary>
        /// Watches guiding while exposures run. With orchestrated PHD2, it counts StarLost events
        /// and aborts once they reach a limit. It also logs each guide step and keeps the RA and
        /// DEC RMS and the SNR spread up to date. With built-in autoguiding, it restarts the
        /// session after a guiding error. It ends only through the return or the break below.
        /// </summary>
        private void checkForStarLost()
        {

            FASTGlobals.PHD2.StarLostEvents = 0;
            FASTGlobals.PHD2.GuideResponses = new List<PHD2.PHD2ResponseClass>();
            // A starting timestamp of -1 lets the first pass process every stored event with a
            // timestamp above -1.
            FASTGlobals.PHD2.StartingTimeStamp = -1;
            if (FASTGlobals.PHD2.FASTIsOrchestrated)
                FASTGlobals.PHD2.PHD2Object.GuidingLog = new List<PHD2.PHD2Response>();
            // starLostCount numbers consecutive StarLost notifications and goes back to zero on
            // each GuideStep.
            int starLostCount = 0;


            while (true)
            {

                System.Threading.Thread.Sleep(FASTGlobals.FASTPollingFrequencies.CheckForStarLost);
                // Guiding is examined only while an exposure is in progress within a running
                // session. Otherwise the pass just sleeps again.
                if (FASTGlobals.IsExposing && FASTGlobals.FASTSession.SessionRunning)
                {

                    if (FASTGlobals.PHD2.FASTIsOrchestrated)
                    {

                        // Pending PHD2 messages are fetched and parsed into a list of event
                        // objects. A null list or a null entry causes the whole batch to be
                        // skipped.
                        List<PHD2.PHD2ResponseClass> lpccStar = FASTGlobals.PHD2.PHD2Object.ParseJson<PHD2.PHD2ResponseClass>(FASTGlobals.PHD2.PHD2Object.GetMessageNew());
                        if (lpccStar == null)
                        {

                            // It never happens. PHD2 is sending messages at least every three seconds
                            // However, better safe than sorry
                            continue;

                        }

                        if (lpccStar.Where(r => r == null).ToList().Count > 0)
                        {

                            // It never happens. PHD2 is sending messages at least every three seconds
                            // However, better safe than sorry
                            continue;

                        }

                        // The counter grows by the number of StarLost events in the batch only
                        // while it is below MaxStarLostEvents. With a maximum of 3 and one event
                        // per batch, the counter becomes 1, 2 and 3, and the fourth batch aborts.
                        // Any batch with no StarLost event resets the counter to 0.
                        if (lpccStar.Where(r => r.Event == "StarLost").Count() > 0)
                        {

                            if (FASTGlobals.PHD2.StarLostEvents < FASTGlobals.PHD2.MaxStarLostEvents)
                                FASTGlobals.PHD2.StarLostEvents += lpccStar.Where(r => r.Event == "StarLost").Count();
                            else
                            {

                                // The hard abort flag and the PHDFINDSTARFAILURE exit status are
                                // set, and the return ends this monitoring for the rest of the
                                // call.
                                FASTGlobals.FASTSession.HardAbortReceived = true;
                                writelog("> Session aborted. Guiding star has been lost", false, false);
                                FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage("*** SESSION ABORTED: PHD2 STAR LOST MAX EVENTS REACHED ***", FASTGlobals.TelegramMessagePriority.GUIDERMESSAGES);
                                Thread.Sleep(500);
                                FASTGlobals.FASTSession.SessionExitStatus = FASTGlobals.SessionExitCodes.PHDFINDSTARFAILURE;

                                return;

                            }

                        }
                        else
                        {

                            // A batch with no StarLost resets the counter and marks PHD2 as online
                            // in the UI.
                            FASTGlobals.PHD2.StarLostEvents = 0;

                            Func<int> action = delegate
                            {
                                pcbPHD2Status.BackgroundImage = FASTGlobals.DeviceStatusOnline;
                                return 0;
                            };
                            this.Invoke(action);

                        }

                        // GuideResponses grows over the whole call and is never trimmed here. Only
                        // GuideStep and StarLost events are kept, sorted by Timestamp, so the
                        // statistics below cover every guide step seen since the method started.
                        FASTGlobals.PHD2.GuideResponses.AddRange(lpccStar);
                        FASTGlobals.PHD2.GuideResponses = FASTGlobals.PHD2.GuideResponses.Where(gr => gr.Event == "GuideStep" || gr.Event == "StarLost").OrderBy(gr1 => gr1.Timestamp).ToList();
                        if (FASTGlobals.PHD2.GuideResponses.Count == 0)
                        {

                            // It never happens. PHD2 is sending messages at least every three seconds
                            // However, better safe than sorry
                            continue;

                        }
                        // Only events newer than the last batch's final timestamp are logged, so
                        // each event is written and notified once.
                        foreach (PHD2.PHD2ResponseClass card in FASTGlobals.PHD2.GuideResponses.Where(gr => gr.Timestamp > FASTGlobals.PHD2.StartingTimeStamp).ToList())
                        {

                            if (card.Event == "GuideStep")
                            {

                                // The distance is compared by its size with Math.Abs, so
                                // distances above the threshold in either direction
                                // count as exceeded.
                                bool distanceExceeded = Math.Abs(card.RADistanceRaw) > FASTGlobals.PHD2.DistanceForNotification || Math.Abs(card.DECDistanceRaw) > FASTGlobals.PHD2.DistanceForNotification;

                                // The arrows show pulse direction: East is →, anything else is ←;
                                // South is ↓, anything else is ↑. Frame numbers are padded to four
                                // digits.
                                string msg = string.Format("> #: {6} | SNR: {1} | RA Imp.: {2}ms{3} | Imp. DEC: {4}ms{5}", FASTGlobals.Timestamp1, card.SNR.FASTToStringRounded(2, "000.00"), ((int)card.RADuration).ToString("0000"), card.RADirection == "East" ? "→" : "←", ((int)card.DECDuration).ToString("0000"), card.DECDirection == "South" ? "↓" : "↑", card.Frame.ToString("0000"));
                                writeFASTAutoGuidingLog(msg, false, distanceExceeded, false);

                                string msg1 = string.Format("> #: {3} | ΔRA {1}px | ΔDEC {2}px", FASTGlobals.Timestamp1, card.RADistanceRaw.FASTToStringRounded(2, "00.00"), card.DECDistanceRaw.FASTToStringRounded(2, "00.00"), card.Frame.ToString("0000"));
                                writeFASTAutoGuidingLog(msg1, false, distanceExceeded, false);

                                // Distance above the maximum allowed raises a notification
                                if (distanceExceeded)
                                {

                                    // A Telegram alert is sent for every guide step that exceeds
                                    // the threshold, not just once per batch.
                                    FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage("*** AUTOGUIDING SWINGING TOO MUCH ***", FASTGlobals.TelegramMessagePriority.GUIDERMESSAGES);

                                }

                                // PHD2 guiding log is built
                                PHD2.PHD2Response ppr = new PHD2.PHD2Response();
                                ppr.SNR = card.SNR;
                                ppr.dx = card.dx;
                                ppr.dy = card.dy;
                                FASTGlobals.PHD2.PHD2Object.GuidingLog.Add(ppr);
                                starLostCount = 0;

                            }
                            if (card.Event == "StarLost")
                            {

                                // The log and the Telegram message show the same number, starting
                                // at 0 after a guide step. The post-increment then raises the
                                // count for the next event.
                                writeFASTAutoGuidingLog(string.Format("> STAR LOST EVENT # {1}", FASTGlobals.Timestamp1, starLostCount), false, true, false);
                                FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("*** STAR LOST EVENT # {0} ***", starLostCount++.ToString()), FASTGlobals.TelegramMessagePriority.GUIDERMESSAGES);

                            }

                        }
                        // The list is sorted and non-empty (checked above), so its last element
                        // has the newest timestamp. That timestamp becomes the cut-off for the
                        // next pass.
                        FASTGlobals.PHD2.StartingTimeStamp = FASTGlobals.PHD2.GuideResponses[FASTGlobals.PHD2.GuideResponses.Count - 1].Timestamp;
                        if (FASTGlobals.PHD2.GuideResponses == null)
                        {

                            // It never happens. PHD2 is sending messages at least every three seconds
                            // However, better safe than sorry
                            continue;

                        }
                        // At least two guide steps are needed, because the spread below divides by
                        // Count - 1.
                        if (FASTGlobals.PHD2.GuideResponses.Where(gr => gr.Event == "GuideStep").ToList().Count <= 1)
                        {

                            // It never happens. PHD2 is sending messages at least every three seconds
                            // However, better safe than sorry
                            continue;

                        }

                        // The RMS is the square root of the mean of squared distances. RA
                        // distances of 0.3 and -0.4 give (0.09 + 0.16) / 2 = 0.125, and the square
                        // root of that is about 0.354 px.
                        double SNR = 0;
                        double Var = 0;
                        double Count = 0;
                        double rmsRA = 0;
                        double rmsDEC = 0;
                        foreach (PHD2.PHD2ResponseClass card in FASTGlobals.PHD2.GuideResponses.Where(gr => gr.Event == "GuideStep").ToList())
                        {

                            SNR += card.SNR;
                            Count++;
                            rmsRA += card.RADistanceRaw * card.RADistanceRaw;
                            rmsDEC += card.DECDistanceRaw * card.DECDistanceRaw;

                        }
                        rmsRA /= Count;
                        rmsDEC /= Count;
                        rmsRA = Math.Sqrt(rmsRA);
                        rmsDEC = Math.Sqrt(rmsDEC);
                        FASTGlobals.FASTSession.RMSRA = rmsRA;
                        FASTGlobals.FASTSession.RMSDEC = rmsDEC;
                        try
                        {

                            Func<int> action = delegate
                            {
                                lblRMSRAValue.Text = Math.Round(rmsRA, 2).FASTToString();
                                lblRMSDECValue.Text = Math.Round(rmsDEC, 2).FASTToString();
                                return 0;
                            };
                            this.Invoke(action);

                        }
                        catch { }
                        // SNR is turned into a mean. Var then becomes the sample standard
                        // deviation, divided by n - 1, even though its name suggests a variance.
                        SNR /= Count;
                        foreach (PHD2.PHD2ResponseClass card in FASTGlobals.PHD2.GuideResponses.Where(gr => gr.Event == "GuideStep").ToList())
                            Var += (card.SNR - SNR) * (card.SNR - SNR);
                        Var /= (Count - 1);
                        Var = Math.Sqrt(Var);
                        double lastSNR = FASTGlobals.PHD2.GuideResponses.Where(gr => gr.Event == "GuideStep").ToList()[FASTGlobals.PHD2.GuideResponses.Where(gr => gr.Event == "GuideStep").ToList().Count - 1].SNR;
                        // An alert fires when the newest SNR falls more than four standard
                        // deviations below the mean, and that mean includes the newest value. For
                        // example, a mean of 20, σ of 1.5 and a last SNR of 13.5 give 6.5 > 6, so
                        // the alert fires.
                        if (SNR - lastSNR > 4 * Var)
                        {

                            writeFASTAutoGuidingLog(string.Format("> STAR IS GETTING DIMMER", FASTGlobals.Timestamp1, starLostCount), false, true, false);
                            FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage("*** STAR IS GETTING DIMMER ***", FASTGlobals.TelegramMessagePriority.GUIDERMESSAGES);
                        }

                    }
                    else if (FASTGlobals.FASTAutoGuiding.FASTGuidingOn)
                    {

                        if (FASTGlobals.FASTSession.SessionRunning)
                        {

                            // With built-in autoguiding, a stopped guider together with
                            // AutoGuidingError means the guide star was lost. The session is
                            // hard-aborted and then run again.
                            if (!FASTGlobals.FASTAutoGuiding.AutoGuidingIsRunning)
                            {

                                // If AutoGuiding process is not running anymore, a guiding error occurred
                                if (FASTGlobals.FASTAutoGuiding.AutoGuidingError)
                                {

                                    // It stops the session overriding the parameter, session waits until is stopped
                                    FASTGlobals.FASTSession.HardAbortReceived = true;
                                    writelog("> Session re-starting. Guiding star has been lost", false, false);
                                    FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage("*** SESSION RESTARTING: FAST AUTOGUIDING STAR LOST MAX EVENTS REACHED ***", FASTGlobals.TelegramMessagePriority.GUIDERMESSAGES);
                                    Thread.Sleep(500);
                                    // This thread polls every 500 ms until the aborted session has
                                    // fully stopped, and only then starts the session again.
                                    while (FASTGlobals.FASTSession.SessionRunning)
                                        Thread.Sleep(500);

                                    Func<int> action = delegate
                                    {

                                        // Session has been aborted and exited, but not paused
                                        // After the session exits we need to resume the session
                                        FASTGlobals.FeedbackEventArgs e2 = new FASTGlobals.FeedbackEventArgs();
                                        e2.SourceCall = "FromRecovery";
                                        tsbExecuteSession_Click(tsbExecuteSession, e2);
                                        return 0;

                                    };
                                    this.Invoke(action);
                                    // The break ends this method after the restart is requested,
                                    // so no further guiding checks run from this call.
                                    break;

                                }

                            }

                        }

                    }

                }

            }

        }

    }
    #endregion
}
