using System.Windows.Input;
using Xamarin.Forms;

namespace Quavero.Mobile.Views
{
    /// <summary>
    /// A StackList of T items whose tap runs ItemClickCommand with the tapped item.
    /// </summary>
    public class RepeaterView<T> : StackList
    {
        public static readonly BindableProperty ItemClickCommandProperty =
            BindableProperty.Create(nameof(ItemClickCommand), typeof(ICommand), typeof(RepeaterView<T>), null,
                propertyChanged: (bindable, oldValue, newValue) => ((RepeaterView<T>)bindable).ItemTappedCommand = (ICommand)newValue);

        public ICommand ItemClickCommand
        {
            get { return (ICommand)GetValue(ItemClickCommandProperty); }
            set { SetValue(ItemClickCommandProperty, value); }
        }
    }
}
