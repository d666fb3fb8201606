/*
 * Runs automated slews with plate solving and checks that a meridian flip really happened, builds
 * a stretched preview of the last image, writes the marker files read by the guardian, forwards
 * log calls, dumps control layouts, and interprets scripts. ExecuteScript walks the parsed
 * ScriptFunctions list in order. Value functions store a result for later steps to look up by
 * label, while action functions drive the form's own event handlers through Invoke. Those actions
 * then poll the shared ScriptActionRunning flag until the handler, or work it started, clears it.
 * sessionSlewToTarget shows the other side of that handshake: on a failed flip check or an abort
 * it clears the flag and records the session exit code.
 */
using ASCOM.DeviceInterface;
using FASTCustomControls;
using FASTTools;
using FASTTools.Astronomy;
using FASTTools.Classes;
using FASTTools.Controls;
using FASTTools.Guiding;
using FASTTools.PHD2Controls;
using FASTTools.Science;
using FASTTools.Statistics;
using FASTTools.ThreadSettings;
using FASTTools.ToolBoxes;
using FASTTools.Tools;
using FASTTools.Tools.PlateSolve;
using Ookii.Dialogs.WinForms;
using ProgressBars;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Runtime.Remoting.Lifetime;
using System.Threading;
using System.Windows.Forms;

namespace FAST
{
    public partial class FASTMainCompact : Form
    {
        // sessionSlewToTarget
        #region "Automation"

        private bool sessionSlewToTarget()
        {
            slewToMessage(true);
            // Status is set before the blocking plate-solve slew, so code reading SessionStatus
            // during the slew sees that a slew is under way.
            FASTGlobals.FASTSession.SessionStatus = FASTGlobals.SessionStatus.SLEWINGTOTARGET;
            // RATarget / 15 turns degrees into hours (180 becomes 12). FASTIsSlewing is passed by
            // ref so the slew routine can update the shared flag while it runs. A false result
            // means the slew did not reach the target within the given tolerance and trials.
            if (!FASTGlobals.Automation.FASTPSSlewToTarget(FASTGlobals.FASTPlateSolve.Exposure, 1, FASTGlobals.FASTAutofocus.Mainfilter, FASTGlobals.TargetProximityPixelTolerance, FASTGlobals.FASTOptics.RATarget / 15, FASTGlobals.FASTOptics.DECTarget, FASTGlobals.FASTOptics.Resolution, FASTGlobals.FASTPlateSolve.SlewingTrials, FASTGlobals.FASTSession.SearchRadius, FASTGlobals.KERNELSIZE, FASTGlobals.FASTPlateSolve.MaxMagnitude, FASTGlobals.FASTPlateSolve.MinMagnitude, FASTGlobals.FASTPlateSolve.MaxStars, FASTGlobals.FASTPlateSolve.MaxTriangles, FASTGlobals.DecSep, false, ref FASTGlobals.FASTIsSlewing, FASTGlobals.FASTPlateSolve.PSTrials, FASTGlobals.FASTPlateSolve.BinningForSlewing))
            {
                // The flip flag is cleared even on failure, so a later successful slew does not
                // run the position angle check. A failed slew ends the method only when
                // PlateSolveOnSlew is set; otherwise control falls through to the abort check and
                // can still return true.
                FASTGlobals.FASTSession.ResumedFromFlip = false;
                if (FASTGlobals.FASTPlateSolve.PlateSolveOnSlew)
                {
                    return false;
                }
            }
            else
            {
                // A true result with a non-empty ErrorMessage still counts as success; the message
                // is just logged in place of the plain success line.
                if (FASTGlobals.Automation.ErrorMessage == "") { writelog("> Slewing to target succeeded", false); } else { writelog($"> {FASTGlobals.Automation.ErrorMessage}", false); }
                // After resuming from a flip, the new plate rotation is compared with the angle
                // saved before the flip to prove that the mount turned.
                if (FASTGlobals.FASTSession.ResumedFromFlip)
                {
                    FASTGlobals.FASTSession.ResumedFromFlip = false;
                    writelog(string.Format("> Current Plate PA: {0}°", Math.Round(FASTGlobals.FASTPlateSolve.PlateSolve.Astrometry.RotationAngle, 2).FASTToString()), false);
                    // IEEERemainder folds the difference into -180..180, so wrap-around is
                    // handled. Pre-flip 359° and now 2° gives 357, which folds to -3, abs 3 < 5:
                    // not flipped. Pre-flip 10° and now 190° gives -180, abs 180: flipped.
                    if (Math.Abs(Math.IEEERemainder(FASTGlobals.FASTSession.PreFlipPositionAngle - FASTGlobals.FASTPlateSolve.PlateSolve.Astrometry.RotationAngle, 360)) < 5)
                    {
                        writelog("> PA confirmation failed. Mount hasn't flipped", true);
                        // Ends the session and clears the script flag, so a script polling
                        // ScriptActionRunning stops waiting; the exit code tells the caller why
                        // the session ended.
                        FASTGlobals.FASTSession.SessionRunning = false;
                        FASTGlobals.FASTSession.Abort = false;
                        FASTGlobals.FASTScripting.ScriptActionRunning = false;
                        FASTGlobals.FASTSession.SessionExitStatus = FASTGlobals.SessionExitCodes.MOUNTFLIPFAILED;
                        return false;
                    }
                    else { writelog("> PA confirmation succeeded. Mount has phisically flipped", false); }
                }
            }

            // Checked after every slew outcome that did not already return, so an abort raised
            // during the slew wins over a successful slew.
            if (FASTGlobals.FASTSession.Abort)
            {
                writelog("> Abort received -> " + FASTGlobals.FASTSession.AbortReason, false);
                FASTGlobals.FASTSession.SessionRunning = false;
                FASTGlobals.FASTSession.Abort = false;
                FASTGlobals.FASTScripting.ScriptActionRunning = false;
                FASTGlobals.FASTSession.SessionExitStatus = FASTGlobals.SessionExitCodes.MANUALABORT;
                return false;
            }

            // True means the slew finished, or its failure was tolerated, and no abort was
            // pending.
            return true;

        }

