using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Quavero.Goodies;
using Quavero.DTO.Member;
using Quavero.Mobile.ViewModels;
using Quavero.Mobile.TableItems;
using Quavero.Goodies.Navigation;
using Quavero.Mobile.Controllers;
using Quavero.DTO.Brand;
using Quavero.DTO.Claiming;
using Quavero.Res;

namespace Quavero.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ModelPage : QuaveroPage
    {
        public ModelPage()
        {
            // The headline is static; the Description label stays empty until a BindingContext
            // supplying Description is set.
            this.InitializeComponent();
        }
    }
}
