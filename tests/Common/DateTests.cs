using System;
using Aldavo.Common.Generic;
using Xunit;

namespace JalroTor.Tests.Common
{
    public class DateTests
    {
        [Fact]
        public void TimestampsWithAnOffsetAndInUtcMeetAtTheSameTime()
        {
            DateTime utc = DateParser.ParsePreminetTimestamp("2008-05-01T10:00:00.000Z");
            Assert.Equal(utc, DateParser.ParsePreminetTimestamp("2008-05-01T12:30:00.000+02:30"));
            Assert.Equal(utc, DateParser.ParsePreminetTimestamp("2008-05-01T07:00:00.000-03:00"));
            Assert.Equal(new DateTime(2008, 5, 1, 10, 0, 0).Add(TimeZone.CurrentTimeZone.GetUtcOffset(utc)), utc);
        }

        [Fact]
        public void DatesAreRenderedInTheChosenFormat()
        {
            Assert.Equal("2008-05-01", DateFormatter.RenderDate(new DateFormat(), "2008-05-01T10:00:00.000Z"));

            DateFormat format = new DateFormat();
            format.DateFormatString = DateFormatStrings.DayMonthYearFull;
            format.DateSeparator = DateSeparators.Dot;
            Assert.Equal("01.05.2008", DateFormatter.RenderDate(format, 1, 5, 2008));
        }
    }
}
