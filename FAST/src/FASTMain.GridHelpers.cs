/*
 * Keeps the main form's controls and session grid in step with the shared session state in
 * FASTGlobals.FASTSession, and copies the session's action rows between the grid and a DataTable.
 * controlhandling reads SessionRunning, Pause, Focusing and CurrentAction to enable or lock
 * controls, and it moves the bullet marker to the row of the current action. The table helpers
 * build a table's columns from the grid's column names, copy rows that are not done into the
 * table, and rebuild the grid from the table. In append mode, rows already reached by the session
 * keep their values from the table. Most methods catch exceptions and write them to the trace file
 * instead of passing them on.
 */
using System;
using System.Windows.Forms;
using Ookii.Dialogs;
using static FAST.FASTCustomControls;
using FASTTools;
using FAST.Properties;
using System.Management;
using Telegram.Bot;
using System.Drawing;
using Tools = FASTTools.Tools;
using System.IO.Ports;

namespace FAST
{
    public partial class FASTMain : Form
    {
        private void controlhandling()
        {
            try
            {
                // WinForms controls may only be touched from the thread that owns the form, so a
                // call from any other thread is re-run through Invoke, and this call returns at
                // once.
                if (InvokeRequired)
                {
                    Invoke(new Action(controlhandling));
                    return;
                }

                // The focus field and target groups stay editable when no session is running, and
                // also while a running session is paused.
                grbFocusField.Enabled = !FASTGlobals.FASTSession.SessionRunning || FASTGlobals.FASTSession.Pause;
                grbTarget.Enabled = !FASTGlobals.FASTSession.SessionRunning || FASTGlobals.FASTSession.Pause;

                tsbConnectCamera.Enabled = !FASTGlobals.FASTSession.SessionRunning;
                tsbConnectMount.Enabled = !FASTGlobals.FASTSession.SessionRunning;
                tsbConnectPHD2.Enabled = !FASTGlobals.FASTSession.SessionRunning;
                tsbConnectFocuser.Enabled = !FASTGlobals.FASTSession.SessionRunning;
                tsbConnectFilterWheel.Enabled = !FASTGlobals.FASTSession.SessionRunning;
                tsbExecuteSession.Enabled = !FASTGlobals.FASTSession.SessionRunning;
                pcbRunActions.Enabled = !FASTGlobals.FASTSession.SessionRunning;

                tsbConnect.Enabled = !FASTGlobals.FASTSession.SessionRunning;
                btnManualFocus.Enabled = !FASTGlobals.FASTSession.SessionRunning;
                btnPause.Enabled = FASTGlobals.FASTSession.SessionRunning;
                btnAbort.Enabled = FASTGlobals.FASTSession.SessionRunning;
                btnAddLine.Enabled = !FASTGlobals.FASTSession.SessionRunning;
                btnRemoveLine.Enabled = !FASTGlobals.FASTSession.SessionRunning;
                tsbCapture.Enabled = !FASTGlobals.FASTSession.SessionRunning;

                // While a session runs, this box is unchecked and locked; once the session stops,
                // it is checked and enabled again.
                chkTTTFromTarget.Checked = !FASTGlobals.FASTSession.SessionRunning;
                chkTTTFromTarget.Enabled = !FASTGlobals.FASTSession.SessionRunning;

                tsbAutoFocus.Enabled = !FASTGlobals.FASTSession.SessionRunning;
                tsbVCurve.Enabled = !FASTGlobals.FASTSession.SessionRunning;

                pcbAutoFindFocusStar.Enabled = !FASTGlobals.FASTSession.SessionRunning;
                pcbMoveInsideDefocusArea.Enabled = !FASTGlobals.FASTSession.SessionRunning;

                tsbCapture.Enabled = !FASTGlobals.FASTSession.SessionRunning;

                // This replaces the value set for btnAbort above. Abort is allowed only while an
                // exposure or a focus run is underway and image analysis cannot start. For
                // example, a running session that is neither exposing nor focusing disables the
                // button.
                btnAbort.Enabled = FASTGlobals.FASTSession.SessionRunning &&
                                   (FASTGlobals.IsExposing || FASTGlobals.FASTSession.Focusing) &&
                                   !FASTGlobals.FASTSession.CanStartImageAnalysis;
                pcbActivatePHD2Graph.Enabled = FASTGlobals.FASTSession.SessionRunning;
                pcbSIMBADSearch.Enabled = !FASTGlobals.FASTSession.SessionRunning;
                // Locking the grid keeps rows from being edited while the session works through
                // them by index.
                dgvSession.ReadOnly = FASTGlobals.FASTSession.SessionRunning;
                pcbOpenSettings.Enabled = !FASTGlobals.FASTSession.Focusing;

                tsbFASTAutoGuidingCalibration.Enabled = !FASTGlobals.FASTSession.SessionRunning;
                tsbFASTAutoGuidingStart.Enabled = !FASTGlobals.FASTSession.SessionRunning;

                // Once a session is seen running, trace writing is switched on; nothing here
                // switches it off.
                if (FASTGlobals.FASTSession.SessionRunning) FASTGlobals.FASTTrace.WriteTraceFile = true;
                // -1 means no current action, so when no session is running the marker loop below
                // is skipped.
                FASTGlobals.FASTSession.CurrentAction = !FASTGlobals.FASTSession.SessionRunning ? -1 : FASTGlobals.FASTSession.CurrentAction;

                if (FASTGlobals.FASTSession.CurrentAction > -1)
                {
                    foreach (DataGridViewRow row in dgvSession.Rows)
                    {
                        if (row.Index == FASTGlobals.FASTSession.CurrentAction)
                        {
                            // A 1x1 bitmap is the "no marker" placeholder. Checking its width
                            // means the image is only swapped when the marker state changes, not
                            // on every call. A cell 0 value that is not a Bitmap throws and ends
                            // up in the catch.
                            if (((Bitmap)((DataGridViewImageCell)row.Cells[0]).Value).Width == 1)
                            {
                                ((DataGridViewImageCell)row.Cells[0]).Value = Resources.bullet_blue;
                            }
                        }
                        else
                        {
                            if (((Bitmap)((DataGridViewImageCell)row.Cells[0]).Value).Width != 1)
                            {
                                ((DataGridViewImageCell)row.Cells[0]).Value = new Bitmap(1, 1);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
            }
        }

        /// <summary>
        /// Adds one table column per grid column, in the same order, so column positions match the
        /// grid's. Index i only refers to the column just added when the table starts with no
        /// columns.
        /// </summary>
        private void setupdatatablefromdatagridview(System.Data.DataTable Table, DataGridView GridView)
        {
            try
            {
                int i = 0;
                foreach (DataGridViewColumn col in GridView.Columns)
                {
                    Table.Columns.Add();
                    Table.Columns[i].ColumnName = col.Name;
                    i++;
                }
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
            }
        }

        private void filldatatablefromdatagridview(System.Data.DataTable Table, DataGridView GridView, bool Append = false)
        {
            try
            {
                // A full rebuild happens when append mode is off, when the table is empty, or when
                // there is no current action. It copies the twelve cells of each grid row whose
                // clnDone value is not true.
                if (!Append || Table.Rows.Count == 0 || FASTGlobals.FASTSession.CurrentAction < 0)
                {
                    Table.Rows.Clear();
                    foreach (DataGridViewRow row in dgvSession.Rows)
                    {
                        if (!Convert.ToBoolean(row.Cells["clnDone"].Value))
                            Table.Rows.Add(row.Cells[0].Value, row.Cells[1].Value, row.Cells[2].Value, row.Cells[3].Value,
                                row.Cells[4].Value, row.Cells[5].Value, row.Cells[6].Value, row.Cells[7].Value,
                                row.Cells[8].Value, row.Cells[9].Value, row.Cells[10].Value, row.Cells[11].Value);
                    }
                }
                else
                {
                    // In append mode, table rows 0 through CurrentAction are kept and the rows
                    // after them are taken from the grid. For example, with CurrentAction 2, a
                    // 5-row table and a 6-row grid, this gives table rows 0–2 followed by grid
                    // rows 3–5. If the table has fewer than CurrentAction+1 rows, the indexer
                    // throws before Table is cleared, so Table stays unchanged.
                    System.Data.DataTable DataTableTemp = Table.Clone();
                    DataTableTemp.Rows.Clear();

                    for (int i = 0; i <= FASTGlobals.FASTSession.CurrentAction; i++)
                    {
                        DataTableTemp.Rows.Add(Table.Rows[i][0], Table.Rows[i][1], Table.Rows[i][2], Table.Rows[i][3],
                            Table.Rows[i][4], Table.Rows[i][5], Table.Rows[i][6], Table.Rows[i][7],
                            Table.Rows[i][8], Table.Rows[i][9], Table.Rows[i][10], Table.Rows[i][11]);
                    }

                    for (int i = FASTGlobals.FASTSession.CurrentAction + 1; i < dgvSession.Rows.Count; i++)
                    {
                        DataGridViewRow row = dgvSession.Rows[i];
                        DataTableTemp.Rows.Add(row.Cells[0].Value, row.Cells[1].Value, row.Cells[2].Value, row.Cells[3].Value,
                            row.Cells[4].Value, row.Cells[5].Value, row.Cells[6].Value, row.Cells[7].Value,
                            row.Cells[8].Value, row.Cells[9].Value, row.Cells[10].Value, row.Cells[11].Value);
                    }

                    // Table is cleared only after the merged copy is complete, because rows
                    // 0..CurrentAction were read from Table itself.
                    Table.Rows.Clear();

                    for (int i = 0; i < DataTableTemp.Rows.Count; i++)
                    {
                        Table.Rows.Add(DataTableTemp.Rows[i][0], DataTableTemp.Rows[i][1], DataTableTemp.Rows[i][2], DataTableTemp.Rows[i][3],
                            DataTableTemp.Rows[i][4], DataTableTemp.Rows[i][5], DataTableTemp.Rows[i][6], DataTableTemp.Rows[i][7],
                            DataTableTemp.Rows[i][8], DataTableTemp.Rows[i][9], DataTableTemp.Rows[i][10], DataTableTemp.Rows[i][11]);
                    }
                }
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
            }
        }

        /// <summary>
        /// Rebuilds the grid from the table and skips rows with clnDone set. Column 0 always gets a
        /// fresh 1x1 placeholder instead of the stored image, so no row shows the marker until
        /// controlhandling runs again. Cell 11 is bounded to -50..40.
        /// </summary>
        private void filldatagridviewfromdatatable(System.Data.DataTable Table, DataGridView GridView)
        {
            try
            {
                GridView.Rows.Clear();
                foreach (System.Data.DataRow row in Table.Rows)
                {
                    if (!Convert.ToBoolean(row["clnDone"]))
                    {
                        GridView.Rows.Add(new Bitmap(1, 1), row[1], row[2], row[3], row[4], row[5], row[6], row[7],
                            row[8], row[9], row[10], row[11]);
                        ((NumericUpDownCell)GridView.Rows[GridView.Rows.Count - 1].Cells[11]).Max = 40M;
                        ((NumericUpDownCell)GridView.Rows[GridView.Rows.Count - 1].Cells[11]).Min = -50M;
                    }
                }
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
            }
        }

        /// <summary>
        /// Kills every process with the given name. GetProcessesByName runs outside the try, so its
        /// exceptions reach the caller. If one Kill throws, the loop ends and any remaining
        /// processes are left running.
        /// </summary>
        private void killprocess(string ProcessName)
        {
            System.Diagnostics.Process[] p = System.Diagnostics.Process.GetProcessesByName(ProcessName);
            try
            {
                if (p.Length != 0)
                {
                    foreach (System.Diagnostics.Process p1 in p)
                    {
                        p1.Kill();
                    }
                }
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
            }
        }

        private void savesettingstofile()
        {
            // Passes the fixed path FAST\tmp\config.fast under the My Documents path to the
            // overload that takes a file name.
            savesettingstofile($"{FASTGlobals.FASTMyDocumentsPath}\\FAST\\tmp\\config.fast");
        }
    }
}
