namespace Quavero.Mobile.Enums
{
	public enum FromPages
	{
		MyGroups,
		CityClubs,
		NewGroup,
		EditProfile,
		NewEditClub
	}
}
