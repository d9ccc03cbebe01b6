// Stand-in for Microsoft.WindowsAzure.MobileServices.MobileServiceUser (Azure Mobile Apps client):
// the signed-in user whose token the client sends as X-ZUMO-AUTH.
namespace Microsoft.WindowsAzure.MobileServices
{
    public class MobileServiceUser
    {
        public MobileServiceUser(string userId)
        {
            UserId = userId;
        }

        public string UserId { get; set; }

        public string MobileServiceAuthenticationToken { get; set; }
    }
}
