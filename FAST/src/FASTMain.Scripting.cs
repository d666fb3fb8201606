/*
 * Runs a small script engine and supporting session chores for the main form. ExecuteScript walks
 * the script's function list in order: assignment functions compute a value and keep it on their
 * own entry, while action functions run a form handler on the UI thread through Invoke and then
 * poll the shared ScriptActionRunning flag every 100 ms until it is cleared. sessionSlewToTarget
 * performs the slew with plate solving and, after a meridian flip, checks that the sky orientation
 * really changed. The remaining helpers write marker files in the documents folder, build a
 * stretched preview image, forward log calls, and dump control layout to a text file.
 */
using FASTTools;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using System.Linq;
using Ookii.Dialogs.WinForms;
using ProgressBars.Basic;
using System.Security.Policy;
using Recognition.NeuralNet;
using System.Media;
using Telegram.Bot;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net.Http;
using MACTrackBarLib;
using System.Runtime.ExceptionServices;
using System.Xml.Linq;
using System.Net.Sockets;
using ASCOM.Astrometry;

namespace FAST
{
    public partial class FASTMain : Form
    {
        /// <summary>
        /// Returns false in three cases: the slew fails while PlateSolveOnSlew is set, the
        /// post-flip position-angle check finds no flip, or an abort is pending. Otherwise it
        /// returns true. A failed slew with PlateSolveOnSlew off still goes on to the abort check.
        /// The target RA is divided by 15, the degrees-to-hours factor, before it is passed to the
        /// slew routine.
        /// </summary>
        private bool sessionSlewToTarget()

