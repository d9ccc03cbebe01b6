using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Quavero.Mobile.ViewModels;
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
