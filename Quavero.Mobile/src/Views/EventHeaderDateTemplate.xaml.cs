using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Autofac;
using Autofac.Core;
using Quavero.Mobile.Services;
using Quavero.Enum;
using Quavero.Mobile.ViewModels;
using Polly;
using System.Net.Http;

namespace Quavero.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EventHeaderDateTemplate : ContentView
    {
        public EventHeaderDateTemplate()
        {
            // Builds the label from the compiled XAML; its text binds to the binding context's Key
            // property.
            InitializeComponent();
        }
    }
}
