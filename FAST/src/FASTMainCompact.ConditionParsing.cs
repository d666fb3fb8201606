/*
 * Evaluates the session's user-defined conditions and turns the results into action flags and log
 * messages for the session loop. For each entry in FASTSession.Conditions, parseConditions
 * compares the live measurement for that condition type against the entry's threshold using the
 * EQ, GT or LT operator, then copies the boolean result into the flag that matches the entry's
 * action. It also writes a message when the condition holds. The results land in the shared
 * ConditionedActions state (flags, Messages, IdleConditions), which callers read after the method
 * returns. ResetConditionValues runs first, so each call starts over.
 */
#pragma warning disable

using System;
using System.Data;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Management;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Windows.Forms;

using ASCOM.Utilities;
using ASCOM.DeviceInterface;
using static FASTGlobals.Automation;
using static FASTGlobals.FASTOptics;
using static FASTGlobals.PHD2;
using static FASTGlobals.FASTAutofocus;
using static FASTTools.Collimation;
using static FASTGlobals.Tools;
using static FASTGlobals.Datafiles;
using FASTGlobals;
using static FASTGlobals.FASTSession;
using static FASTGlobals.FASTAutoGuiding;
using static FASTGlobals.FASTFOVParameters;
using static FASTTools.Plotting;
using static FASTGlobals.FASTCameraParameters;
using static FASTTools.Imaging;
using Ookii.Dialogs.WinForms;
using Recognition.Astrometry;
using Recognition;
using static FASTGlobals.FASTSession.ConditionClass;
using static FASTGlobals.FASTSession;
using static FASTGlobals.Automation.ASCOMCamera;
using static FASTGlobals.FASTAutofocus.ASCOMFocuser;
using static FASTGlobals.FASTCameraParameters.MountCoordinates;
using static FASTGlobals.FASTSession.Plate_solving;
using static FASTGlobals.FASTCameraParameters.FOV_in_degrees;
using System.Windows.Forms.DataVisualization.Charting;
using FASTGlobals.Types;
using FASTTools;


namespace FAST
{
    public partial class FASTMainCompact : Form
    {

