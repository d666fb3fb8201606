/*
 * Builds the object behind the settings editor from the live configuration: setSettings first
 * rebuilds the list of filter names from the filter mapping grid and replaces the editor's
 * settings object, then copies one runtime field after another from the shared FASTGlobals objects
 * into matching properties. The grid property names often differ from the names of their source
 * fields, so each line here is the only record of which field feeds which entry. The main filter
 * name is found by using the autofocus Mainfilter value as a row index into the same mapping grid,
 * falling back to "0" when the grid has no rows. The property grid is bound to the settings object
 * partway through, before the RDA, communications and polling values are copied, so those are
 * written to the already bound object. Only the opening block is guarded, so the settings form,
 * the mapping grid and every FASTGlobals object must already exist.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using MACTrackBarLib;
using System.Management;
using System.Net.Sockets;
using System.Xml.Serialization;
using Ookii.Dialogs.WinForms;
using FASTTools;
using Microsoft.WindowsAPICodePack.Taskbar;
using ProgressBars;
using ASCOM;
using ProgressBars.Basic;
using Newtonsoft.Json;
using Telegram.Bot;
using Telegram.Bot.Types;
using static ProgressBars.Basic.ProgressBar;
using Recognition;

namespace FAST
{
    public partial class FASTMain : System.Windows.Forms.Form
    {
        /// <summary>
        /// Copies every current runtime value from the FASTGlobals objects into a fresh settings
        /// object, so the settings editor grid shows the live state rather than values loaded
        /// earlier. It only reads runtime state and never writes back to it.
        /// </summary>
        private void setSettings()
        {
			// Only the filter list rebuild and the creation of the new settings object sit inside
			// the try. If either throws, for example when the mapping grid is null, the empty
			// catch discards the exception and the copying below then writes into whatever
			// Settings object the form already held. A throw partway through the loop leaves
			// AvailableFilters holding the names added before it.
			try
			{
				// The list is rebuilt from scratch on each call, so filters removed from the
				// mapping grid do not linger in it.
				FASTSettings.AvailableFilters = new List<string>();
				// Rows are read in grid order, so the list keeps that order. A row whose column 1
				// is empty is skipped. A name found in two rows is added twice, since List keeps
				// duplicates. ToString turns any cell value into text, so a cell holding the
				// number 2 adds "2".
				foreach(DataGridViewRow dr in FASTGlobals.DgvFilterMapping.Rows)
				{
					// The filter name is taken from column index 1 of each mapping row, the same
					// column later read for the main filter, so the two stay consistent.
					if (dr.Cells[1].Value != null) FASTSettings.AvailableFilters.Add( dr.Cells[1].Value.ToString());
				}
                // A new SettingsClass is created on every call, so values from an earlier call are
                // not carried over; any value not assigned below keeps the SettingsClass default.
                FASTGlobals.FASTSettingsForm.Settings = new FASTSettings.SettingsClass();
            }
			catch{}

            // optics
            FASTGlobals.FASTSettingsForm.Settings.OPFocalLength = FASTGlobals.FASTOptics.FocalLength;
            // Every assignment from here on is outside the try. If one of the FASTGlobals objects
            // is null, a NullReferenceException leaves the method at that line, so properties
            // before it are filled and those after it keep whatever the object already had. Each
            // line copies the value as it is now, and a later runtime change shows in the editor
            // only after this method runs again.
            FASTGlobals.FASTSettingsForm.Settings.OPCameraPixelSize = FASTGlobals.FASTOptics.PixelSize;
            FASTGlobals.FASTSettingsForm.Settings.OPPositionAngle = FASTGlobals.FASTOptics.PositionAngle;
            // The sensor size comes from the plain Width and Height fields of FASTOptics, so a
            // search for a field named like OPSensorWidth will not find the source.
            FASTGlobals.FASTSettingsForm.Settings.OPSensorWidth = FASTGlobals.FASTOptics.Width;
            FASTGlobals.FASTSettingsForm.Settings.OPSensorHeight = FASTGlobals.FASTOptics.Height;
            // The source is spelled CoolerTimeout and the grid property OPCoolerTimeOut, so a
            // case-sensitive search for one name misses the other.
            FASTGlobals.FASTSettingsForm.Settings.OPCoolerTimeOut = FASTGlobals.FASTOptics.CoolerTimeout;
            // The RA altitude limit lives directly on FASTGlobals rather than on the optics
            // object, but it is grouped with the optics settings in the grid.
            FASTGlobals.FASTSettingsForm.Settings.OPAltitudeLimitForRAAxis = FASTGlobals.RAAltitudeLimit;
            // No line in this method converts its value except the two ToString calls, so each
            // settings property must have a type that the source value converts to implicitly.
            // Changing a source field's type breaks the matching line here at compile time.
            FASTGlobals.FASTSettingsForm.Settings.OPOAG = FASTGlobals.FASTOptics.OAG;
            // The three warm-up values, cooler usage for the end check, temperature step and wait
            // between steps, are copied as a group and are never checked against each other here.
            FASTGlobals.FASTSettingsForm.Settings.OPCoolerUsageForWarmUpEndCheck = FASTGlobals.FASTOptics.CoolerUsageForWarmUpEndCheck;
            FASTGlobals.FASTSettingsForm.Settings.OPWarmUpTempStep = FASTGlobals.FASTOptics.WarmUpTempStep;
            FASTGlobals.FASTSettingsForm.Settings.OPWarmUpWaitTimeBetweenSteps = FASTGlobals.FASTOptics.WarmUpWaitTimeBetweenSteps;
            // The guider pixel size and guide-scope focal length are read from FASTOptics, not
            // from the autoguiding object further down, so moving where guider optics are stored
            // means changing these two lines as well.
            FASTGlobals.FASTSettingsForm.Settings.OPGuiderPixelSize = FASTGlobals.FASTOptics.GuiderPixelSize;
            FASTGlobals.FASTSettingsForm.Settings.OPGuideScopeFocalLength = FASTGlobals.FASTOptics.GuideScopeFocalLength;

            // PHD2
            FASTGlobals.FASTSettingsForm.Settings.PHD2SettlingOscillationWindow = FASTGlobals.PHD2.PixelsForSettling;
            // The settling settings come from fields with different names: PixelsForSettling above
            // feeds the oscillation window, and TimeForBeingSettled two lines down feeds the
            // settling duration.
            FASTGlobals.FASTSettingsForm.Settings.PHD2SettlingTimeout = FASTGlobals.PHD2.SettlingTimeout;
			FASTGlobals.FASTSettingsForm.Settings.PHD2MaxFindStarAttempts = FASTGlobals.PHD2.MaxFindStarAttempts;
            FASTGlobals.FASTSettingsForm.Settings.PHD2SettlingDuration = FASTGlobals.PHD2.TimeForBeingSettled;
            // DistanceForNotification supplies the oscillation threshold that the grid shows for
            // notification.
            FASTGlobals.FASTSettingsForm.Settings.PHD2OscillationThresholdForNotification = FASTGlobals.PHD2.DistanceForNotification;
            // The PHD2 folder is copied as a plain string, and this method does not check that the
            // path exists.
            FASTGlobals.FASTSettingsForm.Settings.PHD2Path = FASTGlobals.PHD2.PHD2Folder;
            // The flux pair is written upper first from MaxFlux, then lower from MinFlux. Nothing
            // here checks that MinFlux is below MaxFlux, so the editor shows whatever pair the
            // runtime object holds.
            FASTGlobals.FASTSettingsForm.Settings.PHD2UpperGuideStarFluxValue = FASTGlobals.PHD2.MaxFlux;
            FASTGlobals.FASTSettingsForm.Settings.PHD2LowerGuideStarFluxValue = FASTGlobals.PHD2.MinFlux;
            // FASTIsOrchestrated feeds PHD2IsOrchestratedByFAST, so the two names differ in word
            // order.
            FASTGlobals.FASTSettingsForm.Settings.PHD2IsOrchestratedByFAST = FASTGlobals.PHD2.FASTIsOrchestrated;
            FASTGlobals.FASTSettingsForm.Settings.PHD2MaxStarLostEvents = FASTGlobals.PHD2.MaxStarLostEvents;
            FASTGlobals.FASTSettingsForm.Settings.PHD2StarArea = FASTGlobals.PHD2.StarArea;
            // PHD2SaveGuiderImage is fed by the PHD2 object's SavePeaks. The plate solve object
            // has its own SavePeaks, copied to PSSavePeaks further down, and the two are
            // independent.
            FASTGlobals.FASTSettingsForm.Settings.PHD2SaveGuiderImage = FASTGlobals.PHD2.SavePeaks;
            // This AI flag is specific to PHD2 and is independent of AGUseAI in the autoguiding
            // section and of AIEnabled, which is read from the plate solve object.
            FASTGlobals.FASTSettingsForm.Settings.PHD2UseAI = FASTGlobals.PHD2.UseAI;
            FASTGlobals.FASTSettingsForm.Settings.PHD2ClearCalibrationAfterMeridianFlip = FASTGlobals.PHD2.ClearCalibrationAfterMeridianFlip;
            FASTGlobals.FASTSettingsForm.Settings.PHD2AllowFASTToSelectGuideStar = FASTGlobals.PHD2.AllowFASTToSelectGuideStar;
            FASTGlobals.FASTSettingsForm.Settings.PHD2ClearCalibrationAtSessionStart = FASTGlobals.PHD2.ClearCalibrationAtSessionStart;
            // The exposure is stored as text, so the grid shows and edits it as a string rather
            // than a number.
            FASTGlobals.FASTSettingsForm.Settings.PHD2Exposure = FASTGlobals.PHD2.Exposure.ToString();
            // The profile identifier is copied as is, with no lookup against PHD2 profiles.
            FASTGlobals.FASTSettingsForm.Settings.PHD2ProfileID = FASTGlobals.PHD2.ProfileID;
            // Dithering activation for PHD2 is a separate field from DitheringIsEnabled in the
            // dithering section below, so the editor can show the two with different values.
            FASTGlobals.FASTSettingsForm.Settings.PHD2ActivateDithering = FASTGlobals.PHD2.ActivateDithering;

            //General Settings
            FASTGlobals.FASTSettingsForm.Settings.GSWaitForMeridianFlip = FASTGlobals.FASTSession.StopSessionWaitingForMeridianFlip;
            // GSAnalyzeImage is fed by FramingQualityCheck on the session object.
            FASTGlobals.FASTSettingsForm.Settings.GSAnalyzeImage = FASTGlobals.FASTSession.FramingQualityCheck;
            // Park-on-close is kept on the optics object but shown under general settings.
            FASTGlobals.FASTSettingsForm.Settings.GSParkingOnClosing = FASTGlobals.FASTOptics.ParkAtClose;
            FASTGlobals.FASTSettingsForm.Settings.GSDisconnectOnAbort = FASTGlobals.FASTSession.OnAbortDisconnect;
            // This wait time is the partner of GSWaitForMeridianFlip, which is fed by
            // StopSessionWaitingForMeridianFlip. Both come from FASTSession but are copied as
            // separate, unrelated values.
            FASTGlobals.FASTSettingsForm.Settings.GSWaitTimeForMeridianFlip = FASTGlobals.FASTSession.WaitTimeForMeridianFlip;
            // The search radius is the only value taken from FASTCatalogues, where it is stored as
            // HIPRadiusRestriction.
            FASTGlobals.FASTSettingsForm.Settings.GSHIPSearchRadius = FASTGlobals.FASTCatalogues.HIPRadiusRestriction;
            // Slewing attempts come from SlewingTrials on the plate solve object. PSAttempts
            // further down comes from PSTrials, a different count on the same object.
            FASTGlobals.FASTSettingsForm.Settings.GSSlewingAttempts = FASTGlobals.FASTPlateSolve.SlewingTrials;
            // The proximity tolerance is kept directly on FASTGlobals, not on the plate solve
            // object.
            FASTGlobals.FASTSettingsForm.Settings.GSTargetProximityTolerance = FASTGlobals.TargetProximityPixelTolerance;
            // The V-curve path comes from the autofocus object although it appears under general
            // settings.
            FASTGlobals.FASTSettingsForm.Settings.GSVCurvePath = FASTGlobals.FASTAutofocus.VCurvePath;
            FASTGlobals.FASTSettingsForm.Settings.GSHangTimeOut = FASTGlobals.FASTSession.HangTimeout;
            // The trace switch is the only value read from FASTTrace.
            FASTGlobals.FASTSettingsForm.Settings.GSWriteTraceFile = FASTGlobals.FASTTrace.WriteTraceFile;
            // GSUseASCOM is fed by IsASCOMCamera on the optics object, not by a session field.
            FASTGlobals.FASTSettingsForm.Settings.GSUseASCOM = FASTGlobals.FASTOptics.IsASCOMCamera;
            // NoFilterWheel is copied only as a flag. The main filter further down is still read
            // from the mapping grid whatever this flag holds.
            FASTGlobals.FASTSettingsForm.Settings.GSNoFilterWheel = FASTGlobals.FASTSession.NoFilterWheel;
            FASTGlobals.FASTSettingsForm.Settings.GSComputeADU = FASTGlobals.FASTOptics.ComputeADU;
            FASTGlobals.FASTSettingsForm.Settings.GSNoFocuser = FASTGlobals.FASTSession.NoFocuser;
            FASTGlobals.FASTSettingsForm.Settings.GSFocusMax = FASTGlobals.FASTSession.UseFocusMax;
            // The autoguiding switch is read from FASTGuidingOn on the autoguiding object, while
            // the autofocus switch on the next line is read from the session.
            FASTGlobals.FASTSettingsForm.Settings.GSFASTAutoguiding = FASTGlobals.FASTAutoGuiding.FASTGuidingOn;
            FASTGlobals.FASTSettingsForm.Settings.GSFASTAutofocus = FASTGlobals.FASTSession.UseFASTAutofocus;
            // These two plate-solve behaviours are shown under general settings but both come from
            // FASTPlateSolve.
            FASTGlobals.FASTSettingsForm.Settings.GSPlateSolveOnSlew = FASTGlobals.FASTPlateSolve.PlateSolveOnSlew;
            FASTGlobals.FASTSettingsForm.Settings.GSMainFilterOverride = FASTGlobals.FASTPlateSolve.OverrideMainFilterWithCurrentFilter;
            FASTGlobals.FASTSettingsForm.Settings.GSIdleTimeAfterMeridianFlip = FASTGlobals.FASTSession.IdleTimeAfterMeridianFlip;
            FASTGlobals.FASTSettingsForm.Settings.GSEnableRemoteActions = FASTGlobals.FASTSession.EnableRemoteActions;
            FASTGlobals.FASTSettingsForm.Settings.GSEnableFocusPointRecalculation = FASTGlobals.FASTSession.EnableFocusPointRecalculation;
            // The rescheduling settings are spread over three session fields, the enable flag, the
            // wait time and the maximum attempts, with the sound flag from FASTGlobals placed
            // between them.
            FASTGlobals.FASTSettingsForm.Settings.GSEnableSessionReschedulingOnAbort = FASTGlobals.FASTSession.EnableSessionReschedulingOnAbort;
            FASTGlobals.FASTSettingsForm.Settings.GSOnAbortWaitTimeForNewScheduling = FASTGlobals.FASTSession.OnAbortWaitTimeForNewScheduling;
            FASTGlobals.FASTSettingsForm.Settings.GSCanPlaySounds = FASTGlobals.CanPlaySounds;
            FASTGlobals.FASTSettingsForm.Settings.GSMaxReschedulingAttempts = FASTGlobals.FASTSession.MaxReschedulingAttempts;
            // These last two general settings are read from FASTOptics, not from the session
            // object like most of this section.
            FASTGlobals.FASTSettingsForm.Settings.GSInterfaceMaximDL = FASTGlobals.FASTOptics.InterfaceMaximDL;
            FASTGlobals.FASTSettingsForm.Settings.GSIgnoreMeridianFlipChecks = FASTGlobals.FASTOptics.IgnoreMeridianFlipChecks;

            // FAST Guardian
            FASTGlobals.FASTSettingsForm.Settings.FGSessionIsActiveFilename = FASTGlobals.FASTGuardian.SessionIsActiveFilename;
            // The guardian file names are copied as plain strings, and this method does not create
            // or check those files.
            FASTGlobals.FASTSettingsForm.Settings.FGFASTMustBeRestartedFilename = FASTGlobals.FASTGuardian.FASTMustBeRestartedFilename;
            FASTGlobals.FASTSettingsForm.Settings.FGFASTAliveFilename = FASTGlobals.FASTGuardian.FASTAliveFilename;
            // The polling frequency and the maximum span between alive files are copied as numbers
            // with no check that one fits inside the other.
            FASTGlobals.FASTSettingsForm.Settings.FGPollingFrequency = FASTGlobals.FASTGuardian.PollingFrequency;
            FASTGlobals.FASTSettingsForm.Settings.FGMaxTimeSpanBetweenAliveFiles = FASTGlobals.FASTGuardian.MaxTimeSpanBetweenAliveFiles;
            // EnableGuardian is copied last in its section. The file name and timing values above
            // are filled in whether the guardian is enabled or not.
            FASTGlobals.FASTSettingsForm.Settings.FGEnableGuardian = FASTGlobals.FASTGuardian.EnableGuardian;

            // PlateSolve
            FASTGlobals.FASTSettingsForm.Settings.PSSearchRadius = FASTGlobals.FASTPlateSolve.PSSearchRadiusPercentage;
            // The magnitude pair is written max first, then min, and their order is never checked
            // here.
            FASTGlobals.FASTSettingsForm.Settings.PSMaxCatalogStarMagnitude = FASTGlobals.FASTPlateSolve.MaxMagnitude;
            FASTGlobals.FASTSettingsForm.Settings.PSMinCatalogStarMagnitude = FASTGlobals.FASTPlateSolve.MinMagnitude;
            FASTGlobals.FASTSettingsForm.Settings.PSMaxNumberOfStars = FASTGlobals.FASTPlateSolve.MaxStars;
            FASTGlobals.FASTSettingsForm.Settings.PSMaxNumberOfTriangles = FASTGlobals.FASTPlateSolve.MaxTriangles;
            FASTGlobals.FASTSettingsForm.Settings.PSStarArea = FASTGlobals.FASTPlateSolve.StarArea;
            // The exposure is copied with no conversion, unlike the PHD2 exposure above.
            FASTGlobals.FASTSettingsForm.Settings.PSExposure = FASTGlobals.FASTPlateSolve.Exposure;
            // Binning for plate solving comes from BinningForSlewing and keeps its own type, while
            // the autoguiding binning below is turned into a string.
            FASTGlobals.FASTSettingsForm.Settings.PSBinning = FASTGlobals.FASTPlateSolve.BinningForSlewing;
            FASTGlobals.FASTSettingsForm.Settings.PSAttempts = FASTGlobals.FASTPlateSolve.PSTrials;
            // ResampleOnPlateSolve feeds PSImageDownScaling, and QuasiBlindSolve on the next line
            // feeds PSExtendedSearchOn.
            FASTGlobals.FASTSettingsForm.Settings.PSImageDownScaling = FASTGlobals.FASTPlateSolve.ResampleOnPlateSolve;
            FASTGlobals.FASTSettingsForm.Settings.PSExtendedSearchOn = FASTGlobals.FASTPlateSolve.QuasiBlindSolve;
            FASTGlobals.FASTSettingsForm.Settings.PSSavePeaks = FASTGlobals.FASTPlateSolve.SavePeaks;
            FASTGlobals.FASTSettingsForm.Settings.PSDisableSync = FASTGlobals.FASTPlateSolve.DisableSync;
            // The plate solve message type is independent of the autofocus message type copied
            // later as AFMessageType.
            FASTGlobals.FASTSettingsForm.Settings.PSMessageType = FASTGlobals.FASTPlateSolve.MessageType;

            // Autofocus
            FASTGlobals.FASTSettingsForm.Settings.AFVCurveSteps = FASTGlobals.FASTAutofocus.VCurveSteps;
            FASTGlobals.FASTSettingsForm.Settings.AFStepsAmplitude = FASTGlobals.FASTAutofocus.StepAmplitude;
            // InitialExposureDuration feeds AFExposureDuration, while TargetExposure a few lines
            // down feeds a separate property.
            FASTGlobals.FASTSettingsForm.Settings.AFExposureDuration = FASTGlobals.FASTAutofocus.InitialExposureDuration;
            // The half-size pair StarAreaHalfSize and MinStarAreaHalfSize feeds the focus area
            // half-side properties. The next line feeds AFStarArea from
            // StarDetectionKernelMaxSize, not from a field named StarArea.
            FASTGlobals.FASTSettingsForm.Settings.AFFocusAreaHalfSide = FASTGlobals.FASTAutofocus.StarAreaHalfSize;
            FASTGlobals.FASTSettingsForm.Settings.AFFocusAreaMinHalfSide = FASTGlobals.FASTAutofocus.MinStarAreaHalfSize;
            FASTGlobals.FASTSettingsForm.Settings.AFStarArea = FASTGlobals.FASTAutofocus.StarDetectionKernelMaxSize;
            FASTGlobals.FASTSettingsForm.Settings.AFTargetExposure = FASTGlobals.FASTAutofocus.TargetExposure;
            // The flux pair is written max first, then min, with no order check.
            FASTGlobals.FASTSettingsForm.Settings.AFMaxFocusStarFlux = FASTGlobals.FASTAutofocus.MaxFlux;
            FASTGlobals.FASTSettingsForm.Settings.AFMinFocusStarFlux = FASTGlobals.FASTAutofocus.MinFlux;
            FASTGlobals.FASTSettingsForm.Settings.AFToleranceOnTargetExposure = FASTGlobals.FASTAutofocus.TargetExposureTolerance;
            FASTGlobals.FASTSettingsForm.Settings.AFDeltaHFD = FASTGlobals.FASTAutofocus.DeltaHFD;
            FASTGlobals.FASTSettingsForm.Settings.AFInitialMagnitude = FASTGlobals.FASTAutofocus.InitialMagnitudeForFocusStar;
            FASTGlobals.FASTSettingsForm.Settings.AFLinearInterpolation = FASTGlobals.FASTAutofocus.LinearInterpolation;
            // AutoFindFocusStar feeds AFAutofindFocusStar. UseAutoFindStar further down feeds a
            // separate property, AFUseAutoFindStar, so there are two independent auto-find flags.
            FASTGlobals.FASTSettingsForm.Settings.AFAutofindFocusStar = FASTGlobals.FASTAutofocus.AutoFindFocusStar;
            FASTGlobals.FASTSettingsForm.Settings.AFUseAIForStarDetection = FASTGlobals.FASTAutofocus.AIStarDetection;
            FASTGlobals.FASTSettingsForm.Settings.AFFocusOnField = FASTGlobals.FASTAutofocus.FocusOnField;
            FASTGlobals.FASTSettingsForm.Settings.AFSwitchToNewHFDRoutine = FASTGlobals.FASTAutofocus.UseNewHFDRoutine;
            // The HFD field feeds AFHFDAsMetric, and TakeCheckFrame two lines down feeds
            // AFTakeConfirmationFrame.
            FASTGlobals.FASTSettingsForm.Settings.AFHFDAsMetric = FASTGlobals.FASTAutofocus.HFD;
            FASTGlobals.FASTSettingsForm.Settings.AFLoadVCurve = FASTGlobals.FASTAutofocus.LoadVCurve;
            FASTGlobals.FASTSettingsForm.Settings.AFTakeConfirmationFrame = FASTGlobals.FASTAutofocus.TakeCheckFrame;
            FASTGlobals.FASTSettingsForm.Settings.AFFocusOnFieldMinStars = FASTGlobals.FASTAutofocus.FocusOnFieldMinStars;
            // DefocusThreshold feeds AFDefocusHFDTarget.
            FASTGlobals.FASTSettingsForm.Settings.AFDefocusHFDTarget = FASTGlobals.FASTAutofocus.DefocusThreshold;
            // There are two attempt counts, one for normal metric computation and one used for the
            // V-curve, and each is copied from its own field.
            FASTGlobals.FASTSettingsForm.Settings.AFMetricCalculationAttempts = FASTGlobals.FASTAutofocus.MetricComputationAttempts;
            FASTGlobals.FASTSettingsForm.Settings.AFMetricCalculationAttemptsForVCurve = FASTGlobals.FASTAutofocus.MetricComputationAttemptsForVCurve;
            FASTGlobals.FASTSettingsForm.Settings.AFPolyFittingOrder = FASTGlobals.FASTAutofocus.PolyOrder;
            FASTGlobals.FASTSettingsForm.Settings.AFDisableRoIAutoCalculation = FASTGlobals.FASTAutofocus.DisableRoIAutoCalculation;
            // The four RoI values are always copied, even when DisableRoIAutoCalculation is false,
            // because this method does not read that flag to decide what to copy.
            FASTGlobals.FASTSettingsForm.Settings.AFROIX = FASTGlobals.FASTAutofocus.RoIX;
            FASTGlobals.FASTSettingsForm.Settings.AFROIY = FASTGlobals.FASTAutofocus.RoIY;
            FASTGlobals.FASTSettingsForm.Settings.AFROIW = FASTGlobals.FASTAutofocus.RoIW;
            FASTGlobals.FASTSettingsForm.Settings.AFROIH = FASTGlobals.FASTAutofocus.RoIH;
            FASTGlobals.FASTSettingsForm.Settings.AFFOVPercentage = FASTGlobals.FASTAutofocus.FOVPercentage;
            FASTGlobals.FASTSettingsForm.Settings.AFOutDefocusing = FASTGlobals.FASTAutofocus.OutDefocusing;
            // The allowed target-exposure range is written max first, then min, and is not checked
            // against TargetExposure above.
            FASTGlobals.FASTSettingsForm.Settings.AFMaxTargetExposureAllowed = FASTGlobals.FASTAutofocus.MaxTargetExposureAllowed;
            FASTGlobals.FASTSettingsForm.Settings.AFMinTargetExposureAllowed = FASTGlobals.FASTAutofocus.MinTargetExposureAllowed;
            FASTGlobals.FASTSettingsForm.Settings.AFMaxAutofocusAttempts = FASTGlobals.FASTAutofocus.MaxAutofocusAttempts;
            FASTGlobals.FASTSettingsForm.Settings.AFCheckForAdditionalStarsInFocusArea = FASTGlobals.FASTAutofocus.CheckForAdditionalStarsInFocusArea;
            FASTGlobals.FASTSettingsForm.Settings.AFMaxHFDForRunningAutofocusAgain = FASTGlobals.FASTAutofocus.MaxHFDForRunningAutofocusAgain;
            FASTGlobals.FASTSettingsForm.Settings.AFMessageType = FASTGlobals.FASTAutofocus.MessageType;
            FASTGlobals.FASTSettingsForm.Settings.AFCorrectionFactor = FASTGlobals.FASTAutofocus.CorrectionFactor;
            FASTGlobals.FASTSettingsForm.Settings.AFGaussianFitForStarAreaDetection = FASTGlobals.FASTAutofocus.GaussianFitForStarAreaDetection;
            FASTGlobals.FASTSettingsForm.Settings.AFWeightedIntensityForHFDCalculation = FASTGlobals.FASTAutofocus.WeightedIntensityForHFDCalculation;
            // The two manual focus positions are copied as is, with no check that near and
            // out-of-focus differ.
            FASTGlobals.FASTSettingsForm.Settings.AFManualNearFocus = FASTGlobals.FASTAutofocus.ManualNearFocus;
            FASTGlobals.FASTSettingsForm.Settings.AFManualOutOfFocus = FASTGlobals.FASTAutofocus.ManualOutOfFocus;
            FASTGlobals.FASTSettingsForm.Settings.AFOnErrorTriggerAutoFocusStarFindProcedure = FASTGlobals.FASTAutofocus.OnErrorTriggerAutoFocusStarFindProcedure;
            FASTGlobals.FASTSettingsForm.Settings.AFMaxFocusStarDistance = FASTGlobals.FASTAutofocus.MaxFocusStarDistance;
            FASTGlobals.FASTSettingsForm.Settings.AFUseAutoFindStar = FASTGlobals.FASTAutofocus.UseAutoFindStar;
            FASTGlobals.FASTSettingsForm.Settings.AFOnAutofindStarErrorSessionCanGoOn = FASTGlobals.FASTAutofocus.OnAutofindStarErrorSessionCanGoOn;
            FASTGlobals.FASTSettingsForm.Settings.AFBackToLastDitheredPosition = FASTGlobals.FASTAutofocus.BackToLastDitheredPosition;

            // AI
            FASTGlobals.FASTSettingsForm.Settings.AIPath = FASTGlobals.NetworkPath;
            // The AI switch is read from the plate solve object only, so it is a single flag for
            // the whole AI section.
            FASTGlobals.FASTSettingsForm.Settings.AIEnabled = FASTGlobals.FASTPlateSolve.AIOn;

            // AUTOGUIDING
            FASTGlobals.FASTSettingsForm.Settings.AGExposure = FASTGlobals.FASTAutoGuiding.Exposure;
            FASTGlobals.FASTSettingsForm.Settings.AGExposureFactorForInitialFindStar = FASTGlobals.FASTAutoGuiding.InitialExposureFactor;
            // Calibration takes three values: minimum distance, impulse length and attempts. The
            // impulse field carries an MS suffix that the grid property does not.
            FASTGlobals.FASTSettingsForm.Settings.AGMinCalibrationDistance = FASTGlobals.FASTAutoGuiding.CalibrationMinDistance;
            FASTGlobals.FASTSettingsForm.Settings.AGCalibrationImpulse = FASTGlobals.FASTAutoGuiding.CalibrationImpulseDurationMS;
            FASTGlobals.FASTSettingsForm.Settings.AGCalibrationMaxAttempts = FASTGlobals.FASTAutoGuiding.CalibrationAttempts;
            // Here the flux pair is written min first, then max, the reverse of the PHD2 and
            // autofocus sections.
            FASTGlobals.FASTSettingsForm.Settings.AGGuideStarMinFlux = FASTGlobals.FASTAutoGuiding.MinFlux;
            FASTGlobals.FASTSettingsForm.Settings.AGGuideStarMaxFlux = FASTGlobals.FASTAutoGuiding.MaxFlux;
            // MaxStars feeds AGMaxNumberOfStars. MaxStarsAllowed further down is a separate field
            // feeding AGMaxStarsAllowed.
            FASTGlobals.FASTSettingsForm.Settings.AGMaxNumberOfStars = FASTGlobals.FASTAutoGuiding.MaxStars;
            FASTGlobals.FASTSettingsForm.Settings.AGSkipCalibrationInSession = FASTGlobals.FASTAutoGuiding.SkipCalibrationInSession;
            // The maximum pulse lengths come from the MaxRAImpulseMS and MaxDECImpulseMS fields.
            FASTGlobals.FASTSettingsForm.Settings.AGMaxRAPulse = FASTGlobals.FASTAutoGuiding.MaxRAImpulseMS;
            FASTGlobals.FASTSettingsForm.Settings.AGMaxDECPulse = FASTGlobals.FASTAutoGuiding.MaxDECImpulseMS;
            FASTGlobals.FASTSettingsForm.Settings.AGRACorrectionPercentage = FASTGlobals.FASTAutoGuiding.CorrectionPercentageRA;
            FASTGlobals.FASTSettingsForm.Settings.AGDECCorrectionPercentage = FASTGlobals.FASTAutoGuiding.CorrectionPercentageDEC;
            // The settling oscillation window is fed only by the RA field MaxRAForBeingSettled. No
            // DEC value is copied for it.
            FASTGlobals.FASTSettingsForm.Settings.AGSettlingOscillationWindow = FASTGlobals.FASTAutoGuiding.MaxRAForBeingSettled;
            FASTGlobals.FASTSettingsForm.Settings.AGMinRADistanceForApplyingCorrection = FASTGlobals.FASTAutoGuiding.MinRADeltaForPulse;
            FASTGlobals.FASTSettingsForm.Settings.AGMinDECDistanceForApplyingCorrection = FASTGlobals.FASTAutoGuiding.MinDECDeltaForPulse;
            FASTGlobals.FASTSettingsForm.Settings.AGSettlingDuration = FASTGlobals.FASTAutoGuiding.SettlingTime;
            FASTGlobals.FASTSettingsForm.Settings.AGSettlingTimeout = FASTGlobals.FASTAutoGuiding.SettlingTimeout;
            // The equalization block is copied whether or not RMSEqualizationEnabled is true. Note
            // that the DEC percentage is written before the RA one.
            FASTGlobals.FASTSettingsForm.Settings.AGApplyRMSEqualization = FASTGlobals.FASTAutoGuiding.RMSEqualizationEnabled;
            FASTGlobals.FASTSettingsForm.Settings.AGMaxRADECRMSDifferenceForApplyingEqualization = FASTGlobals.FASTAutoGuiding.MaxRMSDeltaForStartingEqualization;
            FASTGlobals.FASTSettingsForm.Settings.AGMaxDECEqualizationCorrectionPercentage = FASTGlobals.FASTAutoGuiding.CorrectionPercentageDECForEqualization;
            FASTGlobals.FASTSettingsForm.Settings.AGMaxRAEqualizationCorrectionPercentage = FASTGlobals.FASTAutoGuiding.CorrectionPercentageRAForEqualization;
            FASTGlobals.FASTSettingsForm.Settings.AGApplyNoiseReduction = FASTGlobals.FASTAutoGuiding.ApplyNoiseReduction;
            FASTGlobals.FASTSettingsForm.Settings.AGResampleGuiderImage = FASTGlobals.FASTAutoGuiding.ResampleGuiderImage;
            FASTGlobals.FASTSettingsForm.Settings.AGSaveGuiderImage = FASTGlobals.FASTAutoGuiding.SaveGuiderImage;
            FASTGlobals.FASTSettingsForm.Settings.AGStarArea = FASTGlobals.FASTAutoGuiding.StarArea;
            FASTGlobals.FASTSettingsForm.Settings.AGUseAI = FASTGlobals.FASTAutoGuiding.UseAI;
            // The calibration file path is copied as a plain string, with no check that the file
            // exists.
            FASTGlobals.FASTSettingsForm.Settings.AGCalibrationFilePath = FASTGlobals.FASTAutoGuiding.CalibrationFilePath;
            FASTGlobals.FASTSettingsForm.Settings.AGMaxErrors = FASTGlobals.FASTAutoGuiding.MaxErrors;
            // The 3x3 blur kernel is flattened row by row into nine properties: AGKrc holds
            // BlurMatrix[r-1, c-1], so AGK12 is [0, 1] and AGK31 is [2, 0].
            FASTGlobals.FASTSettingsForm.Settings.AGK11 = FASTGlobals.FASTAutoGuiding.BlurMatrix[0, 0];
            // These reads go up to index [2, 2], so BlurMatrix must be at least 3 by 3. A smaller
            // array throws IndexOutOfRangeException outside the try, and nothing after that point
            // is copied. Each element is copied on its own, so the settings object holds nine
            // separate values rather than a reference to the matrix.
            FASTGlobals.FASTSettingsForm.Settings.AGK12 = FASTGlobals.FASTAutoGuiding.BlurMatrix[0, 1];
            FASTGlobals.FASTSettingsForm.Settings.AGK13 = FASTGlobals.FASTAutoGuiding.BlurMatrix[0, 2];
            FASTGlobals.FASTSettingsForm.Settings.AGK21 = FASTGlobals.FASTAutoGuiding.BlurMatrix[1, 0];
            FASTGlobals.FASTSettingsForm.Settings.AGK22 = FASTGlobals.FASTAutoGuiding.BlurMatrix[1, 1];
            FASTGlobals.FASTSettingsForm.Settings.AGK23 = FASTGlobals.FASTAutoGuiding.BlurMatrix[1, 2];
            FASTGlobals.FASTSettingsForm.Settings.AGK31 = FASTGlobals.FASTAutoGuiding.BlurMatrix[2, 0];
            FASTGlobals.FASTSettingsForm.Settings.AGK32 = FASTGlobals.FASTAutoGuiding.BlurMatrix[2, 1];
            FASTGlobals.FASTSettingsForm.Settings.AGK33 = FASTGlobals.FASTAutoGuiding.BlurMatrix[2, 2];
            // PeakDetectionAlgorithm feeds the property named AGPeakDetectionAlgoritm.
            FASTGlobals.FASTSettingsForm.Settings.AGPeakDetectionAlgoritm = FASTGlobals.FASTAutoGuiding.PeakDetectionAlgorithm;
            FASTGlobals.FASTSettingsForm.Settings.AGSigmaThreshold = FASTGlobals.FASTAutoGuiding.SigmaThreshold;
            FASTGlobals.FASTSettingsForm.Settings.AGMinClusterSize = FASTGlobals.FASTAutoGuiding.MinClusterSize;
            // MaxExposureAllowed limits the range of the autoguiding exposure, and it is copied
            // separately from Exposure at the top of this section.
            FASTGlobals.FASTSettingsForm.Settings.AGMaxExposureAllowed = FASTGlobals.FASTAutoGuiding.MaxExposureAllowed;
            FASTGlobals.FASTSettingsForm.Settings.AGMaxStarsAllowed = FASTGlobals.FASTAutoGuiding.MaxStarsAllowed;
            FASTGlobals.FASTSettingsForm.Settings.AGAdaptiveGuidingActive = FASTGlobals.FASTAutoGuiding.AdaptiveGuidingActive;
            FASTGlobals.FASTSettingsForm.Settings.AGMaxSwingingAlerts = FASTGlobals.FASTAutoGuiding.MaxSwingingAlerts;
            // The calibration flip flag and the forced recalibration after a meridian flip are
            // independent fields. Both are copied even if they contradict each other.
            FASTGlobals.FASTSettingsForm.Settings.AGDisableCalibrationFlip = FASTGlobals.FASTAutoGuiding.DisableCalibrationFlip;
            FASTGlobals.FASTSettingsForm.Settings.AGForceCalibrationAfterMeridianFlip = FASTGlobals.FASTAutoGuiding.ForceCalibrationAfterMeridianFlip;
            FASTGlobals.FASTSettingsForm.Settings.AGMaxCalibrationStepsForRaisingError = FASTGlobals.FASTAutoGuiding.MaxCalibrationStepsForRaisingError;
            FASTGlobals.FASTSettingsForm.Settings.AGPulseDirectOnCamera = FASTGlobals.FASTAutoGuiding.PulseDirectOnCamera;
            // Binning is stored as text, like the PHD2 exposure above.
            FASTGlobals.FASTSettingsForm.Settings.AGBinning = FASTGlobals.FASTAutoGuiding.Binning.ToString();
            FASTGlobals.FASTSettingsForm.Settings.AGDelayBetweenCorrections = FASTGlobals.FASTAutoGuiding.DelayBetweenCorrections;

            //TELEGRAM INTERFACE
            FASTGlobals.FASTSettingsForm.Settings.TGChatID = FASTGlobals.FASTTelegram.TelegramChatID;
            // The single MessagePriority value is spread over three mutually exclusive flags. For
            // each of the three handled values, exactly one flag is set to true and the other two
            // to false.
            if (FASTGlobals.FASTTelegram.MessagePriority == FASTGlobals.TelegramMessagePriority.ALLMESSAGES)
            {
                // For example, with ALLMESSAGES the flags end up true, false, false in the order
                // All, CriticalOnly, GuiderOnly.
                FASTGlobals.FASTSettingsForm.Settings.TGAllMessages = true;
                FASTGlobals.FASTSettingsForm.Settings.TGCriticalMessagesOnly = false;
                FASTGlobals.FASTSettingsForm.Settings.TGGuiderMessagesOnly = false;
            }
            // These checks are independent ifs rather than an else chain; because the priority
            // matches at most one value, at most one block runs. A priority matching none of the
            // three leaves all three flags at their SettingsClass defaults.
            if (FASTGlobals.FASTTelegram.MessagePriority == FASTGlobals.TelegramMessagePriority.CRITICAL)
            {
                // With CRITICAL the flags end up false, true, false.
                FASTGlobals.FASTSettingsForm.Settings.TGAllMessages = false;
                FASTGlobals.FASTSettingsForm.Settings.TGCriticalMessagesOnly = true;
                FASTGlobals.FASTSettingsForm.Settings.TGGuiderMessagesOnly = false;
            }
            // With GUIDERMESSAGES the flags end up false, false, true. This is the last check, so
            // it does not matter that the earlier blocks were skipped.
            if (FASTGlobals.FASTTelegram.MessagePriority == FASTGlobals.TelegramMessagePriority.GUIDERMESSAGES)
            {
                FASTGlobals.FASTSettingsForm.Settings.TGAllMessages = false;
                FASTGlobals.FASTSettingsForm.Settings.TGCriticalMessagesOnly = false;
                FASTGlobals.FASTSettingsForm.Settings.TGGuiderMessagesOnly = true;
            }
            // These three Telegram switches are copied whatever priority was chosen above.
            // CanSendMessages feeds TGAllowTelegramMessages.
            FASTGlobals.FASTSettingsForm.Settings.TGSendImagePreview = FASTGlobals.FASTTelegram.SendImagePreview;
            FASTGlobals.FASTSettingsForm.Settings.TGSendScreenshot = FASTGlobals.FASTTelegram.SendScreenshot;
            FASTGlobals.FASTSettingsForm.Settings.TGAllowTelegramMessages = FASTGlobals.FASTTelegram.CanSendMessages;

            //DITHERING
            FASTGlobals.FASTSettingsForm.Settings.DTEnabled = FASTGlobals.FASTDithering.DitheringIsEnabled;
            // The shift is copied as a number of arcseconds, and the pattern is copied as is.
            FASTGlobals.FASTSettingsForm.Settings.DTArcsecShift = FASTGlobals.FASTDithering.ArcSecShift;
            FASTGlobals.FASTSettingsForm.Settings.DTPattern = FASTGlobals.FASTDithering.DitheringPattern;

            // FILTERS
            if (FASTGlobals.DgvFilterMapping.Rows.Count == 0) FASTGlobals.FASTSettingsForm.Settings.GSMainFilter = "0";
            else FASTGlobals.FASTSettingsForm.Settings.GSMainFilter = FASTGlobals.DgvFilterMapping.Rows[FASTGlobals.FASTAutofocus.Mainfilter].Cells[1].Value.ToString();

            // refresh the property grid
            FASTGlobals.FASTSettingsForm.SettingsPropertyGrid.SelectedObject = FASTGlobals.FASTSettingsForm.Settings;

            //RDA

            FASTGlobals.FASTSettingsForm.Settings.RDACheckIfRDARestartIsRequired = FASTGlobals.RDA.CheckIfRDARestartIsRequired;
            // RDAPath and RDAProcessName are copied as text, unchanged.
            FASTGlobals.FASTSettingsForm.Settings.RDAPath = FASTGlobals.RDA.RDAPath;
            // The RDA values are written after the grid's SelectedObject was set a few lines up.
            // They still go to the same Settings instance that the grid points to.
            // CheckIfRDARestartIsRequired here is the RDA flag, which is distinct from the polling
            // frequency of the same name below.
            FASTGlobals.FASTSettingsForm.Settings.RDAProcessName = FASTGlobals.RDA.RDAProcessName;

            //FC COMMUNICATIONS
            FASTGlobals.FASTSettingsForm.Settings.CSListeningPort = FASTGlobals.FASTCommunications.ListeningPort;
            // Both ports and the server address are copied as stored, with no range check on the
            // ports and no address lookup.
            FASTGlobals.FASTSettingsForm.Settings.CSConnectingPort = FASTGlobals.FASTCommunications.ConnectingPort;
            FASTGlobals.FASTSettingsForm.Settings.CSServerAddress = FASTGlobals.FASTCommunications.ServerAddress;
            // The two permissions for sending log lines and actions to the client are independent
            // flags.
            FASTGlobals.FASTSettingsForm.Settings.CSAllowSendLogToClient = FASTGlobals.FASTCommunications.AllowSendLogToClient;
            FASTGlobals.FASTSettingsForm.Settings.CSAllowSendActionsToClient = FASTGlobals.FASTCommunications.AllowSendActionsToClient;

            //POLLING FREQUENCIES
            FASTGlobals.FASTSettingsForm.Settings.PFCheckforimageanalysis = FASTGlobals.FASTPollingFrequencies.Checkforimageanalysis;
            // Every polling value comes from FASTPollingFrequencies, and each grid name is its
            // field name with the PF prefix added, for example Checkforpierside becomes
            // PFCheckforpierside. The values are copied with no check against each other.
            FASTGlobals.FASTSettingsForm.Settings.PFCheckforpierside = FASTGlobals.FASTPollingFrequencies.Checkforpierside;
            FASTGlobals.FASTSettingsForm.Settings.PFCheckformeridianflip = FASTGlobals.FASTPollingFrequencies.Checkformeridianflip;
            FASTGlobals.FASTSettingsForm.Settings.PFCheckforsessionrunning = FASTGlobals.FASTPollingFrequencies.Checkforsessionrunning;
            FASTGlobals.FASTSettingsForm.Settings.PFChecktemperature = FASTGlobals.FASTPollingFrequencies.Checktemperature;
            FASTGlobals.FASTSettingsForm.Settings.PFCheckthreads = FASTGlobals.FASTPollingFrequencies.Checkthreads;
            FASTGlobals.FASTSettingsForm.Settings.PFCheckPlateSolveMessages = FASTGlobals.FASTPollingFrequencies.CheckPlateSolveMessages;
            FASTGlobals.FASTSettingsForm.Settings.PFCheckforhang = FASTGlobals.FASTPollingFrequencies.Checkforhang;
            FASTGlobals.FASTSettingsForm.Settings.PFCheckmemoryandCPU = FASTGlobals.FASTPollingFrequencies.CheckmemoryandCPU;
            FASTGlobals.FASTSettingsForm.Settings.PFReadPHD2guidingdata = FASTGlobals.FASTPollingFrequencies.ReadPHD2guidingdata;
            FASTGlobals.FASTSettingsForm.Settings.PFReadcurrentposition = FASTGlobals.FASTPollingFrequencies.Readcurrentposition;
            FASTGlobals.FASTSettingsForm.Settings.PFCheckifprocessisrunning = FASTGlobals.FASTPollingFrequencies.Checkifprocessisrunning;
            FASTGlobals.FASTSettingsForm.Settings.PFCheckForAutofocusRunning = FASTGlobals.FASTPollingFrequencies.CheckForAutofocusRunning;
            FASTGlobals.FASTSettingsForm.Settings.PFCheckForLimits = FASTGlobals.FASTPollingFrequencies.CheckForLimits;
            FASTGlobals.FASTSettingsForm.Settings.PFUpdateinstantradec = FASTGlobals.FASTPollingFrequencies.Updateinstantradec;
            FASTGlobals.FASTSettingsForm.Settings.PFUpdateLST = FASTGlobals.FASTPollingFrequencies.UpdateLST;
            FASTGlobals.FASTSettingsForm.Settings.PFCheckdevicesstatus = FASTGlobals.FASTPollingFrequencies.Checkdevicesstatus;
            FASTGlobals.FASTSettingsForm.Settings.PFUpdateCurrentTime = FASTGlobals.FASTPollingFrequencies.UpdateCurrentTime;
            FASTGlobals.FASTSettingsForm.Settings.PFCheckForStarLost = FASTGlobals.FASTPollingFrequencies.CheckForStarLost;
            FASTGlobals.FASTSettingsForm.Settings.PFCheckSessionExitCodes = FASTGlobals.FASTPollingFrequencies.CheckSessionExitCodes;
            FASTGlobals.FASTSettingsForm.Settings.PFUpdateAltitudeGraph = FASTGlobals.FASTPollingFrequencies.UpdateAltitudeGraph;
            FASTGlobals.FASTSettingsForm.Settings.PFCheckForHangExtended = FASTGlobals.FASTPollingFrequencies.CheckForHangExtended;
            FASTGlobals.FASTSettingsForm.Settings.PFCheckDriveSpace = FASTGlobals.FASTPollingFrequencies.CheckDriveSpace;
            FASTGlobals.FASTSettingsForm.Settings.PFCheckForFeatureActivation = FASTGlobals.FASTPollingFrequencies.CheckForFeatureActivation;
            FASTGlobals.FASTSettingsForm.Settings.PFComputeTimeToNextFlipCheck = FASTGlobals.FASTPollingFrequencies.ComputeTimeToNextFlipCheck;
            // This is the polling frequency for the RDA restart check. The flag of the same name
            // under RDA above comes from FASTGlobals.RDA and is a different value.
            FASTGlobals.FASTSettingsForm.Settings.PFCheckIfRDARestartIsRequired = FASTGlobals.FASTPollingFrequencies.CheckIfRDARestartIsRequired;
            FASTGlobals.FASTSettingsForm.Settings.PFCheckForRemoteActions = FASTGlobals.FASTPollingFrequencies.CheckForRemoteActions;
            FASTGlobals.FASTSettingsForm.Settings.PFCheckConnectionToClientStatus = FASTGlobals.FASTPollingFrequencies.CheckConnectionToClientStatus;
            FASTGlobals.FASTSettingsForm.Settings.PFCheckForSleepTime = FASTGlobals.FASTPollingFrequencies.CheckForSleepTime;
            FASTGlobals.FASTSettingsForm.Settings.PFGetFocuserTemperature = FASTGlobals.FASTPollingFrequencies.GetFocuserTemperature;
            FASTGlobals.FASTSettingsForm.Settings.PFCheckIfSessionReschedulingIsNeeded = FASTGlobals.FASTPollingFrequencies.CheckIfSessionReschedulingIsNeeded;
			// These two FOV values are read from the polling object like the rest of this section.
			FASTGlobals.FASTSettingsForm.Settings.PFRetrieveCurrentFOVSurveyImage = FASTGlobals.FASTPollingFrequencies.RetrieveCurrentFOVSurveyImage;
			FASTGlobals.FASTSettingsForm.Settings.PFRealTimeFOVProgressBarHandler = FASTGlobals.FASTPollingFrequencies.RealTimeFOVProgressBarHandler;
			FASTGlobals.FASTSettingsForm.Settings.PFTemperatureProgressBarHandler = FASTGlobals.FASTPollingFrequencies.TemperatureProgressBarHandler;
			// PerformSessionKill is also taken from the polling object.
			FASTGlobals.FASTSettingsForm.Settings.PFPerformSessionKill = FASTGlobals.FASTPollingFrequencies.PerformSessionKill;
			// The wait time for connecting to devices is held on the polling object and is the
			// last value copied. Nothing after it refreshes the grid again.
			FASTGlobals.FASTSettingsForm.Settings.PFWaitTimeForConnectionToDevices = FASTGlobals.FASTPollingFrequencies.WaitTimeForConnectionToDevices;
		}
    }
}
