/*
 * Maps a Facebook Graph user's JSON into typed objects through Newtonsoft, with each JsonProperty
 * naming the snake_case field it reads. The picture arrives nested as picture.data, holding a URL
 * and a silhouette flag.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Quavero.DTO.Responses
{
	public class FacebookUserResponse
	{
     
		[JsonProperty("id")]
		public string Id { get; set; }

        [JsonProperty("email")]
		public string Email { get; set; }

        [JsonProperty("first_name")]
		public string FirstName { get; set; }

        [JsonProperty("last_name")]
		public string LastName { get; set; }

        [JsonProperty("name")]
		public string FullName { get; set; }

        /// <summary>
        /// Nullable, so an absent or null birthday ends up as null.
        /// </summary>
        [JsonProperty("birthday")]
		public DateTime? Birthday { get; set; }

        [JsonProperty("gender")]
		public string Gender { get; set; }

        [JsonProperty("link")]
		public string Link { get; set; }

        [JsonProperty("updated_time")]
		public DateTime? UpdatedTime { get; set; }

        /// <summary>
        /// Read as a flat string-to-string dictionary, so only string-valued location fields fit.
        /// </summary>
        [JsonProperty("location")]
		public Dictionary<string, string> Location { get; set; }

        [JsonProperty("picture")]
		public FacebookPicture Picture { get; set; }

        /// <summary>
        /// Ignored by the serializer, so friends are never filled from this JSON and must be
        /// assigned in code.
        /// </summary>
        [JsonIgnore]
		public IEnumerable<FacebookUserResponse> Friends { get; set; }
	}

	public class FacebookPicture
	{
		[JsonProperty("data")]
		public FacebookPictureData Data { get; set; }
	}

	public class FacebookPictureData
	{
		[JsonProperty("is_silhouette")]
		public bool IsSilhouette { get; set; }

		[JsonProperty("url")]
		public string Url { get; set; }
	}
}
