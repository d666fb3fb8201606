// Focus jobs on the stand-in mount, camera and focuser (best focus 25000): V-curve, autofocus, HFD, jog, focus star.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using AF = FAST.FASTGlobals.FASTAutofocus;

namespace FAST.Tests
{
    /// <summary>
    /// The constructor connects only the devices that were off and slews to the test position, and
    /// Dispose disconnects exactly those devices. Tests therefore share whatever another class left
    /// connected.
    /// </summary>
    public class FocusTests : IDisposable
    {
        static int Focuser => FASTGlobals.Automation.ASCOMFocuser.Position;

        static readonly string[] devices = { "Mount", "Camera", "FilterWheel", "Focuser" };
        /// <summary>
        /// These are the devices this instance connected, so Dispose toggles only them back.
        /// </summary>
        readonly string[] connected;

        public FocusTests()
        {
            // A connect/disconnect another class started runs on its own thread: let it end before reading the buttons.
            App.WaitFor(App.DeviceThreadsIdle, 120);
            // A button showing DisconnectedColor marks a device this instance must connect.
            connected = devices.Where(d => App.Field<ToolStripItem>("tsbConnect" + d).ForeColor == FASTGlobals.DisconnectedColor).ToArray();
            App.Call("clearSession"); // rows left in the session grid make connecting the filter wheel ask before deleting them
            // Each connect method, for example connectFocuser, toggles its device. The same call
            // in Dispose disconnects it again.
            foreach (var d in connected) App.Call("connect" + d);
            // These are the same M13 coordinates the capture test uses.
            Assert.True(FASTGlobals.Automation.SlewToCoordinates(16.695, 36.46), FASTGlobals.Automation.ErrorMessage);
        }

        public void Dispose()
        {
            // Devices are disconnected in reverse order, so the focuser goes first and the mount
            // last.
            foreach (var d in Enumerable.Reverse(connected)) App.Call("connect" + d);
        }

        /// <summary>Answers the next message boxes the program shows, in order.</summary>
        static void Answer(params DialogResult[] answers) => new Thread(() =>
        {
            // Each answer waits up to 1200 × 100 ms = 120 s for a box and then moves on. The
            // thread runs in the background, so the UI thread can sit in its modal box and the
            // thread never keeps the process alive.
            foreach (var a in answers)
                for (int i = 0; i < 1200; i++)
                {
                    // Boxes are matched by the type name MessageBoxForm among open forms.
                    var box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm" && f.Visible);
                    // Setting DialogResult closes the modal box on its own thread. The 500 ms
                    // pause keeps the same closing box from taking the next answer.
                    if (box != null) { box.Invoke(new Action(() => box.DialogResult = a)); Thread.Sleep(500); break; }
                    Thread.Sleep(100);
                }
        }) { IsBackground = true }.Start();

        /// <summary>
        /// int.MaxValue asks for the whole log.
        /// </summary>
        static string Log() => App.Log(int.MaxValue);

        static void MoveTo(int position) { FASTGlobals.Automation.MoveFocuserAbsolute(position); }

