using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Host;
using Quavero.Host.Services;
using Quavero.Mobile.Enums;
using Quavero.Mobile.Models;
using Quavero.Mobile.Services;
using Quavero.Mobile.ViewModels;
using Quavero.Res;
using Quavero.Tests.Support;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

namespace Quavero.Tests
{
	// Group details and invitations, contacts and friends and the profile, in the app
	// started as the host starts it, signed in as Ann, a guest in London; Bob is invited to her group, Carl is her
	// contact, Dana has another group that night and Nina is invited without the app.
	public class GroupContactProfileJobTests
	{
		[Fact]
		public async Task my_groups_tab_opens_the_group_with_its_club_invitations_and_counters_and_the_title_is_set()
		{
			await using var s = await Session.StartAsync();
			var group = s.Group;

			var details = await s.OpenMyGroup(group);
			var listed = s.Tab<MyGroupsViewModel>().Groups.Single();
			// The one new message is Bob's "Ready?" in the group's chat room, inserted at start.
			Assert.Equal(("The Vault", 1), (listed.ClubName, listed.CountNewMessages));
			// WaitFor keeps polling while the lambda yields null; the empty string only marks the
			// condition as met.
			await s.WaitFor(() => details.Invitations.Count == 3 && details.CountOfGroupsForTheSameDateAndCity == 1 ? "" : null);
			// Invitations keep the order they were inserted in. Nina has no last name, so her full
			// name is her first name alone.
			Assert.Equal(new[] { "Ann Admin", "Bob Buddy", "Nina" }, details.Invitations.Select(i => i.ToProfile.FullName));
			// The club and the join table come from Carl's accepted table-booking offer. The one
			// other group on that date and in that city is Dana's.
			Assert.Equal(("The Vault", 1, true, 1L), (details.ClubName, details.Model.CountGroupNewMessages, details.IsJoinTableVisible, details.CountOfGroupsForTheSameDateAndCity));
			// Ann's own invitation is Going, so she sees no RSVP area; Bob's is still Invited.
			Assert.False(details.ShouldShowRSVPArea);

			await s.Main(() => { details.EditTitleCommand.Execute(null); details.GroupTitle = "Ann's birthday"; details.SaveTitleCommand.Execute(null); });
			await s.WaitUntil(async () => (string)(await s.Row("Group", group))["Name"] == "Ann's birthday");
		}

		[Fact]
		public async Task an_invitee_answers_the_invitation()
		{
			await using var s = await Session.StartAsync(asBob: true);
			var group = s.Group;

			var details = await s.OpenMyGroup(group);
			Assert.True(details.ShouldShowRSVPArea);
			Assert.Equal(GroupInvitationStatus.Invited, details.InvitationStatus);
			await s.Main(() => details.ChangeCurrentUserRSVP.Execute(GroupInvitationStatus.Going));
			// Rows hold statuses by name, so the check is made on "Going".
			await s.WaitUntil(async () => (string)(await s.FindRow("GroupInvitation", r => (string)r["ToId"] == s.Bob))["Status"] == "Going");
		}

		[Fact]
		public async Task more_friends_are_invited_from_the_app_contacts()
		{
			await using var s = await Session.StartAsync();
			var group = s.Group;
			var details = await s.OpenMyGroup(group);
			// The menu that InviteMore opens is answered with this option.
			s.Choose(QuaveroRes.InviteFromAppContacts);

			await s.Main(() => details.InviteMore.Execute(null));
			var picker = await s.Shown<SelectMultipleAppContactsViewModel>();
			// The picker loads its items after it is shown, so a selection made before Carl is
			// listed would find nothing.
			await s.WaitFor(() => !picker.IsBusy && picker.SelectableItems.Any(x => x.Item.FriendUserId == s.Carl) ? "" : null);
			await s.Main(() => { picker.SelectableSelectedItem = picker.SelectableItems.First(x => x.Item.FriendUserId == s.Carl); picker.Done.Execute(null); });

			await s.WaitFor(() => details.Invitations.FirstOrDefault(i => i.ToId == s.Carl));
			await s.FindRow("GroupInvitation", r => (string)r["ToId"] == s.Carl && (string)r["GroupId"] == group);
		}

