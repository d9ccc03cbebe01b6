using Quavero.Enum;
using Quavero.Res;

namespace Quavero.Mobile.Extensions
{
    public static class GenderExtensions
    {
        /// <summary>
        /// The gender's display name, used as the first name of an invited person with no name.
        /// </summary>
        public static string GetStringRepresentation(this Gender gender)
        {
            switch (gender)
            {
                case Gender.Male:
                    return QuaveroRes.MaleGender;
                case Gender.Female:
                    return QuaveroRes.FemaleGender;
                default:
                    return gender.ToString();
            }
        }
    }
}
