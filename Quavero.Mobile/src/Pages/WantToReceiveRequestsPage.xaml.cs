using Quavero.Mobile.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Quavero.Res;
using Quavero.Mobile.Views;
using Quavero.Enum;
using Autofac;
using Quavero.Mobile.Services;

namespace Quavero.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class WantToReceiveRequestsPage : QuaveroPage
	{
        /// <summary>
        /// Buttons send the localized Yes/No text, not a boolean, to SetAnswerCommand.
        /// </summary>
        public WantToReceiveRequestsPage()
		{
			// This constructor sets no BindingContext for the command bindings.
			InitializeComponent();
		}
	}
}
