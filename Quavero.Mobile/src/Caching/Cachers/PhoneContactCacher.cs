using System.Linq;
using System.Threading.Tasks;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;

namespace Quavero.Mobile.Caching.Cachers
{
	/// <summary>
	/// Refreshes the stored phone contacts from the device. Its priority of 100 is the highest
	/// value in CachePriority.
	/// </summary>
	public class PhoneContactCacher
	{
		#region Fields

		private readonly IPhoneContactsService phoneContactsService;
		private readonly IPhoneContactRepository phoneContactRepository;

		#endregion

		#region Properties

		public int Order => (int)CachePriority.PhoneContact;

		#endregion

		#region Constructors

		public PhoneContactCacher (IPhoneContactsService phoneContactsService, IPhoneContactRepository phoneContactRepository)
		{
			this.phoneContactsService = phoneContactsService;
			this.phoneContactRepository = phoneContactRepository;
		}

		#endregion

		#region Public Methods

		public async Task Cache()
		{
			var iPrevExistingPhoneContact = await phoneContactRepository.GetPhoneContacts ();

			// Works only when contacts are already stored. A null or empty store is left as it is,
			// so this never performs the first import.
			if (iPrevExistingPhoneContact != null && iPrevExistingPhoneContact.Any())
			{
				// Device contacts are read before the delete, so a failure here leaves the stored
				// list in place.
				var phoneContacts = await phoneContactsService.GetPhoneContacts ();

				// Delete then upsert replaces the whole list. A failure between the two leaves the
				// store empty.
				await phoneContactRepository.DeleteAllContacts ();
				await phoneContactRepository.UpsertContacts (phoneContacts);
			}
		}

		#endregion
	}
}
