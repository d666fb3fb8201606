/*
 * Runs the guiding, refocusing and session-editing steps of an imaging session, plus a few form
 * utilities. startautoguiding and stopautoguiding pick PHD2 or FAST's own guider from
 * FASTGlobals.PHD2.FASTIsOrchestrated, set SessionStatus, and report failure by storing the
 * exception in FASTGlobals.FASTException and returning false.
 * checkIfPerformFocusBasedOnFocuserTemperature compares the focuser temperature with the one
 * recorded after the last focus. findNewFocusStar can replace the focus coordinates when target
 * and focus point differ in transit state, and inSessionAutofocus retries autofocus while scaling
 * the exposure. Shared state lives in FASTGlobals: target and focus RA/DEC in degrees, autofocus
 * exposure settings and session counters.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing;
using System.IO;
using System.Collections.Generic;
using FASTTools;
using System.Data;
using ASCOM;
using Data = System.Data;

namespace FAST
{
    public partial class FASTMain : System.Windows.Forms.Form
    {
        /// <summary>
        /// Returns true when guiding started, when settling failed but the session may go on, or
        /// when neither PHD2 nor FAST guiding is enabled. It returns false only when an exception
        /// was caught, which is left in FASTGlobals.FASTException for the caller.
        /// </summary>
        private bool startautoguiding()
        {
            try
            {
                writelog(string.Format("> *** Guider [{0}] handling procedures initiated ****", FASTGlobals.PHD2.FASTIsOrchestrated ? "PHD2" : "FAST"), false, false);

                if (FASTGlobals.PHD2.FASTIsOrchestrated)
                {
                    FASTGlobals.FASTSession.SessionStatus = FASTGlobals.SessionStatus.PHD2_STARTINGUIDER;

                    // Stopping guiding
                    writelog("> PHD2 - Stop guiding", false, false);
                    // Guiding is stopped before looping is restarted. The boolean returned by
                    // StopGuiding is not used on this path. The two sleeps add a 2 second pause
                    // before loopFindAndGuide is called.
                    FASTGlobals.PHD2.PHD2Object.StopGuiding();
                    Thread.Sleep(500);
                    writelog("> PHD2 - Guiding successfully stopped", false, false);

                    Thread.Sleep(1500);

                    FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage("PHD2: starting looping, star finding and guiding", FASTGlobals.TelegramMessagePriority.CRITICAL);

                    // Starts looping and closed loop autoguiding
                    if (!loopFindAndGuide())
                    {
                        // Turned into a false return by the catch below, with this message in
                        // FASTGlobals.FASTException.
                        throw new Exception("PHD2: cannot initiate looping, star finding and guiding");
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    if (FASTGlobals.FASTAutoGuiding.FASTGuidingOn)
                    {
                        FASTGlobals.FASTSession.SessionStatus = FASTGlobals.SessionStatus.FASTAG_STARTINGGUIDER;

                        // Trying to start FAST autoguiding
                        if (!startAutoGuidingThread())
                        {
                            // The Telegram message and the exit status are set before throwing, so
                            // the caller sees both even though the method only returns false.
                            FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage("> FAST AG - Failed to start. Session aborted", FASTGlobals.TelegramMessagePriority.CRITICAL);
                            FASTGlobals.FASTSession.SessionExitStatus = FASTGlobals.SessionExitCodes.FASTAUTOFOCUSTHREADNOTINITIATED;
                            throw new Exception("Can't start FAST AutoGuiding. Session aborted");
                        }

                        // Wait until the autoguiding routine is running, or fail on its error
                        while (!FASTGlobals.FASTAutoGuiding.AutoGuidingIsRunning)
                        {
                            // Polls every 500 ms with no timeout. The loop ends only when
                            // AutoGuidingIsRunning becomes true or AutoGuidingError is raised by
                            // the guiding thread.
                            if (FASTGlobals.FASTAutoGuiding.AutoGuidingError)
                                throw new Exception("FAST can't start autoguiding. Probably no stars in the field");

                            Thread.Sleep(500);
                        }

                        writelog(string.Format("> FAST AG - Settling duration: {0}s | Settling timeout: {1}s | Max. swing RA and DEC: {2}px {3}px",
                        FASTGlobals.FASTAutoGuiding.SettlingTime,
                        FASTGlobals.FASTAutoGuiding.SettlingTimeout,
                        FASTGlobals.FASTAutoGuiding.MaxRAForBeingSettled.FASTToString(),
                        FASTGlobals.FASTAutoGuiding.MaxDECForBeingSettled.FASTToString()),
                        false,
                        false);

                        FASTGlobals.FASTSession.SessionStatus = FASTGlobals.SessionStatus.FASTAG_GUIDERSETTLING;

                        // Waiting for settling
                        if (!autoGuidingSettling())
                        {
                            // A settling failure is logged and reported but does not abort; the
                            // method still returns true below.
                            writelog("> FAST AG - Settling failed. FAST will proceed anyway", false, false);
                            FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage("FAST AG - Settling failed. FAST will proceed anyway", FASTGlobals.TelegramMessagePriority.CRITICAL);
                        }
                        else
                        {
                            writelog("> FAST AG - Settling succeeded", false, false);
                            FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage("FAST AG - Settling succeeded", FASTGlobals.TelegramMessagePriority.CRITICAL);
                        }

                        return true;
                    }
                    else
                        return true;
                }
            }
            catch (Exception FASTe)
            {
                // Callers read the reason from FASTGlobals.FASTException, since the return value
                // carries only success or failure.
                FASTGlobals.FASTException = FASTe;
                return false;
            }
        }

        private bool stopautoguiding()
        {
            try
            {
                // Mirrors startautoguiding: PHD2 when orchestrated, otherwise the FAST thread only
                // if FASTGuidingOn. If neither applies, it returns true without doing anything.
                if (FASTGlobals.PHD2.FASTIsOrchestrated)
                {
                    FASTGlobals.FASTSession.SessionStatus = FASTGlobals.SessionStatus.PHD2_STOPPING;

                    writelog("> PHD2 - Stop guiding", false, false);
                    // Unlike the start path, a false result from StopGuiding here ends in a false
                    // return through the catch.
                    if (!FASTGlobals.PHD2.PHD2Object.StopGuiding())
                    {
                        writelog("> PHD2 - Stop failed", false, false);

                        throw new Exception("Can't stop PHD2: session will be aborted");
                    }

                    // Waits 2 seconds in total after a successful stop before returning.
                    Thread.Sleep(500);
                    writelog("> PHD2 - Stop executed", false, false);

                    Thread.Sleep(1500);

                    return true;
                }
                else
                {
                    if (FASTGlobals.FASTAutoGuiding.FASTGuidingOn)
                    {
                        FASTGlobals.FASTSession.SessionStatus = FASTGlobals.SessionStatus.FASTAG_STOPPING;

                        // The guider is already running: we must stop it because autofocus is going to start
                        if (!stopAutoGuidingThread())
                        {
                            throw new Exception("Can't stop FAST AutoGuiding: session will be aborted");
                        }

                        return true;
                    }
                    else
                        return true;
                }
            }
            catch (Exception FASTe)
            {
                FASTGlobals.FASTException = FASTe;
                return false;
            }
        }

        /// <summary>
        /// Returns true when the temperature change since the last focus matches Operator against
        /// DeltaTemperatureForTriggeringAF. Example: last 10.0°C, current 8.5°C, delta 1.0,
        /// Operator GT gives |−1.5| &gt; 1.0, so true. EQ compares doubles exactly. Any exception,
        /// such as a failing focuser temperature read, is traced and gives false.
        /// </summary>
        private bool checkIfPerformFocusBasedOnFocuserTemperature(double DeltaTemperatureForTriggeringAF, FASTGlobals.OperatorType Operator)
        {
            try
            {
                if (FASTGlobals.FASTSession.NoFocuser) return false;              // Don't need to perform Autofocus for temperature variations if no focuser is configured

                // -99 is the sentinel meaning no temperature has been stored since a focus action.
                if (FASTGlobals.FASTAutofocus.LastTemperatureFromFocuser == -99) return false; // Don't need to perform Autofocus for temperature variations if no temperature was recorded after a focus action

                writelog(string.Format("> Last ext. temperature after a focus action: {0}°C", FASTGlobals.FASTAutofocus.LastTemperatureFromFocuser.FASTToStringRounded(2)), false, false);
                writelog(string.Format("> Current ext. temperature: {0}°C", FASTGlobals.Automation.ASCOMFocuser.Temperature.FASTToStringRounded(2)), false, false);

                if ((
                    Operator == FASTGlobals.OperatorType.GT && Math.Abs(FASTGlobals.Automation.ASCOMFocuser.Temperature - FASTGlobals.FASTAutofocus.LastTemperatureFromFocuser) > DeltaTemperatureForTriggeringAF) ||      // Perform Autofocus if focuser temperature increases/decreases of more than DeltaTemperatureForTriggeringAF°C since last Autofocus
                     (Operator == FASTGlobals.OperatorType.LT && Math.Abs(FASTGlobals.Automation.ASCOMFocuser.Temperature - FASTGlobals.FASTAutofocus.LastTemperatureFromFocuser) < DeltaTemperatureForTriggeringAF) ||      // Perform Autofocus if focuser temperature increases/decreases of less than DeltaTemperatureForTriggeringAF°C since last Autofocus
                     (Operator == FASTGlobals.OperatorType.EQ && Math.Abs(FASTGlobals.Automation.ASCOMFocuser.Temperature - FASTGlobals.FASTAutofocus.LastTemperatureFromFocuser) == DeltaTemperatureForTriggeringAF)            // Perform Autofocus if focuser temperature increases/decreases of DeltaTemperatureForTriggeringAF°C since last Autofocus
                   )
                {
                    // If the focus point can't be recalculated, make sure target and focus point are on the same side of the meridian
                    if (!FASTGlobals.FASTSession.EnableFocusPointRecalculation)
                    {
                        // SiderealTime is multiplied by 15 to turn hours into degrees, matching
                        // RATarget and RAFocus, which are stored in degrees.
                        double DeltaTransitSecondsForTarget = FASTGlobals.Tools.TimeToTransit(FASTGlobals.Automation.Telescope.SiderealTime * 15, FASTGlobals.FASTOptics.RATarget);
                        double DeltaTransitSecondsForFocus = FASTGlobals.Tools.TimeToTransit(FASTGlobals.Automation.Telescope.SiderealTime * 15, FASTGlobals.FASTOptics.RAFocus);

                        // Only a mismatch blocks the trigger: if exactly one of the two transit
                        // values is zero it returns false. If both are zero or both are non-zero,
                        // it returns true.
                        if (DeltaTransitSecondsForTarget != 0 && DeltaTransitSecondsForFocus == 0)        // Focus point has transited while target hasn't yet 
                        {
                            writelog("> Autofocus automatic trigger based on T variations disabled", false, false);
                            writelog("> Focus point has already transited while target hasn't yet", false, false);
                            return false;
                        }
                        else if (DeltaTransitSecondsForTarget == 0 && DeltaTransitSecondsForFocus != 0)       // Target has transited while focus point hasn't yet
                        {
                            writelog("> Autofocus automatic trigger based on T variations disabled", false, false);
                            writelog("> Target has already transited while focus point hasn't yet", false, false);
                            return false;
                        }

                        return true;
                    }
                    else
                        return true;
                }
                else
                    return false;
            }
            catch (Exception FASTException)
            {
                FASTTools.Tools.WriteTrace(FASTException, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                return false;
            }
        }

        /// <summary>
        /// Works on the session grid, so the whole body runs on the UI thread through Invoke, which
        /// blocks until the delegate returns. Cell 3 of the current row holds the last image index.
        /// Convert.ToInt16 throws on values outside the Int16 range.
        /// </summary>
        private void addAFAction()
        {
            Func<int> dele2 = delegate ()
            {
                string Filter = ((DataGridViewComboBoxCell)dgvSession.Rows[FASTGlobals.FASTSession.CurrentAction].Cells[5]).Value.ToString();
                int SessionLastIndex = Convert.ToInt16(dgvSession.Rows[FASTGlobals.FASTSession.CurrentAction].Cells[3].Value);

                // Write new Autofocus action
                dgvSession.Rows.Insert(FASTGlobals.FASTSession.CurrentAction + 1, new object[] { new Bitmap(1, 1), "Focus", "0", "0", "Light", Filter, "0", "false", "1", "false" });

                // Write again the action to retake data at the end of the session
                if (FASTGlobals.FASTSession.ImageCounter < SessionLastIndex)
                {
                    // Appends a Target row for the images still missing. Example: cell 3 is 20 and
                    // ImageCounter is 12, so the row asks for 8 more. Cells 2, 8 and 9 are copied
                    // from the current row.
                    dgvSession.Rows.Insert(FASTGlobals.FASTSession.CurrentAction + 2, new object[] { new Bitmap(1, 1), "Target", dgvSession.Rows[FASTGlobals.FASTSession.CurrentAction].Cells[2].Value,
                        (SessionLastIndex - FASTGlobals.FASTSession.ImageCounter).ToString(), "Light", Filter, "0", "false",
                        dgvSession.Rows[FASTGlobals.FASTSession.CurrentAction].Cells[8].Value,
                        dgvSession.Rows[FASTGlobals.FASTSession.CurrentAction].Cells[9].Value});
                }

                // Update datatable
                filldatatablefromdatagridview(FASTGlobals.FASTSession.SessionDataTable, dgvSession, true);

                // Update dgv cell behaviour
                foreach (DataGridViewRow R in dgvSession.Rows)
                {
                    UpdateCellBehaviour(dgvSession, R, false);
                }

                return 0;
            };
            Invoke(dele2);
        }

        /// <summary>
        /// Returns true only after overwriting RAFocus and DECFocus with a qualifying star. Every
        /// failure, including the empty-message exceptions used to leave early, goes to the catch
        /// and returns false. In that case FocusPointRecalculated stays false and the focus
        /// coordinates stay untouched.
        /// </summary>
        private bool findNewFocusStar(bool MustBeTransited)
        {
            try
            {
                FASTGlobals.FASTSession.FocusPointRecalculated = false;

                if (!FASTGlobals.FASTSession.EnableFocusPointRecalculation) throw new Exception("");

                if (!MustBeTransited) writelog("> Focus point has transited while the target hasn't yet", false, false);
                else writelog("> Target has transited while the focus point hasn't yet", false, false);

                writelog("> FAST is allowed to find a new focus point. Starting procedure", false, false);

                // Get all nearby stars
                List<FASTGlobals.FASTCatalogues.DSOObjects> Nearby = findNearbyHIPStars();

                if (Nearby == null) throw new Exception("");
                if (Nearby.Count == 0) throw new Exception("");

                // Get all stars within the allowed magnitude tolerance
                Nearby = Nearby.Where(hl => Math.Abs(hl.Magnitude - FASTGlobals.FASTSession.FocusStarMagnitude) < FASTGlobals.FASTSession.MAXMAGTOLERANCEFORNEWFOCUSSTAR).ToList();

                if (Nearby.Count == 0) throw new Exception("No star(s) found with the required magnitude");

                // Stars are tried in list order, and the first one that qualifies wins. No ranking
                // by distance or magnitude is applied.
                foreach (FASTGlobals.FASTCatalogues.DSOObjects S in Nearby)
                {
                    // Get temporary center coordinates
                    double NewRAFocus = new FASTTools.Tools.RightAscensionHHMMSS(S.RAHH, S.RAMM, S.RASS).ToDouble();
                    double DeltaTransitSeconds = FASTGlobals.Tools.TimeToTransit(FASTGlobals.Automation.Telescope.SiderealTime * 15, NewRAFocus);     // Seconds to transit

                    // When MustBeTransited is true a star qualifies only if TimeToTransit returns
                    // exactly 0. Otherwise it qualifies when that value times 3600 exceeds 60; for
                    // example 0.02 gives 72 and qualifies. The && operators bind before the ||.
                    if (!MustBeTransited && 3600 * DeltaTransitSeconds > 60 || MustBeTransited && DeltaTransitSeconds == 0)
                    {
                        // Let's save old focus coordinates if FAST has found at least one star
                        FASTGlobals.FASTOptics.RAFocusBackup = FASTGlobals.FASTOptics.RAFocus;
                        FASTGlobals.FASTOptics.DECFocusBackup = FASTGlobals.FASTOptics.DECFocus;

                        FASTGlobals.FASTOptics.RAFocus = NewRAFocus;
                        // Any Sign other than "+" is treated as south (−1).
                        FASTGlobals.FASTOptics.DECFocus = new FASTTools.Tools.DeclinationDDMMSS(S.DECDD, S.DECMM, S.DECSS, S.Sign == "+" ? 1 : -1).ToDouble();

                        FASTGlobals.FASTSession.FocusPointRecalculated = true;

                        // Debug output
                        writelog($"> FAST has found a {(MustBeTransited ? "" : "not yet ")}transited star", false, false);
                        writelog($"> Magnitude: {Math.Round(S.Magnitude, 2).FASTToString()}", false, false);
                        writelog($"> RA: {S.RAHH.ToString()}h {S.RAMM.ToString()}m {S.RASS.ToString()}s ({Math.Round(FASTGlobals.FASTOptics.RAFocus, 3).FASTToString()}°)", false, false);
                        writelog($"> DEC: {S.DECDD.ToString()}° {S.DECMM.ToString()}' {S.DECSS.ToString()}'' ({Math.Round(FASTGlobals.FASTOptics.DECFocus, 3).FASTToString()}°)", false, false);

                        return true;
                    }
                }

                throw new Exception("All the stars in the magnitude range have already transited");
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Converts the target and focus sexagesimal text boxes to degrees, shows them and stores
        /// them in FASTGlobals.FASTOptics. Each block has its own try, so bad input in one block
        /// skips only that block. Empty or non-numeric text makes Convert.ToInt16 throw, which
        /// leaves the stored values for that block unchanged.
        /// </summary>
        private void updateTargetFocusRADEC()
        {
            // Target

            try
            {
                int HH = Convert.ToInt16(txtRATargetHH.Text);
                int MM = Convert.ToInt16(txtRATargetMM.Text);
                int SS = Convert.ToInt16(txtRATargetSS.Text);

                int DD = Convert.ToInt16(txtDECTargetDD.Text);
                int MMM = Convert.ToInt16(txtDECTargetMM.Text);
                int SSS = Convert.ToInt16(txtDECTargetSS.Text);

                double RATargetInDeg = new FASTTools.Tools.RightAscensionHHMMSS(HH, MM, SS).ToDouble();
                // Only "N" gives a positive declination; any other text, including an empty box,
                // gives a negative sign.
                double DECTargetInDeg = new FASTTools.Tools.DeclinationDDMMSS(DD, MMM, SSS, txtDECTargetSign.Text == "N" ? +1 : -1).ToDouble();
                // Formatted with three decimals, and any comma is replaced by a dot, so the
                // display uses a dot even under cultures with a comma decimal separator.
                txtRATargetDeg.Text = string.Format("{0:0.000}", Math.Round(RATargetInDeg, 3)).Replace(',', '.');
                txtDECTargetDeg.Text = string.Format("{0:0.000}", Math.Round(DECTargetInDeg, 3)).Replace(',', '.');

                FASTGlobals.FASTOptics.RATarget = RATargetInDeg;
                FASTGlobals.FASTOptics.DECTarget = DECTargetInDeg;
            }
            catch { }

            // Focus

            try
            {
                int HH = Convert.ToInt16(txtRAFocusHH.Text);
                int MM = Convert.ToInt16(txtRAFocusMM.Text);
                int SS = Convert.ToInt16(txtRAFocusSS.Text);

                int DD = Convert.ToInt16(txtDECFocusDD.Text);
                int MMM = Convert.ToInt16(txtDECFocusMM.Text);
                int SSS = Convert.ToInt16(txtDECFocusSS.Text);

                double RAFocusInDeg = new FASTTools.Tools.RightAscensionHHMMSS(HH, MM, SS).ToDouble();
                double DECFocusInDeg = new FASTTools.Tools.DeclinationDDMMSS(DD, MMM, SSS, txtDECFocusSign.Text == "N" ? +1 : -1).ToDouble();
                txtRAFocusDeg.Text = string.Format("{0:0.000}", Math.Round(RAFocusInDeg, 3)).Replace(',', '.');
                txtDECFocusDeg.Text = string.Format("{0:0.000}", Math.Round(DECFocusInDeg, 3)).Replace(',', '.');

                FASTGlobals.FASTOptics.RAFocus = RAFocusInDeg;
                FASTGlobals.FASTOptics.DECFocus = DECFocusInDeg;
            }
            catch { }

            // Update focus transit time

            try
            {
                // Runs after both coordinate blocks so the transit time uses the focus RA just
                // stored. It is also guarded separately, so a failure here does not stop the plot
                // refresh.
                updateFocusTransitTime();
            }
            catch { }

            // Refresh plot

            try
            {
                // Invalidate only queues a repaint of the altitude plot; drawing happens on the
                // next paint cycle.
                pcbAltitude.Invalidate();
            }
            catch { }
        }

        /// <summary>
        /// Copies the embedded font into unmanaged memory, then registers it both with GDI
        /// (AddFontMemResourceEx) and with the PrivateFontCollection in FASTGlobals.PVC. The buffer
        /// is freed only when the application exits.
        /// </summary>
        private void loadCustomFont()
        {
            Stream DS_DIGIB = new MemoryStream(FAST.Properties.Resources.DS_DIGIB);

            IntPtr ptrDS_DIGIB = Marshal.AllocCoTaskMem((int)DS_DIGIB.Length);
            byte[] myFontMemory1 = new byte[DS_DIGIB.Length];

            // The managed array is an intermediate copy. A MemoryStream over a byte array returns
            // all requested bytes in one Read.
            DS_DIGIB.Read(myFontMemory1, 0, (int)DS_DIGIB.Length);

            Marshal.Copy(myFontMemory1, 0, ptrDS_DIGIB, (int)DS_DIGIB.Length);

            uint cFonts = 0;
            // cFonts receives the number of fonts GDI installed; the value is not checked. Both
            // registrations point at the same unmanaged buffer.
            FASTGlobals.AddFontMemResourceEx(ptrDS_DIGIB, (uint)myFontMemory1.Length, IntPtr.Zero, ref cFonts);
            FASTGlobals.PVC.AddMemoryFont(ptrDS_DIGIB, (int)DS_DIGIB.Length);
            DS_DIGIB.Close();

            // PrivateFontCollection.AddMemoryFont requires the memory to stay valid while the
            // fonts are in use. That is why the buffer is released only when the application
            // exits.
            Application.ApplicationExit += (s, e) => Marshal.FreeCoTaskMem(ptrDS_DIGIB);
        }

        /// <summary>
        /// Recursively collects descendants of control whose runtime type equals type exactly, so
        /// subclasses are excluded. The root control itself is never included. Deeper descendants
        /// come before each level's direct children in the result.
        /// </summary>
        private IEnumerable<Control> getAllControls(Control control, Type type)
        {
            var controls = control.Controls.Cast<Control>();

            return controls.SelectMany(ctrl => getAllControls(ctrl, type)).Concat(controls).Where(c => c.GetType() == type);
        }

        // Recursive function to disable or enable all controls in all panels
        private void changeGroupBoxStatus(Control Control, bool Status)
        {
            // GroupBox children are skipped entirely: they are neither recursed into nor enabled
            // or disabled, so their contents keep their current state.
            foreach (Control CC in Control.Controls.Cast<Control>().Where(c => c.GetType() != typeof(GroupBox)))
            {
                if (CC.HasChildren)
                {
                    // Recursion happens before the parent's Enabled is set, so nested controls get
                    // the same Status value.
                    changeGroupBoxStatus(CC, Status);
                }

                CC.Enabled = Status;
            }
        }

        /// <summary>
        /// Returns the number of failed attempts before autofocus succeeded, or before
        /// MaxAutofocusAttempts was reached. It returns FASTGlobals.FASTSession.ABORTCODE on manual
        /// abort. An out-of-range exposure throws, and the exception is not caught here. In
        /// standalone FASTActions mode autofocus runs once, and the method returns 0.
        /// </summary>
        private int inSessionAutofocus(int FocusFilter)
        {
            int AutofocusAttempts = 0;

            // Sets focus exptime to the orginal overall value
            if (!FASTGlobals.FASTActions.RunActions) FASTGlobals.FASTAutofocus.TargetExposure = FASTGlobals.FASTAutofocus.TargetExposureBackup;

            double WorkingTargetExposure = FASTGlobals.FASTAutofocus.UseAutoFindStar ? FASTGlobals.FASTAutofocus.TargetExposureFromStarData : FASTGlobals.FASTAutofocus.TargetExposure;
            double WorkingTargetExposureTolerance = FASTGlobals.FASTAutofocus.UseAutoFindStar ? FASTGlobals.FASTAutofocus.TargetExposureToleranceFromStarData : FASTGlobals.FASTAutofocus.TargetExposureTolerance;
            writelog($"> FAST AF: using exposure {(FASTGlobals.FASTAutofocus.UseAutoFindStar ? "ad-hoc settings per filter" : "general settings")}", false, false);
            writelog($"> FAST AF: target exposure is {WorkingTargetExposure.FASTToString()}s", false, false);
            writelog($"> FAST AF: target tolerance exposure is {(100 * WorkingTargetExposureTolerance).FASTToString()}%", false, false);

            while (true)
            {
                // Checked at the start of every iteration, so a correction that pushes the
                // exposure past MinTargetExposureAllowed or MaxTargetExposureAllowed ends the loop
                // with an exception instead of another try.
                if (WorkingTargetExposure < FASTGlobals.FASTAutofocus.MinTargetExposureAllowed || WorkingTargetExposure > FASTGlobals.FASTAutofocus.MaxTargetExposureAllowed)
                {
                    if (!FASTGlobals.FASTActions.RunActions)
                    {
                        FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage($"FAST Autofocus failed. Session aborted", FASTGlobals.TelegramMessagePriority.CRITICAL);
                        FASTGlobals.FASTSession.SessionExitStatus = FASTGlobals.SessionExitCodes.AUTOFOCUSFAILURE;
                    }

                    throw new Exception($"FAST Autofocus failed ( {"reached max/min target exposure values"} ) . Session aborted");
                }

                // The working value is written back into the setting that autofocus reads, chosen
                // by UseAutoFindStar.
                if (FASTGlobals.FASTAutofocus.UseAutoFindStar)
                    FASTGlobals.FASTAutofocus.TargetExposureFromStarData = WorkingTargetExposure;
                else
                    FASTGlobals.FASTAutofocus.TargetExposure = WorkingTargetExposure;

                if (!autofocus(FocusFilter))                   // Not successful
                {
                    if (!FASTGlobals.FASTActions.RunActions)      // We're operating from live Session, not from standalone FASTActions
                    {
                        AutofocusAttempts += 1;

                        if (FASTGlobals.FASTSession.Abort)
                        {
                            FASTGlobals.FASTSession.AbortReason = "Autofocus manually stopped";
                            FASTGlobals.FASTSession.SessionExitStatus = FASTGlobals.SessionExitCodes.MANUALABORT;
                            return FASTGlobals.FASTSession.ABORTCODE;
                        }
                        else if (AutofocusAttempts == FASTGlobals.FASTAutofocus.MaxAutofocusAttempts)
                        {
                            break;
                        }
                        else
                        {
                            // If stars can't be properly processed, we try a new time after have changed the working exposure time

                            if (FASTGlobals.FASTAutofocus.Error == FASTGlobals.AutofocusError.TOOBRIGHT)        // Stars are too bright: working exposure will be lowered
                            {
                                // Example: 10 s exposure with CorrectionFactor 0.2 becomes 8 s
                                // when stars are too bright, and 12 s when too dim. If Error is
                                // neither value, the exposure is unchanged and autofocus is simply
                                // retried.
                                if (FASTGlobals.FASTAutofocus.UseAutoFindStar) FASTGlobals.FASTAutofocus.TargetExposureFromStarData *= 1 - FASTGlobals.FASTAutofocus.CorrectionFactor;
                                else FASTGlobals.FASTAutofocus.TargetExposure *= 1 - FASTGlobals.FASTAutofocus.CorrectionFactor;

                                writelog($"> FAST AF: star too bright. Reducing {(AutofocusAttempts > 1 ? "again " : "")}the exposure by {(100 * FASTGlobals.FASTAutofocus.CorrectionFactor).FASTToString()}%", false, false);
                            }

                            if (FASTGlobals.FASTAutofocus.Error == FASTGlobals.AutofocusError.TOODIM)        // Stars are too dim: working exposure will be increased
                            {
                                if (FASTGlobals.FASTAutofocus.UseAutoFindStar) FASTGlobals.FASTAutofocus.TargetExposureFromStarData *= 1 + FASTGlobals.FASTAutofocus.CorrectionFactor;
                                else FASTGlobals.FASTAutofocus.TargetExposure *= 1 + FASTGlobals.FASTAutofocus.CorrectionFactor;

                                writelog($"> FAST AF: star too dim. Increasing {(AutofocusAttempts > 1 ? "again " : "")}the exposure by {(100 * FASTGlobals.FASTAutofocus.CorrectionFactor).FASTToString()}%", false, false);
                            }

                            // Re-read after the correction so the range check at the top of the
                            // loop tests the new value.
                            WorkingTargetExposure = FASTGlobals.FASTAutofocus.UseAutoFindStar ? FASTGlobals.FASTAutofocus.TargetExposureFromStarData : FASTGlobals.FASTAutofocus.TargetExposure;

                            writelog($"> FAST AF: AF routine is running again. Attempt #{(AutofocusAttempts + 1).ToString()}", false, false);
                            writelog($"> FAST AF: target exposure now is {(FASTGlobals.FASTAutofocus.UseAutoFindStar ? FASTGlobals.FASTAutofocus.TargetExposureFromStarData.FASTToString() : FASTGlobals.FASTAutofocus.TargetExposure.FASTToString())}s", false, false);

                            FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage($"FAST Autofocus routine is running again. Attempt #{(AutofocusAttempts + 1).ToString()}", FASTGlobals.TelegramMessagePriority.CRITICAL);
                        }
                    }
                    else                                                // FASTActions standalone function stops here
                    {
                        break;
                    }
                }
                else                                                    // Autofocus successful
                {
                    break;
                }
            }
            return AutofocusAttempts;
        }

        /// <summary>
        /// Only writes a log line; no slew is issued here. Seconds of RA and DEC are cast to int,
        /// which truncates them, so 12.9 s is shown as 12.
        /// </summary>
        private void slewToMessage(bool IsTarget)
        {
            if (IsTarget)
            {
                writelog($"> Slewing to target: " +
                    $"RA {FASTGlobals.FASTOptics.RATargetHHMMSS.HH.ToString()}h " +
                    $"{FASTGlobals.FASTOptics.RATargetHHMMSS.MM.ToString()}m " +
                    $"{((int)FASTGlobals.FASTOptics.RATargetHHMMSS.SS).ToString()}s " +
                    $"({FASTGlobals.FASTOptics.RATarget.FASTToStringRounded(3, "0.000")}°) DEC " +
                    $"{FASTGlobals.FASTOptics.DECTargetDDMMSS.DD.ToString()}° " +
                    $"{FASTGlobals.FASTOptics.DECTargetDDMMSS.MM.ToString()}\' " +
                    $"{((int)FASTGlobals.FASTOptics.DECTargetDDMMSS.SS).ToString()}\" " +
                    $"({FASTGlobals.FASTOptics.DECTarget.FASTToStringRounded(3, "0.000")}°)", false, false);
            }
            else
            {
                writelog($"> Slewing to focus: " +
                    $"RA {FASTGlobals.FASTOptics.RAFocusHHMMSS.HH.ToString()}h " +
                    $"{FASTGlobals.FASTOptics.RAFocusHHMMSS.MM.ToString()}m " +
                    $"{((int)FASTGlobals.FASTOptics.RAFocusHHMMSS.SS).ToString()}s (" +
                    $"{FASTGlobals.FASTOptics.RAFocus.FASTToStringRounded(3, "0.000")}°) DEC " +
                    $"{FASTGlobals.FASTOptics.DECFocusDDMMSS.DD.ToString()}° " +
                    $"{FASTGlobals.FASTOptics.DECFocusDDMMSS.MM.ToString()}\' " +
                    $"{((int)FASTGlobals.FASTOptics.DECFocusDDMMSS.SS).ToString()}\" " +
                    $"({FASTGlobals.FASTOptics.DECFocus.FASTToStringRounded(3, "0.000")}°)", false, false);
            }
        }

        /// <summary>
        /// Scans only the direct subfolders of FASTMyDocumentsPath1 whose name, without extension,
        /// is one of six temp folder names. Files deeper than those folders are not visited. An
        /// exception from File.Delete is not caught and ends the cleanup.
        /// </summary>
        private void cleanTempFiles()
        {
            writelog("> Cleaning old temp files", false, false);
            foreach (string temporaryFolder in Directory.GetDirectories(FASTGlobals.FASTMyDocumentsPath1))        //Deletes all files in FAST temp folders not touched from more than 20 days
            {
                if (Path.GetFileNameWithoutExtension(temporaryFolder) == "tmpautofocus" ||
                    Path.GetFileNameWithoutExtension(temporaryFolder) == "tmpautoguiding" ||
                    Path.GetFileNameWithoutExtension(temporaryFolder) == "tmpblindsolve" ||
                    Path.GetFileNameWithoutExtension(temporaryFolder) == "tmpmanualfocus" ||
                    Path.GetFileNameWithoutExtension(temporaryFolder) == "tmpmosaicbuilder" ||
                    Path.GetFileNameWithoutExtension(temporaryFolder) == "tmpscript")
                {
                    List<string> FilesInTemporaryFolder = new List<string>();

                    // Collect files older than 20 days
                    foreach (string temporaryFile in Directory.GetFiles(temporaryFolder))
                    {
                        // A file qualifies when its last write time is more than 20 days before
                        // the current local time.
                        if (File.GetLastWriteTime(temporaryFile) < DateTime.Now.AddDays(-20))
                            FilesInTemporaryFolder.Add(temporaryFile);
                    }

                    // Files are collected first and deleted afterwards, and the folder name is
                    // logged only when at least one file will be removed.
                    if (FilesInTemporaryFolder.Count > 0)
                        writelog($"> {Path.GetFileNameWithoutExtension(temporaryFolder)}", false, false);

                    // Delete the collected files
                    foreach (string temporaryFile in FilesInTemporaryFolder)
                        File.Delete(temporaryFile);
                }
            }
        }
    }
}
