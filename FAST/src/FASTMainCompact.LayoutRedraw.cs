/*
 * Provides helpers for the main form: it measures how far the focuser must travel to shift the
 * focus metric by a set amount, rewrites the two log files every five seconds, and resizes or
 * moves controls either from a layout file or by fixed deltas over the stored control list. It
 * also disables the interface, adds or removes scale labels around the guide graph, computes
 * target altitudes and picks a catalogue star near the target for focusing. Shared state lives in
 * FASTGlobals (autofocus flags, step amplitude, filter indices, slewing flag). The long routines
 * set that state on entry and restore it on both the success path and the exception path.
 */
using ASCOM.DeviceInterface;
using FASTTools;
using Microsoft.WindowsAPICodePack.Dialogs;
using Newtonsoft.Json;
using ProgressBars;
using ProgressBars.Basic;
using Recognition;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Management;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using FAST;
using FASTCustomControls;
using static FAST.FASTGlobals;
using static FASTTools.Tools;
namespace FAST {
    public partial class FASTMainCompact : Form
    {
        /// <summary>
        /// Starts at focuser position fpos and moves the focuser by -StepAmplitude, averaging
        /// several metric readings per move, until one average differs from the previous one by at
        /// least 15% of the current value. It then sets StepAmplitude so that one step changes the
        /// metric by DeltaHFD. It returns true on success and false on any failure. Either way the
        /// stop and running flags are cleared and the focuser goes back to fpos.
        /// </summary>
        private bool findVcurvestep(double HFDStepsize) {// Find the step for the V-Curve
			pcbStopAutofocus.Enabled = true;
			FASTGlobals.FASTAutofocus.AutoFindSuitableFocuserStepValueStop = false;
			FASTGlobals.FASTAutofocus.AutoFindSuitableFocuserStepValueRunning = true;
			int fpos = FASTGlobals.Automation.ASCOMFocuser.Position;
			double metricprevious = 0d;
			double metriccurrent = 0d;
			writelog("> *** Finding V-Curve proper step ***", false, false);

			try {
                // The camera RoI is set before the first reading, and a stop request is honoured
                // even before any movement.
                if (!settingcameraroi()) throw new Exception("Unable to set the camera RoI");
                if (FASTGlobals.FASTAutofocus.AutoFindSuitableFocuserStepValueStop) {
					writelog("> Auto find suitable focuser step value manually stopped", false, false);
					FASTGlobals.FASTAutofocus.AutoFindSuitableFocuserStepValueStop = false;
					FASTGlobals.FASTAutofocus.AutoFindSuitableFocuserStepValueRunning = false;
					throw new Exception("Auto find suitable step value manually stopped");
				}
				metriccurrent = computemetrics(false);
				// computemetrics signals failure with -1. Any exception thrown here goes to the
				// catch block, which also restores the focuser.
				if (metriccurrent == -1) throw new Exception("Error in computing metrics");
				// Seeding previous with current makes the difference zero, so with a positive
				// metric the loop condition holds and at least one step is taken.
				metricprevious = metriccurrent;
				int it = 0;
				int critpos = 0;
				// Example: if the current average is 4.0, the loop exits once the new average
				// differs from the previous one by 0.6 or more.
				while (Math.Abs(metriccurrent - metricprevious) < (0.15 * metriccurrent)) {
					if (FASTGlobals.FASTAutofocus.AutoFindSuitableFocuserStepValueStop) {
						writelog("> Auto find suitable focuser step value manually stopped", false, false);
						FASTGlobals.FASTAutofocus.AutoFindSuitableFocuserStepValueStop = false;
						FASTGlobals.FASTAutofocus.AutoFindSuitableFocuserStepValueRunning = false;
						throw new Exception("Auto find suitable step value manually stopped");
					}
					// critpos counts how many times the amplitude has been doubled. After two
					// doublings without a large enough change, the search gives up and returns the
					// focuser to its start.
					if (critpos > 1) {
						FASTGlobals.Automation.MoveFocuserAbsolute(fpos);
						throw new Exception("FAST Can't move the focuser enough for computing the right step");
					}
					writelog(string.Format("> **** Step {0} initiated ****", (it + 1).ToString()), false, false);
					metricprevious = metriccurrent;
					// Moves are relative and cumulative, so the focuser drifts further from fpos
					// with each step. That is why every exit path moves back to fpos.
					FASTGlobals.Automation.MoveFocuser(-FASTGlobals.FASTAutofocus.StepAmplitude);
					double mean = 0;
					// MetricComputationAttemptsForVCurve sets how many readings go into each
					// average. One failed reading aborts the whole search.
					for (int i = 0; i < FASTGlobals.FASTAutofocus.MetricComputationAttemptsForVCurve; i++) {
						metriccurrent = computemetrics(false);
						if (metriccurrent == -1) throw new Exception("Error in computing metrics");
						mean += metriccurrent;
					}
					mean /= FASTGlobals.FASTAutofocus.MetricComputationAttemptsForVCurve;
					metriccurrent = mean;
					writelog(string.Format("> Mean HFD value: {0}", Math.Round(metriccurrent, 3).FASTToString()), false, false);
					writelog(string.Format("> **** Step {0} ended ****", (it + 1).ToString()), false, false);
					// it counts up from 0, so this branch fires after the seventh step without
					// enough change. It doubles StepAmplitude and restarts the count. The doubled
					// value stays in the shared setting and feeds the final formula.
					if (it > 5) {
						if (critpos == 0) writelog("> Focuser is not moving enough for step determination. Trying once again", false, false);
						FASTGlobals.FASTAutofocus.StepAmplitude *= 2;
						it = 0;
						critpos++;
					} else it++;
				}
				// Takes one more step and a single, non-averaged reading. This is compared with
				// the last averaged value to get the metric slope per step.
				FASTGlobals.Automation.MoveFocuser(-FASTGlobals.FASTAutofocus.StepAmplitude);
				metricprevious = computemetrics(false);
				// The result is truncated to an int. Example: DeltaHFD 2, StepAmplitude 100,
				// readings 3.5 and 3.0 give 2*100/0.5 = 400.
				FASTGlobals.FASTAutofocus.StepAmplitude = (int)(FASTGlobals.FASTAutofocus.DeltaHFD * FASTGlobals.FASTAutofocus.StepAmplitude / Math.Abs(metricprevious - metriccurrent));
				writelog(string.Format("> V-Curve step is {0}", FASTGlobals.FASTAutofocus.StepAmplitude.ToString()), false, false);
				writelog("> *** Finding V-Curve proper step sucessfully ended ***", false, false);
				writelog(string.Format("> Moving to initial focus position: {0}", fpos.ToString()), false, false);
				FASTGlobals.Automation.MoveFocuserAbsolute(fpos);
				FASTGlobals.FASTAutofocus.AutoFindSuitableFocuserStepValueStop = false;
				FASTGlobals.FASTAutofocus.AutoFindSuitableFocuserStepValueRunning = false;
				return true;
			} catch (Exception exc) {
				FASTGlobals.FASTAutofocus.AutoFindSuitableFocuserStepValueStop = false;
				FASTGlobals.FASTAutofocus.AutoFindSuitableFocuserStepValueRunning = false;
				Tools.WriteTrace(exc, TraceFile, FASTTrace.WriteTraceFile);
				writelog("> *** Finding V-Curve proper step ended with errors ***", false, false);
				writelog(string.Format("> Error: {0}", exc.Message), false, false);
				writelog(string.Format("> Moving to initial focus position: {0}", fpos.ToString()), false, false);
				FASTGlobals.Automation.MoveFocuserAbsolute(fpos);
				return false;
			}
		}
        /// <summary>
        /// Never returns. Each pass rewrites the main log file with every item of the timestamped
        /// main log list box, then the autoguiding log file with the Text of each ColoredItem. It
        /// then sleeps 5000 ms. Errors are traced and the loop keeps going.
        /// </summary>
        private void savelogs() { // Saving logs of the Logbox every 5 secs
			while (true) {
				try {
					// StreamWriter with a path argument overwrites the file, so each pass writes a
					// full snapshot of the list box rather than appending.
					StreamWriter logfilewriter = new StreamWriter(string.Format("{0}\\FAST\\logs\\{1}", FASTMyDocumentsPath, MainLogFileName));
					try {
						// i holds the item count and loopTo is count - 1. i0 walks from 0 to
						// loopTo, so an empty list box writes an empty file.
						for (int i = MainLogListBoxWithTimestamp.Items.Count, loopTo = i - 1, i0 = 0; i0 <= loopTo; i0++)
							logfilewriter.WriteLine(MainLogListBoxWithTimestamp.Items[i0].ToString());
						logfilewriter.Close();
					} catch (Exception exc) {
						// Closing the writer here also releases the file when a write fails part
						// way.
						logfilewriter.Close();
						Tools.WriteTrace(exc, TraceFile, FASTTrace.WriteTraceFile);
					}
				} catch (Exception exc) {
					Tools.WriteTrace(exc, TraceFile, FASTTrace.WriteTraceFile);
				}
				try {
					StreamWriter agwritelog = new StreamWriter(string.Format("{0}\\FAST\\logs\\{1}", FASTMyDocumentsPath, AutoguidingLogFileName));
					try {
						for (int i = AutoguidingLogListBoxWithTimestamp.Items.Count, loopTo1 = i - 1, i1 = 0; i1 <= loopTo1; i1++)
							agwritelog.WriteLine(((ColoredItem)AutoguidingLogListBoxWithTimestamp.Items[i1]).Text.ToString());
						agwritelog.Close();
					} catch (Exception exc) {
						agwritelog.Close();
						Tools.WriteTrace(exc, TraceFile, FASTTrace.WriteTraceFile);
					}
				} catch (Exception exc) {
					Tools.WriteTrace(exc, TraceFile, FASTTrace.WriteTraceFile);
				}
				Thread.Sleep(5000);
			}
		}
        /// <summary>
        /// Reads a semicolon-separated file from the layout folder under the current directory.
        /// Fields per row are: name, x, y, width, height, font size, font style. Example row:
        /// "btnX;10;20;80;24;8.25;Bold". A row that cannot be applied (missing field, unknown
        /// control, bad number) is traced and skipped, and reading continues.
        /// </summary>
        private void redrawcontrolsforlowerresolutions(string Layout) {
			var configfile = new StreamReader(System.IO.Directory.GetCurrentDirectory() + "\\layout\\" + Layout);
			ToolStrip strip = (ToolStrip)Controls.Find("tstMenu", true)[0];
			while (!configfile.EndOfStream) {
				try {
					string configitemrow = configfile.ReadLine();
					string[] configitemcomps = configitemrow.Split(';');
					Control olditem = new Control();
					// Names starting with "tsb" are items of the tstMenu ToolStrip. Only their
					// size is applied; location and font fields are ignored.
					if (configitemcomps[0].Substring(0, 3) == "tsb") {
						ToolStripItem items = strip.Items.Find(configitemcomps[0], true)[0];
						items.Size = new Size(Convert.ToInt16(StringExtensions.FASTReplaceDecSep(configitemcomps[3])), Convert.ToInt16(StringExtensions.FASTReplaceDecSep(configitemcomps[4])));
					} else {
						// A row naming the form itself changes only its size and font, never its
						// location.
						if (configitemcomps[0] != Name) {
							olditem = Controls.Find(configitemcomps[0], true)[0];
							olditem.Location = new Point(Convert.ToInt16(StringExtensions.FASTReplaceDecSep(configitemcomps[1])), Convert.ToInt16(StringExtensions.FASTReplaceDecSep(configitemcomps[2])));
						} else
							olditem = this;
						olditem.Size = new Size(Convert.ToInt16(StringExtensions.FASTReplaceDecSep(configitemcomps[3])), Convert.ToInt16(StringExtensions.FASTReplaceDecSep(configitemcomps[4])));

						FontStyle fs = FontStyle.Regular;
						// Only "Regular" and "Bold" are recognised. Any other style text leaves
						// the font Regular.
						if (configitemcomps[6] == "Regular") fs = FontStyle.Regular;
						if (configitemcomps[6] == "Bold") fs = FontStyle.Bold;
						// Decimal separators are normalised by FASTReplaceDecSep, then the size is
						// parsed with the current thread culture. The font face stays unchanged.
						olditem.Font = new Font(olditem.Font.Name, float.Parse(StringExtensions.FASTReplaceDecSep(configitemcomps[5]), System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat), fs);
					}
				} catch (Exception exc) {
					Tools.WriteTrace(exc, TraceFile, FASTTrace.WriteTraceFile);
				}
			}
		}
        /// <summary>
        /// Shrinks every control recorded in _controls by subtracting the deltas from its location,
        /// size and font size. Example: a 100x30 control at (50,40) with deltas 10, 5, 2, 2 becomes
        /// 90x25 at (48,38). Entries with an empty name are skipped.
        /// </summary>
        private void redrawcontrols(int DeltaWidth, int DeltaHeight, int DeltaLocationX, int DeltaLocationY, float DeltaFont) {
			ToolStrip strip = (ToolStrip)Controls.Find("tstMenu", true)[0];
			foreach (ControlData item in _controls) {
				if (item.Name == "")
					continue;
				Control olditem = new Control();
				// ToolStrip items ignore the deltas and always lose one pixel in width and height.
				if (item.Name.Substring(0, 3) == "tsb") {
					ToolStripItem items = strip.Items.Find(item.Name, true)[0];
					items.Size = new Size(items.Width - 1, items.Height - 1);
				} else {
					if (item.Name != Name) {
						// If no control has this name, the exception is swallowed and olditem
						// stays the detached placeholder. The changes below then land on that
						// placeholder, and nothing visible moves.
						try {
							olditem = Controls.Find(item.Name, true)[0];
						} catch { }
					} else
						olditem = this;
					olditem.Location = new Point(olditem.Location.X - DeltaLocationX, olditem.Location.Y - DeltaLocationY);
					olditem.Size = new Size(olditem.Width - DeltaWidth, olditem.Height - DeltaHeight);
					// The style is always reset to Regular, so a bold font loses its weight here.
					FontStyle fs = FontStyle.Regular;
					olditem.Font = new Font(olditem.Font.Name, olditem.Font.Size - DeltaFont, fs);
				}
			}
		}
        /// <summary>
        /// Disables each direct child of Parent, which in Windows Forms also greys out that child's
        /// descendants. A control whose exact type is ToolStrip stays enabled, but its items named
        /// with "tsb" are disabled. Controls of derived strip types are disabled as a whole. Five
        /// specific controls are then re-enabled.
        /// </summary>
        private void unablecontrols(Control Parent) {
			try {
				foreach (Control ctrl in Parent.Controls) {
					if (ctrl.GetType() == typeof(ToolStrip)) {
						foreach (ToolStripItem tsiCtrl in ((ToolStrip)ctrl).Items) {
							if (tsiCtrl.Name.Substring(0, 3) == "tsb") {
								tsiCtrl.Enabled = false;
							}
						}
					} else
						ctrl.Enabled = false;
				}
				btnASTAPAstrometry.Enabled = true;
				btnSaveSettings.Enabled = true;
				btnUploadSettings.Enabled = true;
				lblTitle.Enabled = true;
				btnMosaicBuilder.Enabled = true;
			} catch (Exception exc) {
				Tools.WriteTrace(exc, TraceFile, FASTTrace.WriteTraceFile);
			}
		}
        /// <summary>
        /// Removes every control whose name contains "lblScale", looking on the form and in
        /// pnlSession. Matches are gathered first because removing items while enumerating a
        /// Controls collection would invalidate the enumerator.
        /// </summary>
        private void deleteguidinglabels() { // Delete labels with offsets in the form
			try {
				List<Control> removableControls = new List<Control>();
				foreach (Control ctrl in Controls.Cast<Control>().Concat(pnlSession.Controls.Cast<Control>())) {
					if (ctrl.Name.Contains("lblScale"))
						removableControls.Add(ctrl);
				}
				foreach (var ctrl in removableControls)
					ctrl.Parent.Controls.Remove(ctrl);
			} catch (Exception exc) {
				Tools.WriteTrace(exc, TraceFile, FASTTrace.WriteTraceFile);
			}
		}
        /// <summary>
        /// Adds five labels to pnlSession, placed relative to pcbGuideGraph: +2.00 at the top edge,
        /// +1.00 at one quarter of the height, -1.00 at three quarters, -2.00 at the bottom and a
        /// centred title above. Every call adds new labels; deleteguidinglabels finds them again by
        /// their lblScale name prefix.
        /// </summary>
        private void drawguidinglabels() { // Draw scale labels in the form
			Label lblscale;
			lblscale = new Label();
			lblscale.TextAlign = ContentAlignment.MiddleRight;
			lblscale.AutoSize = true;
			lblscale.Name = "lblScale1";
			lblscale.Font = new Font("Century Gothic", 6, FontStyle.Regular);
			lblscale.Text = "+2.00";
			lblscale.ForeColor = System.Drawing.Color.Moccasin;
			// The -6 vertical offsets raise each label so the text sits on its grid level rather
			// than below it.
			lblscale.Location = new Point(pcbGuideGraph.Location.X - 27, pcbGuideGraph.Location.Y - 6);
			pnlSession.Controls.Add(lblscale);
			lblscale = new Label();
			lblscale.TextAlign = ContentAlignment.MiddleRight;
			lblscale.AutoSize = true;
			lblscale.Name = "lblScale2";
			lblscale.Font = new Font("Century Gothic", 6, FontStyle.Regular);
			lblscale.Text = "+1.00";
			lblscale.ForeColor = System.Drawing.Color.Moccasin;
			lblscale.Location = new Point(pcbGuideGraph.Location.X - 27, pcbGuideGraph.Location.Y + (pcbGuideGraph.Height / 4) - 6);
			pnlSession.Controls.Add(lblscale);
			lblscale = new Label();
			lblscale.TextAlign = ContentAlignment.MiddleRight;
			lblscale.AutoSize = true;
			lblscale.Name = "lblScale3";
			lblscale.Font = new Font("Century Gothic", 6, FontStyle.Regular);
			lblscale.Text = "-1.00";
			lblscale.ForeColor = System.Drawing.Color.Moccasin;
			lblscale.Location = new Point(pcbGuideGraph.Location.X - 24, pcbGuideGraph.Location.Y + (3 * pcbGuideGraph.Height / 4) - 6);
			pnlSession.Controls.Add(lblscale);
			lblscale = new Label();
			lblscale.TextAlign = ContentAlignment.MiddleRight;
			lblscale.AutoSize = true;
			lblscale.Name = "lblScale4";
			lblscale.Font = new Font("Century Gothic", 6, FontStyle.Regular);
			lblscale.Text = "-2.00";
			lblscale.ForeColor = System.Drawing.Color.Moccasin;
			lblscale.Location = new Point(pcbGuideGraph.Location.X - 24, pcbGuideGraph.Location.Y + (4 * pcbGuideGraph.Height / 4) - 9);
			pnlSession.Controls.Add(lblscale);
			lblscale = new Label();
			lblscale.Name = "lblScale6";
			lblscale.Font = new Font("Century Gothic", 6, FontStyle.Regular);
			lblscale.Text = "GUIDING GRAPH";
			lblscale.ForeColor = System.Drawing.Color.Moccasin;
			// MeasureString gives the text width for centring. Example: graph X 100, width 200,
			// text width 60 gives x = 100 + 100 - 30 = 170.
			SizeF sz = CreateGraphics().MeasureString(lblscale.Text, lblscale.Font);
			lblscale.Location = new Point(pcbGuideGraph.Location.X + pcbGuideGraph.Width / 2 - ((int)sz.Width / 2), pcbGuideGraph.Location.Y - 14);
			pnlSession.Controls.Add(lblscale);
			// Invalidate makes the panel repaint with the new labels.
			pnlSession.Invalidate();
		}
        /// <summary>
        /// Invoke runs the delegate synchronously on the thread that owns the form, so worker
        /// threads can use this to toggle a control. The int return value is unused.
        /// </summary>
        private void changeSingleControlStatus(Control CurrentControl, bool Enabled) { // Enable/disable a single Control
			Func<int> updateaction = delegate {
				CurrentControl.Enabled = Enabled;
				return 0;
			};
			Invoke(updateaction);
		}
        /// <summary>
        /// Returns null when no telescope is connected or the computation fails. Otherwise it
        /// returns the list produced from the current time, ALTTIMEGAP, the site coordinates and
        /// the target RA/Dec.
        /// </summary>
        private List<double[]> computeAltitudes() {
			try {
				if (FASTGlobals.Automation.Telescope == null) return null;
				var result = FASTGlobals.Tools.ComputeAltitudes(DateTime.Now, ALTTIMEGAP,
					FASTGlobals.Automation.Telescope.SiteLongitude,
					FASTGlobals.Automation.Telescope.SiteLatitude,
					FASTOptics.RATarget, FASTOptics.DECTarget);
				if (result == null) throw new Exception("Error in computing the altitudes");
				return result;
			} catch (Exception exc) {
				Tools.WriteTrace(exc, TraceFile, FASTTrace.WriteTraceFile);
				return null;
			}
		}
        /// <summary>
        /// Switches to the focus filter and looks up nearby catalogue stars. It keeps those within
        /// 0.5 mag of the initial focus magnitude and on the same pier side as the target, then
        /// slews to the first one and measures its flux in the RoI. If the flux extrapolated to the
        /// target exposure falls outside MinFlux..MaxFlux, it reselects by a corrected magnitude.
        /// It returns the chosen star's coordinates, or null on failure, and restores the filter
        /// and flags on both paths.
        /// </summary>
        private Star findSuitableStarForFocus() { // For finding a suitable calibration star for autofind focus
			Star result = new Star();
			try  {
				// Sidereal time is multiplied by 15 to turn hours into degrees before the
				// pier-side test against the target RA.
				var flipped = FASTGlobals.Tools.CheckIfFlipped(FASTGlobals.Automation.Telescope.SiderealTime * 15, FASTOptics.RATarget);
				writelog(string.Format("> Plate solve filter is {0}",
					DgvFilterMapping.Rows[FASTAutofocus.MainfilterBup].Cells[1].Value.ToString()), false, false);
				writelog(string.Format("> Focus filter is {0}",
					DgvFilterMapping.Rows[FASTAutofocus.MainfilterForRecovery].Cells[1].Value.ToString()), false, false);
				// Measurements use the recovery filter. MainfilterBup is used for the plate-solve
				// slew and restored as Mainfilter at the end.
				FASTGlobals.FASTAutofocus.Mainfilter = FASTAutofocus.MainfilterForRecovery;
				writelog("> Finding nearby HIP stars", false, false);
				List<FASTCatalogues.DSOObjects> nearHIP = findNearbyHIPStars();
				// return null if nearby star not found
				if (nearHIP == null)
					throw new Exception("No HIP available with the selected radius");
				if (nearHIP.Count == 0)
					throw new Exception("No HIP available with the selected radius");
				writelog(string.Format("> Found {0} HIP(s)", nearHIP.Count), false, false);
				writelog("> Filtering for Mag. range (+/- 0.5)", false, false);
				// The window is inclusive: a star exactly 0.5 mag from the initial magnitude is
				// kept.
				var nearHIPSorted = nearHIP.Where(s => Math.Abs(s.Magnitude - FASTGlobals.FASTAutofocus.InitialMagnitudeForFocusStar) <= 0.5).ToList();
				if (nearHIPSorted.Count == 0)
					throw new Exception("No HIP available within the mag. range");
				writelog(string.Format("> Found {0} HIP(s)", nearHIPSorted.Count), false, false);
				writelog("> Filtering for same side of the pier compared to target", false, false);
				// Remove stars that are not in the same side of the mount as the target
				var removedStars = new List<FASTCatalogues.DSOObjects>();
				// Stars are gathered first and removed afterwards with Except, rather than being
				// removed from the list while it is enumerated.
				foreach (FASTCatalogues.DSOObjects star in nearHIPSorted) {
					var starflipped = FASTGlobals.Tools.CheckIfFlipped(FASTGlobals.Automation.Telescope.SiderealTime * 15, new Tools.RightAscensionHHMMSS(star.RAHH, star.RAMM, star.RASS).ToDouble());
					if (flipped != starflipped) {
						removedStars.Add(star);
						continue;
					}
				}
				nearHIPSorted = nearHIPSorted.Except(removedStars).ToList();
				if (nearHIPSorted.Count == 0)
					throw new Exception("No HIP available in the same side of the pier");
				writelog(string.Format("> Found {0} HIP(s)", nearHIPSorted.Count), false, false);
				if (!computePSSearchRadius()) {
					throw new Exception("Unable to compute PS search radius");
				}
				// The first remaining entry is used. Its position depends on the order returned by
				// findNearbyHIPStars; no sort is applied here.
				var ra = new Tools.RightAscensionHHMMSS(nearHIPSorted[0].RAHH, nearHIPSorted[0].RAMM, nearHIPSorted[0].RASS).ToDouble();
				var dec = new Tools.DeclinationDDMMSS(nearHIPSorted[0].DECDD, nearHIPSorted[0].DECMM, nearHIPSorted[0].DECSS, nearHIPSorted[0].Sign == "-" ? -1 : 1).ToDouble();
				writelog(string.Format("> Star is: {0}", nearHIPSorted[0].DSOname), false, false);
				writelog(string.Format("> Magnitude = {0}", Math.Round(nearHIPSorted[0].Magnitude, 2).FASTToString()), false, false);
				writelog(string.Format("> RA = {0}h {1}m {2}s", nearHIPSorted[0].RAHH, nearHIPSorted[0].RAMM, nearHIPSorted[0].RASS), false, false);
				writelog(string.Format("> DEC = {0}{1}° {2}' {3}\"", nearHIPSorted[0].Sign, nearHIPSorted[0].DECDD, nearHIPSorted[0].DECMM, nearHIPSorted[0].DECSS), false, false);
				writelog("> Slewing to the selected HIP", false, false);
				FASTIsSlewing = true;
				// RA is divided by 15 for the slew call. On failure, the message stored in
				// FASTException is rethrown.
				if (!FASTGlobals.Automation.FASTPSSlewToTarget(FASTPlateSolve.Exposure, 1, FASTAutofocus.MainfilterBup, TargetProximityPixelTolerance, ra / 15, dec,
					FASTOptics.Resolution, FASTPlateSolve.SlewingTrials, FASTGlobals.FASTSession.SearchRadius, KERNELSIZE, FASTPlateSolve.MaxMagnitude, FASTPlateSolve.MinMagnitude,
					FASTPlateSolve.MaxStars, FASTPlateSolve.MaxTriangles, FASTGlobals.DecSep, false,
					ref FASTIsSlewing,  FASTPlateSolve.PSTrials, FASTPlateSolve.BinningForSlewing))
					throw new Exception(FASTGlobals.FASTException.Message);
				writelog("> Slewing successfully done", false, false);
				FASTIsSlewing = false;
				// Set up camera RoI
				writelog("> Setting camera RoI and Flux calculation", false, false);
				FASTGlobals.VerboseOn = false;
				// The RoI goes either to the ASCOM camera or to the MaxIm DL camera object. Values
				// pass through short, so they must fit 16 bits.
				if (!FASTOptics.InterfaceMaximDL) {
					FASTGlobals.Automation.ASCOMCamera.StartX = (int)(short)FASTAutofocus.RoIX;
					FASTGlobals.Automation.ASCOMCamera.StartY = (int)(short)FASTAutofocus.RoIY;
					FASTGlobals.Automation.ASCOMCamera.NumX = (int)(short)FASTAutofocus.RoIW;
					FASTGlobals.Automation.ASCOMCamera.NumY = (int)(short)FASTAutofocus.RoIH;
				} else {
					FASTGlobals.Automation.Camera.StartX = (short)FASTAutofocus.RoIX;
					FASTGlobals.Automation.Camera.StartY = (short)FASTAutofocus.RoIY;
					FASTGlobals.Automation.Camera.NumX = (short)FASTAutofocus.RoIW;
					FASTGlobals.Automation.Camera.NumY = (short)FASTAutofocus.RoIH;
				}
				// Detect the star in the camera RoI
				if (FASTAutofocus.AIStarDetection)
					detectStarNew(false);
				else
					detectStar(false);
				// X and Y both equal to -1 means the detection step found no star.
				if (FASTAutofocus.StarForAutoFind.X == -1 && FASTAutofocus.StarForAutoFind.Y == -1)
					throw new Exception("Star not found");
				displaystarlocation();
				FASTGlobals.VerboseOn = true;
				writelog(string.Format("> Star found at x = {0}, y = {1}",
					Math.Round(FASTAutofocus.StarForAutoFind.X, 2).FASTToString(), Math.Round(FASTAutofocus.StarForAutoFind.Y, 2).FASTToString()), false, false);
				writelog(string.Format("> Flux is: {0}", FASTAutofocus.CurrentFlux), false, false);
				FASTGlobals.Automation.SetFullFrame();
				// The flux is scaled by the exposure ratio. Example: target 4 s over initial 2 s
				// doubles the measured flux before the range test.
				double targetexpextrap = FASTAutofocus.TargetExposure / FASTAutofocus.InitialExposureDuration;
				if (FASTAutofocus.CurrentFlux * targetexpextrap < FASTAutofocus.MinFlux || FASTAutofocus.CurrentFlux * targetexpextrap > FASTAutofocus.MaxFlux) {
					// This is a flux ratio: the midpoint of the flux range over the predicted
					// flux. Example: range 10000..30000 gives midpoint 20000, and a predicted flux
					// of 10000 gives a ratio of 2.
					double deltalog10flux = 0.5 * (FASTAutofocus.MinFlux + FASTAutofocus.MaxFlux) / (FASTAutofocus.CurrentFlux * targetexpextrap);
					// Applies the magnitude relation m - 2.5*log10(ratio). A ratio of 2 lowers the
					// magnitude by about 0.75, asking for a brighter star.
					double targetmag = nearHIPSorted[0].Magnitude - 2.5 * Math.Log10(deltalog10flux);
					writelog(string.Format("> Target magnitude: {0}", Math.Round(targetmag, 2).FASTToString()), false, false);
					// The reselection searches the full nearby list with a strict 0.25 mag window.
					// When the flux was already in range, the earlier list is kept unchanged.
					nearHIPSorted = nearHIP.Where(s => Math.Abs(s.Magnitude - targetmag) < 0.25).ToList();
					if (nearHIPSorted.Count == 0)
						throw new Exception("No HIP available after recalculation");
				}
				writelog("> Filtering for same side of the pier compared to target", false, false);
				// The pier-side filter runs again because a recalculated list may include stars
				// from the wrong side.
				removedStars.Clear();
				foreach (FASTCatalogues.DSOObjects star in nearHIPSorted) {
					var starflipped = FASTGlobals.Tools.CheckIfFlipped(FASTGlobals.Automation.Telescope.SiderealTime * 15, new Tools.RightAscensionHHMMSS(star.RAHH, star.RAMM, star.RASS).ToDouble());
					if (flipped != starflipped) {
						removedStars.Add(star);
						continue;
					}
				}
				nearHIPSorted = nearHIPSorted.Except(removedStars).ToList();
				if (nearHIPSorted.Count == 0)
					throw new Exception("No HIP available in the same side of the pier");
				writelog(string.Format("> Suitable nearby star found: {0}", nearHIPSorted[0].DSOname), false, false);
				// RA is stored in the same units that were divided by 15 for the slew above.
				result.RADecDeg = new Tools.RightAscensionHHMMSS(nearHIPSorted[0].RAHH, nearHIPSorted[0].RAMM, nearHIPSorted[0].RASS).ToDouble();
				result.DECDec = new Tools.DeclinationDDMMSS(nearHIPSorted[0].DECDD, nearHIPSorted[0].DECMM, nearHIPSorted[0].DECSS, nearHIPSorted[0].Sign == "-" ? -1 : 1).ToDouble();
				// The full frame is restored and the script, slewing and verbose flags reset
				// before returning, matching the catch block.
				FASTGlobals.Automation.SetFullFrame();
				FASTGlobals.FASTScripting.ScriptActionRunning = false;
				FASTGlobals.FASTIsSlewing = false;
				FASTGlobals.VerboseOn = true;
				FASTAutofocus.Mainfilter = FASTAutofocus.MainfilterBup;
				return result;
			} catch (Exception exc) {
				Tools.WriteTrace(exc, TraceFile, FASTTrace.WriteTraceFile);
				writelog(string.Format("> Autofind focus star failed: {0}", exc.Message), false, false);
				FASTGlobals.Automation.SetFullFrame();
				FASTGlobals.FASTScripting.ScriptActionRunning = false;
				FASTGlobals.FASTIsSlewing = false;
				FASTGlobals.VerboseOn = true;
				FASTGlobals.FASTAutofocus.Mainfilter = FASTAutofocus.MainfilterBup;
				return null;
			}
		}
    }
}
