using System;
using System.Collections.Generic;
using System.Text;
using System.Net.Sockets;
using System.Threading;
using System.Diagnostics;
using Newtonsoft.Json;
using System.Text.RegularExpressions;
using System.Linq;
using static FAST.FASTGlobals;
using static FASTTools.Tools;

namespace FAST.FASTPHD2
{
    /// <summary>
    /// One instance owns one socket connection to PHD2. Its public flags and logs are plain fields
    /// that callers read directly, and ReadGuidingGuideLog and CheckForCalibrationFlip share
    /// DistanceLog.
    /// </summary>
    public class PHD2
    {
       
        /// <summary>
        /// StopGuiding compares the text returned by GetAppState with this value and returns true
        /// without sending stop_capture when they match.
        /// </summary>
        public static readonly string APPSTATE_STOPPED = "Stopped";
        /// <summary>
        /// Request templates used through SendRequestNew: #ID is replaced by the next value of
        /// _idnum, and #P1 or #P2 are replaced by the caller where a template has them.
        /// </summary>
        private const string GETPROFILE = "{\"method\": \"get_profile\", \"id\": #ID}";
        private const string GETCONNECTED = "{\"method\": \"get_connected\", \"id\": #ID}";

        private const string SAVEIMAGE = "{\"method\": \"save_image\", \"id\": #ID}";
        private const string FINDSTAR = "{\"method\": \"find_star\", \"id\": #ID}";
        private const string LOOPING = "{\"method\": \"loop\", \"id\": #ID}";
        private const string SHUTDOWN = "{\"method\": \"shutdown\", \"id\": #ID}";
        /// <summary>
        /// Carries #P1 and #P2 placeholders for the settle pixels and timeout, while the settle
        /// time is written into the text as 15.
        /// </summary>
        private const string GUIDING = "{\"method\": \"guide\", \"params\": [{\"pixels\": #P1, \"time\": 15, \"timeout\": #P2}, false], \"id\": #ID}";
        private const string APPSTATE = "{\"method\": \"get_app_state\", \"id\": #ID}";
        private const string GETEXPOSURE = "{\"method\": \"get_exposure\", \"id\": #ID}";

        /// <summary>
        /// Event name that Guide waits for in the parsed event lines before it reports guiding as
        /// started.
        /// </summary>
        private const string SETTLEDONE = "SettleDone";
        private const string ISLOOPING = "LoopingExposures";

        private const string STOPCAPTURE = "{\"method\": \"stop_capture\", \"id\": #ID}";
        private const string FLIP = "{\"method\": \"flip_calibration\", \"id\": #ID}";
        private const string GETALGOPARAMNAMES = "{\"method\": \"get_algo_param_names\", \"params\": [\"#P1\"], \"id\": #ID}";
        private const string CLEARCALIBRATION = "{\"method\": \"clear_calibration\", \"params\": [\"mount\"], \"id\": #ID}";
        private const string SETEXPOSURE = "{\"method\": \"set_exposure\", \"params\": [ #P1 ], \"id\": #ID}";
        private const string SETLOCKPOSITION = "{\"method\": \"set_lock_position\", \"params\": [#P1, #P2, false], \"id\": #ID}";
        /// <summary>
        /// Marker searched for in the raw text of a read. Looping and Guide return early when the
        /// drained buffer already holds it, and ReadGuidingGuideLog and ParseGuiding only parse a
        /// batch that contains it.
        /// </summary>
        private const string GUIDESTEP = "GuideStep";
        /// <summary>
        /// Fixed IDs for requests built with BuildRequest. Each method finds its own reply among
        /// the event lines of the same read by filtering on its ID, independent of the _idnum
        /// counter used by the templates.
        /// </summary>
        private const int ID_STOPGUIDING = 9999;
        private const int ID_APPSTATE = 9998;
        private const int ID_GETCALIBSTATUS = 9997;
        private const int ID_GETCALIBDATA = 9996;
        private const int ID_GETPIXSCALE = 9995;
        private const int ID_CHECKEQUIPCONN = 9994;
        private const int ID_CLEARCALIB = 9993;
        private const int ID_SETLOCKPOSITION = 9992;
        private const int ID_FLIPCALIB = 9991;
        private const int ID_SETEXP = 9990;
        private const int ID_SETPROFILE = 9989;
        private const int ID_SETCONNECTED = 9988;
        private const int ID_GETPROFILES = 9987;

        /// <summary>
        /// Limit used by GetMessageNew: when more bytes are waiting, a single read takes 32767 and
        /// leaves the rest in the socket buffer for the next call.
        /// </summary>
        private const int MAXINT16 = 32768;

        private string _serveraddress;
        private int _portnumber;
        /// <summary>
        /// Created by LaunchPHD2. Every send and read goes through this socket and its stream, so
        /// they must exist before any other request method is called.
        /// </summary>
        private TcpClient _phd2socket;
        private NetworkStream _phd2serverstream;
        /// <summary>
        /// Set to 0 by LaunchPHD2 and pre-incremented on each send, so the first request after a
        /// launch carries id 1.
        /// </summary>
        private int _idnum;
        private string _path;
        /// <summary>
        /// ReadGuidingGuideLog counts consecutive guide-step reads in which both the previous and
        /// the current SNR came back empty. When the count passes 4, it stops guiding and raises
        /// Abort.
        /// </summary>
        private string _snrold = "";
        private int _snrnullcounter = 0;


        /// <summary>
        /// Cleared at the start of many calls and filled with an exception message or a fixed text
        /// when a call fails. Callers read it after a false, empty or -1 result.
        /// </summary>
        public string ErrorMessage = "";
        public bool Connected = false;
        /// <summary>
        /// Becomes true in LaunchPHD2, either when a phd2 process already exists or after the
        /// profile check passes. Nothing in this class sets it back to false.
        /// </summary>
        public bool Running = false;
        /// <summary>
        /// Set by Guide when the SettleDone event arrives. Cleared by Looping, StopGuiding, a
        /// settle timeout and the SNR abort in ReadGuidingGuideLog.
        /// </summary>
        public bool Guiding = false;
        /// <summary>
        /// Raised by ReadGuidingGuideLog after repeated empty SNR values. Apart from the
        /// constructor, nothing here resets it.
        /// </summary>
        public bool Abort = false;
        /// <summary>
        /// Raw text values parsed from the latest batch that held a guide step. They are reset to
        /// empty at the start of every ReadGuidingGuideLog call.
        /// </summary>
        public string SNR = "";
        public string DeltaX = "";
        public string DeltaY = "";

        /// <summary>
        /// Raw text values of the first RADistanceGuide and DECDistanceGuide keys found in the last
        /// guide-step read, or empty when that key was missing.
        /// </summary>
        public string RADistanceGuide = "";
        public string DECDistanceGuide = "";
        /// <summary>
        /// Only samples in which both guide distances were parsed. CheckForCalibrationFlip scores
        /// this list, and nothing in this class removes entries.
        /// </summary>
        public List<Distances> DistanceLog = new List<Distances>();
        /// <summary>
        /// Every guide-step read, with 0 standing in for a distance that could not be parsed.
        /// </summary>
        public List<Distances> DistanceAll = new List<Distances>();
        /// <summary>
        /// Filled by ParseGuiding with one entry per complete GuideStep event found in a read.
        /// </summary>
        public List<PHD2Response> GuidingLog = new List<PHD2Response>();

        /// <summary>
        /// One guide-distance sample taken by ReadGuidingGuideLog.
        /// </summary>
        public class Distances
        {
            public double RADistance;
            public double DECDistance;
            /// <summary>
            /// Day of the month followed by the seconds since midnight, padded to five digits. Day
            /// 7 at 01:00:05 gives "7" + "03605" = 703605, so within one month later samples
            /// compare greater.
            /// </summary>
            public int Timestamp;
        }

        /// <summary>
        /// One guide step decoded by ParseGuiding. Timestamp is the value carried in the event, not
        /// the local clock.
        /// </summary>
        public class PHD2Response
        {
            public double dx;
            public double dy;
            public double SNR;
            public double Timestamp;
        }

