/*
 * Fits curves to measured points, looks up an object's sky coordinates, downloads a survey image
 * with its header values, picks a guide star, captures a window, and defines the coordinate holder
 * types they exchange. QuadraticRegression and NthOrderPolyRegression solve for their coefficients
 * inside the constructor, so every query method works on an already fitted curve.
 * SimpleLinearRegression reads _x, _y and Slope, which are declared elsewhere in the class, and
 * intercept() needs Slope set before it runs. SIMBAD and MosaicBuilder both change process-wide
 * ServicePointManager settings before each request. They report results through public fields
 * (RATarget/DECTarget, or the image, the WCS values and the Error/DataRead flags) rather than
 * through return values.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using MathNet.Numerics;
using MathNet.Numerics.LinearAlgebra;
using Recognition.NeuralNet;
namespace FASTTools
{
    public partial class Tools
    {
        public partial class SimpleLinearRegression
        {
            /// <summary>
            /// Adds up the products of _x and _y, then subtracts n times the product of the means
            /// of the x and y arguments. When the arguments are _x and _y this is the sum of
            /// co-deviations. For example, _x={1,2,3} and _y={2,4,6} give 28 - 2*4*3 = 4. It
            /// returns 0 when either array is null, the lengths differ or they are empty.
            /// </summary>
            double correlation(double[] x, double[] y)
            {
                var retVal = 0.0;
                if (_x != null && _y != null && _x.Length == _y.Length && _x.Length > 0)
                {
                    for (var i = 0; i < _x.Length; i++)
                        retVal += _x[i] * _y[i];
                    var xAvg = average(x);
                    var yAvg = average(y);
                    retVal -= xAvg * yAvg * _x.Length;
                }
                return retVal;
            }


            /// <summary>
            /// Returns the arithmetic mean, or 0 for a null or empty array, so callers can't tell
            /// an empty input from a true zero mean.
            /// </summary>
            double average(double[] values)
            {
                double retval = 0;
                if (values != null && values.Length != 0)
                {
                    for (int i = 0; i < values.Length; i++)
                        retval += values[i];

                    retval /= values.Length;
                }

                return retval;
            }




            /// <summary>
            /// Places the line through the point of means using the current Slope, so Slope must be
            /// set first. Intercept is left unchanged when the arrays are null, empty or of
            /// different lengths.
            /// </summary>
            void intercept()
            {
                if (_x != null && _y != null && _x.Length == _y.Length && _x.Length > 0)
                {
                    var xAvg = average(_x);
                    var yAvg = average(_y);
                    Intercept = yAvg - Slope * xAvg;
                }
            }




            public double ComputeFunction(double X)
            {
                return Slope * X + Intercept;
            }

            /// <summary>
            /// Solves Slope1*x + Intercept1 = Slope2*x + Intercept2 and returns {x, y}. For
            /// example, slopes 2 and -1 with intercepts 1 and 4 give x = 3/3 = 1 and y = 3. With
            /// equal slopes the double division gives an infinity or NaN rather than an exception.
            /// </summary>
            public static double[] ComputeLineIntersection(double Slope1, double Intercept1, double Slope2, double Intercept2)
            {
                var Intersection = new double[2];
                Intersection[0] = double.NaN;
                Intersection[1] = double.NaN;
                try
                {
                    Intersection[0] = (Intercept2 - Intercept1) / (Slope1 - Slope2);
                    Intersection[1] = Intersection[0] * Slope1 + Intercept1;
                }
                catch
                {
                }

                return Intersection;
            }
        }

        /// <summary>
        /// Fits y = A*x^2 + B*x + C to the point set in the constructor and offers the vertex,
        /// evaluation, inversion and intersection with a line.
        /// </summary>
        public class QuadraticRegression
        {
            readonly double[] _x;
            readonly double[] _y;
            public double QuadraticCoefficient;
            public double LinearCoefficient;
            public double ConstantCoefficient;
            public double ExtraCoefficient;
            public double A => QuadraticCoefficient; public double B => LinearCoefficient; public double C => ConstantCoefficient;

            public QuadraticRegression(double[] X, double[] Y)
            {
                _x = X;
                _y = Y;
                computeregression();
            }

            /// <summary>
            /// Returns the x of the parabola's vertex, -B/(2A). For example, A=1 and B=-4 give 2.
            /// It returns 0 when A is exactly 0, because then there is no vertex.
            /// </summary>
            public double XMin
            {
                get
                {
                    if (QuadraticCoefficient != 0)
                        return -LinearCoefficient / (2 * QuadraticCoefficient);

                    return 0;
                }
            }

            public double ComputeFunction(double X)
            {
                return QuadraticCoefficient * X * X + LinearCoefficient * X + ConstantCoefficient;
            }

            /// <summary>
            /// Intersects the parabola with the line y = Slope*x + Intercept by solving A*x^2 +
            /// (B-Slope)*x + (C-Intercept) = 0. It evaluates the line at both roots and returns the
            /// mean of the two y values.
            /// </summary>
            public double ComputeNearFocusHFD(double Slope, double Intercept)
            {
                var retval = new double[2];

                var a = QuadraticCoefficient;
                // Subtracting the line from the parabola gives the coefficients of the difference.
                // For example, A=1, B=0, C=0 with Slope 1 and Intercept 2 give x^2 - x - 2 = 0,
                // with roots -1 and 2.
                var b = LinearCoefficient - Slope;
                var c = ConstantCoefficient - Intercept;

                try
                {
                    retval[0] = Slope * ((-b - Math.Sqrt(b * b - 4.0 * a * c)) / (2.0 * a)) + Intercept;
                    retval[1] = Slope * ((-b + Math.Sqrt(b * b - 4.0 * a * c)) / (2.0 * a)) + Intercept;

                    // Continuing the example, the line values at the two roots are 1 and 4, so the
                    // result is 2.5. If the discriminant is negative, Math.Sqrt yields NaN and the
                    // result is NaN.
                    return (retval[1] + retval[0]) / 2.0;
                }
                catch
                {
                    retval[0] = double.NaN;
                    retval[1] = double.NaN;
                    return double.NaN;
                }
            }


            /// <summary>
            /// Solves A*x^2 + B*x + C = Y for x and returns both roots rounded to integers, with
            /// the minus-root first. For example, A=1, B=0, C=0 and Y=9 give {-3, 3}.
            /// </summary>
            public int[] ComputeInverse(double Y)
            {
                var sol = new int[2];
                try
                {
                    var rootdelta = new double[2];
                    rootdelta[0] = (-LinearCoefficient - Math.Sqrt(LinearCoefficient * LinearCoefficient - 4.0 * QuadraticCoefficient * (ConstantCoefficient - Y))) / (2.0 * QuadraticCoefficient);
                    rootdelta[1] = (-LinearCoefficient + Math.Sqrt(LinearCoefficient * LinearCoefficient - 4.0 * QuadraticCoefficient * (ConstantCoefficient - Y))) / (2.0 * QuadraticCoefficient);
                    // Convert.ToInt32 rounds to the nearest integer, with halves going to the even
                    // one. It throws OverflowException for NaN, so a Y below the vertex value
                    // lands in the catch and returns {-1, -1}.
                    sol[0] = Convert.ToInt32(rootdelta[0]);
                    sol[1] = Convert.ToInt32(rootdelta[1]);
                }
                catch
                {
                    sol[0] = -1;
                    sol[1] = -1;
                }

                return sol;
            }

            /// <summary>
            /// Builds one row [1, x, x^2] per point, so solution[0] is the constant term and
            /// solution[2] the x^2 term. At least three distinct x values are needed for a
            /// determined fit.
            /// </summary>
            void computeregression()
            {
                Matrix<double> M = Matrix<double>.Build.Dense(_x.Length, 3);
                Vector<double> b = Vector<double>.Build.Dense(_y.Length);
                Vector<double> solution = Vector<double>.Build.Dense(3);
                b.SetValues(_y);
                for (int i = 0; i < _x.Length; i++)
                    M.SetRow(i, Vector<double>.Build.Dense(new[] { 1.0, _x[i], _x[i] * _x[i] }));
                // With more than three points the system is tall, and MathNet solves it in the
                // least-squares sense through a QR decomposition.
                solution = M.Solve(b);
                QuadraticCoefficient = solution[2];
                LinearCoefficient = solution[1];
                ConstantCoefficient = solution[0];
            }
        }

        /// <summary>
        /// Fits a polynomial of the given order in (x - mean of X) by the normal equations, then
        /// finds its minimum and the x values on each side of it that reach a given y.
        /// </summary>
        public class NthOrderPolyRegression
        {
            readonly int _order;
            readonly double[] _x;
            readonly double[] _y;
            readonly double _x0;
            public double[] Parameters;

            public NthOrderPolyRegression(double[] X, double[] Y, int Order)
            {
                _x = X;
                // Every power is taken of x minus this mean, both in fitting and in evaluation, so
                // Parameters are only meaningful together with _x0.
                _x0 = X.Average();
                _y = Y;
                _order = Order;
                Parameters = new double[_order + 1];
                computeRegression();
            }

            /// <summary>
            /// Computed afresh on every read by searching between the first and last X. This
            /// assumes X is ordered, with the smallest value first.
            /// </summary>
            public double BestFocus
            {
                get => computeMin();
            }

            /// <summary>
            /// Finds the minimum of the curve, then searches for y = Y once to the left and once to
            /// the right of it, returning {left, right}. Y must lie between the minimum value and
            /// the curve's value at each end of the X range. Any failure in either search returns
            /// null.
            /// </summary>
            public double[] ComputeInverse(double Y)
            {
                try
                {
                    var solution = new double[2];
                    var minimum = FindMinimum.OfScalarFunctionConstrained(x => computeFunction(x), _x[0], _x[_x.Length - 1], 1e-5, 9999);
                    // The right-hand root is searched between the minimum and the last X, and the
                    // left-hand root below between the first X and the minimum.
                    solution[1] = FindRoots.OfFunction(x => -Y + computeFunction(x), minimum, _x[_x.Length - 1], 1e-5, 9999);
                    solution[0] = FindRoots.OfFunction(x => -Y + computeFunction(x), _x[0], minimum, 1e-5, 9999);
                    return solution;
                }
                catch (Exception)
                {
                    return null;
                }
            }

            /// <summary>
            /// Evaluates the sum of Parameters[i]*(Input - _x0)^i. For example, with _x0=1000,
            /// Parameters {2, 0, 0.001} and Input 1010, it gives 2 + 0.001*100 = 2.1.
            /// </summary>
            double computeFunction(double Input)
            {
                var retVal = 0.0;
                for (var i = 0; i < Parameters.Length; i++)
                    retVal += Parameters[i] * Math.Pow(Input - _x0, i);

                return retVal;
            }

            /// <summary>
            /// Golden-section style bounded search over [first X, last X] with tolerance 1e-5 and
            /// at most 9999 iterations. Any exception turns into NaN.
            /// </summary>
            double computeMin()
            {
                try
                {
                    var minimum = FindMinimum.OfScalarFunctionConstrained(x => computeFunction(x), _x[0], _x[_x.Length - 1], 1e-5, 9999);
                    return minimum;
                }
                catch (Exception)
                {
                    return double.NaN;
                }
            }


            void computeRegression()
            {
                // These are the normal equations: M[k,l] = Σx^(k+l) and b[k] = Σy·x^k, with x taken
                // from the mean X (raw focuser positions make M singular in doubles).
                // Parameters[i] is then the coefficient of (X - mean)^i. You need at least Order+1 distinct
                // X values, or M is singular.
                Matrix<double> M = Matrix<double>.Build.Dense(_order + 1, _order + 1);
                Vector<double> b = Vector<double>.Build.Dense(_order + 1);
                Vector<double> solution = Vector<double>.Build.Dense(9);

                var rhs = new double[_order + 1];

                // rhs[i] collects the sum of y times the centred x to the power i, for i from 0 to
                // Order.
                for (var i = 0; i < _order + 1; i++)
                {
                    for (var j = 0; j < _y.Length; j++)
                        rhs[i] += _y[j] * Math.Pow(_x[j] - _x0, i);
                }

                b.SetValues(rhs);

                // M is symmetric, because entry (k,l) depends only on k+l. Filling it costs
                // (Order+1)^2 passes over the data.
                for (var k = 0; k < _order + 1; k++)
                {
                    for (var l = 0; l < _order + 1; l++)
                    {
                        var sum = 0.0;
                        for (var m = 0; m < _y.Length; m++)
                            sum += Math.Pow(_x[m] - _x0, k + l);

                        M[k, l] = sum;
                    }
                }

                // The square system is solved directly. The result has Order+1 entries and
                // replaces the array allocated in the constructor.
                solution = M.Solve(b);

                Parameters = solution.ToArray();
            }

            /// <summary>
            /// Returns the sum of squared differences between the fitted curve and the given Y at
            /// the given X. The new X values are centred on the training mean _x0, not on their own
            /// mean. Y must have at least as many entries as X.
            /// </summary>
            public double Residuals(double[] X, double[] Y)
            {
                var retVal = 0.0;
                for (var i = 0; i < X.Length; i++)
                {
                    var count = 0.0;
                    var val = 0.0;
                    foreach (var p in Parameters)
                        val += p * Math.Pow(X[i] - _x0, count++);

                    retVal += (val - Y[i]) * (val - Y[i]);
                }

                return retVal;
            }
        }

        /// <summary>
        /// Queries the SIMBAD identifier service for one object name and parses the ICRS J2000
        /// coordinate line into RATarget and DECTarget.
        /// </summary>
        public class SIMBAD
        {
            /// <summary>
            /// The address comes from the SimbadUrl app setting when present. {0} receives the
            /// object name as given.
            /// </summary>
            static readonly string SIMBADURL = System.Configuration.ConfigurationManager.AppSettings["SimbadUrl"] ?? @"https://simbad.u-strasbg.fr/simbad/sim-id?output.format=ASCII&Ident={0}";
            const string TOBESEARCHED = "Coordinates(ICRS,ep=J2000,eq=2000):";
            readonly string _decsep;
            readonly string _notdecsep;
            readonly string _objname;
            Tools _tools;
            public DeclinationDDMMSS DECTarget;
            public RightAscensionHHMMSS RATarget;

            public SIMBAD(string ObjectName)
            {
                _objname = ObjectName;
                _tools = new Tools();
                _decsep = Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                _notdecsep = _decsep == "." ? "," : ".";
            }

            /// <summary>
            /// Returns true only when a response chunk containing "Coordinates" was found and
            /// parsing filled both targets. Every other outcome, including network errors, returns
            /// false and leaves the targets unchanged.
            /// </summary>
            public bool LookUp()
            {
                try
                {
                    var query = string.Format(SIMBADURL, _objname);
                    // These ServicePointManager settings are process-wide and affect every later
                    // request in the application.
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                    ServicePointManager.MaxServicePointIdleTime = -1;
                    ServicePointManager.Expect100Continue = false;

                    var request = (HttpWebRequest)WebRequest.Create(query);
                    // -1 means no timeout, so an unresponsive server blocks this call
                    // indefinitely.
                    request.Timeout = -1;
                    request.ReadWriteTimeout = -1;

                    request.Method = "GET";
                    request.PreAuthenticate = true;
                    request.UseDefaultCredentials = false;
                    request.ProtocolVersion = HttpVersion.Version10;
                    request.KeepAlive = false;
                    request.ServicePoint.MaxIdleTime = -1;
                    request.ServicePoint.ConnectionLeaseTimeout = -1;
                    request.ServicePoint.Expect100Continue = false;
                    request.ServicePoint.ConnectionLimit = 1;

                    var allsimbaddata = new List<string>();

                    var simbadtimer = new Stopwatch();
                    simbadtimer.Start();

                    using (var result = (HttpWebResponse)request.GetResponse())
                    {
                        using (var stream = result.GetResponseStream())
                        {
                            using (var streamReader = new StreamReader(stream))
                            {
                                var charcount = 0;
                                // Reads the response in chunks of up to 10000 characters and stops
                                // at the first chunk that mentions "Coordinates"; later chunks are
                                // never read.
                                do
                                {
                                    var c = new char[10000];
                                    charcount = streamReader.Read(c, 0, 10000);
                                    if (charcount != 0)
                                    {
                                        // The whole buffer is turned into a string, so a short
                                        // final read keeps the unused '\0' characters at its end.
                                        var str = new string(c);
                                        if (str.Contains("Coordinates"))
                                        {
                                            allsimbaddata.Add(str);
                                            break;
                                        }
                                    }
                                } while (charcount > 0);
                            }
                        }

                        result.Close();
                    }

                    simbadtimer.Stop();

                    // When no chunk matched, the list is empty, and indexing it throws, which the
                    // catch turns into false.
                    if (!parsing(allsimbaddata[0]))
                        throw new Exception("Cant' parse SIMBAD response");

                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }

            /// <summary>
            /// Takes everything after the coordinate label, splits it on spaces and drops the empty
            /// pieces. Tokens 0-2 are RA hours, minutes and seconds, and tokens 3-5 are Dec
            /// degrees, arcminutes and arcseconds.
            /// </summary>
            bool parsing(string ToBeParsed)
            {
                try
                {
                    var desiredstring = ToBeParsed.Substring(ToBeParsed.IndexOf(TOBESEARCHED) + TOBESEARCHED.Length, ToBeParsed.Length - ToBeParsed.IndexOf(TOBESEARCHED) - TOBESEARCHED.Length);
                    var radecstring = desiredstring.Split(' ').ToList();
                    radecstring.RemoveAll(s => s == "");

                    // For example, " 12 30 45.6 -07 15 20.4" yields RA 12h 30m 46s, because
                    // seconds are rounded to whole values.
                    var rah = Convert.ToInt16(radecstring[0]);
                    var ram = Convert.ToInt16(radecstring[1]);
                    // Convert.ToInt16 rounds the parsed seconds to the nearest integer, so
                    // fractional seconds are lost.
                    var ras = Convert.ToInt16(Convert.ToDouble(radecstring[2].Replace(_notdecsep, _decsep)));

                    // A declination like "-00" or "+00" parses to 0 and loses its sign, so the
                    // sign is taken from the text.
                    var decd = Convert.ToInt16(radecstring[3]);
                    var decm = Convert.ToInt16(radecstring[4]);
                    var decs = Convert.ToInt16(Convert.ToDouble(radecstring[5].Replace(_notdecsep, _decsep)));

                    RATarget = new RightAscensionHHMMSS(rah, ram, ras);
                    // Continuing the example, Dec becomes DD=-7, MM=15, SS=20 with Sign -1,
                    // because the constructor multiplies the magnitude by the sign.
                    DECTarget = new DeclinationDDMMSS(Math.Abs(decd), decm, decs, radecstring[3].StartsWith("-") ? -1 : 1);

                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Downloads a colour survey cutout from the hips2fits service, either around given
        /// coordinates or around an object name. It saves the FITS data to a file, turns it into a
        /// Bitmap and exposes header values and progress flags.
        /// </summary>
        public class MosaicBuilder
        {
            const int BUFFER_SIZE = 10000;
            static readonly string HIPS2FITS = System.Configuration.ConfigurationManager.AppSettings["Hips2FitsUrl"] ?? @"https://alasky.u-strasbg.fr/hips-image-services/hips2fits";
            static readonly string URLCOORD = HIPS2FITS + "?hips={0}&ra={1}&dec={2}&fov={3}&width={4}&height={5}";
            static readonly string URLOBJ = HIPS2FITS + "?hips={0}&object={1}&fov={2}&width={3}&height={4}";

            /// <summary>
            /// After GetImage these hold the pixel-to-sky matrix computed from the requested size,
            /// not the values read from the header.
            /// </summary>
            public double CD11;
            public double CD12;
            public double CD21;
            public double CD22;

            public bool Error;
            public bool DataRead;
            public double XRPIX;
            public double YRPIX;
            public double XRVAL;
            public double YRVAL;
            public double CDELT1;
            public double CDELT2;
            public double CROTA1;
            public double CROTA2;
            readonly double _ra;
            readonly double _dec;
            readonly double _degreesize;
            readonly double _FOVSizeInPixels;

            readonly string _decsep;
            string _nosep;
            readonly string _objname;
            readonly RightAscensionHHMMSS _rahhmmss;
            readonly DeclinationDDMMSS _decddmmss;
            readonly Tools _tools = new Tools();
            public System.Drawing.Bitmap SurveyImage;
            /// <summary>
            /// Running count of bytes received during GetImage, reset to 0 at the start and on
            /// failure.
            /// </summary>
            public int FetchStatus;

            /// <summary>
            /// Set to the pixel count of the square image; for example, 500 pixels give 250000.
            /// </summary>
            public int TotalBytes;
            public bool Rendering;

            /// <summary>
            /// Converts the decimal RA and Dec into the sexagesimal fields that GetImage turns back
            /// into degrees. The empty object name selects the coordinate query.
            /// </summary>
            public MosaicBuilder(double RA, double DEC, double DegreeSize, int FOVSizeInPixels)
            {
                _ra = RA;
                _dec = DEC;
                _degreesize = DegreeSize;
                _FOVSizeInPixels = FOVSizeInPixels;
                _rahhmmss = _tools.ConvertRAToHHMMSS(_ra);
                _decddmmss = _tools.ConvertDECToDDMMSS(_dec);
                _decsep = Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                _nosep = _decsep == "." ? "," : ".";
                _objname = "";

                TotalBytes = FOVSizeInPixels * FOVSizeInPixels;
            }

            /// <summary>
            /// _ra and _dec are never assigned here and stay 0, so the converted fields describe RA
            /// 0 and Dec 0. GetImage uses the object name instead unless the name is empty.
            /// </summary>
            public MosaicBuilder(string ObjectName, double DegreeSize, int FOVSizeInPixels)
            {
                _objname = ObjectName;
                _degreesize = DegreeSize;
                _FOVSizeInPixels = FOVSizeInPixels;

                _rahhmmss = _tools.ConvertRAToHHMMSS(_ra);
                _decddmmss = _tools.ConvertDECToDDMMSS(_dec);
                _decsep = Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                _nosep = _decsep == "." ? "," : ".";

                TotalBytes = FOVSizeInPixels * FOVSizeInPixels;
            }

            /// <summary>
            /// The three-argument Dec constructor takes its sign from DECDD, so a negative
            /// declination above -1 degree is stored as positive.
            /// </summary>
            public MosaicBuilder(int RAHH, int RAMM, int RASS, int DECDD, int DECMM, int DECSS, double DegreeSize, int FOVSizeInPixels)
            {
                _rahhmmss = new RightAscensionHHMMSS(RAHH, RAMM, RASS);
                _decddmmss = new DeclinationDDMMSS(DECDD, DECMM, DECSS);
                _degreesize = DegreeSize;
                _FOVSizeInPixels = FOVSizeInPixels;
                _decsep = Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                _nosep = _decsep == "." ? "," : ".";

                _objname = "";

                TotalBytes = FOVSizeInPixels * FOVSizeInPixels;
            }

            /// <summary>
            /// Has no await, so the whole body runs synchronously on the calling thread. DataRead
            /// becomes true both on success and on failure, so callers must check Error after it.
            /// </summary>
            public async void GetImage(string TempFile)
            {
                Error = false;
                DataRead = false;
                try
                {
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                    ServicePointManager.MaxServicePointIdleTime = -1;
                    ServicePointManager.Expect100Continue = false;

                    string url = "";

                    // An empty object name means a coordinate query; otherwise SIMBAD-style name
                    // resolution is left to the service.
                    if (_objname == "")
                    {
                        var ra = new RightAscensionHHMMSS(_rahhmmss.HH, _rahhmmss.MM, _rahhmmss.SS).ToDouble();
                        var dec = new DeclinationDDMMSS(_decddmmss.DD, _decddmmss.MM, _decddmmss.SS).ToDouble();
                        // Commas are replaced by dots so the query always uses a decimal point,
                        // whatever the current culture.
                        url = string.Format(URLCOORD, "CDS/P/DSS2/color", ra.ToString().Replace(',', '.'), dec.ToString().Replace(',', '.'), _degreesize.ToString().Replace(',', '.'), _FOVSizeInPixels.ToString(), _FOVSizeInPixels.ToString());
                    }
                    else
                        url = string.Format(URLOBJ, "CDS/P/DSS2/color", _objname, _degreesize.ToString().Replace(',', '.'), _FOVSizeInPixels.ToString(), _FOVSizeInPixels.ToString());

                    var request = (HttpWebRequest)WebRequest.Create(url);
                    request.Timeout = -1;
                    request.ReadWriteTimeout = -1;

                    request.Method = "GET";
                    request.PreAuthenticate = true;
                    request.UseDefaultCredentials = false;
                    request.ProtocolVersion = HttpVersion.Version10;
                    request.KeepAlive = false;
                    request.ServicePoint.MaxIdleTime = -1;
                    request.ServicePoint.ConnectionLeaseTimeout = -1;
                    request.ServicePoint.Expect100Continue = false;
                    request.ServicePoint.ConnectionLimit = 1;

                    FetchStatus = 0;
                    Rendering = false;
                    // The output file is opened before the request is sent, so a failed request
                    // can still create an empty file.
                    using (var fileStream = new FileStream(TempFile, FileMode.OpenOrCreate, FileAccess.Write))
                    using (var response = (HttpWebResponse)request.GetResponse())
                    {
                        using (var stream = response.GetResponseStream())
                        {
                            int bytesRead;
                            do
                            {
                                byte[] buffer = new byte[BUFFER_SIZE];
                                bytesRead = stream.Read(buffer, 0, BUFFER_SIZE);
                                // Updated on every chunk so another thread can poll download
                                // progress.
                                FetchStatus += bytesRead;
                                fileStream.Write(buffer, 0, bytesRead);
                            } while (bytesRead > 0);
                        }

                        fileStream.Close();
                        response.Close();
                    }

                    // Rendering stays true only while the FITS file is decoded into a Bitmap.
                    Rendering = true;
                    var Image = PlateSolve.ImageHandler.ReadColorFITAndReturnBitmap(TempFile);
                    SurveyImage = Image.SurveyImage;
                    // Rotating 180 degrees and flipping horizontally amounts to a vertical flip of
                    // the image rows.
                    SurveyImage.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipX);
                    Rendering = false;

                    // Header values are converted by swapping the separators to the current
                    // culture's decimal separator, as in SIMBAD parsing.
                    var decsep = Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                    var notdecsep = Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == "." ? "," : ".";

                    foreach (var h in Image.ImageHeader)
                    {
                        switch (h.Key)
                        {
                            case "CD1_1": CD11 = Convert.ToDouble(h.Value.Replace(notdecsep, decsep)); break;
                            case "CD1_2": CD12 = Convert.ToDouble(h.Value.Replace(notdecsep, decsep)); break;
                            case "CD2_1": CD21 = Convert.ToDouble(h.Value.Replace(notdecsep, decsep)); break;
                            case "CD2_2": CD22 = Convert.ToDouble(h.Value.Replace(notdecsep, decsep)); break;
                            case "CRVAL1": XRVAL = Convert.ToDouble(h.Value.Replace(notdecsep, decsep)); break;
                            case "CRVAL2": YRVAL = Convert.ToDouble(h.Value.Replace(notdecsep, decsep)); break;
                            case "CRPIX1": XRPIX = Convert.ToDouble(h.Value.Replace(notdecsep, decsep)); break;
                            case "CRPIX2": YRPIX = Convert.ToDouble(h.Value.Replace(notdecsep, decsep)); break;
                            case "CDELT1": CDELT1 = Convert.ToDouble(h.Value.Replace(notdecsep, decsep)); break;
                            case "CDELT2": CDELT2 = Convert.ToDouble(h.Value.Replace(notdecsep, decsep)); break;
                            case "CROTA1": CROTA1 = Convert.ToDouble(h.Value.Replace(notdecsep, decsep)); break;
                            case "CROTA2": CROTA2 = Convert.ToDouble(h.Value.Replace(notdecsep, decsep)); break;
                        }
                    }

                    // Rebuilds the matrix for a scale of degrees per pixel with a rotation angle
                    // of pi, replacing any CD values read above. For example, 1 degree over 1000
                    // pixels gives CD11 = CD22 = -0.001, and CD12 and CD21 are close to 0, since
                    // sin(pi) is only close to 0 in doubles.
                    var resolution = _degreesize / _FOVSizeInPixels;
                    CD11 = resolution * Math.Cos(Math.PI);
                    CD12 = resolution * Math.Sin(Math.PI);
                    CD21 = -resolution * Math.Sin(Math.PI);
                    CD22 = resolution * Math.Cos(Math.PI);
                    DataRead = true;
                }
                catch (Exception)
                {
                    // Resets progress and raises both flags, so a poller waiting on DataRead stops
                    // and sees Error.
                    Rendering = false;
                    FetchStatus = 0;
                    Error = true;
                    DataRead = true;
                }
            }
        }

        /// <summary>
        /// Detects star peaks in an image and asks the image handler for a guide star. Failures are
        /// reported through ErrorCode and ErrorMessage with a null result.
        /// </summary>
        public class AutoGuiding
        {
            public FindGuideStarErrorCodes ErrorCode;

            /// <summary>
            /// The last four names are aliases that share values with the first names, so
            /// comparisons treat each alias and its target as the same code.
            /// </summary>
            public enum FindGuideStarErrorCodes
            {
                FEW_STARS,
                ALL_STARS_BELOW_FLUX_LOWER_BOUND,
                ALL_STARS_ABOVE_FLUX_UPPERBOUND,
                NO_STARS_IN_FLUX_RANGE,
                NONE,
                unableToFindAnyStars = FEW_STARS,
                unableToFindAnyStarsInTheDevStdThresholdRange = NO_STARS_IN_FLUX_RANGE,
                starFluxAboveTheMaximumAllowed = ALL_STARS_ABOVE_FLUX_UPPERBOUND,
                starFluxBelowTheMinimumAllowed = ALL_STARS_BELOW_FLUX_LOWER_BOUND
            }

            public string ErrorMessage = "";


            /// <summary>
            /// Returns the chosen star, or null with ErrorMessage set. ErrorCode is passed by
            /// reference to ComputeFASTGuidingStar, and its value afterwards decides which flux
            /// error, if any, is raised.
            /// </summary>
            public PlateSolve.ImageHandler.ImagePixel FindGuidingStar(short[][] ImageArray, Network Network,
                                                          int StarArea, int MaxStars, int CalibrationMinDistance, bool SavePeaks, bool UseAI, string ImagePath, double MaxFlux, double MinFlux, bool IsCalibration,
                                                          double SigmaThreshold, double InitialExposureFactor = 1.0)
            {
                try
                {
                    var imager = new PlateSolve.ImageHandler(ImageArray, Network);
                    // The margin is excluded on every side of the search box. For example,
                    // StarArea 10 gives a margin of 11, so a 1000x800 image is searched over
                    // 978x778 pixels. In calibration, a minimum distance of 20 widens the margin
                    // to 60, leaving 880x680.
                    var area = StarArea + 1;
                    if (IsCalibration)
                        area = CalibrationMinDistance * 3;

                    imager.ClusteredPeakDetector(area, area, imager.Width - area * 2, imager.Height - area * 2, StarArea, SigmaThreshold, MaxStars, SavePeaks, UseAI, ImagePath, false);
                    if (imager.RestrictedPeaks.Count < 1)
                    {
                        ErrorCode = FindGuideStarErrorCodes.FEW_STARS;
                        throw new Exception("Too few stars");
                    }

                    var star = imager.ComputeFASTGuidingStar(true, InitialExposureFactor, MaxFlux, MinFlux, ref ErrorCode);

                    // A null star with fewer peaks than MaxStars is reported as too few stars
                    // before any flux code is checked.
                    if (star == null && imager.RestrictedPeaks.Count < MaxStars)
                    {
                        ErrorCode = FindGuideStarErrorCodes.FEW_STARS;
                        throw new Exception("Too few stars");
                    }

                    // Each flux condition becomes an exception so that the catch sets ErrorMessage
                    // from its text and returns null.
                    if (ErrorCode == FindGuideStarErrorCodes.ALL_STARS_ABOVE_FLUX_UPPERBOUND)
                        throw new Exception("All stars above flux upper bound");

                    if (ErrorCode == FindGuideStarErrorCodes.ALL_STARS_BELOW_FLUX_LOWER_BOUND)
                        throw new Exception("All stars below flux lower bound");

                    if (ErrorCode == FindGuideStarErrorCodes.NO_STARS_IN_FLUX_RANGE)
                        throw new Exception("No stars in flux range");

                    return star;
                }
                catch (Exception ouch)
                {
                    ErrorMessage = ouch.Message;

                    return null;
                }
            }
        }

        /// <summary>
        /// Captures the on-screen area of the first process named FAST as a 32-bit ARGB Bitmap, or
        /// returns null on any failure, such as no such process.
        /// </summary>
        public static class Screenshot
        {
            static readonly string PROCESSNAME = "FAST";

            public static System.Drawing.Bitmap CaptureApplication()
            {
                try
                {
                    // Indexing an empty process array throws, which the catch turns into null.
                    var p = Process.GetProcessesByName(PROCESSNAME)[0];
                    var rect = new User32.Rect();
                    User32.GetWindowRect(p.MainWindowHandle, ref rect);
                    int width = rect.right - rect.left;
                    int height = rect.bottom - rect.top;
                    System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                    using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bmp))
                    {
                        // CopyFromScreen copies what is visible on screen in that rectangle, so
                        // windows overlapping it appear in the capture.
                        graphics.CopyFromScreen(rect.left, rect.top, 0, 0, new System.Drawing.Size(width, height), System.Drawing.CopyPixelOperation.SourceCopy);
                    }
                    return bmp;
                }
                catch
                {
                    return null;
                }
            }

            private class User32
            {
                [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "GetWindowRect")]
                public static extern IntPtr GetWindowRect(IntPtr hWnd, ref Rect rect);

                /// <summary>
                /// Field order matches the Win32 RECT layout (left, top, right, bottom), which
                /// GetWindowRect fills in screen coordinates.
                /// </summary>
                public struct Rect
                {
                    public int left;
                    public int top;
                    public int right;
                    public int bottom;
                }
            }
        }

        class State
        {
            public CultureInfo Result { get; set; }
        }

        /// <summary>
        /// Class for Right Ascension in HH.MMSS
        /// </summary>
        public class RightAscensionHHMMSS
        {
            public int HH;
            public int MM;
            public double SS;
            /// <summary>
            /// Parameterized constructor
            /// </summary>
            /// <param name="hh">Hours</param>
            /// <param name="mm">Minutes</param>
            /// <param name="ss">Seconds</param>
            public RightAscensionHHMMSS(int hh, int mm, double ss)
            {
                HH = hh;
                MM = mm;
                SS = ss;
            }
            /// <summary>
            /// Default constructor
            /// </summary>
            public RightAscensionHHMMSS()
            {
            }
            /// <summary>
            /// Convert Right Ascension in HH.MMSS to degrees
            /// </summary>
            /// <returns>Right Ascension in degrees</returns>
            public double ToDouble()
            {
                // Hours become degrees at 15 degrees per hour. For example, 5h 30m 0s gives 15*(5
                // + 30/60) = 82.5.
                return 15.0 * (Convert.ToDouble(HH) + ((Convert.ToDouble(MM) + SS / 60.0)) / 60.0);
            }
        }

        /// <summary>
        /// Class for Declination in DD.MMSS
        /// </summary>
        public class DeclinationDDMMSS
        {
            public int DD;
            public int MM;
            public int Sign;
            public double SS;
            /// <summary>
            /// Parameterized constructor
            /// </summary>
            /// <param name="dd">Degrees</param>
            /// <param name="mm">Arcmin</param>
            /// <param name="ss">Arcsec</param>
            /// <param name="sign">Sign (-1, 0 or 1)</param>
            public DeclinationDDMMSS(int dd, int mm, double ss, int sign)
            {
                MM = mm;
                SS = ss;
                Sign = sign;
                DD = dd * sign;
            }
            /// <summary>
            /// Parameterized constructor
            /// </summary>
            /// <param name="dd">Degrees</param>
            /// <param name="mm">Arcmin</param>
            /// <param name="ss">Arcsec</param>
            public DeclinationDDMMSS(int dd, int mm, double ss)
            {
                DD = dd;
                MM = mm;
                SS = ss;
                // A DD of 0 always gives Sign 1, so this constructor can't express a declination
                // between 0 and -1 degree.
                Sign = DD >= 0 ? 1 : -1;
            }
            /// <summary>
            /// Default constructor
            /// </summary>
            public DeclinationDDMMSS()
            {
            }
            /// <summary>
            /// Convert Declination in DD.MMSS to Double
            /// </summary>
            /// <returns>Declination in Double</returns>
            public double ToDouble()
            {
                var sign = 0;

                // Sign 0, as left by the default constructor, falls back to the sign of DD.
                if (Sign == 0)
                    sign = Math.Sign(DD);
                else
                    sign = Sign;

                // DD already carries the sign, so only the minutes and seconds are multiplied by
                // it. For example, DD=-7, MM=15, SS=20.4 and Sign -1 give -7 - 0.25 - 0.00567 =
                // -7.25567.
                return DD + Convert.ToDouble(sign) * MM / 60.0 + Convert.ToDouble(sign) * SS / 3600.0;
            }
        }

        public class RectangularCoordinates
        {
            public double X;
            public double Y;
            public double Z;
            /// <summary>
            /// Parameterized constructor
            /// </summary>
            /// <param name="XValue">X value</param>
            /// <param name="YValue">Y value</param>
            /// <param name="ZValue">Z value</param>
            public RectangularCoordinates(double XValue, double YValue, double ZValue)
            {
                X = XValue;
                Y = YValue;
                Z = ZValue;
            }
            /// <summary>
            /// Default constructor
            /// </summary>
            public RectangularCoordinates()
            {
            }
        }
        /// <summary>
        /// Class for Spherical coordinates
        /// </summary>
        public class PolarCoordinates
        {
            public double DEC;
            public double RA;
            public double Ro;
            /// <summary>
            /// Parameterized constructor
            /// </summary>
            /// <param name="RAValue">Right ascension</param>
            /// <param name="DECValue">Declination</param>
            public PolarCoordinates(double RAValue, double DECValue)
            {
                RA = RAValue;
                DEC = DECValue;
                // The parameterized constructor sets a unit radius, while the default constructor
                // leaves Ro at 0.
                Ro = 1.0d;
            }
            /// <summary>
            /// Default constructor
            /// </summary>
            public PolarCoordinates()
            {
            }
        }
    }
}
