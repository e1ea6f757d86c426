/*
 * Provides composite date format strings whose placeholders are {0} day, {1} month, {2} year and
 * {3} separator, plus separator constants. DateFormat pairs one format with one separator and
 * defaults to padded year-month-day with dashes. DateFormatter.RenderDate fills the chosen format
 * with String.Format from integers, a DateTime, or a timestamp string. DateParser turns that
 * timestamp into a DateTime adjusted to the machine's current time zone. The string overload
 * therefore depends on the parser's expected layout.
 */
using System;

namespace Aldavo.Common.Generic
{
    /// <summary>
    /// This is not performant. Only to be used in non-critical
    /// code.
    /// </summary>
    public sealed class DateFormatStrings
    {


        /// <summary>
        /// The Full variants pad day and month to two digits and the year to four. Of the plain
        /// variants, only DayMonthYear pads the year; day and month are printed without padding.
        /// </summary>
        public static readonly string DayMonthYear = 
            "{0}{3}{1}{3}{2:D4}";
        public static readonly string DayMonthYearFull =
            "{0:D2}{3}{1:D2}{3}{2:D4}";

        /// <summary>
        /// Month comes first here; the year is printed as is, with no padding.
        /// </summary>
        public static readonly string MonthDayYear =
            "{1}{3}{0}{3}{2}";
        public static readonly string MonthDayYearFull =
            "{1:D2}{3}{0:D2}{3}{2:D4}";

        /// <summary>
        /// Year comes first, and none of the parts is padded.
        /// </summary>
        public static readonly string YearMonthDay = 
            "{2}{3}{1}{3}{0}";
        public static readonly string YearMonthDayFull =
            "{2:D4}{3}{1:D2}{3}{0:D2}";
            
        #region constructors

		public DateFormatStrings()
		{}

        #endregion

    }


    public sealed class DateSeparators
	{

        public static readonly string Dash = "-";
        public static readonly string Dot  = ".";
        public static readonly string Slash = "/";

        #region constructors


		public DateSeparators()
		{}

        #endregion
    }


    public sealed class DateFormat
    {

        #region variables

        /// <summary>
        /// By default a date renders as a four-digit year, two-digit month and two-digit day
        /// separated by dashes.
        /// </summary>
        public string DateFormatString = DateFormatStrings.YearMonthDayFull;
        public string DateSeparator    = DateSeparators   .Dash;
        #endregion
    }


    public static class DateFormatter
    {
        static public string RenderDate(DateFormat format,
                                        int day, int month, int year)
        {
            // The arguments must stay in the order day, month, year, separator, because every
            // format string refers to them by these positions.
            return String.Format(format.DateFormatString,
                                 day, month, year, format.DateSeparator);
        }

        static public string RenderDate(DateFormat format, DateTime dateTime)
        {
            return RenderDate(format, 
                              dateTime.Day, dateTime.Month, dateTime.Year);
        }

        static public string RenderDate(DateFormat format,
                                        String preminetDate)
        {
            // Parses first, so any timestamp the parser cannot handle throws before formatting.
            return RenderDate(format, DateParser.ParsePreminetTimestamp(preminetDate));
        }

    }

    public static class DateParser
    {
        public static DateTime ParsePreminetTimestamp(string timestamp)
        {
            // Expects a date and a time separated by T, with the date split on dashes into year,
            // month and day; a missing part throws.
            string[] splitDate = timestamp.Split('T');
            string[] dateParts = splitDate[0].Split('-');
            // Splitting on T, colon, dot, plus and minus turns a time part such as
            // 10:20:30.5+02:00 into 10, 20, 30, 5, 02 and 00. The fractional seconds must be
            // present.
            string[] timeParts = splitDate[1].Split(new Char[]{'T',':','.','+','-'});

            int year = Int32.Parse(dateParts[0]);
            int month = Int32.Parse(dateParts[1]);
            int day = Int32.Parse(dateParts[2]);

            int hour = Int32.Parse(timeParts[0]);
            int minute = Int32.Parse(timeParts[1]);
            int second = Int32.Parse(timeParts[2]);

            DateTime dt;
            TimeSpan tmSpan;

            if (timeParts[3].Contains("Z"))
            {
                // The fraction is read as a whole number of milliseconds, so .5 becomes 5 ms; a
                // value above 999 makes the DateTime constructor throw.
                int milisecond = Int32.Parse(timeParts[3].TrimEnd('Z'));
                dt = new DateTime(year, month, day, hour, minute, second, milisecond, DateTimeKind.Local);
                TimeZone tZone = TimeZone.CurrentTimeZone;
                // A trailing Z marks UTC, so adding the current zone's UTC offset at that instant
                // turns it into local wall-clock time.
                tmSpan = tZone.GetUtcOffset(dt);
                dt = dt.Add(tmSpan);
            }
            else
            {
                int milisecond = Int32.Parse(timeParts[3]);
                dt = new DateTime(year, month, day, hour, minute, second, milisecond, DateTimeKind.Local);
               
                int offsetHour    = Int32.Parse(timeParts[4]);
                int offsetMinutes = Int32.Parse(timeParts[5]);
                tmSpan = new TimeSpan(offsetHour, offsetMinutes, 0);
                
                // A plus offset is subtracted and a minus offset added to reach UTC, then the
                // local offset is added. For example, 10:20 at +02:00 on a machine at +01:00 gives
                // 08:20 UTC and then 09:20. The date part never contains a plus, so checking the
                // whole string sees only the offset sign.
                if (timestamp.Contains("+"))
                {
                    dt = dt.Subtract(tmSpan);
                }
                else
                {
                    dt = dt.Add(tmSpan);
                }
                dt = dt.Add(TimeZone.CurrentTimeZone.GetUtcOffset(dt));
            }
            return dt;
        }
    }
}