        /// <summary>
        /// Only stores the endpoint and the executable path. No process is started and no
        /// connection is made until LaunchPHD2.
        /// </summary>
        public PHD2(string Server, int Port, string PHD2Path)
        {
            _portnumber = Port;
            _serveraddress = Server;
            _path = PHD2Path;
            Abort = false;
            Guiding = false;
        }

        /// <summary>
        /// Leaves the address, port and path at their defaults, so LaunchPHD2 has nothing to start
        /// or connect to unless those fields are set some other way.
        /// </summary>
        public PHD2()
        {
         
        }


        #region Private Routines


        

        /// <summary>
        /// Sends a request without reading anything back. The caller reads the reply afterwards
        /// with GetMessageNew and ParseJson. Exceptions are only traced, so a failed send shows up
        /// to the caller as a missing reply.
        /// </summary>
        private void SendRequestNewWithNoParse(string Request)
        {
            try
            {
                // Requests from BuildRequest contain no #ID, so the replace changes nothing for
                // them, but the counter still advances.
                _idnum++;
                Request = Request.Replace("#ID", _idnum.ToString());
                Byte[] data = System.Text.Encoding.ASCII.GetBytes(Request + Environment.NewLine);
                _phd2serverstream.Write(data, 0, data.Length);
                // Gives PHD2 half a second to answer before the caller's single non-blocking read.
                // A reply that arrives later is missed by that read.
                Thread.Sleep(500);
            }
            catch (Exception e)
            {
                WriteTrace(e, TraceFile, FASTTrace.WriteTraceFile);
            }
        }

        /// <summary>
        /// Returns the value that ParseResponseNew finds for ValueSearched in the reply, or an
        /// empty string when sending, reading or parsing fails.
        /// </summary>
        private string SendRequestNew(string Request, string ValueSearched, Type Type)
            
        {
            string ParsedResponse;

            try
            {
                string MSG = "";
                _idnum++;
                Request = Request.Replace("#ID", _idnum.ToString());
                Byte[] data = System.Text.Encoding.ASCII.GetBytes(Request + Environment.NewLine);
                // Drains whatever events are already waiting so that the read after the write
                // holds mostly this request's reply. The drained text is discarded.
                MSG = GetMessageNew();
                _phd2serverstream.Write(data, 0, data.Length);
                Thread.Sleep(500);
                // Reads only what arrived during the 500 ms wait. An empty read makes
                // ParseResponseNew return an empty string, and a null read makes it throw inside
                // its own catch, which also returns an empty string.
                MSG = GetMessageNew();
                ParsedResponse = ParseResponseNew(MSG, ValueSearched, Type);
            }
            catch (Exception e)
            {
                WriteTrace(e, TraceFile, FASTTrace.WriteTraceFile);
                return string.Empty;
            }
            return ParsedResponse;
        }

        /// <summary>
        /// Returns every byte already received, up to 32767, as ASCII text without waiting. It
        /// returns an empty string when nothing is waiting and null when the socket or stream
        /// throws, for example before LaunchPHD2 has connected. A batch can hold several JSON lines
        /// and can end partway through a line.
        /// </summary>
        public string GetMessageNew()
        {
            string MSG = "";

            try
            {
                // Available counts bytes already buffered, so the Read below does not block on an
                // idle connection.
                int Available = _phd2socket.Available;
                if (Available > 0)
                {

                    Byte[] data = new byte[Available];
                    // The buffer stays sized to the full count, but at most 32767 bytes are
                    // requested so the count fits the Int16 conversion below.
                    if (Available > MAXINT16) Available = 32767;
                    _phd2serverstream.Read(data, 0, System.Convert.ToInt16(Available));
                    MSG = System.Text.Encoding.ASCII.GetString(data);
                }
                else MSG = string.Empty;
            }
            catch (Exception e)
            {
                WriteTrace(e, TraceFile, FASTTrace.WriteTraceFile);
                return null;
            }
            return MSG;
        }

        

        /// <summary>
        /// Extracts one value from a raw batch by text search rather than JSON parsing, so it works
        /// on concatenated lines and partial reads. Text without "jsonrpc" or "Event" gives an
        /// empty string, and so does any exception.
        /// </summary>
        public string ParseResponseNew(string Response, string ValueSearched, Type Type)
        {
            List<string> Parts;
            try
            {
                // Batches holding neither a reply nor an event are treated as having no answer.
                if (Response.Contains("jsonrpc") || Response.Contains("Event"))
                {


                    // String mode: collects every double-quoted token in order and returns the
                    // token right after the first one that contains ValueSearched. For
                    // {"jsonrpc":"2.0","result":{"name":"Main"},"id":3} and "name", the tokens are
                    // "jsonrpc","2.0","result","name","Main","id", so the result is Main.
                    if (Type == typeof(string))
                    {
                        IEnumerable<string> query = Regex.Matches(Response, ("\".*?\"")).Cast<Match>().Select(match => match.ToString());

                        Parts = query.ToList();
                        int Index = Parts.FindIndex(item => item.Contains(ValueSearched));
                        // Quotes are stripped, but escape sequences inside the JSON string are
                        // left as they are. If the match is the last quoted token, the index runs
                        // past the list and the catch returns an empty string.
                        return Parts[Index + 1].Replace("\"", "");


                    }
                    else if (Type == typeof(bool))
                    {
                        // Bool mode ignores ValueSearched and answers "true" if any of the three
                        // spellings appears anywhere in the batch.
                        if (Response.Contains("true") || Response.Contains("True") || Response.Contains("TRUE")) return "true"; else return "false";
                    }

                    else if (Type == typeof(double))
                    {
                        // Number mode: takes the text from the first occurrence of ValueSearched
                        // to the nearer comma or closing brace and returns what follows the colon.
                        // For "SNR":12.5, that slice is SNR":12.5, which yields 12.5. An absent
                        // key gives -1 here, and the search below then throws, so the result is
                        // empty.
                        int Start = Response.IndexOf(ValueSearched);
                        int endComma = Response.IndexOf(',', Start);
                        int endBrace = Response.IndexOf('}', Start);
                        int End = endComma < endBrace ? endComma : endBrace;
                        string[] IDs = Response.Substring(Start, End - Start).Split(':');
                        // The value is returned as raw text, including any spaces, and still uses
                        // the sender's decimal point. Callers convert it themselves.
                        return IDs[1];

                    }
                    else return string.Empty;
                }
                else return string.Empty;
            }
            catch (Exception e)
            {
                WriteTrace(e, TraceFile, FASTTrace.WriteTraceFile);
                return string.Empty;
            }
        }


