// Stands in for FAB.Forms' FloatingActionButton. The app's XAML only declares the FAB.Forms namespace
// (WhatsOnPage.xaml) and places no button, so the type is empty; it exists so that the namespace does.
using Xamarin.Forms;

namespace FAB.Forms
{
    public class FloatingActionButton : View
    {
    }
}
