using Autofac;
using Quavero.Enum;
using Quavero.Mobile.Enums;
using Quavero.Mobile.Models;
using Quavero.Mobile.SyncContextHandlers;
using Quavero.DTO.Responses;
using Microsoft.WindowsAzure.MobileServices;
using Microsoft.WindowsAzure.MobileServices.Sync;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Forms;
using System.Threading;
using Microsoft.WindowsAzure.MobileServices.Query;

namespace Quavero.Mobile.Services.Implementations
{
    /// <summary>
    /// Mobile Apps client that also owns the offline SQLite store: it configures serialization,
    /// wipes outdated databases and purges cached data and sync state.
    /// </summary>
    public class QuaveroMobileServiceClient : MobileServiceClient, IQuaveroMobileServiceClient
    {
        private bool isInitializingDb;
        /// <summary>
        /// Raising this deletes every device's local database on its next initialisation.
        /// </summary>
        public const int DbVersion = 3;

        public QuaveroMobileServiceClient(string mobileAppUri, string alternateLoginHost, params HttpMessageHandler[] handlers)
            : base(mobileAppUri, handlers)
        {
            this.AlternateLoginHost = new Uri(alternateLoginHost);
        }

        public bool IsLoggedIn { get; set; }

        public async Task InitLocalDatabaseAsync(string databaseName, IInsightsService insightsService)
        {
            // A call made while another is still running returns at once, before the store is
            // ready.
            if(isInitializingDb)
            {
                return;
            }

            try
            {
                this.isInitializingDb = true;
                Stopwatch stopwatch = new Stopwatch();
                stopwatch.Start();

                if (this.SyncContext.IsInitialized)
                {
                    this.isInitializingDb = false;
                    return;
                }

                this.SerializerSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
                this.SerializerSettings.PreserveReferencesHandling = PreserveReferencesHandling.None;
                this.SerializerSettings.DateTimeZoneHandling = DateTimeZoneHandling.Local;

                // With this Azure converter in place it would handle DateTime values itself, and
                // the Local zone handling set above would not shape stored dates.
                var dateTimeConverter = this.SerializerSettings.Converters.FirstOrDefault(c => c is MobileServiceIsoDateTimeConverter);
                if (dateTimeConverter != null)
                {
                    this.SerializerSettings.Converters.Remove(dateTimeConverter);
                }

                // This must run before the store is created, so the store opens a fresh file after
                // an old one is deleted.
                DeleteDatabaseIfVersionIsOld(databaseName);
                CustomMobileServiceSQLiteStore store = new CustomMobileServiceSQLiteStore(databaseName);
                var settings = this.SerializerSettings;

                // Define schemas types
                var types = typeof(User).GetTypeInfo().Assembly.DefinedTypes.Where(x => x.BaseType == typeof(BaseDTO)).ToList();
                types.Add(typeof(PhoneContactFriendship).GetTypeInfo());
                
                foreach (TypeInfo typeInfo in types)
                {
                    Type type = typeInfo.AsType();
                    string typeName = settings.ContractResolver.ResolveTableName(type);
                    JsonObjectContract contract = null;
                    try
                    {
                        contract = settings.ContractResolver.ResolveContract(type) as JsonObjectContract;
                    }
                    catch (Exception e)
                    {
                        contract = null;
                        if(insightsService != null)
                        {
                            insightsService.ReportException(e);
                        }
                    }

                    if (contract == null)
                    {
                        // Any exception in this loop aborts the whole initialisation. The outer
                        // catch reports it, the sync context stays uninitialised, and the method
                        // still completes normally.
                        throw new ArgumentException("The generic type T is not an object.");
                    }

                    if (contract.DefaultCreator == null)
                    {
                        throw new ArgumentException("The generic type T does not have parameterless constructor.");
                    }

                    // Set defaults
                    var theObject = contract.DefaultCreator();
                    SetEnumDefault(contract, theObject);

                    JObject item = ConvertToJObject(settings, theObject);
                    SetIdDefault(type, settings, item);
                    SetNullDefault(contract, item);

                    store.DefineTable(typeName, item);
                }

                var handler = new QuaveroSyncContextHandler();
                handler.Exclude<PhoneContactFriendship>();
                handler.Exclude<PushNotification>();

                stopwatch.Restart();
                await this.SyncContext.InitializeAsync(store, handler);
            }
            catch(Exception e)
            {
                if(insightsService != null)
                {
                    insightsService.ReportException(e);
                }
            }
            finally
            {
                this.isInitializingDb = false;
            }
        }

        public async Task PurgeDatabaseAsync()
        {
            // This needs an initialised sync context and silently does nothing otherwise.
            if (!this.SyncContext.IsInitialized)
            {
                return;
            }

            // This runs before the system tables are cleared, because those tables hold the sync
            // state these purges act on.
            await PurgeQueryIds();

            // Define schemas types
            var types = typeof(User).GetTypeInfo().Assembly.DefinedTypes.Where(x => x.BaseType == typeof(BaseDTO));
            foreach (TypeInfo typeInfo in types)
            {
                // ClubListing, Club and City rows are kept. A failing purge of one table is
                // skipped so the rest are still purged. The force flag also discards that table's
                // pending operations.
                if(typeInfo.AsType() != typeof(ClubListing) && typeInfo.AsType() != typeof(Club)
                  && typeInfo.AsType() != typeof(City))
                try
                {
                    await this.GetSyncTable(typeInfo.Name).PurgeAsync(true);
                }
                catch { }
            }

            // Every row of each local system table is deleted.
            foreach (string systemTable in MobileServiceLocalSystemTables.All)
            {
                MobileServiceTableQueryDescription query = new MobileServiceTableQueryDescription(systemTable);
                await this.SyncContext.Store.DeleteAsync(query);
            }
        }

