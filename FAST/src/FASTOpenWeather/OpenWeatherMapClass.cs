/*
 * Builds a request URL for one location, fetches the forecast JSON over HTTP and turns it into an
 * OWMResponse. GetWeatherInfo returns the body as a list of text chunks and QueryServer returns it
 * as one string. Each result feeds the matching ParseJson overload, which yields null on any
 * failure. The constructor fills the URL that both fetchers read. After deserializing, ParseJson
 * sets LocalTime on every minutely and hourly entry from its dt value.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Net;
using System.Runtime.Remoting.Messaging;

namespace FAST.FASTOpenWeather
{
    public class OpenWeatherMapClass
    {
        private string _url;

        public OpenWeatherMapClass(double Longitude, double Latitude)
        {
            // The parameters arrive longitude first, but the format string gets latitude, then
            // longitude, then the API key as its arguments 0, 1 and 2.
            _url = string.Format(FASTGlobals.OpenWeatherMapClass.OpenWeatherMapURL, Latitude.FASTToString(), Longitude.FASTToString(),FASTGlobals.OpenWeatherMapClass.OpenWeatherMapAPIKey);
        }

        /// <summary>
        /// Parses the JSON-string received from OneCall API 3.0 by openweathermap.org
        /// </summary>
        /// <param name="Response">Converted JSON-string</param>
        public OWMResponse ParseJson(string Response)
        {
            try
            {
                // An empty body, such as QueryServer returns when its download fails, is routed to
                // the catch so the caller gets null.
                if (Response == string.Empty)
                    throw new Exception();

                var ResponseData = Response;

                var owm = new OWMResponse();

                owm = Newtonsoft.Json.JsonConvert.DeserializeObject<OWMResponse>(ResponseData);

                // The minutely and hourly lists stay null when the JSON lacks those keys, so each
                // loop is guarded.
                if (owm.minutely != null)
                {
                    foreach (var minutely in owm.minutely)
                    {
                        // LocalTime has no JSON counterpart and is only set here from the dt
                        // timestamp by the shared helper.
                        minutely.LocalTime =
                            FASTGlobals.Tools.UnixTimeStampToDateTime(minutely.dt);
                    }
                }

                if (owm.hourly != null)
                {
                    foreach (var hourly in owm.hourly)
                    {
                        hourly.LocalTime =
                            FASTGlobals.Tools.UnixTimeStampToDateTime(hourly.dt);
                    }
                }

                return owm;
            }
            catch (Exception ex)
            {
                // Any deserialization or conversion error becomes a null result rather than an
                // exception.
                return null;
            }
        }

        public OWMResponse ParseJson(List<string> Response)
        {
            try
            {
                if (Response == null)
                    throw new Exception("");

                string ResponseData = "";

                // Rejoins the chunks in order, so the output of GetWeatherInfo yields the full
                // body; an empty list gives an empty string, which the string overload turns into
                // null.
                foreach (string d in Response)
                    ResponseData += d;

                return ParseJson(ResponseData);
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        public List<string> GetWeatherInfo()
        {
            try
            {
                // Forces TLS 1.2 for every request in the process, not just this one.
                System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                System.Net.ServicePointManager.MaxServicePointIdleTime = -1;
                ServicePointManager.Expect100Continue = false;

                HttpWebRequest httpWebRequest = (HttpWebRequest) WebRequest.Create(_url);
                // A value of -1 disables these timeouts, so a stalled server blocks the call
                // indefinitely.
                httpWebRequest.Timeout = -1;
                httpWebRequest.ReadWriteTimeout = -1;
                httpWebRequest.Method = "GET";
                httpWebRequest.PreAuthenticate = true;
                httpWebRequest.UseDefaultCredentials = true;
                httpWebRequest.ProtocolVersion = System.Net.HttpVersion.Version10;
                httpWebRequest.KeepAlive = false;
                httpWebRequest.ServicePoint.MaxIdleTime = -1;
                httpWebRequest.ServicePoint.ConnectionLeaseTimeout = -1;
                httpWebRequest.ServicePoint.Expect100Continue = false;
                httpWebRequest.ServicePoint.ConnectionLimit = 1;

                List<string> Responsedata = new List<string>();

                Stopwatch stopWatch = new Stopwatch();
                stopWatch.Start();
                using (var Response = (HttpWebResponse) httpWebRequest.GetResponse())
                {
                    using (Stream stream = Response.GetResponseStream())
                    {
                        using (StreamReader sr = new StreamReader(stream))
                        {
                            int Len;

                            // Reads the body in blocks of at most 1000 characters; a
                            // 2500-character body becomes chunks of 1000, 1000 and 500. The loop
                            // stops when Read returns 0 at the end of the stream.
                            do
                            {
                                char[] Buffer = new char[1000];
                                Len = sr.Read(Buffer, 0, 1000);
                                if (Len != 0)
                                {
                                    string s = new string(Buffer, 0, Len);
                                    Responsedata.Add(s);
                                }
                            } while (Len > 0);
                        }
                    }

                    Response.Close();
                }

                stopWatch.Stop();

                return Responsedata;
            }
            catch (Exception eX)
            {
                // Network or read errors return null, which ParseJson(List) also maps to null.
                return null;
            }
        }

        public string QueryServer()
        {
            try
            {
                var WebClient = new WebClient();
                return WebClient.DownloadString(_url);
            }
            catch
            {
                // Failure is signalled by an empty string, not null.
                return string.Empty;
            }
        }

        /// <summary>
        /// Newtonsoft fills these public fields by matching the lower-case JSON key names; dt holds
        /// a Unix timestamp.
        /// </summary>
        public class OWMResponse
        {
            public double lat;

            public double lon;

            public string timezone;

            public long timezone_offset;

            public currentclass current;

            public class currentclass
            {
                public long dt;

                public int sunrise;
            }
            
            public List<minutelyclass> minutely;

            public class minutelyclass
            {
                public long dt;

                public DateTime LocalTime;

                public double precipitation;
            }
            
            public List<hourlyclass> hourly;

            public class hourlyclass
            {
                public long dt;

                public DateTime LocalTime;

                public double clouds;

                public double pop;
            }
        }
    }
}
