namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// Marks a view model that hosts child view models as tabs.
    /// </summary>
    public interface ITabbedViewModel
    {
    }
}
