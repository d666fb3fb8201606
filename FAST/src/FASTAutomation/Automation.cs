using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using ASCOM;
using ASCOM.DeviceInterface;
using ASCOM.DriverAccess;
using ASCOM.Utilities;
using MaxIm;
using static FASTTools.Tools;
using static FASTTools.Tools.PlateSolve;
using static System.Math;
using static System.Convert;
using Tools = FASTTools.Tools;

namespace FAST.FASTAutomation
{
    /// <summary>
    /// Several methods reach the devices through FASTGlobals.Automation instead of this. They
    /// therefore act on whichever instance that global holds, so it has to point at the same object
    /// whose Connect methods were called.
    /// </summary>
    public class Automation
    {
        /// <summary>
        /// Multiplies pixel size over focal length in PlateSolve(Document) to give the plate scale
        /// handed to PinPoint. For example, XPIXSZ 9 and FOCALLEN 1000 give 9 / 1000 * 206.3 =
        /// 1.857.
        /// </summary>
        public const double RESFACTOR = 206.3;
        public const double TEMPSTEP = 5;
        /// <summary>
        /// Main imaging camera on the ASCOM path. When FASTOptics.InterfaceMaximDL is true, the
        /// MaxIm CCDCamera in Camera takes its place. Each method picks one or the other from that
        /// flag or from its IsAscom argument, so both fields must not be assumed non-null together.
        /// </summary>
        public ASCOM.DriverAccess.Camera ASCOMCamera;
        public ASCOM.DriverAccess.Telescope Telescope;
        public ASCOM.DriverAccess.Focuser ASCOMFocuser;
        public ASCOM.DriverAccess.FilterWheel ASCOMFilterWheel;
        public ASCOM.DriverAccess.Camera ASCOMGuidingCamera;
        /// <summary>
        /// FocusMax focus controller, created by ConnectFocuser and driven by Focus.
        /// DisconnectFocuser sets it to null so the next ConnectFocuser builds a fresh one.
        /// </summary>
        public FocusMax.FocusControl FControl;
        /// <summary>
        /// Document opened by LoadImage. Each call replaces it with a new instance.
        /// </summary>
        public Document Image;
        /// <summary>
        /// MaxIm application object. ConnectTelescope creates it on the non-ASCOM path to open
        /// MaxIm's telescope link and lock the app, and DisconnectTelescope releases both and drops
        /// it.
        /// </summary>
        public Application App;
        public CCDCamera Camera;
        /// <summary>
        /// Holds the failure text of the last call. Most public methods reset it to "" on entry and
        /// set it to the exception message, or to a fixed text such as "Hard abort", before
        /// returning false or null. Callers read it after a failed call.
        /// </summary>
        public string ErrorMessage;
        public double FWHM = -1;
        /// <summary>
        /// Decides whether the exposure helpers actually start an exposure. Cleared by
        /// DisconnectCamera and by Camera_Notify.
        /// </summary>
        public bool CameraConnected = false;
        public bool GuidingCameraConnected = false;
        /// <summary>
        /// Guards LST, Tracking, StopTracking, SlewToCoordinates and the mount part of
        /// FillFITHeader. ConnectTelescope raises it before the driver connects, so its catch has
        /// to lower it again.
        /// </summary>
        public bool TelescopeConnected = false;
        public bool FocuserConnected = false;
        public bool DomeConnected = false;
        public bool FilterWheelConnected = false;
        /// <summary>
        /// Degrees, since PlateSolve(Document) stores CenterRA * 15. SlewToTarget divides it by 15
        /// again to compare it with a target RA given in hours.
        /// </summary>
        public double RightAscensionFromPlateSolve;
        public double DeclinationFromPlateSolve;
        /// <summary>
        /// True only while SlewToCoordinates blocks on the mount's Slewing flag. Its catch also
        /// resets it, so the flag doesn't stay raised after a driver error.
        /// </summary>
        public bool IsSlewing = false;
        /// <summary>
        /// Raised on entry to CameraCooling and cleared on its success and exception exits.
        /// IsWarming plays the same role for CameraWarmUp.
        /// </summary>
        public bool IsCooling = false;
        public bool IsWarming = false;
        public ASCOM.DriverAccess.Dome ASCOMDome;
        private bool _cooleron = false;
        /// <summary>
        /// Per-step limit in milliseconds for CameraWarmUp to bring the sensor within 1 °C of the
        /// new setpoint. 180000 ms is logged as 180 s when it expires.
        /// </summary>
        private readonly int DELTA1CTIMEOUT = 180000;
        /// <summary>
        /// Gates ConnectApp's creation branch and DisconnectApp's release branch.
        /// </summary>
        private bool _appconnected = false;

        public Automation()
        {
        }

        /// <summary>
        /// Converts the mount's sidereal time from hours to degrees, for example 6.5 h × 15 =
        /// 97.5°. It returns 0 both when no mount is connected and when the driver throws, so a 0
        /// result doesn't tell these cases apart.
        /// </summary>
        public double LST()
        {
            try
            {
                return TelescopeConnected ? Telescope.SiderealTime * 15 : 0;
            }
            catch (Exception ex)
            {
                FASTGlobals.FASTException = ex;
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
            }

            return 0;
        }

        /// <summary>
        /// Same degree value as LST, converted to hours, minutes and seconds. Without a mount it
        /// converts 0; it returns null only when the driver or the conversion throws.
        /// </summary>
        public RightAscensionHHMMSS LSThhmmss()
        {
            try
            {
                var lst = 0.0;
                if (TelescopeConnected)
                    lst = Telescope.SiderealTime * 15;

                var ret = new RightAscensionHHMMSS();
                ret = lst.FASTConvertRAToHHMMSS();
                return ret;
            }
            catch (Exception ex)
            {
                FASTGlobals.FASTException = ex;
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                return null;
            }
        }

        /// <summary>
        /// Builds the MaxIm Application only when none exists. LockApp is applied whenever
        /// requested, even on a second call, but ErrorMessage is cleared only inside the first
        /// branch.
        /// </summary>
        public void ConnectApp(bool LockApp)
        {
            try
            {
                if (!_appconnected)
                {
                    if (App == null)
                        App = new Application();
                    ErrorMessage = "";
                    // MaxIm's telescope monitor is opened only if the mount is already connected,
                    // so ConnectTelescope has to run before this call for MaxIm to see the mount.
                    if (TelescopeConnected)
                        App.TelescopeConnected = true; //Open MaximDL TeleMonitor
                }
                if (LockApp)
                    App.LockApp = true;
            }
            catch (Exception ex)
            {
                FASTGlobals.FASTException = ex;
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
            }
        }

        /// <summary>
        /// Releases MaxIm's telescope link and app lock only when _appconnected is set; otherwise
        /// it does nothing. App itself is kept either way.
        /// </summary>
        public void DisconnectApp()
        {
            try
            {
                if (_appconnected)
                {
                    ErrorMessage = "";
                    App.TelescopeConnected = false;
                    App.LockApp = false;
                }
            }
            catch (Exception ex)
            {
                FASTGlobals.FASTException = ex;
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
            }
        }

        /// <summary>
        /// Returns true at once when TelescopeConnected is already set. Otherwise it builds or
        /// reuses the ASCOM driver, connects it, starts tracking and stores the device ID. Any
        /// failure leaves TelescopeConnected false, Telescope null and the text in ErrorMessage.
        /// </summary>
        public bool ConnectTelescope(bool IsAscom)
        {
            ErrorMessage = "";
            if (!TelescopeConnected)
                try
                {
                    // The flag is raised before any driver call. Every failure below therefore has
                    // to reach the outer catch, which lowers it again and drops the driver.
                    TelescopeConnected = true;
                    // On the MaxIm path the Application is created here only when no earlier call
                    // made one, and it is linked to the mount and locked at once.
                    if (App == null && !IsAscom)
                    {
                        App = new Application();
                        App.TelescopeConnected = true; //Open MaximDL TeleMonitor
                        App.LockApp = true;
                    }

                    if (Telescope == null)
                    {
                        // An empty stored ID opens the ASCOM Chooser for telescopes. Whatever it
                        // returns becomes FASTGlobals.TelescopeID and is reused on every later
                        // connect.
                        if (FASTGlobals.TelescopeID == "")
                        {
                            var MyChooser = new Chooser();
                            MyChooser.DeviceType = "Telescope";
                            FASTGlobals.TelescopeID = MyChooser.Choose();
                        }

                        Telescope = new ASCOM.DriverAccess.Telescope(FASTGlobals.TelescopeID);
                    }

                    // Connected is read back after being set. A false reading disposes the driver
                    // and throws, so the catch sets Telescope to null and the next call builds a
                    // new driver instead of reusing a disposed one.
                    Telescope.Connected = true;
                    if (!Telescope.Connected)
                    {
                        TelescopeConnected = false;
                        Telescope.Dispose();
                        throw new Exception("Can't connect with the mount");
                    }

                    // Unparks if needed and starts sidereal tracking. Its false result doesn't
                    // fail the connect; only its ErrorMessage would show the problem.
                    Tracking();
                    try
                    {
                        // Writes the chosen ID to FAST\tmp\TelescopeID.fast under the documents
                        // path. A write failure is only traced, and the connect still returns
                        // true.
                        var sr = new StreamWriter($"{FASTGlobals.FASTMyDocumentsPath}\\FAST\\tmp\\TelescopeID.fast");
                        sr.WriteLine(FASTGlobals.TelescopeID);
                        sr.Close();
                    }
                    catch (Exception ex)
                    {
                        Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                    }
                }
                catch (Exception ex)
                {
                    FASTGlobals.FASTException = ex;
                    Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                    ErrorMessage = ex.Message;
                    TelescopeConnected = false;
                    Telescope = null;
                    return false;
                }

            return true;
        }

        // Mount and camera still answer; a driver that dropped its link returns false or throws.
        public bool CheckDevicesConnection()
        {
            // Null device fields also throw here and so give false. InterfaceMaximDL picks whether
            // the MaxIm LinkEnabled flag or the ASCOM Connected flag is tested.
            try { return Telescope.Connected && (FASTGlobals.FASTOptics.InterfaceMaximDL ? Camera.LinkEnabled : ASCOMCamera.Connected); }
            catch { return false; }
        }

        /// <summary>
        /// Optionally parks, waits for any slew to end, then disconnects and disposes the driver
        /// and, on the MaxIm path, releases App. Every path returns true, even after an exception,
        /// so a failure shows only in FASTGlobals.FASTException.
        /// </summary>
        public bool DisconnectTelescope(bool Park, bool IsASCOM)
        {
            ErrorMessage = "";
            if (TelescopeConnected)
                try
                {
                    // Unpark runs before the wait for CanPark and then Park. The CanPark poll
                    // checks once a second and has no time limit.
                    if (Park)
                    {
                        Telescope.Unpark();
                        while (!Telescope.CanPark) Thread.Sleep(1000);
                        Telescope.Park();
                    }

                    while (Telescope.Slewing) Thread.Sleep(1000);
                    // One more second after Slewing clears, before the link is closed.
                    Thread.Sleep(1000);

                    Telescope.Connected = false;
                    TelescopeConnected = false;
                    Telescope.Dispose();
                    Telescope = null;
                    // Only the MaxIm path owns App, so only it unlinks the telescope, unlocks the
                    // app and drops the object.
                    if (App != null && !IsASCOM)
                    {
                        App.TelescopeConnected = false;
                        App.LockApp = false;
                        App = null;
                    }

                    return true;
                }
                catch (Exception ex)
                {
                    // State is cleared as though the disconnect succeeded, so the next
                    // ConnectTelescope starts from a fresh driver.
                    FASTGlobals.FASTException = ex;
                    Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                    TelescopeConnected = false;
                    App = null;
                    Telescope = null;
                    return true;
                }

            return true;
        }

