/*
 * Loads autofocus support data from files into shared static collections on
 * FASTGlobals.FASTAutofocus: a parameterless settings load from a fixed path, per-filter magnitude
 * and exposure data from XML, and a semicolon-separated blacklist of HIP entries. Each loader acts
 * only when its file exists and writes any exception to the trace file instead of rethrowing it.
 */
using System;
using System.Linq;
using System.IO;
using System.Xml.Linq;
using FASTTools;
using System.Collections.Generic;
using ASCOM.DeviceInterface;
using System.Windows.Forms;
using Microsoft.WindowsAPICodePack.Dialogs;
using static FAST.FASTGlobals.FASTAutofocus;
using Recognition;
using ProgressBars.Basic;
using System.Net.NetworkInformation;

namespace FAST
{
    public partial class FASTMain : Form
    {
        #region Private Methods: Initializations/Actions/Load/Save
        private void loadsettingsfromfile()
        {
            // Builds the config path under FASTMyDocumentsPath with backslash separators and hands
            // it to the overload that takes a file name.
            loadsettingsfromfile(string.Format("{0}\\FAST\\tmp\\config.fast", FASTGlobals.FASTMyDocumentsPath));
        }

        private void loadFilterData()
        {
            try
            {
                if (File.Exists(FASTGlobals.FASTAutofocus.FILTERDATAFILENAME))
                {
                    // Cleared only after the file is found, so a missing file keeps the previous
                    // entries; a failure further down leaves the entries added so far.
                    FASTGlobals.FASTAutofocus.FilterMagData.Clear();
                    XDocument extra_filters = XDocument.Load(FASTGlobals.FASTAutofocus.FILTERDATAFILENAME);
                    XElement FILTERlem = extra_filters.Element("FILTERS");
                    // Expects a FILTERS root element, with one child per filter; without that
                    // root, FILTERlem is null and the resulting exception is caught below.
                    foreach (XElement FILTER in FILTERlem.Elements())
                    {
                        var tmpobj = new FASTGlobals.FASTAutofocus.FilterMagDataClass();
                        foreach (var tpar in FILTER.Elements())
                        {
                            // Child elements are matched by local name; unknown names are skipped,
                            // and fields with no matching element keep their default values.
                            switch (tpar.Name.LocalName)
                            {
                                case "FilterID":
                                    tmpobj.FilterID = tpar.Value;
                                    break;
                                case "FilterName":
                                    tmpobj.FilterName = tpar.Value;
                                    break;
                                case "MaxFrom":
                                    tmpobj.MagFrom = Convert.ToDouble(tpar.Value.FASTReplaceDecSep());
                                    break;
                                case "MaxTo":
                                    tmpobj.MagTo = Convert.ToDouble(tpar.Value.FASTReplaceDecSep());
                                    break;
                                case "TargetExposure":
                                    tmpobj.TargetExposure = Convert.ToDouble(tpar.Value.FASTReplaceDecSep());
                                    break;
                                case "TargetExposureTolerance":
                                    tmpobj.TargetExposureTolerance = Convert.ToDouble(tpar.Value.FASTReplaceDecSep());
                                    break;
                                case "HFDForAFReRun":
                                    tmpobj.HFDForAFReRun = Convert.ToDouble(tpar.Value.FASTReplaceDecSep());
                                    break;
                            }
                        }
                        // Every filter element is added, even one with no recognised child
                        // elements.
                        FASTGlobals.FASTAutofocus.FilterMagData.Add(tmpobj);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.WriteTrace(FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
            }
        }

        private void loadBlackListedHIP()
        {
            try
            {
                if (!File.Exists(FASTGlobals.FASTAutofocus.BLACKLISTFILENAME))
                    return;
                StreamReader fc_file = new StreamReader(FASTGlobals.FASTAutofocus.BLACKLISTFILENAME);
                string n_split = fc_file.ReadToEnd();
                // Newlines are removed before splitting, so with Environment.NewLine as CRLF,
                // "A;B;" + CRLF + "C;" becomes "A;B;C;", which splits into A, B, C and a trailing
                // empty string.
                List<string> all_bl = n_split.Replace(Environment.NewLine, "").Split(';').ToList();
                all_bl = all_bl.Where(fc => fc != string.Empty).ToList();
                // The list is cleared only after the file has been read whole, so a read error
                // keeps the old blacklist.
                FASTGlobals.FASTAutofocus.BlackListedHIPs.Clear();
                foreach (var ff in all_bl)
                    FASTGlobals.FASTAutofocus.BlackListedHIPs.Add(ff);
                fc_file.Close();
            }
            catch (Exception ex)
            {
                ex.WriteTrace(FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
            }
        }
        #endregion

    }
}
