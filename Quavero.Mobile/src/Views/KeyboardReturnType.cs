namespace Quavero.Mobile.Views
{
    /// <summary>
    /// The return key a CustomEntry asks the keyboard for.
    /// </summary>
    public enum KeyboardReturnType
    {
        Default,
        Done
    }
}
