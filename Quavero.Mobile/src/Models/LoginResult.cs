using Quavero.Enum;

namespace Quavero.Mobile.Models
{
    /// <summary>
    /// The outcome of a sign-in: the provider and its token, or a server token already issued.
    /// </summary>
    public class LoginResult
    {
        public LoginProvider Provider { get; set; }

        public string ProviderAccessToken { get; set; }

        public string IdToken { get; set; }

        public string RefreshToken { get; set; }

        public string AzureAccessToken { get; set; }

        public string AzureUserId { get; set; }
    }
}
