/*
 * Handles the main form's session lifecycle. It finds Hipparcos stars near the target, builds the
 * focus models from a saved V-curve file, and restores a saved session XML into the form, the
 * session grid and FASTGlobals. It also stops the worker threads and ends a run by warming up,
 * parking and disconnecting. State is shared through static FASTGlobals members and through form
 * fields such as _lx, _ly, _lrleft, _lrright, _xmin, _ymin and _candrawvcurve, which loadVCurve
 * fills for the V-curve drawing. finalizeSession throws when parking fails, so its caller has to
 * handle that. reloadProcedures writes the recovery file before it closes the form.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using System.Linq;
using System.IO.Ports;
using System.Drawing;
using System.Xml.Linq;
using ASCOM.DriverAccess;
using ASCOM.Utilities;
using ASCOM;
using ASCOM.DeviceInterface;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Recognition;
using FASTCustomControls;
using FASTTools;

namespace FAST
{
    public partial class FASTMainCompact : Form
    {
        #region Subroutines

        /// <summary>
        /// Builds a declination band and an RA window around RATarget/DECTarget, using the same
        /// degree values the log lines print. It returns the stars inside them, or a copy of the
        /// whole catalogue when the radius checkbox is off. It returns null after any exception, so
        /// callers must check for null before using the list.
        /// </summary>
        private List<FASTGlobals.FASTCatalogues.DSOObjects> findNearbyHIPStars()
        {
            try
            {
                writelog("> Finding nearby HIPs");
                double lradius = FASTGlobals.FASTCatalogues.HIPRadiusRestriction;
                // Clamps the band to ±89.99 so it never passes a pole. For example, a target at
                // DEC 88 with a radius of 5 gives decto 93, which becomes 89.99. The near-pole
                // side keeps 83.
                double decfrom = (FASTGlobals.FASTOptics.DECTarget - lradius <= -90) ? -89.99 : FASTGlobals.FASTOptics.DECTarget - lradius;
                double decto = (FASTGlobals.FASTOptics.DECTarget + lradius >= 90) ? 89.99 : FASTGlobals.FASTOptics.DECTarget + lradius;

                //RA radius widens with declination
                double lcorr = 1 / Math.Cos(Math.Abs(FASTGlobals.FASTOptics.DECTarget).FASTDegToRad());
                // Example: a radius of 2° at DEC 60 gives cos 60° = 0.5, so lcorr is 2 and
                // lraradius is 4°. Near the poles the cosine approaches zero, lraradius becomes
                // very large and the full-circle branch below is taken.
                double lraradius = lradius * lcorr;
                // Both ends wrap into 0..360. Example: RATarget 358 with lraradius 4 gives rato 2
                // and rafrom 354, so rato < rafrom and the OR filter below is used.
                double rato = (FASTGlobals.FASTOptics.RATarget + lraradius > 360) ? FASTGlobals.FASTOptics.RATarget + lraradius - 360 : FASTGlobals.FASTOptics.RATarget + lraradius;
                double rafrom = (FASTGlobals.FASTOptics.RATarget - lraradius < 0) ? 360 + FASTGlobals.FASTOptics.RATarget - lraradius : FASTGlobals.FASTOptics.RATarget - lraradius;

                writelog(string.Format("> DEC From: {0}° | DEC To: {1}°", Math.Round(decfrom, 3).FASTToString(), Math.Round(decto, 3).FASTToString()));
                writelog(string.Format("> RA From (degrees): {0}° | RA To: {1}°", Math.Round(rafrom, 3).FASTToString(), Math.Round(rato, 3).FASTToString()));

                List<FASTGlobals.FASTCatalogues.DSOObjects> lstars;
                if (chkUseRadiusForHipparcosSearch.Checked)
                {
                    // Each lambda turns a catalogue entry's sexagesimal fields into one double for
                    // comparing against the window. They are evaluated again on every comparison,
                    // so each star is converted several times. The Sign field counts as positive
                    // only when it is exactly "+".
                    Func<FASTGlobals.FASTCatalogues.DSOObjects, double> lra = h => new Tools.RightAscensionHHMMSS(h.RAHH, h.RAMM, (double)h.RASS).ToDouble();
                    Func<FASTGlobals.FASTCatalogues.DSOObjects, double> ldec = h => new Tools.DeclinationDDMMSS(h.DECDD, h.DECMM, h.DECSS, h.Sign == "+" ? 1 : -1).ToDouble();

                    //RA range wraps around 0h
                    if (lraradius >= 180)
                        lstars = FASTGlobals.FASTCatalogues.HIPCatalogue.Where(h => ldec(h) < decto && ldec(h) > decfrom).ToList();
                    else if (rato < rafrom)
                        lstars = FASTGlobals.FASTCatalogues.HIPCatalogue.Where(h => (lra(h) > rafrom || lra(h) < rato) && ldec(h) < decto && ldec(h) > decfrom).ToList();
                    else
                        lstars = FASTGlobals.FASTCatalogues.HIPCatalogue.Where(h => lra(h) > rafrom && lra(h) < rato && ldec(h) < decto && ldec(h) > decfrom).ToList();
                }
                else
                    lstars = FASTGlobals.FASTCatalogues.HIPCatalogue.ToList();

                return lstars;
            }
            catch (Exception ex)
            {
                writelog(string.Format("> Find nearby HIPs failed --> {0}", ex.Message));
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                return null;
            }
        }

        /// <summary>
        /// Replaces the recovery.fast file in the tmp folder under FASTMyDocumentsPath with a
        /// single line holding SessionPath\SessionName. It then closes the form through the
        /// close-button handler.
        /// </summary>
        private void reloadProcedures()
        {
            try
            {
                if (File.Exists(string.Format(@"{0}\FAST\tmp\recovery.fast", FASTGlobals.FASTMyDocumentsPath))) File.Delete(string.Format(@"{0}\FAST\tmp\recovery.fast", FASTGlobals.FASTMyDocumentsPath));
                // If the tmp folder is missing or the write fails, the exception is only traced
                // and btnClose_Click is never reached, so the form stays open.
                StreamWriter sw = new StreamWriter(string.Format(@"{0}\FAST\tmp\recovery.fast", FASTGlobals.FASTMyDocumentsPath));
                sw.WriteLine(string.Format(@"{0}\{1}", FASTGlobals.FASTSession.SessionPath, FASTGlobals.FASTSession.SessionName));
                sw.Close();

                btnClose_Click(btnClose, null);
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
            }
        }

        /// <summary>
        /// Builds the focus models from the V-curve file and returns false if any step throws. The
        /// left and right regression lines meet at _xmin, and the parabola is stored in
        /// QRegression. NEARFOCUS is set from the parabola and the left line. On success it enables
        /// the V-curve drawing.
        /// </summary>
        private bool loadVCurve()
        {
            try
            {

                writelog(string.Format("> Loading V-Curve: {0}", Path.GetFileNameWithoutExtension(FASTGlobals.FASTAutofocus.VCurvePath)));
                List<string[]> lines = new List<string[]>();
                double lPosition, lHFD;
                // Each line is read as "position;HFD". A line with fewer than two fields, or with
                // an unparsable number, throws and makes the method return false. Points are
                // appended to the existing VCurvePoints list.
                using (StreamReader rdr = new StreamReader(FASTGlobals.FASTAutofocus.VCurvePath))
                while (!(rdr.EndOfStream))
                {
                    string[] lines2 = rdr.ReadLine().Split(';');
                    lHFD = Convert.ToDouble(lines2[1].FASTReplaceDecSep());
                    lPosition = Convert.ToDouble(lines2[0].FASTReplaceDecSep());
                    if (double.IsNaN(lHFD)) continue;
                    FASTGlobals.FASTAutofocus.VCurvePoints.Add(new FASTGlobals.FASTAutofocus.FPoint(lPosition, lHFD));
                }
                // Sorting by focuser position puts the points in order along the curve, so an
                // index splits them into a left and a right branch.
                FASTGlobals.FASTAutofocus.VCurvePoints = FASTGlobals.FASTAutofocus.VCurvePoints.OrderBy(p => p.X).ToList();

                FASTGlobals.FASTAutofocus.VCurvePoints.RemoveAll(p => double.IsNaN(p.Y));

                // The lowest HFD marks the split. OrderBy is stable, so on a tie the point with
                // the smallest position is chosen. Example: positions 100..500 with HFDs 8, 5, 3,
                // 4, 7 give lBestIndex 2.
                int lBestIndex = FASTGlobals.FASTAutofocus.VCurvePoints.IndexOf(FASTGlobals.FASTAutofocus.VCurvePoints.OrderBy(p => p.Y).ToList()[0]);

                //Left branch of Vcurve
                _lx = new double[lBestIndex + 1];
                _ly = new double[lBestIndex + 1];
                for (int i = 0; i <= lBestIndex; i++)
                {
                    _lx[i] = FASTGlobals.FASTAutofocus.VCurvePoints[i].X;
                    _ly[i] = FASTGlobals.FASTAutofocus.VCurvePoints[i].Y;
                }
                _lrleft = new Tools.SimpleLinearRegression(_lx, _ly);
                //End left branch of Vcurve

                //Right branch of Vcurve
                _lx = new double[FASTGlobals.FASTAutofocus.VCurvePoints.Count - lBestIndex];
                _ly = new double[FASTGlobals.FASTAutofocus.VCurvePoints.Count - lBestIndex];
                for (int i = lBestIndex; i < FASTGlobals.FASTAutofocus.VCurvePoints.Count; i++)
                {
                    _lx[i - lBestIndex] = FASTGlobals.FASTAutofocus.VCurvePoints[i].X;
                    _ly[i - lBestIndex] = FASTGlobals.FASTAutofocus.VCurvePoints[i].Y;
                }
                _lrright = new Tools.SimpleLinearRegression(_lx, _ly);
                //End right branch of Vcurve

                _xmin = Tools.SimpleLinearRegression.ComputeLineIntersection(_lrleft.Slope, _lrleft.Intercept, _lrright.Slope, _lrright.Intercept)[0];

                //Parabola
                _qx = new double[FASTGlobals.FASTAutofocus.VCurvePoints.Count];
                _qy = new double[FASTGlobals.FASTAutofocus.VCurvePoints.Count];
                for (int j = 0; j < FASTGlobals.FASTAutofocus.VCurvePoints.Count; j++)
                {
                    if (double.IsNaN(FASTGlobals.FASTAutofocus.VCurvePoints[j].Y)) continue;
                    _qx[j] = FASTGlobals.FASTAutofocus.VCurvePoints[j].X;
                    _qy[j] = FASTGlobals.FASTAutofocus.VCurvePoints[j].Y;
                }
                FASTGlobals.FASTAutofocus.QRegression = new Tools.QuadraticRegression(_qx, _qy);
                _ymin = FASTGlobals.FASTAutofocus.QRegression.ComputeFunction(FASTGlobals.FASTAutofocus.QRegression.XMin);
                //Parabola


                writelog("> V-Curve succesfully loaded");
                // Intercepts are logged as a magnitude with a separate sign. For example, slope
                // −0.05 and intercept −12.3456 log as "y = -0.05x - 12.346".
                string lsignRight = ((_lrright.Intercept) < 0) ?  "-" : "+";
                string lsignLeft = ((_lrleft.Intercept) < 0) ? "-" : "+";
                writelog(string.Format("> Right line equation y = {0}x {1} {2}", Math.Round(_lrright.Slope,3).FASTToString(), lsignRight, Math.Round(Math.Abs(_lrright.Intercept),3).FASTToString()));
                writelog(string.Format("> Left line equation y = {0}x {1} {2}", Math.Round(_lrleft.Slope,3).FASTToString(), lsignLeft, Math.Round(Math.Abs(_lrleft.Intercept),3).FASTToString()));

                //Parabola equation logging
                string lar = "";
                // Coefficients smaller than 0.001 would round to 0 at three decimals, so they are
                // logged in exponent form instead. For example, 0.0000234 is formatted through "
                // #.###e+0" as " 2.34e-5". A keeps its own sign, while B and C print their
                // magnitude after a separate sign.
                if (Math.Abs(FASTGlobals.FASTAutofocus.QRegression.A) < 0.001)
                {
                    lar = string.Format("{0: #.###e+0}",FASTGlobals.FASTAutofocus.QRegression.A);
                    lar = lar.FASTToString();
                }
                else
                    lar = Math.Round(FASTGlobals.FASTAutofocus.QRegression.A, 3).FASTToString();
                string lbr = "";
                string lsignPB = (FASTGlobals.FASTAutofocus.QRegression.B < 0) ? "-" : "+";
                if (Math.Abs(FASTGlobals.FASTAutofocus.QRegression.B) < 0.001)
                {
                    lbr = string.Format("{0: #.###e+0}", Math.Abs(FASTGlobals.FASTAutofocus.QRegression.B));
                    lbr = lbr.FASTToString();
                }
                else
                    lbr = Math.Round(Math.Abs(FASTGlobals.FASTAutofocus.QRegression.B), 3).FASTToString();
                string lcr = "";
                string lsignPC = (FASTGlobals.FASTAutofocus.QRegression.C < 0) ? "-" : "+";
                if (Math.Abs(FASTGlobals.FASTAutofocus.QRegression.C) < 0.001)
                {
                    lcr = string.Format("{0: #.###e+0}", Math.Abs(FASTGlobals.FASTAutofocus.QRegression.C));
                    lcr = lcr.FASTToString();
                }
                else
                    lcr = Math.Round(Math.Abs(FASTGlobals.FASTAutofocus.QRegression.C), 3).FASTToString();

                writelog(string.Format("> Parabola equation y = {0}x² {1} {2}x {3} {4}", lar,lsignPB,lbr,lsignPC,lcr));
                // Setting the flag and then invalidating the picture box makes the next paint draw
                // the loaded curve.
                _candrawvcurve = true;
                pcbVCurve.Invalidate();

                // When ComputeNearFocusHFD gives NaN for the left line, the code falls back to
                // half of FARFOCUS. For example, a FARFOCUS of 20 gives a NEARFOCUS of 10.
                if (!double.IsNaN(FASTGlobals.FASTAutofocus.QRegression.ComputeNearFocusHFD(_lrleft.Slope, _lrleft.Intercept))) FASTGlobals.NEARFOCUS = FASTGlobals.FASTAutofocus.QRegression.ComputeNearFocusHFD(_lrleft.Slope, _lrleft.Intercept);
                else FASTGlobals.NEARFOCUS = FASTGlobals.FARFOCUS / 2;

                writelog(string.Format(@"> Near focus is HFD {0} pixels", Math.Round(FASTGlobals.NEARFOCUS, 2).FASTToString()));

                return true;
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                return false;
            }
        }

        /// <summary>
        /// Reads a saved session XML whose root is "Project" and handles each child element by its
        /// local name in document order. Values go into text boxes, the temperature control,
        /// FASTGlobals fields, the session grid and the condition list. Unknown element names are
        /// ignored. Any error shows a message, restores the cursor and returns early, leaving
        /// whatever fields were already set and skipping updateTargetFocusRADEC.
        /// </summary>
        private void loadSession(string Filename)
        {
            string filePath = Filename;

            this.Cursor = Cursors.WaitCursor;

            try
            {
                XDocument document = new XDocument();
                document = XDocument.Load(filePath);

                // A missing "Project" root makes root null, and the foreach then throws into the
                // outer catch.
                XElement root = document.Element("Project");
                foreach (XElement element in root.Elements())
                {
                    switch (element.Name.LocalName)
                    {
                        case "TargetRAHH":
                            // Only the RA hour is zero-padded, so "7" becomes "07". The other
                            // fields are copied exactly as stored.
                            txtRATargetHH.Text = element.Value.ToString().PadLeft(2, '0');
                            break;
                        case "TargetRAMM":
                            txtRATargetMM.Text = element.Value;
                            break;
                        case "TargetRASS":
                            txtRATargetSS.Text = element.Value;
                            break;
                        case "TargetDECDD":
                            txtDECTargetDD.Text = element.Value;
                            break;
                        case "TargetDECMM":
                            txtDECTargetMM.Text = element.Value;
                            break;
                        case "TargetDECSS":
                            txtDECTargetSS.Text = element.Value;
                            break;
                        case "TargetDECSign":
                            txtDECTargetSign.Text = element.Value;
                            break;
                        case "FocusRAHH":
                            txtRAFocusHH.Text = element.Value;
                            break;
                        case "FocusRAMM":
                            txtRAFocusMM.Text = element.Value;
                            break;
                        case "FocusRASS":
                            txtRAFocusSS.Text = element.Value;
                            break;
                        case "FocusDECDD":
                            txtDECFocusDD.Text = element.Value;
                            break;
                        case "FocusDECMM":
                            txtDECFocusMM.Text = element.Value;
                            break;
                        case "FocusDECSS":
                            txtDECFocusSS.Text = element.Value;
                            break;
                        case "FocusDECSign":
                            txtDECFocusSign.Text = element.Value;
                            break;
                        case "SessionPath":
                            txtSessionPath.Text = element.Value;
                            // Session path and name are written both to the text boxes and to
                            // FASTSession, the source reloadProcedures uses for the recovery file.
                            FASTGlobals.FASTSession.SessionPath = element.Value;
                            break;
                        case "SessionName":
                            txtSessionName.Text = element.Value;
                            FASTGlobals.FASTSession.SessionName = element.Value;
                            break;
                        case "Temperature":
                            // NumericUpDown.Value throws when the parsed temperature is outside
                            // the control's Minimum/Maximum. That ends the whole load through the
                            // outer catch.
                            nudTemperature.Value = Convert.ToDecimal(element.Value.FASTReplaceDecSep());
                            break;
                        case "FocusStarMag":
                            FASTGlobals.FASTSession.FocusStarMagnitude = Convert.ToDouble(element.Value.FASTReplaceDecSep());
                            break;
                        case "CalibrationFilePath":
                            FASTGlobals.FASTAutoGuiding.CalibrationFilePath = element.Value;
                            break;
                        case "BM00":
                            // The BMrc elements fill the 3×3 BlurMatrix with r as the row and c as
                            // the column. A missing element leaves that cell at its previous
                            // value.
                            FASTGlobals.FASTAutoGuiding.BlurMatrix[0, 0] = Convert.ToDouble(element.Value.FASTReplaceDecSep());
                            break;
                        case "BM01":
                            FASTGlobals.FASTAutoGuiding.BlurMatrix[0, 1] = Convert.ToDouble(element.Value.FASTReplaceDecSep());
                            break;
                        case "BM02":
                            FASTGlobals.FASTAutoGuiding.BlurMatrix[0, 2] = Convert.ToDouble(element.Value.FASTReplaceDecSep());
                            break;
                        case "BM10":
                            FASTGlobals.FASTAutoGuiding.BlurMatrix[1, 0] = Convert.ToDouble(element.Value.FASTReplaceDecSep());
                            break;
                        case "BM11":
                            FASTGlobals.FASTAutoGuiding.BlurMatrix[1, 1] = Convert.ToDouble(element.Value.FASTReplaceDecSep());
                            break;
                        case "BM12":
                            FASTGlobals.FASTAutoGuiding.BlurMatrix[1, 2] = Convert.ToDouble(element.Value.FASTReplaceDecSep());
                            break;
                        case "BM20":
                            FASTGlobals.FASTAutoGuiding.BlurMatrix[2, 0] = Convert.ToDouble(element.Value.FASTReplaceDecSep());
                            break;
                        case "BM21":
                            FASTGlobals.FASTAutoGuiding.BlurMatrix[2, 1] = Convert.ToDouble(element.Value.FASTReplaceDecSep());
                            break;
                        case "BM22":
                            FASTGlobals.FASTAutoGuiding.BlurMatrix[2, 2] = Convert.ToDouble(element.Value.FASTReplaceDecSep());
                            break;
                        case "Action":
                            // Each child of "Action" becomes one grid row. Its attributes are
                            // placed by position, not by name, starting at column 1, and column 0
                            // gets a blank 1×1 bitmap. Example with ten attributes: they go to
                            // columns 1–6, then 8, 9 (checkbox), 10 (date) and 11 (numeric), while
                            // column 7 receives none.
                            dgvSession.Rows.Clear();
                            foreach (XElement element1 in element.Elements())
                            {
                                var rw = dgvSession.Rows.Add();
                                int clm = 1;
                                var row = dgvSession.Rows[dgvSession.Rows.Count - 1];

                                ((NumericUpDownCell)row.Cells[11]).Max = 40;
                                ((NumericUpDownCell)row.Cells[11]).Min = -50;
                                foreach (XAttribute element2 in element1.Attributes())
                                {
                                    dgvSession.Rows[rw].Cells[0].Value = new Bitmap(1, 1);
                                    try
                                    {
                                        // Column 5 holds a combo box. If the cell has no items,
                                        // the stored value is added so it can be shown. If items
                                        // already exist and the row's first attribute is "Target"
                                        // or "Focus", the value must already be one of them.
                                        // Otherwise the inner catch clears the grid and aborts the
                                        // load. After this check the value is still written by the
                                        // generic assignment below.
                                        if (clm == 5)
                                        {
                                            DataGridViewComboBoxCell cb = (DataGridViewComboBoxCell)dgvSession.Rows[rw].Cells[clm];
                                            if (cb.Items.Count == 0)
                                                cb.Items.Add(element2.Value.ToString());
                                            else
                                            {
                                                XAttribute lattr = element1.Attributes().ToList()[0];
                                                if (lattr.Value == "Target" || lattr.Value == "Focus")
                                                    if (!cb.Items.Contains(element2.Value.ToString())) throw new Exception("Filter values are compatible with the current filter wheel");
                                            }
                                        }
                                        if (clm == 9)
                                        {
                                            ((DataGridViewCheckBoxCell)dgvSession.Rows[rw].Cells[clm]).Value = (element2.Value.ToString() == "False" ? false : true);
                                            clm++;
                                            continue;
                                        }
                                        if (clm == 10)
                                        {
                                            // The date is stored as six semicolon-separated
                                            // integers: year, month, day, hour, minute and second.
                                            // With fewer than six fields the cell stays empty.
                                            // Out-of-range parts throw into the inner catch.
                                            string[] ldd =  element2.Value.ToString().Split(';');
                                            if (ldd == null)
                                            {
                                                clm++;
                                                continue;
                                            }                                                
                                            if (ldd.Length < 6)
                                            {
                                                clm++;
                                                continue;
                                            }
                                            DateTime ldtp = new DateTime((int)(Convert.ToInt16(ldd[0])), (int)(Convert.ToInt16(ldd[1])), (int)(Convert.ToInt16(ldd[2])), (int)(Convert.ToInt16(ldd[3])), (int)(Convert.ToInt16(ldd[4])), (int)(Convert.ToInt16(ldd[5])));
                                            dgvSession.Rows[rw].Cells[clm].Value = ldtp;
                                            clm++;
                                            continue;
                                        }
                                        if (clm == 11)
                                        {
                                            // An empty value leaves the numeric cell at its
                                            // default.
                                            if (element2.Value != "")
                                            {
                                                ((NumericUpDownCell)dgvSession.Rows[rw].Cells[clm]).Value = Convert.ToDecimal(element2.Value.ToString().FASTReplaceDecSep());
                                            }
                                            clm++;
                                            continue;
                                        }

                                        dgvSession.Rows[rw].Cells[clm++].Value = element2.Value.ToString();
                                        // After column 6 is written, clm becomes 7 and is raised
                                        // to 8, so column 7 never takes an attribute. It is set to
                                        // false once the row is complete.
                                        if (clm == 7) clm++;
                                    }
                                    catch (Exception exinner)
                                    {
                                        // One bad attribute rejects the whole grid: the rows are
                                        // cleared and the method returns without
                                        // updateTargetFocusRADEC. Fields loaded from earlier
                                        // elements keep their values.
                                        MessageBox.Show(exinner.Message, "FAST", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        dgvSession.Rows.Clear();
                                        this.Cursor = Cursors.Default;
                                        return;
                                    }
                                }
                                dgvSession.Rows[rw].Cells[7].Value = false;
                            }
                            break;
                        case "Condition":
                            // Unlike actions, condition attributes are matched by name, so their
                            // order does not matter and unknown names are ignored. Enum.Parse is
                            // case-sensitive here and throws on an unknown member, which ends the
                            // load through the outer catch.
                            FASTGlobals.FASTSession.Conditions.Clear();
                            foreach (XElement element1 in element.Elements())
                            {
                                FASTGlobals.FASTSession.ConditionClass lcond = new FASTGlobals.FASTSession.ConditionClass();
                                foreach (XAttribute element2 in element1.Attributes())
                                {
                                    switch (element2.Name.ToString())
                                    {
                                        case "Action":
                                            lcond.Action = (FASTGlobals.ActionType)Enum.Parse(typeof(FASTGlobals.ActionType), element2.Value);
                                            break;
                                        case "Condition":
                                            lcond.Condition = (FASTGlobals.ConditionType)Enum.Parse(typeof(FASTGlobals.ConditionType), element2.Value);
                                            break;
                                        case "Operator":
                                            lcond.Operator = (FASTGlobals.OperatorType)Enum.Parse(typeof(FASTGlobals.OperatorType), element2.Value);
                                            break;
                                        case "AdditionalValue":
                                            lcond.AdditionalValue = Convert.ToDouble(element2.Value.ToString().FASTReplaceDecSep());
                                            break;
                                        case "Value":
                                            lcond.Value = element2.Value;
                                            break;
                                    }

                                }
                                FASTGlobals.FASTSession.Conditions.Add(lcond);
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                MessageBox.Show(ex.Message, "FAST", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.Cursor = Cursors.Default;
                return;
            }
            // This is reached only when the whole document parsed without an error.
            updateTargetFocusRADEC();
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Clears the grid and FASTSession.SessionDataTable together so the two stay empty in step.
        /// </summary>
        private void clearSession()
        {
            dgvSession.Rows.Clear(); //Clears and refresh the session
            FASTGlobals.FASTSession.SessionDataTable.Rows.Clear();
        }

        /// <summary>
        /// Aborts each live worker thread and waits up to JOINWAITTIME for it to finish. Each
        /// thread has its own try, so a failure on one only gets traced and the others are still
        /// stopped. The order is plate solve, hang check, autofocus, image analysis, capture,
        /// guider, session, star-lost check, and finally PHD2.
        /// </summary>
        private void killSessionThreads()
        {
            //Kills sessionthreads
            try
            {
                if (FASTGlobals.FASTThreads.PlateSolve.IsAlive)
                {
                    FASTGlobals.FASTThreads.PlateSolve.Abort();
                    FASTGlobals.FASTThreads.PlateSolve.Join(FASTGlobals.FASTSession.JOINWAITTIME);
                }
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
            }
            try
            {
                if (FASTGlobals.FASTThreads.CheckForHang.IsAlive)
                {
                    FASTGlobals.FASTThreads.CheckForHang.Abort();
                    FASTGlobals.FASTThreads.CheckForHang.Join(FASTGlobals.FASTSession.JOINWAITTIME);
                }
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
            }
            try
            {
                if (FASTGlobals.FASTThreads.AutoFocus.IsAlive)
                {
                    // If the focuser has moved, it is sent back to where autofocus began before
                    // that thread is aborted. This step is inside the same try, so a failed
                    // focuser move also skips the abort.
                    if (FASTGlobals.Automation.ASCOMFocuser.Position != FASTGlobals.FASTAutofocus.FocuserStartingPosition)
                        FASTGlobals.Automation.MoveFocuserAbsolute(FASTGlobals.FASTAutofocus.FocuserStartingPosition);
                    FASTGlobals.FASTThreads.AutoFocus.Abort();
                    FASTGlobals.FASTThreads.AutoFocus.Join(FASTGlobals.FASTSession.JOINWAITTIME);
                }
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
            }
            try
            {
                if (FASTGlobals.FASTThreads.ImageAnalysis.IsAlive)
                {
                    FASTGlobals.FASTThreads.ImageAnalysis.Abort();
                    FASTGlobals.FASTThreads.ImageAnalysis.Join(FASTGlobals.FASTSession.JOINWAITTIME);
                }
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
            }
            try
            {
                if (FASTGlobals.FASTThreads.Capturing.IsAlive)
                {
                    FASTGlobals.FASTThreads.Capturing.Abort();
                    FASTGlobals.FASTThreads.Capturing.Join(FASTGlobals.FASTSession.JOINWAITTIME);
                }
                // The exposure countdown display is reset through Invoke, which runs the delegate
                // on the UI thread and waits for it. This happens even when no capture was
                // running, but it is skipped if stopping the capture thread threw.
                System.Func<int> deleg = delegate
                {
                    ddcCurrentExposureTTC.DigitText = "0000";
                    return 0;
                };

                Invoke(deleg);
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
            }
            // The guider is stopped only when FASTGuidingOn is set. "OK" is logged even if
            // stopAutoGuidingThread threw, because that catch only traces.
            if (FASTGlobals.FASTAutoGuiding.FASTGuidingOn)
            {
                writelog("> Turning off the guider...");
                try
                {
                    stopAutoGuidingThread();
                }
                catch (Exception exx)
                {

                    Tools.WriteTrace(exx, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                }
                writelog("OK", true);
            }
            try
            {
                if (FASTGlobals.FASTThreads.Session.IsAlive)
                {
                    FASTGlobals.FASTThreads.Session.Abort();
                    FASTGlobals.FASTThreads.Session.Join(FASTGlobals.FASTSession.JOINWAITTIME);
                }
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
            }
            try
            {
                if (FASTGlobals.FASTThreads.CheckForStarLost.IsAlive)
                {
                    FASTGlobals.FASTThreads.CheckForStarLost.Abort();
                    FASTGlobals.FASTThreads.CheckForStarLost.Join(FASTGlobals.FASTSession.JOINWAITTIME);
                }
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
            }
            try
            {
                // PHD2 is always told to stop guiding, and any exception from it is ignored.
                FASTGlobals.PHD2.PHD2Object.StopGuiding();
            }
            catch { }
        }
        /// <summary>
        /// Ends a session in three steps: camera warm-up, telescope park, then device disconnect. A
        /// warm-up failure is only reported through Telegram and the log, and the method carries
        /// on. A park failure throws, so the disconnect is never reached and the caller must handle
        /// the exception.
        /// </summary>
        private void finalizeSession()
        {
            //Finalize session
            //Warming-up and parking
            writelog("> Start warming up");
            FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage("ACTION IS WARMING UP", FASTGlobals.TelegramMessagePriority.CRITICAL);
            // CameraWarmUp receives true exactly when InterfaceMaximDL is false.
            if (!FASTGlobals.Automation.CameraWarmUp(!FASTGlobals.FASTOptics.InterfaceMaximDL))
            {
                FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage("Warming-up failed", FASTGlobals.TelegramMessagePriority.CRITICAL);
                writelog(string.Format("> Warming up failed: {0}", FASTGlobals.Automation.ErrorMessage));
            }

            writelog("> Parking the rig");
            FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage("ACTION IS PARKING", FASTGlobals.TelegramMessagePriority.CRITICAL);
            if (!FASTGlobals.Automation.TelescopePark())
            {
                throw new Exception(string.Format("Parking failed ( {0} ). Session aborted", FASTGlobals.Automation.ErrorMessage));
            }
            writelog("> Parking successfully done");
            writelog("> Disconnecting the devices");
            FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage("ACTION IS DISCONNECTING THE DEVICES", FASTGlobals.TelegramMessagePriority.CRITICAL);
            // The disconnect runs the connect button's handler on the UI thread through Invoke,
            // passing FeedbackEventArgs with SourceCall "FromAbort". Any exception inside it is
            // swallowed and turned into −1, and that return value is not used.
            System.Func<int> deleg = delegate
            {
                try
                {
                    FASTGlobals.FeedbackEventArgs e = new FASTGlobals.FeedbackEventArgs();
                   e.SourceCall = "FromAbort";
                    btnConnect_Click(btnConnect, e);

                    return 0;
                }
                catch
                {
                    return -1;
                }
            };

            Invoke(deleg);
        }
        #endregion
   }
}
