/*
 * Data object for a party group, covering its admin, city, date, invitations, club requests,
 * promoter offers, transactions and chat, serialized with Newtonsoft.Json. Properties marked
 * JsonIgnore are left out of JSON; most of them are derived from the collections or the city clock
 * to give display text and booking flags. The constructor fills every collection, so derived
 * members can enumerate them until a caller or the deserializer replaces one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Quavero.Enum;
using Quavero.DTO.Helpers;
using Quavero.Res;
using Newtonsoft.Json;

namespace Quavero.DTO.Responses
{
    public class Group : BaseDTO, IChatChecker
    {
        /// <summary>
        /// Starts with empty collections and an empty club, defaulting to a public table booking
        /// with ticket buying.
        /// </summary>
        public Group()
        {
            ClubListing = new Club();
            RequestedListings = new ObservableCollection<ClubRequest>();
            Offers = new ObservableCollection<Offer>();
            Invitations = new ObservableCollection<GroupInvitation>();
            Messages = new ObservableCollection<ChatMessage>();
            Transactions = new ObservableCollection<Transaction>();
            IsPublicTableBooking = true;
            BookingType = BookingType.BuyTickets;
        }

        public string Name { get; set; }
        public User Admin { get; set; }
        public string AdminId { get; set; }
        public ObservableCollection<GroupInvitation> Invitations { get; set; }
        public City City { get; set; }
        public string CityId { get; set; }
        public DateTimeOffset PartyDate { get; set; }
        public IEnumerable<ChatMessage> Messages { get; set; }
        public BookingType BookingType { get; set; }
        public bool IsTableBooking { get; set; }
        public bool IsPublicTableBooking { get; set; }
        public bool IsPrivate { get; set; }
        public bool GuestsCanInvite { get; set; }
        public string AnonymousPhoneNumber { get; set; }
        public ObservableCollection<ClubRequest> RequestedListings { get; set; }
        public ObservableCollection<Offer> Offers { get; set; }
        public ObservableCollection<Transaction> Transactions { get; set; }
        public int? OffersCount { get; set; }
        public GroupStatus GroupStatus { get; set; }
        public string PromoterId { get; set; }
        public User Promoter { get; set; }
        public string EventId { get; set; }
        public virtual Event Event { get; set; }

        [JsonIgnore]
        public Offer AcceptedOffer => Offers?.FirstOrDefault(x => x != null && x.IsAccepted && !x.Deleted);

        [JsonIgnore]
        public string ClubRequested => CurrentRequestedListing == null || CurrentRequestedListing.Count == 0 ? QuaveroRes.GroupWizardAnyVenue : ClubNameHelper.Format(CurrentRequestedListing.Where(x => x.ClubListing?.Location != null).Select(a => a.ClubListing.Location.Name));

        [JsonIgnore]
        public string OffersSent => Offers == null || Offers.Count == 0 ? null : ClubNameHelper.Format(Offers.Where(x => x.Club != null).Select(a => a.Club.Name));

        /// <summary>
        /// Needs more than one invitation to a Quavero profile; when Invitations is null the lifted
        /// comparison gives false.
        /// </summary>
        [JsonIgnore]
        public bool HasQuaveroUsers => Invitations?.Count(invitation => invitation.ToProfile?.ProfileType == UserProfileType.Quavero) > 1;

        [JsonIgnore]
        public bool HasAcceptedOffer => AcceptedOffer != null;

        public bool HasOffers => Offers != null && Offers.Any();

        [JsonIgnore]
        public Club ClubListing { get; set; }

        [JsonIgnore]
        public decimal MinSpend { get; set; }

        [JsonIgnore]
        public int CountNewMessages { get; set; }

        [JsonIgnore]
        public int CountPromoterNewMessages { get; set; }

        [JsonIgnore]
        public int CountGroupNewMessages { get; set; }

        public DateTimeOffset LastPromoterChatCheck { get; set; }
        public DateTimeOffset LastAdminChatCheck { get; set; }

        /// <summary>
        /// Builds a fresh filtered copy on each read, so adding to it never changes
        /// RequestedListings.
        /// </summary>
        [JsonIgnore]
        public ObservableCollection<ClubRequest> CurrentRequestedListing => RequestedListings == null ? null : new ObservableCollection<ClubRequest>(RequestedListings.Where(x => !x.Deleted));

        [JsonIgnore]
        public string MainPicture { get; set; }

        [JsonIgnore]
        public string ClubName { get; set; }

        public bool IsAlreadyInvitedToTable(string hostId)
        {
            // True when an undeleted table-booking offer already exists from this promoter.
            return Offers.Any(x => !x.Deleted && x.OfferType == OfferTypes.TableBooking && x.PromoterId == hostId);
        }

        public override string ToString()
        {
            try
            {
                // The concatenation is the fallback for a null Name; a missing admin or profile
                // throws and lands in the catch.
                return Name ?? Admin.Profile.FullName + " on " + PartyDate.ToString("d");
            }
            catch
            {
                return "Unknown Group";
            }
        }

        [JsonIgnore]
        public string Ages
        {
            get
            {
                // Null when there are no invitations; an empty string when every invitation is
                // deleted or cancelled.
                if (!Invitations.Any()) return null;
                // Known ages are sorted ascending, and each unknown age adds a "?" after them, so
                // ages 25, 22 and one unknown give "22, 25, ?".
                var quaveroUsersAges = Invitations.Where(x => !x.Deleted && x.Status != GroupInvitationStatus.Cancelled && AgeHelper.GetUserAgeOnPartyDate(x.ToProfile.DateOfBirth, PartyDate.DateTime).HasValue).OrderBy(x => AgeHelper.GetUserAgeOnPartyDate(x.ToProfile.DateOfBirth, PartyDate.DateTime)).Select(
                    x => AgeHelper.GetUserAgeOnPartyDate(x.ToProfile.DateOfBirth, PartyDate.DateTime).ToString());
                var anonymousUsersAges = Invitations.Where(x => !x.Deleted && x.Status != GroupInvitationStatus.Cancelled && !AgeHelper.GetUserAgeOnPartyDate(x.ToProfile.DateOfBirth, PartyDate.DateTime).HasValue).Select(x => "?");
                var ages = quaveroUsersAges.Concat(anonymousUsersAges);
                return string.Join(", ", ages);
            }
        }

        [JsonIgnore]
        public bool CanAcceptOffers
        {
            get
            {
                // Uses the city's local clock: a past party date can no longer take offers.
                if (PartyDate.Date < City.CurrentDateTime.Date)
                {
                    return false;
                }

                if (PartyDate.Date == City.CurrentDateTime.Date)
                {
                    // On the party day itself offers close at 22:00, so 21:59 still returns true.
                    if (City.CurrentDateTime.Hour >= 22)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        [JsonIgnore]
        public bool IsAvailable
        {
            get {
                int timeZone = this.City != null ? this.City.TimeZone : 0;
                // The city offset (0 without a city) and a four-hour shift keep the previous day
                // current until 04:00; at offset +1 and 02:30 UTC on the 10th, local 03:30 minus
                // four hours gives the 9th. The UTC-kind date converts to midnight UTC for the
                // comparison.
                var now = DateTime.UtcNow.AddHours(timeZone).AddHours(-4).Date;
                return this.PartyDate >= now;
            }
        }

        [JsonIgnore]
        public TablePriceType TablePriceType { get; set; }
    }
}
