using System.Threading.Tasks;
using Quavero.Mobile.Enums;
using Quavero.Mobile.Repositories;

namespace Quavero.Mobile.DataProcessors
{
    /// <summary>
    /// Reloads the signed-in user's profile from the backend (after the backend changed it, e.g.
    /// a new profile picture) into the current user and the stored session.
    /// </summary>
    public class AppUserService : IAppUserService
    {
        private readonly IApp _app;
        private readonly IUserProfileRepository _userProfileRepository;

        public AppUserService(IApp app, IUserProfileRepository userProfileRepository)
        {
            _app = app;
            _userProfileRepository = userProfileRepository;
        }

        public async Task RefreshProfile()
        {
            var user = _app.CurrentUser;
            if (user?.Profile == null)
                return;

            var profile = await _userProfileRepository.Get(user.Profile.Id, true);
            if (profile == null)
                return;

            user.Profile = profile;
            _app.SetSetting(AppSettings.AppUser, user);
        }
    }
}
