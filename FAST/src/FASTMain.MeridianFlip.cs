/*
 * Manages a session grid and the background loops that watch a running imaging session.
 * UpdateCellBehaviour reads the action name in column 1 of a row. It greys out and locks the cells
 * that action does not use and fills default values when the row is new. Three loops poll shared
 * FASTGlobals state. checkforimageanalysis runs pending image analysis. checkforpierside
 * recomputes FASTSession.Flipped and shows it on a label. checkformeridianflip reads Flipped and,
 * once the flip time arrives, stops the session and starts a new executesession thread. Before
 * that thread starts, Resume is set true and SessionRunning false.
 */
using static FAST.FASTCustomControls;
using Owf.Controls;
using System;
using System.Threading;
using System.Windows.Forms;
using System.Diagnostics;

namespace FAST
{
	public partial class FASTMain : Form
	{
		/// <summary>
		/// Forwards to the abort button handler, with the given PictureBox as sender and null event
		/// args.
		/// </summary>
		public void AbortClick(PictureBox Abort)
		{
			btnAbort_Click(Abort, null);
		}

		/// <summary>
		/// Column 1 holds the action name. NewLine true writes default values, and false keeps the
		/// values already in the row. Any exception, such as a null value in column 1, is
		/// swallowed, so the row keeps whatever changes were made before it.
		/// </summary>
		public void UpdateCellBehaviour(DataGridView Grid, DataGridViewRow Row, bool NewLine)
		{

			//Deactivate all cells that are not relevant
			try
			{
				
				// Greys and locks columns 2 to 12 for every action in this list. The per-action
				// blocks below then reactivate only the columns that action uses, so this block
				// must run first. "Target" is not in the list and sets each column itself.
				if ((Row.Cells[1].Value.ToString() == "Park" ||
					Row.Cells[1].Value.ToString() == "Warm up" ||
					Row.Cells[1].Value.ToString() == "Disconnect" ||
					Row.Cells[1].Value.ToString() == "Start Tracking" ||
					Row.Cells[1].Value.ToString() == "Stop Tracking" ||
					Row.Cells[1].Value.ToString() == "Wait till" ||
					Row.Cells[1].Value.ToString() == "Focus" ||
					Row.Cells[1].Value.ToString() == "Get Forecasts" ||
					Row.Cells[1].Value.ToString() == "Idle After MF" ||
					Row.Cells[1].Value.ToString() == "Autofind Focus Star" ||
					Row.Cells[1].Value.ToString() == "Cooling") ||
					Row.Cells[1].Value.ToString() == "Idle")
				{
					Row.Cells[2].Style.BackColor = FASTGlobals.DataGridViewInactiveCell;
					// A new row gets "0" here. The inactive-cell sweep at the end of the method
					// still blanks it.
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

					Row.Cells[10].Style.BackColor = FASTGlobals.DataGridViewInactiveCell; //WaitTill
					// A new row defaults its date to the current time, which the final sweep also
					// clears.
					Row.Cells[10].Value = NewLine ? DateTime.Now : Row.Cells[10].Value;
					Row.Cells[10].ReadOnly = true;

					Row.Cells[11].Style.BackColor = FASTGlobals.DataGridViewInactiveCell; //TempTarget
					// Only a new row sets the -50 to 40 range and a decimal zero. In the else
					// branch NewLine is false, so the value is kept unchanged.
					if (NewLine)
					{
						((NumericUpDownCell)Row.Cells[11]).Max = 40m;
						((NumericUpDownCell)Row.Cells[11]).Min = -50m;
						Row.Cells[11].Value = 0M;
					}
					else
						Row.Cells[11].Value = NewLine ? "0" : Row.Cells[11].Value;
					Row.Cells[11].ReadOnly = true;

					Row.Cells[12].Style.BackColor = FASTGlobals.DataGridViewInactiveCell; //Idle
					Row.Cells[12].Value = NewLine ? "0" : Row.Cells[12].Value;
					Row.Cells[12].ReadOnly = true;
				}

				// Cooling uses only column 11, which the block above locked. This block unlocks it
				// and, for a new row, sets the same -50 to 40 range.
				if (Row.Cells[1].Value.ToString() == "Cooling") //Cooling
				{
					if (NewLine)
					{
						((NumericUpDownCell)Row.Cells[11]).Max = 40m;
						((NumericUpDownCell)Row.Cells[11]).Min = -50m;
						Row.Cells[11].Value = 0M;
					}
					else
						Row.Cells[11].Value = NewLine ? "0" : Row.Cells[11].Value;
					Row.Cells[11].Style.BackColor = FASTGlobals.DataGridViewActiveCell;
					Row.Cells[11].ReadOnly = false;
				}

				if (Row.Cells[1].Value.ToString() == "Idle") //Idle
				{
					// A new Idle row gets the integer 0, replacing the string "0" written by the
					// first block.
					Row.Cells[12].Value = NewLine ? 0 : Row.Cells[12].Value;
					Row.Cells[12].Style.BackColor = FASTGlobals.DataGridViewActiveCell;
					Row.Cells[12].ReadOnly = false;
				}

				if (Row.Cells[1].Value.ToString() == "Wait till") //Wait Till
				{
					Row.Cells[10].Value = NewLine ? DateTime.Now : Row.Cells[10].Value;
					Row.Cells[10].Style.BackColor = FASTGlobals.DataGridViewActiveCell;
					Row.Cells[10].ReadOnly = false;
				}

				// Autofind Focus Star unlocks columns 4 and 5 and leaves them empty on a new row.
				if (Row.Cells[1].Value.ToString() == "Autofind Focus Star") //Autofind Focus Star
				{
					Row.Cells[4].Style.BackColor = FASTGlobals.DataGridViewActiveCell;
					Row.Cells[4].Value = NewLine ? "" : Row.Cells[4].Value;
					Row.Cells[4].ReadOnly = false;

					Row.Cells[5].Style.BackColor = FASTGlobals.DataGridViewActiveCell;
					Row.Cells[5].Value = NewLine ? "" : Row.Cells[5].Value;
					Row.Cells[5].ReadOnly = false;
				}

				if (Row.Cells[1].Value.ToString() == "Focus") //Focus
				{
					Row.Cells[4].Style.BackColor = FASTGlobals.DataGridViewActiveCell;
					// The default is the first item of the combo column in dgvSession, not in the
					// Grid parameter. A column with no items would throw, and the catch would end
					// the method.
					Row.Cells[4].Value = NewLine ? ((DataGridViewComboBoxColumn)dgvSession.Columns[4]).Items[0] : Row.Cells[4].Value;
					Row.Cells[4].ReadOnly = false;

					Row.Cells[5].Style.BackColor = FASTGlobals.DataGridViewActiveCell;
					Row.Cells[5].Value = NewLine ? ((DataGridViewComboBoxColumn)dgvSession.Columns[5]).Items[0] : Row.Cells[5].Value;
					Row.Cells[5].ReadOnly = false;
				}


				// Target sets every column from 2 to 12 except 7 explicitly. Columns 10, 11 and 12
				// are reset even on existing rows: column 10 to the current time, and 11 and 12 to
				// "0".
				if (Row.Cells[1].Value.ToString() == "Target") //Target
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
					// A new Target row stores the string "false" in the checkbox column.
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


				//Checkboxes that stay inactive need a column text set to "False" otherwise (empty string) exceptions are thrown

				foreach (DataGridViewRow r in Grid.Rows)
				{
					// Sweeps every row of Grid, not just Row, and keys on back color alone.
					// Inactive checkbox columns 7 and 9 get false, and all other inactive cells
					// get "". For example, a new Park row ends with column 2 and column 10 both
					// empty, despite the "0" and the timestamp written above.
					foreach (DataGridViewCell t in r.Cells)
						if (t.Style.BackColor == FASTGlobals.DataGridViewInactiveCell)
						{
							if (t.ColumnIndex == 9 || t.ColumnIndex == 7)
								t.Value = false;
							else
								t.Value = "";
						}
				}

			}
			catch
			{
			}
		}

