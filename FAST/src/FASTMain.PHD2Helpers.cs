/*
 * Helpers on the main form for PHD2 guiding, catalogue loading, FWHM measurement, autofocus
 * region-of-interest setup and display updates that are safe to call from worker threads. The
 * catalogue loaders read tab-separated files from the catalogues folder under the current
 * directory into the shared FASTGlobals.FASTCatalogues lists. The PHD2 helpers drive the guider
 * through FASTGlobals.PHD2.PHD2Object, retrying with fixed sleeps and reporting results to the log
 * and through Telegram. The update methods re-invoke themselves on the UI thread when needed, and
 * most methods catch exceptions and write them to the trace file instead of passing them on.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Ookii.Dialogs.WinForms;
using Owf.Controls;
using FASTTools;
using System.Xml.Linq;
using Microsoft.WindowsAPICodePack.Dialogs;
using Recognition;
using MACTrackBarLib;
using System.Management;
using System.Security.Policy;
using Telegram.Bot;
using System.Net.Http;
using System.Web;
using System.Net.Http.Headers;
using Newtonsoft.Json;

namespace FAST

{
  public partial class FASTMain : System.Windows.Forms.Form
  {
    #region controls events
    /// <summary>
    /// Steps the PHD2 exposure one entry up ("+") or down (any other Sign) in the
    /// FASTGlobals.PHD2EXPOSURES table. It reads the current exposure, finds its index and sets the
    /// neighbouring value, so the table must be in ascending order for "+" to lengthen the
    /// exposure. Log lines are written only while no session is running.
    /// </summary>
    private void changePHD2exposure(string Sign)
    {
      if (!FASTGlobals.FASTSession.SessionRunning)
        writelog("> Changing PHD2 Exposure...");
      try
      {
        // -1 is the guider's failure value; its ErrorMessage then explains the cause.
        int currentexp = FASTGlobals.PHD2.PHD2Object.GetExposure();
        if (currentexp == -1)
        {
          if (!FASTGlobals.FASTSession.SessionRunning)
            writelog("Failed --> " + FASTGlobals.PHD2.PHD2Object.ErrorMessage, true);
          return;
        }
        // FindIndex gives -1 when the current exposure is not in the table; with "+" that moves to
        // index 0, the first entry.
        int currentindex = Array.FindIndex<int>(FASTGlobals.PHD2EXPOSURES, exp => exp == currentexp);
        if (Sign == "+")
        {
          // At either end of the table nothing is sent and nothing is logged.
          if (currentindex == FASTGlobals.PHD2EXPOSURES.Count() - 1) // already max exposure
            return;
          else
            currentindex++;
        }
        else
        {
          if (currentindex == 0) // already min exposure
            return;
          else
            currentindex--;
        }
        if (!FASTGlobals.PHD2.PHD2Object.SetExposure(FASTGlobals.PHD2EXPOSURES[currentindex]))
        {
          if (!FASTGlobals.FASTSession.SessionRunning)
            writelog("Failed --> " + FASTGlobals.PHD2.PHD2Object.ErrorMessage, true);
          return;
        }
        if (!FASTGlobals.FASTSession.SessionRunning)
          writelog("OK", true);
      }
      catch(Exception Ex)
      {
        // Exceptions are traced and logged but not passed on, so the caller cannot see the
        // failure.
        FASTTools.Tools.WriteTrace(Ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
        if (!FASTGlobals.FASTSession.SessionRunning)
          writelog("Failed --> " + Ex.Message, true);
      }
    }

    /// <summary>
    /// Fills NGCICCatalogue from NGCIC.txt, one object per tab-separated line: name, RA hours, RA
    /// minutes, RA seconds, declination sign, degrees, minutes, seconds. The list keeps file order,
    /// unlike the Messier and HIP lists. A malformed line ends loading at that point, leaving the
    /// objects already added in the list.
    /// </summary>
    private void loadNGCICcatalogue()
    {
      try
      {
        StreamReader catalogue = new StreamReader(System.Environment.CurrentDirectory + "\\catalogues\\NGCIC.txt");
        while (!catalogue.EndOfStream)
        {
          string line = catalogue.ReadLine();
          string[] tokens = line.Split('\t');
          FASTGlobals.FASTCatalogues.DSOObjects dso = new FASTGlobals.FASTCatalogues.DSOObjects();
          dso.DSOname = tokens[0];
          dso.RAHH = Convert.ToInt16(tokens[1]);
          dso.RAMM = Convert.ToInt16(tokens[2]);
          // The seconds column may hold a decimal fraction, so its separator is normalised before
          // double.Parse; Convert.ToInt16 then rounds to the nearest whole second, e.g. "12.6"
          // becomes 13.
          tokens[3] = tokens[3].FASTReplaceDecSep();
          dso.RASS = Convert.ToInt16((double.Parse(tokens[3])));
          dso.DECDD = Convert.ToInt16(tokens[5]);
          dso.DECMM = Convert.ToInt16(tokens[6]);
          dso.DECSS = Convert.ToInt16(tokens[7]);
          // The sign is kept apart from the degrees, so a declination such as -0° 30' keeps its
          // sign even though DECDD is zero.
          dso.Sign = tokens[4];
          FASTGlobals.FASTCatalogues.NGCICCatalogue.Add(dso);
        }
      }
      catch (Exception Ex)
      {
        FASTTools.Tools.WriteTrace(Ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
      }
    }

    /// <summary>
    /// Same column layout and parsing as the NGC/IC loader, but reads MESSIER.txt into
    /// MessierCatalogue.
    /// </summary>
    private void loadMessiercatalogue()
    {
      try
      {
        StreamReader catalogue = new StreamReader(System.Environment.CurrentDirectory + "\\catalogues\\MESSIER.txt");
        while (!catalogue.EndOfStream)
        {
          string line = catalogue.ReadLine();
          string[] tokens = line.Split('\t');
          FASTGlobals.FASTCatalogues.DSOObjects dso = new FASTGlobals.FASTCatalogues.DSOObjects();
          dso.DSOname = tokens[0];
          dso.RAHH = Convert.ToInt16(tokens[1]);
          dso.RAMM = Convert.ToInt16(tokens[2]);
          tokens[3] = tokens[3].FASTReplaceDecSep();
          dso.RASS = Convert.ToInt16((double.Parse(tokens[3])));
          dso.DECDD = Convert.ToInt16(tokens[5]);
          dso.DECMM = Convert.ToInt16(tokens[6]);
          dso.DECSS = Convert.ToInt16(tokens[7]);
          dso.Sign = tokens[4];
          FASTGlobals.FASTCatalogues.MessierCatalogue.Add(dso);
        }
        // Sorts by name with string.CompareTo, which is culture-aware text order, not numeric
        // order.
        FASTGlobals.FASTCatalogues.MessierCatalogue.Sort((x, y) => x.DSOname.CompareTo(y.DSOname));
      }
      catch (Exception Ex)
      {
        FASTTools.Tools.WriteTrace(Ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
      }
    }

    /// <summary>
    /// Fills HIPCatalogue from HIP.txt, whose lines hold name, right ascension and declination as
    /// decimal numbers, and magnitude. Each position is split into HH:MM:SS and DD:MM:SS fields so
    /// the entries match the DSOObjects layout of the other catalogues.
    /// </summary>
    private void loadHIPcatalogue()
    {
      try
      {
        StreamReader catalogue = new StreamReader(System.Environment.CurrentDirectory+"\\catalogues\\HIP.txt");
        while(!catalogue.EndOfStream)
        {
          string line = catalogue.ReadLine();
          string[] tokens = line.Split('\t');
          FASTGlobals.FASTCatalogues.DSOObjects dso = new FASTGlobals.FASTCatalogues.DSOObjects();
          dso.DSOname = tokens[0];
          // Multiplies the RA column by 15, the factor from hours to degrees, e.g. 2.5 becomes
          // 37.5, before it goes to the HH:MM:SS converter.
          double RA = Convert.ToDouble(tokens[1].FASTReplaceDecSep())*15.0;
          double DEC = Convert.ToDouble(tokens[2].FASTReplaceDecSep());
          FASTTools.Tools.RightAscensionHHMMSS temp1 = new FASTTools.Tools.RightAscensionHHMMSS();
          FASTTools.Tools.DeclinationDDMMSS temp2 = new FASTTools.Tools.DeclinationDDMMSS();
          temp1 = RA.FASTConvertRAToHHMMSS();
          temp2 = DEC.FASTConvertDECToDDMMSS();
          dso.RAHH = temp1.HH;
          dso.RAMM = temp1.MM;
          dso.RASS = (int)temp1.SS;
          // Degrees are stored without sign; the sign goes in dso.Sign below.
          dso.DECDD = Math.Abs(temp2.DD);
          dso.DECMM = temp2.MM;
          dso.DECSS = (int)temp2.SS;
          // A declination of exactly zero gets "-", since only values above zero get "+".
          dso.Sign = DEC>0? "+" : "-";
          dso.Magnitude= Convert.ToDouble(tokens[3].FASTReplaceDecSep());
          FASTGlobals.FASTCatalogues.HIPCatalogue.Add(dso);
        }
        FASTGlobals.FASTCatalogues.HIPCatalogue.Sort((x, y) => x.DSOname.CompareTo(y.DSOname));
      }
      catch (Exception Ex)
      {
        FASTTools.Tools.WriteTrace(Ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
      }
    }

    /// <summary>
    /// Maps the centre of the sensor to sky coordinates, given a solved reference pixel (X, Y) at
    /// (RA, DEC), the field rotation in degrees and the resolution in arcseconds per pixel. Returns
    /// null if any step throws, so callers must check the result.
    /// </summary>
    private FASTGlobals.RADEC computeRADECforfocus(int X, int Y, double Rotation, double Resolution, double RA, double DEC)
    {
      try
      {
        FASTTools.Tools.PolarCoordinates polar = new FASTTools.Tools.PolarCoordinates();
        FASTTools.Tools.RectangularCoordinates rectangular = new FASTTools.Tools.RectangularCoordinates();
        // The point to convert is the frame centre, Width/2 by Height/2 of the configured optics.
        rectangular.X = FASTGlobals.FASTOptics.Width / 2;
        rectangular.Y = FASTGlobals.FASTOptics.Height / 2;
        FASTGlobals.RADEC radec = new FASTGlobals.RADEC();
        FASTTools.Tools.WCS wcs = new FASTTools.Tools.WCS();
        // Arcseconds per pixel to degrees per pixel: 1.8"/px gives 0.0005.
        double scale = Resolution / 3600.0;
        // The four values form a rotation-scaled matrix (cos, sin, -sin, cos times scale) with the
        // reference pixel X, Y pinned to RA, DEC.
        wcs.ComputeParameteres((scale * Math.Cos(Rotation.FASTDegToRad())), (scale * Math.Sin(Rotation.FASTDegToRad())), (-scale * Math.Sin(Rotation.FASTDegToRad())), (scale * Math.Cos(Rotation.FASTDegToRad())), X, Y, RA, DEC);
        polar = wcs.FromXYToRADEC(rectangular);
        radec.RA = polar.RA;
        radec.DEC = polar.DEC;
        return radec;
      }
      catch (Exception Ex)
      {
        FASTTools.Tools.WriteTrace(Ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
        return null;
      }
    }
    //
    // interface updating functions
    //
    private void updatetemperature(double Temperature)
    {
      // When called from a worker thread, the call is re-posted to the UI thread with the same
      // argument and the worker copy returns.
      try
      {
        if (InvokeRequired)
        {
          this.Invoke(new Action<double>(updatetemperature), new object[] { Temperature });
          return;
        }
        // Rounds to one decimal and forces a dot separator: 12.34 becomes "12.3".
        ddcOSTemperature.DigitText = Math.Round(Temperature, 1).ToString("00.0").Replace(",",".");
        lblOSTemperatureSign.Text = Temperature < 0 ? "-" : "+";
        ddcOSTemperature.Refresh();
        lblOSTemperatureSign.Refresh();
      }
      catch (Exception Ex)
      {
        FASTTools.Tools.WriteTrace(Ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
      }
    }

    private void updatecoolerusage(short Usage)
    {
      try
      {
        if (InvokeRequired)
        {
          this.Invoke(new Action<short>(updatecoolerusage), new object[] { Usage });
          return;
        }
        // Pads to three digits for the digit display: 7 becomes "007".
        ddcOSCoolerUsage.DigitText = Usage.ToString("000");
        ddcOSCoolerUsage.Refresh();
      }
      catch (Exception Ex)
      {
        FASTTools.Tools.WriteTrace(Ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
      }
    }

    private void updatecoolerusage(double Usage)
    {
      try
      {
        if (InvokeRequired)
        {
          this.Invoke(new Action<double>(updatecoolerusage), new object[] { Usage });
          return;
        }
        // Rounds to a whole number before padding: 45.6 becomes "046".
        ddcOSCoolerUsage.DigitText = Math.Round(Usage, 0).ToString("000");
        ddcOSCoolerUsage.Refresh();
      }
      catch (Exception Ex)
      {
        FASTTools.Tools.WriteTrace(Ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
      }
    }

    /// <summary>
    /// Starts PHD2 looping and, if FindStar is true, makes PHD2 choose a guide star, returning true
    /// only when each requested step succeeds. Every outcome is logged and sent through Telegram.
    /// On failure FASTSession.Abort is set to false before returning false.
    /// </summary>
    private bool loopandfindstarPHD2(bool FindStar)
    {
      try
      {
        bool isloooping = false;
        bool foundguidestar = false;
        writelog("> PHD2 - Start looping");
        //
        // start PHD2 looping
        //
        for(int i=0; i<3; i++)
        {
          // Up to three attempts, 1.5 s apart; setting i to 3 ends the loop after the current
          // pass, so a success waits 3 s in total before moving on.
          if (FASTGlobals.PHD2.PHD2Object.Looping())
          {
            isloooping = true;
            Thread.Sleep(1500);
            i = 3;
          }
          Thread.Sleep(1500);
        }
        if(!isloooping)
        {
          FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage("PHD2: looping failed", FASTGlobals.TelegramMessagePriority.CRITICAL);

          writelog(String.Format("> PHD2 - Start looping failed: {0}", FASTGlobals.PHD2.PHD2Object.ErrorMessage));
          FASTGlobals.FASTSession.Abort = false;
          return false;
        }
        else
        {
          writelog("> PHD2 - Looping succeeded");
          FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage("PHD2 - Looping succeeded", FASTGlobals.TelegramMessagePriority.CRITICAL);
        }
        //
        // start FindStar
        //
        if (!FindStar)
          return true;
        Thread.Sleep(1000);
        writelog("> PHD2 - Start finding guide star");
        bool hasbeenrecycled = false;
        // Up to five FindStar attempts. After each of the first four failures PHD2 guiding is
        // stopped and looping restarted; the fifth failure falls through to the check after the
        // loop.
        for(int i=0; i<5; i++)
        {
          if (FASTGlobals.PHD2.PHD2Object.FindStar())
          {
            // A success after the first attempt is logged as a recycled success.
            if (i > 0)
              hasbeenrecycled = true;
            foundguidestar = true;
            i = 5;
          }
          else
          {
            if (i < 4)
            {
              writelog(String.Format("> PHD2 - Finding guide star failed. Recycling {0}", (i + 1).ToString()));
              Thread.Sleep(1000);
              FASTGlobals.PHD2.PHD2Object.StopGuiding();
              Thread.Sleep(1000);
              isloooping = false;
              // Same three-try restart of looping as above; if it cannot be restarted the method
              // fails at once rather than using the remaining attempts.
              for (int j = 0; j < 3; j++)
              {
                if (FASTGlobals.PHD2.PHD2Object.Looping())
                {
                  isloooping = true;
                  j = 3;
                }
                Thread.Sleep(1500);
              }
              if (!isloooping)
              {
                FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage("PHD2: find star failed", FASTGlobals.TelegramMessagePriority.CRITICAL);

                writelog(String.Format("> PHD2 - Finding guide star failed: {0}", FASTGlobals.PHD2.PHD2Object.ErrorMessage));
                FASTGlobals.FASTSession.Abort = false;
                return false;
              }
            }
          }
        }
        // Reached when all five FindStar attempts failed.
        if (!foundguidestar)
        {
          FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage("PHD2: find star failed", FASTGlobals.TelegramMessagePriority.CRITICAL);

          writelog(String.Format("> PHD2 - Finding guide star failed: {0}", FASTGlobals.PHD2.PHD2Object.ErrorMessage));
          FASTGlobals.FASTSession.Abort = false;
          return false;
        }
        if (!hasbeenrecycled)
          writelog("> PHD2 - Guide star found");
        else
          writelog("> PHD2 - Successfully recycled. Guide star found");
        FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage("PHD2: find star succeeded", FASTGlobals.TelegramMessagePriority.CRITICAL);
        return true;
      }
      catch(Exception Ex)
      {
        FASTTools.Tools.WriteTrace(Ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
        writelog(String.Format("> PHD2 - Looping and finding guide star failed: {0}", Ex.Message));
        FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage("PHD2: looping and find star failed", FASTGlobals.TelegramMessagePriority.CRITICAL);

        FASTGlobals.FASTSession.Abort = false;
        return false;
      }
    }

    /// <summary>
    /// Marshals to the UI thread, then strips "pier" from a non-empty side string; the result is
    /// not shown on any control here.
    /// </summary>
    private void updatepierside(string Side)
    {
      try
      {
        if (InvokeRequired)
        {
          this.Invoke(new Action<string>(updatepierside), new object[] { Side });
          return;
        }
        if (Side != "")
        {
          string text = Side.Replace("pier", "");
        }
      }
      catch (Exception Ex)
      {
        FASTTools.Tools.WriteTrace(Ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
      }
    }

    /// <summary>
    /// Switches the status image of the running-thread indicator whose control name equals Thread.
    /// Only PictureBox children of grbRunningThreads are checked, the first match ends the search,
    /// and an unknown name changes nothing.
    /// </summary>
    private void updaterunningthread(bool Status, string Thread)
    {
      try
      {
        if(InvokeRequired)
        {
          this.Invoke(new Action<bool, string>(updaterunningthread), new object[] { Status, Thread} );
          return;
        }
        foreach(Control Control in grbRunningThreads.Controls)
        {
          if(Control is PictureBox)
          {
            if (Control.Name == Thread)
            {
              Control.BackgroundImage = Status ? FASTGlobals.DeviceStatusOnline : FASTGlobals.DeviceStatusOffline;
              return;
            }
          }
        }
      }
      catch (Exception Ex)
      {
        FASTTools.Tools.WriteTrace(Ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
      }
    }

    private void updatepausebutton(Image Img)
    {
      try
      {
        if (InvokeRequired)
        {
          this.Invoke(new Action<Image>(updatepausebutton), new object[] { Img } );
          return;
        }
        btnPause.BackgroundImage = Img;
        btnPause.Refresh();
      }
      catch (Exception Ex)
      {
        FASTTools.Tools.WriteTrace(Ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
      }
    }

    private void updatephd2exposure(bool CanRead)
    {
    }
    /// <summary>
    /// Rebuilds the filter choices in session grid column 5 and in cmbOSFilter from column 1 of
    /// FASTGlobals.DgvFilterMapping.
    /// </summary>
    private void validatefiltermapping()
    {
      try
      {
        if (!FASTGlobals.FASTSession.NoFilterWheel || FASTGlobals.FASTSession.NoFilterWheel)
        {
          DataGridViewComboBoxColumn Combo = (DataGridViewComboBoxColumn)dgvSession.Columns[5];
          // Any existing session rows are deleted after a warning box, before the filter lists
          // change.
          if (dgvSession.Rows.Count != 0)
          {
            MessageBox.Show("All session data will be deleted", "FAST", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            dgvSession.Rows.Clear();
          }
          // The old items are removed only when the mapping has rows; with an empty mapping the
          // previous choices stay.
          if (FASTGlobals.DgvFilterMapping.Rows.Count != 0)
          {
            Combo.Items.Clear();
            cmbOSFilter.Items.Clear();
          }
          foreach (DataGridViewRow Row in FASTGlobals.DgvFilterMapping.Rows)
          {
            Combo.Items.Add(Row.Cells[1].Value.ToString());
            cmbOSFilter.Items.Add(Row.Cells[1].Value.ToString());
          }
          // Selects the first filter; this throws, and is traced, if the combo box has no items.
          cmbOSFilter.SelectedIndex = 0;
        }
      }
      catch (Exception Ex)
      {
        FASTTools.Tools.WriteTrace(Ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
      }
    }

    /// <summary>
    /// Measures the mean FWHM of an in-session frame passed as pixel rows and records it against
    /// ImageName. On success the value goes into FWHMMeasures and InSessionFWHM and is shown in
    /// lblLastFWHMValue; on failure the image gets a single entry with FWHM 0 and InSessionFWHM is
    /// reset to 0.
    /// </summary>
    private void computefwhm(double ImagePercentage, short[][] Image, string ImageName)
    {
      try
      {
        writeimageanalysisdata(String.Format("> Frame analysis running"), false);
        //
        // popolate the image parameters
        //
        FASTTools.Tools.PlateSolve.ImageHandler image = new FASTTools.Tools.PlateSolve.ImageHandler(Image, ImagePercentage, FASTGlobals.Network);
        int offsetx = 5;
        int offsety = 5;
        // Searches for stars inside a 5-pixel border on each side, so a 1000x800 frame is scanned
        // over 990x790 from (5, 5). A TIFF named after _imagepath plus a timestamp is passed for
        // the detector to write under My Documents\FAST.
        image.ClusteredPeakDetector(offsetx, offsety, image.Width - offsetx * 2, image.Height - offsety * 2,
          FASTGlobals.FASTPlateSolve.StarArea, 1.5, 150, true, FASTGlobals.FASTPlateSolve.AIOn,
          FASTGlobals.FASTMyDocumentsPath + "\\FAST\\" + Path.GetFileNameWithoutExtension(_imagepath) + "_" + FASTTools.Tools.GetTimeStamp()  + ".tif", false, 16, false, true);
        // At least four detected stars are required here; the file-based overload below accepts
        // one.
        if (image.RestrictedPeaks.Count() <= 3)
        {
          throw new Exception("Too few stars in the image");
        }
        string fwhm = Math.Round(image.MeanFWHM(true), 3).ToString().Replace(",",".");
        writeimageanalysisdata(String.Format("> Frame analysis ended. FWHM: {0}px", fwhm), false);
        FASTGlobals.FASTTelegram.FASTTelegramObj.SendMessage(string.Format("Frame analysis ended. FWHM: {0}px", fwhm), 
          FASTGlobals.TelegramMessagePriority.ALLMESSAGES);
        FASTGlobals.FASTSession.FWHMMeasuresClass f = new FASTGlobals.FASTSession.FWHMMeasuresClass();
        f.Imagename = ImageName;
        f.FWHM = Math.Round(image.MeanFWHM(true), 3);
        FASTGlobals.FASTSession.InSessionFWHM = f.FWHM;
        FASTGlobals.FASTSession.FWHMMeasures.Add(f);
        //
        // show the FWHM value
        //
        Func<int> frm = delegate ()
        {
          try
          {
            // The label runs on the UI thread via Invoke below; any formatting error shows "0"
            // instead.
            lblLastFWHMValue.Text = String.Format("{0}px", Math.Round(FASTGlobals.FASTSession.InSessionFWHM, 3).FASTToString());
          }
          catch
          {
            lblLastFWHMValue.Text = "0";
          }
          return 0;
        };
        this.Invoke(frm);
      }
      catch (Exception Ex)
      {
        FASTTools.Tools.WriteTrace(Ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
        writeimageanalysisdata(String.Format("> Frame analysis failed: {0}", Ex.Message), true);
        //
        // delete the inserted entry
        //
        if(FASTGlobals.FASTSession.FWHMMeasures.Exists(f => f.Imagename == ImageName ))
          FASTGlobals.FASTSession.FWHMMeasures = FASTGlobals.FASTSession.FWHMMeasures.Where(f => f.Imagename != ImageName).ToList();
        FASTGlobals.FASTSession.FWHMMeasuresClass f1 = new FASTGlobals.FASTSession.FWHMMeasuresClass();
        f1.Imagename = ImageName;
        f1.FWHM = 0;
        FASTGlobals.FASTSession.InSessionFWHM = 0;
        FASTGlobals.FASTSession.FWHMMeasures.Add(f1);
      }
    }

    /// <summary>
    /// Measures a FIT file chosen at _imagepath outside a session: loads it, times star detection,
    /// logs star count, FWHM and HFD, and appends the FWHM to the form's _fwhm list keyed by the
    /// full path.
    /// </summary>
    private void computefwhm()
    {
      try
      {
        writeimageanalysisdata("> Image: \"" + Path.GetFileName(_imagepath) + "\"");
        FASTTools.Tools.PlateSolve.ImageHandler image = new FASTTools.Tools.PlateSolve.ImageHandler(
          FASTTools.Tools.PlateSolve.ImageHandler.ReadFIT(_imagepath), FASTGlobals.Network);
        int offsetx = 5;
        int offsety = 5;
        Stopwatch SW = new Stopwatch();
        SW.Start();
        writeimageanalysisdata("> Finding stars...");
        image.ClusteredPeakDetector(offsetx, offsety, image.Width - offsetx * 2, image.Height - offsety * 2,
            FASTGlobals.FASTPlateSolve.StarArea, 1.5, 150, true, FASTGlobals.FASTPlateSolve.AIOn,
            FASTGlobals.FASTMyDocumentsPath + "\\FAST\\" + Path.GetFileNameWithoutExtension(_imagepath) + "_" + FASTTools.Tools.GetTimeStamp() + ".tif", false, 16, false, true);
        // Any image with at least one detected star is measured.
        if (image.RestrictedPeaks.Count() < 1)
        {
          throw new Exception("Too few stars in the image");
        }
        SW.Stop();
        writeimageanalysisdata(String.Format("Found {0} stars in {1}s", image.RestrictedPeaks.Count(), (Math.Round((double)SW.ElapsedMilliseconds / 1000.0, 2).FASTToString())), true);
        writeimageanalysisdata(string.Format("> FWHM: {0}px", Math.Round(image.MeanFWHM(true), 3).ToString().Replace(",",".")));
        writeimageanalysisdata(string.Format("> HFD:  {0}px", Math.Round(image.MeanHFD(true), 3).ToString().Replace(",", ".")));
        FASTGlobals.FASTSession.FWHMMeasuresClass f = new FASTGlobals.FASTSession.FWHMMeasuresClass();
        f.Imagename = _imagepath;
        f.FWHM = Math.Round(image.MeanFWHM(true), 3);
        _fwhm.Add(f);
      }
      catch (Exception Ex)
      {
        FASTTools.Tools.WriteTrace(Ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
        writeimageanalysisdata(String.Format("Failed --> {0}", Ex.Message), true);
      }
    }

    /// <summary>
    /// Picks a guide star from PHD2's own image and sends its position to PHD2 as the lock
    /// position. Does nothing unless AllowFASTToSelectGuideStar is set and returns true only after
    /// a lock position was accepted. Each pass of the outer loop counts as one attempt, including
    /// passes that found no usable star.
    /// </summary>
    private bool findPHD2star()
    {
      try
      {
        if (!FASTGlobals.PHD2.AllowFASTToSelectGuideStar)
          return false;
        int _currentattempt = 0;
        while (_currentattempt < FASTGlobals.PHD2.MaxFindStarAttempts)
        {
          _currentattempt++;
          // get the image
          Stopwatch SW = new Stopwatch();
          SW.Start();
          string _phd2imagepath = "";
          // Polls PHD2 once a second until it returns a non-empty path that does not contain
          // "json"; after more than 300 s of polling the whole method fails.
          while (_phd2imagepath == "" || _phd2imagepath.Contains("json"))
          {
            _phd2imagepath = FASTGlobals.PHD2.PHD2Object.SaveImage();
            _phd2imagepath = _phd2imagepath.Replace("\\\\", "\\");
            Thread.Sleep(1000);
            if (SW.ElapsedMilliseconds / 1000 > 300)
              return false;
          }
          SW.Stop();
          //
          // analyze the image
          //
          FASTTools.Tools.PlateSolve.ImageHandler _phd2image = new Tools.PlateSolve.ImageHandler(
            FASTTools.Tools.PlateSolve.ImageHandler.ReadFIT(_phd2imagepath), FASTGlobals.Network);
          // Uses PHD2's own StarArea setting and a 5-pixel border, and names the debug TIFF under
          // My Documents\FAST\tmpautoguiding.
          _phd2image.ClusteredPeakDetector(5, 5, _phd2image.Width - 10, _phd2image.Height - 10, 
            FASTGlobals.PHD2.StarArea, 1.5, 150, true, FASTGlobals.FASTPlateSolve.AIOn,
            FASTGlobals.FASTMyDocumentsPath + "\\FAST\\tmpautoguiding\\" + "PHD2GuiderImage_" + FASTTools.Tools.GetTimeStamp() + ".tif",
            false, 16, false, false);
          if (_phd2image.Peaks.Count < 1)
          {
            Thread.Sleep(1500);
            continue;
          }
          //
          // found peaks - iterate through all of them until an appropriate one is found
          //
          double _maxflux = FASTGlobals.PHD2.MaxFlux;
          double _minflux = FASTGlobals.PHD2.MinFlux;
          // Returns X, Y and flux of a star whose flux lies between the configured minimum and
          // maximum; X and Y both -1 mean no star qualified.
          double[] _star = _phd2image.ComputePHD2Star(true, 1.5, _maxflux, _minflux);
          if (_star[0] == -1 && _star[1] == -1)
          {
            Thread.Sleep(1500);
            continue;
          }
          //
          // star found, so send it to phd2
          //
          writelog(String.Format("> PHD2 Star found: X = {0}, Y = {1}, Flux = {2}", 
            Math.Round(_star[0],2).FASTToString(), Math.Round(_star[1],2).FASTToString(), Math.Round(_star[2], 0)));
          if (!FASTGlobals.PHD2.PHD2Object.SetLockPosition(_star[0], _star[1]))
            return false;
          // Waits 10 s after setting the lock position before reporting success.
          Thread.Sleep(10000);
          return true;
        }
        return false;
      }
      catch (Exception Ex)
      {
        FASTTools.Tools.WriteTrace(Ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
        return false;
      }
    }

    /// <summary>
    /// Prepares the camera for autofocus: reads the configured RoI, finds a focus star in it, then
    /// shrinks the subframe to a box of StarAreaHalfSize*2 pixels around that star. Writes the star
    /// position to _foundstarx/_foundstary and _focusstar, and the final RoI size to
    /// TempRoIW/TempRoIH. On failure the message is stored in FASTAutofocus.ErrorMessage and false
    /// is returned.
    /// </summary>
    private bool settingcameraroi()
    {
      try
      {
        writelog("> Setting the camera to the specified RoI");
        //
        // set RoI
        //
        if (!FASTGlobals.FASTOptics.InterfaceMaximDL)
        {
          FASTGlobals.Automation.ASCOMCamera.StartX = (short)FASTGlobals.FASTAutofocus.RoIX;
          FASTGlobals.Automation.ASCOMCamera.StartY = (short)FASTGlobals.FASTAutofocus.RoIY;
          FASTGlobals.Automation.ASCOMCamera.NumX = (short)FASTGlobals.FASTAutofocus.RoIW;
          FASTGlobals.Automation.ASCOMCamera.NumY = (short)FASTGlobals.FASTAutofocus.RoIH;
        }
        else
        {
          FASTGlobals.Automation.Camera.StartX = (short)FASTGlobals.FASTAutofocus.RoIX;
          FASTGlobals.Automation.Camera.StartY = (short)FASTGlobals.FASTAutofocus.RoIY;
          FASTGlobals.Automation.Camera.NumX = (short)FASTGlobals.FASTAutofocus.RoIW;
          FASTGlobals.Automation.Camera.NumY = (short)FASTGlobals.FASTAutofocus.RoIH;
        }
        
        writelog(string.Format("> AI for star detection is {0}", FASTGlobals.FASTAutofocus.AIStarDetection?"on":"off"));
        FASTGlobals.FASTAutofocus.NoStarFound = false;
        // Three detectors are tried in turn; each later one runs only while NoStarFound is still
        // set by the one before.
        _focusstar = detectStarClustered(false);
        if (FASTGlobals.FASTAutofocus.NoStarFound)
          _focusstar = detectStar(false);
        if (FASTGlobals.FASTAutofocus.NoStarFound)
          _focusstar = detectStarNew(false);
        if (_focusstar.X == -1 && _focusstar.Y == -1)
          throw new Exception("No star(s) found");
        // Detected coordinates are relative to the RoI, so its origin is added to get full-frame
        // pixels.
        double x = _focusstar.X + FASTGlobals.FASTAutofocus.RoIX;
        double y = _focusstar.Y + FASTGlobals.FASTAutofocus.RoIY;
        _foundstarx = x;
        _foundstary = y;
        displaystarlocation();
        // update the star area to the center of the cluster and
        // reduce the RoI to the size of the star area
        // but first validate the new RoI
        //
        x = (x - (FASTGlobals.FASTAutofocus.StarAreaHalfSize + 10) >= 0) ? x - FASTGlobals.FASTAutofocus.StarAreaHalfSize : 0;
        y = (y - (FASTGlobals.FASTAutofocus.StarAreaHalfSize + 10) >= 0) ? y - FASTGlobals.FASTAutofocus.StarAreaHalfSize : 0;
        // The width is StarAreaHalfSize*2 unless the box plus margin would pass the sensor edge,
        // in which case it runs to the edge: half size 20, start 492, width 1024 gives 40 because
        // 492+60 < 1024.
        double w = (x + 2 * (FASTGlobals.FASTAutofocus.StarAreaHalfSize + 10) < FASTGlobals.FASTOptics.Width)
          ? FASTGlobals.FASTAutofocus.StarAreaHalfSize * 2
          : FASTGlobals.FASTOptics.Width - x;
        double h = (y + 2 * (FASTGlobals.FASTAutofocus.StarAreaHalfSize + 10) < FASTGlobals.FASTOptics.Height)
          ? FASTGlobals.FASTAutofocus.StarAreaHalfSize * 2
          : FASTGlobals.FASTOptics.Height - y;
        // Returns the camera to full frame before the new subframe is written.
        FASTGlobals.Automation.SetFullFrame();
        if (!FASTGlobals.FASTOptics.InterfaceMaximDL)
        {
          FASTGlobals.Automation.ASCOMCamera.StartX = (short)x;
          FASTGlobals.Automation.ASCOMCamera.StartY = (short)y;
          FASTGlobals.Automation.ASCOMCamera.NumX = (short)w;
          FASTGlobals.Automation.ASCOMCamera.NumY = (short)h;
          // The RoI size is read back from the camera after being set.
          FASTGlobals.FASTAutofocus.TempRoIW = FASTGlobals.Automation.ASCOMCamera.NumX;
          FASTGlobals.FASTAutofocus.TempRoIH = FASTGlobals.Automation.ASCOMCamera.NumY;

        }
        else
        {
          FASTGlobals.Automation.Camera.StartX = (short)x;
          FASTGlobals.Automation.Camera.StartY = (short)y;
          FASTGlobals.Automation.Camera.NumX = (short)w;
          FASTGlobals.Automation.Camera.NumY = (short)h;
          FASTGlobals.FASTAutofocus.TempRoIW = FASTGlobals.Automation.Camera.NumX;
          FASTGlobals.FASTAutofocus.TempRoIH = FASTGlobals.Automation.Camera.NumY;
        }
        // The star is expected at the centre of the new subframe, so its coordinates become half
        // its width and height.
        _focusstar.X = w / 2.0;
        _focusstar.Y = h / 2.0;
        writelog(String.Format("> RoI starting at ({0}, {1}), w = {2} h = {3}",
          ((int)x).ToString(), ((int)y).ToString(), ((int)w).ToString(), ((int)h).ToString()));
        return true;
      }
      catch(Exception Ex)
      {
        FASTGlobals.FASTAutofocus.ErrorMessage = Ex.Message;
        FASTTools.Tools.WriteTrace(Ex, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
        return false;
      }
    }
    #endregion
  }
}
