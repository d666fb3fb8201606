// Plate solving (FAST's solver through PlateSolveThread, the ASTAP stand-in), sync, and SIMBAD through the web stand-in.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using FASTStubs.Servers;
using Xunit;
using PS = FAST.FASTGlobals.FASTPlateSolve;

namespace FAST.Tests
{
    /// <summary>
    /// The class fixture starts the web server once for all tests here; the mount, camera and
    /// focuser are connected by the lazy field below and stay connected.
    /// </summary>
    public class PlateSolveTests : IClassFixture<PlateSolveTests.Web>
    {
        // M13 (16h41m41.6s +36°27'41"), where the stand-in catalogue has stars.
        const double RA = 16.6949, DEC = 36.4613;
        /// <summary>
        /// The lazy setup runs once and returns the shared Automation object. A failed assertion
        /// here is cached, so every later test that reads it fails too.
        /// </summary>
        static readonly Lazy<FASTAutomation.Automation> mount = new Lazy<FASTAutomation.Automation>(() =>
        {
            _ = App.Form;
            // The tmp folder must exist before a solve, because the plate-solve object below is
            // given a file path inside it.
            Directory.CreateDirectory(FASTGlobals.FASTMyDocumentsPath1 + "\\tmp"); // the installer's folders, where ASTAP and the plate-solve slew write
            var a = FASTGlobals.Automation;
            FASTGlobals.TelescopeID = "FAST.Simulator.Telescope";
            FASTGlobals.CameraID = "FAST.Simulator.Camera";
            FASTGlobals.FocuserID = "FAST.Simulator.Focuser";
            Assert.True(a.ConnectTelescope(true) && a.ConnectCamera(true), a.ErrorMessage);
            // The focuser is connected and moved to a fixed absolute position before any frame is
            // taken.
            Assert.True(a.ConnectASCOMFocuser() && a.MoveFocuserAbsolute(25000), a.ErrorMessage);
            Assert.True(a.SlewToCoordinates(RA, DEC), a.ErrorMessage);
            a.Tracking();
            return a;
        });

        // A frame of the stand-in camera where the mount points, with the header FAST writes (nothing in FAST fills FASTFITHeader yet).
        static string capture(string type)
        {
            var a = mount.Value;
            // The mount's RA is in hours and is multiplied by 15 to give degrees before
            // conversion: 16.6949 h becomes 250.42°.
            FASTGlobals.FASTFITHeader.RightAscensionHHMMSS = FASTGlobals.Tools.ConvertRAToHHMMSS(a.Telescope.RightAscension * 15);
            FASTGlobals.FASTFITHeader.DeclinationDDMMSS = FASTGlobals.Tools.ConvertDECToDDMMSS(a.Telescope.Declination);
            FASTGlobals.FASTFITHeader.FocalLength = FASTGlobals.FASTOptics.FocalLength;
            FASTGlobals.FASTFITHeader.PixelSizeX = FASTGlobals.FASTFITHeader.PixelSizeY = FASTGlobals.FASTOptics.PixelSize;
            // The file is named after the frame type in the temp folder, so each capture of the
            // same type overwrites the last one.
            var file = Path.Combine(Path.GetTempPath(), $"k8_{type}.fit");
            Assert.True(a.CameraExposeAndSave(2, type, 0, file, true, "L", 1), a.ErrorMessage);
            return file;
        }

        // As tsbAstrometry_Click, past the file dialog.
        static FASTTools.Tools.PlateSolve.AstrometricResults solve(string file)
        {
            // A new solver is built for each solve and takes SavePeaks at construction, so
            // SavePeaks must be set before solve is called.
            PS.PlateSolve = new FASTTools.Tools.PlateSolve(FASTGlobals.Network, PS.SavePeaks, FASTGlobals.FASTMyDocumentsPath1 + "\\tmp\\tempsolve.tif", PS.HiRes, PS.G18CataloguePath);
            // The message reader starts before the solve and must end within 5 s after it, so the
            // solve must close its own message stream.
            var log = new Thread(App.Form.CheckPlateSolveMessages) { IsBackground = true };
            log.Start();
            App.Form.PlateSolveThread(file);
            Assert.True(log.Join(5000));
            return PS.PlateSolve.Astrometry;
        }

