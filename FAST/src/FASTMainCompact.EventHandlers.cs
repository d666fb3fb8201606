/*
 * Runs the compact main form's UI event handlers, which mostly read and write shared state on
 * FASTGlobals rather than form fields. Focuser moves and the PHD2 graph reader run on separate
 * threads, while grids, labels and dialogs are handled on the UI thread. A SIMBAD lookup fills the
 * target coordinate text boxes and sets a found flag that scripts can read. A layout switch
 * deletes the guiding labels, rebuilds the controls from a layout file and then recreates the
 * labels. Several handlers end by invalidating pcbAltitude so it repaints with the changed input.
 */
namespace FAST
{
    using FASTCustomControls;
    using FASTTools;
    using Microsoft.WindowsAPICodePack.Dialogs;
    using Microsoft.WindowsAPICodePack.Taskbar;
    using Newtonsoft.Json.Linq;
    using ProgressBarsBasic;
    using Recognition.NeuralNet;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.OleDb;
    using System.Data.SqlClient;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Text;
    using System.Linq;
    using System.Net.Http;
    using System.Threading;
    using System.Windows.Forms;
    using System.Xml.Linq;
    using Telegram.Bot;

    public partial class FASTMainCompact : Form
    {
        /// <summary>
        /// Sets the wait cursor on the UI thread, logs the move, then calls MoveFocuser with the
        /// negated ManualMoveStep on a new thread so the form keeps responding while the focuser
        /// travels.
        /// </summary>
        private void BtnMoveLeft_Click(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            this.writelog(string.Format("> Moving focuser: -{0} steps", FASTGlobals.FASTAutofocus.ManualMoveStep), false, false);
            new Thread(delegate ()
            {
                FASTGlobals.Automation.MoveFocuser(-FASTGlobals.FASTAutofocus.ManualMoveStep);
                // The cursor can only be changed on the UI thread, so the reset is marshalled back
                // with Invoke and runs only after MoveFocuser has returned.
                base.Invoke(new MethodInvoker(() => this.Cursor = Cursors.Default));
            }).Start();
        }

        /// <summary>
        /// Mirror of BtnMoveLeft_Click that passes the positive ManualMoveStep, e.g. a step of 50
        /// moves the focuser by +50.
        /// </summary>
        private void BtnMoveRight_Click(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            this.writelog(string.Format("> Moving focuser: +{0} steps", FASTGlobals.FASTAutofocus.ManualMoveStep), false, false);
            new Thread(delegate ()
            {
                FASTGlobals.Automation.MoveFocuser(FASTGlobals.FASTAutofocus.ManualMoveStep);
                base.Invoke(new MethodInvoker(() => this.Cursor = Cursors.Default));
            }).Start();
        }

        /// <summary>
        /// Scrolls the filter grid by exactly one row per wheel event, whatever the wheel delta.
        /// Math.Sign turns a delta of 120 into +1 and -120 into -1. For example, index 3 with delta
        /// -120 becomes 2, index 0 with delta -120 clamps to 0, and the last row with delta +120
        /// clamps to Rows.Count - 1.
        /// </summary>
        private void dgvFilterMapping_MouseWheel(object sender, MouseEventArgs e)
        {
            // With no rows there is no valid index to set, and assigning
            // FirstDisplayedScrollingRowIndex out of range throws, so the handler leaves early.
            if (FASTGlobals.DgvFilterMapping.Rows.Count == 0)
            {
                return;
            }
            if ((FASTGlobals.DgvFilterMapping.FirstDisplayedScrollingRowIndex + Math.Sign(e.Delta)) < 0)
            {
                FASTGlobals.DgvFilterMapping.FirstDisplayedScrollingRowIndex = 0;
            }
            else if ((FASTGlobals.DgvFilterMapping.FirstDisplayedScrollingRowIndex + Math.Sign(e.Delta)) >= FASTGlobals.DgvFilterMapping.Rows.Count)
            {
                FASTGlobals.DgvFilterMapping.FirstDisplayedScrollingRowIndex = FASTGlobals.DgvFilterMapping.Rows.Count - 1;
            }
            else
            {
                FASTGlobals.DgvFilterMapping.FirstDisplayedScrollingRowIndex += Math.Sign(e.Delta);
            }
        }

