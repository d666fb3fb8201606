/*
 * Static helpers cover program updates, trace logging, timestamps, free disk space, sound and a
 * check on executable headers; instance helpers cover astronomy math such as sexagesimal
 * conversion, Julian dates, sidereal time, altitude, transit timing, angular separation,
 * coordinate transforms and image resampling. The astronomy methods build on one another:
 * ConvertToJD feeds LST, whose result feeds ObjectAltitude inside ComputeAltitudes and
 * ComputeAltitude, and TimeToTransit drives the pier-side check. Angles are mostly in degrees,
 * with hours used where sidereal time and right ascension go into ObjectAltitude. Many methods
 * catch every exception and return a sentinel such as false, -1, 0 or null instead of throwing.
 */
using MathNet.Numerics.LinearAlgebra;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Media;
using System.Net;
using System.Text;
using System.Threading;

namespace FASTTools
{
    public partial class Tools
    {

        /// <summary>
        /// Page that GetUpdates reads and searches for the setup archive link; it is taken from
        /// application settings when present.
        /// </summary>
        private static readonly string FASTURLADDRESS = System.Configuration.ConfigurationManager.AppSettings["FASTUpdateUrl"] ?? "https://www.updates.example/";
        /// <summary>
        /// Format string for GetMoonPosition: {0} and {1} take the start and stop times of the
        /// requested ephemeris window.
        /// </summary>
        private static readonly string JPLHORIZON = "https://ssd.jpl.nasa.gov/api/horizons.api?format=text&COMMAND='301'&OBJ_DATA='YES'&MAKE_EPHEM='YES'&EPHEM_TYPE='OBSERVER'&CENTER='500@399'&START_TIME='{0}'&STOP_TIME='{1}'&STEP_SIZE='1%20d'&QUANTITIES='1'";
        /// <summary>
        /// Chunk size in bytes for copying the downloaded setup file to disk.
        /// </summary>
        private static readonly int BUFFER_SIZE = 10000;

        #region "Public methods"


