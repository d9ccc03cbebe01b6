/*
 * Reads the device address book and turns each contact that has a name and at least one email or
 * phone number into a PhoneContactFriendship with a generated profile. This happens only after the
 * contacts permission is granted at run time. Permission requests are bridged to async code
 * through one shared TaskCompletionSource, which OnRequestPermissionsResult completes, reachable
 * through the static Instance. Contact photos are read in a separate background task from the
 * contacts content provider and written onto the same objects after the list has been returned.
 * The service also reads the device's own line number, behind the phone state permission.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

using Android;
using Android.Content;
using Android.Database;
using Android.OS;
using Android.Provider;
using Android.Telephony;

using Quavero.Enum;
using Quavero.Mobile.Droid.Services;
using Quavero.Mobile.Models;
using Quavero.Mobile.Services;

using Plugin.Contacts;

using Xamarin.Forms;

[assembly: Dependency(typeof(PhoneContactsService))]
namespace Quavero.Mobile.Droid.Services
{
    public class PhoneContactsService : IPhoneContactsService
    {
        private readonly Context androidApplicationContext;
        private readonly AddressBook contactsAdressBook;
        /// <summary>
        /// Holds the one pending permission request. Only a single request is tracked at a time.
        /// </summary>
        private TaskCompletionSource<bool> tcs;

        public PhoneContactsService()
        {
            androidApplicationContext = Android.App.Application.Context;
            contactsAdressBook = new AddressBook(androidApplicationContext);

            // The most recently constructed service becomes Instance.
            Instance = this;
        }

        public static PhoneContactsService Instance { get; private set; }

        public bool IsReadContactsPermissionGranted { get; private set; }

        public bool IsReadPhoneStatePermissionGranted { get; private set; }

        public async Task<IEnumerable<PhoneContactFriendship>> GetPhoneContacts()
        {
            IsReadContactsPermissionGranted = await GetPermission(Manifest.Permission.ReadContacts, 0);
            if (!IsReadContactsPermissionGranted)
            {
                return Enumerable.Empty<PhoneContactFriendship>();
            }
            // Keyed by the address book contact Id. A second contact with the same Id makes Add
            // throw, and that contact is then reported through the catch and skipped.
            var contacts = new Dictionary<string, PhoneContactFriendship>();
            await Task.Run(() =>
            {
                // Contacts with neither a first nor a last name are left out before the loop.
                var phoneContacts = contactsAdressBook.ToList().Where(x => x.LastName != null || x.FirstName != null);
                var loggedInUser = (Xamarin.Forms.Application.Current as App).CurrentUser;
                foreach (var contact in phoneContacts)
                {
                    try
                    {
                        if (contact == null)
                        {
                            continue;
                        }
                        if (contact.Emails?.Any() == true || contact.Phones?.Any() == true)
                        {
                            // The profile id is a random 32-character hex GUID (format "N"),
                            // shared by the User and its Profile. The friendship gets a second
                            // random id.
                            var fakeUserProfileId = Guid.NewGuid().ToString("N");
                            // Only the first email and the first phone number are kept. The city
                            // is copied from the signed-in user, so a null CurrentUser makes each
                            // contact fail here and be reported instead of added.
                            contacts.Add(contact.Id, new PhoneContactFriendship()
                            {
                                Id = Guid.NewGuid().ToString("N"),
                                Type = UserProfileType.Public,
                                FriendName = contact.DisplayName,
                                Friend = new Quavero.DTO.Responses.User()
                                {
                                    Id = contact.Id,
                                    ProfileId = fakeUserProfileId,
                                    Profile = new Quavero.DTO.Responses.UserProfile()
                                    {
                                        Id = fakeUserProfileId,
                                        FirstName = contact.FirstName,
                                        LastName = contact.LastName,
                                        Gender = Gender.Unknown,
                                        Email = contact.Emails?.Any() == true ? contact.Emails[0].Address : null,
                                        PhoneNumber = contact.Phones?.Any() == true ? contact.Phones[0].Number : null,
                                        ProfileType = UserProfileType.Public,
                                        CityId = loggedInUser.Profile.CityId
                                    }
                                }

                            });
                        }
                    }
                    catch (Exception e)
                    {
                        // The failing contact is serialized to JSON and sent with the exception,
                        // so the report shows which entry failed.
                        var contactJson = Newtonsoft.Json.JsonConvert.SerializeObject(contact);
                        var properties = new Dictionary<string, string>()
                        {
                            { "contactJson", contactJson }
                        };
                        App.CurrentApp.Container.Resolve<IInsightsService>()?.ReportException(e, properties);
                    }
                }
                // The picture task is started but not awaited, so the dictionary is returned first
                // and PictureBytes and Picture appear on its values later.
                Task.Run(async () => AddPhoneContactsPictures(contacts));
            });

            // Select is lazy over the dictionary's values, which are the same objects the picture
            // task updates.
            return contacts.Select(x => x.Value);
        }

        public async Task<string> GetCurrentUserPhoneNumber()
        {
            IsReadPhoneStatePermissionGranted = await GetPermission(Manifest.Permission.ReadPhoneState, 1);
            if (!IsReadPhoneStatePermissionGranted)
            {
                // Returns null when the permission is refused. Otherwise it returns Line1Number,
                // which Android can also leave null or empty.
                return null;
            }
            var lManager = ((TelephonyManager)androidApplicationContext.GetSystemService(Android.App.Application.TelephonyService));
            return lManager.Line1Number;
        }

        private Task<bool> GetPermission(string permission, int requestCode)
        {
            // Before API 23 permissions are granted at install time, so no run-time request is
            // made.
            if ((int)Build.VERSION.SdkInt < 23) // Android Marshmallow
            {
                return Task.FromResult(true);
            }

            if (Android.Support.V4.Content.ContextCompat.CheckSelfPermission(Xamarin.Forms.Forms.Context, permission) == Android.Content.PM.Permission.Granted)
            {
                return Task.FromResult(true);
            }

            // A request still waiting is canceled before a new one starts. Its awaiting caller
            // then gets a canceled task (TaskCanceledException on await) instead of waiting
            // forever.
            if (tcs != null && !tcs.Task.IsCompleted)
            {
                tcs.SetCanceled();
                tcs = null;
            }

            tcs = new TaskCompletionSource<bool>();
            // The returned task completes only when OnRequestPermissionsResult is called.
            // MainActivity.Instance must be set, or this line throws.
            MainActivity.Instance.RequestPermissions(new string[] { permission }, requestCode);
            return tcs.Task;
        }

        public void OnRequestPermissionsResult(bool isGranted)
        {
            // Completes the pending request with the user's answer. If no request was ever made,
            // tcs is null and nothing happens.
            tcs?.SetResult(isGranted);
        }

        private void AddPhoneContactsPictures(Dictionary<string, PhoneContactFriendship> contactsDictionary)
        {
            try
            {
                var uri = ContactsContract.Contacts.ContentUri;
                string[] cols = { ContactsContract.Contacts.InterfaceConsts.Id, ContactsContract.Contacts.InterfaceConsts.LookupKey, ContactsContract.Contacts.InterfaceConsts.PhotoThumbnailUri };
                // Queries only the id, lookup key and thumbnail URI for every contact on the
                // device.
                var contactsCursor = androidApplicationContext.ContentResolver.Query(uri, cols, null, null, null);
                try
                {
                    if (contactsCursor != null && contactsCursor.MoveToFirst())
                    {
                        do
                        {
                            var contactId = contactsCursor.GetString(contactsCursor.GetColumnIndex(cols[0]));
                            var lookUp = contactsCursor.GetString(contactsCursor.GetColumnIndex(cols[1]));
                            var photoUri = contactsCursor.GetString(contactsCursor.GetColumnIndex(cols[2]));
                            // Each row is matched by its lookup key against the dictionary, which
                            // is keyed by the address book contact Id. Rows without a photo or
                            // without a match are skipped.
                            if (!string.IsNullOrEmpty(contactId) && !string.IsNullOrWhiteSpace(photoUri) && contactsDictionary != null && contactsDictionary.TryGetValue(lookUp, out var contact))
                            {
                                // The lookup URI combines the numeric row id and the lookup key.
                                // Its photo stream is copied into memory so the bytes outlive the
                                // stream.
                                Android.Net.Uri contactUri = ContactsContract.Contacts.GetLookupUri(Convert.ToInt64(contactId), lookUp);
                                using (var ms = new MemoryStream())
                                {
                                    using (var photoStream = ContactsContract.Contacts.OpenContactPhotoInputStream(androidApplicationContext.ContentResolver, contactUri))
                                    {
                                        photoStream.CopyTo(ms);
                                    }
                                    if (contact != null)
                                    {
                                        contact.PictureBytes = ms.ToArray();
                                    }
                                }

                                if (contact != null)
                                {
                                    // The image source opens a fresh stream over the stored bytes
                                    // each time it is asked, so the picture can be loaded more
                                    // than once.
                                    contact.Picture = ImageSource.FromStream(() => new MemoryStream(contact.PictureBytes));
                                }
                            }
                        }
                        while (contactsCursor.MoveToNext());
                    }
                }
                finally
                {
                    // Disposing the cursor's wrapper does not close it, so it is closed here.
                    contactsCursor?.Close();
                }
            }
            catch (Exception ex)
            {
                (Xamarin.Forms.Application.Current as App)?.Container.Resolve<IInsightsService>().ReportException(ex);
            }
        }
    }
}
