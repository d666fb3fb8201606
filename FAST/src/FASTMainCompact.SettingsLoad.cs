/*
 * Reads an XML settings file and copies each child element of its Settings root into the static
 * configuration reached through FGV. That configuration covers optics, PHD2, plate solving,
 * autofocus, auto-guiding, dithering, Telegram, communications and others. Each element's text is
 * first staged into throwaway text box, check box and radio button objects. A single switch case
 * then picks the target field by the element's local name and converts the staged value. Elements
 * are applied in file order and some cases read fields that other cases set, so the order of
 * elements in the file can change the result. Any exception ends the load and is written to the
 * trace file, but values already assigned before it are kept.
 */
using System;
using System.Windows.Forms;
using System.Xml.Linq;


namespace FAST
{
    using FGV = FASTGlobals;

    public partial class FASTMainCompact : Form
    {
        /// <summary>
        /// Fields with no matching element keep whatever value they already had, so the file is
        /// laid over the current state rather than resetting it. If a tag appears more than once,
        /// every copy is applied in turn and the last one wins.
        /// </summary>
        private void loadsettingsfromfile(string Filename)
        {
            // One try wraps the whole load. A missing file, bad XML, a value that does not parse,
            // or an integer out of range stops processing at that element, and no later elements
            // are read.
            try
            {
                // Load parses the whole file before any setting is applied, so malformed XML
                // leaves every field unchanged.
                XDocument Configuration = XDocument.Load(Filename);

                // If the root element is not named Settings, Element returns null and the call to
                // Elements below throws; the catch reports it and nothing is loaded.
                XElement Settings = Configuration.Element("Settings");
                // Only direct children of Settings are visited as settings. element.Value is the
                // concatenated text of an element and all of its descendants.
                foreach (XElement element in Settings.Elements())
                {
                    // These three objects only hold the staged value and are never shown; each
                    // case reads whichever one matches its field type.
                    FASTCustomControls.FASTTextBox textbox = new FASTCustomControls.FASTTextBox();
                    CheckBox checkbox = new CheckBox();
                    RadioButton radiobutton = new RadioButton();

                    // Commas become dots before any parsing, so "1,5" is staged as "1.5". This
                    // also applies to every string setting read from textbox.Text, so a comma in a
                    // file name, chat ID, path or address read that way is stored as a dot.
                    textbox.Text = element.Value.Replace(",", ".");
                    // A flag is true only when the text is exactly "X"; "x", "true", "1" or an
                    // empty element all give false.
                    checkbox.Checked = (element.Value == "X") ? true : false;
                    // This object belongs to no group, so NoFocuser, FASTAutofocus and FocusMax
                    // can all load as true at once; nothing here makes them exclusive.
                    radiobutton.Checked = (element.Value == "X") ? true : false;

                    // Cases written with nameof accept a tag only if it equals the property name
                    // exactly, so renaming such a property changes which tag is accepted. Quoted
                    // cases are fixed tags that often map to differently named fields, such as
                    // FOVOrientation filling PositionAngle.
                    switch (element.Name.LocalName)
                    {
                        // Numeric values go through FASTReplaceDecSep and then Convert, which
                        // parses using the current culture. An empty element throws
                        // FormatException and ends the load.
                        case nameof(FGV.FASTOptics.FocalLength): FGV.FASTOptics.FocalLength = Convert.ToDouble(textbox.Text.FASTReplaceDecSep()); break;
                        case "FOVOrientation": FGV.FASTOptics.PositionAngle = Convert.ToDouble(textbox.Text.FASTReplaceDecSep()); break;
                        case "CameraPixelSize": FGV.FASTOptics.PixelSize = Convert.ToDouble(textbox.Text.FASTReplaceDecSep()); break;
                        // Sensor dimensions are Int16, so a value above 32767 throws
                        // OverflowException. A decimal such as "2.5" is rejected by ToInt16 and
                        // ToInt32, and either error stops the load.
                        case "SensorW": FGV.FASTOptics.Width = Convert.ToInt16(textbox.Text.FASTReplaceDecSep()); break;
                        case "SensorH": FGV.FASTOptics.Height = Convert.ToInt16(textbox.Text.FASTReplaceDecSep()); break;
                        case nameof(FGV.FASTOptics.CoolerTimeout): FGV.FASTOptics.CoolerTimeout = Convert.ToInt16(textbox.Text.FASTReplaceDecSep()); break;
                        case "AltitudeLimit": FGV.RAAltitudeLimit = Convert.ToDouble(textbox.Text.FASTReplaceDecSep()); break;
                        case nameof(FGV.FASTOptics.OAG): FGV.FASTOptics.OAG = checkbox.Checked; break;
                        case nameof(FGV.FASTOptics.CoolerUsageForWarmUpEndCheck): FGV.FASTOptics.CoolerUsageForWarmUpEndCheck = checkbox.Checked; break;
                        case nameof(FGV.FASTOptics.WarmUpTempStep): FGV.FASTOptics.WarmUpTempStep = Convert.ToDouble(textbox.Text.FASTReplaceDecSep()); break;
                        case nameof(FGV.FASTOptics.WarmUpWaitTimeBetweenSteps): FGV.FASTOptics.WarmUpWaitTimeBetweenSteps = Convert.ToInt16(textbox.Text.FASTReplaceDecSep()); break;
                        case nameof(FGV.FASTOptics.GuiderPixelSize): FGV.FASTOptics.GuiderPixelSize = Convert.ToDouble(textbox.Text.FASTReplaceDecSep()); break;
                        case nameof(FGV.FASTOptics.GuideScopeFocalLength): FGV.FASTOptics.GuideScopeFocalLength = Convert.ToDouble(textbox.Text.FASTReplaceDecSep()); break;
                        case nameof(FGV.FASTOptics.IgnoreMeridianFlipChecks): FGV.FASTOptics.IgnoreMeridianFlipChecks = checkbox.Checked; break;
                        // The e-mail tags are recognised but ignored, so files that still contain
                        // them load without effect.
                        case "EmailAddress": break;
                        case "EmailFrequency": break;
                        case "EmailPort": break;
                        case "EmailSMTP": break;
                        case "SendScreenshot": break;
                        case "MaxPixelsPHD2Settling": FGV.PHD2.PixelsForSettling = Convert.ToDouble(textbox.Text.FASTReplaceDecSep()); break;
                        case "MaxTimePHD2Settling": FGV.PHD2.SettlingTimeout = Convert.ToInt16(textbox.Text.FASTReplaceDecSep()); break;
                        case "MinTimeForBeingSettled": FGV.PHD2.TimeForBeingSettled = Convert.ToInt16(textbox.Text.FASTReplaceDecSep()); break;
                        // This path, like V-CurvePath, is taken from element.Value rather than the
                        // staged text, so any commas in it are kept.
                        case nameof(FGV.PHD2.PHD2Folder): FGV.PHD2.PHD2Folder = element.Value; break;
                        case "PHD2MaxFlux": FGV.PHD2.MaxFlux = Convert.ToInt32(textbox.Text.FASTReplaceDecSep()); break;
                        case "PHD2MinFlux": FGV.PHD2.MinFlux = Convert.ToInt32(textbox.Text.FASTReplaceDecSep()); break;
                        case "PHD2Orchestration": FGV.PHD2.FASTIsOrchestrated = checkbox.Checked; break;
                        case nameof(FGV.PHD2.DistanceForNotification): FGV.PHD2.DistanceForNotification = Convert.ToDouble(textbox.Text.FASTReplaceDecSep()); break;
                        case nameof(FGV.PHD2.MaxFindStarAttempts): FGV.PHD2.MaxFindStarAttempts = Convert.ToInt16(textbox.Text.FASTReplaceDecSep()); break;
                        case nameof(FGV.PHD2.MaxStarLostEvents): FGV.PHD2.MaxStarLostEvents = Convert.ToInt16(textbox.Text.FASTReplaceDecSep()); break;
                        case "PHD2StarArea": FGV.PHD2.StarArea = Convert.ToInt16(textbox.Text.FASTReplaceDecSep()); break;
                        case "PHD2SavePeaks": FGV.PHD2.SavePeaks = checkbox.Checked; break;
                        case "PHD2UseAI": FGV.PHD2.UseAI = checkbox.Checked; break;
                        case "PHD2ClearCalibrationAfterMeridianFlip": FGV.PHD2.ClearCalibrationAfterMeridianFlip = checkbox.Checked; break;
                        case "PHD2AllowFASTToSelectGuideStar": FGV.PHD2.AllowFASTToSelectGuideStar = checkbox.Checked; break;
                        case "PHD2ClearCalibrationAtSessionStart": FGV.PHD2.ClearCalibrationAtSessionStart = checkbox.Checked; break;
                        case "PHD2Exposure": FGV.PHD2.Exposure = Convert.ToInt32(textbox.Text.FASTReplaceDecSep()); break;
                        // String settings read from textbox.Text, like this one, come from the
                        // staged text, in which commas have already become dots.
                        case "PHD2ProfileID": FGV.PHD2.ProfileID = textbox.Text; break;
                        case "TargetProximityTolerance": FGV.TargetProximityPixelTolerance = Convert.ToInt16(textbox.Text.FASTReplaceDecSep()); break;
                        case "WaitForML": FGV.FASTSession.StopSessionWaitingForMeridianFlip = checkbox.Checked; break;
                        case "WaitTimeForML": FGV.FASTSession.WaitTimeForMeridianFlip = Convert.ToDouble(textbox.Text.FASTReplaceDecSep()); break;
                        case nameof(FGV.FASTSession.HangTimeout): FGV.FASTSession.HangTimeout = Convert.ToInt16(textbox.Text.FASTReplaceDecSep()); break;
                        case nameof(FGV.FASTPlateSolve.SlewingTrials): FGV.FASTPlateSolve.SlewingTrials = Convert.ToInt16(textbox.Text.FASTReplaceDecSep()); break;
                        case "AnalyzeImage": FGV.FASTSession.FramingQualityCheck = checkbox.Checked; break;
                        case "V-CurvePath": FGV.FASTAutofocus.VCurvePath = element.Value; break;
                        case "DisconnectOnAbort": FGV.FASTSession.OnAbortDisconnect = checkbox.Checked; break;
                        case nameof(FGV.FASTOptics.ParkAtClose): FGV.FASTOptics.ParkAtClose = checkbox.Checked; break;
                        case "HIPSearchRadius": FGV.FASTCatalogues.HIPRadiusRestriction = Convert.ToDouble(textbox.Text.FASTReplaceDecSep()); break;
                        case nameof(FGV.FASTSession.EnableFocusPointRecalculation): FGV.FASTSession.EnableFocusPointRecalculation = checkbox.Checked; break;
                        case "UseASCOMForCamera": FGV.FASTOptics.IsASCOMCamera = checkbox.Checked; break;
                        case "NoFilterWheel": FGV.FASTSession.NoFilterWheel = checkbox.Checked; break;
                        case "FASTAutoGuiding": FGV.FASTAutoGuiding.FASTGuidingOn = checkbox.Checked; break;
                        case nameof(FGV.FASTOptics.ComputeADU): FGV.FASTOptics.ComputeADU = checkbox.Checked; break;
                        // Each of these three focuser choices is read independently from its own
                        // element, and each is true only if its own element is "X".
                        case "NoFocuser": FGV.FASTSession.NoFocuser = radiobutton.Checked; break;
                        case "FASTAutofocus": FGV.FASTSession.UseFASTAutofocus = radiobutton.Checked; break;
                        case "FocusMax": FGV.FASTSession.UseFocusMax = radiobutton.Checked; break;
                        case "SolveOnSlew": FGV.FASTPlateSolve.PlateSolveOnSlew = checkbox.Checked; break;
                        case "OverrideMainFilter": FGV.FASTPlateSolve.OverrideMainFilterWithCurrentFilter = checkbox.Checked; break;
                        case "IdleAfterMF": FGV.FASTSession.IdleTimeAfterMeridianFlip = Convert.ToInt16(textbox.Text.FASTReplaceDecSep()); break;
                        case "EnableRemoteActions": FGV.FASTSession.EnableRemoteActions = checkbox.Checked; break;
                        case nameof(FGV.CanPlaySounds): FGV.CanPlaySounds = checkbox.Checked; break;
                        case nameof(FGV.FASTSession.MaxReschedulingAttempts): FGV.FASTSession.MaxReschedulingAttempts = Convert.ToInt16(textbox.Text.FASTReplaceDecSep()); break;
                        case nameof(FGV.FASTOptics.InterfaceMaximDL): FGV.FASTOptics.InterfaceMaximDL = checkbox.Checked; break;
                        case "FGFASTAliveFilename": FGV.FASTGuardian.FASTAliveFilename = textbox.Text; break;
                        case "FGFASTMustBeRestartedFilename": FGV.FASTGuardian.FASTMustBeRestartedFilename = textbox.Text; break;
                        case "FGSessionIsActiveFilename": FGV.FASTGuardian.SessionIsActiveFilename = textbox.Text; break;
                        case "FGMaxTimeSpanBetweenAliveFiles": FGV.FASTGuardian.MaxTimeSpanBetweenAliveFiles = Convert.ToInt32(textbox.Text.FASTReplaceDecSep()); break;
                        case "FGPollingFrequency": FGV.FASTGuardian.PollingFrequency = Convert.ToInt32(textbox.Text.FASTReplaceDecSep()); break;
                        case "FGEnableGuardian": FGV.FASTGuardian.EnableGuardian = checkbox.Checked; break;
                        case "PlateSolveBinning": FGV.FASTPlateSolve.BinningForSlewing = Convert.ToInt16(textbox.Text.FASTReplaceDecSep()); break;
                        case nameof(FGV.FASTPlateSolve.PSSearchRadiusPercentage): FGV.FASTPlateSolve.PSSearchRadiusPercentage = Convert.ToDouble(textbox.Text.FASTReplaceDecSep()); break;
                        case "PSMaxMag": FGV.FASTPlateSolve.MaxMagnitude = Convert.ToDouble(textbox.Text.FASTReplaceDecSep()); break;
                        case "PSMinMag": FGV.FASTPlateSolve.MinMagnitude = Convert.ToDouble(textbox.Text.FASTReplaceDecSep()); break;
                        case "PSMaxStars": FGV.FASTPlateSolve.MaxStars = Convert.ToInt16(textbox.Text.FASTReplaceDecSep()); break;
                        case "PSMaxTriangles": FGV.FASTPlateSolve.MaxTriangles = Convert.ToInt32(textbox.Text.FASTReplaceDecSep()); break;
                        case "PlateSolveExposure": FGV.FASTPlateSolve.Exposure = Convert.ToDouble(textbox.Text.FASTReplaceDecSep()); break;
                        case "PSKernelSize": FGV.FASTPlateSolve.KernelSize = Convert.ToDouble(textbox.Text.FASTReplaceDecSep()); break;
                        case "PSTrialNumber": FGV.FASTPlateSolve.PSTrials = Convert.ToInt16(textbox.Text.FASTReplaceDecSep()); break;
                        case "PSResampling": FGV.FASTPlateSolve.ResampleOnPlateSolve = checkbox.Checked; break;
                        case "BlindSolve": FGV.FASTPlateSolve.QuasiBlindSolve = checkbox.Checked; break;
                        // The stored text is not read here; whenever this tag is present, StarArea
                        // is set to 50.
                        case "PSStarArea": FGV.FASTPlateSolve.StarArea = 50; break;
                        case "PSSavePeaks": FGV.FASTPlateSolve.SavePeaks = checkbox.Checked; break;
                        case "DisableSync": FGV.FASTPlateSolve.DisableSync = checkbox.Checked; break;
                        case "PSMessageType": FGV.FASTPlateSolve.MessageType = textbox.Text; break;
                        case "FocuserStepAmplitude": FGV.FASTAutofocus.StepAmplitude = Convert.ToInt16(textbox.Text.FASTReplaceDecSep()); break;
                        case nameof(FGV.FASTAutofocus.VCurveSteps): FGV.FASTAutofocus.VCurveSteps = Convert.ToInt16(textbox.Text.FASTReplaceDecSep()); break;
                        case "AutoFocusExposureDuration": FGV.FASTAutofocus.InitialExposureDuration = Convert.ToDouble(textbox.Text.FASTReplaceDecSep()); break;
                        case nameof(FGV.FASTAutofocus.StarAreaHalfSize): FGV.FASTAutofocus.StarAreaHalfSize = Convert.ToDouble(textbox.Text.FASTReplaceDecSep()); break;
                        case "MaxKernel": FGV.FASTAutofocus.StarDetectionKernelMaxSize = Convert.ToInt16(textbox.Text.FASTReplaceDecSep()); break;
                        case nameof(FGV.FASTAutofocus.MinStarAreaHalfSize): FGV.FASTAutofocus.MinStarAreaHalfSize = Convert.ToDouble(textbox.Text.FASTReplaceDecSep()); break;
                        case nameof(FGV.FASTAutofocus.TargetExposure): FGV.FASTAutofocus.TargetExposure = Convert.ToDouble(textbox.Text.FASTReplaceDecSep()); break;
                        // A tolerance outside 0..1 is replaced by 0.25. For example, 1.2 becomes
                        // 0.25, while 0 and 1 are kept.
                        case nameof(FGV.FASTAutofocus.TargetExposureTolerance): FGV.FASTAutofocus.TargetExposureTolerance = Convert.ToDouble(textbox.Text.FASTReplaceDecSep()); if (FGV.FASTAutofocus.TargetExposureTolerance < 0 || FGV.FASTAutofocus.TargetExposureTolerance > 1) FGV.FASTAutofocus.TargetExposureTolerance = 0.25; break;
                        case "MaxAFFlux": FGV.FASTAutofocus.MaxFlux = Convert.ToInt32(textbox.Text.FASTReplaceDecSep()); break;
                        case "MinAFFlux": FGV.FASTAutofocus.MinFlux = Convert.ToInt32(textbox.Text.FASTReplaceDecSep()); break;
                        case "InitialFindStarMag": FGV.FASTAutofocus.InitialMagnitudeForFocusStar = Convert.ToDouble(textbox.Text.FASTReplaceDecSep()); break;
                        case nameof(FGV.FASTAutofocus.DeltaHFD): FGV.FASTAutofocus.DeltaHFD = Convert.ToDouble(textbox.Text.FASTReplaceDecSep()); break;
                        case "AIForFocus": FGV.FASTAutofocus.AIStarDetection = checkbox.Checked; break;
                        case "ROIX": FGV.FASTAutofocus.RoIX = Convert.ToInt16(textbox.Text.FASTReplaceDecSep()); break;
                        case "ROIY": FGV.FASTAutofocus.RoIY = Convert.ToInt16(textbox.Text.FASTReplaceDecSep()); break;
                        case "ROIW": FGV.FASTAutofocus.RoIW = Convert.ToInt16(textbox.Text.FASTReplaceDecSep()); break;
                        case "ROIH": FGV.FASTAutofocus.RoIH = Convert.ToInt16(textbox.Text.FASTReplaceDecSep()); break;
                        case nameof(FGV.FASTAutofocus.HFD): FGV.FASTAutofocus.HFD = checkbox.Checked; break;
                        // Only the upper bound is clamped, so 150 becomes 100 while a negative
                        // value is kept as is.
                        case nameof(FGV.FASTAutofocus.FOVPercentage): FGV.FASTAutofocus.FOVPercentage = Convert.ToDouble(textbox.Text.FASTReplaceDecSep()); if (FGV.FASTAutofocus.FOVPercentage > 100) FGV.FASTAutofocus.FOVPercentage = 100; break;
                        case nameof(FGV.FASTAutofocus.LoadVCurve): FGV.FASTAutofocus.LoadVCurve = checkbox.Checked; break;
                        case "AutoFindStar": FGV.FASTAutofocus.AutoFindFocusStar = checkbox.Checked; break;
                        case "MetricComputations": FGV.FASTAutofocus.MetricComputationAttempts = Convert.ToInt16(textbox.Text.FASTReplaceDecSep()); break;
                        case "MetricComputationsForVCurve": FGV.FASTAutofocus.MetricComputationAttemptsForVCurve = Convert.ToInt16(textbox.Text.FASTReplaceDecSep()); break;
                        // This case reads the current StarDetectionKernelMaxSize and
                        // MetricComputationAttempts. Its outcome therefore depends on whether the
                        // MaxKernel and MetricComputations elements come before or after it in the
                        // file.
                        case nameof(FGV.FASTAutofocus.FocusOnField):
                            {
                                FGV.FASTAutofocus.FocusOnField = checkbox.Checked;
                                // When enabled, the current kernel size and attempt count are
                                // saved to the backups and replaced with 80 and 1. If MaxKernel or
                                // MetricComputations appear later in the file, they overwrite
                                // these forced values, and the backups keep the earlier values.
                                if (FGV.FASTAutofocus.FocusOnField)
                                {
                                    FGV.FASTAutofocus.StarDetectionKernelMaxSizeBackup = FGV.FASTAutofocus.StarDetectionKernelMaxSize;
                                    FGV.FASTAutofocus.MetricComputationAttemptsBackup = FGV.FASTAutofocus.MetricComputationAttempts;
                                    FGV.FASTAutofocus.MetricComputationAttempts = 1;
                                    FGV.FASTAutofocus.StarDetectionKernelMaxSize = 80;
                                }
                                else
                                {
                                    // When disabled, each backup is restored only if it is not -1;
                                    // otherwise the current value stays. For example, a backup of
                                    // 30 restores a kernel size of 30, while a backup of -1 leaves
                                    // the loaded size untouched.
                                    if (FGV.FASTAutofocus.StarDetectionKernelMaxSizeBackup != -1)
                                    {
                                        FGV.FASTAutofocus.StarDetectionKernelMaxSize = FGV.FASTAutofocus.StarDetectionKernelMaxSizeBackup;
                                    }
                                    if (FGV.FASTAutofocus.MetricComputationAttemptsBackup != -1)
                                    {
                                        FGV.FASTAutofocus.MetricComputationAttempts = FGV.FASTAutofocus.MetricComputationAttemptsBackup;
                                    }
                                }
                            }
                            break;
                        case nameof(FGV.FASTAutofocus.FocusOnFieldMinStars):
                            FGV.FASTAutofocus.FocusOnFieldMinStars = Convert.ToInt16(textbox.Text.FASTReplaceDecSep());
                            // Values of 10 or less, or above 100, are replaced by 50. For example,
                            // 10 becomes 50, while 11 and 100 are kept.
                            if (FGV.FASTAutofocus.FocusOnFieldMinStars <= 10 || FGV.FASTAutofocus.FocusOnFieldMinStars > 100) FGV.FASTAutofocus.FocusOnFieldMinStars = 50;
                            break;
                        case "DefocusHFDTarget": FGV.FASTAutofocus.DefocusThreshold = Convert.ToDouble(textbox.Text.FASTReplaceDecSep()); break;
                        case nameof(FGV.FASTAutofocus.LinearInterpolation): FGV.FASTAutofocus.LinearInterpolation = checkbox.Checked; break;
                        case "NewHFDRoutine": FGV.FASTAutofocus.UseNewHFDRoutine = checkbox.Checked; break;
                        case nameof(FGV.FASTAutofocus.TakeCheckFrame): FGV.FASTAutofocus.TakeCheckFrame = checkbox.Checked; break;
                        // This value is parsed straight from the staged text without
                        // FASTReplaceDecSep, unlike the other numeric settings.
                        case nameof(FGV.FASTAutofocus.PolyOrder): FGV.FASTAutofocus.PolyOrder = Convert.ToInt32(textbox.Text); break;
                        case nameof(FGV.FASTAutofocus.OutDefocusing): FGV.FASTAutofocus.OutDefocusing = checkbox.Checked; break;
                        case nameof(FGV.FASTAutofocus.MinTargetExposureAllowed): FGV.FASTAutofocus.MinTargetExposureAllowed = Convert.ToDouble(textbox.Text.FASTReplaceDecSep()); break;
                        case nameof(FGV.FASTAutofocus.MaxTargetExposureAllowed): FGV.FASTAutofocus.MaxTargetExposureAllowed = Convert.ToDouble(textbox.Text.FASTReplaceDecSep()); break;
                        case nameof(FGV.FASTAutofocus.MaxAutofocusAttempts): FGV.FASTAutofocus.MaxAutofocusAttempts = Convert.ToInt16(textbox.Text.FASTReplaceDecSep()); break;
                        case nameof(FGV.FASTAutofocus.CheckForAdditionalStarsInFocusArea): FGV.FASTAutofocus.CheckForAdditionalStarsInFocusArea = checkbox.Checked; break;
                        case nameof(FGV.FASTAutofocus.UseClusteredPeakDetection): FGV.FASTAutofocus.UseClusteredPeakDetection = checkbox.Checked; break;
                        case nameof(FGV.FASTAutofocus.MaxHFDForRunningAutofocusAgain): FGV.FASTAutofocus.MaxHFDForRunningAutofocusAgain = Convert.ToDouble(textbox.Text.FASTReplaceDecSep()); break;
                        case "AFMessageType": FGV.FASTAutofocus.MessageType = textbox.Text; break;
                        case "AFCorrectionFactor": FGV.FASTAutofocus.CorrectionFactor = Convert.ToDouble(textbox.Text.FASTReplaceDecSep()); break;
                        case "AFManualNearfocus": FGV.FASTAutofocus.ManualNearFocus = Convert.ToDouble(textbox.Text.FASTReplaceDecSep()); break;
                        case "AFManualOutOfFocus": FGV.FASTAutofocus.ManualOutOfFocus = Convert.ToDouble(textbox.Text.FASTReplaceDecSep()); break;
                        case "AFDisableRoIAutoCalculation": FGV.FASTAutofocus.DisableRoIAutoCalculation = checkbox.Checked; break;
                        case "AFWeightedIntensityForHFDCalculation": FGV.FASTAutofocus.WeightedIntensityForHFDCalculation = checkbox.Checked; break;
                        case "AFOnErrorTriggerAutoFocusStarFindProcedure": FGV.FASTAutofocus.OnErrorTriggerAutoFocusStarFindProcedure = checkbox.Checked; break;
                        case nameof(FGV.FASTAutofocus.MaxFocusStarDistance): FGV.FASTAutofocus.MaxFocusStarDistance = Convert.ToDouble(textbox.Text.FASTReplaceDecSep()); break;
                        case nameof(FGV.FASTAutofocus.UseAutoFindStar): FGV.FASTAutofocus.UseAutoFindStar = checkbox.Checked; break;
                        case nameof(FGV.FASTAutofocus.OnAutofindStarErrorSessionCanGoOn): FGV.FASTAutofocus.OnAutofindStarErrorSessionCanGoOn = checkbox.Checked; break;
                        case nameof(FGV.FASTAutofocus.BackToLastDitheredPosition): FGV.FASTAutofocus.BackToLastDitheredPosition = checkbox.Checked; break;
                        case nameof(FGV.FASTAutofocus.SaveStarDetectionImage): FGV.FASTAutofocus.SaveStarDetectionImage = checkbox.Checked; break;
                        case "AINetworkPath": FGV.NetworkPath = textbox.Text; break;
                        case "AIEnabled": FGV.FASTPlateSolve.AIOn = checkbox.Checked; break;
                        // The backup is set to the value just loaded. InitialExposureFactor,
                        // MaxStars and the RA/DEC correction percentages below follow the same
                        // pattern, so each backup matches the file.
                        case "FAGExposure": FGV.FASTAutoGuiding.Exposure = Convert.ToDouble(textbox.Text.FASTReplaceDecSep()); FGV.FASTAutoGuiding.ExposureBackup = FGV.FASTAutoGuiding.Exposure; break;
                        case "FAGInitialExposureFactor": FGV.FASTAutoGuiding.InitialExposureFactor = Convert.ToDouble(textbox.Text.FASTReplaceDecSep()); FGV.FASTAutoGuiding.InitialExposureFactorBackup = FGV.FASTAutoGuiding.InitialExposureFactor; break;
                        case "FAGMinCalibrationDistance": FGV.FASTAutoGuiding.CalibrationMinDistance = Convert.ToDouble(textbox.Text.FASTReplaceDecSep()); break;
                        case "FAGCalibrationImpulse": FGV.FASTAutoGuiding.CalibrationImpulseDurationMS = Convert.ToInt16(textbox.Text.FASTReplaceDecSep()); break;
                        case "FAGMinFlux": FGV.FASTAutoGuiding.MinFlux = Convert.ToInt32(textbox.Text.FASTReplaceDecSep()); break;
                        case "FAGMaxFlux": FGV.FASTAutoGuiding.MaxFlux = Convert.ToInt32(textbox.Text.FASTReplaceDecSep()); break;
                        case "FAGMaxStars": FGV.FASTAutoGuiding.MaxStars = Convert.ToInt16(textbox.Text.FASTReplaceDecSep()); FGV.FASTAutoGuiding.MaxStarsBackup = FGV.FASTAutoGuiding.MaxStars; break;
                        case "FAGMaxRAPulse": FGV.FASTAutoGuiding.MaxRAImpulseMS = Convert.ToInt16(textbox.Text.FASTReplaceDecSep()); break;
                        case "FAGMaxDECPulse": FGV.FASTAutoGuiding.MaxDECImpulseMS = Convert.ToInt16(textbox.Text.FASTReplaceDecSep()); break;
                        // A percentage outside 0..1 becomes 0.5 before the backup is copied, so
                        // the backup never holds the out-of-range value. For example, 1.5 gives
                        // 0.5 in both fields.
                        case "FAGCorrectionRAPerc": FGV.FASTAutoGuiding.CorrectionPercentageRA = Convert.ToDouble(textbox.Text.FASTReplaceDecSep()); if (FGV.FASTAutoGuiding.CorrectionPercentageRA < 0 || FGV.FASTAutoGuiding.CorrectionPercentageRA > 1) FGV.FASTAutoGuiding.CorrectionPercentageRA = 0.5; FGV.FASTAutoGuiding.CorrectionPercentageRABackup = FGV.FASTAutoGuiding.CorrectionPercentageRA; break;
                        case "FAGCorrectionDECPerc": FGV.FASTAutoGuiding.CorrectionPercentageDEC = Convert.ToDouble(textbox.Text.FASTReplaceDecSep()); if (FGV.FASTAutoGuiding.CorrectionPercentageDEC < 0 || FGV.FASTAutoGuiding.CorrectionPercentageDEC > 1) FGV.FASTAutoGuiding.CorrectionPercentageDEC = 0.5; FGV.FASTAutoGuiding.CorrectionPercentageDECBackup = FGV.FASTAutoGuiding.CorrectionPercentageDEC; break;
                        case "FAGMinDeltaRAForCorrection": FGV.FASTAutoGuiding.MinRADeltaForPulse = Convert.ToDouble(textbox.Text.FASTReplaceDecSep()); break;
                        case "FAGMinDeltaDECForCorrection": FGV.FASTAutoGuiding.MinDECDeltaForPulse = Convert.ToDouble(textbox.Text.FASTReplaceDecSep()); break;
                        case "FAGCalibrationAttempts": FGV.FASTAutoGuiding.CalibrationAttempts = Convert.ToInt16(textbox.Text.FASTReplaceDecSep()); break;
                        case nameof(FGV.FASTAutoGuiding.SkipCalibrationInSession): FGV.FASTAutoGuiding.SkipCalibrationInSession = checkbox.Checked; break;
                        case "FAGSettlingTime": FGV.FASTAutoGuiding.SettlingTime = Convert.ToInt16(textbox.Text.FASTReplaceDecSep()); break;
                        case "FAGSettlingTimeout": FGV.FASTAutoGuiding.SettlingTimeout = Convert.ToInt16(textbox.Text.FASTReplaceDecSep()); break;
                        // One element drives both axes: the DEC settling limit is copied from the
                        // RA value just loaded.
                        case "FAGMaxDistanceForSettling": FGV.FASTAutoGuiding.MaxRAForBeingSettled = Convert.ToDouble(textbox.Text.FASTReplaceDecSep()); FGV.FASTAutoGuiding.MaxDECForBeingSettled = FGV.FASTAutoGuiding.MaxRAForBeingSettled; break;
                        case nameof(FGV.FASTAutoGuiding.ApplyNoiseReduction): FGV.FASTAutoGuiding.ApplyNoiseReduction = checkbox.Checked; break;
                        case nameof(FGV.FASTAutoGuiding.SaveGuiderImage): FGV.FASTAutoGuiding.SaveGuiderImage = checkbox.Checked; break;
                        case nameof(FGV.FASTAutoGuiding.ResampleGuiderImage): FGV.FASTAutoGuiding.ResampleGuiderImage = checkbox.Checked; break;
                        case "EqualizeRMS": FGV.FASTAutoGuiding.RMSEqualizationEnabled = checkbox.Checked; break;
                        case "MaxRMSForEqualization": FGV.FASTAutoGuiding.MaxRMSDeltaForStartingEqualization = Convert.ToDouble(textbox.Text.FASTReplaceDecSep()); break;
                        case "RACorrectionPercentageForEqualization": FGV.FASTAutoGuiding.CorrectionPercentageRAForEqualization = Convert.ToDouble(textbox.Text.FASTReplaceDecSep()); break;
                        case "DECCorrectionPercentageForEqualization": FGV.FASTAutoGuiding.CorrectionPercentageDECForEqualization = Convert.ToDouble(textbox.Text.FASTReplaceDecSep()); break;
                        case "FASTAGStarArea": FGV.FASTAutoGuiding.StarArea = Convert.ToInt16(textbox.Text.FASTReplaceDecSep()); break;
                        case "FASTAGUseAI": FGV.FASTAutoGuiding.UseAI = checkbox.Checked; break;
                        case "FASTAGMaxExposureAllowed": FGV.FASTAutoGuiding.MaxExposureAllowed = Convert.ToDouble(textbox.Text.FASTReplaceDecSep()); break;
                        case "FASTAGMaxStarsAllowed": FGV.FASTAutoGuiding.MaxStarsAllowed = Convert.ToInt16(textbox.Text.FASTReplaceDecSep()); break;
                        case "FASTAGAdaptiveGuidingActive": FGV.FASTAutoGuiding.AdaptiveGuidingActive = checkbox.Checked; break;
                        case "FASTAGMaxSwingingAlerts": FGV.FASTAutoGuiding.MaxSwingingAlerts = Convert.ToInt16(textbox.Text.FASTReplaceDecSep()); break;
                        case nameof(FGV.FASTAutoGuiding.DisableCalibrationFlip): FGV.FASTAutoGuiding.DisableCalibrationFlip = checkbox.Checked; break;
                        case nameof(FGV.FASTAutoGuiding.ForceCalibrationAfterMeridianFlip): FGV.FASTAutoGuiding.ForceCalibrationAfterMeridianFlip = checkbox.Checked; break;
                        case nameof(FGV.FASTAutoGuiding.MaxCalibrationStepsForRaisingError): FGV.FASTAutoGuiding.MaxCalibrationStepsForRaisingError = Convert.ToInt16(textbox.Text.FASTReplaceDecSep()); break;
                        case nameof(FGV.FASTAutoGuiding.PulseDirectOnCamera): FGV.FASTAutoGuiding.PulseDirectOnCamera = checkbox.Checked; break;
                        case "AGBinning": FGV.FASTAutoGuiding.Binning = Convert.ToInt16(textbox.Text.FASTReplaceDecSep()); break;
                        case nameof(FGV.FASTAutoGuiding.DelayBetweenCorrections): FGV.FASTAutoGuiding.DelayBetweenCorrections = Convert.ToInt16(textbox.Text.FASTReplaceDecSep()); break;
                        case nameof(FGV.FASTTelegram.TelegramChatID): FGV.FASTTelegram.TelegramChatID = textbox.Text; break;
                        case "TelegramEnabled": FGV.FASTTelegram.CanSendMessages = checkbox.Checked; break;
                        // The Critical and PHD2 entries both write MessagePriority. An unchecked
                        // entry writes None only when the field currently holds its own priority.
                        // For example, Critical "X" followed by PHD2 "" leaves Critical.
                        case "TelegramCriticalMessages":
                            {
                                if (radiobutton.Checked)
                                {
                                    FGV.FASTTelegram.MessagePriority = FGV.TelegramMessagePriority.Critical;
                                }
                                else
                                {
                                    if (FGV.FASTTelegram.MessagePriority == FGV.TelegramMessagePriority.Critical)
                                        FGV.FASTTelegram.MessagePriority = FGV.TelegramMessagePriority.None;
                                }
                            }
                            break;
                        // Same shared field as TelegramCriticalMessages. A checked PHD2 entry is
                        // kept if an unchecked Critical entry comes after it.
                        case "TelegramPHD2Messages":
                            {
                                if (radiobutton.Checked)
                                {
                                    FGV.FASTTelegram.MessagePriority = FGV.TelegramMessagePriority.PHD2;
                                }
                                else
                                {
                                    if (FGV.FASTTelegram.MessagePriority == FGV.TelegramMessagePriority.PHD2)
                                        FGV.FASTTelegram.MessagePriority = FGV.TelegramMessagePriority.None;
                                }
                            }
                            break;
                        case "DitheringEnabled": FGV.FASTDithering.DitheringIsEnabled = checkbox.Checked; break;
                        case "DitheringShift": FGV.FASTDithering.ArcSecShift = Convert.ToDouble(textbox.Text.FASTReplaceDecSep()); break;
                        // Validation has its own try, so a bad pattern falls back to the default
                        // and the outer loop continues with the next element instead of ending the
                        // load.
                        case nameof(FGV.FASTDithering.DitheringPattern):
                            {
                                try
                                {
                                    // The pattern is uppercased first, so "+r;-d" is stored as
                                    // "+R;-D" and passes the checks below.
                                    FGV.FASTDithering.DitheringPattern = textbox.Text.ToUpper();
                                    string[] splitStr = FGV.FASTDithering.DitheringPattern.Split(';');
                                    foreach(string Str in splitStr)
                                    {
                                        // Each token must be exactly two characters: a sign, then
                                        // D or R. An empty token (from an empty element or a
                                        // trailing ';') makes Str[0] throw, and a one-character
                                        // token makes Str[1] throw; both end in the catch. For
                                        // example, "+R;+D;" fails on its final empty token.
                                        if (Str.Length > 2) throw new Exception();
                                        if (Str[0] != '+' && Str[0] != '-') throw new Exception();
                                        if (Str[1] != 'D' && Str[1] != 'R') throw new Exception();
                                    }
                                }
                                catch
                                {
                                    // The fallback replaces the whole pattern, not just the bad
                                    // token, so one invalid entry discards the rest of the pattern
                                    // too.
                                    FGV.FASTDithering.DitheringPattern = "+R;+D;-R;-R;-D;-D;+R;+D";
                                }
                            } break;
                        case "RDACheckIfRDARestartIsRequired": FGV.RDA.CheckIfRDARestartIsRequired = checkbox.Checked; break;
                        case nameof(FGV.RDA.RDAPath): FGV.RDA.RDAPath = textbox.Text; break;
                        case nameof(FGV.RDA.RDAProcessName): FGV.RDA.RDAProcessName = textbox.Text; break;
                        // Port numbers are Int32 and must parse as whole numbers; a non-numeric or
                        // decimal value ends the load at this element.
                        case "FCServerPort": FGV.FASTCommunications.ListeningPort = Convert.ToInt32(textbox.Text.FASTReplaceDecSep()); break;
                        case "FCConnectingPort": FGV.FASTCommunications.ConnectingPort = Convert.ToInt32(textbox.Text.FASTReplaceDecSep()); break;
                        case "FCServerAddress": FGV.FASTCommunications.ServerAddress = textbox.Text; break;
                        case nameof(FGV.FASTPollingFrequencies.WaitTimeForConnectionToDevices): FGV.FASTPollingFrequencies.WaitTimeForConnectionToDevices = Convert.ToInt32(textbox.Text.FASTReplaceDecSep()); break;
                        // Unknown tags are skipped without error, so extra or unrecognised
                        // elements do not stop the load.
                        default: break;
                    }
                }
            }
            catch (Exception Ex) { FASTTools.Tools.WriteTrace(Ex, FGV.TraceFile, FGV.FASTTrace.WriteTraceFile); }
        }

    }
}
