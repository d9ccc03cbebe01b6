using System;
using System.Collections.ObjectModel;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Quavero.API.Azure.Helpers;
using Quavero.DTO.Extensions;
using Quavero.DTO.Helpers;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Res;
using Xunit;

namespace Quavero.Tests
{
	// The rules of 001's own helpers, extensions and DTOs that the jobs rest on.
	public class DtoRulesTests
	{
		[Fact]
		public void Age_counts_whole_years_on_the_party_date_and_needs_a_past_birth_date()
		{
			var born = new DateTime(2000, 6, 15);
			// Born on 15 June, she is 19 the day before her birthday and 20 on the day itself.
			Assert.Equal(19, AgeHelper.GetUserAgeOnPartyDate(born, new DateTime(2020, 6, 14)));
			Assert.Equal(20, AgeHelper.GetUserAgeOnPartyDate(born, new DateTime(2020, 6, 15)));
			// A party date before the birth gives null, not a negative age.
			Assert.Null(AgeHelper.GetUserAgeOnPartyDate(born, new DateTime(1999, 1, 1)));
			Assert.Null(AgeHelper.GetUserAgeOnPartyDate(null, new DateTime(2020, 6, 15)));
		}

		[Fact]
		public void Group_lists_known_ages_in_order_then_unknown_ones_and_counts_genders()
		{
			var party = new DateTimeOffset(2020, 6, 15, 22, 0, 0, TimeSpan.Zero);
			GroupInvitation Invitation(Gender gender, DateTime? born, GroupInvitationStatus status = GroupInvitationStatus.Going, bool deleted = false) =>
				new GroupInvitation { Status = status, Deleted = deleted, ToProfile = new UserProfile { Gender = gender, DateOfBirth = born } };
			// On 15 June 2020, 1995 gives 25, 14 June 2002 gives 18, and the declined 1990 still
			// gives 30. The missing birth date sorts last as "?".
			var group = new Group
			{
				PartyDate = party,
				Invitations = new ObservableCollection<GroupInvitation>
				{
					Invitation(Gender.Female, new DateTime(1995, 1, 1)),
					Invitation(Gender.Female, null),
					Invitation(Gender.Male, new DateTime(2002, 6, 14)),
					Invitation(Gender.Female, new DateTime(1990, 1, 1), GroupInvitationStatus.Declined),
					Invitation(Gender.Female, new DateTime(1980, 1, 1), GroupInvitationStatus.Cancelled),
					Invitation(Gender.Female, new DateTime(1970, 1, 1), deleted: true),
				}
			};

			// Ages leave out cancelled and deleted invitations; the gender count leaves out declined and deleted ones.
			Assert.Equal("18, 25, 30, ?", group.Ages);
			// The cancelled invitation counts here but the declined one does not, so the 1995,
			// unknown and 1980 invitations make three.
			Assert.Equal(3, group.CountBoysOrGirls(Gender.Female));
			Assert.Equal(1, group.CountBoysOrGirls(Gender.Male));
		}

		[Fact]
		public void Display_date_follows_the_city_calendar_day_and_ToUtc_keeps_the_wall_clock_hour()
		{
			// 23:30 UTC is already the next day in a city at UTC+2.
			var now = new DateTimeOffset(2024, 5, 10, 23, 30, 0, TimeSpan.Zero);
			// At 23:30 UTC on 10 May it is already 01:30 on 11 May at UTC+2, so 11 May shows as
			// Today and 12 May as Tomorrow.
			Assert.Equal(QuaveroRes.Today, new DateTimeOffset(2024, 5, 11, 20, 0, 0, TimeSpan.FromHours(2)).ToDisplayMessage(2, now));
			Assert.Equal(QuaveroRes.Tomorrow, new DateTimeOffset(2024, 5, 12, 20, 0, 0, TimeSpan.FromHours(2)).ToDisplayMessage(2, now));
			// With offset 0 the city is still on 10 May, so the same 11 May date shows as
			// Tomorrow.
			Assert.Equal(QuaveroRes.Tomorrow, new DateTimeOffset(2024, 5, 11, 20, 0, 0, TimeSpan.Zero).ToDisplayMessage(0, now));

			// ToUtc keeps the hour and drops the minutes and the offset, so 21:45 at UTC+2 becomes
			// 21:00 UTC rather than 19:45.
			Assert.Equal(new DateTimeOffset(2024, 5, 10, 21, 0, 0, TimeSpan.Zero), new DateTimeOffset(2024, 5, 10, 21, 45, 0, TimeSpan.FromHours(2)).ToUtc());
		}

		[Fact]
		public void Sanitized_text_swaps_hyphens_and_spaces_and_reverses()
		{
			Assert.Equal("a_b-c", Sanitizer.SanitizeText("a-b c"));
			Assert.Equal("a-b c", Sanitizer.UnsanitizeText("a_b-c"));
			Assert.Equal(string.Empty, Sanitizer.SanitizeText(null));
		}

