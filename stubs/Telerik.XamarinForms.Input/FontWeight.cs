// Stands in for Telerik UI for Xamarin's Telerik.XamarinForms.Common.FontWeight: the weight of a cell's text.
namespace Telerik.XamarinForms.Common
{
    public enum FontWeight
    {
        Regular
    }
}
