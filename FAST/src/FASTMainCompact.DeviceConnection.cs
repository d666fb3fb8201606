/*
 * Connects and disconnects the mount, camera, focuser and filter wheel, one toggle method per
 * device: the device button's back colour decides the direction, so DisconnectedColorCompact means
 * the call connects and any other colour means it disconnects. Connecting may first load a device
 * ID from the first line of a file in the user's documents FAST\tmp folder when
 * ReadConnectionsFromFile is set. It then calls the matching Automation connect method, starts a
 * background thread where one is used (pier side, temperature, focuser position) and updates the
 * form. Disconnecting aborts those threads, calls the Automation disconnect method and sets the
 * button back to the disconnected colour. Control changes go through Invoke lambdas, which run on
 * the form's thread and block until done; their int result is ignored except in the filter wheel
 * path. The camera and filter wheel paths share FASTGlobals.DgvFilterMapping and cmbOSFilter, so
 * with MaximDL the filter list comes from connectCamera.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using System.ComponentModel;
using System.Security.Principal;
using static FAST.FASTGlobals;
using Owf.Controls;
using System.Management;
using System.Linq;
using Microsoft.WindowsAPICodePack.Dialogs;
using Microsoft.CSharp.RuntimeBinder;
using System.Runtime.CompilerServices;

namespace FAST
{
    public partial class FASTMainCompact : Form
    {
        /// <summary>
        /// Toggles the mount. Connecting disables the button, optionally loads TelescopeID,
        /// connects, colours the button connected, starts the pier-side thread and shows the
        /// current RA and Dec. Disconnecting stops the external-slew thread, disconnects, then
        /// stops the pier-side thread. Any exception escaping either path lands in the outer catch,
        /// which resets the button to the disconnected, enabled state and traces the error.
        /// </summary>
        private void connectMount()
        {
            try
            {
                if (btnConnectMount.BackColor == DisconnectedColorCompact)
                {
                    // The button is disabled and the wait cursor shown for the whole attempt;
                    // every exit below, including the outer catch, re-enables the button and
                    // restores the cursor.
                    Invoke(new Func<int>(() =>
                    {
                        btnConnectMount.Enabled = false;
                        Cursor = Cursors.WaitCursor;
                        return 0;
                    }
                    ));
                   
                    // The ID is cleared first so a value left from an earlier connection does not
                    // carry over; it stays empty unless the file is read below.
                    // StreamReader.ReadLine returns null for an empty file, so TelescopeID can end
                    // up null.
                    TelescopeID = "";
                    // Only the first line of MyDocuments\FAST\tmp\TelescopeID.fast is used; a
                    // missing file leaves the ID empty, and a read error is traced without
                    // stopping the connection attempt.
                    if (ReadConnectionsFromFile)
                    {
                        if (File.Exists(string.Format(string.Format("{0}\\FAST\\tmp\\TelescopeID.fast", FASTMyDocumentsPath)))) 
                        {
                            try
                            {
                                StreamReader SR = new System.IO.StreamReader(string.Format("{0}\\FAST\\tmp\\TelescopeID.fast", FASTMyDocumentsPath));
                                TelescopeID = SR.ReadLine();
                                SR.Close();
                            }
                            catch (Exception Ex)
                            {
                                FASTTools.Tools.WriteTrace(Ex, TraceFile, FASTTrace.WriteTraceFile);
                            }
                        }
                        
                    }
                    // The ASCOM-camera flag from FASTOptics is passed to the connect call; on
                    // false, Automation.ErrorMessage supplies the reason logged in the else
                    // branch.
                    if (Automation.ConnectTelescope(FASTOptics.IsASCOMCamera))
                    {
                        // The button shows connected as soon as the driver call succeeds, before
                        // the pier-side thread and coordinates are set up.
                        Invoke(new Func<int>(() =>
                        {
                            btnConnectMount.BackColor = ConnectedColorCompact;
                            return 0;
                        }
                        ));

                        try
                        {
                            // The pier-side checker runs on its own thread and is kept in
                            // FASTThreads.CheckPierSide so the disconnect branch can abort it; a
                            // failure to create or start it is traced and the connection still
                            // stands.
                            FASTThreads.CheckPierSide = new Thread(new ThreadStart(() => checkforpierside()));
                            FASTThreads.CheckPierSide.Start();
                        }
                        catch (Exception Ex)
                        {
                            FASTTools.Tools.WriteTrace(Ex, TraceFile, FASTTrace.WriteTraceFile);
                        }

                        FASTTools.Tools.DeclinationDDMMSS DECDDMMSS = new FASTTools.Tools.DeclinationDDMMSS();
                        FASTTools.Tools.RightAscensionHHMMSS RAHHMMSS = new FASTTools.Tools.RightAscensionHHMMSS();

                        // Declination is converted to degrees, minutes and seconds with a separate
                        // sign. Right ascension is scaled by 15, the hour-to-degree factor, before
                        // conversion: 6.5 becomes 97.5.
                        DECDDMMSS = Automation.Telescope.Declination.FASTConvertDECToDDMMSS();
                        RAHHMMSS = (Automation.Telescope.RightAscension*15).FASTConvertRAToHHMMSS();
                        Invoke(new Func<int>(() =>
                        {
                            // Seconds are rounded to a whole number by Convert.ToInt16, which
                            // rounds halves to even (12.5 gives 12, 13.5 gives 14); every field is
                            // zero-padded to two digits.
                            ddcCurrentRA.DigitText = RAHHMMSS.HH.ToString("00") + ":" + RAHHMMSS.MM.ToString("00") + ":" +
                            Convert.ToInt16(RAHHMMSS.SS).ToString("00");
                            // The declination digits show the magnitude only; the hemisphere comes
                            // from Sign, where -1 shows S and anything else N, so a negative DD
                            // such as -5 is displayed as 05 with S.
                            ddcCurrentDEC.DigitText = Math.Abs(DECDDMMSS.DD).ToString("00") + ":" + DECDDMMSS.MM.ToString("00") + ":" +
                                Convert.ToInt16(DECDDMMSS.SS).ToString("00");
                            lblDECSign.Text = DECDDMMSS.Sign == -1 ? "S" : "N";
                            return 0;
                        }
                        ));

                        // Both exits reset the cursor, re-enable the button and log success; the
                        // null check on Automation and PHD2.PHD2Object only changes whether the
                        // log line comes before or after the reset.
                        if (Automation == null || PHD2.PHD2Object == null)
                        {
                            Invoke(new Func<int>(() =>
                            {
                                Cursor = Cursors.Default;
                                btnConnectMount.Enabled = true;
                                return 0;
                            }
                            ));
                            writelog("> Connection to mount succeeded", false, false);
                            return;
                        }
                        writelog("> Connection to mount succeeded", false, false);
                        Invoke(new Func<int>(() =>
                        {
                            Cursor = Cursors.Default;
                            btnConnectMount.Enabled = true;
                            return 0;
                        }
                        ));
                    }
                    else
                    {
                        // On failure the button is set back to the disconnected colour, so the
                        // next call takes the connect branch again.
                        writelog(string.Format("> Connection to mount failed: {0}", Automation.ErrorMessage),false,false);
                        Invoke(new Func<int>(() =>
                        {
                            btnConnectMount.BackColor = DisconnectedColorCompact;
                            Cursor = Cursors.Default;
                            btnConnectMount.Enabled = true;
                            return 0;
                        }
                        ));
                    }
                }
                else
                {
                    // The button goes to the disconnected colour before the driver call, so even
                    // if DisconnectTelescope fails the next call takes the connect branch.
                    Invoke(new Func<int>(() =>
                    {
                        btnConnectMount.BackColor = DisconnectedColorCompact;
                        Cursor = Cursors.WaitCursor;
                        btnConnectMount.Enabled = false;
                        return 0;
                    }
                    ));
                    // The external-slew watcher is aborted before disconnecting; any exception,
                    // for example from a thread that was never created, is only traced and
                    // disconnection goes ahead.
                    try
                    {
                        FASTThreads.CheckForExternalSlew.Abort();
                    }
                    catch (Exception Ex)
                    {
                        FASTTools.Tools.WriteTrace(Ex, TraceFile, FASTTrace.WriteTraceFile);
                    }

                    // The result of the disconnect call only chooses the log line and whether the
                    // colour is set again.
                    if (Automation.DisconnectTelescope(false, FASTOptics.IsASCOMCamera))
                    { 
                        Invoke(new Func<int>(() =>
                        {
                            btnConnectMount.BackColor = DisconnectedColorCompact;
                            Cursor = Cursors.Default;
                            btnConnectMount.Enabled = true;
                            return 0;
                        }
                        ));
                        writelog("> Disconnection from mount succeeded", false, false);
                    }
                    else
                    {
                        // On failure the button keeps the disconnected colour set above and is
                        // just re-enabled with the default cursor.
                        writelog(string.Format("> Disconnection from mount failed: {0}", Automation.ErrorMessage), false, false);
                        Invoke(new Func<int>(() =>
                        {
                            Cursor = Cursors.Default;
                            btnConnectMount.Enabled = true;
                            return 0;
                        }
                        ));
                    }

                    // The pier-side thread is stopped only after the disconnect call, in its own
                    // try so that a missing thread is just traced.
                    try
                    {
                        FASTThreads.CheckPierSide.Abort();
                    }
                    catch (Exception Ex)
                    {
                        FASTTools.Tools.WriteTrace(Ex, TraceFile, FASTTrace.WriteTraceFile);
                    }
                }
            }
            catch(Exception Ex)
            {
                // Any exception in either branch, including one from Automation or an Invoke call,
                // leaves the button disconnected-coloured, enabled and with the default cursor.
                Invoke(new Func<int>(() =>
                {
                    btnConnectMount.BackColor = DisconnectedColorCompact;
                    Cursor = Cursors.Default;
                    btnConnectMount.Enabled = true;
                    return 0;
                }
                ));
                FASTTools.Tools.WriteTrace(Ex, TraceFile, FASTTrace.WriteTraceFile);
            }
        }

        /// <summary>
        /// Toggles the camera. Connecting optionally loads CameraID, connects, starts the
        /// temperature thread, loads the gain limits and, with MaximDL, fills the filter list from
        /// the camera. Disconnecting stops the temperature thread, calls updatecoolerusage and
        /// updatetemperature with 0, disconnects and sets the button to the disconnected colour
        /// whatever the result.
        /// </summary>
        private void connectCamera()
        {
            try
            {
                if (btnConnectCamera.BackColor == DisconnectedColorCompact)
                {
                    Invoke(new Func<int>(() =>
                    {
                        Cursor = Cursors.WaitCursor;
                        btnConnectCamera.Enabled = false;
                        return 0;
                    }
                    ));

                    // Same file rule as the mount: the ID is cleared, then replaced by the first
                    // line of CameraID.fast when ReadConnectionsFromFile is set and the file
                    // exists; read errors are traced and leave it empty.
                    CameraID = "";
                    if (ReadConnectionsFromFile)
                    {
                        if (File.Exists(string.Format("{0}\\FAST\\tmp\\CameraID.fast", FASTMyDocumentsPath)))
                        {
                            try
                            {
                                StreamReader SR = new StreamReader(string.Format("{0}\\FAST\\tmp\\CameraID.fast", FASTMyDocumentsPath));
                                CameraID = SR.ReadLine();
                                SR.Close();
                            }
                            catch (Exception Ex)
                            {
                                FASTTools.Tools.WriteTrace(Ex, TraceFile, FASTTrace.WriteTraceFile);
                            }
                        }
                    }
                    // The argument is true when MaximDL is not the interface; the disconnect call
                    // below is given the same expression.
                    if (Automation.ConnectCamera(!FASTOptics.InterfaceMaximDL))
                    {
                        // The temperature thread starts half a second after a successful connect
                        // and is kept in FASTThreads.CheckTemp, which the disconnect branch checks
                        // for null before aborting.
                        Thread.Sleep(500);
                        FASTThreads.CheckTemp = new Thread(new ThreadStart(() => checktemperature()));
                        FASTThreads.CheckTemp.Start();

                        Invoke(new Func<int>(() =>
                        {
                            try
                            {
                                // Maximum and Minimum are set before Value because a NumericUpDown
                                // throws when Value lies outside its range. If the camera cannot
                                // report any of these, the exception is traced and the gain box is
                                // disabled rather than failing the connection.
                                nudGain.Maximum = Automation.ASCOMCamera.GainMax;
                                nudGain.Minimum = Automation.ASCOMCamera.GainMin;
                                nudGain.Value = Automation.ASCOMCamera.Gain;
                                nudGain.Enabled = true;
                            }
                            catch (Exception Ex)
                            {
                                FASTTools.Tools.WriteTrace(Ex, TraceFile, FASTTrace.WriteTraceFile);
                                nudGain.Enabled = false;
                            }
                            return 0;
                        }
                        ));

                        // With MaximDL the camera object also supplies the filter names, so the
                        // mapping grid and filter combo box are rebuilt here; connectFilterWheel
                        // in MaximDL mode does not touch them when connecting.
                        if(FASTOptics.InterfaceMaximDL)
                        {
                            Invoke(new Func<int>(() => 
                            {
                                // Both lists are cleared first so a reconnect does not duplicate
                                // entries.
                                FASTGlobals.DgvFilterMapping.Rows.Clear();
                                cmbOSFilter.Items.Clear();
                                try
                                {
                                    // Filters are numbered from 1 in the order reported: names
                                    // Red, Green, Blue give rows 1/Red, 2/Green, 3/Blue and combo
                                    // items in that order. A name that is not a string makes the
                                    // cast throw; the catch traces it, the lists keep what was
                                    // added so far and validatefiltermapping is skipped.
                                    int i = 1;
                                    foreach (object Filter in Automation.Camera.FilterNames)
                                    {
                                        string name = (string)Filter;
                                        FASTGlobals.DgvFilterMapping.Rows.Add();
                                        DataGridViewRow row = FASTGlobals.DgvFilterMapping.Rows[FASTGlobals.DgvFilterMapping.Rows.Count - 1];
                                        cmbOSFilter.Items.Add(name);
                                        row.Cells[0].Value = i++;
                                        row.Cells[1].Value = name;
                                    }
                                    // With no filters a single placeholder is added: combo item
                                    // "0", selected, and a grid row holding 0 in both cells.
                                    if (cmbOSFilter.Items.Count == 0)
                                    {
                                        cmbOSFilter.Items.Add("0");
                                        cmbOSFilter.SelectedIndex = 0;
                                        FASTGlobals.DgvFilterMapping.Rows.Add();
                                        DataGridViewRow row = FASTGlobals.DgvFilterMapping.Rows[FASTGlobals.DgvFilterMapping.Rows.Count - 1];
                                        row.Cells[0].Value = 0;
                                        row.Cells[1].Value = 0;
                                    }
                                    // The grid is sorted ascending on the number column before
                                    // validatefiltermapping runs over it.
                                    if (FASTGlobals.DgvFilterMapping.Rows.Count > 0)
                                        FASTGlobals.DgvFilterMapping.Sort(FASTGlobals.DgvFilterMapping.Columns[0], ListSortDirection.Ascending);
                                    validatefiltermapping();
                                }
                                catch (Exception Ex)
                                {
                                    FASTTools.Tools.WriteTrace(Ex, TraceFile, FASTTrace.WriteTraceFile);
                                }
                                return 0;
                            }
                            ));
                        }

                        // Both exits make the same UI changes and log success; unlike the mount,
                        // the camera button turns connected-coloured only here, after the thread,
                        // gain and filter list are set up.
                        if (Automation == null || PHD2.PHD2Object == null)
                        {
                            Invoke(new Func<int>(() =>
                            {
                                btnConnectCamera.BackColor = ConnectedColorCompact;
                                Cursor = Cursors.Default;
                                btnConnectCamera.Enabled = true;
                                return 0;
                            }
                            ));
                            writelog("> Connection to camera succeeded", false, false);
                            return;
                        }
                        writelog("> Connection to camera succeeded", false, false);
                        Invoke(new Func<int>(() =>
                        {
                            btnConnectCamera.BackColor = ConnectedColorCompact;
                            Cursor = Cursors.Default;
                            btnConnectCamera.Enabled = true;
                            return 0;
                        }
                        ));
                    }
                    else
                    {
                        // On failure the button colour is left untouched, so it stays disconnected
                        // and the next call connects again.
                        Invoke(new Func<int>(() =>
                        {
                            Cursor = Cursors.Default;
                            btnConnectCamera.Enabled = true;
                            return 0;
                        }
                        ));

                        writelog(string.Format("> Connection to camera failed: {0}", Automation.ErrorMessage), false, false);
                    }
                }
                else
                {
                    // The button is disabled during disconnection; its colour changes only after
                    // the driver call.
                    Invoke(new Func<int>(() =>
                    {
                        Cursor = Cursors.WaitCursor;
                        btnConnectCamera.Enabled = false;
                        return 0;
                    }
                    ));

                    // The null check skips Abort when no temperature thread has been created.
                    if (FASTThreads.CheckTemp != null)
                        FASTThreads.CheckTemp.Abort();

                    // Both are called with 0 after the temperature thread has been aborted and
                    // before the driver disconnect.
                    updatecoolerusage(0);

                    updatetemperature(0);
                    // The disconnect result only chooses the log line; the button is set to the
                    // disconnected colour in both cases.
                    if (Automation.DisconnectCamera(!FASTOptics.InterfaceMaximDL))
                        writelog("> Disconnection from camera succeded", false, false);
                    else
                        writelog(string.Format("> Disconnection from camera failed: {0}", Automation.ErrorMessage), false, false);
                    Invoke(new Func<int>(() =>
                    {
                        btnConnectCamera.BackColor = DisconnectedColorCompact;
                        Cursor = Cursors.Default;
                        btnConnectCamera.Enabled = true;
                        return 0;
                    }
                    ));
                }
            }
            catch (Exception Ex)
            {
                // Unlike the mount, an exception here restores the cursor and button but leaves
                // the colour as it was, so the button may still show connected.
                Invoke(new Func<int>(() =>
                {
                    Cursor = Cursors.Default;
                    btnConnectCamera.Enabled = true;
                    return 0;
                }
                ));
                FASTTools.Tools.WriteTrace(Ex, TraceFile, FASTTrace.WriteTraceFile);
            }
        }

        /// <summary>
        /// Toggles the focuser. With FASTSession.NoFocuser no device is touched: only
        /// Automation.FocuserConnected, the button colour and the type label change. Otherwise
        /// FASTSession.UseFocusMax chooses between a FocusMax connection and an ASCOM focuser, the
        /// latter with a thread reading the current position. Unlike the mount and camera, the
        /// button is never disabled here; only the cursor signals work in progress.
        /// </summary>
        private void connectFocuser()
        {
            try
            {
                if (FASTSession.NoFocuser)
                {
                    if (btnConnectFocuser.BackColor == DisconnectedColorCompact)
                    {
                        writelog("> No Focuser", false, false);
                        // FocuserConnected is set by hand because no driver call is made; the
                        // label shows N/A since there is no type to report.
                        Automation.FocuserConnected = true;
                        Invoke(new Func<int>(() =>
                        {
                            btnConnectFocuser.BackColor = ConnectedColorCompact;
                            lblFocuserType.Text = "FOCUSER TYPE: N/A";
                            return 0;
                        }
                        ));

                        if (Automation == null || PHD2.PHD2Object == null)
                        {
                            return;
                        }
                        return;
                    }
                    else
                    {
                        // Second call in no-focuser mode: clear the flag and restore the
                        // disconnected colour.
                        Automation.FocuserConnected = false;
                        Invoke(new Func<int>(() =>
                        {
                            btnConnectFocuser.BackColor = DisconnectedColorCompact;
                            lblFocuserType.Text = "FOCUSER TYPE: N/A";
                            return 0;
                        }
                        ));
                        return;
                    }
                }

                if (btnConnectFocuser.BackColor == DisconnectedColorCompact)
                {
                    Invoke(new Func<int>(() =>
                    {
                        Cursor = Cursors.WaitCursor;
                        return 0;
                    }
                    ));

                    // Only the ASCOM path loads FocuserID from FocuserID.fast; the FocusMax path
                    // connects without reading that file.
                    if (!FASTSession.UseFocusMax)
                    {
                        FocuserID = "";

                        if (ReadConnectionsFromFile)
                        {
                            if (File.Exists(string.Format("{0}\\FAST\\tmp\\FocuserID.fast", FASTMyDocumentsPath)))
                            {
                                try
                                {
                                    StreamReader SR = new StreamReader(string.Format("{0}\\FAST\\tmp\\FocuserID.fast", FASTMyDocumentsPath));
                                    FocuserID = SR.ReadLine();
                                    SR.Close();
                                }
                                catch (Exception Ex)
                                {
                                    FASTTools.Tools.WriteTrace(Ex, TraceFile, FASTTrace.WriteTraceFile);
                                }
                            }
                        }
                        // After an ASCOM connect the position reader thread is started and stored
                        // so the disconnect branch can abort it; the label reports ABSOLUTE or
                        // RELATIVE from the driver's Absolute property.
                        if (Automation.ConnectASCOMFocuser())
                        {
                            FASTThreads.ReadCurrentPosition = new Thread(new ThreadStart(readcurrentposition));
                            FASTThreads.ReadCurrentPosition.Start();

                            Invoke(new Func<int>(() =>
                            {
                                btnConnectFocuser.BackColor = ConnectedColorCompact;
                                lblFocuserType.Text = Automation.ASCOMFocuser.Absolute ? "FOCUSER TYPE: ABSOLUTE" : "FOCUSER TYPE: RELATIVE";
                                return 0;
                            }
                            ));

                            if (Automation == null || PHD2.PHD2Object == null)
                            {
                                Invoke(new Func<int>(() =>
                                {
                                    Cursor = Cursors.Default;
                                    return 0;
                                }
                                ));
                                writelog("> Connection to focuser succeeded", false, false);
                                return;
                            }
                            writelog("> Connection to focuser succeeded", false, false);
                            Invoke(new Func<int>(() =>
                            {
                                Cursor = Cursors.Default;
                                return 0;
                            }
                            ));
                        }
                        else
                        {
                            // On failure the colour stays disconnected and the type label is reset
                            // to N/A.
                            writelog(string.Format("> Connection to focuser failed: {0}", Automation.ErrorMessage), false, false);
                            Invoke(new Func<int>(() =>
                            {
                                lblFocuserType.Text = "FOCUSER TYPE: N/A";
                                Cursor = Cursors.Default;
                                return 0;
                            }
                            ));
                        }
                    }
                    else
                    {
                        // The FocusMax path leaves the type label unchanged and starts no position
                        // thread.
                        if (Automation.ConnectFocuser())
                        {
                            btnConnectFocuser.BackColor = ConnectedColorCompact;

                            if (Automation == null || PHD2.PHD2Object == null)
                            {
                                Invoke(new Func<int>(() =>
                                {
                                    Cursor = Cursors.Default;
                                    return 0;
                                }
                                ));
                                writelog("> Connection to FocusMax succeeded", false, false);
                                return;
                            }
                            writelog("> Connection to FocusMax succeeded", false, false);
                            Invoke(new Func<int>(() =>
                            {
                                Cursor = Cursors.Default;
                                return 0;
                            }
                            ));
                        }
                        else
                        {
                            // A failed FocusMax connection sets the button back to the
                            // disconnected colour and restores the cursor; the log call passes
                            // true as its second argument, unlike the other messages here.
                            writelog(string.Format("> Connection to FocusMax failed: {0}", Automation.ErrorMessage), true, false);
                            Invoke(new Func<int>(() =>
                            {
                                Cursor = Cursors.Default;
                                btnConnectFocuser.BackColor = DisconnectedColorCompact;
                                return 0;
                            }
                            ));
                        }
                    }
                }
                else
                {
                    Invoke(new Func<int>(() =>
                    {
                        Cursor = Cursors.WaitCursor;
                        return 0;
                    }
                    ));
                    // The position reader is aborted first in both modes; in FocusMax mode this
                    // method does not start it, so the abort may throw and is only traced.
                    try
                    {
                        FASTThreads.ReadCurrentPosition.Abort();
                    }
                    catch (Exception Ex)
                    {
                        FASTTools.Tools.WriteTrace(Ex, TraceFile, FASTTrace.WriteTraceFile);
                    }
                    // Both disconnect paths set the button to the disconnected colour whatever the
                    // driver returns; the result only changes the log message.
                    if (FASTSession.UseFocusMax)
                    {
                        if (Automation.DisconnectFocuser())
                            writelog("> Disconnection from FocusMax succeeded", false, false);
                        else
                            writelog(string.Format("> Disconnection from FocusMax failed: {0}", Automation.ErrorMessage), false, false);
                        Invoke(new Func<int>(() =>
                        {
                            btnConnectFocuser.BackColor = DisconnectedColorCompact;
                            Cursor = Cursors.Default;
                            return 0;
                        }
                        ));
                    }
                    else
                    {
                        // A false result from DisconnectASCOMFocuser is logged as a forced
                        // shutdown, and the focuser is still shown as disconnected.
                        if (!Automation.DisconnectASCOMFocuser())
                        {
                            writelog("> Forcing Focuser shot down", false, false);
                        }
                        else
                        {
                            writelog("> Disconnection from focuser succeeded", false, false);
                        }
                        Invoke(new Func<int>(() =>
                        {
                            btnConnectFocuser.BackColor = DisconnectedColorCompact;
                            Cursor = Cursors.Default;
                            return 0;
                        }
                        ));
                    }
                    // The type label is reset to N/A after either disconnect path.
                    Invoke(new Func<int>(() =>
                    {
                        lblFocuserType.Text = "FOCUSER TYPE: N/A";
                        return 0;
                    }
                    ));
                }
            }
            catch (Exception Ex)
            {
                // On an exception only the type label is reset; the button colour and cursor stay
                // as they were.
                Invoke(new Func<int>(() =>
                {
                    lblFocuserType.Text = "FOCUSER TYPE: N/A";
                    return 0;
                }
                ));
                FASTTools.Tools.WriteTrace(Ex, TraceFile, FASTTrace.WriteTraceFile);
            }
        }

        /// <summary>
        /// Toggles the filter wheel. With FASTSession.NoFilterWheel or MaximDL no wheel driver is
        /// called: connecting sets Automation.FilterWheelConnected and the button colour,
        /// disconnecting clears them and both filter lists. Otherwise an ASCOM wheel is connected
        /// and its filter names fill the mapping grid and combo box, or it is disconnected and both
        /// lists are cleared. Any exception is traced, the button is shown disconnected and both
        /// lists are emptied.
        /// </summary>
        private void connectFilterWheel()
        {
            try
            {
                if (btnConnectFilterWheel.BackColor == DisconnectedColorCompact)
                {
                    Invoke(new Func<int>(() =>
                    {
                        Cursor = Cursors.WaitCursor;
                        return 0;
                    }
                    ));

                    // NoFilterWheel takes precedence over MaximDL: with both set the placeholder
                    // list is built; MaximDL alone only logs, since connectCamera fills the list
                    // from the camera.
                    if (FASTSession.NoFilterWheel || FASTOptics.InterfaceMaximDL)
                    {
                        if (FASTSession.NoFilterWheel)
                        {
                            writelog("> No filter wheel handled by FAST", false, false);
                            Invoke(new Func<int>(() =>
                            {
                                // The placeholder is combo item "0", selected, and a grid row with
                                // 0 in both cells. The combo box is cleared first but the grid is
                                // not; disconnecting clears both.
                                cmbOSFilter.Items.Clear();
                                cmbOSFilter.Items.Add("0");
                                cmbOSFilter.SelectedIndex = 0;
                                FASTGlobals.DgvFilterMapping.Rows.Add();
                                FASTGlobals.DgvFilterMapping.Rows[FASTGlobals.DgvFilterMapping.Rows.Count - 1].Cells[0].Value = 0;
                                FASTGlobals.DgvFilterMapping.Rows[FASTGlobals.DgvFilterMapping.Rows.Count - 1].Cells[1].Value = 0;

                                validatefiltermapping();
                                return 0;
                            }
                            ));
                        }
                        else
                        {
                            writelog("> Connection to the filter wheel via MaximDL succeeded", false, false);
                        }

                        // FilterWheelConnected is set by hand because no driver connect happens on
                        // this path.
                        Automation.FilterWheelConnected = true;
                        Invoke(new Func<int>(() =>
                        {
                            btnConnectFilterWheel.BackColor = ConnectedColorCompact;
                            Cursor = Cursors.Default;
                            return 0;
                        }
                        ));

                        if (Automation == null || PHD2.PHD2Object == null)
                            return;
                    }
                    else
                    {
                        Invoke(new Func<int>(() =>
                        {
                            Cursor = Cursors.WaitCursor;
                            return 0;
                        }
                        ));

                        // FilterWheelID is cleared, then loaded from the first line of
                        // FilterWheelID.fast under the same rules as the other device IDs.
                        FilterWheelID = "";

                        if (ReadConnectionsFromFile)
                        {
                            if (File.Exists(string.Format("{0}\\FAST\\tmp\\FilterWheelID.fast", FASTMyDocumentsPath)))
                            {
                                try
                                {
                                    StreamReader SR = new StreamReader(string.Format("{0}\\FAST\\tmp\\FilterWheelID.fast", FASTMyDocumentsPath));
                                    FilterWheelID = SR.ReadLine();
                                    SR.Close();
                                }
                                catch (Exception Ex)
                                {
                                    FASTTools.Tools.WriteTrace(Ex, TraceFile, FASTTrace.WriteTraceFile);
                                }
                            }
                        }
                        
                        // The whole list rebuild runs in one Invoke whose int result reports
                        // success: -1 when the driver gives a null or empty Names array, after
                        // which the method returns with the button still disconnected, and 0
                        // otherwise.
                        if (Automation.ConnectASCOMFilterWheel())
                        {
                            if ((int)Invoke(new Func<int>(() =>
                            {

                                FASTGlobals.DgvFilterMapping.Rows.Clear();
                                cmbOSFilter.Items.Clear();
                                int i = 1;
                                if (Automation.ASCOMFilterWheel.Names == null)
                                {
                                    writelog("> Connection to filter wheel failed: filter structure is empty", false, false);
                                    return -1;
                                }
                                if (Automation.ASCOMFilterWheel.Names.Length == 0)
                                {
                                    writelog("> Connection to filter wheel failed: no filters configured", false, false);
                                    return -1;
                                }
                                // Filters get 1-based numbers in the driver's order, e.g. Names
                                // {L, R, G} gives rows 1/L, 2/R, 3/G; the grid is then sorted on
                                // that number and checked by validatefiltermapping.
                                foreach (string name in Automation.ASCOMFilterWheel.Names)
                                {
                                    FASTGlobals.DgvFilterMapping.Rows.Add();
                                    DataGridViewRow row = FASTGlobals.DgvFilterMapping.Rows[FASTGlobals.DgvFilterMapping.Rows.Count - 1];
                                    cmbOSFilter.Items.Add(name);
                                    row.Cells[0].Value = i++;
                                    row.Cells[1].Value = name;
                                }
                                if (cmbOSFilter.Items.Count == 0)
                                {
                                    cmbOSFilter.Items.Add("0");
                                    cmbOSFilter.SelectedIndex = 0;
                                    FASTGlobals.DgvFilterMapping.Rows.Add();
                                    DataGridViewRow row = FASTGlobals.DgvFilterMapping.Rows[FASTGlobals.DgvFilterMapping.Rows.Count - 1];
                                    row.Cells[0].Value = 0;
                                    row.Cells[1].Value = 0;
                                }
                                if (FASTGlobals.DgvFilterMapping.Rows.Count > 0)
                                    FASTGlobals.DgvFilterMapping.Sort(FASTGlobals.DgvFilterMapping.Columns[0], ListSortDirection.Ascending);
                                validatefiltermapping();

                                // The success state is set inside the same Invoke: connected
                                // colour, first filter selected in the combo box, log line and
                                // default cursor.
                                btnConnectFilterWheel.BackColor = ConnectedColorCompact;
                                cmbOSFilter.SelectedIndex = 0;
                                writelog("> Connection to filter wheel succeeded", false, false);
                                Cursor = Cursors.Default;
                                return 0;
                            }
                            ))
                            == -1)
                                return;
                        }
                        else
                        {
                            // On a failed connect the button stays disconnected and the driver's
                            // error message is logged.
                            Invoke(new Func<int>(() =>
                            {
                                btnConnectFilterWheel.BackColor = DisconnectedColorCompact;
                                Cursor = Cursors.Default;
                                return 0;
                            }
                            ));
                            writelog(string.Format("> Connection to filter wheel failed: {0}", Automation.ErrorMessage), false, false);
                        }
                    }
                }
                else
                {
                    // In no-wheel or MaximDL mode disconnecting only clears the flag, the colour
                    // and both filter lists, then returns without a driver call; with MaximDL this
                    // also empties the list that connectCamera filled from the camera.
                    if (FASTSession.NoFilterWheel || FASTOptics.InterfaceMaximDL)
                    {
                        Automation.FilterWheelConnected = false;
                        Invoke(new Func<int>(() =>
                        {
                            btnConnectFilterWheel.BackColor = DisconnectedColorCompact;
                            cmbOSFilter.Items.Clear();
                            FASTGlobals.DgvFilterMapping.Rows.Clear();
                            return 0;
                        }
                        ));
                        return;
                    }
                    else
                    {
                        Invoke(new Func<int>(() =>
                        {
                            Cursor = Cursors.WaitCursor;
                            return 0;
                        }
                        ));
                    }
                    // A false result is logged as a forced shutdown; the button and lists are
                    // reset either way.
                    if (!Automation.DisconnectASCOMFilterWheel())
                    {
                        writelog("> Forcing Filter Wheel shot down", false, false);
                    }
                    else
                    {
                        writelog("> Disconnection from filter wheel succeeeded", false, false);
                    }
                    Invoke(new Func<int>(() =>
                    {
                        btnConnectFilterWheel.BackColor = DisconnectedColorCompact;
                        cmbOSFilter.Items.Clear();
                        FASTGlobals.DgvFilterMapping.Rows.Clear();
                        return 0;
                    }
                    ));
                }
            }
            catch (Exception Ex)
            {
                // The exception is traced before the UI reset, so it is recorded even if the
                // Invoke below throws.
                FASTTools.Tools.WriteTrace(Ex, TraceFile, FASTTrace.WriteTraceFile);
                Invoke(new Func<int>(() =>
                {
                    btnConnectFilterWheel.BackColor = DisconnectedColorCompact;
                    cmbOSFilter.Items.Clear();
                    FASTGlobals.DgvFilterMapping.Rows.Clear();
                    return 0;
                }
                ));
            }
        }
    }
}
