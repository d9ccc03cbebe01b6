namespace Quavero.Mobile.Pages
{
    public partial class JoinVIPTableOfferDetailPage : QuaveroPage
    {
        public JoinVIPTableOfferDetailPage()
        {
            // Builds the controls declared in the page's XAML; bindings resolve against
            // BindingContext.
            InitializeComponent();
        }
    }
}