        #endregion

        #region "Common"
        // createLastImagePreviewForTelegram
        #region "Image Handling"

        private bool createLastImagePreviewForTelegram(string Filename)
        {
            // Loads the image file, resamples it and stretches it into FASTSession.ImagePreview.
            // It returns false, never throws, when any step fails.
            try
            {
                ImageHandler ih = new ImageHandler(Filename, null);
                if (ih == null) throw new Exception("createLastImagePreviewForTelegram: unable to create the ImageHandler object");
                ImageHandler ihR = new ImageHandler(FASTGlobals.Tools.Resample(ih.ImageArray), null);
                if (ihR == null) throw new Exception("createLastImagePreviewForTelegram: unable to create the resampled ImageHandler object");
                // The old preview is cleared first, so a failure below leaves null rather than the
                // bitmap of an earlier image.
                FASTGlobals.FASTSession.ImagePreview = null;
                // Black point is mean minus half a sigma, clamped into 0..1. For mean 0.2 and
                // sigma 0.1 it is 0.15; for mean 0.02 and sigma 0.1 it would be -0.03 and becomes
                // 0.
                var offsetfactor = -0.5d;
                var minp = ihR.Mean + offsetfactor * ihR.Sigma;
                minp = minp > 1 ? 1 : minp;
                minp = minp < 0 ? 0 : minp;
                var midtone = ihR.Mean;
                // The midtone parameter is derived from the target 0.25 and the mean's distance
                // above the black point (0.2 - 0.15 = 0.05 in the example above).
                var mtfmp = ihR.MTF(0.25d, midtone - minp);
                FASTGlobals.FASTSession.ImagePreview = ihR.ApplyStretch(mtfmp, minp, ihR.OriginalImage);
                // A null stretch result is turned into an exception, so it goes through the same
                // trace path as the other failures.
                if (FASTGlobals.FASTSession.ImagePreview == null) throw new Exception("createLastImagePreviewForTelegram: unable to create the bitmap preview");
                return true;
            }
            catch (Exception ex)
            {
                // Every failure, including a missing or unreadable file, is written to the trace
                // file and reported as false.
                FASTTools.Tools.Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                return false;
            }
        }
        #endregion

        // writeAliveFile
        // writeRequestForRestartFile
        // writeSessionRunningFile
        #region "File & Folders"

