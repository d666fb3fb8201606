/*
 * Resets session state between runs, mirrors the autofocus region of interest, counts frames taken
 * per filter and exposure, picks a catalogue focus star for a filter, and plate-solves with ASTAP
 * as a fallback. All of it reads and writes shared state in FASTGlobals, and form controls are
 * touched only through Invoke. initializeSessionProgress must run before updateSessionProgress,
 * since the second only finds or adds rows in the table the first creates.
 * findFocusStarBasedOnFilterData stores the chosen star in RAFocus/DECFocus and their backups,
 * which variableReset copies back when no actions are running. Failures come back as false, and
 * findFocusStarBasedOnFilterData also keeps the exception in FASTGlobals.FASTException, which
 * variableReset clears.
 */
using FASTTools;
using ProgressBars.Basic;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Linq.Expressions;
using System.Management;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Security.Cryptography;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using static FAST.FASTGlobals.FASTCatalogues;
namespace FAST
{
    public partial class FASTMain : Form
    {
        /// <summary>
        /// Returns the session to an idle state: it deletes the guardian marker files and clears
        /// abort, action and flip flags. MeridianFlip becomes SessionRunning, so a reset done
        /// around a flip leaves the session marked as running, and a plain reset marks it stopped.
        /// </summary>
        private void variableReset(bool MeridianFlip)
        {
            ///////////////// SESSION /////////////////
            if (File.Exists(string.Format("{0}\\{1}", FASTGlobals.FASTMyDocumentsPath1, FASTGlobals.FASTGuardian.SessionIsActiveFilename)))
                File.Delete(string.Format("{0}\\{1}", FASTGlobals.FASTMyDocumentsPath1, FASTGlobals.FASTGuardian.SessionIsActiveFilename));

            // Each marker file is checked before it is deleted, so a file that is already gone is
            // skipped rather than passed to File.Delete.
            if (File.Exists(string.Format("{0}\\{1}", FASTGlobals.FASTMyDocumentsPath1, FASTGlobals.FASTGuardian.FASTAliveFilename)))
                File.Delete(string.Format("{0}\\{1}", FASTGlobals.FASTMyDocumentsPath1, FASTGlobals.FASTGuardian.FASTAliveFilename));

            if (File.Exists(string.Format("{0}\\{1}", FASTGlobals.FASTMyDocumentsPath1, FASTGlobals.FASTGuardian.FASTMustBeRestartedFilename)))
                File.Delete(string.Format("{0}\\{1}", FASTGlobals.FASTMyDocumentsPath1, FASTGlobals.FASTGuardian.FASTMustBeRestartedFilename));

            // The lines below only assign or clear flags in FASTGlobals, so their order among
            // themselves does not matter, except for the sleep condition and RunActions handled
            // further down.
            FASTGlobals.FASTSession.SessionRunning = MeridianFlip;
            FASTGlobals.FASTSession.Abort = false;
            FASTGlobals.FASTScripting.ScriptActionRunning = false;
            FASTGlobals.FASTSession.CurrentAction = -1;
            FASTGlobals.FASTSession.ResumedFromFlip = false;
            FASTGlobals.IsExposing = false;
            FASTGlobals.FASTSession.HardAbort = false;
            FASTGlobals.FASTSession.HardAbortReceived = false;
            FASTGlobals.FASTSession.CheckForHangExtended = null;

            // RunActions is read here, before it is set to false further down. The order matters:
            // swapping them would always restore the backups. When no actions are running, the
            // exposure, focus coordinates and main filter go back to their saved values, such as
            // the star stored by findFocusStarBasedOnFilterData.
            if (!FASTGlobals.FASTActions.RunActions)
            {
                FASTGlobals.FASTAutofocus.TargetExposure = FASTGlobals.FASTAutofocus.TargetExposureBackup;
                FASTGlobals.FASTOptics.RAFocus = FASTGlobals.FASTOptics.RAFocusBackup;
                FASTGlobals.FASTOptics.DECFocus = FASTGlobals.FASTOptics.DECFocusBackup;
                FASTGlobals.FASTAutofocus.Mainfilter = FASTGlobals.FASTAutofocus.MainfilterBup;
            }

            FASTGlobals.FASTSession.ExposureStartedBeforeFlip = false;
            FASTGlobals.FASTSession.NeedRepointingToTarget = false;
            // Invoke marshals the label update onto the UI thread, because this method can run on
            // a worker thread.
            lblCurrentFilter.Invoke((MethodInvoker)(() => lblCurrentFilter.Text = "N/A"));

            FASTGlobals.FASTAutofocus.LastAutofocusMeasuredHFD = 0;

            FASTGlobals.FASTSession.ConditionedActions.ConditionIsForcingGuideRestart = false;
            FASTGlobals.FASTSession.ConditionedActions.ConditionIsForcingFocus = false;

            // When a sleep condition was active, both rescheduling flags are forced to false;
            // otherwise they keep their value. ConditionIsSleep is cleared only after both lines
            // have read it.
            FASTGlobals.FASTSession.EnableSessionReschedulingOnAbort = !FASTGlobals.FASTSession.ConditionedActions.ConditionIsSleep && FASTGlobals.FASTSession.EnableSessionReschedulingOnAbort;
            FASTGlobals.FASTSession.CanPerformSessionRescheduling = !FASTGlobals.FASTSession.ConditionedActions.ConditionIsSleep && FASTGlobals.FASTSession.CanPerformSessionRescheduling;
            FASTGlobals.FASTSession.ConditionedActions.ConditionIsSleep = false;

            ///////////////// Actions /////////////////
            FASTGlobals.FASTActions.RunActions = false;

            // The checkbox is a form control, so it is reset through a delegate run by the
            // synchronous this.Invoke below. The returned 0 only gives the Func a value.
            Func<int> fc4 = () =>
             {
                 chkHardAbort.Checked = false;

                 return 0;
             };

            this.Invoke(fc4);

            // Blocks the calling thread for one second before the stored exception is cleared.
            Thread.Sleep(1000);

            // Any earlier error is discarded here, so callers must read FASTException before
            // calling this method.
            FASTGlobals.FASTException = null;
        }

