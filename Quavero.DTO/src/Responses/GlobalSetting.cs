using System;

namespace Quavero.DTO.Responses
{
    /// <summary>
    /// Value is an untyped string, so readers parse it themselves. A change to Key that differs
    /// only in letter case still notifies.
    /// </summary>
    public class GlobalSetting : BaseDTO
    {
        private string _key;
        private string _value;

        public string Key
        {
            get { return _key; }
            set
            {
                if (string.Equals(_key, value, StringComparison.Ordinal)) return;
                _key = value;
                NotifyTrackableChanged(Track.Key);
            }
        }

        public string Value
        {
            get { return _value; }
            set
            {
                if (string.Equals(_value, value, StringComparison.Ordinal)) return;
                _value = value;
                NotifyTrackableChanged(Track.Value);
            }
        }
    }
}