        {
            slewToMessage(true);
            // The status is set before the blocking slew call, so anything reading the session
            // status during the slew sees SLEWINGTOTARGET.
            FASTGlobals.FASTSession.SessionStatus = FASTGlobals.SessionStatus.SLEWINGTOTARGET;
            // FASTIsSlewing is passed by ref, so the slew routine can update the shared slewing
            // flag while it runs. The rest of the arguments come straight from the plate-solve,
            // autofocus and optics settings.
            if (!FASTGlobals.Automation.FASTPSSlewToTarget(FASTGlobals.FASTPlateSolve.Exposure, 1, FASTGlobals.FASTAutofocus.Mainfilter, FASTGlobals.TargetProximityPixelTolerance,
                FASTGlobals.FASTOptics.RATarget / 15.0, FASTGlobals.FASTOptics.DECTarget,
                FASTGlobals.FASTOptics.Resolution, FASTGlobals.FASTPlateSolve.SlewingTrials, FASTGlobals.FASTSession.SearchRadius, FASTGlobals.KERNELSIZE, FASTGlobals.FASTPlateSolve.MaxMagnitude, FASTGlobals.FASTPlateSolve.MinMagnitude,
                FASTGlobals.FASTPlateSolve.MaxStars, FASTGlobals.FASTPlateSolve.MaxTriangles, FASTGlobals.DecSep, false, ref FASTGlobals.FASTIsSlewing, FASTGlobals.FASTPlateSolve.PSTrials, FASTGlobals.FASTPlateSolve.BinningForSlewing))
            {
                // Clearing the flag here also makes the position-angle check below skip itself
                // when the slew failed but the session is allowed to continue.
                FASTGlobals.FASTSession.ResumedFromFlip = false; // <- if the slewing to target has failed, no reason to maintain the resumedfromflip flag, since the following actions will be skipped due to this sudden error
                if (FASTGlobals.FASTPlateSolve.PlateSolveOnSlew)
                {
                    return false; // If plate solving fails, there is no sense in proceed with the rest of the session, it will likely fail as well
                }
            }
            else { if (FASTGlobals.Automation.ErrorMessage == "") writelog("> Slewing to target succeeded", false); else writelog(string.Format("> {0}", FASTGlobals.Automation.ErrorMessage), false); }

            // The flag is consumed here, so the check runs once per resume. PreFlipPositionAngle
            // must already hold the angle measured before the flip.
            if (FASTGlobals.FASTSession.ResumedFromFlip)
            {
                FASTGlobals.FASTSession.ResumedFromFlip = false;
                writelog(string.Format("> Current Plate PA: {0}°", Math.Round(FASTGlobals.FASTPlateSolve.PlateSolve.Astrometry.RotationAngle, 2).FASTToString()), false);

                // A difference under 5° means the sky orientation is unchanged. For example, 92.3°
                // before and 94.1° now gives 1.8°, which counts as no flip. A real flip gives
                // about 272°, a difference near 180°. The difference is taken around the
                // circle, so 359° and 1° differ by 2°.
                if (Math.Abs(Math.IEEERemainder(FASTGlobals.FASTSession.PreFlipPositionAngle - FASTGlobals.FASTPlateSolve.PlateSolve.Astrometry.RotationAngle, 360)) < 5)
                {
                    // This failure path clears the running, abort and script-action flags, so the
                    // session stops and any script waiting on ScriptActionRunning is released.
                    writelog("> PA confirmation failed. Mount hasn't flipped", true);
                    FASTGlobals.FASTSession.SessionRunning = false;
                    FASTGlobals.FASTSession.Abort = false;
                    FASTGlobals.FASTScripting.ScriptActionRunning = false;
                    FASTGlobals.FASTSession.SessionExitStatus = FASTGlobals.SessionExitCodes.MOUNTFLIPFAILED;
                    return false;
                }
                else writelog("> PA confirmation succeeded. Mount has phisically flipped", false);
            }

            // The abort is only looked at after the slew returns. Abort is reset so a later
            // session does not start with it already set.
            if (FASTGlobals.FASTSession.Abort)
            {
                writelog("> Abort received -> " + FASTGlobals.FASTSession.AbortReason, false);
                FASTGlobals.FASTSession.SessionRunning = false;
                FASTGlobals.FASTSession.Abort = false;
                FASTGlobals.FASTScripting.ScriptActionRunning = false;
                FASTGlobals.FASTSession.SessionExitStatus = FASTGlobals.SessionExitCodes.MANUALABORT;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Loads the image file, resamples its pixel array into a second handler and stretches that
        /// into a bitmap kept in FASTSession.ImagePreview. Any exception is traced and turned into
        /// a false result.
        /// </summary>
        private bool createLastImagePreviewForTelegram(string Filename)
        {
            try
            {
                var imagehandler = new FASTTools.Tools.PlateSolve.ImageHandler(Filename, FASTGlobals.Network);
                if (imagehandler == null) throw new Exception("createLastImagePreviewForTelegram: unable to create the ImageHandler object");

                var ih = new FASTTools.Tools.PlateSolve.ImageHandler(FASTGlobals.Tools.Resample(imagehandler.ImageArray), FASTGlobals.Network);
                if (ih == null) throw new Exception("createLastImagePreviewForTelegram: unable to create the resampled ImageHandler object");

                // The old preview is cleared first, so after a failed stretch the property is null
                // rather than showing the previous image.
                FASTGlobals.FASTSession.ImagePreview = null;

                // The shadow point is mean plus beta times sigma, clamped to 0..1. For example,
                // mean 0.20 and sigma 0.10 give a shadow of 0.15. The highlight is the mean, so
                // the range passed to MTF here is 0.05.
                var beta = -0.5;
                var shadow = ih.Mean + beta * ih.Sigma;
                shadow = shadow > 1 ? 1 : shadow;
                shadow = shadow < 0 ? 0 : shadow;
                var highlight = ih.Mean;
                var midtone = ih.MTF(0.25, highlight - shadow);
                // The stretch is applied to the resampled handler's OriginalImage, using the
                // midtone and shadow values worked out above.
                FASTGlobals.FASTSession.ImagePreview = ih.ApplyStretch(midtone, shadow, ih.OriginalImage);

                if (FASTGlobals.FASTSession.ImagePreview == null) throw new Exception("createLastImagePreviewForTelegram: unable to create the bitmap preview");

                return true;
            }
            catch (Exception e) { FASTTools.Tools.WriteTrace(e, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile); return false; }
        }

        /// <summary>
        /// Replaces the alive file with the current local time, then also rewrites the
        /// restart-request file. That call's result is not checked, so this returns true as long as
        /// the alive file itself was written.
        /// </summary>
        private bool writeAliveFile()
        {
            try
            {
                if (File.Exists($@"{FASTGlobals.FASTMyDocumentsPath1}\{FASTGlobals.FASTGuardian.FASTAliveFilename}")) File.Delete($@"{FASTGlobals.FASTMyDocumentsPath1}\{FASTGlobals.FASTGuardian.FASTAliveFilename}");
                File.WriteAllText($@"{FASTGlobals.FASTMyDocumentsPath1}\{FASTGlobals.FASTGuardian.FASTAliveFilename}", DateTime.Now.ToString());
                writeRequestForRestartFile();
                return true;
            }
            catch (Exception e) { FASTTools.Tools.WriteTrace(e, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile); return false; }
        }

        /// <summary>
        /// The file holds the full path of the current session file, built as SessionPath, a
        /// backslash, SessionName and ".fastsession". For example, path D:\Obs and name M42 give
        /// D:\Obs\M42.fastsession.
        /// </summary>
        private bool writeRequestForRestartFile()
        {
            try
            {
                if (File.Exists($@"{FASTGlobals.FASTMyDocumentsPath1}\{FASTGlobals.FASTGuardian.FASTMustBeRestartedFilename}")) File.Delete($@"{FASTGlobals.FASTMyDocumentsPath1}\{FASTGlobals.FASTGuardian.FASTMustBeRestartedFilename}");
                File.WriteAllText($@"{FASTGlobals.FASTMyDocumentsPath1}\{FASTGlobals.FASTGuardian.FASTMustBeRestartedFilename}", $@"{FASTGlobals.FASTSession.SessionPath}\{FASTGlobals.FASTSession.SessionName}.fastsession");
                return true;
            }
            catch (Exception e) { FASTTools.Tools.WriteTrace(e, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile); return false; }
        }

        /// <summary>
        /// Creates an empty marker file. Dispose closes the stream that File.Create returns, so the
        /// file is not left open.
        /// </summary>
        private bool writeSessionRunningFile()
        {
            try
            {
                if (File.Exists($@"{FASTGlobals.FASTMyDocumentsPath1}\{FASTGlobals.FASTGuardian.SessionIsActiveFilename}")) File.Delete($@"{FASTGlobals.FASTMyDocumentsPath1}\{FASTGlobals.FASTGuardian.SessionIsActiveFilename}");
                File.Create($@"{FASTGlobals.FASTMyDocumentsPath1}\{FASTGlobals.FASTGuardian.SessionIsActiveFilename}").Dispose();
                return true;
            }
            catch (Exception e) { FASTTools.Tools.WriteTrace(e, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile); return false; }
        }

        /// <summary>
        /// A call with exactly two arguments binds to this overload rather than the one with the
        /// optional FromRemote parameter. Such a call therefore goes to writelog, not to
        /// writeastrometrylog.
        /// </summary>
        public void WriteAstrometryLog(string log, bool update) => WriteLog(log, update);

        /// <summary>
        /// These public wrappers let other classes reach the form's private log writers. Update and
        /// FromRemote are passed through unchanged.
        /// </summary>
        public void WriteLog(string Log, bool Update = false, bool FromRemote = false)
        {
            writelog(Log, Update, FromRemote);
        }

        public void WriteRemoteLog(string Log, bool Update, bool FromRemote = false)
        {
            writeremotelog(Log, Update, FromRemote);
        }

        public void WriteRemoteAutoguidingLog(string Log, bool Update, bool FromRemote = false)
        {
            writeremoteautoguidinglog(Log, Update, FromRemote);
        }

        public void WriteAstrometryLog(string Log, bool Update, bool FromRemote = false)
        {
            writeastrometrylog(Log, Update, FromRemote);
        }

        public void WriteFASTAutoGuidingLog(string Log, bool Update, bool FromRemote = false)
        {
            writeFASTAutoGuidingLog(Log, false, false, true);
        }

        /// <summary>
        /// Walks the control tree recursively and adds the name, size, location and font of each
        /// control to the static _controls list. ToolStrip children are not walked further.
        /// Instead, their items whose names start with "tsb" are recorded with location (-1, -1),
        /// since a ToolStripItem has no Location property. Any other control that has children is
        /// walked in turn.
        /// </summary>
        public static void DumpControlData(Control Parent)
        {
            ControlData c = new();
            c.Name = Parent.Name;
            c.Size = Parent.Size;
            c.Location = Parent.Location;
            c.Font = Parent.Font;
            _controls.Add(c);
            foreach (Control child in Parent.Controls)
            {
                if (child.GetType() == typeof(ToolStrip))
                {
                    c = new();
                    c.Name = child.Name;
                    c.Size = child.Size;
                    c.Location = child.Location;
                    c.Font = child.Font;
                    _controls.Add(c);
                    foreach (ToolStripItem mi in ((ToolStrip)child).Items)
                    {
                        if (mi.Name.Substring(0, 3) == "tsb")
                        {
                            c = new();
                            c.Name = mi.Name;
                            c.Size = mi.Size;
                            c.Location = new Point(-1, -1);
                            c.Font = mi.Font;
                            _controls.Add(c);
                        }
                    }
                }
                else
                {
                    c = new();
                    c.Name = child.Name;
                    c.Size = child.Size;
                    c.Location = child.Location;
                    c.Font = child.Font;
                    _controls.Add(c);
                    if (child.Controls.Count != 0)
                        DumpControlData(child);
                }
            }
        }

        /// <summary>
        /// Drops entries with empty names, sorts the rest by name, stores that list back into
        /// _controls, and writes one semicolon-separated line per control. A line looks like
        /// btnOK;10;20;75;23;8.25;Regular, holding name, X, Y, width, height, font size and font
        /// style.
        /// </summary>
        public static void WriteControlDataToFile(string FilePath)
        {
            _controls = (from cd in _controls where cd.Name != "" orderby cd.Name select cd).ToList();
            StreamWriter sw = new StreamWriter(FilePath);
            foreach (ControlData c in _controls)
                sw.WriteLine($"{c.Name};{c.Location.X};{c.Location.Y};{c.Size.Width};{c.Size.Height};{c.Font.Size.FASTToString()};{c.Font.Style}");
            sw.Close();
        }

        /// <summary>
        /// This blocks with Thread.Sleep and marshals UI work through Invoke, which waits for the
        /// delegate to finish, so it is meant to run off the UI thread. Any caught error adds
        /// "Script error" and returns, and the functions after it are not run.
        /// </summary>
        public void ExecuteScript()
        {
            var index = 0;
            // The output list is replaced on each run, so it only ever holds the lines from the
            // latest script.
            FASTGlobals.FASTScripting.ScriptOutput = new List<string>();

            while (index < FASTGlobals.FASTScripting.ScriptFunctions.Count)
            {
                var sf = FASTGlobals.FASTScripting.ScriptFunctions[index];
                // Assignment functions are evaluated at once and their result is stored in
                // OutParamValue. A later SlewToCoordinates can then refer to that result through
                // its OutParamLabel. Only the two conversions below are handled, and other
                // assignment keywords do nothing.
                if (FASTGlobals.FASTScripting.AssignmentKeyWords.Where(ak => ak == sf.Function).Count() > 0)
                {
                    switch (sf.Function)
                    {
                        case "FASTConvertDECToDDMMSS":
                            // The text is first put into the local decimal-separator form and then
                            // parsed as a double. Parse errors here are not caught.
                            sf.OutParamValue = Convert.ToDouble(sf.InputParams[0].ToString().FASTReplaceDecSep()).FASTConvertDECToDDMMSS();
                            break;
                        case "FASTConvertRAToHHMMSS":
                            sf.OutParamValue = Convert.ToDouble(sf.InputParams[0].ToString().FASTReplaceDecSep()).FASTConvertRAToHHMMSS();
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    switch (sf.Function)
                    {
                        case "SlewToCoordinates":
                            // If a parameter is missing, the default values of these structs are
                            // what get shown.
                            var ra = new FASTTools.Tools.RightAscensionHHMMSS(); var dec = new FASTTools.Tools.DeclinationDDMMSS();
                            try
                            {
                                foreach (var item in sf.InputParams)
                                {
                                    // A parameter that equals an earlier function's OutParamLabel
                                    // is treated as a variable. Its stored value is used instead
                                    // of parsing the text.
                                    if (FASTGlobals.FASTScripting.ScriptFunctions.Exists(sf => sf.OutParamLabel == item.ToString()))
                                    {
                                        if (sf.InputParams.IndexOf(item) == 0)
                                        {
                                            // If the stored value is not a RightAscensionHHMMSS,
                                            // the cast throws and the outer catch ends the script
                                            // with "Script error". The same holds for the
                                            // declination cast below.
                                            ra = (FASTTools.Tools.RightAscensionHHMMSS)FASTGlobals.FASTScripting.ScriptFunctions.Where(sf => sf.OutParamLabel == item.ToString()).First().OutParamValue;
                                            FASTGlobals.FASTScripting.ScriptOutput.Add($"{item.ToString()} = {ra.ToString()}");
                                        }
                                        if (sf.InputParams.IndexOf(item) == 1)
                                        {
                                            dec = (FASTTools.Tools.DeclinationDDMMSS)FASTGlobals.FASTScripting.ScriptFunctions.Where(sf => sf.OutParamLabel == item.ToString()).First().OutParamValue;
                                            FASTGlobals.FASTScripting.ScriptOutput.Add($"{item.ToString()} = {dec.ToString()}");
                                        }
                                    }
                                    else
                                    {
                                        string input = (string)item;
                                        // Literals need two-digit fields at offsets 0, 3 and 6,
                                        // for example "05:34:31" gives 5 h 34 m 31 s. Only two
                                        // digits of seconds are read, so fractions are dropped.
                                        // A declination may start with its sign, as "-05:30:00".
                                        input = input.Replace("\"", "");

                                        if (sf.InputParams.IndexOf(item) == 0)
                                        {
                                            ra = new FASTTools.Tools.RightAscensionHHMMSS(Convert.ToInt16(input.Substring(0, 2)), Convert.ToInt16(input.Substring(3, 2)), Convert.ToDouble(input.Substring(6, 2)));
                                            FASTGlobals.FASTScripting.ScriptOutput.Add($"{item.ToString()} = {ra.ToString()}");
                                        }
                                        if (sf.InputParams.IndexOf(item) == 1)
                                        {
                                            // The sign is read and then removed, so the fixed
                                            // offsets apply to the digits. For example,
                                            // "-05:30:00" gives sign -1 and then 5°, 30′, 0″.
                                            var decSign = input.StartsWith("-") ? -1 : 1;
                                            input = input.TrimStart('+', '-');
                                            dec = new FASTTools.Tools.DeclinationDDMMSS(Convert.ToInt16(input.Substring(0, 2)), Convert.ToInt16(input.Substring(3, 2)), Convert.ToDouble(input.Substring(6, 2)), decSign);
                                            FASTGlobals.FASTScripting.ScriptOutput.Add($"{item.ToString()} = {dec.ToString()}");
                                        }
                                    };
                                }

                                // The text boxes belong to the UI thread, so this runs through
                                // Invoke. RA seconds are cut down to whole seconds, and the
                                // declination degrees are shown as an absolute value next to an N
                                // or S sign box.
                                Func<int> updateTargetCoordinatesValue = delegate()
                                {
                                    txtRATargetHH.Text = ra.HH.ToString().PadLeft(2,'0');
                                    txtRATargetMM.Text = ra.MM.ToString().PadLeft(2, '0');
                                    txtRATargetSS.Text = ((int)ra.SS).ToString().PadLeft(2, '0');
                                    txtDECTargetDD.Text = Math.Abs(dec.DD).ToString().PadLeft(2,'0');
                                    txtDECTargetMM.Text = dec.MM.ToString().PadLeft(2, '0');
                                    txtDECTargetSS.Text = dec.SS.ToString().PadLeft(2,'0');
                                    txtDECTargetSign.Text = dec.Sign == -1? "S" : "N";
                                    return 0;
                                };
                                Invoke(updateTargetCoordinatesValue);
                                while (FASTGlobals.FASTScripting.ScriptActionRunning){ Thread.Sleep(100); } // wait for SIMBAD, if used
                            }
                            catch (Exception) { FASTGlobals.FASTScripting.ScriptOutput.Add("Script error"); return; }
                            break;
                        case "Simbad":
                            try
                            {
                                // The flag is set and cleared inside the invoked delegate, so once
                                // Invoke returns it is already false and no polling is needed.
                                Func<int> simbadLookup = delegate ()
                                {
                                    FASTGlobals.FASTScripting.ScriptActionRunning = true;
                                    txtSIMBADObjectName.Text = sf.InputParams[0].ToString();
                                    PcbSIMBADSearch_Click(pcbSIMBADSearch, null);
                                    FASTGlobals.FASTScripting.ScriptActionRunning = false;
                                    return 0;
                                };
                                Invoke(simbadLookup);
                            }
                            catch (Exception) { FASTGlobals.FASTScripting.ScriptOutput.Add("Script error"); FASTGlobals.FASTScripting.ScriptActionRunning = false; return; }
                            break;
                        case "SlewToTarget":
                            try
                            {
                                // The delegate leaves ScriptActionRunning true after starting the
                                // click handler. The loop below then waits until something clears
                                // the flag, so a run that never clears it keeps the script
                                // waiting. FindFocusStar and MoveFocusPointInsideNearFocus follow
                                // the same pattern.
                                Func<int> slewtotarget = delegate ()
                                {
                                    FASTGlobals.FASTScripting.ScriptActionRunning = true;
                                    PcbSlewToTarget_Click(pcbSlewToTarget, null);
                                    return 0;
                                };
                                Invoke(slewtotarget);
                                while (FASTGlobals.FASTScripting.ScriptActionRunning){ Thread.Sleep(100); }
                            }
                            catch (Exception) { FASTGlobals.FASTScripting.ScriptActionRunning = false; FASTGlobals.FASTScripting.ScriptOutput.Add("Script error"); return; }
                            break;
                        case "SlewToFocus":
                            try
                            {
                                // This uses the same pattern as SlewToTarget: the flag is set, the
                                // slew-to-focus handler is started, and the loop polls until the
                                // flag is cleared.
                                Func<int> slewtofocus = delegate ()
                                {
                                    FASTGlobals.FASTScripting.ScriptActionRunning = true;
                                    PcbSlewToFocus_Click(pcbSlewToFocus, null);
                                    return 0;
                                };
                                Invoke(slewtofocus);
                                while (FASTGlobals.FASTScripting.ScriptActionRunning){ Thread.Sleep(100); }
                            }
                            catch (Exception) { FASTGlobals.FASTScripting.ScriptActionRunning = false; FASTGlobals.FASTScripting.ScriptOutput.Add("Script error"); return; }
                            break;
                        case "Autofocus":
                            try
                            {
                                // The autofocus toolbar handler is started with the flag left set,
                                // and the script waits here until autofocus clears it.
                                Func<int> autofocus = delegate ()
                                {
                                    FASTGlobals.FASTScripting.ScriptActionRunning = true;
                                    tsbAutoFocus_Click(tsbAutoFocus, null);
                                    return 0;
                                };
                                Invoke(autofocus);
                                while (FASTGlobals.FASTScripting.ScriptActionRunning){ Thread.Sleep(100); }
                            }
                            catch (Exception) { FASTGlobals.FASTScripting.ScriptActionRunning = false; FASTGlobals.FASTScripting.ScriptOutput.Add("Script error"); return; }
                            break;
                        case "Pause":
                            try
                            {
                                // This runs on the script thread and is not invoked. The parameter
                                // is in milliseconds and is converted to Int16, so values above
                                // 32767 overflow and end the script with "Script error".
                                FASTGlobals.FASTScripting.ScriptActionRunning = true;
                                Thread.Sleep(Convert.ToInt16(sf.InputParams[0]));
                                FASTGlobals.FASTScripting.ScriptActionRunning = false;
                            }
                            catch (Exception) { FASTGlobals.FASTScripting.ScriptActionRunning = false; FASTGlobals.FASTScripting.ScriptOutput.Add("Script error"); return; }
                            break;
                        case "FindFocusStar":
                            try
                            {
                                Func<int> findfocusstar = delegate ()
                                {
                                    FASTGlobals.FASTScripting.ScriptActionRunning = true;
                                    PcbAutoFindFocusStar_Click(pcbAutoFindFocusStar, null);
                                    return 0;
                                };
                                Invoke(findfocusstar);
                                while (FASTGlobals.FASTScripting.ScriptActionRunning){ Thread.Sleep(100); }
                            }
                            catch (Exception) { FASTGlobals.FASTScripting.ScriptActionRunning = false; FASTGlobals.FASTScripting.ScriptOutput.Add("Script error"); return; }
                            break;
                        case "MoveFocusPointInsideNearFocus":
                            try
                            {
                                Func<int> movefocuspointinsidenearfocus = delegate ()
                                {
                                    FASTGlobals.FASTScripting.ScriptActionRunning = true;
                                    PcbMoveInsideDefocusArea_Click(pcbMoveInsideDefocusArea, null);
                                    return 0;
                                };
                                Invoke(movefocuspointinsidenearfocus);
                                while (FASTGlobals.FASTScripting.ScriptActionRunning){ Thread.Sleep(100); }
                            }
                            catch (Exception) { FASTGlobals.FASTScripting.ScriptActionRunning = false; FASTGlobals.FASTScripting.ScriptOutput.Add("Script error"); return; }
                            break;
                        case "RunSession":
                            try
                            {
                                // This fills the path and name boxes from the full file path and
                                // runs their Validated handlers so the values are taken up. It
                                // then loads and starts the session. The flag stays set, so the
                                // script waits until the flag is cleared again.
                                Func<int> runsession = delegate ()
                                {
                                    FASTGlobals.FASTScripting.ScriptActionRunning = true;
                                    txtSessionPath.Text = Path.GetDirectoryName(sf.InputParams[0].ToString());
                                    txtSessionName.Text = Path.GetFileNameWithoutExtension(sf.InputParams[0].ToString());
                                    TxtSessionPath_Validated(txtSessionPath, null);
                                    TxtSessionName_Validated(txtSessionName, null);
                                    tsbLoadSession_Click(tsbLoadSession, null);
                                    tsbExecuteSession_Click(tsbExecuteSession, null);
                                    return 0;
                                };
                                Invoke(runsession);
                                while (FASTGlobals.FASTScripting.ScriptActionRunning){ Thread.Sleep(100); }
                            }
                            catch (Exception) { FASTGlobals.FASTScripting.ScriptActionRunning = false; FASTGlobals.FASTScripting.ScriptOutput.Add("Script error"); return; }
                            break;
                        case "LoadSession":
                            try
                            {
                                // This follows the same load sequence as RunSession but clears the
                                // flag itself, so the wait loop after it returns at once.
                                Func<int> loadsession = delegate ()
                                {
                                    FASTGlobals.FASTScripting.ScriptActionRunning = true;
                                    txtSessionPath.Text = Path.GetDirectoryName(sf.InputParams[0].ToString());
                                    txtSessionName.Text = Path.GetFileNameWithoutExtension(sf.InputParams[0].ToString());
                                    TxtSessionPath_Validated(txtSessionPath, null);
                                    TxtSessionName_Validated(txtSessionName, null);
                                    tsbLoadSession_Click(tsbLoadSession, null);
                                    FASTGlobals.FASTScripting.ScriptActionRunning = false;
                                    return 0;
                                };
                                Invoke(loadsession);
                                while (FASTGlobals.FASTScripting.ScriptActionRunning){ Thread.Sleep(100); }
                            }
                            catch (Exception) { FASTGlobals.FASTScripting.ScriptActionRunning = false; FASTGlobals.FASTScripting.ScriptOutput.Add("Script error"); return; }
                            break;
                        case "CreateTargetActions":
                            try
                            {
                                // Parameters, in order, are exposure, frame count, number of
                                // actions, filter name and a boolean flag for the last column.
                                // This check and the filter check use break, which skips only this
                                // function; the script then goes on to the next one instead of
                                // stopping.
                                if (!pcbExpandActionGrid.Enabled) { writelog("> SCRIPTING: FAST can't create actions. All the devices must be connected", false); break; }
                                var exp = Convert.ToDouble(sf.InputParams[0].ToString().FASTReplaceDecSep());
                                var frmnumb = Convert.ToInt16(sf.InputParams[1].ToString().FASTReplaceDecSep());
                                var actnumb = Convert.ToInt16(sf.InputParams[2].ToString().FASTReplaceDecSep());
                                // The filter name must equal column 1 of some row in the
                                // filter-mapping grid. The comparison is an exact string match.
                                if ((from DataGridViewRow r in FASTGlobals.DgvFilterMapping.Rows where r.Cells[1].Value.ToString() == sf.InputParams[3].ToString() select r).Count() == 0) { writelog("> SCRIPTING: FAST can't create actions. Filter value is not existing", false); break; }
                                Func<int> createTargetActions = delegate ()
                                {
                                    try
                                    {
                                        // Each iteration appends one identical Light row to the
                                        // end of the session grid. For example, actnumb 3 with exp
                                        // 60 and frmnumb 10 adds three rows of "Target", "60",
                                        // "10", "Light". The last cell is the parsed boolean
                                        // written in lower case.
                                        for (int i = 0; i < actnumb; i++)
                                            dgvSession.Rows.Insert(dgvSession.Rows.Count, new object[] { new Bitmap(1, 1), "Target", exp.ToString(), frmnumb.ToString(), "Light", sf.InputParams[3].ToString(), "0", "false", "1", Convert.ToBoolean(sf.InputParams[4].ToString()).ToString().ToLower() });
                                        return 1;
                                    }
                                    catch { writelog("> SCRIPTING: FAST can't create actions. Error in adding lines to the datasource", false); FASTGlobals.FASTScripting.ScriptActionRunning = false; FASTGlobals.FASTScripting.ScriptOutput.Add("Script error"); return -1; }
                                };
                                // The value the delegate returns is ignored. After the inner catch
                                // reports an error, the loop still moves on to the next function.
                                Invoke(createTargetActions);
                            }
                            catch (Exception) { FASTGlobals.FASTScripting.ScriptActionRunning = false; FASTGlobals.FASTScripting.ScriptOutput.Add("Script error"); return; }
                            break;
                        default:
                            break;
                    }
                }
                index++;
            }
        }

        /// <summary>
        /// Uses the same formatting as the script's coordinate update. It sets the text boxes
        /// directly, so it has to be called on the UI thread, for example through Invoke.
        /// </summary>
        public void UpdateTargetCoordinates(FASTTools.Tools.RightAscensionHHMMSS RAHHMMSS, FASTTools.Tools.DeclinationDDMMSS DECDDMMSS)
        {
            txtRATargetHH.Text = RAHHMMSS.HH.ToString().PadLeft(2, '0');
            txtRATargetMM.Text = RAHHMMSS.MM.ToString().PadLeft(2, '0');
            txtRATargetSS.Text = ((int)RAHHMMSS.SS).ToString().PadLeft(2, '0');
            txtDECTargetDD.Text = Math.Abs(DECDDMMSS.DD).ToString().PadLeft(2, '0');
            txtDECTargetMM.Text = DECDDMMSS.MM.ToString().PadLeft(2, '0');
            txtDECTargetSS.Text = DECDDMMSS.SS.ToString().PadLeft(2, '0');
            txtDECTargetSign.Text = DECDDMMSS.Sign == -1 ? "S" : "N";
        }

    }
}
