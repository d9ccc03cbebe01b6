/*
 * Plain JSON shapes for login responses that Newtonsoft.Json fills from token and identity
 * payloads, with JsonProperty names mapping the payload's lowercase and snake_case keys onto
 * PascalCase properties.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Quavero.DTO.Responses
{
    public class AzureLoginUserResponse
    {
        [JsonProperty("userId")]
        public string UserId { get; set; }
    }

    public class AzureAccessTokenResponse
    {
        [JsonProperty("authenticationToken")]
        public string AccessToken { get; set; }

        /// <summary>
        /// Nested object under the user key, carrying only the user id.
        /// </summary>
        [JsonProperty("user")]
        public AzureLoginUserResponse User { get; set; }
    }

    public class AppServiceIdentity
    {
        [JsonProperty(PropertyName = "access_token")]
        public string AccessToken { get; set; }

        [JsonProperty(PropertyName = "id_token")]
        public string IdToken { get; set; }

        [JsonProperty(PropertyName = "provider_name")]
        public string ProviderName { get; set; }

        [JsonProperty(PropertyName = "user_id")]
        public string UserId { get; set; }

        /// <summary>
        /// List of claims, each a short typ/val pair read into UserClaim; left null when the key is
        /// absent.
        /// </summary>
        [JsonProperty(PropertyName = "user_claims")]
        public List<UserClaim> UserClaims { get; set; }
    }

    public class UserClaim
    {
        [JsonProperty(PropertyName = "typ")]
        public string Type { get; set; }

        [JsonProperty(PropertyName = "val")]
        public string Value { get; set; }
    }
}
