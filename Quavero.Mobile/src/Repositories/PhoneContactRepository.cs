using System;
using System.Threading.Tasks;
using Quavero.DTO.Responses;
using Quavero.Mobile.Models;
using Quavero.Mobile.Services;
using System.Linq;
using Quavero.Mobile.Extensions;
using System.Collections.Generic;
using Microsoft.WindowsAzure.MobileServices;
using Microsoft.WindowsAzure.MobileServices.Query;
using Newtonsoft.Json.Linq;
using System.Linq.Expressions;

namespace Quavero.Mobile.Repositories
{
    public class PhoneContactRepository : BaseRepository<PhoneContactFriendship>, IPhoneContactRepository
    {
        public PhoneContactRepository(IQuaveroMobileServiceClient mobileClient, IInsightsService insightsService, IDialogsService dialogsService) : base(mobileClient, insightsService, dialogsService)
        {
        }

        public async Task<MobileServiceCollection<PhoneContactFriendship>> GetPhoneContacts()
        {
            var contacts = new MobileServiceCollection<PhoneContactFriendship>(LocalTable.CreateQuery());
            await contacts.LoadMoreItemsAsync();

            foreach (var c in contacts)
            {
                // Fresh random ids are assigned on every load, so these profile ids are never
                // stable between calls and must not be stored or compared across loads.
                var id = Guid.NewGuid().ToString();
                c.Friend.ProfileId = id;
                c.Friend.Profile.Id = id;
            }
            return contacts;
        }

        public async Task UpsertContacts(IEnumerable<PhoneContactFriendship> phoneContacts)
        {
            // Writes 500 records per store call, and each batch is retried on exception. Writing
            // to the store directly skips the sync queue, so these rows are not pushed.
            var chunks = phoneContacts.ToList().ChunkBy(500);
            foreach (var list in chunks)
            {
                await MobileClient.SyncContext.Store.UpsertAsync(typeof(PhoneContactFriendship).Name,list.Select(x => JObject.FromObject(x)), true)
                      .RetryOnException();
            }
        }

        public async Task DeleteAllContacts()
        {
            try
            {
                // Clears every row of the local contact table only. Failures are reported and
                // swallowed.
                await MobileClient.SyncContext.Store.DeleteAsync(new MobileServiceTableQueryDescription(typeof(PhoneContactFriendship).Name));
            }
            catch (Exception ex)
            {
                ReportException(ex);
            }
        }

        public override async Task<MobileServiceCollection<PhoneContactFriendship, PhoneContactFriendship>> GetMobileServiceCollection(
            IMobileServiceTableQuery<PhoneContactFriendship> query, int pageSize)
        {
            var results = await base.GetMobileServiceCollection(query, pageSize);
            // Paged loads get the same throwaway ids as GetPhoneContacts, keeping ProfileId and
            // Profile.Id equal.
            foreach (var c in results)
            {
                var id = Guid.NewGuid().ToString();
                c.Friend.ProfileId = id;
                c.Friend.Profile.Id = id;
            }
            return results;
        }
    }
}
