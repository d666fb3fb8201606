/*
 * Handles the session lifecycle on the main form: restart through a recovery file, loading and
 * fitting the autofocus V-curve, loading a session XML into controls and globals, and stopping
 * work and shutting the rig down. The V-curve is read from a semicolon-separated file and sorted
 * by focuser position. It is split at its lowest value, each half is fitted with a line, and all
 * points are fitted with a parabola. Those fits fill the shared fields used for drawing and for
 * NEARFOCUS. killSessionThreads stops each worker in turn. finalizeSession warms the camera,
 * parks, then disconnects on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static FAST.FASTGlobals;
using System.Windows.Forms;
using ASCOM.DeviceInterface;
using ASCOM.DriverAccess;
using System.IO;
using System.Security.Cryptography;
using Microsoft.WindowsAPICodePack.Dialogs;
using FASTTools;
using System.Drawing;
using System.Drawing.Imaging;
using Microsoft.WindowsAPICodePack.Shell.PropertySystem;
using System.Security.Principal;
using System.Xml.Linq;
using System.Security.Policy;
using System.Data;
using System.Management;
using Recognition;
using ProgressBars.Basic;
using System.Data.SqlTypes;
using System.Data.SqlClient;
using Tools = FASTTools.Tools;



namespace FAST
{
    public partial class FASTMain : Form
    {
        /// <summary>
        /// Last session document read by loadSession, assigned before any of its elements are
        /// applied.
        /// </summary>
        private XDocument _fileXML;

        /// <summary>
        /// Set to true only after loadVCurve has produced both line fits and the parabola, just
        /// before pcbVCurve is invalidated.
        /// </summary>
        private bool _candrawvcurve;
        
        /// <summary>
        /// Saves "SessionPath\SessionName" as the only line of tmp\recovery.fast under the user's
        /// documents folder, replacing any earlier file, then runs the close button handler. Errors
        /// are traced and otherwise ignored.
        /// </summary>
        private void reloadProcedures()
        {
            try
            {
                if (File.Exists($@"{FASTMyDocumentsPath}\FAST\tmp\recovery.fast")) File.Delete($@"{FASTMyDocumentsPath}\FAST\tmp\recovery.fast");
                StreamWriter sw = new StreamWriter($@"{FASTMyDocumentsPath}\FAST\tmp\recovery.fast");
                sw.WriteLine($@"{FASTSession.SessionPath}\{FASTSession.SessionName}");
                sw.Close();
                // The writer is closed first, so the recovery line is on disk before the close
                // handler runs.
                pcbClose_Click(pcbClose, null);
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, TraceFile, FASTTrace.WriteTraceFile);
            }
        }

        /// <summary>
        /// Returns true when the file was read and all fits were computed. It returns false when
        /// any step throws, for example on an unreadable file or a line with no ';', and a trace is
        /// written. Points are appended to FASTAutofocus.VCurvePoints, which is not cleared here.
        /// </summary>
        private bool loadVCurve()
        {


            try
            {
                writelog($@"> Loading V-Curve: {Path.GetFileNameWithoutExtension(FASTAutofocus.VCurvePath)}",false);
                using (StreamReader points = new StreamReader(FASTAutofocus.VCurvePath))
                {
                List<string[]> lst = new List<string[]>();
                while (!points.EndOfStream)
                {
                    // Each line is "position;value". Field 0 is the focuser position and field 1
                    // is the HFD or FWHM. FASTReplaceDecSep is applied before parsing, and a line
                    // with only one field throws and ends the whole load.
                    string[] vcurvepoint = points.ReadLine().Split(';');

                    double hfd = Convert.ToDouble(vcurvepoint[1].FASTReplaceDecSep());
                    double pos = Convert.ToDouble(vcurvepoint[0].FASTReplaceDecSep());

                    // A point whose value parses to NaN is neither listed nor stored.
                    if (double.IsNaN(hfd)) continue;


                    // The label reads HFD or FWHM according to FASTAutofocus.HFD.
                    updatepointlistbox($@"Pos. {pos} {(FASTAutofocus.HFD ? @"HFD" : @"FWHM")}: {Math.Round(hfd, 3)}");
                    FASTAutofocus.VCurvePoints.Add(new FASTAutofocus.FPoint(pos, hfd));
                }
                }

                // Sorting by position makes list index follow focuser position, which the
                // index-based split below depends on.
                FASTAutofocus.VCurvePoints = FASTAutofocus.VCurvePoints.OrderBy(p => p.X).ToList();

                FASTAutofocus.VCurvePoints.RemoveAll(p => double.IsNaN(p.Y));

                // Index of the lowest value in the sorted list; when values tie, the first in
                // position order wins. Example: positions 100,200,300,400,500 with values
                // 8,5,3,4,7 give minposition 2.
                int minposition = FASTAutofocus.VCurvePoints.IndexOf(FASTAutofocus.VCurvePoints.OrderBy(p => p.Y).ToList()[0]);
                // The left half covers indices 0..minposition inclusive; in the example, positions
                // 100, 200 and 300.
                _lx = new double[minposition + 1];
                _ly = new double[minposition + 1];
                for (int i=0; i<= minposition; i++)
                {
                    _lx[i] = FASTAutofocus.VCurvePoints[i].X;
                    _ly[i] = FASTAutofocus.VCurvePoints[i].Y;
                    
                }

                _lrleft = new FASTTools.Tools.SimpleLinearRegression(_lx, _ly);

                // The right half runs from minposition to the end, so the minimum point belongs to
                // both lines; in the example, positions 300, 400 and 500.
                _lx = new double[FASTAutofocus.VCurvePoints.Count - minposition];
                _ly = new double[FASTAutofocus.VCurvePoints.Count - minposition];
                for (int i = minposition; i < FASTAutofocus.VCurvePoints.Count; i++)
                {
                    _lx[i - minposition] = FASTAutofocus.VCurvePoints[i].X;
                    _ly[i - minposition] = FASTAutofocus.VCurvePoints[i].Y;

                }

                _lrright = new FASTTools.Tools.SimpleLinearRegression(_lx, _ly);

                // _xmin is the X coordinate (element 0) of the point where the left and right
                // lines cross.
                _xmin = FASTTools.Tools.SimpleLinearRegression.ComputeLineIntersection(_lrleft.Slope, _lrleft.Intercept, _lrright.Slope, _lrright.Intercept)[0];


                // The parabola is fitted over every stored point, not split at the minimum.
                _qx = new double[FASTAutofocus.VCurvePoints.Count];
                _qy = new double[FASTAutofocus.VCurvePoints.Count];

                    for (int i = 0; i < FASTAutofocus.VCurvePoints.Count; i++)
                {
                    if (double.IsNaN(FASTAutofocus.VCurvePoints[i].Y)) continue;
                    _qx[i] = FASTAutofocus.VCurvePoints[i].X;
                    _qy[i] = FASTAutofocus.VCurvePoints[i].Y;
                }
                                    
                FASTAutofocus.QRegression = new FASTTools.Tools.QuadraticRegression(_qx, _qy);
                // _ymin is the parabola's value at its own XMin.
                _ymin = FASTAutofocus.QRegression.ComputeFunction(FASTAutofocus.QRegression.XMin);

                writelog("> V-Curve succesfully loaded");
                // The sign characters are kept apart from the magnitudes, so the log prints "y =
                // 2x - 3" rather than "+ -3".
                string rightinterceptsign = _lrright.Intercept < 0 ? "-" : "+";
                string leftinterceptsign = _lrleft.Intercept < 0 ? "-" : "+";
                writelog($@"> Right line equation y = {Math.Round(_lrright.Slope, 3).FASTToString()}x {rightinterceptsign} {Math.Round(Math.Abs(_lrright.Intercept), 3).FASTToString()}");
                writelog($@"> Left line equation y = {Math.Round(_lrleft.Slope, 3).FASTToString()}x {leftinterceptsign} {Math.Round(Math.Abs(_lrleft.Intercept), 3).FASTToString()}");
                string asign = "";

                // Coefficients under 0.001 in magnitude are shown in scientific notation, because
                // rounding to three places would print 0. A keeps its own sign in the number,
                // while B and C print their absolute value after a separate sign character.
                if (Math.Abs(FASTAutofocus.QRegression.A) < .001)
                {
                    asign = string.Format("{0: #.###e+0}", FASTAutofocus.QRegression.A);
                    asign = asign.FASTToString();
                }
                else
                    asign = Math.Round(FASTAutofocus.QRegression.A, 3).FASTToString();

                string bsign = "";
                string bcharsign = FASTAutofocus.QRegression.B < 0 ? "-" : "+";

                if (Math.Abs(FASTAutofocus.QRegression.B) < .001)
                {
                    bsign = string.Format("{0: #.###e+0}", Math.Abs(FASTAutofocus.QRegression.B));
                    bsign = bsign.FASTToString();
                }
                else
                    bsign = Math.Round(Math.Abs(FASTAutofocus.QRegression.B), 3).FASTToString();

                string csign = "";
                string ccharsign = FASTAutofocus.QRegression.C < 0 ? "-" : "+";

                if (Math.Abs(FASTAutofocus.QRegression.C) < .001)
                {
                    csign = string.Format("{0: #.###e+0}", Math.Abs(FASTAutofocus.QRegression.C));
                    csign = csign.FASTToString();
                }
                else
                    csign = Math.Round(Math.Abs(FASTAutofocus.QRegression.C), 3).FASTToString();

                writelog($@"> Parabola equation y = {asign}x² {bcharsign} {bsign}x {ccharsign} {csign}");
                // The flag is raised before the repaint request, so the repaint can find the
                // fitted data ready.
                _candrawvcurve = true;
                pcbVCurve.Invalidate();      
                
                // NEARFOCUS comes from the parabola together with the left line. When that result
                // is NaN, it falls back to half of FARFOCUS.
                if (!double.IsNaN(FASTAutofocus.QRegression.ComputeNearFocusHFD(_lrleft.Slope, _lrleft.Intercept)))
                    NEARFOCUS = FASTAutofocus.QRegression.ComputeNearFocusHFD(_lrleft.Slope, _lrleft.Intercept);
                else
                    NEARFOCUS = FARFOCUS / 2;

                writelog($@"> Near focus is HFD {Math.Round(NEARFOCUS, 2).FASTToString()} pixels");
                return true;
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, TraceFile, FASTTrace.WriteTraceFile);
                return false;
            }
        }

        /// <summary>
        /// Reads the root "Project" element and maps each child, by local name, onto a form control
        /// or global setting; unknown names are ignored. Any exception is traced and shown, the
        /// cursor is reset and the method returns. Values applied before the failure stay in place,
        /// and updateTargetFocusRADEC is not called.
        /// </summary>
        private void loadSession(string Filename)
        {
            string FileName = Filename;
            this.Cursor = Cursors.WaitCursor;
            try
            {
                _fileXML = XDocument.Load(FileName);
                XElement project = _fileXML.Element("Project");
                foreach (XElement item in project.Elements())
                {
                    switch (item.Name.LocalName)
                    {

                        case "TargetRAHH":
                            // Only the RA hours are left-padded to two digits ("5" becomes "05");
                            // the other coordinate fields are copied as written.
                            txtRATargetHH.Text = item.Value.ToString().PadLeft(2,'0');
                            break;
                        case "TargetRAMM":
                            txtRATargetMM.Text = item.Value;
                            break;
                        case "TargetRASS":
                            txtRATargetSS.Text = item.Value;
                            break;
                        case "TargetDECDD":
                            txtDECTargetDD.Text = item.Value;
                            break;
                        case "TargetDECMM":
                            txtDECTargetMM.Text = item.Value;
                            break;
                        case "TargetDECSS":
                            txtDECTargetSS.Text = item.Value;
                            break;
                        case "TargetDECSign":
                            txtDECTargetSign.Text = item.Value;
                            break;
                        case "FocusRAHH":
                            txtRAFocusHH.Text = item.Value;
                            break;
                        case "FocusRAMM":
                            txtRAFocusMM.Text = item.Value;
                            break;
                        case "FocusRASS":
                            txtRAFocusSS.Text = item.Value;
                            break;
                        case "FocusDECDD":
                            txtDECFocusDD.Text = item.Value;
                            break;
                        case "FocusDECMM":
                            txtDECFocusMM.Text = item.Value;
                            break;
                        case "FocusDECSS":
                            txtDECFocusSS.Text = item.Value;
                            break;
                        case "FocusDECSign":
                            txtDECFocusSign.Text = item.Value;
                            break;
                        case "SessionPath":
                            txtSessionPath.Text = item.Value;
                            FASTSession.SessionPath = item.Value;
                            break;
                        case "SessionName":
                            txtSessionName.Text = item.Value;
                            FASTSession.SessionName = item.Value;
                            break;
                        case "Temperature":
                            // Numeric values are parsed after decimal-separator replacement. A
                            // value that fails to parse throws, which stops the load at this
                            // element.
                            nudTemperature.Value = Convert.ToDecimal(item.Value.ToString().FASTReplaceDecSep());
                            break;
                        case "FocusStarMag":
                            FASTSession.FocusStarMagnitude = Convert.ToDouble(item.Value.ToString().FASTReplaceDecSep());
                            break;
                        case "CalibrationFilePath":
                            FASTAutoGuiding.CalibrationFilePath = item.Value;
                            break;
                        // Each element BMrc fills BlurMatrix[r, c].
                        case "BM00":
                            FASTAutoGuiding.BlurMatrix[0, 0] = Convert.ToDouble(item.Value.ToString().FASTReplaceDecSep());
                            break;
                        case "BM01":
                            FASTAutoGuiding.BlurMatrix[0, 1] = Convert.ToDouble(item.Value.ToString().FASTReplaceDecSep());
                            break;
                        case "BM02":
                            FASTAutoGuiding.BlurMatrix[0, 2] = Convert.ToDouble(item.Value.ToString().FASTReplaceDecSep());
                            break;
                        case "BM10":
                            FASTAutoGuiding.BlurMatrix[1, 0] = Convert.ToDouble(item.Value.ToString().FASTReplaceDecSep());
                            break;
                        case "BM11":
                            FASTAutoGuiding.BlurMatrix[1, 1] = Convert.ToDouble(item.Value.ToString().FASTReplaceDecSep());
                            break;
                        case "BM12":
                            FASTAutoGuiding.BlurMatrix[1, 2] = Convert.ToDouble(item.Value.ToString().FASTReplaceDecSep());
                            break;
                        case "BM20":
                            FASTAutoGuiding.BlurMatrix[2, 0] = Convert.ToDouble(item.Value.ToString().FASTReplaceDecSep());
                            break;
                        case "BM21":
                            FASTAutoGuiding.BlurMatrix[2, 1] = Convert.ToDouble(item.Value.ToString().FASTReplaceDecSep());
                            break;
                        case "BM22":
                            FASTAutoGuiding.BlurMatrix[2, 2] = Convert.ToDouble(item.Value.ToString().FASTReplaceDecSep());
                            break;
                        // Clears the grid and adds one row per child element. Attributes are
                        // placed into columns by their order, starting at column 1, so the
                        // attribute order in the file decides which column gets which value.
                        case "Action":
                            dgvSession.Rows.Clear();
                            foreach (XElement act in item.Elements())
                            {
                                int rowindex = dgvSession.Rows.Add();
                                int index = 1;


                                // Column 11 of the new row is limited to the range -50..40 before
                                // any value is written to it.
                                DataGridViewRow row = dgvSession.Rows[dgvSession.Rows.Count - 1];

                                ((FASTCustomControls.NumericUpDownCell)row.Cells[11]).Max = 40;
                                ((FASTCustomControls.NumericUpDownCell)row.Cells[11]).Min = -50;
                                foreach (XAttribute attr in act.Attributes())
                                {
                                    // Column 0 receives a 1×1 bitmap. This is repeated for each
                                    // attribute, with the same result every time.
                                    dgvSession.Rows[rowindex].Cells[0].Value = new Bitmap(1, 1);



                                    try
                                    {
                                        // Column 5 is a combo box. When it has no items, the file
                                        // value is added. Otherwise, for rows whose first
                                        // attribute is "Target" or "Focus", a value not already in
                                        // the list raises an error that clears the grid. The value
                                        // itself is written at the shared step below.
                                        if (index == 5)
                                        {
                                            DataGridViewComboBoxCell c = (DataGridViewComboBoxCell)dgvSession.Rows[rowindex].Cells[index];

                                            if (c.Items.Count == 0) c.Items.Add(attr.Value.ToString());
                                            else
                                            {
                                                if (act.Attributes().ToList()[0].Value == "Target" || act.Attributes().ToList()[0].Value == "Focus")
                                                    if (!c.Items.Contains(attr.Value.ToString())) throw new Exception("Filter values are compatible with the current filter wheel");
                                            }


                                        }                                        

                                        // Column 9 is unchecked only for the exact text "False";
                                        // any other text checks it.
                                        if (index == 9)
                                        {
                                            ((DataGridViewCheckBoxCell)dgvSession.Rows[rowindex].Cells[index]).Value = (attr.Value.ToString() == "False" ? false : true);
                                            index++;
                                            continue;
                                        }

                                        // Column 10 expects six ';'-separated integers: year,
                                        // month, day, hour, minute, second. With fewer parts the
                                        // cell is left empty, and a non-numeric part throws into
                                        // the catch below.
                                        if (index == 10)
                                        {
                                            string[] splitted = attr.Value.ToString().Split(';');
                                            if (splitted == null) { index++; continue; }
                                            if (splitted.Length < 6) { index++; continue; }
                                            DateTime dtime = new DateTime(Convert.ToInt16(splitted[0]), Convert.ToInt16(splitted[1]), Convert.ToInt16(splitted[2]), Convert.ToInt16(splitted[3]), Convert.ToInt16(splitted[4]), Convert.ToInt16(splitted[5]));
                                            dgvSession.Rows[rowindex].Cells[index].Value = dtime;
                                            index++;
                                            continue;
                                        }

                                        // Column 11 is parsed as a decimal when the value is not
                                        // empty; an empty value leaves the cell unchanged.
                                        if (index == 11)
                                        {
                                            if (attr.Value != "")
                                            {
                                                ((FASTCustomControls.NumericUpDownCell)dgvSession.Rows[rowindex].Cells[index]).Value = Convert.ToDecimal(attr.Value.ToString().FASTReplaceDecSep());
                                            }
                                            index++;
                                            continue;
                                        }
                                        

                                        // All other attributes are stored as text in the current
                                        // column. After column 6 is written, the index jumps past
                                        // 7, so column 7 never takes a file value; the seventh
                                        // attribute lands in column 8. Column 7 is set to false
                                        // after the row is filled.
                                        dgvSession.Rows[rowindex].Cells[index++].Value = attr.Value.ToString();
                                        if (index == 7) index++;
                                    }
                                    catch (Exception ex)
                                    {
                                        // A bad action attribute shows a message, clears the grid,
                                        // resets the cursor and leaves the method. The remaining
                                        // elements and updateTargetFocusRADEC are skipped.
                                        MessageBox.Show(ex.Message, @"FAST", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        dgvSession.Rows.Clear();
                                        this.Cursor = Cursors.Default;
                                        return;
                                    }
                                }



                                dgvSession.Rows[rowindex].Cells[7].Value = false;
                            }
                            break;
                        // Rebuilds FASTSession.Conditions with one ConditionClass per child.
                        // Attribute names are matched exactly and others are ignored. An enum name
                        // that Enum.Parse does not know throws to the outer catch.
                        case "Condition":
                            FASTSession.Conditions.Clear();
                            foreach (XElement cond in item.Elements())
                            {
                                FASTSession.ConditionClass conditionClass = new FASTSession.ConditionClass();
                                foreach (XAttribute attr in cond.Attributes())
                                {
                                    switch (attr.Name.ToString())
                                    {
                                        case "Action":
                                            conditionClass.Action = (ActionType)Enum.Parse(typeof(ActionType), attr.Value);
                                            break;
                                        case "Condition":
                                            conditionClass.Condition = (ConditionType)Enum.Parse(typeof(ConditionType), attr.Value);
                                            break;
                                        case "Operator":
                                            conditionClass.Operator = (OperatorType)Enum.Parse(typeof(OperatorType), attr.Value);
                                            break;
                                        case "AdditionalValue":
                                            conditionClass.AdditionalValue = Convert.ToDouble(attr.Value.ToString().FASTReplaceDecSep());
                                            break;
                                        case "Value":
                                            conditionClass.Value = attr.Value;
                                            break;
                                    }
                                }
                                FASTSession.Conditions.Add(conditionClass);
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, TraceFile, FASTTrace.WriteTraceFile);
                MessageBox.Show(ex.Message, @"FAST", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.Cursor = Cursors.Default;
                return;
            }
            
            // Reached only after every element was applied without an exception.
            updateTargetFocusRADEC();
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Empties both the grid and the session data table.
        /// </summary>
        private void clearSession()
        {
            dgvSession.Rows.Clear();
            FASTSession.SessionDataTable.Rows.Clear();
        }

        /// <summary>
        /// Stops workers in this order: plate solve, hang check, autofocus, image analysis,
        /// capture, guider, session, star-lost check, then PHD2 guiding. Each step has its own try,
        /// so a failure is traced and the next step still runs. Abort followed by Join blocks until
        /// the thread has ended.
        /// </summary>
        private void killSessionThreads()
        {
            try
            {
                if (FASTThreads.PlateSolve.IsAlive)
                {
                    FASTThreads.PlateSolve.Abort();
                    FASTThreads.PlateSolve.Join();
                }
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, TraceFile, FASTTrace.WriteTraceFile);
            }

            try
            {
                if (FASTThreads.CheckForHang.IsAlive)
                {
                    FASTThreads.CheckForHang.Abort();
                    FASTThreads.CheckForHang.Join();
                }
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, TraceFile, FASTTrace.WriteTraceFile);
            }
            

            try
            {
                if (FASTThreads.AutoFocus.IsAlive)
                {
                    // Before the autofocus thread is aborted, the focuser is sent back to its
                    // starting position if it has moved.
                    if (Automation.ASCOMFocuser.Position != FASTAutofocus.FocuserStartingPosition)
                        Automation.MoveFocuserAbsolute(FASTAutofocus.FocuserStartingPosition);

                    FASTThreads.AutoFocus.Abort();
                    FASTThreads.AutoFocus.Join();
                }

            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, TraceFile, FASTTrace.WriteTraceFile);
            }

            
            try
            {
                if (FASTThreads.ImageAnalysis.IsAlive)
                {
                    FASTThreads.ImageAnalysis.Abort();
                    FASTThreads.ImageAnalysis.Join();
                }
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, TraceFile, FASTTrace.WriteTraceFile);
            }

            try
            {
                if (FASTThreads.Capturing.IsAlive)
                {
                    FASTThreads.Capturing.Abort();
                    FASTThreads.Capturing.Join();
                }

                // The exposure countdown display is reset through Invoke, so the change runs on
                // the UI thread; Invoke waits for it to finish.
                Func<int> ft = () =>
                {
                    ddcCurrentExposureTTC.DigitText = @"0000";
                    return 0;
                };
                this.Invoke(ft);


            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, TraceFile, FASTTrace.WriteTraceFile);
            }

            // The guider is stopped only when FASTGuidingOn is set. "OK" is logged even if
            // stopping threw, since that exception is only traced.
            if (FASTAutoGuiding.FASTGuidingOn)
            {
                writelog("> Turning off the guider...",false);
                try
                {
                    stopAutoGuidingThread();
                }
                catch (Exception ex)
                {
                    Tools.WriteTrace(ex, TraceFile, FASTTrace.WriteTraceFile);
                }
                writelog("OK",true);
            }

            try
            {
                if (FASTThreads.Session.IsAlive)
                {                    
                    FASTThreads.Session.Abort();
                    FASTThreads.Session.Join();
                }
                // The thread reference is cleared only when the thread still reports alive after
                // Join.
                if (FASTThreads.Session.IsAlive) FASTThreads.Session = null;
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, TraceFile, FASTTrace.WriteTraceFile);
            }


            try
            {
                if (FASTThreads.CheckForStarLost.IsAlive)
                {
                    FASTThreads.CheckForStarLost.Abort();
                    FASTThreads.CheckForStarLost.Join();
                }
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, TraceFile, FASTTrace.WriteTraceFile);
            }

            try
            {
                // A failure here is swallowed without a trace.
                PHD2.PHD2Object.StopGuiding();
            }
            catch 
            {
            }
        }

        /// <summary>
        /// A warm-up failure is only logged and sent, and shutdown carries on. A parking failure
        /// throws, so the disconnect step is skipped and the caller must handle the exception. The
        /// disconnect runs the connect button handler with SourceCall "FromAbort" on the UI thread,
        /// and its failure is reduced to an ignored -1.
        /// </summary>
        private void finalizeSession()
        {

            writelog("> Start warming up",false);
            FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage("ACTION IS WARMING UP", TelegramMessagePriority.CRITICAL);
            // CameraWarmUp receives the negation of FASTOptics.InterfaceMaximDL.
            if (!Automation.CameraWarmUp(!FASTOptics.InterfaceMaximDL))
            {
                FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage("Warming-up failed", TelegramMessagePriority.CRITICAL);
                writelog($@"> Warming up failed: {Automation.ErrorMessage}", false);
            }

            writelog("> Parking the rig",false);
            FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage("ACTION IS PARKING", TelegramMessagePriority.CRITICAL);
            if (!Automation.TelescopePark())
            {
                throw new Exception($@"Parking failed ( {Automation.ErrorMessage} ). Session aborted");
            }
            writelog("> Parking successfully done",false);
            writelog("> Disconnecting the devices",false);
            FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage("ACTION IS DISCONNECTING THE DEVICES", TelegramMessagePriority.CRITICAL);
            Func<int>  ft = () =>
            {
                try
                {
                    FeedbackEventArgs e = new FeedbackEventArgs();
                    e.SourceCall = "FromAbort";
                    tsbConnect_Click(tsbConnect,e);
                    return 0;                    
                }
                catch { return -1; }
            };
            
            this.Invoke(ft);


        }
    }
}