		[Fact]
		public async Task a_girl_without_the_app_is_invited_with_her_photo_and_an_age_which_must_be_given()
		{
			await using var s = await Session.StartAsync();
			MediaPickerService.PicturePath = s.Picture();
			var details = await s.OpenMyGroup(s.Group);
			s.Choose(QuaveroRes.InviteAnonymousGuests);
			await s.Main(() => details.InviteMore.Execute(null));
			var anonymous = await s.Shown<SelectMultipleAnonymousViewModel>();
			await s.Main(() => { anonymous.AddBoyOrGirl.Execute("Female"); anonymous.Done.Execute(null); });

			var photos = await s.Shown<SelectPhotoMultipleAnonymousViewModel>();
			// The added girl is the one entry not named Nina.
			var girl = photos.FriendsInvitations.Single(x => x.Friend.Profile.FirstName != "Nina").Friend.Profile;
			s.Choose(QuaveroRes.Gallery);
			await s.Main(() => photos.SelectedInvitation = photos.FriendsInvitations.Single(x => x.Friend.Profile == girl));
			// Two blobs, the photo and its thumbnail, mark the upload as done.
			await s.WaitFor(() => s.Backend.Server.Records("Blob").Count == 2 ? "" : null);
			await s.Main(() => photos.DoneCommand.Execute(null));

			var ages = await s.Shown<SelectAgeAnonymousViewModel>();
			await s.Main(() => ages.DoneCommand.Execute(null));
			// Done with no birth dates keeps the page open and reports the empty-age message.
			await s.WaitFor(() => s.Shown().Contains(QuaveroRes.GroupFriendsAgeEmptyMessage) ? "" : null);
			await s.Main(() =>
			{
				foreach (var friend in ages.FriendsInvitations)
					friend.Friend.Profile.DateOfBirth = DateTime.Today.AddYears(-25);
				ages.DoneCommand.Execute(null);
			});

			await s.WaitFor(() => details.Invitations.FirstOrDefault(i => i.ToProfileId == girl.Id));
			await s.Shown<GroupDetailsViewModel>();
			var invitation = await s.FindRow("GroupInvitation", r => (string)r["ToProfileId"] == girl.Id);
			Assert.Equal((s.Group, "Going"), ((string)invitation["GroupId"], (string)invitation["Status"]));
			var profile = await s.Row("UserProfile", girl.Id);
			// The girl is stored as an Invited profile with one picture and the birth date that
			// was given.
			Assert.Equal((1, DateTime.Today.AddYears(-25), "Invited"), ((int)profile["CountProfilePictures"], ((DateTime)profile["DateOfBirth"]).Date, (string)profile["ProfileType"]));
		}

