// FAST's own guider and PHD2 guiding on the stand-in mount, guide camera and PHD2 server.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using AG = FAST.FASTGlobals.FASTAutoGuiding;
using Tools = FASTTools.Tools;

namespace FAST.Tests
{
    /// <summary>
    /// The tests share one mount-and-guide-camera setup through the lazy mount and one calibration
    /// through calibrated. Tests that need only the connection read mount.Value, and tests that
    /// need axis angles read calibrated.Value.
    /// </summary>
    public class GuidingTests : IClassFixture<GuidingTests.Devices>
    {
        /// <summary>
        /// This is set only when the mount setup clicked Connect itself. Dispose then disconnects
        /// only a mount the tests connected, and leaves one that was already connected alone.
        /// </summary>
        static bool clicked;

        // Disconnects, after the class, the guide camera and the mount the tests connected.
        public class Devices : IDisposable
        {
            /// <summary>
            /// If mount was never read, nothing was connected and there is nothing to undo.
            /// Otherwise the guide camera is released first, then the mount is disconnected by a
            /// second click, waiting up to 30 s.
            /// </summary>
            public void Dispose()
            {
                if (!mount.IsValueCreated) return;
                FASTGlobals.Automation.FASTGuidingCameraDisconnect();
                if (clicked) { App.Click("tsbConnectMount_Click"); App.WaitFor(() => !FASTGlobals.Automation.TelescopeConnected, 30); }
            }
        }

        /// <summary>
        /// Lazy&lt;T&gt; with the default thread-safety mode caches an exception from its factory.
        /// A failed assertion here therefore fails every later test that reads mount.Value with the
        /// same error, without retrying the connection. Reading App.Form first starts the program.
        /// </summary>
        static readonly Lazy<bool> mount = new Lazy<bool>(() =>
        {
            _ = App.Form;
            var a = FASTGlobals.Automation;
            FASTGlobals.TelescopeID = "FAST.Simulator.Telescope";
            FASTGlobals.GuidingCameraID = "FAST.Simulator.Camera";
            // The assignment inside the condition records whether this click happened, for
            // Dispose.
            if (clicked = !a.TelescopeConnected) App.Click("tsbConnectMount_Click");   // as a user connects it: starts the pier-side check
            Assert.True(App.WaitFor(() => a.TelescopeConnected && a.Telescope != null, 30), a.ErrorMessage);
            Assert.True(a.FASTGuidingCameraConnect(), a.ErrorMessage);
            // M13: many catalogue stars in the guide field
            Assert.True(a.SlewToCoordinates(16.695, 36.46), a.ErrorMessage);
            a.Tracking();
            // These guider settings are fixed for every test in the class.
            // InitializationWithNoStarInTheFluxRangeAdjustsAndFails changes MaxFlux and Exposure
            // and restores them.
            AG.Exposure = 1; AG.InitialExposureFactor = 1; AG.Binning = 1; AG.StarArea = 40; AG.MaxStars = 20; AG.CalibrationMinDistance = 10;
            AG.CalibrationImpulseDurationMS = 500; AG.MaxCalibrationStepsForRaisingError = 20; AG.MinFlux = 0; AG.MaxFlux = 60000000; AG.SigmaThreshold = 3;
            return true;
        });

        /// <summary>
        /// PHD2's connection state is read only from the colour of its toolbar button.
        /// </summary>
        static bool PHD2On() => App.Field<ToolStripButton>("tsbConnectPHD2").ForeColor == FASTGlobals.ConnectedColor;

        /// <summary>
        /// This reads the guiding log list box on the UI thread. The tests use it as the failure
        /// message.
        /// </summary>
        static string Log() => (string)App.Form.Invoke(new Func<string>(() => string.Join("\n", App.Field<ListBox>("lsbFASTAutoGuidingLog").Items.Cast<object>())));