        // CONDITION EVALUATION //
        private Boolean parseConditions(String ConditionToBeParsed = "")
        {
            FASTGlobals.FASTSession.ConditionedActions.ResetConditionValues(); 

            // ToList makes a separate list, so the filter below never changes the session's own
            // condition list.
            var Conditions_ = FASTGlobals.FASTSession.Conditions.ToList(); ;
            if (ConditionToBeParsed != "")
            {
                
                // This compares the enum member's name text, so the argument must spell the name
                // exactly, e.g. "RMS". An unknown name leaves the list empty and the method
                // returns true with nothing evaluated.
                Conditions_ = Conditions_.Where(c => c.Condition.ToString() == ConditionToBeParsed).ToList();
            }

            // Messages is rebuilt on every call, so it only ever holds lines from conditions that
            // held during this pass.
            FASTGlobals.FASTSession.ConditionedActions.Messages.Clear();

            foreach (FASTGlobals.FASTSession.ConditionClass Condition_ in Conditions_)
            {
               // rf is this condition's verdict and stays false for any operator other than EQ, GT
               // or LT. Whenever rf becomes true, Message_ has already received at least one line,
               // which the indexing near the end relies on.
               Boolean rf = false;
               var Message_ = new List<string>();
                if (Condition_.Condition == FASTGlobals.ConditionType.FWHM)
                {
                    Double threshold_ = 0;
                    if (Condition_.Value.GetType() == typeof(double))
                    {
                        threshold_ = Condition_.Value;
                    } else if (Condition_.Value.GetType() == typeof(string)) 
                    {
                        threshold_ = Convert.ToDouble(Condition_.Value.FASTReplaceDecSep());
                    }
                    if (Condition_.Operator == FASTGlobals.OperatorType.EQ)
                    {
                        if ( FASTGlobals.FASTSession.InSessionFWHM== threshold_)  rf = true; 
                    }
                    if (Condition_.Operator == FASTGlobals.OperatorType.GT)
                    {
                        if (FASTGlobals.FASTSession.InSessionFWHM > threshold_) rf = true; 
                    }
                    if (Condition_.Operator == FASTGlobals.OperatorType.LT)
                    {
                        if (FASTGlobals.FASTSession.InSessionFWHM < threshold_) rf = true; 
                    }
                    // Example: FWHM 3.4 with GT and threshold 3 gives rf true and the message
                    // "Last measured FWHM = 3.4px | Threshold = 3px".
                    if (rf) Message_.Add(string.Format("Last measured FWHM = {0}px | Threshold = {1}px", Math.Round(FASTGlobals.FASTSession.InSessionFWHM,2).FASTToString(), Math.Round(threshold_,2).FASTToString()));
                }

                if (Condition_.Condition == FASTGlobals.ConditionType.DELTA_TEMP)
                {
                    Double threshold_ = 0;
                    if (Condition_.Value.GetType() == typeof(double))
                    {
                        threshold_ = Condition_.Value;
                    }
                    else if (Condition_.Value.GetType() == typeof(string))
                    {
                        threshold_ = Convert.ToDouble(Condition_.Value.FASTReplaceDecSep());
                    }
                    // The operator comparison for temperature is delegated, so rf here depends
                    // only on that helper's answer. The message shows the absolute drift between
                    // the focuser's current temperature and the temperature stored at the last
                    // autofocus.
                    if (checkIfPerformFocusBasedOnFocuserTemperature(threshold_, Condition_.Operator))
                    {
                        Message_.Add(string.Format("ΔT since the last AF = {0}°C | Threshold = {1}°C", Math.Abs(ASCOMFocuser.Temperature - FASTAutofocus.LastTemperatureFromFocuser).FASTToStringRounded(2), threshold_.FASTToStringRounded(2)));
                        rf = true;
                    }
                }

                if (Condition_.Condition == FASTGlobals.ConditionType.INTERVAL_BETWEEN_FOCUS)
                {
                    Double threshold_ = 0;
                    if (Condition_.Value.GetType() == typeof(double))
                    {
                        threshold_ = Condition_.Value;
                    }
                    else if (Condition_.Value.GetType() == typeof(string))
                    {
                        threshold_ = Convert.ToDouble(Condition_.Value.FASTReplaceDecSep());
                    }
                    // The threshold is in seconds and is truncated by the Int32 cast, e.g. 90.7
                    // becomes 90. EQ requires the timestamps to match to the tick.
                    if (Condition_.Operator == FASTGlobals.OperatorType.EQ)
                    {
                        if (FASTGlobals.FASTAutofocus.LastAutofocusTimeStamp == DateTime.Now.AddSeconds(-1* (Int32) threshold_))
                        {
                            rf = true; ;
                        }
                    }
                    // GT holds when the last autofocus is older than the threshold. Example:
                    // threshold 3600 with the last AF two hours ago gives a timestamp earlier than
                    // now minus 3600 s, so rf is true.
                    if (Condition_.Operator == FASTGlobals.OperatorType.GT)
                    {
                        if (FASTGlobals.FASTAutofocus.LastAutofocusTimeStamp < DateTime.Now.AddSeconds(-1*(Int32)threshold_))
                        {
                            rf = true; ;
                        }
                    }
                    // LT holds when the last autofocus happened within the threshold window.
                    if (Condition_.Operator == FASTGlobals.OperatorType.LT)
                    {
                        if (FASTGlobals.FASTAutofocus.LastAutofocusTimeStamp > DateTime.Now.AddSeconds(-1 * (Int32)threshold_))
                        {
                            rf = true; ;
                        }
                    }
                    if (rf) Message_.Add(string.Format("Elapsed time from last AF = {0}s | Threshold = {1}s", ((Int32)(DateTime.Now - FASTGlobals.FASTAutofocus.LastAutofocusTimeStamp).TotalSeconds).ToString(), threshold_.ToString()));
                }

                if (Condition_.Condition == FASTGlobals.ConditionType.RMS)
                {
                    Double threshold_ = 0;
                    if (Condition_.Value.GetType() == typeof(double))
                    {
                        threshold_ = Condition_.Value;
                    }
                    else if (Condition_.Value.GetType() == typeof(string))
                    {
                        threshold_ = Convert.ToDouble(Condition_.Value.FASTReplaceDecSep());
                    }
                    // Both guiding axes are tested and either one is enough. Example: RA 0.8, DEC
                    // 1.5, GT 1.2 gives rf true because DEC exceeds the threshold.
                    if (Condition_.Operator == FASTGlobals.OperatorType.EQ)
                    {
                        if (FASTGlobals.FASTSession.RMSRA == threshold_ || FASTGlobals.FASTSession.RMSDEC == threshold_) rf = true;
                    }
                    if (Condition_.Operator == FASTGlobals.OperatorType.GT)
                    {
                        if (FASTGlobals.FASTSession.RMSRA > threshold_ || FASTGlobals.FASTSession.RMSDEC > threshold_) rf = true;
                    }
                    if (Condition_.Operator == FASTGlobals.OperatorType.LT)
                    {
                        if (FASTGlobals.FASTSession.RMSRA < threshold_ || FASTGlobals.FASTSession.RMSDEC < threshold_) rf = true;
                    }
                    if (rf) Message_.Add(string.Format("RA RMS = {0}px | DEC RMS = {1}px | Threshold = {2}px", Math.Round(FASTGlobals.FASTSession.RMSRA,2).FASTToString(), Math.Round(FASTGlobals.FASTSession.RMSDEC,2).FASTToString(), Math.Round(threshold_,2).FASTToString()));
                }

                if (Condition_.Condition == FASTGlobals.ConditionType.TIME)
                {
                    try
                    {
                        // Only TIME values are converted inside a try block. A value that
                        // Convert.ToDateTime rejects ends the whole pass at the return below.
                        System.DateTime threshold_ = Convert.ToDateTime(Condition_.Value);
                        if (Condition_.Operator == FASTGlobals.OperatorType.EQ)
                        {
                            if (System.DateTime.Now == threshold_) rf = true;
                        }
                        if (Condition_.Operator == FASTGlobals.OperatorType.GT)
                        {
                            if (System.DateTime.Now > threshold_) rf = true;
                        }
                        if (Condition_.Operator == FASTGlobals.OperatorType.LT)
                        {
                            if (System.DateTime.Now < threshold_) rf = true;
                        }
                        // The threshold is printed as month-day and time, so its date's year does
                        // not show in the message.
                        if (rf) Message_.Add(string.Format("Current time = {0} | Threshold = {1}", FASTGlobals.Timestamp1, threshold_.ToString("MM-dd HH:mm:ss")));
                    }
                    catch (Exception error_)
                    {
                        error_.WriteTrace(FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                        this.writelog(string.Format("> Condition value {0} is not valid", Condition_.Value.ToString()), false);
                        // Returning here skips every later condition. Flags and messages already
                        // set for earlier conditions in this pass stay as they are.
                        return false;
                    }
                }

                if (Condition_.Condition == FASTGlobals.ConditionType.PRE_FLIP_ALTITUDE || Condition_.Condition == FASTGlobals.ConditionType.POST_FLIP_ALTITUDE)
                {
                    // SiderealTime is in hours and is multiplied by 15 to give degrees, matching
                    // RATarget. The ObjectAltitude call below divides RATarget by 15 instead,
                    // because that function takes hours.
                    Boolean flipped_ = FASTGlobals.Tools.CheckIfFlipped(FASTGlobals.Automation.Telescope.SiderealTime * 15, FASTGlobals.FASTOptics.RATarget);
                    rf = false;
                    // Only the altitude condition for the side the mount is currently on is
                    // evaluated. The other one keeps rf false and adds no message.
                    if ((flipped_ && Condition_.Condition == FASTGlobals.ConditionType.POST_FLIP_ALTITUDE) || (!flipped_ && Condition_.Condition == FASTGlobals.ConditionType.PRE_FLIP_ALTITUDE))
                    {
                        // If the altitude computation throws, 90 is kept. Example: LT 30 then
                        // fails, because 90 is not below 30.
                        Double ObjectAltitude_ = 90;
                        try
                        {
                            ObjectAltitude_ = FASTGlobals.Tools.ObjectAltitude(FASTGlobals.Automation.Telescope.SiderealTime, FASTGlobals.FASTOptics.RATarget / 15, FASTGlobals.FASTOptics.DECTarget, FASTGlobals.Automation.Telescope.SiteLatitude, FASTGlobals.Automation.Telescope.SiteLongitude);
                        }
                        catch (Exception error_)
                        {
                            this.writelog("> Unable to compute object altitude", IsError: false);
                            error_.WriteTrace(FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                        }
                        Double Threshold_ = 0;
                        if (Condition_.Value.GetType() == typeof(double))
                        {
                            Threshold_ = Condition_.Value;
                        }
                        else if (Condition_.Value.GetType() == typeof(string))
                        {
                            Threshold_ = Convert.ToDouble(Condition_.Value.FASTReplaceDecSep());
                        }
                        if (Condition_.Operator == FASTGlobals.OperatorType.EQ)
                        {
                            if (ObjectAltitude_ == Threshold_) rf = true;
                        }
                        if (Condition_.Operator == FASTGlobals.OperatorType.GT)
                        {
                            if (ObjectAltitude_ > Threshold_) rf = true;
                        }
                        if (Condition_.Operator == FASTGlobals.OperatorType.LT)
                        {
                            if (ObjectAltitude_ < Threshold_) rf = true;
                        }
                        if (rf) Message_.Add(string.Format("Current altitude = {0} | Threshold = {1}", Math.Round(ObjectAltitude_, 2).FASTToString(), Threshold_.FASTToString()));
                    }
                }

                // Each condition assigns its action flag directly. With several conditions for the
                // same action, the last one evaluated decides the flag, and it can turn an earlier
                // true back to false.
                if (Condition_.Action == FASTGlobals.ActionType.FOCUS) 
                {
                    // Without automatic star finding, focusing is only forced when the focus point
                    // and the target are on the same pier side.
                    if (!FASTGlobals.FASTAutofocus.UseAutoFindStar)
                    {
                        if (FASTGlobals.Tools.FocusAndTargetOnTheSamePierSide(FASTGlobals.Automation.Telescope.SiderealTime, FASTGlobals.FASTOptics.RATarget, FASTGlobals.FASTOptics.RAFocus))
                        {
                            FASTGlobals.FASTSession.ConditionedActions.ConditionIsForcingFocus = rf;
                        }
                        else
                        {
                            FASTGlobals.FASTSession.ConditionedActions.ConditionIsForcingFocus = false;
                            // This line is only published if rf is true. In that case it follows
                            // the condition's own message, which stays first in the list.
                            Message_.Add("> Focus will not be forced. Target and focus point on different pier sides");
                        }
                    }
                    else FASTGlobals.FASTSession.ConditionedActions.ConditionIsForcingFocus = rf;
                }
                // When neither FASTGuidingOn nor FASTIsOrchestrated is set, the restart flag is
                // left at whatever ResetConditionValues gave it.
                if (Condition_.Action == FASTGlobals.ActionType.RESTARTGUIDER && (FASTGlobals.FASTAutoGuiding.FASTGuidingOn || FASTGlobals.PHD2.FASTIsOrchestrated)) 
                    {
                    FASTGlobals.FASTSession.ConditionedActions.ConditionIsForcingGuideRestart = rf; 
                    }
                if (Condition_.Action == FASTGlobals.ActionType.SLEEP) 
                    {
                    FASTGlobals.FASTSession.ConditionedActions.ConditionIsSleep = rf; 
                    } 
                if (Condition_.Action == FASTGlobals.ActionType.EXIT) 
                {
                    FASTGlobals.FASTSession.ConditionedActions.ConditionIsExit = rf;
                }
                // An IDLE entry is recorded whatever rf is, with Value reused as the time to wait.
                // Each IDLE condition in the pass adds one tuple.
                if (Condition_.Action == FASTGlobals.ActionType.IDLE) 
                {
                    var timetowait_ = (Double)0;
                    if (Condition_.Value.GetType() == typeof(double))
                    {
                        timetowait_ = Condition_.Value;
                    }
                    else if (Condition_.Value.GetType() == typeof(string))
                    {
                        timetowait_ = Convert.ToDouble(Condition_.Value.FASTReplaceDecSep());
                    }
                    FASTGlobals.FASTSession.ConditionedActions.IdleConditions.Add((Condition_.Condition, Condition_.Operator, timetowait_));
                }
                if (rf == true)
                {
                    // The action name is appended only to the first line, which is the condition's
                    // own message.
                    Message_[0] = string.Format("{0}. Action is: {1}", Message_[0], Condition_.Action.ToString());
                    foreach (var entry in Message_)  FASTGlobals.FASTSession.ConditionedActions.Messages.Add(entry);
                }
            }
            return true;
        }


    }

}
