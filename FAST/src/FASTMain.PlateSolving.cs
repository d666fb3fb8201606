/*
 * Runs the plate-solving, recovery, guiding, activation and layout helpers of the main form. An
 * image goes to the external ASTAP solver, and the keywords it writes are parsed into a WCS model
 * kept in FASTGlobals. When a session fails, the recovery methods either re-slew with a plate
 * solve or pick a new focus star, and PHD2 is restarted through looping, star selection and
 * guiding. A time-based activation code is built and checked, and a byte-shifted BIOS serial
 * number is written to a file and compared on start-up. Almost all state is shared through
 * FASTGlobals, failures are reported by returning false after logging, and any work on controls
 * runs on the UI thread through Invoke with a Func<int> delegate.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Management;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using ASCOM.DriverAccess;
using Newtonsoft.Json;
using ASCOM;
using ASCOM.Utilities;
using static FAST.FASTCustomControls;
using FASTTools;
using MACTrackBarLib;
using Ookii.Dialogs.WinForms;
using Rectangle = System.Drawing.Rectangle;
using Timer = System.Windows.Forms.Timer;
using FAST.Properties;

namespace FAST
{
    public partial class FASTMain : Form
    {
        //Methods

        #region Private Methods

        private bool runASTAPSolver(string Filename)
        {
        // Runs astap.exe from the catalogue folder on Filename with output base "tmpastap" in the
        // FAST folder under My Documents, then parses tmpastap.ini into a fresh PlateSolve. It
        // builds the WCS from those values and stores the RA/DEC of the image centre as
        // PlateCenter. Any failure along the way, including an image the solver marks as unsolved,
        // takes the catch path: PlateSolve is set to null, the temporary files are deleted and the
        // method returns false.
        try
        { 
        //////////////////   
        Process p = new Process
        {
            StartInfo =
            {
                FileName = string.Format("{0}\\astap.exe", FASTGlobals.FASTPlateSolve.G18CataloguePath),
                Arguments = string.Format("-f \"{0}\" -o \"{1}\\FAST\\tmpastap\"", Filename, FASTGlobals.FASTMyDocumentsPath),
                UseShellExecute = false,
                RedirectStandardOutput = true,
                CreateNoWindow = true
            }
        };
        p.Start();

        // Standard output is redirected, so it must be read until the process closes it; the lines
        // are thrown away, but draining them keeps the child from stalling on a full pipe.
        while (!p.StandardOutput.EndOfStream)
        {
            string line = p.StandardOutput.ReadLine();
        }

        // Dimensions come from the image header; entry 0 is used as the width and entry 1 as the
        // height further down.
        List<FASTTools.Tools.PlateSolve.ImageHandler.HeaderData> Dimensions = FASTTools.Tools.PlateSolve.ImageHandler.ReadImageSize(Filename);

        // The ini may not exist yet when output ends, so this polls once a second until it appears
        // or the process exits. If the process exits without writing it, the StreamReader below
        // throws and the method returns false.
        while (!File.Exists(string.Format("{0}\\FAST\\tmpastap.ini", FASTGlobals.FASTMyDocumentsPath)) && !p.HasExited)
            Thread.Sleep(1000);

        StreamReader sr = new StreamReader(string.Format("{0}\\FAST\\tmpastap.ini", FASTGlobals.FASTMyDocumentsPath));
        // A new PlateSolve object replaces any earlier result, so values from an earlier solve
        // can't leak into this one; keywords absent from the file stay at their default values.
        FASTGlobals.FASTPlateSolve.PlateSolve = new FASTTools.Tools.PlateSolve();
        FASTGlobals.FASTPlateSolve.PlateSolve.Astrometry = new FASTTools.Tools.PlateSolve.AstrometricResults();
        FASTGlobals.FASTPlateSolve.PlateSolve.Astrometry.ReferencePixel = new FASTTools.Tools.RectangularCoordinates();
        FASTGlobals.FASTPlateSolve.PlateSolve.Astrometry.ReferencePixelPolarCoordinates = new FASTTools.Tools.PolarCoordinates();
        // Each line is matched by substring, and the text after the first '=' is converted after
        // FASTReplaceDecSep adapts the decimal separator. For example, a line "CRPIX1=1024.5" sets
        // ReferencePixel.X to 1024.5.
        while (!sr.EndOfStream)
        {
            string line = sr.ReadLine();
            // The reader is closed before throwing so that the catch block can delete the ini
            // file.
            if (line.Contains("PLTSOLVD=F"))
            {
                sr.Close();
                throw new Exception("Image not solved");
            }

            // The four CD terms form the pixel-to-sky matrix that is passed to ComputeParameteres
            // below.
            if (line.Contains("CD1_1"))
                FASTGlobals.FASTPlateSolve.PlateSolve.Astrometry.C11 = Convert.ToDouble(line.Substring(line.IndexOf('=') + 1, line.Length - (line.IndexOf('=') + 1)).FASTReplaceDecSep());
            if (line.Contains("CD1_2"))
                FASTGlobals.FASTPlateSolve.PlateSolve.Astrometry.C12 = Convert.ToDouble(line.Substring(line.IndexOf('=') + 1, line.Length - (line.IndexOf('=') + 1)).FASTReplaceDecSep());
            if (line.Contains("CD2_1"))
                FASTGlobals.FASTPlateSolve.PlateSolve.Astrometry.C21 = Convert.ToDouble(line.Substring(line.IndexOf('=') + 1, line.Length - (line.IndexOf('=') + 1)).FASTReplaceDecSep());
            if (line.Contains("CD2_2"))
                FASTGlobals.FASTPlateSolve.PlateSolve.Astrometry.C22 = Convert.ToDouble(line.Substring(line.IndexOf('=') + 1, line.Length - (line.IndexOf('=') + 1)).FASTReplaceDecSep());

            // CRPIX1/CRPIX2 give the reference pixel, and CRVAL1/CRVAL2 below give its RA and DEC.
            if (line.Contains("CRPIX1"))
                FASTGlobals.FASTPlateSolve.PlateSolve.Astrometry.ReferencePixel.X = Convert.ToDouble(line.Substring(line.IndexOf('=') + 1, line.Length - (line.IndexOf('=') + 1)).FASTReplaceDecSep());
            if (line.Contains("CRPIX2"))
                FASTGlobals.FASTPlateSolve.PlateSolve.Astrometry.ReferencePixel.Y = Convert.ToDouble(line.Substring(line.IndexOf('=') + 1, line.Length - (line.IndexOf('=') + 1)).FASTReplaceDecSep());

            if (line.Contains("CRVAL1"))
                FASTGlobals.FASTPlateSolve.PlateSolve.Astrometry.ReferencePixelPolarCoordinates.RA = Convert.ToDouble(line.Substring(line.IndexOf('=') + 1, line.Length - (line.IndexOf('=') + 1)).FASTReplaceDecSep());
            if (line.Contains("CRVAL2"))
                FASTGlobals.FASTPlateSolve.PlateSolve.Astrometry.ReferencePixelPolarCoordinates.DEC = Convert.ToDouble(line.Substring(line.IndexOf('=') + 1, line.Length - (line.IndexOf('=') + 1)).FASTReplaceDecSep());

            // The CDELT lines don't match the CD1_1 and similar checks above, because "CDELT1"
            // doesn't contain "CD1_", so each keyword sets only its own field.
            if (line.Contains("CDELT1"))
                FASTGlobals.FASTPlateSolve.PlateSolve.Astrometry.CDELT1 = Convert.ToDouble(line.Substring(line.IndexOf('=') + 1, line.Length - (line.IndexOf('=') + 1)).FASTReplaceDecSep());
            if (line.Contains("CDELT2"))
                FASTGlobals.FASTPlateSolve.PlateSolve.Astrometry.CDELT2 = Convert.ToDouble(line.Substring(line.IndexOf('=') + 1, line.Length - (line.IndexOf('=') + 1)).FASTReplaceDecSep());
        }

        sr.Close();

        // ComputeParameteres must run on the new WCS before FromXYToRADEC is called below.
        FASTGlobals.FASTWCS.WCS = new FASTTools.Tools.WCS();
        FASTGlobals.FASTWCS.WCS.ComputeParameteres(FASTGlobals.FASTPlateSolve.PlateSolve.Astrometry.C11, FASTGlobals.FASTPlateSolve.PlateSolve.Astrometry.C12, FASTGlobals.FASTPlateSolve.PlateSolve.Astrometry.C21, FASTGlobals.FASTPlateSolve.PlateSolve.Astrometry.C22, FASTGlobals.FASTPlateSolve.PlateSolve.Astrometry.ReferencePixel.X, FASTGlobals.FASTPlateSolve.PlateSolve.Astrometry.ReferencePixel.Y, FASTGlobals.FASTPlateSolve.PlateSolve.Astrometry.ReferencePixelPolarCoordinates.RA, FASTGlobals.FASTPlateSolve.PlateSolve.Astrometry.ReferencePixelPolarCoordinates.DEC, FASTGlobals.FASTPlateSolve.PlateSolve.Astrometry.CDELT1, FASTGlobals.FASTPlateSolve.PlateSolve.Astrometry.CDELT2);

        // Convert.ToInt16 throws for dimensions above 32767, which makes the whole solve return
        // false.
        int width = Convert.ToInt16(Dimensions[0].Value.FASTReplaceDecSep());
        int height = Convert.ToInt16(Dimensions[1].Value.FASTReplaceDecSep());
        // Integer division picks the centre pixel: a 4656 by 3520 image gives (2328, 1760), and an
        // odd width of 3007 gives 1503.
        FASTTools.Tools.RectangularCoordinates plateCenter = new FASTTools.Tools.RectangularCoordinates(width / 2, height / 2, 0);
        FASTTools.Tools.PolarCoordinates pc = FASTGlobals.FASTWCS.WCS.FromXYToRADEC(plateCenter);
        FASTGlobals.FASTPlateSolve.PlateSolve.Astrometry.PlateCenter = pc;

        // Errors while deleting the files are ignored, so a successful solve still returns true.
        try
        {
            File.Delete(string.Format("{0}\\FAST\\tmpastap.ini", FASTGlobals.FASTMyDocumentsPath));
            File.Delete(string.Format("{0}\\FAST\\tmpastap.wcs", FASTGlobals.FASTMyDocumentsPath));
        }
        catch
        {
        }

        return true;
        }
        catch (Exception)
        {
            // Setting PlateSolve to null lets callers see that no valid solution exists.
            FASTGlobals.FASTPlateSolve.PlateSolve = null;
            try
            {
                File.Delete(string.Format("{0}\\FAST\\tmpastap.ini", FASTGlobals.FASTMyDocumentsPath));
                File.Delete(string.Format("{0}\\FAST\\tmpastap.wcs", FASTGlobals.FASTMyDocumentsPath));
            }
            catch
            {
            }
            return false;
        }
        }


        /// <summary>
        /// Recomputes the search radius and then asks the automation layer to do a plate-solve slew
        /// near the target. RA is divided by 15 to turn degrees into hours, and DEC is shifted one
        /// degree away from the target. If the slew fails and PlateSolveOnSlew is set, the slewing
        /// and script flags are reset and the method returns false. If the slew fails with
        /// PlateSolveOnSlew off, the code falls through and returns true.
        /// </summary>
        private bool recoveryPlateSolve()
        {
            try
            {
                if (!computePSSearchRadius())
                {
                    writelog("> Unable to compute PS search radius for plate solve recovery");
                    FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage("Unable to compute PS search radius for plate solve recovery", FASTGlobals.TelegramMessagePriority.CRITICAL);
                    throw new Exception("Unable to compute PS search radius");
                }
                writelog("> Plate solved failed during the session. FAST is going to try once again");
                // FASTIsSlewing is passed by ref so that the automation call can update the shared
                // slewing flag directly.
                if (!FASTGlobals.Automation.FASTPSSlewToTarget(FASTGlobals.FASTPlateSolve.Exposure, 1,
                    FASTGlobals.FASTAutofocus.Mainfilter, FASTGlobals.TargetProximityPixelTolerance,
                    FASTGlobals.FASTOptics.RATarget / 15, FASTGlobals.FASTOptics.DECTarget + 1 > 90 ? FASTGlobals.FASTOptics.DECTarget - 1 : FASTGlobals.FASTOptics.DECTarget + 1,
                    FASTGlobals.FASTOptics.Resolution, FASTGlobals.FASTPlateSolve.SlewingTrials, FASTGlobals.FASTSession.SearchRadius, FASTGlobals.KERNELSIZE,
                    FASTGlobals.FASTPlateSolve.MaxMagnitude, FASTGlobals.FASTPlateSolve.MinMagnitude, FASTGlobals.FASTPlateSolve.MaxStars, FASTGlobals.FASTPlateSolve.MaxTriangles,
                    FASTGlobals.DecSep, false, ref FASTGlobals.FASTIsSlewing, FASTGlobals.FASTPlateSolve.PSTrials, FASTGlobals.FASTPlateSolve.BinningForSlewing))
                    if (FASTGlobals.FASTPlateSolve.PlateSolveOnSlew)
                    {
                        updatemousepointer(false);
                        FASTGlobals.FASTIsSlewing = false;
                        FASTGlobals.FASTScripting.ScriptActionRunning = false;
                        // The message comes from FASTGlobals.FASTException, which the failed slew
                        // call is expected to have filled in.
                        throw new Exception(FASTGlobals.FASTException.Message);
                    }
                writelog("> Session restarting");
                return true;
            }
            catch (Exception ex)
            {
                // Every failure, including the radius failure thrown above, ends here; it is
                // traced and logged, and the method returns false so the session is not resumed.
                FASTTools.Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                writelog(string.Format("> Plate solve recovery error: {0}", ex.Message));
                writelog("> Recovery failed. Session won't be resumed");
                return false;
            }
        }
        /// <summary>
        /// Asks findSuitableStarForFocus for a replacement focus star and, if one is found, writes
        /// its coordinates into the focus text boxes on the UI thread. A null star throws an empty
        /// exception, so the failure path writes the trace and log lines and returns false.
        /// </summary>
        private bool recoveryAutofocus()
        {
            try
            {
                writelog("> Starting autofocus error recovery");
                FASTGlobals.Star newfocusstar = findSuitableStarForFocus();
                if (newfocusstar != null)
                {
                    Func<int> del = delegate
                    {
                        // RA seconds are truncated to an int for display. DEC is shown as an
                        // absolute value with the sign in a separate box, so -5°30'12" becomes
                        // "05", "30", "12" and "S".
                        FASTTools.Tools.RightAscensionHHMMSS rahhmmss = newfocusstar.RADecDeg.FASTConvertRAToHHMMSS();
                        FASTTools.Tools.DeclinationDDMMSS decddmmss = newfocusstar.DECDec.FASTConvertDECToDDMMSS();

                        txtRAFocusHH.Text = rahhmmss.HH.ToString().PadLeft(2, '0');
                        txtRAFocusMM.Text = rahhmmss.MM.ToString().PadLeft(2, '0');
                        txtRAFocusSS.Text = ((int)rahhmmss.SS).ToString().PadLeft(2, '0');

                        txtDECFocusDD.Text = Math.Abs(decddmmss.DD).ToString().PadLeft(2, '0');
                        txtDECFocusMM.Text = decddmmss.MM.ToString().PadLeft(2, '0');
                        txtDECFocusSS.Text = decddmmss.SS.ToString().PadLeft(2, '0');
                        txtDECFocusSign.Text = decddmmss.Sign == -1 ? "S" : "N";

                        return 0;
                    };
                    // Invoke blocks until the delegate has run, so true is returned only after the
                    // text boxes hold the new star.
                    Invoke(del);
                    writelog("> New focus star found. Session will be resumed");
                    return true;
                }
                else

                    throw new Exception();
            }
            catch (Exception ex)
            {
                FASTTools.Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);

                writelog("> Recovery failed. Session won't be resumed");
                return false;
            }
        }

        /// <summary>
        /// Restarts PHD2 in stages: it stops guiding, records the calibration status, retries
        /// looping for about a minute, selects a guide star and then calls Guide. If looping fails
        /// or an exception is thrown, the session flags are cleared, the exit status is set and the
        /// method returns false. If Guide itself fails, only a log line and a message are sent, and
        /// the method still returns true.
        /// </summary>
        private bool loopFindAndGuide()
        {
            try
            {
                FASTGlobals.PHD2.PHD2Object.StopGuiding();
                bool phd2calibrationstatus = FASTGlobals.PHD2.PHD2Object.GetCalibrationStatus();
                writelog(string.Format("> PHD2 - Calibration status: {0}", phd2calibrationstatus ? "calibrated" : "not calibrated"));

                Stopwatch sw = new Stopwatch();
                sw.Start();
                bool successfullooping = false;
                // Each attempt stops guiding first and waits 5 s after a failure. An attempt that
                // starts just before the 60 s mark still runs, so the total time can go past one
                // minute.
                while (sw.ElapsedMilliseconds / 1000L < 60L)
                {
                    FASTGlobals.PHD2.PHD2Object.StopGuiding();

                    if (loopandfindstarPHD2(false))
                    {
                        successfullooping = true;
                        break;
                    }
                    Thread.Sleep(5000);
                }

                sw.Stop();
                if (!successfullooping)
                {
                    writelog("> PHD2 - Looping error. Session aborted");
                    FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage("PHD2: looping error. Session aborted", FASTGlobals.TelegramMessagePriority.CRITICAL);
                    // The running, abort and script flags are all cleared, and a distinct exit
                    // code records that looping was the cause.
                    FASTGlobals.FASTSession.SessionRunning = false;
                    FASTGlobals.FASTSession.Abort = false;
                    FASTGlobals.FASTScripting.ScriptActionRunning = false;
                    FASTGlobals.FASTSession.SessionExitStatus = FASTGlobals.SessionExitCodes.PHD2LOOPINGFAILURE;
                    return false;
                }

                writelog(string.Format("> PHD2 - FAST suitable guide star finding procedure is: {0}", FASTGlobals.PHD2.AllowFASTToSelectGuideStar ? "enabled" : "disabled"));
                FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("PHD2 - FAST suitable guide star finding procedure is: {0}", FASTGlobals.PHD2.AllowFASTToSelectGuideStar ? "enabled" : "disabled"), FASTGlobals.TelegramMessagePriority.CRITICAL);

                // If findPHD2star fails, the code falls back to loopandfindstarPHD2(true).
                if (!findPHD2star())
                {
                    if (FASTGlobals.PHD2.AllowFASTToSelectGuideStar)
                    {
                        writelog("> PHD2 - FAST finding star failed. FAST will delegate it to PHD2");
                        FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage("PHD2 - FAST finding star failed. FAST will delegate it to PHD2", FASTGlobals.TelegramMessagePriority.CRITICAL);
                    }
                    FASTGlobals.PHD2.PHD2Object.StopGuiding();
                    // If that fallback also fails, the session is paused and this thread blocks,
                    // checking every 1.5 s until Pause is cleared elsewhere. Once resumed, it goes
                    // on to Guide without repeating the star search.
                    if (!loopandfindstarPHD2(true))
                    {
                        writelog("> PHD2 - FAST is standing by. Manual intervention needed to correct the errors");
                        FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage("PHD2: FAST is standing by. Manual intervention needed to correct the errors", FASTGlobals.TelegramMessagePriority.CRITICAL);
                        FASTGlobals.FASTSession.Pause = true;
                        updatepausebutton(Resources.Play1);
                        while (FASTGlobals.FASTSession.Pause)
                            Thread.Sleep(1500);
                        writelog("> Resumed");
                    }
                }

                writelog(string.Format("> PHD2 - Settling duration: {0}s | Settling timeout: {1}s | Max. swing: {2}px", FASTGlobals.PHD2.TimeForBeingSettled, FASTGlobals.PHD2.SettlingTimeout, FASTGlobals.PHD2.PixelsForSettling.FASTToString()));
                writelog("> PHD2 - Start guiding procedures");

                // When PHD2 isn't calibrated, 300 is added to the settling timeout, so a
                // SettlingTimeout of 60 becomes 360.
                if (!FASTGlobals.PHD2.PHD2Object.Guide(FASTGlobals.PHD2.PixelsForSettling, phd2calibrationstatus ? FASTGlobals.PHD2.SettlingTimeout : FASTGlobals.PHD2.SettlingTimeout + 300,
                    FASTGlobals.PHD2.TimeForBeingSettled))
                {
                    writelog(string.Format("> PHD2 - Guide error: {0}", FASTGlobals.PHD2.PHD2Object.ErrorMessage));
                    FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("PHD2 - Guide error: {0}", FASTGlobals.PHD2.PHD2Object.ErrorMessage), FASTGlobals.TelegramMessagePriority.CRITICAL);
                }
                else
                {
                    writelog(string.Format("> PHD2 - Guiding sucessfully initiated", FASTGlobals.PHD2.PHD2Object.ErrorMessage));
                    FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage("PHD2 - Guiding sucessfully initiated", FASTGlobals.TelegramMessagePriority.CRITICAL);
                }
                return true;
            }
            catch (Exception ex)
            {
                FASTTools.Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                writelog(string.Format("> PHD2 - Error: {0}. Session aborted", ex.Message));
                FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("PHD2 - Error: {0}. Session aborted", ex.Message), FASTGlobals.TelegramMessagePriority.CRITICAL);
                FASTGlobals.FASTSession.SessionRunning = false;
                FASTGlobals.FASTSession.Abort = false;
                FASTGlobals.FASTScripting.ScriptActionRunning = false;
                FASTGlobals.FASTSession.SessionExitStatus = FASTGlobals.SessionExitCodes.PHD2GUIDEFAILURE;
                return false;
            }
        }

        /// <summary>
        /// Builds a number from the current UTC year, unpadded month, and two-digit day, hour and
        /// minute. It writes that number as a 40-bit binary string, moves the last bit to the front
        /// and returns the result in decimal. A 12-digit number is below 2^40, so the padding
        /// always yields exactly 40 bits and the rotated value fits in a long.
        /// </summary>
        private string generateActivationCode()
        {
            string stringsequence = string.Format("{0}{1}{2}{3}{4}", DateTime.UtcNow.Year.ToString(), DateTime.UtcNow.Month.ToString(), DateTime.UtcNow.Day.ToString("00"), DateTime.UtcNow.Hour.ToString("00"), DateTime.UtcNow.Minute.ToString("00"));
            long number = Convert.ToInt64(stringsequence);

            string bitstream = Convert.ToString(number, 2);
            bitstream = bitstream.PadLeft (40, '0');

            // Move the last character to the first position
            bitstream = bitstream[bitstream.Length - 1] + bitstream.Substring(0, bitstream.Length - 1);

            return Convert.ToInt64(bitstream, 2).ToString();
        }
        /// <summary>
        /// Reverses generateActivationCode by moving the first bit of the 40-bit string to the end.
        /// It then compares the result with the timestamp string for the current UTC minute and
        /// each of the 29 minutes before it, so a code stays valid for 30 minutes. A Code that
        /// isn't numeric makes Convert.ToInt64 throw, and this method doesn't catch that.
        /// </summary>
        private bool verifyActivationCode(string Code)
        {
            bool isvalid = false;
            // Padding back to 40 bits restores the leading zeros that the decimal form dropped,
            // which the rotation below needs in order to invert the earlier one.
            string bitstream = Convert.ToString( Convert.ToInt64(Code), 2);
            bitstream = bitstream.PadLeft(40, '0');

            // Move the first character to the last position
            bitstream = bitstream.Substring(1, bitstream.Length - 1) + bitstream[0]; 

            long number = Convert.ToInt64(bitstream,2);
            for (int i = 0; i < 30; i++)
            {
                DateTime dt = DateTime.UtcNow.Subtract(new TimeSpan(0, i, 0));
                string stringsequence = string.Format("{0}{1}{2}{3}{4}", dt.Year.ToString(), dt.Month.ToString(), dt.Day.ToString("00"), dt.Hour.ToString("00"), dt.Minute.ToString("00"));
                if (number.ToString() == stringsequence)
                {
                    isvalid = true;
                    break;
                }
            }
            return isvalid;
        }
        /// <summary>
        /// Reads the BIOS SerialNumber through WMI, removes spaces, adds 1 to every ASCII byte and
        /// writes the result as one line to activation.fast, creating the FAST folder if needed.
        /// checkIfActivated undoes the shift. If there is no BIOS object or the serial is empty, a
        /// message box is shown and nothing is written.
        /// </summary>
        private void writeEncryptedSerialNumberToFile()
        {
            ManagementObjectSearcher serialsearcher = new ManagementObjectSearcher("SELECT * FROM Win32_BIOS");

            ManagementObjectCollection moc1 = serialsearcher.Get();
            serialsearcher.Dispose();
            if (moc1.Count == 0)
            {
                MessageBox.Show("Can't write the activation file. FAST can't be unblocked", "FAST", MessageBoxButtons.OK,
                    MessageBoxIcon.Stop);
                return;
            }

            string serialnumber = string.Empty;

            foreach (ManagementObject mo1 in moc1)
            {
                // Only the first BIOS object is used, and the loop breaks at once. A null
                // SerialNumber value would throw here, and nothing in this method catches it.
                serialnumber = mo1.Properties["SerialNumber"].Value.ToString();
                serialnumber = serialnumber.Replace(" ", "");
                break;
            }

            if (serialnumber == string.Empty)
            {
                MessageBox.Show("Can't write the activation file. FAST can't be unblocked", "FAST", MessageBoxButtons.OK,
                    MessageBoxIcon.Stop);
                return;
            }

            //Encrypting
            byte[] encryptedSerialNumber = Encoding.ASCII.GetBytes(serialnumber);
            // Each byte is raised by one, so "A" becomes "B" and "9" becomes ":".
            for (int index = 0; index < encryptedSerialNumber.Length; index++)
                encryptedSerialNumber[index] = (byte)(encryptedSerialNumber[index] + 1);

            if (!Directory.Exists(string.Format("{0}\\FAST", FASTGlobals.FASTMyDocumentsPath)))
                Directory.CreateDirectory(string.Format("{0}\\FAST", FASTGlobals.FASTMyDocumentsPath));
            StreamWriter sw = new StreamWriter(string.Format("{0}\\FAST\\activation.fast", FASTGlobals.FASTMyDocumentsPath));
            sw.WriteLine(Encoding.UTF8.GetString(encryptedSerialNumber));
            sw.Close();
        }
        /// <summary>
        /// Reads the BIOS serial the same way as writeEncryptedSerialNumberToFile, then reads the
        /// first line of activation.fast and lowers each byte by one. It returns true only if the
        /// result equals the current serial. A missing or empty file throws inside the try, for
        /// example because GetBytes is given null, and the method returns false without a message.
        /// A mismatch shows "Activation failed".
        /// </summary>
        private bool checkIfActivated()
        {
            ManagementObjectSearcher serialsearcher = new ManagementObjectSearcher("SELECT * FROM Win32_BIOS");

            ManagementObjectCollection moc1 = serialsearcher.Get();

            serialsearcher.Dispose();
            if (moc1.Count == 0)
            {
                MessageBox.Show("Can't write the activation file. FAST can't be unblocked", "FAST", MessageBoxButtons.OK,
                    MessageBoxIcon.Stop);
                return false;
            }


            string serialnumber = string.Empty;
            foreach (ManagementObject mo1 in moc1)
            {
                serialnumber = mo1.Properties["SerialNumber"].Value.ToString();
                serialnumber = serialnumber.Replace(" ", "");
                break;
            }

            if (serialnumber == string.Empty)
            {
                MessageBox.Show("Can't write the activation file. FAST can't be unblocked", "FAST", MessageBoxButtons.OK,
                    MessageBoxIcon.Stop);
                return false;
            }

            try
            {
                StreamReader sr = new StreamReader(string.Format("{0}\\FAST\\activation.fast", FASTGlobals.FASTMyDocumentsPath));
                string fastserial = sr.ReadLine();
                sr.Close();

                //Decrypting
                byte[] decryptedSerialNumber = Encoding.ASCII.GetBytes(fastserial);
                for (int index = 0; index < decryptedSerialNumber.Length; index++)
                    decryptedSerialNumber[index] = (byte)(decryptedSerialNumber[index] - 1);

                // The comparison is exact and ordinal, after spaces were removed from the live
                // serial, which matches how the file was written.
                if (serialnumber == Encoding.UTF8.GetString(decryptedSerialNumber))
                    return true;
                else
                {
                    MessageBox.Show("Activation failed", "FAST", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Converts sidereal time from hours to degrees by multiplying by 15, then compares the
        /// time to transit of the target RA and the focus RA from the text boxes. A focus result of
        /// exactly zero is shown as TRANSITED. Otherwise the label names whichever point transits
        /// first, with underscores turned into spaces, for example "TARGET TRANSITS FIRST". Any
        /// parse or telescope error shows "N/A".
        /// </summary>
        private void updateFocusTransitTime()
        {
            try
            {
                lblFocusTransitTime.Visible = true;
                double targettimetotransit = FASTGlobals.Tools.TimeToTransit(FASTGlobals.Automation.Telescope.SiderealTime * 15, Convert.ToDouble(txtRATargetDeg.Text.FASTReplaceDecSep()));
                double focustimetotransit = FASTGlobals.Tools.TimeToTransit(FASTGlobals.Automation.Telescope.SiderealTime * 15, Convert.ToDouble(txtRAFocusDeg.Text.FASTReplaceDecSep()));
                if (focustimetotransit == 0)
                {
                    lblFocusTransitTime.Text = FASTGlobals.FocusTransitStatusEnum.TRANSITED.ToString().Replace('_', ' ');
                    return;
                }
                if (targettimetotransit < focustimetotransit)
                {
                    lblFocusTransitTime.Text = FASTGlobals.FocusTransitStatusEnum.TARGET_TRANSITS_FIRST.ToString().Replace('_', ' ');
                }
                else
                {
                    lblFocusTransitTime.Text = FASTGlobals.FocusTransitStatusEnum.FOCUS_TRANSITS_FIRST.ToString().Replace('_', ' ');
                }
            }
            catch
            {
                lblFocusTransitTime.Text = "N/A";
            }
        }

        /// <summary>
        /// Search radius = percentage × Resolution / 100 × the larger sensor dimension / 3600. For
        /// 50% at 1.2 per pixel on a 4656 by 3520 sensor, that gives 0.6 × 4656 / 3600 ≈ 0.776.
        /// ASCOMCamera is used unless InterfaceMaximDL is set, in which case Camera is used. Either
        /// way, if CameraXSize/CameraYSize throw, the formula is retried with NumX/NumY, and the
        /// method returns false only when both attempts fail.
        /// </summary>
        private bool computePSSearchRadius()
        {
            if (!FASTGlobals.FASTOptics.InterfaceMaximDL)
            {
                try
                {
                    FASTGlobals.FASTSession.SearchRadius = (FASTGlobals.FASTPlateSolve.PSSearchRadiusPercentage * FASTGlobals.FASTOptics.Resolution) / 100;
                    FASTGlobals.FASTSession.SearchRadius = FASTGlobals.Automation.ASCOMCamera.CameraXSize > FASTGlobals.Automation.ASCOMCamera.CameraYSize ? FASTGlobals.FASTSession.SearchRadius * FASTGlobals.Automation.ASCOMCamera.CameraXSize : FASTGlobals.FASTSession.SearchRadius * FASTGlobals.Automation.ASCOMCamera.CameraYSize;
                    FASTGlobals.FASTSession.SearchRadius /= 3600;
                    return true;
                }
                catch (Exception ex)
                {
                    FASTTools.Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                    try
                    {
                        FASTGlobals.FASTSession.SearchRadius = (FASTGlobals.FASTPlateSolve.PSSearchRadiusPercentage * FASTGlobals.FASTOptics.Resolution) / 100;
                        // NumX/NumY are the fallback when the sensor size properties can't be
                        // read.
                        FASTGlobals.FASTSession.SearchRadius = FASTGlobals.Automation.ASCOMCamera.NumX > FASTGlobals.Automation.ASCOMCamera.NumY ? FASTGlobals.FASTSession.SearchRadius * FASTGlobals.Automation.ASCOMCamera.NumX : FASTGlobals.FASTSession.SearchRadius * FASTGlobals.Automation.ASCOMCamera.NumY;
                        FASTGlobals.FASTSession.SearchRadius /= 3600;
                        return true;
                    }
                    catch (Exception exe)
                    {
                        FASTTools.Tools.WriteTrace(exe, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                        return false;
                    }
                }

            }
            else
            {
                try
                {
                    FASTGlobals.FASTSession.SearchRadius = (FASTGlobals.FASTPlateSolve.PSSearchRadiusPercentage * FASTGlobals.FASTOptics.Resolution) / 100;
                    FASTGlobals.FASTSession.SearchRadius = FASTGlobals.Automation.Camera.CameraXSize > FASTGlobals.Automation.Camera.CameraYSize ? FASTGlobals.FASTSession.SearchRadius * FASTGlobals.Automation.Camera.CameraXSize : FASTGlobals.FASTSession.SearchRadius * FASTGlobals.Automation.Camera.CameraYSize;
                    FASTGlobals.FASTSession.SearchRadius /= 3600;
                    return true;
                }
                catch (Exception ex)
                {
                    FASTTools.Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                    try
                    {
                        FASTGlobals.FASTSession.SearchRadius = (FASTGlobals.FASTPlateSolve.PSSearchRadiusPercentage * FASTGlobals.FASTOptics.Resolution) / 100;
                        FASTGlobals.FASTSession.SearchRadius = FASTGlobals.Automation.Camera.NumX > FASTGlobals.Automation.Camera.NumY ? FASTGlobals.FASTSession.SearchRadius * FASTGlobals.Automation.Camera.NumX : FASTGlobals.FASTSession.SearchRadius * FASTGlobals.Automation.Camera.NumY;
                        FASTGlobals.FASTSession.SearchRadius /= 3600;
                        return true;
                    }
                    catch (Exception exe)
                    {
                        FASTTools.Tools.WriteTrace(exe, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                        return false;
                    }
                }
            }
        }
        
        /// <summary>
        /// Replaces every row of dgvSession with a cell-by-cell copy of SourceGrid, then rebuilds
        /// SessionDataTable from the new rows. The destination grid's columns define which source
        /// cells are copied.
        /// </summary>
        private void fillGrid(DataGridView SourceGrid)
        {
            dgvSession.Rows.Clear();
            foreach (DataGridViewRow sourceRow in SourceGrid.Rows)
            {
                dgvSession.Rows.Add();
                foreach (DataGridViewCell sourceDataCell in sourceRow.Cells)
                {
                    // Cells are visited in column order, so once a source column has no matching
                    // destination column, the rest of that row is skipped.
                    if (sourceDataCell.ColumnIndex >= dgvSession.Columns.Count) break;

                    // The range -50 to 40 is set on the column 11 cell before its value is copied
                    // into it.
                    if (sourceDataCell.ColumnIndex == 11)
                    {
                        ((NumericUpDownCell)dgvSession.Rows[dgvSession.Rows.Count - 1].Cells[sourceDataCell.ColumnIndex]).Max = 40;
                        ((NumericUpDownCell)dgvSession.Rows[dgvSession.Rows.Count - 1].Cells[sourceDataCell.ColumnIndex]).Min = -50;
                    }
                    dgvSession.Rows[dgvSession.Rows.Count - 1].Cells[sourceDataCell.ColumnIndex].Value = sourceDataCell.Value;
                }
            }
            filldatatablefromdatagridview(FASTGlobals.FASTSession.SessionDataTable, dgvSession, true);
        }

        /// <summary>
        /// Hides the large group boxes and shrinks the form to the title label plus a 5 px margin;
        /// restoring sets the size back to _originalW and _originalH. For example, a label at (10,
        /// 8) that is 200 by 24 gives a 215 by 37 form. Nothing changes when ShowOnlyRemoteData is
        /// set.
        /// </summary>
        private void mainFormResize(bool Minimizing)
        {
            if (FASTGlobals.ShowOnlyRemoteData)
                return;
            grbTarget.Visible = !Minimizing;
            grbCameraControl.Visible = !Minimizing;
            grbRunningThreads.Visible = !Minimizing;

            if (Minimizing)
            {
                int W = lblTitle.Width + 5 + lblTitle.Location.X;
                int H = lblTitle.Height + 5 + lblTitle.Location.Y;

                Size = new Size(W, H);
            }
            else
            {
                Size = new Size(_originalW, _originalH);
            }
            // The picture box follows the form size in both directions.
            fastpsPictureBox2.Size = Size;
        }

        /// <summary>
        /// Makes sure the session begins with a Focus action. It fails if the focus RA's time to
        /// transit is not zero and UseAutoFindStar is off. It then scans the grid on the UI thread:
        /// a Focus row found before any Target row means nothing needs to change. Otherwise a Focus
        /// row using the first Target's filter is inserted at the top. If no Target row exists, the
        /// delegate returns -1 and the method records the exception and returns false.
        /// </summary>
        private bool forceFirstActionToFocusAfterFlip()
        {
            try
            {
                double targettimetotransit = FASTGlobals.Tools.TimeToTransit(FASTGlobals.Automation.Telescope.SiderealTime * 15, Convert.ToDouble(txtRAFocusDeg.Text.FASTReplaceDecSep()));
                if (targettimetotransit != 0 )
                {
                    if (!FASTGlobals.FASTAutofocus.UseAutoFindStar)
                        throw new Exception("Focus point has not flipped yet");
                    
                }
                Func<int> del = delegate
                {
                    string mainFilter = string.Empty;
                    foreach (DataGridViewRow row in dgvSession.Rows)
                    {
                        // Column 1 holds the action type and column 5 the filter; a null type cell
                        // throws inside Invoke, and the catch below handles it.
                        if (row.Cells[1].Value.ToString() == "Focus")
                            return 0;
                        else if (row.Cells[1].Value.ToString() == "Target")
                        {
                            mainFilter = ((DataGridViewComboBoxCell)row.Cells[5]).Value.ToString();
                            break;
                        }
                    }
                    if (mainFilter == string.Empty)
                        return -1;
                    else
                    {
                        // The 1×1 bitmap fills the image column so that the inserted row matches
                        // the grid's column layout.
                        dgvSession.Rows.Insert(0, new Bitmap(1, 1), "Focus", "0", "0", "Light", mainFilter, "0", "false", "1", "false");
                        return 0;
                    }
                };
                // Invoke returns the delegate's int boxed as an object, so it is converted before
                // the comparison with zero.
                if (Convert.ToInt16(Invoke(del)) != 0)
                    throw new Exception("Unable to find the next target action");
                return true;
            }
            catch (Exception ex)
            {
                // The exception is kept in GlobalException so that the caller can report why the
                // focus step could not be added.
                FASTGlobals.FASTSession.GlobalException = ex;
                FASTTools.Tools.WriteTrace(ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                return false;
            }
        }
        #endregion

    }
}