        [Fact]
        public void VCurveIsWrittenAndAutofocusEndsNearBestFocus()
        {
            // At M57, from 600 steps inside: in M13's field the star the autofocus may pick 150 steps out has a brighter one 60 px off,
            // whose disc reaches its RoI once defocused
            Assert.True(FASTGlobals.Automation.SlewToCoordinates(18.893, 33.029), FASTGlobals.Automation.ErrorMessage);
            MoveTo(25100);
            // Files already in the history folder are counted first, so the check below can see a
            // new one.
            var before = Directory.Exists(AF.VCurveHistoryPath) ? Directory.GetFiles(AF.VCurveHistoryPath).Length : 0;
            // The first box the V-curve shows gets Yes, and the second gets No.
            Answer(DialogResult.Yes, DialogResult.No);
            App.Click("TsbVCurve_Click");
            // `?.IsAlive == false` is false while the thread is still null. The wait therefore
            // lasts until the thread has both started and ended.
            Assert.True(App.WaitFor(() => FASTGlobals.FASTThreads.VCurve?.IsAlive == false, 300), Log());
            Assert.True(Directory.Exists(AF.VCurveHistoryPath) && Directory.GetFiles(AF.VCurveHistoryPath).Length > before, Log());
            var fvc = Directory.GetFiles(AF.VCurveHistoryPath, "*.fvc").OrderBy(File.GetLastWriteTime).Last();
            Assert.True(File.ReadAllLines(fvc).Length > 10);
            // The V-curve must leave the focuser within 50 steps of 25000.
            Assert.InRange(Focuser, 24950, 25050);

            // The newest .fvc file becomes the V-curve that the autofocus reads.
            AF.VCurvePath = fvc;
            MoveTo(24400);
            Answer(DialogResult.OK);
            App.Click("tsbAutoFocus_Click");
            Assert.True(App.WaitFor(() => FASTGlobals.FASTThreads.AutoFocus?.IsAlive == false, 300), Log());
            // The autofocus must end within 100 steps of best focus.
            Assert.True(Math.Abs(Focuser - 25000) < 100, Log());

            // Stopping a running autofocus returns the focuser to where it started.
            MoveTo(24850);
            Answer(DialogResult.OK);
            App.Click("tsbAutoFocus_Click");
            // The test waits until the focuser has gone below 24800, so the autofocus is surely
            // moving when it is stopped.
            Assert.True(App.WaitFor(() => Focuser < 24800, 120), Log());
            // Yes confirms the stop.
            Answer(DialogResult.Yes);
            App.Click("PcbStopAutofocus_Click");
            // The focuser must return exactly to its start of 24850.
            Assert.True(App.WaitFor(() => !FASTGlobals.FASTThreads.AutoFocus.IsAlive && Focuser == 24850, 60), Log());
        }

        [Fact]
        public void JogMovesTheFocuserByTheManualStep()
        {
            MoveTo(25000);
            // With a step of 100, right moves 25000 → 25100 and left moves back to 25000.
            AF.ManualMoveStep = 100;
            App.Click("BtnMoveRight_Click");
            Assert.True(App.WaitFor(() => Focuser == 25100, 20));
            App.Click("BtnMoveLeft_Click");
            Assert.True(App.WaitFor(() => Focuser == 25000, 20));
        }

        [Fact]
        public void ManualFocusAssistantShowsFramesFromTheCamera()
        {
            App.Click("tsbManualFocusAssistant_Click");
            Form preview = null;
            Assert.True(App.WaitFor(() => (preview = Application.OpenForms.OfType<FASTPreviewForFocus>().FirstOrDefault()) != null
                && preview.Controls.OfType<Label>().Any(l => l.Text.Contains("HFD")), 60));
            // The preview is closed on its own thread.
            preview.Invoke(new Action(preview.Close));
        }

        [Fact]
        public void StarTooDimOrTooBrightIsAnAutofocusError()
        {
            MoveTo(25000);
            int min = AF.MinFlux, max = AF.MaxFlux;
            Directory.CreateDirectory(AF.PSFCSVHistoryPath);
            try
            {
                // With MinFlux at int.MaxValue no star is bright enough, which gives TOODIM. With
                // MaxFlux at 1 every star is too bright, which gives TOOBRIGHT.
                AF.MinFlux = int.MaxValue;
                Assert.False((bool)App.Call("settingcameraroi"));
                Assert.True(AF.Error == FASTGlobals.AutofocusError.TOODIM, Log());
                AF.MinFlux = min; AF.MaxFlux = 1;
                Assert.False((bool)App.Call("settingcameraroi"));
                Assert.True(AF.Error == FASTGlobals.AutofocusError.TOOBRIGHT, Log());
            }
            finally { AF.MinFlux = min; AF.MaxFlux = max; FASTGlobals.Automation.SetFullFrame(); }
        }

