// Telegram and weather on the web stand-in, the remote server/client, file-drop actions and scripts.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using FASTStubs.Servers;
using Xunit;
using static FAST.FASTGlobals;
using TG = FAST.FASTGlobals.FASTTelegram;
using SC = FAST.FASTGlobals.FASTScripting;
using OW = FAST.FASTGlobals.OpenWeatherMapClass;

namespace FAST.Tests
{
    /// <summary>
    /// There is no fixture here: each test connects what it needs and puts it back. WithWeb and
    /// Devices hold that setup.
    /// </summary>
    public class RemoteTests
    {
        // The web stand-in, started here when no one serves 8080 and stopped after the test.
        static void WithWeb(Action test)
        {
            bool mine = false;
            // Any failure to start is taken to mean that another server already serves the port,
            // so mine stays false and the server is not stopped afterwards.
            try { WebServer.Start(); mine = true; } catch { }
            // Appending an empty string creates the Telegram log if it is missing, so later
            // ReadAllText calls never fail for lack of the file.
            File.AppendAllText(WebServer.TelegramLog, "");
            try { test(); } finally { if (mine) WebServer.Stop(); }
        }

        static bool Mount()
        {
            _ = App.Form;
            TelescopeID = "FAST.Simulator.Telescope";
            // The mount is connected only when it is not already, so repeated calls from several
            // tests are harmless.
            if (Automation.Telescope?.Connected != true) Assert.True(Automation.ConnectTelescope(true), Automation.ErrorMessage);
            return true;
        }

        // In a running session a device off line starts a recovery that rebuilds the grid: connects those off line, put back by the action returned.
        static Action Devices()
        {
            Assert.True(Mount());
            // The current driver objects are saved so that the returned action can put them back
            // exactly, even if the connects below replace them.
            var a = Automation; var before = (a.ASCOMCamera, a.ASCOMFocuser, a.ASCOMFilterWheel);
            (CameraID, FocuserID, FilterWheelID) = ("FAST.Simulator.Camera", "FAST.Simulator.Focuser", "FAST.Simulator.FilterWheel");
            // Each && short-circuits: a device already connected is not connected again, and its
            // flag stays false, so the returned action disconnects only what this call connected.
            bool cam = a.ASCOMCamera?.Connected != true && a.ConnectCamera(true), foc = a.ASCOMFocuser?.Connected != true && a.ConnectASCOMFocuser(), fw = a.ASCOMFilterWheel?.Connected != true && a.ConnectASCOMFilterWheel();
            return () =>
            {
                if (cam) a.DisconnectCamera(true); if (foc) a.DisconnectASCOMFocuser(); if (fw) a.DisconnectASCOMFilterWheel();
                (a.ASCOMCamera, a.ASCOMFocuser, a.ASCOMFilterWheel) = before;
            };
        }

        /// <summary>
        /// The delegate runs on the UI thread through Invoke, and its result is cast back. Callers
        /// return 0 when they have nothing to give.
        /// </summary>
        static T OnUI<T>(Func<T> f) => (T)App.Form.Invoke(f);

        [Fact]
        public void TelegramSendsOnlyMessagesOfTheChosenPriority()
        {
            WithWeb(() =>
            {
            // With CRITICAL chosen, the guider message below must be dropped and the critical one
            // sent to chat 42.
            TG.CanSendMessages = true; TG.TelegramChatID = "42"; TG.MessagePriority = TelegramMessagePriority.CRITICAL;
            Assert.True(TG.FASTTelegramObj.Connect(), TG.FASTTelegramObj.OutputMessage);
            try
            {
                TG.FASTTelegramObj.SendMessage("k10 guider", TelegramMessagePriority.GUIDERMESSAGES);
                TG.FASTTelegramObj.SendMessage("k10 critical", TelegramMessagePriority.CRITICAL);
                // The stand-in on 8080 may be another process's: what it received is read from its log.
                Assert.True(App.WaitFor(() => File.ReadAllText(WebServer.TelegramLog).Contains("sendMessage 42 k10 critical"), 20));
                // The extra second gives a wrongly sent guider message time to reach the log
                // before its absence is checked.
                Thread.Sleep(1000);
                Assert.DoesNotContain("sendMessage 42 k10 guider", File.ReadAllText(WebServer.TelegramLog));
            }
            finally { TG.FASTTelegramObj.Disconnect(); TG.CanSendMessages = false; }
            });
        }

