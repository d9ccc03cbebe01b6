/*
 * Holds one pre-built PropertyChangedEventArgs for each property name that change notifications in
 * this assembly can report, so a notifier can pass a shared object instead of building new event
 * arguments every time it raises PropertyChanged. The class is static and internal, so it has no
 * instances and only code in the same assembly can reach its fields. Each field is created once,
 * when the runtime initializes the type, and is then reused. PropertyChangedEventArgs exposes its
 * PropertyName only for reading, so one instance can be handed to any number of raises. No field
 * depends on another, so the order of the declarations has no effect on behaviour.
 */
using System.ComponentModel;

namespace Quavero.DTO
{
    /// <summary>
    /// The class has field initializers and no static constructor, so the runtime may run all of
    /// them at any point before the first field is read. Touching any single entry, such as
    /// Track.Name, therefore creates all 236 objects together, and none are created afterwards.
    /// Inside this class, simple names like Type, TimeZone, CultureInfo and DayOfWeek resolve to
    /// these fields. Code added here that means the framework types must write them out in full,
    /// for example System.Type.
    /// </summary>
    internal static class Track
    {
        /// <summary>
        /// The literal must match the notifying property's name exactly, including case. Listeners
        /// that filter on PropertyName compare it with the property they watch, so a mismatched
        /// string means they never see the change. Each field name is kept identical to its literal
        /// so callers can pick the entry by the property's own name. Renaming a property therefore
        /// means renaming both the field and the string here.
        /// </summary>
        internal static readonly PropertyChangedEventArgs AcceptedOffer = new PropertyChangedEventArgs("AcceptedOffer");
        internal static readonly PropertyChangedEventArgs AccessType = new PropertyChangedEventArgs("AccessType");
        /// <summary>
        /// Reuse is what saves work here. A setter that built a fresh args object on every change
        /// would allocate once per change, so 1,000 balance updates would mean 1,000 objects.
        /// Passing this field instead keeps it to one object for the whole process.
        /// </summary>
        internal static readonly PropertyChangedEventArgs AccountBalance = new PropertyChangedEventArgs("AccountBalance");
        internal static readonly PropertyChangedEventArgs AdditionalData = new PropertyChangedEventArgs("AdditionalData");
        internal static readonly PropertyChangedEventArgs Address = new PropertyChangedEventArgs("Address");
        internal static readonly PropertyChangedEventArgs Admin = new PropertyChangedEventArgs("Admin");
        /// <summary>
        /// An entity-valued property and its identifier property are separate names, so each has
        /// its own entry. Raising AdminId reaches only listeners matching "AdminId"; listeners
        /// matching "Admin" are reached only when the Admin entry is raised too.
        /// </summary>
        internal static readonly PropertyChangedEventArgs AdminId = new PropertyChangedEventArgs("AdminId");
        internal static readonly PropertyChangedEventArgs Age = new PropertyChangedEventArgs("Age");
        /// <summary>
        /// Singular and plural forms are different strings. Choosing the wrong one of a pair such
        /// as Age and Ages reports a change to a different property than the one that changed.
        /// </summary>
        internal static readonly PropertyChangedEventArgs Ages = new PropertyChangedEventArgs("Ages");
        internal static readonly PropertyChangedEventArgs AltTag = new PropertyChangedEventArgs("AltTag");
        internal static readonly PropertyChangedEventArgs Amount = new PropertyChangedEventArgs("Amount");
        internal static readonly PropertyChangedEventArgs AnonymousPhoneNumber = new PropertyChangedEventArgs("AnonymousPhoneNumber");
        internal static readonly PropertyChangedEventArgs Answers = new PropertyChangedEventArgs("Answers");
        internal static readonly PropertyChangedEventArgs AppVersion = new PropertyChangedEventArgs("AppVersion");
        internal static readonly PropertyChangedEventArgs AttachmentLink = new PropertyChangedEventArgs("AttachmentLink");
        internal static readonly PropertyChangedEventArgs AttachmentType = new PropertyChangedEventArgs("AttachmentType");
        internal static readonly PropertyChangedEventArgs Bio = new PropertyChangedEventArgs("Bio");
        internal static readonly PropertyChangedEventArgs Body = new PropertyChangedEventArgs("Body");
        internal static readonly PropertyChangedEventArgs BookingsEnabled = new PropertyChangedEventArgs("BookingsEnabled");
        internal static readonly PropertyChangedEventArgs BookingType = new PropertyChangedEventArgs("BookingType");
        internal static readonly PropertyChangedEventArgs CanAcceptOffers = new PropertyChangedEventArgs("CanAcceptOffers");
        internal static readonly PropertyChangedEventArgs Category = new PropertyChangedEventArgs("Category");
        internal static readonly PropertyChangedEventArgs ChallengeClubbableAnswer = new PropertyChangedEventArgs("ChallengeClubbableAnswer");
        internal static readonly PropertyChangedEventArgs ChallengeReason = new PropertyChangedEventArgs("ChallengeReason");
        internal static readonly PropertyChangedEventArgs ChatRoomId = new PropertyChangedEventArgs("ChatRoomId");
        internal static readonly PropertyChangedEventArgs City = new PropertyChangedEventArgs("City");
        internal static readonly PropertyChangedEventArgs CityId = new PropertyChangedEventArgs("CityId");
        internal static readonly PropertyChangedEventArgs ClosingHour = new PropertyChangedEventArgs("ClosingHour");
        /// <summary>
        /// ClosingHour and ClosingHourTime are distinct names with distinct entries. When one
        /// property is computed from another, listeners of the computed property learn of a change
        /// only if its own entry is raised alongside the source's.
        /// </summary>
        internal static readonly PropertyChangedEventArgs ClosingHourTime = new PropertyChangedEventArgs("ClosingHourTime");
        internal static readonly PropertyChangedEventArgs Club = new PropertyChangedEventArgs("Club");
        internal static readonly PropertyChangedEventArgs ClubId = new PropertyChangedEventArgs("ClubId");
        internal static readonly PropertyChangedEventArgs ClubListing = new PropertyChangedEventArgs("ClubListing");
        internal static readonly PropertyChangedEventArgs ClubListingId = new PropertyChangedEventArgs("ClubListingId");
        internal static readonly PropertyChangedEventArgs ClubName = new PropertyChangedEventArgs("ClubName");
        internal static readonly PropertyChangedEventArgs ClubPicture = new PropertyChangedEventArgs("ClubPicture");
        internal static readonly PropertyChangedEventArgs ClubRequested = new PropertyChangedEventArgs("ClubRequested");
        internal static readonly PropertyChangedEventArgs ClubSchedules = new PropertyChangedEventArgs("ClubSchedules");
        internal static readonly PropertyChangedEventArgs ContentType = new PropertyChangedEventArgs("ContentType");
        internal static readonly PropertyChangedEventArgs CostBoy = new PropertyChangedEventArgs("CostBoy");
        internal static readonly PropertyChangedEventArgs CostGirl = new PropertyChangedEventArgs("CostGirl");
        internal static readonly PropertyChangedEventArgs CostModel = new PropertyChangedEventArgs("CostModel");
        internal static readonly PropertyChangedEventArgs CountGroupNewMessages = new PropertyChangedEventArgs("CountGroupNewMessages");
        internal static readonly PropertyChangedEventArgs CountNewMessages = new PropertyChangedEventArgs("CountNewMessages");
        internal static readonly PropertyChangedEventArgs CountProfilePictures = new PropertyChangedEventArgs("CountProfilePictures");
        internal static readonly PropertyChangedEventArgs CountPromoterNewMessages = new PropertyChangedEventArgs("CountPromoterNewMessages");
        internal static readonly PropertyChangedEventArgs Country = new PropertyChangedEventArgs("Country");
        internal static readonly PropertyChangedEventArgs CountryId = new PropertyChangedEventArgs("CountryId");
        internal static readonly PropertyChangedEventArgs CreatedAt = new PropertyChangedEventArgs("CreatedAt");
        /// <summary>
        /// This field shares its name with System.Globalization.CultureInfo. Within Track, the bare
        /// name CultureInfo means this field, not the type.
        /// </summary>
        internal static readonly PropertyChangedEventArgs CultureInfo = new PropertyChangedEventArgs("CultureInfo");
        internal static readonly PropertyChangedEventArgs Currency = new PropertyChangedEventArgs("Currency");
        internal static readonly PropertyChangedEventArgs CurrencySymbol = new PropertyChangedEventArgs("CurrencySymbol");
        internal static readonly PropertyChangedEventArgs CurrentDateTime = new PropertyChangedEventArgs("CurrentDateTime");
        internal static readonly PropertyChangedEventArgs CurrentRequestedListing = new PropertyChangedEventArgs("CurrentRequestedListing");
        internal static readonly PropertyChangedEventArgs Date = new PropertyChangedEventArgs("Date");
        internal static readonly PropertyChangedEventArgs DateOfBirth = new PropertyChangedEventArgs("DateOfBirth");
        internal static readonly PropertyChangedEventArgs Day = new PropertyChangedEventArgs("Day");
        internal static readonly PropertyChangedEventArgs DayOfWeek = new PropertyChangedEventArgs("DayOfWeek");
        internal static readonly PropertyChangedEventArgs Deleted = new PropertyChangedEventArgs("Deleted");
        internal static readonly PropertyChangedEventArgs Description = new PropertyChangedEventArgs("Description");
        internal static readonly PropertyChangedEventArgs DisplayMessage = new PropertyChangedEventArgs("DisplayMessage");
        internal static readonly PropertyChangedEventArgs Email = new PropertyChangedEventArgs("Email");
        internal static readonly PropertyChangedEventArgs EndDate = new PropertyChangedEventArgs("EndDate");
        internal static readonly PropertyChangedEventArgs EndTime = new PropertyChangedEventArgs("EndTime");
        internal static readonly PropertyChangedEventArgs EntryPriceLabel = new PropertyChangedEventArgs("EntryPriceLabel");
        internal static readonly PropertyChangedEventArgs Event = new PropertyChangedEventArgs("Event");
        internal static readonly PropertyChangedEventArgs EventId = new PropertyChangedEventArgs("EventId");
        internal static readonly PropertyChangedEventArgs EventTime = new PropertyChangedEventArgs("EventTime");
        internal static readonly PropertyChangedEventArgs ExternalProviderUserId = new PropertyChangedEventArgs("ExternalProviderUserId");
        internal static readonly PropertyChangedEventArgs FirstName = new PropertyChangedEventArgs("FirstName");
        internal static readonly PropertyChangedEventArgs FreeEntryLabel = new PropertyChangedEventArgs("FreeEntryLabel");
        internal static readonly PropertyChangedEventArgs Friend = new PropertyChangedEventArgs("Friend");
        internal static readonly PropertyChangedEventArgs Friendships = new PropertyChangedEventArgs("Friendships");
        internal static readonly PropertyChangedEventArgs FriendUserId = new PropertyChangedEventArgs("FriendUserId");
        internal static readonly PropertyChangedEventArgs From = new PropertyChangedEventArgs("From");
        internal static readonly PropertyChangedEventArgs FromId = new PropertyChangedEventArgs("FromId");
        internal static readonly PropertyChangedEventArgs FromUserId = new PropertyChangedEventArgs("FromUserId");
        internal static readonly PropertyChangedEventArgs Full = new PropertyChangedEventArgs("Full");
        internal static readonly PropertyChangedEventArgs FullName = new PropertyChangedEventArgs("FullName");
        internal static readonly PropertyChangedEventArgs Gender = new PropertyChangedEventArgs("Gender");
        /// <summary>
        /// The literal is all capitals, so the property it reports on has to be spelled GPS. A
        /// property spelled Gps has a different name from this string.
        /// </summary>
        internal static readonly PropertyChangedEventArgs GPS = new PropertyChangedEventArgs("GPS");
        internal static readonly PropertyChangedEventArgs Group = new PropertyChangedEventArgs("Group");
        internal static readonly PropertyChangedEventArgs GroupId = new PropertyChangedEventArgs("GroupId");
        internal static readonly PropertyChangedEventArgs Groups = new PropertyChangedEventArgs("Groups");
        internal static readonly PropertyChangedEventArgs GroupStatus = new PropertyChangedEventArgs("GroupStatus");
        internal static readonly PropertyChangedEventArgs GuestsCanInvite = new PropertyChangedEventArgs("GuestsCanInvite");
        internal static readonly PropertyChangedEventArgs HasAcceptedOffer = new PropertyChangedEventArgs("HasAcceptedOffer");
        internal static readonly PropertyChangedEventArgs HasQuaveroUsers = new PropertyChangedEventArgs("HasQuaveroUsers");
        internal static readonly PropertyChangedEventArgs HasOffers = new PropertyChangedEventArgs("HasOffers");
        internal static readonly PropertyChangedEventArgs HomeCity = new PropertyChangedEventArgs("HomeCity");
        internal static readonly PropertyChangedEventArgs Icon = new PropertyChangedEventArgs("Icon");
        /// <summary>
        /// Generic names such as Id, Name, Status, Type and Value are reused by every class that
        /// raises them. The args carry only the name, not the object. The PropertyChanged event
        /// passes the object separately as its sender, so one entry serves all classes.
        /// </summary>
        internal static readonly PropertyChangedEventArgs Id = new PropertyChangedEventArgs("Id");
        internal static readonly PropertyChangedEventArgs ImageUrl = new PropertyChangedEventArgs("ImageUrl");
        internal static readonly PropertyChangedEventArgs Invitations = new PropertyChangedEventArgs("Invitations");
        internal static readonly PropertyChangedEventArgs InvitedBy = new PropertyChangedEventArgs("InvitedBy");
        internal static readonly PropertyChangedEventArgs InvitedById = new PropertyChangedEventArgs("InvitedById");
        internal static readonly PropertyChangedEventArgs IsAccepted = new PropertyChangedEventArgs("IsAccepted");
        internal static readonly PropertyChangedEventArgs IsActive = new PropertyChangedEventArgs("IsActive");
        internal static readonly PropertyChangedEventArgs IsAppAdmin = new PropertyChangedEventArgs("IsAppAdmin");
        internal static readonly PropertyChangedEventArgs IsAutoGenerated = new PropertyChangedEventArgs("IsAutoGenerated");
        internal static readonly PropertyChangedEventArgs IsAvailable = new PropertyChangedEventArgs("IsAvailable");
        internal static readonly PropertyChangedEventArgs IsBlocked = new PropertyChangedEventArgs("IsBlocked");
        internal static readonly PropertyChangedEventArgs IsConfirmable = new PropertyChangedEventArgs("IsConfirmable");
        internal static readonly PropertyChangedEventArgs IsEmailNotificationsEnabled = new PropertyChangedEventArgs("IsEmailNotificationsEnabled");
        internal static readonly PropertyChangedEventArgs IsEntryPriceLabelVisible = new PropertyChangedEventArgs("IsEntryPriceLabelVisible");
        internal static readonly PropertyChangedEventArgs IsFeatured = new PropertyChangedEventArgs("IsFeatured");
        internal static readonly PropertyChangedEventArgs IsFreeDinner = new PropertyChangedEventArgs("IsFreeDinner");
        internal static readonly PropertyChangedEventArgs IsFreeDrinks = new PropertyChangedEventArgs("IsFreeDrinks");
        internal static readonly PropertyChangedEventArgs IsFreeEntry = new PropertyChangedEventArgs("IsFreeEntry");
        internal static readonly PropertyChangedEventArgs IsFreeTaxi = new PropertyChangedEventArgs("IsFreeTaxi");
        internal static readonly PropertyChangedEventArgs IsGoodyBag = new PropertyChangedEventArgs("IsGoodyBag");
        internal static readonly PropertyChangedEventArgs IsHidden = new PropertyChangedEventArgs("IsHidden");
        internal static readonly PropertyChangedEventArgs IsInHouse = new PropertyChangedEventArgs("IsInHouse");
        internal static readonly PropertyChangedEventArgs IsJoinVIPTableBooking = new PropertyChangedEventArgs("IsJoinVIPTableBooking");
        internal static readonly PropertyChangedEventArgs IsListed = new PropertyChangedEventArgs("IsListed");
        internal static readonly PropertyChangedEventArgs IsMissingPhoto = new PropertyChangedEventArgs("IsMissingPhoto");
        internal static readonly PropertyChangedEventArgs IsNewGroupNotificationsEnabled = new PropertyChangedEventArgs("IsNewGroupNotificationsEnabled");
        /// <summary>
        /// The entries are placed by name with case ignored, which is why IsoCountryCode and
        /// IsoCurrencyCode sit among the Is entries, between IsNewGroupNotificationsEnabled and
        /// IsOrganizer. The string keeps the lowercase o, so it matches only a property spelled
        /// IsoCountryCode.
        /// </summary>
        internal static readonly PropertyChangedEventArgs IsoCountryCode = new PropertyChangedEventArgs("IsoCountryCode");
        internal static readonly PropertyChangedEventArgs IsoCurrencyCode = new PropertyChangedEventArgs("IsoCurrencyCode");
        internal static readonly PropertyChangedEventArgs IsOrganizer = new PropertyChangedEventArgs("IsOrganizer");
        internal static readonly PropertyChangedEventArgs IsOther = new PropertyChangedEventArgs("IsOther");
        internal static readonly PropertyChangedEventArgs IsPaid = new PropertyChangedEventArgs("IsPaid");
        internal static readonly PropertyChangedEventArgs IsPrivate = new PropertyChangedEventArgs("IsPrivate");
        internal static readonly PropertyChangedEventArgs IsProfileSuspended = new PropertyChangedEventArgs("IsProfileSuspended");
        internal static readonly PropertyChangedEventArgs IsPromoter = new PropertyChangedEventArgs("IsPromoter");
        internal static readonly PropertyChangedEventArgs IsPublic = new PropertyChangedEventArgs("IsPublic");
        internal static readonly PropertyChangedEventArgs IsPublicTableBooking = new PropertyChangedEventArgs("IsPublicTableBooking");
        internal static readonly PropertyChangedEventArgs IsPushNotificationsEnabled = new PropertyChangedEventArgs("IsPushNotificationsEnabled");
        internal static readonly PropertyChangedEventArgs IsSoftSuspended = new PropertyChangedEventArgs("IsSoftSuspended");
        internal static readonly PropertyChangedEventArgs IsSuspended = new PropertyChangedEventArgs("IsSuspended");
        internal static readonly PropertyChangedEventArgs IsTableBooking = new PropertyChangedEventArgs("IsTableBooking");
        internal static readonly PropertyChangedEventArgs IsTester = new PropertyChangedEventArgs("IsTester");
        internal static readonly PropertyChangedEventArgs IsThere = new PropertyChangedEventArgs("IsThere");
        internal static readonly PropertyChangedEventArgs Key = new PropertyChangedEventArgs("Key");
        internal static readonly PropertyChangedEventArgs LastAdminChatCheck = new PropertyChangedEventArgs("LastAdminChatCheck");
        internal static readonly PropertyChangedEventArgs LastChatCheck = new PropertyChangedEventArgs("LastChatCheck");
        internal static readonly PropertyChangedEventArgs LastLoginDate = new PropertyChangedEventArgs("LastLoginDate");
        internal static readonly PropertyChangedEventArgs LastMessageDescription = new PropertyChangedEventArgs("LastMessageDescription");
        internal static readonly PropertyChangedEventArgs LastName = new PropertyChangedEventArgs("LastName");
        internal static readonly PropertyChangedEventArgs LastPromoterChatCheck = new PropertyChangedEventArgs("LastPromoterChatCheck");
        internal static readonly PropertyChangedEventArgs LateBookingHour = new PropertyChangedEventArgs("LateBookingHour");
        internal static readonly PropertyChangedEventArgs Location = new PropertyChangedEventArgs("Location");
        internal static readonly PropertyChangedEventArgs LocationId = new PropertyChangedEventArgs("LocationId");
        internal static readonly PropertyChangedEventArgs MainPicture = new PropertyChangedEventArgs("MainPicture");
        internal static readonly PropertyChangedEventArgs MainPictureThumbnail = new PropertyChangedEventArgs("MainPictureThumbnail");
        internal static readonly PropertyChangedEventArgs MaxPeople = new PropertyChangedEventArgs("MaxPeople");
        internal static readonly PropertyChangedEventArgs Medias = new PropertyChangedEventArgs("Medias");
        internal static readonly PropertyChangedEventArgs Menu = new PropertyChangedEventArgs("Menu");
        internal static readonly PropertyChangedEventArgs Message = new PropertyChangedEventArgs("Message");
        internal static readonly PropertyChangedEventArgs MessageDate = new PropertyChangedEventArgs("MessageDate");
        internal static readonly PropertyChangedEventArgs Messages = new PropertyChangedEventArgs("Messages");
        internal static readonly PropertyChangedEventArgs MinimumAge = new PropertyChangedEventArgs("MinimumAge");
        internal static readonly PropertyChangedEventArgs MinSpend = new PropertyChangedEventArgs("MinSpend");
        internal static readonly PropertyChangedEventArgs Music = new PropertyChangedEventArgs("Music");
        internal static readonly PropertyChangedEventArgs Name = new PropertyChangedEventArgs("Name");
        internal static readonly PropertyChangedEventArgs NameWithPhoneCode = new PropertyChangedEventArgs("NameWithPhoneCode");
        internal static readonly PropertyChangedEventArgs Note = new PropertyChangedEventArgs("Note");
        internal static readonly PropertyChangedEventArgs Offer = new PropertyChangedEventArgs("Offer");
        internal static readonly PropertyChangedEventArgs OfferId = new PropertyChangedEventArgs("OfferId");
        internal static readonly PropertyChangedEventArgs Offers = new PropertyChangedEventArgs("Offers");
        internal static readonly PropertyChangedEventArgs OffersCount = new PropertyChangedEventArgs("OffersCount");
        internal static readonly PropertyChangedEventArgs OffersSent = new PropertyChangedEventArgs("OffersSent");
        internal static readonly PropertyChangedEventArgs OfferType = new PropertyChangedEventArgs("OfferType");
        internal static readonly PropertyChangedEventArgs OfferTypeText = new PropertyChangedEventArgs("OfferTypeText");
        internal static readonly PropertyChangedEventArgs OpenHour = new PropertyChangedEventArgs("OpenHour");
        internal static readonly PropertyChangedEventArgs OpenHourTime = new PropertyChangedEventArgs("OpenHourTime");
        internal static readonly PropertyChangedEventArgs OrderDate = new PropertyChangedEventArgs("OrderDate");
        /// <summary>
        /// Two-letter names must keep their exact case. This entry matches a property named Os; a
        /// property named OS would not match.
        /// </summary>
        internal static readonly PropertyChangedEventArgs Os = new PropertyChangedEventArgs("Os");
        internal static readonly PropertyChangedEventArgs OtherTransaction = new PropertyChangedEventArgs("OtherTransaction");
        internal static readonly PropertyChangedEventArgs OtherTransactionId = new PropertyChangedEventArgs("OtherTransactionId");
        internal static readonly PropertyChangedEventArgs OtherUser = new PropertyChangedEventArgs("OtherUser");
        internal static readonly PropertyChangedEventArgs OtherUserId = new PropertyChangedEventArgs("OtherUserId");
        internal static readonly PropertyChangedEventArgs PartyDate = new PropertyChangedEventArgs("PartyDate");
        /// <summary>
        /// The args carry only the name "Password", never a value. A listener that wants the new
        /// value has to read it from the sender.
        /// </summary>
        internal static readonly PropertyChangedEventArgs Password = new PropertyChangedEventArgs("Password");
        internal static readonly PropertyChangedEventArgs PhoneDigits = new PropertyChangedEventArgs("PhoneDigits");
        internal static readonly PropertyChangedEventArgs PhoneNumber = new PropertyChangedEventArgs("PhoneNumber");
        internal static readonly PropertyChangedEventArgs Picture = new PropertyChangedEventArgs("Picture");
        internal static readonly PropertyChangedEventArgs PictureThumbnailUrl = new PropertyChangedEventArgs("PictureThumbnailUrl");
        internal static readonly PropertyChangedEventArgs PictureUrl = new PropertyChangedEventArgs("PictureUrl");
        internal static readonly PropertyChangedEventArgs Postcode = new PropertyChangedEventArgs("Postcode");
        internal static readonly PropertyChangedEventArgs Price = new PropertyChangedEventArgs("Price");
        internal static readonly PropertyChangedEventArgs PriceDescription = new PropertyChangedEventArgs("PriceDescription");
        internal static readonly PropertyChangedEventArgs Prices = new PropertyChangedEventArgs("Prices");
        internal static readonly PropertyChangedEventArgs Profile = new PropertyChangedEventArgs("Profile");
        internal static readonly PropertyChangedEventArgs ProfileId = new PropertyChangedEventArgs("ProfileId");
        internal static readonly PropertyChangedEventArgs ProfileType = new PropertyChangedEventArgs("ProfileType");
        internal static readonly PropertyChangedEventArgs Promoter = new PropertyChangedEventArgs("Promoter");
        internal static readonly PropertyChangedEventArgs PromoterId = new PropertyChangedEventArgs("PromoterId");
        internal static readonly PropertyChangedEventArgs QuestionText = new PropertyChangedEventArgs("QuestionText");
        internal static readonly PropertyChangedEventArgs Rating = new PropertyChangedEventArgs("Rating");
        internal static readonly PropertyChangedEventArgs Read = new PropertyChangedEventArgs("Read");
        internal static readonly PropertyChangedEventArgs ReceivedDate = new PropertyChangedEventArgs("ReceivedDate");
        internal static readonly PropertyChangedEventArgs RequestedListings = new PropertyChangedEventArgs("RequestedListings");
        internal static readonly PropertyChangedEventArgs ResultText = new PropertyChangedEventArgs("ResultText");
        internal static readonly PropertyChangedEventArgs Reviews = new PropertyChangedEventArgs("Reviews");
        /// <summary>
        /// The literal keeps the leading capitals SAS. A property spelled SasUrl differs from this
        /// string, so listeners filtering on it would not match.
        /// </summary>
        internal static readonly PropertyChangedEventArgs SASUrl = new PropertyChangedEventArgs("SASUrl");
        internal static readonly PropertyChangedEventArgs ShouldUseTwilio = new PropertyChangedEventArgs("ShouldUseTwilio");
        internal static readonly PropertyChangedEventArgs SortOrder = new PropertyChangedEventArgs("SortOrder");
        internal static readonly PropertyChangedEventArgs Source = new PropertyChangedEventArgs("Source");
        internal static readonly PropertyChangedEventArgs StartDate = new PropertyChangedEventArgs("StartDate");
        internal static readonly PropertyChangedEventArgs Status = new PropertyChangedEventArgs("Status");
        internal static readonly PropertyChangedEventArgs Survey = new PropertyChangedEventArgs("Survey");
        internal static readonly PropertyChangedEventArgs SurveyId = new PropertyChangedEventArgs("SurveyId");
        internal static readonly PropertyChangedEventArgs SurveyStatus = new PropertyChangedEventArgs("SurveyStatus");
        internal static readonly PropertyChangedEventArgs SurveyType = new PropertyChangedEventArgs("SurveyType");
        internal static readonly PropertyChangedEventArgs TableBookingPercentage = new PropertyChangedEventArgs("TableBookingPercentage");
        internal static readonly PropertyChangedEventArgs TableFee = new PropertyChangedEventArgs("TableFee");
        internal static readonly PropertyChangedEventArgs TablePrices = new PropertyChangedEventArgs("TablePrices");
        internal static readonly PropertyChangedEventArgs TablePriceType = new PropertyChangedEventArgs("TablePriceType");
        internal static readonly PropertyChangedEventArgs Tagline = new PropertyChangedEventArgs("Tagline");
        internal static readonly PropertyChangedEventArgs TelephoneCode = new PropertyChangedEventArgs("TelephoneCode");
        internal static readonly PropertyChangedEventArgs ThumbnailLink = new PropertyChangedEventArgs("ThumbnailLink");
        internal static readonly PropertyChangedEventArgs ThumbnailUrl = new PropertyChangedEventArgs("ThumbnailUrl");
        internal static readonly PropertyChangedEventArgs TicketUrl = new PropertyChangedEventArgs("TicketUrl");
        /// <summary>
        /// This field shares its name with System.TimeZone, as DayOfWeek does with
        /// System.DayOfWeek. Within Track, these bare names resolve to the fields.
        /// </summary>
        internal static readonly PropertyChangedEventArgs TimeZone = new PropertyChangedEventArgs("TimeZone");
        internal static readonly PropertyChangedEventArgs Title = new PropertyChangedEventArgs("Title");
        internal static readonly PropertyChangedEventArgs To = new PropertyChangedEventArgs("To");
        internal static readonly PropertyChangedEventArgs ToId = new PropertyChangedEventArgs("ToId");
        internal static readonly PropertyChangedEventArgs ToProfile = new PropertyChangedEventArgs("ToProfile");
        internal static readonly PropertyChangedEventArgs ToProfileId = new PropertyChangedEventArgs("ToProfileId");
        internal static readonly PropertyChangedEventArgs ToUserId = new PropertyChangedEventArgs("ToUserId");
        internal static readonly PropertyChangedEventArgs Transactions = new PropertyChangedEventArgs("Transactions");
        internal static readonly PropertyChangedEventArgs TransactionType = new PropertyChangedEventArgs("TransactionType");
        /// <summary>
        /// Within Track, the bare name Type is this field. Any reflection or type check added
        /// inside this class has to write System.Type.
        /// </summary>
        internal static readonly PropertyChangedEventArgs Type = new PropertyChangedEventArgs("Type");
        internal static readonly PropertyChangedEventArgs UpdatedAt = new PropertyChangedEventArgs("UpdatedAt");
        internal static readonly PropertyChangedEventArgs Url = new PropertyChangedEventArgs("Url");
        internal static readonly PropertyChangedEventArgs User = new PropertyChangedEventArgs("User");
        internal static readonly PropertyChangedEventArgs UserId = new PropertyChangedEventArgs("UserId");
        internal static readonly PropertyChangedEventArgs Username = new PropertyChangedEventArgs("Username");
        internal static readonly PropertyChangedEventArgs UserProfile = new PropertyChangedEventArgs("UserProfile");
        internal static readonly PropertyChangedEventArgs UserProfileId = new PropertyChangedEventArgs("UserProfileId");
        internal static readonly PropertyChangedEventArgs UserType = new PropertyChangedEventArgs("UserType");
        internal static readonly PropertyChangedEventArgs Value = new PropertyChangedEventArgs("Value");
        internal static readonly PropertyChangedEventArgs VenueType = new PropertyChangedEventArgs("VenueType");
        internal static readonly PropertyChangedEventArgs WelcomeNotificationTime = new PropertyChangedEventArgs("WelcomeNotificationTime");
        internal static readonly PropertyChangedEventArgs WorkingDays = new PropertyChangedEventArgs("WorkingDays");
        /// <summary>
        /// A property needs an entry in this list before a notifier can pass a shared instance for
        /// it. The runtime accepts a new entry anywhere in the class, but placing it by name keeps
        /// the list easy to search.
        /// </summary>
        internal static readonly PropertyChangedEventArgs WorkingDaysCollection = new PropertyChangedEventArgs("WorkingDaysCollection");
    }
}