		/// <summary>
		/// Public wrapper so other classes can trigger the private filter load.
		/// </summary>
		public void LoadFilterData()
		{
			loadFilterData();
		}

		/// <summary>
		/// Public wrapper so other classes can trigger the private blacklist load.
		/// </summary>
		public void LoadBlackListedHIP()
		{
			loadBlackListedHIP();
		}

		/// <summary>
		/// SessionRunning is checked before each sleep, so the loop can end up to one polling
		/// interval after the session stops.
		/// </summary>
		private void checkforimageanalysis()
		{
			while (FASTGlobals.FASTSession.SessionRunning)
			{
				Thread.Sleep(FASTGlobals.FASTPollingFrequencies.Checkforimageanalysis);
				try
				{
					// The flag is cleared only after imageAnalysis returns. If the analysis
					// throws, the flag stays set and the analysis is retried on the next pass.
					if (FASTGlobals.FASTSession.CanStartImageAnalysis)
					{
						imageAnalysis();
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
		/// An exception is traced and the check goes on at the next pass.
		/// </summary>
		private void checkforpierside()
		{
			// Never exits. While dithering, the pass only sleeps one more second and skips the
			// check.
			while (true)
			{
				try
				{
					Thread.Sleep(FASTGlobals.FASTPollingFrequencies.Checkforpierside);

					if (FASTGlobals.FASTDithering.IsDithering)
					{
						Thread.Sleep(1000);
					}
					else
					{
						//force telescope status check
						if (FASTGlobals.Automation.Telescope.Slewing || FASTGlobals.FASTOptics.ForcePierSideCheck)
						{

							// Sidereal time and right ascension are in hours, and multiplying by
							// 15 converts them to degrees. For example, RA 6 h becomes 90°. The
							// result is computed only while slewing or when ForcePierSideCheck is
							// set, and this loop never clears that flag.
							if (FASTGlobals.Tools.CheckIfFlipped(FASTGlobals.Automation.Telescope.SiderealTime * 15.0,
								FASTGlobals.Automation.Telescope.RightAscension * 15.0))
							{
								FASTGlobals.FASTSession.Flipped = true;
							}
							else
							{
								FASTGlobals.FASTSession.Flipped = false;
							}

							// The label belongs to the UI thread, so the update is marshalled
							// through Invoke, which blocks this loop until the label is set.
							Func<int> del1 = delegate
							{
								lblPierSideNew.Text = "PIER: " + (FASTGlobals.FASTSession.Flipped ? "POINTING WEST" : "POINTING EAST");
								return 0;
							};

							Invoke(del1);
						}
					}
				}
				catch (Exception e)
				{
					FASTTools.Tools.WriteTrace(e, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
				}
			}
		}

		/// <summary>
		/// Loops forever. Each pass shares a stopwatch in FASTSession for the length of the sleep,
		/// so other code can read how far the wait has run. The stopwatch is null between checks.
		/// </summary>
		private void checkformeridianflip()
		{
			while (true)
			{
				try
				{
					FASTGlobals.FASTSession.TimeToNextFlipCheck = new Stopwatch();
					FASTGlobals.FASTSession.TimeToNextFlipCheck.Start();
					Thread.Sleep(FASTGlobals.FASTPollingFrequencies.Checkformeridianflip);
					FASTGlobals.FASTSession.TimeToNextFlipCheck.Stop();
					FASTGlobals.FASTSession.TimeToNextFlipCheck = null;

					// Acts only while the session runs, is not marked flipped and is not focusing.
					// The two branches below differ in three ways: the second also stops
					// autoguiding before idling, rounds the logged PA, and does not trace a failed
					// restart.
					if (!FASTGlobals.FASTSession.Flipped && FASTGlobals.FASTSession.SessionRunning)
					{
						if (!FASTGlobals.FASTSession.Focusing)
						{
							if (FASTGlobals.FASTSession.StopSessionWaitingForMeridianFlip)

								//telescope flip based on sidereal time and RA
								if (FASTGlobals.Tools.CheckIfFlipped(FASTGlobals.Automation.Telescope.SiderealTime * 15.0,
									FASTGlobals.Automation.Telescope.RightAscension * 15.0))
								{
									//if exposure is currently running: wait
									if (FASTGlobals.FASTSession.ExposureStartedBeforeFlip)
									{
										// Skips to the next pass, which sleeps again, so the flip
										// waits until the running exposure ends.
										continue;
									}
									else
									{
										writelog("> Meridian flip: flip time", false, false);
										FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage("Meridian flip: flip time", FASTGlobals.TelegramMessagePriority.CRITICAL);

										// IdleTimeAfterMeridianFlip is in whole seconds and is
										// polled once a second. For example, 90 keeps waiting
										// until 90,000 ms have elapsed.
										if (FASTGlobals.FASTSession.IdleTimeAfterMeridianFlip > 0)
										{
											writelog("> Flag 'idle after meridian flip' set", false, false);
											writelog($"> FAST will wait {FASTGlobals.FASTSession.IdleTimeAfterMeridianFlip} seconds", false, false);
											writelog($"> Stop tracking: {(FASTGlobals.Automation.StopTracking() ? "done" : "failed")}", false, false);

											FASTGlobals.FASTSession.SessionStatus = FASTGlobals.SessionStatus.IDLEAFTERMERIDIANFLIP;
											Stopwatch sw = new Stopwatch();
											sw.Start();
											while (sw.ElapsedMilliseconds / 1000 < FASTGlobals.FASTSession.IdleTimeAfterMeridianFlip) Thread.Sleep(1000);
											sw.Stop();
										}

										//prepare FAST for a restart
										FASTGlobals.FASTSession.Resume = true;
										// Clearing SessionRunning also ends checkforimageanalysis.
										// Resume is set first so both flags are in place before
										// the new session thread starts.
										FASTGlobals.FASTSession.SessionRunning = false;

										// One-second pause between clearing SessionRunning and
										// replacing the session thread.
										Thread.Sleep(1000);

										//store the PA during the last plate acquisition
										if (FASTGlobals.FASTPlateSolve.PlateSolve != null)
										{
											// Keeps the rotation angle from the last plate solve
											// in FASTSession so it can be read after the flip.
											FASTGlobals.FASTSession.PreFlipPositionAngle =
											FASTGlobals.FASTPlateSolve.PlateSolve.Astrometry.RotationAngle;
											writelog($"> Last Plate PA: {FASTGlobals.FASTSession.PreFlipPositionAngle}°", false, false);
											FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage($"> Last Plate PA: {FASTGlobals.FASTSession.PreFlipPositionAngle}°", FASTGlobals.TelegramMessagePriority.CRITICAL);
										}

										if (FASTGlobals.FASTAutoGuiding.FASTGuidingOn)  //stop guiding during MF
										{
											if (!stopAutoGuidingThread())
											{
												// Skipping the restart leaves SessionRunning false.
												// Every later pass then fails the check above, so
												// this loop stays inactive for the rest of the
												// session.
												writelog("> Can't stop FAST AutoGuiding: session will not be resumed after the flip", false, false);
												continue;
											}
										}

										//start a 'new' session
										try
										{
											// If Abort throws, the catch still starts a fresh
											// executesession thread. ResumedFromFlip is set only
											// after Start, so the new thread can begin before the
											// flag is true.
											FASTGlobals.FASTThreads.Session.Abort();
											FASTGlobals.FASTThreads.Session = new Thread(executesession);
											FASTGlobals.FASTThreads.Session.Start();
											FASTGlobals.FASTSession.ResumedFromFlip = true;
										}
										catch (Exception ex)
										{
											FASTTools.Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
											FASTGlobals.FASTThreads.Session = new Thread(executesession);
											FASTGlobals.FASTThreads.Session.Start();
											FASTGlobals.FASTSession.ResumedFromFlip = true;
										}
									}
								}
								else
								{
									// Before flip time, this is logged only while an exposure is
									// running.
									if (FASTGlobals.IsExposing) writelog("> Meridian flip: not yet", false, false);
								}

							else
								try
								{
									//telescope flip based on sidereal time and RA
									if (FASTGlobals.Tools.CheckIfFlipped(FASTGlobals.Automation.Telescope.SiderealTime * 15.0,
										FASTGlobals.Automation.Telescope.RightAscension * 15.0))
									{
										//if exposure is currently running: wait
										if (FASTGlobals.FASTSession.ExposureStartedBeforeFlip)
										{
											continue;
										}
										else
										{
											writelog("> Meridian flip: flip time", false, false);
											FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage("Meridian flip: flip time", FASTGlobals.TelegramMessagePriority.CRITICAL);

											if (FASTGlobals.FASTSession.IdleTimeAfterMeridianFlip > 0)
											{
												writelog("> Flag 'idle after meridian flip' set", false, false);
												writelog($"> FAST will wait {FASTGlobals.FASTSession.IdleTimeAfterMeridianFlip} seconds", false, false);
												writelog($"> Stop tracking: {(FASTGlobals.Automation.StopTracking() ? "done" : "failed")}", false, false);
												// This branch also stops autoguiding before the idle
												// wait.
												stopautoguiding();

												FASTGlobals.FASTSession.SessionStatus = FASTGlobals.SessionStatus.IDLEAFTERMERIDIANFLIP;
												Stopwatch sw = new Stopwatch();
												sw.Start();
												while (sw.ElapsedMilliseconds / 1000 < FASTGlobals.FASTSession.IdleTimeAfterMeridianFlip) Thread.Sleep(1000);
												sw.Stop();
											}

											//prepare FAST for a restart
											FASTGlobals.FASTSession.Resume = true;
											FASTGlobals.FASTSession.SessionRunning = false;

											Thread.Sleep(1000);

											//store the PA during the last plate acquisition
											if (FASTGlobals.FASTPlateSolve.PlateSolve != null)
											{
												FASTGlobals.FASTSession.PreFlipPositionAngle =
												FASTGlobals.FASTPlateSolve.PlateSolve.Astrometry.RotationAngle;
												// Rounds the PA to two decimals for the log and the
												// Telegram message.
												writelog($"> Last Plate PA: {FASTGlobals.FASTSession.PreFlipPositionAngle.FASTToStringRounded(2)}°", false, false);
												FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage($"> Last Plate PA: {FASTGlobals.FASTSession.PreFlipPositionAngle.FASTToStringRounded(2)}°", FASTGlobals.TelegramMessagePriority.CRITICAL);
											}

											if (FASTGlobals.FASTAutoGuiding.FASTGuidingOn)  //stop guiding during MF
											{
												if (!stopAutoGuidingThread())
												{
													writelog("> Can't stop FAST AutoGuiding: session will not be resumed after the flip", false, false);
													continue;
												}
											}

											//start a 'new' session
											try
											{
												FASTGlobals.FASTThreads.Session.Abort();
												FASTGlobals.FASTThreads.Session = new Thread(executesession);
												FASTGlobals.FASTThreads.Session.Start();
												FASTGlobals.FASTSession.ResumedFromFlip = true;
											}
											catch (Exception)
											{
												// The exception from Abort is not traced here, but a
												// new session thread still starts.
												FASTGlobals.FASTThreads.Session = new Thread(executesession);
												FASTGlobals.FASTThreads.Session.Start();
												FASTGlobals.FASTSession.ResumedFromFlip = true;
											}
										}
									}
									else
									{
										if (FASTGlobals.IsExposing) writelog("> Meridian flip: not yet", false, false);
									}
								}
								catch (Exception ex)
								{
									// Traces and falls through, so the next pass checks again.
									FASTTools.Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
								}
						}
					}
				}
				catch (Exception ex)
				{
					// Any other failure in the pass is traced, and the loop continues.
					FASTTools.Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
				}
			}
		}
	}
}
