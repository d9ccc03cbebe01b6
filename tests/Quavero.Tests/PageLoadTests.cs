using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Quavero.DTO.Responses;
using Quavero.Enum;
using Quavero.Mobile;
using Quavero.Mobile.Models;
using Quavero.Mobile.PageLocator;
using Quavero.Mobile.ViewModels;
using Quavero.Tests.Support;
using Xamarin.Forms;
using Xunit;

namespace Quavero.Tests
{
	// Every page the app's PageLocator maps a view model to loads its XAML (resources, converters, controls, templates)
	// bound to a view model from the container, given the arguments its callers pass (plain DTOs here). One run lists
	// every page that fails.
	public class PageLoadTests
	{
		/// <summary>
		/// Pages are found through the locator, so a view model without a page is skipped unless it
		/// is a tabbed view model. Those are included even when the locator maps no page type to
		/// them.
		/// </summary>
		[Fact]
		public async Task Every_page_with_a_view_model_loads_bound_to_it()
		{
			await using var s = await JobSession.StartAsync();
			var app = s.Resolve<IApp>();
			var user = app.CurrentUser;
			var country = new Country { Id = "gb", Name = "United Kingdom", IsoCountryCode = "GB", CurrencySymbol = "£" };
			var friend = new UserProfile { Id = s.FriendId, FirstName = "Friend", Gender = Gender.Female };
			var media = new Media { Id = "m1", Url = "https://backend.example/m1.jpg", UserProfile = friend };
			var club = new Club { Id = "c1", Name = "Club", City = app.CurrentCity, CityId = app.CurrentCity.Id, Medias = new ObservableCollection<Media> { media } };
			var listing = new ClubListing { Id = "l1", Title = "Night", Location = club, LocationId = club.Id, Date = DateTimeOffset.Now };
			var group = new Group { Id = "g1", Name = "Night out", Admin = user, AdminId = user.Id, City = app.CurrentCity, CityId = app.CurrentCity.Id, PartyDate = DateTimeOffset.Now, ClubListing = club };
			group.Invitations.Add(new GroupInvitation { Id = "i1", GroupId = group.Id, ToProfile = friend, ToProfileId = friend.Id, ToId = friend.Id });
			var offer = new Offer { Id = "o1", Group = group, GroupId = group.Id, Club = club, ClubId = club.Id, Promoter = user, PromoterId = user.Id, IsAccepted = true };
			group.Offers.Add(offer);
			var survey = new Survey { Id = "s1", Group = group, GroupId = group.Id, User = user, UserId = user.Id, SurveyType = SurveyType.BookingConfirmation };
			var evt = new Event { Id = "e1", Name = "Event", Location = club, Admin = user, ClubListing = listing, City = app.CurrentCity };
			var transaction = new Transaction { Id = "t1", Group = group, GroupId = group.Id, User = user, OtherUser = user, Amount = 10 };
			var samples = new object[] { group, offer, club, listing, evt, transaction, user.Profile, new Blog { Id = "b1", Title = "Blog" } };
			var friends = new MultipleSelectionOptions<Friendship> { InitialSelection = new[] { new Friendship { Id = "f1", Friend = new User { Id = friend.Id, Profile = friend } } }, AdditionalParam = group };
			var args = new Dictionary<string, object>
			{
				["GroupChatViewModel"] = group, ["PromotersOffersViewModel"] = group, ["NoGuestListViewModel"] = group, ["NoTableBookingViewModel"] = group,
				["WhyDeleteGroupViewModel"] = group, ["GroupsForTheDateAndCityViewModel"] = group, ["OfferChatViewModel"] = offer, ["WhySkipOfferViewModel"] = offer,
				["HistoryOfferChatViewModel"] = new OfferParam { Offer = offer, IsReadOnly = true }, ["ContactChatViewModel"] = user, ["PromoterProfileViewModel"] = user,
				["ThankYouViewModel"] = survey, ["GroupsForTheEventViewModel"] = evt, ["ChallengeTransactionViewModel"] = transaction,
				["DeleteGroupConfirmationViewModel"] = Tuple.Create(group, "reason"), ["TextViewModel"] = Tuple.Create("Title", "Text"),
				["InviteToTableGroupViewModel"] = new DetailsOptions<Group, Group> { Entity = group, RelatedEntity = group },
				["NonUserProfileDetailViewModel"] = new DetailsOptions<UserProfile, Group> { Entity = friend, RelatedEntity = group },
				["MediaGallery2DViewModel"] = new MediaGallery2DOptions { Group = group, Medias = new List<IList<Media>> { new List<Media> { media } } },
				["MediaGalleryViewModel"] = new MediaGalleryOptions { Medias = club.Medias, SelectedMedia = media },
				["MapFullscreenViewModel"] = new Coordinates { Name = club.Name, GPS = "51.5,-0.1" },
				["PaymentViewModel"] = new PaymentPageRequest { PaymentItems = new List<PaymentItem> { new PaymentItem { Description = "Table", Value = 100 } }, Country = country, GroupId = group.Id },
				["WebViewModel"] = media.Url, ["PhotoDetailViewModel"] = media.Url,
				["SelectAgeAnonymousViewModel"] = friends, ["SelectPhotoMultipleAnonymousViewModel"] = friends, ["SelectMultipleAnonymousViewModel"] = friends,
			};
			// A details or edit view model gets the sample of its model type, a survey question the survey.
			object ArgsOf(Type type)
			{
				// An explicit argument, keyed by the view model's type name, takes precedence over
				// both fallbacks below.
				if (args.TryGetValue(type.Name, out var given))
					return given;
				if (typeof(SurveyQuestionViewModel).IsAssignableFrom(type))
					return survey;
				// The walk goes up the base types, so a view model deriving from a subclass of
				// DetailsViewModel<T> still finds its T. It gets null when no sample is a T.
				for (var t = type; t != null; t = t.BaseType)
					if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(DetailsViewModel<>))
						return samples.FirstOrDefault(t.GetGenericArguments()[0].IsInstanceOfType);
				// Any other view model is built with no argument.
				return null;
			}

