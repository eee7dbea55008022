/*
 * Converts between a zone's local wall-clock time and UTC in two ways. One is fixed-offset
 * arithmetic that ignores Kind and daylight rules; the other goes through TimeZoneInfo, using a
 * zone passed per call or the one fixed at construction.
 */
using System;

namespace GALREVAN.OrderService.Common
{
    public class DateTimeConverter
    {
        /// <summary>
        /// Set once and used by the overloads that take no zone or offset.
        /// </summary>
        private readonly TimeZoneInfo _defaultTimeZone;

        public DateTimeConverter(TimeZoneInfo defaultTimeZone)
        {
            _defaultTimeZone = defaultTimeZone;
        }

        public DateTime ConvertNowToUtc()
        {
            // Drops the Local kind so the machine's clock reading is taken as wall time in the
            // default zone. The result is the current UTC instant only when the two zones match.
            var now = DateTime.SpecifyKind(DateTime.Now , DateTimeKind.Unspecified);
            return ConvertToUtc(now);
        }

        public DateTime ConvertToUtc(DateTime localDateTime, TimeSpan timeZoneOffset)
        {
            // Keeps the input's Kind. For example, 10:00 with +07:00 gives 03:00.
            return localDateTime - timeZoneOffset;
        }

       

        public DateTime ConvertFromUtc(DateTime utcDateTime, TimeSpan timeZoneOffset)
        {
            return utcDateTime + timeZoneOffset;
        }
        /// <summary>
        /// Chuyển thời gian sang utc với thời gian tiết kiệm
        /// </summary>
        public DateTime ConvertToUtcWithSaving(DateTime localDateTime, TimeSpan timeZoneOffset, bool isDaylightSavingTime)
        {
            // When the flag is true, one extra hour is used: 10:00 with +01:00 becomes 08:00.
            var offset = isDaylightSavingTime ? timeZoneOffset + TimeSpan.FromHours(1) : timeZoneOffset;
            return localDateTime - offset;
        }

        public DateTime ConvertFromUtcWithSaving(DateTime utcDateTime, TimeSpan timeZoneOffset, bool isDaylightSavingTime)
        {
            var offset = isDaylightSavingTime ? timeZoneOffset + TimeSpan.FromHours(1) : timeZoneOffset;
            return utcDateTime + offset;
        }

        public DateTime ConvertToUtc(DateTime dateTime)
        {
            return ConvertToUtc(dateTime, _defaultTimeZone);
        }

        public DateTime ConvertFromUtc(DateTime dateTime)
        {
            return ConvertFromUtc(dateTime, _defaultTimeZone);
        }

        /// <summary>
        /// Convert to UTC
        /// </summary>
        public DateTime ConvertToUtc(DateTime dateTime, TimeZoneInfo timeZoneInfo)
        {
            if (dateTime.Kind == DateTimeKind.Utc)
            {
                // Keeps the clock reading but reads it as wall time in the given zone.
                dateTime = DateTime.SpecifyKind(dateTime , DateTimeKind.Unspecified);
            }

            return TimeZoneInfo.ConvertTimeToUtc(dateTime , timeZoneInfo);
        }

        /// <summary>
        /// Convert from utc
        /// </summary>
        public DateTime ConvertFromUtc(DateTime utcDateTime, TimeZoneInfo timeZoneInfo)
        {
            if (utcDateTime.Kind == DateTimeKind.Local)
            {
                // Keeps the clock reading and reads it as UTC; Unspecified values are already read
                // as UTC.
                utcDateTime = DateTime.SpecifyKind(utcDateTime , DateTimeKind.Utc);
            }

            return TimeZoneInfo.ConvertTimeFromUtc(utcDateTime, timeZoneInfo);
        }
    }
}
