using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.Extensions;
using Quavero.Mobile.Models;
using Quavero.Mobile.Repositories;
using Quavero.Mobile.Services;
using Quavero.Res;
using Microsoft.WindowsAzure.MobileServices;
using Xamarin.Forms;

namespace Quavero.Mobile.ViewModels
{
	/// <summary>
	/// Invite list of placeholder guests. Entries come only from the initial selection passed to
	/// Init and from AddBoyOrGirl, never from the server.
	/// </summary>
	public class SelectMultipleAnonymousViewModel : MultiSelectionViewModel<Friendship>
	{
		IEnumerable<Friendship> _groupInvitation;
		Group _group;

		public SelectMultipleAnonymousViewModel(
			IFriendshipRepository friendshipRepository,
			IApp app,
			IDialogsService dialogsService,
			INavigationService navigationService,
			IInsightsService insightsService)
			: base(friendshipRepository, app, dialogsService, navigationService, insightsService)
		{
			SelectableItems = new ObservableCollection<Selection<Friendship>>();
			RefreshOnStartup = false;
		}

		public override IMobileServiceTableQuery<Friendship> Query
		{
			// The filter is always false, so the server query never adds rows here.
			get { return base.Query.Where(x=> false); }
		}

      protected override Task ItemTappedAsync(Friendship item)
      {
          return Task.FromResult<Friendship>(null);
      }

        //called after Items collection changed
        public override async Task ProcessDataAsync(CancellationToken cancellationToken)
		{
            // Rebuilds the whole list from the initial selection, which drops guests added since
            // Init.
            FillSelectableItems();
			await Task.FromResult(0);
		}

		public override void Init(object args)
		{
			base.Init(args);

			if (args is MultipleSelectionOptions<Friendship> options)
			{
				_groupInvitation = options.InitialSelection;
				_group = options.AdditionalParam as Group;
				FillSelectableItems();
			}

			ToolbarItems.Clear();
			ToolbarItems.Add(new ToolbarItem
			{
				Text = QuaveroRes.Next,
				Command = Done
			});
		}

		void FillSelectableItems()
		{
            SelectableItems = SelectableItems ?? new ObservableCollection<Selection<Friendship>>();

			if (SelectableItems.Any())
			{
				SelectableItems.Clear();
			}
            
			// Each entry is rebuilt as a new Friendship owned by the current user, copying only
			// the friend's profile and its Id, with FriendUserId null. This needs Init to have set
			// _groupInvitation, and every item needs a non-null Friend.Profile.
			SelectableItems = _groupInvitation.Select(x => new Selection<Friendship>()
			{
                Item = new Friendship ()
                {
                    User = CurrentUser,
                    UserId = CurrentUser.Id,
                    Friend = new User
                    {
                        Profile = x.Friend.Profile,
                        ProfileId = x.Friend.Profile.Id,
                    },
                    FriendUserId = null
                },
                Selected = true,
                DeleteCommand = DeleteBoyOrGirl
			}).ToObservableCollection();
		}

		public ICommand AddBoyOrGirl
		{
			get
			{
				return new RelayCommandWithArgs<object>(args =>
				{
					var gender = args as string;
					if (string.IsNullOrEmpty(gender))
					{
						return;
					}

                    // A parameter that is not a Gender name is ignored, and no entry is added.
                    if (System.Enum.TryParse(gender, out Gender nGender))
                    {
                        if (SelectableItems == null)
                        {
                            SelectableItems = new ObservableCollection<Selection<Friendship>>();
                        }

                        var friend = new UserProfile
                        {
                            Id = System.Guid.NewGuid().ToString("N"),
                            Gender = nGender,
                            FirstName = nGender.GetStringRepresentation(),
                            ProfileType = UserProfileType.Invited,
                            CityId = CurrentUser.Profile.CityId,
                        };

                        SelectableItems.Add(new Selection<Friendship>
                        {
                            Item = new Friendship
                            {
                                User = CurrentUser,
                                UserId = CurrentUser.Id,
                                Friend = new User
                                {
                                    Profile = friend
                                },
                                FriendUserId = null
                            },
                            DeleteCommand = DeleteBoyOrGirl,
                            Selected = true
                        });
                    }
                });
			}
		}

		public ICommand DeleteBoyOrGirl
		{
			get
			{
				return new RelayCommandWithArgs<object>(args =>
				{
                    var friendToDelete = args as Selection<Friendship>;
					if (friendToDelete == null)
                        return;

                    // The selection is cleared and passed to UpdateSelectedItems while the entry
                    // is still in SelectableItems; only then is it removed.
                    friendToDelete.Selected = false;
					UpdateSelectedItems(friendToDelete);
                    SelectableItems.Remove(friendToDelete);
				});
			}
		}

		/// <summary>
		/// Entries are matched by profile Id, which holds for both copied profiles and generated
		/// placeholders.
		/// </summary>
		protected override bool AreEqual(Friendship item1, Friendship item2)
		{
			return item1.Friend.Profile.Id == item2.Friend.Profile.Id;
		}


		public override ICommand Done
		{
			get
			{
				return new RelayCommandAsync(async () =>
				{
                    foreach(var fr in SelectableItems)
					{
						// A guest with a blank name is named after its gender before it moves on
						// to the photo step.
						if(string.IsNullOrWhiteSpace(fr.Item.Friend.Profile.FullName))
						{
							fr.Item.Friend.Profile.FirstName = fr.Item.Friend.Profile.Gender.GetStringRepresentation();
						}
					}

                    // With no group, Done does nothing.
                    if (_group != null)
					{
						// Every remaining entry is passed on, because deleting removes the entry
						// rather than only unselecting it.
						var SelectedItems = SelectableItems.Select(t=>t.Item);

						var navResult = await Navigation.NavigateToMultiSelection<SelectPhotoMultipleAnonymousViewModel, Friendship>(
                            new MultipleSelectionOptions<Friendship>
							{
								InitialSelection = SelectedItems,
								AdditionalParam = _group
							});

						// Any close status other than Done leaves this screen open.
						if (navResult.Status == Enums.MultipleSelectionResultStatus.Done)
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
					}
				});
			}
		}
	}
}
