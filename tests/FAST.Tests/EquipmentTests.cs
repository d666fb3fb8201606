// Equipment, slewing and camera jobs from the main window's handlers, on the stand-in devices.
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using G = FAST.FASTGlobals;

namespace FAST.Tests
{
    /// <summary>
    /// Each xUnit test gets a fresh instance and Dispose runs after it, so every test ends with all
    /// devices disconnected. Handlers and private fields of the shared App.Form are reached by name
    /// through App.Click, App.Call and App.Field.
    /// </summary>
    public class EquipmentTests : IDisposable
    {
        /// <summary>
        /// These four toolbar buttons show by their colour whether a device is connected:
        /// ConnectAll waits until all of them are on, and Dispose waits until none is.
        /// </summary>
        static readonly string[] buttons = { "tsbConnectMount", "tsbConnectCamera", "tsbConnectFocuser", "tsbConnectFilterWheel" };
        /// <summary>
        /// The colour is read on the UI thread through Invoke because the ToolStripItem belongs to
        /// the form. Invoke returns an object, so the result is compared with Equals(true) rather
        /// than cast.
        /// </summary>
        static bool On(string b) => App.Form.Invoke(new Func<bool>(() => App.Field<ToolStripItem>(b).ForeColor == G.ConnectedColor)).Equals(true);

        /// <summary>Connects every stand-in with "Connect all" (the Chooser picks them).</summary>
        void ConnectAll()
        {
            // With ReadConnectionsFromFile off, connecting does not take device IDs from the files
            // under FAST\tmp. The refused-dome test turns it on for that reason.
            G.ReadConnectionsFromFile = false;
            // a new filter list clears the session grid after a message box; clear it as that box's OK does
            App.Form.Invoke(new Action(() => App.Field<DataGridView>("dgvSession").Rows.Clear()));
            // The same tsbConnect_Click handler both connects and disconnects, so every device is
            // disconnected first and the click below then connects them all.
            Dispose();
            App.Click("tsbConnect_Click");
            // If the wait times out, the failure message names the buttons still off, for example
            // "tsbConnectFocuser" when only the focuser failed.
            Assert.True(App.WaitFor(() => buttons.All(On), 30), string.Join(",", buttons.Where(b => !On(b))));
        }

        /// <summary>Runs a handler as a script step does, which skips its confirmation box.</summary>
        static void Script(string handler, EventArgs e = null)
        {
            // The finally resets the flag even if the handler throws, so later handlers run by
            // Answer still show their confirmation box.
            G.FASTScripting.ScriptActionRunning = true;
            // Handlers take an EventArgs, so a null argument is passed as EventArgs.Empty.
            try { App.Call(handler, App.Form, e ?? EventArgs.Empty); }
            finally { G.FASTScripting.ScriptActionRunning = false; }
        }

        /// <summary>Leaves the devices disconnected, as the program starts.</summary>
        public void Dispose()
        {
            // PHD2 is part of the check, so a guiding connection alone also leads to a disconnect.
            // When nothing is on, the method returns at once, because clicking would connect
            // everything instead.
            if (!buttons.Append("tsbConnectPHD2").Any(On)) return;
            App.Click("tsbConnect_Click");
            // Both the button colours and the Automation flags for mount and camera must show
            // disconnected before the next test starts.
            Assert.True(App.WaitFor(() => !buttons.Any(On) && !G.Automation.TelescopeConnected && !G.Automation.CameraConnected, 30));
        }

