using System;

namespace Quavero.DTO.Responses
{
    public class ClubSchedule : BaseDTO
    {
        private string _clubId;
        private DayOfWeek _dayOfWeek;

        public string ClubId
        {
            get { return _clubId; }
            set
            {
                if (string.Equals(_clubId, value, StringComparison.Ordinal)) return;
                _clubId = value;
                NotifyTrackableChanged(Track.ClubId);
            }
        }

        /// <summary>
        /// System.DayOfWeek runs from Sunday = 0 to Saturday = 6. Json.NET writes it as that number
        /// unless a string enum converter is set.
        /// </summary>
        public DayOfWeek DayOfWeek
        {
            get { return _dayOfWeek; }
            set
            {
                if (_dayOfWeek == value) return;
                _dayOfWeek = value;
                NotifyTrackableChanged(Track.DayOfWeek);
            }
        }
    }
}
