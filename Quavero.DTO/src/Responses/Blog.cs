using System;

namespace Quavero.DTO.Responses
{
    /// <summary>
    /// A text change that differs only in letter case still notifies, because every setter compares
    /// ordinally.
    /// </summary>
    public class Blog : BaseDTO
    {
        private string _title;
        private string _category;
        private string _imageUrl;
        private string _body;

        public string Title
        {
            get { return _title; }
            set
            {
                if (string.Equals(_title, value, StringComparison.Ordinal)) return;
                _title = value;
                NotifyTrackableChanged(Track.Title);
            }
        }

        public string Category
        {
            get { return _category; }
            set
            {
                if (string.Equals(_category, value, StringComparison.Ordinal)) return;
                _category = value;
                NotifyTrackableChanged(Track.Category);
            }
        }

        public string ImageUrl
        {
            get { return _imageUrl; }
            set
            {
                if (string.Equals(_imageUrl, value, StringComparison.Ordinal)) return;
                _imageUrl = value;
                NotifyTrackableChanged(Track.ImageUrl);
            }
        }

        public string Body
        {
            get { return _body; }
            set
            {
                if (string.Equals(_body, value, StringComparison.Ordinal)) return;
                _body = value;
                NotifyTrackableChanged(Track.Body);
            }
        }
    }
}
