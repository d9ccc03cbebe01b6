using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Autofac;
using Newtonsoft.Json.Linq;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Host.Services;
using Quavero.Mobile;
using Quavero.Mobile.Enums;
using Quavero.Mobile.Models;
using Quavero.Mobile.ViewModels;
using Quavero.Res;
using Quavero.Tests.Support;
using Xamarin.Forms;
using Xunit;
using static Quavero.Tests.Support.AppSession;

namespace Quavero.Tests
{
	// The group wizard in the app started as the host starts it, signed in as Ann, a guest in London whose
	// contact on the app is Carl. The Vault has a night and a table two days from now.
	public class GroupWizardJobTests
	{
		/// <summary>
		/// Ann is a girl with an app contact, so the head count starts at one girl and one boy
		/// before the two invitees without the app are added.
		/// </summary>
		[Fact]
		public async Task a_guest_list_with_an_app_contact_and_anonymous_invitees_is_saved_and_shows_in_my_groups()
		{
			await using var s = await Session.StartAsync();
			// The picker path is static and shared by every test in the process, so it is cleared
			// again in the finally block.
			MediaPickerService.PicturePath = s.Picture();
			try
			{
				var how = await s.StartWizard(s.Tab<MyGroupsViewModel>().NewGroup);
				await s.Main(() => how.SetGuestListBookingType.Execute(null));
				await s.Main(async () => (await s.Shown<WantToReceiveOffersViewModel>()).SetAnswerCommand.Execute(QuaveroRes.Yes));
				var where = await s.Shown<GroupWhereViewModel>();
				Assert.True(where.IsClubListingMultiSelection);
				var night = await s.VaultNight(where);
				await s.Main(() => { where.ClubListingMultiSelectionViewModel.SelectableSelectedItem = night; where.NextCommand.Execute(null); });
				var confirmation = await s.InviteFriend(s.Carl);

				// Ann and Carl, and a girl and a boy without the app.
				Assert.Equal((1, 1, true), (confirmation.GirlsCount, confirmation.BoysCount, confirmation.IsFemaleAdmin));
				await s.Main(() => { confirmation.AddGirlCommand.Execute(null); confirmation.AddBoyCommand.Execute(null); confirmation.NextCommand.Execute(null); });
				var dateOfBirth = await s.Shown<GroupDateOfBirthViewModel>();
				await s.Main(() => { dateOfBirth.SelectedDate = new DateTime(1998, 5, 4); dateOfBirth.NextCommand.Execute(null); });
				var photo = await s.Shown<GroupPhotoViewModel>();
				s.Choose(QuaveroRes.Gallery);
				await s.Main(() => photo.ChangeProfilePicture.Execute(null));
				// This keeps waiting while the upload runs or the profile still counts no picture,
				// so Next is only tapped once the picture is on her profile.
				await s.WaitFor(() => photo.IsUploadingPicture || s.Me.Profile.CountProfilePictures == 0 ? null : "");
				await s.Main(() => photo.NextCommand.Execute(null));
				var friendsPhotos = await s.Shown<GroupFriendsPhotosViewModel>();
				// An invitee without the app has no name of its own, so each one is listed under
				// the text of its gender.
				Assert.Equal(new[] { QuaveroRes.FemaleGender, QuaveroRes.MaleGender }, friendsPhotos.FriendsInvitations.Select(x => x.ToProfile.FirstName));
				await s.Main(() => friendsPhotos.NextCommand.Execute(null));
				await s.GiveAges();
				await s.Main(async () => (await s.Shown<GroupWarningViewModel>()).Save.Execute(null));

				// Four invitations are expected: Ann, Carl and the two invitees without the app.
				var group = await s.Saved(4);
				Assert.Equal("GuestList", (string)group["BookingType"]);
				// An invitee without the app has no ToId, so the gender on its ToProfile stands
				// for it in the expected list.
				var invitations = (await s.Rows("GroupInvitation", (string)group["id"])).Select(x => ((string)x["ToId"] ?? (string)x["ToProfile"]["Gender"]) + " " + (string)x["Status"]);
				// Both sides are sorted because the backend returns the rows in no set order.
				Assert.Equal(new[] { s.Ann + " Going", s.Carl + " Invited", "Female Going", "Male Going" }.OrderBy(x => x), invitations.OrderBy(x => x));
				Assert.Equal(VaultNightId, (string)(await s.Rows("ClubRequest", (string)group["id"])).Single()["ClubListingId"]);
				Assert.Equal(1, (int)(await s.Row("UserProfile", s.Ann))["CountProfilePictures"]);
				// This waits until the new group has reached the My groups tab, not just the
				// backend.
				await s.WaitFor(() => s.Tab<MyGroupsViewModel>().Groups.FirstOrDefault(x => x.Id == (string)group["id"]));
			}
			finally
			{
				MediaPickerService.PicturePath = null;
			}
		}

