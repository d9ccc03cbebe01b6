using UXDivers.Artina.Shared;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HowManyOfYouDidGoInPage : QuaveroPage
    {
        /// <summary>
        /// Counts and commands come from bindings; this class holds no logic.
        /// </summary>
        public HowManyOfYouDidGoInPage()
        {
            InitializeComponent();
        }
    }
}
