using System.Collections.Generic;
using Quavero.DTO.Responses;

namespace Quavero.DTO.Helpers
{
    public static class ProfileMediaHelper
    {
        private const string MediasFolder = "https://media-storage.example/medias/";

        /// <summary>
        /// A profile without the app (Invited or Public, its one picture named by its id) gets exactly one media item, as
        /// does a profile without pictures (a gender placeholder).
        /// </summary>
        public static IList<Media> GetProfileMedias(this UserProfile userProfile)
        {
            var medias = new List<Media>();

            if (userProfile.ProfileType == Enum.UserProfileType.Invited || userProfile.ProfileType == Enum.UserProfileType.Public || userProfile.CountProfilePictures == 0)
            {

                if (userProfile.CountProfilePictures > 0)

                {

                    medias.Add(GetProfilePicture(userProfile.Id));

                }

                else

                {

                    var imagePath = GetPlaceholderImage(userProfile.Gender);

                    medias.Add(GetProfilePicture(userProfile.Id, imagePath));

                }

            }

            else

            {

                // An app user's pictures are numbered from 1 as MediaUploaderService names them, so
                // the URL is folder + id + index, e.g. id "abc", picture 2 gives "abc2" and
                // thumbnail "abc2T".
                for (var i = 1; i <= userProfile.CountProfilePictures; ++i)
                {

                    var media = new Media
                    {
                        Url = string.Format("{0}{1}{2}", MediasFolder, userProfile.Id, i),

                        ThumbnailUrl = string.Format("{0}{1}{2}T", MediasFolder, userProfile.Id, i),

                        Type = Enum.MediaType.Image,

                        UserProfileId = userProfile.Id

                    };

                    // Inserting at the front leaves the highest-numbered picture first.
                    medias.Insert(0, media);

                }

            }

            return medias;
        }

        /// <summary>
        /// A given imagePath replaces both the full and thumbnail URL; otherwise the thumbnail is
        /// the profile URL with a "T" suffix.
        /// </summary>
        public static Media GetProfilePicture(this string profileId, string imagePath = null)
        {
            var media = new Media
            {
                Url = imagePath ?? MediasFolder + profileId,

                ThumbnailUrl = imagePath ?? MediasFolder + profileId + "T",

                Type = Enum.MediaType.Image,

                UserProfileId = profileId

            };

            return media;
        }

        public static string GetPlaceholderImage(Quavero.Enum.Gender gender)
        {
            if (gender == Quavero.Enum.Gender.Male || 

                gender == Quavero.Enum.Gender.TransgenderBoy)

                return "PhotoPlaceholder.png";

            // Every gender not matched above, other than Boy, falls back to "Girl.png".
            return gender == Quavero.Enum.Gender.Boy ? "Boy.png" : "Girl.png";

        }
    }
}