		[Fact]
		public async Task a_table_booking_is_saved_and_ends_at_the_declined_payment()
		{
			await using var s = await Session.StartAsync(dateOfBirth: true, photo: true);
			var how = await s.StartWizard(s.Tab<WhatsOnViewModel>().NewGroup);
			await s.Main(() => how.SetTableBookingType.Execute(null));
			await s.Main(async () => (await s.Shown<WantToReceiveRequestsViewModel>()).SetAnswerCommand.Execute(QuaveroRes.No));
			var where = await s.Shown<GroupWhereViewModel>();
			Assert.False(where.IsClubListingMultiSelection);
			var night = await s.VaultNight(where);
			// With single selection, picking the night moves straight on to the tables without a
			// Next tap.
			await s.Main(() => where.SelectableSelectedItem = night);
			var table = await s.Shown<GroupSelectTableViewModel>();
			// TablePrices stays null until the prices have loaded.
			var booth = await s.WaitFor(() => table.TablePrices?.FirstOrDefault());
			Assert.Equal(("Booth for six", true), (booth.Title, table.ShowRequestGuestListButton));
			await s.Main(() => table.SelectTableCommand.Execute(booth));
			await s.InviteFriend(s.Carl);
			await s.Main(async () => (await s.Shown<GroupConfirmationViewModel>()).NextCommand.Execute(null));
			await s.GiveAges();

			var email = await s.Shown<GroupEmailViewModel>();
			Assert.Equal("ann@example.com", email.Email);
			await s.Main(() => email.NextCommand.Execute(null));
			var phone = await s.Shown<GroupPhoneNumberViewModel>();
			// "12" is too short, so the error must show before a valid number is tried.
			await s.Main(() => { phone.SupportedCallingCodeSelectedIndex = phone.SupportedCallingCodes.IndexOf("+44"); phone.PhoneNumberWithoutCode = "12"; phone.NextCommand.Execute(null); });
			await s.WaitFor(() => s.Shown().Contains(QuaveroRes.PhoneNumberIsNotValid) ? "" : null);
			// The stored number below is this one in international form: "+44" in front, the
			// leading 0 and the space dropped, giving "+447700900123".
			await s.Main(() => { phone.PhoneNumberWithoutCode = "07700 900123"; phone.NextCommand.Execute(null); });
			var pay = await s.Shown<GroupPayForTableViewModel>();
			// The required payment text is filled in after the screen shows, so this waits for the
			// amount.
			await s.WaitFor(() => pay.TableBookingRequiredPayment.Contains("300") ? "" : null);
			await s.Main(() => pay.PayNowCommand.Execute(null));

			var payment = await s.Shown<PaymentViewModel>();
			// Only Ann and Carl are invited, so two invitations are expected.
			var group = await s.Saved(2);
			Assert.Equal(("TableBooking", true), ((string)group["BookingType"], (bool)group["IsTableBooking"]));
			Assert.Equal("+447700900123", (string)(await s.Row("UserProfile", s.Ann))["PhoneNumber"]);
			Assert.Equal(VaultNightId, (string)(await s.Rows("ClubRequest", (string)group["id"])).Single()["ClubListingId"]);
			await s.Main(() => { payment.CardNumber = "4242424242424242"; payment.Expiry = "12/39"; payment.CVC = "123"; payment.HolderName = "Ann Admin"; payment.PostalCode = "N1 1AA"; payment.PayCommand.Execute(null); });
			// The payment is declined and the wizard stays on the payment screen.
			await s.WaitFor(() => s.Shown().Contains("Your card was declined.") ? "" : null);
			Assert.IsType<PaymentViewModel>(s.Navigation.CurrentViewModel);
		}