		[Fact]
		public async Task the_organiser_calls_texts_mails_edits_and_removes_an_invitee_without_the_app()
		{
			await using var s = await Session.StartAsync();
			var group = s.Group;
			var details = await s.OpenMyGroup(group);
			var nina = await s.WaitFor(() => details.Invitations.FirstOrDefault(i => i.ToProfile.FirstName == "Nina"));
			await s.Main(() => details.SelectedInvitation = nina);
			var profile = await s.Shown<NonUserProfileDetailViewModel>();
			// Her photo, picked from the gallery, is stored.
			MediaPickerService.PicturePath = s.Picture();
			s.Choose(QuaveroRes.Gallery);
			await s.Main(() => profile.ChangeProfilePicture.Execute(null));
			await s.WaitFor(() => s.Backend.Server.Records("Blob").Count == 2 ? "" : null);
			// The path is static, so it is cleared before the page is reopened.
			MediaPickerService.PicturePath = null;
			// Reopened, her page shows the picture the backend serves.
			await s.Main(() => s.Navigation.PopAsync());
			await s.Main(() => details.SelectedInvitation = nina);
			profile = await s.Shown<NonUserProfileDetailViewModel>();
			Assert.NotNull(await s.Backend.Served((string)profile.ImageSource));
			// The number or the email tapped on the page.
			Task Tap(string text) => s.Main(() =>
			{
				// The labels are found by their exact text on the page at the top of the flyout's
				// navigation stack.
				var label = ((NavigationPage)((FlyoutPage)s.App.MainPage).Detail).CurrentPage.Descendants().OfType<Label>().Single(l => l.Text == text);
				label.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(label);
			});

			s.Choose(QuaveroRes.Call);
			await Tap("+447700900555");
			await s.WaitFor(() => PhoneDialer.LastNumber == "+447700900555" ? "" : null);
			s.Choose(QuaveroRes.SendSms);
			await Tap("+447700900555");
			await s.WaitFor(() => Sms.LastMessage?.Recipients.SingleOrDefault() == "+447700900555" ? "" : null);
			// Cancelled, the menu sends no text.
			var sms = Sms.LastMessage;
			s.Choose(QuaveroRes.Cancel);
			await Tap("+447700900555");
			// An empty main-thread call lets the work of the tap run before the check.
			await s.Main(() => { });
			Assert.Same(sms, Sms.LastMessage);
			await Tap("nina@example.com");
			Assert.Equal("nina@example.com", Email.LastMessage.To.Single());

			await s.Main(() => profile.Edit.Execute(null));
			var edit = await s.Shown<EditNonUserProfileViewModel>();
			await s.Main(() => { edit.Model.FirstName = "Nora"; edit.OnSwitchGender.Execute("true"); edit.Save.Execute(null); });
			await s.WaitUntil(async () => (string)(await s.Row("UserProfile", nina.ToProfileId))["FirstName"] == "Nora");

			await s.Main(() => details.SelectedInvitation = nina);
			await s.Main(async () => (await s.Shown<NonUserProfileDetailViewModel>()).RemoveFromInvited.Execute(null));
			// The removed invitation is read with __includeDeleted, because its row stays with
			// deleted set to true.
			await s.WaitUntil(async () => (bool?)(await s.Backend.SendAsync(HttpMethod.Get, $"/tables/GroupInvitation/{nina.Id}?__includeDeleted=true", s.Token)).Body["deleted"] == true);
		}

		[Fact]
		public async Task the_other_groups_of_the_night_are_listed_and_one_is_invited_to_the_vip_table()
		{
			await using var s = await Session.StartAsync();
			var group = s.Group;
			var details = await s.OpenMyGroup(group);

			await s.Main(() => details.ShowGroupsForTheSameDateAndCity.Execute(null));
			var others = await s.Shown<GroupsForTheDateAndCityViewModel>();
			// GroupedItems stays null until it loads, and the only other group that night is
			// Dana's.
			var dana = await s.WaitFor(() => others.GroupedItems?.SelectMany(x => x).OfType<Group>().FirstOrDefault());
			Assert.Equal(s.Dana, dana.AdminId);
			await s.Main(() => others.ItemTapped.Execute(dana));
			var invite = await s.Shown<InviteToTableGroupViewModel>();
			s.Choose(null);
			await s.Main(() => invite.InviteToJoinTableCommand.Execute(null));

			// Inviting her group to the table leaves an Offer on Dana's group, flagged as a
			// VIP-table join, with Ann as the promoter.
			await s.WaitUntil(async () => ((JArray)(await s.Backend.SendAsync(HttpMethod.Get, "/tables/Offer", s.Token)).Body)
				.Any(o => (string)o["GroupId"] == dana.Id && (bool)o["IsJoinVIPTableBooking"] && (string)o["PromoterId"] == s.Ann));
		}

