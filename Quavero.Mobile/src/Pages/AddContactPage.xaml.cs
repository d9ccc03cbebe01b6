using Xamarin.Forms;
using Quavero.DTO;
using Autofac;
using Quavero.Mobile.ViewModels;
using Quavero.Res;
using Quavero.Mobile.Services;
using Quavero.Mobile.Helpers;
using Quavero.Mobile.Repositories;

namespace Quavero.Mobile.Pages
{
    public partial class AddContactPage : QuaveroPage
    {
        public AddContactPage()
        {
            // Builds the controls declared in XAML; their bindings resolve against whatever
            // BindingContext this page is given.
            InitializeComponent();
        }
    }
}
