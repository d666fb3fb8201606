/*
 * Helper routines for the main form. They load three tab-separated catalogue files into the
 * FASTCatalogues lists, and they push readings to form controls, re-invoking themselves on the UI
 * thread when a worker thread calls them. They drive PHD2 by stepping its exposure, starting
 * looping and finding a guide star, or choosing a lock position from a saved guider frame with
 * ImageHandler. They measure FWHM on frames with the same clustered peak detector, and they centre
 * the autofocus camera RoI on a detected star. Most routines catch every exception, send it to
 * WriteTrace, and signal failure through a false or null return or through the log.
 */
using Recognition;
using System;
using System.Data.SqlTypes;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using FAST.FASTTools;
using static FAST.FASTGlobals;
using static FAST.FASTGlobals.EQMOD;
using static FAST.FASTGlobals.FASTGeneric;
using static FAST.FASTGlobals.FASTSession;
using static FAST.FASTTools.Tools;
using static FAST.FASTTools.Tools.PlateSolve;
using static System.Math;

namespace FAST
{
	public partial class FASTMainCompact : Form
    {

		#region "Class generic routines"

		/// <summary>
		/// Moves the PHD2 exposure one step up ("+") or down (any other Sign) within the
		/// PHD2EXPOSURES table and stops silently at either end of the table. For example, if the
		/// table holds 500, 1000 and 2000 and the current exposure is 1000, "+" selects 2000.
		/// Progress is logged only while no session is running, so session logs are not interleaved
		/// with these messages.
		/// </summary>
		private void changePHD2exposure(string Sign)
		{
			if (!FASTSession.SessionRunning)
				writelog($"> Changing PHD2 Exposure...", false, false);
			try
			{
				int currentexp = PHD2.PHD2Object.GetExposure();
				// GetExposure reports failure as -1, and the reason is then read from
				// ErrorMessage.
				if (currentexp == -1)
				{
					if (!FASTSession.SessionRunning)
						writelog($"Failed --> {PHD2.PHD2Object.ErrorMessage}", true, false);
					return;
				}
				// FindIndex needs an exact match. If the current exposure is not in the table, the
				// result is -1, and a "+" step then lands on the first entry.
				int index = Array.FindIndex(PHD2EXPOSURES, (exp) => exp == currentexp);
				if (Sign == "+")
				{
					if (index == PHD2EXPOSURES.Count() - 1)
						return;
					index++;
				}
				else
				{
					if (index == 0)
						return;
					index--;
				}
				if (!PHD2.PHD2Object.SetExposure(PHD2EXPOSURES[index]))
				{
					if (!FASTSession.SessionRunning)
						writelog($"Failed --> {PHD2.PHD2Object.ErrorMessage}", true, false);
					return;
				}
				if (!FASTSession.SessionRunning)
					writelog($"OK", true, false);
			}
			catch (Exception ex)
			{
				WriteTrace(ex, TraceFile, FASTTrace.WriteTraceFile);
				if (!FASTSession.SessionRunning)
					writelog($"Failed --> {ex.Message}", true, false);
			}
		}

		/// <summary>
		/// Load the NGC/IC catalogue
		/// </summary>
		private void loadNGCICcatalogue()
		{
			// The reader opens a path relative to the current working directory, not the
			// executable folder. Each line must have at least eight tab-separated fields: name, RA
			// hours, RA minutes, RA seconds, sign, Dec degrees, Dec minutes and Dec seconds. A
			// malformed line throws, and the catch then skips the rest of the file while keeping
			// the objects already added. Objects keep the file's order.
			try
			{
				StreamReader cat = new StreamReader($"{Environment.CurrentDirectory}\\catalogues\\NGCIC.txt");
				while (!cat.EndOfStream)
				{
					string linein = cat.ReadLine();
					string[] data = linein.Split('\t');
					FASTCatalogues.DSOObjects obj = new FASTCatalogues.DSOObjects();
					obj.DSOname = data[0];
					obj.RAHH = Convert.ToInt16(data[1]);
					obj.RAMM = Convert.ToInt16(data[2]);
					// The decimal separator is normalised before double.Parse, which uses the
					// current culture. Convert.ToInt16 on a double rounds to the nearest even
					// value, so 12.5 seconds becomes 12 and 13.5 becomes 14.
					data[3] = data[3].FASTReplaceDecSep();
					obj.RASS = Convert.ToInt16(double.Parse(data[3]));
					obj.DECDD = Convert.ToInt16(data[5]);
					obj.DECMM = Convert.ToInt16(data[6]);
					obj.DECSS = Convert.ToInt16(data[7]);
					// The sign is kept in its own field, so DECDD is read from the file without a
					// sign.
					obj.Sign = data[4];
					FASTCatalogues.NGCICCatalogue.Add(obj);
				}
			}
			catch (Exception ex)
			{
				WriteTrace(ex, TraceFile, FASTTrace.WriteTraceFile);
			}

		}