		[Fact]
		public async Task a_missing_head_count_and_a_refused_date_of_birth_show_their_message_and_a_test_party_is_cancelled()
		{
			// With Carl's gender Unknown, inviting him adds neither a girl nor a boy.
			await using var s = await Session.StartAsync(photo: true, carlsGender: Gender.Unknown);
			// Ann has just renamed herself with Edit profile: her date of birth below reaches the backend too.
			await s.Main(() => s.Drawer.GotoProfile.Execute(null));
			var profile = await s.Shown<UserProfileDetailsViewModel>();
			await s.Main(() => profile.ToolbarItems.Single(t => t.Text == QuaveroRes.EditProfile).Command.Execute(null));
			await s.Main(async () => { var edit = await s.Shown<EditProfileViewModel>(); edit.Model.FirstName = "Anna"; edit.Save.Execute(null); });
			await s.WaitUntil(async () => (string)(await s.Row("UserProfile", s.Ann))["FirstName"] == "Anna");
			// This goes back to the tabs so the wizard is started from a root page.
			await s.Main(() => s.Navigation.PopToRootAsync(false));
			var how = await s.StartWizard(s.Tab<CityClubsViewModel>().NewGroup);
			await s.Main(() => how.SetGuestListBookingType.Execute(null));
			await s.Main(async () => (await s.Shown<WantToReceiveOffersViewModel>()).SetAnswerCommand.Execute(QuaveroRes.No));
			var where = await s.Shown<GroupWhereViewModel>();
			await s.Main(() => where.NextCommand.Execute(null));
			await s.WaitFor(() => s.Shown().Contains(QuaveroRes.NoClubSelected) ? "" : null);
			// Any venue stands in place of a picked club, so no night has to be chosen here.
			await s.Main(() => { where.AnyVenue = true; where.NextCommand.Execute(null); });

			// Carl's gender is not known: he has to be counted in.
			var confirmation = await s.InviteFriend(s.Carl);
			// Only Ann is counted, so removing the girl leaves nobody and Next must refuse.
			Assert.Equal((1, 0), (confirmation.GirlsCount, confirmation.BoysCount));
			await s.Main(() => { confirmation.RemoveGirlCommand.Execute(null); confirmation.NextCommand.Execute(null); });
			await s.WaitFor(() => s.Shown().Contains(QuaveroRes.GroupWizardConfirmNumberOfGuests) ? "" : null);
			await s.Main(() => { confirmation.AddBoyCommand.Execute(null); confirmation.NextCommand.Execute(null); });

			var dateOfBirth = await s.Shown<GroupDateOfBirthViewModel>();
			// At 17 the date is refused and must not be kept on the profile.
			await s.Main(() => { dateOfBirth.SelectedDate = DateTime.Today.AddYears(-17); dateOfBirth.NextCommand.Execute(null); });
			await s.WaitFor(() => s.Shown().Contains(QuaveroRes.AgeMustBe18YearsOld) ? "" : null);
			Assert.Null(s.Me.Profile.DateOfBirth);
			Assert.IsType<GroupDateOfBirthViewModel>(s.Navigation.CurrentViewModel);

			await s.Main(() => { dateOfBirth.SelectedDate = new DateTime(1990, 1, 1); dateOfBirth.NextCommand.Execute(null); });
			await s.GiveAges();
			// This waits on the backend row; comparing .Date ignores any time of day the backend
			// adds.
			await s.WaitUntil(async () => ((DateTime?)(await s.Row("UserProfile", s.Ann))["DateOfBirth"])?.Date == new DateTime(1990, 1, 1));
			// Saving the date of birth must keep the name changed above.
			Assert.Equal("Anna", (string)(await s.Row("UserProfile", s.Ann))["FirstName"]);
			await s.Main(async () => (await s.Shown<GroupWarningViewModel>()).TestingAppCommand.Execute(null));
			await s.Main(async () => (await s.Shown<GroupTestingViewModel>()).CancelCommand.Execute(null));
			// Cancelling the test party pops back to the root page alone.
			await s.WaitFor(() => s.Navigation.GetNavigationStack().Count == 1 ? "" : null);
			// No group is saved for a cancelled test party.
			Assert.Empty((JArray)(await s.Backend.SendAsync(HttpMethod.Get, "/tables/Group", s.Token)).Body);
		}

		[Fact]
		public async Task the_other_starts_open_the_wizard_and_a_gallery_join_starts_at_the_party_date()
		{
			await using var s = await Session.StartAsync();
			await s.Main(() => s.Tab<ContactsListViewModel>().NewGroup.Execute(null));
			await s.Shown<GroupWhenViewModel>();
			await s.Main(() => s.Navigation.PopAsync());

			// Midnight UTC two days ahead, the same party date that Saved checks.
			var partyDate = new DateTimeOffset(DateTime.UtcNow.Date.AddDays(2), TimeSpan.Zero);
			var noGuestList = await s.Open<NoGuestListViewModel>(new Group { PartyDate = partyDate });
			await s.Main(() => noGuestList.RequestGuestListCommand.Execute(null));
			var date = await s.Shown<GroupConfirmationDateViewModel>();
			Assert.Equal((partyDate, BookingType.NoTableBooking), (date.Model.PartyDate, date.Model.BookingType));
			await s.Main(() => date.NextCommand.Execute(null));
			// A guest list request picks several venues, unlike a table booking.
			Assert.True((await s.Shown<GroupWhereViewModel>()).IsClubListingMultiSelection);
		}

