namespace Quavero.Mobile.ViewModels.Base
{
    /// <summary>
    /// Marks a view model whose page offers the "new group" button.
    /// </summary>
    public interface ICanCreateGroup
    {
    }
}
