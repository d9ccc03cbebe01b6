namespace Quavero.Enum
{
    /// <summary>
    /// No members are declared, so zero is the only value and it has no name.
    /// </summary>
    public enum TablePriceSource
    {
    }
}
