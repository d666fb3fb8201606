/*
 * Runs the background checks of an imaging session, and adds a few public entry points for editing
 * the session grid and loading data. The image-analysis loop runs only while
 * FASTSession.SessionRunning is true, and handles each CanStartImageAnalysis request once. The
 * pier-side loop keeps FASTSession.Flipped in step with the mount. The meridian-flip loop reads
 * Flipped and SessionRunning, and when the flip is due it stops the session, can wait an idle
 * time, saves the last position angle, and starts a new executesession thread with Resume set. All
 * shared state sits in FASTGlobals, and UI work from the worker loops goes through Invoke.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

namespace FAST
{
    public partial class FASTMainCompact : Form
    {
        #region SESSION CONTROL
        /// <summary>
        /// Each pass sleeps first, so the request flag is read at most once per
        /// Checkforimageanalysis interval (milliseconds, as Thread.Sleep takes them). The loop ends
        /// after SessionRunning turns false, once the current sleep finishes.
        /// </summary>
        private void checkforimageanalysis()
        {
            while (FASTGlobals.FASTSession.SessionRunning)
            {
                Thread.Sleep(FASTGlobals.FASTPollingFrequencies.Checkforimageanalysis);
                try
                {
                    if (FASTGlobals.FASTSession.CanStartImageAnalysis)
                    {
                        imageAnalysis();
                        // The flag and _imagepath are cleared only after imageAnalysis returns. If
                        // imageAnalysis throws, both stay as they were, so the analysis is tried
                        // again on the next pass.
                        FASTGlobals.FASTSession.CanStartImageAnalysis = false;
                        _imagepath = "";
                    }
                }
                catch (Exception ex)
                {
                    FASTTools.Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                }
            }
        }

        /// <summary>
        /// Keeps the pier-side label and FASTSession.Flipped up to date. An exception is traced
        /// and the loop goes on at the next pass.
        /// </summary>
        private void checkforpierside()
        {
            // The loop has no exit condition, so it runs until its thread is ended.
            while (true)
            {
                try
                {
                    Thread.Sleep(FASTGlobals.FASTPollingFrequencies.Checkforpierside);
                    // While dithering, the mount is not queried and the pass takes one more
                    // second.
                    if (FASTGlobals.FASTDithering.IsDithering)
                    {
                        Thread.Sleep(1000);
                    }
                    else if(FASTGlobals.Automation.Telescope.Slewing  || FASTGlobals.FASTOptics.ForcePierSideCheck)
                    {
                        // SiderealTime and RightAscension are in hours, and multiplying by 15
                        // turns them into degrees (15° per hour). For example, an RA of 5.5 h is
                        // passed as 82.5°.
                        if (FASTGlobals.Tools.CheckIfFlipped(FASTGlobals.Automation.Telescope.SiderealTime * 15, FASTGlobals.Automation.Telescope.RightAscension * 15))
                        {
                            FASTGlobals.FASTSession.Flipped = true;
                        }
                        else
                        {
                            FASTGlobals.FASTSession.Flipped = false;
                        }
                        
                        // The label belongs to the UI thread, and Invoke runs this lambda there
                        // while this worker waits for it. The int result exists only to give
                        // Invoke a delegate, and it is not used.
                        Func<int> showlblPier = () => {
                            lblPierSideNew.Text = $"PIER: {(FASTGlobals.FASTSession.Flipped ? "POINTING WEST" : "POINTING EAST")}";

                            return 0;
                        };  Invoke(showlblPier);
                    }  
                   
                }
                catch (Exception ex)
                {
                    FASTTools.Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                }
            }
        }

        /// <summary>
        /// Runs forever on its own thread, and idletimer is reused for both waits below. Each pass
        /// stores a new stopwatch in TimeToNextFlipCheck that times only the sleep, then sets it to
        /// null, so readers of it between passes see null.
        /// </summary>
        private void checkformeridianflip()
        {
            Stopwatch idletimer = new Stopwatch();
            while (true)
            {
              
                try
                {
                    FASTGlobals.FASTSession.TimeToNextFlipCheck = new Stopwatch();
                    FASTGlobals.FASTSession.TimeToNextFlipCheck.Start();
                    Thread.Sleep(FASTGlobals.FASTPollingFrequencies.Checkformeridianflip);
                    FASTGlobals.FASTSession.TimeToNextFlipCheck.Stop();
                    FASTGlobals.FASTSession.TimeToNextFlipCheck = null;
                    // The flip is handled only once per session run. After the handling below,
                    // SessionRunning is false, and until it is set true again every later pass
                    // skips this block.
                    if (!FASTGlobals.FASTSession.Flipped && FASTGlobals.FASTSession.SessionRunning)
                    {
                        if (!FASTGlobals.FASTSession.Focusing)
                        {
                            try
                            {
                                if (FASTGlobals.Tools.CheckIfFlipped(FASTGlobals.Automation.Telescope.SiderealTime * 15, FASTGlobals.Automation.Telescope.RightAscension * 15))
                                {
                                    // Skips the rest of this pass with no state change, so the
                                    // flip is checked again after another polling interval.
                                    if (FASTGlobals.FASTSession.ExposureStartedBeforeFlip) continue;
                                    writelog("> Meridian flip: flip time");
                                    FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage("Meridian flip: flip time", FASTGlobals.TelegramMessagePriority.CRITICAL);
                                    // The value is in seconds. Integer division makes 299999 ms
                                    // count as 299 s, so with a value of 300 the loop below ends
                                    // once 300 whole seconds have passed, checking once per
                                    // second.
                                    if (FASTGlobals.FASTSession.IdleTimeAfterMeridianFlip > 0)
                                    {
                                        writelog("> Flag 'idle after meridian flip' set");
                                        writelog($"> FAST will wait {FASTGlobals.FASTSession.IdleTimeAfterMeridianFlip} seconds");
                                        writelog($"> Stop tracking: {(FASTGlobals.Automation.StopTracking() ? "done" : "failed")}");
                                        stopautoguiding();
                                        FASTGlobals.FASTSession.SessionStatus = FASTGlobals.SessionStatus.IDLEAFTERMERIDIANFLIP;
                                        idletimer.Restart();
                                        while (idletimer.ElapsedMilliseconds / 1000 < FASTGlobals.FASTSession.IdleTimeAfterMeridianFlip) Thread.Sleep(1000);
                                        idletimer.Stop();
                                    }
                                    // Resume is set before SessionRunning is cleared. If any later
                                    // step throws, the inner catch sets Resume back to false.
                                    FASTGlobals.FASTSession.Resume = true;
                                    FASTGlobals.FASTSession.SessionRunning = false; // Signals the root loop to stop
                                    Thread.Sleep(1000);
                                    // The rotation angle of the last plate solve is kept as
                                    // PreFlipPositionAngle. It is 0 when that solve has no
                                    // astrometry result.
                                    if (FASTGlobals.FASTPlateSolve.PlateSolve != null)
                                    {
                                        if (FASTGlobals.FASTPlateSolve.PlateSolve.Astrometry != null) FASTGlobals.FASTSession.PreFlipPositionAngle = FASTGlobals.FASTPlateSolve.PlateSolve.Astrometry.RotationAngle;
                                        else FASTGlobals.FASTSession.PreFlipPositionAngle = 0;
                                        writelog($"> Last Plate PA: {FASTGlobals.FASTSession.PreFlipPositionAngle.FASTToStringRounded(2)}°");
                                        FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage($"> Last Plate PA: {FASTGlobals.FASTSession.PreFlipPositionAngle.FASTToStringRounded(2)}°", FASTGlobals.TelegramMessagePriority.CRITICAL);
                                    }

                                    if (FASTGlobals.FASTAutoGuiding.FASTGuidingOn)
                                    {
                                        // If guiding can't be stopped, the pass ends with
                                        // SessionRunning already false and Resume still true.
                                        // Later passes then skip the flip block, so no new session
                                        // thread is started here.
                                        if(!stopAutoGuidingThread())
                                        {
                                            writelog("> Can't stop FAST AutoGuiding: session will not be resumed after the flip");
                                            continue;
                                        }
                                    }

                                    // Wait for the session thread to end
                                    idletimer.Restart();
                                    // Checks once per second for up to JOINWAITTIME milliseconds.
                                    // The exception thrown after that goes to the inner catch.
                                    while (FASTGlobals.FASTThreads.Session.IsAlive)
                                    {
                                        if (idletimer.ElapsedMilliseconds > FASTGlobals.FASTSession.JOINWAITTIME)
                                        {
                                            idletimer.Stop();
                                            throw new Exception("unable to finalize session thread");
                                        }
                                        Thread.Sleep(1000);
                                    }
                                    FASTGlobals.FASTThreads.Session.Abort();
                                    FASTGlobals.FASTThreads.Session.Join(FASTGlobals.FASTSession.JOINWAITTIME);

                                    // The new thread is stored back in FASTThreads.Session, so the
                                    // IsAlive checks in this loop and in the catch refer to it
                                    // from now on.
                                    FASTGlobals.FASTThreads.Session = new Thread(executesession);
                                    FASTGlobals.FASTThreads.Session.Start();
 
                                }
                                else
                                {
                                    // When the flip is not yet due, this is logged only while an
                                    // exposure is running.
                                    if (FASTGlobals.IsExposing) writelog("> Meridian flip: not yet");
                                }
                            }
                            catch (Exception e)
                            {
                                // Resume is cleared on failure, and SessionRunning is set to
                                // whether the session thread is still alive. If that thread has
                                // ended, the session stays stopped.
                                FASTGlobals.FASTSession.Resume = false;
                                FASTGlobals.FASTSession.SessionRunning = FASTGlobals.FASTThreads.Session.IsAlive;
                                writelog($"> Meridian flip algorithm failed: {e.Message}");
                                FASTTools.Tools.WriteTrace(e, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Catches failures outside the flip block, such as a telescope property read
                    // during the sleep phase or the logic around it. These are only traced, and
                    // the loop goes on.
                    FASTTools.Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                }
            }
        }
        #endregion

        #region FAST DEBUG
        /// <summary>
        /// Calls the abort button handler with the given PictureBox as sender and null event
        /// arguments.
        /// </summary>
        public void AbortClick(PictureBox Abort)
        {
            btnAbort_Click(Abort, null);
        }

        /// <summary>
        /// Column 1 holds the action name of the row. The listed actions first get columns 2–12
        /// greyed and read-only. Then the per-action blocks below reopen the columns each action
        /// uses, so that order matters. NewLine true writes default values for a fresh row, and
        /// false keeps the existing ones.
        /// </summary>
        public void UpdateCellBehaviour(DataGridView Grid,DataGridViewRow Row, bool NewLine)
        {
            // Reading column 1 throws when its Value is null, and the cell casts throw on other
            // cell types. The empty catch then stops the update silently, leaving the row partly
            // changed.
            try
            {
                // The list includes Cooling, Idle, Wait till, Focus and Autofind Focus Star. Those
                // rows are locked here first and partly unlocked by the blocks further down.
                if (Row.Cells[1].Value.ToString() == "Park" || Row.Cells[1].Value.ToString() == "Warm up" || Row.Cells[1].Value.ToString() == "Disconnect" || Row.Cells[1].Value.ToString() == "Start Tracking" || Row.Cells[1].Value.ToString() == "Stop Tracking" || Row.Cells[1].Value.ToString() == "Wait till" || Row.Cells[1].Value.ToString() == "Focus" || Row.Cells[1].Value.ToString() == "Get Forecasts" || Row.Cells[1].Value.ToString() == "Idle After MF" || Row.Cells[1].Value.ToString() == "Autofind Focus Star" || Row.Cells[1].Value.ToString() == "Cooling" || Row.Cells[1].Value.ToString() == "Idle")
                {
                    Row.Cells[2].Style.BackColor = FASTGlobals.DataGridViewInactiveCell;
                    Row.Cells[2].Value = NewLine ? "0" : Row.Cells[2].Value;
                    Row.Cells[2].ReadOnly = true;
                    Row.Cells[3].Style.BackColor = FASTGlobals.DataGridViewInactiveCell;
                    Row.Cells[3].Value = NewLine ? "0" : Row.Cells[3].Value;
                    Row.Cells[3].ReadOnly = true;
                    Row.Cells[4].Style.BackColor = FASTGlobals.DataGridViewInactiveCell;
                    Row.Cells[4].ReadOnly = true;
                    Row.Cells[5].Style.BackColor = FASTGlobals.DataGridViewInactiveCell;
                    Row.Cells[5].ReadOnly = true;
                    Row.Cells[6].Style.BackColor = FASTGlobals.DataGridViewInactiveCell;
                    Row.Cells[6].ReadOnly = true;
                    Row.Cells[7].Style.BackColor = FASTGlobals.DataGridViewInactiveCell;
                    Row.Cells[7].ReadOnly = true;
                    Row.Cells[8].Style.BackColor = FASTGlobals.DataGridViewInactiveCell;
                    Row.Cells[8].ReadOnly = true;
                    Row.Cells[9].Style.BackColor = FASTGlobals.DataGridViewInactiveCell;
                    ((DataGridViewCheckBoxCell)Row.Cells[9]).Value = false;
                    Row.Cells[9].ReadOnly = true;
                    Row.Cells[10].Style.BackColor = FASTGlobals.DataGridViewInactiveCell;
                    Row.Cells[10].Value = NewLine ? DateTime.Now : Row.Cells[10].Value;
                    Row.Cells[10].ReadOnly = true;
                    Row.Cells[11].Style.BackColor = FASTGlobals.DataGridViewInactiveCell;
                    if(NewLine)
                    {
                        ((FASTCustomControls.NumericUpDownCell)Row.Cells[11]).Max = 40;
                        ((FASTCustomControls.NumericUpDownCell)Row.Cells[11]).Min = -50;
                        Row.Cells[11].Value = (decimal) 0.0;
                    }
                    else Row.Cells[11].Value = NewLine ? "0" : Row.Cells[11].Value;
                    Row.Cells[11].ReadOnly = true;
                    Row.Cells[12].Style.BackColor = FASTGlobals.DataGridViewInactiveCell;
                    Row.Cells[12].Value = NewLine ? "0" : Row.Cells[12].Value;
                    Row.Cells[12].ReadOnly = true;
                }

                if (Row.Cells[1].Value.ToString() == "Cooling")
                {
                    if (NewLine)
                    {
                        ((FASTCustomControls.NumericUpDownCell)Row.Cells[11]).Max = 40;
                        ((FASTCustomControls.NumericUpDownCell)Row.Cells[11]).Min = -50;
                        Row.Cells[11].Value = (decimal)0.0;
                    }
                    else Row.Cells[11].Value = NewLine ? "0" : Row.Cells[11].Value;
                    Row.Cells[11].Style.BackColor = FASTGlobals.DataGridViewActiveCell;
                    Row.Cells[11].ReadOnly = false;
                }

                if (Row.Cells[1].Value.ToString() == "Idle")
                {
                    // An Idle row writes the integer 0, where the other blocks write the string
                    // "0".
                    Row.Cells[12].Value = NewLine ? 0 : Row.Cells[12].Value;
                    Row.Cells[12].Style.BackColor = FASTGlobals.DataGridViewActiveCell;
                    Row.Cells[12].ReadOnly = false;
                }
                if (Row.Cells[1].Value.ToString() == "Wait till")
                {
                    Row.Cells[10].Value = NewLine ? DateTime.Now : Row.Cells[10].Value;
                    Row.Cells[10].Style.BackColor = FASTGlobals.DataGridViewActiveCell;
                    Row.Cells[10].ReadOnly = false;
                }

                if (Row.Cells[1].Value.ToString() == "Autofind Focus Star")
                {
                    Row.Cells[4].Style.BackColor = FASTGlobals.DataGridViewActiveCell;
                    Row.Cells[4].Value = NewLine ? "" : Row.Cells[4].Value;
                    Row.Cells[4].ReadOnly = false;
                    Row.Cells[5].Style.BackColor = FASTGlobals.DataGridViewActiveCell;
                    Row.Cells[5].Value = NewLine ? "" : Row.Cells[5].Value;
                    Row.Cells[5].ReadOnly = false;
                }
                if (Row.Cells[1].Value.ToString() == "Focus")
                {
                    Row.Cells[4].Style.BackColor = FASTGlobals.DataGridViewActiveCell;
                    // New Focus rows take the first item of dgvSession's combo columns 4 and 5,
                    // not the first item of Grid's.
                    Row.Cells[4].Value = NewLine ? ((DataGridViewComboBoxColumn)dgvSession.Columns[4]).Items[0] : Row.Cells[4].Value;
                    Row.Cells[4].ReadOnly = false;
                    Row.Cells[5].Style.BackColor = FASTGlobals.DataGridViewActiveCell;
                    Row.Cells[5].Value = NewLine ? ((DataGridViewComboBoxColumn)dgvSession.Columns[5]).Items[0] : Row.Cells[5].Value;
                    Row.Cells[5].ReadOnly = false;
                }

                // For a Target row, columns 2–5, 8 and 9 are editable, and 6 and 10–12 are locked.
                // Columns 10, 11 and 12 are reset (to the current time, "0" and "0") even when
                // NewLine is false.
                if (Row.Cells[1].Value.ToString() == "Target")
                {
                    Row.Cells[2].Style.BackColor = FASTGlobals.DataGridViewActiveCell;
                    Row.Cells[2].Value = NewLine ? "" : Row.Cells[2].Value;
                    Row.Cells[2].ReadOnly = false;
                    Row.Cells[3].Style.BackColor = FASTGlobals.DataGridViewActiveCell;
                    Row.Cells[3].Value = NewLine ? "" : Row.Cells[3].Value;
                    Row.Cells[3].ReadOnly = false;
                    Row.Cells[4].Style.BackColor = FASTGlobals.DataGridViewActiveCell;
                    Row.Cells[4].Value = NewLine ? ((DataGridViewComboBoxColumn)dgvSession.Columns[4]).Items[0] : Row.Cells[4].Value;
                    Row.Cells[4].ReadOnly = false;
                    Row.Cells[5].Style.BackColor = FASTGlobals.DataGridViewActiveCell;
                    Row.Cells[5].Value = NewLine ? ((DataGridViewComboBoxColumn)dgvSession.Columns[5]).Items[0] : Row.Cells[5].Value;
                    Row.Cells[5].ReadOnly = false;
                    Row.Cells[6].Style.BackColor = FASTGlobals.DataGridViewInactiveCell;
                    Row.Cells[6].Value = NewLine ? "0" : Row.Cells[6].Value;
                    Row.Cells[6].ReadOnly = true;
                    Row.Cells[8].Style.BackColor = FASTGlobals.DataGridViewActiveCell;
                    Row.Cells[8].Value = NewLine ? "1" : Row.Cells[8].Value;
                    Row.Cells[8].ReadOnly = false;
                    Row.Cells[9].Style.BackColor = FASTGlobals.DataGridViewActiveCell;
                    Row.Cells[9].Value = NewLine ? "false" : Row.Cells[9].Value;
                    Row.Cells[9].ReadOnly = false;
                    Row.Cells[10].Style.BackColor = FASTGlobals.DataGridViewInactiveCell;
                    Row.Cells[10].Value = DateTime.Now;
                    Row.Cells[10].ReadOnly = true;
                    Row.Cells[11].Value = "0";
                    Row.Cells[11].Style.BackColor = FASTGlobals.DataGridViewInactiveCell;
                    Row.Cells[11].ReadOnly = true;
                    Row.Cells[12].Style.BackColor = FASTGlobals.DataGridViewInactiveCell;
                    Row.Cells[12].Value = "0";
                    Row.Cells[12].ReadOnly = true;
                }

                // Covers every row of Grid, not only Row. Any cell drawn in the inactive color is
                // cleared: false for the checkbox columns 7 and 9, and an empty string otherwise.
                // For example, a new Park row gets DateTime.Now in column 10 above, and that value
                // ends up as "" here.
                foreach (DataGridViewRow r in Grid.Rows)
                {
                    foreach (DataGridViewCell c in r.Cells)
                    {
                        if(c.Style.BackColor == FASTGlobals.DataGridViewInactiveCell)
                        {
                            if (c.ColumnIndex == 9 || c.ColumnIndex == 7) c.Value = false;
                            else c.Value = "";
                        }
                    }
                }
            }
            catch
            {

            }
        }
        #endregion

        #region BLACKLIST
        /// <summary>
        /// A public wrapper so callers outside the form can run the private blacklist loader.
        /// </summary>
        public void LoadBlackListedHIP()
        {
            loadBlackListedHIP();
        }
        #endregion

        #region FILTER DATA

        /// <summary>
        /// A public wrapper so callers outside the form can run the private filter data loader.
        /// </summary>
        public void LoadFilterData()
        {
            loadFilterData();
        }
        #endregion
    }
}
