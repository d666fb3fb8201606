/*
 * Drives guider start and stop, temperature-triggered autofocus decisions, focus-star replacement,
 * insertion of Focus actions into the session grid, and a bounded autofocus retry loop, plus some
 * form helpers (coordinate text boxes, embedded font, recursive control queries, temp-folder
 * cleanup). Nearly all state lives in static FASTGlobals sections: FASTSession, FASTAutofocus,
 * FASTOptics, PHD2 and FASTAutoGuiding. These members read and write those sections, and they pass
 * results back to callers through them as well as through return values. Guider methods report
 * failure by storing the exception in FASTGlobals.FASTException and returning false. The
 * temperature check and findNewFocusStar both use the same time-to-transit test, which relies on
 * the telescope's sidereal time.
 */
#define TRACE
#define FASTTESTSUITEWITHTRACE
#define FASTTESTSUITE

using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.WindowsAPICodePack.Dialogs;
using Microsoft.WindowsAPICodePack.Shell.PropertySystem;
using Ookii.Dialogs.WinForms;
using ASCOM.DeviceInterface;
using Microsoft.WindowsAPICodePack.Dialogs.Controls;
using FASTTools;
using System.Runtime.InteropServices.ComTypes;
using ASCOM.Utilities;
using FASTCustomControls;

namespace FAST
{
    public partial class FASTMainCompact : Form
    {
        /// <summary>
        /// Starts guiding through PHD2 when it is orchestrated, otherwise through FAST's own
        /// autoguider when FASTGuidingOn is set. If neither applies, it returns true without doing
        /// anything. Any thrown exception, including the ones raised here on purpose, ends in the
        /// catch: the exception is stored and the method returns false. The session status is set
        /// before each phase so it shows which step was running if a later one fails.
        /// </summary>
        private bool startautoguiding()
        {
            try
            {
                writelog(string.Format("> *** Guider [{0}] handling procedures initiated ****", FASTGlobals.PHD2.FASTIsOrchestrated ? "PHD2" : "FAST"), false, false);

                if (FASTGlobals.PHD2.FASTIsOrchestrated)
                {
                    // handling PHD2
                    FASTGlobals.FASTSession.SessionStatus = FASTGlobals.SessionStatus.PHD2_STARTINGUIDER;
                    writelog(string.Format("> PHD2 - Stop guiding"), false, false);
                    FASTGlobals.PHD2.PHD2Object.StopGuiding();
                    // PHD2 is stopped before looping restarts, and the two pauses (0.5 s and 1.5
                    // s) give it time to settle. The return value of StopGuiding is not checked on
                    // this path.
                    System.Threading.Thread.Sleep(500);
                    writelog(string.Format("> PHD2 - Guiding successfully stopped"), false, false);
                    System.Threading.Thread.Sleep(1500);

                    FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage("PHD2: starting looping, star finding and guiding", FASTGlobals.TelegramMessagePriority.CRITICAL);


                    // loopFindAndGuide returning false becomes an exception, so the caller sees
                    // false with a descriptive FASTException.
                    if (!loopFindAndGuide())
                        throw new Exception("PHD2: cannot initiate looping, star finding and guiding");

                    return true;
                }
                else
                {
                    if (FASTGlobals.FASTAutoGuiding.FASTGuidingOn)
                    {
                        // handling FASTAutoGuiding
                        FASTGlobals.FASTSession.SessionStatus = FASTGlobals.SessionStatus.FASTAG_STARTINGGUIDER;

                        // Launching the thread does not mean guiding has begun; the polling loop
                        // below waits for the thread to report readiness.
                        if (!startAutoGuidingThread())
                        {
                            FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage("> FAST AG - Failed to start. Session aborted", FASTGlobals.TelegramMessagePriority.CRITICAL);
                            FASTGlobals.FASTSession.SessionExitStatus = FASTGlobals.SessionExitCodes.FASTAUTOFOCUSTHREADNOTINITIATED;

                            throw new Exception("Can't start FAST AutoGuiding. Session aborted");
                        }

                        // Polls every 500 ms. The loop exits only when AutoGuidingIsRunning
                        // becomes true or AutoGuidingError is raised; the error case throws and
                        // makes the method return false.
                        while (!FASTGlobals.FASTAutoGuiding.AutoGuidingIsRunning)
                        {
                            if (FASTGlobals.FASTAutoGuiding.AutoGuidingError) throw (new Exception("FAST can't start autoguiding. Probably no stars in the field"));
                            Thread.Sleep(500);
                        }

                        writelog(string.Format("> FAST AG - Settling duration: {0}s | Settling timeout: {1}s | Max. swing RA and DEC: {2}px {3}px", FASTGlobals.FASTAutoGuiding.SettlingTime, FASTGlobals.FASTAutoGuiding.SettlingTimeout, FASTGlobals.FASTAutoGuiding.MaxRAForBeingSettled.FASTToString(), FASTGlobals.FASTAutoGuiding.MaxDECForBeingSettled.FASTToString()), false, false);

                        FASTGlobals.FASTSession.SessionStatus = FASTGlobals.SessionStatus.FASTAG_GUIDERSETTLING;

                        // A failed settle is only logged and sent by Telegram. The method still
                        // returns true, so imaging continues with guiding that has not settled.
                        if (!autoGuidingSettling())
                        {
                            writelog(string.Format("> FAST AG - Settling failed. FAST will proceed anyway"), false, false);
                            FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage("FAST AG - Settling failed. FAST will proceed anyway", FASTGlobals.TelegramMessagePriority.CRITICAL);
                        }
                        else
                        {
                            writelog(string.Format("> FAST AG - Settling succeeded"), false, false);
                            FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage("FAST AG - Settling succeeded", FASTGlobals.TelegramMessagePriority.CRITICAL);
                        }

                        return true;
                    }
                    // Reached when PHD2 is not orchestrated and FAST guiding is off, so there is
                    // no guider to start and that counts as success.
                    return true;
                }
            }
            catch (Exception E)
            {
                // The exception is kept in the global slot for the caller to report; no exception
                // propagates out of this method.
                FASTGlobals.FASTException = E;
                return false;
            }
            
        }