        /// <summary>
        /// Walks every GuideStep event in a batch and appends one PHD2Response per event to
        /// GuidingLog. For each event it looks, in order, for Timestamp, dx, dy and SNR, each
        /// search starting after the previous value. The first field it cannot find ends the whole
        /// parse, so a step cut off at the end of a read is not logged.
        /// </summary>
        public void ParseGuiding(string Response)
        {
            try
            {
                if (Response.Contains(GUIDESTEP))
                {
                    int Start = 0;
                    while (true)
                    {
                        PHD2Response DataLine = new PHD2Response();

                        // Start points past the previous step's SNR value, so this finds the next
                        // event in the same batch.
                        Start = Response.IndexOf(GUIDESTEP, Start);
                        if (Start == -1) return;
                        int Timestart = Response.IndexOf("Timestamp", Start);
                        if (Timestart == -1) return;
                        // The value ends at the nearer of the next comma or closing brace. If
                        // either search fails, the comparison yields -1 and the check below ends
                        // the parse.
                        int Timeend = (Response.IndexOf(',', Timestart) < Response.IndexOf('}', Timestart)) ? Response.IndexOf(',', Timestart) : Response.IndexOf('}', Timestart);
                        if (Timeend == -1) return;
                        string[] TimeValue = Response.Substring(Timestart, Timeend - Timestart).Split(':');
                        if (TimeValue.Length <= 1) return;
                        if (DecSep == ".") TimeValue[1] = TimeValue[1].Replace(",", "."); else TimeValue[1] = TimeValue[1].Replace(".", ",");
                        DataLine.Timestamp = Convert.ToDouble(TimeValue[1]);
                        // Moves the search past this value so that the next key is looked for
                        // after it.
                        Start = Timeend + 1;
                        Timestart = Response.IndexOf("dx", Start);
                        if (Timestart == -1) return;
                        Timeend = (Response.IndexOf(',', Timestart) < Response.IndexOf('}', Timestart)) ? Response.IndexOf(',', Timestart) : Response.IndexOf('}', Timestart);
                        if (Timeend == -1) return;
                        TimeValue = Response.Substring(Timestart, Timeend - Timestart).Split(':');
                        if (TimeValue.Length <= 1) return;
                        if (DecSep == ".") TimeValue[1] = TimeValue[1].Replace(",", "."); else TimeValue[1] = TimeValue[1].Replace(".", ",");
                        DataLine.dx = Convert.ToDouble(TimeValue[1]);
                        Start = Timeend + 1;

                        Timestart = Response.IndexOf("dy", Start);
                        if (Timestart == -1) return;
                        Timeend = (Response.IndexOf(',', Timestart) < Response.IndexOf('}', Timestart)) ? Response.IndexOf(',', Timestart) : Response.IndexOf('}', Timestart);
                        if (Timeend == -1) return;
                        TimeValue = Response.Substring(Timestart, Timeend - Timestart).Split(':');
                        if (TimeValue.Length <= 1) return;
                        if (DecSep == ".") TimeValue[1] = TimeValue[1].Replace(",", "."); else TimeValue[1] = TimeValue[1].Replace(".", ",");
                        DataLine.dy = Convert.ToDouble(TimeValue[1]);
                        Start = Timeend + 1;

                        Timestart = Response.IndexOf("SNR", Start);
                        if (Timestart == -1) return;
                        Timeend = (Response.IndexOf(',', Timestart) < Response.IndexOf('}', Timestart)) ? Response.IndexOf(',', Timestart) : Response.IndexOf('}', Timestart);
                        if (Timeend == -1) return;
                        TimeValue = Response.Substring(Timestart, Timeend - Timestart).Split(':');
                        if (TimeValue.Length <= 1) return;
                        if (DecSep == ".") TimeValue[1] = TimeValue[1].Replace(",", "."); else TimeValue[1] = TimeValue[1].Replace(".", ",");
                        DataLine.SNR = Convert.ToDouble(TimeValue[1]);
                        Start = Timeend + 1;

                        // Added only after all four fields were found and converted. A failed
                        // conversion throws to the catch, and earlier steps in the batch stay
                        // logged.
                        GuidingLog.Add(DataLine);

                    }
                }
            }
            catch (Exception e)
            {
                WriteTrace(e, TraceFile, FASTTrace.WriteTraceFile);
            }
        }

        #endregion
        #region Public Routines

        /// <summary>
        /// Makes sure PHD2 is running, connects to its server and checks that a profile is
        /// available. It returns false with ErrorMessage set on any failure. On success Running is
        /// true and the socket, stream and request counter are ready for the other methods.
        /// </summary>
        public bool LaunchPHD2()
        {
            ErrorMessage = "";
            int count;
            string Response = "";
            string profiles = "";

            // Looks for an existing process by name. Only when none is found is the configured
            // executable started.
            Process[] pname = Process.GetProcessesByName("phd2");

            if (pname.Length == 0)
            {
                try
                {

                    Process.Start(_path);
                    // Gives a newly started application five seconds to open its server before the
                    // connect below.
                    Thread.Sleep(5000);

                }
                catch (Exception e)
                {
                    WriteTrace(e, TraceFile, FASTTrace.WriteTraceFile);
                    ErrorMessage = e.Message;
                    return false;
                }
            }
            else
            {
                // An already running process is marked as running before the connection is made,
                // so Running can be true even if the connect or profile check later fails.
                Running = true;
            }
            count = 0;
            Connected = false;
            // Restarts the template request ids at 1 for this connection.
            _idnum = 0;
            while (count < 15 && !Connected)
            {
                try
                {

                    _phd2socket = new TcpClient();
                    // Any failure here returns false at once with the exception message, so the
                    // loop ends after one successful connect or on the first exception.
                    _phd2socket.Connect(_serveraddress, _portnumber);
                    Connected = true;
                }
                catch (Exception e)
                {
                    WriteTrace(e, TraceFile, FASTTrace.WriteTraceFile);
                    ErrorMessage = e.Message;
                    return false;

                }
            }
            if (!Connected)
            {
                ErrorMessage = "Can't connect to PHD2";
                return false;
            }
            try
            {
                _phd2serverstream = _phd2socket.GetStream();
                Response = GetMessageNew();   // empty the buffer
            }
            catch (Exception e)
            {
                WriteTrace(e, TraceFile, FASTTrace.WriteTraceFile);
                ErrorMessage = e.Message;
                return false;
            }


            // The first "name" value in the get_profile reply is taken as proof that a profile
            // exists. An empty result means no usable reply was read in the 500 ms window.
            profiles = SendRequestNew(GETPROFILE, "name", typeof(string));
            if (profiles == "")
            {
                ErrorMessage = "A profile must exist in PHD2";
                return false;
            }
            else
            {
                Running = true;
                return true;
            }

        }

