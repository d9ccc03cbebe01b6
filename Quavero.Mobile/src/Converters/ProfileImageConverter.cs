using System;
using System.Globalization;
using Quavero.DTO.Helpers;
using Quavero.DTO.Responses;
using Xamarin.Forms;

namespace Quavero.Mobile.Converters
{
    public class ProfileImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var profile = value as UserProfile;
            if (profile == null)
            {
                return null;
            }

            // A profile without pictures of its own shows its contact picture if it has one.
            if (profile.CountProfilePictures == 0 && !string.IsNullOrEmpty(profile.PictureUrl))
            {
                return profile.PictureUrl;
            }

            // Otherwise its profile picture's thumbnail; a customer without pictures gets the
            // placeholder of its gender, as the other profiles do.
            return profile.CountProfilePictures > 0 ? ProfileMediaHelper.GetProfilePicture(profile.Id).ThumbnailUrl : ProfileMediaHelper.GetPlaceholderImage(profile.Gender);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings are supported.
            throw new NotImplementedException();
        }
    }
}