		[Fact]
		public async Task the_organiser_deletes_the_group_giving_a_reason()
		{
			await using var s = await Session.StartAsync();
			var group = s.Group;
			var details = await s.OpenMyGroup(group);

			await s.Main(() => details.ToolbarItems.Single(t => t.Text == QuaveroRes.CancelParty).Command.Execute(null));
			var why = await s.Shown<WhyDeleteGroupViewModel>();
			await s.Main(() => why.SelectCommand.Execute("ChangedMyMind"));
			var confirmation = await s.Shown<DeleteGroupConfirmationViewModel>();
			// Answering No goes back to the details and leaves the group in place.
			await s.Main(() => confirmation.SelectCommand.Execute("No"));
			await s.Shown<GroupDetailsViewModel>();
			Assert.Equal(200, (await s.Backend.SendAsync(HttpMethod.Get, "/tables/Group/" + group, s.Token)).Status);

			await s.Main(() => details.ToolbarItems.Single(t => t.Text == QuaveroRes.CancelParty).Command.Execute(null));
			await s.Main(async () => (await s.Shown<WhyDeleteGroupViewModel>()).SelectCommand.Execute("ChangedMyMind"));
			await s.Main(async () => (await s.Shown<DeleteGroupConfirmationViewModel>()).SelectCommand.Execute("Yes"));
			await s.Shown<GuestMainViewModel>();
			// After Yes the app returns to the main page and the group is no longer served.
			await s.WaitUntil(async () => (await s.Backend.SendAsync(HttpMethod.Get, "/tables/Group/" + group, s.Token)).Status == 404);
			await s.WaitFor(() => s.Tab<MyGroupsViewModel>().Groups.Any() ? null : "");
		}

		[Fact]
		public async Task contacts_show_unread_counts_and_a_user_found_by_name_is_added_shows_on_the_tab_opens_her_chat_and_is_removed()
		{
			await using var s = await Session.StartAsync();
			var contacts = s.Tab<ContactsListViewModel>();
			await s.Main(() => contacts.Refresh.Execute(null));
			// Carl's one unread message is his "Hi Ann" from the start.
			var carl = await s.WaitFor(() => contacts.GroupedItems?.SelectMany(x => x).OfType<Friendship>().FirstOrDefault(f => f.FriendUserId == s.Carl && f.CountNewMessages == 1));
			Assert.Equal("Carl Contact", carl.Friend.Profile.FullName);

			var search = await s.Open<AddContactViewModel>(null);
			await s.Main(() => { search.SearchTerm = "Dana"; search.Search.Execute(null); });
			var dana = await s.WaitFor(() => search.Items?.FirstOrDefault(u => u.Id == s.Dana));
			await s.Main(() => search.ItemTapped.Execute(dana));
			var profile = await s.Shown<UserProfileDetailsViewModel>();
			await s.WaitFor(() => profile.IsAddContactButtonVisible ? "" : null);
			await s.Main(() => profile.AddContactCommand.Execute(null));
			JObject friendship = null;
			// The friendship row is kept because its id is needed to check the removal.
			await s.WaitUntil(async () => (friendship = await s.FindRowOrNull("Friendship", r => (string)r["FriendUserId"] == s.Dana)) != null);
			await s.WaitFor(() => profile.IsFriend ? "" : null);

			// She shows on the Contacts tab with her profile, and a tap on her opens the chat with her.
			await s.Main(() => s.Navigation.PopToRootAsync(false));
			await s.Main(() => contacts.Refresh.Execute(null));
			var added = await s.WaitFor(() => contacts.GroupedItems?.SelectMany(x => x).OfType<Friendship>().FirstOrDefault(f => f.FriendUserId == s.Dana));
			await s.Main(() => contacts.ItemTapped.Execute(added));
			Assert.Equal("Dana Other", (await s.Shown<ContactChatViewModel>()).ToUser.Profile.FullName);

			// The command of the profile page still acts after that page was popped.
			await s.Main(() => profile.RemoveContactCommand.Execute(null));
			await s.WaitUntil(async () => (await s.Backend.SendAsync(HttpMethod.Get, "/tables/Friendship/" + friendship["id"], s.Token)).Status == 404);
			await s.WaitFor(() => profile.IsAddContactButtonVisible ? "" : null);
		}

