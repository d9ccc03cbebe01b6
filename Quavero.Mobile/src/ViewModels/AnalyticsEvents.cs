/*
 * Holds constant event names for usage tracking, grouped by chat, guest and promoter actions, join
 * requests, table payment and purchase. Each is a C# const, so its value is compiled into any code
 * that uses it.
 */
namespace Quavero.Mobile.ViewModels
{
    /// <summary>
    /// Names recorded by usage tracking. Changing a string changes the name that gets recorded for
    /// that event.
    /// </summary>
    public class AnalyticsEvents
    {
        public const string ChatMessageSent = "Chat Message Sent";
        public const string ChatPictureSent = "Chat Picture Sent";

        public const string GuestEventCreated = "Guest Event Created";
        /// <summary>
        /// Accepting and unaccepting an offer are recorded under separate names, not one name with
        /// a flag.
        /// </summary>
        public const string GuestOfferAccepted = "Guest Offer Accepted";
        public const string GuestOfferUnaccepted = "Guest Offer Unaccepted";
        public const string GuestGroupCreated = "Guest Group Created";
        public const string GuestGroupAttended = "Guest Group Attended";
        public const string GuestGroupDeleted = "Guest Group Deleted";
        public const string GuestGroupRsvpChanged = "Guest Group RSVP Changed";
        public const string GuestCityClubsCitySelected = "Guest CityClubs City Selected";
        public const string GuestWhatsOnCitySelected = "Guest WhatsOn CitySelected";
        public const string PromoterGroupDeleted = "Promoter Group Deleted";

        public const string PromoterEventCreated = "Promoter Event Created";
        public const string PromoterOfferMade = "Promoter Offer Made";

        public const string GetFamousClicked = "Get Famous Clicked";

        public const string GuestGroupWizardCitySelected = "Guest Group Wizard City Selected";

        public const string AnsweredNoOnOfferInvoiceConfirmation = "Answered No On Offer Invoice Confirmation";

        /// <summary>
        /// These three names carry no Guest or Promoter prefix, so the recorded name alone does not
        /// show which side acted.
        /// </summary>
        public const string AcceptJoin = "Accept Join";
        public const string InviteToJoin = "Invite To Join";
        public const string RequestToJoin = "Request To Join";

        /// <summary>
        /// These values have no spaces, unlike the names above.
        /// </summary>
        public const string TablePaid = "TablePaid";
        /// <summary>
        /// Together with TablePaid, this records the outcome of a table payment, one name for
        /// success and one for failure.
        /// </summary>
        public const string TablePaymentFailed = "TablePaymentFailed";

        // Purchase events
        public const string PurchaseEvent = "Purchase";
        /// <summary>
        /// The constant names end in Event but the recorded values do not, e.g. AddToCartEvent
        /// records AddToCart.
        /// </summary>
        public const string AddToCartEvent = "AddToCart";
        public const string SubmitApplicationEvent = "SubmitApplication";
        public const string LateAcceptEvent = "LateAccept";
    }
}
