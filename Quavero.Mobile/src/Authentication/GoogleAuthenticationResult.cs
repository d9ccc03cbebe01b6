namespace Quavero.Mobile.Authentication
{
    /// <summary>
    /// Result of a sign-in or refresh. Token fields are null when not supplied.
    /// </summary>
    public class GoogleAuthenticationResult
    {
        public bool IsAuthenticated { get; set; }

        public string AccessToken { get; set; }

        public string IdToken { get; set; }

        public string RefreshToken { get; set; }
    }
}