		/// <summary>
		/// Load the Messier catalogue
		/// </summary>
		private void loadMessiercatalogue()
		{
			// Uses the same eight-column layout and the same error handling as the NGC/IC loader.
			try
			{
				StreamReader cat = new StreamReader($"{Environment.CurrentDirectory}\\catalogues\\MESSIER.txt");
				while (!cat.EndOfStream)
				{
					string linein = cat.ReadLine();
					string[] data = linein.Split('\t');
					FASTCatalogues.DSOObjects obj = new FASTCatalogues.DSOObjects();
					obj.DSOname = data[0];
					obj.RAHH = Convert.ToInt16(data[1]);
					obj.RAMM = Convert.ToInt16(data[2]);
					data[3] = data[3].FASTReplaceDecSep();
					obj.RASS = Convert.ToInt16(double.Parse(data[3]));
					obj.DECDD = Convert.ToInt16(data[5]);
					obj.DECMM = Convert.ToInt16(data[6]);
					obj.DECSS = Convert.ToInt16(data[7]);
					obj.Sign = data[4];
					FASTCatalogues.MessierCatalogue.Add(obj);
				}
				// Sorts by name with string.CompareTo, which is culture-sensitive, so the list
				// ends up in alphabetical order rather than file order.
				FASTCatalogues.MessierCatalogue.Sort((x, y) => x.DSOname.CompareTo(y.DSOname));
			}
			catch (Exception ex)
			{
				WriteTrace(ex, TraceFile, FASTTrace.WriteTraceFile);
			}
		}

		/// <summary>
		/// Load the HIP catalogue
		/// </summary>
		private void loadHIPcatalogue()
		{
			try
			{
				// Expects four tab-separated columns: name, RA in decimal hours, Dec in decimal
				// degrees, and magnitude.
				StreamReader cat = new StreamReader($"{Environment.CurrentDirectory}\\catalogues\\HIP.txt");
				while (!cat.EndOfStream)
				{
					string linein = cat.ReadLine();
					string[] data = linein.Split('\t');
					FASTCatalogues.DSOObjects obj = new FASTCatalogues.DSOObjects();
					obj.DSOname = data[0];
					//Convert RA and Dec
					double ra = Convert.ToDouble(data[1].FASTReplaceDecSep()) * 15;
					// The RA value was multiplied by 15 on the line above (15 degrees per hour),
					// so the RA conversion receives degrees. For example, 5.5 h becomes 82.5°,
					// which converts to 05:30:00.
					double dec = Convert.ToDouble(data[2].FASTReplaceDecSep());
					Tools.RightAscensionHHMMSS ratemp = new Tools.RightAscensionHHMMSS();
					Tools.DeclinationDDMMSS dectemp = new Tools.DeclinationDDMMSS();
					ratemp = ra.FASTConvertRAToHHMMSS();
					dectemp = dec.FASTConvertDECToDDMMSS();
					obj.RAHH = ratemp.HH;
                    obj.RAMM = ratemp.MM;
                    // Seconds are truncated by the int cast, not rounded. For example, 59.9
                    // becomes 59.
                    obj.RASS = (int)ratemp.SS;
					// Degrees are stored unsigned, and the sign is taken from the raw declination
					// rather than from DD. For example, a declination of -0.5° gives DD = 0, so
					// only dec still carries the sign. A declination of exactly 0 is labelled "-".
					obj.DECDD = Abs(dectemp.DD);
					obj.DECMM = dectemp.MM;
					obj.DECSS = (int)dectemp.SS;
					obj.Sign = (dec > 0) ? "+" : "-";
					obj.Magnitude = Convert.ToDouble(data[3].FASTReplaceDecSep());
					FASTCatalogues.HIPCatalogue.Add(obj);
				}
				FASTCatalogues.HIPCatalogue.Sort((x, y) => x.DSOname.CompareTo(y.DSOname));
			}
			catch (Exception ex)
			{
				WriteTrace(ex, TraceFile, FASTTrace.WriteTraceFile);
			}
		}

