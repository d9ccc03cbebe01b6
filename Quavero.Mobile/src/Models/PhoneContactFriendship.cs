using Newtonsoft.Json;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Xamarin.Forms;

namespace Quavero.Mobile.Models
{
    /// <summary>
    /// A contact from the phone's address book, kept only in the local store. Friend carries a
    /// profile built from the contact's name, first email and first number.
    /// </summary>
    public class PhoneContactFriendship : Friendship
    {
        private string _friendName;
        private UserProfileType _type;
        private Country _country;
        private byte[] _pictureBytes;
        private ImageSource _picture;

        public string FriendName
        {
            get { return _friendName; }
            set { if (_friendName == value) return; _friendName = value; NPC(nameof(FriendName)); }
        }

        public UserProfileType Type
        {
            get { return _type; }
            set { if (_type == value) return; _type = value; NPC(nameof(Type)); }
        }

        public Country Country
        {
            get { return _country; }
            set { if (Equals(_country, value)) return; _country = value; NPC(nameof(Country)); }
        }

        public byte[] PictureBytes
        {
            get { return _pictureBytes; }
            set { if (_pictureBytes == value) return; _pictureBytes = value; NPC(nameof(PictureBytes)); }
        }

        /// <summary>
        /// Built from PictureBytes on the device; not stored.
        /// </summary>
        [JsonIgnore]
        public ImageSource Picture
        {
            get { return _picture; }
            set { if (_picture == value) return; _picture = value; NPC(nameof(Picture)); }
        }
    }
}