        /// <summary>Clicks a handler that asks first, and answers its message box with the given button.</summary>
        static void Answer(string handler, string button)
        {
            // BeginInvoke is used, not Invoke, because the handler stays inside its modal message
            // box. A synchronous call would not return until the box closed, and the test could
            // never click it.
            App.Form.BeginInvoke(new Action(() => App.Call(handler, App.Form, EventArgs.Empty)));
            Form box = null;
            // The box is any other visible open form titled "FAST". It is looked up on the UI
            // thread and assigned inside the lambda, so the click below can use it.
            Assert.True(App.WaitFor(() => (box = (Form)App.Form.Invoke(new Func<Form>(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != App.Form && f.Visible && f.Text == "FAST")))) != null, 10));
            // The "&" mnemonic marker is removed, so "&Yes" matches "Yes". First throws if the box
            // has no such button.
            App.Form.Invoke(new Action(() => box.Controls.Cast<Control>().OfType<Button>().First(b => b.Text.Replace("&", "") == button).PerformClick()));
        }

        /// <summary>One light frame of the given seconds through the capture button.</summary>
        static void Capture(int seconds)
        {
            // Frame type 0 gives a light frame, as the capture test shows with its Image_LIGHT_
            // file name. One frame is taken so exactly one file is written.
            App.Form.Invoke(new Action(() => { App.Field<NumericUpDown>("nudOSExposure").Value = seconds; App.Field<NumericUpDown>("nudOSFrameNumber").Value = 1; App.Field<ComboBox>("cmbOSFrameType").SelectedIndex = 0; }));
            Script("tsbCapture_Click");
        }

        /// <summary>
        /// A null thread means no job was started, and it passes. Otherwise Join waits seconds ×
        /// 1000 ms (60 → 60000 ms) and returns false on timeout, which fails the assert.
        /// </summary>
        static void WaitThread(System.Threading.Thread t, int seconds) => Assert.True(t == null || t.Join(seconds * 1000));

        [Fact]
        public void ConnectAllConnectsEveryStandInAndDisconnectsThem()
        {
            ConnectAll();
            var a = G.Automation;
            Assert.True(a.TelescopeConnected && a.CameraConnected && a.FilterWheelConnected);
            // The dome is not one of the four buttons, so it is toggled by its own handler. Its
            // ErrorMessage becomes the failure text.
            App.Click("tsbConnectDome_Click");
            Assert.True(On("tsbConnectDome"), a.ErrorMessage);
            App.Click("tsbConnectDome_Click");
            Assert.False(On("tsbConnectDome"), "dome");
            // xUnit calls Dispose again afterwards. That call returns early because no button is
            // on any more.
            Dispose();
        }

        [Fact]
        public void ADeviceThatRefusesLeavesItsButtonDisconnected()
        {
            // With the flag on, the dome ID is read from DomeID.fast. Writing an ID that no driver
            // has makes the connect fail.
            G.ReadConnectionsFromFile = true;
            Directory.CreateDirectory($@"{G.FASTMyDocumentsPath}\FAST\tmp");
            File.WriteAllText($@"{G.FASTMyDocumentsPath}\FAST\tmp\DomeID.fast", "No.Such.Dome");
            // The finally restores the flag and deletes the file even if the click throws, so
            // later connects read no ID from it.
            try { App.Click("tsbConnectDome_Click"); }
            finally { G.ReadConnectionsFromFile = false; File.Delete($@"{G.FASTMyDocumentsPath}\FAST\tmp\DomeID.fast"); }
            Assert.False(On("tsbConnectDome"));
            Assert.NotEqual("", G.Automation.ErrorMessage);
        }

