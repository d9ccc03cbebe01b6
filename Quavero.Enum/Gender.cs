namespace Quavero.Enum
{
    /// <summary>
    /// GroupToGenderCountConverter parses these by name, so renaming breaks its parameter strings.
    /// </summary>
    public enum Gender
    {
        Unknown,
        Male,
        Female,
        Boy,
        TransgenderBoy
    }
}
