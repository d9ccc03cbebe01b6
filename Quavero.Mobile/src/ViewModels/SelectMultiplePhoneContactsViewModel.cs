using System.Linq;
using System.Linq.Expressions;
using Quavero.DTO.Responses;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.MobileServices;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using System.Threading;
using Rg.Plugins.Popup.Pages;
using System.Windows.Input;
using Xamarin.Forms;
using Quavero.Mobile.Models;
using Quavero.Res;
using Quavero.API.Azure.Helpers;

namespace Quavero.Mobile.ViewModels
{
  public class SelectMultiplePhoneContactsViewModel : MultiSelectionViewModel<PhoneContactFriendship>
  {
    readonly IPhoneContactsService _phoneContactsService;
    Group _group;

    bool isPhoneContactsSynced, noAccessToContacte;
    /// <summary>
    /// Stays false until the first address-book sync has finished, so the empty view never shows
    /// before contacts load.
    /// </summary>
    public bool ShowEmptyView { get { return isPhoneContactsSynced && Items != null && Items.Count == 0; } }

    public SelectMultiplePhoneContactsViewModel(
      IApp app,
      IDialogsService dialogsService,
      INavigationService navigationService,
      IInsightsService insightsService,
      IPhoneContactsService phoneContactsService,
      IPhoneContactRepository phoneContactRepository
    )
      : base(phoneContactRepository, app, dialogsService, navigationService, insightsService)
    {
      _phoneContactsService = phoneContactsService;
      RemoteResultsWithoutSyncing = false;
      AutoSearchOnType = true;

      isPhoneContactsSynced = false;
    }

    public bool NoAccessToContacte
    {
      get { return noAccessToContacte; }
      set
      {
        if (noAccessToContacte == value)
          return;

        noAccessToContacte = value;
        OnPropertyChanged("NoAccessToContacte");
      }
    }

    public override IMobileServiceTableQuery<PhoneContactFriendship> Query
    {
      get
      {
        // A blank term means no search. Null names are filtered out before ToLowerInvariant is
        // called.
        if (!string.IsNullOrWhiteSpace(SearchTerm))
        {
          return base.Query.Where(x => x.FriendName != null)
                                .Where(x => x.FriendName.ToLowerInvariant().Contains(SearchTerm.ToLowerInvariant()))
                                .OrderBy(c => c.FriendName);
        }
        else
        {
          return base.Query.OrderBy(c => c.FriendName);
        }
      }
    }

    public override async Task GetLocalDataAsync(CancellationToken cancellationToken = default(CancellationToken), Expression<System.Func<PhoneContactFriendship, System.DateTimeOffset>> orderByExpression = null)
    {
      // 1 time load and refresh for the_phone_app contact sync.
      if (await Repository.Count() == 0)
      {
        try
        {
          Dialogs.ShowLoading(QuaveroRes.LoadingContacts);
          await CachePhoneContacts();
          await base.GetLocalDataAsync(cancellationToken, orderByExpression);
          isPhoneContactsSynced = true;
        }
        finally
        {
          Dialogs.HideLoading();
        }
      }
      else
      {
        await base.GetLocalDataAsync(cancellationToken, orderByExpression);
      }
    }

    public override async Task RefreshAsync(bool fetchRemoteData = true, bool showLoadingIndicator = false)
    {
      // Remote fetching is always off, whatever the caller asks, because contacts come from the
      // device.
      await base.RefreshAsync(false, showLoadingIndicator);

      // On the first refresh of this instance, the address book is read again and the cache is
      // replaced.
      if (!isPhoneContactsSynced)
      {
        await ReSyncPhoneContacts();
        isPhoneContactsSynced = true;
      }
    }

    private async Task ReSyncPhoneContacts()
    {
      await CachePhoneContacts();
      await base.GetLocalDataAsync();
      await ProcessDataAsync(default(CancellationToken));
    }

    //called after Items collection changed
    public override async Task ProcessDataAsync(CancellationToken cancellationToken)
    {
      await base.ProcessDataAsync(cancellationToken);
      // The items are copied before Items is cleared and refilled in case-insensitive name order.
      // A null FriendName sorts as an empty name.
      var items = Items.ToList();
      Items.Clear();
      Items.AddRange(items.OrderBy(x => (x.FriendName ?? string.Empty).ToLowerInvariant()));
    }