        [Fact]
        public void ForecastRowSendsTheForecastAndWritesTheWeatherLog()
        {
            var putBack = Devices();
            FASTSession.ResumedFromFlip = false;
            // The session runs no slew: the mount, parked past the meridian by another test, is moved east so the meridian-flip watch does not restart it.
            Assert.True(Automation.SlewToCoordinates((Automation.Telescope.SiderealTime + 3) % 24, 89), Automation.ErrorMessage);
            string log = Directory.CreateDirectory($"{FASTMyDocumentsPath}\\FAST\\logs").FullName + "\\" + WeatherForecastsLogFileName;
            // The weather log is deleted first, so its existence later proves that this session
            // wrote it.
            File.Delete(log);
            var dgv = App.Field<DataGridView>("dgvSession");
            TG.CanSendMessages = true; TG.TelegramChatID = "43";
            OnUI(() =>
            {
                App.Field<Control>("txtSessionPath").Text = FASTSession.SessionPath = Path.GetTempPath();
                App.Field<Control>("txtSessionName").Text = FASTSession.SessionName = "k10";
                App.Field<Control>("txtDECTargetSign").Text = "N"; App.Field<Control>("txtDECTargetDD").Text = "89"; // always above the horizon
                // For example, a sidereal time of 22.7 gives (22 + 3) % 24 = 1 hour.
                App.Field<Control>("txtRATargetHH").Text = ((int)Automation.Telescope.SiderealTime + 3) % 24 + ""; // well east of the meridian: no flip, clear of the altitude limit
                App.Call("updateTargetFocusRADEC"); App.Call("clearSession");
                // A row with a 1×1 image and the "Get Forecasts" action becomes the session's only
                // work. The lambda returns the call's result so OnUI has a value to give back.
                return App.Call("UpdateCellBehaviour", dgv, dgv.Rows[dgv.Rows.Add(new System.Drawing.Bitmap(1, 1), "Get Forecasts")], true);
            });
            WithWeb(() =>
            {
                try
                {
                    App.Click("tsbExecuteSession_Click");
                    // The session must write the log and its thread must end within 120; otherwise
                    // the whole log is shown.
                    Assert.True(App.WaitFor(() => File.Exists(log) && !FASTThreads.Session.IsAlive, 120), App.Log(int.MaxValue));
                    Assert.Contains("*** HOURLY FORECAST UPDATED AT", File.ReadAllText(log));
                    var r = OW.UpdatedWeatherInfo;
                    // The reply must hold 48 hourly and 61 minutely entries, with the hourly times
                    // rising.
                    Assert.True(r.hourly.Count == 48 && r.minutely.Count == 61 && r.hourly[1].LocalTime > r.hourly[0].LocalTime);
                    Assert.Null(OW.OpenWeatherMapObject.ParseJson(""));
                    Assert.Contains("sendMessage 43 *** CLOUDS FORECASTED IN THE NEXT HOURS ***", File.ReadAllText(WebServer.TelegramLog));
                }
                finally
                {
                    // The finally disconnects Telegram, clears the session grid on the UI thread,
                    // and disconnects only the devices Devices connected.
                    TG.FASTTelegramObj.Disconnect(); TG.CanSendMessages = false; OnUI(() => App.Call("clearSession"));
                    putBack();
                }
            });
        }

        [Fact]
        public void ExpandTargetDataLeavesOnlyTheRemoteDataUntilItsOwnButtonBringsTheRestBack()
        {
            App.Click("PcbFASTExpandedTargetData_Click");
            // Expanding the target data hides the session group and leaves the remote data group
            // visible; the remote-data button brings the session group back.
            Assert.True(OnUI(() => App.Field<Control>("grbRemoteData").Visible && !App.Field<Control>("grbSession").Visible));
            App.Click("BtnShowOnlyRemoteData_Click");
            Assert.True(OnUI(() => App.Field<Control>("grbSession").Visible));
        }

