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
		private System.Windows.Forms.DataGridViewCheckBoxColumn clnDone;
		private FASTPSPictureBox pcbGuideGraph;
		private FASTPSPictureBox pcbActivatePHD2Graph;
		private System.Windows.Forms.ListBox lsbFASTAutoGuidingLog;
		private FASTPSPictureBox pcbMoveInsideDefocusArea;
		private FASTPSPictureBox pcbAutoFindFocusStar;
		#endregion
		private int _guidelogindex;
		private int _fwhmlogindex;


		#region Threads

		//---------------------------------------------------------------------
		#region MAIN LOG AND REMOTE REQUESTS LOG
		/// <summary>
		/// Writes log
		/// </summary>
		/// <param name="log">Log string</param>
		/// <param name="update">if false new log string is added</param>
		protected void writelog(String log, bool update, bool FromRemote = false)
		{
			// With verbose off, nothing is logged and no thread marshalling happens.
			if (!FASTGlobals.VerboseOn) return;

			if (InvokeRequired)
			{
				// List boxes may be touched only on the UI thread, so calls from worker threads
				// are re-issued through Invoke.
				Invoke(new Action<string, bool, bool>(this.writelog), log, update, FromRemote);
				return;
			}

			if (update)
			{
				// Update mode appends text to the last line of both lists and needs at least one
				// existing line in each. The timestamped copy is appended in place rather than
				// re-stamped.
				lsbLog.Items[lsbLog.Items.Count - 1] = lsbLog.Items[lsbLog.Items.Count - 1]?.ToString() + log;
				//Aggiornamento con timestamp vado a sostituire perchè a due cifre
				FASTGlobals.MainLogListBoxWithTimestamp.Items[FASTGlobals.MainLogListBoxWithTimestamp.Items.Count - 1] = FASTGlobals.MainLogListBoxWithTimestamp.Items[FASTGlobals.MainLogListBoxWithTimestamp.Items.Count - 1]?.ToString() + log;
			}
			else
			{
				if (!FromRemote)
				{
					lsbLog.Items.Add(log);
					log = "[" + DateTime.Now.ToString("yy-MM-dd HH:mm:ss") + "] " + log;
					FASTGlobals.MainLogListBoxWithTimestamp.Items.Add(log);
				}
				else
				{
					// Remote lines go only to lsbLog. The timestamped list does not get them, so
					// the measurement below sees its previous last line.
					log = "[REMOTE] " + log;
					lsbLog.Items.Add(log);
				}
				// LogColors gets one entry per new line, so it keeps the same count as the lines
				// that were added.
				FASTGlobals.LogColors.Add(FASTGlobals.ListboxColor);
			}

			Graphics g = lsbLog.CreateGraphics();
			int lastLen = (int)g.MeasureString(lsbLog.Items[lsbLog.Items.Count - 1].ToString(), lsbLog.Font).Width;

			g = FASTGlobals.MainLogListBoxWithTimestamp.CreateGraphics();
			int lastLen2 = (int)g.MeasureString(FASTGlobals.MainLogListBoxWithTimestamp.Items[FASTGlobals.MainLogListBoxWithTimestamp.Items.Count - 1].ToString(), FASTGlobals.MainLogListBoxWithTimestamp.Font).Width;

			// The horizontal extents only ever grow, to the widest line seen plus a 10-pixel
			// margin, so the scrollbar can reach the end of the longest entry.
			if (lastLen > FASTGlobals.MaxLogItemSize)
			{
				FASTGlobals.MaxLogItemSize = lastLen;
				lsbLog.HorizontalExtent = FASTGlobals.MaxLogItemSize + 10;
			}
			if (lastLen2 > FASTGlobals.MaxLogItemSizeWithTimestamp)
			{
				FASTGlobals.MaxLogItemSizeWithTimestamp = lastLen2;
				FASTGlobals.MainLogListBoxWithTimestamp.HorizontalExtent = FASTGlobals.MaxLogItemSizeWithTimestamp + 10;
			}

			lsbLog.Refresh();
			lsbLog.SelectedIndex = lsbLog.Items.Count - 1;

			FASTGlobals.MainLogListBoxWithTimestamp.Refresh();
			FASTGlobals.MainLogListBoxWithTimestamp.SelectedIndex = FASTGlobals.MainLogListBoxWithTimestamp.Items.Count - 1;
		}

		#endregion

		#region AUTO GUIDING LOG
    protected void writeFASTAutoGuidingLog(String log, bool update, bool IsError = false, bool FromRemote = false)
    {
      if (!FASTGlobals.VerboseOn) return;

      if (InvokeRequired)
      {
        Invoke(new Action<string, bool, bool, bool>(this.writeFASTAutoGuidingLog), log, update, IsError, FromRemote);
        return;
      }

      if (update)
      {
        // Update appends to the last ColoredItem in the visible guiding log only. The timestamped
        // guiding list is not changed.
        FASTGlobals.ColoredItem coloredItem = ((FASTGlobals.ColoredItem)lsbFASTAutoGuidingLog.Items[lsbFASTAutoGuidingLog.Items.Count - 1]);
        coloredItem.Text += log;
      }
      else
      {
        string logWithoutTimestamp = log;
        log = String.Format("[{0}] {1}", FASTGlobals.Timestamp1, log);
        FASTGlobals.LogColors.Add(FASTGlobals.ListboxColor);
        // The timestamped text gets the REMOTE prefix, but the visible list gets the text without
        // timestamp or prefix.
        if (FromRemote) log = "[REMOTE]" + log;

        if (IsError)
        {
          FASTGlobals.ColoredItem item = new FASTGlobals.ColoredItem { Color = FASTGlobals.GuidingErrorColor, Text = logWithoutTimestamp };
          lsbFASTAutoGuidingLog.Items.Add(item);
          item = new FASTGlobals.ColoredItem { Color = FASTGlobals.GuidingErrorColor, Text = log };
          FASTGlobals.AutoguidingLogListBoxWithTimestamp.Items.Add(item);
        }
        else
        {
          FASTGlobals.ColoredItem item = new FASTGlobals.ColoredItem { Color = FASTGlobals.GuidingInfoColor, Text = logWithoutTimestamp };
          lsbFASTAutoGuidingLog.Items.Add(item);
          item = new FASTGlobals.ColoredItem { Color = FASTGlobals.GuidingInfoColor, Text = log };
          FASTGlobals.AutoguidingLogListBoxWithTimestamp.Items.Add(item);
        }
      }
      lsbFASTAutoGuidingLog.Refresh();
      lsbFASTAutoGuidingLog.SelectedIndex = lsbFASTAutoGuidingLog.Items.Count - 1;
    }
    #endregion AUTO GUIDING LOG

    //---------------------------------------------------------------------
    #region GRAPH
    private void drawguidegraph(int Index)
		{
			try
			{
				if(InvokeRequired)
				{
					Invoke(new Action<int>(this.drawguidegraph), Index);
					return;
				}

				// The index is stored for the paint handler; Invalidate makes the picture box
				// repaint on the UI thread using it.
				_guidelogindex = Index;

				this.pcbGuideGraph.Invalidate();
			}
			catch(Exception ex)
			{
				Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
			}
		}


		private void drawFWHMgraph(int Index)
		{
			try
			{
				if(InvokeRequired)
				{
					Invoke(new Action<int>(this.drawFWHMgraph), Index);
					return;
				}

        _fwhmlogindex = Index;
			}
			catch(Exception ex)
			{
				Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
			}
		}
		#endregion

		private void writeastrometrylog(String log, bool update, bool FromRemote = false)
		{
			writelog(log, update, FromRemote);
		}

		private void writeimageanalysisdata(String log, bool update)
		{
			writelog(log, update, false);
		}

		private void writelog(String log, bool update, Brush LogColor)
		{
			if(InvokeRequired)
			{
				Invoke(new Action<string, bool, Brush>(this.writelog), log, update, LogColor);
				return;
			}

			if(update)
			{
				// Update mode recolours the last line as well as extending it, so a result can
				// colour the line that announced the step.
				FASTGlobals.LogColors[FASTGlobals.LogColors.Count - 1] = LogColor;

				lsbLog.Items[lsbLog.Items.Count - 1] = lsbLog.Items[lsbLog.Items.Count - 1]?.ToString() + log;
			}
			else
			{
				// This overload stamps the line with a four-digit year and writes only to lsbLog.
				log = "[" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "] " + log;
				FASTGlobals.LogColors.Add(FASTGlobals.ListboxColor);
				lsbLog.Items.Add(log);
			}

			lsbLog.Refresh();
			lsbLog.SelectedIndex = lsbLog.Items.Count - 1;
		}

		private void writeguidelog(String log, bool update)
		{
			if(InvokeRequired)
			{
				Invoke(new Action<string, bool>(this.writeguidelog), log, update);
				return;
			}
		}


		private void writeremoterequestslog(String log, bool update)
		{
		}

		private void updateblinkcontrol(object Ctrl)
		{
			try
			{
				if(InvokeRequired)
				{
					Invoke(new Action<object>(this.updateblinkcontrol), Ctrl);
					return;
				}
				// Visible is read and set through reflection, so any object with a boolean Visible
				// property can blink. Each call flips it once.
				if((bool)Ctrl.GetType().GetProperty("Visible").GetValue(Ctrl, null))
				{
					Ctrl.GetType().GetProperty("Visible").SetValue(Ctrl, false, null);
				}
				else Ctrl.GetType().GetProperty("Visible").SetValue(Ctrl, true, null);
			}
			catch(Exception ex)
			{
				Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
			}
		}
    #endregion

    //---------------------------------------------------------------------
    #region UPDATE CONTROLS

    private void updatemanualexposure(bool IsEnded)
		{
			try
			{
				if(InvokeRequired)
				{
					Invoke(new Action<bool>(this.updatemanualexposure), IsEnded);
					return;
				}

				// The cursor is restored only when the exposure ends; other calls change nothing.
				if(IsEnded)
				{
					this.Cursor = Cursors.Default;
				}
			}
			catch(Exception ex)
			{
				Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
			}
		}

		private void updatedatagridviewafteresume()
		{
			try
			{
				if(InvokeRequired)
				{
					Invoke(new Action(this.updatedatagridviewafteresume));
					return;
				}
				filldatagridviewfromdatatable(FASTGlobals.FASTSession.SessionDataTable, dgvSession);
			}
			catch(Exception ex)
			{
				Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
			}
		}

		private void controlhandling()
		{
			try
			{
				if(InvokeRequired)
				{
					Invoke(new Action(this.controlhandling));
					return;
				}

				// Focus and target groups stay editable while a session is paused, but the connect
				// and run buttons stay locked until the session has fully stopped.
				grbFocusField.Enabled = (!FASTGlobals.FASTSession.SessionRunning || FASTGlobals.FASTSession.Pause);
				grbTarget.Enabled = (!FASTGlobals.FASTSession.SessionRunning || FASTGlobals.FASTSession.Pause);

				btnConnectCamera.Enabled = !FASTGlobals.FASTSession.SessionRunning;
				btnConnectMount.Enabled = !FASTGlobals.FASTSession.SessionRunning;
				btnConnectPHD2.Enabled = !FASTGlobals.FASTSession.SessionRunning;
				btnConnectFocuser.Enabled = !FASTGlobals.FASTSession.SessionRunning;
				btnConnectFilterWheel.Enabled = !FASTGlobals.FASTSession.SessionRunning;
				btnExecuteSession.Enabled = (!FASTGlobals.FASTSession.SessionRunning);
				btnExecuteMultiSession.Enabled = (!FASTGlobals.FASTSession.SessionRunning && !FASTGlobals.FASTSession.MultiSession);
				pcbRunActions.Enabled = (!FASTGlobals.FASTSession.SessionRunning);
				btnConnect.Enabled = !FASTGlobals.FASTSession.SessionRunning;
				btnManualFocus.Enabled = !FASTGlobals.FASTSession.SessionRunning;
				btnPause.Enabled = FASTGlobals.FASTSession.SessionRunning;
				btnCapture.Enabled = !FASTGlobals.FASTSession.SessionRunning;
				chkTTTFromTarget.Checked = !FASTGlobals.FASTSession.SessionRunning;
				chkTTTFromTarget.Enabled = !FASTGlobals.FASTSession.SessionRunning;
				btnAutoFocus.Enabled = !FASTGlobals.FASTSession.SessionRunning;
				btnVCurve.Enabled = !FASTGlobals.FASTSession.SessionRunning;
				pcbAutoFindFocusStar.Enabled = !FASTGlobals.FASTSession.SessionRunning;
				pcbMoveInsideDefocusArea.Enabled = !FASTGlobals.FASTSession.SessionRunning;
				btnCapture.Enabled = !FASTGlobals.FASTSession.SessionRunning;
				// Abort is offered only during a session that is exposing, focusing or idle, and
				// not while image analysis can start.
				btnAbort.Enabled = FASTGlobals.FASTSession.SessionRunning && (FASTGlobals.IsExposing || FASTGlobals.FASTSession.Focusing || FASTGlobals.FASTSession.IdleStatus) && !FASTGlobals.FASTSession.CanStartImageAnalysis;
				pcbActivatePHD2Graph.Enabled = FASTGlobals.FASTSession.SessionRunning;
				pcbSIMBADSearch.Enabled = !FASTGlobals.FASTSession.SessionRunning;
				dgvSession.ReadOnly = FASTGlobals.FASTSession.SessionRunning;
				btnSettings.Enabled = !FASTGlobals.FASTSession.Focusing;

				btnFASTAutoGuidingCalibration.Enabled = !FASTGlobals.FASTSession.SessionRunning;
				btnFASTAutoGuidingStart.Enabled = !FASTGlobals.FASTSession.SessionRunning;

				// Trace writing is switched on for a running session and is never switched off
				// here.
				if(FASTGlobals.FASTSession.SessionRunning)
					FASTGlobals.FASTTrace.WriteTraceFile = true;

				// CurrentAction is forced to -1 whenever no session runs, so the marker loop below
				// runs only during a session.
				FASTGlobals.FASTSession.CurrentAction = FASTGlobals.FASTSession.SessionRunning ? FASTGlobals.FASTSession.CurrentAction : -1;

				if(FASTGlobals.FASTSession.CurrentAction > -1)
				{
					foreach(DataGridViewRow dr in dgvSession.Rows)
					{
						// Exactly one row, the one at CurrentAction, shows the bullet. All other
						// rows are reset to the 1x1 placeholder. The width checks avoid
						// reassigning a cell that is already right.
						DataGridViewImageCell imgcell = (DataGridViewImageCell)dr.Cells[0];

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
		private void setupdatatablefromdatagridview(DataTable Table, DataGridView GridView)
		{
			try
			{
				int col = 0;
				foreach(DataGridViewColumn c in GridView.Columns)
				{
					// Columns are named after the grid columns so that lookups such as
					// r["clnDone"] in the fill methods resolve. Call this once on an empty table;
					// a second call adds duplicate columns.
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
				// Append mode runs only while a session is active with rows already in the table.
				// It keeps the table rows up to and including CurrentAction and takes the rest
				// from the grid. With CurrentAction = 2, table rows 0–2 stay as they are and grid
				// rows 3 onwards replace the later ones, so edits to actions already run are
				// ignored.
				if(!(Append && Table.Rows.Count > 0 && FASTGlobals.FASTSession.CurrentAction > -1))
				{
					// Full rebuild: rows checked in clnDone are dropped, so the table holds only
					// pending actions. Each row copies exactly 12 cells, so the grid must have at
					// least 12 columns.
					Table.Rows.Clear();
					foreach(DataGridViewRow r in dgvSession.Rows)
					{
						if(!Convert.ToBoolean(r.Cells["clnDone"].Value))
							Table.Rows.Add(r.Cells[0].Value, r.Cells[1].Value, r.Cells[2].Value, r.Cells[3].Value,
										   r.Cells[4].Value,
										   r.Cells[5].Value, r.Cells[6].Value, r.Cells[7].Value,
										   r.Cells[8].Value, r.Cells[9].Value, r.Cells[10].Value, r.Cells[11].Value);
					}
				}
				else
				{
					// Clone copies only the schema. The rows are built in t first because Table is
					// still being read from while the kept prefix is gathered.
					DataTable t = Table.Clone();
					t.Rows.Clear();

					// This assumes Table has at least CurrentAction + 1 rows. Otherwise the
					// indexer throws and the exception handler below leaves Table unchanged.
					for(int i = 0; i <= FASTGlobals.FASTSession.CurrentAction; i++)
					{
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

					// Table is rebuilt from t only after both parts are gathered, so Table and the
					// grid are never read half-cleared.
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

		private void filldatagridviewfromdatatable(DataTable Table, DataGridView GridView)
		{
			try
			{
				GridView.Rows.Clear();
				foreach(DataRow r in Table.Rows)
				{
					if(!Convert.ToBoolean(r["clnDone"]))
					{
						// Column 0 gets a 1x1 bitmap as an "empty" marker. controlhandling tests
						// for width 1 to tell it apart from the current-action bullet. Done rows
						// are skipped, so grid indices follow pending actions only.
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
			// The name is matched without the ".exe" extension. All matching processes are killed,
			// but an exception on one stops the remaining kills.
			Process[] remoteByName = Process.GetProcessesByName(ProcessName);

			try
			{
				if(remoteByName.Length > 0)
				{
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
			// The settings are saved to config.fast in the FAST\tmp folder under the user's
			// documents path.
			savesettingstofile(String.Format("{0}\\FAST\\tmp\\config.fast", FASTGlobals.FASTMyDocumentsPath));
		}

		#endregion
	}
}
