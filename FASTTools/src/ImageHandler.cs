/*
 * Converts camera frames to and from FITS files, collects FITS header keywords into HeaderData
 * lists, and finds star-like peaks in a normalised image. The static methods each handle a whole
 * file on their own. The instance methods share state: ReadAllFITWords opens the file and stores
 * the first HDU header in _header, the Read* keyword methods refresh single ImageHeader entries
 * from that header, and ComputeResolution reads what they stored. ReadAllFITWords must therefore
 * run first. PeakDetector scans OriginalImage, which is read as [row][column] with values from 0
 * to 1, and fills Peaks. DrawPeaks paints RestrictedPeaks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using KDTreeDLL;
using System.IO;
using nom.tam.fits;
using nom.tam.util;
using System.Runtime.InteropServices;
using System.Threading;
using System.Linq;

namespace FASTTools
{
	public partial class Tools
	{
		public partial class PlateSolve
		{
			public partial class ImageHandler
			{
				#region Image processing methods

				/// <summary>
				/// Returns {mean, max, min} over every pixel. If anything throws, all three are
				/// NaN. For an empty array the loops never run, so the result is {0, -1, 999999}.
				/// </summary>
				public static double[] ComputeADU(int[,] ImageArray)
				{
					double[] Stat = { double.NaN, double.NaN, double.NaN};
					try
					{
						double Mean = 0;
						int x = ImageArray.GetLength(0);
						int y = ImageArray.GetLength(1);

						// The product is taken in int and only then widened to double.
						double N = x * y;

						double Max = -1;
						double Min = 999999;

						for (int j = 0; j < y; j++)
							for (int i = 0; i < x; i++)
							{
								// Each pixel is divided by N before it is added, so the running
								// total is the mean once the loop ends.
								Mean += ImageArray[i, j]/N;
								if (ImageArray[i, j] > Max)
									Max = ImageArray[i, j];
								if (ImageArray[i, j] < Min)
									Min = ImageArray[i, j];
							}

						Stat[0] = Mean; Stat[1] = Max; Stat[2] = Min;

						return Stat;
					}
					catch
					{
						return Stat;
					}
				}
				#endregion
				#region Static Write and ReadFIT methods
				/// <summary>
				/// Builds a jagged short array in row-major order ([y][x]) and hands it to
				/// CustomWriteFIT.
				/// </summary>
				public static bool WriteFIT(int[,] ImageArray, string Filename, RightAscensionHHMMSS RightAscension, DeclinationDDMMSS Declination, double Exposure, double Temperature, double ObjectAltitude, double FocalLength, double PixelSizeX, double PixelSizeY, short BinX, short BinY, int Width, int Height, string PierSide, string Filter, double SiteLongitude, double SiteLatitude, string FrameType, short Gain, string CameraModel)
				{
					int x = ImageArray.GetLength(0);
					int y = ImageArray.GetLength(1);

					short[][] ImageArrayShort = new short[y][];

					for (int j = 0; j < y; j++)
					{
						ImageArrayShort[j] = new short[x];
						for (int i = 0; i < x; i++)
						{
							// Moves the unsigned 0..65535 range into the signed short range, so 0
							// becomes -32768 and 65535 becomes 32767.
							short Def = (short)(ImageArray[i, j] - 32768);
							// Swaps the two bytes of each value. For example, pixel 40000 gives
							// Def 7232 (0x1C40), which is stored as 0x401C.
							ImageArrayShort[j][i] = (short)(((Def & 0x00FFL) << 8) | (Def & 0xFF00L) >> 8);
						}
					}

					// Short exposures are written on the calling thread, and the caller gets the
					// writer's result. Longer ones are written on a background thread, and true is
					// returned at once whether or not the write later succeeds. The converted
					// array is newly built, so later changes to ImageArray do not reach the file.
					if (Exposure < 10)
						return CustomWriteFIT(ImageArrayShort, Filename, RightAscension, Declination, Exposure, Temperature, ObjectAltitude, FocalLength, PixelSizeX, PixelSizeY, BinX, BinY, Width, Height, PierSide, Filter, SiteLongitude, SiteLatitude, FrameType, Gain, CameraModel);
					else
					{
						Thread Saving = new Thread(delegate()
						{
							CustomWriteFIT(ImageArrayShort, Filename, RightAscension, Declination, Exposure, Temperature, ObjectAltitude, FocalLength, PixelSizeX, PixelSizeY, BinX, BinY, Width, Height, PierSide, Filter, SiteLongitude, SiteLatitude, FrameType, Gain, CameraModel);
						});
						Saving.Name = "IMAGESAVE";
						Saving.Start();
						return true;
					}
				}

				/// <summary>
				/// Returns the first image HDU as ushort[][] rows. If there is none, it returns a
				/// one-element array holding null.
				/// </summary>
				public static Array[] ReadFIT(string Filename)
				{
					// The raw bytes are read separately because the pixels are copied straight
					// from the file buffer, not from the parsed data.
					byte[] Inbuffer = File.ReadAllBytes(Filename);

					Fits Found = new Fits(Filename);

					BasicHDU Hdu;
					// Reads HDUs until the first image HDU, so the Fits object has them loaded
					// before GetHDU is called below.
					do
					{
						Hdu = Found.ReadHDU();

						if (Hdu.GetType().FullName == "nom.tam.fits.ImageHDU")
						{
							break;
						}
					} while (Hdu != null);

					Array[] Data = new Array[1];

					for (int i = 0; i < Found.NumberOfHDUs; i++)
					{
						Hdu = Found.GetHDU(i);

						Header CurrentHeader = Hdu.Header;

						if (Hdu.GetType().FullName == "nom.tam.fits.ImageHDU")
						{
							ImageHDU Img = (ImageHDU)Hdu;
							// The header size is used as the byte offset of the pixel data from
							// the start of the file.
							long StartPixel = CurrentHeader.Size;

							// Axes[0] rows of Axes[1] pixels. With Axes {1024, 1536}, row J holds
							// 1536 ushorts copied from byte Size + J*3072.
							ushort[][] Image = new ushort[Img.Axes[0]][];
							for (int J = 0; J < Image.Length; J++)
							{
								Image[J] = new ushort[Img.Axes[1]];
								Buffer.BlockCopy(Inbuffer, (int)StartPixel + J * Img.Axes[1] * 2, Image[J], 0, Img.Axes[1] * 2);
							}
							// Swaps the bytes of each 16-bit value. No offset is added back, so
							// the values keep the file's stored encoding.
							for (int J = 0; J < Image.Length; J++)
								for (int K = 0; K < Image[0].Length; K++)
									Image[J][K] = (ushort)(((Image[J][K] & 0xFF) << 8) | ((Image[J][K] & 0xFF00) >> 8));

							return Image;
						}
					}

					return Data;
				}

				/// <summary>
				/// Loads the first HDU's header cards and the first image HDU into an Aladin. That
				/// HDU holds three 8-bit planes, which become a 24-bit bitmap.
				/// </summary>
				public static Aladin ReadColorFITAndReturnBitmap(string Filename)
				{
					byte[] Inbuffer = File.ReadAllBytes(Filename);

					Fits Found = new Fits(Filename);

					BasicHDU Hdu;

					Aladin Img = new Aladin();
					try
					{
						// Reads every HDU. The exception that ends the read is swallowed, and
						// whatever was loaded is kept.
						do
						{
							Hdu = Found.ReadHDU();
						} while (Hdu != null);
					}
					catch { }
					Bitmap Data = null;

					Hdu = Found.GetHDU(0);
					Img.ImageHeader = new List<HeaderData>();
					try
					{
						// NextCard walks the header's cards in order. If a card fails, copying
						// stops there and the cards already added stay.
						for (int J = 0; J < Hdu.Header.NumberOfCards; J++)
						{
							HeaderData ih = new HeaderData();
							HeaderCard hdc;
							hdc = Hdu.Header.NextCard();
							ih.Key = hdc.Key;
							ih.Value = hdc.Value;
							Img.ImageHeader.Add(ih);
						}
					}
					catch { }
                    for (int i = 0; i < Found.NumberOfHDUs; i++)
					{
						Hdu = Found.GetHDU(i);
						Header CurrentHeader = Hdu.Header;
						if (Hdu.GetType().FullName == "nom.tam.fits.ImageHDU")
						{
							ImageHDU ImageHDU = (ImageHDU)Hdu;
							long StartPixel = CurrentHeader.Size;

							// As used here, Axes[0] is the plane count (3), Axes[1] the width and
							// Axes[2] the height.
							byte[] Image = new byte[ImageHDU.Axes[0] * ImageHDU.Axes[1] * ImageHDU.Axes[2]];

							// J runs over every pixel (width*height). Each plane is width*height
							// bytes long, so the three reads take the same pixel from planes 0, 1
							// and 2.
							for (int J = 0; J < Image.Length / ImageHDU.Axes[0]; J++)
							{
								// Format24bppRgb stores pixels as blue, green, red, so plane 0
								// goes to byte 2 (red) and plane 2 to byte 0 (blue).
								Image[J * 3 + 2] = Inbuffer[StartPixel + J];
								Image[J * 3 + 1] = Inbuffer[StartPixel + J + ImageHDU.Axes[1] * ImageHDU.Axes[2]];
								Image[J * 3 + 0] = Inbuffer[StartPixel + J + 2 * ImageHDU.Axes[1] * ImageHDU.Axes[2]];
							}

							Data = new Bitmap(ImageHDU.Axes[1], ImageHDU.Axes[2], PixelFormat.Format24bppRgb);

							BitmapData bmd = Data.LockBits(new Rectangle(0, 0, Data.Width, Data.Height), ImageLockMode.ReadWrite, Data.PixelFormat);
							IntPtr pNative = bmd.Scan0;
							int Stride = bmd.Stride;

							// Copies one row at a time. The bitmap stride can be padded beyond
							// width*3 bytes, so a single block copy would skew the rows.
							for (int J = 0; J < ImageHDU.Axes[2]; J++)
								Marshal.Copy(Image, J * ImageHDU.Axes[1] * ImageHDU.Axes[0], new IntPtr(pNative.ToInt64() + J * Stride), ImageHDU.Axes[0] * ImageHDU.Axes[1]);

							Data.UnlockBits(bmd);

							break;
						}
					}
					Img.SurveyImage = Data;
					return Img;
				}

				/// <summary>
				/// Returns the NAXIS1 and NAXIS2 cards of the first HDU as a two-item list, in that
				/// order.
				/// </summary>
				public static List<HeaderData> ReadImageSize(string Filename)
				{
					List<HeaderData> Header = new List<HeaderData>();

					Fits Found = new Fits(Filename);

					BasicHDU Hdu;
					do
					{
						Hdu = Found.ReadHDU();
						if (Hdu != null)
							Hdu.Info();
					} while (Hdu != null);

					Hdu = Found.GetHDU(0);

					nom.tam.fits.Header H = Hdu.Header;

					HeaderCard Hc = H.FindCard("NAXIS1");
					HeaderData M = new HeaderData();
					M.Key = Hc.Key;
					M.Value = Hc.Value;
					Header.Add(M);

					Hc = H.FindCard("NAXIS2");
					M = new HeaderData();
					M.Key = Hc.Key;
					M.Value = Hc.Value;
					Header.Add(M);

					return Header;
				}

				/// <summary>
				/// ImageHeader is not cleared first. Calling this twice leaves duplicate keys, and
				/// the Single lookups in ComputeResolution then throw.
				/// </summary>
				public void ReadAllFITWords(string Filename)
				{
					fits = new Fits(Filename);

					BasicHDU Hdu;

					Hdu = fits.GetHDU(0);

					_header = Hdu.Header;

					try
					{
						for (int J = 0; J < _header.NumberOfCards; J++)
						{
							HeaderData ih = new HeaderData();
							HeaderCard hdc;
							hdc = _header.NextCard();
							ih.Key = hdc.Key;
							ih.Value = hdc.Value;
							ImageHeader.Add(ih);
						}
					}
					catch { }
				}

				/// <summary>
				/// Each keyword reader first removes any old entry, so every key appears at most
				/// once in ImageHeader. If the card cannot be read, the catch returns false, and
				/// the old entry stays removed.
				/// </summary>
				public bool ReadBinning()
				{
					if (_header == null) return false;

					ImageHeader.RemoveAll((ih) => ih.Key == "XBINNING");
					try
					{
						HeaderCard Hc = _header.FindCard("XBINNING");
						HeaderData M = new HeaderData();
						M.Key = Hc.Key;
						M.Value = Hc.Value;
						ImageHeader.Add(M);
					}
					catch
					{
						return false;
					}
					return true;
				}

                public void ReadRA()
                {
                    if (_header == null) return;

					ImageHeader.RemoveAll((ih) => ih.Key == "OBJCTRA");
					try
                    {
                        HeaderCard Hc = _header.FindCard("OBJCTRA");
                        HeaderData M = new HeaderData();
                        M.Key = Hc.Key;
                        String[] Value = Hc.Value.Split(' ');
                        // Leading zeros are stripped. A field of only zeros ("00") becomes empty,
                        // so it is set back to "0".
                        Value[0] = Value[0].TrimStart('0');
                        if (Value[0] == "")
                            Value[0] = "0";
                        Value[1] = Value[1].TrimStart('0');
                        if (Value[1] == "")
                            Value[1] = "0";
                        Value[2] = Value[2].TrimStart('0');
                        if (Value[2] == "")
                            Value[2] = "0";

                        string DecimalSeparator = Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                        string OtherSeparator = (DecimalSeparator == ",") ? "." : ",";
                        Value[0] = Value[0].Replace(OtherSeparator, DecimalSeparator);
                        Value[1] = Value[1].Replace(OtherSeparator, DecimalSeparator);
                        Value[2] = Value[2].Replace(OtherSeparator, DecimalSeparator);
                        // Convert.ToInt16 rounds the seconds to the nearest whole number. For
                        // example, "05 34 31.94" gives 5, 34 and 32.
                        RightAscensionHHMMSS RA = new RightAscensionHHMMSS(Convert.ToInt16(Value[0]), Convert.ToInt16(Value[1]), Convert.ToInt16(Convert.ToDouble(Value[2])));

                        M.Value = RA.ToDouble().ToString();
                        ImageHeader.Add(M);
                    }
                    catch (Exception)
                    {
                    }
                }

                public void ReadDEC()
                {
                    if (_header == null) return;
					ImageHeader.RemoveAll((ih) => ih.Key == "OBJCTDEC");
					try
                    {
                        HeaderCard Hc = _header.FindCard("OBJCTDEC");
                        HeaderData M = new HeaderData();
                        M.Key = Hc.Key;

                        String[] Value = Hc.Value.Split(' ');
                        Value[0] = Value[0].TrimStart('0');
                        if (Value[0] == "")
                            Value[0] = "0";
                        Value[1] = Value[1].TrimStart('0');
                        if (Value[1] == "")
                            Value[1] = "0";
                        Value[2] = Value[2].TrimStart('0');
                        if (Value[2] == "")
                            Value[2] = "0";

                        string DecimalSeparator = Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                        string OtherSeparator = (DecimalSeparator == ",") ? "." : ",";
                        Value[0] = Value[0].Replace(OtherSeparator, DecimalSeparator);
                        Value[1] = Value[1].Replace(OtherSeparator, DecimalSeparator);
                        Value[2] = Value[2].Replace(OtherSeparator, DecimalSeparator);
                        DeclinationDDMMSS DEC = new DeclinationDDMMSS(Convert.ToInt16(Value[0]), Convert.ToInt16(Value[1]), Convert.ToInt16(Convert.ToDouble(Value[2])));

                        M.Value = DEC.ToDouble().ToString();
                        ImageHeader.Add(M);
                    }
                    catch
                    {
                    }
                }

                /// <summary>
                /// Both entries are removed first. If NAXIS1 is read but NAXIS2 fails, NAXIS1 stays
                /// added and the method still returns false.
                /// </summary>
                public bool ReadImageSize()
                {
                    if (_header == null) return false;

					ImageHeader.RemoveAll((ih) => (ih.Key == "NAXIS1" || ih.Key == "NAXIS2"));
					try
					{
						HeaderCard Hc = _header.FindCard("NAXIS1");
						HeaderData M = new HeaderData();
						M.Key = Hc.Key;
						M.Value = Hc.Value;
						ImageHeader.Add(M);

						Hc = _header.FindCard("NAXIS2");
						M = new HeaderData();
						M.Key = Hc.Key;
						M.Value = Hc.Value;
						ImageHeader.Add(M);
					}
					catch
					{
						return false;
					}
					return true;
				}

				public bool ReadPixelSize()
				{
					if (_header == null) return false;

					ImageHeader.RemoveAll((ih) => ih.Key == "XPIXSZ");
					try
					{
						HeaderCard Hc = _header.FindCard("XPIXSZ");
						HeaderData M = new HeaderData();
						M.Key = Hc.Key;
						M.Value = Hc.Value;
						ImageHeader.Add(M);
					}
					catch
					{
						return false;
					}

					return true;

				}

				public bool ReadFocalLength()
				{
					if (_header == null) return false;
					ImageHeader.RemoveAll((ih) => ih.Key == "FOCALLEN");
					try
					{
						HeaderCard Hc = _header.FindCard("FOCALLEN");
						HeaderData M = new HeaderData();
						M.Key = Hc.Key;
						M.Value = Hc.Value;
						ImageHeader.Add(M);
					}
					catch
					{
						return false;
					}

					return true;
				}

				public bool ReadPixelScale()
				{
					if (_header == null) return false;
					ImageHeader.RemoveAll((ih) => ih.Key == "PIXSCALE");
					try
					{
						HeaderCard Hc = _header.FindCard("PIXSCALE");
						HeaderData M = new HeaderData();
						M.Key = Hc.Key;
						M.Value = Hc.Value;
						ImageHeader.Add(M);
					}
					catch
					{
						return false;
					}

					return true;
				}

				/// <summary>
				/// Keeps characters 0-3, 5-6 and 8-9, so a "YYYY-MM-DD..." value is stored as
				/// "YYYYMMDD". A value shorter than 10 characters throws, and the method returns
				/// false.
				/// </summary>
				public bool ReadDateObs()
				{
					if (_header == null) return false;
					ImageHeader.RemoveAll((ih) => ih.Key == "DATE-OBS");

					try
					{
						HeaderCard Hc = _header.FindCard("DATE-OBS");
						HeaderData M = new HeaderData();
						M.Key = Hc.Key;
						M.Value = Hc.Value.Substring(0, 4) + Hc.Value.Substring(5, 2) + Hc.Value.Substring(8, 2);
						ImageHeader.Add(M);
					}
					catch
					{
						return false;
					}

					return true;
				}
				#endregion

				/// <summary>
				/// Returns RESFACTOR * XPIXSZ / FOCALLEN. For example, 3.8 and 1000 give
				/// RESFACTOR*0.0038. If either entry is missing, duplicated or unparseable, it
				/// falls back to PIXSCALE. That fallback itself throws if PIXSCALE is absent.
				/// </summary>
				public double ComputeResolution()
				{
					string DecimalSeparator = Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;
					string OtherSeparator = (DecimalSeparator == ",") ? "." : ",";
					 
					double XPX, FOCL, Value;
					try
					{
						XPX = Convert.ToDouble(ImageHeader.Single((ih) => ih.Key == "XPIXSZ").Value.Replace(OtherSeparator, DecimalSeparator));
						FOCL = Convert.ToDouble(ImageHeader.Single((ih) => ih.Key == "FOCALLEN").Value.Replace(OtherSeparator, DecimalSeparator));
						Value = RESFACTOR * XPX / FOCL;
					}
					catch
					{
						Value = Convert.ToDouble(ImageHeader.Single((ih) => ih.Key == "PIXSCALE").Value.Replace(OtherSeparator, DecimalSeparator));
					}
					return Value;
				}

				/// <summary>
				/// The same bitmap object is drawn on, kept in SolvingImage and then saved as TIFF.
				/// The caller's Image is therefore changed as well.
				/// </summary>
				public void DrawPeaks(Bitmap Image, string Path)
				{
					Graphics g = Graphics.FromImage(Image);
					Pen yellow = new Pen(Color.Yellow, 2);
					foreach (ImagePixel P in RestrictedPeaks)
					{
						Image.SetPixel((int)P.X, (int)P.Y, Color.Red);
						g.DrawEllipse(yellow, P.StarArea);
					}

					SolvingImage = Image;

					string temp = Path;
					Image.Save(temp, ImageFormat.Tiff);
				}

				public double ReadPixel(double X, double Y)
				{
					// The row is Y and the column is X. Both are truncated toward zero.
					return OriginalImage[(int)Y][(int)X];
				}

				/// <summary>
				/// Peaks is not cleared here. Peaks from earlier calls remain, and they also block
				/// new ones within MinDistance.
				/// </summary>
				public void PeakDetector(int KernelW, int KernelH, int KernelMaxW, int KernelMaxH, double Cutoff, double MinDistance, int StartX, int StartY, int Width, int Height)
				{
					kdTreePeaks = new KDTree(2);
					_hashpeakindexing.Clear();

					// Bin index = value*65535, so OriginalImage values must lie between 0 and 1.
					double[] histogram = new double[65536];
					for (int j = 0; j < OriginalImage[0].Length; j++)
						for (int i = 0; i < OriginalImage.Length; i++)
						histogram[(int)(OriginalImage[i][j] * 65535)]++;

					double pixnum = OriginalImage[0].Length * OriginalImage.Length;

					// Turns the counts into a cumulative fraction of pixels at or below each
					// level.
					histogram[0] = histogram[0] / pixnum;
					for (int J = 1; J < histogram.Length; J++)
						histogram[J] = histogram[J - 1] + (histogram[J] / pixnum);

					// Picks the first level whose cumulative fraction exceeds Cutoff. With Cutoff
					// 0.99, only roughly the brightest 1% of pixels pass. If no bin exceeds
					// Cutoff, FindIndex gives -1, the level is negative and every pixel passes.
					double CutoffLevel = Convert.ToDouble(histogram.ToList().FindIndex((h) => h > Cutoff)) / 65535;

					try
					{
						// Keeps a KernelMaxW/KernelMaxH margin inside the search region, so the
						// outer box stays inside that region.
						for (int X = StartX + KernelMaxW; X < StartX + Width - KernelMaxW; X++) //scanning cycle
						{
							for (int Y = StartY + KernelMaxH; Y < StartY + Height - KernelMaxH; Y++)
							{
								bool flag = false;
								if (OriginalImage[Y][X] < CutoffLevel) //if pixel is below detection threshold jump to next
									continue;

								double KernelMean = 0;
								double KernelCount = 0;

								// The kernel is half-open: 2*KernelW by 2*KernelH pixels starting
								// at X-KernelW and Y-KernelH. The break leaves only the inner
								// loop. The flag discards the candidate after both loops finish.
								for (int i = X - KernelW; i < X + KernelW; i++) //read the pixels from Kernel and make the average value and test threshold limits
								{
									for (int j = Y - KernelH; j < Y + KernelH; j++)
									{
										if (OriginalImage[j][i] < CutoffLevel)
										{
											flag = true;
											break;
										}
										KernelMean += OriginalImage[j][i];
										KernelCount++;
									}
								}

								KernelMean /= KernelCount;

								if (flag)
									continue;

								double AboveThresholdPixel = 0; //initialize total pixel number and threshold pixel number from perimeter
								double TotalPixel = 0;

								int StartXK = (X - KernelMaxW) < 0 ? 0 : X - KernelMaxW; //Outer Kernel limits
								int EndXK = (X + KernelMaxW) > OriginalImage[0].Length - 1 ? OriginalImage[0].Length - 1 : X + KernelMaxW;
								int StartYK = (Y - KernelMaxH) < 0 ? 0 : Y - KernelMaxH;
								int EndYK = (Y + KernelMaxH) > OriginalImage.Length - 1 ? OriginalImage.Length - 1 : Y + KernelMaxH;

								// The ring samples the rows one inside the clamped box's top and
								// bottom, then its left and right columns. With KernelMaxW =
								// KernelMaxH = 5 and no clamping, TotalPixel is 22 + 18 = 40, so
								// more than 8 bright samples reject the candidate.
								for (int i = StartXK; i <= EndXK; i++)
								{
									if (OriginalImage[StartYK + 1][i] >= CutoffLevel)
									AboveThresholdPixel++;
									if (OriginalImage[EndYK - 1][i] >= CutoffLevel)
									AboveThresholdPixel++;
									TotalPixel += 2;
								}

								for (int i = StartYK + 1; i <= EndYK - 1; i++)
								{
									if (OriginalImage[i][StartXK] >= CutoffLevel)
									AboveThresholdPixel++;
									if (OriginalImage[i][EndXK] >= CutoffLevel)
									AboveThresholdPixel++;
									TotalPixel += 2;
								}

								if (AboveThresholdPixel / TotalPixel > 0.2) //if the Kernel has too many bright pixels around jump on
									continue;

								if (!flag)
								{
									ImagePixel im = new ImagePixel();
									im.X = (double)X;
									im.Y = (double)Y;
									im.KernelCount = KernelCount;
									im.KernelMean = KernelMean;

									bool f = false;
									// The scan runs by X and then Y, so the first qualifying pixel
									// in scan order claims its neighbourhood, not the brightest
									// one.
									for (int r = 0; r < Peaks.Count; r++)
										if (distance(im, Peaks[r]) < MinDistance)
										{
											f = true;
											break;
										}
									if (f) continue;

									im.Value = OriginalImage[Y][X];
									im.DistanceFromOrigin = Math.Sqrt(im.X * im.X + im.Y * im.Y);
									Peaks.Add(im);
								}
							}
						}
					}
					catch (Exception)
					{
						// If anything throws during the scan, the peaks added so far stay, and the
						// filtering below is skipped.
						return;
					}

					// Filters every entry in Peaks, including entries kept from earlier calls.
					List<ImagePixel> NoHotPixList = new List<ImagePixel>();
					foreach (var item in Peaks)
					{
						double KernelMean = 0;
						double KernelCount = 0;
						int StartXK = (item.X - KernelMaxW) < 0 ? 0 : (int)item.X - KernelMaxW;
						int EndXK = (item.X + KernelMaxW) > OriginalImage[0].Length - 1 ? OriginalImage[0].Length - 1 : (int)item.X + KernelMaxW;
						int StartYK = (item.Y - KernelMaxH) < 0 ? 0 : (int)item.Y - KernelMaxH;
						int EndYK = (item.Y + KernelMaxH) > OriginalImage.Length - 1 ? OriginalImage.Length - 1 : (int)item.Y + KernelMaxH;

						for (int i = StartXK; i <= EndXK; i++)
							for (int j = StartYK; j <= EndYK; j++)
							{
								KernelMean += OriginalImage[j][i];
								KernelCount++;
							}

						// Subtracts the inner kernel's total from the outer box sum, leaving the
						// mean of the surrounding pixels.
						KernelMean -= item.KernelMean * item.KernelCount;
						KernelMean /= KernelCount - item.KernelCount;
						// Collects a peak when its surroundings are at least as bright, or within
						// 30% of its kernel mean. For example, kernel 0.5 with surround 0.4 gives
						// 0.2 < 0.3 and is collected. Surround 0.3 gives 0.4 and is kept.
						if (Math.Abs(KernelMean - item.KernelMean) / Math.Max(KernelMean, item.KernelMean) < 0.3 || KernelMean >= item.KernelMean)
							NoHotPixList.Add(item);
					}
					// Except removes the collected entries from Peaks.
					Peaks = Peaks.Except(NoHotPixList).ToList();
				}
			}
		}
	}
}
