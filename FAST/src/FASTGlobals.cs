/*
 * Holds program-wide state in static fields that every form and background thread reads and writes
 * directly, with no locking. The outer class holds paths, colours, sounds, constants, device IDs
 * and Win32 imports; each nested static class groups one subsystem: the session, autofocus,
 * autoguiding, optics, plate solving, PHD2, Telegram, threads, polling intervals, catalogues, FITS
 * header, guardian, scripting and weather. Most values start at their type default until the
 * settings load fills them. Static initializers run in textual order, so paths built from other
 * paths must stay below them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Text;
using System.IO;
using System.Media;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using FAST.Properties;

namespace FAST
{
    /// <summary>
    /// State shared by the whole program: runtime values of the settings, flags of the running jobs,
    /// constants, colours and sounds. The objects (Automation, PHD2Object, the log list boxes…) are
    /// created by the FASTMain constructor.
    /// </summary>
    public static class FASTGlobals
    {
        /// <summary>
        /// Actions a condition can trigger; ConditionClass.Action holds one of these.
        /// </summary>
        public enum ActionType { FOCUS, RESTARTGUIDER, SLEEP, IDLE }
        /// <summary>
        /// NONE is the first member and so the default value of FASTAutofocus.Error.
        /// </summary>
        public enum AutofocusError { NONE, TOODIM, TOOBRIGHT }
        public enum Axis { RA, DEC }
        public enum CatalogueTypes { NGCIC, MESSIER, HIP, HIPTARGET }
        public enum ConditionType { FWHM, DELTA_TEMP, INTERVAL_BETWEEN_FOCUS, RMS, TIME, PRE_FLIP_ALTITUDE, POST_FLIP_ALTITUDE }
        public enum FocusTransitStatusEnum { TRANSITED, TARGET_TRANSITS_FIRST, FOCUS_TRANSITS_FIRST }
        public enum OperatorType { GT, LT, EQ }
        /// <summary>
        /// FAILED is the only named member, and it is also the default value of RecoveryStatus.
        /// </summary>
        public enum RecoveryStatuses { FAILED }
        /// <summary>
        /// NOFAILURE is zero, so FASTSession.SessionExitStatus reads NOFAILURE until some code sets
        /// a failure code.
        /// </summary>
        public enum SessionExitCodes { NOFAILURE, PHD2LOOPINGFAILURE, PHD2GUIDEFAILURE, FASTAUTOFOCUSTHREADNOTINITIATED, AUTOFOCUSFAILURE, MANUALABORT, MOUNTFLIPFAILED, PHDFINDSTARFAILURE, FASTAGINITERROR, FASTAGCORRECTIONERROR, MOUNTSLEWFAILURE, PLATESOLVEFAILURE, PHD2CONNECTIONFAILURE, PHD2STOPFAILURE, OBJECTBELOWALTITUDE, WRONGAUTOFOCUSSETTINGS, WRONGSESSIONSETTINGS, EXPOSUREFAILURE, AUTOFOCUSFINDSTARFAILURE }
        /// <summary>
        /// SESSIONNOTACTIVE is the first member and so the starting value of
        /// FASTSession.SessionStatus.
        /// </summary>
        public enum SessionStatus { SESSIONNOTACTIVE, CHECKSETTINGSCONSISTENCY, WAITING, SESSIONPAUSED, WAITINGFORMERIDIANFLIP, EXPOSING, DITHERING, AUTOFINDFOCUSSTAR, AUTOFOCUSRUNNING, HFDEXCEEDEDMAXVALUE, SLEWINGTOFOCUS, FASTAG_CALIBRATION, SENDINGPREVIEWVIATELEGRAM, GETWEATHERFORECAST, PARKING, WARMINGUP, PHD2_STARTINGUIDER, FASTAG_STARTINGGUIDER, FASTAG_GUIDERSETTLING, PHD2_STOPPING, FASTAG_STOPPING, SLEWINGTOTARGET, IDLEAFTERMERIDIANFLIP }
        /// <summary>
        /// OFFLINE is zero, so every DeviceStatus entry starts as OFFLINE.
        /// </summary>
        public enum Status { OFFLINE, ONLINE }
        // The names differ from one code path to another (load, save, settings grid, Telegram filter): the aliases make them the same value.
        public enum TelegramMessagePriority { ALLMESSAGES, CRITICAL, GUIDERMESSAGES, WEATHER, ALLOTHERMESSAGES, ALL = ALLMESSAGES, AllMessages = ALLMESSAGES, CriticalMessages = CRITICAL, PHD2Messages = GUIDERMESSAGES }

        /// <summary>
        /// ToString returns Text, so a list box holding these items shows the text while the colour
        /// stays available to custom drawing.
        /// </summary>
        public class ColoredItem { public string Text; public Color Color; public override string ToString() => Text; }
        public class FeedbackEventArgs : EventArgs { public string SourceCall; }
        /// <summary>
        /// Named fields for one coordinate pair; no units are fixed here.
        /// </summary>
        public class RADEC { public double RA, DEC; }
        public class Star { public double RADecDeg, DECDec; }
        /// <summary>
        /// One multi-session entry: the project to run and its time window, listed in
        /// FASTScheduling.MultiSession.
        /// </summary>
        public class SchedulingClass { public string ProjectPath; public DateTime Start, End; }

        /// <summary>
        /// These carry the Win32 values of the same names. GWL_STYLE selects the window-style word
        /// for GetWindowLongA and SetWindowLong, and the WS_ constants are bits inside that word.
        /// </summary>
        public const int CS_DBLCLKS = 0x0008, GWL_STYLE = -16, WS_MINIMIZEBOX = 0x00020000, WS_VSCROLL = 0x00200000;
        public const int GUIDEMEASURESPERWIDTH = 60, KERNELSIZE = 1, MAXCPUMEMPOINTS = 100, VCURVEGRIDSIZEX = 10, VCURVEGRIDSIZEY = 8;
        public const double ALTTIMEGAP = 0.25, FARFOCUS = 20, MINHFDVARIANCEFORBACKLASH = 0.5, RESFACTOR = 206.3;
        // The session's hang monitor waits for a frame file NUMBEROFTRIES times its exposure plus TIMEOUT (ms).
        public const int NUMBEROFTRIES = 3, TIMEOUT = 60000;
        public const string FASTPROCESSNAME = "FAST.exe", FASTGUARDIANPROCESSNAME = "FASTGuardian.exe";
        /// <summary>
        /// An ascending list of 21 exposure choices, from 10 up to 15000.
        /// </summary>
        public static readonly int[] PHD2EXPOSURES = { 10, 20, 50, 100, 200, 500, 1000, 1500, 2000, 2500, 3000, 3500, 4000, 4500, 5000, 6000, 7000, 8000, 9000, 10000, 15000 };

        /// <summary>
        /// Must stay first: FASTMyDocumentsPath1 and TraceFile are built from it, and with the
        /// order swapped the concatenation would read null and produce "\FAST".
        /// </summary>
        public static string FASTMyDocumentsPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        public static string FASTMyDocumentsPath1 = FASTMyDocumentsPath + "\\FAST";
        /// <summary>
        /// AppendAllText creates a missing file but not a missing folder, so tracing needs the logs
        /// folder to exist.
        /// </summary>
        public static string TraceFile = FASTMyDocumentsPath1 + "\\logs\\trace.txt";
        // FASTCurrentFolder: the program's folder (the guardian program sits beside FAST.exe).
        public static string FASTCurrentFolder = Application.StartupPath, FASTLogPath = FASTMyDocumentsPath1 + "\\logs", FASTSettingsPath = FASTMyDocumentsPath1 + "\\tmp";
        /// <summary>
        /// Evaluated once when the class is first used, so every run writes to a log file with a
        /// new timestamp.
        /// </summary>
        public static string MainLogFileName = $"MainLog_{FASTTools.Tools.GetTimeStamp()}.txt", AutoguidingLogFileName = $"AutoguidingLog_{FASTTools.Tools.GetTimeStamp()}.txt", WeatherForecastsLogFileName = "WeatherForecasts.txt";
        public static string DecSep = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
        /// <summary>
        /// The opposite separator, used to swap a foreign decimal mark for the local one. With
        /// DecSep "," it is "."; with any other separator it is ",".
        /// </summary>
        public static string NotDecSep = DecSep == "," ? "." : ",";
        /// <summary>
        /// Being properties, both give the current time at every read rather than the time of
        /// startup.
        /// </summary>
        public static string Timestamp1 => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        public static string SeparatedTimestamp => FASTTools.Tools.GetTimeStamp();

        public static Color ConnectedColor = Color.LimeGreen, DisconnectedColor = Color.Gainsboro, ButtonEnabledForeColor = Color.Moccasin, ButtonDisabledForeColor = Color.DimGray;
        public static Color DataGridViewActiveCell = Color.FromArgb(68, 13, 28), DataGridViewInactiveCell = Color.FromArgb(40, 40, 40), CellBackColor = Color.FromArgb(68, 13, 28), CellErrorBackColor = Color.DarkRed;
        public static Color GuidingInfoColor = Color.Moccasin, GuidingErrorColor = Color.Red;
        public static Brush ListboxColor = Brushes.Moccasin;
        /// <summary>
        /// Both lists start empty and are filled elsewhere before the log or point drawing indexes
        /// into them.
        /// </summary>
        public static List<Brush> LogColors = new List<Brush>(), PointColors = new List<Brush>();
        public static Image DeviceStatusOnline = Resources.bullet_green, DeviceStatusOffline = Resources.bullet_red;
        /// <summary>
        /// Each SoundPlayer is built once from an embedded resource and reused for every play.
        /// </summary>
        public static SoundPlayer HFDCalculation = new SoundPlayer(Resources.HFDMeasure), Click = new SoundPlayer(Resources.HFDMeasure), EndOfFrame = new SoundPlayer(Resources.HFDMeasure);
        public static PrivateFontCollection PVC = new PrivateFontCollection();

        /// <summary>
        /// These start null; as the class summary says, the FASTMain constructor creates them, so
        /// code running earlier must not touch them.
        /// </summary>
        public static FASTAutomation.Automation Automation;
        public static FASTTools.Tools Tools = new FASTTools.Tools();
        public static FASTMain MainFormCompact;
        public static FASTSettings FASTSettingsForm;
        public static DataGridView DgvFilterMapping;
        public static ListBox MainLogListBoxWithTimestamp, AutoguidingLogListBoxWithTimestamp;
        public static Recognition.NeuralNet.Network Network;
        public static Exception FASTException;
        public static RecoveryStatuses RecoveryStatus;

        public static bool AllConnected, DebugMode, CanPlaySounds, IsExposing, IsRecovering, ReadConnectionsFromFile, ShowOnlyRemoteData, SyncFailed, VerboseOn, FASTIsSlewing, ByPassCameraIDCheck;
        /// <summary>
        /// NEARFOCUS is derived from the constant FARFOCUS: 20 / 2 = 10.
        /// </summary>
        public static double ADU, DEFOCUSHFDTARGET, Max, Min, NEARFOCUS = FARFOCUS / 2, RAAltitudeLimit;
        public static int BacklashCompensationStep, RecoveryTrials, MaxLogItemSize, MaxLogItemSizeWithTimestamp, MousePositionX, MousePositionY;
        public static short TargetProximityPixelTolerance;
        /// <summary>
        /// FASTVersion is read from the assembly metadata when the class initialises, so it always
        /// matches the built assembly.
        /// </summary>
        public static string CameraID, DomeID, FilterWheelID, FocuserID, GuidingCameraID, TelescopeID, NetworkPath, FASTVersion = typeof(FASTGlobals).Assembly.GetName().Version.ToString();

        /// <summary>
        /// Window-style changes are a read-modify-write: GetWindowLongA reads the style, bits are
        /// set or cleared, and SetWindowLong writes it back.
        /// </summary>
        [DllImport("user32.dll")] public static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
        [DllImport("user32.dll")] public static extern int GetWindowLongA(IntPtr hWnd, int nIndex);
        [DllImport("user32.dll")] public static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);
        /// <summary>
        /// Gives GDI a font held in memory; pcFonts returns how many fonts were installed from the
        /// block.
        /// </summary>
        [DllImport("gdi32.dll")] public static extern IntPtr AddFontMemResourceEx(IntPtr pbFont, uint cbFont, IntPtr pdv, ref uint pcFonts);

        // Layout is held back while the controls are moved; the caller repaints afterwards.
        public static void SuspendDrawing(Control Parent) => Parent.SuspendLayout();
        /// <summary>
        /// Passing true performs the pending layout at once, so moves made since SuspendDrawing
        /// take effect together.
        /// </summary>
        public static void ResumeDrawing(Control Parent) => Parent.ResumeLayout(true);

        /// <summary>
        /// Live state of the running imaging session. The session, capture and monitor threads
        /// share these flags and counters.
        /// </summary>
        public static class FASTSession
        {
            /// <summary>
            /// One user rule: Condition is compared with Value through Operator, and Action runs on
            /// a match; AdditionalValue carries an extra parameter.
            /// </summary>
            public class ConditionClass { public ConditionType Condition; public OperatorType Operator; public ActionType Action; public object Value; public double AdditionalValue; }
            public class FWHMMeasuresClass { public string Imagename; public double FWHM; }
            /// <summary>
            /// Holds a start time and duration that the extended hang check compares with the
            /// current time.
            /// </summary>
            public class CheckForHangExtendedClass { public DateTime StartTime; public double Duration; public CheckForHangExtendedClass(DateTime StartTime, double Duration) { this.StartTime = StartTime; this.Duration = Duration; } }
            /// <summary>
            /// Flags set when a condition forces a focus, guider restart, sleep or exit, plus the
            /// messages and idle conditions gathered along the way.
            /// </summary>
            public static class ConditionedActions { public static List<string> Messages = new List<string>(); public static List<(ConditionType, OperatorType, double)> IdleConditions = new List<(ConditionType, OperatorType, double)>(); public static bool ConditionIsForcingFocus, ConditionIsForcingGuideRestart, ConditionIsSleep, ConditionIsExit; }

            public const double MAXMAGTOLERANCEFORNEWFOCUSSTAR = 1;
            public const long MINDRIVESPACEFORALERT = 1000000000;
            public const int JOINWAITTIME = 5000;
            public const double CHECKINTERVAL = 10;

            public static bool NoFilterWheel, SessionRunning, Flipped, WheelHasMoved, HardAbortReceived, FramingQualityCheck, CanStartImageAnalysis, Abort, Pause, StopSessionWaitingForMeridianFlip, OnAbortDisconnect, NoFocuser, UseFocusMax, UseFASTAutofocus, EnableRemoteActions, EnableFocusPointRecalculation, EnableSessionReschedulingOnAbort, FocusPointRecalculated, ResumedFromFlip, HardAbort, ExposureStartedBeforeFlip, NeedRepointingToTarget, CanPerformSessionRescheduling, AutoGuidingGraphIntegrated, Focusing, Resume, RestartingFromRescheduling, SessionRealTimeFOVFetchForce, ManualFocus, ConvertRMSToArcsec, MultiSession, SessionEnded, ManualExposureAbort, PerformSessionKill, IdleStatus, PSSucceeded, FocusSkipped, PreExposureFlipCheck, PostExposureFlipCheck, NeedToSlewToTarget, FramingQualityCheckFailed, AbortForMeridianFlip;
            // GetImage: the session's capture thread clears it when an exposure ends and sets it once the image is saved.
            public static bool GetImage;
            public static double PlateScale, SearchRadius, WaitTimeForMeridianFlip, OnAbortWaitTimeForNewScheduling, FocusStarMagnitude, InSessionFWHM, RMSRA, RMSDEC, PreFlipPositionAngle, RealTimeFOVZoomFactor = 1;
            /// <summary>
            /// MaxRecoveryAttemptFromAFErrors defaults to 3 and bounds
            /// CurrentRecoveryAttemptFromAFErrors.
            /// </summary>
            public static int CurrentAction, ImageCounter, ABORTCODE, CurrentFrameTimeAtCompletion, CurrentRecoveryAttemptFromAFErrors, MaxRecoveryAttemptFromAFErrors = 3, CurrentReschedulingAttempt, TotalImageCounter, LastFilter = -1;
            public static short HangTimeout, IdleTimeAfterMeridianFlip, MaxReschedulingAttempts;
            public static string SessionTmpImageFile, CurrentImageName, AbortReason, SessionPath, SessionName, PauseReason;
            public static DateTime SessionReschedulingTimeAfterAbort;
            public static Bitmap Screenshot, ImagePreview;
            public static FASTTools.Tools.PlateSolve.AstrometricResults Astrometry;
            public static short[][] CurrentImageArray;
            public static SessionExitCodes SessionExitStatus;
            public static SessionStatus SessionStatus;
            /// <summary>
            /// Both tables are created empty here, so columns are added before any rows.
            /// </summary>
            public static DataTable SessionDataTable = new DataTable(), SessionProgress = new DataTable();
            public static Exception GlobalException;
            public static List<ConditionClass> Conditions = new List<ConditionClass>();
            public static CheckForHangExtendedClass CheckForHangExtended;
            public static Stopwatch TimeToNextFlipCheck;
            /// <summary>
            /// Each entry pairs an image name with its measured FWHM.
            /// </summary>
            public static List<FWHMMeasuresClass> FWHMMeasures = new List<FWHMMeasuresClass>();
            public static FASTTools.Tools.MosaicBuilder MosaicBuilder;

            // Writes a camera frame as a 16-bit FITS file with the header values of FASTFITHeader.
            public static void Save16Image(int[,] ImageArray, int Width, int Height, string Filename) => FASTTools.Tools.PlateSolve.ImageHandler.WriteFIT(ImageArray, Filename, FASTFITHeader.RightAscensionHHMMSS, FASTFITHeader.DeclinationDDMMSS, FASTFITHeader.Exposure, FASTFITHeader.CCDTemperature, FASTFITHeader.Altitude, FASTFITHeader.FocalLength, FASTFITHeader.PixelSizeX, FASTFITHeader.PixelSizeY, FASTFITHeader.BinX, FASTFITHeader.BinY, Width, Height, FASTFITHeader.SideOfPier, "", FASTFITHeader.SiteLongitude, FASTFITHeader.SiteLatitude, "", FASTFITHeader.Gain, FASTFITHeader.CameraDescription);
        }

        /// <summary>
        /// Autofocus settings and run state: target exposures, region of interest, V-curve data and
        /// the regressions fitted to it.
        /// </summary>
        public static class FASTAutofocus
        {
            /// <summary>
            /// Per-filter focus-star data: a magnitude range from MagFrom to MagTo with its target
            /// exposure, tolerance and the HFD level that asks for a new autofocus run.
            /// </summary>
            public class FilterMagDataClass { public string FilterID, FilterName; public double MagFrom, MagTo, TargetExposure, TargetExposureTolerance, HFDForAFReRun; }
            public class FPoint { public double X, Y; public FPoint(double x, double y) { X = x; Y = y; } }

            public const int MAXNEARFOCUSATTEMPTS = 10, MAXDEFOCUSATTEMPTS = 10;
            public const double MAXDEFOCUSHFD = 30;

            public static bool GaussianFitForStarAreaDetection, NoStarFound, UseNewHFDRoutine, RepositionProcedureIsRunning, UseAutoFindStar, FocusOnField, HFD, WeightedIntensityForHFDCalculation, OutDefocusing, LinearInterpolation, AutoFindSuitableFocuserStepValueStop, AutoFindSuitableFocuserStepValueRunning, AIStarDetection, AutoFindFocusStar, LoadVCurve, TakeCheckFrame, DisableRoIAutoCalculation, CheckForAdditionalStarsInFocusArea, OnErrorTriggerAutoFocusStarFindProcedure, OnAutofindStarErrorSessionCanGoOn, BackToLastDitheredPosition, UseClusteredPeakDetection;
            /// <summary>
            /// LastTemperatureFromFocuser starts at -99 rather than 0.
            /// </summary>
            public static double InitialExposureDuration, StarAreaHalfSize, TargetExposure, TargetExposureFromStarData, TargetExposureToleranceFromStarData, TargetExposureTolerance, RecalculatedExposureDuration, MaxTargetExposureAllowed, MinTargetExposureAllowed, DeltaHFD, InitialMagnitudeForFocusStar, MinStarAreaHalfSize, DefocusThreshold, FOVPercentage, MaxHFDForRunningAutofocusAgain, CorrectionFactor, ManualNearFocus, ManualOutOfFocus, MaxFocusStarDistance, TargetExposureBackup, LastAutofocusMeasuredHFD, MaxHFDForRunningAutofocusAgainFromStarData, StarAreaHalfSizeBackup, LastTemperatureFromFocuser = -99;
            /// <summary>
            /// DefocusSign starts at 1 instead of 0.
            /// </summary>
            public static int Mainfilter, GaussianFitStarArea, CurrentFlux, MinFlux, MaxFlux, DefocusSign = 1, PolyOrder, StepAmplitude, MainfilterBup, MainfilterForRecovery, RoIX, RoIY, FocuserStartingPosition;
            public static int TempRoIW, TempRoIH;
            public static short StarDetectionKernelMaxSize, MetricComputationAttempts, FocusOnFieldMinStars, MetricComputationAttemptsForVCurve, RoIW, RoIH, VCurveSteps, MaxAutofocusAttempts, ManualMoveStep, StarDetectionKernelMaxSizeBackup = -1, MetricComputationAttemptsBackup = -1;
            public static string FILTERDATAFILENAME = FASTMyDocumentsPath1 + "\\filterdata.fast", BLACKLISTFILENAME = FASTMyDocumentsPath1 + "\\blacklist.fast", VCurveHistoryPath = FASTMyDocumentsPath1 + "\\autofocus", PSFCSVHistoryPath = FASTMyDocumentsPath1 + "\\tmpautofocus", ErrorMessage, VCurvePath, MessageType, CurrentHIPCode;
            public static DateTime LastAutofocusTimeStamp;
            /// <summary>
            /// FilterMagData and BlackListedHIPs start empty; the file names on the line above
            /// point to where their contents are stored.
            /// </summary>
            public static List<FilterMagDataClass> FilterMagData = new List<FilterMagDataClass>();
            public static List<string> BlackListedHIPs = new List<string>();
            public static FASTTools.Tools.PlateSolve.ImageHandler.ImagePixel StarForAutoFind;
            public static AutofocusError Error;
            public static FASTTools.Tools.QuadraticRegression QRegression;
            public static FASTTools.Tools.NthOrderPolyRegression NthOrderPolyRegression;
            public static List<FASTTools.Tools.PlateSolve.ImageHandler.ImagePixel> ReferencePeaks;
            /// <summary>
            /// The points collected for the V-curve, one X/Y pair per measurement.
            /// </summary>
            public static List<FPoint> VCurvePoints = new List<FPoint>();
            /// <summary>
            /// Created once and reused; each autofocus run restarts it to time itself.
            /// </summary>
            public static Stopwatch AFElapsed = new Stopwatch();
        }

        /// <summary>
        /// Settings and live data of the built-in autoguider: calibration results, correction
        /// limits and the histories behind the RMS figures.
        /// </summary>
        public static class FASTAutoGuiding
        {
            public class CorrectionHistoryClass
            {
                /// <summary>
                /// The distance and correction values of one guiding step, kept in
                /// CorrectionHistory.
                /// </summary>
                public double OldRADistance, OldDECDistance, NewRADistance, NewDECDistance, OldRACorrection, OldDECCorrection;
                // A new entry starts from the distances of the previous one; the correction fields hold the impulses sent (ms).
                public CorrectionHistoryClass(double OldRADistance, double OldDECDistance, double NewRADistance, double NewDECDistance, double RAImpulse, double DECImpulse)
                { this.OldRADistance = OldRADistance; this.OldDECDistance = OldDECDistance; this.NewRADistance = NewRADistance; this.NewDECDistance = NewDECDistance; OldRACorrection = RAImpulse; OldDECCorrection = DECImpulse; }
            }

            public static bool PulseDirectOnCamera, FASTGuidingOn, SkipCalibrationInSession, RMSEqualizationEnabled, ApplyNoiseReduction, ResampleGuiderImage, SaveGuiderImage, UseAI, AdaptiveGuidingActive, DisableCalibrationFlip, ForceCalibrationAfterMeridianFlip, AutoGuidingIsRunning, AutoGuidingError, CalibrationDoneWhenFlipped, CalibrationFailed, CalibrationIsRunning, SavePeaks, StopAutoguidingCalibration, GuidingStopped, GuidingPaused, AutoGuidingParametersLoaded;
            public static double Exposure, InitialExposureFactor, CalibrationMinDistance, CorrectionPercentageRA, CorrectionPercentageDEC, MaxRAForBeingSettled, MinRADeltaForPulse, MinDECDeltaForPulse, MaxRMSDeltaForStartingEqualization, CorrectionPercentageDECForEqualization, CorrectionPercentageRAForEqualization, SigmaThreshold, MaxExposureAllowed, MaxDECForBeingSettled, MaxFluxFactor, PolarAngleRAAxis, PolarAngleDECAxis, SlopeRA, SlopeDEC, ExposureBackup, InitialExposureFactorBackup, CorrectionPercentageRABackup, CorrectionPercentageDECBackup;
            public static int MinFlux, MaxFlux, MaxErrors, MinClusterSize, RMSStartingPoint, MaxStarsBackup, AutoGuidingAttemps, MaxStars, SwingingAlerts, NoSwingingAlerts;
            public static short ImpulsePerPixelRAMS, ImpulsePerPixelDECMS, CalibrationImpulseDurationMS, CalibrationAttempts, MaxRAImpulseMS, MaxDECImpulseMS, SettlingTime, SettlingTimeout, StarArea, MaxStarsAllowed, MaxSwingingAlerts, MaxCalibrationStepsForRaisingError, Binning, DelayBetweenCorrections;
            public static string ErrorMessage, CalibrationFilePath, PeakDetectionAlgorithm;
            /// <summary>
            /// Both 3×3 matrices exist from the start filled with zeros, so code reading them
            /// before the settings load sees an all-zero kernel.
            /// </summary>
            public static double[,] BlurMatrix = new double[3, 3], BlurMatrixBackup = new double[3, 3];
            public static FASTTools.Tools.PlateSolve.ImageHandler.ImagePixel InitialStarLocation, CurrentStarLocation;
            public static FASTTools.Tools.RectangularCoordinates CurrentCentroid;
            /// <summary>
            /// Growing histories of the corrections, RMS and flux per guiding step.
            /// </summary>
            public static List<double> RACorrections = new List<double>(), DECCorrections = new List<double>(), RARMSHistory = new List<double>(), DECRMSHistory = new List<double>(), FluxHistory = new List<double>();
            /// <summary>
            /// Each entry is an array of distances for one step.
            /// </summary>
            public static List<double[]> DistanceHistory = new List<double[]>();
            public static List<CorrectionHistoryClass> CorrectionHistory = new List<CorrectionHistoryClass>();
            public static FASTTools.Tools.AutoGuiding AutoGuidingTools = new FASTTools.Tools.AutoGuiding();
            public static List<FASTTools.Tools.RectangularCoordinates> CalibrationPointsNewConcept = new List<FASTTools.Tools.RectangularCoordinates>();
        }

        /// <summary>
        /// Optical train and mount target values.
        /// </summary>
        public static class FASTOptics
        {
            public static bool InterfaceMaximDL, ComputeADU, CoolerUsageForWarmUpEndCheck, OAG, ParkAtClose, IsASCOMCamera, IgnoreMeridianFlipChecks, ForcePierSideCheck;
            public static double Resolution, WarmUpTempStep, RATarget, DECTarget, FocalLength, PixelSize, PositionAngle, GuiderPixelSize, GuideScopeFocalLength, RAFocus, RAFocusBackup, DECFocusBackup, DECFocus;
            public static short WarmUpWaitTimeBetweenSteps, CoolerTimeout, Gain;
            public static int Width, Height, ManualExposureBinning = 1;
            // The target and focus point in hours/degrees, minutes and seconds, as the slew messages print them.
            public static FASTTools.Tools.RightAscensionHHMMSS RATargetHHMMSS => RATarget.FASTConvertRAToHHMMSS();
            /// <summary>
            /// Each property converts again at every read, so it always reflects the current
            /// RATarget, RAFocus, DECTarget or DECFocus.
            /// </summary>
            public static FASTTools.Tools.RightAscensionHHMMSS RAFocusHHMMSS => RAFocus.FASTConvertRAToHHMMSS();
            public static FASTTools.Tools.DeclinationDDMMSS DECTargetDDMMSS => DECTarget.FASTConvertDECToDDMMSS();
            public static FASTTools.Tools.DeclinationDDMMSS DECFocusDDMMSS => DECFocus.FASTConvertDECToDDMMSS();
        }

        /// <summary>
        /// Plate-solve settings and the solver instance with its message queue.
        /// </summary>
        public static class FASTPlateSolve
        {
            public static bool OverrideMainFilterWithCurrentFilter, PlateSolveOnSlew, DisableSync, SavePeaks, HiRes, UsePixelScale, ResampleOnPlateSolve, AIOn, QuasiBlindSolve;
            /// <summary>
            /// ExposureCorrectionFactor defaults to 1, so without a setting the exposure is used as
            /// given.
            /// </summary>
            public static double ExposureCorrectionFactor = 1, PSSearchRadiusPercentage, Exposure, MaxMagnitude, MinMagnitude;
            public static int StarArea, MaxTriangles;
            public static short PSTrials, MaxStars, SlewingTrials, BinningForSlewing;
            // ASTAP's folder: astap.exe and the G18 catalogue tiles beside it.
            public static string G18CataloguePath = Environment.CurrentDirectory + "\\astap", CataloguePath = G18CataloguePath, MessageType;
            public static List<FASTTools.Tools.PlateSolve.MessageStruct> Messages = new List<FASTTools.Tools.PlateSolve.MessageStruct>();
            public static FASTTools.Tools.PlateSolve PlateSolve;
        }

        /// <summary>
        /// The file trace shared by all code.
        /// </summary>
        public static class FASTTrace
        {
            public static bool WriteTraceFile;
            /// <summary>
            /// Each line is timestamped and appended; any failure to write is swallowed, so a trace
            /// call never throws and the line is simply lost.
            /// </summary>
            public static void Trace(string Text) { try { File.AppendAllText(TraceFile, $"{DateTime.Now} > {Text}{Environment.NewLine}"); } catch { } }
        }

        /// <summary>
        /// PHD2 settings and connection state; PHD2Object stays null until it is created.
        /// </summary>
        public static class PHD2
        {
            public static bool FASTIsOrchestrated, AllowFASTToSelectGuideStar, SavePeaks, UseAI, ClearCalibrationAfterMeridianFlip, ClearCalibrationAtSessionStart, ActivateDithering;
            public static double PixelsForSettling, DistanceForNotification, StartingTimeStamp;
            public static int MaxFlux, MinFlux, Exposure, StarLostEvents;
            public static short TimeForBeingSettled, SettlingTimeout, MaxFindStarAttempts, MaxStarLostEvents, StarArea;
            public static string PHD2Folder, ProfileID, Response;
            public static FASTPHD2.PHD2 PHD2Object;
            /// <summary>
            /// Starts empty and collects the responses read back from PHD2.
            /// </summary>
            public static List<FASTPHD2.PHD2.PHD2ResponseClass> GuideResponses = new List<FASTPHD2.PHD2.PHD2ResponseClass>();
        }

        /// <summary>
        /// Telegram settings and connection objects; FASTBot is a client from the Telegram.Bot
        /// library.
        /// </summary>
        public static class FASTTelegram
        {
            public static bool SendImagePreview, SendScreenshot, CanSendMessages, TelegramConnected;
            public static string TelegramChatID;
            /// <summary>
            /// global:: is needed because, inside FASTGlobals, the name FASTTelegram resolves to
            /// this nested class, not the namespace-level type.
            /// </summary>
            public static global::FAST.FASTTelegram.TelegramClass FASTTelegramObj;
            /// <summary>
            /// A value read as any alias of the enum compares equal to its base member.
            /// </summary>
            public static TelegramMessagePriority MessagePriority;
            public static Telegram.Bot.TelegramBotClient FASTBot;
        }

        public static class FASTThreads
        {
            /// <summary>
            /// Handles to the background threads; each is null until its job starts it, so check
            /// for null before Join or IsAlive.
            /// </summary>
            public static Thread Session, CheckForAutofocusRunning, AutoFocus, VCurve, RealTimeFOVProgressBarHandler, CheckPierSide, CheckForExternalSlew, CheckTemp, ReadCurrentPosition, ConnectMount, ConnectCamera, ConnectFilterWheel, ConnectFocuser, CheckIfProcessIsRunning, PHD2graph, FASTAutoGuiding, PlateSolve, CheckForHang, ImageAnalysis, Capturing, CheckForStarLost, CheckDevicesStatus, BlinkControl, Guide, CheckForMeridianFlip, ManualExposure, Slewing, Cooling, Warming, RepositionFocusPoint, TimeToNextFlipCheck, AutoFindFocusStar;
        }

        // Intervals (ms) of the background loops; config.fast stores only WaitTimeForConnectionToDevices, the others come from the settings defaults.
        public static class FASTPollingFrequencies
        {
            public static int Checkforimageanalysis, Checkforpierside, Checkformeridianflip, Checkforsessionrunning, Checktemperature, Checkthreads, CheckPlateSolveMessages, Checkforhang, CheckmemoryandCPU, ReadPHD2guidingdata, Readcurrentposition, Checkifprocessisrunning, CheckForAutofocusRunning, CheckForLimits, Updateinstantradec, UpdateLST, Checkdevicesstatus, UpdateCurrentTime, CheckForStarLost, CheckSessionExitCodes, UpdateAltitudeGraph, CheckForHangExtended, CheckDriveSpace, CheckForFeatureActivation, ComputeTimeToNextFlipCheck, CheckIfRDARestartIsRequired, CheckForRemoteActions, CheckConnectionToClientStatus, CheckForSleepTime, GetFocuserTemperature, CheckIfSessionReschedulingIsNeeded, RetrieveCurrentFOVSurveyImage, RealTimeFOVProgressBarHandler, TemperatureProgressBarHandler, PerformSessionKill, WaitTimeForConnectionToDevices;
        }

        /// <summary>
        /// The loaded catalogues that FASTDSOCatalogue lists.
        /// </summary>
        public static class FASTCatalogues
        {
            /// <summary>
            /// One catalogue object: a name, RA in hours, minutes and seconds, DEC in degrees,
            /// minutes and seconds with its Sign held apart as a string, the magnitude and a
            /// distance from the target.
            /// </summary>
            public class DSOObjects { public string DSOname, Sign; public int RAHH, RAMM, RASS, DECDD, DECMM, DECSS; public double Magnitude, DistanceFromTarget; }
            public static double HIPRadiusRestriction;
            /// <summary>
            /// All three lists start empty and are filled when the catalogues load.
            /// </summary>
            public static List<DSOObjects> HIPCatalogue = new List<DSOObjects>(), NGCICCatalogue = new List<DSOObjects>(), MessierCatalogue = new List<DSOObjects>();
        }

        /// <summary>
        /// Settings for the client/server link and the communication object.
        /// </summary>
        public static class FASTCommunications
        {
            public static bool AllowSendLogToClient, AllowSendActionsToClient, SlotIsAvailable, EnableConnectionToServer;
            public static int ListeningPort, ConnectingPort;
            public static string ServerAddress;
            public static FASTCommunication.FASTCommunication CommunicationObject;
        }

        public static class FASTDithering
        {
            /// <summary>
            /// IsDithering marks a dither in progress, while DitheringIsEnabled is the user
            /// setting.
            /// </summary>
            public static bool DitheringIsEnabled, IsDithering;
            public static double ArcSecShift;
            public static string DitheringPattern;
        }

        // FITS header values handed to ImageHandler.WriteFIT.
        public static class FASTFITHeader
        {
            /// <summary>
            /// Exposure starts as NaN rather than 0, so a header written before any exposure was
            /// set does not look like a zero-length frame.
            /// </summary>
            public static double Exposure = double.NaN, CCDTemperature, Altitude, FocalLength, PixelSizeX, PixelSizeY, SiteLongitude, SiteLatitude;
            public static int NumX, NumY;
            /// <summary>
            /// Binning defaults to 1 × 1.
            /// </summary>
            public static short BinX = 1, BinY = 1, Gain;
            public static string SideOfPier = "", CameraDescription = "";
            /// <summary>
            /// Both are created at startup, so Save16Image never passes null for the coordinates
            /// even before a target is set.
            /// </summary>
            public static FASTTools.Tools.RightAscensionHHMMSS RightAscensionHHMMSS = new FASTTools.Tools.RightAscensionHHMMSS();
            public static FASTTools.Tools.DeclinationDDMMSS DeclinationDDMMSS = new FASTTools.Tools.DeclinationDDMMSS();
        }

        /// <summary>
        /// Settings for the guardian: how often it polls and the names of the marker files
        /// exchanged with it.
        /// </summary>
        public static class FASTGuardian
        {
            public static bool EnableGuardian;
            /// <summary>
            /// MaxTimeSpanBetweenAliveFiles is the longest gap allowed between two alive markers.
            /// </summary>
            public static int PollingFrequency, MaxTimeSpanBetweenAliveFiles;
            public static string SessionIsActiveFilename, FASTMustBeRestartedFilename, FASTAliveFilename;
        }

        /// <summary>
        /// Settings for the polar alignment routine.
        /// </summary>
        public static class FASTPolarAlignment
        {
            public static bool WestPA;
            public static double Declination, RASpacing, ExposureTime, MinimumAltitude;
        }

        /// <summary>
        /// Script state: the parsed functions with their inputs and outputs, the output lines and
        /// the log folder.
        /// </summary>
        public static class FASTScripting
        {
            public class ScriptFunctionsClass { public string Function, OutParamLabel; public List<object> InputParams = new List<object>(); public object OutParamValue; }
            public static bool ScriptActionRunning, SimbadObjectFound;
            public static string LogPath = FASTMyDocumentsPath1 + "\\logs";
            public static List<string> ScriptOutput = new List<string>();
            public static List<ScriptFunctionsClass> ScriptFunctions = new List<ScriptFunctionsClass>();
            /// <summary>
            /// The function names that the script parser accepts in an assignment.
            /// </summary>
            public static List<string> AssignmentKeyWords = new List<string> { "FASTConvertRAToHHMMSS", "FASTConvertDECToDDMMSS" };
        }

        /// <summary>
        /// Queued multi-session projects; StopMultiSession ends the run through the queue.
        /// </summary>
        public static class FASTScheduling
        {
            public static List<SchedulingClass> MultiSession = new List<SchedulingClass>();
            public static bool StopMultiSession;
        }

        public static class FASTWCS { public static FASTTools.Tools.WCS WCS; }

        /// <summary>
        /// Whether RDA needs restarting, where it is and the process name it runs under.
        /// </summary>
        public static class RDA
        {
            public static bool CheckIfRDARestartIsRequired;
            public static string RDAPath, RDAProcessName;
        }

        // Settings of the OneCall request made by FASTOpenWeather.OpenWeatherMapClass ({0} latitude, {1} longitude, {2} key).
        public static class OpenWeatherMapClass
        {
            /// <summary>
            /// The URL comes from the OpenWeatherMapUrl key in the app config; when that key is
            /// absent the built-in format is used, and string.Format fills the three placeholders.
            /// </summary>
            public static string OpenWeatherMapURL = System.Configuration.ConfigurationManager.AppSettings["OpenWeatherMapUrl"] ?? "https://api.openweathermap.org/data/2.5/onecall?lat={0}&lon={1}&exclude=daily&appid={2}", OpenWeatherMapAPIKey = "";
            public static FASTOpenWeather.OpenWeatherMapClass OpenWeatherMapObject;
            /// <summary>
            /// The latest forecast received, kept for the weather checks and the forecast log.
            /// </summary>
            public static FASTOpenWeather.OpenWeatherMapClass.OWMResponse UpdatedWeatherInfo;
        }

        /// <summary>
        /// Each device starts as OFFLINE, the zero member of Status.
        /// </summary>
        public static class DeviceStatus { public static Status Camera, Mount, Focuser, FilterWheel; }

        /// <summary>
        /// A single switch that enables or disables the remote actions.
        /// </summary>
        public static class FASTActions { public static bool RunActions; }
    }
}
