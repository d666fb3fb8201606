/*
 * Selects Hipparcos catalogue stars near the current target by building a declination band and a
 * right-ascension window around RATarget/DECTarget. The RA half-width is widened by 1/cos(dec), so
 * the window spans about the same sky distance as the declination radius. When the RA window
 * crosses 0°/360°, its bounds wrap and the filter switches from an AND test to an OR test. When
 * the radius option is unchecked the whole catalogue comes back as a new list. On any exception
 * the method logs, writes a trace and returns null, so callers must check for null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using FASTTools;

namespace FAST
{
    partial class FASTMain
    {
        

        
        /// <summary>
        /// Returns the catalogue entries inside a box of half-width HIPRadiusRestriction degrees
        /// around the target. Both DEC and RA tests use strict comparisons, so stars exactly on a
        /// bound are excluded.
        /// </summary>
        private List<FASTGlobals.FASTCatalogues.DSOObjects> findNearbyHIPStars()
        {
            try
            {
                writelog("> Finding nearby HIPs",false);
                // Find nearby HIPs
                double decfrom = FASTGlobals.FASTOptics.DECTarget - FASTGlobals.FASTCatalogues.HIPRadiusRestriction <= -90 ?
                                 -89.99 : FASTGlobals.FASTOptics.DECTarget - FASTGlobals.FASTCatalogues.HIPRadiusRestriction;

                // decfrom above and decto here are held inside ±89.99. For example, DECTarget 85
                // with radius 10 gives decto 89.99 instead of 95.
                double decto = FASTGlobals.FASTOptics.DECTarget + FASTGlobals.FASTCatalogues.HIPRadiusRestriction >= 90 ?
                               89.99 : FASTGlobals.FASTOptics.DECTarget + FASTGlobals.FASTCatalogues.HIPRadiusRestriction;

                // Scale factor sec(|dec|). At dec 60°, cos is 0.5 and the factor is 2, so a 5°
                // radius becomes a 10° RA half-width. Near a pole the factor grows without bound,
                // which the ≥180 test below catches.
                double converter = (1 / Math.Cos(Math.Abs(FASTGlobals.FASTOptics.DECTarget).FASTDegToRad()));

                // Wraps past 360: RATarget 355 with a 10° half-width gives rato 5.
                double rato = FASTGlobals.FASTOptics.RATarget + FASTGlobals.FASTCatalogues.HIPRadiusRestriction * converter > 360 ?
                              FASTGlobals.FASTOptics.RATarget + FASTGlobals.FASTCatalogues.HIPRadiusRestriction * converter - 360 : FASTGlobals.FASTOptics.RATarget + FASTGlobals.FASTCatalogues.HIPRadiusRestriction * converter;

                // Wraps below 0: RATarget 3 with a 10° half-width gives rafrom 353, leaving rato
                // (13) smaller than rafrom, which is the wrapped case.
                double rafrom = FASTGlobals.FASTOptics.RATarget - FASTGlobals.FASTCatalogues.HIPRadiusRestriction * converter < 0 ?
                                360 + FASTGlobals.FASTOptics.RATarget - FASTGlobals.FASTCatalogues.HIPRadiusRestriction * converter : FASTGlobals.FASTOptics.RATarget - FASTGlobals.FASTCatalogues.HIPRadiusRestriction * converter;

                // When the search reaches a pole or the RA half-width covers the whole circle,
                // every RA qualifies. The bounds are exclusive, so they sit just outside 0° and 360°.
                if (FASTGlobals.FASTOptics.DECTarget - FASTGlobals.FASTCatalogues.HIPRadiusRestriction <= -90 ||
                    FASTGlobals.FASTOptics.DECTarget + FASTGlobals.FASTCatalogues.HIPRadiusRestriction >= 90 ||
                    FASTGlobals.FASTCatalogues.HIPRadiusRestriction * converter >= 180)
                {
                    rafrom = -1;
                    rato = 361;
                }
                // Bounds are logged rounded to three decimals, so the log can read slightly off
                // the exact values used.
                writelog(string.Format("> DEC From: {0}° | DEC To: {1}°", Math.Round(decfrom, 3).FASTToString(), Math.Round(decto, 3).FASTToString()),false);
                writelog(string.Format("> RA From (degrees): {0}° | RA To: {1}°", Math.Round(rafrom, 3).FASTToString(), Math.Round(rato, 3).FASTToString()),false);
                List<FASTGlobals.FASTCatalogues.DSOObjects> filteredstars;

                // The box filter applies only when the radius checkbox is ticked.
                if (chkUseRadiusForHipparcosSearch.Checked)
                {
                    // rato < rafrom means the window crosses 0°. With rafrom 353 and rato 13, a
                    // star at RA 358 passes the first test and one at RA 5 passes the second. RA
                    // and DEC are rebuilt from their HH/MM/SS and DD/MM/SS fields for every
                    // comparison, and any sign other than "+" counts as negative.
                    if (rato < rafrom) filteredstars =
                    FASTGlobals.FASTCatalogues.HIPCatalogue.Where(h =>
                        ((new FASTTools.Tools.RightAscensionHHMMSS(h.RAHH, h.RAMM, h.RASS).ToDouble() > rafrom) ||
                        (new FASTTools.Tools.RightAscensionHHMMSS(h.RAHH, h.RAMM, h.RASS).ToDouble() < rato)) &&
                        ((new FASTTools.Tools.DeclinationDDMMSS(h.DECDD, h.DECMM, h.DECSS, h.Sign == "+" ? 1 : -1).ToDouble() < decto) &&
                        (new FASTTools.Tools.DeclinationDDMMSS(h.DECDD, h.DECMM, h.DECSS, h.Sign == "+" ? 1 : -1).ToDouble() > decfrom))).ToList();
                    else
                        filteredstars =
                    FASTGlobals.FASTCatalogues.HIPCatalogue.Where(h =>
                        (new FASTTools.Tools.RightAscensionHHMMSS(h.RAHH, h.RAMM, h.RASS).ToDouble() > rafrom) &&
                        (new FASTTools.Tools.RightAscensionHHMMSS(h.RAHH, h.RAMM, h.RASS).ToDouble() < rato) &&
                        ((new FASTTools.Tools.DeclinationDDMMSS(h.DECDD, h.DECMM, h.DECSS, h.Sign == "+" ? 1 : -1).ToDouble() < decto) &&
                        (new FASTTools.Tools.DeclinationDDMMSS(h.DECDD, h.DECMM, h.DECSS, h.Sign == "+" ? 1 : -1).ToDouble() > decfrom))).ToList();
                }
                else
                {
                    // Unfiltered case: a new list holding every catalogue entry.
                    filteredstars = FASTGlobals.FASTCatalogues.HIPCatalogue.ToList();
                }


                return filteredstars;
            }
            catch (Exception e1)
            {
                // Failure path: the caller receives null, not an empty list.
                writelog(string.Format("> Find nearby HIPs failed --> {0}", e1.Message), false);
                FASTTools.Tools.WriteTrace(e1, FASTGlobals.TraceFile, FASTGlobals.FASTTrace.WriteTraceFile);
                return null;
            }


        }
    }
}
