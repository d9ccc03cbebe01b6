using Autofac;
using Xamarin.Forms;

namespace Quavero.Mobile
{
    public partial class App : Application
    {
        /// <summary>
        /// The backend's address, used by the Mobile Apps client and the chat hub. The head sets it
        /// before it creates the app.
        /// </summary>
        public static string BackendUrl { get; set; } = "https://backend.example";

        /// <summary>
        /// The running app, or null before the head has created it.
        /// </summary>
        public static App CurrentApp => Current as App;

        public IContainer Container { get; private set; }
    }
}