		[Fact]
		public void Customer_pictures_are_numbered_newest_first_others_get_one_picture_or_a_gender_placeholder()
		{
			var customer = new UserProfile { Id = "abc", ProfileType = UserProfileType.Customer, CountProfilePictures = 2 };
			var medias = customer.GetProfileMedias();
			// Each picture is named by the id and its number, newest first, and the thumbnail adds
			// a T.
			Assert.Equal(new[] { "abc2", "abc1" }, medias.Select(m => m.Url.Substring(m.Url.LastIndexOf('/') + 1)));
			Assert.EndsWith("abc2T", medias[0].ThumbnailUrl);

			var invited = new UserProfile { Id = "def", ProfileType = UserProfileType.Invited, Gender = Gender.Female };
			Assert.Equal("Girl.png", Assert.Single(invited.GetProfileMedias()).Url);
			invited.CountProfilePictures = 1;
			// The single picture of a non-customer is the bare id, with no number.
			Assert.EndsWith("/def", Assert.Single(invited.GetProfileMedias()).Url);
			// Male and Boy are separate genders, and each has its own placeholder.
			Assert.Equal("PhotoPlaceholder.png", ProfileMediaHelper.GetPlaceholderImage(Gender.Male));
			Assert.Equal("Boy.png", ProfileMediaHelper.GetPlaceholderImage(Gender.Boy));
		}

		[Fact]
		public void Phone_numbers_format_to_E164_with_the_country_code_and_validate_only_in_international_form()
		{
			var uk = new PhoneNumber("44", 10);
			// The national leading 0 gives way to the country code, while a number that already
			// starts with + keeps its own code.
			Assert.Equal("+447911123456", uk.Format("07911 123456", PhoneNumberFormat.E164));
			Assert.Equal("+33612345678", uk.Format("+33 6 12 34 56 78", PhoneNumberFormat.E164));
			// The country code counts with or without its plus sign, and hyphens are dropped.
			Assert.Equal("+447911123456", new PhoneNumber("+44", 10).Format("7911-123-456", PhoneNumberFormat.E164));

			// Only the form that starts with + and holds nothing but digits passes.
			Assert.True(new PhoneNumber("+44 7911 123456", null, 12).IsValidNumber);
			Assert.False(new PhoneNumber("07911 123456", null, 11).IsValidNumber);
			Assert.False(new PhoneNumber("+44 79x1 123456", null, 11).IsValidNumber);
		}

		[Fact]
		public void Rows_carry_the_service_system_property_names()
		{
			// The service fields are written as id, deleted, createdAt and updatedAt. The DTO's
			// own fields keep their names, and CurrentDateTime is not written.
			var json = JObject.Parse(JsonConvert.SerializeObject(new City { Id = "c1", Name = "London" }));
			Assert.Equal("c1", (string)json["id"]);
			Assert.False((bool)json["deleted"]);
			Assert.True(json.ContainsKey("createdAt") && json.ContainsKey("updatedAt"));
			Assert.Equal("London", (string)json["Name"]);
			Assert.False(json.ContainsKey("CurrentDateTime"));

			var row = JsonConvert.DeserializeObject<UserProfile>("{\"id\":\"p1\",\"updatedAt\":\"2024-01-01T00:00:00Z\",\"deleted\":true,\"FirstName\":\"Ann\",\"LastName\":\"Lee\"}");
			Assert.Equal("p1", row.Id);
			Assert.True(row.Deleted);
			Assert.Equal(new DateTimeOffset(2024, 1, 1, 0, 0, 0, TimeSpan.Zero), row.UpdatedAt);
			Assert.Equal("Ann Lee", row.FullName);
		}

		[Fact]
		public void Push_types_and_statuses_keep_the_numbers_the_pages_test_for()
		{
			// NotificationItemTemplate, ChatRight/LeftMessageItemTemplate and RSVPItemTemplate compare these numbers.
			Assert.Equal(PushNotificationType.Group, new PushNotification("m", "7", null).Type);
			Assert.Equal(PushNotificationType.OfferAccepted, new PushNotification("m", "OfferAccepted", null).Type);
			// The pages compare these raw numbers, so members must keep them when the enum
			// changes.
			Assert.Equal(10, (int)PushNotificationType.OfferAccepted);
			Assert.Equal(new[] { 2, 99 }, new[] { (int)MessageStatus.Sent, (int)MessageStatus.Failed });
			Assert.Equal(new[] { 0, 1, 2, 3 }, new[] { GroupInvitationStatus.Unknown, GroupInvitationStatus.NotGoing, GroupInvitationStatus.Waiting, GroupInvitationStatus.Going }.Select(s => (int)s));
		}
	}
}