        private bool writeAliveFile()
        {
            // The alive file is deleted and rewritten with the current local time, in the
            // culture's default format, so its content and write time show the program is still
            // running.
            try
            {
                if (File.Exists($@"{FASTGlobals.FASTMyDocumentsPath1}\{FASTGlobals.FASTGuardian.FASTAliveFilename}")) File.Delete($@"{FASTGlobals.FASTMyDocumentsPath1}\{FASTGlobals.FASTGuardian.FASTAliveFilename}");
                File.WriteAllText($@"{FASTGlobals.FASTMyDocumentsPath1}\{FASTGlobals.FASTGuardian.FASTAliveFilename}", DateTime.Now.ToString());
                // Each heartbeat also refreshes the restart file, keeping it pointed at the
                // current session; its result is ignored here.
                writeRequestForRestartFile();
                return true;
            }
            catch (Exception ex)
            {
                FASTTools.Tools.Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                return false;
            }
        }

        private bool writeRequestForRestartFile()
        {
            try
            {
                if (File.Exists($@"{FASTGlobals.FASTMyDocumentsPath1}\{FASTGlobals.FASTGuardian.FASTMustBeRestartedFilename}")) File.Delete($@"{FASTGlobals.FASTMyDocumentsPath1}\{FASTGlobals.FASTGuardian.FASTMustBeRestartedFilename}");
                // The file holds the full path of the session file, built as
                // SessionPath\SessionName.fastsession. For example, path "folder" and name "M31"
                // give folder\M31.fastsession.
                File.WriteAllText($@"{FASTGlobals.FASTMyDocumentsPath1}\{FASTGlobals.FASTGuardian.FASTMustBeRestartedFilename}", $@"{FASTGlobals.FASTSession.SessionPath}\{FASTGlobals.FASTSession.SessionName}.fastsession");
                return true;
            }
            catch (Exception ex)
            {
                FASTTools.Tools.Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                return false;
            }
        }

        private bool writeSessionRunningFile()
        {
            try
            {
                if (File.Exists($@"{FASTGlobals.FASTMyDocumentsPath1}\{FASTGlobals.FASTGuardian.SessionIsActiveFilename}")) File.Delete($@"{FASTGlobals.FASTMyDocumentsPath1}\{FASTGlobals.FASTGuardian.SessionIsActiveFilename}");
                // The marker only needs to exist and is left empty. Dispose closes the stream that
                // File.Create returns, so the file is not left open.
                File.Create($@"{FASTGlobals.FASTMyDocumentsPath1}\{FASTGlobals.FASTGuardian.SessionIsActiveFilename}").Dispose();
                return true;
            }
            catch (Exception ex)
            {
                FASTTools.Tools.Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                return false;
            }
        }

        #endregion

        // writelog
        // writeastrometrylog
        // writeFASTAutoGuidingLog
        #region "Public Write Functions"

        public void WriteAstrometryLog(string log, bool update)
        {
            // This two-argument overload writes to the main log, not the astrometry log. C#
            // prefers it over the three-argument overload below whenever FromRemote is not given.
            WriteLog(log, update);
        }

        /// <summary>
        /// Updates the FAST log.
        /// </summary>
        /// <param name="Log">Message to log</param>
        /// <param name="Update">Update last written line</param>
        /// <param name="FromRemote">Indicates if the call comes from remote</param>
        public void WriteLog(string Log, bool Update, bool FromRemote = false)
        {
            // FromRemote is forwarded unchanged to the internal writer.
            writelog(Log, Update, FromRemote);
        }

        /// <summary>
        /// Updates Astrometry log.
        /// </summary>
        /// <param name="Log">Message to log</param>
        /// <param name="Update">Update last written line</param>
        /// <param name="FromRemote">Indicates if the call comes from remote</param>
        public void WriteAstrometryLog(string Log, bool Update, bool FromRemote = false)
        {
            // Only calls that pass FromRemote explicitly resolve to this overload and reach the
            // astrometry log.
            writeastrometrylog(Log, Update, FromRemote);
        }

        public void WriteFASTAutoGuidingLog(string Log, bool Update, bool FromRemote = false)
        {
            // Fixed values (false, false, true) are passed whatever Update and FromRemote hold.
            writeFASTAutoGuidingLog(Log, false, false, true);
        }

        #endregion

