/*
 * Writes the program's current configuration to an XML file that has one Settings root element and
 * one child element per setting. The values come from static members of FASTGlobals (optics, PHD2,
 * session, plate solving, autofocus, autoguiding, Telegram, dithering, RDA, communications) and
 * from one textbox on the form, all read at the moment of the call. Most numbers and strings go
 * through the FASTToString extension, a few use plain ToString or are added as they are, and
 * booleans become "X" or empty content. The document is saved only after every element is built,
 * and the target folder is created first if needed. Any exception is sent to the trace file
 * instead of reaching the caller.
 */
using ASCOM.DeviceInterface;
using FASTTools;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Xml.Linq;
using System.Windows.Forms;
namespace FAST
{
	public partial class FASTMain : Form
	{
		/// <summary>
		/// Builds the full Settings element from the current global state and saves it to Filename.
		/// The method returns nothing and swallows failures, so a caller cannot learn from it
		/// whether the file was written. Filename should include a folder, because that folder is
		/// checked and created just before saving.
		/// </summary>
		private void savesettingstofile(string Filename)
		{
			// Everything sits inside one try, so a failing getter, a failed conversion or an IO
			// error all end in the same trace entry. When the error happens before the Save call,
			// no file is written and any existing file keeps its old contents.
			try
			{
                XDocument _Document = new XDocument();

                foreach (XElement XEle in _Document.Elements()) XEle.Remove();
                // The element names below are the keys of the file format. They do not always
                // match the property names (WaitForML holds StopSessionWaitingForMeridianFlip,
                // AnalyzeImage holds FramingQualityCheck). Renaming an element means that files
                // written before the change no longer hold a value under the new name.
                XElement SS = new XElement("Settings");
                // The optics block writes the main camera geometry and cooler settings first. Each
                // numeric value is turned into text by the FASTTools FASTToString extension, so
                // the text format in the file is whatever that helper produces.
                SS.Add(new XElement("FocalLength", FASTGlobals.FASTOptics.FocalLength.FASTToString()));
                SS.Add(new XElement("FOVOrientation", FASTGlobals.FASTOptics.PositionAngle.FASTToString()));
                SS.Add(new XElement("CameraPixelSize", FASTGlobals.FASTOptics.PixelSize.FASTToString()));
                SS.Add(new XElement("SensorW", FASTGlobals.FASTOptics.Width.FASTToString()));
                SS.Add(new XElement("SensorH", FASTGlobals.FASTOptics.Height.FASTToString()));
                SS.Add(new XElement("CoolerTimeout", FASTGlobals.FASTOptics.CoolerTimeout.FASTToString()));
                // RAAltitudeLimit calls the same helper in its static form,
                // DoubleExtensions.FASTToString(value), instead of the extension syntax. The
                // output is the same as calling it as an extension on a double.
                SS.Add(new XElement("AltitudeLimit", DoubleExtensions.FASTToString(FASTGlobals.RAAltitudeLimit)));
                // Booleans are encoded as "X" for true and an empty string for false. For example,
                // OAG = true writes <OAG>X</OAG>, and false writes an element with no text. Code
                // that reads the file has to treat empty content as false.
                SS.Add(new XElement("OAG", FASTGlobals.FASTOptics.OAG ? "X" : ""));
				SS.Add(new XElement("CoolerUsageForWarmUpEndCheck", FASTGlobals.FASTOptics.CoolerUsageForWarmUpEndCheck ? "X" : ""));
				SS.Add(new XElement("WarmUpTempStep", FASTGlobals.FASTOptics.WarmUpTempStep.FASTToString()));
				SS.Add(new XElement("WarmUpWaitTimeBetweenSteps", FASTGlobals.FASTOptics.WarmUpWaitTimeBetweenSteps.FASTToString()));
				SS.Add(new XElement("GuideScopeFocalLength", FASTGlobals.FASTOptics.GuideScopeFocalLength.FASTToString()));
				SS.Add(new XElement("GuiderPixelSize", FASTGlobals.FASTOptics.GuiderPixelSize.FASTToString()));
				SS.Add(new XElement("IgnoreMeridianFlipChecks", FASTGlobals.FASTOptics.IgnoreMeridianFlipChecks ? "X" : ""));
				// The PHD2 block holds settling thresholds, flux limits, star-loss and find-star
				// limits, and calibration-clearing flags for the external guider connection.
				SS.Add(new XElement("MaxPixelsPHD2Settling", FASTGlobals.PHD2.PixelsForSettling.FASTToString()));
				SS.Add(new XElement("MaxTimePHD2Settling", FASTGlobals.PHD2.SettlingTimeout.FASTToString()));
				SS.Add(new XElement("MinTimeForBeingSettled", FASTGlobals.PHD2.TimeForBeingSettled.FASTToString()));
				// The PHD2 folder path also goes through FASTToString, so string values use the
				// same helper as the numbers.
				SS.Add(new XElement("PHD2Folder", FASTGlobals.PHD2.PHD2Folder.FASTToString()));
				SS.Add(new XElement("PHD2MaxFlux", FASTGlobals.PHD2.MaxFlux.FASTToString()));
				SS.Add(new XElement("PHD2MinFlux", FASTGlobals.PHD2.MinFlux.FASTToString()));
				SS.Add(new XElement("PHD2Orchestration", FASTGlobals.PHD2.FASTIsOrchestrated ? "X" : ""));
				SS.Add(new XElement("DistanceForNotification", FASTGlobals.PHD2.DistanceForNotification.FASTToString()));
				SS.Add(new XElement("MaxFindStarAttempts", FASTGlobals.PHD2.MaxFindStarAttempts.FASTToString()));
				SS.Add(new XElement("MaxStarLostEvents", FASTGlobals.PHD2.MaxStarLostEvents.FASTToString()));
				SS.Add(new XElement("PHD2StarArea", FASTGlobals.PHD2.StarArea.FASTToString()));
				SS.Add(new XElement("PHD2SavePeaks", FASTGlobals.PHD2.SavePeaks ? "X" : ""));
				SS.Add(new XElement("PHD2UseAI", FASTGlobals.PHD2.UseAI ? "X" : ""));
				SS.Add(new XElement("PHD2ClearCalibrationAfterMeridianFlip", FASTGlobals.PHD2.ClearCalibrationAfterMeridianFlip ? "X" : ""));
				SS.Add(new XElement("PHD2AllowFASTToSelectGuideStar", FASTGlobals.PHD2.AllowFASTToSelectGuideStar ? "X" : ""));
				SS.Add(new XElement("PHD2ClearCalibrationAtSessionStart", FASTGlobals.PHD2.ClearCalibrationAtSessionStart ? "X" : ""));
				SS.Add(new XElement("PHD2Exposure", FASTGlobals.PHD2.Exposure.FASTToString()));
                // ProfileID is added without FASTToString, so XElement's own conversion of the
                // object decides its text.
                SS.Add(new XElement("PHD2ProfileID", FASTGlobals.PHD2.ProfileID));
				// This element stores the pixel tolerance used for target proximity. It is read
				// from FASTGlobals itself rather than from one of its sub-objects.
				SS.Add(new XElement("TargetProximityTolerance", FASTGlobals.TargetProximityPixelTolerance.FASTToString()));
				// The session block holds meridian-flip waiting, the hang timeout, abort
				// behaviour, device-presence flags (no filter wheel, no focuser) and the choice of
				// focusing method.
				SS.Add(new XElement("WaitForML", FASTGlobals.FASTSession.StopSessionWaitingForMeridianFlip ? "X" : ""));
				SS.Add(new XElement("WaitTimeForML", FASTGlobals.FASTSession.WaitTimeForMeridianFlip.FASTToString()));
				SS.Add(new XElement("HangTimeout", FASTGlobals.FASTSession.HangTimeout.FASTToString()));
				SS.Add(new XElement("SlewingTrials", FASTGlobals.FASTPlateSolve.SlewingTrials.FASTToString()));
				SS.Add(new XElement("AnalyzeImage", FASTGlobals.FASTSession.FramingQualityCheck ? "X" : ""));
				SS.Add(new XElement("V-CurvePath", FASTGlobals.FASTAutofocus.VCurvePath.FASTToString()));
				SS.Add(new XElement("DisconnectOnAbort", FASTGlobals.FASTSession.OnAbortDisconnect ? "X" : ""));
                SS.Add(new XElement("ParkAtClose", FASTGlobals.FASTOptics.ParkAtClose ? "X" : ""));
				// The HIP catalogue search radius comes from FASTGlobals.FASTCatalogues, which is
				// the only value in the file taken from that object.
				SS.Add(new XElement("HIPSearchRadius", FASTGlobals.FASTCatalogues.HIPRadiusRestriction.FASTToString()));
				SS.Add(new XElement("EnableFocusPointRecalculation", FASTGlobals.FASTSession.EnableFocusPointRecalculation ? "X" : ""));
                SS.Add(new XElement("UseASCOMForCamera", FASTGlobals.FASTOptics.IsASCOMCamera ? "X" : ""));
                SS.Add(new XElement("NoFilterWheel", FASTGlobals.FASTSession.NoFilterWheel ? "X" : ""));
				SS.Add(new XElement("FASTAutoGuiding", FASTGlobals.FASTAutoGuiding.FASTGuidingOn ? "X" : ""));
                SS.Add(new XElement("ComputeADU", FASTGlobals.FASTOptics.ComputeADU ? "X" : ""));
				SS.Add(new XElement("NoFocuser", FASTGlobals.FASTSession.NoFocuser ? "X" : ""));
				SS.Add(new XElement("FASTAutofocus", FASTGlobals.FASTSession.UseFASTAutofocus ? "X" : ""));
				SS.Add(new XElement("FocusMax", FASTGlobals.FASTSession.UseFocusMax ? "X" : ""));
				SS.Add(new XElement("SolveOnSlew", FASTGlobals.FASTPlateSolve.PlateSolveOnSlew ? "X" : ""));
				SS.Add(new XElement("OverrideMainFilter", FASTGlobals.FASTPlateSolve.OverrideMainFilterWithCurrentFilter ? "X" : ""));
				// Numeric session values such as idle time after a meridian flip and the
				// rescheduling limit are written next to the remote-action and sound flags. They
				// use the same FASTToString encoding.
				SS.Add(new XElement("IdleAfterMF", FASTGlobals.FASTSession.IdleTimeAfterMeridianFlip.FASTToString()));
				SS.Add(new XElement("EnableRemoteActions", FASTGlobals.FASTSession.EnableRemoteActions ? "X" : ""));
				SS.Add(new XElement("CanPlaySounds", FASTGlobals.CanPlaySounds ? "X" : ""));
				SS.Add(new XElement("MaxReschedulingAttempts", FASTGlobals.FASTSession.MaxReschedulingAttempts.FASTToString()));
				SS.Add(new XElement("InterfaceMaximDL", FASTGlobals.FASTOptics.InterfaceMaximDL ? "X" : ""));
				// The polar alignment block stores the declination, RA spacing, exposure, minimum
				// altitude and the west-side flag.
				SS.Add(new XElement("DecForPA", FASTGlobals.FASTPolarAlignment.Declination.FASTToString()));
				SS.Add(new XElement("RightAscensionSpacing", FASTGlobals.FASTPolarAlignment.RASpacing.FASTToString()));
				SS.Add(new XElement("PAExposureTime", FASTGlobals.FASTPolarAlignment.ExposureTime.FASTToString()));
				SS.Add(new XElement("PAMinAltitude", FASTGlobals.FASTPolarAlignment.MinimumAltitude.FASTToString()));
				SS.Add(new XElement("WESTPa", FASTGlobals.FASTPolarAlignment.WestPA ? "X" : ""));
				// The three guardian file names are added as plain strings with no conversion. If
				// one of them is null, XElement gets null content and writes an element with no
				// text.
				SS.Add(new XElement("FGFASTAliveFilename", FASTGlobals.FASTGuardian.FASTAliveFilename));
				SS.Add(new XElement("FGFASTMustBeRestartedFilename", FASTGlobals.FASTGuardian.FASTMustBeRestartedFilename));
				SS.Add(new XElement("FGSessionIsActiveFilename", FASTGlobals.FASTGuardian.SessionIsActiveFilename));
				// The time span and polling frequency for the guardian go through FASTToString.
				// The enable flag follows the "X"/empty rule.
				SS.Add(new XElement("FGMaxTimeSpanBetweenAliveFiles", FASTGlobals.FASTGuardian.MaxTimeSpanBetweenAliveFiles.FASTToString()));
				SS.Add(new XElement("FGPollingFrequency", FASTGlobals.FASTGuardian.PollingFrequency.FASTToString()));
				SS.Add(new XElement("FGEnableGuardian", FASTGlobals.FASTGuardian.EnableGuardian ? "X" : ""));
				// The plate-solving block covers binning, search radius, magnitude limits, star
				// and triangle caps, exposure and trial count.
				SS.Add(new XElement("PlateSolveBinning", FASTGlobals.FASTPlateSolve.BinningForSlewing.FASTToString()));
				SS.Add(new XElement("PSSearchRadiusPercentage", FASTGlobals.FASTPlateSolve.PSSearchRadiusPercentage.FASTToString()));
				SS.Add(new XElement("PSMaxMag", FASTGlobals.FASTPlateSolve.MaxMagnitude.FASTToString()));
				SS.Add(new XElement("PSMinMag", FASTGlobals.FASTPlateSolve.MinMagnitude.FASTToString()));
				SS.Add(new XElement("PSMaxStars", FASTGlobals.FASTPlateSolve.MaxStars.FASTToString()));
				SS.Add(new XElement("PSMaxTriangles", FASTGlobals.FASTPlateSolve.MaxTriangles.FASTToString()));
				SS.Add(new XElement("PlateSolveExposure", FASTGlobals.FASTPlateSolve.Exposure.FASTToString()));
				// The kernel size is taken from the txtKernelSize textbox rather than from
				// FASTGlobals.FASTPlateSolve. The file therefore gets whatever the box shows when
				// this runs, whether or not that text has been applied anywhere else. Reading a
				// control's Text also ties this method to the form's thread, as Windows Forms
				// requires for control access.
				SS.Add(new XElement("PSKernelSize", txtKernelSize.Text));
				SS.Add(new XElement("PSTrialNumber", FASTGlobals.FASTPlateSolve.PSTrials.FASTToString()));
				SS.Add(new XElement("PSResampling", FASTGlobals.FASTPlateSolve.ResampleOnPlateSolve ? "X" : ""));
				SS.Add(new XElement("BlindSolve", FASTGlobals.FASTPlateSolve.QuasiBlindSolve ? "X" : ""));
				SS.Add(new XElement("PSStarArea", FASTGlobals.FASTPlateSolve.StarArea.FASTToString()));
				SS.Add(new XElement("PSSavePeaks", FASTGlobals.FASTPlateSolve.SavePeaks ? "X" : ""));
				SS.Add(new XElement("DisableSync", FASTGlobals.FASTPlateSolve.DisableSync ? "X" : ""));
				// MessageType is added as the object itself, without FASTToString. The same
				// applies to AFMessageType further down.
				SS.Add(new XElement("PSMessageType", FASTGlobals.FASTPlateSolve.MessageType));
				// The autofocus block is the largest group. It covers step size, V-curve settings,
				// exposure targets, flux and HFD limits, the region of interest, metric attempts
				// and star-finding behaviour.
				SS.Add(new XElement("FocuserStepAmplitude", FASTGlobals.FASTAutofocus.StepAmplitude.FASTToString()));
				SS.Add(new XElement("VCurveSteps", FASTGlobals.FASTAutofocus.VCurveSteps.FASTToString()));
				SS.Add(new XElement("AutoFocusExposureDuration", FASTGlobals.FASTAutofocus.InitialExposureDuration.FASTToString()));
				SS.Add(new XElement("StarAreaHalfSize", FASTGlobals.FASTAutofocus.StarAreaHalfSize.FASTToString()));
				SS.Add(new XElement("MaxKernel", FASTGlobals.FASTAutofocus.StarDetectionKernelMaxSize.FASTToString()));
				SS.Add(new XElement("MinStarAreaHalfSize", FASTGlobals.FASTAutofocus.MinStarAreaHalfSize.FASTToString()));
				SS.Add(new XElement("TargetExposure", FASTGlobals.FASTAutofocus.TargetExposure.FASTToString()));
				SS.Add(new XElement("MaxAFFlux", FASTGlobals.FASTAutofocus.MaxFlux.FASTToString()));
				SS.Add(new XElement("MinAFFlux", FASTGlobals.FASTAutofocus.MinFlux.FASTToString()));
				SS.Add(new XElement("InitialFindStarMag", FASTGlobals.FASTAutofocus.InitialMagnitudeForFocusStar.FASTToString()));
				SS.Add(new XElement("DeltaHFD", FASTGlobals.FASTAutofocus.DeltaHFD.FASTToString()));
				SS.Add(new XElement("TargetExposureTolerance", FASTGlobals.FASTAutofocus.TargetExposureTolerance.FASTToString()));
				SS.Add(new XElement("AIForFocus", FASTGlobals.FASTAutofocus.AIStarDetection ? "X" : ""));
                // The four RoI values hold position and size of the autofocus region of interest.
                // Whether they are used together with AFDisableRoIAutoCalculation is decided
                // outside this method, which only stores them.
                SS.Add(new XElement("ROIX", FASTGlobals.FASTAutofocus.RoIX.FASTToString()));
                SS.Add(new XElement("ROIY", FASTGlobals.FASTAutofocus.RoIY.FASTToString()));
                SS.Add(new XElement("ROIW", FASTGlobals.FASTAutofocus.RoIW.FASTToString()));
                SS.Add(new XElement("ROIH", FASTGlobals.FASTAutofocus.RoIH.FASTToString()));
                SS.Add(new XElement("HFD", FASTGlobals.FASTAutofocus.HFD? "X":""));
                SS.Add(new XElement("FOVPercentage", FASTGlobals.FASTAutofocus.FOVPercentage.FASTToString()));
                SS.Add(new XElement("LoadVCurve", FASTGlobals.FASTAutofocus.LoadVCurve ? "X" : ""));
                SS.Add(new XElement("AutoFindStar", FASTGlobals.FASTAutofocus.AutoFindFocusStar ? "X" : ""));
                SS.Add(new XElement("MetricComputations", FASTGlobals.FASTAutofocus.MetricComputationAttempts.FASTToString()));
                SS.Add(new XElement("MetricComputationsForVCurve", FASTGlobals.FASTAutofocus.MetricComputationAttemptsForVCurve.FASTToString()));
                SS.Add(new XElement("FocusOnField", FASTGlobals.FASTAutofocus.FocusOnField ? "X" : ""));
                SS.Add(new XElement("FocusOnFieldMinStars", FASTGlobals.FASTAutofocus.FocusOnFieldMinStars.FASTToString()));
                SS.Add(new XElement("DefocusHFDTarget", FASTGlobals.FASTAutofocus.DefocusThreshold.FASTToString()));
                SS.Add(new XElement("LinearInterpolation", FASTGlobals.FASTAutofocus.LinearInterpolation ? "X" : ""));
                SS.Add(new XElement("NewHFDRoutine", FASTGlobals.FASTAutofocus.UseNewHFDRoutine ? "X" : ""));
                SS.Add(new XElement("TakeCheckFrame", FASTGlobals.FASTAutofocus.TakeCheckFrame ? "X" : ""));
                SS.Add(new XElement("PolyOrder", FASTGlobals.FASTAutofocus.PolyOrder.FASTToString()));
                // The explicit == true comparison gives the same "X"/empty result as the other
                // boolean lines.
                SS.Add(new XElement("OutDefocusing", FASTGlobals.FASTAutofocus.OutDefocusing == true ? "X" : ""));
                SS.Add(new XElement("MinTargetExposureAllowed", FASTGlobals.FASTAutofocus.MinTargetExposureAllowed.FASTToString()));
                SS.Add(new XElement("MaxTargetExposureAllowed", FASTGlobals.FASTAutofocus.MaxTargetExposureAllowed.FASTToString()));
                SS.Add(new XElement("MaxAutofocusAttempts", FASTGlobals.FASTAutofocus.MaxAutofocusAttempts.FASTToString()));
				SS.Add(new XElement("CheckForAdditionalStarsInFocusArea", FASTGlobals.FASTAutofocus.CheckForAdditionalStarsInFocusArea ? "X" : ""));
                SS.Add(new XElement("UseClusteredPeakDetection", FASTGlobals.FASTAutofocus.UseClusteredPeakDetection ? "X" : ""));
                SS.Add(new XElement("MaxHFDForRunningAutofocusAgain", FASTGlobals.FASTAutofocus.MaxHFDForRunningAutofocusAgain.FASTToString()));
                SS.Add(new XElement("AFMessageType", FASTGlobals.FASTAutofocus.MessageType));
                SS.Add(new XElement("AFCorrectionFactor", FASTGlobals.FASTAutofocus.CorrectionFactor.FASTToString()));
                SS.Add(new XElement("AFManualNearfocus", FASTGlobals.FASTAutofocus.ManualNearFocus.FASTToString()));
				SS.Add(new XElement("AFManualOutOfFocus", FASTGlobals.FASTAutofocus.ManualOutOfFocus.FASTToString()));
				SS.Add(new XElement("AFDisableRoIAutoCalculation", FASTGlobals.FASTAutofocus.DisableRoIAutoCalculation ? "X" : ""));
				SS.Add(new XElement("AFWeightedIntensityForHFDCalculation", FASTGlobals.FASTAutofocus.WeightedIntensityForHFDCalculation ? "X" : ""));
                SS.Add(new XElement("AFOnErrorTriggerAutoFocusStarFindProcedure", FASTGlobals.FASTAutofocus.OnErrorTriggerAutoFocusStarFindProcedure ? "X" : ""));
                // MaxFocusStarDistance is numeric and follows the FASTToString rule. The flags
                // around it use "X"/empty.
                SS.Add(new XElement("MaxFocusStarDistance",FASTGlobals.FASTAutofocus.MaxFocusStarDistance.FASTToString()));
                SS.Add(new XElement("UseAutoFindStar", FASTGlobals.FASTAutofocus.UseAutoFindStar ? "X" : ""));
                SS.Add(new XElement("OnAutofindStarErrorSessionCanGoOn", FASTGlobals.FASTAutofocus.OnAutofindStarErrorSessionCanGoOn ? "X" : ""));
				SS.Add(new XElement("BackToLastDitheredPosition", FASTGlobals.FASTAutofocus.BackToLastDitheredPosition ? "X" : ""));
				// The AI network path is stored under the AINetworkPath key and read from
				// FASTGlobals.NetworkPath. The AI on/off flag next to it comes from the
				// plate-solve object.
				SS.Add(new XElement("AINetworkPath", FASTGlobals.NetworkPath.FASTToString()));
				SS.Add(new XElement("AIEnabled", FASTGlobals.FASTPlateSolve.AIOn ? "X" : ""));
				// The FASTAutoGuiding block holds exposure, calibration distance and impulse, flux
				// and star limits, RA/DEC pulse caps, correction percentages, minimum deltas and
				// settling values. Each value is stored under an FAG or FASTAG key or a plain
				// name.
				SS.Add(new XElement("FAGExposure", FASTGlobals.FASTAutoGuiding.Exposure.FASTToString()));
				SS.Add(new XElement("FAGInitialExposureFactor", FASTGlobals.FASTAutoGuiding.InitialExposureFactor.FASTToString()));
				SS.Add(new XElement("FAGMinCalibrationDistance", FASTGlobals.FASTAutoGuiding.CalibrationMinDistance.FASTToString()));
				SS.Add(new XElement("FAGCalibrationImpulse", FASTGlobals.FASTAutoGuiding.CalibrationImpulseDurationMS.FASTToString()));
				SS.Add(new XElement("FAGMinFlux", FASTGlobals.FASTAutoGuiding.MinFlux.FASTToString()));
				SS.Add(new XElement("FAGMaxFlux", FASTGlobals.FASTAutoGuiding.MaxFlux.FASTToString()));
				SS.Add(new XElement("FAGMaxStars", FASTGlobals.FASTAutoGuiding.MaxStars.FASTToString()));
				SS.Add(new XElement("FAGMaxRAPulse", FASTGlobals.FASTAutoGuiding.MaxRAImpulseMS.FASTToString()));
				SS.Add(new XElement("FAGMaxDECPulse", FASTGlobals.FASTAutoGuiding.MaxDECImpulseMS.FASTToString()));
				SS.Add(new XElement("FAGCorrectionRAPerc", FASTGlobals.FASTAutoGuiding.CorrectionPercentageRA.FASTToString()));
				SS.Add(new XElement("FAGCorrectionDECPerc", FASTGlobals.FASTAutoGuiding.CorrectionPercentageDEC.FASTToString()));
				SS.Add(new XElement("FAGMinDeltaRAForCorrection", FASTGlobals.FASTAutoGuiding.MinRADeltaForPulse.FASTToString()));
				SS.Add(new XElement("FAGMinDeltaDECForCorrection", FASTGlobals.FASTAutoGuiding.MinDECDeltaForPulse.FASTToString()));
				SS.Add(new XElement("FAGCalibrationAttempts", FASTGlobals.FASTAutoGuiding.CalibrationAttempts.FASTToString()));
				SS.Add(new XElement("SkipCalibrationInSession", FASTGlobals.FASTAutoGuiding.SkipCalibrationInSession ? "X" : ""));
				SS.Add(new XElement("FAGSettlingTime", FASTGlobals.FASTAutoGuiding.SettlingTime.FASTToString()));
				SS.Add(new XElement("FAGSettlingTimeout", FASTGlobals.FASTAutoGuiding.SettlingTimeout.FASTToString()));
				// The FAGMaxDistanceForSettling key stores MaxRAForBeingSettled. As with the other
				// renamed keys, the element name is what matters in the file.
				SS.Add(new XElement("FAGMaxDistanceForSettling", FASTGlobals.FASTAutoGuiding.MaxRAForBeingSettled.FASTToString()));
				SS.Add(new XElement("ApplyNoiseReduction", FASTGlobals.FASTAutoGuiding.ApplyNoiseReduction ? "X" : ""));
				SS.Add(new XElement("SaveGuiderImage", FASTGlobals.FASTAutoGuiding.SaveGuiderImage ? "X" : ""));
                SS.Add(new XElement("ResampleGuiderImage", FASTGlobals.FASTAutoGuiding.ResampleGuiderImage ? "X" : ""));
                // The RMS equalization flag is stored together with its threshold and the two
                // correction percentages used while equalizing.
                SS.Add(new XElement("EqualizeRMS", FASTGlobals.FASTAutoGuiding.RMSEqualizationEnabled ? "X" : ""));
                SS.Add(new XElement("MaxRMSForEqualization", FASTGlobals.FASTAutoGuiding.MaxRMSDeltaForStartingEqualization.FASTToString()));
				SS.Add(new XElement("RACorrectionPercentageForEqualization", FASTGlobals.FASTAutoGuiding.CorrectionPercentageRAForEqualization.FASTToString()));
				SS.Add(new XElement("DECCorrectionPercentageForEqualization", FASTGlobals.FASTAutoGuiding.CorrectionPercentageDECForEqualization.FASTToString()));
				SS.Add(new XElement("FASTAGStarArea", FASTGlobals.FASTAutoGuiding.StarArea.FASTToString()));
				SS.Add(new XElement("FASTAGUseAI", FASTGlobals.FASTAutoGuiding.UseAI ? "X" : ""));
				SS.Add(new XElement("FASTAGMaxExposureAllowed", FASTGlobals.FASTAutoGuiding.MaxExposureAllowed.FASTToString()));
				SS.Add(new XElement("FASTAGMaxStarsAllowed", FASTGlobals.FASTAutoGuiding.MaxStarsAllowed.FASTToString()));
				SS.Add(new XElement("FASTAGAdaptiveGuidingActive", FASTGlobals.FASTAutoGuiding.AdaptiveGuidingActive ? "X" : ""));
				SS.Add(new XElement("FASTAGMaxSwingingAlerts", FASTGlobals.FASTAutoGuiding.MaxSwingingAlerts.FASTToString()));
				SS.Add(new XElement("DisableCalibrationFlip", FASTGlobals.FASTAutoGuiding.DisableCalibrationFlip ? "X" : ""));
				SS.Add(new XElement("ForceCalibrationAfterMeridianFlip", FASTGlobals.FASTAutoGuiding.ForceCalibrationAfterMeridianFlip ? "X" : ""));
				SS.Add(new XElement("MaxCalibrationStepsForRaisingError", FASTGlobals.FASTAutoGuiding.MaxCalibrationStepsForRaisingError.FASTToString()));
				// PulseDirectOnCamera, binning and the delay between corrections complete the
				// autoguiding group.
				SS.Add(new XElement("PulseDirectOnCamera", FASTGlobals.FASTAutoGuiding.PulseDirectOnCamera ? "X" : ""));
                SS.Add(new XElement("AGBinning", FASTGlobals.FASTAutoGuiding.Binning.FASTToString()));
                SS.Add(new XElement("DelayBetweenCorrections", FASTGlobals.FASTAutoGuiding.DelayBetweenCorrections.FASTToString()));
                // The chat ID goes through FASTToString like the numeric settings.
                SS.Add(new XElement("TelegramChatID", FASTGlobals.FASTTelegram.TelegramChatID.FASTToString()));
				SS.Add(new XElement("TelegramEnabled", FASTGlobals.FASTTelegram.CanSendMessages ? "X" : ""));
				// The three Telegram priority elements are all derived from the single
				// MessagePriority value, so at most one of them gets "X". For example,
				// GUIDERMESSAGES gives TelegramCriticalMessages empty, TelegramPHD2Messages "X"
				// and TelegramAllMessages empty. A priority other than these three leaves all
				// three empty.
				SS.Add(new XElement("TelegramCriticalMessages", FASTGlobals.FASTTelegram.MessagePriority == FASTGlobals.TelegramMessagePriority.CRITICAL ? "X" : ""));
				SS.Add(new XElement("TelegramPHD2Messages", FASTGlobals.FASTTelegram.MessagePriority == FASTGlobals.TelegramMessagePriority.GUIDERMESSAGES ? "X" : ""));
				SS.Add(new XElement("TelegramAllMessages", FASTGlobals.FASTTelegram.MessagePriority == FASTGlobals.TelegramMessagePriority.ALL ? "X" : ""));
				// The dithering shift in arcseconds and the pattern go through FASTToString. The
				// enable flag uses the "X"/empty rule.
				SS.Add(new XElement("DitheringShift", FASTGlobals.FASTDithering.ArcSecShift.FASTToString()));
				SS.Add(new XElement("DitheringPattern", FASTGlobals.FASTDithering.DitheringPattern.FASTToString()));
				SS.Add(new XElement("DitheringEnabled", FASTGlobals.FASTDithering.DitheringIsEnabled ? "X" : ""));
				// The RDA block stores the restart-check flag, the executable path and the process
				// name.
				SS.Add(new XElement("RDACheckIfRDARestartIsRequired", FASTGlobals.RDA.CheckIfRDARestartIsRequired ? "X" : ""));
				SS.Add(new XElement("RDAPath", FASTGlobals.RDA.RDAPath.FASTToString()));
				SS.Add(new XElement("RDAProcessName", FASTGlobals.RDA.RDAProcessName.FASTToString()));
				// Both ports use the standard ToString instead of FASTToString. Any change to the
				// conversion helper does not affect these two values.
				SS.Add(new XElement("FCServerPort", FASTGlobals.FASTCommunications.ListeningPort.ToString()));
				SS.Add(new XElement("FCConnectingPort", FASTGlobals.FASTCommunications.ConnectingPort.ToString()));
                // The server address is added as a string with no conversion.
                SS.Add(new XElement("FCServerAddress", FASTGlobals.FASTCommunications.ServerAddress));
                // WaitTimeForConnectionToDevices also uses plain ToString and is the last setting
                // written.
                SS.Add(new XElement("WaitTimeForConnectionToDevices", FASTGlobals.FASTPollingFrequencies.WaitTimeForConnectionToDevices.ToString()));
                
                // The root is attached to the document only after every child has been built. A
                // failure in any getter above therefore stops the method before anything touches
                // the disk.
                _Document.Add(SS);

                // The folder is created on demand so that saving to a new profile location does
                // not fail. Directory.CreateDirectory also creates any missing parent folders in
                // the path.
                if (Directory.Exists(Path.GetDirectoryName(Filename))==false) Directory.CreateDirectory(Path.GetDirectoryName(Filename));
                // XDocument.Save writes the whole tree to Filename and replaces an existing file
                // of that name, so the file holds only the settings listed above.
                _Document.Save(Filename);
            }
			catch (Exception E) { Tools.WriteTrace(E, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile); }
		}
	}
}
