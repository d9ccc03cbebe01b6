namespace Quavero.Mobile.Pages
{
    /// <summary>
    /// Adds no members, so all search behaviour comes from EventSearchPage.
    /// </summary>
    public class MyEventsSearchPage : EventSearchPage
    {
        public MyEventsSearchPage() : base()
        {
            
        }
    }
}
