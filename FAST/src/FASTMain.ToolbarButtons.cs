/*
 * Adds the main form's toolbar handlers and the properties other code uses to reach its controls.
 * The remote-status properties are write-only and push text or images into labels and picture
 * boxes, while the getters return the live buttons and controls. Most toolbar clicks read their
 * inputs on the UI thread, then hand long work (FWHM, autofocus, connections, exposure, cooling,
 * warming) to new threads stored in FASTThreads. Many of these starts are paired with a second
 * thread that watches the first. Confirmation prompts are skipped whenever ScriptActionRunning is
 * true, so scripted runs go ahead without user input.
 */
using ASCOM.DriverAccess;
using ASCOM.Utilities;
using static FAST.FASTCustomControls;
using FASTTools;
using Microsoft.WindowsAPICodePack.Dialogs;
using Newtonsoft.Json;
using Ookii.Dialogs.WinForms;
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Net.Http;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using static FAST.FASTGlobals;
using static FAST.FASTGlobals.FASTScripting;
using Tools = FASTTools.Tools;

namespace FAST
{
    public partial class FASTMain : Form
    {

        #region Form Controls

        #region Remote

        #region Remote Guide Star Image

        /// <summary>
        /// Write-only: replaces the remote guiding picture box's background image, and Invalidate
        /// requests a repaint so the new frame shows.
        /// </summary>
        public Image RemoteGuideStarImage
        {
            set { this.pcbRemoteGuidingStar.BackgroundImage = value; pcbRemoteGuidingStar.Invalidate(); }
        }

        #endregion

        #region Remote Guide Star Flux

        public string RemoteGuideStarFlux
        {
            set { this.lblRemoteGuideStarFluxValue.Text = value; }
        }

        #endregion

        #region RemoteSessionStatus

        public string RemoteSessionStatus
        {
            // The colour is chosen by substring, so any status containing NOTACTIVE turns red and
            // anything else, such as ACTIVE, turns lime green; value must not be null because
            // Contains is called on it.
            set { lblRemoteSessionStatus.ForeColor = ((value.Contains("NOTACTIVE") ? Color.Red : Color.LimeGreen)); lblRemoteSessionStatus.Text = value; }
        }

        #endregion

        #region Remaining Images

        public string RemoteRemainingImages
        {
            set { lblRemoteRemainingImagesValue.Text = value; }
        }

        #endregion

        #region RemoteTracking

        public string RemoteTracking
        {
            set { lblRemoteTrackingValue.Text = value; }
        }

        #endregion

        #region RemoteDECSign

        public string RemoteDECSign
        {
            set { lblRemoteDECSign.Text = value; }
        }

        #endregion

        #region RemoteFilter

        public string RemoteFilter
        {
            set { lblRemoteFilterValue.Text = value; }
        }

        #endregion

        #region RemotePierSide

        public string RemotePierSide
        {
            set { lblRemotePierSideValue.Text = value; }
        }

        #endregion

        #region RemoteExternalTemperature

        public string RemoteExternalTemperature
        {
            set { lblRemoteExternalTemperatureValue.Text = value; }
        }

        #endregion

        #endregion

        #region Cooling

        /// <summary>
        /// Returns the toolbar control itself, so callers can change or read its state directly.
        /// </summary>
        public ToolStripButton Cooling
        {
            get { return this.tsbCooling; }
        }

        #endregion

        #region Cooler Temperature

        public decimal CoolerTemperature
        {
            // NumericUpDown rejects a value outside its Minimum and Maximum with
            // ArgumentOutOfRangeException, so callers must stay within the control's range.
            set { this.nudTemperature.Value = value; }
        }

        #endregion

        #region Focuser

        #region Focuser Position

        public Label CurrentFocuserPosition
        {
            get { return this.lblFocuserCurrentPosition; }
        }

        #endregion
        
        #region Focuser In

        public FASTPSPictureBox FocuserIn
        {
            get { return this.btnMoveLeft; }
        }

        #endregion

        #region Focuser Out

        public FASTPSPictureBox FocuserOut
        {
            get { return this.btnMoveRight; }
        }

        #endregion

        #endregion

        #region Progress Indicator

        #region Abort

        public FASTPSPictureBox Abort
        {
            get { return this.btnAbort; }
        }

        #endregion

        #region HardAbortFlag

        public CheckBox HardAbortFlag
        {
            get { return this.chkHardAbort; }
        }