		[Fact]
		public async Task the_drawer_copies_the_referral_code_texts_phone_contacts_lists_the_newest_users_to_an_admin_and_opens_the_model_page()
		{
			await using var s = await Session.StartAsync(admin: true);
			// The referral code in the menu text is Ann's user id, which the clipboard must then
			// hold.
			s.Choose(string.Format(QuaveroRes.CopyReferralCode, s.Ann));
			await s.Main(() => s.Drawer.InviteFriends.Execute(null));
			await s.WaitFor(() => Clipboard.GetTextAsync().Result == s.Ann ? "" : null);

			// The host reads phone contacts from this file.
			File.WriteAllText(Path.Combine(HostApp.DataFolder, "contacts.json"), "[{\"Id\": \"7\", \"FirstName\": \"Pia\", \"DisplayName\": \"Pia\", \"Phone\": \"+447700900777\"}]");
			s.Choose(QuaveroRes.GroupWizardInviteFromPhoneContacts);
			await s.Main(() => s.Drawer.InviteFriends.Execute(null));
			var invite = await s.Shown<InviteFriendsMultiSelectionViewModel>();
			await s.WaitFor(() => !invite.IsBusy && invite.SelectableItems.Any() ? "" : null);
			await s.Main(() => { invite.SelectableSelectedItem = invite.SelectableItems.First(); invite.Done.Execute(null); });
			await s.WaitFor(() => Sms.LastMessage?.Recipients.SingleOrDefault() == "+447700900777" ? "" : null);
			// The default text is filled in with the contact's first name.
			Assert.Equal(string.Format(QuaveroRes.DefaultMessage, "Pia"), Sms.LastMessage.Body);

			await s.Main(() => s.Drawer.NewUserList.Execute(null));
			var users = await s.Shown<UserListViewModel>();
			// Ann, Bob, Carl and Dana make at least four users.
			await s.WaitFor(() => users.Items?.Count >= 4 ? "" : null);
			Assert.Contains(users.Items, u => u.Id == s.Dana);

			await s.Main(() => s.Drawer.GoToModelPage.Execute(null));
			var model = await s.Shown<ModelViewModel>();
			// Ann is not a model, so the page shows the not-model title and description.
			Assert.Equal((QuaveroRes.NotModelMenuItem, QuaveroRes.NotModelDescription), (model.Title, model.Description));
		}

		[Fact]
		public async Task my_profile_takes_a_cropped_photo_uploads_it_and_the_gallery_deletes_it()
		{
			await using var s = await Session.StartAsync();
			// A 40 by 30 picture comes back cropped to 30 by 30, thumbnail included.
			MediaPickerService.PicturePath = s.Picture(40, 30);
			try
			{
				await s.Main(() => s.Drawer.GotoProfile.Execute(null));
				var profile = await s.Shown<UserProfileDetailsViewModel>();
				Assert.True(profile.IsCurrentUser);
				Assert.False(profile.HasMedia);

				s.Choose(QuaveroRes.Gallery);
				await s.Main(() => profile.TakePicture.Execute(null));
				await s.WaitFor(() => profile.HasMedia ? "" : null);
				await s.WaitUntil(async () => (int)(await s.Row("UserProfile", s.Ann))["CountProfilePictures"] == 1);
				var media = await s.FindRow("Media", r => (string)r["UserProfileId"] == s.Ann);
				// The Url is the media address followed by Ann's id and her picture count, 1.
				Assert.Equal("https://media-storage.example/medias/" + s.Ann + "1", (string)media["Url"]);
				Assert.All(s.Backend.Server.Records("Blob"), blob => Assert.Equal((30, 30), s.Size(Convert.FromBase64String((string)blob["data"]))));

				// The photo made the profile picture, then deleted.
				await s.Main(() => profile.OpenGallery.Execute(profile.ProfileMedias.First()));
				var gallery = await s.Shown<MediaGalleryViewModel>();
				// Making it the profile picture returns to the profile and leaves a Media row of
				// type Profile.
				await s.Main(() => gallery.MakeProfilePictureCommand.Execute(gallery.Medias.Single()));
				await s.Shown<UserProfileDetailsViewModel>();
				await s.FindRow("Media", r => (string)r["UserProfileId"] == s.Ann && (string)r["Type"] == "Profile");
				await s.Main(() => profile.OpenGallery.Execute(profile.ProfileMedias.First()));
				gallery = await s.Shown<MediaGalleryViewModel>();
				s.Choose(null);
				// Deleting the one photo brings the count back to 0.
				await s.Main(() => gallery.DeletePhotoCommand.Execute(gallery.Medias.Single()));
				await s.WaitUntil(async () => (int)(await s.Row("UserProfile", s.Ann))["CountProfilePictures"] == 0);
				await s.WaitFor(() => profile.HasMedia ? null : "");
			}
			finally
			{
				// The path is static, so it is cleared for later tests even when this one fails.
				MediaPickerService.PicturePath = null;
			}
		}

