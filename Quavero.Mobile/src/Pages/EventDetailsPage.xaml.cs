namespace Quavero.Mobile.Pages
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using Autofac;
    using Quavero.Mobile.ViewModels;
    using Quavero.Mobile.Views;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EventDetailsPage : QuaveroPage
    {
        public EventDetailsPage()
        {
            // Builds the views from the compiled XAML; bindings resolve once BindingContext is
            // set.
            this.InitializeComponent();
        }
    }
}