		/// <summary>
		/// Compute center RADEC for focus
		/// </summary>
		/// <param name="X">Star X</param>
		/// <param name="Y">Star Y</param>
		/// <param name="Rotation">Field rotation</param>
		/// <param name="Resolution">Resolution in arcsec</param>
		/// <param name="RA">RA in degrees</param>
		/// <param name="DEC">DEC in degrees</param>
		/// <returns>RADEC object</returns>
		private FASTGlobals.RADEC computeRADECforfocus(int X, int Y, double Rotation, double Resolution, double RA, double DEC)
		{
			// Builds a linear WCS whose matrix is the rotation angle scaled from arcseconds per
			// pixel to degrees per pixel, anchored so that pixel (X, Y) maps to (RA, DEC). It then
			// asks that WCS for the coordinates of the sensor's centre pixel. For example,
			// Resolution 1.8 gives factor 0.0005 °/px, and at Rotation 0 the matrix is [0.0005, 0,
			// -0, 0.0005]. Returns null if anything throws.
			try
			{
				//Compute de precise RADEC
				Tools.PolarCoordinates radec = new Tools.PolarCoordinates();
				Tools.RectangularCoordinates XY = new Tools.RectangularCoordinates();
				// Width and Height are divided as written; with integer dimensions, an odd size
				// loses its half pixel.
				XY.X = FASTGlobals.FASTOptics.Width / 2;
				XY.Y = FASTGlobals.FASTOptics.Height / 2;
				FASTGlobals.RADEC newradec = new FASTGlobals.RADEC();
				Tools.WCS wcs = new Tools.WCS();
				double factor = Resolution / 3600.0;
				wcs.ComputeParameteres(factor * Cos(Rotation.FASTDegToRad()),
									   factor * Sin(Rotation.FASTDegToRad()),
									   -factor * Sin(Rotation.FASTDegToRad()),
									   factor * Cos(Rotation.FASTDegToRad()),
									   X,
									   Y,
									   RA,
									   DEC);
				radec = wcs.FromXYToRADEC(XY);
				newradec.RA = radec.RA;
				newradec.DEC = radec.DEC;
				return newradec;
			}
			catch (Exception ex)
			{
				WriteTrace(ex, TraceFile, FASTTrace.WriteTraceFile);
				return null;
			}
		}

        /// <summary>
        /// Update temperature displays
        /// </summary>
        /// <param name="Temperature"></param>
        private void updatetemperature(double Temperature)
        {
            // Like the other update routines here, this can be called from any thread. When it is
            // off the UI thread, it re-enters itself through Invoke and returns, so the control
            // updates below run only on the UI thread.
            try
            {
                if (InvokeRequired)
                {
                    Invoke(new Action<double>(updatetemperature), Temperature);
                    return;
                }
                // Rounds to one decimal place and zero-pads to two integer digits. For example,
                // 7.26 shows as "07.3". Commas are replaced so that locales using a comma decimal
                // separator still show a dot. The sign is shown in a separate label.
                ddcOSTemperature.DigitText = Round(Temperature, 1).ToString("00.0").Replace(",", ".");
                lblOSTemperatureSign.Text = (Temperature < 0) ? "-" : "+";
                ddcOSTemperature.Refresh();
                lblOSTemperatureSign.Refresh();
            }
            catch (Exception ex)
            {
                WriteTrace(ex, TraceFile, FASTTrace.WriteTraceFile);
            }
        }

        /// <summary>
        /// Update camera cooler usage
        /// </summary>
        /// <param name="Usage"></param>
        private void updatecoolerusage(short Usage)
        {
            try
            {
                if (InvokeRequired)
                {
                    Invoke(new Action<short>(updatecoolerusage), Usage);
                    return;
                }
                // Zero-pads to three digits. For example, 7 shows as "007".
                ddcOSCoolerUsage.DigitText = Usage.ToString("000");
                ddcOSCoolerUsage.Refresh();
            }
            catch (Exception ex)
            {
                WriteTrace(ex, TraceFile, FASTTrace.WriteTraceFile);
            }
        }

		/// <summary>
		/// Update camera cooler usage
		/// </summary>
		/// <param name="Usage"></param>
		private void updatecoolerusage(double Usage)
		{
			try
			{
				if (InvokeRequired)
				{
					Invoke(new Action<double>(updatecoolerusage), Usage);
					return;
				}
				// Math.Round uses banker's rounding, so 42.5 shows as "042" and 43.5 as "044".
				ddcOSCoolerUsage.DigitText = Round(Usage, 0).ToString("000");
				ddcOSCoolerUsage.Refresh();
			}
			catch (Exception ex)
			{
				WriteTrace(ex, TraceFile, FASTTrace.WriteTraceFile);
			}
		}