        public async Task PurgeQueryIds()
        {
            var groupTable = GetSyncTable<Group>();
            var cityTable = GetSyncTable<City>();
            var chatMessageTable = GetSyncTable<ChatMessage>();

            var cities = await cityTable.ToListAsync();

            // Each query ID must match the ID its pull used character for character. Only some of
            // them contain a hyphen.
            foreach(var city in cities)
            {
                await groupTable.PurgeAsync<Group>($"MyGroups-{city.Id}", groupTable.CreateQuery(), CancellationToken.None);
                await groupTable.PurgeAsync<Group>($"NewGroups{city.Id}", groupTable.CreateQuery(), CancellationToken.None);
                await groupTable.PurgeAsync<Group>($"SeenGroups{city.Id}", groupTable.CreateQuery(), CancellationToken.None);
                await groupTable.PurgeAsync<Group>($"GuestSeenGroups{city.Id}", groupTable.CreateQuery(), CancellationToken.None);
                await groupTable.PurgeAsync<Group>($"UnseenGroups{city.Id}", groupTable.CreateQuery(), CancellationToken.None);
            }

            // The user-specific query IDs are left alone when nobody is signed in.
            if((Application.Current as IApp).CurrentUser != null)
            {
                var transactionTable = GetSyncTable<Transaction>();
                await transactionTable.PurgeAsync<Transaction>($"Transactions-{(Application.Current as IApp).CurrentUser.Id}", transactionTable.CreateQuery(), CancellationToken.None);
                await GetSyncTable<Event>().PurgeAsync<Transaction>($"Events-{(Application.Current as IApp).CurrentUser.Id}", transactionTable.CreateQuery(), CancellationToken.None);
                await chatMessageTable.PurgeAsync<ChatMessage>("MsgSyncCurrentUser", chatMessageTable.CreateQuery(), CancellationToken.None);
            }
        }

        /// <summary>
        /// Clears only the MyGroups and NewGroups query IDs, one pair per locally stored city.
        /// </summary>
        public async Task PurgeGroupQueryIds()
        {
            var groupTable = GetSyncTable<Group>();
            var cities = (await GetSyncTable<City>().ReadAsync()).ToList();

            foreach (var city in cities)
            {
                await groupTable.PurgeAsync<Group>($"MyGroups-{city.Id}", groupTable.CreateQuery(), CancellationToken.None);
                await groupTable.PurgeAsync<Group>($"NewGroups{city.Id}", groupTable.CreateQuery(), CancellationToken.None);
            }
        }
        #region Private
        private static void SetEnumDefault(JsonObjectContract contract, object theObject)
        {
            foreach (JsonProperty jProp in contract.Properties)
            {
                if (jProp.PropertyType.GetTypeInfo().IsEnum)
                {
                    // The first declared value is used. An enum with no values leaves the property
                    // as it is.
                    object defaultValue = System.Enum.GetValues(jProp.PropertyType).Cast<object>().FirstOrDefault();
                    if (defaultValue != null)
                    {
                        jProp.ValueProvider.SetValue(theObject, defaultValue);
                    }
                }
            }
        }

        private static JObject ConvertToJObject(MobileServiceJsonSerializerSettings settings, object theObject)
        {
            return JsonConvert.DeserializeObject<JObject>(JsonConvert.SerializeObject(theObject, settings), settings);
        }

        private static void SetIdDefault(Type type, MobileServiceJsonSerializerSettings settings, JObject item)
        {
            var idProperty = settings.ContractResolver.ResolveIdProperty(type);
            // An integer ID gives a numeric id column, and any other type gives a text column.
            if (idProperty.PropertyType == typeof(long) || idProperty.PropertyType == typeof(int))
            {
                item[MobileServiceSystemColumns.Id] = 0;
            }
            else
            {
                item[MobileServiceSystemColumns.Id] = string.Empty;
            }
        }

        private static void SetNullDefault(JsonObjectContract contract, JObject item)
        {
            foreach (JProperty jProp in item.Properties().Where(i => i.Value.Type == JTokenType.Null))
            {
                JsonProperty property = contract.Properties[jProp.Name];
                if (property.PropertyType == typeof(string) || property.PropertyType == typeof(Uri))
                {
                    item[jProp.Name] = string.Empty;
                }
                else if (property.PropertyType == typeof(byte[]))
                {
                    item[jProp.Name] = new byte[0];
                }
                else if (property.PropertyType.GetTypeInfo().IsGenericType &&
                        property.PropertyType.GetGenericTypeDefinition() == typeof(Nullable<>))
                {
                    // This uses the underlying type's default, e.g. int? becomes 0, so the column
                    // gets that type rather than staying untyped.
                    item[jProp.Name] = new JValue(Activator.CreateInstance(property.PropertyType.GenericTypeArguments[0]));
                }
                else
                {
                    // Any other reference type becomes an empty object, which is stored as JSON
                    // text.
                    item[jProp.Name] = new JObject();
                }
            }
        }

        private void DeleteDatabaseIfVersionIsOld(string databaseName)
        {
            var app = Application.Current as IApp;

            // A device with no stored version counts as 0, so a fresh install also runs the delete
            // and records the current version.
            if (app.GetSetting(AppSettings.CurrentDeviceDbVersion, 0) < DbVersion)
            {
                app.Container.Resolve<IFileService>().Delete(databaseName);
                app.SetSetting(AppSettings.CurrentDeviceDbVersion, DbVersion);
            }
        }
        #endregion
    }
}
