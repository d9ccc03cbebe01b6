using Quavero.Mobile.Views;
using Quavero.Res;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeleteGroupConfirmationPage : QuaveroPage
    {
        public DeleteGroupConfirmationPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Delegates to AnswerList, named in the XAML; the page itself keeps no answer state.
        /// </summary>
        public void Refresh()
        {
            AnswerList.SetContent();
        }
    }
}