        [Fact]
        public void FocusStarIsChosenByMagnitudeAndPierSideAndTheBlacklistedIsSkipped()
        {
            // The lists are copied with ToList, so the copies survive the Clear below and can be
            // restored.
            var (data, black, dist) = (AF.FilterMagData.ToList(), AF.BlackListedHIPs.ToList(), AF.MaxFocusStarDistance);
            try
            {
                AF.FilterMagData.Clear(); AF.BlackListedHIPs.Clear(); AF.MaxFocusStarDistance = 180;
                AF.FilterMagData.Add(new AF.FilterMagDataClass { FilterName = "L", MagFrom = 2, MagTo = 3 });
                Assert.True((bool)App.Call("findFocusStarBasedOnFilterData", "L"), FASTGlobals.FASTException?.Message);
                string first = AF.CurrentHIPCode;
                // Blacklisting the first star forces the second search to choose a different one.
                AF.BlackListedHIPs.Add(first);
                Assert.True((bool)App.Call("findFocusStarBasedOnFilterData", "L"), FASTGlobals.FASTException?.Message);
                var star = FASTGlobals.FASTCatalogues.HIPCatalogue.Single(h => h.DSOname == AF.CurrentHIPCode);
                Assert.NotEqual(first, star.DSOname);
                Assert.InRange(star.Magnitude, 2, 3);
                double lst = FASTGlobals.Automation.Telescope.SiderealTime * 15;
                // CheckIfFlipped is given the sidereal time in degrees. The chosen star must fall
                // on the same pier side as the target.
                Assert.Equal(FASTGlobals.Tools.CheckIfFlipped(lst, FASTGlobals.FASTOptics.RATarget), FASTGlobals.Tools.CheckIfFlipped(lst, new FASTTools.Tools.RightAscensionHHMMSS(star.RAHH, star.RAMM, star.RASS).ToDouble()));
                // The focus fields must show the star's RA hours, DEC degrees and N or S. For
                // example, RA 5, DEC 7 and "+" give "0507N".
                Assert.Equal($"{star.RAHH:00}{star.DECDD:00}{(star.Sign == "+" ? "N" : "S")}", string.Concat(new[] { "txtRAFocusHH", "txtDECFocusDD", "txtDECFocusSign" }.Select(c => App.Field<Control>(c).Text)));
                AF.FilterMagData[0].MagFrom = 8; AF.FilterMagData[0].MagTo = 9;
                Assert.False((bool)App.Call("findFocusStarBasedOnFilterData", "L"));
                Assert.Contains("no HIPs found inside the mag. range", FASTGlobals.FASTException.Message);
            }
            finally { AF.FilterMagData.Clear(); AF.FilterMagData.AddRange(data); AF.BlackListedHIPs.Clear(); AF.BlackListedHIPs.AddRange(black); AF.MaxFocusStarDistance = dist; }
        }

        // Sought before an autofocus, with the focuser off best focus: M27 leads to HIP 95947, the slew there is plate solved
        [Fact]
        public void AutofindFocusStarSolvesAtTheHIPStarAndFindsOne()
        {
            MoveTo(24900);
            App.Form.Invoke(new Action(() => { foreach (var (c, v) in new[] { ("txtRATargetHH", "19"), ("txtRATargetMM", "59"), ("txtRATargetSS", "36"), ("txtDECTargetDD", "22"), ("txtDECTargetMM", "43"), ("txtDECTargetSS", "16"), ("txtDECTargetSign", "N") }) App.Field<Control>(c).Text = v; }));
            Answer(DialogResult.OK);
            App.Click("PcbAutoFindFocusStar_Click");
            Assert.True(App.WaitFor(() => FASTGlobals.FASTThreads.AutoFindFocusStar?.IsAlive == false, 300), Log());
            Assert.True(Log().Contains("Suitable nearby star found: HIP"), Log());
        }

