using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels;

namespace Quavero.Mobile.Helpers
{
	public class GroupWizardHelper
	{
		/// <summary>
		/// Removes every group wizard page from the navigation stack. The order of the calls is
		/// kept as is. Always returns true.
		/// </summary>
		public static bool ClearGroupNavigation(INavigationService navigationService)
		{
            navigationService.RemoveFromNavigationStack<GroupTestingViewModel>();
            navigationService.RemoveFromNavigationStack<GroupWarningViewModel>();
            navigationService.RemoveFromNavigationStack<GroupFriendsAgeViewModel>();
            navigationService.RemoveFromNavigationStack<GroupFriendsPhotosViewModel>();
            navigationService.RemoveFromNavigationStack<GroupPhotoViewModel>();
            navigationService.RemoveFromNavigationStack<GroupNoBoysViewModel>();
            navigationService.RemoveFromNavigationStack<GroupConfirmationViewModel>();
            navigationService.RemoveFromNavigationStack<GroupWhoViewModel>();
            navigationService.RemoveFromNavigationStack<GroupAppContactsViewModel>();

            // This page alone is removed with the argument false. Every other page uses the
            // default.
            navigationService.RemoveFromNavigationStack<GroupWhereViewModel>(false);

            navigationService.RemoveFromNavigationStack<GroupPhoneNumberViewModel>();
            navigationService.RemoveFromNavigationStack<GroupEmailViewModel>();
            navigationService.RemoveFromNavigationStack<GroupHowViewModel>();
            navigationService.RemoveFromNavigationStack<GroupWhenViewModel>();
            navigationService.RemoveFromNavigationStack<WantToReceiveOffersViewModel>();
            navigationService.RemoveFromNavigationStack<WantToReceiveRequestsViewModel>();
            navigationService.RemoveFromNavigationStack<GroupWithoutInvitationViewModel>();
            navigationService.RemoveFromNavigationStack<GroupPayForTableViewModel>();
            navigationService.RemoveFromNavigationStack<GroupSelectTableViewModel>();


            return true;
		}
	}
}
