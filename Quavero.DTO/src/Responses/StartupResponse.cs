/*
 * Carries a startup version check: its status, a message, a link and the minimum build number.
 */
using Newtonsoft.Json;
using Quavero.Enum;

namespace Quavero.DTO.Responses
{
    public class StartupResponse
    {
        public VersionStatus VersionStatus { get; set; }

        public string Message { get; set; }

        public string Link { get; set; }

        public int MinimumBuildVersion { get; set; }
    }
}