        [Fact]
        public void AFStarDataIsSavedAndReadBack()
        {
            // Each file's text is saved, or null if the file is absent. The finally then rewrites
            // the file or deletes it.
            var files = new[] { AF.FILTERDATAFILENAME, AF.BLACKLISTFILENAME }.Select(f => (f, File.Exists(f) ? File.ReadAllText(f) : null)).ToArray();
            var (data, black) = (AF.FilterMagData.ToList(), AF.BlackListedHIPs.ToList());
            AF.FilterMagData.Clear();
            FASTAFStarData form = null;
            // This runs a private handler of the form by name on the form's thread, with the form
            // as sender.
            void On(string m) => form.Invoke(new Action(() => typeof(FASTAFStarData).GetMethod(m, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(form, new object[] { form, EventArgs.Empty })));
            try
            {
                // The blacklist file holds HIP codes separated by semicolons. Loading it gives the
                // two entries asserted next.
                File.WriteAllText(AF.BLACKLISTFILENAME, "HIP 677;HIP 746;" + Environment.NewLine);
                App.Call("loadBlackListedHIP");
                Assert.Equal(new[] { "HIP 677", "HIP 746" }, AF.BlackListedHIPs);
                App.Form.Invoke(new Action(() => { form = new FASTAFStarData(); form.Show(); }));
                On("BtnAddLine_Click");
                // Cells 2–6 get MagFrom 2.5, MagTo 4, TargetExposure 3, tolerance 0.2 and
                // HFDForAFReRun 6.5, in the order of the tuple checked below.
                form.Invoke(new Action(() => { var r = form.ActionGrid.Rows[0]; for (int c = 2; c < 7; c++) r.Cells[c].Value = new[] { "2.5", "4", "3", "0.2", "6.5" }[c - 2]; }));
                On("PcbCommitAndClose_Click");
                var d = AF.FilterMagData.Single();
                var map = FASTGlobals.DgvFilterMapping.Rows[0].Cells;
                // FilterID and FilterName are taken from row 0 of the filter mapping grid.
                Assert.Equal((Convert.ToInt16(map[0].Value).ToString(), map[1].Value.ToString(), 2.5, 4.0, 3.0, 0.2, 6.5), (d.FilterID, d.FilterName, d.MagFrom, d.MagTo, d.TargetExposure, d.TargetExposureTolerance, d.HFDForAFReRun));
                // A new form is opened because committing closed the first one.
                App.Form.Invoke(new Action(() => { form = new FASTAFStarData(); form.Show(); }));
                Answer(DialogResult.Yes);
                // Clearing with Yes empties the list and deletes the blacklist file.
                On("btnClearBacklist_Click");
                Assert.Empty(AF.BlackListedHIPs);
                Assert.False(File.Exists(AF.BLACKLISTFILENAME));
                form.Invoke(new Action(form.Close));
            }
            finally
            {
                foreach (var (f, text) in files) if (text == null) File.Delete(f); else File.WriteAllText(f, text);
                AF.FilterMagData.Clear(); AF.FilterMagData.AddRange(data); AF.BlackListedHIPs.Clear(); AF.BlackListedHIPs.AddRange(black);
            }
        }

        [Fact]
        public void HFDOfAFrameFindsAStar()
        {
            MoveTo(25000);
            FASTGlobals.Automation.SetFullFrame();
            var path = Path.Combine(Path.GetTempPath(), "k7_star.fit");
            Assert.True(FASTGlobals.Automation.CameraExposeAndSave(1, 1, 0, path, true, false, ""), FASTGlobals.Automation.ErrorMessage);
            // The private _testfilepath is set, so detectStarNew reads the frame just saved.
            typeof(FASTMain).GetField("_testfilepath", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(App.Form, path);
            var star = (FASTTools.Tools.PlateSolve.ImageHandler.ImagePixel)App.Call("detectStarNew", true);
            // Positive X and Y mean a star was found in the frame.
            Assert.True(star.X > 0 && star.Y > 0, Log());
        }
    }
}
