#pragma warning disable RECS0108 // Warns about static fields in generic types
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Quavero.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BlogPage : QuaveroPage
    {
		public BlogPage()
		{
            // MainListView and the other XAML elements exist only after this call.
            InitializeComponent();
		}
	}
}
