/*
 * Writes the program's current configuration, read from the settings groups reachable through
 * FASTGlobals, to an XML file at a path the caller chooses. One method builds a single Settings
 * root with one child element per value, makes sure the target folder exists, and saves the
 * document. Boolean settings become an element holding "X" when true and no text when false.
 * Numeric and other values are turned into text by the FASTToString extension from FASTTools,
 * though a few values are passed to LINQ to XML as they are or go through plain ToString. Any
 * exception stops the save and is only written to the trace file; the caller is not told.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml.Linq;
using FASTTools;

namespace FAST
{
    public partial class FASTMainCompact : Form
    {
        /// <summary>
        /// Builds the whole XML tree in memory before writing anything. Filename is the full target
        /// path, and its folder part is created when missing. The element names, not the property
        /// names, are the keys in the saved file, and several of them differ from the property they
        /// hold (WaitForML holds StopSessionWaitingForMeridianFlip, AnalyzeImage holds
        /// FramingQualityCheck). Renaming an element therefore changes the file format even when
        /// the property stays the same.
        /// </summary>
        private void savesettingstofile(string Filename)
        {
            // The try covers reading every setting as well as writing the file. Because xDoc.Save
            // is the last step, an exception thrown while reading any property, such as a settings
            // group being null, abandons the save before the disk is touched. In that case a file
            // already at Filename keeps its previous content.
            try
            {
                XDocument xDoc = new XDocument();

                foreach (XElement xChild in xDoc.Elements())
                    xChild.Remove();

                // Every setting becomes a direct child of this one root. Children are written in
                // the order of the Add calls below, so the blocks and blank lines here set the
                // layout of the file. The order has no effect on lookup by element name.
                XElement xRoot = new XElement("Settings");

                // Optics and camera block. Non-boolean values are turned into text with
                // FASTToString before they become element content, so the saved text is whatever
                // that extension produces for the value's type.
                xRoot.Add(new XElement("FocalLength", FASTGlobals.FASTOptics.FocalLength.FASTToString()));
                xRoot.Add(new XElement("FOVOrientation", FASTGlobals.FASTOptics.PositionAngle.FASTToString()));
                xRoot.Add(new XElement("CameraPixelSize", FASTGlobals.FASTOptics.PixelSize.FASTToString()));
                // The cast to object makes the call bind to the FASTToString overload that accepts
                // object, not to a type-specific one. Every value wrapped this way in this method
                // is formatted by that overload.
                xRoot.Add(new XElement("SensorW", ((object)FASTGlobals.FASTOptics.Width).FASTToString()));
                xRoot.Add(new XElement("SensorH", ((object)FASTGlobals.FASTOptics.Height).FASTToString()));
                xRoot.Add(new XElement("CoolerTimeout", ((object)FASTGlobals.FASTOptics.CoolerTimeout).FASTToString()));
                // AltitudeLimit comes straight from FASTGlobals rather than from the optics group,
                // even though it is saved in the optics block.
                xRoot.Add(new XElement("AltitudeLimit", FASTGlobals.RAAltitudeLimit.FASTToString()));
                // Boolean encoding used throughout: true gives the text "X", and false gives an
                // element that is present but has no text. A reader must test for the X marker,
                // because the element's presence alone says nothing about the value.
                xRoot.Add(new XElement("OAG", FASTGlobals.FASTOptics.OAG ? "X" : ""));
                xRoot.Add(new XElement("CoolerUsageForWarmUpEndCheck", FASTGlobals.FASTOptics.CoolerUsageForWarmUpEndCheck ? "X" : ""));
                xRoot.Add(new XElement("WarmUpTempStep", FASTGlobals.FASTOptics.WarmUpTempStep.FASTToString()));
                xRoot.Add(new XElement("WarmUpWaitTimeBetweenSteps", ((object)FASTGlobals.FASTOptics.WarmUpWaitTimeBetweenSteps).FASTToString()));

                // Guide scope and PHD2 block. The two optics values saved first sit with the
                // guider settings because they describe the guide camera.
                xRoot.Add(new XElement("GuideScopeFocalLength", FASTGlobals.FASTOptics.GuideScopeFocalLength.FASTToString()));
                xRoot.Add(new XElement("GuiderPixelSize", FASTGlobals.FASTOptics.GuiderPixelSize.FASTToString()));
                xRoot.Add(new XElement("IgnoreMeridianFlipChecks", FASTGlobals.FASTOptics.IgnoreMeridianFlipChecks ? "X" : ""));
                xRoot.Add(new XElement("MaxPixelsPHD2Settling", FASTGlobals.PHD2.PixelsForSettling.FASTToString()));
                xRoot.Add(new XElement("MaxTimePHD2Settling", ((object)FASTGlobals.PHD2.SettlingTimeout).FASTToString()));
                xRoot.Add(new XElement("MinTimeForBeingSettled", ((object)FASTGlobals.PHD2.TimeForBeingSettled).FASTToString()));
                // The folder path is formatted with FASTToString like the numbers, not passed as
                // raw content.
                xRoot.Add(new XElement("PHD2Folder", FASTGlobals.PHD2.PHD2Folder.FASTToString()));
                xRoot.Add(new XElement("PHD2MaxFlux", ((object)FASTGlobals.PHD2.MaxFlux).FASTToString()));
                xRoot.Add(new XElement("PHD2MinFlux", ((object)FASTGlobals.PHD2.MinFlux).FASTToString()));
                // The element is named PHD2Orchestration, but the flag read is FASTIsOrchestrated.
                xRoot.Add(new XElement("PHD2Orchestration", FASTGlobals.PHD2.FASTIsOrchestrated ? "X" : ""));
                xRoot.Add(new XElement("DistanceForNotification", FASTGlobals.PHD2.DistanceForNotification.FASTToString()));
                xRoot.Add(new XElement("MaxFindStarAttempts", ((object)FASTGlobals.PHD2.MaxFindStarAttempts).FASTToString()));
                xRoot.Add(new XElement("MaxStarLostEvents", ((object)FASTGlobals.PHD2.MaxStarLostEvents).FASTToString()));
                xRoot.Add(new XElement("PHD2StarArea", ((object)FASTGlobals.PHD2.StarArea).FASTToString()));
                xRoot.Add(new XElement("PHD2SavePeaks", FASTGlobals.PHD2.SavePeaks ? "X" : ""));
                xRoot.Add(new XElement("PHD2UseAI", FASTGlobals.PHD2.UseAI ? "X" : ""));
                xRoot.Add(new XElement("PHD2ClearCalibrationAfterMeridianFlip", FASTGlobals.PHD2.ClearCalibrationAfterMeridianFlip ? "X" : ""));
                xRoot.Add(new XElement("PHD2AllowFASTToSelectGuideStar", FASTGlobals.PHD2.AllowFASTToSelectGuideStar ? "X" : ""));
                xRoot.Add(new XElement("PHD2ClearCalibrationAtSessionStart", FASTGlobals.PHD2.ClearCalibrationAtSessionStart ? "X" : ""));
                xRoot.Add(new XElement("PHD2Exposure", ((object)FASTGlobals.PHD2.Exposure).FASTToString()));
                // ProfileID is passed to XElement without FASTToString, so LINQ to XML converts it
                // to text itself. A null value gives an empty element, because XElement ignores
                // null content.
                xRoot.Add(new XElement("PHD2ProfileID", FASTGlobals.PHD2.ProfileID));
                // Session, plate-solve and device-usage settings follow. Several names are
                // abbreviations of the property they hold, for example TargetProximityTolerance
                // for TargetProximityPixelTolerance and WaitTimeForML for WaitTimeForMeridianFlip.
                xRoot.Add(new XElement("TargetProximityTolerance", ((object)FASTGlobals.TargetProximityPixelTolerance).FASTToString()));
                xRoot.Add(new XElement("WaitForML", FASTGlobals.FASTSession.StopSessionWaitingForMeridianFlip ? "X" : ""));
                xRoot.Add(new XElement("WaitTimeForML", FASTGlobals.FASTSession.WaitTimeForMeridianFlip.FASTToString()));
                xRoot.Add(new XElement("HangTimeout", ((object)FASTGlobals.FASTSession.HangTimeout).FASTToString()));
                xRoot.Add(new XElement("SlewingTrials", ((object)FASTGlobals.FASTPlateSolve.SlewingTrials).FASTToString()));
                xRoot.Add(new XElement("AnalyzeImage", FASTGlobals.FASTSession.FramingQualityCheck ? "X" : ""));
                // A hyphen is allowed inside an XML name as long as it is not the first character,
                // so V-CurvePath is a valid element name.
                xRoot.Add(new XElement("V-CurvePath", FASTGlobals.FASTAutofocus.VCurvePath.FASTToString()));
                xRoot.Add(new XElement("DisconnectOnAbort", FASTGlobals.FASTSession.OnAbortDisconnect ? "X" : ""));
                xRoot.Add(new XElement("ParkAtClose", FASTGlobals.FASTOptics.ParkAtClose ? "X" : ""));
                xRoot.Add(new XElement("HIPSearchRadius", FASTGlobals.FASTCatalogues.HIPRadiusRestriction.FASTToString()));
                xRoot.Add(new XElement("EnableFocusPointRecalculation", FASTGlobals.FASTSession.EnableFocusPointRecalculation ? "X" : ""));
                xRoot.Add(new XElement("UseASCOMForCamera", FASTGlobals.FASTOptics.IsASCOMCamera ? "X" : ""));
                xRoot.Add(new XElement("NoFilterWheel", FASTGlobals.FASTSession.NoFilterWheel ? "X" : ""));

                // This on/off switch for the built-in autoguider is saved in this block. Its
                // numeric parameters are saved much further down under the FAG and FASTAG
                // prefixes.
                xRoot.Add(new XElement("FASTAutoGuiding", FASTGlobals.FASTAutoGuiding.FASTGuidingOn ? "X" : ""));
                xRoot.Add(new XElement("ComputeADU", FASTGlobals.FASTOptics.ComputeADU ? "X" : ""));
                xRoot.Add(new XElement("NoFocuser", FASTGlobals.FASTSession.NoFocuser ? "X" : ""));
                xRoot.Add(new XElement("FASTAutofocus", FASTGlobals.FASTSession.UseFASTAutofocus ? "X" : ""));
                xRoot.Add(new XElement("FocusMax", FASTGlobals.FASTSession.UseFocusMax ? "X" : ""));
                xRoot.Add(new XElement("SolveOnSlew", FASTGlobals.FASTPlateSolve.PlateSolveOnSlew ? "X" : ""));
                xRoot.Add(new XElement("OverrideMainFilter", FASTGlobals.FASTPlateSolve.OverrideMainFilterWithCurrentFilter ? "X" : ""));
                // IdleAfterMF is the only meridian-flip value in this block that is cast to
                // object. WaitTimeForML, saved above, calls FASTToString directly, so the two may
                // be formatted by different overloads.
                xRoot.Add(new XElement("IdleAfterMF", ((object)FASTGlobals.FASTSession.IdleTimeAfterMeridianFlip).FASTToString()));
                xRoot.Add(new XElement("EnableRemoteActions", FASTGlobals.FASTSession.EnableRemoteActions ? "X" : ""));
                xRoot.Add(new XElement("CanPlaySounds", FASTGlobals.CanPlaySounds ? "X" : ""));
                xRoot.Add(new XElement("MaxReschedulingAttempts", ((object)FASTGlobals.FASTSession.MaxReschedulingAttempts).FASTToString()));
                xRoot.Add(new XElement("InterfaceMaximDL", FASTGlobals.FASTOptics.InterfaceMaximDL ? "X" : ""));

                // Polar-alignment block. All four numeric values call FASTToString directly, with
                // no object cast.
                xRoot.Add(new XElement("DecForPA", FASTGlobals.FASTPolarAlignment.Declination.FASTToString()));
                xRoot.Add(new XElement("RightAscensionSpacing", FASTGlobals.FASTPolarAlignment.RASpacing.FASTToString()));
                xRoot.Add(new XElement("PAExposureTime", FASTGlobals.FASTPolarAlignment.ExposureTime.FASTToString()));
                xRoot.Add(new XElement("PAMinAltitude", FASTGlobals.FASTPolarAlignment.MinimumAltitude.FASTToString()));

                // The west/east choice for polar alignment is stored as a single flag, where "X"
                // means WestPA is true.
                xRoot.Add(new XElement("WESTPa", FASTGlobals.FASTPolarAlignment.WestPA ? "X" : ""));

                // Guardian block. The three file names are passed as raw content, so an empty or
                // null name produces an element with no text. The interval and polling values that
                // follow are cast to object before formatting.
                xRoot.Add(new XElement("FGFASTAliveFilename", FASTGlobals.FASTGuardian.FASTAliveFilename));
                xRoot.Add(new XElement("FGFASTMustBeRestartedFilename", FASTGlobals.FASTGuardian.FASTMustBeRestartedFilename));
                xRoot.Add(new XElement("FGSessionIsActiveFilename", FASTGlobals.FASTGuardian.SessionIsActiveFilename));
                xRoot.Add(new XElement("FGMaxTimeSpanBetweenAliveFiles", ((object)FASTGlobals.FASTGuardian.MaxTimeSpanBetweenAliveFiles).FASTToString()));
                xRoot.Add(new XElement("FGPollingFrequency", ((object)FASTGlobals.FASTGuardian.PollingFrequency).FASTToString()));
                xRoot.Add(new XElement("FGEnableGuardian", FASTGlobals.FASTGuardian.EnableGuardian ? "X" : ""));

                // Plate-solve parameters. BinningForSlewing is saved under PlateSolveBinning, and
                // the magnitude limits under PSMaxMag and PSMinMag.
                xRoot.Add(new XElement("PlateSolveBinning", ((object)FASTGlobals.FASTPlateSolve.BinningForSlewing).FASTToString()));
                xRoot.Add(new XElement("PSSearchRadiusPercentage", FASTGlobals.FASTPlateSolve.PSSearchRadiusPercentage.FASTToString()));
                xRoot.Add(new XElement("PSMaxMag", FASTGlobals.FASTPlateSolve.MaxMagnitude.FASTToString()));
                xRoot.Add(new XElement("PSMinMag", FASTGlobals.FASTPlateSolve.MinMagnitude.FASTToString()));
                xRoot.Add(new XElement("PSMaxStars", ((object)FASTGlobals.FASTPlateSolve.MaxStars).FASTToString()));
                xRoot.Add(new XElement("PSMaxTriangles", ((object)FASTGlobals.FASTPlateSolve.MaxTriangles).FASTToString()));
                xRoot.Add(new XElement("PlateSolveExposure", FASTGlobals.FASTPlateSolve.Exposure.FASTToString()));
                // KernelSize and, a few lines below, MessageType are passed to XElement without
                // any conversion. Their text is therefore LINQ to XML's own rendering of the
                // value.
                xRoot.Add(new XElement("PSKernelSize", FASTGlobals.FASTPlateSolve.KernelSize));
                xRoot.Add(new XElement("PSTrialNumber", ((object)FASTGlobals.FASTPlateSolve.PSTrials).FASTToString()));
                xRoot.Add(new XElement("PSResampling", FASTGlobals.FASTPlateSolve.ResampleOnPlateSolve ? "X" : ""));
                // The element is named BlindSolve, but the flag read is QuasiBlindSolve.
                xRoot.Add(new XElement("BlindSolve", FASTGlobals.FASTPlateSolve.QuasiBlindSolve ? "X" : ""));
                xRoot.Add(new XElement("PSStarArea", ((object)FASTGlobals.FASTPlateSolve.StarArea).FASTToString()));
                xRoot.Add(new XElement("PSSavePeaks", FASTGlobals.FASTPlateSolve.SavePeaks ? "X" : ""));
                xRoot.Add(new XElement("DisableSync", FASTGlobals.FASTPlateSolve.DisableSync ? "X" : ""));
                xRoot.Add(new XElement("PSMessageType", FASTGlobals.FASTPlateSolve.MessageType));

                // Autofocus block, the largest group. It is mostly formatted values with
                // interleaved X flags, and InitialExposureDuration is saved under
                // AutoFocusExposureDuration.
                xRoot.Add(new XElement("FocuserStepAmplitude", ((object)FASTGlobals.FASTAutofocus.StepAmplitude).FASTToString()));
                xRoot.Add(new XElement("VCurveSteps", ((object)FASTGlobals.FASTAutofocus.VCurveSteps).FASTToString()));
                xRoot.Add(new XElement("AutoFocusExposureDuration", FASTGlobals.FASTAutofocus.InitialExposureDuration.FASTToString()));
                xRoot.Add(new XElement("StarAreaHalfSize", FASTGlobals.FASTAutofocus.StarAreaHalfSize.FASTToString()));
                xRoot.Add(new XElement("MaxKernel", ((object)FASTGlobals.FASTAutofocus.StarDetectionKernelMaxSize).FASTToString()));
                xRoot.Add(new XElement("MinStarAreaHalfSize", FASTGlobals.FASTAutofocus.MinStarAreaHalfSize.FASTToString()));
                xRoot.Add(new XElement("TargetExposure", FASTGlobals.FASTAutofocus.TargetExposure.FASTToString()));
                xRoot.Add(new XElement("MaxAFFlux", ((object)FASTGlobals.FASTAutofocus.MaxFlux).FASTToString()));
                xRoot.Add(new XElement("MinAFFlux", ((object)FASTGlobals.FASTAutofocus.MinFlux).FASTToString()));
                xRoot.Add(new XElement("InitialFindStarMag", FASTGlobals.FASTAutofocus.InitialMagnitudeForFocusStar.FASTToString()));
                xRoot.Add(new XElement("DeltaHFD", FASTGlobals.FASTAutofocus.DeltaHFD.FASTToString()));
                xRoot.Add(new XElement("TargetExposureTolerance", FASTGlobals.FASTAutofocus.TargetExposureTolerance.FASTToString()));
                xRoot.Add(new XElement("AIForFocus", FASTGlobals.FASTAutofocus.AIStarDetection ? "X" : ""));
                // The region of interest is saved as four separate values: X, Y, width and height.
                // Each one is cast to object before formatting.
                xRoot.Add(new XElement("ROIX", ((object)FASTGlobals.FASTAutofocus.RoIX).FASTToString()));
                xRoot.Add(new XElement("ROIY", ((object)FASTGlobals.FASTAutofocus.RoIY).FASTToString()));
                xRoot.Add(new XElement("ROIW", ((object)FASTGlobals.FASTAutofocus.RoIW).FASTToString()));
                xRoot.Add(new XElement("ROIH", ((object)FASTGlobals.FASTAutofocus.RoIH).FASTToString()));

                // Autofocus flags and values continue here. DefocusHFDTarget holds
                // DefocusThreshold, and NewHFDRoutine holds UseNewHFDRoutine.
                xRoot.Add(new XElement("HFD", FASTGlobals.FASTAutofocus.HFD ? "X" : ""));
                xRoot.Add(new XElement("FOVPercentage", FASTGlobals.FASTAutofocus.FOVPercentage.FASTToString()));
                xRoot.Add(new XElement("LoadVCurve", FASTGlobals.FASTAutofocus.LoadVCurve ? "X" : ""));
                xRoot.Add(new XElement("AutoFindStar", FASTGlobals.FASTAutofocus.AutoFindFocusStar ? "X" : ""));
                xRoot.Add(new XElement("MetricComputations", ((object)FASTGlobals.FASTAutofocus.MetricComputationAttempts).FASTToString()));
                xRoot.Add(new XElement("MetricComputationsForVCurve", ((object)FASTGlobals.FASTAutofocus.MetricComputationAttemptsForVCurve).FASTToString()));
                xRoot.Add(new XElement("FocusOnField", FASTGlobals.FASTAutofocus.FocusOnField ? "X" : ""));
                xRoot.Add(new XElement("FocusOnFieldMinStars", ((object)FASTGlobals.FASTAutofocus.FocusOnFieldMinStars).FASTToString()));
                xRoot.Add(new XElement("DefocusHFDTarget", FASTGlobals.FASTAutofocus.DefocusThreshold.FASTToString()));
                xRoot.Add(new XElement("LinearInterpolation", FASTGlobals.FASTAutofocus.LinearInterpolation ? "X" : ""));
                xRoot.Add(new XElement("NewHFDRoutine", FASTGlobals.FASTAutofocus.UseNewHFDRoutine ? "X" : ""));
                xRoot.Add(new XElement("TakeCheckFrame", FASTGlobals.FASTAutofocus.TakeCheckFrame ? "X" : ""));

                // PolyOrder and the exposure bounds follow. MinTargetExposureAllowed and
                // MaxTargetExposureAllowed are saved as separate elements, and neither is compared
                // with the other before saving.
                xRoot.Add(new XElement("PolyOrder", ((object)FASTGlobals.FASTAutofocus.PolyOrder).FASTToString()));
                xRoot.Add(new XElement("OutDefocusing", FASTGlobals.FASTAutofocus.OutDefocusing ? "X" : ""));
                xRoot.Add(new XElement("MinTargetExposureAllowed", FASTGlobals.FASTAutofocus.MinTargetExposureAllowed.FASTToString()));
                xRoot.Add(new XElement("MaxTargetExposureAllowed", FASTGlobals.FASTAutofocus.MaxTargetExposureAllowed.FASTToString()));
                xRoot.Add(new XElement("MaxAutofocusAttempts", ((object)FASTGlobals.FASTAutofocus.MaxAutofocusAttempts).FASTToString()));
                xRoot.Add(new XElement("CheckForAdditionalStarsInFocusArea", FASTGlobals.FASTAutofocus.CheckForAdditionalStarsInFocusArea ? "X" : ""));
                xRoot.Add(new XElement("UseClusteredPeakDetection", FASTGlobals.FASTAutofocus.UseClusteredPeakDetection ? "X" : ""));
                xRoot.Add(new XElement("MaxHFDForRunningAutofocusAgain", FASTGlobals.FASTAutofocus.MaxHFDForRunningAutofocusAgain.FASTToString()));
                // Like the plate-solve MessageType, this one is added as raw content. The two are
                // kept apart by their element names, PSMessageType and AFMessageType.
                xRoot.Add(new XElement("AFMessageType", FASTGlobals.FASTAutofocus.MessageType));
                xRoot.Add(new XElement("AFCorrectionFactor", FASTGlobals.FASTAutofocus.CorrectionFactor.FASTToString()));
                xRoot.Add(new XElement("AFManualNearfocus", FASTGlobals.FASTAutofocus.ManualNearFocus.FASTToString()));
                xRoot.Add(new XElement("AFManualOutOfFocus", FASTGlobals.FASTAutofocus.ManualOutOfFocus.FASTToString()));
                xRoot.Add(new XElement("AFDisableRoIAutoCalculation", FASTGlobals.FASTAutofocus.DisableRoIAutoCalculation ? "X" : ""));

                // More autofocus flags. Each is written as X or as an element with no text, and
                // MaxFocusStarDistance is the only formatted value among them.
                xRoot.Add(new XElement("AFWeightedIntensityForHFDCalculation", FASTGlobals.FASTAutofocus.WeightedIntensityForHFDCalculation ? "X" : ""));
                xRoot.Add(new XElement("AFOnErrorTriggerAutoFocusStarFindProcedure", FASTGlobals.FASTAutofocus.OnErrorTriggerAutoFocusStarFindProcedure ? "X" : ""));
                xRoot.Add(new XElement("MaxFocusStarDistance", FASTGlobals.FASTAutofocus.MaxFocusStarDistance.FASTToString()));
                xRoot.Add(new XElement("UseAutoFindStar", FASTGlobals.FASTAutofocus.UseAutoFindStar ? "X" : ""));
                xRoot.Add(new XElement("OnAutofindStarErrorSessionCanGoOn", FASTGlobals.FASTAutofocus.OnAutofindStarErrorSessionCanGoOn ? "X" : ""));
                xRoot.Add(new XElement("BackToLastDitheredPosition", FASTGlobals.FASTAutofocus.BackToLastDitheredPosition ? "X" : ""));
                xRoot.Add(new XElement("SaveStarDetectionImage", FASTGlobals.FASTAutofocus.SaveStarDetectionImage ? "X" : ""));

                // The network path is read from FASTGlobals directly, while the enabling flag
                // saved next to it comes from the plate-solve group.
                xRoot.Add(new XElement("AINetworkPath", FASTGlobals.NetworkPath.FASTToString()));
                xRoot.Add(new XElement("AIEnabled", FASTGlobals.FASTPlateSolve.AIOn ? "X" : ""));
                // Built-in autoguiding parameters, saved under the FAG prefix. Millisecond values
                // such as the calibration impulse and the maximum RA and DEC pulses are cast to
                // object first.
                xRoot.Add(new XElement("FAGExposure", FASTGlobals.FASTAutoGuiding.Exposure.FASTToString()));
                xRoot.Add(new XElement("FAGInitialExposureFactor", FASTGlobals.FASTAutoGuiding.InitialExposureFactor.FASTToString()));
                xRoot.Add(new XElement("FAGMinCalibrationDistance", FASTGlobals.FASTAutoGuiding.CalibrationMinDistance.FASTToString()));
                xRoot.Add(new XElement("FAGCalibrationImpulse", ((object)FASTGlobals.FASTAutoGuiding.CalibrationImpulseDurationMS).FASTToString()));
                xRoot.Add(new XElement("FAGMinFlux", FASTGlobals.FASTAutoGuiding.MinFlux.FASTToString()));
                xRoot.Add(new XElement("FAGMaxFlux", FASTGlobals.FASTAutoGuiding.MaxFlux.FASTToString()));
                xRoot.Add(new XElement("FAGMaxStars", ((object)FASTGlobals.FASTAutoGuiding.MaxStars).FASTToString()));
                xRoot.Add(new XElement("FAGMaxRAPulse", ((object)FASTGlobals.FASTAutoGuiding.MaxRAImpulseMS).FASTToString()));
                xRoot.Add(new XElement("FAGMaxDECPulse", ((object)FASTGlobals.FASTAutoGuiding.MaxDECImpulseMS).FASTToString()));
                xRoot.Add(new XElement("FAGCorrectionRAPerc", FASTGlobals.FASTAutoGuiding.CorrectionPercentageRA.FASTToString()));
                xRoot.Add(new XElement("FAGCorrectionDECPerc", FASTGlobals.FASTAutoGuiding.CorrectionPercentageDEC.FASTToString()));
                xRoot.Add(new XElement("FAGMinDeltaRAForCorrection", FASTGlobals.FASTAutoGuiding.MinRADeltaForPulse.FASTToString()));
                xRoot.Add(new XElement("FAGMinDeltaDECForCorrection", FASTGlobals.FASTAutoGuiding.MinDECDeltaForPulse.FASTToString()));
                xRoot.Add(new XElement("FAGCalibrationAttempts", ((object)FASTGlobals.FASTAutoGuiding.CalibrationAttempts).FASTToString()));
                // SkipCalibrationInSession carries no FAG prefix, even though it belongs to the
                // autoguiding group. Element names in this block are not uniform.
                xRoot.Add(new XElement("SkipCalibrationInSession", FASTGlobals.FASTAutoGuiding.SkipCalibrationInSession ? "X" : ""));
                xRoot.Add(new XElement("FAGSettlingTime", ((object)FASTGlobals.FASTAutoGuiding.SettlingTime).FASTToString()));
                xRoot.Add(new XElement("FAGSettlingTimeout", ((object)FASTGlobals.FASTAutoGuiding.SettlingTimeout).FASTToString()));
                // The element is named FAGMaxDistanceForSettling, but the value read is
                // MaxRAForBeingSettled.
                xRoot.Add(new XElement("FAGMaxDistanceForSettling", FASTGlobals.FASTAutoGuiding.MaxRAForBeingSettled.FASTToString()));
                xRoot.Add(new XElement("ApplyNoiseReduction", FASTGlobals.FASTAutoGuiding.ApplyNoiseReduction ? "X" : ""));
                xRoot.Add(new XElement("SaveGuiderImage", FASTGlobals.FASTAutoGuiding.SaveGuiderImage ? "X" : ""));
                xRoot.Add(new XElement("ResampleGuiderImage", FASTGlobals.FASTAutoGuiding.ResampleGuiderImage ? "X" : ""));
                xRoot.Add(new XElement("EqualizeRMS", FASTGlobals.FASTAutoGuiding.RMSEqualizationEnabled ? "X" : ""));
                xRoot.Add(new XElement("MaxRMSForEqualization", FASTGlobals.FASTAutoGuiding.MaxRMSDeltaForStartingEqualization.FASTToString()));
                xRoot.Add(new XElement("RACorrectionPercentageForEqualization", FASTGlobals.FASTAutoGuiding.CorrectionPercentageRAForEqualization.FASTToString()));
                xRoot.Add(new XElement("DECCorrectionPercentageForEqualization", FASTGlobals.FASTAutoGuiding.CorrectionPercentageDECForEqualization.FASTToString()));
                // From here the autoguiding elements use the FASTAG prefix or no prefix at all,
                // though they still come from the FASTAutoGuiding group.
                xRoot.Add(new XElement("FASTAGStarArea", ((object)FASTGlobals.FASTAutoGuiding.StarArea).FASTToString()));
                xRoot.Add(new XElement("FASTAGUseAI", FASTGlobals.FASTAutoGuiding.UseAI ? "X" : ""));
                xRoot.Add(new XElement("FASTAGMaxExposureAllowed", FASTGlobals.FASTAutoGuiding.MaxExposureAllowed.FASTToString()));
                xRoot.Add(new XElement("FASTAGMaxStarsAllowed", ((object)FASTGlobals.FASTAutoGuiding.MaxStarsAllowed).FASTToString()));
                xRoot.Add(new XElement("FASTAGAdaptiveGuidingActive", FASTGlobals.FASTAutoGuiding.AdaptiveGuidingActive ? "X" : ""));
                xRoot.Add(new XElement("FASTAGMaxSwingingAlerts", ((object)FASTGlobals.FASTAutoGuiding.MaxSwingingAlerts).FASTToString()));
                xRoot.Add(new XElement("DisableCalibrationFlip", FASTGlobals.FASTAutoGuiding.DisableCalibrationFlip ? "X" : ""));
                xRoot.Add(new XElement("ForceCalibrationAfterMeridianFlip", FASTGlobals.FASTAutoGuiding.ForceCalibrationAfterMeridianFlip ? "X" : ""));
                xRoot.Add(new XElement("MaxCalibrationStepsForRaisingError", ((object)FASTGlobals.FASTAutoGuiding.MaxCalibrationStepsForRaisingError).FASTToString()));
                xRoot.Add(new XElement("PulseDirectOnCamera", FASTGlobals.FASTAutoGuiding.PulseDirectOnCamera ? "X" : ""));
                xRoot.Add(new XElement("AGBinning", ((object)FASTGlobals.FASTAutoGuiding.Binning).FASTToString()));
                xRoot.Add(new XElement("DelayBetweenCorrections", ((object)FASTGlobals.FASTAutoGuiding.DelayBetweenCorrections).FASTToString()));

                // Telegram block. The chat ID is formatted with FASTToString.
                xRoot.Add(new XElement("TelegramChatID", FASTGlobals.FASTTelegram.TelegramChatID.FASTToString()));
                xRoot.Add(new XElement("TelegramEnabled", FASTGlobals.FASTTelegram.CanSendMessages ? "X" : ""));
                // The single MessagePriority value is saved as three flags, each "X" only when the
                // priority equals that member. For example, a GUIDERMESSAGES priority writes an
                // empty TelegramCriticalMessages element, an X in TelegramPHD2Messages and an
                // empty TelegramAllMessages element. A priority equal to none of the three leaves
                // all three flags empty.
                xRoot.Add(new XElement("TelegramCriticalMessages", FASTGlobals.FASTTelegram.MessagePriority == FASTGlobals.TelegramMessagePriority.CRITICAL ? "X" : ""));
                xRoot.Add(new XElement("TelegramPHD2Messages", FASTGlobals.FASTTelegram.MessagePriority == FASTGlobals.TelegramMessagePriority.GUIDERMESSAGES ? "X" : ""));
                xRoot.Add(new XElement("TelegramAllMessages", FASTGlobals.FASTTelegram.MessagePriority == FASTGlobals.TelegramMessagePriority.ALL ? "X" : ""));
                // Dithering block: the shift amount in arc seconds, the pattern and the enable
                // flag.
                xRoot.Add(new XElement("DitheringShift", FASTGlobals.FASTDithering.ArcSecShift.FASTToString()));
                xRoot.Add(new XElement("DitheringPattern", FASTGlobals.FASTDithering.DitheringPattern.FASTToString()));
                xRoot.Add(new XElement("DitheringEnabled", FASTGlobals.FASTDithering.DitheringIsEnabled ? "X" : ""));

                // RDA block. The path and process name go through FASTToString like the other
                // strings in this method.
                xRoot.Add(new XElement("RDACheckIfRDARestartIsRequired", FASTGlobals.RDA.CheckIfRDARestartIsRequired ? "X" : ""));
                xRoot.Add(new XElement("RDAPath", FASTGlobals.RDA.RDAPath.FASTToString()));
                xRoot.Add(new XElement("RDAProcessName", FASTGlobals.RDA.RDAProcessName.FASTToString()));

                // The ports use plain ToString rather than FASTToString, so their text is that
                // type's default rendering.
                xRoot.Add(new XElement("FCServerPort", FASTGlobals.FASTCommunications.ListeningPort.ToString()));
                xRoot.Add(new XElement("FCConnectingPort", FASTGlobals.FASTCommunications.ConnectingPort.ToString()));
                // The server address is passed as raw content, so a null address gives an empty
                // element.
                xRoot.Add(new XElement("FCServerAddress", FASTGlobals.FASTCommunications.ServerAddress));
                // WaitTimeForConnectionToDevices also uses plain ToString.
                xRoot.Add(new XElement("WaitTimeForConnectionToDevices", FASTGlobals.FASTPollingFrequencies.WaitTimeForConnectionToDevices.ToString()));

                // The root is attached only after every child has been added, so the document
                // always has exactly one root element and nothing partial is attached.
                xDoc.Add(xRoot);

                string docPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

                // Directory.CreateDirectory also creates any missing parent folders, so a nested
                // path that does not yet exist works. A failure here goes to the catch block, and
                // no file is written.
                if (!Directory.Exists(Path.GetDirectoryName(Filename)))
                    Directory.CreateDirectory(Path.GetDirectoryName(Filename));

                // XDocument.Save replaces any existing file at Filename.
                xDoc.Save(Filename);
            }
            catch (Exception e)
            {
                // The exception is handed to Tools.WriteTrace along with the trace file and the
                // WriteTraceFile setting, and it is not rethrown. The method returns normally
                // either way, so callers cannot tell from it whether the settings were saved.
                Tools.WriteTrace(e, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
            }
        }
    }
}
