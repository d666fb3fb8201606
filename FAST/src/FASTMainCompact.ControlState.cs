using System;
using System.Windows.Forms;
using System.Drawing;
using FASTCustomControls;
using FASTTools;
using FASTCalc;
using Image = System.Drawing.Image;
using Point = System.Drawing.Point;
using ASCOM.DriverAccess;
using FAST.Properties;
using System.Diagnostics;
using System.Xml.XPath;
using System.Net.Http;
using System.Data;
using Microsoft.WindowsAPICodePack.Dialogs;

namespace FAST
{
	/// <summary>
	/// Compact version of FASTMain2
	/// </summary>
	public partial class FASTMainCompact: Form
	{
		#region Control declaration
		/// <summary>
		/// Most of these controls are enabled, disabled or made read-only together by
		/// controlhandling, depending on whether a session is running, paused or focusing.
		/// </summary>
		private FASTPSButton btnSettings;
		private FASTGroupBox grbFocusField;
		private FASTGroupBox grbTarget;
		private CheckBox chkTTTFromTarget;
		private FASTListBox lsbLog;
		private FASTPSButton btnAutoFocus;
		private FASTPSButton btnCapture;
		private FASTPSButton btnConnectPHD2;
		private FASTPSButton btnConnectMount;
		private FASTPSButton btnConnectCamera;
		private FASTPSButton btnConnectFilterWheel;
		private FASTPSButton btnConnect;
		private FASTPSButton btnConnectFocuser;
		private FASTPSButton btnExecuteMultiSession;
		private FASTPSButton btnVCurve;
		private FASTPSButton btnExecuteSession;
		private FASTPSButton btnFASTAutoGuidingCalibration;
		private FASTPSButton btnFASTAutoGuidingStart;
		private FASTPSPictureBox pcbRunActions;
		private FASTPSPictureBox btnManualFocus;
		private FASTPSPictureBox btnAbort;
		private FASTPSPictureBox pcbSIMBADSearch;
		private FASTPSPictureBox btnPause;
		private DataGridView dgvSession;
		/// <summary>
		/// This column's name, "clnDone", is the key the fill methods use to skip rows that are
		/// already done.
		/// </summary>
		private System.Windows.Forms.DataGridViewCheckBoxColumn clnDone;
		private FASTPSPictureBox pcbGuideGraph;
		private FASTPSPictureBox pcbActivatePHD2Graph;
		private System.Windows.Forms.ListBox lsbFASTAutoGuidingLog;
		private FASTPSPictureBox pcbMoveInsideDefocusArea;
		private FASTPSPictureBox pcbAutoFindFocusStar;
		#endregion
		/// <summary>
		/// Only drawFWHMgraph writes this field, and always on the UI thread.
		/// </summary>
		private int _fwhmlogindex;


		#region Threads

		//---------------------------------------------------------------------


    //---------------------------------------------------------------------
    #region GRAPH


		private void drawFWHMgraph(int Index)
		{
			try
			{
				// When called from a worker thread, the method runs itself again on the UI thread
				// through a blocking Invoke and then returns, so the body runs once and only on
				// the UI thread.
				if(InvokeRequired)
				{
					Invoke(new Action<int>(this.drawFWHMgraph), Index);
					return;
				}

        _fwhmlogindex = Index;
			}
			catch(Exception ex)
			{
				// Errors go to the trace file and are not rethrown to the caller.
				Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
			}
		}
		#endregion



		private void writeguidelog(String log, bool update)
		{
			if(InvokeRequired)
			{
				// Calls from other threads are sent back through this same method on the UI
				// thread.
				Invoke(new Action<string, bool>(this.writeguidelog), log, update);
				return;
			}
		}


		private void writeremoterequestslog(String log, bool update)
		{
		}
    #endregion

    //---------------------------------------------------------------------
    #region UPDATE CONTROLS