		/// <summary>
		/// Start frames and loop for a pulse-guide star lock
		/// </summary>
		/// <returns>Success</returns>
		private bool loopandfindstarPHD2(bool FindStar)
		{
			// Returns true once PHD2 is looping and, when FindStar is set, a guide star has been
			// selected. Each failure path logs the error, sends a CRITICAL Telegram message,
			// resets FASTSession.Abort and returns false. Calls block the caller for several
			// seconds because of the fixed sleeps.
			try
			{
				bool OK = false;
				bool OKFind = false;

				writelog($"> PHD2 - Start looping", false, false);
				// Makes up to three attempts to start looping, 1.5 s apart. On success the loop is
				// exited by forcing i to 3, after an extra 1.5 s pause (3 s in total) that lets
				// frames arrive before the next command.
				for (int i = 0; i < 3; i++)
				{
					if (PHD2.PHD2Object.Looping())
					{
						OK = true;
						Thread.Sleep(1500);
						i = 3;
					}
					Thread.Sleep(1500);
				}
				if (!OK)
				{
					FASTTelegram.FASTTelegramObj.SendMessage("PHD2: looping failed", TelegramMessagePriority.CRITICAL);
					writelog($"> PHD2 - Start looping failed: {PHD2.PHD2Object.ErrorMessage}", false, false);
					FASTSession.Abort = false;
					return false;
				}
				writelog($"> PHD2 - Looping succeeded", false, false);
				FASTTelegram.FASTTelegramObj.SendMessage("PHD2 - Looping succeeded", TelegramMessagePriority.CRITICAL);
				// A caller that only needs frames looping stops here.
				if (!FindStar)
					return true;
				Thread.Sleep(1000);
				writelog($"> PHD2 - Start finding guide star", false, false);
				bool Recycle = false;
				// Makes up to five FindStar attempts. After each of the first four failures, it
				// stops guiding and restarts looping (three tries, 1.5 s apart) before trying
				// again. A fifth failure is not recycled, so the code falls through with OKFind
				// false. If looping cannot be restarted during a recycle, the method fails at
				// once.
				for (int i = 0; i < 5; i++)
				{
					if (PHD2.PHD2Object.FindStar())
					{
						// Recycle only chooses which success message is logged below.
						if (i > 0)
							Recycle = true;
						OKFind = true;
						i = 5;
					}
					else
					{
						//Recycle the guider (could be a star has been deleted) and retry...
						if (i < 4)
						{
							writelog($"> PHD2 - Finding guide star failed. Recycling {(i + 1).ToString()}", false, false);
							Thread.Sleep(1000);
							PHD2.PHD2Object.StopGuiding();
							Thread.Sleep(1000);
							OK = false;
							for (int ii = 0; ii < 3; ii++)
							{
								if (PHD2.PHD2Object.Looping())
								{
									OK = true;
									ii = 3;
								}
								Thread.Sleep(1500);
							}
							if (!OK)
							{
								FASTTelegram.FASTTelegramObj.SendMessage("PHD2: find star failed", TelegramMessagePriority.CRITICAL);
								writelog($"> PHD2 - Finding guide star failed: {PHD2.PHD2Object.ErrorMessage}", false, false);
								FASTSession.Abort = false;
								return false;
							}
						}
					}
				}
				if (!OKFind)
				{
					FASTTelegram.FASTTelegramObj.SendMessage("PHD2: find star failed", TelegramMessagePriority.CRITICAL);
					writelog($"> PHD2 - Finding guide star failed: {PHD2.PHD2Object.ErrorMessage}", false, false);
					FASTSession.Abort = false;
					return false;
				}
				if (!Recycle)
					writelog($"> PHD2 - Guide star found", false, false);
				else
					writelog($"> PHD2 - Successfully recycled. Guide star found", false, false);
				FASTTelegram.FASTTelegramObj.SendMessage("PHD2: find star succeeded", TelegramMessagePriority.CRITICAL);
				return true;
			}
			catch (Exception ex)
			{
				WriteTrace(ex, TraceFile, FASTTrace.WriteTraceFile);
				writelog($"> PHD2 - Looping and finding guide star failed: {ex.Message}", false, false);
				FASTTelegram.FASTTelegramObj.SendMessage("PHD2: looping and find star failed", TelegramMessagePriority.CRITICAL);
				FASTSession.Abort = false;
				return false;
			}
		}

		/// <summary>
		/// Update pier side
		/// </summary>
		/// <param name="Side"></param>
		private void updatepierside(string Side)
		{
			try
			{
				if (InvokeRequired)
				{
					Invoke(new Action<string>(updatepierside), Side);
					return;
				}
				if (Side != "")
				{
					string sd = Side.Replace("pier", "");
				}
			}
			catch (Exception ex)
			{
				WriteTrace(ex, TraceFile, FASTTrace.WriteTraceFile);
			}
		}

		/// <summary>
		/// Update the status icon of a running thread
		/// </summary>
		/// <param name="Status">Thread running</param>
		/// <param name="Thread">Name of the status picture box</param>
		private void updaterunningthread(bool Status, string Thread)
		{
			// Status selects the online or offline icon. Thread is matched against the Name of
			// each PictureBox inside grbRunningThreads. Only the first match is changed, and an
			// unknown name changes nothing. Inside this method the parameter hides the
			// System.Threading.Thread type.
			try
			{
				if (InvokeRequired)
				{
					Invoke(new Action<bool, string>(updaterunningthread), Status, Thread);
					return;
				}
				foreach (Control ctrl in grbRunningThreads.Controls)
				{
					if (ctrl is PictureBox)
					{
						if (ctrl.Name == Thread)
						{
							ctrl.BackgroundImage = (Image)(Status ? DeviceStatusOnline : DeviceStatusOffline);
							return;
						}
					}
				}
			}
			catch (Exception ex)
			{
				WriteTrace(ex, TraceFile, FASTTrace.WriteTraceFile);
			}
		}