        #region "Misc"
        /// <summary>
        /// Records the name, size, location and font of Parent and then of its descendants, adding
        /// each entry to the static _controls list. The list is never cleared here, so repeated
        /// calls accumulate entries.
        /// </summary>
        public static void DumpControlData(Control Parent)
        {
            ControlData cd = new ControlData();
            cd.Name = Parent.Name;
            cd.Size = Parent.Size;
            cd.Location = Parent.Location;
            cd.Font = Parent.Font;
            _controls.Add(cd);

            foreach (Control _c in Parent.Controls)
            {
                // The type is compared exactly, so classes derived from ToolStrip, such as
                // MenuStrip or StatusStrip, go through the generic branch instead.
                if (_c.GetType() == typeof(ToolStrip))
                {
                    cd = new ControlData();
                    cd.Name = _c.Name;
                    cd.Size = _c.Size;
                    cd.Location = _c.Location;
                    cd.Font = _c.Font;
                    _controls.Add(cd);

                    foreach (ToolStripItem _t in ((ToolStrip)_c).Items)
                    {
                        // Only items whose names start with "tsb" are recorded. Their location is
                        // stored as -1,-1, because a ToolStripItem has no Location of its own.
                        if (_t.Name.Substring(0, 3) == "tsb")
                        {
                            cd = new ControlData();
                            cd.Name = _t.Name;
                            cd.Size = _t.Size;
                            cd.Location = new Point(-1, -1);
                            cd.Font = _t.Font;
                            _controls.Add(cd);
                        }
                    }
                }
                else
                {
                    cd = new ControlData();
                    cd.Name = _c.Name;
                    cd.Size = _c.Size;
                    cd.Location = _c.Location;
                    cd.Font = _c.Font;
                    _controls.Add(cd);

                    // The recursion also walks nested containers such as panels and tab pages;
                    // controls without children stop it.
                    if (_c.Controls.Count != 0) { DumpControlData(_c); }
                }
            }

        }

        public static void WriteControlDataToFile(string FilePath)
        {
            // Entries with empty names are dropped and the rest sorted by name. The result
            // replaces _controls, so the filter also affects any later dump.
            _controls = _controls.Where(cd1 => cd1.Name != "").OrderBy(cd => cd.Name).ToList();

            StreamWriter _sw = new StreamWriter(FilePath);
            // One line per control: name;x;y;width;height;fontsize;style, for example
            // "btnGo;10;20;75;23;9;Bold". Toolstrip items show -1 for x and y.
            foreach (ControlData cd in _controls) { _sw.WriteLine($"{cd.Name};{cd.Location.X};{cd.Location.Y};{cd.Size.Width};{cd.Size.Height};{cd.Font.Size.FASTToString()};{cd.Font.Style}"); }
            _sw.Close();
        }
        #endregion
        #endregion

        #region "Scripting"