        /// <summary>
        /// Asks whether PHD2's equipment is connected and returns true only when the reply with
        /// ID_CHECKEQUIPCONN carries a result that Convert.ToBoolean reads as true. A false result,
        /// a missing reply or unparseable text all end in the catch with ErrorMessage set and a
        /// false result.
        /// </summary>
        public bool CheckEquipmentConnection()
        {

            try
            {
                string Request = BuildRequest("get_connected", null, ID_CHECKEQUIPCONN);
                // Lowercasing gives the method, params and id keys the lowercase names of the
                // JSON-RPC request format.
                Request = Request.ToLower();
                Request = Request.Replace("]", "").Replace("[", "");
                SendRequestNewWithNoParse(Request);
                List<PHD2ResponseClass> Responses = new List<PHD2ResponseClass>();
                string MSG = string.Empty;
                MSG = GetMessageNew();
                Thread.Sleep(500);
                Responses = ParseJson<PHD2ResponseClass>(MSG);
                // When no line carries this ID, ParseJson returns null or the filtered list is
                // empty, and either case throws into the catch.
                if (!Convert.ToBoolean(Responses.Where(r => r.ID == ID_CHECKEQUIPCONN).ToList()[0].Result))
                    throw new Exception("PHD2 profile not connected");
                else return true;
            }
            catch (Exception e)
            {
                WriteTrace(e, TraceFile, FASTTrace.WriteTraceFile);
                ErrorMessage = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Sends the shutdown request and then closes and drops the socket, so any later request
        /// fails until LaunchPHD2 connects again. Running and Connected are not changed here.
        /// </summary>
        public bool Shutdown() // shutdown phd2 APP
        {
            ErrorMessage = "";
            if (!Running)
            {
                ErrorMessage = "PHD2 is not running";
                return false;
            }
            try
            {
                string Response = SendRequestNew(SHUTDOWN, "message", typeof(string));
                // The socket is closed whether or not a reply was read.
                _phd2socket.Close();
                _phd2socket = null;
                if (Response == "could not find star")
                {
                    ErrorMessage = "could not find star";
                    return false;
                }
                return true;
            }
            catch (Exception e)
            {
                WriteTrace(e, TraceFile, FASTTrace.WriteTraceFile);
                return false;
            }
        }
      
        /// <summary>
        /// Asks PHD2 to select a guide star. Only the exact message text "could not find star"
        /// counts as failure, so an empty or unread reply still returns true.
        /// </summary>
        public bool FindStar()
        {
            string Response;

            try
            {
                ErrorMessage = "";
                if (!Running)
                {
                    ErrorMessage = "PHD2 is not running";
                    return false;
                }
                // The value after the first "message" token in the reply is compared with the
                // failure text.
                Response = SendRequestNew(FINDSTAR, "message", typeof(string));
                if (Response == "could not find star")
                {
                    ErrorMessage = "could not find star";
                    return false;
                }
                // After a successful request, waits a further 1.5 seconds before returning.
                Thread.Sleep(1500);
                return true;
            }
            catch (Exception e)
            {
                WriteTrace(e, TraceFile, FASTTrace.WriteTraceFile);
            }
            return false;
        }

        /// <summary>
        /// Starts looping exposures and returns true once the request is sent, whatever the reply
        /// says. Guiding is cleared first in every case.
        /// </summary>
        public bool Looping() // loop the phd2 images
        {
            string Response;
            string Response1;

            try
            {
                Guiding = false;
                // A null read makes the Contains call below throw, and the method then returns
                // false through the catch.
                Response1 = GetMessageNew();  //flush the reply buffer
                // A guide step already in the buffer is taken to mean PHD2 is capturing, and no
                // loop request is sent.
                if (Response1.Contains(GUIDESTEP)) return true;
                ErrorMessage = "";
                if (!Running)
                {
                    ErrorMessage = "PHD2 is not running";
                    return false;
                }

                // The parsed reply is kept only in a local variable and does not affect the
                // result.
                Response = SendRequestNew(LOOPING, "message", typeof(string));


                return true;
            }

            catch (Exception e)
            {
                WriteTrace(e, TraceFile, FASTTrace.WriteTraceFile);
            }
            return false;
        }

        /// <summary>
        /// Starts guiding with the given settle parameters and blocks until PHD2 reports SettleDone
        /// or the settle timeout passes. It returns true and sets Guiding on SettleDone. If a guide
        /// step is already in the buffer it returns true without sending and leaves Guiding
        /// unchanged.
        /// </summary>
        public bool Guide(double SettlingPixels, int SettlingTimeout, int SettlingTime, bool Recalibration = false) // guide
        {
            string Response;
            string Request;
            List<PHD2ResponseClass> Responses;
            Stopwatch Timer;


            try
            {
                Response = GetMessageNew();
                // Returns early for the same reason as in Looping: the waiting events already show
                // guide steps.
                if (Response.Contains(GUIDESTEP)) return true;
                ErrorMessage = "";
                if (!Running)
                {
                    ErrorMessage = "PHD2 is not running";
                    return false;
                }


                // Argument order follows GuideRequest's signature (pixels, time, timeout), which
                // differs from this method's own parameter order.
                Request = GuideRequest(SettlingPixels, SettlingTime, SettlingTimeout, Recalibration);
                Thread.Sleep(1000);
                SendRequestNewWithNoParse(Request);
                Responses = new List<PHD2ResponseClass>();
                Timer = new Stopwatch();
                Timer.Start();
                // Polls once a second, parsing each batch into lines and looking at their Event
                // names. Replies to the guide request itself are not inspected.
                while (true)
                {
                    // Read and parse failures inside one poll are swallowed by the empty catch, so
                    // a partial line or null read just leads to the next poll.
                    try
                    {
                        Response = GetMessageNew();
                        Responses = ParseJson<PHD2ResponseClass>(Response);
                        // ParseJson returns null for a batch with no parseable line, which is
                        // replaced by an empty list here.
                        foreach (PHD2ResponseClass R in Responses ?? new List<PHD2ResponseClass>())
                        {
                            if (R.Event == SETTLEDONE)
                            {
                                Guiding = true;
                                return true;
                            }
                        }
                        // Whole seconds are compared, so a 60-second timeout ends the wait at the
                        // first poll after 61 seconds (61000 / 1000 = 61 > 60).
                        if (Timer.ElapsedMilliseconds / 1000 > SettlingTimeout)
                        {
                            Guiding = false;
                            Timer.Stop();
                            ErrorMessage = "PHD2 can't settle";
                            return false;
                        }
                    }
                    catch
                    {
                    }
                    Thread.Sleep(1000);

                }
            }
            catch (Exception e)
            {
                ErrorMessage = e.Message;
                WriteTrace(e, TraceFile, FASTTrace.WriteTraceFile);
                return false;
            }
        }

        /// <summary>
        /// Sends a dither request and returns true once the request is sent and one read is made.
        /// It does not wait for settling, so the caller must wait for the settle before relying on
        /// the new position.
        /// </summary>
        public bool Dither(double SettlingPixels, int SettlingTimeout, int SettlingTime, double DitherAmount)
        {
            try
            {
                ErrorMessage = "";
                if (!Running)
                {
                    ErrorMessage = "PHD2 is not running";
                    return false;
                }

                // GetPixelScale returns -1 on failure. A scale of 0 would make the division below
                // meaningless, so both are rejected.
                double pixelscale = GetPixelScale();
                if (pixelscale == -1 || pixelscale == 0) throw new Exception("Invalid pixel scale");
                // Converts the amount by the pixel scale before sending: an amount of 3.0 with a
                // scale of 1.5 gives 2.0.
                DitherAmount = DitherAmount / pixelscale;

                string Request = DitherRequest(SettlingPixels, SettlingTime, SettlingTimeout, DitherAmount);
                Thread.Sleep(1000);
                SendRequestNewWithNoParse(Request);
                string Response = GetMessageNew();
                // The parsed reply is not checked, so an error reply still returns true.
                List<PHD2ResponseClass> Responses = ParseJson<PHD2ResponseClass>(Response);
                return true;
            }
            catch (Exception e)
            {
                ErrorMessage = e.Message;
                WriteTrace(e, TraceFile, FASTTrace.WriteTraceFile);
                return false;
            }
        }

        /// <summary>
        /// Reads one batch from the socket, updates the public guide values and logs from it, and
        /// publishes the raw text to the global PHD2 response. It has no catch, so an exception
        /// from reading or parsing, such as from a null read, reaches the caller.
        /// </summary>
        public void ReadGuidingGuideLog() // Get the messages in the buffer
        {
            SNR = "";
            DeltaX = "";
            DeltaY = "";
            string Response = GetMessageNew();
            // All values below come from the first occurrence of each key in the batch, even when
            // the batch holds several events.
            if (Response.Contains(GUIDESTEP))
            {
                // Empty when the key was not found or the slice could not be taken.
                SNR = ParseResponseNew(Response, "SNR", typeof(double));
                // Only consecutive reads in which both the previous and the current SNR are empty
                // count toward the abort. Any non-empty SNR resets the counter, so the fifth such
                // read stops guiding.
                if (_snrold == "" && SNR == "")
                {
                    _snrnullcounter++;
                    if (_snrnullcounter > 4)
                    {
                        Guiding = false;
                        Abort = true;
                    }
                }
                else
                {
                    _snrnullcounter = 0;
                }
                _snrold = SNR;
                // Offsets stay as raw text, including any leading space and the sender's decimal
                // point.
                DeltaX = ParseResponseNew(Response, "dx", typeof(double));
                DeltaY = ParseResponseNew(Response, "dy", typeof(double));

                // The guide distances are also kept as text in the public fields before being
                // converted for the logs.
                RADistanceGuide = ParseResponseNew(Response, "RADistanceGuide", typeof(double));
                DECDistanceGuide = ParseResponseNew(Response, "DECDistanceGuide", typeof(double));
                Distances d = new Distances();
                d.RADistance = RADistanceGuide == "" ? 0 : Convert.ToDouble(RADistanceGuide.FASTReplaceDecSep());
                d.DECDistance = DECDistanceGuide == "" ? 0 : Convert.ToDouble(DECDistanceGuide.FASTReplaceDecSep());
                // Same day-and-seconds stamp that CheckForCalibrationFlip uses as its window
                // start: day 12 at 00:02:00 gives "12" + "00120" = 1200120.
                d.Timestamp = Convert.ToInt32(DateTime.Now.Day.ToString() + ((DateTime.Now.Hour*3600) + (DateTime.Now.Minute * 60) + DateTime.Now.Second).ToString("00000"));
                // DistanceLog takes a sample only when both distances were found, while
                // DistanceAll takes every sample.
                if (RADistanceGuide != "" && DECDistanceGuide != "")
                {
                    DistanceLog.Add(d);
                }
                DistanceAll.Add(d);
            }
            // The raw batch is published even when it holds no guide step.
            FASTGlobals.PHD2.Response = Response;
            // The same batch is also parsed step by step into GuidingLog.
            ParseGuiding(Response);
        }

        /// <summary>
        /// Returns PHD2's application state text from the reply with ID_APPSTATE. It returns an
        /// empty string when no such reply is in the single read, and also on any failure, with
        /// ErrorMessage set.
        /// </summary>
        public string GetAppState()
        {
            string Request;
            List<PHD2ResponseClass> Responses;
            string MSG;

            try
            {
                // The "mount" parameter is sent as a one-element params array.
                Request = BuildRequest("get_app_state", new string[] { "mount" }, ID_APPSTATE);
                SendRequestNewWithNoParse(Request);
                MSG = GetMessageNew();
                Responses = ParseJson<PHD2ResponseClass>(MSG);
                if (Responses.Count == 0) throw new Exception();
                // A batch with only events and no matching reply gives an empty string rather than
                // an error.
                if (Responses.Where(r => r.ID == ID_APPSTATE).ToList().Count == 0) return string.Empty;
                else return Responses.Where(r => r.ID == ID_APPSTATE).ToList()[0].Result;
            }
            catch (Exception e)
            {
                WriteTrace(e, TraceFile, FASTTrace.WriteTraceFile);
                ErrorMessage = e.Message;
                return string.Empty;
            }
        }

        /// <summary>
        /// Stops capture unless the application state already equals APPSTATE_STOPPED. It returns
        /// true only when the stop_capture reply's result is "0".
        /// </summary>
        public bool StopGuiding()
        {
            string Request;
            List<PHD2ResponseClass> Responses;
            string MSG;

            try
            {
                if (!Running)
                {
                    ErrorMessage = "PHD2 is not running";
                    return false;
                }
                // An empty state, from a failed or missing reply, does not match, so stop_capture
                // is still sent.
                if (GetAppState() == APPSTATE_STOPPED) return true;
                Request = BuildRequest("stop_capture", null, ID_STOPGUIDING);
                // Lowercasing gives the JSON-RPC key names. Removing brackets has no effect on
                // this request because it carries no params array.
                Request = Request.ToLower();
                Request = Request.Replace("]", "").Replace("[", "");
                SendRequestNewWithNoParse(Request);
                Responses = new List<PHD2ResponseClass>();
                MSG = string.Empty;
                MSG = GetMessageNew();
                Thread.Sleep(500);
                Responses = ParseJson<PHD2ResponseClass>(MSG);
                // Guiding is cleared once the request has been sent and read, before the reply is
                // checked, so it is false even when the missing reply below makes the method
                // return false.
                Guiding = false;
                return Responses.Where(r => r.ID == ID_STOPGUIDING).ToList()[0].Result == "0";
            }
            catch (Exception e)
            {
                WriteTrace(e, TraceFile, FASTTrace.WriteTraceFile);
                ErrorMessage = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Asks PHD2 to flip the mount calibration. It returns true only when the reply with
        /// ID_FLIPCALIB has result "0". CheckForCalibrationFlip calls it when its score passes the
        /// threshold.
        /// </summary>
        public bool FlipCalibration()
        {
            string Request;
            List<PHD2ResponseClass> Responses;
            string MSG;

            try
            {
                Request = BuildRequest("flip_calibration", new string[] {"mount"}, ID_FLIPCALIB);
                SendRequestNewWithNoParse(Request);
                MSG = GetMessageNew();
                Responses = ParseJson<PHD2ResponseClass>(MSG);
                if (Responses.Count == 0) throw new Exception();
                // A read without the matching reply throws here on the empty list and returns
                // false through the catch.
                if (Responses.Where(r => r.ID == ID_FLIPCALIB).ToList()[0].Result != "0") return false;
                else return true;
            }
            catch (Exception e)
            {
                WriteTrace(e, TraceFile, FASTTrace.WriteTraceFile);
                ErrorMessage = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Sends get_algo_param_names for the given axis text. It reports success in the same way
        /// as FindStar; the returned names are not parsed or kept.
        /// </summary>
        public bool GetAlgoParamsNames(string Axis)
        {
            string Response;

            try
            {
                ErrorMessage = "";
                if (!Running)
                {
                    ErrorMessage = "PHD2 is not running";
                    return false;
                }
                // The axis text is inserted into the template as is, inside the quotes of the
                // params array.
                Response = SendRequestNew(GETALGOPARAMNAMES.Replace("#P1", Axis), "message", typeof(string));
                if (Response == "could not find star")
                {
                    ErrorMessage = "could not find star";
                    return false;
                }
                Thread.Sleep(1500);
                return true;
            }
            catch (Exception e)
            {
                WriteTrace(e, TraceFile, FASTTrace.WriteTraceFile);
            }
            return false;
        }

        /// <summary>
        /// Waits 23 seconds while guiding runs, then scores the RA guide distances logged in that
        /// window and flips the calibration when they mostly grow in one direction. In this class
        /// only ReadGuidingGuideLog adds to DistanceLog, so it must keep running on another thread
        /// during the wait for any samples to appear.
        /// </summary>
        public bool CheckForCalibrationFlip()
        {
            int i;
            int numpos = 0;
            List<Distances> d = new List<Distances>();

            try
            {
                // Window start in the same day-and-seconds form as Distances.Timestamp.
                int starttimestamp = Convert.ToInt32(DateTime.Now.Day.ToString() + ((DateTime.Now.Hour * 3600) + (DateTime.Now.Minute * 60) + DateTime.Now.Second).ToString("00000"));
                // Blocks the calling thread for the whole wait.
                Thread.Sleep(23000);  //Allow for some guiding correction
                numpos = 0;
                // Skips samples from the first three seconds of the window.
                starttimestamp = starttimestamp + 3;
                d = new List<Distances>();
                // Copies the matching samples so that later additions to the log do not change the
                // scoring.
                d = DistanceLog.Where(x => x.Timestamp >= starttimestamp).ToList();
                // Fewer than four samples always returns false without flipping.
                if (d.Count > 3)  //if 4 samples or more
                {
                    i = 1;
                    while (i < d.Count)
                    {
                        // Each consecutive pair scores +1 when the RA distance grows in size. A
                        // pair that crosses sign also scores -1, and Math.Sign of 0 counts as its
                        // own sign.
                        if (Math.Abs(d[i].RADistance) > Math.Abs(d[i - 1].RADistance)) numpos++;
                        // With samples 0.5, 0.8, 1.1, 1.5, all positive, the four pairs score 3
                        // and the ratio is 3 / 3 = 1.0, which triggers a flip. If one pair shrinks
                        // instead, the score is 2 and the ratio 2 / 3 ≈ 0.67, which does not.
                        if (Math.Sign(d[i].RADistance) != Math.Sign(d[i - 1].RADistance)) numpos--;
                        i++;
                    }
                    // The score is divided by the number of pairs, one less than the sample count,
                    // and must exceed 0.8.
                    if (Convert.ToDouble(numpos) / (Convert.ToDouble(d.Count) - 1) > 0.8)
                    {
                        FlipCalibration(); // Flip the calibration
                        return true;
                    }
                    else return false;
                }
                else return false;
            }
            catch (Exception e)
            {
                WriteTrace(e, TraceFile, FASTTrace.WriteTraceFile);
            }
            return false;
        }

        /// <summary>
        /// Asks PHD2 to clear the mount calibration. It returns true only when the reply with
        /// ID_CLEARCALIB has result "0", and false with ErrorMessage set otherwise.
        /// </summary>
        public bool ClearCalibration()
        {
            string Request;
            List<PHD2ResponseClass> Responses;
            string MSG;

            try
            {
                Request = BuildRequest("clear_calibration", new string[] { "mount" }, ID_CLEARCALIB);
                SendRequestNewWithNoParse(Request);
                MSG = GetMessageNew();
                Responses = ParseJson<PHD2ResponseClass>(MSG);
                if (Responses.Count == 0) throw new Exception();
                if (Responses.Where(r => r.ID == ID_CLEARCALIB).ToList()[0].Result != "0") return false;
                else return true;
            }
            catch (Exception e)
            {
                WriteTrace(e, TraceFile, FASTTrace.WriteTraceFile);
                ErrorMessage = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Returns the current exposure as an integer from the get_exposure reply, or -1 when PHD2
        /// is not running or the value cannot be read or converted.
        /// </summary>
        public int GetExposure()
        {
            string SExp;
            int Exp;

            try
            {
                ErrorMessage = "";
                if (!Running)
                {
                    ErrorMessage = "PHD2 is not running";
                    return -1;
                }
                // Number mode returns the text after "result": up to the next comma or brace:
                // "result":2000, gives 2000.
                SExp = SendRequestNew(GETEXPOSURE, "result", typeof(double));
                // An empty or non-integer value throws here and the method returns -1.
                Exp = Convert.ToInt32(SExp);
                return Exp;
            }
            catch (Exception e)
            {
                WriteTrace(e, TraceFile, FASTTrace.WriteTraceFile);
            }
            return -1;
        }

        /// <summary>
        /// Sends set_exposure with the given value as the only parameter. It returns true only when
        /// the reply with ID_SETEXP has result "0". On failure the exception text only goes to the
        /// trace, so ErrorMessage stays empty.
        /// </summary>
        public bool SetExposure(int Exposure)
        {
            string Request;
            List<PHD2ResponseClass> Responses;
            string MSG;

            try
            {
                ErrorMessage = "";
                if (!Running)
                {
                    ErrorMessage = "PHD2 is not running";
                    return false;
                }
                // The object[] overload of BuildRequest is chosen here, so the integer is
                // serialized as a number inside the params array.
                Request = BuildRequest("set_exposure", new object[] { Exposure }, ID_SETEXP);
                SendRequestNewWithNoParse(Request);
                MSG = GetMessageNew();
                Responses = ParseJson<PHD2ResponseClass>(MSG);
                if (Responses.Count == 0) throw new Exception("Unable to set exposure");
                if (Responses.Where(r => r.ID == ID_SETEXP).ToList()[0].Result != "0") throw new Exception("Unable to set exposure");
                else return true;
            }
            catch (Exception e)
            {
                // A missing or non-zero reply ends here and the method returns false.
                WriteTrace(e, TraceFile, FASTTrace.WriteTraceFile);
            }
            return false;
        }

        /// <summary>
        /// Sets the guide lock position to X, Y with exact set to false. It returns true only when
        /// the reply with ID_SETLOCKPOSITION has result "0".
        /// </summary>
        public bool SetLockPosition(double X, double Y)
        {
            PHD2SetLockPositionParameters Params;
            string Request;
            string MSG;
            List<PHD2ResponseClass> Responses;

            try
            {
                ErrorMessage = "";
                if (!Running)
                {
                    ErrorMessage = "PHD2 is not running";
                    return false;
                }
                // Serialized as {"x":..,"y":..,"exact":false} once the request is lowercased.
                // JSON.NET writes the numbers with a decimal point whatever the local culture.
                Params = new PHD2SetLockPositionParameters();
                Params.X = X;
                Params.Y = Y;
                Params.exact = false;
                Request = BuildRequest("set_lock_position", new object[] { Params }, ID_SETLOCKPOSITION);
                // Lowercasing turns the serialized Method, Params and ID keys into the JSON-RPC
                // method, params and id.
                Request = Request.ToLower();
                // Removing the brackets turns the one-element params array into the parameter
                // object itself, so params is sent as a named object.
                Request = Request.Replace("]", "").Replace("[", "");
                SendRequestNewWithNoParse(Request);
                MSG = GetMessageNew();
                Responses = ParseJson<PHD2ResponseClass>(MSG);
                if (Responses.Count == 0) throw new Exception("Unable to set lock position");
                if (Responses.Where(r => r.ID == ID_SETLOCKPOSITION).ToList()[0].Result != "0") throw new Exception("Unable to set lock position");
                else return true;
            }
            catch (Exception e)
            {
                WriteTrace(e, TraceFile, FASTTrace.WriteTraceFile);
                ErrorMessage = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Returns the text after the first "filename" token in the save_image reply. It returns an
        /// empty string when PHD2 is not running, when no reply was read or on failure.
        /// </summary>
        public string SaveImage() // save the image and return the path to the image
        {
            string Response;

            try
            {
                ErrorMessage = "";
                if (!Running)
                {
                    ErrorMessage = "PHD2 is not running";
                    return "";
                }
                // Escape sequences in the returned path are left undecoded, because
                // ParseResponseNew only strips the quotes.
                Response = SendRequestNew(SAVEIMAGE, "filename", typeof(string));
                return Response;
            }
            catch (Exception e)
            {
                WriteTrace(e, TraceFile, FASTTrace.WriteTraceFile);
            }
            return string.Empty;
        }

        /// <summary>
        /// Splits a batch into lines and deserializes each line on its own as T. Lines that fail,
        /// such as a partial line at the end of a read or one whose shape does not fit T, are
        /// skipped. It returns null rather than an empty list when nothing parsed, including for
        /// null input.
        /// </summary>
        public List<T> ParseJson<T>(string Response)
        {
            try
            {
                // Both separators are listed so that lines ending in either form split cleanly,
                // and empty entries are dropped.
                string[] Splitter = { "\n", "\r\n" };
                string[] Parts = Response.Split(Splitter,StringSplitOptions.RemoveEmptyEntries);
                List<T> Result = new List<T>();
                foreach (string part in Parts)
                {
                    // One bad line must not discard the good lines of the same batch, so each line
                    // gets its own try.
                    try 
                    { 
                        Result.Add(JsonConvert.DeserializeObject<T>(part));
                    }
                    catch
                    {

                    }
                }
                // Callers that go straight to Count or an index on a null result throw into their
                // own catch.
                return (Result.Count == 0 ? null : Result);
            }
            catch (Exception) { return null; }
        }

        /// <summary>
        /// Serializes a JSON-RPC request and lowercases all of it. A null Parameter picks the class
        /// without a params field, otherwise the array becomes params: get_app_state with "mount"
        /// and ID 9998 gives {"method":"get_app_state","params":["mount"],"id":9998}.
        /// </summary>
        public string BuildRequest(string Method, string[] Parameter, int ID)
        {
            try
            {
                string Request;
                if (Parameter != null)
                {
                    PHD2RequestClass ReqClass = new PHD2RequestClass();
                    ReqClass.Params = Parameter;
                    ReqClass.Method = Method;
                    ReqClass.ID = ID;
                    Request = JsonConvert.SerializeObject(ReqClass);
                    // Lowercasing gives the key names the JSON-RPC format uses, and it also
                    // lowercases any string values in the parameters.
                    Request = Request.ToLower();
                    return Request;
                }
                else
                {
                    PHD2RequestNoParamsClass ReqClass = new PHD2RequestNoParamsClass();
                    ReqClass.Method = Method;
                    ReqClass.ID = ID;
                    Request = JsonConvert.SerializeObject(ReqClass);
                    Request = Request.ToLower();
                    return Request;
                }
            }
            catch { return null; }
        }

        /// <summary>
        /// Same as the string[] overload, for parameters that are numbers, booleans or objects.
        /// JSON.NET serializes each element by its runtime type.
        /// </summary>
        public string BuildRequest(string Method, object[] Parameter, int ID)
        {
            try
            {
                string Request;
                if (Parameter != null)
                {
                    PHD2RequestClass ReqClass = new PHD2RequestClass();
                    ReqClass.Params = Parameter;
                    ReqClass.Method = Method;
                    ReqClass.ID = ID;
                    Request = JsonConvert.SerializeObject(ReqClass);
                    Request = Request.ToLower();
                    return Request;
                }
                else
                {
                    PHD2RequestNoParamsClass ReqClass = new PHD2RequestNoParamsClass();
                    ReqClass.Method = Method;
                    ReqClass.ID = ID;
                    Request = JsonConvert.SerializeObject(ReqClass);
                    Request = Request.ToLower();
                    return Request;
                }
            }
            catch { return null; }
        }

        /// <summary>
        /// Builds the guide request with settle pixels, time and timeout and the recalibrate flag,
        /// for Guide to send.
        /// </summary>
        public string GuideRequest(double Pixels, int Time, int Timeout, bool Recalibration)
        {
            try
            {
                PHD2SettleParameters SettleParameters = new PHD2SettleParameters();
                SettleParameters.Pixels = Pixels;
                SettleParameters.Time = Time;
                SettleParameters.Timeout = Timeout;
                // After the brackets are stripped, "params" holds one object with named settle
                // and recalibrate members. The fixed id of 1 here is never matched by any ID_ constant.
                string MSG = BuildRequest("guide", new object[] { new { Settle = SettleParameters, Recalibrate = Recalibration } }, 1);
                MSG = MSG.ToLower();
                // With 1.5 pixels, time 10 and timeout 60 the text becomes
                // {"method":"guide","params":{"settle":{"pixels":1.5,"time":10,"timeout":60},"recalibrate":false},"id":1}.
                MSG = MSG.Replace("]", "").Replace("[", "");
                return MSG;
            }
            catch { return string.Empty; }
        }

        /// <summary>
        /// Builds the dither request for Dither in the same way as GuideRequest: after the brackets
        /// are removed, params is a single object and the id is 1.
        /// </summary>
        public string DitherRequest(double Pixels, int Time, int Timeout,double DitherAmount)
        {
            try
            {
                // Serializes in declaration order, so params becomes
                // {"amount":..,"settle":{"pixels":..,"time":..,"timeout":..}}.
                PHD2Dither dither = new PHD2Dither();
                PHD2SettleParameters SettleParameters = new PHD2SettleParameters();
                SettleParameters.Pixels = Pixels;
                SettleParameters.Time = Time;
                SettleParameters.Timeout = Timeout;
                dither.settle = SettleParameters;
                dither.amount = DitherAmount;
                // The object[] overload is used, so the PHD2Dither instance is serialized as an
                // object.
                string MSG = BuildRequest("dither", new object[] { dither }, 1);
                MSG = MSG.ToLower();
                MSG = MSG.Replace("]", "").Replace("[", "");
                return MSG;
            }
            catch { return string.Empty; }
        }

        /// <summary>
        /// Returns whether PHD2 reports the mount as calibrated, from the reply with
        /// ID_GETCALIBSTATUS. Any missing reply or failure returns false with ErrorMessage set, so
        /// false does not by itself mean not calibrated.
        /// </summary>
        public bool GetCalibrationStatus()
        {
            string Request;
            List<PHD2ResponseClass> Responses;
            string MSG;

            try
            {
                Request = BuildRequest("get_calibrated", null, ID_GETCALIBSTATUS);
                SendRequestNewWithNoParse(Request);
                MSG = GetMessageNew();
                Responses = ParseJson<PHD2ResponseClass>(MSG);
                // A null parse result throws with whatever ErrorMessage already holds as its text.
                if (Responses == null) throw new Exception(ErrorMessage);
                if (Responses.Count == 0) throw new Exception("Unable to get calibration status");
                if (Responses.Where(r => r.ID == ID_GETCALIBSTATUS).Count() == 0) throw new Exception("Unable to get calibration status");
                // Convert.ToBoolean reads the result text, which JSON.NET fills from the reply's
                // boolean.
                return Convert.ToBoolean(Responses.Where(r => r.ID == ID_GETCALIBSTATUS).ToList()[0].Result);
            }
            catch (Exception e)
            {
                WriteTrace(e, TraceFile, FASTTrace.WriteTraceFile);
                ErrorMessage = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Reads the mount calibration and returns x rate, y rate and declination in that order.
        /// The reply's result is an object, so it is parsed as PHD2ResponseClass1.
        /// </summary>
        public double[] GetCalibrationData()
        {
            // Failure values: -1, -1 and -99 are returned unchanged whenever the reply cannot be
            // read, so callers detect failure by these values.
            double[] Results = new double[3];
            Results[0] = -1;
            Results[1] = -1;
            Results[2] = -99;
            string Request;
            List<PHD2ResponseClass1> Responses;
            string MSG;

            try
            {
                Request = BuildRequest("get_calibration_data", new string[] { "mount" }, ID_GETCALIBDATA);
                SendRequestNewWithNoParse(Request);
                MSG = GetMessageNew();
                Responses = ParseJson<PHD2ResponseClass1>(MSG);
                if (Responses == null) throw new Exception(ErrorMessage);
                if (Responses.Count == 0) throw new Exception("Unable to get calibration data");
                if (Responses.Where(r => r.ID == ID_GETCALIBDATA).Count() == 0) throw new Exception("Unable to get calibration data");
                // Each entry is filled from the first reply carrying ID_GETCALIBDATA. A field
                // missing from that reply stays 0 as deserialized.
                Results[0] = Responses.Where(r => r.ID == ID_GETCALIBDATA).ToList()[0].Result.xRate;
                Results[1] = Responses.Where(r => r.ID == ID_GETCALIBDATA).ToList()[0].Result.yRate;
                Results[2] = Responses.Where(r => r.ID == ID_GETCALIBDATA).ToList()[0].Result.declination;
                return Results;
            }
            catch (Exception e)
            {
                WriteTrace(e, TraceFile, FASTTrace.WriteTraceFile);
                ErrorMessage = e.Message;
                return Results;
            }
        }

        /// <summary>
        /// Returns PHD2's pixel scale as a number, or -1 when the reply is missing or cannot be
        /// converted, with ErrorMessage set. Dither relies on the -1 to refuse to send.
        /// </summary>
        public double GetPixelScale()
        {
            string Request;
            List<PHD2ResponseClass> Responses;
            string MSG;
            double Scale;

            try
            {
                Request = BuildRequest("get_pixel_scale", null, ID_GETPIXSCALE);
                SendRequestNewWithNoParse(Request);
                MSG = GetMessageNew();
                Responses = ParseJson<PHD2ResponseClass>(MSG);
                if (Responses.Count == 0) throw new Exception("Unable to get pixel scale");
                if (Responses.Where(r => r.ID == ID_GETPIXSCALE).Count() == 0) throw new Exception("Unable to get pixel scale");
                // The result text passes through FASTReplaceDecSep before conversion with the
                // current culture.
                Scale = Convert.ToDouble(Responses.Where(r => r.ID == ID_GETPIXSCALE).ToList()[0].Result.FASTReplaceDecSep());
                return Scale;
            }
            catch (Exception e)
            {
                WriteTrace(e, TraceFile, FASTTrace.WriteTraceFile);
                ErrorMessage = e.Message;
                return -1;
            }
        }

        /// <summary>
        /// Selects a PHD2 profile by its numeric id. It returns true only when the reply with
        /// ID_SETPROFILE has result "0", and false with ErrorMessage set otherwise.
        /// </summary>
        public bool SetProfile(int ProfileID)
        {
            string Request;
            List<PHD2ResponseClass> Responses;
            string MSG;

            try
            {
                ErrorMessage = "";
                if (!Running)
                {
                    ErrorMessage = "PHD2 is not running";
                    return false;
                }
                Request = BuildRequest("set_profile", new object[] { ProfileID }, ID_SETPROFILE);
                SendRequestNewWithNoParse(Request);
                MSG = GetMessageNew();
                Responses = ParseJson<PHD2ResponseClass>(MSG);
                if (Responses.Count == 0) throw new Exception("Unable to set PHD2 profile");
                if (Responses.Where(r => r.ID == ID_SETPROFILE).ToList()[0].Result != "0") throw new Exception("Unable to set PHD2 profile");
                else return true;
            }
            catch (Exception e)
            {
                WriteTrace(e, TraceFile, FASTTrace.WriteTraceFile);
                ErrorMessage = e.Message;
            }
            return false;
        }

        /// <summary>
        /// Asks PHD2 to connect the equipment of the current profile. It returns true only when the
        /// reply with ID_SETCONNECTED arrives within about 60 seconds with result "0".
        /// </summary>
        public bool SetConnected()
        {
            string Request;
            List<PHD2ResponseClass> Responses;
            Stopwatch Timer;

            try
            {
                ErrorMessage = "";
                if (!Running)
                {
                    ErrorMessage = "PHD2 is not running";
                    return false;
                }
                Request = BuildRequest("set_connected", new object[] { true }, ID_SETCONNECTED);
                SendRequestNewWithNoParse(Request);
                Timer = new Stopwatch();
                Timer.Start();
                Responses = new List<PHD2ResponseClass>();
                // Unlike the single-read methods, it keeps reading once a second and gathers every
                // parsed line until the reply with its ID shows up, so a slow answer is still
                // caught.
                while (Responses.Where(r => r.ID == ID_SETCONNECTED).ToList().Count == 0)
                {
                    List<PHD2ResponseClass> CheckResponses = ParseJson<PHD2ResponseClass>(GetMessageNew());
                    if (CheckResponses != null) Responses.AddRange(CheckResponses);
                    Thread.Sleep(1000);
                    // Checked after each one-second poll, so the wait can run a little past 60
                    // seconds before failing.
                    if (Timer.ElapsedMilliseconds > 60000) throw new Exception("Unable to connect the profile");
                }
                Timer.Stop();
                if (Responses.Where(r => r.ID == ID_SETCONNECTED).ToList()[0].Result != "0") throw new Exception("Unable to connect the profile");
                else return true;
            }
            catch (Exception e)
            {
                WriteTrace(e, TraceFile, FASTTrace.WriteTraceFile);
                ErrorMessage = e.Message;
            }
            return false;
        }

        /// <summary>
        /// Returns one "id-name" string per profile PHD2 reports, such as "2-Main" for profile 2
        /// named Main. It returns null when PHD2 is not running or the reply cannot be read, with
        /// ErrorMessage set.
        /// </summary>
        public List<string> GetProfiles()
        {
            string Request;
            List<PHD2ResponseClass2> Responses;
            string MSG;
            List<string> Result;

            try
            {
                ErrorMessage = "";
                if (!Running)
                {
                    ErrorMessage = "PHD2 is not running";
                    return null;
                }
                // A one-element array holding null is sent as params [null].
                Request = BuildRequest("get_profiles", new object[1], ID_GETPROFILES);
                SendRequestNewWithNoParse(Request);
                MSG = GetMessageNew();
                Responses = ParseJson<PHD2ResponseClass2>(MSG);
                if (Responses.Count == 0) throw new Exception("Error in getting PHD2 profiles");
                if (Responses.Where(r => r.ID == ID_GETPROFILES).Count() == 0) throw new Exception("Error in getting PHD2 profiles");
                // The reply's result is an array of profile objects, hence PHD2ResponseClass2.
                // Each entry is formatted from its id and name.
                Result = Responses.Where(r => r.ID == ID_GETPROFILES).ToList()[0].Result.ToList().Select(r => string.Format("{0}-{1}",r.id, r.name)).ToList();
                return Result;
            }
            catch (Exception e)
            {
                WriteTrace(e, TraceFile, FASTTrace.WriteTraceFile);
                ErrorMessage = e.Message;
            }
            return null;
        }
        #endregion
        #region Classes

        /// <summary>
        /// Shape of the object inside a reply's result: profile entries use id, name and selected,
        /// and calibration data uses xRate, yRate and declination. JSON.NET matches names
        /// case-insensitively, and fields missing from a reply keep their default values.
        /// </summary>
        public class PHD2ResultClass
        {
            public int id { get; set; }
            public string name { get; set; }
            public bool selected { get; set; }
            public double xRate { get; set; }
            public double yRate { get; set; }
            public double declination { get; set; }
        }

        /// <summary>
        /// One line of server output, either an event, which fills Event and the guide-step fields,
        /// or a reply, which fills Jsonrpc, Result and ID. Replies whose result is an object or an
        /// array fail to deserialize into the string Result, and ParseJson skips them.
        /// </summary>
        public class PHD2ResponseClass
        {
            public string Event { get; set; }
            public double Timestamp { get; set; }
            public string Host { get; set; }
            public int Inst { get; set; }
            public int Frame { get; set; }
            public string Jsonrpc { get; set; }
            public string Result { get; set; }
            public int ID { get; set; }
            public double X { get; set; }
            public double Y { get; set; }
            public int StarMass { get; set; }
            public double dx { get; set; }
            public double dy { get; set; }
            public double SNR { get; set; }
            public double HFD { get; set; }
            public double AvgDist { get; set; }
            public double RADistanceRaw { get; set; }
            public double DECDistanceRaw { get; set; }
            public double RADistanceGuide { get; set; }
            public double DECDistanceGuide { get; set; }
            public double RADuration { get; set; }
            public double DECDuration { get; set; }
            public string RADirection { get; set; }
            public string DECDirection { get; set; }
        }

        /// <summary>
        /// Same fields as PHD2ResponseClass, with Result as a single object. GetCalibrationData
        /// parses with it.
        /// </summary>
        public class PHD2ResponseClass1
        {
            public string Event { get; set; }
            public double Timestamp { get; set; }
            public string Host { get; set; }
            public int Inst { get; set; }
            public int Frame { get; set; }
            public string Jsonrpc { get; set; }
            public int ID { get; set; }
            public double X { get; set; }
            public double Y { get; set; }
            public int StarMass { get; set; }
            public double dx { get; set; }
            public double dy { get; set; }
            public double SNR { get; set; }
            public double HFD { get; set; }
            public double AvgDist { get; set; }
            public double RADistanceRaw { get; set; }
            public double DECDistanceRaw { get; set; }
            public double RADistanceGuide { get; set; }
            public double DECDistanceGuide { get; set; }
            public double RADuration { get; set; }
            public double DECDuration { get; set; }
            public string RADirection { get; set; }
            public string DECDirection { get; set; }
            public PHD2ResultClass Result { get; set; }
        }

        /// <summary>
        /// Same fields, with Result as an array of objects. GetProfiles parses with it.
        /// </summary>
        public class PHD2ResponseClass2
        {
            public string Event { get; set; }
            public double Timestamp { get; set; }
            public string Host { get; set; }
            public int Inst { get; set; }
            public int Frame { get; set; }
            public string Jsonrpc { get; set; }
            public int ID { get; set; }
            public double X { get; set; }
            public double Y { get; set; }
            public int StarMass { get; set; }
            public double dx { get; set; }
            public double dy { get; set; }
            public double SNR { get; set; }
            public double HFD { get; set; }
            public double AvgDist { get; set; }
            public double RADistanceRaw { get; set; }
            public double DECDistanceRaw { get; set; }
            public double RADistanceGuide { get; set; }
            public double DECDistanceGuide { get; set; }
            public double RADuration { get; set; }
            public double DECDuration { get; set; }
            public string RADirection { get; set; }
            public string DECDirection { get; set; }
            public PHD2ResultClass[] Result { get; set; }
        }

        /// <summary>
        /// Serialized with keys Method, Params and ID, which BuildRequest lowercases to method,
        /// params and id.
        /// </summary>
        public class PHD2RequestClass
        {
            public string Method { get; set; }
            public object[] Params { get; set; }
            public int ID { get; set; }
        }

        /// <summary>
        /// Used when a request has no parameters, so no params key is written at all.
        /// </summary>
        public class PHD2RequestNoParamsClass
        {
            public string Method { get; set; }
            public int ID { get; set; }
        }

        /// <summary>
        /// Serialized inside the settle member of the guide and dither requests as pixels, time and
        /// timeout after lowercasing.
        /// </summary>
        public class PHD2SettleParameters
        {
            public double Pixels { get; set; }
            public int Time { get; set; }
            public int Timeout { get; set; }
        }

        /// <summary>
        /// Sent as params by SetLockPosition, with keys x, y and exact after lowercasing.
        /// </summary>
        public class PHD2SetLockPositionParameters
        {
            public double X { get; set; }
            public double Y { get; set; }
            public bool exact { get; set; }
        }

        public class PHD2RecalibrateClass
        {
            public bool Recalibrate { get; set; }
        }

        /// <summary>
        /// Declared order puts amount before settle in the serialized dither params.
        /// </summary>
        public class PHD2Dither
        {
            public double amount { get; set; }
            public PHD2.PHD2SettleParameters settle { get; set; }
        }

        public class PHD2Settle
        {
            public PHD2SettleParameters Settle { get; set; }
        }

        #endregion
    }
}