        /// <summary>
        /// Moves the autofocus ROI to its position after a 180° turn about the image centre and
        /// returns true only if RoIX or RoIY changed. Width and height are left as they are. Both
        /// the top-left and the bottom-right corners are rotated, because a half turn swaps them.
        /// The rotated corner with the smaller X+Y becomes the new top-left.
        /// </summary>
        private bool rotateAutofocusROI()
        {
            // The starting corner is kept so the opposite corner can be computed from it after
            // RoIX/RoIY have been overwritten, and so the return value can compare against it.
            int RoIXInitial = FASTGlobals.FASTAutofocus.RoIX;
            int RoIYInitial = FASTGlobals.FASTAutofocus.RoIY;

            // calc the rotated
            FASTTools.Tools.RectangularCoordinates ROISTartingPoint = new FASTTools.Tools.RectangularCoordinates((FASTGlobals.FASTAutofocus.RoIX - (FASTGlobals.FASTOptics.Width / 2.0)), (-FASTGlobals.FASTAutofocus.RoIY + (FASTGlobals.FASTOptics.Height / 2.0)), 0);
            // The pixel corner is turned into centre-based coordinates with Y pointing up before
            // converting to polar form. Its RA field holds the polar angle in degrees.
            FASTTools.Tools.PolarCoordinates ROIStartingPointPolar = FASTGlobals.Tools.FromCartesianToPolar2D(ROISTartingPoint);

            // Adding 180° and wrapping values above 360 rotates the point by half a turn. Example:
            // Width 100, Height 80, corner (10,10) gives (-40,30), which rotates to (40,-30) and
            // maps back to pixels (90,70).
            ROIStartingPointPolar.RA += 180;
            ROIStartingPointPolar.RA = ROIStartingPointPolar.RA > 360 ? ROIStartingPointPolar.RA - 360 : ROIStartingPointPolar.RA;

            ROISTartingPoint = FASTGlobals.Tools.FromPolarToCartesian(ROIStartingPointPolar);

            FASTGlobals.FASTAutofocus.RoIX = (int)Math.Round(ROISTartingPoint.X + (FASTGlobals.FASTOptics.Width / 2.0));
            FASTGlobals.FASTAutofocus.RoIY = (int)Math.Round((FASTGlobals.FASTOptics.Height / 2.0) - ROISTartingPoint.Y);

            // Handles the opposite corner (RoIX+RoIW, RoIY+RoIH). In the example with a 20×20 ROI,
            // (30,30) gives (-20,10), which rotates to (20,-10) and maps to pixel (70,50).
            ROISTartingPoint = new FASTTools.Tools.RectangularCoordinates((RoIXInitial + FASTGlobals.FASTAutofocus.RoIW - (FASTGlobals.FASTOptics.Width / 2.0)), (-(RoIYInitial + FASTGlobals.FASTAutofocus.RoIH) + (FASTGlobals.FASTOptics.Height / 2.0)), 0);
            ROIStartingPointPolar = FASTGlobals.Tools.FromCartesianToPolar2D(ROISTartingPoint);

            ROIStartingPointPolar.RA += 180;
            ROIStartingPointPolar.RA = ROIStartingPointPolar.RA > 360 ? ROIStartingPointPolar.RA - 360 : ROIStartingPointPolar.RA;

            ROISTartingPoint = FASTGlobals.Tools.FromPolarToCartesian(ROIStartingPointPolar);

            int RoIXTemp = (int)Math.Round(ROISTartingPoint.X + (FASTGlobals.FASTOptics.Width / 2.0));
            int RoIYTemp = (int)Math.Round((FASTGlobals.FASTOptics.Height / 2.0) - ROISTartingPoint.Y);

            // In the example, 70+50 = 120 is less than 90+70 = 160, so (70,50) becomes the new
            // top-left. An ROI centred at (40,30) with size 20×20 maps back onto itself, and the
            // method returns false.
            if ((RoIXTemp + RoIYTemp) < FASTGlobals.FASTAutofocus.RoIX + FASTGlobals.FASTAutofocus.RoIY)
            {
                FASTGlobals.FASTAutofocus.RoIX = RoIXTemp;
                FASTGlobals.FASTAutofocus.RoIY = RoIYTemp;
            }
            if (RoIXInitial == FASTGlobals.FASTAutofocus.RoIX && RoIYInitial == FASTGlobals.FASTAutofocus.RoIY)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Replaces any existing SessionProgress with an empty table of three columns: filter name,
        /// frame duration and frame count.
        /// </summary>
        private void initializeSessionProgress()
        {
            FASTGlobals.FASTSession.SessionProgress = new DataTable();
            DataColumn column = new DataColumn();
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
        /// Finds the row whose filter name and duration both match and adds one to its count. If
        /// there is no such row, it adds a new row with count 1. The name match is case-sensitive
        /// and the durations must be exactly equal, so 300 and 300.0001 are counted separately.
        /// SessionProgress must already have been created.
        /// </summary>
        private void updateSessionProgress(double Duration, string Filter)
        {
            bool updated = false;

            foreach (DataRow Row in FASTGlobals.FASTSession.SessionProgress.Rows)
            {
                if (Row["Filter"].ToString() == Filter && Convert.ToDouble(Row["Frame Duration"]) == Duration)
                {
                    Row["Frame Number"] = Convert.ToInt16(Row["Frame Number"]) + 1;
                    updated = true;
                    break;
                }
            }

            if (!updated)
            {
                DataRow newRow = FASTGlobals.FASTSession.SessionProgress.NewRow();
                newRow["Filter"] = Filter;
                newRow["Frame Duration"] = Duration;
                newRow["Frame Number"] = 1;
                FASTGlobals.FASTSession.SessionProgress.Rows.Add(newRow);
            }
        }

        /// <summary>
        /// Picks a focus star from the HIP catalogue for the given filter and narrows the
        /// candidates step by step: magnitude range, pier side, time since transit, distance from
        /// the target, and blacklist. From what is left it takes the median-magnitude star, stores
        /// its coordinates, and shows them on the form. Any failure is stored in FASTException and
        /// returns false.
        /// </summary>
        private bool findFocusStarBasedOnFilterData(string FocusingFilter)
        {
            try
            {
                writelog("> FAST AF: automatic focus star detection started", false, false);

                writelog(string.Format("> FAST AF: filtering in scope is {0}", FocusingFilter), false, false);

                // CurrentHIPCode is cleared first, so a failed search leaves it empty instead of
                // naming an older star.
                FASTGlobals.FASTAutofocus.CurrentHIPCode = string.Empty;

                if (FASTGlobals.FASTAutofocus.FilterMagData.Where(fmd => fmd.FilterName == FocusingFilter).Count() == 0)
                    throw new Exception(string.Format("FAST AF: no data set for this filter [filter ID = {0}]", FocusingFilter));

                // If the filter has more than one data entry, only the first one is used.
                FASTGlobals.FASTAutofocus.FilterMagDataClass FMD = FASTGlobals.FASTAutofocus.FilterMagData.Where(f => f.FilterName == FocusingFilter.ToString()).First();

                writelog(string.Format("> FAST AF: magnitude range is [{0}, {1}]", FMD.MagFrom.FASTToString(), FMD.MagTo.FASTToString()), false, false);
                writelog(string.Format("> FAST AF: target exposure is {0}s", FMD.TargetExposure.FASTToString()), false, false);
                writelog(string.Format("> FAST AF: target exposure tolerance is {0}%", (FMD.TargetExposureTolerance * 100).FASTToString()), false, false);
                writelog(string.Format("> FAST AF: max. HFD for AF re-run is {0}px", FMD.HFDForAFReRun.FASTToString()), false, false);
                writelog("> FAST AF: general settings will be overridden", false, false);

                // A zero in the filter data means the setting is not given there, so the general
                // autofocus setting is used instead.
                FASTGlobals.FASTAutofocus.TargetExposureFromStarData = FMD.TargetExposure == 0 ? FASTGlobals.FASTAutofocus.TargetExposure : FMD.TargetExposure;
                FASTGlobals.FASTAutofocus.TargetExposureToleranceFromStarData = FMD.TargetExposureTolerance == 0 ? FASTGlobals.FASTAutofocus.TargetExposureTolerance : FMD.TargetExposureTolerance;
                FASTGlobals.FASTAutofocus.MaxHFDForRunningAutofocusAgainFromStarData = FMD.HFDForAFReRun == 0 ? FASTGlobals.FASTAutofocus.MaxHFDForRunningAutofocusAgain : FMD.HFDForAFReRun;

                // The magnitude bounds are inclusive at both ends.
                List<DSOObjects> HIPListInMagLimit = FASTGlobals.FASTCatalogues.HIPCatalogue.Where(h => h.Magnitude >= FMD.MagFrom && h.Magnitude <= FMD.MagTo).ToList();
                if (HIPListInMagLimit.Count == 0)
                    throw new Exception(string.Format("FAST AF: no HIPs found inside the mag. range [{0}, {1}] for filter {2}", FMD.MagFrom.FASTToString(), FMD.MagTo.FASTToString(), FocusingFilter));

                writelog(string.Format("> FAST AF: Found {0} HIP(s) in the magnitude range", HIPListInMagLimit.Count.ToString()), false, false);

                // if meridian flip enabled, filter for side of pier
                if (!FASTGlobals.FASTOptics.IgnoreMeridianFlipChecks)
                {
                    // Sidereal time is in hours, and multiplying by 15 turns it into degrees to
                    // match the RA arguments. A star is dropped when its pier-side result differs
                    // from the target's.
                    bool CurrentMountPosition = FASTGlobals.Tools.CheckIfFlipped(FASTGlobals.Automation.Telescope.SiderealTime * 15, FASTGlobals.FASTOptics.RATarget);
                    writelog("> FAST AF: filtering for same side of the pier compared to the target", false, false);
                    List<DSOObjects> ItemsToRemove = new List<DSOObjects>();
                    foreach (DSOObjects ds in HIPListInMagLimit)
                    {
                        bool AltCurrentMountPosition = FASTGlobals.Tools.CheckIfFlipped(FASTGlobals.Automation.Telescope.SiderealTime * 15, new FASTTools.Tools.RightAscensionHHMMSS(ds.RAHH, ds.RAMM, ds.RASS).ToDouble());

                        if (CurrentMountPosition != AltCurrentMountPosition)
                            ItemsToRemove.Add(ds);
                    }

                    HIPListInMagLimit = HIPListInMagLimit.Except(ItemsToRemove).ToList();
                    if (HIPListInMagLimit.Count == 0)
                        throw new Exception(string.Format("FAST AF: no HIP available in the same side of the pier for filter {0}", FocusingFilter));

                    writelog(string.Format("> FAST AF: found {0} HIP(s) in the same side of the pier", HIPListInMagLimit.Count.ToString()), false, false);
                }

                // if meridian flip idle time is enabled, then we select only the HIP outside the meridian flip idle time
                if (FASTGlobals.FASTSession.IdleTimeAfterMeridianFlip > 0 && FASTGlobals.Tools.CheckIfFlipped(FASTGlobals.Automation.Telescope.SiderealTime * 15, FASTGlobals.FASTOptics.RATarget))
                {
                    writelog(string.Format("> FAST AF: filtering for HIPs transited at least by {0}s", FASTGlobals.FASTSession.IdleTimeAfterMeridianFlip.ToString()), false, false);

                    List<DSOObjects> ItemsToRemove = new List<DSOObjects>();
                    foreach (DSOObjects ds in HIPListInMagLimit)
                    {
                        int CurrentTransitTimeInterval = (int)DoubleExtensions.FASTConvertHourToSeconds(FASTGlobals.Tools.TimeFromTransit(FASTGlobals.Automation.Telescope.SiderealTime * 15, new FASTTools.Tools.RightAscensionHHMMSS(ds.RAHH, ds.RAMM, ds.RASS).ToDouble()));

                        if (CurrentTransitTimeInterval < FASTGlobals.FASTSession.IdleTimeAfterMeridianFlip)
                            ItemsToRemove.Add(ds);
                    }

                    HIPListInMagLimit = HIPListInMagLimit.Except(ItemsToRemove).ToList();

                    if (HIPListInMagLimit.Count == 0)
                        throw new Exception(string.Format("FAST AF: no HIP available that transited at least by {0}s for filter {1}", FASTGlobals.FASTSession.IdleTimeAfterMeridianFlip.ToString(), FocusingFilter));

                    writelog(string.Format("> FAST AF: found {0} HIP(s) that transited at least by {1}s", HIPListInMagLimit.Count.ToString(), FASTGlobals.FASTSession.IdleTimeAfterMeridianFlip.ToString()), false, false);
                }

                // Each remaining candidate gets its separation from the target in degrees, which
                // is the arcsecond result divided by 3600. Any Sign other than "+" is treated as
                // south.
                foreach (DSOObjects ds in HIPListInMagLimit)
                {
                    double AltRA = new FASTTools.Tools.RightAscensionHHMMSS(ds.RAHH, ds.RAMM, ds.RASS).ToDouble();
                    double AltDec = new FASTTools.Tools.DeclinationDDMMSS(ds.DECDD, ds.DECMM, ds.DECSS, ds.Sign == "+" ? 1 : -1).ToDouble();
                    ds.DistanceFromTarget = FASTGlobals.Tools.ArcsecAngularSeparation(FASTGlobals.FASTOptics.RATarget, FASTGlobals.FASTOptics.DECTarget, AltRA, AltDec) / 3600;
                }

                // The distance limit is strict, and an empty result is not rejected here. That is
                // caught by the empty check that follows the blacklist.
                HIPListInMagLimit = HIPListInMagLimit.OrderBy(m => m.DistanceFromTarget).Where(mm => mm.DistanceFromTarget < FASTGlobals.FASTAutofocus.MaxFocusStarDistance).ToList();
                writelog(string.Format("> FAST AF: found {0} HIP(s) inside the max. distance radius", HIPListInMagLimit.Count.ToString()), false, false);

                List<DSOObjects> ItemsBlacklisted = new List<DSOObjects>();
                if (FASTGlobals.FASTAutofocus.BlackListedHIPs != null)
                {
                    // Blacklisted entries are matched to candidates by exact DSOname. Names that
                    // are not among the candidates are ignored.
                    foreach (string Blackli in FASTGlobals.FASTAutofocus.BlackListedHIPs)
                    {
                        DSOObjects DSOBlackli = new DSOObjects();

                        if (HIPListInMagLimit.Where(m => m.DSOname == Blackli).ToList().Count > 0)
                        {
                            DSOBlackli = HIPListInMagLimit.Where(m => m.DSOname == Blackli).First();
                            ItemsBlacklisted.Add(DSOBlackli);
                        }
                    }

                    writelog(string.Format("> FAST AF: found {0} in the HIP blacklist. Descharged", ItemsBlacklisted.Count.ToString()), false, false);
                    HIPListInMagLimit = HIPListInMagLimit.Except(ItemsBlacklisted).ToList();
                }

                if (HIPListInMagLimit.Count == 0)
                    throw new Exception(string.Format("> FAST AF: no HIPs found after deleting the blacklisted for filter {0}", FocusingFilter));

                // Stars are sorted by magnitude, brightest first, and the middle one is taken.
                // Count/2 is integer division, so 5 candidates give index 2, the median. With 4
                // candidates the index is also 2, the fainter of the two middle stars.
                HIPListInMagLimit = HIPListInMagLimit.OrderBy(s => s.Magnitude).ToList();

                Int32 Index = (int)Math.Floor((decimal)(HIPListInMagLimit.Count / 2));
                writelog(string.Format("> FAST AF: using HIP: {0}. Mag.: {2}. Angular separation (°): {1}", HIPListInMagLimit[Index].DSOname, HIPListInMagLimit[Index].DistanceFromTarget.FASTToStringRounded(3), HIPListInMagLimit[Index].Magnitude.FASTToStringRounded(3)), false, false);
                FASTGlobals.FASTAutofocus.CurrentHIPCode = HIPListInMagLimit[Index].DSOname;

                FASTGlobals.FASTOptics.RAFocus = new FASTTools.Tools.RightAscensionHHMMSS(HIPListInMagLimit[Index].RAHH, HIPListInMagLimit[Index].RAMM, HIPListInMagLimit[Index].RASS).ToDouble();
                FASTGlobals.FASTOptics.DECFocus = new FASTTools.Tools.DeclinationDDMMSS(HIPListInMagLimit[Index].DECDD, HIPListInMagLimit[Index].DECMM, HIPListInMagLimit[Index].DECSS, HIPListInMagLimit[Index].Sign == "+" ? 1 : -1).ToDouble();
                // The backups are set to the chosen star, so variableReset restores this star
                // rather than an older one.
                FASTGlobals.FASTOptics.RAFocusBackup = FASTGlobals.FASTOptics.RAFocus;
                FASTGlobals.FASTOptics.DECFocusBackup = FASTGlobals.FASTOptics.DECFocus;

                // Writes the star's coordinates into the focus text boxes on the UI thread, with
                // each field padded to two digits. RA seconds are truncated to whole seconds.
                // Declination is shown as its absolute degrees, with the sign written as N or S.
                Func<int> fc = () =>
                {
                    FASTTools.Tools.RightAscensionHHMMSS RA = FASTGlobals.FASTOptics.RAFocus.FASTConvertRAToHHMMSS();
                    FASTTools.Tools.DeclinationDDMMSS DEC = FASTGlobals.FASTOptics.DECFocus.FASTConvertDECToDDMMSS();

                    txtRAFocusHH.Text = RA.HH.ToString().PadLeft(2, '0');
                    txtRAFocusMM.Text = RA.MM.ToString().PadLeft(2, '0');
                    txtRAFocusSS.Text = ((int)RA.SS).ToString().PadLeft(2, '0');

                    txtDECFocusDD.Text = Math.Abs(DEC.DD).ToString().PadLeft(2, '0');
                    txtDECFocusMM.Text = DEC.MM.ToString().PadLeft(2, '0');
                    txtDECFocusSS.Text = DEC.SS.ToString().PadLeft(2, '0');
                    txtDECFocusSign.Text = DEC.Sign == -1 ? "S" : "N";

                    return 0;
                };

                this.Invoke(fc);

                return true;
            }
            catch (Exception ex)
            {
                FASTGlobals.FASTException = ex;
                return false;
            }
        }

        /// <summary>
        /// Takes a 5-second LIGHT frame, solves it with ASTAP and, if that works, syncs the mount
        /// to the plate centre. It returns true only after a successful sync. Every failure returns
        /// false, and unlike findFocusStarBasedOnFilterData it does not set FASTException.
        /// </summary>
        private bool autoSolveWithASTAP()
        {
            try
            {
                writelog("> Running ASTAP solver as backup solution", false, false);
                // Mainfilter is also used as an index into cmbOSFilter.Items. An index outside the
                // list throws, and the catch below turns that into false. If the exposure fails,
                // the method returns before the temporary image is deleted.
                if (!FASTGlobals.Automation.CameraExposeAndSave(5.0, "LIGHT", FASTGlobals.FASTAutofocus.Mainfilter,
                        $"{FASTGlobals.FASTMyDocumentsPath}\\FAST\\tmpimages\\astapsolve.fit",
                        !FASTGlobals.FASTOptics.InterfaceMaximDL, cmbOSFilter.Items[FASTGlobals.FASTAutofocus.Mainfilter].ToString(),
                        FASTGlobals.FASTOptics.ManualExposureBinning))
                {
                    return false;
                }

                bool result = false;
                if (runASTAPSolver($"{FASTGlobals.FASTMyDocumentsPath}\\FAST\\tmpimages\\astapsolve.fit"))
                {
                    writeastrometrylog("> Plate center:", false, false);
                    var rightAscensionHhmmss1 = FASTGlobals.FASTPlateSolve.PlateSolve.Astrometry.PlateCenter.RA.FASTConvertRAToHHMMSS();
                    var declinationDdmmss1 = FASTGlobals.FASTPlateSolve.PlateSolve.Astrometry.PlateCenter.DEC.FASTConvertDECToDDMMSS();
                    writeastrometrylog(
                        $"> RA: {FASTGlobals.FASTPlateSolve.PlateSolve.Astrometry.PlateCenter.RA.FASTToStringRounded(4)} " +
                        $"( {rightAscensionHhmmss1.HH}h {rightAscensionHhmmss1.MM}m {rightAscensionHhmmss1.SS.FASTToStringRounded(2)}s )",
                        false, false);
                    writeastrometrylog(
                        $"> DEC: {FASTGlobals.FASTPlateSolve.PlateSolve.Astrometry.PlateCenter.DEC.FASTToStringRounded(4)} " +
                        $"( {declinationDdmmss1.DD}° {declinationDdmmss1.MM}' {declinationDdmmss1.SS.FASTToStringRounded(2)}\" )",
                        false, false);

                    // The plate centre RA is in degrees and is divided by 15 to give hours for
                    // Sync. A failed sync throws, so the method returns false and skips the file
                    // deletion below.
                    if (!FASTGlobals.Automation.Sync(FASTGlobals.FASTPlateSolve.PlateSolve.Astrometry.PlateCenter.RA / 15,
                            FASTGlobals.FASTPlateSolve.PlateSolve.Astrometry.PlateCenter.DEC)) throw new Exception(FASTGlobals.Automation.ErrorMessage);
                    result = true;
                }
                else
                {
                    writeastrometrylog("> Astrometry not solved", false, false);
                }

                // The temporary image is deleted whether or not the frame solved, as long as no
                // exception was thrown before this line.
                File.Delete($"{FASTGlobals.FASTMyDocumentsPath}\\FAST\\tmpimages\\astapsolve.fit");
                return result;
            }
            catch
            {
                return false;
            }
        }
    }
}
