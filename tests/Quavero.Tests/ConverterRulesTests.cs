using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile.Converters;
using Xunit;

namespace Quavero.Tests
{
	// The value converters whose rules decide what the pages show or store.
	public class ConverterRulesTests
	{
		/// <summary>
		/// Culture-sensitive converters are given the invariant culture, so the expected strings
		/// below do not depend on the machine's settings.
		/// </summary>
		private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

		[Fact]
		public void Profile_image_prefers_own_pictures_then_the_contact_picture_then_a_gender_placeholder()
		{
			var converter = new ProfileImageConverter();
			var withPictures = new UserProfile { Id = "abc", CountProfilePictures = 2, PictureUrl = "http://contact/pic" };
			var contact = new UserProfile { Id = "c", ProfileType = UserProfileType.Customer, PictureUrl = "http://contact/pic" };
			var customer = new UserProfile { Id = "d", ProfileType = UserProfileType.Customer, Gender = Gender.Boy };

			// With pictures of its own the profile's URL is built from its id ending in "T", even
			// though PictureUrl is also set.
			Assert.EndsWith("/abcT", (string)converter.Convert(withPictures, null, null, null));
			// A Customer with no own pictures falls back to its PictureUrl.
			Assert.Equal("http://contact/pic", converter.Convert(contact, null, null, null));
			// With neither, the placeholder file is named after the gender.
			Assert.Equal("Boy.png", converter.Convert(customer, null, null, null));
			Assert.Null(converter.Convert(null, null, null, null));
			// The drawer shows the empty profile image while the signed-in user's picture is unknown.
			Assert.Equal("PhotoPlaceholder.png", new ProfileEmptyImageConverter().Convert(null, null, null, Invariant));
		}

		[Fact]
		public void Past_message_dates_show_the_time_today_the_weekday_this_week_and_the_date_before()
		{
			var converter = new FriendlyPastDateConverter();
			var now = DateTimeOffset.Now;
			var lastWeek = now.AddDays(-3);
			var older = now.AddDays(-30);

			// A time from today shows only the clock.
			Assert.Equal(now.ToString("HH:mm", Invariant), converter.Convert((DateTimeOffset?)now, typeof(string), null, Invariant));
			// Three days back shows the weekday with the clock.
			Assert.Equal(lastWeek.ToString("ddd HH:mm", Invariant), converter.Convert((DateTimeOffset?)lastWeek, typeof(string), null, Invariant));
			// Thirty days back shows the short date only.
			Assert.Equal(older.ToString("d", Invariant), converter.Convert((DateTimeOffset?)older, typeof(string), null, Invariant));
			Assert.Null(converter.Convert(null, typeof(string), null, Invariant));
		}

		[Fact]
		public void Typed_age_and_price_become_a_birth_date_and_a_decimal_and_other_text_becomes_null()
		{
			var age = new AgeToDateTimeConverter();
			var dateOfBirth = age.ConvertBack("25", typeof(DateTime?), null, Invariant);

			Assert.Equal(DateTime.Today.AddYears(-25), dateOfBirth);
			Assert.Equal("25", age.Convert(dateOfBirth, typeof(string), null, Invariant));
			// Age counts whole years: born one day less than 25 years ago reads as 24.
			Assert.Equal("24", age.Convert(DateTime.Today.AddYears(-25).AddDays(1), typeof(string), null, Invariant));
			Assert.Null(age.ConvertBack("", typeof(DateTime?), null, Invariant));
			// A negative age gives null, the same as empty text.
			Assert.Null(age.ConvertBack("-3", typeof(DateTime?), null, Invariant));

			var price = new StringToNullableDecimalConverter();
			Assert.Equal(12.5m, price.ConvertBack("12.5", typeof(decimal?), null, Invariant));
			Assert.Null(price.ConvertBack("", typeof(decimal?), null, Invariant));
			Assert.Equal("12.5", price.Convert((decimal?)12.5m, typeof(string), null, Invariant));
		}

		[Fact]
		public void Counts_show_views_only_above_zero_and_gender_counts_follow_the_parameter()
		{
			var count = new CountToVisibilityConverter();
			Assert.True((bool)count.Convert(new List<TablePrice> { new TablePrice() }, typeof(bool), null, Invariant));
			Assert.False((bool)count.Convert(new List<TablePrice>(), typeof(bool), null, Invariant));
			// Numbers count as above zero or not, the same as collections do.
			Assert.False((bool)count.Convert(0, typeof(bool), null, Invariant));
			// A nullable float of 4.5 is above zero, so the view shows.
			Assert.True((bool)count.Convert((float?)4.5f, typeof(bool), null, Invariant));
			Assert.False((bool)count.Convert(null, typeof(bool), null, Invariant));
			Assert.True((bool)new InverseCountToVisibilityConverter().Convert(new List<TablePrice>(), typeof(bool), null, Invariant));

			var group = new Group
			{
				Invitations = new ObservableCollection<GroupInvitation>
				{
					new GroupInvitation { ToProfile = new UserProfile { Gender = Gender.Female } },
					new GroupInvitation { ToProfile = new UserProfile { Gender = Gender.Female }, Status = GroupInvitationStatus.Declined },
					new GroupInvitation { ToProfile = new UserProfile { Gender = Gender.Male } },
				}
			};
			var genders = new GroupToGenderCountConverter();
			// Two females were invited but one declined, so the count is 1; the parameter names
			// the gender.
			Assert.Equal("1", genders.Convert(group, typeof(string), "Female", Invariant));
			Assert.Equal("1", genders.Convert(group, typeof(string), "Male", Invariant));
			Assert.Null(genders.Convert(null, typeof(string), "Male", Invariant));
		}
	}
}