		[Fact]
		public async Task three_photos_taken_show_three_on_my_profile_and_the_first_made_profile_picture_is_served_as_mine()
		{
			await using var s = await Session.StartAsync();
			await s.Main(() => s.Drawer.GotoProfile.Execute(null));
			var profile = await s.Shown<UserProfileDetailsViewModel>();
			s.Choose(QuaveroRes.Gallery);
			for (var count = 1; count <= 3; count++)
			{
				// Each photo has its own size (20, 40 and 60 px), so their served bytes differ.
				MediaPickerService.PicturePath = s.Picture(20 * count, 20 * count);
				await s.Main(() => profile.TakePicture.Execute(null));
				// Each upload is awaited, so the count, and the number in the next Url, steps
				// through 1, 2, 3.
				await s.WaitUntil(async () => (int?)(await s.Row("UserProfile", s.Ann))["CountProfilePictures"] == count);
			}
			MediaPickerService.PicturePath = null;
			// Sorted, the Urls end in 1, 2 and 3, so stored[0] is the first photo taken.
			var stored = (await s.Rows("Media")).Where(r => (string)r["UserProfileId"] == s.Ann).Select(r => (string)r["Url"]).OrderBy(u => u).ToList();
			await s.WaitFor(() => profile.ProfileMedias.Select(m => m.Url).OrderBy(u => u).SequenceEqual(stored) ? "" : null);
			Assert.Equal(3, stored.Count);

			// The first photo made the profile picture: the profile's own picture is that photo.
			await s.Main(() => profile.OpenGallery.Execute(profile.ProfileMedias.Last()));
			var gallery = await s.Shown<MediaGalleryViewModel>();
			await s.Main(() => gallery.MakeProfilePictureCommand.Execute(gallery.Medias.Single(m => m.Model.Url == stored[0])));
			var first = await s.Backend.Served(stored[0]);
			// The profile picture is served at Ann's id. A missing one reads as empty, so the wait
			// goes on.
			await s.WaitUntil(async () => first.AsEnumerable().SequenceEqual(await s.Backend.Served(s.Ann) ?? Array.Empty<byte>()));
			// My avatar on the profile page is the address that now serves that photo.
			var thumbnail = await s.Backend.Served(stored[0] + "T");
			// The avatar address serves the first photo's thumbnail, which is stored under its Url
			// plus T.
			await s.WaitUntil(async () => thumbnail.AsEnumerable().SequenceEqual(await s.Backend.Served(profile.ImageSource as string ?? "") ?? Array.Empty<byte>()));
		}

