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
    public class FocusTests : IDisposable
    {
        static int Focuser => FASTGlobals.Automation.ASCOMFocuser.Position;

        static readonly string[] devices = { "Mount", "Camera", "FilterWheel", "Focuser" };
        readonly string[] connected;

        public FocusTests()
        {
            connected = devices.Where(d => App.Field<ToolStripItem>("tsbConnect" + d).ForeColor == FASTGlobals.DisconnectedColor).ToArray();
            foreach (var d in connected) App.Call("connect" + d);
            Assert.True(FASTGlobals.Automation.SlewToCoordinates(16.695, 36.46), FASTGlobals.Automation.ErrorMessage);
        }

        public void Dispose()
        {
            foreach (var d in Enumerable.Reverse(connected)) App.Call("connect" + d);
        }

        /// <summary>Answers the next message boxes the program shows, in order.</summary>
        static void Answer(params DialogResult[] answers) => new Thread(() =>
        {
            foreach (var a in answers)
                for (int i = 0; i < 1200; i++)
                {
                    var box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm" && f.Visible);
                    if (box != null) { box.Invoke(new Action(() => box.DialogResult = a)); Thread.Sleep(500); break; }
                    Thread.Sleep(100);
                }
        }) { IsBackground = true }.Start();

        static string Log() => string.Join("\n", (App.Form.Invoke(new Func<object>(() => App.Field<ListBox>("lsbLog").Items.Cast<object>().ToArray())) as object[]).Select(o => o.ToString()));

        static void MoveTo(int position) { FASTGlobals.Automation.MoveFocuserAbsolute(position); }

        [Fact]
        public void VCurveIsWrittenAndAutofocusEndsNearBestFocus()
        {
            MoveTo(25100);
            var before = Directory.Exists(AF.VCurveHistoryPath) ? Directory.GetFiles(AF.VCurveHistoryPath).Length : 0;
            Answer(DialogResult.Yes, DialogResult.No);
            App.Click("TsbVCurve_Click");
            Assert.True(App.WaitFor(() => FASTGlobals.FASTThreads.VCurve?.IsAlive == false, 300), Log());
            Assert.True(Directory.Exists(AF.VCurveHistoryPath) && Directory.GetFiles(AF.VCurveHistoryPath).Length > before, Log());
            var fvc = Directory.GetFiles(AF.VCurveHistoryPath, "*.fvc").OrderBy(File.GetLastWriteTime).Last();
            Assert.True(File.ReadAllLines(fvc).Length > 10);
            Assert.InRange(Focuser, 24950, 25050);

            AF.VCurvePath = fvc;
            MoveTo(24850);
            Answer(DialogResult.OK);
            App.Click("tsbAutoFocus_Click");
            Assert.True(App.WaitFor(() => FASTGlobals.FASTThreads.AutoFocus?.IsAlive == false, 300), Log());
            Assert.True(Math.Abs(Focuser - 25000) < 100, Log());

            // Stopping a running autofocus returns the focuser to where it started.
            MoveTo(24850);
            Answer(DialogResult.OK);
            App.Click("tsbAutoFocus_Click");
            Assert.True(App.WaitFor(() => Focuser < 24800, 120), Log());
            Answer(DialogResult.Yes);
            App.Click("PcbStopAutofocus_Click");
            Assert.True(App.WaitFor(() => !FASTGlobals.FASTThreads.AutoFocus.IsAlive && Focuser == 24850, 60), Log());
        }

        [Fact]
        public void JogMovesTheFocuserByTheManualStep()
        {
            MoveTo(25000);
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
        public void HFDOfAFrameFindsAStar()
        {
            MoveTo(25000);
            FASTGlobals.Automation.SetFullFrame();
            var path = Path.Combine(Path.GetTempPath(), "k7_star.fit");
            Assert.True(FASTGlobals.Automation.CameraExposeAndSave(1, 1, 0, path, true, false, ""), FASTGlobals.Automation.ErrorMessage);
            typeof(FASTMain).GetField("_testfilepath", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(App.Form, path);
            var star = (FASTTools.Tools.PlateSolve.ImageHandler.ImagePixel)App.Call("detectStarNew", true);
            Assert.True(star.X > 0 && star.Y > 0, Log());
        }
    }
}
