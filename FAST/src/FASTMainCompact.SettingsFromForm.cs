using System;
using System.Windows.Forms;

namespace FAST
{
    public partial class FASTMainCompact : Form
    {
        /// <summary>
        /// Copies every saved setting into the FASTGlobals runtime objects in one pass. It reads
        /// the settings held by FASTGlobals.FASTSettingsForm, so that form and
        /// FASTGlobals.DgvFilterMapping must exist before this runs. Calling it again reapplies the
        /// current settings over any values changed at run time.
        /// </summary>
        public void GetSettings()
        {
            // getting optical settings
            FASTGlobals.FASTOptics.FocalLength = FASTGlobals.FASTSettingsForm.Settings.OPFocalLength; // optics/focal lenght, nominal value for S80
            FASTGlobals.FASTOptics.PixelSize = FASTGlobals.FASTSettingsForm.Settings.OPCameraPixelSize; // optics/camera pixel size in microns 3.76 for ZWO ASI533mc-pro - 4.37 for FLI 11002.
            FASTGlobals.FASTOptics.PositionAngle = FASTGlobals.FASTSettingsForm.Settings.OPPositionAngle; // optics/angle in degrees from North, clockwise looking at the sky
            FASTGlobals.FASTOptics.Width = FASTGlobals.FASTSettingsForm.Settings.OPSensorWidth; // optics/sensor width (pixels) Only used in Demo mode 
            FASTGlobals.FASTOptics.Height = FASTGlobals.FASTSettingsForm.Settings.OPSensorHeight; // optics/sensor height (pixels) Only used in Demo mode
            FASTGlobals.FASTOptics.CoolerTimeout = FASTGlobals.FASTSettingsForm.Settings.OPCoolerTimeOut; // optics/timeout for cooling down operation (sec)
            // Applied to the RA axis only. It is stored on FASTGlobals directly, not on
            // FASTOptics.
            FASTGlobals.RAAltitudeLimit = FASTGlobals.FASTSettingsForm.Settings.OPAltitudeLimitForRAAxis; // optics/altitude limit when RA Axis becomes the constraint (deg.)
            FASTGlobals.FASTOptics.OAG = FASTGlobals.FASTSettingsForm.Settings.OPOAG; // optics/using OAG
            // Derived value, so it must stay below the PixelSize and FocalLength assignments
            // above. Moving it earlier would compute the resolution from the previous values. It
            // is computed once here and is not refreshed if either input changes later.
            FASTGlobals.FASTOptics.Resolution = (FASTGlobals.RESFACTOR * FASTGlobals.FASTOptics.PixelSize) / FASTGlobals.FASTOptics.FocalLength; // optics resolution in arcsec/pixel. (3.76 x 206.265) /500 = 1.55msec/pixel for ZWO ASI133MC-PRO camera and 500mm focal lenght.
            FASTGlobals.FASTOptics.CoolerUsageForWarmUpEndCheck = FASTGlobals.FASTSettingsForm.Settings.OPCoolerUsageForWarmUpEndCheck; // optics/cooler usage threshold to establish that the camera has been warmed up (% of max voltage)
            FASTGlobals.FASTOptics.WarmUpTempStep = FASTGlobals.FASTSettingsForm.Settings.OPWarmUpTempStep; // optics/temp increase per warm up step (C) required duringn warm up procedure
            FASTGlobals.FASTOptics.WarmUpWaitTimeBetweenSteps = FASTGlobals.FASTSettingsForm.Settings.OPWarmUpWaitTimeBetweenSteps; // optics/wait time between warm up steps in sec
            FASTGlobals.FASTOptics.GuiderPixelSize = FASTGlobals.FASTSettingsForm.Settings.OPGuiderPixelSize; // optics/guider camera pixel size
            FASTGlobals.FASTOptics.GuideScopeFocalLength = FASTGlobals.FASTSettingsForm.Settings.OPGuideScopeFocalLength; // optics/guide scope focal length

            // getting PHD2 parameters

            FASTGlobals.PHD2.PixelsForSettling = FASTGlobals.FASTSettingsForm.Settings.PHD2SettlingOscillationWindow; // PHD2/Maximum tolerated guide star oscillation amplitude for star to be settled (pixels)
            FASTGlobals.PHD2.SettlingTimeout = FASTGlobals.FASTSettingsForm.Settings.PHD2SettlingTimeout; // PHD2/settling timeout, when PHD2 fails.settlign after this timeout
            FASTGlobals.PHD2.MaxFindStarAttempts = FASTGlobals.FASTSettingsForm.Settings.PHD2MaxFindStarAttempts; // PHD2/max findstar attempts before triggering error
            FASTGlobals.PHD2.TimeForBeingSettled = FASTGlobals.FASTSettingsForm.Settings.PHD2SettlingDuration; // PHD2/time (s) for the guiding to be below the distance threshold to be defined as settled (sec)
            FASTGlobals.PHD2.DistanceForNotification = FASTGlobals.FASTSettingsForm.Settings.PHD2OscillationThresholdForNotification; // PHD2/oscillation distance from center of the guide camera to trigger a guiding alert (pixels).
            FASTGlobals.PHD2.PHD2Folder = FASTGlobals.FASTSettingsForm.Settings.PHD2Path; // PHD2/full path to PHD2 parent's folder.   
            FASTGlobals.PHD2.MaxFlux = FASTGlobals.FASTSettingsForm.Settings.PHD2UpperGuideStarFluxValue; // PHD2/when star is selected during FindStar operation, this value is the maximum flux allowed for the guide star
            FASTGlobals.PHD2.MinFlux = FASTGlobals.FASTSettingsForm.Settings.PHD2LowerGuideStarFluxValue; // PHD2/when star is selected during FindStar operation, this value is the minimum flux allowed for the guide star
            // Controls whether FAST starts PHD2 itself when it is found down.
            FASTGlobals.PHD2.FASTIsOrchestrated = FASTGlobals.FASTSettingsForm.Settings.PHD2IsOrchestratedByFAST;  // if true, when PHD2 is down, it is started up by FAST, if false the user has to do it manually by starting up PHD2.
            FASTGlobals.PHD2.MaxStarLostEvents = FASTGlobals.FASTSettingsForm.Settings.PHD2MaxStarLostEvents; // PHD2 max number of star lost events before aborting session.
            FASTGlobals.PHD2.SavePeaks = FASTGlobals.FASTSettingsForm.Settings.PHD2SaveGuiderImage; // PHD2: should FAST save peaks detected from within a star detection?
            FASTGlobals.PHD2.StarArea = FASTGlobals.FASTSettingsForm.Settings.PHD2StarArea; // PHD2: size of the area in pixels around guidestar when FAST will try to detect a peak to establish star position
            FASTGlobals.PHD2.UseAI = FASTGlobals.FASTSettingsForm.Settings.PHD2UseAI;
            FASTGlobals.PHD2.ClearCalibrationAfterMeridianFlip = FASTGlobals.FASTSettingsForm.Settings.PHD2ClearCalibrationAfterMeridianFlip;
            FASTGlobals.PHD2.AllowFASTToSelectGuideStar = FASTGlobals.FASTSettingsForm.Settings.PHD2AllowFASTToSelectGuideStar;
            FASTGlobals.PHD2.ClearCalibrationAtSessionStart = FASTGlobals.FASTSettingsForm.Settings.PHD2ClearCalibrationAtSessionStart;
            // The setting is text. Decimal separators are normalised first. Convert.ToInt32 on a
            // string accepts only integer text, so a value with a fractional part throws a
            // FormatException and stops the rest of the settings from loading.
            FASTGlobals.PHD2.Exposure = Convert.ToInt32(FASTGlobals.FASTSettingsForm.Settings.PHD2Exposure.FASTReplaceDecSep());
            FASTGlobals.PHD2.ProfileID = FASTGlobals.FASTSettingsForm.Settings.PHD2ProfileID;
            FASTGlobals.PHD2.ActivateDithering = FASTGlobals.FASTSettingsForm.Settings.PHD2ActivateDithering;

            // getting general session (GS) settings
            FASTGlobals.FASTSession.StopSessionWaitingForMeridianFlip = FASTGlobals.FASTSettingsForm.Settings.GSWaitForMeridianFlip; // // if true, meridian flip has to be done manually
            FASTGlobals.FASTSession.FramingQualityCheck = FASTGlobals.FASTSettingsForm.Settings.GSAnalyzeImage;  // generalSession/when true, FAST runs a quality check for each first exposure taken after slewing. Proceeds with goniometer adjustment
            // Stored on FASTOptics even though it is read from a general session setting.
            FASTGlobals.FASTOptics.ParkAtClose = FASTGlobals.FASTSettingsForm.Settings.GSParkingOnClosing; // parks mount at session closing.
            FASTGlobals.FASTSession.OnAbortDisconnect = FASTGlobals.FASTSettingsForm.Settings.GSDisconnectOnAbort; 
            FASTGlobals.FASTSession.WaitTimeForMeridianFlip = FASTGlobals.FASTSettingsForm.Settings.GSWaitTimeForMeridianFlip; // generalSession: after flip completion, waits this time in seconds befoure connectiong with the mount to enable it to restore its settings.
            FASTGlobals.FASTCatalogues.HIPRadiusRestriction = FASTGlobals.FASTSettingsForm.Settings.GSHIPSearchRadius; // generalSession: Radius of the area where a target HIP star is searched. 
            FASTGlobals.FASTPlateSolve.SlewingTrials = FASTGlobals.FASTSettingsForm.Settings.GSSlewingAttempts; // generalSession: number of attempts to correct the mount pointing using platesolving and HIP or Gaia catalog if the error is within the platesolve capability. For larger offsets, the session is aborted.
            // The tolerance is in pixels, so its angular size depends on the image scale computed
            // from the optics settings.
            FASTGlobals.TargetProximityPixelTolerance = FASTGlobals.FASTSettingsForm.Settings.GSTargetProximityTolerance; // generalSession: offset from a reference star in pixels after which the exposure is aborted.
            FASTGlobals.FASTAutofocus.VCurvePath = FASTGlobals.FASTSettingsForm.Settings.GSVCurvePath; // generalSession: folder where the autofocus v-curve points information are stored and read from
            FASTGlobals.FASTSession.HangTimeout = FASTGlobals.FASTSettingsForm.Settings.GSHangTimeOut; // generalSession: time in seconds after which a hang is notified
            FASTGlobals.FASTTrace.WriteTraceFile = FASTGlobals.FASTSettingsForm.Settings.GSWriteTraceFile; // generalSession: write trace file with diagnostic messages.
            FASTGlobals.FASTOptics.IsASCOMCamera = FASTGlobals.FASTSettingsForm.Settings.GSUseASCOM; // generalSession: when true, an ASCOM compliant camera is in use. When false, the SDK is going to be used, where applicable
            FASTGlobals.FASTSession.NoFilterWheel = FASTGlobals.FASTSettingsForm.Settings.GSNoFilterWheel; // generalSession: when true, FAST will not perform any filterwheel related operations.
            FASTGlobals.FASTOptics.ComputeADU = FASTGlobals.FASTSettingsForm.Settings.GSComputeADU; // generalSession: when true, FAST will try to compute the ADU value from images to improve involved devices operations.
            FASTGlobals.FASTSession.NoFocuser = FASTGlobals.FASTSettingsForm.Settings.GSNoFocuser; // generalSession: when true, FAST will not operate an external focuser.
            FASTGlobals.FASTSession.UseFocusMax = FASTGlobals.FASTSettingsForm.Settings.GSFocusMax; // generalSession: when true, FAST stablishes connection with FocusMax before starting to perform autofocus
            // When true, the FAST autoguiding module is used instead of PHD2, so the PHD2 values
            // above then apply only where PHD2 is still consulted.
            FASTGlobals.FASTAutoGuiding.FASTGuidingOn = FASTGlobals.FASTSettingsForm.Settings.GSFASTAutoguiding; // generalSession: when true, FAST Autoguiding module is to used, not PHD2.
            FASTGlobals.FASTSession.UseFASTAutofocus = FASTGlobals.FASTSettingsForm.Settings.GSFASTAutofocus; // generalSession: when true, FAST Autofocusing module is to be used, not FocusMax
            FASTGlobals.FASTPlateSolve.PlateSolveOnSlew = FASTGlobals.FASTSettingsForm.Settings.GSPlateSolveOnSlew; // generalSession: when true, FAST performs a platesolve for each target slewed to.
            FASTGlobals.FASTPlateSolve.OverrideMainFilterWithCurrentFilter = FASTGlobals.FASTSettingsForm.Settings.GSMainFilterOverride; // generalSession: when true, overrides the main filter selected in the combo box with the one currently selected in the filter wheel
            FASTGlobals.FASTSession.IdleTimeAfterMeridianFlip = FASTGlobals.FASTSettingsForm.Settings.GSIdleTimeAfterMeridianFlip; //generals session/idle time after meridian flip (minutes)
            FASTGlobals.FASTSession.EnableRemoteActions = FASTGlobals.FASTSettingsForm.Settings.GSEnableRemoteActions;
            FASTGlobals.FASTSession.EnableFocusPointRecalculation = FASTGlobals.FASTSettingsForm.Settings.GSEnableFocusPointRecalculation;
            FASTGlobals.FASTSession.EnableSessionReschedulingOnAbort = FASTGlobals.FASTSettingsForm.Settings.GSEnableSessionReschedulingOnAbort;
            FASTGlobals.FASTSession.OnAbortWaitTimeForNewScheduling = FASTGlobals.FASTSettingsForm.Settings.GSOnAbortWaitTimeForNewScheduling; //general session/wait time in minutes to reschedule a session from scratch
            FASTGlobals.CanPlaySounds = FASTGlobals.FASTSettingsForm.Settings.GSCanPlaySounds; // fast can play sounds when an exclamation is triggered
            FASTGlobals.FASTSession.MaxReschedulingAttempts = FASTGlobals.FASTSettingsForm.Settings.GSMaxReschedulingAttempts; // max automatic session sheduling attempts
            FASTGlobals.FASTOptics.InterfaceMaximDL = FASTGlobals.FASTSettingsForm.Settings.GSInterfaceMaximDL; // interface with Maxim DL is used when ASCOM camera does not offer image download support
            FASTGlobals.FASTOptics.IgnoreMeridianFlipChecks = FASTGlobals.FASTSettingsForm.Settings.GSIgnoreMeridianFlipChecks; // mount does not properly holds its side of pier, so checks are not to be performed at meridian flip.
            FASTGlobals.FASTGuardian.SessionIsActiveFilename = FASTGlobals.FASTSettingsForm.Settings.FGSessionIsActiveFilename; // FAST Guardian: name of the file used to signal an active session is running
            FASTGlobals.FASTGuardian.FASTMustBeRestartedFilename = FASTGlobals.FASTSettingsForm.Settings.FGFASTMustBeRestartedFilename; // FAST Guardian: name of the file used to signal if FAST must be restarted by guardian program
            FASTGlobals.FASTGuardian.FASTAliveFilename = FASTGlobals.FASTSettingsForm.Settings.FGFASTAliveFilename; // FAST Guardian: name of the file used to signal FAST is alive
            FASTGlobals.FASTGuardian.PollingFrequency = FASTGlobals.FASTSettingsForm.Settings.FGPollingFrequency; // FAST Guardian: polling freqquency in seconds
            FASTGlobals.FASTGuardian.MaxTimeSpanBetweenAliveFiles = FASTGlobals.FASTSettingsForm.Settings.FGMaxTimeSpanBetweenAliveFiles; // FAST Guardian: max time window between alive file updates
            // The guardian file names and timings above are only relevant when this is true.
            FASTGlobals.FASTGuardian.EnableGuardian = FASTGlobals.FASTSettingsForm.Settings.FGEnableGuardian; // FAST Guardian: when true, FAST Guardian is to be used an will undertake restart and reconnection operations

            // getting platesolve settings (PS)
            FASTGlobals.FASTPlateSolve.PSSearchRadiusPercentage = FASTGlobals.FASTSettingsForm.Settings.PSSearchRadius; // platesolve/Search Radius for catalog stars
            FASTGlobals.FASTPlateSolve.MaxMagnitude = FASTGlobals.FASTSettingsForm.Settings.PSMaxCatalogStarMagnitude; // platesolve/max magnitude to search for in the catalog
            FASTGlobals.FASTPlateSolve.MinMagnitude = FASTGlobals.FASTSettingsForm.Settings.PSMinCatalogStarMagnitude; // platesolve/min magnitude to search for in the catalog
            FASTGlobals.FASTPlateSolve.MaxStars = FASTGlobals.FASTSettingsForm.Settings.PSMaxNumberOfStars; // platesolve/max number of stars to use if found.
            FASTGlobals.FASTPlateSolve.MaxTriangles = FASTGlobals.FASTSettingsForm.Settings.PSMaxNumberOfTriangles; // platesolve/max number of triangles to use if found.
            FASTGlobals.FASTPlateSolve.StarArea = FASTGlobals.FASTSettingsForm.Settings.PSStarArea; // platesolve/star dectection square size in pixels
            FASTGlobals.FASTPlateSolve.Exposure = FASTGlobals.FASTSettingsForm.Settings.PSExposure; // platesolve/exposure for plate solve exposures
            // Binning 3 means each 3x3 block becomes one pixel. For example, a 3000 x 2000 frame
            // becomes 1000 x 666.
            FASTGlobals.FASTPlateSolve.BinningForSlewing = FASTGlobals.FASTSettingsForm.Settings.PSBinning; // when set to 3, when polling is done, the image is binned 3x3 (or by the set value) to reduce bandwidth in the network,and to get all reference stars to be visible in the image.
            FASTGlobals.FASTPlateSolve.PSTrials = FASTGlobals.FASTSettingsForm.Settings.PSAttempts; // number of times FAST will search for refernece to establish the current mount position.
            // Factor applied to both width and height. For example, a 3008 x 3008 frame at factor
            // 2 becomes 1504 x 1504 before solving.
            FASTGlobals.FASTPlateSolve.ResampleOnPlateSolve = FASTGlobals.FASTSettingsForm.Settings.PSImageDownScaling; // when 2, image is downscaled by a factor 2 in width and height before performing platesolve on it.
            FASTGlobals.FASTPlateSolve.QuasiBlindSolve = FASTGlobals.FASTSettingsForm.Settings.PSExtendedSearchOn;  // when this flag is true, the reference stars are searched taking in account only the search radius. Otherwise the search is based on star triplet search based on magnitude in addition to the search radius
            FASTGlobals.FASTPlateSolve.SavePeaks = FASTGlobals.FASTSettingsForm.Settings.PSSavePeaks; // tells FAST whether the peaks found in the star detection are to be saved in the images folders. This applies to all star detections picked up by the FAST.
            FASTGlobals.FASTPlateSolve.DisableSync = FASTGlobals.FASTSettingsForm.Settings.PSDisableSync; // tells fast whether a sync operation is to be performed at the end of the platesolve corrective operation.
            FASTGlobals.FASTPlateSolve.MessageType = FASTGlobals.FASTSettingsForm.Settings.PSMessageType; // platesolve messages will be displayed with this level


            // getting autofocus settings (AF)
            FASTGlobals.FASTAutofocus.VCurveSteps = FASTGlobals.FASTSettingsForm.Settings.AFVCurveSteps; // autofocus/number of steps for each direction (from the final point) in V-Curve measurements. Not valid when using AI based older star detection and focus assessment is used.
            FASTGlobals.FASTAutofocus.StepAmplitude = FASTGlobals.FASTSettingsForm.Settings.AFStepsAmplitude; // autofocus/number of steps between each star area HFD measurement. Used only when AI based HFD measurements are used.

            // using the autofocus conditions of the session for all exposure taken during the session.
            FASTGlobals.FASTAutofocus.InitialExposureDuration = FASTGlobals.FASTSettingsForm.Settings.AFExposureDuration; // autofocus/exposure for acquiring star area

            // Half size, so the full square side is twice this value. For example, 20 gives a 40
            // pixel area.
            FASTGlobals.FASTAutofocus.StarAreaHalfSize = FASTGlobals.FASTSettingsForm.Settings.AFFocusAreaHalfSide; // autofocus/area in pixels around a star with a peak. Used to gather samples of the HFD at each V-curve step
            FASTGlobals.FASTAutofocus.MinStarAreaHalfSize = FASTGlobals.FASTSettingsForm.Settings.AFFocusAreaMinHalfSide; // minimal area in pixels around a star of HFD.
            FASTGlobals.FASTAutofocus.StarDetectionKernelMaxSize = FASTGlobals.FASTSettingsForm.Settings.AFStarArea; // star detection rectangle size
            FASTGlobals.FASTAutofocus.TargetExposure = FASTGlobals.FASTSettingsForm.Settings.AFTargetExposure; // autoforcus/Target brightness for the focus star in ADUs
            FASTGlobals.FASTAutofocus.MaxFlux = FASTGlobals.FASTSettingsForm.Settings.AFMaxFocusStarFlux; // max brigthness allowed for the focus star in ADUs
            FASTGlobals.FASTAutofocus.MinFlux = FASTGlobals.FASTSettingsForm.Settings.AFMinFocusStarFlux; // min brigthness allowed for the focus star in ADUs
            FASTGlobals.FASTAutofocus.TargetExposureTolerance = FASTGlobals.FASTSettingsForm.Settings.AFToleranceOnTargetExposure; // tolerance on brightness of star in ADUs
            FASTGlobals.FASTAutofocus.DeltaHFD = FASTGlobals.FASTSettingsForm.Settings.AFDeltaHFD; // half of the HFD range over which the v curve is to be computed. Used when using AI based starDetection
            FASTGlobals.FASTAutofocus.InitialMagnitudeForFocusStar = FASTGlobals.FASTSettingsForm.Settings.AFInitialMagnitude; // magnitude of the star to use for autofocus. Used during deep sky survey operation.
            FASTGlobals.FASTAutofocus.LinearInterpolation = FASTGlobals.FASTSettingsForm.Settings.AFLinearInterpolation; // when true, FAST computes the best focus point using linear interpolation from the adjacent points around the minimum point
            FASTGlobals.FASTAutofocus.AutoFindFocusStar = FASTGlobals.FASTSettingsForm.Settings.AFAutofindFocusStar; // when true, FAST tries a find the star in the focus area before starting up the autofocus process
            FASTGlobals.FASTAutofocus.AIStarDetection = FASTGlobals.FASTSettingsForm.Settings.AFUseAIForStarDetection; // when true, the star area HFD based v-curve is to be computed using HFD and AI based star detection. Not HFD vs attempt based.
            FASTGlobals.FASTAutofocus.FocusOnField = FASTGlobals.FASTSettingsForm.Settings.AFFocusOnField; // when true, autofocus process detects the areas where the brighter stars are and focuses there.
            FASTGlobals.FASTAutofocus.UseNewHFDRoutine = FASTGlobals.FASTSettingsForm.Settings.AFSwitchToNewHFDRoutine; // when true, the new HFD based v-curve measurements are to be used. If AI not available, FAST reverts back to using attempt based measurements.
            FASTGlobals.FASTAutofocus.HFD = FASTGlobals.FASTSettingsForm.Settings.AFHFDAsMetric; // when true, HFD is used as metric in AI based star level v-curve measurements. Otherwise attempt based
            FASTGlobals.FASTAutofocus.LoadVCurve = FASTGlobals.FASTSettingsForm.Settings.AFLoadVCurve; // when true, attempt based v-curve is loaded from a file rather than being recomputed. FAST does not compute the v-curve in this case.
            FASTGlobals.FASTAutofocus.TakeCheckFrame = FASTGlobals.FASTSettingsForm.Settings.AFTakeConfirmationFrame; // when true, FAST takes confiormation frame after autofocus. If difference in focus score is too high, FAST recomputes autofocus from scratch.
            FASTGlobals.FASTAutofocus.FocusOnFieldMinStars = FASTGlobals.FASTSettingsForm.Settings.AFFocusOnFieldMinStars; // minimal number of stars in field around a star that has not hit bright exposure brightness. Used in focus on field process.
            FASTGlobals.FASTAutofocus.DefocusThreshold = FASTGlobals.FASTSettingsForm.Settings.AFDefocusHFDTarget; // if focus score measured at the v-curve in points are higher than this value in percentage, FAST recomputes autofocus from scratch.
            FASTGlobals.FASTAutofocus.MetricComputationAttempts = FASTGlobals.FASTSettingsForm.Settings.AFMetricCalculationAttempts; // number of times FAST should take an exposure with a star for the HFD to change in absence of AI. The step focuser moves after this operation
            FASTGlobals.FASTAutofocus.MetricComputationAttemptsForVCurve = FASTGlobals.FASTSettingsForm.Settings.AFMetricCalculationAttemptsForVCurve; // number of times to update the metric during Autofocus V-Curve operation.
            FASTGlobals.FASTAutofocus.PolyOrder = FASTGlobals.FASTSettingsForm.Settings.AFPolyFittingOrder; // order (n) of the polinomial to be used for interpolating the v-curve measurement points to find out the best focus candidate
            FASTGlobals.FASTAutofocus.RoIX = FASTGlobals.FASTSettingsForm.Settings.AFROIX; // X coordinate of the top-left corner of the area of interest for autofocus and image exposures when Area mode is within the subframe.
            FASTGlobals.FASTAutofocus.RoIY = FASTGlobals.FASTSettingsForm.Settings.AFROIY; // Y coordinate of the top-left corner of the area of interest for autofocus and image exposures when Area mode is within the subframe.
            // Together with RoIX, RoIY and RoIH this defines the subframe rectangle. Per the
            // setting description, a value of 0 selects the full field-of-view mode.
            FASTGlobals.FASTAutofocus.RoIW = FASTGlobals.FASTSettingsForm.Settings.AFROIW; // width of the area of interest for autofocus and image exposures when Area mode is within the subframe. If 0, subframe is the FOV mode used.
            FASTGlobals.FASTAutofocus.RoIH = FASTGlobals.FASTSettingsForm.Settings.AFROIH; // height of the area of interest for autofocus and image exposures when Area mode is within the subframe. If 0, subframe is the FOV mode used.
            FASTGlobals.FASTAutofocus.FOVPercentage = FASTGlobals.FASTSettingsForm.Settings.AFFOVPercentage;
            FASTGlobals.FASTAutofocus.OutDefocusing = FASTGlobals.FASTSettingsForm.Settings.AFOutDefocusing;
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
            FASTGlobals.FASTAutofocus.OnErrorTriggerAutoFocusStarFindProcedure = FASTGlobals.FASTSettingsForm.Settings.AFOnErrorTriggerAutoFocusStarFindProcedure; // when true, on error autofocus auto find star procedure is applied to find a new focus star and start the autofocus procedure again. Otherwise session is aborted.   
            FASTGlobals.FASTAutofocus.MaxFocusStarDistance = FASTGlobals.FASTSettingsForm.Settings.AFMaxFocusStarDistance;
            FASTGlobals.FASTAutofocus.UseAutoFindStar = FASTGlobals.FASTSettingsForm.Settings.AFUseAutoFindStar;
            FASTGlobals.FASTAutofocus.OnAutofindStarErrorSessionCanGoOn = FASTGlobals.FASTSettingsForm.Settings.AFOnAutofindStarErrorSessionCanGoOn; //when true, error occurring in automatic find star process  are handled by waiting for automatic host to correct the scope during the next session scheduled.
            FASTGlobals.FASTAutofocus.BackToLastDitheredPosition = FASTGlobals.FASTSettingsForm.Settings.AFBackToLastDitheredPosition; // after autofocus session is terminated, telescope is positioned back to its dither position
            FASTGlobals.FASTAutofocus.SaveStarDetectionImage = FASTGlobals.FASTSettingsForm.Settings.AFSaveStarDetectionImage; // if true, autofocus related star detection images are automatically stored based on MaximDL configured fileextension

            // generalSession/AI
            FASTGlobals.NetworkPath = FASTGlobals.FASTSettingsForm.Settings.AIPath; // generalSession/AIPath: AI modules path
            // A single switch for AI use that is held on FASTPlateSolve. The module-level UseAI
            // flags are assigned separately.
            FASTGlobals.FASTPlateSolve.AIOn = FASTGlobals.FASTSettingsForm.Settings.AIEnabled; // generalSession/AI/Enabled: AI overall enablement


            // getting autoguiding settings (AG)
            FASTGlobals.FASTAutoGuiding.Exposure = FASTGlobals.FASTSettingsForm.Settings.AGExposure; // autoguiding/exposure (milliseconds)
            // ExposureBackup keeps the configured exposure apart from Exposure, so the configured
            // value can still be read after Exposure changes during guiding.
            FASTGlobals.FASTAutoGuiding.ExposureBackup = FASTGlobals.FASTSettingsForm.Settings.AGExposure;
            FASTGlobals.FASTAutoGuiding.InitialExposureFactor = FASTGlobals.FASTSettingsForm.Settings.AGExposureFactorForInitialFindStar; // autofocus/exposure factor for initial findstar operation. Used to have a stable frame to work with.
            // Copies from the field assigned on the line above rather than from the settings, so
            // this line must stay below that assignment.
            FASTGlobals.FASTAutoGuiding.InitialExposureFactorBackup = FASTGlobals.FASTAutoGuiding.InitialExposureFactor;
            FASTGlobals.FASTAutoGuiding.CalibrationMinDistance = FASTGlobals.FASTSettingsForm.Settings.AGMinCalibrationDistance; // autoguiding/minimal distance for selecting a guide star
            FASTGlobals.FASTAutoGuiding.CalibrationImpulseDurationMS = FASTGlobals.FASTSettingsForm.Settings.AGCalibrationImpulse; // autoguiding/duration of calibration impulse in milliseconds
            FASTGlobals.FASTAutoGuiding.CalibrationAttempts = FASTGlobals.FASTSettingsForm.Settings.AGCalibrationMaxAttempts; // autoguiding/max number of calibrations performed before aborting guiding operation
            FASTGlobals.FASTAutoGuiding.MinFlux = FASTGlobals.FASTSettingsForm.Settings.AGGuideStarMinFlux; // autoguiding/minimal flux for a star to be selected as guide star
            FASTGlobals.FASTAutoGuiding.MaxFlux = FASTGlobals.FASTSettingsForm.Settings.AGGuideStarMaxFlux; // autoguiding/maximal flux for a star to be selected as guide star
            FASTGlobals.FASTAutoGuiding.MaxStars = FASTGlobals.FASTSettingsForm.Settings.AGMaxNumberOfStars; // max number of star cluster in for peaks in the image to identified as candidate guide stars
            // Reads MaxStars just assigned, so the order of these two lines matters.
            FASTGlobals.FASTAutoGuiding.MaxStarsBackup = FASTGlobals.FASTAutoGuiding.MaxStars;
            FASTGlobals.FASTAutoGuiding.SkipCalibrationInSession = FASTGlobals.FASTSettingsForm.Settings.AGSkipCalibrationInSession; // skip calibration procedure when session is started
            FASTGlobals.FASTAutoGuiding.MaxRAImpulseMS = FASTGlobals.FASTSettingsForm.Settings.AGMaxRAPulse; // max impulse in RA axis allowed for guiding operation
            FASTGlobals.FASTAutoGuiding.MaxDECImpulseMS = FASTGlobals.FASTSettingsForm.Settings.AGMaxDECPulse; // max impulse in DEC axis allowed for guiding operation         
            FASTGlobals.FASTAutoGuiding.CorrectionPercentageRA = FASTGlobals.FASTSettingsForm.Settings.AGRACorrectionPercentage; // what percentage to apply in RA correction, after computing the corrective pulse
            FASTGlobals.FASTAutoGuiding.CorrectionPercentageDEC = FASTGlobals.FASTSettingsForm.Settings.AGDECCorrectionPercentage; // what percentage to apply in DEC correction, after computing the corrective pulse
            // The backup percentages are read straight from the settings, so they match the RA and
            // DEC values above whatever happens to those at run time.
            FASTGlobals.FASTAutoGuiding.CorrectionPercentageRABackup = FASTGlobals.FASTSettingsForm.Settings.AGRACorrectionPercentage;
            FASTGlobals.FASTAutoGuiding.CorrectionPercentageDECBackup = FASTGlobals.FASTSettingsForm.Settings.AGDECCorrectionPercentage;
            FASTGlobals.FASTAutoGuiding.MaxRAForBeingSettled = FASTGlobals.FASTSettingsForm.Settings.AGSettlingOscillationWindow; // max sigma amplitude in RA axis allowed during guiding
            FASTGlobals.FASTAutoGuiding.MinRADeltaForPulse = FASTGlobals.FASTSettingsForm.Settings.AGMinRADistanceForApplyingCorrection; // sets the minimal correction that ought to be applied
            FASTGlobals.FASTAutoGuiding.MinDECDeltaForPulse = FASTGlobals.FASTSettingsForm.Settings.AGMinDECDistanceForApplyingCorrection; // sets the minimal correction that ought to be applied
            FASTGlobals.FASTAutoGuiding.SettlingTime = FASTGlobals.FASTSettingsForm.Settings.AGSettlingDuration; // time in secs for the defined RA and DEC oscillations to settle
            FASTGlobals.FASTAutoGuiding.SettlingTimeout = FASTGlobals.FASTSettingsForm.Settings.AGSettlingTimeout; // timeout after which settling needs to occur to abort guiding and restart it

            //State Machine in FAST Guding RMS Equalization
            FASTGlobals.FASTAutoGuiding.RMSEqualizationEnabled = FASTGlobals.FASTSettingsForm.Settings.AGApplyRMSEqualization;
            FASTGlobals.FASTAutoGuiding.MaxRMSDeltaForStartingEqualization = FASTGlobals.FASTSettingsForm.Settings.AGMaxRADECRMSDifferenceForApplyingEqualization;
            FASTGlobals.FASTAutoGuiding.CorrectionPercentageDECForEqualization = FASTGlobals.FASTSettingsForm.Settings.AGMaxDECEqualizationCorrectionPercentage;
            FASTGlobals.FASTAutoGuiding.CorrectionPercentageRAForEqualization = FASTGlobals.FASTSettingsForm.Settings.AGMaxRAEqualizationCorrectionPercentage;
            FASTGlobals.FASTAutoGuiding.ApplyNoiseReduction = FASTGlobals.FASTSettingsForm.Settings.AGApplyNoiseReduction;
            FASTGlobals.FASTAutoGuiding.ResampleGuiderImage = FASTGlobals.FASTSettingsForm.Settings.AGResampleGuiderImage;
            FASTGlobals.FASTAutoGuiding.SaveGuiderImage = FASTGlobals.FASTSettingsForm.Settings.AGSaveGuiderImage;
            FASTGlobals.FASTAutoGuiding.StarArea = FASTGlobals.FASTSettingsForm.Settings.AGStarArea;
            FASTGlobals.FASTAutoGuiding.UseAI = FASTGlobals.FASTSettingsForm.Settings.AGUseAI;
            FASTGlobals.FASTAutoGuiding.CalibrationFilePath = FASTGlobals.FASTSettingsForm.Settings.AGCalibrationFilePath;
            FASTGlobals.FASTAutoGuiding.MaxErrors = FASTGlobals.FASTSettingsForm.Settings.AGMaxErrors;
            // The indices follow the setting names: AGKrc goes to row r-1, column c-1.
            FASTGlobals.FASTAutoGuiding.BlurMatrix[0, 0] = FASTGlobals.FASTSettingsForm.Settings.AGK11;
            FASTGlobals.FASTAutoGuiding.BlurMatrix[0, 1] = FASTGlobals.FASTSettingsForm.Settings.AGK12;
            FASTGlobals.FASTAutoGuiding.BlurMatrix[0, 2] = FASTGlobals.FASTSettingsForm.Settings.AGK13;
            FASTGlobals.FASTAutoGuiding.BlurMatrix[1, 0] = FASTGlobals.FASTSettingsForm.Settings.AGK21;
            FASTGlobals.FASTAutoGuiding.BlurMatrix[1, 1] = FASTGlobals.FASTSettingsForm.Settings.AGK22;
            FASTGlobals.FASTAutoGuiding.BlurMatrix[1, 2] = FASTGlobals.FASTSettingsForm.Settings.AGK23;
            FASTGlobals.FASTAutoGuiding.BlurMatrix[2, 0] = FASTGlobals.FASTSettingsForm.Settings.AGK31;
            FASTGlobals.FASTAutoGuiding.BlurMatrix[2, 1] = FASTGlobals.FASTSettingsForm.Settings.AGK32;
            FASTGlobals.FASTAutoGuiding.BlurMatrix[2, 2] = FASTGlobals.FASTSettingsForm.Settings.AGK33;
            // The backup is taken only after all nine kernel cells have been filled, so it must
            // stay below the AGK33 assignment. It copies BlurMatrix.Length elements, 9 for the 3x3
            // kernel, so BlurMatrixBackup needs at least that many elements.
            Array.Copy(FASTGlobals.FASTAutoGuiding.BlurMatrix, 0, FASTGlobals.FASTAutoGuiding.BlurMatrixBackup, 0 , FASTGlobals.FASTAutoGuiding.BlurMatrix.Length );

            FASTGlobals.FASTAutoGuiding.PeakDetectionAlgorithm = FASTGlobals.FASTSettingsForm.Settings.AGPeakDetectionAlgoritm;
            FASTGlobals.FASTAutoGuiding.SigmaThreshold = FASTGlobals.FASTSettingsForm.Settings.AGSigmaThreshold;
            FASTGlobals.FASTAutoGuiding.MinClusterSize = FASTGlobals.FASTSettingsForm.Settings.AGMinClusterSize;
            FASTGlobals.FASTAutoGuiding.MaxExposureAllowed = FASTGlobals.FASTSettingsForm.Settings.AGMaxExposureAllowed;
            FASTGlobals.FASTAutoGuiding.MaxStarsAllowed = FASTGlobals.FASTSettingsForm.Settings.AGMaxStarsAllowed;
            FASTGlobals.FASTAutoGuiding.AdaptiveGuidingActive = FASTGlobals.FASTSettingsForm.Settings.AGAdaptiveGuidingActive;
            FASTGlobals.FASTAutoGuiding.MaxSwingingAlerts = FASTGlobals.FASTSettingsForm.Settings.AGMaxSwingingAlerts;
            FASTGlobals.FASTAutoGuiding.DisableCalibrationFlip = FASTGlobals.FASTSettingsForm.Settings.AGDisableCalibrationFlip;
            FASTGlobals.FASTAutoGuiding.ForceCalibrationAfterMeridianFlip = FASTGlobals.FASTSettingsForm.Settings.AGForceCalibrationAfterMeridianFlip;
            FASTGlobals.FASTAutoGuiding.MaxCalibrationStepsForRaisingError = FASTGlobals.FASTSettingsForm.Settings.AGMaxCalibrationStepsForRaisingError;
            FASTGlobals.FASTAutoGuiding.PulseDirectOnCamera = FASTGlobals.FASTSettingsForm.Settings.AGPulseDirectOnCamera;
            // Convert.ToInt16 throws an OverflowException for values outside the Int16 range of
            // -32768 to 32767.
            FASTGlobals.FASTAutoGuiding.Binning = Convert.ToInt16(FASTGlobals.FASTSettingsForm.Settings.AGBinning);

            // This is the last value in the guiding block. Anything that must be included in a
            // guiding backup has to be assigned before its copy is taken.
            FASTGlobals.FASTAutoGuiding.DelayBetweenCorrections = FASTGlobals.FASTSettingsForm.Settings.AGDelayBetweenCorrections;
            //End of State Machine in FAST Guding RMS Equalization

            // Getting Telegram related settings (TG)
            FASTGlobals.FASTTelegram.TelegramChatID = FASTGlobals.FASTSettingsForm.Settings.TGChatID; // chat number established with the chatbot.
            // These three checks are independent, so when more than one flag is set the last true
            // one wins: GUIDERMESSAGES beats CRITICAL, which beats ALLMESSAGES. When none is set,
            // MessagePriority keeps whatever value it already had.
            if (FASTGlobals.FASTSettingsForm.Settings.TGAllMessages) FASTGlobals.FASTTelegram.MessagePriority = FASTGlobals.TelegramMessagePriority.ALLMESSAGES; // settings FASTTelegram message level
            if (FASTGlobals.FASTSettingsForm.Settings.TGCriticalMessagesOnly) FASTGlobals.FASTTelegram.MessagePriority = FASTGlobals.TelegramMessagePriority.CRITICAL; // settings FASTTelegram message level
            if (FASTGlobals.FASTSettingsForm.Settings.TGGuiderMessagesOnly) FASTGlobals.FASTTelegram.MessagePriority = FASTGlobals.TelegramMessagePriority.GUIDERMESSAGES; // settings FASTTelegram message level
            FASTGlobals.FASTTelegram.SendImagePreview = FASTGlobals.FASTSettingsForm.Settings.TGSendImagePreview; // should FAST send telegram during session for monitoring purposes
            FASTGlobals.FASTTelegram.SendScreenshot = FASTGlobals.FASTSettingsForm.Settings.TGSendScreenshot; // should send FAST's UI screenshot .
            // Master switch for messaging. The priority and preview flags set above have no effect
            // on whether messages are allowed at all.
            FASTGlobals.FASTTelegram.CanSendMessages = FASTGlobals.FASTSettingsForm.Settings.TGAllowTelegramMessages; // is FAST allowed to send Telegram messages.

            // getting dithering settings (DT)
            FASTGlobals.FASTDithering.DitheringIsEnabled = FASTGlobals.FASTSettingsForm.Settings.DTEnabled; // enable dithering
            // The shift is in arcseconds, so the size of the move in pixels depends on the
            // Resolution value computed above.
            FASTGlobals.FASTDithering.ArcSecShift = FASTGlobals.FASTSettingsForm.Settings.DTArcsecShift; // how much to dither in arcsec
            FASTGlobals.FASTDithering.DitheringPattern = FASTGlobals.FASTSettingsForm.Settings.DTPattern; // the dithering pattern performed by FAST 

            // getting main filter settings
            foreach (DataGridViewRow dgvRow in FASTGlobals.DgvFilterMapping.Rows)
            {
                // The comparison is an exact, case-sensitive string match against the second
                // column. The loop stops at the first matching row, so with duplicate names the
                // earliest row wins. When no row matches, Mainfilter is left unchanged.
                if (dgvRow.Cells[1].Value?.ToString() == FASTGlobals.FASTSettingsForm.Settings.GSMainFilter)
                {
                    // Mainfilter stores the row position in the filter grid, not the filter name,
                    // so reordering the grid rows changes which filter it points at.
                    FASTGlobals.FASTAutofocus.Mainfilter = FASTGlobals.DgvFilterMapping.Rows.IndexOf(dgvRow);
                    break;
                }
            }
            // RDA settings
            FASTGlobals.RDA.CheckIfRDARestartIsRequired = FASTGlobals.FASTSettingsForm.Settings.RDACheckIfRDARestartIsRequired;
            FASTGlobals.RDA.RDAPath = FASTGlobals.FASTSettingsForm.Settings.RDAPath;
            FASTGlobals.RDA.RDAProcessName = FASTGlobals.FASTSettingsForm.Settings.RDAProcessName;

            // Client/Server Communications settings
            FASTGlobals.FASTCommunications.ListeningPort = FASTGlobals.FASTSettingsForm.Settings.CSListeningPort;
            FASTGlobals.FASTCommunications.ConnectingPort = FASTGlobals.FASTSettingsForm.Settings.CSConnectingPort;
            FASTGlobals.FASTCommunications.ServerAddress = FASTGlobals.FASTSettingsForm.Settings.CSServerAddress;
            FASTGlobals.FASTCommunications.AllowSendLogToClient = FASTGlobals.FASTSettingsForm.Settings.CSAllowSendLogToClient;
            FASTGlobals.FASTCommunications.AllowSendActionsToClient = FASTGlobals.FASTSettingsForm.Settings.CSAllowSendActionsToClient;

            // Polling frequencies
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
            FASTGlobals.FASTPollingFrequencies.CheckIfRDARestartIsRequired = FASTGlobals.FASTSettingsForm.Settings.PFCheckIfRDARestartIsRequired;
            FASTGlobals.FASTPollingFrequencies.CheckForRemoteActions = FASTGlobals.FASTSettingsForm.Settings.PFCheckForRemoteActions;
            FASTGlobals.FASTPollingFrequencies.CheckConnectionToClientStatus = FASTGlobals.FASTSettingsForm.Settings.PFCheckConnectionToClientStatus;
            FASTGlobals.FASTPollingFrequencies.CheckForSleepTime = FASTGlobals.FASTSettingsForm.Settings.PFCheckForSleepTime;
            FASTGlobals.FASTPollingFrequencies.GetFocuserTemperature = FASTGlobals.FASTSettingsForm.Settings.PFGetFocuserTemperature;
            FASTGlobals.FASTPollingFrequencies.CheckIfSessionReschedulingIsNeeded = FASTGlobals.FASTSettingsForm.Settings.PFCheckIfSessionReschedulingIsNeeded;
            FASTGlobals.FASTPollingFrequencies.RetrieveCurrentFOVSurveyImage = FASTGlobals.FASTSettingsForm.Settings.PFRetrieveCurrentFOVSurveyImage;
            FASTGlobals.FASTPollingFrequencies.RealTimeFOVProgressBarHandler = FASTGlobals.FASTSettingsForm.Settings.PFRealTimeFOVProgressBarHandler;
            FASTGlobals.FASTPollingFrequencies.TemperatureProgressBarHandler = FASTGlobals.FASTSettingsForm.Settings.PFTemperatureProgressBarHandler;
            // Spaces before '=' here and on the next line are cosmetic only.
            FASTGlobals.FASTPollingFrequencies.PerformSessionKill= FASTGlobals.FASTSettingsForm.Settings.PFPerformSessionKill;
            FASTGlobals.FASTPollingFrequencies.WaitTimeForConnectionToDevices= FASTGlobals.FASTSettingsForm.Settings.PFWaitTimeForConnectionToDevices;
        }
    }
}