		/// <summary>
		/// Update the pause button image
		/// </summary>
		/// <param name="Img"></param>
		private void updatepausebutton(Image Img)
		{
			try
			{
				if (InvokeRequired)
				{
					Invoke(new Action<Image>(updatepausebutton), Img);
					return;
				}
				// Refresh repaints immediately instead of waiting for the next paint message.
				btnPause.BackgroundImage = Img;
				btnPause.Refresh();
			}
			catch (Exception ex)
			{
				WriteTrace(ex, TraceFile, FASTTrace.WriteTraceFile);
			}
		}

		private void updatephd2exposure(bool CanRead)
		{
		}

		/// <summary>
		/// Validate filter mapping
		/// </summary>
		/// <returns></returns>
		private void validatefiltermapping()
		{
			try
			{
				if (!FASTGlobals.FASTSession.NoFilterWheel || FASTGlobals.FASTSession.NoFilterWheel)
				{
					// Column index 5 of dgvSession is cast to a combo box column, so the grid
					// layout must keep the filter column at that position.
					DataGridViewComboBoxColumn cmb = (DataGridViewComboBoxColumn)dgvSession.Columns[5];
					if (dgvSession.Rows.Count != 0)
					{
						// Existing session rows are deleted, after a warning, before the filter
						// choices they were built with are replaced.
						MessageBox.Show("All session data will be deleted", "FAST", MessageBoxButtons.OK, MessageBoxIcon.Warning);
						dgvSession.Rows.Clear();
					}
					// The old filter items are cleared only when the mapping grid has rows. With
					// an empty mapping, the previous items remain.
					if (FASTGlobals.DgvFilterMapping.Rows.Count != 0)
					{
						cmb.Items.Clear();
						cmbOSFilter.Items.Clear();
					}
					foreach (DataGridViewRow row in FASTGlobals.DgvFilterMapping.Rows)
					{
						// The filter name is read from cell 1 of each mapping row. A row whose
						// cell value is null throws, and the exception is traced by the catch.
						cmb.Items.Add(row.Cells[1].Value.ToString());
						cmbOSFilter.Items.Add(row.Cells[1].Value.ToString());
					}
					cmbOSFilter.SelectedIndex = 0;
				}
			}
			catch (Exception ex)
			{
				WriteTrace(ex, TraceFile, FASTTrace.WriteTraceFile);
			}
		}