    protected override bool AreEqual(PhoneContactFriendship item1, PhoneContactFriendship item2)
    {
      if (item1 == null || item2 == null || item1.Friend?.Profile == null || item2.Friend?.Profile == null)
      {
        return false;
      }

      // When the user has no city or country, 10 digits and code "44" are used.
      var country = this.App.CurrentUser.Profile?.City?.Country ?? new Country { PhoneDigits = 10, TelephoneCode = "44" };
      var phoneConvertor = new Quavero.API.Azure.Helpers.PhoneNumber(country.TelephoneCode, country.PhoneDigits);

      // Items match on e-mail, or on phone, where the second number may be in E.164 form or match
      // as stored. In either case the profile types must also match. Only item2's number is
      // reformatted.
      return (!string.IsNullOrWhiteSpace(item1.Friend.Profile.Email)
        && item1.Friend.Profile.Email == item2.Friend.Profile.Email
        || !string.IsNullOrWhiteSpace(item1.Friend.Profile.PhoneNumber)
        && (item1.Friend.Profile.PhoneNumber == phoneConvertor.Format(item2.Friend.Profile.PhoneNumber, Quavero.API.Azure.Helpers.PhoneNumberFormat.E164)
         || item1.Friend.Profile.PhoneNumber == item2.Friend.Profile.PhoneNumber))
        && item1.Friend.Profile.ProfileType == item2.Friend.Profile.ProfileType;
    }

    private async Task CachePhoneContacts()
    {
      try
      {
        var phoneContacts = await _phoneContactsService.GetPhoneContacts();
        // Contacts with neither a first name nor a last name are dropped. A null result from the
        // service gives a null list.
        var phoneContactsWithFullName = phoneContacts?.Where(x => !string.IsNullOrWhiteSpace(x.Friend.Profile.FirstName) ||
                                                               !string.IsNullOrWhiteSpace(x.Friend.Profile.LastName))
                                                               .ToList();
        if (phoneContactsWithFullName != null && phoneContactsWithFullName.Any())
        {
          // The cache is replaced only when names came back. An empty read keeps the old cache and
          // sets NoAccessToContacte from the permission state.
          await ((IPhoneContactRepository)Repository).DeleteAllContacts();
          await ((IPhoneContactRepository)Repository).UpsertContacts(phoneContactsWithFullName);
        }
        else
        {
          NoAccessToContacte = !_phoneContactsService.IsReadContactsPermissionGranted;
        }
      }
      finally
      {
        Dialogs.HideLoading();
      }
    }

    public ICommand DoneCommand
    {
      get
      {
        return new RelayCommandAsync(async () =>
        {
          if (_group != null)
          {
            // SelectedItems is updated before it is read.
            UpdateSelectedItems();
            var SelectedItems = this.SelectedItems;

            var photoAdditionParam = new MultipleSelectionOptions<Friendship>
            {
              InitialSelection = SelectedItems,
              AdditionalParam = _group
            };

            // A group that has not been created yet finishes straight away and skips the photo
            // step. This matches the Done/Next label set in Init.
            if (_group.CreatedAt == null)
            {
              await FinishAfterSelection();
            }
            else
            {
              var navResult = await Navigation.NavigateToMultiSelection<SelectPhotoMultipleAnonymousViewModel, Friendship>(photoAdditionParam);
              if (navResult.Status == Enums.MultipleSelectionResultStatus.Done)
              {
                await FinishAfterSelection();
              }
            }
          }
        });
      }
    }

    public async Task FinishAfterSelection()
    {
      Finish();
      if (PopAfterSelection)
      {
        await Navigation.PopAsync();
      }
      else
      {
        MultiSelectionTask.TrySetResult(MultiSelectionResult);
      }
    }

    public override void Init(object args)
    {
      base.Init(args);
      if (args is MultipleSelectionOptions<PhoneContactFriendship> options)
      {
        _group = options.AdditionalParam as Group;
      }

      // The toolbar button is added only for a group that has an admin.
      if (_group != null && _group.Admin != null)
      {
        ToolbarItems.Clear();
        ToolbarItems.Add(new ToolbarItem
        {
          Text = _group.CreatedAt == null ? QuaveroRes.Done : QuaveroRes.Next,
          Command = DoneCommand
        });
      }
    }
  }
}