        /// <summary>
        /// Calibration runs once, on first read. The result is true only when the call yields null
        /// and CalibrationFailed is unset.
        /// </summary>
        static readonly Lazy<bool> calibrated = new Lazy<bool>(() => mount.Value && App.Call("autoGuidingCalibrationNewConcept") == null && !AG.CalibrationFailed);

        [Fact]
        public void CalibrationYieldsTheMountAxisAnglesAndWritesItsFile()
        {
            Assert.True(calibrated.Value, Log());
            // stand-in: RA pulses at 0.5x sidereal * cos(dec), 0.77"/px; the frame turns 180° when the mount is west of the pier
            double Off(double angle) => Math.Abs(Math.IEEERemainder(angle - (FASTGlobals.Automation.Telescope.SideOfPier == ASCOM.DeviceInterface.PierSide.pierEast ? 180 : 0), 360));
            Assert.InRange(Off(AG.PolarAngleRAAxis), 0, 5);
            Assert.InRange(AG.PolarAngleDECAxis, 265, 275);
            Assert.InRange(AG.ImpulsePerPixelRAMS, 115, 145);
            Assert.InRange(AG.ImpulsePerPixelDECMS, 95, 115);
            // The first line of the calibration file is read as the RA axis angle, in the
            // invariant culture.
            Assert.InRange(Off(double.Parse(File.ReadLines(AG.CalibrationFilePath).First(), System.Globalization.CultureInfo.InvariantCulture)), 0, 5);
        }

        [Fact]
        public void GuidingCorrectionsTakeAnOffsetBack()
        {
            Assert.True(calibrated.Value, Log());
            // The same handler starts and stops guiding, so the finally block clicks it again and
            // waits for the guiding thread to end.
            App.Click("TsbFASTAutoGuidingStart_Click");
            try
            {
                // Waiting for two samples gives a guiding baseline before the offset is applied.
                Assert.True(App.WaitFor(() => AG.AutoGuidingIsRunning && AG.DistanceHistory.Count >= 2, 40), Log());
                string Scale() => App.Form.Controls["lblScale1"].Text;   // the guide graph's top scale
                string scale = Scale();
                // Zooming out must change the scale label, and zooming back in must restore the
                // exact text.
                App.Click("PcbGGYScaleZoomOut_Click");
                Assert.NotEqual(scale, Scale());
                App.Click("PcbGGYScaleZoomIn_Click");
                Assert.Equal(scale, Scale());
                FASTGlobals.Automation.FASTGuidingPulse(1000, ASCOM.DeviceInterface.GuideDirections.guideWest);
                // Only the samples recorded after the pulse count. One must show the offset (above
                // 4), and the last must show it taken back (below 1.5).
                int n = AG.DistanceHistory.Count;
                Assert.True(App.WaitFor(() => AG.DistanceHistory.Count >= n + 4, 40), Log());
                var ra = AG.DistanceHistory.Skip(n).Select(d => Math.Abs(d[0])).ToList();
                Assert.True(ra.Max() > 4 && ra.Last() < 1.5, string.Join(" ", ra));
            }
            finally { App.Click("TsbFASTAutoGuidingStart_Click"); App.WaitFor(() => !FASTGlobals.FASTThreads.FASTAutoGuiding.IsAlive, 30); }
        }

        [Fact]
        public void DitherByPulsesMovesTheMountByTheRequestedArcseconds()
        {
            Assert.True(calibrated.Value, Log());
            var t = FASTGlobals.Automation.Telescope;
            double ra = t.RightAscension;
            bool orchestrated = FASTGlobals.PHD2.FASTIsOrchestrated;
            FASTGlobals.PHD2.FASTIsOrchestrated = false;   // FAST's calibration, not PHD2's
            try { Assert.True(FASTGlobals.Automation.Dither(FASTGlobals.Axis.RA, 8, 1), FASTGlobals.Automation.ErrorMessage); }
            finally { FASTGlobals.PHD2.FASTIsOrchestrated = orchestrated; }
            // 54000 is 15 × 3600, which turns hours of RA into arcseconds, and cos(dec) makes that
            // a distance on the sky. At dec 36.46° (cos ≈ 0.804), 8" is about 8 / 43432 ≈ 1.84e-4
            // h of RA lost.
            Assert.InRange((ra - t.RightAscension) * 54000 * Math.Cos(t.Declination * Math.PI / 180), 6.5, 9.5);   // west, 8" on the sky
        }

