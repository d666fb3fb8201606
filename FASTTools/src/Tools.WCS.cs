/*
 * Converts between image pixel positions and equatorial coordinates for the projection named in
 * ctype1. It uses a reference pixel (xrpix, yrpix), that pixel's sky position (xrval, yrval),
 * per-pixel increments (xinc, yinc) and a rotation rot. FromXYToRADEC scales the pixel offset from
 * the reference pixel, rotates it by rot, inverts the chosen projection and wraps the right
 * ascension. FromRADECToXY projects the sky position into plane offsets, rotates them back by rot
 * and rescales them to pixels. Both pick the projection by the first code found in ctype1, in the
 * order CAR, TAN, SIN, STG, ARC, AIT, NCP, GLS, MER, and report impossible positions with null.
 */
using System;

namespace FASTTools
{
    public partial class Tools
    {
        /// <summary>
        /// World coordinate system conversions between image pixels and equatorial coordinates
        /// </summary>
        public partial class WCS
        {
            public PolarCoordinates FromXYToRADEC(RectangularCoordinates coordinates)
            {
                const double tolerance = 1e-05;
                PolarCoordinates result = new PolarCoordinates();
                double ra = 0d;
                double dec = 0d;
                // The pixel offset from the reference pixel is multiplied by the increment, giving
                // the same angular unit as xrval and yrval.
                double dx = (coordinates.X - xrpix) * xinc;
                double dy = (coordinates.Y - yrpix) * yinc;
                double cosRot = Math.Cos(rot * D2R);
                double sinRot = Math.Sin(rot * D2R);
                // Rotates by +rot; the new dx waits in rotated until dy has used the old dx.
                // FromRADECToXY applies the opposite rotation.
                if (rot != 0d)
                {
                    double rotated = dx * cosRot - dy * sinRot;
                    dy = dy * cosRot + dx * sinRot;
                    dx = rotated;
                }
                // From here on, angles are in radians, since they feed the trigonometric calls;
                // the result is divided by D2R when it is stored.
                double ra0 = xrval * D2R;
                double dec0 = yrval * D2R;
                double x = dx * D2R;
                double y = dy * D2R;
                double radiusSquared = x * x + y * y;
                double cosDec0 = Math.Cos(dec0);
                double sinDec0 = Math.Sin(dec0);

                // Only a ctype1 whose first character is a single quote is accepted; any other
                // gives null.
                if (ctype1[0] != '\'')
                    return null;

                // Codes are tested with Contains in this order, and the first match wins. If none
                // matches, ra and dec stay zero and still pass through the wrap below, whereas
                // FromRADECToXY returns null.
                if (ctype1.Contains("CAR"))
                {
                    // CAR adds the plane offsets straight to the reference angles.
                    ra = ra0 + x;
                    dec = dec0 + y;
                }
                else if (ctype1.Contains("TAN"))
                {
                    // (k, m, p) is the reference direction vector plus x and y times the two
                    // perpendicular tangent-plane unit vectors. Its length does not matter,
                    // because only Atan2 and the ratio of p to the horizontal length are used. At
                    // x = y = 0 this gives back ra0 and dec0.
                    double k = cosDec0 * Math.Cos(ra0) - x * Math.Sin(ra0) - y * Math.Cos(ra0) * sinDec0;
                    double m = cosDec0 * Math.Sin(ra0) + x * Math.Cos(ra0) - y * Math.Sin(ra0) * sinDec0;
                    double p = sinDec0 + y * cosDec0;
                    ra = Math.Atan2(m, k);
                    dec = Math.Atan(p / Math.Sqrt(k * k + m * m));
                }
                else if (ctype1.Contains("SIN"))
                {
                    // A plane point farther than 1 from the centre lies off the sphere.
                    if (radiusSquared > 1d) return null;
                    double s = Math.Sqrt(1d - radiusSquared);
                    double w = sinDec0 * s + cosDec0 * y;
                    if (w > 1d || w < -1d) return null;
                    dec = Math.Asin(w);
                    ra = cosDec0 * s - sinDec0 * y;
                    // When both Atan2 arguments are zero the right ascension is undefined.
                    if (ra == 0d && x == 0d) return null;
                    ra = Math.Atan2(x, ra) + ra0;
                }
                else if (ctype1.Contains("STG"))
                {
                    // h is computed from the squared plane radius. Each Asin below is guarded, so
                    // values outside -1..1 give null instead of NaN.
                    double h = (4d - radiusSquared) / (4d + radiusSquared);
                    if (Math.Abs(h) > 1d) return null;
                    dec = h * sinDec0 + y * cosDec0 * (1d + h) / 2d;
                    if (Math.Abs(dec) > 1d) return null;
                    dec = Math.Asin(dec);
                    ra = Math.Cos(dec);
                    if (Math.Abs(ra) < tolerance) return null;
                    // Asin gives the right-ascension offset only up to its supplement.
                    ra = x * (1d + h) / (2d * ra);
                    if (Math.Abs(ra) > 1d) return null;
                    ra = Math.Asin(ra);
                    // check recomputes the forward y for the chosen offset; if it misses y by more
                    // than tolerance, 3.141592653589795 minus the offset is taken instead. At x =
                    // y = 0: h = 1, dec = dec0, the offset is 0 and check is 0, which equals y, so
                    // ra = ra0.
                    double check = 1d + Math.Sin(dec) * sinDec0 + Math.Cos(dec) * cosDec0 * Math.Cos(ra);
                    if (Math.Abs(check) < tolerance) return null;
                    check = 2d * (Math.Sin(dec) * cosDec0 - Math.Cos(dec) * sinDec0 * Math.Cos(ra)) / check;
                    if (Math.Abs(check - y) > tolerance) ra = 3.141592653589795 - ra;
                    ra = ra0 + ra;
                }
                else if (ctype1.Contains("ARC"))
                {
                    // The plane radius here is the angular distance from the reference point, so a
                    // squared radius at or above 9.869604401089369 is rejected.
                    if (radiusSquared >= 9.869604401089369) return null;
                    double rho = Math.Sqrt(radiusSquared);
                    double s = Math.Cos(rho);
                    // rho becomes sin(rho)/rho, using the limit 1 at the centre to avoid 0/0.
                    if (rho != 0d) rho = Math.Sin(rho) / rho; else rho = 1d;
                    double w = y * cosDec0 * rho + sinDec0 * s;
                    if (w > 1d || w < -1d) return null;
                    dec = Math.Asin(w);
                    double denominator = s - w * sinDec0;
                    w = x * rho * cosDec0;
                    if (denominator == 0d && w == 0d) return null;
                    ra = ra0 + Math.Atan2(w, denominator);
                }
                else if (ctype1.Contains("AIT"))
                {
                    // scaleY is the increment divided by the change in the projected y between the
                    // reference declination and one increment further. That makes one increment
                    // near the reference span exactly one increment, and scaleX is built the same
                    // way. Zero increments or zero differences are replaced by 1 to keep the
                    // divisions finite, and offsetY places the reference declination at y = 0.
                    double w = yinc * cosRot + xinc * sinRot;
                    if (w == 0d) w = 1d;
                    w *= D2R;
                    double refDec = yrval * D2R;
                    double c = Math.Sin(refDec + w) / Math.Sqrt((1d + Math.Cos(refDec + w)) / 2d) - Math.Sin(refDec) / Math.Sqrt((1d + Math.Cos(refDec)) / 2d);
                    if (c == 0d) c = 1d;
                    double scaleY = w / c;
                    w = xinc * cosRot - yinc * sinRot;
                    if (w == 0d) w = 1d;
                    w *= D2R;
                    c = 2d * Math.Cos(refDec) * Math.Sin(w / 2d);
                    if (c == 0d) c = 1d;
                    double scaleX = w * Math.Sqrt((1d + Math.Cos(refDec) * Math.Cos(w / 2d)) / 2d) / c;
                    double offsetY = scaleY * Math.Sin(refDec) / Math.Sqrt((1d + Math.Cos(refDec)) / 2d);
                    ra = ra0;
                    dec = dec0;
                    // The reference pixel itself maps straight to the reference coordinates.
                    if (x != 0d || y != 0d)
                    {
                        double h = 4d - x * x / (4d * scaleX * scaleX) - (y + offsetY) / scaleY * ((y + offsetY) / scaleY);
                        // h must lie in 2..4, so that 0.5·√h falls between about 0.707 and 1;
                        // other values lie outside the projection.
                        if (h > 4d || h < 2d) return null;
                        h = 0.5 * Math.Sqrt(h);
                        double latitude = (y + offsetY) * h / scaleY;
                        if (Math.Abs(latitude) > 1d) return null;
                        latitude = Math.Asin(latitude);
                        if (Math.Abs(Math.Cos(latitude)) < tolerance) return null;
                        double halfLongitude = x * h / (2d * scaleX * Math.Cos(latitude));
                        if (Math.Abs(halfLongitude) > 1d) return null;
                        halfLongitude = Math.Asin(halfLongitude);
                        // The longitude is twice the half angle, matching halfLon in
                        // FromRADECToXY.
                        ra = ra0 + 2d * halfLongitude;
                        dec = latitude;
                    }
                }
                else if (ctype1.Contains("NCP"))
                {
                    // dec first holds cos(dec0) - y·sin(dec0), the denominator for the
                    // right-ascension offset. It becomes cos(dec) after division by cos(ra - ra0).
                    // Acos gives a non-negative angle, so the sign is copied from dec0.
                    dec = cosDec0 - y * sinDec0;
                    if (dec == 0d) return null;
                    ra = ra0 + Math.Atan2(x, dec);
                    double w = Math.Cos(ra - ra0);
                    if (w == 0d) return null;
                    dec /= w;
                    if (dec > 1d || dec < -1d) return null;
                    dec = Math.Acos(dec);
                    if (dec0 < 0d) dec = -dec;
                }
                else if (ctype1.Contains("GLS"))
                {
                    // Declination is linear in y, and x is the right-ascension offset times
                    // cos(dec), so |x| cannot exceed half of TWOPI times cos(dec). Where cos(dec)
                    // is within tolerance of zero, ra stays at ra0.
                    dec = dec0 + y;
                    if (Math.Abs(dec) > 1.5707963267948974) return null;
                    double s = Math.Cos(dec);
                    if (Math.Abs(x) > TWOPI * s / 2d) return null;
                    ra = ra0;
                    if (s > tolerance) ra += x / s;
                }
                else if (ctype1.Contains("MER"))
                {
                    // The y scale comes from ln tan of (yrval/2 + 45) degrees and of the same
                    // angle half an increment further, which is one increment in declination.
                    // offsetY then puts the reference declination at y = 0, and scaleX is
                    // cos(yrval), replaced by 1 when it is not positive.
                    double w = yinc * cosRot + xinc * sinRot;
                    if (w == 0d) w = 1d;
                    double f = (yrval / 2d + 45d) * D2R;
                    double c = f + w / 2d * D2R;
                    f = Math.Log(Math.Tan(f));
                    c = Math.Log(Math.Tan(c));
                    double scaleY = w * D2R / (c - f);
                    double offsetY = scaleY * f;
                    double scaleX = Math.Cos(yrval * D2R);
                    if (scaleX <= 0d) scaleX = 1d;
                    ra = x / scaleX + ra0;
                    if (Math.Abs(ra - ra0) > TWOPI) return null;
                    w = 0d;
                    if (scaleY != 0d) w = (y + offsetY) / scaleY;
                    w = Math.Exp(w);
                    // Inverts y = scaleY·ln tan(dec/2 + 45°) - offsetY, the forward MER formula.
                    dec = 2d * Math.Atan(w) - 1.5707963267948974;
                }

                // Brings ra within 3.141592653589795 of ra0 and then above zero before dividing by
                // D2R. For example, ra0 = 0.1 and ra = -0.05 pass the first two tests and then
                // become TWOPI - 0.05.
                if (ra - ra0 > 3.141592653589795) ra -= TWOPI;
                if (ra - ra0 < -3.141592653589795) ra += TWOPI;
                if (ra < 0d) ra += TWOPI;
                result.RA = ra / D2R;
                result.DEC = dec / D2R;
                return result;
            }

