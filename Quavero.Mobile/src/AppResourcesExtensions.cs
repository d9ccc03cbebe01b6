using System;
using System.Resources;
using Autofac;
using Quavero.Mobile.Services;
using Quavero.Res;

namespace Quavero.Mobile
{
    public static class AppResourcesExtensions
    {
        /// <summary>
        /// Returns the key itself when the key is empty, when the lookup gives null or empty, or
        /// when it throws.
        /// </summary>
        public static string GetResource(this ResourceManager resourceManager, string resourceKey)
        {
            if (string.IsNullOrEmpty(resourceKey))
            {
                return resourceKey;
            }

            var localizedString = resourceKey;

            try
            {
                 var result = resourceManager.GetString(resourceKey);
                 if (!(string.IsNullOrEmpty(result)))
                 {
                     localizedString = result;
                 }
            }
            catch (Exception exception)
            {
                // Lookup errors are reported, not rethrown. Resolving here requires the app's
                // container to exist.
                var insights = App.CurrentApp.Container.Resolve<IInsightsService>();
                insights?.ReportException(exception);
            }
            
            return localizedString;
        }
    }
}
