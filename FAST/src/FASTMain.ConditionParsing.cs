/*
 * Checks the session's configured conditions against live session, focuser, guiding and mount
 * state, and turns each condition that is met into flags and log messages on the shared
 * ConditionedActions object. parseConditions clears and rebuilds ConditionedActions.Messages and
 * IdleConditions on every call, so the idle list that checkForActionIsIdle later reads comes from
 * the most recent parse. checkForActionIsIdle blocks the calling thread, polling once per second,
 * until each altitude-type idle condition is satisfied or no longer applies to the current pier
 * side. Neither method throws for the handled failures; a false return means evaluation stopped
 * early.
 */
using ASCOM.DeviceInterface;
using ASCOM.DriverAccess;
using ASCOM.Utilities;
using FASTTools;
using Microsoft.CSharp;
using Microsoft.WindowsAPICodePack.Dialogs;
using Newtonsoft.Json.Linq;
using Ookii.Dialogs.WinForms;
using Owf.Controls;
using Recognition;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace FAST
{
    public partial class FASTMain : Form
    {

        #region ConditionedActions and Extra operations:

        /// <summary>
        /// Returns false only when a TIME value cannot be converted. That return leaves the loop at
        /// once, so messages and flags from conditions already checked stay set and later
        /// conditions are skipped. This method sets ConditionIsForcingGuideRestart and
        /// ConditionIsSleep to true but never back to false; ConditionIsForcingFocus is set to
        /// false only in the pier-side case.
        /// </summary>
        private bool parseConditions(string ConditionToBeParsed = "")
        {
            var conditions = FASTGlobals.FASTSession.Conditions.ToList();
            // The argument is compared with the enum name, so "FWHM" keeps only FWHM conditions;
            // an empty string keeps all of them.
            if (ConditionToBeParsed != "") conditions = conditions.Where(c => c.Condition.ToString() == ConditionToBeParsed).ToList();
            // Both lists are cleared before the loop so that repeated calls do not pile up
            // entries. After a filtered call, IdleConditions holds only the idle conditions of the
            // filtered type.
            FASTGlobals.FASTSession.ConditionedActions.Messages.Clear();
            FASTGlobals.FASTSession.ConditionedActions.IdleConditions.Clear();
            foreach (var condition in conditions)
            {
                // An IDLE condition is waited on by checkForActionIsIdle, its value the threshold.
                if (condition.Action == FASTGlobals.ActionType.IDLE) FASTGlobals.FASTSession.ConditionedActions.IdleConditions.Add((condition.Condition, condition.Operator, condition.Value is double d ? d : condition.Value is string s ? Convert.ToDouble(s.FASTReplaceDecSep()) : 0));
                // An IDLE condition still passes through the branches below, so when it is met it
                // also adds a message.
                bool conditionMet = false;
                List<string> messages = new List<string>();
                if (condition.Condition == FASTGlobals.ConditionType.FWHM)
                {
                    var value = 0.0d;
                    if (condition.Value is double) value = (double)condition.Value;
                    else if (condition.Value is string) value = Convert.ToDouble(((string)condition.Value).FASTReplaceDecSep());
                    if (condition.Operator == FASTGlobals.OperatorType.EQ)
                    {
                        // EQ uses exact floating-point equality, so it holds only when the stored
                        // FWHM matches the threshold bit for bit.
                        if (FASTGlobals.FASTSession.InSessionFWHM == value) conditionMet = true;
                    }
                    if (condition.Operator == FASTGlobals.OperatorType.GT)
                    {
                        if (FASTGlobals.FASTSession.InSessionFWHM > value) conditionMet = true;
                    }
                    if (condition.Operator == FASTGlobals.OperatorType.LT)
                    {
                        if (FASTGlobals.FASTSession.InSessionFWHM < value) conditionMet = true;
                    }
                    // Both numbers are rounded to two decimals, for example 3.456 shown as 3.46.
                    if (conditionMet) messages.Add($"Last measured FWHM = {Math.Round(FASTGlobals.FASTSession.InSessionFWHM, 2).FASTToString()}px | Threshold = {Math.Round(value, 2).FASTToString()}px");
                }
                if (condition.Condition == FASTGlobals.ConditionType.DELTA_TEMP)
                {
                    var value = 0.0d;
                    if (condition.Value is double) value = (double)condition.Value;
                    else if (condition.Value is string) value = Convert.ToDouble(((string)condition.Value).FASTReplaceDecSep());
                    // The comparison itself is left to
                    // checkIfPerformFocusBasedOnFocuserTemperature with the parsed threshold and
                    // operator.
                    if (checkIfPerformFocusBasedOnFocuserTemperature(value, condition.Operator))
                    {
                        // The message reads the focuser temperature again and shows the absolute
                        // difference. For example, 8.3 now against 10.0 at the last AF is shown as
                        // 1.70.
                        messages.Add($"ΔT since the last AF = {Math.Abs(FASTGlobals.Automation.ASCOMFocuser.Temperature - FASTGlobals.FASTAutofocus.LastTemperatureFromFocuser).FASTToStringRounded(2)}°C | Threshold = {value.FASTToStringRounded(2)}°C");
                        conditionMet = true;
                    }
                }
                if (condition.Condition == FASTGlobals.ConditionType.INTERVAL_BETWEEN_FOCUS)
                {
                    var value = 0.0d;
                    if (condition.Value is double) value = (double)condition.Value;
                    else if (condition.Value is string) value = Convert.ToDouble(((string)condition.Value).FASTReplaceDecSep());
                    if (condition.Operator == FASTGlobals.OperatorType.EQ)
                    {
                        // The cast truncates the threshold to whole seconds (90.9 becomes 90). EQ
                        // compares DateTime values to the tick, so it is almost never met.
                        if (FASTGlobals.FASTAutofocus.LastAutofocusTimeStamp == DateTime.Now.AddSeconds(-(int)value))
                        {
                            conditionMet = true;
                        }
                    }
                    if (condition.Operator == FASTGlobals.OperatorType.GT)
                    {
                        // GT is met when the last AF is older than the threshold. With a threshold
                        // of 1800 and the last AF 40 minutes ago, the timestamp lies before now
                        // minus 30 minutes, so the condition is met.
                        if (FASTGlobals.FASTAutofocus.LastAutofocusTimeStamp < DateTime.Now.AddSeconds(-(int)value))
                        {
                            conditionMet = true;
                        }
                    }
                    if (condition.Operator == FASTGlobals.OperatorType.LT)
                    {
                        // LT is the mirror case: the last AF happened less than the threshold
                        // number of seconds ago.
                        if (FASTGlobals.FASTAutofocus.LastAutofocusTimeStamp > DateTime.Now.AddSeconds(-(int)value))
                        {
                            conditionMet = true;
                        }
                    }
                    // Elapsed time is truncated to whole seconds, and the threshold is printed
                    // unrounded.
                    if (conditionMet) messages.Add($"Elapsed time from last AF = {((int)(DateTime.Now - FASTGlobals.FASTAutofocus.LastAutofocusTimeStamp).TotalSeconds).ToString()}s | Threshold = {value.ToString()}s");
                }
                if (condition.Condition == FASTGlobals.ConditionType.RMS)
                {
                    // The value is read as double or converted from string, as in the other
                    // branches. Either axis alone meets the condition.
                    var value = 0.0d;
                    if (condition.Value is double) value = (double)condition.Value;
                    else if (condition.Value is string) value = Convert.ToDouble(((string)condition.Value).FASTReplaceDecSep());
                    if (condition.Operator == FASTGlobals.OperatorType.EQ)
                    {
                        if (FASTGlobals.FASTSession.RMSRA == value || FASTGlobals.FASTSession.RMSDEC == value) conditionMet = true;
                    }
                    if (condition.Operator == FASTGlobals.OperatorType.GT)
                    {
                        if (FASTGlobals.FASTSession.RMSRA > value || FASTGlobals.FASTSession.RMSDEC > value) conditionMet = true;
                    }
                    if (condition.Operator == FASTGlobals.OperatorType.LT)
                    {
                        if (FASTGlobals.FASTSession.RMSRA < value || FASTGlobals.FASTSession.RMSDEC < value) conditionMet = true;
                    }
                    // Both axes are reported, even when only one of them met the threshold.
                    if (conditionMet) messages.Add($"RA RMS = {Math.Round(FASTGlobals.FASTSession.RMSRA, 2).FASTToString()}px | DEC RMS = {Math.Round(FASTGlobals.FASTSession.RMSDEC, 2).FASTToString()}px | Threshold = {Math.Round(value, 2).FASTToString()}px");
                }
                if (condition.Condition == FASTGlobals.ConditionType.TIME)
                {
                    try
                    {
                        // A string is parsed with the current culture. A null Value gives
                        // DateTime.MinValue, so GT is then always met. A value that cannot be
                        // converted throws, which the catch below handles.
                        DateTime threshold = (DateTime)Convert.ToDateTime(condition.Value);
                        if (condition.Operator == FASTGlobals.OperatorType.EQ)
                        {
                            // EQ needs the clock to equal the threshold to the tick, so it is
                            // practically never met.
                            if (DateTime.Now == threshold) conditionMet = true;
                        }
                        if (condition.Operator == FASTGlobals.OperatorType.GT)
                        {
                            if (DateTime.Now > threshold) conditionMet = true;
                        }
                        if (condition.Operator == FASTGlobals.OperatorType.LT)
                        {
                            if (DateTime.Now < threshold) conditionMet = true;
                        }
                        // The current time comes from FASTGlobals.Timestamp1, and the threshold is
                        // printed as month-day and time.
                        if (conditionMet) messages.Add($"Current time = {FASTGlobals.Timestamp1} | Threshold = {threshold.ToString("MM-dd HH:mm:ss")}");
                    }
                    catch (Exception traceException)
                    {
                        FASTTools.Tools.WriteTrace(traceException, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                        writelog($"> Condition value {condition.Value.ToString()} is not valid", false);
                        // Stops all remaining evaluation and reports failure to the caller.
                        return false;
                    }
                }
                if (condition.Condition == FASTGlobals.ConditionType.POST_FLIP_ALTITUDE)
                {
                    // Sidereal time in hours is multiplied by 15 to give degrees, to match
                    // RATarget; for example, 6 h becomes 90°.
                    bool isFlipped = FASTGlobals.Tools.CheckIfFlipped(FASTGlobals.Automation.Telescope.SiderealTime * 15, FASTGlobals.FASTOptics.RATarget);
                    conditionMet = false;
                    // While the mount is not flipped this condition is never met, and its value is
                    // not parsed.
                    if (isFlipped)
                    {
                        // 90 is kept if the altitude computation throws, so an LT threshold below
                        // 90 is then not met.
                        double objectAltitude = 90;
                        try
                        {
                            // RATarget is divided by 15 here to pass it in hours.
                            objectAltitude = FASTGlobals.Tools.ObjectAltitude(FASTGlobals.Automation.Telescope.SiderealTime, FASTGlobals.FASTOptics.RATarget / 15.0d, FASTGlobals.FASTOptics.DECTarget, FASTGlobals.Automation.Telescope.SiteLatitude, FASTGlobals.Automation.Telescope.SiteLongitude);
                        }
                        catch (Exception traceException)
                        {
                            writelog("> Unable to compute object altitude", false);
                            FASTTools.Tools.WriteTrace(traceException, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                        }
                        var value = 0.0d;
                        if (condition.Value is double) value = (double)condition.Value;
                        else if (condition.Value is string) value = Convert.ToDouble(((string)condition.Value).FASTReplaceDecSep());
                        if (condition.Operator == FASTGlobals.OperatorType.EQ)
                        {
                            if (objectAltitude == value) conditionMet = true;
                        }
                        if (condition.Operator == FASTGlobals.OperatorType.GT)
                        {
                            if (objectAltitude > value) conditionMet = true;
                        }
                        if (condition.Operator == FASTGlobals.OperatorType.LT)
                        {
                            if (objectAltitude < value) conditionMet = true;
                        }
                        if (conditionMet) messages.Add($"Current altitude = {Math.Round(objectAltitude, 2).FASTToString()} | Threshold = {value.FASTToString()}");
                    }
                }
                // Reached only when one of the branches above met the condition.
                if (conditionMet)
                {
                    if (condition.Action == FASTGlobals.ActionType.FOCUS)
                    {
                        // Without automatic star finding, focus is forced only when the target and
                        // the focus point lie on the same pier side.
                        if (!FASTGlobals.FASTAutofocus.UseAutoFindStar)
                        {
                            if (FASTGlobals.Tools.FocusAndTargetOnTheSamePierSide(FASTGlobals.Automation.Telescope.SiderealTime, FASTGlobals.FASTOptics.RATarget, FASTGlobals.FASTOptics.RAFocus))
                            {
                                FASTGlobals.FASTSession.ConditionedActions.ConditionIsForcingFocus = true;
                            }
                            else
                            {
                                FASTGlobals.FASTSession.ConditionedActions.ConditionIsForcingFocus = false;
                                // This note is appended after the condition's own message, which
                                // stays first.
                                messages.Add("> Focus will not be forced. Target and focus point on different pier sides");
                            }
                        }
                        else FASTGlobals.FASTSession.ConditionedActions.ConditionIsForcingFocus = true;
                    }
                    // With neither FAST guiding nor PHD2 orchestration active, no flag is set, but
                    // the message is still recorded.
                    if (condition.Action == FASTGlobals.ActionType.RESTARTGUIDER && (FASTGlobals.FASTAutoGuiding.FASTGuidingOn || FASTGlobals.PHD2.FASTIsOrchestrated))
                    {
                        FASTGlobals.FASTSession.ConditionedActions.ConditionIsForcingGuideRestart = true;
                    }
                    if (condition.Action == FASTGlobals.ActionType.SLEEP)
                    {
                        FASTGlobals.FASTSession.ConditionedActions.ConditionIsSleep = true;
                    }
                    // Every branch that sets conditionMet adds a message first, so index 0 exists
                    // here. The action name is appended to the first message only.
                    messages[0] = $"{messages[0]}. Action is: {condition.Action.ToString()}";
                    // Messages go into the shared list in the order the conditions were evaluated.
                    foreach (string message in messages) FASTGlobals.FASTSession.ConditionedActions.Messages.Add(message);
                }
            }
            return true;
        }

        #endregion

        /// <summary>
        /// Returns true when there are no idle conditions or each one has finished waiting. Returns
        /// false after a multi-session stop, a hard abort, or an altitude failure, because each of
        /// these throws into the catch below.
        /// </summary>
        private bool checkForActionIsIdle()
        {
            try
            {
                // An empty list, for example after a parse with no IDLE conditions, returns at
                // once without touching IdleStatus.
                if (FASTGlobals.FASTSession.ConditionedActions.IdleConditions.Count == 0) return true;
                foreach ((FASTGlobals.ConditionType, FASTGlobals.OperatorType, double) Condition in FASTGlobals.FASTSession.ConditionedActions.IdleConditions)
                {
                    // IdleStatus stays true while each condition is processed and is reset after
                    // it and in the catch.
                    FASTGlobals.FASTSession.IdleStatus = true;
                    // Only the two altitude types are handled; any other idle condition type
                    // passes without waiting.
                    switch (Condition.Item1)
                    {
                        case FASTGlobals.ConditionType.POST_FLIP_ALTITUDE:
                        case FASTGlobals.ConditionType.PRE_FLIP_ALTITUDE:

                            bool IsPostFlip = false;
                            bool AlreadyClosed = false;

                            // logging
                            writelog(string.Format("> Idle condition is: {0} {1} {2}", 
                                Condition.Item1.ToString(), Condition.Item2.ToString(), DoubleExtensions.FASTToString(Condition.Item3)), false, false);

                            // Polls once per second. The loop ends when the altitude test is met
                            // or when the flip state no longer matches the condition type.
                            while (!IsPostFlip)
                            {
                                // Throwing sends control to the catch, which clears IdleStatus and
                                // returns false.
                                if (FASTGlobals.FASTScheduling.StopMultiSession) throw new Exception("multischeduling stopped");
                                Thread.Sleep(1000); // make the test each second

                                // check abort goes here
                                if (FASTGlobals.FASTSession.HardAbortReceived)
                                {
                                    writelog("> Hard abort command sent. Session terminated", false, false);
                                    throw new Exception("Hard abort command sent. Session terminated");
                                }

                                // Uses the same degree and hour conversions as parseConditions.
                                bool isMeridianFlipped = FASTGlobals.Tools.CheckIfFlipped(FASTGlobals.Automation.Telescope.SiderealTime * 15, FASTGlobals.FASTOptics.RATarget);
                                double HigherCulminatingAltitude = 90;

                                try
                                {
                                    HigherCulminatingAltitude = FASTGlobals.Tools.ObjectAltitude(FASTGlobals.Automation.Telescope.SiderealTime, FASTGlobals.FASTOptics.RATarget / 15, FASTGlobals.FASTOptics.DECTarget, FASTGlobals.Automation.Telescope.SiteLatitude, FASTGlobals.Automation.Telescope.SiteLongitude);
                                }
                                catch { throw new Exception("Unable to compute object altitude"); }

                                // When the flip state does not match, for example a POST_FLIP
                                // condition while the mount is not flipped, the else branch breaks
                                // out and the condition counts as passed.
                                if (
                                        (isMeridianFlipped && Condition.Item1 == FASTGlobals.ConditionType.POST_FLIP_ALTITUDE) || 
                                        (!isMeridianFlipped && Condition.Item1 == FASTGlobals.ConditionType.PRE_FLIP_ALTITUDE)
                                    )
                                {
                                    // The threshold sits on the left, so GT ends the wait once the
                                    // altitude drops below it. For example, with a threshold of 30
                                    // and an altitude of 25, 30 > 25 holds and waiting stops.
                                    switch (Condition.Item2)
                                    {
                                        case FASTGlobals.OperatorType.EQ:
                                            if (Condition.Item3 == HigherCulminatingAltitude) IsPostFlip = true;
                                            break;
                                        case FASTGlobals.OperatorType.GT:
                                            if (Condition.Item3 > HigherCulminatingAltitude) IsPostFlip = true;
                                            break;
                                        case FASTGlobals.OperatorType.LT:
                                            if (Condition.Item3 < HigherCulminatingAltitude) IsPostFlip = true;
                                            break;
                                    }
                                    // While the wait continues, the mount slews to the target
                                    // coordinates once per condition; AlreadyClosed is declared
                                    // inside the case, so each condition gets its own slew.
                                    if (!IsPostFlip && !AlreadyClosed)
                                    {
                                        writelog($"> Slewing to target without precise pointing", false, false);
                                        FASTGlobals.Automation.SlewToCoordinates(FASTGlobals.FASTOptics.RATarget / 15, FASTGlobals.FASTOptics.DECTarget);
                                        AlreadyClosed = true; // do it once
                                    }
                                } else break;
                            }
                            // Leaves the switch and moves on to the next idle condition.
                            break;
                    }
                    FASTGlobals.FASTSession.IdleStatus = false;
                }
                return true;
            }
            catch (Exception Ex)
            {
                // Clears the flag on every failure path before logging and returning false.
                FASTGlobals.FASTSession.IdleStatus = false;
                FASTTools.Tools.WriteTrace(Ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                writelog($"> Exception in the idle LOOP: {Ex.Message}",false, false);
                return false;
            }
        }
    }
}
