namespace Quavero.Mobile.Pages
{
    public partial class PromoterListOfferPage
    {
        /// <summary>
        /// Sets no BindingContext, so list bindings stay empty until one is assigned.
        /// </summary>
        public PromoterListOfferPage()
        {
            InitializeComponent();
        }
    }
}
