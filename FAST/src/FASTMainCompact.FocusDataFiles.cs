/*
 * Loads autofocus reference data from files into shared lists on FASTGlobals.FASTAutofocus, and
 * forwards settings loading to an overload with a fixed path. Filter data comes from an XML file
 * and fills FilterMagData. Blacklisted HIP entries come from a semicolon-separated text file and
 * fill BlackListedHIPs. Both loaders write any exception to the trace file instead of throwing it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

namespace FAST
{
    public partial class FASTMainCompact : Form
    {
        private void loadsettingsfromfile()
        {
            // The path is built from FASTMyDocumentsPath, giving
            // "<FASTMyDocumentsPath>\FAST\tmp\config.fast".
            loadsettingsfromfile(string.Format("{0}\\FAST\\tmp\\config.fast", FASTGlobals.FASTMyDocumentsPath));
        }

        private void loadFilterData()
        {
            try
            {
                // When the file is missing, FilterMagData keeps whatever it held before.
                if (File.Exists(FASTGlobals.FASTAutofocus.FILTERDATAFILENAME))
                {
                    // Clearing first makes a reload replace the list rather than append to it. If
                    // parsing fails partway, the list holds only the filters added before the
                    // failure.
                    FASTGlobals.FASTAutofocus.FilterMagData.Clear();
                    XDocument filterData = XDocument.Load(FASTGlobals.FASTAutofocus.FILTERDATAFILENAME);
                    XElement filterDataElements = filterData.Element("FILTERS");

                    // Each child of the FILTERS root becomes one entry, whatever that child's name
                    // is.
                    foreach (XElement fd in filterDataElements.Elements())
                    {
                        FASTGlobals.FASTAutofocus.FilterMagDataClass newFilterData = new FASTGlobals.FASTAutofocus.FilterMagDataClass();

                        foreach (XElement fde in fd.Elements())
                        {
                            // Unknown element names are ignored, and missing ones leave the field
                            // at its default value.
                            switch (fde.Name.LocalName)
                            {
                                case "FilterID":
                                    newFilterData.FilterID = fde.Value;
                                    break;
                                case "FilterName":
                                    newFilterData.FilterName = fde.Value;
                                    break;
                                case "MaxFrom":
                                    newFilterData.MagFrom = Convert.ToDouble(fde.Value.FASTReplaceDecSep());
                                    break;
                                case "MaxTo":
                                    newFilterData.MagTo = Convert.ToDouble(fde.Value.FASTReplaceDecSep());
                                    break;
                                case "TargetExposure":
                                    newFilterData.TargetExposure = Convert.ToDouble(fde.Value.FASTReplaceDecSep());
                                    break;
                                case "TargetExposureTolerance":
                                    newFilterData.TargetExposureTolerance = Convert.ToDouble(fde.Value.FASTReplaceDecSep());
                                    break;
                                case "HFDForAFReRun":
                                    newFilterData.HFDForAFReRun = Convert.ToDouble(fde.Value.FASTReplaceDecSep());
                                    break;
                            }
                        }

                        // An entry is added only after all of its child elements have been read.
                        FASTGlobals.FASTAutofocus.FilterMagData.Add(newFilterData);
                    }
                }
            }
            catch (Exception exc)
            {
                FASTTools.Tools.WriteTrace(exc, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
            }
        }

        /// <summary>
        /// load HIPS list with notable double stars and other suspicous things that are not suitable for autofocus
        /// </summary>
        private void loadBlackListedHIP()
        {
            try
            {
                // When the file is missing, the existing blacklist stays unchanged.
                if (!File.Exists(FASTGlobals.FASTAutofocus.BLACKLISTFILENAME))
                    return;

                StreamReader sr = new StreamReader(FASTGlobals.FASTAutofocus.BLACKLISTFILENAME);
                string text = sr.ReadToEnd();

                // Line breaks are removed before the split, so "A;B;\r\nC;" becomes "A;B;C;" and
                // splits into "A", "B", "C" and "". The empty piece is dropped on the next line,
                // and entries are not trimmed.
                List<string> HIPListFromFile = text.Replace(Environment.NewLine, "").Split(';').ToList();
                HIPListFromFile = HIPListFromFile.Where(fc => fc != string.Empty).ToList();
                // The list is cleared only after the file has been read and split.
                FASTGlobals.FASTAutofocus.BlackListedHIPs.Clear();
                foreach (var HIP in HIPListFromFile) FASTGlobals.FASTAutofocus.BlackListedHIPs.Add(HIP);

                sr.Close();
            }
            catch (Exception exc)
            {
                FASTTools.Tools.WriteTrace(exc, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
            }
        }
    }
}
