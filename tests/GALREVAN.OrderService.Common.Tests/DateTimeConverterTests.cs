/*
 * Checks DateTimeConverter with xUnit facts built around one converter whose default zone is
 * Vietnam. Fixed-offset overloads subtract or add a given offset, with an optional extra saving
 * hour. Zone overloads apply that zone's daylight rules, shown with London in summer and winter.
 * Other facts pin how the input's Kind is read, and show that the one-argument overloads and
 * ConvertNowToUtc use the constructor's zone.
 */
using System;
using Xunit;

namespace GALREVAN.OrderService.Common.Tests
{
    public class DateTimeConverterTests
    {
        /// <summary>
        /// FindSystemTimeZoneById throws if the host lacks these IANA identifiers, so the whole
        /// class fails to load on such a machine.
        /// </summary>
        private static readonly TimeZoneInfo London = TimeZoneInfo.FindSystemTimeZoneById("Europe/London");
        private static readonly TimeZoneInfo Vietnam = TimeZoneInfo.FindSystemTimeZoneById("Asia/Ho_Chi_Minh");
        private readonly DateTimeConverter _converter = new DateTimeConverter(Vietnam);

        [Fact]
        public void FixedOffset_ConvertsBothWaysAndKeepsKind()
        {
            var local = new DateTime(2026, 12, 18, 10, 0, 0, DateTimeKind.Local);
            var utc = _converter.ConvertToUtc(local, TimeSpan.FromHours(7));

            Assert.Equal(new DateTime(2026, 12, 18, 3, 0, 0), utc);
            // DateTime equality compares ticks and ignores Kind, so this separate check is what
            // proves Kind stays Local.
            Assert.Equal(DateTimeKind.Local, utc.Kind);
            Assert.Equal(local, _converter.ConvertFromUtc(utc, TimeSpan.FromHours(7)));
        }

        [Fact]
        public void FixedOffset_SavingFlagAddsOneHour()
        {
            var ten = new DateTime(2026, 7, 1, 10, 0, 0);
            var offset = TimeSpan.FromHours(1);

            // The true flag adds one hour to the one-hour offset, so 10:00 becomes 08:00; with
            // false it becomes 09:00.
            Assert.Equal(ten.AddHours(-2), _converter.ConvertToUtcWithSaving(ten, offset, true));
            Assert.Equal(ten.AddHours(-1), _converter.ConvertToUtcWithSaving(ten, offset, false));
            Assert.Equal(ten, _converter.ConvertFromUtcWithSaving(ten.AddHours(-2), offset, true));
            Assert.Equal(ten, _converter.ConvertFromUtcWithSaving(ten.AddHours(-1), offset, false));
        }

        [Fact]
        public void ThroughZone_FollowsDaylightRules()
        {
            var summer = new DateTime(2026, 7, 1, 10, 0, 0);
            var winter = new DateTime(2026, 1, 15, 10, 0, 0);

            // London is UTC+1 in July, so 10:00 gives 09:00, but its offset is zero in January, so
            // the winter time comes back unchanged.
            Assert.Equal(summer.AddHours(-1), _converter.ConvertToUtc(summer, London));
            Assert.Equal(winter, _converter.ConvertToUtc(winter, London));
            Assert.Equal(summer, _converter.ConvertFromUtc(summer.AddHours(-1), London));
            Assert.Equal(winter, _converter.ConvertFromUtc(winter, London));
        }

        [Fact]
        public void ThroughZone_ReadsUtcInputAsWallTimeAndLocalInputAsUtc()
        {
            var utcKind = new DateTime(2026, 7, 1, 10, 0, 0, DateTimeKind.Utc);
            var localKind = new DateTime(2026, 7, 1, 9, 0, 0, DateTimeKind.Local);

            // The Utc-kind 10:00 is treated as London wall time and gives 09:00, while the
            // Local-kind 09:00 is treated as UTC and gives 10:00.
            Assert.Equal(new DateTime(2026, 7, 1, 9, 0, 0), _converter.ConvertToUtc(utcKind, London));
            Assert.Equal(new DateTime(2026, 7, 1, 10, 0, 0), _converter.ConvertFromUtc(localKind, London));
        }

        [Fact]
        public void DefaultZone_IsTheConstructorsZone()
        {
            var ten = new DateTime(2026, 12, 18, 10, 0, 0);

            // Vietnam is seven hours ahead of UTC in December, so 10:00 gives 03:00.
            Assert.Equal(ten.AddHours(-7), _converter.ConvertToUtc(ten));
            Assert.Equal(ten, _converter.ConvertFromUtc(ten.AddHours(-7)));
        }

        [Fact]
        public void ConvertNowToUtc_ReadsTheClockAsWallTimeInTheDefaultZone()
        {
            var expected = DateTime.Now.AddHours(-7);
            var now = _converter.ConvertNowToUtc();

            Assert.Equal(DateTimeKind.Utc, now.Kind);
            // The five-second window absorbs clock movement between taking the expected value and
            // calling the converter.
            Assert.InRange((now - expected).TotalSeconds, -5, 5);
        }
    }
}
