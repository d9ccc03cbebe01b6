// Stand-in for 003's PhoneContactsService (the Android address book through Plugin.Contacts, after the contacts
// permission): the address book is contacts.json in the app's data folder, a list of
// {"Id", "FirstName", "LastName", "DisplayName", "Email", "Phone"}; no file means an empty book. Contacts become
// suggestions as on Android.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile;
using Quavero.Mobile.Models;
using Quavero.Mobile.Services;
using Xamarin.Forms;

namespace Quavero.Host.Services
{
	public class PhoneContactsService : IPhoneContactsService
	{
		public bool IsReadContactsPermissionGranted { get; private set; }

		public Task<IEnumerable<PhoneContactFriendship>> GetPhoneContacts()
		{
			IsReadContactsPermissionGranted = true;
			var path = Path.Combine(HostApp.DataFolder, "contacts.json");
			if (!File.Exists(path))
			{
				return Task.FromResult(Enumerable.Empty<PhoneContactFriendship>());
			}

			var loggedInUser = (Application.Current as App).CurrentUser;
			var contacts = new Dictionary<string, PhoneContactFriendship>();
			// Contacts with neither name, or with neither email nor phone, are skipped.
			foreach (var contact in JsonConvert.DeserializeObject<List<Contact>>(File.ReadAllText(path))
				.Where(x => (x.LastName != null || x.FirstName != null) && (x.Email != null || x.Phone != null)))
			{
				if (contacts.ContainsKey(contact.Id))
				{
					continue;
				}
				var fakeUserProfileId = Guid.NewGuid().ToString("N");
				contacts.Add(contact.Id, new PhoneContactFriendship()
				{
					Id = Guid.NewGuid().ToString("N"),
					Type = UserProfileType.Public,
					FriendName = contact.DisplayName,
					Friend = new User()
					{
						Id = contact.Id,
						ProfileId = fakeUserProfileId,
						Profile = new UserProfile()
						{
							Id = fakeUserProfileId,
							FirstName = contact.FirstName,
							LastName = contact.LastName,
							Gender = Gender.Unknown,
							Email = contact.Email,
							PhoneNumber = contact.Phone,
							ProfileType = UserProfileType.Public,
							CityId = loggedInUser.Profile.CityId
						}
					}
				});
			}
			return Task.FromResult(contacts.Select(x => x.Value));
		}

		class Contact
		{
			public string Id { get; set; }
			public string FirstName { get; set; }
			public string LastName { get; set; }
			public string DisplayName { get; set; }
			public string Email { get; set; }
			public string Phone { get; set; }
		}
	}
}