		[Fact]
		public async Task my_profile_is_edited_and_each_wrong_field_is_reported()
		{
			await using var s = await Session.StartAsync();
			await s.Main(() => s.Drawer.GotoProfile.Execute(null));
			var profile = await s.Shown<UserProfileDetailsViewModel>();
			await s.Main(() => profile.ToolbarItems.Single(t => t.Text == QuaveroRes.EditProfile).Command.Execute(null));
			var edit = await s.Shown<EditProfileViewModel>();
			// The list is set so that index 1 picks +44 later on.
			await s.Main(() => edit.SupportedCallingCodes = new List<string> { "+33", "+44" });
			var alerts = s.Choose(null);

			// Each save must end with this message as the latest alert.
			async Task SaveFails(Action change, string message)
			{
				await s.Main(() => { change(); edit.Save.Execute(null); });
				await s.WaitFor(() => alerts.LastOrDefault() == message ? "" : null);
			}
			// Each step fixes the field that failed before and breaks the next, so the rules are
			// checked in this order.
			await SaveFails(() => edit.Model.FirstName = " ", QuaveroRes.FirstNameRequired);
			await SaveFails(() => { edit.Model.FirstName = "Anna"; edit.Model.LastName = ""; }, QuaveroRes.LastNameRequired);
			await SaveFails(() => { edit.Model.LastName = "Admin"; edit.Model.Bio = "not an insta name"; }, QuaveroRes.InstagramIsNotValid);
			// The national number still fails here, before +44 is chosen in the next step.
			await SaveFails(() => { edit.Model.Bio = "@anna.a"; edit.PhoneNumberWithoutCode = "07911 123456"; }, QuaveroRes.PhoneNumberIsNotValid);
			await SaveFails(() => { edit.SupportedCallingCodeSelectedIndex = 1; edit.Model.Email = "anna.example.com"; }, QuaveroRes.EmailIsNotValid);
			await SaveFails(() => { edit.Model.Email = "anna@example.com"; edit.Model.Gender = Gender.Unknown; }, QuaveroRes.WhatIsYourGender);

			await s.Main(() => { edit.Model.Gender = Gender.Female; edit.Save.Execute(null); });
			await s.Shown<UserProfileDetailsViewModel>();
			var saved = await s.Row("UserProfile", s.Ann);
			await s.WaitUntil(async () => (string)(saved = await s.Row("UserProfile", s.Ann))["FirstName"] == "Anna");
			// With +44 chosen, "07911 123456" is saved as +447911123456.
			Assert.Equal(("+447911123456", "anna@example.com", "@anna.a"), ((string)saved["PhoneNumber"], (string)saved["Email"], (string)saved["Bio"]));
			Assert.Equal("Anna Admin", s.App.CurrentUser.Profile.FullName);
		}

		/// <summary>The backend with the people of the story, and the app started on Ann's (or Bob's) stored session.</summary>
		sealed class Session : AppSession
		{
			public string Ann, Bob, Carl, Dana, Group;
			JObject _london;

			public static async Task<Session> StartAsync(bool asBob = false, bool admin = false)
			{
				// Each session starts its own backend, so tests share no rows.
				var s = new Session { Backend = await BackendFixture.StartAsync() };
				var (_, cities) = await s.Backend.SendAsync(HttpMethod.Get, "/tables/City", null);
				s._london = (JObject)cities.First(c => (string)c["Name"] == "London");
				s.Ann = await s.Person("ann@example.com", "Ann", "Admin", Gender.Female, admin ? UserType.Admin : UserType.GeneralUser);
				s.Bob = await s.Person("bob@example.com", "Bob", "Buddy", Gender.Male);
				s.Carl = await s.Person("carl@example.com", "Carl", "Contact", Gender.Male);
				s.Dana = await s.Person("dana@example.com", "Dana", "Other", Gender.Female);
				// The rows are inserted first, and the stored sign-in is Bob's or Ann's.
				s.UserId = asBob ? s.Bob : s.Ann;
				s.Group = await s.MyGroup();
				await s.Friend(s.Carl);
				// Bob's message in the group room gives the group its one unread message, and
				// Carl's direct one gives Carl his.
				await s.Insert("ChatMessage", Dto(new ChatMessage { Message = "Ready?", ChatRoomId = s.Group, GroupId = s.Group, FromUserId = s.Bob, MessageDate = DateTimeOffset.UtcNow }), s.Bob);
				await s.Insert("ChatMessage", Dto(new ChatMessage { Message = "Hi Ann", FromUserId = s.Carl, ToUserId = s.Ann, MessageDate = DateTimeOffset.UtcNow }), s.Carl);

				// The city and the sign-in are stored before the app starts, so it opens straight
				// on the guest main page.
				s.Store(AppSettings.CurrentCity, s._london);
				await s.StoreLogin(s.UserId);
				await s.StartApp();
				await s.Shown<GuestMainViewModel>();
				return s;
			}