		[Fact]
		public async Task a_girl_going_out_alone_gives_her_gender_and_chooses_between_a_vip_package_and_no_offer()
		{
			await using var s = await Session.StartAsync(dateOfBirth: true, photo: true, annsGender: Gender.Unknown);
			var how = await s.StartWizard(s.Tab<MyGroupsViewModel>().NewGroup);
			await s.Main(() => how.SetGuestListBookingType.Execute(null));
			await s.Main(async () => (await s.Shown<WantToReceiveOffersViewModel>()).SetAnswerCommand.Execute(QuaveroRes.Yes));
			var where = await s.Shown<GroupWhereViewModel>();
			var night = await s.VaultNight(where);
			await s.Main(() => { where.ClubListingMultiSelectionViewModel.SelectableSelectedItem = night; where.NextCommand.Execute(null); });
			await s.Main(async () => (await s.Shown<GroupWhoViewModel>()).NextCommand.Execute(null));
			await s.Main(async () => (await s.Shown<GroupAppContactsViewModel>()).NextCommand.Execute(null));

			// No gender yet, so it is asked before the head count and kept on her profile.
			await s.Main(async () => (await s.Shown<GroupGenderViewModel>()).SetGender.Execute(QuaveroRes.FemaleGender));
			var confirmation = await s.Shown<GroupConfirmationViewModel>();
			Assert.Equal((1, 0, true), (confirmation.GirlsCount, confirmation.BoysCount, confirmation.IsFemaleAdmin));
			await s.WaitUntil(async () => (await s.Row("UserProfile", s.Ann))["Gender"].ToObject<Gender>() == Gender.Female);

			// "With friends" goes back to the head count, "only me" on to the girls-only choice.
			await s.Main(() => confirmation.NextCommand.Execute(null));
			await s.Main(async () => (await s.Shown<GroupWithoutInvitationViewModel>()).GoingOutWithFriendCommand.Execute(null));
			await s.Main(async () => (await s.Shown<GroupConfirmationViewModel>()).NextCommand.Execute(null));
			await s.Main(async () => (await s.Shown<GroupWithoutInvitationViewModel>()).OnlyMeGettingOutCommand.Execute(null));

			// A VIP package at the one venue picked goes to its tables; with no offer the group is a standard one.
			var noBoys = await s.Shown<GroupNoBoysViewModel>();
			await s.Main(() => noBoys.NoBoysRequestVipCommand.Execute(null));
			var table = await s.Shown<GroupSelectTableViewModel>();
			Assert.Equal(BookingType.Package, table.Model.BookingType);
			// Back from the tables to the girls-only choice.
			await s.Main(() => s.Navigation.PopAsync());
			await s.Main(async () => (await s.Shown<GroupNoBoysViewModel>()).NoBoysNoOfferCommand.Execute(null));
			await s.Main(async () => (await s.Shown<GroupWarningViewModel>()).Save.Execute(null));
			// Only Ann is in a standard group of one, so one invitation is expected.
			Assert.Equal("Standard", (string)(await s.Saved(1))["BookingType"]);
		}

		[Fact]
		public async Task a_boy_invited_from_a_guest_list_gallery_without_a_table_starts_a_table_booking_and_is_refused_with_a_guest_list_of_his_own()
		{
			await using var s = await Session.StartAsync(annsGender: Gender.Male);
			var partyDate = new DateTimeOffset(DateTime.UtcNow.Date.AddDays(2), TimeSpan.Zero);
			// The gallery is given an empty list of media, so only its toolbar is used.
			var guestList = new MediaGallery2DOptions { Group = new Group { PartyDate = partyDate, BookingType = BookingType.NoTableBooking }, Medias = new List<IList<Media>>() };
			await s.Invite(guestList);
			await s.Main(async () => (await s.Shown<NoTableBookingViewModel>()).RequestTableQuoteCommand.Execute(null));
			var date = await s.Shown<GroupConfirmationDateViewModel>();
			Assert.Equal((partyDate, BookingType.TableBooking), (date.Model.PartyDate, date.Model.BookingType));
			await s.Main(() => date.NextCommand.Execute(null));
			// A table booking picks a single venue.
			Assert.False((await s.Shown<GroupWhereViewModel>()).IsClubListingMultiSelection);

			// His own guest list that night: the invitation is refused.
			var mine = await s.Insert("Group", new JObject { ["AdminId"] = s.Ann, ["PartyDate"] = partyDate, ["BookingType"] = "NoTableBooking" });
			await s.Insert("GroupInvitation", new JObject { ["GroupId"] = mine["id"], ["FromId"] = s.Ann, ["ToId"] = s.Ann, ["ToProfileId"] = s.Ann, ["Status"] = "Going" });
			await s.Invite(guestList);
			await s.WaitFor(() => s.Shown().Contains(QuaveroRes.InviteButHaveGuestList) ? "" : null);
			// After the refusal the gallery stays open.
			Assert.IsType<MediaGallery2DViewModel>(s.Navigation.CurrentViewModel);
		}

