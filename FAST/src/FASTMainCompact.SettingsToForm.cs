/*
 * Copies the program's current runtime configuration into a new SettingsClass instance on the
 * settings form and points that form's property grid at it. The values come from static members of
 * classes such as FASTOptics, PHD2, FASTSession, FASTPlateSolve, FASTAutofocus, FASTAutoGuiding
 * and FASTPollingFrequencies. setSettings first rebuilds FASTSettings.AvailableFilters from the
 * filter mapping grid, then creates the instance, then assigns its fields group by group. Most
 * values pass through unchanged. The exceptions are two ToString conversions, the flattening of a
 * 3x3 blur matrix, the mapping of the Telegram priority enum onto three booleans and the lookup of
 * the main filter name in the grid.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using FAST;
using FASTTools;
using MACTrackbarLib;
using Newtonsoft.Json;
using static FAST.FASTGlobals;
using static FAST.FASTSettings;
using Timer = System.Windows.Forms.Timer;

namespace FAST
{
    public partial class FASTMainCompact : Form
    {
        /// <summary>
        /// Takes a snapshot of the static values at the moment it is called, so changes made to
        /// those statics afterwards do not reach the settings object until it runs again. It reads
        /// DgvFilterMapping and sets a PropertyGrid's SelectedObject, so it belongs on the thread
        /// that owns those WinForms controls. It also needs FASTGlobals.FASTSettingsForm to be
        /// non-null, because every assignment goes through it.
        /// </summary>
        private void setSettings()
        {
            // Any exception here is swallowed. If the filter grid throws, the new SettingsClass is
            // never created.
            // Every assignment below then writes into the previous Settings instance, or throws a
            // NullReferenceException on first use if no instance exists yet.
            try
            {
                // Replaced with a new list rather than cleared, so repeated calls never pile up
                // duplicate names. Any reference taken to the earlier list keeps that list's old
                // contents.
                FASTSettings.AvailableFilters = new List<string>();
                // Rows are visited in grid order, so AvailableFilters[i] names the filter in row
                // i. The main filter is picked further down with the same zero-based row indexing.
                foreach (DataGridViewRow Row in DgvFilterMapping.Rows)
                {
                    // Column 1 of the mapping grid holds the filter name. A row whose cell value
                    // is null adds an empty name, so the list keeps one entry per row.
                    FASTSettings.AvailableFilters.Add(Row.Cells[1].Value?.ToString() ?? string.Empty);
                }
                // Created only after the filter list is complete. From here on, every assignment
                // targets whatever instance FASTSettingsForm.Settings holds at that point.
                FASTGlobals.FASTSettingsForm.Settings = new SettingsClass();
            }
            catch
            {

            }
            // The OP group copies optics and camera values exactly as FASTOptics holds them, with
            // no unit conversion or range check, so zero or out-of-range numbers reach the
            // settings object unchanged.
            FASTGlobals.FASTSettingsForm.Settings.OPFocalLength = FASTOptics.FocalLength;
            FASTGlobals.FASTSettingsForm.Settings.OPCameraPixelSize = FASTOptics.PixelSize;
            FASTGlobals.FASTSettingsForm.Settings.OPPositionAngle = FASTOptics.PositionAngle;
            FASTGlobals.FASTSettingsForm.Settings.OPSensorWidth = FASTOptics.Width;
            FASTGlobals.FASTSettingsForm.Settings.OPSensorHeight = FASTOptics.Height;
            FASTGlobals.FASTSettingsForm.Settings.OPCoolerTimeOut = FASTOptics.CoolerTimeout;
            // RAAltitudeLimit is unqualified, so it resolves to a member of this form or of the
            // statically imported FASTGlobals or FASTSettings, not to FASTOptics like its
            // neighbours.
            FASTGlobals.FASTSettingsForm.Settings.OPAltitudeLimitForRAAxis = RAAltitudeLimit;
            FASTGlobals.FASTSettingsForm.Settings.OPOAG = FASTOptics.OAG;
            // The three warm-up values are copied independently. Nothing here checks that the
            // temperature step or the wait time is positive.
            FASTGlobals.FASTSettingsForm.Settings.OPCoolerUsageForWarmUpEndCheck = FASTOptics.CoolerUsageForWarmUpEndCheck;
            FASTGlobals.FASTSettingsForm.Settings.OPWarmUpTempStep = FASTOptics.WarmUpTempStep;
            FASTGlobals.FASTSettingsForm.Settings.OPWarmUpWaitTimeBetweenSteps = FASTOptics.WarmUpWaitTimeBetweenSteps;
            FASTGlobals.FASTSettingsForm.Settings.OPGuiderPixelSize = FASTOptics.GuiderPixelSize;
            FASTGlobals.FASTSettingsForm.Settings.OPGuideScopeFocalLength = FASTOptics.GuideScopeFocalLength;



            // In the PHD2 group several settings take their value from a differently named source:
            // the oscillation window comes from PixelsForSettling, the settling duration from
            // TimeForBeingSettled and the notification threshold from DistanceForNotification. To
            // trace a setting to where it is used, search by the source member.
            FASTGlobals.FASTSettingsForm.Settings.PHD2SettlingOscillationWindow = PHD2.PixelsForSettling;
            FASTGlobals.FASTSettingsForm.Settings.PHD2SettlingTimeout = PHD2.SettlingTimeout;
            FASTGlobals.FASTSettingsForm.Settings.PHD2MaxFindStarAttempts = PHD2.MaxFindStarAttempts;
            FASTGlobals.FASTSettingsForm.Settings.PHD2SettlingDuration = PHD2.TimeForBeingSettled;
            FASTGlobals.FASTSettingsForm.Settings.PHD2OscillationThresholdForNotification = PHD2.DistanceForNotification;
            FASTGlobals.FASTSettingsForm.Settings.PHD2Path = PHD2.PHD2Folder;
            FASTGlobals.FASTSettingsForm.Settings.PHD2UpperGuideStarFluxValue = PHD2.MaxFlux;
            FASTGlobals.FASTSettingsForm.Settings.PHD2LowerGuideStarFluxValue = PHD2.MinFlux;
            // The orchestration flag is copied as a plain value like the rest; this method does
            // not make any other PHD2 setting depend on it.
            FASTGlobals.FASTSettingsForm.Settings.PHD2IsOrchestratedByFAST = PHD2.FASTIsOrchestrated;
            FASTGlobals.FASTSettingsForm.Settings.PHD2MaxStarLostEvents = PHD2.MaxStarLostEvents;
            FASTGlobals.FASTSettingsForm.Settings.PHD2StarArea = PHD2.StarArea;
            // PHD2SaveGuiderImage is filled from PHD2.SavePeaks, a member whose name does not
            // match the setting.
            FASTGlobals.FASTSettingsForm.Settings.PHD2SaveGuiderImage = PHD2.SavePeaks;
            FASTGlobals.FASTSettingsForm.Settings.PHD2UseAI = PHD2.UseAI;
            FASTGlobals.FASTSettingsForm.Settings.PHD2ClearCalibrationAfterMeridianFlip = PHD2.ClearCalibrationAfterMeridianFlip;
            FASTGlobals.FASTSettingsForm.Settings.PHD2AllowFASTToSelectGuideStar = PHD2.AllowFASTToSelectGuideStar;
            FASTGlobals.FASTSettingsForm.Settings.PHD2ClearCalibrationAtSessionStart = PHD2.ClearCalibrationAtSessionStart;
            // The settings object holds the exposure as text, so any code that reads PHD2Exposure
            // back as a number has to parse the string produced here by ToString.
            FASTGlobals.FASTSettingsForm.Settings.PHD2Exposure = PHD2.Exposure.ToString();
            FASTGlobals.FASTSettingsForm.Settings.PHD2ProfileID = PHD2.ProfileID;
            FASTGlobals.FASTSettingsForm.Settings.PHD2ActivateDithering = PHD2.ActivateDithering;


            // The GS group draws from FASTSession, FASTOptics, FASTCatalogues, FASTPlateSolve,
            // FASTAutofocus, FASTTrace, FASTAutoGuiding and unqualified members. Its prefix
            // therefore groups the settings but does not name the class a value comes from.
            FASTGlobals.FASTSettingsForm.Settings.GSWaitForMeridianFlip = FASTSession.StopSessionWaitingForMeridianFlip;
            // GSAnalyzeImage is filled from FASTSession.FramingQualityCheck, so the two names
            // differ for the same value.
            FASTGlobals.FASTSettingsForm.Settings.GSAnalyzeImage = FASTSession.FramingQualityCheck;
            FASTGlobals.FASTSettingsForm.Settings.GSParkingOnClosing = FASTOptics.ParkAtClose;
            FASTGlobals.FASTSettingsForm.Settings.GSDisconnectOnAbort = FASTSession.OnAbortDisconnect;
            FASTGlobals.FASTSettingsForm.Settings.GSWaitTimeForMeridianFlip = FASTSession.WaitTimeForMeridianFlip;
            FASTGlobals.FASTSettingsForm.Settings.GSHIPSearchRadius = FASTCatalogues.HIPRadiusRestriction;
            FASTGlobals.FASTSettingsForm.Settings.GSSlewingAttempts = FASTPlateSolve.SlewingTrials;
            // TargetProximityPixelTolerance is unqualified, like CanPlaySounds further down, and
            // resolves through this form or the static imports.
            FASTGlobals.FASTSettingsForm.Settings.GSTargetProximityTolerance = TargetProximityPixelTolerance;
            FASTGlobals.FASTSettingsForm.Settings.GSVCurvePath = FASTAutofocus.VCurvePath;
            FASTGlobals.FASTSettingsForm.Settings.GSHangTimeOut = FASTSession.HangTimeout;
            FASTGlobals.FASTSettingsForm.Settings.GSWriteTraceFile = FASTTrace.WriteTraceFile;
            // GSUseASCOM mirrors FASTOptics.IsASCOMCamera, a camera-side flag, and not a
            // session-wide one.
            FASTGlobals.FASTSettingsForm.Settings.GSUseASCOM = FASTOptics.IsASCOMCamera;
            FASTGlobals.FASTSettingsForm.Settings.GSNoFilterWheel = FASTSession.NoFilterWheel;
            FASTGlobals.FASTSettingsForm.Settings.GSComputeADU = FASTOptics.ComputeADU;
            FASTGlobals.FASTSettingsForm.Settings.GSNoFocuser = FASTSession.NoFocuser;
            FASTGlobals.FASTSettingsForm.Settings.GSFocusMax = FASTSession.UseFocusMax;
            FASTGlobals.FASTSettingsForm.Settings.GSFASTAutoguiding = FASTAutoGuiding.FASTGuidingOn;
            FASTGlobals.FASTSettingsForm.Settings.GSFASTAutofocus = FASTSession.UseFASTAutofocus;
            FASTGlobals.FASTSettingsForm.Settings.GSPlateSolveOnSlew = FASTPlateSolve.PlateSolveOnSlew;
            // The override flag sits on FASTPlateSolve, while the main filter name it relates to
            // is written near the end of this method from the grid.
            FASTGlobals.FASTSettingsForm.Settings.GSMainFilterOverride = FASTPlateSolve.OverrideMainFilterWithCurrentFilter;
            FASTGlobals.FASTSettingsForm.Settings.GSIdleTimeAfterMeridianFlip = FASTSession.IdleTimeAfterMeridianFlip;
            FASTGlobals.FASTSettingsForm.Settings.GSEnableRemoteActions = FASTSession.EnableRemoteActions;
            FASTGlobals.FASTSettingsForm.Settings.GSEnableFocusPointRecalculation = FASTSession.EnableFocusPointRecalculation;
            FASTGlobals.FASTSettingsForm.Settings.GSEnableSessionReschedulingOnAbort = FASTSession.EnableSessionReschedulingOnAbort;
            FASTGlobals.FASTSettingsForm.Settings.GSOnAbortWaitTimeForNewScheduling = FASTSession.OnAbortWaitTimeForNewScheduling;
            FASTGlobals.FASTSettingsForm.Settings.GSCanPlaySounds = CanPlaySounds;
            FASTGlobals.FASTSettingsForm.Settings.GSMaxReschedulingAttempts = FASTSession.MaxReschedulingAttempts;
            FASTGlobals.FASTSettingsForm.Settings.GSInterfaceMaximDL = FASTOptics.InterfaceMaximDL;
            FASTGlobals.FASTSettingsForm.Settings.GSIgnoreMeridianFlipChecks = FASTOptics.IgnoreMeridianFlipChecks;

            // The Guardian group copies three file names, a polling value, a maximum time span and
            // the enable switch unchanged. None of the file names is checked or created here.
            FASTGlobals.FASTSettingsForm.Settings.FGSessionIsActiveFilename = FASTGuardian.SessionIsActiveFilename;
            FASTGlobals.FASTSettingsForm.Settings.FGFASTMustBeRestartedFilename = FASTGuardian.FASTMustBeRestartedFilename;
            FASTGlobals.FASTSettingsForm.Settings.FGFASTAliveFilename = FASTGuardian.FASTAliveFilename;
            FASTGlobals.FASTSettingsForm.Settings.FGPollingFrequency = FASTGuardian.PollingFrequency;
            FASTGlobals.FASTSettingsForm.Settings.FGMaxTimeSpanBetweenAliveFiles = FASTGuardian.MaxTimeSpanBetweenAliveFiles;
            FASTGlobals.FASTSettingsForm.Settings.FGEnableGuardian = FASTGuardian.EnableGuardian;

            // PSSearchRadius takes PSSearchRadiusPercentage with no scaling between the two.
            // PSImageDownScaling comes from ResampleOnPlateSolve, PSExtendedSearchOn from
            // QuasiBlindSolve and PSAttempts from PSTrials. PSAttempts is distinct from
            // GSSlewingAttempts, which comes from SlewingTrials.
            FASTGlobals.FASTSettingsForm.Settings.PSSearchRadius = FASTPlateSolve.PSSearchRadiusPercentage;
            FASTGlobals.FASTSettingsForm.Settings.PSMaxCatalogStarMagnitude = FASTPlateSolve.MaxMagnitude;
            FASTGlobals.FASTSettingsForm.Settings.PSMinCatalogStarMagnitude = FASTPlateSolve.MinMagnitude;
            FASTGlobals.FASTSettingsForm.Settings.PSMaxNumberOfStars = FASTPlateSolve.MaxStars;
            FASTGlobals.FASTSettingsForm.Settings.PSMaxNumberOfTriangles = FASTPlateSolve.MaxTriangles;
            FASTGlobals.FASTSettingsForm.Settings.PSStarArea = FASTPlateSolve.StarArea;
            FASTGlobals.FASTSettingsForm.Settings.PSExposure = FASTPlateSolve.Exposure;
            // PSBinning is taken from BinningForSlewing and copied as is, with no ToString
            // conversion, unlike AGBinning further down.
            FASTGlobals.FASTSettingsForm.Settings.PSBinning = FASTPlateSolve.BinningForSlewing;
            FASTGlobals.FASTSettingsForm.Settings.PSAttempts = FASTPlateSolve.PSTrials;
            FASTGlobals.FASTSettingsForm.Settings.PSImageDownScaling = FASTPlateSolve.ResampleOnPlateSolve;
            FASTGlobals.FASTSettingsForm.Settings.PSExtendedSearchOn = FASTPlateSolve.QuasiBlindSolve;
            FASTGlobals.FASTSettingsForm.Settings.PSSavePeaks = FASTPlateSolve.SavePeaks;
            FASTGlobals.FASTSettingsForm.Settings.PSDisableSync = FASTPlateSolve.DisableSync;
            FASTGlobals.FASTSettingsForm.Settings.PSMessageType = FASTPlateSolve.MessageType;

            // The AF group is the largest. Several settings take a differently named source:
            // AFExposureDuration comes from InitialExposureDuration, AFFocusAreaHalfSide from
            // StarAreaHalfSize, AFStarArea from StarDetectionKernelMaxSize, AFHFDAsMetric from
            // HFD, AFTakeConfirmationFrame from TakeCheckFrame and AFDefocusHFDTarget from
            // DefocusThreshold.
            FASTGlobals.FASTSettingsForm.Settings.AFVCurveSteps = FASTAutofocus.VCurveSteps;
            FASTGlobals.FASTSettingsForm.Settings.AFStepsAmplitude = FASTAutofocus.StepAmplitude;
            FASTGlobals.FASTSettingsForm.Settings.AFExposureDuration = FASTAutofocus.InitialExposureDuration;
            FASTGlobals.FASTSettingsForm.Settings.AFFocusAreaHalfSide = FASTAutofocus.StarAreaHalfSize;
            // The half side and the minimum half side are copied separately; nothing here requires
            // the minimum to be the smaller of the two.
            FASTGlobals.FASTSettingsForm.Settings.AFFocusAreaMinHalfSide = FASTAutofocus.MinStarAreaHalfSize;
            FASTGlobals.FASTSettingsForm.Settings.AFStarArea = FASTAutofocus.StarDetectionKernelMaxSize;
            FASTGlobals.FASTSettingsForm.Settings.AFTargetExposure = FASTAutofocus.TargetExposure;
            FASTGlobals.FASTSettingsForm.Settings.AFMaxFocusStarFlux = FASTAutofocus.MaxFlux;
            FASTGlobals.FASTSettingsForm.Settings.AFMinFocusStarFlux = FASTAutofocus.MinFlux;
            FASTGlobals.FASTSettingsForm.Settings.AFToleranceOnTargetExposure = FASTAutofocus.TargetExposureTolerance;
            FASTGlobals.FASTSettingsForm.Settings.AFDeltaHFD = FASTAutofocus.DeltaHFD;
            FASTGlobals.FASTSettingsForm.Settings.AFInitialMagnitude = FASTAutofocus.InitialMagnitudeForFocusStar;
            FASTGlobals.FASTSettingsForm.Settings.AFLinearInterpolation = FASTAutofocus.LinearInterpolation;
            // AFAutofindFocusStar comes from AutoFindFocusStar, while AFUseAutoFindStar further
            // down comes from UseAutoFindStar, so two separate flags with similar names are
            // carried across.
            FASTGlobals.FASTSettingsForm.Settings.AFAutofindFocusStar = FASTAutofocus.AutoFindFocusStar;
            FASTGlobals.FASTSettingsForm.Settings.AFUseAIForStarDetection = FASTAutofocus.AIStarDetection;
            FASTGlobals.FASTSettingsForm.Settings.AFFocusOnField = FASTAutofocus.FocusOnField;
            FASTGlobals.FASTSettingsForm.Settings.AFSwitchToNewHFDRoutine = FASTAutofocus.UseNewHFDRoutine;
            FASTGlobals.FASTSettingsForm.Settings.AFHFDAsMetric = FASTAutofocus.HFD;
            FASTGlobals.FASTSettingsForm.Settings.AFLoadVCurve = FASTAutofocus.LoadVCurve;
            FASTGlobals.FASTSettingsForm.Settings.AFTakeConfirmationFrame = FASTAutofocus.TakeCheckFrame;
            FASTGlobals.FASTSettingsForm.Settings.AFFocusOnFieldMinStars = FASTAutofocus.FocusOnFieldMinStars;
            FASTGlobals.FASTSettingsForm.Settings.AFDefocusHFDTarget = FASTAutofocus.DefocusThreshold;
            // Two attempt counts are kept apart: one for ordinary metric computation and one used
            // while building the V-curve.
            FASTGlobals.FASTSettingsForm.Settings.AFMetricCalculationAttempts = FASTAutofocus.MetricComputationAttempts;
            FASTGlobals.FASTSettingsForm.Settings.AFMetricCalculationAttemptsForVCurve = FASTAutofocus.MetricComputationAttemptsForVCurve;
            FASTGlobals.FASTSettingsForm.Settings.AFPolyFittingOrder = FASTAutofocus.PolyOrder;
            FASTGlobals.FASTSettingsForm.Settings.AFDisableRoIAutoCalculation = FASTAutofocus.DisableRoIAutoCalculation;
            // The four region-of-interest values are copied one by one. This method checks neither
            // that they lie inside the sensor size above nor that they agree with AFFOVPercentage
            // or AFDisableRoIAutoCalculation.
            FASTGlobals.FASTSettingsForm.Settings.AFROIX = FASTAutofocus.RoIX;
            FASTGlobals.FASTSettingsForm.Settings.AFROIY = FASTAutofocus.RoIY;
            FASTGlobals.FASTSettingsForm.Settings.AFROIW = FASTAutofocus.RoIW;
            FASTGlobals.FASTSettingsForm.Settings.AFROIH = FASTAutofocus.RoIH;
            FASTGlobals.FASTSettingsForm.Settings.AFFOVPercentage = FASTAutofocus.FOVPercentage;
            FASTGlobals.FASTSettingsForm.Settings.AFOutDefocusing = FASTAutofocus.OutDefocusing;
            // The upper and lower exposure limits for the target exposure are copied as a pair
            // with no ordering check.
            FASTGlobals.FASTSettingsForm.Settings.AFMaxTargetExposureAllowed = FASTAutofocus.MaxTargetExposureAllowed;
            FASTGlobals.FASTSettingsForm.Settings.AFMinTargetExposureAllowed = FASTAutofocus.MinTargetExposureAllowed;
            FASTGlobals.FASTSettingsForm.Settings.AFMaxAutofocusAttempts = FASTAutofocus.MaxAutofocusAttempts;
            FASTGlobals.FASTSettingsForm.Settings.AFCheckForAdditionalStarsInFocusArea = FASTAutofocus.CheckForAdditionalStarsInFocusArea;
            FASTGlobals.FASTSettingsForm.Settings.AFMaxHFDForRunningAutofocusAgain = FASTAutofocus.MaxHFDForRunningAutofocusAgain;
            FASTGlobals.FASTSettingsForm.Settings.AFMessageType = FASTAutofocus.MessageType;
            FASTGlobals.FASTSettingsForm.Settings.AFCorrectionFactor = FASTAutofocus.CorrectionFactor;
            FASTGlobals.FASTSettingsForm.Settings.AFGaussianFitForStarAreaDetection = FASTAutofocus.GaussianFitForStarAreaDetection;
            FASTGlobals.FASTSettingsForm.Settings.AFWeightedIntensityForHFDCalculation = FASTAutofocus.WeightedIntensityForHFDCalculation;
            // The manual near-focus and out-of-focus positions are copied as they stand. Whether
            // they are used depends on code elsewhere, not on anything done here.
            FASTGlobals.FASTSettingsForm.Settings.AFManualNearFocus = FASTAutofocus.ManualNearFocus;
            FASTGlobals.FASTSettingsForm.Settings.AFManualOutOfFocus = FASTAutofocus.ManualOutOfFocus;
            FASTGlobals.FASTSettingsForm.Settings.AFOnErrorTriggerAutoFocusStarFindProcedure = FASTAutofocus.OnErrorTriggerAutoFocusStarFindProcedure;
            FASTGlobals.FASTSettingsForm.Settings.AFMaxFocusStarDistance = FASTAutofocus.MaxFocusStarDistance;
            FASTGlobals.FASTSettingsForm.Settings.AFUseAutoFindStar = FASTAutofocus.UseAutoFindStar;
            FASTGlobals.FASTSettingsForm.Settings.AFOnAutofindStarErrorSessionCanGoOn = FASTAutofocus.OnAutofindStarErrorSessionCanGoOn;
            FASTGlobals.FASTSettingsForm.Settings.AFBackToLastDitheredPosition = FASTAutofocus.BackToLastDitheredPosition;
            FASTGlobals.FASTSettingsForm.Settings.AFSaveStarDetectionImage = FASTAutofocus.SaveStarDetectionImage;


            // AIPath is filled from the unqualified NetworkPath, and AIEnabled from
            // FASTPlateSolve.AIOn, while autofocus, autoguiding and PHD2 keep their own AI flags
            // copied in their groups.
            FASTGlobals.FASTSettingsForm.Settings.AIPath = NetworkPath;
            FASTGlobals.FASTSettingsForm.Settings.AIEnabled = FASTPlateSolve.AIOn;

            // The AG group copies FASTAutoGuiding values. Several source names carry an MS suffix,
            // such as CalibrationImpulseDurationMS, MaxRAImpulseMS and MaxDECImpulseMS, while the
            // settings names do not; the values are copied without unit conversion.
            FASTGlobals.FASTSettingsForm.Settings.AGExposure = FASTAutoGuiding.Exposure;
            FASTGlobals.FASTSettingsForm.Settings.AGExposureFactorForInitialFindStar = FASTAutoGuiding.InitialExposureFactor;
            FASTGlobals.FASTSettingsForm.Settings.AGMinCalibrationDistance = FASTAutoGuiding.CalibrationMinDistance;
            FASTGlobals.FASTSettingsForm.Settings.AGCalibrationImpulse = FASTAutoGuiding.CalibrationImpulseDurationMS;
            FASTGlobals.FASTSettingsForm.Settings.AGCalibrationMaxAttempts = FASTAutoGuiding.CalibrationAttempts;
            FASTGlobals.FASTSettingsForm.Settings.AGGuideStarMinFlux = FASTAutoGuiding.MinFlux;
            FASTGlobals.FASTSettingsForm.Settings.AGGuideStarMaxFlux = FASTAutoGuiding.MaxFlux;
            FASTGlobals.FASTSettingsForm.Settings.AGMaxNumberOfStars = FASTAutoGuiding.MaxStars;
            FASTGlobals.FASTSettingsForm.Settings.AGSkipCalibrationInSession = FASTAutoGuiding.SkipCalibrationInSession;
            FASTGlobals.FASTSettingsForm.Settings.AGMaxRAPulse = FASTAutoGuiding.MaxRAImpulseMS;
            FASTGlobals.FASTSettingsForm.Settings.AGMaxDECPulse = FASTAutoGuiding.MaxDECImpulseMS;
            FASTGlobals.FASTSettingsForm.Settings.AGRACorrectionPercentage = FASTAutoGuiding.CorrectionPercentageRA;
            FASTGlobals.FASTSettingsForm.Settings.AGDECCorrectionPercentage = FASTAutoGuiding.CorrectionPercentageDEC;
            // AGSettlingOscillationWindow is filled from MaxRAForBeingSettled alone; no DEC value
            // goes into it.
            FASTGlobals.FASTSettingsForm.Settings.AGSettlingOscillationWindow = FASTAutoGuiding.MaxRAForBeingSettled;
            FASTGlobals.FASTSettingsForm.Settings.AGMinRADistanceForApplyingCorrection = FASTAutoGuiding.MinRADeltaForPulse;
            FASTGlobals.FASTSettingsForm.Settings.AGMinDECDistanceForApplyingCorrection = FASTAutoGuiding.MinDECDeltaForPulse;
            FASTGlobals.FASTSettingsForm.Settings.AGSettlingDuration = FASTAutoGuiding.SettlingTime;
            FASTGlobals.FASTSettingsForm.Settings.AGSettlingTimeout = FASTAutoGuiding.SettlingTimeout;
            // The equalization switch, its RMS difference threshold and the two equalization
            // percentages are copied independently of the ordinary RA and DEC correction
            // percentages above.
            FASTGlobals.FASTSettingsForm.Settings.AGApplyRMSEqualization = FASTAutoGuiding.RMSEqualizationEnabled;
            FASTGlobals.FASTSettingsForm.Settings.AGMaxRADECRMSDifferenceForApplyingEqualization = FASTAutoGuiding.MaxRMSDeltaForStartingEqualization;
            FASTGlobals.FASTSettingsForm.Settings.AGMaxDECEqualizationCorrectionPercentage = FASTAutoGuiding.CorrectionPercentageDECForEqualization;
            FASTGlobals.FASTSettingsForm.Settings.AGMaxRAEqualizationCorrectionPercentage = FASTAutoGuiding.CorrectionPercentageRAForEqualization;
            FASTGlobals.FASTSettingsForm.Settings.AGApplyNoiseReduction = FASTAutoGuiding.ApplyNoiseReduction;
            FASTGlobals.FASTSettingsForm.Settings.AGResampleGuiderImage = FASTAutoGuiding.ResampleGuiderImage;
            FASTGlobals.FASTSettingsForm.Settings.AGSaveGuiderImage = FASTAutoGuiding.SaveGuiderImage;
            FASTGlobals.FASTSettingsForm.Settings.AGStarArea = FASTAutoGuiding.StarArea;
            FASTGlobals.FASTSettingsForm.Settings.AGUseAI = FASTAutoGuiding.UseAI;
            FASTGlobals.FASTSettingsForm.Settings.AGCalibrationFilePath = FASTAutoGuiding.CalibrationFilePath;
            FASTGlobals.FASTSettingsForm.Settings.AGMaxErrors = FASTAutoGuiding.MaxErrors;
            // The 3x3 BlurMatrix is flattened into nine fields named AGK plus a one-based row and
            // column, so BlurMatrix[r, c] goes to AGK(r+1)(c+1). For example, BlurMatrix[1, 2]
            // lands in AGK23. The matrix needs both dimensions of at least 3, or these reads throw
            // IndexOutOfRangeException.
            FASTGlobals.FASTSettingsForm.Settings.AGK11 = FASTAutoGuiding.BlurMatrix[0, 0];
            FASTGlobals.FASTSettingsForm.Settings.AGK12 = FASTAutoGuiding.BlurMatrix[0, 1];
            FASTGlobals.FASTSettingsForm.Settings.AGK13 = FASTAutoGuiding.BlurMatrix[0, 2];
            FASTGlobals.FASTSettingsForm.Settings.AGK21 = FASTAutoGuiding.BlurMatrix[1, 0];
            FASTGlobals.FASTSettingsForm.Settings.AGK22 = FASTAutoGuiding.BlurMatrix[1, 1];
            FASTGlobals.FASTSettingsForm.Settings.AGK23 = FASTAutoGuiding.BlurMatrix[1, 2];
            FASTGlobals.FASTSettingsForm.Settings.AGK31 = FASTAutoGuiding.BlurMatrix[2, 0];
            FASTGlobals.FASTSettingsForm.Settings.AGK32 = FASTAutoGuiding.BlurMatrix[2, 1];
            FASTGlobals.FASTSettingsForm.Settings.AGK33 = FASTAutoGuiding.BlurMatrix[2, 2];
            FASTGlobals.FASTSettingsForm.Settings.AGPeakDetectionAlgoritm = FASTAutoGuiding.PeakDetectionAlgorithm;
            FASTGlobals.FASTSettingsForm.Settings.AGSigmaThreshold = FASTAutoGuiding.SigmaThreshold;
            FASTGlobals.FASTSettingsForm.Settings.AGMinClusterSize = FASTAutoGuiding.MinClusterSize;
            FASTGlobals.FASTSettingsForm.Settings.AGMaxExposureAllowed = FASTAutoGuiding.MaxExposureAllowed;
            FASTGlobals.FASTSettingsForm.Settings.AGMaxStarsAllowed = FASTAutoGuiding.MaxStarsAllowed;
            FASTGlobals.FASTSettingsForm.Settings.AGAdaptiveGuidingActive = FASTAutoGuiding.AdaptiveGuidingActive;
            FASTGlobals.FASTSettingsForm.Settings.AGMaxSwingingAlerts = FASTAutoGuiding.MaxSwingingAlerts;
            FASTGlobals.FASTSettingsForm.Settings.AGDisableCalibrationFlip = FASTAutoGuiding.DisableCalibrationFlip;
            FASTGlobals.FASTSettingsForm.Settings.AGForceCalibrationAfterMeridianFlip = FASTAutoGuiding.ForceCalibrationAfterMeridianFlip;
            FASTGlobals.FASTSettingsForm.Settings.AGMaxCalibrationStepsForRaisingError = FASTAutoGuiding.MaxCalibrationStepsForRaisingError;
            FASTGlobals.FASTSettingsForm.Settings.AGPulseDirectOnCamera = FASTAutoGuiding.PulseDirectOnCamera;
            // Binning is stored as text in the same way as PHD2Exposure, so readers of AGBinning
            // must parse it back.
            FASTGlobals.FASTSettingsForm.Settings.AGBinning = FASTAutoGuiding.Binning.ToString();
            FASTGlobals.FASTSettingsForm.Settings.AGDelayBetweenCorrections = FASTAutoGuiding.DelayBetweenCorrections;

            // The Telegram group starts with the chat identifier, copied as is.
            FASTGlobals.FASTSettingsForm.Settings.TGChatID = FASTTelegram.TelegramChatID;
            // Each of the three ifs tests equality with a different enum value, so at most one
            // matches and the three flags come out mutually exclusive. For example, CRITICAL gives
            // false, true, false. Any other MessagePriority value matches none of them, and the
            // three flags keep whatever the current instance already held.
            if (FASTTelegram.MessagePriority == TelegramMessagePriority.ALLMESSAGES)
            {
                FASTGlobals.FASTSettingsForm.Settings.TGAllMessages = true;
                FASTGlobals.FASTSettingsForm.Settings.TGCriticalMessagesOnly = false;
                FASTGlobals.FASTSettingsForm.Settings.TGGuiderMessagesOnly = false;
            }
            if (FASTTelegram.MessagePriority == TelegramMessagePriority.CRITICAL)
            {
                FASTGlobals.FASTSettingsForm.Settings.TGAllMessages = false;
                FASTGlobals.FASTSettingsForm.Settings.TGCriticalMessagesOnly = true;
                FASTGlobals.FASTSettingsForm.Settings.TGGuiderMessagesOnly = false;
            }
            if (FASTTelegram.MessagePriority == TelegramMessagePriority.GUIDERMESSAGES)
            {
                FASTGlobals.FASTSettingsForm.Settings.TGAllMessages = false;
                FASTGlobals.FASTSettingsForm.Settings.TGCriticalMessagesOnly = false;
                FASTGlobals.FASTSettingsForm.Settings.TGGuiderMessagesOnly = true;
            }
            FASTGlobals.FASTSettingsForm.Settings.TGSendImagePreview = FASTTelegram.SendImagePreview;
            FASTGlobals.FASTSettingsForm.Settings.TGSendScreenshot = FASTTelegram.SendScreenshot;

            // The master send switch is copied apart from the priority flags. A false value here
            // leaves the three priority flags set as above.
            FASTGlobals.FASTSettingsForm.Settings.TGAllowTelegramMessages = FASTTelegram.CanSendMessages;

            // The dithering flag, the arc-second shift and the pattern are copied unchanged.
            FASTGlobals.FASTSettingsForm.Settings.DTEnabled = FASTDithering.DitheringIsEnabled;
            FASTGlobals.FASTSettingsForm.Settings.DTArcsecShift = FASTDithering.ArcSecShift;
            FASTGlobals.FASTSettingsForm.Settings.DTPattern = FASTDithering.DitheringPattern;
            // With an empty grid, the main filter is recorded as the text "0". Otherwise
            // FASTAutofocus.Mainfilter is used as a zero-based row index, and the column 1 value
            // of that row is stored; for example, Mainfilter = 2 takes the third row's name. A
            // null cell or an index outside 0 to Rows.Count - 1 throws here, and this method has
            // no handler for it, so every assignment after it is skipped.
            if (DgvFilterMapping.Rows.Count == 0) FASTGlobals.FASTSettingsForm.Settings.GSMainFilter = "0";
            else FASTGlobals.FASTSettingsForm.Settings.GSMainFilter = DgvFilterMapping.Rows[FASTAutofocus.Mainfilter].Cells[1].Value.ToString();
            // Points the grid at the same instance. The RDA, CS and PF assignments that follow
            // write into the object the grid is already bound to.
            FASTGlobals.FASTSettingsForm.SettingsPropertyGrid.SelectedObject = FASTGlobals.FASTSettingsForm.Settings;

            // The RDA group copies a restart-check flag, a path and a process name. The flag is
            // separate from the polling value PFCheckIfRDARestartIsRequired further down.
            FASTGlobals.FASTSettingsForm.Settings.RDACheckIfRDARestartIsRequired = RDA.CheckIfRDARestartIsRequired;
            FASTGlobals.FASTSettingsForm.Settings.RDAPath = RDA.RDAPath;
            FASTGlobals.FASTSettingsForm.Settings.RDAProcessName = RDA.RDAProcessName;

            // The ports and the server address are copied without any check of range or format.
            FASTGlobals.FASTSettingsForm.Settings.CSListeningPort = FASTCommunications.ListeningPort;
            FASTGlobals.FASTSettingsForm.Settings.CSConnectingPort = FASTCommunications.ConnectingPort;
            FASTGlobals.FASTSettingsForm.Settings.CSServerAddress = FASTCommunications.ServerAddress;
            // The two client permissions are copied independently; enabling actions does not imply
            // enabling logs.
            FASTGlobals.FASTSettingsForm.Settings.CSAllowSendLogToClient = FASTCommunications.AllowSendLogToClient;
            FASTGlobals.FASTSettingsForm.Settings.CSAllowSendActionsToClient = FASTCommunications.AllowSendActionsToClient;

            // Each PF setting is named PF followed by the FASTPollingFrequencies member it copies,
            // so a new polling value is added by following the same pattern in both places.
            FASTGlobals.FASTSettingsForm.Settings.PFCheckforimageanalysis = FASTPollingFrequencies.Checkforimageanalysis;
            FASTGlobals.FASTSettingsForm.Settings.PFCheckforpierside = FASTPollingFrequencies.Checkforpierside;
            FASTGlobals.FASTSettingsForm.Settings.PFCheckformeridianflip = FASTPollingFrequencies.Checkformeridianflip;
            FASTGlobals.FASTSettingsForm.Settings.PFCheckforsessionrunning = FASTPollingFrequencies.Checkforsessionrunning;
            FASTGlobals.FASTSettingsForm.Settings.PFChecktemperature = FASTPollingFrequencies.Checktemperature;
            FASTGlobals.FASTSettingsForm.Settings.PFCheckthreads = FASTPollingFrequencies.Checkthreads;
            FASTGlobals.FASTSettingsForm.Settings.PFCheckPlateSolveMessages = FASTPollingFrequencies.CheckPlateSolveMessages;
            FASTGlobals.FASTSettingsForm.Settings.PFCheckforhang = FASTPollingFrequencies.Checkforhang;
            FASTGlobals.FASTSettingsForm.Settings.PFCheckmemoryandCPU = FASTPollingFrequencies.CheckmemoryandCPU;
            FASTGlobals.FASTSettingsForm.Settings.PFReadPHD2guidingdata = FASTPollingFrequencies.ReadPHD2guidingdata;
            FASTGlobals.FASTSettingsForm.Settings.PFReadcurrentposition = FASTPollingFrequencies.Readcurrentposition;
            FASTGlobals.FASTSettingsForm.Settings.PFCheckifprocessisrunning = FASTPollingFrequencies.Checkifprocessisrunning;
            FASTGlobals.FASTSettingsForm.Settings.PFCheckForAutofocusRunning = FASTPollingFrequencies.CheckForAutofocusRunning;
            FASTGlobals.FASTSettingsForm.Settings.PFCheckForLimits = FASTPollingFrequencies.CheckForLimits;
            FASTGlobals.FASTSettingsForm.Settings.PFUpdateinstantradec = FASTPollingFrequencies.Updateinstantradec;
            FASTGlobals.FASTSettingsForm.Settings.PFUpdateLST = FASTPollingFrequencies.UpdateLST;
            FASTGlobals.FASTSettingsForm.Settings.PFCheckdevicesstatus = FASTPollingFrequencies.Checkdevicesstatus;
            FASTGlobals.FASTSettingsForm.Settings.PFUpdateCurrentTime = FASTPollingFrequencies.UpdateCurrentTime;
            FASTGlobals.FASTSettingsForm.Settings.PFCheckForStarLost = FASTPollingFrequencies.CheckForStarLost;
            FASTGlobals.FASTSettingsForm.Settings.PFCheckSessionExitCodes = FASTPollingFrequencies.CheckSessionExitCodes;
            FASTGlobals.FASTSettingsForm.Settings.PFUpdateAltitudeGraph = FASTPollingFrequencies.UpdateAltitudeGraph;
            FASTGlobals.FASTSettingsForm.Settings.PFCheckForHangExtended = FASTPollingFrequencies.CheckForHangExtended;
            FASTGlobals.FASTSettingsForm.Settings.PFCheckDriveSpace = FASTPollingFrequencies.CheckDriveSpace;
            FASTGlobals.FASTSettingsForm.Settings.PFCheckForFeatureActivation = FASTPollingFrequencies.CheckForFeatureActivation;
            FASTGlobals.FASTSettingsForm.Settings.PFComputeTimeToNextFlipCheck = FASTPollingFrequencies.ComputeTimeToNextFlipCheck;
            // This polling value for RDA restart checks is kept separately from the RDA boolean
            // copied earlier; both are written.
            FASTGlobals.FASTSettingsForm.Settings.PFCheckIfRDARestartIsRequired = FASTPollingFrequencies.CheckIfRDARestartIsRequired;
            FASTGlobals.FASTSettingsForm.Settings.PFCheckForRemoteActions = FASTPollingFrequencies.CheckForRemoteActions;
            FASTGlobals.FASTSettingsForm.Settings.PFCheckConnectionToClientStatus = FASTPollingFrequencies.CheckConnectionToClientStatus;
            FASTGlobals.FASTSettingsForm.Settings.PFCheckForSleepTime = FASTPollingFrequencies.CheckForSleepTime;
            FASTGlobals.FASTSettingsForm.Settings.PFGetFocuserTemperature = FASTPollingFrequencies.GetFocuserTemperature;
            FASTGlobals.FASTSettingsForm.Settings.PFCheckIfSessionReschedulingIsNeeded = FASTPollingFrequencies.CheckIfSessionReschedulingIsNeeded;
            FASTGlobals.FASTSettingsForm.Settings.PFRetrieveCurrentFOVSurveyImage = FASTPollingFrequencies.RetrieveCurrentFOVSurveyImage;
            FASTGlobals.FASTSettingsForm.Settings.PFRealTimeFOVProgressBarHandler = FASTPollingFrequencies.RealTimeFOVProgressBarHandler;
            FASTGlobals.FASTSettingsForm.Settings.PFTemperatureProgressBarHandler = FASTPollingFrequencies.TemperatureProgressBarHandler;
            FASTGlobals.FASTSettingsForm.Settings.PFPerformSessionKill = FASTPollingFrequencies.PerformSessionKill;
            // WaitTimeForConnectionToDevices is the last value copied. It belongs to the polling
            // group even though it is a wait time and not a check.
            FASTGlobals.FASTSettingsForm.Settings.PFWaitTimeForConnectionToDevices = FASTPollingFrequencies.WaitTimeForConnectionToDevices;
        }
    }
}