        /// <summary>
        /// Mirrors startautoguiding for stopping. Unlike the start path, a false result from PHD2's
        /// StopGuiding is turned into an exception, so the method returns false. When no guider is
        /// active it returns true.
        /// </summary>
        private bool stopautoguiding()
        {
            try
            {
                if (FASTGlobals.PHD2.FASTIsOrchestrated)
                {
                    // handling PHD2
                    FASTGlobals.FASTSession.SessionStatus = FASTGlobals.SessionStatus.PHD2_STOPPING;
                    writelog(string.Format("> PHD2 - Stop guiding"), false, false);
                    if (!FASTGlobals.PHD2.PHD2Object.StopGuiding())
                    {
                        writelog(string.Format("> PHD2 - Stop failed"), false, false);
                        throw (new Exception("Can't stop PHD2: session will be aborted"));
                    }
                    System.Threading.Thread.Sleep(500);
                    writelog(string.Format("> PHD2 - Stop executed"), false, false);
                    System.Threading.Thread.Sleep(1500);

                    return true;
                }
                else
                {
                    if (FASTGlobals.FASTAutoGuiding.FASTGuidingOn)
                    {
                        // handling FASTAutoGuiding
                        FASTGlobals.FASTSession.SessionStatus = FASTGlobals.SessionStatus.FASTAG_STOPPING;
                        // A failed stop of the FAST guiding thread becomes a false return, with
                        // the exception stored in FASTException.
                        if (!stopAutoGuidingThread()) throw (new Exception("Can't stop FAST AutoGuiding: session will be aborted"));
                        return true;
                    }
                    return true;
                }
            }
            catch (Exception E)
            {
                FASTGlobals.FASTException = E;
                return false;
            }
        }

