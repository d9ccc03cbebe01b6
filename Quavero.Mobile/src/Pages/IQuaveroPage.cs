using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Quavero.Mobile.Pages
{
    /// <summary>
    /// The page side of PageExtensions.BindViewModel: binding context, bindings, toolbar and the
    /// appearing, disappearing and closing events.
    /// </summary>
    public interface IQuaveroPage
    {
        IList<ToolbarItem> ToolbarItems { get; }

        string Title { get; set; }

        FileImageSource Icon { get; set; }

        object BindingContext { get; set; }

        void SetBinding(BindableProperty targetProperty, string path);

        event EventHandler Appearing;

        event EventHandler Disappearing;

        event PageClosedEventHandler PageClosing;
    }
}
