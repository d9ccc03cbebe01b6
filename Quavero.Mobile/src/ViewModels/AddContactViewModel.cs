using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.DTO.Responses;
using Quavero.Mobile.ViewModels.Base;
using System.Threading.Tasks;
using Quavero.Res;
using Quavero.Mobile.Extensions;

namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// User search for adding contacts. Tapping a result opens that user's profile and keeps this
    /// page open.
    /// </summary>
    public class AddContactViewModel : SingleSelectionViewModel<User>
    {
        #region Constructor
        public AddContactViewModel(
            IUserRepository userRepository,
            IApp app,
            IDialogsService dialogsService,
            INavigationService navigationService,
            IInsightsService insightsService)
            : base(userRepository, app, dialogsService, navigationService, insightsService)
        {
            // Nothing is loaded when the page opens. Results appear only after a search.
            RefreshOnStartup = false;
            PopAfterSelection = false;
        }
        #endregion

        protected override async Task ItemTappedAsync(User item)
        {
            await base.ItemTappedAsync(item);

            if (item != null)
            {
                await Navigation.NavigateToAsync<UserProfileDetailsViewModel>(item);
            }
        }

        protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            if (propertyName == nameof(SearchTerm))
            {
                // Clearing the search box empties the previous results instead of leaving them on
                // screen.
                if (string.IsNullOrEmpty(SearchTerm))
                {
                    Items?.Clear();
                }
            }

            base.OnPropertyChanged(propertyName);
        }

        public override Task RefreshAsync(
            bool fetchRemoteData = true, bool showLoadingIndicator = false)
        {
            // The loading indicator is always shown, whatever the caller passes.
            return base.RefreshAsync(fetchRemoteData, true);
        }
    }
}