		/// <summary>
		/// Compute FWHM
		/// </summary>
		/// <param name="ImagePercentage">Image percentage</param>
		/// <param name="Image">Frame</param>
		private void computefwhm(double ImagePercentage, short[][] Image, string ImageName)
		{
			// Measures the mean FWHM of an in-memory frame for the running session. The result is
			// stored in InSessionFWHM and appended to FASTSession.FWHMMeasures under ImageName. On
			// any failure, including three or fewer detected stars, FWHMMeasures holds exactly one
			// entry for ImageName, with FWHM 0, and InSessionFWHM is set to 0.
			try
			{
				//Start the analysis
				writeimageanalysisdata($"> Frame analysis running", false);
				ImageHandler imagehandler = new ImageHandler(Image, ImagePercentage, Network);
				int searchorigin = 5;
				int subimagestep = 5;
				// The search window starts 5 px in from the left and top edges, and its size is
				// reduced by 10 px in each dimension, so a 5 px border on every side is ignored.
				// For example, a 4000×3000 frame is searched over 3990×2990 pixels starting at (5,
				// 5). The debug image is named after _imagepath plus a timestamp, not after
				// ImageName.
				imagehandler.ClusteredPeakDetector(searchorigin,
												  subimagestep,
												  imagehandler.Width - searchorigin * 2,
												  imagehandler.Height - subimagestep * 2,
												  FASTPlateSolve.StarArea,
												  1.5,
												  150,
												  true,
												  FASTPlateSolve.AIOn,
												  $@"{FASTMyDocumentsPath}\FAST\{Path.GetFileNameWithoutExtension(_imagepath)}_{GetTimeStamp()}.tif",
                                                  false,
                                                  16, false, true);
				// At least four stars are needed for a mean that is accepted here.
				if (imagehandler.RestrictedPeaks.Count <= 3)
					throw new Exception("Too few stars in the image");
				string fwhm = Round(imagehandler.MeanFWHM(true), 3).ToString().Replace(",", ".");
				writeimageanalysisdata($"> Frame analysis ended. FWHM: {fwhm}px", false);
				FASTTelegram.FASTTelegramObj.SendMessage($"Frame analysis ended. FWHM: {fwhm}px", TelegramMessagePriority.ALLMESSAGES);
				FWHMMeasuresClass fWHMMeasuresClass = new FWHMMeasuresClass();
				fWHMMeasuresClass.Imagename = ImageName;
				fWHMMeasuresClass.FWHM = Round(imagehandler.MeanFWHM(true), 3);
				InSessionFWHM = fWHMMeasuresClass.FWHM;
				FASTGlobals.FASTSession.FWHMMeasures.Add(fWHMMeasuresClass);
				// The label update is wrapped in a Func so it can be marshalled with Invoke. If
				// formatting fails, the label falls back to "0".
				Func<int> x = () => { try { lblLastFWHMValue.Text = $"{Round(InSessionFWHM, 3).FASTToString()}px"; } catch { lblLastFWHMValue.Text = "0"; } return 0; };
				Invoke(x);
			}
			catch (Exception ex)
			{
				WriteTrace(ex, TraceFile, FASTTrace.WriteTraceFile);
				writeimageanalysisdata($"> Frame analysis failed: {ex.Message}", true);
				// Removes any earlier record for the same image before adding the zero-valued one,
				// so a failed image has a single entry.
				if (FASTGlobals.FASTSession.FWHMMeasures.Exists((f) => f.Imagename == ImageName))
					FASTGlobals.FASTSession.FWHMMeasures = FASTGlobals.FASTSession.FWHMMeasures.Where((f) => f.Imagename != ImageName).ToList();
				FWHMMeasuresClass fWHMMeasuresClass = new FWHMMeasuresClass();
				fWHMMeasuresClass.Imagename = ImageName;
				fWHMMeasuresClass.FWHM = 0;
				InSessionFWHM = 0;
				FASTGlobals.FASTSession.FWHMMeasures.Add(fWHMMeasuresClass);
			}
		}

        /// <summary>
        /// Compute FWHM
        /// </summary>
        private void computefwhm()
        {
            // Analyses the file at _imagepath interactively. It logs the star count, the detection
            // time, FWHM and HFD, and appends the FWHM to _fwhm. Unlike the session overload, a
            // single star is enough here.
            try
            {
				//Load and display the frame
				writeimageanalysisdata($"> Image: \"{Path.GetFileName(_imagepath)}\"", false);

				ImageHandler imagehandler = new ImageHandler(ImageHandler.ReadFIT(_imagepath), Network);

                Stopwatch stopWatch2 = new Stopwatch();
                stopWatch2.Start();
                writeimageanalysisdata($"> Finding stars...", false);
                int searchorigin = 5;
                int subimagestep = 5;
                imagehandler.ClusteredPeakDetector(searchorigin,
                                                  subimagestep,
                                                  imagehandler.Width - searchorigin * 2,
                                                  imagehandler.Height - subimagestep * 2,
                                                  FASTPlateSolve.StarArea,
                                                  1.5,
                                                  150,
                                                  true,
                                                  FASTPlateSolve.AIOn,
                                                  $@"{FASTMyDocumentsPath}\FAST\{Path.GetFileNameWithoutExtension(_imagepath)}_{GetTimeStamp()}.tif",
                                                  false,
                                                  16, false, true);
                if (imagehandler.RestrictedPeaks.Count < 1)
                    throw new Exception("Too few stars in the image");
				
				stopWatch2.Stop();
                // The elapsed time is converted from milliseconds to seconds with two decimal
                // places. For example, 1234 ms is logged as 1.23s.
                writeimageanalysisdata($"Found {imagehandler.RestrictedPeaks.Count()} stars in {Round(stopWatch2.ElapsedMilliseconds / 1000.0, 2).FASTToString()}s", true);

                writeimageanalysisdata($"> FWHM: {Round(imagehandler.MeanFWHM(true), 3).ToString().Replace(",", ".")}px", false);
                writeimageanalysisdata($"> HFD:  {Round(imagehandler.MeanHFD(true), 3).ToString().Replace(",", ".")}px", false);
                FWHMMeasures fwhm = new FWHMMeasures();
                fwhm.Imagename = _imagepath;
                fwhm.FWHM = Round(imagehandler.MeanFWHM(true), 3);
                _fwhm.Add(fwhm);
            }
            catch (Exception ex)
            {
                WriteTrace(ex, TraceFile, FASTTrace.WriteTraceFile);
                writeimageanalysisdata($"Failed --> {ex.Message}", true);
            }
        }