        /// <summary>
        /// Decides whether a temperature change since the last focus should trigger autofocus. It
        /// compares the absolute difference between the current focuser temperature and the stored
        /// one with DeltaTemperatureForTriggeringAF, using the given operator. Example with GT and
        /// delta 1.0: a stored 12.0 and a current 10.5 give 1.5 &gt; 1.0, so autofocus is
        /// triggered. LT and EQ use &lt; and exact ==. Any other operator value, or any exception,
        /// returns false.
        /// </summary>
        private bool checkIfPerformFocusBasedOnFocuserTemperature(double DeltaTemperatureForTriggeringAF, FASTGlobals.OperatorType Operator)
        {
            try
            {
                // Without a focuser there is no temperature to compare, so there is never a
                // trigger.
                if (FASTGlobals.FASTSession.NoFocuser) return false;
                // A stored value of exactly -99.0 makes the check stop here, before the focuser
                // temperature is read.
                if (FASTGlobals.FASTAutofocus.LastTemperatureFromFocuser == -99.0) return false;

                writelog(string.Format("> Last ext. temperature after a focus action: {0}°C", DoubleExtensions.FASTToStringRounded(FASTGlobals.FASTAutofocus.LastTemperatureFromFocuser, 2)), false, false);
                writelog(string.Format("> Current ext. temperature: {0}°C", DoubleExtensions.FASTToStringRounded(FASTGlobals.Automation.ASCOMFocuser.Temperature, 2)), false, false);

                if ((Operator == FASTGlobals.OperatorType.GT && (Math.Abs(FASTGlobals.Automation.ASCOMFocuser.Temperature - FASTGlobals.FASTAutofocus.LastTemperatureFromFocuser) > DeltaTemperatureForTriggeringAF)) ||
                    (Operator == FASTGlobals.OperatorType.LT && (Math.Abs(FASTGlobals.Automation.ASCOMFocuser.Temperature - FASTGlobals.FASTAutofocus.LastTemperatureFromFocuser) < DeltaTemperatureForTriggeringAF)) ||
                    (Operator == FASTGlobals.OperatorType.EQ && (Math.Abs(FASTGlobals.Automation.ASCOMFocuser.Temperature - FASTGlobals.FASTAutofocus.LastTemperatureFromFocuser) == DeltaTemperatureForTriggeringAF)))
                {
                    // if no recalculation can take place then autofocus routine MUST not be started
                    if (FASTGlobals.FASTSession.EnableFocusPointRecalculation == false)
                    {
                        // if target has already transited, while the focus point hasn't yet, or vice versa - then ALSO in this case autofocus routine MUST not be started
                        double TimeToTargetTransit = FASTGlobals.Tools.TimeToTransit(15.0 * FASTGlobals.Automation.Telescope.SiderealTime, FASTGlobals.FASTOptics.RATarget);
                        // Both times come from the same sidereal time, converted from hours to
                        // degrees by the factor 15. The branches below treat exactly 0.0 as
                        // "already transited", as their log messages show.
                        double TimeToFocusTransit = FASTGlobals.Tools.TimeToTransit(15.0 * FASTGlobals.Automation.Telescope.SiderealTime, FASTGlobals.FASTOptics.RAFocus);

                        // A trigger is refused only when exactly one of the two points has
                        // transited. If both or neither have transited, the focus star and the
                        // target lie on the same side, and execution falls through to return true.
                        if ((TimeToTargetTransit != 0.0 && TimeToFocusTransit == 0.0))
                        {
                            // target still can be frame, focus point has already transited
                            writelog(String.Format("> Autofocus automatic trigger based on T variations disabled"), false, false);
                            writelog(String.Format("> Focus point has already transited while target hasn't yet"), false, false);
                            return false;
                        }
                        else if ((TimeToTargetTransit == 0.0 && TimeToFocusTransit != 0.0))
                        {
                            writelog(String.Format("> Autofocus automatic trigger based on T variations disabled"), false, false);
                            writelog(String.Format("> Target has already transited while focus point hasn't yet"), false, false);
                            return false;
                        }

                        return true; //because they are on the same sides of the meridian line 
                    }

                    // With recalculation enabled, the meridian check is skipped because
                    // findNewFocusStar can replace a focus point that lies on the wrong side.
                    return true;
                }

                // The temperature condition did not hold for the chosen operator.
                return false;
            }
            catch (Exception E)
            {
                // Failures, for example reading Temperature from the focuser, are written to the
                // trace file and treated as "no trigger" rather than passed on.
                FASTTools.Tools.WriteTrace(E, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                return false;
            }
        }

        /// <summary>
        /// Inserts a Focus row directly after the current grid action. If the current action is not
        /// a Focus action and has captured fewer images than its axis2 count, it also inserts a
        /// Target row for the remaining images. It then copies the grid back into the session
        /// DataTable. All work runs inside Invoke, so the grid is changed on the UI thread even
        /// when the method is called from a worker thread.
        /// </summary>
        private void addAFAction()
        {
            Func<int> method = delegate ()
            {
                // read extexpindex of current action
                string expindex = ((DataGridViewComboBoxCell)dgvSession.Rows[FASTGlobals.FASTSession.CurrentAction].Cells[5]).Value.ToString();
                string type = ((DataGridViewComboBoxCell)dgvSession.Rows[FASTGlobals.FASTSession.CurrentAction].Cells[1]).Value.ToString();

                // Cells[3] is the axis2 column, which the Target row built below uses as its image
                // count. Focus rows count as 0 so they never get a follow-up Target row.
                // Convert.ToInt16 throws for values outside the Int16 range.
                int imgCountBeforeFocusAction = type != "Focus" ? Convert.ToInt16(dgvSession.Rows[FASTGlobals.FASTSession.CurrentAction].Cells[3].Value) : 0;

                // add a new Focus action after the current action
                dgvSession.Rows.Insert(FASTGlobals.FASTSession.CurrentAction + 1,
                                       new Bitmap(1, 1), // thumbnail
                                       "Focus",          // type
                                       "0",              // axis1
                                       "0",              // axis2
                                       "Light",          // frame
                                       expindex,         // extexpindex
                                       "0",              // repeat
                                       "false",          // dither
                                       "1",              // filterposition
                                       "false"           // skyflats
                                       );

                // compare the number of images taken before current Focus action versus the number of images to be taken in the current action:
                // if fewer were taken, then add a new Target action with how many images remain for the current one

                if (FASTGlobals.FASTSession.ImageCounter < imgCountBeforeFocusAction && type != "Focus")
                {
                    // Example: a Target action with axis2 = 20 and ImageCounter = 12 gives a Focus
                    // row at CurrentAction+1 and a Target row at CurrentAction+2 with axis2 "8".
                    // Axis1, filter position and sky flats are copied from the current row, and
                    // repeat is set to "0".
                    dgvSession.Rows.Insert(FASTGlobals.FASTSession.CurrentAction + 2,
                                       new Bitmap(1, 1),                                                  // thumbnail
                                       "Target",                                                          // type
                                       dgvSession.Rows[FASTGlobals.FASTSession.CurrentAction].Cells[2].Value,              // axis1
                                       (imgCountBeforeFocusAction - FASTGlobals.FASTSession.ImageCounter).ToString(),      // axis2
                                       "Light",                                                           // frame
                                       expindex,                                                     // extepxindex
                                       "0",                                                               // repeat
                                       "false",                                                           // dither
                                       dgvSession.Rows[FASTGlobals.FASTSession.CurrentAction].Cells[8].Value, // filterposition
                                       dgvSession.Rows[FASTGlobals.FASTSession.CurrentAction].Cells[9].Value  // skyflats
                                       );
                }

                // The DataTable is rebuilt from the grid after the inserts, so the table matches
                // the new row order.
                filldatatablefromdatagridview(FASTGlobals.FASTSession.SessionDataTable, dgvSession, true);

                foreach (DataGridViewRow row in dgvSession.Rows)
                {
                    // Cell behaviour is refreshed on every row, not only the new ones, because the
                    // inserts shift the indexes of all later rows.
                    UpdateCellBehaviour(dgvSession, row, false);
                }

                return (0);
            };

            // Invoke blocks until the delegate finishes; its int result is not used.
            this.Invoke(method);
        }

        /// <summary>
        /// Replaces the focus point with a nearby catalogue star whose magnitude is close to
        /// FocusStarMagnitude. With MustBeTransited false it needs a star that has not yet
        /// transited; with true it needs one that has. It returns true after updating RAFocus and
        /// DECFocus and saving their previous values in the backup fields. Every failure path
        /// throws and is caught, returning false with FocusPointRecalculated left false.
        /// </summary>
        private bool findNewFocusStar(bool MustBeTransited)
        {
            List<FASTGlobals.FASTCatalogues.DSOObjects> Temp;
            double RA;
            double TimeToTransit;

            try
            {
                // The flag is cleared first so that, after any failed attempt, callers read false.
                FASTGlobals.FASTSession.FocusPointRecalculated = false;
                if (!FASTGlobals.FASTSession.EnableFocusPointRecalculation) throw (new Exception(""));
                if (!MustBeTransited) writelog(string.Format("> Focus point has transited while the target hasn't yet"), false, false);
                else writelog(string.Format("> Target has transited while the focus point hasn't yet"), false, false);
                writelog(string.Format("> FAST is allowed to find a new focus point. Starting procedure"), false, false);
                Temp = findNearbyHIPStars();
                // A null or empty list of nearby stars is handled like any other failure: the
                // method returns false.
                if (Temp == null) throw (new Exception(""));
                if (Temp.Count == 0) throw (new Exception(""));

                // Keeps stars whose magnitude differs from the session's focus-star magnitude by
                // strictly less than MAXMAGTOLERANCEFORNEWFOCUSSTAR. For example, with a target
                // magnitude of 5.0 and a tolerance of 0.5, a 5.4 star is kept and a 5.5 star is
                // dropped.
                Temp = Temp.Where(hl => Math.Abs(hl.Magnitude - FASTGlobals.FASTSession.FocusStarMagnitude) < FASTGlobals.FASTSession.MAXMAGTOLERANCEFORNEWFOCUSSTAR).ToList();
                if (Temp.Count == 0) throw (new Exception("No star(s) found with the required magnitude"));

                foreach (FASTGlobals.FASTCatalogues.DSOObjects dso in Temp)
                {
                    RA = new FASTTools.Tools.RightAscensionHHMMSS(dso.RAHH, dso.RAMM, dso.RASS).ToDouble();
                    TimeToTransit = FASTGlobals.Tools.TimeToTransit(15.0 * FASTGlobals.Automation.Telescope.SiderealTime, RA);

                    // Takes the first matching star in list order. For an untransited star the
                    // time to transit times 3600 must exceed 60, so 0.02 passes and 0.01 fails.
                    // For a transited star the time must be exactly 0.
                    if (((!MustBeTransited && (3600 * TimeToTransit) > 60) || (MustBeTransited && TimeToTransit == 0)))
                    {
                        // Backups are written before the overwrite, so the previous focus
                        // coordinates can be restored later.
                        FASTGlobals.FASTOptics.RAFocusBackup = FASTGlobals.FASTOptics.RAFocus;
                        FASTGlobals.FASTOptics.DECFocusBackup = FASTGlobals.FASTOptics.DECFocus;

                        FASTGlobals.FASTOptics.RAFocus = RA;
                        FASTGlobals.FASTOptics.DECFocus = new FASTTools.Tools.DeclinationDDMMSS(dso.DECDD, dso.DECMM, dso.DECSS, dso.Sign == "+" ? 1 : -1).ToDouble();
                        FASTGlobals.FASTSession.FocusPointRecalculated = true;

                        writelog(string.Format("> FAST has found a {0}transited star", MustBeTransited ? "" : "not yet "), false, false);
                        writelog(string.Format("> Magnitude: {0}", (Math.Round(dso.Magnitude, 2)).FASTToString()), false, false);
                        writelog(string.Format("> RA: {0}h {1}m {2}s ({3}°)", dso.RAHH.ToString(), dso.RAMM.ToString(), dso.RASS.ToString(), (Math.Round(FASTGlobals.FASTOptics.RAFocus, 3)).FASTToString()), false, false);
                        writelog(string.Format("> DEC: {0}° {1}' {2}'' ({3}°)", dso.DECDD.ToString(), dso.DECMM.ToString(), dso.DECSS.ToString(), (Math.Round(FASTGlobals.FASTOptics.DECFocus, 3)).FASTToString()), false, false);

                        return true;
                    }
                }
                // Reached when no filtered star met the transit condition; the catch turns this
                // into false.
                throw (new Exception("All the stars in the magnitude range have already transited"));
            }
            catch (Exception)
            {
               // Exception messages are dropped, and the result is reported only as the boolean.
               return false;
            }
        }

        /// <summary>
        /// Parses the target and focus HH/MM/SS and DD/MM/SS text boxes into degrees, shows the
        /// degrees to three decimals, and stores them in FASTOptics. It then refreshes the focus
        /// transit time and redraws the altitude picture box. Each of the four steps has its own
        /// empty catch, so a bad entry in one group (for example non-numeric text) leaves that
        /// group's globals unchanged without stopping the later steps.
        /// </summary>
        private void updateTargetFocusRADEC()
        {
            try
            {
                int RATargetHH, RATargetMM, RATargetSS, DECTargetDD, DECTargetMM, DECTargetSS;
                
                RATargetHH = Convert.ToInt16(txtRATargetHH.Text);
                RATargetMM = Convert.ToInt16(txtRATargetMM.Text);
                RATargetSS = Convert.ToInt16(txtRATargetSS.Text);
                DECTargetDD = Convert.ToInt16(txtDECTargetDD.Text);
                DECTargetMM = Convert.ToInt16(txtDECTargetMM.Text);
                DECTargetSS = Convert.ToInt16(txtDECTargetSS.Text);

                double RATargetDegrees = new FASTTools.Tools.RightAscensionHHMMSS(RATargetHH, RATargetMM, RATargetSS).ToDouble();
                // Only a sign box reading exactly "N" gives a positive declination; any other text
                // gives a negative one.
                double DECTargetDegrees = new FASTTools.Tools.DeclinationDDMMSS(DECTargetDD, DECTargetMM, DECTargetSS, (txtDECTargetSign.Text == "N" ? 1 : -1)).ToDouble();

                // The comma is replaced with a dot so the display uses a dot as the decimal
                // separator even under cultures that format decimals with a comma.
                txtRATargetDeg.Text = String.Format("{0:0.000}", (Math.Round(RATargetDegrees, 3))).Replace(',', '.');
                txtDECTargetDeg.Text = String.Format("{0:0.000}", (Math.Round(DECTargetDegrees, 3))).Replace(',', '.');

                FASTGlobals.FASTOptics.RATarget = RATargetDegrees;
                FASTGlobals.FASTOptics.DECTarget = DECTargetDegrees;
            }
            catch
            {
            }

            try
            {
                int RAFocusHH, RAFocusMM, RAFocusSS, DECFocusDD, DECFocusMM, DECFocusSS;
               
                RAFocusHH = Convert.ToInt16(txtRAFocusHH.Text);
                RAFocusMM = Convert.ToInt16(txtRAFocusMM.Text);
                RAFocusSS = Convert.ToInt16(txtRAFocusSS.Text);
                DECFocusDD = Convert.ToInt16(txtDECFocusDD.Text);
                DECFocusMM = Convert.ToInt16(txtDECFocusMM.Text);
                DECFocusSS = Convert.ToInt16(txtDECFocusSS.Text);

                double RAFocuseDegrees = new FASTTools.Tools.RightAscensionHHMMSS(RAFocusHH, RAFocusMM, RAFocusSS).ToDouble();
                double DECFocusDegrees = new FASTTools.Tools.DeclinationDDMMSS(DECFocusDD, DECFocusMM, DECFocusSS, (txtDECFocusSign.Text == "N" ? 1 : -1)).ToDouble();

                txtRAFocusDeg.Text = String.Format("{0:0.000}", (Math.Round(RAFocuseDegrees, 3))).Replace(',', '.');
                txtDECFocusDeg.Text = String.Format("{0:0.000}", (Math.Round(DECFocusDegrees, 3))).Replace(',', '.');

                FASTGlobals.FASTOptics.RAFocus = RAFocuseDegrees;
                FASTGlobals.FASTOptics.DECFocus = DECFocusDegrees;
            }
            catch
            {
            }

            try
            {
                // Runs after both coordinate blocks so the transit time uses whatever RAFocus the
                // block above stored.
                updateFocusTransitTime();
            }
            catch
            {
            }

            try
            {
                pcbAltitude.Invalidate();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Loads the embedded DS_DIGIB font bytes into a buffer allocated with AllocCoTaskMem. It
        /// registers them through FASTGlobals.AddFontMemResourceEx and passes them to
        /// FASTGlobals.PVC.AddMemoryFont, then closes the stream and frees the buffer.
        /// </summary>
        private void loadCustomFont()
        {
            Stream fontStream = new MemoryStream(FAST.Properties.Resources.DS_DIGIB);

            // create a buffer to read in to
            byte[] fontdata = new byte[fontStream.Length];

            // read the contents of the file
            fontStream.Read(fontdata, 0, (int)fontStream.Length);

            // The font data goes into a buffer allocated with AllocCoTaskMem, because both
            // registration calls take an IntPtr to the bytes rather than a managed array.
            IntPtr data = Marshal.AllocCoTaskMem((int)fontStream.Length);
            Marshal.Copy(fontdata, 0, data, (int)fontStream.Length);

            // pass the font to the font collection
            uint cFonts = 0;
            // cFonts receives the count reported by the call; the value is not used afterwards.
            FASTGlobals.AddFontMemResourceEx(data,
            (uint)fontdata.Length, IntPtr.Zero, ref cFonts);

            // we can now load the font from the font collection
            FASTGlobals.PVC.AddMemoryFont(data, (int)fontStream.Length);

            // we're done with the stream
            fontStream.Close();

            // free the memory associated with the font
            Marshal.FreeCoTaskMem(data);
        }

        /// <summary>
        /// Returns every descendant of control whose runtime type equals type exactly, so
        /// subclasses of that type are not included. The control passed in is never part of the
        /// result.
        /// </summary>
        private IEnumerable<Control> getAllControls(Control control, Type type)
        {
            var controls = control.Controls.Cast<Control>();

            // The recursive results for deeper levels come before the direct children in the
            // combined sequence, and the Where filter is applied at each level of recursion.
            return controls.SelectMany(ctrl => getAllControls(ctrl, type)).Concat(controls).Where(c => c.GetType() == type);
        }

        /// <summary>
        /// Sets Enabled on each descendant of Control to Status, depending on type. The container
        /// itself is not changed.
        /// </summary>
        private void changeGroupBoxStatus(Control Control, bool Status)
        {
            // GroupBox children are filtered out before the recursion, so a nested GroupBox and
            // everything inside it keep their current Enabled state.
            foreach (Control c in Control.Controls.Cast<Control>().Where(c => c.GetType() != typeof(GroupBox)))
            {
                if (c.HasChildren)
                {
                    changeGroupBoxStatus(c, Status);
                }
                c.Enabled = Status;
            }
        }
        
        // returns: 0 success | abortcode abort
        private int inSessionAutofocus(int FocusFilter)
        {
            // Runs autofocus, and when RunActions is false it retries up to MaxAutofocusAttempts
            // times. Before each retry it scales the exposure according to the reported TOOBRIGHT
            // or TOODIM error. It returns the number of failed attempts counted: 0 for a first-try
            // success, and any failure when RunActions is true. It returns ABORTCODE on a manual
            // abort and throws once the exposure leaves the allowed range.
            int nAttempts = 0;
            double AttemptWithTargetExposure, AttemptWithTargetExposureTolerance;

            // AF is running with manual settings
            if (!FASTGlobals.FASTActions.RunActions) FASTGlobals.FASTAutofocus.TargetExposure = FASTGlobals.FASTAutofocus.TargetExposureBackup;

            // UseAutoFindStar chooses which pair of globals (per-filter star data or the general
            // settings) supplies the exposure and is then adjusted.
            AttemptWithTargetExposure = FASTGlobals.FASTAutofocus.UseAutoFindStar ? FASTGlobals.FASTAutofocus.TargetExposureFromStarData : FASTGlobals.FASTAutofocus.TargetExposure;
            AttemptWithTargetExposureTolerance = FASTGlobals.FASTAutofocus.UseAutoFindStar ? FASTGlobals.FASTAutofocus.TargetExposureToleranceFromStarData : FASTGlobals.FASTAutofocus.TargetExposureTolerance;

            writelog(string.Format("> FAST AF: using exposure {0}", FASTGlobals.FASTAutofocus.UseAutoFindStar ? "ad-hoc settings per filter" : "general settings"), false, false);
            writelog(string.Format("> FAST AF: target exposure is {0}s", AttemptWithTargetExposure.FASTToString()), false, false);
            writelog(string.Format("> FAST AF: target tolerance exposure is {0}%", (100.0 * AttemptWithTargetExposureTolerance).FASTToString()), false, false);

            while (true)
            {
                // The range is checked before every attempt, including the first, so an
                // out-of-range starting exposure throws at once. The throw is not caught here and
                // reaches the caller.
                if ((AttemptWithTargetExposure < FASTGlobals.FASTAutofocus.MinTargetExposureAllowed) || (AttemptWithTargetExposure > FASTGlobals.FASTAutofocus.MaxTargetExposureAllowed))
                {
                    if (!FASTGlobals.FASTActions.RunActions)
                    {
                        FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage("FAST Autofocus failed. Session aborted", FASTGlobals.TelegramMessagePriority.CRITICAL);
                        FASTGlobals.FASTSession.SessionExitStatus = FASTGlobals.SessionExitCodes.AUTOFOCUSFAILURE;
                    }
                    throw (new Exception(String.Format("FAST Autofocus failed ( {0} ) . Session aborted", "reached max/min target exposure values")));
                }
                // The value being tried is written back to the same global it was read from, so
                // the next adjustment scales it.
                if (FASTGlobals.FASTAutofocus.UseAutoFindStar) FASTGlobals.FASTAutofocus.TargetExposureFromStarData = AttemptWithTargetExposure; else FASTGlobals.FASTAutofocus.TargetExposure = AttemptWithTargetExposure;


                // When RunActions is true, the first failure ends the loop with nAttempts still 0.
                // Only when RunActions is false are failures counted, checked for abort and
                // retried.
                if (!autofocus(FocusFilter))
                {
                    if (!FASTGlobals.FASTActions.RunActions)
                    {
                        nAttempts++;
                        if (FASTGlobals.FASTSession.Abort)
                        {
                            FASTGlobals.FASTSession.AbortReason = "Autofocus manually stopped";
                            FASTGlobals.FASTSession.SessionExitStatus = FASTGlobals.SessionExitCodes.MANUALABORT;

                            return FASTGlobals.FASTSession.ABORTCODE;
                        }

                        // Reaching the limit ends the loop without another try, and the return
                        // value then equals MaxAutofocusAttempts.
                        if (nAttempts == FASTGlobals.FASTAutofocus.MaxAutofocusAttempts)
                        {
                            break;
                        }

                        if (FASTGlobals.FASTAutofocus.Error == FASTGlobals.AutofocusError.TOOBRIGHT)
                        {
                            // Example: exposure 2.0 s with CorrectionFactor 0.2 becomes 1.6 s,
                            // then 1.28 s on a second TOOBRIGHT result. TOODIM multiplies by 1.2
                            // instead. For any other error value the exposure is left unchanged
                            // for the retry.
                            if (FASTGlobals.FASTAutofocus.UseAutoFindStar) FASTGlobals.FASTAutofocus.TargetExposureFromStarData *= (1.0 - FASTGlobals.FASTAutofocus.CorrectionFactor);
                            else FASTGlobals.FASTAutofocus.TargetExposure *= (1.0 - FASTGlobals.FASTAutofocus.CorrectionFactor);
                            writelog(string.Format("> FAST AF: star too bright. Reducing {1}the exposure by {0}%", (100.0 * FASTGlobals.FASTAutofocus.CorrectionFactor).FASTToString(), nAttempts > 1 ? "again " : ""), false, false);
                        }

                        if (FASTGlobals.FASTAutofocus.Error == FASTGlobals.AutofocusError.TOODIM)
                        {
                            if (FASTGlobals.FASTAutofocus.UseAutoFindStar) FASTGlobals.FASTAutofocus.TargetExposureFromStarData *= (1.0 + FASTGlobals.FASTAutofocus.CorrectionFactor);
                            else FASTGlobals.FASTAutofocus.TargetExposure *= (1.0 + FASTGlobals.FASTAutofocus.CorrectionFactor);
                            writelog(string.Format("> FAST AF: star too dim. Increasing {1}the exposure by {0}%", (100.0 * FASTGlobals.FASTAutofocus.CorrectionFactor).FASTToString(), nAttempts > 1 ? "again " : ""), false, false);
                        }

                        // The exposure is read again after the adjustment so that the range check
                        // at the top of the loop tests the new value.
                        AttemptWithTargetExposure = FASTGlobals.FASTAutofocus.UseAutoFindStar ? FASTGlobals.FASTAutofocus.TargetExposureFromStarData : FASTGlobals.FASTAutofocus.TargetExposure;

                        writelog(string.Format("> FAST AF: AF routine is running again. Attempt #{0}", (nAttempts + 1).ToString()), false, false);
                        writelog(string.Format("> FAST AF: target exposure now is {0}s", FASTGlobals.FASTAutofocus.UseAutoFindStar ? FASTGlobals.FASTAutofocus.TargetExposureFromStarData.FASTToString() : FASTGlobals.FASTAutofocus.TargetExposure.FASTToString()), false, false);

                        FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("FAST Autofocus routine is running again. Attempt #{0}", (nAttempts + 1).ToString()), FASTGlobals.TelegramMessagePriority.CRITICAL);

                    }
                    else break;
                }
                else break;
            }

            // Reached after a success or after a break for the attempt limit, so values other than
            // ABORTCODE can come from either case.
            return nAttempts;
        }

        /// <summary>
        /// Logs the coordinates of the slew: target when IsTarget is true, focus point otherwise.
        /// It shows both HH MM SS or DD MM SS parts and degrees rounded to three decimals. The
        /// seconds are cast to int, which drops any fractional part.
        /// </summary>
        private void slewToMessage(bool IsTarget)
        {
            if (IsTarget) writelog(string.Format("> Slewing to target: RA {2}h {3}m {4}s ({0}°) DEC {5}° {6}' {7}\" ({1}°)", DoubleExtensions.FASTToStringRounded(FASTGlobals.FASTOptics.RATarget, 3, "0.000"), DoubleExtensions.FASTToStringRounded(FASTGlobals.FASTOptics.DECTarget, 3, "0.000"), FASTGlobals.FASTOptics.RATargetHHMMSS.HH.ToString(), FASTGlobals.FASTOptics.RATargetHHMMSS.MM.ToString(), ((int)FASTGlobals.FASTOptics.RATargetHHMMSS.SS).ToString(), FASTGlobals.FASTOptics.DECTargetDDMMSS.DD.ToString(), FASTGlobals.FASTOptics.DECTargetDDMMSS.MM.ToString(), ((int)FASTGlobals.FASTOptics.DECTargetDDMMSS.SS).ToString()), false, false);
            else writelog(string.Format("> Slewing to focus: RA {2}h {3}m {4}s ({0}°) DEC {5}° {6}' {7}\" ({1}°)", DoubleExtensions.FASTToStringRounded(FASTGlobals.FASTOptics.RAFocus, 3, "0.000"), DoubleExtensions.FASTToStringRounded(FASTGlobals.FASTOptics.DECFocus, 3, "0.000"), FASTGlobals.FASTOptics.RAFocusHHMMSS.HH.ToString(), FASTGlobals.FASTOptics.RAFocusHHMMSS.MM.ToString(), ((int)FASTGlobals.FASTOptics.RAFocusHHMMSS.SS).ToString(), FASTGlobals.FASTOptics.DECFocusDDMMSS.DD.ToString(), FASTGlobals.FASTOptics.DECFocusDDMMSS.MM.ToString(), ((int)FASTGlobals.FASTOptics.DECFocusDDMMSS.SS).ToString()), false, false);
        }

        /// <summary>
        /// Deletes files last written more than 20 days ago, but only from the subfolders of
        /// FASTMyDocumentsPath1 that match one of the six temp names.
        /// </summary>
        private void cleanTempFiles()
        {
            writelog(string.Format("> Cleaning old temp files"), false, false);

            foreach (string TF in Directory.GetDirectories(FASTGlobals.FASTMyDocumentsPath1))
            {
                // GetFileNameWithoutExtension on a folder path returns its last segment, cut at
                // the last dot, and that result must match one of the names exactly.
                if (Path.GetFileNameWithoutExtension(TF) == "tmpautofocus" ||
                    Path.GetFileNameWithoutExtension(TF) == "tmpautoguiding" ||
                    Path.GetFileNameWithoutExtension(TF) == "tmpblindsolve" ||
                    Path.GetFileNameWithoutExtension(TF) == "tmpmanualfocus" ||
                    Path.GetFileNameWithoutExtension(TF) == "tmpmosaicbuilder" ||
                    Path.GetFileNameWithoutExtension(TF) == "tmpscript"
                    )
                {
                    List<string> OldFiles = new List<string>();

                    foreach (string S in Directory.GetFiles(TF))
                    {
                        // Only files directly inside the folder are checked, because GetFiles is
                        // not recursive. Nested subfolders are left alone.
                        if (File.GetLastWriteTime(S) < System.DateTime.Now.AddDays(-20))
                            OldFiles.Add(S);
                    }

                    // A folder's name is logged only when at least one of its files is about to be
                    // deleted. Matches are collected first and deleted afterwards.
                    if (OldFiles.Count > 0) writelog(string.Format("> {0}", Path.GetFileNameWithoutExtension(TF)), false, false);

                    foreach (string S in OldFiles)
                        File.Delete(S);
                }
            }
        }
    }
}
