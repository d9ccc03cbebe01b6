using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App2 : Application, INotifyPropertyChanged
    {
        /// <summary>
        /// Constructs the application object with no setup of its own.
        /// </summary>
        public App2()
        {
        }
    }
}