        [Fact]
        public void CapturedFrameSolvesToTheMountPointingAndSyncAcceptsIt()
        {
            var before = mount.Value.Telescope.RightAscension;
            // SavePeaks is reset on the next line only when the solve returns normally.
            PS.SavePeaks = true;   // the solved-image view shows the peaks the solver drew
            var c = solve(capture("Light"));
            PS.SavePeaks = false;
            Assert.True(c.Solved, App.Log(30));
            Assert.Contains("Astrometry solved", App.Log(10));
            // PlateCenter.RA is in degrees; divided by 15 it becomes hours and must be within 0.01
            // h (36 s of time) of the mount's RA.
            Assert.InRange(c.PlateCenter.RA / 15, before - 0.01, before + 0.01);
            // BeginInvoke queues the click and returns, so the test thread can poll for the view
            // instead of waiting on the handler.
            App.Form.BeginInvoke(new Action(() => App.Click("PcbShowSolvedImage_Click")));   // the solved-image view
            // The view counts as shown once a visible FASTSolvedImage holds an image in its single
            // PictureBox.
            Assert.True(App.WaitFor(() => (bool)App.Form.Invoke(new Func<bool>(() => Application.OpenForms.OfType<FASTSolvedImage>().Any(f => f.Visible && f.Controls.OfType<PictureBox>().Single().Image != null))), 10));
            App.Form.Invoke(new Action(() => Application.OpenForms.OfType<FASTSolvedImage>().ToList().ForEach(f => f.Close())));
            App.Click("PcbSync_Click");
            // After the sync, the mount must report the plate centre, compared to three decimals.
            Assert.Equal(Math.Round(c.PlateCenter.RA / 15, 3), Math.Round(mount.Value.Telescope.RightAscension, 3));
            Assert.Equal(Math.Round(c.PlateCenter.DEC, 3), Math.Round(mount.Value.Telescope.Declination, 3));
        }