        [Fact]
        public void InitializationWithNoStarInTheFluxRangeAdjustsAndFails()
        {
            Assert.True(mount.Value);
            // Both values are saved for the finally block. A MaxFlux of 1 leaves no star inside
            // the flux range.
            int maxflux = AG.MaxFlux;
            double exposure = AG.Exposure;
            AG.MaxFlux = 1;
            try
            {
                Assert.False((bool)App.Call("autoGuidingInitialization"));
                Assert.Equal(Tools.AutoGuiding.FindGuideStarErrorCodes.FEW_STARS, AG.AutoGuidingTools.ErrorCode);
                // A failed initialization is expected to leave the exposure raised by a factor of
                // 1.2.
                Assert.Equal(1.2 * exposure, AG.Exposure, 6);
            }
            finally { AG.MaxFlux = maxflux; AG.Exposure = exposure; }
        }

        [Fact]
        public void PierSideCheckSeesTheMountCrossTheMeridian()
        {
            Assert.True(mount.Value);
            var a = FASTGlobals.Automation;
            // The flag is cleared only after the finally block's slew back and wait.
            FASTGlobals.FASTOptics.ForcePierSideCheck = true;
            try
            {
                // a driver that fails for a moment: the check goes on once it answers again
                a.Telescope.Connected = false;
                // The driver stays disconnected for longer than one check interval, so at least
                // one check meets the failing driver.
                Thread.Sleep(FASTGlobals.FASTPollingFrequencies.Checkforpierside + 500);
                a.Telescope.Connected = true;
                bool Side(double ha)
                {
                    // The target RA is sidereal time minus ha, so the mount sits at hour angle ha;
                    // adding 24 before % 24 keeps it within 0..24. For example, LST 0.5 with ha 1
                    // gives 23.5.
                    Assert.True(a.SlewToCoordinates((a.Telescope.SiderealTime - ha + 24) % 24, 36.46), a.ErrorMessage);
                    Thread.Sleep(FASTGlobals.FASTPollingFrequencies.Checkforpierside + 500);
                    Assert.Equal("PIER: " + (FASTGlobals.FASTSession.Flipped ? "POINTING WEST" : "POINTING EAST"), App.Field<Label>("lblPierSideNew").Text);
                    return FASTGlobals.FASTSession.Flipped;
                }
                Assert.False(Side(-1));   // east of the meridian
                Assert.True(Side(1));     // west of it: flipped
            }
            finally
            {   // back to the guide field, its side read as the calibration read it
                // Returning to M13 and waiting one check period leaves Flipped reading the side
                // the calibration ran on.
                a.SlewToCoordinates(16.695, 36.46);
                Thread.Sleep(FASTGlobals.FASTPollingFrequencies.Checkforpierside + 500);
                FASTGlobals.FASTOptics.ForcePierSideCheck = false;
            }
        }