        /// <summary>
        /// Executes all scripting commands of FAST
        /// </summary>
        public void ExecuteScript()
        {
            // Steps run strictly in list order, so a step can only read values stored by steps
            // before it. ScriptOutput is replaced at each run, so it holds just this run's trace.
            int index = 0;
            FASTGlobals.FASTScripting.ScriptOutput = new List<string>();
            while (index < FASTGlobals.FASTScripting.ScriptFunctions.Count)
            {
                FASTGlobals.FASTScripting.ScriptFunctionsClass CSF = FASTGlobals.FASTScripting.ScriptFunctions[index];
                // Names in AssignmentKeyWords are value functions; their result goes into
                // OutParamValue, where SlewToCoordinates later finds it by OutParamLabel.
                if (FASTGlobals.FASTScripting.AssignmentKeyWords.Where(ak => ak == CSF.Function).Count() > 0)
                {
                    switch (CSF.Function ?? "")
                    {
                        case "FASTConvertDECToDDMMSS":
                            {
                                // The decimal separator is normalised before parsing, so "12.5"
                                // and "12,5" read the same whatever the culture.
                                CSF.OutParamValue = Convert.ToDouble((CSF.InputParams[0]).ToString().FASTReplaceDecSep()).FASTConvertDECToDDMMSS();
                                break;
                            }

                        case "FASTConvertRAToHHMMSS":
                            {
                                CSF.OutParamValue = Convert.ToDouble((CSF.InputParams[0]).ToString().FASTReplaceDecSep()).FASTConvertRAToHHMMSS();
                                break;
                            }
                    }
                }
                else
                    switch (CSF.Function ?? "")
                    {
                        case "SlewToCoordinates":
                            {
                                // Defaults stay in place if a parameter is missing, so a script
                                // giving only RA slews with the default declination.
                                RightAscensionHHMMSS _ra = new RightAscensionHHMMSS();
                                DeclinationDDMMSS _dec = new DeclinationDDMMSS();
                                try
                                {
                                    foreach (var param in CSF.InputParams)
                                    {
                                        // A parameter that equals an earlier step's OutParamLabel
                                        // is taken as a reference to that stored value; any other
                                        // parameter is parsed as a literal.
                                        if (FASTGlobals.FASTScripting.ScriptFunctions.Exists(sf => sf.OutParamLabel == param.ToString()))
                                        {
                                            // Position 0 is right ascension and position 1 is
                                            // declination. The stored value is cast directly, so
                                            // the referenced step must have produced the matching
                                            // type.
                                            if (CSF.InputParams.IndexOf(param) == 0) { _ra = (RightAscensionHHMMSS)FASTGlobals.FASTScripting.ScriptFunctions.Where(sf => sf.OutParamLabel == param.ToString()).First().OutParamValue; FASTGlobals.FASTScripting.ScriptOutput.Add($"{param.ToString()} = {_ra.ToString()}"); }
                                            if (CSF.InputParams.IndexOf(param) == 1) { _dec = (DeclinationDDMMSS)FASTGlobals.FASTScripting.ScriptFunctions.Where(sf => sf.OutParamLabel == param.ToString()).First().OutParamValue; FASTGlobals.FASTScripting.ScriptOutput.Add($"{param.ToString()} = {_dec.ToString()}"); }
                                        }
                                        else
                                        {
                                            string _p = (string)param;
                                            _p = _p.Replace("\"", "");
                                            // Literal RA is read by fixed positions: characters
                                            // 0-1 are hours, 3-4 minutes, 6-7 seconds. "05:35:17"
                                            // gives 5, 35, 17; any separator works, and digits
                                            // after the seconds are ignored.
                                            if (CSF.InputParams.IndexOf(param) == 0) { _ra = new RightAscensionHHMMSS(Convert.ToInt16(_p.Substring(0, 2)), Convert.ToInt16(_p.Substring(3, 2)), Convert.ToDouble(_p.Substring(6, 2))); FASTGlobals.FASTScripting.ScriptOutput.Add($"{param.ToString()} = {_ra.ToString()}"); }
                                            // The sign is stripped before the same fixed-position
                                            // read. Negative values are built as decimal degrees
                                            // and converted back, so "-00:30:00" becomes -0.5 and
                                            // keeps its sign even with 0 degrees.
                                            if (CSF.InputParams.IndexOf(param) == 1) { string _d = _p.TrimStart('+', '-'); _dec = _p.StartsWith("-") ? (DeclinationDDMMSS)(-(Convert.ToInt16(_d.Substring(0, 2)) + Convert.ToInt16(_d.Substring(3, 2)) / 60d + Convert.ToDouble(_d.Substring(6, 2)) / 3600d)).FASTConvertDECToDDMMSS() : new DeclinationDDMMSS(Convert.ToInt16(_d.Substring(0, 2)), Convert.ToInt16(_d.Substring(3, 2)), Convert.ToDouble(_d.Substring(6, 2))); FASTGlobals.FASTScripting.ScriptOutput.Add($"{param.ToString()} = {_dec.ToString()}"); }
                                        }
                                    }

                                    // The text boxes belong to the form, so they are filled
                                    // through Invoke on its thread. RA seconds are truncated to
                                    // whole numbers, and the declination sign goes in its own box.
                                    Func<int> action = () =>
                {
                    this.txtRATargetHH.Text = _ra.HH.ToString().PadLeft(2, '0');
                    this.txtRATargetMM.Text = _ra.MM.ToString().PadLeft(2, '0');
                    this.txtRATargetSS.Text = ((int)_ra.SS).ToString().PadLeft(2, '0');
                    this.txtDECTargetDD.Text = Math.Abs(_dec.DD).ToString().PadLeft(2, '0');
                    this.txtDECTargetMM.Text = _dec.MM.ToString().PadLeft(2, '0');
                    this.txtDECTargetSS.Text = _dec.SS.ToString().PadLeft(2, '0');
                    this.txtDECTargetSign.Text = _dec.Sign == -1 ? "S" : "N";
                    return 0;
                };

                                    this.Invoke(action);

                                    // This case never sets the flag itself, so the loop only waits
                                    // for an action that is already running.
                                    while (FASTGlobals.FASTScripting.ScriptActionRunning)
                                    {
                                        Thread.Sleep(100);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // Any parse or cast error ends the whole script, not just this
                                    // step, and the remaining steps are skipped.
                                    FASTGlobals.FASTScripting.ScriptOutput.Add("Script error");
                                    return;
                                }

                                break;
                            }

                        case "Simbad":
                            {
                                try
                                {
                                    Func<int> action = () =>
                {
                    // The search runs to completion inside Invoke, so the flag is set and cleared
                    // around it and no polling loop is needed.
                    FASTGlobals.FASTScripting.ScriptActionRunning = true;
                    txtSIMBADObjectName.Text = CSF.InputParams[0].ToString();
                    this.PcbSIMBADSearch_Click((object)pcbSIMBADSearch, null);
                    FASTGlobals.FASTScripting.ScriptActionRunning = false;
                    return 0;
                };

                                    this.Invoke(action);
                                }
                                catch (Exception ex)
                                {
                                    FASTGlobals.FASTScripting.ScriptOutput.Add("Script error");
                                    FASTGlobals.FASTScripting.ScriptActionRunning = false;
                                    return;
                                }

                                break;
                            }

                        case "SlewToTarget":
                            {
                                try
                                {
                                    Func<int> action = () =>
                {
                    // The flag is raised before the click handler runs. The slew path must clear
                    // it on every outcome, or the loop below keeps waiting.
                    FASTGlobals.FASTScripting.ScriptActionRunning = true;
                    this.PcbSlewToTarget_Click((object)pcbSlewToTarget, null);
                    return 0;
                };

                                    this.Invoke(action);

                                    // Polls every 100 ms with no time limit; the loop ends only
                                    // when the flag is cleared.
                                    while (FASTGlobals.FASTScripting.ScriptActionRunning)
                                    {
                                        Thread.Sleep(100);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    FASTGlobals.FASTScripting.ScriptActionRunning = false;
                                    FASTGlobals.FASTScripting.ScriptOutput.Add("Script error");
                                    return;
                                }

                                break;
                            }

                        case "SlewToFocus":
                            {
                                try
                                {
                                    Func<int> action = () =>
                {
                    // Same handshake as SlewToTarget: the focus slew handler must clear the flag.
                    FASTGlobals.FASTScripting.ScriptActionRunning = true;
                    this.PcbSlewToFocus_Click((object)pcbSlewToFocus, null);
                    return 0;
                };

                                    this.Invoke(action);

                                    while (FASTGlobals.FASTScripting.ScriptActionRunning)
                                    {
                                        Thread.Sleep(100);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    FASTGlobals.FASTScripting.ScriptActionRunning = false;
                                    FASTGlobals.FASTScripting.ScriptOutput.Add("Script error");
                                    return;
                                }

                                break;
                            }

                        case "Autofocus":
                            {
                                try
                                {
                                    Func<int> action = () =>
                {
                    // The autofocus run started by the button must clear the flag before the
                    // script moves on.
                    FASTGlobals.FASTScripting.ScriptActionRunning = true;
                    btnAutoFocus_Click((object)btnAutoFocus, null);
                    return 0;
                };

                                    this.Invoke(action);

                                    while (FASTGlobals.FASTScripting.ScriptActionRunning)
                                    {
                                        Thread.Sleep(100);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    FASTGlobals.FASTScripting.ScriptActionRunning = false;
                                    FASTGlobals.FASTScripting.ScriptOutput.Add("Script error");
                                    return;
                                }

                                break;
                            }

                        case "Pause":
                            {
                                try
                                {
                                    FASTGlobals.FASTScripting.ScriptActionRunning = true;
                                    // The parameter is in milliseconds and must fit in Int16.
                                    // "5000" pauses 5 s; values above 32767 throw and end the
                                    // script.
                                    Thread.Sleep(Convert.ToInt16(CSF.InputParams[0]));
                                    FASTGlobals.FASTScripting.ScriptActionRunning = false;
                                }
                                catch (Exception ex)
                                {
                                    FASTGlobals.FASTScripting.ScriptActionRunning = false;
                                    FASTGlobals.FASTScripting.ScriptOutput.Add("Script error");
                                    return;
                                }

                                break;
                            }

                        case "FindFocusStar":
                            {
                                try
                                {
                                    Func<int> action = () =>
                {
                    FASTGlobals.FASTScripting.ScriptActionRunning = true;
                    // Same handshake: the star search started by the handler must clear the flag.
                    this.PcbAutoFindFocusStar_Click((object)pcbAutoFindFocusStar, null);
                    return 0;
                };

                                    this.Invoke(action);

                                    while (FASTGlobals.FASTScripting.ScriptActionRunning)
                                    {
                                        Thread.Sleep(100);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    FASTGlobals.FASTScripting.ScriptActionRunning = false;
                                    FASTGlobals.FASTScripting.ScriptOutput.Add("Script error");
                                    return;
                                }

                                break;
                            }

                        case "MoveFocusPointInsideNearFocus":
                            {
                                try
                                {
                                    Func<int> action = () =>
                {
                    FASTGlobals.FASTScripting.ScriptActionRunning = true;
                    // Same handshake: the move into the defocus area must clear the flag.
                    this.PcbMoveInsideDefocusArea_Click((object)this.pcbMoveInsideDefocusArea, null);
                    return 0;
                };

                                    this.Invoke(action);

                                    while (FASTGlobals.FASTScripting.ScriptActionRunning)
                                    {
                                        Thread.Sleep(100);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    FASTGlobals.FASTScripting.ScriptActionRunning = false;
                                    FASTGlobals.FASTScripting.ScriptOutput.Add("Script error");
                                    return;
                                }

                                break;
                            }

                        case "RunSession":
                            {
                                try
                                {
                                    Func<int> action = () =>
                {
                    FASTGlobals.FASTScripting.ScriptActionRunning = true;
                    // The parameter is a full session file path split into folder and bare name:
                    // folder\M31.fastsession gives "folder" and "M31".
                    txtSessionPath.Text = Path.GetDirectoryName(CSF.InputParams[0].ToString());
                    txtSessionName.Text = Path.GetFileNameWithoutExtension(CSF.InputParams[0].ToString());
                    // Setting Text does not raise Validated, so the handlers are called directly,
                    // in this order, before loading and executing.
                    this.TxtSessionPath_Validated(this.txtSessionPath, null);
                    this.TxtSessionName_Validated(this.txtSessionName, null);
                    this.btnLoadSession_Click(this.btnLoadSession, null);
                    // The flag stays raised after execution starts, so the script waits until the
                    // session run clears it.
                    this.btnExecuteSession_Click(this.btnExecuteSession, null);
                    return 0;
                };

                                    this.Invoke(action);

                                    while (FASTGlobals.FASTScripting.ScriptActionRunning)
                                    {
                                        Thread.Sleep(100);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    FASTGlobals.FASTScripting.ScriptActionRunning = false;
                                    FASTGlobals.FASTScripting.ScriptOutput.Add("Script error");
                                    return;
                                }

                                break;
                            }

                        case "LoadSession":
                            {
                                try
                                {
                                    Func<int> action = () =>
                {
                    FASTGlobals.FASTScripting.ScriptActionRunning = true;
                    txtSessionPath.Text = Path.GetDirectoryName(CSF.InputParams[0].ToString());
                    txtSessionName.Text = Path.GetFileNameWithoutExtension(CSF.InputParams[0].ToString());
                    this.TxtSessionPath_Validated(this.txtSessionPath, null);
                    this.TxtSessionName_Validated(this.txtSessionName, null);
                    this.btnLoadSession_Click(this.btnLoadSession, null);
                    // Loading finishes inside Invoke and clears the flag there, so the loop below
                    // exits at once.
                    FASTGlobals.FASTScripting.ScriptActionRunning = false;
                    return 0;
                };
                                    this.Invoke(action);

                                    while (FASTGlobals.FASTScripting.ScriptActionRunning)
                                    {
                                        Thread.Sleep(100);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    FASTGlobals.FASTScripting.ScriptActionRunning = false;
                                    FASTGlobals.FASTScripting.ScriptOutput.Add("Script error");
                                    return;
                                }

                                break;
                            }

                        case "CreateTargetActions":
                            {
                                try
                                {
                                    // A disabled expand button is taken to mean that not all
                                    // devices are connected. Only a log line is written, and the
                                    // script carries on with the next step.
                                    if (pcbExpandActionGrid.Enabled == false)
                                    {
                                        writelog("> SCRIPTING: FAST can't create actions. All the devices must be connected", false);
                                    }
                                    else
                                    {
                                        // Parameters are exposure, frames per row, number of rows,
                                        // filter name and a true/false flag. The two counts must
                                        // fit in Int16.
                                        double exp = Convert.ToDouble(CSF.InputParams[0].ToString().FASTReplaceDecSep());
                                        int frmnumb = Convert.ToInt16(CSF.InputParams[1].ToString().FASTReplaceDecSep());
                                        int actnumb = Convert.ToInt16(CSF.InputParams[2].ToString().FASTReplaceDecSep());
                                        // The filter name must match column 1 of some row in the
                                        // filter mapping grid.
                                        if (FASTGlobals.DgvFilterMapping.Rows.Cast<DataGridViewRow>().Where(r => r.Cells[1].Value.ToString() == CSF.InputParams[3].ToString()).Count() == 0)
                                        {
                                            writelog("> SCRIPTING: FAST can't create actions. Filter value is not existing", false);
                                        }
                                        else
                                        {
                                            Func<int> action = () =>
                    {
                        try
                        {
                            // Appends actnumb identical "Target"/"Light" rows at the end of the
                            // grid, each with a 1x1 placeholder image. For example, 120, 10, 2, L,
                            // true adds two rows of 10 frames at 120 on filter L with the last
                            // column "true".
                            for (int _i = 0; _i < actnumb; _i++) { dgvSession.Rows.Insert(dgvSession.Rows.Count, new Bitmap(1, 1), "Target", exp.ToString(), frmnumb.ToString(), "Light", CSF.InputParams[3].ToString(), "0", "false", "1", Convert.ToBoolean(CSF.InputParams[4].ToString()).ToString().ToLower()); }
                            return 1;
                        }
                        catch
                        {
                            // Errors inside the delegate are caught here. Invoke's -1 result is
                            // not checked, so the script still goes on after adding "Script
                            // error".
                            writelog("> SCRIPTING: FAST can't create actions. Error in adding lines to the datasource", false);
                            FASTGlobals.FASTScripting.ScriptActionRunning = false;
                            FASTGlobals.FASTScripting.ScriptOutput.Add("Script error");
                            return -1;
                        }
                    };

                                            this.Invoke(action);
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    FASTGlobals.FASTScripting.ScriptActionRunning = false;
                                    FASTGlobals.FASTScripting.ScriptOutput.Add("Script error");
                                    return;
                                }

                                break;
                            }

                    }

                // Reached only when a step did not return early; that early return ends the
                // script.
                index += 1;
            }
        }


        #endregion

        #region "Session Functions"
        /// <summary>
        /// Fills the target boxes with the same formatting as the script path: RA seconds
        /// truncated, declination degrees shown unsigned with N or S. It sets Text directly, so
        /// callers on other threads must marshal onto the form's thread.
        /// </summary>
        public void UpdateTargetCoordinates(RightAscensionHHMMSS RAHHMMSS, DeclinationDDMMSS DECDDMMSS)
        {
            txtRATargetHH.Text = RAHHMMSS.HH.ToString().PadLeft(2, '0');
            txtRATargetMM.Text = RAHHMMSS.MM.ToString().PadLeft(2, '0');
            txtRATargetSS.Text = ((int)RAHHMMSS.SS).ToString().PadLeft(2, '0');
            txtDECTargetDD.Text = Math.Abs(DECDDMMSS.DD).ToString().PadLeft(2, '0');
            txtDECTargetMM.Text = DECDDMMSS.MM.ToString().PadLeft(2, '0');
            txtDECTargetSS.Text = DECDDMMSS.SS.ToString().PadLeft(2, '0');
            txtDECTargetSign.Text = DECDDMMSS.Sign == -1 ? "S" : "N";
        }

        #endregion
    }
}
