namespace Quavero.Mobile.ViewModels.Base
{
    /// <summary>
    /// What INavigationService.NotifyViewModel asks the live view models of a type to do.
    /// </summary>
    public enum ViewModelNotificationType
    {
        ReSync,
        LocalRefresh,
        Pop,
        PopIfTop,
        LoginCompleted,
        UpdateGroupOffers,
        DeleteProfileMedia,
        InviteGroupCreated,
        JoinGroupCreated
    }
}