        #endregion

        #region GuideStarImage

        /// <summary>
        /// Reads the local guiding picture box, not the remote one; it is null if no image has been
        /// set.
        /// </summary>
        public Image GuideStarImage
        {
            get { return this.pcbGuidingStar.BackgroundImage; }
        }

        #endregion

        #endregion

        #region FAST Autoguiding

        #region Start FAST Autoguiding

        public ToolStripButton StartFASTAutoguider
        {
            get { return this.tsbFASTAutoGuidingStart; }
        }

        #endregion

        #region Start FAST Autoguiding Calibration

        public ToolStripButton StartFASTAutoguiderCalibration
        {
            get { return this.tsbFASTAutoGuidingCalibration; }
        }

        #endregion

        #endregion

        #endregion

        #region FWHM        
        /// <summary>
        /// Lets the user pick a FITS file and measures FWHM on a worker thread, with a second
        /// thread watching that worker.
        /// </summary>
        private void tsbFWHM_Click(object sender, EventArgs e)
        {
            try 
            {
                OpenFileDialog ofd = new OpenFileDialog();
                // Only .fit and .fts files are offered.
                ofd.Filter = @"FIT|*.fit|FTS|*.fts";
                if (ofd.ShowDialog() == DialogResult.Cancel)
                    return;
                // computefwhm takes no argument, so the chosen path reaches it through _imagepath,
                // which is set before the thread starts.
                _imagepath = ofd.FileName;
                Thread fwhm = new Thread(() => computefwhm());
                fwhm.Start();
                // The watcher receives the FWHM thread. Storing it in FASTThreads replaces any
                // earlier watcher reference.
                FASTThreads.CheckIfProcessIsRunning = new Thread(() => checkifprocessisrunning(fwhm));
                FASTThreads.CheckIfProcessIsRunning.Start();
            }
            catch (Exception ex)
            {
                // Failures are only traced; the user sees no message.
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTTrace.WriteTraceFile);
            }
        }
        #endregion

        #region Preview for focus
        private void tsbManualFocusAssistant_Click(object sender, EventArgs e)
        {
            // Show is non-modal, so the focus assistant runs alongside the main form.
            FASTPreviewForFocus frm = new FASTPreviewForFocus();
            frm.Show();
        }
        private void tsbFITPreview_Click(object sender, EventArgs e)
        {
            FASTFITPreview frm = new FASTFITPreview();
            // ShowDialog is modal and blocks this handler until the preview closes.
            frm.ShowDialog();
        }
        #endregion