        /// <summary>
        /// Blocks first until the driver reports CanPark, then until the park slew ends, polling
        /// each second with no time limit on either wait.
        /// </summary>
        public bool TelescopePark()
        {
            ErrorMessage = "";
            try
            {
                while (!Telescope.CanPark) Thread.Sleep(1000);
                Telescope.Park();
                while (Telescope.Slewing) Thread.Sleep(1000);

                return true;
            }
            catch (Exception ex)
            {
                FASTGlobals.FASTException = ex;
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                ErrorMessage = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Unlike TelescopePark, this returns as soon as Park is issued and doesn't wait for
        /// Slewing to clear; the caller has to poll the mount itself.
        /// </summary>
        public bool TelescopeParkAsync()
        {
            ErrorMessage = "";
            try
            {
                while (!Telescope.CanPark) Thread.Sleep(1000);
                Telescope.Park();

                return true;
            }
            catch (Exception ex)
            {
                FASTGlobals.FASTException = ex;
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                ErrorMessage = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Unparks, then starts a MoveAxis motion at Rate in degrees per second, where ASCOM treats
        /// a rate of 0 as stop. Tracking is switched on afterwards. The result of Unpark isn't
        /// checked, so a parked mount that refuses to unpark fails at MoveAxis instead.
        /// </summary>
        public bool TelescopeMove(TelescopeAxes Axes, double Rate)
        {
            try
            {
                Unpark();
                Telescope.MoveAxis(Axes, Rate);
                Telescope.Tracking = true;

                return true;
            }
            catch (Exception ex)
            {
                FASTGlobals.FASTException = ex;
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                return false;
            }
        }

        /// <summary>
        /// Takes RA in hours and DEC in degrees, as the ASCOM call does, and blocks until the slew
        /// ends plus three seconds. It returns false without trying when TelescopeConnected is
        /// false.
        /// </summary>
        public bool SlewToCoordinates(double RA, double DEC)
        {
            ErrorMessage = "";
            if (TelescopeConnected)
                try
                {
                    // Tracking is switched on before the slew because ASCOM SlewToCoordinates
                    // requires tracking. The CanSlew wait that follows has no time limit.
                    Telescope.Tracking = true;
                    if (Telescope.AtPark) Telescope.Unpark();
                    while (!Telescope.CanSlew) Thread.Sleep(1000);

                    // IsSlewing is raised only around the blocking wait, so other threads can
                    // watch it while this one sleeps.
                    IsSlewing = true;
                    Telescope.SlewToCoordinates(RA, DEC);
                    while (Telescope.Slewing) Thread.Sleep(1000);
                    IsSlewing = false;
                    // Three one-second pauses after Slewing clears let the mount settle before
                    // callers expose.
                    for (var i = 0; i < 3; i++) Thread.Sleep(1000);

                    return true;
                }
                catch (Exception ex)
                {
                    FASTGlobals.FASTException = ex;
                    Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                    IsSlewing = false;
                    ErrorMessage = ex.Message;
                    return false;
                }

            return false;
        }

        /// <summary>
        /// MaxIm and PinPoint centring loop: slew, expose, solve, sync, then repeat the slew until
        /// the solved position is within tolerance or MaxTrials runs out. FASTSlewing is a ref flag
        /// the caller can watch; it is lowered on every exit.
        /// </summary>
        public bool SlewToTarget(double ExpTime, short FrameType, int Filter, double tolerance, double RA, double DEC,
            int MaxTrials, ref bool FASTSlewing, int Binning)
        {
            double TrialMultiplicationFactor = 1;
            var Trial = 0;
            ErrorMessage = "";
            FASTSlewing = true;
            try
            {
                Telescope.Tracking = true;
                // Binning is clamped so that 0 becomes 1 and anything above 3 becomes 3; negative
                // values pass through unchanged.
                if (Binning > 3) Binning = 3;
                if (Binning == 0)
                    Binning = 1;
                Camera.BinX = (short)Binning;
                Camera.BinY = (short)Binning;
                Unpark();
                SlewToCoordinates(RA, DEC);
                // CameraExpose returns the MaxIm document of the new frame, or null when the
                // exposure threw, which is treated here as a lost camera.
                var currentView = CameraExpose(ExpTime, FrameType, Filter);
                if (currentView == null)
                {
                    FASTSlewing = false;
                    throw new Exception("Camera connection lost");
                }

                // The bool from PlateSolve(Document) isn't checked. After a failed solve, the
                // RightAscensionFromPlateSolve and DeclinationFromPlateSolve fields keep the
                // values of the previous solve.
                PlateSolve(currentView);
                // The solved RA is stored in degrees and divided by 15 to give the hours Sync
                // expects. A failed first sync aborts the whole run through the catch, while the
                // sync inside the loop has its result ignored.
                var s = Sync(RightAscensionFromPlateSolve / 15.0, DeclinationFromPlateSolve);
                if (!s)
                    throw new Exception(ErrorMessage);
                // The RA gap is measured in hours times 3600 and the DEC gap in degrees times
                // 3600, each against tolerance × factor. For example, target 5.5 h and solved
                // 82.5° give 82.5 / 15 = 5.5, so the RA gap is 0.
                while (Abs(RA - RightAscensionFromPlateSolve / 15.0) * 3600 > tolerance * TrialMultiplicationFactor ||
                       Abs(DEC - DeclinationFromPlateSolve) * 3600 > tolerance * TrialMultiplicationFactor)
                {
                    // Running out of trials returns true with ErrorMessage set and the binning
                    // left as it was, so callers have to check ErrorMessage to notice the target
                    // wasn't reached.
                    if (Trial >= MaxTrials)
                    {
                        ErrorMessage = "Can't slew to target. FAST will stay here";
                        FASTSlewing = false;
                        return true;
                    }

                    // The tolerance loosens every second trial: trials 0–1 use factor 1, trials
                    // 2–3 use 1.5, and trials 4–5 use 2.25.
                    if (Trial != 0 && Trial % 2 == 0) TrialMultiplicationFactor *= 1.5;

                    SlewToCoordinates(RA, DEC);
                    currentView = CameraExpose(ExpTime, FrameType, Filter);
                    if (currentView == null)
                    {
                        FASTSlewing = false;
                        throw new Exception("Camera connection lost");
                    }

                    PlateSolve(currentView);
                    Sync(RightAscensionFromPlateSolve / 15, DeclinationFromPlateSolve);
                    Trial++;
                }

                // Binning goes back to 1 only on the success path; the catch below does the same
                // on failure.
                Camera.BinX = 1;
                Camera.BinY = 1;
                FASTSlewing = false;
                return true;
            }
            catch (Exception ex)
            {
                // Resetting binning is wrapped separately so that a camera failure here is only
                // traced and can't hide the original exception.
                try
                {
                    Camera.BinX = 1;
                    Camera.BinY = 1;
                }
                catch (Exception e)
                {
                    Tools.WriteTrace(e, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                }

                FASTGlobals.FASTException = ex;
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                ErrorMessage = ex.Message;
                FASTSlewing = false;
                return false;
            }
        }

        /// <summary>
        /// Centring loop for the built-in solver, with binning. It slews, exposes at Binning,
        /// solves, retries with a doubled exposure when the solver warns of few stars, then falls
        /// back to a quasi-blind solve. Finally it syncs and repeats the slew, or an alternative
        /// move, until the solved centre is within tolerance. It returns true on success and false
        /// with ErrorMessage set on failure; FASTSlewing tracks progress for the caller.
        /// </summary>
        public bool FASTPSSlewToTarget(double ExpTime, short FrameType, int Filter, double tolerance, double RA,
            double DEC, double Resolution, int MaxTrials, double SearchRadius, int KernelSize, double MaxMag,
            double MinMag, int MaxImageStars, int MaxTriangles, string DecSep, bool NearField, ref bool FASTSlewing,
            int MaxPSTrials, int Binning)
        {
            double TrialMultiplicationFactor = 1;
            var Trial = 0;
            ErrorMessage = "";
            // Reset to 1 on every call. The first pass exposes for ExpTime × 1, and the few-stars
            // retry raises it to 2, a value later passes keep.
            FASTGlobals.FASTPlateSolve.ExposureCorrectionFactor = 1;
            FASTSlewing = true;
            try
            {
                // Step log written to FAST\tmp\logstep1.fast. It is overwritten on each call and
                // closed after the first exposure.
                var logfile = new StreamWriter($"{FASTGlobals.FASTMyDocumentsPath}\\FAST\\tmp\\logstep1.fast");
                Unpark();
                Telescope.Tracking = true;
                logfile.WriteLine("Unpark done");
                SlewToCoordinates(RA, DEC);
                logfile.WriteLine("Slew done");
                // Binning is clamped here too, with 0 becoming 1 and values above 3 becoming 3,
                // before it scales the exposure, the plate scale and the star area.
                if (Binning > 3) Binning = 3;
                if (Binning == 0)
                    Binning = 1;
                FASTGlobals.FASTPlateSolve.Messages.Clear();
                // With the override on and a wheel present, the filter actually in the wheel is
                // used instead of the Filter argument. If the wheel position or its name can't be
                // read, the log shows the number instead of a name.
                if (FASTGlobals.FASTPlateSolve.OverrideMainFilterWithCurrentFilter && !FASTGlobals.FASTSession.NoFilterWheel)
                {
                    var thisfilter = "";
                    try
                    {
                        Filter = FASTGlobals.Automation.ASCOMFilterWheel.Position;
                        thisfilter = FASTGlobals.Automation.ASCOMFilterWheel.Names[Filter];
                    }
                    catch
                    {
                        thisfilter = Filter.ToString();
                    }
                    FASTGlobals.MainFormCompact.WriteLog($"> Plate solve filter is overrided with current filter: {thisfilter}", false, false);
                    FASTGlobals.FASTPlateSolve.Messages.Add(new PlateSolve.MessageStruct { Message = $"> Plate solve filter: overrided with current filter: {thisfilter}", UpdateType = false, SolveStep = -1 });
                }
                else
                {
                    try
                    {
                        // Only the filter name is logged here, from the ASCOM wheel or MaxIm's
                        // FilterNames depending on the interface. An index out of range lands in
                        // the catch, which logs 0.
                        if (!FASTGlobals.FASTOptics.InterfaceMaximDL)
                            FASTGlobals.MainFormCompact.WriteLog(
                                $"> Plate solver filter is: {FASTGlobals.Automation.ASCOMFilterWheel.Names[Filter]}", false, false);
                        else 
                            FASTGlobals.MainFormCompact.WriteLog($"> Plate solver filter is: {FASTGlobals.Automation.Camera.FilterNames[Filter]}", false, false);
                    }
                    catch
                    {
                        FASTGlobals.MainFormCompact.WriteLog("> Plate solver filter is: 0", false, false);
                    }
                }

                // This first message is queued before the reader thread starts, so the UI shows
                // the exposure, correction factor and binning before any solver output.
                FASTGlobals.FASTPlateSolve.Messages.Add(new PlateSolve.MessageStruct { Message = $"> Plate solve exposure {ExpTime.FASTToString()}s. Corrector factor is {FASTGlobals.FASTPlateSolve.ExposureCorrectionFactor}. Binning: {Binning.ToString()}", UpdateType = false, SolveStep = -1 });
                
                // The background thread drains Messages to the UI while this thread exposes and
                // solves. As a background thread it doesn't keep the process alive on exit.
                var t = new Thread(FASTGlobals.MainFormCompact.CheckPlateSolveMessages) { IsBackground = true };
                t.Start();
                logfile.WriteLine(FASTGlobals.FASTPlateSolve.ExposureCorrectionFactor.ToString());
                // Exposure is the correction factor times ExpTime; on the first pass the factor is
                // 1, so a 10 s request exposes for 10 s.
                var expimage = FASTPSCameraExpose(FASTGlobals.FASTPlateSolve.ExposureCorrectionFactor * ExpTime, FrameType,
                    Filter, Binning);
                logfile.WriteLine("Exposure done");
                logfile.Close();
                if (expimage == null)
                {
                    FASTSlewing = false;
                    ErrorMessage = "Exposing error";
                    throw new Exception(ErrorMessage);
                }

                Thread.Sleep(500);
                // RA is converted from hours to degrees for the solver, and Resolution is
                // multiplied by Binning. For example, 1.2"/px at bin 2 is passed as 2.4. The first
                // attempt is not quasi-blind.
                FASTGlobals.FASTSession.Astrometry = PlateSolve(expimage, RA * 15, DEC,
                    Resolution * Binning, //Scales the arcsec per pixel resolution only when Binning > 1
                    SearchRadius, KernelSize, MaxMag, MinMag, MaxImageStars, MaxTriangles, MaxPSTrials, false, Binning);
                while (t.IsAlive) Thread.Sleep(100);

                //Check for the few stars condition. If it's true, a new (2x) exposure is applied
                if (!FASTGlobals.FASTSession.Astrometry.Solved && FASTGlobals.FASTPlateSolve.PlateSolve.FewStarsWarning)
                {
                    // A factor of 2 doubles the retry exposure, so 10 s becomes 20 s. The factor
                    // stays at 2 for every later exposure in this call.
                    FASTGlobals.FASTPlateSolve.ExposureCorrectionFactor = 2;
                    try
                    {
                        // The previous reader is aborted, ignoring any failure, before Messages is
                        // cleared and a new reader is started, so only one thread reads the list.
                        if (t.IsAlive) t.Abort();
                    }
                    catch
                    {
                    }

                    FASTGlobals.FASTPlateSolve.Messages.Clear();
                    FASTGlobals.FASTPlateSolve.Messages.Add(new PlateSolve.MessageStruct { Message = $"> Plate solve exposure {ExpTime.FASTToString()}s. Corrector factor is {FASTGlobals.FASTPlateSolve.ExposureCorrectionFactor}", UpdateType = false, SolveStep = -1 });
                    t = new Thread(FASTGlobals.MainFormCompact.CheckPlateSolveMessages) { IsBackground = true };
                    t.Start();
                    expimage = FASTPSCameraExpose(FASTGlobals.FASTPlateSolve.ExposureCorrectionFactor * ExpTime, FrameType,
                        Filter, Binning);
                    if (expimage == null)
                    {
                        FASTSlewing = false;
                        throw new Exception("Exposing error");
                    }

                    Thread.Sleep(500);
                    FASTGlobals.FASTSession.Astrometry = PlateSolve(expimage, RA * 15, DEC,
                        Resolution * Binning, //Scales the arcsec per pixel resolution only when Binning > 1
                        SearchRadius, KernelSize, MaxMag, MinMag, MaxImageStars, MaxTriangles, MaxPSTrials, false, Binning);
                }

                // Last resort: a quasi-blind solve of the latest image with no new exposure. If
                // that fails too, the method throws "Unable to plate solve".
                if (!FASTGlobals.FASTSession.Astrometry.Solved)
                {
                    try
                    {
                        if (t.IsAlive) t.Abort();
                    }
                    catch
                    {
                    }

                    FASTGlobals.FASTPlateSolve.Messages.Clear();
                    t = new Thread(FASTGlobals.MainFormCompact.CheckPlateSolveMessages) { IsBackground = true };
                    t.Start();
                    Thread.Sleep(500);
                    FASTGlobals.FASTSession.Astrometry = PlateSolve(expimage, RA * 15, DEC,
                        Resolution * Binning, //Scales the arcsec per pixel resolution only when Binning > 1
                        SearchRadius, KernelSize, MaxMag, MinMag, MaxImageStars, MaxTriangles, MaxPSTrials, true, Binning); //Quasi-Blind Solve
                    if (!FASTGlobals.FASTSession.Astrometry.Solved)
                    {
                        FASTSlewing = false;
                        ErrorMessage = "Unable to plate solve";
                        throw new Exception(ErrorMessage);
                    }
                }

                /**************************/
                /* Telescope synchronized */
                /**************************/
                if (FASTGlobals.FASTPlateSolve.PlateSolveOnSlew)
                {
                    // With DisableSync on, the mount isn't synced, and the correction loop below
                    // moves toward the target through the fallback methods instead of a plain
                    // slew.
                    if (!FASTGlobals.FASTPlateSolve.DisableSync)
                    {
                        FASTGlobals.SyncFailed = false;
                        // The plate centre comes in degrees and is divided by 15 for Sync. A
                        // failed sync is only traced, and the log below still reports it as done.
                        if (!Sync(FASTGlobals.FASTSession.Astrometry.PlateCenter.RA / 15.0,
                            FASTGlobals.FASTSession.Astrometry.PlateCenter.DEC))
                        {
                            Tools.WriteTrace(new Exception("Sync Failed. Trying going to target manually"),
                                FASTGlobals.TraceFile, true);
                        }

                        FASTGlobals.MainFormCompact.WriteLog("> 'Sync disabled' flag is off. Sync done", false, false);
                    }
                    else
                        FASTGlobals.MainFormCompact.WriteLog("> 'Sync disabled' flag is on. No sync needed", false, false);
                }
                else
                {
                    // Without plate-solve-on-slew, the method returns true right after the solve.
                    // This skips the centring loop, the binning reset and the flip update.
                    FASTGlobals.MainFormCompact.WriteLog("> 'Plate solve on slew' flag is off. No sync needed", false, false);
                    return true;
                }

                // Shorter RA gap in hours around the 24 h circle. For example, 23.5 h and 0.5 h
                // give a direct gap of 23 and a wrap-around gap of 0.5 + 0.5 = 1, so 1 is kept.
                double ARArcsecDistance = 0;
                var maxRA = Max(RA, FASTGlobals.FASTSession.Astrometry.PlateCenter.RA / 15.0);
                var minRA = Min(RA, FASTGlobals.FASTSession.Astrometry.PlateCenter.RA / 15.0);
                if ((24 - maxRA) + minRA > maxRA - minRA)
                    ARArcsecDistance = maxRA - minRA;
                else
                    ARArcsecDistance = (24 - maxRA) + minRA;
                //Testing Plate center distance from target
                while (FASTGlobals.FASTPlateSolve.PlateSolve.Astrometry
                           .PixelDistanceFromPlateCenter > tolerance * TrialMultiplicationFactor)
                {
                    // The loop runs while the solver's PixelDistanceFromPlateCenter exceeds
                    // tolerance × factor. It reads the solver instance from the latest PlateSolve
                    // call. Reaching MaxTrials throws, so unlike SlewToTarget this path ends with
                    // false.
                    if (Trial >= MaxTrials)
                    {
                        ErrorMessage = "Can't slew to target. FAST will stay here";
                        throw new Exception(ErrorMessage);
                    }

                    // The tolerance loosens every second trial, as in SlewToTarget: factor 1 for
                    // trials 0–1, 1.5 for 2–3, and 2.25 for 4–5.
                    if (Trial != 0 && Trial % 2 == 0) TrialMultiplicationFactor *= 1.5;

                    // A plain slew to the target is used only while the mount is trusted to be
                    // synced. Otherwise the mount is moved by the measured offset.
                    if (!FASTGlobals.SyncFailed && !FASTGlobals.FASTPlateSolve.DisableSync)
                    {
                        if (!SlewToCoordinates(RA, DEC))
                        {
                            ErrorMessage = "Slewing Failed. Manually go-to target Failed. FAST will stay here";
                            throw new Exception(ErrorMessage);
                        }
                    }
                    else
                    {
                        FASTGlobals.MainFormCompact.WriteLog("> Approximation to the target using PulseGuide", false, false);
                        // Three fallbacks are tried in order: guide pulses, MoveAxis at a computed
                        // rate, then a slew to a point mirrored about the target. Each takes the
                        // target and the solved centre in degrees, and each is tried only if the
                        // one before returned false.
                        var s = PulseGuideGoToTarget(RA * 15, DEC, FASTGlobals.FASTSession.Astrometry.PlateCenter.RA,
                            FASTGlobals.FASTSession.Astrometry.PlateCenter.DEC);
                        if (!s)
                        {
                            FASTGlobals.MainFormCompact.WriteLog("> Approximation to the target using PulseGuide failed", false, false);
                            FASTGlobals.MainFormCompact.WriteLog("> Now trying with MoveAxis", false, false);
                            var s2 = MoveAxisGoToTarget(RA * 15, DEC, FASTGlobals.FASTSession.Astrometry.PlateCenter.RA,
                            FASTGlobals.FASTSession.Astrometry.PlateCenter.DEC);
                            if (!s2)
                            {
                                FASTGlobals.MainFormCompact.WriteLog("> Approximation to the target using MoveAxis failed", false, false);
                                FASTGlobals.MainFormCompact.WriteLog("> Now trying with MoveAxis", false, false);
                                var s3 = SlewToWithOffsetGoToTarget(RA * 15, DEC, FASTGlobals.FASTSession.Astrometry.PlateCenter.RA,
                                FASTGlobals.FASTSession.Astrometry.PlateCenter.DEC);
                                if (!s3)
                                {
                                    FASTGlobals.MainFormCompact.WriteLog(
                                        "Sync Failed. Manually go-to target Failed. FAST will stay here", false, false);
                                    // Throws with whatever ErrorMessage the last fallback left,
                                    // which the catch returns as false.
                                    throw new Exception(ErrorMessage);
                                }
                            }
                        }
                    }

                    // The old solver is dropped and a collection forced so its buffers are freed
                    // before the next exposure. The PlateSolve call below builds a new instance.
                    if (FASTGlobals.FASTPlateSolve.PlateSolve != null)
                    {
                        FASTGlobals.FASTPlateSolve.PlateSolve = null;
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                    }

                    // The previous reader thread is stopped before Messages is cleared and a new
                    // reader started for this pass.
                    try
                    {
                        if (t.IsAlive)
                            t.Abort();
                    }
                    catch
                    {
                    }

                    FASTGlobals.FASTPlateSolve.Messages.Clear();
                    FASTGlobals.FASTPlateSolve.Messages.Add(new PlateSolve.MessageStruct { Message = $"> Plate solve exposure {ExpTime.FASTToString()}s. Corrector factor is {FASTGlobals.FASTPlateSolve.ExposureCorrectionFactor}", UpdateType = false, SolveStep = -1 });
                    t = new Thread(FASTGlobals.MainFormCompact.CheckPlateSolveMessages) { IsBackground = true };
                    t.Start();
                    // The new exposure uses the current correction factor, which is still 2 if the
                    // few-stars retry ran earlier.
                    expimage = FASTPSCameraExpose(FASTGlobals.FASTPlateSolve.ExposureCorrectionFactor * ExpTime, FrameType,
                        Filter, Binning);
                    if (expimage == null)
                    {
                        FASTSlewing = false;
                        ErrorMessage = "Camera connection lost";
                        throw new Exception(ErrorMessage);
                    }

                    Thread.Sleep(500);
                    FASTGlobals.FASTSession.Astrometry = PlateSolve(expimage, RA * 15, DEC,
                        Resolution * Binning, //Scales the arcsec per pixel resolution only when Binning > 1
                        SearchRadius, KernelSize, MaxMag, MinMag, MaxImageStars, MaxTriangles, MaxPSTrials, false, Binning);

                    Thread.Sleep(500);
                    // The reader is aborted half a second after the solve returns, whether or not
                    // it solved, before the result is checked.
                    t.Abort();
                    if (!FASTGlobals.FASTSession.Astrometry.Solved)
                    {
                        FASTSlewing = false;
                        ErrorMessage = "Unable to plate solve";
                        throw new Exception(ErrorMessage);
                    }

                    // SyncFailed is lowered before every sync. A failed sync is only traced, and
                    // the loop goes on with the next distance check.
                    FASTGlobals.SyncFailed = false;
                    if (!Sync(FASTGlobals.FASTSession.Astrometry.PlateCenter.RA / 15.0,
                            FASTGlobals.FASTSession.Astrometry.PlateCenter.DEC))
                    {
                        Tools.WriteTrace(new Exception("Sync Failed. Trying going to target manually"),
                            FASTGlobals.TraceFile, true);
                    }

                    // The RA gap is recomputed with the same wrap rule as before the loop, from
                    // the new plate centre.
                    maxRA = Max(RA, FASTGlobals.FASTSession.Astrometry.PlateCenter.RA / 15.0);
                    minRA = Min(RA, FASTGlobals.FASTSession.Astrometry.PlateCenter.RA / 15.0);
                    ARArcsecDistance = 0;
                    if ((24 - maxRA) + minRA > maxRA - minRA)
                        ARArcsecDistance = maxRA - minRA;
                    else
                        ARArcsecDistance = (24 - maxRA) + minRA;

                    Trial++;
                }

                // Binning is reset on whichever camera the interface flag selects.
                if (!FASTGlobals.FASTOptics.InterfaceMaximDL)
                {
                    ASCOMCamera.BinX = 1;
                    ASCOMCamera.BinY = 1;
                }
                else
                {
                    Camera.BinX = 1;
                    Camera.BinY = 1;
                }

                FASTSlewing = false;
                // While a session runs, the flip state is recomputed from sidereal time and mount
                // RA, both in degrees. The catch repeats this so the session sees the mount's real
                // side after a failure too.
                if (FASTGlobals.FASTSession.SessionRunning)
                {
                    FASTGlobals.FASTSession.Flipped = FASTGlobals.Tools.CheckIfFlipped(FASTGlobals.Automation.Telescope.SiderealTime * 15.0, FASTGlobals.Automation.Telescope.RightAscension * 15.0);
                    FASTGlobals.MainFormCompact.WriteLog($"> Setting flip global variable to: {(FASTGlobals.FASTSession.Flipped ? "flipped" : "not yet flipped")}", false, false);
                }
                return true;
            }
            catch (Exception ex)
            {
                // The trace is forced on regardless of the trace setting. Only the ASCOM camera's
                // binning is reset here, and ErrorMessage keeps the text set before the throw.
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, true);
                FASTSlewing = false;
                try
                {
                    ASCOMCamera.BinX = 1;
                    ASCOMCamera.BinY = 1;
                }
                catch (Exception e)
                {
                    Tools.WriteTrace(e, FASTGlobals.TraceFile, true);
                }

                FASTGlobals.FASTException = ex;
                if (FASTGlobals.FASTSession.SessionRunning)
                {
                    FASTGlobals.FASTSession.Flipped = FASTGlobals.Tools.CheckIfFlipped(FASTGlobals.Automation.Telescope.SiderealTime * 15.0, FASTGlobals.Automation.Telescope.RightAscension * 15.0);
                    FASTGlobals.MainFormCompact.WriteLog($"> Setting flip global variable to: {(FASTGlobals.FASTSession.Flipped ? "flipped" : "not yet flipped")}", false, false);
                }
                return false; //back to fast
            }
        }

        /// <summary>
        /// This class peforms slewing to target and pointing checking by means of FAST own plate solving using QuasiBlindPlateSolve method
        /// </summary>
        /// <param name="ExpTime">Exposure time in seconds</param>
        /// <param name="FrameType">DSLR frame type. 1=Light</param>
        /// <param name="Filter">Filter position</param>
        /// <param name="tolerance">Pointing tolerance in arcsec. Near target like within 10-15'</param>
        /// <param name="RA">Right ascension in decimal hour format</param>
        /// <param name="DEC">Declination in decimal degree format</param>
        /// <returns>True on success, on error False</returns>
        /// <remarks>This function is used on single target slewing</remarks>
        public bool FASTPSSlewToTarget(double ExpTime, short FrameType, int Filter, double tolerance, double RA,
            double DEC, double Resolution, int MaxTrials, double SearchRadius, int KernelSize, double MaxMag,
            double MinMag, int MaxImageStars, int MaxTriangles, string DecSep, bool NearField, ref bool FASTSlewing,
            int MaxPSTrials)
        {
            double TrialMultiplicationFactor = 1;
            var Trial = 0;
            ErrorMessage = "";
            // The correction factor is reset but not changed later in this overload, so every
            // exposure uses ExpTime as given.
            FASTGlobals.FASTPlateSolve.ExposureCorrectionFactor = 1;
            FASTSlewing = true;
            try
            {
                var logfile = new StreamWriter($"{FASTGlobals.FASTMyDocumentsPath}\\FAST\\tmp\\logstep1.fast");
                Unpark();
                logfile.WriteLine("Unpark done");
                SlewToCoordinates(RA, DEC);
                logfile.WriteLine("Slew done");
                // A bool fourth argument selects the second FASTPSCameraExpose overload. With
                // false, the frame size is left as it is and binning is 1.
                var expimage =
                    FASTPSCameraExpose(ExpTime, FrameType, Filter,
                        false, 1); //usually no filter wheel used for an approximate first frame
                logfile.WriteLine("Exposure done");
                logfile.Close();
                if (expimage == null)
                {
                    FASTSlewing = false;
                    throw new Exception("Camera connection lost");
                }

                // Both branches produce the same timestamped path under FAST\tmp. A failure to
                // build it is ignored, leaving the previous path in SessionTmpImageFile.
                try
                {
                    if (!FASTGlobals.FASTOptics.InterfaceMaximDL)
                        FASTGlobals.FASTSession.SessionTmpImageFile = $"{FASTGlobals.FASTMyDocumentsPath}\\FAST\\tmp\\tmp_im_{GetTimeStamp()}.fit";
                    else
                        FASTGlobals.FASTSession.SessionTmpImageFile =
                            $"{FASTGlobals.FASTMyDocumentsPath}\\FAST\\tmp\\tmp_im_{GetTimeStamp()}.fit";
                }
                catch
                {
                }

                // The PlateSolve call below discards any existing solver and builds its own from
                // the shared settings. Its quasi-blind mode comes from the true argument passed to
                // it.
                FASTGlobals.FASTPlateSolve.PlateSolve = new PlateSolve(FASTGlobals.Network,
                    FASTGlobals.FASTPlateSolve.SavePeaks, FASTGlobals.FASTSession.SessionTmpImageFile,
                    FASTGlobals.FASTPlateSolve.HiRes, FASTGlobals.FASTPlateSolve.G18CataloguePath);
                FASTGlobals.FASTPlateSolve.PlateSolve.QuasiBlindPlateSolve = true;
                FASTGlobals.FASTSession.Astrometry = PlateSolve(expimage, RA * 15, DEC, Resolution, SearchRadius,
                    KernelSize, MaxMag, MinMag, MaxImageStars, MaxTriangles, MaxPSTrials, true, 1);
                if (!FASTGlobals.FASTSession.Astrometry.Solved)
                {
                    FASTSlewing = false;
                    ErrorMessage = "Unable to plate solve";
                    throw new Exception(ErrorMessage);
                }

                // The result of this first sync isn't checked. The loop below measures the solved
                // centre directly and syncs again each pass.
                Sync(FASTGlobals.FASTSession.Astrometry.PlateCenter.RA / 15.0,
                    FASTGlobals.FASTSession.Astrometry.PlateCenter.DEC);
                //Testing Plate center distance from target
                while (FASTGlobals.FASTSession.Astrometry.PlateCenter.DEC - DEC > tolerance * TrialMultiplicationFactor ||
                       FASTGlobals.FASTSession.Astrometry.PlateCenter.RA - RA * 15 > tolerance * TrialMultiplicationFactor)
                {
                    // The loop continues while the plate centre minus the target, in degrees,
                    // exceeds tolerance × factor for DEC or RA. RA is converted from hours first,
                    // so a target of 10.0 h becomes 150°, and a centre of 150.3° gives 0.3.
                    if (Trial >= MaxTrials)
                    {
                        ErrorMessage = "Can't slew to target. FAST will stay here";
                        throw new Exception(ErrorMessage);
                    }

                    if (Trial != 0 && Trial % 2 == 0) TrialMultiplicationFactor *= 1.5;
                    SlewToCoordinates(RA, DEC);
                    expimage =
                        FASTPSCameraExpose(ExpTime, FrameType, Filter,
                            false, 1); //usually no filter wheel used for an approximate first frame
                    if (expimage == null)
                    {
                        FASTSlewing = false;
                        ErrorMessage = "Camera connection lost";
                        throw new Exception(ErrorMessage);
                    }

                    try
                    {
                        if (FASTGlobals.FASTOptics.InterfaceMaximDL)
                            FASTGlobals.FASTSession.SessionTmpImageFile =
                                $"{FASTGlobals.FASTMyDocumentsPath}\\FAST\\tmp\\tmp_im_{GetTimeStamp()}.fit";
                        else
                            FASTGlobals.FASTSession.SessionTmpImageFile =
                                $"{FASTGlobals.FASTMyDocumentsPath}\\FAST\\tmp\\tmp_im_{GetTimeStamp()}.fit";
                    }
                    catch
                    {
                    }

                    // From the second pass on, UsePixelScale replaces Resolution with the
                    // session's measured plate scale for this and every later solve.
                    if (FASTGlobals.FASTPlateSolve.UsePixelScale)
                        Resolution = FASTGlobals.FASTSession.PlateScale;
                    FASTGlobals.FASTPlateSolve.PlateSolve = new PlateSolve(FASTGlobals.Network,
                        FASTGlobals.FASTPlateSolve.SavePeaks, FASTGlobals.FASTSession.SessionTmpImageFile,
                        FASTGlobals.FASTPlateSolve.HiRes, FASTGlobals.FASTPlateSolve.G18CataloguePath);
                    FASTGlobals.FASTPlateSolve.PlateSolve.QuasiBlindPlateSolve = true;
                    FASTGlobals.FASTSession.Astrometry = PlateSolve(expimage, RA * 15, DEC, Resolution, SearchRadius,
                        KernelSize, MaxMag, MinMag, MaxImageStars, MaxTriangles, MaxPSTrials, true, 1);
                    if (!FASTGlobals.FASTSession.Astrometry.Solved)
                    {
                        FASTSlewing = false;
                        ErrorMessage = "Unable to plate solve";
                        throw new Exception(ErrorMessage);
                    }

                    FASTGlobals.SyncFailed = false;
                    if (!Sync(FASTGlobals.FASTSession.Astrometry.PlateCenter.RA / 15.0,
                            FASTGlobals.FASTSession.Astrometry.PlateCenter.DEC))
                    {
                        Tools.WriteTrace(new Exception("Sync Failed. Trying going to target manually"),
                            FASTGlobals.TraceFile, true);
                    }

                    Trial++;
                }

                // Binning is reset on whichever camera the interface flag selects before reporting
                // success.
                if (!FASTGlobals.FASTOptics.InterfaceMaximDL)
                {
                    ASCOMCamera.BinX = 1;
                    ASCOMCamera.BinY = 1;
                }
                else
                {
                    Camera.BinX = 1;
                    Camera.BinY = 1;
                }

                FASTSlewing = false;
                return true;
            }
            catch (Exception ex)
            {
                // The catch resets binning on the selected camera, tracing any failure, then
                // records the exception and its message and returns false.
                FASTSlewing = false;
                try
                {
                    if (!FASTGlobals.FASTOptics.InterfaceMaximDL)
                    {
                        ASCOMCamera.BinX = 1;
                        ASCOMCamera.BinY = 1;
                    }
                    else
                    {
                        Camera.BinX = 1;
                        Camera.BinY = 1;
                    }
                }
                catch (Exception e)
                {
                    Tools.WriteTrace(e, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                }

                FASTGlobals.FASTException = ex;
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                ErrorMessage = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Runs the built-in solver on a row-major image, given the initial RA in degrees, DEC,
        /// plate scale and search settings. It returns the solver's Astrometry, or an unsolved
        /// result on any exception, so callers can always read Solved. The solver instance stays in
        /// FASTPlateSolve.PlateSolve for fields such as FewStarsWarning and
        /// PixelDistanceFromPlateCenter.
        /// </summary>
        public AstrometricResults PlateSolve(short[][] ImageArray, double InitRA, double InitDEC, double Resolution,
            double SearchRadius, int KernelSize, double MaxMag, double MinMag, int MaxImageStars, int MaxTriangles,
            int MaxTrials, bool QuaseBlindSolve, int Binning)
        {
            try
            {
                // The current UTC date, formatted yyyy-MM-dd, is passed to Solve.
                var dt = DateTime.Now;
                dt = dt.ToUniversalTime();
                var ds = dt.ToString("yyyy-MM-dd");
                // Any previous solver is released and collected first, so only one instance's
                // buffers are held at a time.
                if (FASTGlobals.FASTPlateSolve.PlateSolve != null)
                {
                    FASTGlobals.FASTPlateSolve.PlateSolve = null;
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }

                // Each solve gets its own TIFF path under the FAST folder, named with a timestamp.
                FASTGlobals.FASTPlateSolve.PlateSolve = new PlateSolve(FASTGlobals.Network,
                    FASTGlobals.FASTPlateSolve.SavePeaks,
                    $"{FASTGlobals.FASTMyDocumentsPath}\\FAST\\{"tempsolve"}_{GetTimeStamp()}.tif",
                    FASTGlobals.FASTPlateSolve.HiRes, FASTGlobals.FASTPlateSolve.G18CataloguePath);
                FASTGlobals.FASTPlateSolve.PlateSolve.QuasiBlindPlateSolve = QuaseBlindSolve;
                // Width is the length of the first row and height is the row count, matching the
                // [y][x] layout of the exposure helpers. StarArea is divided by Binning, so 20 at
                // bin 2 becomes 10. Messages is passed by reference so the solver can append
                // progress for the reader thread.
                FASTGlobals.FASTPlateSolve.PlateSolve.Solve(ImageArray, InitRA, InitDEC, Resolution, SearchRadius,
                    KernelSize, MaxImageStars, MaxTriangles, MinMag, MaxMag,
                    FASTGlobals.FASTPlateSolve.StarArea / Binning,
                    1.0 / 30, 30, ImageArray[0].Length, ImageArray.Length, FASTGlobals.FASTPlateSolve.CataloguePath, ds,
                    true, ref FASTGlobals.FASTPlateSolve.Messages, MaxTrials, FASTGlobals.FASTPlateSolve.ResampleOnPlateSolve,
                    FASTGlobals.FASTPlateSolve.AIOn);
                // The result is read from the solver after Solve returns. The half-second pause
                // before returning gives the reader thread time to pick up the last messages.
                var s = new AstrometricResults();
                s = FASTGlobals.FASTPlateSolve.PlateSolve.Astrometry;
                Thread.Sleep(500);
                return s;
            }
            catch (Exception ex)
            {
                FASTGlobals.FASTException = ex;
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
            }

            // An unsolved result is returned instead of null, so callers can test Solved. An empty
            // ImageArray also ends here, because ImageArray[0] throws.
            var s2 = new AstrometricResults();
            s2.Solved = false;
            return s2;
        }

        /// <summary>
        /// Slew to celestial coordinates and returns the plate solved coordinates
        /// </summary>
        /// <param name="ExpTime">Exposure time in seconds</param>
        /// <param name="FrameType">FIT frame type. 1=Light</param>
        /// <param name="Filter">Filter position. Position zero if unsure </param>
        /// <param name="RA">Right ascension in decimal hour format</param>
        /// <param name="DEC">Declination in decimal degree format</param>
        /// <returns>A double array with the solved telescope coordinates. (999, 999 if solving failed)</returns>
        /// <remarks></remarks>
        public double[] SlewToTargetForPA(double ExpTime, short FrameType, int Filter, double RA, double DEC,
            int Binning, string Path, bool IsAscom)
        {
            // Returns a two-element array of solved RA in degrees and DEC, or 999, 999 when any
            // step fails. Both interface paths report RA in degrees: MaxIm through CenterRA * 15,
            // and the built-in solver through PlateCenter.RA.
            ErrorMessage = "";
            try
            {
                // MaxIm path: slew, take and save a frame to Path, then run PinPoint on the
                // camera's current document.
                if (!IsAscom)
                {
                    Camera.BinX = (short)Binning;
                    Camera.BinY = (short)Binning;
                    Unpark();
                    SlewToCoordinates(RA, DEC);
                    // This save call sets binning to 1 itself and resets it to 1 afterwards.
                    // PinPoint then reads the pixel sizes, focal length and object coordinates
                    // from the FITS keys of the camera document.
                    CameraExposeAndSave(ExpTime, "", Filter, Path, false, "", 1);
                    var lastimage = Camera.Document;
                    if (lastimage == null) throw new Exception("Camera connection lost");

                    var result = new double[2];
                    // On success the PinPoint centre is copied from the fields
                    // PlateSolve(Document) fills. On failure both values are 999.
                    if (PlateSolve(lastimage))
                    {
                        result[0] = RightAscensionFromPlateSolve;
                        result[1] = DeclinationFromPlateSolve;
                    }
                    else
                    {
                        result[0] = 999;
                        result[1] = 999;
                    }

                    Camera.BinX = 1;
                    Camera.BinY = 1;
                    return result;
                }
                else
                {
                    // The ASCOM path pre-fills 999, so each early return below reports failure
                    // without more code.
                    var result = new double[2];
                    result[0] = 999;
                    result[1] = 999;
                    Unpark();
                    if (!SlewToCoordinates(RA, DEC))
                        return result;

                    // An int fifth argument selects the first FASTPSCameraExpose overload, which
                    // sets the full frame at the given binning.
                    var lastimage =
                        FASTPSCameraExpose(ExpTime, FrameType, Filter, Binning); //short[][] frame rectangular matrix
                    if (lastimage == null) return result;

                    // The reader thread is started a quarter second before solving so it is
                    // running when the solver's first messages arrive.
                    var t = new Thread(FASTGlobals.MainFormCompact.CheckPlateSolveMessages) { IsBackground = true };
                    t.Start();
                    Thread.Sleep(250);
                    FASTGlobals.FASTPlateSolve.PlateSolve = new PlateSolve(FASTGlobals.Network,
                        FASTGlobals.FASTPlateSolve.SavePeaks,
                        $"{FASTGlobals.FASTMyDocumentsPath}\\{"tempsolve"}_{GetTimeStamp()}.tif",
                        FASTGlobals.FASTPlateSolve.HiRes, FASTGlobals.FASTPlateSolve.G18CataloguePath);
                    // The values from PlateSolveThread are mapped by position: p[0] is the kernel
                    // size, p[1] the maximum image stars, p[2] the maximum triangles, p[3] the
                    // minimum magnitude and p[4] the maximum magnitude.
                    var p = FASTGlobals.MainFormCompact.PlateSolveThread();
                    // Field width in degrees along the longer side: pixels / 3600 × arcsec per
                    // pixel. For example, 4000 px at 1.5"/px gives 4000 / 3600 × 1.5 = 1.667.
                    // PSSearchRadiusPercentage 50 then gives a search radius of 0.833.
                    double ResFactor = (lastimage.Length > lastimage[0].Length)
                        ? lastimage.Length
                        : lastimage[0].Length; //image pixel size
                    ResFactor /= 3600; //this is the distance between two point on the sphere in degree corresponding to ~the first star pixel index X and the last pixel index X
                    ResFactor *= FASTGlobals.FASTOptics.Resolution; //degrees * arcsec/xpixel
                    var res = PlateSolve(lastimage, RA * 15, DEC,
                        FASTGlobals.FASTOptics.Resolution * Binning, //Scales the arcsec per pixel resolution only when Binning > 1
                        ResFactor * FASTGlobals.FASTPlateSolve.PSSearchRadiusPercentage / 100, ToInt32(p[0]),
                        p[4], p[3], ToInt32(p[1]), ToInt32(p[2]), FASTGlobals.FASTPlateSolve.PSTrials,
                        false, Binning);
                    // An unsolved result returns the 999 pair. On success the reader is aborted
                    // half a second later and the plate centre is returned.
                    if (!res.Solved)
                    {
                        return result;
                    }

                    Thread.Sleep(500);
                    t.Abort();
                    result[0] = res.PlateCenter.RA;
                    result[1] = res.PlateCenter.DEC;
                    return result;
                }
            }
            catch (Exception ex)
            {
                // Any exception resets MaxIm binning on that path, traces failures of the reset,
                // and returns 999, 999 with ErrorMessage set.
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                try
                {
                    if (!IsAscom)
                    {
                        Camera.BinX = 1;
                        Camera.BinY = 1;
                    }
                }
                catch (Exception e)
                {
                    Tools.WriteTrace(e, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                }

                ErrorMessage = ex.Message;
                var resultE = new double[2];
                resultE[0] = 999;
                resultE[1] = 999;
                return resultE;
            }
        }

        /// <summary>
        /// Opens File into a new MaxIm Document held in Image. It returns false with the message in
        /// ErrorMessage when opening throws.
        /// </summary>
        public bool LoadImage(string File)
        {
            ErrorMessage = "";
            try
            {
                Image = new Document();
                Image.OpenFile(File);
                return true;
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                FASTGlobals.FASTException = ex;
                ErrorMessage = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Waits for any slew to end, unparks if needed, then sets the sidereal rate and switches
        /// tracking on. Without a connected mount it returns false with an empty ErrorMessage.
        /// </summary>
        public bool Tracking()
        {
            ErrorMessage = "";
            if (TelescopeConnected)
                try
                {
                    while (Telescope.Slewing) Thread.Sleep(1000);
                    // Unparking comes before the rate and tracking are set.
                    if (Telescope.AtPark) Telescope.Unpark();
                    Telescope.TrackingRate = DriveRates.driveSidereal;
                    Telescope.Tracking = true;
                    return true;
                }
                catch (Exception ex)
                {
                    Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                    FASTGlobals.FASTException = ex;
                    ErrorMessage = ex.Message;
                    return false;
                }

            return false;
        }

        /// <summary>
        /// Callers in this class ignore the bool result, so an unpark failure shows only in
        /// ErrorMessage and the trace.
        /// </summary>
        public bool Unpark()
        {
            ErrorMessage = "";
            try
            {
                Telescope.Unpark();
                return true;
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                FASTGlobals.FASTException = ex;
                ErrorMessage = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Waits for any slew to finish, then stops tracking. Without a connected mount it returns
        /// false with an empty ErrorMessage.
        /// </summary>
        public bool StopTracking()
        {
            ErrorMessage = "";
            if (TelescopeConnected)
                try
                {
                    while (Telescope.Slewing) Thread.Sleep(1000);
                    Telescope.Tracking = false;
                    return true;
                }
                catch (Exception ex)
                {
                    Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                    FASTGlobals.FASTException = ex;
                    ErrorMessage = ex.Message;
                    return false;
                }

            return false;
        }

        /// <summary>
        /// On the MaxIm path it links the CCDCamera; on the ASCOM path it builds or reuses the
        /// driver, connects it and stores its ID. Both raise CameraConnected. Any failure sets
        /// ASCOMCamera to null, even on the MaxIm path.
        /// </summary>
        public bool ConnectCamera(bool IsASCOM)
        {
            ErrorMessage = "";
            try
            {
                if (!IsASCOM)
                {
                    // The MaxIm camera object is reused after DisconnectCamera unlinked it.
                    if (Camera == null)
                        Camera = new CCDCamera();
                    Camera.LinkEnabled = true;
                }
                else
                {
                    // An existing driver object is reused. Only a missing one triggers the
                    // Chooser, when no ID is stored, and a new driver.
                    if (ASCOMCamera == null)
                    {
                        if (FASTGlobals.CameraID == "")
                        {
                            var MyChooser = new Chooser();
                            MyChooser.DeviceType = "Camera";
                            FASTGlobals.CameraID = MyChooser.Choose();
                        }

                        ASCOMCamera = new ASCOM.DriverAccess.Camera(FASTGlobals.CameraID);
                    }

                    // The ID file is written only after Connected succeeds. A write failure is
                    // only traced.
                    ASCOMCamera.Connected = true;
                    try
                    {
                        var sr = new StreamWriter($"{FASTGlobals.FASTMyDocumentsPath}\\FAST\\tmp\\CameraID.fast");
                        sr.WriteLine(FASTGlobals.CameraID);
                        sr.Close();
                    }
                    catch (Exception ex)
                    {
                        Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                    }
                }

                // The flag is shared by both interfaces, so it reflects only the camera the caller
                // asked for.
                CameraConnected = true;
                return true;
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                FASTGlobals.FASTException = ex;
                ErrorMessage = ex.Message;
                // Dropping the driver makes the next call build a fresh one, and ask the Chooser
                // again only if CameraID is still empty.
                ASCOMCamera = null;
                return false;
            }
        }

        /// <summary>
        /// Unlinks the MaxIm camera or disconnects and drops the ASCOM driver, and always returns
        /// true. When CameraConnected is already false, nothing is touched.
        /// </summary>
        public bool DisconnectCamera(bool IsASCOM)
        {
            ErrorMessage = "";
            if (!IsASCOM)
            {
                if (CameraConnected)
                    try
                    {
                        Camera.LinkEnabled = false;
                        CameraConnected = false;
                    }
                    catch (Exception ex)
                    {
                        FASTGlobals.FASTException = ex;
                        Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                        // A failed unlink drops the MaxIm camera object, so ConnectCamera creates
                        // a new one next time.
                        Camera = null;
                        CameraConnected = false;
                    }

                return true;
            }
            else
            {
                if (CameraConnected)
                    try
                    {
                        ASCOMCamera.Connected = false;
                        CameraConnected = false;
                        ASCOMCamera = null;
                    }
                    catch (Exception ex)
                    {
                        FASTGlobals.FASTException = ex;
                        Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                        ASCOMCamera = null;
                        CameraConnected = false;
                    }

                return true;
            }
        }

        /// <summary>
        /// Creates the FocusMax controller only when none exists, first killing any running
        /// FocusMax process. A second call with FControl set returns true without touching
        /// FocuserConnected.
        /// </summary>
        public bool ConnectFocuser()
        {
            ErrorMessage = "";
            try
            {
                if (FControl == null)
                {
                    Process[] processes = Process.GetProcessesByName("FocusMax");
                    if (processes.Length != 0)
                    {
                        foreach (var p in processes) p.Kill();
                    }

                    FControl = new FocusMax.FocusControl();
                    // FocuserConnected is raised only when a new controller is created.
                    FocuserConnected = true;
                }

                return true;
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                FASTGlobals.FASTException = ex;
                ErrorMessage = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Builds or reuses the ASCOM focuser driver, using the Chooser when FocuserID is empty,
        /// connects it and stores the ID in FAST\tmp\FocuserID.fast. A failure drops the driver.
        /// </summary>
        public bool ConnectASCOMFocuser()
        {
            try
            {
                if (ASCOMFocuser == null)
                {
                    if (FASTGlobals.FocuserID == "")
                    {
                        var MyChooser = new Chooser();
                        MyChooser.DeviceType = "Focuser";
                        FASTGlobals.FocuserID = MyChooser.Choose();
                    }

                    ASCOMFocuser = new ASCOM.DriverAccess.Focuser(FASTGlobals.FocuserID);
                }

                ASCOMFocuser.Connected = true;
                FocuserConnected = true;
                try
                {
                    var sr = new StreamWriter($"{FASTGlobals.FASTMyDocumentsPath}\\FAST\\tmp\\FocuserID.fast");
                    sr.WriteLine(FASTGlobals.FocuserID);
                    sr.Close();
                }
                catch (Exception ex)
                {
                    Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                }

                return true;
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                FASTGlobals.FASTException = ex;
                ErrorMessage = ex.Message;
                ASCOMFocuser = null;
                return false;
            }
        }

        /// <summary>
        /// Drops the controller and kills every FocusMax process, so the next ConnectFocuser starts
        /// from a fresh process.
        /// </summary>
        public bool DisconnectFocuser()
        {
            ErrorMessage = "";
            try
            {
                FControl = null;
                var processes = Process.GetProcessesByName("FocusMax");
                if (processes.Length != 0)
                {
                    foreach (var p in processes) p.Kill();
                }

                FocuserConnected = false;
                return true;
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                FASTGlobals.FASTException = ex;
                ErrorMessage = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Disconnects and drops the ASCOM focuser. On failure it still clears the flag and the
        /// field, but returns false.
        /// </summary>
        public bool DisconnectASCOMFocuser()
        {
            ErrorMessage = "";
            try
            {
                ASCOMFocuser.Connected = false;
                ASCOMFocuser = null;
                FocuserConnected = false;
                return true;
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                FASTGlobals.FASTException = ex;
                ErrorMessage = ex.Message;
                FocuserConnected = false;
                ASCOMFocuser = null;
                return false;
            }
        }

        /// <summary>
        /// Driver for ASCOM FilterWheel
        /// </summary>
        /// <returns></returns>
        public bool ConnectASCOMFilterWheel()
        {
            // Same build-or-reuse, connect and store-ID sequence as the other ASCOM devices, for
            // the filter wheel. A failed connect drops the driver.
            ErrorMessage = "";
            try
            {
                if (ASCOMFilterWheel == null)
                {
                    if (FASTGlobals.FilterWheelID == "")
                    {
                        var MyChooser = new Chooser();
                        MyChooser.DeviceType = "FilterWheel";
                        FASTGlobals.FilterWheelID = MyChooser.Choose();
                    }

                    ASCOMFilterWheel = new ASCOM.DriverAccess.FilterWheel(FASTGlobals.FilterWheelID);
                }

                ASCOMFilterWheel.Connected = true;
                FilterWheelConnected = true;
                try
                {
                    var sr = new StreamWriter($"{FASTGlobals.FASTMyDocumentsPath}\\FAST\\tmp\\FilterWheelID.fast");
                    sr.WriteLine(FASTGlobals.FilterWheelID);
                    sr.Close();
                }
                catch (Exception ex)
                {
                    Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                }

                return true;
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                FASTGlobals.FASTException = ex;
                ErrorMessage = ex.Message;
                ASCOMFilterWheel = null;
                return false;
            }
        }

        /// <summary>
        /// Disconnects the wheel. The flag and field are cleared on both success and failure.
        /// </summary>
        public bool DisconnectASCOMFilterWheel()
        {
            try
            {
                ASCOMFilterWheel.Connected = false;
                FilterWheelConnected = false;
                ASCOMFilterWheel = null;
                return true;
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                FASTGlobals.FASTException = ex;
                ErrorMessage = ex.Message;
                ASCOMFilterWheel = null;
                FilterWheelConnected = false;
                return false;
            }
        }

        public void SetFullFrame()
        {
            SetFullFrame(1);
        }

        /// <summary>
        /// Sets a full-sensor subframe at the given binning. NumX and NumY use integer division, so
        /// a 4656-pixel width at bin 3 gives 1552. Binning 0 throws DivideByZeroException.
        /// </summary>
        public void SetFullFrame(int Binning)
        {
            if (!FASTGlobals.FASTOptics.InterfaceMaximDL)
            {
                ASCOMCamera.StartX = 0;
                ASCOMCamera.StartY = 0;
                ASCOMCamera.NumX = ASCOMCamera.CameraXSize / Binning;
                ASCOMCamera.NumY = ASCOMCamera.CameraYSize / Binning;
            }
            else
            {
                Camera.StartX = 0;
                Camera.StartY = 0;
                Camera.NumX = (short)(Camera.CameraXSize / Binning);
                Camera.NumY = (short)(Camera.CameraYSize / Binning);
            }
        }

        /// <summary>
        /// Expose and download to target image
        /// </summary>
        /// <param name="Exp">Exposure in seconds</param>
        /// <param name="FrameType">Frame type. 1 Light frame</param>
        /// <param name="Filter">Filter wheel position</param>
        /// <param name="ImageName">Expected imge names. Rolls back on error</param>
        /// <param name="IsAscom">Switch to ASCOM platform</param>
        /// <param name="FilterName">For standard report in fit header FILTER keyword</param>
        /// <returns>True on success</returns>
        /// <remarks></remarks>
        public bool
            CameraExposeAndSave(double Exp, string FrameType, int Filter, string ImageName, bool IsAscom,
                string FilterName, int Binning)
        {
            // Light frame with hard-abort support, written as FITS to ImageName. Binning is
            // applied before the exposure and reset to 1 on both success and failure. When a
            // session runs with framing checks on, the pixels are also copied for analysis; when
            // no session runs with ComputeADU on, the ADU statistics are computed.
            ErrorMessage = "";
            if (!IsAscom)
            {
                try
                {
                    // A full collection before each exposure frees the large arrays of earlier
                    // frames.
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    Camera.BinX = (short)Binning;
                    Camera.BinY = (short)Binning;
                    SetFullFrame(Binning);
                    try
                    {
                        // A filter failure is only traced, so the exposure goes ahead with
                        // whatever filter is in place.
                        Camera.Filter = (short)Filter;
                    }
                    catch (Exception ex)
                    {
                        Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                    }

                    // WheelHasMoved is raised on every call, whether or not the filter actually
                    // changed.
                    FASTGlobals.FASTSession.WheelHasMoved = true;
                    // When CameraConnected is false no exposure is started, and the ImageReady
                    // poll below waits on the camera's current state.
                    if (CameraConnected)
                    {
                        try
                        {
                            Camera.Expose(Exp, 1, Filter);
                        }
                        catch (Exception ex)
                        {
                            Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                            ErrorMessage = ex.Message;
                            return false;
                        }
                    }

                    // Polls every 0.5 s. A hard abort stops the exposure, ignoring failures of the
                    // abort itself, and returns false with "Hard abort" while binning is still
                    // set.
                    while (!Camera.ImageReady)
                    {
                        Thread.Sleep(500); /*Pause next check for 0.5 seconds to limit CPU loading*/
                        if (FASTGlobals.FASTSession.HardAbortReceived)
                        {
                            try
                            {
                                FASTGlobals.Automation.Camera.AbortExposure();
                            }
                            catch (Exception ex)
                            {
                                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                            }

                            ErrorMessage = "Hard abort";
                            return false;
                        }
                    }

                    // The pixel copy is made only during a session with framing checks on.
                    // saveImageArrays then flags the frame as ready for analysis.
                    if (FASTGlobals.FASTSession.SessionRunning && FASTGlobals.FASTSession.FramingQualityCheck)
                    {
                        FASTGlobals.FASTSession.CurrentImageName = Path.GetFileName(ImageName);
                        saveImageArrays((int[,])Camera.ImageArray);
                    }

                    // ADU statistics go to FASTGlobals.ADU, Max and Min from elements 0, 1 and 2
                    // of ComputeADU's result, and only outside a running session.
                    if (!FASTGlobals.FASTSession.SessionRunning && FASTGlobals.FASTOptics.ComputeADU)
                    {
                        var ADU = ImageHandler.ComputeADU((int[,])Camera.ImageArray);
                        FASTGlobals.ADU = ADU[0];
                        FASTGlobals.Max = ADU[1];
                        FASTGlobals.Min = ADU[2];
                    }

                    // false makes FillFITHeader read temperature, binning, size and name from the
                    // MaxIm camera.
                    FillFITHeader(false);
                    // If the header holds no exposure value (NaN), the requested Exp is written
                    // instead.
                    ImageHandler.WriteFIT((int[,])Camera.ImageArray, ImageName, FASTGlobals.FASTFITHeader.RightAscensionHHMMSS,
                        FASTGlobals.FASTFITHeader.DeclinationDDMMSS,
                        double.IsNaN(FASTGlobals.FASTFITHeader.Exposure) ? Exp : FASTGlobals.FASTFITHeader.Exposure,
                        FASTGlobals.FASTFITHeader.CCDTemperature, FASTGlobals.FASTFITHeader.Altitude,
                        FASTGlobals.FASTFITHeader.FocalLength, FASTGlobals.FASTFITHeader.PixelSizeX,
                        FASTGlobals.FASTFITHeader.PixelSizeY, FASTGlobals.FASTFITHeader.BinX,
                        FASTGlobals.FASTFITHeader.BinY, FASTGlobals.FASTFITHeader.NumX, FASTGlobals.FASTFITHeader.NumY,
                        FASTGlobals.FASTFITHeader.SideOfPier, FilterName, FASTGlobals.FASTFITHeader.SiteLongitude,
                        FASTGlobals.FASTFITHeader.SiteLatitude, FrameType, FASTGlobals.FASTFITHeader.Gain,
                        FASTGlobals.FASTFITHeader.CameraDescription);
                    // The two-second pause after the write comes before binning is reset to 1.
                    Thread.Sleep(2000);
                    Camera.BinX = 1;
                    Camera.BinY = 1;
                    return true;
                }
                catch (Exception ex)
                {
                    Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                    try
                    {
                        Camera.BinX = 1;
                        Camera.BinY = 1;
                    }
                    catch
                    {
                    }

                    FASTGlobals.FASTException = ex;
                    ErrorMessage = ex.Message;
                    return false;
                }
            }
            else
            {
                try
                {
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    ASCOMCamera.BinX = (short)Binning;
                    ASCOMCamera.BinY = (short)Binning;
                    SetFullFrame(Binning);
                    try
                    {
                        // If the driver rejects the gain, the global gain is set to 0, so the FITS
                        // header records 0 for this and later frames.
                        ASCOMCamera.Gain = FASTGlobals.FASTOptics.Gain;
                    }
                    catch (Exception ex)
                    {
                        FASTGlobals.FASTOptics.Gain = 0;
                        Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                    }

                    try
                    {
                        // ASCOM wheels report position -1 while moving. Here the wait allows 30 s,
                        // and a timeout is only traced, so the exposure still proceeds.
                        ASCOMFilterWheel.Position = (short)Filter;
                        var FilterStopWatch = new Stopwatch();
                        FilterStopWatch.Start();
                        while (true)
                        {
                            if (FilterStopWatch.ElapsedMilliseconds > 30000)
                            {
                                FilterStopWatch.Stop();
                                throw new Exception("Unable to set the correct filter");
                            }

                            if (ASCOMFilterWheel.Position != -1) break;
                            Thread.Sleep(500);
                        }

                        FilterStopWatch.Stop();
                    }
                    catch (Exception ex)
                    {
                        Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                    }

                    FASTGlobals.FASTSession.WheelHasMoved = true;
                    if (CameraConnected)
                    {
                        try
                        {
                            // true requests a light frame from the ASCOM driver.
                            ASCOMCamera.StartExposure(Exp, true);
                        }
                        catch (Exception ex)
                        {
                            Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                            ErrorMessage = ex.Message;
                            return false;
                        }
                    }

                    while (!ASCOMCamera.ImageReady)
                    {
                        Thread.Sleep(500); /*Pause next check for 0.5 seconds to limit CPU loading*/
                        if (FASTGlobals.FASTSession.HardAbortReceived)
                        {
                            try
                            {
                                FASTGlobals.Automation.ASCOMCamera.AbortExposure();
                            }
                            catch (Exception ex)
                            {
                                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                            }

                            ErrorMessage = "Hard abort";
                            return false;
                        }
                    }

                    if (FASTGlobals.FASTSession.SessionRunning && FASTGlobals.FASTSession.FramingQualityCheck)
                    {
                        FASTGlobals.FASTSession.CurrentImageName = Path.GetFileName(ImageName);
                        saveImageArrays((int[,])ASCOMCamera.ImageArray);
                    }

                    if (!FASTGlobals.FASTSession.SessionRunning && FASTGlobals.FASTOptics.ComputeADU)
                    {
                        var ADU = ImageHandler.ComputeADU((int[,])ASCOMCamera.ImageArray);
                        FASTGlobals.ADU = ADU[0];
                        FASTGlobals.Max = ADU[1];
                        FASTGlobals.Min = ADU[2];
                    }

                    // The default IsAscom true makes FillFITHeader read the ASCOM camera.
                    FillFITHeader();
                    ImageHandler.WriteFIT((int[,])ASCOMCamera.ImageArray, ImageName, FASTGlobals.FASTFITHeader.RightAscensionHHMMSS,
                        FASTGlobals.FASTFITHeader.DeclinationDDMMSS,
                        double.IsNaN(FASTGlobals.FASTFITHeader.Exposure) ? Exp : FASTGlobals.FASTFITHeader.Exposure,
                        FASTGlobals.FASTFITHeader.CCDTemperature, FASTGlobals.FASTFITHeader.Altitude,
                        FASTGlobals.FASTFITHeader.FocalLength, FASTGlobals.FASTFITHeader.PixelSizeX,
                        FASTGlobals.FASTFITHeader.PixelSizeY, FASTGlobals.FASTFITHeader.BinX,
                        FASTGlobals.FASTFITHeader.BinY, FASTGlobals.FASTFITHeader.NumX, FASTGlobals.FASTFITHeader.NumY,
                        FASTGlobals.FASTFITHeader.SideOfPier, FilterName, FASTGlobals.FASTFITHeader.SiteLongitude,
                        FASTGlobals.FASTFITHeader.SiteLatitude, FrameType, FASTGlobals.FASTFITHeader.Gain,
                        FASTGlobals.FASTFITHeader.CameraDescription);
                    Thread.Sleep(2000);
                    ASCOMCamera.BinX = 1;
                    ASCOMCamera.BinY = 1;
                    return true;
                }
                catch (Exception ex)
                {
                    Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                    try
                    {
                        ASCOMCamera.BinX = 1;
                        ASCOMCamera.BinY = 1;
                    }
                    catch
                    {
                    }

                    FASTGlobals.FASTException = ex;
                    ErrorMessage = ex.Message;
                    return false;
                }
            }
        }

        /// <summary>
        /// Expose and say on file time stamp image 
        /// </summary>
        /// <param name="Exp">Exposure in seconds</param>
        /// <param name="FrameType">Frame type, Light=1</param>
        /// <param name="Filter">Filter index</param>
        /// <param name="ImageName">File name</param>
        /// <param name="IsAscom">Switch to ASCOM platform</param>
        /// <param name="SetFullFrame">Set full frame</param>
        /// <param name="FilterName">Filter name</param>
        /// <returns></returns>
        /// <summary>The FITS header takes what the ASCOM mount and the camera (ASCOM, or MaxIm DL's) report when the frame is read.</summary>
        private void FillFITHeader(bool IsAscom = true)
        {
            // Camera values and optics settings are filled before the TelescopeConnected check.
            // Without a mount, the coordinate, altitude, site and pier fields keep the values from
            // the last call. Exposure isn't set here, so WriteFIT callers fall back to their own
            // Exp when it is NaN.
            FASTGlobals.FASTFITHeader.CCDTemperature = IsAscom ? ASCOMCamera.CCDTemperature : Camera.Temperature;
            FASTGlobals.FASTFITHeader.BinX = IsAscom ? ASCOMCamera.BinX : Camera.BinX;
            FASTGlobals.FASTFITHeader.BinY = IsAscom ? ASCOMCamera.BinY : Camera.BinY;
            FASTGlobals.FASTFITHeader.NumX = IsAscom ? ASCOMCamera.NumX : Camera.NumX;
            FASTGlobals.FASTFITHeader.NumY = IsAscom ? ASCOMCamera.NumY : Camera.NumY;
            FASTGlobals.FASTFITHeader.Gain = FASTGlobals.FASTOptics.Gain;
            FASTGlobals.FASTFITHeader.CameraDescription = IsAscom ? ASCOMCamera.Description : Camera.CameraName;
            FASTGlobals.FASTFITHeader.FocalLength = FASTGlobals.FASTOptics.FocalLength;
            FASTGlobals.FASTFITHeader.PixelSizeX = FASTGlobals.FASTFITHeader.PixelSizeY = FASTGlobals.FASTOptics.PixelSize;   // WriteFIT writes it binned
            // Mount values are read only when the mount is connected.
            if (!TelescopeConnected) return;
            // Mount RA comes in hours and is multiplied by 15 to give the degrees the converter
            // takes.
            FASTGlobals.FASTFITHeader.RightAscensionHHMMSS = DoubleExtensions.FASTConvertRAToHHMMSS(Telescope.RightAscension * 15);
            FASTGlobals.FASTFITHeader.DeclinationDDMMSS = DoubleExtensions.FASTConvertDECToDDMMSS(Telescope.Declination);
            FASTGlobals.FASTFITHeader.Altitude = Telescope.Altitude;
            FASTGlobals.FASTFITHeader.SiteLongitude = Telescope.SiteLongitude;
            FASTGlobals.FASTFITHeader.SiteLatitude = Telescope.SiteLatitude;
            FASTGlobals.FASTFITHeader.SideOfPier = Telescope.SideOfPier.ToString();
        }

        public bool CameraExposeAndSave(double Exp, int FrameType, int Filter, string ImageName, bool IsAscom,
            bool SetFullFrame, string FilterName)
        {
            // Light frame saved as FITS at binning 1, without hard-abort or session analysis. It
            // optionally sets the full frame, polls ImageReady once a second with no limit, and
            // writes an empty frame-type keyword. Binning isn't reset afterwards since it was
            // already 1.
            ErrorMessage = "";
            if (!IsAscom)
            {
                try
                {
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    Camera.BinX = 1;
                    Camera.BinY = 1;
                    if (SetFullFrame) this.SetFullFrame();
                    try
                    {
                        Camera.Filter = (short)Filter;
                    }
                    catch (Exception ex)
                    {
                        Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                    }

                    if (CameraConnected)
                    {
                        try
                        {
                            Camera.Expose(Exp, 1, (short)Filter);
                        }
                        catch (Exception ex)
                        {
                            Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                            ErrorMessage = ex.Message;
                            return false;
                        }
                    }

                    while (!Camera.ImageReady) Thread.Sleep(1000);
                    FillFITHeader(false);
                    ImageHandler.WriteFIT((int[,])Camera.ImageArray, ImageName, FASTGlobals.FASTFITHeader.RightAscensionHHMMSS,
                        FASTGlobals.FASTFITHeader.DeclinationDDMMSS,
                        double.IsNaN(FASTGlobals.FASTFITHeader.Exposure) ? Exp : FASTGlobals.FASTFITHeader.Exposure,
                        FASTGlobals.FASTFITHeader.CCDTemperature, FASTGlobals.FASTFITHeader.Altitude,
                        FASTGlobals.FASTFITHeader.FocalLength, FASTGlobals.FASTFITHeader.PixelSizeX,
                        FASTGlobals.FASTFITHeader.PixelSizeY, FASTGlobals.FASTFITHeader.BinX,
                        FASTGlobals.FASTFITHeader.BinY, FASTGlobals.FASTFITHeader.NumX, FASTGlobals.FASTFITHeader.NumY,
                        FASTGlobals.FASTFITHeader.SideOfPier, FilterName, FASTGlobals.FASTFITHeader.SiteLongitude,
                        FASTGlobals.FASTFITHeader.SiteLatitude, "", FASTGlobals.FASTFITHeader.Gain,
                        FASTGlobals.FASTFITHeader.CameraDescription);
                    Thread.Sleep(2000);
                    return true;
                }
                catch (Exception ex)
                {
                    Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                    FASTGlobals.FASTException = ex;
                    ErrorMessage = ex.Message;
                    return false;
                }
            }
            else
            {
                try
                {
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    ASCOMCamera.BinX = 1;
                    ASCOMCamera.BinY = 1;
                    if (SetFullFrame) this.SetFullFrame();
                    try
                    {
                        ASCOMCamera.Gain = FASTGlobals.FASTOptics.Gain;
                    }
                    catch (Exception ex)
                    {
                        FASTGlobals.FASTOptics.Gain = 0;
                        Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                    }

                    try
                    {
                        ASCOMFilterWheel.Position = (short)Filter;
                        var FilterStopWatch = new Stopwatch();
                        FilterStopWatch.Start();
                        while (true)
                        {
                            // This overload gives the wheel 15 s instead of 30 s. A timeout is
                            // only traced.
                            if (FilterStopWatch.ElapsedMilliseconds > 15000)
                            {
                                FilterStopWatch.Stop();
                                throw new Exception("Unable to set the correct filter");
                            }

                            if (ASCOMFilterWheel.Position != -1) break;
                            Thread.Sleep(500);
                        }

                        FilterStopWatch.Stop();
                    }
                    catch (Exception ex)
                    {
                        Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                    }

                    if (CameraConnected)
                    {
                        try
                        {
                            ASCOMCamera.StartExposure(Exp, true);
                        }
                        catch (Exception ex)
                        {
                            Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                            ErrorMessage = ex.Message;
                            return false;
                        }
                    }

                    while (!ASCOMCamera.ImageReady) Thread.Sleep(1000);
                    FillFITHeader();
                    ImageHandler.WriteFIT((int[,])ASCOMCamera.ImageArray, ImageName,
                        FASTGlobals.FASTFITHeader.RightAscensionHHMMSS, FASTGlobals.FASTFITHeader.DeclinationDDMMSS,
                        double.IsNaN(FASTGlobals.FASTFITHeader.Exposure) ? Exp : FASTGlobals.FASTFITHeader.Exposure,
                        FASTGlobals.FASTFITHeader.CCDTemperature, FASTGlobals.FASTFITHeader.Altitude,
                        FASTGlobals.FASTFITHeader.FocalLength, FASTGlobals.FASTFITHeader.PixelSizeX,
                        FASTGlobals.FASTFITHeader.PixelSizeY, FASTGlobals.FASTFITHeader.BinX,
                        FASTGlobals.FASTFITHeader.BinY, FASTGlobals.FASTFITHeader.NumX, FASTGlobals.FASTFITHeader.NumY,
                        FASTGlobals.FASTFITHeader.SideOfPier, FilterName, FASTGlobals.FASTFITHeader.SiteLongitude,
                        FASTGlobals.FASTFITHeader.SiteLatitude, "", FASTGlobals.FASTFITHeader.Gain,
                        FASTGlobals.FASTFITHeader.CameraDescription);
                    Thread.Sleep(2000);
                    return true;
                }
                catch (Exception ex)
                {
                    Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                    FASTGlobals.FASTException = ex;
                    ErrorMessage = ex.Message;
                    return false;
                }
            }
        }

        /// <summary>
        /// MaxIm-only exposure that returns the camera's Document. It polls ImageReady once a
        /// second with no limit and returns null when any step throws.
        /// </summary>
        public Document CameraExpose(double Exp, short FrameType, int Filter)
        {
            ErrorMessage = "";
            try
            {
                if (CameraConnected) Camera.Expose(Exp, FrameType, Filter);

                while (!Camera.ImageReady) Thread.Sleep(1000);
                return Camera.Document;
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                FASTGlobals.FASTException = ex;
                ErrorMessage = ex.Message;
                return null;
            }
        }

        /// <summary>
        /// Exposes for the built-in solver on the selected interface, then transposes the camera's
        /// [x,y] image into [y][x] rows of shorts. It returns null when the exposure or the
        /// conversion fails. The full frame is set at Binning before the exposure and restored at
        /// binning 1 after it.
        /// </summary>
        public short[][] FASTPSCameraExpose(double Exp, short FrameType, int Filter, int Binning, bool FullFrame = true)
        {
            if (!FASTGlobals.FASTOptics.InterfaceMaximDL)
            {
                try
                {
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    ASCOMCamera.BinX = (short)Binning;
                    ASCOMCamera.BinY = (short)Binning;
                    // With FullFrame false, the current subframe is kept for the exposure and left
                    // unchanged afterwards.
                    if (FullFrame) SetFullFrame(Binning);
                    try
                    {
                        // The wheel is moved only when an ASCOM wheel object exists. A 15 s
                        // timeout is only traced.
                        if (ASCOMFilterWheel != null)
                        {
                            ASCOMFilterWheel.Position = (short)Filter;
                            var FilterStopWatch = new Stopwatch();
                            FilterStopWatch.Start();
                            while (true)
                            {
                                if (FilterStopWatch.ElapsedMilliseconds > 15000)
                                {
                                    FilterStopWatch.Stop();
                                    throw new Exception("Unable to set the correct filter");
                                }

                                if (ASCOMFilterWheel.Position != -1) break;
                                Thread.Sleep(500);
                            }

                            FilterStopWatch.Stop();
                        }
                    }
                    catch (Exception ex)
                    {
                        Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                    }

                    // No exposure is started unless CameraConnected is set, and the poll below
                    // then waits on the camera's current state.
                    if (CameraConnected)
                    {
                        ASCOMCamera.StartExposure(Exp, true);
                    }

                    while (!ASCOMCamera.ImageReady) Thread.Sleep(1000);
                    if (FullFrame) SetFullFrame(1);
                }
                catch (Exception ex)
                {
                    Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                    FASTGlobals.FASTException = ex;
                    return null;
                }
            }
            else
            {
                //MaximDL
                try
                {
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    Camera.BinX = (short)Binning;
                    Camera.BinY = (short)Binning;
                    SetFullFrame(Binning);
                    try
                    {
                        Camera.Filter = (short)Filter;
                    }
                    catch (Exception ex)
                    {
                        Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                    }

                    if (CameraConnected)
                    {
                        Camera.Expose(Exp, 1, (short)Filter);
                    }

                    while (!Camera.ImageReady) Thread.Sleep(1000);
                    SetFullFrame(1);
                }
                catch (Exception ex)
                {
                    Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                    FASTGlobals.FASTException = ex;
                    return null;
                }
            }

            try
            {
                // Dimension 0 is x and dimension 1 is y. Each value drops by 32768 to fit a short,
                // so 40000 becomes 7232 and 0 becomes -32768. A 3000 × 2000 frame yields 2000 rows
                // of 3000.
                var im = !FASTGlobals.FASTOptics.InterfaceMaximDL ? (int[,])ASCOMCamera.ImageArray : (int[,])Camera.ImageArray;
                var dimx = im.GetLength(0);
                var dimy = im.GetLength(1);
                // Rows are allocated one at a time, so the solver sees ImageArray.Length as height
                // and each row's length as width.
                var outArray = new short[dimy][];
                for (var i = 0; i < dimy; i++)
                {
                    outArray[i] = new short[dimx];
                    for (var j = 0; j < dimx; j++)
                        outArray[i][j] = (short)(im[j, i] -
                                                 32768); //+32768 from [-32768;32767] to [0,65536] range back. VB.NET shorts are saved as 0;65536 range values!!!
                }

                return outArray;
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                FASTGlobals.FASTException = ex;
                return null;
            }
        }

        public short[][] FASTPSCameraExpose(double Exp, short FrameType, int Filter, bool SetFullFrame, int Binning)
        {
            if (!FASTGlobals.FASTOptics.InterfaceMaximDL)
            {
                try
                {
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    ASCOMCamera.BinX = (short)Binning;
                    ASCOMCamera.BinY = (short)Binning;
                    // The full frame here uses binning 1. The only caller in this class passes
                    // false with Binning 1.
                    if (SetFullFrame) this.SetFullFrame();
                    try
                    {
                        if (ASCOMFilterWheel != null)
                        {
                            ASCOMFilterWheel.Position = (short)Filter;
                            var FilterStopWatch = new Stopwatch();
                            FilterStopWatch.Start();
                            while (true)
                            {
                                if (FilterStopWatch.ElapsedMilliseconds > 15000)
                                {
                                    FilterStopWatch.Stop();
                                    throw new Exception("Unable to set the correct filter");
                                }

                                if (ASCOMFilterWheel.Position != -1) break;
                                Thread.Sleep(500);
                            }

                            FilterStopWatch.Stop();
                        }
                    }
                    catch (Exception ex)
                    {
                        Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                    }

                    if (CameraConnected)
                    {
                        ASCOMCamera.StartExposure(Exp, true);
                    }

                    while (!ASCOMCamera.ImageReady) Thread.Sleep(1000);
                    // Same transpose and 32768 shift as the other overload, done inside each
                    // interface branch.
                    var im = (int[,])ASCOMCamera.ImageArray;
                    var dimx = im.GetLength(0);
                    var dimy = im.GetLength(1);
                    var outArray = new short[dimy][];
                    for (var i = 0; i < dimy; i++)
                    {
                        outArray[i] = new short[dimx];
                        for (var j = 0; j < dimx; j++)
                            outArray[i][j] = (short)(im[j, i] -
                                                     32768); //+32768 from [-32768;32767] to [0,65536] range back. VB.NET shorts are saved as 0;65536 range values!!!
                    }

                    // Binning is reset to 1 here and in the catch, after the pixels have been
                    // copied.
                    ASCOMCamera.BinX = 1;
                    ASCOMCamera.BinY = 1;
                    return outArray;
                }
                catch (Exception ex)
                {
                    Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                    FASTGlobals.FASTException = ex;
                    ASCOMCamera.BinX = 1;
                    ASCOMCamera.BinY = 1;
                    return null;
                }
            }
            else
            {
                //MaximDL
                try
                {
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    Camera.BinX = (short)Binning;
                    Camera.BinY = (short)Binning;
                    if (SetFullFrame) this.SetFullFrame();
                    try
                    {
                        Camera.Filter = (short)Filter;
                    }
                    catch (Exception ex)
                    {
                        Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                    }

                    if (CameraConnected)
                    {
                        Camera.Expose(Exp, 1, (short)Filter);
                    }

                    while (!Camera.ImageReady) Thread.Sleep(1000);
                    var im = (int[,])Camera.ImageArray;
                    var dimx = im.GetLength(0);
                    var dimy = im.GetLength(1);
                    var outArray = new short[dimy][];
                    for (var i = 0; i < dimy; i++)
                    {
                        outArray[i] = new short[dimx];
                        for (var j = 0; j < dimx; j++)
                            outArray[i][j] = (short)(im[j, i] -
                                                     32768); //+32768 from [-32768;32767] to [0,65536] range back. VB.NET shorts are saved as 0;65536 range values!!!
                    }

                    Camera.BinX = 1;
                    Camera.BinY = 1;
                    return outArray;
                }
                catch (Exception ex)
                {
                    Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                    FASTGlobals.FASTException = ex;
                    Camera.BinX = 1;
                    Camera.BinY = 1;
                    return null;
                }
            }
        }

        /// <summary>
        /// Parses "dd mm ss.s" split on single spaces, for example "-12 30 15.5" gives DD -12, MM
        /// 30, SS 15.5 and Sign -1. More than three parts returns null, and fewer than three
        /// throws. Numbers are parsed with the current culture's separator.
        /// </summary>
        public DeclinationDDMMSS ConvertDeclination(string declination)
        {
            var s = new DeclinationDDMMSS();
            var Coords = declination.Split(' ');
            if (Coords.Length > 3)
                return null;
            s.DD = Convert.ToInt16(Coords[0]);
            s.MM = Convert.ToInt16(Coords[1]);
            s.SS = Convert.ToDouble(Coords[2]);
            s.Sign = Math.Sign(s.DD);
            return s;
        }

        /// <summary>
        /// Parses "hh mm ss.s" the same way. More than three parts returns null, and fewer than
        /// three throws.
        /// </summary>
        public RightAscensionHHMMSS ConvertRightAscension(string rightascension)
        {
            var s = new RightAscensionHHMMSS();
            var Coords = rightascension.Split(' ');
            if (Coords.Length > 3)
                return null;
            s.HH = Convert.ToInt16(Coords[0]);
            s.MM = Convert.ToInt16(Coords[1]);
            s.SS = Convert.ToDouble(Coords[2]);
            return s;
        }

        /// <summary>
        /// PinPoint solve of a MaxIm document, using the FITS keys for plate scale and starting
        /// coordinates. The solved centre goes to the two FromPlateSolve fields, with RA in
        /// degrees. Missing or unparsable keys throw, which gives false.
        /// </summary>
        public bool PlateSolve(Document Image)
        {
            ErrorMessage = "";
            try
            {
                // Both scales are pixel size divided by focal length times RESFACTOR, for example
                // 9 / 1000 × 206.3 = 1.857. X feeds Resolution and Y feeds Area.
                double Resolution = Convert.ToDouble(Image.GetFITSKey("XPIXSZ")) / Convert.ToDouble(Image.GetFITSKey("FOCALLEN")) * RESFACTOR;
                double Area = Convert.ToDouble(Image.GetFITSKey("YPIXSZ")) / Convert.ToDouble(Image.GetFITSKey("FOCALLEN")) * RESFACTOR;
                RightAscensionHHMMSS rightascension = ConvertRightAscension(Image.GetFITSKey("OBJCTRA").ToString());
                DeclinationDDMMSS declination = ConvertDeclination(Image.GetFITSKey("OBJCTDEC").ToString());
                double InitRA = rightascension.ToDouble() / 15;
                double InitDEC = declination.ToDouble();
                // PinPointStatus is then polled each second until it reads 2, with no time limit.
                Image.PinPointSolve(InitRA, InitDEC, Area, Resolution);
                while (Image.PinPointStatus != 2) Thread.Sleep(1000);
                RightAscensionFromPlateSolve = Image.CenterRA * 15;
                DeclinationFromPlateSolve = Image.CenterDec;
                return true;
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                FASTGlobals.FASTException = ex;
                ErrorMessage = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Syncs the mount to RA in hours and DEC in degrees, then reads the mount back after one
        /// second. It fails unless both values agree with the request once rounded to three
        /// decimals: a request of 5.12345 h rounds to 5.123, so a mount reading 5.1236, which
        /// rounds to 5.124, counts as a failed sync.
        /// </summary>
        public bool Sync(double RA, double DEC)
        {
            ErrorMessage = "";
            try
            {
                Telescope.SyncToCoordinates(RA, DEC);
                Thread.Sleep(1000);
                //SYNC CHECK;
                var synchedRA = Math.Round(Telescope.RightAscension, 3);
                var synchedDEC = Math.Round(Telescope.Declination, 3);
                var tolRA = Math.Round(RA, 3);
                var tolDEC = Math.Round(DEC, 3);
                // The non-short-circuit | reads both comparisons. Either mismatch throws, and the
                // catch turns that into false with "Sync failed" in ErrorMessage.
                if (synchedRA != tolRA | synchedDEC != tolDEC)
                {
                    throw new Exception("Sync failed");
                }

                return true;
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                FASTGlobals.FASTException = ex;
                ErrorMessage = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// FocusMax autofocus: set the filter (a failure is only traced), find a star, then focus
        /// on it, with fixed pauses after each call. It returns true once the calls return without
        /// throwing.
        /// </summary>
        public bool Focus(int Filter)
        {
            ErrorMessage = "";
            var FRetry = 0;
            try
            {
                try
                {
                    FControl.Filter = (short)Filter;
                }
                catch (Exception ex)
                {
                    Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                }

                FControl.FindStar();
                Thread.Sleep(1500);
                FControl.FocusAtStarCenter(); //HFD, FindStar-based focusing
                Thread.Sleep(2500);

                return true;
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                ErrorMessage = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Turns the cooler on, sets the setpoint, then polls each second until the sensor is
        /// within 1 °C. For example, a setpoint of -10 with a reading of -9.2 is a gap of 0.8,
        /// which ends the wait. Timeout is in seconds. On timeout the setpoint is pinned to the
        /// current temperature and false is returned.
        /// </summary>
        public bool CameraCooling(double Temperature, int Timeout, bool IsAscom)
        {
            ErrorMessage = "";
            try
            {
                IsCooling = true;
                var ct = new Stopwatch();
                ct.Start();
                if (!IsAscom)
                {
                    Camera.CoolerOn = true;
                    Camera.TemperatureSetpoint = Temperature;
                    // The gap is measured against the camera's reported setpoint, not the
                    // Temperature argument.
                    while (Abs(Camera.Temperature - Camera.TemperatureSetpoint) > 1)
                    {
                        if (ct.ElapsedMilliseconds / 1000.0 > Timeout)
                        {
                            ErrorMessage = "Timeout reached --> FAST will stop cooling.";
                            // Pinning the setpoint to the present reading stops the cooler from
                            // chasing the target after the timeout.
                            Camera.TemperatureSetpoint = Camera.Temperature;
                            return false;
                        }

                        Thread.Sleep(1000);
                    }
                }
                else
                {
                    ASCOMCamera.CoolerOn = true;
                    ASCOMCamera.SetCCDTemperature = Temperature;
                    while (Abs(ASCOMCamera.CCDTemperature - ASCOMCamera.SetCCDTemperature) > 1)
                    {
                        if (ct.ElapsedMilliseconds / 1000.0 > Timeout)
                        {
                            ErrorMessage = "Timeout reached --> FAST will stop cooling.";
                            ASCOMCamera.SetCCDTemperature = ASCOMCamera.CCDTemperature;
                            return false;
                        }

                        Thread.Sleep(1000);
                    }
                }

                // Success leaves "OK" in ErrorMessage instead of an empty string.
                ErrorMessage = "OK";
                IsCooling = false;
                return true;
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                FASTGlobals.FASTException = ex;
                ErrorMessage = ex.Message;
                IsCooling = false;
                return false;
            }
        }

        /// <summary>
        /// Warms the sensor in steps of WarmUpTempStep, waiting up to 180 s per step for it to get
        /// within 1 °C. It stops when a step can't be reached in time or, with the cooler-usage
        /// check on, when cooler power drops to 0. For example, from -15 °C with a step of 5 the
        /// setpoints go -10, -5, 0 and so on until a step stalls near ambient.
        /// </summary>
        public bool CameraWarmUp(bool IsAscom)
        {
            ErrorMessage = "";
            var CoolerUsageFalseZeroCheckCount = 0;
            if (!IsAscom)
            {
                try
                {
                    IsWarming = true;
                    // With the cooler-usage check on, a camera already at zero power is treated as
                    // warm. Four zero readings about 1.5 s apart end the method with true.
                    if (FASTGlobals.FASTOptics.CoolerUsageForWarmUpEndCheck)
                    {
                        var CoolerUsageCheck = true;
                        while (CoolerUsageCheck)
                        {
                            if (Camera.CoolerPower > 0)
                            {
                                CoolerUsageCheck = false;
                            }
                            else
                            {
                                Thread.Sleep(1500); //it get some times to get an update value from the camera
                                // The count is checked after each zero reading, so the fourth
                                // consecutive zero (count 4 > 3) returns.
                                CoolerUsageFalseZeroCheckCount++;
                                //probably the camera is disconnected
                                if (CoolerUsageFalseZeroCheckCount > 3)
                                {
                                    ErrorMessage = "";
                                    IsWarming = false;
                                    FASTGlobals.MainFormCompact.WriteLog(
                                        $"> WARM-UP: warmed (cooler usage 0%)");
                                    return true;
                                }
                            }
                        }
                    }

                    // Each step is set relative to the current reading, not the previous setpoint.
                    // A reading of -15 with a step of 5 gives -10.
                    Camera.TemperatureSetpoint = Camera.Temperature + FASTGlobals.FASTOptics.WarmUpTempStep;
                    FASTGlobals.MainFormCompact.WriteLog(
                        $"> WARM-UP: temperature set to {Round(Camera.TemperatureSetpoint, 2).FASTToString()}°C");
                    while (true)
                    {
                        var TTime = new Stopwatch();
                        TTime.Start();
                        while (Abs(Camera.Temperature - Camera.TemperatureSetpoint) > 1) //degree of error to wait
                        {
                            // A step ends the warm-up when it takes longer than DELTA1CTIMEOUT or,
                            // with the check on, when cooler power reads 0.
                            if (TTime.ElapsedMilliseconds > DELTA1CTIMEOUT ||
                                FASTGlobals.FASTOptics.CoolerUsageForWarmUpEndCheck && Camera.CoolerPower == 0)
                            {
                                if (FASTGlobals.FASTOptics.CoolerUsageForWarmUpEndCheck)
                                {
                                    if (TTime.ElapsedMilliseconds > DELTA1CTIMEOUT)
                                        FASTGlobals.MainFormCompact.WriteLog(
                                            $"> WARM-UP: warmed ({(DELTA1CTIMEOUT / 1000).ToString()}s timeout exceeded)");
                                    else
                                        FASTGlobals.MainFormCompact.WriteLog(
                                            $"> WARM-UP: warmed (cooler usage 0%)");
                                }
                                else
                                    FASTGlobals.MainFormCompact.WriteLog(
                                        $"> WARM-UP: warmed ({(DELTA1CTIMEOUT / 1000).ToString()}s timeout exceeded)");
                                try
                                {
                                    // The cooler is switched off only when the step ended by power
                                    // reaching 0, not by timeout. A failure to switch it off is
                                    // only traced.
                                    if (TTime.ElapsedMilliseconds <= DELTA1CTIMEOUT)
                                        Camera.CoolerOn = false; //sometimes it still has powered cooler
                                }
                                catch (Exception ex)
                                {
                                    Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                                }

                                ErrorMessage = "";
                                IsWarming = false;
                                TTime.Stop();
                                return true;
                            }

                            Thread.Sleep(1000);
                        }

                        TTime.Stop();
                        // Wait between steps, in milliseconds from a setting in seconds: 10 gives
                        // 10000, and 0 or less falls back to 5000.
                        var DelayForTempDropSecs = FASTGlobals.FASTOptics.WarmUpWaitTimeBetweenSteps <= 0
                            ? 5000
                            : FASTGlobals.FASTOptics.WarmUpWaitTimeBetweenSteps * 1000;
                        FASTGlobals.MainFormCompact.WriteLog(
                            $"> WARM-UP: waiting {(DelayForTempDropSecs / 1000).ToString()}s");
                        Thread.Sleep(DelayForTempDropSecs);
                        Camera.TemperatureSetpoint = Camera.Temperature + FASTGlobals.FASTOptics.WarmUpTempStep;
                        FASTGlobals.MainFormCompact.WriteLog(
                            $"> WARM-UP: temperature set to {Round(Camera.TemperatureSetpoint, 2).FASTToString()}°C");
                    }
                }
                catch (Exception ex)
                {
                    //on disconnect camera problmes
                    Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                    FASTGlobals.FASTException = ex;
                    ErrorMessage = ex.Message;
                    IsWarming = false;
                    return false;
                }
            }
            else
            {
                try
                {
                    IsWarming = true;
                    // The ASCOM branch repeats the MaxIm steps with CoolerPower, CCDTemperature
                    // and SetCCDTemperature.
                    if (FASTGlobals.FASTOptics.CoolerUsageForWarmUpEndCheck)
                    {
                        var CoolerUsageCheck = true;
                        while (CoolerUsageCheck)
                        {
                            if (ASCOMCamera.CoolerPower > 0)
                            {
                                CoolerUsageCheck = false;
                            }
                            else
                            {
                                Thread.Sleep(1500); //it get some times to get an update value from the camera
                                CoolerUsageFalseZeroCheckCount++;
                                //probably the camera is disconnected
                                if (CoolerUsageFalseZeroCheckCount > 3)
                                {
                                    ErrorMessage = "";
                                    IsWarming = false;
                                    FASTGlobals.MainFormCompact.WriteLog(
                                        $"> WARM-UP: warmed (cooler usage 0%)");
                                    return true;
                                }
                            }
                        }
                    }

                    ASCOMCamera.SetCCDTemperature = ASCOMCamera.CCDTemperature + FASTGlobals.FASTOptics.WarmUpTempStep;
                    FASTGlobals.MainFormCompact.WriteLog(
                        $"> WARM-UP: temperature set to {Round(ASCOMCamera.SetCCDTemperature, 2).FASTToString()}°C");
                    while (true)
                    {
                        var TTime = new Stopwatch();
                        TTime.Start();
                        while (Abs(ASCOMCamera.CCDTemperature - ASCOMCamera.SetCCDTemperature) > 1
                        ) //degree of error to wait
                        {
                            if (TTime.ElapsedMilliseconds > DELTA1CTIMEOUT ||
                                FASTGlobals.FASTOptics.CoolerUsageForWarmUpEndCheck && ASCOMCamera.CoolerPower == 0)
                            {
                                if (FASTGlobals.FASTOptics.CoolerUsageForWarmUpEndCheck)
                                {
                                    if (TTime.ElapsedMilliseconds > DELTA1CTIMEOUT)
                                        FASTGlobals.MainFormCompact.WriteLog(
                                            $"> WARM-UP: warmed ({(DELTA1CTIMEOUT / 1000).ToString()}s timeout exceeded)");
                                    else
                                        FASTGlobals.MainFormCompact.WriteLog(
                                            $"> WARM-UP: warmed (cooler usage 0%)");
                                }
                                else
                                    FASTGlobals.MainFormCompact.WriteLog(
                                        $"> WARM-UP: warmed ({(DELTA1CTIMEOUT / 1000).ToString()}s timeout exceeded)");
                                try
                                {
                                    if (TTime.ElapsedMilliseconds <= DELTA1CTIMEOUT)
                                        ASCOMCamera.CoolerOn = false; //sometimes it still has powered cooler
                                }
                                catch (Exception ex)
                                {
                                    Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                                }

                                ErrorMessage = "";
                                IsWarming = false;
                                TTime.Stop();
                                return true;
                            }

                            Thread.Sleep(1000);
                        }

                        TTime.Stop();
                        var DelayForTempDropSecs = FASTGlobals.FASTOptics.WarmUpWaitTimeBetweenSteps <= 0
                            ? 5000
                            : FASTGlobals.FASTOptics.WarmUpWaitTimeBetweenSteps * 1000;
                        FASTGlobals.MainFormCompact.WriteLog(
                            $"> WARM-UP: waiting {(DelayForTempDropSecs / 1000).ToString()}s");
                        Thread.Sleep(DelayForTempDropSecs);
                        ASCOMCamera.SetCCDTemperature = ASCOMCamera.CCDTemperature + FASTGlobals.FASTOptics.WarmUpTempStep;
                        FASTGlobals.MainFormCompact.WriteLog(
                            $"> WARM-UP: temperature set to {Round(ASCOMCamera.SetCCDTemperature, 2).FASTToString()}°C");
                    }
                }
                catch (Exception ex)
                {
                    //on disconnect camera problmes
                    Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                    FASTGlobals.FASTException = ex;
                    ErrorMessage = ex.Message;
                    IsWarming = false;
                    return false;
                }
            }
        }

        /// <summary>
        /// Moves by a relative number of steps on either focuser type. On an absolute focuser the
        /// target is the current position plus Steps, so 12000 and -150 give 11850. It then waits
        /// for IsMoving to clear, plus 200 ms.
        /// </summary>
        public bool MoveFocuser(int Steps)
        {
            ErrorMessage = "";
            try
            {
                if (ASCOMFocuser.Absolute)
                {
                    ASCOMFocuser.Move(ASCOMFocuser.Position + Steps);
                }
                else
                {
                    ASCOMFocuser.Move(Steps);
                }

                while (ASCOMFocuser.IsMoving)
                {
                    Thread.Sleep(200);
                }

                Thread.Sleep(200);
                return true;
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                FASTGlobals.FASTException = ex;
                ErrorMessage = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Moves to an absolute position on either focuser type. A relative focuser gets the
        /// difference from its current position, so 11850 from 12000 becomes Move(-150).
        /// </summary>
        public bool MoveFocuserAbsolute(int Position)
        {
            ErrorMessage = "";
            try
            {
                if (ASCOMFocuser.Absolute)
                {
                    ASCOMFocuser.Move(Position);
                }
                else
                {
                    ASCOMFocuser.Move(Position - ASCOMFocuser.Position);
                }

                while (ASCOMFocuser.IsMoving)
                {
                    Thread.Sleep(200);
                }

                Thread.Sleep(200);
                return true;
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                FASTGlobals.FASTException = ex;
                ErrorMessage = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Exposes the ASCOM guiding camera and saves a FITS file under FAST\guide, named with a
        /// timestamp. The mount supplies the coordinates, altitude, site and pier side, so the
        /// mount must be connected too. It throws, and so returns false, when the guiding camera
        /// isn't connected.
        /// </summary>
        public bool FASTGuidingCameraExposeSave(double Exposure, int Binning)
        {
            ErrorMessage = "";
            try
            {
                ASCOMGuidingCamera.BinX = (short)Binning;
                ASCOMGuidingCamera.BinY = (short)Binning;
                if (GuidingCameraConnected)
                {
                    try
                    {
                        ASCOMGuidingCamera.StartExposure(Exposure, true);
                    }
                    catch (Exception ex)
                    {
                        Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                        ErrorMessage = ex.Message;
                        return false;
                    }
                }
                else throw new Exception("Guiding camera is not connected");

                while (!ASCOMGuidingCamera.ImageReady)
                {
                    Thread.Sleep(500);
                }

                // Gain defaults to 0 when the driver can't report it.
                short Gain = 0;
                try
                {
                    Gain = ASCOMGuidingCamera.Gain;
                }
                catch
                {
                }

                // Temperature and focal length are written as 0, and the filter and frame-type
                // keywords are empty.
                ImageHandler.WriteFIT((int[,])ASCOMGuidingCamera.ImageArray, $"{FASTGlobals.FASTMyDocumentsPath}\\FAST\\guide\\Guide_{GetTimeStamp()}.fit", DoubleExtensions.FASTConvertRAToHHMMSS(Telescope.RightAscension * 15),
                    DoubleExtensions.FASTConvertDECToDDMMSS(Telescope.Declination), Exposure, 0, Telescope.Altitude,
                    0, ASCOMGuidingCamera.PixelSizeX,
                    ASCOMGuidingCamera.PixelSizeY, ASCOMGuidingCamera.BinX, ASCOMGuidingCamera.BinY,
                    ASCOMGuidingCamera.NumX, ASCOMGuidingCamera.NumY, Telescope.SideOfPier.ToString(), "", FASTGlobals.Automation.Telescope.SiteLongitude, FASTGlobals.Automation.Telescope.SiteLatitude, "", Gain, ASCOMGuidingCamera.Description);
                Thread.Sleep(2000);
                ASCOMCamera.BinX = 1;
                ASCOMCamera.BinY = 1;
                return true;
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                try
                {
                    ASCOMCamera.BinX = 1;
                    ASCOMCamera.BinY = 1;
                }
                catch
                {
                }

                FASTGlobals.FASTException = ex;
                ErrorMessage = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Builds or reuses the guiding camera's ASCOM driver, using the Chooser for cameras when
        /// GuidingCameraID is empty. It connects the driver and stores the ID in
        /// FAST\tmp\GuidingCameraID.fast. A failure drops the driver.
        /// </summary>
        public bool FASTGuidingCameraConnect()
        {
            ErrorMessage = "";
            try
            {
                if (ASCOMGuidingCamera == null)
                {
                    if (FASTGlobals.GuidingCameraID == "")
                    {
                        var MyChooser = new Chooser();
                        MyChooser.DeviceType = "Camera";
                        FASTGlobals.GuidingCameraID = MyChooser.Choose();
                    }

                    ASCOMGuidingCamera = new ASCOM.DriverAccess.Camera(FASTGlobals.GuidingCameraID);
                }

                ASCOMGuidingCamera.Connected = true;
                GuidingCameraConnected = true;
                try
                {
                    var sr = new StreamWriter($"{FASTGlobals.FASTMyDocumentsPath}\\FAST\\tmp\\GuidingCameraID.fast");
                    sr.WriteLine(FASTGlobals.GuidingCameraID);
                    sr.Close();
                }
                catch (Exception ex)
                {
                    Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                }

                return true;
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                ASCOMGuidingCamera = null;
                FASTGlobals.FASTException = ex;
                ErrorMessage = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Returns false only when no guiding camera was connected. Otherwise it disconnects,
        /// clears the flag and drops the driver, returning true even if the disconnect threw.
        /// </summary>
        public bool FASTGuidingCameraDisconnect()
        {
            if (GuidingCameraConnected)
            {
                try
                {
                    ASCOMGuidingCamera.Connected = false;
                    GuidingCameraConnected = false;
                    ASCOMGuidingCamera = null;
                }
                catch (Exception ex)
                {
                    Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                    FASTGlobals.FASTException = ex;
                    ASCOMGuidingCamera = null;
                    GuidingCameraConnected = false;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Exposes the guiding camera and returns the frame as [y][x] shorts shifted by -32768,
        /// like FASTPSCameraExpose. Errors go to FASTAutoGuiding.ErrorMessage instead of this
        /// class's ErrorMessage, and null is returned.
        /// </summary>
        public short[][] FASTGuidingCameraExpose(double Exposure, int Binning)
        {
            try
            {
                ASCOMGuidingCamera.BinX = (short)Binning;
                ASCOMGuidingCamera.BinY = (short)Binning;
                GC.Collect();
                GC.WaitForPendingFinalizers();
                if (GuidingCameraConnected)
                {
                    ASCOMGuidingCamera.StartExposure(Exposure, true);
                }

                try
                {
                    while (!ASCOMGuidingCamera.ImageReady)
                        Thread.Sleep(1000);
                }
                catch (Exception ex)
                {
                    Tools.WriteTrace(new Exception("FAST: Error on ImageReady check"),
                        FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                    throw new Exception(ex.Message, ex);
                }

                // Dimension 0 is x and dimension 1 is y. A pixel of 33000 becomes 232.
                var im = (int[,])ASCOMGuidingCamera.ImageArray;
                var dimx = im.GetLength(0);
                var dimy = im.GetLength(1);
                var outArray = new short[dimy][];
                for (var i = 0; i < dimy; i++)
                {
                    outArray[i] = new short[dimx];
                    for (var j = 0; j < dimx; j++)
                        outArray[i][j] = (short)(im[j, i] -
                                                 32768); //+32768 from [-32768;32767] to [0,65536] range back. VB.NET shorts are saved as 0;65536 range values!!!
                }

                return outArray;
            }
            catch (Exception ex)
            {
                FASTGlobals.FASTAutoGuiding.ErrorMessage = ex.Message;
                FASTGlobals.FASTException = ex;

                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                return null;
            }
        }

        /// <summary>
        /// Sends one guide pulse through the guiding camera's port or through the mount, depending
        /// on PulseDirectOnCamera. It then sleeps for the pulse length, so the call returns only
        /// after the pulse has had time to run.
        /// </summary>
        public bool FASTGuidingPulse(int DurationMS, GuideDirections Direction)
        {
            try
            {
                if (FASTGlobals.FASTAutoGuiding.PulseDirectOnCamera) ASCOMGuidingCamera.PulseGuide(Direction, DurationMS);
                else Telescope.PulseGuide(Direction, DurationMS);
                Thread.Sleep(DurationMS);
                return true;
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                FASTGlobals.FASTException = ex;
                ErrorMessage = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Full-sensor subframe for the guiding camera. Integer division by Binning means 0 throws
        /// DivideByZeroException.
        /// </summary>
        public void FASTGuidingSetFullFrame(int Binning)
        {
            ASCOMGuidingCamera.StartX = 0;
            ASCOMGuidingCamera.StartY = 0;
            ASCOMGuidingCamera.NumX = ASCOMGuidingCamera.CameraXSize / Binning;
            ASCOMGuidingCamera.NumY = ASCOMGuidingCamera.CameraYSize / Binning;
        }

        /// <summary>
        /// Moves the mount by Arcsec on one axis with a single guide pulse. Sign 1 means West or
        /// North; any other value means East or South. Pulse lengths go through Convert.ToInt16,
        /// which rounds and throws above 32767 ms, and the catch turns that into false.
        /// </summary>
        public bool Dither(FASTGlobals.Axis Axis, double Arcsec, int Sign)
        {
            try
            {
                FASTGlobals.MainFormCompact.WriteLog("> Sending pulse to the mount");
                if (FASTGlobals.PHD2.FASTIsOrchestrated)
                {
                    FASTGlobals.MainFormCompact.WriteLog("> Retrieving PHD2 calibration data");
                    var s = FASTGlobals.PHD2.PHD2Object.GetCalibrationData();
                    // The triple -1, -1, -99 marks calibration data PHD2 couldn't provide.
                    // Elements 0 and 1 are the per-axis values and element 2 is the declination of
                    // the calibration.
                    if (s[0] == -1 && s[1] == -1 && s[2] == -99)
                        throw new Exception("Unable to get PHD2 calibration data");
                    var getpixelscale = FASTGlobals.PHD2.PHD2Object.GetPixelScale();
                    if (getpixelscale == -1)
                        throw new Exception("Unable to get guider pixel scale from PHD2");
                    // The RA calibration value is rescaled by Sin(90 - |current dec|) over Sin(90
                    // - |calibration dec|), so it follows the declination the mount now points at.
                    var resps = FASTGlobals.Tools.Sin(90 - Abs(s[2]));
                    var respm = FASTGlobals.Tools.Sin(90 - Abs(FASTGlobals.Automation.Telescope.Declination));
                    s[0] = (s[0] * respm) / resps;
                    if (Axis == FASTGlobals.Axis.RA)
                    {
                        // Pulse length is 1000 × Arcsec / (calibration value × guider pixel
                        // scale). For example, 5" with a value of 0.5 and a scale of 2 gives 1000
                        // × 5 / 1 = 5000 ms.
                        var impulse_ms = Convert.ToInt16(1000 * (Arcsec / (s[0] * getpixelscale)));
                        FASTGlobals.MainFormCompact.WriteLog($"> Right ascension: {impulse_ms.ToString()}ms");
                        FASTGlobals.Automation.FASTGuidingPulse(impulse_ms,
                            Sign == 1 ? GuideDirections.guideWest : GuideDirections.guideEast);
                    }

                    if (Axis == FASTGlobals.Axis.DEC)
                    {
                        var impulse_ms = Convert.ToInt16(1000 * (Arcsec / (s[1] * getpixelscale)));
                        FASTGlobals.MainFormCompact.WriteLog($"> Declination: {impulse_ms.ToString()}ms");
                        FASTGlobals.Automation.FASTGuidingPulse(impulse_ms,
                            Sign == 1 ? GuideDirections.guideNorth : GuideDirections.guideSouth);
                    }
                }
                else
                {
                    if (Axis == FASTGlobals.Axis.RA)
                    {
                        // Without PHD2, a zero per-pixel calibration skips the pulse but still
                        // returns true, with only a log line to show it.
                        if (FASTGlobals.FASTAutoGuiding.ImpulsePerPixelRAMS == 0)
                        {
                            FASTGlobals.MainFormCompact.WriteLog("> RA: impulse duration for a pixel movement set to 0. No calibration loaded");
                            return true;
                        }
                        // Pulse length is ms per pixel × (Arcsec / arcsec per pixel). For example,
                        // 200 ms with 3" at 1.5"/px gives 200 × 2 = 400 ms.
                        var impulse_ms = Convert.ToInt16(FASTGlobals.FASTAutoGuiding.ImpulsePerPixelRAMS *
                                                          (Arcsec / FASTGlobals.FASTOptics.Resolution));
                        FASTGlobals.MainFormCompact.WriteLog($"> Right ascension: {impulse_ms.ToString()}ms");
                        FASTGlobals.Automation.FASTGuidingPulse(impulse_ms,
                            Sign == 1 ? GuideDirections.guideWest : GuideDirections.guideEast);
                    }
                    else
                    {
                        if (FASTGlobals.FASTAutoGuiding.ImpulsePerPixelDECMS == 0)
                        {
                            FASTGlobals.MainFormCompact.WriteLog("> DEC: impulse duration for a pixel movement set to 0. No calibration loaded");
                            return true;
                        }
                        var impulse_ms = Convert.ToInt16(FASTGlobals.FASTAutoGuiding.ImpulsePerPixelDECMS *
                                                          (Arcsec / FASTGlobals.FASTOptics.Resolution));
                        FASTGlobals.MainFormCompact.WriteLog($"> Declination: {impulse_ms.ToString()}ms");
                        FASTGlobals.Automation.FASTGuidingPulse(impulse_ms,
                            Sign == 1 ? GuideDirections.guideNorth : GuideDirections.guideSouth);
                    }

                    // Tracking is re-enabled after a non-PHD2 pulse.
                    FASTGlobals.Automation.Tracking();
                }

                return true;
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                FASTGlobals.FASTException = ex;
                ErrorMessage = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Closes the gap between the solved and target positions, both in degrees, by running each
        /// axis at a chosen MoveAxis rate for a computed time. DEC moves first, then RA, and
        /// tracking is restored afterwards. Any duration over 32767 ms makes Convert.ToInt16 throw,
        /// and the method returns false.
        /// </summary>
        public bool MoveAxisGoToTarget(double TargetRA, double TargetDEC, double SolvedRA, double SolvedDEC)
        {
            //https://ascom-standards.org/Help/Developer/html/Methods_T_ASCOM_DeviceInterface_ITelescope.htm
            try
            {
                var FASTMinRARate = double.MinValue; //positive
                var FASTMaxRARate = double.MaxValue; //positive
                var FASTMinDECRate = double.MinValue; //positive
                var FASTMaxDECRate = double.MaxValue; //positive
                // Only the first rate range of each axis is read. If the mount reports none, the
                // bounds stay at double.MinValue and double.MaxValue.
                foreach (IRate RARate in FASTGlobals.Automation.Telescope.AxisRates(TelescopeAxes.axisPrimary))
                {
                    FASTMinRARate = RARate.Minimum;
                    FASTMaxRARate = RARate.Maximum;
                    break; //paranoid
                }

                foreach (IRate DECRate in FASTGlobals.Automation.Telescope.AxisRates(TelescopeAxes.axisSecondary))
                {
                    FASTMinDECRate = DECRate.Minimum;
                    FASTMaxDECRate = DECRate.Maximum;
                    break; // paranoid
                }

                // A mount that reports all four limits as 0 is treated as having no limits.
                if (FASTMinRARate == 0 && FASTMinDECRate == 0 && FASTMaxRARate == 0 && FASTMaxDECRate == 0)
                {
                    FASTGlobals.MainFormCompact.WriteLog($"> NOSYNC GOTO - Max. rates not set. Forcing them to double max./min. value");
                    FASTMinRARate = double.MinValue;
                    FASTMaxRARate = double.MaxValue;
                    FASTMinDECRate = double.MinValue;
                    FASTMaxDECRate = double.MaxValue;
                }

                FASTGlobals.MainFormCompact.WriteLog($"> NOSYNC GOTO -Min. RA rate (deg./s): {FASTMinRARate.FASTToString()}");
                FASTGlobals.MainFormCompact.WriteLog($"> NOSYNC GOTO -Max. RA rate (deg./s): {FASTMaxRARate.FASTToString()}");
                FASTGlobals.MainFormCompact.WriteLog($"> NOSYNC GOTO -Min. DEC rate (deg./s): {FASTMinDECRate.FASTToString()}");
                FASTGlobals.MainFormCompact.WriteLog($"> NOSYNC GOTO - Max. DEC rate (deg./s): {FASTMaxDECRate.FASTToString()}");
                // Both points use the target's declination, so the separation measures only the RA
                // difference at that declination. It comes back in arcsec and is converted to
                // degrees.
                var AngleTarget = FASTGlobals.Tools.ArcsecAngularSeparation(TargetRA, TargetDEC, SolvedRA,
                    TargetDEC);
                AngleTarget /= 3600.0; //To degrees
                FASTGlobals.MainFormCompact.WriteLog($"> NOSYNC GOTO - RA delta angle: {Round(AngleTarget, 7).FASTToString()}° ( {Round(3600 * AngleTarget, 5).FASTToString()}\" )");
                var FASTSelectedRARate = 15.0 / 3600; //sidereal rate (deg./s)
                var DurationRA = int.MaxValue;
                var TRateMultiplyNSlew = 1.0;
                // The rate grows by factors 1, 2, 3 and so on until a move takes at most 10000 ms.
                // For 0.05° at sidereal 15/3600 deg/s, the first pass gives 12000 ms and the
                // second, at double rate, 6000 ms.
                while (DurationRA > 10000)
                {
                    FASTSelectedRARate *= TRateMultiplyNSlew;
                    DurationRA = Convert.ToInt16(1000 * (AngleTarget / FASTSelectedRARate));
                    TRateMultiplyNSlew++;
                    FASTGlobals.MainFormCompact.WriteLog($"> NOSYNC GOTO - Current RA rate (deg./s): {FASTSelectedRARate.FASTToString()}");
                }

                // The chosen rate has to fit the mount's first rate range and stay at or below 0.1
                // deg/s, or the move is refused.
                if (FASTSelectedRARate < FASTMinRARate || FASTSelectedRARate > FASTMaxRARate)
                    throw new Exception("RA rate outside the allowed bounds");
                if (FASTSelectedRARate > 0.1)
                    throw new Exception("RA rate too high");
                FASTGlobals.MainFormCompact.WriteLog($"> NOSYNC GOTO - Recalculated RA rate (deg./s): {FASTSelectedRARate.FASTToString()}");
                FASTGlobals.MainFormCompact.WriteLog($"> NOSYNC GOTO - Calculated RA impulse duration (ms): {DurationRA.ToString()}");
                // The shorter way around the 360° circle sets the sign. Target 10° with solved 20°
                // stays positive, target 20° with solved 10° turns negative, and target 5° with
                // solved 355° turns negative through the wrap.
                if (TargetRA < SolvedRA)
                {
                    if (TargetRA + 360 - SolvedRA < SolvedRA - TargetRA)
                        AngleTarget *= -1;
                }
                else
                {
                    if (TargetRA > SolvedRA)
                        if (SolvedRA + 360 - TargetRA >= TargetRA - SolvedRA)
                            AngleTarget *= -1;
                }

                FASTGlobals.MainFormCompact.WriteLog($"> NOSYNC GOTO - RA direction is: {((AngleTarget < 0) ? "negative" : "positive")}");
                // The DEC gap is a signed difference in degrees, and the rate search below uses
                // its absolute value.
                var AngleTargetDEC = TargetDEC - SolvedDEC;
                FASTGlobals.MainFormCompact.WriteLog($"> NOSYNC GOTO - DEC delta angle: {Round(AngleTargetDEC, 7).FASTToString()}° ( {Round(3600 * AngleTargetDEC, 5).FASTToString()}\" )");
                var FASTSelectedDECRate = 15.0 / 3600; //sidereal rate (deg./s)
                var DurationDEC = int.MaxValue;
                TRateMultiplyNSlew = 1;
                while (DurationDEC > 10000)
                {
                    FASTSelectedDECRate *= TRateMultiplyNSlew;
                    DurationDEC = Convert.ToInt16(1000 * (Abs(AngleTargetDEC) / FASTSelectedDECRate));
                    TRateMultiplyNSlew++;
                }

                if (FASTSelectedDECRate < FASTMinDECRate || FASTSelectedDECRate > FASTMaxDECRate)
                    throw new Exception("DEC rate outside the allowed bounds");
                if (FASTSelectedDECRate > 0.1)
                    throw new Exception("DEC rate too high");
                FASTGlobals.MainFormCompact.WriteLog($"> NOSYNC GOTO - Recalculated DEC rate (deg./s): {FASTSelectedDECRate.FASTToString()}");
                FASTGlobals.MainFormCompact.WriteLog($"> NOSYNC GOTO - Calculated DEC impulse duration (ms): {DurationDEC.ToString()}");
                // After a meridian flip the DEC axis runs the other way, so the direction is
                // reversed.
                if (FASTGlobals.Tools.CheckIfFlipped(FASTGlobals.Automation.Telescope.SiderealTime * 15.0, FASTGlobals.Automation.Telescope.RightAscension * 15.0))
                {
                    AngleTargetDEC *= -1;
                }

                FASTGlobals.MainFormCompact.WriteLog($"> NOSYNC GOTO - DEC direction is: {((AngleTargetDEC < 0) ? "negative" : "positive")}");
                // A gap of exactly 0 starts no motion but still waits the computed duration and
                // sends the stop.
                if (AngleTargetDEC > 0) FASTGlobals.Automation.Telescope.MoveAxis(TelescopeAxes.axisSecondary, FASTSelectedDECRate);
                if (AngleTargetDEC < 0) FASTGlobals.Automation.Telescope.MoveAxis(TelescopeAxes.axisSecondary, -FASTSelectedDECRate);
                Thread.Sleep(DurationDEC);
                FASTGlobals.Automation.Telescope.MoveAxis(TelescopeAxes.axisSecondary, 0);
                Thread.Sleep(500);
                // RA moves only after DEC has been stopped and half a second has passed, so the
                // two axes never move together.
                if (AngleTarget > 0) FASTGlobals.Automation.Telescope.MoveAxis(TelescopeAxes.axisPrimary, FASTSelectedRARate);
                if (AngleTarget < 0) FASTGlobals.Automation.Telescope.MoveAxis(TelescopeAxes.axisPrimary, -FASTSelectedRARate);
                Thread.Sleep(DurationRA);
                FASTGlobals.Automation.Telescope.MoveAxis(TelescopeAxes.axisPrimary, 0);
                // MoveAxis motion stops tracking on many mounts, so tracking is switched back on
                // at sidereal rate afterwards.
                FASTGlobals.Automation.Tracking();
                return true;
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                FASTGlobals.FASTException = ex;
                ErrorMessage = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Closes the gap with one guide pulse per axis, DEC first, then RA. Duration is 1000 ×
        /// |gap| / guide rate, with the guide rate in degrees per second as ASCOM reports it. For
        /// example, 0.01° at 0.002 deg/s gives 5000 ms, while 0.1° would need 50000 ms, overflowing
        /// Convert.ToInt16 and returning false.
        /// </summary>
        public bool PulseGuideGoToTarget(double TargetRA, double TargetDEC, double SolvedRA, double SolvedDEC)
        {
            try
            {
                //RA Slew Estimation
                var AngleTarget = FASTGlobals.Tools.ArcsecAngularSeparation(TargetRA, TargetDEC, SolvedRA,
                    TargetDEC);
                AngleTarget /= 3600.0; //To degrees
                if (TargetRA < SolvedRA)
                {
                    if (TargetRA + 360 - SolvedRA < SolvedRA - TargetRA)
                        AngleTarget *= -1;
                }
                else
                {
                    if (TargetRA > SolvedRA)
                        if (SolvedRA + 360 - TargetRA >= TargetRA - SolvedRA)
                            AngleTarget *= -1;
                }

                //DEC Slew Estimation
                var AngleTargetDEC = TargetDEC - SolvedDEC;
                // After a meridian flip, north and south swap, so the DEC gap is negated before
                // choosing the pulse direction.
                if (FASTGlobals.Tools.CheckIfFlipped(FASTGlobals.Automation.Telescope.SiderealTime * 15.0, FASTGlobals.Automation.Telescope.RightAscension * 15.0))
                {
                    AngleTargetDEC *= -1;
                }


                //Deinfing correction times
                var DurationDEC = Convert.ToInt16(1000 * Abs(AngleTargetDEC) / FASTGlobals.Automation.Telescope.GuideRateDeclination);
                // A positive DEC gap pulses North and a positive RA gap pulses West. Each pulse is
                // followed by a sleep of its own length so the pulses don't overlap.
                if (AngleTargetDEC > 0)
                    FASTGlobals.Automation.Telescope.PulseGuide(GuideDirections.guideNorth, DurationDEC);
                if (AngleTargetDEC < 0)
                    FASTGlobals.Automation.Telescope.PulseGuide(GuideDirections.guideSouth, DurationDEC);
                Thread.Sleep(DurationDEC);
                var DurationRA =
                    Convert.ToInt16(1000 * Abs(AngleTarget) / FASTGlobals.Automation.Telescope.GuideRateRightAscension);
                if (AngleTarget > 0)
                    FASTGlobals.Automation.Telescope.PulseGuide(GuideDirections.guideWest, DurationRA);
                if (AngleTarget < 0)
                    FASTGlobals.Automation.Telescope.PulseGuide(GuideDirections.guideEast, DurationRA);
                Thread.Sleep(DurationRA);
                FASTGlobals.Automation.Tracking();
                return true;
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                FASTGlobals.FASTException = ex;
                ErrorMessage = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Slews the mount to the target mirrored about the solved position, so the mount's
        /// pointing offset lands the field on the target. For example, target 100° with solved
        /// 100.2° commands 99.8°. It refuses when the mirrored point is more than 10° from the
        /// target.
        /// </summary>
        public bool SlewToWithOffsetGoToTarget(double TargetRA, double TargetDEC, double SolvedRA, double SolvedDEC)
        {
            //https://ascom-standards.org/Help/Developer/html/Methods_T_ASCOM_DeviceInterface_ITelescope.htm
            try
            {
                //in order to avoid the trial loop
                var NewRA = 2 * TargetRA - SolvedRA > 360
                    ? 2 * TargetRA - SolvedRA - 360
                    : (2 * TargetRA - SolvedRA < 0
                        ? 360 + 2 * TargetRA - SolvedRA
                        : 2 * TargetRA - SolvedRA);
                // NewRA was wrapped into 0–360 above, for example target 2° with solved 5° gives
                // -1° and then 359°. It is converted here only for the log.
                var NewRAhhmmss = NewRA.FASTConvertRAToHHMMSS();
                // DEC is mirrored the same way and folded back at the poles, so target 89.5 with
                // solved 88.5 gives 90.5, which folds to 89.5.
                var NewDEC = 2 * TargetDEC - SolvedDEC;
                NewDEC = NewDEC > 90 ? 90 - (NewDEC - 90) : NewDEC;
                NewDEC = NewDEC < -90 ? -90 - (NewDEC + 90) : NewDEC;
                var NewDECddmmss = NewDEC.FASTConvertDECToDDMMSS();
                //checking
                var Afterslew = FASTGlobals.Tools.ArcsecAngularSeparation(TargetRA, TargetDEC, NewRA, NewDEC) / 3600.0;
                // The separation check and this plain DEC difference each have a 10° limit.
                var DeltaDEC = Abs(TargetDEC - NewDEC);
                //Applying 
                FASTGlobals.MainFormCompact.WriteLog($"> New coordinates for precise pointing:");
                FASTGlobals.MainFormCompact.WriteLog($"> RA: {NewRAhhmmss.HH}h {NewRAhhmmss.MM}m {((int)(NewRAhhmmss.SS)).ToString()}s");
                FASTGlobals.MainFormCompact.WriteLog($"> DEC: {NewDECddmmss.DD}° {NewDECddmmss.MM}' {((int)(NewDECddmmss.SS)).ToString()}\"");
                // The check runs before any motion, so a refused point leaves the mount where it
                // is.
                if (Afterslew > 10 || DeltaDEC > 10)
                    throw new Exception(
                        "Recalculated point is too far from target (> 10°). FAST will not perform slew-to");
                // NewRA is in degrees and is divided by 15 to give the hours SlewToCoordinates
                // takes. A failed slew passes its ErrorMessage on.
                if (!SlewToCoordinates(NewRA / 15, NewDEC))
                    throw new Exception(ErrorMessage);
                return true;
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                FASTGlobals.FASTException = ex;
                ErrorMessage = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Moves the ASCOM wheel and waits up to 15 s for the position to stop reading -1. A
        /// timeout or driver error returns false without setting ErrorMessage.
        /// </summary>
        public bool MoveFilterWheel(int Filter)
        {
            try
            {
                ASCOMFilterWheel.Position = (short)Filter;
                var FilterStopWatch = new Stopwatch();
                FilterStopWatch.Start();
                while (true)
                {
                    if (FilterStopWatch.ElapsedMilliseconds > 15000)
                    {
                        FilterStopWatch.Stop();
                        throw new Exception("Unable to set the correct filter");
                    }

                    if (ASCOMFilterWheel.Position != -1) break;
                    Thread.Sleep(500);
                }

                FilterStopWatch.Stop();
                return true;
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                FASTGlobals.FASTException = ex;
                return false;
            }
        }

        /// <summary>
        /// Builds or reuses the ASCOM dome driver, using the Chooser when DomeID is empty. It
        /// connects the driver and stores the ID in FAST\tmp\DomeID.fast, where a write failure is
        /// only traced. A failed connect drops the driver.
        /// </summary>
        public bool ConnectASCOMDome()
        {
            try
            {
                if (ASCOMDome == null)
                {
                    if (FASTGlobals.DomeID == "")
                    {
                        var MyChooser = new Chooser();
                        MyChooser.DeviceType = "Dome";
                        FASTGlobals.DomeID = MyChooser.Choose();
                    }

                    ASCOMDome = new ASCOM.DriverAccess.Dome(FASTGlobals.DomeID);
                }

                ASCOMDome.Connected = true;
                DomeConnected = true;
                try
                {
                    var sr = new StreamWriter($"{FASTGlobals.FASTMyDocumentsPath}\\FAST\\tmp\\DomeID.fast");
                    sr.WriteLine(FASTGlobals.DomeID);
                    sr.Close();
                }
                catch (Exception ex)
                {
                    Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                }

                return true;
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                FASTGlobals.FASTException = ex;
                ErrorMessage = ex.Message;
                ASCOMDome = null;
                return false;
            }
        }

        /// <summary>
        /// Disconnects and drops the dome driver. On failure it still clears the flag and the
        /// field, but returns false.
        /// </summary>
        public bool DisconnectASCOMDome()
        {
            ErrorMessage = "";
            try
            {
                ASCOMDome.Connected = false;
                ASCOMDome = null;
                DomeConnected = false;
                return true;
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                FASTGlobals.FASTException = ex;
                ErrorMessage = ex.Message;
                DomeConnected = false;
                ASCOMDome = null;
                return false;
            }
        }


        /// <summary>
        /// Event code 15 lowers CameraConnected, so the exposure helpers stop starting exposures
        /// until ConnectCamera runs again.
        /// </summary>
        private void Camera_Notify(short EventCode)
        {
            if (EventCode == 15)
                CameraConnected = false;
        }

        #region privates

        /// <summary>
        /// Copies a camera frame into FASTSession.CurrentImageArray as [y][x] shorts and then flags
        /// it ready for analysis. The flag is set only after the whole copy, so a reader never sees
        /// a half-filled array marked ready.
        /// </summary>
        private void saveImageArrays(int[,] ImageArray)
        {
            var dimx = ImageArray.GetLength(0);
            var dimy = ImageArray.GetLength(1);
            try
            {
                FASTGlobals.FASTSession.CurrentImageArray = new short[dimy][];
                for (var i = 0; i < dimy; i++)
                {
                    FASTGlobals.FASTSession.CurrentImageArray[i] = new short[dimx];
                    for (var j = 0; j < dimx; j++)
                    {
                        // Same shift as the exposure helpers: a pixel of 32768 becomes 0 and 65535
                        // becomes 32767.
                        FASTGlobals.FASTSession.CurrentImageArray[i][j] = (short)(ImageArray[j, i] - 32768);
                    }
                }

                FASTGlobals.FASTSession.CanStartImageAnalysis = true;
            }
            catch (Exception ex)
            {
                Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                FASTGlobals.FASTException = ex;
                // A failed copy switches framing checks off for the rest of the session, so later
                // frames skip this copy and the analysis.
                FASTGlobals.FASTSession.FramingQualityCheck = false;
                FASTGlobals.FASTSession.CanStartImageAnalysis = false;
            }
        }

        #endregion
    }
}