        [Fact]
        public void SlewToTargetMovesTheMountAndTheShownCoordinates()
        {
            ConnectAll();
            var t = G.Automation.Telescope;
            // The target RA is the sidereal time plus 2 hours, wrapped into 0–24. For example, LST
            // 23.5 gives 25.5 % 24 = 1.5 h.
            double ra = (t.SiderealTime + 2) % 24, dec = 50;
            // The optics targets are in degrees, so hours are multiplied by 15 (1.5 h → 22.5°). An
            // altitude limit of 10 lets this slew through.
            G.FASTOptics.RATarget = ra * 15; G.FASTOptics.DECTarget = dec; G.RAAltitudeLimit = 10;
            Script("PcbSlewToTarget_Click");
            WaitThread(G.FASTThreads.Slewing, 60);
            // A tolerance of 0.02 h is 1.2 minutes of RA. The last 15 log lines are shown on
            // failure.
            Assert.True(Math.Abs(t.RightAscension - ra) < 0.02, App.Log(15));
            Assert.InRange(Math.Abs(t.Declination - dec), 0, 0.1);
            // The log prints the RA hours truncated, for example 1.5 h as "1h".
            Assert.Contains($"> Slewing to target: RA {(int)ra}h", App.Log(30));
            Assert.Contains("DEC 50° 0' 0\"", App.Log(30));
            // Reading the target from ASCOM copies the mount RA back into RATarget in degrees,
            // hence the × 15 in the comparison.
            App.Click("btnTargetGetFromASCOM_Click");
            Assert.InRange(Math.Abs(G.FASTOptics.RATarget - t.RightAscension * 15), 0, 0.1);
            // The declination display updates on its own timing, so the test polls until its text
            // begins with "50:".
            Assert.True(App.WaitFor(() => App.Form.Invoke(new Func<string>(() => App.Field<Owf.Controls.DigitalDisplayControl>("ddcCurrentDEC").DigitText)).ToString().StartsWith("50:"), 10));
            // below the altitude limit: the slew is refused, the mount stays
            G.FASTOptics.RAFocus = (t.SiderealTime + 12) % 24 * 15; G.FASTOptics.DECFocus = -30;
            // The focus target is 12 hours from the sidereal time at DEC −30. OK dismisses the
            // refusal box.
            Answer("PcbSlewToFocus_Click", "OK");
            Assert.False(t.Slewing);
            Assert.InRange(Math.Abs(t.Declination - dec), 0, 0.1);
        }

        [Fact]
        public void ParkParksTheMount()
        {
            ConnectAll();
            Script("tsbParkMount_Click");
            var t = G.Automation.Telescope;
            Assert.True(t.AtPark, App.Log(15));
            t.Unpark();
            // The slew goes to LST + 3 h at DEC 20 so that a new park position can be stored
            // there. On failure, the message joins the connection flag, the error and the log.
            Assert.True(G.Automation.SlewToCoordinates((t.SiderealTime + 3) % 24, 20), $"{G.Automation.TelescopeConnected} {G.Automation.ErrorMessage} {App.Log(15)}");
            // Yes confirms storing the current mount position as the park position.
            Answer("TsbSetNewParkPosition_Click", "Yes");
            Assert.True(App.WaitFor(() => App.Log(15).StartsWith("> New park position set"), 10), App.Log(15));
            Script("tsbParkMount_Click");
            Assert.True(t.AtPark, App.Log(15));
            // Parking again ends at DEC 20, which shows the new park position was used.
            Assert.InRange(Math.Abs(t.Declination - 20), 0, 0.1);
            // The mount is left unparked for the tests that follow.
            t.Unpark();
        }

