/*
 * Calibrates the autofocus step size, picks a nearby catalogue star for focusing, and handles main
 * form chores: saving logs in the background, resizing the layout, disabling controls, and drawing
 * the guiding graph labels. The V-curve routine moves the focuser inward step by step and averages
 * HFD readings until the value changes by at least 15%. It then rescales the global step amplitude
 * so that one step yields DeltaHFD of change. The star search filters HIP stars by magnitude and
 * by pier side, slews to one with plate solving, and measures its flux in a camera RoI. It then
 * picks again by a magnitude corrected for the target exposure. The methods share their state
 * through FASTGlobals.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;
using ASCOM.Astrometry.AstroUtils;
using ASCOM.DriverAccess;
using ASCOM.Astrometry;
using Ookii.Dialogs.WinForms;
using System.IO;
using ASCOM.Utilities;
using ASCOM.Utilities.Interfaces;
using ASCOM.DeviceInterface;
using System.Linq;
using ProgressBars.Basic;
using System.Runtime.Serialization.Json;
using System.Configuration;
using System.Management.Instrumentation;
using Microsoft.WindowsAPICodePack.Shell;
using FASTTools;


namespace FAST
{
    public partial class FASTMain : Form
    {
        /// <summary>
        /// Measures how far the focuser must move to change HFD by DeltaHFD and stores the result
        /// in FASTGlobals.FASTAutofocus.StepAmplitude. Every exit returns the focuser to the
        /// position it had on entry. It returns true on success; on a stop request or any error it
        /// logs the message and returns false.
        /// </summary>
        private bool findVcurvestep(double HFDStepsize)
        {
            // Lets the user raise AutoFindSuitableFocuserStepValueStop while the loop below runs.
            pcbStopAutofocus.Enabled = true;
            FASTGlobals.FASTAutofocus.AutoFindSuitableFocuserStepValueStop = false; //reset
            FASTGlobals.FASTAutofocus.AutoFindSuitableFocuserStepValueRunning = true; //reset
            // Kept so the focuser can go back here on both the success and the failure path.
            int initialpos = FASTGlobals.Automation.ASCOMFocuser.Position;
            double currentmetric=0, previousmetric=0;


            writelog("> *** Finding V-Curve proper step ***", false, false);

            try
            {
                // Metrics are computed on the autofocus RoI, so without it the run fails at once.
                if (!settingcameraroi())
                    throw new Exception("Unable to set the camera RoI");

                // Honours a stop request raised before the first measurement.
                if (FASTGlobals.FASTAutofocus.AutoFindSuitableFocuserStepValueStop)
                {
                    writelog("> Auto find suitable focuser step value manually stopped", false, false);
                    FASTGlobals.FASTAutofocus.AutoFindSuitableFocuserStepValueStop = false; //reset
                    FASTGlobals.FASTAutofocus.AutoFindSuitableFocuserStepValueRunning = false; //reset

                    throw new Exception("Auto find suitable step value manually stopped");
                }

                // computemetrics returns -1 as its error signal, so that value alone aborts the
                // run.
                currentmetric = computemetrics(false);
                if (currentmetric == -1) throw new Exception("Error in computing metrics");
                // Starting equal makes the difference 0, so the loop body runs at least once
                // whenever the metric is positive.
                previousmetric = currentmetric;

                int cnt = 0, trials=0;
                // Keeps stepping until the averaged metric changes by at least 15% of the latest
                // value. For example, going from 3.0 to 2.5 gives a change of 0.5, which is at
                // least 0.45, so the loop ends.
                while(Math.Abs(currentmetric - previousmetric) < 0.15*currentmetric)
                {
                    if (FASTGlobals.FASTAutofocus.AutoFindSuitableFocuserStepValueStop)
                    {
                        writelog("> Auto find suitable focuser step value manually stopped", false, false);
                        FASTGlobals.FASTAutofocus.AutoFindSuitableFocuserStepValueStop = false; //reset
                        FASTGlobals.FASTAutofocus.AutoFindSuitableFocuserStepValueRunning = false; //reset

                        throw new Exception("Auto find suitable step value manually stopped");
                    }

                    // trials reaches 2 only after the amplitude has been doubled twice, which
                    // takes 14 averaged steps. The focuser is then restored before the error is
                    // raised, because the catch also moves to initialpos.
                    if (trials > 1)
                    {
                        FASTGlobals.Automation.MoveFocuserAbsolute(initialpos);
                        throw new Exception("FAST Can't move the focuser enough for computing the right step");
                    }

                    writelog(string.Format("> **** Step {0} initiated ****", (cnt+1).ToString()), false, false);
                    previousmetric = currentmetric;
                    // Each move is relative and in the same negative direction, so the offset from
                    // initialpos grows with every step.
                    FASTGlobals.Automation.MoveFocuser(-FASTGlobals.FASTAutofocus.StepAmplitude);
                    double meanmetric = 0;
                    // Averaging MetricComputationAttemptsForVCurve readings smooths out seeing
                    // noise. Any single -1 reading aborts the run.
                    for (int i = 0; i < FASTGlobals.FASTAutofocus.MetricComputationAttemptsForVCurve; i++)
                    {
                        currentmetric = computemetrics(false);
                        if (currentmetric == -1) throw new Exception("Error in computing metrics");
                        meanmetric = meanmetric + currentmetric;
                    }
                    meanmetric = meanmetric / FASTGlobals.FASTAutofocus.MetricComputationAttemptsForVCurve;
                    currentmetric = meanmetric;
                    writelog(string.Format("> Mean HFD value: {0}", Math.Round(currentmetric, 3).FASTToString()), false, false);
                    writelog(string.Format("> **** Step {0} ended ****", (cnt + 1).ToString()), false, false);

                    // cnt counts from 0 to 6, so each trial spans 7 steps. On the seventh step the
                    // amplitude is doubled and the count restarts, giving the focuser a larger
                    // move.
                    if (cnt > 5)
                    {//Focuser is not moving
                        if(trials == 0)
                            writelog("> Focuser is not moving enough for step determination. Trying once again", false, false);
                        // The doubled amplitude is written to the global setting, so it is also
                        // the base value used in the final calculation below.
                        FASTGlobals.FASTAutofocus.StepAmplitude = FASTGlobals.FASTAutofocus.StepAmplitude * 2;
                        cnt = 0; trials++;
                    }
                    else
                        cnt++;
                }

                // One more step with the final amplitude gives a second point. Its single,
                // unaveraged reading is compared with the last averaged one.
                FASTGlobals.Automation.MoveFocuser(-FASTGlobals.FASTAutofocus.StepAmplitude);
                previousmetric = computemetrics(false);

                // Scales the step linearly so that one step changes HFD by DeltaHFD. For example,
                // DeltaHFD 0.5, amplitude 100 and readings 4.0 and 3.2 give 0.5·100/0.8 = 62.5,
                // which the int cast truncates to 62.
                FASTGlobals.FASTAutofocus.StepAmplitude = (int)(FASTGlobals.FASTAutofocus.DeltaHFD * FASTGlobals.FASTAutofocus.StepAmplitude / Math.Abs(previousmetric - currentmetric));
                writelog(string.Format("> V-Curve step is {0}", FASTGlobals.FASTAutofocus.StepAmplitude.ToString()), false, false);

                writelog("> *** Finding V-Curve proper step sucessfully ended ***", false, false);
                writelog(string.Format("> Moving to initial focus position: {0}",initialpos),false, false);
                FASTGlobals.Automation.MoveFocuserAbsolute(initialpos);

                // Clears both flags so a later run starts fresh and the running state no longer
                // shows.
                FASTGlobals.FASTAutofocus.AutoFindSuitableFocuserStepValueStop = false; //reset
                FASTGlobals.FASTAutofocus.AutoFindSuitableFocuserStepValueRunning = false; //reset
                return true;
            }
            catch (Exception ee)
            {
                // The flags are cleared here as well, because the stop branches throw into this
                // handler.
                FASTGlobals.FASTAutofocus.AutoFindSuitableFocuserStepValueStop = false; //reset
                FASTGlobals.FASTAutofocus.AutoFindSuitableFocuserStepValueRunning = false; //reset
                Tools.WriteTrace(ee, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                writelog("> *** Finding V-Curve proper step ended with errors ***", false, false);
                writelog(string.Format("> Error: {0}", ee.Message), false, false);
                writelog(string.Format("> Moving to initial focus position: {0}", initialpos), false, false);
                // Undoes every relative move made so far, whatever step the failure happened on.
                FASTGlobals.Automation.MoveFocuserAbsolute(initialpos);
                return false;
            }
        }
        /// <summary>
        /// Rewrites the main log and the autoguiding log under the user's documents FAST\logs
        /// folder every 5 seconds. The loop has no exit, so the method never returns.
        /// </summary>
        private void savelogs() 
        {
            while (true) 
            {
                // The outer try catches failures opening the file, and the inner one catches
                // failures while writing. Either way the other log file and the next pass still
                // run.
                try
                {
                     // The path-only StreamWriter constructor overwrites the file, so each pass
                     // writes the full current list, not an append.
                     StreamWriter sw = new System.IO.StreamWriter($"{FASTGlobals.FASTMyDocumentsPath}\\FAST\\logs\\{FASTGlobals.MainLogFileName}");
                    try
                    {
                        // The count is read once, so items added during the write are saved on the
                        // next pass.
                        for (int item = 0, len =FASTGlobals.MainLogListBoxWithTimestamp.Items.Count; item < len; item++)
                            sw.WriteLine(FASTGlobals.MainLogListBoxWithTimestamp.Items[item].ToString());
                        sw.Close();
                    }
                    catch (Exception ee)
                    {
                        sw.Close();
                        Tools.WriteTrace(ee, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                    }
                }
                catch(Exception ee)
                {
                    Tools.WriteTrace(ee, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                }

                try
                {
                    // Same pattern as above for the autoguiding log.
                    StreamWriter sw = new System.IO.StreamWriter($"{FASTGlobals.FASTMyDocumentsPath}\\FAST\\logs\\{FASTGlobals.AutoguidingLogFileName}");
                    try
                    {
                        for (int item = 0, len = FASTGlobals.AutoguidingLogListBoxWithTimestamp.Items.Count; item < len; item++)
                            sw.WriteLine(((FASTGlobals.ColoredItem)FASTGlobals.AutoguidingLogListBoxWithTimestamp.Items[item]).Text);
                        sw.Close();
                    }
                    catch (Exception ee)
                    {
                        sw.Close();
                        Tools.WriteTrace(ee, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                    }
                }
                catch (Exception ee)
                {
                    Tools.WriteTrace(ee, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                }

                // Sets the save interval; at most about 5 seconds of log lines can be missing from
                // the files.
                Thread.Sleep(5000);
            }
        }

        /// <summary>
        /// Applies a layout file read from the layout folder under the current directory. Each line
        /// has the form name;x;y;width;height;fontsize;style separated by semicolons. A line that
        /// fails to parse, or names a control that cannot be found, is traced and skipped, and the
        /// remaining lines are still applied.
        /// </summary>
        private void redrawcontrolsforlowerresolutions(string Layout) 
        {
            StreamReader sr = new System.IO.StreamReader(Directory.GetCurrentDirectory() + "\\layout\\" + Layout);

            // Looked up outside the try, so a form without tstMenu throws out of the method.
            ToolStrip tst = (ToolStrip)this.Controls.Find("tstMenu", true)[0];

            while (!sr.EndOfStream)
            {
                try
                {
                    string line = sr.ReadLine();
                    string[] values = line.Split(';');

                    // A placeholder only; every path below replaces it before use.
                    Control ctr = new Control();

                    // Toolstrip items only take width and height (fields 3 and 4), so a five-field
                    // line is enough for them. A name shorter than three characters throws here
                    // and the line is skipped.
                    if (values[0].Substring(0, 3) == "tsb")
                    {//ToolStrip element
                        ToolStripItem item = tst.Items.Find(values[0], true)[0];
                        item.Size = new Size(Convert.ToInt16(values[3].FASTReplaceDecSep()), Convert.ToInt16(values[4].FASTReplaceDecSep()));
                    }
                    else
                    {
                        // The form's own line sets only its size and font; location is applied to
                        // child controls alone.
                        if (values[0] != Name)
                        {
                            // Find searches nested containers too. When no match exists, [0]
                            // throws and the line is skipped.
                            ctr = this.Controls.Find(values[0], true)[0];

                            ctr.Location = new Point(Convert.ToInt16(values[1].FASTReplaceDecSep()), Convert.ToInt16(values[2].FASTReplaceDecSep()));
                        }
                        else
                        {
                            ctr = this;
                        }

                        // Convert.ToInt16 limits sizes to 32767; larger values fail the line.
                        ctr.Size = new Size(Convert.ToInt16(values[3].FASTReplaceDecSep()), Convert.ToInt16(values[4].FASTReplaceDecSep()));
                        FontStyle fs = FontStyle.Regular;

                        // Only "Bold" changes the style; any other text leaves Regular.
                        if (values[6] == "Regular") fs = FontStyle.Regular;
                        if (values[6] == "Bold") fs = FontStyle.Bold;

                        // Keeps the control's font family and parses the size with the current
                        // culture's number format.
                        ctr.Font = new Font(ctr.Font.Name, Single.Parse(values[5].FASTReplaceDecSep(), System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat), fs);
                    }
                }
                catch (Exception ee)
                {
                    Tools.WriteTrace(ee, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                }
            }
        }
        /// <summary>
        /// Shrinks and shifts every control recorded in _controls by fixed amounts. For example, a
        /// width of 200 with DeltaWidth 20 becomes 180, and a 10 pt font with DeltaFont 1.5 becomes
        /// 8.5 pt.
        /// </summary>
        private void redrawcontrols(int DeltaWidth, int DeltaHeight, int DeltaLocationX, int DeltaLocationY, float DeltaFont) 
        {
            ToolStrip tst= (ToolStrip)this.Controls.Find("tstMenu",true)[0];

            foreach (ControlData cd in _controls)
            {
                // Entries with an empty name are skipped, since no control can be matched to them.
                if (cd.Name == "")
                {
                    continue;
                }

                Control ctr = new Control();


                // Toolstrip items ignore the delta arguments and always lose exactly one pixel in
                // each dimension.
                if (cd.Name.Substring(0, 3) == "tsb")
                {//ToolStrip element
                    ToolStripItem item = tst.Items.Find(cd.Name, true)[0];
                    //- 1 not to overlap with the previous element
                    item.Size = new Size(item.Width - 1, item.Height - 1);
                }
                else
                {
                    if (cd.Name != Name)
                    {
                        try
                        {
                            // If no control matches, ctr stays the placeholder Control. The
                            // changes below then fall on an object that is not on the form.
                            ctr = this.Controls.Find(cd.Name, true)[0];
                        }
                        catch
                        {
                            //skip it 
                        }
                    }
                    else
                    {
                        ctr = this;
                    }

                    // The deltas are subtracted, so positive values move controls up and left and
                    // make them smaller.
                    ctr.Location = new Point(ctr.Location.X - DeltaLocationX, ctr.Location.Y - DeltaLocationY);
                    ctr.Size = new Size(ctr.Width - DeltaWidth, ctr.Height - DeltaHeight);
                    FontStyle fs = FontStyle.Regular;
                    // Any bold style is dropped; the font is always rebuilt as Regular.
                    ctr.Font = new Font(ctr.Font.Name, ctr.Font.Size - DeltaFont, fs);
                }
            }
        }

        /// <summary>
        /// Disables every direct child of Parent, and every item named with a "tsb" prefix on
        /// ToolStrip children. It then re-enables a fixed set of controls so they stay usable. Any
        /// exception ends the method early and is only traced.
        /// </summary>
        private void unablecontrols(Control Parent)
        {
            try
            {
                foreach (Control ctrl in Parent.Controls)
                {
                    // The test is on the exact type, so ToolStrip subclasses fall to the else
                    // branch and are disabled as whole controls.
                    if (ctrl.GetType() == typeof(ToolStrip))
                    {
                        foreach (ToolStripItem item in ((ToolStrip)ctrl).Items)
                        {
                            if (item.Name.Substring(0, 3) == "tsb")
                            {
                                item.Enabled = false;
                            }
                        }
                    }
                    else
                    {
                        // WinForms shows the children of a disabled container as disabled too, so
                        // nested controls are covered without recursion.
                        ctrl.Enabled = false;
                    }
                }

                // These six are re-enabled after the sweep, since the loop above disabled them
                // along with the rest.
                tsbAstrometry.Enabled = true;
                pcbClose.Enabled = true;
                tsbSaveSettings.Enabled = true;
                tsbUploadSettings.Enabled = true;
                lblTitle.Enabled = true;
                tsbMosaicBuilder.Enabled = true;
            }
            catch (Exception ee)
            {
                Tools.WriteTrace(ee, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
            }
        }

        /// <summary>
        /// Removes the guiding graph labels that drawguidinglabels added, matched by the "lblScale"
        /// name fragment among the form's direct children.
        /// </summary>
        private void deleteguidinglabels()
        {
            try
            {
                // Matches are collected first, because removing from Controls inside its own
                // foreach would break the enumeration.
                List<Control> ctrl = new List<Control>();

                foreach (Control c in this.Controls)
                {
                    if (c.Name.Contains("lblScale"))
                        ctrl.Add(c);
                }

                foreach (Control c in ctrl)
                    this.Controls.Remove(c);
            }
            catch (Exception ee)
            {
                Tools.WriteTrace(ee, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
            }
        }
        /// <summary>
        /// Adds axis labels beside pcbGuideGraph at fixed fractions of its height and a title
        /// centred above it. The names start with lblScale so that deleteguidinglabels can find and
        /// remove them.
        /// </summary>
        private void drawguidinglabels()
        {
            Label lbl = new Label();
            lbl.TextAlign = ContentAlignment.MiddleRight;
            lbl.AutoSize = true;
            lbl.Name = "lblScale1";
            lbl.Font = new Font("Century Gothic", 6, FontStyle.Regular);
            lbl.Text = "+2.00";
            lbl.ForeColor = Color.Moccasin;
            // The top label sits 6 pixels above the graph's top edge so its text centres on that
            // line. The minus labels below use a smaller x offset (24 instead of 27) because their
            // text is shorter.
            lbl.Location = new Point(pcbGuideGraph.Location.X - 27, pcbGuideGraph.Location.Y - 6);
            this.Controls.Add(lbl);

            lbl = new Label();
            lbl.TextAlign = ContentAlignment.MiddleRight;
            lbl.AutoSize = true;
            lbl.Name = "lblScale2";
            lbl.Font = new Font("Century Gothic", 6, FontStyle.Regular);
            lbl.Text = "+1.00";
            lbl.ForeColor = Color.Moccasin;
            // A quarter of the height down; for a graph at Y=100 with height 80 this gives
            // 100+20-6=114.
            lbl.Location = new Point(pcbGuideGraph.Location.X - 27, pcbGuideGraph.Location.Y + pcbGuideGraph.Height / 4 - 6);
            this.Controls.Add(lbl);

            lbl = new Label();
            lbl.TextAlign = ContentAlignment.MiddleRight;
            lbl.AutoSize = true;
            lbl.Name = "lblScale3";
            lbl.Font = new Font("Century Gothic", 6, FontStyle.Regular);
            lbl.Text = "-1.00";
            lbl.ForeColor = Color.Moccasin;
            lbl.Location = new Point(pcbGuideGraph.Location.X - 24, pcbGuideGraph.Location.Y + 3 * pcbGuideGraph.Height / 4 - 6);
            this.Controls.Add(lbl);

            lbl = new Label();
            lbl.TextAlign = ContentAlignment.MiddleRight;
            lbl.AutoSize = true;
            lbl.Name = "lblScale4";
            lbl.Font = new Font("Century Gothic", 6, FontStyle.Regular);
            lbl.Text = "-2.00";
            lbl.ForeColor = Color.Moccasin;
            // At the bottom edge; the offset is 9 instead of 6 so the label stays beside the
            // graph.
            lbl.Location = new Point(pcbGuideGraph.Location.X - 24, pcbGuideGraph.Location.Y + 4 * pcbGuideGraph.Height / 4 - 9);
            this.Controls.Add(lbl);
            this.Controls.Add(lbl);

            lbl = new Label();
            lbl.Name = "lblScale6";
            lbl.Font = new Font("Century Gothic", 6, FontStyle.Regular);
            lbl.Text = "GUIDING GRAPH";
            lbl.ForeColor = Color.Moccasin;

            // The measured width centres the title: x = graph X + width/2 - text width/2.
            System.Drawing.SizeF textsize = this.CreateGraphics().MeasureString(lbl.Text, lbl.Font);
            lbl.Location = new Point(pcbGuideGraph.Location.X + pcbGuideGraph.Width / 2 - (int)textsize.Width / 2, pcbGuideGraph.Location.Y - 14);
            this.Controls.Add(lbl);

            // Controls.Add puts new controls at the bottom of the z-order, so this picture box is
            // moved beneath the labels.
            fastpsPictureBox2.SendToBack();
            this.Invalidate();
        }

        /// <summary>
        /// Runs the Enabled change on the control's UI thread through Invoke, so it can be called
        /// from worker threads. The caller waits until the change is done; the returned 0 only
        /// satisfies the Func&lt;int&gt; delegate type.
        /// </summary>
        private void changeSingleControlStatus(Control CurrentControl, bool Enabled)
        {
            this.Invoke((Func<int>)(() =>
            {
                ((Control)CurrentControl).Enabled = Enabled;
                return 0;
            }));
        }

        /// <summary>
        /// Returns null when no telescope is connected or the computation fails. Otherwise it
        /// returns the list from ComputeAltitudes for the current target, starting now and spaced
        /// by ALTTIMEGAP.
        /// </summary>
        private List<double[]> computeAltitudes()
        {
            try
            {
                if (FASTGlobals.Automation.Telescope == null) return null;
                //Compute current elevation
                List<double[]> altitude = FASTGlobals.Tools.ComputeAltitudes(DateTime.Now, FASTGlobals.ALTTIMEGAP, FASTGlobals.Automation.Telescope.SiteLongitude, FASTGlobals.Automation.Telescope.SiteLatitude, FASTGlobals.FASTOptics.RATarget, FASTGlobals.FASTOptics.DECTarget);
                if (altitude == null) throw new Exception("Error in computing the altitudes");
                return altitude;
            }
            catch (Exception ee)
            {
                Tools.WriteTrace(ee, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                return null;
            }
        }

        /// <summary>
        /// Picks a HIP star near the target for focusing and returns its coordinates, or null after
        /// logging any failure. It slews to a first candidate to measure its flux, then picks again
        /// by a flux-corrected magnitude. The returned star can differ from the one slewed to, and
        /// this method does not slew to it.
        /// </summary>
        private FASTGlobals.Star findSuitableStarForFocus()
        {
            //Need to check if we are on the same side of the pier
            //Find hip stars
            FASTGlobals.Star star = new FASTGlobals.Star();            

            try
            {
                //Find flipping
                bool aMflip = FASTGlobals.Tools.CheckIfFlipped(FASTGlobals.Automation.Telescope.SiderealTime * 15, FASTGlobals.FASTOptics.RATarget);
                // The filter index is used as a row index into the mapping grid, and column 1
                // supplies the text logged.
                writelog(string.Format("> Plate solve filter is {0}", FASTGlobals.DgvFilterMapping.Rows[FASTGlobals.FASTAutofocus.MainfilterBup].Cells[1].Value.ToString()), false, false);
                writelog(string.Format("> Focus filter is {0}", FASTGlobals.DgvFilterMapping.Rows[FASTGlobals.FASTAutofocus.MainfilterForRecovery].Cells[1].Value.ToString()), false, false);
                // The recovery filter is active only for this search; both exits restore
                // Mainfilter to MainfilterBup.
                FASTGlobals.FASTAutofocus.Mainfilter = FASTGlobals.FASTAutofocus.MainfilterForRecovery;

                writelog("> Finding nearby HIP stars", false, false);
                List<FASTGlobals.FASTCatalogues.DSOObjects> list = findNearbyHIPStars();
                if (list == null) throw new Exception("No HIP available with the selected radius");
                if (list.Count == 0) throw new Exception("No HIP available with the selected radius");
                writelog(string.Format("> Found {0} HIP(s)", list.Count), false, false);

                writelog("> Filtering for Mag. range (+/- 0.5)", false, false);
                // Keeps stars within ±0.5 mag of InitialMagnitudeForFocusStar; for 8.0 that means
                // 7.5 to 8.5 inclusive.
                List<FASTGlobals.FASTCatalogues.DSOObjects> list1 = list.Where(s => Math.Abs(s.Magnitude - FASTGlobals.FASTAutofocus.InitialMagnitudeForFocusStar) <= 0.5).ToList();
                if (list1.Count == 0) throw new Exception("No HIP available within the mag. range");
                writelog(string.Format("> Found {0} HIP(s)", list1.Count), false, false);

                writelog("> Filtering for same side of the pier compared to target", false, false);
                List<FASTGlobals.FASTCatalogues.DSOObjects> list2 = new List<FASTGlobals.FASTCatalogues.DSOObjects>();

                // list2 collects stars whose flip state differs from the target's, and Except then
                // removes them from list1.
                foreach (FASTGlobals.FASTCatalogues.DSOObjects d in list1)
                {
                    bool mflip = FASTGlobals.Tools.CheckIfFlipped(FASTGlobals.Automation.Telescope.SiderealTime * 15, new FASTTools.Tools.RightAscensionHHMMSS(d.RAHH, d.RAMM, d.RASS).ToDouble());
                    if (aMflip != mflip) list2.Add(d);
                }

                list1 = list1.Except(list2).ToList();
                if (list1.Count == 0) throw new Exception("No HIP available in the same side of the pier");
                writelog(string.Format("> Found {0} HIP(s)", list1.Count), false, false);

                if (!computePSSearchRadius())
                {
                    throw new Exception("Unable to compute PS search radius");
                }

                // The first remaining catalogue entry is used as the candidate; no further ranking
                // is applied.
                double RA = new FASTTools.Tools.RightAscensionHHMMSS(list1[0].RAHH, list1[0].RAMM, list1[0].RASS).ToDouble();
                // A Sign of "-" gives a negative declination; any other value counts as positive.
                double Dec = new FASTTools.Tools.DeclinationDDMMSS(list1[0].DECDD, list1[0].DECMM, list1[0].DECSS, list1[0].Sign == "-" ? -1 : 1).ToDouble();

                writelog(string.Format("> Star is: {0}", list1[0].DSOname), false, false);
                writelog(string.Format("> Magnitude = {0}", Math.Round(list1[0].Magnitude, 2).FASTToString()), false, false);
                writelog(string.Format("> RA = {0}h {1}m {2}s", list1[0].RAHH, list1[0].RAMM, list1[0].RASS), false, false);
                writelog(string.Format("> DEC = {0}{1}° {2}' {3}\"", list1[0].Sign, list1[0].DECDD, list1[0].DECMM, list1[0].DECSS), false, false);
                writelog("> Slewing to the selected HIP", false, false);
                FASTGlobals.FASTIsSlewing = true;

                // RA/15 turns the degree value into hours for the slew. The plate solve uses
                // MainfilterBup, and FASTIsSlewing is passed by ref so the slew can update it.
                if (!FASTGlobals.Automation.FASTPSSlewToTarget(FASTGlobals.FASTPlateSolve.Exposure, 1, FASTGlobals.FASTAutofocus.MainfilterBup, FASTGlobals.TargetProximityPixelTolerance, RA / 15, Dec, FASTGlobals.FASTOptics.Resolution, FASTGlobals.FASTPlateSolve.SlewingTrials, FASTGlobals.FASTSession.SearchRadius, FASTGlobals.KERNELSIZE, FASTGlobals.FASTPlateSolve.MaxMagnitude, FASTGlobals.FASTPlateSolve.MinMagnitude, FASTGlobals.FASTPlateSolve.MaxStars, FASTGlobals.FASTPlateSolve.MaxTriangles, FASTGlobals.DecSep, false, ref FASTGlobals.FASTIsSlewing, FASTGlobals.FASTPlateSolve.PSTrials, FASTGlobals.FASTPlateSolve.BinningForSlewing))
                {
                    throw new Exception(FASTGlobals.FASTException.Message);
                }

                writelog("> Slewing successfully done", false, false);
                FASTGlobals.FASTIsSlewing = false;

                writelog("> Setting camera RoI and Flux calculation", false, false);
                // Verbose logging is off during star detection and is set back on at both exits.
                FASTGlobals.VerboseOn = false;
                //Setting of camera RoI     
                if (!FASTGlobals.FASTOptics.InterfaceMaximDL)
                {
                    FASTGlobals.Automation.ASCOMCamera.StartX = (short)FASTGlobals.FASTAutofocus.RoIX;
                    FASTGlobals.Automation.ASCOMCamera.StartY = (short)FASTGlobals.FASTAutofocus.RoIY;
                    FASTGlobals.Automation.ASCOMCamera.NumX = (short)FASTGlobals.FASTAutofocus.RoIW;
                    FASTGlobals.Automation.ASCOMCamera.NumY = (short)FASTGlobals.FASTAutofocus.RoIH;
                }
                else
                {
                    FASTGlobals.Automation.Camera.StartX = (short)FASTGlobals.FASTAutofocus.RoIX;
                    FASTGlobals.Automation.Camera.StartY = (short)FASTGlobals.FASTAutofocus.RoIY;
                    FASTGlobals.Automation.Camera.NumX = (short)FASTGlobals.FASTAutofocus.RoIW;
                    FASTGlobals.Automation.Camera.NumY = (short)FASTGlobals.FASTAutofocus.RoIH;
                }

                // AIStarDetection chooses between the two detectors. Both leave their result in
                // StarForAutoFind and CurrentFlux.
                if (FASTGlobals.FASTAutofocus.AIStarDetection)
                    detectStarNew(false);
                else
                    detectStar(false);

                // (-1, -1) is the not-found result left in StarForAutoFind.
                if (FASTGlobals.FASTAutofocus.StarForAutoFind.X == -1 && FASTGlobals.FASTAutofocus.StarForAutoFind.Y == -1) throw new Exception("Star not found"); ;
                displaystarlocation();
                FASTGlobals.VerboseOn = true;

                writelog(string.Format("> Star found at x = {0}, y = {1}", Math.Round(FASTGlobals.FASTAutofocus.StarForAutoFind.X, 2).FASTToString(), Math.Round(FASTGlobals.FASTAutofocus.StarForAutoFind.Y, 2).FASTToString()), false, false);
                writelog(string.Format("> Flux is: {0}", FASTGlobals.FASTAutofocus.CurrentFlux), false, false);

                //now check target exposure (using the ROI image)
                //compute current flux scaled to target exposure
                FASTGlobals.Automation.SetFullFrame();
                // Flux is assumed to scale linearly with exposure. A 2 s measurement checked
                // against a 10 s target exposure is multiplied by 5.
                double sFactor = FASTGlobals.FASTAutofocus.TargetExposure / FASTGlobals.FASTAutofocus.InitialExposureDuration;

                // Only an out-of-range scaled flux triggers a new pick; otherwise list1 keeps the
                // current candidates.
                if (FASTGlobals.FASTAutofocus.CurrentFlux * sFactor < FASTGlobals.FASTAutofocus.MinFlux || FASTGlobals.FASTAutofocus.CurrentFlux * sFactor > FASTGlobals.FASTAutofocus.MaxFlux)
                {
                    //recompute target magnitude
                    double fmiddle = 0.5 * (FASTGlobals.FASTAutofocus.MinFlux + FASTGlobals.FASTAutofocus.MaxFlux);
                    // r is how much brighter the star must be to land in the middle of the flux
                    // range. With MinFlux 10000 and MaxFlux 30000 the middle is 20000; a scaled
                    // flux of 10000 gives r = 2.
                    double r = fmiddle / (FASTGlobals.FASTAutofocus.CurrentFlux * sFactor);
                    // Converts the flux ratio into magnitudes. For r = 2, targetmag is about 0.75
                    // mag brighter (smaller) than the measured star.
                    double targetmag = list1[0].Magnitude - 2.5 * Math.Log10(r);
                    writelog(string.Format("> Target magnitude: {0}", Math.Round(targetmag, 2).FASTToString()), false, false);
                    // Searches the full nearby list again, not the earlier filtered one, with a
                    // tighter ±0.25 mag window.
                    list1 = list.Where(s => Math.Abs(s.Magnitude - targetmag) < 0.25).ToList();
                    if (list1.Count == 0) throw new Exception("No HIP available after recalculation");
                }

                writelog("> Filtering for same side of the pier compared to target", false, false);
                // The new candidates need the pier-side check again; when no new pick was made
                // this repeat removes nothing more.
                list2.Clear();

                foreach (FASTGlobals.FASTCatalogues.DSOObjects d in list1)
                {
                    bool mflip = FASTGlobals.Tools.CheckIfFlipped(FASTGlobals.Automation.Telescope.SiderealTime * 15, new FASTTools.Tools.RightAscensionHHMMSS(d.RAHH, d.RAMM, d.RASS).ToDouble());
                    if (aMflip != mflip) list2.Add(d);
                }

                list1 = list1.Except(list2).ToList();
                if (list1.Count == 0) throw new Exception("No HIP available in the same side of the pier");

                writelog(string.Format("> Suitable nearby star found: {0}", list1[0].DSOname), false, false);
                // Only the coordinates are returned, as RADecDeg and DECDec; the star's name goes
                // only to the log.
                star.RADecDeg = new FASTTools.Tools.RightAscensionHHMMSS(list1[0].RAHH, list1[0].RAMM, list1[0].RASS).ToDouble();
                star.DECDec = new FASTTools.Tools.DeclinationDDMMSS(list1[0].DECDD, list1[0].DECMM, list1[0].DECSS, list1[0].Sign == "-" ? -1 : 1).ToDouble();

                // The camera is set back to full frame on both exits so later exposures are not
                // left on the RoI.
                FASTGlobals.Automation.SetFullFrame();
                FASTGlobals.FASTScripting.ScriptActionRunning = false;
                FASTGlobals.FASTIsSlewing = false;
                FASTGlobals.VerboseOn = true;
                FASTGlobals.FASTAutofocus.Mainfilter = FASTGlobals.FASTAutofocus.MainfilterBup;
                return star;
            }
            catch (Exception ee)
            {
                Tools.WriteTrace(ee, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                writelog(string.Format("> Autofind focus star failed: {0}", ee.Message), false, false);
                FASTGlobals.Automation.SetFullFrame();
                FASTGlobals.FASTScripting.ScriptActionRunning = false;
                FASTGlobals.FASTIsSlewing = false;
                FASTGlobals.VerboseOn=true;
                FASTGlobals.FASTAutofocus.Mainfilter = FASTGlobals.FASTAutofocus.MainfilterBup;
                return null;
            }

        }

    }
}