			/// <summary>A row as the app writes it: every field of the DTO, enums by name.</summary>
			static JObject Dto(object dto) => JObject.FromObject(dto, JsonSerializer.Create(new JsonSerializerSettings
			{
				NullValueHandling = NullValueHandling.Ignore,
				Converters = { new Newtonsoft.Json.Converters.StringEnumConverter() }
			}));

			/// <summary>
			/// Here enums go in as numbers, while Dto writes them by name.
			/// </summary>
			Task<string> Person(string email, string first, string last, Gender gender, UserType type = UserType.GeneralUser) => NewUser(email, new JObject
			{
				["FirstName"] = first, ["LastName"] = last, ["Gender"] = (int)gender, ["UserType"] = (int)type, ["Os"] = (int)OS.Android,
				["CityId"] = _london["id"]
			});

			/// <summary>Ann's group tomorrow with her VIP table at The Vault, Bob and Nina (a phone contact, a Public profile) invited, and Dana's group that night.</summary>
			async Task<string> MyGroup()
			{
				// Both groups share tomorrow's date and London, which makes Dana's the one other
				// group that night.
				var tomorrow = DateTime.UtcNow.Date.AddDays(1);
				var group = (string)(await Insert("Group", Dto(new Group { AdminId = Ann, CityId = (string)_london["id"], PartyDate = tomorrow }), Ann))["id"];
				await Insert("Offer", Dto(new Offer { GroupId = group, ClubId = "c1a0000000000000000000000000london", PromoterId = Carl, IsAccepted = true, IsTableBooking = true, OfferType = OfferTypes.TableBooking }), Carl);
				// Nina is a profile with no user, so her invitation has no ToId.
				var nina = await Insert("UserProfile", Dto(new UserProfile { FirstName = "Nina", ProfileType = UserProfileType.Public, Gender = Gender.Female, PhoneNumber = "+447700900555", Email = "nina@example.com" }), Ann);
				// Ann is invited to her own group as Going, and Bob stays Invited until he
				// answers.
				foreach (var (to, profile, status) in new[] { (Ann, Ann, GroupInvitationStatus.Going), (Bob, Bob, GroupInvitationStatus.Invited), (null, (string)nina["id"], GroupInvitationStatus.Going) })
					await Insert("GroupInvitation", Dto(new GroupInvitation { GroupId = group, FromId = Ann, ToId = to, ToProfileId = profile, Status = status }), Ann);
				var danas = (string)(await Insert("Group", Dto(new Group { AdminId = Dana, CityId = (string)_london["id"], PartyDate = tomorrow }), Dana))["id"];
				await Insert("GroupInvitation", Dto(new GroupInvitation { GroupId = danas, FromId = Dana, ToId = Dana, ToProfileId = Dana, Status = GroupInvitationStatus.Going }), Dana);
				return group;
			}

			/// <summary>Ann's contact, as adding it leaves the friendship.</summary>
			Task Friend(string userId) => Insert("Friendship", Dto(new Friendship { UserId = Ann, FriendUserId = userId }), Ann);

			/// <summary>From the My groups tab, refreshed: the group's row tapped.</summary>
			public async Task<GroupDetailsViewModel> OpenMyGroup(string groupId)
			{
				var tab = Tab<MyGroupsViewModel>();
				// The tab is refreshed so that rows inserted after the start show.
				await Main(() => tab.Refresh.Execute(null));
				var group = await WaitFor(() => tab.Groups.FirstOrDefault(g => g.Id == groupId));
				await Main(() => tab.SelectedItem = group);
				var details = await Shown<GroupDetailsViewModel>();
				// The wait ends only when the invitations are loaded and the page is not busy.
				await WaitFor(() => details.Invitations.Any() && !details.IsBusy ? "" : null);
				return details;
			}

			public (int, int) Size(byte[] png)
			{
				// BigGustave reads the PNG to give its width and height.
				var image = BigGustave.Png.Open(png);
				return (image.Width, image.Height);
			}
		}
	}
}