        /// <summary>
        /// Returns true only after the whole setup archive has been written to FilePath; any
        /// failure, including a non-OK status, a missing link or a network or file error, ends in
        /// the catch and returns false.
        /// </summary>
        public static bool GetUpdates(string FilePath, string Version)
        {
            try
            {
                // The first request only fetches the page text; the archive itself is downloaded
                // by the second request further down.
                HttpWebRequest myReq = (HttpWebRequest)WebRequest.Create(FASTURLADDRESS);
                HttpWebResponse myResp = (HttpWebResponse)myReq.GetResponse();
                if (myResp.StatusCode == HttpStatusCode.OK)
                {
                    Stream myStream = myResp.GetResponseStream();
                    StreamReader myStreamReader;
                    // Uses the encoding the server declares, falling back to the reader's default
                    // when no character set is sent.
                    if (string.IsNullOrWhiteSpace(myResp.CharacterSet))
                        myStreamReader = new StreamReader(myStream);
                    else
                        myStreamReader = new StreamReader(myStream, Encoding.GetEncoding(myResp.CharacterSet));

                    string responseString = myStreamReader.ReadToEnd();
                    myResp.Close();
                    myStreamReader.Close();

                    // The page must name the archive for this exact Version, or the method gives
                    // up before touching FilePath.
                    if (!responseString.Contains(string.Format("FASTSetup{0}.rar", Version)))
                        throw new Exception("Setup file not found at FAST Web site");

                    string downloadURL;

                    int setupFilePosition = responseString.IndexOf(string.Format("FASTSetup{0}.rar", Version));
                    bool wordFound = false;
                    // Walks forward through every "http" in the page and keeps the last one that
                    // starts before the archive name, so the URL begins at the link nearest the
                    // file name; with no "http" at all the later Substring gets a negative start,
                    // throws and the method returns false.
                    int lastKnownPosition = responseString.IndexOf("http");
                    while (!wordFound)
                    {
                        lastKnownPosition++;

                        int nextOccourencePosition = responseString.IndexOf("http", lastKnownPosition);

                        if (nextOccourencePosition == -1 || nextOccourencePosition > setupFilePosition)
                            wordFound = true;
                        else
                            lastKnownPosition = nextOccourencePosition;
                    }

                    // Takes from that "http" through the end of the archive name. Example: "http"
                    // at 10 and 40, name at 60 with length 16: the loop stops with
                    // lastKnownPosition 41, so Substring(40, 60 + 16 - 41 + 1 = 36) covers
                    // characters 40 to 75.
                    downloadURL = responseString.Substring(lastKnownPosition - 1, setupFilePosition + string.Format("FASTSetup{0}.rar", Version).Length - lastKnownPosition + 1);

                    // Deletes any earlier download first, because OpenOrCreate alone would leave
                    // stale bytes past the end of a shorter new file.
                    if (File.Exists(string.Format("{0}", FilePath)))
                        File.Delete(string.Format("{0}", FilePath));

                    FileStream fs = new FileStream(FilePath, FileMode.OpenOrCreate, FileAccess.Write);

                    // These ServicePointManager settings are process-wide, so they also apply to
                    // every later web request in the program, not just this download.
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                    ServicePointManager.MaxServicePointIdleTime = -1;
                    ServicePointManager.Expect100Continue = false;

                    HttpWebRequest req = (HttpWebRequest)WebRequest.Create(downloadURL);
                    // -1 means no timeout, so a stalled connection blocks here until the server
                    // closes it.
                    req.Timeout = -1;
                    req.ReadWriteTimeout = -1;
                    req.Method = "GET";
                    req.PreAuthenticate = true;
                    req.UseDefaultCredentials = true;
                    // HTTP/1.0 without keep-alive and a single connection make the download use
                    // one plain, non-persistent connection.
                    req.ProtocolVersion = HttpVersion.Version10;
                    req.KeepAlive = false;
                    req.ServicePoint.MaxIdleTime = -1;
                    req.ServicePoint.ConnectionLeaseTimeout = -1;
                    req.ServicePoint.Expect100Continue = false;
                    req.ServicePoint.ConnectionLimit = 1;
                    // Method is either "GET" or "POST".
                    req.Method = "GET";
                    req.PreAuthenticate = true;
                    req.UseDefaultCredentials = true;
                    req.ProtocolVersion = HttpVersion.Version10;                                   

                    using (HttpWebResponse response = (HttpWebResponse)req.GetResponse())
                    {
                        using (var receiveStream = response.GetResponseStream())
                        {
                            // Read timeout in milliseconds, thirty minutes, per Read call on the
                            // response stream.
                            receiveStream.ReadTimeout = 1800000;
                            byte[] buffer = new byte[BUFFER_SIZE];
                            int read;
                            do
                            {
                                // Copies chunk by chunk until Read returns 0; the final
                                // zero-length Write is harmless.
                                read = receiveStream.Read(buffer, 0, BUFFER_SIZE);
                                fs.Write(buffer, 0, read);
                            }
                            while (read > 0);
                            receiveStream.Close();
                        }
                        response.Close();
                    }

                    fs.Close();

                    return true;
                }
                else
                    throw new Exception("FAST Web site unavailable");
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Appends one line with the time, line number, message and method of Ex to Filename, doing
        /// nothing when WriteTraceFile is false; errors from building the stack trace are
        /// swallowed.
        /// </summary>
        public static void WriteTrace(Exception Ex, string Filename, bool WriteTraceFile)
        {
            try
            {
                if (!WriteTraceFile)
                    return;

                // Passing true asks for file and line information, which is only present when
                // symbol files are available; otherwise the line reads 0.
                StackTrace st = new StackTrace(Ex, true);

                // Get the top stack frame
                StackFrame frame = st.GetFrame(st.FrameCount - 1);

                // Get the line number from the stack frame
                int line = frame.GetFileLineNumber();

                if (!File.Exists(Filename))
                    File.Create(Filename).Close();

                // Retries every half second with no limit while the append throws, for example
                // while another writer holds the file; the wait also happens before the first
                // attempt.
                bool written = false;

                while (!written)
                {
                    System.Threading.Thread.Sleep(500);

                    try
                    {
                        File.AppendAllText(Filename, string.Format("{0} > Exception caught at line {1}: \"{2}\". Method \"{3}\"" + Environment.NewLine, DateTime.Now, line, Ex.Message, frame.GetMethod()));
                        written = true;
                    }
                    catch (Exception) { }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Digits ordered from year down to second, so the strings sort in time order and suit file
        /// names.
        /// </summary>
        public static string GetTimeStamp()
        {
            return DateTime.Now.ToString("yyyyMMdd_HHmmss"); ;
        }

        public static string GetTimeStampUpToMinutes()
        {
            return DateTime.Now.ToString("yyyyMMdd_HHmm"); ;
        }

        /// <summary>
        /// Returns free bytes on the drive that holds the given path, or -1 when no ready drive
        /// matches or anything throws.
        /// </summary>
        public static long GetDriveFreeSpace(string Drive)
        {
            try
            {
                // Reduces a full path to its root, such as "C:\", which is the form DriveInfo.Name
                // uses; a relative path gives an empty root, matches no drive and yields -1.
                Drive = Path.GetPathRoot(Drive);

                foreach (DriveInfo d in DriveInfo.GetDrives())
                {
                    if (d.IsReady && d.Name == Drive)
                        return d.TotalFreeSpace;
                }
                return -1;
            }
            catch
            {
                return -1;
            }
        }   

        /// <summary>
        /// Plays Sound on a new thread only when CanPlay is set, so the caller never waits; a
        /// failure to start the thread is ignored.
        /// </summary>
        public static void PlaySound(SoundPlayer Sound, bool CanPlay)
        {
            if (CanPlay)
            {
                try
                {
                    Thread thread = new Thread(() => playSoundThread(Sound));
                    thread.Start();
                }
                catch { }
            }
        }

        /// <summary>
        /// Opens the file only for the header check and closes it afterwards; errors opening or
        /// reading the file propagate to the caller.
        /// </summary>
        public static bool IsLargeAware(string file)
        {
            using (FileStream fs = File.OpenRead(file))
            {
                return isLargeAware(fs);
            }
        }

        /// <summary>
        /// Converts right ascension in degrees to hours, minutes and seconds at 15 degrees per
        /// hour. Example: 187.5 gives 12.5 h, so HH 12, MM 30, SS 0. NaN returns the object without
        /// its fields set.
        /// </summary>
        public RightAscensionHHMMSS ConvertRAToHHMMSS(double RA)
        {
            RightAscensionHHMMSS HHMMSS = new RightAscensionHHMMSS();

            if (!double.IsNaN(RA))
            {
                HHMMSS.HH = Convert.ToInt16(Math.Floor(RA / 15));
                HHMMSS.MM = Convert.ToInt16(Math.Floor((RA / 15 - HHMMSS.HH) * 60));
                HHMMSS.SS = (((RA / 15 - HHMMSS.HH) * 60) - HHMMSS.MM) * 60;
            }
            return HHMMSS;
        }

        /// <summary>
        /// Same sexagesimal split as ConvertRAToHHMMSS but without dividing by 15, so the input is
        /// already in the target unit. Example: 12.75 gives 12, 45, 0.
        /// </summary>
        public RightAscensionHHMMSS ConvertRAToDDMMSS(double RA)
        {
            RightAscensionHHMMSS HHMMSS = new RightAscensionHHMMSS();

            if (!double.IsNaN(RA))
            {
                HHMMSS.HH = Convert.ToInt16(Math.Floor(RA));
                HHMMSS.MM = Convert.ToInt16(Math.Floor((RA - HHMMSS.HH) * 60));
                HHMMSS.SS = (((RA - HHMMSS.HH) * 60) - HHMMSS.MM) * 60;
            }
            return HHMMSS;
        }

        /// <summary>
        /// Splits the absolute value and reapplies the sign at the end, so -12.5 gives DD -12, MM
        /// 30, SS 0 and Sign -1. Sign is kept separately because values between -1 and 0 end with
        /// DD 0.
        /// </summary>
        public DeclinationDDMMSS ConvertDECToDDMMSS(double dec)
        {
            DeclinationDDMMSS DMS = new DeclinationDDMMSS();

            double sign = 1;
            if (dec < 0)
            {
                sign = -1;
                dec = dec * sign;
            }
            DMS.DD = Convert.ToInt16(Math.Floor(dec));
            DMS.MM = Convert.ToInt16(Math.Floor((dec - DMS.DD) * 60));
            // Seconds are rounded to whole numbers here, unlike the right ascension conversions,
            // which keep the fraction.
            DMS.SS = Math.Round(((((dec - DMS.DD) * 60) - DMS.MM) * 60));
            DMS.DD = Convert.ToInt16(sign * Math.Floor(dec));
            DMS.Sign = Convert.ToInt16(sign);
            return DMS;
        }

        public double DegToRad(double deg)
        {
            return deg * Math.PI / 180;
        }

        public double RadToDeg(double rad)
        {
            return rad * 180 / Math.PI;
        }

        /// <summary>
        /// Returns the Julian day for a calendar date and time of day. Example: 2000-01-01 12:00:00
        /// becomes year 1999, month 13; B 19, C -13, D 730134, E 428, so A is 2451544.5 and the
        /// half day added makes 2451545.0.
        /// </summary>
        public double ConvertToJD(int year, int month, int day, int hours, int minutes, int seconds)
        {
            // January and February are counted as months 13 and 14 of the previous year so that
            // the 30.6001 month term stays regular.
            if (month == 1 || month == 2)
            {
                year -= 1;
                month += 12;
            }

            double A;
            double B = 0;
            double C = 0;

            // B and C stay zero only when year, month and day are all below these values; every
            // other date gets the century correction C = 2 - B + B/4.
            if (year < 1582 && month < 10 && day < 15)
            {
                B = 0;
                C = 0;
            }
            else
            {
                B = Math.Truncate((double)(year / 100.0));
                C = 2 - B + Math.Truncate((double)(B / 4.0));
            }

            double D = Math.Truncate((double)(365.25 * year));
            double E = Math.Truncate((double)(30.6001 * (month + 1)));
            A = C + D + E + day + 1720994.5;

            // Adds the time of day as a fraction of the 86400 seconds in a day.
            A += (Convert.ToDouble(hours) * 3600 + Convert.ToDouble(minutes) * 60 + Convert.ToDouble(seconds)) / 86400;

            return A;
        }

        /// <summary>
        /// Reads CurrentCulture on a separate thread after clearing the calling thread's cached
        /// culture data, then returns that culture.
        /// </summary>
        public CultureInfo GetRegionalSettings()
        {
            Thread.CurrentThread.CurrentCulture.ClearCachedData();

            Thread t = new Thread(s => ((State)s).Result = Thread.CurrentThread.CurrentCulture);
            State state = new State();
            t.Start(state);
            // Join waits until the worker has stored its culture in state.Result, so the read
            // below sees the value.
            t.Join();
            CultureInfo result = state.Result;

            return result;
        }

        /// <summary>
        /// Sin and Cos take degrees, and the other astronomy helpers here pass degrees to them.
        /// </summary>
        public double Cos(double DegAngle)
        {
            return Math.Cos(DegAngle * Math.PI / 180);
        }

        public double Sin(double DegAngle)
        {
            return Math.Sin(DegAngle * Math.PI / 180);
        }

        /// <summary>
        /// Returns the great-circle separation in arcseconds for two points given in degrees, using
        /// the spherical law of cosines.
        /// </summary>
        public double ArcsecAngularSeparation(double RA1, double DEC1, double RA2, double DEC2)
        {
            // Takes the shorter way round the circle in right ascension. Example: 350 and 10 give
            // min 10 + 10 = 20 and max 340, so deltaRA is 20.
            double min = Math.Min(RA1, RA2) + (360 - Math.Max(RA1, RA2));
            double max = Math.Abs(RA1 - RA2);

            double deltaRA = max > min ? min : max;

            return 3600 * RadToDeg(Math.Acos(Sin(DEC1) * Sin(DEC2) + Cos(DEC1) * Cos(DEC2) * Cos(Math.Abs(deltaRA))));
        }

        /// <summary>
        /// Inverts the separation formula for two points at the same declination, returning the
        /// right ascension difference in degrees that gives the requested separation.
        /// </summary>
        public double ReverseAngularSeparation(double DEC, double DegreeAngularSeparation)
        {
            // sepang = acos[ (cos(Ra) – sin(Dec) sin(Dec)) / (cos(Dec) cos(Dec)) ] 
            double cosRa = Cos(DegreeAngularSeparation);
            double sinDec = Sin(DEC);
            double cosDec = Cos(DEC);

            return RadToDeg(Math.Acos((cosRa - sinDec * sinDec) / (cosDec * cosDec)));
        }

        /// <summary>
        /// Unlike Atan2 below, negates Y first, so angles run the other way round; both map the
        /// result into 0 to 360 degrees.
        /// </summary>
        public double Atan(double Y, double X)
        {
            double result = (RadToDeg(Math.Atan2(-1 * Y, X)));

            if (result < 0)
                result = 360 + result;
            return result;
        }

        public double Atan2(double Y, double X)
        {
            double result = (RadToDeg(Math.Atan2(Y, X)));

            // Moves negative angles into 0 to 360. Example: Y -1, X 0 gives -90, returned as 270.
            if (result < 0)
                result = 360 + result;
            return result;
        }

        public double Distance(double X1, double Y1, double X2, double Y2)
        {
            return Math.Sqrt((X1 - X2) * (X1 - X2) + (Y1 - Y2) * (Y1 - Y2));
        }

        /// <summary>
        /// Mixes four values into one hash with the 17 and 23 multipliers; unchecked lets the
        /// multiplications wrap on overflow instead of throwing.
        /// </summary>
        public int Hash4(double A, double B, double C, double D)
        {
            unchecked
            {
                int hash = 17;
                hash = hash * 23 + A.GetHashCode();
                hash = hash * 23 + B.GetHashCode();
                hash = hash * 23 + C.GetHashCode();
                hash = hash * 23 + D.GetHashCode();
                return hash;
            }
        }

        /// <summary>
        /// Array must be sorted ascending; returns the index of Value when found, otherwise the
        /// index where the narrowing stops, which is 0 for values below the first element. An empty
        /// array throws on the first read.
        /// </summary>
        public int BinarySearch(int Value, int[] Array)
        {
            int I = 0, J = Array.Length - 1, M = 0;

            // interval searching
            do
            {
                M = (I + J) / 2;
                int TmpValue = Array[M];

                if (Value < TmpValue)
                    J = M;
                else
                    I = M;

            } while (!(I == J || I == J - 1));

            if (I + 1 < Array.Length)
                if (Array[I + 1] == Value)
                    return I + 1;
                else
                    return I;
            else
                return I;
        }

        /// <summary>
        /// Halves both dimensions by averaging each 2x2 block of short values; an odd last row or
        /// column is dropped, since sizes come from integer division and the width from the first
        /// row.
        /// </summary>
        public Array[] Resample(Array[] InputArray)
        {
            int NumberOfColumns = InputArray[0].Length / 2;
            int NumberOfRows = (InputArray.Length) / 2;

            Array[] OutputArray = new Array[NumberOfRows];

            for (int i = 0; i < OutputArray.Length; i++)
            {
                // Each input row must really be a short[], or the cast throws.
                short[] CacheArray1 = (short[])InputArray[2 * i];
                short[] CacheArray2 = (short[])InputArray[2 * i + 1];

                OutputArray[i] = Array.CreateInstance(typeof(short), NumberOfColumns);

                for (int j = 0; j < OutputArray[i].Length; j++)
                {
                    // Sums in int so four short values cannot overflow; the division truncates
                    // toward zero, so 10, 11, 12 and 13 give 46 / 4 = 11.
                    int ArithmeticMean = Convert.ToInt32(CacheArray1[2 * j]) + Convert.ToInt32(CacheArray1[2 * j + 1]) + Convert.ToInt32(CacheArray2[2 * j]) + Convert.ToInt32(CacheArray2[2 * j + 1]);
                    ArithmeticMean = ArithmeticMean / 4;
                    OutputArray[i].SetValue((short)ArithmeticMean, j);
                }
            }
            return OutputArray;
        }

        /// <summary>
        /// Maps right ascension and declination in degrees plus radius Ro to X, Y, Z; sin(DEC + 90)
        /// equals cos(DEC) and cos(DEC + 90) equals -sin(DEC), so positive declinations give
        /// negative Z.
        /// </summary>
        public RectangularCoordinates FromPolarToCartesian(PolarCoordinates PointPC)
        {
            RectangularCoordinates PointRC = new RectangularCoordinates();

            PointRC.X = PointPC.Ro * Sin(PointPC.DEC + 90) * Cos(PointPC.RA);
            PointRC.Y = PointPC.Ro * Sin(PointPC.DEC + 90) * Sin(PointPC.RA);
            PointRC.Z = PointPC.Ro * Cos(PointPC.DEC + 90);

            return PointRC;
        }

        /// <summary>
        /// Inverse of FromPolarToCartesian: acos(Z / Ro) - 90 undoes the DEC + 90 shift and the
        /// sign of Z, and RA comes back in 0 to 360. A point at the origin divides by zero and
        /// yields NaN angles.
        /// </summary>
        public PolarCoordinates FromCartesianToPolar(RectangularCoordinates PointRC)
        {
            PolarCoordinates PointPC = new PolarCoordinates();
            double Ro = Math.Sqrt(PointRC.X * PointRC.X + PointRC.Y * PointRC.Y + PointRC.Z * PointRC.Z);

            PointPC.DEC = RadToDeg(Math.Acos(PointRC.Z / Ro)) - 90;
            PointPC.RA = Atan2(PointRC.Y, PointRC.X);
            PointPC.Ro = Ro;

            return PointPC;
        }

        /// <summary>
        /// Uses only X and Y and leaves DEC unset; RA comes from Atan2 in degrees, with 360 added
        /// when Y is negative and X is nonzero, so a point with X 0 and Y negative keeps -90.
        /// </summary>
        public PolarCoordinates FromCartesianToPolar2D(RectangularCoordinates PointRC)
        {
            PolarCoordinates PointPC = new PolarCoordinates();

            double raCachePD = 0;

            raCachePD = (RadToDeg(Math.Atan2(PointRC.Y, PointRC.X)));

            PointPC.RA = raCachePD;

            if (PointRC.X < 0 && PointRC.Y < 0)
                PointPC.RA = raCachePD + 360;

            if (PointRC.Y < 0 && PointRC.X > 0)
                PointPC.RA = raCachePD + 360;

            PointPC.Ro = Math.Sqrt(Math.Pow(PointRC.X, 2) + Math.Pow(PointRC.Y, 2));

            return PointPC;
        }

        /// <summary>
        /// Builds rotations about X, Y and Z from angles in degrees and combines them as Rz·Ry·Rx.
        /// </summary>
        public RectangularCoordinates PolarRotation(RectangularCoordinates PointRC, double XAxisTeta, double YAxisTeta, double ZAxisTeta)
        {
            RectangularCoordinates RotatedPointRC = new RectangularCoordinates();

            Matrix<double> Rx = Matrix<double>.Build.Dense(3, 3);
            Matrix<double> Ry = Matrix<double>.Build.Dense(3, 3);
            Matrix<double> Rz = Matrix<double>.Build.Dense(3, 3);

            Matrix<double> pr = Matrix<double>.Build.Dense(3, 3);

            Rx.SetRow(0, Vector<double>.Build.Dense(new double[] { 1, 0, 0 }));
            Rx.SetRow(1, Vector<double>.Build.Dense(new double[] { 0, Cos(XAxisTeta), -Sin(XAxisTeta) }));
            Rx.SetRow(2, Vector<double>.Build.Dense(new double[] { 0, Sin(XAxisTeta), Cos(XAxisTeta) }));

            Ry.SetRow(0, Vector<double>.Build.Dense(new double[] { Cos(YAxisTeta), 0, Sin(YAxisTeta) }));
            Ry.SetRow(1, Vector<double>.Build.Dense(new double[] { 0, 1, 0 }));
            Ry.SetRow(2, Vector<double>.Build.Dense(new double[] { -Sin(YAxisTeta), 0, Cos(YAxisTeta) }));

            Rz.SetRow(0, Vector<double>.Build.Dense(new double[] { Cos(ZAxisTeta), -Sin(ZAxisTeta), 0 }));
            Rz.SetRow(1, Vector<double>.Build.Dense(new double[] { Sin(ZAxisTeta), Cos(ZAxisTeta), 0 }));
            Rz.SetRow(2, Vector<double>.Build.Dense(new double[] { 0, 0, 1 }));

            pr = Rz.Multiply(Ry).Multiply(Rx);

            Vector<double> Y = Vector<double>.Build.Dense(3);
            Vector<double> pp = Vector<double>.Build.Dense(3);
            pp.SetValues(new[] { PointRC.X, PointRC.Y, PointRC.Z });

            // Solve finds Y with pr·Y = pp, so the point is rotated by the inverse of the combined
            // matrix, that is, turned the opposite way.
            Y = pr.Solve(pp);

            RotatedPointRC.X = Y[0];
            RotatedPointRC.Y = Y[1];
            RotatedPointRC.Z = Y[2];

            return RotatedPointRC;
        }

        /// <summary>
        /// Turns a window of ImageArray, indexed [row][column], into a grayscale bitmap whose pixel
        /// (0,0) is (StartX, StartY); a window outside the array makes the method return null.
        /// </summary>
        public Bitmap FromFitToBitmap(double[][] ImageArray, int StartX, int StartY, int Width, int Height, bool Inverted)
        {
            try
            {
                Bitmap PreviewBitmap = new Bitmap(Width, Height);

                for (int i = StartY; i < StartY + Height; i++)
                {
                    for (int ii = StartX; ii < StartX + Width; ii++)
                    {
                        // Values are treated as 0 to 1 and scaled to 0 to 255; values above 1 are
                        // clamped, but values below 0 make FromArgb throw and the method return
                        // null.
                        double Color = (ImageArray[i][ii]) * 255;
                        Color = Color > 255 ? 255 : Color;
                        // Inversion is applied after clamping, so 1.0 maps to black when Inverted
                        // is set.
                        Color = Inverted ? 255 - Color : Color;
                        PreviewBitmap.SetPixel(ii - StartX, i - StartY, System.Drawing.Color.FromArgb((int)Color, (int)Color, (int)Color));
                    }
                }

                return PreviewBitmap;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Computes altitude in degrees from LST and RA in hours, declination and latitude in
        /// degrees; 15 * (LST - RA) is the hour angle in degrees.
        /// </summary>
        public double ObjectAltitude(double LST, double RA, double DEC, double Latitude, double Longitude)
        {
            try
            {
                //sen(A) = sen(L)sen(d) + cos(L)cos(d)cos(15(s-a)) 

                return RadToDeg(Math.Asin(Sin(Latitude) * Sin(DEC) + Cos(Latitude) * Cos(DEC) * Cos(15 * (LST - RA))));
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Returns local sidereal time as hours, minutes and seconds for a local clock time,
        /// longitude in degrees and UTCDiff in whole hours.
        /// </summary>
        public RightAscensionHHMMSS LST(int Year, Int32 Month, Int32 Day, int Hours, int Minutes, int Seconds, double Longitude, bool Daylightsaving, int UTCDiff)
        {
            RightAscensionHHMMSS SiderealTime = new RightAscensionHHMMSS();

            // Daylight saving adds one hour to the UTC offset when longitude is nonzero on either
            // side.
            if (Daylightsaving && Longitude < 0)
                UTCDiff++;

            if (Daylightsaving && Longitude > 0)
                UTCDiff++;

            DateTime DateTimeUTC = new DateTime(Year, Month, Day, Hours, Minutes, Seconds);
            // Subtracting the offset turns local clock time into UTC.
            DateTimeUTC = DateTimeUTC.Add(new TimeSpan(-UTCDiff, 0, 0));
            
            double JulianDayUTC = ConvertToJD(DateTimeUTC.Year, DateTimeUTC.Month, DateTimeUTC.Day, DateTimeUTC.Hour, DateTimeUTC.Minute, DateTimeUTC.Second);
            // T counts Julian centuries from the reference instant, whose Julian day ConvertToJD
            // gives as 2451545.0.
            double T = (JulianDayUTC - ConvertToJD(2000, 1, 1, 12, 0, 0)) / 36525;//J2000.0 January 1.5 2000

            // Mean sidereal time in degrees at the given UTC instant, from a polynomial in days
            // and centuries since that reference.
            double SiderealTimeUTC = 280.46061837 + 360.98564736629 * (JulianDayUTC - 2451545.0) + 0.000387933 * T * T - T * T * T / 38710000.0;
            // Adding the longitude gives local sidereal time in degrees.
            double SiderealTimeUTCLocal = SiderealTimeUTC + Longitude;
            // Removes whole turns when the value is above 360. Example: 725 becomes 725 - 2 * 360
            // = 5.
            if (SiderealTimeUTCLocal > 360)
                SiderealTimeUTCLocal -= Math.Truncate(SiderealTimeUTCLocal / 360) * 360;

            SiderealTime = ConvertRAToHHMMSS(SiderealTimeUTCLocal);

            return SiderealTime;
        }

        /// <summary>
        /// Shifts both angles so LST is zero, which keeps the hour angle; returns false when the
        /// angular distance from the meridian is below MinAltitude or the object is below the
        /// horizon.
        /// </summary>
        public bool CheckLimits(double LSTDeg, double RADeg, double DEC, double MinAltitude, double Latitude, double Longititude)
        {
            double BaseTime = LSTDeg;
            double LST = LSTDeg - BaseTime;
            double RA = RADeg - BaseTime;
            // Wraps the shifted RA into 0 to 360. Example: LST 350, RA 20 gives -330, then 30.
            RA = RA < 0 ? 360 + RA : RA;

            // With LST now zero this is min(RA, 360 - RA): 30 in the example above.
            double AR = Math.Min(Math.Abs(LST - RA), Math.Abs(360 - RA));

            if (AR < MinAltitude)
                return false;
            else if (ObjectAltitude(LST / 15, RA / 15, DEC, Latitude, Longititude) < 0)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Compares altitude now with altitude one degree of sidereal time later, wrapping past
        /// 360; true when altitude grows.
        /// </summary>
        public bool CheckIfRising(double LST, double RA, double DEC, double Latitude, double Longitude)
        {
            double Altitude = ObjectAltitude(LST / 15, RA / 15, DEC, Latitude, Longitude);
            double FutureAltitude = ObjectAltitude(LST + 1 > 360 ? (LST + 1 - 360) / 15 : (LST + 1) / 15, RA / 15, DEC, Latitude, Longitude);

            if (FutureAltitude > Altitude)
                return true;
            else
                return false;
        }

        /// <summary>
        /// True when RA lies in the 179.99 degree span that ends at LST, wrapping below zero.
        /// Example: LST 100 gives part 280.01, so RA above 280.01 or below 100 counts.
        /// </summary>
        public bool CheckIfFlipped(double LSTDeg, double RADeg)
        {
            if (LSTDeg - 179.99 < 0)
            {
                double part = 360 + (LSTDeg - 179.99);

                if ((RADeg > part || RADeg < LSTDeg))
                    return true;
                else
                    return false;
            }
            else
            {
                if ((RADeg > LSTDeg - 179.99 && RADeg < LSTDeg))
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Hours since RA passed LST when RA is outside the 179.99 degree span ahead of LST,
        /// otherwise 0, at 15 degrees per hour.
        /// </summary>
        public double TimeFromTransit(double LSTDeg, double RADeg)
        {
            if (LSTDeg + 179.99 > 360)
            {
                double part = LSTDeg + 179.99 - 360;

                // LST near 360: the span ahead wraps past zero. Example: LST 300 gives part
                // 119.99; RA 250 lies outside it, so the result is 50 / 15 = 3.33 hours.
                if (!(RADeg > LSTDeg || RADeg < part))
                {
                    double r = Math.Abs(LSTDeg - RADeg);
                    return r / 15;
                }
                return 0;
            }
            else
            {
                if (!(RADeg > LSTDeg && RADeg < LSTDeg + 179.99))
                {
                    // Example: LST 100, RA 50 lies outside (100, 279.99), so r is min(50, 570) =
                    // 50 and 3.33 hours are returned.
                    double r = Math.Min(Math.Abs(LSTDeg - RADeg), Math.Abs(360 - RADeg + (360 - LSTDeg)));
                    return r / 15;
                }
                return 0;
            }
        }

        /// <summary>
        /// Hours until RA reaches LST when RA lies within the 179.99 degrees ahead of LST,
        /// otherwise 0.
        /// </summary>
        public double TimeToTransit(double LSTDeg, double RADeg)
        {
            if (LSTDeg + 179.99 > 360)
            {
                double part = LSTDeg + 179.99 - 360;

                if (RADeg > LSTDeg || RADeg < part)
                {
                    // Takes the shorter distance across the wrap. Example: LST 300, RA 10: 10 <
                    // 119.99, so r is min(290, 70) = 70 and 4.67 hours are returned.
                    double r = Math.Min(Math.Abs(LSTDeg - RADeg), Math.Abs(RADeg + (360 - LSTDeg)));
                    return r / 15;
                }
                return 0;
            }
            else
            {
                if (RADeg > LSTDeg && RADeg < LSTDeg + 179.99)
                    return Math.Abs(LSTDeg - RADeg) / 15;
                else
                    return 0;
            }
        }

        /// <summary>
        /// Hours from Date until RA transits, measured from local sidereal time at midnight of
        /// Date's day; 0 when that transit is at or before Date.
        /// </summary>
        public double TimeToTransit2(double RADeg, DateTime Date, double SiteLongitude, bool DayLightSaving, int UTCDiff)
        {
            double LSTDeg = LST(Date.Year, Date.Month, Date.Day, 0, 0, 0, SiteLongitude, DayLightSaving, UTCDiff).ToDouble();
            double DeltaDeg = 0;

            // Counts forward from LST to RA. Example: LST 100, RA 130 gives 30 degrees, so transit
            // at 02:00, and a Date at 01:00 returns 1 hour.
            if (RADeg > LSTDeg)
                DeltaDeg = RADeg - LSTDeg;
            else
                DeltaDeg = 360 - LSTDeg + RADeg;

            DateTime Transit = new DateTime(Date.Year, Date.Month, Date.Day, 0, 0, 0);
            Transit = Transit.AddHours(DeltaDeg / 15);

            if (Transit > Date)
                return (Transit - Date).TotalMinutes / 60;
            else
                return 0;
        }

        /// <summary>
        /// Returns {x, y} where two lines y = slope * x + intercept meet. Example: slopes 2 and 1,
        /// intercepts 0 and 3 give x 3, y 6. Equal slopes give an infinite or NaN x.
        /// </summary>
        public double[] ComputeLineIntersection(double Slope1, double Intercept1, double Slope2, double Intercept2)
        {
            double[] Intercept = new double[2];

            Intercept[0] = double.NaN;//Intercept x
            Intercept[1] = double.NaN;//Intercept y

            try
            {
                Intercept[0] = (Intercept2 - Intercept1) / (Slope1 - Slope2);
                Intercept[1] = Intercept[0] * Slope1 + Intercept1;
            }
            catch
            {
            }
            return Intercept;
        }

        /// <summary>
        /// Adds the seconds, including any fraction, to the UTC epoch and returns local time.
        /// </summary>
        public DateTime UnixTimeStampToDateTime(double unixTimeStamp)
        {
            // Unix timestamp is seconds past epoch
            DateTime dtDateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
            dtDateTime = dtDateTime.AddSeconds(unixTimeStamp).ToLocalTime();
            return dtDateTime;
        }

        /// <summary>
        /// Samples a target's altitude across one day every Gap hours; each point is {local hour,
        /// altitude in degrees, LST in degrees}. Gap must be positive for the loop to end; any
        /// exception returns null.
        /// </summary>
        public List<double[]> ComputeAltitudes(DateTime Date, double Gap, double SiteLongitude, double SiteLatitude, double RATarget, double DECTarget)
        {
            try
            {
                List<double[]> Points = new List<double[]>();

                DateTime Temp = Date;

                for (double i = 0; i <= 24; i += Gap)
                {
                    double[] Point = new double[3];

                    // Hour 24 would overflow the DateTime hour, so it is sampled as 23.99, which
                    // also ends the loop on the next step.
                    if (i == 24)
                        i = 23.99;

                    // Splits the fractional hour into H, M and S. Example: 1.75 gives 1, 45, 0.
                    int H = (int)Math.Floor(i);
                    int M = (int)Math.Floor((i - H) * 60);
                    int S = (int)(((i - H) * 60 - M) * 60);

                    Point[0] = i;
                    // The offset comes from the local time zone at that clock time, truncated to
                    // whole hours; daylight saving is passed as false because that offset already
                    // includes it.
                    double LSTDeg = LST(Temp.Year, Temp.Month, Temp.Day, H, M, S, SiteLongitude, false, (int)((TimeZoneInfo.Local.GetUtcOffset(new DateTime(Temp.Year, Temp.Month, Temp.Day, H, M, S)).TotalMinutes) / 60)).ToDouble();
                    Point[1] = ObjectAltitude(LSTDeg / 15, RATarget / 15, DECTarget, SiteLatitude, SiteLongitude);
                    Point[2] = LSTDeg;

                    Points.Add(Point);
                }

                return Points;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Single-instant form of ComputeAltitudes; returns 0 on any exception, which is also a
        /// valid altitude.
        /// </summary>
        public double ComputeAltitude(DateTime Date, double Gap, double SiteLongitude, double SiteLatitude, double RATarget, double DECTarget)
        {
            try
            {
                // Unlike ComputeAltitudes, the UTC offset here is taken at the current moment
                // rather than at Date.
                double LSTDeg = LST(Date.Year, Date.Month, Date.Day, Date.Hour, Date.Minute, Date.Second, SiteLongitude, false, (int)((TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow).TotalMinutes) / 60)).ToDouble();

                return ObjectAltitude(LSTDeg / 15, RATarget / 15, DECTarget, SiteLatitude, SiteLongitude);
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// SideralTime is in hours and is turned into degrees; both objects count as on the same
        /// side when TimeToTransit is zero for both or nonzero for both.
        /// </summary>
        public bool FocusAndTargetOnTheSamePierSide(double SideralTime, double RATarget, double RAFocus)
        {
            double MinimumTimeT = TimeToTransit(SideralTime * 15, RATarget);
            double MinimumTimeF = TimeToTransit(SideralTime * 15, RAFocus);

            if ((MinimumTimeT == 0 && MinimumTimeF == 0) || (MinimumTimeT != 0 && MinimumTimeF != 0))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Queries the ephemeris service for a five-minute window starting now in UTC and returns
        /// the whitespace-separated fields of the first data row, or null on any failure.
        /// </summary>
        public string[] GetMoonPosition()
        {
            string[] Position;
            try
            {
                // Times are written as year-month-day hour:minute with zero padding, the form the
                // query string takes.
                string Start = DateTime.UtcNow.Year.ToString() + "-" + DateTime.UtcNow.Month.ToString("00") + "-" + DateTime.UtcNow.Day.ToString("00") + " " + DateTime.UtcNow.Hour.ToString("00") + ":" + DateTime.UtcNow.Minute.ToString("00");
                DateTime Stop = DateTime.UtcNow.AddMinutes(5);
                string Finish = Stop.Year.ToString() + "-" + Stop.Month.ToString("00") + "-" + Stop.Day.ToString("00") + " " + Stop.Hour.ToString("00") + ":" + Stop.Minute.ToString("00");

                string URL = string.Format(JPLHORIZON, Start, Finish);

                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(URL);
                request.Timeout = -1;
                request.ReadWriteTimeout = -1;
                request.Method = "GET";
                request.PreAuthenticate = true;
                request.UseDefaultCredentials = true;
                request.ProtocolVersion = HttpVersion.Version10;
                request.KeepAlive = false;

                request.ServicePoint.MaxIdleTime = -1;
                request.ServicePoint.ConnectionLeaseTimeout = -1;
                request.ServicePoint.Expect100Continue = false;
                request.ServicePoint.ConnectionLimit = 1;

                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    using (StreamReader sr = new StreamReader(response.GetResponseStream()))
                    {
                        string result = sr.ReadToEnd();
                        response.Close();

                        // Finds the line that is exactly "$$SOE", takes the line after it, drops
                        // its first 23 characters and keeps the nonempty space-separated pieces.
                        Position = result.Split('\n')[(result.Split('\n').ToList().IndexOf("$$SOE")) + 1].Substring(23).Split(' ').ToList().Where(x => x != string.Empty).ToArray();
                    }
                }
            }
            catch
            {
                return null;
            }
            return Position;
        }

        #endregion

        #region "Private methods"

        /// <summary>
        /// Runs on the thread started by PlaySound.
        /// </summary>
        private static void playSoundThread(SoundPlayer Sound)
        {
            Sound.Play();
        }

        /// <summary>
        /// Reads the PE header and returns whether the 0x20 Characteristics flag, large address
        /// awareness, is set; a file too short for these reads throws.
        /// </summary>
        private static bool isLargeAware(Stream stream)
        {
            // The reader is not disposed, so the stream stays open for its owner to close.
            BinaryReader reader = new BinaryReader(stream);

            // "MZ" signature
            if (reader.ReadInt16() != 0x5A4D)
                return false;

            // The DOS header stores the PE header's file offset at 0x3C.
            reader.BaseStream.Position = 0x3C;
            int peHeaderOffset = reader.ReadInt32();
            reader.BaseStream.Position = peHeaderOffset;

            // "PE\0\0" signature
            if (reader.ReadInt32() != 0x4550)
                return false;

            // Characteristics field of the file header
            reader.BaseStream.Position += 0x12;
            // 0x12 skips Machine, NumberOfSections, TimeDateStamp, PointerToSymbolTable,
            // NumberOfSymbols and SizeOfOptionalHeader, 2+2+4+4+4+2 bytes, to reach
            // Characteristics.
            return (reader.ReadInt16() & 0x20) == 0x20;
        }

        #endregion

        public partial class WCS
        {
            /// <summary>
            /// Degrees-to-radians factor and 2π.
            /// </summary>
            private const double D2R = 0.01745329252;
            private const double TWOPI = 6.28318530717959;

            /// <summary>
            /// Public copies of the inputs and derived values, set by either ComputeParameteres
            /// overload.
            /// </summary>
            public double cd11;
            public double cd12;
            public double cd21;
            public double cd22;
            public double phia;
            public double phib;
            public double rot;
            public double xinc;
            public double xrpix;
            public double xrval;
            public double yinc;
            public double yrpix;
            public double yrval;
            public double Pole;
            public string ctype1;

            /// <summary>
            /// Derives scale xinc/yinc and rotation rot in degrees from a CD matrix. Example: cd11
            /// -0.001, cd22 0.001, others 0: phia π, phib 0, one half turn makes both π, xinc
            /// 0.001, yinc -0.001, rot 180; the sign step then gives xinc -0.001, yinc 0.001, rot
            /// 0.
            /// </summary>
            public void ComputeParameteres(double CD11, double CD12, double CD21, double CD22, double XRPIX, double YRPIX, double XRVAL, double YRVAL)
            {
                // The pole value takes the sign of the reference value YRVAL.
                Pole = YRVAL < 0 ? -89.99999 : 89.99999;
                cd11 = CD11;
                cd12 = CD12;
                cd21 = CD21;
                cd22 = CD22;
                xrpix = XRPIX;
                yrpix = YRPIX;
                xrval = XRVAL;
                yrval = YRVAL;
                ctype1 = "'TAN";

                // phia and phib are two estimates of the rotation, one from each column of the
                // matrix; they agree for a pure rotation and scale.
                phia = Math.Atan2(cd21, cd11);
                phib = Math.Atan2(-cd12, cd22);
                double minPhi = Math.Min(phia, phib);
                phib = Math.Max(phia, phib);
                phia = minPhi;
                // Adds half turns until the two angles agree: one for a mirrored CD matrix, where
                // they differ by 180°, two where they straddle the ±180° seam.
                while (phib - phia > Math.PI / 2)
                    phia += Math.PI;
                // The mean of the two agreeing estimates is the rotation used below.
                phia = (phia + phib) / 2;

                // Dividing by cos(rotation) recovers the scales from the diagonal; a rotation near
                // 90 degrees makes this divide by almost zero.
                xinc = cd11 / Math.Cos(phia);
                yinc = cd22 / Math.Cos(phia);
                rot = phia * 180 / Math.PI;

                // Keeps yinc positive by flipping both scales and turning the rotation by 180
                // degrees, which describes the same transform.
                if (yinc < 0)
                {
                    xinc = -xinc;
                    yinc = -yinc;
                    rot -= 180;
                }
            }

            /// <summary>
            /// Same rotation derivation as the other overload, but the scales come straight from
            /// CDELT1 and CDELT2 instead of the matrix diagonal.
            /// </summary>
            public void ComputeParameteres(double CD11, double CD12, double CD21, double CD22, double XRPIX, double YRPIX, double XRVAL, double YRVAL, double CDELT1, double CDELT2)
            {
                Pole = YRVAL < 0 ? -89.99999 : 89.99999;
                cd11 = CD11;
                cd12 = CD12;
                cd21 = CD21;
                cd22 = CD22;
                xrpix = XRPIX;
                yrpix = YRPIX;
                xrval = XRVAL;
                yrval = YRVAL;
                ctype1 = "'TAN";

                phia = Math.Atan2(cd21, cd11);
                phib = Math.Atan2(-cd12, cd22);
                double minPhi = Math.Min(phia, phib);
                phib = Math.Max(phia, phib);
                phia = minPhi;
                // Adds half turns until the two angles agree: one for a mirrored CD matrix, where
                // they differ by 180°, two where they straddle the ±180° seam.
                while (phib - phia > Math.PI / 2)
                    phia += Math.PI;
                phia = (phia + phib) / 2;

                // Only rot comes from the matrix here, so the CD values and CDELT values must
                // describe the same scale.
                xinc = CDELT1;
                yinc = CDELT2;
                rot = phia * 180 / Math.PI;

                // Same normalization as the other overload: yinc ends nonnegative, with xinc and
                // rot adjusted to match.
                if (yinc < 0)
                {
                    xinc = -xinc;
                    yinc = -yinc;
                    rot -= 180;
                }
            }
        }
    }
}
