namespace Quavero.Mobile.Enums
{
	/// <summary>
	/// Values are implicit, so inserting a key in the middle renumbers every key after it. If the
	/// numbers are stored, add new keys at the end.
	/// </summary>
	public enum AppSettings {
		UserId,
		ProfileId,
		AzureAccessToken,
		ProviderAccessToken,
		RefreshToken,
		AppUser,
		CurrentCity,
		AzureMobileUserId,
		AppMode,
		PushInstallationId,
		FeedbackToSend,
		AdminMode,
		IsPushConfirmationShown,
        AcceptedPromoterTerms,
		LoginProvider,
		GoogleAccessToken,
		GuestListOffer,
		Group,
        Environment,
        CheckedSeenTab,
        ShowedCallPromoterMessage,
        ShowedCallGuestMessage,
        DeviceId,
        CurrentDeviceDbVersion,
        AzureLoginProvider
	}
}
