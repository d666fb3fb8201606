using FASTTools;
using System;
using System.Linq;

namespace FAST
{

    /// <summary>
    /// <para>Contains useful extension methods for the <see cref="double"/> type.</para>
    /// </summary>
    public static class DoubleExtensions
    {

        /// <summary>
        /// <para>Converts a value of type <see cref="double"/> to a <see cref="string"/> where the decimal separator is period '.'.</para>
        /// </summary>
        /// <param name="value">A value of type <see cref="double"/>.</param>
        /// <returns>A <see cref="string"/> equivalent to <paramref name="value"/>, where the decimal separator is period '.'.</returns>
        public static string FASTToString(this double value) => value.ToString().Replace(',', '.');

        /// <summary>
        /// <para>Converts a value of type <see cref="double"/> to a <see cref="string"/> where the decimal separator is period '.'.</para>
        /// </summary>
        /// <param name="value">A value of type <see cref="double"/>.</param>
        /// <param name="Format">A standard or custom format specifier.</param>
        /// <returns>A <see cref="string"/> equivalent to <paramref name="value"/>, where the decimal separator is period '.'.</returns>
        public static string FASTToString(this double value, string Format) => value.ToString(Format).Replace(',', '.');

        /// <summary>
        /// <para>Converts a value of type <see cref="double"/> to a <see cref="string"/> where the decimal separator is period '.', and rounds it to to the nearest <paramref name="DecimalCases"/> decimal digit.</para>
        /// </summary>
        /// <param name="value">A value of type <see cref="double"/>.</param>
        /// <param name="DecimalCases">The number of decimal cases.</param>
        /// <returns>A <see cref="string"/> equivalent to <paramref name="value"/>, where the decimal separator is period '.' and <paramref name="value"/> is rounded to the nearest decimal cases.</returns>
        public static string FASTToStringRounded(this double value, int DecimalCases) => Math.Round(value, DecimalCases).FASTToString();

        /// <summary>
        /// <para>Converts a value of type <see cref="double"/> to a <see cref="string"/> where the decimal separator is period '.', and rounds it to to the nearest <paramref name="DecimalCases"/> decimal digit.</para>
        /// </summary>
        /// <param name="value">A value of type <see cref="double"/>.</param>
        /// <param name="DecimalCases">The number of decimal cases.</param>
        /// <param name="Format">A standard or custom format specifier.</param>
        /// <returns>A <see cref="string"/> equivalent to <paramref name="value"/>, where the decimal separator is period '.' and <paramref name="value"/> is rounded to the nearest decimal cases.</returns>
        public static string FASTToStringRounded(this double value, int DecimalCases, string Format) => Math.Round(value, DecimalCases).FASTToString(Format);

        /// <summary>
        /// <para>Converts a value of type <see cref="double"/> into an object of type <see cref="FASTTools.Tools.RightAscensionHHMMSS"/>.</para>
        /// </summary>
        /// <param name="value">A value of type <see cref="double"/> representing an object's right ascension, in decimal hours.</param>
        /// <returns>An object of type <see cref="FASTTools.Tools.RightAscensionHHMMSS"/> equivalent to <paramref name="value"/>.</returns>
        public static FASTTools.Tools.RightAscensionHHMMSS FASTConvertRAToHHMMSS(this double value) => FASTGlobals.Tools.ConvertRAToHHMMSS(value);

        /// <summary>
        /// <para>Converts a value of <see cref="double"/> type representing hours to a value of <see cref="double"/> type representing seconds.</para>
        /// </summary>
        /// <param name="value">The number of hours.</param>
        /// <returns>A value of <see cref="double"/> type representing the number of seconds equivalent to the number of hours in <paramref name="value"/>.</returns>
        public static double FASTConvertHourToSeconds(this double value) => value * 3600;

        /// <summary>
        /// <para>Converts a value of type <see cref="double"/> into an object of type <see cref="FASTTools.Tools.RightAscensionHHMMSS"/>.</para>
        /// </summary>
        /// <param name="value">A value of type <see cref="double"/> representing an object's right ascension, in decimal degrees.</param>
        /// <returns>An object of type <see cref="FASTTools.Tools.RightAscensionHHMMSS"/> equivalent to <paramref name="value"/>.</returns>
        public static FASTTools.Tools.RightAscensionHHMMSS FASTConvertRAToDDMMSS(this double value) => FASTGlobals.Tools.ConvertRAToDDMMSS(value);