		sealed class Session : AppSession
		{
			JObject _london;

			public string Ann, Carl;

			public User Me => App.CurrentUser;

			public static async Task<Session> StartAsync(bool dateOfBirth = false, bool photo = false, Gender carlsGender = Gender.Male, Gender annsGender = Gender.Female)
			{
				// Every session starts a backend of its own, so rows from other tests never show
				// here.
				var s = new Session { Backend = await BackendFixture.StartAsync() };
				var (_, cities) = await s.Backend.SendAsync(HttpMethod.Get, "/tables/City", null);
				s._london = (JObject)cities.First(c => (string)c["Name"] == "London");
				// With dateOfBirth false the null value is left out by Merge, so the profile has
				// no DateOfBirth at all.
				s.Ann = await s.Person("ann@example.com", "Ann", annsGender, new JObject
				{
					["DateOfBirth"] = dateOfBirth ? "1995-03-02T00:00:00Z" : null,
					["CountProfilePictures"] = photo ? 1 : 0
				});
				s.Carl = await s.Person("carl@example.com", "Carl", carlsGender, new JObject());
				s.UserId = s.Ann;
				// This friendship is what makes Carl Ann's contact on the app.
				await s.Insert("Friendship", JObject.FromObject(new { UserId = s.Ann, FriendUserId = s.Carl }));

				// The city and login are stored before the start, so the app opens signed in as
				// Ann in London.
				s.Store(AppSettings.CurrentCity, s._london);
				await s.StoreLogin(s.Ann);
				await s.StartApp();
				await s.Shown<GuestMainViewModel>();
				return s;
			}

			Task<string> Person(string email, string first, Gender gender, JObject more)
			{
				var profile = new JObject { ["FirstName"] = first, ["LastName"] = "Example", ["Gender"] = (int)gender, ["CityId"] = _london["id"] };
				// Values in more are added to, or replace, the fields above.
				profile.Merge(more);
				return NewUser(email, profile);
			}

			/// <summary>Every friend without an age is 25.</summary>
			public async Task GiveAges()
			{
				var ages = await Shown<GroupFriendsAgeViewModel>();
				await Main(() =>
				{
					foreach (var invitation in ages.FriendsInvitations)
						invitation.ToProfile.DateOfBirth = DateTime.Today.AddYears(-25);
					ages.NextCommand.Execute(null);
				});
			}

			/// <summary>The gallery of a group, and its Invite button in the toolbar.</summary>
			public async Task Invite(MediaGallery2DOptions options)
			{
				var gallery = await Open<MediaGallery2DViewModel>(options);
				// The Invite item is added to the toolbar after the gallery opens, so this waits
				// for it.
				var invite = await WaitFor(() => gallery.ToolbarItems.SingleOrDefault(x => x.Text == QuaveroRes.Invite));
				await Main(() => invite.Command.Execute(null));
			}

			/// <summary>The wizard's group on the backend, once its invitations and club request are there too.</summary>
			public async Task<JObject> Saved(int invitations)
			{
				JObject group = null;
				// The counts must match exactly, so any extra invitation keeps this waiting until
				// it times out.
				await WaitUntil(async () => (group = (await Rows("Group")).SingleOrDefault()) != null
					&& (await Rows("GroupInvitation", (string)group["id"])).Count == invitations && (await Rows("ClubRequest", (string)group["id"])).Count == 1);
				Assert.Equal(Ann, (string)group["AdminId"]);
				// The party date must be the UTC date two days ahead, at midnight.
				Assert.Equal(DateTime.UtcNow.Date.AddDays(2), ((DateTimeOffset)group["PartyDate"]).UtcDateTime);
				return group;
			}

			/// <summary>
			/// Only the rows whose GroupId matches are kept.
			/// </summary>
			public async Task<List<JObject>> Rows(string table, string groupId) => (await Rows(table)).Where(x => (string)x["GroupId"] == groupId).ToList();
		}
	}
}
