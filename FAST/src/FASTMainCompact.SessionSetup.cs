/*
 * Resets session state between runs, keeps a per-filter frame tally, turns the autofocus region of
 * interest by 180 degrees, picks a catalogue star for focusing, and checks scheduled sessions for
 * TIME conditions that have already passed. The methods pass data through the static FASTGlobals
 * state rather than through arguments and return values. For example,
 * findFocusStarBasedOnFilterData writes RAFocus/DECFocus and their backups, and variableReset
 * later copies those backups back when RunActions is false. Window controls are always changed
 * through Invoke, so the changes are marshalled to the form's thread. A failed focus-star search
 * leaves its exception in FASTGlobals.FASTException, and variableReset clears that field.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;

namespace FAST
{
    public partial class FASTMainCompact : Form
    {
        #region "General Procedures"

        /// <summary>
        /// Returns the global session state to a known starting point. It deletes the three marker
        /// files in the documents folder, clears the abort and action flags, and restores the
        /// autofocus backups. When MeridianFlip is true, SessionRunning and ResumedFromFlip are
        /// both left set, so the session goes on after a flip instead of stopping. Each delete
        /// first checks that the file exists, so a missing marker file is not an error.
        /// </summary>
        private void variableReset(bool MeridianFlip)
        {
            // aliveness
            if (System.IO.File.Exists($"{FASTGlobals.FASTMyDocumentsPath1}\\{FASTGlobals.FASTGuardian.SessionIsActiveFilename}")) System.IO.File.Delete($"{FASTGlobals.FASTMyDocumentsPath1}\\{FASTGlobals.FASTGuardian.SessionIsActiveFilename}");
            if (System.IO.File.Exists($"{FASTGlobals.FASTMyDocumentsPath1}\\{FASTGlobals.FASTGuardian.FASTAliveFilename}")) System.IO.File.Delete($"{FASTGlobals.FASTMyDocumentsPath1}\\{FASTGlobals.FASTGuardian.FASTAliveFilename}");
            if (System.IO.File.Exists($"{FASTGlobals.FASTMyDocumentsPath1}\\{FASTGlobals.FASTGuardian.FASTMustBeRestartedFilename}")) System.IO.File.Delete($"{FASTGlobals.FASTMyDocumentsPath1}\\{FASTGlobals.FASTGuardian.FASTMustBeRestartedFilename}");

            // session vars
            FASTGlobals.FASTSession.SessionRunning = MeridianFlip;
            // SessionRunning was set from MeridianFlip just above. The remaining flags are cleared
            // whatever the reason for the reset.
            FASTGlobals.FASTSession.Abort = false;
            FASTGlobals.FASTScripting.ScriptActionRunning = false;
            FASTGlobals.FASTSession.CurrentAction = -1;
            FASTGlobals.FASTSession.ResumedFromFlip = MeridianFlip;
            FASTGlobals.IsExposing = false;

            // hard abort
            FASTGlobals.FASTSession.HardAbort = false;
            FASTGlobals.FASTSession.HardAbortReceived = false;

            // check for hang extended
            FASTGlobals.FASTSession.CheckForHangExtended = null;

            // restore af data
            if (!FASTGlobals.FASTActions.RunActions)
            {
                // These restores run only while RunActions is still false. RunActions is itself
                // cleared further down, so this check must read it before that line.
                FASTGlobals.FASTAutofocus.TargetExposure = FASTGlobals.FASTAutofocus.TargetExposureBackup;
                FASTGlobals.FASTOptics.RAFocus = FASTGlobals.FASTOptics.RAFocusBackup;
                FASTGlobals.FASTOptics.DECFocus = FASTGlobals.FASTOptics.DECFocusBackup;
                FASTGlobals.FASTAutofocus.Mainfilter = FASTGlobals.FASTAutofocus.MainfilterBup;
            }

            // FASTScheduling
            FASTGlobals.FASTSession.ExposureStartedBeforeFlip = false;
            FASTGlobals.FASTSession.NeedRepointingToTarget = false;
            // The label belongs to the form, so the text is set through Invoke.
            lblCurrentFilter.Invoke((MethodInvoker)delegate { 
                lblCurrentFilter.Text = $"N/A"; 
            });
            FASTGlobals.FASTAutofocus.LastAutofocusMeasuredHFD = 0.0;

            // condition resets
            FASTGlobals.FASTSession.ConditionedActions.ConditionIsForcingGuideRestart = false;
            FASTGlobals.FASTSession.ConditionedActions.ConditionIsForcingFocus = false;
            // If a sleep condition was active, both rescheduling flags are forced to false;
            // otherwise they keep their value. For example, ConditionIsSleep true and
            // EnableSessionReschedulingOnAbort true gives false. ConditionIsSleep is only cleared
            // after these two lines, so they must stay above it.
            FASTGlobals.FASTSession.EnableSessionReschedulingOnAbort = !FASTGlobals.FASTSession.ConditionedActions.ConditionIsSleep && FASTGlobals.FASTSession.EnableSessionReschedulingOnAbort;
            FASTGlobals.FASTSession.CanPerformSessionRescheduling = !FASTGlobals.FASTSession.ConditionedActions.ConditionIsSleep && FASTGlobals.FASTSession.CanPerformSessionRescheduling;
            FASTGlobals.FASTSession.ConditionedActions.ConditionIsSleep = false;

            // actions
            FASTGlobals.FASTActions.RunActions = false;

            // hard abort checkbox
            this.Invoke((Func<int>)delegate
            {
                // Invoke runs this delegate synchronously on the form's thread. The 0 returned is
                // not used.
                chkHardAbort.Checked = false;
                return 0;
            });

            // Blocks the calling thread for one second before the stored exception is cleared.
            Thread.Sleep(1000);
            FASTGlobals.FASTException = null;
        }

        /// <summary>
        /// Turns the autofocus ROI by 180 degrees about the sensor centre and returns true only if
        /// its top-left corner moved. Each corner is moved to sensor-centred coordinates with Y
        /// pointing up, converted to polar form, turned by adding 180 to the angle held in PC.RA,
        /// and converted back to pixels. After a half turn the old bottom-right corner becomes the
        /// new top-left corner. The code keeps whichever turned corner has the smaller X+Y. RoIW
        /// and RoIH are not changed.
        /// </summary>
        private bool rotateAutofocusROI()
        {

            // store old stuff
            int DRoiX = FASTGlobals.FASTAutofocus.RoIX;
            // The old origin is needed later to build the bottom-right corner (RoIX/RoIY are
            // overwritten first) and to tell whether anything moved.
            int DRoiY = FASTGlobals.FASTAutofocus.RoIY;

            // rotate the top left point
            FASTTools.Tools.RectangularCoordinates RC = new FASTTools.Tools.RectangularCoordinates(FASTGlobals.FASTAutofocus.RoIX - FASTGlobals.FASTOptics.Width / 2.0, -FASTGlobals.FASTAutofocus.RoIY + FASTGlobals.FASTOptics.Height/2.0, 0);
            FASTTools.Tools.PolarCoordinates PC = FASTGlobals.Tools.FromCartesianToPolar2D(RC);
            PC.RA = PC.RA + 180.0;
            // Angles pushed above 360 are wrapped back into range.
            PC.RA = PC.RA > 360.0 ? PC.RA - 360.0 : PC.RA;
            RC = FASTGlobals.Tools.FromPolarToCartesian(PC);
            // Worked example: Width 100, Height 80, ROI at (10,10) with size 20x20. The top-left
            // corner in centred form is (-40,30), which turns to (40,-30), giving pixel (90,70).
            FASTGlobals.FASTAutofocus.RoIX = (int)Math.Round((RC.X + FASTGlobals.FASTOptics.Width / 2.0));
            FASTGlobals.FASTAutofocus.RoIY = (int)Math.Round((FASTGlobals.FASTOptics.Height / 2.0 - RC.Y));

            // then bottom right
            RC = new FASTTools.Tools.RectangularCoordinates(DRoiX + FASTGlobals.FASTAutofocus.RoIW - FASTGlobals.FASTOptics.Width / 2.0, -(DRoiY + FASTGlobals.FASTAutofocus.RoIH) + FASTGlobals.FASTOptics.Height / 2.0, 0);
            PC = FASTGlobals.Tools.FromCartesianToPolar2D(RC);
            PC.RA = PC.RA + 180.0;
            PC.RA = PC.RA > 360.0 ? PC.RA - 360.0 : PC.RA;
            RC = FASTGlobals.Tools.FromPolarToCartesian(PC);
            // Continuing the example, the bottom-right corner (30,30) becomes (-20,10), then
            // (20,-10), giving pixel (70,50). Since 70+50 < 90+70, the new origin is (70,50), and
            // the ROI covers 70..90 by 50..70.
            int RoiBottomX = (int)Math.Round((RC.X + FASTGlobals.FASTOptics.Width / 2.0));
            int RoiBottomY = (int)Math.Round((FASTGlobals.FASTOptics.Height / 2.0 - RC.Y));

            // if the RoIBottom X + Y is < than RoiTop X + Y, set new props
            if (RoiBottomX + RoiBottomY < FASTGlobals.FASTAutofocus.RoIX + FASTGlobals.FASTAutofocus.RoIY)
            {
                FASTGlobals.FASTAutofocus.RoIX = RoiBottomX;
                FASTGlobals.FASTAutofocus.RoIY = RoiBottomY;
            }

            // return true or false
            if (DRoiX == FASTGlobals.FASTAutofocus.RoIX && DRoiY == FASTGlobals.FASTAutofocus.RoIY) return false;
            return true;
        }

        /// <summary>
        /// Replaces SessionProgress with an empty table, so frame counts start from zero.
        /// updateSessionProgress looks up these exact column names: Filter as string, Frame
        /// Duration as double, Frame Number as int.
        /// </summary>
        private void initializeSessionProgress()
        {
            FASTGlobals.FASTSession.SessionProgress = new DataTable();
            DataColumn column;

            // create columns
            column = new DataColumn();
            column.ColumnName = "Filter";
            column.DataType = typeof(string);

            FASTGlobals.FASTSession.SessionProgress.Columns.Add(column);

            column = new DataColumn();
            column.ColumnName = "Frame Duration";
            column.DataType = typeof(double);

            FASTGlobals.FASTSession.SessionProgress.Columns.Add(column);

            column = new DataColumn();
            column.ColumnName = "Frame Number";
            column.DataType = typeof(int);

            FASTGlobals.FASTSession.SessionProgress.Columns.Add(column);

        }

        /// <summary>
        /// Keeps one row per filter and duration pair. It expects SessionProgress to hold the
        /// columns created by initializeSessionProgress. Durations are compared with exact double
        /// equality. For example, two 300 s Ha frames give one row with Frame Number 2, and a 600 s
        /// Ha frame then adds a second row starting at 1.
        /// </summary>
        private void updateSessionProgress(double Duration, string Filter)
        {

            bool existingRow = false;
            foreach (DataRow oRow in FASTGlobals.FASTSession.SessionProgress.Rows) // Update data
            {
                if (oRow["Filter"].ToString() == Filter && Convert.ToDouble(oRow["Frame Duration"]) == Duration)
                {
                    oRow["Frame Number"] = Convert.ToInt16(oRow["Frame Number"]) + 1;
                    existingRow = true;
                    break;
                }
            }

            if (!existingRow) // add a new row
            {
                DataRow row = FASTGlobals.FASTSession.SessionProgress.NewRow();
                row["Filter"] = Filter;
                row["Frame Duration"] = Duration;
                row["Frame Number"] = 1;
                FASTGlobals.FASTSession.SessionProgress.Rows.Add(row);
            }
        }

        /// <summary>
        /// Chooses a catalogue star for autofocus near the target, using the magnitude range set
        /// for the given filter. The list of candidate stars shrinks step by step: magnitude range,
        /// same side of the pier, time since transit after a flip, distance from the target, and
        /// blacklist. Any step that empties the list throws. On success the method stores the
        /// star's code and coordinates, plus the per-filter exposure and HFD settings. On failure
        /// the exception is stored in FASTException and false is returned, with CurrentHIPCode left
        /// empty.
        /// </summary>
        private bool findFocusStarBasedOnFilterData(string FocusingFilter)
        {

            try
            {
                writelog("> FAST AF: automatic focus star detection started", false, false);

                // filter in scope is...
                writelog($"> FAST AF: filtering in scope is {FocusingFilter}", false, false);

                // initialize HIP code
                FASTGlobals.FASTAutofocus.CurrentHIPCode = string.Empty;

                // verify that the filter is configured
                if (FASTGlobals.FASTAutofocus.FilterMagData.Where(fmd => fmd.FilterName == FocusingFilter).Count() == 0) throw new Exception($"FAST AF: no data set for this filter [filter ID = {FocusingFilter}]");

                // get a FilterMag Data for the Current Filter
                FASTGlobals.FASTAutofocus.FilterMagDataClass FM = FASTGlobals.FASTAutofocus.FilterMagData.Where(f => f.FilterName == FocusingFilter.ToString()).First();

                // log filter data
                writelog($"> FAST AF: magnitude range is [{DoubleExtensions.FASTToString(FM.MagFrom)}, {DoubleExtensions.FASTToString(FM.MagTo)}]", false, false);
                writelog($"> FAST AF: target exposure is {DoubleExtensions.FASTToString(FM.TargetExposure)}s", false, false);
                // The tolerance is stored as a fraction and logged as a percentage, so 0.1 is
                // shown as 10%.
                writelog($"> FAST AF: target exposure tolerance is {DoubleExtensions.FASTToString(FM.TargetExposureTolerance * 100)}%", false, false);
                writelog($"> FAST AF: max. HFD for AF re-run is {DoubleExtensions.FASTToString(FM.HFDForAFReRun)}px", false, false);

                // general advice
                writelog("> FAST AF: general settings will be overridden", false, false);

                // set some var for this filter
                FASTGlobals.FASTAutofocus.TargetExposureFromStarData = FM.TargetExposure == 0 ? FASTGlobals.FASTAutofocus.TargetExposure : FM.TargetExposure;
                // In the filter data a value of 0 means "not set", so the general autofocus
                // setting is used instead. For example, FM.TargetExposure 0 with a general
                // TargetExposure of 5 gives 5.
                FASTGlobals.FASTAutofocus.TargetExposureToleranceFromStarData = FM.TargetExposureTolerance == 0 ? FASTGlobals.FASTAutofocus.TargetExposureTolerance : FM.TargetExposureTolerance;
                FASTGlobals.FASTAutofocus.MaxHFDForRunningAutofocusAgainFromStarData = FM.HFDForAFReRun == 0 ? FASTGlobals.FASTAutofocus.MaxHFDForRunningAutofocusAgain : FM.HFDForAFReRun;

                // get focus stars in range for this filter - convert ranges in double
                List<FASTGlobals.FASTCatalogues.DSOObjects> FilteredStars = FASTGlobals.FASTCatalogues.HIPCatalogue.Where(h => h.Magnitude >= FM.MagFrom && h.Magnitude <= FM.MagTo).ToList();

                // if no HIP results to be found, throw an new exception
                if (FilteredStars.Count == 0) throw new Exception($"FAST AF: no HIPs found inside the mag. range [{DoubleExtensions.FASTToString(FM.MagFrom)}, {DoubleExtensions.FASTToString(FM.MagTo)}] for filter {FocusingFilter}");
                // The magnitude bounds are inclusive on both ends.
                writelog($"> FAST AF: Found {FilteredStars.Count.ToString()} HIP(s) in the magnitude range", false, false);

                // exclude the stars on the other side of the pier compared to the target's one
                if (!FASTGlobals.FASTOptics.IgnoreMeridianFlipChecks)
                {
                    // Sidereal time is in hours, so it is multiplied by 15 to give degrees before
                    // being compared with RA values in degrees. A star is dropped when
                    // CheckIfFlipped gives it a different result from the target.
                    bool targetFlipInfo = FASTGlobals.Tools.CheckIfFlipped(FASTGlobals.Automation.Telescope.SiderealTime * 15, FASTGlobals.FASTOptics.RATarget);
                    writelog("> FAST AF: filtering for same side of the pier compared to the target", false, false);
                    List<FASTGlobals.FASTCatalogues.DSOObjects> starsToDischargeForFlipping = new List<FASTGlobals.FASTCatalogues.DSOObjects>() { }; // list of stars to be discharged because of different side of pier
                    FilteredStars.ForEach(star =>
                    {
                        bool starFlipInfo = FASTGlobals.Tools.CheckIfFlipped(FASTGlobals.Automation.Telescope.SiderealTime * 15, 
                                                                                new FASTTools.Tools.RightAscensionHHMMSS(star.RAHH, star.RAMM, star.RASS).ToDouble());

                        if (targetFlipInfo != starFlipInfo)
                        {
                            starsToDischargeForFlipping.Add(star); // we have found a new star to discharge
                        }
                    });

                    // discharge stars
                    FilteredStars = FilteredStars.Except(starsToDischargeForFlipping).ToList();

                    // verify
                    if (FilteredStars.Count == 0) throw new Exception($"FAST AF: no HIP available in the same side of the pier for filter {FocusingFilter}");
                    writelog($"> FAST AF: found {FilteredStars.Count.ToString()} HIP(s) in the same side of the pier", false, false);
                }

                // filter for the minimum idle time after the flip to have solved a centering, if IdleTimeAfterMeridianFlip is set
                if (FASTGlobals.FASTSession.IdleTimeAfterMeridianFlip > 0 && FASTGlobals.Tools.CheckIfFlipped(FASTGlobals.Automation.Telescope.SiderealTime * 15, FASTGlobals.FASTOptics.RATarget))
                {
                    // Used only when an idle time is set and the target itself counts as flipped.
                    // Stars whose time from transit is shorter than the idle time are dropped. For
                    // example, with an idle time of 600 s, a star that transited 0.1 h ago gives
                    // 360 s and is dropped.
                    writelog($"> FAST AF: filtering for HIPs transited at least by {FASTGlobals.FASTSession.IdleTimeAfterMeridianFlip.ToString()}s", false, false);
                    List<FASTGlobals.FASTCatalogues.DSOObjects> starsToDischargeForTimeFromTransit = new List<FASTGlobals.FASTCatalogues.DSOObjects>() { }; // list of stars to be discharged because transited before IdleTimeAfterMeridianFlip
                    FilteredStars.ForEach(star =>
                    {
                        // The cast to int drops the fractional seconds.
                        int secs = (int)DoubleExtensions.FASTConvertHourToSeconds(FASTGlobals.Tools.TimeFromTransit(FASTGlobals.Automation.Telescope.SiderealTime * 15, 
                                                                                                                        new FASTTools.Tools.RightAscensionHHMMSS(star.RAHH, star.RAMM, star.RASS).ToDouble()));
                        if (secs < FASTGlobals.FASTSession.IdleTimeAfterMeridianFlip)
                        {
                            starsToDischargeForTimeFromTransit.Add(star); // we have found a new star to discharge
                        }    
                    });

                    // discharge stars
                    FilteredStars = FilteredStars.Except(starsToDischargeForTimeFromTransit).ToList();

                    // verify
                    if (FilteredStars.Count == 0) throw new Exception($"FAST AF: no HIP available that transited at least by {FASTGlobals.FASTSession.IdleTimeAfterMeridianFlip.ToString()}s for filter {FocusingFilter}");
                    writelog($"> FAST AF: found {FilteredStars.Count.ToString()} HIP(s) that transited at least by {FASTGlobals.FASTSession.IdleTimeAfterMeridianFlip.ToString()}s", false, false);

                }

                // compute angular distance
                foreach (FASTGlobals.FASTCatalogues.DSOObjects star in FilteredStars)
                {
                    // Any sign other than "+" is taken as a southern declination.
                    double RAInDegrees = new FASTTools.Tools.RightAscensionHHMMSS(star.RAHH, star.RAMM, (double)star.RASS).ToDouble();
                    double DECInDegrees = new FASTTools.Tools.DeclinationDDMMSS(star.DECDD, star.DECMM, star.DECSS, star.Sign == "+" ? 1 : -1).ToDouble();
                    // The separation comes back in arcseconds and is divided by 3600 to give
                    // degrees, the same unit as MaxFocusStarDistance. For example, 7200 arcsec
                    // becomes 2 degrees.
                    star.DistanceFromTarget = FASTGlobals.Tools.ArcsecAngularSeparation(FASTGlobals.FASTOptics.RATarget, FASTGlobals.FASTOptics.DECTarget, RAInDegrees, DECInDegrees) / 3600.0;
                }

                // filter all the results resulting in < FASTGlobals.FASTAutofocus.MaxFocusStarDistance, and order by distance ascending
                FilteredStars = FilteredStars.OrderBy(m => m.DistanceFromTarget).Where(mm => mm.DistanceFromTarget < FASTGlobals.FASTAutofocus.MaxFocusStarDistance).ToList();

                // log the remaining results
                writelog($"> FAST AF: found {FilteredStars.Count.ToString()} HIP(s) inside the max. distance radius", false, false);

                // clear HIPs
                List<FASTGlobals.FASTCatalogues.DSOObjects> BLToDischarge = new List<FASTGlobals.FASTCatalogues.DSOObjects>() { }; // create a list of HIPs to be discharged because blacklisted
                // A null blacklist skips this step. Each blacklisted name removes at most the
                // first star with that DSOname.
                if (FASTGlobals.FASTAutofocus.BlackListedHIPs != null)
                {
                    foreach (string BL in FASTGlobals.FASTAutofocus.BlackListedHIPs)
                    {
                        FASTGlobals.FASTCatalogues.DSOObjects DT = new FASTGlobals.FASTCatalogues.DSOObjects();
                        if (FilteredStars.Where(m => m.DSOname == BL).ToList().Count > 0)
                        {
                            DT = FilteredStars.Where(m => m.DSOname == BL).First(); // get the DSO Object
                            BLToDischarge.Add(DT); // add the DSO Object to the list of DSOObjects to be discharged
                        }
                    }
                    writelog($"> FAST AF: found {BLToDischarge.Count.ToString()} in the HIP blacklist. Descharged", false, false);

                    // Any list left empty by the distance or blacklist step is caught by the check
                    // that follows. The stars are then sorted by magnitude, brightest first, and
                    // the one at floor(count/2) is used. With 5 stars that is index 2, the middle
                    // one; with 4 stars it is index 2, the fainter of the middle pair.
                    FilteredStars = FilteredStars.Except(BLToDischarge).ToList(); // discharge the blacklisted stars, if present
                }

                // verify that we still have some results
                if (FilteredStars.Count == 0) throw new Exception($"> FAST AF: no HIPs found after deleting the blacklisted for filter {FocusingFilter}");

                // order all the results by increasing magnitude
                FilteredStars = FilteredStars.OrderBy(s => s.Magnitude).ToList();

                // select the star in the middle
                int SelectedStarIdx = (int)Math.Floor(FilteredStars.Count / 2.0);

                // logging
                writelog($"> FAST AF: using HIP: {FilteredStars[SelectedStarIdx].DSOname}. Mag.: {DoubleExtensions.FASTToStringRounded(FilteredStars[SelectedStarIdx].Magnitude, 3)}. Angular separation (°): {DoubleExtensions.FASTToStringRounded(FilteredStars[SelectedStarIdx].DistanceFromTarget, 3)}", false, false);

                // save HIP code
                FASTGlobals.FASTAutofocus.CurrentHIPCode = FilteredStars[SelectedStarIdx].DSOname;

                // save the coords but do not change target, it can create trouble with session resuming
                FASTGlobals.FASTOptics.RAFocus = new FASTTools.Tools.RightAscensionHHMMSS(FilteredStars[SelectedStarIdx].RAHH, FilteredStars[SelectedStarIdx].RAMM, FilteredStars[SelectedStarIdx].RASS).ToDouble();
                FASTGlobals.FASTOptics.DECFocus = new FASTTools.Tools.DeclinationDDMMSS(FilteredStars[SelectedStarIdx].DECDD, FilteredStars[SelectedStarIdx].DECMM, FilteredStars[SelectedStarIdx].DECSS, FilteredStars[SelectedStarIdx].Sign == "+" ? 1 : -1).ToDouble();
                // The backups are the values variableReset copies back, so after a reset the newly
                // chosen star is used rather than an older one.
                FASTGlobals.FASTOptics.RAFocusBackup = FASTGlobals.FASTOptics.RAFocus;
                FASTGlobals.FASTOptics.DECFocusBackup = FASTGlobals.FASTOptics.DECFocus;

                // signal to FASTMain controls to be updated
                this.Invoke((Func<int>)delegate
                {

                    // convert to proper format
                    FASTTools.Tools.RightAscensionHHMMSS RAFocusHHMMSS = FASTGlobals.FASTOptics.RAFocus.FASTConvertRAToHHMMSS();
                    FASTTools.Tools.DeclinationDDMMSS DECFocusDDMMSS = FASTGlobals.FASTOptics.DECFocus.FASTConvertDECToDDMMSS();

                    // focus position
                    txtRAFocusHH.Text = RAFocusHHMMSS.HH.ToString().PadLeft(2, '0');
                    txtRAFocusMM.Text = RAFocusHHMMSS.MM.ToString().PadLeft(2, '0');
                    // The RA seconds are truncated to a whole number before padding.
                    txtRAFocusSS.Text = ((int)RAFocusHHMMSS.SS).ToString().PadLeft(2, '0');

                    // The degrees are shown without their sign. The hemisphere appears separately
                    // as S for a negative sign and N otherwise.
                    txtDECFocusDD.Text = Math.Abs(DECFocusDDMMSS.DD).ToString().PadLeft(2, '0');
                    txtDECFocusMM.Text = DECFocusDDMMSS.MM.ToString().PadLeft(2, '0');
                    txtDECFocusSS.Text = DECFocusDDMMSS.SS.ToString().PadLeft(2, '0');
                    txtDECFocusSign.Text = DECFocusDDMMSS.Sign == -1 ? "S" : "N";
                    return 0;
                });

                // all ok
                return true;

            } // catch errors
            catch (Exception Ex)
            {
                // The caller sees only false, and the reason is kept in FASTException.
                FASTGlobals.FASTException = Ex;
                return false;
            }
        }

        /// <summary>
        /// Loads each scheduled session in turn by calling the load button handler on the form's
        /// thread. It then reads FASTSession.Conditions as they are after that load. The method
        /// returns false as soon as a TIME condition is found whose parsed value is at or before
        /// the current time. It returns true when no such condition exists, including when
        /// MultiSession is empty. The last session loaded, or the one that failed the check, stays
        /// loaded afterwards.
        /// </summary>
        private bool checkSessionsTimeConditions()
        {
            foreach (FASTGlobals.SchedulingClass S in FASTGlobals.FASTScheduling.MultiSession)
            {
                // set multi session name
                FASTGlobals.FASTScheduling.MultiSessionName = S.ProjectPath;

                // load session
                this.Invoke((Func<int>)delegate
                {
                    btnLoadSession_Click(btnLoadSession, null);
                    return 0;
                });

                // look for a TIME condition
                foreach (FASTGlobals.FASTSession.ConditionClass C in FASTGlobals.FASTSession.Conditions)
                {
                    if (C.Condition == FASTGlobals.ConditionType.TIME)
                    {
                        // convert time
                        DateTime DT = Convert.ToDateTime(C.Value);
                        // For example, a TIME value that parses to 22:00 today fails this check
                        // once the clock reaches 22:00. A value that Convert.ToDateTime cannot
                        // parse throws out of this method.
                        if (DT <= DateTime.Now) return false;
                    }
                }
            }
            return true;
        }
        #endregion



    }
}
