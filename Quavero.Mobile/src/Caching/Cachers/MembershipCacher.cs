using System.Threading.Tasks;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;

namespace Quavero.Mobile.Caching.Cachers
{
    /// <summary>
    /// Caches memberships for the current user at priority 25.
    /// </summary>
    public class MembershipCacher : IDataCacher
    {
        #region Fields

        private readonly IMembershipRepository _membershipRepository;
        private readonly IApp _app;


        #endregion

        #region Properties

        public int Order => (int)CachePriority.Membership;

        #endregion

        #region Constructors

        public MembershipCacher(IMembershipRepository membershipRepository, IApp app)
        {
            _membershipRepository = membershipRepository;
            _app = app;
        }

        #endregion

        #region Public Methods

        public async Task Cache()
        {
            // With no signed-in user nothing is cached. The await is the single unbraced statement
            // under this if.
            if(_app != null && _app.CurrentUser !=null)
                await _membershipRepository.CacheMemberships(_app.CurrentUser.Id);
        }

        #endregion
    }
}
