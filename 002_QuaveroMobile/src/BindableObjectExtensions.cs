using Xamarin.Forms;

namespace Quavero.Mobile
{
    public static class BindableObjectExtensions
    {
        #region Setting and Getting Bindable Properties
        
        /// <summary>
        /// Typed wrapper over GetValue. The cast throws if the stored value is of another type.
        /// </summary>
        public static T GetValue<T>(this BindableObject bindableObject, BindableProperty property)
        {
            return (T) bindableObject.GetValue(property);
        }
        #endregion
    }
}
