/*
 * Provides the settings dialog: one form whose property grid edits a single SettingsClass
 * instance, plus the FASTMain handlers that open it, upload settings and save them. Opening the
 * dialog calls setSettings, then the modal ShowDialog, then GetSettings, so the grid starts from
 * the runtime values and its edits flow back only after the dialog closes. The static
 * AvailableFilters list is shared between setSettings, which refills it, and FilterConverter,
 * which reads it each time the GSMainFilter drop-down is built. The dialog instance lives in
 * FASTGlobals and is reused on every opening.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FAST
{
    /// <summary>
    /// Settings dialog: a property grid over SettingsClass. FASTMain fills Settings from the runtime
    /// values (setSettings) before showing it and copies them back (GetSettings) when it closes.
    /// </summary>
    public partial class FASTSettings : Form
    {
        // Filter names of the mapping grid, refilled by setSettings: the choices offered for GSMainFilter.
        public static List<string> AvailableFilters = new List<string>();
        /// <summary>
        /// Created once and bound to the grid in the constructor. The grid writes edits straight
        /// into this object's properties through their setters. Replacing the field with a new
        /// object would leave the grid showing the old one unless SelectedObject is set again.
        /// </summary>
        public SettingsClass Settings = new SettingsClass();
        /// <summary>
        /// Dock Fill lets the grid take whatever space the bottom-docked OK button leaves, so
        /// resizing the form resizes the grid.
        /// </summary>
        public PropertyGrid SettingsPropertyGrid = new PropertyGrid { Dock = DockStyle.Fill };

        /// <summary>
        /// Builds the whole UI in code. The grid is bound only after both controls are added.
        /// </summary>
        public FASTSettings()
        {
            Text = "FAST Settings";
            // Starting size in pixels. Because of the docking, the user can resize the window
            // freely.
            Size = new Size(520, 720);
            // Centers on the owner passed to ShowDialog, which is the FASTMain form in
            // PcbOpenSettings_Click.
            StartPosition = FormStartPosition.CenterParent;
            // Add order matters. WinForms docks controls in reverse order of the Controls
            // collection, so the button added next is docked first and claims the bottom strip.
            // The grid then fills the remainder instead of lying under the button.
            Controls.Add(SettingsPropertyGrid);
            // Setting DialogResult on the button makes a click close the modal dialog with OK,
            // without a Click handler. The caller does not check the result, so any way of closing
            // the window leads to GetSettings.
            Controls.Add(new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK });
            // The grid lists the public properties of SettingsClass. It edits each one with the
            // converter for its type, or with FilterConverter where the attribute names it.
            SettingsPropertyGrid.SelectedObject = Settings;
        }

        /// <summary>
        /// Gives a string property a drop-down list in the property grid.
        /// GetStandardValuesExclusive is not overridden, so the base returns false. That means the
        /// user can still type a name that is not in AvailableFilters.
        /// </summary>
        public class FilterConverter : StringConverter
        {
            /// <summary>
            /// Returning true is what makes the grid show a drop-down arrow instead of a plain text
            /// box.
            /// </summary>
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context) => true;
            /// <summary>
            /// Reads AvailableFilters at the moment the list is requested, so a refill by
            /// setSettings shows up the next time the drop-down opens. If the list is empty, the
            /// drop-down is empty but free typing still works.
            /// </summary>
            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) => new StandardValuesCollection(AvailableFilters);
        }

        // Prefixes: OP optics, PHD2, GS general session, FG guardian, PS plate solving, AF autofocus, AI network,
        // AG FAST autoguiding, TG Telegram, DT dithering, RDA, CS client/server, PF polling intervals (ms).
        // The values config.fast does not hold start from the defaults below.
        public class SettingsClass
        {
            /// <summary>
            /// Only the initializers below act as defaults. Properties without one start at the
            /// type's default: 0, false, or null for strings.
            /// </summary>
            public double OPFocalLength { get; set; } = 1000;
            public double OPCameraPixelSize { get; set; } = 3.75;
            public double OPPositionAngle { get; set; }
            public int OPSensorWidth { get; set; } = 1280;
            public int OPSensorHeight { get; set; } = 960;
            /// <summary>
            /// Short properties accept only -32768 to 32767 in the grid. Typing a larger number,
            /// such as 40000, makes the grid report an error and keep the old value.
            /// </summary>
            public short OPCoolerTimeOut { get; set; } = 600;
            public double OPAltitudeLimitForRAAxis { get; set; }
            public bool OPOAG { get; set; }
            public bool OPCoolerUsageForWarmUpEndCheck { get; set; }
            public double OPWarmUpTempStep { get; set; } = 2;
            public short OPWarmUpWaitTimeBetweenSteps { get; set; }
            public double OPGuiderPixelSize { get; set; }
            public double OPGuideScopeFocalLength { get; set; }
            public double PHD2SettlingOscillationWindow { get; set; } = 1.5;
            public short PHD2SettlingTimeout { get; set; } = 60;
            public short PHD2MaxFindStarAttempts { get; set; }
            public short PHD2SettlingDuration { get; set; } = 5;
            public double PHD2OscillationThresholdForNotification { get; set; }
            /// <summary>
            /// Path strings such as this one start as an empty string, not null.
            /// </summary>
            public string PHD2Path { get; set; } = "";
            public int PHD2UpperGuideStarFluxValue { get; set; }
            public int PHD2LowerGuideStarFluxValue { get; set; }
            public bool PHD2IsOrchestratedByFAST { get; set; }
            public short PHD2MaxStarLostEvents { get; set; }
            public short PHD2StarArea { get; set; }
            public bool PHD2SaveGuiderImage { get; set; }
            public bool PHD2UseAI { get; set; }
            public bool PHD2ClearCalibrationAfterMeridianFlip { get; set; }
            public bool PHD2AllowFASTToSelectGuideStar { get; set; }
            public bool PHD2ClearCalibrationAtSessionStart { get; set; }
            /// <summary>
            /// Held as a string, so the grid accepts any text here with no numeric check. The same
            /// applies to AGBinning.
            /// </summary>
            public string PHD2Exposure { get; set; } = "1000";
            /// <summary>
            /// No initializer, so this starts null, like PSMessageType, AFMessageType,
            /// AGCalibrationFilePath, CSServerAddress and GSMainFilter. Code reading them must
            /// allow for null when the file does not set them.
            /// </summary>
            public string PHD2ProfileID { get; set; }
            public bool PHD2ActivateDithering { get; set; }
            public bool GSWaitForMeridianFlip { get; set; }
            public bool GSAnalyzeImage { get; set; }
            public bool GSParkingOnClosing { get; set; }
            public bool GSDisconnectOnAbort { get; set; }
            public double GSWaitTimeForMeridianFlip { get; set; }
            public double GSHIPSearchRadius { get; set; } = 10;
            public short GSSlewingAttempts { get; set; } = 3;
            public short GSTargetProximityTolerance { get; set; } = 50;
            public string GSVCurvePath { get; set; } = "";
            public short GSHangTimeOut { get; set; }
            /// <summary>
            /// One of the few booleans that start true, along with AFHFDAsMetric, TGAllMessages and
            /// the two CSAllowSend flags. All other flags start false.
            /// </summary>
            public bool GSWriteTraceFile { get; set; } = true;
            public bool GSUseASCOM { get; set; }
            public bool GSNoFilterWheel { get; set; }
            public bool GSComputeADU { get; set; }
            public bool GSNoFocuser { get; set; }
            public bool GSFocusMax { get; set; }
            public bool GSFASTAutoguiding { get; set; }
            public bool GSFASTAutofocus { get; set; }
            public bool GSPlateSolveOnSlew { get; set; }
            public bool GSMainFilterOverride { get; set; }
            public short GSIdleTimeAfterMeridianFlip { get; set; }
            public bool GSEnableRemoteActions { get; set; }
            public bool GSEnableFocusPointRecalculation { get; set; }
            public bool GSEnableSessionReschedulingOnAbort { get; set; }
            public double GSOnAbortWaitTimeForNewScheduling { get; set; } = 300;
            public bool GSCanPlaySounds { get; set; }
            public short GSMaxReschedulingAttempts { get; set; }
            public bool GSInterfaceMaximDL { get; set; }
            public bool GSIgnoreMeridianFlipChecks { get; set; }
            /// <summary>
            /// The only property with a custom converter. Its drop-down comes from
            /// AvailableFilters, but any typed value is kept as is.
            /// </summary>
            [TypeConverter(typeof(FilterConverter))] public string GSMainFilter { get; set; }
            /// <summary>
            /// The three guardian file names default to fixed names with the .fast extension. They
            /// are plain strings, editable in the grid without validation.
            /// </summary>
            public string FGSessionIsActiveFilename { get; set; } = "sessionactive.fast";
            public string FGFASTMustBeRestartedFilename { get; set; } = "restart.fast";
            public string FGFASTAliveFilename { get; set; } = "alive.fast";
            public int FGPollingFrequency { get; set; }
            public int FGMaxTimeSpanBetweenAliveFiles { get; set; }
            public bool FGEnableGuardian { get; set; }
            public double PSSearchRadius { get; set; } = 50;
            public double PSMaxCatalogStarMagnitude { get; set; } = 15;
            public double PSMinCatalogStarMagnitude { get; set; }
            public short PSMaxNumberOfStars { get; set; } = 50;
            public int PSMaxNumberOfTriangles { get; set; } = 50000;
            public int PSStarArea { get; set; } = 20;
            public double PSExposure { get; set; } = 2;
            public short PSBinning { get; set; } = 1;
            public short PSAttempts { get; set; } = 3;
            public bool PSImageDownScaling { get; set; }
            public bool PSExtendedSearchOn { get; set; }
            public bool PSSavePeaks { get; set; }
            public bool PSDisableSync { get; set; }
            public string PSMessageType { get; set; }
            public short AFVCurveSteps { get; set; } = 20;
            public int AFStepsAmplitude { get; set; } = 40;
            public double AFExposureDuration { get; set; } = 1;
            public double AFFocusAreaHalfSide { get; set; } = 40;
            public double AFFocusAreaMinHalfSide { get; set; } = 10;
            public short AFStarArea { get; set; } = 20;
            public double AFTargetExposure { get; set; } = 1;
            public int AFMaxFocusStarFlux { get; set; } = 60000000;
            public int AFMinFocusStarFlux { get; set; } = 1000;
            public double AFToleranceOnTargetExposure { get; set; } = 0.5;
            public double AFDeltaHFD { get; set; } = 1;
            public double AFInitialMagnitude { get; set; } = 3;
            public bool AFLinearInterpolation { get; set; }
            public bool AFAutofindFocusStar { get; set; }
            public bool AFUseAIForStarDetection { get; set; }
            public bool AFFocusOnField { get; set; }
            public bool AFSwitchToNewHFDRoutine { get; set; }
            public bool AFHFDAsMetric { get; set; } = true;
            public bool AFLoadVCurve { get; set; }
            public bool AFTakeConfirmationFrame { get; set; }
            public short AFFocusOnFieldMinStars { get; set; } = 3;
            public double AFDefocusHFDTarget { get; set; } = 15;
            public short AFMetricCalculationAttempts { get; set; } = 1;
            public short AFMetricCalculationAttemptsForVCurve { get; set; } = 1;
            /// <summary>
            /// An int, so the grid will accept any whole number here, including zero or negative
            /// values.
            /// </summary>
            public int AFPolyFittingOrder { get; set; } = 4;
            public bool AFDisableRoIAutoCalculation { get; set; }
            /// <summary>
            /// With the defaults, the region spans x 340 to 940 (340 + 600) and y 230 to 730 (230 +
            /// 500). That fits inside the default 1280 x 960 sensor, but nothing in this class
            /// enforces that bound.
            /// </summary>
            public int AFROIX { get; set; } = 340;
            public int AFROIY { get; set; } = 230;
            /// <summary>
            /// Width and height are short while X and Y are int, so they share the short range rule
            /// noted above.
            /// </summary>
            public short AFROIW { get; set; } = 600;
            public short AFROIH { get; set; } = 500;
            public double AFFOVPercentage { get; set; }
            public bool AFOutDefocusing { get; set; }
            public double AFMaxTargetExposureAllowed { get; set; } = 10;
            public double AFMinTargetExposureAllowed { get; set; } = 0.1;
            public short AFMaxAutofocusAttempts { get; set; } = 3;
            public bool AFCheckForAdditionalStarsInFocusArea { get; set; }
            public double AFMaxHFDForRunningAutofocusAgain { get; set; }
            public string AFMessageType { get; set; }
            public double AFCorrectionFactor { get; set; } = 1;
            public bool AFGaussianFitForStarAreaDetection { get; set; }
            public bool AFWeightedIntensityForHFDCalculation { get; set; }
            public double AFManualNearFocus { get; set; }
            public double AFManualOutOfFocus { get; set; }
            public bool AFOnErrorTriggerAutoFocusStarFindProcedure { get; set; }
            public double AFMaxFocusStarDistance { get; set; } = 10;
            public bool AFUseAutoFindStar { get; set; }
            public bool AFOnAutofindStarErrorSessionCanGoOn { get; set; }
            public bool AFBackToLastDitheredPosition { get; set; }
            public string AIPath { get; set; } = "";
            public bool AIEnabled { get; set; }
            public double AGExposure { get; set; } = 1;
            public double AGExposureFactorForInitialFindStar { get; set; } = 1;
            public double AGMinCalibrationDistance { get; set; } = 10;
            public short AGCalibrationImpulse { get; set; } = 500;
            public short AGCalibrationMaxAttempts { get; set; }
            public int AGGuideStarMinFlux { get; set; }
            public int AGGuideStarMaxFlux { get; set; } = 100000000;
            public int AGMaxNumberOfStars { get; set; } = 20;
            public bool AGSkipCalibrationInSession { get; set; }
            public short AGMaxRAPulse { get; set; } = 2000;
            public short AGMaxDECPulse { get; set; } = 2000;
            /// <summary>
            /// The RA and DEC correction percentages share the same default of 0.8.
            /// </summary>
            public double AGRACorrectionPercentage { get; set; } = 0.8;
            public double AGDECCorrectionPercentage { get; set; } = 0.8;
            public double AGSettlingOscillationWindow { get; set; }
            public double AGMinRADistanceForApplyingCorrection { get; set; }
            public double AGMinDECDistanceForApplyingCorrection { get; set; }
            public short AGSettlingDuration { get; set; }
            public short AGSettlingTimeout { get; set; }
            public bool AGApplyRMSEqualization { get; set; }
            public double AGMaxRADECRMSDifferenceForApplyingEqualization { get; set; }
            public double AGMaxDECEqualizationCorrectionPercentage { get; set; }
            public double AGMaxRAEqualizationCorrectionPercentage { get; set; }
            public bool AGApplyNoiseReduction { get; set; }
            public bool AGResampleGuiderImage { get; set; }
            public bool AGSaveGuiderImage { get; set; }
            public short AGStarArea { get; set; } = 40;
            public bool AGUseAI { get; set; }
            public string AGCalibrationFilePath { get; set; }
            public int AGMaxErrors { get; set; } = 5;
            /// <summary>
            /// Of the nine AGK values, only AGK22 has a nonzero default (1). The other eight start
            /// at zero.
            /// </summary>
            public double AGK11 { get; set; }
            public double AGK12 { get; set; }
            public double AGK13 { get; set; }
            public double AGK21 { get; set; }
            public double AGK22 { get; set; } = 1;
            public double AGK23 { get; set; }
            public double AGK31 { get; set; }
            public double AGK32 { get; set; }
            public double AGK33 { get; set; }
            /// <summary>
            /// A free-text string, so the grid offers no list of valid choices for this value.
            /// </summary>
            public string AGPeakDetectionAlgoritm { get; set; } = "Clustered";
            public double AGSigmaThreshold { get; set; } = 3;
            public int AGMinClusterSize { get; set; } = 3;
            public double AGMaxExposureAllowed { get; set; } = 10;
            public short AGMaxStarsAllowed { get; set; } = 200;
            public bool AGAdaptiveGuidingActive { get; set; }
            public short AGMaxSwingingAlerts { get; set; }
            public bool AGDisableCalibrationFlip { get; set; }
            public bool AGForceCalibrationAfterMeridianFlip { get; set; }
            public short AGMaxCalibrationStepsForRaisingError { get; set; } = 20;
            public bool AGPulseDirectOnCamera { get; set; }
            public string AGBinning { get; set; } = "1";
            public short AGDelayBetweenCorrections { get; set; }
            /// <summary>
            /// Starts empty rather than null, unlike CSServerAddress.
            /// </summary>
            public string TGChatID { get; set; } = "";
            /// <summary>
            /// Of the Telegram flags, only TGAllMessages starts true. Nothing here stops several of
            /// the message filters from being true at once.
            /// </summary>
            public bool TGAllMessages { get; set; } = true;
            public bool TGCriticalMessagesOnly { get; set; }
            public bool TGGuiderMessagesOnly { get; set; }
            public bool TGSendImagePreview { get; set; }
            public bool TGSendScreenshot { get; set; }
            public bool TGAllowTelegramMessages { get; set; }
            public bool DTEnabled { get; set; }
            public double DTArcsecShift { get; set; }
            /// <summary>
            /// The default is one string of eight semicolon-separated entries. The grid edits it as
            /// free text with no format check.
            /// </summary>
            public string DTPattern { get; set; } = "+R;+D;-R;-R;-D;-D;+R;+D";
            public bool RDACheckIfRDARestartIsRequired { get; set; }
            public string RDAPath { get; set; } = "";
            public string RDAProcessName { get; set; } = "";
            /// <summary>
            /// Both ports default to 8050, so a client and a server left at their defaults use the
            /// same port number.
            /// </summary>
            public int CSListeningPort { get; set; } = 8050;
            public int CSConnectingPort { get; set; } = 8050;
            public string CSServerAddress { get; set; }
            public bool CSAllowSendLogToClient { get; set; } = true;
            public bool CSAllowSendActionsToClient { get; set; } = true;
            /// <summary>
            /// At 1000 ms a check runs once a second.
            /// </summary>
            public int PFCheckforimageanalysis { get; set; } = 1000;
            public int PFCheckforpierside { get; set; } = 1000;
            public int PFCheckformeridianflip { get; set; } = 5000;
            /// <summary>
            /// 500 ms means twice a second, among the most frequent of these intervals.
            /// </summary>
            public int PFCheckforsessionrunning { get; set; } = 500;
            public int PFChecktemperature { get; set; } = 2000;
            public int PFCheckthreads { get; set; } = 2000;
            public int PFCheckPlateSolveMessages { get; set; } = 200;
            public int PFCheckforhang { get; set; } = 1000;
            public int PFCheckmemoryandCPU { get; set; } = 2000;
            public int PFReadPHD2guidingdata { get; set; } = 1000;
            public int PFReadcurrentposition { get; set; } = 1000;
            public int PFCheckifprocessisrunning { get; set; } = 5000;
            public int PFCheckForAutofocusRunning { get; set; } = 1000;
            public int PFCheckForLimits { get; set; } = 5000;
            public int PFUpdateinstantradec { get; set; } = 1000;
            public int PFUpdateLST { get; set; } = 1000;
            public int PFCheckdevicesstatus { get; set; } = 5000;
            public int PFUpdateCurrentTime { get; set; } = 1000;
            public int PFCheckForStarLost { get; set; } = 1000;
            public int PFCheckSessionExitCodes { get; set; } = 1000;
            /// <summary>
            /// 60000 ms means the altitude graph updates once a minute, the same interval as the
            /// drive space check.
            /// </summary>
            public int PFUpdateAltitudeGraph { get; set; } = 60000;
            public int PFCheckForHangExtended { get; set; } = 5000;
            public int PFCheckDriveSpace { get; set; } = 60000;
            public int PFCheckForFeatureActivation { get; set; } = 1000;
            public int PFComputeTimeToNextFlipCheck { get; set; } = 1000;
            public int PFCheckIfRDARestartIsRequired { get; set; } = 10000;
            public int PFCheckForRemoteActions { get; set; } = 2000;
            public int PFCheckConnectionToClientStatus { get; set; } = 5000;
            public int PFCheckForSleepTime { get; set; } = 1000;
            public int PFGetFocuserTemperature { get; set; } = 5000;
            public int PFCheckIfSessionReschedulingIsNeeded { get; set; } = 10000;
            public int PFRetrieveCurrentFOVSurveyImage { get; set; } = 5000;
            /// <summary>
            /// 100 ms means ten updates a second, the shortest interval in this group.
            /// </summary>
            public int PFRealTimeFOVProgressBarHandler { get; set; } = 100;
            public int PFTemperatureProgressBarHandler { get; set; } = 1000;
            public int PFPerformSessionKill { get; set; } = 1000;
            /// <summary>
            /// 60000 ms gives the device connection one minute.
            /// </summary>
            public int PFWaitTimeForConnectionToDevices { get; set; } = 60000;
        }
    }

    public partial class FASTMain
    {
        // The round trip through the settings object recomputes the derived values (Resolution, backups, main filter).
        private void tsbUploadSettings_Click(object sender, EventArgs e) { loadsettingsfromfile(); setSettings(); GetSettings(); }

        /// <summary>
        /// Unlike the upload button, saving makes no round trip through the settings object.
        /// </summary>
        private void tsbSaveSettings_Click(object sender, EventArgs e) => savesettingstofile();

        /// <summary>
        /// The dialog reads and writes the runtime values only through setSettings and GetSettings,
        /// so both calls must bracket ShowDialog in this order.
        /// </summary>
        private void PcbOpenSettings_Click(object sender, EventArgs e)
        {
            // Must come before ShowDialog so the grid shows the current runtime values and the
            // filter drop-down has a fresh AvailableFilters list.
            setSettings();
            // Blocks until the dialog closes. A form shown with ShowDialog is hidden rather than
            // disposed on close, which lets this same instance be shown again on the next click.
            FASTGlobals.FASTSettingsForm.ShowDialog(this);
            // Runs whatever DialogResult the dialog returned. Edits made in the grid are already
            // in Settings, so closing the window any way applies them.
            GetSettings();
        }
    }
}
