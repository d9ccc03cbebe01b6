using Quavero.DTO.Responses;
using System;

namespace Quavero.Mobile.Helpers
{
    public static class DateHandlingHelper
    {
        /// <summary>
        /// Used only to GROUP Groups
        /// </summary>
        public static Func<Group, DateTime> GroupGrouping
        {
            get
            {
                return group => group.PartyDate.GetUtcDate();
            }
        }

        /// <summary>
        /// Used to generate a DateTimeOffset to select Groups
        /// </summary>
        public static DateTime GroupCutoff
        {
            // Today's date after shifting back 4 hours, so until 04:00 the previous day still
            // counts: at 02:30 on the 10th the cutoff is the 9th. The kind is relabelled Utc, not
            // converted.
            get
            {
                //May not be utc here but .Date in local time is used to select
                return DateTime.SpecifyKind(DateTimeOffset.Now.AddHours(-4).DateTime, DateTimeKind.Utc).Date;
            }
        }

        /// <summary>
        /// Used only to GROUP Events
        /// </summary>
        public static Func<Event, DateTimeOffset> EventGrouping
        {
            get
            {
                return x => x.StartDate.GetUtcDate(); 
            }
        }

        public static Func<Event, DateTime> EventDateTimeGrouping
        {
            get
            {
                return x => x.StartDate.GetUtcDate();
            }
        }

        /// <summary>
        /// Used to generate a DateTimeOffset to select Events
        /// </summary>
        public static DateTime EventCutoff
        {
            // Yesterday's local date: on the 10th this gives the 9th, so events from the previous
            // day stay selectable.
            get
            {
                // We are searching for dates that are either gte to today in local time. if the date is then not utc this will break
                return DateTimeOffset.Now.Date.AddDays(-1);
            }
        }

        public static Func<ClubListing, DateTimeOffset> ClubListingGroupingExpression
        {
            get
            {
                // ClubListing Dates are assumed to be GMT/UTC
                return x => x.Date.GetUtcDate();
            }
        }
    }
}