        #region Mechanical movements
        private void tsbParkMount_Click(object sender, EventArgs e)
        {
            // Prompts only for manual clicks; a running script action parks without asking.
            if (!ScriptActionRunning)
                if (DialogResult.Cancel == MessageBox.Show(@"Confirm parking?", @"FAST", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning))
                    return;
            // TelescopePark runs synchronously on the UI thread, so the form stays blocked with
            // the wait cursor until parking returns or throws.
            FASTIsSlewing = true;
            this.Cursor = Cursors.WaitCursor;
            try
            {
                writelog(@"> Parking the rig", false, false);
                Automation.TelescopePark();
                writelog(@"> Parking successfully done", false, false);
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTTrace.WriteTraceFile);
                writelog(String.Format(@"> Parking error: {0}", ex.Message), false, false);
            }
            // Placed after the catch so the cursor and FASTIsSlewing are restored after both
            // success and a caught failure.
            this.Cursor = Cursors.Default;
            FASTIsSlewing = false;
        }
        #endregion

        #region Autofocus routines
        private void tsbAutoFocus_Click(object sender, EventArgs e)
        {
            if (!ScriptActionRunning)
                if (DialogResult.Cancel == MessageBox.Show(@"Starting autofocus ?", @"FAST", MessageBoxButtons.OKCancel, MessageBoxIcon.Information))
                    return;
            writelog(@"> *** Autofocus module now controlling ***", false, false);
            writelog(@"> *** Autofocus program initiated ***", false, false);

            // The checks run in order: empty V-curve path, missing V-curve file, then no
            // Automation. Each one logs, clears ScriptActionRunning and returns before any thread
            // starts.
            if (FASTAutofocus.VCurvePath == @"")
            {
                writelog(@"> V-Curve path can't be empty. Autofocus aborted", false,false);
                ScriptActionRunning = false; 
                return;
            }
                
            if (!File.Exists(FASTAutofocus.VCurvePath))
            {
                writelog(@"> V-Curve file doesn't exist. Autofocus aborted",false,false);
                ScriptActionRunning = false;
                return;
            }
            
            if (FASTGlobals.Automation == null)
            {
                writelog(@"> Mount and camera must be connected", false, false); 
                ScriptActionRunning = false;
                return;
            }
            
            // Tracking is switched on if it is off. This call sits outside the try, so an
            // exception here is not caught by this handler.
            if (!FASTGlobals.Automation.Telescope.Tracking)
                FASTGlobals.Automation.Tracking(); 
            
            try
            {
                // Switches to full frame, then takes the sensor size from the MaxIm camera or the
                // ASCOM camera, depending on InterfaceMaximDL.
                FASTGlobals.Automation.SetFullFrame();   
                FASTOptics.Width = FASTOptics.InterfaceMaximDL ? FASTGlobals.Automation.Camera.NumX : FASTGlobals.Automation.ASCOMCamera.NumX;
                FASTOptics.Height = FASTOptics.InterfaceMaximDL ? FASTGlobals.Automation.Camera.NumY : FASTGlobals.Automation.ASCOMCamera.NumY;
                // The previous V-curve points are cleared and the box repainted, with
                // _candrawvcurve false, before the new run begins.
                FASTAutofocus.VCurvePoints.Clear();
                pcbVCurve.Invalidate();
                _candrawvcurve = false;
                // The filter index is captured from the combo box on the UI thread before
                // autofocus starts.
                FASTAutofocus.Mainfilter = cmbOSFilter.SelectedIndex;
                FASTThreads.AutoFocus = new Thread(() => autofocus());
                FASTThreads.AutoFocus.Start();

                // The stop button is enabled only after the autofocus thread has started.
                pcbStopAutofocus.Enabled = true;
                
                FASTThreads.CheckForAutofocusRunning = new Thread(checkForAutofocusRunning);
                FASTThreads.CheckForAutofocusRunning.Start();
                
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTTrace.WriteTraceFile);
                writelog(String.Format(@"> Autofocus failed --> {0}", ex.Message), false, false);
                // ScriptActionRunning is cleared only on failure here; on success it is left as it
                // was.
                ScriptActionRunning = false;
            }
        }
        #endregion

        #region Connections
        /// <summary>
        /// Every connect handler shares one pattern: a named worker thread plus a watchdog thread.
        /// The watchdog gets the worker, WaitTimeForConnectionToDevices and the toolbar button for
        /// that device.
        /// </summary>
        private void tsbConnectFocuser_Click(object sender, EventArgs e)
        {
            FASTThreads.ConnectFocuser = new Thread(connectFocuser);
            FASTThreads.ConnectFocuser.Name = @"ConnectingFocuser";
            FASTThreads.ConnectFocuser.Start();

            Thread checkifthreadistakingtoolong = new Thread(() => checkIfThreadIsTakingTooLong(FASTThreads.ConnectFocuser,FASTPollingFrequencies.WaitTimeForConnectionToDevices, tsbConnectFocuser));
            checkifthreadistakingtoolong.Start();
        }
        private void tsbConnectMount_Click(object sender, EventArgs e)
        {
            FASTThreads.ConnectMount = new Thread(connectMount);
            FASTThreads.ConnectMount.Name = @"ConnectingMount";
            FASTThreads.ConnectMount.Start();

            Thread checkifthreadistakingtoolong = new Thread(() => checkIfThreadIsTakingTooLong(FASTThreads.ConnectMount, FASTPollingFrequencies.WaitTimeForConnectionToDevices, tsbConnectMount));
            checkifthreadistakingtoolong.Start();
        }
        private void tsbConnectCamera_Click(object sender, EventArgs e)
        {
            FASTThreads.ConnectCamera = new Thread(connectCamera);
            FASTThreads.ConnectCamera.SetApartmentState(ApartmentState.STA); //Prevent Maxim to hang during events - grave ahdoc issue due to VS limitations
            FASTThreads.ConnectCamera.Name = @"ConnectingCamera";
            FASTThreads.ConnectCamera.Start();

            Thread checkifthreadistakingtoolong = new Thread(() => checkIfThreadIsTakingTooLong(FASTThreads.ConnectCamera,FASTPollingFrequencies.WaitTimeForConnectionToDevices,tsbConnectCamera));
            // The camera's watchdog also runs in STA, unlike the watchdogs of the other devices.
            checkifthreadistakingtoolong.SetApartmentState(ApartmentState.STA);
            checkifthreadistakingtoolong.Start();
        }
        /// <summary>
        /// Handles three cases. With neither FAST guiding nor PHD2 orchestration, it toggles a
        /// plain PHD2 object by button colour. With orchestration but no FAST guiding, it delegates
        /// to btnLaunchPHD2_Click. With FAST guiding on, it connects or disconnects the guiding
        /// camera.
        /// </summary>
        private void tsbConnectPHD2_Click(object sender, EventArgs e)
        {
            if (!FASTAutoGuiding.FASTGuidingOn && !PHD2.FASTIsOrchestrated)
            {
                writelog(@"> FAST will not handle any guiding system", false, false);
                // Button colour is the connection state: DisconnectedColor means connect, any
                // other colour means disconnect.
                if (((ToolStripButton) sender).ForeColor == DisconnectedColor)
                {
                    ((ToolStripButton) sender).ForeColor = ConnectedColor;
                    PHD2.PHD2Object = new FAST.FASTPHD2.PHD2();
                    PHD2.PHD2Object.Running = true;
                }
                else
                {
                    ((ToolStripButton) sender).ForeColor = DisconnectedColor;
                    PHD2.PHD2Object = null;
                }
            }
            else
            {
                if (!FASTGlobals.FASTAutoGuiding.FASTGuidingOn)
                {
                    // The button, not the original sender, is passed as sender to the launch
                    // handler.
                    btnLaunchPHD2_Click(tsbConnectPHD2, null);
                    return;
                }
                if (((ToolStripButton) sender).ForeColor == DisconnectedColor)
                {
                    writelog(@"> Trying to connect the guiding camera...", false, false);
                    // The ID starts empty and is replaced only by the file's first line. A missing
                    // file or a read error leaves it empty, while an empty file yields null from
                    // ReadLine.
                    FASTGlobals.GuidingCameraID = @"";
                    if (ReadConnectionsFromFile)
                    {
                        if (File.Exists(string.Format(@"{0}\FAST\tmp\GuidingCameraID.fast", FASTMyDocumentsPath)))
                        {
                            try
                            {
                                StreamReader sr = new StreamReader(string.Format(@"{0}\FAST\tmp\GuidingCameraID.fast", FASTMyDocumentsPath));
                                FASTGlobals.GuidingCameraID = sr.ReadLine();
                                sr.Close();
                            }
                            catch (Exception ex)
                            {
                                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTTrace.WriteTraceFile);
                            }
                        }
                    }
                    // On failure the error is logged and the button keeps DisconnectedColor, so
                    // the next click tries to connect again.
                    if (!FASTGlobals.Automation.FASTGuidingCameraConnect())
                    {
                        writelog(String.Format(@"Failed --> {0}", FASTGlobals.Automation.ErrorMessage), true, false);
                        return;
                    }
                    // Records whether saved calibration parameters loaded; the connection counts
                    // as OK either way.
                    FASTGlobals.FASTAutoGuiding.AutoGuidingParametersLoaded = autoGuidingLoadCalibrationParametersFromFile();
                    writelog(@"OK", true, false);
                    ((ToolStripButton) sender).ForeColor = ConnectedColor;
                }
                else
                {
                    writelog(@"> Trying to disconnect the guiding camera...", false, false);
                    // OK and ErrorMessage are logged before the disconnect call runs.
                    writelog(@"OK" + FASTGlobals.Automation.ErrorMessage, true, false);
                    FASTGlobals.Automation.FASTGuidingCameraDisconnect();
                    // Uses the field tsbConnectPHD2 rather than sender, unlike the connect path.
                    tsbConnectPHD2.ForeColor = DisconnectedColor;
                    this.Cursor = Cursors.Default;
                }
            }
        }
        private void TsbConnectFilterWheel_Click(object sender, EventArgs e)
        {
            FASTThreads.ConnectFilterWheel = new Thread(connectFilterWheel);
            FASTThreads.ConnectFilterWheel.Name = @"ConnectingFilterWheel";
            FASTThreads.ConnectFilterWheel.Start();

            Thread checkifthreadistakingtoolong = new Thread(() => checkIfThreadIsTakingTooLong(FASTThreads.ConnectFilterWheel, FASTPollingFrequencies.WaitTimeForConnectionToDevices, tsbConnectFilterWheel));
            checkifthreadistakingtoolong.Start();
        }
        #endregion

        #region Exposing & Cooling
        private void tsbCapture_Click(object sender, EventArgs e)
        {
            // While an exposure is in progress the click is ignored without any message.
            if (!IsExposing)
            {
                try
                {
                    if (!ScriptActionRunning)
                        if (DialogResult.Cancel == MessageBox.Show(@"Confirming manual exposing?", @"FAST", MessageBoxButtons.OKCancel, MessageBoxIcon.Question))    
                            return; 

                    // The temporary image folder under My Documents is created on first use.
                    if (!Directory.Exists(FASTMyDocumentsPath + @"\FAST\tmpimages"))
                        Directory.CreateDirectory(FASTMyDocumentsPath + @"\FAST\tmpimages");
                    // Only a base path ending in Image_ is built here; manualexposure receives it
                    // as is.
                    var filename = FASTMyDocumentsPath + $@"\FAST\tmpimages\Image_";

                    Cursor = Cursors.WaitCursor;
                    // Exposure, filter and frame type are read on the UI thread. The frame count
                    // is read inside the lambda, when the thread runs.
                    double exp = Convert.ToDouble(nudOSExposure.Value);
                    int filter = cmbOSFilter.SelectedIndex;
                    int frametype = cmbOSFrameType.SelectedIndex;

                    FASTThreads.ManualExposure = new Thread(() => manualexposure(exp, filter, filename, Convert.ToInt16(nudOSFrameNumber.Value), frametype));
                    FASTThreads.ManualExposure.Start();
                }
                catch (Exception ex)
                {
                    Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTTrace.WriteTraceFile);
                    lblOSExposureStatus.Text = @"Error";
                    // Sets Error, sleeps 3000 ms on the calling thread, then clears the label and
                    // resets IsExposing.
                    Thread.Sleep(3000);
                    lblOSExposureStatus.Text = @"";
                    IsExposing = false;
                }
            }
        }
        private void tsbCooling_Click(object sender, EventArgs e)
        {
            // _sourcecall stays empty when e is not a FeedbackEventArgs, because the failed cast
            // is swallowed; a caller passing SkipMessage bypasses the prompt.
            string _sourcecall = @"";
            try
            {
                _sourcecall = ((FASTGlobals.FeedbackEventArgs)e).SourceCall;
            }
            catch
            { }

            if (_sourcecall !=@"SkipMessage" && !ScriptActionRunning) 
                if (!(MessageBox.Show(@"Start cooling?", @"FAST", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK))
                    return;
            try
            {
                // Target temperature and timeout are captured before the thread starts. The last
                // argument is true when the camera is driven through ASCOM rather than MaxIm.
                double temperature = (double) nudTemperature.Value;
                int timeout = FASTOptics.CoolerTimeout;
                
                FASTThreads.Cooling = new Thread(() => cooling(temperature, timeout, !FASTOptics.InterfaceMaximDL));
                FASTThreads.Cooling.Start();

            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTTrace.WriteTraceFile);
                MessageBox.Show(ex.Message, @"FAST", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        private void tsbWarmingUp_Click(object sender, EventArgs e)
        {
            if (!ScriptActionRunning)
                if (!(MessageBox.Show(@"Start warming up?", @"FAST", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK))
                    return;
            try
            {
                // Warming runs on its own thread and its reference is stored in
                // FASTThreads.Warming; start failures are traced and shown in a message box.
                FASTThreads.Warming = new Thread(() => warming()); 
                FASTThreads.Warming.Start();
                
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTTrace.WriteTraceFile);
                MessageBox.Show(ex.Message,@"FAST",MessageBoxButtons.OK,MessageBoxIcon.Error);
            }
        }
        #endregion

        /// <summary>
        /// Toggles the form between a 100 by 27 strip and the size stored in _originalW and
        /// _originalH, with _resized recording which one is showing. Any exception ends the process
        /// with exit code 0.
        /// </summary>
        private void pcbMinimize_Click(object sender, EventArgs e)
        {
            try
            {
                if (!_resized)
                {
                    _resized = true;
                    base.Size = new Size(100, 27);
                }
                else
                {
                    _resized = false;
                    base.Size = new Size(_originalW, _originalH);
                }
            }
            catch (Exception) { Environment.Exit(0); }
        }
    }
}