		private void controlhandling()
		{
			try
			{
				// Control properties must be set on the UI thread, so calls from worker threads
				// are sent back through Invoke first.
				if(InvokeRequired)
				{
					Invoke(new Action(this.controlhandling));
					return;
				}

				// The focus-field and target groups stay editable while no session runs, and also
				// while a running session is paused.
				grbFocusField.Enabled = (!FASTGlobals.FASTSession.SessionRunning || FASTGlobals.FASTSession.Pause);
				grbTarget.Enabled = (!FASTGlobals.FASTSession.SessionRunning || FASTGlobals.FASTSession.Pause);

				btnConnectCamera.Enabled = !FASTGlobals.FASTSession.SessionRunning;
				btnConnectMount.Enabled = !FASTGlobals.FASTSession.SessionRunning;
				btnConnectPHD2.Enabled = !FASTGlobals.FASTSession.SessionRunning;
				btnConnectFocuser.Enabled = !FASTGlobals.FASTSession.SessionRunning;
				btnConnectFilterWheel.Enabled = !FASTGlobals.FASTSession.SessionRunning;
				btnExecuteSession.Enabled = (!FASTGlobals.FASTSession.SessionRunning);
				// Multi-session start also needs the MultiSession flag cleared, so it stays off
				// even when idle if that flag is set.
				btnExecuteMultiSession.Enabled = (!FASTGlobals.FASTSession.SessionRunning && !FASTGlobals.FASTSession.MultiSession);
				pcbRunActions.Enabled = (!FASTGlobals.FASTSession.SessionRunning);
				btnConnect.Enabled = !FASTGlobals.FASTSession.SessionRunning;
				btnManualFocus.Enabled = !FASTGlobals.FASTSession.SessionRunning;
				btnPause.Enabled = FASTGlobals.FASTSession.SessionRunning;
				btnCapture.Enabled = !FASTGlobals.FASTSession.SessionRunning;
				// Each call while idle sets the box to checked, and each call while running clears
				// it, so any choice the user made is overwritten.
				chkTTTFromTarget.Checked = !FASTGlobals.FASTSession.SessionRunning;
				chkTTTFromTarget.Enabled = !FASTGlobals.FASTSession.SessionRunning;
				btnAutoFocus.Enabled = !FASTGlobals.FASTSession.SessionRunning;
				btnVCurve.Enabled = !FASTGlobals.FASTSession.SessionRunning;
				pcbAutoFindFocusStar.Enabled = !FASTGlobals.FASTSession.SessionRunning;
				pcbMoveInsideDefocusArea.Enabled = !FASTGlobals.FASTSession.SessionRunning;
				btnCapture.Enabled = !FASTGlobals.FASTSession.SessionRunning;
				// Abort is offered only during a running session that is exposing, focusing or
				// idle, and never once CanStartImageAnalysis is true.
				btnAbort.Enabled = FASTGlobals.FASTSession.SessionRunning && (FASTGlobals.IsExposing || FASTGlobals.FASTSession.Focusing || FASTGlobals.FASTSession.IdleStatus) && !FASTGlobals.FASTSession.CanStartImageAnalysis;
				pcbActivatePHD2Graph.Enabled = FASTGlobals.FASTSession.SessionRunning;
				pcbSIMBADSearch.Enabled = !FASTGlobals.FASTSession.SessionRunning;
				dgvSession.ReadOnly = FASTGlobals.FASTSession.SessionRunning;
				// Settings depends only on Focusing, so it stays usable during a running session
				// that is not focusing.
				btnSettings.Enabled = !FASTGlobals.FASTSession.Focusing;

				btnFASTAutoGuidingCalibration.Enabled = !FASTGlobals.FASTSession.SessionRunning;
				btnFASTAutoGuidingStart.Enabled = !FASTGlobals.FASTSession.SessionRunning;

				// Tracing is switched on once a session runs, but this method never switches it
				// back off.
				if(FASTGlobals.FASTSession.SessionRunning)
					FASTGlobals.FASTTrace.WriteTraceFile = true;

				// When no session runs, CurrentAction is reset to -1, which skips the row-marker
				// loop below.
				FASTGlobals.FASTSession.CurrentAction = FASTGlobals.FASTSession.SessionRunning ? FASTGlobals.FASTSession.CurrentAction : -1;

				if(FASTGlobals.FASTSession.CurrentAction > -1)
				{
					foreach(DataGridViewRow dr in dgvSession.Rows)
					{
						DataGridViewImageCell imgcell = (DataGridViewImageCell)dr.Cells[0];

						// For example, with CurrentAction 2, row 2 gets the blue bullet and every
						// other row gets a blank 1x1 bitmap. A width of 1 marks a blank cell, so a
						// cell is reassigned only when its state changes.
						if(dr.Index == FASTGlobals.FASTSession.CurrentAction)
						{
							if(((Bitmap)imgcell.Value).Width == 1)
							{
								imgcell.Value = Resources.bullet_blue;
							}
						}
						else
						{
							if(((Bitmap)imgcell.Value).Width != 1)
							{
								imgcell.Value = new Bitmap(1, 1);
							}
						}
					}
				}
			}
			catch(Exception ex)
			{
				Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
			}
		}
		#endregion

		#region SESSION
		/// <summary>
		/// Adds one column per grid column, named after it, so the table can later be indexed by
		/// the same positions and names such as "clnDone". Columns.Add appends while col counts
		/// from 0, so the table must start with no columns for the names to land on the new ones.
		/// </summary>
		private void setupdatatablefromdatagridview(DataTable Table, DataGridView GridView)
		{
			try
			{
				int col = 0;
				foreach(DataGridViewColumn c in GridView.Columns)
				{
					Table.Columns.Add();
					Table.Columns[col].ColumnName = c.Name;
					col++;
				}
			}
			catch(Exception ex)
			{
				Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
			}
		}