        [Fact]
        public void CaptureWritesAFitsFrameThroughTheChosenFilterWithItsHeaderAndStars()
        {
            ConnectAll();
            Assert.True(G.Automation.SlewToCoordinates(16.695, 36.46)); // M13, where the stand-in sky has stars
            var dir = $@"{G.FASTMyDocumentsPath}\FAST\tmpimages";
            // The count is 0 when the folder does not exist yet. The later check then expects
            // exactly one new .fit file.
            var before = Directory.Exists(dir) ? Directory.GetFiles(dir, "*.fit").Length : 0;
            App.Form.Invoke(new Action(() => { App.Field<NumericUpDown>("nudOSExposure").Value = 1; App.Field<NumericUpDown>("nudOSFrameNumber").Value = 1;
                // Filter index 1 is R. This matches the _R_ in the file name, FILTER = 'R and
                // wheel position 1.
                App.Field<ComboBox>("cmbOSFrameType").SelectedIndex = 0; App.Field<ComboBox>("cmbOSFilter").SelectedIndex = 1; }));
            Script("tsbCapture_Click");
            WaitThread(G.FASTThreads.ManualExposure, 60);
            Assert.Equal(1, G.Automation.ASCOMFilterWheel.Position);
            // The newest file by write time is taken to be the frame just captured.
            var file = Directory.GetFiles(dir, "*.fit").OrderBy(File.GetLastWriteTime).Last();
            Assert.Equal(before + 1, Directory.GetFiles(dir, "*.fit").Length);
            Assert.Matches(@"Image_LIGHT_R_\d{14}\.fit$", file);
            // A FITS header is written in 2880-byte blocks. The keywords checked here all sit in
            // this first block.
            var header = File.ReadAllText(file).Substring(0, 2880);
            Assert.Matches(@"FOCALLEN=\s+1000\.0", header);
            Assert.Matches(@"XPIXSZ  =\s+3\.75", header);
            Assert.Matches(@"FILTER  = 'R", header);
            var ra = G.Automation.Telescope.RightAscension;
            // OBJCTRA starts with the zero-padded mount RA hours, for example RA 16.695 gives '16
            // .
            Assert.Contains($"OBJCTRA = '{(int)ra:00} ", header);
            // FWHM of the frame, as tsbFWHM runs it on the chosen file
            typeof(FASTMain).GetField("_imagepath", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(App.Form, file);
            var fwhm = typeof(FASTMain).GetMethod("computefwhm", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, Type.EmptyTypes, null);
            fwhm.Invoke(App.Form, null);
            // The last entry of the private _fwhm list is the measurement just added. Null means
            // none was made, and the log is shown instead.
            var m = App.Field<System.Collections.Generic.List<G.FASTSession.FWHMMeasuresClass>>("_fwhm").LastOrDefault();
            Assert.True(m != null, App.Log(15));
            Assert.Equal(file, m.Imagename);
            Assert.InRange(m.FWHM, 1, 10);
        }

        [Fact]
        public void CaptureTakesTheGainAndBinningOfTheBoxes()
        {
            ConnectAll();
            // This local function sets both boxes on the UI thread in one call.
            void Boxes(int gain, int binning) => App.Form.Invoke(new Action(() => { App.Field<NumericUpDown>("nudGain").Value = gain; App.Field<NumericUpDown>("nudBinning").Value = binning; }));
            Boxes(150, 2);
            Capture(1);
            WaitThread(G.FASTThreads.ManualExposure, 60);
            // The boxes are reset before the asserts, so a failing assert still leaves gain 100
            // and binning 1 for later tests.
            Boxes(100, 1);   // the camera's own gain, unbinned, for the other tests
            var header = File.ReadAllText(Directory.GetFiles($@"{G.FASTMyDocumentsPath}\FAST\tmpimages", "*.fit").OrderBy(File.GetLastWriteTime).Last()).Substring(0, 2880);
            Assert.Matches(@"GAIN    =\s+150 ", header);
            Assert.Matches(@"XBINNING=\s+2 ", header);
            // Binning 2 halves the pixel count, giving an image width of 640. It also doubles the
            // pixel size from 3.75 to the 7.5 checked next.
            Assert.Matches(@"NAXIS1  =\s+640 ", header);
            Assert.Matches(@"XPIXSZ  =\s+7\.5 ", header);
        }

        [Fact]
        public void StopEndsARunningCaptureAndLogsIt()
        {
            ConnectAll();
            // A 60-second exposure is long enough that the stop arrives while the camera is still
            // exposing.
            Capture(60);
            // The test waits for cameraExposing, so the stop hits a running exposure and not the
            // startup of the job.
            Assert.True(App.WaitFor(() => G.Automation.ASCOMCamera.CameraState == ASCOM.DeviceInterface.CameraStates.cameraExposing, 30), App.Log(5));
            App.Click("PcbStopManualExposure_Click");
            WaitThread(G.FASTThreads.ManualExposure, 15);
            Assert.EndsWith("Manual capturing failed -> Manual session manually aborted", App.Log(1));
            // After the abort, the capture button must be enabled again.
            Assert.True((bool)App.Form.Invoke(new Func<bool>(() => App.Field<ToolStripItem>("tsbCapture").Enabled)));
        }

        [Fact]
        public void CoolingReachesTheSetPointAndWarmUpRaisesIt()
        {
            ConnectAll();
            var cam = G.Automation.ASCOMCamera;
            // The set point is 4 °C below the current sensor temperature, rounded for the box. For
            // example, 21.3 − 4 = 17.3 becomes 17.
            App.Form.Invoke(new Action(() => App.Field<NumericUpDown>("nudTemperature").Value = (decimal)Math.Round(cam.CCDTemperature - 4)));
            // The value is read back from the box, so the comparison uses exactly what the cooling
            // job was given.
            double set = Convert.ToDouble(App.Form.Invoke(new Func<decimal>(() => App.Field<NumericUpDown>("nudTemperature").Value)));
            Script("tsbCooling_Click");
            WaitThread(G.FASTThreads.Cooling, 30);
            Assert.InRange(cam.CCDTemperature, set - 1, set + 1);
            // warm-up in 5 °C steps until the cooler idles at ambient
            G.FASTOptics.WarmUpTempStep = 5; G.FASTOptics.CoolerUsageForWarmUpEndCheck = true;
            Script("tsbWarmingUp_Click");
            WaitThread(G.FASTThreads.Warming, 40);
            Assert.True(App.Log(15).StartsWith("> Warming up done"), App.Log(15));
            Assert.Equal(0, cam.CoolerPower);
        }

        [Fact]
        public void FilterMappingOffersPositionsOrTheWheelsNamesAndSetsTheMainFilter()
        {
            ConnectAll();
            // the mapping grid and its check box live in no window (FASTMain builds DgvFilterMapping in code): their handlers are driven
            var chk = new CheckBox();
            string Filters() => (string)App.Form.Invoke(new Func<string>(() => string.Join(",", App.Field<ComboBox>("cmbOSFilter").Items.Cast<object>())));
            chk.Checked = false;
            App.Call("chkUseFilterMapping_CheckedChanged", chk, EventArgs.Empty);
            // Unchecked, the filter box lists the raw wheel positions 0–9.
            Assert.Equal("0,1,2,3,4,5,6,7,8,9", Filters());
            chk.Checked = true;
            App.Call("chkUseFilterMapping_CheckedChanged", chk, EventArgs.Empty);
            // Checked, it lists the wheel's filter names. Validating the mapping below keeps the
            // same list.
            Assert.Equal("L,R,G,B,Ha", Filters());
            App.Click("btnValidateMapping_Click");
            Assert.Equal("L,R,G,B,Ha", Filters());
            // Clicking column 2 of row 3 makes that row the main filter: Mainfilter becomes 3 and
            // the row's check cell becomes true.
            App.Call("DgvFilterMapping_CellClick", App.Form, new DataGridViewCellEventArgs(2, 3));
            Assert.Equal(3, G.FASTAutofocus.Mainfilter);
            Assert.Equal(true, G.DgvFilterMapping.Rows[3].Cells[2].Value);
            App.Call("DgvFilterMapping_CellClick", App.Form, new DataGridViewCellEventArgs(2, 0));   // L stays the main filter for the other tests
        }

        [Fact]
        public void RatesTestMovesEachAxis()
        {
            ConnectAll();
            var t = G.Automation.Telescope;
            double dec = t.Declination;
            App.Click("pcbRetrieveRatesInformation_Click");
            // Net declination must move between 0.015° and 0.035° from where it started.
            Assert.InRange(Math.Abs(t.Declination - dec), 0.015, 0.035);
            Assert.StartsWith("> Testing RA moveaxis", App.Log(15));
        }
    }
}