        [Fact]
        public void PHD2ConnectsGuidesSettlesDithersAndReportsWhenNotReachable()
        {
            _ = App.Form;
            string folder = FASTGlobals.PHD2.PHD2Folder;
            bool orchestrated = FASTGlobals.PHD2.FASTIsOrchestrated;
            short lost = FASTGlobals.PHD2.MaxStarLostEvents;
            // a connect-all without guiding leaves the button on, and a click then disconnects
            if (PHD2On()) App.Call("btnLaunchPHD2_Click", null, null);
            FASTStubs.Servers.PHD2Server.Start(4400);
            try
            {
                // These three settings are restored in the finally block.
                FASTGlobals.PHD2.PHD2Folder = typeof(FASTStubs.Servers.PHD2Server).Assembly.Location;
                FASTGlobals.PHD2.FASTIsOrchestrated = true;
                FASTGlobals.PHD2.MaxStarLostEvents = 0;
                App.Call("btnLaunchPHD2_Click", null, null);
                var p = FASTGlobals.PHD2.PHD2Object;
                Assert.True(p.Running && p.Connected, p.ErrorMessage);
                Assert.True((bool)App.Call("startautoguiding"), FASTGlobals.FASTException?.Message);
                Assert.Equal("Guiding", p.GetAppState());
                // the session's star-lost watch reads the guide steps (the graph's data) and aborts when the star is lost;
                // past its flip, so the meridian-flip check lets it be
                bool flipped = FASTGlobals.FASTSession.Flipped;
                // These flags make checkForStarLost run as if during an exposure in a running,
                // already flipped session. The inner finally clears them and restores Flipped.
                FASTGlobals.IsExposing = FASTGlobals.FASTSession.SessionRunning = FASTGlobals.FASTSession.Flipped = true;
                // The private watch runs by reflection on its own background thread. Join(30000)
                // then requires it to return within 30 s.
                var watch = new Thread(() => typeof(FASTMain).GetMethod("checkForStarLost", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(App.Form, null)) { IsBackground = true };
                watch.Start();
                try
                {
                    Assert.True(App.WaitFor(() => p.GuidingLog.Count > 2, 30));
                    Assert.True(App.WaitFor(() => FASTGlobals.FASTSession.RMSRA > 0, 30));   // the session's RMS, as its conditions read it
                    // Once Clouds is 1, the watch must end with a hard abort and the PHD find-star
                    // exit code.
                    FASTStubs.Servers.PHD2Server.Clouds = 1;
                    Assert.True(watch.Join(30000));
                    Assert.True(FASTGlobals.FASTSession.HardAbortReceived);
                    Assert.Equal(FASTGlobals.SessionExitCodes.PHDFINDSTARFAILURE, FASTGlobals.FASTSession.SessionExitStatus);
                }
                finally { FASTGlobals.IsExposing = FASTGlobals.FASTSession.SessionRunning = FASTGlobals.FASTSession.HardAbortReceived = false; FASTGlobals.FASTSession.Flipped = flipped; FASTStubs.Servers.PHD2Server.Clouds = 0; }
                int exposure = p.GetExposure();
                App.Click("btnPHD2IncExp_Click");
                Assert.True(p.GetExposure() > exposure);
                Assert.True(p.Dither(1, 1, 1, 5), p.ErrorMessage);   // as the session dithers
                Assert.True((bool)App.Call("stopautoguiding"), FASTGlobals.FASTException?.Message);
                Assert.Equal("Stopped", p.GetAppState());
                // This click disconnects. With the server stopped and the folder set to "true",
                // the next connect must fail with an error message.
                App.Call("btnLaunchPHD2_Click", null, null);
                FASTStubs.Servers.PHD2Server.Stop();
                FASTGlobals.PHD2.PHD2Folder = "true";
                App.Call("btnLaunchPHD2_Click", null, null);
                Assert.False(FASTGlobals.PHD2.PHD2Object.Running);
                Assert.NotEmpty(FASTGlobals.PHD2.PHD2Object.ErrorMessage);
            }
            finally
            {
                // Stopping the server again covers a failure before the in-test stop. The button
                // is clicked only if it still shows PHD2 connected.
                FASTStubs.Servers.PHD2Server.Stop();
                if (PHD2On()) App.Call("btnLaunchPHD2_Click", null, null);
                FASTGlobals.PHD2.FASTIsOrchestrated = orchestrated;
                FASTGlobals.PHD2.PHD2Folder = folder;
                FASTGlobals.PHD2.MaxStarLostEvents = lost;
            }
        }
    }
}