        [Fact]
        public void SlewWithPlateSolveSyncsOutThePointingError()
        {
            var a = mount.Value;
            // The RA offset is in hours and the DEC offset in degrees.
            Assert.True(a.Sync(RA + 0.01, DEC - 0.05), a.ErrorMessage); // a mount off by 9' and 3'
            PS.PlateSolveOnSlew = true;
            // on its own thread, as PcbSlewToTarget_Click runs it
            var slew = new Thread(() => typeof(FASTMain).GetMethod("slewing", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(App.Form, new object[] { RA, DEC, true })) { IsBackground = true };
            // The slew, with its solve-and-sync passes, must finish within 120 s, or the last log
            // lines are shown.
            try { slew.Start(); Assert.True(slew.Join(120000), App.Log(20)); }
            // a closing message ends the solve-message watchers the slew left waiting (foreground threads)
            finally { PS.PlateSolveOnSlew = false; PS.Messages.Add(new FASTTools.Tools.PlateSolve.MessageStruct { Message = "", SolveStep = -1 }); }
            Assert.Contains("Slewing succeeded", App.Log(3));
            // The final solve must land within 0.002 h (7.2 s of time) of the target, and so must
            // the mount.
            Assert.InRange(FASTGlobals.FASTSession.Astrometry.PlateCenter.RA / 15, RA - 0.002, RA + 0.002);
            Assert.InRange(a.Telescope.RightAscension, RA - 0.002, RA + 0.002);
        }

        [Fact]
        public void FrameWithoutStarsIsNotSolved()
        {
            // the header of a captured frame over an empty sky: bias and noise
            var file = capture("Light");
            // FITS files keep their header in 2880-byte blocks, so the bytes from 2880 on are
            // pixel data. Each 16-bit big-endian sample gets a fixed high byte and a random low
            // byte below 64, giving a flat frame with slight noise.
            var b = File.ReadAllBytes(file);
            // The seed of 1 gives the same noise on every run.
            var r = new Random(1);
            for (int i = 2880; i < b.Length; i += 2) { b[i] = 0x82; b[i + 1] = (byte)r.Next(64); }
            File.WriteAllBytes(file, b);
            // NotEqual(true, …) passes whether solve returns null or a result that is not solved.
            Assert.NotEqual(true, solve(file)?.Solved);
            Assert.Contains("too few stars", App.Log(5));
        }

        [Fact]
        public void AstapStandInSolvesTheFrame()
        {
            var file = capture("Light");
            // runASTAPSolver returns a bool and leaves its result in the shared PlateSolve object,
            // which the next line reads.
            Assert.True((bool)App.Call("runASTAPSolver", file));
            Assert.InRange(PS.PlateSolve.Astrometry.PlateCenter.DEC, DEC - 0.1, DEC + 0.1);
        }

        // The web stand-in the tests' App.config points SIMBAD and hips2fits at; one already listening there (another test's or process's) serves as well.
        public class Web : IDisposable
        {
            /// <summary>
            /// This flag is cleared when the port is already taken, so Dispose stops only a server
            /// this fixture started.
            /// </summary>
            readonly bool started = true;
            public Web() { try { WebServer.Start(8080); } catch (System.Net.Sockets.SocketException) { started = false; } }
            public void Dispose() { if (started) WebServer.Stop(); }
        }

        [Fact]
        public void SimbadFillsTheTargetAndReportsUnknownNames()
        {
            FASTGlobals.FASTScripting.ScriptActionRunning = true; // no message boxes, as in scripts
            try
            {
                // Each tuple gives the seven target fields joined together. The unknown name
                // expects the same values as the Sirius search before it, so a failed search must
                // leave the fields unchanged.
                foreach (var (name, ra, dec) in new[] { ("M31", "004244", "411608N"), ("NGC 1055", "024145", "002635N"), ("Sirius", "064509", "164258S"), ("NoSuchThing", "064509", "164258S") })
                {
                    App.Form.Invoke(new Action(() => App.Field<TextBox>("txtSIMBADObjectName").Text = name));
                    App.Click("PcbSIMBADSearch_Click");
                    Assert.Equal(name != "NoSuchThing", FASTGlobals.FASTScripting.SimbadObjectFound);
                    Assert.Equal(ra + dec, string.Concat(new[] { "txtRATargetHH", "txtRATargetMM", "txtRATargetSS", "txtDECTargetDD", "txtDECTargetMM", "txtDECTargetSS", "txtDECTargetSign" }.Select(t => App.Field<Control>(t).Text)));
                }
            }
            finally { FASTGlobals.FASTScripting.ScriptActionRunning = false; }
        }

        [Fact]
        public void SimbadSearchWithTransitTimeLogsTheTargetsTimeToTransit()
        {
            _ = mount.Value;   // the time to transit reads the mount's sidereal time
            FASTGlobals.FASTScripting.ScriptActionRunning = true;
            try
            {
                App.Form.Invoke(new Action(() => App.Field<TextBox>("txtSIMBADObjectName").Text = "M13"));
                App.Click("PcbFindInSimbaAndComputeTransitTime_Click");
            }
            finally { FASTGlobals.FASTScripting.ScriptActionRunning = false; }
            // The log line must read 01 hours to transit.
            Assert.Contains("> Time to transit of M13: 01:", App.Log(1));   // two hours east at the start of the run
        }

        /// <summary>
        /// The seven target fields are read on the UI thread and joined, for example "004244" +
        /// "411608N".
        /// </summary>
        static string Target() => (string)App.Form.Invoke(new Func<string>(() => string.Concat(new[] { "txtRATargetHH", "txtRATargetMM", "txtRATargetSS", "txtDECTargetDD", "txtDECTargetMM", "txtDECTargetSS", "txtDECTargetSign" }.Select(t => App.Field<Control>(t).Text))));

        [Fact]
        public void CatalogueChoiceAndADraggedMosaicFrameFillTheTarget()
        {
            App.Form.Invoke(new Action(() => App.Field<RadioButton>("rdbMessier").Checked = true));
            // The click is queued so the test thread stays free to find and drive the catalogue
            // form it opens.
            App.Form.BeginInvoke(new Action(() => App.Call("BtnTargetGetFromPS_Click", App.Form, EventArgs.Empty)));
            Form f = null;
            // The wait also assigns the visible catalogue form to f, which the next step uses.
            Assert.True(App.WaitFor(() => (f = (Form)App.Form.Invoke(new Func<Form>(() => Application.OpenForms.OfType<FASTDSOCatalogue>().FirstOrDefault(x => x.Visible)))) != null, 10));
            f.Invoke(new Action(() =>
            {
                var grid = f.Controls.OfType<DataGridView>().Single();
                // The M8 row is selected and the form's only button clicked, all inside Invoke
                // because the form belongs to the UI thread.
                grid.CurrentCell = grid.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells[0].Value == "M8").Cells[0];
                f.Controls.OfType<Button>().Single().PerformClick();
            }));
            Assert.True(App.WaitFor(() => Target() == "180337242312S", 10), Target());
            // a frame dragged from the mosaic builder
            var fov = new FASTMosaicBuilder.FOV { RA = new FASTTools.Tools.RightAscensionHHMMSS(5, 34, 31.9), DEC = new FASTTools.Tools.DeclinationDDMMSS(22, 0, 52, 1) };
            // Only DragEnter is called, and it alone must fill the target. RA 5h34m31.9s shows as
            // "053431", and a DEC of 22°0'52" with sign argument 1 shows as "220052N".
            App.Call("FASTMain_DragEnter", App.Form, new DragEventArgs(new DataObject(fov), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.None));
            Assert.Equal("053431220052N", Target());
        }

        [Fact]
        public void MosaicBuilderShowsTheSurveyImageOfAnObject()
        {
            App.Click("TsbMosaicBuilder_Click");
            var f = (Form)App.Form.Invoke(new Func<Form>(() => Application.OpenForms.Cast<Form>().Last(x => x is FASTMosaicBuilder)));
            // The builder's controls are private fields, so they are read through reflection on
            // the open form.
            T c<T>(string n) => (T)typeof(FASTMosaicBuilder).GetField(n, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(f);
            f.Invoke(new Action(() => { c<TextBox>("txtObject").Text = "M13"; c<Button>("btnGet").PerformClick(); }));
            // The survey image must arrive within 30 after Get is clicked.
            Assert.True(App.WaitFor(() => c<PictureBox>("pcbSurvey").Image != null, 30));
            f.Invoke(new Action(f.Close));
        }
    }
}
