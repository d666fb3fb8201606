/*
 * The main window's wiring and handlers. The constructor creates the global objects the program
 * reads through FASTGlobals, loads the settings and catalogues, and hooks up events; once the
 * window is shown it starts the background loops through startThread. Most handlers set a value in
 * a FASTGlobals container or pass the work to Automation, to a background thread or to the remote
 * link. That link runs both ways: the remote buttons send "AC,..." lines through sendRemoteAction,
 * and ReceiveRemoteMessage carries out those actions or fills the Remote... values from coded
 * status lines. When called from code, tsbLoadSession_Click skips its dialog for a null or
 * FeedbackEventArgs argument, while tsbSaveSession_Click skips it only for a FeedbackEventArgs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using static FAST.FASTGlobals;
using Tools = FASTTools.Tools;

namespace FAST
{
    public partial class FASTMain : Form
    {
        // Samples of checkmemoryandCPU, newest first.
        private double[] _MemUsage = new double[MAXCPUMEMPOINTS], _CPUUsage = new double[MAXCPUMEMPOINTS];
        // Session file of the schedule being launched by executescheduling.
        private string _multisessioname;
        /// <summary>
        /// The mouse position at mouse-down, in the coordinates of the control that was pressed.
        /// lblTitle_MouseMove moves the window by the mouse's offset from this point.
        /// </summary>
        private Point _dragstart;
        /// <summary>
        /// The controls that BtnShowOnlyRemoteData_Click hid. They are kept so that the second
        /// click shows exactly these again, and not controls that were already hidden before.
        /// </summary>
        private List<Control> _hiddenforremotedata = new List<Control>();
        /// <summary>
        /// The dome shutter watch thread. It is set at the first successful dome connection, and
        /// while it is non-null no second watch is started.
        /// </summary>
        private Thread _domeshutter;

        public FASTMain()
        {
            // Must come first, because every later step reads or changes the designer's controls.
            InitializeComponent();
            drawguidinglabels();
            // FAST's own folders, which the logs, the settings, the sessions and the autofocus frames write into.
            Directory.CreateDirectory(FASTMyDocumentsPath1 + "\\tmp");
            // CreateDirectory leaves an existing folder untouched, so these calls can run at every
            // start.
            Directory.CreateDirectory(FASTMyDocumentsPath1 + "\\logs");
            Directory.CreateDirectory(FASTMyDocumentsPath1 + "\\tmpautofocus");

            // The objects the program reads through FASTGlobals.
            MainFormCompact = this;
            // These globals are assigned before the settings load and before any loop starts,
            // because the loops started on Shown and the handlers below read them through
            // FASTGlobals.
            VerboseOn = true;
            Automation = new FASTAutomation.Automation();
            PHD2.PHD2Object = new FASTPHD2.PHD2();
            FASTGlobals.FASTTelegram.FASTTelegramObj = new FASTTelegram.TelegramClass();
            FASTCommunications.CommunicationObject = new FASTCommunication.FASTCommunication();
            FASTSettingsForm = new FASTSettings();
            // The filter mapping grid is built in code from the three designer columns. It is not
            // added to the form here. AllowUserToAddRows is false, so it never holds an empty
            // new-entry row.
            DgvFilterMapping = new DataGridView { AllowUserToAddRows = false };
            DgvFilterMapping.Columns.AddRange(clnFilterID, clnFilterName, clnClearFilter);
            // The timestamped twins are created after InitializeComponent because addLogTwin
            // copies lsbLog's font and the log's context menu.
            MainLogListBoxWithTimestamp = addLogTwin(FASTGlobalsMainLogListBoxWithTimestamp_DrawItem);
            AutoguidingLogListBoxWithTimestamp = addLogTwin(FASTGlobalsAutoguidingLogListBoxWithTimestamp_DrawItem);
            // Wait till, target temperature and idle time: read by the cell rules, the session table and the session file, laid out nowhere.
            dgvSession.Columns.AddRange(new FASTCustomControls.CalendarColumn { Name = "clnWaitTill", HeaderText = "Wait till" }, new FASTCustomControls.NumericUpDownColumn { Name = "clnTempTarget", HeaderText = "Temp" }, new DataGridViewTextBoxColumn { Name = "clnIdle", HeaderText = "Idle" });
            // Comes after the AddRange, so the grid that setupdatatablefromdatagridview reads
            // already has the three extra columns.
            setupdatatablefromdatagridview(FASTSession.SessionDataTable, dgvSession);

            // The settings defaults (the polling intervals among them), then config.fast, then the values derived from both.
            GetSettings();
            // GetSettings runs both before loadsettingsfromfile and after setSettings, so the
            // values read at the end reflect the file. The order of these calls must be kept.
            loadsettingsfromfile();
            setSettings();
            GetSettings();
            // The filter data, the blacklist and the three catalogues are loaded on the UI thread
            // before the window appears, so their load time delays the first display.
            loadFilterData();
            loadBlackListedHIP();
            loadNGCICcatalogue();
            loadMessiercatalogue();
            loadHIPcatalogue();
            // Calling these handlers with null arguments copies the current control values into
            // the globals once at start: the read-connections flag and the manual move step.
            chkReadConnectionsFromFile_Validated(null, null);
            txtManualMoveStep_TextChanged(null, null);

            // Controls the designer leaves unwired.
            btnPause.Click += btnPause_Click;
            btnAbort.Click += btnAbort_Click;
            btnManualFocus.Click += btnManualFocus_Click;
            pcbSIMBADSearch.Click += PcbSIMBADSearch_Click;
            nudGain.ValueChanged += NudGain_ValueChanged;
            nudBinning.ValueChanged += NudBinning_ValueChanged;
            pcbStopManualExposure.Click += PcbStopManualExposure_Click;
            // The checkbox only writes the flag. ReceiveRemoteMessage also sets
            // FASTSession.HardAbort directly, and that does not change the checkbox.
            chkHardAbort.CheckedChanged += (s, e) => FASTSession.HardAbort = chkHardAbort.Checked;
            txtSessionName.Validated += TxtSessionName_Validated;
            txtSessionPath.Validated += TxtSessionPath_Validated;
            // A new line gets a 1×1 placeholder bitmap in column 0 and "Target" in column 1. Its
            // done cell is set to false, and then UpdateCellBehaviour applies the cell rules to
            // that row.
            btnAddLine.Click += (s, e) => { var r = dgvSession.Rows[dgvSession.Rows.Add(new Bitmap(1, 1), "Target")]; r.Cells["clnDone"].Value = false; UpdateCellBehaviour(dgvSession, r, true); };   // not done yet: the grid rebuilt after a flip shows the rows not done
            // CurrentRow is null when no row is current, for example in an empty grid. In that
            // case the click does nothing.
            btnRemoveLine.Click += (s, e) => { if (dgvSession.CurrentRow != null) dgvSession.Rows.Remove(dgvSession.CurrentRow); };
            // The session's exit conditions: FASTConditionsGrid is the expanded grid of the shield button beside the action grid.
            pcbExpandActionGrid.Click += (s, e) => new FASTConditionsGrid().ShowDialog(this);
            // Only an edit in column 1, the column a new line sets to "Target", re-applies the
            // cell rules to the edited row.
            dgvSession.CellEndEdit += (s, e) => { if (e.ColumnIndex == 1) UpdateCellBehaviour(dgvSession, dgvSession.Rows[e.RowIndex], true); };
            // The form and fastpsPictureBox2 share the title's move handler. Their mouse-down
            // handlers record _dragstart, so a drag started on them moves the window too.
            MouseMove += lblTitle_MouseMove;
            fastpsPictureBox2.MouseMove += lblTitle_MouseMove;
            pcbRunActions.Click += PcbRunActions_Click;
            pcbShowCurrentSessionProgress.Click += pcbShowCurrentSessionProgress_Click;
            pcbFindInSimbaAndComputeTransitTime.Click += PcbFindInSimbaAndComputeTransitTime_Click;
            pcbFASTExpandedTargetData.Click += PcbFASTExpandedTargetData_Click;
            cmbOSFilter.SelectedIndexChanged += CmbOSFilter_SelectedIndexChanged;
            txtSessionPath.DoubleClick += txtSessionPath_DoubleClick;

            // The background loops update the window through Invoke, so they start once it is shown.
            Shown += (s, e) =>
            {
                // Each loop gets its own background thread through startThread. Their Thread
                // objects are not kept, while the two loops below are stored in FASTThreads so
                // other code can reach them.
                foreach (ThreadStart loop in new ThreadStart[] { savelogs, checkforsessionrunning, checkthreads, checkmemoryandCPU, checkForLimits,
                    updateinstantradec, updateLST, updateCurrentTime, checkSessionExitCodes, updateAltitudeGraph, checkForHangExtended, checkDriveSpace,
                    checkForFeatureActivation, checkIfRDARestartIsRequired, checkForRemoteActions, sendLogDataToClient, checkConnectionToClientStatus,
                    performSessionKill, getFocuserTemperature, checkIfSessionReschedulingIsNeeded, retrieveCurrentFOVSurveyImage })
                    startThread(loop);
                FASTThreads.CheckForMeridianFlip = startThread(checkformeridianflip);
                FASTThreads.CheckDevicesStatus = startThread(checkdevicesstatus);
            };
        }

        /// <summary>
        /// Runs Job on a background thread. An exception that leaves it is traced, so one failing loop does not end the program.
        /// </summary>
        private Thread startThread(ThreadStart Job)
        {
            // The wrapper traces any exception that escapes the job, and the thread then ends;
            // nothing restarts the loop. IsBackground means these threads do not keep the process
            // alive.
            Thread t = new Thread(() => { try { Job(); } catch (Exception ex) { Tools.WriteTrace(ex, TraceFile, FASTTrace.WriteTraceFile); } }) { IsBackground = true };
            t.Start();
            return t;
        }

        /// <summary>
        /// A hidden list box for a log with timestamps; the log menu shows it in place of its log.
        /// </summary>
        private ListBox addLogTwin(DrawItemEventHandler DrawItem)
        {
            // The twin matches the log's font and shares its context menu. Owner drawing hands
            // each line to the DrawItem handler passed in.
            ListBox twin = new ListBox { Font = lsbLog.Font, BackColor = Color.Black, ForeColor = Color.Moccasin, BorderStyle = BorderStyle.None, DrawMode = DrawMode.OwnerDrawFixed, HorizontalScrollbar = true, Visible = false, ContextMenuStrip = cmsChangeLogDetails };
            twin.DrawItem += DrawItem;
            // Added hidden to the form's own controls. showLogsWithTimestamp later gives it the
            // log's bounds.
            Controls.Add(twin);
            return twin;
        }

        private void TsmShowLogWithTimestampToolStripMenuItem_Click(object sender, EventArgs e) => showLogsWithTimestamp(true);

        private void TsmShowLogWithoutTimestampToolStripMenuItem_Click(object sender, EventArgs e) => showLogsWithTimestamp(false);

        private void showLogsWithTimestamp(bool Show)
        {
            // Each twin takes its log's current bounds every time, so it covers the log even if
            // the log has moved. BringToFront puts the shown twin above the log.
            foreach (var (log, twin) in new (ListBox, ListBox)[] { (lsbLog, MainLogListBoxWithTimestamp), (lsbFASTAutoGuidingLog, AutoguidingLogListBoxWithTimestamp) })
            {
                twin.Bounds = log.Bounds;
                twin.Visible = Show;
                log.Visible = !Show;
                twin.BringToFront();
            }
        }

        #region Remote logs

        private void writeremotelog(string log, bool update, bool FromRemote = false) => writeremotelistbox(lsbRemoteLog, log, update);

        private void writeremoteautoguidinglog(string log, bool update, bool FromRemote = false) => writeremotelistbox(lsbRemoteAutoguidingLog, log, update);

        /// <summary>
        /// Lines received from the remote FAST, as writelog writes the main log: update appends to the last line.
        /// </summary>
        private void writeremotelistbox(ListBox Log, string log, bool update)
        {
            // Remote lines arrive on the communication thread. Invoke runs the same method again
            // on the UI thread, and the sender waits until the line is added.
            if (InvokeRequired)
            {
                Invoke(new Action<ListBox, string, bool>(writeremotelistbox), Log, log, update);
                return;
            }
            // An update with lines present is appended to the last line: "> Slewing" followed by
            // an update of " done" gives "> Slewing done". An update to an empty list becomes a
            // new line.
            if (update && Log.Items.Count > 0)
                Log.Items[Log.Items.Count - 1] = Log.Items[Log.Items.Count - 1] + log;
            else
            {
                Log.Items.Add(log);
                // Only a new line adds an entry (the current ListboxColor) to LogColors. An
                // appended update adds none.
                LogColors.Add(ListboxColor);
            }
            // Selecting the last line scrolls the list so the newest line is visible.
            Log.SelectedIndex = Log.Items.Count - 1;
        }

        // The two remote logs lie on each other: a double click brings the other one up.
        private void LsbRemoteLog_DoubleClick(object sender, EventArgs e) => lsbRemoteAutoguidingLog.BringToFront();

        private void LsbRemoteAutoguidingLog_DoubleClick(object sender, EventArgs e) => lsbRemoteLog.BringToFront();

        #endregion

        #region Remote client

        private void TsbStartServer_Click(object sender, EventArgs e)
        {
            // The value returned by StartServer is discarded, so the click returns at once and no
            // outcome is logged here.
            writelog($"> Starting the server on port {FASTCommunications.ListeningPort}", false);
            _ = FASTCommunications.CommunicationObject.StartServer();
        }

        private void TsbConnectToServer_Click(object sender, EventArgs e)
        {
            writelog($"> Connecting to the server {FASTCommunications.ServerAddress}:{FASTCommunications.ConnectingPort}...", false);
            // The second writelog has update set to true, so "OK" or the failure text is appended
            // to the "> Connecting..." line above it.
            writelog(FASTCommunications.CommunicationObject.ConnectToServer() ? "OK" : $"Failed --> {FASTCommunications.CommunicationObject.ErrorMessage}", true);
        }

        /// <summary>
        /// While disabled, checkConnectionToClientStatus neither pings the server nor reconnects.
        /// </summary>
        private void TsbEnableDisableConnectionToClient_Click(object sender, EventArgs e)
        {
            FASTCommunications.EnableConnectionToServer = !FASTCommunications.EnableConnectionToServer;
            tsbEnableDisableConnectionToClient.BackgroundImage = FASTCommunications.EnableConnectionToServer ? Properties.Resources.flag_green : Properties.Resources.flag_red;
            // Turning the link off also drops the current connection. Turning it on does not
            // connect here.
            if (!FASTCommunications.EnableConnectionToServer) FASTCommunications.CommunicationObject.DisconnectFromServer();
        }

        /// <summary>
        /// As FASTRemoteAction: nothing is sent while sending actions is not allowed.
        /// </summary>
        private void sendRemoteAction(string Action)
        {
            // When sending is not allowed, the action is dropped without any message.
            if (FASTCommunications.AllowSendActionsToClient) FASTCommunications.CommunicationObject.SendMessage(Action);
        }

        /// <summary>
        /// A line from FASTCommunication: the client's actions (AC,...) are carried out, the server's status (sendLogDataToClient) fills the remote data.
        /// </summary>
        public void ReceiveRemoteMessage(string Message)
        {
            // Action lines are split on commas, so "AC,ABORT,HARD" gives ac = AC, ABORT, HARD.
            string[] ac = Message.Split(',');
            // Status lines are split on the first space. "D0003 12:34:56;" gives code "D0003" and
            // value "12:34:56": Substring skips the space and TrimEnd removes trailing semicolons.
            // A message with no space is all code, with an empty value.
            string code = Message.Split(' ')[0], value = Message.Length > code.Length ? Message.Substring(code.Length + 1).TrimEnd(';') : "";
            if (ac[0] == "AC") writelog($"> Remote action received: {Message}", false);
            // Park and warm-up run on the receiving thread before the Invoke, so the window is not
            // blocked while they work. For warm-up, only a failure is logged.
            if (Message == "AC,PARK") writelog(Automation.TelescopePark() ? "> Parking successfully done" : $"> Parking failed: {Automation.ErrorMessage}", false);
            if (Message == "AC,WARMUP" && !Automation.CameraWarmUp(!FASTOptics.InterfaceMaximDL)) writelog($"> Warming up failed: {Automation.ErrorMessage}", false);
            // Everything else runs on the UI thread, because it touches controls or calls click
            // handlers that do. The receiving thread waits until this block finishes.
            Invoke(new Action(() =>
            {
                if (ac[0] == "AC" && ac[1] == "OPEN")
                {
                    // The path is validated before the name so FASTSession has both before
                    // tsbLoadSession_Click runs. Its null EventArgs skips the file dialog and
                    // loads SessionPath\SessionName.fastsession, unless a multi-session is set.
                    txtSessionName.Text = ac[2];
                    txtSessionPath.Text = ac[3];
                    TxtSessionPath_Validated(txtSessionPath, null);
                    TxtSessionName_Validated(txtSessionName, null);
                    tsbLoadSession_Click(tsbLoadSession, null);
                }
                if (Message == "AC,EXECUTESESSION") tsbExecuteSession_Click(tsbExecuteSession, null);
                // The abort kind is stored before btnAbort_Click runs. Any third field other than
                // "HARD", such as "SOFT", gives a soft abort.
                if (ac[0] == "AC" && ac[1] == "ABORT") { FASTSession.HardAbort = ac[2] == "HARD"; btnAbort_Click(btnAbort, null); }
                // nudTemperature is set first, so tsbCooling_Click works with the received target
                // temperature.
                if (ac[0] == "AC" && ac[1] == "COOLING") { nudTemperature.Value = Convert.ToDecimal(ac[2].FASTReplaceDecSep()); tsbCooling_Click(tsbCooling, new FeedbackEventArgs { SourceCall = "SkipMessage" }); }
                if (Message == "AC,FASTAGSTART") TsbFASTAutoGuidingStart_Click(tsbFASTAutoGuidingStart, null);
                if (Message == "AC,FASTAGCALIBRATION") TsbFASTAutoGuidingCalibration_Click(tsbFASTAutoGuidingCalibration, null);
                // TRANSMISSIONSTART clears both remote logs before the server sends its lines
                // again.
                if (code == "TRANSMISSIONSTART") { lsbRemoteLog.Items.Clear(); lsbRemoteAutoguidingLog.Items.Clear(); }
                if (code == "MAINLOG") writeremotelog(value, false, true);
                if (code == "GUIDINGLOG") writeremoteautoguidinglog(value, false, true);
                // The base64 text is decoded into a MemoryStream that is left open, as
                // Image.FromStream needs its stream for the life of the image.
                if (code == "IMAGE") RemoteGuideStarImage = Image.FromStream(new MemoryStream(Convert.FromBase64String(value)));
                // D0004 carries its sign as the first character: "+45:12:30" gives sign "+" and
                // DEC "45:12:30".
                if (code == "D0004") { RemoteDECSign = value.Substring(0, 1); RemoteCurrentDEC = value.Substring(1); }
                // The remaining status codes are looked up in this table. A code not in it,
                // including the first word of an AC line, gives null, so set?.Invoke does nothing.
                Action<string> set = new Dictionary<string, Action<string>> {
                    { "D0001", v => RemoteTTT = v }, { "D0002", v => RemoteLST = v }, { "D0003", v => RemoteCurrentRA = v }, { "D0005", v => RemoteCurrentAltitude = v },
                    { "D0006", v => RemoteCurrentTime = v }, { "D0007", v => RemoteRARMS = v }, { "D0008", v => RemoteDECRMS = v }, { "D0009", v => RemoteCameraTemperature = v },
                    { "D0010", v => RemoteCameraCoolerUsage = v }, { "D0011", v => RemoteLASTFWHM = v }, { "D0012", v => RemoteCurrentExpoure = v }, { "D0013", v => RemoteSessionStatus = v },
                    { "D0014", v => RemoteGuideStarFlux = v }, { "D0016", v => RemoteRemainingImages = v }, { "D0017", v => RemoteTracking = v }, { "D0018", v => RemoteFilter = v },
                    { "D0019", v => RemotePierSide = v }, { "D0020", v => RemoteExternalTemperature = v } }.TryGetValue(code, out var s) ? s : null;
                set?.Invoke(value);
            }));
        }

        /// <summary>
        /// Each remote button sends one fixed action line, which ReceiveRemoteMessage matches on
        /// the other FAST.
        /// </summary>
        private void PcbRemotePark_Click(object sender, EventArgs e) => sendRemoteAction("AC,PARK");

        private void BtnRemoteWarmup_Click(object sender, EventArgs e) => sendRemoteAction("AC,WARMUP");

        private void BtnRemoteExecuteSession_Click(object sender, EventArgs e) => sendRemoteAction("AC,EXECUTESESSION");

        /// <summary>
        /// The temperature text is sent as typed; the receiving side converts it with
        /// FASTReplaceDecSep before using it.
        /// </summary>
        private void BtnRemoteCooling_Click(object sender, EventArgs e) => sendRemoteAction($"AC,COOLING,{txtRemoteCoolerTargetTemperture.Text}");

        private void BtnRemoteFASTAutoguidindStart_Click(object sender, EventArgs e) => sendRemoteAction("AC,FASTAGSTART");

        private void BtnRemoteFASTAutoguidingCalibration_Click(object sender, EventArgs e) => sendRemoteAction("AC,FASTAGCALIBRATION");

        private void BtnRemoteOpenSession_Click(object sender, EventArgs e)
        {
            if (txtRemoteSessionName.Text == "" || txtRemoteSessionPath.Text == "")
            {
                MessageBox.Show("Session name and path can't be empty", "FAST", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // Name and path travel as the third and fourth comma fields, which the receiver reads
            // as ac[2] and ac[3].
            sendRemoteAction($"AC,OPEN,{txtRemoteSessionName.Text},{txtRemoteSessionPath.Text}");
        }

        // The remote abort asks its kind from the menu of the button.
        private void BtnRemoteAbort_Click(object sender, EventArgs e) => cmsFASTRemoteAbortType.Show(btnRemoteAbort, 0, btnRemoteAbort.Height);

        /// <summary>
        /// The receiver sets a hard abort only for "HARD", so SOFT leaves FASTSession.HardAbort
        /// false.
        /// </summary>
        private void TsmSoftAbort_Click(object sender, EventArgs e) => sendRemoteAction("AC,ABORT,SOFT");

        private void TsmHardAbort_Click(object sender, EventArgs e) => sendRemoteAction("AC,ABORT,HARD");

        private void BtnRemoteAlwaysOnTop_Click(object sender, EventArgs e)
        {
            TopMost = !TopMost;
            btnRemoteAlwaysOnTop.BackgroundImage = TopMost ? Properties.Resources.flag_green : Properties.Resources.flag_red;
        }

        /// <summary>
        /// Only the remote data stays on the form (with the title, icon and close box); a second click shows again what was hidden.
        /// </summary>
        private void BtnShowOnlyRemoteData_Click(object sender, EventArgs e)
        {
            // The assignment flips the flag and then tests its new value. On showing only remote
            // data, the list is rebuilt from the form's top-level controls that are visible, whose
            // name lacks "Remote", and that are not the title, icon or close box.
            if (ShowOnlyRemoteData = !ShowOnlyRemoteData)
                _hiddenforremotedata = Controls.Cast<Control>().Where(c => c.Visible && !c.Name.Contains("Remote") && c != lblTitle && c != pcbIcon && c != pcbClose).ToList();
            // Controls inside a container are not listed themselves; they follow their parent.
            _hiddenforremotedata.ForEach(c => c.Visible = !ShowOnlyRemoteData);
        }

        #endregion

        #region Window

        // The window has no border: dragging the title, the icon or the background moves it.
        private void lblTitle_MouseDown(object sender, MouseEventArgs e) => _dragstart = e.Location;

        private void lblTitle_MouseMove(object sender, MouseEventArgs e)
        {
            // e.X and e.Y are relative to the control under the mouse, and so is _dragstart, so
            // the window moves by the mouse's offset. Pressing at (10,5) and moving to (30,8)
            // moves the window 20 right and 3 down.
            if (e.Button == MouseButtons.Left) Location = new Point(Left + e.X - _dragstart.X, Top + e.Y - _dragstart.Y);
        }

        private void pcbIcon_MouseDown(object sender, MouseEventArgs e) => lblTitle_MouseDown(sender, e);

        private void pcbIcon_MouseMove(object sender, MouseEventArgs e) => lblTitle_MouseMove(sender, e);

        private void FASTMain_MouseDown(object sender, MouseEventArgs e) => lblTitle_MouseDown(sender, e);

        private void FastpsPictureBox2_MouseDown(object sender, MouseEventArgs e) => lblTitle_MouseDown(sender, e);

        private void FASTMain_Move(object sender, EventArgs e)
        {
        }

        private void FASTMain_Paint(object sender, PaintEventArgs e)
        {
        }

        private void PcbFormMinimize_Click(object sender, EventArgs e) => WindowState = FormWindowState.Minimized;

        /// <summary>
        /// A call from code (reloadProcedures) closes without asking. The session thread is not a background thread, hence Exit.
        /// </summary>
        private void pcbClose_Click(object sender, EventArgs e)
        {
            // A null EventArgs closes without the question. Parking, when configured and the mount
            // is connected, runs before the exit, and its result is not checked.
            if (e != null && MessageBox.Show("Closing FAST?", "FAST", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No) return;
            if (FASTOptics.ParkAtClose && Automation.TelescopeConnected) Automation.TelescopePark();
            // Environment.Exit ends the process with every thread, foreground ones included.
            Environment.Exit(0);
        }

        /// <summary>
        /// The shortcuts of the session buttons (CTRL+E, CTRL+O, CTRL+S); CTRL+C and CTRL+A copy from the focused log.
        /// </summary>
        private void FASTMain_KeyDown(object sender, KeyEventArgs e)
        {
            // Without CTRL nothing happens. E, O and S take priority even when a list box has
            // focus, and any other CTRL key on a focused list box goes to LsbAstrometry_KeyDown.
            if (!e.Control) return;
            if (e.KeyCode == Keys.E) tsbExecuteSession.PerformClick();
            else if (e.KeyCode == Keys.O) tsbLoadSession.PerformClick();
            else if (e.KeyCode == Keys.S) tsbSaveSession.PerformClick();
            else if (ActiveControl is ListBox) LsbAstrometry_KeyDown(ActiveControl, e);
        }

        /// <summary>
        /// A drag over the log is handled like a drag over the form.
        /// </summary>
        private void lsbLog_DragEnter(object sender, DragEventArgs e) => FASTMain_DragEnter(sender, e);

        // A right click selects the line under the mouse, for the log menu and for CTRL+C.
        private void lsbLog_MouseDown(object sender, MouseEventArgs e)
        {
            // Clicking below the last line gives ListBox.NoMatches (-1), which clears the
            // selection.
            if (e.Button == MouseButtons.Right) lsbLog.SelectedIndex = lsbLog.IndexFromPoint(e.Location);
        }

        /// <summary>
        /// Sample i is drawn at x = Width − i·dx, so index 0 (the newest) is on the right edge.
        /// With a width of 200 and 101 points, dx is 2 and sample 50 lands at x = 100. DrawLines
        /// needs at least two points.
        /// </summary>
        private void pcbMEMCPUGraph_Paint(object sender, PaintEventArgs e)
        {
            // Newest sample on the right: CPU in %, memory against its peak.
            float dx = (float)pcbMEMCPUGraph.Width / (MAXCPUMEMPOINTS - 1), h = pcbMEMCPUGraph.Height;
            // Memory is scaled to the largest sample kept. The floor of 1 avoids dividing by zero
            // while the buffer still holds only its initial zeros.
            double maxmem = Math.Max(1, _MemUsage.Max());
            // CPU is drawn against a fixed 100 %: 25 % on an 80-pixel-high box is drawn at y = 60.
            e.Graphics.DrawLines(Pens.Orange, _CPUUsage.Select((v, i) => new PointF(pcbMEMCPUGraph.Width - i * dx, h - (float)(v * h / 100))).ToArray());
            e.Graphics.DrawLines(Pens.LimeGreen, _MemUsage.Select((v, i) => new PointF(pcbMEMCPUGraph.Width - i * dx, h - (float)(v * h / maxmem))).ToArray());
        }

        #endregion

        #region Target and focus coordinates

        /// <summary>
        /// The RA/DEC fields of target and focus take digits only; any change, entering or leaving reads them back into FASTOptics.
        /// </summary>
        private void coordinateField(object sender, EventArgs e)
        {
            // On a key press, only digits and control keys such as backspace get through; Handled
            // = true drops any other key. Enter, Leave and TextChanged all re-read the fields
            // through updateTargetFocusRADEC.
            if (e is KeyPressEventArgs k) k.Handled = !char.IsDigit(k.KeyChar) && !char.IsControl(k.KeyChar);
            else updateTargetFocusRADEC();
        }

        private void TxtRATargetHH_Enter(object sender, EventArgs e) => coordinateField(sender, e);
        private void TxtRATargetHH_KeyPress(object sender, KeyPressEventArgs e) => coordinateField(sender, e);
        private void TxtRATargetHH_Leave(object sender, EventArgs e) => coordinateField(sender, e);
        private void TxtRATargetHH_TextChanged(object sender, EventArgs e) => coordinateField(sender, e);
        private void TxtRATargetMM_Enter(object sender, EventArgs e) => coordinateField(sender, e);
        private void TxtRATargetMM_KeyPress(object sender, KeyPressEventArgs e) => coordinateField(sender, e);
        private void TxtRATargetMM_Leave(object sender, EventArgs e) => coordinateField(sender, e);
        private void TxtRATargetMM_TextChanged(object sender, EventArgs e) => coordinateField(sender, e);
        private void TxtRATargetSS_Enter(object sender, EventArgs e) => coordinateField(sender, e);
        private void TxtRATargetSS_KeyPress(object sender, KeyPressEventArgs e) => coordinateField(sender, e);
        private void TxtRATargetSS_Leave(object sender, EventArgs e) => coordinateField(sender, e);
        private void TxtRATargetSS_TextChanged(object sender, EventArgs e) => coordinateField(sender, e);
        private void TxtDECTargetDD_Enter(object sender, EventArgs e) => coordinateField(sender, e);
        private void TxtDECTargetDD_KeyPress(object sender, KeyPressEventArgs e) => coordinateField(sender, e);
        private void TxtDECTargetDD_Leave(object sender, EventArgs e) => coordinateField(sender, e);
        private void TxtDECTargetDD_TextChanged(object sender, EventArgs e) => coordinateField(sender, e);
        private void TxtDECTargetMM_Enter(object sender, EventArgs e) => coordinateField(sender, e);
        private void TxtDECTargetMM_KeyPress(object sender, KeyPressEventArgs e) => coordinateField(sender, e);
        private void TxtDECTargetMM_Leave(object sender, EventArgs e) => coordinateField(sender, e);
        private void TxtDECTargetMM_TextChanged(object sender, EventArgs e) => coordinateField(sender, e);
        private void TxtDECTargetSS_Enter(object sender, EventArgs e) => coordinateField(sender, e);
        private void TxtDECTargetSS_KeyPress(object sender, KeyPressEventArgs e) => coordinateField(sender, e);
        private void TxtDECTargetSS_Leave(object sender, EventArgs e) => coordinateField(sender, e);
        private void TxtDECTargetSS_TextChanged(object sender, EventArgs e) => coordinateField(sender, e);
        private void TxtDECTargetSign_TextChanged(object sender, EventArgs e) => coordinateField(sender, e);
        /// <summary>
        /// Any text other than "N", including an empty box, becomes "N". The change fires
        /// TextChanged, which updates the coordinates.
        /// </summary>
        private void TxtDECTargetSign_DoubleClick(object sender, EventArgs e) => txtDECTargetSign.Text = txtDECTargetSign.Text == "N" ? "S" : "N";
        private void TxtRAFocusHH_Enter(object sender, EventArgs e) => coordinateField(sender, e);
        private void TxtRAFocusHH_KeyPress(object sender, KeyPressEventArgs e) => coordinateField(sender, e);
        private void TxtRAFocusHH_Leave(object sender, EventArgs e) => coordinateField(sender, e);
        private void TxtRAFocusHH_TextChanged(object sender, EventArgs e) => coordinateField(sender, e);
        private void TxtRAFocusMM_Enter(object sender, EventArgs e) => coordinateField(sender, e);
        private void TxtRAFocusMM_KeyPress(object sender, KeyPressEventArgs e) => coordinateField(sender, e);
        private void TxtRAFocusMM_Leave(object sender, EventArgs e) => coordinateField(sender, e);
        private void TxtRAFocusMM_TextChanged(object sender, EventArgs e) => coordinateField(sender, e);
        private void TxtRAFocusSS_Enter(object sender, EventArgs e) => coordinateField(sender, e);
        private void TxtRAFocusSS_KeyPress(object sender, KeyPressEventArgs e) => coordinateField(sender, e);
        private void TxtRAFocusSS_Leave(object sender, EventArgs e) => coordinateField(sender, e);
        private void TxtRAFocusSS_TextChanged(object sender, EventArgs e) => coordinateField(sender, e);
        private void TxtDECFocusDD_Enter(object sender, EventArgs e) => coordinateField(sender, e);
        private void TxtDECFocusDD_KeyPress(object sender, KeyPressEventArgs e) => coordinateField(sender, e);
        private void TxtDECFocusDD_Leave(object sender, EventArgs e) => coordinateField(sender, e);
        private void TxtDECFocusDD_TextChanged(object sender, EventArgs e) => coordinateField(sender, e);
        private void TxtDECFocusMM_Enter(object sender, EventArgs e) => coordinateField(sender, e);
        private void TxtDECFocusMM_KeyPress(object sender, KeyPressEventArgs e) => coordinateField(sender, e);
        private void TxtDECFocusMM_Leave(object sender, EventArgs e) => coordinateField(sender, e);
        private void TxtDECFocusMM_TextChanged(object sender, EventArgs e) => coordinateField(sender, e);
        private void TxtDECFocusSS_Enter(object sender, EventArgs e) => coordinateField(sender, e);
        private void TxtDECFocusSS_KeyPress(object sender, KeyPressEventArgs e) => coordinateField(sender, e);
        private void TxtDECFocusSS_Leave(object sender, EventArgs e) => coordinateField(sender, e);
        private void TxtDECFocusSS_TextChanged(object sender, EventArgs e) => coordinateField(sender, e);
        private void TxtDECFocusSign_TextChanged(object sender, EventArgs e) => coordinateField(sender, e);
        private void TxtDECFocusSign_DoubleClick(object sender, EventArgs e) => txtDECFocusSign.Text = txtDECFocusSign.Text == "N" ? "S" : "N";

        // The catalogue chosen beside the target box.
        private void BtnTargetGetFromPS_Click(object sender, EventArgs e)
        {
            // When neither NGC/IC nor Messier is checked, the Hipparcos catalogue is used.
            if (rdbNGCIC.Checked) btnNGCICCatalogue_Click(sender, e);
            else if (rdbMessier.Checked) btnMessierCatalogue_Click(sender, e);
            else btnHipparcosCatalogueTarget_Click(sender, e);
        }

        #endregion

        #region Session

        /// <summary>
        /// Validated fires only when focus leaves the box, so code that sets the text (such as
        /// ReceiveRemoteMessage) calls these handlers itself.
        /// </summary>
        private void TxtSessionName_Validated(object sender, EventArgs e) => FASTSession.SessionName = txtSessionName.Text;

        private void TxtSessionPath_Validated(object sender, EventArgs e) => FASTSession.SessionPath = txtSessionPath.Text;

        private void txtSessionPath_DoubleClick(object sender, EventArgs e)
        {
            FolderBrowserDialog fbd = new FolderBrowserDialog { SelectedPath = txtSessionPath.Text };
            // The chosen folder is written to FASTSession directly, because setting the text does
            // not raise Validated.
            if (fbd.ShowDialog() == DialogResult.OK) txtSessionPath.Text = FASTSession.SessionPath = fbd.SelectedPath;
        }

        private void tsbExecuteSession_Click(object sender, EventArgs e)
        {
            // Each click starts a new session thread and replaces the reference in
            // FASTThreads.Session. pcbClose_Click relies on Environment.Exit because this thread
            // is not a background thread.
            FASTThreads.Session = new Thread(executesession);
            FASTThreads.Session.Start();
        }

        /// <summary>
        /// A click asks for the file. Calls from code (scripts, schedules, recovery) load the scheduled session, or the one
        /// named by SessionPath and SessionName.
        /// </summary>
        private void tsbLoadSession_Click(object sender, EventArgs e)
        {
            // During a schedule (MultiSession), the file is the one executescheduling stored in
            // _multisessioname. Otherwise it is built from SessionPath and SessionName.
            string file = FASTSession.MultiSession ? _multisessioname : $@"{FASTSession.SessionPath}\{FASTSession.SessionName}.fastsession";
            // A user click brings a real EventArgs and gets the dialog; cancelling it leaves
            // everything unchanged.
            if (e != null && !(e is FeedbackEventArgs))
            {
                OpenFileDialog ofd = new OpenFileDialog { Filter = "FAST session|*.fastsession" };
                if (ofd.ShowDialog() != DialogResult.OK) return;
                file = ofd.FileName;
            }
            loadSession(file);
        }

        /// <summary>
        /// Writes the &lt;Project&gt; that loadSession reads. A click asks for the file; a call from code saves to SessionPath\SessionName.
        /// </summary>
        private void tsbSaveSession_Click(object sender, EventArgs e)
        {
            string file = $@"{FASTSession.SessionPath}\{FASTSession.SessionName}.fastsession";
            if (!(e is FeedbackEventArgs))
            {
                // Unlike loading, a null EventArgs still shows the dialog here; only a
                // FeedbackEventArgs skips it.
                SaveFileDialog sfd = new SaveFileDialog { Filter = "FAST session|*.fastsession", FileName = txtSessionName.Text };
                if (sfd.ShowDialog() != DialogResult.OK) return;
                file = sfd.FileName;
                // The chosen file sets the path and name in both the boxes and FASTSession, so
                // later saves from code go to the same file: C:\Obs\M31.fastsession gives path
                // C:\Obs and name M31.
                txtSessionPath.Text = FASTSession.SessionPath = Path.GetDirectoryName(file);
                txtSessionName.Text = FASTSession.SessionName = Path.GetFileNameWithoutExtension(file);
            }
            // The Project root holds the coordinate fields, session path and name, temperature,
            // focus star magnitude, calibration path, nine blur matrix elements, an Action element
            // with one Row per grid row, and a Condition element with one child per exit
            // condition. Each Row has attributes C1, C2 and so on, skipping column 0 (the image)
            // and 7 (done). Column 9 is written as True or False. DateTime cells are written as
            // year;month;day;hour;minute;second with no padding, and null cells become empty text.
            XElement project = new XElement("Project");
            // The element names come from the control names: txtRATargetHH becomes TargetRAHH and
            // txtDECFocusSign becomes FocusDECSign ($2 is Target or Focus, $1 is RA or DEC).
            foreach (Control c in new Control[] { txtRATargetHH, txtRATargetMM, txtRATargetSS, txtDECTargetDD, txtDECTargetMM, txtDECTargetSS, txtDECTargetSign,
                txtRAFocusHH, txtRAFocusMM, txtRAFocusSS, txtDECFocusDD, txtDECFocusMM, txtDECFocusSS, txtDECFocusSign })
                project.Add(new XElement(Regex.Replace(c.Name, "txt(RA|DEC)(Target|Focus)", "$2$1"), c.Text));
            // A null calibration path is written as an empty element.
            project.Add(new XElement("SessionPath", txtSessionPath.Text), new XElement("SessionName", txtSessionName.Text), new XElement("Temperature", nudTemperature.Value),
                new XElement("FocusStarMag", FASTSession.FocusStarMagnitude), new XElement("CalibrationFilePath", FASTAutoGuiding.CalibrationFilePath ?? ""));
            // i / 3 is the matrix row and i % 3 the column, so i = 5 writes BM12 from
            // BlurMatrix[1, 2].
            for (int i = 0; i < 9; i++) project.Add(new XElement($"BM{i / 3}{i % 3}", FASTAutoGuiding.BlurMatrix[i / 3, i % 3]));
            // One element per row; its attributes fill the columns from 1 on, column 7 (done) left out.
            project.Add(new XElement("Action", dgvSession.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).Select(r => new XElement("Row",
                r.Cells.Cast<DataGridViewCell>().Where(c => c.ColumnIndex != 0 && c.ColumnIndex != 7).Select(c => new XAttribute($"C{c.ColumnIndex}",
                    c.ColumnIndex == 9 ? (Convert.ToString(c.Value).ToLower() == "true").ToString() : c.Value is DateTime d ? $"{d.Year};{d.Month};{d.Day};{d.Hour};{d.Minute};{d.Second}" : Convert.ToString(c.Value)))))));
            project.Add(new XElement("Condition", FASTSession.Conditions.Select(c => new XElement("Condition", new XAttribute("Action", c.Action), new XAttribute("Condition", c.Condition),
                new XAttribute("Operator", c.Operator), new XAttribute("AdditionalValue", c.AdditionalValue), new XAttribute("Value", c.Value)))));
            // Save overwrites any existing file at that path.
            project.Save(file);
        }

        /// <summary>
        /// One row per session of the schedule: its file, start and end.
        /// </summary>
        private void tsbMultiScheduling_Click(object sender, EventArgs e)
        {
            // The three columns are plain text columns that the user can edit and add rows to.
            // Start and end are shown using their default text form.
            DataGridView grid = new DataGridView { Dock = DockStyle.Fill, ColumnCount = 3 };
            grid.Columns[0].HeaderText = "Session file";
            grid.Columns[1].HeaderText = "Start";
            grid.Columns[2].HeaderText = "End";
            FASTScheduling.MultiSession.ForEach(s => grid.Rows.Add(s.ProjectPath, s.Start, s.End));
            Form form = new Form { Text = "Multi sessions", Size = new Size(700, 300) };
            form.Controls.Add(grid);
            // The grid is read once the dialog closes, however it was closed.
            form.ShowDialog(this);
            try
            {
                // The whole list is replaced only after every row converts. An empty file cell or
                // an unreadable date throws and goes to the catch, which keeps the previous
                // schedule.
                FASTScheduling.MultiSession = grid.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).Select(r => new SchedulingClass { ProjectPath = r.Cells[0].Value.ToString(), Start = Convert.ToDateTime(r.Cells[1].Value), End = Convert.ToDateTime(r.Cells[2].Value) }).ToList();
                writelog($"> {FASTScheduling.MultiSession.Count} session(s) scheduled", false);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "FAST", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Unlike a single session, the schedule runs on a background thread from startThread.
        /// </summary>
        private void tsbExecuteScheduling_Click(object sender, EventArgs e) => startThread(executescheduling);

        // The action rows alone: while RunActions is set, executesession skips the session's setup, target rows and bookkeeping; its end clears it.
        private void PcbRunActions_Click(object sender, EventArgs e)
        {
            // The flag is set before the session thread starts, so executesession sees it from its
            // first step.
            FASTActions.RunActions = true;
            tsbExecuteSession_Click(sender, e);
        }

        // The frames taken so far by filter and duration, as updateSessionProgress counts them.
        private void pcbShowCurrentSessionProgress_Click(object sender, EventArgs e)
        {
            Form form = new Form { Text = "Session progress", Size = new Size(400, 200) };
            // Copy gives the grid a snapshot of the table, so the session can keep counting into
            // the original while the dialog is open.
            form.Controls.Add(new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, DataSource = FASTSession.SessionProgress.Copy() });
            form.ShowDialog(this);
        }

        /// <summary>
        /// The SIMBAD search of the object name, then the target's time to transit from the mount's sidereal time, as
        /// updateFocusTransitTime computes it (N/A without the mount).
        /// </summary>
        private void PcbFindInSimbaAndComputeTransitTime_Click(object sender, EventArgs e)
        {
            PcbSIMBADSearch_Click(sender, e);
            // The transit time is computed only when the search found the object.
            if (!FASTGlobals.FASTScripting.SimbadObjectFound) return;
            string ttt = "N/A";
            // SiderealTime in hours times 15 gives degrees for TimeToTransit, and its result is
            // read as hours: 2.5 is shown as 02:30:00. Any failure, for example with no mount
            // connected, leaves "N/A".
            try { ttt = TimeSpan.FromHours(FASTGlobals.Tools.TimeToTransit(Automation.Telescope.SiderealTime * 15, FASTOptics.RATarget)).ToString(@"hh\:mm\:ss"); }
            catch { }
            writelog($"> Time to transit of {txtSIMBADObjectName.Text}: {ttt}", false);
        }

        // The same expansion as the remote data's own button, whose tooltip it shares.
        private void PcbFASTExpandedTargetData_Click(object sender, EventArgs e) => BtnShowOnlyRemoteData_Click(sender, e);

        // The real-time field of view is fetched again at the new zoom.
        private void PcbSessionRealTimeFOVZoomIn_Click(object sender, EventArgs e) => zoomRealTimeFOV(2);

        /// <summary>
        /// Zoom factors multiply and are not bounded: starting at 1, zooming in twice gives 4, and
        /// zooming out then gives 2.
        /// </summary>
        private void PcbSessionRealTimeFOVZoomOut_Click(object sender, EventArgs e) => zoomRealTimeFOV(0.5);

        private void zoomRealTimeFOV(double Factor)
        {
            FASTSession.RealTimeFOVZoomFactor *= Factor;
            // The force flag makes the survey image fetch happen again at the new zoom.
            FASTSession.SessionRealTimeFOVFetchForce = true;
        }

        /// <summary>
        /// The camera frame on the survey image, which spans twice the longer sensor side divided by the zoom.
        /// </summary>
        private void PcbSessionRealTimeFOV_Paint(object sender, PaintEventArgs e)
        {
            if (pcbSessionRealTimeFOV.Image == null) return;
            // The box width stands for 2·max(Width, Height)/zoom sensor units. For a 400-pixel
            // box, zoom 1 and a 4000×3000 sensor, scale is 0.05 and the frame is 200×150 pixels;
            // at zoom 2 it is 400×300.
            double scale = pcbSessionRealTimeFOV.Width * FASTSession.RealTimeFOVZoomFactor / (2.0 * Math.Max(FASTOptics.Width, FASTOptics.Height));
            float w = (float)(FASTOptics.Width * scale), h = (float)(FASTOptics.Height * scale);
            // The frame is centred: with the 200×150 frame above in a 400-pixel-wide box, it
            // starts 100 pixels from the left.
            e.Graphics.DrawRectangle(Pens.Red, (pcbSessionRealTimeFOV.Width - w) / 2, (pcbSessionRealTimeFOV.Height - h) / 2, w, h);
        }

        #endregion

        #region Equipment

        /// <summary>
        /// As the button's "Connect all" / "Disconnect all": with any device connected (and after an abort) it disconnects the
        /// connected ones, otherwise it connects them all. Recovery always connects.
        /// </summary>
        private void tsbConnect_Click(object sender, EventArgs e)
        {
            // The source decides the direction. The same EventArgs is passed to each device
            // handler, so they also see where the call came from.
            string source = (e as FeedbackEventArgs)?.SourceCall;
            var devices = new (ToolStripItem, EventHandler)[] { (tsbConnectMount, tsbConnectMount_Click), (tsbConnectCamera, tsbConnectCamera_Click),
                (tsbConnectFocuser, tsbConnectFocuser_Click), (tsbConnectFilterWheel, TsbConnectFilterWheel_Click), (tsbConnectPHD2, tsbConnectPHD2_Click) };
            // && binds tighter than ||. toggled is ConnectedColor after an abort, or when not
            // recovering and any device is connected; then only the connected ones are clicked,
            // which disconnects them. Otherwise the disconnected ones are clicked and connect. For
            // example, with only the mount connected, a click disconnects just the mount; with
            // none connected, a click connects all five.
            Color toggled = source == "FromAbort" || source != "FromRecovery" && devices.Any(d => d.Item1.ForeColor == ConnectedColor) ? ConnectedColor : DisconnectedColor;
            foreach (var (button, click) in devices)
                if (button.ForeColor == toggled) click(button, e);
            // The connection check runs on its own thread after the buttons have been toggled.
            startThread(checkForConnectionStatus);
        }

        private void tsbConnectDome_Click(object sender, EventArgs e)
        {
            // The button colour is the dome's state; a connected dome is disconnected and the
            // handler ends.
            if (tsbConnectDome.ForeColor == ConnectedColor)
            {
                Automation.DisconnectASCOMDome();
                tsbConnectDome.ForeColor = DisconnectedColor;
                return;
            }
            string domefile = $@"{FASTMyDocumentsPath}\FAST\tmp\DomeID.fast";
            // The stored ID is read only when reading connections from file is enabled and the
            // file exists. Otherwise DomeID is set to the empty string before ConnectASCOMDome
            // runs. Trim removes a trailing newline from the file.
            DomeID = ReadConnectionsFromFile && File.Exists(domefile) ? File.ReadAllText(domefile).Trim() : "";
            // On failure the button keeps its disconnected colour, so the next click tries again.
            if (!Automation.ConnectASCOMDome())
            {
                writelog($"> Connection to dome failed: {Automation.ErrorMessage}", false);
                return;
            }
            tsbConnectDome.ForeColor = ConnectedColor;
            writelog("> Connection to dome succeeded", false);
            // The shutter watch outlives disconnections, so it starts once.
            if (_domeshutter == null) _domeshutter = startThread(checkDomeShutterStatusChange);
        }

        // The gain and the binning the manual exposures take (CameraExposeAndSave reads them).
        private void NudGain_ValueChanged(object sender, EventArgs e) => FASTOptics.Gain = (short)nudGain.Value;

        /// <summary>
        /// The casts drop any fraction of the spin box values; the gain must fit in a short.
        /// </summary>
        private void NudBinning_ValueChanged(object sender, EventArgs e) => FASTOptics.ManualExposureBinning = (int)nudBinning.Value;

        /// <summary>
        /// manualexposure ends on the flag once CameraExposeAndSave returns: an ASCOM camera stops and reads the frame out now,
        /// MaxIm DL's camera (whose abort would leave the wait for the frame waiting) exposes to the end.
        /// </summary>
        private void PcbStopManualExposure_Click(object sender, EventArgs e)
        {
            // The flag is raised before StopExposure so it is already set when the exposure call
            // returns. An exception from StopExposure is only traced.
            FASTSession.ManualExposureAbort = true;
            try { if (!FASTOptics.InterfaceMaximDL) Automation.ASCOMCamera.StopExposure(); }
            catch (Exception ex) { Tools.WriteTrace(ex, TraceFile, FASTTrace.WriteTraceFile); }
        }

        /// <summary>
        /// The constructor calls this once, so the flag matches the checkbox from the start.
        /// </summary>
        private void chkReadConnectionsFromFile_Validated(object sender, EventArgs e) => ReadConnectionsFromFile = chkReadConnectionsFromFile.Checked;

        private void TsbSetNewParkPosition_Click(object sender, EventArgs e)
        {
            // Answering No leaves the park position unchanged. A SetPark that throws is logged
            // with its message.
            if (MessageBox.Show("Setting the current mount position as park position?", "FAST", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No) return;
            try
            {
                Automation.Telescope.SetPark();
                writelog("> New park position set", false);
            }
            catch (Exception ex)
            {
                writelog($"> New park position failed: {ex.Message}", false);
            }
        }

        private void txtManualMoveStep_TextChanged(object sender, EventArgs e)
        {
            // Text that does not parse as a short (empty, letters, or beyond 32767) leaves the
            // previous step in place.
            if (short.TryParse(txtManualMoveStep.Text, out short step)) FASTAutofocus.ManualMoveStep = step;
        }

        /// <summary>
        /// On leaving the box, it is rewritten with the step actually in use, so rejected text is
        /// replaced.
        /// </summary>
        private void TxtManualMoveStep_Validated(object sender, EventArgs e) => txtManualMoveStep.Text = FASTAutofocus.ManualMoveStep.ToString();

        // The right-click menu of the update button downloads the setup of the chosen platform.
        private void Tsm64bit_Click(object sender, EventArgs e) => getFASTUpdate("x64");

        private void Tsm32bit_Click(object sender, EventArgs e) => getFASTUpdate("x86");

        private void getFASTUpdate(string Platform)
        {
            // The platform is appended to FASTVersion; the resulting string names both the
            // download target and the version passed to GetUpdates.
            string version = FASTVersion + Platform;
            writelog(Tools.GetUpdates($@"{FASTMyDocumentsPath}\FAST\FASTSetup{version}.rar", version) ? "> Update downloaded" : "> Failed to search for updates", false);
        }

        private void tsbEnableDisableAINetwork_Click(object sender, EventArgs e)
        {
            try
            {
                // Each click switches the network between loaded and null. If loading from
                // NetworkPath fails, it stays null and the log reports it as disabled.
                // tsbAstrometry_Click passes the current value to each new solver.
                Network = Network == null ? Recognition.NeuralNet.CNNFileManager.GetNetwork(NetworkPath) : null;
            }
            catch
            {
                Network = null;
            }
            writelog($"> AI network {(Network == null ? "disabled" : "enabled")}", false);
        }

        #endregion

        #region Plate solving and guiding

        private string chooseFITSFile()
        {
            OpenFileDialog ofd = new OpenFileDialog { Filter = @"FIT|*.fit|FITS|*.fits|FTS|*.fts" };
            // Returns null when the dialog is cancelled; both solver buttons then do nothing.
            return ofd.ShowDialog() == DialogResult.OK ? ofd.FileName : null;
        }

        /// <summary>
        /// FAST's own solver on a chosen file; its messages reach the astrometry log through CheckPlateSolveMessages.
        /// </summary>
        private void tsbAstrometry_Click(object sender, EventArgs e)
        {
            string file = chooseFITSFile();
            if (file == null) return;
            // Each click creates a new solver with the current network, peak saving, resolution
            // and catalogue path, writing its work image to tmp\tempsolve.tif.
            FASTPlateSolve.PlateSolve = new Tools.PlateSolve(Network, FASTPlateSolve.SavePeaks, $"{FASTMyDocumentsPath1}\\tmp\\tempsolve.tif", FASTPlateSolve.HiRes, FASTPlateSolve.G18CataloguePath);
            // The message loop starts before the solve thread so it is already running when the
            // solver reports.
            startThread(CheckPlateSolveMessages);
            FASTThreads.PlateSolve = startThread(() => PlateSolveThread(file));
        }

        private void PcbASTAPSolver_Click(object sender, EventArgs e)
        {
            string file = chooseFITSFile();
            // ASTAP runs on a background thread. On success, the plate centre is read from
            // FASTPlateSolve.PlateSolve and logged in degrees rounded to four decimals.
            if (file != null)
                startThread(() => writeastrometrylog(runASTAPSolver(file) ? $"> ASTAP solution: RA {Math.Round(FASTPlateSolve.PlateSolve.Astrometry.PlateCenter.RA, 4)}° DEC {Math.Round(FASTPlateSolve.PlateSolve.Astrometry.PlateCenter.DEC, 4)}°" : "> ASTAP: image not solved", false));
        }

        // Syncs the mount on the centre of the last solved plate.
        private void PcbSync_Click(object sender, EventArgs e)
        {
            // The null checks cover no solve yet, a solve with no astrometry, and no plate centre.
            // Sync takes RA in hours, so 150° is passed as 10.
            if (FASTPlateSolve.PlateSolve?.Astrometry?.PlateCenter == null)
                writelog("> No plate solve to sync with", false);
            else if (Automation.Sync(FASTPlateSolve.PlateSolve.Astrometry.PlateCenter.RA / 15, FASTPlateSolve.PlateSolve.Astrometry.PlateCenter.DEC))
                writelog("> Mount synced with the last plate solve", false);
            else
                writelog($"> Sync failed: {Automation.ErrorMessage}", false);
        }

        // A second click asks the running calibration to stop.
        private void TsbFASTAutoGuidingCalibration_Click(object sender, EventArgs e)
        {
            // A second click only raises the stop flag; the running calibration thread is the one
            // that checks it and ends.
            if (FASTAutoGuiding.CalibrationIsRunning) FASTAutoGuiding.StopAutoguidingCalibration = true;
            else startThread(autoGuidingCalibrationNewConcept);
        }

        private void TsbFASTAutoGuidingStart_Click(object sender, EventArgs e) => startAutoGuidingThread();

        // The RMS of the guide graph in pixels or in arcseconds.
        private void lblRMSRA_DoubleClick(object sender, EventArgs e)
        {
            // Both labels switch together; the DEC label's double click runs this same handler.
            FASTSession.ConvertRMSToArcsec = !FASTSession.ConvertRMSToArcsec;
            lblRMSRA.Text = FASTSession.ConvertRMSToArcsec ? "RMS RA (\")" : "RMS RA (px)";
            lblRMSDEC.Text = FASTSession.ConvertRMSToArcsec ? "RMS DEC (\")" : "RMS DEC (px)";
        }

        private void lblRMSDEC_DoubleClick(object sender, EventArgs e) => lblRMSRA_DoubleClick(sender, e);

        #endregion
    }
}