        [Fact]
        public void ServerPushesStatusToClientAndCarriesOutRemotePark()
        {
            Assert.True(Mount());
            // The same port is used for listening and connecting, so the client reaches this
            // process's server.
            FASTCommunications.ListeningPort = FASTCommunications.ConnectingPort = 18050;
            FASTCommunications.ServerAddress = "127.0.0.1";
            FASTCommunications.AllowSendLogToClient = true;
            App.Click("TsbStartServer_Click");
            var client = new FASTCommunication.FASTCommunication();
            // ConnectToServer is retried until it succeeds, giving the server time to start
            // listening.
            Assert.True(App.WaitFor(() => client.ConnectToServer(), 10), client.ErrorMessage);
            try
            {
                var status = App.Field<Label>("lblRemoteSessionStatus");
                // The label must show the current session status and the remote log must hold
                // entries, which shows the server pushing status to the client.
                Assert.True(App.WaitFor(() => OnUI(() => status.Text == FASTSession.SessionStatus.ToString() && App.Field<ListBox>("lsbRemoteLog").Items.Count > 0), 30));
                Assert.True(client.SendMessage("AC,PARK"));
                Assert.True(App.WaitFor(() => Automation.Telescope.AtPark, 60));
                Assert.True(client.SendMessage("AC,ABORT,HARD"));
                Assert.True(App.WaitFor(() => FASTSession.Abort && FASTSession.HardAbortReceived, 10));
            }
            finally
            {
                // The mount is unparked and tracking turned back on, and the abort flags cleared,
                // so later tests find a usable mount.
                client.DisconnectFromServer(); Automation.Telescope.Unpark(); Automation.Telescope.Tracking = true;
                FASTSession.Abort = FASTSession.HardAbort = FASTSession.HardAbortReceived = false;
            }
        }

