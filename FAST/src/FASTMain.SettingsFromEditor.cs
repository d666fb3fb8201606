/*
 * Applies the saved settings to the running program. GetSettings reads each value from
 * FASTGlobals.FASTSettingsForm.Settings and writes it into the shared FASTGlobals objects for
 * optics, PHD2, session, guardian, plate solving, autofocus, AI, autoguiding, Telegram, dithering,
 * RDA, communications and polling frequencies. Other code reads its parameters from those shared
 * objects, so a changed setting takes effect only after this method has run. Most lines are plain
 * copies grouped by the setting-name prefix; a few values are derived, converted, chosen among
 * flags or looked up in the filter-mapping grid. Nothing is rolled back, so an exception part-way
 * leaves earlier groups updated and later ones holding their previous values.
 */
using System;
using System.Windows.Forms;

namespace FAST
{
    public partial class FASTMain : Form
    {
        /// <summary>
        /// Takes no arguments and returns nothing; its result is the new state of FASTGlobals.
        /// Every line dereferences FASTGlobals.FASTSettingsForm.Settings, so both must exist before
        /// the call. DgvFilterMapping must be filled before the main-filter lookup further down.
        /// Calling the method again overwrites the same fields. Only the Telegram priority and the
        /// Autofocus Mainfilter can keep an older value, as explained at those steps.
        /// </summary>
        public void GetSettings()
        {
            // Focal length and pixel size must be assigned first, because the Resolution formula
            // below reads them back from FASTOptics rather than from Settings.
            FASTGlobals.FASTOptics.FocalLength = FASTGlobals.FASTSettingsForm.Settings.OPFocalLength;
            FASTGlobals.FASTOptics.PixelSize = FASTGlobals.FASTSettingsForm.Settings.OPCameraPixelSize;
            FASTGlobals.FASTOptics.PositionAngle = FASTGlobals.FASTSettingsForm.Settings.OPPositionAngle;
            FASTGlobals.FASTOptics.Width = FASTGlobals.FASTSettingsForm.Settings.OPSensorWidth;
            FASTGlobals.FASTOptics.Height = FASTGlobals.FASTSettingsForm.Settings.OPSensorHeight;
            // The cooler timeout and the warm-up step and wait values below are copied unchanged
            // from the OP group.
            FASTGlobals.FASTOptics.CoolerTimeout = FASTGlobals.FASTSettingsForm.Settings.OPCoolerTimeOut;
            // The RA altitude limit is stored directly on FASTGlobals, not on FASTOptics, although
            // it is read from the OP group.
            FASTGlobals.RAAltitudeLimit = FASTGlobals.FASTSettingsForm.Settings.OPAltitudeLimitForRAAxis;
            FASTGlobals.FASTOptics.OAG = FASTGlobals.FASTSettingsForm.Settings.OPOAG;
            // Resolution is derived here and is not stored in Settings: RESFACTOR times pixel
            // size, divided by focal length. C# evaluates this left to right, so the product is
            // formed before the division. For example, a pixel size of 4 and a focal length of 800
            // give RESFACTOR × 4 / 800, that is RESFACTOR × 0.005. Moving this line above the two
            // assignments it depends on would compute it from the previous values.
            FASTGlobals.FASTOptics.Resolution = FASTGlobals.RESFACTOR * FASTGlobals.FASTOptics.PixelSize / FASTGlobals.FASTOptics.FocalLength;
            FASTGlobals.FASTOptics.CoolerUsageForWarmUpEndCheck = FASTGlobals.FASTSettingsForm.Settings.OPCoolerUsageForWarmUpEndCheck;
            FASTGlobals.FASTOptics.WarmUpTempStep = FASTGlobals.FASTSettingsForm.Settings.OPWarmUpTempStep;
            FASTGlobals.FASTOptics.WarmUpWaitTimeBetweenSteps = FASTGlobals.FASTSettingsForm.Settings.OPWarmUpWaitTimeBetweenSteps;
            // GuiderPixelSize and GuideScopeFocalLength are only stored; the Resolution above uses
            // only the main camera values.
            FASTGlobals.FASTOptics.GuiderPixelSize = FASTGlobals.FASTSettingsForm.Settings.OPGuiderPixelSize;
            FASTGlobals.FASTOptics.GuideScopeFocalLength = FASTGlobals.FASTSettingsForm.Settings.OPGuideScopeFocalLength;

            // Several PHD2 fields have names that differ from their settings. PixelsForSettling
            // comes from PHD2SettlingOscillationWindow and TimeForBeingSettled from
            // PHD2SettlingDuration, so a search for one name will not find the other.
            FASTGlobals.PHD2.PixelsForSettling = FASTGlobals.FASTSettingsForm.Settings.PHD2SettlingOscillationWindow;
            FASTGlobals.PHD2.SettlingTimeout = FASTGlobals.FASTSettingsForm.Settings.PHD2SettlingTimeout;
            FASTGlobals.PHD2.MaxFindStarAttempts = FASTGlobals.FASTSettingsForm.Settings.PHD2MaxFindStarAttempts;
            FASTGlobals.PHD2.TimeForBeingSettled = FASTGlobals.FASTSettingsForm.Settings.PHD2SettlingDuration;
            FASTGlobals.PHD2.DistanceForNotification = FASTGlobals.FASTSettingsForm.Settings.PHD2OscillationThresholdForNotification;
            FASTGlobals.PHD2.PHD2Folder = FASTGlobals.FASTSettingsForm.Settings.PHD2Path;
            // MaxFlux and MinFlux are copied separately; nothing in this method compares the two.
            FASTGlobals.PHD2.MaxFlux = FASTGlobals.FASTSettingsForm.Settings.PHD2UpperGuideStarFluxValue;
            FASTGlobals.PHD2.MinFlux = FASTGlobals.FASTSettingsForm.Settings.PHD2LowerGuideStarFluxValue;
            // FASTIsOrchestrated is fed from PHD2IsOrchestratedByFAST, and SavePeaks further down
            // from PHD2SaveGuiderImage.
            FASTGlobals.PHD2.FASTIsOrchestrated = FASTGlobals.FASTSettingsForm.Settings.PHD2IsOrchestratedByFAST;
            FASTGlobals.PHD2.MaxStarLostEvents = FASTGlobals.FASTSettingsForm.Settings.PHD2MaxStarLostEvents;
            FASTGlobals.PHD2.SavePeaks = FASTGlobals.FASTSettingsForm.Settings.PHD2SaveGuiderImage;
            FASTGlobals.PHD2.StarArea = FASTGlobals.FASTSettingsForm.Settings.PHD2StarArea;
            FASTGlobals.PHD2.UseAI = FASTGlobals.FASTSettingsForm.Settings.PHD2UseAI;
            FASTGlobals.PHD2.ClearCalibrationAfterMeridianFlip = FASTGlobals.FASTSettingsForm.Settings.PHD2ClearCalibrationAfterMeridianFlip;
            FASTGlobals.PHD2.AllowFASTToSelectGuideStar = FASTGlobals.FASTSettingsForm.Settings.PHD2AllowFASTToSelectGuideStar;
            FASTGlobals.PHD2.ClearCalibrationAtSessionStart = FASTGlobals.FASTSettingsForm.Settings.PHD2ClearCalibrationAtSessionStart;
            // This is the only PHD2 value parsed from text. The string returned by
            // StringExtensions.FASTReplaceDecSep goes to Convert.ToInt32, which uses the current
            // culture and accepts only a whole number. Text such as "1500" parses to 1500. Text
            // with a fractional part, letters or a number outside the Int32 range makes
            // Convert.ToInt32 throw. That ends the method here and leaves every later group
            // unassigned.
            FASTGlobals.PHD2.Exposure = Convert.ToInt32(StringExtensions.FASTReplaceDecSep(FASTGlobals.FASTSettingsForm.Settings.PHD2Exposure));
            // The profile ID and the dithering flag are copied unchanged. The separate DT
            // dithering settings are applied near the end of the method.
            FASTGlobals.PHD2.ProfileID = FASTGlobals.FASTSettingsForm.Settings.PHD2ProfileID;
            FASTGlobals.PHD2.ActivateDithering = FASTGlobals.FASTSettingsForm.Settings.PHD2ActivateDithering;

            // The GS group spreads over FASTSession, FASTOptics, FASTCatalogues, FASTPlateSolve,
            // FASTAutofocus, FASTTrace, FASTAutoGuiding and FASTGlobals itself. Here
            // StopSessionWaitingForMeridianFlip is taken from GSWaitForMeridianFlip, and
            // FramingQualityCheck from GSAnalyzeImage.
            FASTGlobals.FASTSession.StopSessionWaitingForMeridianFlip = FASTGlobals.FASTSettingsForm.Settings.GSWaitForMeridianFlip;
            FASTGlobals.FASTSession.FramingQualityCheck = FASTGlobals.FASTSettingsForm.Settings.GSAnalyzeImage;
            FASTGlobals.FASTOptics.ParkAtClose = FASTGlobals.FASTSettingsForm.Settings.GSParkingOnClosing;
            FASTGlobals.FASTSession.OnAbortDisconnect = FASTGlobals.FASTSettingsForm.Settings.GSDisconnectOnAbort;
            FASTGlobals.FASTSession.WaitTimeForMeridianFlip = FASTGlobals.FASTSettingsForm.Settings.GSWaitTimeForMeridianFlip;
            // HIPRadiusRestriction on FASTCatalogues comes from GSHIPSearchRadius.
            FASTGlobals.FASTCatalogues.HIPRadiusRestriction = FASTGlobals.FASTSettingsForm.Settings.GSHIPSearchRadius;
            FASTGlobals.FASTPlateSolve.SlewingTrials = FASTGlobals.FASTSettingsForm.Settings.GSSlewingAttempts;
            // TargetProximityPixelTolerance is a member of FASTGlobals, not of a subsystem object.
            FASTGlobals.TargetProximityPixelTolerance = FASTGlobals.FASTSettingsForm.Settings.GSTargetProximityTolerance;
            // VCurvePath is an Autofocus field even though its setting sits in the GS group; the
            // AFLoadVCurve flag is set separately in the AF block below.
            FASTGlobals.FASTAutofocus.VCurvePath = FASTGlobals.FASTSettingsForm.Settings.GSVCurvePath;
            FASTGlobals.FASTSession.HangTimeout = FASTGlobals.FASTSettingsForm.Settings.GSHangTimeOut;
            FASTGlobals.FASTTrace.WriteTraceFile = FASTGlobals.FASTSettingsForm.Settings.GSWriteTraceFile;
            // IsASCOMCamera on FASTOptics follows GSUseASCOM.
            FASTGlobals.FASTOptics.IsASCOMCamera = FASTGlobals.FASTSettingsForm.Settings.GSUseASCOM;
            FASTGlobals.FASTSession.NoFilterWheel = FASTGlobals.FASTSettingsForm.Settings.GSNoFilterWheel;
            FASTGlobals.FASTOptics.ComputeADU = FASTGlobals.FASTSettingsForm.Settings.GSComputeADU;
            FASTGlobals.FASTSession.NoFocuser = FASTGlobals.FASTSettingsForm.Settings.GSNoFocuser;
            FASTGlobals.FASTSession.UseFocusMax = FASTGlobals.FASTSettingsForm.Settings.GSFocusMax;
            // FASTGuidingOn on FASTAutoGuiding is set here from GSFASTAutoguiding, not in the AG
            // block further down.
            FASTGlobals.FASTAutoGuiding.FASTGuidingOn = FASTGlobals.FASTSettingsForm.Settings.GSFASTAutoguiding;
            FASTGlobals.FASTSession.UseFASTAutofocus = FASTGlobals.FASTSettingsForm.Settings.GSFASTAutofocus;
            // These two plate-solving switches are set from GS settings, apart from the PS block.
            // OverrideMainFilterWithCurrentFilter comes from GSMainFilterOverride.
            FASTGlobals.FASTPlateSolve.PlateSolveOnSlew = FASTGlobals.FASTSettingsForm.Settings.GSPlateSolveOnSlew;
            FASTGlobals.FASTPlateSolve.OverrideMainFilterWithCurrentFilter = FASTGlobals.FASTSettingsForm.Settings.GSMainFilterOverride;
            // The rescheduling settings here and MaxReschedulingAttempts below are copied
            // unchanged into FASTSession.
            FASTGlobals.FASTSession.IdleTimeAfterMeridianFlip = FASTGlobals.FASTSettingsForm.Settings.GSIdleTimeAfterMeridianFlip;
            FASTGlobals.FASTSession.EnableRemoteActions = FASTGlobals.FASTSettingsForm.Settings.GSEnableRemoteActions;
            FASTGlobals.FASTSession.EnableFocusPointRecalculation = FASTGlobals.FASTSettingsForm.Settings.GSEnableFocusPointRecalculation;
            FASTGlobals.FASTSession.EnableSessionReschedulingOnAbort = FASTGlobals.FASTSettingsForm.Settings.GSEnableSessionReschedulingOnAbort;
            FASTGlobals.FASTSession.OnAbortWaitTimeForNewScheduling = FASTGlobals.FASTSettingsForm.Settings.GSOnAbortWaitTimeForNewScheduling;
            // CanPlaySounds is a FASTGlobals member, not part of FASTSession.
            FASTGlobals.CanPlaySounds = FASTGlobals.FASTSettingsForm.Settings.GSCanPlaySounds;
            FASTGlobals.FASTSession.MaxReschedulingAttempts = FASTGlobals.FASTSettingsForm.Settings.GSMaxReschedulingAttempts;
            FASTGlobals.FASTOptics.InterfaceMaximDL = FASTGlobals.FASTSettingsForm.Settings.GSInterfaceMaximDL;
            FASTGlobals.FASTOptics.IgnoreMeridianFlipChecks = FASTGlobals.FASTSettingsForm.Settings.GSIgnoreMeridianFlipChecks;

            // The guardian file names, polling frequency, maximum span between alive files and
            // enable flag are all copied unchanged from the FG settings.
            FASTGlobals.FASTGuardian.SessionIsActiveFilename = FASTGlobals.FASTSettingsForm.Settings.FGSessionIsActiveFilename;
            FASTGlobals.FASTGuardian.FASTMustBeRestartedFilename = FASTGlobals.FASTSettingsForm.Settings.FGFASTMustBeRestartedFilename;
            FASTGlobals.FASTGuardian.FASTAliveFilename = FASTGlobals.FASTSettingsForm.Settings.FGFASTAliveFilename;
            FASTGlobals.FASTGuardian.PollingFrequency = FASTGlobals.FASTSettingsForm.Settings.FGPollingFrequency;
            FASTGlobals.FASTGuardian.MaxTimeSpanBetweenAliveFiles = FASTGlobals.FASTSettingsForm.Settings.FGMaxTimeSpanBetweenAliveFiles;
            FASTGlobals.FASTGuardian.EnableGuardian = FASTGlobals.FASTSettingsForm.Settings.FGEnableGuardian;

            // PSSearchRadiusPercentage takes PSSearchRadius as it is, with no scaling.
            FASTGlobals.FASTPlateSolve.PSSearchRadiusPercentage = FASTGlobals.FASTSettingsForm.Settings.PSSearchRadius;
            FASTGlobals.FASTPlateSolve.MaxMagnitude = FASTGlobals.FASTSettingsForm.Settings.PSMaxCatalogStarMagnitude;
            FASTGlobals.FASTPlateSolve.MinMagnitude = FASTGlobals.FASTSettingsForm.Settings.PSMinCatalogStarMagnitude;
            FASTGlobals.FASTPlateSolve.MaxStars = FASTGlobals.FASTSettingsForm.Settings.PSMaxNumberOfStars;
            FASTGlobals.FASTPlateSolve.MaxTriangles = FASTGlobals.FASTSettingsForm.Settings.PSMaxNumberOfTriangles;
            FASTGlobals.FASTPlateSolve.StarArea = FASTGlobals.FASTSettingsForm.Settings.PSStarArea;
            // The plate-solving exposure is copied from PSExposure without conversion, unlike the
            // PHD2 exposure above, which is parsed from text.
            FASTGlobals.FASTPlateSolve.Exposure = FASTGlobals.FASTSettingsForm.Settings.PSExposure;
            // BinningForSlewing is fed from PSBinning.
            FASTGlobals.FASTPlateSolve.BinningForSlewing = FASTGlobals.FASTSettingsForm.Settings.PSBinning;
            FASTGlobals.FASTPlateSolve.PSTrials = FASTGlobals.FASTSettingsForm.Settings.PSAttempts;
            // ResampleOnPlateSolve comes from PSImageDownScaling, and QuasiBlindSolve from
            // PSExtendedSearchOn.
            FASTGlobals.FASTPlateSolve.ResampleOnPlateSolve = FASTGlobals.FASTSettingsForm.Settings.PSImageDownScaling;
            FASTGlobals.FASTPlateSolve.QuasiBlindSolve = FASTGlobals.FASTSettingsForm.Settings.PSExtendedSearchOn;
            FASTGlobals.FASTPlateSolve.SavePeaks = FASTGlobals.FASTSettingsForm.Settings.PSSavePeaks;
            FASTGlobals.FASTPlateSolve.DisableSync = FASTGlobals.FASTSettingsForm.Settings.PSDisableSync;
            FASTGlobals.FASTPlateSolve.MessageType = FASTGlobals.FASTSettingsForm.Settings.PSMessageType;

            // The AF block is the longest group, and every line in it writes to FASTAutofocus.
            FASTGlobals.FASTAutofocus.VCurveSteps = FASTGlobals.FASTSettingsForm.Settings.AFVCurveSteps;
            FASTGlobals.FASTAutofocus.StepAmplitude = FASTGlobals.FASTSettingsForm.Settings.AFStepsAmplitude;
            FASTGlobals.FASTAutofocus.InitialExposureDuration = FASTGlobals.FASTSettingsForm.Settings.AFExposureDuration;
            FASTGlobals.FASTAutofocus.StarAreaHalfSize = FASTGlobals.FASTSettingsForm.Settings.AFFocusAreaHalfSide;
            FASTGlobals.FASTAutofocus.MinStarAreaHalfSize = FASTGlobals.FASTSettingsForm.Settings.AFFocusAreaMinHalfSide;
            // StarDetectionKernelMaxSize is fed from AFStarArea. StarAreaHalfSize and
            // MinStarAreaHalfSize above come from the two AFFocusArea half-side settings.
            FASTGlobals.FASTAutofocus.StarDetectionKernelMaxSize = FASTGlobals.FASTSettingsForm.Settings.AFStarArea;
            FASTGlobals.FASTAutofocus.TargetExposure = FASTGlobals.FASTSettingsForm.Settings.AFTargetExposure;
            // As in the PHD2 block, the focus-star MaxFlux and MinFlux are copied without being
            // compared.
            FASTGlobals.FASTAutofocus.MaxFlux = FASTGlobals.FASTSettingsForm.Settings.AFMaxFocusStarFlux;
            FASTGlobals.FASTAutofocus.MinFlux = FASTGlobals.FASTSettingsForm.Settings.AFMinFocusStarFlux;
            FASTGlobals.FASTAutofocus.TargetExposureTolerance = FASTGlobals.FASTSettingsForm.Settings.AFToleranceOnTargetExposure;
            FASTGlobals.FASTAutofocus.DeltaHFD = FASTGlobals.FASTSettingsForm.Settings.AFDeltaHFD;
            FASTGlobals.FASTAutofocus.InitialMagnitudeForFocusStar = FASTGlobals.FASTSettingsForm.Settings.AFInitialMagnitude;
            FASTGlobals.FASTAutofocus.LinearInterpolation = FASTGlobals.FASTSettingsForm.Settings.AFLinearInterpolation;
            FASTGlobals.FASTAutofocus.AutoFindFocusStar = FASTGlobals.FASTSettingsForm.Settings.AFAutofindFocusStar;
            FASTGlobals.FASTAutofocus.AIStarDetection = FASTGlobals.FASTSettingsForm.Settings.AFUseAIForStarDetection;
            FASTGlobals.FASTAutofocus.FocusOnField = FASTGlobals.FASTSettingsForm.Settings.AFFocusOnField;
            FASTGlobals.FASTAutofocus.UseNewHFDRoutine = FASTGlobals.FASTSettingsForm.Settings.AFSwitchToNewHFDRoutine;
            // HFD takes AFHFDAsMetric. Below, TakeCheckFrame takes AFTakeConfirmationFrame and
            // DefocusThreshold takes AFDefocusHFDTarget.
            FASTGlobals.FASTAutofocus.HFD = FASTGlobals.FASTSettingsForm.Settings.AFHFDAsMetric;
            FASTGlobals.FASTAutofocus.LoadVCurve = FASTGlobals.FASTSettingsForm.Settings.AFLoadVCurve;
            FASTGlobals.FASTAutofocus.TakeCheckFrame = FASTGlobals.FASTSettingsForm.Settings.AFTakeConfirmationFrame;
            FASTGlobals.FASTAutofocus.FocusOnFieldMinStars = FASTGlobals.FASTSettingsForm.Settings.AFFocusOnFieldMinStars;
            FASTGlobals.FASTAutofocus.DefocusThreshold = FASTGlobals.FASTSettingsForm.Settings.AFDefocusHFDTarget;
            FASTGlobals.FASTAutofocus.MetricComputationAttempts = FASTGlobals.FASTSettingsForm.Settings.AFMetricCalculationAttempts;
            FASTGlobals.FASTAutofocus.MetricComputationAttemptsForVCurve = FASTGlobals.FASTSettingsForm.Settings.AFMetricCalculationAttemptsForVCurve;
            FASTGlobals.FASTAutofocus.PolyOrder = FASTGlobals.FASTSettingsForm.Settings.AFPolyFittingOrder;
            // The region of interest is copied as four separate values, X, Y, W and H, from the
            // AFROI settings. Whether they are used is governed by DisableRoIAutoCalculation, set
            // a few lines further down.
            FASTGlobals.FASTAutofocus.RoIX = FASTGlobals.FASTSettingsForm.Settings.AFROIX;
            FASTGlobals.FASTAutofocus.RoIY = FASTGlobals.FASTSettingsForm.Settings.AFROIY;
            FASTGlobals.FASTAutofocus.RoIW = FASTGlobals.FASTSettingsForm.Settings.AFROIW;
            FASTGlobals.FASTAutofocus.RoIH = FASTGlobals.FASTSettingsForm.Settings.AFROIH;
            FASTGlobals.FASTAutofocus.FOVPercentage = FASTGlobals.FASTSettingsForm.Settings.AFFOVPercentage;
            FASTGlobals.FASTAutofocus.OutDefocusing = FASTGlobals.FASTSettingsForm.Settings.AFOutDefocusing;
            // The maximum and minimum target exposures are copied separately, and their order is
            // not checked here.
            FASTGlobals.FASTAutofocus.MaxTargetExposureAllowed = FASTGlobals.FASTSettingsForm.Settings.AFMaxTargetExposureAllowed;
            FASTGlobals.FASTAutofocus.MinTargetExposureAllowed = FASTGlobals.FASTSettingsForm.Settings.AFMinTargetExposureAllowed;
            FASTGlobals.FASTAutofocus.MaxAutofocusAttempts = FASTGlobals.FASTSettingsForm.Settings.AFMaxAutofocusAttempts;
            FASTGlobals.FASTAutofocus.CheckForAdditionalStarsInFocusArea = FASTGlobals.FASTSettingsForm.Settings.AFCheckForAdditionalStarsInFocusArea;
            FASTGlobals.FASTAutofocus.MaxHFDForRunningAutofocusAgain = FASTGlobals.FASTSettingsForm.Settings.AFMaxHFDForRunningAutofocusAgain;
            FASTGlobals.FASTAutofocus.MessageType = FASTGlobals.FASTSettingsForm.Settings.AFMessageType;
            FASTGlobals.FASTAutofocus.CorrectionFactor = FASTGlobals.FASTSettingsForm.Settings.AFCorrectionFactor;
            FASTGlobals.FASTAutofocus.GaussianFitForStarAreaDetection = FASTGlobals.FASTSettingsForm.Settings.AFGaussianFitForStarAreaDetection;
            FASTGlobals.FASTAutofocus.WeightedIntensityForHFDCalculation = FASTGlobals.FASTSettingsForm.Settings.AFWeightedIntensityForHFDCalculation;
            FASTGlobals.FASTAutofocus.ManualNearFocus = FASTGlobals.FASTSettingsForm.Settings.AFManualNearFocus;
            FASTGlobals.FASTAutofocus.DisableRoIAutoCalculation = FASTGlobals.FASTSettingsForm.Settings.AFDisableRoIAutoCalculation;
            FASTGlobals.FASTAutofocus.ManualOutOfFocus = FASTGlobals.FASTSettingsForm.Settings.AFManualOutOfFocus;
            // The star-finding error handling, the maximum focus-star distance and the return to
            // the last dithered position are copied unchanged.
            FASTGlobals.FASTAutofocus.OnErrorTriggerAutoFocusStarFindProcedure = FASTGlobals.FASTSettingsForm.Settings.AFOnErrorTriggerAutoFocusStarFindProcedure;
            FASTGlobals.FASTAutofocus.MaxFocusStarDistance = FASTGlobals.FASTSettingsForm.Settings.AFMaxFocusStarDistance;
            FASTGlobals.FASTAutofocus.UseAutoFindStar = FASTGlobals.FASTSettingsForm.Settings.AFUseAutoFindStar;
            FASTGlobals.FASTAutofocus.OnAutofindStarErrorSessionCanGoOn = FASTGlobals.FASTSettingsForm.Settings.AFOnAutofindStarErrorSessionCanGoOn;
            FASTGlobals.FASTAutofocus.BackToLastDitheredPosition = FASTGlobals.FASTSettingsForm.Settings.AFBackToLastDitheredPosition;

            // The AI path is stored as FASTGlobals.NetworkPath, and the AI switch lands on
            // FASTPlateSolve.AIOn. The guiding and autofocus AI switches are set in their own
            // groups.
            FASTGlobals.NetworkPath = FASTGlobals.FASTSettingsForm.Settings.AIPath;
            FASTGlobals.FASTPlateSolve.AIOn = FASTGlobals.FASTSettingsForm.Settings.AIEnabled;

            // Exposure and ExposureBackup are both read from AGExposure, so both hold the same
            // value when this call returns. Each Backup field in this block is written in the same
            // call as its working field.
            FASTGlobals.FASTAutoGuiding.Exposure = FASTGlobals.FASTSettingsForm.Settings.AGExposure;
            FASTGlobals.FASTAutoGuiding.ExposureBackup = FASTGlobals.FASTSettingsForm.Settings.AGExposure;
            FASTGlobals.FASTAutoGuiding.InitialExposureFactor = FASTGlobals.FASTSettingsForm.Settings.AGExposureFactorForInitialFindStar;
            // This backup is copied from the field just assigned, not from Settings. The value is
            // the same, but the line must stay after the one above, or it would capture the
            // previous factor.
            FASTGlobals.FASTAutoGuiding.InitialExposureFactorBackup = FASTGlobals.FASTAutoGuiding.InitialExposureFactor;
            FASTGlobals.FASTAutoGuiding.CalibrationMinDistance = FASTGlobals.FASTSettingsForm.Settings.AGMinCalibrationDistance;
            FASTGlobals.FASTAutoGuiding.CalibrationImpulseDurationMS = FASTGlobals.FASTSettingsForm.Settings.AGCalibrationImpulse;
            FASTGlobals.FASTAutoGuiding.CalibrationAttempts = FASTGlobals.FASTSettingsForm.Settings.AGCalibrationMaxAttempts;
            FASTGlobals.FASTAutoGuiding.MinFlux = FASTGlobals.FASTSettingsForm.Settings.AGGuideStarMinFlux;
            FASTGlobals.FASTAutoGuiding.MaxFlux = FASTGlobals.FASTSettingsForm.Settings.AGGuideStarMaxFlux;
            FASTGlobals.FASTAutoGuiding.MaxStars = FASTGlobals.FASTSettingsForm.Settings.AGMaxNumberOfStars;
            // Ordering works the same way here: MaxStarsBackup reads MaxStars, so it must follow
            // that assignment.
            FASTGlobals.FASTAutoGuiding.MaxStarsBackup = FASTGlobals.FASTAutoGuiding.MaxStars;
            FASTGlobals.FASTAutoGuiding.SkipCalibrationInSession = FASTGlobals.FASTSettingsForm.Settings.AGSkipCalibrationInSession;
            FASTGlobals.FASTAutoGuiding.MaxRAImpulseMS = FASTGlobals.FASTSettingsForm.Settings.AGMaxRAPulse;
            FASTGlobals.FASTAutoGuiding.MaxDECImpulseMS = FASTGlobals.FASTSettingsForm.Settings.AGMaxDECPulse;
            // The RA and DEC correction percentages and their two backups are read from the same
            // two settings, so these four fields hold two values.
            FASTGlobals.FASTAutoGuiding.CorrectionPercentageRA = FASTGlobals.FASTSettingsForm.Settings.AGRACorrectionPercentage;
            FASTGlobals.FASTAutoGuiding.CorrectionPercentageDEC = FASTGlobals.FASTSettingsForm.Settings.AGDECCorrectionPercentage;
            FASTGlobals.FASTAutoGuiding.CorrectionPercentageRABackup = FASTGlobals.FASTSettingsForm.Settings.AGRACorrectionPercentage;
            FASTGlobals.FASTAutoGuiding.CorrectionPercentageDECBackup = FASTGlobals.FASTSettingsForm.Settings.AGDECCorrectionPercentage;
            // MaxRAForBeingSettled is fed from AGSettlingOscillationWindow.
            FASTGlobals.FASTAutoGuiding.MaxRAForBeingSettled = FASTGlobals.FASTSettingsForm.Settings.AGSettlingOscillationWindow;
            FASTGlobals.FASTAutoGuiding.MinRADeltaForPulse = FASTGlobals.FASTSettingsForm.Settings.AGMinRADistanceForApplyingCorrection;
            FASTGlobals.FASTAutoGuiding.MinDECDeltaForPulse = FASTGlobals.FASTSettingsForm.Settings.AGMinDECDistanceForApplyingCorrection;
            FASTGlobals.FASTAutoGuiding.SettlingTime = FASTGlobals.FASTSettingsForm.Settings.AGSettlingDuration;
            FASTGlobals.FASTAutoGuiding.SettlingTimeout = FASTGlobals.FASTSettingsForm.Settings.AGSettlingTimeout;
            FASTGlobals.FASTAutoGuiding.RMSEqualizationEnabled = FASTGlobals.FASTSettingsForm.Settings.AGApplyRMSEqualization;
            FASTGlobals.FASTAutoGuiding.MaxRMSDeltaForStartingEqualization = FASTGlobals.FASTSettingsForm.Settings.AGMaxRADECRMSDifferenceForApplyingEqualization;
            // RMS equalization has its own pair of RA and DEC correction percentages, separate
            // from the ones set above.
            FASTGlobals.FASTAutoGuiding.CorrectionPercentageDECForEqualization = FASTGlobals.FASTSettingsForm.Settings.AGMaxDECEqualizationCorrectionPercentage;
            FASTGlobals.FASTAutoGuiding.CorrectionPercentageRAForEqualization = FASTGlobals.FASTSettingsForm.Settings.AGMaxRAEqualizationCorrectionPercentage;
            FASTGlobals.FASTAutoGuiding.ApplyNoiseReduction = FASTGlobals.FASTSettingsForm.Settings.AGApplyNoiseReduction;
            FASTGlobals.FASTAutoGuiding.ResampleGuiderImage = FASTGlobals.FASTSettingsForm.Settings.AGResampleGuiderImage;
            FASTGlobals.FASTAutoGuiding.SaveGuiderImage = FASTGlobals.FASTSettingsForm.Settings.AGSaveGuiderImage;
            FASTGlobals.FASTAutoGuiding.StarArea = FASTGlobals.FASTSettingsForm.Settings.AGStarArea;
            // The guiding AI switch, calibration file path and error limit are copied unchanged.
            FASTGlobals.FASTAutoGuiding.UseAI = FASTGlobals.FASTSettingsForm.Settings.AGUseAI;
            FASTGlobals.FASTAutoGuiding.CalibrationFilePath = FASTGlobals.FASTSettingsForm.Settings.AGCalibrationFilePath;
            FASTGlobals.FASTAutoGuiding.MaxErrors = FASTGlobals.FASTSettingsForm.Settings.AGMaxErrors;
            // The nine AGK settings fill BlurMatrix by row and column: AGK11 to AGK13 form the
            // first row, AGK21 to AGK23 the second and AGK31 to AGK33 the third. BlurMatrix must
            // already be allocated with both dimensions at least 3, or these writes throw
            // IndexOutOfRangeException.
            FASTGlobals.FASTAutoGuiding.BlurMatrix[0, 0] = FASTGlobals.FASTSettingsForm.Settings.AGK11;
            FASTGlobals.FASTAutoGuiding.BlurMatrix[0, 1] = FASTGlobals.FASTSettingsForm.Settings.AGK12;
            FASTGlobals.FASTAutoGuiding.BlurMatrix[0, 2] = FASTGlobals.FASTSettingsForm.Settings.AGK13;
            FASTGlobals.FASTAutoGuiding.BlurMatrix[1, 0] = FASTGlobals.FASTSettingsForm.Settings.AGK21;
            FASTGlobals.FASTAutoGuiding.BlurMatrix[1, 1] = FASTGlobals.FASTSettingsForm.Settings.AGK22;
            FASTGlobals.FASTAutoGuiding.BlurMatrix[1, 2] = FASTGlobals.FASTSettingsForm.Settings.AGK23;
            FASTGlobals.FASTAutoGuiding.BlurMatrix[2, 0] = FASTGlobals.FASTSettingsForm.Settings.AGK31;
            FASTGlobals.FASTAutoGuiding.BlurMatrix[2, 1] = FASTGlobals.FASTSettingsForm.Settings.AGK32;
            FASTGlobals.FASTAutoGuiding.BlurMatrix[2, 2] = FASTGlobals.FASTSettingsForm.Settings.AGK33;
            // Array.Copy walks both two-dimensional arrays in row-major order, so elements 0 to 8
            // cover [0,0], [0,1], [0,2], [1,0] and so on through [2,2]. BlurMatrixBackup must
            // already exist with the same rank and at least nine elements; the copy fills it
            // element by element and does not make it share BlurMatrix. The copy must follow the
            // nine writes above, or it would save the previous kernel.
            Array.Copy(FASTGlobals.FASTAutoGuiding.BlurMatrix, 0, FASTGlobals.FASTAutoGuiding.BlurMatrixBackup, 0, 9);
            FASTGlobals.FASTAutoGuiding.PeakDetectionAlgorithm = FASTGlobals.FASTSettingsForm.Settings.AGPeakDetectionAlgoritm;
            FASTGlobals.FASTAutoGuiding.SigmaThreshold = FASTGlobals.FASTSettingsForm.Settings.AGSigmaThreshold;
            FASTGlobals.FASTAutoGuiding.MinClusterSize = FASTGlobals.FASTSettingsForm.Settings.AGMinClusterSize;
            // The exposure and star-count ceilings for guiding are copied unchanged, as are the
            // adaptive-guiding and swinging-alert settings.
            FASTGlobals.FASTAutoGuiding.MaxExposureAllowed = FASTGlobals.FASTSettingsForm.Settings.AGMaxExposureAllowed;
            FASTGlobals.FASTAutoGuiding.MaxStarsAllowed = FASTGlobals.FASTSettingsForm.Settings.AGMaxStarsAllowed;
            FASTGlobals.FASTAutoGuiding.AdaptiveGuidingActive = FASTGlobals.FASTSettingsForm.Settings.AGAdaptiveGuidingActive;
            FASTGlobals.FASTAutoGuiding.MaxSwingingAlerts = FASTGlobals.FASTSettingsForm.Settings.AGMaxSwingingAlerts;
            FASTGlobals.FASTAutoGuiding.DisableCalibrationFlip = FASTGlobals.FASTSettingsForm.Settings.AGDisableCalibrationFlip;
            FASTGlobals.FASTAutoGuiding.ForceCalibrationAfterMeridianFlip = FASTGlobals.FASTSettingsForm.Settings.AGForceCalibrationAfterMeridianFlip;
            FASTGlobals.FASTAutoGuiding.MaxCalibrationStepsForRaisingError = FASTGlobals.FASTSettingsForm.Settings.AGMaxCalibrationStepsForRaisingError;
            FASTGlobals.FASTAutoGuiding.PulseDirectOnCamera = FASTGlobals.FASTSettingsForm.Settings.AGPulseDirectOnCamera;
            // AGBinning is converted with Convert.ToInt16 to fit the 16-bit Binning field. A value
            // outside -32768 to 32767 throws OverflowException, and the remaining groups are then
            // left unapplied.
            FASTGlobals.FASTAutoGuiding.Binning = Convert.ToInt16(FASTGlobals.FASTSettingsForm.Settings.AGBinning);
            FASTGlobals.FASTAutoGuiding.DelayBetweenCorrections = FASTGlobals.FASTSettingsForm.Settings.AGDelayBetweenCorrections;

            FASTGlobals.FASTTelegram.TelegramChatID = FASTGlobals.FASTSettingsForm.Settings.TGChatID;
            // The three flags are tested one after another, not as else-if, so when more than one
            // is set the last true flag wins: GUIDERMESSAGES beats CRITICAL, which beats
            // ALLMESSAGES. For example, TGAllMessages and TGCriticalMessagesOnly both true give
            // CRITICAL. When none of the three is true, MessagePriority keeps the value it had
            // before this call.
            if (FASTGlobals.FASTSettingsForm.Settings.TGAllMessages)
            {
                FASTGlobals.FASTTelegram.MessagePriority = FASTGlobals.TelegramMessagePriority.ALLMESSAGES;
            }
            if (FASTGlobals.FASTSettingsForm.Settings.TGCriticalMessagesOnly)
            {
                FASTGlobals.FASTTelegram.MessagePriority = FASTGlobals.TelegramMessagePriority.CRITICAL;
            }
            if (FASTGlobals.FASTSettingsForm.Settings.TGGuiderMessagesOnly)
            {
                FASTGlobals.FASTTelegram.MessagePriority = FASTGlobals.TelegramMessagePriority.GUIDERMESSAGES;
            }
            FASTGlobals.FASTTelegram.SendImagePreview = FASTGlobals.FASTSettingsForm.Settings.TGSendImagePreview;
            FASTGlobals.FASTTelegram.SendScreenshot = FASTGlobals.FASTSettingsForm.Settings.TGSendScreenshot;
            // CanSendMessages is set independently of MessagePriority, so a priority is still
            // chosen even when messages are disabled.
            FASTGlobals.FASTTelegram.CanSendMessages = FASTGlobals.FASTSettingsForm.Settings.TGAllowTelegramMessages;

            // Dithering enablement, the arcsecond shift and the pattern come straight from the DT
            // settings.
            FASTGlobals.FASTDithering.DitheringIsEnabled = FASTGlobals.FASTSettingsForm.Settings.DTEnabled;
            FASTGlobals.FASTDithering.ArcSecShift = FASTGlobals.FASTSettingsForm.Settings.DTArcsecShift;
            FASTGlobals.FASTDithering.DitheringPattern = FASTGlobals.FASTSettingsForm.Settings.DTPattern;

            // Finds the main filter's position in the filter-mapping grid. Rows are scanned in
            // collection order, and the index of the first row whose column-1 text equals
            // GSMainFilter becomes Mainfilter. The string comparison is ordinal and
            // case-sensitive. For rows "L", "R", "G" and a main filter of "R", Mainfilter becomes
            // 1. If no row matches, or the grid has no rows yet, Mainfilter keeps its earlier
            // value.
            foreach (DataGridViewRow f in FASTGlobals.DgvFilterMapping.Rows)
            {
                // Column 1 holds the filter name that is compared with the saved main filter. A
                // cell whose Value is null matches no filter.
                if (f.Cells[1].Value?.ToString() == FASTGlobals.FASTSettingsForm.Settings.GSMainFilter)
                {
                    // Rows.IndexOf returns the row's position in the collection. The break keeps
                    // the first match when several rows carry the same name.
                    FASTGlobals.FASTAutofocus.Mainfilter = FASTGlobals.DgvFilterMapping.Rows.IndexOf(f);
                    break;
                }
            }

            // The RDA restart check, path and process name are copied unchanged.
            FASTGlobals.RDA.CheckIfRDARestartIsRequired = FASTGlobals.FASTSettingsForm.Settings.RDACheckIfRDARestartIsRequired;
            FASTGlobals.RDA.RDAPath = FASTGlobals.FASTSettingsForm.Settings.RDAPath;
            FASTGlobals.RDA.RDAProcessName = FASTGlobals.FASTSettingsForm.Settings.RDAProcessName;

            // The listening and connecting ports and the server address are copied as stored.
            // Nothing here opens or rebinds a connection, so the new values matter only to code
            // that reads them afterwards.
            FASTGlobals.FASTCommunications.ListeningPort = FASTGlobals.FASTSettingsForm.Settings.CSListeningPort;
            FASTGlobals.FASTCommunications.ConnectingPort = FASTGlobals.FASTSettingsForm.Settings.CSConnectingPort;
            FASTGlobals.FASTCommunications.ServerAddress = FASTGlobals.FASTSettingsForm.Settings.CSServerAddress;
            FASTGlobals.FASTCommunications.AllowSendLogToClient = FASTGlobals.FASTSettingsForm.Settings.CSAllowSendLogToClient;
            FASTGlobals.FASTCommunications.AllowSendActionsToClient = FASTGlobals.FASTSettingsForm.Settings.CSAllowSendActionsToClient;

            // Each polling frequency is copied one to one from the PF setting with the matching
            // name.
            FASTGlobals.FASTPollingFrequencies.Checkforimageanalysis = FASTGlobals.FASTSettingsForm.Settings.PFCheckforimageanalysis;
            FASTGlobals.FASTPollingFrequencies.Checkforpierside = FASTGlobals.FASTSettingsForm.Settings.PFCheckforpierside;
            FASTGlobals.FASTPollingFrequencies.Checkformeridianflip = FASTGlobals.FASTSettingsForm.Settings.PFCheckformeridianflip;
            FASTGlobals.FASTPollingFrequencies.Checkforsessionrunning = FASTGlobals.FASTSettingsForm.Settings.PFCheckforsessionrunning;
            FASTGlobals.FASTPollingFrequencies.Checktemperature = FASTGlobals.FASTSettingsForm.Settings.PFChecktemperature;
            FASTGlobals.FASTPollingFrequencies.Checkthreads = FASTGlobals.FASTSettingsForm.Settings.PFCheckthreads;
            FASTGlobals.FASTPollingFrequencies.CheckPlateSolveMessages = FASTGlobals.FASTSettingsForm.Settings.PFCheckPlateSolveMessages;
            FASTGlobals.FASTPollingFrequencies.Checkforhang = FASTGlobals.FASTSettingsForm.Settings.PFCheckforhang;
            FASTGlobals.FASTPollingFrequencies.CheckmemoryandCPU = FASTGlobals.FASTSettingsForm.Settings.PFCheckmemoryandCPU;
            FASTGlobals.FASTPollingFrequencies.ReadPHD2guidingdata = FASTGlobals.FASTSettingsForm.Settings.PFReadPHD2guidingdata;
            FASTGlobals.FASTPollingFrequencies.Readcurrentposition = FASTGlobals.FASTSettingsForm.Settings.PFReadcurrentposition;
            FASTGlobals.FASTPollingFrequencies.Checkifprocessisrunning = FASTGlobals.FASTSettingsForm.Settings.PFCheckifprocessisrunning;
            FASTGlobals.FASTPollingFrequencies.CheckForAutofocusRunning = FASTGlobals.FASTSettingsForm.Settings.PFCheckForAutofocusRunning;
            FASTGlobals.FASTPollingFrequencies.CheckForLimits = FASTGlobals.FASTSettingsForm.Settings.PFCheckForLimits;
            FASTGlobals.FASTPollingFrequencies.Updateinstantradec = FASTGlobals.FASTSettingsForm.Settings.PFUpdateinstantradec;
            FASTGlobals.FASTPollingFrequencies.UpdateLST = FASTGlobals.FASTSettingsForm.Settings.PFUpdateLST;
            FASTGlobals.FASTPollingFrequencies.Checkdevicesstatus = FASTGlobals.FASTSettingsForm.Settings.PFCheckdevicesstatus;
            FASTGlobals.FASTPollingFrequencies.UpdateCurrentTime = FASTGlobals.FASTSettingsForm.Settings.PFUpdateCurrentTime;
            FASTGlobals.FASTPollingFrequencies.CheckForStarLost = FASTGlobals.FASTSettingsForm.Settings.PFCheckForStarLost;
            FASTGlobals.FASTPollingFrequencies.CheckSessionExitCodes = FASTGlobals.FASTSettingsForm.Settings.PFCheckSessionExitCodes;
            FASTGlobals.FASTPollingFrequencies.UpdateAltitudeGraph = FASTGlobals.FASTSettingsForm.Settings.PFUpdateAltitudeGraph;
            FASTGlobals.FASTPollingFrequencies.CheckForHangExtended = FASTGlobals.FASTSettingsForm.Settings.PFCheckForHangExtended;
            FASTGlobals.FASTPollingFrequencies.CheckDriveSpace = FASTGlobals.FASTSettingsForm.Settings.PFCheckDriveSpace;
            FASTGlobals.FASTPollingFrequencies.CheckForFeatureActivation = FASTGlobals.FASTSettingsForm.Settings.PFCheckForFeatureActivation;
            FASTGlobals.FASTPollingFrequencies.ComputeTimeToNextFlipCheck = FASTGlobals.FASTSettingsForm.Settings.PFComputeTimeToNextFlipCheck;
            // This frequency is separate from RDA.CheckIfRDARestartIsRequired above, which is set
            // from the RDA flag. The two share a name but live on different objects.
            FASTGlobals.FASTPollingFrequencies.CheckIfRDARestartIsRequired = FASTGlobals.FASTSettingsForm.Settings.PFCheckIfRDARestartIsRequired;
            FASTGlobals.FASTPollingFrequencies.CheckForRemoteActions = FASTGlobals.FASTSettingsForm.Settings.PFCheckForRemoteActions;
            FASTGlobals.FASTPollingFrequencies.CheckConnectionToClientStatus = FASTGlobals.FASTSettingsForm.Settings.PFCheckConnectionToClientStatus;
            FASTGlobals.FASTPollingFrequencies.CheckForSleepTime = FASTGlobals.FASTSettingsForm.Settings.PFCheckForSleepTime;
            FASTGlobals.FASTPollingFrequencies.GetFocuserTemperature = FASTGlobals.FASTSettingsForm.Settings.PFGetFocuserTemperature;
            FASTGlobals.FASTPollingFrequencies.CheckIfSessionReschedulingIsNeeded = FASTGlobals.FASTSettingsForm.Settings.PFCheckIfSessionReschedulingIsNeeded;
            FASTGlobals.FASTPollingFrequencies.RetrieveCurrentFOVSurveyImage = FASTGlobals.FASTSettingsForm.Settings.PFRetrieveCurrentFOVSurveyImage;
            FASTGlobals.FASTPollingFrequencies.RealTimeFOVProgressBarHandler = FASTGlobals.FASTSettingsForm.Settings.PFRealTimeFOVProgressBarHandler;
            FASTGlobals.FASTPollingFrequencies.TemperatureProgressBarHandler = FASTGlobals.FASTSettingsForm.Settings.PFTemperatureProgressBarHandler;
            FASTGlobals.FASTPollingFrequencies.PerformSessionKill = FASTGlobals.FASTSettingsForm.Settings.PFPerformSessionKill;
            // This is the last assignment, so WaitTimeForConnectionToDevices keeps its previous
            // value whenever an earlier line throws.
            FASTGlobals.FASTPollingFrequencies.WaitTimeForConnectionToDevices = FASTGlobals.FASTSettingsForm.Settings.PFWaitTimeForConnectionToDevices;
        }
    }
}
