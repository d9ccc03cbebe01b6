using System;

namespace Quavero.DTO.Helpers
{
    public static class AgeHelper
    {
        public static int? GetUserAgeOnPartyDate(DateTime? dateOfBirth, DateTime? target)
        {
            // A missing, MinValue or future birth date gives null; a null target also returns null
            // through its own check.
            if (dateOfBirth == null || target == null || dateOfBirth == DateTime.MinValue || dateOfBirth >= target)
            {
                return null;
            }

            var age = target.Value.Year - dateOfBirth.Value.Year;
            // Subtracts a year when the birthday has not yet come in the target year, e.g. born 15
            // Jun 2000, on 14 Jun 2020 gives 19.
            if (target.Value.Month < dateOfBirth.Value.Month || (target.Value.Month == dateOfBirth.Value.Month && target.Value.Day < dateOfBirth.Value.Day))
            {
                age--;
            }

            return age;
        }
    }
}