		private void filldatatablefromdatagridview(DataTable Table, DataGridView GridView, bool Append = false)
		{
			try
			{
				// The table is rebuilt from scratch unless Append is set, the table already has
				// rows and an action is current.
				if(!(Append && Table.Rows.Count > 0 && FASTGlobals.FASTSession.CurrentAction > -1))
				{
					Table.Rows.Clear();
					foreach(DataGridViewRow r in dgvSession.Rows)
					{
						// Rows are read from dgvSession, and only rows not marked done are copied.
						// Twelve cells are copied, so the grid needs at least twelve columns.
						if(!Convert.ToBoolean(r.Cells["clnDone"].Value))
							Table.Rows.Add(r.Cells[0].Value, r.Cells[1].Value, r.Cells[2].Value, r.Cells[3].Value,
										   r.Cells[4].Value,
										   r.Cells[5].Value, r.Cells[6].Value, r.Cells[7].Value,
										   r.Cells[8].Value, r.Cells[9].Value, r.Cells[10].Value, r.Cells[11].Value);
					}
				}
				else
				{
					DataTable t = Table.Clone();
					t.Rows.Clear();

					// Rows 0 to CurrentAction are kept from the existing table, and the grid's
					// rows after CurrentAction are added behind them. For example, with
					// CurrentAction 1, five table rows and six grid rows, t gets table rows 0 and
					// 1, then grid rows 2 to 5.
					for(int i = 0; i <= FASTGlobals.FASTSession.CurrentAction; i++)
					{
						// If the table has fewer than CurrentAction + 1 rows, this throws before
						// the Clear below runs, so the table is left unchanged.
						t.Rows.Add(Table.Rows[i][0], Table.Rows[i][1], Table.Rows[i][2], Table.Rows[i][3],
								   Table.Rows[i][4], Table.Rows[i][5], Table.Rows[i][6], Table.Rows[i][7],
								   Table.Rows[i][8], Table.Rows[i][9], Table.Rows[i][10], Table.Rows[i][11]);
					}
					for(int i = FASTGlobals.FASTSession.CurrentAction + 1; i < dgvSession.Rows.Count; i++)
					{
						DataGridViewRow r = dgvSession.Rows[i];
						t.Rows.Add(r.Cells[0].Value, r.Cells[1].Value, r.Cells[2].Value, r.Cells[3].Value, r.Cells[4].Value,
								   r.Cells[5].Value, r.Cells[6].Value, r.Cells[7].Value,
								   r.Cells[8].Value, r.Cells[9].Value, r.Cells[10].Value, r.Cells[11].Value);
					}

					// The rows are copied back into the same Table instance rather than replacing
					// it, so the caller's reference sees the merged rows.
					Table.Rows.Clear();
					for(int i = 0; i < t.Rows.Count; i++)
						Table.Rows.Add(t.Rows[i][0], t.Rows[i][1], t.Rows[i][2], t.Rows[i][3],
									   t.Rows[i][4], t.Rows[i][5], t.Rows[i][6], t.Rows[i][7],
									   t.Rows[i][8], t.Rows[i][9], t.Rows[i][10], t.Rows[i][11]);
				}
			}
			catch(Exception ex)
			{
				Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
			}
		}

		/// <summary>
		/// Clears the grid and adds back only the rows not marked done. Column 0 is replaced by a
		/// 1x1 bitmap, which controlhandling treats as a blank marker by its width.
		/// </summary>
		private void filldatagridviewfromdatatable(DataTable Table, DataGridView GridView)
		{
			try
			{
				GridView.Rows.Clear();
				foreach(DataRow r in Table.Rows)
				{
					// The lookup by name needs a column called "clnDone", as
					// setupdatatablefromdatagridview creates.
					if(!Convert.ToBoolean(r["clnDone"]))
					{
						GridView.Rows.Add(
						new Bitmap(1, 1), r[1], r[2],
						r[3], r[4], r[5], r[6], r[7],
						r[8], r[9], r[10], r[11]);

						//Select Last Cell in RowIndex and... Set Max and Min on Optimal offset column
						((NumericUpDownCell)GridView.Rows[GridView.Rows.Count - 1].Cells[11]).Max = 40;
						((NumericUpDownCell)GridView.Rows[GridView.Rows.Count - 1].Cells[11]).Min = -50;
					}
				}
			}
			catch(Exception ex)
			{
				Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
			}
		}
		#endregion

		#region FUNCTIONS
		private void killprocess(string ProcessName)
		{
			// The lookup runs outside the try block, so exceptions from it reach the caller.
			Process[] remoteByName = Process.GetProcessesByName(ProcessName);

			try
			{
				if(remoteByName.Length > 0)
				{
					// If one Kill throws, the loop stops, the error is traced, and the remaining
					// processes are not killed.
					foreach(Process p in remoteByName) p.Kill();
				}
			}
			catch(Exception ex)
			{
				Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
			}
		}



		private void savesettingstofile()
		{
			// Passes a fixed path, FAST\tmp\config.fast under the My Documents folder, to the
			// string overload.
			savesettingstofile(String.Format("{0}\\FAST\\tmp\\config.fast", FASTGlobals.FASTMyDocumentsPath));
		}

		#endregion
	}
}
