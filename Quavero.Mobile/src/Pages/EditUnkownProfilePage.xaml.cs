using Quavero.Mobile.ViewModels;
using Autofac;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Quavero.Res;
using Quavero.Mobile.Services;
using Plugin.Connectivity.Abstractions;

namespace Quavero.Mobile.Pages
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class EditUnkownProfilePage : QuaveroPage
    {
        /// <summary>
        /// Sets no BindingContext; the XAML bindings expect one exposing Model and Genders.
        /// </summary>
        public EditUnkownProfilePage()
        {
            InitializeComponent ();
        }
	}
}