        /// <summary>
        /// Same one-row-per-notch scrolling as the filter grid, but with no empty-grid check. Any
        /// exception thrown by the FirstDisplayedScrollingRowIndex setter is swallowed by the empty
        /// catch, so that wheel event simply changes nothing.
        /// </summary>
        private void dgvSession_MouseWheel(object sender, MouseEventArgs e)
        {
            try
            {
                if ((this.dgvSession.FirstDisplayedScrollingRowIndex + Math.Sign(e.Delta)) < 0)
                {
                    this.dgvSession.FirstDisplayedScrollingRowIndex = 0;
                }
                else if ((this.dgvSession.FirstDisplayedScrollingRowIndex + Math.Sign(e.Delta)) > this.dgvSession.Rows.Count)
                {
                    this.dgvSession.FirstDisplayedScrollingRowIndex = this.dgvSession.Rows.Count - 1;
                }
                else
                {
                    this.dgvSession.FirstDisplayedScrollingRowIndex += Math.Sign(e.Delta);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Makes the checkbox column at index 2 behave like a radio group. Clicking a checkbox in
        /// any data row leaves that row as the only checked one, and its row index becomes
        /// Mainfilter. Header clicks arrive with RowIndex -1 and are ignored.
        /// </summary>
        private void DgvFilterMapping_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == 2 && e.RowIndex >= 0)
            {
                if (FASTGlobals.DgvFilterMapping.Rows.Count > 0)
                {
                    // Every row is cleared first, so the toggle that follows reads false and
                    // always sets the clicked row to true; the (bool) cast cannot meet a null
                    // value there.
                    foreach (DataGridViewRow row in FASTGlobals.DgvFilterMapping.Rows)
                    {
                        DataGridViewCheckBoxCell currentOS = (DataGridViewCheckBoxCell)row.Cells[2];
                        currentOS.Value = false;
                    }
                    ((DataGridViewCheckBoxCell)FASTGlobals.DgvFilterMapping.Rows[e.RowIndex].Cells[2]).Value = !(bool)((DataGridViewCheckBoxCell)FASTGlobals.DgvFilterMapping.Rows[e.RowIndex].Cells[2]).Value;
                    FASTGlobals.FASTAutofocus.Mainfilter = e.RowIndex;
                }
            }
        }

        private void PcbStopAutofocus_Click(object sender, EventArgs e)
        {
            // The abort proceeds only when Yes is pressed in this dialog.
            if (MessageBox.Show(string.Format("Aborting FAST {0}", (FASTGlobals.FASTThreads.AutoFocus == null) ? "V-Curve" : "Autofocus"), "FAST", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) != DialogResult.Yes)
            {
                return;
            }
            // A non-null AutoFocus thread takes priority; otherwise the VCurve thread is the one
            // aborted, which matches the wording chosen for the dialog.
            Thread focusThread = (FASTGlobals.FASTThreads.AutoFocus == null) ? FASTGlobals.FASTThreads.VCurve : FASTGlobals.FASTThreads.AutoFocus;
            // The step-value search is stopped by raising a flag that the search is expected to
            // poll, and the handler returns without moving the focuser or aborting any thread.
            if (FASTGlobals.FASTAutofocus.AutoFindSuitableFocuserStepValueRunning)
            {
                FASTGlobals.FASTAutofocus.AutoFindSuitableFocuserStepValueStop = true;
                return;
            }
            // The null-conditional check skips both a thread that was never created and one that
            // has already finished.
            if (focusThread?.IsAlive == true)
            {
                try
                {
                    // The focuser is sent back to its starting position before Thread.Abort raises
                    // ThreadAbortException in the focus thread. If the move throws, the abort is
                    // skipped and the error is traced and logged.
                    FASTGlobals.Automation.MoveFocuserAbsolute(FASTGlobals.FASTAutofocus.FocuserStartingPosition);
                    focusThread.Abort();
                }
                catch (Exception ex)
                {
                    Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                    this.writelog(string.Format("> Autofocus aborting failed --> {0}", ex.Message), false, false);
                }
            }
        }

        /// <summary>
        /// Looks up the object named in txtSIMBADObjectName and, on success, writes RA and Dec into
        /// separate two-digit text boxes. RA seconds are truncated to an int, e.g. 12.8 becomes
        /// "12". Declination degrees are written as an absolute value with the hemisphere in its
        /// own box, so -5° 30' 12" becomes "05", "30", "12" and "S". Every value other than -1 in
        /// Sign gives "N".
        /// </summary>
        private void PcbSIMBADSearch_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.txtSIMBADObjectName.Text == "")
                {
                    MessageBox.Show("SIMBAD object hasn't been specified", "FAST", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                else
                {
                    this.Cursor = Cursors.WaitCursor;
                    FASTTools.Tools.SIMBAD simbad = new FASTTools.Tools.SIMBAD(this.txtSIMBADObjectName.Text);
                    // The flag is cleared before the lookup so that a failed or throwing lookup
                    // leaves it false. Message boxes are suppressed while a script action runs, so
                    // a script learns the result only through this flag.
                    FASTGlobals.FASTScripting.SimbadObjectFound = false;
                    if (simbad.LookUp())
                    {
                        this.txtRATargetHH.Text = simbad.RATarget.HH.ToString().PadLeft(2, '0');
                        this.txtRATargetMM.Text = simbad.RATarget.MM.ToString().PadLeft(2, '0');
                        this.txtRATargetSS.Text = ((int)simbad.RATarget.SS).ToString().PadLeft(2, '0');
                        this.txtDECTargetDD.Text = Math.Abs(simbad.DECTarget.DD).ToString().PadLeft(2, '0');
                        this.txtDECTargetMM.Text = simbad.DECTarget.MM.ToString().PadLeft(2, '0');
                        this.txtDECTargetSS.Text = simbad.DECTarget.SS.ToString().PadLeft(2, '0');
                        this.txtDECTargetSign.Text = (simbad.DECTarget.Sign == -1) ? "S" : "N";
                        FASTGlobals.FASTScripting.SimbadObjectFound = true;
                        if (!FASTGlobals.FASTScripting.ScriptActionRunning)
                        {
                            MessageBox.Show("Object found in SIMBAD", "FAST", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                    }
                    else if (!FASTGlobals.FASTScripting.ScriptActionRunning)
                    {
                        MessageBox.Show("Can't find the specified object", "FAST", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                    this.Cursor = Cursors.Default;
                    this.pcbAltitude.Invalidate();
                }
            }
            catch (Exception exception1)
            {
                Tools.WriteTrace(exception1, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
            }
        }

        /// <summary>
        /// Decreases the value shown in lblScale1 through the sequence 9, 8 … 2, 1, 0.5. Values of
        /// 2 or more drop by 1 and smaller values drop by 0.5, and the handler stops at 0.5. Only
        /// direct children of the form are searched, and if lblScale1 is not found the value stays
        /// 0.
        /// </summary>
        private void PcbGGYScaleZoomIn_Click(object sender, EventArgs e)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                Thread.Sleep(100);
                double valore = 0.0;
                foreach (Control ctrl in this.Controls)
                {
                    if (ctrl.Name == "lblScale1")
                    {
                        valore = Convert.ToDouble(StringExtensions.FASTReplaceDecSep(ctrl.Text));
                        // Exact equality is reliable here because 0.5 and every value reached by
                        // steps of 1 or 0.5 are exactly representable doubles.
                        if (valore == 0.5)
                        {
                            this.Cursor = Cursors.Default;
                            return;
                        }
                        if (valore >= 2.0)
                        {
                            valore--;
                            // The literal + in the format adds a leading sign, and Replace forces
                            // a dot separator whatever the culture, e.g. 3 becomes "+3.00". The
                            // label is read back through FASTReplaceDecSep before parsing.
                            ctrl.Text = valore.ToString("+0.00").Replace(",", ".");
                        }
                        else
                        {
                            valore -= 0.5;
                            ctrl.Text = valore.ToString("+0.00").Replace(",", ".");
                        }
                        break;
                    }
                }
                // The other three labels are derived from the new top value v as v/2, -v/2 and -v.
                // For v = 2 that gives "+1.00", "-1.00" and "-2.00".
                foreach (Control ctrl in this.Controls)
                {
                    if (ctrl.Name == "lblScale2")
                    {
                        ctrl.Text = (valore / 2.0).ToString("+0.00").Replace(",", ".");
                    }
                    if (ctrl.Name == "lblScale3")
                    {
                        ctrl.Text = (-valore / 2.0).ToString("0.00").Replace(",", ".");
                    }
                    if (ctrl.Name == "lblScale4")
                    {
                        ctrl.Text = (-valore).ToString("0.00").Replace(",", ".");
                    }
                }
            }
            catch (Exception exception1)
            {
                Tools.WriteTrace(exception1, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
            }
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Inverse of the zoom-in handler: the sequence runs 0.5, 1, 2 … 9 and stops at 9.0. Values
        /// above 0.5 rise by 1, and 0.5 or less rises by 0.5, so 0.5 goes to 1 and 1 goes to 2.
        /// </summary>
        private void PcbGGYScaleZoomOut_Click(object sender, EventArgs e)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                Thread.Sleep(100);
                double valore = 0.0;
                foreach (Control ctrl in this.Controls)
                {
                    if (ctrl.Name == "lblScale1")
                    {
                        valore = Convert.ToDouble(StringExtensions.FASTReplaceDecSep(ctrl.Text));
                        if (valore == 9.0)
                        {
                            this.Cursor = Cursors.Default;
                            return;
                        }
                        if (valore > 0.5)
                        {
                            valore++;
                            ctrl.Text = valore.ToString("+0.00").Replace(",", ".");
                        }
                        else
                        {
                            valore += 0.5;
                            ctrl.Text = valore.ToString("+0.00").Replace(",", ".");
                        }
                        break;
                    }
                }
                // The derived labels are rebuilt with the same v/2, -v/2 and -v rule as in the
                // zoom-in handler.
                foreach (Control ctrl in this.Controls)
                {
                    if (ctrl.Name == "lblScale2")
                    {
                        ctrl.Text = (valore / 2.0).ToString("+0.00").Replace(",", ".");
                    }
                    if (ctrl.Name == "lblScale3")
                    {
                        ctrl.Text = (-valore / 2.0).ToString("0.00").Replace(",", ".");
                    }
                    if (ctrl.Name == "lblScale4")
                    {
                        ctrl.Text = (-valore).ToString("0.00").Replace(",", ".");
                    }
                }
            }
            catch (Exception exception1)
            {
                Tools.WriteTrace(exception1, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
            }
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Toggles whether the PHD2 guiding graph is shown. The graph-reading thread is started or
        /// aborted only while FASTGuidingOn is false. The AutoGuidingGraphIntegrated flag and the
        /// green or red flag icon change either way.
        /// </summary>
        private void PcbActivatePHD2Graph_Click(object sender, EventArgs e)
        {
            try
            {
                if (!FASTGlobals.FASTSession.AutoGuidingGraphIntegrated)
                {
                    if (!FASTGlobals.FASTAutoGuiding.FASTGuidingOn)
                    {
                        try
                        {
                            FASTGlobals.PHD2.PHD2Object.Guiding = true;
                            // readPHD2guidingdata runs on its own thread, and the thread is stored
                            // in FASTThreads.PHD2graph so the off branch can abort it later.
                            FASTGlobals.FASTThreads.PHD2graph = new Thread(() => this.readPHD2guidingdata(false));
                            FASTGlobals.FASTThreads.PHD2graph.Start();
                        }
                        catch (Exception exception1)
                        {
                            Tools.WriteTrace(exception1, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                        }
                    }
                    FASTGlobals.FASTSession.AutoGuidingGraphIntegrated = true;
                    this.pcbActivatePHD2Graph.BackgroundImage = Properties.Resources.flag_green;
                }
                else
                {
                    if (!FASTGlobals.FASTAutoGuiding.FASTGuidingOn)
                    {
                        try
                        {
                            // If no graph thread was ever created, this throws
                            // NullReferenceException, which is caught and traced, and the flag is
                            // still switched off.
                            FASTGlobals.FASTThreads.PHD2graph.Abort();
                        }
                        catch (Exception exception2)
                        {
                            Tools.WriteTrace(exception2, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                        }
                    }
                    FASTGlobals.FASTSession.AutoGuidingGraphIntegrated = false;
                    this.pcbActivatePHD2Graph.BackgroundImage = Properties.Resources.flag_red;
                }
            }
            catch (Exception exception3)
            {
                Tools.WriteTrace(exception3, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
            }
        }

        /// <summary>
        /// Switches between the compact and extended layouts while drawing is suspended. The
        /// guiding labels are deleted before the controls are rebuilt from the layout file and
        /// drawn again afterwards. The size produced by the new layout is then stored in _originalH
        /// and _originalW.
        /// </summary>
        private void ChkCompactLayout_CheckedChanged(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            FASTGlobals.SuspendDrawing(this);
            this.deleteguidinglabels();
            if (((CheckBox)sender).Checked)
            {
                this.redrawcontrolsforlowerresolutions("compactlayout.fast");
            }
            else
            {
                this.redrawcontrolsforlowerresolutions("extendedlayout.fast");
            }
            this.drawguidinglabels();
            this._originalH = base.Height;
            this._originalW = base.Width;
            this.Cursor = Cursors.Default;
            // Drawing is resumed before Refresh and Invalidate so that the rebuilt layout is
            // actually painted.
            FASTGlobals.ResumeDrawing(this);
            this.Refresh();
            this.Invalidate();
        }

        private void TxtCataloguePath_DoubleClick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Ctrl+C copies the selected item's text. Ctrl+A copies every item, each followed by CRLF,
        /// so items "a" and "b" give "a\r\nb\r\n". For Ctrl+A the list temporarily switches to
        /// MultiExtended and a window message is sent to its handle, then it returns to single
        /// selection.
        /// </summary>
        private void LsbAstrometry_KeyDown(object sender, KeyEventArgs e)
        {
            ListBox listBox1 = (ListBox)sender;
            if (e.Control && (e.KeyCode == Keys.C) && (listBox1.SelectedItem != null))
            {
                Clipboard.SetText(listBox1.SelectedItem.ToString());
            }
            if (e.Control && (e.KeyCode == Keys.A))
            {
                listBox1.SelectionMode = SelectionMode.MultiExtended;
                FASTGlobals.SendMessage(listBox1.Handle, 0x185, new IntPtr(1), new IntPtr(-1));
                string content = "";
                int num2 = listBox1.Items.Count - 1;
                for (int i = 0; i <= num2; i++)
                {
                    content = content + listBox1.Items[i].ToString() + "\r\n";
                }
                listBox1.SelectionMode = SelectionMode.One;
                // Clipboard.SetText throws on an empty string, so an empty list leaves the
                // clipboard unchanged.
                if (content != "")
                {
                    Clipboard.SetText(content);
                }
            }
        }

        /// <summary>
        /// Shows the chosen .cnn path in the clicked text box and loads the network from that file.
        /// If loading fails for any reason, Network is set to null so no earlier network stays
        /// active. Cancelling the dialog changes nothing.
        /// </summary>
        private void TxtNetworkPath_Click(object sender, EventArgs e)
        {
            OpenFileDialog FileOpenDialog = new OpenFileDialog
            {
                Title = "Select a network",
                Filter = "Network (*.cnn)|*.cnn"
            };
            if (FileOpenDialog.ShowDialog() == DialogResult.OK)
            {
                ((TextBox)sender).Text = FileOpenDialog.FileName;
                try
                {
                    FASTGlobals.Network = CNNFileManager.GetNetwork(FileOpenDialog.FileName);
                }
                catch
                {
                    FASTGlobals.Network = null;
                }
            }
        }


        /// <summary>
        /// Invalidating pcbAltitude makes it repaint when the observation date changes, and that
        /// repaint is the handler's only effect.
        /// </summary>
        private void DtpObservationDate_ValueChanged(object sender, EventArgs e)
        {
            this.pcbAltitude.Invalidate();
        }


    }
}
