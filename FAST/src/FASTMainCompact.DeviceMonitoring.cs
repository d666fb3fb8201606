/*
 * Runs the form's background polling loops and its device-failure recovery. Each loop method never
 * returns: it sleeps for its interval from FASTPollingFrequencies, reads the mount or devices
 * through FASTGlobals.Automation, and either refreshes dashboard controls (mostly through Invoke,
 * onto the UI thread) or acts on the hardware. checkForLimits stops tracking outside a session
 * when the position fails the altitude check. checkdevicesstatus probes the four devices during a
 * session, records ONLINE/OFFLINE in FASTGlobals.DeviceStatus, and calls
 * recoveryFromDeviceFailures, which saves the session and writes a restart request.
 * checkIfResumeFromDeviceFailures later reads a restart marker file, reconnects, reloads that
 * session and executes it.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using lib = FASTTools;
using ASCOM.Utilities.Interfaces;
using Recognition;
using ProgressBars;

namespace FAST
{
    public partial class FASTMainCompact : Form
    {
        #region Threads for time and limits control

        /// <summary>
        /// Infinite loop that turns off mount tracking when no session is running and the position
        /// fails the altitude-limit test. Times and right ascension come from the mount in hours
        /// and are multiplied by 15 to get degrees (15 degrees per hour), so an RA of 2.5 h is
        /// passed as 37.5 degrees. Tracking is switched off only when CheckIfRising returns true
        /// and CheckLimits returns false.
        /// </summary>
        private void checkForLimits()
        {
            while (true)
            {
                // The sleep sits at the top of the loop, so every continue below still waits a
                // full interval before the next check instead of spinning.
                System.Threading.Thread.Sleep(FASTGlobals.FASTPollingFrequencies.CheckForLimits);                
                try
                {
                    // A limit of 0 turns the whole check off.
                    if (FASTGlobals.RAAltitudeLimit == 0)
                        continue;
                    // No decision is made while the mount is moving, because its coordinates are
                    // not yet final.
                    if (FASTGlobals.Automation.Telescope.Slewing)
                        continue;
                    // While a session runs, tracking is left to the session, so this loop only
                    // acts when the mount is idle.
                    if (!FASTGlobals.FASTSession.SessionRunning)
                    {
                        if (FASTGlobals.Automation.Telescope.Tracking)
                        {
                            if (FASTGlobals.Tools.CheckIfRising(FASTGlobals.Automation.Telescope.SiderealTime * 15,
                            FASTGlobals.Automation.Telescope.RightAscension * 15, FASTGlobals.Automation.Telescope.Declination,
                            FASTGlobals.Automation.Telescope.SiteLatitude, FASTGlobals.Automation.Telescope.SiteLongitude))
                            {
                                if (!FASTGlobals.Tools.CheckLimits(FASTGlobals.Automation.Telescope.SiderealTime * 15,
                                FASTGlobals.Automation.Telescope.RightAscension * 15, FASTGlobals.Automation.Telescope.Declination,
                                FASTGlobals.RAAltitudeLimit,
                                FASTGlobals.Automation.Telescope.SiteLatitude, FASTGlobals.Automation.Telescope.SiteLongitude))
                                {
                                    // Writing Tracking = false is sent straight to the mount
                                    // driver, and the message is logged once for each pass that
                                    // finds the limit exceeded.
                                    writelog("> Limits reached. Stop tracking", false);
                                    FASTGlobals.Automation.Telescope.Tracking = false;
                                }
                            }

                        }
                    }
                }
                catch (Exception ex)
                {
                    // Driver errors are traced and the loop keeps going, so one failed read only
                    // skips one pass.
                    lib.Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                }
            }
        }

        /// <summary>
        /// Obviously updates the coordinates and the dashboard.
        /// </summary>
        private void updateinstantradec()
        {
            while (true)
            {
                try
                {
                    System.Threading.Thread.Sleep(FASTGlobals.FASTPollingFrequencies.Updateinstantradec);
                    // All reads and control writes sit inside one delegate, which Invoke runs on
                    // the UI thread. Func<int> and the 0 it returns only give Invoke a delegate
                    // type. The inner catch drops any error, so the display keeps its previous
                    // values when a driver read fails.
                    Func<int> del = delegate
                    {
                        try
                        {
                            lib.Tools.DeclinationDDMMSS dec = new lib.Tools.DeclinationDDMMSS();
                            lib.Tools.RightAscensionHHMMSS ra = new lib.Tools.RightAscensionHHMMSS();
                            // Declination is shown as absolute degrees, with the hemisphere in
                            // lblDECSign from the sign field. A value of -23.5 degrees therefore
                            // appears as 23 degrees and S.
                            dec = FASTGlobals.Automation.Telescope.Declination.FASTConvertDECToDDMMSS();
                            // RA is converted from hours to degrees before formatting: 5.5 h is
                            // passed as 82.5 degrees. Convert.ToInt16 rounds seconds to the
                            // nearest whole number instead of truncating them.
                            ra = (FASTGlobals.Automation.Telescope.RightAscension * 15).FASTConvertRAToHHMMSS();
                            ddcCurrentRA.DigitText = ra.HH.ToString("00") + ":" + ra.MM.ToString("00") + ":" + Convert.ToInt16(ra.SS).ToString("00");
                            ddcCurrentDEC.DigitText = Math.Abs(dec.DD).ToString("00") + ":" + dec.MM.ToString("00") + ":" + Convert.ToInt16(dec.SS).ToString("00");
                            lblDECSign.Text = dec.Sign == -1 ? "S" : "N";

                            lib.Tools.DeclinationDDMMSS latitude = new lib.Tools.DeclinationDDMMSS();
                            latitude = FASTGlobals.Automation.Telescope.SiteLatitude.FASTConvertDECToDDMMSS();
                            ddcLatitude.DigitText = Math.Abs(latitude.DD).ToString("00") + ":" + latitude.MM.ToString("00") + ":" + Convert.ToInt16(latitude.SS).ToString("00");
                            lblLatitudeDirection.Text = latitude.Sign == -1 ? "S" : "N";

                            lib.Tools.RightAscensionHHMMSS longitude = new lib.Tools.RightAscensionHHMMSS();
                            // Longitude is made absolute before it is formatted with the RA-style
                            // converter. East or west is then taken from the sign of the raw
                            // value, with negative meaning W.
                            longitude = Math.Abs(FASTGlobals.Automation.Telescope.SiteLongitude).FASTConvertRAToDDMMSS();
                            ddcLongitude.DigitText = longitude.HH.ToString("00") + ":" + longitude.MM.ToString("00") + ":" + Convert.ToInt16(longitude.SS).ToString("00");                            
                            lblLongitudeDirection.Text = FASTGlobals.Automation.Telescope.SiteLongitude < 0 ? "W" : "E";
                        }
                        catch { }
                        return 0;
                    };

                    // Invoke blocks this thread until the UI thread has run the delegate. It
                    // throws if the form has no handle or has been disposed, and the outer catch
                    // swallows that so the loop survives.
                    Invoke(del);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Infinite loop that refreshes local sidereal time, time to transit and altitude on the
        /// dashboard, all inside one Invoke on the UI thread.
        /// </summary>
        private void updateLST()
        {
            while (true)
            {
                System.Threading.Thread.Sleep(FASTGlobals.FASTPollingFrequencies.UpdateLST);
                try
                {
                    Func<int> del = delegate
                    {
                        try
                        {
                            double lst = FASTGlobals.Automation.Telescope.SiderealTime;
                            lib.Tools.RightAscensionHHMMSS lstHH = new lib.Tools.RightAscensionHHMMSS();
                            // Sidereal time arrives in hours and is scaled to degrees, because the
                            // converter takes degrees.
                            lstHH = (lst * 15).FASTConvertRAToHHMMSS();
                            ddcLST.DigitText = lstHH.HH.ToString("00") + ":" + lstHH.MM.ToString("00") + ":" + Convert.ToInt16(lstHH.SS).ToString("00");

                            double ttt = 0;
                            // The checkbox picks the RA used for time to transit. The mount's RA
                            // is scaled from hours to degrees, while FASTOptics.RATarget is passed
                            // unscaled.
                            if (!chkTTTFromTarget.Checked)
                                ttt = FASTGlobals.Tools.TimeToTransit(lst * 15, FASTGlobals.Automation.Telescope.RightAscension * 15);
                            else
                                ttt = FASTGlobals.Tools.TimeToTransit(lst * 15, FASTGlobals.FASTOptics.RATarget);

                            lib.Tools.RightAscensionHHMMSS tttHH = new lib.Tools.RightAscensionHHMMSS();
                            // The TimeToTransit result is scaled by 15 before conversion, the same
                            // way as other hour values.
                            tttHH = (ttt * 15).FASTConvertRAToHHMMSS();
                            ddcTTT.DigitText = tttHH.HH.ToString("00") + ":" + tttHH.MM.ToString("00") + ":" + Convert.ToInt16(tttHH.SS).ToString("00");

                            lib.Tools.DeclinationDDMMSS alt = new lib.Tools.DeclinationDDMMSS();
                            alt = FASTGlobals.Automation.Telescope.Altitude.FASTConvertDECToDDMMSS();
                            // Unlike declination, altitude has no Abs and no sign label, so any
                            // sign stays in the degrees field as formatted.
                            ddcCurrentAltitude.DigitText = alt.DD.ToString("00") + ":" + alt.MM.ToString("00") + ":" + Convert.ToInt16(alt.SS).ToString("00");
                        }
                        catch { }
                        return 0;
                    };
                    Invoke(del);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Infinite loop that checks device health. With no session running, every indicator is set
        /// to offline and nothing is probed. During a session, each device's indicator is first set
        /// online and then probed; any exception, including the deliberate throws, flips it to
        /// offline. Any offline device then starts recovery, unless a recovery is already under
        /// way.
        /// </summary>
        private void checkdevicesstatus()
        {
            while (true)
            {
                System.Threading.Thread.Sleep(FASTGlobals.FASTPollingFrequencies.Checkdevicesstatus);

                if (!FASTGlobals.FASTSession.SessionRunning)
                {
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
                    // camera
                    try
                    {
                        pcbCameraStatus.BackgroundImage = FASTGlobals.DeviceStatusOnline;
                        if (!FASTGlobals.FASTOptics.InterfaceMaximDL)
                        {
                            // Reading BinX only serves as a probe: a driver that cannot be reached
                            // throws here, and the value itself is discarded.
                            int bintest = FASTGlobals.Automation.ASCOMCamera.BinX;
                            FASTGlobals.DeviceStatus.Camera = FASTGlobals.Status.ONLINE;
                        }
                        else
                        {
                            // With the MaxIm DL interface the camera is judged by the
                            // CameraConnected flag instead of a driver property.
                            if (FASTGlobals.Automation.CameraConnected)
                                FASTGlobals.DeviceStatus.Camera = FASTGlobals.Status.ONLINE;
                            else
                                throw new Exception();
                        }
                    }
                    catch (Exception ex)
                    {
                        lib.Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                        pcbCameraStatus.BackgroundImage = FASTGlobals.DeviceStatusOffline;
                        FASTGlobals.DeviceStatus.Camera = FASTGlobals.Status.OFFLINE;
                    }

                    // mount
                    try
                    {
                        pcbMountStatus.BackgroundImage = FASTGlobals.DeviceStatusOnline;
                        if (FASTGlobals.Automation.Telescope.Connected)
                            FASTGlobals.DeviceStatus.Mount = FASTGlobals.Status.ONLINE;
                        else
                            throw new Exception();
                    }
                    catch (Exception ex)
                    {
                        lib.Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                        pcbMountStatus.BackgroundImage = FASTGlobals.DeviceStatusOffline;
                        FASTGlobals.DeviceStatus.Mount = FASTGlobals.Status.OFFLINE;
                    }

                    // focuser
                    try
                    {
                        pcbFocuserStatus.BackgroundImage = FASTGlobals.DeviceStatusOnline;
                        // A missing focuser counts as online only when the session says it has
                        // none. Otherwise a null ASCOMFocuser throws on .Connected, and the catch
                        // marks it offline.
                        if (FASTGlobals.Automation.ASCOMFocuser == null && FASTGlobals.FASTSession.NoFocuser)
                            FASTGlobals.DeviceStatus.Focuser = FASTGlobals.Status.ONLINE;
                        else
                        {
                            if (FASTGlobals.Automation.ASCOMFocuser.Connected)
                                FASTGlobals.DeviceStatus.Focuser = FASTGlobals.Status.ONLINE;
                            else
                                throw new Exception();
                        }
                    }
                    catch (Exception ex)
                    {
                        lib.Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                        pcbFocuserStatus.BackgroundImage = FASTGlobals.DeviceStatusOffline;
                        FASTGlobals.DeviceStatus.Focuser = FASTGlobals.Status.OFFLINE;
                    }

                    // filter wheel
                    try
                    {
                        pcbFilterWheelStatus.BackgroundImage = FASTGlobals.DeviceStatusOnline;
                        // A missing filter wheel is accepted when the session has none, or when
                        // the MaxIm DL interface is in use.
                        if (FASTGlobals.Automation.ASCOMFilterWheel == null && (FASTGlobals.FASTSession.NoFilterWheel || FASTGlobals.FASTOptics.InterfaceMaximDL))
                            FASTGlobals.DeviceStatus.FilterWheel = FASTGlobals.Status.ONLINE;
                        else
                        {
                            if (FASTGlobals.Automation.ASCOMFilterWheel.Connected)
                                FASTGlobals.DeviceStatus.FilterWheel = FASTGlobals.Status.ONLINE;
                            else
                                throw new Exception();
                        }
                    }
                    catch (Exception ex)
                    {
                        lib.Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                        pcbFilterWheelStatus.BackgroundImage = FASTGlobals.DeviceStatusOffline;
                        FASTGlobals.DeviceStatus.FilterWheel = FASTGlobals.Status.OFFLINE;
                    }
                    // end of status check

                    if (FASTGlobals.RecoveryTrials > 5)
                    {
                        // This runs on every pass while RecoveryTrials is above 5; the loop itself
                        // keeps running afterwards.
                        writelog("> Max. number of attempts reached for this session. FAST will try to shut everything down", false);
                        finalizeSession();
                    }

                    // Recovery starts only when at least one device is offline, no recovery is
                    // already in progress, and the session is still running.
                    if ((FASTGlobals.DeviceStatus.Mount == FASTGlobals.Status.OFFLINE ||
                        FASTGlobals.DeviceStatus.Camera == FASTGlobals.Status.OFFLINE ||
                        FASTGlobals.DeviceStatus.Focuser == FASTGlobals.Status.OFFLINE ||
                        FASTGlobals.DeviceStatus.FilterWheel == FASTGlobals.Status.OFFLINE) && !FASTGlobals.IsRecovering
                        && FASTGlobals.FASTSession.SessionRunning)
                    {

                        if (FASTGlobals.DeviceStatus.Mount == FASTGlobals.Status.OFFLINE)
                            writelog("> Mount: OFFLINE", false);
                        if (FASTGlobals.DeviceStatus.Camera == FASTGlobals.Status.OFFLINE)
                            writelog("> Camera: OFFLINE", false);
                        if (FASTGlobals.DeviceStatus.Focuser == FASTGlobals.Status.OFFLINE)
                            writelog("> Focuser: OFFLINE", false);
                        if (FASTGlobals.DeviceStatus.FilterWheel == FASTGlobals.Status.OFFLINE)
                            writelog("> Filter wheel: OFFLINE", false);
                        writelog(string.Format("> FAST Guardian has been noticed for main application restart"), false);
                        // Waits 5000 ms after logging, then starts recovery on this polling
                        // thread, which blocks further status checks until it returns.
                        Thread.Sleep(5000);
                        recoveryFromDeviceFailures();
                    }
                }
            }
        }

        /// <summary>
        /// Prepares a restart. On the UI thread it refreshes the session grid and inserts a
        /// "Cooling" row at index 0 at the current temperature. It saves the session with
        /// SourceCall "FromRecovery", deletes the alive file and writes the restart request, in
        /// that order. Any failure sets RecoveryStatus to FAILED and clears FASTException.
        /// </summary>
        private void recoveryFromDeviceFailures()
        {
            try
            {
                Func<int> del = delegate
                {
                    try
                    {
                        this.updatedatagridviewafteresume();
                        // The temperature is rebuilt from the sign label and the digit display,
                        // with the decimal separator normalised. The (int) cast truncates toward
                        // zero, so "-" and "12.7" give -12.
                        var currentTemp = (int)Convert.ToDouble(string.Format("{0}{1}", lblOSTemperatureSign.Text, 
                            this.ddcOSTemperature.DigitText).FASTReplaceDecSep());
                        this.dgvSession.Rows.Insert(0, new object[] { new Bitmap(1, 1), "Cooling", "0", "0", "Light", "0", "0", 
                                "false", "1", "false", "0", currentTemp, "0"
                        });    
                        FASTGlobals.FeedbackEventArgs e = new FASTGlobals.FeedbackEventArgs { SourceCall = "FromRecovery" };
                        this.btnSaveSession_Click(this.btnSaveSession, e);
                        // delete the alive file used to check if the system is running
                        if (File.Exists(string.Format("{0}\\{1}", FASTGlobals.FASTMyDocumentsPath1,
                                  FASTGlobals.FASTGuardian.FASTAliveFilename)))
                            File.Delete(string.Format("{0}\\{1}", FASTGlobals.FASTMyDocumentsPath1,
                                FASTGlobals.FASTGuardian.FASTAliveFilename));
                        writeRequestForRestartFile();
                        return 0;
                    }
                    catch (Exception ex)
                    {
                        lib.Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                        // Returning -1 lets the caller tell failure apart, since exceptions are
                        // already caught inside the delegate.
                        return -1;
                    }

                };
                // A -1 result is turned into an exception, so both failure paths end in the same
                // catch.
                if ((int)Invoke(del) == -1)
                    throw new Exception("Recovery failed");                                       
            }
            catch (Exception ex)
            {
                lib.Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                FASTGlobals.RecoveryStatus = FASTGlobals.RecoveryStatuses.FAILED;
                FASTGlobals.FASTException = null;
            }
        }

        /// <summary>
        /// Resumes a session after a restart. The marker file holds a session file path and is
        /// deleted before anything else is tried, so each marker is used at most once. If it is
        /// absent, the method returns at once.
        /// </summary>
        private void checkIfResumeFromDeviceFailures()
        {
            try
            {
                if (!File.Exists(string.Format("{0}\\{1}", FASTGlobals.FASTMyDocumentsPath1,
                    FASTGlobals.FASTGuardian.FASTMustBeRestartedFilename))) return;
                
                writelog("> Starting recovery from device failures", false);
                string fileName = File.ReadAllText(string.Format("{0}\\{1}", 
                    FASTGlobals.FASTMyDocumentsPath1,
                    FASTGlobals.FASTGuardian.FASTMustBeRestartedFilename));
                // delete the must be restarted file to restart the loop
                File.Delete(string.Format("{0}\\{1}", 
                    FASTGlobals.FASTMyDocumentsPath1,
                    FASTGlobals.FASTGuardian.FASTMustBeRestartedFilename));
                FASTGlobals.FeedbackEventArgs e = new FASTGlobals.FeedbackEventArgs();
                // SourceCall "FromRecovery" is passed to the connect, load and execute handlers so
                // they know the call comes from recovery and not from a user click.
                e.SourceCall = "FromRecovery";

                // connect everything again
                btnConnect_Click(btnConnect, e);

                writelog("> Checking if everything is ready", false);
                // Waits ten feature-activation intervals so the connections can settle; with a 500
                // ms interval that is 5 s.
                Thread.Sleep(10 * FASTGlobals.FASTPollingFrequencies.CheckForFeatureActivation);

                // Readiness is judged by the connect buttons' BackColor. Camera, mount, PHD2,
                // focuser and filter wheel must all show ConnectedColorCompact.
                if (!(btnConnectCamera.BackColor == FASTGlobals.ConnectedColorCompact &&
                    btnConnectMount.BackColor == FASTGlobals.ConnectedColorCompact &&
                    btnConnectPHD2.BackColor == FASTGlobals.ConnectedColorCompact &&
                    btnConnectFocuser.BackColor == FASTGlobals.ConnectedColorCompact &&
                    btnConnectFilterWheel.BackColor == FASTGlobals.ConnectedColorCompact))
                {
                    writelog("> Recovery failed. Not all the devices are connected", false);
                    // The marker was already deleted, so a failed check here is not retried from
                    // the same file.
                    return;
                }

                // load last session
                txtSessionName.Text = Path.GetFileNameWithoutExtension(fileName);
                FASTGlobals.FASTSession.SessionName = txtSessionName.Text;
                txtSessionPath.Text = Path.GetDirectoryName(fileName);
                FASTGlobals.FASTSession.SessionPath = txtSessionPath.Text;
                this.btnLoadSession_Click(this.btnLoadSession, e);

                // The session starts only after the load handler has returned.
                btnExecuteSession_Click(btnExecuteSession, e);
            }
            catch (Exception ex)
            {
                lib.Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                FASTGlobals.RecoveryStatus = FASTGlobals.RecoveryStatuses.FAILED;
                FASTGlobals.FASTException = null;
            }
        }


        /// <summary>
        /// Infinite loop that writes the local wall-clock time to ddcCurrentTime as two-digit
        /// 24-hour fields, so 9:05:03 shows as 09:05:03. Unlike the other display loops, it sets
        /// the control directly without Invoke.
        /// </summary>
        private void updateCurrentTime()
        {
            while (true)
            {
                System.Threading.Thread.Sleep(FASTGlobals.FASTPollingFrequencies.UpdateCurrentTime);
                try
                {
                    ddcCurrentTime.DigitText = string.Format("{0}:{1}:{2}", DateTime.Now.Hour.ToString("00"),
                          DateTime.Now.Minute.ToString("00"),
                          DateTime.Now.Second.ToString("00"));
                }
                catch (Exception ex)
                {
                    // Errors are traced, and the clock resumes on the next pass.
                    lib.Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                }
            }
        }

        #endregion

    }
}
