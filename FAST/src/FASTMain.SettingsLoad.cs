/*
 * Reads a settings XML file and copies each recognised value into the shared FASTGlobals
 * configuration, and one value into a text box on the form. The method loads the whole document
 * and walks the direct children of the Settings root in document order, dispatching on each
 * element's local name. Each element's text is first prepared three ways: as text with commas
 * turned into dots, as a checkbox state and as a radio state. Each case then takes the form its
 * target field needs. Numeric cases pass the text through FASTReplaceDecSep before a Convert call,
 * and a few cases then clamp the result or copy it into a backup field. Later elements can
 * overwrite earlier ones, and FocusOnField reads values set before it, so the order of elements in
 * the file affects the result.
 */
using System;
using System.Net.Http;
using System.IO.Pipes;
using System.Windows.Forms;
using System.Xml.Linq;
using Microsoft.Win32;

using FASTTools;

using System.Security.Cryptography;
using Telegram.Bot;
using System.Linq.Expressions;
using System.Windows;

namespace FAST
{
    public partial class FASTMain : System.Windows.Forms.Form
    {

        /// <summary>
        /// Applies each child of the Settings root to the shared configuration in document order. A
        /// single try wraps the whole loop, so the first value that fails to convert ends the load.
        /// Every setting read before it stays applied, and every later one keeps its previous
        /// value. If the file has no Settings root, root is null, and the NullReferenceException
        /// lands in the same handler.
        /// </summary>
        private void loadsettingsfromfile(string Filename)
        {
            // Everything from opening the file to the last assignment sits inside this one try. A
            // missing file, malformed XML or a bad value all take the same path to the trace
            // handler at the end. The method itself never rethrows, so the caller gets no sign
            // that the load stopped early.
            try
            {
                // XDocument.Load reads and parses the whole file before any setting is applied. If
                // the file cannot be found or is not well-formed XML, the exception is thrown
                // here, so no setting changes at all.
                XDocument myxmlfile = XDocument.Load(Filename);
                // Element matches the root only when it is named exactly Settings, is in no
                // namespace and has the same letter case. A root such as "settings" or one in a
                // default namespace yields null, which the loop then dereferences.
                XElement root = myxmlfile.Element("Settings");

                // Elements returns only direct children, in document order. If a setting appears
                // twice, the later element overwrites the earlier one. An element with nested
                // children reports the concatenated text of all its descendants as its Value.
                foreach (XElement xe in root.Elements())
                {
                    // These controls are never shown. They only hold the element text as a string
                    // and as a checked state, so each case can choose the form it needs.
                    FASTCustomControls.FASTTextBox textbox = new FASTCustomControls.FASTTextBox();
                    CheckBox checkbox = new CheckBox();
                    RadioButton radiobutton = new RadioButton();

                    // Commas become dots before any numeric conversion, so "1,5" and "1.5" reach
                    // FASTReplaceDecSep in the same form. String settings read from textbox.Text
                    // also get this replacement, so a comma in an ID, filename or address is
                    // stored as a dot.
                    textbox.Text = xe.Value.Replace(",", ".");
                    // Only the exact text "X" counts as checked. Any other value, including "x",
                    // "true" or an empty element, reads as false.
                    checkbox.Checked = xe.Value == "X" ? true : false;
                    // Uses the same "X" rule as the checkbox. The radio controls are not grouped,
                    // so each radio setting is read independently of the others.
                    radiobutton.Checked = xe.Value == "X" ? true : false;

                    // C# string switches compare ordinally and are case-sensitive, so
                    // "focallength" does not match "FocalLength" and falls to the default case.
                    // LocalName ignores any namespace prefix on the element.
                    switch (xe.Name.LocalName)
                    {
                        case "FocalLength":
                            FASTGlobals.FASTOptics.FocalLength = Convert.ToDouble(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "FOVOrientation":
                            // The file key FOVOrientation is stored in the PositionAngle field, so
                            // the file name and the field name differ for the same setting.
                            FASTGlobals.FASTOptics.PositionAngle = Convert.ToDouble(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "CameraPixelSize":
                            // CameraPixelSize is parsed as a double, so fractional sizes are
                            // accepted here, unlike the whole-number sensor dimensions that
                            // follow.
                            FASTGlobals.FASTOptics.PixelSize = Convert.ToDouble(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "SensorW":
                            // Convert.ToInt16 accepts only whole numbers from -32768 to 32767. A
                            // value such as "1.5" or "40000" throws, and that exception ends the
                            // load. This rule applies to every ToInt16 case below.
                            FASTGlobals.FASTOptics.Width = Convert.ToInt16(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "SensorH":
                            // Width and Height are read independently. A file that holds only one
                            // of them leaves the other at whatever value it had before the load.
                            FASTGlobals.FASTOptics.Height = Convert.ToInt16(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "CoolerTimeout":
                            // CoolerTimeout is a whole Int16, so a value with a fractional part
                            // ends the load.
                            FASTGlobals.FASTOptics.CoolerTimeout = Convert.ToInt16(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "AltitudeLimit":
                            // AltitudeLimit is written to FASTGlobals.RAAltitudeLimit directly,
                            // not into one of the grouped FASTGlobals sub-objects used by the
                            // neighbouring settings.
                            FASTGlobals.RAAltitudeLimit = Convert.ToDouble(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "OAG":
                            // Boolean settings like this one cannot fail, because the checked
                            // state was computed before the switch. A missing "X" simply stores
                            // false.
                            FASTGlobals.FASTOptics.OAG = checkbox.Checked;
                            break;
                        case "CoolerUsageForWarmUpEndCheck":
                            FASTGlobals.FASTOptics.CoolerUsageForWarmUpEndCheck = checkbox.Checked;
                            break;
                        case "WarmUpTempStep":
                            // WarmUpTempStep is a double, while the wait time on the next case
                            // must be a whole Int16.
                            FASTGlobals.FASTOptics.WarmUpTempStep = Convert.ToDouble(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "WarmUpWaitTimeBetweenSteps":
                            FASTGlobals.FASTOptics.WarmUpWaitTimeBetweenSteps = Convert.ToInt16(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "GuiderPixelSize":
                            // The guider pixel size and the guide scope focal length are separate
                            // doubles from the main camera's PixelSize and FocalLength, so each
                            // optical train is configured on its own.
                            FASTGlobals.FASTOptics.GuiderPixelSize = Convert.ToDouble(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "GuideScopeFocalLength":
                            FASTGlobals.FASTOptics.GuideScopeFocalLength = Convert.ToDouble(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "IgnoreMeridianFlipChecks":
                            // An empty or non-"X" element stores false here, so the meridian flip
                            // checks stay on unless the file holds exactly "X".
                            FASTGlobals.FASTOptics.IgnoreMeridianFlipChecks = checkbox.Checked;
                            break;
                        // The Email elements are listed as cases so that they match explicitly,
                        // yet none of them stores anything. Their text is ignored, and unlike the
                        // numeric cases they can never end the load.
                        case "EmailAddress":
                            break;
                        case "EmailFrequency":
                            break;
                        case "EmailPort":
                            break;
                        case "EmailSMTP":
                            break;
                        case "SendScreenshot":
                            break;
                        case "MaxPixelsPHD2Settling":
                            // PixelsForSettling accepts a fractional number, while the two PHD2
                            // timing values below must be whole Int16 values.
                            FASTGlobals.PHD2.PixelsForSettling = Convert.ToDouble(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "MaxTimePHD2Settling":
                            // SettlingTimeout and TimeForBeingSettled are converted independently.
                            // Nothing here checks that one is smaller than the other.
                            FASTGlobals.PHD2.SettlingTimeout = Convert.ToInt16(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "MinTimeForBeingSettled":
                            FASTGlobals.PHD2.TimeForBeingSettled = Convert.ToInt16(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "PHD2Folder":
                            // The raw element value is used here, so a comma in the folder path is
                            // kept as it is.
                            FASTGlobals.PHD2.PHD2Folder = xe.Value;
                            break;
                        case "PHD2MaxFlux":
                            // Convert.ToInt32 also rejects fractional text and throws on an empty
                            // element. Either failure stops the remaining settings from loading.
                            FASTGlobals.PHD2.MaxFlux = Convert.ToInt32(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "PHD2MinFlux":
                            // MinFlux and MaxFlux are loaded separately. Nothing here enforces
                            // that MinFlux is below MaxFlux.
                            FASTGlobals.PHD2.MinFlux = Convert.ToInt32(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "PHD2Orchestration":
                            // The PHD2Orchestration element sets the FASTIsOrchestrated flag, so
                            // searches for the field name will not find the file key.
                            FASTGlobals.PHD2.FASTIsOrchestrated = checkbox.Checked;
                            break;
                        case "DistanceForNotification":
                            // DistanceForNotification is a double, so values such as "2,5" are
                            // accepted once the comma has become a dot.
                            FASTGlobals.PHD2.DistanceForNotification = Convert.ToDouble(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "MaxFindStarAttempts":
                            // The PHD2 retry limits MaxFindStarAttempts and MaxStarLostEvents are
                            // whole Int16 values. A negative number is accepted as it is, because
                            // no range check follows.
                            FASTGlobals.PHD2.MaxFindStarAttempts = Convert.ToInt16(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "MaxStarLostEvents":
                            FASTGlobals.PHD2.MaxStarLostEvents = Convert.ToInt16(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "PHD2StarArea":
                            // PHD2 keeps its own StarArea, separate from the plate solving and
                            // autoguiding star areas set further down.
                            FASTGlobals.PHD2.StarArea = Convert.ToInt16(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "PHD2SavePeaks":
                            // The PHD2 booleans from SavePeaks through
                            // ClearCalibrationAtSessionStart all follow the "X" rule, so each is
                            // false unless its element holds exactly "X".
                            FASTGlobals.PHD2.SavePeaks = checkbox.Checked;
                            break;
                        case "PHD2UseAI":
                            FASTGlobals.PHD2.UseAI = checkbox.Checked;
                            break;
                        case "PHD2ClearCalibrationAfterMeridianFlip":
                            FASTGlobals.PHD2.ClearCalibrationAfterMeridianFlip = checkbox.Checked;
                            break;
                        case "PHD2AllowFASTToSelectGuideStar":
                            FASTGlobals.PHD2.AllowFASTToSelectGuideStar = checkbox.Checked;
                            break;
                        case "PHD2ClearCalibrationAtSessionStart":
                            FASTGlobals.PHD2.ClearCalibrationAtSessionStart = checkbox.Checked;
                            break;
                        case "PHD2Exposure":
                            // The PHD2 exposure is converted to Int32, so a value such as "1500"
                            // is accepted, while "1.5" throws and ends the load.
                            FASTGlobals.PHD2.Exposure = Convert.ToInt32(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "PHD2ProfileID":
                            // The profile ID is stored as text from the comma-to-dot copy, not the
                            // raw element value. For example, "a,b" is stored as "a.b".
                            FASTGlobals.PHD2.ProfileID = textbox.Text;
                            break;
                        case "TargetProximityTolerance":
                            // This tolerance is stored in TargetProximityPixelTolerance directly
                            // on FASTGlobals, as a whole Int16.
                            FASTGlobals.TargetProximityPixelTolerance = Convert.ToInt16(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "WaitForML":
                            // The WaitForML element sets StopSessionWaitingForMeridianFlip, and
                            // WaitTimeForML below sets WaitTimeForMeridianFlip. The file keys and
                            // field names differ.
                            FASTGlobals.FASTSession.StopSessionWaitingForMeridianFlip = checkbox.Checked;
                            break;
                        case "WaitTimeForML":
                            FASTGlobals.FASTSession.WaitTimeForMeridianFlip = Convert.ToDouble(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "HangTimeout":
                            // HangTimeout must fit in an Int16, so any value above 32767 throws
                            // and stops the load.
                            FASTGlobals.FASTSession.HangTimeout = Convert.ToInt16(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "SlewingTrials":
                            // SlewingTrials belongs to the plate solving group, even though it
                            // sits among the session settings in this switch.
                            FASTGlobals.FASTPlateSolve.SlewingTrials = Convert.ToInt16(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "AnalyzeImage":
                            // The AnalyzeImage element turns on FramingQualityCheck.
                            FASTGlobals.FASTSession.FramingQualityCheck = checkbox.Checked;
                            break;
                        case "V-CurvePath":
                            // The raw value is used so that commas in the path are not changed to
                            // dots.
                            FASTGlobals.FASTAutofocus.VCurvePath = xe.Value;
                            break;
                        case "DisconnectOnAbort":
                            // OnAbortDisconnect and ParkAtClose are plain "X" flags. They are
                            // independent of each other, so both can be true.
                            FASTGlobals.FASTSession.OnAbortDisconnect = checkbox.Checked;
                            break;
                        case "ParkAtClose":
                            FASTGlobals.FASTOptics.ParkAtClose = checkbox.Checked;
                            break;
                        case "HIPSearchRadius":
                            // HIPSearchRadius is stored as HIPRadiusRestriction in the catalogue
                            // group, as a double.
                            FASTGlobals.FASTCatalogues.HIPRadiusRestriction = Convert.ToDouble(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "EnableFocusPointRecalculation":
                            FASTGlobals.FASTSession.EnableFocusPointRecalculation = checkbox.Checked;
                            break;
                        case "UseASCOMForCamera":
                            // The UseASCOMForCamera element sets IsASCOMCamera. Like every
                            // checkbox case, it follows the "X" rule.
                            FASTGlobals.FASTOptics.IsASCOMCamera = checkbox.Checked;
                            break;
                        case "NoFilterWheel":
                            FASTGlobals.FASTSession.NoFilterWheel = checkbox.Checked;
                            break;
                        case "FASTAutoGuiding":
                            // The FASTAutoGuiding element sets FASTGuidingOn. Nothing here
                            // cross-checks it against the PHD2Orchestration flag, so both can be
                            // loaded as true.
                            FASTGlobals.FASTAutoGuiding.FASTGuidingOn = checkbox.Checked;
                            break;
                        case "ComputeADU":
                            FASTGlobals.FASTOptics.ComputeADU = checkbox.Checked;
                            break;
                        case "NoFocuser":
                            // NoFocuser, FASTAutofocus and FocusMax are each read on their own.
                            // Nothing here stops more than one of them from being true, or all of
                            // them from being false.
                            FASTGlobals.FASTSession.NoFocuser = radiobutton.Checked;
                            break;
                        case "FASTAutofocus":
                            // FASTAutofocus and FocusMax use the radio state, which follows the
                            // same "X" rule as the checkbox state.
                            FASTGlobals.FASTSession.UseFASTAutofocus = radiobutton.Checked;
                            break;
                        case "FocusMax":
                            FASTGlobals.FASTSession.UseFocusMax = radiobutton.Checked;
                            break;
                        case "SolveOnSlew":
                            // The SolveOnSlew element sets PlateSolveOnSlew, and
                            // OverrideMainFilter below sets OverrideMainFilterWithCurrentFilter.
                            FASTGlobals.FASTPlateSolve.PlateSolveOnSlew = checkbox.Checked;
                            break;
                        case "OverrideMainFilter":
                            FASTGlobals.FASTPlateSolve.OverrideMainFilterWithCurrentFilter = checkbox.Checked;
                            break;
                        case "IdleAfterMF":
                            // IdleAfterMF is a whole Int16, stored as IdleTimeAfterMeridianFlip.
                            FASTGlobals.FASTSession.IdleTimeAfterMeridianFlip = Convert.ToInt16(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "EnableRemoteActions":
                            FASTGlobals.FASTSession.EnableRemoteActions = checkbox.Checked;
                            break;
                        case "CanPlaySounds":
                            // CanPlaySounds lives directly on FASTGlobals, not in a sub-object.
                            FASTGlobals.CanPlaySounds = checkbox.Checked;
                            break;
                        case "MaxReschedulingAttempts":
                            // MaxReschedulingAttempts is a whole Int16. Zero and negative values
                            // pass unchanged.
                            FASTGlobals.FASTSession.MaxReschedulingAttempts = Convert.ToInt16(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "InterfaceMaximDL":
                            FASTGlobals.FASTOptics.InterfaceMaximDL = checkbox.Checked;
                            break;
                        case "FGFASTAliveFilename":
                            // The guardian filenames take the comma-to-dot text, so a filename
                            // containing a comma is stored with a dot instead.
                            FASTGlobals.FASTGuardian.FASTAliveFilename = textbox.Text;
                            break;
                        case "FGFASTMustBeRestartedFilename":
                            FASTGlobals.FASTGuardian.FASTMustBeRestartedFilename = textbox.Text;
                            break;
                        case "FGSessionIsActiveFilename":
                            FASTGlobals.FASTGuardian.SessionIsActiveFilename = textbox.Text;
                            break;
                        case "FGMaxTimeSpanBetweenAliveFiles":
                            // The guardian timing values are Int32, so they accept larger whole
                            // numbers than the Int16 settings. Fractions still throw.
                            FASTGlobals.FASTGuardian.MaxTimeSpanBetweenAliveFiles = Convert.ToInt32(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "FGPollingFrequency":
                            FASTGlobals.FASTGuardian.PollingFrequency = Convert.ToInt32(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "FGEnableGuardian":
                            // EnableGuardian is read independently of the guardian filenames and
                            // timing values, whatever order they come in.
                            FASTGlobals.FASTGuardian.EnableGuardian = checkbox.Checked;
                            break;
                        case "PlateSolveBinning":
                            // PlateSolveBinning is stored in BinningForSlewing as a whole Int16.
                            FASTGlobals.FASTPlateSolve.BinningForSlewing = Convert.ToInt16(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "PSSearchRadiusPercentage":
                            // The search radius percentage and the magnitude limits are doubles.
                            // Nothing here checks that PSMinMag is below PSMaxMag.
                            FASTGlobals.FASTPlateSolve.PSSearchRadiusPercentage = Convert.ToDouble(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "PSMaxMag":
                            FASTGlobals.FASTPlateSolve.MaxMagnitude = Convert.ToDouble(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "PSMinMag":
                            FASTGlobals.FASTPlateSolve.MinMagnitude = Convert.ToDouble(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "PSMaxStars":
                            // MaxStars is an Int16, while MaxTriangles on the next case is an
                            // Int32, so the triangle count can exceed 32767.
                            FASTGlobals.FASTPlateSolve.MaxStars = Convert.ToInt16(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "PSMaxTriangles":
                            FASTGlobals.FASTPlateSolve.MaxTriangles = Convert.ToInt32(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "PlateSolveExposure":
                            // The plate solve exposure is a double, unlike the Int32 PHD2
                            // exposure.
                            FASTGlobals.FASTPlateSolve.Exposure = Convert.ToDouble(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "PSKernelSize":
                            // This value goes straight into the txtKernelSize control on the form,
                            // not into FASTGlobals. It also skips FASTReplaceDecSep.
                            txtKernelSize.Text = xe.Value.Replace(",", ".");
                            break;
                        case "PSTrialNumber":
                            // The PSTrialNumber element sets PSTrials as a whole Int16.
                            FASTGlobals.FASTPlateSolve.PSTrials = Convert.ToInt16(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "PSResampling":
                            FASTGlobals.FASTPlateSolve.ResampleOnPlateSolve = checkbox.Checked;
                            break;
                        case "BlindSolve":
                            // The BlindSolve element sets the QuasiBlindSolve flag.
                            FASTGlobals.FASTPlateSolve.QuasiBlindSolve = checkbox.Checked;
                            break;
                        case "PSStarArea":
                            // The element's text is not read here. Whenever a PSStarArea element
                            // is present, StarArea becomes 50, whatever value the file holds.
                            FASTGlobals.FASTPlateSolve.StarArea = 50;
                            break;
                        case "PSSavePeaks":
                            FASTGlobals.FASTPlateSolve.SavePeaks = checkbox.Checked;
                            break;
                        case "DisableSync":
                            // DisableSync follows the "X" rule, like the other plate solving
                            // flags.
                            FASTGlobals.FASTPlateSolve.DisableSync = checkbox.Checked;
                            break;
                        case "PSMessageType":
                            // MessageType is stored as text after the comma-to-dot replacement,
                            // with no check against a fixed set of values.
                            FASTGlobals.FASTPlateSolve.MessageType = textbox.Text;
                            break;
                        case "FocuserStepAmplitude":
                            // StepAmplitude and VCurveSteps are whole Int16 values for the
                            // focuser.
                            FASTGlobals.FASTAutofocus.StepAmplitude = Convert.ToInt16(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "VCurveSteps":
                            FASTGlobals.FASTAutofocus.VCurveSteps = Convert.ToInt16(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "AutoFocusExposureDuration":
                            // The autofocus exposure and star area sizes are doubles, so
                            // fractional values are kept.
                            FASTGlobals.FASTAutofocus.InitialExposureDuration = Convert.ToDouble(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "StarAreaHalfSize":
                            FASTGlobals.FASTAutofocus.StarAreaHalfSize = Convert.ToDouble(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "MaxKernel":
                            // MaxKernel fills the same field that FocusOnField later forces to 80,
                            // so its final value depends on which of the two elements comes last.
                            FASTGlobals.FASTAutofocus.StarDetectionKernelMaxSize = Convert.ToInt16(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "MinStarAreaHalfSize":
                            FASTGlobals.FASTAutofocus.MinStarAreaHalfSize = Convert.ToDouble(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "TargetExposure":
                            // TargetExposure is stored without a range check, unlike its tolerance
                            // on the next case.
                            FASTGlobals.FASTAutofocus.TargetExposure = Convert.ToDouble(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "TargetExposureTolerance":
                            FASTGlobals.FASTAutofocus.TargetExposureTolerance = Convert.ToDouble(textbox.Text.FASTReplaceDecSep());
                            // The tolerance must lie in the range 0 to 1. Anything outside it is
                            // replaced with 0.25. For example, 1.2 becomes 0.25, while 0 and 1 are
                            // kept.
                            if (FASTGlobals.FASTAutofocus.TargetExposureTolerance < 0 || FASTGlobals.FASTAutofocus.TargetExposureTolerance > 1)
                                FASTGlobals.FASTAutofocus.TargetExposureTolerance = 0.25;
                            break;
                        case "MaxAFFlux":
                            // The autofocus flux limits are Int32 and are read independently of
                            // each other and of the PHD2 and autoguiding flux limits.
                            FASTGlobals.FASTAutofocus.MaxFlux = Convert.ToInt32(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "MinAFFlux":
                            FASTGlobals.FASTAutofocus.MinFlux = Convert.ToInt32(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "InitialFindStarMag":
                            // InitialFindStarMag is stored as InitialMagnitudeForFocusStar, as a
                            // double.
                            FASTGlobals.FASTAutofocus.InitialMagnitudeForFocusStar = Convert.ToDouble(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "DeltaHFD":
                            FASTGlobals.FASTAutofocus.DeltaHFD = Convert.ToDouble(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "AIForFocus":
                            // The AIForFocus element sets AIStarDetection.
                            FASTGlobals.FASTAutofocus.AIStarDetection = checkbox.Checked;
                            break;
                        case "ROIX":
                            // Each region value is a separate Int16. Nothing here checks the
                            // region against the sensor Width and Height loaded earlier.
                            FASTGlobals.FASTAutofocus.RoIX = Convert.ToInt16(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "ROIY":
                            FASTGlobals.FASTAutofocus.RoIY = Convert.ToInt16(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "ROIW":
                            FASTGlobals.FASTAutofocus.RoIW = Convert.ToInt16(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "ROIH":
                            FASTGlobals.FASTAutofocus.RoIH = Convert.ToInt16(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "HFD":
                            // HFD is a boolean flag that follows the "X" rule.
                            FASTGlobals.FASTAutofocus.HFD = checkbox.Checked;
                            break;
                        case "FOVPercentage":
                            FASTGlobals.FASTAutofocus.FOVPercentage = Convert.ToDouble(textbox.Text.FASTReplaceDecSep());
                            // Only the upper bound is enforced. 150 becomes 100, but a negative
                            // value is stored unchanged.
                            if (FASTGlobals.FASTAutofocus.FOVPercentage > 100) FASTGlobals.FASTAutofocus.FOVPercentage = 100;
                            break;
                        case "LoadVCurve":
                            // LoadVCurve and AutoFindStar are independent "X" flags.
                            FASTGlobals.FASTAutofocus.LoadVCurve = checkbox.Checked;
                            break;
                        case "AutoFindStar":
                            FASTGlobals.FASTAutofocus.AutoFindFocusStar = checkbox.Checked;
                            break;
                        case "MetricComputations":
                            // MetricComputations sets MetricComputationAttempts. FocusOnField may
                            // later back this value up and replace it with 1.
                            FASTGlobals.FASTAutofocus.MetricComputationAttempts = Convert.ToInt16(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "MetricComputationsForVCurve":
                            // The V-curve attempt count has its own field, and FocusOnField does
                            // not touch it.
                            FASTGlobals.FASTAutofocus.MetricComputationAttemptsForVCurve = Convert.ToInt16(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "FocusOnField":
                            FASTGlobals.FASTAutofocus.FocusOnField = checkbox.Checked;
                            // The backups copy whatever StarDetectionKernelMaxSize and
                            // MetricComputationAttempts hold at this moment. That makes element
                            // order matter. MaxKernel and MetricComputations must come before
                            // FocusOnField in the file. If they come after, they overwrite the
                            // forced 80 and 1, and the backups hold stale values.
                            if (FASTGlobals.FASTAutofocus.FocusOnField)
                            {
                                // With FocusOnField true and MaxKernel set to 30 earlier in the
                                // file, the backup becomes 30 and the live value becomes 80.
                                FASTGlobals.FASTAutofocus.StarDetectionKernelMaxSizeBackup = FASTGlobals.FASTAutofocus.StarDetectionKernelMaxSize;
                                FASTGlobals.FASTAutofocus.MetricComputationAttemptsBackup = FASTGlobals.FASTAutofocus.MetricComputationAttempts;
                                // When field is used to check focuser we only take one instance
                                FASTGlobals.FASTAutofocus.MetricComputationAttempts = 1;
                                // When field is used to check focuser we need a large KS to detect all the stars
                                FASTGlobals.FASTAutofocus.StarDetectionKernelMaxSize = 80;
                            }
                            else
                            {
                                // A backup of -1 means nothing was saved. The live value is then
                                // left untouched instead of being set to -1.
                                if (FASTGlobals.FASTAutofocus.StarDetectionKernelMaxSizeBackup != -1)
                                {
                                    // With FocusOnField false and a kernel backup of 30, the live
                                    // value goes back to 30, even if MaxKernel set something else
                                    // earlier in the file.
                                    FASTGlobals.FASTAutofocus.StarDetectionKernelMaxSize = FASTGlobals.FASTAutofocus.StarDetectionKernelMaxSizeBackup;
                                }
                                if (FASTGlobals.FASTAutofocus.MetricComputationAttemptsBackup != -1)
                                {
                                    // The attempt count is restored from its own backup, and only
                                    // when that backup is not -1.
                                    FASTGlobals.FASTAutofocus.MetricComputationAttempts = FASTGlobals.FASTAutofocus.MetricComputationAttemptsBackup;
                                }
                            }
                            break;
                        case "FocusOnFieldMinStars":
                            // The value is converted before the range check, so text outside the
                            // Int16 range throws before the fallback to 50 can apply.
                            FASTGlobals.FASTAutofocus.FocusOnFieldMinStars = Convert.ToInt16(textbox.Text.FASTReplaceDecSep());
                            // The accepted range is 11 to 100, because 10 itself fails the check.
                            // For example, 5, 10 and 200 all become 50, while 11 is kept.
                            if (FASTGlobals.FASTAutofocus.FocusOnFieldMinStars <= 10 || FASTGlobals.FASTAutofocus.FocusOnFieldMinStars > 100) FASTGlobals.FASTAutofocus.FocusOnFieldMinStars = 50;
                            break;
                        case "DefocusHFDTarget":
                            // The DefocusHFDTarget element sets DefocusThreshold.
                            FASTGlobals.FASTAutofocus.DefocusThreshold = Convert.ToDouble(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "LinearInterpolation":
                            // The autofocus booleans from LinearInterpolation to TakeCheckFrame
                            // each follow the "X" rule.
                            FASTGlobals.FASTAutofocus.LinearInterpolation = checkbox.Checked;
                            break;
                        case "NewHFDRoutine":
                            FASTGlobals.FASTAutofocus.UseNewHFDRoutine = checkbox.Checked;
                            break;
                        case "TakeCheckFrame":
                            FASTGlobals.FASTAutofocus.TakeCheckFrame = checkbox.Checked;
                            break;
                        case "PolyOrder":
                            // This conversion uses the comma-to-dot text without
                            // FASTReplaceDecSep. PolyOrder must be an integer, or the load stops
                            // here.
                            FASTGlobals.FASTAutofocus.PolyOrder = Convert.ToInt32(textbox.Text);
                            break;
                        case "OutDefocusing":
                            // OutDefocusing follows the "X" rule.
                            FASTGlobals.FASTAutofocus.OutDefocusing = checkbox.Checked;
                            break;
                        case "MinTargetExposureAllowed":
                            // The minimum and maximum allowed target exposures are read
                            // independently. Nothing here checks that the minimum is lower than
                            // the maximum, or that TargetExposure lies between them.
                            FASTGlobals.FASTAutofocus.MinTargetExposureAllowed = Convert.ToDouble(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "MaxTargetExposureAllowed":
                            FASTGlobals.FASTAutofocus.MaxTargetExposureAllowed = Convert.ToDouble(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "MaxAutofocusAttempts":
                            // MaxAutofocusAttempts is a whole Int16.
                            FASTGlobals.FASTAutofocus.MaxAutofocusAttempts = Convert.ToInt16(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "CheckForAdditionalStarsInFocusArea":
                            FASTGlobals.FASTAutofocus.CheckForAdditionalStarsInFocusArea = checkbox.Checked;
                            break;
                        case "UseClusteredPeakDetection":
                            FASTGlobals.FASTAutofocus.UseClusteredPeakDetection = checkbox.Checked;
                            break;
                        case "MaxHFDForRunningAutofocusAgain":
                            // MaxHFDForRunningAutofocusAgain is a double.
                            FASTGlobals.FASTAutofocus.MaxHFDForRunningAutofocusAgain = Convert.ToDouble(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "AFMessageType":
                            // The autofocus MessageType is text from the comma-to-dot copy,
                            // separate from the plate solving MessageType.
                            FASTGlobals.FASTAutofocus.MessageType = textbox.Text;
                            break;
                        case "AFCorrectionFactor":
                            // The correction factor and the manual focus distances are doubles,
                            // stored without range checks.
                            FASTGlobals.FASTAutofocus.CorrectionFactor = Convert.ToDouble(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "AFManualNearfocus":
                            FASTGlobals.FASTAutofocus.ManualNearFocus = Convert.ToDouble(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "AFManualOutOfFocus":
                            FASTGlobals.FASTAutofocus.ManualOutOfFocus = Convert.ToDouble(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "AFDisableRoIAutoCalculation":
                            // The autofocus booleans from here to BackToLastDitheredPosition each
                            // follow the "X" rule.
                            FASTGlobals.FASTAutofocus.DisableRoIAutoCalculation = checkbox.Checked;
                            break;
                        case "AFWeightedIntensityForHFDCalculation":
                            FASTGlobals.FASTAutofocus.WeightedIntensityForHFDCalculation = checkbox.Checked;
                            break;
                        case "AFOnErrorTriggerAutoFocusStarFindProcedure":
                            FASTGlobals.FASTAutofocus.OnErrorTriggerAutoFocusStarFindProcedure = checkbox.Checked;
                            break;
                        case "MaxFocusStarDistance":
                            // MaxFocusStarDistance is a double, stored without a range check.
                            FASTGlobals.FASTAutofocus.MaxFocusStarDistance = Convert.ToDouble(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "UseAutoFindStar":
                            FASTGlobals.FASTAutofocus.UseAutoFindStar = checkbox.Checked;
                            break;
                        case "OnAutofindStarErrorSessionCanGoOn":
                            FASTGlobals.FASTAutofocus.OnAutofindStarErrorSessionCanGoOn = checkbox.Checked;
                            break;
                        case "BackToLastDitheredPosition":
                            FASTGlobals.FASTAutofocus.BackToLastDitheredPosition = checkbox.Checked;
                            break;
                        case "AINetworkPath":
                            // The AINetworkPath element sets FASTGlobals.NetworkPath from the
                            // comma-to-dot text. Unlike PHD2Folder and V-CurvePath, a comma in
                            // this path becomes a dot.
                            FASTGlobals.NetworkPath = textbox.Text;
                            break;
                        case "AIEnabled":
                            // The AIEnabled element sets AIOn in the plate solving group.
                            FASTGlobals.FASTPlateSolve.AIOn = checkbox.Checked;
                            break;
                        case "FAGExposure":
                            FASTGlobals.FASTAutoGuiding.Exposure = Convert.ToDouble(textbox.Text.FASTReplaceDecSep());
                            // The backup is taken right after parsing, so it always matches the
                            // value loaded from the file.
                            FASTGlobals.FASTAutoGuiding.ExposureBackup = FASTGlobals.FASTAutoGuiding.Exposure;
                            break;
                        case "FAGInitialExposureFactor":
                            FASTGlobals.FASTAutoGuiding.InitialExposureFactor = Convert.ToDouble(textbox.Text.FASTReplaceDecSep());
                            // As with the exposure, the backup records the value as it was loaded
                            // from the file.
                            FASTGlobals.FASTAutoGuiding.InitialExposureFactorBackup = FASTGlobals.FASTAutoGuiding.InitialExposureFactor;
                            break;
                        case "FAGMinCalibrationDistance":
                            // The calibration distance is a double, while the calibration impulse
                            // on the next case is a whole Int16 in milliseconds.
                            FASTGlobals.FASTAutoGuiding.CalibrationMinDistance = Convert.ToDouble(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "FAGCalibrationImpulse":
                            FASTGlobals.FASTAutoGuiding.CalibrationImpulseDurationMS = Convert.ToInt16(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "FAGMinFlux":
                            // The autoguiding flux limits are Int32 and are read independently of
                            // each other.
                            FASTGlobals.FASTAutoGuiding.MinFlux = Convert.ToInt32(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "FAGMaxFlux":
                            FASTGlobals.FASTAutoGuiding.MaxFlux = Convert.ToInt32(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "FAGMaxStars":
                            FASTGlobals.FASTAutoGuiding.MaxStars = Convert.ToInt16(textbox.Text.FASTReplaceDecSep());
                            // The backup holds the loaded star count.
                            FASTGlobals.FASTAutoGuiding.MaxStarsBackup = FASTGlobals.FASTAutoGuiding.MaxStars;
                            break;
                        case "FAGMaxRAPulse":
                            // The RA and DEC pulse limits are loaded separately, so they can
                            // differ.
                            FASTGlobals.FASTAutoGuiding.MaxRAImpulseMS = Convert.ToInt16(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "FAGMaxDECPulse":
                            FASTGlobals.FASTAutoGuiding.MaxDECImpulseMS = Convert.ToInt16(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "FAGCorrectionRAPerc":
                            FASTGlobals.FASTAutoGuiding.CorrectionPercentageRA = Convert.ToDouble(textbox.Text.FASTReplaceDecSep());
                            // The RA correction fraction must lie between 0 and 1, or it becomes
                            // 0.5. For example, 1.5 becomes 0.5. The backup below is taken after
                            // this clamp, so it never holds an out-of-range value.
                            if (FASTGlobals.FASTAutoGuiding.CorrectionPercentageRA < 0 || FASTGlobals.FASTAutoGuiding.CorrectionPercentageRA > 1)
                                FASTGlobals.FASTAutoGuiding.CorrectionPercentageRA = 0.5;
                            FASTGlobals.FASTAutoGuiding.CorrectionPercentageRABackup = FASTGlobals.FASTAutoGuiding.CorrectionPercentageRA;
                            break;
                        case "FAGCorrectionDECPerc":
                            FASTGlobals.FASTAutoGuiding.CorrectionPercentageDEC = Convert.ToDouble(textbox.Text.FASTReplaceDecSep());
                            // This uses the same 0 to 1 rule as RA, with 0.5 as the fallback. The
                            // backup stores the clamped value.
                            if (FASTGlobals.FASTAutoGuiding.CorrectionPercentageDEC < 0 || FASTGlobals.FASTAutoGuiding.CorrectionPercentageDEC > 1)
                                FASTGlobals.FASTAutoGuiding.CorrectionPercentageDEC = 0.5;
                            FASTGlobals.FASTAutoGuiding.CorrectionPercentageDECBackup = FASTGlobals.FASTAutoGuiding.CorrectionPercentageDEC;
                            break;
                        case "FAGMinDeltaRAForCorrection":
                            // The minimum RA and DEC deltas are doubles with no range check.
                            FASTGlobals.FASTAutoGuiding.MinRADeltaForPulse = Convert.ToDouble(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "FAGMinDeltaDECForCorrection":
                            FASTGlobals.FASTAutoGuiding.MinDECDeltaForPulse = Convert.ToDouble(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "FAGCalibrationAttempts":
                            // CalibrationAttempts is a whole Int16.
                            FASTGlobals.FASTAutoGuiding.CalibrationAttempts = Convert.ToInt16(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "SkipCalibrationInSession":
                            // SkipCalibrationInSession follows the "X" rule.
                            FASTGlobals.FASTAutoGuiding.SkipCalibrationInSession = checkbox.Checked;
                            break;
                        case "FAGSettlingTime":
                            // SettlingTime and SettlingTimeout are independent Int16 values.
                            // Nothing here orders them.
                            FASTGlobals.FASTAutoGuiding.SettlingTime = Convert.ToInt16(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "FAGSettlingTimeout":
                            FASTGlobals.FASTAutoGuiding.SettlingTimeout = Convert.ToInt16(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "FAGMaxDistanceForSettling":
                            FASTGlobals.FASTAutoGuiding.MaxRAForBeingSettled = Convert.ToDouble(textbox.Text.FASTReplaceDecSep());
                            // One file value sets the settling limit for both axes, so RA and DEC
                            // always start out equal after a load.
                            FASTGlobals.FASTAutoGuiding.MaxDECForBeingSettled = FASTGlobals.FASTAutoGuiding.MaxRAForBeingSettled;
                            break;
                        case "ApplyNoiseReduction":
                            // The guider image booleans from ApplyNoiseReduction to EqualizeRMS
                            // each follow the "X" rule.
                            FASTGlobals.FASTAutoGuiding.ApplyNoiseReduction = checkbox.Checked;
                            break;
                        case "SaveGuiderImage":
                            FASTGlobals.FASTAutoGuiding.SaveGuiderImage = checkbox.Checked;
                            break;
                        case "ResampleGuiderImage":
                            FASTGlobals.FASTAutoGuiding.ResampleGuiderImage = checkbox.Checked;
                            break;
                        case "EqualizeRMS":
                            FASTGlobals.FASTAutoGuiding.RMSEqualizationEnabled = checkbox.Checked;
                            break;
                        case "MaxRMSForEqualization":
                            // The equalization percentages are stored unclamped, unlike
                            // FAGCorrectionRAPerc and FAGCorrectionDECPerc above, which are
                            // limited to 0 to 1.
                            FASTGlobals.FASTAutoGuiding.MaxRMSDeltaForStartingEqualization = Convert.ToDouble(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "RACorrectionPercentageForEqualization":
                            FASTGlobals.FASTAutoGuiding.CorrectionPercentageRAForEqualization = Convert.ToDouble(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "DECCorrectionPercentageForEqualization":
                            FASTGlobals.FASTAutoGuiding.CorrectionPercentageDECForEqualization = Convert.ToDouble(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "FASTAGStarArea":
                            // The autoguiding StarArea is read from the file, unlike PSStarArea.
                            FASTGlobals.FASTAutoGuiding.StarArea = Convert.ToInt16(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "FASTAGUseAI":
                            FASTGlobals.FASTAutoGuiding.UseAI = checkbox.Checked;
                            break;
                        case "FASTAGMaxExposureAllowed":
                            // MaxExposureAllowed is a double, and MaxStarsAllowed on the next case
                            // is a whole Int16.
                            FASTGlobals.FASTAutoGuiding.MaxExposureAllowed = Convert.ToDouble(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "FASTAGMaxStarsAllowed":
                            FASTGlobals.FASTAutoGuiding.MaxStarsAllowed = Convert.ToInt16(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "FASTAGAdaptiveGuidingActive":
                            // AdaptiveGuidingActive follows the "X" rule.
                            FASTGlobals.FASTAutoGuiding.AdaptiveGuidingActive = checkbox.Checked;
                            break;
                        case "FASTAGMaxSwingingAlerts":
                            // MaxSwingingAlerts is a whole Int16.
                            FASTGlobals.FASTAutoGuiding.MaxSwingingAlerts = Convert.ToInt16(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "DisableCalibrationFlip":
                            // The calibration flags DisableCalibrationFlip and
                            // ForceCalibrationAfterMeridianFlip are read independently.
                            FASTGlobals.FASTAutoGuiding.DisableCalibrationFlip = checkbox.Checked;
                            break;
                        case "ForceCalibrationAfterMeridianFlip":
                            FASTGlobals.FASTAutoGuiding.ForceCalibrationAfterMeridianFlip = checkbox.Checked;
                            break;
                        case "MaxCalibrationStepsForRaisingError":
                            // MaxCalibrationStepsForRaisingError is a whole Int16.
                            FASTGlobals.FASTAutoGuiding.MaxCalibrationStepsForRaisingError = Convert.ToInt16(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "PulseDirectOnCamera":
                            FASTGlobals.FASTAutoGuiding.PulseDirectOnCamera = checkbox.Checked;
                            break;
                        case "AGBinning":
                            // The autoguiding binning is separate from PlateSolveBinning.
                            FASTGlobals.FASTAutoGuiding.Binning = Convert.ToInt16(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "DelayBetweenCorrections":
                            // DelayBetweenCorrections is a whole Int16.
                            FASTGlobals.FASTAutoGuiding.DelayBetweenCorrections = Convert.ToInt16(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "TelegramChatID":
                            // The chat ID is stored from the comma-to-dot text, as a string.
                            FASTGlobals.FASTTelegram.TelegramChatID = textbox.Text;
                            break;
                        case "TelegramEnabled":
                            // TelegramEnabled sets CanSendMessages and is independent of the
                            // priority elements.
                            FASTGlobals.FASTTelegram.CanSendMessages = checkbox.Checked;
                            break;
                        case "TelegramCriticalMessages":
                            // Both Telegram radio elements write the same MessagePriority field,
                            // this one, first in the file, sets CriticalMessages or resets to AllMessages.
                            FASTGlobals.FASTTelegram.MessagePriority = radiobutton.Checked ? FASTGlobals.TelegramMessagePriority.CriticalMessages : FASTGlobals.TelegramMessagePriority.AllMessages;
                            break;
                        // If TelegramPHD2Messages holds "X" and comes before a
                        // TelegramCriticalMessages element that does not hold "X", the later
                        // element resets the priority to AllMessages.
                        case "TelegramPHD2Messages":
                            // An unchecked value here keeps what TelegramCriticalMessages, written
                            // before it, chose, so a saved CRITICAL loads back as CRITICAL.
                            FASTGlobals.FASTTelegram.MessagePriority = radiobutton.Checked ? FASTGlobals.TelegramMessagePriority.PHD2Messages : FASTGlobals.FASTTelegram.MessagePriority;
                            break;
                        case "DitheringEnabled":
                            // DitheringEnabled follows the "X" rule.
                            FASTGlobals.FASTDithering.DitheringIsEnabled = checkbox.Checked;
                            break;
                        case "DitheringShift":
                            // ArcSecShift is a double, so a fractional shift is accepted.
                            FASTGlobals.FASTDithering.ArcSecShift = Convert.ToDouble(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "DitheringPattern":
                            // This inner try and catch keeps a bad pattern from reaching the outer
                            // handler. Because of that, loading continues with the built-in
                            // default pattern instead of stopping.
                            try
                            {
                                // The pattern is stored before it is validated, so a rejected
                                // pattern briefly holds the file's text before the catch replaces
                                // it. ToUpper uses the current culture.
                                FASTGlobals.FASTDithering.DitheringPattern = textbox.Text.ToUpper();
                                // Each token separated by ';' must be a sign followed by an axis
                                // letter. For example, "+r;-d" is uppercased to "+R;-D" and
                                // accepted.
                                string[] patterns = FASTGlobals.FASTDithering.DitheringPattern.Split(';');
                                foreach (string pattern in patterns)
                                {
                                    // A token shorter than two characters falls through to the
                                    // index checks below. There it throws
                                    // IndexOutOfRangeException, which the catch also handles. An
                                    // empty token, such as one produced by a trailing ';', is
                                    // rejected this way.
                                    if (pattern.Length > 2)
                                        throw new Exception();
                                    // A first character other than a plus or minus sign, as in
                                    // "*R", rejects the whole pattern.
                                    if (pattern[0] != '+' && pattern[0] != '-')
                                        throw new Exception();
                                    // A second character other than D or R, as in "+X", rejects
                                    // the whole pattern. Lowercase letters were already raised by
                                    // ToUpper.
                                    if (pattern[1] != 'D' && pattern[1] != 'R')
                                        throw new Exception();
                                }   
                            }
                            catch
                            {
                                // Replaces the whole pattern whenever any single token is invalid.
                                // Valid tokens are not kept.
                                FASTGlobals.FASTDithering.DitheringPattern = "+R;+D;-R;-R;-D;-D;+R;+D";
                            }
                            break;
                        case "RDACheckIfRDARestartIsRequired":
                            // CheckIfRDARestartIsRequired follows the "X" rule.
                            FASTGlobals.RDA.CheckIfRDARestartIsRequired = checkbox.Checked;
                            break;
                        case "RDAPath":
                            // RDAPath and RDAProcessName take the comma-to-dot text, so a comma in
                            // either value becomes a dot.
                            FASTGlobals.RDA.RDAPath = textbox.Text;
                            break;
                        case "RDAProcessName":
                            FASTGlobals.RDA.RDAProcessName = textbox.Text;
                            break;
                        case "FCServerPort":
                            // The port must be a whole Int32. The text is not checked against the
                            // valid TCP port range.
                            FASTGlobals.FASTCommunications.ListeningPort = Convert.ToInt32(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "FCConnectingPort":
                            // ConnectingPort follows the same Int32 conversion as the listening
                            // port.
                            FASTGlobals.FASTCommunications.ConnectingPort = Convert.ToInt32(textbox.Text.FASTReplaceDecSep());
                            break;
                        case "FCServerAddress":
                            // ServerAddress is stored from the comma-to-dot text, with no format
                            // check.
                            FASTGlobals.FASTCommunications.ServerAddress = textbox.Text;
                            break;
                        case "WaitTimeForConnectionToDevices":
                            // WaitTimeForConnectionToDevices is a whole Int32.
                            FASTGlobals.FASTPollingFrequencies.WaitTimeForConnectionToDevices = Convert.ToInt32(textbox.Text.FASTReplaceDecSep());
                            break;
                        // Unknown element names are ignored, so extra or renamed entries do not
                        // stop the load.
                        default:
                            // The default case does nothing, so an unknown element changes no
                            // setting.
                            break;
                    }

                }
            }
            catch (Exception Ex)
            {
                // Every failure from any case ends up here. The exception is written to the trace
                // file and is not shown to the user.
                Tools.WriteTrace(Ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
            }
        }
    }
}
