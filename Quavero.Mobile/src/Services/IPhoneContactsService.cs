using System.Collections.Generic;
using System.Threading.Tasks;
using Quavero.Mobile.Models;

namespace Quavero.Mobile.Services
{
    public interface IPhoneContactsService
    {
        bool IsReadContactsPermissionGranted { get; }

        Task<IEnumerable<PhoneContactFriendship>> GetPhoneContacts();
    }
}