            public RectangularCoordinates FromRADECToXY(PolarCoordinates eqcoordinates)
            {
                const double tolerance = 1e-05;
                RectangularCoordinates result = new RectangularCoordinates();
                // Applies the same single-quote requirement on ctype1 as FromXYToRADEC.
                if (ctype1[0] != '\'')
                    return null;

                // Wraps the input RA into the 360-degree window around xrval and writes it back
                // into eqcoordinates.RA. For example, xrval 359 and RA 1 give a delta of -358, so
                // RA becomes 361 and a becomes 2; the radian ra below uses this wrapped value.
                double deltaRA = eqcoordinates.RA - xrval;
                if (deltaRA > 180d) eqcoordinates.RA -= 360d;
                if (deltaRA < -180d) eqcoordinates.RA += 360d;
                double a = eqcoordinates.RA - xrval;
                double b = eqcoordinates.DEC - yrval;
                // a and b are rotated by -rot, undoing the rotation in FromXYToRADEC.
                double rotation = rot * D2R;
                double cosRot = Math.Cos(rotation);
                double sinRot = Math.Sin(rotation);
                double c = a * cosRot + b * sinRot;
                b = b * cosRot - a * sinRot;
                a = c;

                // A zero increment returns (0, 0) for every projection, before any projection
                // check.
                if (xinc == 0d || yinc == 0d)
                {
                    result.X = 0d;
                    result.Y = 0d;
                    return result;
                }

                // This linear result is what CAR returns; the other projections overwrite it
                // below.
                result.X = a / xinc + xrpix;
                result.Y = b / yinc + yrpix;
                if (ctype1.Contains("CAR"))
                    return result;

                double ra0 = xrval * D2R;
                double dec0 = yrval * D2R;
                double ra = eqcoordinates.RA * D2R;
                double dec = eqcoordinates.DEC * D2R;
                double cosDec = Math.Cos(dec);
                double sinDec = Math.Sin(dec);
                double cosDec0 = Math.Cos(dec0);
                double sinDec0 = Math.Sin(dec0);
                // x is sin(ra - ra0)·cos(dec), and w is the cosine of the angular distance from
                // the reference point; the branches below reuse or replace them.
                double x = Math.Sin(ra - ra0) * cosDec;
                double w = sinDec * sinDec0 + cosDec * cosDec0 * Math.Cos(ra - ra0);
                double y;

                if (ctype1.Contains("TAN"))
                {
                    // A point 90 degrees or more from the reference has no tangent-plane image.
                    if (w <= 0d) return null;
                    // Near a pole, a cos(dec0) below 0.001 would make the general y formula divide
                    // by almost zero, so y is taken from a form that divides by sin(dec0) instead.
                    if (cosDec0 < 0.001)
                    {
                        y = cosDec * Math.Cos(ra - ra0) / (sinDec * sinDec0);
                        y = (-y + cosDec0 * (1d + y * y)) / sinDec0;
                    }
                    else
                    {
                        y = (sinDec / w - sinDec0) / cosDec0;
                    }
                    // x is rebuilt from the m or k component of the inverse's direction vector,
                    // dividing by whichever of cos(ra0) and sin(ra0) is larger in size; |sin(ra0)|
                    // < 0.3 implies |cos(ra0)| above 0.95.
                    if (Math.Abs(Math.Sin(ra0)) < 0.3)
                    {
                        x = cosDec * Math.Sin(ra) / w - cosDec0 * Math.Sin(ra0) + y * Math.Sin(ra0) * sinDec0;
                        x /= Math.Cos(ra0);
                    }
                    else
                    {
                        x = cosDec * Math.Cos(ra) / w - cosDec0 * Math.Cos(ra0) + y * Math.Cos(ra0) * sinDec0;
                        x /= -Math.Sin(ra0);
                    }
                }
                else if (ctype1.Contains("SIN"))
                {
                    // Points on the far hemisphere (w < 0) have no orthographic image.
                    if (w < 0d) return null;
                    y = sinDec * cosDec0 - cosDec * sinDec0 * Math.Cos(ra - ra0);
                }
                else if (ctype1.Contains("STG"))
                {
                    double deltaLon = ra - ra0;
                    if (Math.Abs(dec) > 1.5707963267948974) return null;
                    // v = 2/(1 + cos distance) scales both offsets; at the antipode the sum
                    // vanishes, so that point is rejected.
                    double v = 1d + sinDec * sinDec0 + cosDec * cosDec0 * Math.Cos(deltaLon);
                    if (Math.Abs(v) < tolerance) return null;
                    v = 2d / v;
                    x *= v;
                    y = v * (sinDec * cosDec0 - cosDec * sinDec0 * Math.Cos(deltaLon));
                }
                else if (ctype1.Contains("ARC"))
                {
                    // y starts as the cosine of the distance, clamped so Acos never sees rounding
                    // beyond ±1. It then becomes distance/sin(distance), with 1 at the centre,
                    // which is the factor applied to both offsets.
                    y = sinDec * sinDec0 + cosDec * cosDec0 * Math.Cos(ra - ra0);
                    if (y < -1d) y = -1d;
                    if (y > 1d) y = 1d;
                    y = Math.Acos(y);
                    if (y != 0d) y /= Math.Sin(y); else y = 1d;
                    x *= y;
                    y = (sinDec * cosDec0 - cosDec * sinDec0 * Math.Cos(ra - ra0)) * y;
                }
                else if (ctype1.Contains("AIT"))
                {
                    // The scales are derived exactly as in the AIT branch of FromXYToRADEC; a
                    // halfLon beyond 1.5707963267948974 is rejected.
                    double halfLon = (ra - ra0) / 2d;
                    if (Math.Abs(halfLon) > 1.5707963267948974) return null;
                    double s = yinc * cosRot + xinc * sinRot;
                    if (s == 0d) s = 1d;
                    s *= D2R;
                    double refDec = yrval * D2R;
                    double d = Math.Sin(refDec + s) / Math.Sqrt((1d + Math.Cos(refDec + s)) / 2d) - Math.Sin(refDec) / Math.Sqrt((1d + Math.Cos(refDec)) / 2d);
                    if (d == 0d) d = 1d;
                    double scaleY = s / d;
                    s = xinc * cosRot - yinc * sinRot;
                    if (s == 0d) s = 1d;
                    s *= D2R;
                    d = 2d * Math.Cos(refDec) * Math.Sin(s / 2d);
                    if (d == 0d) d = 1d;
                    double scaleX = s * Math.Sqrt((1d + Math.Cos(refDec) * Math.Cos(s / 2d)) / 2d) / d;
                    double offsetY = scaleY * Math.Sin(refDec) / Math.Sqrt((1d + Math.Cos(refDec)) / 2d);
                    s = Math.Sqrt((1d + Math.Cos(dec) * Math.Cos(halfLon)) / 2d);
                    if (Math.Abs(s) < tolerance) return null;
                    x = 2d * scaleX * Math.Cos(dec) * Math.Sin(halfLon) / s;
                    y = scaleY * Math.Sin(dec) / s - offsetY;
                }
                else if (ctype1.Contains("NCP"))
                {
                    // A reference at dec 0 would make the y formula divide by sin(dec0) = 0.
                    if (dec0 == 0d) return null;
                    y = (cosDec0 - cosDec * Math.Cos(ra - ra0)) / sinDec0;
                }
                else if (ctype1.Contains("GLS"))
                {
                    double deltaLon = ra - ra0;
                    if (Math.Abs(dec) > 1.5707963267948974) return null;
                    if (Math.Abs(dec0) > 1.5707963267948974) return null;
                    // y is the declination difference, and x is the right-ascension difference
                    // times cos(dec).
                    y = dec - dec0;
                    x = deltaLon * cosDec;
                }
                else if (ctype1.Contains("MER"))
                {
                    // Uses the same scale and offset derivation as the MER branch of
                    // FromXYToRADEC.
                    double s = yinc * cosRot + xinc * sinRot;
                    if (s == 0d) s = 1d;
                    double lower = (yrval / 2d + 45d) * D2R;
                    double upper = lower + s / 2d * D2R;
                    lower = Math.Log(Math.Tan(lower));
                    upper = Math.Log(Math.Tan(upper));
                    double scaleY = s * D2R / (upper - lower);
                    double offsetY = scaleY * lower;
                    double scaleX = Math.Cos(yrval * D2R);
                    if (scaleX <= 0d) scaleX = 1d;
                    x = scaleX * (ra - ra0);
                    // Tan of dec/2 + 0.7853981633974487 falls toward zero as dec approaches its
                    // lowest value, where the logarithm would fail, so values below tolerance give
                    // null.
                    s = Math.Tan(dec / 2d + 0.7853981633974487);
                    if (s < tolerance) return null;
                    y = scaleY * Math.Log(s) - offsetY;
                }
                else
                {
                    // Unlike FromXYToRADEC, an unknown projection code returns null.
                    return null;
                }

                // Plane coordinates leave radians through D2R, are rotated by -rot as above,
                // divided by the increments and shifted by the reference pixel.
                a = x / D2R;
                b = y / D2R;
                c = a * cosRot + b * sinRot;
                b = b * cosRot - a * sinRot;
                a = c;
                result.X = a / xinc + xrpix;
                result.Y = b / yinc + yrpix;
                return result;
            }
        }
    }
}
