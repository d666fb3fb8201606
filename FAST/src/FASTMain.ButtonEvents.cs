/*
 * Handles the main form's clicks, paints and list-drawing events. Catalogue pickers, the
 * focus-point picker and telescope reads fill the target or focus RA/DEC text boxes. Pause and
 * abort buttons set flags on the shared FASTSession object for code running elsewhere. Slewing,
 * focus-star search and focus repositioning run on threads stored in FASTGlobals.FASTThreads; when
 * a thread cannot start, the FASTScripting.ScriptActionRunning flag is cleared. Most handlers
 * catch exceptions and send them to the trace file through Tools.WriteTrace instead of letting
 * them escape the event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using FASTTools;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Data.SqlClient;
using Microsoft.WindowsAPICodePack.Dialogs;
using System.IO.Ports;
using System.Threading;
using Telegram.Bot;
using static FAST.FASTGlobals;
using static FASTTools.Tools;
using Tools = FASTTools.Tools;
namespace FAST
{
    public partial class FASTMain : Form
    {
        #region Buttons

        #region ClickedButtons

        /// <summary>
        /// Runs two guards before the flip check: PHD2 must be connected, and its equipment must
        /// report connected. Failures are logged only when no session is running. During a running
        /// session the click does nothing beyond the two guards.
        /// </summary>
        private void btnPHD2CheckCalibration_Click(object sender, EventArgs e)
        {

            // A disconnected PHD2 object carries its own ErrorMessage, which is echoed to the log
            // before the handler returns.
            if (!FASTGlobals.PHD2.PHD2Object.Connected)
            {
                if (!FASTSession.SessionRunning)
                    writelog(@"> PHD2 Failure -> " + FASTGlobals.PHD2.PHD2Object.ErrorMessage);
                return;
            }
            // The object can be connected while its equipment is not; that case is handled the
            // same way as a lost connection.
            if (!FASTGlobals.PHD2.PHD2Object.CheckEquipmentConnection())
            {
                if (!FASTSession.SessionRunning)
                    writelog(@"> PHD2 Failure -> " + FASTGlobals.PHD2.PHD2Object.ErrorMessage);
                return;
            }

            if (!FASTSession.SessionRunning)
                writelog(@"> PHD2: Checking if calibration flip is needed...");

            // The flip check is gated on the session flag a second time. The log line above and
            // this check both depend on it, so a session starting between them is still respected.
            if (!FASTSession.SessionRunning)
            {
                // A true result is reported as an executed flip and false as no flip needed; only
                // the log text depends on it.
                if (FASTGlobals.PHD2.PHD2Object.CheckForCalibrationFlip())
                    writelog(@"OK -> Flip executed ", true);
                else
                    writelog(@"OK -> No flip needed ", true);
            }

        }

        private void btnPHD2IncExp_Click(object sender, EventArgs e)
        {
            // The sign string tells changePHD2exposure which direction to step the guide exposure;
            // "+" lengthens it.
            changePHD2exposure("+");
        }
        /// <summary>
        /// Same call as the increase button, with "-" to step the exposure down.
        /// </summary>
        private void btnPHD2DecExp_Click(object sender, EventArgs e)
        {
            changePHD2exposure("-");
        }

        /// <summary>
        /// Opens the NGC/IC list modally and, on OK, copies the chosen object into the target
        /// fields (not the focus fields).
        /// </summary>
        private void btnNGCICCatalogue_Click(object sender, EventArgs e)
        {
            try
            {
                FASTDSOCatalogue dsoform = new FASTDSOCatalogue(FASTCatalogues.NGCICCatalogue, CatalogueTypes.NGCIC);
                if (dsoform.ShowDialog() == DialogResult.OK)
                {
                    // Each part is padded to two digits, so an RA of 5h 3m 7s shows as 05 03 07.
                    txtRATargetHH.Text = dsoform.RAHH.ToString().PadLeft(2, '0');
                    txtRATargetMM.Text = dsoform.RAMM.ToString().PadLeft(2, '0');
                    txtRATargetSS.Text = dsoform.RASS.ToString().PadLeft(2, '0');
                    // Degrees are shown without sign because the hemisphere comes from the
                    // separate Sign string. This keeps a declination such as -0° 30' in the south
                    // even though its degree part is zero. Example: DECDD -5 with Sign "-" becomes
                    // "05" and "S".
                    txtDECTargetDD.Text = Math.Abs(dsoform.DECDD).ToString().PadLeft(2, '0');
                    txtDECTargetMM.Text = dsoform.DECMM.ToString().PadLeft(2, '0');
                    txtDECTargetSS.Text = dsoform.DECSS.ToString().PadLeft(2, '0');
                    txtDECTargetSign.Text = dsoform.Sign == "-" ? "S" : "N";
                }
            }
            catch (Exception excp)
            {
                Tools.WriteTrace(excp, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
            }

        }
        /// <summary>
        /// Lets the user pick a pixel on the sensor frame and moves the focus coordinates to the
        /// sky position of that pixel. The offset is computed from the current focus RA/DEC, the
        /// camera position angle and the image resolution.
        /// </summary>
        private void btnChooseFocusPoint_Click(object sender, EventArgs e)
        {
            try
            {
                writelog(@"> Opening Focus Selection Screen");

                // The picker is sized from the optics' frame width and height, so the chosen X/Y
                // are sensor pixel coordinates.
                FASTFocusPoint fpform = new FASTFocusPoint(FASTGlobals.FASTOptics.Width,
                                                         FASTGlobals.FASTOptics.Height);
                fpform.ShowDialog();

                // The picker reports (-1, -1) when nothing was chosen. Both must be -1 to count as
                // a cancel.
                if (fpform.FocusPoint.X == -1 && fpform.FocusPoint.Y == -1)
                {
                    writelog(@"> Action canceled");
                    return;
                }


                writelog(@"> Focus Point X: " + fpform.FocusPoint.X.ToString() +
                  @"; Focus Point Y: " + fpform.FocusPoint.Y.ToString());


                // Offsets the current focus centre by the chosen pixel. Position angle and
                // resolution turn the pixel offset into a sky offset; the result becomes the new
                // focus centre.
                FASTGlobals.RADEC coords = computeRADECforfocus(fpform.FocusPoint.X,
                                                                fpform.FocusPoint.Y,
                                                                FASTGlobals.FASTOptics.PositionAngle,
                                                                FASTGlobals.FASTOptics.Resolution,
                                                                FASTGlobals.FASTOptics.RAFocus,
                                                                FASTGlobals.FASTOptics.DECFocus);

                FASTTools.Tools.RightAscensionHHMMSS rahms;
                FASTTools.Tools.DeclinationDDMMSS decdms;
                // The converters take degrees; the ASCOM call sites below multiply the scope's RA
                // in hours by 15 before calling the same routine.
                rahms = DoubleExtensions.FASTConvertRAToHHMMSS(coords.RA);
                decdms = DoubleExtensions.FASTConvertDECToDDMMSS(coords.DEC);

                // The log truncates RA seconds to an int, while the DEC seconds are printed as the
                // converter returned them.
                writelog(@"> New Focus Center --> " +
                         @"RA: " + rahms.HH.ToString() + "h " + rahms.MM.ToString() + "m " + ((int)rahms.SS).ToString() + "s " +
                         @" DEC: " + decdms.DD.ToString() + @"° " + decdms.MM.ToString() + @"' " + decdms.SS.ToString() + @"''");
                txtRAFocusHH.Text = rahms.HH.ToString().PadLeft(2, '0');
                txtRAFocusMM.Text = rahms.MM.ToString().PadLeft(2, '0');
                // Unlike the log line, the RA seconds are written without an int cast, so any
                // fraction in SS reaches the text box.
                txtRAFocusSS.Text = rahms.SS.ToString().PadLeft(2, '0');
                txtDECFocusDD.Text = Math.Abs(decdms.DD).ToString().PadLeft(2, '0');
                txtDECFocusMM.Text = decdms.MM.ToString().PadLeft(2, '0');
                txtDECFocusSS.Text = decdms.SS.ToString().PadLeft(2, '0');
                // The DEC converter returns Sign as an int, -1 for south, whereas the catalogue
                // form uses the string "-".
                txtDECFocusSign.Text = decdms.Sign == -1 ? "S" : "N";

                // Invoke the validation of the coordinates
                ValidateChildren();

            }
            catch (Exception excp)
            {
                Tools.WriteTrace(excp, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
            }
        }


        /// <summary>
        /// Same flow as the NGC/IC button, backed by the Messier list. The result goes to the
        /// target fields on OK.
        /// </summary>
        private void btnMessierCatalogue_Click(object sender, EventArgs e)
        {
            try
            {

                FASTDSOCatalogue dsoform = new FASTDSOCatalogue(FASTCatalogues.MessierCatalogue, CatalogueTypes.MESSIER);
                if (dsoform.ShowDialog() == DialogResult.OK)
                {

                    txtRATargetHH.Text = dsoform.RAHH.ToString().PadLeft(2, '0');
                    txtRATargetMM.Text = dsoform.RAMM.ToString().PadLeft(2, '0');
                    txtRATargetSS.Text = dsoform.RASS.ToString().PadLeft(2, '0');
                    txtDECTargetDD.Text = Math.Abs(dsoform.DECDD).ToString().PadLeft(2, '0');
                    txtDECTargetMM.Text = dsoform.DECMM.ToString().PadLeft(2, '0');
                    txtDECTargetSS.Text = dsoform.DECSS.ToString().PadLeft(2, '0');
                    txtDECTargetSign.Text = dsoform.Sign == "-" ? "S" : "N";
                }
            }
            catch (Exception excp)
            {
                Tools.WriteTrace(excp, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
            }

        }

        /// <summary>
        /// Lists Hipparcos stars found by findNearbyHIPStars and writes the chosen one into the
        /// focus fields.
        /// </summary>
        private void btnHipparcosCatalogue_Click(object sender, EventArgs e)
        {
            try
            {
                List<FASTCatalogues.DSOObjects> list = findNearbyHIPStars();

                // The radius checkbox only selects which catalogue mode the form opens in; the
                // list passed is the same either way.
                FASTDSOCatalogue dsoform = chkUseRadiusForHipparcosSearch.Checked ? new FASTDSOCatalogue(list, CatalogueTypes.HIP) : new FASTDSOCatalogue(list, CatalogueTypes.HIPTARGET);
                // Any result other than Cancel is accepted here, while the other catalogue buttons
                // require OK.
                if (dsoform.ShowDialog() != DialogResult.Cancel)
                {

                    txtRAFocusHH.Text = dsoform.RAHH.ToString().PadLeft(2, '0');
                    txtRAFocusMM.Text = dsoform.RAMM.ToString().PadLeft(2, '0');
                    txtRAFocusSS.Text = dsoform.RASS.ToString().PadLeft(2, '0');
                    txtDECFocusDD.Text = Math.Abs(dsoform.DECDD).ToString().PadLeft(2, '0');
                    txtDECFocusMM.Text = dsoform.DECMM.ToString().PadLeft(2, '0');
                    txtDECFocusSS.Text = dsoform.DECSS.ToString().PadLeft(2, '0');
                    txtDECFocusSign.Text = dsoform.Sign == "-" ? "S" : "N";
                }
            }
            catch (Exception excp)
            {
                Tools.WriteTrace(excp, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
            }
        }

        /// <summary>
        /// Opens the whole Hipparcos catalogue in target mode and copies the pick into the target
        /// fields, not the focus fields.
        /// </summary>
        private void btnHipparcosCatalogueTarget_Click(object sender, EventArgs e)
        {
            try
            {

                FASTDSOCatalogue dsoform = new FASTDSOCatalogue(FASTGlobals.FASTCatalogues.HIPCatalogue, CatalogueTypes.HIPTARGET);
                if (dsoform.ShowDialog() == DialogResult.OK)
                {

                    txtRATargetHH.Text = dsoform.RAHH.ToString().PadLeft(2, '0');
                    txtRATargetMM.Text = dsoform.RAMM.ToString().PadLeft(2, '0');
                    txtRATargetSS.Text = dsoform.RASS.ToString().PadLeft(2, '0');
                    txtDECTargetDD.Text = Math.Abs(dsoform.DECDD).ToString().PadLeft(2, '0');
                    txtDECTargetMM.Text = dsoform.DECMM.ToString().PadLeft(2, '0');
                    txtDECTargetSS.Text = dsoform.DECSS.ToString().PadLeft(2, '0');
                    txtDECTargetSign.Text = dsoform.Sign == "-" ? "S" : "N";
                }
            }
            catch (Exception excp)
            {
                Tools.WriteTrace(excp, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
            }
        }

        /// <summary>
        /// Copies the mount's current position into the focus fields. It rounds seconds and carries
        /// overflow upward so the text never shows 60 s or 60 m.
        /// </summary>
        private void btnFocusGetFromASCOM_Click(object sender, EventArgs e)
        {
            try
            {
                // Read celestial coords from scope
                FASTTools.Tools.RightAscensionHHMMSS rahms = new FASTTools.Tools.RightAscensionHHMMSS();
                // ASCOM reports RightAscension in hours; multiplying by 15 gives the degrees the
                // converter expects.
                rahms = DoubleExtensions.FASTConvertRAToHHMMSS(FASTGlobals.Automation.Telescope.RightAscension * 15.0);
                FASTTools.Tools.DeclinationDDMMSS decdms = new FASTTools.Tools.DeclinationDDMMSS();
                decdms = DoubleExtensions.FASTConvertDECToDDMMSS(FASTGlobals.Automation.Telescope.Declination);
                // Convert.ToInt16 rounds to the nearest integer, so 59.7 s becomes 60 and is
                // carried into minutes. Example: 5h 59m 59.7s gives SS 0 and MM 60; the next block
                // then makes MM 0 and HH 6, shown as 06 00 00.
                if (Convert.ToInt16(rahms.SS) == 60)
                {
                    rahms.SS = 0;
                    rahms.MM++;
                }
                if (rahms.MM == 60)
                {
                    rahms.MM = 0;
                    rahms.HH++;
                }
                // A carry out of 23h 59m wraps RA back to 0h.
                if (rahms.HH == 24) rahms.HH = 0;
                txtRAFocusHH.Text = rahms.HH.ToString().PadLeft(2, '0');
                txtRAFocusMM.Text = rahms.MM.ToString().PadLeft(2, '0');
                // The int cast truncates the seconds left after the carry check, so 59.4 s is
                // shown as 59.
                txtRAFocusSS.Text = ((int)rahms.SS).ToString().PadLeft(2, '0');
                // At 89° 59' a carry would push the degree to 90. This branch is skipped there,
                // and the seconds are lowered instead in the else block.
                if (!(Math.Abs(decdms.DD) == 89 && decdms.MM == 59))
                {
                    if (Convert.ToInt16(decdms.SS) == 60)
                    {
                        decdms.SS = 0;
                        decdms.MM++;
                    }
                    if (decdms.MM == 60)
                    {
                        decdms.MM = 0;
                        // DD holds the signed degree, so the carry moves away from zero in both
                        // hemispheres. Example: -10° 59' 59.6" becomes -11° 00' 00", shown as 11
                        // with S. At -0° the sign comes from Sign, so DD 0 becomes -1.
                        if (decdms.Sign == -1) decdms.DD--; else decdms.DD++;
                    }
                }
                else
                {
                    // Subtracts a whole second from the unrounded value, so 59.8" becomes 58.8"
                    // and the display stays below 90°.
                    if (Convert.ToInt16(decdms.SS) == 60) decdms.SS--;
                }
                txtDECFocusDD.Text = Math.Abs(decdms.DD).ToString().PadLeft(2, '0');
                txtDECFocusMM.Text = decdms.MM.ToString().PadLeft(2, '0');
                // DEC seconds are written without the int cast used for RA, so any fraction left
                // in SS shows in the box.
                txtDECFocusSS.Text = decdms.SS.ToString().PadLeft(2, '0');
                txtDECFocusSign.Text = decdms.Sign == -1 ? "S" : "N";
            }
            catch (Exception excp)
            {
                Tools.WriteTrace(excp, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
            }

        }

        /// <summary>
        /// Toggles FASTSession.Pause. The button shows the Play image while paused and the Pause
        /// image while running.
        /// </summary>
        private void btnPause_Click(object sender, EventArgs e)
        {
            try
            {
                if (FASTSession.Pause)
                {
                    FASTSession.Pause = false;
                    btnPause.BackgroundImage = Properties.Resources.Pause;
                }
                else
                {
                    FASTSession.Pause = true;
                    // The reason is set only when pausing; resuming leaves the previous
                    // PauseReason in place.
                    FASTSession.PauseReason = @"> Manual pause";
                    btnPause.BackgroundImage = Properties.Resources.Play1;
                }

            }
            catch (Exception excp)
            {
                Tools.WriteTrace(excp, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
            }
        }

        /// <summary>
        /// Requests a soft or hard abort by setting session flags; the flags are read by code
        /// outside this handler. A null EventArgs marks a call made from code rather than a click,
        /// and that call skips the confirmation dialog.
        /// </summary>
        private void btnAbort_Click(object sender, EventArgs e)
        {
            if (!FASTSession.MultiSession && e != null)
            {
                // The dialog text names the mode picked by FASTSession.HardAbort, so the user
                // confirms the kind of abort that will be flagged.
                DialogResult dres = MessageBox.Show($"Confirming {(FASTSession.HardAbort ? "hard" : "soft")} abort?", "FAST", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                if (dres != DialogResult.OK)
                    return;
            }

            // While image analysis may start, a user click in a single session is ignored. Code
            // calls and multi-session runs wait instead.
            if (FASTSession.CanStartImageAnalysis)
            {
                // not allowing a new abort from the Do_Abort control
                if (!FASTSession.MultiSession && e != null)
                    return;

                // waiting for image analysis to complete
                while (FASTSession.CanStartImageAnalysis)
                {
                    // Polls once a second until CanStartImageAnalysis clears. The calling thread
                    // is blocked for the whole wait, so on the UI thread the form stops
                    // responding.
                    Thread.Sleep(1000);
                }
            }

            // Disabled before the flags are set so a second click cannot queue another abort.
            btnAbort.Enabled = false;
            // Wrapped in a Func so Control.Invoke can run it on the form's thread; the returned 0
            // has no meaning.
            Func<int> myfunc = () =>
            {
                if (FASTSession.HardAbort)
                {
                    // HardAbortReceived is raised before Abort, so when Abort is seen the
                    // hard-abort marker is already in place.
                    FASTSession.HardAbortReceived = true;
                }
                FASTSession.Abort = true;
                FASTSession.AbortReason = @"Manual abort";
                this.Cursor = Cursors.WaitCursor;
                this.Cursor = Cursors.Default;
                return 0;
            };
            this.Invoke(myfunc);
        }

        #endregion

        private void tmrCurrentCoordinates_Tick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Same rounding and carry logic as the focus version above, writing the mount's current
        /// position into the target fields.
        /// </summary>
        private void btnTargetGetFromASCOM_Click(object sender, EventArgs e)
        {
            try
            {
                // Read celestial coords from scope
                FASTTools.Tools.RightAscensionHHMMSS rahms = new FASTTools.Tools.RightAscensionHHMMSS();
                // Hours from ASCOM are converted to degrees before the HMS conversion, as in the
                // focus handler.
                rahms = DoubleExtensions.FASTConvertRAToHHMMSS(FASTGlobals.Automation.Telescope.RightAscension * 15.0);
                FASTTools.Tools.DeclinationDDMMSS decdms = new FASTTools.Tools.DeclinationDDMMSS();
                decdms = DoubleExtensions.FASTConvertDECToDDMMSS(FASTGlobals.Automation.Telescope.Declination);
                if (Convert.ToInt16(rahms.SS) == 60)
                {
                    rahms.SS = 0;
                    rahms.MM++;
                }
                if (rahms.MM == 60)
                {
                    rahms.MM = 0;
                    rahms.HH++;
                }
                if (rahms.HH == 24) rahms.HH = 0;
                txtRATargetHH.Text = rahms.HH.ToString().PadLeft(2, '0');
                txtRATargetMM.Text = rahms.MM.ToString().PadLeft(2, '0');
                txtRATargetSS.Text = ((int)rahms.SS).ToString().PadLeft(2, '0');
                // The 89° 59' exception prevents a seconds carry from producing a 90° declination,
                // exactly as in the focus handler.
                if (!(Math.Abs(decdms.DD) == 89 && decdms.MM == 59))
                {
                    if (Convert.ToInt16(decdms.SS) == 60)
                    {
                        decdms.SS = 0;
                        decdms.MM++;
                    }
                    if (decdms.MM == 60)
                    {
                        decdms.MM = 0;
                        if (decdms.Sign == -1) decdms.DD--; else decdms.DD++;
                    }
                }
                else
                {
                    if (Convert.ToInt16(decdms.SS) == 60) decdms.SS--;
                }
                txtDECTargetDD.Text = Math.Abs(decdms.DD).ToString().PadLeft(2, '0');
                txtDECTargetMM.Text = decdms.MM.ToString().PadLeft(2, '0');
                txtDECTargetSS.Text = decdms.SS.ToString().PadLeft(2, '0');
                txtDECTargetSign.Text = decdms.Sign == -1 ? "S" : "N";
            }
            catch (Exception excp)
            {
                Tools.WriteTrace(excp, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
            }

        }

        #endregion <<< Buttons >>>

        #region Other events
        /// <summary>
        /// Stores the full path of the chosen .exe in PHD2.PHD2Folder. The text box itself is not
        /// updated here.
        /// </summary>
        private void txtPHD2Folder_DoubleClick_1(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();

            ofd.Filter = "EXE Files|*.exe";

            if (ofd.ShowDialog() == DialogResult.OK)
            {
                FASTGlobals.PHD2.PHD2Folder = ofd.FileName;
            }
        }

        /// <summary>
        /// Owner-draw for the real-time analysis list. Item 0 uses ListboxColor and item n uses
        /// LogColors[n - 1], so LogColors needs one brush per item after the first. A shorter
        /// array, or the -1 index WinForms passes for an empty list, throws and is traced.
        /// </summary>
        private void lsbRealTimeImageAnalysis_DrawItem(object sender, DrawItemEventArgs e)
        {
            try
            {
                e.DrawBackground();
                if (e.Index == 0)
                    e.Graphics.DrawString(((ListBox)sender).Items[e.Index].ToString(),
                                              ((ListBox)sender).Font,
                                              FASTGlobals.ListboxColor,
                                              e.Bounds);
                else
                    e.Graphics.DrawString(((ListBox)sender).Items[e.Index].ToString(),
                                              ((ListBox)sender).Font,
                                              FASTGlobals.LogColors[e.Index - 1],
                                              e.Bounds);
            }
            catch (Exception excp)
            {
                Tools.WriteTrace(excp, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
            }
        }

        /// <summary>
        /// Every remote-request item is drawn in white, whatever its position.
        /// </summary>
        private void lsbRemoteRequests_DrawItem(object sender, DrawItemEventArgs e)
        {
            try
            {
                e.DrawBackground();
                e.Graphics.DrawString(((ListBox)sender).Items[e.Index].ToString(),
                                              ((ListBox)sender).Font,
                                              Brushes.White,
                                              e.Bounds);
            }
            catch (Exception excp)
            {
                Tools.WriteTrace(excp, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
            }
        }

        /// <summary>
        /// Main log list: same colouring rule as the analysis list, with one LogColors entry per
        /// line after the first.
        /// </summary>
        private void lsbLog_DrawItem(object sender, DrawItemEventArgs e)
        {
            try
            {
                e.DrawBackground();
                if (e.Index == 0)
                    e.Graphics.DrawString(((ListBox)sender).Items[e.Index].ToString(),
                                              ((ListBox)sender).Font,
                                              FASTGlobals.ListboxColor,
                                              e.Bounds);
                else
                    e.Graphics.DrawString(((ListBox)sender).Items[e.Index].ToString(),
                                              ((ListBox)sender).Font,
                                              FASTGlobals.LogColors[e.Index - 1],
                                              e.Bounds);
            }
            catch (Exception excp)
            {
                Tools.WriteTrace(excp, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
            }
        }

        /// <summary>
        /// Timestamped main log: same colouring rule, header line in ListboxColor and the rest from
        /// LogColors by position.
        /// </summary>
        private void FASTGlobalsMainLogListBoxWithTimestamp_DrawItem(object sender, DrawItemEventArgs e)
        {
            try
            {
                e.DrawBackground();
                if (e.Index == 0)
                    e.Graphics.DrawString(((ListBox)sender).Items[e.Index].ToString(),
                                              ((ListBox)sender).Font,
                                              FASTGlobals.ListboxColor,
                                              e.Bounds);
                else
                    e.Graphics.DrawString(((ListBox)sender).Items[e.Index].ToString(),
                                              ((ListBox)sender).Font,
                                              FASTGlobals.LogColors[e.Index - 1],
                                              e.Bounds);
            }
            catch (Exception excp)
            {
                Tools.WriteTrace(excp, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
            }
        }
        /// <summary>
        /// Draws only ColoredItem entries, each with its own colour. Other item types and an index
        /// of -1 are skipped. No background is drawn, so selection highlighting is not painted.
        /// </summary>
        private void FASTGlobalsAutoguidingLogListBoxWithTimestamp_DrawItem(object sender, DrawItemEventArgs e)
        {
            // The pattern match both checks the type and binds the item, so Text and Color come
            // from the stored entry rather than ToString.
            if (e.Index >= 0 && ((ListBox)sender).Items[e.Index] is ColoredItem item)
            {
                e.Graphics.DrawString(item.Text, e.Font, new SolidBrush(item.Color), e.Bounds);
            }
        }

        /// <summary>
        /// Remote astrometry log: header in ListboxColor, later lines coloured from LogColors by
        /// position.
        /// </summary>
        private void LsbRemoteAstrometryLog_DrawItem(object sender, DrawItemEventArgs e)
        {
            try
            {
                e.DrawBackground();
                if (e.Index == 0)
                    e.Graphics.DrawString(((ListBox)sender).Items[e.Index].ToString(),
                                              ((ListBox)sender).Font,
                                              FASTGlobals.ListboxColor,
                                              e.Bounds);
                else
                    e.Graphics.DrawString(((ListBox)sender).Items[e.Index].ToString(),
                                              ((ListBox)sender).Font,
                                              FASTGlobals.LogColors[e.Index - 1],
                                              e.Bounds);
            }
            catch (Exception excp)
            {
                Tools.WriteTrace(excp, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
            }
        }

        /// <summary>
        /// Remote log: same positional colouring as the other log lists.
        /// </summary>
        private void LsbRemoteLog_DrawItem(object sender, DrawItemEventArgs e)
        {
            try
            {
                e.DrawBackground();
                if (e.Index == 0)
                    e.Graphics.DrawString(((ListBox)sender).Items[e.Index].ToString(),
                                              ((ListBox)sender).Font,
                                              FASTGlobals.ListboxColor,
                                              e.Bounds);
                else
                    e.Graphics.DrawString(((ListBox)sender).Items[e.Index].ToString(),
                                              ((ListBox)sender).Font,
                                              FASTGlobals.LogColors[e.Index - 1],
                                              e.Bounds);
            }
            catch (Exception excp)
            {
                Tools.WriteTrace(excp, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
            }
        }

        /// <summary>
        /// Remote autoguiding log: same positional colouring as the other log lists.
        /// </summary>
        private void LsbRemoteAutoguidingLog_DrawItem(object sender, DrawItemEventArgs e)
        {
            try
            {
                e.DrawBackground();
                if (e.Index == 0)
                    e.Graphics.DrawString(((ListBox)sender).Items[e.Index].ToString(),
                                              ((ListBox)sender).Font,
                                              FASTGlobals.ListboxColor,
                                              e.Bounds);
                else
                    e.Graphics.DrawString(((ListBox)sender).Items[e.Index].ToString(),
                                              ((ListBox)sender).Font,
                                              FASTGlobals.LogColors[e.Index - 1],
                                              e.Bounds);
            }
            catch (Exception excp)
            {
                Tools.WriteTrace(excp, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
            }
        }

        /// <summary>
        /// Draws ColoredItem entries with their own colour, as the autoguiding handler above does,
        /// but without the index check or the background call.
        /// </summary>
        private void LsbFASTAutoGuidingLog_DrawItem(object sender, DrawItemEventArgs e)
        {
            if (((ListBox)sender).Items[e.Index] is ColoredItem item)
            {
                e.Graphics.DrawString(item.Text, e.Font, new SolidBrush(item.Color), e.Bounds);
            }
        }
        /// <summary>
        /// Astrometry list: every item is drawn in ListboxColor.
        /// </summary>
        private void lsbAstrometry_DrawItem(object sender, DrawItemEventArgs e)
        {
            try
            {
                e.DrawBackground();
                e.Graphics.DrawString(((ListBox)sender).Items[e.Index].ToString(),
                                              ((ListBox)sender).Font,
                                              FASTGlobals.ListboxColor,
                                              e.Bounds);
            }
            catch (Exception excp)
            {
                Tools.WriteTrace(excp, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
            }
        }

        #region mapping stipulations
        /// <summary>
        /// With a filter wheel, rebuilds the filter choices of the session grid and of cmbOSFilter
        /// from the names in DgvFilterMapping. Existing session rows are deleted first after a
        /// warning, since they may refer to filters that are no longer listed.
        /// </summary>
        private void btnValidateMapping_Click(object sender, EventArgs e)
        {
            try
            {
                if (!FASTGlobals.FASTSession.NoFilterWheel)
                {
                    // Column 5 of dgvSession is the filter combo column. The cast throws if that
                    // column is of another type, and the catch traces it.
                    DataGridViewComboBoxColumn FilterColumn = (DataGridViewComboBoxColumn)this.dgvSession.Columns[5];

                    if (this.dgvSession.Rows.Count != 0)
                    {
                        MessageBox.Show("All session data will be deleted", "FAST", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        this.dgvSession.Rows.Clear();
                    }

                    // Old items are cleared only when the mapping has rows; with an empty mapping
                    // the previous lists stay.
                    if (FASTGlobals.DgvFilterMapping.Rows.Count != 0)
                    {
                        FilterColumn.Items.Clear();
                        cmbOSFilter.Items.Clear();
                    }

                    // Update the filter list in the session grid according to the mapping
                    foreach (DataGridViewRow row in FASTGlobals.DgvFilterMapping.Rows)
                    {
                        // Column 1 of the mapping holds the filter name. A row whose cell is null
                        // throws on ToString and ends the rebuild in the catch.
                        FilterColumn.Items.Add(row.Cells[1].Value.ToString());
                        cmbOSFilter.Items.Add(row.Cells[1].Value.ToString());
                    }
                    // Selects the first filter; with no items this throws ArgumentOutOfRange,
                    // which is traced.
                    cmbOSFilter.SelectedIndex = 0;
                }
            }
            catch (Exception excp)
            {
                Tools.WriteTrace(excp, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
            }
        }

        /// <summary>
        /// On load, applies the filter mapping when a filter wheel is present. Then, outside the
        /// try, it checks whether to resume after device failures.
        /// </summary>
        private void FASTMain_Load(object sender, EventArgs e)
        {
            if (!FASTGlobals.FASTSession.NoFilterWheel)
            {
                try
                {
                    // A mapping failure is traced but does not stop the form from loading or skip
                    // the resume check.
                    validatefiltermapping();
                }
                catch (Exception excp)
                {
                    Tools.WriteTrace(excp, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                }
            }
            checkIfResumeFromDeviceFailures();
        }

        private void dgvFilterMapping_MouseLeave(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Unchecked: session rows are deleted after a warning, and both filter lists become the
        /// numbers 0 to 9. Checked: the lists are rebuilt from the mapping. In both cases the first
        /// entry is selected.
        /// </summary>
        private void chkUseFilterMapping_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (!((CheckBox)sender).Checked)
                {
                    DataGridViewComboBoxColumn FilterColumn = (DataGridViewComboBoxColumn)this.dgvSession.Columns[5];
                    if (this.dgvSession.Rows.Count != 0)
                    {
                        MessageBox.Show("All session data will be deleted", "FAST", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        this.dgvSession.Rows.Clear();
                    }
                    FilterColumn.Items.Clear();
                    cmbOSFilter.Items.Clear();
                    // Ten plain positions, "0" to "9", stand in for names when no mapping is used.
                    for (int i = 0; i < 10; i++)
                    {
                        FilterColumn.Items.Add(i.ToString());
                        cmbOSFilter.Items.Add(i.ToString());
                    }
                }
                else
                    validatefiltermapping();

                cmbOSFilter.SelectedIndex = 0;
            }
            catch (Exception excp)
            {
                Tools.WriteTrace(excp, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
            }
        }

        #endregion <<< mapping stipulations >>>

        private void txtPAImagePath_DoubleClick(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Raises ManualFocus, paints the button red, and blocks in 500 ms steps until
        /// _canopenfocusassistant is set by other code. It then opens the focus preview.
        /// </summary>
        private void btnManualFocus_Click(object sender, EventArgs e)
        {
            FASTGlobals.FASTSession.ManualFocus = true;
            ((Control)sender).BackColor = Color.Red;

            while (!_canopenfocusassistant) Thread.Sleep(500);

            try
            {
                // Show is non-modal and returns at once, so the flag and colour are reset as soon
                // as the window opens, not when it closes.
                FASTPreviewForFocus fform = new FASTPreviewForFocus();
                fform.Show();
                FASTGlobals.FASTSession.ManualFocus = false;
                ((Control)sender).BackColor = Color.FromArgb(255, 240, 240, 240);
            }
            catch (Exception excp)
            {
                Tools.WriteTrace(excp, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
            }
        }


        private void FASTMain_Shown(object sender, EventArgs e)
        {
            // Clears TopMost once the form has been shown, so other windows can cover it from then
            // on.
            TopMost = false;
        }

        /// <summary>
        /// Draws the guide graph: a dotted grid, then red (first axis) and blue (second axis) error
        /// lines from _guidelogindex onward. The data source is PHD2's GuidingLog, or
        /// FASTAutoGuiding.DistanceHistory when internal guiding is on.
        /// </summary>
        private void pcbGuideGraph_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                // Pixels per guide sample, by integer division. Example: a width of 600 with
                // GUIDEMEASURESPERWIDTH of 100 gives 6 px between samples.
                int ndx = pcbGuideGraph.Width / GUIDEMEASURESPERWIDTH;

                // Display a grid with the following scheme:
                // Vertical: 1 line each tenth of the width
                // Horizontals: 3 lines
                Pen pn = new Pen(Color.Moccasin);
                pn.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                // Vertical lines every tenth of the width. Math.Max keeps the step at least 1, so
                // a box narrower than 10 px does not loop forever.
                for (int i = 0; i < pcbGuideGraph.Width; i += Math.Max(1, pcbGuideGraph.Width / 10))
                {
                    e.Graphics.DrawLine(pn,
                                         i, 1,
                                         i, pcbGuideGraph.Height - 1);
                }
                // Horizontal lines
                pn.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                e.Graphics.DrawLine(pn,
                                    0, pcbGuideGraph.Height / 2f,
                                    pcbGuideGraph.Width, pcbGuideGraph.Height / 2f);

                // Dots
                pn.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                e.Graphics.DrawLine(pn,
                                0, pcbGuideGraph.Height / 4f,
                                pcbGuideGraph.Width, pcbGuideGraph.Height / 4f);
                e.Graphics.DrawLine(pn,
                                0, 3f * (pcbGuideGraph.Height / 4f),
                                pcbGuideGraph.Width, 3f * (pcbGuideGraph.Height / 4f));

                // In case index has set, draw an history
                if (_guidelogindex > -1)
                {
                    double PHD2Scale = 0.0;
                    double PHD2ScaleMinus = 0.0;
                    // Read the vertical scale from the scale labels
                    foreach (Control ctrl in this.Controls)
                    {
                        // Scans only the form's direct controls. Each ternary keeps the earlier
                        // value for controls with other names. lblScale1 is the value at the top
                        // edge and lblScale4 the value at the bottom.
                        PHD2Scale = ctrl.Name == "lblScale1" ? Convert.ToDouble(ctrl.Text.FASTReplaceDecSep()) : PHD2Scale;
                        PHD2ScaleMinus = ctrl.Name == "lblScale4" ? Convert.ToDouble(ctrl.Text.FASTReplaceDecSep()) : PHD2ScaleMinus;
                        // The search stops once both scales are non-zero; a label reading 0 keeps
                        // the scan going to the last control.
                        if (PHD2Scale != 0.0 && PHD2ScaleMinus != 0.0)
                        {
                            break;
                        }
                    }

                    // Linear map from guide value v to pixel row y = m*v + n, with top scale at
                    // row 0 and bottom scale at the box height. Example: height 200, scales 2 and
                    // -2 give m = -50 and n = 100, so v = 1 is row 50 and v = -2 is row 200.
                    double m = -pcbGuideGraph.Height / (PHD2Scale - PHD2ScaleMinus);
                    double n = -PHD2Scale * m;

                    pn.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;

                    // From PHD2
                    if (!FASTGlobals.FASTAutoGuiding.FASTGuidingOn)
                    {
                        // Stops at Count - 2 because each step draws the segment from sample i to
                        // i + 1. Lines start at x = 0 for the sample at _guidelogindex.
                        for (int i = _guidelogindex; i <= FASTGlobals.PHD2.PHD2Object.GuidingLog.Count - 2; i++)
                        {
                            pn.Color = System.Drawing.Color.Red;
                            e.Graphics.DrawLine(pn,
                                                (i - _guidelogindex) * ndx,
                                                (int)(FASTGlobals.PHD2.PHD2Object.GuidingLog[i].dx * m + n),
                                                (i + 1 - _guidelogindex) * ndx,
                                                (int)(FASTGlobals.PHD2.PHD2Object.GuidingLog[i + 1].dx * m + n));
                            pn.Color = System.Drawing.Color.Blue;
                            e.Graphics.DrawLine(pn,
                                                    (i - _guidelogindex) * ndx,
                                                    (int)(FASTGlobals.PHD2.PHD2Object.GuidingLog[i].dy * m + n),
                                                    (i + 1 - _guidelogindex) * ndx,
                                                    (int)(FASTGlobals.PHD2.PHD2Object.GuidingLog[i + 1].dy * m + n));

                        }
                    }
                    else
                    {
                        // From internal autoguiding
                        for (int i = _guidelogindex; i <= (FASTGlobals.FASTAutoGuiding.DistanceHistory.Count - 2); i++)
                        {
                            pn.Color = System.Drawing.Color.Red;
                            e.Graphics.DrawLine(pn,
                                                (i - _guidelogindex) * ndx,
                                                (int)(FASTGlobals.FASTAutoGuiding.DistanceHistory[i][0] * m + n),
                                                (i + 1 - _guidelogindex) * ndx,
                                                (int)(FASTGlobals.FASTAutoGuiding.DistanceHistory[i + 1][0] * m + n));
                            pn.Color = System.Drawing.Color.Blue;
                            e.Graphics.DrawLine(pn,
                                                    (i - _guidelogindex) * ndx,
                                                    (int)(FASTGlobals.FASTAutoGuiding.DistanceHistory[i][1] * m + n),
                                                    (i + 1 - _guidelogindex) * ndx,
                                                    (int)(FASTGlobals.FASTAutoGuiding.DistanceHistory[i + 1][1] * m + n));

                        }

                    }
                }

            }
            catch (Exception excp)
            {
                Tools.WriteTrace(excp, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
            }
        }
        #endregion <<< Other events >>>

        /// <summary>
        /// Draws the altitude chart. A dotted grid comes first. Points from computeAltitudes are
        /// then mapped with hours 0 to 24 across the width and degrees 0 to 90 up the height. Each
        /// run above the bottom edge is drawn as a curve with a translucent fill, and a green line
        /// marks the current local time.
        /// </summary>
        private void pcbAltitude_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                Pen targetAltitudeLinePen = new Pen(Color.Moccasin)
                {
                    DashStyle = DashStyle.Dot
                };
                int step = 0;
                // Vertical lines at each quarter of the width, skipping x = 0.
                while (step < this.pcbAltitude.Width)
                {
                    if (step != 0)
                    {
                        e.Graphics.DrawLine(targetAltitudeLinePen, step, 0.5f, step, (float)(pcbAltitude.Height - 1));
                    }
                    step += this.pcbAltitude.Width / 4;
                }
                step = 0;
                // Horizontal lines at multiples of a quarter of the height, skipping y = 0.
                while (step < this.pcbAltitude.Width)
                {
                    if (step != 0)
                    {
                        e.Graphics.DrawLine(targetAltitudeLinePen, 0f, (float)step, (float)(pcbAltitude.Width - 1), (float)step);
                    }
                    step += this.pcbAltitude.Height / 4;
                }
                // A null result skips the curve and the time line, leaving only the grid.
                List<double[]> altitudes = this.computeAltitudes();
                if (altitudes != null)
                {
                    var altitudePoints = new Point[altitudes.Count];
                    step = 0;
                    while (step < altitudes.Count)
                    {
                        altitudePoints[step] = default;
                        // Example: width 480 and height 180, a point at 6 h and 45° maps to X =
                        // 120 and Y = 180 - 90 = 90. A negative altitude gives a Y below the box.
                        altitudePoints[step].X = (int)(altitudes[step][0] * ((double)pcbAltitude.Width / 24.0));
                        altitudePoints[step].Y = pcbAltitude.Height / 1 - (int)(altitudes[step][1] * ((double)pcbAltitude.Height / 90.0));
                        step++;
                    }
                    // Maroon at alpha 80, so the grid shows through the filled area.
                    SolidBrush areabrush = new SolidBrush(Color.FromArgb(80, Color.Maroon.R, Color.Maroon.G, Color.Maroon.B));

                    // Sorted by X so the runs below follow time from left to right.
                    var polygon = altitudePoints.OrderBy(pt => pt.X).ToArray();

                    bool polygoncompleted = false;
                    bool polygonstarted = false;
                    var counter = 0;
                    var startingdeltaindex = 0;

                    // Splits the sorted points into runs where neighbouring points are both above
                    // the bottom edge (Y < height). Example with height 100 and Ys 120, 80, 60,
                    // 90, 130, 140: the only run is points 1 to 3, drawn as a curve whose fill
                    // starts and ends on the bottom edge.
                    while (!polygoncompleted)
                    {
                        var startingpolygonindex = counter;
                        // The non-short-circuit & evaluates both indexes. With fewer than two
                        // points, polygon[counter + 1] throws and the whole paint falls into the
                        // catch.
                        while (polygon[counter].Y < pcbAltitude.Height & polygon[counter + 1].Y < pcbAltitude.Height)
                        {
                            polygonstarted = true;
                            counter += 1;
                            // Reaching the last pair ends the whole scan as well as this run.
                            if (!(counter < polygon.Length - 1))
                            {
                                polygoncompleted = true;
                                break;
                            }
                        }

                        if (polygonstarted)
                        {
                            // line holds the run's points for the curve; areapolygon holds the
                            // outline used for the fill.
                            var line = new Point[counter - startingpolygonindex + 1];
                            Point[] areapolygon;
                            // A run touching either end of the list gets one extra vertex, so its
                            // fill can be closed against the box edge.
                            if (startingpolygonindex == 0 | polygoncompleted)
                            {
                                areapolygon = new Point[counter - startingpolygonindex + 2];
                            }
                            else
                            {
                                areapolygon = new Point[counter - startingpolygonindex + 1];
                            }
                            // For a run starting at index 0, points shift one slot right, leaving
                            // slot 0 for an anchor at the left edge.
                            startingdeltaindex = startingpolygonindex != 0 ? 0 : 1;
                            for (var deltaindex = startingpolygonindex; deltaindex <= counter; deltaindex++)
                            {
                                areapolygon[deltaindex - startingpolygonindex + startingdeltaindex] = polygon[deltaindex];
                                line[deltaindex - startingpolygonindex] = polygon[deltaindex];
                            }

                            if (startingpolygonindex == 0)
                            {
                                // The anchor sits at x = -1 on the bottom edge so the fill reaches
                                // the left border. The last run point is pulled down to the bottom
                                // to close the shape.
                                areapolygon[0].X = -1;
                                areapolygon[0].Y = pcbAltitude.Height;
                                areapolygon[areapolygon.Length - 1].Y = pcbAltitude.Height;
                            }
                            else
                            {
                                if (polygoncompleted)
                                {
                                    areapolygon[0].Y = pcbAltitude.Height;
                                    // The empty extra slot becomes a point one pixel right of the
                                    // last run point, on the bottom edge. The first run point is
                                    // also moved to the bottom.
                                    areapolygon[areapolygon.Length - 1].X = areapolygon[areapolygon.Length - 2].X + 1;
                                    areapolygon[areapolygon.Length - 1].Y = pcbAltitude.Height;
                                }
                                else
                                {
                                    // A run in the middle has no extra slots. Its first and last
                                    // points are moved to the bottom edge at their own X
                                    // positions.
                                    areapolygon[0].Y = pcbAltitude.Height;
                                    areapolygon[areapolygon.Length - 1].Y = pcbAltitude.Height;
                                }
                            }

                            Pen drawPen = new Pen(Color.LightPink, 1.5f);
                            e.Graphics.DrawCurve(drawPen, line);
                            e.Graphics.FillClosedCurve(areabrush, areapolygon);
                        }

                        // Skips past the pair that broke the run, then checks whether any pair is
                        // left to test.
                        counter += 1;
                        polygonstarted = false;
                        if (!(counter < polygon.Length - 1)) polygoncompleted = true;
                    }

                    Pen currtimelinePen = new Pen(Color.Green, 1.5f);
                    // X is the width scaled by the local time in fractional hours. Example:
                    // 18:30:00 on a 480 px box gives 480 / 24 × 18.5 = 370.
                    e.Graphics.DrawLine(currtimelinePen, (float)(pcbAltitude.Width / 24.0 * (DateTime.Now.Hour + DateTime.Now.Minute / 60.0 + DateTime.Now.Second / 3600.0)), 0, (float)(pcbAltitude.Width / 24.0 * (DateTime.Now.Hour + DateTime.Now.Minute / 60.0 + DateTime.Now.Second / 3600.0)), (float)pcbAltitude.Height);
                }
            }
            catch (Exception exception1)
            {
                Tools.WriteTrace(exception1, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
            }
        }

        /// <summary>
        /// A left click stores the pointer position in FASTGlobals and enables
        /// _canDrawAltitudeLine. Any other button disables it. Both cases repaint the chart.
        /// </summary>
        private void PcbAltitude_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                this._canDrawAltitudeLine = true;
                FASTGlobals.MousePositionX = e.Location.X;
                FASTGlobals.MousePositionY = e.Location.Y;
                this.pcbAltitude.Invalidate();
            }
            else
            {
                this._canDrawAltitudeLine = false;
                this.pcbAltitude.Invalidate();
            }
        }

        /// <summary>
        /// Starts the automatic focus-star search on its own thread. The confirmation dialog is
        /// skipped while a script action is running.
        /// </summary>
        private void PcbAutoFindFocusStar_Click(object sender, EventArgs e)
        {
            // Because of &&, the dialog is shown only when no script action is running; a script
            // proceeds without a prompt.
            if (!FASTGlobals.FASTScripting.ScriptActionRunning && (MessageBox.Show("Start automatic detection of focus star. Confirming?", "FAST", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.Cancel))
            {
                return;
            }
            try
            {
                // Saves the current main filter in MainfilterBup, then switches to the filter
                // chosen in cmbOSFilter for the search.
                FASTGlobals.FASTAutofocus.MainfilterBup = FASTGlobals.FASTAutofocus.Mainfilter;
                FASTGlobals.FASTAutofocus.Mainfilter = this.cmbOSFilter.SelectedIndex;
                FASTGlobals.FASTThreads.AutoFindFocusStar = new Thread(() => this.findSuitableStarForFocus());
                FASTGlobals.FASTThreads.AutoFindFocusStar.Start();
            }
            catch (Exception exception1)
            {
                Tools.WriteTrace(exception1, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                // The thread never started, so the script-running flag is cleared here along with
                // the log entry.
                FASTGlobals.FASTScripting.ScriptActionRunning = false;
                this.writelog(string.Format("> Can't start findSuitableStarForFocus thread --> {0}", exception1.Message), false, false);
            }
        }

        /// <summary>
        /// Opens the scripting window non-modally; several can be open at once.
        /// </summary>
        private void TsbScript_Click(object sender, EventArgs e)
        {
            FASTScripting scripting = new FASTScripting();
            scripting.Show();
        }

        /// <summary>
        /// Opens the FWHM graph only when at least two finite measures exist. A thrown exception is
        /// used to reach the log-and-return path.
        /// </summary>
        private void PcbShowFWHMGraph_Click(object sender, EventArgs e)
        {
            FASTFWHMGraph fwhmpointsgraph;
            try
            {
                // Replaces the shared list with a copy without NaN or infinite values, so the
                // dropped points are gone for all later users. Example: [2.1, NaN, ∞] becomes
                // [2.1], which is too few to plot.
                FASTGlobals.FASTSession.FWHMMeasures = FASTGlobals.FASTSession.FWHMMeasures.Where(f => !double.IsNaN(f.FWHM) && !double.IsInfinity(f.FWHM)).ToList();
                if (FASTGlobals.FASTSession.FWHMMeasures.Count < 2)
                {
                    throw new Exception("Not enough FWHM points to be plotted");
                }
            }
            catch (Exception exception1)
            {
                this.writelog("> Not enough FWHM points to be plotted", false, false);
                Tools.WriteTrace(exception1, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                return;
            }
            fwhmpointsgraph = new FASTFWHMGraph();
            fwhmpointsgraph.Show();

        }

        /// <summary>
        /// Starts the focus-reposition routine on its own thread. The confirmation is asked only
        /// when no script action is running.
        /// </summary>
        private void PcbMoveInsideDefocusArea_Click(object sender, EventArgs e)
        {
            if (!FASTGlobals.FASTScripting.ScriptActionRunning)
            {
                if (MessageBox.Show("Start focus reposition procedure?", "FAST", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.Cancel)
                {
                    return;
                }
            }
            try
            {
                // The thread is stored in FASTThreads so other code can reach it while it runs.
                FASTGlobals.FASTThreads.RepositionFocusPoint = new Thread(() =>
                {
                    bool repositioncompleted = this.repositioningInsideDefocusArea();
                });
                FASTGlobals.FASTThreads.RepositionFocusPoint.Start();
            }
            catch (Exception exception1)
            {
                Tools.WriteTrace(exception1, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                this.writelog("> Unable to start the thread", false, false);
                FASTGlobals.FASTScripting.ScriptActionRunning = false;
            }
        }

        /// <summary>
        /// Asks for confirmation, then runs the update check synchronously on the UI thread under a
        /// wait cursor. The download target is FAST\FASTSetup&lt;version&gt;.rar under the
        /// documents path.
        /// </summary>
        private void PcbGetFASTUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                if (MessageBox.Show("Seeking for updates?", "FAST", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.Cancel)
                {
                    return;
                }
                this.Cursor = Cursors.WaitCursor;
                if (!Tools.GetUpdates(string.Format(@"{0}\FAST\FASTSetup{1}.rar", FASTGlobals.FASTMyDocumentsPath, FASTGlobals.FASTVersion), FASTGlobals.FASTVersion))
                {
                    this.writelog("> Failed to search for updates", false, false);
                }
                else
                {
                    this.writelog("> Update downloaded", false, false);
                }
            }
            catch (Exception exception1)
            {
                Tools.WriteTrace(exception1, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
            }
            // Placed after the try/catch, so the cursor is reset even when the update call throws.
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Slews to the target coordinates when they are above the altitude limit. Refusals and
        /// start failures clear ScriptActionRunning, and the dialogs are suppressed during external
        /// slews or script actions.
        /// </summary>
        private void PcbSlewToTarget_Click(object sender, EventArgs e)
        {
            try
            {
                // Sidereal time from ASCOM is in hours; ×15 gives degrees to match the target RA.
                // The site latitude, site longitude and the RA altitude limit complete the check.
                if (!FASTGlobals.Tools.CheckLimits(FASTGlobals.Automation.Telescope.SiderealTime * 15.0, FASTGlobals.FASTOptics.RATarget, FASTGlobals.FASTOptics.DECTarget, FASTGlobals.RAAltitudeLimit, FASTGlobals.Automation.Telescope.SiteLatitude, FASTGlobals.Automation.Telescope.SiteLongitude))
                {
                    if (!FASTGlobals.FASTScripting.ScriptActionRunning)
                    {
                        MessageBox.Show("Object below altitude limits. Slewing aborted", "FAST", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                    FASTGlobals.FASTScripting.ScriptActionRunning = false;
                }
                else
                {
                    if (!(this._isexternalslew || FASTGlobals.FASTScripting.ScriptActionRunning))
                    {
                        if (MessageBox.Show("Let's slew to the target ?", "FAST", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) == DialogResult.Cancel)
                        {
                            return;
                        }
                    }
                    double pxsize = Convert.ToDouble(FASTGlobals.FASTOptics.PixelSize);
                    double flength = Convert.ToDouble(FASTGlobals.FASTOptics.FocalLength);
                    // 206.3 × pixel size / focal length is the plate scale in arcseconds per
                    // pixel, for pixel size in µm and focal length in mm. Example: 3.76 µm at 800
                    // mm gives about 0.97"/px, so a 10-pixel tolerance is about 9.7".
                    double targettol = FASTGlobals.TargetProximityPixelTolerance * (206.3 * (pxsize / flength));
                    double Exposure = FASTGlobals.FASTPlateSolve.Exposure;
                    try
                    {
                        // RATarget is held in degrees and divided by 15 for slewing, which takes
                        // hours. The true argument marks this as a target slew; the focus button
                        // passes false.
                        FASTGlobals.FASTThreads.Slewing = new Thread(() => this.slewing(FASTGlobals.FASTOptics.RATarget / 15.0, FASTGlobals.FASTOptics.DECTarget, true));
                        FASTGlobals.FASTThreads.Slewing.Start();
                    }
                    catch (Exception exception1)
                    {
                        Tools.WriteTrace(exception1, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                        FASTGlobals.FASTScripting.ScriptActionRunning = false;
                    }
                }
            }
            catch (Exception exception2)
            {
                Tools.WriteTrace(exception2, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                FASTGlobals.FASTScripting.ScriptActionRunning = false;
            }
        }

        /// <summary>
        /// Same flow as the target slew, using the focus coordinates and returning early when the
        /// limit check fails.
        /// </summary>
        private void PcbSlewToFocus_Click(object sender, EventArgs e)
        {
            try
            {
                if (!FASTGlobals.Tools.CheckLimits(FASTGlobals.Automation.Telescope.SiderealTime * 15.0, FASTGlobals.FASTOptics.RAFocus, FASTGlobals.FASTOptics.DECFocus, FASTGlobals.RAAltitudeLimit, FASTGlobals.Automation.Telescope.SiteLatitude, FASTGlobals.Automation.Telescope.SiteLongitude))
                {
                    if (!FASTGlobals.FASTScripting.ScriptActionRunning)
                    {
                        MessageBox.Show("Object below altitude limits. Slewing aborted", "FAST", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                    FASTGlobals.FASTScripting.ScriptActionRunning = false;
                    return;
                }

                // The non-short-circuit | gives the same result as || here, since both operands
                // are plain flags.
                if (!(this._isexternalslew | FASTGlobals.FASTScripting.ScriptActionRunning))
                {
                    if (MessageBox.Show("Let's slew to the focus point ?", "FAST", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) == DialogResult.Cancel)
                    {
                        return;
                    }
                }
                double pxsize = Convert.ToDouble(FASTGlobals.FASTOptics.PixelSize);
                double flength = Convert.ToDouble(FASTGlobals.FASTOptics.FocalLength);
                double targettol = FASTGlobals.TargetProximityPixelTolerance * (206.3 * (pxsize / flength));
                double Exposure = FASTGlobals.FASTPlateSolve.Exposure;
                try
                {
                    // The focus RA is converted to hours like the target's. The false argument
                    // distinguishes this call from the target slew.
                    FASTGlobals.FASTThreads.Slewing = new Thread(() => slewing(FASTGlobals.FASTOptics.RAFocus / 15.0, FASTGlobals.FASTOptics.DECFocus, false));
                    FASTGlobals.FASTThreads.Slewing.Start();
                }
                catch (Exception exception1)
                {
                    Tools.WriteTrace(exception1, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                    FASTGlobals.FASTScripting.ScriptActionRunning = false;
                }
            }
            catch (Exception exception2)
            {
                Tools.WriteTrace(exception2, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                FASTGlobals.FASTScripting.ScriptActionRunning = false;
            }
        }

        /// <summary>
        /// Same behaviour as btnHipparcosCatalogue_Click: nearby Hipparcos stars, mode chosen by
        /// the radius checkbox, and any non-Cancel result goes into the focus fields.
        /// </summary>
        private void PcbCatalogueFocus_Click(object sender, EventArgs e)
        {
            try
            {
                List<FASTGlobals.FASTCatalogues.DSOObjects> HIPList = this.findNearbyHIPStars();
                FASTDSOCatalogue hipcatalogue;
                if (this.chkUseRadiusForHipparcosSearch.Checked)
                {
                    hipcatalogue = new FASTDSOCatalogue(HIPList, FASTGlobals.CatalogueTypes.HIP);
                }
                else
                {
                    hipcatalogue = new FASTDSOCatalogue(HIPList, FASTGlobals.CatalogueTypes.HIPTARGET);
                }
                if (hipcatalogue.ShowDialog() != DialogResult.Cancel)
                {
                    this.txtRAFocusHH.Text = hipcatalogue.RAHH.ToString().PadLeft(2, '0');
                    this.txtRAFocusMM.Text = hipcatalogue.RAMM.ToString().PadLeft(2, '0');
                    this.txtRAFocusSS.Text = hipcatalogue.RASS.ToString().PadLeft(2, '0');
                    this.txtDECFocusDD.Text = Math.Abs(hipcatalogue.DECDD).ToString().PadLeft(2, '0');
                    this.txtDECFocusMM.Text = hipcatalogue.DECMM.ToString().PadLeft(2, '0');
                    this.txtDECFocusSS.Text = hipcatalogue.DECSS.ToString().PadLeft(2, '0');
                    this.txtDECFocusSign.Text = (hipcatalogue.Sign == "-") ? "S" : "N";
                }
            }
            catch (Exception exception1)
            {
                Tools.WriteTrace(exception1, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
            }
        }

        private void PcbFocusPoint_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Opens the solved-image viewer only when both the plate-solve object and its SolvingImage
        /// exist. Either being null gives the same message.
        /// </summary>
        private void PcbShowSolvedImage_Click(object sender, EventArgs e)
        {
            if (FASTGlobals.FASTPlateSolve.PlateSolve == null)
            {
                MessageBox.Show("No image solved", "FAST", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            else
            {
                if (FASTGlobals.FASTPlateSolve.PlateSolve.SolvingImage == null)
                {
                    MessageBox.Show("No image solved", "FAST", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                else
                {
                    FASTSolvedImage solvedimage = new FASTSolvedImage();
                    solvedimage.Show();
                }
            }
        }

        private void CmbOSFilter_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Keeps Mainfilter in step with the combo. The focus-star search copies it to
            // MainfilterBup before overwriting it.
            FASTGlobals.FASTAutofocus.Mainfilter = ((ComboBox)sender).SelectedIndex;
        }
    }
}
