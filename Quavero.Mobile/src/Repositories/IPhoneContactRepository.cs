using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Quavero.DTO.Responses;
using Quavero.Mobile.Models;
using Microsoft.WindowsAzure.MobileServices;

namespace Quavero.Mobile.Repositories
{
    public interface IPhoneContactRepository : IRepository<PhoneContactFriendship>
    {
        /// <summary>
        /// Returns a MobileServiceCollection, which is an observable collection and can be bound to
        /// a list view.
        /// </summary>
        Task<MobileServiceCollection<PhoneContactFriendship>> GetPhoneContacts();

        Task UpsertContacts(IEnumerable<PhoneContactFriendship> phoneContacts);

        /// <summary>
        /// Removes every stored contact; there is no filter.
        /// </summary>
        Task DeleteAllContacts();
    }
}
