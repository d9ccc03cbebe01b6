using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Quavero.DTO.Responses;

namespace Quavero.Mobile.Services.Implementations
{
    /// <summary>
    /// Exception reports for the logging server, which is an outside service and not part of this
    /// build: each report is written to the trace output with its data and the identified user.
    /// </summary>
    public class LoggingService : ILoggingService
    {
        private string _userId;

        public void TrackException(Exception ex, IDictionary<string, string> data)
        {
            Trace.WriteLine($"Exception (user {_userId ?? "none"}): {ex} {string.Join(", ", data.Select(p => p.Key + "=" + p.Value))}");
        }

        /// <summary>
        /// Later reports carry this user's id.
        /// </summary>
        public void Identify(User user)
        {
            _userId = user?.Id;
        }
    }
}
