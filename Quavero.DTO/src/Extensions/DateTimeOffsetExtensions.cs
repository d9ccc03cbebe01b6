/*
 * Moves instants into a city's whole-hour offset and builds a date phrase such as today, tomorrow,
 * a weekday, or a full date from localized resource strings. ToDisplayMessage shifts now into the
 * city offset before comparing, and its flags choose the extra date suffixes.
 */
using System;
using Quavero.DTO.Helpers;
using Resources = Quavero.Res;

namespace Quavero.DTO.Extensions
{
    public static class DateTimeOffsetExtensions
    {
        public static DateTimeOffset ToCityOffset(this DateTimeOffset dateTimeOffset, int cityTimeZone)
        {
            // The offset is in whole hours only. For example, cityTimeZone 2 shows the same
            // instant at +02:00.
            return dateTimeOffset.ToOffset(TimeSpan.FromHours(cityTimeZone));
        }

        public static string ToDisplayMessage(this DateTimeOffset weekDay, int cityTimeZone, DateTimeOffset dateNow, bool IsFromGroupInvitation = false, bool isFromTableGroupPromoterEmail = false, bool isAcceptOfferPromoterEmail = false)
        {
            var dateTimeOffset = string.Empty;
            var dateFormat = "dd'/'MMM'/'yyyy";
            // Only dateNow is shifted. weekDay keeps its own offset, so its Date is compared as
            // given.
            dateNow = dateNow.ToOffset(TimeSpan.FromHours(cityTimeZone));
            var tommorrowWeekDay = dateNow.AddDays(1.0).Date;
            // The week starts on Sunday, and weekFrom keeps the current time of day. For example,
            // Wednesday 15:00 goes back 3 days to Sunday 15:00.
            var weekFrom = dateNow.AddDays(-(int)dateNow.DayOfWeek);
            var weekTo = weekFrom.AddDays(7.0).AddSeconds(-1.0);
            
            // Today is checked first, then tomorrow, then this week, so an earlier match wins.
            if (dateNow.Date == weekDay.Date)
            {
                dateTimeOffset = Resources.QuaveroRes.Today;

                if (isFromTableGroupPromoterEmail)
                {
                    dateTimeOffset += $" ({weekDay.Date.ToString("dd-MMM-yyyy")})";
                }
                else if (isAcceptOfferPromoterEmail)
                {
                    dateTimeOffset += " " + weekDay.Date.ToString(dateFormat);
                }
            }
            else if (tommorrowWeekDay == weekDay.Date)
            {
                dateTimeOffset = Resources.QuaveroRes.Tomorrow;

                if (isFromTableGroupPromoterEmail)
                {
                    dateTimeOffset += $" ({weekDay.Date.ToString("dd-MMM-yyyy")})";
                }
                else if (isAcceptOfferPromoterEmail)
                {
                    dateTimeOffset += " " + weekDay.Date.ToString(dateFormat);
                }
            }
            else if (weekFrom <= weekDay && weekDay <= weekTo)
            {
                // The group invitation flag wins over the accept-offer flag when both are set.
                if (IsFromGroupInvitation)
                {
                    dateTimeOffset = weekDay.ToString("dddd d MMMM");
                }
                else if (isAcceptOfferPromoterEmail)
                {
                    // The On resource is a format string. Here it receives the DayOfWeek enum
                    // name.
                    dateTimeOffset = string.Format(Resources.QuaveroRes.On, weekDay.DayOfWeek) + " " + weekDay.Date.ToString(dateFormat);
                }
                else
                {
                    dateTimeOffset = string.Format(Resources.QuaveroRes.On, weekDay.DayOfWeek);
                }
            }
            else
            {
                if (IsFromGroupInvitation)
                {
                    dateTimeOffset = weekDay.ToString("dddd d MMMM");
                }
                else if (isAcceptOfferPromoterEmail)
                {
                    dateTimeOffset = string.Format(Resources.QuaveroRes.On, weekDay.Date.ToString(dateFormat)) ?? "";
                }
                else
                {
                    // "D" is the current culture's long date pattern.
                    dateTimeOffset = string.Format(Resources.QuaveroRes.On, weekDay.ToString("D"));
                }
            }

            return dateTimeOffset;
        }

        public static DateTimeOffset ToUtc(this DateTimeOffset date)
        {
            // Keeps the wall-clock date and hour, labels them UTC, and drops minutes, seconds and
            // the original offset. For example, 14:30 at +02:00 becomes 14:00 at +00:00.
            var offset = new DateTimeOffset(DateTime.SpecifyKind(date.Date, DateTimeKind.Unspecified), TimeSpan.Zero);
            
            offset = offset.AddHours(date.Hour);
            return offset;
        }
    }
}