		/// <summary>
		/// Find a guidestar from an image using internal exposure times
		/// </summary>
		/// <returns></returns>
		private bool findPHD2star()
		{
			// Lets FAST choose the PHD2 lock position instead of PHD2, and only when
			// AllowFASTToSelectGuideStar is set. Each of up to MaxFindStarAttempts rounds grabs a
			// guider frame, detects peaks, and picks a star within the MinFlux..MaxFlux limits. A
			// round with no usable star waits 1.5 s and counts as one attempt.
			try
			{
				if (!PHD2.AllowFASTToSelectGuideStar)
					return false;
				int counter = 0;
				while (counter < PHD2.MaxFindStarAttempts)
				{
					Stopwatch stopWatch = new Stopwatch();
					stopWatch.Start();
					//Take the frame
					string image = "";
					// Polls SaveImage once a second until the reply is non-empty and does not
					// contain "json". Doubled backslashes are collapsed so that the reply can be
					// opened as a file path. Each attempt gives up and returns false once more
					// than 300 s have passed, measured from the start of that attempt.
					while (image == "" || image.Contains("json"))
					{
						image = PHD2.PHD2Object.SaveImage();
						image = image.Replace(@"\\", @"\");
						Thread.Sleep(1000);
						if (stopWatch.ElapsedMilliseconds / 1000 > 300)
							return false;
					}
					stopWatch.Stop();

					ImageHandler imagehandler = new ImageHandler(ImageHandler.ReadFIT(image), Network);
					int searchorigin = 5;
					int subimagestep = 5;
					imagehandler.ClusteredPeakDetector(searchorigin,
													  subimagestep,
													  imagehandler.Width - searchorigin * 2,
													  imagehandler.Height - subimagestep * 2,
													  PHD2.StarArea,
													  1.5,
													  150,
													  true,
													  FASTPlateSolve.AIOn,
													  $@"{FASTMyDocumentsPath}\FAST\tmpautoguiding\PHD2GuiderImage_{GetTimeStamp()}.tif",
													  false,
													  16, false, false);
					if (imagehandler.Peaks.Count < 1)
					{
						Thread.Sleep(1500);
						counter++;
						continue;
					}
					double maxflux = PHD2.MaxFlux;
					double minflux = PHD2.MinFlux;
					// ComputePHD2Star returns X, Y and flux. X and Y both equal to -1 means no
					// star met the criteria.
					double[] values = imagehandler.ComputePHD2Star(true, 1.5, maxflux, minflux);
					if (values[0] == -1 && values[1] == -1)
					{
						Thread.Sleep(1500);
						counter++;
						continue;
					}
					//Set the lock position point
					writelog($"> PHD2 Star found: X = {Round(values[0], 2).FASTToString()}, Y = {Round(values[1], 2).FASTToString()}, Flux = {Round(values[2], 0).ToString()}", false, false);
					if (!PHD2.PHD2Object.SetLockPosition(values[0], values[1]))
						return false;
					// The fixed 10 s pause gives PHD2 time to settle on the new lock position
					// before true is returned.
					Thread.Sleep(10000);
					return true;
				}
				return false;
			}
			catch (Exception ex)
			{
				WriteTrace(ex, TraceFile, FASTTrace.WriteTraceFile);
				return false;
			}
		}

		/// <summary>
		/// Find a focus star
		/// </summary>
		/// <returns></returns>
		private bool settingcameraroi()
		{
			// Prepares the autofocus star. It applies the user RoI to whichever camera interface
			// is active and detects a star inside it. It then moves the RoI so that it is centred
			// on that star, and leaves _focusstar holding the star's position within the new RoI.
			// On failure, the message is stored in FASTAutofocus.ErrorMessage for the caller, and
			// false is returned.
			try
            {
                //Set the camera to the userdefined RoI
                writelog($"> Setting the camera to the specified RoI", false, false);

                if (!FASTGlobals.FASTOptics.InterfaceMaximDL)
                {
                    // Values pass through short before being widened to int, so any RoI setting is
                    // truncated to a 16-bit integer.
                    FASTGlobals.Automation.ASCOMCamera.StartX = (int)((short)FASTGlobals.FASTAutofocus.RoIX);
                    FASTGlobals.Automation.ASCOMCamera.StartY = (int)((short)FASTGlobals.FASTAutofocus.RoIY);
                    FASTGlobals.Automation.ASCOMCamera.NumX = (int)((short)FASTGlobals.FASTAutofocus.RoIW);
                    FASTGlobals.Automation.ASCOMCamera.NumY = (int)((short)FASTGlobals.FASTAutofocus.RoIH);
                }
                else
                {
                    FASTGlobals.Automation.Camera.StartX = (short)FASTGlobals.FASTAutofocus.RoIX;
                    FASTGlobals.Automation.Camera.StartY = (short)FASTGlobals.FASTAutofocus.RoIY;
                    FASTGlobals.Automation.Camera.NumX = (short)FASTGlobals.FASTAutofocus.RoIW;
                    FASTGlobals.Automation.Camera.NumY = (short)FASTGlobals.FASTAutofocus.RoIH;
                }
                writelog($"> AI for star detection is {(FASTAutofocus.AIStarDetection ? "on" : "off")}", false, false);
                //Restore standard logic for star peak detection
                FASTAutofocus.NoStarFound = false;
                //Find the star in the RoI
                _focusstar = detectStarClustered(false);
				// The detectors are tried in order: clustered first, then detectStar, then
				// detectStarNew. Each later detector runs only if the previous one set
				// NoStarFound, and that is why the flag is reset before the first call.
				if (FASTAutofocus.NoStarFound)
					_focusstar = detectStar(false);
				if (FASTAutofocus.NoStarFound)
					_focusstar = detectStarNew(false);
                if (_focusstar.X == -1 && _focusstar.Y == -1)
                    throw new Exception("No star(s) found");
                //Star center is relative to the RoI... let's compute a new RoI centered on the focus star.
                //Compute the 'Absolute' center of the focus star
                double newRoIX = _focusstar.X + FASTGlobals.FASTAutofocus.RoIX;
                double newRoIY = _focusstar.Y + FASTGlobals.FASTAutofocus.RoIY;
                _foundstarx = newRoIX;
                _foundstary = newRoIY;
                displaystarlocation();
                //Compute RoI's origin and size
                newRoIX = newRoIX - (FASTGlobals.FASTAutofocus.StarAreaHalfSize + 10) >= 0 ? newRoIX - FASTGlobals.FASTAutofocus.StarAreaHalfSize : 0;
                newRoIY = newRoIY - (FASTGlobals.FASTAutofocus.StarAreaHalfSize + 10) >= 0 ? newRoIY - FASTGlobals.FASTAutofocus.StarAreaHalfSize : 0;
                double newRoIW = newRoIX + 2 * (FASTGlobals.FASTAutofocus.StarAreaHalfSize + 10) < FASTGlobals.FASTOptics.Width ? 2 * FASTGlobals.FASTAutofocus.StarAreaHalfSize : FASTGlobals.FASTOptics.Width - newRoIX;
                double newRoIH = newRoIY + 2 * (FASTGlobals.FASTAutofocus.StarAreaHalfSize + 10) < FASTGlobals.FASTOptics.Height ? 2 * FASTGlobals.FASTAutofocus.StarAreaHalfSize : FASTGlobals.FASTOptics.Height - newRoIY;
                //Set the camera RoI
                FASTGlobals.Automation.SetFullFrame();
                if (!FASTGlobals.FASTOptics.InterfaceMaximDL)
                {
                    FASTGlobals.Automation.ASCOMCamera.StartX = (int)((short)newRoIX);
                    FASTGlobals.Automation.ASCOMCamera.StartY = (int)((short)newRoIY);
                    FASTGlobals.Automation.ASCOMCamera.NumX = (int)((short)newRoIW);
                    FASTGlobals.Automation.ASCOMCamera.NumY = (int)((short)newRoIH);
                    // The subframe size is read back from the camera, so TempRoIW and TempRoIH
                    // hold the values the driver actually accepted.
                    FASTGlobals.FASTAutofocus.TempRoIW = FASTGlobals.Automation.ASCOMCamera.NumX;
                    FASTGlobals.FASTAutofocus.TempRoIH = FASTGlobals.Automation.ASCOMCamera.NumY;
                }
                else
                {
                    FASTGlobals.Automation.Camera.StartX = (short)newRoIX;
                    FASTGlobals.Automation.Camera.StartY = (short)newRoIY;
                    FASTGlobals.Automation.Camera.NumX = (short)newRoIW;
                    FASTGlobals.Automation.Camera.NumY = (short)newRoIH;
                    FASTGlobals.FASTAutofocus.TempRoIW = FASTGlobals.Automation.Camera.NumX;
                    FASTGlobals.FASTAutofocus.TempRoIH = FASTGlobals.Automation.Camera.NumY;
                }
                //Need to reposition the star
                _focusstar.X = (double)(newRoIW / 2);
                _focusstar.Y = (double)(newRoIH / 2);
                writelog($"> RoI starting at ({((int)newRoIX).ToString()}, {((int)newRoIY).ToString()}), w = {((int)newRoIW).ToString()} h = {((int)newRoIH).ToString()}", false, false);
                return true;
            }
            catch (Exception ex)
            {
	            FASTAutofocus.ErrorMessage = ex.Message;
                WriteTrace(ex, TraceFile, FASTTrace.WriteTraceFile);
                return false;
            }
        }

		#endregion
	}
}
