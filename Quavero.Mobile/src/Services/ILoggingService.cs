using System;
using System.Collections.Generic;
using Quavero.DTO.Responses;
using Quavero.Enum;

namespace Quavero.Mobile.Services
{
    /// <summary>
    /// Handles sending telemetry to enterprise logging server
    /// </summary>
    public interface ILoggingService
    {
        /// <summary>
        /// The data dictionary is required here, unlike IInsightsService.ReportException.
        /// </summary>
        void TrackException(Exception ex, IDictionary<string, string> data);

        void Identify(User user);
    }
}
