namespace Quavero.Enum
{
    public enum UserType
    {
        /// <summary>
        /// Values are implicit from zero; GeneralUser is the default value.
        /// </summary>
        GeneralUser,
        Guest,
        Host,
        Model,
        Dj,
        Promoter,
        PromoterUser,
        PromoterAgent,
        Retailer,
        Manager,
        Admin,
        SuperAdmin
    }
}