        /// <summary>
        /// <para>Converts a value of type <see cref="double"/> into an object of type <see cref="FASTTools.Tools.DeclinationDDMMSS"/>.</para>
        /// </summary>
        /// <param name="value">A value of type <see cref="double"/> representing an object's declination, in decimal degrees.</param>
        /// <returns>An object of type <see cref="FASTTools.Tools.DeclinationDDMMSS"/> equivalent to <paramref name="value"/>.</returns>
        public static FASTTools.Tools.DeclinationDDMMSS FASTConvertDECToDDMMSS(this double value) => FASTGlobals.Tools.ConvertDECToDDMMSS(value);

        /// <summary>
        /// <para>Converts a value from degrees to radians.</para>
        /// </summary>
        /// <param name="value">The value to be converted.</param>
        /// <returns>The converted value.</returns>
        public static double FASTDegToRad(this double value) => FASTGlobals.Tools.DegToRad(value);

        /// <summary>
        /// <para>Converts a value from radians to degrees.</para>
        /// </summary>
        /// <param name="value">The value to be converted.</param>
        /// <returns>The converted value.</returns>
        public static double FASTRadToDeg(this double value) => FASTGlobals.Tools.RadToDeg(value);

        /// <summary>
        /// <para>Performs the cosine operation on a value, where the value is expressed in degrees.</para>
        /// </summary>
        /// <param name="value">The value on which the operation is to be performed.</param>
        /// <returns>The result of the operation.</returns>
        public static double FASTCos(this double value) => FASTGlobals.Tools.Cos(value);

        /// <summary>
        /// <para>Performs the sine operation on a value, where the value is expressed in degrees.</para>
        /// </summary>
        /// <param name="value">The value on which the operation is to be performed</param>
        /// <returns>The result of the operation.</returns>
        public static double FASTSin(this double value) => FASTGlobals.Tools.Sin(value);
    }

    /// <summary>
    /// <para>Contains useful extension methods for the <see cref="object"/> base type.</para>
    /// </summary>
    public static class ObjectExtensions
    {
        /// <summary>
        /// <para>Converts a variable of type <see cref="object"/> to a <see cref="string"/> where the decimal separator is period '.'.</para>
        /// </summary>
        /// <param name="value">A <see cref="object"/> variable referring to a <see cref="double"/> type.</param>
        /// <returns>A <see cref="string"/> equivalent to <paramref name="value"/>, where the decimal separator is period '.'.</returns>
        public static string FASTToString(this object value) => value.ToString().Replace(',', '.');

        /// <summary>
        /// <para>Writes the exception to the trace file through <see cref="FASTTools.Tools.WriteTrace"/>.</para>
        /// </summary>
        public static void WriteTrace(this Exception e, string file, bool write) => FASTTools.Tools.WriteTrace(e, file, write);
    }

    /// <summary>
    /// <para>Contains useful extension methods for the <see cref="string"/> type.</para>
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// <para>Replaces the current decimal separator .NET with the one specified in settings file.</para>
        /// </summary>
        /// <param name="value">The <see cref="string"/> from which to replace decimal separator.</param>
        /// <returns>A <see cref="string"/> where decimal separator is replaced with the one specified in settings file.</returns>
        public static string FASTReplaceDecSep(this string value) => value.Replace(FASTGlobals.NotDecSep, FASTGlobals.DecSep);

        /// <summary>
        /// <para>Converts a variable of type <see cref="string"/> representing a <see cref="double"/> to another <see cref="string"/> where the decimal separator is period '.'.</para>
        /// </summary>
        /// <param name="value">A <see cref="string"/> representing a <see cref="double"/> type.</param>
        /// <returns>A <see cref="string"/> equivalent to <paramref name="value"/>, where the decimal separator is period '.'.</returns>
        public static string FASTToString(this string value) => value.Replace(',', '.');
    }

}
