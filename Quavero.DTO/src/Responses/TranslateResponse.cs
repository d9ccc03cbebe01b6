/*
 * Classes that Newtonsoft.Json fills from a translation response, with JsonProperty attributes
 * mapping the lowercase JSON keys onto these properties.
 */
using Newtonsoft.Json;

namespace Quavero.DTO.Responses
{
    public class TranslateResponse
    {
        /// <summary>
        /// Json.NET leaves this null when the "detectedLanguage" key is absent.
        /// </summary>
        [JsonProperty("detectedLanguage")]
        public DetectedLanguage DetectedLanguage { get; set; }

        /// <summary>
        /// Json.NET leaves this null when the "translations" key is absent.
        /// </summary>
        [JsonProperty("translations")]
        public Translation[] Translations { get; set; }
    }

    public class DetectedLanguage
    {
        [JsonProperty("language")]
        public string Language { get; set; }

        /// <summary>
        /// The detection's confidence, between zero and one.
        /// </summary>
        [JsonProperty("score")]
        public double Score { get; set; }
    }

    public class Translation
    {
        [JsonProperty("text")]
        public string Text { get; set; }

        [JsonProperty("to")]
        public string To { get; set; }
    }

}
