using System;

namespace Quavero.DTO.Responses
{
    /// <summary>
    /// Email and PhoneNumber are stored exactly as given and compared ordinally. A change in letter
    /// case or spacing counts as an edit and notifies.
    /// </summary>
    public class Invite : BaseDTO
    {
        private string _invitedById;
        private string _email;
        private string _phoneNumber;

        public string InvitedById
        {
            get { return _invitedById; }
            set
            {
                if (string.Equals(_invitedById, value, StringComparison.Ordinal)) return;
                _invitedById = value;
                NotifyTrackableChanged(Track.InvitedById);
            }
        }

        public string Email
        {
            get { return _email; }
            set
            {
                if (string.Equals(_email, value, StringComparison.Ordinal)) return;
                _email = value;
                NotifyTrackableChanged(Track.Email);
            }
        }

        public string PhoneNumber
        {
            get { return _phoneNumber; }
            set
            {
                if (string.Equals(_phoneNumber, value, StringComparison.Ordinal)) return;
                _phoneNumber = value;
                NotifyTrackableChanged(Track.PhoneNumber);
            }
        }
    }
}
