namespace Quavero.Mobile.Enums
{
    /// <summary>
    /// Each value is a key template; the {n} slots are filled with string.Format, so the argument
    /// count must match the slots in the value.
    /// </summary>
    public static class QueryNames
    {
        /// <summary>
        /// Arguments are appended with no separator, so "MsgU{0}{1}" with "ab", "c" gives
        /// "MsgUabc", the same as with "a", "bc".
        /// </summary>
        public const string LoadUsersChatMessages = "MsgU{0}{1}";
        /// <summary>
        /// Shares the "MsgUB" prefix with LoadAllMessagesForUserBiWithDate; only the number of
        /// filled slots differs.
        /// </summary>
        public const string LoadUsersChatMessagesBi = "MsgUB{0}{1}";
        /// <summary>
        /// Same prefix as LoadGroupChatMessagesWithDate; the one-slot form covers a room with no
        /// date.
        /// </summary>
        public const string LoadGroupChatMessages = "MsgG{0}";
        public const string LoadGroupChatMessagesWithDate = "MsgG{0}{1}";
        public const string LoadAllMessagesForUser = "MsgUA{0}"; //used when pulling all local messages
        public const string LoadAllMessagesForUserBiWithDate = "MsgUB{0}{1}{2}"; //used when pulling remote on all messages bi directional
        public const string SyncChatMessagesForCurrentUser = "MsgSyncCurrentUser"; //used when sync all chat messages for the current user
        public const string SyncChatMessagesForChatRoom = "MsgSyncChatRoom{0}"; //used when sync all chat messages for the given chat room

        public const string GetAllCities = "AllCities";
        public const string GetClubListingByLocationAndDate = "CLClub{0}{1}";
        public const string GetClubListingByCityAndDate = "CLCity{0}{1}";
        public const string GetClubListingByCityAndDateRange = "CLCity{0}{1}{2}";
        /// <summary>
        /// No slot, so every club uses this one key.
        /// </summary>
        public const string GetPricesForClub = "ClbPrice";
        public const string GetAllClubs = "AllClubs";
        public const string GetClubsForCity = "Clubs{0}";
        public const string GetGroupClubRequests = "ClReqG{0}";
        public const string GetGroupByClubListingAndClub = "GrpCLCl{0}{1}";
        public const string GetAllCountries = "AllCountries";
        public const string GetEventByDate = "EvA{0}{1}";
        public const string GetUpcomingEventsForClub = "EvClD{0}{1}";
        public const string GetUpcomingEventsForCity = "EvCiD{0}{1}";
        public const string GetEventByDateAndClub = "EvAClD{0}{1}{2}";

        public const string GetGroupsByUser = "GetGroupsByUser{0}{1}";

        public const string LoadFriendship = "Frnds{0}";
        /// <summary>
        /// Same prefix as LoadFriendship; the second slot is the only difference.
        /// </summary>
        public const string GetFriendshipBetweenUsers = "Frnds{0}{1}";

        public const string LoadInvitationsForGroupAsync = "GrpIv{0}";
        public const string LoadInvitationForUser = "GrpIvU{0}{1}";

        public const string HasAnyPastEvent = "GrpPast{0}";

        // all groups created after today - default city
        public const string GetAllGroupsForCityAsync = "GrpCi{0}";
        // future groups for city and date
        public const string GetGroupsForCityAsync = "GrpCiD{0}{1}";
        // paging - future groups
        public const string GetAllGroups = "GrpsD{0}";
        // country groups per a date
        public const string GetAllNewGroups = "GrpCiDA{0}{1}";
        // all groups linked to events
        public const string GetEventGroups = "GrpEv{0}";

        public const string GetMediasForUserProfile = "MediasU{0}";

        // all offer for a promoter and group
        public const string GetPromoterGroupOffers = "Offer{0}{1}";
        // all offers for group
        public const string GetGroupOffers = "OfferG{0}";

        public const string LoadUsers = "AllUsers";
        public const string LoadUserByProfile = "UserByProf{0}";
    }
}