        [Fact]
        public void ScriptRunsItsCommandsInOrderAndStopsAtAnError()
        {
            _ = App.Form;
            var f = OnUI(() => { var s = new FASTScripting(); s.Show(); return s; });
            T Get<T>(string n) => (T)typeof(FASTScripting).GetField(n, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(f);
            try
            {
                // Lines run in order: the two conversions print "ra = " and "dec = ", the slew
                // sets the target, and the unknown command prints "Script error" and stops the
                // script. The two Pause lines never run, so there are exactly three output lines.
                OnUI(() => Get<TextBox>("txtScript").Text = "ra = FASTConvertRAToHHMMSS(82.5)\r\ndec = FASTConvertDECToDDMMSS(-22.25)\r\nSlewToCoordinates(ra, dec)\r\nNoSuchCommand(1)\r\nPause(x)\r\nPause(10)");
                OnUI(() => { Get<Button>("btnRun").PerformClick(); return 0; });
                Assert.True(App.WaitFor(() => OnUI(() => Get<TextBox>("txtOutput").Text.Contains("Script ended")), 30));
                Assert.Equal(3, SC.ScriptOutput.Count);
                Assert.StartsWith("ra = ", SC.ScriptOutput[0]);
                Assert.StartsWith("dec = ", SC.ScriptOutput[1]);
                Assert.Equal("Script error", SC.ScriptOutput[2]);
                // 82.5° / 15 = 5.5 h, so the target hour is "05", and the negative DEC gives the
                // sign "S".
                Assert.Equal("05", OnUI(() => App.Field<TextBox>("txtRATargetHH").Text));
                Assert.Equal("S", OnUI(() => App.Field<Control>("txtDECTargetSign").Text));
                // coordinates typed as text, south of the equator
                OnUI(() => Get<TextBox>("txtScript").Text = "SlewToCoordinates(\"05:30:00\", \"-10:30:00\")");
                OnUI(() => { Get<Button>("btnRun").PerformClick(); return 0; });
                Assert.True(App.WaitFor(() => OnUI(() => Get<TextBox>("txtOutput").Text.Contains("Script ended")), 30));
                Assert.DoesNotContain("Script error", SC.ScriptOutput);
                // "-10:30:00" typed as text gives 10 degrees, with its sign in the separate "S"
                // field.
                Assert.Equal("10", OnUI(() => App.Field<TextBox>("txtDECTargetDD").Text));
                Assert.Equal("S", OnUI(() => App.Field<Control>("txtDECTargetSign").Text));
            }
            finally { OnUI(() => { f.Close(); return 0; }); }
        }

        [Fact]
        public void UpdateSetupIsDownloadedFromTheUpdateSite()
        {
            WithWeb(() =>
            {
            var file = Path.Combine(Path.GetTempPath(), "k10setup.rar");
            // The update for the current version is downloaded and holds its version text; for an
            // unknown version the call returns false.
            Assert.True(FASTTools.Tools.GetUpdates(file, FASTVersion));
            Assert.Equal("FAST setup " + FASTVersion, File.ReadAllText(file));
            Assert.False(FASTTools.Tools.GetUpdates(file, "9.9.9.9"));
            });
        }

        [Fact]
        public void AINetworkIsLoadedAndDroppedByItsButton()
        {
            _ = App.Form;
            NetworkPath = Path.Combine(Path.GetTempPath(), "k10.cnn");
            // The button toggles: a valid file loads a network, a second click drops it, and the
            // malformed file below, with its last value missing, loads nothing.
            File.WriteAllText(NetworkPath, "2 # layers\n2 1\n0.5 1 -1\n");
            App.Click("tsbEnableDisableAINetwork_Click");
            Assert.NotNull(Network);
            App.Click("tsbEnableDisableAINetwork_Click");
            Assert.Null(Network);
            File.WriteAllText(NetworkPath, "2\n2 1\n0.5 1");
            App.Click("tsbEnableDisableAINetwork_Click");
            Assert.Null(Network);
        }

        [Fact]
        public void GuardianFilesTellTheSessionIsAliveAndWhatToRestart()
        {
            _ = App.Form;
            Directory.CreateDirectory(FASTMyDocumentsPath1);
            FASTSession.SessionPath = "/tmp/k10"; FASTSession.SessionName = "night";
            Assert.True((bool)App.Call("writeAliveFile"));
            Assert.True((bool)App.Call("writeSessionRunningFile"));
            // The restart file holds the session path and name joined with a backslash and the
            // .fastsession extension, even when the path uses forward slashes.
            Assert.Equal("/tmp/k10\\night.fastsession", File.ReadAllText($"{FASTMyDocumentsPath1}\\{FASTGuardian.FASTMustBeRestartedFilename}"));
            Assert.True(File.Exists($"{FASTMyDocumentsPath1}\\{FASTGuardian.FASTAliveFilename}") && File.Exists($"{FASTMyDocumentsPath1}\\{FASTGuardian.SessionIsActiveFilename}"));
            // Resetting variables with false removes the alive file.
            App.Call("variableReset", false);
            Assert.False(File.Exists($"{FASTMyDocumentsPath1}\\{FASTGuardian.FASTAliveFilename}"));
        }

        [Fact]
        public void DroppedFilesStopTrackingAndAddActionRows()
        {
            var putBack = Devices();   // an offline device in a running session starts the recovery, which rebuilds the grid
            var dgv = App.Field<DataGridView>("dgvSession");
            // The rows take the first filter of the session grid, filled from the filter mapping.
            int rows = OnUI(() => { var c = (DataGridViewComboBoxColumn)dgv.Columns[5]; if (c.Items.Count == 0) c.Items.Add("L"); return dgv.Rows.Count; });
            Automation.Telescope.Tracking = true;
            string dir = Directory.CreateDirectory($"{FASTMyDocumentsPath}\\FAST").FullName + "\\";
            File.WriteAllText(dir + "stoptracking.fast", "");
            File.WriteAllLines(dir + "actions.fast", new[] { "park", "dance", "WARM UP" });
            File.WriteAllText(dir + "restartRDA.fast", "");
            // The RDA process name matches no running process, which the restart check then acts
            // on.
            RDA.RDAProcessName = "k10-no-such-process"; RDA.RDAPath = "/bin/true";
            bool flipped = FASTSession.Flipped;   // so the meridian-flip watch leaves this session, which runs no rows, alone
            // The copy is merged back in finally, because the added rows also reach the session's
            // data table.
            var table = FASTSession.SessionDataTable.Copy();   // the rows reach the session's table too: put back for the next session
            FASTSession.EnableRemoteActions = FASTSession.SessionRunning = RDA.CheckIfRDARestartIsRequired = FASTSession.Flipped = true;
            try
            {
                // All three files must be consumed, that is deleted, within 30.
                Assert.True(App.WaitFor(() => new[] { "actions.fast", "stoptracking.fast", "restartRDA.fast" }.All(n => !File.Exists(dir + n)), 30));
                Assert.False(Automation.Telescope.Tracking);
                // "dance" is not an action, so it adds no row, and the names are normalised:
                // "park" becomes "Park" and "WARM UP" becomes "Warm up".
                Assert.Equal(new[] { "Park", "Warm up" }, OnUI(() => dgv.Rows.Cast<DataGridViewRow>().Skip(rows).Select(r => r.Cells[1].Value.ToString()).ToArray()));
            }
            finally
            {
                FASTSession.SessionRunning = RDA.CheckIfRDARestartIsRequired = false;
                FASTSession.Flipped = flipped;
                Automation.Telescope.Tracking = true;
                // The added rows are removed on the UI thread, from the first new index on, until
                // the count is back where it started.
                OnUI(() => { while (dgv.Rows.Count > rows) dgv.Rows.RemoveAt(rows); return 0; });
                FASTSession.SessionDataTable.Clear(); FASTSession.SessionDataTable.Merge(table);
                putBack();
            }
        }
    }
}
