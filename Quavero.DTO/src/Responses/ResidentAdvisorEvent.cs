using System;

namespace Quavero.DTO.Responses
{
    public class ResidentAdvisorEvent
    {
        public string Name { get; set; }

        public DateTime Date { get; set; }

        public string Country { get; set; }

        public string Place { get; set; }

        public string QuaveroClubName { get; set; }

        public string Link { get; set; }

        public string PosterLink { get; set; }

        public string Time { get; set; }

        public DateTime StartTime { get { return GetTime(true); } }

        public DateTime EndTime { get { return GetTime(false); } }

        public string EventDescription { get; set; }

        /// <summary>
        /// Splits Time on the dash and adds the chosen side to Date. For example, "22:00 - 06:00"
        /// gives Date+22h as the start and Date+1d+6h as the end, since an end earlier than the start
        /// falls on the next day. Text that TimeSpan.Parse cannot read
        /// throws.
        /// </summary>
        private DateTime GetTime(bool start)
        {
            // Without a dash, both StartTime and EndTime fall back to Date.
            if (string.IsNullOrEmpty(Time) || !Time.Contains("-")) return Date;

            var s = Time.Split('-');
            if (s.Length < 1) return Date;

            var time = TimeSpan.Parse(s[start ? 0 : 1].Trim());
            var result = Date.Add(time);
            if (!start && time < TimeSpan.Parse(s[0].Trim())) result = result.AddDays(1);
            return result;
        }

        public ResidentAdvisorEvent(string name, DateTime date, string country, string place, string link)
        {
            Name = name;
            Date = date;
            Country = country;
            Place = place;
            Link = link;
        }
    }
}
