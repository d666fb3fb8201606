// The session grid: rows made in the grid run on the stand-in devices, save/load, abort, scheduling, exit conditions, row checks.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using S = FAST.FASTGlobals.FASTSession;
using G = FAST.FASTGlobals.FASTGuardian;

namespace FAST.Tests
{
    /// <summary>
    /// Drives the application's main form through its session grid and checks what a session run
    /// leaves behind: FITS frames in a per-test folder, log lines, flag files and the reloaded
    /// grid. The constructor empties that folder, names the session, clears the grid and the
    /// conditions. Dispose restores the debug and plate-solve-on-slew flags and, if the mount
    /// button shows connected, disconnects every device. Most tests call Connect, which also picks
    /// a target field east of the meridian, then fill rows with AddTargets and start and wait on
    /// the session thread through Run or Start with WaitFor. Grid edits and clicks go through UI so
    /// they run on the form's thread, and changed static settings are put back in finally blocks
    /// because every test shares them.
    /// </summary>
    public class SessionTests : IDisposable
    {
        // Under the run's own HOME, so parallel test runs do not share it
        static readonly string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "k6session");
        // Catalogue fields with no star brighter than 9th magnitude near the frame: a saturated Alcyone or Pollux leaves the slew's solve too few stars
        static readonly (double ra, double dec)[] fields = { (0.7, 42.4), (2.4, 42.5), (3.9, 23), (5.62, -4), (7.65, 31.8), (9.9, 69.5), (12.6, 26), (13.7, 28.5), (16.695, 36.46), (18.89, 33.03), (20.0, 23), (21.0, 44.8), (23.45, 42.7) };
        /// <summary>
        /// The toolstrip buttons whose ForeColor shows each device's connection state; Connect and
        /// Disconnect wait until all four show the same color.
        /// </summary>
        static readonly string[] devices = { "tsbConnectMount", "tsbConnectCamera", "tsbConnectFocuser", "tsbConnectFilterWheel" };
        /// <summary>
        /// Instance fields, so they are read again each time a test instance is created; Dispose
        /// writes them back after Start has forced DebugMode to false.
        /// </summary>
        readonly bool debug = FASTGlobals.DebugMode, solve = FASTGlobals.FASTPlateSolve.PlateSolveOnSlew;
        /// <summary>
        /// Control.OnClick is protected, so it is reached by reflection; it raises the Click event
        /// and runs the handlers wired to the control.
        /// </summary>
        static void OnClick(Control c) => typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, new object[] { EventArgs.Empty });
        /// <summary>
        /// Looked up again on each access from the form's private field rather than cached.
        /// </summary>
        DataGridView grid => App.Field<DataGridView>("dgvSession");
        /// <summary>
        /// The whole in-app log, since int.MaxValue asks for every line, followed by the trace file
        /// when one exists; it is the failure message of most asserts.
        /// </summary>
        static string Log() => App.Log(int.MaxValue) + (File.Exists(FASTGlobals.TraceFile) ? File.ReadAllText(FASTGlobals.TraceFile) : "");
        /// <summary>
        /// Invoke blocks until the action has run on the form's thread, so anything it assigns is
        /// readable once UI returns.
        /// </summary>
        static void UI(Action a) => App.Form.Invoke(a);

        public SessionTests()
        {
            // Only the side effect of reading App.Form matters here; the value is discarded.
            _ = App.Form;
            // The folder FAST keeps its files in, there once the program is installed
            foreach (var d in new[] { "tmp", "logs" }) Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "FAST", d));
            // Deleting and recreating the folder keeps frames from an earlier test out of this
            // test's file counts, such as the check for exactly four.
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
            Directory.CreateDirectory(dir);
            // Conditions are static session state; left over, one test's conditions could fire
            // during the next test's session.
            S.Conditions.Clear();
            UI(() =>
            {
                // The chained assignment keeps the text box and S.SessionPath equal; saving then
                // writes k6.fastsession into dir, the path later tests read back.
                App.Field<Control>("txtSessionPath").Text = S.SessionPath = dir;
                App.Field<Control>("txtSessionName").Text = S.SessionName = "k6";
                // Empties the grid, so the Rows.Count checks below count only the rows this test
                // adds.
                App.Call("clearSession");
            });
        }

        public void Dispose()
        {
            // a session without debug mode turns plate solving on for the slews
            (FASTGlobals.DebugMode, FASTGlobals.FASTPlateSolve.PlateSolveOnSlew) = (debug, solve);
            // Cleared again so conditions added by this test do not reach the next one.
            S.Conditions.Clear();
            // A test that never connected must not click "Connect all", which would then connect
            // instead of disconnect.
            if (App.Field<ToolStripButton>("tsbConnectMount").ForeColor != FASTGlobals.ConnectedColor) return;
            Disconnect();
        }

        // "Connect all" on connected devices; a click while the disconnections still run would disconnect again instead of connecting
        static bool Disconnect()
        {
            // The same button both connects and disconnects, depending on the current state.
            App.Click("tsbConnect_Click");
            // Waiting for the device threads to go idle as well as the colors keeps the next click
            // from meeting unfinished disconnections; the result tells the caller whether this
            // happened within 60 seconds.
            return App.WaitFor(() => devices.All(b => App.Field<ToolStripButton>(b).ForeColor == FASTGlobals.DisconnectedColor) && App.DeviceThreadsIdle(), 60);
        }

        // The session thread has run to its end
        static bool Ended() => !S.SessionRunning && !FASTGlobals.FASTThreads.Session.IsAlive;

        // Two rows through the add-line button as a user edits them: Target, exposure, frames, filter.
        void AddTargets(double exposure, int frames)
        {
            // The filter combo's items; the loop gives the first row item 0 and the second row
            // item 1, so the two rows use different filters.
            var filters = ((DataGridViewComboBoxColumn)grid.Columns[5]).Items;
            UI(() =>
            {
                for (int i = 0; i < 2; i++)
                {
                    // Each click appends a row, so the row just added is always the last one.
                    OnClick(App.Field<Button>("btnAddLine"));
                    var r = grid.Rows[grid.Rows.Count - 1];
                    // Values are set as strings, as text typed into the cells would be;
                    // AddTargets(1, 2) thus yields two rows of two 1-second frames, four frames in
                    // all.
                    r.Cells[2].Value = exposure.ToString(); r.Cells[3].Value = frames.ToString(); r.Cells[5].Value = filters[i];
                }
            });
        }

        // As by default: the slew to the first target is plate solved
        static void Start()
        {
            // Dispose restores the DebugMode value captured when the test instance was created.
            FASTGlobals.DebugMode = false;
            App.Click("tsbExecuteSession_Click");
        }

        static void Connect()
        {
            App.Click("tsbConnect_Click");
            // 120 seconds allowed for all four devices; the log becomes the message on failure.
            Assert.True(App.WaitFor(() => devices.All(b => App.Field<ToolStripButton>(b).ForeColor == FASTGlobals.ConnectedColor), 120), Log());
            // Each session then starts from the same focuser position; the automation's error text
            // explains a refusal.
            Assert.True(FASTGlobals.Automation.MoveFocuserAbsolute(25000), FASTGlobals.Automation.ErrorMessage);
            // a field of the stand-in catalogue some 1.5 h east of the meridian: no flip during the test
            double lst = FASTGlobals.Automation.Telescope.SiderealTime;
            // The key is zero for a field whose hour angle is -1.5 h. With lst 10.0 and ra 11.5:
            // 10 - 11.5 + 36 = 34.5, % 24 gives 10.5, minus 12 gives -1.5, plus 1.5 gives 0.
            // Adding 36 keeps the left operand of % positive, since C# % keeps the dividend's
            // sign.
            var (ra, dec) = fields.OrderBy(f => Math.Abs((lst - f.ra + 36) % 24 - 12 + 1.5)).First();
            UI(() =>
            {
                // The degree and minute fields are split from the decimal value: for ra 16.695, HH
                // is 16 and 16.695 * 60 % 60 = 41.7 truncates to 41; seconds are always 00.
                foreach (var (n, v) in new[] { ("txtRATargetHH", (int)ra), ("txtRATargetMM", (int)(ra * 60 % 60)), ("txtRATargetSS", 0), ("txtDECTargetDD", (int)Math.Abs(dec)), ("txtDECTargetMM", (int)(Math.Abs(dec) * 60 % 60)), ("txtDECTargetSS", 0) })
                    App.Field<Control>(n).Text = v.ToString("00");
                // The declination sign has its own box, which is why degrees and minutes above use
                // the absolute value.
                App.Field<Control>("txtDECTargetSign").Text = dec < 0 ? "S" : "N";
            });
        }

        void Run(int seconds)
        {
            Start();
            // Not asserted: when the session refuses to start, this times out after 20 seconds and
            // Ended then holds at once, which the refused-row test relies on.
            App.WaitFor(() => S.SessionRunning, 20);
            // Up to the given number of seconds for the session thread to finish.
            Assert.True(App.WaitFor(Ended, seconds), Log());
        }

        [Fact]
        public void TwoTargetRowsRunToTheEndAndLeaveFourFrames()
        {
            Connect();
            AddTargets(1, 2);
            Run(300);
            // Only files with the .fit extension in the session folder count as frames.
            var frames = Directory.GetFiles(dir, "*.fit");
            // Two rows of two frames each make four.
            Assert.True(frames.Length == 4, string.Join("\n", frames) + "\n" + Log());
            // Each row numbers its frames from IMG0001, so exactly two names hold that number.
            Assert.Equal(2, frames.Count(f => f.Contains("_IMG0001_")));
            // A FITS file begins with the SIMPLE keyword; only its first six characters are
            // checked.
            Assert.All(frames, f => Assert.StartsWith("SIMPLE", File.ReadAllText(f).Substring(0, 6)));
        }

        [Fact]
        public void APausedSessionResumesAndEndsWithAllItsFrames()
        {
            Connect();
            AddTargets(1, 2);
            Start();
            // A frame is awaited first so the pause lands in the middle of the run.
            Assert.True(App.WaitFor(() => Directory.GetFiles(dir, "*.fit").Length > 0, 240), Log());
            // The same button pauses here and resumes further down.
            UI(() => OnClick(App.Field<Control>("btnPause")));
            Assert.True(App.WaitFor(() => App.Log(5).Contains("> Manual pause"), 60), Log());
            // Counting, sleeping five seconds and counting again shows that no frame was written
            // while paused.
            int frames = Directory.GetFiles(dir, "*.fit").Length;
            System.Threading.Thread.Sleep(5000);
            Assert.Equal(frames, Directory.GetFiles(dir, "*.fit").Length);
            UI(() => OnClick(App.Field<Control>("btnPause")));
            Assert.True(App.WaitFor(Ended, 240), Log());
            // Resuming still delivers all four frames; the pause skips none.
            Assert.True(Directory.GetFiles(dir, "*.fit").Length == 4, Log());
        }

        // The usual start of a night: the mount at its park, tracking once connected, and a Cooling row before the targets
        [Fact]
        public void ASessionBeginningWithACoolingRowRunsToItsEnd()
        {
            Connect();
            FASTGlobals.Automation.Telescope.Park();
            // The && only checks tracking once the mount reports AtPark within 60 seconds.
            Assert.True(App.WaitFor(() => FASTGlobals.Automation.Telescope.AtPark, 60) && FASTGlobals.Automation.Tracking());
            // UpdateCellBehaviour is run after the type changes to Cooling; -15 goes into column
            // 11 through the editing control, so it passes through the grid's own edit commit.
            UI(() => { OnClick(App.Field<Button>("btnAddLine")); grid.Rows[0].Cells[1].Value = "Cooling"; App.Call("UpdateCellBehaviour", grid, grid.Rows[0], true); grid.CurrentCell = grid.Rows[0].Cells[11]; grid.BeginEdit(true); grid.EditingControl.Text = "-15"; grid.EndEdit(); });
            AddTargets(1, 1);
            Run(300);
            // The Cooling row writes no frame, and the two target rows of one frame each give two.
            Assert.True(Directory.GetFiles(dir, "*.fit").Length == 2, Log());
        }

        [Fact]
        public void AbortStopsARunningSession()
        {
            Connect();
            // Two rows of fifty 5-second frames make a long run, so the abort lands well before
            // its end.
            AddTargets(5, 50);
            Start();
            Assert.True(App.WaitFor(() => Directory.GetFiles(dir, "*.fit").Length > 0, 240), Log());
            // Called with the form as sender and null event args.
            UI(() => App.Call("btnAbort_Click", App.Form, null));
            Assert.True(App.WaitFor(Ended, 120), Log());
            // Fewer than 10 of the 100 planned frames shows the abort stopped the run early.
            Assert.True(Directory.GetFiles(dir, "*.fit").Length < 10);
        }

        [Fact]
        public void AnIncompleteTargetRowIsRefused()
        {
            Connect();
            AddTargets(1, 1);
            // Blanks the exposure cell of the second target row.
            UI(() => grid.Rows[1].Cells[2].Value = "");
            Run(300);
            Assert.Contains("Session data not correctly set", Log());
            // The refusal comes before any exposure, so no frame is written.
            Assert.Empty(Directory.GetFiles(dir, "*.fit"));
        }

        [Fact]
        public void SavedSessionLoadsBackWithEveryRowAndCondition()
        {
            Connect();
            AddTargets(2, 3);
            // Column 0 takes the row image and column 1 the type Idle; column 12 is set to 30
            // after UpdateCellBehaviour has set up the Idle row.
            UI(() => { var r = grid.Rows[grid.Rows.Add(new System.Drawing.Bitmap(1, 1), "Idle")]; App.Call("UpdateCellBehaviour", grid, r, true); r.Cells[12].Value = "30"; });
            // One condition holds a double value, the other also holds an AdditionalValue, so both
            // fields are checked after the round trip.
            S.Conditions.Add(new S.ConditionClass { Condition = FASTGlobals.ConditionType.FWHM, Operator = FASTGlobals.OperatorType.GT, Action = FASTGlobals.ActionType.FOCUS, Value = 4.5 });
            S.Conditions.Add(new S.ConditionClass { Condition = FASTGlobals.ConditionType.POST_FLIP_ALTITUDE, Operator = FASTGlobals.OperatorType.LT, Action = FASTGlobals.ActionType.IDLE, Value = 30.0, AdditionalValue = 2 });
            // Column 7 (done) is reset by a load; the dithering check box reads back as a bool.
            string Rows() => string.Join("|", grid.Rows.Cast<DataGridViewRow>().Select(r => string.Join(";", r.Cells.Cast<DataGridViewCell>().Where(c => c.ColumnIndex != 0 && c.ColumnIndex != 7).Select(c => Convert.ToString(c.Value).ToLower()))));
            // One line per condition with all five fields, compared as text before and after.
            string Conds() => string.Join("|", S.Conditions.Select(c => $"{c.Condition} {c.Operator} {c.Action} {c.Value} {c.AdditionalValue}"));
            string rows = "", conds = Conds();
            // The rows are read on the form's thread before saving and clearing, so the reference
            // is what was saved.
            UI(() => { rows = Rows(); App.Call("tsbSaveSession_Click", App.Form, new FASTGlobals.FeedbackEventArgs()); App.Call("clearSession"); });
            // Cleared here so only the load can bring the conditions back.
            S.Conditions.Clear();
            UI(() => App.Call("tsbLoadSession_Click", App.Form, new FASTGlobals.FeedbackEventArgs()));
            // Two target rows plus the Idle row.
            Assert.Equal(3, grid.Rows.Count);
            Assert.Equal(rows, Rows());
            Assert.Equal(conds, Conds());
        }

        [Fact]
        public void ScheduledSessionIsLoadedRunAndAbortedAtTheEndOfItsWindow()
        {
            Connect();
            // Twenty 1-second frames per row, enough that the run is still going when the
            // 60-second window closes.
            AddTargets(1, 20);
            // The grid is cleared after saving, so rows present later can only come from the
            // scheduler loading the file.
            UI(() => { App.Call("tsbSaveSession_Click", App.Form, new FASTGlobals.FeedbackEventArgs()); App.Call("clearSession"); });
            // A window of 60 seconds from now for the saved session file.
            FASTGlobals.FASTScheduling.MultiSession.Add(new FASTGlobals.SchedulingClass { ProjectPath = Path.Combine(dir, "k6.fastsession"), Start = DateTime.Now, End = DateTime.Now.AddSeconds(60) });
            try
            {
                FASTGlobals.DebugMode = false;
                App.Click("tsbExecuteScheduling_Click");
                Assert.True(App.WaitFor(() => S.SessionRunning, 30), Log());
                // Two rows show the scheduler loaded the saved session into the grid.
                Assert.Equal(2, grid.Rows.Count);
                // The scheduling flag must clear as well as the session thread ending.
                Assert.True(App.WaitFor(() => !S.MultiSession && Ended(), 240), Log());
                Assert.Contains("Session window has ended", Log());
            }
            finally { FASTGlobals.FASTScheduling.MultiSession.Clear(); }
        }

        // Recovery: a slew whose frame shows no star, with no ASTAP for the backup solve, ends the session with PLATESOLVEFAILURE; the exit-code watch allows a rescheduling, which
        // reloads the saved session and runs it again, writing the Guardian's restart file (the session to restart) while it runs.
        [Fact]
        public void APlateSolveFailureIsRescheduledAndTheRerunCompletes()
        {
            Connect();
            AddTargets(1, 1);
            UI(() => App.Call("tsbSaveSession_Click", App.Form, new FASTGlobals.FeedbackEventArgs()));
            // seen receives the restart file's contents once it appears during the rerun.
            string restart = $@"{FASTGlobals.FASTMyDocumentsPath1}\{FASTGlobals.FASTGuardian.FASTMustBeRestartedFilename}", seen = null;
            // Counts log lines holding the text; the counts taken before start keep earlier runs'
            // lines from satisfying the waits.
            int Count(string s) => Log().Split('\n').Count(l => l.Contains(s));
            int failures = Count("Session exit status is: PLATESOLVEFAILURE"), last = Count("Last rescheduling attempt");
            // The four settings changed below, kept so the finally block can restore them.
            var (exposure, astap, wait, max) = (FASTGlobals.FASTPlateSolve.Exposure, FASTGlobals.FASTPlateSolve.G18CataloguePath, S.OnAbortWaitTimeForNewScheduling, S.MaxReschedulingAttempts);
            (S.EnableSessionReschedulingOnAbort, S.OnAbortDisconnect, S.MaxReschedulingAttempts, S.CurrentReschedulingAttempt, S.OnAbortWaitTimeForNewScheduling) = (true, false, 1, 0, 1);
            (FASTGlobals.FASTPlateSolve.Exposure, FASTGlobals.FASTPlateSolve.G18CataloguePath) = (0.001, Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName);
            try
            {
                Start();
                // Only a new PLATESOLVEFAILURE line counts; the settings that caused it are then
                // restored so the rerun can solve.
                Assert.True(App.WaitFor(() => Count("Session exit status is: PLATESOLVEFAILURE") > failures, 240), Log());
                (FASTGlobals.FASTPlateSolve.Exposure, FASTGlobals.FASTPlateSolve.G18CataloguePath) = (exposure, astap);
                Assert.True(App.WaitFor(() => Count("Last rescheduling attempt") > last, 60), Log());
                // The lambda reads the restart file on each poll and stores its text in seen as
                // soon as it exists.
                Assert.True(App.WaitFor(() => (seen = File.Exists(restart) ? File.ReadAllText(restart) : null) != null, 60), Log());
                Assert.True(App.WaitFor(Ended, 300), Log());
            }
            finally
            {
                (S.EnableSessionReschedulingOnAbort, S.CanPerformSessionRescheduling, S.MaxReschedulingAttempts, S.CurrentReschedulingAttempt, S.OnAbortWaitTimeForNewScheduling) = (false, false, max, 0, wait);
                (FASTGlobals.FASTPlateSolve.Exposure, FASTGlobals.FASTPlateSolve.G18CataloguePath) = (exposure, astap);
            }
            // The restart file named the saved session file in the test folder.
            Assert.Equal($@"{dir}\k6.fastsession", seen);
            Assert.False(File.Exists(restart));   // a session that ended needs no restart
            // One frame per row for two rows: all frames come from the rerun, so the failed run
            // left none.
            Assert.Equal(2, Directory.GetFiles(dir, "*.fit").Length);
        }

        // The run-actions button runs the action rows alone, as an action run, not a session.
        [Fact]
        public void RunActionsButtonRunsTheActionRowsAlone()
        {
            Connect();
            // An Idle row with no value in column 12.
            UI(() => { var r = grid.Rows[grid.Rows.Add(new System.Drawing.Bitmap(1, 1), "Idle")]; App.Call("UpdateCellBehaviour", grid, r, true); });
            App.Click("PcbRunActions_Click");
            // The session thread is watched, not SessionRunning, because an action run is not a
            // session.
            Assert.True(App.WaitFor(() => !FASTGlobals.FASTThreads.Session.IsAlive, 60), Log());
            Assert.Contains("> FAST is going to wait", App.Log(5));
            Assert.Contains("> Action run completed", App.Log(1));
            // The action-run flag is off again once the run has ended.
            Assert.False(FASTGlobals.FASTActions.RunActions);
        }

        // Remote actions: a Park dropped in actions.fast while the session runs becomes a row the session runs
        [Fact]
        public void AParkDroppedInTheActionsFileIsRunByTheSession()
        {
            Connect();
            // An Idle row with 20 in column 12, keeping the session waiting while the file is
            // dropped.
            UI(() => { var r = grid.Rows[grid.Rows.Add(new System.Drawing.Bitmap(1, 1), "Idle")]; App.Call("UpdateCellBehaviour", grid, r, true); r.Cells[12].Value = "20"; });
            // Saved so the finally block can put the remote-actions setting back.
            bool remote = S.EnableRemoteActions;
            S.EnableRemoteActions = true;
            try
            {
                Start();
                // Confirms the session has reached the Idle row before the file is written.
                Assert.True(App.WaitFor(() => App.Log(3).Contains("> FAST is going to wait"), 60), Log());
                File.WriteAllText($@"{FASTGlobals.FASTMyDocumentsPath}\FAST\actions.fast", "PARK");
                Assert.True(App.WaitFor(Ended, 300), Log());
            }
            finally { S.EnableRemoteActions = remote; }
            Assert.True(FASTGlobals.Automation.Telescope.AtPark, Log());
            // The Park ran as a session row without a missing-row complaint in the log.
            Assert.DoesNotContain("There is no row", Log());
        }

        [Fact]
        public void ProgressButtonShowsTheFramesTakenPerFilterAndDuration()
        {
            // Two calls of 2.0 with filter L, run on the form's thread after the progress is
            // initialized.
            UI(() => { App.Call("initializeSessionProgress"); App.Call("updateSessionProgress", 2.0, "L"); App.Call("updateSessionProgress", 2.0, "L"); });
            // BeginInvoke queues the click without waiting, so the test thread stays free to find
            // the window it opens.
            App.Form.BeginInvoke((Action)(() => App.Click("pcbShowCurrentSessionProgress_Click")));
            Form f = null;
            // The window is found by its title among the open forms.
            Assert.True(App.WaitFor(() => (f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Text == "Session progress")) != null, 20));
            // The grid is read through f.Invoke, on the window's own thread.
            string rows = (string)f.Invoke(new Func<string>(() => string.Join("|", f.Controls.OfType<DataGridView>().Single().Rows.Cast<DataGridViewRow>().Select(r => string.Join(";", r.Cells.Cast<DataGridViewCell>().Select(c => c.Value))))));
            f.Invoke(new Action(f.Close));
            // Filter L, a count of 2 from the two calls, and 2 as the duration, equal to each
            // call's value.
            Assert.Equal("L;2;2", rows);
        }

        // With the Guardian enabled the session starts FASTGuardian.exe beside FAST.exe, which watches the flag files the session writes
        [Fact]
        public void ASessionWithTheGuardianStartsItAndWritesItsFlagFiles()
        {
            Connect();
            AddTargets(1, 1);
            // The three settings changed below, restored in finally.
            var (on, folder, docs) = (G.EnableGuardian, FASTGlobals.FASTCurrentFolder, FASTGlobals.FASTMyDocumentsPath1);
            // Under the test runner the program's folder is the tests' own, where FAST.exe and FASTGuardian.exe are;
            // FAST's files in a folder whose path holds a space, as Documents often does
            (G.EnableGuardian, FASTGlobals.FASTCurrentFolder, FASTGlobals.FASTMyDocumentsPath1) = (true, Environment.CurrentDirectory, Path.Combine(docs, "My FAST"));
            // Created before the run under the new path, where the Guardian log is expected.
            var logs = Directory.CreateDirectory(Path.Combine(FASTGlobals.FASTMyDocumentsPath1, "logs")).FullName;
            try
            {
                Start();
                // All three flag files must appear while the session runs.
                Assert.True(App.WaitFor(() => new[] { G.SessionIsActiveFilename, G.FASTAliveFilename, G.FASTMustBeRestartedFilename }.All(f => File.Exists($@"{FASTGlobals.FASTMyDocumentsPath1}\{f}")), 60), Log());
                Assert.True(App.WaitFor(Ended, 300), Log());
            }
            finally { (G.EnableGuardian, FASTGlobals.FASTCurrentFolder, FASTGlobals.FASTMyDocumentsPath1) = (on, folder, docs); }
            // Exactly one Guardian log file in that folder.
            var log = Assert.Single(Directory.GetFiles(logs, "GuardianLog_*"));
            // The log is polled for up to 30 seconds after the session ends.
            Assert.True(App.WaitFor(() => File.ReadAllText(log).Contains("The session has ended"), 30), File.ReadAllText(log));
        }

        // A Focus row whose focus star has passed the meridian is skipped; the Target rows after it run, each marked done in its own row
        [Fact]
        public void AFocusRowSkippedPastTheMeridianLeavesTheTargetRowsToRun()
        {
            Connect();
            // (lst + 23) % 24 is lst - 1 wrapped into 0 to 24: for lst 0.5 it gives 23.5.
            double ra = (FASTGlobals.Automation.Telescope.SiderealTime + 23) % 24;   // the focus star an hour west of the meridian
            UI(() =>
            {
                // Hour angle split as for the target; the declination is fixed at 36° 00' 00"
                // north.
                foreach (var (n, v) in new[] { ("txtRAFocusHH", (int)ra), ("txtRAFocusMM", (int)(ra * 60 % 60)), ("txtRAFocusSS", 0), ("txtDECFocusDD", 36), ("txtDECFocusMM", 0), ("txtDECFocusSS", 0) })
                    App.Field<Control>(n).Text = v.ToString("00");
                App.Field<Control>("txtDECFocusSign").Text = "N";
                OnClick(App.Field<Button>("btnAddLine"));
                // The Focus row gets the first filter of the combo.
                grid.Rows[0].Cells[1].Value = "Focus"; App.Call("UpdateCellBehaviour", grid, grid.Rows[0], true); grid.Rows[0].Cells[5].Value = ((DataGridViewComboBoxColumn)grid.Columns[5]).Items[0];
            });
            AddTargets(1, 1);
            Run(300);
            Assert.Contains("ACTION FOCUS SKIPPED. Focus point has transited", Log());
            Assert.True(Directory.GetFiles(dir, "*.fit").Length == 2, Log());
            // Every row of the table, the skipped Focus row included, has clnDone set.
            Assert.All(S.SessionDataTable.Rows.Cast<System.Data.DataRow>(), r => Assert.True(Convert.ToBoolean(r["clnDone"])));
        }

        // FAST started again (by the Guardian) finds at load the restart file naming the session, connects the devices and runs it
        [Fact]
        public void AtLoadTheSessionTheRestartFileNamesIsResumedWithTheDevicesConnected()
        {
            Connect();
            AddTargets(1, 1);
            UI(() => { App.Call("tsbSaveSession_Click", App.Form, new FASTGlobals.FeedbackEventArgs()); App.Call("clearSession"); });
            // The devices are disconnected, so the load path itself must connect them.
            Assert.True(Disconnect());
            // The restart file holds only the full path of the saved session.
            File.WriteAllText($@"{FASTGlobals.FASTMyDocumentsPath1}\{G.FASTMustBeRestartedFilename}", $@"{dir}\k6.fastsession");
            FASTGlobals.DebugMode = false;
            // Runs the form's Load handler again on the already open form.
            App.Click("FASTMain_Load");
            Assert.True(App.WaitFor(() => S.SessionRunning, 20), Log());
            Assert.True(App.WaitFor(Ended, 300), Log());
            // Two rows of one frame each, written by the resumed run.
            Assert.Equal(2, Directory.GetFiles(dir, "*.fit").Length);
        }

        [Fact]
        public void ConditionsGridCommitsItsRowsToTheSession()
        {
            // Queued with BeginInvoke, as for the progress window, so the test thread can look for
            // the conditions form.
            App.Form.BeginInvoke((Action)(() => OnClick(App.Field<Control>("pcbExpandActionGrid"))));
            Form f = null;
            Assert.True(App.WaitFor(() => (f = Application.OpenForms.OfType<FASTConditionsGrid>().FirstOrDefault()) != null, 20));
            // Reads a private field of the open conditions form by name.
            T Of<T>(string n) => (T)typeof(FASTConditionsGrid).GetField(n, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(f);
            UI(() =>
            {
                OnClick(Of<Control>("btnAddLine"));
                var g = Of<DataGridView>("dgvConditions"); var r = g.Rows[0];
                // The condition picked in its combo, committed as leaving the cell commits it
                g.CurrentCell = r.Cells[0]; g.BeginEdit(false); g.EditingControl.Text = "INTERVAL_BETWEEN_FOCUS"; g.EndEdit();
                // Operator and value are set as text, as typed.
                r.Cells[1].Value = "GT"; r.Cells[2].Value = "5400";
                // and the action picked last, still in its combo at the commit
                g.CurrentCell = r.Cells[3]; g.BeginEdit(false); g.EditingControl.Text = "SLEEP";
                // The action is still in edit, so committing must pick up the pending edit for
                // SLEEP to appear.
                OnClick(Of<Control>("pcbCommitAndClose"));
            });
            var c = Assert.Single(S.Conditions);
            // The value typed as "5400" is compared as a double.
            Assert.Equal((FASTGlobals.ConditionType.INTERVAL_BETWEEN_FOCUS, FASTGlobals.OperatorType.GT, FASTGlobals.ActionType.SLEEP, 5400.0), (c.Condition, c.Operator, c.Action, (double)c.Value));
        }

        [Fact]
        public void MetConditionsFireTheirActions()
        {
            // FWHM 5 against a threshold of "4" with GT: met.
            S.InSessionFWHM = 5;
            S.Conditions.Add(new S.ConditionClass { Condition = FASTGlobals.ConditionType.FWHM, Operator = FASTGlobals.OperatorType.GT, Action = FASTGlobals.ActionType.SLEEP, Value = "4" });
            // LT against an hour from now is met while the test runs.
            S.Conditions.Add(new S.ConditionClass { Condition = FASTGlobals.ConditionType.TIME, Operator = FASTGlobals.OperatorType.LT, Action = FASTGlobals.ActionType.IDLE, Value = DateTime.Now.AddHours(1) });
            S.RMSRA = 2;   // a threshold typed in the grid comes as text
            S.Conditions.Add(new S.ConditionClass { Condition = FASTGlobals.ConditionType.RMS, Operator = FASTGlobals.OperatorType.GT, Action = FASTGlobals.ActionType.SLEEP, Value = "1.5" });
            S.ConditionedActions.ConditionIsSleep = false;
            // Called with an empty string; with all three conditions met the result must be true.
            Assert.True((bool)App.Call("parseConditions", ""));
            Assert.True(S.ConditionedActions.ConditionIsSleep);
            Assert.Contains(S.ConditionedActions.Messages, m => m.EndsWith("Action is: SLEEP"));
            Assert.Contains(S.ConditionedActions.Messages, m => m.EndsWith("Action is: IDLE"));
            // The RMS message carries S.RMSRA, here 2.
            Assert.Contains(S.ConditionedActions.Messages, m => m.StartsWith("RA RMS = 2"));
            // The static values this test set are reset for the next one.
            S.RMSRA = 0;
            S.ConditionedActions.ConditionIsSleep = false;
        }
    }
}