			// What a renderer builds once the page is shown: the content of its templates (items, headers, groups) and theirs.
			void LoadTemplates(Element root)
			{
				// Prepend adds the root itself, so templates set on the page, not only on its
				// children, are loaded.
				foreach (var element in root.Descendants().Prepend(root))
					foreach (var property in element.GetType().GetProperties().Where(p => p.PropertyType == typeof(DataTemplate)))
						if (property.GetValue(element) is DataTemplate template)
							LoadTemplates((Element)((template as DataTemplateSelector)?.SelectTemplate(null, element) ?? template).CreateContent());
			}

			var locator = s.Resolve<IPageLocator>();
			var failures = new List<string>();
			// Abstract and open generic types cannot be built, so they are left out.
			foreach (var type in typeof(ViewModel).Assembly.GetTypes().Where(t => typeof(ViewModel).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters
				&& (typeof(TabbedViewModel).IsAssignableFrom(t) || locator.ResolvePageType(t) != null)))
				await s.Main(() =>
				{
					try
					{
						// The page and its view model are built on the main thread, as the app
						// does.
						LoadTemplates(locator.ResolvePageAndViewModel(type, ArgsOf(type)));
					}
					catch (Exception e)
					{
						var messages = new List<string>();
						// The outermost exception comes first and each inner one follows after "
						// <- ". XAML errors are often only readable in the inner exceptions.
						for (var x = e; x != null; x = x.InnerException)
							messages.Add(x.GetType().Name + ": " + x.Message);
						failures.Add(type.Name + ": " + string.Join(" <- ", messages));
					}
				});
			// The assert is made once at the end, so one run lists every failing page rather than
			// stopping at the first.
			Assert.True(failures.Count == 0, string.Join("\n", failures));
		}
	}
}
